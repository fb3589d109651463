/*
 * Queues map-chip draw requests into apdat_'s z-lists and renders the game form each frame.
 * InsertGameObjectMapChip resolves a chip model and its sprite, then picks which z-lists each
 * depth layer goes to. When frontClips is given, GetZListBitsFront's rectangle test decides this.
 * InsertGameObjectLayer then makes one apdat_.InsertGameObject call per set bit. Draw clamps the
 * scale, runs _draw with error tracking and overlays a fade; _draw shows either the contest panel
 * (state_ 7) or the normal game view.
 */
using System;
using bririlin.unity.util;
using bririlin.common.cfg;
using main;
using data;
using game;
using bririlin.unity.ui;
using bririlin.unity.graph;
using bririlin.unity.graphics;
using UnityEngine;

namespace form
{
    public partial class GameForm : MyFormBase
    {
        public void InsertGameObjectMapChip(int x, int y, int depth, int flag, MapChip mc, int modelId, int frame, int[] frontClips, int alpha, bool offscreen)
        {
            // A model id of -1 means the chip has nothing to draw, so no z-list entry is made.
            if (modelId == -1) return;

            ChipModel cm = apdat_.chipModels_[modelId];
            int zlistBits = 0;
            // Bit value 2 of the model flag marks a back-clipped model; every layer of such a
            // model is later shifted 100000 deeper.
            bool backclip = (cm.flag_ & 2) != 0;

            // seb_ packs two indexes: for example 2015 selects resource set 2, entry 15.
            Seb seb = apdat_.resChip_[cm.seb_ / 1000].seb[cm.seb_ % 1000];
            int[] rect = apdat_.GetBRectSeb(seb, x, y, frame);

            if (cm.id_ == 6)
            {
                if (frame == 6 || frame == 7)
                {
                    if (apdat_.IsTimeEffectEnable())
                    {
                        zlistBits = GetZListBitsFront(frontClips, rect);

                        if (zlistBits == 0) return;

                        int wave_depth = cm.depthLayers_[frame][0][1] + depth;
                        int aurora_alpha = alpha;

                        if (frame == 6)
                        {
                            // Frame 6 borrows its second layer's alpha from the chip one row up
                            // and one column right; the neighbour must exist in mapchips_ or
                            // indexing throws.
                            aurora_alpha = apdat_.map_.mapchips_[mc.yi_ - 1][mc.xi_ + 1].alpha_;
                        }
                        else if (frame == 7)
                        {
                            aurora_alpha = apdat_.map_.mapchips_[mc.yi_ + 1][mc.xi_ - 1].alpha_;
                        }

                        // The id key is cm.id_ * 10000 + yi * 100 + xi; for example model 6 at row
                        // 3, column 12 gives 60312.
                        InsertGameObjectLayer(
                            zlistBits,
                            2,
                            cm.id_ * 10000 + mc.yi_ * 100 + mc.xi_,
                            wave_depth, cm.seb_,
                            frame,
                            x, y, flag,
                            196612, alpha);

                        // The second layer sits one step deeper than the first and uses the
                        // neighbour's alpha, not the chip's own.
                        InsertGameObjectLayer(
                            zlistBits,
                            2,
                            cm.id_ * 10000 + mc.yi_ * 100 + mc.xi_,
                            wave_depth + 1, cm.seb_,
                            frame,
                            x, y, flag,
                            262149, aurora_alpha);

                        // Returning here skips the generic per-layer loop, so these frames get
                        // only the two layers above.
                        return;
                    }
                }
            }

            // zlistBits is not reset per layer, so a value set for an earlier layer carries into
            // later ones.
            for (int i = 0; i < cm.depthLayers_[frame].Length; i++)
            {
                int _depth = cm.depthLayers_[frame][i][1];
                int _alpha = alpha;

                if (backclip)
                {
                    if (frontClips == null) zlistBits = 1;

                    _depth -= 100000;
                }
                else
                {
                    // Depths at or below -999000 are moved up by 1015000 and then down by 100000,
                    // a net shift of 915000.
                    if (_depth <= -999000)
                    {
                        if (cm.id_ == 6)
                        {
                            if (frame == 3 || frame == 2)
                            {
                                if (apdat_.IsTimeEffectEnable())
                                {
                                    if (frame == 3)
                                    {
                                        // Frames 3 and 2 take alpha from the left neighbour or the
                                        // chip above, respectively, when the time effect is
                                        // enabled.
                                        _alpha = apdat_.map_.mapchips_[mc.yi_][mc.xi_ - 1].alpha_;
                                    }
                                    else if (frame == 2)
                                    {
                                        _alpha = apdat_.map_.mapchips_[mc.yi_ - 1][mc.xi_].alpha_;
                                    }
                                }
                            }
                        }

                        // With no front clip, these layers go to z-list 0 only.
                        if (frontClips == null) zlistBits = 1;

                        _depth += 1015000;
                        _depth -= 100000;
                    }
                    else
                    {
                        if (cm.id_ == 7 || (modelId == 6 && (1 << frame & 2499) != 0))
                        {
                            zlistBits = GetZListBitsFront(frontClips, rect);
                        }
                        else if (frontClips == null)
                        {
                            zlistBits = 1;
                        }
                    }
                }

                // A zero mask means no list takes this layer, so it is skipped without affecting
                // the other layers.
                if (zlistBits == 0) continue;

                // The caller's depth is added last, after the model-specific offsets above.
                _depth += depth;

                InsertGameObjectLayer(
                    zlistBits,
                    2,
                    cm.id_ * 10000 + mc.yi_ * 100 + mc.xi_,
                    _depth, cm.seb_,
                    frame,
                    x, y, flag,
                    cm.depthLayers_[frame][i][0],
                    _alpha);
            }
        }

