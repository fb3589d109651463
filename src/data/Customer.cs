namespace data {
	public class Customer {
	}
}
