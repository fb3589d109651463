/*
 * Handles per-frame input and drawing for the main game screen, and builds the depth-sorted object
 * list for each frame. Key advances the focus countdown, moves the cursor and then branches on
 * state_: 0 handles free browsing and focus on people or sushi, 1 places single buildings, 2 lays
 * roads, 3 demolishes, and 4 moves or rotates an existing building. The build modes share
 * buildNo_, buildFrame_, buildPermissions_, buildRoadStartX_/Y_ and buildEffectWait_.
 * RotateBuildModel updates these fields when the rotate soft label is pressed. DrawTopBar renders
 * the date, clock, season icon and money. MakeZObjects queues people, speech balloons, status
 * icons and counter plates through apdat_.InsertGameObject, then draws the 3D effects.
 */
namespace form
{
	using data;
	using game;
	using java.lang;
	using bririlin.unity.graph;
	using bririlin.unity.math;
	using bririlin.unity.ui;
	using bririlin.unity.util;
	using main;
	
	public partial class GameForm : MyFormBase
	{
		/// <summary>
		/// Returns false when a focus action pushes a sub form, returns the result of Push for chip
		/// and dialog sub forms, and returns true otherwise. This includes the state 3 branch that
		/// diverts into StartCatch.
		/// </summary>
		public bool Key()
		{
			long num = JSystem.CurrentTimeMillis();
			// Time since the previous call, clamped to 0..1000 ms. For example, a call that comes
			// 3 s after the last one stores 1000.
			this.diffKeyTime_ = AppData.Clamp(num - this.lastKeyTime_, 0L, 1000L);
			this.lastKeyTime_ = num;
			if (this.state_ == 0)
			{
				// Counts down on every call in state 0 and is reset to 6 whenever a new focus is
				// taken. A focus the cursor has left lingers for about six calls before it is
				// dropped.
				this.focusWait_--;
				Human human = null;
				Sushi sushi = null;
				// Cursor position in screen/map pixels, read from the save data that MoveCursor
				// updates.
				int x = apdat_.save_.ints[5];
				int y = apdat_.save_.ints[6];
				// True when the cursor moved during this call. Only then are the focus targets
				// picked again from scratch.
				bool flag = this.MoveCursor();
				if (flag)
				{
					for (int i = 0; i < apdat_.allHumans_.elementCount; i++)
					{
						Human human2 = (Human)apdat_.allHumans_.elementData[i];
						if (human2.type_ == 1 && human2.draw_)
						{
							int[] array = human2.paintInfo_[0];
							// The hit box is 15 by 25 px, placed 7 px left of and 25 px above the
							// person's paint anchor. For example, with anchor x 100 and offset 0,
							// x must fall strictly between 93 and 108.
							int num2 = array[5] - human2.paintCalcOffsetX_ - 7;
							int num3 = array[6] - human2.paintCalcOffsetY_ - 25;
							bool flag2 = num2 < x && x < num2 + 15 && num3 < y && y < num3 + 25;
							if (flag2 && human2.Visible())
							{
								human = human2;
								break;
							}
						}
					}
					sushi = this.GetNearestSushi(x, y, 7);
					// The else-if chain means that while a person is still focused and none is
					// under the cursor, a sushi under the cursor is not focused yet. The old focus
					// is dropped only when the cursor sits on a selectable chip or focusWait_ runs
					// out.
					if (human == null && this.focus_ != null)
					{
						MapChip cursorChip = this.GetCursorChip();
						if (cursorChip != null && cursorChip.CheckSelect())
						{
							this.focus_ = null;
						}
						if (this.focusWait_ <= 0)
						{
							this.focus_ = null;
						}
					}
					else if (sushi == null && this.focusSushi_ != null)
					{
						MapChip cursorChip2 = this.GetCursorChip();
						if (cursorChip2 != null && cursorChip2.CheckSelect())
						{
							this.focusSushi_ = null;
						}
						if (this.focusWait_ <= 0)
						{
							this.focusSushi_ = null;
						}
					}
					else if (human != null)
					{
						this.focus_ = human;
						this.focusSushi_ = null;
						this.focusWait_ = 6;
					}
					else if (sushi != null)
					{
						this.focus_ = null;
						this.focusSushi_ = sushi;
						this.focusWait_ = 6;
					}
					// Any manual cursor movement stops the cursor from following its target.
					this.trackingFocus_ = false;
				}
				else if (!this.trackingFocus_ && this.cursorHideWait_ > 0)
				{
					for (int j = 0; j < apdat_.allHumans_.elementCount; j++)
					{
						Human human3 = (Human)apdat_.allHumans_.elementData[j];
						if (human3.type_ != 1 || !human3.draw_ || !human3.Visible())
						{
							continue;
						}
						int[] array2 = human3.paintInfo_[0];
						if (BririlinMath.CheckHitPointRect(x, y, array2[5] - human3.paintCalcOffsetX_ - 7, array2[6] - human3.paintCalcOffsetY_ - 25, 15, 25))
						{
							human = human3;
							break;
						}
					}
					sushi = this.GetNearestSushi(x, y, 7);
					if (human != null)
					{
						this.focus_ = human;
						this.focusSushi_ = null;
						this.focusWait_ = 6;
					}
					else if (sushi != null)
					{
						this.focus_ = null;
						this.focusSushi_ = sushi;
						this.focusWait_ = 6;
					}
				}
				// While tracking, the cursor follows the target. A sushi is followed only while
				// its state_ is 0, and tracking ends when it leaves that state or when no target
				// remains.
				if (this.trackingFocus_)
				{
					if (this.focusSushi_ != null)
					{
						if (this.focusSushi_.state_ == 0)
						{
							int[] lanePosition = (this.focusSushi_.lane_ != null) ? this.focusSushi_.lane_.GetLanePosition(this.focusSushi_.pos_) : null;
							this.SetCursor(lanePosition[0], lanePosition[1]);
						}
						else
						{
							this.focusSushi_ = null;
							this.trackingFocus_ = false;
						}
					}
					else if (this.focus_ != null)
					{
						// Places the cursor 10 px above the top of the focused person's height.
						this.SetCursor(this.focus_.drawX_, this.focus_.drawY_ - this.focus_.GetHeight() - 10);
					}
					else
					{
						this.trackingFocus_ = false;
					}
				}
				// The same key pulse test is the confirm action in every state handled here.
				if (this.canvas_.CheckKeyPulse(1048576))
				{
					if (this.focus_ != null)
					{
						// A second confirm on a person who is already being tracked opens sub form
						// 35 for that person. The first confirm goes through StartCatch instead.
						if (this.trackingFocus_)
						{
							SubForm subForm = new SubForm(35);
							subForm.human_ = this.focus_;
							subForm.chara_ = this.focus_.GetCharacter();
							this.Push(subForm);
						}
						else
						{
							this.StartCatch(this.focus_);
						}
						return false;
					}
					if (this.focusSushi_ != null)
					{
						SubForm subForm2 = new SubForm(25);
						// Sub form 25 receives a one-element vector that holds the focused sushi's
						// recipe.
						subForm2.ary1_ = new FastVector();
						subForm2.ary1_.AddElement(this.focusSushi_.recipe_);
						subForm2.sushi_ = this.focusSushi_;
						this.Push(subForm2);
						return false;
					}
					MapChip cursorChip3 = this.GetCursorChip();
					if (cursorChip3 != null && cursorChip3.CheckSelect())
					{
						SubForm subForm3 = new SubForm(22);
						subForm3.mapchip_ = cursorChip3;
						return this.Push(subForm3);
					}
				}
			}
			else if (this.state_ == 1)
			{
				this.MoveCursor();
				MapChip cursorChip4 = this.GetCursorChip();
				// Cancels the build effect countdown when the cursor leaves the cell where the
				// last building was placed, or when it is off the map.
				if (cursorChip4 == null || (this.buildEffectWait_ > 0 && ((int)cursorChip4.xi_ != this.buildEffectX_ || (int)cursorChip4.yi_ != this.buildEffectY_)))
				{
					this.buildEffectWait_ = 0;
				}
				this.AutoBuildRotate();
				if (this.canvas_.CheckKeyPulse(1048576) && cursorChip4 != null)
				{
					ChipModel chipModel = apdat_.chipModels_[this.buildNo_];
					if (this.buildPermissions_[(int)cursorChip4.yi_][(int)cursorChip4.xi_])
					{
						// Money is save_.lngs[0]. When it is short, a dialog is pushed and nothing
						// is charged or built.
						if (chipModel.price_ > apdat_.save_.lngs[0])
						{
							return this.Push(SubForm.MakeDialog("資金が足りません"));
						}
						apdat_.RemovePopupMessages(100);
						apdat_.SubMoney(chipModel.price_, 1);
						apdat_.PlaySe(6);
						this.BuildBefore();
						int widthNum = chipModel.GetWidthNum(this.buildFrame_);
						int heightNum = chipModel.GetHeightNum(this.buildFrame_);
						// Walks the footprint from the cursor cell toward lower x and y. Each cell
						// flagged 4, or holding a type 1 model, gets its current model pushed onto
						// its under-stack unless that model is already there, so the tile beneath
						// stays recorded once the building covers it.
						for (int i = 0; i < heightNum; i++)
						{
							for (int j = 0; j < widthNum; j++)
							{
								int num5 = (int)cursorChip4.xi_ - j;
								int num6 = (int)cursorChip4.yi_ - i;
								MapChip mapChip = apdat_.map_.mapchips_[num6][num5];
								if (mapChip.Check(4) || mapChip.GetModelType() == 1)
								{
									if (!mapChip.CheckEqualUnderStack(mapChip.GetModelId()))
									{
										mapChip.InsertUnderStack(mapChip.GetModelId(), mapChip.GetFrame(), 0);
									}
								}
							}
						}
						// Models flagged 32 are limited stock. haveNum_ is decremented, never
						// below 0, before building, and checked afterwards. When it reaches 0, the
						// mode returns to state 0; otherwise BuildMode is re-entered for the next
						// placement.
						if (chipModel.Check(32))
						{
							apdat_.chipModels_[this.buildNo_].haveNum_ = AppData.ClampMin(apdat_.chipModels_[this.buildNo_].haveNum_ - 1, 0);
						}
						apdat_.map_.Build(this.buildNo_, (int)cursorChip4.xi_, (int)cursorChip4.yi_, false, this.buildFrame_);
						if (apdat_.chipModels_[this.buildNo_].Check(32) && apdat_.chipModels_[this.buildNo_].haveNum_ <= 0)
						{
							apdat_.RemovePopupMessages(100);
							this.ChangeState(0);
						}
						else
						{
							this.BuildMode(this.buildNo_, false, null, this.buildFrame_);
						}
						this.buildEffectX_ = (int)cursorChip4.xi_;
						this.buildEffectY_ = (int)cursorChip4.yi_;
						// Starts a 40-frame effect at the placed cell. The check near the top of
						// this branch clears it if the cursor moves away.
						this.buildEffectWait_ = 40;
						this.BuildAfter();
						this.UpdateAllChair();
						apdat_.map_.ResetFloor();
					}
					else
					{
						return this.Push(SubForm.MakeDialog(this.GetBuildImpossibleExplain(this.buildPerInfo_[(int)cursorChip4.yi_][(int)cursorChip4.xi_])));
					}
				}
				else if (apdat_.IsPushSoftLabel(2))
				{
					apdat_.RemovePopupMessages(100);
					this.ChangeState(0);
				}
				else if (apdat_.IsPushSoftLabel(9))
				{
					this.buildRotate_ = true;
					this.RotateBuildModel();
				}
			}
			else if (this.state_ == 3)
			{
				// Until event 251 has happened, and while save_.ints[34] is positive, entering
				// this state sets hammerExplain_, calls StartCatch on map chip row 30, column 19,
				// and ends the call.
				if (!apdat_.CheckAlreadyEvent(251) && apdat_.save_.ints[34] > 0)
				{
					this.hammerExplain_ = true;
					this.StartCatch(apdat_.map_.mapchips_[30][19]);
					return true;
				}
				this.MoveCursor();
				int[] cellLocation = apdat_.map_.GetCellLocation(apdat_.save_.ints[5], apdat_.save_.ints[6]);
				// During a lane-type (type_ 3) drag, the planned lane list is rebuilt only when
				// the cursor's cell differs from the last recorded cell. constructBlinkWait_ -5
				// restarts the blink cycle.
				if (this.buildRoadStartX_ != -1 && (this.buildLaneLastXi_ != cellLocation[0] || this.buildLaneLastYi_ != cellLocation[1]) && apdat_.chipModels_[this.destructRoadModel_].type_ == 3)
				{
					this.UpdateDestructLaneList();
					this.constructBlinkWait_ = -5;
				}
				if (this.canvas_.CheckKeyPulse(1048576))
				{
					if (this.buildRoadStartX_ != -1)
					{
						apdat_.PlaySe(7);
						this.BuildBefore();
						// Map updates are switched off while the planned lanes are applied, so the
						// lane chains and chip graphics are rebuilt once afterwards instead of per
						// cell.
						apdat_.map_.update_ = false;
						this.ReflectbuildMapLane();
						apdat_.map_.update_ = true;
						apdat_.map_.UpdateLaneChains();
						apdat_.map_.ChangeMapChip();
						this.ResetOffscreen();
						this.DestructMode();
						this.BuildAfter();
					}
					else
					{
						MapChip cursorChip5 = this.GetCursorChip();
						if (cursorChip5 != null && this.buildPermissions_[(int)cursorChip5.yi_][(int)cursorChip5.xi_])
						{
							// Chips flagged 128 start a range demolition: the first confirm
							// records the start cell and the model, and the next confirm applies
							// the range in the branch above.
							if (cursorChip5.Check(128))
							{
								this.destructRoadModel_ = cursorChip5.GetModelId();
								this.buildRoadStartX_ = (int)cursorChip5.xi_;
								this.buildRoadStartY_ = (int)cursorChip5.yi_;
								if (apdat_.chipModels_[this.destructRoadModel_].type_ == 3)
								{
									this.UpdateDestructLaneList();
								}
							}
							else
							{
								ChipModel model = cursorChip5.GetModel();
								MapChip parent = cursorChip5.GetParent();
								// Removing a limited-stock chip (flag 32) returns one unit to its
								// model's haveNum_.
								if (cursorChip5.Check(32))
								{
									int modelId = cursorChip5.GetModelId();
									apdat_.chipModels_[modelId].haveNum_++;
								}
								// Model 43 does not demolish. It records the chip, the area it
								// covers and the current camera, then switches to state 6. The
								// area's top-left is the parent cell minus size-1. For example, a
								// parent at xi 10 with width 3 gives xi 8.
								if (model.id_ == 43)
								{
									this.expandLotChip_ = cursorChip5;
									int xi = (int)parent.xi_ - (parent.GetWidthNum() - 1);
									int yi = (int)parent.yi_ - (parent.GetHeightNum() - 1);
									this.expandLotArea_ = new int[]
									{
										xi,
										yi,
										model.sizeWidth_,
										model.sizeHeight_
									};
									this.expandLotCam_ = new int[]
									{
										this.camX_,
										this.camY_
									};
									this.ChangeState(6);
								}
								else
								{
									apdat_.PlaySe(7);
									apdat_.map_.Destruct(cursorChip5, true);
									this.DestructMode();
								}
							}
						}
					}
					this.UpdateAllChair();
					apdat_.map_.ResetFloor();
				}
				else if (apdat_.IsPushSoftLabel(2))
				{
					this.ResetOffscreen();
					apdat_.RemovePopupMessages(100);
					this.ChangeState(0);
				}
			}
			else if (this.state_ == 2)
			{
				this.MoveCursor();
				int[] cellLocation2 = apdat_.map_.GetCellLocation(apdat_.save_.ints[5], apdat_.save_.ints[6]);
				// Same cell-change test as in demolition, but it uses the model being built.
				if (this.buildRoadStartX_ != -1 && (this.buildLaneLastXi_ != cellLocation2[0] || this.buildLaneLastYi_ != cellLocation2[1]) && apdat_.chipModels_[this.buildNo_].type_ == 3)
				{
					this.UpdateBuildLaneList(this.buildNo_, this.buildFrame_);
					this.constructBlinkWait_ = -5;
				}
				MapChip cursorChip6 = this.GetCursorChip();
				if (this.canvas_.CheckKeyPulse(1048576))
				{
					// The first confirm fixes the road start cell. The second confirm prices,
					// charges and applies the whole planned stretch.
					if (this.buildRoadStartX_ == -1)
					{
						if (cursorChip6 != null)
						{
							this.buildRoadStartX_ = (int)cursorChip6.xi_;
							this.buildRoadStartY_ = (int)cursorChip6.yi_;
							this.SetStateSoftLabel();
							if (apdat_.chipModels_[this.buildNo_].type_ == 3)
							{
								this.UpdateBuildLaneList(this.buildNo_, this.buildFrame_);
							}
						}
					}
					else
					{
						int buildRoadPrice = this.GetBuildRoadPrice();
						if (buildRoadPrice > apdat_.save_.lngs[0])
						{
							return this.Push(SubForm.MakeDialog("資金が足りません"));
						}
						apdat_.PlaySe(6);
						apdat_.SubMoney(buildRoadPrice, 1);
						// The seat count is sampled before and after building. If seats increased,
						// a popup shows the difference.
						int seatTotal = apdat_.GetSeatTotal();
						this.BuildBefore();
						apdat_.map_.update_ = false;
						this.ReflectbuildMapLane();
						apdat_.map_.update_ = true;
						apdat_.map_.UpdateLaneChains();
						apdat_.map_.ChangeMapChip();
						this.ResetOffscreen();
						this.BuildMode(this.buildNo_, false, null, this.buildFrame_);
						this.BuildAfter();
						this.UpdateAllChair();
						apdat_.map_.ResetFloor();
						int seatTotal2 = apdat_.GetSeatTotal();
						if (seatTotal2 > seatTotal)
						{
							apdat_.RemovePopupMessages(100);
							apdat_.AddPopupMessage(0, MyFormBase.LT("座席が <0>つ増えました!!", (long)(seatTotal2 - seatTotal)), 100, 0, 44, 0);
						}
					}
				}
				else if (apdat_.IsPushSoftLabel(2))
				{
					this.ResetOffscreen();
					apdat_.RemovePopupMessages(100);
					this.ChangeState(0);
				}
				else if (apdat_.IsPushSoftLabel(9))
				{
					this.RotateBuildModel();
				}
				else if (apdat_.IsPushSoftLabel(16))
				{
					this.ResetOffscreen();
					apdat_.RemovePopupMessages(100);
					this.buildRoadStartX_ = -1;
					this.buildRoadStartY_ = -1;
					this.SetStateSoftLabel();
				}
			}
			else if (this.state_ == 4)
			{
				this.MoveCursor();
				// buildNo_ -1 means no building has been picked up yet. After pick-up,
				// auto-rotation is skipped while the cursor rests on the source cell with its
				// original frame, so the placement can be confirmed unchanged.
				if (this.buildNo_ != -1 && !this.buildRotate_)
				{
					bool flag4 = true;
					MapChip cursorChip7 = this.GetCursorChip();
					if (cursorChip7 != null && (int)cursorChip7.xi_ == this.replaceFromX_ && (int)cursorChip7.yi_ == this.replaceFromY_ && cursorChip7.GetFrame() == this.buildFrame_)
					{
						flag4 = false;
					}
					if (flag4)
					{
						this.AutoBuildRotate();
					}
				}
				MapChip cursorChip8 = this.GetCursorChip();
				if (this.canvas_.CheckKeyPulse(1048576) && cursorChip8 != null)
				{
					if (this.buildNo_ != -1)
					{
						if (this.buildPermissions_[(int)cursorChip8.yi_][(int)cursorChip8.xi_])
						{
							ChipModel chipModel3 = apdat_.chipModels_[this.buildNo_];
							MapChip mapChip2 = apdat_.map_.mapchips_[this.replaceFromY_][this.replaceFromX_];
							Building building = mapChip2.GetBuilding();
							// Confirming on the source cell either cancels the move when the frame
							// is unchanged, or rotates the building in place. The in-place
							// rotation is not charged.
							if ((int)cursorChip8.xi_ == this.replaceFromX_ && (int)cursorChip8.yi_ == this.replaceFromY_)
							{
								if (cursorChip8.GetFrame() == this.buildFrame_)
								{
									this.ReplaceMode(null);
								}
								else
								{
									// Values carried over from the old building. For type 4
									// models, the staffed person's character index is also kept so
									// that a new person can be created for the rebuilt one.
									int kitchenComfortable_ = building.kitchenComfortable_;
									int num7 = -1;
									if (building.human_ != null && building.model_.type_ == 4)
									{
										num7 = building.human_.characterIndex_;
									}
									// Dust is suppressed only for this in-place teardown and
									// switched back on right after.
									apdat_.map_.destructDust_ = false;
									apdat_.map_.Destruct(cursorChip8, true);
									apdat_.map_.destructDust_ = true;
									for (int k = 0; k < chipModel3.sizeHeight_; k++)
									{
										for (int l = 0; l < chipModel3.sizeHeight_; l++)
										{
											int num8 = (int)cursorChip8.xi_ - l;
											int num9 = (int)cursorChip8.yi_ - k;
											mapChip2 = apdat_.map_.mapchips_[num9][num8];
											if (mapChip2.Check(4) || mapChip2.GetModelType() == 1)
											{
												if (!mapChip2.CheckEqualUnderStack(mapChip2.GetModelId()))
												{
													mapChip2.InsertUnderStack(mapChip2.GetModelId(), mapChip2.GetFrame(), 0);
												}
											}
										}
									}
									mapChip2 = apdat_.map_.Build(chipModel3.id_, (int)cursorChip8.xi_, (int)cursorChip8.yi_, true, this.buildFrame_);
									building = mapChip2.GetBuilding();
									if (num7 != -1)
									{
										if (building.human_ != null)
										{
											apdat_.RemoveHuman(building.human_);
										}
										building.human_ = null;
										Human human = apdat_.CreateHuman(0, num7);
										int[] node = building.GetNode(1, 0);
										human.workshop_ = building;
										human.visit_ = building;
										human.SetVisitNode(node[0]);
										human.h_ = building.model_.height_;
										human.workType_ = 0;
										human.ChangeState(2);
										building.human_ = human;
										// For save_.ints[26] values 2 or 3, the recreated person
										// also gets flag 2 and is switched to state 1.
										if (apdat_.save_.ints[26] == 3 || apdat_.save_.ints[26] == 2)
										{
											human.flag_ |= 2;
											human.ChangeState(1);
										}
									}
									building.kitchenComfortable_ = kitchenComfortable_;
									this.ReplaceMode(null);
								}
							}
							else
							{
								// Moving to another cell destroys the source, charges a flat 5000,
								// builds at the target and copies kitchenComfortable_ and
								// chairLevel_ across.
								int kitchenComfortable2 = building.kitchenComfortable_;
								int chairLevel_ = building.chairLevel_;
								apdat_.map_.Destruct(mapChip2, true);
								apdat_.PlaySe(6);
								apdat_.SubMoney(5000, 1);
								this.BuildBefore();
								for (int m = 0; m < chipModel3.sizeHeight_; m++)
								{
									for (int n = 0; n < chipModel3.sizeHeight_; n++)
									{
										int num10 = (int)cursorChip8.xi_ - n;
										int num11 = (int)cursorChip8.yi_ - m;
										mapChip2 = apdat_.map_.mapchips_[num11][num10];
										if (mapChip2.Check(4) || mapChip2.GetModelType() == 1)
										{
											if (!mapChip2.CheckEqualUnderStack(mapChip2.GetModelId()))
											{
												mapChip2.InsertUnderStack(mapChip2.GetModelId(), mapChip2.GetFrame(), 0);
											}
										}
									}
								}
								mapChip2 = apdat_.map_.Build(chipModel3.id_, (int)cursorChip8.xi_, (int)cursorChip8.yi_, false, this.buildFrame_);
								building = mapChip2.GetBuilding();
								building.kitchenComfortable_ = kitchenComfortable2;
								building.chairLevel_ = chairLevel_;
								this.ReplaceMode(null);
								this.buildEffectWait_ = 40;
								this.BuildAfter();
								apdat_.map_.ResetFloor();
							}
						}
					}
					else if (this.buildPermissions_[(int)cursorChip8.yi_][(int)cursorChip8.xi_])
					{
						// Picking a building requires at least 5000 money, the fixed cost charged
						// when the move is completed.
						if (5000L > apdat_.save_.lngs[0])
						{
							return this.Push(SubForm.MakeDialog("資金が足りません"));
						}
						this.ReplaceMode(cursorChip8);
					}
				}
				else if (apdat_.IsPushSoftLabel(2))
				{
					apdat_.RemovePopupMessages(100);
					this.ChangeState(0);
				}
				else if (apdat_.IsPushSoftLabel(9))
				{
					this.buildRotate_ = true;
					this.RotateBuildModel();
				}
			}
			return true;
		}
		
