using main;

namespace data
{
	/** 表 (タブ区切りの1行) から読むデータの基底. */
	public class BaseData
	{
		/** AppData. */
		public static AppData apdat_
		{
			get { return AppData.GetInstance(); }
		}

		/** ID (行番号). */
		public int id_;

		/** フラグ. */
		public int flag_;

		/** フラグの確認. */
		public bool Check(int flag)
		{
			return (flag_ & flag) != 0;
		}

		/** 条件を確認するタイミング (AppData.checkScriptData_ の番号, 0 = 確認しない). */
		public virtual int GetTiming()
		{
			return 0;
		}

		/** 条件を確認し、満たしていれば発見する. */
		public virtual bool CheckTerm()
		{
			return false;
		}

		/** 未発見か. */
		public virtual bool CheckNotFind()
		{
			return false;
		}

		/** int[] のセル. 空のセルは長さ0. */
		protected static int[] ReadInts(string src)
		{
			return src.Length == 0 ? new int[0] : AppData.GetIntArray(src);
		}

		/** int[][] のセル. 空のセルは長さ0. */
		protected static int[][] ReadInts2(string src)
		{
			return src.Length == 0 ? new int[0][] : AppData.GetInt2Array(src);
		}
	}
}
