/*
 * Runs the shop simulation and contest setup for the game form. It spawns walk-through customers,
 * schedules extra diner arrivals, pairs queued orders with cooks on the same lane chain, and finds
 * the sushi nearest a point. It also scores and ranks a contest, and handles confetti, chair
 * upgrades, build auto-rotation and checks for cut-off buildings. All methods share the app data
 * in apdat_, including save_.ints counters that persist between calls. AppearCustomer relies on
 * GetEntryPoint, and ProcessOrderQueue filters entries through CheckOrderQueue. StartContest fills
 * every contest field and ends with SetFade(7).
 */
namespace form
{
	using Sushi					= game.Sushi;
	using JTool					= java.util.JTool;
	using FastVector			= bririlin.unity.util.FastVector;

	public partial class GameForm : MyFormBase
	{
		/// <summary>
		/// Picks a free entry point, holds it for 20 plus Random(10) ticks, chooses a character by
		/// weighted lottery, then spawns a human that walks from the entry to one of its goals and
		/// is removed there.
		/// </summary>
		public void AppearCustomer()
		{
			// Weights use the coming hour wrapped to 0..23, so 23 becomes 0.
			int hour = apdat_.GetHour() + 1;
			hour %= 24;
			game.Map.EntryPoint ep = null;
			// With no humans in group 1, the nearest free entry point is used; otherwise a random
			// free one is used.
			if (apdat_.humans_[1].elementCount == 0)
			{
				ep = GetEntryPoint(1);
			}
			else
			{
				ep = GetEntryPoint(0);
			}
			if (ep == null)
			{
				return;
			}
			// GetEntryPoint skips points whose wait_ is above zero, so this blocks the point from
			// reuse.
			ep.wait_ = 20 + main.AppData.Random(10);
			// The weight buffer is allocated once and reused; ArrayInit clears it on every call,
			// so characters that are skipped keep weight 0.
			if (appearCustomer_list == null)
			{
				appearCustomer_list = new int[apdat_.characters_.Length];
			}
			int[] list = appearCustomer_list;
			main.AppData.ArrayInit(list, 0);
			for (int i = 0; i < apdat_.characters_.Length; i++)
			{
				data.Character c = apdat_.characters_[i];
				if (c.state_ != 1 || !c.Check(8))
				{
					continue;
				}
				// Base weight comes from fan_: 30 at 30 or more, 20 from 10 to 29, else 10.
				int weight = 10;
				if (c.fan_ >= 30)
				{
					weight = 30;
				}
				else
				{
					if (c.fan_ >= 10)
					{
						weight = 20;
					}
				}
				if (c.age_ == 0)
				{
					// The window wraps past midnight: hours 19..23 and 0..6.
					if (19 <= hour || hour < 7)
					{
						weight = 0;
					}
				}
				if (c.age_ == 3)
				{
					if (22 <= hour || hour < 5)
					{
						// Integer division: 30 becomes 10, 20 becomes 6, 10 becomes 3; with both
						// night rules at hour 23, 30 becomes 10 and then 3.
						weight /= 3;
					}
				}
				if (c.gender_ == 1)
				{
					if (23 <= hour || hour < 6)
					{
						weight /= 3;
					}
				}
				list[i] = weight;
			}
			int sum = main.AppData.Sum(list);
			// Roulette pick: the running sum stops at the first slot whose total exceeds the draw.
			// For weights {10,0,20} and a draw of 15, the loop stops at i=2; index is then reused
			// as the character index.
			int index = main.AppData.Random(sum);
			sum = 0;
			for (int i = 0; i < apdat_.characters_.Length; i++)
			{
				sum += list[i];
				if (index < sum)
				{
					index = i;
					break;
				}
			}
			data.Character character = apdat_.characters_[index];
			game.Human human = apdat_.CreateHuman(1, character.id_);
			int[] pos = apdat_.GetCellCenter(ep.from_[0], ep.from_[1]);
			// One sideways offset d in -3..3 is used for both start and goal. The direction
			// rotated one step from the entry's facing makes the offset perpendicular, at 2 units
			// in x and 1 in y.
			int d = main.AppData.Random(7) - 3;
			int[] direct = main.AppData.DIRECT4[(ep.from_[2] + 1) % 4];
			pos[0] += direct[0] * d * 2;
			pos[1] += direct[1] * d * 1;
			human.SetPosition(pos, ep.from_[2]);
			int select = main.AppData.RandomChoice(ep.toRatio_);
			int[] goal = ep.to_[select];
			pos = apdat_.GetCellCenter(goal[0], goal[1]);
			direct = main.AppData.DIRECT4[(goal[2] + 1) % 4];
			pos[0] += direct[0] * d * 2;
			pos[1] += direct[1] * d * 1;
			// Sharing a row or column allows a direct move; otherwise a stepped move is used,
			// flagged by whether the start row lies below the map's half height.
			if (ep.from_[0] == goal[0] || ep.from_[1] == goal[1])
			{
				human.AddCommandMove(pos);
			}
			else
			{
				human.AddCommandMoveStep(pos, ep.from_[1] > apdat_.map_.GetHeightNum() / 2);
			}
			human.AddCommandRemove();
		}

