namespace data
{
	/** 客層の表 (客の種類 = 年代*2+性別). */
	public class Customer
	{
		/** 客の種類ごとの年代名. */
		public static readonly string[] AGE_NAME = new string[]{"子供", "子供", "若者", "若者", "中年", "中年", "年配", "年配"};

		/** 客の種類ごとの名前. */
		public static readonly string[] AGE_GENDER_NAME = Character.AGE_GENDER;

		/** 客層の表の行 (年代) ごとの {男性, 女性} の客の種類. */
		public static readonly int[][] VERTICAL_TABLE = new int[][]{new int[]{0, 1}, new int[]{2, 3}, new int[]{4, 5}, new int[]{6, 7}};
	}
}
