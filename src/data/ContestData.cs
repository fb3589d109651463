using java.io;
using java.lang;
using bririlin.unity.util;

namespace data
{
	/**
	 * 寿司コンテスト.
	 * 列: 名前 | 説明 | レベル(1..10) | 賞金 | 部門の寿司の種類(-1 = 問わない) | 必須の寿司ネタ(-1 = 問わない) |
	 *     審査員:int[] (人物ID) | 審査基準:int[] (旨味,食感,香り,彩り の重み) | 出場者:int[] (人物ID) | 出場者の点:int[] |
	 *     出場者の寿司名 ("|"区切り) | 出場者の寿司の種類:int[] | 出場者の寿司ネタ:int[][] | 副賞:int[][] | 参加賞:int[][] |
	 *     タイミング | 告知条件スクリプト | 告知時スクリプト | 告知時会話の人物 | 告知時会話 ("|"区切り) |
	 *     優勝時スクリプト | 優勝時会話の人物 | 優勝時会話 | フラグ(1 初期告知)
	 * 副賞・参加賞は行ごとに {アイテムID (-1 お金, -2 すしコイン), 数}、空 = なし. 会話の人物 -1 = 3.
	 */
	public class ContestData : BaseData
	{
		/** 状態：未告知. */
		public const int STATE_UNFINDED = 0;

		/** 状態：告知済み. */
		public const int STATE_FINDED = 1;

		public string name_;
		public string explain_;
		public int level_;
		public int prize_;
		public int termType_;
		public int termIngredient_;
		public int[] judge_;
		public int[] judgeCriterion_;
		public int[] entrant_;
		public int[] entrantScore_;
		public string[] entrantRecipeName_;
		public int[] entrantRecipeType_;
		public int[][] entrantRecipeContents_;
		public int[][] bonus_;
		public int[][] participation_;
		public int timing_;
		public int[][] termsScript_;
		public int[][] findsScript_;
		public string findTalkText_;
		public int[][] champScript_;
		public string champTalkText_;

		/** 状態 (0 未告知, 1 告知済み, 2 優勝済み). */
		public int state_;
		public bool new_;
		public bool bonusGet_;
		public int highRank_;
		public int tryCount_;

		public ContestData()
		{
		}

		public ContestData(int no, string src)
		{
			id_ = no;
			Load(src);
		}

		public void Load(string src)
		{
			int cnt = 0;
			string[] stArray = StringUtil.Split(src, "\t");
			name_ = stArray[cnt++];
			explain_ = stArray[cnt++];
			level_ = JInteger.ParseInt(stArray[cnt++]);
			prize_ = JInteger.ParseInt(stArray[cnt++]);
			termType_ = JInteger.ParseInt(stArray[cnt++]);
			termIngredient_ = JInteger.ParseInt(stArray[cnt++]);
			judge_ = main.AppData.GetIntArray(stArray[cnt++]);
			judgeCriterion_ = main.AppData.GetIntArray(stArray[cnt++]);
			entrant_ = main.AppData.GetIntArray(stArray[cnt++]);
			entrantScore_ = main.AppData.GetIntArray(stArray[cnt++]);
			entrantRecipeName_ = StringUtil.Split(stArray[cnt++], "|");
			entrantRecipeType_ = main.AppData.GetIntArray(stArray[cnt++]);
			entrantRecipeContents_ = main.AppData.GetInt2Array(stArray[cnt++]);
			bonus_ = ReadInts2(stArray[cnt++]);
			participation_ = ReadInts2(stArray[cnt++]);
			timing_ = JInteger.ParseInt(stArray[cnt++]);
			termsScript_ = EventData.ReadScript(stArray[cnt++]);
			findsScript_ = EventData.ReadScript(stArray[cnt++]);
			findTalkText_ = ReadTalk(stArray[cnt++], stArray[cnt++]);
			champScript_ = EventData.ReadScript(stArray[cnt++]);
			champTalkText_ = ReadTalk(stArray[cnt++], stArray[cnt++]);
			flag_ = JInteger.ParseInt(stArray[cnt++]);
			findsScript_ = PlanData.CheckSpecialTalk(findsScript_, findTalkText_);
			champScript_ = PlanData.CheckSpecialTalk(champScript_, champTalkText_);
		}

		/** 会話のセル ("人物\t-1\t文1\t文2..."、会話なしは null). */
		private static string ReadTalk(string type, string texts)
		{
			if (texts.Length == 0) return null;
			int talkType = JInteger.ParseInt(type);
			if (talkType == -1) talkType = 3;
			return talkType + "\t-1\t" + StringUtil.Replace(texts, "|", "\t");
		}

		/** ニューゲーム. */
		public void NewGame()
		{
			state_ = STATE_UNFINDED;
			new_ = false;
			bonusGet_ = false;
			highRank_ = -1;
			tryCount_ = 0;
			if (Check(1)) {
				ChangeState(STATE_FINDED);
			}
		}

		/** 読み込み. */
		public void Deserialize(InputStream stream)
		{
			state_ = StreamUtil.ReadByte(stream);
			new_ = StreamUtil.ReadBoolean(stream);
			bonusGet_ = StreamUtil.ReadBoolean(stream);
			highRank_ = StreamUtil.ReadByte(stream);
			tryCount_ = StreamUtil.ReadInt(stream);
		}

		/** 保存. */
		public void Serialize(OutputStream os)
		{
			StreamUtil.WriteByte(os, state_);
			StreamUtil.WriteBoolean(os, new_);
			StreamUtil.WriteBoolean(os, bonusGet_);
			StreamUtil.WriteByte(os, highRank_);
			StreamUtil.WriteInt(os, tryCount_);
		}

		/** 状態の変更. */
		public void ChangeState(int state)
		{
			if (state_ == STATE_UNFINDED && state == STATE_FINDED) {
				new_ = true;
			}
			state_ = state;
		}

		/** 順位 (0 = 優勝) の賞金. */
		public int GetPrize(int rank)
		{
			return rank == 0 ? prize_ : 0;
		}

		public override int GetTiming()
		{
			return timing_;
		}

		public override bool CheckTerm()
		{
			bool ret = apdat_.CheckTermScript(termsScript_);
			if (ret) {
				ChangeState(STATE_FINDED);
				apdat_.ExecuteScript(findsScript_, true, name_, null, 0);
			}
			return ret;
		}

		public override bool CheckNotFind()
		{
			return state_ == STATE_UNFINDED;
		}
	}
}