		/// <summary>
		/// Begins a fade that ends in the given state and enters scene mode, with both soft labels
		/// set to the first label.
		/// </summary>
		private void SetFade(int state)
		{
			fadeType_ = 1;
			fadeFrame_ = 0;
			fadeState_ = state;
			sceneMode_ = true;
			SetSoftLabel(main.AppData.softLabels_[0], main.AppData.softLabels_[0], null, null);
		}

		/// <summary>
		/// The contest is selected by save_.ints[40]. Slots 0..n-1 are the predefined entrants, and
		/// the extra last slot is the player, whose character comes from save_.ints[41] and whose
		/// recipe is apdat_.contestRecipe_.
		/// </summary>
		public void StartContest()
		{
			data.ContestData cd = apdat_.contestData_[apdat_.save_.ints[40]];
			contestChara_ = new int[cd.entrant_.Length + 1];
			contestScore_ = new int[contestChara_.Length];
			contestRank_ = new int[contestChara_.Length];
			contestRecipe_ = new game.Recipe[contestChara_.Length];
			contestPos_ = JTool.MakeArray<int[][]>(contestChara_.Length, 2);
			contestJudgeFace_ = JTool.MakeArray<int[][]>(contestChara_.Length, cd.judge_.Length);
			contestJudgeScore_ = JTool.MakeArray<int[][]>(contestChara_.Length, cd.judge_.Length);
			contestJudgeComment_ = JTool.MakeArray<string[][]>(contestChara_.Length, cd.judge_.Length);
			confettis_ = null;
			main.AppData.ArrayInit(contestJudgeFace_, 0);
			// 出場チームの構築
			for (int st = 0; st < contestChara_.Length; st++)
			{
				int[] judgeFaces = contestJudgeFace_[st];
				int[] judgeScores = contestJudgeScore_[st];
				string[] judgeComments = contestJudgeComment_[st];
				int[] pos = contestPos_[st];
				if (st < cd.entrant_.Length)
				{
					int[] recipeContents = cd.entrantRecipeContents_[st];
					game.Recipe r = new game.Recipe();
					r.name_ = cd.entrantRecipeName_[st];
					r.cookType_ = cd.entrantRecipeType_[st];
					// Ingredients of the entrant's recipe are grouped into contents_ by their
					// type_, one id array per type index.
					for (int type = 0; type < r.contents_.Length; type++)
					{
						FastVector fv = new FastVector();
						for (int j = 0; j < recipeContents.Length; j++)
						{
							data.IngredientData id = apdat_.ingredientData_[recipeContents[j]];
							if (id.type_ == type)
							{
								fv.AddElement(new java.lang.JInteger(id.id_));
							}
						}
						r.contents_[type] = apdat_.IntegerFastVectorToIntAry(fv);
					}
					contestChara_[st] = cd.entrant_[st];
					contestScore_[st] = cd.entrantScore_[st];
					contestRecipe_[st] = r;
					// 審査
					int dispScore = contestScore_[st];
					// The fixed score is split evenly and the last judge takes the remainder: 25
					// over 3 judges gives 8, 8, 9.
					int dispAvg = dispScore / judgeScores.Length;
					for (int i = 0; i < judgeScores.Length; i++)
					{
						if (i == judgeScores.Length - 1)
						{
							dispAvg = dispScore;
						}
						judgeScores[i] = dispAvg;
						dispScore -= dispAvg;
					}
					// Six random attempts each move one point between two judges. The guard keeps
					// the giver above 0 and the receiver below 10, so the total is unchanged.
					for (int i = 0; i < 6; i++)
					{
						int j1 = main.AppData.Random(judgeScores.Length);
						int j2 = main.AppData.Random(judgeScores.Length);
						if (j1 == j2)
						{
							continue;
						}
						if (judgeScores[j1] <= 0 || 10 <= judgeScores[j2])
						{
							continue;
						}
						judgeScores[j1]--;
						judgeScores[j2]++;
					}
					// Faces follow the score: up to 5 gives 3, 6..9 gives 0, 10 gives 4; any score
					// above 10 keeps the 0 set by ArrayInit.
					for (int j = 0; j < judgeScores.Length; j++)
					{
						if (judgeScores[j] <= 5)
						{
							judgeFaces[j] = 3;
						}
						else if (judgeScores[j] <= 9)
						{
							judgeFaces[j] = 0;
						}
						else if (judgeScores[j] <= 10)
						{
							judgeFaces[j] = 4;
						}
					}
				}
				else
				{
					contestChara_[st] = apdat_.save_.ints[41];
					contestScore_[st] = 0;
					contestRecipe_[st] = apdat_.contestRecipe_;
					// コンテストレシピ審査
					game.Recipe r = apdat_.contestRecipe_;
					// judgeCriterion_ codes 0..3 map to weights 0, 1, 4, 7; other codes leave
					// weight 0.
					int[] criterion = new int[cd.judgeCriterion_.Length];
					for (int i = 0; i < cd.judgeCriterion_.Length; i++)
					{
						int n = cd.judgeCriterion_[i];
						if (n == 0)
						{
							criterion[i] = 0;
						}
						else if (n == 1)
						{
							criterion[i] = 1;
						}
						else if (n == 2)
						{
							criterion[i] = 4;
						}
						else if (n == 3)
						{
							criterion[i] = 7;
						}
					}
					int calc = 0;
					int calcsum = main.AppData.Sum(criterion);
					for (int i = 0; i < criterion.Length; i++)
					{
						// Each element scores its rank times 100 plus its percent progress toward
						// the next rank. For example, rank 2 with 30 of 60 points gives 250; calc
						// is the criterion-weighted average of these.
						int cc = r.elementRank_[i] * 100;
						if (r.GetRankUpPoint(i) != -1)
						{
							cc += r.elementsPoint_[i] * 100 / r.GetRankUpPoint(i);
						}
						calc += cc * criterion[i] / calcsum;
					}
					int[] levelPer = new int[] { 0, 0, 5, 6, 7, 8, 10, 11, 13, 14, 16, 17, 19 };
					int[] affPer = new int[] { 25, 50, 100, 110, 120, 130, 140, 150 };
					string comment = null;
					int camentq = 0;
					for (int i = 0; i < cd.judge_.Length; i++)
					{
						data.Character jc = apdat_.characters_[cd.judge_[i]];
						int type = jc.GetCustomerType();
						int aff = r.affinities_[type];
						int affPercent = affPer[aff];
						// With calc 250, affinity 100% and levelPer 5: 250*100/100*10/(5*100) = 5,
						// then clamped to 0..10.
						int sc1 = calc * affPercent / 100 * 10 / (levelPer[cd.level_] * 100);
						sc1 = main.AppData.Clamp(sc1, 0, 10);
						judgeScores[i] = sc1;
						int face = 0;
						string comment2 = string.Empty;
						// 審査
						if (sc1 <= 5)
						{
							face = 3;
							if (affPercent < 100)
							{
								comment2 = "私の世代には苦手な味付けですね。相性を考慮しては如何でしょう。";
							}
							else if (affPercent < 120)
							{
								comment2 = "単純にパワー不足。改良の余地はあると思います。";
							}
							else
							{
								comment2 = "ちょっと出てくるのは早かったのでは？";
							}
						}
						else if (sc1 <= 9)
						{
							if (affPercent < 100)
							{
								comment2 = "料理は良いと思います。ただ、ちょっと味付けが苦手な部類だったかな…";
							}
							else if (affPercent < 120)
							{
								comment2 = "ほうほう、中々良い感じですね。\nこれからも頑張ってください。";
							}
							else
							{
								comment2 = "結構好きかも…。食材強化で磨きをかければ、もっと良くなると思います。";
							}
						}
						else if (sc1 <= 10)
						{
							face = 4;
							if (affPercent < 100)
							{
								comment2 = "凄いなこれは…。圧倒的なパワーを感じます!!";
							}
							else if (affPercent < 120)
							{
								comment2 = "うまい!! うますぎる!!";
							}
							else
							{
								comment2 = "うむ、満点!! 完璧な出来栄え。\n実に見事です。";
							}
						}
						// A comment that matches the last distinct comment is replaced by an
						// agreement line. The first repeat gets one wording and later repeats get
						// the other, because camentq counts repeats across all judges.
						if (comment != null && comment.Equals(comment2))
						{
							if (camentq == 0)
							{
								comment2 = "私も同意見です。";
							}
							else
							{
								comment2 = "じゃ、私も。";
							}
							camentq++;
						}
						else
						{
							comment = comment2;
						}
						judgeFaces[i] = face;
						judgeComments[i] = comment2;
						// The player's total is the sum of the judges' scores, starting from the 0
						// set above.
						contestScore_[st] += sc1;
					}
				}
				// Slots are laid out right to left: st 0..3 give x 74, 52, 30, 8.
				pos[0] = 8 + (3 - st) * 22;
				pos[1] = -3;
			}
			contestWinner_ = main.AppData.GetMaxIndex(contestScore_);
			// 最後の順位が同じとき
			if (contestScore_[contestScore_.Length - 1] == contestScore_[contestWinner_])
			{
				contestWinner_ = contestScore_.Length - 1;
			}
			contestJudgNo_ = 0;
			contestMode_ = 0;
			contestFrame_ = 0;
			contestTask_ = 0;
			contestMsgChara_ = -1;
			contestMsgTime_ = 0;
			contestMsgLay_ = null;
			contestCharaTask_ = new FastVector[contestChara_.Length];
			contestJudgTask_ = new int[cd.judge_.Length][];
			for (int i = 0; i < contestCharaTask_.Length; i++)
			{
				contestCharaTask_[i] = new FastVector();
				// Each slot's task list starts with one two-int entry.
				contestCharaTask_[i].AddElement(new int[2]);
			}
			int[][] sortTmp = JTool.MakeArray<int[][]>(contestChara_.Length, 2);
			for (int i = 0; i < sortTmp.Length; i++)
			{
				sortTmp[i][0] = i;
				// Scores are scaled by 10 and the player gets +1, so the player ranks above any
				// entrant with the same score without passing a higher one. The bubble sort then
				// orders keys in descending order.
				sortTmp[i][1] = contestScore_[i] * 10;
				if (i == sortTmp.Length - 1)
				{
					sortTmp[i][1]++;
				}
			}
			for (int i = 0; i < sortTmp.Length - 1; i++)
			{
				for (int j = sortTmp.Length - 1; j > i; j--)
				{
					if (sortTmp[j - 1][1] < sortTmp[j][1])
					{
						int[] temp = sortTmp[j];
						sortTmp[j] = sortTmp[j - 1];
						sortTmp[j - 1] = temp;
					}
				}
			}
			contestRank_ = new int[contestChara_.Length];
			for (int i = 0; i < sortTmp.Length; i++)
			{
				// contestRank_ maps each slot to its 0-based place.
				contestRank_[sortTmp[i][0]] = i;
			}
			contestDisplay_ = new int[contestChara_.Length];
			main.AppData.ArrayInit(contestDisplay_, -1);
			SetFade(7);
		}

