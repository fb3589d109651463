// Stand-in for the publisher SDK's configuration (cfg.MyConfig in the SDK): the click-tracking address. No publisher
// server here, the address is empty (Http.Connect only records it). Declared in the global namespace: a namespace
// `cfg` would clash with TitleForm.cs's alias `using cfg=bririlin.common.cfg.Config;` (CS0576).
public static class MyConfig
{
	public static string URL_SITECLICK = "";
}
