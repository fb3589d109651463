// Replacement of Unity's UnityEngine.PlayerPrefs: key/value settings kept in the file playerprefs.txt
// ("key<TAB>value" lines) in the save folder RecordStore.saveDir_.
using System.Collections.Generic;
using System.IO;
using bririlin.unity.io;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static string FilePath() {
			return Path.Combine(RecordStore.saveDir_, "playerprefs.txt");
		}

		private static Dictionary<string, string> Load() {
			Dictionary<string, string> prefs = new Dictionary<string, string>();
			if (File.Exists(FilePath())) {
				foreach (string line in File.ReadAllLines(FilePath())) {
					int tab = line.IndexOf('\t');
					if (tab >= 0) {
						prefs[line.Substring(0, tab)] = line.Substring(tab + 1);
					}
				}
			}
			return prefs;
		}

		public static bool HasKey(string key) {
			return Load().ContainsKey(key);
		}

		public static void SetInt(string key, int value) {
			Dictionary<string, string> prefs = Load();
			prefs[key] = value.ToString();
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> e in prefs) {
				lines.Add(e.Key + "\t" + e.Value);
			}
			Directory.CreateDirectory(RecordStore.saveDir_);
			File.WriteAllLines(FilePath(), lines);
		}
	}
}
