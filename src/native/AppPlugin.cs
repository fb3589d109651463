/*
 * Calls Android Java classes plugin.Config and plugin.Utility, both created in the static
 * constructor on first use. Init calls Config directly, while Finish, ShowPurchaseLog and
 * LaunchMailer run through RunOnUiThread with true. ShowPurchaseLog casts that call's result back
 * to int.
 */
using bririlin.unity.ui;
using bririlin.unity.util;
using UnityEngine;

namespace native {
	/// <summary>
	/// Androidプラットフォーム専用のメソッドを呼び出すクラスです。
	/// </summary>
	public static class  AppPlugin {
		
		private static AndroidJavaClass Config;
		private static AndroidJavaClass Utility;
		
		static AppPlugin ( ) {
			Config = new AndroidJavaClass("plugin.Config");
			Utility = new AndroidJavaClass("plugin.Utility"); 
		}
		
		
		public static void Init( int language , bool log , string licenseKey )
		{
			Config.CallStatic ("init", language , log , licenseKey );
		}
		
		public static void Finish()
		{
            IApplication.GetCurrentApp().RunOnUiThread(() =>
            {
                Config.CallStatic("finish");
            }, true);

        }
		
		public static int ShowPurchaseLog( string title, int num , string text , bool log )
		{
            return (int)IApplication.GetCurrentApp().RunOnUiThread(delegate
            { 
			// The int from the Java side comes back as the delegate's result and is cast by the
			// caller above.
			return Utility.CallStatic<int> ("showPurchaseLog", title, num , text , log );
            }, true);
		}
		
		public static void LaunchMailer(string subject, string text) {
            IApplication.GetCurrentApp().RunOnUiThread(() =>
            {        
			Utility.CallStatic ("launchMailer", subject, text );
            }, true);
		}
		
	}
}
