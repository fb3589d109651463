// Replacement of the bririlin framework's Graph: easing from one value to another over a number of frames.

namespace bririlin.unity.graph
{
	public static class Graph
	{
		public const int EASING_MODE_NONE = 0;

		public static int Easing(int from, int to, int duration, long time) {
			return Easing(from, to, duration, time, EASING_MODE_NONE);
		}

		// mode: 0 = 等速、正 = 減速 (100 で 2 次の ease-out)、負 = 加速 (-100 で 2 次の ease-in)
		public static int Easing(int from, int to, int duration, long time, int mode) {
			if (time <= 0) return from;
			if (time >= duration) return to;
			double t = (double)time / duration;
			t += mode / 100.0 * t * (1 - t);
			return from + (int)((to - from) * t);
		}
	}
}
