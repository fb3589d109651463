/*
 * Turns one tab-separated data row into a plan definition and keeps that plan's per-game progress:
 * state, cost, development time, reappearance count and execution count. NewGame resets the
 * progress, and Serialize and Deserialize write and read it in one fixed order. Load parses the
 * columns in sequence and builds three talk texts from type-and-text column pairs. It puts a {30}
 * command at the front of a script whose talk text exists and adds {32, id_} to the end of the
 * finish script. Moving to STATE_FINDED recalculates cost_ from the base cost plus a surcharge for
 * each already-found plan with the same costUpType_. CheckTerm runs the discovery-condition script
 * and calls Find when it passes.
 */
using System;
using java.io;
using java.util;
using bririlin.unity.util;
using game;
using main;
using form;

namespace data
{
	public class PlanData : BaseData
	{
		/** 状態：未発見. */
		public const int STATE_UNFINDED = 0;

		/** 状態：出た. */
		public const int STATE_FINDED = 1;

		/** 状態：開発中. */
		public const int STATE_DEVELOP = 2;

		/** 状態：完了. */
		public const int STATE_COMPLETE = 3;

		/** 状態：実行中. */
		public const int STATE_EXECUTE = 4;

		/** 状態：実行待機中. */
		public const int STATE_WAITING = 5;

		/** タイプ：通常. */
		public const int TYPE_NORMAL = 0;

		/** タイプ：システム拡張. */
		public const int TYPE_LEVELUP = 1;

		/** タイプ：その他. */
		public const int TYPE_ETC = 2;

		/** カテゴリ：人事. */
		public const int CATEGORY_PERSON = 0;

		/** カテゴリ：経営. */
		public const int CATEGORY_MANAGE = 1;

		/** カテゴリ：商品管理. */
		public const int CATEGORY_COMMODITY = 2;

		/** カテゴリ：広報. */
		public const int CATEGORY_PUBLICITY = 3;

		/** カテゴリ：特殊. */
		public const int CATEGORY_SPECIAL = 4;

		/** カテゴリの数. */
		public const int CATEGORY_END = 5;

		/** フラグ：初期発見. */
		public const int FLAG_INIT_FIND = 1;

		/** フラグ：表示されない. */
		public const int FLAG_STEALTH = 2;

		/** フラグ：提案から. */
		public const int FLAG_OFFER = 4;

		/** 金額タイプ：メダル. */
		public const int COSTTYPE_MEDAL = 0;

		/** 金額タイプ：お金. */
		public const int COSTTYPE_MONEY = 1;

		/** カテゴリ名称. */
		public static readonly string[] CATEGORYNAMES = new string[]{"人事", "経営", "商品", "広報", "特殊"};

		/** 名称. */
		public string name_;

		/** アイコン. */
		public int icon_;

		/** タイプ. */
		public int type_;

		/** カテゴリ. */
		public int category_;

		/** 説明. */
		public string explain_;

		/** 金額. */
		private int[] baseCost_;

		/** 金額上昇タイプ. */
		public int costUpType_;

		/** 開発日数上限最初. */
		public int firstDevelopTimeMax_;

		/** 終了時間. */
		public int finishTime_;

		/** タイミング. */
		public int timing_;

		/** 再発生までの日数. */
		public int reAppearInterval_;

		/** 再発生回数上限. */
		public int reAppearCountMax_;

		/** 発見条件のスクリプト. */
		public int[][] termsScript_;

		/** 発見されたときのスクリプト. */
		public int[][] findScript_;

		/** 終了時間が到達時時のスクリプト. */
		public int[][] execScript_;

		/** 終了時に実行させるスクリプト. */
		public int[][] finishScript_;

		/** 発見時会話テキスト. */
		public string findTalkText_;

		/** 開始時会話テキスト. */
		public string execTalkText_;

		/** 終了時会話テキスト. */
		public string finishTalkText_;

		/** 金額. */
		public int cost_;

		/** 開発日数上限. */
		public int developTimeMax_;

		/** 開発日数. */
		public int developTime_;

		/** 再発生カウント. */
		public int reAppearTime_;

		/** 再発生カウント. */
		public int reAppearCount_;

		/** 実行カウント. */
		public int executeCount_;

		/** 新規フラグ. */
		public bool new_;

		/** 状態. */
		public int state_;

		public PlanData()
		{
		}

		public PlanData(int no, string src)
		{
			Load(no, src);
		}

