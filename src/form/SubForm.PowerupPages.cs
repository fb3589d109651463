/*
 * Draws one of several sub-window pages, chosen by type_: proposals grouped by category, a
 * scrolling list of updated recipes, a paged customer list, an upkeep breakdown, the item list
 * used to power up an ingredient or a facility, and the animated result of a powerup. Each branch
 * calls DrawWindow first and lays out everything else from the returned rect array. It then
 * registers touch areas with GameView.AddTouch and reads selection and scroll state (select_,
 * scrollValue_, page_) together with lists prepared elsewhere in fields such as qlist1_, list1_
 * and ary1_. The powerup-result branch is driven by frame_ and also changes its own counters each
 * time it draws, so it must run exactly once per frame. Any other type is passed on to _draw7.
 */
using java.lang;
using bririlin.unity.graph;
using bririlin.unity.ui;
using bririlin.unity.surface;
using bririlin.unity.util;
using data;
using game;
using main;

namespace form
{
	public partial class SubForm : MyFormBase
	{
		/// <summary>
		/// Rendering is mostly read-only, but the proposal page bumps list2_ for new plans and the
		/// powerup-result page advances qlist1_, qlist2_, qary1_ and value1_. Calling this more
		/// than once per frame therefore speeds those effects up.
		/// </summary>
		private void _draw6(Graphics g)
		{
			if (this.type_ == TYPE_CONSULTING)
			{
				// qlist1_ holds one array of plan indices per page, so its length is the page
				// count; tabs_[page_] gives the category shown in the header.
				int[] rect = this.DrawWindow(g, 218, 186, "提案書", 8, 24, 21, MyFormBase.WNDFLAG_BOX, this.page_, this.qlist1_.Length);
				int left = rect[MyFormBase.WNDRET_BOX_LEFT] + 10;
				int y = GetBoxHeaderY(rect[MyFormBase.WNDRET_BOX_TOP]);
				// Four rows are visible at a time; the scroll range is the number of slots on the
				// current page, empty slots included.
				this.DrawScroll(g, rect, this.qlist1_[this.page_].Length, 4, 0, 131072);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(MyFormBase.LT("<0>に関する御提案", MyFormBase.LT(PlanData.CATEGORYNAMES[this.tabs_[this.page_]])), 120f, (float)y, 2);
				// The header text used the header y; this resets y to the first list row inside
				// the box.
				y = rect[MyFormBase.WNDRET_BOX_TOP] + 7 + 2;
				int[] plans = this.qlist1_[this.page_];
				// A slot of -1 is an empty entry. The placeholder message appears only when every
				// slot on the page is empty, yet the row loop below still runs over those slots.
				int count = 0;
				for (int i = 0; i < plans.Length; i++)
				{
					if (plans[i] != -1)
					{
						count++;
					}
				}
				if (count == 0)
				{
					g.SetColor(128, 128, 128);
					g.DrawString("提案はありません", 120f, (float)y, 2);
				}
				// Visible rows run from scrollValue_ through scrollValue_ + 3 and are also bounded
				// by plans.Length. An empty slot still uses its 19-pixel row and can still carry
				// the cursor.
				int row = this.scrollValue_;
				while (row < this.scrollValue_ + 4 && row < plans.Length)
				{
					int planIndex = plans[row];
					if (planIndex != -1)
					{
						PlanData plan = this.apdat_.planData_[planIndex];
						if (this.select_ == row)
						{
							g.SetColor(AppData.COLOR_SELECT_BG);
							g.FillRect((float)(left - 1), (float)(y - 1), (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 10 - left + 2), 14f);
						}
						// The touch code ORs 131072 with the row index, so the touched row can be
						// recovered from the low bits.
						surface.GameView.AddTouch(g, 11, left - 1, y - 1, rect[MyFormBase.WNDRET_BOX_RIGHT] - 10 - left + 2, 14, 131072 | row, TouchOption.Create(16));
						this.apdat_.DrawIcon(g, left, y - 3, plan.icon_);
						if (plan.new_)
						{
							this.apdat_.resCom_.DrawSeb(g, (float)(left - 6), (float)(y - 2), 20);
						}
						if (this.select_ == row)
						{
							g.SetColor(AppData.COLOR_SELECT_TEXT);
						}
						else
						{
							g.SetColor(30, 30, 30);
						}
						g.DrawString(MyFormBase.LF("10,,+1"), plan.name_, (float)(left + 20), (float)y, 17);
						// Plans in state 2 or 5 are treated as in progress. They show a percentage
						// and a progress bar instead of a cost. For example, developTime_ 30 of
						// developTimeMax_ 120 gives 30*100/120 = 25%, truncated by integer
						// division.
						if (plan.state_ == 2 || plan.state_ == 5)
						{
							g.SetColor(30, 30, 30);
							g.DrawString(MyFormBase.LF("10,,+1"), plan.developTime_ * 100 / plan.developTimeMax_ + "%", (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 10 - 26), (float)y, 4);
							// The bar spans from 24 pixels left of the column edge to the edge:
							// barX is right-10-24, so barWidth is 24. After the 1-pixel inset the
							// inner width is 22, and half progress fills 11 pixels.
							int barX = rect[MyFormBase.WNDRET_BOX_RIGHT] - 10 - 26 + 2;
							int barY = y + 2;
							int barWidth = rect[MyFormBase.WNDRET_BOX_RIGHT] - 10 - barX;
							int barHeight = 8;
							g.SetColor(Graphics.GetColorOfRGB(16, 48, 16));
							g.FillRect((float)barX, (float)barY, (float)barWidth, (float)barHeight);
							barX++;
							barY++;
							barHeight -= 2;
							barWidth -= 2;
							barWidth = plan.developTime_ * barWidth / plan.developTimeMax_;
							// Zero progress yields a zero-width fill, which is skipped so only the
							// dark frame shows.
							if (barWidth > 0)
							{
								g.SetColor(Graphics.GetColorOfRGB(100, 255, 100));
								g.FillRect((float)barX, (float)barY, (float)barWidth, (float)barHeight);
							}
						}
						else if (plan.type_ == 1)
						{
							// For type 1 plans, the cost column shows the range of GetLevelupData
							// over staff whose level_ is below save_.ints[53]. The value -1 means
							// no qualifying staff has been seen yet.
							int minLevel = -1;
							int maxLevel = -1;
							for (int j = 0; j < this.apdat_.staves_.elementCount; j++)
							{
								data.Character staff = (data.Character)this.apdat_.staves_.elementData[j];
								if (staff.level_ < this.apdat_.save_.ints[53])
								{
									int levelupData = staff.GetLevelupData();
									if (minLevel == -1 || levelupData < minLevel)
									{
										minLevel = levelupData;
									}
									if (maxLevel == -1 || maxLevel < levelupData)
									{
										maxLevel = levelupData;
									}
								}
							}
							// With no qualifying staff, the cost column stays blank.
							if (minLevel != -1)
							{
								// A single value is drawn right-aligned. Otherwise the layout is
								// "min, separator, max", and the min block is shifted left by the
								// width of max's digits (8 pixels each, plus 2) and another 16.
								// For max 150 that is 3*8+2 = 26, plus 16.
								if (minLevel == maxLevel)
								{
									this.apdat_.resCom_.DrawSebAnchor(g, (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 10 - 30), (float)(y + 12), 79, 68);
									// Number image 25 is used when the value is at most
									// save_.ints[45], and image 72 otherwise. The same rule is
									// applied to min, max and cost.
									this.apdat_.DrawNumImage(g, (maxLevel <= this.apdat_.save_.ints[45]) ? 25 : 72, (long)maxLevel, rect[MyFormBase.WNDRET_BOX_RIGHT] - 10, y, 0, 4);
								}
								else
								{
									this.apdat_.resCom_.DrawSebAnchor(g, (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 10 - (StringEx.Length(JString.ValueOf(maxLevel)) * 8 + 2) - 16 - 30), (float)(y + 12), 79, 68);
									this.apdat_.DrawNumImage(g, (minLevel <= this.apdat_.save_.ints[45]) ? 25 : 72, (long)minLevel, rect[MyFormBase.WNDRET_BOX_RIGHT] - 10 - (StringEx.Length(JString.ValueOf(maxLevel)) * 8 + 2) - 16, y, 0, 4);
									g.DrawString(MyFormBase.LF("10,,+1"), MyFormBase.Jp() ? "〜" : "-", (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 10 - (StringEx.Length(JString.ValueOf(maxLevel)) * 8 + 2)), (float)y, 4);
									this.apdat_.DrawNumImage(g, (maxLevel <= this.apdat_.save_.ints[45]) ? 25 : 72, (long)maxLevel, rect[MyFormBase.WNDRET_BOX_RIGHT] - 10, y, 0, 4);
								}
							}
						}
						else
						{
							// A cost of type 1 is money: it turns red when CheckMoney rejects it.
							// Any other cost type is drawn as a number image with the same 25/72
							// rule as the level range.
							int cost = plan.GetCost();
							if (plan.GetCostType() == 1)
							{
								if (!this.apdat_.CheckMoney(cost))
								{
									g.SetColor(255, 0, 0);
								}
								g.DrawString(MyFormBase.LF("10,,+1"), MyFormBase.YEN((long)cost), (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 10), (float)y, 4);
							}
							else
							{
								this.apdat_.resCom_.DrawSebAnchor(g, (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 10 - 30), (float)(y + 12), 79, 68);
								this.apdat_.DrawNumImage(g, (cost <= this.apdat_.save_.ints[45]) ? 25 : 72, (long)cost, rect[MyFormBase.WNDRET_BOX_RIGHT] - 10, y, 0, 4);
							}
						}
						// For new plans this counts, per plan id, how many times the row has been
						// drawn. The count grows once per frame while the row is visible.
						if (plan.new_)
						{
							this.list2_[plan.id_] = this.list2_[plan.id_] + 1;
						}
					}
					// The cursor is drawn for the selected row whether or not its slot holds a
					// plan.
					if (this.select_ == row)
					{
						this.apdat_.resCom_.seb[7].Draw(g, (float)(left - 10), (float)(y + 6), this.apdat_.resCom_.img, -1);
					}
					row++;
					y += 19;
				}
				// The ruled line sits 37 pixels above the box bottom and separates the list from
				// the explanation area.
				y = rect[MyFormBase.WNDRET_BOX_BOTTOM] - 21 - 16;
				g.SetColor(AppData.COLOR_RULED_LINE);
				g.DrawLine((float)(rect[MyFormBase.WNDRET_BOX_LEFT] + 2), (float)y, (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 3), (float)y, 1f);
				y += 4;
				// The explanation and the resident character appear only when the selection points
				// at a real plan on this page.
				if (this.select_ < plans.Length && plans[this.select_] != -1)
				{
					PlanData selectedPlan = this.apdat_.planData_[plans[this.select_]];
					string text = selectedPlan.explain_;
					// While a plan runs, its explanation is replaced by a status line. For type 1
					// the status names the first staff member in state 2, then the remaining time
					// is appended.
					if (selectedPlan.state_ == 2 || selectedPlan.state_ == 5)
					{
						text = string.Empty;
						if (selectedPlan.type_ == 1)
						{
							for (int k = 0; k < this.apdat_.staves_.elementCount; k++)
							{
								data.Character trainee = (data.Character)this.apdat_.staves_.elementData[k];
								if (trainee.state_ == 2)
								{
									text += MyFormBase.LT("<0>さんの修業中。\n", trainee.name_);
									break;
								}
							}
						}
						else
						{
							text += MyFormBase.LT("この提案は実行中です。\n");
						}
						// The remaining time is divided by 240, then split as hours = value / 60 %
						// 24 and months = value / 60 / 24. Example: value 3180 gives 3180/60 = 53,
						// so hours 5 and months 2, which selects the "months and hours" message.
						int remaining = (selectedPlan.developTimeMax_ - selectedPlan.developTime_) / 240;
						int hours = remaining / 60 % 24;
						int months = remaining / 60 / 24;
						if (months > 0)
						{
							if (hours == 0)
							{
								text += MyFormBase.LT("<0>ヶ月後に完了します。", (long)months);
							}
							else
							{
								text += MyFormBase.LT("完了まで約<0>ヶ月と<1>時間必要です。", months + "\t" + hours);
							}
						}
						else if (hours == 0)
						{
							text += MyFormBase.LT("完了まで約<0>分必要です。", (long)AppData.ClampMin(remaining, 1));
						}
						else
						{
							text += MyFormBase.LT("<0>時間後に完了します。", (long)hours);
						}
					}
					// The text wraps within the box width less a 30-pixel left margin kept free
					// for the resident character drawn next.
					TextLayout.Draw(g, text, (float)(rect[MyFormBase.WNDRET_BOX_LEFT] + 30), (float)y, (float)(rect[MyFormBase.WNDRET_BOX_WIDTH] - 5 - 30), 28f, Graphics.GetColorOfRGB(60, 100, 200), 4, 32);
					this.apdat_.DrawResident(g, rect[MyFormBase.WNDRET_BOX_LEFT] + 15, rect[MyFormBase.WNDRET_BOX_BOTTOM] - 3, 2, this.loopCounter_, this.apdat_.characters_[3].talk_);
				}
				y = GetBoxFooterY(rect[MyFormBase.WNDRET_BOX_BOTTOM]);
				// Running plans are counted across the whole planData_ table, not just this page.
				// Null entries are skipped.
				count = 0;
				for (int l = 0; l < this.apdat_.planData_.Length; l++)
				{
					if (this.apdat_.planData_[l] != null && (this.apdat_.planData_[l].state_ == 2 || this.apdat_.planData_[l].state_ == 5))
					{
						count++;
					}
				}
				// save_.ints[72] minus the running count gives the remaining slots. Zero or less
				// shows the limit message in place of any hint.
				count = this.apdat_.save_.ints[72] - count;
				g.SetColor(60, 100, 200);
				if (count <= 0)
				{
					g.DrawString("これ以上は実行出来ません", 120f, (float)y, 2);
				}
				else
				{
					g.SetColor(30, 30, 30);
					// When the limit is exactly 1, a key hint for the selected plan replaces the
					// count. Type 1 plans get the hint about choosing staff, and other plans get
					// the plain execute hint.
					if (this.apdat_.save_.ints[72] == 1)
					{
						if (this.select_ < plans.Length && plans[this.select_] != -1)
						{
							PlanData nextPlan = this.apdat_.planData_[plans[this.select_]];
							if (nextPlan.type_ == 1)
							{
								g.DrawString("決定キーで職人を選びます", 120f, (float)y, 2);
							}
							else
							{
								g.DrawString("決定キーで実行します", 120f, (float)y, 2);
							}
						}
					}
					else
					{
						// With a limit above 1, the remaining number of executions is shown
						// instead.
						g.DrawString2(MyFormBase.LT("[<0>回実行可能です]", (long)count), 120f, (float)y, 2);
					}
				}
			}
			else if (this.type_ == TYPE_RECIPE_UPDATE)
			{
				int[] rect = this.DrawWindow(g, 218, 186, "料理の更新", 8, 24, 21, MyFormBase.WNDFLAG_BOX);
				int y = GetBoxHeaderY(rect[MyFormBase.WNDRET_BOX_TOP]);
				// value1_ is passed as the scroll total against a 114-pixel viewport, so
				// scrollValue_ on this page is a pixel offset rather than a row index.
				this.DrawScroll(g, rect, this.value1_, 114, 0, 131072);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString2(MyFormBase.LT("料理が <co=30,30,30><0>個</co>更新されました", (long)this.ary1_.elementCount), 120f, (float)y, 2);
				// Entries start at the box top plus 5, shifted up by the pixel scroll, and are
				// clipped to the 114-pixel viewport set next.
				y = rect[MyFormBase.WNDRET_BOX_TOP] + 5 - this.scrollValue_;
				int clipTop = rect[MyFormBase.WNDRET_BOX_TOP] + 5;
				int clipBottom = clipTop + 114;
				g.SetClip(0f, (float)clipTop, 240f, (float)(clipBottom - clipTop));
				for (int i = 0; i < this.ary1_.elementCount; i++)
				{
					// Each entry is an object array: [0] is the Recipe, [1] is an int[] of quality
					// and price changes or null, and [2] is an int[] of affinity changes or null.
					// list1_[i] is the entry's height in pixels.
					object[] entry = (object[])this.ary1_.elementData[i];
					// Entries entirely outside the viewport are skipped, but y still advances by
					// their height so later entries keep their positions.
					if (clipBottom < y || y + this.list1_[i] < clipTop)
					{
						y += this.list1_[i];
					}
					else
					{
						Recipe recipe = (Recipe)entry[0];
						int[] diff = (int[])entry[1];
						int boxTop = y;
						// The card is 2 pixels shorter than its slot, which leaves a gap between
						// cards. Its inner content is then inset by 5 on every side.
						int boxBottom = y + this.list1_[i] - 2;
						int boxLeft = rect[MyFormBase.WNDRET_BOX_LEFT] + 5;
						int boxRight = rect[MyFormBase.WNDRET_BOX_RIGHT] - 5;
						this.apdat_.DrawFillArcRect(g, boxLeft, boxTop, boxRight - boxLeft, boxBottom - boxTop, 1, 255, 255, 255, 0, 0, 0);
						boxTop += 5;
						boxBottom -= 5;
						boxLeft += 5;
						boxRight -= 5;
						int rowY = boxTop;
						int headLeft = boxLeft;
						int headRight = boxRight;
						g.SetColor(Graphics.GetColorOfRGB(116, 182, 238));
						g.FillRect((float)(headLeft - 1), (float)(rowY - 1), (float)(headRight - headLeft + 2), 14f);
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						g.DrawString(MyFormBase.LF("10,,+1"), "No." + (i + 1), (float)(headLeft + 1), (float)rowY, 17);
						this.apdat_.resCom_.DrawSeb(g, (float)(headLeft + 37 + 1), (float)(rowY - 1), 50, 0);
						this.apdat_.resGame_.DrawSeb(g, (float)(headLeft + 37 + 1 + 8), (float)(rowY - 1 + 10), 9, recipe.plate_);
						this.apdat_.DrawMiniCooks(g, headLeft + 37 + 1, rowY - 1, recipe.cookType_, recipe.contents_, false);
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						g.DrawString(MyFormBase.LF("10,,+1"), recipe.name_, (float)(headLeft + 37 + 20), (float)rowY, 17);
						rowY += 16;
						int priceLabelX = 102;
						g.SetColor(60, 100, 200);
						g.DrawString(MyFormBase.LF("10,,+1"), "美味", (float)boxLeft, (float)rowY, 17);
						int valueX = priceLabelX - 5 - 12 - 4;
						// A changed value rolls up into place: its offset is 12 - frame_*2,
						// clamped at 0. At frame_ 3 it sits 6 pixels low and settles from frame_ 6
						// on.
						int scrollY;
						if (diff != null && diff[0] != 0)
						{
							// ClipRect limits the rolling number to its 14-pixel row; PopClip
							// restores the viewport clip afterwards.
							g.ClipRect(0f, (float)(rowY - 1), 240f, 14f, true);
							scrollY = rowY + AppData.ClampMin(12 - this.frame_ * 2, 0);
							this.apdat_.DrawNumImage(g, 76, (long)recipe.qualityRank_, valueX, scrollY, 0, 4);
							g.PopClip();
							// frame_ / 10 % 2 makes the change marker blink: visible for frames
							// 0-9, hidden for 10-19, and so on.
							if (this.frame_ / 10 % 2 == 0)
							{
								if (diff[0] > 0)
								{
									// Image 47 is used for an increase and image 48 for a
									// decrease; the decrease is drawn as its magnitude.
									this.apdat_.DrawNumImage(g, 47, ";", (long)diff[0], string.Empty, valueX + 2, rowY + 1, 1);
								}
								else if (diff[0] < 0)
								{
									this.apdat_.DrawNumImage(g, 48, ";", (long)(-diff[0]), string.Empty, valueX + 2, rowY + 1, 1);
								}
							}
						}
						else
						{
							this.apdat_.DrawNumImage(g, 76, (long)recipe.qualityRank_, valueX, rowY, 0, 4);
						}
						g.SetColor(60, 100, 200);
						g.DrawString(MyFormBase.LF("10,,+1"), "価格", (float)(priceLabelX + 5), (float)rowY, 17);
						valueX = boxRight - 28 - 4;
						g.SetColor(30, 30, 30);
						if (diff != null && diff[1] != 0)
						{
							g.ClipRect(0f, (float)(rowY - 1), 240f, 14f, true);
							scrollY = rowY + AppData.ClampMin(12 - this.frame_ * 2, 0);
							g.DrawString(MyFormBase.LF("10,,+1"), MyFormBase.YEN((long)recipe.GetPrice()), (float)valueX, (float)scrollY, 4);
							g.PopClip();
							int priceDiff = diff[1];
							// When sysSave_.ints[17] is 1, the shown price difference is divided
							// by 100 with integer division, so 250 displays as 2. The YEN price
							// itself is not scaled here.
							if (this.apdat_.sysSave_.ints[17] == 1)
							{
								priceDiff /= 100;
							}
							if (this.frame_ / 10 % 2 == 0)
							{
								if (diff[1] > 0)
								{
									g.SetColor(0, 0, 255);
									g.DrawString(MyFormBase.LF("10,,+1"), "+" + priceDiff, (float)(valueX + 4), (float)rowY, 17);
								}
								else if (diff[1] < 0)
								{
									g.SetColor(255, 0, 0);
									// A negative difference already carries its minus sign from
									// string concatenation, so only the positive branch adds "+".
									g.DrawString(MyFormBase.LF("10,,+1"), string.Empty + priceDiff, (float)(valueX + 4), (float)rowY, 17);
								}
							}
						}
						else
						{
							g.DrawString(MyFormBase.LF("10,,+1"), MyFormBase.YEN((long)recipe.GetPrice()), (float)valueX, (float)rowY, 4);
						}
						if (entry[2] != null)
						{
							rowY += 18;
							scrollY = rowY + AppData.ClampMin(12 - this.frame_ * 2, 0);
							g.ClipRect(0f, (float)(rowY - 1), 240f, 14f, true);
							// Only the sign of the summed affinity changes matters. A sum of zero
							// is reported as an increase.
							int affinitySum = AppData.Sum((int[])entry[2]);
							if (affinitySum < 0)
							{
								g.SetColor(255, 0, 0);
								g.DrawString(MyFormBase.LF("10,,+1"), "相性がダウンしました…", 120f, (float)scrollY, 2);
							}
							else
							{
								g.SetColor(0, 0, 255);
								g.DrawString(MyFormBase.LF("10,,+1"), "相性がアップしました!!", 120f, (float)scrollY, 2);
							}
							g.PopClip();
						}
						y += this.list1_[i];
					}
				}
				// The viewport clip is cleared before drawing the footer outside the list area.
				g.ClearClip();
				y = GetBoxFooterY(rect[MyFormBase.WNDRET_BOX_BOTTOM]);
				// The confirm button, with touch code 2, appears only in mode_ 1.
				if (this.mode_ == 1)
				{
					g.SetColor(30, 30, 30);
					int[] button = this.DrawCommand(g, "了解", 120, y, 2, true, 10, true);
					surface.GameView.AddTouch(g, 2, button[0], button[1], button[2], button[3]);
				}
			}
			else if (this.type_ == TYPE_CUSTOMER_LIST)
			{
				// Customers are shown four per page across pagesNum_ pages.
				int[] rect = this.DrawWindow(g, 218, 199, "客層の一覧", 8, 8, 21, MyFormBase.WNDFLAG_BOX, this.page_, this.pagesNum_);
				int x = rect[MyFormBase.WNDRET_BOX_LEFT] + 10;
				int y = GetBoxHeaderY(rect[MyFormBase.WNDRET_BOX_TOP]);
				int rowLeft = rect[MyFormBase.WNDRET_BOX_LEFT] + 2;
				int rowRight = rect[MyFormBase.WNDRET_BOX_RIGHT] - 3;
				y = rect[MyFormBase.WNDRET_BOX_TOP] + 7;
				for (int i = 0; i < 4; i++)
				{
					// The list index is page_*4 + i. The 38-pixel touch strip is registered for
					// all four slots, including slots past the end of list1_.
					int index = this.page_ * 4 + i;
					surface.GameView.AddTouch(g, 3, rowLeft, y - 6, rowRight - rowLeft, 38, 131072 | index);
					if (index < this.list1_.Length)
					{
						data.Character customer = this.apdat_.characters_[this.list1_[index]];
						// The walking animation frame comes from loopCounter_ / 5 * 3, wrapped by
						// the frame count of body image 4.
						this.apdat_.DrawHuman(g, x + 10, y + 26, 4, this.loopCounter_ / 5 * 3 % this.apdat_.resBody_.seb[4].GetMaxFrame(), customer.id_);
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString(MyFormBase.LF("10,,+1"), customer.name_, (float)(x + 30), (float)y, 17);
						g.DrawString(MyFormBase.LF("10,,+1"), MyFormBase.YEN((long)customer.money_), (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 10), (float)y, 4);
						y += 16;
						g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
						g.DrawString(MyFormBase.LF("10,,+1"), "ファン数", (float)(x + 30), (float)y, 17);
						int gaugeRight = rect[MyFormBase.WNDRET_BOX_RIGHT] - 10 - 24;
						// The fan gauge is scaled against a maximum of 100.
						this.apdat_.DrawRankingGauge(g, gaugeRight - 60, y, 60, customer.fan_, 100, 1);
						this.apdat_.DrawNumImage(g, 26, (long)customer.fan_, rect[MyFormBase.WNDRET_BOX_RIGHT] - 10, y + 1, 0, 4);
					}
					else
					{
						// Empty slots still advance by 16 here and 16 below, so filled and empty
						// rows have equal height.
						y += 16;
					}
					if (this.select_ == index)
					{
						this.apdat_.resCom_.seb[7].Draw(g, (float)(x - 10), (float)y, this.apdat_.resCom_.img, -1);
					}
					y += 16;
					// Separators go only between the four rows, three lines in all, each adding 6
					// pixels.
					if (i < 3)
					{
						g.SetColor(AppData.COLOR_RULED_LINE);
						g.DrawLine((float)rowLeft, (float)y, (float)rowRight, (float)y, 1f);
						y += 6;
					}
				}
				y = GetBoxFooterY(rect[MyFormBase.WNDRET_BOX_BOTTOM]);
				data.Character selected = null;
				// If the selection lies beyond the list, selected stays null and the footer shows
				// only its labels.
				if (this.select_ < this.list1_.Length)
				{
					selected = this.apdat_.characters_[this.list1_[this.select_]];
				}
				g.SetColor(60, 100, 200);
				if (MyFormBase.Jp())
				{
					g.DrawString(MyFormBase.LF("10,-6,+1"), "世代", (float)(rect[MyFormBase.WNDRET_BOX_LEFT] + 5), (float)y, 17);
				}
				g.SetColor(30, 30, 30);
				if (selected != null)
				{
					g.DrawString(MyFormBase.LF("10,-37,+1"), Customer.AGE_GENDER_NAME[selected.GetCustomerType()], (float)(rect[MyFormBase.WNDRET_BOX_LEFT] + 5 + 35), (float)y, 17);
				}
				g.SetColor(60, 100, 200);
				g.DrawString(MyFormBase.LF("9,-24,+2"), "期待 ", 120f, (float)y, 17);
				if (selected != null)
				{
					int expectRank = selected.GetExpectRank();
					// Five stars are drawn and the first expectRank use lit frame 1. For
					// expectRank 3, stars 0 to 2 are lit. Star 4 sits 18 pixels from the box's
					// right edge, each earlier star is 14 further left, and non-Japanese layouts
					// shift the stars 5 right.
					for (int star = 0; star < 5; star++)
					{
						int starX = rect[MyFormBase.WNDRET_BOX_RIGHT] - 5 - 13 - (5 - star - 1) * 14;
						if (!MyFormBase.Jp())
						{
							starX += 5;
						}
						int starFrame = 0;
						if (star < expectRank)
						{
							starFrame = 1;
						}
						this.apdat_.resCom_.DrawSeb(g, (float)starX, (float)(y - 1), 31, starFrame);
					}
				}
			}
			else if (this.type_ == TYPE_UPKEEP)
			{
				int flags = MyFormBase.WNDFLAG_BOX;
				int[] rect = this.DrawWindow(g, 218, 186, "維持費の詳細", 8, 24, 21, flags);
				int x = rect[MyFormBase.WNDRET_BOX_LEFT] + 10;
				int y = GetBoxHeaderY(rect[MyFormBase.WNDRET_BOX_TOP]);
				// Seven rows are visible and -1 is given in place of a touch code, so these rows
				// register no touch areas.
				this.DrawScroll(g, rect, this.ary1_.elementCount, 7, 0, -1);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("名前", (float)(rect[MyFormBase.WNDRET_BOX_LEFT] + 10), (float)y, 17);
				g.DrawString("建築", (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 80), (float)y, 4);
				g.DrawString("維持費", (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 10), (float)y, 4);
				y = rect[MyFormBase.WNDRET_BOX_TOP] + 7;
				for (int i = 0; i < 7; i++)
				{
					int index = this.scrollValue_ + i;
					if (index < this.ary1_.elementCount)
					{
						// entry[0] of 0 marks a building row: [1] indexes chipModels_, [2] fills
						// the middle column and [3] is the cost. Any other entry[0] marks a staff
						// row, where [1] indexes characters_ and only [3] is shown.
						int[] entry = (int[])this.ary1_.elementData[index];
						if (entry[0] == 0)
						{
							g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
							g.DrawString(MyFormBase.LF("10,,+1"), this.apdat_.chipModels_[entry[1]].name_, (float)x, (float)y, 17);
							g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
							g.DrawString(MyFormBase.LF("10,,+1"), JString.ValueOf(entry[2]), (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 86), (float)y, 4);
							g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
							g.DrawString(MyFormBase.LF("10,,+1"), MyFormBase.YEN((long)entry[3]), (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 10), (float)y, 4);
						}
						else
						{
							data.Character staff = this.apdat_.characters_[entry[1]];
							this.apdat_.DrawHuman(g, x + 8, y + 12, 1, 1, staff.id_);
							g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
							g.DrawString(MyFormBase.LF("10,,+1"), staff.name_, (float)(x + 20), (float)y, 17);
							g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
							g.DrawString(MyFormBase.LF("10,,+1"), MyFormBase.YEN((long)entry[3]), (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 10), (float)y, 4);
						}
						// y advances only for rows that exist, so rows past the end draw nothing
						// and leave no gap.
						y += 16;
					}
				}
				y = GetBoxFooterY(rect[MyFormBase.WNDRET_BOX_BOTTOM]);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("合計", (float)(rect[MyFormBase.WNDRET_BOX_LEFT] + 10), (float)y, 17);
				g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
				// The footer totals come from value1_ (middle column) and value2_ (cost), not from
				// summing the rows.
				g.DrawString(JString.ValueOf(this.value1_), (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 86), (float)y, 4);
				g.DrawString(MyFormBase.YEN((long)this.value2_), (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 10), (float)y, 4);
			}
			else if (this.type_ == TYPE_POWERUP_INGRITEM || this.type_ == TYPE_POWERUP_FACIITEM)
			{
				int[] rect = this.DrawWindow(g, 218, 186, "アイテムの一覧", 8, 24, 21, MyFormBase.WNDFLAG_BOX, this.page_, this.pagesNum_);
				int x = rect[MyFormBase.WNDRET_BOX_LEFT] + 10;
				int y = GetBoxHeaderY(rect[MyFormBase.WNDRET_BOX_TOP]);
				// Five item rows are visible.
				this.DrawScroll(g, rect, this.list1_.Length, 5, 0, 131072);
				y = GetBoxHeaderY(rect[MyFormBase.WNDRET_BOX_TOP]);
				g.SetColor(60, 100, 200);
				if (this.type_ == TYPE_POWERUP_INGRITEM)
				{
					g.DrawString(MyFormBase.LF("10,,+1"), MyFormBase.LT("<0> と", this.ingredient_.name_), (float)(rect[MyFormBase.WNDRET_BOX_LEFT] + 5), (float)y, 17);
				}
				else
				{
					g.DrawString(MyFormBase.LF("10,,+1"), MyFormBase.LT("<0> と", this.chipModel_.name_), (float)(rect[MyFormBase.WNDRET_BOX_LEFT] + 5), (float)y, 17);
				}
				g.DrawString(MyFormBase.LF("10,,+1"), "所有", (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 10), (float)y, 4);
				g.DrawString(MyFormBase.LF("10,,+1"), "効果", (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 56), (float)y, 4);
				int right = rect[MyFormBase.WNDRET_BOX_RIGHT] - 10;
				y = rect[MyFormBase.WNDRET_BOX_TOP] + 9;
				for (int i = 0; i < 5; i++)
				{
					int index = this.scrollValue_ + i;
					if (this.select_ == index)
					{
						// When select_ is within the list, the highlight and touch area start
						// after the icon at x + 20; otherwise they cover the full width.
						int highlightLeft = (this.select_ < this.list1_.Length) ? (x + 20) : x;
						g.SetColor(AppData.COLOR_SELECT_BG);
						g.FillRect((float)(highlightLeft - 1), (float)(y - 1), (float)(right - highlightLeft + 2), 14f);
					}
					int touchLeft = (this.select_ < this.list1_.Length) ? (x + 20) : x;
					surface.GameView.AddTouch(g, 11, touchLeft - 1, y - 1, right - touchLeft + 2, 14, 131072 | index, TouchOption.Create(16));
					if (index < this.list1_.Length)
					{
						ItemData item = this.apdat_.itemData_[this.list1_[index]];
						this.apdat_.DrawIcon(g, x, y - 3, item.icon_);
						// Zero stock turns the row grey, and this takes precedence over the
						// selection colour.
						if (item.stock_ == 0)
						{
							g.SetColor(128, 128, 128);
						}
						else if (this.select_ == index)
						{
							g.SetColor(AppData.COLOR_SELECT_TEXT);
						}
						else
						{
							g.SetColor(AppData.COLOR_FONT_BLACK);
						}
						g.DrawString(MyFormBase.LF("10,,+1"), item.name_, (float)(x + 20), (float)y, 17);
						g.DrawString(MyFormBase.LF("10,,+1"), MyFormBase.LT("<0>個", (long)item.stock_), (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 10), (float)y, 4);
						// The effect column shows "？" until the item has been used on this target
						// or flagged as found. Only then is a rank computed, from the ingredient
						// or from the facility together with its building, which may be null.
						string rankText = "？";
						int rank = -1;
						if (this.type_ == TYPE_POWERUP_INGRITEM)
						{
							if (this.ingredient_.itemUseNum_[item.id_] > 0 || this.ingredient_.itemUseFind_[item.id_])
							{
								rank = this.ingredient_.GetPowerupRank(item);
							}
						}
						else if (this.type_ == TYPE_POWERUP_FACIITEM && (this.chipModel_.itemUseNum_[item.id_] > 0 || this.chipModel_.itemUseFind_[item.id_]))
						{
							rank = this.GetPowerupRank((this.mapchip_ == null) ? null : this.mapchip_.GetBuilding(), this.chipModel_, item);
						}
						if (rank != -1)
						{
							// Rank 0 is always red. On the selected row other ranks keep the
							// selection text colour; elsewhere rank 1 is grey and higher ranks are
							// blue.
							if (rank == 0)
							{
								g.SetColor(255, 0, 0);
							}
							else if (this.select_ != index)
							{
								if (rank == 1)
								{
									g.SetColor(128, 128, 128);
								}
								else
								{
									g.SetColor(0, 0, 255);
								}
							}
							rankText = IngredientData.POWERUP_RANK_NAME[rank];
						}
						g.DrawString(MyFormBase.LF("10,,+1"), rankText, (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 56 - 12), (float)y, 2);
					}
					if (this.select_ == index)
					{
						this.apdat_.resCom_.seb[7].Draw(g, (float)(x - 10), (float)(y + 6), this.apdat_.resCom_.img, -1);
					}
					y += 16;
				}
				y = rect[MyFormBase.WNDRET_BOX_BOTTOM] - 21 - 16;
				g.SetColor(AppData.COLOR_RULED_LINE);
				g.DrawLine((float)(rect[MyFormBase.WNDRET_BOX_LEFT] + 2), (float)y, (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 3), (float)y, 1f);
				y += 4;
				ItemData selectedItem = null;
				if (this.select_ < this.list1_.Length)
				{
					selectedItem = this.apdat_.itemData_[this.list1_[this.select_]];
				}
				if (selectedItem != null)
				{
					TextLayout.Draw(MyFormBase.LF("10,,+1"), g, selectedItem.explain_, (float)(rect[MyFormBase.WNDRET_BOX_LEFT] + 10), (float)y, (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - rect[MyFormBase.WNDRET_BOX_LEFT] - 20), 12f, Graphics.GetColorOfRGB(30, 30, 30), 4, 34);
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(MyFormBase.LF("10,,+1"), "使用回数", (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 10 - 76), (float)(y + 16), 4);
					// The use count is read per item id from the current target, the ingredient or
					// the chip model.
					int useCount = 0;
					if (this.type_ == TYPE_POWERUP_INGRITEM)
					{
						useCount = this.ingredient_.itemUseNum_[selectedItem.id_];
					}
					else
					{
						useCount = this.chipModel_.itemUseNum_[selectedItem.id_];
					}
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(MyFormBase.LF("10,,+1"), MyFormBase.LT("", (long)useCount), (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 10), (float)(y + 16), 4);
				}
				y = GetBoxFooterY(rect[MyFormBase.WNDRET_BOX_BOTTOM]);
				g.SetColor(60, 100, 200);
				g.DrawString("決定キーで使用します", 120f, (float)y, 2);
			}
			else if (this.type_ == TYPE_POWERUP_INGREXEC || this.type_ == TYPE_POWERUP_FACIEXEC)
			{
				string title = (this.type_ == TYPE_POWERUP_INGREXEC) ? "食材の強化" : "施設の強化";
				int[] rect = this.DrawWindow(g, 218, 186, title, 8, 24, 21, MyFormBase.WNDFLAG_BOX);
				// Vertical offsets for the level badge hop. qlist2_[1][e] steps through them once
				// per draw, and -1 means no hop.
				int[] bounce = new int[]
				{
					6,
					8,
					9,
					10,
					10,
					9,
					8,
					6,
					3,
					0
				};
				Building building = null;
				if (this.type_ == TYPE_POWERUP_FACIEXEC && this.mapchip_ != null)
				{
					building = this.mapchip_.GetBuilding();
				}
				int y = GetBoxHeaderY(rect[MyFormBase.WNDRET_BOX_TOP]);
				g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
				if (this.type_ == TYPE_POWERUP_INGREXEC && this.recipe_ != null)
				{
					g.DrawString(MyFormBase.LF("10,,+1"), this.ingredient_.name_ + " + " + this.itemData_.name_, 120f, (float)y, 2);
				}
				else
				{
					g.DrawString(this.itemData_.name_, 120f, (float)y, 2);
				}
				y = rect[MyFormBase.WNDRET_BOX_TOP] + 17;
				int modelOffsetX = 0;
				if (this.chipModel_ != null)
				{
					// The model is centred by its footprint in the current rotation. For width 2
					// and height 1, widthNum is 1 and heightNum 0, so the offset is -30 +
					// (-1*30)/2 = -45.
					int rotate = (building != null) ? building.frame_ : this.chipModel_.frame_;
					int widthNum = this.chipModel_.GetWidthNum(rotate) - 1;
					int heightNum = this.chipModel_.GetHeightNum(rotate) - 1;
					modelOffsetX = -30 + (-widthNum + heightNum) * 30 / 2;
				}
				// ary1_ holds pairs of elements, a header int[] and its payload. More than one
				// pair means another result follows, which changes the end effect and the button
				// label.
				bool hasMore = this.ary1_.elementCount / 2 > 1;
				int[] header = (int[])this.ary1_.elementData[0];
				// header[0] selects the payload kind: 0 is per-element value changes, 1 an
				// affinity table and 2 a charm value. header[1] of 0 marks no effect, and
				// header[2] later picks the message tier.
				if (header[0] == 0)
				{
					int[][] values = (int[][])this.ary1_.elementData[1];
					bool noEffect = header[1] == 0;
					int offsetX = 0;
					int offsetY = 0;
					// With a recipe, the dish is centred in the left 100 pixels of the box instead
					// of the screen centre, so the gauges fit on the right.
					if (this.type_ == TYPE_POWERUP_INGREXEC && this.recipe_ != null)
					{
						int areaRight = rect[MyFormBase.WNDRET_BOX_LEFT] + 100;
						int areaCenter = rect[MyFormBase.WNDRET_BOX_LEFT] + (areaRight - rect[MyFormBase.WNDRET_BOX_LEFT]) / 2;
						offsetX = areaCenter - 120;
						offsetY = -2;
					}
					int drawY = y + 30;
					int drawX = 0;
					if (this.type_ == TYPE_POWERUP_INGREXEC)
					{
						this.apdat_.resCook_.DrawSeb(g, (float)(120 + offsetX), (float)(drawY + offsetY), 0, 1);
					}
					if (this.type_ == TYPE_POWERUP_INGREXEC)
					{
						if (this.recipe_ != null)
						{
							this.apdat_.DrawCooks(g, 120 + offsetX, drawY + offsetY, this.recipe_.cookType_, this.recipe_.contents_, true, Recipe.GetPlate(this.qlist1_[0][1]), 0, false);
						}
						else
						{
							this.apdat_.DrawCook(g, 120 + offsetX, drawY + offsetY, this.ingredient_.paints_[this.ingredient_.mainViewCook_][0], true);
						}
					}
					else
					{
						// The current bonus specs are saved and, before frame 49, replaced by
						// list5_ so the model shows its earlier look. They are restored right
						// after drawing; skipping the restore would leave the preview values in
						// the model.
						int bonusSpec = this.chipModel_.GetBonusSpec(2);
						int bonusSpec2 = this.chipModel_.GetBonusSpec(1);
						int bonusSpec3 = this.chipModel_.GetBonusSpec(0);
						if (this.frame_ < 49)
						{
							this.chipModel_.SetBonusSpec(2, this.list5_[0]);
							this.chipModel_.SetBonusSpec(1, this.list5_[1]);
							this.chipModel_.SetBonusSpec(0, this.list5_[2]);
						}
						this.apdat_.DrawChipModel(g, this.chipModel_, 120 + modelOffsetX, drawY, false, (building != null) ? building.frame_ : this.chipModel_.frame_, true, (data.Character)null, (Human)null, this.mapchip_, 0);
						this.chipModel_.SetBonusSpec(2, bonusSpec);
						this.chipModel_.SetBonusSpec(1, bonusSpec2);
						this.chipModel_.SetBonusSpec(0, bonusSpec3);
						// For chip type 3, after frame 49, the chair animation plays at half speed
						// while the new chair level exceeds value3_, until its frames run out.
						if (this.chipModel_.type_ == 3 && this.frame_ >= 49)
						{
							int chairLevel = 0;
							if (this.mapchip_ != null)
							{
								chairLevel = this.apdat_.GetChairLevel(this.mapchip_.GetBuilding());
							}
							else
							{
								chairLevel = this.apdat_.GetChairLevel(this.chipModel_);
							}
							int chairFrame = this.frame_ - 49;
							if (this.value3_ < chairLevel && chairFrame / 2 < this.apdat_.resGame_.seb[41].GetMaxFrame())
							{
								ResourceManager resource = this.chipModel_.GetResource();
								int rotate2 = (building != null) ? building.frame_ : this.chipModel_.frame_;
								short[] boundingRect = resource.seb[this.chipModel_.seb_ % 1000].GetBoundingRect(rotate2);
								int boundBottom = boundingRect[1] + boundingRect[3];
								// The chair is placed relative to the bottom of the model sprite's
								// bounding rect, plus the per-rotation chair offset.
								int chairY = drawY + (29 - boundBottom);
								int[] chairOffset = this.chipModel_.GetChairOffset(rotate2);
								this.apdat_.resGame_.DrawSeb(g, (float)(120 + modelOffsetX + chairOffset[0]), (float)(chairY - 4 + chairOffset[1]), 41, chairFrame / 2);
							}
						}
					}
					// The item icon drops in with easing over frames 0-39. Between 29 and 37 it is
					// hidden whenever (frame_ - 27) % 4 is 0, for example at frames 31 and 35,
					// which makes it flicker before impact.
					if (0 <= this.frame_ && this.frame_ <= 39)
					{
						if (this.frame_ < 29 || (this.frame_ - 29 + 2) % 4 != 0 || this.frame_ >= 38)
						{
							this.apdat_.DrawIcon(g, 112 + offsetX, y + Graph.Easing(-10, 40, 30, this.frame_, 50) - 8 + offsetY, this.itemData_.icon_);
						}
					}
					// From frame 76 the result effect plays and then holds its last frame. Image
					// 67 is used when there was no effect and nothing follows; image 68 is used
					// otherwise.
					if (76 <= this.frame_)
					{
						int effectFrame = this.frame_ - 76;
						if (noEffect && !hasMore)
						{
							this.apdat_.resCom_.DrawSeb(g, (float)(120 + offsetX), (float)(y + 40 - 4 + 12 + offsetY), 67, AppData.ClampMax(effectFrame, this.apdat_.resCom_.seb[67].GetMaxFrame() - 1));
						}
						else
						{
							this.apdat_.resCom_.DrawSeb(g, (float)(120 + offsetX), (float)(y + 40 + offsetY), 68, AppData.ClampMax(effectFrame, this.apdat_.resCom_.seb[68].GetMaxFrame() - 1));
						}
					}
					g.ClearClip();
					// elapsed is the timer for value displays, starting 43 frames into the
					// sequence; negative values mean the values are not animating yet.
					int elapsed = this.frame_ - 43;
					int valueX;
					int[] area;
					if (this.type_ == TYPE_POWERUP_INGREXEC && this.recipe_ != null)
					{
						// qlist1_ holds the quality and price ranks, per-element points and
						// per-element levels. values[e][0] is the point change still waiting to be
						// applied, and is counted down below.
						int[] ranks = this.qlist1_[0];
						int[] points = this.qlist1_[1];
						int[] levels = this.qlist1_[2];
						drawX = 120;
						drawY = y - 6 + offsetY;
						for (int e = 0; e < points.Length; e++)
						{
							this.apdat_.resCom_.DrawSeb(g, (float)(drawX - 2), (float)(drawY - 2), 54, e);
							int gaugeLeft = drawX + 16;
							int gaugeRight = rect[MyFormBase.WNDRET_BOX_RIGHT] - 50;
							this.apdat_.DrawRankingGauge(g, gaugeLeft, drawY + 1, gaugeRight - gaugeLeft, points[e], this.recipe_.GetRankUpPoint(e, levels[e]), 0);
							// Each delta blinks, visible when elapsed % 14 is at least 6, until
							// elapsed 40, and stays visible afterwards.
							if (elapsed >= 40 || elapsed % 14 >= 6)
							{
								if (values[e][0] != 0)
								{
									g.SetColor((values[e][0] < 0) ? Graphics.GetColorOfRGB(255, 0, 0) : Graphics.GetColorOfRGB(0, 0, 255));
									g.DrawString(((values[e][0] > 0) ? "+" : string.Empty) + values[e][0], (float)(gaugeRight + 2 + Graph.Easing(-2, 0, 2, elapsed - 6, 0)), (float)(drawY + 1), 17);
								}
							}
							// From elapsed 50 one point moves from the delta into the gauge per
							// draw. A delta whose values[e][1] / 10 is 0 moves only on even
							// elapsed values, at half speed.
							if (elapsed >= 50 && values[e][0] != 0 && (values[e][1] / 10 != 0 || elapsed % 2 == 0))
							{
								if (values[e][0] > 0)
								{
									values[e][0]--;
									points[e]++;
									// Reaching the rank-up threshold below level 30 resets points
									// and raises the level. It starts the badge hop, raises the
									// quality or price rank, counts an upward arrow and appends
									// the new rank to that rank's history for the rolling counter.
									if (levels[e] < 30 && points[e] >= this.recipe_.GetRankUpPoint(e, levels[e]))
									{
										points[e] = 0;
										levels[e]++;
										this.qlist2_[1][e] = 0;
										if (Recipe.IsQualityElement(e))
										{
											ranks[0]++;
											this.qlist2_[0][2]++;
											this.qary1_[0].AddElement(new JInteger(ranks[0]));
										}
										else
										{
											ranks[1]++;
											this.qlist2_[0][3]++;
											this.qary1_[1].AddElement(new JInteger(ranks[1]));
										}
									}
								}
								else
								{
									values[e][0]++;
									points[e]--;
									// Falling below zero points at level 1 or lower floors points
									// at 0. Otherwise the level drops, points become one below the
									// lower level's threshold, the hop is cancelled, and the rank
									// decrease is recorded as well.
									if (points[e] < 0)
									{
										if (levels[e] <= 1)
										{
											points[e] = 0;
										}
										else
										{
											levels[e]--;
											points[e] = this.recipe_.GetRankUpPoint(e, levels[e]) - 1;
											this.qlist2_[1][e] = -1;
											if (Recipe.IsQualityElement(e))
											{
												ranks[0]--;
												this.qlist2_[0][2]--;
												this.qary1_[0].AddElement(new JInteger(ranks[0]));
											}
											else
											{
												ranks[1]--;
												this.qlist2_[0][3]--;
												this.qary1_[1].AddElement(new JInteger(ranks[1]));
											}
										}
									}
								}
							}
							int badgeY = drawY + 6;
							if (this.qlist2_[1][e] != -1)
							{
								badgeY -= bounce[this.qlist2_[1][e]];
								if (++this.qlist2_[1][e] >= bounce.Length)
								{
									this.qlist2_[1][e] = -1;
								}
							}
							this.apdat_.resCom_.DrawSebAnchor(g, (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 10), (float)badgeY, 78, levels[e], 36);
							drawY += 20;
						}
						for (int k = 0; k < this.qary1_.Length; k++)
						{
							FastVector history = this.qary1_[k];
							// Two rolling counters are drawn, quality rank and then price, 18
							// pixels apart. qlist2_[0][k] is each counter's scroll offset into its
							// history list.
							drawY = rect[MyFormBase.WNDRET_BOX_BOTTOM] - 5 - 31 + k * 18;
							g.SetClip(0f, (float)drawY, 240f, 12f);
							int numX = 0;
							int scrollY = drawY - this.qlist2_[0][k];
							if (k == 0)
							{
								g.SetColor(60, 100, 200);
								g.DrawString("美味しさ", 105f, (float)drawY, 4);
								numX = 150;
								for (int l = 0; l < history.elementCount; l++)
								{
									this.apdat_.DrawNumImage(g, 76, (long)((JInteger)history.elementData[l]).IntValue(), numX, scrollY + l * 14, 0, 2);
								}
							}
							else
							{
								g.SetColor(60, 100, 200);
								g.DrawString("価格", (float)(93 + (MyFormBase.Jp() ? 0 : 12)), (float)drawY, 4);
								numX = 150;
								bool bestSeason = this.recipe_.CheckBestSeason();
								for (int l = 0; l < history.elementCount; l++)
								{
									this.apdat_.DrawMoney(g, numX, scrollY + l * 14, Recipe.GetPrice(((JInteger)history.elementData[l]).IntValue(), bestSeason), 2, bestSeason ? 39 : 80);
								}
							}
							g.ClearClip();
							// While more than one history entry remains, the offset grows by 2 per
							// draw. At 14 the oldest entry is removed and the offset resets, so a
							// history of [a, b, c] rolls a to b to c.
							if (this.qlist2_[0][k] < (history.elementCount - 1) * 14)
							{
								this.qlist2_[0][k] += 2;
								if (this.qlist2_[0][k] == 14)
								{
									this.qlist2_[0][k] = 0;
									history.RemoveElementAt(0);
								}
							}
							// qlist2_[0][2 + k] is the net rank change: positive draws the up
							// arrow 3 pixels higher, negative draws the down arrow.
							if (this.qlist2_[0][2 + k] != 0)
							{
								scrollY = drawY;
								if (this.qlist2_[0][2 + k] > 0)
								{
									scrollY -= 3;
								}
								this.apdat_.resCom_.DrawSeb(g, 180f, (float)scrollY, 34, (this.qlist2_[0][2 + k] > 0) ? 0 : 1);
							}
						}
						// value1_ becomes 1 when the animation is done. With no effect that is
						// after elapsed 7. Otherwise it happens once both histories are down to
						// one entry and the first four deltas are zero. The footer waits on this
						// flag when a recipe is present.
						if (this.value1_ == 0)
						{
							if (noEffect)
							{
								if (elapsed >= 7)
								{
									this.value1_ = 1;
								}
							}
							else
							{
								bool finished = true;
								if (this.qary1_[0].elementCount > 1 || this.qary1_[1].elementCount > 1)
								{
									finished = false;
								}
								for (int m = 0; m < 4; m++)
								{
									if (values[m][0] != 0)
									{
										finished = false;
									}
								}
								if (finished)
								{
									this.value1_ = 1;
								}
							}
						}
					}
					else
					{
						// Without a recipe, before-and-after values are listed. Ingredients use a
						// two-column grid, with column n % 2 and row n / 2.
						y = rect[MyFormBase.WNDRET_BOX_BOTTOM] - 5 - 32;
						for (int n = 0; n < values.Length; n++)
						{
							if (this.type_ == TYPE_POWERUP_INGREXEC)
							{
								area = this.apdat_.GetEvenlyDivisionArea(rect[MyFormBase.WNDRET_BOX_LEFT] + 30, rect[MyFormBase.WNDRET_BOX_RIGHT] - 10, 5, n % 2, 2);
								valueX = area[0] + 52;
								drawY = y + n / 2 * 18;
								g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
								g.DrawString(IngredientData.ELEMENTNAME[n], (float)area[0], (float)drawY, 17);
							}
							else
							{
								area = this.apdat_.GetEvenlyDivisionArea(rect[MyFormBase.WNDRET_BOX_LEFT] + 10, rect[MyFormBase.WNDRET_BOX_RIGHT] - 10, 0, 0, 1);
								area[0] = rect[MyFormBase.WNDRET_BOX_LEFT] + 50;
								valueX = rect[MyFormBase.WNDRET_BOX_RIGHT] - 50;
								area[1] = rect[MyFormBase.WNDRET_BOX_RIGHT] - 20;
								drawY = y + n * 18;
								// Facilities show the fee on row 0 and quality on row 1. When
								// specEnables_[2] is off, the fee row is skipped and quality moves
								// up 12 pixels to fill the space.
								if (n == 0 && !this.chipModel_.specEnables_[2])
								{
									continue;
								}
								if (n == 1 && !this.chipModel_.specEnables_[2])
								{
									drawY -= 12;
								}
								g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
								g.DrawString((n == 0) ? "料金" : "品質", (float)area[0], (float)drawY, 17);
							}
							string before = JString.ValueOf(values[n][0]);
							string after = JString.ValueOf(values[n][1]);
							if (this.type_ == TYPE_POWERUP_FACIEXEC)
							{
								if (n == 0)
								{
									// The facility fee is formatted as money. The quality value is
									// padded with an ideographic space.
									before = MyFormBase.YEN((long)values[n][0]);
									after = MyFormBase.YEN((long)values[n][1]);
								}
								else
								{
									before += "\u3000";
									after += "\u3000";
								}
							}
							if (0 <= elapsed && values[n][0] != values[n][1])
							{
								// The change is computed as a double, so with sysSave_.ints[17]
								// equal to 1 a fee change of 250 shows as 2.5. "+" is prefixed
								// when the value did not decrease.
								double change = (double)(values[n][1] - values[n][0]);
								if (n == 0 && this.apdat_.sysSave_.ints[17] == 1)
								{
									change /= 100.0;
								}
								string changeText = change.ToString();
								if (values[n][1] >= values[n][0])
								{
									changeText = "+" + changeText;
								}
								// Before elapsed 40 the old value stays put while the change
								// blinks. From 40 the old value and the change scroll up and the
								// new value rises from 14 pixels below, settling at elapsed 54.
								if (elapsed < 40 && elapsed % 14 >= 6)
								{
									g.SetColor((values[n][1] < values[n][0]) ? Graphics.GetColorOfRGB(255, 0, 0) : Graphics.GetColorOfRGB(0, 0, 255));
									g.DrawString(changeText, (float)(area[1] - 18), (float)drawY, 17);
								}
								if (elapsed < 40)
								{
									g.SetColor(30, 30, 30);
									g.DrawString(before, (float)valueX, (float)drawY, 4);
								}
								else
								{
									int scroll = elapsed - 40;
									g.SetClip(0f, (float)drawY, 240f, 12f);
									g.SetColor(30, 30, 30);
									g.DrawString(before, (float)valueX, (float)(drawY - scroll), 4);
									g.SetColor((values[n][1] < values[n][0]) ? Graphics.GetColorOfRGB(255, 0, 0) : Graphics.GetColorOfRGB(0, 0, 255));
									g.DrawString(changeText, (float)(area[1] - 18), (float)(drawY - scroll), 17);
									g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
									g.DrawString(after, (float)valueX, (float)(drawY + AppData.ClampMin(14 - scroll, 0)), 4);
									g.ClearClip();
								}
							}
							else
							{
								g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
								g.DrawString(before, (float)valueX, (float)drawY, 4);
							}
						}
					}
					y = GetBoxFooterY(rect[MyFormBase.WNDRET_BOX_BOTTOM]);
					if (noEffect)
					{
						if (!hasMore)
						{
							// A no-effect result shows its message and the animated cursor only
							// when nothing follows, after elapsed 7 without a recipe, or once
							// value1_ is 1 with one.
							if ((this.recipe_ == null && elapsed >= 7) || (this.recipe_ != null && this.value1_ == 1))
							{
								g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
								g.DrawString("効果がありませんでした…", 120f, (float)y, 2);
								this.apdat_.resCom_.seb[27].Frame();
								this.apdat_.resCom_.seb[27].Draw(g, (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 5), (float)(rect[MyFormBase.WNDRET_BOTTOM] - 5), this.apdat_.resCom_.img, -1);
							}
						}
					}
					else if ((this.recipe_ == null && elapsed >= 54) || (this.recipe_ != null && this.value1_ == 1))
					{
						string message = string.Empty;
						if (this.type_ == TYPE_POWERUP_INGREXEC && this.recipe_ != null)
						{
							for (int i = 0; i < values.Length; i++)
							{
								if (values[i][1] != 0)
								{
									if (StringEx.Length(message) > 0)
									{
										message += MyFormBase.LT("と");
									}
									message += MyFormBase.LT(Recipe.ELEMENTNAME[i]);
								}
							}
						}
						else
						{
							for (int i = 0; i < values.Length; i++)
							{
								if (values[i][0] != values[i][1])
								{
									if (StringEx.Length(message) > 0)
									{
										message += MyFormBase.LT("と");
									}
									if (this.type_ == TYPE_POWERUP_INGREXEC)
									{
										message += MyFormBase.LT(Recipe.ELEMENTNAME[i]);
									}
									else
									{
										message += MyFormBase.LT((i == 0) ? "料金" : "品質");
									}
								}
							}
						}
						// header[2] picks the suffix: 0 or less means a decrease, 1-4 a small
						// rise, 5-8 a rise and 9 or more a large rise. For example, 6 selects the
						// middle rise message.
						if (header[2] <= 0)
						{
							message += MyFormBase.LT("がダウン…");
						}
						else if (header[2] <= 4)
						{
							message += MyFormBase.LT("が少しアップしました");
						}
						else if (header[2] <= 8)
						{
							message += MyFormBase.LT("がアップしました!!");
						}
						else
						{
							message += MyFormBase.LT("が大幅にアップしました!!");
						}
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						TextLayout.Draw(g, message, (float)(rect[MyFormBase.WNDRET_LEFT] + 5), (float)y, (float)(rect[MyFormBase.WNDRET_WIDTH] - 10), 12f, g.GetColor(), 0, 2);
						// The cursor animation frame runs from elapsed - 54, starting when the
						// message first appears without a recipe.
						this.apdat_.resCom_.DrawSeb(g, (float)(rect[MyFormBase.WNDRET_BOX_RIGHT] - 5), (float)(rect[MyFormBase.WNDRET_BOTTOM] - 5), 27, elapsed - 54);
					}
					// Touch code 2 is registered without a rectangle on every draw of this kind.
					surface.GameView.AddTouch(2);
				}
				else
				{
					if (header[0] == 2)
					{
						int[] charm = (int[])this.ary1_.elementData[1];
						int modelY = y + 30;
						this.apdat_.DrawChipModel(g, this.chipModel_, 120 + modelOffsetX, modelY, false, (building != null) ? building.frame_ : this.chipModel_.frame_, true, (data.Character)null, (Human)null, this.mapchip_, 0);
						int labelX = 84;
						int valueRight = 156;
						y = rect[MyFormBase.WNDRET_BOX_BOTTOM] - 5 - 20;
						g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
						g.DrawString("魅力", (float)labelX, (float)y, 17);
						// The charm difference blinks until frame 40. The numbers then roll over
						// 14 pixels, old value out and new value in.
						int charmDiff = charm[1] - charm[0];
						if (this.frame_ < 40 && this.frame_ % 14 >= 6)
						{
							string diffText = JString.ValueOf(charmDiff);
							if (charmDiff >= 0)
							{
								diffText = "+" + diffText;
							}
							g.SetColor((charmDiff < 0) ? Graphics.GetColorOfRGB(255, 0, 0) : Graphics.GetColorOfRGB(0, 0, 255));
							g.DrawString(diffText, (float)(valueRight + 10), (float)y, 17);
						}
						int scroll = AppData.ClampMin(this.frame_ - 40, 0);
						g.SetClip(0f, (float)y, 240f, 12f);
						this.apdat_.DrawNumImage(g, 42, (long)charm[0], valueRight, y - AppData.ClampMax(scroll, 14), 0, 4);
						this.apdat_.DrawNumImage(g, 42, (long)charm[1], valueRight, y + 14 - AppData.ClampMax(scroll, 14), 0, 4);
						g.ClearClip();
					}
					else if (header[0] == 1)
					{
						// affinity[type] holds the before and after levels for each customer type.
						// Customer.VERTICAL_TABLE gives one row per age, with one column per
						// gender.
						int[][] affinity = (int[][])this.ary1_.elementData[1];
						int areaRight = rect[MyFormBase.WNDRET_BOX_LEFT] + 90;
						int cookX = rect[MyFormBase.WNDRET_BOX_LEFT] + (areaRight - rect[MyFormBase.WNDRET_BOX_LEFT]) / 2;
						int cookY = y + 56;
						this.apdat_.resCook_.DrawSeb(g, (float)cookX, (float)cookY, 0, 1);
						if (this.recipe_ != null)
						{
							this.apdat_.DrawCooks(g, cookX, cookY, this.recipe_.cookType_, this.recipe_.contents_, true, this.recipe_.plate_, 0, false);
						}
						else
						{
							this.apdat_.DrawCook(g, cookX, cookY, this.ingredient_.paints_[this.ingredient_.mainViewCook_][0], true);
						}
						cookY = y + 19;
						cookX = areaRight + 5;
						int bandY = cookY;
						// Coloured bands are drawn in a first pass over all rows so the labels and
						// icons of the second pass land on top of them.
						for (int row = 0; row < Customer.VERTICAL_TABLE.Length; row++)
						{
							int[] ages = Customer.VERTICAL_TABLE[row];
							for (int col = 0; col < ages.Length; col++)
							{
								int[] cell = this.apdat_.GetEvenlyDivisionArea(cookX + 29, rect[MyFormBase.WNDRET_BOX_RIGHT] - 10, 1, col, ages.Length);
								g.SetColor((col == 0) ? AppData.COLOR_AFFINITY_MALE : AppData.COLOR_AFFINITY_FEMALE);
								g.FillRect((float)cell[0], (float)(bandY - 3), (float)(cell[1] - cell[0]), 18f);
							}
							bandY += 19;
						}
						for (int row = 0; row < Customer.VERTICAL_TABLE.Length; row++)
						{
							int[] ages = Customer.VERTICAL_TABLE[row];
							int customerType = ages[0];
							g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
							g.DrawString(MyFormBase.LF("9,-4,+2"), Customer.AGE_NAME[customerType], (float)cookX, (float)cookY, 17);
							for (int col = 0; col < ages.Length; col++)
							{
								int[] cell = this.apdat_.GetEvenlyDivisionArea(cookX + 29, rect[MyFormBase.WNDRET_BOX_RIGHT] - 10, 1, col, ages.Length);
								customerType = ages[col];
								int cellWidth = cell[1] - cell[0];
								if (row == 0)
								{
									if (col == 0)
									{
										g.SetColor(0, 0, 255);
										g.DrawString(MyFormBase.LF("9,,+2"), "男性", (float)(cell[0] + cellWidth / 2), (float)(cookY - 19), 2);
									}
									else
									{
										g.SetColor(255, 0, 0);
										g.DrawString(MyFormBase.LF(",+2"), "女性", (float)(cell[0] + cellWidth / 2), (float)(cookY - 19), 2);
									}
								}
								// While blinking, |diff| marks are drawn 12 pixels apart, centred
								// on the cell. A diff of -2 draws two image-48 marks 6 pixels
								// either side of the centre.
								int affinityDiff = affinity[customerType][1] - affinity[customerType][0];
								if (this.frame_ < 40 && this.frame_ % 14 >= 6 && affinityDiff != 0)
								{
									int markSeb = (affinityDiff < 0) ? 48 : 47;
									int markCount = JMath.Abs(affinityDiff);
									int markX = cell[0] + (cell[1] - cell[0]) / 2 - (markCount - 1) * 6;
									for (int mark = 0; mark < markCount; mark++)
									{
										this.apdat_.resCom_.DrawSebAnchor(g, (float)(markX + mark * 12), (float)cookY, markSeb, 11, 2);
									}
								}
								int scroll = AppData.ClampMin(this.frame_ - 40, 0);
								g.SetClip(0f, (float)cookY, 240f, 12f);
								if (scroll >= 0)
								{
									int level = affinity[customerType][1];
									// Level 2 draws no icons. Other levels draw
									// AFFINITY_NUM[level] icons, 8 pixels apart, rising into the
									// clipped row after frame 40.
									if (level != 2)
									{
										int iconCount = IngredientData.AFFINITY_NUM[level];
										int iconSeb = IngredientData.AFFINITY_SEB[level];
										int iconX = cell[0] + (cell[1] - cell[0]) / 2 - 3 - (iconCount - 1) * 4;
										for (int icon = 0; icon < iconCount; icon++)
										{
											this.apdat_.resCom_.DrawSeb(g, (float)(iconX + icon * 8), (float)(cookY + 14 - AppData.ClampMax(scroll, 14)), iconSeb, 11);
										}
									}
								}
								g.ClearClip();
							}
							cookY += 19;
						}
					}
					y = GetBoxFooterY(rect[MyFormBase.WNDRET_BOX_BOTTOM]);
					// For charm and affinity results a button appears from frame 54. It reads "了解"
					// when ary1_ holds a single pair and "さらに!!" when more results follow.
					if (this.frame_ >= 54 && header[0] != 0)
					{
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						int[] button = null;
						if (this.ary1_.elementCount <= 2)
						{
							button = this.DrawCommand(g, "了解", 120, y, 2, true, 10, true);
						}
						else
						{
							button = this.DrawCommand(g, "さらに!!", 120, y, 2, true, 10, true);
						}
						surface.GameView.AddTouch(g, 2, button[0], button[1], button[2], button[3]);
					}
				}
			}
			else
			{
				// Any type not handled above is drawn by _draw7.
				this._draw7(g);
			}
		}
	}
}
