using data;
using game;
using main;

namespace form {
	public partial class SubForm : MyFormBase {

		// 4段目: 提案書, 品質ﾗﾝｷﾝｸﾞ, 維持費, 客層の一覧, 料理の更新, 試食会, 説明, 開発テスト
		internal bool _update4() {
			if (type_ == TYPE_CONSULTING) {
				int[] plans = qlist1_[page_];
				if (dialog_ != null) {
					// 修業に出す職人が決まった
					if (dialog_.type_ == TYPE_LEVELUP_COOKSELECT && dialog_.result_ == 0 && plans[select_] != -1) {
						Character chara = dialog_.chara_;
						chara.ChangeState(2);
						apdat_.StartPlan(apdat_.planData_[plans[select_]], chara.GetLevelupData(), chara.name_, null);
					}
					dialog_ = null;
				}
				int opage = page_;
				if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
					page_ = (page_ - 1 + qlist1_.Length) % qlist1_.Length;
				} else if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
					page_ = (page_ + 1) % qlist1_.Length;
				}
				if (opage != page_) {
					select_ = 0;
					scrollValue_ = 0;
					plans = qlist1_[page_];
				}
				ScrollControl(plans.Length, 4);
				if (canvas_.CheckKeyPulse(KEY_OK)) {
					if (select_ < plans.Length && plans[select_] != -1) {
						PlanData plan = apdat_.planData_[plans[select_]];
						int count = 0;
						for (int i = 0; i < apdat_.planData_.Length; i++) {
							if (apdat_.planData_[i] != null && (apdat_.planData_[i].state_ == 2 || apdat_.planData_[i].state_ == 5)) {
								count++;
							}
						}
						// 実行中のものと実行可能数を超えるものは何もしない
						if (plan.state_ == 1 && count < apdat_.save_.ints[72]) {
							if (plan.type_ == 1) {
								if (apdat_.staves_.elementCount == 0) {
									return Push("職人を雇っていません");
								}
								dialog_ = new SubForm(TYPE_LEVELUP_COOKSELECT);
								return Push(dialog_);
							}
							int cost = plan.GetCost();
							if (plan.GetCostType() == 1) {
								if (!apdat_.CheckMoney(cost)) {
									return Push("お金が足りません");
								}
							} else if (apdat_.save_.ints[45] < cost) {
								return Push("すしコインが不足しています");
							}
							apdat_.StartPlan(plan, cost, plan.name_, null);
						}
					}
				} else if (apdat_.IsPushSoftLabel(2)) {
					for (int i = 0; i < list2_.Length; i++) {
						if (list2_[i] > 0) {
							apdat_.planData_[i].new_ = false;
						}
					}
					return Pop();
				}
			} else if (type_ == TYPE_FACILITY_TOP10) {
				if (ary1_.elementCount > 0) {
					ScrollControl(ary1_.elementCount, 7);
				}
				if (canvas_.CheckKeyPulse(KEY_OK)) {
					if (select_ < ary1_.elementCount) {
						// その施設へ移動
						apdat_.frmGame_.StartCatch(((Building)ary1_.elementData[select_]).mapchip_);
						return formMan_.ChangeCurrentForm(apdat_.frmGame_);
					}
				} else if (apdat_.IsPushSoftLabel(2)) {
					return Pop();
				}
			} else if (type_ == TYPE_UPKEEP) {
				if (canvas_.CheckKeyRepeat(KEY_UP)) {
					scrollValue_ = AppData.Clamp(scrollValue_ - 1, 0, ary1_.elementCount - 7);
				} else if (canvas_.CheckKeyRepeat(KEY_DOWN)) {
					scrollValue_ = AppData.Clamp(scrollValue_ + 1, 0, ary1_.elementCount - 7);
				}
				if (canvas_.CheckKeyPulse(KEY_OK) || apdat_.IsPushSoftLabel(2)) {
					return Pop();
				}
			} else if (type_ == TYPE_CUSTOMER_LIST) {
				int num = list1_.Length;
				if (num > 0) {
					// 4行が1画面
					if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
						page_ = (page_ - 1 + pagesNum_) % pagesNum_;
						select_ = AppData.ClampMax(page_ * 4 + select_ % 4, num - 1);
					} else if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
						page_ = (page_ + 1) % pagesNum_;
						select_ = AppData.ClampMax(page_ * 4 + select_ % 4, num - 1);
					} else if (canvas_.CheckKeyRepeat(KEY_UP)) {
						select_ = (select_ - 1 + num) % num;
						page_ = select_ / 4;
					} else if (canvas_.CheckKeyRepeat(KEY_DOWN)) {
						select_ = (select_ + 1) % num;
						page_ = select_ / 4;
					}
				}
				if (apdat_.IsPushSoftLabel(2)) {
					return Pop();
				}
			} else if (type_ == TYPE_RECIPE_UPDATE) {
				++frame_;
				// 数値の入れ替え演出が終わったら「了解」
				if (mode_ == 0 && frame_ >= 6) {
					mode_ = 1;
				}
				// 1行(19ドット)ずつ, 表示の高さは114
				if (canvas_.CheckKeyRepeat(KEY_UP)) {
					scrollValue_ = AppData.Clamp(scrollValue_ - 19, 0, value1_ - 114);
				} else if (canvas_.CheckKeyRepeat(KEY_DOWN)) {
					scrollValue_ = AppData.Clamp(scrollValue_ + 19, 0, value1_ - 114);
				}
				if (mode_ == 1 && (canvas_.CheckKeyPulse(KEY_OK) || apdat_.IsPushSoftLabel(2))) {
					return Pop();
				}
			} else if (type_ == 23) {
				Recipe recipe = apdat_.trialRecipe_;
				++frame_;
				if (mode_ == 0) {
					// 試作品を食べ終えたら講評へ
					if (frame_ >= 45) {
						mode_ = 1;
						frame_ = -20;
					}
				} else if (mode_ == 1) {
					object[] one = (object[])ary1_.elementData[0];
					if (textLay_ != null && frame_ > 0) {
						textLay_.Frame();
						// 講評を言い終えたら効果を反映
						if (frame_ > 5 && textLay_.IsEnd() && one[2] != null) {
							int[] values = (int[])one[2];
							for (int i = 0; i < values.Length; i++) {
								qlist1_[0][i] = values[i];
								qlist1_[1][i] = values[i];
								if (values[i] != 0) {
									qlist2_[0][i] = 0;
								}
							}
							one[2] = null;
						}
					}
					bool neutral = true;
					for (int i = 0; i < 4; i++) {
						if (qlist2_[2][i] != -1 && ++qlist2_[2][i] >= 10) {
							qlist2_[2][i] = -1;
						}
						if (qlist2_[0][i] != -1) {
							++qlist2_[0][i];
							int add = AppData.Clamp(qlist1_[0][i], -1, 1);
							if (add != 0) {
								qlist1_[0][i] -= add;
								int rank = recipe.elementRank_[i];
								if (add > 0 && rank < 30) {
									if (++recipe.elementsPoint_[i] >= recipe.GetRankUpPoint(i)) {
										recipe.elementRank_[i]++;
										recipe.elementsPoint_[i] = 0;
									}
								} else if (add < 0 && --recipe.elementsPoint_[i] < 0) {
									if (rank <= 1) {
										recipe.elementsPoint_[i] = 0;
									} else {
										recipe.elementRank_[i]--;
										recipe.elementsPoint_[i] = recipe.GetRankUpPoint(i) - 1;
									}
								}
								int d = recipe.elementRank_[i] - rank;
								if (d != 0) {
									qlist2_[2][i] = 0;
									if (Recipe.IsQualityElement(i)) {
										recipe.qualityRank_ += d;
									} else {
										recipe.valueRank_ += d;
									}
								}
							} else if (qlist2_[0][i] > 20) {
								qlist2_[0][i] = -1;
							}
						}
						if (qlist1_[0][i] != 0 || qlist2_[0][i] != -1 || qlist2_[2][i] != -1) {
							neutral = false;
						}
					}
					if (canvas_.CheckKeyPulse(KEY_OK) && frame_ > 0) {
						if (textLay_ != null && !textLay_.IsEnd()) {
							textLay_.Flush();
						} else if (frame_ > 5 && one[2] == null && neutral) {
							// 次の講評へ, 全部終わったら完成品の発表
							ary1_.RemoveElementAt(0);
							if (ary1_.elementCount > 0) {
								frame_ = -20;
							} else {
								mode_ = 2;
								frame_ = 0;
							}
						}
					}
				} else if (mode_ == 2) {
					if (frame_ > 10) {
						mode_ = 3;
						frame_ = 0;
						select_ = 0;
						// 試作中は変えなかったお皿をここで決める
						recipe.plate_ = Recipe.GetPlate(recipe.valueRank_);
						value1_ = recipe.qualityRank_;
						value2_ = recipe.GetPrice();
					}
				} else if (select_ < 3) {
					// 料理, 美味しさ, 価格, お皿の順に見せる
					if (frame_ >= 10 || canvas_.CheckKeyPulse(KEY_OK)) {
						select_++;
						frame_ = 0;
					}
				} else if (canvas_.CheckKeyPulse(KEY_OK)) {
					// 描画で比べる最高記録 (美味しさ, 価格)
					apdat_.save_.ints[67] = AppData.Max(apdat_.save_.ints[67], value1_);
					apdat_.save_.ints[68] = AppData.Max(apdat_.save_.ints[68], value2_);
					apdat_.TrialCookFinish();
					SubForm subForm = new SubForm(29);
					subForm.recipe_ = recipe;
					Push(subForm);
					return Pop();
				}
			} else if (type_ == TYPE_NOTES) {
				if (canvas_.CheckKeyPulse(KEY_OK) || apdat_.IsPushSoftLabel(2)) {
					return Pop();
				}
			}
			// TYPE_COOKTEST のキー操作は描画 (_draw3) の中で行う
			SetSoftlabel();
			return true;
		}
	}
}
