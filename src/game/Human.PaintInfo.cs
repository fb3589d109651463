/*
 * Builds this human's draw entries for the current frame as int arrays obtained from AddPaintInfo,
 * each holding a kind code, a depth sort key, a sprite set, a frame and a screen position.
 * UpdatePaintInfo first fills one body entry from the human's position, facing and frame_, then
 * adjusts it for the map chip underfoot. It then picks pose and frame from state_, the model being
 * visited and the counters of the first script step. Extra entries are added for items such as
 * plates and trial dishes. As side effects it stores the offsets and the head anchor
 * (headCenterX_, headTopY_).
 */
using bririlin.unity.ui;
using main;
using data;

using System.IO.Compression;
using game;

namespace game
{
	//==================================================
	/// <summary>
	/// 人間の管理クラス
	/// </summary>
	public partial class Human
	{
		//-------------------------
		public void UpdatePaintInfo(int offsetX, int offsetY)
		{
			// The character record is read only at the end, to pick the physique-specific sprite
			// set used for the head anchor.
			data.Character chara = GetCharacter();
			// The offsets are kept in fields as well as being added to each entry's screen
			// position below.
			paintCalcOffsetX_ = offsetX;
			paintCalcOffsetY_ = offsetY;
			// paintNum_ is reset before the first AddPaintInfo call of this pass, so the body
			// entry is the first one requested.
			paintNum_ = 0;
			int spos_x = drawX_;
			int spos_y = drawY_;
			// spos_y2 lifts the base y by the character height; the body's y and its depth key
			// both start from it.
			int spos_y2 = spos_y - GetHeight();
			// Element 1 of the result selects the outer chip array and element 0 the inner one.
			int[] xy = apdat_.map_.GetCellLocation(x_, y_);
			//
			MapChip mapchip = apdat_.map_.mapchips_[xy[1]][xy[0]];
			//
			int[] paint = AddPaintInfo();
			// Slot layout used throughout: 0 is the kind, 2 the depth sort key, 3 the sprite set
			// index into resBody_.seb, 4 the frame, and 5 and 6 the screen x and y. Slot 1 is -1
			// for the body. Kind 1 marks the body entry; item entries use 9 or 3.
			paint[1] = -1;
			paint[5] = spos_x + offsetX;
			paint[6] = spos_y2 + offsetY - h_;
			paint[0] = 1;
			// Depth is the lifted y times 1000, so small adjustments later (±10, ±1000, +5000)
			// reorder entries without skipping many rows. For example, spos_y2 - h_ = 120 gives
			// 120000.
			paint[2] = ((spos_y2 - h_) * 1000);
			// The default pose is body 2 rotated to dir_ and animated by frame_. The state and
			// script rules below overwrite these two slots.
			paint[3] = apdat_.GetRotateBody(2, dir_);
			paint[4] = apdat_.GetBodyFrame(paint[3], frame_);
			//
			if (mapchip != null && mapchip.GetModelId() == 14)
			{
				// On a model 14 chip showing frame 1 or 2, a body whose depth is below the chip's
				// depth is moved to a tenth of the gap below it. For example, chip depth 8000 and
				// body depth 5000 give 8000 + (-3000)/10 = 7700.
				if (mapchip.GetFrame() == 1 || mapchip.GetFrame() == 2)
				{
					int depth = mapchip.GetDepth(14);
					{
						if (paint[2] < depth)
						{
							paint[2] = depth + (paint[2] - depth) / 10;
						}
					}
				}
			}
			if (mapchip != null && mapchip.GetModelId() == 71)
			{
				// Two points offset ±(14,7) from the chip origin plus (30,15), and the human's own
				// map position, are mapped to top-view x. The body is raised 16 pixels only when
				// the human lies strictly between the two points.
				int x0 = apdat_.TransormTopViewX(mapchip.drawX_ + 30 - 14, mapchip.drawY_ + 15 - 7);
				int x1 = apdat_.TransormTopViewX(mapchip.drawX_ + 30 + 14, mapchip.drawY_ + 15 + 7);
				int x2 = apdat_.TransormTopViewX((int)x_, (int)y_);
				if (x0 < x2 && x2 < x1)
				{
					paint[6] -= 16;
				}
			}
			if (mapchip != null && mapchip.GetModelId() == 64)
			{
				// A model 64 chip raises the body 12 pixels without any position test.
				paint[6] -= 12;
			}
			//
			if (overwriteSeb_ != -1)
			{
				// A set overwriteSeb_ forces the sprite set and skips every state and script rule
				// below; slot 4 keeps the frame computed for the default body.
				paint[3] = overwriteSeb_;
			}
			else
			{
				//
				int[] visitArg = null;
				if (visit_ != null)
				{
					// visitArg is the visited object's current node. It is taken only when
					// visitNode_ is inside the node list; otherwise it stays null and the seat
					// corrections are skipped.
					int[][] nodes = visit_.GetNodeList();
					if (visitNode_ < nodes.Length)
					{
						visitArg = nodes[visitNode_];
					}
				}
				// For workType_ 1, the first node of workshop list 1 replaces visitArg, and its
				// elements 5, 6 and 7 are added to x, y and depth. If the seat branch below also
				// runs, it adds that node's elements again.
				if (workType_ == 1)
				{//貯める席
					visitArg = workshop_.GetNodeList(1)[0];
					paint[5] += visitArg[5];
					paint[6] += visitArg[6];
					paint[2] += visitArg[7];
				}
				//
				int[] script = GetFirstScript();
				// Only the first script step is read. script0 is its element 0, or -1 when there
				// is no step. script1 is its element 1, or 0 when the step has a single element.
				// Later cases also read script[2] to script[5] directly.
				int script0 = -1;
				int script1 = 0;
				if (script != null)
				{
					script0 = script[0];
					if (1 < script.Length)
					{
						script1 = script[1];
					}
				}
				// Seat handling needs a visited object, plus either state_ 4 or an SCR_VISIT step.
				// localparam_ct is visitTime_ unless the step is SCR_VISIT, in which case it is
				// the step's tick count. Most model cases act only on SCR_VISIT; the id 14 rule
				// also runs in state 4.
				if ((state_ == 4 || script0 == SCR_VISIT) && visit_ != null)
				{
					//お客さんの着席位置による補正（描画用）
					int localparam_ct = visitTime_;
					if (script0 == SCR_VISIT)
					{
						localparam_ct = script1;
					}
					//座席の描画補正を適用
					if (visitArg != null)
					{
						// Node element 8 is a body id rotated to dir_, and elements 5 to 7 shift
						// x, y and depth, so a seated human lines up with the seat. The frame
						// restarts at 0.
						int visit_dir = apdat_.GetRotateBody(visitArg[8], dir_);
						paint[3] = visit_dir;
						paint[5] += visitArg[5];
						paint[6] += visitArg[6];
						paint[2] += visitArg[7];
						paint[4] = 0;
						// Each visited model id has its own timeline keyed by the step's tick
						// count. Ids without a case go to default, which handles 28, 29, 30 and 14
						// and leaves all others at frame 0.
						int id = visit_.model_.id_;
						switch (id)
						{
							case 59:
							{
								if (script0 == SCR_VISIT)
								{
									paint[4] = 0;
									localparam_ct = script[1] - 5;
									// Subtracting 5 and requiring /6 < 8 limits this to ticks 5 to
									// 52, which switch between rotated body 14 and body 2 every 6
									// ticks. For example, script[1] = 20 gives 15, and 15 % 12 = 3
									// selects body 14.
									if (0 <= localparam_ct && localparam_ct / 6 < 8)
									{
										if ((localparam_ct % 12) < 6)
										{
											paint[3] = apdat_.GetRotateBody(14, dir_);
											paint[4] = 0;
										}
										else
										{
											paint[3] = apdat_.GetRotateBody(2, dir_);
											paint[4] = 0;
										}
									}
								}
							}
							break;
							case 60:
							{
								if (script0 == SCR_VISIT)
								{
									localparam_ct = script[1];
									int start_time = script[3];
									paint[4] = 0;
									// Unrotated body 79 is shown from tick 5 through script[3] + 5
									// inclusive; outside that window the seat body stays.
									if (5 <= localparam_ct && localparam_ct <= (start_time + 5))
									{
										paint[3] = 79;
										paint[4] = 0;
									}
								}
							}
							break;
							case 61:
							{
								if (script0 == SCR_VISIT)
								{
									localparam_ct = script[1];
									paint[4] = 0;
									// After subtracting 5, ticks under 10 use frame 1, then frames
									// 1 and 8 alternate in spans of 3, 2, 4 and 8 ticks up to 66.
									// Ticks 66 to 69 use frame 0, 70 to 73 frame 2 and 74 to 93
									// frame 9; later ticks keep frame 0.
									localparam_ct -= 5;
									if (localparam_ct < 10)
									{
										paint[4] = 1;
									}
									else if (localparam_ct < 13)
									{
										paint[4] = 8;
									}
									else if (localparam_ct < 16)
									{
										paint[4] = 1;
									}
									else if (localparam_ct < 19)
									{
										paint[4] = 8;
									}
									else if (localparam_ct < 22)
									{
										paint[4] = 1;
									}
									else if (localparam_ct < 24)
									{
										paint[4] = 8;
									}
									else if (localparam_ct < 26)
									{
										paint[4] = 1;
									}
									else if (localparam_ct < 28)
									{
										paint[4] = 8;
									}
									else if (localparam_ct < 30)
									{
										paint[4] = 1;
									}
									else if (localparam_ct < 32)
									{
										paint[4] = 8;
									}
									else if (localparam_ct < 34)
									{
										paint[4] = 1;
									}
									else if (localparam_ct < 36)
									{
										paint[4] = 8;
									}
									else if (localparam_ct < 38)
									{
										paint[4] = 1;
									}
									else if (localparam_ct < 40)
									{
										paint[4] = 8;
									}
									else if (localparam_ct < 42)
									{
										paint[4] = 1;
									}
									else if (localparam_ct < 44)
									{
										paint[4] = 8;
									}
									else if (localparam_ct < 46)
									{
										paint[4] = 1;
									}
									else if (localparam_ct < 50)
									{
										paint[4] = 8;
									}
									else if (localparam_ct < 52)
									{
										paint[4] = 1;
									}
									else if (localparam_ct < 56)
									{
										paint[4] = 8;
									}
									else if (localparam_ct < 58)
									{
										paint[4] = 1;
									}
									else if (localparam_ct < 66)
									{
										paint[4] = 8;
									}
									else if (localparam_ct < 70)
									{
										paint[4] = 0;
									}
									else if (localparam_ct < 74)
									{
										paint[4] = 2;
									}
									else if (localparam_ct < 94)
									{
										paint[4] = 9;
									}
								}
							}
							break;
							case 63:
							{
								if (script0 == SCR_VISIT)
								{
									paint[4] = 0;
									localparam_ct = script[1] - 5;
									if (0 <= localparam_ct && localparam_ct / 6 < 8)
									{
										if ((localparam_ct % 12) < 6)
										{
											paint[3] = apdat_.GetRotateBody(14, dir_);
											paint[4] = 0;
										}
										else
										{
											paint[3] = apdat_.GetRotateBody(2, dir_);
											// This is the same 6-tick alternation as model 59, but
											// the body 2 half uses frame 1.
											paint[4] = 1;
										}
									}
								}
							}
							break;
							case 64:
							{
								if (script0 == SCR_VISIT)
								{
									// time accumulates the boundaries 5, 45, 105, 110, 135 and
									// 160, with localparam_ct equal to the step's tick count.
									// Between 45 and 104 the frame switches between 2 and 3 every
									// 4 ticks; for example, tick 50 gives 2 + 12 % 2 = 2. From 105
									// on, script[5] == 1 selects a different set of frames.
									int time = 0;
									if (localparam_ct < (time += 5))
									{
										paint[4] = 0;
									}
									else if (localparam_ct < (time += 40))
									{
										paint[4] = 1;
									}
									else if (localparam_ct < (time += 60))
									{
										paint[4] = 2 + localparam_ct / 4 % 2;
									}
									else if (localparam_ct < (time += 5))
									{
										if (script[5] == 1)
										{
											paint[4] = 0;
										}
										else
										{
											paint[4] = 4;
										}
									}
									else if (localparam_ct < (time += 25))
									{
										if (script[5] == 1)
										{
											paint[4] = 0;
										}
										else
										{
											paint[4] = 5;
										}
									}
									else if (localparam_ct < (time += 25))
									{
										if (script[5] == 1)
										{
											paint[4] = 6;
										}
										else
										{
											paint[4] = 7;
										}
									}
								}
							}
							break;
							case 65:
							{
								if (script0 == SCR_VISIT)
								{
									paint[4] = 0;
									localparam_ct = script[1] - 5;
									// This is the model 63 pattern run for 84 ticks instead of 48,
									// because of /6 < 14.
									if (0 <= localparam_ct && localparam_ct / 6 < 14)
									{
										if ((localparam_ct % 12) < 6)
										{
											paint[3] = apdat_.GetRotateBody(14, dir_);
											paint[4] = 0;
										}
										else
										{
											paint[3] = apdat_.GetRotateBody(2, dir_);
											paint[4] = 1;
										}
									}
								}
							}
							break;
							case 66:
							{
								if (script0 == SCR_VISIT)
								{
									paint[4] = 0;
									localparam_ct = script[1];
									// Frames go 0, 1 and 2, then alternate 3 and 4 in about 5-tick
									// spans from 43 to 100, then use 5 until 121. Later ticks keep
									// frame 0.
									if (localparam_ct < 21)
									{
										paint[4] = 0;
									}
									else if (localparam_ct < 41)
									{
										paint[4] = 1;
									}
									else if (localparam_ct < 43)
									{
										paint[4] = 2;
									}
									else if (localparam_ct < 48)
									{
										paint[4] = 3;
									}
									else if (localparam_ct < 53)
									{
										paint[4] = 4;
									}
									else if (localparam_ct < 58)
									{
										paint[4] = 3;
									}
									else if (localparam_ct < 63)
									{
										paint[4] = 4;
									}
									else if (localparam_ct < 68)
									{
										paint[4] = 3;
									}
									else if (localparam_ct < 73)
									{
										paint[4] = 4;
									}
									else if (localparam_ct < 78)
									{
										paint[4] = 3;
									}
									else if (localparam_ct < 83)
									{
										paint[4] = 4;
									}
									else if (localparam_ct < 88)
									{
										paint[4] = 3;
									}
									else if (localparam_ct < 93)
									{
										paint[4] = 4;
									}
									else if (localparam_ct < 99)
									{
										paint[4] = 3;
									}
									else if (localparam_ct < 101)
									{
										paint[4] = 4;
									}
									else if (localparam_ct < 121)
									{
										paint[4] = 5;
									}
								}
							}
							break;
							case 67:
							{
								if (script0 == SCR_VISIT)
								{
									paint[4] = 0;
									localparam_ct = script[1];
									// Ticks 0 to 9 use frame 0, 10 to 19 frame 2, 20 to 24 frame
									// 1, 25 to 29 frame 8 and 30 to 39 frame 9. After 20 ticks of
									// frame 0, the same spans repeat from 60 to 89.
									if (localparam_ct < 10)
									{
										paint[4] = 0;
									}
									else if (localparam_ct < 20)
									{
										paint[4] = 2;
									}
									else if (localparam_ct < 25)
									{
										paint[4] = 1;
									}
									else if (localparam_ct < 30)
									{
										paint[4] = 8;
									}
									else if (localparam_ct < 40)
									{
										paint[4] = 9;
									}
									else if (localparam_ct < 60)
									{
										paint[4] = 0;
									}
									else if (localparam_ct < 70)
									{
										paint[4] = 2;
									}
									else if (localparam_ct < 75)
									{
										paint[4] = 1;
									}
									else if (localparam_ct < 80)
									{
										paint[4] = 8;
									}
									else if (localparam_ct < 90)
									{
										paint[4] = 9;
									}
								}
							}
							break;
							case 68:
							{
								if (script0 == SCR_VISIT)
								{
									localparam_ct = script[1];
									// From tick 40 on, the frame alternates between 4 and 5 every
									// 10 ticks with no end. For example, tick 55 gives 4 + 15/10 %
									// 2 = 5, and tick 65 gives 4 + 25/10 % 2 = 4.
									if (localparam_ct < 10)
									{
										paint[4] = 0;
									}
									else if (localparam_ct < 20)
									{
										paint[4] = 1;
									}
									else if (localparam_ct < 30)
									{
										paint[4] = 2;
									}
									else if (localparam_ct < 40)
									{
										paint[4] = 3;
									}
									else
									{
										paint[4] = 4 + (localparam_ct - 40) / 10 % 2;
									}
								}
							}
							break;
							case 69:
							{
								if (script0 == SCR_VISIT)
								{
									// Unrotated body 8 is used for 5 ticks, then body 88. While
									// script[1] stays below script[2] - 20 rounded down to a
									// multiple of 3, body 88 advances one frame per 3 ticks,
									// wrapping at its frame count; after that, body 8 returns. For
									// example, script[2] = 50 gives a limit of 30, and tick 25
									// gives frame 8.
									if (script[1] < 5)
									{
										paint[3] = 8;
									}
									else if (script[1] < 10)
									{
										paint[3] = 88;
									}
									else if (script[1] < (script[2] - 20) / 3 * 3)
									{
										paint[3] = 88;
										paint[4] = (script[1] / 3) % apdat_.resBody_.seb[88].GetMaxFrame();
									}
									else
									{
										paint[3] = 8;
									}
								}
							}
							break;
							case 70:
							{
								if (script0 == SCR_VISIT)
								{
									localparam_ct = script[1];
									if (localparam_ct < 20)
									{
										paint[4] = 0;
									}
									else if (localparam_ct < 25)
									{
										paint[4] = 8;
									}
									else if (localparam_ct < 40)
									{
										paint[4] = 9;
									}
									else if (localparam_ct < 70)
									{
										paint[4] = 0;
									}
									else if (localparam_ct < 75)
									{
										paint[4] = 8;
									}
									else if (localparam_ct < 90)
									{
										paint[4] = 9;
									}
									else if (localparam_ct < 120)
									{
										paint[4] = 0;
									}
									else if (localparam_ct < 125)
									{
										paint[4] = 8;
									}
									else if (localparam_ct < 140)
									{
										paint[4] = 9;
									}
								}
							}
							break;
							case 71:
							{
								// This uses the same limit as model 69, but only the frame
								// changes, wrapping at the frame count of set 89.
								if (script0 == SCR_VISIT && script[1] < (script[2] - 20) / 3 * 3)
								{
									paint[4] = (script[1] / 3) % apdat_.resBody_.seb[89].GetMaxFrame();
								}
							}
							break;
							case 72:
							{
								if (script0 == SCR_VISIT)
								{
									paint[4] = 0;
									int time = 0;
									localparam_ct = script[1];
									// Only ticks 40 to 49 switch to unrotated body 14; other ticks
									// keep the seat body.
									if (localparam_ct >= (time += 40))
									{
										if (localparam_ct < (time += 10))
										{
											paint[3] = 14;
										}
									}
								}
							}
							break;
							case 73:
							{
								if (script0 == SCR_VISIT)
								{
									// Body 6 is used below tick 5 and from tick 85 on, and body 10
									// otherwise. Within body 10, frames 1 and 8 alternate in
									// 7-tick spans from 10 to 79; ticks 5 to 9 and 80 to 84 use
									// frame 0.
									paint[3] = 10;
									paint[4] = 0;
									if (localparam_ct < 5)
									{
										paint[3] = 6;
									}
									else if (localparam_ct < 10)
									{
										paint[3] = 10;
									}
									else if (localparam_ct < 17)
									{
										paint[4] = 1;
									}
									else if (localparam_ct < 24)
									{
										paint[4] = 8;
									}
									else if (localparam_ct < 31)
									{
										paint[4] = 1;
									}
									else if (localparam_ct < 38)
									{
										paint[4] = 8;
									}
									else if (localparam_ct < 45)
									{
										paint[4] = 1;
									}
									else if (localparam_ct < 52)
									{
										paint[4] = 8;
									}
									else if (localparam_ct < 59)
									{
										paint[4] = 1;
									}
									else if (localparam_ct < 66)
									{
										paint[4] = 8;
									}
									else if (localparam_ct < 73)
									{
										paint[4] = 1;
									}
									else if (localparam_ct < 80)
									{
										paint[4] = 8;
									}
									else if (localparam_ct < 85)
									{
										paint[3] = 10;
									}
									else
									{
										paint[3] = 6;
									}
								}
							}
							break;
							// Case 62 and every unlisted id share this branch, which then matches
							// ids 28, 29, 30 and 14 itself.
							case 62:
							default:
							{
								if (id == 28)
								{
									if (script0 == SCR_VISIT)
									{
										localparam_ct = script[1];
										int arrive_time = script[4];
										// Model 28 shows rotated body 14 from 4 ticks before
										// script[4] to 6 ticks after it, inclusive.
										if (arrive_time - 4 <= localparam_ct && localparam_ct <= arrive_time + 6)
										{
											paint[3] = apdat_.GetRotateBody(14, dir_);
											paint[4] = 0;
										}
									}
								}
								else if (id == 29 || id == 30)
								{
									if (script0 == SCR_VISIT)
									{
										localparam_ct = script[1];
										int arrive_time = script[4];
										// With TEST set, models 29 and 30 show set 0 cycling one
										// frame per tick, and fixed frame 18 from tick 50.
										// Otherwise they show rotated body 14 from script[4] to
										// script[4] + 10.
										if (TEST)
										{
											if (localparam_ct >= 50)
											{
												paint[3] = 0;
												paint[4] = 18;
											}
											else
											{
												paint[3] = 0;
												paint[4] = localparam_ct % apdat_.resBody_.seb[0].GetMaxFrame();
											}
										}
										else
										{
											if (arrive_time <= localparam_ct && localparam_ct <= (arrive_time + 10))
											{
												paint[3] = apdat_.GetRotateBody(14, dir_);
												paint[4] = 0;
											}
										}
									}
								}
								else if (id == 14)
								{
									paint[4] = 3;
									// Model 14 loops every 220 ticks. The first 100 ticks keep
									// frame 3, then frames 4 to 6 sway until offset 100, then
									// frame 7 runs until offset 115, and the rest keep frame 3.
									// For example, 330 gives 110, then 10, which is frame 6.
									localparam_ct = localparam_ct % 220;
									localparam_ct -= 100;
									if (localparam_ct >= 0)
									{
										if (localparam_ct < 4)
										{
											paint[4] = 4;
										}
										else if (localparam_ct < 8)
										{
											paint[4] = 5;
										}
										else if (localparam_ct < 16)
										{
											paint[4] = 6;
										}
										else if (localparam_ct < 20)
										{
											paint[4] = 5;
										}
										else if (localparam_ct < 32)
										{
											paint[4] = 4;
										}
										else if (localparam_ct < 36)
										{
											paint[4] = 5;
										}
										else if (localparam_ct < 44)
										{
											paint[4] = 6;
										}
										else if (localparam_ct < 48)
										{
											paint[4] = 5;
										}
										else if (localparam_ct < 60)
										{
											paint[4] = 4;
										}
										else if (localparam_ct < 64)
										{
											paint[4] = 5;
										}
										else if (localparam_ct < 72)
										{
											paint[4] = 6;
										}
										else if (localparam_ct < 76)
										{
											paint[4] = 5;
										}
										else if (localparam_ct < 88)
										{
											paint[4] = 4;
										}
										else if (localparam_ct < 92)
										{
											paint[4] = 5;
										}
										else if (localparam_ct < 100)
										{
											paint[4] = 6;
										}
										else if (localparam_ct < 116)
										{
											paint[4] = 7;
										}
									}
								}
							}
							break;
						}
					}
				}
				else if (state_ == 5)
				{
					// State 5 uses rotated body 10 raised 6 pixels. Facing 1 or 2 adds 5000 to the
					// depth key, the equivalent of five pixel rows at 1000 per row.
					paint[6] += -6;
					paint[3] = apdat_.GetRotateBody(10, dir_);
					paint[4] = 0;
					if (dir_ == 2 || dir_ == 1)
					{
						paint[2] += 5000;
					}
				}
				else if (state_ == 2)
				{
					if (workType_ == 1)
					{
						// State 2 changes the pose only while workType_ is 1, on top of the
						// workshop offsets added earlier.
						paint[3] = apdat_.GetRotateBody(6, dir_);
						paint[4] = apdat_.GetBodyFrame(paint[3], frame_);
					}
				}
				else if (state_ == 6)
				{
					paint[3] = apdat_.GetRotateBody(78, dir_);
					paint[4] = 0;
					if (frame_ >= 20)
					{
						// From frame_ 20 on, a 28-tick loop runs: ticks 0 to 11 use frame 1, 12 to
						// 15 frame 2, 16 to 23 frame 3 and 24 to 27 frame 2. For example, frame_
						// 45 gives 25, which is frame 2.
						int exit_time = ((frame_ - 20) % 28);
						if (exit_time < 12)
						{
							paint[4] = 1;
						}
						else if (exit_time < 16)
						{
							paint[4] = 2;
						}
						else if (exit_time < 24)
						{
							paint[4] = 3;
						}
						else
						{
							paint[4] = 2;
						}
					}
				}
				else if (state_ == 7)
				{
					paint[3] = apdat_.GetRotateBody(78, dir_);
					paint[4] = 0;
				}
				else if (state_ == 3)
				{
					//トライアル調理器具
					if ((script0 == SCR_TRIAL_COOK && 0 <= script1 && script1 < 8))
					{
						// While the trial-cook counter is 0 to 7, the pose is rotated body 59
						// frame 1. Otherwise it is rotated body 51, switching between frames 2 and
						// 3 every 8 frames.
						paint[3] = apdat_.GetRotateBody(59, dir_);
						paint[4] = 1;
					}
					else
					{
						paint[3] = apdat_.GetRotateBody(51, dir_);
						paint[4] = 2 + (frame_ / 8) % 2;
					}
					// A second entry is added for the trial room item, placed from the room chip's
					// draw position and sorted at the chip's depth. It stays kind 9 during trial
					// cooking with a counter of 0 to 8; otherwise it becomes kind 3 showing set 9
					// frame 0.
					if (trialRoom_ != null && apdat_.trialRecipe_ != null)
					{
						int[] paintcook = AddPaintInfo();
						MapChip mapChip = trialRoom_.mapchip_;
						paintcook[0] = 9;
						paintcook[2] = trialRoom_.mapchip_.GetDepth(22);
						paintcook[5] = offsetX + mapChip.drawX_ + 40 - 2;
						paintcook[6] = offsetY + mapChip.drawY_ + 20 + 1 - 11 - 7;
						// トライアルシェフが料理中の状態ならば皿を出現させない。
						if (script0 != SCR_TRIAL_COOK || script1 == -1 || script1 > 8)
						{
							paintcook[0] = 3;
							paintcook[3] = 9;
							paintcook[4] = 0;
						}
					}
				}
				//
				switch (script0)
				{
					//エレベーターからのお客さんの出現
					case 25:
					{
						// Script steps are checked after the state rules, so these cases override
						// them. For step 25, a non-negative script[3] gives frames 1, 2, 2, then
						// 1. A negative one blinks between frames 10 and 0 with a 20-tick period
						// once script[1] reaches 1000, and a 50-tick period before that.
						if (script[3] >= 0)
						{
							if (script[3] == 0)
							{
								paint[4] = 1;
							}
							else if (script[3] < 3)
							{
								paint[4] = 2;
							}
							else
							{
								paint[4] = 1;
							}
						}
						else
						{
							if (script[1] >= 1000)
							{
								if ((script[1] % 20) < 10)
								{
									paint[4] = 10;
								}
								else
								{
									paint[4] = 0;
								}
							}
							else
							{
								if ((script[1] % 50) < 25)
								{
									paint[4] = 10;
								}
								else
								{
									paint[4] = 0;
								}
							}
						}
					}
					break;
					case 31:
					{
						// Step 31 uses the same 1, 2, 2, then 1 pattern, keyed by script1.
						if (script1 == 0)
						{
							paint[4] = 1;
						}
						else if (script1 < 3)
						{
							paint[4] = 2;
						}
						else
						{
							paint[4] = 1;
						}
					}
					break;
					case 32:
					{
						paint[3] = apdat_.GetRotateBody(18, dir_);
						paint[4] = 3;
						// Steps 32 and 33 use rotated body 18, with frame 3 once their timeline
						// ends. Spans depend on teaCount_ being zero or on mealMode_ 0 to 2, with
						// higher modes using longer spans. For example, step 32 with teaCount_ 0
						// gives frame 1 for ticks 0 to 14, frame 0 to 59 and frame 2 to 74.
						if (teaCount_ == 0)
						{
							if (script1 < 15)
							{
								paint[4] = 1;
							}
							else if (script1 < 60)
							{
								paint[4] = 0;
							}
							else if (script1 < 75)
							{
								paint[4] = 2;
							}
						}
						else
						{
							if (script1 < 10)
							{
								paint[4] = 1;
							}
							else if (script1 < 40)
							{
								paint[4] = 0;
							}
							else if (script1 < 50)
							{
								paint[4] = 2;
							}
						}
					}
					break;
					case 33:
					{
						paint[3] = apdat_.GetRotateBody(18, dir_);
						paint[4] = 3;
						if (mealMode_ == 0)
						{
							if (script1 < 8)
							{
								paint[4] = 1;
							}
							else if (script1 < 32)
							{
								paint[4] = 0;
							}
							else if (script1 < 40)
							{
								paint[4] = 2;
							}
						}
						else if (mealMode_ == 1)
						{
							if (script1 < 10)
							{
								paint[4] = 1;
							}
							else if (script1 < 40)
							{
								paint[4] = 0;
							}
							else if (script1 < 50)
							{
								paint[4] = 2;
							}
						}
						else if (mealMode_ == 2)
						{
							if (script1 < 12)
							{
								paint[4] = 1;
							}
							else if (script1 < 48)
							{
								paint[4] = 0;
							}
							else if (script1 < 60)
							{
								paint[4] = 2;
							}
						}
					}
					break;
					case 34:
					{
						paint[3] = apdat_.GetRotateBody(22, dir_);
						// Step 34 uses rotated body 22 with a lead-in of frames 0 and 2, then
						// alternates frames 4 and 5 in spans of 9, 12 or 15 ticks for mealMode_ 0,
						// 1 and 2. After the last span, slot 4 keeps whatever earlier rules set.
						if (mealMode_ == 0)
						{
							if (script1 < 6)
							{
								paint[4] = 0;
							}
							else if (script1 < 12)
							{
								paint[4] = 2;
							}
							else if (script1 < 21)
							{
								paint[4] = 4;
							}
							else if (script1 < 30)
							{
								paint[4] = 5;
							}
							else if (script1 < 39)
							{
								paint[4] = 4;
							}
							else if (script1 < 48)
							{
								paint[4] = 5;
							}
							else if (script1 < 57)
							{
								paint[4] = 4;
							}
							else if (script1 < 66)
							{
								paint[4] = 5;
							}
							else if (script1 < 75)
							{
								paint[4] = 4;
							}
							else if (script1 < 84)
							{
								paint[4] = 5;
							}
						}
						else if (mealMode_ == 1)
						{
							if (script1 < 8)
							{
								paint[4] = 0;
							}
							else if (script1 < 16)
							{
								paint[4] = 2;
							}
							else if (script1 < 28)
							{
								paint[4] = 4;
							}
							else if (script1 < 40)
							{
								paint[4] = 5;
							}
							else if (script1 < 52)
							{
								paint[4] = 4;
							}
							else if (script1 < 64)
							{
								paint[4] = 5;
							}
							else if (script1 < 76)
							{
								paint[4] = 4;
							}
							else if (script1 < 88)
							{
								paint[4] = 5;
							}
							else if (script1 < 100)
							{
								paint[4] = 4;
							}
							else if (script1 < 112)
							{
								paint[4] = 5;
							}
							else if (script1 < 124)
							{
								paint[4] = 4;
							}
							else if (script1 < 136)
							{
								paint[4] = 5;
							}
						}
						else if (mealMode_ == 2)
						{
							if (script1 < 10)
							{
								paint[4] = 0;
							}
							else if (script1 < 20)
							{
								paint[4] = 2;
							}
							else if (script1 < 35)
							{
								paint[4] = 4;
							}
							else if (script1 < 50)
							{
								paint[4] = 5;
							}
							else if (script1 < 65)
							{
								paint[4] = 4;
							}
							else if (script1 < 80)
							{
								paint[4] = 5;
							}
							else if (script1 < 95)
							{
								paint[4] = 4;
							}
							else if (script1 < 110)
							{
								paint[4] = 5;
							}
							else if (script1 < 125)
							{
								paint[4] = 4;
							}
							else if (script1 < 140)
							{
								paint[4] = 5;
							}
							else if (script1 < 155)
							{
								paint[4] = 4;
							}
							else if (script1 < 170)
							{
								paint[4] = 5;
							}
						}
					}
					break;
					case 35:
					{
						paint[3] = apdat_.GetRotateBody(26, dir_);
						paint[4] = 0;
						// Step 35 repeats a frame 0, 1, 2 cycle six times after a lead-in on frame
						// 0. The cycle is 17, 24 or 32 ticks long for mealMode_ 0, 1 or 2.
						if (mealMode_ == 0)
						{
							if (script1 < 6)
							{
								paint[4] = 0;
							}
							else if (script1 < 15)
							{
								paint[4] = 0;
							}
							else if (script1 < 19)
							{
								paint[4] = 1;
							}
							else if (script1 < 23)
							{
								paint[4] = 2;
							}
							else if (script1 < 32)
							{
								paint[4] = 0;
							}
							else if (script1 < 36)
							{
								paint[4] = 1;
							}
							else if (script1 < 40)
							{
								paint[4] = 2;
							}
							else if (script1 < 49)
							{
								paint[4] = 0;
							}
							else if (script1 < 53)
							{
								paint[4] = 1;
							}
							else if (script1 < 57)
							{
								paint[4] = 2;
							}
							else if (script1 < 66)
							{
								paint[4] = 0;
							}
							else if (script1 < 70)
							{
								paint[4] = 1;
							}
							else if (script1 < 74)
							{
								paint[4] = 2;
							}
							else if (script1 < 83)
							{
								paint[4] = 0;
							}
							else if (script1 < 87)
							{
								paint[4] = 1;
							}
							else if (script1 < 91)
							{
								paint[4] = 2;
							}
							else if (script1 < 100)
							{
								paint[4] = 0;
							}
							else if (script1 < 104)
							{
								paint[4] = 1;
							}
							else if (script1 < 108)
							{
								paint[4] = 2;
							}
						}
						else if (mealMode_ == 1)
						{
							if (script1 < 6)
							{
								paint[4] = 0;
							}
							else if (script1 < 18)
							{
								paint[4] = 0;
							}
							else if (script1 < 24)
							{
								paint[4] = 1;
							}
							else if (script1 < 30)
							{
								paint[4] = 2;
							}
							else if (script1 < 42)
							{
								paint[4] = 0;
							}
							else if (script1 < 48)
							{
								paint[4] = 1;
							}
							else if (script1 < 54)
							{
								paint[4] = 2;
							}
							else if (script1 < 66)
							{
								paint[4] = 0;
							}
							else if (script1 < 72)
							{
								paint[4] = 1;
							}
							else if (script1 < 78)
							{
								paint[4] = 2;
							}
							else if (script1 < 90)
							{
								paint[4] = 0;
							}
							else if (script1 < 96)
							{
								paint[4] = 1;
							}
							else if (script1 < 102)
							{
								paint[4] = 2;
							}
							else if (script1 < 114)
							{
								paint[4] = 0;
							}
							else if (script1 < 120)
							{
								paint[4] = 1;
							}
							else if (script1 < 126)
							{
								paint[4] = 2;
							}
							else if (script1 < 138)
							{
								paint[4] = 0;
							}
							else if (script1 < 144)
							{
								paint[4] = 1;
							}
							else if (script1 < 150)
							{
								paint[4] = 2;
							}
						}
						else if (mealMode_ == 2)
						{
							if (script1 < 6)
							{
								paint[4] = 0;
							}
							else if (script1 < 22)
							{
								paint[4] = 0;
							}
							else if (script1 < 30)
							{
								paint[4] = 1;
							}
							else if (script1 < 38)
							{
								paint[4] = 2;
							}
							else if (script1 < 54)
							{
								paint[4] = 0;
							}
							else if (script1 < 62)
							{
								paint[4] = 1;
							}
							else if (script1 < 70)
							{
								paint[4] = 2;
							}
							else if (script1 < 86)
							{
								paint[4] = 0;
							}
							else if (script1 < 94)
							{
								paint[4] = 1;
							}
							else if (script1 < 102)
							{
								paint[4] = 2;
							}
							else if (script1 < 118)
							{
								paint[4] = 0;
							}
							else if (script1 < 126)
							{
								paint[4] = 1;
							}
							else if (script1 < 134)
							{
								paint[4] = 2;
							}
							else if (script1 < 150)
							{
								paint[4] = 0;
							}
							else if (script1 < 158)
							{
								paint[4] = 1;
							}
							else if (script1 < 166)
							{
								paint[4] = 2;
							}
							else if (script1 < 182)
							{
								paint[4] = 0;
							}
							else if (script1 < 190)
							{
								paint[4] = 1;
							}
							else if (script1 < 198)
							{
								paint[4] = 2;
							}
						}
					}
					break;
					//ものづくりさせる
					case 36:
					{
						int cook_ct = cookTime_;
						int chara_dir = 50;
						// Step 36 uses body 50, or 54 when the recipe's cook type passes Check(4).
						// script1 below cook_ct/2 gives frame 0 and below cook_ct gives frame 1;
						// after that, frames 2 and 3 alternate each half period. For example,
						// cook_ct 20 and script1 35 give 15, and 15 % 20 ≥ 10 selects frame 3.
						// cookTime_ must be nonzero here, since it is used as a modulus.
						if (apdat_.cookTypeData_[makeRecipe_.cookType_].Check(4))
						{
							chara_dir = 54;
						}
						paint[3] = apdat_.GetRotateBody(chara_dir, dir_);
						paint[4] = 0;
						if (script1 > 0)
						{
							if (script1 < (cook_ct / 2))
							{
								paint[4] = 0;
							}
							else if (script1 < (cook_ct / 1))
							{
								paint[4] = 1;
							}
							else
							{
								script1 -= cook_ct;
								paint[4] = 2;
								if ((script1 % cook_ct) >= (cook_ct / 2))
								{
									paint[4] = 3;
								}
								// With a sushi_ item, a kind 9 entry starts at the body's position
								// and is moved along the visited object's rotate direction through
								// DIRECT4, with x doubled and y raised 10. Workshop model 17
								// instead places it at a point from the workshop's current sprite.
								// Facing 1 or 2 adds 4000 to its depth; other facings subtract
								// 1000.
								if (sushi_ != null)
								{
									int[] paint_ = AddPaintInfo();
									int dir = visit_.GetRotateDirect();
									paint_[0] = 9;
									paint_[2] = paint[2];
									paint_[5] = paint[5];
									paint_[6] = paint[6];
									paint_[5] += (5 * AppData.DIRECT4[dir][0] * 2);
									paint_[6] += (5 * AppData.DIRECT4[dir][1] * 1 - 10);
									if (workshop_.model_.id_ == 17)
									{
										bririlin.unity.ui.Seb kadoCook = workshop_.model_.GetSeb();
										int[] kadoCookSprite = kadoCook.GetSprite(workshop_.frame_, 0);
										paint_[5] = workshop_.mapchip_.drawX_ + kadoCookSprite[6 + 0] + offsetX;
										paint_[6] = workshop_.mapchip_.drawY_ + kadoCookSprite[6 + 1] + offsetY;
									}
									if (dir == 1)
									{
										paint_[2] += 4000;
									}
									else if (dir == 2)
									{
										paint_[2] += 4000;
									}
									else
									{
										paint_[2] -= (1000);
									}
								}
							}
						}
					}
					break;
					case 37:
					{
						if (script1 == -1)
						{
							paint[3] = apdat_.GetRotateBody(6, dir_);
							paint[4] = 0;
						}
						else
						{
							// A counter of -1 shows rotated body 6 at rest. Otherwise the pose is
							// rotated body 30 with depth +20000: ticks 0 to add - 1 show frame 0
							// and later ticks frame 1, where add is 2, or 6 beside workshop model
							// 17.
							int add = 2;
							if (workshop_ != null && workshop_.model_.id_ == 17)
							{
								add *= 3;
							}
							paint[3] = apdat_.GetRotateBody(30, dir_);
							paint[4] = 1;
							paint[2] += 20000;
							int time = 0;
							if (script1 < time)
							{
								paint[4] = 1;
							}
							else if (script1 < (time += add))
							{
								paint[4] = 0;
							}
						}
					}
					break;
					case 38:
					{
						paint[3] = apdat_.GetRotateBody(58, dir_);
						paint[4] = 0;
						int time = 0;
						// Step 38 shows body 58 frames 0 and 1 for 4 ticks each, then rotated body
						// 6. During the first 4 ticks a kind 9 copy is added; how far the rotated
						// body id is above 58 selects one of four x and y offsets, with depth ±10.
						if (script1 < (time += 4))
						{
							paint[4] = 0;
						}
						else if (script1 < (time += 4))
						{
							paint[4] = 1;
						}
						else
						{
							paint[3] = apdat_.GetRotateBody(6, dir_);
							paint[4] = 0;
						}
						if (script1 < 4)
						{
							int img_id = paint[3] - 58;
							int[] paint_ = AddPaintInfo();
							paint_[0] = 9;
							paint_[2] = paint[2];
							paint_[5] = paint[5];
							paint_[6] = paint[6];
							if (img_id == 0)
							{
								paint_[5] += 11;
								paint_[6] += -16;
								paint_[2] -= 10;
							}
							else if (img_id == 1)
							{
								paint_[5] += -9;
								paint_[6] += -13;
								paint_[2] += 10;
							}
							else if (img_id == 2)
							{
								paint_[5] += -11;
								paint_[6] += -13;
								paint_[2] += 10;
							}
							else if (img_id == 3)
							{
								paint_[5] += 10;
								paint_[6] += -16;
								paint_[2] -= 10;
							}
						}
					}
					break;
					case 39:
					{
						// Step 39 changes only the body. For type_ 0, rotated 35 and 15 appear in
						// fixed windows. Other types use rotated 17 with the frame switching every
						// 4 ticks for ticks 10 to 29, and fixed frame 1 for ticks 51 to 60.
						if (type_ == 0)
						{
							paint[4] = 0;
							if (script1 < 5)
							{
							}
							else if (script1 < 15)
							{
								paint[3] = apdat_.GetRotateBody(35, dir_);
							}
							else if (script1 < 20)
							{
							}
							else if (script1 < 30)
							{
								paint[3] = apdat_.GetRotateBody(15, dir_);
							}
							else if (script1 < 35)
							{
							}
							else if (script1 < 47)
							{
								paint[3] = apdat_.GetRotateBody(35, dir_);
							}
						}
						else
						{
							paint[4] = 0;
							int time = 0;
							if (script1 < (time += 10))
							{
							}
							else if (script1 < (time += 20))
							{
								paint[3] = apdat_.GetRotateBody(17, dir_);
								paint[4] = script1 / 4 % 2;
							}
							else if (script1 < (time += 21))
							{
							}
							else if (script1 < (time += 10))
							{
								paint[3] = apdat_.GetRotateBody(17, dir_);
								paint[4] = 1;
							}
						}
					}
					break;
					case 40:
					{
						if (type_ == 0)
						{
							// data keeps the body chosen before this case, so some windows fall
							// back to it while others use rotated 38, 15 or 35. script[2] values
							// 0, 1 and 2 select shorter timelines. Windows that set only slot 4
							// show body 38, and past the last window rotated 35 stays.
							int data = paint[3];
							paint[3] = apdat_.GetRotateBody(38, dir_);
							paint[4] = 0;
							if (script[2] == 0)
							{
								if (script1 < 8)
								{
									paint[3] = data;
								}
								else if (script1 < 18)
								{
									paint[3] = apdat_.GetRotateBody(15, dir_);
								}
								else if (script1 < 27)
								{
									paint[3] = data;
								}
								else if (script1 < 30)
								{
									paint[4] = 0;
								}
								else if (script1 < 33)
								{
									paint[4] = 1;
								}
								else if (script1 < 36)
								{
									paint[4] = 0;
								}
								else if (script1 < 39)
								{
									paint[4] = 1;
								}
								else if (script1 < 42)
								{
									paint[4] = 0;
								}
								else if (script1 < 45)
								{
									paint[4] = 1;
								}
								else if (script1 < 48)
								{
									paint[4] = 0;
								}
								else if (script1 < 51)
								{
									paint[4] = 1;
								}
								else if (script1 < 60)
								{
									paint[3] = data;
								}
								else if (script1 < 70)
								{
									paint[3] = apdat_.GetRotateBody(15, dir_);
								}
								else if (script1 < 75)
								{
									paint[3] = data;
								}
								else
								{
									paint[3] = apdat_.GetRotateBody(35, dir_);
								}
							}
							else if (script[2] == 1)
							{
								if (script1 < 8)
								{
									paint[3] = data;
								}
								else if (script1 < 18)
								{
									paint[3] = apdat_.GetRotateBody(15, dir_);
								}
								else if (script1 < 27)
								{
									paint[3] = data;
								}
								else if (script1 < 29)
								{
									paint[4] = 0;
								}
								else if (script1 < 31)
								{
									paint[4] = 1;
								}
								else if (script1 < 33)
								{
									paint[4] = 0;
								}
								else if (script1 < 35)
								{
									paint[4] = 1;
								}
								else if (script1 < 37)
								{
									paint[4] = 0;
								}
								else if (script1 < 39)
								{
									paint[4] = 1;
								}
								else if (script1 < 45)
								{
									paint[3] = data;
								}
								else if (script1 < 55)
								{
									paint[3] = apdat_.GetRotateBody(15, dir_);
								}
								else if (script1 < 60)
								{
									paint[3] = data;
								}
								else
								{
									paint[3] = apdat_.GetRotateBody(35, dir_);
								}
							}
							else if (script[2] == 2)
							{
								if (script1 < 5)
								{
									paint[3] = data;
								}
								else if (script1 < 7)
								{
									paint[4] = 0;
								}
								else if (script1 < 9)
								{
									paint[4] = 1;
								}
								else if (script1 < 11)
								{
									paint[4] = 0;
								}
								else if (script1 < 13)
								{
									paint[4] = 1;
								}
								else if (script1 < 20)
								{
									paint[3] = data;
								}
								else if (script1 < 30)
								{
									paint[3] = apdat_.GetRotateBody(15, dir_);
								}
								else if (script1 < 35)
								{
									paint[3] = data;
								}
								else
								{
									paint[3] = apdat_.GetRotateBody(35, dir_);
								}
							}
						}
						else
						{
							// Other types keep the current body except for rotated 17 in the
							// windows selected by script[2].
							paint[4] = 0;
							if (script[2] == 0)
							{
								if (script1 < 5)
								{
								}
								else if (script1 < 15)
								{
									paint[3] = apdat_.GetRotateBody(17, dir_);
								}
								else if (script1 < 58)
								{
								}
								else if (script1 < 68)
								{
									paint[3] = apdat_.GetRotateBody(17, dir_);
								}
							}
							else if (script[2] == 1)
							{
								if (script1 < 5)
								{
								}
								else if (script1 < 15)
								{
									paint[3] = apdat_.GetRotateBody(17, dir_);
								}
								else if (script1 < 43)
								{
								}
								else if (script1 < 53)
								{
									paint[3] = apdat_.GetRotateBody(17, dir_);
								}
							}
							else if (script[2] == 2)
							{
								if (script1 < 19)
								{
								}
								else if (script1 < 29)
								{
									paint[3] = apdat_.GetRotateBody(17, dir_);
								}
							}
						}
					}
					break;
					case 46:
					{
						paint[3] = apdat_.GetRotateBody(74, dir_);
						// Step 46 takes its frame from GetBodyFrame with the step counter instead
						// of frame_.
						paint[4] = apdat_.GetBodyFrame(paint[3], script1);
					}
					break;
					case 49:
					{
						paint[3] = apdat_.GetRotateBody(78, dir_);
						// Step 49 shows rotated body 78, with frame 4 for the first 16 ticks and
						// frame 0 afterwards.
						paint[4] = 0;
						if (script1 < 16)
						{
							paint[4] = 4;
						}
					}
					break;
				}
			}
			//
			paint[4] = paint[4] % apdat_.resBody_.seb[paint[3]].GetMaxFrame();
			//
			if (8 <= paint[3] && paint[3] <= 8)
			{
				// Slot 4 has just been wrapped into the chosen set's frame count. Set 8 gets a
				// second entry copying every slot, with depth 2 higher and the set index still 8.
				int[] paint_ = AddPaintInfo();
				java.lang.JSystem.Arraycopy(paint, 0, paint_, 0, paint.Length);
				paint_[2] = paint[2] + 2;
				paint_[3] = 8 + (paint[3] - 8);
			}
			//headCenterX_
			int physique = main.AppData.GetPhysiqueSeb(chara.physique_, paint[3]);
			// The head anchor is measured on the physique-specific set for the body, at the
			// wrapped frame. The first sprite part whose element 1 is 0 or 1 supplies it.
			int[][] sprite = apdat_.resBody_.seb[physique].GetSprites(paint[4]);
			for (int i = 0; i < sprite.Length; i++)
			{
				int[] sprite0 = sprite[i];
				if (sprite0[1] == 0 || sprite0[1] == 1)
				{
					// x is the part's element 6 plus half its element 4, with offsetX removed so
					// the value does not depend on the view offset. y uses elements 7 and 5 and is
					// raised 6, then lowered 4 for physique 1 or 2 for physique 2. If no part
					// matches, both fields keep their previous values.
					headCenterX_ = paint[5] - offsetX + sprite0[6] + sprite0[4] / 2;
					headTopY_ = paint[6] - offsetY + sprite0[7] + sprite0[5] / 2 - 6;
					if (chara.physique_ == 1)
					{
						headTopY_ += 4;
					}
					if (chara.physique_ == 2)
					{
						headTopY_ += 2;
					}
					break;
				}
			}
			//寿司皿
			if (sushi_ != null && sushi_.state_ != 0 && sushi_.state_ != 5 && sushi_.state_ != 4)
			{
				// A plate entry is added for sushi_ in any state except 0, 4 and 5. It is kind 9
				// and sorted 1000 below the body unless a branch changes that.
				int[] paint_ = AddPaintInfo();
				paint_[0] = 9;
				paint_[2] = paint[2] - 1000;
				int x = 0;
				int y = 0;
				if (sushi_.state_ == 1)
				{
					// In state 1, offsets depend on dir_ and on whether the frame is 1 or 2; other
					// frames leave x and y at 0. For example, dir_ 3 at frame 2 gives (-14, -17).
					if (dir_ == 0)
					{
						if (paint[4] == 1)
						{
							x = 14;
							y = -13;
						}
						else if (paint[4] == 2)
						{
							x = 14;
							y = -17;
						}
					}
					else if (dir_ == 3)
					{
						if (paint[4] == 1)
						{
							x = 23 - 37;
							y = 0 - 13;
						}
						else if (paint[4] == 2)
						{
							x = 23 - 37;
							y = 0 - 17;
						}
					}
					else if (dir_ == 2)
					{
						if (paint[4] == 1)
						{
							x = 16 - 27;
							y = 14 - 22;
						}
						else if (paint[4] == 2)
						{
							x = 19 - 33;
							y = 14 - 19;
						}
					}
					else if (dir_ == 1)
					{
						if (paint[4] == 1)
						{
							x = 12;
							y = 76 - 84;
						}
						else if (paint[4] == 2)
						{
							x = 15;
							y = 71 - 75;
						}
					}
					paint_[5] = paint[5] + x;
					paint_[6] = paint[6] + y;
					if (paint[4] == 2)
					{
						// At frame 2 the depth comes from the visited lane chip instead: its depth
						// for lane sprite element 7, plus 1000, plus the plate's y minus the
						// chip's draw y.
						int[] laneSprite = apdat_.resLane_.seb[0].GetSprite(visit_.frame_, 0);
						paint_[2] = visit_.mapchip_.GetDepth(laneSprite[7]) + 1000 + (spos_y2 + y) - visit_.mapchip_.drawY_;
					}
				}
				else if (sushi_.state_ == 3)
				{
					// In state 3 the plate follows the visited object's rotation, with depth +10
					// for directions 1 and 2 and -10 for 0 and 3.
					int dir = visit_.GetRotateDirect();
					paint_[2] = paint[2];
					paint_[5] = paint[5];
					paint_[6] = paint[6];
					if (dir == 1)
					{
						paint_[5] += 1 * 3;
						paint_[6] += -5 * 2;
						paint_[2] += 10;
					}
					else if (dir == 2)
					{
						paint_[5] += -1 * 15;
						paint_[6] += -11;
						paint_[2] += 10;
					}
					else if (dir == 0)
					{
						paint_[5] += 12;
						paint_[6] += -17;
						paint_[2] -= 10;
					}
					else if (dir == 3)
					{
						paint_[5] += 1 * -10;
						paint_[6] += -22;
						paint_[2] -= 10;
					}
				}
				else
				{
					// In other states the plate steps along DIRECT4[dir_] by 4, or by 2 when
					// facing 2 or 1, doubled in x. Its y starts from the unlifted base spos_y, not
					// the body's y.
					int state = 4;
					if (dir_ == 2 || dir_ == 1)
					{
						state = 2;
					}
					x = state * main.AppData.DIRECT4[dir_][0] * 2;
					y = state * main.AppData.DIRECT4[dir_][1] * 1;
					paint_[5] = paint[5] + x;
					paint_[6] = y + spos_y + offsetY - 10;
				}
			}
		}
	}
}
