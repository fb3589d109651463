using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace tests {
	// jobs 19 開発, 20 ショップ, 21 食材強化, 22 食材のレベルアップ, 24 おすすめ, 25 料理の管理, 26 コンクール
	public class RecipeTests {
		// 画面を見ながら遊ぶ (開発の途中の会話や目利きは乱数で時期が変わるため, 決まった命令の列では追えない)
		static string Keys(Play.Session s, params string[] keys) {
			return s.Do(keys.SelectMany(k => new[] { "key " + k, "frames 3" }).ToArray());
		}

		// 決定キーで閉じる (送る) 画面: 会話, イベント, メッセージ, 新聞, 新しい○○, 採点, 食材のレベルアップ, 料理の更新, 試食会
		static readonly string[] POPUPS = { "会話ウィンドウ", "イベント", "メッセージ", "ﾍｯﾄﾞﾗｲﾝ", "新しい", "採点", "総合評価", "内訳",
			"レベルアップ", "料理の更新", "試食会" };

		// 折り返された文が続くように, 描かれた文字列の座標を除いてつなげる
		static string Joined(string output) {
			return Regex.Replace(output, @"\n +-?\d+ +-?\d+  ", "");
		}

		static bool Popup(string screen) {
			return POPUPS.Any(screen.Contains);
		}

		// want (正規表現) が (talk でなければ会話の外に) 出るまで時間を進める. その間に出た会話などは決定キーで閉じる
		static void Wait(Play.Session s, string want, bool talk = false) {
			for (int i = 0; i < 600; i++) {
				if (Regex.IsMatch(Joined(s.screen_), want) && (talk || !s.screen_.Contains("会話ウィンドウ"))) {
					return;
				}
				if (Popup(s.screen_)) {
					s.Do("key OK", "frames 3");
				} else {
					s.Do("frames 20");
				}
			}
			Assert.Fail("not shown: " + want + "\n" + s.screen_);
		}

		// 出ている会話やメッセージを閉じる
		static void Close(Play.Session s) {
			for (int i = 0; i < 100 && Popup(s.screen_); i++) {
				s.Do("key OK", "frames 3");
			}
		}

		// 地図からメインメニュー (建設 料理 ショップ [提案書] 開発 情報 システム) の開発 → サブメニューの n 番目
		// (開発 食材強化 おすすめ コンクール 職人)
		static void DevelopmentMenu(Play.Session s, int n) {
			Keys(s, new[] { "SOFT2", "UP", "UP", "UP", "OK" }.Concat(Enumerable.Repeat("DOWN", n)).Append("OK").ToArray());
		}

		static Play.Session Start() {
			Play.Session s = new Play.Session();
			s.Do(Play.NewGame("寿司太郎"));
			return s;
		}

		// 建設 → 施設 → 試作室を今のカーソルの所 (調理場の内側) に建て, 一番弟子の会話を閉じる
		static void BuildRoom(Play.Session s) {
			Keys(s, "SOFT2", "OK");
			Close(s);
			Keys(s, "RIGHT", "RIGHT", "RIGHT", "DOWN", "OK");
			Close(s);
			s.Do("tap 150 150", "frames 150");
			Close(s);
		}

		// 開発 (room: 地図のカーソルの所の試作室から, でなければメニューから): 握り → タマゴ → 開始 → 目利き → ネギを追加
		// → 試食会 → 創作寿司の完成 (保管はしない)
		static void Develop(Play.Session s, bool room = false) {
			if (room) {
				Keys(s, "OK");
				Assert.Contains("試作室", s.screen_);
				Keys(s, "OK");
			} else {
				DevelopmentMenu(s, 0);
			}
			Wait(s, "お寿司の種類を選択");
			Keys(s, "OK");
			Wait(s, "ベースにする料理の一覧");
			Keys(s, "OK");
			Wait(s, "次へ進む");
			Keys(s, "OK");
			Wait(s, "開発を開始する");
			Keys(s, "OK");
			Wait(s, "目利きスタート");
			Keys(s, "OK");
			Wait(s, "目利き評価");
			Keys(s, "OK");
			Wait(s, "開発続行");
			Keys(s, "OK");
			Wait(s, "トッピングの追加");
			Keys(s, "OK", "DOWN", "OK");
			Wait(s, "これで宜しいですか");
			Keys(s, "OK");
			Wait(s, "創作寿司の完成");
		}

		static long Money(string screen) {
			return long.Parse(Regex.Match(screen, @"^ *177 +6  ([\d,]+)円", RegexOptions.Multiline).Groups[1].Value.Replace(",", ""));
		}

		// job 19: 試作室が無ければ開発できない. 建てると一番弟子が来て, 試作室から開発 (目利き, トッピング, 試食会) を進め,
		// 創作寿司を保管する. 料理の一覧に載る
		[Fact]
		public void DevelopANewRecipe() {
			using (Play.Session s = Start()) {
				DevelopmentMenu(s, 0);
				Wait(s, "開発には『試作室』が必要です", true);
				Close(s);
				BuildRoom(s);
				Assert.Contains("弟子にしてください", Joined(s.Log));
				Develop(s, true);
				Assert.Contains("試食会", s.Log);
				string name = Regex.Match(s.screen_, @"^ +\d+ +81  (\S+)$", RegexOptions.Multiline).Groups[1].Value;
				Assert.NotEqual("", name);
				Keys(s, "OK");
				Assert.Contains("レシピ『" + name + "』", s.screen_);
				Assert.Contains("を保管しました", s.screen_);
				Close(s);
				Keys(s, "SOFT2", "DOWN", "OK");
				Assert.Contains("料理の一覧", s.screen_);
				Assert.Matches(@"(?m)^ +45 +\d+  " + name + "$", s.screen_);
			}
		}

		// job 20: 買うとお金が減り在庫が増える (値段は上がる). 食材の品物は新しい食材を取り扱えるようにする
		[Fact]
		public void BuyItemsAtTheFishShop() {
			using (Play.Session s = Start()) {
				Keys(s, "SOFT2", "DOWN", "DOWN", "OK");
				Wait(s, "決定キーで購入します");
				long money = Money(s.screen_);
				Assert.Matches(@"特製醤油\n +\d+ +\d+  3,000円", s.screen_);
				Keys(s, "OK");
				Assert.Equal(money - 3000, Money(s.screen_));
				Assert.Matches(@"特製醤油\n +\d+ +\d+  3,500円", s.screen_);
				Assert.Matches(@"所有数\n +\d+ +\d+  1\n", s.screen_);
				Keys(s, "DOWN", "DOWN", "DOWN", "DOWN", "OK");
				Assert.Contains("新たにトロが", s.screen_);
				Assert.Equal(money - 8000, Money(s.screen_));
			}
		}

		// ショップで特製醤油を買い, 食材強化の一覧で keys の食材に使う. 使う前の食材の画面を返す
		static string Strengthen(Play.Session s, params string[] keys) {
			Keys(s, "SOFT2", "DOWN", "DOWN", "OK");
			Wait(s, "決定キーで購入します");
			Keys(s, "OK", "SOFT2");
			Close(s);
			DevelopmentMenu(s, 1);
			Wait(s, "食材の一覧");
			Keys(s, keys);
			Wait(s, "アイテムを使う");
			string before = s.screen_;
			Keys(s, "OK");
			Wait(s, "アイテムの一覧");
			Keys(s, "OK");
			Wait(s, "旨味が大幅にアップしました");
			return before;
		}

		// job 21: アイテムが無ければ断られる. 特製醤油を使うとタマゴの旨味が上がり, タマゴを使う料理が更新される
		[Fact]
		public void StrengthenAnIngredientWithAnItem() {
			using (Play.Session s = Start()) {
				DevelopmentMenu(s, 1);
				Assert.Contains("ｱｲﾃﾑを持っていません", s.screen_);
				Close(s);
				Keys(s, "SOFT2", "SOFT2");
				Assert.Matches(@"旨味\n +\d+ +\d+  \+\n +\d+ +\d+  12\n", Strengthen(s, "OK"));
				Assert.Matches(@"旨味\n +\d+ +\d+  20\n", s.screen_);
				Keys(s, "OK");
				Wait(s, "料理が 1個更新されました");
				Assert.Contains("タマゴ", s.screen_);
			}
		}

		// job 22: 目利きで食材の熟練度が貯まると, 食材のレベルが上がる (開発を繰り返す)
		[Fact]
		public void JudgmentLevelsUpTheIngredient() {
			using (Play.Session s = Start()) {
				BuildRoom(s);
				for (int i = 0; i < 10 && !s.Log.Contains("  レベルアップ\n"); i++) {
					Develop(s);
					Keys(s, "OK");
					Close(s);
				}
				Assert.Matches(@"  レベルアップ\n( .*\n)* +\d+ +\d+  タマゴ\n", s.Log);
			}
		}

		// job 24: おすすめの枠に料理を選ぶと設定され, 解除で空く
		[Fact]
		public void ChooseARecommendedSushi() {
			using (Play.Session s = Start()) {
				DevelopmentMenu(s, 2);
				Wait(s, "おすすめ料理を優先して流します");
				Keys(s, "OK");
				Wait(s, "おすすめ料理の選択");
				string pick = Regex.Match(s.screen_, @"^ +\d+ +96  (\S+)$", RegexOptions.Multiline).Groups[1].Value;
				Keys(s, "OK");
				Assert.Matches(pick + @"\n +\d+ +\d+  美味しさ", s.screen_);
				Keys(s, "SOFT1");
				Assert.Contains("おすすめ料理を優先して流します", s.screen_);
				Assert.DoesNotContain("美味しさ", s.screen_);
			}
		}

		// job 25: 普通の料理は改名できない. 創作寿司は改名 (文字入力) も消去もできる
		[Fact]
		public void RenameAndDeleteARecipe() {
			using (Play.Session s = Start()) {
				Keys(s, "SOFT2", "DOWN", "OK");
				Wait(s, "料理の一覧");
				Keys(s, "DOWN", "OK", "SOFT1", "OK");
				Assert.Contains("改名は創作寿司だけ行えます", s.screen_);
				Close(s);
				Keys(s, "SOFT2", "SOFT2", "SOFT2");
				BuildRoom(s);
				Develop(s);
				Keys(s, "OK");
				Close(s);
				Keys(s, "SOFT2", "DOWN", "OK");
				Wait(s, "料理の一覧");
				Keys(s, "DOWN", "OK", "SOFT1", "OK");
				Assert.Contains("text entry: 料理の名前変更", s.Log);
				s.Do("text 卵の星", "frames 3");
				Assert.Matches(@"(?m)^ +\d+ +79  卵の星$", s.screen_);
				Keys(s, "SOFT1", "DOWN", "OK");
				Assert.Contains("『卵の星』を", s.screen_);
				Keys(s, "OK");
				Assert.Contains("消去しました。", s.screen_);
				Close(s);
				Assert.DoesNotMatch(@"(?m)^ +\d+ +79  卵の星$", s.screen_);
			}
		}

		// job 26: 最初は参加出来るコンクールが無い. 5月に募集が始まり, 応募すると翌月に大会が開かれ, 優勝すると賞金がお金に入る
		[Fact]
		public void EnterACookingContest() {
			using (Play.Session s = Start()) {
				DevelopmentMenu(s, 3);
				Assert.Contains("参加出来るコンクールが", s.screen_);
				Close(s);
				Keys(s, "SOFT2", "SOFT2");
				Strengthen(s, "DOWN", "DOWN", "DOWN", "OK");		// サーモン: 審査が 16点から 18点になり優勝する
				Keys(s, "OK");
				Close(s);
				Keys(s, "SOFT2", "SOFT2");
				BuildRoom(s);
				Wait(s, "参加者を募集中", true);
				Close(s);
				DevelopmentMenu(s, 3);
				Wait(s, "応募する");
				Keys(s, "OK");
				Wait(s, "決定キーで詳細を見ます");
				Keys(s, "OK");
				Wait(s, "応募する");
				Keys(s, "OK");
				Assert.Contains("ｺﾝｸｰﾙに応募します", s.screen_);
				Keys(s, "OK");
				Close(s);
				Wait(s, "賞金100,000円と副賞が贈られます");
				long money = Money(s.screen_);
				Assert.Contains("ｴﾝﾄﾘｰNo4", s.Log);
				Wait(s, "あなたのお店です!! 賞金100,000円", true);
				Assert.Equal(money + 100000, Money(s.screen_));
			}
		}
	}
}
