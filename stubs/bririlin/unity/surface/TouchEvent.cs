// Replacement of the framework's bririlin.unity.surface.TouchEvent and TouchComponent: plain touch data that the
// game's surface.GameView fills in and hands to the forms' OnTouchEvent.
namespace bririlin.unity.surface
{
	public class TouchEvent
	{
		public TouchComponent component;	// 触れた領域
		public int type;					// イベントの種類
		public int x, y;
		public int dx, dy;
		public int pinch;
	}

	public class TouchComponent
	{
		public int id;
		public int value;
		public int paintX, paintY;			// 描画した位置
	}
}
