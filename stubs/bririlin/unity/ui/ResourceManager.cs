// Stand-in for the bririlin framework's resource pack: no real art is read; every manager holds enough blank
// images, sebs and silent sounds for the indices the game uses, and drawing does nothing. The sebs of an art archive
// the game loads (map chips, events, title) have two depth layers, as map chip art has (see Seb).
namespace bririlin.unity.ui {
	public class ResourceManager {
		private static readonly int SIZE = 256;

		public Image[] img;
		public Seb[] seb;
		public SoundBase[] sound;
		internal bool layered_;

		public ResourceManager(string imgName, string sebName, object a, object b, object c, object d, object e) {
			img = new Image[SIZE];
			seb = new Seb[SIZE];
			sound = new SoundBase[SIZE];
			for (int i = 0; i < SIZE; i++) {
				img[i] = new Image(256, 256);
				seb[i] = new Seb(this);
				sound[i] = new SoundBase();
			}
		}

		// 中身(置き換え用の絵のアーカイブ)は読まない
		public void Load(byte[] data, int type) {
			layered_ = true;
		}

		public void Dispose() {
		}

		public void DrawSeb(Graphics g, float x, float y, int sebId, int frame = -1) { }
		public void DrawSeb(Graphics g, float x, float y, int sebId, int frame, int flag) { }
		public void DrawSebAnchor(Graphics g, float x, float y, int sebId, int frame, int anchor = 17) { }
	}
}
