/*
 * Runs one input frame of a SubForm, a modal menu or panel whose behaviour is chosen by type_.
 * Each call first does shared work: a wait countdown that only redraws every form, clearing the
 * key buffer when several direction keys are held, playing a queued jingle once, and advancing two
 * shared animations. It then dispatches on type_ to one branch that reads keys and soft labels,
 * changes game state in apdat_, and pushes a child form, pops itself, or switches the current form
 * through FormManager. Child forms kept in dialog_ are checked on later updates so their result_
 * can be acted on.
 */
using UnityEngine;
using game;
using data;
using main;
using bririlin.unity.util;
using java.lang;
using bririlin.common.cfg;
using bririlin.unity.ui;
using bririlin.unity.io;

namespace form {
	public partial class SubForm : MyFormBase {

		/// <summary>
		/// The return value comes from whichever Push, Pop or form-manager call ends the frame.
		/// When no branch returns early, the soft labels are refreshed through SetSoftlabel and
		/// true is returned; any early return skips that refresh.
		/// </summary>
		public override bool Update() {
			base.Update();
			FormManager formMan = FormManager.GetInstance();
			// Reset at the top of every update, including updates that end inside the wait
			// countdown below.
			untilActiveHide_ = false;
			// While wait_ is positive the form only redraws all forms and counts down, and input
			// is handled on the update where the count reaches zero. For example, wait_ = 3 gives
			// two updates that return early, and on the third the keys are read.
			if (wait_ > 0) {
				formMan_.DrawAllForms();
				--wait_;
				if (wait_ > 0) {
					return true;
				}
			}
			// Counts how many of the four direction keys are held. With two or more, such as up
			// and right together, the key buffer is cleared before any branch reads keys.
			int pushButtonNum = 0;
			if (canvas_.CheckKeyState(KEY_UP)) {
				++pushButtonNum;
			}
			if (canvas_.CheckKeyState(KEY_DOWN)) {
				++pushButtonNum;
			}
			if (canvas_.CheckKeyState(KEY_LEFT)) {
				++pushButtonNum;
			}
			if (canvas_.CheckKeyState(KEY_RIGHT)) {
				++pushButtonNum;
			}
			if (pushButtonNum > 1) {
				canvas_.ClearKeyBuffer();
			}
			// The modulo makes the counter go from int.MaxValue - 1 back to 0, so the + 1 never
			// overflows.
			loopCounter_ = (loopCounter_ + 1) % int.MaxValue;
			// -1 marks that no jingle is queued; a queued jingle plays once and is then cleared.
			if (jingle_ != -1) {
				apdat_.PlayJingle(jingle_);
				jingle_ = -1;
			}
			apdat_.resCom_.seb[6].Frame();
			apdat_.resCom_.seb[7].Frame();

			// A note form takes priority over every type branch. When GetNotes returns data and
			// the display key is pulsed, the first two entries become the note's strings, the
			// third becomes its object_, and this form's type_ is passed as arg1_.
			if (GetNotes() != null && canvas_.CheckKeyPulse(KEY_DISPLAY)) {
				object[] comments = this.GetNotes();
				SubForm form = MakeNotes((string)comments[0], (string)comments[1]);
				form.object_ = comments[2];
				form.arg1_ = type_;
				return Push(form);
			} else if (type_ == 1 || type_ == 15) {
				if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
					select_ = (select_ + 1) % selectButtons_.Length;
				} else if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
					// Adding the length before the modulo keeps the index non-negative, because C#
					// % keeps the sign of the left operand: with 3 buttons, left from 0 gives (0 -
					// 1 + 3) % 3 = 2.
					select_ = (select_ - 1 + selectButtons_.Length) % selectButtons_.Length;
				} else if (canvas_.CheckKeyPulse(KEY_OK) || (Config.DEBUG_CMD && canvas_.CheckKeyState(64))) {
					result_ = select_;
					formMan.Pop();
					// For type 15 only, choosing the first button also opens GameDefines.URL_SITE
					// in a browser after the pop.
					if (type_ == 15 && result_ == 0) {
						bririlin.unity.ui.Canvas.OpenBrowser(GameDefines.URL_SITE);
					}
				} else if (apdat_.IsPushSoftLabel(2)) {
					formMan.Pop();
				}
			} else if (type_ == 2) {
				int ox = x_ + 81;
				int oy = y_;
				int[] result = this.FrameMenu();
				if (result != null) {
					int action = result[0];
					if (action == 11) {
						Push(new SubForm(18));
					} else if (action == 12) {
						Push(new SubForm(TYPE_RECIPE_LIST));
					} else if (action == 26) {
						return this.Push(MakeSubMenu(3, ox, oy, this.select_));
					} else if (action == 20) {
						Push(new SubForm(TYPE_SHOP));
					} else if (action == 18) {
						return this.Push(MakeSubMenu(6, ox, oy, this.select_));
					} else if (action == 10) {
						return this.Push(MakeSubMenu(4, ox, oy, this.select_));
					} else if (action == 0) {
						return this.Push(MakeSubMenu(5, ox, oy, this.select_));
					}
					return apdat_.RemoveAllMenuForms();
				} else if (apdat_.IsPushSoftLabel(3)) {
					Push(new SubForm(10));
					return apdat_.RemoveAllMenuForms();
				}
			} else if (type_ == 3) {
				// In this menu result[1] acts as a precondition: for actions 19 and 21 a value of
				// 0 pushes a message and returns before the menus are removed, and any other value
				// opens the target form.
				int[] result = this.FrameMenu();
				if (result != null) {
					int action = result[0];
					int value = result[1];
					if (action == 14) {
						OpenTrialStart();
					} else if (action == 15) {
						// Counts contest entries whose state_ is not 0. With none, a message is
						// pushed and the menus stay open.
						int exeNum = 0;
						for (int i = 0; i < apdat_.contestData_.Length; ++i) {
							if (apdat_.contestData_[i].state_ != 0) {
								++exeNum;
							}
						}
						if (exeNum == 0) {
							return Push("参加出来るコンクールが\nありません");
						}
						Push(new SubForm(TYPE_CONTEST_INFO));
					} else if (action == 16) {
						Push(new SubForm(TYPE_ENDORSE));
					} else if (action == 19) {
						if (value == 0) {
							return Push("食材を強化するための\nｱｲﾃﾑを持っていません");
						} else {
							Push(new SubForm(TYPE_POWERUP_INGRLIST));
						}
					} else if (action == 21) {
						if (value == 0) {
							return Push(MakeDialog("職人を雇っていません"));
						} else {
							Push(new SubForm(19));
						}
					}
					return apdat_.RemoveAllMenuForms();
				}
			} else if (type_ == 4) {
				// Each of the four actions opens a list or info form, and any other action only
				// removes the menus.
				int[] result = this.FrameMenu();
				if (result != null) {
					int action = result[0];
					if (action == 17) {
						Push(new SubForm(TYPE_RECIPE_LIST));
					} else if (action == 22) {
						Push(new SubForm(TYPE_INGREDIENT_LIST));
					} else if (action == 23) {
						Push(new SubForm(TYPE_CUSTOMER_LIST));
					} else if (action == 13) {
						Push(new SubForm(TYPE_SHOPINFO));
					}
					return apdat_.RemoveAllMenuForms();
				}
			} else if (type_ == 5) {
                // dialog_ is reused for this menu's two yes/no dialogs. When it reports result_ 0,
                // dialog 100 removes every form and the other dialog switches to the title form;
                // any other result clears dialog_ so the menu works again.
                if (dialog_ != null) {
                    if (dialog_.result_ == 0) {
                        // dialogId_ 100 is set only on the dialog created for action 5, which is
                        // how the two dialogs are told apart.
                        if (dialog_.dialogId_ == 100)
                        {
                            return formMan_.RemoveAllForms();
                        }
                        else {
                            return formMan_.ChangeCurrentForm(apdat_.frmTitle_);
                        }
                    } else {
                        dialog_ = null;
                    }
                }
                int[] result = this.FrameMenu();
				if (result != null) {
					int action = result[0];
					if (action == 1) {
						Push(new SubForm(10));
					} else if (action == 2) {
						Push(new SubForm(8));
					} else if (action == 3) {
						Push(new SubForm(9));
                    } else if (action == 4) {
                        if (Config.TRIAL_VERSION)
                        {
                            return this.Push(MakeTalkForm(0, "ハイスコアは正式版でご利用頂けます!!", null));
                        }
                        else
                        {
                            Push(new RankForm());
                        }

                    } else if (action == 5) {
                        // When GameDefines.B_NeedCallSDKQuit is set, quitting is handed to the SDK
                        // quit call and Update returns false instead of pushing the dialog.
                        if (GameDefines.B_NeedCallSDKQuit) {
                            TalkingDataGA.DoSDKCallQuit();
                            return false;
                        } else {
                            dialog_ = MakeDialog("ゲームを終了します", BUTTONSTR_HAI_IIE, 1);
                            dialog_.dialogId_ = 100;
                            return Push(dialog_);
                        }
					} else if (action == 9) {
						dialog_ = MakeDialog("タイトルへ戻ります", BUTTONSTR_HAI_IIE);
						return Push(dialog_);
					}
					return apdat_.RemoveAllMenuForms();
				}
			} else if (type_ == 6) {
				// Type 6 pushes a consulting form for every chosen action. Actions 27 to 30 map to
				// page_ 0 to 3, and any other action leaves page_ as the new form set it.
				int[] result = this.FrameMenu();
				if (result != null) {
					int action = result[0];
					SubForm subForm = new SubForm(TYPE_CONSULTING);
					if (action == 27) {
						subForm.page_ = 0;
					} else if (action == 28) {
						subForm.page_ = 1;
					} else if (action == 29) {
						subForm.page_ = 2;
					} else if (action == 30) {
						subForm.page_ = 3;
					}
					Push(subForm);
					return apdat_.RemoveAllMenuForms();
				}
			} else if (type_ == TYPE_COMMAND_MENU) {
				// result[1] of 0 means the command is not allowed for the selected entry, so a
				// message is pushed. Otherwise Pop is called with the action code 24 or 25. No
				// menus are removed here.
				int[] result = this.FrameMenu();
				if (result != null) {
					int action = result[0];
					int value = result[1];
					if (action == 24) {
						if (value == 0) {
							return Push("消去は創作寿司だけ行えます");
						} else {
							return Pop(24);
						}
					} else if (action == 25) {
						if (value == 0) {
							return Push("改名は創作寿司だけ行えます");
						} else {
							return Pop(25);
						}
					}
				}
			} else if (type_ == 16) {
				// Type 16 maps actions 6, 7 and 8 to result_ 0, 1 and 2. Action 6 pops at once.
				// Actions 7 and 8 first push a yes/no dialog, and the form pops only after that
				// dialog reports result_ 0, keeping the result_ stored before it was shown.
				if (dialog_ != null) {
					if (dialog_.result_ == 0) {
						return Pop();
					} else {
						dialog_ = null;
					}
				}
				int[] result = this.FrameMenu();
				if (result != null) {
					int action = result[0];
					if (action == 6) {
						result_ = 0;
						return Pop();
					} else if (action == 7) {
						result_ = 1;
						dialog_ = MakeDialog("今のセーブデータに\n上書きされます", BUTTONSTR_HAI_IIE, 1);
						return Push(dialog_);
					} else if (action == 8) {
						result_ = 2;
						dialog_ = MakeDialog("今のセーブデータは\n消えてしまいます", BUTTONSTR_HAI_IIE, 1);
						return Push(dialog_);
					}
				}
			} else if (type_ == 0) {
				// Type 0 shows talk text. OK while the text is still being laid out flushes it. OK
				// after it has finished goes to the next string in textAry_, and after the last
				// string follows nextIndex_ into AppData.talks_, or pops when nextIndex_ is -1.
				Character chara = apdat_.characters_[humanCharaIndex_];
				textLay_.Frame();
				apdat_.resCom_.seb[27].Frame();
				if (canvas_.CheckKeyPulse(KEY_OK) || (Config.DEBUG_CMD && canvas_.CheckKeyState(64))) {
					if (textLay_.IsEnd()) {
						++textIdx_;
						if (textIdx_ < textAry_.Length) {
							textLay_.SetText(textAry_[textIdx_]);
						} else {
							if (nextIndex_ == -1) {
								return Pop();
							}
							// A talk entry is one tab-separated string, with talkArg_ substituted
							// first through apdat_.Replace. Field 0 is the character index, field
							// 1 the next talk index, and the rest are the strings shown. For
							// "3\t-1\tA\tB", character 3 speaks, textAry_ becomes {A, B}, and the
							// talk ends after B.
							var talk = AppData.talks_[nextIndex_];
							if (talkArg_ != null) {
								talk = apdat_.Replace(talk, talkArg_);
							}
							var lines = StringUtil.Split(talk, "\t");
							int characterIndex = JInteger.ParseInt(lines[0]);
							// A character index of -1 falls back to save_.ints[9], and if that is
							// also -1, to character 0.
							if (characterIndex == -1) {
								characterIndex = apdat_.save_.ints[9];
							}
							if (characterIndex == -1) {
								characterIndex = 0;
							}
							chara = apdat_.characters_[characterIndex];
							humanCharaIndex_ = characterIndex;
							nextIndex_ = JInteger.ParseInt(lines[1]);
							textAry_ = new string[lines.Length - 2];
							JSystem.Arraycopy(lines, 2, textAry_, 0, lines.Length - 2);
							textIdx_ = 0;
							textLay_.SetText(textAry_[textIdx_]);
						}
					} else {
						textLay_.Flush();
					}
				}
			} else if (type_ == 7) {
				// Type 7 steps through eventIds_ one page per OK, but only once frame_ has reached
				// 17; the debug key forces frame_ to 17. If SetEvent throws, the exception is
				// logged when Config.PRINT is set and the form pops, as it also does after the
				// last page.
				if (Config.DEBUG_CMD && canvas_.CheckKeyState(64)) {
					frame_ = 17;
				}
				if (frame_ >= 17) {
					apdat_.resCom_.seb[27].Frame();
					if (canvas_.CheckKeyPulse(KEY_OK) || (Config.DEBUG_CMD && canvas_.CheckKeyState(64))) {
						++page_;
						if (page_ < eventIds_.Length) {
							try {
								SetEvent(page_);
							} catch (System.Exception e) {
								if (Config.PRINT) {
									bririlin.unity.util.Log.Info(e);
								}
								return Pop();
							}
						} else {
							return Pop();
						}
					}
				}
			} else if (type_ == 8) {
				frame_ = (frame_ + 1) % 20;
				// Up and down wrap select_ over CONFIG_NAMES. For languages other than ja-JP and
				// en-US, the currency row is skipped by moving one more step in the same
				// direction.
				if (canvas_.CheckKeyRepeat(KEY_UP)) {
					select_ = (select_ - 1 + CONFIG_NAMES.Length) % CONFIG_NAMES.Length;
					if (Language.GetLanguageCode() != "ja-JP" && Language.GetLanguageCode() != "en-US") {
						if (select_ == CONFIG_CURRENCY) {
							select_--;
						}
					}
				}
				if (canvas_.CheckKeyRepeat(KEY_DOWN)) {
					select_ = (select_ + 1) % CONFIG_NAMES.Length;
					if (Language.GetLanguageCode() != "ja-JP" && Language.GetLanguageCode() != "en-US") {
						if (select_ == CONFIG_CURRENCY) {
							select_++;
						}
					}
				}
				// The stored value is turned into a display value. Reversed settings swap 0 and 1,
				// and orientation maps -1 to 0 and any other value to 1. For a reversed two-valued
				// setting stored as 1, the display value is 0, right makes it 1, and 0 is stored
				// again.
				int res = GetTouchValue(CONFIG_VALUES[select_], 0);
				if (CONFIG_VALUE_REVERSE[select_]) {
					res = (res + 1) % 2;
				}
				if (select_ == CONFIG_ORIENTATION) {
					if (res == -1) {
						res = 0;
					} else {
						res = 1;
					}
				}
				int ovalue = res;
				// The speed setting can be changed only when sysSave_.ints[11] is nonzero.
				if (select_ != CONFIG_SPEED || apdat_.sysSave_.ints[11] != 0) {
					if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
						res = (res - 1 + CONFIG_VALUE_MAX[select_]) % CONFIG_VALUE_MAX[select_];
					}
					if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
						res = (res + 1) % CONFIG_VALUE_MAX[select_];
					}
				}
				// Only a changed value is converted back and written. For orientation, 0 is stored
				// as -1 and 1 as the app's current orientation from GetOrientation.
				if (ovalue != res) {
					if (CONFIG_VALUE_REVERSE[select_]) {
						res = (res + 1) % 2;
					}
					if (select_ == CONFIG_ORIENTATION) {
						if (res == 0) {
							res = -1;
						} else {
							res = app_.GetOrientation();
						}
					}
					SetTouchValue(CONFIG_VALUES[select_], res);
				}
				// Soft label 2 saves the system settings and then pops. A failed save is only
				// logged, and the form still closes.
				if (apdat_.IsPushSoftLabel(2)) {
					try {
						apdat_.SaveSystem();
					} catch (System.Exception e) {
						if (Config.PRINT) {
							bririlin.unity.util.Log.Info(e);
						}
					}
					return Pop();
				}
			} else if (type_ == 9) {
				// OK or right moves forward and left moves back, both wrapping over manualTexts_.
				// A changed page sets the new text and flushes it so it shows in full at once.
				frame_ = (frame_ + 1) % 20;
				frame2_ = (frame2_ + 1) % int.MaxValue;
				int page = page_;
				if (canvas_.CheckKeyPulse(KEY_OK) || canvas_.CheckKeyRepeat(KEY_RIGHT)) {
					page_ = (page_ + 1) % apdat_.manualTexts_.Length;
				}
				if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
					page_ = (page_ - 1 + apdat_.manualTexts_.Length) % apdat_.manualTexts_.Length;
				}
				if (page != page_) {
					textLay_.SetText(apdat_.manualTexts_[page_]);
					textLay_.Flush();
				}
				if (apdat_.IsPushSoftLabel(2, KEY_OK)) {
					return Pop();
				}
			} else if (type_ == 10) {
				// Type 10 saves in steps. The first update only moves saveState_ from 0 to 1, so
				// SaveGame runs on the next update. That update sets text_ to a result message,
				// adding saveLine_ and the exception for errors other than OutOfMemoryException.
				// State 2 waits for soft label 2 to pop.
				if (saveState_ == 0) {
					saveState_ = 1;
				} else if (saveState_ == 1) {
					try {
						apdat_.SaveGame(false);
						text_ = "ゲームセーブ完了";
					} catch (System.OutOfMemoryException e) {
						if (Config.PRINT) {
							bririlin.unity.util.Log.Info(e);
						}
						text_ = "セーブに失敗しました";
					} catch (System.Exception e) {
						if (Config.PRINT) {
							bririlin.unity.util.Log.Info(e);
						}
						text_ = LT("セーブに失敗しました") + "【" + apdat_.saveLine_ + "】" + e;
					}
					saveState_ = 2;
				} else if (saveState_ == 2 && apdat_.IsPushSoftLabel(2, KEY_OK)) {
					return Pop();
				}
			} else if (type_ == 11) {
				// Left and right wrap page_ over pagesNum_, but OK moves forward without wrapping
				// and pops after the last page.
				frame_ = (frame_ + 1) % 20;
				if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
					page_ = (page_ - 1 + pagesNum_) % pagesNum_;
				}
				if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
					page_ = (page_ + 1 + pagesNum_) % pagesNum_;
				}
				if (canvas_.CheckKeyPulse(KEY_OK) || (Config.DEBUG_CMD && canvas_.CheckKeyState(64))) {
					++page_;
					if (page_ >= pagesNum_) {
						return Pop();
					}
				}
				if (apdat_.IsPushSoftLabel(2)) {
					return Pop();
				}
			} else if (type_ == 12) {
				// Counts value1_ down once per update and pops once it is zero or less, so a
				// value1_ of 1 pops on the first update.
				value1_--;
				if (value1_ <= 0) {
					return Pop();
				}
			} else if (type_ == 13) {
				// Type 13 counts point values up on screen. On the current page, entries below
				// POINT_PAGE[page_] rise by POINT_ADD each update, capped at edPoints_. Reaching
				// the target or pressing OK snaps the entry and moves on: from 0, with target 250
				// and step 100, it shows 100, 200, then 250. OK after a page's last entry goes to
				// the next page, and OK past page 1 stores the results.
				if (select_ < POINT_PAGE[page_]) {
					edEffectPoints_[select_] = AppData.ClampMax(edEffectPoints_[select_] + POINT_ADD[select_], edPoints_[select_]);
					if (edEffectPoints_[select_] >= edPoints_[select_] || canvas_.CheckKeyPulse(KEY_OK)) {
						edEffectPoints_[select_] = edPoints_[select_];
						select_++;
					}
				} else {
					if (canvas_.CheckKeyPulse(KEY_OK)) {
						page_++;
						if (page_ >= 2) {
							// Event 103 is used unless edPoints_[10] beats the stored high score.
							// In that case the score and save_.strs[0] are copied into the system
							// save and event 102 is used. The event gets that name and the
							// comma-separated score, joined by a tab.
							int highScore = 103;
							if (apdat_.GetHighScore() < edPoints_[10]) {
								apdat_.SetHighScore(edPoints_[10]);
								apdat_.sysSave_.strs[0] = apdat_.save_.strs[0];
								highScore = 102;
							}
							apdat_.ExecEvent(highScore, apdat_.save_.strs[0] + "\t" + AppData.CommaSeparate(edPoints_[10]));
							// The loops below copy this run into apdat_'s take tables. Flagged
							// chip models and characters in state 1 are marked, fan_ and level_
							// values are raised to the larger of the old and new values, and
							// topping and item use are only ever set to true. SaveTakeData then
							// stores the tables.
							for (int i = 0; i < apdat_.chipModels_.Length; ++i) {
								ChipModel cm = apdat_.chipModels_[i];
								if (cm != null && cm.Check(524288) && cm.state_ == 1) {
									apdat_.takeChips_[i] = 1;
								}
							}
							for (int i = 0; i < apdat_.characters_.Length; ++i) {
								Character ch = apdat_.characters_[i];
								if (ch.Check(8) && ch.state_ == 1) {
									if (apdat_.takeFans_[i] < ch.fan_) {
										apdat_.takeFans_[i] = ch.fan_;
									}
								}
							}
							for (int i = 0; i < apdat_.ingredientData_.Length; ++i) {
								IngredientData id = apdat_.ingredientData_[i];
								if (id.state_ == 1) {
									if (apdat_.takeIngredients_[i] < id.level_) {
										apdat_.takeIngredients_[i] = id.level_;
									}
								}
							}
							for (int i = 0; i < apdat_.ingredientData_.Length; ++i) {
								for (int j = 0; j < apdat_.ingredientData_[i].toppingFind_.Length; ++j) {
									if (apdat_.ingredientData_[i].toppingFind_[j]) {
										apdat_.takeToppingAffinity_[i][j] = true;
									}
								}
							}
							for (int i = 0; i < apdat_.ingredientData_.Length; ++i) {
								for (int j = 0; j < apdat_.ingredientData_[i].itemUseNum_.Length; ++j) {
									if (apdat_.ingredientData_[i].itemUseNum_[j] > 0) {
										apdat_.takeIngredientItem_[i][j] = true;
									}
								}
							}
							// chipModels_ can hold null entries, which are skipped here as in the
							// first chip loop.
							for (int i = 0; i < apdat_.chipModels_.Length; ++i) {
								if (apdat_.chipModels_[i] == null) {
									continue;
								}
								for (int j = 0; j < apdat_.chipModels_[i].itemUseNum_.Length; ++j) {
									if (apdat_.chipModels_[i].itemUseNum_[j] > 0) {
										apdat_.takeFacilityItem_[i][j] = true;
									}
								}
							}
							apdat_.SaveTakeData();
							apdat_.ExecEvent(104);
							// Event 239 runs only while sysSave_.ints[15] is 0.
							if (apdat_.sysSave_.ints[15] == 0) {
								apdat_.ExecEvent(239);
							}
							return Pop();
						}
					}
				}
			} else if (type_ == 17) {
				// Left and right wrap page_ over three fixed pages, and soft label 2 pops.
				frame_ = (frame_ + 1) % 20;
				if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
					page_ = (page_ - 1 + 3) % 3;
				}
				if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
					page_ = (page_ + 1) % 3;
				}
				if (apdat_.IsPushSoftLabel(2)) {
					return Pop();
				}
			} else if (type_ == 18) {
				// Type 18 is a two-column build grid: even select_ values are the left column, odd
				// ones the right, and select_ / 2 is the row. Input is ignored until frame_
				// reaches 3. max is the last selectable index, at least 5 and made odd so the last
				// row has a right cell: 8 entries give 7, and 4 entries keep 5.
				formMan_.DrawAllForms();
				if (frame_ >= 3) {
					int max = 5;
					if (buildList_[buildCategory_].Length - 1 > max) {
						max = buildList_[buildCategory_].Length - 1;
					}
					if (max % 2 == 0) {
						++max;
					}
					int ocategory = buildCategory_;
					int oselect = select_;
					int ncategory = 0;
					// Up and down move one row, which is two indices, and wrap while keeping the
					// column. With max 7, up from 1 goes to 7, and up from 0 goes to 7 and then to
					// 6 to stay in the left column.
					if (canvas_.CheckKeyRepeat(KEY_UP)) {
						if (select_ - 2 >= 0) {
							select_ -= 2;
						} else {
							int z = select_ % 2;
							select_ = max;
							if (select_ % 2 != z) {
								select_ = AppData.ClampMin(select_ - 1, 0);
							}
						}
					}
					if (canvas_.CheckKeyRepeat(KEY_DOWN)) {
						if (select_ + 2 <= max) {
							select_ += 2;
						} else {
							int z = select_ % 2;
							select_ = 0;
							if (select_ % 2 != z) {
								select_ = AppData.ClampMax(select_ + 1, max);
							}
						}
					}
					// Left on the left column, or right on the right column, changes the category
					// instead. The new category starts at index 1 when entered by moving left and
					// at index 0 when entered by moving right, with the scroll reset.
					if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
						if (select_ % 2 == 1) {
							--select_;
						} else {
							ncategory = -1;
						}
					}
					if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
						if (select_ % 2 == 0) {
							++select_;
						} else {
							ncategory = 1;
						}
					}
					if (ncategory != 0) {
						// Adding 3 keeps the category non-negative: left from category 0 gives (0
						// - 1 + 3) % 3 = 2.
						buildCategory_ = (buildCategory_ + ncategory + 3) % 3;
						scrollValue_ = 0;
						select_ = 0;
						if (ncategory == -1) {
							select_++;
						}
					}
					// Soft labels are refreshed only when the cell or category changed. A real
					// entry (data[0] >= 0) whose chip model has flag 16 gets soft label 7 in the
					// first slot, which the soft label 7 branch below uses; otherwise both labels
					// come from configData_ for this type.
					if (ocategory != buildCategory_ || oselect != select_) {
						if (select_ < buildList_[buildCategory_].Length && buildList_[buildCategory_][select_][0] >= 0 && apdat_.chipModels_[buildList_[buildCategory_][select_][1]].Check(16)) {
							this.SetSoftLabel(AppData.softLabels_[7], AppData.softLabels_[configData_[type_][1]]);
						} else {
							this.SetSoftLabel(AppData.softLabels_[configData_[type_][0]], AppData.softLabels_[configData_[type_][1]]);
						}
					}
					// Keeps the selected row inside a three-row window that starts at
					// scrollValue_. Row 5 with scrollValue_ 2 moves the window to 3, and row 1
					// moves it back to 1.
					int tmp = select_ / 2;
					if (tmp >= scrollValue_ + 3) {
						scrollValue_ = tmp - 2;
					}
					if (tmp < scrollValue_) {
						scrollValue_ = tmp;
					}
					// On OK, data[0] of -1 or -2 switches the game form to destruct or replace
					// mode, and other entries give a chip model index in data[1]. A unique model
					// whose haveNum_ is 0 or less shows one of two dialogs, picked by whether
					// map_.modelTable_ holds any of it. An unaffordable model shows a money
					// dialog, and otherwise BuildMode hands control to the game form.
					if (canvas_.CheckKeyPulse(KEY_OK)) {
						if (select_ < buildList_[buildCategory_].Length) {
							int[] data = buildList_[buildCategory_][select_];
							if (data[0] == -1) {
								if (apdat_.frmGame_.DestructMode()) {
									return formMan_.ChangeCurrentForm(apdat_.frmGame_);
								}
							} else if (data[0] == -2) {
								if (apdat_.frmGame_.ReplaceMode(null)) {
									return formMan_.ChangeCurrentForm(apdat_.frmGame_);
								}
							} else {
								ChipModel cm = apdat_.chipModels_[data[1]];
								var price = cm.price_;
								if (cm.Check(ChipModel.FLAG_UNIQUE) && cm.haveNum_ <= 0) {
									var name = "";
									if (cm.category_ == 2) {
										name = LT("ｲﾝﾃﾘｱ ").Trim();
									} else {
										name = LT("施設 ").Trim();
									}
									if (apdat_.map_.modelTable_[cm.id_].elementCount == 0) {
										return Push(MakeDialog(LT("DIALOG_JUST_ONCE", name)));
									}
									return Push(MakeDialog(LT("DIALOG_ONE", name)));
								}
								else if (!apdat_.CheckMoney((int)price)) {
									return Push(MakeDialog("資金が足りません"));
								}
								if (apdat_.frmGame_.BuildMode(data[1], true)) {
									apdat_.frmGame_.buildEffectWait_ = 0;
									formMan_.ChangeCurrentForm(apdat_.frmGame_);
									// Type 3 and type 4 models each fire their event once. The
									// scrolling hint is considered only when the type 4 event did
									// not run now, and bit 256 in save_.ints[7] makes sure it is
									// shown once.
									if (cm.type_ == 3 && !apdat_.CheckAlreadyEvent(163)) {
										apdat_.ExecEvent(163);
									}
									if (cm.type_ == 4 && !apdat_.CheckAlreadyEvent(164)) {
										apdat_.ExecEvent(164);
									} else if (apdat_.frmGame_.state_ == 1 && !BitUtil.Check(apdat_.save_.ints[7], 256)) {
										Push(MakeTalkForm(0, "画面をスクロールしながら建てる場所を選びます。建物をタッチしながら動かせば細かい調整もできます。", string.Empty));
										apdat_.save_.ints[7] |= 256;
									}
									return true;
								}
							}
						}
					} else if (apdat_.IsPushSoftLabel(7)) {
						// Soft label 7 opens a type 22 info form for the chip model of the
						// selected cell.
						SubForm subForm = new SubForm(22);
						subForm.chipModel_ = apdat_.chipModels_[buildList_[buildCategory_][select_][1]];
						return Push(subForm);
					}
				}
				// Soft label 2 pops even while input is still held back by frame_ < 3.
				if (apdat_.IsPushSoftLabel(2)) {
					return Pop();
				}
			} else if (type_ == 19) {
				// Type 19 lists hired staff. dialog_ holds the info form pushed on OK, which can
				// lay staff off, so the first update after it is set rebuilds list1_ from
				// apdat_.staves_. An empty staff list pops this form; otherwise select_ takes the
				// child's page_, clamped to the new length.
				if (dialog_ != null) {
					FastVector v = new FastVector();
					for (int i = 0; i < apdat_.staves_.elementCount; ++i) {
						var human = (Character)apdat_.staves_.elementData[i];
						v.AddElement(new JInteger(human.id_));
					}
					if (v.elementCount == 0) {
						return Pop();
					}
					list1_ = apdat_.IntegerFastVectorToIntAry(v);
					select_ = AppData.ClampMax(dialog_.page_, list1_.Length - 1);
					ScrollUpdate(list1_.Length, 6);
					dialog_ = null;
				}
				if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
					page_ = (page_ - 1 + tabs_.Length) % tabs_.Length;
				} else if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
					page_ = (page_ + 1 + tabs_.Length) % tabs_.Length;
				}
				ScrollControl(list1_.Length, 6);
				if (canvas_.CheckKeyPulse(KEY_OK)) {
                    // The info form gets a copy of list1_, so its removals do not change this list
                    // until the rebuild above.
                    dialog_ = new SubForm(TYPE_COOK_INFO);
					dialog_.list1_ = AppData.ArrayCopy( list1_ );
					dialog_.page_ = select_;
					Push(dialog_);
				} else if (apdat_.IsPushSoftLabel(2)) {
					return Pop();
				}

            } else if (type_ == 20) {
				// Type 20 hires from the candidates in list1_. With a full staff, event 113 runs
				// and a type 21 form is pushed with chara_ set, so it returns the person to
				// dismiss. When that form later reports a result_ other than -1, that person is
				// laid off and the candidate hired.
				int newCharaIndex = -1;
				if (dialog_ != null) {
					if (dialog_.type_ == 21 && dialog_.result_ != -1) {
						int hireCharaIndex = list1_[page_];
						Character hirePerson = apdat_.characters_[hireCharaIndex];
						int missedCharaIndex = dialog_.result_;//解雇する職人
						Character missedPerson = apdat_.characters_[missedCharaIndex];
						Layoff(missedPerson);
						newCharaIndex = Employ(hirePerson);//雇用する職人
					}
					dialog_ = null;
				}
				if (newCharaIndex == -1) {
					if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
						page_ = (page_ - 1 + list1_.Length) % list1_.Length;
					} else if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
						page_ = (page_ + 1 + list1_.Length) % list1_.Length;
					}
					Character human = apdat_.characters_[list1_[page_]];
					if (canvas_.CheckKeyPulse(KEY_OK)) {
						if (!apdat_.CheckMoney(human.money_)) {//お金が足りない
							return Push(MakeDialog("お金が足りません"));
						} else if (apdat_.staves_.elementCount < apdat_.GetStaffMax()) {
							newCharaIndex = Employ(human);
						} else {
							//既に一杯
							apdat_.ExecEvent(113, human.name_);
							dialog_ = new SubForm(21);
							dialog_.chara_ = human;
							return Push(dialog_);
						}
					} else if (apdat_.IsPushSoftLabel(2)) {
						// Leaving clears new_ on every character whose list2_ entry is positive,
						// and the same is done when no candidates remain.
						for (int i = 0; i < list2_.Length; ++i) {
							if (list2_[i] > 0) {
								apdat_.characters_[i].new_ = false;
							}
						}
						return Pop();
					}
				}
				// A hire removes the candidate from list1_ and clamps page_. With none left,
				// result_ is set to 0 and the form pops; otherwise event 114 runs.
				if (newCharaIndex != -1) {
					FastVector v = new FastVector();
					for (int i = 0; i < list1_.Length; ++i) {
						if (list1_[i] != newCharaIndex) {
							v.AddElement(new JInteger(list1_[i]));
						}
					}
					list1_ = apdat_.IntegerFastVectorToIntAry(v);
					page_ = AppData.ClampMax(page_, list1_.Length - 1);
					bool end1 = false;
					if (list1_.Length == 0) {
						end1 = true;
					}
					if (end1) {
						for (int i = 0; i < list2_.Length; ++i) {
							if (list2_[i] > 0) {
								apdat_.characters_[i].new_ = false;
							}
						}
						result_ = 0;
						return Pop();
					}
					apdat_.ExecEvent(114);
				}
			} else if (type_ == 21) {
				// Type 21 picks a staff member to dismiss. A yes (result_ 0) lays the person off
				// and removes them from list1_, popping once it is empty. When chara_ was set by
				// the hiring form, it instead stores the index in result_ and pops, leaving the
				// layoff to that form.
				if (dialog_ != null) {
					if (dialog_.result_ == 0) {
						if (chara_ == null) {
							int missedCharaIndex = list1_[page_];
							var missedPerson = apdat_.characters_[missedCharaIndex];
							Layoff(missedPerson);
							FastVector v = new FastVector();
							for (int i = 0; i < list1_.Length; ++i) {
								if (list1_[i] != missedCharaIndex) {
									v.AddElement(new JInteger(list1_[i]));
								}
							}
							list1_ = apdat_.IntegerFastVectorToIntAry(v);
							page_ = AppData.ClampMax(page_, list1_.Length - 1);
							if (list1_.Length == 0) {
								return Pop();
							}
						} else {
							result_ = list1_[page_];
							return Pop();
						}
					}
					dialog_ = null;
				} 

				if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
					page_ = (page_ - 1 + list1_.Length) % list1_.Length;
				} else if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
					page_ = (page_ + 1 + list1_.Length) % list1_.Length;
				}
				if (canvas_.CheckKeyPulse(KEY_OK)) {
					Character chara = apdat_.characters_[list1_[page_]];
					dialog_ = MakeDialog(LT("<0>さんを\n解雇しますか",chara.name_), BUTTONSTR_HAI_IIE, 1);
					return Push(dialog_);
				} else if (apdat_.IsPushSoftLabel(2)) {
					return Pop();
				}

            } else if (type_ == TYPE_COOK_INFO) {
                // Confirmation is handled as in type 21, but dismissal starts from soft label 13.
                // A character in state_ 2, or one that CheckLastTrialMember reports, gets a
                // message instead of the yes/no dialog.
                if (dialog_ != null) {
                    if (dialog_.result_ == 0) {
                        if (chara_ == null)
                        {
                            int missedCharaIndex = list1_[page_];
                            var missedPerson = apdat_.characters_[missedCharaIndex];
                            Layoff(missedPerson);
                            FastVector v = new FastVector();
                            for (int i = 0; i < list1_.Length; ++i)
                            {
                                if (list1_[i] != missedCharaIndex)
                                {
                                    v.AddElement(new JInteger(list1_[i]));
                                }
                            }
                            list1_ = apdat_.IntegerFastVectorToIntAry(v);
                            page_ = AppData.ClampMax(page_, list1_.Length - 1);
                            if (list1_.Length == 0)
                            {
                                return Pop();
                            }
                        }
                        else
                        {
                            result_ = list1_[page_];
                            return Pop();
                        }
                    }
                    dialog_ = null;
                }
                if (canvas_.CheckKeyRepeat(KEY_LEFT))
                {
                    page_ = (page_ - 1 + list1_.Length) % list1_.Length;
                }
                else if (canvas_.CheckKeyRepeat(KEY_RIGHT))
                {
                    page_ = (page_ + 1 + list1_.Length) % list1_.Length;
                }

                // 解雇の処理はここ
                if (canvas_.CheckKeyPulse(KEY_OK))
                {
                }
                else if (apdat_.IsPushSoftLabel(13))
                {
                    Character chara = apdat_.characters_[list1_[page_]];
                    if (chara.state_ == 2)
                    {
                        return this.Push(LT("<0>さんは\n修業中で店内にいません", chara.name_));
                    }
                    else if (apdat_.CheckLastTrialMember(chara))
                    {
                        return this.Push(LT("<0>さんは\n創作寿司の開発中です", chara.name_));
                    }
                    else {
                        dialog_ = MakeDialog(LT("<0>さんを\n解雇しますか", chara.name_), BUTTONSTR_HAI_IIE, 1);
                        return Push(dialog_);
                    }
                }
                else if (apdat_.IsPushSoftLabel(2))
                {
                    return Pop();
                }

            } else if (type_ == 22) {
				// Type 22 shows a placed building reached through mapchip_. A TYPE_COOK_SETTING
				// child that returns a person index assigns that person here. Their old workshop
				// is freed, and anyone already at this building moves to that old workshop (or to
				// none), so the two swap. Both have their script and queue cleared unless in trial
				// mode, and any sushi they hold is sent back.
				Building building = null;
				if (mapchip_ != null) {
					building = mapchip_.GetBuilding();
				}
				if (dialog_ != null) {
					if (dialog_.type_ == TYPE_COOK_SETTING && dialog_.result_ != -1) {
						int personIndex = dialog_.result_;
						Human hirePerson = apdat_.SearchHuman(personIndex);
						Building owork = hirePerson == null ? null : hirePerson.workshop_;
						Human missedPerson = building.human_;
						int missedPersonIndex = missedPerson == null ? -1 : missedPerson.characterIndex_;
						Building nwork = building;

						// Choosing the person already at this building changes nothing, but the
						// form still pops.
						if (personIndex != missedPersonIndex) {
							if (owork != null) {//雇うから雇っている工房があるなら解雇する
								owork.human_ = null;
							}
							// A person without a Human yet is created for this building with
							// workType_ 0, flag bit 2 and state 1.
							if (hirePerson == null) {
								hirePerson = apdat_.CreateHuman(0, personIndex);
								hirePerson.workType_ = 0;
								hirePerson.flag_ |= 2;
								hirePerson.ChangeState(1);
							}
							hirePerson.workshop_ = nwork;
							nwork.human_ = hirePerson;

							if (!hirePerson.CheckTrialMode()) {
								hirePerson.ClearScript();
								hirePerson.ClearQueue();
								if (hirePerson.visit_ == null) {
									hirePerson.ChangeState(1);
								}
							}
							if (hirePerson.sushi_ != null) {
								hirePerson.sushi_.Back();
								hirePerson.sushi_ = null;
							}
							if (missedPerson != null) {//屋台を変えるとき
								missedPerson.workshop_ = owork;
								if (owork != null) {
									owork.human_ = missedPerson;
								}
								if (!missedPerson.CheckTrialMode()) {
									missedPerson.ClearScript();
									missedPerson.ClearQueue();
									if (missedPerson.visit_ == null) {
										missedPerson.ChangeState(1);
									}
								}
								if (missedPerson.sushi_ != null) {
									missedPerson.sushi_.Back();
									missedPerson.sushi_ = null;
								}
							}
						}
						return this.Pop();
					} else {
						dialog_ = null;
					}
				}
				Human human = null;
				if (building != null && building.human_ != null) {
					human = building.human_;
				}
				int opage = page_;
				if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
					page_ = (page_ - 1 + tabs_.Length) % tabs_.Length;
				}
				if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
					page_ = (page_ + 1) % tabs_.Length;
				}
				if (opage != page_) {
					scrollValue_ = 0;
					select_ = 0;
				}
				// tabs_ maps the shown tab to a page kind. On kind 1, left and right also switch
				// select_ between 0 and 1, unless the current worker has character index 6, which
				// forces 0.
				int tmpPage = tabs_[page_];
				if (tmpPage == 1) {
					if (human != null && human.characterIndex_ == 6) {
						select_ = 0;
					} else if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
						select_ = (select_ - 1 + 2) % 2;
					} else if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
						select_ = (select_ + 1 + 2) % 2;
					}
				}
				// On kind 1, when the building is not under construction, select_ 0 opens the
				// staff chooser (or a message when no staff is hired). select_ 1 detaches the
				// current worker and puts a new Human for character 6 in place. On kind 0, flag
				// 131072 opens the item form with GetUseItemList, and chip model 27 starts a trial
				// and pops.
				if (canvas_.CheckKeyPulse(KEY_OK)) {
					if (tmpPage == 1) {
						if (mapchip_ != null && !mapchip_.IsConstructing()) {
							if (select_ == 0) {
								if (apdat_.staves_.elementCount == 0) {
									return Push("職人を雇っていません");
								}
								dialog_ = new SubForm(TYPE_COOK_SETTING);
								dialog_.mapchip_ = mapchip_;
								return Push(dialog_);
							} else {
								if (human != null) {
									building.human_ = null;
									human.workshop_ = null;
									if (!human.CheckTrialMode()) {
										human.ClearScript();
										human.ClearQueue();
									}
								}
								human = apdat_.CreateHuman(0, 6);
								human.workType_ = 0;
								human.workshop_ = building;
								human.flag_ |= 2;
								human.ChangeState(1);
								building.human_ = human;
								return Pop();
							}
						}
					} else {
						if (tmpPage == 0 && chipModel_.Check(131072)) {
							int[] tmp = apdat_.GetUseItemList();
							if (tmp.Length == 0) {
								return Push(MakeDialog("ｱｲﾃﾑを持っていません"));
							}
							SubForm subForm = new SubForm(TYPE_POWERUP_FACIITEM);
							subForm.chipModel_ = chipModel_;
							subForm.mapchip_ = mapchip_;
							subForm.list1_ = tmp;
							return Push(subForm);
						} else if (chipModel_.id_ == 27) {
							OpenTrialStart();
							return Pop();
						}
					}
				} else if (apdat_.IsPushSoftLabel(2)) {
					return Pop();
				}
			} else {
				// All other types are handled by _update2, whose result is returned directly, so
				// the SetSoftlabel call below is skipped.
				return _update2();
			}
			// Reached only by branches that did not return early.
			SetSoftlabel();
			return true;
		}
	}
}