		/// <summary>
		/// Advances buildFrame_ to the next entry of the model's rotate_ table, wrapping around.
		/// For example, with four entries and the current frame at index 3, the frame from index 0
		/// is chosen. If the current frame is not in the table, the frame stays unchanged.
		/// Permissions are then recomputed, relative to the source chip when a picked-up building
		/// is being moved.
		/// </summary>
		private void RotateBuildModel()
		{
			ChipModel chipModel = apdat_.chipModels_[this.buildNo_];
			for (int i = 0; i < chipModel.rotate_.Length; i++)
			{
				if (chipModel.rotate_[i][1] == this.buildFrame_)
				{
					this.buildFrame_ = chipModel.rotate_[(i + 1) % chipModel.rotate_.Length][1];
					break;
				}
			}
			if (this.state_ == 4 && this.buildNo_ != -1)
			{
				this.UpdateBuildPermissions(apdat_.map_.mapchips_[this.replaceFromY_][this.replaceFromX_]);
			}
			else
			{
				this.UpdateBuildPermissions();
			}
			this.constructBlinkWait_ = 0;
		}
		
		public void DrawTopBar(Graphics g)
		{
			int time = apdat_.GetTime();
			// Converts the day time to minutes, rounded down to a 30-minute step. For example,
			// 50000 gives 833, which becomes 810.
			int num = time / 60 / 30 * 30;
			apdat_.resGame_.DrawSeb(g, 0f, 0f, 1, 0);
			int num3 = 139;
			int num4 = view_.GetGameWidth() - num3;
			apdat_.resGame_.DrawSeb(g, (float)num3, 0f, 1, 1);
			apdat_.resGame_.DrawSeb(g, (float)(num3 + num4 - 3), 0f, 1, 2);
			// The bar is made of a left piece, a right piece and a stretch of piece 3 repeated
			// over the width between them.
			apdat_.DrawSebRepeat(g, num3 + 3, 0, apdat_.resGame_.seb[1], 3, num4 - 6, -1);
			int num5 = 0;
			if (Language.IsJapaneseStyleCalendar())
			{
				apdat_.resGame_.DrawSeb(g, 47f, 6f, 0, 0);
				apdat_.DrawNumImage(g, 37, (long)(apdat_.save_.ints[1] + 1), 45, 6, 0, 4);
			}
			else if (apdat_.save_.ints[1] + 1 < 100)
			{
				apdat_.resGame_.DrawSeb(g, 26f, 6f, 0, 0);
				apdat_.DrawNumImage(g, 37, (long)(apdat_.save_.ints[1] + 1), num5 + 60, 6, 0, 4);
			}
			else
			{
				apdat_.resGame_.DrawSeb(g, 24f, 6f, 0, 0);
				apdat_.DrawNumImage(g, 37, (long)(apdat_.save_.ints[1] + 1), num5 + 60 + 4, 6, 0, 4);
			}
			this.offYear_ = apdat_.save_.ints[1];
			if (Language.IsJapaneseStyleCalendar())
			{
				apdat_.resGame_.DrawSeb(g, 83f, 6f, 0, 1);
				apdat_.DrawNumImage(g, 37, (long)(apdat_.save_.ints[2] + 1), 81, 6, 0, 4);
			}
			else
			{
				apdat_.resGame_.DrawSeb(g, (float)(num5 + 65), 6f, 0, 1);
				apdat_.DrawNumImage(g, 37, (long)(apdat_.save_.ints[2] + 1), num5 + 98, 7, 0, 4);
			}
			this.offMonth_ = apdat_.save_.ints[2];
			// Clock icon frame: 0 before 43200, which is half a day in seconds, and 1 from then
			// on.
			int num6 = 1;
			if (time < 43200)
			{
				num6 = 0;
			}
			apdat_.resGame_.DrawSeb(g, 99f, 4f, 12, num6);
			// 12-hour clock. For example, 810 minutes gives hour 13 % 12 = 1 and minute 30.
			// Minutes below 10 get a leading zero string.
			int num7 = num / 60 % 12;
			int num8 = num % 60;
			string s = string.Empty;
			if (num8 < 10)
			{
				s = "0";
			}
			apdat_.DrawNumImage(g, 38, string.Empty, (long)num7, string.Empty, 116, 10, 0, 4);
			apdat_.DrawNumImage(g, 38, s, (long)num8, string.Empty, 137, 10, 0, 4);
			apdat_.resCom_.DrawSeb(g, 117f, 10f, 38, 10);
			this.offMinute_ = num;
			// seasonFrame_ at int.MaxValue means no animation is running. In that case, the season
			// icon is drawn statically, and timezone 2 shows frame 4 instead of the season.
			if (this.seasonFrame_ == 2147483647)
			{
				int season = apdat_.GetSeason(apdat_.save_.ints[2]);
				if (apdat_.GetTimezone() == 2)
				{
					season = 4;
				}
				apdat_.resGame_.DrawSeb(g, 0f, 0f, 11, season);
				this.offSeason_ = season;
			}
			else
			{
				bool flag = apdat_.GetTimezone() == 2;
				// Reused buffer that holds the two icon frames to slide. array[0] is drawn 24 px
				// above array[1] inside the 24 by 21 clip. After 15 frames, the counter returns to
				// the idle sentinel.
				int[] array = this.updateOffscreenTopBar_tmp;
				if (flag)
				{
					array[0] = 4;
					array[1] = apdat_.GetSeason(apdat_.save_.ints[2]);
				}
				else
				{
					array[0] = apdat_.GetSeason(apdat_.save_.ints[2]);
					array[1] = 4;
				}
				g.SetClip(1f, 1f, 24f, 21f);
				this.seasonFrame_++;
				int num9 = Graph.Easing(0, 24, 15, this.seasonFrame_, 50);
				apdat_.resGame_.DrawSeb(g, 0f, (float)(num9 - 24), 11, array[0]);
				apdat_.resGame_.DrawSeb(g, 0f, (float)num9, 11, array[1]);
				if (this.seasonFrame_ >= 15)
				{
					this.seasonFrame_ = 2147483647;
				}
				g.ClearClip();
				this.offSeason_ = -1;
			}
			// Negative balances are drawn in red.
			if (apdat_.save_.lngs[0] >= 0L)
			{
				g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
			}
			else
			{
				g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
			}
			g.DrawStringBold(MyFormBase.YEN(apdat_.save_.lngs[0]), (float)(view_.GetGameWidth() - 9), 6f, Graphics.GetColorOfRGB(255, 255, 255), 4);
			this.offMoney_ = apdat_.save_.lngs[0];
		}
		
