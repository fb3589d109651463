/*
 * Per-frame behaviour of a map character. Update ticks bubble, plate, seat, appetite and stamina
 * timers, then runs Script and stops with false if it fails; otherwise it animates, turns and
 * moves the character. When the character steps onto a new entrance cell it may choose it as an
 * eating customer, queued to the best counter, or a facility customer. Visit advances a per-visit
 * int array one step per call and fires charge, satisfaction and bubble actions at set steps.
 * VisitAction picks the step timings for each facility model. GetEntranceDoor walks inward from
 * outside the lot to find an entrance building.
 */
using System;
using bririlin.unity.util;
using main;
using UnityEngine;

namespace game
{
	public partial class Human
	{
		/// <summary>
		/// Increments the step counter in script[1] and compares it with the thresholds in the
		/// array: script[3] fires PayVisitCharge, script[4] fires SpecialSatisfaction and
		/// PayVisitEffect, and script[2] is the step after which true is returned. A value of -1 in
		/// any of these disables that trigger, so with script[2] at -1 the method never returns
		/// true.
		/// </summary>
		public bool Visit( int[] script )
		{
			script[ 1 ]++;
			int scrBegin = script[ 3 ];
			int scrEnd = script[ 4 ];

			// For a type-2 customer at its end step, with enough capacity: onSet 2 gives need 30;
			// a spec of 40 allows need+10, so the chance is 50%. It becomes 100% while
			// save_.ints[60] is still 0. A success extends script[2] by 30 steps.
			if( customerType_ == 2 && script[ 1 ] == scrEnd ){
				int onSet = apdat_.GetEatFacilityCustomers();
				int cap = visit_.GetSpec( 1 );
				int need = 10 + onSet * 10;
				if( apdat_.save_.ints[ 59 ] >= 6 && need <= cap && apdat_.GetSeasonHour() < 66 ){
					int per = 25;
					if( need + 10 <= cap ){
						per = 50;
					}
					if( apdat_.save_.ints[ 60 ] == 0 ){
						per = 100;
					}
					if( AppData.Random( 100 ) < per ){
						special_ = true;
						SetFukidashi( GetFacilityFukidashi( visit_.model_ ), 20 );
						script[ 2 ] += 30;
					}
				}
				// Clearing scrEnd makes both end-step checks below skip, so a type-2 customer
				// never gets SpecialSatisfaction or PayVisitEffect at this step, whether or not it
				// turned special.
				scrEnd = -1;
			}
			if( scrBegin != -1 && script[ 1 ] == scrBegin ){
				PayVisitCharge( visit_ );
			}
			if( scrEnd != -1 && script[ 1 ] == scrEnd ){
				SpecialSatisfaction( visit_ );
			}
			if( scrEnd != -1 && script[ 1 ] == scrEnd ){
				PayVisitEffect( visit_ );
			}

			// Computed after the possible +30 on script[2], so a customer that has just turned
			// special is not released on this step.
			bool ret = script[ 2 ] != -1 && script[ 1 ] > script[ 2 ];

			// This model ends the visit here and skips the counter redirect and the bubbles. At
			// the begin step it moves a share of the character's money_, never below ATM_MIN, into
			// money_ and shows the amount as an effect.
			if( visit_.model_.id_ == 65 ){ // 転売屋
				if( scrBegin != -1 && script[ 1 ] == scrBegin ){
					data.Character ch = GetCharacter();
					int getMoney = AppData.ClampMin( ch.money_ * ATM_RATE / 100, ATM_MIN );
					money_ += getMoney;
				
					int effX = headCenterX_;
					int effY = headTopY_ - 6;
					// && binds tighter than ||. The effect is raised 10 pixels when a bubble is
					// visible: either one whose delay has run out, or one already being drawn.
					if( fukidashiNo_ != -1 && fukidashiDelay_ <= 0 || drawFukidashiNo_ != -1 ){
						effY -= 10;
					}
					int[] cell = apdat_.map_.GetCellLocation( (int)x_, (int)y_ );
					apdat_.AddEffectSurplus( cell[ 0 ], cell[ 1 ], effX, effY, getMoney );
				}
				return ret;
			}

			// 通常の施設
			if( customerType_ == 2 && special_ && apdat_.map_.modelTable_[ 13 ].elementCount > 0 ){ // カウンターあり
				// Bubble 33 appears 25 steps before the release step, which was pushed back by 30
				// when the customer turned special.
				if( script[ 1 ] == script[ 2 ] - 25 ){
					SetFukidashi( 33, 20 );
				}

				// On release, a special customer is sent to the counter with the lowest score,
				// queue*2 + route cost/10. Example: queue 3 with cost 50 scores 11, which beats
				// queue 0 with cost 150 (score 15). The customer becomes type 1 and is queued
				// there.
				if( ret ){
					int[] cell = apdat_.map_.GetCellLocation( x_, y_ );
					RouteNode[][] map = apdat_.map_.GetRouteMapDFS( cell[ 0 ], cell[ 1 ] );
					MapChip[] buildings = apdat_.AdjustLinkedBuildings(
							apdat_.BuildingFastVectorToArray(
									apdat_.map_.modelTable_[ 13 ] ), map, false );
					int[] hiQue = new int[ buildings.Length ];
					for( int i = 0; i < buildings.Length; i++ ){
						MapChip build = buildings[ i ];

						RouteNode node = apdat_.GetNearNeighborNode( map, build.xi_, build.yi_, 0 );
						int queueNum = apdat_.GetQueueNum( build.xi_, build.yi_, 1, 2 );
						int dist = node.cost_ / 10;
						hiQue[ i ] = queueNum * 2 + dist;
					}
					int min = AppData.GetMinIndex( hiQue );
					if( min != -1 ){
						// Once this counter is non-zero, the forced 100% chance used above no
						// longer applies.
						apdat_.save_.ints[ 60 ]++;
						if( !apdat_.CheckAlreadyEvent( 212 ) ){
							// The character index is stored in save slot 9 before event 212 runs.
							// The event fires only once.
							apdat_.save_.ints[ 9 ] = characterIndex_;
							apdat_.ExecEvent( 212, visit_.model_.name_, null );
						}

						MapChip core = buildings[ min ];
						visit_ = core.GetBuilding();
						customerType_ = 1;
						AddCommandSetQueue( 2, core.xi_, core.yi_, 0, 200 );
					}
				}
			}
			if( visit_.model_.id_ == 64 ){ // 立ち去る・休憩場
				int si = script[ 1 ];
				// On steps 45 and 46 the character is shifted 2 left and 1 up per step, 4 and 2 in
				// total.
				if( si == 45 || si == 46 ){
					x_ -= 2.0f;
					y_ -= 1.0f;
				}
			}
			// Flavour bubbles are shown only when no bubble is pending or drawn and a release step
			// exists. Each case is tied to a fixed number of steps before script[2].
			if( script[ 2 ] != -1 && fukidashiNo_ == -1 && drawFukidashiNo_ == -1 ){
				switch( visit_.model_.id_ ){
				case 64: // だるまごはん
					if( script[ 1 ] == script[ 2 ] - 30 ){
						// With script[5] at 0, bubble 32 is shown on one roll in three. With
						// script[5] at 1, bubble 19 is always shown.
						if( script[ 5 ] == 0 && AppData.Random( 3 ) == 0 ){
							SetFukidashi( 32, 20 );
						}
						else if( script[ 5 ] == 1 ){
							SetFukidashi( 19, 20);
						}
					}
					break;
				case 71: // グレートパンダ寿司
					if( script[ 1 ] == script[ 2 ] - 5 ){
						// Only results 0 and 1 show a bubble, so there is no bubble on the other
						// four results.
						int rnd = AppData.Random( 6 );
						if( rnd == 0 ){
							SetFukidashi( 13, 20, 15 );
						}
						if( rnd == 1 ){
							SetFukidashi( 36, 20, 15 );
						}
					}
					break;
				case 59: // フードコート
					if( script[ 1 ] == script[ 2 ] - 5 && AppData.Random( 8 ) == 0 ){
						SetFukidashi( 51, 20, 10 );
					}
					break;
				case 61: // キャプテンシー
					if( script[ 1 ] == script[ 2 ] - 5 && AppData.Random( 8 ) == 0 ){
						// Gated first by a 1-in-8 roll, then only 2 of 10 results show a bubble.
						int rnd = AppData.Random( 10 );
						if( rnd == 0 ){
							SetFukidashi( 13, 20, 15 );
						}
						if( rnd == 1 ){
							SetFukidashi( 36, 20, 15 );
						}
					}
					break;
				case 66: // わくわく
					if( script[ 1 ] == script[ 2 ] - 5 && AppData.Random( 8 ) == 0 ){
						SetFukidashi( 51, 20, 10 );
					}
					break;
				case 69: // ハンバーガー
					if( script[ 1 ] == script[ 2 ] - 5 && AppData.Random( 5 ) == 0 ){
						SetFukidashi( 51, 20, 10 );
					}
					break;
				case 70: // ピザハット
					if( script[ 1 ] == script[ 2 ] - 5 && AppData.Random( 8 ) == 0 ){
						SetFukidashi( 51, 20, 10 );
					}
					break;
				}
			}

			return ret;
		}

