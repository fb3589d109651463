// Replacement of Java's java.io.ByteArrayOutputStream: a growing byte buffer.
using System.IO;

namespace java.io
{
	public class ByteArrayOutputStream : OutputStream
	{
		private readonly MemoryStream buf_ = new MemoryStream();

		public override void Write(int b) {
			buf_.WriteByte((byte)b);
		}

		public byte[] ToByteArray() {
			return buf_.ToArray();
		}
	}
}
