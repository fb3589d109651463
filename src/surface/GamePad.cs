namespace surface
{
	/** 画面上のパッド. このホストにはパッドを出す画面が無い. */
	public class GamePad
	{
		public static GamePad GetInstance() {
			return SurfaceManager.gpad_;
		}

		// 0: パッドを出さない (2 なら画面の横に出す)
		public int GetMode() {
			return 0;
		}

		public int GetScaleRatio() {
			return 100;
		}
	}
}
