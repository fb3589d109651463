using java.io;
using java.lang;
using bririlin.unity.util;
using main;

namespace data
{
	/**
	 * 人物 (客・職人・審査員・住人). AppData.characterSource_ の1行から作る.
	 * 列: 名前 | 略称 | 年代(0子供 1若者 2中年 3年配) | 性別(0男 1女) | 体格(0..2) | 頭の絵 | 体の絵:int[] |
	 *     会話の顔(-1 = 体の絵) | お金(客:所持金 職人:月給) | 食欲 | 期待 | 満足度上限 | 応募ランク(1..6) |
	 *     能力定義:int[][] (体力,調理,目利き,接客 の順に {Lv1の値, Lv9の値}; 空 = なし) | 雇用コメント | 解雇コメント |
	 *     タイミング | 出現条件スクリプト | 出現時スクリプト | 雇用時スクリプト | 解雇時スクリプト | フラグ
	 * フラグ: 1 初期出現, 2 最初の弟子候補, 8 客, 16 条件で出現, 32 職人, 256 隠す.
	 */
	public class Character : BaseData
	{
		/** フラグ：初期出現. */
		public const int FLAG_INIT_FIND = 1;

		/** フラグ：客. */
		public const int FLAG_CUSTOMER = 8;

		/** フラグ：職人. */
		public const int FLAG_STAFF = 0x20;

		/** フラグ：選べる (客). */
		public const int SELECTABLE = 8;

		/** フラグ：隠す. */
		public const int FLAG_HIDE = 256;

		public const int AGE_CHILD = 0;
		public const int AGE_YOUNG = 1;
		public const int AGE_ADULT = 2;
		public const int AGE_PAST = 3;
		public const int GENDER_M = 0;
		public const int GENDER_F = 1;

		public static readonly string[] AGE = new string[]{"子供", "若者", "中年", "年配"};
		public static readonly string[] GENDER = new string[]{"男性", "女性"};
		public static readonly string[] AGE_GENDER = new string[]{"男の子", "女の子", "若い男性", "若い女性", "中年男性", "中年女性", "年配男性", "年配女性"};

		/** 能力名. */
		public static readonly string[] STATUSNAME = new string[]{"体力", "調理", "目利き", "接客"};

		/** 職人一覧に出す能力. */
		public static readonly int[] MAIN_STATUS = new int[]{0, 1, 2, 3};

		/** 創作寿司の開発で使う能力. */
		public static readonly int[] TRIAL_STATUS = new int[]{1, 2};

		/** 体格ごとの描画位置のずれ. */
		public static readonly int[][] OFFSET_PHYSIQUE = new int[][]{new int[]{0, 0}, new int[]{0, -4}, new int[]{0, -2}};

		/** レベルアップに要るすしコイン (今のレベルで引く). */
		private static readonly int[] LEVELUP_DATA = new int[]{0, 10, 20, 35, 55, 80, 110, 150, 200};

		public string name_;
		public string omit_;
		public int age_;
		public int gender_;
		public int physique_;
		public int head_;
		public int[] body_;
		public int talk_;
		public int firstMoney_;
		private int firstAppetite_;
		public int expect_;
		public int satisfactionMax_;
		public int applicantRank_;
		public int[][] statusDefinition_;
		public string employComment_;
		public string layoffComment_;
		public int timing_;
		public int[][] termsScript_;
		public int[][] execsScript_;
		public int[][] employScript_;
		public int[][] layoffScript_;

		/** 状態 (0 未出現, 1 出現, 2 修業の旅). */
		public int state_;
		public bool new_;
		public int level_;
		public int[] status_;
		public int money_;
		public int fan_;
		public int fanUpCount_;
		public int appetite_;
		public int appetitePoints_;
		public int estimation_;
		public int comeNotFrameCount_;

		public Character()
		{
		}

		public Character(int no, string src)
		{
			id_ = no;
			Load(src);
			NewGame();
		}

		public void Load(string src)
		{
			int cnt = 0;
			string[] stArray = StringUtil.Split(src, "\t");
			name_ = stArray[cnt++];
			omit_ = stArray[cnt++];
			age_ = JInteger.ParseInt(stArray[cnt++]);
			gender_ = JInteger.ParseInt(stArray[cnt++]);
			physique_ = JInteger.ParseInt(stArray[cnt++]);
			head_ = JInteger.ParseInt(stArray[cnt++]);
			body_ = AppData.GetIntArray(stArray[cnt++]);
			talk_ = JInteger.ParseInt(stArray[cnt++]);
			firstMoney_ = JInteger.ParseInt(stArray[cnt++]);
			firstAppetite_ = JInteger.ParseInt(stArray[cnt++]);
			expect_ = JInteger.ParseInt(stArray[cnt++]);
			satisfactionMax_ = JInteger.ParseInt(stArray[cnt++]);
			applicantRank_ = JInteger.ParseInt(stArray[cnt++]);
			statusDefinition_ = ReadInts2(stArray[cnt++]);
			employComment_ = stArray[cnt++];
			layoffComment_ = stArray[cnt++];
			timing_ = JInteger.ParseInt(stArray[cnt++]);
			termsScript_ = EventData.ReadScript(stArray[cnt++]);
			execsScript_ = EventData.ReadScript(stArray[cnt++]);
			employScript_ = EventData.ReadScript(stArray[cnt++]);
			layoffScript_ = EventData.ReadScript(stArray[cnt++]);
			flag_ = JInteger.ParseInt(stArray[cnt++]);
		}

