using bririlin.unity.form;
using bririlin.unity.ui;
using surface;

namespace form
{
	/** ゲームのフォームスタック. 描画ではフォームごとにタッチ領域の持ち主を GameView に知らせる. */
	public class FormManager : FormManagerBase
	{
		private static FormManager instance_;

		public static FormManager GetInstance() {
			if (instance_ == null) {
				instance_ = new FormManager();
			}
			return instance_;
		}

		public void OnDraw() {
			DrawAllForms();
		}

		// 全フォームを下から順に描画する (まだ Init していないフォームは描かない)
		public void DrawAllForms() {
			Graphics g = Canvas.GetInstance().GetGraphics();
			g.BeginFrame();
			GameView view = SurfaceManager.view_;
			view.BeginFrame();
			FormBase[] forms = new FormBase[GetFormsNum()];
			for (int i = 0; i < forms.Length; i++) {
				forms[i] = GetForm(i);
			}
			foreach (FormBase form in forms) {
				MyFormBase my = form as MyFormBase;
				if (my != null && my.app_ == null) {
					continue;
				}
				view.drawForm_ = my;
				form.Draw(g);
			}
			view.drawForm_ = null;
		}
	}
}
