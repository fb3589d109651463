/*
 * Draws one frame of the game screen according to state_. It sets up the drag touch regions and
 * blits the cached offscreen map, then draws overlays clipped to the map area. After that it draws
 * a bottom bar whose text and price depend on state_, the trial-recipe panel in state 0, popup
 * messages and a popularity badge. The bar and panel may be drawn under a temporary scale matrix,
 * which must be popped before the unscaled parts that follow. The trial panel also advances
 * animation counters and applies pending stat changes to the recipe, so drawing a frame changes
 * game state.
 */
using java.lang;
using bririlin.common.cfg;
using bririlin.unity.ui;
using bririlin.unity.util;

namespace form
{
	public partial class GameForm : MyFormBase
	{
		public void _drawGame(Graphics g)
		{
			// Popups and the popularity badge are drawn only when sceneMode_ is off and no fade is
			// running, which is when fadeType_ is -1.
			var changeScene = !sceneMode_;
			if (fadeType_ != - 1)
			{
				changeScene = false;
			}
			// errLine_ records how far the frame got: 3 here, 4 before the top bar and 33 once the
			// whole frame is done.
			errLine_ = 3;
			// This applies when building (state 2) or removing (state 3) a chip model of type 3
			// after a start point has been chosen. At constructBlinkWait_ values 0, 10 and -5 the
			// offscreen is reset, so UpdateOffscreen below rebuilds it.
			if ((state_ == 2 && apdat_.chipModels_[buildNo_].type_ == 3) || (state_ == 3 && destructRoadModel_ != -1 && apdat_.chipModels_[destructRoadModel_].type_ == 3))
			{
				if (buildRoadStartX_ != -1)
				{
					if ((constructBlinkWait_ == 0 || constructBlinkWait_ == 10 || constructBlinkWait_ == -5))
					{
						ResetOffscreen();
					}
				}
			}
			if (state_ == 0 || state_ == 1 || state_ == 3 || state_ == 2 || state_ == 5 || state_ == 6 || state_ == 4)
			{
				// Once a first touch on region 17 is under way, the drag region grows to a
				// 2000-pixel square starting at -1000, with flag 40. This keeps the drag
				// registering outside the view. Otherwise the region covers only the game view.
				if (view_.CheckFirstTouch(17))
				{
					surface.GameView.AddTouch(g, 17, - 1000, - 1000, 2000, 2000, 0, bririlin.unity.surface.TouchOption.Drag(1, 1).Flag(40));
				}
				else
				{
					surface.GameView.AddTouch(g, 17, 0, VIEW_Y, VIEW_W, VIEW_H, 0, bririlin.unity.surface.TouchOption.Drag(1, 1));
				}
				if (state_ == 0)
				{
					// In state 0 an extra region 4 spans the view width from y -200 down to y 34
					// (height 234).
					surface.GameView.AddTouch(g, 4, 0, - 200, VIEW_W, 234, 22, bririlin.unity.surface.TouchOption.Create(32));
				}
				var cursorChip = GetCursorChip();
				errLine_ = 4;
				DrawTopBar(g);
				// UpdateOffscreen must run before the blit. The source rectangle starting at y 24
				// is scaled to the game width and height at VIEW_Y, and nothing is drawn for the
				// map while no offscreen exists.
				UpdateOffscreen();
				if (offGameScreen_ != null)
				{
					g.DrawScaledImage(offGameScreen_.Image, 0, 24, VIEW_W, VIEW_H, 0, VIEW_Y, GetGameWidth(), GetGameHeight());
				}
				// A positive save slot 45 calls On(2). The indicator itself is gated on Check(2),
				// not on slot 45 directly.
				if (apdat_.save_.ints[45] > 0)
				{
					apdat_.On(2);
				}
				if (apdat_.Check(2))
				{
					apdat_.resCom_.DrawSeb(g, view_.GetGameWidth() - 52, 25, 79, 1);
					apdat_.DrawNumImage(g, 25, apdat_.save_.ints[45], view_.GetGameWidth() - 5, 29, 0, 4);
				}
				// The recipe-image check interval shrinks as recipeImages_ grows: every 200 frames
				// under 10 images, 80 under 20, 40 under 30, else 20. With 15 images, for example,
				// CheckRecipeImages runs when recipeImageCounter_ reaches 80, and the counter then
				// restarts at 0.
				var cr = 10;
				if (apdat_.recipeImages_.elementCount < 10)
				{
					cr = 200;
				}
				else if (apdat_.recipeImages_.elementCount < 20)
				{
					cr = 80;
				}
				else if (apdat_.recipeImages_.elementCount < 30)
				{
					cr = 40;
				}
				else
				{
					cr = 20;
				}
				if (++recipeImageCounter_ >= cr)
				{
					apdat_.CheckRecipeImages();
					recipeImageCounter_ = 0;
				}
			}
			// Map overlays are clipped to the game area below the 24-pixel top bar.
			g.SetClip(0, 24, VIEW_W, VIEW_H);
			DrawZObjects(g);
			if (state_ == 1 || state_ == 4 || state_ == 2 || state_ == 3)
			{
				if (view_.CheckFirstTouch(17))
				{
					if (!isBuildTrack_)
					{
						if (touchBuildDrag_)
						{
							// touchBuildDragFrame_ counts frames of the build drag. The four
							// corner marks stay fully opaque for 20 frames, then ease from 255 to
							// 0 over the next 20, and are skipped once alpha reaches 0.
							touchBuildDragFrame_++;
							var alpha = 255;
							if (touchBuildDragFrame_ > 20)
							{
								alpha = bririlin.unity.graph.Graph.Easing(255, 0, 20, touchBuildDragFrame_ - 20, 0);
							}
							if (alpha > 0)
							{
								g.SetRenderMode(1, alpha);
								var cell = GetCurCellLocation();
								var iso = apdat_.GetIsometric(cell[0], cell[1]);
								// The marks surround the cursor cell: its isometric point plus
								// (30,15) is shifted by the camera and scaled by scale_ percent.
								// For example, iso (100,50), camera (40,20) and scale 200 give x =
								// (100+30-40)*200/100 = 180 and y = VIEW_Y + 90.
								var limitX = 0 + (iso[0] + 30 - camX_) * scale_ / 100;
								var limitY = VIEW_Y + (iso[1] + 15 - camY_) * scale_ / 100;
								apdat_.resGame_.DrawSeb(g, limitX + 60, limitY - 30, 72, 0);
								apdat_.resGame_.DrawSeb(g, limitX + 60, limitY + 30, 72, 1);
								apdat_.resGame_.DrawSeb(g, limitX - 60, limitY + 30, 72, 2);
								apdat_.resGame_.DrawSeb(g, limitX - 60 - 2, limitY - 30 - 7, 72, 3);
								g.SetRenderMode();
							}
							// While dragging, an edge strip and arrow are drawn for each side the
							// touch is within 24 pixels of. For the top this means y below 48, 24
							// pixels past the bar. Near a corner two edges show at once.
							int cursorX = view_.lastTouchX;
							int cursorY = view_.lastTouchY;
							int width = VIEW_W;
							// The bottom 22 pixels are excluded because the info bar occupies
							// them.
							int height = VIEW_H - 22;
							if (cursorY < 24 + 24)
							{
								apdat_.DrawSebScale(g, 0, VIEW_Y, apdat_.resGame_.seb[70], 0, width, - 1);
								apdat_.resGame_.DrawSeb(g, 0 + width / 2, 24, 71, 0);
							}
							if (cursorX > 0 + width - 24)
							{
								apdat_.DrawSebScale(g, 0 + width, VIEW_Y, apdat_.resGame_.seb[70], 1, - 1, height);
								apdat_.resGame_.DrawSeb(g, 0 + width, VIEW_Y + height / 2, 71, 1);
							}
							if (cursorY > VIEW_Y + height - 24)
							{
								apdat_.DrawSebScale(g, 0, VIEW_Y + height, apdat_.resGame_.seb[70], 2, width, - 1);
								apdat_.resGame_.DrawSeb(g, 0 + width / 2, VIEW_Y + height, 71, 2);
							}
							if (cursorX < 24)
							{
								apdat_.DrawSebScale(g, 0, VIEW_Y, apdat_.resGame_.seb[70], 3, - 1, height);
								apdat_.resGame_.DrawSeb(g, 0, VIEW_Y + height / 2, 71, 3);
							}
						}
					}
				}
			}
			g.ClearClip();
			// The side soft width is removed from both sides. If what remains is under 240, the
			// bar is laid out at 240 logical pixels under a scale of zoomWidth/240; 180 pixels,
			// for instance, gives 0.75. zoomX and zoomedScreenY go by reference into
			// BeginLocalCoordination, and later drawing uses the values it leaves.
			var softWidth = view_.GetSideSoftWidth();
			var zoomX = softWidth;
			var zoomWidth = view_.GetGameWidth() - softWidth * 2;
			var zoomedScreenY = VIEW_Y + VIEW_H;
			var zoomed = false;
			if (zoomWidth < 240)
			{
				g.PushMatrix(bririlin.unity.ui.Matrix.ScaleTemporary(zoomWidth / (float)(240), zoomWidth / (float)(240), 0, 0));
				g.BeginLocalCoordination(ref zoomX, ref zoomedScreenY);
				zoomWidth = 240;
				zoomed = true;
			}
			// offX is the right edge of the bar; prices are right-aligned 8 pixels in from it.
			var offX = zoomX + zoomWidth;
			var buildExplainLeftX = 32;
			if (state_ == 1)
			{
				var cm = apdat_.chipModels_[buildNo_];
				var name = cm.name_;
				var price = cm.price_;
				apdat_.DrawSebScale(g, zoomX, zoomedScreenY - 22, apdat_.resGame_.seb[8], 0, zoomWidth, - 1);
				// While buildEffectWait_ is positive only the model name is shown. After that the
				// bar shows the cursor cell's address and the price where building is permitted,
				// or a reason text where it is not.
				if (buildEffectWait_ > 0)
				{
					var explain = MyFormBase.LT("", name);
					g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
					g.DrawString(explain, zoomX + 8, zoomedScreenY - 17 + 1, 17);
				}
				else
				{
					// A value of -1 in either variable means nothing to draw. With no cursor chip,
					// reason code 1 is used; on a forbidden cell the code comes from buildPerInfo_
					// for that cell.
					var impossibleResult = - 1;
					var priceValue = - 1;
					var cursorChip = GetCursorChip();
					if (cursorChip != null)
					{
						if (buildPermissions_[cursorChip.yi_][cursorChip.xi_])
						{
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
							g.DrawString(MyFormBase.LT("住所(<0>,<1>)", cursorChip.xi_ + "\t" + cursorChip.yi_), zoomX + 8, zoomedScreenY - 17 + 1, 17);
							priceValue = price;
						}
						else
						{
							impossibleResult = buildPerInfo_[cursorChip.yi_][cursorChip.xi_];
						}
					}
					else
					{
						impossibleResult = 1;
					}
					if (priceValue != - 1)
					{
						var priceText = MyFormBase.YEN(priceValue);
						// A price above save_.lngs[0] is drawn red, otherwise blue. The same rule
						// repeats for every state below.
						if (priceValue > apdat_.save_.lngs[0])
						{
							g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
						}
						else
						{
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 200));
						}
						g.DrawString(priceText, offX - 8, zoomedScreenY - 17 + 1, 4);
					}
					if (impossibleResult != - 1)
					{
						var explain = GetBuildImpossibleExplain(impossibleResult);
						g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
						g.DrawString(explain, zoomX + 8, zoomedScreenY - 17 + 1, 17);
					}
				}
			}
			if (state_ == 3)
			{
				var price = - 1;
				apdat_.DrawSebScale(g, zoomX, zoomedScreenY - 22, apdat_.resGame_.seb[8], 0, zoomWidth, - 1);
				var cursorChip = GetCursorChip();
				// With no start chosen, state 3 shows the name and removal cost of a permitted
				// chip under the cursor. Once a start is chosen it asks how far to remove, and
				// price 0 keeps the price hidden.
				if (buildRoadStartX_ == -1)
				{
					string name = null;
					if (cursorChip != null && cursorChip.GetModel() != null)
					{
						if (buildPermissions_[cursorChip.yi_][cursorChip.xi_])
						{
							var cm = cursorChip.GetModel();
							name = cm.name_;
							price = cm.removal_;
						}
					}
					if (name != null)
					{
						g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
						g.DrawString(MyFormBase.LT("", name), zoomX + 8, zoomedScreenY - 17 + 1, 17);
					}
				}
				else
				{
					g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
					g.DrawString("どこまで撤去しますか？", zoomX + 8, zoomedScreenY - 17 + 1, 17);
					price = 0;
				}
				if (price > 0)
				{
					var priceText = MyFormBase.YEN(price);
					if (price > apdat_.save_.lngs[0])
					{
						g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
					}
					else
					{
						g.SetColor(Graphics.GetColorOfRGB(0, 0, 200));
					}
					g.DrawString(priceText, offX - 8, zoomedScreenY - 17 + 1, 4);
				}
			}
			if (state_ == 2)
			{
				var name = apdat_.chipModels_[buildNo_].name_;
				apdat_.DrawSebScale(g, zoomX, zoomedScreenY - 22, apdat_.resGame_.seb[8], 0, zoomWidth, - 1);
				// Before a start point, state 2 shows the model name. After it, the bar prompts
				// how far to lay, and the price comes from GetBuildRoadPrice; it is hidden when
				// that returns -1.
				if (buildRoadStartX_ == -1)
				{
					g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
					g.DrawString(MyFormBase.LT("", name), zoomX + 8, zoomedScreenY - 17 + 1, 17);
				}
				else
				{
					g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
					g.DrawString("どこまで敷きますか？", zoomX + 8, zoomedScreenY - 17 + 1, 17);
					var priceValue = GetBuildRoadPrice();
					if (priceValue != - 1)
					{
						var priceText = MyFormBase.YEN(priceValue);
						if (priceValue > apdat_.save_.lngs[0])
						{
							g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
						}
						else
						{
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 200));
						}
						g.DrawString(priceText, offX - 8, zoomedScreenY - 17 + 1, 4);
					}
				}
			}
			if (state_ == 4)
			{
				var price = - 1;
				apdat_.DrawSebScale(g, zoomX, zoomedScreenY - 22, apdat_.resGame_.seb[8], 0, zoomWidth, - 1);
				var cursorChip = GetCursorChip();
				// With nothing picked (buildNo_ of -1), a permitted chip under the cursor is named
				// with a fixed price of 5000. A chip of model type 3 gets a text saying lanes
				// can't be relocated, and anything else gets a prompt to choose a facility.
				if (buildNo_ == -1)
				{
					string name = null;
					if (cursorChip != null && cursorChip.GetModel() != null)
					{
						if (buildPermissions_[cursorChip.yi_][cursorChip.xi_])
						{
							var cm = cursorChip.GetModel();
							name = cm.name_;
						}
					}
					if (name != null)
					{
						g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
						g.DrawString(MyFormBase.LT("", name), zoomX + 8, zoomedScreenY - 17 + 1, 17);
						price = 5000;
					}
					else if (cursorChip != null && cursorChip.GetModelType() == 3)
					{
						g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
						g.DrawString("レーンは配置替え出来ません", zoomX + 8, zoomedScreenY - 17 + 1, 17);
					}
					else
					{
						g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
						g.DrawString("どの施設を配置換えしますか？", zoomX + 8, zoomedScreenY - 17 + 1, 17);
					}
				}
				else
				{
					g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
					// With a facility picked, staying on its source cell shows a move prompt if
					// the frame is unchanged, or an in-place rotation with no price otherwise. Any
					// other cell asks where to place it, at 5000.
					if (cursorChip.xi_ == replaceFromX_ && cursorChip.yi_ == replaceFromY_)
					{
						if (buildFrame_ == cursorChip.GetFrame())
						{
							g.DrawString("どこに移動しますか？", zoomX + 8, zoomedScreenY - 17 + 1, 17);
						}
						else
						{
							g.DrawString("その場で回転します", zoomX + 8, zoomedScreenY - 17 + 1, 17);
						}
					}
					else
					{
						g.DrawString("どこに配置しますか？", zoomX + 8, zoomedScreenY - 17 + 1, 17);
						price = 5000;
					}
				}
				if (price > 0)
				{
					var priceText = MyFormBase.YEN(price);
					if (price > apdat_.save_.lngs[0])
					{
						g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
					}
					else
					{
						g.SetColor(Graphics.GetColorOfRGB(0, 0, 200));
					}
					g.DrawString(priceText, offX - 8, zoomedScreenY - 17 + 1, 4);
				}
			}
			if (state_ == 0)
			{
				// The trial-recipe panel is drawn only while a trial recipe exists and Active() is
				// true. It sits 30 pixels above the bar's bottom.
				if (apdat_.trialRecipe_ != null)
				{
					if (Active())
					{
						var recipe = apdat_.trialRecipe_;
						var adjustY = zoomedScreenY - 30;
						apdat_.DrawSebScale(g, zoomX, adjustY, apdat_.resGame_.seb[66], 0, zoomWidth, - 1);
						var zoomRatio = zoomWidth / (float)(240);
						var curX = 3;
						var sy = adjustY + 4;
						var ellipticalY = sy + 2;
						apdat_.resCom_.DrawSeb(g, zoomX + curX * zoomRatio, ellipticalY, 50);
						// The current ingredient comes from the (i, j) pair stored at
						// trialIngredientProgress_, looked up in the recipe's contents_. If
						// trialMaxTime_ is zero, the meter is drawn as 100 of 100 instead of time
						// over max.
						if (apdat_.trialIngredients_.elementCount > 0)
						{
							var ingredient = (int[])(apdat_.trialIngredients_.elementData[apdat_.trialIngredientProgress_]);
							var i = ingredient[0];
							var j = ingredient[1];
							var pIndex = apdat_.trialRecipe_.contents_[i][j];
							apdat_.DrawIcon(g, zoomX + (int)(curX * zoomRatio), ellipticalY, apdat_.ingredientData_[pIndex], recipe.cookType_, false, apdat_.trialIngredientProgress_ == 0);
							if (apdat_.trialMaxTime_ == 0)
							{
								apdat_.DrawMeter(g, zoomX + (int)(curX * zoomRatio), ellipticalY + 16, (int)(64 * zoomRatio), 100, 100);
							}
							else
							{
								apdat_.DrawMeter(g, zoomX + (int)(curX * zoomRatio), ellipticalY + 16, (int)(64 * zoomRatio), apdat_.trialTime_, apdat_.trialMaxTime_);
							}
							curX += 14;
							// When save_.ints[10] is 1, the ingredient name is drawn bold in white
							// with a second colour; otherwise it is plain blue text.
							if (apdat_.save_.ints[10] == 1)
							{
								g.SetColor(255, 255, 255);
								g.DrawStringBold(MyFormBase.LF("8,,+2"), apdat_.ingredientData_[pIndex].name_, zoomX + (int)((curX + (70 - curX) / 2 + 1) * zoomRatio), ellipticalY + 1, Graphics.GetColorOfRGB(60, 160, 255), 2);
							}
							else
							{
								g.SetColor(0, 0, 200);
								g.DrawString(MyFormBase.LF("8,,+2"), apdat_.ingredientData_[pIndex].name_, zoomX + (int)((curX + (70 - curX) / 2 + 1) * zoomRatio), ellipticalY + 1, 2);
							}
						}
						// zstep is the 70-pixel left part of the 240-wide panel; the popup windows
						// are positioned relative to it.
						var zstep = 70;
						var upPopNum = 0;
						var addColNum = 0;
						// Each of the four elements gets an evenly divided slot from x 72 to 240.
						for (var i = 0; i < 4; i ++)
						{
							var ls = apdat_.GetEvenlyDivisionArea(72, 240, 1, i, 4);
							if (apdat_.trialStatusRankUpEffect_[i] != 0)
							{
								apdat_.trialStatusRankUpEffect_[i] = (apdat_.trialStatusRankUpEffect_[i] + 1) % 60;
							}
							var ssy = adjustY;
							// trialStatusEffect_[i] drives a hop for each element. Frames 1 to 10
							// ease up 5 pixels, 11 to 17 hold at -5, and 18 to 23 ease back from
							// -7. At 24 the counter resets to 0.
							if (apdat_.trialStatusEffect_[i] > 0)
							{
								if (apdat_.trialStatusEffect_[i] <= 10)
								{
									ssy = bririlin.unity.graph.Graph.Easing(adjustY, adjustY - 5, 3, apdat_.trialStatusEffect_[i], 90);
								}
								else if (apdat_.trialStatusEffect_[i] >= 18)
								{
									ssy = bririlin.unity.graph.Graph.Easing(adjustY - 7, adjustY, 5, apdat_.trialStatusEffect_[i] - 18, - 90);
								}
								else
								{
									ssy = adjustY - 5;
								}
								// From frame 10 the counter is held while trialStatusAdd_[i] is
								// nonzero, and each frame moves one point toward zero. An add of
								// 3, for example, pauses the hop for 3 frames before it resumes.
								if (apdat_.trialStatusEffect_[i] >= 10)
								{
									if (apdat_.trialStatusAdd_[i] > 0)
									{
										apdat_.trialStatusAdd_[i]--;
										// Points rise only below rank 30. Reaching
										// GetRankUpPoint(i) raises the rank, clears the points,
										// starts the rank-up effect and counts toward the quality
										// or value tally by IsQualityElement.
										if (recipe.elementRank_[i] < 30)
										{
											recipe.elementsPoint_[i]++;
											if (recipe.elementsPoint_[i] >= recipe.GetRankUpPoint(i))
											{
												recipe.elementRank_[i]++;
												recipe.elementsPoint_[i] = 0;
												apdat_.trialStatusRankUpEffect_[i] = 1;
												if (game.Recipe.IsQualityElement(i))
												{
													upPopNum++;
												}
												else
												{
													addColNum++;
												}
											}
										}
									}
									else if (apdat_.trialStatusAdd_[i] < 0)
									{
										apdat_.trialStatusAdd_[i]++;
										recipe.elementsPoint_[i]--;
										// Falling below zero points drops a rank and sets the
										// points to one under that rank's threshold. At rank 1 or
										// lower the points just stay at 0.
										if (recipe.elementsPoint_[i] < 0)
										{
											if (recipe.elementRank_[i] <= 1)
											{
												recipe.elementsPoint_[i] = 0;
											}
											else
											{
												recipe.elementRank_[i]--;
												recipe.elementsPoint_[i] = recipe.GetRankUpPoint(i) - 1;
												if (game.Recipe.IsQualityElement(i))
												{
													upPopNum--;
												}
												else
												{
													addColNum--;
												}
											}
										}
									}
									else
									{
										apdat_.trialStatusEffect_[i] += 1;
									}
								}
								else
								{
									apdat_.trialStatusEffect_[i] += 1;
								}
								if (apdat_.trialStatusEffect_[i] >= 24)
								{
									apdat_.trialStatusEffect_[i] = 0;
								}
							}
							apdat_.resCom_.DrawSeb(g, zoomX + ls[0] * zoomRatio, ssy + 4, 54, i);
							var gaugeX = ls[0] + 13;
							var gaugeEnd = ls[1] - 5;
							var gaugeY = ssy + 21;
							var numberYAdjust = 7;
							apdat_.resGame_.DrawSeb(g, zoomX + gaugeX * zoomRatio, gaugeY, 67, 0);
							var rate = 1000;
							if (recipe.elementRank_[i] < 30)
							{
								// The gauge fills in thousandths of the points over
								// GetRankUpPoint(i) - 1, and is full at rank 30. For example, 4
								// points against a threshold of 9 gives 4*1000/8 = 500.
								rate = recipe.elementsPoint_[i] * 1000 / (recipe.GetRankUpPoint(i) - 1);
							}
							apdat_.DrawSeb(g, (int)(zoomX + gaugeX * zoomRatio), gaugeY, apdat_.resGame_.seb[67], apdat_.resGame_.img, 1, rate, 1000);
							apdat_.DrawNumImage(g, 44, recipe.elementsPoint_[i], zoomX + (int)((ls[0] + 12) * zoomRatio), gaugeY + numberYAdjust, 0, 68);
							apdat_.resCom_.DrawSebAnchor(g, zoomX + (gaugeEnd - 1) * zoomRatio, ssy + 9 + 11, 78, recipe.elementRank_[i], 68);
						}
						// Active rank-up popups count frames and wrap to 0 after 60, which ends
						// them.
						for (int i = 0; i < apdat_.trialRankUpQualityValue_.Length; i ++) if (apdat_.trialRankUpQualityValue_[i][0] != 0)
						{
							apdat_.trialRankUpQualityValue_[i][0] = (apdat_.trialRankUpQualityValue_[i][0] + 1) % 60;
						}
						// Each popup row holds frame, new rank, old rank and an alternation bit. A
						// row started while the other row is active takes the opposite bit. The
						// recipe's rank then moves by the net count.
						if (upPopNum != 0)
						{
							apdat_.trialRankUpQualityValue_[0][0] = 1;
							apdat_.trialRankUpQualityValue_[0][1] = recipe.qualityRank_ + upPopNum;
							apdat_.trialRankUpQualityValue_[0][2] = recipe.qualityRank_;
							apdat_.trialRankUpQualityValue_[0][3] = 0;
							if (apdat_.trialRankUpQualityValue_[1][0] != 0)
							{
								apdat_.trialRankUpQualityValue_[0][3] = (apdat_.trialRankUpQualityValue_[1][3] + 1) % 2;
							}
							recipe.qualityRank_ += upPopNum;
						}
						if (addColNum != 0)
						{
							apdat_.trialRankUpQualityValue_[1][0] = 1;
							apdat_.trialRankUpQualityValue_[1][1] = recipe.valueRank_ + addColNum;
							apdat_.trialRankUpQualityValue_[1][2] = recipe.valueRank_;
							apdat_.trialRankUpQualityValue_[1][3] = 0;
							if (apdat_.trialRankUpQualityValue_[0][0] != 0)
							{
								apdat_.trialRankUpQualityValue_[1][3] = (apdat_.trialRankUpQualityValue_[0][3] + 1) % 2;
							}
							recipe.valueRank_ += addColNum;
						}
						var popupHeight = apdat_.GetPopupMessageHeight();
						for (var i = 0; i < apdat_.trialRankUpQualityValue_.Length; i ++)
						{
							var ar = apdat_.trialRankUpQualityValue_[i];
							// Rows are skipped once finished, or when the gains and losses
							// cancelled out.
							if (ar[0] == 0 || ar[1] == ar[2])
							{
								continue;
							}
							int sty;
							var zbase = zoomedScreenY;
							// A rise eases the window from 20 to 31 pixels above the base and bobs
							// it one pixel every 4 frames between frames 13 and 52. A drop eases
							// it from 42 to 31 above the base. Both are then lifted by the popup
							// message height.
							if (ar[1] > ar[2])
							{
								sty = bririlin.unity.graph.Graph.Easing(zbase - 20, zbase - 31, 5, ar[0], 50);
								if (ar[0] >= 13 & ar[0] < 53)
								{
									sty -= (1 + (ar[0] - 13) / 4) % 2;
								}
							}
							else
							{
								sty = bririlin.unity.graph.Graph.Easing(zbase - 42, zbase - 31, 5, ar[0], 50);
							}
							sty -= popupHeight;
							if (sty + 20 > buildExplainLeftX)
							{
								buildExplainLeftX = sty + 20;
							}
							if (i == 0)
							{
								// The quality window widens by 10 for a negative change. It is
								// centred a quarter of the way across the area right of zstep: 70
								// + 170/4 = 112.
								var val = ar[1] - ar[2];
								var windowWidth = 39;
								if (val < 0)
								{
									windowWidth += 10;
								}
								var msgLeftX = zstep + (240 - zstep) / 4;
								apdat_.DrawFukidashiWindow(g, zoomX + (int)(msgLeftX * zoomRatio), sty, windowWidth);
								var msg = "品質";
								var sbias = 0;
								var sybias = 0;
								// In en-US the label shifts 6 pixels left and 1 down.
								if (Language.GetLanguageCode() == "en-US")
								{
									sbias = - 6;
									sybias = 1;
								}
								sty -= 15;
								msgLeftX -= windowWidth / 2;
								g.SetColor(208, 214, 192);
								g.DrawString(MyFormBase.LF("10,,"), msg, zoomX + msgLeftX * zoomRatio + sbias, sty + 1 + sybias, 17);
								g.SetColor(34, 78, 87);
								g.DrawString(MyFormBase.LF("10,,"), msg, zoomX + msgLeftX * zoomRatio + sbias, sty + sybias, 17);
								msgLeftX += 26;
								apdat_.resCom_.DrawSeb(g, zoomX + msgLeftX * zoomRatio, sty - 2, 34, val > 0? (0): (1));
							}
							else
							{
								// The value row shows the price difference between the two ranks,
								// divided by 100 when sysSave_.ints[17] is 1 in en-US or ja-JP. It
								// is centred at 70 + 42*3 = 196, but a 75-wide window would reach
								// 233. It is therefore pulled back to 230 - 37 = 193.
								var val = game.Recipe.GetPrice(ar[1]) - game.Recipe.GetPrice(ar[2]);
								if (Language.GetLanguageCode() == "en-US" || Language.GetLanguageCode() == "ja-JP")
								{
									if (apdat_.sysSave_.ints[17] == 1)
									{
										val /= 100;
									}
								}
								var windowWidth = 75;
								if (val < 0)
								{
									windowWidth += 10;
								}
								var msgLeftX = zstep + (240 - zstep) / 4 * 3;
								if (msgLeftX + windowWidth / 2 > 240 - 10)
								{
									msgLeftX = 240 - 10 - windowWidth / 2;
								}
								apdat_.DrawFukidashiWindow(g, zoomX + (int)(msgLeftX * zoomRatio), sty, windowWidth);
								var msg = "価格";
								sty -= 15;
								msgLeftX -= windowWidth / 2;
								g.SetColor(208, 214, 192);
								g.DrawString(MyFormBase.LF("10,,+1"), msg, zoomX + msgLeftX * zoomRatio, sty + 1, 17);
								g.SetColor(34, 78, 87);
								g.DrawString(MyFormBase.LF("10,,+1"), msg, zoomX + msgLeftX * zoomRatio, sty, 17);
								// Other languages draw the amount with DrawMoney. en-US and ja-JP
								// draw a unit sprite chosen by sysSave_.ints[17], then the number.
								if (Language.GetLanguageCode() != "en-US" && Language.GetLanguageCode() != "ja-JP")
								{
									msgLeftX += 25;
									msgLeftX += 10;
									apdat_.DrawMoney(g, (int)(msgLeftX * zoomRatio) + 22, sty + 1 + 1, JMath.Abs(val), 4, 39, true);
								}
								else
								{
									msgLeftX += 25;
									apdat_.resCom_.DrawSeb(g, zoomX + msgLeftX * zoomRatio, sty + 1, 39, (apdat_.sysSave_.ints[17] == 0)? 11: 12);
									msgLeftX += 10;
									apdat_.DrawNumImage(g, 39, JMath.Abs(val), zoomX + (int)(msgLeftX * zoomRatio), sty + 1);
								}
								msgLeftX += 28;
								apdat_.resCom_.DrawSeb(g, zoomX + msgLeftX * zoomRatio, sty - 2, 34, (val > 0)? (0): (1));
							}
						}
					}
				}
			}
			// The scale matrix and local coordinates must be closed before the unscaled popups and
			// badge are drawn.
			if (zoomed)
			{
				g.EndLocalCoordination();
				g.PopMatrix();
			}
			if (apdat_.IsTopForm(this))
			{
				if (changeScene)
				{
					// Popup messages are clipped above the bottom overlays. In state 0 with a
					// trial recipe, 30 pixels are reserved for the trial panel. States 1 to 3
					// reserve 22 pixels for the bar and pass speed 100 instead of -1.
					if (state_ == 0 || state_ == 1 || state_ == 2 || state_ == 3)
					{
						var maxY = VIEW_Y + VIEW_H;
						if (state_ == 0 && apdat_.trialRecipe_ != null)
						{
							maxY -= 30;
						}
						int speedY;
						if (state_ == 1 || state_ == 2 || state_ == 3)
						{
							maxY -= 22;
							speedY = 100;
						}
						else
						{
							speedY = - 1;
						}
						g.SetClip(0, 24, VIEW_W, maxY - VIEW_Y);
						apdat_.DrawPopupMessage(g, maxY, speedY);
						apdat_.DrawPopupMessage(g, maxY, true, speedY);
						g.ClearClip();
					}
				}
			}
			if (apdat_.IsTopForm(this) && changeScene)
			{
				// popularityFrame_ animates the badge: its clip height opens from 0 to 23 over
				// frames 0 to 7, stays full, then closes after frame 52. The clip stays centred on
				// the badge row. The arrow points up for a gain, down for a loss and is absent at
				// zero.
				if (popularityFrame_ != - 1)
				{
					var popX = 25;
					var popWidth = 23;
					if (popularityFrame_ < 8)
					{
						popWidth = bririlin.unity.graph.Graph.Easing(0, 23, 8, popularityFrame_, 50);
					}
					else if (popularityFrame_ > 52)
					{
						popWidth = bririlin.unity.graph.Graph.Easing(23, 0, 8, popularityFrame_ - 52, - 50);
					}
					if (popWidth > 0)
					{
						g.SetClip(0, popX + (23 - popWidth) / 2, 240, popWidth);
						apdat_.resGame_.DrawSeb(g, 1, popX, 53);
						apdat_.DrawNumImage(g, 83, JMath.Abs(popularityAdd_), 54, popX + 5, 0, 4);
						if (popularityAdd_ > 0)
						{
							apdat_.resCom_.DrawSeb(g, 60, popX + 4, 34, 0);
						}
						else if (popularityAdd_ < 0)
						{
							apdat_.resCom_.DrawSeb(g, 55, popX + 4, 34, 1);
						}
						g.ClearClip();
					}
				}
			}
			// The FPS counter shows under Config.PTW, or when both SHOW_FPS and SHOW_DEBUG are
			// set, but not while the form manager is paused.
			if (Config.PTW || (Config.SHOW_FPS && Config.SHOW_DEBUG))
			{
				if (!formMan_.IsPause())
				{
					g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
					apdat_.DrawNumImage(g, 26, formMan_.GetFps(), 5, 30);
				}
			}
			errLine_ = 33;
		}
	}
}
