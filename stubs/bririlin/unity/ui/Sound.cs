// Stand-in for the bririlin framework's sound mixer and sound handles: silent, but they keep their play state
// (GetState: 0 stopped, 3 played to the end: a silent sound has no length, so it ends as it starts) and the
// channel volumes / mutes.
namespace bririlin.unity.ui {
	public class SoundBase {
		internal int state_;

		public int GetState() { return state_; }
		public void Stop() { state_ = 0; }
	}

	public class SoundPlayer {
		private static SoundPlayer instance_;

		private readonly int[] volume_ = new int[4];
		private readonly bool[] mute_ = new bool[4];

		public static SoundPlayer GetInstance() {
			if (instance_ == null) {
				instance_ = new SoundPlayer();
			}
			return instance_;
		}

		public void Play(SoundBase sound) {
			if (sound != null) {
				sound.state_ = 3;
			}
		}

		public void SetVolume(int channel, int volume) { volume_[channel] = volume; }
		public void SetMute(int channel, bool mute) { mute_[channel] = mute; }
		public void ReflectVolumeAndMute() { }
	}
}
