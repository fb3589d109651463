// Replacement of Java's java.lang.Runtime (free memory for the debug display).
using System;

namespace java.lang
{
	public class JRuntime
	{
		private static readonly JRuntime runtime_ = new JRuntime();

		public static JRuntime GetRuntime() {
			return runtime_;
		}

		public long FreeMemory() {
			return Math.Max(0, GC.GetGCMemoryInfo().TotalAvailableMemoryBytes - GC.GetTotalMemory(false));
		}
	}
}
