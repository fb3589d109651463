namespace surface {
	public class TouchEffectManager {
	}
}
