using main;

namespace form {
	/// <summary>
	/// 起動画面. Main が最初に出し, 言語を切り替えたときにも戻ってくる. 表は AppData が読み込み済みなので, タイトルへ進む.
	/// </summary>
	public class BootForm : MyFormBase {
		public BootForm() : base(0) {
		}

		public override bool Update() {
			base.Update();
			return formMan_.ChangeCurrentForm(apdat_.frmTitle_);
		}
	}
}
