using System;
using System.Text.RegularExpressions;
using Xunit;

namespace tests {
	// jobs 10-15, 23: building on the map. The map is drawn with sprites only: the cells are tapped at their screen
	// positions (cell (x, y) is at 30*(x-y)+30-camX, 15*(x+y)+15-camY+24). The new game's camera is (-195, 719):
	// kitchen (27,28) at (195,145), lane (26,27) at (195,115), floor (30,32) at (165,250). The build cursor starts
	// on (26,29) and takes the taps up to about a cell to its right: the kitchen is tapped there at (205,150).
	// A tap on another cell than the cursor's moves the cursor there (the camera follows, the cell ends near the
	// screen centre); a tap on the cursor's cell places, picks or removes.
	public class BuildTests {
		// job 10: 建設 → 花壇 → 床をタップしてカーソルを移し、もう一度タップして建てる. 同じ所はもう建てられない
		[Fact]
		public void BuildAFlowerBedWhereTapped() {
			using (Session s = new Session()) {
				s.NewGame();
				Assert.Contains("ｲﾝﾃﾘｱ", s.Menu(30, 40));
				Assert.Contains("住所(26,29)", s.Talks(s.Do("tap 70 95", "frames 5")));
				Assert.Contains("住所(30,32)", s.Do("tap 165 250", "frames 8"));
				Assert.Contains("495,000円", s.Do("tap 120 160", "frames 2"));
				Assert.Contains("施設と重なっています", s.Do("tap 120 160", "frames 2"));
			}
		}

		// job 11: 回転レーン → 始点 (30,29) から (31,32) までドラッグ → 終点をタップ: 8マス 16,000円、座席が 4つ増える
		[Fact]
		public void LayALaneByDraggingARectangle() {
			using (Session s = new Session()) {
				s.NewGame();
				s.Menu(30, 40);
				Assert.Contains("回転レーン", s.Talks(s.Do("tap 120 40", "frames 3", "tap 70 95", "frames 5")));
				s.Do("tap 165 250", "frames 8", "tap 210 115", "frames 8");	// (30,32) へ、そこから (30,29) へ
				string rect = s.Do("drag 120 152 60 212");
				Assert.Contains("どこまで敷きますか？", rect);
				Assert.Contains("16,000円", rect);
				string built = s.Do("tap 60 212", "frames 2");
				Assert.Contains("座席が 4つ増えました!!", built);
				Assert.Contains("484,000円", built);
			}
		}

		// job 12: 撤去で調理場を取り除く. 提案書「つるはしの購入」でつるはしが届くと、撤去が拡張予定地へ案内し、土地が広がる.
		// その後も店は動き続ける
		[Fact]
		public void DemolishAKitchenAndExpandTheLotWithHammers() {
			using (Session s = new Session()) {
				s.NewGame();
				s.Menu(30, 40);
				s.Do("tap 160 95", "frames 5");
				Assert.Contains("調理場", s.Do("tap 205 150", "frames 8"));
				Assert.DoesNotContain("調理場", s.Do("tap 120 152", "frames 2"));
				s.Home(s.Do("key SOFT2", "frames 5"));
				string menu;
				for (int i = 0; i < 40 && !(menu = s.Open(120, 10)).Contains("提案書"); i++) {
					s.Home(menu);
					s.Home(s.Do("frames 50"));		// 提案書がメニューに出るまで
				}
				s.Talks(s.Do("tap 30 115", "frames 5", "tap 110 190", "frames 5"));	// 提案書 → 特殊
				s.Home(s.Do("tap 100 100", "frames 5"));
				Assert.Contains("つるはしを注文しました", s.Log);
				for (int i = 0; i < 40 && !s.Log.Contains("つるはしが3本届きました"); i++) {
					s.Home(s.Do("frames 50"));
				}
				s.Menu(30, 40);
				Assert.Contains("拡張予定地", s.Talks(s.Do("tap 160 95", "frames 15")));	// 撤去: つるはしの説明で拡張予定地へ
				s.Talks(s.Do("key OK", "frames 40"));
				Assert.Contains("お店の土地が広がりました", s.Log);
				s.Home(s.Do("key SOFT2", "frames 5"));
				for (int i = 0; i < 6; i++) {
					s.Home(s.Do("frames 50"));		// 広げた後も店が動く (通りがかりの人が新しい敷地に残らない)
				}
			}
		}