        /// <summary>
        /// Both arrays are [x, y, width, height]; edges are inclusive. Example: clip [0,0,10,10]
        /// and rect [10,5,4,4] touch at x=10 and give 1. A null clip yields 0.
        /// </summary>
        public int GetZListBitsFront(int[] frontClips, int[] rect)
        {
            if (frontClips == null) return 0;

            int zlistBits = 0;

            if (frontClips[0] <= rect[0] + rect[2]
            && frontClips[1] <= rect[1] + rect[3]
            && frontClips[0] + frontClips[2] >= rect[0]
            && frontClips[1] + frontClips[3] >= rect[1])
            {
                zlistBits = 1;
            }

            return zlistBits;
        }

        /// <summary>
        /// Bits 0 to 3 select z-lists 0 to 3; a mask of 5 inserts into lists 0 and 2, and higher
        /// bits are ignored.
        /// </summary>
        public void InsertGameObjectLayer(int zlistBits, int type, int id, int depth, int seb, int frame, int x, int y, int flag, int layer, int alpha)
        {
            for (int i = 0; i < 4; i++)
            {
                if (bririlin.unity.util.BitUtil.Check(zlistBits, 1 << i))
                {
                    apdat_.InsertGameObject(
                        i,
                        type, id, depth, seb, frame, x, y,
                        flag, layer, alpha);
                }
            }
        }

        /// <summary>
        /// Same fan-out as InsertGameObjectLayer, but passes -1 as the layer.
        /// </summary>
        public void InsertGameObject(int zlistBits, int type, int id, int depth, int seb, int frame, int x, int y, int flag, int alpha)
        {
            for (int i = 0; i < 4; i++)
            {
                if (bririlin.unity.util.BitUtil.Check(zlistBits, 1 << i))
                {
                    apdat_.InsertGameObject(
                        i,
                        type, id, depth, seb, frame, x, y,
                        flag, -1, alpha);
                }
            }
        }

        public override void Draw(bririlin.unity.ui.Graphics g)
        {
            base.Draw(g);

            VIEW_W = view_.GetGameWidth();
            // VIEW_H excludes the top VIEW_Y rows, which _draw uses for the top bar area.
            VIEW_H = view_.GetGameHeight() - VIEW_Y;

            errFunc_ = 2;
            errLine_ = 0;

            // The allowed scale range is GetScaleMin() to GetScaleMax() + 40; SetScale runs only
            // when the value actually changed.
            int _scale = main.AppData.Clamp(scale_, GetScaleMin(), GetScaleMax() + 40);

            if (_scale != scale_) SetScale(_scale);

            try
            {
                _draw(g);
            }
            catch (Exception e)
            {
                // errLine_ is logged before the exception is rethrown, so the failing step can be
                // located.
                if (Config.PRINT) Log.Info("errLine=" + errLine_, null);

                throw e;
            }

            if (fadeType_ != -1)
            {
                int a = 0;

                // fadeType_ 1 eases from 0 toward 255 and any other value eases from 255 toward 0,
                // both driven by fadeFrame_.
                if (fadeType_ == 1)
                {
                    a = bririlin.unity.graph.Graph.Easing(0, 255, 20, fadeFrame_, 0);
                }
                else
                {
                    a = bririlin.unity.graph.Graph.Easing(255, 0, 20, fadeFrame_, 0);
                }

                if (a != 0)
                {
                    g.SetRenderMode(1, a, 255 - a);
                    g.SetColor(0, 0, 0);
                    g.FillRect(0.0f, 0.0f, view_.GetGameWidth(), view_.GetGameHeight());
                    // Render mode 0 is restored so drawing after this frame is not blended.
                    g.SetRenderMode(0, 255, 0);
                }
            }

            errFunc_ = -1;
        }

        public void _draw(bririlin.unity.ui.Graphics g)
        {
            // State 7 draws the contest panel over a dimmed copy of the last game screen instead
            // of the live game.
            if (state_ == 7)
            {
                try
                {
                    if (offGameScreen_ != null)
                    {
                        g.DrawScaledImage(
                            offGameScreen_.Image, 0.0f, 24.0f,
                            VIEW_W, VIEW_H,
                            0, VIEW_Y, GetGameWidth(), GetGameHeight());
                    }

                    DrawTopBar(g);

                    g.SetColor(0, 0, 0, 128);
                    g.FillRect(0.0f, 0.0f, view_.GetGameWidth(), view_.GetGameHeight());
                }
                catch (Exception)
                {
                }

                // Centres a 240 by 240 panel; a game width of 480 gives x = 120.
                int x = (view_.GetGameWidth() - 240) / 2;
                int y = (view_.GetGameHeight() - 240) / 2;

                g.BeginGLRender(true);
                g.SetOrigin(x, y);
                g.SetColor(0, 0, 0);
                // Filling from -1 to 242 leaves a one-pixel black border around the 240 area.
                g.FillRect(-1.0f, -1.0f, 242.0f, 242.0f);

                DrawContest(g);

                // The origin is reset before EndGLRender so later drawing is not offset.
                g.SetOrigin(0, 0);
                g.EndGLRender(false);
            }
            else
            {
                _drawGame(g);
            }
        }
    }
}
