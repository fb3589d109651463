/*
 * Draws the sub form at its stored origin, adjusted for the game form and re-centered on views
 * larger than 240 pixels, then renders the body with _draw inside a sharpened GL pass. The finally
 * block restores the origin and render state even if _draw throws.
 */
using bririlin.unity.form;
using bririlin.unity.ui;
using surface;

namespace form
{
    public partial class SubForm : MyFormBase
    {
        public override void Draw(Graphics g)
        {
            base.Draw(g);

            // Type 2 forms and submenus recompute their menu layout each frame before positioning.
            if (type_ == 2 || submenuParent_ != null)
            {
                UpdateMenuLayout();
            }

            int x = x_;
            int y = y_;

            if (formMan_.GetForm(0) == apdat_.frmGame_)
            {
                // Adds the per-type vertical offset from the third entry of the type's config row.
                y += configData_[type_][2];
            }

            if (view_.GetGameWidth() > 240 || view_.GetGameHeight() > 240)
            {
                {
                    FormBase firstForm = formMan_.GetForm(0);
                    int formId = firstForm.GetId();

                    // Menus other than the command menu keep their unshifted position when the
                    // first form's id is 2.
                    if (!(formId == 2 && IsMenu() && type_ != TYPE_COMMAND_MENU))
                    {
                        if (formId == 1 && type_ == 16)
                        {
                            x += (view_.GetGameWidth() - 240) / 2;
                            if (view_.GetGameHeight() > 240)
                            {
                                // Heights 250 to 310 add a partial offset, taller views add the
                                // full 40; for example, height 300 gives Clamp(10, 0, 40) = 10, so
                                // y += 30.
                                y += 40 - main.AppData.Clamp(310 - view_.GetGameHeight(), 0, 40);
                            }
                        }
                        else if (formId == 1 && view_.GetGameHeight() > 240)
                        {
                            y += 40;
                        }
                        else if (type_ == 8)
                        {
                            x += (view_.GetGameWidth() - 240) / 2;
                            y += (view_.GetGameHeight() - 240) / 2;
                            // Replaces y outright, discarding earlier offsets; for example, height
                            // 250 with y_ of 40 gives 45 + 213 ≥ 250, so y becomes 17.
                            if (y + 213 >= view_.GetGameHeight())
                            {
                                y = (view_.GetGameHeight() - 216) / 2;
                            }
                        }
                        else
                        {
                            // Centers a 240 by 240 area; for example, width 320 adds 40 to x.
                            x += (view_.GetGameWidth() - 240) / 2;
                            y += (view_.GetGameHeight() - 240) / 2;
                        }
                    }
                }
            }

            g.BeginGLRender(true);
            g.SetSharpnessEnable(true, 1, 48, 48);
            g.SetOrigin(x, y);

            try
            {
                this._draw(g);
            }
            finally
            {
                g.SetOrigin(0, 0);
                g.SetSharpnessEnable(false);
                g.EndGLRender(false);

                const long touchInvalidDuration = 500L;
                // A zero time means unset; the touch component is cleared only within 500 ms after
                // it is set.
                if (this.touchInvalidTime_ != 0L && (java.lang.JSystem.CurrentTimeMillis() - this.touchInvalidTime_) < touchInvalidDuration)
                {
                    GameView.GetInstance().ClearTouchComponent();
                }
            }

        }
    }
}
