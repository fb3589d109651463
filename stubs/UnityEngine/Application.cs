// Stand-ins for Unity's UnityEngine.Application, QualitySettings and Debug: the host settings the game writes are
// kept in fields, OpenURL only records the address (nothing is opened), Debug writes to the error output.
namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate;
		public static string lastUrl_;		// 最後に開こうとしたアドレス (ホストが知らせると消す)

		public static void OpenURL(string url) {
			lastUrl_ = url;
		}
	}

	public static class QualitySettings
	{
		public static int vSyncCount;
	}

	public static class Debug
	{
		public static void LogWarning(object message) {
			System.Console.Error.WriteLine(message);
		}
	}
}
