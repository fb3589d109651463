// Replacement of the bririlin framework's FastVector: a Java Vector with public elementCount/elementData.
using System;

namespace bririlin.unity.util
{
	public class FastVector
	{
		public object[] elementData = new object[10];
		public int elementCount;

		private void Grow(int min) {
			if (min > elementData.Length) Array.Resize(ref elementData, Math.Max(min, elementData.Length * 2));
		}

		public int Size() {
			return elementCount;
		}

		public void AddElement(object o) {
			Grow(elementCount + 1);
			elementData[elementCount++] = o;
		}

		public void InsertElementAt(object o, int index) {
			Grow(elementCount + 1);
			Array.Copy(elementData, index, elementData, index + 1, elementCount - index);
			elementData[index] = o;
			elementCount++;
		}

		public object ElementAt(int index) {
			if (index >= elementCount) throw new IndexOutOfRangeException();
			return elementData[index];
		}

		public object FirstElement() {
			return ElementAt(0);
		}

		public object LastElement() {
			return ElementAt(elementCount - 1);
		}

		// Java の equals と同じく値で比べる
		public int IndexOf(object o) {
			for (int i = 0; i < elementCount; ++i) {
				if (Equals(o, elementData[i])) return i;
			}
			return -1;
		}

		public void RemoveElementAt(int index) {
			Array.Copy(elementData, index + 1, elementData, index, elementCount - index - 1);
			elementData[--elementCount] = null;
		}

		public void RemoveElement(object o) {
			int i = IndexOf(o);
			if (i >= 0) RemoveElementAt(i);
		}

		public void RemoveAllElements() {
			Array.Clear(elementData, 0, elementCount);
			elementCount = 0;
		}

		// 要素の参照を消さずに数だけ戻す (配列を使い回す)
		public void RemoveAllElementsKeep() {
			elementCount = 0;
		}
	}
}
