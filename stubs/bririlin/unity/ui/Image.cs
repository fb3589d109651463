// Stand-in for the bririlin framework's image/texture: a blank (fully transparent) picture of a given size.
using UnityEngine;

namespace bririlin.unity.ui {
	public class Image {
		public enum Format { ARGB32 }
		public enum Filter { Default }

		private readonly int width_, height_;

		internal Image(int width, int height) {
			width_ = width;
			height_ = height;
		}

		public static Image CreateImage(int width, int height, Format format, Filter filter) {
			return new Image(width, height);
		}

		public int GetWidth() { return width_; }
		public int GetHeight() { return height_; }
		public int GetARGBPixel(int x, int y) { return 0; }
		public Color[] GetPixels(int x, int y, int w, int h, object option) { return new Color[w * h]; }
		public void SetPixels(int x, int y, int w, int h, Color[] pixels) { }
		public void Clear(int x, int y, int w, int h, int color) { }
		public void Dispose() { }

		// 見える範囲 {?, left, top, right, bottom, width, height}: 白紙なので全体を返す
		public int[] GetOptimize(int a, int b, int c) {
			return new int[] { 0, 0, 0, width_, height_, width_, height_ };
		}
	}
}
