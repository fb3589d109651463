using System.Collections.Generic;

namespace surface
{
	/** 画面ごとのタッチ演出を持ち、1 フレームずつ進める. */
	public class TouchEffectManager
	{
		private const int LIFE = 20;
		private static TouchEffectManager instance_;
		private readonly List<TouchEffect> effects_ = new List<TouchEffect>();

		public static TouchEffectManager GetInstance() {
			if (instance_ == null) {
				instance_ = new TouchEffectManager();
			}
			return instance_;
		}

		internal void Add(TouchEffect e) {
			effects_.Add(e);
		}

		// 演出を 1 フレーム進め、終わったものを消す
		internal void Frame() {
			for (int i = effects_.Count - 1; i >= 0; i--) {
				TouchEffect e = effects_[i];
				e.x_ += e.vx_;
				if (++e.frame_ >= LIFE) {
					effects_.RemoveAt(i);
				}
			}
		}

		// その画面の演出をすべて消す
		public void RemoveSurface(GameView view) {
			effects_.RemoveAll(e => e.view_ == view);
		}
	}
}
