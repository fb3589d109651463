namespace data {
	public class Character : BaseData {
	}
}
