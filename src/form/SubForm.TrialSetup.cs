/*
 * Prepares the per-type display state of the sub form before it is shown, by branching on type_
 * and filling the shared fields (list1_, list2_, list3_, qlist1_, qlist2_, ary1_, tabs_,
 * pagesNum_, page_, select_, value1_ to value3_) from apdat_ game data. Most branches gather
 * matching records, rank them with in-place bubble sorts that move parallel arrays together, and
 * derive page counts at seven or four rows per screen. Several branches fire a one-time event only
 * when CheckAlreadyEvent reports it has not run yet. Some branches read fields that must be set
 * before the call: ary1_ for the endorse list and contest recipe list, plus ingredient_, chara_
 * and contest_. The result is true, except the recipe-update branch, which returns Pop() when it
 * has nothing to show.
 */
using System;
using UnityEngine;
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.unity.graph;
using data;
using java.lang;
using java.util;
using main;
using game;
using form;

namespace form
{
    public partial class SubForm : MyFormBase
    {

		//-------------------------------------
		// 種類別の初期化
		//-------------------------------------
		private bool _init2() {
			// Scratch vector shared by the branches; the recipe-update and customer-list branches
			// add to it directly, so they depend on it starting empty here.
			FastVector ary = new FastVector();
			
			// コンテスト情報
			if(type_ == TYPE_CONTEST_INFO) {
				// Collects the indices of contests whose state_ is nonzero.
				for(int i=0; i<apdat_.contestData_.Length; i++) {
					// 告知済み
					if(apdat_.contestData_[i].state_ != 0) {
						ary.AddElement(new JInteger(i));
					}
				}
				list1_ = apdat_.IntegerFastVectorToIntAry(ary);
				// intの配列でソート(levelで)
				for(int i=0; i<list1_.Length-1; i++) {
					for(int j=list1_.Length-1; j>i; j--) {
						// Bubble sort by ascending level_; each pass carries the smallest
						// remaining level down to slot i, and the strict > keeps equal levels in
						// their prior order. Example: levels 3,1,2 become 1,3,2 after the first
						// pass and 1,2,3 after the second.
						if(apdat_.contestData_[list1_[j-1]].level_>apdat_.contestData_[list1_[j]].level_) {
							int tmp =  list1_[j]; 
							list1_[j] = list1_[j-1];
							list1_[j-1] = tmp;
						}
					}
				}
				// 表示位置
				for(int i=0; i<list1_.Length; i++) {
					// The default page is the first sorted contest whose state_ is 1; if there is
					// none, page_ keeps its previous value.
					if(apdat_.contestData_[list1_[i]].state_ == 1) {
						page_ = i;
						break;
					}
				}
				// If the value in save_.ints[40] occurs in list1_, its position overrides the
				// default page; -1 means it was not found.
				int f = AppData.Search(list1_, apdat_.save_.ints[40]);
				if(f != -1) {
					page_ = f;
				}
				// 選択の初期化
				list2_ = new int[apdat_.contestData_.Length];
			}
			// 修行イベント
			else if(type_ == TYPE_LEVELUP_INGREXEC) {
				// 到達度=次の値-現在の値
				list1_ = new int[4];
				// Each of the four gains is the next level's status minus the current one, so
				// levelStatus_ must have a row for level_+1. Example: 10 now and 14 next gives 4.
				for(int i=0; i<list1_.Length; i++) {
					int nowStatus = ingredient_.levelStatus_[ingredient_.level_][i];
					int nextStatus = ingredient_.levelStatus_[1+ingredient_.level_][i];
					list1_[i] = nextStatus - nowStatus;
				}
				// 選択の初期化
				list2_ = new int[3];
			}
			// 修行料理人
			else if(type_ == TYPE_LEVELUP_COOKEXEC) {
				// 到達度=次の値-現在の値 (ステータス+金)
				list1_ = new int[5];
				// Status gains fill list1_ from index 0 and the last of its five slots is then
				// overwritten by the fee, so status_ needs fewer than five entries for all gains
				// to survive.
				for(int i=0; i<chara_.status_.Length; i++) {
					// Graph.Easing is evaluated at level_-1 and at level_ with the same other
					// arguments; the difference is this level-up's gain.
					int nowStatus = 	Graph.Easing(chara_.statusDefinition_[i][0], chara_.statusDefinition_[i][1], 8, chara_.level_-1, -10);
					int nextStatus = 	Graph.Easing(chara_.statusDefinition_[i][0], chara_.statusDefinition_[i][1], 8, chara_.level_, -10);
					list1_[i] = nextStatus - nowStatus;
				}
				// 料金
				int mIdx = list1_.Length-1;
				// The fee is 20% of money_, rounded down to whole hundreds. Example: 12345 gives
				// 2469, which becomes 2400.
				list1_[mIdx] = chara_.money_*20/100;
				list1_[mIdx] = list1_[mIdx] / 100 * 100;
				// 選択の初期化
				list2_ = new int[list1_.Length];
				// list2_ and list3_ are sized to match list1_ so each gain has its own selection
				// slots.
				list3_ = new int[list1_.Length];
				ary1_ = new FastVector();
			}
			// お墨付き料理
			else if(type_ == TYPE_ENDORSE) {
				// Identity index list over endorse_, one entry per endorsement.
				list1_ = new int[apdat_.endorse_.Length];
				for(int i=0; i<list1_.Length; i++) {
					list1_[i] = i;
				}
				// Event 189 runs only the first time this form type opens.
				if(!apdat_.CheckAlreadyEvent(189)) {
					apdat_.ExecEvent(189);
				}
			}
			// お墨付き
			else if(type_ == TYPE_ENDORSE_LIST) {
				// ary1_ must already hold the rows. Page count is a ceiling division: 15 rows give
				// (15+6)/7 = 2... that is 3 pages only from 15 upward, e.g. 14 rows give 2 and 15
				// give 3.
				tabs_ = new int[]{0, 1, 2};
				pagesNum_ = (ary1_.elementCount+7-1) / 7;	// 7行が1画面
				ScrollUpdateTable(ary1_.elementCount, 7);
			}
			// その他定番・試食会レシピ一覧
			else if(type_ == TYPE_RECIPE_LIST) {
				// Rows are object[]{kind, recipe}; a null entry is the create-trial-recipe item,
				// added before the kind-0 recipes when chipModels_[27] has stock.
				ary1_ = new FastVector();
				int sel = -1;
				// labelEnahle is forced to false on the next line, so kind-only label rows are not
				// added and every row is a recipe row or the null entry.
				bool labelEnahle = apdat_.recipes_[0].elementCount>0 && apdat_.recipes_[1].elementCount>0;
				labelEnahle = false;
				for(int j=0; j<apdat_.recipes_.Length; j++) {
					JInteger bufRecipeKind = new JInteger(j);
					// ラベル表示用データに入っている
					if(labelEnahle) {
						ary1_.AddElement(new object[]{bufRecipeKind});
					}
					// 試食会レシピを作成を押す
					if(apdat_.chipModels_[27].GetTotalStock()>0 && j==0) {
						ary1_.AddElement(null);
						// The null entry becomes the initial selection when it is present.
						sel = ary1_.elementCount-1;
					}
					// レシピ
					for(int i=0; i<apdat_.recipes_[j].elementCount; i++) {
						Recipe recipe = (Recipe)apdat_.recipes_[j].elementData[i];
						// Otherwise the first recipe row becomes the initial selection.
						if(sel == -1) {
							sel = ary1_.elementCount;
						}
						ary1_.AddElement(new object[]{bufRecipeKind, recipe});
					}
				}
				// 今日作れる時は定番へ
				if(sel != -1) {
					// With no rows at all, select_ keeps its previous value.
					select_ = sel;
				}
				tabs_ = new int[]{0, 1, 2};
				pagesNum_ = (ary1_.elementCount+7-1) / 7;	// 7行が1画面
			}
			// コンテスト用レシピ一覧
			else if(type_ == TYPE_RECIPELIST_CONTEST) {
				// Sort key per recipe: each element adds rank*100 plus the percent progress toward
				// the next rank (skipped when GetRankUpPoint is -1), weighted by
				// contest_.judgeCriterion_. Example: rank 2 with 30 of 60 points is 250; weight 3
				// makes it 750.
				int[] sort = new int[ary1_.elementCount];
				for(int i=0; i<ary1_.elementCount; i++) {
					Recipe recipe = (Recipe)ary1_.elementData[i];
					// 評価効率＊審査重要度
					int sortVal = 0;
					for(int j=0; j<recipe.elementRank_.Length; j++) {
						int elemPoint = recipe.elementRank_[j]*100;
						if(recipe.GetRankUpPoint(j) != -1) {
							elemPoint += recipe.elementsPoint_[j]*100 / recipe.GetRankUpPoint(j);
						}
						sortVal += elemPoint * contest_.judgeCriterion_[j];
					}
					sort[i] = sortVal;
				}
				// ソート(値によるソート)
				for(int i=0; i<sort.Length-1; i++) {
					for(int j=sort.Length-1; j>i; j--) {
						// Descending bubble sort; keys and ary1_ rows are swapped together so each
						// key stays with its recipe.
						if(sort[j-1] < sort[j]) {
							AppData.ArrayChange(sort, j, j-1);
							AppData.ArrayChange(ary1_, j, j-1);
						}
					}
				}

				tabs_ = new int[]{2, 0, 1};
				pagesNum_ = (ary1_.elementCount+7-1) / 7;	// 7行が1画面
				// コンテスト用レシピ一覧のイベント
				apdat_.ExecEvent(155, contest_.name_, (int[])null);
			}
			// 競合店ランキング
			else if(type_ == TYPE_RANKING) {
				// qlist1_ holds one [section score, computed score, section score copy] row per
				// category, and ary1_ gets four placeholders for the category results: 0 recipe, 1
				// staff, 2 facilities, 3 counter facilities.
				qlist1_ = JTool.MakeArray<int[][]>( new int[]{4,3});
				ary1_ = new FastVector();
				for(int i=0; i<4; i++) {
					ary1_.AddElement(null);
				}
				//----------------------
				// 料理の人気度
				//----------------------
				Recipe rec = null;
				int recPoint = 0;
				int[] rp = new int[4];
				int[] val = new int[4];
				for(int i=0; i<apdat_.recipes_.Length; i++) {
					for(int j=0; j<apdat_.recipes_[i].elementCount; j++) {
						Recipe rc = (Recipe)apdat_.recipes_[i].elementData[j];
						int Point = 0;
						// Assumes at least four elements per recipe. Each is rank*100 plus
						// progress percent, divided by 10 through *500/5000. Example: rank 3 at
						// 40% progress gives 340, then 34.
						for(int k=0; k<4; k++) {
							int elemPoint = rc.elementRank_[k]*100;
							if(rc.GetRankUpPoint(k) != -1) {
								elemPoint += rc.elementsPoint_[k]*100 / rc.GetRankUpPoint(k);
							}
							elemPoint = elemPoint*500/5000;
							val[k] = elemPoint;
							Point += elemPoint;
						}
						// The first recipe seen is always taken; later ones replace it only with a
						// strictly higher total, so ties keep the earlier one. Its per-element
						// values are copied to rp.
						if(rec == null || Point > recPoint) {
							rec = rc;
							recPoint = Point;
							JSystem.Arraycopy(val, 0, rp, 0, val.Length);
						}
					}
				}
				recPoint = AppData.ClampMax(recPoint, 500);
				FastVector recPointResult = new FastVector();
				recPointResult.AddElement(rec);
				// Layout: [capped total, element 0..3 values].
				int[] recPointCounter = new int[5];
				recPointCounter[0] = recPoint;
				JSystem.Arraycopy(rp, 0, recPointCounter, 1, rp.Length);
				// [0][1]は数値のソートに使われる
				qlist1_[0][1] = recPoint;
				ary1_.elementData[0] = new object[]{recPointResult, recPointCounter};

				//----------------------
				// 施設の得点
				//----------------------
				FastVector md = new FastVector();
				for(int i=0; i<apdat_.chipModels_.Length; i++) {
					ChipModel model = apdat_.chipModels_[i];
					// Only models passing Check(512) with an entertainment_ other than -1 count,
					// and only finished buildings (buildWait_ of 0 or less).
					if(model == null || !model.Check(512) || model.entertainment_ == -1) {continue;}
					for(int j=0; j<apdat_.map_.modelTable_[model.id_].elementCount; j++) {
						Building b = (Building)apdat_.map_.modelTable_[model.id_].elementData[j];
						if(b.buildWait_ > 0) {continue;}
						md.AddElement(b);
					}
				}
				Building[] bs = apdat_.BuildingFastVectorToArray(md);
				int[] mp = new int[bs.Length];
				for(int i=0; i<bs.Length; i++) {
					ChipModel model = bs[i].model_;
					// Spec 1 is scaled by (80 + 20*entertainment_)%, then doubled and capped at
					// 500. Example: spec 150 with entertainment 2 gives 180, then 360.
					int param = bs[i].GetSpec(1) * (80+model.entertainment_*20) / 100;
					mp[i] = AppData.ClampMax(param*500/250, 500);
				}
				// ソート
				for(int i=0; i<mp.Length-1; i++) {
					for(int j=mp.Length-1; j>i; j--) {
						// Descending sort that keeps scores and buildings aligned.
						if(mp[j-1] < mp[j]) {
							AppData.ArrayChange(mp, j-1, j);
							AppData.ArrayChange(bs, j-1, j);
						}
					}
				}
				// 名前抽出
				FastVector md2 = new FastVector();
				FastVector mp2 = new FastVector();

				int mptotal = 0;
				for(int i=0; i<mp.Length; i++) {
					// Takes the two best buildings of different models; later buildings of an
					// already-taken model are skipped, and mptotal sums up to two scores.
					bool sonom = true;
					for (int j = 0; j < md2.elementCount; j++) {
						if (((Building)md2.elementData[j]).model_ == bs[i].model_) {
							sonom = false;
						}
					}

					if (!sonom) {
						continue;
					}
					mptotal += mp[i];
					md2.AddElement(bs[i]);
					mp2.AddElement(new JInteger(mp[i]));
					if(md2.elementCount >= 2) {break;}
				}
				qlist1_[2][1] = mptotal;
				ary1_.elementData[2] = new object[]{md2, apdat_.IntegerFastVectorToIntAry(mp2)};

				//----------------------
				// おいしい！施設の得点
				//----------------------
				FastVector md3 = new FastVector();
				for(int i=0; i<apdat_.chipModels_.Length; i++) {
					ChipModel model = apdat_.chipModels_[i];
					// Counter facilities are buildings of type_ 3 models that pass CheckCounter
					// and are finished.
					if(model == null || model.type_ != 3) {continue;}
					for(int j=0; j<apdat_.map_.modelTable_[model.id_].elementCount; j++) {
						Building b = (Building)apdat_.map_.modelTable_[model.id_].elementData[j];
						if(b.CheckCounter() && b.buildWait_<=0) {
							md3.AddElement(b);
						}
					}
				}
				Building[] bs2 = apdat_.BuildingFastVectorToArray(md3);
				int[] mp3 = new int[bs2.Length];
				for(int i=0; i<bs2.Length; i++) {
					int param = bs2[i].GetSpec(1);
					// Spec 1 is scaled by 500/350 and capped. Example: spec 210 gives 300.
					mp3[i] = AppData.ClampMax(param*500/350, 500);
				}
				// ソート
				for(int i=0; i<mp3.Length-1; i++) {
					for(int j=mp3.Length-1; j>i; j--) {
						if(mp3[j-1] < mp3[j]) {
							AppData.ArrayChange(mp3, j-1, j);
							AppData.ArrayChange(bs2, j-1, j);
						}
					}
				}
				// 名前抽出
				FastVector md4 = new FastVector();
				FastVector mp4 = new FastVector();
				int mp3total = 0;
				for(int i=0; i<mp3.Length; i++) {
					// Same two-distinct-models pick as for facilities.
					bool sonom = true;
					for (int j = 0; j < md4.elementCount; j++) {
						if (((Building)md4.elementData[j]).model_ == bs2[i].model_) {
							sonom = false;
						}
					}

					if (!sonom) {
						continue;
					}
					mp3total += mp3[i];
					md4.AddElement(bs2[i]);
					mp4.AddElement(new JInteger(mp3[i]));
					if(md4.elementCount >= 2) {break;}
				}
				qlist1_[3][1] = mp3total;
				ary1_.elementData[3] = new object[]{md4, apdat_.IntegerFastVectorToIntAry(mp4)};

				//----------------------
				// 従業員の得点
				//----------------------
				FastVector md5 = new FastVector();
				// Candidates are all staves_ plus the characters of humans with characterIndex_ 6
				// standing in buildings of modelTypeTable_[4].
				for(int i=0; i<apdat_.staves_.elementCount; i++) {
					Character chara = (Character)apdat_.staves_.elementData[i];
					md5.AddElement(chara);
				}
				for(int i=0; i<apdat_.map_.modelTypeTable_[4].elementCount; i++) {
					Building b = (Building)apdat_.map_.modelTypeTable_[4].elementData[i];
					if(b.human_ == null)  {continue;}
					Human human = b.human_;
					if(human.characterIndex_ != 6) {continue;}
					md5.AddElement(human.GetCharacter());
				}
				Character[] cs = new Character[md5.elementCount];
				// チェック用のデータ配列に
				for(int i=0; i<md5.elementCount; i++) {
					cs[i] = (Character)md5.elementData[i];
				}
				int[] cp = new int[cs.Length];
				for(int i=0; i<cs.Length; i++) {
					int param = cs[i].status_[3];
					// Status 3 is doubled and capped at 500. Example: 180 gives 360, 300 gives
					// 500.
					cp[i] = AppData.ClampMax(param*500/250, 500);
				}
				// ソート
				for(int i=0; i<cp.Length-1; i++) {
					for(int j=cp.Length-1; j>i; j--) {
						if(cp[j-1] < cp[j]) {
							AppData.ArrayChange(cp, j-1, j);
							AppData.ArrayChange(cs, j-1, j);
						}
					}
				}
				// 名前抽出
				FastVector cs2 = new FastVector();
				FastVector cp2 = new FastVector();
				int cptotal = 0;
				// Unlike facilities there is no dedupe here, so the top two characters are taken
				// as sorted.
				for(int i=0; i<cp.Length; i++) {
					cptotal += cp[i];
					cs2.AddElement(cs[i]);
					cp2.AddElement(new JInteger(cp[i]));
					if(cs2.elementCount >= 2) {break;}
				}
				qlist1_[1][1] = cptotal;
				ary1_.elementData[1] = new object[]{cs2, apdat_.IntegerFastVectorToIntAry(cp2)};

				//----------------------
				// セクションスコア
				//----------------------
				for(int i=0; i<4; i++) {
					// Slots 0 and 2 get the latest section score; slot 1 is capped at 500 again
					// because the staff total can reach 1000.
					qlist1_[i][2] = qlist1_[i][0] = apdat_.latestSectionScore_[i];
					qlist1_[i][1] = AppData.ClampMax(qlist1_[i][1], 500); 
				}

				// ソート対象(index)
				list1_ = new int[4];
				for(int i=0; i<list1_.Length; i++) {
					if(i == 0) {
						list1_[i] = -20;
					} else {
						list1_[i] = -2000;
					}
				}
			}
			// 料理店の調理法選択
			else if(type_ == TYPE_COOKTYPE_SELECT) {
				// 存在の有無使用可能の有無対して材料のマッチングを作る
				ary = new FastVector();
				// Rows are [cook type index, count], counted only for usable cook types (Check(2)
				// and nonzero state_), where count is the ingredients with state_ 1, type_ 0 that
				// CheckUse accepts for that index.
				for(int i=0; i<apdat_.cookTypeData_.Length; i++) {
					CookTypeData cookType = apdat_.cookTypeData_[i];
					// 使用可能でない場合は排除
					if(!cookType.Check(2) || cookType.state_ == 0) {continue;}
					int deleteNum = 0;
					for(int k=0; k<apdat_.ingredientData_.Length; k++) {
						IngredientData ingredient = apdat_.ingredientData_[k];
						// 使用可能で、リスト、使用可能なら
						if(ingredient.state_==1 && ingredient.type_==0 && ingredient.CheckUse(i)) {
							deleteNum++;
						}
					}
					ary.AddElement(new int[]{i, deleteNum});
				}
				qlist1_ = new int[ary.elementCount][];
				for(int i=0; i<qlist1_.Length; i++) {
					// qlist1_ rows are the same int[] objects stored in ary.
					qlist1_[i] = (int[])ary.elementData[i];
				}
				// 初回イベント
				if(!apdat_.CheckAlreadyEvent(121)) {
					apdat_.ExecEvent(121);
				}

			}
			// 判定
			else if(type_ == TYPE_JUDGMENT) {

				resEvents_ = new ResourceManager[5];
				eventIds_ = new int[] {3};
				// Sets up five resource slots with event id 3, and SetEvent(0) starts at the
				// first.
				SetEvent(0);

				// 試食スタッフ
				list1_ = apdat_.IntegerFastVectorToIntAry(apdat_.trialStaves_);
				// ソート
				for(int i=0; i<list1_.Length-1; i++) {
					for(int j=list1_.Length-1; j>i; j--) {
						// Sorts trial staff indices by status_[2], highest first.
						if(apdat_.characters_[list1_[j-1]].status_[2] 
						< apdat_.characters_[list1_[j]].status_[2] ) {
							int tmp = 	list1_[j];
							list1_[j] = list1_[j-1];
							list1_[j-1] = tmp;
						}
					}
				}

				// 最初の設定など
				inputFig_ = 0;
				inputMode_ = true;
				// value3_ is save_.ints[69] capped at save_.ints[45].
				value3_ = AppData.ClampMax(apdat_.save_.ints[69], apdat_.save_.ints[45]);

				// 最初のイベント
				if(!apdat_.CheckAlreadyEvent(227)) {
					int csIdx = 9;
					// Needs at least one trial staff member: the top taster's index goes into
					// save_.ints[9] before event 227 receives their name.
					apdat_.save_.ints[csIdx] = list1_[0];
					apdat_.ExecEvent(227, apdat_.characters_[list1_[0]].name_, (int[])null);
				}
				else {
					apdat_.CheckAlreadyEvent(226);
				}
			}
			// 試食会のトッピング。
			else if(type_ == TYPE_TRIAL_ADDITION) {
				Recipe recipe = apdat_.trialRecipe_;
				CookTypeData type = apdat_.cookTypeData_[recipe.cookType_];
				// 内容数の調整
				for(int k=0; k<2; k++) {
					// Pass 0 adjusts main contents and pass 1 sub contents to the cook type's
					// counts; contents are padded with -1, rank and ratio with 0, and element rows
					// are four wide.
					int contentNum = k==0 ? type.mainContents_ : type.subContents_;
					// 内容数(Main/Sub)の調整
					if(contentNum != recipe.contents_[k].Length) {
						int[] outInt = new int[contentNum];
						AppData.ArrayInit(outInt, -1);
						JSystem.Arraycopy(recipe.contents_[k], 0, outInt, 0, recipe.contents_[k].Length);
						recipe.contents_[k] = outInt;
						outInt = new int[contentNum];
						JSystem.Arraycopy(recipe.contentsRank_[k], 0, outInt, 0, recipe.contentsRank_[k].Length);
						recipe.contentsRank_[k] = outInt;
						outInt = new int[contentNum];
						JSystem.Arraycopy(recipe.contentsRatio_[k], 0, outInt, 0, recipe.contentsRatio_[k].Length);
						recipe.contentsRatio_[k] = outInt;
						int[][] outInt2 = JTool.MakeArray<int[][]>( new int[]{contentNum,4} );
						JSystem.Arraycopy(recipe.contentsElems_[k], 0, outInt2, 0, recipe.contentsElems_[k].Length);
						recipe.contentsElems_[k] = outInt2;
					}
				}

				// qlist1_ gets a copy of the contents taken after resizing.
				qlist1_ = AppData.ArrayCopy(recipe.contents_);

				// 結果を 主材料1～ 副材料1～
				list1_ = new int[(type.mainContents_-1)+type.subContents_];
				int idx = 0;
				for(int i=1; i<type.mainContents_; i++) {
					list1_[idx] = 0*100+i;
					idx++;
				}
				for(int i=0; i<type.subContents_; i++) {
					list1_[idx] = 1*100+i;
					idx++;
				}
			}
			// 試食会のトッピング結果
			else if(type_ == 23) {
				// errLine_ records how far this branch has got, so a failure can be traced to the
				// last step reached.
				errLine_ = 0;
				Recipe recipe = apdat_.trialRecipe_;
				FastVector cusIdx = new FastVector();
				// Collects ids of customers whose state_ is 1.
				for(int i=0; i<apdat_.customers_.Length; i++) {
					Character customer = apdat_.customers_[i];
					if(customer.state_ == 1) {
						cusIdx.AddElement(new JInteger(apdat_.customers_[i].id_));
					}
				}
				// Builds a dump of every customer's name and state next to its character entry,
				// written to the error log only if the draw below throws.
				string tst = "buf=" + cusIdx.elementCount +"\n";
				for(int i=0; i<apdat_.customers_.Length; i++) {
					Character ccc = apdat_.customers_[i];
					tst += ccc.name_ +":"+ ccc.state_ +" / "+ apdat_.characters_[ccc.id_].name_ +":"+ apdat_.characters_[ccc.id_].state_ +"\n";
				}

				errLine_ = 1;

				FastVector bufIdx = new FastVector();
				try {
					// 3人抽出
					for(int i=0; i<3; i++) {
						// Draws three customers; removing each pick keeps them distinct. Any
						// exception logs the drawn count and the dump, then is rethrown.
						int ret = AppData.Random(cusIdx.elementCount);
						bufIdx.AddElement(cusIdx.elementData[ret]);
						cusIdx.RemoveElementAt(ret);
					}
					list1_ = apdat_.IntegerFastVectorToIntAry(bufIdx);
				} catch(System.Exception ex) {
					apdat_.AddErrorLog("list="+ bufIdx.elementCount+"+\n");
					apdat_.AddErrorLog(tst);
					throw ex;
				}

				errLine_ = 2;

				qlist1_ = JTool.MakeArray<int[][]>( new int[]{2, 4});
				// qlist2_ rows of 4, 8 and 4 all start at -1.
				qlist2_ = new int[3][];
				qlist2_[0] = new int[4];
				qlist2_[1] = new int[8];
				qlist2_[2] = new int[4];
				AppData.ArrayInit(qlist2_, -1);

				errLine_ = 3;

				ary1_ = new FastVector();

				errLine_ = 4;

				// 追加講評 力強い感じ
				{
					// Row layout of ary1_: [taster id, text, element deltas, customer values,
					// event number, flag]. This first row boosts one element chosen by
					// RandomChoice over elementRank_ and has no text yet.
					int[] v = new int[4];
					int ch = AppData.RandomChoice(recipe.elementRank_);
					errLine_ = 5;
					v[ch] = 5 + AppData.Random(5);
					errLine_ = 6;
					ary1_.AddElement(new object[]{null, null, v, null, new JInteger(-1), new JInteger(1)});
				}

				int pointSum = 0;
				errLine_ = 7;
				{
					// 料理上の使用材料を取得
					FastVector ibi = new FastVector();
					// Gathers [ingredient, ratio] for every used slot and sums the ratios for a
					// weighted draw.
					for(int k=0; k<recipe.contents_.Length; k++) {
						for(int i=0; i<recipe.contents_[k].Length; i++) {
							if(recipe.contents_[k][i] == -1) {continue;}
							ibi.AddElement(new int[]{recipe.contents_[k][i], recipe.contentsRatio_[k][i]});
							pointSum += recipe.contentsRatio_[k][i];
						}
					}
					// 失敗
					if(pointSum <= 0) {
						// A zero or negative sum is only logged; the draw still goes ahead.
						apdat_.AddErrorLog("試食会:init() " + ibi.elementCount + "," + pointSum);
					}
					errLine_ = 8;
					int ran = AppData.Random(pointSum);
					errLine_ = 9;
					int getIngreNo = -1;
					pointSum = 0;
					// Walks cumulative ratios until the draw falls below the total. Example:
					// ratios 30, 50, 20 and a draw of 65 give totals 30 then 80, so the second
					// ingredient wins.
					for(int i=0; i<ibi.elementCount; i++) {
						int[] buf = (int[])ibi.elementData[i];
						pointSum += buf[1];
						if(ran < pointSum) {
							getIngreNo = buf[0];
							break;
						}
					}
					errLine_ = 10;
					// いい感じ講評
					if(getIngreNo != -1) {
						IngredientData ingredient = apdat_.ingredientData_[getIngreNo];
						int[] values = new int[4];
						for(int i=0; i<ingredient.elements_.Length; i++) {
							// Shown values are 10% of the ingredient's elements. Example: 45 gives
							// 4.
							values[i] = ingredient.elements_[i]*10/100;
						}
						ary1_.AddElement(new object[]{null, LT("<co=0,0,255><0></co>が良い味を出していますね。", ingredient.name_), values, null, new JInteger(-1), new JInteger(1)});
					}
				}

					// 両方使用されていない場合は排除
					errLine_ = 11;
					// Pairs each distinct sub ingredient with each distinct main ingredient;
					// repeats are skipped by comparing earlier slot values with id_.
					for(int i=0; i<recipe.contents_[1].Length; i++) {
						if(recipe.contents_[1][i] == -1) {continue;}
						errLine_ = 12;
						IngredientData sub =  apdat_.ingredientData_[recipe.contents_[1][i]];
						// メインに既出なら弾く
						errLine_ = 13;
						bool doBreak = false;
						for(int k=0; k<i; k++) {
							// 同じ種類(副材料内の二度目対応)
							if(recipe.contents_[1][k]==sub.id_) {
								doBreak = true;
							}
						}
						if(doBreak) {continue;}
						// メインに対する副で出力
						errLine_ = 14;
						int[] mIngredients = recipe.contents_[0];
						int[] mIngredientsRatio = recipe.contentsRatio_[0];
						for(int j=0; j<mIngredients.Length; j++) {
							if(mIngredients[j] == -1) {continue;}
							// マッチング発覚
							errLine_ = 15;
							IngredientData main = apdat_.ingredientData_[mIngredients[j]];
							// メインに既出なら弾く
							errLine_ = 16;
							doBreak = false;
							for(int k=0; k<j; k++) {
								// 同じ種類(メイン内の二度目対応)
								if(mIngredients[k]==main.id_) {
									doBreak = true;
								}
							}
							if(doBreak) {continue;}
							// 表示情報作り・発見したから使用済みにしておく
							errLine_ = 17;
							// The pairing is marked found even when its bonus is 0 and no row is
							// produced.
							main.toppingFind_[sub.id_] = true;
							int enhanceParam = IngredientData.GetToppingBonus(main.topping_[sub.id_]);
							// なし組み合わせ
							if(enhanceParam == 0) {
								continue;
							}
							errLine_ = 18;
							// 効果を反映して再出力
							int[] values = new int[4];
							// The bonus adds to the main ratio with a floor of 1, and the element
							// values are recomputed into the recipe. Example: element 80 at ratio
							// 50+10 gives 48; a previous 40 makes the delta 8.
							mIngredientsRatio[j] = AppData.ClampMin(mIngredientsRatio[j]+enhanceParam, 1);
							for(int k=0; k<main.elements_.Length; k++) {
								int defRatio = recipe.contentsElems_[0][j][k];
								int newRatio = (main.elements_[k]*mIngredientsRatio[j]/100);
								values[k] = newRatio - defRatio;
								recipe.contentsElems_[0][j][k] = newRatio;
							}
							// Rank 0 and 1 give red complaint text, while 3 and 4 pick one of four
							// praise lines at random; any other rank leaves the text empty. The
							// two names are passed as one tab-joined string.
							int task = IngredientData.GetToppingRank(main.topping_[sub.id_]);
							errLine_ = 19;
							string msg = string.Empty;
							if(task == 0) {
								msg = LT("<co=255,0,0><0></co>に<co=255,0,0><1></co>かけたの誰？　ひどい事になってるよ。", main.name_+"\t"+sub.name_);
							}
							if(task == 1) {
								msg = LT("<co=255,0,0><0></co>の持ち味を<co=255,0,0><1></co>が損なっている…。", main.name_+"\t"+sub.name_);
							}
							if(task == 3) {
								string[] msgAry = new string[]{
									"<co=0,0,255><1></co>が<co=0,0,255><0></co>を活かしています。",
									"<co=0,0,255><0></co>と<co=0,0,255><1></co>が良い組み合わせですね。",
									"あ、<co=0,0,255><0></co>に<co=0,0,255><1></co>で良い感じ。",
									"ふむふむ、<co=0,0,255><0></co>と<co=0,0,255><1></co>がハーモニー。",
								};
								msg = LT(msgAry[AppData.Random(msgAry.Length)], main.name_+"\t"+sub.name_);
							}
							if(task == 4) {
								string[] msgAry = new string[]{
									"<co=0,0,255><1></co>が<co=0,0,255><0></co>の力を大幅に引き出しています!!",
									"これは!! <co=0,0,255><0></co>と<co=0,0,255><1></co>が味の旋律を奏でています!!",
									"むむむ…<co=0,0,255><0></co>に<co=0,0,255><1></co>を合わせるとは……うまいｯ!!",
									"<co=0,0,255><0></co>と<co=0,0,255><1></co>が完全な融和(ﾌｭｰｼﾞｮﾝ)をしている!!",
								};
								msg = LT(msgAry[AppData.Random(msgAry.Length)], main.name_+"\t"+sub.name_);

							}
							// The last field is 0 for a negative bonus, otherwise 1.
							ary1_.AddElement(new object[]{null, msg, values, null, new JInteger(-1), new JInteger(enhanceParam<0 ? 0 : 1)});
							errLine_ = 20;
						}
					}

				errLine_ = 21;
				errLine_ = 23;
				for(int i=0; i<ary1_.elementCount; i++) {
					errLine_ = 24;
					object[] row = (object[])ary1_.elementData[i];
					// Every row gets a random taster from the three drawn; rows that already have
					// text keep it.
					int p = list1_[AppData.Random(list1_.Length)];
					int eventNo = ((JInteger)row[4]).IntValue();
					int[] bufInt1 = (int[])row[2];
					int[] bufInt2 = (int[])row[3];
					errLine_ = 25;
					row[0] = new JInteger(p);
					// 追加講評以外
					if(row[1] != null) {continue;}

					errLine_ = 26;
					string text = null;
					if(eventNo == -1) {
						// 要素値から
						if(bufInt1 != null) {
							// The largest element delta picks the text, with the first maximum
							// winning ties. Example: [0,7,0,0] gives index 1.
							int fig = 0;
							for(int k=0; k<bufInt1.Length; k++) {
								if(bufInt1[k] > bufInt1[fig]) {
									fig = k;
								}
							}
							if(fig == 0) {
								text = "濃縮された<co=0000ff>旨味</co>がたまらない!!";
							}
							if(fig == 2) {
								text = "純な<co=0000ff>風味</co>が口の中を満たす。";
							}
							if(fig == 1) {
								text = "<co=0000ff>食感</co>が実にシャッキリポン。";
							}
							if(fig == 3) {
								text = "鮮やかな<co=0000ff>彩り</co>だ。";
							}
						}
						// 客層から
						else {
							int err = 0;
							int fig = 0;
							// When an even/odd pair at k and k+1 both equal the maximum, the
							// age-only text for k/2 is used instead of the age-gender one.
							for(int k=0; k<bufInt2.Length; k++) {
								if(bufInt2[k] > bufInt2[fig]) {
									fig = k;
								}
							}
							for(int k=0; k<bufInt2.Length; k+=2) {
								if(bufInt2[k]==bufInt2[fig] && bufInt2[k+1]==bufInt2[fig]) {
									err = 1;
									fig = k;
									break;
								}
							}
							if(err == 0) {
								text = LT("<co=0000ff><0></co>に特にウケそうですね。",Character.AGE_GENDER[fig]);
							}
							if(err == 1) {
								text = LT("<co=0000ff><0></co>が好きそうな味だと思います。",Character.AGE[fig/2]);
							}
						}
					}
					if(text != null) {
						row[1] = text;
					}
					errLine_ = 27;
				}

				errLine_ = 28;
				// The name is regenerated because the toppings may have changed the recipe's
				// contents.
				recipe.name_ = recipe.GetAutoNaming(true);
				errLine_ = 29;
				mode_ = 0;
				errLine_ = 30;
			}
			// コンサルティング
			else if(type_ == TYPE_CONSULTING) {
				int plansNum = 0;
				// One list per tab category: state 1 plans are appended, state 2 or 5 plans are
				// inserted ahead of them in encounter order, and -1 pads each list to at least
				// four. Example: plan 1 (state 1), 3 (state 2), 4 (state 5) give [3, 4, 1, -1].
				tabs_ = new int[]{0, 2, 3, 4};
				qlist1_ = new int[tabs_.Length][];
				for(int i=0; i<qlist1_.Length; i++) {
					int tab = tabs_[i];
					int insIdx = 0;
					ary = new FastVector();
					for(int j=0; j<apdat_.planData_.Length; j++) {
						PlanData plan = apdat_.planData_[j];
						if(plan.state_==1 && plan.category_==tab) {
							ary.AddElement(new JInteger(j));
							plansNum++;
						}
						if(plan.state_==2 || plan.state_==5) {
							if(plan.category_==tab) {
								ary.InsertElementAt(new JInteger(j), insIdx);
								plansNum++;
								insIdx++;
							}
						}
					}
					while(ary.elementCount < 4) {
						ary.AddElement(new JInteger(-1));
					}
					qlist1_[i] = apdat_.IntegerFastVectorToIntAry(ary);
				}

				list2_ = new int[apdat_.planData_.Length];

				// plansNum counts across all tabs and is passed to event 186 as text on the first
				// visit.
				if(!apdat_.CheckAlreadyEvent(186)) {apdat_.ExecEvent(186, JString.ValueOf(plansNum));}

				// 買い物済みの方向に
				for(int i=0; i<apdat_.planData_.Length; i++) {int state = apdat_.planData_[i].state_;
					// plan_ becomes the first plan in state 2 or 5; if there is none, it keeps its
					// previous value.
					if(state==2 || state==5) {
						plan_ = apdat_.planData_[i];
						break;
					}
				}
			}
			// レシピ更新
			else if(type_ == TYPE_RECIPE_UPDATE) {
				FastVector updates = apdat_.GetUpdateRecipies();
				if(updates.elementCount == 0) {
					// The form closes immediately, and Pop()'s result is returned as this method's
					// result.
					return Pop();
				}
				Recipe[] recipes = new Recipe[updates.elementCount];
				for(int i=0; i<updates.elementCount; i++) {
					recipes[i] = (Recipe)updates.elementData[i];
				}
				for(int i=0; i<recipes.Length; i++) {
					Recipe recipe = recipes[i];
					// UpdateRecipe runs on every recipe, including the trial recipe, before the
					// trial recipe is skipped; result[2] is a rank-up pair and result[8] element
					// differences.
					int[][] result = apdat_.UpdateRecipe(recipe);
					// 試食会レシピは除く
					if(result == null || (apdat_.trialRecipe_ != null && recipe.id_ == apdat_.trialRecipe_.id_)) {continue;}
					int[] rankUp = result[2];
					int[] elemDiff = result[8];
					if(rankUp == null && elemDiff == null) {continue;}
					object[] row = new object[4];
					row[0] = recipe;
					if(rankUp != null) {
						row[1] = new int[]{rankUp[0], rankUp[1]};
					}
					if(elemDiff != null) {
						row[2] = AppData.ArrayCopy(elemDiff);
					}
					// 並び順の値
					int sortVal = 0;
					if(rankUp != null) {
						sortVal += rankUp[0] + rankUp[1];
					}
					if(elemDiff != null) {
						for(int k=0; k<elemDiff.Length; k++) {
							sortVal += JMath.Abs(elemDiff[k]) * 10;
						}
					}
					row[3] = new JInteger(sortVal);
					ary.AddElement(row);
				}
				// ソート
				for(int i=0; i<ary.elementCount-1; i++) {
					for(int j=ary.elementCount-1; j>i; j--) {
						// Descending bubble sort by the stored sort value.
						int val0 = ((JInteger)((object[])ary.elementData[j-1])[3]).IntValue();
						int val1 = ((JInteger)((object[])ary.elementData[j])[3]).IntValue();
						if(val0 < val1) {
							AppData.ArrayChange(ary, j-1, j);
						}
					}
				}
				ary1_ = ary;
				if(ary1_.elementCount == 0) {
					// Closes when every update was filtered out.
					return Pop();
				}
				// 表示の高さ
				value1_ = 0;
				ary = new FastVector();
				for(int i=0; i<ary1_.elementCount; i++) {
					object[] row = (object[])ary1_.elementData[i];
					// Each row is 19 pixels per line: two lines, or three with element
					// differences. value1_ is the total. Example: three rows, one with
					// differences, give 38+57+38 = 133.
					int lines = 2;
					if(row[2] != null) {
						lines = 3;
					}
					int height = lines * 19;
					ary.AddElement(new JInteger(height));
					value1_ += height;
				}
				list1_ = apdat_.IntegerFastVectorToIntAry(ary);
			}
			// 客一覧
			else if(type_ == TYPE_CUSTOMER_LIST) {
				for(int i=0; i<apdat_.characters_.Length; i++) {
					Character customer = apdat_.characters_[i];
					if(customer.Check(8) && customer.state_ == 1) {
						ary.AddElement(new JInteger(i));
					}
				}
				list1_ = apdat_.IntegerFastVectorToIntAry(ary);
				// Four rows per screen. Example: 9 customers give 3 pages.
				pagesNum_ = (list1_.Length+4-1) / 4;	// 4行が1画面
			}
			// 維持費
			else if(type_ == TYPE_UPKEEP) {
				// Counts buildings per model index, only for models with nonzero upkeep.
				int[] counts = new int[apdat_.chipModels_.Length];
				for(int i=0; i<apdat_.chipModels_.Length; i++) {
					if(apdat_.chipModels_[i] == null || apdat_.map_.modelTable_[i].elementCount == 0 || apdat_.chipModels_[i].upkeep_ == 0) {continue;}
					counts[i] += apdat_.map_.modelTable_[i].elementCount;
				}
				ary1_ = new FastVector();
				for(int i=0; i<counts.Length; i++) {
					if(counts[i] == 0) {continue;}
					value1_ += counts[i];
					value2_ += apdat_.chipModels_[i].upkeep_ * counts[i];
					// Rows are [0, model index, count, total upkeep]; value1_ and value2_ are
					// added to here, not reset first.
					ary1_.AddElement(new int[]{0, i, counts[i], apdat_.chipModels_[i].upkeep_ * counts[i]});
				}
				// ソート
				for(int i=0; i<ary1_.elementCount-1; i++) {
					for(int j=ary1_.elementCount-1; j>i; j--) {
						int[] row0 = (int[])ary1_.elementData[j-1];
						int[] row1 = (int[])ary1_.elementData[j];
						// Ascending by the models' sort_ value.
						if(apdat_.chipModels_[row0[1]].sort_ > apdat_.chipModels_[row1[1]].sort_) {
							ary1_.elementData[j-1] = row1;
							ary1_.elementData[j] = row0;
						}
					}
				}
				// 従業員の給料
				for(int i=0; i<apdat_.staves_.elementCount; i++) {
					Character staff = (Character)apdat_.staves_.elementData[i];
					value2_ += staff.money_;
					// Salary rows [1, staff id, 1, money_] are inserted at the front in staff
					// order, ahead of the building rows.
					ary1_.InsertElementAt(new int[]{1, staff.id_, 1, staff.money_}, i);
				}
			}
			// 店情報
			else if(type_ == TYPE_SHOPINFO) {
				// UpdateBestRecipe runs first, then finished buildings passing Check(512) are
				// listed by spec 1, highest first.
				apdat_.UpdateBestRecipe();
				FastVector ibi = new FastVector();
				for(int i=0; i<apdat_.chipModels_.Length; i++) {
					if(apdat_.chipModels_[i] == null) {continue;}
					data.ChipModel model = apdat_.chipModels_[i];
					if(!model.Check(512)) {continue;}
					for(int j=0; j<apdat_.map_.modelTable_[model.id_].elementCount; j++) {
						game.Building building = (game.Building)apdat_.map_.modelTable_[model.id_].elementData[j];
						if(building.buildWait_ <= 0) {
							ibi.AddElement(building);
						}
					}
				}
				// ソート
				for(int i=0; i<ibi.elementCount-1; i++) {
					for(int j=ibi.elementCount-1; j>i; j--) {
						game.Building building0 = (game.Building)ibi.elementData[j-1];
						game.Building building1 = (game.Building)ibi.elementData[j];
						if(building0.GetSpec(1) < building1.GetSpec(1)) {
							AppData.ArrayChange(ibi, j-1, j);
						}
					}
				}
				ary1_ = ibi;
			}
			// 施設トップ10
			else if(type_ == TYPE_FACILITY_TOP10) {
				FastVector ibi = new FastVector();
				for(int i=0; i<apdat_.chipModels_.Length; i++) {
					if(apdat_.chipModels_[i] == null) {continue;}
					data.ChipModel model = apdat_.chipModels_[i];
					if(!model.Check(512)) {continue;}
					for(int j=0; j<apdat_.map_.modelTable_[model.id_].elementCount; j++) {
						game.Building building = (game.Building)apdat_.map_.modelTable_[model.id_].elementData[j];
						if(building.buildWait_ <= 0) {
							ibi.AddElement(building);
						}
					}
				}
				// ソート
				for(int i=0; i<ibi.elementCount-1; i++) {
					for(int j=ibi.elementCount-1; j>i; j--) {
						game.Building building0 = (game.Building)ibi.elementData[j-1];
						game.Building building1 = (game.Building)ibi.elementData[j];
						if(building0.GetSpec(1) < building1.GetSpec(1)) {
							AppData.ArrayChange(ibi, j-1, j);
						}
					}
				}
				// Same listing as the shop info, cut to at most the first ten.
				int num = AppData.ClampMax(ibi.elementCount, 10);
				ary1_ = new FastVector();
				for(int i=0; i<num; i++) {
					ary1_.AddElement(ibi.elementData[i]);
				}
			}
			return true;
		}
	}
}
