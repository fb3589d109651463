namespace Assets.Scripts.data {
	public class MonkeyData {
	}
}
