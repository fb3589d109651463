/*
 * Draws the contest screen into a 240-by-240 area and also handles the form's resume, finish and
 * state-change bookkeeping. DrawContest reads the contest fields (task, frame, judged contestant,
 * winner, and the per-judge and per-contestant task arrays). From them it draws a backdrop, a
 * clipped dish preview, a message panel and a score table. It then builds a stage scene as a list
 * of int arrays, orders them by a depth value and draws each one by its kind. ChangeState resets
 * per-state fields and refreshes the soft labels through SetStateSoftLabel, which takes label
 * indices from softLabels_ and overrides them in the build states.
 */
using bririlin.unity.ui;
using bririlin.unity.util;
using surface;
using main;
using data;

namespace form
{
    public partial class GameForm : MyFormBase
    {
        void DrawContest(Graphics g)
        {
            // The contest entry is chosen by save_.ints[40], so that value must index
            // contestData_.
            ContestData contestData = apdat_.contestData_[apdat_.save_.ints[40]];
            g.SetColor(0, 0, 0);
            // Blacks out the whole 240x240 area before the backdrop is drawn at the origin.
            g.FillRect(0, 0, 240, 240);
            int ux = 0;
            int uy = 0;
            int uh = 140;
            apdat_.resContest_.DrawSeb(g, ux, uy, 0);
            g.SetColor(255, 255, 255);
            g.DrawStringBold(contestData.name_, 120, 6, Graphics.GetColorOfRGB(0,76,255), 2);
            int lx = 78;
            int ly = 40;
            int lw = 80;
            int lh = 51;
            // The clip keeps the dish preview and its translucent white overlay inside the 80x51
            // box at (78,40).
            g.SetClip(lx, ly, lw, lh);
            // The judged contestant's dish is shown only while contestJudgNo_ is in range, and
            // only once task 3 has run 20 frames or while the task is 4 or 5. For example, task 3
            // at frame 19 shows nothing.
            if (contestJudgNo_ < contestRecipe_.Length && (contestTask_ == 3 && contestFrame_ >= 20 || 4 <= contestTask_ && contestTask_ <= 5))
            {
                game.Recipe rec = contestRecipe_[contestJudgNo_];
                apdat_.DrawCooks(g, lx + lw / 2, ly + lh - 25, rec.cookType_, rec.contents_, true, 0, 0, false);
            }
            // From task 8 on, the winner's dish is drawn. If the first condition also holds, it
            // lands on top of the judged dish.
            if (contestTask_ >= 8)
            {
                game.Recipe rec = contestRecipe_[contestWinner_];
                apdat_.DrawCooks(g, lx + lw / 2, ly + lh - 25, rec.cookType_, rec.contents_, true, 0, 0, false);
            }
            // Switches render mode for the white fill over the box, then returns to mode 0 before
            // the clip is cleared.
            g.SetRenderMode(1, 50, 205);
            g.SetColor(255, 255, 255);
            g.FillRect(lx, ly, lw, lh);
            g.SetRenderMode(0, 255, 0);
            g.ClearClip();

            int mx = 0;
            int my = uy + uh + 16;
            // Each layer bobs by one pixel because loopCounter_/15%2 flips between 0 and 1 every
            // 15 ticks. The offsets 0, 6, 4 and 13 stagger the phases: at loopCounter_ 9 the
            // layers sit at 0, 1, 0, 1.
            apdat_.resContest_.DrawSeb(g, mx, my + loopCounter_ / 15 % 2, 2, 2);
            apdat_.resContest_.DrawSeb(g, mx, my + (loopCounter_ + 6) / 15 % 2, 2, 3);
            my = uy + uh + 10;
            apdat_.resContest_.DrawSeb(g, mx, my + (loopCounter_ + 4) / 15 % 2, 2, 0);
            apdat_.resContest_.DrawSeb(g, mx, my + (loopCounter_ + 13) / 15 % 2, 2, 1);

            int gx = 0;
            int gy = 240 - 54;
            int gh = 38;
            // The message panel sits gh (38) above the score table, at y 186-38 = 148.
            int jy = gy - gh;
            apdat_.resContest_.DrawSeb(g, gx, jy, 5, 0);
            // -1 draws only the empty panel base; -2 draws a resContest_ sprite as the speaker;
            // any other value is a character index for DrawHuman with contestMsgFace_.
            if (contestMsgChara_ == -1)
            {
            }
            else if (contestMsgChara_ == -2)
            {
                apdat_.resContest_.DrawSeb(g, 12, jy + gh, 1, 1);
            }
            else
            {
                apdat_.DrawHuman(g, 12, jy + gh, 1, 2, contestMsgChara_, 0, -1, contestMsgFace_, null);
            }
            if (contestMsgChara_ != -1)
            {
                apdat_.resContest_.DrawSeb(g, gx, jy, 5, 1);
                if (contestMsgLay_ != null)
                {
                    contestMsgLay_.Draw(g, 28, jy + 3);
                }
            }

            apdat_.resContest_.DrawSeb(g, gx, gy, 4, 0);
            // Rows are 16 px apart from gy+5. A row is highlighted (highlight sprite plus black
            // text) when it is the judged contestant from task 2 on, or the winner from task 8 on.
            // A display value of -1 is shown as "-".
            for (int i = 0; i < contestDisplay_.Length; i++)
            {
                int ty = gy + 5 + i * 16;
                bool flag = false;
                if (contestJudgNo_ == i && contestTask_ >= 2)
                {
                    flag = true;
                }
                if (contestTask_ >= 8 && contestWinner_ == i)
                {
                    flag = true;
                }
                if (flag)
                {
                    apdat_.resContest_.DrawSeb(g, gx, gy, 4, 1 + i);
                }
                g.SetColor(255, 255, 255);
                if (flag)
                {
                    g.SetColor(0, 0, 0);
                }
                apdat_.resCom_.DrawSebAnchor(g, 46, ty + 11, 71, i + 1, 64);
                g.DrawString(apdat_.characters_[contestChara_[i]].name_, 62, ty, 17);
                if (contestDisplay_[i] == -1)
                {
                    g.DrawString("-", 185, ty, 4);
                }
                else
                {
                    g.DrawString(contestDisplay_[i].ToString(), 185, ty, 4);
                }
            }

            // Each stage item is [kind, x, y, depth, d, e, ...], with y relative to baseY. A depth
            // of int.MaxValue is replaced by the item's y before sorting. Kinds: 0 resContest_
            // sprite, 1 and 3 DrawHuman, 2 score bubble, 4 plate/dish, 5 resGame_ sprite, 6
            // DrawFukidashi.
            FastVector drawItems = new FastVector();
            drawItems.AddElement(new int[] { 0, 0, 0, 0, 3, 0 });
            drawItems.AddElement(new int[] { 0, 161, 0, 0, 3, 1 });
            drawItems.AddElement(new int[] { 0, 145, 0, int.MaxValue, 1, 0 });

            // baseY is 0+140-20 = 120, so an item y of -5 lands at screen y 115.
            int baseY = uy + uh - 20;
            int JUDGX = 180;
            int JUDGAH = 22;

            for (int i = 0; i < contestData.judge_.Length; i++)
            {
                int judge = contestData.judge_[i];

                int face = -1;
                // Judges step 22 px right from x 180, giving 180, 202 and 224 for three judges.
                int jx = JUDGX + i * JUDGAH;
                int tx = -5;

                // A null task leaves the judge in the default pose; otherwise [0] is the task type
                // and [1] its step counter.
                int[] task = contestJudgTask_[i];
                int clientWait = 12;
                int vg = 0;
                if (task != null)
                {
                    int t = task[0];
                    int s = task[1];
                    if (t == 1)
                    {
                        // For type 1 the step s is cut into windows of `lessons` steps: 10 for the
                        // last contestant, 5 otherwise. Across nine windows vg runs 0, 2, 3, 4, 5,
                        // 4, 5, 4, 5, then falls back to 0 with clientWait 12. For example, with
                        // lessons 5 and s 23, s fails <5, <10, <15 and <20 and passes <25, giving
                        // vg 5.
                        int lessons = 10;
                        if (contestJudgNo_ != contestChara_.Length - 1)
                        {
                            lessons = 5;
                        }

                        clientWait = 24;

                        int v;
                        if (s < (v = 0 + lessons))
                        {
                            vg = 0;
                        }
                        else if (s < (v = v + lessons))
                        {
                            vg = 2;
                        }
                        else if (s < (v = v + lessons))
                        {
                            vg = 3;
                        }
                        else if (s < (v = v + lessons))
                        {
                            vg = 4;
                        }
                        else if (s < (v = v + lessons))
                        {
                            vg = 5;
                        }
                        else if (s < (v = v + lessons))
                        {
                            vg = 4;
                        }
                        else if (s < (v = v + lessons))
                        {
                            vg = 5;
                        }
                        else if (s < (v = v + lessons))
                        {
                            vg = 4;
                        }
                        else if (s < (v = v + lessons))
                        {
                            vg = 5;
                        }
                        else
                        {
                            clientWait = 12;
                            vg = 0;
                        }
                    }
                    else if (t == 2)
                    {
                        // Type 2 with a non-negative step queues a score bubble 30 px above the
                        // judge at depth 2. It shows this judge's score for the judged contestant
                        // and swaps in the matching face.
                        if (s >= 0 && contestJudgNo_ < contestJudgeScore_.Length)
                        {
                            drawItems.AddElement(new int[] { 2, jx, tx - 30, 2, 26, contestJudgeScore_[contestJudgNo_][i] });
                            face = contestJudgeFace_[contestJudgNo_][i];
                        }
                    }
                }

                // Every judge is queued at depth 1, with clientWait and vg passed to DrawHuman as
                // d and e.
                drawItems.AddElement(new int[] { 1, jx, tx, 1, clientWait, vg, judge, face });
                if (contestJudgTask_[i] != null)
                {
                    int t = contestJudgTask_[i][0];
                    // Judge types 0 and 1 also queue a kind-4 dish 10 px left of the judge. e is 1
                    // (plate and dishes) for type 0 and 0 (plate only) for type 1.
                    if (t == 0 || t == 1)
                    {
                        drawItems.AddElement(new int[] { 4, jx - 10, tx - 2, 2, contestJudgNo_, (t == 0) ? 1 : 0 });
                    }
                }
            }

            // Contestants default to act 7, frame 0. Only the first queued task of each contestant
            // is read, as tid = [type, step, ...].
            for (int i = 0; i < contestChara_.Length; i++)
            {
                int kind = contestChara_[i];
                int act = 7;
                int frame = 0;

                if (contestCharaTask_[i].elementCount > 0)
                {
                    int[] tid = (int[])contestCharaTask_[i].elementData[0];
                    int t = tid[0];
                    int v = tid[1];
                    int tx = contestPos_[i][0] + 5;
                    int ty = -10;
                    int ostateY = 9;

                    int ax = contestPos_[i][0] + 5;
                    int ay = -8;
                    int aoy = 9;
                    // Type 0 timeline by step v. At v 0 it is idle with sprite 39. For v 1..29 it
                    // uses act 81 with the frame flipping every 3 steps, held at 0 below 6; frame
                    // 1 adds an overlay one depth deeper.
                    if (t == 0)
                    {
                        if (v == 0)
                        {
                            act = 7;
                            drawItems.AddElement(new int[] { 5, tx, ty, ostateY, 39, 0 });
                        }
                        else if (v < 30)
                        {
                            act = 81;
                            frame = v / 3 % 2;
                            if (v < 6)
                            {
                                frame = 0;
                            }
                            if (frame == 1)
                            {
                                drawItems.AddElement(new int[] { 3, contestPos_[i][0], contestPos_[i][1], ostateY + 1, 81, 2, kind, -1 });
                            }
                            drawItems.AddElement(new int[] { 5, tx, ty, ostateY, 39, frame });
                        }
                        else
                        {
                            // From step 30 v is rebased: 0..3 idle, 4..7 act 51 frame 0, 8..11
                            // frame 1. From 12 the frame alternates 2 and 3 every 4 steps and the
                            // dish appears. For example, v 45 becomes 15, giving frame 2+(3/4)%2 =
                            // 2.
                            v -= 30;
                            act = 51;
                            if (v < 4)
                            {
                                act = 7;
                                drawItems.AddElement(new int[] { 5, tx, ty, ostateY, 39, 0 });
                            }
                            else if (v < 8)
                            {
                                frame = 0;
                            }
                            else if (v < 12)
                            {
                                frame = 1;
                            }
                            else
                            {
                                frame = 2 + (v - 12) / 4 % 2;
                                drawItems.AddElement(new int[] { 4, ax, ay, aoy, i, 0 });
                            }
                        }
                    }
                    else if (t == 1)
                    {
                        // Type 1 holds act 59 frame 1 for the first 10 steps, then the default
                        // pose. The plate-and-dish item is queued at every step.
                        if (v < 10)
                        {
                            act = 59;
                            frame = 1;
                        }
                        drawItems.AddElement(new int[] { 4, ax, ay, aoy, i, 1 });
                    }
                    else if (t == 2)
                    {
                        // Type 2 chooses act 4 when the target x in tid[2] is left of the current
                        // position, otherwise act 3, and animates it by step.
                        int vx = tid[2] - contestPos_[i][0];
                        int vy = tid[3] - contestPos_[i][1];
                        if (vx < 0)
                        {
                            act = 4;
                        }
                        else
                        {
                            act = 3;
                        }
                        frame = apdat_.GetBodyFrame(act, v);
                    }
                    else if (t == 3)
                    {
                        // Type 3 keeps the default pose below step 5, plays act 6 for steps 5..9
                        // and holds act 58 frame 0 for 10..19, then returns to the default.
                        if (v < 5)
                        {
                        }
                        else if (v < 10)
                        {
                            act = 6;
                            frame = apdat_.GetBodyFrame(act, v);
                        }
                        else if (v < 20)
                        {
                            act = 58;
                            frame = 0;
                        }
                    }
                    else if (t == 5)
                    {
                        act = 83;
                        frame = apdat_.GetBodyFrame(act, v);
                        // Only when tid[2] is -1, this is the last contestant and v is under 40 is
                        // a kind-6 bubble queued 35 px above the head at fixed depth 100.
                        if (tid[2] == -1 && i == contestChara_.Length - 1 && v < 40)
                        {
                            drawItems.AddElement(new int[] { 6, contestPos_[i][0], contestPos_[i][1] - 35, 100, 19, frame, kind, -1 });
                        }
                    }
                    else if (t == 6)
                    {
                        act = 84;
                        frame = 1;
                    }
                    else if (t == 4)
                    {
                        act = 82;
                        frame = apdat_.GetBodyFrame(act, v);
                        // Same rule as type 5, with 32 in place of 19 as the d value.
                        if (tid[2] == -1 && i == contestChara_.Length - 1 && v < 40)
                        {
                            drawItems.AddElement(new int[] { 6, contestPos_[i][0], contestPos_[i][1] - 35, 100, 32, frame, kind, -1 });
                        }
                    }
                }
                // Each contestant is queued with depth int.MaxValue, which becomes its stage y, so
                // contestants lower on stage are drawn later.
                drawItems.AddElement(new int[] { 3, contestPos_[i][0], contestPos_[i][1], int.MaxValue, act, frame, kind, -1 });
            }

            // Resolving depths before sorting is required; left as int.MaxValue, these items would
            // all sort last, regardless of position.
            for (int i = 0; i < drawItems.elementCount; i++)
            {
                int[] item = (int[])drawItems.elementData[i];
                if (item[3] == int.MaxValue)
                {
                    item[3] = item[2];
                }
            }
            // Bubble sort on depth that swaps only on strictly greater depth, so items with equal
            // depth keep their queue order. For example, the two backdrop items at depth 0 stay
            // ahead of the third backdrop item, whose depth also becomes 0.
            for (int i = 0; i < drawItems.elementCount - 1; i++)
            {
                for (int j = drawItems.elementCount - 1; j > i; j--)
                {
                    int[] lhs = (int[])drawItems.elementData[j - 1];
                    int[] rhs = (int[])drawItems.elementData[j];
                    if (lhs[3] > rhs[3])
                    {
                        AppData.ArrayChange(drawItems, j, j - 1);
                    }
                }
            }
            // Clipping to the 240x140 stage band stops stage items and confetti from spilling onto
            // the panel and score table below.
            g.SetClip(0, uy, 240, uh);
            for (int i = 0; i < drawItems.elementCount; i++)
            {
                int[] t = (int[])drawItems.elementData[i];
                int itemx = t[1];
                int itemy = t[2] + baseY;
                int itemoy = t[3];
                int d = t[4];
                int e = t[5];
                switch (t[0])
                {
                    case 0:
                        apdat_.resContest_.DrawSeb(g, itemx, itemy, d, e);
                        break;
                    // Kinds 1 and 3 draw the same way, passing the judged contestant's recipe, or
                    // null once contestJudgNo_ runs past contestRecipe_.
                    case 1:
                        {
                            int f = t[6];
                            int face = t[7];
                            game.Recipe rec = null;
                            if (contestJudgNo_ < contestRecipe_.Length)
                            {
                                rec = contestRecipe_[contestJudgNo_];
                            }
                            apdat_.DrawHuman(g, itemx, itemy, d, e, f, 0, -1, face, rec);
                        }
                        break;
                    case 3:
                        {
                            int f = t[6];
                            int face = t[7];
                            game.Recipe rec = null;
                            if (contestJudgNo_ < contestRecipe_.Length)
                            {
                                rec = contestRecipe_[contestJudgNo_];
                            }
                            apdat_.DrawHuman(g, itemx, itemy, d, e, f, 0, -1, face, rec);
                        }
                        break;
                    case 2:
                        apdat_.DrawFukidashiWindow(g, itemx, itemy, 5);
                        // The score number is drawn 15 px above the bubble's anchor.
                        apdat_.DrawNumImage(g, d, e, itemx, itemy - 15, 0, 2);
                        break;
                    case 4:
                        {
                            // d is the recipe index. e selects plate only (0), plate plus mini
                            // dishes (1) or mini dishes only (2).
                            game.Recipe rec = contestRecipe_[d];
                            if (e == 0 || e == 1)
                            {
                                apdat_.resGame_.DrawSeb(g, itemx, itemy, 9, rec.plate_);
                            }
                            if (e == 1 || e == 2)
                            {
                                apdat_.DrawMiniCooks(g, itemx, itemy, rec.cookType_, rec.contents_, true);
                            }
                        }
                        break;
                    case 5:
                        apdat_.resGame_.DrawSeb(g, itemx, itemy, d, e);
                        break;
                    case 6:
                        apdat_.DrawFukidashi(g, itemx, itemy, d, e);
                        break;
                }
            }

            // Each confetti entry is [x, y, frame], drawn under the stage clip; a null list draws
            // none.
            if (confettis_ != null)
            {
                for (int i = 0; i < confettis_.elementCount; i++)
                {
                    int[] t = (int[])confettis_.elementData[i];
                    apdat_.resContest_.DrawSeb(g, t[0], t[1], 6, t[2]);
                }
            }

            g.ClearClip();

            GameView.AddTouch(2);
        }
        public override bool Resume()
        {
            base.Resume();
            return true;
        }
        public override bool Finish()
        {
            base.Finish();
            // After the base finish, shared apdat_ state is cleared: popups, effects, humans,
            // recipe images and the map. The orientation is then reset.
            apdat_.ClearPopupMessages();
            apdat_.effect_.RemoveAllElements();
            apdat_.RemoveAllHumans();
            apdat_.RemoveAllRecipeImages();
            apdat_.map_.Dispose();
            app_.ResetOrientation();
            return true;
        }
        public void ChangeState(int state)
        {
            // Labels are set from the incoming state before state_ is assigned. The frame counter
            // and dialog are reset; sceneMode_ is true only for state 6, and build-track mode is
            // always cleared.
            SetStateSoftLabel(state);
            frame_ = 0;
            dialog_ = null;
            state_ = state;
            if (state_ == 6)
            {
                sceneMode_ = true;
            }
            else
            {
                sceneMode_ = false;
            }
            isBuildTrack_ = false;
        }
        public void SetStateSoftLabel()
        {
            // Refreshes the labels for the current state_.
            SetStateSoftLabel(state_);
        }
        public void SetStateSoftLabel(int state)
        {
            // Labels stay unchanged while fadeType_ is anything but -1.
            if (fadeType_ != -1)
            {
                return;
            }
            // A null entry for the state leaves the labels as they are. Entries 0 and 1 index
            // AppData.softLabels_ for the two keys.
            int[] array = softLabels_[state];
            if (array != null)
            {
                int num = array[0];
                int num2 = array[1];
                // The first label becomes index 9 in state 1, state 2 before a road start, or
                // state 4 with a build selected, but only when the selected chip model can rotate.
                if (state == 1 || (state == 2 && buildRoadStartX_ == -1) || (state == 4 && buildNo_ != -1))
                {
                    if (apdat_.chipModels_[buildNo_].CheckRotate())
                    {
                        num = 9;
                    }
                }
                // In state 2 once a road start is set, the second label becomes index 16. For
                // example, buildRoadStartX_ 3 skips the rotate check and only changes the second
                // label.
                if (state == 2 && buildRoadStartX_ != -1)
                {
                    num2 = 16;
                }
                base.SetSoftLabel(AppData.softLabels_[num], AppData.softLabels_[num2], null, null);
            }
        }
    }
}