		/// <summary>
		/// Model 14 leaves once the season hour reaches 68, after a wait of 10 plus a random
		/// amount. Other models queue a visit on the first visit call. From any other call they
		/// fall back to Action, and then to ReturnExit if Action did nothing.
		/// </summary>
		public void VisitAction()
		{
			data.ChipModel model = visit_.model_;

			if( model.id_ == 14 ){
				if( 68 <= apdat_.GetSeasonHour() ){
					AddCommandWait( 10 + AppData.Random( 20 ) );
					AddCommandReturn();
				}
			}
			else{
				bool added = false;
				if( visitTime_ == 1 ){
					// The bounds check guards the index. The node's argument list is replaced with
					// an empty array only when it is non-empty.
					if( queueBaseNode_ < visit_.nodeArgs_.Length && visit_.nodeArgs_[ queueBaseNode_ ].Length > 0 ){
						visit_.nodeArgs_[ queueBaseNode_ ] = new int[ 0 ];
					}
					special_ = false;
					if( model.id_ == 30 || model.id_ == 29 ){ // 会計
						// In TEST mode the first two arguments are -1 and the third is fixed at
						// 60.
						if( TEST ){
							AddCommandVisit( -1, -1, 60 );
						}
						else{
							int time = 25;
							int payMax = time + 20;
							int returnMax = payMax + 20;
							AddCommandVisit( payMax, time, returnMax );
						}
					}
					else if( model.id_ == 28 ){
						// Each branch builds three increasing timings. Here they are 30, 50 and
						// 90, passed as (50, 30, 90).
						int time = 30;
						int payMax = time + 20;
						int returnMax = payMax + 40;
						AddCommandVisit( payMax, time, returnMax );
					}
					else if( model.id_ == 60 ){
						int time = 30;
						int payMax = time + 20;
						int returnMax = payMax + 20;
						AddCommandVisit( payMax, time, returnMax );
					}
					else if( model.id_ == 61 ){
						int time = 30;
						int payMax = time + 20;
						int returnMax = payMax + 40;
						AddCommandVisit( payMax, time, returnMax );
					}
					else if( model.id_ == 59 ){
						int time = 30;
						int payMax = time + 20;
						int returnMax = payMax + 20;
						AddCommandVisit( payMax, time, returnMax );
					}
					else if( model.id_ == 63 ){
						int time = 40;
						int payMax = time + 30;
						int returnMax = payMax + 30;
						AddCommandVisit( payMax, time, returnMax );
					}
					else if( model.id_ == 65 ){ // 転売屋
						// This model passes -1 as the second argument, with 100 and 120 as the
						// others.
						int pay = 100;
						int time = pay + 20;
						AddCommandVisit( pay, -1, time );
					}
					else if( model.id_ == 66 ){
						int time = 40;
						int payMax = time + 30;
						int returnMax = payMax + 50;
						AddCommandVisit( payMax, time, returnMax );
					}
					else if( model.id_ == 67 ){
						int time = 40;
						int payMax = time + 30;
						int returnMax = payMax + 40;
						AddCommandVisit( payMax, time, returnMax );
					}
					else if( model.id_ == 68 ){
						int time = 40;
						int payMax = time + 30;
						int returnMax = payMax + 30;
						AddCommandVisit( payMax, time, returnMax );
					}
					else if( model.id_ == 69 ){
						int time = 40;
						int payMax = time + 30;
						int returnMax = payMax + 30;
						AddCommandVisit( payMax, time, returnMax );
					}
					else if( model.id_ == 70 ){
						int time = 40;
						int payMax = time + 30;
						int returnMax = payMax + 45;
						AddCommandVisit( payMax, time, returnMax );
					}
					else if( model.id_ == 71 ){
						int time = 40;
						int payMax = time + 30;
						int returnMax = payMax + 30;
						AddCommandVisit( payMax, time, returnMax );
					}
					else if( model.id_ == 72 ){
						int time = 40;
						int payMax = time + 30;
						int returnMax = payMax + 30;
						AddCommandVisit( payMax, time, returnMax );
					}
					else if( model.id_ == 73 ){
						int time = 40;
						int payMax = time + 30;
						int returnMax = payMax + 30;
						AddCommandVisit( payMax, time, returnMax );
					}
					else if( model.id_ == 64 ){
						// This model's timings are 50, 110 and 170. A fourth argument of 1 is
						// passed on a 20% roll, or 50% and 80% for character ids 37 and 42.
						int time = 50;
						int recieveTime = time + 60;
						int returnMax = recieveTime + 60;
						data.Character tarCh = GetCharacter();
						int pickUpBag = 20;
						if( tarCh.id_ == 37 ){
							pickUpBag = 50;
						}
						else if( tarCh.id_ == 42 ){
							pickUpBag = 80;
						}
						int addCount = 0;
						if( AppData.Random( 100 ) < pickUpBag ){
							addCount = 1;
						}
						AddCommandVisit( recieveTime, time, returnMax, addCount );
					}
					// Set for every model once visitTime_ is 1, including ids with no branch
					// above. In that case Action is not tried.
					added = true;
				}
				if( !added ){
					bool acted = Action();
					if( !acted ){
						ReturnExit();
					}
				}
			}
		}

