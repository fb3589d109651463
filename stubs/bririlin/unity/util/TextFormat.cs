// Replacement of the bririlin framework's TextFormat: the text format string ("10,,+1"...) handed to Graphics' drawing calls.
namespace bririlin.unity.util
{
	public class TextFormat
	{
		public readonly string format_;

		private TextFormat(string format) {
			format_ = format;
		}

		public static TextFormat Create(string format) {
			return new TextFormat(format);
		}
	}
}