		/// <summary>
		/// Reads columns strictly in order through cnt, so the row must have every column in this
		/// sequence; int.Parse throws on a non-numeric column.
		/// </summary>
		public void Load(int no, string src)
		{
			this.id_ = no;
			int cnt = 0;
			string[] stArray = StringUtil.Split(src, "\t");
			name_ = stArray[cnt++];
			icon_ = int.Parse(stArray[cnt++]);
			type_ = int.Parse(stArray[cnt++]);
			category_ = int.Parse(stArray[cnt++]);
			explain_ = stArray[cnt++];
			baseCost_ = AppData.GetIntArray(stArray[cnt++]);
			costUpType_ = int.Parse(stArray[cnt++]);
			// The column value is multiplied by 86400 (3600*24), so 2 becomes 172800.
			firstDevelopTimeMax_ = int.Parse(stArray[cnt++]) * 3600 * 24;
			finishTime_ = int.Parse(stArray[cnt++]);
			timing_ = int.Parse(stArray[cnt++]);
			reAppearInterval_ = int.Parse(stArray[cnt++]);
			reAppearCountMax_ = int.Parse(stArray[cnt++]);
			termsScript_ = EventData.ReadScript(stArray[cnt++]);
			findScript_ = EventData.ReadScript(stArray[cnt++]);
			execScript_ = EventData.ReadScript(stArray[cnt++]);
			finishScript_ = EventData.ReadScript(stArray[cnt++]);
			string[] textArray = new string[3];
			int i = 0;
			// Each of the three talk entries uses two columns, a type and a pipe-separated text
			// list. cnt moves past both before the empty check, so the later columns stay aligned
			// even when an entry is skipped and left null.
			for(; i < textArray.Length; i++){
				int talkType = int.Parse(stArray[cnt++]);
				string[] sugTxts = StringUtil.Split(stArray[cnt++], "|");
				if(sugTxts.Length == 0) continue;
				if(talkType == -1){
					talkType = 3;
				}
				// Builds "type\t-1\ttext..."; for example type -1 with "A|B" gives "3\t-1\tA\tB".
				textArray[i] = talkType.ToString() + "\t-1";
				int j = 0;
				for(; j < sugTxts.Length; j++){
					textArray[i] += "\t" + sugTxts[j];
				}
			}
			findTalkText_ = textArray[0];
			execTalkText_ = textArray[1];
			finishTalkText_ = textArray[2];
			// Each script gets a leading {30} command only when its talk text is non-empty.
			findScript_ = CheckSpecialTalk(findScript_, findTalkText_);
			execScript_ = CheckSpecialTalk(execScript_, execTalkText_);
			finishScript_ = CheckSpecialTalk(finishScript_, finishTalkText_);
			flag_ = int.Parse(stArray[cnt++]);
			developTime_ = 0;
			if(MyFormBase.Jp() == false && name_.Equals("Fruit Gelatin")){
				icon_ = 24;
			}
			
			// Copies the finish script into an array one slot longer so that {32, id_} becomes its
			// last command.
			int[][] newFinish = new int[finishScript_.Length + 1][];
			Array.Copy(finishScript_, 0, newFinish, 0, finishScript_.Length);
			newFinish[newFinish.Length-1] = new int[]{32, id_};
			finishScript_ = newFinish;
		}
		
		/// <summary>
		/// Returns the same array when text is null or empty, or when any command already starts
		/// with 30. Otherwise it returns a new array with {30} first, so a two-command script
		/// becomes three. Every command must have at least one element, because element 0 is read.
		/// </summary>
		public static int[][] CheckSpecialTalk(int[][] script, string text)
		{
			if(text == null || text.Length == 0) return script;
			for(int i = 0; i < script.Length; i++){
				if(script[i][0] == 30) return script;
			}
			int[][] newScript = new int[script.Length + 1][];
			newScript[0] = new int[]{30};
			Array.Copy(script, 0, newScript, 1, script.Length);
			return newScript;
		}

		/** ニューゲーム. */
		public void NewGame()
		{
			state_ = STATE_UNFINDED;
			new_ = false;
			developTimeMax_ = firstDevelopTimeMax_;
			developTime_ = 0;
			reAppearTime_ = 0;
			reAppearCount_ = 0;
			executeCount_ = 0;
			// GetCostType reads baseCost_[1], so baseCost_ needs at least two entries.
			cost_ = baseCost_[GetCostType()];
			// Plans flagged as found at start are found with no popup.
			if(Check(FLAG_INIT_FIND)){
				Find(false);
			}
		}

		/** 読み込み. */
		public void Deserialize(InputStream stream)
		{
			// The read order must match the write order in Serialize exactly.
			cost_ = StreamUtil.ReadInt(stream);
			state_ = StreamUtil.ReadByte(stream);
			new_ = StreamUtil.ReadBoolean(stream);
			developTimeMax_ = StreamUtil.ReadInt(stream);
			developTime_ = StreamUtil.ReadInt(stream);
			reAppearTime_ = StreamUtil.ReadInt(stream);
			reAppearCount_ = StreamUtil.ReadInt(stream);
			executeCount_ = StreamUtil.ReadInt(stream);
		}
		
