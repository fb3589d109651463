using java.io;
using java.lang;
using bririlin.unity.util;

namespace data
{
	/**
	 * 寿司の種類 (5行: 0 にぎり, 1 軍艦, 2 巻き, 3, 4).
	 * 列: 名前 | 略称 | ネタ数:int[] {初期数, 最大数} | トッピング数:int[] {初期数, 最大数} | 下地の絵:int[] (空 = なし) |
	 *     影の絵(-1 = なし) | 説明 | 気づき | フラグ(1 初期発見, 4 小さく描く・コンテストの部門外)
	 */
	public class CookTypeData : BaseData
	{
		public const int NIGIRI = 0;
		public const int GUNKAN = 1;
		public const int MAKI = 2;

		public string name_;
		public string omit_;
		public int[] mainDefinition_;
		public int[] subDefinition_;
		public int[] resBody_;
		public int resShadow_;
		public string explain_;
		public string notes_;

		/** 状態 (0 未発見, 1 発見). */
		public int state_;

		/** ネタの数. */
		public int mainContents_;

		/** トッピングの数. */
		public int subContents_;

		public CookTypeData()
		{
		}

		public CookTypeData(int no, string src)
		{
			id_ = no;
			Load(src);
		}

		public void Load(string src)
		{
			int cnt = 0;
			string[] stArray = StringUtil.Split(src, "\t");
			name_ = stArray[cnt++];
			omit_ = stArray[cnt++];
			mainDefinition_ = main.AppData.GetIntArray(stArray[cnt++]);
			subDefinition_ = main.AppData.GetIntArray(stArray[cnt++]);
			resBody_ = ReadInts(stArray[cnt++]);
			resShadow_ = JInteger.ParseInt(stArray[cnt++]);
			explain_ = stArray[cnt++];
			notes_ = main.AppData.GetNotes(stArray[cnt++]);
			flag_ = JInteger.ParseInt(stArray[cnt++]);
		}

		/** ニューゲーム. */
		public void NewGame()
		{
			state_ = Check(1) ? 1 : 0;
			mainContents_ = mainDefinition_[0];
			subContents_ = subDefinition_[0];
		}

		/** 読み込み. */
		public void Deserialize(InputStream stream)
		{
			state_ = StreamUtil.ReadByte(stream);
			mainContents_ = StreamUtil.ReadByte(stream);
			subContents_ = StreamUtil.ReadByte(stream);
		}

		/** 保存. */
		public void Serialize(OutputStream os)
		{
			StreamUtil.WriteByte(os, state_);
			StreamUtil.WriteByte(os, mainContents_);
			StreamUtil.WriteByte(os, subContents_);
		}

		/** 状態の変更. */
		public void ChangeState(int state)
		{
			state_ = state;
		}
	}
}
