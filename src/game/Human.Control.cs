/*
 * Drives per-tick behaviour of a Human: Control runs on each call and, only when the command
 * script is empty, decides what to queue next by appending AddCommand* steps. Customers (type_ 1)
 * go through Action, which chooses between ordering, picking a plate from nearby lanes, eating,
 * using a facility or leaving. Workers (type_ 0) follow a small state machine over state_ 1, 2, 3,
 * 6 and 7 that moves them between making, providing and resting, gated by save_.ints[26], the
 * trial room and the workshop. Most decisions read shared data on apdat_ (map, save ints, recipe
 * lists, order and freeze queues).
 */
using java.lang;
using bririlin.unity.util;

namespace game
{
	using main;

	public partial class Human
	{
		/// <summary>
		/// The index argument is not read. The early returns matter: state 8 does nothing at all,
		/// and a state 4 human whose visit_ has gone is sent back to its queue before any other
		/// logic runs.
		/// </summary>
		public void Control (int index)
		{
			if (state_ == 8) {
				return;
			}
			if (state_ == 4) {
				if (this.visit_ == null) {
					this.ReturnQueue (false);
					return;
				}
				// Counts ticks spent visiting only while visit_ is still set.
				this.visitTime_++;
			}
			if (this.type_ == 1) {
				// For customers, lastEatenTime_ is reset whenever a command is still running or
				// the customer is not in state 5, so it measures only idle ticks spent in state 5
				// without a plate.
				if ((this.script_.elementCount > 0) || (this.state_ != 5)) {
					this.lastEatenTime_ = 0;
				}
			}
			// Commands already queued must finish first; planning only happens on an empty script.
			if (this.script_.elementCount > 0) {
				return;
			}
			var ch1 = this.GetCharacter ();
			if (this.type_ == 1) {
				if ((this.state_ == 0) || (this.state_ == 5)) {
					bool a1 = this.Action ();
					// Action returning false means the customer's state has no handler, so the
					// customer exits.
					if (!(a1)) {
						this.ReturnExit ();
					}
				} else if (this.state_ == 4) {
					if (this.visit_ == null) {
						this.ReturnQueue (false);
						return;
					}
					this.VisitAction ();
				}
			} else if (this.type_ == 0) {
				// Workers in a workshop that is gone or that they no longer stand in are sent out;
				// this check is skipped in trial mode.
				if ((this.workType_ == 0) && !(this.CheckTrialMode ())) {
					if (this.workshop_ == null) {
						this.visit_ = null;
						// A state 1 worker is removed from the data directly; otherwise a walk-out
						// sequence is queued, with speech bubble 31 unless the character id is 6
						// or the character is in apdat_.staves_.
						if (this.state_ == 1) {
							apdat_.RemoveHuman (this);
						} else {
							if ((ch1.id_ != 6) && (apdat_.staves_.IndexOf (ch1) == -1)) {
								this.AddCommandWait (2);
								this.AddCommandFukidashi (31, 10);
								this.AddCommandWait (15);
							}
							this.ChangeState (0);
							this.AddCommandShopOut ();
							this.AddCommandRemove ();
						}
						return;
					}
					if (this.state_ != 1) {
						var mc1 = apdat_.map_.GetMapChip (this.x_, this.y_);
						// Leave when the tile under the worker is missing, belongs to another
						// building, or the character's state_ is 2 (which also adds bubble 30).
						if ((((mc1 == null) || !(mc1.GetBuilding () == this.workshop_)) || (ch1.state_ == 2))) {
							this.visit_ = null;
							this.ChangeState (0);
							if (ch1.state_ == 2) {
								this.AddCommandWait (2);
								this.AddCommandFukidashi (30, 10);
								this.AddCommandWait (15);
							}
							this.AddCommandShopOut ();
							this.AddCommandState (1);
							return;
						}
					}
				}
				// State 1 workers whose character is in state 1 re-enter, preferring the trial
				// room over the workshop, but only when save_.ints[26] is 0 or 1.
				if ((this.state_ == 1) && (ch1.state_ == 1)) {
					if (((apdat_.save_.ints [26] == 0) || (apdat_.save_.ints [26] == 1))) {
						if (this.trialRoom_ != null) {
							this.ShopIn (this.trialRoom_);
						} else if (this.workshop_ != null) {
							this.ShopIn (this.workshop_);
						}
					}
					return;
				}
				// In trial mode a worker in state 0, 6 or 7 enters the trial room under the same
				// save_.ints[26] rule.
				if (this.CheckTrialMode ()) {
					if (((this.state_ == 0) || (this.state_ == 6)) || (this.state_ == 7)) {
						if (ch1.state_ == 1) {
							if (((apdat_.save_.ints [26] == 0) || (apdat_.save_.ints [26] == 1))) {
								this.ShopIn (this.trialRoom_);
							}
							return;
						}
					}
				}
				if (this.workType_ == 0) {
					var arg1 = apdat_.save_.ints [26];
					// State 3 leaves once the trial room is cleared.
					if (this.state_ == 3) {
						if (this.trialRoom_ == null) {
							this.ShopOut ();
						}
					} else if (this.state_ == 2) {
						if ((arg1 == 1) || (arg1 == 0)) {
							if (this.trialRoom_ != null) {
								this.ShopOut ();
							} else {
								if (this.visit_ == null) {
									// visit_ falls back to the workshop so the node and sushi
									// lookups below have a building.
									this.visit_ = this.workshop_;
								}
								int lrate1 = 0;
								var lane1 = this.GetProvideLane ();
								if (lane1 != null) {
									// Lane fill ratio stays 0 when there is no provide lane, which
									// keeps the idle branch below from firing.
									lrate1 = apdat_.map_.GetLaneFillRatio (lane1.chain_);
								}
								var madeSushiNum1 = this.visit_.GetMakedSushi ();
								var itemDesc1 = 0;
								if (this.visit_.model_.id_ == 17) {
									// Model 17 makes the walk use item descriptor -1 instead of 0.
									itemDesc1 = -1;
								}
								var recvOrder1 = this.GetRecvOrder ();
								// A pending order takes priority: it needs free sushi slots, an
								// ordering human in slot 0 and nothing in slot 2; the orderer's
								// first script command must be 25 and it must hold an order, and
								// then exactly one of that recipe is made.
								if (((recvOrder1 != null) && (madeSushiNum1 < this.visit_.sushi_.Length) && (recvOrder1 [0] != null) && (recvOrder1 [2] == null))) {
									var h2 = (game.Human)recvOrder1 [0];
									var hsc1 = h2.GetFirstScript ();
									if (((hsc1 != null) && (hsc1 [0] == 25) && (h2.order_ != null))) {
										this.makeRecipe_ = h2.order_;
										this.makeRecipeNum_ = 1;
										var nd1 = this.visit_.GetNode (1, 0);
										var mp1 = this.visit_.mapchip_;
										var dirt1 = this.visit_.GetRotateDirect ();
										var rev1 = ((dirt1 == 1) || (dirt1 == 3));
										this.AddCommandMoveStep (mp1.drawX_ + nd1 [2], mp1.drawY_ + nd1 [3], itemDesc1, rev1);
										this.AddCommandSetVisitNode (nd1 [0]);
										this.AddCommandMakeSushi (true);
										return;
									}
								}
								var wlrate1 = this.GetIndicateLaneRatio ();
								// With nothing made and the lane fuller than the indicated ratio,
								// the worker walks to node (1,0) and idles in state 7.
								if (((lrate1 > wlrate1) && (madeSushiNum1 == 0))) {
									var nd2 = this.visit_.GetNode (1, 0);
									var mp2 = this.visit_.mapchip_;
									var dirt2 = this.visit_.GetRotateDirect ();
									var rev2 = ((dirt2 == 1) || (dirt2 == 3));
									this.AddCommandMoveStep (mp2.drawX_ + nd2 [2], mp2.drawY_ + nd2 [3], 0, rev2);
									this.AddCommandSetVisitNode (nd2 [0]);
									this.AddCommandState (7);
									return;
								} else if (((this.power_ <= 0) && (madeSushiNum1 == 0))) {
									var nd3 = this.visit_.GetNode (1, 0);
									var mp3 = this.visit_.mapchip_;
									var dirt3 = this.visit_.GetRotateDirect ();
									var rev3 = ((dirt3 == 1) || (dirt3 == 3));
									this.AddCommandMoveStep (mp3.drawX_ + nd3 [2], mp3.drawY_ + nd3 [3], 0, rev3);
									this.AddCommandSetVisitNode (nd3 [0]);
									if (AppData.Random (3) == 0) {
										this.AddCommandFukidashi (13, 20, 30);
									}
									this.AddCommandState (6);
									return;
								} else if (madeSushiNum1 > 0) {
									int[] nchn1 = null;
									nchn1 = this.visit_.GetNode (1, 1);
									var mp4 = this.visit_.mapchip_;
									var dirt4 = this.visit_.GetRotateDirect ();
									var rev4 = !((dirt4 == 1) || (dirt4 == 3));
									// Looks up the map chip one step from the building in its
									// rotation direction via AppData.DIRECT1; if it is model type
									// 3 and CheckLockPushLane on its lane returns false, the
									// worker waits and tries again on a later tick.
									var hmp1 = apdat_.map_.mapchips_ [this.visit_.mapchip_.yi_ + AppData.DIRECT1 [dirt4] [1]] [this.visit_.mapchip_.xi_ + AppData.DIRECT1 [dirt4] [0]];
									if (((hmp1.GetModelType () == 3) && !(this.CheckLockPushLane (hmp1.GetBuilding ().lane_)))) {
										return;
									}
									this.AddCommandMoveStep (mp4.drawX_ + nchn1 [2], mp4.drawY_ + nchn1 [3], itemDesc1, rev4);
									this.AddCommandSetVisitNode (nchn1 [0]);
									this.AddCommandProvideSushi ();
								} else if (apdat_.freeze_.elementCount > 0) {
									// Fills sushi slots straight from the freeze list, removing a
									// random recipe per slot and marking each plate state 3, until
									// the slots or the list run out; no walk is queued.
									for (int i = 0; (i < this.visit_.sushi_.Length) && (0 < apdat_.freeze_.elementCount); i++) {
										var k1 = AppData.Random (apdat_.freeze_.elementCount);
										var r1 = (Recipe)apdat_.freeze_.elementData [k1];
										apdat_.freeze_.RemoveElementAt (k1);
										var sh1 = new game.Sushi (null, r1);
										sh1.state_ = 3;
										this.visit_.sushi_ [i] = sh1;
									}
								} else {
									// Otherwise a recipe is chosen by SetMakeSushi; info_[5] of
									// the chosen recipe is incremented only when one was chosen
									// and queued.
									this.SetMakeSushi ();
									if (this.makeRecipe_ != null) {
										var nd4 = this.visit_.GetNode (1, 0);
										var mp5 = this.visit_.mapchip_;
										var dirt5 = this.visit_.GetRotateDirect ();
										var rev5 = ((dirt5 == 1) || (dirt5 == 3));
										this.AddCommandMoveStep (mp5.drawX_ + nd4 [2], mp5.drawY_ + nd4 [3], itemDesc1, rev5);
										this.AddCommandSetVisitNode (nd4 [0]);
										this.AddCommandMakeSushi ();
										this.makeRecipe_.info_ [5]++;
									}
								}
							}
						}
					} else if (this.state_ == 6) {
						// Power as a percentage of status_[0]; for example power_ 96 of 100 gives
						// 96.
						var pw1 = this.power_ * 100 / ch1.status_ [0];
						if (this.frame_ >= 20) {
							// After 20 frames the worker may wake only in frames 20 to 23 of each
							// 28-frame cycle, for example frames 40 to 43, 68 to 71, and only at
							// 95 percent power or more.
							var rem1 = ((this.frame_ - 20) % 28);
							if (((20 <= rem1) && (rem1 < 24) && (pw1 >= 95))) {
								this.AddCommandWakeUp (0);
								// Random(4) picks bubble 14, bubble 41, or none in two of four
								// cases.
								var a2 = AppData.Random (4);
								if (a2 == 0) {
									this.AddCommandFukidashi (14, 20);
								} else if (a2 == 1) {
									this.AddCommandFukidashi (41, 20);
								}
								this.AddCommandState (2);
							}
						}
					} else if (this.state_ == 7) {
						// Idle workers re-check only when this countdown goes below zero, then
						// wait a random 0 to 19 ticks before the next check.
						this.workerIdleWait_--;
						if (this.workerIdleWait_ < 0) {
							this.workerIdleWait_ = (sbyte)AppData.Random (20);
							var lrv1 = 0;
							var lane1 = this.GetProvideLane ();
							if (lane1 != null) {
								lrv1 = apdat_.map_.GetLaneFillRatio (lane1.chain_);
							}
							var rit1 = this.GetRecvOrder ();
							// An order with an empty slot 2 sends the worker back to state 2 at
							// once.
							if ((rit1 != null) && (rit1 [2] == null)) {
								this.AddCommandState (2);
							} else {
								var wlrate = this.GetIndicateLaneRatio ();
								// Otherwise the worker resumes when the lane drops below 65
								// percent of the indicated ratio; an indicated ratio of 80 gives a
								// threshold of 52.
								if (lrv1 < ((wlrate * 65) / 100)) {
									this.AddCommandState (2);
								}
							}
						}
					}
				} else if (this.workType_ == 1) {
				}
			}
		}
		/// <summary>
		/// Worker hook used by Action; it has no behaviour and always reports the state as handled.
		/// </summary>
		public bool WorkerAction ()
		{
			return true;
		}
		public bool Action ()
		{
			var c1 = this.GetCharacter ();
			if (this.type_ == 0) {
				return WorkerAction ();
			}
			var sh1 = apdat_.GetSeasonHour ();
			// Flag 16, or a season hour before 11 or from 71 on, sends the customer to the
			// register.
			if ((this.Check (16) || (sh1 < 11) || (71 <= sh1))) {
				this.GoRegi ();
				return true;
			}
			// Flag 32 sends the customer to queue at its seat's tile, or out when it has no seat.
			if (this.Check (32)) {
				if (this.seat_ == null) {
					this.ReturnExit ();
				} else {
					this.visit_ = this.seat_;
					this.SetQueue (0, this.seat_.mapchip_.xi_, this.seat_.mapchip_.yi_, 0);
				}
				return true;
			}
			if (this.state_ == 5) {
				// A taken plate in state 2 that passes Check(2) is consumed according to its
				// recipe's cook type; facilityDesire_ rises by 100 even if no cook type matches.
				if ((this.sushi_ != null) && (this.sushi_.state_ == 2) && this.sushi_.Check (2)) {
					const int eatTime1 = 10;
					var ct1 = apdat_.cookTypeData_ [this.sushi_.recipe_.cookType_];
					if (ct1.Check (2)) {
						this.AddCommandWait (eatTime1);
						this.AddCommandEatSushi ();
					} else if (ct1.id_ == 4) {
						this.AddCommandWait (eatTime1);
						this.AddCommandEatDessert ();
					} else if (ct1.id_ == 3) {
						this.AddCommandWait (eatTime1);
						this.AddCommandDrink ();
					}
					this.facilityDesire_ += 100;
					return true;
				}
				// At 600 desire the customer tries a facility first and returns only if that
				// succeeded.
				if (this.facilityDesire_ >= 600) {
					var ff1 = this.FreeUseFacility ();
					if (ff1) {
						return true;
					}
				}
				if (this.sushi_ == null) {
					this.lastEatenTime_++;
					// Tea is served first whenever teaCount_ is 0, resetting mealMode_ to 0.
					if (this.teaCount_ == 0) {
						this.mealMode_ = 0;
						this.AddCommandDrinkTea ();
						return true;
					}
					var mm1 = this.GetMealMode ();
					if (mm1 != this.mealMode_) {
						this.AddCommandChangeMealMode (mm1);
						// Moving to a higher meal mode also queues another tea.
						if (mm1 > this.mealMode_) {
							this.AddCommandDrinkTea ();
						}
						return true;
					}
					// Appetite time as a percentage of the maximum; for example 45 of 60 gives 75.
					var apr1 = (this.appetiteTime_ * 100) / AppData.ClampMin (this.GetAppetiteMaxTime (), 1);
					// Ordering is skipped when save_.ints[1] is 0 and save_.ints[2] is 3, or after
					// season hour 65.
					var middle1 = !((apdat_.save_.ints [1] == 0) && (apdat_.save_.ints [2] == 3));
					if (65 < apdat_.GetSeasonHour ()) {
						middle1 = false;
					}
					if (middle1) {
						// Order attempts happen at lastEatenTime_ 1 and then at 80, 140, 200 and
						// every 60 after.
						if (((this.lastEatenTime_ == 1) || ((this.lastEatenTime_ >= 80) && ((this.lastEatenTime_ - 80) % 60) == 0))) {
							var sc1 = apdat_.GetSeatCustoemrs ();
							var oq1 = apdat_.orderQueue_.elementCount;
							// Chance in percent; for example 10 seated customers and 1 queued
							// order give (10 - 4 - 1) * 2 = 10, passed through AppData.Clamp with
							// bounds 1 and 20, then raised by 2, 5 or 10 the longer the customer
							// has gone without eating.
							var rk1 = AppData.Clamp ((((sc1 - (oq1 * 4)) - 1) * 2), 1, 20);
							if (this.lastEatenTime_ >= 300) {
								rk1 += 10;
							} else if (this.lastEatenTime_ >= 200) {
								rk1 += 5;
							} else if (this.lastEatenTime_ >= 100) {
								rk1 += 2;
							}
							if (AppData.Random (100) < rk1) {
								var rec1 = new FastVector ();
								// Candidates are all affordable recipes across every recipe list.
								for (int i = 0; i < apdat_.recipes_.Length; i++) {
									var v1 = apdat_.recipes_ [i];
									for (int j = 0; j < v1.elementCount; j++) {
										var r1 = (Recipe)v1.elementData [j];
										if (r1.GetPrice () <= money_) {
											rec1.AddElement (r1);
										}
									}
								}
								var rks1 = new int[rec1.elementCount];
								for (int x = 0; x < rks1.Length; x++) {
									var r1 = (Recipe)rec1.elementData [x];
									// Score is quality rank times 100, doubled for cook type 4 at
									// 80 percent appetite or more, then scaled by the affinity
									// bonus as a percentage.
									rks1 [x] = (r1.qualityRank_ * 100);
									if (((apr1 >= 80) && (r1.cookType_ == 4))) {
										rks1 [x] *= 2;
									}
									rks1 [x] = rks1 [x] * r1.GetAffinityBonus (c1) / 100;
								}
								// Bubble sort, highest score first; recipes are swapped in step
								// with their scores so indices stay aligned.
								for (int y = 0; y < (rks1.Length - 1); y++) {
									for (int yy = (rks1.Length - 1); yy > y; yy--) {
										if (rks1 [yy - 1] < rks1 [yy]) {
											var rt1 = rks1 [yy];
											rks1 [yy] = rks1 [yy - 1];
											rks1 [yy - 1] = rt1;
											var ro1 = rec1.elementData [yy];
											rec1.elementData [yy] = rec1.elementData [yy - 1];
											rec1.elementData [yy - 1] = ro1;
										}
									}
								}
								if (rec1.elementCount > 0) {
									// A random index bounded by AppData.ClampMax(3, count) picks
									// among the first entries of the sorted list.
									var ri1 = AppData.Random (AppData.ClampMax (3, rec1.elementCount));
									this.AddCommandFukidashi (20, 20);
									this.AddCommandWait (30);
									this.AddCommandOrder ((Recipe)rec1.elementData [ri1]);
									return true;
								}
							}
						}
					}
					bool anstm1 = apr1 >= 100;
					var forceEat1 = false;
					// A customer who cannot afford the cheapest recipe must leave and is marked as
					// forced.
					if (this.money_ < apdat_.lowestRecipePrice_) {
						anstm1 = true;
						forceEat1 = true;
					}
					if (!(anstm1)) {
						var seatm1 = apdat_.GetSeasonTime ();
						// In meal mode 2 the customer leaves once season time reaches (4260 - 2.4
						// times appetite percent) * 60; at 50 percent that is 4140 * 60 = 248400.
						if (((this.mealMode_ == 2) && (((4260 - (240 * apr1 / 100)) * 60) <= seatm1))) {
							anstm1 = true;
						}
						if (anstm1) {
							this.AddCommandWait (10 + AppData.Random (40));
						}
					}
					if ((forceEat1 && (this.money_ < apdat_.lowestRecipePriceAvg_))) {
						// Poor forced customers look for a model 65 building on their first idle
						// tick and every tenth after, only if one exists and appetite is under 80
						// percent.
						if ((((this.lastEatenTime_ <= 1) || ((this.lastEatenTime_ % 10) == 0)) && (apdat_.map_.modelTable_ [65].elementCount > 0) && (apr1 < 80))) {
							var a1 = apdat_.map_.GetCellLocation ((int)this.x_, (int)this.y_);
							var rt1 = apdat_.map_.GetRouteMapDFS (a1 [0], a1 [1]);
							var bl1 = new FastVector ();
							for (int arT = 0; arT < apdat_.map_.modelTable_ [65].elementCount; arT++) {
								var bld1 = (Building)apdat_.map_.modelTable_ [65].elementData [arT];
								var bmp1 = bld1.mapchip_;
								bmp1 = apdat_.GetLowestMapChip (rt1, bmp1.xi_, bmp1.yi_);
								if (bmp1 == null) {
									bmp1 = bld1.mapchip_;
								}
								var cst1 = 0;
								var rt_cost1 = 0;
								var q1 = apdat_.GetQueueNum (bmp1.xi_, bmp1.yi_, 1);
								var nd1 = apdat_.GetNearNeighborNode (rt1, bmp1.xi_, bmp1.yi_, 0);
								if (nd1 != null) {
									rt_cost1 = nd1.cost_ / 10;
								}
								q1 = AppData.ClampMin (q1, 0);
								// Cost is route cost divided by 10, then passed through
								// AppData.ClampMax with 30, plus 1000 per queued person, so one
								// person in a queue outweighs any route difference.
								var q1_cost1 = AppData.ClampMax (rt_cost1, 30) * 30 / 30;
								var q_cost1 = q1 * 1000;
								cst1 = q1_cost1 + q_cost1;
								var arr1 = new object[]{ new JInteger (cst1), bmp1 };
								bl1.AddElement (arr1);
							}
							if (bl1.elementCount > 0) {
								// Ascending bubble sort so element 0 is the cheapest building.
								for (int x = 0; x < (bl1.elementCount - 1); x++) {
									for (int y = (bl1.elementCount - 1); y > x; y--) {
										if (((JInteger)((object[])bl1.elementData [y - 1])[0]).IntValue () > ((JInteger)((object[])bl1.elementData [y])[0]).IntValue ()) {
											var t1 = bl1.elementData [y];
											bl1.elementData [y] = bl1.elementData [y - 1];
											bl1.elementData [y - 1] = t1;
										}
									}
								}
								var bmp1 = (MapChip)((object[])bl1.elementData [0])[1];
								// Flag 32 is set and the script and queue are cleared before
								// queueing at the chosen building's tile.
								this.flag_ |= 32;
								this.ClearQueue ();
								this.ClearScript ();
								this.visit_ = bmp1.GetBuilding ();
								this.SetQueue (0, bmp1.xi_, bmp1.yi_, 0);
								return true;
							}
						}
						var stval1 = 0;
						var seatLane1 = this.seat_.lane_;
						// Counts affordable plates on the seat lane and the two lanes before it;
						// none after 60 idle ticks also forces leaving.
						for (int ar = 0; ar < 3; ar++) {
							for (int st = 0; st < seatLane1.sushi_.elementCount; st++) {
								var sh = (game.Sushi)seatLane1.sushi_.elementData [st];
								if (sh.GetPrice () <= this.money_) {
									stval1++;
								}
							}
							seatLane1 = seatLane1.GetPrevLane ();
						}
						if (((stval1 == 0) && (this.lastEatenTime_ > 60))) {
							anstm1 = true;
							forceEat1 = true;
						}
					}
					// More than 350 idle ticks always ends the visit.
					if (this.lastEatenTime_ > 350) {
						anstm1 = true;
					}
					if (anstm1) {
						this.AddCommandWait (20);
						if (forceEat1) {
							if (AppData.Random (2) == 0) {
								this.AddCommandFukidashi (24, 20);
							} else {
								this.AddCommandFukidashi (55, 20);
							}
						} else {
							// Meal mode 2 adds bubble 54 as a third possible farewell.
							var make1 = 2;
							if (this.mealMode_ == 2) {
								make1 = 3;
							}
							make1 = AppData.Random (make1);
							if (make1 == 0) {
								this.AddCommandFukidashi (2, 20);
							} else if (make1 == 1) {
								this.AddCommandFukidashi (53, 20);
							} else {
								this.AddCommandFukidashi (54, 20);
							}
						}
						this.AddCommandWait (25);
						this.AddCommandClearVisit ();
						this.AddCommandState (0);
						this.AddCommandWait (10);
						this.AddCommandFlagOn (18);
						this.AddCommandClearSeat ();
						this.AddCommandStandupSeat ();
						// Forced departures increment save_.ints[56] until event 193 has run; it
						// runs once the count is 8 or more and apdat_.Check(64) holds.
						if ((forceEat1 && !(apdat_.CheckAlreadyEvent (193)))) {
							apdat_.save_.ints [56]++;
							if (((apdat_.save_.ints [56] >= 8) && apdat_.Check (64))) {
								apdat_.ExecEvent (193);
							}
						}
						return true;
					}
					// On the visited lane only unordered state 0 plates in its first half (pos_
					// below half its length) qualify; the two previous lanes contribute all such
					// plates.
					var div1 = this.visit_.lane_.GetLength () / 2;
					var ssh1 = Human.choiseSushi_vec;
					// The candidate vector and score array are static and reused across customers;
					// the array is only grown, never shrunk.
					ssh1.RemoveAllElementsKeep ();
					var len = this.visit_.lane_;
					for (int i = 0; i < len.sushi_.elementCount; i++) {
						var s = (game.Sushi)len.sushi_.elementData [i];
						if (((s.order_ == null) && (s.pos_ < div1) && (s.state_ == 0))) {
							ssh1.AddElement (s);
						}
					}
					for (int i = 0; i < 2; i++) {
						len = len.GetPrevLane ();
						for (int j = 0; j < len.sushi_.elementCount; j++) {
							var s = (game.Sushi)len.sushi_.elementData [j];
							if (((s.order_ == null) && (s.state_ == 0))) {
								ssh1.AddElement (s);
							}
						}
					}
					if (ssh1.elementCount > 0) {
						if (Human.choiseSushi_pts.Length < ssh1.elementCount) {
							Human.choiseSushi_pts = new int[ssh1.elementCount];
						}
						var pts1 = Human.choiseSushi_pts;
						// The whole array is zeroed, so entries past the candidate count and
						// skipped candidates score 0.
						AppData.ArrayInit (pts1, 0);
						for (int i = 0; i < ssh1.elementCount; i++) {
							var s = (game.Sushi)ssh1.elementData [i];
							var r1 = s.recipe_;
							if (this.money_ < r1.GetPrice ()) {
								continue;
							}
							var afr1 = s.recipe_.GetAffinityRank (c1);
							if (afr1 == 0) {
								continue;
							}
							var afb1 = s.recipe_.GetAffinityBonus (c1);
							var ms1 = 0;
							// Affinity rank sets a minimum idle time: ranks 1 to 6 map to 10, 5,
							// 3, 2, 1 and 0, times 20, then scaled to 50, 100 or 150 percent by
							// meal mode; rank 2 in mode 2 needs lastEatenTime_ of 150.
							if (afr1 == 1) {
								ms1 = 10;
							} else if (afr1 == 2) {
								ms1 = 5;
							} else if (afr1 == 3) {
								ms1 = 3;
							} else if (afr1 == 4) {
								ms1 = 2;
							} else if (afr1 == 5) {
								ms1 = 1;
							} else if (afr1 == 6) {
								ms1 = 0;
							}
							ms1 *= 20;
							if (this.mealMode_ == 0) {
								ms1 = ms1 * 50 / 100;
							} else if (this.mealMode_ == 1) {
								ms1 = ms1 * 100 / 100;
							} else if (this.mealMode_ == 2) {
								ms1 = ms1 * 150 / 100;
							}
							if (this.lastEatenTime_ < ms1) {
								continue;
							}
							pts1[i] = afb1;
							// Score is the affinity bonus plus a bonus falling with position, at
							// least 1; with 5 candidates, index 0 gains 5 and index 4 gains 1.
							pts1[i] = AppData.ClampMin (pts1 [i] + (ssh1.elementCount - i), 1);
						}
						var ri1 = AppData.RandomChoice (pts1);
						// -1 or a zero score from AppData.RandomChoice means nothing is taken this
						// tick.
						if ((ri1 != -1) && (pts1 [ri1] > 0)) {
							this.sushi_ = (game.Sushi)ssh1.elementData [ri1];
							// Switches to the earliest scored plate carrying the same recipe as
							// the chosen one.
							for (int k = 0; k < ri1; k++) {
								var s1 = (game.Sushi)ssh1.elementData [k];
								if ((this.sushi_.recipe_ == s1.recipe_) && (pts1 [k] > 0)) {
									this.sushi_ = s1;
									break;
								}
							}
							this.AddCommandGetPlate ();
						}
					}
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// Builds the bounding rectangle from the body resource sprite at paintInfo_[0][3], using
		/// paintInfo_[0] entries 5, 6 and 4 as the remaining arguments to GetBRectSeb.
		/// </summary>
		public int[] GetBoundingRect ()
		{
			bririlin.unity.ui.ResourceManager r1 = GetResource ();
			var rect1 = apdat_.GetBRectSeb (r1.seb [this.paintInfo_ [0] [3]], this.paintInfo_ [0] [5], this.paintInfo_ [0] [6], this.paintInfo_ [0] [4]);
			return rect1;
		}
		/// <summary>
		/// Every Human uses the same shared body resource held in apdat_.resBody_.
		/// </summary>
		public bririlin.unity.ui.ResourceManager GetResource ()
		{
			return apdat_.resBody_;
		}
	}
}
