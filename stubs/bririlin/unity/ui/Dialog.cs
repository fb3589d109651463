// Stand-in for the bririlin framework's native message dialog: Show() keeps "title: text" for the host to print.
using System.Collections.Generic;

namespace bririlin.unity.ui {
	public class Dialog {
		public static readonly List<string> shown_ = new List<string>();

		private readonly string title_;
		private string text_ = string.Empty;

		public Dialog(int type, string title) {
			title_ = title;
		}

		public void SetText(string text) { text_ = text; }
		public void Show() { shown_.Add(title_ + ": " + text_); }
	}
}
