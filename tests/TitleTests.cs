using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace tests {
	public class TitleTests {
		// タイトル → スタート → スロット画面 (選択は手動セーブのスロット1)
		static readonly string[] SLOTS = { "frames 10", "key OK", "frames 5", "screen" };

		static string[] Cat(params string[][] parts) {
			return parts.SelectMany(p => p).ToArray();
		}

		// メインメニュー → システム (メニューの最後) のサブメニューで more を押す
		static string[] Sys(params string[] more) {
			return Cat(new[] { "key SOFT2", "frames 5", "key UP", "key OK", "frames 5" }, more);
		}

		// 新しいゲームを始め, 月初めの維持費が引かれた後でスロット1にセーブしたフォルダ
		static string SavedGame() {
			string dir = Play.NewSaveDir();
			string output = Play.Run(dir, Cat(Play.NewGame("寿司太郎"), new[] { "frames 100", "key SOFT2", "frames 5", "key SOFT1", "frames 5", "screen" }));
			Assert.Contains("ゲームセーブ完了", output);
			return dir;
		}

		// job 3 / 30: the manual save is listed in its slot and loaded (SubForm 16 ロード): the shop resumes with its money
		[Fact]
		public void ManualSaveResumesFromItsSlot() {
			string output = Play.Run(SavedGame(), Cat(SLOTS, new[] { "key OK", "frames 5", "key OK", "frames 5", "screen" }));
			Assert.Contains("寿司太郎", output);
			Assert.Equal(2, Regex.Matches(output, "495,400円").Count);	// スロットとゲーム画面
			Assert.Contains("[メニュー]", output);
			Assert.DoesNotContain("500,000円", output);
			Assert.DoesNotContain("text entry", output);
		}

		// job 30 / 3: the auto-save at the change of day (the clock's 0:00) fills the 中断データ slot, which loads at once
		[Fact]
		public void AutoSaveAtTheChangeOfDayResumes() {
			string dir = Play.NewSaveDir();
			// カーソルを店の外の空き地へ. 決定キーは会話を送るだけ
			var play = Play.NewGame("寿司太郎").ToList();
			for (int i = 0; i < 20; i++) {
				play.AddRange(new[] { "key LEFT", "key UP" });
			}
			for (int i = 0; i < 45; i++) {
				play.AddRange(new[] { "key OK", "frames 50" });
			}
			Play.Run(dir, play.ToArray());
			string output = Play.Run(dir, Cat(SLOTS, new[] { "key UP", "key OK", "frames 5", "screen" }));
			Assert.Contains("1年 5月  0:00", output);
			string money = Regex.Match(output, @"\d[\d,]*円").Value;
			Assert.Equal(2, Regex.Matches(output, money).Count);
			Assert.Contains("[メニュー]", output);
		}

		// job 3: a save record that cannot be read gives the failure dialog and stays on the slot screen
		[Fact]
		public void UnreadableSaveFailsToLoad() {
			string dir = SavedGame();
			string record = Path.Combine(dir, "1.rec");
			File.WriteAllBytes(record, File.ReadAllBytes(record).Take(100).ToArray());
			string output = Play.Run(dir, Cat(SLOTS, new[] { "key OK", "frames 5", "key OK", "frames 5", "screen", "key OK", "frames 3", "screen" }));
			Assert.Contains("ロードに失敗しました", output);
			Assert.Contains("データを選択してください", output.Substring(output.LastIndexOf("ロードに失敗しました")));
		}

		// job 4: slot → 削除 → いいえ → 戻る keeps the slot; 削除 → はい: the slot shows empty, also after a restart
		[Fact]
		public void DeletedSlotShowsEmpty() {
			string dir = SavedGame();
			string[] delete = { "key OK", "frames 5", "key DOWN", "key DOWN", "key OK", "frames 5", "screen" };
			string output = Play.Run(dir, Cat(SLOTS, delete, new[] { "key OK", "frames 3", "key SOFT2", "frames 5", "screen" }, delete, new[] { "key LEFT", "key OK", "frames 5", "screen" }));
			string[] parts = output.Split("消えてしまいます");
			Assert.Equal(3, parts.Length);
			Assert.Contains("寿司太郎", parts[1]);
			string after = parts[2];
			after = after.Substring(after.IndexOf("[戻る]"));
			Assert.Contains("空きスロット", after);
			Assert.DoesNotContain("寿司太郎", after);
			output = Play.Run(dir, SLOTS);
			Assert.Contains("空きスロット", output);
			Assert.DoesNotContain("寿司太郎", output);
		}

		// job 5 (Lite): 正式版へ hands the store address to the browser; in game ハイスコア answers with a talk
		[Fact]
		public void LiteHighScoresPointToTheFullVersion() {
			string output = Play.Run(Play.NewSaveDir(), Cat(new[] { "frames 10", "key RIGHT", "key OK", "frames 2", "key LEFT" }, Play.NewGame("寿司太郎"),
				Sys("key DOWN", "key DOWN", "key DOWN", "key OK", "frames 30", "screen")));
			Assert.Contains("browser: market://details?id=com.example.sushi\n", output);
			Assert.Contains("ハイスコアは正式版でご利用頂", output);
		}

		// job 6: the title's 終了 asks first (いいえ stays), はい ends the program
		[Fact]
		public void QuitFromTheTitle() {
			string output = Play.Run(Play.NewSaveDir(), "frames 10", "key SOFT2", "frames 2", "screen", "key OK", "frames 2", "screen", "key SOFT2", "frames 2", "key LEFT", "key OK", "frames 2");
			Assert.Contains("ゲームを終了します", output);
			Assert.Contains("[サイト] [終了]", output.Substring(output.IndexOf("ゲームを終了します")));
			Assert.EndsWith("terminated", output.Trim());
		}

		// job 6: the system menu's 終了 → はい ends the program
		[Fact]
		public void QuitFromTheGame() {
			string output = Play.Run(Play.NewSaveDir(), Cat(Play.NewGame("寿司太郎"), Sys("key DOWN", "key DOWN", "key DOWN", "key DOWN", "key OK", "frames 2", "key LEFT", "key OK", "frames 2")));
			Assert.EndsWith("terminated", output.Trim());
		}

		// job 7: the title's サイト soft key hands the official site to the browser, each time it is pressed
		[Fact]
		public void SiteKeyOpensTheOfficialSite() {
			string output = Play.Run(Play.NewSaveDir(), "frames 10", "key SOFT1", "frames 2", "key SOFT1", "frames 2");
			Assert.Equal(2, Regex.Matches(output, "browser: https://kairosoft.co.jp/").Count);
		}

		// job 31: BGM volume and the currency are changed, shown, and kept in the system save for the next start
		[Fact]
		public void SettingsAreKept() {
			string dir = Play.NewSaveDir();
			string output = Play.Run(dir, Cat(Play.NewGame("寿司太郎"), Sys("key DOWN", "key OK", "frames 5", "key DOWN", "key DOWN", "key RIGHT", "key RIGHT",
				"key DOWN", "key DOWN", "key RIGHT", "frames 2", "key SOFT2", "frames 5", "screen")));
			Assert.Contains("$5,000", output);
			output = Play.Run(dir, Cat(Play.NewGame("寿司次郎"), Sys("key DOWN", "key OK", "frames 5", "screen")));
			Assert.Contains("$5,000", output);
			Assert.Matches(@"BGM音量\s+\d+\s+\d+\s+5\s", output);
		}

		// job 32: the manual pages, the last one about the game; OK closes it
		[Fact]
		public void ManualPages() {
			string output = Play.Run(Play.NewSaveDir(), Cat(Play.NewGame("寿司太郎"), Sys("key DOWN", "key DOWN", "key OK", "frames 30", "screen",
				"key LEFT", "frames 5", "screen", "key OK", "frames 3", "screen")));
			Assert.Contains("遊び方 1/", output);
			Assert.Contains("このゲームについて", output);
			Assert.Contains("海鮮!!すし街道 Lite", output);
			Assert.Contains("(C)エグザンプル工房", output);
			Assert.EndsWith("[メニュー]", output.Trim());
		}

		// job 33: system menu タイトルへ → はい: the title screen
		[Fact]
		public void ReturnToTheTitle() {
			string output = Play.Run(Play.NewSaveDir(), Cat(Play.NewGame("寿司太郎"), Sys("key UP", "key OK", "frames 5", "screen", "key OK", "frames 10", "screen")));
			Assert.Contains("タイトルへ戻ります", output);
			string after = output.Substring(output.LastIndexOf("タイトルへ戻ります"));
			Assert.Contains("スタート", after);
			Assert.Contains("[サイト] [終了]", after);
		}
	}
}