		/** 保存. */
		public void Serialize(OutputStream os)
		{
			StreamUtil.WriteInt(os, cost_);
			// The state is stored as one signed byte; the state constants 0 to 5 fit.
			StreamUtil.WriteByte(os, (sbyte)state_);
			StreamUtil.WriteBoolean(os, new_);
			StreamUtil.WriteInt(os, developTimeMax_);
			StreamUtil.WriteInt(os, developTime_);
			StreamUtil.WriteInt(os, reAppearTime_);
			StreamUtil.WriteInt(os, reAppearCount_);
			StreamUtil.WriteInt(os, executeCount_);
		}

		/** 状態の変更. */
		public void ChangeState(int state)
		{
			// new_ is set only on the first discovery, not when a plan reappears with
			// reAppearCount_ above zero.
			if(state_ == STATE_UNFINDED && state == STATE_FINDED
			 && reAppearCount_ == 0){
				new_ = true;
			}
			if(state == STATE_FINDED){
				AppData apdat = AppData.GetInstance();
				int costType = GetCostType();
				cost_ = baseCost_[costType];
				// cnt counts the plans that are not unfound and share this costUpType_. state_
				// still holds the old value here, so this plan counts itself only if it was
				// already past STATE_UNFINDED. A costUpType_ of -1 adds nothing.
				int cnt = 0;
				if(costUpType_ != -1){
					int i = 0;
					for(; i < apdat.planData_.Length; i++){
						PlanData pdat = apdat.planData_[i];
						if(pdat.state_ == STATE_UNFINDED){
							continue;
						}
						if(pdat.costUpType_ != costUpType_){
							continue;
						}
						cnt++;
					}
				}
				// Example with money, base 10000 and cnt 5: 10000 + 60000 + 5/4*6000 = 76000. With
				// medals, base 10 and cnt 5: 10 + 25 + 5 = 40.
				if(costUpType_ == 0){
					if(costType == 1){
						cost_ += 12000 * cnt + cnt / 4 * 6000;
					}else{
						cost_ += 5 * cnt + cnt / 4 * 5;
					}
				}else if(costUpType_ == 1){
					cost_ += 7000 * cnt + cnt / 4 * 4000;
					cost_ /= 100;
					cost_ *= 100;
				}else if(costUpType_ == 2){
					cost_ += 30 * cnt + cnt / 4 * 5;
				}else if(costUpType_ == 3){
					cost_ += 20 * cnt + cnt / 4 * 5;
				}else if(costUpType_ == 4){
					// Any amount above 80 has its excess halved, then the result is capped at 999.
					// For base 20 and cnt 10: 20 + 70 + 10 = 100, which becomes 80 + 10 = 90.
					cost_ += 7 * cnt + cnt / 4 * 5;
					if(cost_ > 80){
						cost_ = 80 + (cost_ - 80) / 2;
					}
					cost_ = AppData.ClampMax(cost_, 999);
				}
				// Rounds down: money to a multiple of 100, medals to a multiple of 5. For example,
				// 76050 becomes 76000 and 43 becomes 40.
				if(costType == 1){
					cost_ /= 100;
					cost_ *= 100;
				}else{
					cost_ = cost_ / 5;
					cost_ *= 5;
				}
			}
			// The new state is assigned only after the cost loop, so the count above used the old
			// state.
			state_ = state;
		}

		/** お金を取得する. */
		public int GetCost()
		{
			return cost_;
		}

		public override int GetTiming()
		{
			return timing_;
		}

		/// <summary>
		/// Returns false without running the script when timing_ is 1 and popups are queued. It
		/// also returns false when app flag 64 is off and this plan lacks FLAG_STEALTH. A passing
		/// condition finds the plan with a popup.
		/// </summary>
		public override bool CheckTerm()
		{
			if(timing_ == 1
			 && apdat_.popupMessages_.elementCount > 0){
				return false;
			}
			if(apdat_.Check(64) == false
			 && Check(FLAG_STEALTH) == false){
				return false;
			}
			bool ret = apdat_.CheckTermScript(termsScript_);
			if(ret){
				Find();
			}
			return ret;
		}

		public override bool CheckNotFind()
		{
			return state_ == STATE_UNFINDED;
		}

		/** 発見する. */
		public void Find()
		{
			Find(true);
		}

		/// <summary>
		/// The state always changes to found. Setting save_.ints[9], running the find script and
		/// adding the optional popup happen only when app flag 64 is on.
		/// </summary>
		public void Find(bool popup)
		{
			ChangeState(STATE_FINDED);
			if(apdat_.Check(64)){
				apdat_.save_.ints[9] = 3;
				apdat_.ExecuteScript(findScript_, true, name_, null, 0);
				if(popup){
					apdat_.AddPopupMessage(2, MyFormBase.LT("", name_));
				}
			}
		}

		/** お金(カレー/メダル)の取得用インデックスを取得する. */
		public int GetCostType()
		{
			// Medals are used when the money entry of baseCost_ is zero; otherwise money is used.
			return baseCost_[COSTTYPE_MONEY] == 0 ? COSTTYPE_MEDAL : COSTTYPE_MONEY;
		}
	}//class
}
