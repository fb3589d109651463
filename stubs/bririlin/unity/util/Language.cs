// Replacement of the bririlin framework's Language: the language setting and the soft-key / text translation tables
// (a row = the key, then the text per language, Japanese first; an empty key = the Japanese text); a text not in
// the table stays as given.
using System.Collections.Generic;

namespace bririlin.unity.util
{
	public static class Language
	{
		public const int JAPANESE = 0;
		public const int ENGLISH = 1;
		private static readonly string[] CODES = { "ja-JP", "en-US" };

		// 表示言語 (表の列)
		public static int lang_ = JAPANESE;

		private static Dictionary<string, string[]> softLabels_ = new Dictionary<string, string[]>();
		private static Dictionary<string, string[]> texts_ = new Dictionary<string, string[]>();

		public static int Get() {
			return lang_;
		}

		public static string GetLanguageCode() {
			return CODES[lang_];
		}

		public static bool Japanese() {
			return lang_ == JAPANESE;
		}

		public static bool English() {
			return lang_ == ENGLISH;
		}

		public static bool IsJapaneseStyleCalendar() {
			return Japanese();
		}

		public static void SetSoftLabelTable(string[][] table) {
			softLabels_ = MakeTable(table);
		}

		public static void SetTextTable(string[][] table) {
			texts_ = MakeTable(table);
		}

		private static Dictionary<string, string[]> MakeTable(string[][] table) {
			Dictionary<string, string[]> d = new Dictionary<string, string[]>();
			foreach (string[] row in table) {
				if (row.Length > 1) d.TryAdd(row[0].Length > 0 ? row[0] : row[1], row);
			}
			return d;
		}

		// 見つからなければ fallback で元の文字列、さもなくば null
		private static string Translate(Dictionary<string, string[]> table, string text, bool fallback) {
			string[] row;
			if (text != null && table.TryGetValue(text, out row) && lang_ + 1 < row.Length && row[lang_ + 1].Length > 0) return row[lang_ + 1];
			return fallback ? text : null;
		}

		public static string TranslateSoftLabel(string label) {
			return Translate(softLabels_, label, true);
		}

		public static string TranslateText(string text, bool fallback) {
			return Translate(texts_, text, fallback);
		}

		public static string LT(string text) {
			return TranslateText(text, true);
		}

		// args: <0> <1> ... に入れるタブ区切りの文字列
		public static string LT(string text, string args) {
			return StringUtil.Replace(TranslateText(text, true), args);
		}
	}
}
