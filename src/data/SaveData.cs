namespace data {
	public class SaveData {
	}
}
