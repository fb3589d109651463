using System.IO;
using bririlin.unity.io;

namespace Assets.Scripts.data
{
	/** 版号版のセーブの写し. Android の外部ストレージの代わりにセーブフォルダへ書く. */
	public class MonkeyData
	{
		public static void SaveDataToAndroidExternDir(byte[] data) {
			Directory.CreateDirectory(RecordStore.saveDir_);
			File.WriteAllBytes(Path.Combine(RecordStore.saveDir_, "extern_save"), data);
		}
	}
}
