namespace form
{
	// キー (Canvas のキーのビット)
	public enum EKey
	{
		Left = 1 << 16,	// 左
		Up = 1 << 17,	// 上
		Right = 1 << 18,	// 右
		Down = 1 << 19,	// 下
		Ok = 1 << 20,
	}

	public enum SPECIFICATION_TYPE
	{
		QUALITY = data.ChipModel.SPEC_QUALITY,
	}

	// save_.ints の番号
	public enum SAVE_DATA_INT
	{
		PIT_RECORD_NUM = 49,	// 今期の来客数 (Human.AddMoneyReserve で加算)
	}

	// save_.lngs の番号
	public enum SAVE_DATA_LONG
	{
		MONEY = 0,
	}

	// ItemData のフラグ
	public enum ITEM_OPTION
	{
		TICKET = data.ItemData.FLAG_USE,				// 持っておいて使う
		FUNCTIONAL_ITEM = data.ItemData.FLAG_ETC_ITEM,	// 買うとすぐ効く (在庫を持たない)
	}

	// 調理の種類 (IngredientData.CheckUse)
	public enum ORG_TYPE
	{
		MAIN1_ID = 3,	// ドリンク
		MAIN2_ID = 4,	// スイーツ
	}
}
