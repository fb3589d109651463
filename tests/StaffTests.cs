using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace tests {
	// jobs 16 雇用, 17 解雇, 18 修業, 27 提案書, 29 お店の情報
	public class StaffTests {
		// 調理場の中の床: 会話を閉じ (全画面のタップ), 地図では何も無い所の決定, 一覧の画面では何にも当たらない
		const string TAP = "tap 120 152";

		static IEnumerable<string> Keys(params string[] keys) {
			return keys.SelectMany(k => new[] { "key " + k, "frames 3" });
		}

		// 時間を進め, その間に出た会話を閉じる
		static IEnumerable<string> Wait(int n) {
			return Enumerable.Range(0, n).SelectMany(i => new[] { "frames 20", TAP });
		}

		// 打ち終えた会話を閉じる
		static readonly string[] CLOSE = { "frames 40", TAP, "frames 5" };

		// 地図からメインメニューを開いて選ぶ (建設 料理 ショップ 提案書 開発 情報 システム)
		static IEnumerable<string> Menu(params string[] keys) {
			return new[] { TAP, "frames 1", "key SOFT2", "frames 5" }.Concat(Keys(keys));
		}

		static readonly string[] CONSULTING = { "DOWN", "DOWN", "DOWN", "OK", "OK" };
		static readonly string[] STAFF_LIST = { "DOWN", "DOWN", "DOWN", "DOWN", "OK", "UP", "OK" };

		// 開店, コンサルタントの会話まで
		static List<string> Start() {
			return Play.NewGame("寿司太郎").Concat(Wait(40)).ToList();
		}

		// 求人広告を出し, 応募者の一覧で最初の人を雇う (一覧は開いたまま)
		static List<string> Hire() {
			List<string> c = Start();
			c.AddRange(Menu(CONSULTING));
			c.AddRange(CLOSE);			// 提案書が<n>件あります
			c.AddRange(Keys("OK"));
			c.AddRange(CLOSE);			// 求人広告を出しました
			c.AddRange(Keys("SOFT2"));
			c.AddRange(Wait(150));
			c.Add("screen");
			c.AddRange(Keys("OK"));
			c.Add("screen");
			c.AddRange(CLOSE);			// 雇った人
			c.AddRange(CLOSE);			// ほかの応募者も雇いますか
			return c;
		}

		static string Run(IEnumerable<string> commands) {
			return Play.Run(Play.NewSaveDir(), commands.ToArray());
		}

		// 出力を画面ごとに (画面は "[左] [右]" の行で終わる)
		static List<string> Screens(string output) {
			return Regex.Split(output, @"^\[.*\] \[.*\]\r?$", RegexOptions.Multiline).ToList();
		}

		static string Screen(string output, string text) {
			return Screens(output).First(s => s.Contains(text));
		}

		// 画面の y の行の金額
		static long Yen(string screen, int y) {
			return long.Parse(Regex.Match(screen, @"^ *\d+ +" + y + @"  ([\d,]+)円\r?$", RegexOptions.Multiline).Groups[1].Value.Replace(",", ""));
		}

		// job 16: 求人広告 → 応募者の一覧 → 雇用: 職人が増え, 月給ひと月分を払う
		[Fact]
		public void HiringFromTheRecruitListPaysOneMonthsSalary() {
			List<string> c = Hire();
			c.AddRange(Keys("SOFT2"));
			c.AddRange(Menu(STAFF_LIST));
			c.Add("screen");
			string output = Run(c);
			List<string> screens = Screens(output);
			int list = screens.FindIndex(s => s.Contains("職人の雇用"));
			Assert.True(list > 0, output);
			string name = Name(screens[list]);
			Assert.Equal(Yen(screens[list], 6) - Yen(screens[list], 81), Yen(screens[list + 1], 6));
			string staff = Screen(output, "職人管理");
			Assert.Contains(name, staff);
			Assert.Contains(Yen(screens[list], 81).ToString("#,0") + "円", staff);
		}

		// job 17: 職人管理 → 職人情報 → 解雇: 職人がいなくなる
		[Fact]
		public void FiringRemovesTheStaffMember() {
			List<string> c = Hire();
			c.AddRange(Keys("SOFT2"));
			c.AddRange(Menu(STAFF_LIST));
			c.AddRange(Keys("OK", "SOFT1"));
			c.Add("screen");
			c.AddRange(Keys("LEFT", "OK"));	// はい
			c.AddRange(CLOSE);
			c.AddRange(Menu(STAFF_LIST));
			c.Add("screen");
			string output = Run(c);
			Assert.Contains("解雇しますか", output);
			Assert.Contains("職人を雇っていません", Screens(output).Last(s => s.Contains("メッセージ")));
		}

		// 職人が最大の時は, 先に辞めてもらう人を選んでから雇う
		[Fact]
		public void HiringIntoAFullStaffFiresTheChosenOneFirst() {
			List<string> c = Hire();
			c.AddRange(Keys("OK"));			// 2人目
			c.AddRange(CLOSE);
			c.AddRange(CLOSE);
			c.AddRange(Keys("SOFT2"));
			c.AddRange(Menu(CONSULTING));
			c.AddRange(Keys("OK"));			// 2度目の求人広告
			c.AddRange(CLOSE);
			c.AddRange(Keys("SOFT2"));
			c.AddRange(Wait(150));
			c.AddRange(Keys("OK"));			// 3人目で最大
			c.AddRange(CLOSE);
			c.AddRange(CLOSE);
			c.AddRange(Keys("OK"));			// 4人目
			c.AddRange(CLOSE);				// 職人はこれ以上雇えません
			c.Add("screen");
			c.AddRange(Keys("OK", "LEFT", "OK"));
			c.AddRange(CLOSE);
			c.AddRange(CLOSE);
			c.AddRange(CLOSE);
			c.AddRange(Keys("SOFT2"));
			c.AddRange(Menu(STAFF_LIST));
			c.Add("screen");
			string output = Run(c);
			string fire = Screen(output, "職人の解雇");
			string fired = Name(fire);
			string staff = Screens(output).Last(s => s.Contains("職人管理"));
			Assert.DoesNotContain(fired, staff);
			Assert.Equal(3, Regex.Matches(staff, @"^ *\d+ +\d+  [\d,]+円\r?$", RegexOptions.Multiline).Count - 1);
		}

		// job 18: 福引ですしコインを得て, 職人の修業 → 職人選択 → 修業から戻るとレベル, 能力, 月給が上がる
		[Fact]
		public void TrainingRaisesLevelStatusAndSalary() {
			List<string> c = Hire();
			c.AddRange(Keys("SOFT2"));
			c.AddRange(Menu(CONSULTING));
			c.AddRange(Keys("LEFT", "DOWN", "OK"));	// 特殊: 商店街の福引
			c.AddRange(CLOSE);
			c.AddRange(Keys("SOFT2"));
			c.AddRange(Wait(100));
			c.AddRange(Menu(CONSULTING));
			c.AddRange(Keys("DOWN", "OK"));	// 職人の修業
			c.Add("screen");
			c.AddRange(Keys("OK", "OK"));	// 修業に出す, はい
			c.AddRange(CLOSE);
			c.AddRange(Keys("SOFT2"));
			c.AddRange(Menu(STAFF_LIST));	// 修業中は解雇できない
			c.AddRange(Keys("OK", "SOFT1"));
			c.Add("screen");
			c.AddRange(Keys("OK", "SOFT2", "SOFT2"));
			c.AddRange(Wait(150));			// レベルアップの画面は, タップでは閉じない
			c.Add("screen");
			c.AddRange(Keys("OK"));
			c.AddRange(Menu(STAFF_LIST));
			c.AddRange(Keys("OK"));
			c.Add("screen");
			string output = Run(c);
			string select = Screen(output, "職人選択");
			Assert.Contains("修業中で店内にいません", output);
			string levelUp = Screens(output).Last(s => s.Contains("レベルアップ"));
			Match salary = Regex.Match(levelUp, @"月給 ([\d,]+)円 → ([\d,]+)円");
			long before = Yen(select, 81);
			Assert.Equal(before.ToString("#,0"), salary.Groups[1].Value);
			Assert.Equal((before * 20 / 100 / 100 * 100 + before).ToString("#,0"), salary.Groups[2].Value);
			string info = Screens(output).Last(s => s.Contains("職人情報"));
			Assert.Equal(before * 20 / 100 / 100 * 100 + before, Yen(info, 81));
			Assert.True(Status(info) > Status(select));
		}

		// 職人の画面 (雇用, 解雇, 情報, 選択) の名前
		static string Name(string screen) {
			return Regex.Match(screen, @"^ *\d+ +81  (\S+)\r?$", RegexOptions.Multiline).Groups[1].Value;
		}

		// 体力, 調理, 目利き, 接客 の合計
		static int Status(string screen) {
			return Regex.Matches(screen, @"^ *199 +(109|127|145|163)  (\d+)\r?$", RegexOptions.Multiline).Sum(m => int.Parse(m.Groups[2].Value));
		}

		// job 27: 提案書を実行すると費用を払い, しばらく後に効果 (つるはし 3本) が出る. 同時に実行できるのは 1件,
		// 職人がいなければ修業は選べない
		[Fact]
		public void ConsultingProposalPaysThenTakesEffect() {
			List<string> c = Start();
			c.AddRange(Menu(CONSULTING));
			c.AddRange(CLOSE);
			c.AddRange(Keys("DOWN", "OK"));	// 職人の修業
			c.Add("screen");
			c.AddRange(Keys("OK", "LEFT"));
			c.Add("screen");
			c.AddRange(Keys("OK"));			// つるはしの購入
			c.Add("screen");
			c.AddRange(CLOSE);
			c.AddRange(Keys("DOWN", "OK"));	// 商店街の福引は実行されない
			c.Add("screen");
			c.AddRange(Keys("SOFT2"));
			c.AddRange(Wait(100));
			c.AddRange(Menu("OK"));			// 建設
			c.AddRange(CLOSE);
			c.AddRange(Keys("RIGHT"));		// 撤去
			c.Add("screen");
			string output = Run(c);
			Assert.Contains("職人を雇っていません", output);
			List<string> screens = Screens(output);
			int plan = screens.FindIndex(s => s.Contains("つるはしを3本買って"));
			Assert.Contains("50,000円", screens[plan]);
			string started = screens[plan + 1];
			Assert.Equal(Yen(screens[plan], 6) - 50000, Yen(started, 6));
			string full = screens.Last(s => s.Contains("特殊に関する御提案"));
			Assert.Contains("これ以上は実行出来ません", full);
			Assert.Equal(Yen(started, 6), Yen(full, 6));
			Assert.DoesNotContain("福引を引きに行きました", output);
			Assert.Contains("3本", screens.Last(s => s.Contains("KUMAX")));
		}

		// job 29: 情報 → 客層, 食材, お店の情報 (品質ランキング, 最も美味しい料理, 維持費の詳細)
		[Fact]
		public void ShopInformationPagesShowTheShopsFigures() {
			string[] info = { "DOWN", "DOWN", "DOWN", "DOWN", "DOWN", "OK" };
			List<string> c = Start();
			c.AddRange(Menu(info.Concat(new[] { "OK" }).ToArray()));
			c.Add("screen");
			c.AddRange(Keys("SOFT2"));
			c.AddRange(Menu(info.Concat(new[] { "DOWN", "OK" }).ToArray()));
			c.Add("screen");
			c.AddRange(Keys("SOFT2"));
			c.AddRange(Menu(info.Concat(new[] { "UP", "OK" }).ToArray()));
			c.Add("screen");
			c.AddRange(Keys("OK"));
			c.Add("screen");
			c.AddRange(Keys("SOFT2", "DOWN", "OK"));
			c.Add("screen");
			c.AddRange(Keys("SOFT2", "DOWN", "OK"));
			c.Add("screen");
			string output = Run(c);
			string customers = Screen(output, "客層の一覧");
			Assert.Contains("1/4", customers);
			Assert.Contains("たろう君", customers);
			Assert.Contains("700円", customers);
			string ingredients = Screen(output, "食材の一覧");
			Assert.Contains("マグロ", ingredients);
			string shop = Screen(output, "お店の情報");
			Assert.Contains("寿司太郎", shop);
			Assert.Contains("4,600円/月", shop);
			Assert.Contains("品質の高い施設TOP10", output);
			string best = Screen(output, "最も美味しい料理");
			Assert.Contains(Regex.Matches(shop, @"^ *\d+ +137  (\S+)\r?$", RegexOptions.Multiline).Last().Groups[1].Value, best);
			string upkeep = Screen(output, "維持費の詳細");
			Assert.Contains("回転レーン", upkeep);
			Assert.Contains("レジ", upkeep);
			Assert.Contains("調理場", upkeep);
			Assert.Equal(4600, Yen(upkeep, 216));
		}
	}
}
