// Replacement of Java's java.lang.Thread (runs the given method on a background thread).
using System.Threading;

namespace java.lang
{
	public class JThread
	{
		private readonly Thread thread_;

		public JThread(ThreadStart start) {
			thread_ = new Thread(start);
			thread_.IsBackground = true;
		}

		public void Start() {
			thread_.Start();
		}
	}
}
