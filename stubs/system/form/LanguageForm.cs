// Stand-in for the framework's system.form.LanguageForm (the language switch button of the title screen and its
// system language chooser): no system chooser here, so no button is shown and touches go on to the form.
using System;
using bririlin.unity.surface;
using bririlin.unity.ui;

namespace system.form
{
	public static class LanguageForm
	{
		public static void DrawButton(Graphics g, Action onChange, int y) {
		}

		// false = タッチをここで処理した
		public static bool OnTouchEvent(TouchEvent e) {
			return true;
		}
	}
}
