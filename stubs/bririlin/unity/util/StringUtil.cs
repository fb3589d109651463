// Replacement of the bririlin framework's StringUtil: Split (keeps empty cells), Replace, FormatString, LoadStringArray.
using System.Collections.Generic;
using System.Text;
using bririlin.unity.io;

namespace bririlin.unity.util
{
	public static class StringUtil
	{
		public static string[] Split(string src, string sep) {
			return Split(src, sep, false, false, false);
		}

		// trim: 各セルの前後の空白を除く / skipEmpty: 空のセルを除く / unescape: "\n" "\t" の文字列を改行・タブにする
		// 空の文字列はセル0個 (PlanData は空のセルを Length == 0 で調べる)
		public static string[] Split(string src, string sep, bool trim, bool skipEmpty, bool unescape) {
			List<string> ret = new List<string>();
			if (src.Length == 0) return ret.ToArray();
			foreach (string c in src.Split(sep)) {
				string s = trim ? c.Trim() : c;
				if (unescape) s = s.Replace("\\n", "\n").Replace("\\t", "\t");
				if (!skipEmpty || s.Length > 0) ret.Add(s);
			}
			return ret.ToArray();
		}

		public static string Replace(string text, string oldStr, string newStr) {
			return text.Replace(oldStr, newStr);
		}

		// <0> <1> ... をタブ区切りの args の各項目に置き換える
		public static string Replace(string text, string args) {
			if (args == null) return text;
			if (text.Length == 0) return args;		// LT("", 値): 値そのもの
			string[] a = args.Split('\t');
			for (int i = 0; i < a.Length; ++i) text = text.Replace("<" + i + ">", a[i]);
			return text;
		}

		public static string FormatString(string str, int len) {
			return FormatString(str, len, ' ');
		}

		// 右寄せ: 左を padding で len 文字まで埋める
		public static string FormatString(string str, int len, char padding) {
			return str.PadLeft(len, padding);
		}

		// アーカイブ内のテキストファイル (UTF-8) の各行。ファイルが無ければ null
		public static string[] LoadStringArray(JarInflater jar, string name) {
			byte[] data = jar.GetData(name);
			if (data == null) return null;
			string text = Encoding.UTF8.GetString(data).TrimStart('\uFEFF').Replace("\r\n", "\n");
			if (text.EndsWith("\n")) text = text.Substring(0, text.Length - 1);
			return text.Length == 0 ? new string[0] : text.Split('\n');
		}
	}
}
