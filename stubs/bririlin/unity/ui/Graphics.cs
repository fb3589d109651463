// Stand-in for the bririlin framework's 2D renderer: draws nothing, keeps the frame's strings (with their
// screen positions) for the host, and the state the game reads back (colour, origin, render mode, font).
using System.Collections.Generic;
using System.Text.RegularExpressions;
using bririlin.unity.graphics;
using bririlin.unity.util;

namespace bririlin.unity.ui {
	public class Graphics {
		public static readonly int LEFT = 1;
		public static readonly int HCENTER = 2;
		public static readonly int RIGHT = 4;
		public static readonly int BASELINE = 8;
		public static readonly int TOP = 16;
		public static readonly int VCENTER = 32;
		public static readonly int BOTTOM = 64;
		public static readonly int CENTER = 34;

		public static class RenderMode {
			public static readonly int NORMAL = 0;
			public static readonly int WHITE = 1;
		}

		public class Text {
			public int x_, y_;
			public string text_;
		}

		// 今のフレームで描かれた文字列
		public readonly List<Text> texts_ = new List<Text>();

		private int color_;
		private int ox_, oy_;
		private readonly Stack<int[]> origins_ = new Stack<int[]>();
		private readonly Stack<Matrix> matrices_ = new Stack<Matrix>();
		private int[] mode_ = { 0, 255, 0 };
		private readonly Stack<int[]> modes_ = new Stack<int[]>();
		private readonly Font font_ = new Font();
		private readonly MeshManager mesh_ = new MeshManager();

		public Graphics() {
		}

		public void BeginFrame() {
			texts_.Clear();
			ox_ = oy_ = 0;
			origins_.Clear();
			matrices_.Clear();
			modes_.Clear();
			mode_ = new int[] { 0, 255, 0 };
			color_ = GetColorOfRGB(0, 0, 0);
		}

		// 文字列を画面座標で記録する
		private void Record(string text, float x, float y, int anchor) {
			if (text == null) {
				return;
			}
			float[] p = GetAnchorPositionF(x, y, font_.StringWidthF(text), font_.GetHeight(), anchor);
			float sx = p[0] + ox_, sy = p[1] + oy_;
			if (matrices_.Count > 0) {
				Matrix m = matrices_.Peek();
				sx = m.px_ + (sx - m.px_) * m.sx_;
				sy = m.py_ + (sy - m.py_) * m.sy_;
			}
			Text t = new Text();
			t.x_ = (int)sx;
			t.y_ = (int)sy;
			t.text_ = text;
			texts_.Add(t);
		}

		public static float[] GetAnchorPositionF(float x, float y, float width, float height, int anchor) {
			if ((anchor & HCENTER) != 0) {
				x -= width / 2;
			} else if ((anchor & RIGHT) != 0) {
				x -= width;
			}
			if ((anchor & VCENTER) != 0) {
				y -= height / 2;
			} else if ((anchor & BOTTOM) != 0) {
				y -= height;
			}
			return new float[] { x, y };
		}

		public static int GetColorOfRGB(int r, int g, int b) {
			return GetColorOfRGB(r, g, b, 255);
		}

		public static int GetColorOfRGB(int r, int g, int b, int a) {
			return ((a & 0xff) << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff);
		}

		public int GetColor() { return color_; }
		public void SetColor(int color) { color_ = color; }
		public void SetColor(int r, int g, int b) { color_ = GetColorOfRGB(r, g, b); }
		public void SetColor(int r, int g, int b, int a) { color_ = GetColorOfRGB(r, g, b, a); }

		public Font GetFont() { return font_; }
		public Font GetFont(object type) { return font_; }
		public MeshManager GetMeshManager() { return mesh_; }

