using Xunit;

namespace tests {
	public class StartTests {
		[Fact]
		public void LaunchReachesTheTitle() {
			string output = Play.Run(Play.NewSaveDir(), "frames 10", "screen");
			Assert.Contains("スタート", output);
		}
	}
}
