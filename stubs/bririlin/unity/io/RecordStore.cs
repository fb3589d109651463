// Replacement of the bririlin framework's RecordStore. Store 1: the read-only records, records/<n>.zip beside the program
// (packed from src/Resources/<n>/ at build). Store 0: the saves, one file a record in the folder saveDir_.
using System;
using System.IO;

namespace bririlin.unity.io
{
	public class RecordStore
	{
		// セーブの置き場 (環境変数 SUSHI_SAVE_DIR、無ければカレントの save)
		public static string saveDir_ = Environment.GetEnvironmentVariable("SUSHI_SAVE_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "save");

		private readonly int id_;

		private RecordStore(int id) {
			id_ = id;
		}

		public static RecordStore OpenRecordStore(int id) {
			return new RecordStore(id);
		}

		private static string GetPath(int id, int n) {
			return id == 1 ? Path.Combine(AppContext.BaseDirectory, "records", n + ".zip") : Path.Combine(saveDir_, n + ".rec");
		}

		// 無いレコードは null
		public static byte[] ReadRecord(int id, int n) {
			string path = GetPath(id, n);
			return File.Exists(path) ? File.ReadAllBytes(path) : null;
		}

		public byte[] ReadRecord(int n) {
			return ReadRecord(id_, n);
		}

		// data[i] をレコード n + i に書く
		public void WriteRecord(int n, byte[][] data) {
			Directory.CreateDirectory(saveDir_);
			for (int i = 0; i < data.Length; ++i) File.WriteAllBytes(GetPath(id_, n + i), data[i]);
		}

		public void CloseRecordStore() {
		}
	}
}
