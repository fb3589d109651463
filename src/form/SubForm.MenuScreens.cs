/*
 * Draws one SubForm according to its type_: message boxes with buttons, the main menu with status
 * banners and a bottom status bar, the plain submenus, a conversation window, an animated event
 * page, the settings screen, the manual, a headline page, a clear-point breakdown, the build
 * palette, the craftsman list and the single-craftsman detail pages; any other type is passed to
 * _draw2. Before that it may draw the form just below it in the form manager's stack as a
 * backdrop, and it returns early when the form is hidden, waiting or covered by a form that is not
 * a menu. Each branch reads shared state such as select_, page_, scrollValue_, frame_ and
 * loopCounter_ and registers touch regions with surface.GameView.AddTouch as it draws. Some
 * branches also change state while drawing (frame_, frame2_, eventAnim_, list2_), so the number of
 * draw calls sets their animation and counters.
 */
using System;
using System.IO;

using bririlin.unity.ui;
using bririlin.unity.form;
using bririlin.unity.surface;
using bririlin.unity.graph;
using bririlin.unity.util;

using game;
using data;

using main;

namespace form
{
	public partial class SubForm : MyFormBase
	{
		/// <summary>
		/// Called once per draw pass; the order of steps matters: backdrop first, then visibility
		/// checks, then the type-specific drawing, so that touch regions are only registered for
		/// what was actually shown.
		/// </summary>
		private void _draw(Graphics g)
		{
			// While this form is waiting and waitArg_ is 1, the form directly beneath it in the
			// stack is drawn first as a background; any exception thrown during that backdrop draw
			// is caught and ignored so this form's own drawing still runs.
			try 
			{
				if ((wait_ > 0) && (waitArg_ == 1))
				{
					int _idx = formMan_.GetFormIndex(this);
					if (_idx > 0)
					{
						FormBase bottomForm = formMan_.GetForm(_idx - 1);
						SubForm sub = null;
						// Forms whose id is 4 are cast to SubForm; only those get their waitArg_
						// changed around the nested Draw call.
						if (bottomForm.GetId() == 4)
						{
							sub = (SubForm) bottomForm;
						}

						if (sub != null)
						{
							// With waitArg_ set to 1, the lower SubForm skips the top-form
							// visibility filter below and, if it is itself waiting, draws its own
							// lower form, so a chain of waiting forms is painted bottom-up; it is
							// set back to 0 afterwards.
							sub.waitArg_ = 1;
						}

						bottomForm.Draw(g);
						if (sub != null)
						{
							sub.waitArg_ = 0;
						}
					}
				}
			}
			catch (System.Exception)
			{
			}

			// A form hidden until it becomes active, or still waiting, shows nothing of its own;
			// only the backdrop above may have been drawn.
			if (untilActiveHide_ || (wait_ > 0))
			{
				return ;
			}

			// Visibility filter for a non-menu form that is not on top: it is drawn only if the
			// top form is a SubForm that is a menu or has the same type_, and every form between
			// this one and the top is also a menu SubForm.
			if ((waitArg_ == 0) && ((!IsMenu() && !apdat_.IsTopForm(this))))
			{
				FormBase topForm = formMan_.GetTopForm();
				if (topForm.GetId() != 4)
				{
					return ;
				}
				SubForm _sub = (SubForm) topForm;
				if (!_sub.IsMenu() && (_sub.type_ != type_))
				{
					return ;
				}
				// The scan starts just below the top form (count minus 2) and walks down until it
				// reaches this form; the first non-menu form in between stops the draw.
				for (int _idx = formMan_.GetFormsNum() - 2; _idx >= 0; _idx--)
				{
					topForm = formMan_.GetForm(_idx);
					if (topForm == this)
					{
						break;
					}

					if ((topForm.GetId() != 4) || !((SubForm) topForm).IsMenu())
					{
						return ;
					}
				}
			}
			// Menu forms other than type 2 are only drawn while Active(); the type 2 main menu
			// stays visible underneath other forms.
			if (IsMenu())
			{
				if ((type_ != 2) && !Active())
				{
					return ;
				}
			}

			// The font is fetched once here; the message branch measures button labels with it and
			// the main menu temporarily changes its size.
			Font font = g.GetFont(null);
			// Types 1, 10 and 15 share the message window layout: a text block and a row of
			// selectable buttons.
			if ((type_ == 1) || (type_ == 10) || (type_ == 15))
			{
				DrawWindow(g, 210, 110, "メッセージ", 12, 9, 28, WNDFLAG_BOX);
				TextLayout.Draw(g, text_, 30, 105, 180, 32, Graphics.GetColorOfRGB(6, 6, 6), 6, 34);

				// Type 10 shows its buttons only once saveState_ reaches 2; the other two message
				// types always show them.
				if ((type_ != 10) || (saveState_ == 2))
				{
					// The widest label plus 2 becomes the common width, so every highlight box has
					// the same size no matter which button is selected.
					float _longest = 0;
					int _idx1 = 0;
					while (_idx1 < selectButtons_.Length)
					{
						float _bw = font.StringWidthF(selectButtons_[_idx1]);
						if (_longest < _bw)
						{
							_longest = _bw;
						}
						_idx1++;
					}
					_longest += 2;
					int _idx = 0;
					while (_idx < selectButtons_.Length)
					{
						// Buttons are spaced 65 apart and centred on x 120; with two buttons (65 /
						// 2 = 32 in integer maths) they sit at 88 and 153, with three at 55, 120
						// and 185.
						int _x = 120 - ((selectButtons_.Length - 1) * 65) / 2 + _idx * 65;
						if (_idx == select_)
						{
							g.SetColor(Graphics.GetColorOfRGB(255, 157, 187));
							// The highlight spans the common width plus 9 on each side, centred on
							// the button's x.
							g.FillRect(_x - _longest / 2 - 5 - 4, 153, _longest + 10 + 8, 16);
						}
						g.SetColor(Graphics.GetColorOfRGB(37, 35, 54));
						g.DrawString(selectButtons_[_idx], (float) _x, 155, 2);
						// A single button only needs a whole-screen touch; with several, each gets
						// its own area tagged with its index OR 131072, so the touch handler can
						// tell which one was hit.
						if (selectButtons_.Length == 1)
						{
							surface.GameView.AddTouch(2);
						}
						else
						{
							surface.GameView.AddTouch(g, 2, (int) (_x - _longest / 2 - 5), 154, (int) (_longest + 10), 14, 131072 | _idx);
						}
						_idx++;
					}
				}
			}
			else if (type_ == 2)
			{
				// Type 2 is the main menu; its side panel is drawn with an x offset that
				// Graph.Easing computes from frame_ + 1, so the panel moves as frame_ advances.
				int[] _ic = apdat_.resGame_.seb[20].GetSprite(0, 0);
				int _h = view_.GetGameHeight() - 24;
				// In pad mode 2 the panel is shortened by 46 units of pad scale, converted into
				// view scale, leaving room for the on-screen pad.
				if (pad_.GetMode() == 2)
				{
					_h -= (int) (46 * pad_.GetScaleRatio() / view_.GetScaleRatio());
				}
				apdat_.DrawSebScale(g, 0 - x_ - Graph.Easing(_ic[4], 0, 4, frame_ + 1, 50), 24 - g.GetOriginY(), apdat_.resGame_.seb[20], 0, -1, _h);
				// The information overlays and the bottom status bar are drawn only while the main
				// menu is the top form.
				if (apdat_.IsTopForm(this))
				{
					int _rank = -1;
					int _top = -1;
					int _small = -1;
					// Finds the rows whose first value is 26, 18 or 12; each keeps the last
					// matching index, and -1 means the row is absent and its banner is skipped.
					for (int _idx = 0; _idx < menus_.Length; _idx++)
					{
						if (menus_[_idx][0] == 26)
						{
							_rank = _idx;
						}

						if (menus_[_idx][0] == 18)
						{
							_top = _idx;
						}

						if (menus_[_idx][0] == 12)
						{
							_small = _idx;
						}
					}
					// When the selected row is the one with value 12, a ten-line ranking panel
					// replaces the banners: two sections, each a header line followed by four
					// entries.
					if (menus_[select_][0] == 12)
					{
						int _oldorgx = g.GetOriginX();
						int _oldorgy = g.GetOriginY();
						// The origin is cleared so the panel uses absolute screen coordinates; the
						// saved origin is restored after the loop.
						g.SetOrigin(0, 0);

						int _num = 10;
						int _x = 90;
						int _y = 28;
						int _w = 147;
						// Panel height is 10 + 10 * 16 + 6 = 176.
						int _h1 = 10 + _num * 16 + 4 + 2;
						g.SetColor(Graphics.GetColorOfRGB(149, 76, 11));
						g.FillRect(_x, _y, _w, _h1);
						g.SetColor(Graphics.GetColorOfRGB(32, 32, 32));
						g.DrawRect(_x, _y, _w, _h1);
						g.SetColor(Graphics.GetColorOfRGB(87, 44, 23));
						g.DrawRect(_x, _y, _w - 1, 0f);
						apdat_.DrawBox(g, _x + 2, _y + 2, _x + _w - 1, _y + _h1 - 1);
						// _wi and _wa are the inner left and right edges; numbers are
						// right-aligned between _ni and _ki, at _ni + 33 / 2 + 7 = _ni + 23.
						int _wi = _x + 3;
						int _wa = _x + _w - 3 - 1;
						int _ni = _wa - 35;
						int _ki = _wa - 2;
						_x += 8;
						int _ty = _y + 6;
						int _idx = 0;
						while (_idx < _num)
						{
							if (_idx == 0)
							{
								g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
								g.DrawString(LF("10,,+1"), "売上枚数TOP4", (float) (_wi + 6), (float) _ty, 17);
								g.SetColor(AppData.COLOR_RULED_LINE);
								g.DrawLine(_wi, _ty + 13, _wi + 80, _ty + 13, 1f);
								_ty++;
							}
							else if (_idx == 5)
							{
								_ty += 4;
								g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
								g.DrawString(LF("10,,+1"), "流れている皿", (float) (_wi + 6), (float) _ty, 17);
								g.SetColor(AppData.COLOR_RULED_LINE);
								g.DrawLine(_wi, _ty + 13, _wi + 80, _ty + 13, 1f);
								_ty++;
							}
							else
							{
								int _index;
								int _border;
								if (_idx < 5)
								{
									_border = 0;
									_index = _idx - 1;
								}
								else
								{
									_border = 1;
									_index = _idx - 5 - 1;
								}
								// Lines beyond the section's list length stay empty, and an entry
								// is shown only when its count is positive: the recipe's info_[0]
								// in section 0, the list's own third value in section 1.
								if (_index < clist1_[_border].Length)
								{
									int[] _sr = clist1_[_border][_index];
									// The first value of a list entry indexes ary1_, whose element
									// is cast to Recipe.
									Recipe _re = (Recipe) ary1_.elementData[_sr[0]];
									if ((_border == 0) && (_re.info_[0] > 0) || (_border == 1) && (_sr[2] > 0))
									{
										int _sx = _x + 8;
										int _sy = _ty + 8;
										apdat_.resGame_.DrawSeb(g, (float) _sx, (float) _sy, 9, _re.plate_);
										apdat_.DrawMiniCooks(g, _sx, _sy, _re.cookType_, _re.contents_, true);
										g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
										g.DrawString(LF("10,,+1"), _re.name_, (float) (_x + 20), (float) _ty, 17);
										if (_border == 0)
										{
											// Both sections draw their count with number image set
											// 41 at the same column, so the two lists line up.
											apdat_.DrawNumImage(g, 41, (long) _re.info_[0], _ni + (_ki - _ni) / 2 + 12 - 5, _ty + 1, 0, 4);
										}
										else if (_border == 1)
										{
											apdat_.DrawNumImage(g, 41, (long) _sr[2], _ni + (_ki - _ni) / 2 + 12 - 5, _ty + 1, 0, 4);
										}
										// Recipes in their best season get a marker; outside Jp()
										// its frame alternates every 10 loopCounter_ ticks
										// (loopCounter_ / 10 % 2).
										if (_re.CheckBestSeason())
										{
											if (Jp())
											{
												apdat_.resCom_.DrawSeb(g, (float) (_wa - 11), (float) (_ty - 2), 62);
											}
											else
											{
												apdat_.resCom_.DrawSeb(g, (float) (_wa - 10), (float) (_ty - 2), 62, loopCounter_ / 10 % 2);
											}
										}
									}
								}
							}
							_idx++;
							_ty += 16;
						}
						g.SetOrigin(_oldorgx, _oldorgy);
					}
					else
					{
						// Banner column starts at x 85, or 90 on screens wider than 240, and its
						// width is capped at 161 while leaving 8 units of right margin.
						int _lx = 85;
						if (view_.GetGameWidth() > 240)
						{
							_lx += 5;
						}
						int _lw = AppData.ClampMax(161, view_.GetGameWidth() - _lx - 8);
						// The shared font's size is saved and set to 10 for the banners; it is
						// restored after them so later drawing keeps the original size.
						int _font = font.GetSize();
						font.SetSize(10, true);
						// Banners align with menu rows: row n is at y 8 + n * (menuHeight_ - 1),
						// drawn 4 above that line.
						int _itemHeight = menuHeight_ - 1;
						if (_rank != -1)
						{
							int _ty = 8 + _itemHeight * _rank;
							// save_.ints[40] is -1 when there is no contest; otherwise it indexes
							// contestData_, and save_.ints[38] picks which of two date texts is
							// shown.
							if (apdat_.save_.ints[40] != -1)
							{
								ContestData _co = apdat_.contestData_[apdat_.save_.ints[40]];
								apdat_.DrawSebScale(g, _lx, _ty - 4, apdat_.resGame_.seb[2], 0, _lw, -1);
								g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
								string _s = apdat_.save_.ints[38] == 0 ? LT("<0> 本日", _co.name_) : LT("<0> 来月", _co.name_);
								TextLayout.Draw(LF("10"), g, _s, (float) (_lx + 4), (float) _ty, (float) (_lw - 8), 12f, g.GetColor(), 0, 34);
							}
						}
						if (_small != -1)
						{
							int _ty = 8 + _itemHeight * _small;
							// The trial-recipe banner shows plate, mini cooks, the recipe name and
							// GetTrialRatio() as a percentage, only while trialRecipe_ is set.
							if (apdat_.trialRecipe_ != null)
							{
								apdat_.DrawSebScale(g, _lx, _ty - 4, apdat_.resGame_.seb[2], 0, _lw, -1);
								apdat_.resCom_.DrawSeb(g, (float) (_lx + 3), (float) (_ty - 1), 50, 0);
								apdat_.resGame_.DrawSeb(g, (float) (_lx + 3 + 8), (float) (_ty - 1 + 10), 9, Recipe.GetPlate(apdat_.trialRecipe_.valueRank_));
								apdat_.DrawMiniCooks(g, _lx + 3, _ty - 1, apdat_.trialRecipe_.cookType_, apdat_.trialRecipe_.contents_, false);
								int _nx = _lx + 3 + 15;
								int _kx = _lw - 18;
								g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
								g.DrawString(LF("10"), apdat_.trialRecipe_.name_+" "+(Jp() ? "" : " ")+apdat_.GetTrialRatio()+"%", (float) (_nx + _kx / 2), (float) (_ty + 1), 2);
							}
						}
						if (_top != -1)
						{
							// Picks, among plans in state 2 or 5, the one with the least remaining
							// time (developTimeMax_ - developTime_); on a tie the earlier plan
							// stays because the comparison is strict.
							int _ti = int.MaxValue;
							PlanData _plan = null;
							int _idx = 0;
							while (_idx < apdat_.planData_.Length)
							{
								if ((apdat_.planData_[_idx].state_ == 2) || (apdat_.planData_[_idx].state_ == 5))
								{
									int _time = apdat_.planData_[_idx].developTimeMax_ - apdat_.planData_[_idx].developTime_;
									if (_time < _ti)
									{
										_ti = _time;
										_plan = apdat_.planData_[_idx];
									}
								}
								_idx++;
							}
							if (_plan != null)
							{
								int _ty = 8 + _itemHeight * _top;
								apdat_.DrawSebScale(g, _lx, _ty - 4, apdat_.resGame_.seb[2], 0, _lw, -1);
								apdat_.DrawIcon(g, _lx + 2, _ty - 2, _plan.icon_);
								int _nx = _lx + 18;
								int _kx = _lw - 18;
								g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
								// Progress uses integer percent, so 30 of 120 gives 25 and a plan
								// one unit short of done still shows 99.
								g.DrawString(LF("10"), _plan.name_+" "+(_plan.developTime_ * 100 / _plan.developTimeMax_)+"%", (float) (_nx + _kx / 2), (float) (_ty + 1), 2);
							}
						}
						font.SetSize(_font, true);
					}
					// The bottom status bar spans the game width minus the soft margins on both
					// sides; below 240 units a scale matrix is pushed so the bar is laid out in a
					// 240-wide space, e.g. width 200 scales by 0.833.
					int sidesoft = view_.GetSideSoftWidth();
					int drawoffsetx = sidesoft;
					int drawoffsetw = view_.GetGameWidth() - sidesoft * 2;
					bool changed = false;
					int drawoffsety = view_.GetGameHeight();
					if (drawoffsetw < 240)
					{
						g.PushMatrix(Matrix.ScaleTemporary(drawoffsetw / (float) 240, drawoffsetw / (float) 240, 0, 0));
						// BeginLocalCoordination converts the x and y offsets by reference into
						// the scaled space, so drawoffsetx and drawoffsety are valid under the
						// pushed matrix.
						g.BeginLocalCoordination(ref drawoffsetx, ref drawoffsety);
						drawoffsetw = 240;
						changed = true;
					}

					// When no matrix was pushed, positions are stretched instead: at width 300
					// scalex is 1.25 and the popularity number lands at x 268 relative to the bar.
					float scalex = drawoffsetw / 240f;
					int _old_x = g.GetOriginX();
					int _old_y = g.GetOriginY();
					g.SetOrigin(0, 0);
					apdat_.DrawSebScale(g, drawoffsetx, drawoffsety - 22, apdat_.resGame_.seb[50], 0, drawoffsetw, -1);
					int dy = drawoffsety - 22;
					apdat_.DrawNumImage(g, 83, (long) apdat_.GetShopPopularity(), drawoffsetx + (int) (215 * scalex), dy + 5, 0, 2);
					// Outside Jp() the customer and seat numbers shift 10 base units right to make
					// room for longer labels.
					apdat_.DrawNumImage(g, 82, apdat_.GetEatInsideCustomers(), drawoffsetx + (int) ((47 + (Jp() ? 0 : 10)) * scalex), dy + 7, 0, 4);
					apdat_.DrawNumImage(g, 82, apdat_.GetSeatTotal(), drawoffsetx + (int) ((111 + (Jp() ? 0 : 10)) * scalex), dy + 7, 0, 4);
					g.SetOrigin(_old_x, _old_y);
					// Local coordinates are ended before the matrix is popped, the reverse of how
					// they were set up.
					if (changed)
					{
						g.EndLocalCoordination();
						g.PopMatrix();
					}
				}
				// The main menu is drawn in style 0, and its flag argument is true only while
				// mode_ is 0.
				DrawMenu(g, 0, mode_ == 0);
				surface.GameView.AddTouch(4, 22, TouchOption.Create(2));
			}
			else if (type_ == 3)
			{
				// Types 3, 4, 5, 6 and 16 draw the same style-1 menu, and the command menu uses
				// style 2; all of them register the same touch as the main menu.
				DrawMenu(g, 1);
				surface.GameView.AddTouch(4, 22, TouchOption.Create(2));
			}
			else if (type_ == 4)
			{
				DrawMenu(g, 1);
				surface.GameView.AddTouch(4, 22, TouchOption.Create(2));
			}
			else if (type_ == 5)
			{
				DrawMenu(g, 1);
				surface.GameView.AddTouch(4, 22, TouchOption.Create(2));
			}
			else if (type_ == 6)
			{
				DrawMenu(g, 1);
				surface.GameView.AddTouch(4, 22, TouchOption.Create(2));
			}
			else if (type_ == TYPE_COMMAND_MENU)
			{
				DrawMenu(g, 2);
				surface.GameView.AddTouch(4, 22, TouchOption.Create(2));
			}
			else if (type_ == 16)
			{
				DrawMenu(g, 1);
				surface.GameView.AddTouch(4, 22, TouchOption.Create(2));
			}
			else if (type_ == 0)
			{
				// Type 0 is a conversation window for the character at humanCharaIndex_; the
				// continue mark appears only once textLay_ has finished.
				Character _ch = apdat_.characters_[humanCharaIndex_];

				apdat_.DrawWindow(g, 204, 132, 0, "会話ウィンドウ");
				apdat_.DrawBox(g, 26, 81, 213, 158);
				apdat_.resCom_.seb[10].Draw(g, 166, 154, apdat_.resCom_.img, -1);
				textLay_.Draw(g, 36, 90);
				if (textLay_.IsEnd())
				{
					apdat_.resCom_.seb[27].Draw(g, 201, 151, apdat_.resCom_.img, -1);
				}
				g.SetColor(Graphics.GetColorOfRGB(7, 7, 7));
				g.DrawString(_ch.name_, 104f, 166f, 2);
				int _humanTextImg = 8;
				int _f = loopCounter_;
				// A talk_ of -1 draws the character as a human with an animated body frame; any
				// other value draws a resident sprite, cycling its frames with loopCounter_.
				if (_ch.talk_ == - 1)
				{
					apdat_.DrawHuman(g, 186, 179, _humanTextImg, apdat_.GetBodyFrame(_humanTextImg, _f), _ch.id_);
				}
				else
				{
					apdat_.DrawResident(g, 186, 179, 0, loopCounter_ % apdat_.resResident_.seb[0].GetMaxFrame(), _ch.talk_);
				}
				surface.GameView.AddTouch(2);
			}
			else if (type_ == 7)
			{
				// Type 7 is an event page; it draws only as the top form, and its animation
				// counters advance on every draw call.
				if (!apdat_.IsTopForm(this))
				{
					return ;
				}
				apdat_.DrawWindow(g, 200, 170, 0, "イベント");
				apdat_.DrawBox(g, 26, 54, 212, 199);
				int _ev = eventIds_[page_];
				int _y = 55;
				resEvents_[_ev].seb[0].DrawFrame(g, 29, _y + 2, resEvents_[_ev].img, frame2_, -1);
				// frame2_ wraps at the event sprite's frame count, looping the illustration.
				frame2_ = (frame2_ + 1) % resEvents_[_ev].seb[0].GetMaxFrame();
				frame_++;
				// The text is revealed by a clip three pixels taller per frame, capped at 49; at
				// frame_ 17 (51 pixels) it is fully open, which is also when the continue mark
				// appears.
				int _fr = frame_ * 3;
				if (_fr >= 49)
				{
					_fr = 49;
				}
				g.SetClip(28, _y + 90, 182, _fr);
				TextLayout.Draw(g, eventTexts_[page_], 28, (_y + 90), 182, 44, Graphics.GetColorOfRGB(37, 35, 54), 4, 34);

				g.SetClip(30, _y + 2 + 1, 178, 78);
				// Events 0 and 1 animate a row of sprites 46 apart from x 74, each offset
				// vertically by a table entry taken at its eventAnim_ counter / 2.
				if ((_ev == 0) || (_ev == 1))
				{
					int[] _ys = (_ev == 0) ? (new int[]{10, 9, 8, 7, 6, 5, 4, 3, 2, 1, 0, 0, 0, 0, 0, 0, 1, 2, 3, 4, 4, 3, 2, 1, 0}) : (new int[]{0, 0, 1, 1, 2, 2, 3, 4, 4, 5, 5, 6, 6, 7, 7, 6, 5, 4, 3, 2, 1, 1, 1, 2, 3});
					for (_fr = 0; _fr < eventAnim_.Length; _fr++)
					{
						int _yi = _ys[0];
						// A negative counter keeps the first table entry (a delay before moving),
						// and a counter past the table's end holds the last entry.
						if (eventAnim_[_fr] >= 0)
						{
							if (_ys.Length > eventAnim_[_fr] / 2)
							{
								_yi = _ys[eventAnim_[_fr] / 2];
							}
							else
							{
								_yi = _ys[_ys.Length - 1];
							}
						}
						resEvents_[_ev].seb[1].DrawFrame(g, 74 + _fr * 46, _y + 82 + _yi, resEvents_[_ev].img, _fr, -1);

						eventAnim_[_fr]++;
					}
				}
				g.ClearClip();
				if (frame_ >= 17)
				{
					apdat_.resCom_.seb[27].Draw(g, 203, (_y + 145), apdat_.resCom_.img, -1);
				}

				surface.GameView.AddTouch(2);
			}
			else if (type_ == 8)
			{
				// Type 8 is the settings screen; for languages other than ja-JP and en-US the
				// window is 24 shorter and the currency row is skipped.
				int extramargin = 0;
				if (Language.GetLanguageCode() != "ja-JP" && Language.GetLanguageCode() != "en-US")
				{
					extramargin = 24;
				}
				int[] _r = DrawWindow(g, 210, 210 - extramargin, "設定", 4, 4, 39, 80, WNDFLAG_BOX);
				int _x = _r[WNDRET_BOX_LEFT] + 10;
				int _y = _r[WNDRET_BOX_TOP] + 10;
				int _fontbase = _x + 65;
				int _rightbase = _r[WNDRET_BOX_RIGHT] - 15;
				for (int _idx = 0; _idx < CONFIG_NAMES.Length; _idx++)
				{
					if (Language.GetLanguageCode() != "ja-JP" && Language.GetLanguageCode() != "en-US" && _idx == CONFIG_CURRENCY)
					{
						// Skipping with continue also skips the 24 added to _y, so the rows after
						// it move up to fill the gap the shorter window leaves.
						continue;
					}
					// _base_y is used only as the Jp() highlight width: 54 for volume rows, 48 for
					// currency and orientation, 36 otherwise; other languages use 56.
					int _base_y = 36;
					if ((_idx == CONFIG_BGM) || (_idx == CONFIG_SE))
					{
						_base_y = 54;
					}
					else if ((_idx == CONFIG_CURRENCY) || (_idx == CONFIG_ORIENTATION))
					{
						_base_y = 48;
					}

					if (select_ == _idx)
					{
						g.SetColor(159, 189, 255);
						if (Jp())
						{
							g.FillRect(_x - 1, _y - 1, _base_y + 2, 14f);
						}
						else
						{
							g.FillRect(_x - 1, _y - 1, 56f, 14f);
						}
					}
					int _val = _x + 30;
					// Each row label gets a touch area reaching 120 units left of the row, tagged
					// with its row index OR 131072.
					surface.GameView.AddTouch(g, 6, -120, _y - 6, 120 + _val, 24, 131072 | _idx);
					g.SetColor(30, 30, 30);
					g.DrawString(CONFIG_NAMES[_idx], (float) _x, (float) _y);
					// Settings marked reverse store their value flipped, so (v + 1) % 2 turns 0
					// into 1 and 1 into 0 before display.
					int _value = GetTouchValue(CONFIG_VALUES[_idx], 0);
					if (CONFIG_VALUE_REVERSE[_idx])
					{
						_value = (_value + 1) % 2;
					}
					// Volume rows show their number and register three touches: a left step, a
					// right step and a horizontal drag area between them, which carries the
					// setting id and the row tag.
					if ((_idx == CONFIG_BGM) || (_idx == CONFIG_SE))
					{
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString((long) _value, (float) (_fontbase - 12), (float) _y, 4);
						surface.GameView.AddTouch(g, 21, _val, _y - 6, _fontbase + 20 - _val, 24, 131072 | _idx, TouchOption.Create().ExtendValues(65552));
						surface.GameView.AddTouch(g, 20, _rightbase - 20, _y - 6, 240, 24, 131072 | _idx, TouchOption.Create().ExtendValues(65554));
						surface.GameView.AddTouch(g, 19, _fontbase + 25, _y - 6, _rightbase - _fontbase - 50, 24, CONFIG_VALUES[_idx], TouchOption.Drag(g.GetOriginX() + _fontbase + 25, g.GetOriginY(), _rightbase - _fontbase - 50, 0, 6, 0).Flag(4).ExtendValues(131072 | _idx));
					}
					else
					{
						// Other rows place each option in one of two equal columns between
						// _fontbase and _rightbase.
						for (int _idx2 = 0; _idx2 < CONFIG_VALUE_NAMES[_idx].Length; _idx2++)
						{
							int[] _r2 = apdat_.GetEvenlyDivisionArea(_fontbase, _rightbase, 2, _idx2, 2);
							bool _equsel = false;
							// Orientation marks column 0 when the stored value is -1 and column 1
							// for any other value; other rows mark the column equal to the value.
							if (_idx == CONFIG_ORIENTATION)
							{
								if (_idx2 == 0 && _value == - 1)
								{
									_equsel = true;
								}
								if (_idx2 == 1 && _value != - 1)
								{
									_equsel = true;
								}
							}
							else if (_value == _idx2)
							{
								_equsel = true;
							}
							if (_equsel)
							{
								g.SetColor(159, 189, 255);
								g.FillRect(_r2[0] + (_r2[1] - _r2[0]) / 2 - 26 - 1, _y - 1, 54f, 14f);
							}
							g.SetColor(30, 30, 30);
							// The first speed option is greyed and gets no touch while
							// sysSave_.ints[11] is 0; the first orientation option is greyed under
							// ADMOB_ENABLE and TRIAL_VERSION but keeps its touch.
							if ((_idx == CONFIG_SPEED) && _idx2 == 0 && apdat_.sysSave_.ints[11] == 0)
							{
								g.SetColor(128, 128, 128);
							}
							if ((_idx == CONFIG_ORIENTATION) && _idx2 == 0 && GameDefines.ADMOB_ENABLE && bririlin.common.cfg.Config.TRIAL_VERSION)
							{
								g.SetColor(128, 128, 128);
							}
							g.DrawString(CONFIG_VALUE_NAMES[_idx][_idx2], (float) (_r2[0] + (_r2[1] - _r2[0]) / 2), (float) _y, 2);
							if ((_idx == CONFIG_SPEED) && _idx2 == 0 && apdat_.sysSave_.ints[11] == 0)
							{
								continue;
							}

							// _ar is the value a tap stores: orientation column 0 stores -1 and
							// column 1 the app's current orientation; other rows store the column
							// index, flipped for reverse settings.
							int _ar;
							if (_idx == CONFIG_ORIENTATION)
							{
								if (_idx2 == 0)
								{
									_ar = - 1;
								}
								else
								{
									_ar = app_.GetOrientation();
								}
							}
							else
							{
								_ar = _idx2;
								if (CONFIG_VALUE_REVERSE[_idx])
								{
									_ar = (_ar + 1) % 2;
								}
							}
							// The first column's touch stretches left to the label's edge, the
							// second reaches 240 to the right, so the whole row is tappable.
							if (_idx2 == 0)
							{
								surface.GameView.AddTouch(g, 6, _val, _y - 6, (_r2[1] + 2) - _val, 24, Tv(CONFIG_VALUES[_idx], _ar), TouchOption.Create().ExtendValues(131072 | _idx));
							}
							else
							{
								surface.GameView.AddTouch(g, 6, _r2[0] - 2, _y - 6, 240, 24, Tv(CONFIG_VALUES[_idx], _ar), TouchOption.Create().ExtendValues(131072 | _idx));
							}
						}
						// The arrow marks bob outward by loopCounter_ % 20 / 5, a 0 to 3 offset.
						apdat_.resCom_.DrawSeb(g, (float) (_fontbase - 7 - loopCounter_ % 20 / 5), (float) (_y + 4 + 3), 1, 3);
						apdat_.resCom_.DrawSeb(g, (float) (_rightbase + loopCounter_ % 20 / 5), (float) (_y + 4 + 3), 1, 1);
					}
					_y += 24;
				}

				// The footer explains whichever setting is selected; orientation shows a different
				// message under ADMOB_ENABLE and TRIAL_VERSION.
				_y = GetBoxFooterY(_r[WNDRET_BOX_BOTTOM]);
				if (select_ == CONFIG_QUALITY)
				{
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString("速度優先にすると一部の演出や", (float) (_r[WNDRET_BOX_LEFT] + 15), (float) _y, 17);
					g.DrawString("表示が削除されます", (float) (_r[WNDRET_BOX_LEFT] + 15), (float) (_y + 18), 17);
				}
				else if (select_ == CONFIG_SPEED)
				{
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString("ゲームの動作速度を変更します", (float) (_r[WNDRET_BOX_LEFT] + 15), (float) _y, 17);
					g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
					g.DrawString("ｹﾞｰﾑをｸﾘｱすると変更できます", (float) (_r[WNDRET_BOX_LEFT] + 15), (float) (_y + 18));
				}
				else if ((select_ == CONFIG_BGM) || (select_ == CONFIG_SE))
				{
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString("ゲーム中のボリュームを", (float) (_r[WNDRET_BOX_LEFT] + 15), (float) _y, 17);
					g.DrawString("設定します", (float) (_r[WNDRET_BOX_LEFT] + 15), (float) (_y + 18), 17);
				}
				else if (select_ == CONFIG_CURRENCY)
				{
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString("お金の表記を変更できます", (float) (_r[WNDRET_BOX_LEFT] + 15), (float) _y, 17);
					g.DrawString("\\100 = $1というレートです", (float) (_r[WNDRET_BOX_LEFT] + 15), (float) (_y + 18), 17);
				}
				else if (select_ == CONFIG_ORIENTATION)
				{
					if (GameDefines.ADMOB_ENABLE && bririlin.common.cfg.Config.TRIAL_VERSION)
					{
						g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
						g.DrawString("横画面モードは", (float) (_r[WNDRET_BOX_LEFT] + 15), (float) _y, 17);
						g.DrawString("正式版でご利用頂けます!!", (float) (_r[WNDRET_BOX_LEFT] + 15), (float) (_y + 18), 17);
					}
					else
					{
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString("本体の向きに合わせて", (float) (_r[WNDRET_BOX_LEFT] + 15), (float) _y, 17);
						g.DrawString("画面を回転するか設定します", (float) (_r[WNDRET_BOX_LEFT] + 15), (float) (_y + 18), 17);
					}
				}
			}
			else if (type_ == 9)
			{
				// Type 9 is the manual; outside Jp() the window is 40 wider and the page arrows
				// and box move out by 20 each side.
				int baseofs = 0;
				if (!Jp())
				{
					baseofs = 40;
				}
				// The title shows page_ + 1 out of the number of manual texts.
				apdat_.DrawWindow(g, 180 + baseofs, 180, 0, "遊び方 "+(page_ + 1)+"/"+apdat_.manualTexts_.Length);
				surface.GameView.AddTouch(g, 1, 44 - frame_ % 20 / 5 - baseofs / 2, 37, apdat_.resCom_.seb[1], 3, 16);
				surface.GameView.AddTouch(g, 1, 193 + frame_ % 20 / 5 + baseofs / 2, 37, apdat_.resCom_.seb[1], 1, 18);
				apdat_.DrawBox(g, 37 - baseofs / 2, 56, 203 + baseofs / 2, 202);
				// The last page shows an about screen with animated characters instead of manual
				// text.
				if (page_ == apdat_.manualTexts_.Length - 1)
				{
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString("このゲームについて", 120f, 70f, 2);
					int _humanTalk = 2;
					int _cat = 145;
					apdat_.DrawResident(g, 90, _cat - 2, _humanTalk, loopCounter_ % apdat_.resResident_.seb[_humanTalk].GetMaxFrame(), 0);
					int _humanExcuseImage = 83;
					apdat_.DrawHuman(g, 75, _cat + 5, _humanExcuseImage, loopCounter_ / 3 % apdat_.resBody_.seb[_humanExcuseImage].GetMaxFrame(), 7, 0, -1);
					apdat_.resGame_.DrawSeb(g, 120f, (float) _cat, 9, 0);
					apdat_.DrawHuman(g, 120, _cat, 10 + loopCounter_ / 2 % 4, 3, 117, 0, -1, 4);
					apdat_.resGame_.DrawSeb(g, 155f, (float) (_cat - 2), 34, loopCounter_ / 3 % 2);
					g.DrawString(LT("海鮮!!すし街道")+(bririlin.common.cfg.Config.TRIAL_VERSION ? " "+LT("Lite") : ""), 120f, 162f, 2);
					g.DrawString("(C)エグザンプル工房", 120f, 178f, 2);
				}
				else
				{
					textLay_.Draw(g, (float) (48 - baseofs / 2), 70f);
				}
				surface.GameView.AddTouch(2, TouchOption.Create(2));
			}
			else if (type_ == 11)
			{
				// Type 11 is a headline page; month and week come from save_.ints[2] and [3] plus
				// one, joined by a tab to fill the template's two slots.
				int[] _r = DrawWindow(g, 180, 180, "魚河岸ﾍｯﾄﾞﾗｲﾝ", 8, 37, 8, WNDFLAG_BOX, page_, pagesNum_);
				int _y = GetBoxHeaderY(_r[WNDRET_BOX_TOP]);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				string _s = LT("<0>月 <1>週", (""+(apdat_.save_.ints[2]+1)+"\t"+(apdat_.save_.ints[3]+1)));
				g.DrawString(_s, 178f, (float) _y, 4);
				apdat_.resCom_.seb[21].DrawFrame(g, 40, _y + 14, apdat_.resCom_.img, 0, -1);
				apdat_.resCom_.seb[21].DrawFrame(g, 200, _y + 12, apdat_.resCom_.img, 1, -1);
				// page_ * 108 is passed to textLay_.Draw, so each page starts 108 units further
				// into the same text.
				textLay_.Draw(g, 47f, (float) (_r[WNDRET_BOX_TOP] + 9), page_ * 18 * 6);
				surface.GameView.AddTouch(2, TouchOption.Create(2));
			}
			else if (type_ == 12)
			{
				return ;
			}
			else if (type_ == 13)
			{
				// Type 13 lists clear-point items page by page; the heading appends a page letter,
				// 'A' for page 0, 'B' for page 1, from char 65 + page_.
				int[] _r = DrawWindow(g, 228, 170, "クリアポイント", 8, 24, 21, WNDFLAG_BOX);
				int _x = 0;
				int _y = 0;
				int _lx = _r[WNDRET_BOX_LEFT] + 10;
				int _rx = _r[WNDRET_BOX_RIGHT] - 10;
				_y = GetBoxHeaderY(_r[WNDRET_BOX_TOP]);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(LT("ｸﾘｱﾎﾟｲﾝﾄの計算")+" "+(char) (65 + page_), 120f, (float) _y, 2);
				_y = _r[WNDRET_BOX_TOP] + 10;
				_x = 0;
				// POINT_PAGE holds the end index of each page, so a page covers items from the
				// previous page's end up to its own end minus one; with {5, 9} page 1 covers items
				// 5 to 8.
				int _first = 0;
				if (page_ > 0)
				{
					_first = POINT_PAGE[page_ - 1];
				}
				// Items appear only up to select_, so raising select_ reveals them one by one; a
				// page's last item is drawn centred in the footer and ends the loop.
				for (; _first <= select_ && _first < POINT_PAGE[page_]; _first++)
				{
					if (_first == POINT_PAGE[page_] - 1)
					{
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString(edItems_[_first], 120f, (float) GetBoxFooterY(_r[WNDRET_BOX_BOTTOM]), 2);
						break;
					}
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(edItems_[_first], (float) _lx, (float) (_y + _x * 16), 17);
					// Items whose POINT_LINES entry is 2 take an extra line, and their detail or
					// points go on that second line.
					if (POINT_LINES[_first] == 2)
					{
						_x++;
					}
					// Item 6 adds a map model name, or a fallback text when mapchip_ is null; item
					// 7 adds the best recipe's icon and name.
					if (_first == 6)
					{
						g.SetColor(Graphics.GetColorOfRGB(0, 0, 60));
						g.DrawString(((mapchip_ == null) ? "該当無し" : mapchip_.GetModel().name_), 38f, (float) (_y + _x * 16), 17);
					}
					if (_first == 7)
					{
						apdat_.resCom_.DrawSeb(g, 38f, (float) (_y + _x * 16 - 1), 50);
						apdat_.DrawMiniCooks(g, 38, _y + _x * 16 - 1, apdat_.bestRecipe_.cookType_, apdat_.bestRecipe_.contents_);
						g.SetColor(Graphics.GetColorOfRGB(0, 0, 60));
						g.DrawString(apdat_.bestRecipe_.name_, 58f, (float) (_y + _x * 16), 17);
					}
					g.SetColor(Graphics.GetColorOfRGB(0, 0, 60));
					g.DrawString(LT("= + <0>P", AppData.CommaSeparate(edEffectPoints_[_first])), (float) _rx, (float) (_y + _x * 16), 4);
					_x++;
				}
				_y = GetBoxFooterY(_r[WNDRET_BOX_BOTTOM]);
				// The next command appears once select_ has passed the whole page, i.e. equals the
				// page's end index.
				if (select_ == POINT_PAGE[page_])
				{
					DrawCommand(g, "次へ", (_r[WNDRET_BOX_RIGHT] - 1), (_y), 4, true, 1, false);
				}
				surface.GameView.AddTouch(2);
			}
			else if (type_ == 14)
			{
				return ;
			}
			else if (type_ == 18)
			{
				// Type 18 is the build palette; frame_ counts up to 3 and every size is scaled by
				// frame_ / 3, so the palette grows in over three draws.
				int _speedX = - 26;
				int _speedY = 4;
				frame_++;
				if (frame_ > 3)
				{
					frame_ = 3;
				}
				int _rx = _speedX + 64;
				int _ry = _speedY + 24;
				int _h = frame_;
				g.SetColor(87, 44, 23);
				g.DrawRect(_rx, _ry, 166 * _h / 3, 186 * _h / 3);
				string[] cn = {"環境", "施設", "ｲﾝﾃﾘｱ"};
				int[] cs = {0, 1, 2};
				for (int _idx = 0; _idx < cn.Length; _idx++)
				{
					// _fr is the scale in thousandths: 333, 666, then 1000 once fully open.
					int _fr = 1000 * frame_ / 3;
					int _x = _speedX + 69 + 53 * _idx;
					int[] _r;
					// The first DrawSeb call passes a null Graphics and only its returned
					// rectangle is used, to size the background filled before the tab is drawn for
					// real.
					_r = apdat_.DrawSeb((Graphics) null, _x, _speedY + 20 + 6, apdat_.resCom_.seb[59], apdat_.resCom_.img, (_idx == buildCategory_ ? 1 : 0), _fr, _fr);
					if (_idx == 2)
					{
						_r[2] += 5;
					}
					g.SetColor(250, 195, 49);
					g.FillRect(_r[0] - 1, _r[1] - 1, _r[2] + 2, _r[3] + 2);
					apdat_.DrawSeb(g, _x, _speedY + 20 + 6, apdat_.resCom_.seb[59], apdat_.resCom_.img, (_idx == buildCategory_ ? 1 : 0), _fr, _fr);
					if (_idx == buildCategory_)
					{
						g.SetColor(0, 0, 0);
						g.DrawStringBold(LF("10,,+1"), cn[_idx], (float) (_x + 26 + 1), (float) (_speedY + 31 - 1), Graphics.GetColorOfRGB(255, 255, 255), 2);
					}
					else
					{
						g.SetColor(153, 153, 153);
						g.DrawString(LF("10,,+1"), cn[_idx], (float) (_x + 26 + 1), (float) (_speedY + 31 - 1), 2);
					}
					// A tab gets a new badge if any non-null chip model flagged new_ belongs to
					// that tab's category.
					bool _isnew = false;
					for (int _idx2 = 0; _idx2 < apdat_.chipModels_.Length; _idx2++)
					{
						if ((apdat_.chipModels_[_idx2] == null) || !apdat_.chipModels_[_idx2].new_)
						{
							continue;
						}
						if (apdat_.chipModels_[_idx2].category_ == cs[_idx])
						{
							_isnew = true;
							break;
						}
					}
					if (_isnew)
					{
						apdat_.resCom_.DrawSeb(g, (float) (_x + 3), (float) (_speedY + 29), 20);
					}
				}
				// Six cells in two columns and three rows show items starting at scrollValue_ * 2;
				// e.g. scrollValue_ 1 and cell 3 shows item 5 in column 1, row 1.
				int _cell = 0;
				while (_cell < 6)
				{
					int _no = _cell % 2;
					int _sy = _cell / 2;
					int _fr = 1000 * frame_ / 3;
					// Cells use sprite frame 2, or 4 in the bottom row, plus 1 when the cell holds
					// the selected item.
					int _base = _sy == 2 ? 4 : 2;
					int[] _r;
					_r = apdat_.DrawSeb((Graphics) null, _speedX + 63 + 78 * _no - 2, _speedY + 49 + 54 * _sy - 3, apdat_.resCom_.seb[59], apdat_.resCom_.img, _base + (select_ == scrollValue_ * 2 + _cell ? 1 : 0), _fr, _fr);
					if (_no == 0)
					{
						--_r[0];
						++_r[2];
					}
					if (_no == 1)
					{
						_r[2] += 7;
					}
					if (_sy == 2)
					{
						++_r[3];
					}
					g.SetColor(250, 195, 49);
					g.FillRect(_r[0] - 1, _r[1] - 1, _r[2] + 2, _r[3] + 2);
					apdat_.DrawSeb(g, _speedX + 63 + 78 * _no - 2, _speedY + 49 + 54 * _sy - 3, apdat_.resCom_.seb[59], apdat_.resCom_.img, _base + (select_ == scrollValue_ * 2 + _cell ? 1 : 0), _fr, _fr);
					surface.GameView.AddTouch(g, 11, _speedX + 69 + 78 * _no, _speedY + 46 + 54 * _sy, 79 * frame_ / 3, 55 * frame_ / 3, 131072 | scrollValue_ * 2 + _cell, TouchOption.Create(16).Margin(_no == 0 ? 10 : 0, 0, 0, 0));
					int _li = scrollValue_ * 2 + _cell;
					if (_li < buildList_[buildCategory_].Length)
					{
						g.SetClip(_speedX + 63 + 78 * _no, _speedY + 49 + 54 * (_cell / 2) - 1, 73 * frame_ / 3, 51 * frame_ / 3);
						_rx = _speedX + 63 + 78 * _no + 9 - 2;
						_ry = _speedY + 49 + 54 * _sy + 44 - 2 - 25;
						int[] item = buildList_[buildCategory_][_li];
						// Item value -1 and -2 are special entries with fixed icons; any other
						// entry names a chip model through its second value.
						if (item[0] == -1)
						{
							apdat_.resGame_.seb[5].Draw(g, (float) _rx, (float) _ry, apdat_.resGame_.img, -1);
						}
						else if (item[0] == -2)
						{
							apdat_.resGame_.seb[64].Draw(g, (float) (_rx - 6), (float) (_ry + 10), apdat_.resGame_.img, -1);
						}
						else
						{
							ChipModel _ch = apdat_.chipModels_[item[1]];
							// Models are centred on an isometric grid: a model two cells one way
							// and one the other (_hei 1, _wid 0) shifts 15 right and 3 down (−15 /
							// 4 is −3 in integer maths).
							int _hei = _ch.GetWidthNum(_ch.frame_) - 1;
							int _wid = _ch.GetHeightNum(_ch.frame_) - 1;
							int _ix = _rx - (- _hei + _wid) * 30 / 2;
							int _iy = _ry - (- _hei - _wid) * 15 / 4;
							Character _chara = null;
							// Models of type 4 are shown with character 6 and model id 13 with
							// character 2.
							if (_ch.type_ == 4)
							{
								_chara = apdat_.characters_[6];
							}
							else if (_ch.id_ == 13)
							{
								_chara = apdat_.characters_[2];
							}
							// Type 3 models are drawn three times along the diagonal, the last
							// with frame 6.
							if (_ch.type_ == 3)
							{
								apdat_.DrawChipModel(g, _ch, _ix - 30, _iy - 15, false, _ch.frame_, true, (Character) null, (Human) null, loopCounter_);
								apdat_.DrawChipModel(g, _ch, _ix, _iy, false, _ch.frame_, true, _chara, (Human) null, loopCounter_);
								apdat_.DrawChipModel(g, _ch, _ix + 30, _iy + 15, false, 6, true, _chara, (Human) null, loopCounter_);
							}
							else
							{
								apdat_.DrawChipModel(g, _ch, _ix, _iy, false, _ch.frame_, true, _chara, (Human) null, loopCounter_);
							}
							if (apdat_.chipModels_[_ch.id_].new_)
							{
								apdat_.resCom_.DrawSeb(g, (float) (_speedX + 63 + 78 * _no + 2), (float) (_speedY + 49 + 54 * (_cell / 2) + 3), 20);
							}
							// Unique models also show the entry's first value as a count after a
							// colon.
							if (_ch.Check(ChipModel.FLAG_UNIQUE))
							{
								_rx = _speedX + 63 + 78 * _no + 73;
								_ry = _speedY + (49 + 54 * (_cell / 2));
								apdat_.DrawNumImage(g, 26, ":"+item[0], _rx - 2, _ry + 3, 2, 4);
							}
						}
						g.ClearClip();
					}
					_cell++;
				}
				// Category tabs, the scroll bar with (length + 1) / 2 rows and 3 visible, and the
				// two arrows all register their touches after the cells.
				for (int _idx = 0; _idx < 3; _idx++)
				{
					int _x = _speedX + 69 + 53 * _idx;
					surface.GameView.AddTouch(g, 3, _x, _speedY + 20 + 6, 54, 20, 327680 | _idx, TouchOption.Create().Margin(0, 0, 30, 0));
				}
				surface.GameView.AddTouch(g, 14, _speedX + 64 + 164 - 6 + 1, _speedY + 46 + 1, 3, 163, 262144, TouchOption.Create(new int[]{(buildList_[buildCategory_].Length + 1) / 2, 3, 131072}));
				surface.GameView.AddTouch(g, 18, _speedX + 64 + 10 - loopCounter_ % 20 / 5 - 5, _speedY + 31 + 4, apdat_.resCom_.seb[1], 3, 16, TouchOption.Create().Margin(20, 5, 20, 5));
				surface.GameView.AddTouch(g, 18, _speedX + 64 + 164 - 10 + loopCounter_ % 20 / 5, _speedY + 31 + 4, apdat_.resCom_.seb[1], 1, 18, TouchOption.Create().Margin(5, 20, 20, 5));
				// _barw is the game width minus both soft margins and _rw is its right edge; _rate
				// scales the text insets against a 240-wide bar.
				int _sidesoft = view_.GetSideSoftWidth();
				int _rw = _sidesoft + view_.GetGameWidth() - view_.GetSideSoftWidth() * 2;
				int _barw = _rw - _sidesoft;
				float _rate = _barw / 240f;
				int _oldorgx = g.GetOriginX();
				int _oldorgy = g.GetOriginY();
				g.SetOrigin(0, 0);
				int _by = view_.GetGameHeight() - 22;
				apdat_.DrawSebScale(g, _sidesoft, _by, apdat_.resGame_.seb[8], 0, _barw, -1);
				if (select_ < buildList_[buildCategory_].Length)
				{
					int[] item = buildList_[buildCategory_][select_];
					string _name = "";
					int _price = - 1;
					ChipModel _ch = null;
					// Entry -1 has no price; entry -2 costs a fixed 5000; models use their own
					// price.
					if (item[0] == -1)
					{
						_name = "撤去";
					}
					else if (item[0] == -2)
					{
						_name = "配置替え";
						_price = 5000;
					}
					else
					{
						_ch = apdat_.chipModels_[item[1]];
						_name = _ch.name_;
						_price = _ch.price_;
					}
					g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
					g.DrawString(_name, _sidesoft + 8 * _rate, (float) (_by + 6), 17);
					if (_price != - 1)
					{
						g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
						// The price turns red when CheckMoney says it cannot be paid.
						if (!apdat_.CheckMoney(_price))
						{
							g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
						}
						g.DrawString(YEN(_price), _rw - 8 * _rate, (float) (_by + 6), 4);
					}
					// For the remove entry, save_.ints[34] is shown as a count when above 0.
					if ((item[0] == -1) && (apdat_.save_.ints[34] > 0))
					{
						g.SetColor(60, 100, 200);
						g.DrawString("KUMAXﾊﾝﾏｰ", _rw - 35 * _rate, (float) (_by + 6), 4);
						g.SetColor(0, 0, 0);
						g.DrawString(LT("<0>本", (long) apdat_.save_.ints[34]), _rw - 8 * _rate, (float) (_by + 6), 4);
					}
				}
				g.SetOrigin(_oldorgx, _oldorgy);
				// The cursor sits over the selected cell: column (select_ − scrollValue_ * 2) % 2,
				// row that value / 2.
				int _category = (select_ - scrollValue_ * 2) % 2;
				int _row = (select_ - scrollValue_ * 2) / 2;
				apdat_.resCom_.seb[6].Draw(g, (float) (_speedX + 135 + 78 * _category), (float) (80 + 54 * _row - 2), apdat_.resCom_.img, -1);
			}
			else if (type_ == 19)
			{
				// Type 19 lists craftsmen, six rows from scrollValue_; tabs_[page_] picks the
				// columns: 0 shows name, level and salary, 1 shows the short name and the main
				// stats.
				int _w = 218;
				int _h = 186;
				int _y = 21;
				int _barnum = 6;
				int[] _r = DrawWindow(g, _w, _h, "職人管理 ", 8, 24, _y, WNDFLAG_BOX, page_, tabs_.Length);
				int _x = _r[WNDRET_BOX_LEFT] + 10;
				_y = GetBoxHeaderY(_r[WNDRET_BOX_TOP]);
				int _tric2 = tabs_[page_];
				int _len = list1_.Length;
				DrawScroll(g, _r, _len, _barnum, 0, 131072);
				_y = GetBoxHeaderY(_r[WNDRET_BOX_TOP]);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(LF("10,-2,+1"), "名前", (float) (_r[WNDRET_BOX_LEFT] + 30), (float) _y, 17);
				if (_tric2 == 0)
				{
					g.DrawString(LF("10,,+1"), "Lv", (float) (_r[WNDRET_BOX_LEFT] + 125), (float) _y, 4);
					g.DrawString(LF("10,,+1"), "月給", (float) (_r[WNDRET_BOX_RIGHT] - 10), (float) _y, 4);
				}
				else if (_tric2 == 1)
				{
					int[] _stas = Character.MAIN_STATUS;
					for (int _idx = 0; _idx < _stas.Length; _idx++)
					{
						int _sta = _stas[_idx];
						// Stat columns are right-aligned 36 apart from the box's right edge;
						// outside Jp() stat 2's header moves 2 left.
						int _statusX = _r[WNDRET_BOX_RIGHT] - 6 - (_stas.Length - _idx - 1) * 36;
						if (!Jp() && (_sta == 2))
						{
							_statusX -= 2;
						}
						g.DrawString(LF("10,,+1"), Character.STATUSNAME[_sta], (float) (_statusX - 12), (float) _y, 2);
					}
				}

				_y = _r[WNDRET_BOX_TOP] + 9;
				int _st = scrollValue_;
				int _se = select_;
				for (int _idx = _st; _idx < scrollValue_ + _barnum; _idx++)
				{
					if (_idx >= list1_.Length)
					{
						break;
					}
					int _cid = list1_[_idx];
					Character _ch = apdat_.characters_[_cid];
					int _col = Graphics.GetColorOfRGB(30, 30, 30);
					// The selection highlight and cursor are drawn only when the selected entry's
					// value is above -10.
					if ((_se == _idx) && (list1_.Length > 0) && (list1_[_se] > - 10))
					{
						g.SetColor(AppData.COLOR_SELECT_BG);
						g.FillRectPoint(_r[WNDRET_BOX_LEFT] + 30 - 1, _y - 1, _r[WNDRET_BOX_RIGHT] - 10 + 1, _y + 12 + 1);
						_col = AppData.COLOR_SELECT_TEXT;
					}
					surface.GameView.AddTouch(g, 11, (_x - 1), _y - 1, (_r[WNDRET_BOX_RIGHT] - 10 - _x + 1), 14, 131072 | _idx);
					apdat_.DrawHuman(g, _x + 5, _y + 12, 1, 1, _ch.id_);
					if (_tric2 == 0)
					{
						g.SetColor(_col);
						g.DrawString(LF("10,,+1"), _ch.name_, (float) (_r[WNDRET_BOX_LEFT] + 30), (float) _y, 17);
						apdat_.DrawNumImage(g, 24, (long) _ch.level_, _r[WNDRET_BOX_LEFT] + 125, _y, 0, 4);
						g.SetColor(_col);
						g.DrawString(LF("10,,+1"), YEN(_ch.money_), (float) (_r[WNDRET_BOX_RIGHT] - 10), (float) _y, 4);
					}
					else if (_tric2 == 1)
					{
						g.SetColor(_col);
						g.DrawString(LF("10,,+1"), _ch.omit_, (float) (_r[WNDRET_BOX_LEFT] + 30), (float) _y, 17);
						g.SetColor(_col);
						int[] _stas = Character.MAIN_STATUS;
						for (int _idx2 = 0; _idx2 < _stas.Length; _idx2++)
						{
							int _sta = _stas[_idx2];
							int _statusX = _r[WNDRET_BOX_RIGHT] - 10 - (_stas.Length - _idx2 - 1) * 36;
							g.SetColor(_col);
							int _value = _ch.status_[_sta];
							g.DrawString(LF("10,,+1"), java.lang.JString.ValueOf(_value), (float) _statusX, (float) _y, 4);
						}
					}

					if ((_se == _idx) && (list1_.Length > 0) && (list1_[_se] > - 10))
					{
						apdat_.resCom_.seb[7].Draw(g, (float) (_x - 10), (float) (_y + 6), apdat_.resCom_.img, -1);
					}
					_y += 19;
				}
				_y = GetBoxFooterY(_r[WNDRET_BOX_BOTTOM]);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("決定キーで詳細を見ます", 120f, (float) _y, 2);
			}
			else if ((type_ == 20) || (type_ == 21) || (type_ == TYPE_COOK_INFO) || (type_ == TYPE_COOK_SETTING) || (type_ == TYPE_LEVELUP_COOKSELECT))
			{
				// These five types show one craftsman, chosen by page_ as an index into list1_;
				// only the title, the bottom text and the command differ by type.
				string _title = "職人の雇用";
				if (type_ == 21)
				{
					_title = "職人の解雇";
				}
				if (type_ == TYPE_COOK_SETTING)
				{
					_title = "調理場に設定する職人";
				}
				if (type_ == TYPE_LEVELUP_COOKSELECT)
				{
					_title = "職人選択";
				}
				if (type_ == TYPE_COOK_INFO)
				{
					_title = "職人情報";
				}
				int[] _r = null;
				_r = DrawWindow(g, 218, 166, _title, 8, 24, 21, WNDFLAG_BOX, page_, list1_.Length);
				int _x = _r[WNDRET_BOX_LEFT] + 10;
				int _y = GetBoxHeaderY(_r[WNDRET_BOX_TOP]);
				Character _ch = apdat_.characters_[list1_[page_]];
				_y = GetBoxHeaderY(_r[WNDRET_BOX_TOP]);
				g.SetColor(60, 100, 200);
				g.DrawString("月給", 130f, (float) _y, 17);
				g.SetColor(30, 30, 30);
				g.DrawString(YEN(_ch.money_), (float) (_r[WNDRET_BOX_RIGHT] - 5), (float) _y, 4);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(_ch.name_, (float) (_r[WNDRET_BOX_LEFT] + (130 - _r[WNDRET_BOX_LEFT]) / 2), (float) _y, 2);
				_y = _r[WNDRET_BOX_TOP] + 12;
				// On the hire page a new craftsman gets a badge, and list2_ at that id is
				// increased on every draw while it is shown.
				if (_ch.new_ && (type_ == 20))
				{
					apdat_.resCom_.DrawSeb(g, (float) (_x - 10), (float) (_r[WNDRET_BOX_TOP] - 1), 20);
					list2_[_ch.id_]++;
				}
				int _mugs = 8;
				int _mean = 120;
				// The portrait is centred between the box's left edge and x 120, with stats listed
				// from x 120 on the right.
				int _mcenter = _r[WNDRET_BOX_LEFT] + (_mean - _r[WNDRET_BOX_LEFT]) / 2;
				apdat_.DrawHuman(g, _mcenter, _y + 54 + 12 - 2, _mugs, apdat_.GetBodyFrame(_mugs, loopCounter_), _ch.id_);
				apdat_.resCom_.DrawSebAnchor(g, (float) _mcenter, (float) (_y + 4), 15, 4);
				apdat_.DrawNumImage(g, 24, (long) _ch.level_, _mcenter + 5, _y + 4);
				int[] _stas = Character.MAIN_STATUS;
				int _index = 0;
				while (_index < _stas.Length)
				{
					int _statusY = _y + _index * 18;
					int _idx = _stas[_index];
					g.SetColor(60, 100, 200);
					g.DrawString(Character.STATUSNAME[_idx], (float) _mean, (float) _statusY, 17);
					g.SetColor(30, 30, 30);
					g.DrawString(java.lang.JString.ValueOf(_ch.status_[_idx]), (float) (_r[WNDRET_BOX_RIGHT] - 10), (float) _statusY, 4);
					_index++;
				}
				_y = _r[WNDRET_BOX_BOTTOM] - 18;
				if (type_ == 21)
				{
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					TextLayout.Draw(LF("10"), g, _ch.layoffComment_, (float) (_r[WNDRET_LEFT] + 5), (float) _y, (float) (_r[WNDRET_WIDTH] - 10), 12f, g.GetColor(), 0, 34);
				}
				else if (type_ == 20)
				{
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					TextLayout.Draw(LF("10"), g, _ch.employComment_, (float) (_r[WNDRET_LEFT] + 5), (float) _y, (float) (_r[WNDRET_WIDTH] - 10), 12f, g.GetColor(), 0, 34);
				}
				else if (type_ == TYPE_COOK_SETTING)
				{
					// For cook setting, the building's current human is compared with this
					// craftsman; if it is not them, the type-4 buildings are searched for the one
					// whose human is this craftsman, and its coordinates are shown.
					Building _bu = mapchip_.GetBuilding();
					Human _ha = null;
					if (_bu.human_ != null)
					{
						_ha = _bu.human_;
					}
					Character _ch3 = apdat_.characters_[list1_[page_]];
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					if ((_ha != null) && (_ha.characterIndex_ == _ch.id_))
					{
						g.DrawString("現在設定されています", 120f, (float) _y, 2);
					}
					else
					{
						Human _ha2 = apdat_.SearchHuman(_ch3.id_);
						Building _m = null;
						int _pi = 0;
						while (_pi < apdat_.map_.modelTypeTable_[4].elementCount)
						{
							Building _bu2 = (Building) apdat_.map_.modelTypeTable_[4].elementData[_pi];
							if ((_bu2.human_ != null) && (_bu2.human_ == _ha2))
							{
								_m = _bu2;
								break;
							}
							_pi++;
						}
						if (_m != null)
						{
							g.DrawString(LT("(<0>,<1>)の調理場にいます", (""+_m.mapchip_.xi_+"\t"+_m.mapchip_.yi_)), 120f, (float) _y, 2);
						}
					}
				}
				else if (type_ == TYPE_LEVELUP_COOKSELECT)
				{
					// The level-up cost uses number image set 72 when it exceeds the coins in
					// save_.ints[45] and set 25 otherwise; "--" shows at max level, and en-US
					// moves the number's anchor.
					apdat_.resCom_.DrawSeb(g, (float) (_r[WNDRET_BOX_LEFT] + 15), (float) (_y - 2), 79);
					int _i = 145;
					if (Language.GetLanguageCode() == "en-US")
					{
						_i = _r[WNDRET_BOX_RIGHT] - 18;
					}
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("すしｺｲﾝを", (float) (_i - 26), (float) _y, 4);
					if (_ch.CheckLevelMax())
					{
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString("--", (float) _i, (float) _y, 4);
					}
					else if (_ch.GetLevelupData() > apdat_.save_.ints[45])
					{
						apdat_.DrawNumImage(g, 72, (long) _ch.GetLevelupData(), _i, _y, 0, 4);
					}
					else
					{
						apdat_.DrawNumImage(g, 25, (long) _ch.GetLevelupData(), _i, _y, 0, 4);
					}
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString("消費して", 148f, (float) _y, 17);
				}
				else if (type_ == TYPE_COOK_INFO)
				{
					// Status is shown in priority order: away training (state 2), developing a
					// trial recipe, unassigned, and finally the assigned workshop and position.
					Human _ha = apdat_.SearchHuman(_ch.id_);
					g.SetColor(60, 100, 200);
					if (_ch.state_ == 2)
					{
						g.DrawString("修業中の旅に出ています", 120f, (float) _y, 2);
					}
					else if ((_ha != null) && _ha.CheckTrialMode())
					{
						g.DrawString("創作寿司の開発中です", 120f, (float) _y, 2);
					}
					else if ((_ha == null) || (_ha.workshop_ == null))
					{
						g.DrawString("調理場に割り振られていません", 120f, (float) _y, 2);
					}
					else if ((_ha != null) && (_ha.workshop_ != null))
					{
						MapChip _m = _ha.workshop_.mapchip_;
						TextLayout.Draw(g, LT("<0>(<1>,<2>) で働きます", (_ha.workshop_.model_.name_+"\t"+_m.xi_+"\t"+_m.yi_)), (float) (_r[WNDRET_BOX_LEFT] + 5), (float) _y, (float) (_r[WNDRET_BOX_WIDTH] - 10), 12f, g.GetColor(), 0, 2);
					}
				}
				_y = GetBoxFooterY(_r[WNDRET_BOX_BOTTOM]);
				int[] _area = null;
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				if (type_ == 20)
				{
					_area = DrawCommand(g, "雇用する", 120, _y, 2, true, 10, true);
				}
				else if (type_ == 21)
				{
					_area = DrawCommand(g, "解雇する", 120, _y, 2, true, 10, true, Graphics.GetColorOfRGB(255, 0, 0));
				}
				else if (type_ == TYPE_COOK_SETTING)
				{
					_area = DrawCommand(g, "設定する", 120, _y, 2, true, 10, true);
				}
				else if (type_ == TYPE_LEVELUP_COOKSELECT)
				{
					if (_ch.CheckLevelMax())
					{
						g.SetColor(30, 30, 30);
						g.DrawString("最大レベルに達しています", 120f, (float) _y, 2);
					}
					else
					{
						// The level-up command is greyed when coins are short or
						// CheckLastTrialMember is true, but it is still drawn and its touch still
						// registered.
						if ((apdat_.save_.ints[45] < _ch.GetLevelupData()) || apdat_.CheckLastTrialMember(_ch))
						{
							g.SetColor(128, 128, 128);
						}
						else
						{
							g.SetColor(30, 30, 30);
						}
						_area = DrawCommand(g, "修業に出す", 120, _y, 2, true, 10, true);
					}
				}
				else if (type_ == TYPE_COOK_INFO)
				{
					g.SetColor(60, 100, 200);
					string _s = LT("職人は最大 <0>人まで雇えます", (long) apdat_.save_.ints[52]);
					g.DrawString(_s, 120f, (float) _y, 2);
				}
				// Only types that drew a command get a touch area, taken from the rectangle
				// DrawCommand returned.
				if (_area != null)
				{
					surface.GameView.AddTouch(g, 2, _area[0], _area[1], _area[2], _area[3]);
				}
			}
			else
			{
				// Types not handled above are drawn by _draw2; types 12 and 14 return earlier and
				// draw nothing here.
				_draw2(g);
			}
		}
	}
}
