namespace main {
	public class GameDefines {
	}
}
