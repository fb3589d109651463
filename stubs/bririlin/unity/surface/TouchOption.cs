// Replacement of the framework's bririlin.unity.surface.TouchOption: the options of one touch area given to
// surface.GameView.AddTouch, kept as plain data for GameView to read.
namespace bririlin.unity.surface
{
	public class TouchOption
	{
		public int flag_;
		public int[] values_;			// Create(int[])
		public int[] drag_;				// Drag(...) の引数
		public int[] margin_;			// Margin(left, right, top, bottom)
		public int extendValue_;

		public static TouchOption Create() {
			return new TouchOption();
		}

		public static TouchOption Create(int flag) {
			return Create().Flag(flag);
		}

		public static TouchOption Create(int[] values) {
			TouchOption opt = Create();
			opt.values_ = values;
			return opt;
		}

		public static TouchOption Drag(int x, int y) {
			return Drag(new int[] {x, y});
		}

		public static TouchOption Drag(int x, int y, int w, int h, int a, int b) {
			return Drag(new int[] {x, y, w, h, a, b});
		}

		private static TouchOption Drag(int[] args) {
			TouchOption opt = Create();
			opt.drag_ = args;
			return opt;
		}

		public TouchOption Flag(int flag) {
			this.flag_ |= flag;
			return this;
		}

		public TouchOption Margin(int left, int right, int top, int bottom) {
			this.margin_ = new int[] {left, right, top, bottom};
			return this;
		}

		public TouchOption ExtendValues(int value) {
			this.extendValue_ = value;
			return this;
		}
	}
}
