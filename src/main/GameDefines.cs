namespace main
{
	/** 配布版ごとの設定 (Lite 版). */
	public class GameDefines
	{
		public static bool ADMOB_ENABLE = true;			// 広告付きの Lite 版: 横画面は正式版だけ
		public static bool B_NeedCallSDKQuit = false;	// 終了はゲームの確認画面で (配信元 SDK を通さない)
		public static string URL_SITE = "https://kairosoft.co.jp/";	// 公式サイト
		public static string ButtonsURL_SeltSite = URL_SITE;
		public static string GAME_ID = "";				// 配信元のクリック計測用 ID (無し)
		public static bool ISSaveOut = false;			// セーブを外部ストレージにも写す
		public static bool NoLanguageFrom = false;		// タイトルの言語ボタンを出さない
		public static bool canclickbutton;
		public static int nowScreen;					// 横画面から戻す前の向き
	}
}
