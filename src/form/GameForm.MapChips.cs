/*
 * Builds the draw-object list for one pass over the map. It first collects the map chips listed in
 * the spatial-grid cells that overlap the camera view, marking each with inserted_ so none is
 * added twice. For each collected chip it queues the ground, the body and extras chosen by model
 * id, each with an integer depth key. After that it overlays the placement preview held in
 * buildMapLane_ and buildMapGround_, and the fukidashi sprites of buildings. Most extras are
 * queued only when GetZListBitsFront returns a nonzero mask for their screen rectangle. Seated
 * visitors are copied into their building's cacheVisitor_ at the start and cleared at the end, so
 * those caches only hold data during this call.
 */
using System;
using UnityEngine;
using bririlin.unity.ui;
using bririlin.unity.util;

namespace form
{
    public partial class GameForm : MyFormBase
    {
        /// <summary>
        /// frontClips may be null; several extras and the whole preview pass are skipped in that
        /// case. drawMapChips_ is used as scratch storage, and the inserted_ flag of each chip
        /// collected here is set back to false before the method goes on.
        /// </summary>
        public void MakeZMapChips(int[] frontClips)
        {
            // When time effects are off, every sprite uses alpha 255; otherwise each chip's own
            // alpha_ is used.
            var timeEnable = apdat_.IsTimeEffectEnable();

            // True only when frontClips is given, buildRoadStartX_ is not -1, constructBlinkWait_
            // is below 10, and the active model is type 3. In state_ 2 that model is buildNo_; in
            // state_ 3 it is destructRoadModel_, which must not be -1. The flag hides existing
            // chips under the preview and turns on the preview pass after the main loop.
            var increwithfront = (
                (frontClips != null) &&
                (buildRoadStartX_ != -1) &&
                (constructBlinkWait_ < 10) &&
                (
                (state_ == 2 && apdat_.chipModels_[buildNo_].type_ == 3) ||
                (state_ == 3 && destructRoadModel_ != -1 && apdat_.chipModels_[destructRoadModel_].type_ == 3)
                )
            );
            // The cell comes from save_.ints[5] and [6]. mapchips_ is indexed [y][x], so itemXY[1]
            // is the row.
            var itemXY = apdat_.map_.GetCellLocation(apdat_.save_.ints[5], apdat_.save_.ints[6]);
            var xychip = apdat_.map_.CheckLot(itemXY[0], itemXY[1]);
            // xychip stays true only if CheckLot passes and the cell's model id is neither 6 nor
            // 18. It later switches model 6 sprites to model 7.
            if (xychip)
            {
                var itemModelId = apdat_.map_.mapchips_[itemXY[1]][itemXY[0]].GetModelId();
                if (itemModelId == 6 || itemModelId == 18)
                {
                    xychip = false;
                }
            }

            // This is the camera offset in map pixels. Grid cells are 60 px wide and 45 px high.
            // Example: bspMinX 130 gives column 2. A start left of the map, such as -90, gives -1,
            // which Clamp raises to 0.
            var bspMinX = camX_ - apdat_.map_.worldView_[0];
            var bspMinY = camY_ - apdat_.map_.worldView_[1];

            // All four bounds are clamped to the grid, so the loops below never index outside
            // bspList_ even when the view reaches past the map edge. The column count is read from
            // row 0. Both max bounds are inclusive.
            var bspX = main.AppData.Clamp(bspMinX / 60, 0, apdat_.map_.bspList_[0].Length - 1);
            var bspY = main.AppData.Clamp(bspMinY / 45, 0, apdat_.map_.bspList_.Length - 1);
            var bspMaxX = main.AppData.Clamp((bspMinX + VIEW_W) / 60, 0, apdat_.map_.bspList_[0].Length - 1);
            var bspMaxY = main.AppData.Clamp((bspMinY + VIEW_H) / 45, 0, apdat_.map_.bspList_.Length - 1);

            // While capturing, the scan widens by three cells on each side, still clamped, so
            // chips just outside the view are queued too.
            if (formMan_.IsCapturing())
            {
                bspX = main.AppData.Clamp(bspX - 3, 0, apdat_.map_.bspList_[0].Length - 1);
                bspY = main.AppData.Clamp(bspY - 3, 0, apdat_.map_.bspList_.Length - 1);
                bspMaxX = main.AppData.Clamp(bspMaxX + 3, 0, apdat_.map_.bspList_[0].Length - 1);
                bspMaxY = main.AppData.Clamp(bspMaxY + 3, 0, apdat_.map_.bspList_.Length - 1);
            }

            // The list is rebuilt from zero on each call; entries past drawMapChipCount_ are left
            // over and not read here.
            drawMapChipCount_ = 0;

            for (var by = bspY; by <= bspMaxY; by++)
            {
                for (var bx = bspX; bx <= bspMaxX; bx++)
                {
                    var currentbsp = apdat_.map_.bspList_[by][bx];
                    // Grid cells with no content are stored as null.
                    if (currentbsp == null)
                    {
                        continue;
                    }
                    for (var i = 0; i < currentbsp.elementCount; i++)
                    {
                        var chip = (game.MapChip)(currentbsp.elementData[i]);
                        // A chip can be listed in several grid cells; inserted_ makes sure it
                        // enters drawMapChips_ only once.
                        if (chip == null || chip.inserted_)
                        {
                            continue;
                        }
                        drawMapChips_[drawMapChipCount_] = chip;
                        drawMapChipCount_++;
                        chip.inserted_ = true;

                        // For a cell that belongs to a building, the building's own mapchip_ is
                        // added as well. A multi-cell building whose anchor lies outside the
                        // scanned cells still gets its anchor into the list, and only the anchor
                        // draws the body later.
                        if (chip.building_ != null)
                        {
                            chip = chip.building_.mapchip_;
                        }
                        // The anchor may already be in the list from another cell or another part
                        // of the same building.
                        if (chip.inserted_)
                        {
                            continue;
                        }
                        drawMapChips_[drawMapChipCount_] = chip;
                        drawMapChipCount_++;
                        chip.inserted_ = true;

                    }
                }
            }
            // The marks are cleared right away. Otherwise those chips would look already inserted
            // on the next call and be skipped.
            for (var i = 0; i < drawMapChipCount_; i++)
            {
                drawMapChips_[i].inserted_ = false;
            }


            // Fills the cacheVisitor_ of each visited building from the humans_[1] entries whose
            // state_ is 4. The cache is created on first use and emptied before the current human
            // is added. The per-model cases below read only its first element.
            for (var hi = 0; hi < apdat_.humans_[1].elementCount; hi++)
            {
                var human = (game.Human)(apdat_.humans_[1].elementData[hi]);
                if (human.state_ == 4 && human.visit_ != null)// 客も座っているかチェック
                {
                    if (human.visit_.cacheVisitor_ != null)
                    {
                        human.visit_.cacheVisitor_.RemoveAllElementsKeep();
                    }
                    if (human.visit_.cacheVisitor_ == null)
                    {
                        human.visit_.cacheVisitor_ = new FastVector();
                    }
                    human.visit_.cacheVisitor_.AddElement(human);
                }
            }


            var chips = drawMapChips_;
            var num = drawMapChipCount_;
            for (var k = 0; k < num; k++)
            {
                var mapchip = chips[k];



                var building = mapchip.building_;
                // A cell owned by a building takes its model and frame from the building, so every
                // cell of that building sees the same model.
                var chipModel = (mapchip.building_ != null ? mapchip.building_.model_ : mapchip.model_);
                var chipModelFrame = (mapchip.building_ != null ? mapchip.building_.frame_ : mapchip.frame_);
                // A null model leaves nothing to draw, not even ground.
                if (chipModel == null) { continue; }


                var drawToX = mapchip.drawX_;
                var drawToY = mapchip.drawY_;
                // Depth keys are screen y times 1000. Example: drawY_ 150 gives 149990, and ground
                // queued for the same cell uses 149989.
                var drawToDepth3 = mapchip.drawY_ * 1000 - 10;
                var drawEx = 0;
                var alpha = 255;
                if (timeEnable)
                {
                    alpha = mapchip.alpha_;
                }

                // Starts as the model id; model 6 may be switched to 7 below.
                var drawSpriteProp = chipModel.id_;

                // When the model's spaceTable_ marks this frame, the cell's ground model and frame
                // are queued one depth unit before the body. The sign and length checks keep an
                // out-of-range frame from indexing the table.
                if (chipModel.spaceTable_ != null && chipModelFrame >= 0 && chipModel.spaceTable_.Length > chipModelFrame && chipModel.spaceTable_[chipModelFrame])// @外側空き地を表示
                {
                    InsertGameObjectMapChip(drawToX, drawToY, drawToDepth3 - 1, drawEx, mapchip, mapchip.groundModel_, mapchip.groundFrame_, frontClips, alpha, true);
                }



                // Cells of a building other than its anchor stop here, after their ground. The
                // body and extras of a building are queued once, from building.mapchip_.
                if (building != null && (building.mapchip_ != (object)mapchip))// 階層化
                {
                    continue;
                }



                var iflag = false;
                // During a type-3 preview, chips whose model lacks flag bit 2 are hidden wherever
                // the preview covers them. A single cell is hidden when its buildMapLane_ entry is
                // not -1. A building is hidden as a whole when any one of its cells is covered.
                if (increwithfront)
                {
                    if ((chipModel.flag_ & 2) == 0)
                    {
                        if (buildMapLane_[mapchip.yi_][mapchip.xi_] != -1)
                        {
                            continue;
                        }
                        var rBuilding = (game.Building)building;
                        if (rBuilding != null)// 大きな建物で､ひとつでもインクリメントがあれば
                        {

                            iflag = false;
                            // Scans the building's mapchips_ grid and stops at the first covered
                            // cell. iflag breaks both loops.
                            for (var i = 0; i < rBuilding.mapchips_.Length; i++)
                            {
                                for (var j = 0; j < rBuilding.mapchips_[i].Length; j++)
                                {
                                    var mapchipf = rBuilding.mapchips_[i][j];
                                    if (buildMapLane_[mapchipf.yi_][mapchipf.xi_] != -1)
                                    {
                                        iflag = true;
                                        break;
                                    }
                                }
                                if (iflag)
                                {
                                    break;
                                }
                            }
                            if (iflag)
                            {
                                continue;
                            }
                        }
                    }
                }

                // A building with buildWait_ above zero is drawn as construction instead of its
                // own body. Each cell of its footprint gets a chipModels_[1].seb_ sprite from
                // resChip_[0], picked by elapsed ticks.
                if (building != null && building.buildWait_ > 0)// @工事中
                {
                    var chipSeb = apdat_.chipModels_[1].seb_;
                    var rBuilding = building;
                    var cWidth = chipModel.GetWidthNum(chipModelFrame);
                    var cHeight = chipModel.GetHeightNum(chipModelFrame);

                    // buildWait is the elapsed tick count, buildMaxWait_ minus buildWait_. Elapsed
                    // counts 0 to 3 give stage sprites 0 to 3, and 4 or more gives sprite 4.
                    var buildWait = rBuilding.buildMaxWait_ - rBuilding.buildWait_;
                    for (var j = 0; j < cHeight; j++)
                    {
                        for (var i = 0; i < cWidth; i++)
                        {

                            // The anchor is the footprint cell with the highest row and column, so
                            // j and i walk up to it. Example: a 2 by 2 footprint anchored at
                            // column 5, row 7 covers rows 6 and 7 and columns 4 and 5.
                            var mapchipt = apdat_.map_.mapchips_[mapchip.yi_ - (cHeight - 1) + j][mapchip.xi_ - (cWidth - 1) + i];
                            drawToX = mapchipt.drawX_;
                            drawToY = mapchipt.drawY_;
                            var spriteNo = 0;
                            if (buildWait < 1)
                            {
                                spriteNo = 0;
                            }
                            else if (buildWait < 2)
                            {
                                spriteNo = 1;
                            }
                            else if (buildWait < 3)
                            {
                                spriteNo = 2;
                            }
                            else if (buildWait < 4)
                            {
                                spriteNo = 3;
                            }
                            else
                            {
                                spriteNo = 4;
                            }

                            // Each cell is tested and drawn on its own, so a partly visible
                            // footprint draws only its visible cells.
                            var rectQuad = apdat_.GetBRectSeb(apdat_.resChip_[0].seb[chipSeb], drawToX, drawToY, spriteNo);
                            var zlist = GetZListBitsFront(frontClips, rectQuad);
                            if (zlist != 0)
                            {
                                DrawLayout(mapchipt, apdat_.resChip_[0], zlist, drawToX, drawToY, chipSeb, spriteNo, drawEx, 0, alpha, mapchipt.yi_ * 100 + mapchipt.xi_);
                                // From stage 4 on, an animated resGame_.seb[15] sprite is laid
                                // over every visible cell. It is shifted (30, 8) and placed at the
                                // cell's GetDepth() plus 1000.
                                if (spriteNo == 4)
                                {
                                    // se always comes out as 22, whatever buildMaxWait_ is. That
                                    // makes ai equal buildMaxWait_ - 28, so the test below holds
                                    // once 24 or fewer ticks remain. Example: buildMaxWait_ 100
                                    // and buildWait_ 10 give elapsed 90, spriteNo 86 and ai 72.
                                    var se = rBuilding.buildMaxWait_ - 4;
                                    var ai = se - 22;
                                    se -= ai;
                                    spriteNo = buildWait - 4;
                                    ai -= ((se + 1) % 3);
                                    // In this last phase the frame is (24 - buildWait_) / 5,
                                    // clamped to 0..2, and the sprite is drawn 3 px lower.
                                    // Example: 14 ticks left gives 10 / 5 = 2; in the case above,
                                    // 86 - 72 = 14, so 14 / 5 = 2.
                                    if (spriteNo >= ai)
                                    {
                                        spriteNo -= ai;
                                        spriteNo = (main.AppData.Clamp(spriteNo / 5, 0, 2));
                                        drawToY += 3;
                                    }
                                    else
                                    {
                                        // Before that phase, the frame cycles through 3, 4 and 5
                                        // every three ticks and moves to 6, 7 and 8 in alternate
                                        // 27-tick blocks. Example: spriteNo 36 gives t0 = 1 and
                                        // remainder 9, so the frame is 3 + 0 + 3 = 6.
                                        var t0 = (spriteNo / 27) % 2;
                                        spriteNo %= 27;
                                        spriteNo = 3 + (spriteNo / 3) % 3 + (t0 * 3);
                                    }

                                    if (spriteNo != -1)
                                    {
                                        // The overlay is placed relative to the current cell's
                                        // position.
                                        drawToX += 30;
                                        drawToY += 8;
                                        rectQuad = apdat_.GetBRectSeb(apdat_.resGame_.seb[15], drawToX, drawToY, spriteNo);
                                        zlist = GetZListBitsFront(frontClips, rectQuad);
                                        if (zlist != 0)
                                        {
                                            InsertGameObject(zlist, 3, -1, mapchipt.GetDepth() + 1000, 15, spriteNo, drawToX, drawToY, drawEx, alpha);
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
                else
                {
                    // A plain chip whose model id is 0 has no body or extras.
                    if (building == null)
                    {
                        if (mapchip.model_.id_ == 0)
                        {
                            continue;
                        }
                    }

                    var id = chipModelFrame;
                    // While xychip is true, every model-6 body uses model 7 on frames whose bit is
                    // set in 2499, namely frames 0, 1, 6, 7, 8 and 11.
                    if (drawSpriteProp == 6)
                    {
                        if (xychip && ((1 << id) & 2499) != 0)
                        {
                            drawSpriteProp = 7;
                        }
                    }

                    // The body goes in at drawToDepth3, one unit after any ground queued for the
                    // same cell.
                    InsertGameObjectMapChip(drawToX, drawToY, drawToDepth3, drawEx, mapchip, drawSpriteProp, id, frontClips, alpha, true);

                    var spriteZlist = 0;
                    var rect = (int[])null;
                    id = 0;
                    // Per-model extras. rect, id and spriteZlist are scratch values that each case
                    // sets before use.
                    switch (chipModel.id_)
                    {
                        case 34://流しレーン
                        case 35:
                        case 12:
                            {
                                // Models 34, 35 and 12 add the lane layer from resLane_.seb[0]
                                // using the chip's frame, passing -3000 to DrawLayout.
                                if (frontClips != null)//レールの奥
                                {
                                    id = chipModelFrame;
                                    rect = apdat_.GetBRectSeb(apdat_.resLane_.seb[0], drawToX, drawToY, id);
                                    spriteZlist = GetZListBitsFront(frontClips, rect);
                                    if (spriteZlist != 0)
                                    {
                                        DrawLayout(mapchip, apdat_.resLane_, spriteZlist, drawToX, drawToY, 0, id, drawEx, -3000, alpha, (mapchip.yi_ * 100 + mapchip.xi_));
                                    }
                                }

                                if (frontClips != null)//皿
                                {
                                    // Plates come from the building's lane_. A sushi whose lane_
                                    // is null, or whose lane position lookup returns null, is
                                    // skipped.
                                    var lane = mapchip.GetBuilding().lane_;
                                    if (lane.sushi_.elementCount > 0)
                                    {
                                        // All plates on this chip share one base depth, taken from
                                        // value 7 of the lane sprite for this frame and passed
                                        // through GetDepth. Each plate then adds 3000 plus how far
                                        // its y lies below the chip's drawY_.
                                        var sushiDepth2 = apdat_.resLane_.seb[0].GetSprite(id, 0);
                                        var sushiDepth = mapchip.GetDepth(sushiDepth2[7]);
                                        // makeZMapChips_rc is a shared array that is overwritten
                                        // for each plate.
                                        rect = makeZMapChips_rc;

                                        for (var i = 0; i < lane.sushi_.elementCount; i++)
                                        {
                                            var sushi = (game.Sushi)(lane.sushi_.elementData[i]);
                                            var lanePos = (sushi.lane_ != null ? sushi.lane_.GetLanePosition(sushi.pos_) : null);
                                            if (lanePos == null)
                                            {
                                                continue;
                                            }

                                            var basex = lanePos[0];
                                            var basey = lanePos[1];

                                            // The box is 14 by 20, centred on the plate in x and
                                            // reaching 15 px above it.
                                            rect[0] = basex - 7;
                                            rect[1] = basey - 15;
                                            rect[2] = 14;
                                            rect[3] = 20;

                                            spriteZlist = GetZListBitsFront(frontClips, rect);
                                            if (spriteZlist != 0)
                                            {
                                                // The object id yi_ * 10000 + xi_ * 100 + i keeps
                                                // the plates of one chip apart by their index.
                                                InsertGameObject(spriteZlist, 7, mapchip.yi_ * 10000 + mapchip.xi_ * 100 + i, sushiDepth + 3000 + (lanePos[1] - mapchip.drawY_), 0, 0, basex, basey, 0, alpha);
                                            }
                                        }
                                    }
                                }

                                if (frontClips != null)//客
                                {
                                    var visitor_bidl = mapchip.GetBuilding();
                                    // With -1 no chair is drawn. Otherwise id is the DIRECT4
                                    // direction, which is also used as the sprite frame.
                                    id = visitor_bidl.GetCounterDirect();
                                    if (id != -1)
                                    {
                                        {
                                            var chairOffset = visitor_bidl.GetChairOffset();
                                            if (visitor_bidl.cacheVisitor_ != null)
                                            {
                                                // Only the first cached visitor counts, because the
                                                // loop breaks at once. It moves the chair one
                                                // DIRECT4 step, with x doubled. Directions 0 and 3
                                                // become frames 4 and 5, and those two frames add
                                                // 10000 to drawToDepth3. That variable is set fresh
                                                // for each chip, so the change does not carry over.
                                                for (var i = 0; i < visitor_bidl.cacheVisitor_.elementCount; i++)
                                                {
                                                    var hchar_visitor = (game.Human)(visitor_bidl.cacheVisitor_.elementData[i]);

                                                    chairOffset[0] += (main.AppData.DIRECT4[id][0] * 2);
                                                    chairOffset[1] += (main.AppData.DIRECT4[id][1]);

                                                    if (id == 0)
                                                    {
                                                        id = 4;
                                                    }
                                                    if (id == 3)
                                                    {
                                                        id = 5;
                                                    }
                                                    if (id == 4 || id == 5)
                                                    {
                                                        drawToDepth3 += 10000;//奥へ送る
                                                    }
                                                    break;
                                                }
                                            }

                                            // The chair sprite set depends on the building's
                                            // chairLevel_.
                                            var chairSeb = apdat_.GetChairSeb(visitor_bidl.chairLevel_);
                                            rect = apdat_.GetBRectSeb(apdat_.resGame_.seb[chairSeb], drawToX + chairOffset[0], drawToY + chairOffset[1], id);
                                            spriteZlist = GetZListBitsFront(frontClips, rect);
                                            if (spriteZlist != 0)
                                            {
                                                // Chair depth is drawToDepth3 + (chairOffset[1] + 1)
                                                // * 1000 + 10. Example: offset y 15 adds 16010.
                                                InsertGameObject(spriteZlist, 3, mapchip.yi_ * 100 + mapchip.xi_, drawToDepth3 + (chairOffset[1] - 15 + 16) * 1000 + 10, chairSeb, id, drawToX + chairOffset[0], drawToY + chairOffset[1], 0, alpha);
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        case 58:
                        case 17:
                            {
                                id = chipModelFrame;

                                // Models 58 and 17 add a sprite from the model's own seb, placed
                                // 50 units past the value in the last depth layer of the frame.
                                var j = drawToDepth3 + chipModel.depthLayers_[id][chipModel.depthLayers_[id].Length - 1][1];
                                var seb = chipModel.GetSeb();
                                rect = apdat_.GetBRectSeb(seb, drawToX, drawToY, id);
                                spriteZlist = GetZListBitsFront(frontClips, rect);
                                if (spriteZlist != 0)
                                {
                                    // Values 6 and 7 of the sprite data give its position relative
                                    // to the chip.
                                    var offset6 = seb.GetSprite(id, 0);//床からの差分
                                    InsertGameObject(spriteZlist, 8, mapchip.yi_ * 100 + mapchip.xi_, j + 50, 0, id, drawToX + offset6[6], drawToY + offset6[7], 0, alpha);
                                }

                                break;
                            }
                        case 18://カウンター
                            {
                                var cook = mapchip.GetBuilding();
                                var seb = apdat_.resGame_.seb[13];
                                // Four pieces from resGame_.seb[13] are laid along
                                // DIRECT4[layout], where layout is 3 when the building's frame_ is
                                // 1 and 0 otherwise. The base steps are 0, 6, 13 and 19: i * 6,
                                // plus one for i of 2 and above.
                                for (var i = 0; i < 4; i++)
                                {
                                    var drawPosX = drawToX;
                                    var drawPosY = drawToY;

                                    int layout = 0;
                                    if (cook.frame_ == 1)
                                    {
                                        layout = 3;
                                    }
                                    var rpos = i * 6;
                                    if (i >= 2)
                                    {
                                        rpos++;
                                    }
                                    // Pieces 1 and 2 are moved by the first task's value 0,
                                    // clamped to 0..6, piece 1 back and piece 2 forward. Example:
                                    // value 6 gives steps 0, 0, 19 and 19.
                                    if (i == 1 || i == 2)//角左右
                                    {
                                        if (cook.task_ != null && cook.task_.elementCount > 0)
                                        {
                                            var task = (int[])(cook.task_.elementData[0]);
                                            var graceHand = main.AppData.Clamp(task[0], 0, 6);
                                            if (i == 1)
                                            {
                                                rpos -= graceHand;
                                            }
                                            else
                                            {
                                                rpos += graceHand;
                                            }
                                        }
                                    }
                                    // Each step moves 2 px in x per DIRECT4 x unit and 1 px in y
                                    // per y unit.
                                    drawPosX += rpos * main.AppData.DIRECT4[layout][0] * 2;
                                    drawPosY += rpos * main.AppData.DIRECT4[layout][1];
                                    rect = apdat_.GetBRectSeb(seb, drawPosX, drawPosY, cook.frame_);
                                    spriteZlist = GetZListBitsFront(frontClips, rect);
                                    if (spriteZlist != 0)
                                    {
                                        var depths = cook.model_.depthLayers_[cook.frame_];
                                        var spriteDepth = 0;
                                        // Pieces 0 and 1 use the value from the last depth layer,
                                        // and pieces 2 and 3 the one before it. Each then
                                        // subtracts 1000 and i * 5, so the four pieces keep a
                                        // fixed order among themselves.
                                        if (i == 0 || i == 1)//奥と右
                                        {
                                            spriteDepth = drawToDepth3 + depths[depths.Length - 1][1] - 1000 - (i * 5);
                                        }
                                        else
                                        {
                                            spriteDepth = drawToDepth3 + depths[depths.Length - 2][1] - 1000 - (i * 5);
                                        }
                                        InsertGameObject(spriteZlist, 3, -1, spriteDepth, 13, cook.frame_, drawPosX, drawPosY, drawEx, alpha);
                                    }
                                }

                                break;
                            }
                        case 60://レーンカウンター
                            {
                                var lane_b = mapchip.GetBuilding();
                                // Model 60 draws a resGame_.seb[27] sprite only while a visitor is
                                // cached. The frame is 0 if that visitor has paint entries and the
                                // first entry's value 3 is 79; otherwise it is 1.
                                if (frontClips != null)//加工者
                                {

                                    var visitor = (game.Human)null;
                                    if (lane_b.cacheVisitor_ != null)
                                    {
                                        for (var i = 0; i < lane_b.cacheVisitor_.elementCount; i++)
                                        {
                                            var ch = (game.Human)(lane_b.cacheVisitor_.elementData[i]);
                                            visitor = ch;
                                            break;
                                        }
                                    }
                                    if (visitor != null)
                                    {
                                        id = 1;
                                        if (visitor.paintNum_ > 0 && visitor.paintInfo_[0][3] == 79)
                                        {
                                            id = 0;
                                        }
                                        rect = apdat_.GetBRectSeb(apdat_.resGame_.seb[27], drawToX, drawToY, id);
                                        spriteZlist = GetZListBitsFront(frontClips, rect);
                                        if (spriteZlist != 0)
                                        {
                                            DrawLayout(mapchip, apdat_.resGame_, spriteZlist, drawToX, drawToY, 27, id, drawEx, 0, alpha, (mapchip.yi_ * 100 + mapchip.xi_));
                                        }
                                    }

                                    // Node 0 of the model gives the figure's offset (values 2 and
                                    // 3) and its DIRECT4 direction (value 4), drawn from
                                    // resGame_.seb[10]. The visibility rect uses the node position
                                    // before any change below.
                                    var point = chipModel.GetNode(chipModelFrame, 0);
                                    var chaX = drawToX + point[2];
                                    var chaY = drawToY + point[3];
                                    id = point[4];
                                    rect = apdat_.GetBRectSeb(apdat_.resGame_.seb[10], chaX, chaY, id);
                                    spriteZlist = GetZListBitsFront(frontClips, rect);
                                    if (spriteZlist != 0)
                                    {

                                        // With a visitor, directions 0 and 3 become frames 4 and
                                        // 5. Without one, the figure moves back one DIRECT4 step,
                                        // with x doubled.
                                        if (visitor != null)
                                        {
                                            if (id == 0)
                                            {
                                                id = 4;
                                            }
                                            else if (id == 3)
                                            {
                                                id = 5;
                                            }
                                        }
                                        else
                                        {
                                            chaX -= main.AppData.DIRECT4[point[4]][0] * 2;
                                            chaY -= main.AppData.DIRECT4[point[4]][1];
                                        }
                                        // Depth adds (point[3] + 1) * 1000 + 10. Example: node y
                                        // 10 adds 11010.
                                        InsertGameObject(spriteZlist, 3, mapchip.yi_ * 100 + mapchip.xi_, drawToDepth3 + (point[3] + 1) * 1000 + 10, 10, id, chaX, chaY, 0, alpha);
                                    }
                                }
                                break;
                            }
                        case 66:
                            {
                                var lane_b = mapchip.GetBuilding();
                                if (frontClips != null)
                                {
                                    // Model 66 draws the same node-0 figure with no visitor
                                    // handling.
                                    var point = chipModel.GetNode(chipModelFrame, 0);
                                    var chaX = drawToX + point[2];
                                    var chaY = drawToY + point[3];
                                    id = point[4];
                                    rect = apdat_.GetBRectSeb(apdat_.resGame_.seb[10], chaX, chaY, id);
                                    spriteZlist = GetZListBitsFront(frontClips, rect);
                                    if (spriteZlist != 0)
                                    {
                                        InsertGameObject(spriteZlist, 3, mapchip.yi_ * 100 + mapchip.xi_, drawToDepth3 + (point[3] + 1) * 1000 + 10, 10, id, chaX, chaY, 0, alpha);
                                    }
                                }
                                break;
                            }
                        case 68:
                            {
                                var lane_b = mapchip.GetBuilding();
                                if (frontClips != null)
                                {
                                    var visitor = (game.Human)null;
                                    if (lane_b.cacheVisitor_ != null)
                                    {
                                        for (var i = 0; i < lane_b.cacheVisitor_.elementCount; i++)
                                        {
                                            var ch = (game.Human)(lane_b.cacheVisitor_.elementData[i]);
                                            visitor = ch;
                                            break;
                                        }
                                    }

                                    // Model 68 first draws the node-0 figure unchanged.
                                    var point = chipModel.GetNode(chipModelFrame, 0);
                                    var chaX = drawToX + point[2];
                                    var chaY = drawToY + point[3];
                                    id = point[4];
                                    rect = apdat_.GetBRectSeb(apdat_.resGame_.seb[10], chaX, chaY, id);
                                    spriteZlist = GetZListBitsFront(frontClips, rect);
                                    if (spriteZlist != 0)
                                    {
                                        InsertGameObject(spriteZlist, 3, mapchip.yi_ * 100 + mapchip.xi_, drawToDepth3 + (point[3] + 1) * 1000 + 10, 10, id, chaX, chaY, 0, alpha);
                                    }
                                }
                                if (frontClips != null)
                                {
                                    var visitor = (game.Human)null;
                                    if (lane_b.cacheVisitor_ != null)
                                    {
                                        for (var i = 0; i < lane_b.cacheVisitor_.elementCount; i++)
                                        {
                                            var ch = (game.Human)(lane_b.cacheVisitor_.elementData[i]);
                                            visitor = ch;
                                            break;
                                        }
                                    }

                                    var scripts = (int[])null;

                                    if (visitor != null)
                                    {
                                        scripts = visitor.GetFirstScript();
                                    }

                                    // This runs only when the first cached visitor's first script
                                    // starts with 0x17. A seb 9 sprite is drawn, and also a seb 45
                                    // sprite while script value 1 is below 10. Both sit at (+17,
                                    // +14), raised 6 px, with depths drawToDepth3 + 16005 and +
                                    // 16010. Only the seb 45 rect is tested.
                                    if (scripts != null && scripts[0] == 0x17)
                                    {
                                        drawToX += 30 - 13;
                                        drawToY += 15 - 1;
                                        rect = apdat_.GetBRectSeb(apdat_.resGame_.seb[45], drawToX, drawToY, 0);
                                        spriteZlist = GetZListBitsFront(frontClips, rect);
                                        if (spriteZlist != 0)
                                        {
                                            InsertGameObject(spriteZlist, 3, mapchip.yi_ * 100 + mapchip.xi_, drawToDepth3 + 16000 + 5, 9, 0, drawToX, drawToY - 6, 0, alpha);
                                            if (scripts[1] < 10)
                                            {
                                                InsertGameObject(spriteZlist, 3, mapchip.yi_ * 100 + mapchip.xi_, drawToDepth3 + 16000 + 10, 45, 0, drawToX, drawToY - 6, 0, alpha);
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        case 71://福引箱
                            {
                                var visitor_b = mapchip.GetBuilding();
                                if (frontClips != null)
                                {
                                    var visitor = (game.Human)null;
                                    if (visitor_b.cacheVisitor_ != null)
                                    {
                                        for (var i = 0; i < visitor_b.cacheVisitor_.elementCount; i++)
                                        {
                                            var ch = (game.Human)(visitor_b.cacheVisitor_.elementData[i]);
                                            visitor = ch;
                                            break;
                                        }
                                    }
                                    id = 0;
                                    // For model 71 the frame is 0 by default. While the first
                                    // script starts with 0x17 and value 1 is below value 2 minus
                                    // 20, rounded down to a multiple of 3, the frame runs 0, 0, 1,
                                    // 1, 2, 2. Example: value 2 of 50 gives a limit of 30, and
                                    // value 1 of 9 gives 9 / 2 % 3 = 1.
                                    if (visitor != null && visitor.GetFirstScript() != null)
                                    {
                                        var scripts = visitor.GetFirstScript();
                                        if (scripts[0] == 0x17 && scripts[1] < (scripts[2] - 20) / 3 * 3)
                                        {
                                            id = scripts[1] / 2 % 3;
                                        }
                                    }


                                    rect = apdat_.GetBRectSeb(apdat_.resGame_.seb[44], drawToX, drawToY, id);
                                    spriteZlist = GetZListBitsFront(frontClips, rect);
                                    if (spriteZlist != 0)
                                    {
                                        InsertGameObject(spriteZlist, 3, mapchip.yi_ * 100 + mapchip.xi_, drawToDepth3 + 15000 + 10, 44, id, drawToX, drawToY, 0, alpha);
                                    }
                                }
                                break;
                            }
                        case 70://福引ALL
                            {
                                var visitor_b = building;//福引
                                if (frontClips != null)
                                {
                                    var human = (game.Human)null;
                                    if (visitor_b.cacheVisitor_ != null)
                                    {
                                        for (var i = 0; i < visitor_b.cacheVisitor_.elementCount; i++)
                                        {
                                            var ch = (game.Human)(visitor_b.cacheVisitor_.elementData[i]);
                                            human = ch;
                                            break;
                                        }
                                    }

                                    // Visibility uses a 20 by 30 box whose bottom edge is centred
                                    // on (drawToX + 20, drawToY + 10).
                                    rect = makeZMapChips_rc;

                                    var doffsetX = 30 - 10;
                                    var doffsetY = 15 - 5;
                                    var sizew = 20;
                                    var sizeh = 30;
                                    rect[0] = drawToX + doffsetX - (sizew / 2);
                                    rect[1] = drawToY + doffsetY - (sizeh);
                                    rect[2] = sizew;
                                    rect[3] = sizeh;

                                    spriteZlist = GetZListBitsFront(frontClips, rect);
                                    if (spriteZlist != 0)
                                    {


                                        // The type-16 object gets 5 as its third argument, or 4
                                        // when pattern_ is 1. pattern_ 1 also adds 6 to the frame.
                                        var layers = 5;
                                        if (visitor_b.pattern_ == 1)
                                        {
                                            layers = 4;
                                        }

                                        id = 0;
                                        if (human != null && human.GetFirstScript() != null)
                                        {
                                            var scripts = human.GetFirstScript();
                                            if (scripts[0] == 0x17)
                                            {
                                                // The frame follows script value 1 with cumulative
                                                // limits 20, 35, 40, 55, 65 and 80. It is 0 below
                                                // 20, 5 from 20 to 54, 1 from 55 to 64 and 5 from 65
                                                // to 79. From 80 on it keeps its reset value of 0.
                                                var wall = scripts[1];
                                                var s = 0;
                                                if (wall < (s += 20))//待機
                                                {
                                                    id = 0;
                                                }
                                                else if (wall < (s += 15))
                                                {
                                                    id = 5;
                                                }
                                                else if (wall < (s += 5))
                                                {
                                                    id = 5;
                                                }
                                                else if (wall < (s += 15))
                                                {
                                                    id = 5;
                                                }
                                                else if (wall < (s += 10))
                                                {
                                                    id = 1;
                                                }
                                                else if (wall < (s += 15))
                                                {
                                                    id = 5;
                                                }
                                            }
                                        }
                                        if (visitor_b.pattern_ == 1)
                                        {
                                            id += 6;
                                        }

                                        InsertGameObject(spriteZlist, 16, layers, drawToDepth3 + 15000 + 5, 87, id, drawToX + doffsetX, drawToY + doffsetY, 0, alpha);
                                    }
                                }
                                break;
                            }
                        case 73://大福引当たり
                            {
                                var visitor_b = building;//福引
                                if (frontClips != null)
                                {
                                    var chX = drawToX + 30 + 6;
                                    var chY = drawToY + 15 - 2 + 3;
                                    // The frame switches between two values every 12 loopCounter_
                                    // ticks, and pattern_ picks which pair. Example: loopCounter_
                                    // 30 and pattern_ 1 give 0 + 2 = 2.
                                    var layoutTid = (loopCounter_ / 12) % 2;
                                    layoutTid += visitor_b.pattern_ * 2;
                                    rect = apdat_.GetBRectSeb(apdat_.resGame_.seb[43], chX, chY, layoutTid);
                                    spriteZlist = GetZListBitsFront(frontClips, rect);
                                    if (spriteZlist != 0)
                                    {
                                        InsertGameObject(spriteZlist, 3, mapchip.yi_ * 100 + mapchip.xi_, drawToDepth3 + 15000 + 10, 43, layoutTid, chX, chY, 0, alpha);
                                    }
                                }
                                break;
                            }
                        case 48://生簀
                            {
                                var building2 = building;
                                if (frontClips != null)
                                {
                                    // Each waterTankFish_ entry holds a frame (0), an offset from
                                    // the building's anchor (1 and 2) and a counter (3). The
                                    // sprite rises 1 px while the counter is 60 to 119, and its
                                    // depth grows with the y offset.
                                    for (var i = 0; i < building2.waterTankFish_.Length; i++)
                                    {
                                        var fish = building2.waterTankFish_[i];
                                        var chx = building2.mapchip_.drawX_ + fish[1];
                                        var chy = building2.mapchip_.drawY_ + fish[2];
                                        rect = apdat_.GetBRectSeb(apdat_.resGame_.seb[69], chx, chy, fish[0]);
                                        spriteZlist = GetZListBitsFront(frontClips, rect);
                                        if (spriteZlist != 0)
                                        {
                                            InsertGameObject(spriteZlist, 3, mapchip.yi_ * 100 + mapchip.xi_, drawToDepth3 + 17000 + fish[2], 69, fish[0], chx, chy - (fish[3] / 60) % 2, 0, alpha);
                                        }
                                        // The counter advances by main.AppData.Random(6) and wraps
                                        // at 120. This happens on every call with frontClips,
                                        // whether or not the fish was visible, so drawing changes
                                        // this state.
                                        fish[3] = (fish[3] + main.AppData.Random(6)) % 120;
                                    }
                                }
                                break;
                            }
                        case 64://会計
                            {
                                var building2 = building;
                                if (frontClips != null)
                                {
                                    var human = (game.Human)null;
                                    if (building2.cacheVisitor_ != null)
                                    {
                                        for (var i = 0; i < building2.cacheVisitor_.elementCount; i++)
                                        {
                                            var ch = (game.Human)(building2.cacheVisitor_.elementData[i]);
                                            human = ch;
                                            break;
                                        }
                                    }

                                    // id stays 0 when there is no visitor, and that branch uses it
                                    // for its seb 86 figure.
                                    id = 0;
                                    var sizew = 20;
                                    var sizeh = 30;
                                    if (human != null && human.GetFirstScript() != null)
                                    {
                                        var scripts = human.GetFirstScript();
                                        var wall = scripts[1];
                                        var s = 0;
                                        var chx = drawToX + 30 + 15;
                                        var chy = drawToY - 19;

                                        // The first sprite (seb[34] at +45, -19) follows script
                                        // value 1 with cumulative limits 5, 45, 105 and 140. Its
                                        // frames are 0, then 1, then 0 and 1 alternating every 4
                                        // ticks, then 1, and after that 3 or 2 by script value 5.
                                        // Its depth uses the absolute y, (chy + 12) * 1000, not
                                        // drawToDepth3.
                                        if (wall < (s += 5))
                                        {
                                            id = 0;
                                        }
                                        else if (wall < (s += 40))
                                        {
                                            id = 1;
                                        }
                                        else if (wall < (s += 60))//会計中
                                        {
                                            id = wall / 4 % 2;
                                        }
                                        else if (wall < (s += 35))
                                        {
                                            id = 1;
                                        }
                                        else if (scripts[5] == 1)
                                        {
                                            id = 3;
                                        }
                                        else
                                        {
                                            id = 2;
                                        }

                                        rect = apdat_.GetBRectSeb(apdat_.resGame_.seb[34], chx, chy, id);
                                        spriteZlist = GetZListBitsFront(frontClips, rect);
                                        if (spriteZlist != 0)
                                        {
                                            InsertGameObject(spriteZlist, 3, mapchip.yi_ * 100 + mapchip.xi_, (chy + 12) * 1000, 34, id, chx, chy, 0, alpha);
                                        }
                                        {
                                            // The second figure (seb 86) uses the same first three
                                            // limits, then 110, 135 and 160. When script value 5
                                            // is 1, frames 4, 5 and 7 replace 0, 0 and 6 in those
                                            // bands. From 160 on, id stays 0.
                                            id = 0;
                                            s = 0;

                                            if (wall < (s += 5))
                                            {
                                                id = 0;
                                            }
                                            else if (wall < (s += 40))
                                            {
                                                id = 1;
                                            }
                                            else if (wall < (s += 60))//会計中
                                            {
                                                id = 2 + (wall / 4 % 2);
                                            }
                                            else if (wall < (s += 5))//待機中
                                            {
                                                if (scripts[5] == 1)
                                                {
                                                    id = 4;
                                                }
                                                else
                                                {
                                                    id = 0;
                                                }
                                            }
                                            else if (wall < (s += 25))//待機中
                                            {
                                                if (scripts[5] == 1)
                                                {
                                                    id = 5;
                                                }
                                                else
                                                {
                                                    id = 0;
                                                }
                                            }
                                            else if (wall < (s += 25))//会計喜び中
                                            {
                                                if (scripts[5] == 1)
                                                {
                                                    id = 7;
                                                }
                                                else
                                                {
                                                    id = 6;
                                                }
                                            }

                                            rect = makeZMapChips_rc;

                                            var doffsetX = 30 - 10;
                                            var doffsetY = -5 - 10;
                                            // From a base of (20, -15), the figure moves by (2, 1)
                                            // at exactly value 45 and by (4, 2) from 46 on.
                                            if (wall == 45)//会計開始顔
                                            {
                                                doffsetX += 2;
                                                doffsetY += 1;
                                            }
                                            else if (wall >= 46)//待機中
                                            {
                                                doffsetX += 4;
                                                doffsetY += 2;
                                            }

                                            // The same shared 20 by 30 box is used, with its
                                            // bottom edge centred on the figure's point.
                                            rect[0] = drawToX + doffsetX - (sizew / 2);
                                            rect[1] = drawToY + doffsetY - (sizeh);
                                            rect[2] = sizew;
                                            rect[3] = sizeh;

                                            spriteZlist = GetZListBitsFront(frontClips, rect);
                                            if (spriteZlist != 0)
                                            {
                                                InsertGameObject(spriteZlist, 16, 4, (drawToY + doffsetY + 12) * 1000, 86, id, drawToX + doffsetX, drawToY + doffsetY, 0, alpha);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With no visitor, the same spot gets seb[34] frame 0, a
                                        // seb 86 figure with frame 0 at (20, -17), and a seb 85
                                        // frame 8 figure at (40, -7). Each takes its depth from
                                        // its own y.
                                        var chx = drawToX + 30 + 15;
                                        var chy = drawToY - 19;
                                        rect = apdat_.GetBRectSeb(apdat_.resGame_.seb[34], chx, chy, 0);
                                        spriteZlist = GetZListBitsFront(frontClips, rect);
                                        if (spriteZlist != 0)
                                        {
                                            InsertGameObject(spriteZlist, 3, mapchip.yi_ * 100 + mapchip.xi_, (chy + 12) * 1000, 34, 0, chx, chy, 0, alpha);
                                        }

                                        rect = makeZMapChips_rc;
                                        var doffsetX = 30 - 10;
                                        var doffsetY = -5 - 12;
                                        rect[0] = drawToX + doffsetX - (sizew / 2);
                                        rect[1] = drawToY + doffsetY - (sizeh);
                                        rect[2] = sizew;
                                        rect[3] = sizeh;

                                        spriteZlist = GetZListBitsFront(frontClips, rect);
                                        if (spriteZlist != 0)
                                        {
                                            InsertGameObject(spriteZlist, 16, 4, (drawToY + doffsetY + 12) * 1000, 86, id, drawToX + doffsetX, drawToY + doffsetY, 0, alpha);
                                        }

                                        doffsetX = 30 + 10;
                                        doffsetY = 5 - 12;
                                        rect[0] = drawToX + doffsetX - (sizew / 2);
                                        rect[1] = drawToY + doffsetY - (sizeh);
                                        rect[2] = sizew;
                                        rect[3] = sizeh;

                                        spriteZlist = GetZListBitsFront(frontClips, rect);
                                        if (spriteZlist != 0)
                                        {
                                            InsertGameObject(spriteZlist, 16, 4, (drawToY + doffsetY + 12) * 1000, 85, 8, drawToX + doffsetX, drawToY + doffsetY, 0, alpha);
                                        }
                                    }
                                }
                                break;
                            }
                    }
                }
            }



            // The preview pass covers the whole buildMapLane_ grid, not only the view. It draws
            // preview lanes, their chairs and preview ground over the real map.
            if (increwithfront)//floor差分データ
            {
                for (var i = 0; i < buildMapLane_.Length; i++)
                {
                    for (var j = 0; j < buildMapLane_[i].Length; j++)
                    {
                        var mapchipto = apdat_.map_.mapchips_[i][j];
                        int alpha2 = 255;
                        if (timeEnable)
                        {
                            alpha2 = mapchipto.alpha_;
                        }

                        // Entries of 0 or more hold model * 100 + layout. Example: 1203 means
                        // model 12, layout 3. In state_ 3 the model is replaced by
                        // destructRoadModel_ and only the layout is kept.
                        if (buildMapLane_[i][j] >= 0)
                        {
                            var drawX = mapchipto.drawX_;
                            var drawY = mapchipto.drawY_;
                            var drawDepth3 = mapchipto.GetDepth(0);
                            var modelId = buildMapLane_[i][j] / 100;
                            var layout = buildMapLane_[i][j] % 100;
                            if (state_ == 3)
                            {
                                modelId = destructRoadModel_;
                            }
                            var chipModels = apdat_.chipModels_[modelId];


                            // The preview chip is queued with frontClips null and false as the
                            // last flag, unlike the calls in the main pass.
                            InsertGameObjectMapChip(drawX, drawY, drawDepth3, 0, mapchipto, modelId, layout, null, alpha2, false);


                            var spriteZlist = 0;
                            var rect = (int[])null;

                            var layoutLane = 0;

                            // hrdid adds model * 10000 to the cell number yi_ * 100 + xi_.
                            var hrdid = (modelId * 10000 + mapchipto.yi_ * 100 + mapchipto.xi_);
                            rect = apdat_.GetBRectSeb(apdat_.resLane_.seb[layoutLane], drawX, drawY, layout);
                            spriteZlist = GetZListBitsFront(frontClips, rect);
                            if (spriteZlist != 0)
                            {
                                DrawLayout(mapchipto, apdat_.resLane_, spriteZlist, drawX, drawY, 0, layout, 0, 0, alpha2, hrdid);
                            }

                            // CheckCounter takes the column j and then the row i. When it passes,
                            // a preview chair is drawn using the model's counter direction, chair
                            // offset and chair level, with the same depth formula as real chairs.
                            if (game.Building.CheckCounter(j, i, chipModels.id_, layout))//カウンターチェック
                            {
                                var layout2 = chipModels.GetCounterDirect(layout);
                                var chairOffset = chipModels.GetChairOffset(layout);
                                var chairLevel = apdat_.GetChairLevel(chipModels);
                                var chairSeb = apdat_.GetChairSeb(chairLevel);
                                rect = apdat_.GetBRectSeb(apdat_.resGame_.seb[chairSeb], drawX + chairOffset[0], drawY + chairOffset[1], layout2);
                                spriteZlist = GetZListBitsFront(frontClips, rect);
                                if (spriteZlist != 0)
                                {
                                    InsertGameObject(spriteZlist, 3, mapchipto.yi_ * 100 + mapchipto.xi_, drawDepth3 + (chairOffset[1] - 15 + 16) * 1000 + 10, chairSeb, layout2, drawX + chairOffset[0], drawY + chairOffset[1], 0, alpha2);
                                }
                            }
                        }
                        // buildMapGround_ holds a ground model id. A lane cell with no ground
                        // entry falls back to model 10.
                        var buildGround = buildMapGround_[i][j];
                        if (buildGround == -1 && buildMapLane_[i][j] >= 0)
                        {
                            buildGround = 10;
                        }
                        if (buildGround != -1)
                        {
                            // A cell with no lane entry is skipped unless CheckSpace holds or its
                            // model type is 1.
                            if (buildMapLane_[i][j] == -1 && !mapchipto.CheckSpace() && mapchipto.GetModelType() != 1)
                            {
                                continue;
                            }

                            var drawX = mapchipto.drawX_;
                            var drawY = mapchipto.drawY_;
                            // Ground uses GetDepth(-1000), while the lane layer uses GetDepth(0).
                            var drawDepth3 = mapchipto.GetDepth(-1000);

                            var modelId = buildGround;
                            var chipModels = apdat_.chipModels_[modelId];
                            var layout = 0;
                            var spriteZlist = 0;

                            var seb = chipModels.GetSeb();
                            var rect = apdat_.GetBRectSeb(seb, drawX, drawY, layout);
                            // One layer object is queued per depth layer of layout 0. rect, and so
                            // spriteZlist, are the same for every layer; only the depth and the
                            // layer index change.
                            for (var j2 = 0; j2 < chipModels.depthLayers_[layout].Length; j2++)
                            {
                                spriteZlist = GetZListBitsFront(frontClips, rect);
                                if (spriteZlist == 0)
                                {
                                    continue;
                                }
                                var spriteDepth = drawDepth3 + chipModels.depthLayers_[layout][j2][1];

                                InsertGameObjectLayer(spriteZlist, 2, chipModels.id_ * 10000, spriteDepth, chipModels.seb_, layout, drawX, drawY, 0, chipModels.depthLayers_[layout][j2][0], alpha2);
                            }
                        }
                    }
                }
            }

            // Outside sceneMode_, each building's fukidashi is queued through
            // apdat_.InsertGameObject, which also takes the time value.
            if (!sceneMode_)//施設描画フキダシ
            {
                for (var i = 0; i < apdat_.map_.buildings_.elementCount; i++)
                {
                    var building2 = (game.Building)(apdat_.map_.buildings_.elementData[i]);
                    var mapchip2 = building2.mapchip_;
                    // Buildings with neither drawFukidashiNo_ nor fukidashiNo_ set are skipped.
                    if (building2.drawFukidashiNo_ == -1 && building2.fukidashiNo_ == -1)//描画スキップ､待ち状態なし
                    {
                        continue;
                    }

                    var model = building2.model_;
                    var layoutWidth = model.GetWidthNum(building2.frame_);
                    var layoutHeight = model.GetHeightNum(building2.frame_);
                    // Centres the sprite on the footprint: for width w and height h, x moves 30 -
                    // (w-1)*30/2 + (h-1)*30/2 and y moves 15 - (w-1)*15/2 - (h-1)*15/2. Example: w
                    // 2 and h 1 give +15 and +8, because integer division drops the half.
                    var drawToX2 = mapchip2.drawX_ + 30 - (((layoutWidth - 1) * 30) / 2) + (((layoutHeight - 1) * 30) / 2);
                    var drawToY2 = mapchip2.drawY_ + 15 - (((layoutWidth - 1) * 15) / 2) - (((layoutHeight - 1) * 15) / 2);
                    // The depth is taken before the height lift below, so lifting the sprite does
                    // not change its order.
                    var drawToDepth3_2 = drawToY2 * 1000 + 5000;
                    // The sprite is lifted 30 px plus GetHeight, or a fixed 15 px when
                    // model.Check(2) holds. A building with a seat also moves by its chair offset
                    // minus (30, 15).
                    var offsetY = -30 - building2.GetHeight();
                    if (model.Check(2))
                    {
                        offsetY = -15;
                    }
                    drawToY2 += offsetY;

                    if (building2.CheckSeat())
                    {
                        var chairOffset = building2.GetChairOffset();
                        drawToX2 += (chairOffset[0] - 30);
                        drawToY2 += (chairOffset[1] - 15);
                    }

                    // drawFukidashiNo_ plays once: its time counts up on each call, and the number
                    // resets to -1 when the time reaches drawFukidashiTimeMax_. fukidashiNo_ is
                    // shown only while drawFukidashiNo_ is -1, and only in state_ 0.
                    if (building2.drawFukidashiNo_ != -1)//描画
                    {
                        apdat_.InsertGameObject(0, 0, -1, drawToDepth3_2, 9, building2.drawFukidashiNo_, drawToX2, drawToY2, 0, building2.drawFukidashiTime_, 255);
                        if (++building2.drawFukidashiTime_ >= building2.drawFukidashiTimeMax_)
                        {
                            building2.drawFukidashiNo_ = -1;
                        }
                    }
                    else if (building2.fukidashiNo_ != -1 && state_ == 0)//待ち状態描画
                    {
                        apdat_.InsertGameObject(0, 0, -1, drawToDepth3_2, 9, building2.fukidashiNo_, drawToX2, drawToY2, 0, building2.fukidashiTime_, 255);
                    }
                }
            }

            // Uses the same human filter as the start to empty, through ClearCacheVisitor, the
            // caches filled there.
            for (var hi = 0; hi < apdat_.humans_[1].elementCount; hi++)
            {
                var human = (game.Human)(apdat_.humans_[1].elementData[hi]);
                if (human.state_ == 4 && human.visit_ != null)// 客も座っているかチェック
                {
                    human.visit_.ClearCacheVisitor();
                }
            }
        }
    }
}
