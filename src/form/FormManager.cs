namespace form {
	public class FormManager : bririlin.unity.form.FormManagerBase {
	}
}
