namespace data {
	public class CookTypeData : BaseData {
	}
}
