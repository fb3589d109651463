// Replacement of Java's java.io.InputStream: a byte source read one byte at a time (-1 at the end).
namespace java.io
{
	public abstract class InputStream
	{
		public abstract int Read();

		public virtual int Available() {
			return 0;
		}

		public virtual void Close() {
		}
	}
}
