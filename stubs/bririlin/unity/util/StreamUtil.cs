// Replacement of the bririlin framework's StreamUtil: Java DataInput/DataOutput style (big-endian) reading and writing.
using System;
using System.IO;
using System.Text;
using java.io;

namespace bririlin.unity.util
{
	public static class StreamUtil
	{
		private static int R(InputStream i) {
			int b = i.Read();
			if (b < 0) throw new EndOfStreamException();
			return b;
		}

		private static long R(InputStream i, int n) {
			long v = 0;
			for (int k = 0; k < n; ++k) v = (v << 8) | (uint)R(i);
			return v;
		}

		private static void W(OutputStream o, long v, int n) {
			for (int k = n - 1; k >= 0; --k) o.Write((int)(v >> (k * 8)) & 0xff);
		}

		public static sbyte ReadByte(InputStream i) {
			return (sbyte)R(i);
		}

		public static bool ReadBoolean(InputStream i) {
			return R(i) != 0;
		}

		public static short ReadShort(InputStream i) {
			return (short)R(i, 2);
		}

		public static int ReadInt(InputStream i) {
			return (int)R(i, 4);
		}

		public static long ReadLong(InputStream i) {
			return R(i, 8);
		}

		public static float ReadFloat(InputStream i) {
			return BitConverter.Int32BitsToSingle(ReadInt(i));
		}

		// 旧 iOS 版のセーブ: float がリトルエンディアンで書かれていた
		public static float ReadFloat_iOS_OLD(InputStream i) {
			return BitConverter.Int32BitsToSingle(System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(ReadInt(i)));
		}

		// 長さ (unsigned short, 0xffff = null) + UTF-8
		public static string ReadString(InputStream i) {
			int n = (ushort)ReadShort(i);
			if (n == 0xffff) return null;
			byte[] b = new byte[n];
			for (int k = 0; k < n; ++k) b[k] = (byte)R(i);
			return Encoding.UTF8.GetString(b);
		}

		// withLength: 先頭に長さ (int, -1 = null)。false なら残り全部
		public static byte[] Read(InputStream i, bool withLength) {
			if (!withLength) {
				MemoryStream m = new MemoryStream();
				for (int b; (b = i.Read()) >= 0;) m.WriteByte((byte)b);
				return m.ToArray();
			}
			int n = ReadInt(i);
			if (n < 0) return null;
			byte[] ret = new byte[n];
			for (int k = 0; k < n; ++k) ret[k] = (byte)R(i);
			return ret;
		}

		public static void WriteByte(OutputStream o, int v) {
			o.Write(v & 0xff);
		}

		public static void WriteBoolean(OutputStream o, bool v) {
			o.Write(v ? 1 : 0);
		}

		public static void WriteShort(OutputStream o, int v) {
			W(o, v, 2);
		}

		public static void WriteInt(OutputStream o, int v) {
			W(o, v, 4);
		}

		public static void WriteLong(OutputStream o, long v) {
			W(o, v, 8);
		}

		public static void WriteFloat(OutputStream o, float v) {
			WriteInt(o, BitConverter.SingleToInt32Bits(v));
		}

		public static void WriteString(OutputStream o, string s) {
			if (s == null) {
				WriteShort(o, 0xffff);
				return;
			}
			byte[] b = Encoding.UTF8.GetBytes(s);
			if (b.Length >= 0xffff) throw new IOException("string too long");
			WriteShort(o, b.Length);
			Write(o, b, false);
		}

		public static void Write(OutputStream o, byte[] b, bool withLength) {
			if (withLength) WriteInt(o, b == null ? -1 : b.Length);
			if (b == null) return;
			for (int k = 0; k < b.Length; ++k) o.Write(b[k]);
		}
	}
}
