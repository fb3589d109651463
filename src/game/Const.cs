namespace game {
	public class Const {
	}
}
