using bririlin.unity.ui;

namespace surface
{
	/** 画面の面 (ゲーム画面とパッド) を作って持つ. */
	public class SurfaceManager
	{
		public static GameView view_;
		public static GamePad gpad_;
		private static SurfaceManager instance_;

		// 面を作り直す (main.Starter.CreateGlobalScript から)
		internal static void Create() {
			instance_ = new SurfaceManager();
			view_ = new GameView();
			gpad_ = new GamePad();
		}

		internal static SurfaceManager GetInstance() {
			return instance_;
		}

		// 画面の向きが変わった時. ゲーム画面の大きさは毎回ビューポートから読むので作り直すものは無い
		public void CheckScreenRotation(bool force) {
		}
	}

	public static class CanvasSurface
	{
		// Canvas.GetSurfaceManager(): 枠組みの Canvas はゲームの SurfaceManager を知らないのでここで渡す
		public static SurfaceManager GetSurfaceManager(this Canvas canvas) {
			return SurfaceManager.GetInstance();
		}
	}
}
