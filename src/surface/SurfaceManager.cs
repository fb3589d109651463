namespace surface {
	public class SurfaceManager {
	}
}
