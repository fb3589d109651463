/*
 * Wraps the native web view plugin. Create returns null when the plugin call reports failure, and
 * SetViewRect converts canvas coordinates into scaled screen coordinates before passing them on.
 */
using bririlin.unity.ui;

namespace main
{
    public class WebBox
	{
		public WebBox ()
		{
			native.WebBoxPlugin.Create();
		}
		
		public static WebBox Create() {
			bool ok = native.WebBoxPlugin.Create();
			if (!ok) return null;
			return new WebBox();
		}
		
		public void SetViewRect(int x, int y, int width, int height) {
			SetViewRect(null, x, y, width, height);
		}
		
		public void SetViewRect(Graphics g, int x, int y, int width, int height) {
			if (g != null) {
				x += g.GetOriginX();
				y += g.GetOriginY();
			}
			surface.GameView view = surface.GameView.GetInstance();
			// GetScaleRatio is a percentage, and 0.01 absorbs float error before truncation: x =
			// 10 at ratio 150 with a view origin of 20 gives 20 + 15 = 35.
			x = view.GetX() + (int)((x * view.GetScaleRatio() / 100f) + 0.01f);
			y = view.GetY() + (int)((y * view.GetScaleRatio() / 100f) + 0.01f);
			width = (int)((width * view.GetScaleRatio() / 100f) + 0.01f);
			height = (int)((height * view.GetScaleRatio() / 100f) + 0.01f);
			native.WebBoxPlugin.SetViewRect(x, y, width, height);
		}
		
		public void LoadUrl(string url) {
			native.WebBoxPlugin.LoadUrl(url);
		}
		
		public void Dispose() {
			native.WebBoxPlugin.Dispose();
		}
		
		public bool Visible() {
			return native.WebBoxPlugin.Visible();
		}
		
		public void SetVisible(bool visible) {
			native.WebBoxPlugin.SetVisible(visible);
		}
	}
}
