namespace main
{
	/** 起動時に常駐するもの (Unity ではシーンに置くスクリプト) を作る. */
	public class Starter
	{
		// 画面の面 (ゲーム画面, パッド) を作る. フォームは Init でこれを受け取る
		public static void CreateGlobalScript() {
			surface.SurfaceManager.Create();
		}
	}
}
