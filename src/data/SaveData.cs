namespace data {
	/// <summary>
	/// セーブデータ (save_.ints) の番号。
	/// </summary>
	public class SaveData {
		/// <summary>店の営業状態 (0 準備中, 1 営業中, 2 閉店準備, 3 閉店)</summary>
		public const int GAMESTYLE = 26;

		/// <summary>閉店（店内の照明を落とす）</summary>
		public const int GAMESTYLE_DO_ = 3;
	}
}
