namespace data {
	public class EventData : BaseData {
	}
}
