namespace game
{
	/** 定数. */
	public class Const
	{
		/** 客の種類の数 (年代4 × 性別2). */
		public const int CUSTOMER_TYPE_END = 8;

		/** 性別の数. */
		public const int CUSTOMER_TYPE_SEX_NUM = 2;
	}
}
