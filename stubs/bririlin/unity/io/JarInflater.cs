// Replacement of the bririlin framework's JarInflater: reads the files of a zip archive (a record of store 1).
using System.IO;
using System.IO.Compression;

namespace bririlin.unity.io
{
	public class JarInflater
	{
		private readonly ZipArchive zip_;

		public JarInflater(byte[] data) {
			zip_ = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read);
		}

		// 無いファイルは null
		public byte[] GetData(string name) {
			ZipArchiveEntry e = zip_.GetEntry(name);
			if (e == null) return null;
			MemoryStream m = new MemoryStream();
			using (Stream s = e.Open()) s.CopyTo(m);
			return m.ToArray();
		}

		public void Close() {
			zip_.Dispose();
		}
	}
}
