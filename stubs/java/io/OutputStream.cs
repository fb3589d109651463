// Replacement of Java's java.io.OutputStream: a byte sink written one byte at a time.
namespace java.io
{
	public abstract class OutputStream
	{
		public abstract void Write(int b);

		public virtual void Close() {
		}
	}
}
