// Stand-in for the bririlin framework's text layout: a real typewriter (SetSpeed = thousandths of a character
// shown per Frame(), IsEnd when all is shown, Flush shows all); drawing records the shown lines in the Graphics,
// wrapped to the width with the fixed Font metrics.
using System.Collections.Generic;
using bririlin.unity.util;

namespace bririlin.unity.ui {
	public class TextLayout {
		public static readonly int LEFT = Graphics.LEFT;
		public static readonly int TOP = Graphics.TOP;

		private string text_ = string.Empty;
		private string plain_ = string.Empty;
		private long pos_;
		private int speed_ = 1000;
		private int width_, height_;
		private int lineSpace_;
		private int color_;
		private readonly Font font_ = new Font();

		public static void Draw(Graphics g, string text, float x, float y, float w, float h, int color, int anchor, int lineSpace) {
			TextLayout tl = new TextLayout();
			tl.SetSize((int)w, 0);
			tl.SetColor(color);
			tl.SetAnchor(anchor);
			tl.SetLineSpace(lineSpace);
			tl.SetText(text);
			tl.Flush();
			tl.Draw(g, x, y);
		}

		public static void Draw(TextFormat format, Graphics g, string text, float x, float y, float w, float h, int color, int anchor, int lineSpace) {
			Draw(g, text, x, y, w, h, color, anchor, lineSpace);
		}

		public void SetText(string text) {
			text_ = text ?? string.Empty;
			plain_ = Graphics.StripTags(text_.Replace("<br>", "\n"));
			pos_ = 0;
		}

		public string GetText() { return text_; }
		public void SetSpeed(int speed) { speed_ = speed; }
		public void SetSize(int width, int height) { width_ = width; height_ = height; }
		public void SetFontSize(int size) { font_.SetSize(size, true); }
		public void SetLineSpace(int space) { lineSpace_ = space; }
		public void SetColor(int color) { color_ = color; }
		public void SetAnchor(int anchor) { }
		public void SetTextCheckSize(int size) { }

		// 1フレーム分文字送りする
		public void Frame() {
			if (!IsEnd()) {
				pos_ += speed_;
			}
		}

		public bool IsEnd() { return pos_ >= plain_.Length * 1000L; }
		public void Flush() { pos_ = plain_.Length * 1000L; }

		public void Draw(Graphics g, float x, float y) { Draw(g, x, y, 0); }

		// scroll: 上から読み飛ばすピクセル数
		public void Draw(Graphics g, float x, float y, int scroll) {
			int shown = (int)System.Math.Min(plain_.Length, pos_ / 1000);
			int lh = font_.GetHeight() + lineSpace_;
			int back = g.GetColor();
			g.SetColor(color_);
			int ly = 0;
			foreach (string line in Wrap(plain_.Substring(0, shown))) {
				if (ly >= scroll && (height_ <= 0 || ly < scroll + height_)) {
					g.DrawString(line, x, y + ly - scroll, Graphics.LEFT | Graphics.TOP);
				}
				ly += lh;
			}
			g.SetColor(back);
		}

		// 改行と幅で行に分ける
		private List<string> Wrap(string text) {
			List<string> lines = new List<string>();
			foreach (string para in text.Split('\n')) {
				int start = 0;
				float w = 0;
				for (int i = 0; i < para.Length; i++) {
					float cw = font_.StringWidthF(para.Substring(i, 1));
					if (width_ > 0 && w + cw > width_ && i > start) {
						lines.Add(para.Substring(start, i - start));
						start = i;
						w = 0;
					}
					w += cw;
				}
				lines.Add(para.Substring(start));
			}
			return lines;
		}
	}
}
