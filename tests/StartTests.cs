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

		// job 2: a name holding a ban word is refused and the name is asked again; a typed shop name starts the game screen,
		// and the shop runs (the month's upkeep is taken from the money)
		[Fact]
		public void NewGameWithAShopNameRunsTheShop() {
			string[] banned = { "frames 10", "key OK", "frames 5", "key OK", "frames 5", "text 寿司死ね屋", "frames 5", "screen", "key OK" };
			string output = Play.Run(Play.NewSaveDir(), banned.Concat(Play.NewGame("寿司太郎").Skip(2)).Concat(new[] { "screen", "frames 600", "screen" }).ToArray());
			Assert.Contains("不可使用禁用词", output);
			Assert.Equal(2, output.Split("text entry: お店の名前").Length - 1);
			Assert.Contains("寿司太郎", output);
			Assert.Contains("[メニュー]", output);
			Assert.Contains("500,000円", output);
			Assert.Contains("495,400円", output);	// 月初めの維持費 4,600円
			Assert.DoesNotContain("dialog", output);
		}
	}
}