		// job 13: 配置替え (2度目の建設メニューから): 調理場を (28,30) へ動かす: 5,000円. レーンは選べない
		[Fact]
		public void RelocateTheKitchen() {
			using (Session s = new Session()) {
				s.NewGame();
				s.Home(s.Menu(30, 40));
				s.Menu(30, 40);
				Assert.Contains("どの施設を配置換えしますか？", s.Do("tap 160 150", "frames 5"));
				Assert.Contains("調理場", s.Do("tap 205 150", "frames 8"));
				Assert.Contains("どこに移動しますか？", s.Do("tap 120 152", "frames 3"));
				Assert.Contains("どこに配置しますか？", s.Do("tap 90 197", "frames 8"));
				Assert.Contains("495,000円", s.Do("tap 120 152", "frames 3"));
				Assert.Contains("レーンは配置替え出来ません", s.Do("tap 210 107", "frames 8"));	// レーン (28,27)
			}
		}

		// job 14: 地図をドラッグ (カメラが動く) → 調理場をタップ → 施設情報. 地図をタップして回り、流れるお寿司 → 料理情報、
		// お客さん → 追跡 → お客さん情報
		[Fact]
		public void InspectTheMap() {
			using (Session s = new Session()) {
				s.NewGame();
				s.Do("drag 195 145 135 175", "frames 20");	// 調理場を左下へ (離したあと少し流れる)
				string facility = s.Open(101, 192);
				Assert.Contains("施設情報", facility);
				Assert.Contains("調理場", facility);
				s.Home(s.Do("key SOFT2", "frames 3"));
				bool sushi = false, customer = false;
				for (int round = 0; round < 40 && !(sushi && customer); round++) {
					s.Home(s.Do("frames 20"));
					for (int y = 40; y < 250 && !(sushi && customer); y += 14) {
						for (int x = 0; x < 240 && !(sushi && customer); x += 14) {
							string t = s.Do("tap " + x + " " + y);
							if (t.Contains("料理情報")) {
								sushi = true;
							} else if (t.EndsWith("[] [メニュー]") || t.Contains("人の追跡")) {
								s.Home(t);
								t = s.Do("frames 8", "key OK");	// 追跡中なら決定キーでお客さん情報
								customer |= t.Contains("お客さん情報");
							}
							s.Home(t);
						}
					}
				}
				Assert.True(sushi, "料理情報");
				Assert.True(customer, "お客さん情報");
			}
		}

		// job 15: 職人がいない時は設定できない. 試作室を建てると最初の職人が来る → 調理場の職人に設定する
		[Fact]
		public void AssignACookToTheKitchen() {
			using (Session s = new Session()) {
				s.NewGame();
				Assert.Contains("ミニョン", s.Open(195, 145));
				Assert.Contains("職人を雇っていません", s.Do("tap 120 195", "frames 3"));
				s.Home(s.Do("key OK", "frames 3"));
				s.Menu(30, 40);
				s.Talks(s.Do("tap 120 40", "frames 3", "tap 160 150", "frames 5"));
				s.Do("tap 165 250", "frames 8");
				Assert.Contains("450,000円", s.Do("tap 120 160", "frames 3"));
				for (int i = 0; i < 20 && !s.Log.Contains("最初の職人"); i++) {
					s.Talks(s.Do("frames 30"));
				}
				s.Home(s.Do("frames 1"));
				s.Open(150, 55);		// 調理場 (カメラは試作室の方へ動いた)
				Assert.Contains("調理場に設定する職人", s.Do("tap 120 195", "frames 3"));
				s.Do("tap 120 210", "frames 3");
				string kitchen = s.Open(150, 55);
				Assert.Contains("ｱﾙﾊﾞｲﾄにする", kitchen);
				Assert.DoesNotContain("ミニョン", kitchen);
			}
		}

