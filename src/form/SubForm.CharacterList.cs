/*
 * Draws a scrollable character list inside a window box and handles the form's Finish and Resume
 * steps. The list rows come from indices into apdat_.characters_. pageId picks one of three
 * layouts: page 0 shows name and monthly pay, page 1 shows the short name and MAIN_STATUS values,
 * and page 2 shows the name and TRIAL_STATUS values. Finish disposes resEvents_ and, if
 * delayEvent_ is set, runs its delayed script.
 */
using java.lang;
using bririlin.unity.ui;

namespace form
{
    public partial class SubForm : MyFormBase
    {
        /// <summary>
        /// Passes a null check array, so every row shows the character figure and no check sprite.
        /// </summary>
        private void DrawCharacterList(Graphics g, int[] wnd, int pageId, int[] list, int showMax)
        {
            this.DrawCharacterList(g, wnd, pageId, list, showMax, null);
        }

        /// <summary>
        /// list holds indices into apdat_.characters_. Only rows scrollValue_ through scrollValue_
        /// + showMax - 1 are drawn. check, when given, is indexed by list position k, not by
        /// character id.
        /// </summary>
        private void DrawCharacterList(Graphics g, int[] wnd, int pageId, int[] list, int showMax, int[] check)
        {
            int left = wnd[MyFormBase.WNDRET_BOX_LEFT] + 10;
            int y = GetBoxHeaderY(wnd[MyFormBase.WNDRET_BOX_TOP]);
            int right = wnd[MyFormBase.WNDRET_BOX_RIGHT] - 10;
            this.DrawScroll(g, wnd, list.Length, showMax, 0, 131072);
            g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
            if (pageId == 0)
            {
                g.DrawString("名前", wnd[MyFormBase.WNDRET_BOX_LEFT] + 30, y, 17);
            }
            else if (pageId == 1)
            {
                for (int i = 0; i < data.Character.MAIN_STATUS.Length; i++)
                {
                    int statusId = data.Character.MAIN_STATUS[i];
                    // Header columns are right-aligned 30 px apart, with the last one at right -
                    // 6. With 4 statuses, column 0 sits at right - 6 - 90.
                    int x = wnd[MyFormBase.WNDRET_BOX_RIGHT] - 6 - (data.Character.MAIN_STATUS.Length - i - 1) * 30;
                    g.DrawString(data.Character.STATUSNAME[statusId], x - 12, y, 2);
                }
            }
            else if (pageId == 2)
            {
                g.DrawString("名前", wnd[MyFormBase.WNDRET_BOX_LEFT] + 30, y, 17);
                for (int j = 0; j < data.Character.TRIAL_STATUS.Length; j++)
                {
                    int statusId = data.Character.TRIAL_STATUS[j];
                    int x = wnd[MyFormBase.WNDRET_BOX_RIGHT] - 6 - (data.Character.TRIAL_STATUS.Length - j - 1) * 40;
                    g.DrawString(data.Character.STATUSNAME[statusId], x - 12, y, 2);
                }
            }
            // Row drawing restarts from the box top, and each row advances 16 px at the end of the
            // loop.
            y = wnd[MyFormBase.WNDRET_BOX_TOP] + 9;
            for (int k = scrollValue_; k < scrollValue_ + showMax; k++)
            {
                // Stops early when fewer than showMax rows remain after scrollValue_.
                if (k >= list.Length)
                {
                    break;
                }
                data.Character character = apdat_.characters_[list[k]];
                if (select_ == k)
                {
                    g.SetColor(main.AppData.COLOR_SELECT_BG);
                    // The highlight spans from left - 1 to 5 px past the right margin, and it is
                    // drawn before the row contents so it sits behind them.
                    g.FillRect(left - 1, y - 1, right - left + 2 + 5, 14f);
                }
                // Every visible row gets a touch area whose id is 131072 OR'd with the list
                // position k, the same constant given to DrawScroll.
                surface.GameView.AddTouch(g, 11, left - 1, y - 1, wnd[MyFormBase.WNDRET_BOX_RIGHT] - 10 - left + 1, 14, 131072 | k);
                // A row marked 1 in check shows sprite 53 in place of the character figure.
                if (check != null && check[k] == 1)
                {
                    apdat_.resCom_.DrawSeb(g, (float)(left - 3), (float)y, 53, 0);
                }
                else
                {
                    apdat_.DrawHuman(g, left + 9, y + 13, 1, 1, character.id_);
                }
                int color = (select_ == k) ? main.AppData.COLOR_SELECT_TEXT : main.AppData.COLOR_FONT_BLACK;
                g.SetColor(color);
                if (pageId == 0)
                {
                    g.DrawString(MyFormBase.LF("10,,+1"), character.name_, wnd[MyFormBase.WNDRET_BOX_LEFT] + 30, y, 17);
                    // The "月給" label uses the header colour, then the row colour is restored for
                    // the amount.
                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString(MyFormBase.LF("10,,+1"), "月給", wnd[MyFormBase.WNDRET_BOX_RIGHT] - 58, y, 4);
                    g.SetColor(color);
                    g.DrawString(MyFormBase.LF("10,,+1"), MyFormBase.YEN((long)character.money_), wnd[MyFormBase.WNDRET_BOX_RIGHT] - 10, y, 4);
                }
                else if (pageId == 1)
                {
                    g.DrawString(MyFormBase.LF("10,,+1"), character.omit_, wnd[MyFormBase.WNDRET_BOX_LEFT] + 30, y, 17);
                    for (int l = 0; l < data.Character.MAIN_STATUS.Length; l++)
                    {
                        int statusId = data.Character.MAIN_STATUS[l];
                        int x = wnd[MyFormBase.WNDRET_BOX_RIGHT] - 10 - (data.Character.MAIN_STATUS.Length - l - 1) * 30;
                        int value = character.status_[statusId];
                        g.DrawString(MyFormBase.LF("10,,+1"), JString.ValueOf(value), x, y, 4);
                    }
                }
                else if (pageId == 2)
                {
                    g.DrawString(MyFormBase.LF("10,,+1"), character.name_, wnd[MyFormBase.WNDRET_BOX_LEFT] + 30, y, 17);
                    for (int m = 0; m < data.Character.TRIAL_STATUS.Length; m++)
                    {
                        int statusId = data.Character.TRIAL_STATUS[m];
                        // Values use the same spacing as their headers, 40 px on this page,
                        // anchored at right - 10.
                        int x = wnd[MyFormBase.WNDRET_BOX_RIGHT] - 10 - (data.Character.TRIAL_STATUS.Length - m - 1) * 40;
                        int value = character.status_[statusId];
                        g.DrawString(MyFormBase.LF("10,,+1"), JString.ValueOf(value), x, y, 4);
                    }
                }
                // The selection marker needs list1_ to be non-empty and its entry at select_ to be
                // greater than -10. Note that list1_ is indexed by select_, not by k.
                if (select_ == k && this.list1_.Length > 0 && this.list1_[this.select_] > -10)
                {
                    this.apdat_.resCom_.seb[7].Draw(g, (float)(left - 10), (float)(y + 6), this.apdat_.resCom_.img, -1);
                }
                y += 16;
            }
        }

        /// <summary>
        /// Runs the base cleanup first. When a delayed event is present, it then sets save slot 9
        /// to the event's rideChara_ before executing the script chosen by delayId_, passing the
        /// event's stored args and line.
        /// </summary>
        public override bool Finish()
        {
            base.Finish();
            if (this.resEvents_ != null)
            {
                // Disposes the entries from last to first and nulls each slot, including the slots
                // that were already null.
                for (int i = this.resEvents_.Length - 1; i >= 0; i--)
                {
                    if (this.resEvents_[i] != null)
                    {
                        this.resEvents_[i].Dispose();
                    }
                    this.resEvents_[i] = null;
                }
                this.resEvents_ = null;
            }
            if (this.delayEvent_ != null)
            {
                this.apdat_.save_.ints[9] = this.delayEvent_.rideChara_;
                this.apdat_.ExecuteScript(this.apdat_.GetDelayScript(this.delayEvent_.delayId_), true, this.delayEvent_.args_, this.delayEvent_.argi_, this.delayEvent_.line_);
            }
            return true;
        }

        /// <summary>
        /// Only forwards to the base Resume and always reports success.
        /// </summary>
        public override bool Resume()
        {
            base.Resume();
            return true;
        }
    }
}