		/** ニューゲーム. */
		public void NewGame()
		{
			state_ = Check(FLAG_INIT_FIND) ? 1 : 0;
			new_ = false;
			level_ = 1;
			money_ = firstMoney_;
			status_ = new int[STATUSNAME.Length];
			for (int i = 0; i < statusDefinition_.Length; i++) {
				status_[i] = statusDefinition_[i][0];
			}
			fan_ = 0;
			fanUpCount_ = 0;
			appetite_ = firstAppetite_;
			appetitePoints_ = 0;
			estimation_ = 0;
			comeNotFrameCount_ = 0;
		}

		/** 読み込み. */
		public void Deserialize(InputStream stream)
		{
			state_ = StreamUtil.ReadByte(stream);
			new_ = StreamUtil.ReadBoolean(stream);
			level_ = StreamUtil.ReadByte(stream);
			money_ = StreamUtil.ReadInt(stream);
			for (int i = 0; i < status_.Length; i++) {
				status_[i] = StreamUtil.ReadInt(stream);
			}
			fan_ = StreamUtil.ReadInt(stream);
			fanUpCount_ = StreamUtil.ReadInt(stream);
			appetite_ = StreamUtil.ReadInt(stream);
			appetitePoints_ = StreamUtil.ReadInt(stream);
			estimation_ = StreamUtil.ReadInt(stream);
			comeNotFrameCount_ = StreamUtil.ReadInt(stream);
		}

		/** 保存. */
		public void Serialize(OutputStream os)
		{
			StreamUtil.WriteByte(os, state_);
			StreamUtil.WriteBoolean(os, new_);
			StreamUtil.WriteByte(os, level_);
			StreamUtil.WriteInt(os, money_);
			for (int i = 0; i < status_.Length; i++) {
				StreamUtil.WriteInt(os, status_[i]);
			}
			StreamUtil.WriteInt(os, fan_);
			StreamUtil.WriteInt(os, fanUpCount_);
			StreamUtil.WriteInt(os, appetite_);
			StreamUtil.WriteInt(os, appetitePoints_);
			StreamUtil.WriteInt(os, estimation_);
			StreamUtil.WriteInt(os, comeNotFrameCount_);
		}

		/** 状態の変更. 出現した人物はシステムセーブに記録する (タイトル画面・ランキング画面で使う). */
		public void ChangeState(int state)
		{
			if (state_ == 0 && state == 1) {
				new_ = true;
			}
			if (state == 1) {
				apdat_.sysSave_.bins[0][id_] = 1;
			}
			state_ = state;
		}

		public override int GetTiming()
		{
			return timing_;
		}

		public override bool CheckTerm()
		{
			bool ret = apdat_.CheckTermScript(termsScript_);
			if (ret) {
				ChangeState(1);
				apdat_.ExecuteScript(execsScript_, true, name_, null, 0);
			}
			return ret;
		}

		public override bool CheckNotFind()
		{
			return state_ == 0;
		}

		/** 客の種類 (年代*2+性別). */
		public int GetCustomerType()
		{
			return age_ * 2 + gender_;
		}

		/** 期待の星の数 (1..5). */
		public int GetExpectRank()
		{
			return AppData.Clamp((expect_ + 1) / 2, 1, 5);
		}

		/** 一回の来店の満足度の上限. */
		public int GetSatisfactionMax()
		{
			return satisfactionMax_;
		}

		/** ファンが増えるまでの感動度. */
		public int GetEstimationMax()
		{
			return 30 + fan_;
		}

		/** 食欲が増えるまでの食欲ポイント. */
		public int GetAppetitePointMax()
		{
			return 30 + appetite_;
		}

		/** 雇用されているか. */
		public bool CheckEmploy()
		{
			return apdat_.staves_.IndexOf(this) != -1;
		}

		/** 最大レベルか (上限は save_.ints[53]). */
		public bool CheckLevelMax()
		{
			return level_ >= apdat_.save_.ints[53];
		}

		/** レベルアップに要るすしコイン (最大レベルなら -1). */
		public int GetLevelupData()
		{
			if (CheckLevelMax()) {
				return -1;
			}
			return LEVELUP_DATA[level_];
		}
	}
}