		public bool Update( int index )
		{
			// A character in state 8 is frozen and reports success without any updates.
			if( state_ == 8 ){//STE_COME_BACK
				return true;
			}

			overwriteSeb_ = -1;
			data.Character ch = GetCharacter();
			if( type_ == 1 && Check( 8 ) && !Check( 2 ) && customerType_ == 1 ){
				ch.comeNotFrameCount_ = 0;
			}

			// 吹き出し
			if( fukidashiNo_ != -1 ){
				// The post-decrement counts the delay down first. Display time accumulates only
				// after the delay ends, and the bubble is cleared at fukidashiTimeMax_.
				if( fukidashiDelay_-- <= 0 ){
					if( ++fukidashiTime_ >= fukidashiTimeMax_ ){
						fukidashiNo_ = -1;
					}
				}
			}

			// 遅れて消す皿の処理
			if( eraseWait_ > 0 ){
				// The plate is recorded only when both the sushi and the plate list exist, and the
				// sushi is then dropped.
				if( --eraseWait_ <= 0 && sushi_ != null && plates_ != null ){
					plates_.AddElement( new java.lang.JInteger( sushi_.recipe_.plate_ ) );
					sushi_ = null;
				}
			}

			if( seat_ != null && Check( 1 ) && !Check( 2 ) && state_ == 5 ){
				totalSeatTime_++;
				// Appetite time grows faster the longer the character has gone without eating.
				// Example: lastEatenTime_ 250 adds 3 per frame.
				int addTime = 1;
				if( lastEatenTime_ > 400 ){
					addTime = 5;
				}
				else if( lastEatenTime_ > 300 ){
					addTime = 4;
				}
				else if( lastEatenTime_ > 200 ){
					addTime = 3;
				}
				else if( lastEatenTime_ > 100 ){
					addTime = 2;
				}
				appetiteTime_ += addTime;
			}
			// Save slot 26 at 3 refills power to status_[0] every frame. States 6, 1 and 7 recover
			// power; every other state drains it.
			if( apdat_.save_.ints[ 26 ] == 3 ){ // 全プレイヤーが安全
				power_ = ch.status_[ 0 ];
				powerWait_ = 0;
			}
			else if( state_ == 6 || state_ == 1 || state_ == 7 ){
				if( power_ < ch.status_[ 0 ] ){ // 体力回復
					// Recovery speed is half of status_[0], at least 1. Example: status 40 lowers
					// powerWait_ by 20 per frame, so one point comes back every 5 frames.
					int addPowerWait = AppData.ClampMin( ch.status_[ 0 ] * 100 / 200, 1 );
					powerWait_ -= addPowerWait;
					if( powerWait_ <= 0 ){
						powerWait_ = 100;
						power_++;
					}
				}
			}
			else{ // 体力消費
				if( power_ > 0 ){
					// The drain costs one point every 50 frames.
					powerWait_ += 2;
					if( powerWait_ >= 100 ){
						powerWait_ = 0;
						power_--;
					}
				}
			}

			// A failed script ends the frame before facility desire, animation and movement are
			// processed.
			bool scriptResult = Script();

			if( !scriptResult ){
				return false;
			}

			if( seat_ != null && Check( 1 ) && !Check( 2 ) && state_ == 5 ){
				facilityDesire_++;
			}

			int moveFrame = 1;
			if( state_ == 0 || state_ == 2 ){ // 移動、待機
				if( vx_ != 0f || vy_ != 0.0f ){
					// The modulo keeps the walking frame counter from reaching int.MaxValue and
					// wrapping negative.
					frame_ = (frame_ + moveFrame) % 1073741823;
				}
				else{
					frame_ = 0;
				}
			}
			else if( state_ == 3 ){ // 座り待機
				frame_++;
			}
			else if( state_ == 6 || state_ == 7 ){ // キュー
				frame_++;
			}
			else if( state_ == 4 && visit_ != null ){
				frame_++;
			}
			else{
				frame_ = 0;
			}

			float moveSpeed = GetMoveSpeed();
			// 2分の1になった場所で方向転換
			if( vx_ * vx_ + vy_ * vy_ >= (moveSpeed * moveSpeed / 4.0f) ){
				float vx = vx_ + (vy_ * 30.0f / 15.0f);
				float vy = vy_ - (vx_ * 15.0f / 30.0f);
				float ax = vx >= 0.0f ? vx : -vx;
				float ay = vy >= 0.0f ? vy : -vy;
				if( ax > ay ){
					if( vx < 0.0f ){ // 左へ
						dir_ = 3;
					}
					else{ // 右へ
						dir_ = 1;
					}
				}
				else if( ax < ay ){
					if( vy < 0.0f ){ // 上へ
						dir_ = 0;
					}
					else{ // 下へ
						dir_ = 2;
					}
				}
			}

			// The chips before and after the move are compared to detect a cell crossing. Velocity
			// is zeroed afterwards, so it must be set again each frame.
			MapChip map = apdat_.map_.GetMapChip( x_, y_ );
			x_ += vx_;
			y_ += vy_;
			MapChip map2 = apdat_.map_.GetMapChip( x_, y_ );

			vx_ = 0f;
			vy_ = 0f;

			// 敷地内に入ったとき
			if( type_ == 1 && Check( 8 ) && !Check( 2 ) && apdat_.save_.ints[ 26 ] == 1 ){ // プレイヤー状態
				if( map.xi_ != map2.xi_ || map.yi_ != map2.yi_ ){
					// Stepping onto model 18 from another model plays sound 10. The visitor
					// counter in lngs[3] is counted once per character, guarded by
					// FLAG_VISITOR_COUNT.
					if( map.GetModelId() != 18 && map2.GetModelId() == 18 ){
						apdat_.PlaySe( 10 );
						if( !Check( FLAG_VISITOR_COUNT ) ){
							apdat_.save_.lngs[ 3 ]++;
							flag_ |= FLAG_VISITOR_COUNT;
						}
					}
				}
			}

			// DA用新規入場
			int seasonHour = apdat_.GetSeasonHour();
			// New entries are considered only for season hours 11 to 68.
			if( type_ == 1 && !Check( 8 ) && apdat_.save_.ints[ 26 ] == 1 && 11 <= seasonHour && seasonHour < 69 ){ // プレイヤー状態
				if( map.xi_ != map2.xi_ || map.yi_ != map2.yi_ ){
					Building beforeDoor = null;
					Building afterDoor = null;
					afterDoor = GetEntranceDoor( map2.xi_, map2.yi_ );
					if( afterDoor != null ){
						// The previous cell's door is looked up only when a door was found. Moving
						// between cells that belong to the same door does not trigger a new
						// decision.
						beforeDoor = GetEntranceDoor( map.xi_, map.yi_ );
					}
					if( afterDoor != null && beforeDoor != afterDoor && apdat_.map_.modelTable_[ 13 ].elementCount > 0 ){ // カウンターあり
						int eatCur = apdat_.GetEatPurposeCustomers();
						// 0 means the character eats and 1 means it uses a facility. With no
						// eating customers yet, eating is forced.
						int rnd2 = AppData.Random( 2 );
						if( eatCur == 0 ){
							rnd2 = 0;
						}
						if( customerType_ == 0 && rnd2 == 0 ){ // まだ目的未決定 & 食事目的
							int eatMax = apdat_.GetEatCustomersMax();
							int max = 0;
							if( important_ == 0 ){
								// The chance falls as eating customers approach the limit.
								// Example: eatMax 10 with eatCur 7 gives 50. More than eatMax + 2
								// gives 0.
								if( eatCur <= eatMax - 4 ){
									max = 100;
								}else if( eatCur <= eatMax - 3 ){
									max = 50;
								}else if( eatCur <= eatMax - 2 ){
									max = 20;
								}else if( eatCur <= eatMax - 1 ){
									max = 5;
								}else if( eatCur <= eatMax ){
									max = 2;
								}else if( eatCur <= eatMax + 1 ){
									max = 1;
								}else if( eatCur <= eatMax + 2 ){
									max = 1;
								}
							
								// In this save state, eating entries are blocked before hour 18
								// once 2 customers are already eating.
								if( apdat_.save_.ints[ 1 ] == 0 && apdat_.save_.ints[ 2 ] == 3 && apdat_.GetHour() < 18 && eatCur >= 2 ){
									max = 0;
								}
							}
							else if( important_ == 1 ){ // 施設利用を連続されたとき
								max = 100;
							}
							int rnd = AppData.Random( 100 );
							if( rnd < max ){
								RouteNode[][] map3 = apdat_.map_.GetRouteMapDFS( map2.xi_, map2.yi_ );
								MapChip[] buildings = apdat_.AdjustLinkedBuildings(
										apdat_.BuildingFastVectorToArray(
												apdat_.map_.modelTable_[ 13 ] ), map3, false );
								int[] hiQue = new int[ buildings.Length ];
								for( int i = 0; i < buildings.Length; i++ ){
									MapChip build = buildings[ i ];
									int queueNum = apdat_.GetQueueNum( build.xi_, build.yi_, 1, 2 );
	
									RouteNode node = apdat_.GetNearNeighborNode( map3, build.xi_, build.yi_, 0 );
									int dist = node.cost_ / 10;
									// Counters with more than 5 waiting get int.MaxValue. The
									// check below then rejects them, so a lot where every counter
									// is full adds no customer.
									if( queueNum > 5 ){
										hiQue[ i ] = int.MaxValue;
									}
									else{
										hiQue[ i ] = queueNum * 2 + dist;
									}
								}
								int min = AppData.GetMinIndex( hiQue );
								if( min != -1 && hiQue[ min ] < int.MaxValue ){
									MapChip core = buildings[ min ];
									customerType_ = 1;
									flag_ |= 8;
									ClearScript();
									ClearQueue();
									SetQueue( 2, core.xi_, core.yi_, 0, 200 );

									// Save slot 70 counts entries from both paths. Event 211 fires
									// once this count reaches 50.
									apdat_.save_.ints[ 70 ]+=1;
									if( apdat_.save_.ints[ 70 ] >= 50 ){
										if( !apdat_.CheckAlreadyEvent( 211 ) ){
											apdat_.ExecEvent( 211, null, null );
										}
									}
								}
							}
						}
						if( customerType_ == 0 && rnd2 == 1 ){ // まだ目的未決定 & 利用目的
							eatCur = apdat_.GetFacilityCustomers();
							int eatMax2 = apdat_.GetFacilityCustomersMax();
							int max = 0;
							// The facility entry chance runs from 20 down to 1, and is 0 above the
							// maximum.
							if( eatCur <= eatMax2 - 4 ){
								max = 20;
							}else if( eatCur <= eatMax2 - 3 ){
								max = 15;
							}else if( eatCur <= eatMax2 - 2 ){
								max = 10;
							}else if( eatCur <= eatMax2 - 1 ){
								max = 5;
							}else if( eatCur <= eatMax2 ){
								max = 1;
							}
						
							if( apdat_.save_.ints[ 1 ] == 0 && apdat_.save_.ints[ 2 ] == 3 && apdat_.GetHour() < 20 ){
								max = 0;
							}


							int rnd = AppData.Random( 100 );
							if( rnd < max ){
								MapChip core = null;
								core = ChoiseFreeUseFacility( true );
								if( core != null ){
									customerType_ = 2;
									flag_ |= 8;
									ClearScript();
									ClearQueue();
									visit_ = core.GetBuilding();
									// The facility was chosen by ChoiseFreeUseFacility and stored
									// in visit_ before queueing. Slot 59 counts these entries and
									// is one of the conditions checked for special customers in
									// Visit.
									SetQueue( 0, core.xi_, core.yi_, 0, 400 );
									if( !apdat_.CheckAlreadyEvent( 210 ) ){
										apdat_.save_.ints[ 9 ] = characterIndex_;
										apdat_.ExecEvent( 210, visit_.model_.name_, null );
									}
									apdat_.save_.ints[ 59 ]+=1;
									apdat_.save_.ints[ 70 ]+=1;
									if( apdat_.save_.ints[ 70 ] >= 50 ){
										if( !apdat_.CheckAlreadyEvent( 211 ) ){
											apdat_.ExecEvent( 211, null, null );
										}
									}
								}
							}
						}
					}
				}
			}

			// A slip lasts while the counter runs from 1 to 40, then resets to 0.
			if( slipFrame_ > 0 ){
				slipFrame_++;
				if( slipFrame_ > 40 ){
					slipFrame_ = 0;
				}
			}

			// 満足度
			if( addSatisfactionFrame_ > 0 ){
				// From frame 21 on, each frame applies a fifth of the remaining value, at least
				// ±1, and resets the frame to 20. Example: 23 is applied as 4, 3, 3, 2, 2, then
				// 1s. Once the value is used up the frame runs to 40 and resets to 0.
				addSatisfactionFrame_++;
				if( addSatisfactionFrame_ >= 21 && addSatisfactionValue_ != 0 ){
					int addSat = addSatisfactionValue_ / 5;
					if( addSat == 0 ){
						if( 0 < addSatisfactionValue_ ){
							addSat = AppData.ClampMax( 1, addSatisfactionValue_ );
						}
						if( addSatisfactionValue_ < 0 ){
							addSat = AppData.ClampMin( -1, addSatisfactionValue_ );
						}
					}
					addSatisfactionValue_-=addSat;
					addSatisfactionFrame_ = 20;
					satisfaction_ = AppData.ClampMin( satisfaction_ + addSat, 0 );
					estimation_ = AppData.ClampMin( estimation_ + addSat, 0 );

					// Characters with fan_ at 100 or more are capped at estimationMax_. For other
					// characters, reaching the maximum triggers the fan effect and event, and any
					// remaining value is dropped.
					if( ch.fan_ >= 100 ){
						estimation_ = AppData.ClampMax( estimation_, estimationMax_ );
					}
					else if( estimation_ >= estimationMax_ ){
						apdat_.AddEffectFanUp( this );
						apdat_.AttainEstimation( this ); // 評価イベント発生
						addSatisfactionValue_ = 0;
					}
				}
				if( addSatisfactionFrame_ >= 40 ){
					addSatisfactionFrame_ = 0;
				}
			}
			// 食欲
			if( addAppetiteFrame_ > 0 ){
				addAppetiteFrame_++;
				if( addAppetiteFrame_ >= 21 && addAppetiteValue_ != 0 ){
					int addApp = addAppetiteValue_ / 5;
					if( addApp == 0 ){
						if( 0 < addAppetiteValue_ ){
							addApp = AppData.ClampMax( 1, addAppetiteValue_ );
						}
						if( addAppetiteValue_ < 0 ){
							addApp = AppData.ClampMin( -1, addAppetiteValue_ );
						}
					}
					addAppetiteValue_-=addApp;
					addAppetiteFrame_ = 20;
					appetitePoints_ = AppData.ClampMin( appetitePoints_ + addApp, 0 );

					// This mirrors the estimation rule for appetite, keyed on appetite_ and
					// appetiteMax_.
					if( ch.appetite_ >= 100 ){
						appetitePoints_ = AppData.ClampMax( appetitePoints_, appetiteMax_ );
					}
					else if( appetitePoints_ >= appetiteMax_ ){
						apdat_.AddEffectAppetiteUp( this );
						apdat_.AttainAppetite( this ); // 食欲イベント発生
						addAppetiteValue_ = 0;
					}
				}
				if( addAppetiteFrame_ >= 40 ){
					addAppetiteFrame_ = 0;
				}
			}

			return true;
		}

