// Stand-in for the bririlin framework's 2D transform: only the scale about a point that Graphics.PushMatrix takes.
namespace bririlin.unity.ui {
	public class Matrix {
		internal float sx_ = 1, sy_ = 1, px_, py_;

		public static Matrix ScaleTemporary(float sx, float sy, float px, float py) {
			Matrix m = new Matrix();
			m.sx_ = sx;
			m.sy_ = sy;
			m.px_ = px;
			m.py_ = py;
			return m;
		}
	}
}
