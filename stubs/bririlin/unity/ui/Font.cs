// Stand-in for the bririlin framework's font: no glyphs, only fixed metrics
// (a full-width character is `size` px wide, an ASCII or half-width kana character half of it).
namespace bririlin.unity.ui {
	public class Font {
		private int size_ = 12;

		public int GetSize() { return size_; }
		public int GetHeight() { return size_; }
		public void SetSize(int size, bool apply) { size_ = size; }

		public int StringWidth(string text) { return (int)StringWidthF(text); }

		public float StringWidthF(string text) {
			float w = 0;
			if (text != null) {
				foreach (char c in text) {
					w += (c < 0x100 || (c >= 0xff61 && c <= 0xff9f)) ? size_ / 2f : size_;
				}
			}
			return w;
		}
	}
}
