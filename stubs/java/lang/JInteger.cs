// Replacement of Java's java.lang.Integer (boxed int stored in FastVector; ParseInt like Integer.parseInt).
using System.Globalization;

namespace java.lang
{
	public class JInteger
	{
		private readonly int value_;

		public JInteger(int value) {
			value_ = value;
		}

		public int IntValue() {
			return value_;
		}

		// Integer.parseInt: optional sign and digits only, throws on anything else
		public static int ParseInt(string s) {
			return int.Parse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
		}

		public override bool Equals(object o) {
			return o is JInteger && ((JInteger)o).value_ == value_;
		}

		public override int GetHashCode() {
			return value_;
		}

		public override string ToString() {
			return value_.ToString(CultureInfo.InvariantCulture);
		}
	}
}
