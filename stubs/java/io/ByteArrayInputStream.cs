// Replacement of Java's java.io.ByteArrayInputStream: reads a byte[] from its start.
namespace java.io
{
	public class ByteArrayInputStream : InputStream
	{
		private readonly byte[] buf_;
		private int pos_;

		public ByteArrayInputStream(byte[] buf) {
			buf_ = buf;
		}

		public override int Read() {
			return pos_ < buf_.Length ? buf_[pos_++] : -1;
		}

		public override int Available() {
			return buf_.Length - pos_;
		}
	}
}