		/// <summary>
		/// Each queue entry is {eater, cook, sushi}. save_.ints[46] cycles 0..19 while the queue is
		/// non-empty and resets to 0 when it is empty. Cook matching runs only when it equals 1: on
		/// the first call after the queue fills, then every 20 calls.
		/// </summary>
		internal void ProcessOrderQueue()
		{
			if (apdat_.orderQueue_.elementCount == 0)
			{
				apdat_.save_.ints[46] = 0;
			}
			else
			{
				apdat_.save_.ints[46] = (apdat_.save_.ints[46] + 1) % 20;
			}
			for (int oi = 0; oi < apdat_.orderQueue_.elementCount; oi++)
			{
				object[] order = (object[])apdat_.orderQueue_.elementData[oi];
				if (!CheckOrderQueue(order))
				{
					// 消去
					if (order[2] != null)
					{
						game.Sushi sushi = (game.Sushi)order[2];
						sushi.order_ = null;
					}
					// Removal shifts later entries down, so oi is stepped back to revisit the same
					// index.
					apdat_.orderQueue_.RemoveElementAt(oi);
					oi--;
					continue;
				}
				game.Human human_eat = (game.Human)order[0];
				game.Lane lane_eat = human_eat.seat_.lane_;
				if (order[1] != null)
				{
					game.Human human_prov = (game.Human)order[1];
					// A cook is unassigned when in trial mode, in state 1 or 8, or serving a lane
					// off the eater's chain.
					if (human_prov.CheckTrialMode() || human_prov.state_ == 1 || human_prov.state_ == 8)
					{
						order[1] = null;
					}
					else
					{
						game.Lane lane_prov = human_prov.GetProvideLane();
						if (lane_prov == null || lane_prov.chain_ != lane_eat.chain_)
						{
							order[1] = null;
						}
					}
				}
				if (order[2] != null)
				{
					game.Sushi sushi = (game.Sushi)order[2];
					// The sushi link is dropped when the sushi no longer points back to an order,
					// has left the chain, or is in state 5.
					if (order[2] != null && sushi.order_ == null)
					{
						order[2] = null;
					}
					if (order[2] != null && sushi.lane_ != null && sushi.lane_.chain_ != lane_eat.chain_)
					{
						sushi.order_ = null;
						order[2] = null;
					}
					if (order[2] != null && sushi.state_ == 5)
					{
						sushi.order_ = null;
						order[2] = null;
					}
					// When the sushi is off every lane, the costly search runs only when the
					// save_.ints[71] countdown reaches 0. The link is dropped only if no group-0
					// human holds the sushi and no type-4 building's sushi_ contains it.
					if (order[2] != null && sushi.lane_ == null && apdat_.save_.ints[71] == 0)
					{
						int sushi_index = -1;
						for (int i = 0; i < apdat_.humans_[0].elementCount; i++)
						{
							game.Human human = (game.Human)apdat_.humans_[0].elementData[i];
							if ((object)human.sushi_ == (object)sushi)
							{
								sushi_index = i;
								break;
							}
						}
						if (sushi_index == -1)
						{
							game.Building building = null;
							for (int i = 0; i < apdat_.map_.modelTypeTable_[4].elementCount && building == null; i++)
							{
								game.Building b = (game.Building)apdat_.map_.modelTypeTable_[4].elementData[i];
								for (int j = 0; j < b.sushi_.Length && building == null; j++)
								{
									if ((object)b.sushi_[j] == (object)sushi)
									{
										building = b;
										break;
									}
								}
							}
							if (building == null)
							{
								sushi.order_ = null;
								order[2] = null;
							}
						}
					}
				}
				if (apdat_.save_.ints[46] == 1 && order[2] == null && order[1] == null)
				{
					game.Lane[] lanes = apdat_.map_.laneChains_[lane_eat.chain_];
					int start_lane = lane_eat.index_;
					game.Human best_human = null;
					int mindist = int.MaxValue;
					int lane_dist = 0;
					int icount = 0;
					// Walks the chain backwards from the eater's lane, with lane_dist growing by
					// one per lane. For start 1 in a 4-lane chain, icount 0..3 visits 1, 0, 3, 2.
					while (icount < lanes.Length)
					{
						int index = (start_lane - icount + lanes.Length) % lanes.Length;
						game.Lane lane = lanes[index];
						for (int i = 0; i < main.AppData.DIRECT1.Length; i++)
						{
							game.MapChip mc = apdat_.map_.mapchips_[lane.building_.mapchip_.yi_ + main.AppData.DIRECT1[i][1]][lane.building_.mapchip_.xi_ + main.AppData.DIRECT1[i][0]];
							if (mc.GetModelType() != 4)
							{
								continue;
							}
							game.Building building = mc.GetBuilding();
							if (building.human_ == null)
							{
								continue;
							}
							game.Human human_mc = building.human_;
							// A candidate must be a staffed type-4 building next to this lane
							// whose cook serves this very lane, is available, and has no received
							// order.
							if ((object)human_mc.GetProvideLane() != (object)lane)
							{
								continue;
							}
							if (human_mc.CheckTrialMode() || human_mc.state_ == 1 || human_mc.state_ == 8)
							{
								continue;
							}
							if (human_mc.GetRecvOrder() != null)
							{
								continue;
							}
							int speeddist = human_eat.order_.GetCookSpeedDifference(human_mc.GetCharacter().status_[1]);
							// Lower is better: the lane distance minus the clamped speed
							// difference divided by 25. A cook 3 lanes back with a difference of
							// 200 scores 3-8 = -5 and beats a cook on the eater's own lane with 0.
							// The strict < keeps the first cook found on ties.
							int ndist = lane_dist - main.AppData.Clamp(speeddist, -200, 200) / 25;
							if (ndist < mindist)
							{
								mindist = ndist;
								best_human = human_mc;
							}
						}
						icount++;
						lane_dist++;
					}
					if (best_human != null)
					{
						game.Human human = best_human;
						// Waiting states 6 and 7 are switched to 2. A cook whose first script is
						// 36 while holding sushi puts the sushi back and clears the script before
						// taking the order.
						if (human.state_ == 6 || human.state_ == 7)
						{
							human.ChangeState(2);
						}
						if (human.sushi_ != null)
						{
							int[] pin = human.GetFirstScript();
							if (pin != null && pin[0] == 36)
							{
								human.sushi_.Back();
								human.sushi_ = null;
								human.ClearScript();
							}
						}
						order[1] = human;
						int[] pin2 = human_eat.GetFirstScript();
						// A balloon is shown only while the eater's first script is 25 with a
						// second value below 10.
						if (pin2 != null && pin2[0] == 25 && pin2[1] < 10)
						{
							human.SetFukidashi(22, 20);
						}
					}
				}
			}
			// The countdown gating the building search is reloaded to 40 plus Random(40) once it
			// drops below 0.
			apdat_.save_.ints[71]--;
			if (apdat_.save_.ints[71] < 0)
			{
				apdat_.save_.ints[71] = 40 + main.AppData.Random(40);
			}
		}

