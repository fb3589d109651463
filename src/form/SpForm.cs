using bririlin.unity.ui;
using bririlin.unity.util;

namespace form
{
	/** エラー画面: 起きた例外の内容を出す. 決定キーで閉じる (フォームが無くなりアプリは終わる). */
	public class SpForm : MyFormBase
	{
		private readonly string[] lines_;

		public SpForm(System.Exception e) : base(0) {
			lines_ = StringUtil.Split(e.ToString(), "\n");
		}

		public override bool Update() {
			base.Update();
			if (canvas_.CheckKeyPulse(1 << 20)) {
				return Pop();
			}
			return true;
		}

		public override void Draw(Graphics g) {
			base.Draw(g);
			g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
			g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			for (int i = 0; i < lines_.Length && i * 12 < view_.GetGameHeight(); i++) {
				g.DrawString(lines_[i].Trim(), 2, 2 + i * 12, Graphics.LEFT | Graphics.TOP);
			}
		}
	}
}
