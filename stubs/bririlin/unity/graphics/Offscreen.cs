// Stand-in for the bririlin framework's off-screen rendering: the render callback runs on a Graphics of its own
// (which draws nothing), so the target image stays blank.
using bririlin.unity.ui;

namespace bririlin.unity.graphics {
	public class Offscreen {
		public delegate bool RenderMethod(Graphics g, Offscreen off);

		public Image Image;

		public static void Render(Image image, RenderMethod method) {
			Offscreen off = new Offscreen();
			off.Image = image;
			method(new Graphics(), off);
		}
	}
}
