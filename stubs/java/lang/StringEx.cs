// Replacement of the Java String methods (length, charAt, substring, getBytes) as string extensions.
using System.Text;

namespace java.lang
{
	public static class StringEx
	{
		private static Encoding sjis_;

		public static int Length(this string s) {
			return s.Length;
		}

		public static char CharAt(this string s, int index) {
			return s[index];
		}

		public static string SubstringJ(this string s, int begin) {
			return s.Substring(begin);
		}

		// Java substring(begin, end)
		public static string SubstringJ(this string s, int begin, int end) {
			return s.Substring(begin, end - begin);
		}

		// 端末の既定文字コード (Shift_JIS: 全角 2 バイト, 半角 1 バイト)
		public static byte[] GetBytes(this string s) {
			if (sjis_ == null) {
				Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
				sjis_ = Encoding.GetEncoding(932);
			}
			return sjis_.GetBytes(s);
		}
	}
}
