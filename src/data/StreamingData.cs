using System.Collections;
using bririlin.unity.io;
using bririlin.unity.util;

namespace data
{
	/** 使えない言葉 (店名) の一覧. レコード(1,0) の banword.txt (1行1語)、無ければ禁止語なし. */
	public class StreamingData
	{
		private static StreamingData instance_;

		private string[] banWords_ = new string[0];

		public static StreamingData GetInstance()
		{
			if (instance_ == null) {
				instance_ = new StreamingData();
			}
			return instance_;
		}

		/** 一覧を読む. */
		public IEnumerator LoadBanWordData()
		{
			byte[] record = RecordStore.ReadRecord(1, 0);
			if (record != null) {
				JarInflater jar = new JarInflater(record);
				string[] words = StringUtil.LoadStringArray(jar, "banword.txt");
				jar.Close();
				if (words != null) {
					banWords_ = words;
				}
			}
			yield break;
		}

		/** 使えない言葉を含むか. */
		public bool CheckIfHaveBanWord(string name)
		{
			for (int i = 0; i < banWords_.Length; i++) {
				string word = banWords_[i].Trim();
				if (word.Length > 0 && name.Contains(word)) {
					return true;
				}
			}
			return false;
		}
	}
}
