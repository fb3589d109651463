/*
 * Runs one frame of input handling for a stacked sub-form, choosing behaviour by type_ and
 * returning the bool that the Push or Pop it calls returns. Most branches share one pattern: a
 * child form is created, stored in dialog_ and pushed, and when this form next updates with
 * dialog_ still set it reads the child's result_, page_ or recipe_, then clears dialog_ before
 * handling keys again. Recipe storing, trial-cooking setup, shop purchases and item power-ups all
 * change shared game state held in apdat_, including event flags, money, item stock and save_.ints
 * slots. Types not matched here are handed to _update3; every branch that falls through ends in
 * SetSoftlabel and returns true.
 */
namespace form {
    using System;
    using game;
    using bririlin.common.cfg;
    using bririlin.unity.util;
    using main;
    using UnityEngine;

    public partial class SubForm : MyFormBase {
        /// <summary>
        /// Handles one update for the current type_. A true result with no Push or Pop means the
        /// form stays open and unchanged in the stack; the final SetSoftlabel call only runs when
        /// no branch returned early.
        /// </summary>
        private bool _update2() {
            // Toggle list: list2_ holds a 0 or 1 flag for each entry of list1_, and value1_ caps
            // how many may be set at once. The recipe editor branch further down fills both arrays
            // before pushing this form and reads list2_ back once it closes.
            if (type_ == 28) {
                if (canvas_.CheckKeyRepeat((int) EKey.Left)) {
                    // Adding tabs_.Length before the modulo keeps the index non-negative, so it
                    // wraps: with 3 tabs, page 0 minus 1 gives (0 - 1 + 3) % 3 = 2.
                    page_ = ((page_ - 1) + tabs_.Length) % tabs_.Length;
                } else if (canvas_.CheckKeyRepeat((int) EKey.Right)) {
                    page_ = ((page_ + 1) + tabs_.Length) % tabs_.Length;
                }
                // Moves select_ over list1_.Length rows; the second argument, 5, is passed to the
                // shared scroll helper as is.
                ScrollControl(list1_.Length, 5);
                if (canvas_.CheckKeyPulse((int) EKey.Ok)) {
                    // A set flag can always be cleared, but a new one is set only while the sum of
                    // flags is below value1_. With value1_ = 3 and two flags set, the sum 2 allows
                    // a third; once 3 are set, further Ok presses on unset rows do nothing.
                    if (list2_[select_] == 1) {
                        list2_[select_] = 0;
                    } else if (AppData.Sum(list2_) < value1_) {
                        list2_[select_] = 1;
                    }
                } else if (apdat_.IsPushSoftLabel(2)) {
                    return Pop();
                }
            } else if (type_ == 29) {
                if (dialog_ != null) {
                    // The child is the type 30 picker that was opened because the recipe store was
                    // full; its result_ is the index of the stored recipe to replace, and -1 means
                    // nothing was chosen.
                    if (dialog_.type_ == 30) {
                        if (dialog_.result_ != -1) {
                            // The replaced recipe is read before removal so its name can still be
                            // shown in the message afterwards.
                            Recipe recipe = (Recipe) apdat_.recipes_[0].elementData[dialog_.result_];
                            apdat_.recipes_[0].RemoveElement(recipe);
                            apdat_.recipes_[0].AddElement(recipe_);
                            SubForm subForm = MakeDialog(
                                LT("<co=0,0,255><0></co>を消去して\n<co=0,0,255><1></co>を保管しました",
                                    recipe.name_ + "\t" +
                                    recipe_.name_));
                            // The message form is given wait_ = 5 before it is pushed.
                            subForm.wait_ = 5;
                            Push(subForm);
                            // Event 128 is run only once; CheckAlreadyEvent stops it repeating on
                            // later saves.
                            if (!apdat_.CheckAlreadyEvent(128)) {
                                apdat_.ExecEvent(128);
                            }
                            // Each of events 241, 242 and 243 fires once, when
                            // characters_[6].level_ is exactly 1, 2 or 3 and the new recipe's
                            // cookSpeedRank_ reaches 2, 4 or 5 respectively. For example, level 2
                            // with rank 4 fires 242, but level 2 with rank 5 fires nothing from
                            // 243 because that one needs level 3.
                            if (!apdat_.CheckAlreadyEvent(241) && apdat_.characters_[6].level_ == 1 &&
                                recipe_.cookSpeedRank_ >= 2) {
                                apdat_.ExecEvent(241,
                                    recipe_.name_);
                            }
                            if (!apdat_.CheckAlreadyEvent(242) && apdat_.characters_[6].level_ == 2 &&
                                recipe_.cookSpeedRank_ >= 4) {
                                apdat_.ExecEvent(242,
                                    recipe_.name_);
                            }
                            if (!apdat_.CheckAlreadyEvent(243) && apdat_.characters_[6].level_ == 3 &&
                                recipe_.cookSpeedRank_ >= 5) {
                                apdat_.ExecEvent(243,
                                    recipe_.name_);
                            }
                            // After the replacement the form closes itself, so the player does not
                            // return to the save/delete choice.
                            return Pop();
                        }
                    } else if (dialog_.result_ == 0) {
                        Push(LT("レシピ『<co=0,0,255><0></co>』\nを消去しました",
                            recipe_.name_));
                        return Pop();
                    }
                    // Reached when the picker was cancelled or the prompt was refused: dialog_ is
                    // cleared and normal input resumes.
                    dialog_ = null;
                }
                if (canvas_.CheckKeyRepeat((int) EKey.Up)) {
                    scrollValue_ = ((scrollValue_ - 1) + tabs_.Length) % tabs_.Length;
                }
                if (canvas_.CheckKeyRepeat((int) EKey.Down)) {
                    scrollValue_ = ((scrollValue_ + 1) + tabs_.Length) % tabs_.Length;
                }
                if (canvas_.CheckKeyRepeat((int) EKey.Left)) {
                    select_ = ((select_ - 1) + 2) % 2;
                }
                if (canvas_.CheckKeyRepeat((int) EKey.Right)) {
                    select_ = ((select_ + 1) + 2) % 2;
                }
                // Saving goes straight into recipes_[0] unless its element count has reached
                // GetRecipeMax(). In that case event 129 runs and the type 30 picker opens with
                // recipe_ attached, and the replacement is done when the picker returns above.
                if (canvas_.CheckKeyPulse((int) EKey.Ok) && scrollValue_ == 0) {
                    if (select_ == 0) {
                        if (apdat_.recipes_[0].elementCount >= apdat_.GetRecipeMax()) {
                            apdat_.ExecEvent(129);
                            dialog_ = new SubForm(30);
                            dialog_.recipe_ = recipe_;
                            return Push(dialog_);
                        }
                        // The event checks after this match the ones done on the replacement path,
                        // so both ways of storing a recipe fire the same events.
                        apdat_.recipes_[0].AddElement(recipe_);
                        Push(LT("レシピ『<co=0,0,255><0></co>』\nを保管しました",
                            recipe_.name_));
                        if (!apdat_.CheckAlreadyEvent(128)) {
                            apdat_.ExecEvent(128);
                        }
                        if (!apdat_.CheckAlreadyEvent(241) && apdat_.characters_[6].level_ == 1 &&
                            recipe_.cookSpeedRank_ >= 2) {
                            apdat_.ExecEvent(241,
                                recipe_.name_);
                        }
                        if (!apdat_.CheckAlreadyEvent(242) && apdat_.characters_[6].level_ == 2 &&
                            recipe_.cookSpeedRank_ >= 4) {
                            apdat_.ExecEvent(242,
                                recipe_.name_);
                        }
                        if (!apdat_.CheckAlreadyEvent(243) && apdat_.characters_[6].level_ == 3 &&
                            recipe_.cookSpeedRank_ >= 5) {
                            apdat_.ExecEvent(243,
                                recipe_.name_);
                        }
                        return Pop();
                    } else if (select_ == 1) {
                        // Only asks for confirmation here; the deletion itself is handled when the
                        // answer comes back through dialog_.result_ above.
                        return Push("開発した料理を消去します",
                            BUTTONSTR_HAI_IIE);
                    }
                } else if (apdat_.IsPushSoftLabel(8)) {
                    // Opens a text entry panel seeded with the current name, passing 14 as its
                    // third argument. The result arrives later through the callback, not as a
                    // return value.
                    panel.MainPanel mainPanel =
                        new panel.MainPanel("料理の名前変更",
                            recipe_.name_,
                            14);
                    mainPanel.Show(canvas_, delegate(string name) {
                        // A null or unchanged name leaves the recipe as it is. A name that
                        // CheckIfHaveBanWord flags pushes a message and returns before the
                        // assignment, so the old name is kept.
                        if (name != null &&
                            !recipe_.name_.Equals(name)) {
                            var instance = data.StreamingData
                                .GetInstance();
                            if (instance.CheckIfHaveBanWord(name)) {
                                Push("不可使用禁用词，请重试");
                                return;
                            }
                            recipe_.name_ = name;
                        }
                    });
                }
            } else if (type_ == 30) {
                if (dialog_ != null) {
                    if (dialog_.result_ == 0) {
                        // Result 0 from the yes/no prompt returns the chosen index; any other
                        // answer just clears dialog_ and keeps the picker open.
                        return Pop(page_);
                    }
                    dialog_ = null;
                }
                if (canvas_.CheckKeyRepeat((int) EKey.Left)) {
                    // Paging wraps over ary1_.elementCount, which must not be zero here or the
                    // modulo would divide by zero.
                    page_ = ((page_ - 1) + ary1_.elementCount) % ary1_.elementCount;
                } else if (canvas_.CheckKeyRepeat((int) EKey.Right)) {
                    page_ = ((page_ + 1) + ary1_.elementCount) % ary1_.elementCount;
                }
                if (canvas_.CheckKeyRepeat((int) EKey.Up)) {
                    scrollValue_ = ((scrollValue_ - 1) + tabs_.Length) % tabs_.Length;
                } else if (canvas_.CheckKeyRepeat((int) EKey.Down)) {
                    scrollValue_ = ((scrollValue_ + 1) + tabs_.Length) % tabs_.Length;
                }
                if (canvas_.CheckKeyPulse((int) EKey.Ok) && scrollValue_ == 0) {
                    // The recipe for the prompt text comes from recipes_[0] at page_, so the two
                    // lists are expected to line up by index.
                    Recipe recipe =
                        (Recipe) apdat_.recipes_[0].elementData[page_];
                    return Push(
                        LT("『<co=60,100,200><0></co>』を\n消去します",
                            recipe.name_),
                        BUTTONSTR_HAI_IIE);
                }
                if (apdat_.IsPushSoftLabel(2)) {
                    return Pop();
                }
            } else if (type_ == 25) {
                if (dialog_ != null) {
                    if (dialog_.result_ != -1) {
                        recipe_ = dialog_.recipe_;
                        return Pop(1);
                    }
                    dialog_ = null;
                }
                if (canvas_.CheckKeyRepeat((int) EKey.Left)) {
                    page_ = ((page_ - 1) + ary1_.elementCount) % ary1_.elementCount;
                } else if (canvas_.CheckKeyRepeat((int) EKey.Right)) {
                    page_ = ((page_ + 1) + ary1_.elementCount) % ary1_.elementCount;
                }
                if (canvas_.CheckKeyRepeat((int) EKey.Up)) {
                    scrollValue_ = ((scrollValue_ - 1) + tabs_.Length) % tabs_.Length;
                } else if (canvas_.CheckKeyRepeat((int) EKey.Down)) {
                    scrollValue_ = ((scrollValue_ + 1) + tabs_.Length) % tabs_.Length;
                }
                if (canvas_.CheckKeyPulse((int) EKey.Ok)) {
                    return Pop(-99);
                }
                if (apdat_.IsPushSoftLabel(2)) {
                    return Pop();
                }
                if (apdat_.IsPushSoftLabel(15)) {
                    apdat_.frmGame_.trackingFocus_ =
                        true;
                    return Pop();
                }
            } else if (type_ == TYPE_BEST_RECIPE) {
                if (canvas_.CheckKeyRepeat((int) EKey.Up)) {
                    scrollValue_ = ((scrollValue_ - 1) + tabs_.Length) % tabs_.Length;
                } else if (canvas_.CheckKeyRepeat((int) EKey.Down)) {
                    scrollValue_ = ((scrollValue_ + 1) + tabs_.Length) % tabs_.Length;
                }
                if (canvas_.CheckKeyPulse((int) EKey.Ok)) {
                    return Pop();
                }
                if (apdat_.IsPushSoftLabel(2)) {
                    return Pop();
                }
            } else if (type_ == 24) {
                if (dialog_ != null) {
                    if (dialog_.type_ == TYPE_COMMAND_MENU) {
                        // Menu result 24 swaps dialog_ for a delete confirmation. Because that
                        // prompt is not the command menu type, its answer is picked up by the
                        // result_ == 0 case below on a later update.
                        if (dialog_.result_ == 24) {
                            dialog_ = MakeDialog(LT("『<0>』を\n消去します",
                                    recipe_.name_),
                                BUTTONSTR_HAI_IIE);
                            return Push(dialog_);
                        }
                        // Menu result 25 opens the same rename panel and ban-word check used by
                        // the type 29 screen.
                        if (dialog_.result_ == 25) {
                            panel.MainPanel mainPanel =
                                new panel.MainPanel("料理の名前変更",
                                    recipe_.name_,
                                    14);
                            mainPanel.Show(canvas_, delegate(string name) {
                                if (name != null &&
                                    !recipe_.name_.Equals(name)) {
                                    var instance = data.StreamingData
                                        .GetInstance();
                                    if (instance.CheckIfHaveBanWord(name)) {
                                        Push("不可使用禁用词，请重试");
                                        return;
                                    }
                                    recipe_.name_ = name;
                                }
                            });
                        }
                    } else if (dialog_.type_ == TYPE_POWERUP_INGRITEM) {
                        // After a power-up the recipe objects may have been replaced, so recipe_
                        // and every ary1_ entry are looked up again by id_. Entries the search no
                        // longer finds are removed.
                        recipe_ = apdat_.SearchRecipeInstance(recipe_.id_);
                        // Walking from the end lets RemoveElementAt drop an element without
                        // shifting entries that have not been visited yet.
                        for (int i = ary1_.elementCount - 1; i >= 0; i--) {
                            Recipe recipe = (Recipe) ary1_.elementData[i];
                            recipe = apdat_.SearchRecipeInstance(recipe.id_);
                            if (recipe != null) {
                                ary1_.elementData[i] = recipe;
                            } else {
                                ary1_.RemoveElementAt(i);
                            }
                        }
                        // Keeps page_ within the shortened list; the form closes if nothing is
                        // left to show.
                        page_ = AppData.ClampMax(page_,
                            ary1_.elementCount - 1);
                        if (ary1_.elementCount == 0) {
                            return Pop();
                        }
                    } else if (dialog_.result_ == 0) {
                        // Deletion: the recipe at page_ is cleared from every matching endorse_
                        // slot, removed from recipes_[0] (only the first entry with the same id_),
                        // and then dropped from ary1_.
                        recipe_ = (Recipe) ary1_.elementData[page_];
                        Push(LT("『<0>』を\n消去しました。", recipe_.name_));
                        for (int j = 0; j < apdat_.endorse_.Length; j++) {
                            if (apdat_.endorse_[j] != null &&
                                apdat_.endorse_[j].id_ == recipe_.id_) {
                                apdat_.endorse_[j] = null;
                            }
                        }
                        for (int k = 0; k < apdat_.recipes_[0].elementCount; k++) {
                            Recipe recipe2 =
                                (Recipe) apdat_.recipes_[0].elementData[k];
                            if (recipe2.id_ == recipe_.id_) {
                                apdat_.recipes_[0].RemoveElementAt(k);
                                break;
                            }
                        }
                        ary1_.RemoveElementAt(page_);
                        // For example, deleting page 2 of 3 leaves 2 entries, and ClampMax(2, 1)
                        // moves page_ to 1. Deleting the last entry closes the form.
                        page_ = AppData.ClampMax(page_, ary1_.elementCount - 1);
                        if (ary1_.elementCount == 0) {
                            return Pop();
                        }
                    }
                    dialog_ = null;
                }
                if (canvas_.CheckKeyRepeat((int) EKey.Left)) {
                    page_ = ((page_ - 1) + ary1_.elementCount) % ary1_.elementCount;
                } else if (canvas_.CheckKeyRepeat((int) EKey.Right)) {
                    page_ = ((page_ + 1) + ary1_.elementCount) % ary1_.elementCount;
                }
                if (canvas_.CheckKeyRepeat((int) EKey.Up)) {
                    scrollValue_ = ((scrollValue_ - 1) + tabs_.Length) % tabs_.Length;
                } else if (canvas_.CheckKeyRepeat((int) EKey.Down)) {
                    scrollValue_ = ((scrollValue_ + 1) + tabs_.Length) % tabs_.Length;
                }
                // Refreshed every frame so that Ok and the soft labels below always act on the
                // recipe currently shown.
                recipe_ = (Recipe) ary1_.elementData[page_];
                if (canvas_.CheckKeyPulse((int) EKey.Ok)) {
                    // The item power-up screen is opened only if GetUseItemList returns at least
                    // one item. It receives the recipe, its main ingredient and the item ids.
                    int[] useItemList = apdat_.GetUseItemList();
                    if (useItemList.Length == 0) {
                        return Push(MakeDialog("ｱｲﾃﾑを持っていません"));
                    }
                    dialog_ = new SubForm(TYPE_POWERUP_INGRITEM);
                    dialog_.recipe_ = recipe_;
                    dialog_.ingredient_ =
                        recipe_.GetMainIngredientData();
                    dialog_.list1_ = useItemList;
                    return Push(dialog_);
                }
                if (apdat_.IsPushSoftLabel(2)) {
                    return Pop();
                }
                if (apdat_.IsPushSoftLabel(12)) {
                    // Delete is offered only when CheckOriginal returns true for the recipe;
                    // otherwise soft label 12 does nothing.
                    if (recipe_.CheckOriginal()) {
                        return Push(
                            LT("『<0>』を\n消去します",
                                recipe_.name_),
                            BUTTONSTR_HAI_IIE);
                    }
                } else if (apdat_.IsPushSoftLabel(14)) {
                    dialog_ = new SubForm(TYPE_COMMAND_MENU);
                    dialog_.recipe_ = recipe_;
                    return Push(dialog_);
                }
            } else if (type_ == 26) {
                if (dialog_ != null) {
                    if (dialog_.result_ == 0) {
                        recipe_ =
                            (Recipe) ary1_.elementData[page_];
                        return Pop(1);
                    }
                    dialog_ = null;
                }
                if (canvas_.CheckKeyRepeat((int) EKey.Left)) {
                    page_ = ((page_ - 1) + ary1_.elementCount) % ary1_.elementCount;
                } else if (canvas_.CheckKeyRepeat((int) EKey.Right)) {
                    page_ = ((page_ + 1) + ary1_.elementCount) % ary1_.elementCount;
                }
                if (canvas_.CheckKeyRepeat((int) EKey.Up)) {
                    scrollValue_ = ((scrollValue_ - 1) + tabs_.Length) % tabs_.Length;
                } else if (canvas_.CheckKeyRepeat((int) EKey.Down)) {
                    scrollValue_ = ((scrollValue_ + 1) + tabs_.Length) % tabs_.Length;
                }
                if (canvas_.CheckKeyPulse((int) EKey.Ok) && scrollValue_ == 0) {
                    Recipe recipe =
                        (Recipe) ary1_.elementData[page_];
                    return Push(
                        LT("『<0>』で\nｺﾝｸｰﾙに応募します",
                            recipe.name_),
                        BUTTONSTR_HAI_IIE);
                }
                if (apdat_.IsPushSoftLabel(2)) {
                    return Pop();
                }
            } else if (type_ == TYPE_NEW_INGREDIENT || type_ == TYPE_NEW_BUILD || type_ == TYPE_NEW_CUSTOMER ||
                       type_ == TYPE_NEW_COOKTYPE) {
                // In debug builds, holding key state 64 forces frame_ to 17. The same held key
                // then passes the close check below, so the form closes in that same update.
                if (bririlin.common.cfg.Config.DEBUG_CMD &&
                    canvas_.CheckKeyState(64)) {
                    frame_ = 17;
                }
                if (frame_ >= 17) {
                    apdat_.resCom_.seb[27].Frame();
                    if (canvas_.CheckKeyPulse((int) EKey.Ok) ||
                        (bririlin.common.cfg.Config.DEBUG_CMD &&
                         canvas_.CheckKeyState(64))) {
                        return Pop();
                    }
                }
            } else if (type_ == TYPE_CUSTOMER) {
                // Ok or soft label 2 closes at once, before paging, so these keys never change the
                // tab.
                if (apdat_.IsPushSoftLabel(2) ||
                    canvas_.CheckKeyPulse((int) EKey.Ok)) {
                    return Pop();
                }
                if (canvas_.CheckKeyRepeat((int) EKey.Left)) {
                    page_ = ((page_ - 1) + tabs_.Length) % tabs_.Length;
                } else if (canvas_.CheckKeyRepeat((int) EKey.Right)) {
                    page_ = ((page_ + 1) + tabs_.Length) % tabs_.Length;
                }
                // Scrolling is handled only on pages whose tabs_ entry is 1. There scrollValue_ is
                // clamped between 0 and history_.elementCount - 6, so a history of 10 entries
                // allows positions 0 to 4.
                int num3 = tabs_[page_];
                if (num3 == 1) {
                    if (canvas_.CheckKeyRepeat((int) EKey.Up)) {
                        scrollValue_ = AppData.Clamp(scrollValue_ - 1,
                            0,
                            human_.history_.elementCount - 6);
                    } else if (canvas_.CheckKeyRepeat((int) EKey.Down)) {
                        scrollValue_ = AppData.Clamp(scrollValue_ + 1,
                            0,
                            human_.history_.elementCount - 6);
                    }
                }
            } else if (type_ == TYPE_SHOPINFO) {
                // The old page is kept so that scroll position and selection can be reset whenever
                // Left or Right actually changes the page.
                int num5 = page_;
                if (canvas_.CheckKeyRepeat((int) EKey.Left)) {
                    page_ = ((page_ - 1) + 2) % 2;
                } else if (canvas_.CheckKeyRepeat((int) EKey.Right)) {
                    page_ = ((page_ + 1) + 2) % 2;
                }
                if (num5 != page_) {
                    scrollValue_ = 0;
                    select_ = 0;
                }
                // Page 0 is a three-row menu whose rows open the top-10, best recipe and upkeep
                // forms. Page 1 scrolls through recordReports_.
                if (page_ == 0) {
                    if (canvas_.CheckKeyRepeat((int) EKey.Up)) {
                        select_ = ((select_ - 1) + 3) % 3;
                    }
                    if (canvas_.CheckKeyRepeat((int) EKey.Down)) {
                        select_ = ((select_ + 1) + 3) % 3;
                    }
                    if (canvas_.CheckKeyPulse((int) EKey.Ok)) {
                        if (select_ == 0) {
                            return Push(new SubForm(TYPE_FACILITY_TOP10));
                        }
                        if (select_ == 1) {
                            return Push(new SubForm(TYPE_BEST_RECIPE));
                        }
                        if (select_ == 2) {
                            return Push(new SubForm(TYPE_UPKEEP));
                        }
                    }
                } else if (page_ == 1) {
                    ScrollControl(apdat_.recordReports_.Length, 1);
                }
                if (apdat_.IsPushSoftLabel(2)) {
                    return Pop();
                }
            } else if (type_ == TYPE_ORG_BASELIST) {
                if (dialog_ != null) {
                    // If the detail form closed without a result, the grid cursor moves to the
                    // page the player browsed to there and the scroll is updated to match. Any
                    // other result is passed straight up through Pop.
                    if (dialog_.result_ == -1) {
                        select_ = dialog_.page_;
                        ScrollUpdateTable(ary1_.elementCount, 7);
                    } else {
                        return Pop(dialog_.result_);
                    }
                    dialog_ = null;
                }
                ScrollControlTable(ary1_.elementCount, 7);
                if (canvas_.CheckKeyPulse((int) EKey.Ok)) {
                    // select_ can sit on a cell past the end of ary1_, so Ok is ignored unless it
                    // points at a real entry.
                    if (select_ < ary1_.elementCount) {
                        dialog_ = new SubForm(TYPE_ORG_BASESEL);
                        dialog_.ary1_ = ary1_;
                        dialog_.page_ = select_;
                        dialog_.value2_ = value2_;
                        return Push(dialog_);
                    }
                } else {
                    if (apdat_.IsPushSoftLabel(2)) {
                        return Pop();
                    }
                    if (apdat_.IsPushSoftLabel(11)) {
                        // Soft label 11 cycles value1_ through the tab count, wrapping back to 0.
                        value1_ = (value1_ + 1) % tabs_.Length;
                    }
                }
            } else if (type_ == TYPE_ORG_BASESEL) {
                if (dialog_ != null) {
                    // Any return from the recipe editor, whatever its result, closes this form
                    // with the same result.
                    return Pop(dialog_.result_);
                }
                if (canvas_.CheckKeyRepeat((int) EKey.Left)) {
                    page_ = ((page_ - 1) + ary1_.elementCount) % ary1_.elementCount;
                } else if (canvas_.CheckKeyRepeat((int) EKey.Right)) {
                    page_ = ((page_ + 1) + ary1_.elementCount) % ary1_.elementCount;
                }
                ScrollControl(tabs_.Length, 1);
                // Before the editor opens, checks run in a fixed order, and each failure runs its
                // own event and keeps the form open. They are: a trial already running, no
                // buildings in modelTable_[27], no staff, no building with buildWait_ at or below
                // 0, and value2_ below the main ingredient's cookDifficulty_.
                if (canvas_.CheckKeyPulse((int) EKey.Ok) &&
                    scrollValue_ == 0) {
                    if (apdat_.trialRecipe_ != null) {
                        apdat_.ExecEvent(119,
                            java.lang.JString.ValueOf(
                                apdat_.GetTrialRatio()));
                        return true;
                    }
                    if (apdat_.map_.modelTable_[27].elementCount ==
                        0) {
                        apdat_.ExecEvent(123);
                        return true;
                    }
                    if (apdat_.staves_.elementCount == 0) {
                        apdat_.ExecEvent(118);
                        return true;
                    }
                    // Counts buildings that have finished building; at least one is needed before
                    // the staff check passes.
                    int num10 = 0;
                    for (int i = 0;
                        i < apdat_.map_.modelTable_[27].elementCount;
                        i++) {
                        if (((Building) apdat_.map_.modelTable_[27]
                                .elementData[i]).buildWait_ <= 0) {
                            num10++;
                        }
                    }
                    if (num10 == 0) {
                        apdat_.ExecEvent(124);
                        return true;
                    }
                    Recipe recipe3 =
                        (Recipe) ary1_.elementData[page_];
                    var mainIngredientData =
                        recipe3.GetMainIngredientData();
                    if (value2_ < mainIngredientData.cookDifficulty_) {
                        apdat_.ExecEvent(254);
                        return true;
                    }
                    // A money shortfall is only reported here; the cost is actually charged in the
                    // editor when the trial starts.
                    if (!apdat_.CheckMoney(
                        mainIngredientData.GetDevelopCost())) {
                        return Push("費用が不足しています");
                    }
                    dialog_ = new SubForm(TYPE_RECIPE_EDITOR);
                    dialog_.recipe_ = recipe3;
                    return Push(dialog_);
                }
                if (apdat_.IsPushSoftLabel(2)) {
                    return Pop();
                }
            } else if (type_ == TYPE_RECIPE_EDITOR) {
                // Trial setup screen. ary1_ holds the selected staff ids as JInteger values and is
                // rebuilt from the type 28 toggle list each time that list closes.
                if (dialog_ != null) {
                    if (dialog_.type_ == 28) {
                        // The list is rebuilt rather than edited, so the selection is exactly the
                        // entries whose list2_ flag is 1 at close time.
                        ary1_ = new FastVector();
                        for (int j = 0;
                            j < dialog_.list2_.Length;
                            j++) {
                            if (dialog_.list2_[j] == 1) {
                                ary1_.AddElement(
                                    new java.lang.JInteger(
                                        dialog_.list1_[j]));
                            }
                        }
                    }
                    dialog_ = null;
                }
                if (canvas_.CheckKeyRepeat((int) EKey.Up)) {
                    select_ = ((select_ - 1) + 2) % 2;
                } else if (canvas_.CheckKeyRepeat((int) EKey.Down)) {
                    select_ = ((select_ + 1) + 2) % 2;
                }
                if (canvas_.CheckKeyPulse((int) EKey.Ok)) {
                    // Row 0 opens the staff picker. It lists only staff whose state_ is 1, sorted
                    // by the bubble pass below, with flags pre-set for the staff already in ary1_.
                    if (select_ == 0) {
                        dialog_ = new SubForm(28);
                        dialog_.recipe_ = recipe_;
                        FastVector fastVector1 =
                            new FastVector();
                        for (int k = 0;
                            k < apdat_.staves_.elementCount;
                            k++) {
                            data.Character character =
                                (data.Character) apdat_.staves_
                                    .elementData[k];
                            if (character.state_ == 1) {
                                fastVector1.AddElement(
                                    new java.lang.JInteger(
                                        character.id_));
                            }
                        }
                        // Each pass bubbles the larger key toward the front, giving descending
                        // order of status_[1]. Staff whose id matches save_.ints[80] or [81], the
                        // slots filled when a trial starts, get 1000 added and so sort first. For
                        // example, statuses 30 and 50 swap to put 50 first, but a matching staff
                        // with status 10 scores 1010 and stays ahead of both.
                        for (int l = 0;
                            l < fastVector1.elementCount - 1;
                            l++) {
                            for (int m = fastVector1.elementCount - 1;
                                m > l;
                                m--) {
                                data.Character character2 = apdat_
                                    .characters_[
                                        ((java.lang.JInteger)
                                            fastVector1.elementData[m - 1]).IntValue()];
                                data.Character character3 = apdat_
                                    .characters_[
                                        ((java.lang.JInteger)
                                            fastVector1.elementData[m]).IntValue()];
                                int num17 = character2.status_[1];
                                if (character2.id_ ==
                                    apdat_.save_.ints[80] ||
                                    character2.id_ ==
                                    apdat_.save_.ints[81]) {
                                    num17 += 1000;
                                }
                                int num18 = character3.status_[1];
                                if (character3.id_ ==
                                    apdat_.save_.ints[80] ||
                                    character3.id_ ==
                                    apdat_.save_.ints[81]) {
                                    num18 += 1000;
                                }
                                if (num17 < num18) {
                                    AppData.ArrayChange(fastVector1,
                                        m - 1,
                                        m);
                                }
                            }
                        }
                        dialog_.list1_ =
                            apdat_.IntegerFastVectorToIntAry(fastVector1);
                        dialog_.list2_ =
                            new int[dialog_
                                .list1_.Length];
                        // Marks every current member as selected by finding its index in the
                        // sorted id list. AppData.Search is expected to find each one, because
                        // ary1_ was built from the same staff.
                        for (int n = 0;
                            n < ary1_.elementCount;
                            n++) {
                            int num20 =
                                ((java.lang.JInteger)
                                    ary1_.elementData[n]).IntValue();
                            int num21 =
                                AppData.Search(dialog_.list1_,
                                    num20);
                            dialog_.list2_[num21] = 1;
                        }
                        return Push(dialog_);
                    }
                    // Row 1 starts a trial. It needs at least one member, a combined cook power
                    // not below the ingredient's cookDifficulty_, and enough money; the develop
                    // cost is then subtracted with 5 passed to SubMoney.
                    if (select_ == 1) {
                        if (ary1_.elementCount == 0) {
                            return Push("職人を最低１人参加させてください");
                        }
                        int cookPower =
                            apdat_.GetCookPower(ary1_);
                        int judgePower =
                            apdat_.GetJudgePower(ary1_);
                        data.IngredientData mainIngredientData =
                            recipe_.GetMainIngredientData();
                        if (cookPower <
                            mainIngredientData
                                .cookDifficulty_) {
                            apdat_.ExecEvent(254);
                            return true;
                        }
                        int developCost =
                            mainIngredientData.GetDevelopCost();
                        if (!apdat_.CheckMoney(developCost)) {
                            return Push("お金が足りません");
                        }
                        apdat_.SubMoney(
                            mainIngredientData.GetDevelopCost(),
                            5);
                        // The selected list itself is stored as trialStaves_, and the talker is
                        // chosen from it into save_.ints[9] before event 117 runs.
                        apdat_.trialStaves_ = ary1_;
                        apdat_.save_.ints[9] =
                            apdat_.GetTrialTalker();
                        apdat_.ExecEvent(117);
                        // num22 hands the buildings in modelTable_[27] out in order, one per staff
                        // member, by setting each member's trialRoom_.
                        int num22 = 0;
                        for (int num23 = 0;
                            num23 < ary1_.elementCount;
                            num23++) {
                            data.Character character4 =
                                apdat_.characters_[
                                    ((java.lang.JInteger)
                                        ary1_.elementData[num23]).IntValue()];
                            Human human =
                                apdat_.SearchHuman(character4.id_);
                            // A staff member without a Human is created and set to state 1. An
                            // existing one keeps its script only if script 5 is found with a
                            // second value of 1; otherwise its script and queue are cleared. Any
                            // sushi_ it holds is sent Back() and dropped.
                            if (human == null) {
                                human = apdat_.CreateHuman(0,
                                    character4.id_);
                                human.ChangeState(1);
                            } else {
                                bool flag = true;
                                int num24 =
                                    human.SearchScript(5);
                                if (num24 != -1) {
                                    int[] array2 =
                                        (int[]) human.script_
                                            .elementData[num24];
                                    if (array2[1] == 1) {
                                        flag = false;
                                    }
                                }
                                if (flag) {
                                    human.ClearScript();
                                    human.ClearQueue();
                                }
                                if (human.sushi_ != null) {
                                    human.sushi_.Back();
                                }
                                human.sushi_ = null;
                            }
                            human.trialRoom_ =
                                (Building) apdat_.map_.modelTable_[27]
                                    .elementData[num22];
                            num22++;
                        }
                        // The trial counter in save_.ints[25] is increased first, so the new trial
                        // recipe's id_ and numbered name both use the new value.
                        apdat_.save_.ints[25]++;
                        Recipe recipe5 =
                            new Recipe();
                        apdat_.trialRecipe_ = recipe5;
                        // The trial recipe copies the source recipe and then resets every element
                        // to rank 1 with 0 points, and quality and value to rank 1.
                        recipe5.Copy(recipe_);
                        for (int num25 = 0;
                            num25 <
                            recipe5.elementRank_.Length;
                            num25++) {
                            recipe5.elementRank_[num25] = 1;
                            recipe5.elementsPoint_[num25] = 0;
                        }
                        recipe5.qualityRank_ = 1;
                        recipe5.valueRank_ = 1;
                        recipe5.id_ = apdat_.save_.ints[25];
                        recipe5.name_ =
                            LT("試作品 <0>号",
                                (long) apdat_.save_.ints[25]) + "\b";
                        // Trial progress state is reset: the ingredient list is emptied, progress
                        // is set to -1, mode to 0, and all four trial arrays are zeroed. Then the
                        // first contents slot is seeded with rank 2 and ratio 50, and a blank
                        // two-int entry is added before NextTrialRecipeProgress advances.
                        apdat_.trialIngredients_ =
                            new FastVector();
                        apdat_.trialIngredientProgress_ = -1;
                        apdat_.trialMode_ = 0;
                        AppData.ArrayInit(apdat_.trialStatusEffect_,
                            0);
                        AppData.ArrayInit(apdat_.trialStatusAdd_, 0);
                        AppData.ArrayInit(
                            apdat_.trialStatusRankUpEffect_,
                            0);
                        AppData.ArrayInit(
                            apdat_.trialRankUpQualityValue_,
                            0);
                        apdat_.save_.ints[31] = 0;
                        apdat_.trialRecipe_.contentsRank_[0][0] = 2;
                        apdat_.trialRecipe_.contentsRatio_[0][0] = 50;
                        apdat_.trialIngredients_
                            .AddElement(new int[2]);
                        apdat_.NextTrialRecipeProgress();
                        // Slots 80 and 81 are cleared to -1, then the trial staff ids are written
                        // from slot 80 onward. These are the slots the staff sort above reads when
                        // giving staff priority.
                        apdat_.save_.ints[81] =
                            apdat_.save_.ints[80] = -1;
                        for (int num26 = 0;
                            num26 < apdat_.trialStaves_.elementCount;
                            num26++) {
                            apdat_.save_.ints[80 +
                                              num26] =
                                ((java.lang.JInteger)
                                    apdat_.trialStaves_
                                        .elementData[num26]).IntValue();
                        }
                        // Closes with -99 once the trial is fully set up.
                        return Pop(-99);
                    }
                } else if (apdat_.IsPushSoftLabel(2)) {
                    return Pop();
                }
            } else if (type_ == TYPE_SHOP) {
                if (dialog_ != null) {
                    // While a child answered with 0 the shop does nothing more, and dialog_ stays
                    // set.
                    if (dialog_.result_ == 0) {
                        return true;
                    }
                    dialog_ = null;
                }
                frame_ = (frame_ + 1) % 20;
                if (ary1_.elementCount > 0) {
                    ScrollControl(ary1_.elementCount, 5);
                }
                if (canvas_.CheckKeyPulse((int) EKey.Ok)) {
                    if (ary1_.elementCount > 0) {
                        // A purchase subtracts price_ with 2 passed to SubMoney and counts the
                        // buy. It uses up one of the saleNum_ copies when that is above 0, raises
                        // the price when purchaseData_[1] is positive, and adds stock only for
                        // items flagged FLAG_USE.
                        data.ItemData itemData = apdat_.itemData_[
                            ((java.lang.JInteger) ary1_.elementData[
                                select_]).IntValue()];
                        if (!apdat_.CheckMoney(
                            itemData.price_)) {
                            return Push(
                                MakeDialog(
                                    "お金が足りません"));
                        }
                        apdat_.SubMoney(itemData.price_, 2);
                        itemData.buyNum_++;
                        if (type_ == TYPE_SHOP &&
                            itemData.saleNum_ > 0) {
                            itemData.saleNum_--;
                        }
                        if (itemData.purchaseData_[1] > 0) {
                            itemData.RaisePrice();
                        }
                        if (itemData.Check(data.ItemData.FLAG_USE)) {
                            itemData.stock_++;
                        }
                        // Once saleNum_ reaches 0, every list entry with that item's id is
                        // removed, walking backward so that removals do not skip entries.
                        if (itemData.saleNum_ == 0) {
                            for (int i = ary1_.elementCount - 1;
                                i >= 0;
                                i--) {
                                int num28 =
                                    ((java.lang.JInteger)
                                        ary1_.elementData[i]).IntValue();
                                if (num28 == itemData.id_) {
                                    ary1_.RemoveElementAt(i);
                                }
                            }
                        }
                        // The item's purchase script runs right away. A non-null returned form
                        // stops the generic purchase events below, apart from event 197.
                        SubForm subForm =
                            apdat_.ExecuteScript(
                                itemData.purchaseScript_,
                                true, (string) null, (int[]) null, 0);
                        // When the list is empty, event 141 runs, event 137 is marked as seen
                        // without running, new_ flags are cleared, and the shop closes.
                        if (ary1_.elementCount == 0) {
                            apdat_.ExecEvent(141);
                            if (!apdat_.CheckAlreadyEvent(137)) {
                                apdat_.eventNum_[137] = 1;
                            }
                            for (int j = 0;
                                j < list2_.Length;
                                j++) {
                                if (list2_[j] > 0) {
                                    apdat_.itemData_[j].new_ =
                                        false;
                                }
                            }
                            return Pop();
                        }
                        select_ = AppData.ClampMax(select_,
                            ary1_.elementCount - 1);
                        ScrollUpdate(ary1_.elementCount, 5);
                        // Sums buyNum_ over all items. Event 197 fires once the total reaches 56,
                        // and 198 only after 197 has run and the total reaches 150. Otherwise
                        // event 140 follows an ordinary purchase.
                        int num29 = 0;
                        for (int l = 0;
                            l < apdat_.itemData_.Length;
                            l++) {
                            if (apdat_.itemData_[l].buyNum_ > 0) {
                                num29 += apdat_.itemData_[l]
                                    .buyNum_;
                            }
                        }
                        if (!apdat_.CheckAlreadyEvent(197) &&
                            num29 >= 56) {
                            apdat_.ExecEvent(197, (string) null, (int[]) null);
                        } else if (apdat_.CheckAlreadyEvent(197) &&
                                   !apdat_.CheckAlreadyEvent(198) &&
                                   num29 >= 150) {
                            if (subForm == null) {
                                apdat_.ExecEvent(198, (string) null, (int[]) null);
                            }
                        } else if (subForm == null) {
                            apdat_.ExecEvent(140);
                        }
                    }
                } else if (apdat_.IsPushSoftLabel(2)) {
                    // Leaving the shop runs event 137 once and clears the new_ flag of each item
                    // marked in list2_.
                    if (!apdat_.CheckAlreadyEvent(137)) {
                        apdat_.ExecEvent(137, (string) null, (int[]) null);
                    }
                    for (int num31 = 0;
                        num31 < list2_.Length;
                        num31++) {
                        if (list2_[num31] > 0) {
                            apdat_.itemData_[num31].new_ = false;
                        }
                    }
                    return Pop();
                }
            } else if (type_ == TYPE_POWERUP_INGRLIST) {
                if (dialog_ != null) {
                    if (dialog_.result_ != -1) {
                        return Pop(dialog_.result_);
                    }
                    select_ = dialog_.page_;
                    ScrollUpdateTable(list1_.Length, 6);
                    dialog_ = null;
                }
                ScrollControlTable(list1_.Length, 6);
                if (canvas_.CheckKeyPulse((int) EKey.Ok)) {
                    if (select_ < list1_.Length) {
                        dialog_ = new SubForm(TYPE_POWERUP_INGRSELECT);
                        dialog_.list1_ = list1_;
                        dialog_.list2_ =
                            apdat_.GetUseItemList();
                        dialog_.page_ = select_;
                        return Push(dialog_);
                    }
                } else {
                    if (apdat_.IsPushSoftLabel(2)) {
                        return Pop();
                    }
                    if (apdat_.IsPushSoftLabel(11)) {
                        tab_ = (tab_ + 1) % tabs_.Length;
                    }
                }
            } else if (type_ == TYPE_RECIPE_EDITOR_INGREDIENT) {
                ScrollControlTable(list1_.Length, 6);
                if (canvas_.CheckKeyPulse((int) EKey.Ok)) {
                    if (select_ < list1_.Length) {
                        return Pop(
                            list1_[select_] == -1
                                ? -99
                                : list1_[select_]);
                    }
                } else {
                    if (apdat_.IsPushSoftLabel(2)) {
                        return Pop();
                    }
                    if (apdat_.IsPushSoftLabel(11)) {
                        tab_ = (tab_ + 1) % tabs_.Length;
                    }
                }
            } else if (type_ == TYPE_INGREDIENT_LIST) {
                if (dialog_ != null) {
                    select_ = dialog_.page_;
                    ScrollControlTable(list1_.Length, 6);
                    dialog_ = null;
                }
                ScrollControlTable(list1_.Length, 6);
                if (canvas_.CheckKeyPulse((int) EKey.Ok)) {
                    if (select_ < list1_.Length &&
                        list1_[select_] != -1) {
                        dialog_ = new SubForm(27);
                        dialog_.list1_ = list1_;
                        dialog_.page_ = select_;
                        return Push(dialog_);
                    }
                } else {
                    if (apdat_.IsPushSoftLabel(2)) {
                        return Pop();
                    }
                    if (apdat_.IsPushSoftLabel(11)) {
                        tab_ = (tab_ + 1) % tabs_.Length;
                    }
                }
            } else if (type_ == TYPE_POWERUP_INGRSELECT || type_ == 27) {
                // The child form is kept in a local so that the finally block clears dialog_ only
                // if it still refers to that child. If dialog_ was set to another form while the
                // branch ran, that newer reference is kept.
                if (dialog_ != null) {
                    SubForm subForm =
                        dialog_;
                    try {
                        if (type_ == TYPE_POWERUP_INGRSELECT) {
                            return Pop(dialog_.result_);
                        }
                        // In the type 27 view, answer 0 levels up the shown ingredient. Its
                        // GetLevelupData() cost comes out of save_.ints[45], clamped to 0 through
                        // 999, so 120 minus 150 leaves 0, and then the level-up form is pushed.
                        if (dialog_.result_ == 0) {
                            data.IngredientData ingredientData =
                                apdat_.ingredientData_[
                                    list1_[page_]];
                            apdat_.save_.ints[45] =
                                AppData.Clamp(
                                    apdat_.save_.ints[45] -
                                    ingredientData
                                        .GetLevelupData(),
                                    0, 999);
                            SubForm subForm2 =
                                new SubForm(TYPE_LEVELUP_INGREXEC);
                            subForm2
                                .ingredient_ =
                                ingredientData;
                            return Push(subForm2);
                        }
                    } finally {
                        if (dialog_ == subForm) {
                            dialog_ = null;
                        }
                    }
                }
                // Left and Right step through list1_ with wraparound; list1_ must not be empty.
                if (canvas_.CheckKeyRepeat((int) EKey.Left)) {
                    page_ = ((page_ - 1) + list1_.Length) % list1_.Length;
                } else if (canvas_.CheckKeyRepeat((int) EKey.Right)) {
                    page_ = ((page_ + 1) + list1_.Length) % list1_.Length;
                }
                ScrollControl(tabs_.Length, 1);
                if (canvas_.CheckKeyPulse((int) EKey.Ok) &&
                    scrollValue_ == 0) {
                    // In power-up mode, Ok opens the item list for this ingredient using the item
                    // ids held in list2_; the type 27 view just closes.
                    data.IngredientData ingredientData2 =
                        apdat_.ingredientData_[list1_[page_]];
                    if (type_ == TYPE_POWERUP_INGRSELECT) {
                        dialog_ = new SubForm(TYPE_POWERUP_INGRITEM);
                        dialog_
                            .ingredient_ =
                            ingredientData2;
                        dialog_.list1_ = list2_;
                        Push(dialog_);
                    } else if (type_ == 27) {
                        return Pop();
                    }
                } else if (apdat_.IsPushSoftLabel(2)) {
                    return Pop();
                }
            } else if (type_ == TYPE_POWERUP_INGRITEM || type_ == TYPE_POWERUP_FACIITEM) {
                if (dialog_ != null) {
                    if (dialog_.type_ == TYPE_POWERUP_INGREXEC) {
                        recipe_ = dialog_.recipe_;
                    }
                    dialog_ = null;
                }
                ScrollControl(list1_.Length, 5);
                if (canvas_.CheckKeyPulse((int) EKey.Ok)) {
                    if (select_ < list1_.Length) {
                        data.ItemData itemData2 = apdat_
                            .itemData_[list1_[select_]];
                        // Stock is checked and one item is used before the power-up form opens, so
                        // the item stays spent whatever that form does.
                        if (itemData2.stock_ <= 0) {
                            return Push("そのｱｲﾃﾑは持っていません");
                        }
                        itemData2.stock_--;
                        // The ingredient variant passes on ingredient_ and recipe_; the facility
                        // variant passes on chipModel_ and mapchip_. Both pass the chosen item.
                        if (type_ == TYPE_POWERUP_INGRITEM) {
                            dialog_ = new SubForm(
                                TYPE_POWERUP_INGREXEC);
                            dialog_
                                .ingredient_ =
                                ingredient_;
                            dialog_.recipe_ =
                                recipe_;
                        } else {
                            dialog_ = new SubForm(TYPE_POWERUP_FACIEXEC);
                            dialog_.chipModel_ =
                                chipModel_;
                            dialog_.mapchip_ =
                                mapchip_;
                        }
                        dialog_.itemData_ =
                            itemData2;
                        return Push(dialog_);
                    }
                } else if (apdat_.IsPushSoftLabel(2)) {
                    return Pop();
                }
            } else {
                // Every type not handled above is processed by _update3, which returns its own
                // result.
                return _update3();
            }
            // Reached only when a branch did not return. The soft labels are refreshed for the
            // current state before the form reports that it stays open.
            SetSoftlabel();
            
            return true;
        }
    }
}
