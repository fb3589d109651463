// Replacement of the framework's bririlin.unity.form.FormBase: one form (screen) of the form stack.
// Push/Pop/SetSoftLabel act on the form stack of the current application.
using bririlin.unity.ui;

namespace bririlin.unity.form
{
	public class FormBase
	{
		private int id_;
		internal bool inited_;				// Init() done since the form was put on the stack
		internal string softLabelL_ = "";
		internal string softLabelR_ = "";
		internal object softArgL_;
		internal object softArgR_;

		public FormBase(int id) {
			this.id_ = id;
		}

		public int GetId() {
			return this.id_;
		}

		public virtual bool Init() {
			return true;
		}

		public virtual bool Update() {
			return true;
		}

		public virtual void Draw(Graphics g) {
		}

		public virtual bool Resume() {
			return true;
		}

		public virtual bool Finish() {
			return true;
		}

		public virtual int GetTouchValue(int type, int index) {
			return 0;
		}

		public virtual void SetTouchValue(int type, int value) {
		}

		// 処理をサスペンドすべき画面かどうか (初期値 false)
		public virtual bool CheckMainWindow() {
			return false;
		}

		private static FormManagerBase Manager() {
			return IApplication.GetCurrentApp().GetFormManager();
		}

		// フォームをこのフォームのすぐ上に積む (続けて積んだフォームは積んだ順に出る)
		public bool Push(FormBase form) {
			return Manager().Push(this, form);
		}

		// このフォームをスタックから取り除く
		public bool Pop() {
			return Manager().Remove(this);
		}

		public void SetSoftLabel(string left, string right) {
			SetSoftLabel(left, right, null, null);
		}

		// ソフトキーのラベルを設定する (一番上のフォームのラベルが画面に出る)
		public void SetSoftLabel(string left, string right, object argLeft, object argRight) {
			this.softLabelL_ = left;
			this.softLabelR_ = right;
			this.softArgL_ = argLeft;
			this.softArgR_ = argRight;
			FormManagerBase fm = Manager();
			if (fm.GetTopForm() == this) {
				fm.ShowSoftLabel();
			}
		}
	}
}