		/// <summary>
		/// An entry stays queued only while the eater exists, has both an order and a seat, and has
		/// 25 as its first script code; false makes ProcessOrderQueue remove the entry.
		/// </summary>
		internal bool CheckOrderQueue(object[] order)
		{
			if (order[0] == null)
			{
				return false;
			}
			game.Human human_eat = (game.Human)order[0];
			if (human_eat.order_ == null || human_eat.seat_ == null)
			{
				return false;
			}
			int[] pin = human_eat.GetFirstScript();
			if (pin == null || pin[0] != 25)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Only the 3x3 cells around the cell at save_.ints[5] and save_.ints[6] are searched; x
		/// and y serve only for distance. Lane positions are shifted by (-1,-3) and compared by
		/// squared distance. The nearest sushi is returned only if it lies strictly within range,
		/// else null.
		/// </summary>
		public Sushi GetNearestSushi(int x, int y, int range)
		{
			game.Sushi nearest = null;
			int nvalue = int.MaxValue;
			int[] cd = apdat_.map_.GetCellLocation(apdat_.save_.ints[5], apdat_.save_.ints[6]);
			for (int i = -1; i < 2; i++)
			{
				for (int j = -1; j < 2; j++)
				{
					if (!apdat_.map_.CheckLot(cd[0] + j, cd[1] + i))
					{
						continue;
					}
					game.MapChip mc = apdat_.map_.mapchips_[cd[1] + i][cd[0] + j];
					if (mc.GetModelType() != 3)
					{
						continue;
					}
					game.Lane lane = mc.GetBuilding().lane_;
					for (int si = 0; si < lane.sushi_.elementCount; si++)
					{
						game.Sushi sushi = (game.Sushi)lane.sushi_.elementData[si];
						int[] lsushi = sushi.lane_ != null ? sushi.lane_.GetLanePosition(sushi.pos_) : null;
						if (lsushi == null)
						{
							continue;
						}
						lsushi[0] -= 1;
						lsushi[1] -= 3;
						int dx = lsushi[0] - x;
						int dy = lsushi[1] - y;
						int dist = dx * dx + dy * dy;
						if (dist < nvalue)
						{
							nearest = sushi;
							nvalue = dist;
						}
					}
				}
			}
			if (nvalue < range * range)
			{
				return nearest;
			}
			return null;
		}

		public void AddTaskNotComeCustomer()
		{
			// rank_limit is the maximum diner count minus 2, floored at 0.
			int rank_limit = apdat_.GetEatCustomersMax();
			rank_limit = main.AppData.ClampMin(rank_limit - 2, 0);
			// 閉店間近の場合、追加客は来ない
			if (apdat_.save_.ints[1] == 0)
			{
				if (apdat_.save_.ints[2] == 3 || apdat_.save_.ints[2] == 4)
				{
					return;
				}
			}
			// With rank_limit 30: 150/100 gives max 2, and the remainder 50 gives a 25% chance of
			// a third customer.
			int max = 1 + (rank_limit * 5 / 100);
			int r = (rank_limit * 5 % 100);
			if (main.AppData.Random(100) < r / 2)
			{
				max++;
			}
			FastVector fvt = new FastVector();
			int sum = 0;
			for (int i = 0; i < apdat_.characters_.Length; i++)
			{
				data.Character c = apdat_.characters_[i];
				if (c.Check(8) && c.state_ == 1)
				{
					// Characters are drawn without replacement, weighted by comeNotFrameCount_+1
					// with a floor of 1. A drawn entry's weight leaves sum so later draws stay in
					// range.
					int n = main.AppData.ClampMin(c.comeNotFrameCount_ + 1, 1);
					sum += n;
					fvt.AddElement(new int[] { i, n });
				}
			}
			FastVector fv = new FastVector();
			while (fvt.elementCount > 0 && max > 0 && sum > 0)
			{
				int index = main.AppData.Random(sum);
				int cnt = 0;
				for (int i = 0; i < fvt.elementCount; i++)
				{
					int[] a = (int[])fvt.elementData[i];
					cnt += a[1];
					if (index < cnt)
					{
						main.AppData.CustomerTask ct = new main.AppData.CustomerTask(a[0]);
						fv.AddElement(ct);
						sum -= a[1];
						fvt.RemoveElementAt(i);
						break;
					}
				}
				max--;
			}
			for (int i = 0; i < fv.elementCount; i++)
			{
				main.AppData.CustomerTask ct = (main.AppData.CustomerTask)fv.elementData[i];
				// Each task gets a time of 41400 plus Random(21600).
				ct.time_ = 41400 + main.AppData.Random(21600);
			}
			for (int i = 0; i < fv.elementCount; i++)
			{
				main.AppData.CustomerTask ct = (main.AppData.CustomerTask)fv.elementData[i];
				apdat_.customerTask_.AddElement(ct);
			}
		}

		public void Createconfettis()
		{
			Createconfettis(1);
		}

		/// <summary>
		/// Rows start at y -14 and move by h per row while y stays at or above -180; scale 1 gives
		/// 28 rows. In each row the x spacing grows by 3 and the x offset moves by 8 modulo 20.
		/// Each piece stores x, y, Random(9) and Random(0x14). Scale 2 halves the row step and
		/// starts with spacing 2, giving a denser fill.
		/// </summary>
		public void Createconfettis(int scale)
		{
			confettis_ = new FastVector();
			int ox = 0;
			int cnt = 4;
			int h = -6;
			if (scale == 2)
			{
				cnt = 2;
				h = -3;
			}
			int yy = -14;
			while (yy >= -0x5a * 2)
			{
				int xx = 10;
				while (xx < 0x78 * 2)
				{
					int x = xx + ox + main.AppData.Random(6) - 3;
					int y = yy + main.AppData.Random(6) - 3;
					confettis_.AddElement(new int[] { x, y, main.AppData.Random(9), main.AppData.Random(0x14) });
					xx += cnt;
				}
				ox = (ox + 8) % 20;
				cnt += 3;
				yy += h;
			}
		}

		/// <summary>
		/// Stores each type-3 building's current chair level. Only an increase on a building that
		/// passes CheckSeat shows smoke and a balloon, and runs event 213 the first time it
		/// happens.
		/// </summary>
		public void UpdateAllChair()
		{
			for (int bi = 0; bi < apdat_.map_.modelTypeTable_[3].elementCount; bi++)
			{
				game.Building b = (game.Building)apdat_.map_.modelTypeTable_[3].elementData[bi];
				int chairLevel = apdat_.GetChairLevel(b);
				if (chairLevel != b.chairLevel_)
				{
					if (chairLevel > b.chairLevel_)
					{
						if (b.CheckSeat())
						{
							int[] off = b.GetChairOffset();
							apdat_.AddEffectSmoke(b.mapchip_.drawX_ + off[0], b.mapchip_.drawY_ + off[1], 2, 0, 0, 0.5f);
							b.SetFukidashi(35, 40, true);
							if (!apdat_.CheckAlreadyEvent(213))
							{
								apdat_.ExecEvent(213, "20");
								ChangeState(0);
							}
						}
					}
					b.chairLevel_ = chairLevel;
				}
			}
		}

		/// <summary>
		/// Collects entry points with wait_ of 0 or less into the reused getEntryPoint_tmp buffer,
		/// then bubble-sorts them by ascending dist_. important 1 returns the nearest; any other
		/// value returns a uniform random pick from the free points, so the sort does not matter
		/// there. Returns null when none are free.
		/// </summary>
		public game.Map.EntryPoint GetEntryPoint(int important)
		{
			int n = 0;
			for (int i = 0; i < apdat_.map_.entryPoint_.Length; i++)
			{
				game.Map.EntryPoint ep = apdat_.map_.entryPoint_[i];
				if (ep.wait_ > 0)
				{
					continue;
				}
				getEntryPoint_tmp[n] = ep;
				n++;
			}
			if (n == 0)
			{
				return null;
			}
			game.Map.EntryPoint[] eps = getEntryPoint_tmp;
			for (int i = 0; i < n - 1; i++)
			{
				for (int j = n - 1; j > i; j--)
				{
					if (eps[j - 1].dist_ > eps[j].dist_)
					{
						game.Map.EntryPoint temp = eps[j];
						eps[j] = eps[j - 1];
						eps[j - 1] = temp;
					}
				}
			}
			if (important == 1)
			{
				return eps[0];
			}
			return eps[main.AppData.Random(n)];
		}

		internal void AutoBuildRotate()
		{
			game.MapChip mc = GetCursorChip();
			if (buildNo_ == -1 || mc == null)
			{
				return;
			}
			// Applies only to models with flag 262144, placed on a permitted cell while rotation
			// is not set by hand.
			if (buildPermissions_[mc.yi_][mc.xi_] && !buildRotate_ && apdat_.chipModels_[buildNo_].Check(262144))
			{
				int frame = -1;
				for (int i = 0; i < main.AppData.DIRECT1.Length; i++)
				{
					int xi = mc.xi_ + main.AppData.DIRECT1[i][0];
					int yi = mc.yi_ + main.AppData.DIRECT1[i][1];
					game.MapChip mc2 = apdat_.map_.mapchips_[yi][xi];
					if (mc2.GetModelType() != 3)
					{
						continue;
					}
					int dir = -1;
					int f = mc2.GetFrame();
					if (i == 0)
					{
						if (f == 0 || f == 5 || f == 6)
						{
							dir = 2;
						}
					}
					else if (i == 1)
					{
						if (f == 2 || f == 5 || f == 7)
						{
							dir = 3;
						}
					}
					else if (i == 2)
					{
						if (f == 3 || f == 4 || f == 7)
						{
							dir = 0;
						}
					}
					else if (i == 3)
					{
						if (f == 1 || f == 4 || f == 6)
						{
							dir = 1;
						}
					}
					// Each lane neighbor with a matching frame proposes a direction. Exactly one
					// proposal sets the frame; a second one resets frame to -1, so an ambiguous
					// spot changes nothing.
					if (dir != -1)
					{
						if (frame == -1)
						{
							frame = dir;
						}
						else
						{
							frame = -1;
							break;
						}
					}
				}
				if (frame != -1)
				{
					if (buildFrame_ != frame)
					{
						// Changing the frame restarts the construction blink.
						constructBlinkWait_ = 0;
						buildFrame_ = frame;
					}
				}
			}
		}

		/// <summary>
		/// Finished buildings of kind 1024 are linked when any of their border chips has a
		/// non-negative route cost to a neighbor. Unlinked buildings get balloon 39 for 40 ticks
		/// and are updated in the map's building list.
		/// </summary>
		public void LostwayCheck()
		{
			game.Building[] buildings = apdat_.map_.GetMapChips(1024);
			for (int ib = 0; ib < buildings.Length; ib++)
			{
				game.Building building = buildings[ib];
				if (building.buildWait_ > 0)
				{
					continue;
				}
				bool linked = false;
				// 境界部分だけチェック
				for (int i = 0; i < building.mapchips_.Length && !linked; i++)
				{
					for (int j = 0; j < building.mapchips_[i].Length && !linked; j++)
					{
						if (0 < i && i < building.mapchips_.Length - 1 && 0 < j && j < building.mapchips_[i].Length - 1)
						{
							continue;
						}
						game.MapChip mc = building.mapchips_[i][j];
						if (mc == null)
						{
							continue;
						}
						for (int q = 0; q < mc.neighborRouteCost_[0].Length; q++)
						{
							int n = mc.neighborRouteCost_[0][q];
							if (n >= 0)
							{
								linked = true;
								break;
							}
						}
					}
				}
				if (!linked)
				{
					buildings[ib].fukidashiNo_ = 39;
					buildings[ib].fukidashiTimeMax_ = 40;
					buildings[ib].fukidashiTime_ = 0;
					apdat_.map_.UpdateBuildingList(buildings[ib]);
				}
			}
		}

		public override int GetTouchValue(int type, int index)
		{
			return base.GetTouchValue(type, index);
		}

		public override void SetTouchValue(int type, int value)
		{
			base.SetTouchValue(type, value);
		}

		public override bool OnTouchEvent(bririlin.unity.surface.TouchEvent e)
		{
			// Touches on component 17 go to the camera handler and return false; all other touches
			// return true.
			if (e.component.id == 17)
			{
				OnTouchCamera(e.type, e.component.value, e);
				return false;
			}
			return true;
		}
	}
}
