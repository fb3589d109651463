/*
 * Subclasses the dalviren main panel. The constructors fill in a default maximum length of 14 plus
 * fixed values 2 and null, and both Show overrides forward unchanged to the base class.
 */
using bririlin.unity.ui;
using dalviren.panel;

namespace panel {
	/// <summary>
	/// メインパネルを表示します。
	/// </summary>
	public class MainPanel : dalviren.panel.MainPanel {
		
		public MainPanel() : base() {
		}
		
		public MainPanel(string label, string defaultText) : base(label, defaultText, 14, 2, null) {
		}
		
		public MainPanel(string label, string defaultText, int maxLength) : base(label, defaultText, maxLength, 2, null) {
		}
		
		
		/// <summary>
		/// メインパネルを表示します。
		/// </summary>
		public override string Show ( Canvas canvas ) {
			return base.Show(canvas);
		}
		
		/// <summary>
		/// メインパネルを表示します。
		/// </summary>
		public override void Show ( Canvas canvas, OnFinishMethod onFinishMethod ) {
			base.Show(canvas, onFinishMethod);
		}
		
	}
}
