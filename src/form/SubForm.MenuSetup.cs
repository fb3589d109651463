/*
 * Init resets the sub-form's shared counters and then branches on type_ to prepare one kind of
 * form, reading game data from apdat_. Menu forms fill their entries through AddMenu, passing 1 or
 * 0 as the second argument according to a game-state condition. List and detail forms build index
 * arrays, sorted orders and tab sets in fields such as list1_, ary1_, clist1_, qlist1_ and tabs_.
 * The two power-up execution branches change ingredient or facility data and record before/after
 * pairs in ary1_. Several branches expect fields set before Init, such as list1_, list2_, recipe_,
 * mapchip_, chipModel_, itemData_, ingredient_, human_, cookType_ and page_. Types not listed here
 * go to _init2. Every other path ends with SetSoftlabel.
 */
using System;
using java.lang;
using java.util;
using game;
using data;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;

namespace form
{
	public partial class SubForm : MyFormBase
	{
        /// <summary>
        /// Returns true on every path. The only early return is the _init2 path for a form that
        /// formMan_ does not list, which skips SetSoftlabel.
        /// </summary>
        public override bool Init()
		{
			// The base initialisation runs before any field of this class is reset or filled.
			base.Init ();
			// -1 is the default here; only the new-ingredient, new-build, new-customer and
			// new-cook-type branch sets it to 4.
			jingle_ = -1;
			frame_ = 0;
			menuFrameDecimal_ = 0;
			// Scratch list shared by the branches. The ingredient-list branch adds to this first,
			// still empty instance, while other branches replace it before use.
			FastVector vec = new FastVector ();
			if(type_ == 2) {
				// Cleared before this branch's AddMenu calls.
				menus_ = null;
				AddMenu(11, 1);
				AddMenu(12, 1);
				// Entry 20 is added only when apdat_.Check(1) holds, and entry 18 only when
				// apdat_.Check(64) holds.
				if(apdat_.Check(1)) {
					AddMenu(20, 1);
				}
				if(apdat_.Check(64)) {
					AddMenu(18, 1);
				}
				AddMenu(26, 1);
				AddMenu(10, 1);
				AddMenu(0, 1);
				value1_ = 0;
				ary1_ = new FastVector();
				vec = new FastVector();
				// First pass: every recipe in every recipes_ list gets a record {index in ary1_,
				// recipe id, count 0}, and the recipe is appended to ary1_ at that same index.
				for(int c = 0 ; c < apdat_.recipes_.Length ; c ++) {
					for(int i = 0 ; i < apdat_.recipes_[c].elementCount ; i ++) {
						Recipe recipe = (Recipe) apdat_.recipes_[c].elementData[i];
						vec.AddElement(new int[]{ary1_.elementCount, recipe.id_, 0});
						ary1_.AddElement(recipe);
					}
				}
				// Second pass counts the sushi on every lane chain by recipe id, using a linear
				// search that stops at the first matching record. A recipe not found among the
				// records gets a new record with count 1 and is appended to ary1_. For example,
				// two sushi of listed recipe 7 turn its record into {k, 7, 2}.
				for(int l = 0 ; l < apdat_.map_.laneChains_.Length ; l ++) {
					for(int c = 0 ; c < apdat_.map_.laneChains_[l].Length ; c ++) {
						for(int i = 0 ; i < apdat_.map_.laneChains_[l][c].sushi_.elementCount ; i ++) {
							Sushi sushi = (Sushi) apdat_.map_.laneChains_[l][c].sushi_.elementData[i];
							Recipe recipe = sushi.recipe_;
							int[] ary = null;
							for(int j = 0 ; j < vec.elementCount ; j ++) {
								int[] ar = (int[]) vec.elementData[j];
								if(ar[1] == sushi.recipe_.id_) {
									ary = ar;
									break;
								}
							}
							if(ary != null) {
								ary[2] ++;
							} else {
								vec.AddElement(new int[]{ary1_.elementCount, recipe.id_, 1});
								ary1_.AddElement(recipe);
							}
						}
					}
				}

				// Each record was added together with exactly one ary1_ element, so idary and rep
				// have the same length, and idary[i][0] indexes rep.
				int[][] idary = new int[vec.elementCount][];
				Recipe[] rep = new Recipe[ary1_.elementCount];
				for(int i = 0 ; i < idary.Length ; i ++) {
					idary[i] = (int[]) vec.elementData[i];
					rep[i] = (Recipe) ary1_.elementData[i];
				}
				// clist1_ holds two orderings of the same record references. Ordering 0 sorts by
				// the recipe's info_[0] and ordering 1 sorts by sushi count, both descending.
				clist1_ = JTool.MakeArray<int[][][]>(new int[]{2, idary.Length});
				for(int j = 0 ; j < clist1_.Length ; j ++) {					
					// Only the array of references is copied, so both orderings share the same
					// int[] records.
					int[][] idary2 = new int[idary.Length][];
					for(int i = 0 ; i < idary.Length ; i ++) {
						idary2[i] = idary[i];
					}
					// Bubble sort from the end that swaps only when the earlier value is strictly
					// smaller, so ties keep their order. For example, counts 0,3,1 become 3,1,0.
					for(int i = 0 ; i < idary2.Length-1 ; i ++) {
						for(int k = idary2.Length-1 ; k > i ; k --) {
							int a = 0, b = 0;
							if(j == 0) {
								a = rep[idary2[k-1][0]].info_[0];
								b = rep[idary2[k][0]].info_[0];
							} else {
								a = idary2[k-1][2];
								b = idary2[k][2];
							}
							if(a < b) {
								int[] tint = idary2[k];
								idary2[k] = idary2[k-1];
								idary2[k-1] = tint;
							}
						}
					}
					clist1_[j] = idary2;
				}
			} else if(type_ == 3) {
				AddMenu(14, 1);
				// Entry 19 gets 1 only while the use-item stock is positive.
				AddMenu(19, apdat_.GetUseItemStock() > 0 ? 1 : 0);
				AddMenu(16, 1);
				// Counts the contests whose state_ is not 0. Entry 15 gets 1 when at least one
				// such contest exists, and entry 21 gets 1 when staves_ is non-empty.
				int num = 0;
				for(int i = 0 ; i < apdat_.contestData_.Length ; i ++) {
					if(apdat_.contestData_[i].state_ != 0) {
						num ++;
					}
				}
				AddMenu(15, num > 0 ? 1 : 0);
				AddMenu(21, apdat_.staves_.elementCount > 0 ? 1 : 0);
			} else if(type_ == 4) {
				AddMenu(23, 1);
				AddMenu(22, 1);
				AddMenu(13, 1);
			} else if(type_ == 5) {
				AddMenu(1, 1);
				AddMenu(2, 1);
				AddMenu(3, 1);
				AddMenu(4, 1);
				AddMenu(5, 1);
				AddMenu(9, 1);
			} else if(type_ == 6) {
				// Categories 0, 2, 3 and 4 are collected in that order, and plans of any other
				// category are not listed. qlist1_[i] holds the planData_ indices with state_ 1
				// for tary[i].
				int[]tary = new int[]{0, 2, 3, 4};
				qlist1_ = new int[tary.Length][];
				for(int i = 0 ; i < qlist1_.Length ; i ++) {
					int tnum = tary[i];
					vec = new FastVector();
					for(int j = 0 ; j < apdat_.planData_.Length ; j ++) {
						PlanData planData = apdat_.planData_[j];
						if(planData.state_ == 1 && planData.category_ == tnum) {
							vec.AddElement(new JInteger(j));
						}
					}
					qlist1_[i] = apdat_.IntegerFastVectorToIntAry(vec);
				}
				// Entries 27 to 30 follow the order of tary, each getting 1 only when its category
				// list is non-empty.
				AddMenu(27, qlist1_[0].Length > 0 ? 1 : 0);
				AddMenu(28, qlist1_[1].Length > 0 ? 1 : 0);
				AddMenu(29, qlist1_[2].Length > 0 ? 1 : 0);
				AddMenu(30, qlist1_[3].Length > 0 ? 1 : 0);
			} else if(type_ == TYPE_COMMAND_MENU) {
				// Both command entries share one flag, taken from recipe_.CheckOriginal(). recipe_
				// must be set before Init.
				if(recipe_.CheckOriginal()) {
					AddMenu(25, 1);
					AddMenu(24, 1);
				} else {
					AddMenu(25, 0);
					AddMenu(24, 0);
				}
				x_ = 0;
				// Places the menu above the bottom edge, using 25 pixels per entry plus margins.
				// For example, a game height of 480 with two entries gives 480 - 53 - 14 = 413.
				// This step relies on the two AddMenu calls above having filled menus_.
				y_ = view_.GetGameHeight() - ((menus_.Length * 25) + 3) - 14;
				frame_ = 20;
			} else if(type_ == 9) {
				// The text box is narrower with tighter line spacing when Jp() holds. The other
				// layout is wider and also sets font size 10.
				textLay_ = new TextLayout();
				if(Jp()) {
					textLay_.SetSize(146, 124);
					textLay_.SetLineSpace(6);
				} else {
					textLay_.SetSize(186, 124);
					textLay_.SetLineSpace(8);
					textLay_.SetFontSize(10);
				}
				textLay_.SetTextCheckSize(-1);
				textLay_.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				// page_ must be a valid index into manualTexts_. Flush runs after the text is set.
				textLay_.SetText(apdat_.manualTexts_[page_]);
				textLay_.Flush();
			} else if(type_ == 8) {
				value1_ = apdat_.save_.ints[10];
				value2_ = apdat_.save_.ints[16];
			} else if(type_ == 10) {
				InitDialog("ゲームセーブ中", string.Empty);
			} else if(type_ == 11) {
			} else if(type_ == 13) {
				// Eleven point slots. Slots 0 to 4 and 6 to 9 are gathered from save data and game
				// state. Slots 5 and 10 are filled later as sums of scaled points.
				long[] pts = new long[11];
				edItems_ = new string[pts.Length];
				edPoints_ = new long[pts.Length];
				edEffectPoints_ = new long[pts.Length];
				pts[0] = apdat_.save_.lngs[0];
				pts[1] = apdat_.save_.ints[45];
				for(int i = 0 ; i < apdat_.contestData_.Length ; i ++) {
					if(apdat_.contestData_[i].state_ == 2) {
						pts[2] ++;
					}
				}
				pts[3] = apdat_.greatestScore_;
				pts[9] = apdat_.save_.lngs[3];
				pts[7] = apdat_.bestRecipe_.qualityRank_;
				for(int i = 0 ; i < apdat_.characters_.Length ; i ++) {
					if(apdat_.characters_[i].Check(8) && apdat_.characters_[i].state_ == 1) {
						pts[8] ++;
					}
				}
				for(int i = 0 ; i < apdat_.ingredientData_.Length ; i ++) {
					if(apdat_.ingredientData_[i].state_ == 1) {
						pts[4] ++;
					}
				}
				//画面モデルのレベル算出
				Building max = null;
				// Looks at models flagged 512 and their built buildings, skipping any with
				// buildWait_ above 0. It keeps the building with the highest GetSpec(1), and ties
				// keep the first one found. With no match, mapchip_ is unchanged and slot 6 stays
				// 0.
				for(int idx = 0 ; idx < apdat_.chipModels_.Length ; idx ++) {
					if(apdat_.chipModels_[idx] == null) {
						continue;
					}
					ChipModel model = apdat_.chipModels_[idx];
					if(!model.Check(512)) {
						continue;
					}
					for(int i = 0 ; i < apdat_.map_.modelTable_[model.id_].elementCount ; i ++) {
						Building building = (Building) apdat_.map_.modelTable_[model.id_].elementData[i];
						if(building.buildWait_ > 0) {
							continue;
						}
						if(max == null || max.GetSpec(1) < building.GetSpec(1)) {
							max = building;
						}
					}
				}
				if(max != null) {
					mapchip_ = max.mapchip_;
					pts[6] = max.GetSpec(1);
				}
				// Each slot is scaled by POINT_MUL as a percentage in long arithmetic with
				// truncation. For example, 2000 points at 150 give 3000.
				for(int i = 0 ; i < pts.Length ; i ++) {
					edPoints_[i] = pts[i] * POINT_MUL[i] / 100;
				}
				// pts[5] is still 0 here, so it becomes the sum of the scaled slots from index 0
				// below POINT_PAGE[0] - 2. The result replaces edPoints_[5].
				for(int i = 0 ; i < POINT_PAGE[0] - 2 ; i ++) {
					pts[5] += edPoints_[i];
				}
				edPoints_[5] = pts[5];
				// This sum also starts at index 0 and reads edPoints_ after slot 5 was replaced,
				// so a range reaching index 5 counts the first subtotal.
				for(int i = 0 ; i < POINT_PAGE[1] - 2 ; i ++) {
					pts[10] += edPoints_[i];
				}
				edPoints_[10] = pts[10];
				// Labels are built from the raw pts values, except slots 5 and 10, which hold the
				// sums. Slot 0 is formatted with YEN and the rest with comma grouping.
				for(int i = 0 ; i < edPoints_.Length ; i ++) {
					if(i == 0) {
						edItems_[i] = LT (POINT_STR[i], YEN(pts[i]));
					} else {
						edItems_[i] = LT (POINT_STR[i], AppData.CommaSeparate(pts[i]));
					}
				}
			} else if(type_ == 7) {
				resEvents_ = new bririlin.unity.ui.ResourceManager[5];
				SetEvent(0);
			} else if(type_ == 16) {
				AddMenu(6, 1);
				AddMenu(7, 1);
				AddMenu(8, 1);
			} else if(type_ == 18) {
				// Groups built, flagged-2048 chip models with state_ 1 into three category lists.
				// category_ is clamped to at least 0 and must be below 3 to index lists.
				FastVector[] lists = new FastVector[3];
				for(int i = 0 ; i < lists.Length ; i ++) {
					lists[i] = new FastVector();
				}
				for(int i = 0 ; i < apdat_.chipModels_.Length ; i ++) {
					if(apdat_.chipModels_[i] == null || apdat_.chipModels_[i].state_ != 1) {
						continue;
					}
					ChipModel model = apdat_.chipModels_[i];
					if(!model.Check(2048)) {
						continue;
					}
					int category = AppData.ClampMin(model.category_, 0);
					lists[category].AddElement(new JInteger(i));
				}
				for(int c = 0 ; c < lists.Length ; c ++) {
					vec = lists[c];
					// Stable bubble sort of each category by ascending sort_, swapping only when
					// the earlier model's sort_ is strictly greater.
					for(int i = 0 ; i < vec.elementCount - 1 ; i ++) {
						for(int j = vec.elementCount - 1 ; j > i ; j --) {
							if(apdat_.chipModels_[((JInteger) vec.elementData[j-1]).IntValue()].sort_ > apdat_.chipModels_[((JInteger) vec.elementData[j]).IntValue()].sort_) {
								object tmp = vec.elementData[j];
								vec.elementData[j] = vec.elementData[j-1];
								vec.elementData[j-1] = tmp;
							}
						}
					}
				}
				// Decides whether category 0 gets two header markers or one, from BitUtil.Check on
				// save_.ints[7] with 8.
				bool twoHeaders = BitUtil.Check(apdat_.save_.ints[7], 8);
				buildList_ = new int[3][][];
				for(int c = 0 ; c < lists.Length ; c ++) {
					int offset = 0;
					if(c == 0) {
						if(twoHeaders) {
							offset = 2;
						} else {
							offset = 1;
						}
					}
					// Category 0 leaves its first one or two slots empty. Every model entry is
					// {haveNum_, model index}.
					buildList_[c] = new int[lists[c].elementCount + offset][];
					for(int i = 0 ; i < lists[c].elementCount ; i ++) {
						int id = ((JInteger) lists[c].elementData[i]).IntValue();
						buildList_[c][i + offset] = new int[]{apdat_.chipModels_[id].haveNum_, id};
					}
				}
				// Pulls model entries forward into the empty slots and places the markers -1 and
				// -2 after the first and second model. For example, with two headers, [_, _, A, B,
				// C] becomes [A, {-1}, B, {-2}, C], and with one header [_, A, B] becomes [A,
				// {-1}, B]. Category 0 needs at least as many models as header slots, otherwise
				// the copied slots are null or out of range.
				if(twoHeaders) {
					buildList_[0][0] = buildList_[0][2];
					buildList_[0][1] = new int[]{-1};
					buildList_[0][2] = buildList_[0][3];
					buildList_[0][3] = new int[]{-2};
				} else {
					buildList_[0][0] = buildList_[0][1];
					buildList_[0][1] = new int[]{-1};
				}
				buildCategory_ = 0;
				// Event 162 runs only the first time this form opens; apdat_ tracks whether it has
				// already run.
				if(!apdat_.CheckAlreadyEvent(162)) {
					apdat_.ExecEvent(162);
				}
			} else if(type_ == 19) {
				vec = new FastVector();
				vec.AddElement(new JInteger(0));
				vec.AddElement(new JInteger(1));
				tabs_ = apdat_.IntegerFastVectorToIntAry(vec);
				vec = new FastVector();
				// list1_ lists staff character ids in staves_ order. The next three branches build
				// the same list.
				for(int i = 0 ; i < apdat_.staves_.elementCount ; i ++) {
					Character ch = (Character) apdat_.staves_.elementData[i];
					vec.AddElement(new JInteger(ch.id_));
				}
				list1_ = apdat_.IntegerFastVectorToIntAry(vec);
			} else if(type_ == 21) {
				list1_ = new int[apdat_.staves_.elementCount];
				for(int i = 0 ; i < list1_.Length ; i ++) {
					Character ch = (Character) apdat_.staves_.elementData[i];
					list1_[i] = ch.id_;
				}
			} else if(type_ == TYPE_COOK_INFO) {
				list1_ = new int[apdat_.staves_.elementCount];
				for(int i = 0 ; i < list1_.Length ; i ++) {
					Character ch = (Character) apdat_.staves_.elementData[i];
					list1_[i] = ch.id_;
				}
			} else if(type_ == 20) {
				// Needs list1_ to be filled before Init. It sorts character ids by money_
				// descending, and characters marked new_ get 100000000 added so they sort first.
				// For example, a new character with 50 ranks above an old one with 900.
				for(int i = 0 ; i < list1_.Length - 1 ; i ++) {
					for(int j = list1_.Length - 1 ; j > i ; j --) {
						int money1 = apdat_.characters_[list1_[j-1]].money_;
						if(apdat_.characters_[list1_[j-1]].new_) {
							money1 += 100000000;
						}
						int money2 = apdat_.characters_[list1_[j]].money_;
						if(apdat_.characters_[list1_[j]].new_) {
							money2 += 100000000;
						}
						if(money1 < money2) {
							int tmp = list1_[j];
							list1_[j] = list1_[j-1];
							list1_[j-1] = tmp;
						}
					}
				}
				// list2_ is a zero-filled array with one slot per character.
				list2_ = new int[apdat_.characters_.Length];
			} else if(type_ == TYPE_LEVELUP_COOKSELECT) {
				list1_ = new int[apdat_.staves_.elementCount];
				for(int i = 0 ; i < list1_.Length ; i ++) {
					Character ch = (Character) apdat_.staves_.elementData[i];
					list1_[i] = ch.id_;
				}
			} else if(type_ == 22) {
				// Without mapchip_, chipModel_ must already be set, since its frame_ and type_ are
				// read next.
				if(mapchip_ != null) {
					chipModel_ = mapchip_.GetModel();
				}
				// This value is always replaced below, by the chip's frame or by frame_ clamped to
				// at least 0.
				buildFrame_ = chipModel_.frame_ * 100;
				workerFrame_ = 0;
				// Model type 4 shows tab 1 only. Flag 256 with an enabled spec shows tabs 0 and 2.
				// Otherwise tabs_ is {0}.
				if(chipModel_.type_ == 4) {
					tabs_ = new int[]{1};
				} else if(chipModel_.Check(256) && chipModel_.CheckEnableSpec()) {
					tabs_ = new int[]{0, 2};
				} else {
					tabs_ = new int[1];
				}
				if(mapchip_ != null) {
					chipModel_ = mapchip_.GetModel();
					buildFrame_ = mapchip_.GetFrame();
				} else {
					buildFrame_ = AppData.ClampMin(chipModel_.frame_, 0);
				}
				// link_ is true when there is no map chip. For a placed chip it is true if the
				// chip lacks flag 1024 or is still under construction.
				link_ = mapchip_ == null;
				if(mapchip_ != null) {
					if(!mapchip_.Check(1024) || 
						mapchip_.IsConstructing()
					) {
						link_ = true;
					} else if(apdat_.map_.modelTable_[18].elementCount > 0) {
						Building pre = (Building) apdat_.map_.modelTable_[18].elementData[0];
						RouteNode[][] nodes = apdat_.map_.GetRouteMapDFS(pre.mapchip_.xi_, pre.mapchip_.yi_);
						//最寄のレーン取得
						MapChip toMap = mapchip_;
						MapChip toMap2 = apdat_.GetLowestMapChip(nodes, toMap.xi_, toMap.yi_);
						if(toMap2 != null) {
							toMap = toMap2;
						}
						RouteNode candidate = apdat_.GetNearNeighborNode(
							nodes, toMap.xi_, toMap.yi_, 
							0);
						if(candidate != null) {
							link_ = true;
						}
					}
				}
			} else if(type_ == 28) {
				tabs_ = new int[]{2};
				value1_ = 0;
				// value1_ counts the model-27 buildings whose buildWait_ is not above 0.
				for(int i = 0 ; i < apdat_.map_.modelTable_[27].elementCount ; i ++) {
					Building building = (Building) apdat_.map_.modelTable_[27].elementData[i];
					if(building.buildWait_ > 0) {
						continue;
					}
					value1_ ++;
				}
				// Needs list1_ and list2_ to be filled before Init. It selects the first entry
				// marked 1 in list2_ and scrolls to it, five rows per view.
				for(int j = 0 ; j < list2_.Length ; j ++) {
					if(list2_[j] != 1) {
						continue;
					}
					select_ = j;
					ScrollUpdate(list1_.Length, 5);
					break;
				}
				// One-time hint, shown when exactly one finished building, at least two candidates
				// and save_.ints[84] equal to 0 all hold. The flag is set to 1 before the two talk
				// forms are pushed, so the hint never repeats.
				if(value1_ == 1 && list1_.Length >= 2 && apdat_.save_.ints[84] == 0) {
					apdat_.save_.ints[84] = 1;
					Push(MakeTalkForm(0, "職人が増えましたので、\n開発者が変更出来ます。", null));
					Push(MakeTalkForm(0, "参加状態の職人を選択すると、解除されて他の職人が選べるようになります。", null));
				}
			} else if(type_ == 30) {
				tabs_ = new int[]{0, 1, 2};
				// list2_ gets one zeroed slot per recipe in recipes_[0], and ary1_ copies that
				// list in order.
				list2_ = new int[apdat_.recipes_[0].elementCount];
				ary1_ = new FastVector();
				for(int i = 0 ; i < apdat_.recipes_[0].elementCount ; i ++) {
					ary1_.AddElement(apdat_.recipes_[0].elementData[i]);
				}
			} else if(type_ == 29) {
				// Marks recipe_ as new with a notice wait of 1200 before refreshing its cook-speed
				// rank. It is then shown as the single entry of ary1_.
				recipe_.new_ = true;
				recipe_.newNoticeWait_ = 1200;
				recipe_.UpdateCookSpeedRank();
				ary1_ = new FastVector();
				ary1_.AddElement(recipe_);
				tabs_ = new int[]{0, 1, 2};
			} else if(type_ == 25) {
				tabs_ = new int[]{0, 1, 2};
			} else if(type_ == TYPE_BEST_RECIPE) {
				tabs_ = new int[]{0, 1, 2};
				ary1_ = new FastVector();
				ary1_.AddElement(apdat_.bestRecipe_);
			} else if(type_ == 24) {
				tabs_ = new int[]{0, 1, 2};
			} else if(type_ == 26) {
				tabs_ = new int[]{1, 2};
			} else if(type_ == TYPE_NEW_INGREDIENT ||
				type_ == TYPE_NEW_BUILD ||
				type_ == TYPE_NEW_CUSTOMER ||
				type_ == TYPE_NEW_COOKTYPE
			) {
				resEvents_ = new bririlin.unity.ui.ResourceManager[5];
				// New customers use event id 4 and the other three kinds use 2. jingle_ 4 replaces
				// the -1 default.
				if(type_ == TYPE_NEW_CUSTOMER) {
					eventIds_ = new int[]{4};
				} else {
					eventIds_ = new int[]{2};
				}
				SetEvent(0);
				jingle_ = 4;
			} else if(type_ == TYPE_ORG_BASELIST) {
				//料理生成
				ary1_ = new FastVector();
				// Builds one single-ingredient recipe per usable ingredient. All slots start at
				// -1, and only main slot 0 is set each time, so cookType_.mainContents_ must be at
				// least 1.
				int[][] idAry = new int[2][];
				idAry[0] = new int[cookType_.mainContents_];
				idAry[1] = new int[cookType_.subContents_];
				AppData.ArrayInit(idAry, -1);
				for(int i = 0 ; i < apdat_.ingredientData_.Length ; i ++) {
					IngredientData ingr = apdat_.ingredientData_[i];
					// Skips ingredients of type_ 1, ingredients whose state_ is not 1, and
					// ingredients the cook type cannot use.
					if(ingr.type_ == 1 ||
						ingr.state_ != 1 ||
						!ingr.CheckUse(cookType_.id_)) {
						continue;
					}
					idAry[0][0] = ingr.id_;
					Recipe recipe = Recipe.Create(cookType_.id_, idAry);
					recipe.name_ = ingr.name_;
					// Cook types 1 and 2 get omit_ appended to the ingredient name.
					if(cookType_.id_ == 1 ||
						cookType_.id_ == 2
					) {
						recipe.name_ += cookType_.omit_;
					}
					ary1_.AddElement(recipe);
				}
				// Rounds up to pages of seven. For example, 15 recipes give (15 + 6) / 7 = 3
				// pages.
				pagesNum_ = (ary1_.elementCount + 7 - 1) / 7;
				tabs_ = new int[]{3, 0, 1, 2};
				FastVector vec3 = new FastVector();
				// Candidate cooks are the staff not in state_ 2, sorted by status_[1] descending
				// with a stable bubble sort.
				for(int i = 0 ; i < apdat_.staves_.elementCount ; i ++) {
					Character ch = (Character) apdat_.staves_.elementData[i];
					if(ch.state_ == 2) {
						continue;
					}
					vec3.AddElement(new JInteger(ch.id_));
				}
				for(int i = 0 ; i < vec3.elementCount - 1 ; i ++) {
					for(int j = vec3.elementCount - 1 ; j > i ; j --) {
						Character ch1 = apdat_.characters_[((JInteger) vec3.elementData[j-1]).IntValue()];
						Character ch2 = apdat_.characters_[((JInteger) vec3.elementData[j]).IntValue()];
						if(ch1.status_[1] < ch2.status_[1]) {
							AppData.ArrayChange(vec3, j-1, j);
						}
					}
				}
				int w_num = 0;
				for(int i = 0 ; i < apdat_.map_.modelTable_[27].elementCount ; i ++) {
					Building building = (Building) apdat_.map_.modelTable_[27].elementData[i];
					if(building.buildWait_ > 0) {
						continue;
					}
					w_num ++;
				}
				//料理人にする
				while(w_num < vec3.elementCount) {
					vec3.RemoveElementAt(vec3.elementCount - 1);
				}
				value2_ = apdat_.GetCookPower(vec3);
				if(!apdat_.CheckAlreadyEvent(138)) {
					apdat_.ExecEvent(138);
				}
			} else if(type_ == TYPE_ORG_BASESEL) {
				tabs_ = new int[]{0, 1};
			} else if(type_ == TYPE_RECIPE_EDITOR) {
				ary1_ = new FastVector();
				int w_num = 0;
				for(int i = 0 ; i < apdat_.map_.modelTable_[27].elementCount ; i ++) {
					Building building = (Building) apdat_.map_.modelTable_[27].elementData[i];
					if(building.buildWait_ > 0) {
						continue;
					}
					w_num ++;
				}
				// Only staff in state_ 1 are considered.
				FastVector staff = new FastVector();
				for(int i = 0 ; i < apdat_.staves_.elementCount ; i ++) {
					Character ch = (Character) apdat_.staves_.elementData[i];
					if(ch.state_ == 1) {
						staff.AddElement(ch);
					}
				}
				Character[] wary_ = new Character[staff.elementCount];
				for(int i = 0 ; i < staff.elementCount ; i ++) {
					wary_[i] = (Character) staff.elementData[i];
				}
				for(int i = 0 ; i < wary_.Length - 1 ; i ++) {
					for(int j = wary_.Length - 1 ; j > i ; j --) {
						// Sorts by status_[1] descending. Characters whose id matches
						// save_.ints[80] or save_.ints[81] get 1000 added, so a status of 40 with
						// a match (1040) ranks above an unmatched 500.
						int value1 = wary_[j-1].status_[1];
						if(wary_[j-1].id_ == apdat_.save_.ints[80] || wary_[j-1].id_ == apdat_.save_.ints[81]) {
							value1 += 1000;
						}
						int value2 = wary_[j].status_[1];
						if(wary_[j].id_ == apdat_.save_.ints[80] || wary_[j].id_ == apdat_.save_.ints[81]) {
							value2 += 1000;
						}
						if(value1 < value2) {
							Character tmp = wary_[j];
							wary_[j] = wary_[j-1];
							wary_[j-1] = tmp;
						}
					}
				}
				// Keeps as many of the top ids as there are finished model-27 buildings, or fewer
				// if the staff runs out.
				for(int i = 0 ; i < w_num && i < wary_.Length ; i ++) {
					ary1_.AddElement(new JInteger(wary_[i].id_));
				}
				select_ = 1;
				if(!apdat_.CheckAlreadyEvent(176)) {
					apdat_.ExecEvent(176);
				}
			} else if(type_ == TYPE_POWERUP_INGRLIST ||
				type_ == TYPE_INGREDIENT_LIST ||
				type_ == TYPE_RECIPE_EDITOR_INGREDIENT
			) {
				if(type_ == TYPE_RECIPE_EDITOR_INGREDIENT) {
					tabs_ = new int[]{3, 0, 1};
				} else if(type_ == TYPE_INGREDIENT_LIST) {
					tabs_ = new int[]{0, 1};
				} else if(type_ == TYPE_POWERUP_INGRLIST) {
					tabs_ = new int[]{0, 1};
				}
				// A list1_ set before Init is kept. Otherwise it lists ingredients with state_ 1,
				// and the power-up list also drops type_ 1.
				if(list1_ == null) {
					for(int i = 0 ; i < apdat_.ingredientData_.Length ; i ++) {
						IngredientData ingr = apdat_.ingredientData_[i];
						if(ingr.state_ != 1) {
							continue;
						}
						if(type_ == TYPE_POWERUP_INGRLIST && ingr.type_ == 1) {
							continue;
						}
						vec.AddElement(new JInteger(ingr.id_));
					}
					list1_ = apdat_.IntegerFastVectorToIntAry(vec);
				}
				// Rounds up to pages of six. For example, 13 ingredients give 3 pages.
				pagesNum_ = (list1_.Length + 6 - 1) / 6;
				ScrollUpdateTable(list1_.Length, 6);
				if(type_ == TYPE_POWERUP_INGRLIST && !apdat_.CheckAlreadyEvent(143)) {
					apdat_.ExecEvent(143);
				}
			} else if(type_ == TYPE_COOKTEST) {
				qlist1_ = new int[apdat_.cookTypeData_.Length][];
				qlist2_ = new int[apdat_.cookTypeData_.Length][];
				clist1_ = new int[apdat_.cookTypeData_.Length][][];
				value1_ = 0;
				select_ = 0;
				page_ = 0;
				for(int c = 0 ; c < apdat_.cookTypeData_.Length ; c ++) {
					CookTypeData cookType = apdat_.cookTypeData_[c];
					// Each cook type has main slots first and then sub slots. For example, main 2
					// and sub 1 give slots 0 and 1 for type 0 ingredients and slot 2 for type 1.
					int num = cookType.mainDefinition_[1] + cookType.subDefinition_[1];
					qlist1_[c] = new int[num];
					qlist2_[c] = new int[num];
					clist1_[c] = new int[num][];
					for(int i = 0 ; i < num ; i ++) {
						int ingrType = 1;
						if(i < cookType.mainDefinition_[1]) {
							ingrType = 0;
						}
						vec = new FastVector();
						// Every candidate list starts with -1, followed by indices of the usable
						// ingredients of the slot's type.
						vec.AddElement(new JInteger(-1));
						for(int j = 0 ; j < apdat_.ingredientData_.Length ; j ++) {
							IngredientData ingr = apdat_.ingredientData_[j];
							if(ingr.type_ == ingrType && ingr.CheckUse(cookType.id_)) {
								vec.AddElement(new JInteger(j));
							}
						}
						clist1_[c][i] = apdat_.IntegerFastVectorToIntAry(vec);
					}
				}
			} else if(type_ == TYPE_CUSTOMER) {
				Character ch = human_.GetCharacter();
				tabs_ = new int[]{0, 1, 2};
				ary1_ = new FastVector();
				int customerType = ch.GetCustomerType();
				for(int i = 0 ; i < apdat_.ingredientData_.Length ; i ++) {
					IngredientData ingr = apdat_.ingredientData_[i];
					// Skips ingredients whose state_ is not 1, ingredients of type_ 1, and
					// ingredients flagged 4.
					if(ingr.state_ != 1 || ingr.type_ == 1 || ingr.Check(4)) {
						continue;
					}
					int affinity = ingr.affinities_[customerType];
					// Affinity dominates the score while the two element values sum below a
					// million. For example, affinity 4 with elements 30 and 20 gives 4000050.
					int score = affinity * 1000000 + ingr.elements_[0] + ingr.elements_[1];
					ary1_.AddElement(new int[]{i, affinity, score});
				}
				for(int i = 0 ; i < ary1_.elementCount - 1 ; i ++) {
					for(int j = ary1_.elementCount - 1 ; j > i ; j --) {
						int[] item1 = (int[]) ary1_.elementData[j-1];
						int[] item2 = (int[]) ary1_.elementData[j];
						if(item1[2] < item2[2]) {
							AppData.ArrayChange(ary1_, j-1, j);
						}
					}
				}
				// Two rows of four slots, all starting at -1.
				qlist1_ = JTool.MakeArray<int[][]>(new int[]{2, 4});
				AppData.ArrayInit(qlist1_, -1);
				// Row 0 takes up to four best-scored ingredients with affinity above 2 and stops
				// at the first one that is not. Row 1 walks up from the lowest score taking
				// affinity below 2. Affinity exactly 2 appears in neither row.
				for(int i = 0 ; i < ary1_.elementCount && i < 4 ; i ++) {
					int[] item = (int[]) ary1_.elementData[i];
					if(item[1] <= 2) {
						break;
					}
					qlist1_[0][i] = item[0];
				}
				for(int i = ary1_.elementCount - 1, j = 0 ; i >= 0 && j < 4 ; i --, j ++) {
					int[] item = (int[]) ary1_.elementData[i];
					if(item[1] >= 2) {
						break;
					}
					qlist1_[1][j] = item[0];
				}
				int[] script = human_.GetFirstScript();
				// An order line is shown only when the first script has code 25 and an order
				// exists. Otherwise the text depends on customerType_.
				if(script != null && script[0] == 25 && human_.order_ != null) {
					text_ = LT("<0> を注文", human_.order_.name_);
				} else if(human_.customerType_ == 1) {
					// Fullness ratio bands: up to 30, 60, 90, 100, and above. Flag 82 picks the
					// second set of lines, and the left-temporarily case with a visited model
					// flagged 512 comes first.
					int ratio = human_.GetEatFullRatio();
					if(human_.Check(Human.FLAG_TEMPLEFT) && human_.visit_ != null && human_.visit_.model_.Check(512)) {
						text_ = LT("<0> に行こう。", human_.visit_.model_.name_);
					} else if(human_.Check(82)) {
						if(ratio <= 30) {
							text_ = "まだ物足りないなー。";
						} else if(ratio <= 60) {
							text_ = "もう少し食べれば良かったかも。";
						} else if(ratio <= 90) {
							text_ = "腹八分目だし、そろそろ帰ろう。";
						} else if(ratio <= 100) {
							text_ = "今日はたくさん食べたなー。";
						} else {
							text_ = "食べ過ぎて歩くの辛いや。";
						}
					} else if(ratio <= 30) {
						text_ = "はらぺこです。";
					} else if(ratio <= 60) {
						text_ = "まだまだ食べられそう。";
					} else if(ratio <= 90) {
						text_ = "そろそろお腹いっぱい。";
					} else if(ratio <= 100) {
						text_ = "もう満腹。";
					} else {
						text_ = "食べすぎたかも…。";
					}
				} else if(human_.customerType_ == 2) {
					if(human_.visit_ != null) {
						text_ = LT("<0> 目当てで来ました。", human_.visit_.model_.name_);
					} else {
						text_ = "お邪魔しました。";
					}
				} else {
					// Any other customer type gets one of four lines; the else branch takes every
					// value besides 0, 1 and 2.
					int rand = AppData.Random(4);
					if(rand == 0) {
						text_ = "うーん、お腹がすいた。";
					} else if(rand == 1) {
						text_ = "今日も疲れたな。";
					} else if(rand == 2) {
						text_ = "急に魚が食べたくなってきたぞ。";
					} else {
						text_ = "お、回転寿司か。いいかも。";
					}
				}
			} else if(type_ == TYPE_SHOP) {
				ary1_ = new FastVector();
				for(int i = 0 ; i < apdat_.itemData_.Length ; i ++) {
					ItemData item = apdat_.itemData_[i];
					// Lists items that exist, are flagged 256 and have state_ 1. Only a saleNum_
					// of exactly 0 is skipped.
					if(item == null || !item.Check(256) || item.state_ != 1) {
						continue;
					}
					if(item.saleNum_ == 0) {
						continue;
					}
					ary1_.AddElement(new JInteger(i));
				}
				list2_ = new int[apdat_.itemData_.Length];
				if(!apdat_.CheckAlreadyEvent(136)) {
					apdat_.ExecEvent(136, null, null);
				}
			} else if(type_ == TYPE_POWERUP_INGRSELECT || type_ == 27) {
				tabs_ = new int[]{0, 1};
			} else if(type_ == TYPE_POWERUP_INGRITEM || type_ == TYPE_POWERUP_FACIITEM) {
				if(type_ == TYPE_POWERUP_INGRITEM && !apdat_.CheckAlreadyEvent(144)) {
					apdat_.ExecEvent(144);
				}
			} else if(type_ == TYPE_POWERUP_INGREXEC) {
				// effects may be null, and then no changes apply. Element and affinity pairs hold
				// {before, after}, both starting at the ingredient's current values.
				int[][] effects = itemData_.useEffectIngredient_[ingredient_.id_];
				ary1_ = new FastVector();
				FastVector result = ary1_;
				int[][] elements = JTool.MakeArray<int[][]>(new int[]{4, 2});
				for(int i = 0 ; i < elements.Length ; i ++) {
					elements[i][0] = elements[i][1] = ingredient_.elements_[i];
				}
				int[][] affinities = JTool.MakeArray<int[][]>(new int[]{8, 2});
				for(int i = 0 ; i < affinities.Length ; i ++) {
					affinities[i][0] = affinities[i][1] = ingredient_.affinities_[i];
				}
				// How many times this item was already used on this ingredient, read before the
				// count is raised below.
				int useNum = ingredient_.itemUseNum_[itemData_.id_];
				for(int i = 0 ; effects != null && i < effects.Length ; i ++) {
					int effect = effects[i][0];
					int amount = 0;
					// An effect record with a single entry has an amount of 0.
					if(1 < effects[i].Length) {
						amount = effects[i][1];
					}
					switch(effect) {
					case 3:
					case 4:
					case 5:
					case 6:
						// Element effects 3 to 6 target elements 0 to 3. Unless the item has flag
						// 8, the amount keeps 75% per prior use with truncation, so 20 after two
						// uses becomes 15 and then 11. The result is clamped to at least 0.
						if(!itemData_.Check(8)) {
							for(int j = 0 ; j < useNum ; j ++) {
								amount = amount * 75 / 100;
							}
						}
						elements[effect - 3][1] = AppData.ClampMin(elements[effect - 3][1] + amount, 0);
						break;
					case 8:
					case 9:
					case 10:
					case 11:
					case 12:
					case 13:
					case 14:
					case 15:
						// Affinity effects 8 to 15 target affinities 0 to 7. They apply only on
						// the first use and are clamped to the range 0 to 6. Other effect codes
						// are ignored.
						if(useNum <= 0) {
							affinities[effect - 8][1] = AppData.Clamp(affinities[effect - 8][1] + amount, 0, 6);
						}
						break;
					}
				}
				// Only increases are capped. Any gain past definition[i][1] + 30 is halved. For
				// example, current 90, limit 100 and gain 20 give 10 + 5 = 15, so the element
				// becomes 105. A value already above the limit keeps half the gain.
				for(int i = 0 ; i < elements.Length ; i ++) {
					if(elements[i][0] >= elements[i][1]) {
						continue;
					}
					int current = ingredient_.elements_[i];
					int limit = ingredient_.elementsDefinition_[i][1] + 30;
					int gain = elements[i][1] - elements[i][0];
					if(current + gain > limit) {
						int allowed = AppData.ClampMin(limit - current, 0);
						allowed += (gain - allowed) / 2;
						elements[i][1] = elements[i][0] + allowed;
					}
				}
				bool changed = false;
				int before = 0;
				// after starts at 1, so the third value of the header record is the total element
				// change plus 1.
				int after = 1;
				for(int i = 0 ; i < elements.Length ; i ++) {
					if(elements[i][0] != elements[i][1]) {
						changed = true;
					}
					before += elements[i][0];
					after += elements[i][1];
				}
				// ary1_ layout: the header {0, changed, change + 1} and the element pairs, then
				// {1} and the affinity pairs only when some affinity changed.
				result.AddElement(new int[]{0, changed ? 1 : 0, after - before});
				result.AddElement(elements);
				changed = false;
				for(int i = 0 ; i < affinities.Length ; i ++) {
					if(affinities[i][0] != affinities[i][1]) {
						changed = true;
					}
				}
				if(changed) {
					result.AddElement(new int[]{1});
					result.AddElement(affinities);
				}
				// Writes the after values back. This needs the ingredient to have at most 4
				// elements and 8 affinities, the sizes of the pair arrays.
				ingredient_.itemUseNum_[itemData_.id_] ++;
				for(int i = 0 ; i < ingredient_.elements_.Length ; i ++) {
					ingredient_.elements_[i] = elements[i][1];
				}
				for(int i = 0 ; i < ingredient_.affinities_.Length ; i ++) {
					ingredient_.affinities_[i] = affinities[i][1];
				}
				// With a recipe set, the ingredient result is replaced by the recipe's change. The
				// ranks, points and affinities are saved before UpdateRecipe runs, and recipe_ is
				// then reloaded by id.
				if(recipe_ != null) {
					result.RemoveAllElements();
					qlist1_ = new int[4][];
					qlist1_[0] = new int[]{recipe_.qualityRank_, recipe_.valueRank_};
					qlist1_[1] = AppData.ArrayCopy(recipe_.elementsPoint_);
					qlist1_[2] = AppData.ArrayCopy(recipe_.elementRank_);
					qlist1_[3] = AppData.ArrayCopy(recipe_.affinities_);
					qlist2_ = new int[3][];
					qlist2_[0] = new int[4];
					qlist2_[1] = new int[4];
					qlist2_[2] = new int[8];
					// Every slot of qlist2_ starts at -1, except the first row, which starts at 0.
					AppData.ArrayInit(qlist2_, -1);
					AppData.ArrayInit(qlist2_[0], 0);
					qary1_ = new FastVector[]{new FastVector(), new FastVector()};
					qary1_[0].AddElement(new JInteger(recipe_.qualityRank_));
					qary1_[1].AddElement(new JInteger(recipe_.valueRank_));
					value1_ = 0;
					int[][] update = apdat_.UpdateRecipe(recipe_);
					recipe_ = apdat_.SearchRecipeInstance(recipe_.id_);
					int[] elementDiff = null;
					int[] affinityDiff = null;
					// update[5] holds the element differences and update[8] the affinity
					// differences. Both stay null when UpdateRecipe returns null.
					if(update != null) {
						elementDiff = update[5];
						affinityDiff = update[8];
					}
					int total = 1;
					elements = JTool.MakeArray<int[][]>(new int[]{4, 2});
					if(elementDiff == null) {
						changed = false;
					} else {
						changed = true;
						for(int i = 0 ; i < elementDiff.Length ; i ++) {
							// Both sides of each element pair hold the difference itself. total
							// again starts at 1.
							elements[i][0] = elements[i][1] = elementDiff[i];
							total += elementDiff[i];
						}
					}
					result.AddElement(new int[]{0, changed ? 1 : 0, total});
					result.AddElement(elements);
					if(affinityDiff != null) {
						affinities = JTool.MakeArray<int[][]>(new int[]{8, 2});
						for(int i = 0 ; i < affinities.Length ; i ++) {
							// Affinity pairs are rebuilt as {current - difference, current} from
							// the reloaded recipe.
							affinities[i][0] = recipe_.affinities_[i] - affinityDiff[i];
							affinities[i][1] = recipe_.affinities_[i];
						}
						result.AddElement(new int[]{1});
						result.AddElement(affinities);
					}
				}
			} else if(type_ == TYPE_POWERUP_FACIEXEC) {
				// Without a map chip the values come from the model, and a building is used only
				// when one sits on the chip. Models of type 3 also store a chair level in value3_.
				Building building = mapchip_ == null ? null : mapchip_.GetBuilding();
				if(chipModel_.type_ == 3) {
					if(building != null) {
						value3_ = apdat_.GetChairLevel(building);
					} else {
						value3_ = apdat_.GetChairLevel(chipModel_);
					}
				}
				ary1_ = new FastVector();
				FastVector result = ary1_;
				int[][] useEffect = GetItemUseEffect(building, chipModel_, itemData_);
				int[] specAdd = useEffect[0];
				int[] affinityAdd = useEffect[1];
				// Row 0 holds spec 2 and row 1 holds spec 1 as {before, after}. Comfort uses the
				// building's comfortable_ or the model's spec 0.
				int[][] specs = JTool.MakeArray<int[][]>(new int[]{2, 2});
				specs[0][0] = specs[0][1] = building != null ? building.GetSpec(2) : chipModel_.GetSpec(2);
				specs[0][1] += specAdd[0];
				specs[1][0] = specs[1][1] = building != null ? building.GetSpec(1) : chipModel_.GetSpec(1);
				specs[1][1] += specAdd[1];
				int[] comfort = new int[2];
				comfort[0] = comfort[1] = building != null ? building.comfortable_ : chipModel_.GetSpec(0);
				comfort[1] += specAdd[2];
				int[][] affinities = JTool.MakeArray<int[][]>(new int[]{8, 2});
				for(int i = 0 ; i < affinities.Length ; i ++) {
					affinities[i][0] = affinities[i][1] = chipModel_.affinities_[i];
					affinities[i][1] += affinityAdd[i];
				}
				bool changed = false;
				// The changed flag looks only at the two spec additions; comfort and affinity
				// changes get their own records.
				if(specAdd[0] != 0 || specAdd[1] != 0) {
					changed = true;
				}
				// Every 25 points of spec 2 count as one rank, plus the spec 1 addition. When both
				// parts are 0, any non-zero spec 2 addition still counts as 1 or -1. For example,
				// 10 and 0 give 1, and 50 and 0 give 2.
				int rankUp = specAdd[0] / 25 + specAdd[1];
				if(rankUp == 0 && specAdd[0] / 25 == 0) {
					if(specAdd[0] > 0) {
						rankUp = 1;
					} else if(specAdd[0] < 0) {
						rankUp = -1;
					}
				}
				result.AddElement(new int[]{0, changed ? 1 : 0, rankUp});
				result.AddElement(specs);
				changed = specAdd[2] != 0;
				if(changed) {
					result.AddElement(new int[]{2});
					result.AddElement(comfort);
				}
				changed = false;
				for(int i = 0 ; i < affinityAdd.Length ; i ++) {
					if(affinityAdd[i] != 0) {
						changed = true;
					}
				}
				if(changed) {
					result.AddElement(new int[]{1});
					result.AddElement(affinities);
				}
				chipModel_.itemUseNum_[itemData_.id_] ++;
				// list5_ saves the bonus specs before they change. Each bonus then grows by its
				// difference, clamped to at least 0.
				list5_ = new int[3];
				list5_[0] = chipModel_.GetBonusSpec(2);
				list5_[1] = chipModel_.GetBonusSpec(1);
				list5_[2] = chipModel_.GetBonusSpec(0);
				chipModel_.SetBonusSpec(2, AppData.ClampMin(chipModel_.GetBonusSpec(2) + (specs[0][1] - specs[0][0]), 0));
				chipModel_.SetBonusSpec(1, AppData.ClampMin(chipModel_.GetBonusSpec(1) + (specs[1][1] - specs[1][0]), 0));
				chipModel_.SetBonusSpec(0, AppData.ClampMin(chipModel_.GetBonusSpec(0) + (comfort[1] - comfort[0]), 0));
				for(int i = 0 ; i < chipModel_.affinities_.Length ; i ++) {
					chipModel_.affinities_[i] = affinities[i][1];
				}
				// A comfort change makes every building of this model recompute its comfort.
				if(comfort[0] != comfort[1]) {
					FastVector buildings = apdat_.map_.modelTable_[chipModel_.id_];
					for(int i = 0 ; i < buildings.elementCount ; i ++) {
						Building b = (Building) buildings.elementData[i];
						b.UpdateComfortable(false);
					}
				}
				apdat_.save_.ints[61] = 10;
			} else if(type_ == TYPE_COOK_SETTING) {
				list1_ = new int[apdat_.staves_.elementCount];
				for(int i = 0 ; i < apdat_.staves_.elementCount ; i ++) {
					list1_[i] = ((Character) apdat_.staves_.elementData[i]).id_;
				}
				// Needs mapchip_ to have a building. page_ moves to the staff index of the
				// character assigned there and is left unchanged when no match is found.
				Building building = mapchip_.GetBuilding();
				if(building.human_ != null) {
					Human human = building.human_;
					for(int i = 0 ; i < list1_.Length ; i ++) {
						if(human.characterIndex_ == list1_[i]) {
							page_ = i;
							break;
						}
					}
				}
			} else {
				// A form that formMan_ does not list after _init2 returns without SetSoftlabel.
				_init2();
				if(formMan_.GetFormIndex(this) == -1) {
					return true;
				}
			}

			SetSoftlabel ();
			return true;
		}
	}
}
