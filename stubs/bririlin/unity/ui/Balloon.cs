// Stand-in for the bririlin framework's speech balloon: draws no frame, records its text in the Graphics
// (centred above the point) and calls the caller's extra render callback, with the origin at the point and the
// rects of the spaces kept left and right of the text.
namespace bririlin.unity.ui {
	public class Balloon {
		public class BalloonRect {
			public float left, top, right, bottom;
		}

		public delegate void BalloonRender(Graphics g, int y, BalloonRect left, BalloonRect right);

		private readonly string text_;
		private readonly int color_;
		private int spaceL_, spaceR_;
		private BalloonRender render_;

		public Balloon(string text, int color) {
			text_ = text;
			color_ = color;
		}

		public void SetSpace(Seb leftSeb, int leftFrame, Seb rightSeb, int rightFrame, int top, int bottom, BalloonRender render) {
			render_ = render;
		}

		public void SetSpace(int left, int top, int right, int bottom, BalloonRender render) {
			spaceL_ = left;
			spaceR_ = right;
			render_ = render;
		}

		public void Draw(Graphics g, int x, int y) {
			int back = g.GetColor();
			g.SetColor(color_);
			g.DrawString(text_, x, y, Graphics.HCENTER | Graphics.BOTTOM);
			g.SetColor(back);
			if (render_ != null) {
				float hw = g.GetFont().StringWidthF(text_) / 2;
				int h = g.GetFont().GetHeight();
				BalloonRect l = new BalloonRect();
				BalloonRect r = new BalloonRect();
				l.left = -hw - spaceL_;
				l.right = -hw;
				r.left = hw;
				r.right = hw + spaceR_;
				l.top = r.top = -h;
				g.PushOrigin(x, y, true);
				render_(g, -h, l, r);
				g.PopOrigin();
			}
		}
	}
}
