/*
 * Runs data-driven event scripts and manages the stack of timed popup messages drawn over the game
 * view. Each popup entry in popupMessages_ is an object array holding a TextLayout, an int[] of
 * control values (step, type, extra duration, key, delay countdown, slide flag, character index)
 * and, for some types, an int[] of extra numbers. UpdatePopupMessage advances the entries on a 50
 * ms clock and removes finished ones, while DrawPopupMessage and GetPopupMessageHeight apply the
 * same height rule and share one scratch array of heights. Scripts are arrays of int lines:
 * ExecuteScript runs them line by line, pushing forms through Push and parking the remaining lines
 * in DelayEvents when a line must wait. GetDelayId and GetDelayScript convert a script to a
 * numeric id and back so that a delayed script can be found again.
 */
using System;

using java.lang;

using bririlin.common.cfg;

using bririlin.unity.form;
using bririlin.unity.ui;
using bririlin.unity.util;

namespace main {
    public partial class AppData {
        /// <summary>
        /// Draws the visible popups stacked upward from bottom; a key of -1 draws every entry, any
        /// other key draws only entries whose args[3] matches it.
        /// </summary>
        public void DrawPopupMessage(Graphics g, int bottom, bool fukidashi, int key){

            surface.GameView gv = surface.GameView.GetInstance();
            // Scratch array shared with GetPopupMessageHeight. It only ever grows, so it can be
            // longer than the list, and entries for skipped messages keep stale values that
            // neither pass reads.
            if (getPopupMessageHeight_tmp.Length < popupMessages_.elementCount) {getPopupMessageHeight_tmp = new int[popupMessages_.elementCount];}
            int[] phs = getPopupMessageHeight_tmp;
            int popupX = 0;
            int popupW = gv.GetGameWidth();
            bool okmsg3 = false;
            // In gamepad mode 2 the side soft areas on both edges are excluded, so the width loses
            // twice the side width.
            if (surface.GamePad.GetInstance().GetMode() == 2) {
                popupX += gv.GetSideSoftWidth();
                popupW -= gv.GetSideSoftWidth() * 2;
            }
            // Narrower than 240 pixels, the popups are laid out at a fixed width of 240 and scaled
            // down. For example, popupW 180 scales by 0.75, so popupW becomes 240 and XSCALE
            // becomes 1.
            if (popupW < 240) {
                g.PushMatrix(Matrix.ScaleTemporary((float)(popupW) / 240.0f, (float)(popupW) / 240.0f, 0, 0));
                // Converts popupX and bottom into the scaled coordinate space, so the rest of the
                // method can use unscaled numbers; okmsg3 records that both the matrix and the
                // coordinate space must be undone at the end.
                g.BeginLocalCoordination(ref popupX, ref bottom);
                popupW = 240;
                okmsg3 = true;
            }
            // The first pass only measures: it subtracts each shown message's height from bottom
            // to find the top edge where drawing starts.
            int y = bottom;
            for (int i = 0; i < popupMessages_.elementCount; i++) {
                object[] msg = (object[])popupMessages_.elementData[i];
                int[] args = (int[])msg[1];
                // A positive args[4] is a delay countdown (see UpdatePopupMessage); such messages
                // take no space and are not drawn.
                if (args[4] > 0) {
                    continue;
                }
                // This filter must match the one in the drawing pass exactly, because that pass
                // reads phs[i] only for entries accepted here.
                if (key != -1 && args[3] != key) {
                    continue;
                }
                int step = args[0];
                // A message lives 16 steps plus its extra duration args[2]; UpdatePopupMessage
                // uses the same formula to decide when to remove it.
                int maxstep = 16 + args[2];
                int height = 19;
                // The entry at index 0 is two pixels taller than the others.
                if (i == 0) {height = 21;}
                int h2 = height;
                // With args[5] == 1 the height grows over the first 8 steps. For example, a height
                // of 19 at step 4 gives 19*4/8 = 9, and step 0 gives 0, which hides the message.
                if (args[5] == 1) {
                    if (step <= 8) {
                        h2 = height * step / 8;
                    }
                    else if (step >= maxstep - 8 + 1) {
                        // The height also shrinks over the last 8 steps. With args[2] = 20,
                        // maxstep is 36, so shrinking starts at step 29; step 33 gives
                        // 19*(36-33+1)/8 = 9, and step 36 gives 2.
                        h2 = height * (maxstep - step + 1) / 8;
                    }
                }
                phs[i] = h2;
                // An entry with zero height is skipped; the drawing pass checks phs[i] again and
                // skips it the same way.
                if (h2 <= 0) {
                    continue;
                }
                y -= h2;
            }
            int popupRight = popupX + popupW;
            // This is the horizontal stretch applied to the 240-wide design coordinates. A width
            // of 480 gives 2.0; after the narrow-screen branch it is exactly 1.
            float XSCALE = popupW / (float)240;
            // The second pass walks the list in reverse from the computed top. The highest index
            // is therefore drawn topmost, and index 0 ends up nearest bottom.
            for (int i = popupMessages_.elementCount - 1; i >= 0; i--) {
                object[] msg = (object[])popupMessages_.elementData[i];
                int[] args = (int[])msg[1];
                if (args[4] > 0) {
                    continue;
                }
                if (key != -1 && args[3] != key) {
                    continue;
                }
                int messageType = args[1];
                TextLayout str = (TextLayout)msg[0];
                if (phs[i] <= 0) {
                    continue;
                }
                // With fukidashi set, no background or text is drawn, but y still advances below
                // so the layout stays consistent.
                if (!fukidashi) {
                    // The background is built from three horizontal slices of the same image: a
                    // 10-wide left cap, a 40-wide right cap taken from source column 182, and the
                    // source columns 10 to 181 stretched over the middle. messageType is passed
                    // through to DrawSebScale.
                    DrawSebScale(g, popupX, y, 10, -1, resCom_.seb[22], messageType, 0, -1, 10, -1);
                    DrawSebScale(g, popupRight - 40, y, 40, -1, resCom_.seb[22], messageType, 182, -1, 40, -1);
                    DrawSebScale(g, popupX + 10, y, popupRight - popupX - 50, -1, resCom_.seb[22], messageType, 10, -1, 172, -1);
                    // Type 3 shows a character portrait, the character's name and two numbers from
                    // msg[2]: ints[0] is drawn as a number image, and ints[1] is formatted with
                    // YEN and prefixed with "+".
                    if (messageType == 3) {
                        Font font = g.GetFont(null);
                        data.Character chara = characters_[args[6]];
                        // Clips the portrait to an 18-pixel strip inside the row, so the part of
                        // the figure drawn above its base at y+20 does not spill outside the
                        // popup.
                        g.ClipRect(popupX, y + 2, popupRight - popupX, 18, true);
                        DrawHuman(g, (int)(popupX + 228 * XSCALE), y + 20, 1, 0, chara.id_);
                        g.PopClip();
                        int[] ints = (int[])msg[2];
                        int xoffset = 8;
                        string name = chara.name_;
                        // The Japanese and other layouts differ only in where the labels and
                        // values are placed.
                        if (form.MyFormBase.Jp()) {
                            g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                            g.DrawString(form.MyFormBase.LF("10,,+1"), name, popupX + (xoffset + 42) * XSCALE, y + 6, 2);
                            string yen = "+" + form.MyFormBase.YEN(ints[1]);
                            // The label is placed to the left of the amount by the amount's
                            // measured width plus 3 pixels, so it moves with the length of the
                            // figure. For example, an amount 40 wide puts the label at 208-40-3 =
                            // 165 design units.
                            float jy = font.StringWidthF(yen);
                            g.SetColor(Graphics.GetColorOfRGB(60, 100, 182));
                            g.DrawString(form.MyFormBase.LF("10,+8,+1"), "予算", popupX + (208 - jy - 3) * XSCALE, y + 6, 4);
                            g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                            g.DrawString(form.MyFormBase.LF("10,,+1"), yen, popupX + 208 * XSCALE, y + 6, 4);
                            g.SetColor(Graphics.GetColorOfRGB(60, 100, 182));
                            g.DrawString(form.MyFormBase.LF("10,-2,+1"), "ﾌｧﾝ", popupX + (xoffset + 85) * XSCALE, y + 6, 17);
                            DrawNumImage(g, 47, ";", ints[0], string.Empty, (int)(popupX + (xoffset + 85 + 18 + 3) * XSCALE), y + 7, 0);
                        }
                        else {
                            g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                            g.DrawString(form.MyFormBase.LF("10,,+1"), name, popupX + (xoffset + 35) * XSCALE, y + 6, 2);
                            g.SetColor(Graphics.GetColorOfRGB(60, 100, 182));
                            g.DrawString(form.MyFormBase.LF("9,-2,+2"), "ﾌｧﾝ", popupX + (xoffset + 80) * XSCALE, y + 6);
                            DrawNumImage(g, 47, ";", ints[0], string.Empty, (int)(popupX + (xoffset + 80 + 18 + 15) * XSCALE), y + 7, 0);
                            string yen = "+" + form.MyFormBase.YEN(ints[1]);
                            g.SetColor(Graphics.GetColorOfRGB(60, 100, 182));
                            g.DrawString(form.MyFormBase.LF("9,+8,+2"), "予算", popupX + (xoffset + 139) * XSCALE, y + 6);
                            g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                            g.DrawString(form.MyFormBase.LF("9,,+2"), yen, (popupX + 139 + 47) * XSCALE, y + 6);
                        }
                    }
                    else if (messageType == 5) {
                        // Type 5 uses the same portrait and name as type 3, followed by a labelled
                        // number from ints[0] and the fixed image 34.
                        data.Character chara = characters_[args[6]];
                        g.ClipRect(popupX, y + 2, popupRight - popupX, 18, true);
                        DrawHuman(g, (int)(popupX + 228 * XSCALE), y + 20, 1, 0, chara.id_);
                        g.PopClip();
                        int[] ints = (int[])msg[2];
                        int xoffset = 8;
                        string name = chara.name_;
                        if (form.MyFormBase.Jp()) {
                            g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                            g.DrawString(form.MyFormBase.LF("10,,+1"), name, popupX + (xoffset + 42) * XSCALE, y + 6, 2);
                            g.SetColor(Graphics.GetColorOfRGB(60, 100, 182));
                            g.DrawString(form.MyFormBase.LF("10,,+1"), "食欲", popupX + 120 * XSCALE, y + 6, 17);
                            apdat_.DrawNumImage(g, 47, ";", ints[0], string.Empty, (int)(popupX + 160 * XSCALE), y + 6 + 1);
                            apdat_.resCom_.DrawSeb(g, popupX + 190 * XSCALE, y + 6 - 2, 34, 0);
                        }
                        else {
                            g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                            g.DrawString(form.MyFormBase.LF("10,,+1"), name, popupX + (xoffset + 42) * XSCALE, y + 6, 2);
                            g.SetColor(Graphics.GetColorOfRGB(60, 100, 182));
                            g.DrawString(form.MyFormBase.LF("10,,+1"), "食欲", popupX + 100 * XSCALE, y + 6, 17);
                            apdat_.DrawNumImage(g, 47, ";", ints[0], string.Empty, (int)(popupX + 142 * XSCALE), y + 6 + 1);
                            apdat_.resCom_.DrawSeb(g, popupX + 174 * XSCALE, y + 6 - 2, 34, 0);
                        }
                    }
                    else if (messageType == 4) {
                        // Type 4 draws the portrait with the message's own text layout instead of
                        // fixed fields.
                        data.Character chara = characters_[args[6]];
                        g.ClipRect(popupX, y + 2, popupRight - popupX, 18, true);
                        DrawHuman(g, (int)(popupX + 228 * XSCALE), y + 20, 1, 0, chara.id_);
                        g.PopClip();
                        str.Draw(g, popupX + 8 * XSCALE, y + 6);
                    }
                    else if (messageType == 6) {
                        // Type 6 expects tab-separated text with at least three fields: a flag, a
                        // count inserted into the label template, and a value drawn as it is.
                        string[] slist = StringUtil.Split(str.GetText(), "\t");
                        int cy = y + 6;
                        g.SetColor(60, 100, 182);
                        g.DrawString(form.MyFormBase.LF("10,,+1"), "今季の売上", popupX + 8 * XSCALE, cy, 17);
                        g.SetColor(30, 30, 30);
                        g.DrawString(form.MyFormBase.LF("10,+10,+1"), form.MyFormBase.LT("<0>皿", slist[1]), popupX + 108 * XSCALE, cy, 4);
                        g.SetColor(30, 30, 30);
                        g.DrawString(form.MyFormBase.LF("10,-5,+1"), slist[2], popupX + 183 * XSCALE, cy, 4);
                        // Only a first field that parses to exactly 1 adds the extra image 2 next
                        // to the values.
                        if (java.lang.JInteger.ParseInt(slist[0]) == 1) {
                            apdat_.resCom_.DrawSeb(g, popupX + 185 * XSCALE, cy + 2, 2);
                        }
                    }
                    else if (messageType == 1) {
                        // Type 1 text starts at 33 design units instead of 8, which leaves room at
                        // the left of the row.
                        str.Draw(g, popupX + 33 * XSCALE, y + 6);
                    }
                    else {
                        str.Draw(g, popupX + 8 * XSCALE, y + 6);
                    }
                }
                // Advances by the same height that the first pass subtracted, so the last row ends
                // exactly at bottom.
                y += phs[i];
            }
            // Undoes the local coordinates and the matrix in the reverse order from the order in
            // which they were set up.
            if (okmsg3) {
                g.EndLocalCoordination();
                g.PopMatrix();
            }
        }
        /// <summary>
        /// Returns the total height the popups need, using the same rule as DrawPopupMessage but
        /// with no key filter. It also refreshes the shared scratch array.
        /// </summary>
        public int GetPopupMessageHeight() {
            if (getPopupMessageHeight_tmp.Length < popupMessages_.elementCount) {getPopupMessageHeight_tmp = new int[popupMessages_.elementCount];}
            int[] phs = getPopupMessageHeight_tmp;
            int total = 0;
            for (int i = 0; i < popupMessages_.elementCount; i++) {
                object[] msg = (object[])popupMessages_.elementData[i];
                int[] args = (int[])msg[1];
                if (args[4] > 0) {
                    continue;
                }
                int step = args[0];
                int maxstep = 16 + args[2];
                int height = 19;
                if (i == 0) {height = 21;}
                int h2 = height;
                if (args[5] == 1) {
                    if (step <= 8) {
                        h2 = height * step / 8;
                    }
                    else if (step >= maxstep - 8 + 1) {
                        h2 = height * (maxstep - step + 1) / 8;
                    }
                }
                phs[i] = h2;
                if (h2 <= 0) {
                    continue;
                }
                // The total is accumulated as a negative number, like y in the drawing pass, and
                // its absolute value is returned. With three full-height rows, for example, the
                // result is 21+19+19 = 59.
                total -= h2;
            }
            return JMath.Abs(total);
        }
        public void UpdatePopupMessage() {
            UpdatePopupMessage(-1);
        }
        /// <summary>
        /// Advances popup animation on a 50 ms clock. Only entries matching key (or every entry,
        /// for -1) are advanced, but the shared clock moves on every call.
        /// </summary>
        public void UpdatePopupMessage(int key) {
            long now = JSystem.CurrentTimeMillis();
            long dtime = now - lastUpdatePopupMessageTime_;
            // Converts the elapsed milliseconds into whole steps. For example, dtime 130 gives
            // 131/50 = 2 steps.
            int passedStep = (int)((dtime + 1) / 50);
            if (dtime < 500) {
                // Only the consumed 100 ms is added to the last time, so in that example the
                // remaining 30 ms count toward the next call.
                lastUpdatePopupMessageTime_ += passedStep * 50;
            }
            else {
                // After a gap of 500 ms or more, the clock resyncs to now and only one step is
                // taken, so a long pause does not skip whole messages.
                lastUpdatePopupMessageTime_ = now;
                passedStep = 1;
            }
            // Fewer than 49 ms since the last update still counts as one step, so every call
            // advances by at least one step.
            if (passedStep == 0) {
                lastUpdatePopupMessageTime_ = now;
                passedStep = 1;
            }
            // Iterates in reverse so that RemoveElementAt does not shift entries that have not yet
            // been visited.
            for (int i = popupMessages_.elementCount - 1; i >= 0; i--) {
                object[] msg = (object[])popupMessages_.elementData[i];
                int[] args = (int[])msg[1];
                if (key != -1 && key != args[3]) {continue;}
                // The delay countdown is decremented on every call, regardless of elapsed time;
                // the step only advances once the countdown reaches 0 or below.
                if (--args[4] > 0) {
                    continue;
                }
                int step = args[0];
                step += passedStep;
                args[0] = step;
                int maxstep = 16 + args[2];
                // A message is removed once its step passes 16 + args[2]. With args[2] = 20, it is
                // gone at step 37.
                if (step > maxstep) {
                    popupMessages_.RemoveElementAt(i);
                }
            }
        }
        /// <summary>
        /// Returns the most recently added entry whose args[3] equals key, searching from the end,
        /// or null if no entry has that key.
        /// </summary>
        public object[] GetPopupMessage(int key) {
            for (int i = popupMessages_.elementCount - 1; i >= 0; i--) {
                object[] msg = (object[])popupMessages_.elementData[i];
                int[] args = (int[])msg[1];
                if (args[3] == key) {
                    return msg;
                }
            }
            return null;
        }
        public form.SubForm ExecEvent(int id) {
            return ExecEvent(id, null, null);
        }
        public form.SubForm ExecEvent(int id, string args) {
            return ExecEvent(id, args, null);
        }
        /// <summary>
        /// Runs the event with index id. Out-of-range ids return null without counting the run.
        /// </summary>
        public form.SubForm ExecEvent(int id, string args, int[] argi) {
            if (id < 0 || eventData_.Length <= id) {
                return null;
            }
            // A missing string argument defaults to the first saved string, provided a save
            // exists.
            if (args == null && save_ != null) args = save_.strs[0];
            data.EventData wk = eventData_[id];
            if (eventNum_ != null) {
                // Counts how many times each event has run; CheckAlreadyEvent reads this count.
                eventNum_[id] = ClampMax(eventNum_[id] + 1, int.MaxValue);
            }
            if (Config.PRINT) {
                if (wk.execsScript_ == null || wk.execsScript_.Length == 0) {
                    Log.Info("ID[" + id + "] のイベントは存在しません", null);
                }
            }
            return ExecuteScript(wk.execsScript_, true, args, argi, 0);
        }
        /// <summary>
        /// Reports whether the event has run at least once; out-of-range ids report false.
        /// </summary>
        public bool CheckAlreadyEvent(int id) {
            if (id < 0 || eventData_.Length <= id) {
                return false;
            }
            return eventNum_[id] > 0;
        }
        public void AddDelayScript(int[][] script, string args, int[] argi, int wait) {
            game.DelayEvent ev = new game.DelayEvent(GetDelayId(script), 0, wait, -1, save_.ints[9], args, argi);
            delayEvents_.AddElement(ev);
        }
        /// <summary>
        /// Runs the lines of a script starting at index line and returns the last form that a line
        /// produced. Lines that must wait are handed to DelayEvents, which store the delay id and a
        /// line index.
        /// </summary>
        public form.SubForm ExecuteScript(int[][] script, bool popup, string args, int[] argi, int line) {
            if (script == null) {
                return null;
            }
            if (args == null) args = save_.strs[0];
            // The arguments are kept in fields so that the DelayEvents created below capture the
            // values in effect for this run.
            scriptArgStrings_ = args;
            scriptArgInts_ = argi;
            form.SubForm returnForm = null;
            game.DelayEvent ev = null;
            for (int i = line; i < script.Length; i++) {
                int[] scr = script[i];
                int type = scr[0];
                // A type 3 line that cannot run yet, because Check(4) is false, is queued at its
                // own index i rather than i+1, so the same line is attempted again later with the
                // wait value 182.
                if (type == 3 && !Check(4)) {
                    ev = new game.DelayEvent(GetDelayId(script), i, 182, -1, save_.ints[9], scriptArgStrings_, scriptArgInts_);
                    delayEvents_.AddElement(ev);
                    return returnForm;
                }
                // A type 5 line is a pause: the rest of the script, from i+1, is queued with
                // scr[1] as the wait and, if present, scr[2] as the hour.
                if (type == 5) {
                    ev = new game.DelayEvent(GetDelayId(script), i + 1, scr[1], -1, save_.ints[9], scriptArgStrings_, scriptArgInts_);
                    if (2 < scr.Length) ev.hour_ = scr[2];
                    delayEvents_.AddElement(ev);
                    return returnForm;
                }
                // Every other line type is run by the single-line overload, which receives the
                // whole script so that type 30 can identify it.
                returnForm = ExecuteScript(scr, popup, scriptArgStrings_, scriptArgInts_, script);
                if (returnForm != null) {
                    // When a line opens a form and more lines remain, the remainder is attached to
                    // that form as a DelayEvent with no wait, and execution stops here.
                    if (i + 1 < script.Length) {
                        returnForm.delayEvent_ = new game.DelayEvent(GetDelayId(script), i + 1, 0, -1, save_.ints[9], scriptArgStrings_, scriptArgInts_);
                        return returnForm;
                    }
                }
            }
            return returnForm;
        }
        public form.SubForm ExecuteScript(int[] scr, bool popup, string args, int[] argi) {
            return ExecuteScript(scr, popup, args, argi, null);
        }
        /// <summary>
        /// Runs one script line, where scr[0] is the command type and the rest are its arguments.
        /// It returns the form it created, or null.
        /// </summary>
        public form.SubForm ExecuteScript(int[] scr, bool popup, string args, int[] argi, int[][] script) {
            if (scr == null || scr.Length == 0) { return null; }
            form.SubForm ret = null;
            int type = scr[0];
            // The line is copied so that replacing argument references below does not alter the
            // shared script data.
            int[] orgscr = new int[scr.Length];
            JSystem.Arraycopy(scr, 0, orgscr, 0, orgscr.Length);
            for (int i = 1; i < orgscr.Length; i++) {
                // Values from int.MinValue up to int.MinValue+99 refer to argi entries 0 to 99.
                // For example, int.MinValue+2 is replaced with argi[2]. Index 0 holds the type and
                // is never replaced.
                if (orgscr[i] <= int.MinValue + 99) {
                    int index = orgscr[i] - int.MinValue;
                    // In debug builds, a null argi or an out-of-range reference is reported in an
                    // error dialog.
                    if (Config.DEBUG) {
                        if (argi == null) {
                            bririlin.unity.ui.Dialog dia = new bririlin.unity.ui.Dialog(0, "ｴﾗｰ");
                            dia.SetText("スクリプトの実行に失敗しました。整数引数への参照が null です。");
                            dia.Show();
                        }
                        else if (argi.Length <= index) {
                            bririlin.unity.ui.Dialog dia = new bririlin.unity.ui.Dialog(0, "ｴﾗｰ");
                            dia.SetText("スクリプトの実行に失敗しました。整数引数への参照番号が範囲外です。" + index + "/" + argi.Length);
                            dia.Show();
                        }
                    }
                    orgscr[i] = argi[index];
                }
            }
            scr = orgscr;
            switch (type) {
                case 0: {
                        // Type 0 changes money by scr[1]: a negative value subtracts its
                        // magnitude. The second argument to AddMoney or SubMoney comes from scr[2]
                        // and defaults to 6.
                        int hma2 = 6;
                        if (2 < scr.Length) {
                            hma2 = scr[2];
                        }
                        if (scr[1] < 0) {
                            SubMoney(-scr[1], hma2);
                        }
                        else {
                            AddMoney(scr[1], hma2);
                        }
                    } break;
                case 35:
                    // Type 35 reads (amount, second argument) pairs from index 1 onward, so the
                    // line must have an odd length for scr[i + 1] to exist.
                    for (int i = 1; i < scr.Length; i += 2) {
                        if (scr[i] < 0) {
                            SubMoney(-scr[i], scr[i + 1]);
                        }
                        else {
                            AddMoney(scr[i], scr[i + 1]);
                        }
                    }
                    break;
                case 1: {
                        // Type 1 runs another event with the same arguments, which can nest script
                        // runs.
                        ret = ExecEvent(scr[1], args, argi);
                    } break;
                case 2: {
                        // Extra values from index 2 onward are string-table indexes; each string
                        // has args substituted into it, and the results are joined with tabs to
                        // become the new args. For example, {2, t, 5, 9} yields Replace(table[5])
                        // + "\t" + Replace(table[9]).
                        if (2 < scr.Length) {
                            string wmtalk4 = string.Empty;
                            for (int it5 = 2; it5 < scr.Length; it5++) {
                                if (it5 != 2) { wmtalk4 += "\t"; }
                                string jie = data.EventData.stringTable_[scr[it5]];
                                wmtalk4 += StringUtil.Replace(jie, args);
                            }
                            args = wmtalk4;
                        }
                        ret = form.SubForm.MakeTalkForm(scr[1], args);
                        Push(ret);
                    } break;
                case 3: {
                        // Type 3 pushes two forms: first a dialog announcing the new issue, then
                        // the news form itself, which is returned.
                        Push(form.SubForm.MakeDialog(form.MyFormBase.LT("<0>最新号\nが発行されました", form.MyFormBase.LT(NEWS_NAME))));
                        ret = form.SubForm.MakeNews(scr[1], args);
                        Push(ret);
                    } break;
                case 4: {
                        if (2 < scr.Length) {
                            string wmtalk5 = string.Empty;
                            for (int it6 = 2; it6 < scr.Length; it6++) {
                                if (it6 != 2) { wmtalk5 += "\t"; }
                                string jie = data.EventData.stringTable_[scr[it6]];
                                wmtalk5 += StringUtil.Replace(jie, args);
                            }
                            args = wmtalk5;
                        }
                        // Type 4 builds args the same way as type 2, then opens the event form
                        // using the message stored at eventMsgs_[scr[1]].
                        ret = form.SubForm.MakeEvent(eventMsgs_[scr[1]], args);
                        Push(ret);
                    } break;
                case 6: {
                        // Type 6 opens a wait form of length scr[1]; the optional flag scr[2] == 1
                        // sets waitArg_.
                        ret = form.SubForm.MakeWait(scr[1]);
                        if (2 < scr.Length && scr[2] == 1) {
                            ret.waitArg_ = 1;
                        }
                        Push(ret);
                    } break;
                case 7: {
                        // Types 7 and 8 set and clear the bits of scr[1] in save_.ints[7].
                        save_.ints[7] |= scr[1];
                    } break;
                case 8: {
                        save_.ints[7] = BitUtil.Off(save_.ints[7], scr[1]);
                    } break;
                case 9: {
                        // Type 9 grants item scr[1], marking it found first if its state is still
                        // 0. The quantity comes from scr[2] and defaults to 1.
                        if (itemData_[scr[1]].state_ == 0) {
                            itemData_[scr[1]].Find();
                        }
                        int num = 1;
                        if (2 < scr.Length) {
                            num = scr[2];
                        }
                        if (itemData_[scr[1]].category_ == 2) {
                            // For a category 2 item, the second value of the purchase script's
                            // first line is taken as the chip model index.
                            int[][] script2 = itemData_[scr[1]].purchaseScript_;
                            data.ChipModel chip = chipModels_[script2[0][1]];
                            // Only a chip still in state 0 gets the announcement form 32; the
                            // owned count grows whether or not that form is shown.
                            if (chip.state_ == 0) {
                                ret = new form.SubForm(32);
                                ret.chipModel_ = chip;
                                Push(ret);
                                chip.ChangeState(1);
                            }
                            chip.haveNum_ = chip.haveNum_ + num;
                        }
                        else if (itemData_[scr[1]].category_ == 1) {
                            // A category 1 item looks up ingredientData_ with the same index
                            // scr[1] that was used for the item.
                            data.IngredientData ing = ingredientData_[scr[1]];
                            ret = new form.SubForm(33);
                            ret.ingredient_ = ing;
                            Push(ret);
                            ing.ChangeState(1);
                        }
                        else {
                            // Any other category simply adds the quantity to the item's stock.
                            itemData_[scr[1]].stock_ += num;
                        }
                        // With scr[3] == 1, the notice goes through EVENT_ITEM with
                        // "name<tab>count" as arguments; otherwise a type 0 popup appears, but
                        // only when popup is set.
                        if (3 < scr.Length && scr[3] == 1) {
                            ExecEvent(EVENT_ITEM, itemData_[scr[1]].name_ + "\t" + JString.ValueOf(num));
                        }
                        else if (popup) {
                            AddPopupMessage(0, form.MyFormBase.LT("『<co=000080><0></co>』を<1>個入手", itemData_[scr[1]].name_ + "\t" + num));
                        }
                    } break;
                case 10: {
                        // Type 10 sets character scr[1] to state 1. Only characters passing
                        // Check(8) get form 31 and a CustomerTask.
                        characters_[scr[1]].ChangeState(1);
                        if (characters_[scr[1]].Check(8)) {
                            ret = new form.SubForm(31);
                            ret.chara_ = characters_[scr[1]];
                            Push(ret);
                            int time = GetSeasonHour();
                            // A season hour from 11 up to but not including 66 schedules the visit
                            // 185 time units from now.
                            if (11 <= time && time < 66) {
                                CustomerTask task = new CustomerTask(characters_[scr[1]].id_, GetTime() + 185);
                                customerTask_.AddElement(task);
                            }
                            else {//待機中客は昼になったら来る
                                CustomerTask task = new CustomerTask(characters_[scr[1]].id_, 39600);
                                customerTask_.AddElement(task);
                            }
                        }
                    } break;
                case 11: {
                        // Type 11 announces ingredient scr[1] with form 33 and sets it to state 1.
                        data.IngredientData ing = ingredientData_[scr[1]];
                        ret = new form.SubForm(33);
                        ret.ingredient_ = ing;
                        Push(ret);
                        ing.ChangeState(1);
                    } break;
                case 12: {
                        data.ChipModel chip = chipModels_[scr[1]];
                        int num = 1;
                        if (2 < scr.Length) {
                            num = scr[2];
                        }
                        // Type 12 adds to the chip count before checking state. A new chip is
                        // announced; an already known chip passing Check(32) gets the announcement
                        // again with arg1_ = 1.
                        chip.haveNum_ = chip.haveNum_ + num;
                        if (chip.state_ == 0) {
                            ret = new form.SubForm(32);
                            ret.chipModel_ = chip;
                            Push(ret);
                            chip.ChangeState(1);
                        }
                        else if (chip.Check(32)) {
                            // An scr[3] of 2 suppresses that repeat announcement.
                            if (3 < scr.Length && scr[3] == 2) {
                            }
                            else {
                                ret = new form.SubForm(32);
                                ret.chipModel_ = chip;
                                ret.arg1_ = 1;
                                Push(ret);
                            }
                        }
                    } break;
                case 13: {
                        // Type 13 announces cook type scr[1] with form 34 and sets it to state 1.
                        ret = new form.SubForm(34);
                        ret.cookType_ = apdat_.cookTypeData_[scr[1]];
                        Push(ret);
                        apdat_.cookTypeData_[scr[1]].ChangeState(1);
                    } break;
                case 14: {
                        // Type 14 adds scr[1] to save_.ints[34] and stops the result from dropping
                        // below 0.
                        apdat_.save_.ints[34] = ClampMin(apdat_.save_.ints[34] + scr[1], 0);
                    } break;
                case 15: {
                        // For types 15 and 16, scr[2] == 1 requests a discovery form; it defaults
                        // to true, but a form is shown only if popup is also set, and only while
                        // the entry is still in state 0.
                        bool withForm = true;
                        if (2 < scr.Length) {
                            withForm = scr[2] == 1;
                        }
                        if (regularRecipeData_[scr[1]].state_ == 0) {
                            regularRecipeData_[scr[1]].Find(withForm && popup);
                        }
                    } break;
                case 16: {
                        bool withForm = true;
                        if (2 < scr.Length) {
                            withForm = scr[2] == 1;
                        }
                        if (planData_[scr[1]].state_ == 0) {
                            SetFindPlan(scr[1], withForm && popup);
                        }
                    } break;
                case 18: {
                        // Type 18 opens recruit form 20 only when the list built from scr[1] and
                        // scr[2] is non-empty.
                        int[] ary = apdat_.IntegerFastVectorToIntAry(GetRecruitList(scr[1], scr[2]));
                        if (ary.Length > 0) {
                            ret = new form.SubForm(20);
                            ret.list1_ = ary;
                            Push(ret);
                        }
                    } break;
                case 17: {
                        // Type 17 pushes one form 53 for each staff member in state 2 and moves
                        // that member to state 1; ret ends up holding the last form pushed.
                        for (int i = 0; i < staves_.elementCount; i++) {
                            data.Character chara = (data.Character)staves_.elementData[i];
                            if (chara.state_ != 2) {
                                continue;
                            }
                            ret = new form.SubForm(53);
                            ret.chara_ = chara;
                            Push(ret);
                            chara.ChangeState(1);
                        }
                    } break;
                case 19: {
                        save_.ints[43] += scr[1];
                    } break;
                case 20: {
                        save_.ints[52] += scr[1];
                    } break;
                case 21: {
                        // The event receives the old level and the unclamped sum, while the stored
                        // value is capped at 9. For example, 8 plus 2 sends "8<tab>10" but stores
                        // 9.
                        ExecEvent(EVENT_STAFF_LEVEL_MAX_UP, JString.ValueOf(save_.ints[53]) + "\t" + JString.ValueOf(save_.ints[53] + scr[1]));
                        save_.ints[53] = ClampMax(save_.ints[53] + scr[1], 9);
                    } break;
                case 23: {
                        save_.ints[32] += scr[1];
                    } break;
                case 24: {
                        save_.ints[33] += scr[1];
                    } break;
                case 22: {
                        // Type 22 raises the sale count by scr[2] unless saleNum_ is -1, and then
                        // marks the item found if it is still in state 0.
                        if (2 < scr.Length && itemData_[scr[1]].saleNum_ != -1) {
                            itemData_[scr[1]].saleNum_ += scr[2];
                        }
                        if (itemData_[scr[1]].state_ == 0) {
                            itemData_[scr[1]].Find();
                        }
                    } break;
                case 25: {
                        // Type 25 keeps save_.ints[45] within 0 to 999.
                        save_.ints[45] = Clamp(save_.ints[45] + scr[1], 0, 999);
                    } break;
                case 26: {
                        save_.ints[62] += scr[1];
                    } break;
                case 27: {
                        // Type 27 increments main contents when scr[2] is 0 and sub contents for
                        // any other value.
                        if (scr[2] == 0) {
                            cookTypeData_[scr[1]].mainContents_++;
                        }
                        else {
                            cookTypeData_[scr[1]].subContents_++;
                        }
                    } break;
                case 28: {
                        // Type 28 grows the endorse array by scr[1] entries.
                        ExtendEndorse(endorse_.Length + scr[1]);
                    } break;
                case 29: {
                        save_.ints[72] += scr[1];
                    } break;
                case 32: {
                        data.PlanData pdat = planData_[scr[1]];
                        // Type 32 sets the plan to state 3. A plan with a reappear interval that
                        // is not -1, and whose reappear count is under its maximum (or whose
                        // maximum is -1), has its reappear time reset to 0.
                        pdat.ChangeState(3);
                        if (pdat.reAppearInterval_ != -1) {
                            if (pdat.reAppearCountMax_ == -1 || pdat.reAppearCount_ < pdat.reAppearCountMax_) {
                                pdat.reAppearTime_ = 0;
                            }
                        }
                        // A reappear interval of 0 returns the plan to state 1 immediately.
                        if (pdat.reAppearInterval_ == 0) {
                            pdat.ChangeState(1);
                        }
                    } break;
                case 30: {
                        // Type 30 builds args from string-table indexes starting at index 1,
                        // because this type takes no leading argument.
                        if (scr.Length > 1) {
                            string wmtalk5 = string.Empty;
                            for (int it6 = 1; it6 < scr.Length; it6++) {
                                if (it6 != 1) { wmtalk5 += "\t"; }
                                string jie = data.EventData.stringTable_[scr[it6]];
                                wmtalk5 += StringUtil.Replace(jie, args);
                            }
                            args = wmtalk5;
                        }
                        // The talk text is chosen from the identity of the enclosing script. For
                        // example, planData_[4].execScript_ has delay id 10004, which gives kidx 4
                        // and execTalkText_. The single-line overload passes a null script, so it
                        // never finds a key.
                        int k = GetDelayId(script);
                        int kidx = k % 1000;
                        string key = null;
                        if (7000 <= k && k < 8000) {
                            key = contestData_[kidx].findTalkText_;
                        }
                        if (8000 <= k && k < 9000) {
                            key = contestData_[kidx].champTalkText_;
                        }
                        if (9000 <= k && k < 10000) {
                            key = planData_[kidx].findTalkText_;
                        }
                        if (10000 <= k && k < 11000) {
                            key = planData_[kidx].execTalkText_;
                        }
                        if (11000 <= k && k < 12000) {
                            key = planData_[kidx].finishTalkText_;
                        }
                        if (key == null) {
                            if (Config.PRINT) {
                                Log.Info("特殊会話の実行に失敗:" + k + " が見つからない", null);
                            }
                        }
                        else {
                            ret = form.SubForm.MakeTalkForm(key, args);
                            Push(ret);
                        }
                    } break;
                case 31: {
                        if (scr[1] == 1) {
                            // Type 31 shows a registration popup with the name of the first
                            // ranking entry, but only when scr[1] is 1.
                            AddPopupMessage(0, form.MyFormBase.LT("<0>に登録完了!!", rankingData_[0].name_));
                        }
                    } break;
                case 33: {
                        sysSave_.ints[15] = 1;
                    } break;
                case 34: {
                        // Type 34 always changes character 6, raising its level and setting
                        // status_[1] to scr[1].
                        characters_[6].level_++;
                        characters_[6].status_[1] = scr[1];
                    } break;
            }
            // Types not listed above do nothing and return null.
            return ret;
        }
        /// <summary>
        /// Returns true only if every condition passes; it stops at the first failure, and an empty
        /// array passes.
        /// </summary>
        public bool CheckTermScript(int[][] terms) {
            bool isOneOk = true;
            for (int i = 0; i < terms.Length; i++) {
                isOneOk = CheckTermScript(terms[i]);
                if (!isOneOk)
                    break;
            }
            return isOneOk;
        }
        /// <summary>
        /// Evaluates one condition. terms[0] == 1 negates the result, terms[1] selects the measured
        /// value, and some types first take an index argument. Any values that remain form an
        /// inclusive lower bound and an optional upper bound.
        /// </summary>
        public bool CheckTermScript(int[] terms) {
            int type = terms[1];
            int arg = 2;
            long pastSec = 0;
            bool ret = true;
            switch (type) {
                case 0: {
                        // Type 0 always fails, so its negated form always passes.
                        ret = false;
                    } break;
                case 1: {
                        pastSec = save_.lngs[0];
                    } break;
                case 2: {
                        // Types 2, 8, 14 and 19 produce a true/false result directly from a state
                        // check instead of a measured value.
                        ret = CheckAlreadyEvent(terms[arg++]);
                    } break;
                case 3: {
                        pastSec = save_.ints[1] + 1;
                    } break;
                case 4: {
                        pastSec = save_.ints[2] + 1;
                    } break;
                case 5: {
                        pastSec = save_.ints[3] + 1;
                    } break;
                case 6: {
                        // Type 6 measures the current hour counted from 1, and type 7 measures the
                        // minutes within the current hour.
                        pastSec = GetTime() / TIME_HOUR + 1;
                    } break;
                case 7: {
                        pastSec = (GetTime() % TIME_HOUR) / 60;
                    } break;
                case 8: {
                        ret = characters_[terms[arg++]].state_ == 1;
                    } break;
                case 9: {
                        pastSec = characters_[terms[arg++]].fan_;
                    } break;
                case 10: {
                        pastSec = save_.ints[34];
                    } break;
                case 11: {
                        data.ChipModel chip = chipModels_[terms[arg++]];
                        // With a range after the chip index, a chip passing Check(32) is measured
                        // by its owned count plus the number of its models on the map, and any
                        // other chip in state 1 counts as 1. Without a range, the result is simply
                        // whether its state is 1.
                        if (arg < terms.Length) {
                            if (chip.Check(32)) {
                                pastSec = chip.haveNum_ + map_.modelTable_[chip.id_].elementCount;
                            }
                            else if (chip.state_ == 1) {
                                pastSec = 1;
                            }
                        }
                        else {
                            ret = chip.state_ == 1;
                        }
                    } break;
                case 12: {
                        pastSec = RANKING_RANK_PARAM[apdat_.greatestRank_][0] / 2;
                    } break;
                case 13: {
                        pastSec = RANKING_RANK_PARAM[apdat_.greatestRank_][0];
                    } break;
                case 14: {
                        ret = planData_[terms[arg++]].state_ == 3;
                    } break;
                case 15: {
                        pastSec = GetShopPopularity();
                    } break;
                case 16: {
                        pastSec = 0;
                        // Type 16 sums the fans of every character that is in state 1 and passes
                        // Check(8).
                        for (int i = 0; i < characters_.Length; i++) {
                            data.Character ch = characters_[i];
                            if (ch != null && ch.state_ == 1 && ch.Check(8)) {
                                pastSec += ch.fan_;
                            }
                        }
                    } break;
                case 17: {
                        pastSec = planData_[terms[arg++]].executeCount_;
                    } break;
                case 18: {
                        // Type 18 measures the highest staff level, with a minimum of 1.
                        pastSec = 1;
                        for (int i = 0; i < staves_.elementCount; i++) {
                            data.Character ch = (data.Character)staves_.elementData[i];
                            if (ch.level_ > pastSec) {
                                pastSec = ch.level_;
                            }
                        }
                    } break;
                case 19: {
                        ret = contestData_[terms[arg++]].state_ == 2;
                    } break;
                case 20: {
                        pastSec = GetMostLaneLength() / 100;
                    } break;
                case 21: {
                        pastSec = recipes_[0].elementCount + recipes_[1].elementCount;
                    } break;
                case 22: {
                        pastSec = 0;
                        for (int i = 0; i < planData_.Length; i++) {
                            if (planData_[i] != null) {
                                pastSec += planData_[i].executeCount_;
                            }
                        }
                    } break;
            }
            // The range test applies only when the earlier result is still true. For example, {0,
            // 3, 5, 10} passes when save_.ints[1]+1 is between 5 and 10 inclusive, and {1, 3, 5}
            // passes when that value is below 5.
            if (ret && arg < terms.Length) {
                ret = terms[arg] <= pastSec && (terms.Length <= arg + 1 || pastSec <= terms[arg + 1]);
            }
            if (terms[0] == 1) {
                ret = !ret;
            }
            if (!ret) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Finds which table holds this exact script array, comparing references rather than
        /// contents, and encodes the match as a base plus the owner's index. The first match wins,
        /// in event, character, item, contest, plan order.
        /// </summary>
        public int GetDelayId(int[][] script) {
            for (int i = 0; i < eventData_.Length; i++) {
                if (eventData_[i] != null && script == eventData_[i].execsScript_) {
                    // Events use base 0, and each other script slot uses its own multiple of 1000
                    // up to 11000. Owner indexes must stay below 1000 for GetDelayScript to decode
                    // them.
                    return 0 + i;
                }
            }
            for (int i = 0; i < characters_.Length; i++) {
                if (characters_[i] != null && script == characters_[i].execsScript_) {
                    return 1000 + i;
                }
                if (characters_[i] != null && script == characters_[i].employScript_) {
                    return 2000 + i;
                }
                if (characters_[i] != null && script == characters_[i].layoffScript_) {
                    return 3000 + i;
                }
            }
            for (int i = 0; i < itemData_.Length; i++) {
                if (itemData_[i] != null && script == itemData_[i].execsScript_) {
                    return 4000 + i;
                }
                if (itemData_[i] != null && script == itemData_[i].findsScript_) {
                    return 5000 + i;
                }
                if (itemData_[i] != null && script == itemData_[i].purchaseScript_) {
                    return 6000 + i;
                }
            }
            for (int i = 0; i < contestData_.Length; i++) {
                if (contestData_[i] != null && script == contestData_[i].findsScript_) {
                    return 7000 + i;
                }
                if (contestData_[i] != null && script == contestData_[i].champScript_) {
                    return 8000 + i;
                }
            }
            for (int i = 0; i < planData_.Length; i++) {
                if (planData_[i] != null && script == planData_[i].findScript_) {
                    return 9000 + i;
                }
                if (planData_[i] != null && script == planData_[i].execScript_) {
                    return 10000 + i;
                }
                if (planData_[i] != null && script == planData_[i].finishScript_) {
                    return 11000 + i;
                }
            }
            if (bririlin.common.cfg.Config.PRINT) {
                bririlin.unity.util.Log.Info("getDelayId:-1",null);
            }
            // -1 means the script belongs to none of these tables.
            return -1;
        }
        /// <summary>
        /// Reverses GetDelayId. For example, 10004 splits into index 4 and base 10000, which
        /// returns planData_[4].execScript_. Bases of 12000 and above return null.
        /// </summary>
        public int[][] GetDelayScript(int delayId) {
            int idx = delayId % 1000;
            int type = (delayId / 1000) * 1000;
            if (type == 0) {
                return eventData_[idx].execsScript_;
            }
            if (type == 1000) {
                return characters_[idx].execsScript_;
            }
            if (type == 2000) {
                return characters_[idx].employScript_;
            }
            if (type == 3000) {
                return characters_[idx].layoffScript_;
            }
            if (type == 4000) {
                return itemData_[idx].execsScript_;
            }
            if (type == 5000) {
                return itemData_[idx].findsScript_;
            }
            if (type == 6000) {
                return itemData_[idx].purchaseScript_;
            }
            if (type == 7000) {
                return contestData_[idx].findsScript_;
            }
            if (type == 8000) {
                return contestData_[idx].champScript_;
            }
            if (type == 9000) {
                return planData_[idx].findScript_;
            }
            if (type == 10000) {
                return planData_[idx].execScript_;
            }
            if (type == 11000) {
                return planData_[idx].finishScript_;
            }
            return null;
        }
        /// <summary>
        /// Pushes the form onto the form manager with the current form passed along, and returns
        /// the manager's result.
        /// </summary>
        public bool Push(FormBase form) {
            global::form.FormManager fm = global::form.FormManager.GetInstance();
            return fm.Push(fm.GetCurrentForm(), form);
        }
    }
}
