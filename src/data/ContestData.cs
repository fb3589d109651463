namespace data {
	public class ContestData : BaseData {
	}
}
