using System.Collections;

namespace Assets.Scripts.data
{
	/** 版号版の起動時処理. Android では初回起動時に外部ストレージのデータを写す. このホストには外部ストレージが無い. */
	public class MonkeyForBanhao
	{
		private static MonkeyForBanhao instance_;

		public static MonkeyForBanhao GetInstance() {
			if (instance_ == null) {
				instance_ = new MonkeyForBanhao();
			}
			return instance_;
		}

		public IEnumerator FirstTimeCopyStorage() {
			yield break;
		}
	}
}
