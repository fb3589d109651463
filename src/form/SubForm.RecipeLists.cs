/*
 * Draws one of several sub-form screens, chosen by `type_`, with the `Graphics` context it is
 * given. The screens are the shop summary and its income and expense reports, the recipe lists,
 * the recipe editor, the ingredient lists, the item shop, and the single-ingredient detail page.
 * Any other type is passed to `_draw5`. Each branch first calls `DrawWindow`, then lays everything
 * out from the returned box edges. Each branch reads the form state prepared for its type
 * (`select_`, `page_`, `scrollValue_`, `ary1_`, `list1_`, `tabs_`) and registers touch rectangles
 * whose codes are 0x00020000 plus a row index. Drawing is not side-effect free: the shop-info
 * summary advances `frame_`, and the shop list bumps `list2_` counters.
 */
using bririlin.unity.io;
using bririlin.unity.ui;
using bririlin.unity.surface;
using bririlin.unity.util;
using surface;
using game;
using data;
using main;
using java.lang;
using java.util;

namespace form
{
	public partial class SubForm : MyFormBase
	{

		/// <summary>
		/// Each branch expects the collections for its `type_` to be filled already. For example,
		/// the shop branch casts `ary1_` elements to `JInteger`, and the list branches cast them to
		/// `object[]` or `Recipe`, so a mismatched setup throws an invalid cast.
		/// </summary>
		private void _draw4(bririlin.unity.ui.Graphics g)
		{
			// The shop info screen has two pages: page 0 is the summary with ranking and best
			// entries, and any other page is the income and expense report table.
			if (type_ == TYPE_SHOPINFO) {
				// `DrawWindow` returns an int array read through the `WNDRET_*` indexes. The last
				// two arguments give the current page and a fixed page count of 2.
				int[] win = DrawWindow(g, 218, 186, "お店の情報", 8, 24, 21, WNDFLAG_BOX, page_, 2);
				// `frame_` is advanced on every draw of this screen and drives the ranking reveal
				// and the shine effect below. The animation therefore only progresses while this
				// screen is being drawn.
				frame_++;
				int l = win[WNDRET_BOX_LEFT] + 10;
				int y = GetBoxHeaderY(win[WNDRET_BOX_TOP]);

				y = GetBoxHeaderY(win[WNDRET_BOX_TOP]);
				if (page_ == 0) {
					g.SetColor(Graphics.GetColorOfRGB(74, 100, 200));
					g.DrawString(apdat_.save_.strs[0], 120, y, Graphics.TOP|Graphics.HCENTER);
					// The ranking block sits 14 px below the box top. Its score text is centred 40
					// px in from the box left and 16 px lower than the label.
					y = win[WNDRET_BOX_TOP] + 14;
					g.SetColor(74, 100, 200);
					g.DrawString("ランキング", win[WNDRET_BOX_LEFT] + 10, y, Graphics.BASELINE|Graphics.LEFT);
					g.SetColor(30, 30, 30);
					g.DrawString(LT("<0>点", apdat_.greatestScore_), win[WNDRET_BOX_LEFT] + 10 + 30, y + 16, Graphics.TOP|Graphics.HCENTER);
					int SCORE_RANK_OFS_Y = -3;
					// The first pass draws all five rank slots in their empty state at x = 107 +
					// 20·i, so the slots sit at 107, 127, 147, 167 and 187. `SCORE_RANK_OFS_Y` is
					// -3, so `toppingY` is y + 3.
					for (int i = 0;i < 5;++i) {
						int x = 105 + i * 20 + 2;
						int toppingY = y - SCORE_RANK_OFS_Y;
						apdat_.resGame_.DrawSeb(g, x + 8, toppingY + 12, 50);
						apdat_.resCom_.DrawSeb(g, x, toppingY, 74, 0);
					}
					// `greatestRank_` must be a valid row index of `RANKING_RANK_PARAM`. Element 0
					// of that row is a half-step count, with two units per slot.
					int[] coodinate = AppData.RANKING_RANK_PARAM[apdat_.greatestRank_];
					int cnt = coodinate[0];
					for (int i = 0;i < 5;++i) {
						// The slots reveal one per frame. Slot i appears once `frame_` ≥ i, so all
						// five are shown from the fourth increment onward.
						if (i > frame_) break;
						int x = 105 + i * 20 + 2;
						int toppingY = y - SCORE_RANK_OFS_Y;
						// `frameMargin` is the number of frames since this slot appeared. It gives
						// a small bounce: 2 px up at 0 frames, 1 px down at 2 frames, and the rest
						// position otherwise.
						int frameMargin = frame_ - i;
						if (frameMargin == 0) toppingY = toppingY - 2;
						else if (frameMargin == 1) toppingY = toppingY;
						else if (frameMargin == 2) toppingY = toppingY + 1;
						else toppingY = toppingY;
						// Slot i is drawn filled when `cnt` > 2i, using frame 2 when `cnt` is
						// exactly 2i+1 and frame 1 otherwise. Example with `cnt` = 5: slots 0 and
						// 1 use frame 1, slot 2 uses frame 2 because 5 = 2·2+1, and slots 3 and 4
						// keep the empty frame from the first pass.
						if (i * 2 < cnt) {
							int j = 1;
							if (cnt == i * 2 + 1) j = 2;
							apdat_.resCom_.DrawSeb(g, x, toppingY, 74, j);
							// Once a slot has rested for three or more frames, a white band sweeps
							// across it. sx = -15 + (frame_ % 30)·2 runs from -15 to 43, sx2 is
							// sx+2 clamped into 0..spr[4]-1, and sx is floored at 0. At phase 0:
							// sx = -15, sx2 = 0, sx becomes 0, sw = 0, and nothing is drawn. At
							// phase 10: sx = 5, sx2 = 7, and a 2 px band is drawn, provided the
							// sprite is wider than 7.
							if (frameMargin >= 3) {
								int[] spr = apdat_.resCom_.seb[74].GetSprite(j, 0);
								int WAI = 30;
								int sx = -15 + (frame_ % WAI) * 2;
								int sx2 = AppData.Clamp((sx + 2), 0, spr[4] - 1);
								if (sx < 0) sx = 0;
								int sw = sx2 - sx;
								if (sw > 0) {
									// White render mode tints the band. The mode is put back to
									// `NORMAL` right after, otherwise every later draw on this
									// frame would also come out white.
									g.SetRenderMode(Graphics.RenderMode.WHITE, 255, 255);
									g.DrawImage(apdat_.resCom_.img[spr[1]], x + spr[6] + sx, toppingY + spr[7] + 0, spr[2] + sx, spr[3], sw, spr[5]);
									g.SetRenderMode(Graphics.RenderMode.NORMAL, 255, 0);
								}
							}
						}
					}
					// Three selectable rows follow, 18 px apart. Their order 0, 1, 2 matches
					// `select_` and the touch codes 0x00020000 through 0x00020002, so reordering
					// the rows means changing all three together.
					y = y + 18;
					g.SetColor(74, 100, 200);
					g.DrawString(LF("10,,+1"), "最高品質", win[WNDRET_BOX_LEFT] + 10, y, Graphics.BASELINE|Graphics.LEFT);
					if (select_ == 0) {
						g.SetColor(AppData.COLOR_SELECT_BG);
						g.FillRect(90, y-1, 122, 14);
					}
					// The touch rectangle covers only the value column (x 90, width 122), the same
					// area as the selection highlight.
					GameView.AddTouch(g, 3, 90, y - 1, 122, 14, 0x00020000, TouchOption.Create(256));
					g.SetColor(select_ == 0 ? AppData.COLOR_SELECT_TEXT : AppData.COLOR_FONT_BLACK);
					// With `ary1_` empty the row shows a placeholder. Otherwise element 0 is cast
					// to `Building`, so for this type `ary1_` must hold buildings, and only the
					// first one is shown, with its quality spec right-aligned.
					if (ary1_.elementCount == 0) {
						if (select_ == 0) {
							g.SetColor(AppData.COLOR_SELECT_TEXT);
						}
						g.DrawString(LF("10,,+1"), "--", 150, y, Graphics.BASELINE|Graphics.HCENTER);
					} else {
						Building building = (Building)ary1_.elementData[0];
						g.DrawString(LF("10,,+1"), building.model_.name_, 138, y, Graphics.BASELINE|Graphics.HCENTER);
						apdat_.DrawNumImage(g, 24, building.GetSpec((int)SPECIFICATION_TYPE.QUALITY), win[WNDRET_BOX_RIGHT] - 15, y, 0, Graphics.RIGHT|Graphics.BOTTOM);
					}
					if (select_ == 0) {
						apdat_.resCom_.seb[6].Draw(g, 220, y + 6, apdat_.resCom_.img);
					}
					y += 18;
					g.SetColor(74, 100, 200);
					g.DrawString(LF("10,,+1"), "最高美味", win[WNDRET_BOX_LEFT] + 10, y, Graphics.BASELINE|Graphics.LEFT);
					if (select_ == 1) {
						g.SetColor(AppData.COLOR_SELECT_BG);
						g.FillRect(90, y-1, 122, 14);
					}
					GameView.AddTouch(g, 3, 90, y - 1, 122, 14, 0x00020001, TouchOption.Create(256));
					g.SetColor(select_ == 1 ? AppData.COLOR_SELECT_TEXT : AppData.COLOR_FONT_BLACK);
					// `bestRecipe_` is dereferenced without a check, so it must be set whenever
					// this page is drawn.
					g.DrawString(LF("10,,+1"), apdat_.bestRecipe_.name_, 138, y, Graphics.BASELINE|Graphics.HCENTER);
					apdat_.DrawNumImage(g, 76, apdat_.bestRecipe_.qualityRank_, win[WNDRET_BOX_RIGHT] - 15, y, 0, Graphics.RIGHT|Graphics.BOTTOM);
					if (select_ == 1) {
						apdat_.resCom_.seb[6].Draw(g, 220, y + 6, apdat_.resCom_.img);
					}
					y += 18;
					g.SetColor(74, 100, 200);
					g.DrawString(LF("10,,+1"), "維持費", win[WNDRET_BOX_LEFT] + 10, y, Graphics.BASELINE|Graphics.LEFT);
					if (select_ == 2) {
						g.SetColor(AppData.COLOR_SELECT_BG);
						g.FillRect(90, y-1, 122, 14);
					}
					GameView.AddTouch(g, 3, 90, y - 1, 122, 14, 0x00020002, TouchOption.Create(256));
					g.SetColor(select_ == 2 ? AppData.COLOR_SELECT_TEXT : AppData.COLOR_FONT_BLACK);
					// `LT` fills the `<0>` slot of the template with the `YEN`-formatted result of
					// `GetUpkeep`.
					g.DrawString(LF("10,,+1"), LT("<0>/月", YEN(apdat_.GetUpkeep())), 138, y, Graphics.BASELINE|Graphics.HCENTER);
					if (select_ == 2) {
						apdat_.resCom_.seb[6].Draw(g, 220, y + 6, apdat_.resCom_.img);
					}
					y += 18;

					g.SetColor(74, 100, 200);
					g.DrawString(LF("10,,+1"), "来客", win[WNDRET_BOX_LEFT] + 10, y, Graphics.BASELINE|Graphics.LEFT);
					g.SetColor(30, 30, 30);
					// The visitor count comes from the saved int slot `PIT_RECORD_NUM`, formatted
					// with `Comma` and right-aligned at x 115 so it ends before the label that
					// starts at x 125.
					g.DrawString(LF("10,,+1"), LT("<0>人", Comma(apdat_.save_.ints[(int)SAVE_DATA_INT.PIT_RECORD_NUM])), 115, y, Graphics.BASELINE|Graphics.RIGHT);
					g.SetColor(74, 100, 200);
					g.DrawString(LF("10,,+1"), "優勝ｺﾝｸｰﾙ", 125, y, Graphics.BASELINE|Graphics.LEFT);
					// Counts the contests whose `state_` is 2. For example, states {2, 0, 2} give
					// 2. An empty `contestData_` gives 0.
					int yushouCnt = 0;
					for (int i = 0;i < apdat_.contestData_.Length;i++) {
						if (apdat_.contestData_[i].state_ == 2) {
							yushouCnt++;
						}
					}
					g.SetColor(30, 30, 30);
					g.DrawString(LF("10,,+1"), LT("", (long)yushouCnt), win[WNDRET_BOX_RIGHT] - 10, y, Graphics.BASELINE|Graphics.RIGHT);

					// The footer help line follows `select_`. Values outside 0..2 leave the footer
					// blank.
					y = GetBoxFooterY(win[WNDRET_BOX_BOTTOM]);
					g.SetColor(74, 100, 200);
					if (select_ == 0) {
						g.DrawString("店内で最も品質の高い施設です", 120, y, Graphics.TOP|Graphics.HCENTER);
					} else if (select_ == 1) {
						g.DrawString("今までの中で最も美味しい料理です", 120, y, Graphics.TOP|Graphics.HCENTER);
					} else if (select_ == 2) {
						g.DrawString("毎月引かれる維持費の合計です", 120, y, Graphics.TOP|Graphics.HCENTER);
					}
				} else {
					// `dispName` is indexed by `scrollValue_`, which also indexes
					// `recordReports_`, so `scrollValue_` must stay below 3 as well as below the
					// report count that `DrawScroll` is given.
					string[] dispName = {
						"月間収支",
						"今季収支",
						"年間収支",
					};
					// One report is visible at a time, and the scroll position picks which period
					// is shown.
					DrawScroll(g, win, apdat_.recordReports_.Length, 1, 0, 0x00020000);
					g.SetColor(Graphics.GetColorOfRGB(74, 100, 200));
					g.DrawString(LF(""), dispName[scrollValue_], l, y, Graphics.BASELINE|Graphics.LEFT);
					g.DrawString(LF(",-10"), "収入", l + 83, y, Graphics.BASELINE|Graphics.LEFT);
					g.DrawString(LF(",-20"), "支出", l + 156, y, Graphics.BASELINE|Graphics.LEFT);
					// Once the header row is drawn, `l` and `y` are rebased to the box edges so
					// the table columns can use fixed offsets (24, 119, 197) from the left.
					l = win[WNDRET_BOX_LEFT] - 5;
					y = win[WNDRET_BOX_TOP];
					long sumIncome = 0;
					long sumExpense = 0;
					// Each report is a pair of arrays: `r[0]` holds incomes and `r[1]` holds
					// expenses, per category. Both must have at least seven entries for rows 0..6,
					// which sit 16 px apart starting 9 px below the box top.
					long[][] r = apdat_.recordReports_[scrollValue_];
					for (int i = 0;i <= 6;i++) {
						int ty = y + 9 + i * 16;
						string repolist = AppData.REPORTTEXT[i];
						long income = r[0][i];
						long expenses = r[1][i];
						// The sums are accumulated before the flag checks. An amount whose column
						// is hidden for a category still counts toward the totals row.
						sumIncome += income;
						sumExpense += expenses;
						g.SetColor(Graphics.GetColorOfRGB(74, 100, 200));
						g.DrawString(LF("10,+8,+1"), repolist, l + 24, ty, Graphics.TOP|Graphics.RIGHT);
						// `REPORTFLAGS[i]` checked against 1 gates the blue income figure. Checked
						// against 2, it gates the red expense figure, so a category can show
						// either, both or neither.
						if (BitUtil.Check(AppData.REPORTFLAGS[i], 1)) {
							g.SetColor(Graphics.GetColorOfRGB(30, 30, 230));
							g.DrawString(LF("10,+6,+1"), YEN(income), l + 119, ty, Graphics.TOP|Graphics.RIGHT);
						}
						if (BitUtil.Check(AppData.REPORTFLAGS[i], 2)) {
							g.SetColor(Graphics.GetColorOfRGB(230, 30, 30));
							g.DrawString(LF("10,,+1"), YEN(expenses), l + 197, ty, Graphics.TOP|Graphics.RIGHT);
						}
						g.SetColor(Graphics.GetColorOfRGB(240, 240, 255));
						g.DrawLine(l + 24, ty + 12, win[WNDRET_BOX_RIGHT] - 6, ty + 12, 1);
					}
					// The totals row reuses the column offsets of the table, but is drawn at the
					// footer position.
					y = GetBoxFooterY(win[WNDRET_BOX_BOTTOM]);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LF("10,+8,+1"), "合計", l + 24, y, Graphics.TOP|Graphics.RIGHT);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 230));
					g.DrawString(LF("10,+6,+1"), YEN(sumIncome), l + 119, y, Graphics.TOP|Graphics.RIGHT);
					g.SetColor(Graphics.GetColorOfRGB(230, 30, 30));
					g.DrawString(LF("10,,+1"), YEN(sumExpense), l + 197, y, Graphics.TOP|Graphics.RIGHT);
			   }
			} else if (type_ == TYPE_ORG_BASELIST || type_ == TYPE_ENDORSE_LIST || type_ == TYPE_RECIPE_LIST || type_ == TYPE_RECIPELIST_CONTEST) {	// レシピー一覧
				string message = null;
				int w = 226;
				int h = 186;
				if (type_ == TYPE_ENDORSE_LIST) {
					message = "おすすめ料理の選択";
				} else if (type_ == TYPE_RECIPE_LIST) {
					message = "料理の一覧";
				} else if (type_ == TYPE_ORG_BASELIST) {
					message = "ベースにする料理の一覧";
				} else if (type_ == TYPE_RECIPELIST_CONTEST) {
					message = "出品する料理の選択";
				}
				// Unlike the shop info window, the page count here comes from `pagesNum_`.
				int[] win = DrawWindow(g, w, h, message, 8, 24, 21, WNDFLAG_BOX, page_, pagesNum_);
				int l = win[WNDRET_BOX_LEFT] + 10;
				int y = GetBoxHeaderY(win[WNDRET_BOX_TOP]);

				// `tabs_[value1_]` maps the current tab to a column set t from 0 to 4, and t
				// drives both the header labels and the per-row columns.
				int t = tabs_[value1_];
				y = GetBoxHeaderY(win[WNDRET_BOX_TOP]);
				g.SetColor(74, 100, 200);
				if (t == 0) {
					{	// 品質
						int plusX = 0;
						// Korean and US English shift the second header left by 15 and 6 px
						// respectively.
						if (Language.GetLanguageCode() == "ko") plusX = -15;
						if (Language.GetLanguageCode() == "en-US") plusX = -6;
						g.DrawString("価格", win[WNDRET_BOX_RIGHT] - 100 - 4, y, Graphics.BASELINE|Graphics.RIGHT);
						g.DrawString("美味しさ", win[WNDRET_BOX_RIGHT] + plusX, y, Graphics.BASELINE|Graphics.RIGHT);
					}
				} else if (t == 1) {
					g.DrawString("旬な季節", win[WNDRET_BOX_RIGHT] - 10, y, Graphics.BASELINE|Graphics.RIGHT);
				} else if (t == 2) {
					// 材料
					for (int i = 0; i < 4;i ++) { 
						// The element headers are placed right to left: i = 0 draws name index 3
						// at right−15, and i = 3 draws index 0 at right−99. `Jp()` chooses full
						// names over the shortened ones.
						g.DrawString(Jp() ? Recipe.ELEMENTNAME[4 - i - 1] : Recipe.ELEMENTNAME_OMIT[4 - i - 1], win[WNDRET_BOX_RIGHT] -5 - (i * 28) - 10, y, Graphics.TOP|Graphics.CENTER);
					}
				} else if (t == 3) {
					// 難易度
					g.DrawString("調理", win[WNDRET_BOX_RIGHT] -  90 - 10, y, Graphics.TOP|Graphics.CENTER);
					g.DrawString("食材ﾗﾝｸ", win[WNDRET_BOX_RIGHT] -  60 - 20, y, Graphics.TOP|Graphics.CENTER);
					g.DrawString("費用", win[WNDRET_BOX_RIGHT] -  10 - 10, y, Graphics.TOP|Graphics.CENTER);
				} else if (t == 4) {
					g.DrawString("おすすめ効果", win[WNDRET_BOX_RIGHT] - 10, y, Graphics.BASELINE|Graphics.RIGHT);
				}
				int rx = win[WNDRET_BOX_RIGHT] - 10;
				y = win[WNDRET_BOX_TOP] + 9;
				// Seven rows per page. j is the absolute list index, so with `page_` 2 and i = 3
				// the row shows entry 17.
				for (int i = 0;i < 7;i++) {
					int j = page_ * 7 + i;
					object[] kouho = null;
					// For these two types each `ary1_` element is an `object[]`. Length 1 is a
					// group header holding a `JInteger` code, and a length of 2 or more is an
					// entry with its `Recipe` at index 1. The other two types store `Recipe`
					// objects directly.
					if (type_ == TYPE_ENDORSE_LIST || type_ == TYPE_RECIPE_LIST) {
						if (j < ary1_.elementCount) kouho = (object[])ary1_.elementData[j];
					}
					// `selectList_` flags rows that are already chosen in the endorse list, shown
					// with a green band that is drawn before the selection highlight.
					if (type_ == TYPE_ENDORSE_LIST && j < selectList_.Length && selectList_[j]) {
						g.SetColor(116, 238, 182);
						g.FillRect(l + 20 - 1, y - 1, rx - l - 20 + 2, 14);
					}
					if (select_ == j) {
						// Group headers never get the selection bar. Past the end of the list the
						// bar starts at `l` instead of after the icon column.
						if (kouho == null || kouho.Length >= 2) {
							int sx = select_ < ary1_.elementCount ? (l + 20) : l;// 空白のため
							g.SetColor(AppData.COLOR_SELECT_BG);
							g.FillRect(sx - 1, y - 1, rx - sx + 2, 14);
						}
					} 
					// Each row registers a full-width touch area whose code has the absolute row
					// index ORed into the low bits. Rows past the end are registered too.
					GameView.AddTouch(g, 10, win[WNDRET_BOX_LEFT], y - 1 - 0, win[WNDRET_BOX_WIDTH], 14, 0x00020000 | j);
					// A header row draws a pale band and an underline. Only codes 0 and 1 get a
					// label, so other codes show an unlabelled band.
					if (kouho != null && kouho.Length == 1) {
						int ncode = ((JInteger)kouho[0]).IntValue();
						int cx = win[WNDRET_BOX_LEFT] + 2 + 5;
						int rcx = win[WNDRET_BOX_RIGHT] - 2 - 5;
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 200));
						g.FillRect(cx, y - 2, rcx - cx, 15);
						g.SetColor(Graphics.GetColorOfRGB(74, 100, 200));
						if (ncode == 0) {
							g.DrawString(LF("10,,+1"), "創作", win[WNDRET_BOX_LEFT] + 30, y, Graphics.BASELINE|Graphics.LEFT);
						} else if (ncode == 1) {
							g.DrawString(LF("10,,+1"), "定番", win[WNDRET_BOX_LEFT] + 30, y, Graphics.BASELINE|Graphics.LEFT);
						}
						g.SetColor(Graphics.GetColorOfRGB(153, 153, 153));
						g.DrawLine(cx, y + 13, rcx - 1, y + 13, 1);
					}
					// A null recipe marks an action row instead of a dish. Its text depends on
					// whether this is the plain recipe list or one of the selection lists.
					if (j < ary1_.elementCount) {
						if (kouho == null || kouho.Length >= 2) {
							Recipe recipe = null;
							if (kouho == null) {
								recipe = (Recipe)ary1_.elementData[j];
							} else {
								recipe = (Recipe)kouho[1];
							}
							if (recipe == null) {
								g.SetColor(select_ == j ? AppData.COLOR_SELECT_TEXT : AppData.COLOR_FONT_BLACK);
								if (type_ == TYPE_RECIPE_LIST) {
									g.DrawString(LF("10,,+1"), "[ 新商品を開発する ]", 120, y, Graphics.BASELINE|Graphics.HCENTER);
								} else {
									g.DrawString(LF("10,,+1"), "[ おすすめを解除する ]", 120, y, Graphics.BASELINE|Graphics.HCENTER);
								}
							} else {
								// 塗り
								apdat_.resCom_.DrawSeb(g, l - 1, y - 1, 73, 0);
								// アイコン
								g.SetClip(l - 1, y - 1, 14, 14);
								apdat_.resGame_.DrawSeb(g, l - 1 + 8, y - 1 + 10, 9, recipe.plate_);
								apdat_.DrawMiniCooks(g, l - 1 + 8, y - 1 + 10, recipe.cookType_, recipe.contents_, true);
								g.ClearClip();
								g.SetColor(select_ == j ? AppData.COLOR_SELECT_TEXT : AppData.COLOR_FONT_BLACK);
								if (t == 0) {
									{	// ランキング
										g.DrawString(LF("10,,+1"), recipe.name_, l + 20, y, Graphics.BASELINE|Graphics.LEFT);
										// The price is drawn with parameter 29 when
										// `CheckBestSeason` is true and 80 otherwise, which gives
										// in-season dishes a different look.
										apdat_.DrawMoney(g, win[WNDRET_BOX_RIGHT] - 30 - 13, y + 1, recipe.GetPrice(), Graphics.BASELINE|Graphics.RIGHT, recipe.CheckBestSeason() ? 29 : 80, true);
										apdat_.DrawNumImage(g, 76, recipe.qualityRank_, win[WNDRET_BOX_RIGHT] - 10, y, 0, Graphics.RIGHT|Graphics.BOTTOM);
									}
								} else if (t == 1) {
									g.DrawString(LF("10,,+1"), recipe.name_, l + 20, y, Graphics.BASELINE|Graphics.LEFT);
									// Seasons are drawn right-aligned, 16 px apart. An
									// out-of-season slot uses frame index + 4. With four seasons,
									// season 0 lands at right−73 and season 3 at right−25.
									for (int ssnIter = 0; ssnIter < recipe.season_.Length;ssnIter++) {
										int sp = ssnIter;
										if (! recipe.season_[ssnIter]) {
											sp = sp + 4;
										}
										apdat_.resCom_.DrawSeb(g, win[WNDRET_BOX_RIGHT] - 10 - 16 - 16 * (recipe.season_.Length - ssnIter - 1) + 1, y - 2, 101, sp);
									}
								} else if (t == 2) {
									// 材料
									g.SetClip(l + 20, y - 1, 60, 14);
									g.DrawString(LF("10,,+1"), recipe.name_, l + 20, y, Graphics.BASELINE|Graphics.LEFT);
									g.ClearClip();
									for (int ec = 0;ec < 4;ec++) {
										apdat_.resCom_.DrawSebAnchor(g, win[WNDRET_BOX_RIGHT] - 10 - 28 * (4 - ec - 1), y + 11, 78, recipe.elementRank_[ec], 68);
									}
								} else if (t == 3) {
									// 難易度
									IngredientData ingredientData = recipe.GetMainIngredientData();
									g.DrawString(LF("10,,+1"), ingredientData.name_, l + 20, y, Graphics.BASELINE|Graphics.LEFT);
									// In the difficulty tab `value2_` serves as the threshold: a
									// difficulty above it is drawn red. The cost turns red when
									// `CheckMoney` rejects it.
									if (ingredientData.cookDifficulty_ <= value2_) {
										g.SetColor(30, 30, 30);
									} else {
										g.SetColor(255, 0, 0);
									}
									g.DrawString(LF("10,,+1"), JString.ValueOf(ingredientData.cookDifficulty_), win[WNDRET_BOX_RIGHT] - 60 - 30, y, Graphics.BASELINE|Graphics.RIGHT);
									// For non-Japanese text a `judgeDifficulty_` of 5 is nudged 2
									// px right. The same adjustment recurs wherever this rank
									// sprite is drawn.
									apdat_.resCom_.DrawSebAnchor(g, win[WNDRET_BOX_RIGHT] - 36 - 16 + ( Jp() == false && ingredientData.judgeDifficulty_ == 5 ? 2 : 0), y + 11, 76, ingredientData.judgeDifficulty_, 68);
									int cost = ingredientData.GetDevelopCost();
									if (apdat_.CheckMoney(cost)) {
										g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
									} else {
										g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
									}
									g.DrawString(LF("10,,+1"), YEN(cost), win[WNDRET_BOX_RIGHT] - 10, y, Graphics.BASELINE|Graphics.RIGHT);
								}
								// The best-season badge is static in Japanese. Otherwise it
								// alternates frames every 10 ticks of `loopCounter_`: ticks 0–9
								// give frame 0 and ticks 10–19 give frame 1.
								if (recipe.CheckBestSeason()) {
									if (Jp()) {
										apdat_.resCom_.DrawSeb(g, win[WNDRET_BOX_RIGHT] - 5, y - 2, 91);
									} else {
										apdat_.resCom_.DrawSeb(g, win[WNDRET_BOX_RIGHT] - 5, y - 2, 91, (loopCounter_ / 10) % 2);
									}
								}
							}
						}
					}
					// The cursor sprite is drawn last so it stays on top of the row contents.
					if (select_ == j) {
						apdat_.resCom_.seb[7].Draw(g, l - 10, y + 6, apdat_.resCom_.img);
					}
					y = y + 16;
				}
				y = GetBoxFooterY(win[WNDRET_BOX_BOTTOM]);

				if (type_ == TYPE_ENDORSE_LIST) {
					g.SetColor(74, 100, 200);
					g.DrawString("決定キーで設定します", 120, y, Graphics.TOP|Graphics.HCENTER);
				} else {
					g.SetColor(74, 100, 200);
					g.DrawString("決定キーで詳細を見ます", 120, y, Graphics.TOP|Graphics.HCENTER);
				}
			} else if (type_ == TYPE_RECIPE_EDITOR) {
				/*		新規開発		*/ // お寿司の開発		
				int[] win = DrawWindow(g, 218, 170, "お寿司の開発", 8, 8, 21, WNDFLAG_BOX);
				int l = win[WNDRET_BOX_LEFT] + 7;
				int y = GetBoxHeaderY(win[WNDRET_BOX_TOP]);
				// `ary1_` here holds participant ids boxed as `JInteger`, which is what the cook
				// and judge power calculations and the sprite loop below read.
				int cookPower = apdat_.GetCookPower(ary1_);
				int judgePower = apdat_.GetJudgePower(ary1_);
				y = GetBoxHeaderY(win[WNDRET_BOX_TOP]);
				g.SetColor(74, 100, 200);
				y = win[WNDRET_BOX_TOP] + 8;
				// `recipe_` must be set. Its main ingredient supplies the rank, cook difficulty
				// and development cost shown on the right.
				IngredientData ingredientData = recipe_.GetMainIngredientData();
				int cv = y;
				apdat_.resCook_.DrawSeb(g, l, cv, 0, 0);
				apdat_.DrawCooks(g, l, cv, recipe_.cookType_, recipe_.contents_ , false, recipe_.plate_, 0, false);
				if (recipe_.CheckBestSeason()) {
					if (Jp()) {
						apdat_.resCom_.DrawSeb(g, l + 1, cv + 1, 91);
					} else {
						apdat_.resCom_.DrawSeb(g, l + 1, cv + 1, 91, (loopCounter_ / 10) % 2);
					}
				}
				// The text column starts 88 px right of `l`, past the dish image. The name is
				// centred between that column and right−10.
				int	x = l + 78 + 10;
				y = win[WNDRET_BOX_TOP] + 9;
				g.SetColor(30, 30, 30);
				g.DrawString(LF("10,,+1"), recipe_.name_, x + (win[WNDRET_BOX_RIGHT] - 10 - x) / 2, y, Graphics.BASELINE|Graphics.HCENTER);
				y += 19;
				g.SetColor(74, 100, 200);
				g.DrawString(LF("10,,+1"), "食材ランク", x, y, Graphics.BASELINE|Graphics.LEFT);
				g.SetColor(30, 30, 30);
				apdat_.resCom_.DrawSebAnchor(g, win[WNDRET_BOX_RIGHT] - 10 + ( Jp() == false && ingredientData.judgeDifficulty_ == 5 ? 2 : 0), y + 11, 76, ingredientData.judgeDifficulty_, 68);
				y += 19;
				g.SetColor(74, 100, 200);
				g.DrawString(LF("10,,+1"), "調理の手間", x, y, Graphics.BASELINE|Graphics.LEFT);
				if (ingredientData.cookDifficulty_ <= cookPower) {
					g.SetColor(30, 30, 30);
				} else {
					g.SetColor(255);
				}
				g.SetColor(30, 30, 30);
				g.DrawString(JString.ValueOf(ingredientData.cookDifficulty_), win[WNDRET_BOX_RIGHT] - 10, y, Graphics.BASELINE|Graphics.RIGHT);
				y += 19;
				g.SetColor(74, 100, 200);
				g.DrawString(LF("10,,+1"), "開発費", x, y, Graphics.BASELINE|Graphics.LEFT);
				// The cost is drawn red when `CheckMoney` says the player cannot pay it.
				int cost = ingredientData.GetDevelopCost();
				if (apdat_.CheckMoney(cost)) {
					g.SetColor(30, 30, 30);
				} else {
					g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
				}
				g.DrawString(YEN(cost), win[WNDRET_BOX_RIGHT] - 10, y, Graphics.BASELINE|Graphics.RIGHT);

				x = l + 78 + 2 + 5;
				// The separator sits 25 px below the dish top. Everything under it is clipped, so
				// the participant sprites cannot spill into the footer.
				y = cv + 20 + 5;
				g.SetColor(AppData.COLOR_RULED_LINE);
				g.DrawLine(win[WNDRET_BOX_LEFT], y, win[WNDRET_BOX_RIGHT] - 1, y, 1);
				int lineY = y + 1;
				y = y + 8;
				ChipModel chipModel = (ChipModel)apdat_.chipModels_[27];
				x = win[WNDRET_BOX_LEFT] + 10;
				int searchColor = Graphics.GetColorOfRGB(30, 30, 30);
				g.SetClip(0, lineY + 1, 240, win[WNDRET_BOX_BOTTOM] - lineY - 4);
				if (select_ == 0) {
					searchColor = AppData.COLOR_SELECT_TEXT;
					g.SetColor(AppData.COLOR_SELECT_BG);
					g.FillRect(x + 20 - 1, y - 1, win[WNDRET_BOX_RIGHT] - 10 - (x + 20) + 2, 14);
				}
				// Row 0 (the participants) uses touch code 0x00020000 and the start command uses
				// 0x00020001. These match `select_` values 0 and 1.
				GameView.AddTouch(g, 2, x + 20 - 1, y - 1, win[WNDRET_BOX_RIGHT] - 10 - (x + 20) + 2, 14, 0x00020000, TouchOption.Create(256));
				apdat_.resChip_[0].DrawSeb(g, x, lineY + 18 + 3, chipModel.seb_, 1, 1);
				g.ClearClip();
				// Each participant is centred in slot i of the 74 px strip split evenly by
				// `GetEvenlyDivisionArea`. The animation frame alternates between 2 and 3 every 8
				// ticks.
				for (int i = 0; i < ary1_.elementCount;i ++) {
					int[] area = apdat_.GetEvenlyDivisionArea(x, x + 74, 0, i, ary1_.elementCount);
					int tori = ((JInteger)ary1_.elementData[i]).IntValue();
					apdat_.DrawHuman(g, area[0] + (area[1] - area[0]) / 2, y + 30 - 7, 31, 2 + ((loopCounter_ / 8) % 2), tori);
				}
				g.SetColor(74, 100, 200);
				g.DrawString(LF("10,+8,+1"), "参加", x + 20, y, Graphics.BASELINE|Graphics.LEFT);
				g.SetColor(30, 30, 30);
				g.DrawString(LF("10,+8,+1"), LT("<0>名", ary1_.elementCount), x + 20 + 24 - 12, y + 16, Graphics.BASELINE|Graphics.HCENTER);
				g.SetColor(74, 100, 200);
				g.DrawString(LF("10,+10,+1"), "調理力", 130, y, Graphics.BASELINE|Graphics.LEFT);
				g.SetColor(searchColor);
				// With no participants, "-" replaces both power numbers, because the computed
				// powers are not meaningful then.
				g.DrawString(LF("10,,+1"), ary1_.elementCount == 0 ? "-" : JString.ValueOf(cookPower), win[WNDRET_BOX_RIGHT] - 10 - 12, y, Graphics.BASELINE|Graphics.RIGHT);
				if (select_ == 0) {
					apdat_.resCom_.DrawSeb(g, win[WNDRET_BOX_RIGHT] - 5, y + 6, 6);
				}
				y += 16;
				g.SetColor(74, 100, 200);
				g.DrawString(LF("10,+10,+1"), "目利き", 130, y, Graphics.BASELINE|Graphics.LEFT);
				g.SetColor(30, 30, 30);
				g.DrawString(LF("10,,+1"), ary1_.elementCount == 0 ? "-" : JString.ValueOf(judgePower), win[WNDRET_BOX_RIGHT] - 10 - 12, y, Graphics.BASELINE|Graphics.RIGHT);

				y = GetBoxFooterY(win[WNDRET_BOX_BOTTOM]);
				g.SetColor(30, 30, 30);
				// コマンド
				int[] com = DrawCommand(g, "開発を開始する", 120, y, Graphics.BASELINE|Graphics.HCENTER, select_ == 1, 10, select_ == 1);
				GameView.AddTouch(g, 2, com[0], com[1], com[2], com[3], 0x00020001);
			} else if (type_ == TYPE_RECIPE_EDITOR_INGREDIENT || type_ == TYPE_INGREDIENT_LIST || type_ == TYPE_POWERUP_INGRLIST) {
				/*		新規開発	;		具材一覧		*/ 
				int selectIngrType = -1;
				// Only the editor variant reads `qselect_[0]`, where 0 picks the main topping kind
				// and 1 the other kind. The plain lists keep -1, which disables the type-specific
				// columns and the affinity row.
				if (type_ == TYPE_RECIPE_EDITOR_INGREDIENT) selectIngrType = qselect_[0];
				string message = string.Empty;
				if (type_ == TYPE_RECIPE_EDITOR_INGREDIENT) {
					message = (selectIngrType == 0 ? "寿司ネタの追加" : "トッピングの追加");
				} else if (type_ == TYPE_INGREDIENT_LIST) {
					message = "食材の一覧";
				} else if (type_ == TYPE_POWERUP_INGRLIST) {
					message = "食材の一覧";
				}
				int w = 218;
				int h = 170;
				int footerH = 21;
				// Choosing the second kind grows the window by 16 px and the footer by 18 px, to
				// make room for the extra affinity line drawn in the footer.
				if (type_ == TYPE_RECIPE_EDITOR_INGREDIENT && selectIngrType == 1) {
					h = h + 16;
					footerH = footerH + 18;
				}
				int[] win = DrawWindow(g, w, h, message, 8, 24, footerH, WNDFLAG_BOX, page_, pagesNum_);
				int l = win[WNDRET_BOX_LEFT] + 10;
				int y = GetBoxHeaderY(win[WNDRET_BOX_TOP]);
				
				// This branch reads its tab from `tabs_[tab_]`, not from `value1_` as the recipe
				// lists do. Here `value1_` names the ingredient offered for removal.
				int t = tabs_[tab_];
				int rv = 0;

				y = GetBoxHeaderY(win[WNDRET_BOX_TOP]);
				if (t == 3) {
					// When the rank column is omitted, `rv` moves the cook column 24 px right to
					// fill the gap.
					if (selectIngrType == 1) rv += 24;
					// 難易度
					g.SetColor(74, 100, 200);
					g.DrawString("調理", win[WNDRET_BOX_RIGHT] - 95 + rv, y, Graphics.BASELINE|Graphics.RIGHT);
					if (selectIngrType == 0) {
						g.DrawString("食材ﾗﾝｸ", win[WNDRET_BOX_RIGHT] - 50, y, Graphics.BASELINE|Graphics.RIGHT);
					}
					g.DrawString("開発費", win[WNDRET_BOX_RIGHT] - 10, y, Graphics.BASELINE|Graphics.RIGHT);
				} else if (t == 0) {
					g.SetColor(74, 100, 200);
					g.DrawString("名前", l + 20, y, Graphics.BASELINE|Graphics.LEFT);
					for (int i = 0; i < 4;i ++) { 
						apdat_.resCom_.DrawSeb(g, win[WNDRET_BOX_RIGHT] - 10 - 26 * (4 - i - 1) - 14, y - 3, 70, i);
					}
				} else if (t == 1) {
					g.SetColor(74, 100, 200);
					int rrx = l + 45;
					g.DrawString("Lv", rrx + 23, y, Graphics.BASELINE|Graphics.RIGHT);
					g.DrawString("調理", rrx + 56, y, Graphics.BASELINE|Graphics.RIGHT);
					g.DrawString(LF(",-10"), "食材ﾗﾝｸ", rrx + 100, y, Graphics.BASELINE|Graphics.RIGHT);
					g.DrawString(LF(",+5"), "旬季", win[WNDRET_BOX_RIGHT] - 15, y, Graphics.BASELINE|Graphics.RIGHT);
				}
				int r = win[WNDRET_BOX_RIGHT] - 10;
				if (t == 0) {
					// In tab 0, i takes the values 0 and 2, which draws shaded stripes behind the
					// first and third element columns to make them easier to read.
					for (int i = 0;i < 4;i += 2) {
						g.SetColor(236, 236, 255);
						g.FillRect(win[WNDRET_BOX_RIGHT] - 10 - (26 * (4 - i - 1) + (11 + 1)) - 5, win[WNDRET_BOX_TOP] + 4, 22, win[WNDRET_BOX_HEIGHT] - 8);
					}
				}
				y = win[WNDRET_BOX_TOP] + 9;
				// Six rows per page, so the absolute index is `page_`·6 + i.
				for (int i = 0;i < 6;i++) {
					int j = page_ * 6 + i;
					if (select_ == j) {
						int sx = select_ < list1_.Length ? l + 20 : l;// 空白のため
						if (! Jp()) sx = sx - 4;
						g.SetColor(AppData.COLOR_SELECT_BG);
						g.FillRect(sx - 1, y - 1, r - sx + 2, 14);
					} 
					GameView.AddTouch(g, 10, win[WNDRET_BOX_LEFT], y - 1 - 0, win[WNDRET_BOX_WIDTH], 14, 0x00020000 | j);
					if (j < list1_.Length) {
						// A `list1_` value of -1 is the remove entry, labelled with the ingredient
						// at `value1_`. Any other value indexes `ingredientData_`.
						if (list1_[j] == -1) {
							g.SetColor(select_ == j ? AppData.COLOR_SELECT_TEXT : AppData.COLOR_FONT_BLACK);
							g.DrawString(LF("10,,+1"), LT("[ <0>を外す ]", apdat_.ingredientData_[value1_].name_), l + (win[WNDRET_BOX_RIGHT] - 10 - l) / 2, y, Graphics.BASELINE|Graphics.HCENTER);
						} else {
							IngredientData ingredientData = apdat_.ingredientData_[list1_[j]];
							int searchColor = select_ == j ? AppData.COLOR_SELECT_TEXT : AppData.COLOR_FONT_BLACK;
							if (t == 3) {
								// 難易度
								apdat_.DrawIcon(g, l - (Jp() ? 0 : 2), y - 1, ingredientData, recipe_.cookType_, true, false);
								g.SetColor(searchColor);
								g.DrawString(LF("10,-4,+1"), ingredientData.name_, l + 20, y, Graphics.BASELINE|Graphics.LEFT);
								// The difficulty turns red when `list2_[0]` plus this ingredient's
								// difficulty exceeds `list2_[1]`. The cost turns red when
								// `list2_[2]` plus this cost exceeds the saved money.
								g.SetColor(list2_[0] + ingredientData.cookDifficulty_ > list2_[1] ? Graphics.GetColorOfRGB(255, 0, 0) : searchColor);
								g.DrawString(LF("10,,+1"), JString.ValueOf(ingredientData.cookDifficulty_), win[WNDRET_BOX_RIGHT] - 90 + rv, y, Graphics.BASELINE|Graphics.RIGHT);
								if (selectIngrType == 0) {
									apdat_.resCom_.DrawSebAnchor(g, win[WNDRET_BOX_RIGHT] - 64 + ( Jp() == false && ingredientData.judgeDifficulty_ == 5 ? 2 : 0), y + 11, 76, ingredientData.judgeDifficulty_, 68);
								}
								int cost = ingredientData.GetDevelopCost();
								g.SetColor(list2_[2] + cost > apdat_.save_.lngs[(int)SAVE_DATA_LONG.MONEY] ? Graphics.GetColorOfRGB(255, 0, 0) : searchColor);
								g.DrawString(LF("10,,+1"), YEN(cost), win[WNDRET_BOX_RIGHT] - 10, y, Graphics.BASELINE|Graphics.RIGHT);
							} else if (t == 0) {
								apdat_.DrawIcon(g, l - (Jp() ? 0 : 2), y - 1, ingredientData, ingredientData.mainViewCook_, true, false);
								g.SetColor(searchColor);
								g.DrawString(LF("10,-4,+1"), ingredientData.name_, l + 20, y, Graphics.BASELINE|Graphics.LEFT);
								for (int ec = 0;ec < 4;ec++) {
									// Type 0 ingredients show all four element values. Other types
									// show only the non-zero ones.
									if (ingredientData.type_ == 0 || ingredientData.elements_[ec] != 0) {
										g.DrawString(LF("10,,+1"), JString.ValueOf(ingredientData.elements_[ec]), win[WNDRET_BOX_RIGHT] - 10 - 26 * (4 - ec - 1), y, Graphics.BASELINE|Graphics.RIGHT);
									}		
								}									
							} else if (t == 1) {
								apdat_.DrawIcon(g, l - (Jp() ? 0 : 2), y - 1, ingredientData, ingredientData.mainViewCook_, true, false);
								g.SetColor(searchColor);
								// The name is clipped to 24 px (28 px outside Japanese) to leave
								// room for the level, difficulty, rank and season columns.
								g.ClipRect(l + 20 - (Jp() ? 0 : 4), y - 1, 24 + (Jp() ? 0 : 4), 14, true);
								g.DrawString(LF("10,-4,+1"), ingredientData.name_, l + 20, y, Graphics.BASELINE|Graphics.LEFT);
								g.ClearClip();
								int rrx = l + 45;
								// Levels below 30 are drawn as digits. At 30 or above a fixed
								// sprite replaces the number.
								if (ingredientData.level_ < 30) {
									apdat_.DrawNumImage(g, 64, ingredientData.level_, rrx + 30 - 6, y, 0, Graphics.RIGHT|Graphics.BOTTOM);
								} else {
									apdat_.resCom_.DrawSebAnchor(g, rrx + 30, y + 1, 17, 4);									
								}
								g.DrawString(LF("10,,+1"), JString.ValueOf(ingredientData.cookDifficulty_), rrx + 50, y, Graphics.BASELINE|Graphics.RIGHT);
								if (ingredientData.type_ == 0) {
									apdat_.resCom_.DrawSebAnchor(g, rrx + 69 + ( Jp() == false && ingredientData.judgeDifficulty_ == 5 ? 2 : 0), y + 11, 76, ingredientData.judgeDifficulty_, 68);
								}
								for (int k = 0;k < ingredientData.season_.Length;k++) {
									int id = k;
									if (! ingredientData.season_[k]) {
										id = id + 4;
									}
									apdat_.resCom_.DrawSeb(g, win[WNDRET_BOX_RIGHT] - 10 - 16 - 16 * (ingredientData.season_.Length - k - 1) + 1, y - 2, 101, id);
								}
							}
							// 季節
							if (ingredientData.CheckBestSeason()) {
								if (Jp()) {
									apdat_.resCom_.DrawSeb(g, win[WNDRET_BOX_RIGHT] - 5, y - 2, 91);
								} else {
									apdat_.resCom_.DrawSeb(g, win[WNDRET_BOX_RIGHT] - 5, y - 2, 91, (loopCounter_ / 10) % 2);
								}
							}
						}
					}
					if (select_ == j) {
						apdat_.resCom_.seb[7].Draw(g, l - 10, y + 6, apdat_.resCom_.img);
					}
					y += 16;
				}
				y = GetBoxFooterY(win[WNDRET_BOX_BOTTOM]);
				IngredientData targetIngrData = null;
				// `targetIngrData` stays null when the cursor is past the list or on the remove
				// entry, so the footer is left empty in those cases.
				if (select_ < list1_.Length && list1_[select_] != -1) {
					targetIngrData = apdat_.ingredientData_[list1_[select_]];
				}
				if (type_ == TYPE_RECIPE_EDITOR_INGREDIENT) {
					if (targetIngrData != null) {
						// 性質
						for (int ec = 0;ec < targetIngrData.elements_.Length;ec++) {
							// Each element icon gets an even share of the width up to right−40. An
							// `up` value of 1 or 2 puts one or two stacked arrows at +17, and 3 or
							// 4 puts them at +24; any other value draws none.
							int[] area = apdat_.GetEvenlyDivisionArea(win[WNDRET_BOX_LEFT], win[WNDRET_BOX_RIGHT] - 40, 2, ec, targetIngrData.elements_.Length);
							apdat_.resCom_.DrawSeb(g, area[0], y - 2, 70, ec);
							int up = targetIngrData.GetAdditionalElementRank(ec);
							if (up == 1) {
								apdat_.resCom_.DrawSeb(g, area[0] + 17, y + 1, 99, 11);								
							}
							if (up == 2) {
								apdat_.resCom_.DrawSeb(g, area[0] + 17, y + 1 - 4, 99, 11);								
								apdat_.resCom_.DrawSeb(g, area[0] + 17, y + 1 + 3, 99, 11);								
							}
							if (up == 3) {
								apdat_.resCom_.DrawSeb(g, area[0] + 24, y + 1, 99, 11);								
							}
							if (up == 4) {
								apdat_.resCom_.DrawSeb(g, area[0] + 24, y + 1 - 4, 99, 11);								
								apdat_.resCom_.DrawSeb(g, area[0] + 24, y + 1 + 3, 99, 11);								
							}
						}
						if (selectIngrType == 1) {
							y = y + 19;
							g.SetColor(74, 100, 200);
							g.DrawString(LF("10,-5,+1"), "相性 ", win[WNDRET_BOX_LEFT], y, Graphics.BASELINE|Graphics.LEFT);
							// Each partner in `qlist1_[0]` takes slot k of a fixed two-way split,
							// and entries of -1 are skipped without closing the gap.
							for (int k = 0;k < qlist1_[0].Length;k ++) {
								if (qlist1_[0][k] == -1) continue;
								IngredientData taioIngrData = apdat_.ingredientData_[qlist1_[0][k]];
								int[] area = apdat_.GetEvenlyDivisionArea(win[WNDRET_BOX_LEFT] + 21, win[WNDRET_BOX_RIGHT], 15, k, 2);
								g.SetColor(Graphics.GetColorOfRGB(230, 255, 255));
								g.FillRect(area[0] - 1, y - 1, area[1] - area[0] + 2, 14);
								g.SetColor(30, 30, 30);
								g.DrawString(LF("10,,+1"), taioIngrData.name_, area[0] + 24, y, Graphics.BASELINE|Graphics.HCENTER);
								g.SetColor(30, 30, 30);
								g.DrawString(LF("10,,+1"), "=", area[1] - 16, y, Graphics.BASELINE|Graphics.RIGHT);
								// If the pairing has not been found yet, a marker is shown instead
								// of a rank. Otherwise the rank's name is drawn red for ranks 0–1,
								// blue for ranks 3–4 and dark otherwise.
								if (! taioIngrData.toppingFind_[targetIngrData.id_]) {
									g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
									g.DrawString(LF("10,,+1"), "初", area[1] - 0, y, Graphics.BASELINE|Graphics.RIGHT);
								} else {
									int topRank = IngredientData.GetToppingRank(taioIngrData.topping_[targetIngrData.id_]);
									if (topRank == 0 || topRank == 1) {
										g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
									} else if (topRank == 3 || topRank == 4) {
										g.SetColor(Graphics.GetColorOfRGB(0, 0, 255));
									} else {
										g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
									}
									g.DrawString(LF("10,,+1"), IngredientData.TOPPINGRANK_NAME[topRank], area[1] - 0, y, Graphics.BASELINE|Graphics.RIGHT);
								}
							}
						}
					}				
				} else if (type_ == TYPE_INGREDIENT_LIST) {
					if (targetIngrData != null) {
						g.SetColor(74, 100, 200);
						g.DrawString("決定キーで詳細を見ます", 120, y, Graphics.TOP|Graphics.HCENTER);				
					}
				}  else if (type_ == TYPE_POWERUP_INGRLIST) {
					if (targetIngrData != null) {
						g.SetColor(74, 100, 200);
						g.DrawString("決定キーで詳細を見ます", 120, y, Graphics.TOP|Graphics.HCENTER);				
					}
				}
			} else if (type_ == TYPE_SHOP) {
				string message = "ツキジ鮮魚店";
				int h = 186;
				int[] win = DrawWindow(g, 218, h, message, 8, 24, 21, WNDFLAG_BOX);
				int l = win[WNDRET_BOX_LEFT] + 10;
				int y = GetBoxHeaderY(win[WNDRET_BOX_TOP]);
				// Five rows are visible, starting at `scrollValue_`. The loop also stops early at
				// the end of the list, and an empty list shows a notice instead.
				DrawScroll(g, win, ary1_.elementCount, 5, 0, 0x00020000);
				g.SetColor(Graphics.GetColorOfRGB(74, 100, 200));
				g.DrawString("価格", win[WNDRET_BOX_RIGHT] - 10, y, Graphics.BASELINE|Graphics.RIGHT);
				g.DrawString("在庫", win[WNDRET_BOX_RIGHT] - (80 - 9), y, Graphics.BASELINE|Graphics.RIGHT);
				g.DrawString("合計", l + 0, y, Graphics.BASELINE|Graphics.LEFT);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(LT("<0>種類", ary1_.elementCount), l + 40, y, Graphics.BASELINE|Graphics.RIGHT);
				y = win[WNDRET_BOX_TOP] + 7;
				for (int i = scrollValue_;i < scrollValue_ + 5;i++) {
					if (i >= ary1_.elementCount) break;
					// `ary1_` holds item ids boxed as `JInteger`, which index `itemData_`.
					int ni = ((JInteger)ary1_.elementData[i]).IntValue();
					ItemData item = apdat_.itemData_[ni];
					int searchColor = select_ == i ? AppData.COLOR_SELECT_TEXT : Graphics.GetColorOfRGB(30, 30, 30);
					
					if (select_ == i) {
						int sx = l + 20;
						g.SetColor(AppData.COLOR_SELECT_BG);
						g.FillRect(sx - 1, y - 1, win[WNDRET_BOX_RIGHT] - 10 - sx + 2, 14);
					} 
					int tx = l + 20;
					GameView.AddTouch(g, 11, tx - 1, y - 1, win[WNDRET_BOX_RIGHT] - 10 - tx + 2, 14, 0x00020000 | i, TouchOption.Create(16));
					g.SetColor(searchColor);
					g.DrawString(LF("10,,+1"), item.name_, l + 20, y, Graphics.BASELINE|Graphics.LEFT);
					g.SetColor(apdat_.CheckMoney(item.price_) ? searchColor : Graphics.GetColorOfRGB(255, 0, 0));
					g.DrawString(LF("10,,+1"), YEN(item.price_), win[WNDRET_BOX_RIGHT] - 10, y, Graphics.BASELINE|Graphics.RIGHT);
					// The price turns red when the player cannot afford it. A flagged new item
					// gets an extra mark left of its icon.
					apdat_.DrawIcon(g, l, y - 3, item.icon_);
					if (item.new_) {
						apdat_.resCom_.DrawSeb(g, l - 6, y - 2, 20);
					}
					// The remaining count is skipped when `saleNum_` is -1 and for functional
					// items.
					if (item.saleNum_ != -1) {
						if (! item.Check((int)ITEM_OPTION.FUNCTIONAL_ITEM)) {
							if (type_ == TYPE_SHOP) {
								apdat_.DrawNumImage(g, 99, item.saleNum_, win[WNDRET_BOX_RIGHT] - 80, y + 2, 0, Graphics.RIGHT|Graphics.BOTTOM);
							}
						}
					}
					if (select_ == i) {
						apdat_.resCom_.seb[7].Draw(g, l - 10, y + 6, apdat_.resCom_.img);
					}
					y += 16;
					// Every draw of a visible new item increments its counter in `list2_`, so
					// `list2_` must be sized for every item id shown here.
					if (item.new_) {
						list2_[item.id_]++;
					}
				}
				if (ary1_.elementCount == 0) {
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LF("10,,+1"), "在庫切れです", 120, y, Graphics.BASELINE|Graphics.HCENTER);
				}
				// The description area starts 37 px above the box bottom, under a ruled line.
				y = win[WNDRET_BOX_BOTTOM] - 21 - 16;
				g.SetColor(AppData.COLOR_RULED_LINE);
				g.DrawLine(win[WNDRET_BOX_LEFT] + 2, y, win[WNDRET_BOX_RIGHT] - 3, y, 1);
				y = y + 4;
				ItemData selectedItem = null;
				if (select_ < ary1_.elementCount) selectedItem = apdat_.itemData_[((JInteger)ary1_.elementData[select_]).IntValue()];
				if (selectedItem != null) {
					// Functional items and categories 1 and 3 get a taller description area (28
					// px) and no owned count. Everything else gets 12 px of description plus the
					// owned count.
					bool haveNo = selectedItem.Check((int)ITEM_OPTION.FUNCTIONAL_ITEM) || selectedItem.category_ == 1 || selectedItem.category_ == 3;
					h = 12;
					if (haveNo) h = h + 16;
					if (selectedItem.Check((int)ITEM_OPTION.TICKET)) {
						TextLayout.Draw(g, selectedItem.explain_, win[WNDRET_BOX_LEFT] + 10, y, win[WNDRET_BOX_RIGHT] - win[WNDRET_BOX_LEFT] - 20, h, Graphics.GetColorOfRGB(30, 30, 30), TextLayout.TOP|TextLayout.LEFT, 34);
					} else {
						TextLayout.Draw(g, selectedItem.explain_, win[WNDRET_BOX_LEFT] + 10, y, win[WNDRET_BOX_RIGHT] - win[WNDRET_BOX_LEFT] - 20, h, Graphics.GetColorOfRGB(30, 30, 30), TextLayout.TOP|TextLayout.LEFT, 34);
					}
					if (! haveNo) {
						g.SetColor(Graphics.GetColorOfRGB(74, 100, 200));
						g.DrawString("所有数", 130, y + 16, Graphics.BASELINE|Graphics.LEFT);
						int num = selectedItem.stock_;
						// For category 2 the owned count comes from the chip model whose index is
						// `purchaseScript_[0][1]`, not from `stock_`.
						if (selectedItem.category_ == 2)  {
							num = apdat_.chipModels_[selectedItem.purchaseScript_[0][1]].haveNum_;
						}
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString(LT("", (long)num), win[WNDRET_BOX_RIGHT] - 10, y + 16, Graphics.BASELINE|Graphics.RIGHT);
					}
				}
				
				l = win[WNDRET_BOX_LEFT] + 5;
				y = GetBoxFooterY(win[WNDRET_BOX_BOTTOM]);
				g.SetColor(Graphics.GetColorOfRGB(74, 100, 200));
				g.DrawString("決定キーで購入します", 120, y, Graphics.TOP|Graphics.HCENTER);
			} else if (type_ == TYPE_POWERUP_INGRSELECT || type_ == 27) {
				/*		性質UPの	;		ツキジ園芸店		*/ 
				string message = string.Empty;
				if (type_ == TYPE_POWERUP_INGRSELECT) {
					message = "食材の選択";
				}
				if (type_ == 27) {
					message = "食材";
				}
				// `page_` indexes `list1_`, so each page shows a single ingredient and there is
				// one page per list entry.
				int[] win = DrawWindow(g, 218, 166, message, 8, 24, 21, WNDFLAG_BOX, page_, list1_.Length);
				IngredientData ingredientData = apdat_.ingredientData_[list1_[page_]];
				int l = win[WNDRET_BOX_LEFT] + 10;
				int y = GetBoxHeaderY(win[WNDRET_BOX_TOP]);
				int izukkuX;int izukkuY;
				int taishou = 0;
				int leftX = l + 80;
				int belowY = win[WNDRET_BOX_BOTTOM] - 18;
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(LF("10,,+1"), ingredientData.name_, win[WNDRET_BOX_LEFT] + (leftX - win[WNDRET_BOX_LEFT]) / 2, y, Graphics.BASELINE|Graphics.HCENTER);
				// `tabs_[scrollValue_]` selects what the right column shows: element values for
				// tab 0, customer affinities for tab 1.
				int tab = tabs_[scrollValue_];
				if (ingredientData.type_ == 0 && tab == 0) {
					g.SetColor(Graphics.GetColorOfRGB(74, 100, 200));
					g.DrawString(LF("10,,+1"), "食材ランク", leftX + 3 + 22, y, Graphics.BASELINE|Graphics.LEFT);
					apdat_.resCom_.DrawSebAnchor(g, win[WNDRET_BOX_RIGHT] - 10 + ( Jp() ? 0 : 7) + ( Jp() == false && ingredientData.judgeDifficulty_ == 5 ? 2 : 0), y + 11, 76, ingredientData.judgeDifficulty_, 68);
				}
				if (tab == 1) {
					g.SetColor(Graphics.GetColorOfRGB(74, 100, 200));
					g.DrawString(LF("10,-5,+1"), "相性 ", leftX + 3, y, Graphics.BASELINE|Graphics.LEFT);
					// The affinity header splits the area right of the label into two columns,
					// blue on the left and red on the right.
					int[] area = apdat_.GetEvenlyDivisionArea(leftX + 3 + 29, win[WNDRET_BOX_RIGHT] - 10, 1, 0, 2);
					g.SetColor(Graphics.GetColorOfRGB(0, 0, 255));
					g.DrawString(LF("10,+2,+1"), "男性", area[0] + (area[1] - area[0]) / 2, y, Graphics.BASELINE|Graphics.HCENTER);
					area = apdat_.GetEvenlyDivisionArea(leftX + 3 + 29, win[WNDRET_BOX_RIGHT] - 10, 1, 1, 2);
					g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
					g.DrawString(LF("10,+4,+1"), "女性", area[0] + (area[1] - area[0]) / 2, y, Graphics.BASELINE|Graphics.HCENTER);
				}
				DrawScroll(g, win, tabs_.Length, 1, 0, 0x00020000);
				// Centres the dish frame in the area left of `leftX` and above `belowY`. The
				// sample dishes are then clipped to a 58×52 inner rectangle.
				izukkuX = win[WNDRET_BOX_LEFT] + (leftX - win[WNDRET_BOX_LEFT]) / 2 - 29 + 1;
				izukkuY = win[WNDRET_BOX_TOP] + (belowY - win[WNDRET_BOX_TOP]) / 2 - 21 + 1;
				apdat_.resCook_.DrawSeb(g, izukkuX, izukkuY, 0, 0);
				int px = izukkuX + 3;
				int py = izukkuY + 3;
				int pw = 58;
				int ph = 52;
				g.SetClip(px, py, pw, ph);
				// `activeCookCnt` counts the cook types this ingredient can be used in whose
				// `state_` is 1. It sizes both axes of the diagonal layout below.
				int activeCookCnt = 0;
				for (int i = 0; i < apdat_.cookTypeData_.Length; i++) {
					if (ingredientData.CheckUse(i) && apdat_.cookTypeData_[i].state_ == 1) {
						activeCookCnt++;
					}
				}
				int o = 0;
				// Cook types are walked from last to first. The horizontal slot is
				// `activeCookCnt`−o−1 and the vertical slot is o, so the dishes form a diagonal.
				// With three active types, the highest index lands at the top right and the lowest
				// at the bottom left.
				for (int i = apdat_.cookTypeData_.Length - 1;i >= 0;i --) {
					if (!ingredientData.CheckUse(i) || apdat_.cookTypeData_[i].state_ == 0) continue;
					int pxl = px + 10;
					int pyl = py + 0;
					int[] area = apdat_.GetEvenlyDivisionArea(pxl, pxl + pw - 20, 0, activeCookCnt - o - 1, activeCookCnt);
					int kx = area[0] + (area[1] - area[0]) / 2;
					area = apdat_.GetEvenlyDivisionArea(pyl + 15, pyl + ph - 20, 0, o, activeCookCnt);
					int ky = area[0] + (area[1] - area[0]) / 2;
					if (i == 2) kx += 2;
					// Only the array at index `type_` gets this ingredient's id, so `type_` must
					// be 0 or 1.
					int[][] contents = new int[][] { new int[0], new int[0] };
					contents[ingredientData.type_] = new int[] { ingredientData .id_};
					apdat_.DrawCooks(g, kx, ky, i, contents, true, -1, 0, true);
					o++;
				}
				g.ClearClip();
				y = win[WNDRET_BOX_TOP] + 9 + taishou;
				l = leftX + 3;
				if (tab == 0) {
					// 性質
					for (int i = 0; i < 4; i++) {
						apdat_.resCom_.DrawSeb(g, l, y - 2, 70, i);
						g.SetColor(Graphics.GetColorOfRGB(74, 100, 200));
						g.DrawString(Recipe.ELEMENTNAME[i], l + 22, y, Graphics.BASELINE|Graphics.LEFT);
						if (ingredientData.type_ == 0 || ingredientData.elements_[i] != 0) {
							g.SetColor(30, 30, 30);
							g.DrawString(JString.ValueOf(ingredientData.elements_[i]), win[WNDRET_BOX_RIGHT] - 10, y, Graphics.BASELINE|Graphics.RIGHT);
							g.SetColor(30, 30, 30);
							g.DrawString("+", win[WNDRET_BOX_RIGHT] - 30, y, Graphics.BASELINE|Graphics.LEFT);		
						}
						y = y + 19;
					}
					y = win[WNDRET_BOX_BOTTOM] - 18;
					// The usage box appears when any of cook types 0–2 applies. An icon is drawn
					// only for the types that apply and also have `state_` 1.
					if (ingredientData.CheckUse(0) || ingredientData.CheckUse(1) || ingredientData.CheckUse(2)) {
						g.SetColor(Graphics.GetColorOfRGB(74, 100, 200));
						g.DrawString(LF("10,+25,+1"), "使い道", l + 22 - 12, y, Graphics.BASELINE|Graphics.LEFT);
						g.SetColor(Graphics.GetColorOfRGB(220, 240, 255));
						g.FillRectPoint(win[WNDRET_BOX_RIGHT] - 10 - 24 - 12 - 1, y - 1, win[WNDRET_BOX_RIGHT] - 10 + 1, y + 12 + 1);
						if (ingredientData.CheckUse(0) && apdat_.cookTypeData_[0].state_ == 1) {
							apdat_.resCom_.DrawSebAnchor(g, win[WNDRET_BOX_RIGHT] - 10 - 24, y, 77, 0, Graphics.RIGHT);
						}
						if (ingredientData.CheckUse(1) && apdat_.cookTypeData_[1].state_ == 1) {
							apdat_.resCom_.DrawSebAnchor(g, win[WNDRET_BOX_RIGHT] - 10 - 24 + 24 / 2, y, 77, 1, Graphics.RIGHT);
						}
						if (ingredientData.CheckUse(2) && apdat_.cookTypeData_[2].state_ == 1) {
							apdat_.resCom_.DrawSebAnchor(g, win[WNDRET_BOX_RIGHT] - 10, y, 77, 2, Graphics.RIGHT);
						}
					}
				} else if (tab == 1) {
					// 性格
					for (int i = 0;i < Customer.VERTICAL_TABLE.Length;i++) {
						// Each `VERTICAL_TABLE` row is labelled from `t[0]`, and each of its
						// entries is used as an affinity index. Column 0 uses the male colour and
						// every other column the female colour.
						int[] t = Customer.VERTICAL_TABLE[i];
						int ageCode = t[0];
						g.SetColor(Graphics.GetColorOfRGB(74, 100, 200));
						g.DrawString(LF("9,-2,+2"), Customer.AGE_NAME[ageCode], l, y, Graphics.BASELINE|Graphics.LEFT);
						for (int j = 0;j < t.Length;j++) {
							int[] area = apdat_.GetEvenlyDivisionArea(l + 29, win[WNDRET_BOX_RIGHT] - 10, 1, j, t.Length);
							ageCode = t[j];
							if (j == 0) {
								g.SetColor(AppData.COLOR_AFFINITY_MALE);
							} else {
								g.SetColor(AppData.COLOR_AFFINITY_FEMALE);
							}
							g.FillRect(area[0], y - 3, area[1] - area[0], 18);
							int haijin = ingredientData.affinities_[ageCode];
							// `AFFINITY_NUM` gives the mark count and `AFFINITY_SEB` the sprite.
							// Marks are 9 px apart (7 px for four or more) and centred. For
							// example, with 3 marks at 9 px, vx is centre−9 and the marks fall at
							// −9, 0 and +9.
							int haijinInt = IngredientData.AFFINITY_NUM[haijin];
							int haijinSeb = IngredientData.AFFINITY_SEB[haijin];
							int ajw = 9;
							if (haijinInt >= 4) ajw = 7;
							int vx =  area[0] + (area[1] - area[0]) / 2 - ((haijinInt - 1) * ajw) / 2;

							for (int k = 0; k < haijinInt; k++) {
								apdat_.resCom_.DrawSebAnchor(g, vx + (k * ajw), y, haijinSeb, 11, Graphics.CENTER);
							}
						}
						y = y + 19;
					}
					y = win[WNDRET_BOX_BOTTOM] - 18;
					g.SetColor(Graphics.GetColorOfRGB(74, 100, 200));
					g.DrawString(LF("10,+32,+1"), "調理の手間", l, y, Graphics.BASELINE|Graphics.LEFT);
					g.SetColor(30, 30, 30);
					g.DrawString(LF("10,,+1"), JString.ValueOf(ingredientData.cookDifficulty_), win[WNDRET_BOX_RIGHT] - 10, y, Graphics.BASELINE|Graphics.RIGHT);
				}
				y = win[WNDRET_BOX_BOTTOM] - 18;
				g.SetColor(Graphics.GetColorOfRGB(74, 100, 200));
				// The two `ORG_TYPE` usages get their own label first. Otherwise the label depends
				// on `type_`, followed by a level badge that shows digits below level 30 and a
				// sprite at 30 or above.
				if (ingredientData.CheckUse((int)ORG_TYPE.MAIN1_ID)) {
					g.SetColor(30, 30, 30);
					g.DrawString(LF("10,+5,+1"), "ﾄﾞﾘﾝｸ", win[WNDRET_BOX_LEFT] + (leftX - win[WNDRET_BOX_LEFT]) / 2, y, Graphics.BASELINE|Graphics.HCENTER);
				} else if (ingredientData.CheckUse((int)ORG_TYPE.MAIN2_ID)) {
					g.SetColor(30, 30, 30);
					g.DrawString(LF("10,+5,+1"), "ｽｲｰﾂ", win[WNDRET_BOX_LEFT] + (leftX - win[WNDRET_BOX_LEFT]) / 2, y, Graphics.BASELINE|Graphics.HCENTER);
				} else {
					g.SetColor(30, 30, 30);
					if (ingredientData.type_ == 0) {
						g.DrawString(LF("10,+5,+1"), "寿司ﾈﾀ", win[WNDRET_BOX_LEFT] + (leftX - win[WNDRET_BOX_LEFT]) / 2 + 22 - 18, y, Graphics.BASELINE|Graphics.LEFT);
					} else {
						g.DrawString(LF("10,+5,+1"), "ﾄｯﾋﾟﾝｸﾞ", win[WNDRET_BOX_LEFT] + (leftX - win[WNDRET_BOX_LEFT]) / 2 + 22 - 18, y, Graphics.BASELINE|Graphics.LEFT);
					}
					apdat_.resCom_.DrawSeb(g, win[WNDRET_BOX_LEFT] + 6, y, 15);
					if (ingredientData.level_ < 30) {
						apdat_.DrawNumImage(g, 24, ingredientData.level_, win[WNDRET_BOX_LEFT] + 6 + 29, y, 0, Graphics.CENTER);
					} else {
						apdat_.resCom_.DrawSebAnchor(g, win[WNDRET_BOX_LEFT] + 6 + 29, y + 3, 17, Graphics.CENTER);
					}
				}
				// 旬リスト
				y = GetBoxFooterY(win[WNDRET_BOX_BOTTOM]);
				// On tab 0 of the power-up selection the footer is a command, greyed out when
				// `GetUseItemStock` returns 0. Every other case shows the four-season row.
				if (scrollValue_ == 0 && type_ == TYPE_POWERUP_INGRSELECT) {
					if (apdat_.GetUseItemStock() == 0) {
						g.SetColor(128, 128, 128);
					} else {
						g.SetColor(30, 30, 30);
					}
					int[] com = DrawCommand(g, "アイテムを使う", 120, y, Graphics.BASELINE|Graphics.HCENTER, true, 10, true);
					GameView.AddTouch(g, 2, com[0], com[1], com[2], com[3]);
				} else {
					y = y + 2;
					g.SetColor(Graphics.GetColorOfRGB(74, 100, 200));
					g.DrawString(LF("10,-7,+1"), "旬", win[WNDRET_BOX_LEFT] + 6, y, Graphics.BASELINE|Graphics.LEFT);
					// The season icons start at x 72 and sit 44 px apart. Out-of-season entries
					// use frame index + 4 and grey text.
					l = 60 + 1 + 9 + 2;
					for (int i = 0;i < 4;i++) {
						int spk = i;
						if (! ingredientData.season_[i]) {
							spk = spk + 4;
						}
						apdat_.resCom_.DrawSeb(g, l, y - 4, 101, spk);
						if (ingredientData.season_[i]) {
							g.SetColor(30, 30, 30);
						} else {
							g.SetColor(128, 128, 128);
						}
						g.DrawString(LF("10,+2,+1"), AppData.SEASONNAME[i + 0], l + 17, y, Graphics.BASELINE|Graphics.LEFT);	
						l = l + 44;
					}
					// This overload registers no rectangle, only touch id 2 with its option.
					GameView.AddTouch(2, TouchOption.Create(2));
				}
			} else {
				// Any `type_` not handled above is drawn by `_draw5`.
				_draw5(g);
			}
		}
	}
}
