namespace form {
	public class SpForm : MyFormBase {
		public SpForm(System.Exception e) : base(0) {
		}
	}
}
