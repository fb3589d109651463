using System.Linq;
using Xunit;

namespace tests {
	public class StartTests {
		// job 1: boot form → title menu (Lite: 正式版へ in place of the high scores)
		[Fact]
		public void LaunchReachesTheTitle() {
			string output = Play.Run(Play.NewSaveDir(), "frames 10", "screen");
			Assert.Contains("スタート", output);
			Assert.Contains("正式版へ", output);
			Assert.DoesNotContain("dialog", output);
		}

		// job 2: a typed shop name starts the game screen, and the shop runs (the month's upkeep is taken from the money)
		[Fact]
		public void NewGameWithAShopNameRunsTheShop() {
			string output = Play.Run(Play.NewSaveDir(), Play.NewGame("寿司太郎").Concat(new[] { "screen", "frames 600", "screen" }).ToArray());
			Assert.Contains("寿司太郎", output);
			Assert.Contains("[メニュー]", output);
			Assert.Contains("500,000円", output);
			Assert.Contains("495,400円", output);	// 月初めの維持費 4,600円
			Assert.DoesNotContain("dialog", output);
		}
	}
}
