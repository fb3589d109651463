// Stand-in for the bririlin framework's sprite animation ("seb"): blank placeholder data. Every seb has
// FRAMES frames of one 16x16 sprite {?, image 0, src x 0, src y 0, w 16, h 16, offset x 0, offset y 0, flip x 0, flip y 0}
// (16 frames: merged map chips use frames 0..15), and draws nothing. The sebs of a loaded art archive have two depth
// layers (the sprite, a depth marker {image -9, offset y 0}, the sprite again: the map draws a counter's cook between
// a chip's last two layers); the others have no marker (resident art skips only empty sprites).
namespace bririlin.unity.ui {
	public class Seb {
		internal static readonly int FRAMES = 16;
		private static readonly int SIZE = 16;

		private readonly ResourceManager manager_;
		private readonly int[] sprite_ = { 0, 0, 0, 0, SIZE, SIZE, 0, 0, 0, 0 };
		private readonly int[][] sprites_, layers_;
		private int curFrame_;

		internal Seb(ResourceManager manager) {
			manager_ = manager;
			sprites_ = new int[][] { sprite_ };
			layers_ = new int[][] { sprite_, new int[] { 0, -9, 0, 0, 0, 0, 0, 0, 0, 0 }, sprite_ };
		}

		public ResourceManager GetManager() { return manager_; }
		public int GetMaxFrame() { return FRAMES; }
		public int GetLayersNum() { return 1; }
		public int[] GetSprite(int frame, int layer) { return sprite_; }
		public int[][] GetSprites(int frame) { return manager_.layered_ ? layers_ : sprites_; }
		public int[] GetBoundingRect() { return new int[] { 0, 0, SIZE, SIZE }; }
		public short[] GetBoundingRect(int frame) { return new short[] { 0, 0, (short)SIZE, (short)SIZE }; }

		// アニメーションを1コマ進める
		public void Frame() { curFrame_ = (curFrame_ + 1) % FRAMES; }
		public void SetCurFrame(int frame) { curFrame_ = frame; }

		public void Draw(Graphics g, float x, float y, Image[] imgs, int flag = -1) { }
		public void DrawFrame(Graphics g, float x, float y, Image[] imgs, int frame, int flag = -1) { }
	}
}
