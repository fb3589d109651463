// Replacement of Java's java.util.Vector (the members the game calls).
using System.Collections.Generic;

namespace java.util
{
	public class Vector
	{
		private readonly List<object> list_ = new List<object>();

		public void Add(object o) {
			list_.Add(o);
		}

		public void AddElement(object o) {
			list_.Add(o);
		}

		public object ElementAt(int index) {
			return list_[index];
		}

		public object LastElement() {
			return list_[list_.Count - 1];
		}

		public void RemoveElementAt(int index) {
			list_.RemoveAt(index);
		}

		public int Size() {
			return list_.Count;
		}
	}
}
