// Replacement of the bririlin framework's Property: the save container (pros/ints/lngs/strs/bins built from default arrays)
// and its byte form (ToByteArray / Load).
using System;
using bririlin.unity.util;
using java.io;

namespace bririlin.common.cfg
{
	public class Property
	{
		public Property[] pros;
		public int[] ints;
		public long[] lngs;
		public string[] strs;
		public byte[][] bins;

		// 既定値の配列を複製して持つ (既定値の配列は変わらない)
		public Property(Property[] defPros, int[] defInts, long[] defLngs, string[] defStrs, byte[][] defBins) {
			pros = new Property[defPros == null ? 0 : defPros.Length];
			for (int i = 0; i < pros.Length; ++i) pros[i] = Copy(defPros[i]);
			ints = defInts == null ? new int[0] : (int[])defInts.Clone();
			lngs = defLngs == null ? new long[0] : (long[])defLngs.Clone();
			strs = defStrs == null ? new string[0] : (string[])defStrs.Clone();
			bins = new byte[defBins == null ? 0 : defBins.Length][];
			for (int i = 0; i < bins.Length; ++i) bins[i] = defBins[i] == null ? null : (byte[])defBins[i].Clone();
		}

		private static Property Copy(Property p) {
			return p == null ? null : new Property(p.pros, p.ints, p.lngs, p.strs, p.bins);
		}

		public byte[] ToByteArray() {
			ByteArrayOutputStream o = new ByteArrayOutputStream();
			StreamUtil.WriteInt(o, pros.Length);
			foreach (Property p in pros) StreamUtil.Write(o, p == null ? null : p.ToByteArray(), true);
			StreamUtil.WriteInt(o, ints.Length);
			foreach (int v in ints) StreamUtil.WriteInt(o, v);
			StreamUtil.WriteInt(o, lngs.Length);
			foreach (long v in lngs) StreamUtil.WriteLong(o, v);
			StreamUtil.WriteInt(o, strs.Length);
			foreach (string v in strs) StreamUtil.WriteString(o, v);
			StreamUtil.WriteInt(o, bins.Length);
			foreach (byte[] v in bins) StreamUtil.Write(o, v, true);
			return o.ToByteArray();
		}

		// 保存された分だけ上書きする (保存時より配列が長ければ残りは既定値のまま)
		public void Load(byte[] data) {
			ByteArrayInputStream i = new ByteArrayInputStream(data);
			int n = StreamUtil.ReadInt(i);
			if (n > pros.Length) Array.Resize(ref pros, n);
			for (int k = 0; k < n; ++k) {
				byte[] b = StreamUtil.Read(i, true);
				if (b == null) {
					pros[k] = null;
					continue;
				}
				if (pros[k] == null) pros[k] = new Property(null, null, null, null, null);
				pros[k].Load(b);
			}
			n = StreamUtil.ReadInt(i);
			if (n > ints.Length) Array.Resize(ref ints, n);
			for (int k = 0; k < n; ++k) ints[k] = StreamUtil.ReadInt(i);
			n = StreamUtil.ReadInt(i);
			if (n > lngs.Length) Array.Resize(ref lngs, n);
			for (int k = 0; k < n; ++k) lngs[k] = StreamUtil.ReadLong(i);
			n = StreamUtil.ReadInt(i);
			if (n > strs.Length) Array.Resize(ref strs, n);
			for (int k = 0; k < n; ++k) strs[k] = StreamUtil.ReadString(i);
			n = StreamUtil.ReadInt(i);
			if (n > bins.Length) Array.Resize(ref bins, n);
			for (int k = 0; k < n; ++k) bins[k] = StreamUtil.Read(i, true);
		}

		// 保存後にバイナリを手放す
		public void DisposeBin() {
			for (int k = 0; k < bins.Length; ++k) bins[k] = null;
			foreach (Property p in pros) {
				if (p != null) p.DisposeBin();
			}
		}
	}
}
