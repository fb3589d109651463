// Stand-ins for the publisher SDK glue of the global namespace (TalkingData analytics, TapTap, the publisher's
// account data and its click-tracking request): no SDK here, the calls do nothing and Http only records the address.
public static class TalkingDataGA
{
	public static void DoSDKCallQuit() {
	}

	public static void IsTapTapInstalled() {
	}
}

public static class ThirdPartyPlatform
{
	public static string ChannelId;
}

public static class Http
{
	public static string lastUrl_;		// 最後に送ろうとしたアドレス

	public static void Connect(string url) {
		lastUrl_ = url;
	}
}

public static class Singleton<T> where T : new()
{
	public static readonly T Instance = new T();
}

// 発行元のアカウント情報 (ログインは無いので空)
public class Globals
{
	public GameDataManager MGameDataManager = new GameDataManager();

	public class GameDataManager
	{
		public ActorData MActorData = new ActorData();
	}

	public class ActorData
	{
		public string PlayerID;
	}
}
