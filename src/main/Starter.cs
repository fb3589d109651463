namespace main {
	public class Starter {
	}
}
