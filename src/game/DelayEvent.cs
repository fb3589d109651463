namespace game {
	public class DelayEvent {
	}
}