		public void DrawString(string text, float x, float y, int anchor = 17) { Record(text, x, y, anchor); }
		public void DrawString(long value, float x, float y, int anchor) { Record(value.ToString(), x, y, anchor); }
		public void DrawString(TextFormat format, string text, float x, float y, int anchor = 17) { Record(text, x, y, anchor); }
		public void DrawString2(string text, float x, float y, int anchor) { Record(StripTags(text), x, y, anchor); }
		public void DrawString2(TextFormat format, string text, float x, float y, int anchor) { Record(StripTags(text), x, y, anchor); }
		public void DrawStringBold(string text, float x, float y, int edgeColor, int anchor) { Record(text, x, y, anchor); }
		public void DrawStringBold(TextFormat format, string text, float x, float y, int edgeColor, int anchor) { Record(text, x, y, anchor); }

		// <co=...>…</co> の色指定を外す
		internal static string StripTags(string text) {
			return text == null ? null : Regex.Replace(text, "</?co[^>]*>", "");
		}

		public int GetOriginX() { return ox_; }
		public int GetOriginY() { return oy_; }
		public void SetOrigin(int x, int y) { ox_ = x; oy_ = y; }

		public void PushOrigin(int x, int y, bool relative) {
			origins_.Push(new int[] { ox_, oy_ });
			ox_ = relative ? ox_ + x : x;
			oy_ = relative ? oy_ + y : y;
		}

		public void PopOrigin() {
			if (origins_.Count > 0) {
				int[] o = origins_.Pop();
				ox_ = o[0];
				oy_ = o[1];
			}
		}

		public void PushMatrix(Matrix m) { matrices_.Push(m); }
		public void PopMatrix() { if (matrices_.Count > 0) matrices_.Pop(); }

		// 画面座標を今の行列の局所座標に直す
		public void BeginLocalCoordination(ref int x, ref int y) {
			if (matrices_.Count > 0) {
				Matrix m = matrices_.Peek();
				x = (int)(m.px_ + (x - m.px_) / m.sx_);
				y = (int)(m.py_ + (y - m.py_) / m.sy_);
			}
		}

		public void EndLocalCoordination() {
		}

		public int GetRenderModeOperator() { return mode_[0]; }
		public int GetRenderModeSrcRatio() { return mode_[1]; }
		public void SetRenderMode() { SetRenderMode(0, 255, 0); }
		public void SetRenderMode(int op, int src) { SetRenderMode(op, src, 0); }
		public void SetRenderMode(int op, int src, int dst) { mode_ = new int[] { op, src, dst }; }
		public void PushRenderMode(int op, int src, int dst) { modes_.Push(mode_); SetRenderMode(op, src, dst); }
		public void PopRenderMode() { if (modes_.Count > 0) mode_ = modes_.Pop(); }

		// 描画・クリップは何もしない
		public void BeginGLRender(bool b) { }
		public void EndGLRender(bool b) { }
		public void SetClip(float x, float y, float w, float h) { }
		public void ClipRect(float x, float y, float w, float h, bool push = true) { }
		public void PopClip() { }
		public void ClearClip() { }
		public void SetImageClip(int x, int y, int w, int h) { }
		public void ClearImageClip() { }
		public void SetFlipMode(int mode) { }
		public void SetSharpnessEnable(bool enable) { }
		public void SetSharpnessEnable(bool enable, int level, int width, int height) { }
		public void DrawImage(Image img, float x, float y) { }
		public void DrawImage(Image img, float x, float y, float sx, float sy, float w, float h) { }
		public void DrawScaledImage(Image img, float x, float y, float w, float h, float sx, float sy, float sw, float sh) { }
		public void DrawLine(float x1, float y1, float x2, float y2, float width) { }
		public void DrawRect(float x, float y, float w, float h) { }
		public void DrawRect2(float x, float y, float w, float h) { }
		public void DrawRectPoint(float x1, float y1, float x2, float y2) { }
		public void FillRect(float x, float y, float w, float h) { }
		public void FillRectPoint(float x1, float y1, float x2, float y2) { }
		public void FillRoundRect(float x, float y, float w, float h, float r) { }
		public void FillArc(float x, float y, float w, float h, float start, float angle) { }
	}
}
