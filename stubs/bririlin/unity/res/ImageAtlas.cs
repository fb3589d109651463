// Stand-in for the bririlin framework's texture atlases (shown by the debug screen): one blank 256x256 atlas.
using bririlin.unity.ui;

namespace bririlin.unity.res {
	public class ImageAtlasManager {
		private static ImageAtlasManager instance_;

		private readonly ImageAtlas atlas_ = new ImageAtlas();

		public static ImageAtlasManager GetInstance() {
			if (instance_ == null) {
				instance_ = new ImageAtlasManager();
			}
			return instance_;
		}

		public int GetAtlasCount() { return 1; }
		public ImageAtlas GetAtlas(int index) { return atlas_; }
	}

	public class ImageAtlas {
		private readonly Image image_ = Image.CreateImage(256, 256, Image.Format.ARGB32, Image.Filter.Default);

		public Image GetImage() { return image_; }

		public void GetAtlasInfo(out int width, out int pixels, out int extra, out int images, out int drawImages) {
			width = image_.GetWidth();
			pixels = 0;
			extra = 0;
			images = 0;
			drawImages = 0;
		}
	}
}
