/*
 * Advances the game clock kept in apdat_.save_ by a given amount, then runs every rule whose
 * trigger point the elapsed span crossed. ProgressTime first snapshots the counters in save_.ints
 * and the derived GetTime and GetSeasonTime values, adds the amount with carry, and then compares
 * old values against new ones. Most rules use the test "old < T && T <= new", so each one fires
 * once per crossing. The rules cover countdown timers, seasonal map resources, lighting, customer
 * spawning, stock arrivals, report resets, plan progress, upkeep and the four-stage shop state
 * held in save_.ints[26]. All of them read and change shared apdat_ state in a fixed order inside
 * a single call.
 */
using System;
using bririlin.unity.io;
using bririlin.unity.ui;
using bririlin.unity.util;
using data;
using game;
using java.lang;
using main;
using UnityEngine;

namespace form
{

//################################################################
/// <summary>
/// 進行形フォーム.
/// ゲーム実行中はこのゲームが動く.
/// </summary>
//****************************************************************
public partial class GameForm : MyFormBase
{

	/// <summary>
	/// Adds add to the counter at save_.ints[4] and runs the time-driven rules for the span just
	/// passed. The steps that take add directly, plan re-appearance and development, treat it as
	/// the same amount of elapsed time that was added to the clock.
	/// </summary>
	public void ProgressTime(int add, int frameCount)
	{
		// These values must be captured before the addition, because every later rule compares
		// them with the advanced values. saveTimeHour divides the counter into 21600-wide blocks,
		// so 50000 falls in block 2 and a full 86400 span holds four blocks.
		int saveTimeMin = apdat_.save_.ints[4];
		int saveTimeHour = apdat_.save_.ints[4] / 21600;
		int saveYear = apdat_.save_.ints[1];
		int saveSecondDay = apdat_.save_.ints[2];
		int saveDay = apdat_.save_.ints[3];

		int saveTime = apdat_.GetTime();
		int saveSeasonTime = apdat_.GetSeasonTime();
		int minuteMin = saveSeasonTime / 3600;
		errLine_ = 10000;
		// errLine_ is set before each stage and records which stage was last entered.
		apdat_.save_.ints[4] += add;
		errLine_ = 10001;
		// The carry loop repeats, so an add larger than 86400 is handled too. For example, 80000 +
		// 10000 gives 90000; that becomes 3600 and ints[3] goes up by 1. ints[3] wraps at 4 into
		// ints[2], and ints[2] wraps at 12 into ints[1].
		while (apdat_.save_.ints[4] >= 86400) {
			apdat_.save_.ints[3]++;
			apdat_.save_.ints[4] -= 86400;
			if (apdat_.save_.ints[3] >= 4) {
				apdat_.save_.ints[3] = 0;
				apdat_.save_.ints[2]++;
				if (apdat_.save_.ints[2] >= 12) {
					apdat_.save_.ints[2] = 0;
					apdat_.save_.ints[1]++;
				}
			}
		}
		// GetTime(saveDay, saveTimeMin) rebuilds the pre-advance time from the snapshot. If the
		// new value divided by 3600 is smaller than the old one, the derived time has wrapped
		// around, and an autosave is requested.
		int saveMinutePrev = apdat_.GetTime(saveDay, saveTimeMin) / 3600;
		int minutePrev = apdat_.GetTime() / 3600;
		if (minutePrev < saveMinutePrev) {
			autoSave_ = true;
		}

		errLine_ = 10002;
		int time = apdat_.GetTime();
		int seasonTime = apdat_.GetSeasonTime();
		int minute = seasonTime / 3600;
		int newHour = apdat_.save_.ints[4];
		int newHourDay = apdat_.save_.ints[4] / 21600;
		// Starts countdowns of 40, 80, 120 and 160 calls when the 21600 block, ints[3] or ints[2]
		// changes. The last one starts only when the new ints[2] is a multiple of 3.
		if (saveTimeHour != newHourDay) {
			apdat_.save_.ints[17] = 40;
		}
		if (saveDay != apdat_.save_.ints[3]) {
			apdat_.save_.ints[18] = 80;
		}
		if (saveSecondDay != apdat_.save_.ints[2]) {
			apdat_.save_.ints[19] = 120;
			if (apdat_.save_.ints[2] % 3 == 0) {
				apdat_.save_.ints[20] = 160;
			}
		}
		// Each running countdown drops by one per call, including the call that set it. A counter
		// set to 40 therefore reaches 0 and clears its checkScriptIndex_ slot on its 40th call.
		if (apdat_.save_.ints[17] > 0) {
			if ((--apdat_.save_.ints[17]) <= 0) {
				apdat_.checkScriptIndex_[2] = 0;
			}
		}
		if (apdat_.save_.ints[18] > 0) {
			if ((--apdat_.save_.ints[18]) <= 0) {
				apdat_.checkScriptIndex_[3] = 0;
			}
		}
		if (apdat_.save_.ints[19] > 0) {
			if ((--apdat_.save_.ints[19]) <= 0) {
				apdat_.checkScriptIndex_[4] = 0;
			}
		}
		if (apdat_.save_.ints[20] > 0) {
			if ((--apdat_.save_.ints[20]) <= 0) {
				apdat_.checkScriptIndex_[5] = 0;
			}
		}

		errLine_ = 10003;
		if (saveSecondDay != apdat_.save_.ints[2]) {
			// The chip resource is reloaded only when the season of the new ints[2] differs from
			// the loaded one. The old resource is disposed first, and ResetOffscreen then redraws
			// with the new images.
			if (apdat_.loadedChipResourceSeason_ != apdat_.GetSeason(apdat_.save_.ints[2])) {

				if (apdat_.resChip_[1] != null) {
					apdat_.resChip_[1].Dispose();
				}
				apdat_.resChip_[1] = null;
				apdat_.loadedChipResourceSeason_ = apdat_.GetSeason(apdat_.save_.ints[2]);
				apdat_.resChip_[1] = new ResourceManager("img" + apdat_.loadedChipResourceSeason_ + ".inf", null, null, null, null, null, null);
				apdat_.resChip_[1].Load(RecordStore.ReadRecord(1, 7), 3);
				AppData.Gc();

				ResetOffscreen();
			}
		}

		// One-shot event 105: while it has not yet run and lngs[0] is below 30000, the event is
		// executed with 100000 and a popup shows that amount.
		if (!apdat_.CheckAlreadyEvent(105)) {
			if (apdat_.save_.lngs[0] < 30000L) {

				int money = 100000;
				apdat_.ExecEvent(105, (string)null, new int[]{money});
				apdat_.AddPopupMessage(0, LT("臨時収入 <co=000080><0></co>を入手しました", YEN(money)));
			}
		}

		errLine_ = 10004;
		// While the shop state is 1, every character's comeNotFrameCount_ goes up once each time
		// GetTime passes a multiple of 3600. A wrap-around also counts, because only the quotients
		// are compared.
		if (apdat_.save_.ints[26] == 1) {
			if (saveTime / 3600 != time / 3600) {
				for (int n = 0; n < apdat_.characters_.Length; n++) {
					Character ch = apdat_.characters_[n];
					ch.comeNotFrameCount_++;
				}
			}
		}
		errLine_ = 10005;
		// seasonFrame_ restarts whenever the night check gives different results for the new time
		// and the pre-advance time.
		if (apdat_.CheckNight() != apdat_.CheckNight(apdat_.GetTime(saveDay, saveTimeMin))) {
			seasonFrame_ = 0;
		}
		// darkAlphaPrev is taken from the new time and darkAlpha from the pre-advance time. The
		// offscreen buffer and map alpha are rebuilt only when the value changed and one side of
		// the change is 128.
		int darkAlphaPrev = apdat_.map_.GetDarkAlpha(apdat_.GetTime());
		int darkAlpha = apdat_.map_.GetDarkAlpha(apdat_.GetTime(saveDay, saveTimeMin));
		if (darkAlphaPrev != darkAlpha) {
			if (darkAlphaPrev == 128 || darkAlpha == 128) {
				ResetOffscreen();
				apdat_.map_.UpdateAlpha();
			}
		}

		errLine_ = 10006;
		if (saveSecondDay != apdat_.save_.ints[2]) {
			// Each change of ints[2] updates every chip returned for 0x8000 and refreshes its
			// entry in the building list.
			Building[] chips = apdat_.map_.GetMapChips(0x8000);
			for (int n = 0; n < chips.Length; n++) {
				chips[n].ChangeTree();
				apdat_.map_.UpdateBuildingList(chips[n]);
			}
		}

		// Buildings listed in modelTable_[48] have their water tanks cleared when GetTime crosses
		// 2700, and reset when it crosses 3600.
		if (saveTime < 2700 && 2700 <= time) {
			for (int n = 0; n < apdat_.map_.modelTable_[48].elementCount; n++) {
				Building building = (Building) apdat_.map_.modelTable_[48].elementData[n];
				building.ClearWaterTank();
			}
		}

		if (saveTime < 3600 && 3600 <= time) {
			for (int n = 0; n < apdat_.map_.modelTable_[48].elementCount; n++) {
				Building building = (Building) apdat_.map_.modelTable_[48].elementData[n];
				building.ResetWaterTank();
			}
		}

		//------------------------------------
		if (minuteMin < 70 && 70 <= minute) {
			// Runs once when seasonTime / 3600 reaches 70 (for example, 252000 / 3600 = 70). arr
			// collects visible humans with workType_ 0, no bubble, and state 0, 2, 3 or 7.
			// sushiArr keeps the subset whose 20x20 box, placed at x-10 and y-40 relative to the
			// camera, overlaps the view.
			FastVector arr = new FastVector();
			FastVector sushiArr = new FastVector();

			int left = 0 - camX_;
			int top = VIEW_Y - camY_;
			for (int n = 0; n < apdat_.humans_[0].elementCount; n++) {
				Human bb = (Human) apdat_.humans_[0].elementData[n];
				if (bb.fukidashiNo_ != -1) {
					continue;
				}
				int state = bb.state_;
				if (bb.workType_ == 0) {
					if ( state == 0 ||   state == 2 || state == 7 || state == 3) {
						if (bb.Visible()) {
							arr.AddElement(bb);

							int x = ((int) bb.x_) + left - 10;
							int y = ((int) bb.y_) + top - 40;
							int w = 20;
							int h = 20;
							if (0 <= x + w && VIEW_Y <= y + h &&
							        0 + VIEW_W >= x && VIEW_Y + VIEW_H >= y)
							{
								sushiArr.AddElement(bb);
							}
						}
					}
				}
			}
			// If any candidate is on screen, one random candidate gets bubble 57. Otherwise 10% of
			// arr, with a minimum of 1, gets the bubble: 25 candidates give 2 and 5 give 1.
			// Removing each pick keeps it from being chosen twice.
			if (sushiArr.elementCount > 0) {
				Human bb = (Human) sushiArr.elementData[AppData.Random(sushiArr.elementCount)];
				bb.SetFukidashi(57, 40);
			}
			else if (arr.elementCount > 0) {
				for (int n = AppData.ClampMin(arr.elementCount * 10 / 100, 1); 0 < n; n--)
				{
					int index = AppData.Random(arr.elementCount);
					Human bb = (Human) arr.elementData[index];
					bb.SetFukidashi(57, 40);
					arr.RemoveElementAt(index);
				}
			}
		}

		// Crossing 39600 queues the customers who did not come.
		if (saveTime < 39600 && 39600 <= time) {
			AddTaskNotComeCustomer();
		}

		//------------------------------------
		if (apdat_.save_.ints[82] != -1) {
			// While ints[82] is not -1, each crossing of 57600 with at least one contest in state
			// 1 counts up. Once the count passes 3, event 253 fires and -1 stops the counter for
			// good.
			if (saveTime < 57600 && 57600 <= time) {
				int contestNum = 0;
				for (int n=0; n<apdat_.contestData_.Length; n++)
				{
					if (apdat_.contestData_[n].state_ == 1)
					{
						contestNum++;
					}
				}
				if (contestNum > 0) {
					apdat_.save_.ints[82]++;
					if (apdat_.save_.ints[82] > 3) {
						apdat_.ExecEvent(253);
						apdat_.save_.ints[82] = -1;
					}
				}
			}
		}

		//------------------------------------
		errLine_ = 10007;
		// Report tables are zeroed at three levels: [0] when ints[2] changes, [1] when its season
		// changes, and [2] when ints[1] changes.
		if (saveSecondDay != apdat_.save_.ints[2]) {
			for (int shopNo = 0; shopNo < apdat_.recordReports_[0].Length; shopNo++) {
				for (int recordType = 0; recordType < apdat_.recordReports_[0][shopNo].Length; recordType++) {
					apdat_.recordReports_[0][shopNo][recordType] = 0L;
				}
			}
			apdat_.save_.ints[15]++;
		}
		if (apdat_.GetSeason(saveSecondDay) != apdat_.GetSeason(apdat_.save_.ints[2])) {
			for (int shopNo = 0; shopNo < apdat_.recordReports_[1].Length; shopNo++) {
				for (int recordType = 0; recordType < apdat_.recordReports_[1][shopNo].Length; recordType++) {
					apdat_.recordReports_[1][shopNo][recordType] = 0L;
				}
			}
		}
		errLine_ = 10008;
		if (saveYear != apdat_.save_.ints[1]) {
			for (int shopNo = 0; shopNo < apdat_.recordReports_[2].Length; shopNo++) {
				for (int recordType = 0; recordType < apdat_.recordReports_[2][shopNo].Length; recordType++) {
					apdat_.recordReports_[2][shopNo][recordType] = 0L;
				}
			}
		}
		errLine_ = 10009;
		// When ints[2] changes, ints[38] counts down to 0 if ints[40] is set. Otherwise ints[39]
		// counts down, and the contest notice appears only on the call where ints[39] goes from 1
		// to 0 while a contest is open.
		if (saveSecondDay != apdat_.save_.ints[2]) {
			if (apdat_.save_.ints[40] != -1) {
				apdat_.save_.ints[38] = AppData.ClampMin(apdat_.save_.ints[38] - 1, 0);
			}
			else if (apdat_.save_.ints[39] > 0) {
				apdat_.save_.ints[39] = AppData.ClampMin(apdat_.save_.ints[39] - 1, 0);
				int contestNum = 0;
				for (int n=0; n<apdat_.contestData_.Length; n++)
				{
					if (apdat_.contestData_[n].state_ == 1)
					{
						contestNum++;
					}
				}
				if (apdat_.save_.ints[39] == 0 && contestNum > 0)
				{
					apdat_.AddPopupScriptBuffer(null, 0, "コンクールに応募出来ます");
				}
			}
		}
		errLine_ = 10010;
		// A pending result in ints[74] and ints[73] is settled only between minute 71 and minute
		// 11 and only when no one in humans_[1] holds a seat. The first result just becomes the
		// stored best in ints[75]. A later result posts a tab-separated "flag, count, amount"
		// popup, with flag 1 when it beats the best, which is then replaced. Both pending values
		// are cleared afterwards.
		if (0 < apdat_.save_.ints[74]) {
			if (71 <= minute || minute < 11) {
				bool flag = true;
				for (int n = 0; n < apdat_.humans_[1].elementCount; n++) {
					Human ch = (Human) apdat_.humans_[1].elementData[n];
					if (ch.seat_ != null) {
						flag = false;
					}
				}
				if (flag) {
					if (apdat_.save_.ints[75] == 0) {
						apdat_.save_.ints[75] = apdat_.save_.ints[73];
					}
					else {
						bool golden = apdat_.save_.ints[75] < apdat_.save_.ints[73];
						string type = (golden ? "1" : "0") + "\t" + apdat_.save_.ints[74] + "\t" + YEN(apdat_.save_.ints[73]);
						apdat_.AddPopupScriptBuffer(null, 6, type);
						if (golden) {
							apdat_.save_.ints[75] = apdat_.save_.ints[73];
						}
					}
					apdat_.save_.ints[74] = 0;
					apdat_.save_.ints[73] = 0;
				}
			}
		}
		// A task starts when its time_ lies in the span (saveTime, time]. Tasks that have already
		// started are skipped.
		for (int n = 0; n < apdat_.customerTask_.elementCount; n++) {
			AppData.CustomerTask task = (AppData.CustomerTask) apdat_.customerTask_.elementData[n];
			if (task.start_) {
				continue;
			}
			if (saveTime < task.time_ && task.time_ <= time) {
				task.start_ = true;
			}
		}
		errLine_ = 10011;
		// At most one started task spawns a customer per call, and only when entry point 1 is
		// free. The break right after RemoveElementAt keeps the removal from disturbing the loop
		// index.
		for (int n = 0; n < apdat_.customerTask_.elementCount; n++) {
			AppData.CustomerTask task = (AppData.CustomerTask) apdat_.customerTask_.elementData[n];
			if (!task.start_) {
				continue;
			}
			Map.EntryPoint ep = GetEntryPoint(1);
			if (ep == null) {
				break;
			}

			ep.wait_ = (20 + AppData.Random(10));
			Character bb = apdat_.characters_[task.chara_];
			Human human = apdat_.CreateHuman(1, bb.id_);
			human.important_ = 1;

			// offsetCell runs from -3 to 3 along the direction turned one step from the entry
			// direction, with x scaled by 2 and y by 1. With step (1,0) and offset -3, x moves by
			// -6. The destination gets the same offset, so the walker keeps its side lane.
			int[] pos = apdat_.GetCellCenter(ep.from_[0], ep.from_[1]);
			int offsetCell = AppData.Random(7) - 3;
			int[] step = AppData.DIRECT4[(ep.from_[2] + 1) % 4];
			pos[0] += step[0] * offsetCell * 2;
			pos[1] += step[1] * offsetCell * 1;

			human.SetPosition(pos, ep.from_[2]);

			int to = AppData.RandomChoice(ep.toRatio_);
			int[] p = ep.to_[to];
			int[] pos2 = apdat_.GetCellCenter(p[0], p[1]);
			int[] step2 = AppData.DIRECT4[(p[2] + 1) % 4];
			pos2[0] += step2[0] * offsetCell * 2;
			pos2[1] += step2[1] * offsetCell * 1;

			// A walker whose start and goal share a row or column moves straight. Otherwise it
			// moves stepwise, and the flag says whether the start lies below the map's half
			// height.
			if (ep.from_[0] == p[0] || ep.from_[1] == p[1]) {
				human.AddCommandMove(pos2);
			}
			else {
				human.AddCommandMoveStep(pos2, ep.from_[1] > apdat_.map_.GetHeightNum() / 2);
			}
			human.AddCommandRemove();
			apdat_.customerTask_.RemoveElementAt(n);
			break;
		}

		//------------------------------------
		// 毎週商品入荷.
		errLine_ = 10012;
		// Runs when ints[2] changes and bit 1 of ints[7] is set. In the first pass, every eligible
		// item ages its arrivalMonth_. An item without 0x40 whose arrivalMonth_ reaches a positive
		// arrivalData_[2] while it still has stock loses that stock and is skipped. The rest are
		// split into the storage list (flag 0x0080) and the normal queue.
		if (saveSecondDay != apdat_.save_.ints[2]) {
			if (Check(apdat_.save_.ints[7], 1)) {
				FastVector queue = new FastVector();
				FastVector storageArr = new FastVector();
				errLine_ = 10013;
				for (int n = 0; n < apdat_.itemData_.Length; n++) {
					ItemData itemData = apdat_.itemData_[n];
					if (!itemData.Check(16) || itemData.state_ == 0 || itemData.purchaseData_[2] == 0) {
						continue;
					}
					itemData.arrivalMonth_++;

					if (itemData.arrivalData_[2] > 0 && itemData.arrivalMonth_ == itemData.arrivalData_[2]) {
						if (itemData.saleNum_ > 0 && !itemData.Check(0x40))
						{
							itemData.saleNum_ = 0;
							continue;
						}
					}

					if (itemData.Check(0x0080)) {
						storageArr.AddElement(new JInteger(n));
					}
					else {
						queue.AddElement(new JInteger(n));
					}
				}
				errLine_ = 10014;
				// An item is skipped when buyNum_ + saleNum_ has reached a positive cap in
				// arrivalData_[4]. Flag 0x0200 lengthens the interval by buyNum_. An exception
				// while handling one entry ends only that entry, and the loop goes on.
				for (int n = 0; n < queue.elementCount; n++) {
					try {
						ItemData itemData = apdat_.itemData_[((JInteger) queue.elementData[n]).IntValue()];
						int arv2 = itemData.arrivalData_[0] + apdat_.save_.ints[32];

						bool flag = true;
						if (itemData.arrivalData_[4] > 0) {
							int currentNum = itemData.buyNum_ + itemData.saleNum_;
							if (currentNum >= itemData.arrivalData_[4]) {
								flag = false;
							}
						}
						if (!flag) {
							continue;
						}

						int interval = itemData.arrivalData_[1];
						if (itemData.Check(0x0200)) {
							interval += itemData.buyNum_;
						}
						if (itemData.arrivalMonth_ > interval && itemData.saleNum_ == 0) {
							// Items with 0x40 always get the full arrivalData_[0]. Otherwise
							// arrivalData_[3] picks the chance: 0 gives 100%, 1 gives 30%, 2 gives
							// 10%, and any other value gives none. If ints[32] is 2, the minimum
							// becomes 2 and the range shrinks by one. For example, arrivalData_[0]
							// = 3 gives 2 + Random(4).
							if (itemData.Check(0x40)) {
								itemData.saleNum_ = itemData.arrivalData_[0];
							}
							else {
								int chance = itemData.arrivalData_[3];
								int settingChance = 0;
								if (chance == 0) {
									settingChance = 100;
								}
								else if (chance == 1) {
									settingChance = 30;
								}
								else if (chance == 2) {
									settingChance = 10;
								}
								if (AppData.Random(100) < settingChance) {
									int minsale = 1;
									if (apdat_.save_.ints[32] == 2) {
										minsale++;
										arv2--;
									}

									int n2 = minsale + AppData.Random(arv2);
									itemData.saleNum_ = n2;
								}
							}

							if (itemData.saleNum_ > 0) {
								itemData.arrivalMonth_ = 0;
								if (itemData.Check(2)) {
									apdat_.AddPopupScriptBuffer(null, 7, LT("<co=000080><0></co>を入荷", itemData.name_));
								}
							}
						}
					}
					catch (System.Exception e) {
					}
				}

				// 在庫に、死蔵品が無い場合.
				FastVector noStorageArr = new FastVector();
				// Forces stock for one random item that has gone too long without any. The limit
				// arrivalData_[5] drops by 1 at 30 purchases and by 1 more at 60, so 5 becomes 3.
				// notArrivalMonth_ is kept up to date by the loop at the end of this block.
				for (int i = 0; i < apdat_.itemData_.Length; i++) {
					ItemData item = apdat_.itemData_[i];
					if (item.saleNum_ > 0 || item.arrivalData_[5] <= 0) {
						continue;
					}
					int monthMax = item.arrivalData_[5];
					if (item.buyNum_ >= 30) {
						monthMax--;
					}
					if (item.buyNum_ >= 60) {
						monthMax--;
					}

					if (item.state_ == 1 && item.Check(16) && !item.Check(0x40) && item.notArrivalMonth_ >= monthMax) {
						noStorageArr.AddElement(item);
					}
				}
				if (noStorageArr.elementCount > 0) {
					ItemData item = (ItemData) noStorageArr.elementData[AppData.Random(noStorageArr.elementCount)];
					int arv2 = item.arrivalData_[0] + apdat_.save_.ints[32];

					int minsale = 1;
					if (apdat_.save_.ints[32] == 2) {
						minsale++;
						arv2--;
					}

					int n2 = minsale + AppData.Random(arv2);
					item.saleNum_ = n2;
				}

				//------------------------------------
				errLine_ = 10015;
				// Picks category-2 queue items that are still without stock, lack 0x40, and have
				// waited at least arrivalData_[1] + 1.
				FastVector queue2 = new FastVector();
				for (int n = 0; n < queue.elementCount; n++) {
					ItemData itemData = apdat_.itemData_[((JInteger) queue.elementData[n]).IntValue()];
					if (itemData.saleNum_ > 0 || itemData.category_ != 2) {
						continue;
					}

					if (itemData.Check(0x40)) {
						continue;
					}
					if (itemData.arrivalMonth_ >= itemData.arrivalData_[1] + 1) {
						queue2.AddElement(queue.elementData[n]);
					}
				}
				errLine_ = 10016;
				if (queue2.elementCount > 0) {
					// The random swaps set the order among ties. The bubble sort that follows is
					// stable and sorts by arrivalMonth_ in descending order, so the two
					// longest-waiting items get 2 units each and their wait resets.
					int[] order = apdat_.IntegerFastVectorToIntAry(queue2);

					for (int n = 0; n < order.Length; n++) {
						int index = AppData.Random(order.Length);
						if (n == index)
						{
							continue;
						}
						int wk = order[index];
						order[index] = order[n];
						order[n] = wk;
					}
					for (int i = 0; i < order.Length - 1; i++) {
						for (int j = order.Length - 1; j > i; j--) {
							if (apdat_.itemData_[order[j - 1]].arrivalMonth_ < apdat_.itemData_[order[j]].arrivalMonth_) {
								int value = order[j];
								order[j] = order[j - 1];
								order[j - 1] = value;
							}
						}
					}
					for (int n = 0; n < 2 && n < order.Length; n++) {
						apdat_.itemData_[order[n]].saleNum_ = 2;
						apdat_.itemData_[order[n]].arrivalMonth_ = 0;
					}
				}

				//------------------------------------
				errLine_ = 10017;
				FastVector all = null;
				if (storageArr.elementCount > 0) {

					// Storage items roll again in up to 100 rounds, and results collect in all
					// across rounds. The rounds stop once all has two entries, or a single entry
					// with a quantity of at least 2. They keep going while nothing has been
					// rolled.
					for (int index = 0; index < 100; index++) {
						for (int n = 0; n < storageArr.elementCount; n++) {
							ItemData itemData = apdat_.itemData_[((JInteger) storageArr.elementData[n]).IntValue()];
							int arv2 = itemData.arrivalData_[0] + apdat_.save_.ints[32];
							if (itemData.arrivalMonth_ > itemData.arrivalData_[1] && itemData.saleNum_ == 0) {
								int arrivalPer = itemData.arrivalData_[3];
								int settingArrival = 0;
								if (arrivalPer == 0) {
									settingArrival = 100;
								}
								else if (arrivalPer == 1) {
									settingArrival = 30;
								}
								else if (arrivalPer == 2) {
									settingArrival = 10;
								}
								if (AppData.Random(100) < settingArrival) {
									int minsale = 1;
									if (apdat_.save_.ints[32] == 2) {
										minsale++;
										arv2--;
									}
									int n2 = minsale + AppData.Random(arv2);
									if (all == null) {
										all = new FastVector();
									}
									all.AddElement(new int[] {itemData.id_, n2});
								}
							}
						}
						if (all == null) {
							continue;
						}
						if (all.elementCount >= 2) {
							break;
						}
						if (((int[]) all.elementData[0])[1] >= 2) {
							break;
						}
					}
				}
				errLine_ = 10018;
				if (all != null) {
					// Entries are kept up to a limit: 2 normally, 3 when there are 4 or more
					// entries, and 4 when there are 7 or more. Random entries are removed until
					// the count fits, and the survivors then set saleNum_.
					int max = 2;
					if (all.elementCount >= 7) {
						max = 4;
					}
					else if (all.elementCount >= 4) {
						max = 3;
					}
					max = AppData.ClampMax(max, all.elementCount);
					while (max < all.elementCount) {
						int index = AppData.Random(all.elementCount);
						all.RemoveElementAt(index);
					}

					for (int n = 0; n < all.elementCount; n++) {
						int[] data = (int[]) all.elementData[n];
						ItemData itemData = apdat_.itemData_[data[0]];
						itemData.saleNum_ = data[1];
						if (itemData.saleNum_ > 0) {
							itemData.arrivalMonth_ = 0;
						}
					}
				}

				apdat_.AddPopupScriptBuffer(null, 7, "商品を入荷しました");

				// Eligible items that got no stock this time add to notArrivalMonth_, while
				// stocked ones reset it. This counter feeds the forced-arrival limit on the next
				// run.
				for (int i = 0; i < apdat_.itemData_.Length; i++) {
					ItemData item = apdat_.itemData_[i];

					if (item.state_ == 1 && item.Check(16) && !item.Check(0x40)) {
						if (item.saleNum_ == 0) {
							item.notArrivalMonth_++;
						}
						else {
							item.notArrivalMonth_ = 0;
						}
					}
				}
			}
			errLine_ = 10019;
		}

		errLine_ = 10020;
		// These checks use the pre-advance ints[2] plus 1. Crossing 43800 with that value at 2 or
		// 8 runs event 172 and opens sub-form 58. Crossing 40200 with the value at 8 runs event
		// 199.
		if (saveTime < 43800 && 43800 <= time) {
			int n = saveSecondDay + 1;
			if (n == 8 || n == 2) {
				apdat_.ExecEvent(172);
				Push(new SubForm(58));
			}
		}
		errLine_ = 10021;
		if (saveTime < 40200 && 40200 <= time) {
			int n = saveSecondDay + 1;
			if (n == 8) {
				apdat_.ExecEvent(199);
			}
		}
		//------------------------------------
		errLine_ = 10022;
		// A plan in state 3 with a re-appear interval, and a count below its maximum (-1 means
		// unlimited), collects elapsed time. Once it reaches interval × 86400, for example 172800
		// for 2, the plan returns to state 0 and is announced.
		if (apdat_.Check(64)) {
			for (int n = 0; n < apdat_.planData_.Length; n++) {
				PlanData planData = apdat_.planData_[n];

				if (planData.state_ != 3) {
					continue;
				}
				if (planData.reAppearInterval_ != -1) {
					if (planData.reAppearCountMax_ == -1 || planData.reAppearCount_ < planData.reAppearCountMax_) {
						planData.reAppearTime_ += add;
						if (planData.reAppearTime_ >= planData.reAppearInterval_ * 24 * 60 * 60 * 4 / 4) {
							planData.state_ = 0;
							apdat_.AddPopupScriptBuffer(new int[] {16, planData.id_}, 2, null);
							planData.reAppearCount_++;
						}
					}
				}
			}
			errLine_ = 10023;
			for (int n = 0; n < apdat_.planData_.Length; n++) {
				PlanData planData = apdat_.planData_[n];
				if (planData.state_ != 2) {
					continue;
				}

				// Development time is capped at developTimeMax_. A plan with finishTime_ -1 is
				// held one short of the maximum while it is night or popups are pending, so it
				// finishes on a later call.
				planData.developTime_ = AppData.ClampMax(planData.developTime_ + add, planData.developTimeMax_);
				if (planData.developTime_ >= planData.developTimeMax_) {
					if (planData.finishTime_ == -1) {
						if (apdat_.CheckNight() || apdat_.popupMessages_.elementCount > 0) {
							planData.developTime_ = planData.developTimeMax_ - 1;
						}
					}

					if (planData.developTime_ >= planData.developTimeMax_) {
						planData.ChangeState(5);
						apdat_.AddPopupMessage(2, LT("『<co=008000><0></co>』が完了", planData.name_));
						string s = null;
						int[] value;
						// s becomes the size of a recruit list taken from the finish script's
						// type-18 entry, with value[2] raised by 0 or 1. For type-1 plans, the
						// name of the first staff member in state 2 replaces it.
						if ((value = apdat_.SearchScript(planData.finishScript_, 18)) != null) {
							value[2] += AppData.Random(2);
							FastVector recruit2 = apdat_.GetRecruitList(value[1], value[2]);
							s = JString.ValueOf(recruit2.elementCount);
						}
						if (planData.type_ == 1) {
							for (int i = 0; i < apdat_.staves_.elementCount; i++) {
								Character bb = (Character) apdat_.staves_.elementData[i];
								if (bb.state_ == 2) {
									s = bb.name_;
									break;
								}
							}
						}

						// Both branches set ints[9] to 3. With finishTime_ -1 the finish script is
						// queued as a delay event; otherwise it runs at once.
						if (planData.finishTime_ == -1) {
							apdat_.save_.ints[9] = 3;
							DelayEvent delayEvent = new DelayEvent(apdat_.GetDelayId(planData.finishScript_), 0, 50, -1, apdat_.save_.ints[9], s, (int[])null);
							apdat_.delayEvents_.AddElement(delayEvent);
						}
						else {
							apdat_.save_.ints[9] = 3;
							apdat_.ExecuteScript(planData.finishScript_, true, s, (int[])null, 0);
						}
					}
				}
			}
			errLine_ = 10024;
		}

		errLine_ = 10025;
		// Upkeep is charged when ints[3] is 0 and the counter crosses 25200. Each model's upkeep_
		// is multiplied by the number of placed models at the same index, and staff money_ is
		// added. For example, 50 × 4 + 300 + 200 shows 700. The popup data carries both parts as
		// negative amounts.
		if (apdat_.save_.ints[3] == 0) {
			if (saveTimeMin < 25200 && 25200 <= newHour) {
				int total = 0;
				for (int n = 0; n < apdat_.chipModels_.Length; n++) {
					if (apdat_.chipModels_[n] == null || apdat_.chipModels_[n].upkeep_ == 0) {
						continue;
					}
					total += apdat_.chipModels_[n].upkeep_ * apdat_.map_.modelTable_[n].elementCount;
				}
				int monthStaffTotal = 0;
				for (int i = 0; i < apdat_.staves_.elementCount; i++) {
					Character ch = (Character) apdat_.staves_.elementData[i];
					monthStaffTotal += ch.money_;
				}
				int grandTotal = total + monthStaffTotal;
				if (grandTotal > 0)
					apdat_.AddPopupScriptBuffer(new int[] {35, -total, 3, -monthStaffTotal, 4}, 0, LT("維持費が <0> ひかれました", YEN(grandTotal)));
			}
		}
		errLine_ = 10026;

		errLine_ = 10027;

		errLine_ = 10028;

		errLine_ = 10029;

		add /= 4;
		// The shop cycles through states 0, 1, 2 and 3 in save_.ints[26]. Each call moves at most
		// one step.
		switch (apdat_.save_.ints[26]) {
			//前準備中
			case 0:
			{
				errLine_ = 10030;
				int times = 39600;
				// Opening resets the day counters. On the first ints[2] of a new season, ints[48]
				// and ints[49] are moved into ints[64] and ints[65] and cleared. Every recipe's
				// info_ counters are zeroed as well.
				if (times <= seasonTime && times < 255600) {
					apdat_.save_.ints[26] = 1;
					apdat_.save_.ints[44] = 0;
					apdat_.save_.ints[50] = 0;
					apdat_.save_.ints[51] = 0;

					if (apdat_.GetSeason(apdat_.save_.ints[2]) != apdat_.GetSeason((apdat_.save_.ints[2] - 1 + 12) % 12)) {
						apdat_.save_.ints[64] = apdat_.save_.ints[48];
						apdat_.save_.ints[65] = apdat_.save_.ints[49];
						apdat_.save_.ints[48] = 0;
						apdat_.save_.ints[49] = 0;
					}
					for (int n = 0; n < apdat_.recipes_.Length; n++) {
						for (int nn = 0; nn < apdat_.recipes_[n].elementCount; nn++) {
							Recipe recipe = (Recipe) apdat_.recipes_[n].elementData[nn];
							recipe.info_[1] = 0;
							recipe.info_[0] = 0;
						}
					}
					apdat_.save_.ints[54] = 0;
					apdat_.save_.ints[55] = 0;
					apdat_.PlaySe(8);
				}
				errLine_ = 10031;
				break;
			}
			//開店中.
			case 1:
			{
				errLine_ = 10032;
				// When the lane ends, event 214 runs once with the tab-separated ints[49] and the
				// amount in ints[48]. Humans with workType_ 0 that are not in state 1 or 3 drop
				// their script. They walk to their workshop's node to clean if they have one, then
				// leave. Idle humans in state 1 or 3 wait 10 and leave.
				if (apdat_.CheckLaneEnd()) {
					// 閉店準備に.
					apdat_.save_.ints[26] = 2;
					apdat_.save_.ints[28] = 0;
					if (!apdat_.CheckAlreadyEvent(214)) 	{
						apdat_.ExecEvent(214, apdat_.save_.ints[49] + "\t" + YEN(apdat_.save_.ints[48]));
					}
					for (int n = 0; n < apdat_.humans_[0].elementCount; n++) {
						Human bb = (Human) apdat_.humans_[0].elementData[n];
						//スタッフなら.
						if (bb.workType_ != 0) {
							continue;
						}

						if (bb.state_ != 1 && bb.state_ != 3) {
							bb.ClearScript();
							bb.ChangeState(0);
							Building building = bb.workshop_;
							if (building != null) {
								int[] node = building.GetNode(1, 1);
								MapChip chip = building.mapchip_;
								int direct = building.GetRotateDirect();
								bool flag = direct == 1 || direct == 3;
								bb.AddCommandMoveStep(chip.drawX_ + node[2], chip.drawY_ + node[3], 0, flag);
								bb.AddCommandSetVisitNode(node[0]);
								bb.AddCommandWait(10);
								bb.AddCommandCleaning();
							}
							bb.AddCommandShopOutStart();
						}
						else if (bb.GetFirstScript() == null) {
							// お客がいる時.
                                bb.AddCommandWait(10);
							bb.AddCommandShopOutStart();
						}
					}
				}
				errLine_ = 10033;
				break;
			}
			//閉店準備中
			case 2:
			{
				errLine_ = 10034;
                    // ints[28] counts the calls spent in this state. When some human with
                    // workType_ other than 0 lacks check 2 and no customers are inside, every
                    // human lacking check 2 is sent out.
                    apdat_.save_.ints[28]++;
				//スタッフがまだ勤務中.
				bool isNotWorking = false;
				for (int n = 0; n < apdat_.humans_[0].elementCount; n++) {
					Human bb = (Human) apdat_.humans_[0].elementData[n];

					if (bb.workType_ != 0) {
						if (!bb.Check(2)) {
							isNotWorking = true;
						}
					}
				}
				if (isNotWorking && apdat_.GetInsideCustomers() == 0) {
					for (int n = 0; n < apdat_.humans_[0].elementCount; n++) {
						Human bb = (Human) apdat_.humans_[0].elementData[n];
						if (!bb.Check(2)) {
							bb.ShopOut();
						}
					}
				}

				//レーン全体が空っぽかどうか検査.
				errLine_ = 10035;
				// The state moves to 3 only when every human in humans_[0] is in state 1; an empty
				// list also passes.
				bool isAllLaneSushiless = true;
				for (int n = 0; n < apdat_.humans_[0].elementCount; n++) {
					Human bb = (Human) apdat_.humans_[0].elementData[n];
					if (bb.state_ != 1) {
						isAllLaneSushiless = false;
					}
				}

				errLine_ = 10036;
				if (isAllLaneSushiless) {
					apdat_.save_.ints[28] = 0;
					apdat_.save_.ints[26] = 3;
					apdat_.save_.ints[43] = 0;

					//--------------------------------
					//スタッフ達の提供パレットの鮨を回収させる.
					for (int n = 0; n < apdat_.map_.laneChains_.Length; n++) {
						for (int nn = 0; nn < apdat_.map_.laneChains_[n].Length; nn++) {
							Lane lane = apdat_.map_.laneChains_[n][nn];
							for (int x = 0; x < lane.sushi_.elementCount; x++) {
								Sushi sushi = (Sushi) lane.sushi_.elementData[x];
								sushi.Collect();
							}
							lane.sushi_.RemoveAllElements();
						}
					}

					//--------------------------------
					//フリーズ処理.
					errLine_ = 10037;
					// collect_ is sorted by price, highest first. The parallel swaps keep order2
					// and collect_ aligned. Up to freezeMax of the top items go into freeze_:
					// prices 300, 120 and 500 with a limit of 2 keep 500 and 300. collect_ is then
					// emptied.
					apdat_.freeze_.RemoveAllElements();
					int freezeMax = apdat_.GetFreezeMax();
					if (freezeMax > 0) {
						int[] order2 = new int[apdat_.collect_.elementCount];
						for (int n = 0; n < order2.Length; n++) {
							Recipe igred = (Recipe) apdat_.collect_.elementData[n];
							order2[n] = igred.GetPrice();
						}
						for (int i = 0; i < order2.Length - 1; i++) {
							for (int j = order2.Length - 1; j > i; j--) {
								if (order2[j - 1] < order2[j]) {
									AppData.ArrayChange(order2, j - 1, j);
									AppData.ArrayChange(apdat_.collect_, j - 1, j);
								}
							}
						}
						for (int n = 0; n < freezeMax && n < apdat_.collect_.elementCount; n++) {
							Recipe igred = (Recipe) apdat_.collect_.elementData[n];
							apdat_.freeze_.AddElement(igred);
						}
					}
					apdat_.collect_.RemoveAllElements();

					errLine_ = 10038;
					apdat_.map_.UpdateAlpha();
					ResetOffscreen();
					apdat_.PlaySe(9);
				}
				errLine_ = 10039;
				break;
			}
			//終了準備中
			case 3:
			{
				errLine_ = 10040;
                    int fromTime = 37800;
                    // State 3 returns to 0 when seasonTime crosses 37800.
                    if (saveSeasonTime < fromTime && fromTime <= seasonTime)
                    {
					apdat_.save_.ints[26] = 0;
					apdat_.map_.UpdateAlpha();
					ResetOffscreen();
				}
				errLine_ = 10041;
				break;
			}
		}

		errLine_ = 10042;
		// The way check runs when ints[3] changes or when the counter crosses 43200.
		if (saveDay != apdat_.save_.ints[3] || saveTimeMin < 43200 && 43200 <= apdat_.save_.ints[4]) {
			LostwayCheck();
		}
		// 照明.
		if (apdat_.CheckLamp()) {
			// The lamp level moves by one per call within 0 to 40, so a full fade in or out takes
			// 40 calls.
			apdat_.save_.ints[35] = AppData.Clamp(apdat_.save_.ints[35] + 1, 0, 40);
		}
		else {
			apdat_.save_.ints[35] = AppData.Clamp(apdat_.save_.ints[35] - 1, 0, 40);
		}
		errLine_ = 10043;
	}
}

}
