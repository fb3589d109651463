// Replacement of the bririlin framework's BitUtil: bit-flag helpers.
namespace bririlin.unity.util
{
	public static class BitUtil
	{
		public static bool Check(int flag, int bit) {
			return (flag & bit) != 0;
		}

		public static int On(int flag, int bit) {
			return flag | bit;
		}

		public static int Off(int flag, int bit) {
			return flag & ~bit;
		}
	}
}
