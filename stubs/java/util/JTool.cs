// Stands in for Java's multi-dimensional array creation (new int[a][b]): MakeArray<int[][]>(a, b).
using System;

namespace java.util
{
	public static class JTool
	{
		public static T MakeArray<T>(params int[] dims) {
			return (T)(object)Make(typeof(T), dims, 0);
		}

		// dims が足りない次元は null のまま (Java の new int[a][])
		private static Array Make(Type type, int[] dims, int d) {
			Type elem = type.GetElementType();
			Array a = Array.CreateInstance(elem, dims[d]);
			if (elem.IsArray && d + 1 < dims.Length) {
				for (int i = 0; i < dims[d]; ++i) a.SetValue(Make(elem, dims, d + 1), i);
			}
			return a;
		}
	}
}
