// Replacement of Java's String.valueOf (Java spelling of booleans, null and floating-point numbers).
using System;
using System.Globalization;

namespace java.lang
{
	public static class JString
	{
		public static string ValueOf(object o) {
			if (o == null) return "null";
			if (o is bool) return (bool)o ? "true" : "false";
			if (o is float || o is double) {
				double d = Convert.ToDouble(o);
				string s = o is float ? ((float)o).ToString("R", CultureInfo.InvariantCulture) : d.ToString("R", CultureInfo.InvariantCulture);
				return (Math.Floor(d) == d && s.IndexOf('E') < 0) ? s + ".0" : s;
			}
			return Convert.ToString(o, CultureInfo.InvariantCulture);
		}
	}
}
