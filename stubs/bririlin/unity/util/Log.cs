// Replacement of the bririlin framework's Log: writes to the standard error stream.
using System;

namespace bririlin.unity.util
{
	public static class Log
	{
		public static void Info(object o) {
			Console.Error.WriteLine(o);
		}

		public static void Info(string text, Exception e) {
			Console.Error.WriteLine(e == null ? text : text + " " + e);
		}
	}
}
