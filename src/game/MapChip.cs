namespace game {
	public class MapChip {
	}
}
