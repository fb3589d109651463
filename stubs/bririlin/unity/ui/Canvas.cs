// Stand-in for the bririlin framework's device canvas: the real key state (held / pulse / auto-repeat bit masks)
// that the host feeds, the soft-key labels, and the one Graphics. The browser is only recorded.
namespace bririlin.unity.ui {
	public class Canvas {
		private static readonly int REPEAT_DELAY = 8;
		private static readonly int REPEAT_INTERVAL = 2;

		private static Canvas instance_;
		public static string lastUrl_;		// 最後に開こうとしたアドレス (ホストが知らせると消す)

		private readonly Graphics graphics_ = new Graphics();
		private int held_;		// KeyDown で押されているキー
		private int click_;		// 次のフレームで1回押されるキー
		private int clicked_;	// このフレームで1回押されているキー
		private int state_;
		private int pulse_;
		private int repeat_;
		private int prev_;
		private readonly int[] holdFrames_ = new int[32];
		private string softLabelL_ = string.Empty;
		private string softLabelR_ = string.Empty;

		private Canvas() {
		}

		public static Canvas GetInstance() {
			if (instance_ == null) {
				instance_ = new Canvas();
			}
			return instance_;
		}

		public Graphics GetGraphics() { return graphics_; }

		// 1フレーム分キーの状態を進める
		public void NextFrame() {
			clicked_ = click_;
			click_ = 0;
			state_ = held_ | clicked_;
			pulse_ = (state_ & ~prev_) | clicked_;
			repeat_ = pulse_;
			for (int i = 0; i < 32; i++) {
				if ((state_ & (1 << i)) == 0) {
					holdFrames_[i] = 0;
				} else if (++holdFrames_[i] > REPEAT_DELAY && (holdFrames_[i] - REPEAT_DELAY) % REPEAT_INTERVAL == 0) {
					repeat_ |= 1 << i;
				}
			}
			prev_ = state_;
		}

		public void KeyClick(int key) { click_ |= key; }

		public void KeyDown(int key, bool down) {
			if (down) {
				held_ |= key;
			} else {
				held_ &= ~key;
			}
		}

		// 今押されているキーを押しっぱなし扱いにする(もう一度発火させない)
		public void DecideKeyState() {
			pulse_ = 0;
			repeat_ = 0;
			for (int i = 0; i < 32; i++) {
				holdFrames_[i] = 0;
			}
		}

		public void ClearKeyBuffer() {
			click_ = 0;
			clicked_ = 0;
			state_ = 0;
			pulse_ = 0;
			repeat_ = 0;
			prev_ = held_;
		}

		public bool CheckKeyState(int key) { return (state_ & key) != 0; }
		public bool CheckKeyPulse(int key) { return (pulse_ & key) != 0; }
		public bool CheckKeyRepeat(int key) { return (repeat_ & key) != 0; }
		public int GetKeypadState() { return state_; }

		public void SetSoftLabel(string left, string right, object a, object b) {
			softLabelL_ = left ?? string.Empty;
			softLabelR_ = right ?? string.Empty;
		}

		public void UpdateSoftLabel() { }
		public string GetSoftLabelL() { return softLabelL_; }
		public string GetSoftLabelR() { return softLabelR_; }

		public static void OpenBrowser(string url) { lastUrl_ = url; }

		public void SetBackground(int color) { }
		public void SetDisplayCurrent(IApplication app) { }
		public void SetLinearFilterEnable(bool enable) { }
	}
}
