// Replacement of the bririlin framework's Config: this build's settings (Lite version, every debug switch off, no licence key).
namespace bririlin.common.cfg
{
	public static class Config
	{
		// Lite 版の制限は有効のまま
		public static bool TRIAL_VERSION = true;

		public static bool DEBUG = false;
		public static bool PRINT = false;
		public static bool DEBUG_CMD = false;
		public static bool DEBUG_FAST = false;
		public static bool DEBUG_SLOW = false;
		public static bool DEBUG_MONEYUP = false;
		public static bool PTW = false;
		public static bool SHOW_DEBUG = false;
		public static bool SHOW_FPS = false;
		public static bool FPS_UNLIMITED = false;

		public static string BASE64_PUBLIC_KEY = string.Empty;

		// 描画の統計 (デバッグ表示)
		public static int drawImageCount_;
		public static int drawStringCount_;
		public static int drawShapeCount_;
		public static int drawImageArea_;
		public static int drawSourceImageArea_;
	}
}
