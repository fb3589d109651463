// Replacement of Java's java.lang.Boolean (boxed bool stored in FastVector).
namespace java.lang
{
	public class JBoolean
	{
		private readonly bool value_;

		public JBoolean(bool value) {
			value_ = value;
		}

		public bool BooleanValue() {
			return value_;
		}

		public override bool Equals(object o) {
			return o is JBoolean && ((JBoolean)o).value_ == value_;
		}

		public override int GetHashCode() {
			return value_ ? 1231 : 1237;
		}

		public override string ToString() {
			return value_ ? "true" : "false";
		}
	}
}