		// job 23: アイテムがなければ使えない. 職人の砥石を買い、お茶処を建てて使う: 品質 10 → 11
		[Fact]
		public void UpgradeATeaHouseWithAnItem() {
			using (Session s = new Session()) {
				s.NewGame();
				Assert.Contains("座席情報", s.Open(195, 115));
				Assert.Contains("ｱｲﾃﾑを持っていません", s.Do("tap 120 220", "frames 3"));
				s.Home(s.Do("key OK", "frames 3"));
				s.Menu(30, 90);
				s.Home(s.Do("tap 100 147", "frames 5"));
				s.Menu(30, 40);
				s.Talks(s.Do("tap 120 40", "frames 3", "tap 70 200", "frames 5"));
				s.Do("tap 165 250", "frames 8");
				Assert.Contains("お茶処", s.Do("tap 120 160", "frames 3"));
				s.Home(s.Do("key SOFT2", "frames 3"));
				Assert.Equal(10, Quality(s.Open(120, 160)));
				Assert.Contains("職人の砥石", s.Do("tap 120 220", "frames 5"));
				Assert.Contains("品質が少しアップしました", s.Do("tap 100 100", "frames 150"));
				s.Home(s.Do("key OK", "frames 5"));
				Assert.True(Quality(s.Open(120, 160)) > 10);	// 品質 +1 と快適さの分
			}
		}

		// 施設情報の品質の合計
		static int Quality(string screen) {
			return int.Parse(Regex.Match(screen, @"合計\n *147 +157  (\d+)\n").Groups[1].Value);
		}

		// ホストを一つ動かしたまま遊ぶ (お客さんやお寿司の位置は乱数で決まる): Do は命令のあとの画面を返す
		sealed class Session : IDisposable {
			readonly Play.Session p_ = new Play.Session();

			public string Log { get { return p_.Log; } }

			public string Do(params string[] commands) {
				return p_.Screen(commands);
			}

			// 会話 (ソフトキーのない画面) とメッセージを閉じる
			public string Talks(string s) {
				for (int i = 0; i < 40 && (s.EndsWith("[] []") || s.Contains("メッセージ")); i++) {
					s = Do("key OK", "frames 5");
				}
				return s;
			}

			// ゲーム画面で地図をタップして画面を開く (その時に会話が始まったら、閉じてやり直す)
			public string Open(int x, int y) {
				string t = Do("tap " + x + " " + y, "frames 3");
				for (int i = 0; i < 5 && t.EndsWith("[] []"); i++) {
					Home(t);
					t = Do("tap " + x + " " + y, "frames 3");
				}
				return t;
			}

			// メニュー (トップバー) の項目を開き、初めての時の会話を閉じる: 建設 (30, 40), ショップ (30, 90)
			public string Menu(int x, int y) {
				Open(120, 10);
				return Talks(Do("tap " + x + " " + y, "frames 5"));
			}

			// 開いている画面を閉じてゲーム画面に戻る
			public string Home(string s) {
				for (int i = 0; i < 40 && !s.EndsWith("[] [メニュー]"); i++) {
					s = Do(s.EndsWith("[] []") || s.Contains("メッセージ") ? "key OK" : "key SOFT2", "frames 5");
				}
				Assert.EndsWith("[] [メニュー]", s);
				return s;
			}

			// タイトル → スタート → 空きスロット → 店の名前 → 開店の会話を閉じる
			public string NewGame() {
				return Home(Do("frames 10", "key OK", "frames 5", "key OK", "frames 5", "text 寿司太郎", "frames 50"));
			}

			public void Dispose() {
				p_.Dispose();
			}
		}
	}
}
