using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace tests {
	// jobs 8, 9, 28, 34, 35: the restaurant running by itself (the world only moves while no talk or page is open)
	public class ShopTests {
		// 新しいゲームの後、カーソルを店の西の壁 (20,28) (誰も通らない所) に置く: その後の決定キーは会話を送るだけ
		static IEnumerable<string> Start(string name) {
			return Play.NewGame(name).Concat(new[] { "tap 2 40" });
		}

		// 決定キー n 回、10 フレームおき (screen: 毎回画面を出す)
		static IEnumerable<string> Ok(int n, bool screen = false) {
			for (int i = 0; i < n; i++) {
				yield return "key OK";
				yield return "frames 9";
				if (screen) {
					yield return "screen";
				}
			}
		}

		// メニュー → ショップ
		static readonly string[] SHOP = { "tap 2 30", "frames 3", "tap 16 83", "frames 5" };
		// メニュー → 情報 → お店の情報 (1/2), 2/2 (月間収支)
		static readonly string[] SHOPINFO = { "tap 2 30", "frames 3", "tap 28 158", "frames 3", "tap 107 208", "frames 5", "screen",
			"key RIGHT", "frames 3", "screen" };

		static string Run(string dir, params IEnumerable<string>[] parts) {
			return Play.Run(dir, parts.SelectMany(p => p).ToArray());
		}

		// screen の出力ごと (ソフトキーの行で終わる)
		static List<string> Screens(string output) {
			var list = new List<string>();
			string cur = "";
			foreach (string line in output.Split('\n')) {
				cur += line + "\n";
				if (Regex.IsMatch(line, @"^\[.*\] \[.*\]$")) {
					list.Add(cur);
					cur = "";
				}
			}
			return list;
		}

		static long Money(string screen) {
			return long.Parse(Regex.Match(screen, @"^ *177 +6  ([\d,]+)円", RegexOptions.Multiline).Groups[1].Value.Replace(",", ""));
		}

		static int Number(string screen, string pattern) {
			return int.Parse(Regex.Match(screen, pattern).Groups[1].Value.Replace(",", ""));
		}

		// job 8: 時間が進み (4月 → 6月)、月が変わるとオートセーブ: タイトルの中断データにその日付と所持金
		[Fact]
		public void TheClockRunsAndTheMonthChangeAutoSaves() {
			string dir = Play.NewSaveDir();
			Run(dir, Start("寿司太郎"), Ok(450));
			string title = Play.Run(dir, "frames 10", "key OK", "frames 5", "key UP", "frames 3", "screen");
			Assert.Contains("中断データから再開", title);
			Assert.Matches(@"寿司太郎\n.*1年 6月  0:00\n +\d+ +\d+  [\d,]+円", title);
		}

		// job 8: 売り切れた品物は毎月の入荷で店に戻る (特製醤油: 間隔1か月、確率100%)
		[Fact]
		public void ASoldOutItemArrivesAgainTwoMonthsLater() {
			string output = Run(Play.NewSaveDir(), Start("寿司太郎"), Ok(30), SHOP,
				Ok(5), new[] { "screen", "key SOFT2", "frames 5" }, Ok(2),	// 会話2回、3個買う、出る (会話)
				Ok(420), SHOP, new[] { "screen" });
			List<string> s = Screens(output);
			string soldOut = s[s.Count - 2], arrived = s[s.Count - 1];
			Assert.Contains("12種類", soldOut);
			Assert.DoesNotContain("特製醤油", soldOut);
			Assert.Contains("13種類", arrived);
			Assert.Contains("特製醤油", arrived);
		}

		// job 9: お客が来て座り、レーンの寿司を取って食べ、レジで払って帰る。6月の閉店 (季節の変わり目) の後も職人と
		// レジ係が戻って続く: 7月に、再開店からの来客 (皿数) と今月の料理の収入
		[Fact]
		public void CustomersEatAndPayAlsoAfterTheFirstClosing() {
			string output = Run(Play.NewSaveDir(), Start("寿司太郎"), Ok(690), SHOPINFO);
			List<string> s = Screens(output);
			Assert.Contains("お店の情報 1/2", s[s.Count - 2]);
			Assert.True(Number(s[s.Count - 2], @"来客\n.*  ([\d,]+)人") > 0, s[s.Count - 2]);
			Assert.Contains("月間収支", s[s.Count - 1]);
			Assert.True(Number(s[s.Count - 1], @"  料理\n.*  ([\d,]+)円") > 0, s[s.Count - 1]);
		}

		// job 9: 店が動いている間, 地図の上にお客さんの吹き出しが出る (README の例: 地図の真ん中のタップで会話を閉じる)
		[Fact]
		public void CustomersSpeechBubblesShowOverTheMap() {
			string output = Run(Play.NewSaveDir(), Play.NewGame("寿司太郎"),
				Enumerable.Repeat(new[] { "frames 20", "tap 120 152", "screen" }, 150).SelectMany(c => c));
			Assert.Matches(@"(?m)^ +\d+ +\d+  (ごちそうさま|おいしかった!|すみませーん!|感動!!|いいね!)$", output);
			Assert.DoesNotContain("Exception", output);
		}

		// job 9: レジで払うお客は満足度で言うことが変わる: 開店したての店のお客は満足度が 30% に届かず「イマイチ…」
		[Fact]
		public void UnsatisfiedCustomersSayItAtTheRegister() {
			string output = Run(Play.NewSaveDir(), Start("寿司太郎"), Ok(600, true));
			Assert.Matches(@"(?m)^ +\d+ +\d+  イマイチ…$", output);
		}

		// job 28: 8月のグルメ通信の採点: 採点、総合評価、内訳、賞金 10,000円 (星なし)。店の情報にその点数
		[Fact]
		public void TheMagazineRatesTheShopInAugust() {
			string output = Run(Play.NewSaveDir(), Start("寿司太郎"), Ok(760), Ok(150, true), SHOPINFO);
			List<string> s = Screens(output);
			Assert.Contains(s, x => x.Contains("グルメ通信 - 採点 -"));
			Assert.Contains(s, x => x.Contains("グルメ通信 - 総合評価 -"));
			int detail = s.FindIndex(x => x.Contains("グルメ通信 - 内訳 -"));
			int noStar = s.FindIndex(x => x.Contains("今回は星なしでした"));
			Assert.True(detail > 0 && noStar > detail, output);
			Assert.Equal(Money(s[detail]) + 10000, Money(s[noStar]));
			Assert.True(Number(s[s.Count - 2], @"ランキング\n.*  (\d+)点") > 0, s[s.Count - 2]);
		}

		// jobs 35, 34: Lite版は2年3月の終わりで終了: 会話の後、正式版のサイトを開いてタイトルへ。中断データから
		// 再開しても同じ所で終わる (制限はそのまま)。15年目のクリアポイントはこの制限の先なので出ない
		[Fact]
		public void TheLiteVersionEndsAfterTheTrialPeriod() {
			string dir = Play.NewSaveDir();
			string first = Run(dir, Start("寿司太郎"), Ok(2500));
			Assert.Contains("browser: https://kairosoft.co.jp/", first);
			string again = Run(dir, new[] { "frames 10", "key OK", "frames 5", "key UP", "frames 3", "screen", "key OK", "frames 30" }, Ok(300, true));
			List<string> s = Screens(again);
			Assert.Contains("2年 3月  0:00", s[0]);
			int end = s.FindIndex(x => x.Contains("ここでLite版は終了となります"));
			int site = s.FindIndex(x => x.Contains("このあと正式版のサイト"));
			int bye = s.FindIndex(x => x.Contains("それではまた会いましょう"));
			int title = s.FindIndex(x => x.Contains("正式版へ"));
			Assert.True(end > 0 && site > end && bye > site && title > bye, again);
			Assert.Contains("browser: https://kairosoft.co.jp/", again);
			Assert.DoesNotContain("クリアポイント", first + again);
		}
	}
}