		/// <summary>
		/// The step direction points into the lot from the side the cell lies on. Cells above or
		/// below the lot step vertically, including corner cells. The walk stops at the map edge,
		/// past the far lot edge, or at a type-2 chip. It returns the building of the first
		/// model-18 chip found, or null.
		/// </summary>
		private Building GetEntranceDoor( int xi, int yi )
		{
			Map map = apdat_.map_;
			int xp = 0;
			int yp = 0;
			if( map.lotTop_ <= yi && yi <= map.lotBottom_ ){ // 側面
				if( xi < map.lotLeft_ ){ // 左
					xp = 1;
				}
				else if( map.lotRight_ < xi ){ // 右
					xp = -1;
				}
			}
			else if( yi < map.lotTop_ ){ // 上
				yp = 1;
			}
			else if( map.lotBottom_ < yi ){ // 下
				yp = -1;
			}
			while( true ){
				xi += xp;
				yi += yp;
				if( !map.CheckDataRange( xi, yi ) ){
					break;
				}
				if( xp < 0 && xi < map.lotLeft_ ){
					break;
				}
				if( xp > 0 && xi > map.lotRight_ ){
					break;
				}
				if( yp < 0 && yi < map.lotTop_ ){
					break;
				}
				if( yp > 0 && yi > map.lotBottom_ ){
					break;
				}
				MapChip mapc = map.mapchips_[ yi ][ xi ];
				if( mapc.GetModelType() == 2 ) break;
				if( mapc.GetModelId() == 18 ){
					return mapc.GetBuilding();
				}
			}
			return null;
		}
		
	}
}
