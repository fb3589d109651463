/*
 * Runs one frame of input and animation for a SubForm by branching on type_. Each branch drives
 * one screen, such as power-up and level-up results, character, contest and recipe selection,
 * endorsement slots, the ranking tally, the judgment amount or trial ingredient editing; any other
 * type goes to _update4. A child screen is opened by storing a new SubForm in dialog_ and pushing
 * it. On a later frame, while dialog_ is non-null, the parent reads the child's result_, recipe_
 * or page_ and then clears dialog_. frame_, frame2_, mode_ and value1_ serve as per-screen step
 * counters, and branches that do not return early end in the shared SetSoftlabel tail.
 */
using System;
using bririlin.unity.graph;
using bririlin.unity.util;
using game;
using main;

namespace form
{
	// サブシーケンス
	public partial class SubForm : MyFormBase
	{
		/// <summary>
		/// Returns whatever Push, Pop or _update4 returns when a branch hands over control;
		/// otherwise it returns true.
		/// </summary>
		private bool _update3()
		{
			// Both power-up variants consume ary1_ two entries at a time. The head entry is an
			// int[] whose first value 0 selects the animated path, and whose second value 0 marks
			// a win.
			if(type_ == TYPE_POWERUP_INGREXEC || type_ == TYPE_POWERUP_FACIEXEC)
			{
				++frame_;
				bool loopEnd = false;
				int[] res = (int[])ary1_.elementData[0];
				if(res[0] == 0)
				{
					bool win = res[1] == 0;
					// frame_ rises by one each frame, so the equality check plays the sound only
					// on the single frame 40.
					if(frame_ == 40)
					{	//行動時の音の再生
						if(win == false) apdat_.PlaySe(12); else apdat_.PlaySe(13);
					}
					if(win)
					{
						//勝利演出終了 ＆ ボタンプッシュで終了
						if(recipe_ == null && frame_ >= 56 || recipe_ != null && value1_ == 1)
						{
							// With three or more entries left, the current pair is dropped and the
							// next one starts from frame 0 with no key press needed. With two or
							// fewer, the form waits for the 0x100000 pulse and then closes.
							if(ary1_.elementCount >= 3)
							{	//３件以上になったらもう一更新
								frame_ = 0;
								value1_ = 0;
								ary1_.RemoveElementAt(0);
								ary1_.RemoveElementAt(0);
							}
							else
							{
								if(canvas_.CheckKeyPulse(0x100000)) loopEnd = true;
							}
						}
					}
					else
					{
						//敗北演出終了 ＆ ボタンプッシュで終了
						if(recipe_ == null && frame_ >= 97 || recipe_ != null && value1_ == 1)
						{
							// Unlike the win path, the loss path needs the key pulse even when
							// more pairs remain.
							if(canvas_.CheckKeyPulse(0x100000))
							{
								// Two entries left means the current pair is the last one.
								if(ary1_.elementCount <= 2) loopEnd = true;
								else
								{	//３件以上になったらもう一更新
									frame_ = 0;
									value1_ = 0;
									ary1_.RemoveElementAt(0);
									ary1_.RemoveElementAt(0);
								}
							}
						}
					}
				}
				else if(frame_ >= 60 && canvas_.CheckKeyPulse(0x100000))
				{	//敗北の時はステート強制終了
					// Here the head pair is removed after at least 60 frames and a key pulse. An
					// emptied list closes the form; otherwise the next pair restarts at frame 0.
					ary1_.RemoveElementAt(0);
					ary1_.RemoveElementAt(0);
					if(ary1_.elementCount == 0) loopEnd = true;
					else frame_ = 0;
				}
				//終了
				if(loopEnd)
				{
					//食材投資ではサブシーケンスＰＵＳＨ
					if(type_ == TYPE_POWERUP_INGREXEC) Push(new SubForm(TYPE_RECIPE_UPDATE));
					// The recipe-update form is pushed before this form pops.
					return Pop();
				}
			}
			else if(type_ == TYPE_COOK_SETTING)
			{
				// list1_ must hold at least one entry because num is the modulo divisor. Adding
				// num - 1 instead of subtracting 1 keeps the page non-negative: with num 4, page 0
				// moves back to 3.
				int num = list1_.Length;
				//キーチェック
				if(canvas_.CheckKeyRepeat(0x10000)) { page_ = (page_ + num - 1) % num; }
				else if(canvas_.CheckKeyRepeat(0x40000)) { page_ = (page_ + 1) % num; }
				//ボタンチェック
				if(canvas_.CheckKeyPulse(0x100000)) { return Pop(list1_[page_]); }
				// Soft label 2 closes the screen with no result, as in most branches below.
				if(apdat_.IsPushSoftLabel(2)) { return Pop(); }
			}
			else if(type_ == TYPE_LEVELUP_COOKSELECT)
			{
				// The finally block clears dialog_ on both paths. A result of 0 stores the chosen
				// character and pops with 0; any other result just returns to the list.
				if(dialog_ != null)
				{
					try
					{
						if(dialog_.result_ == 0)
						{
							chara_ = apdat_.characters_[list1_[page_]];
							return Pop(0);
						}
					}
					finally{ dialog_ = null; }
				}
				int num = list1_.Length;
				//キーチェック
				if(canvas_.CheckKeyRepeat(0x10000)) { page_ = (page_ + num - 1) % num; }
				else if(canvas_.CheckKeyRepeat(0x40000)) { page_ = (page_ + 1) % num; }
				//ボタンチェック
				if(canvas_.CheckKeyPulse(0x100000))
				{
					// list1_ maps each page to an index into apdat_.characters_.
					data.Character chara = apdat_.characters_[list1_[page_]];
					//チュートリアルメンバーは開発できたらダメ
					if(apdat_.CheckLastTrialMember(chara))
					{
						return Push(LT("<0>さんは\n創作寿司の開発中です", chara.name_));
					}
					//最大レベルだったら開発できません
					if(chara.CheckLevelMax() == false)
					{
						// When the character is already at maximum level, the key press does
						// nothing. Otherwise the cost is checked against save_.ints[45] before
						// asking for confirmation.
						int cost = chara.GetLevelupData();
						if(apdat_.save_.ints[45] < cost)
						{
							return Push("すしコインが不足しています");
						}
						return Push(LT("", cost), BUTTONSTR_HAI_IIE);
					}
				}
				else if(apdat_.IsPushSoftLabel(2)) { return Pop(); }
			}
			else if(type_ == TYPE_CONTEST_INFO)
			{
				if(dialog_ != null)
				{
					// A result other than -1 comes from the contest recipe list pushed below, and
					// recipe_ is the recipe chosen there.
					if(dialog_.result_ != -1)
					{
						//イベント起動＆大会IDスタック＆レシピスタック。
						Recipe recipe = dialog_.recipe_;
						data.ContestData contest = apdat_.contestData_[list1_[page_]];
						// The contest id goes to ints[40], and ints[38] and ints[39] get fixed
						// values. A copy of the chosen recipe is kept in contestRecipe_.
						apdat_.save_.ints[40] = contest.id_;
						apdat_.save_.ints[38] = 1;
						apdat_.save_.ints[39] = 3;
						apdat_.contestRecipe_ = new Recipe(recipe);
						string turn = string.Empty;
						// ints[38] was set to 1 just above, so the middle branch is the one taken
						// here.
						if(apdat_.save_.ints[38] == 0) turn = LT("今月");
						else if(apdat_.save_.ints[38] == 1) turn = LT("来月");
						else turn = LT("<0>ヶ月後", apdat_.save_.ints[38]);
						// The tab separates the two values that the event text substitutes.
						apdat_.ExecEvent(157, contest.name_ + "\t" + turn);
						// list2_ is indexed like contestData_ itself, not through list1_. Every
						// contest with a positive mark loses its new_ flag, and the same clearing
						// runs when leaving with soft label 2.
						for(int idx = 0; idx < list2_.Length; ++idx)
						{
							if(list2_[idx] > 0)
							{
								apdat_.contestData_[idx].new_ = false;
							}
						}
						//呼び出しモードクリア
						apdat_.save_.ints[82] = -1;
						return Pop();
					}
					// A result of -1 just closes the child and resumes browsing.
					dialog_ = null;
				}
				int num = list1_.Length;
				//キーチェック
				if(canvas_.CheckKeyRepeat(0x10000)) { page_ = (page_ + num - 1) % num; }
				else if(canvas_.CheckKeyRepeat(0x40000)) { page_ = (page_ + 1) % num; }
				ScrollControl(2, 1);
				//ボタンチェック
				if(canvas_.CheckKeyPulse(0x100000))
				{
					// An entry is allowed only while ints[40] is -1 and ints[39] is 0. After an
					// entry, ints[39] holds 3, so a second press is ignored.
					if(apdat_.save_.ints[40] == -1 && apdat_.save_.ints[39] == 0)
					{
						data.ContestData contest = apdat_.contestData_[list1_[page_]];
						// Only contests whose state_ is 1 go on to recipe selection.
						if(contest.state_ == 1)
						{
							//大会に出られる職人が出発中の時
							int leaveNum = 0;
							// Counts staff whose state_ is 1; with none, a message is pushed
							// instead of the list.
							for(int idx = 0; idx < apdat_.staves_.elementCount; ++idx)
							{
								data.Character chara = (data.Character)apdat_.staves_.elementData[idx];
								if(chara.state_ == 1) ++leaveNum;
							}
							if(leaveNum == 0) return Push("参加出来る職人がいません");
							// Collects recipes from every group in recipes_. When termType_ is
							// set, a recipe's cookType_ must match it; when it is -1, recipes
							// whose cook-type data passes Check(4) are excluded. When
							// termIngredient_ is set, one of the recipe's contents_ rows must
							// contain it.
							FastVector ary1 = new FastVector();
							for(int idx1 = 0; idx1 < apdat_.recipes_.Length; ++idx1)
							{
								FastVector ary = apdat_.recipes_[idx1];
								for(int idx2 = 0; idx2 < ary.elementCount; ++idx2)
								{
									//レシピ種類とレシピの材料をチェック！
									Recipe recipe = (Recipe)ary.elementData[idx2];
									if(contest.termType_ != -1)
									{
										if(contest.termType_ != recipe.cookType_) continue;
									}
									else
									{
										if(recipe.GetCookTypeData().Check(4) == true) continue;
									}
									if(contest.termIngredient_ != -1)
									{
										bool bIngre = false;
										for(int idx3 = 0; idx3 < recipe.contents_.Length; ++idx3)
										{
											// Search returns -1 when the ingredient is absent from
											// that row.
											int fi0 = main.AppData.Search(recipe.contents_[idx3], contest.termIngredient_);
											if(fi0 != -1) bIngre = true;
										}
										if(bIngre == false) continue;
									}
									ary1.AddElement(recipe);
								}
							}
							//作れるレシピが0件の時
							if(ary1.elementCount == 0)
							{
								// With no eligible recipe, event 156 runs and the method returns
								// true at once, skipping the SetSoftlabel tail.
								apdat_.ExecEvent(156, contest.name_, (int[])null);
								return true;
							}
							// The child receives the filtered list and the contest, and its answer
							// is handled at the top of this branch.
							dialog_ = new SubForm(TYPE_RECIPELIST_CONTEST);
							dialog_.ary1_ = ary1;
							dialog_.contest_ = contest;
							return Push(dialog_);
						}
					}
				}
				else if(apdat_.IsPushSoftLabel(2))
				{
					for(int idx = 0; idx < list2_.Length; ++idx)
					{
						if(list2_[idx] > 0)
						{
							apdat_.contestData_[idx].new_ = false;
						}
					}
					return Pop();
				}
			}
			else if(type_ == TYPE_LEVELUP_INGREXEC)
			{
				// Steps run 0 to 1 after 15 frames, 1 to 2 after 64 frames, then wait for the key.
				++frame2_;
				++frame_;
				//食材投資では音を鳴らす
				if(mode_ == 1)
				{
					// Element idx sounds when frame_ * 2 equals 16 + 32 * idx and it has a gain:
					// idx 0 at frame 8, idx 1 at 24, idx 3 at 56. frame_ stops at 65 in step 1, so
					// only indices 0 to 3 can sound.
					for(int idx = 0; idx < ingredient_.elements_.Length; ++idx)
					{
						if(10 + 32 * idx + 6 == frame_ * 2 && list1_[idx] > 0)
						{
							apdat_.PlaySe(12);
						}
					}
				}
				if(mode_ == 0 && frame_ > 15) { mode_ = 1; frame_ = 0; }
				if(mode_ == 1 && frame_ > 64) { mode_ = 2; frame_ = 0; }
				if(mode_ == 2 && canvas_.CheckKeyPulse(0x100000))
				{
					// list1_ holds the gain for each element, so it must be at least as long as
					// elements_.
					for(int idx = 0; idx < ingredient_.elements_.Length; ++idx)
					{
						ingredient_.elements_[idx] += list1_[idx];
					}
					ingredient_.level_ += 1;
					SubForm activeSeq = new SubForm(TYPE_RECIPE_UPDATE);
					Push(activeSeq);
					return Pop();
				}
			}
			else if(type_ == TYPE_LEVELUP_COOKEXEC)
			{
				++frame_;
				if(mode_ == 0)
				{
					// Steps 0 and 1 each last 20 frames before the count-up in step 2.
					if(frame_ > 20) { mode_ = 1; frame_ = 0; }
				}
				else if(mode_ == 1)
				{
					if(frame_ > 20) { mode_ = 2; frame_ = 0; }
				}
				else if(mode_ == 2)
				{
					// Every non-zero marker cycles 1, 2, 3 and then 0, so a highlight shows for
					// three frames.
					for(int idx = 0; idx < list3_.Length; ++idx)
					{
						if(list3_[idx] != 0) list3_[idx] = (list3_[idx] + 1) % 4;
					}
					// frame_ starts at 1 in step 2, so this runs on frames 1, 4, 5, 8, 9 and so
					// on, two out of every four frames.
					if((frame_/2) % 2 == 0)
					{
						bool loopEnd = false;
						// Only indices below status_.Length are counted up. When all of list2_
						// matches list1_, step 3 begins with a sound.
						for(int idx = 0; idx < chara_.status_.Length; ++idx)
						{
							if(list1_[idx] != list2_[idx]) loopEnd = true;
						}
						if(loopEnd == false)
						{
							mode_ = 3;
							frame_ = 0;
							apdat_.PlaySe(12);
						}
						else
						{
							// Draws random indices until one is still behind. One must exist,
							// because loopEnd was true.
							for(;;)
							{
								int idx = AppData.Random(chara_.status_.Length);
								if(list1_[idx] != list2_[idx])
								{
									++list2_[idx];
									list3_[idx] = 1;
									int rnd = AppData.Random(60) - 30;
									// Each increment adds an {offset, 0} pair to ary1_, with the
									// offset from Random(60) minus 30.
									ary1_.AddElement(new int[]{rnd, 0});
									break;
								}
							}
						}
					}
				}
				else if(mode_ == 3 && frame_ > 10) { mode_ = 4; frame_ = 0; }
				// On the key press, the level rises, each status gains its list1_ value, and the
				// last list1_ entry is added to money_.
				if(mode_ == 4 && canvas_.CheckKeyPulse(0x100000))
				{
					chara_.level_ += 1;
					for(int idx = 0; idx < chara_.status_.Length; ++idx)
					{
						chara_.status_[idx] = chara_.status_[idx] + list1_[idx];
					}
					chara_.money_ = chara_.money_ + list1_[list1_.Length - 1];
					return Pop();
				}
			}
			else if(type_ == TYPE_ENDORSE)
			{
				// list1_ maps each row to a slot in endorse_, and -1 means the row has no slot.
				if(dialog_ != null)
				{
					int idx = list1_[select_];
					// When the chosen recipe already sits in another slot, that slot takes this
					// slot's old recipe, a swap that keeps one recipe out of two slots. A null
					// recipe simply empties the slot.
					if(dialog_.result_ != -1 && apdat_.endorse_[idx] != dialog_.recipe_)
					{
						if(dialog_.recipe_ != null)
						{
							for(int idx2 = 0; idx2 < apdat_.endorse_.Length; ++idx2)
							{
								if(idx != idx2 && apdat_.endorse_[idx2] == dialog_.recipe_)
								{
									apdat_.endorse_[idx2] = apdat_.endorse_[idx];
									break;
								}
							}
						}
						apdat_.endorse_[idx] = dialog_.recipe_;
					}
					dialog_ = null;
				}
				
				// select_ wraps over endorse_.Length but indexes list1_, so list1_ needs at least
				// that many entries.
				int num = apdat_.endorse_.Length;
				//キーチェック
				if(canvas_.CheckKeyRepeat(0x10000)) { select_ = (select_ + num - 1) % num; }
				else if(canvas_.CheckKeyRepeat(0x40000)) { select_ = (select_ + 1) % num; }
				//ボタンチェック
				if(canvas_.CheckKeyPulse(0x100000))
				{
					Recipe recipe = null;
					if(list1_[select_] != -1) recipe = apdat_.endorse_[list1_[select_]];
					FastVector recipes = new FastVector();
					if(recipe != null)
					{
						// A leading null entry is the option to empty the slot, and it is offered
						// only when the slot already holds a recipe.
						recipes.AddElement(null);
					}
					bool douDou = apdat_.recipes_[0].elementCount > 0 && apdat_.recipes_[1].elementCount > 0;
					douDou = false;
					for(int idx = 0; idx < apdat_.recipes_.Length; ++idx)
					{
						FastVector ary = apdat_.recipes_[idx];
						java.lang.JInteger ji = new java.lang.JInteger(idx);
						if(douDou)
						{
							recipes.AddElement(new object[]{ji});
						}
						for(int jdx = 0; jdx < ary.elementCount; ++jdx)
						{
							Recipe recipe2 = (Recipe)ary.elementData[jdx];
							// Each recipe entry is {group index, recipe}; the later code skips
							// null and one-element entries.
							recipes.AddElement(new object[]{ji, recipe2});
						}
					}
					int selectPosi = 0;
					// selectList marks every recipe already endorsed in any slot, and selectPosi
					// lands on the row of this slot's current recipe.
					bool[] selectList = new bool[recipes.elementCount];
					for(int idx = 0; idx < selectList.Length; ++idx)
					{
						object[] price = (object[])recipes.elementData[idx];
						if(price == null || price.Length == 1) continue;
						Recipe recipe2 = (Recipe)price[1];
						for(int jdx = 0; jdx < apdat_.endorse_.Length; ++jdx)
						{
							if(apdat_.endorse_[jdx] != recipe2) continue;
							selectList[idx] = true;
							if(recipe == recipe2)
							{
								selectPosi = idx;
							}
						}
					}
					// With no current recipe, row 0 is a recipe, so the cursor moves to the first
					// recipe not yet endorsed. If every recipe is endorsed, it ends on the last
					// recipe row.
					if(selectPosi == 0 && recipes.elementCount > 0 && recipes.elementData[0] != null)
					{
						for(int idx = 0; idx < recipes.elementCount; ++idx)
						{
							object[] price = (object[])recipes.elementData[idx];
							if(price.Length > 1)
							{
								selectPosi = idx;
								if(selectList[idx] == false) break;
							}
						}
					}
					dialog_ = new SubForm(TYPE_ENDORSE_LIST);
					dialog_.ary1_ = recipes;
					dialog_.selectList_ = selectList;
					dialog_.select_ = selectPosi;
					return Push(dialog_);
				}
				else if(apdat_.IsPushSoftLabel(2))
				{
					// On leaving, event 237 runs once, and only if at least one slot is filled.
					if(apdat_.CheckAlreadyEvent(237) == false)
					{
						int count = 0;
						for(int idx = 0; idx < apdat_.endorse_.Length; ++idx)
						{
							if(apdat_.endorse_[idx] != null) ++count;
						}
						if(count > 0) apdat_.ExecEvent(237);
					}
					return Pop();
				}
				else if(apdat_.IsPushSoftLabel(6))
				{
					// Soft label 6 empties the selected slot directly, with no dialog.
					if(list1_[select_] != -1) apdat_.endorse_[list1_[select_]] = null;
				}
			}
			else if(type_ == TYPE_ENDORSE_LIST)
			{
				ScrollControlTable(ary1_.elementCount, 7);
				if(canvas_.CheckKeyPulse(0x100000))
				{
					if(select_ < ary1_.elementCount)
					{
						// A null row returns a null recipe_ to empty the slot, and a two-element
						// row returns its recipe. Both pop with 1, while one-element rows ignore
						// the key.
						object[] price = (object[])ary1_.elementData[select_];
						if(price == null) { recipe_ = null; return Pop(1); }
						if(price.Length == 2) { recipe_ = (Recipe)price[1]; return Pop(1); }
					}
				}
				else
				{
					if(apdat_.IsPushSoftLabel(2)) { return Pop(); }
					// Soft label 11 cycles value1_ through the tab count.
					if(apdat_.IsPushSoftLabel(11)) { value1_ = (value1_ + 1) % tabs_.Length; }
				}
			}
			else if(type_ == TYPE_RECIPE_LIST)
			{
				if(dialog_ != null)
				{
					if(dialog_.type_ == TYPE_COOKTYPE_SELECT)
					{
						// When the cook-type chain returns a result, this list closes as well.
						if(dialog_.result_ != -1) return Pop();
					}
					else if(dialog_.type_ == 24)
					{
						//デビュー情報の変更があるかもしんないので直す
						for(int idx = ary1_.elementCount - 1; idx >= 0; --idx)
						{
							object[] price = (object[])ary1_.elementData[idx];
							if(price != null && price.Length == 2)
							{
								Recipe recipe = apdat_.SearchRecipeInstance(((Recipe)price[1]).id_);
								if(recipe == null) ary1_.RemoveElementAt(idx);
								else price[1] = recipe;
							}
						}
						// dialog_.page_ indexes the child's own recipe-only list. The equality
						// test below compares references, so it matches only when the search
						// returned the same object the child held.
						Recipe selectedRecipe = (Recipe)dialog_.ary1_.elementData[dialog_.page_];
						for(int idx = 0; idx < ary1_.elementCount; ++idx)
						{
							object[] price = (object[])ary1_.elementData[idx];
							if(price != null && price.Length == 2 && selectedRecipe == price[1])
							{
								select_ = idx;
								ScrollUpdateTable(ary1_.elementCount, 7);
								break;
							}
						}
					}
					dialog_ = null;
				}
				ScrollControlTable(ary1_.elementCount, 7);
				if (canvas_.CheckKeyPulse(0x100000))
				{
					if(select_ < ary1_.elementCount)
					{
						int idx = select_;
						object[] price = (object[])ary1_.elementData[idx];
						if(price == null)
						{
							// A null row opens the trial start and returns true, skipping
							// SetSoftlabel.
							dialog_ = OpenTrialStart();
							return true;
						}
						// A one-element row moves the local index down by up to two rows, stopping
						// at the list end, to reach a recipe; select_ itself stays put.
						for(int jdx = 0; jdx < 2; ++jdx)
						{
							if(price.Length == 1 && idx + 1 < ary1_.elementCount)
							{
								++idx;
								price = (object[])ary1_.elementData[idx];
							}
						}
						if(price.Length == 2)
						{
							// The child gets every recipe in list order, and page_ is the chosen
							// one's place among recipes only. For rows [null, header, r1, r2] with
							// r2 chosen, the list is [r1, r2] and page_ is 1.
							dialog_ = new SubForm(24);
							dialog_.ary1_ = new FastVector();
							for(int idx2 = 0; idx2 < ary1_.elementCount; ++idx2)
							{
								object[] price2 = (object[])ary1_.elementData[idx2];
								if(price2 == null) continue;
								if(price2.Length == 2) dialog_.ary1_.AddElement((Recipe)price2[1]);
								if(price2 == price) dialog_.page_ = dialog_.ary1_.elementCount - 1;
							}
							return Push(dialog_);
						}
					}
				}
				else
				{
					if(apdat_.IsPushSoftLabel(2)) { return Pop(); }
					if(apdat_.IsPushSoftLabel(11)) { value1_ = (value1_ + 1) % tabs_.Length; }
				}
			}
			else if(type_ == TYPE_RECIPELIST_CONTEST)
			{
				if(dialog_ != null)
				{
					// The cursor follows the child's page_, which is valid here because the child
					// shares this ary1_ rather than a copy.
					select_ = dialog_.page_;
					ScrollUpdateTable(ary1_.elementCount, 7);
					if(dialog_.result_ != -1)
					{
						// The result and recipe pass up to the contest screen, which reads
						// dialog_.recipe_.
						recipe_ = dialog_.recipe_;
						return Pop(dialog_.result_);
					}
					dialog_ = null;
				}
				ScrollControlTable(ary1_.elementCount, 7);
				if (canvas_.CheckKeyPulse(0x100000))
				{
					if(select_ < ary1_.elementCount)
					{
						dialog_ = new SubForm(26);
						dialog_.contest_ = contest_;
						dialog_.ary1_ = ary1_;
						dialog_.page_ = select_;
						return Push(dialog_);
					}
				}
				else
				{
					if(apdat_.IsPushSoftLabel(2)) { return Pop(); }
					if(apdat_.IsPushSoftLabel(11)) { value1_ = (value1_ + 1) % tabs_.Length; }
				}
			}
			else if(type_ == TYPE_RANKING)
			{
				if(mode_ == 0)
				{
					// In step 0, qlist1_[idx] holds {shown, target} and list1_[idx] is that
					// section's tick counter.
					for(int idx = 0; idx < 4; ++idx)
					{
						++list1_[idx];
						if(list1_[idx] >= 2)
						{
							// From tick 2 on, the shown value moves a third of the gap, at least
							// 1. With 0 against 100, it goes to 33, then 55, and ends in steps of
							// 1.
							int df = qlist1_[idx][1] - qlist1_[idx][0];
							int di = java.lang.JMath.Abs(df);
							int dd = AppData.ClampMin(di / 3, 1);
							if(df > 0) qlist1_[idx][0] += dd;
							else if(df < 0) qlist1_[idx][0] -= dd;
						}
						if(qlist1_[idx][1] == qlist1_[idx][0] && list1_[idx] >= 10)
						{
							// A counter below -100 holds its section back. Setting it to -20 lets
							// that section start moving about 22 frames later, once its counter
							// climbs to 2.
							if(idx + 1 < list1_.Length && list1_[idx + 1] < -100)
							{	//回転寿司の秘奥が開放されていない時はスルー。
								list1_[idx + 1] = -20;
							}
							else if(idx == list1_.Length - 1 && value1_ == 0)
							{	//ランキング英断確定！
								value1_ = 1;
								apdat_.resCom_.seb[27].SetCurFrame(15);
							}
						}
					}
					if(canvas_.CheckKeyPulse(0x100000))
					{
						if(value1_ == 0)
						{
							// The first key press snaps every section to its target and lifts
							// negative counters to 0, so the remaining sections can finish.
							for(int idx = 0; idx < 4; ++idx)
							{
								qlist1_[idx][0] = qlist1_[idx][1];
								if(list1_[idx] < 0) list1_[idx] = 0;
							}
						}
						else
						{
							mode_ = 1;
							// value1_ set to -10 gives a ten-frame pause before the count-up.
							value1_ = -10;
							frame_ = 0;
							// list1_ is reused as {displayed total, total, rank}. The rank is the
							// first index whose [1] threshold is at least the total, and 0 when
							// none is. With thresholds 100 and 300, a total of 250 gives rank 1.
							list1_ = new int[3];
							list1_[0] = 0;
							list1_[1] = 0;
							for(int idx = 0; idx < qlist1_.Length; ++idx)
							{
								list1_[1] += qlist1_[idx][1];
							}
							list1_[2] = 0;
							for(int idx = 0; idx < AppData.RANKING_RANK_PARAM.Length; ++idx)
							{
								if(list1_[1] <= AppData.RANKING_RANK_PARAM[idx][1])
								{
									list1_[2] = idx;
									break;
								}
							}
						}
					}
				}
				else if(mode_ == 1)
				{
					//クラシックなランキング
					if(value1_ < 0)
					{
						++value1_;
						if(value1_ == 0)
						{
							frame_ = 0;
							frame2_ = 0;
						}
					}
					else if(value1_ == 0)
					{
						// Larger totals count up longer: under 100 takes 5 frames, under 500 takes
						// 20, under 1000 takes 40, and otherwise 60.
						int end = 60;
						if(list1_[1] < 100) end = 5;
						else if(list1_[1] < 500) end = 20;
						else if(list1_[1] < 1000) end = 40;
						list1_[0] = Graph.Easing(0, list1_[1], end, frame_, 60);
						if(frame_ >= end || (list1_[0] == list1_[1]))
						{
							++frame2_;
							// After the count ends, frame2_ must exceed 3, which adds four more
							// frames before the total is fixed.
							if(frame2_ > 3)
							{
								list1_[0] = list1_[1];
								value1_ = 1;
								frame_ = 0;
								frame2_ = 0;
							}
						}
						else { ++frame_; }
					}
					else if(value1_ == 1)
					{
						++frame_;
						if(frame_ > 10) { value1_ = 2; }
					}
					else if(value1_ == 2)
					{
						++frame_;
						//寿司パワーの集計が終わったら
						if(canvas_.CheckKeyPulse(0x100000))
						{
							frame_ = 0;
							mode_ = 2;
							select_ = 4;
							//「おつかれさま」はここで起動なんだけど、スキップすることも考えられるのでいるか
							if(apdat_.CheckAlreadyEvent(240) == false)
							{	//おつかれさまイベント
								apdat_.ExecEvent(240);
							}
						}
					}
					// value1_ never reaches 10, so any key press in step 1 fixes the total and
					// jumps to value1_ 2.
					if(value1_ < 10 && canvas_.CheckKeyPulse(0x100000))
					{
						list1_[0] = list1_[1];
						value1_ = 2;
					}
				}
				else if(mode_ == 2)
				{
					//ボタンチェック
					int num = 5;
					// Five options wrap around; select_ was set to 4 on entry.
					if(canvas_.CheckKeyPulse(0x20000)) { select_ = (select_ + num - 1) % num; }
					if(canvas_.CheckKeyPulse(0x80000)) { select_ = (select_ + 1) % num; }
					if(canvas_.CheckKeyPulse(0x100000))
					{
						if(select_ == 0)
						{
							apdat_.ExecEvent(206);
						}
						else if(select_ == 1)
						{
							apdat_.ExecEvent(207);
						}
						else if(select_ == 2)
						{
							apdat_.ExecEvent(208);
						}
						else if(select_ == 3)
						{
							apdat_.ExecEvent(209);
						}
						else
						{
							++apdat_.rankingPublishCount_;
							apdat_.latestScore_ = list1_[1];
							apdat_.greatestScore_ = AppData.Max(apdat_.greatestScore_, apdat_.latestScore_);
							apdat_.latestRank_ = list1_[2];
							// preRank is read before greatestRank_ is updated, so the star
							// comparison below is against the previous best rank, not the last
							// result.
							int preRank = apdat_.greatestRank_;
							apdat_.greatestRank_ = AppData.Max(apdat_.greatestRank_, apdat_.latestRank_);
							for(int idx = 0; idx < 4; ++idx)
							{
								apdat_.latestSectionScore_[idx] = qlist1_[idx][1];
								apdat_.greatestSectionScore_[idx] = AppData.Max(apdat_.greatestSectionScore_[idx], apdat_.latestSectionScore_[idx]);
							}
							int prize = AppData.RANKING_RANK_PRIZE[apdat_.latestRank_];
							apdat_.ExecEvent(173, YEN(prize), new int[]{prize});
							//ランキングのボーナスを受け取る
							data.RankingData rankingData = apdat_.rankingData_[0];
							int newRank = list1_[2];
							if(preRank < newRank)
							{	//星が上がった場合
								// The star level is RANKING_RANK_PARAM[rank][0] / 2.
								int preLevel = AppData.RANKING_RANK_PARAM[preRank][0] / 2;
								int newLevel = AppData.RANKING_RANK_PARAM[newRank][0] / 2;
								bool bFukushou = false;
								// bFukushou becomes true when any rank from preRank to newRank
								// inclusive has a bonus.
								for(int rank = preRank; rank <= newRank; ++rank)
								{
									if(rankingData.bonus_[rank].Length > 0)
									{
										bFukushou = true;
										break;
									}
								}
								if(newRank == AppData.RANKING_RANK_PARAM.Length - 1)
								{	//五つ星最終到達
									apdat_.ExecuteScript(rankingData.finalScript_, true, rankingData.name_, (int[])null, 0);
								}
								else if(preLevel < newLevel)
								{	//星が上昇したなら
									int level = AppData.RANKING_RANK_PARAM[newRank][0] / 2;
									string levelName = string.Empty;
									if(level == 1) levelName = LT("一つ星");
									else if(level == 2) levelName = LT("二つ星");
									else if(level == 3) levelName = LT("三つ星");
									else if(level == 4) levelName = LT("四つ星");
									else if(level == 5) levelName = LT("五つ星");
									apdat_.ExecEvent(174, levelName, (int[])null);
									if(bFukushou) apdat_.ExecEvent(175, levelName, (int[])null);
									apdat_.save_.ints[43]++;
								}
								// Bonuses are queued for every rank from preRank to newRank
								// inclusive. From rank 2 to 4, ranks 2, 3 and 4 are paid, each
								// pair giving an item id and a count.
								for(int rank = preRank; rank <= newRank; ++rank)
								{
									for(int idx = 0; idx < rankingData.bonus_[rank].Length; ++idx)
									{
										int[] bonus = rankingData.bonus_[rank][idx];
										apdat_.AddPopupScriptBuffer(new int[]{9, bonus[0], bonus[1]}, 0, LT("副賞『<co=000080><0></co>』<1>個獲得",
											apdat_.itemData_[bonus[0]].name_ + "\t" + bonus[1]));
									}
								}
							}
							//ここで1回目と2回目、最終到達を見る。基本はイベント、頭備え付けスクリプトの起動。
							if(!apdat_.CheckAlreadyEvent(191) && !apdat_.CheckAlreadyEvent(192))
							{	//1回目
								// Without event 191 or 192 already seen, event 191 runs for zero
								// stars and 192 otherwise.
								int latsRank = AppData.RANKING_RANK_PARAM[newRank][0] / 2;
								if(latsRank == 0)
								{	//0 = まだ星がない時
									apdat_.ExecEvent(191);
								}
								else
								{	//星がある
									apdat_.ExecEvent(192);
								}
							}
							else
							{
								//2回目以降
								int latsRank = AppData.RANKING_RANK_PARAM[newRank][0] / 2;
								//星が1個以上でかつ新ランクがまだ２回目以上だった時
								if(latsRank > 0 && apdat_.CheckAlreadyEvent(220 + (latsRank - 1)) == false)
								{
									// At three stars, this checks event 222 and runs 217. The
									// check comes before the loop below raises the 220-series
									// events.
									apdat_.ExecEvent(215 + (latsRank - 1));
								}
							}
							int currRank = AppData.RANKING_RANK_PARAM[newRank][0] / 2;
							// Raises events 220 up to 219 plus the star count for every star
							// reached, skipping any already seen.
							for(int rank = 1; rank <= currRank; ++rank)
							{
								if(apdat_.CheckAlreadyEvent(220 + (rank - 1)) == false)
								{	//２回目以降フラグはしっかり建てる
									apdat_.ExecEvent(220 + (rank - 1));
								}
							}
							return Pop();
						}
					}
				}
			}
			else if(type_ == TYPE_COOKTYPE_SELECT)
			{
				if(dialog_ != null)
				{
					// A child result other than -1 is passed straight up to the recipe list.
					if(dialog_.result_ != -1) return Pop(dialog_.result_);
					dialog_ = null;
				}
				int num = qlist1_.Length;
				//キーチェック
				if(canvas_.CheckKeyRepeat(0x10000)) { page_ = (page_ + num - 1) % num; }
				else if(canvas_.CheckKeyRepeat(0x40000)) { page_ = (page_ + 1) % num; }
				//ボタンチェック
				if(canvas_.CheckKeyPulse(0x100000))
				{
					// Column 0 of each qlist1_ row is an index into cookTypeData_.
					data.CookTypeData cookType = apdat_.cookTypeData_[qlist1_[page_][0]];
					dialog_ = new SubForm(TYPE_ORG_BASELIST);
					dialog_.cookType_ = cookType;
					return Push(dialog_);
				}
				else if(apdat_.IsPushSoftLabel(2)) { return Pop(); }
			}
			else if(type_ == TYPE_JUDGMENT)
			{
				++frame_;
				if(inputMode_)
				{
					int partyIA = 0;
					if(canvas_.CheckKeyRepeat(0x40000)) { partyIA = 1; }
					else if(canvas_.CheckKeyRepeat(0x10000)) { partyIA = -1; }
					//ダッシュ操作
					if(partyIA == 0) { pressFrame_ = 0; }
					else { pressFrame_++; if(pressFrame_ > 60) { partyIA *= 5; } else if(pressFrame_ > 10) { partyIA *= 2; } }
					// The clamp bounds value3_ by ints[45], so the deduction on confirm cannot
					// exceed it.
					if(partyIA != 0) value3_ = AppData.Clamp(value3_ + partyIA, 0, apdat_.save_.ints[45]);
					if(canvas_.CheckKeyPulse(0x100000))
					{
						inputMode_ = false;
						frame_ = 0;
						//反映
						int[][] result = GetJudgment(apdat_.trialRecipe_, value3_);
						// The judgment result is computed once here, and only its total score is
						// stored on the trial recipe.
						apdat_.trialRecipe_.judgeScore_ = result[JUDGEFF_SCORE][JUDGEFFP_TOTAL];
						apdat_.save_.ints[45] -= value3_;
					}
				}
				else if(mode_ == 3)
				{
					if (canvas_.CheckKeyPulse(0x100000))
					{
						// Only the first pass through this step sets ints[9] and runs event 228
						// for a total of 40 or more, or 229 otherwise.
						if(apdat_.CheckAlreadyEvent(229) == false && apdat_.CheckAlreadyEvent(228) == false)
						{
							int total = qlist1_[JUDGEFF_SCORE][JUDGEFFP_TOTAL];
							apdat_.save_.ints[9] = list1_[0];
							if(total >= 40)
							{
								apdat_.ExecEvent(228, ingredient_.name_, (int[])null);
							}
							else
							{
								apdat_.ExecEvent(229, ingredient_.name_, (int[])null);
							}
						}
						return Pop();
					}
				}
			}
			else if(type_ == TYPE_TRIAL_ADDITION)
			{
				Recipe recipe = apdat_.trialRecipe_;
				if(dialog_ != null)
				{
					// A type 1 dialog returning 0 applies the edits. A zero total cost closes the
					// screen with no change.
					if(dialog_.type_ == 1 && dialog_.result_ == 0)
					{
						int pos = apdat_.GetCookPower(apdat_.trialStaves_);
						int tsum = recipe.cookDifficulty_;
						int vsum = 0;
						for(int idx = 0; idx < list1_.Length; ++idx)
						{
							// Each list1_ entry encodes a slot as row * 100 + column in qlist1_,
							// so 203 means row 2, column 3. A value of -1 in qlist1_ means the
							// slot is empty.
							int x = list1_[idx] / 100;
							int y = list1_[idx] % 100;
							if(qlist1_[x][y] != -1)
							{
								data.IngredientData ingre = apdat_.ingredientData_[qlist1_[x][y]];
								tsum += ingre.cookDifficulty_;
								vsum += ingre.GetDevelopCost();
							}
						}
						if(vsum == 0) return Pop();
						apdat_.SubMoney(vsum, 5);
						apdat_.save_.ints[9] = apdat_.GetTrialTalker();
						apdat_.ExecEvent(179, (string)null);
						// Every filled slot except [0][0] is written into the recipe with rank 2.
						// The main ingredient gets ratio 30 and the others 50, and its coordinates
						// go to trialIngredients_.
						for(int idx = 0; idx < qlist1_.Length; ++idx)
						{
							for(int jdx = 0; jdx < qlist1_[idx].Length; ++jdx)
							{
								if(idx == 0 && jdx == 0 || qlist1_[idx][jdx] == -1) continue;
								data.IngredientData ingre = apdat_.ingredientData_[qlist1_[idx][jdx]];
								recipe.contents_[idx][jdx] = ingre.id_;
								recipe.contentsRank_[idx][jdx] = 2;
								if(recipe.GetMainIngredient() == ingre.id_)
								{
									recipe.contentsRatio_[idx][jdx] = 30;
								}
								else
								{
									recipe.contentsRatio_[idx][jdx] = 50;
								}
								apdat_.trialIngredients_.AddElement(new int[]{idx, jdx});
							}
						}
						apdat_.NextTrialRecipeProgress();
						// tsum was summed from the edited slots before the contents changed, and
						// it becomes the new difficulty after the progress step.
						recipe.cookDifficulty_ = tsum;
						return Pop();
					}
					//コンテンツ編集ダイアログ
					else if(dialog_.type_ == TYPE_RECIPE_EDITOR_INGREDIENT && dialog_.result_ != -1)
					{
						int idx = dialog_.result_;
						// -99 from the editor means the slot is emptied.
						if(idx == -99) idx = -1;
						int x = list1_[select_] / 100;
						int y = list1_[select_] % 100;
						qlist1_[x][y] = idx;
					}
					dialog_ = null;
				}
				// One extra cursor position past the slots serves as the confirm row.
				int num = list1_.Length + 1;
				//キーチェック
				if(canvas_.CheckKeyRepeat(0x20000)) { select_ = (select_ + num - 1) % num; }
				else if(canvas_.CheckKeyRepeat(0x80000)) { select_ = (select_ + 1) % num; }
				//ボタンチェック
				if(select_ < list1_.Length && canvas_.CheckKeyPulse(0x100000))
				{
					int x = list1_[select_] / 100;
					int y = list1_[select_] % 100;
					int ingreId = qlist1_[x][y];
					dialog_ = new SubForm(TYPE_RECIPE_EDITOR_INGREDIENT);
					dialog_.recipe_ = recipe;
					dialog_.qlist1_ = AppData.ArrayCopy(qlist1_);
					dialog_.qselect_ = new int[]{x, y};
					dialog_.cookType_ = apdat_.cookTypeData_[recipe.cookType_];
					FastVector ary = new FastVector();
					// The -1 choice to empty the slot heads the list only when the slot is filled.
					// It is followed by ingredients with state_ 1, the slot's row as type_, and
					// usable for this cook type.
					if(ingreId != -1)
					{
						ary.AddElement(new java.lang.JInteger(-1));
					}
					for(int idx = 0; idx < apdat_.ingredientData_.Length; ++idx)
					{
						data.IngredientData ingre = apdat_.ingredientData_[idx];
						if(ingre.state_ == 1 && ingre.type_ == x && ingre.CheckUse(recipe.cookType_))
						{
							ary.AddElement(new java.lang.JInteger(idx));
						}
					}
					dialog_.list1_ = apdat_.IntegerFastVectorToIntAry(ary);
					dialog_.select_ = AppData.Search(dialog_.list1_, ingreId, 0);
					dialog_.value1_ = ingreId;
					int pos = apdat_.GetCookPower(apdat_.trialStaves_);
					int tsum = recipe.cookDifficulty_;
					int vsum = 0;
					for(int idx = 0; idx < list1_.Length; ++idx)
					{
						if(select_ == idx) continue;
						x = list1_[idx] / 100;
						y = list1_[idx] % 100;
						if(qlist1_[x][y] != -1)
						{
							data.IngredientData ingre = apdat_.ingredientData_[qlist1_[x][y]];
							tsum += ingre.cookDifficulty_;
							vsum += ingre.GetDevelopCost();
						}
					}
					// The editor receives {difficulty, cook power, cost}, with totals that leave
					// out the slot being edited.
					dialog_.list2_ = new int[]{tsum, pos, vsum};
					return Push(dialog_);
				}
				else if((select_ == list1_.Length && canvas_.CheckKeyPulse(0x100000)) || apdat_.IsPushSoftLabel(10))
				{
					int pos = apdat_.GetCookPower(apdat_.trialStaves_);
					int tsum = recipe.cookDifficulty_;
					int vsum = 0;
					for(int idx = 0; idx < list1_.Length; ++idx)
					{
						int x = list1_[idx] / 100;
						int y = list1_[idx] % 100;
						if(qlist1_[x][y] != -1)
						{
							data.IngredientData ingre = apdat_.ingredientData_[qlist1_[x][y]];
							tsum += ingre.cookDifficulty_;
							vsum += ingre.GetDevelopCost();
						}
					}
					// Difficulty above cook power blocks confirmation only when something costs
					// money; otherwise the money check follows.
					if(vsum > 0 && tsum > pos)
					{	//難しすぎ
						apdat_.ExecEvent(254);
						return true;
					}
					else if(apdat_.CheckMoney(vsum) == false)
					{	//費用不足
						return Push("費用が不足しています");
					}
					else
					{	//費用は足りている
						return Push("これで宜しいですか？", BUTTONSTR_HAI_IIE);
					}
				}
				else if(apdat_.IsPushSoftLabel(6) && select_ < list1_.Length)
				{
					int x = list1_[select_] / 100;
					int y = list1_[select_] % 100;
					qlist1_[x][y] = -1;
				}
			}
			else { return _update4(); }
			// Shared tail for branches that keep the current screen open.
			SetSoftlabel();
			return true;
		}
	}
}