		public void MakeZObjects(int[] frontClips)
		{
			bool flag = apdat_.IsTimeEffectEnable();
			bool flag4 = this.Active();
			// flag enables per-tile alpha. flag4 gates balloons and icons on the form being
			// active, and flag5 limits the status icons to states 0 and 5.
			bool flag5 = flag4 && (this.state_ == 0 || this.state_ == 5);
			// During a lane-type road drag in build state 2 or demolish state 3, and while the
			// blink phase is below 10, people are hidden if they stand on a planned lane cell or
			// in a building that touches any planned cell. This makes the lanes blink clear of
			// people.
			bool hideLaneHumans = frontClips != null && this.buildRoadStartX_ != -1 && this.constructBlinkWait_ < 10 && ((this.state_ == 2 && apdat_.chipModels_[this.buildNo_].type_ == 3) || (this.state_ == 3 && this.destructRoadModel_ != -1 && apdat_.chipModels_[this.destructRoadModel_].type_ == 3));
			// Map-to-screen offset. The visible area starts 24 px down, below the top bar, which
			// is why every cull test uses y 24.
			int num = 0 - this.camX_;
			int num2 = 24 - this.camY_;
			this.MakeZMapChips(frontClips);
			this.errLine_ = 13;
			for (int i = 0; i < apdat_.allHumans_.elementCount; i++)
			{
				Human human = (Human)apdat_.allHumans_.elementData[i];
				if (human.draw_)
				{
					if (hideLaneHumans)
					{
						int[] cellLocation = apdat_.map_.GetCellLocation((int)human.x_, (int)human.y_);
						MapChip mapChip = apdat_.map_.mapchips_[cellLocation[1]][cellLocation[0]];
						if (this.buildMapLane_[(int)mapChip.yi_][(int)mapChip.xi_] != -1)
						{
							continue;
						}
						Building building = mapChip.GetBuilding();
						if (building != null)
						{
							bool flag6 = true;
							for (int j = 0; j < building.mapchips_.Length; j++)
							{
								for (int k = 0; k < building.mapchips_[j].Length; k++)
								{
									mapChip = building.mapchips_[j][k];
									if (this.buildMapLane_[(int)mapChip.yi_][(int)mapChip.xi_] != -1)
									{
										flag6 = false;
										break;
									}
								}
							}
							if (!flag6)
							{
								continue;
							}
						}
					}
					int[] cellLocation2 = apdat_.map_.GetCellLocation((int)human.x_, (int)human.y_);
					MapChip mapChip2 = apdat_.map_.mapchips_[cellLocation2[1]][cellLocation2[0]];
					int num3 = 0;
					int num4 = 0;
					int num5 = 255;
					if (flag)
					{
						num5 = (int)mapChip2.alpha_;
					}
					for (int l = 0; l < human.paintNum_; l++)
					{
						int[] array = human.paintInfo_[l];
						// A paint entry with -1 in slot 1 is bound to this person's list index
						// before it is queued.
						if (array[1] == -1)
						{
							array[1] = i;
						}
						apdat_.InsertGameObject(num3, array[0], array[1], array[2], array[3], array[4], array[5], array[6], num4, array[8], num5);
					}
					if (flag4)
					{
						// A balloon set by drawFukidashiNo_ takes priority. Its time counts up
						// each frame until it reaches drawFukidashiTimeMax_, and then the balloon
						// is cleared.
						if (human.drawFukidashiNo_ != -1)
						{
							int num6 = human.headCenterX_;
							int num7 = human.headTopY_ - 2 - 4;
							// Balloons are raised 8 px while a satisfaction or appetite effect is
							// also showing.
							if (human.addSatisfactionFrame_ > 0 || human.addAppetiteFrame_ > 0)
							{
								num7 -= 8;
							}
							apdat_.InsertGameObject(0, 0, -1, human.paintInfo_[0][2] + 1, 9, human.drawFukidashiNo_, num6, num7, 0, human.drawFukidashiTime_, 255);
							human.drawFukidashiTime_++;
							if (human.drawFukidashiTime_ >= human.drawFukidashiTimeMax_)
							{
								human.drawFukidashiNo_ = -1;
							}
						}
						else if (human.fukidashiNo_ != -1 && human.fukidashiDelay_ <= 0 && this.state_ == 0)
						{
							int headCenterX_ = human.headCenterX_;
							int num8 = human.headTopY_ - 2 - 4;
							if (human.addSatisfactionFrame_ > 0 || human.addAppetiteFrame_ > 0)
							{
								num8 -= 8;
							}
							int fukidashiNo_ = human.fukidashiNo_;
							// Balloon 38 is queued as object type 12, with the person's plate
							// count.
							if (fukidashiNo_ == 38)
							{
								apdat_.InsertGameObject(0, 12, human.plates_.elementCount, human.paintInfo_[0][2] + 1, 9, human.fukidashiNo_, headCenterX_, num8, 0, human.fukidashiTime_, 255);
							}
							else
							{
								apdat_.InsertGameObject(0, 0, -1, human.paintInfo_[0][2] + 1, 9, human.fukidashiNo_, headCenterX_, num8, 0, human.fukidashiTime_, 255);
							}
						}
						// Icon priority for customers (customerType_ 1) is appetite, then
						// satisfaction or focus, then slip. Each icon is culled against the view,
						// using the icon rect widened by 10 px on each side. A depth of paint
						// depth + 10000 puts the icon above the scene.
						if (flag5)
						{
							if (human.customerType_ == 1 && human.addAppetiteFrame_ > 0)
							{
								int headCenterX_2 = human.headCenterX_;
								int num9 = human.headTopY_ - 2 - 5;
								int[] bRectSeb = apdat_.GetBRectSeb(apdat_.resCom_.seb[52], headCenterX_2, num9, 0);
								if (BririlinMath.CheckHitRect(0, 24, VIEW_W, VIEW_H, num + bRectSeb[0] - 10, num2 + bRectSeb[1], bRectSeb[2] + 20, bRectSeb[3]))
								{
									apdat_.InsertGameObject(0, 17, i, human.paintInfo_[0][2] + 10000, 0, 0, headCenterX_2, num9, 0, -1, 255);
								}
							}
							else
							{
								bool flag7 = human.customerType_ == 1 && (human.addSatisfactionFrame_ > 0 || this.focus_ == human);
								if (flag7)
								{
									int headCenterX_3 = human.headCenterX_;
									int num10 = human.headTopY_ - 2 - 5;
									int[] bRectSeb2 = apdat_.GetBRectSeb(apdat_.resCom_.seb[52], headCenterX_3, num10, 0);
									if (BririlinMath.CheckHitRect(0, 24, VIEW_W, VIEW_H, num + bRectSeb2[0] - 10, num2 + bRectSeb2[1], bRectSeb2[2] + 20, bRectSeb2[3]))
									{
										apdat_.InsertGameObject(0, 13, i, human.paintInfo_[0][2] + 10000, 0, 0, headCenterX_3, num10, 0, -1, 255);
									}
								}
								else if (human.slipFrame_ > 0)
								{
									int headCenterX_4 = human.headCenterX_;
									int num11 = human.headTopY_ - 2 - 5;
									int[] bRectSeb3 = apdat_.GetBRectSeb(apdat_.resCom_.seb[52], headCenterX_4, num11, 0);
									if (BririlinMath.CheckHitRect(0, 24, VIEW_W, VIEW_H, num + bRectSeb3[0] - 10, num2 + bRectSeb3[1], bRectSeb3[2] + 20, bRectSeb3[3]))
									{
										apdat_.InsertGameObject(0, 14, i, human.paintInfo_[0][2] + 10000, 0, 0, headCenterX_4, num11, 0, -1, 255);
									}
								}
								int[] firstScript = human.GetFirstScript();
								// The script 25 timer is shown only when no balloon is up and an
								// order exists, and only if its value is below 60 or the person is
								// focused. It moves up 10 px when the satisfaction icon is shown,
								// and also 14 px left when focused.
								if (firstScript != null && firstScript[0] == 25 && human.fukidashiNo_ == -1 && human.drawFukidashiNo_ == -1 && human.order_ != null && (firstScript[1] < 60 || this.focus_ == human))
								{
									int num12 = human.headCenterX_;
									int num13 = human.headTopY_ - 2;
									if (flag7)
									{
										num13 -= 10;
										if (this.focus_ == human)
										{
											num12 -= 14;
										}
									}
									if (BririlinMath.CheckHitRect(0, 24, VIEW_W, VIEW_H, num + num12 - 30, num2 + num13 - 20, 60, 40))
									{
										apdat_.InsertGameObject(0, 15, i, human.paintInfo_[0][2] + 10000, 0, firstScript[1], num12, num13, 0, -1, 255);
									}
								}
							}
						}
					}
				}
			}
			for (int m = 0; m < apdat_.allHumans_.elementCount; m++)
			{
				Human human2 = (Human)apdat_.allHumans_.elementData[m];
				// Draws the plate stacks of customers seated at type 3 (counter) seats. The stack
				// sits off the chair toward the counter, shifted by a direction-specific offset.
				if (human2.type_ == 1 && human2.plates_ != null && human2.plates_.elementCount != 0 && human2.seat_ != null && human2.seat_.model_.type_ == 3)
				{
					Building seat_ = human2.seat_;
					int counterDirect = seat_.GetCounterDirect();
					if (counterDirect != -1)
					{
						MapChip mapchip_ = seat_.mapchip_;
						int[] chairOffset = seat_.GetChairOffset();
						int num14 = 4;
						if (counterDirect == 2 || counterDirect == 1)
						{
							num14 = 2;
						}
						// Offsets step 4 units along directions 0 and 3 and 2 units along
						// directions 1 and 2, then add a fixed correction. For example, direction
						// 0 with DIRECT4 (dx, dy) gives 8·dx − 12 and 4·dy − 6.
						int num15 = num14 * AppData.DIRECT4[counterDirect][0] * 2;
						int num16 = num14 * AppData.DIRECT4[counterDirect][1] * 1;
						if (counterDirect == 0)
						{
							num15 -= 12;
							num16 -= 6;
						}
						else if (counterDirect == 3)
						{
							num15 += 12;
							num16 -= 6;
						}
						else if (counterDirect == 2)
						{
							num15 -= 14;
							num16 -= 7;
						}
						else if (counterDirect == 1)
						{
							num15 += 14;
							num16 -= 7;
						}
						int num17 = chairOffset[0] + mapchip_.drawX_ + num15;
						int num18 = chairOffset[1] + mapchip_.drawY_ + num16 - 10;
						// The plate count selects the frame, clamped to the last frame of the
						// sprite.
						int[] bRectSeb4 = apdat_.GetBRectSeb(apdat_.resGame_.seb[55], num17, num18, AppData.Clamp(human2.plates_.elementCount, 0, apdat_.resGame_.seb[55].GetMaxFrame() - 1));
						int num19 = num + bRectSeb4[0] - 10;
						int num20 = num2 + bRectSeb4[1];
						if (0 <= num19 + bRectSeb4[2] + 20 && 24 <= num20 + bRectSeb4[3] && 0 + VIEW_W >= num19 && 24 + VIEW_H >= num20)
						{
							// Depth follows the plate's map row times 1000, minus 10 so the plates
							// sort just before objects on the same row. Directions 1 and 2 add
							// 10000 to draw above.
							int num21 = (mapchip_.drawY_ + chairOffset[1] + num16) * 1000 - 10;
							if (counterDirect == 2 || counterDirect == 1)
							{
								num21 += 10000;
							}
							apdat_.InsertGameObject(0, 11, m, num21, 0, 0, num17, num18, 0, -1, 255);
						}
					}
				}
			}
			// i4_ is reused as the view rectangle below the top bar for the effect pass.
			int[] array2 = this.i4_;
			array2[0] = 0;
			array2[1] = 24;
			array2[2] = VIEW_W;
			array2[3] = VIEW_H;
			apdat_.DrawEffect3D(0, 0, array2);
		}
	}
}
