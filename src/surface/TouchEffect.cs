namespace surface
{
	/** タッチの演出 (GameView.AddEffect). TouchEffectManager が LIFE フレームで消す. */
	public class TouchEffect
	{
		internal readonly GameView view_;
		internal readonly int kind_;
		internal int x_, y_;
		internal readonly int param_;
		internal int frame_;
		public object arg_;		// 演出の対象 (Human, Sushi, int[])
		public int vx_;			// 横の速さ

		internal TouchEffect(GameView view, int kind, int x, int y, int param, object arg) {
			view_ = view;
			kind_ = kind;
			x_ = x;
			y_ = y;
			param_ = param;
			arg_ = arg;
		}
	}
}
