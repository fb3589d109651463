namespace surface {
	public class TouchEffect {
	}
}
