/*
 * Handles a customer's side of facility visits and meals. ChoiseFreeUseFacility picks a reachable
 * facility by weighted random choice, and FreeUseFacility queues the walk there. GetVisitCharge
 * and PayVisitCharge take the fee, and PayVisitEffect applies the visit's satisfaction, sushi coin
 * or appetite effect. SpecialSatisfaction sets the shared special_ flag, which the charge and
 * effect methods read, so it only changes them when it runs before them. Sushi coin grants share
 * two save slots, ints[45] as the running total and ints[76] as a streak counter. The eating
 * helpers turn appetite and seat level into a time budget and a fullness band.
 */
namespace game
{
    public partial class Human
    {
        /// <summary>
        /// Computes the fee as a percent of the character's money_, softened above 40 and 80
        /// percent, then bounded by the model's initial spec 2 and this human's own money_.
        /// Example: totalCharge 4000 at bonus 100 against money_ 2000 gives 200 percent, softened
        /// to 120 and then 100, so the charge is 2000 before clamping.
        /// </summary>
        public int GetVisitCharge(data.ChipModel model, int totalCharge, int affinityBonus
            )
        {
            data.Character character = GetCharacter();
            int charge = totalCharge;
            int affinity = affinityBonus;
            // affinityBonus is a percentage, so 100 leaves the charge unchanged and 120 raises it
            // by a fifth.
            charge = charge * affinity / 100;
            if (special_)
            {
                charge = charge * 150 / 100;
            }
            // The fee becomes a percent of character.money_, which is separate from the money_
            // field used as the upper cap below.
            int charge_per = charge * 100 / character.money_;
            // Each band halves only the part above its threshold, so a 90 percent fee becomes 40 +
            // 25 = 65.
            if ((charge_per > 40))
            {
                charge_per = 40 + (charge_per - 40) / 2;
            }
            if ((charge_per > 80))
            {
                charge_per = 80 + (charge_per - 80) / 2;
            }
            charge = character.money_ * charge_per / 100;
            // Integer division rounds the fee down to a multiple of 10, for example 1307 to 1300.
            charge = charge / 10 * 10;
            // The floor is applied before the cap, so when money_ is below the model's minimum the
            // cap wins and the fee can drop under that minimum.
            charge = main.AppData.ClampMin(charge, model.GetInitialSpec(2));
            // 最大所持金
            charge = main.AppData.ClampMax(charge, main.AppData.ClampMin(money_, 0));
            return charge;
        }

        /// <summary>
        /// Returns 0 without charging when there is no facility or its model has spec 2 disabled.
        /// Otherwise it passes the fee to AddMoney and deducts it from this human's money_, which
        /// is held at zero or above.
        /// </summary>
        public int PayVisitCharge(Building facility)
        {
            if (facility == null || !facility.model_.specEnables_[2])
            {
                return 0;
            }
            int charge = GetVisitCharge(facility);
            if (charge > 0)
            {
                AddMoney(charge, 1);
                money_ = main.AppData.ClampMin(money_ - charge, 0);
            }
            return charge;
        }

        /// <summary>
        /// Scales the facility's spec 1 by affinity and a random rank-based factor, then applies it
        /// according to the model's specialEffect_: 2 adds satisfaction, 1 may grant sushi coins,
        /// and 0 adds appetite and shortens appetiteTime_. It returns the value after that branch's
        /// changes, or 0 when there is no facility, no visit effect, or spec 1 is disabled.
        /// </summary>
        public int PayVisitEffect(Building facility)
        {
            if (facility == null)
            {
                return 0;
            }
            data.ChipModel model = facility.model_;
            if (!model.CheckSpecialEffectVisit())
            {
                return 0;
            }
            if (!model.specEnables_[1])
            {
                return 0;
            }

            data.Character character = GetCharacter();
            int spec = facility.GetSpec(1);
            int affinity = facility.GetAffinityBonus(character);
            spec = spec * affinity / 100;
            int rank = facility.GetAffinityRank(character);
            // The affinity rank is clamped to the table's last index, so ranks past the end reuse
            // the last entry.
            int point = AFFINITY_RANGE_MIN[main.AppData.ClampMax(rank, AFFINITY_RANGE_MIN.Length
                 - 1)];
            // Example: spec 100, bonus 110 gives 110, and a table value of 80 with a roll of 5
            // gives 110 * 85 / 100 = 93.
            spec = spec * (point + main.AppData.Random(20)) / 100;
            if (model.specialEffect_ == 2)
            {
                AddSatisfaction(spec, special_);
            }
            else if (model.specialEffect_ == 1)
            {
                // CheckGetSushiCoin returns false until AddSushiCoin has turned on flag 2, so
                // without special_ no coin is granted before the first one.
                if (special_ || CheckGetSushiCoin(facility))
                {
                    int remain;
                    // Coins come in tens of spec. The remainder sets the odds of one extra coin,
                    // so 93 gives 9 plus one when the roll is below 3. The result is at least 1
                    // before the bonuses.
                    remain = spec % 10;
                    spec = main.AppData.ClampMin(spec / 10, 1);
                    if (main.AppData.Random(10) < remain)
                    {
                        spec++;
                    }
                    if (special_)
                    {
                        spec++;
                    }
                    else
                    {
                        spec += main.AppData.Random(2);
                    }
                    // ClaimSushiCoin softens large amounts against the character's expect_ before
                    // the amount is added and shown.
                    spec = ClaimSushiCoin(spec);
                    AddSushiCoin(spec);
                }
            }
            else if (model.specialEffect_ == 0)
            {
                AddAppetite(spec, special_);
                int senhou;
                int deb;
                // A digestion level of 2 or more doubles both the base cut (30 to 60) and the cap
                // (20 to 40 percent of the maximum appetite time).
                senhou = model.GetDigestionLevel();
                deb = 30;
                int div;
                div = 20;
                if (senhou >= 2)
                {
                    deb = 60;
                    div = 40;
                }
                // Each earlier digestion divides the cut, so with base 30 the first visit takes 30
                // percent, the second 15 and the third 10.
                int del = deb / (digestionCount_ + 1);
                // Example: appetiteTime_ 1000 at 30 percent is 300, but with a maximum of 1300 and
                // cap 20 the cut is limited to 260.
                int deld = main.AppData.ClampMax(appetiteTime_ * del / 100, GetAppetiteMaxTime
                    () * div / 100);
                appetiteTime_ = main.AppData.ClampMin(appetiteTime_ - deld, 0);
                // The counter is never reset in this file, so repeated visits keep getting smaller
                // cuts.
                digestionCount_++;
            }
            return spec;
        }

        public void StandupSeat()
        {
            GoRegi();
        }

        internal bool FreeUseFacility()
        {
            return FreeUseFacility(false);
        }

        /// <summary>
        /// Clears facilityDesire_ and returns false if no facility can be chosen. Otherwise it
        /// queues visit, wait and queue commands for the chosen cell and records its model so later
        /// choices skip it. When exit is false it also sets bit 5 of flag_ and adds a 5-tick wait
        /// first.
        /// </summary>
        internal bool FreeUseFacility(bool exit)
        {
            facilityDesire_ = 0;
            MapChip mapchip = ChoiseFreeUseFacility();
            if (mapchip == null)
            {
                return false;
            }
            if (!exit)
            {
                flag_ |= 1 << 5;
                AddCommandWait(5);
            }
            AddCommandSetVisit(mapchip.xi_, mapchip.yi_);
            AddCommandWait(10);
            AddCommandSetQueue(0, mapchip.xi_, mapchip.yi_, 0, -1);
            data.ChipModel model = mapchip.GetModel();
            // Marking the model's slot true makes ChoiseFreeUseFacility skip every building of
            // that model from now on.
            for (int i = 0; i < apdat_.freeUseModels_.Length; i++)
            {
                if (model == apdat_.freeUseModels_[i])
                {
                    freeUseFacility_[i] = true;
                    break;
                }
            }
            return true;
        }

        internal MapChip ChoiseFreeUseFacility()
        {
            return ChoiseFreeUseFacility(false);
        }

        /// <summary>
        /// Gathers every reachable building of each unused free-use model into the shared scratch
        /// table choiseFreeUseFacility_tmp, as x, y, distance, excess queue and weight. It keeps
        /// only the entries near the closest distance band and picks one at random weighted by spec
        /// 0, affinity and queue. It returns null when nothing qualifies.
        /// </summary>
        internal MapChip ChoiseFreeUseFacility(bool facilityCustomer)
        {
            int[] astart;
            astart = apdat_.map_.GetCellLocation(x_, y_);
            RouteNode[][] startNodes;
            // The route map is built once from the human's current cell, and every candidate's
            // distance comes from it.
            startNodes = apdat_.map_.GetRouteMapDFS(astart[0], astart[1]);
            data.Character character;
            character = GetCharacter();
            int index;
            index = 0;
            {
                for (int i = 0; i < freeUseFacility_.Length; i++)
                {
                    if (freeUseFacility_[i])
                    {
                        continue;
                    }
                    data.ChipModel model;
                    model = apdat_.freeUseModels_[i];
                    if (apdat_.map_.modelTable_[model.id_].elementCount == 0)
                    {
                        continue;
                    }
                    // The human needs strictly more money than the model's minimum fee, so money
                    // equal to it does not qualify.
                    if (money_ <= model.GetInitialSpec(2))
                    {
                        continue;
                    }
                    if (character.physique_ != 0 && (model.id_ == 66 || model.
                        id_ == 69 || model.id_ == 71 || model.id_ == 64))
                    {
                        continue;
                    }
                    Building[] buildings;
                    buildings = apdat_.BuildingFastVectorToArray(apdat_.map_.
                        modelTable_[model.id_]);
                    foreach (Building building in buildings)
                    {
                        MapChip mapchip;
                        // The approach cell comes from GetLowestMapChip and falls back to the
                        // building's own chip. A building with no neighbouring route node is
                        // unreachable and is skipped.
                        mapchip = apdat_.GetLowestMapChip(startNodes, building
                            .mapchip_.xi_, building.mapchip_.yi_);
                        if (mapchip == null)
                        {
                            mapchip = building.mapchip_;
                        }
                        RouteNode node;
                        node = apdat_.GetNearNeighborNode(startNodes, mapchip.
                            xi_, mapchip.yi_, 0);
                        if (node == null)
                        {
                            continue;
                        }
                        // The table grows by 10 rows of 5 columns when full. Rows past index may
                        // hold values from earlier calls, so only the first index rows are read.
                        if (choiseFreeUseFacility_tmp.Length <= index)
                        {
                            int[][] tmp;
                            tmp = java.util.JTool.MakeArray<int[][]>(new[] { choiseFreeUseFacility_tmp
                                .Length + 10, 5 });
                            java.lang.JSystem.Arraycopy(choiseFreeUseFacility_tmp, 
                                0, tmp, 0, choiseFreeUseFacility_tmp.Length);
                            choiseFreeUseFacility_tmp = tmp;
                        }
                        int dist;
                        dist = node.cost_ / 10;
                        int queue;
                        // Only the people waiting beyond the model's capacity count, never below
                        // zero. With capacity 2 and 3 queued, queue is 1.
                        queue = main.AppData.ClampMin(apdat_.GetQueueNum(mapchip
                            .xi_, mapchip.yi_, 1) - model.capacity_, 0);
                        // 座標
                        choiseFreeUseFacility_tmp[index][0] = mapchip.xi_;
                        choiseFreeUseFacility_tmp[index][1] = mapchip.yi_;
                        // 距離
                        choiseFreeUseFacility_tmp[index][2] = dist;
                        // 待ち行列
                        choiseFreeUseFacility_tmp[index][3] = queue;
                        index++;
                    }
                }
                if (index == 0)
                {
                    return null;
                }
            }
            int[][] list;
            list = choiseFreeUseFacility_tmp;
            {
                // A bubble sort moves the row with the smallest distance to the front, in
                // ascending order of column 2.
                for (int i = 0; i < index - 1; i++)
                {
                    for (int j = index - 1; j > i; j--)
                    {
                        if (list[j - 1][2] > list[j][2])
                        {
                            main.AppData.ArrayChange(list, j - 1, j);
                        }
                    }
                }
                for (int i = 0; i < index; i++)
                {
                    // Column 2 is overwritten with distance bands of width 3, so from here on it
                    // no longer holds the raw distance.
                    list[i][2] /= 3;
                }
                int least;
                least = list[0][2];
                // The list is cut at the first row too far from the nearest band. A margin of 0 or
                // 1 is kept, and a margin of 2 only at positions 1 and 2. Example: bands 0,1,2,2,5
                // keep three rows, because the 2 at position 3 ends the list.
                for (int i = 1; i < index; i++)
                {
                    int margin;
                    margin = list[i][2] - least;
                    if (margin == 0 || margin == 1)
                    {
                        continue;
                    }
                    if ((margin == 2 && i < 3))
                    {
                        continue;
                    }
                    index = i;
                    break;
                }
            }
            {
                int i;
                i = 0;
                for (; i < index; i++)
                {
                    MapChip mapchip;
                    mapchip = apdat_.map_.mapchips_[list[i][1]][list[i][0]];
                    int queue;
                    queue = list[i][3];
                    Building building;
                    building = mapchip.GetBuilding();
                    int rank;
                    rank = building.GetAffinityFacilityRatio(character);
                    int power;
                    power = building.GetSpec(0);
                    {
                        int value;
                        // Example: spec 0 of 4 and ratio 100 give 120. A queue of 1 cuts it to 96,
                        // and 2 or more to 36. Model 64 always doubles, and model 28 doubles only
                        // for facilityCustomer. The weight never goes below 1.
                        value = (100 + power * 5) * rank / 100;
                        if (queue == 1)
                        {
                            value = value * 80 / 100;
                        }
                        else if (queue >= 2)
                        {
                            value = value * 30 / 100;
                        }
                        if (building.model_.id_ == 64)
                        {
                            value *= 2;
                        }
                        if (facilityCustomer && building.model_.id_ == 28)
                        {
                            value *= 2;
                        }
                        list[i][4] = main.AppData.ClampMin(value, 1);
                    }
                }
            }
            int max;
            max = 0;
            {
                int i;
                i = 0;
                for (; i < index; i++)
                {
                    max += list[i][4];
                }
            }
            int select;
            // The roll is matched against running sums of the weights, so a row's chance grows
            // with its weight. If the roll reaches the total, result stays -1 and null is
            // returned.
            select = main.AppData.Random(max);
            int result;
            result = -1;
            max = 0;
            {
                int i;
                i = 0;
                for (; i < index; i++)
                {
                    max += list[i][4];
                    if (select < max)
                    {
                        result = i;
                        break;
                    }
                }
            }
            if (result == -1)
            {
                return null;
            }
            // mapchips_ is indexed by row first, so column 1 (y) comes before column 0 (x).
            return apdat_.map_.mapchips_[list[result][1]][list[result][0]];
        }

        /// <summary>
        /// Clears special_, then sets it from a roll against a percent taken from the affinity
        /// rank. It shows a fukidashi for the model when the roll succeeds. The same special_ later
        /// raises the visit charge by half and strengthens PayVisitEffect.
        /// </summary>
        public bool SpecialSatisfaction(Building building)
        {
            data.Character character;
            character = GetCharacter();
            data.ChipModel model;
            model = building.model_;
            special_ = false;
            int affinityRank;
            affinityRank = building.GetAffinityRank(character);
            int[] range;
            range = new[] { 0, 5, 14, 20, 24, 28, 32 };
            int satisfaction_per;
            satisfaction_per = range[main.AppData.ClampMax(affinityRank, range.Length
                 - 1)];
            if (satisfaction_per > 0)
            {
                int senhou;
                senhou = apdat_.GetSeatCustoemrs();
                // Each seat customer removes 10 percent of the chance. Example: 20 with 3
                // customers gives 20 - 6 = 14, and 10 or more customers bring it to 0.
                satisfaction_per = main.AppData.ClampMin(satisfaction_per - satisfaction_per
                     * (senhou * 10) / 100, 0);
            }
            bool ret;
            ret = main.AppData.Random(100) < satisfaction_per;
            if (ret)
            {
                SetFukidashi(GetFacilityFukidashi(model), 20);
                special_ = true;
            }
            return special_;
        }

        /// <summary>
        /// Picks a fukidashi number for the model id with one or two rolls among that case's
        /// values, and unlisted ids get 42. A case's goto line runs only when its roll matches none
        /// of its listed values.
        /// </summary>
        public int GetFacilityFukidashi(data.ChipModel model)
        {
            int spec;
            spec = 0;
            switch (model.id_)
            {
                case 34:
                case 35:
                case 12:
                    {
                        spec = main.AppData.Random(3);
                        if (spec == 0)
                        {
                            return 15;
                        }
                        if (spec == 1)
                        {
                            return 56;
                        }
                        if (spec == 2)
                        {
                            return 36;
                        }
                        goto case 30;
                    }

                case 30:
                    {
                        spec = main.AppData.Random(2);
                        if (spec == 0)
                        {
                            return 26;
                        }
                        if (spec == 1)
                        {
                            return 13;
                        }
                        goto case 29;
                    }

                case 29:
                    {
                        spec = main.AppData.Random(3);
                        if (spec == 0)
                        {
                            return 26;
                        }
                        if (spec == 1)
                        {
                            return 42;
                        }
                        if (spec == 2)
                        {
                            return 19;
                        }
                        goto case 28;
                    }

                case 28:
                    {
                        spec = main.AppData.Random(3);
                        if (spec == 0)
                        {
                            return 26;
                        }
                        if (spec == 1)
                        {
                            return 56;
                        }
                        if (spec == 2)
                        {
                            return 36;
                        }
                        goto case 59;
                    }

                case 59:
                    {
                        spec = main.AppData.Random(3);
                        if (spec == 0)
                        {
                            return 42;
                        }
                        if (spec == 1)
                        {
                            return 44;
                        }
                        if (spec == 2)
                        {
                            return 46;
                        }
                        goto case 60;
                    }

                case 60:
                    {
                        spec = main.AppData.Random(3);
                        if (spec == 0)
                        {
                            return 43;
                        }
                        if (spec == 1)
                        {
                            return 26;
                        }
                        if (spec == 2)
                        {
                            return 13;
                        }
                        goto case 61;
                    }

                case 61:
                    {
                        spec = main.AppData.Random(3);
                        if (spec == 0)
                        {
                            return 42;
                        }
                        if (spec == 1)
                        {
                            return 18;
                        }
                        if (spec == 2)
                        {
                            return 25;
                        }
                        goto case 63;
                    }

                case 63:
                    {
                        return 42;
                    }

                case 64:
                    {
                        spec = main.AppData.Random(2);
                        if (spec == 0)
                        {
                            return 49;
                        }
                        if (spec == 1)
                        {
                            return 18;
                        }
                        goto case 66;
                    }

                case 66:
                    {
                        spec = main.AppData.Random(2);
                        if (spec == 0)
                        {
                            return 25;
                        }
                        if (spec == 1)
                        {
                            return 46;
                        }
                        goto case 67;
                    }

                case 67:
                    {
                        spec = main.AppData.Random(3);
                        if (spec == 0)
                        {
                            return 44;
                        }
                        if (spec == 1)
                        {
                            return 42;
                        }
                        return 37;
                    }

                case 68:
                    {
                        return 6;
                    }

                case 69:
                    {
                        spec = main.AppData.Random(3);
                        if (spec == 0)
                        {
                            return 48;
                        }
                        if (spec == 1)
                        {
                            return 42;
                        }
                        return 45;
                    }

                case 70:
                    {
                        spec = main.AppData.Random(2);
                        if (spec == 0)
                        {
                            return 43;
                        }
                        return 44;
                    }

                case 71:
                    {
                        spec = main.AppData.Random(2);
                        if (spec == 0)
                        {
                            return 48;
                        }
                        return 45;
                    }

                case 72:
                    {
                        return 50;
                    }

                case 73:
                    {
                        return 47;
                    }

                default:
                    {
                        return 42;
                    }
            }
        }

        public void AddSushiCoin(int point)
        {
            // Zero or negative amounts are ignored, so nothing is added, shown or flagged.
            if (point <= 0)
            {
                return;
            }
            // The running coin total in ints[45] is kept between 0 and 999. CheckGetSushiCoin also
            // reads it to set its odds.
            apdat_.save_.ints[45] = main.AppData.Clamp(apdat_.save_.ints[
                45] + point, 0, 999);
            int y;
            y = headTopY_ - 6;
            // The number is drawn 20 pixels higher while a fukidashi is showing or ready to show,
            // so the two do not overlap.
            if ((fukidashiNo_ != -1 && fukidashiDelay_ <= 0) || drawFukidashiNo_
                 != -1)
            {
                y -= 20;
            }
            int[] cell;
            cell = apdat_.map_.GetCellLocation((int)x_, (int)y_);
            apdat_.AddEffectData(cell[0], cell[1], headCenterX_, y, point);
            // Turning on flag 2 after the first grant lets CheckGetSushiCoin start granting coins
            // without special_.
            if (!apdat_.Check(2))
            {
                apdat_.On(2);
            }
        }

        /// <summary>
        /// Halves the part of the amount above 10, 20 and 40 times the character's expect_ (at
        /// least 1), in that order. Example: expect_ 2 and 100 coins give 20 + 40 = 60, then 40 +
        /// 10 = 50, and 50 stays below 80.
        /// </summary>
        public int ClaimSushiCoin(int point)
        {
            data.Character character;
            character = GetCharacter();
            int expect;
            expect = main.AppData.ClampMin(character.expect_, 1) * 10;
            if (expect < point)
            {
                point = expect + (point - expect) / 2;
            }
            expect *= 2;
            if (expect < point)
            {
                point = expect + (point - expect) / 2;
            }
            expect *= 2;
            if (expect < point)
            {
                point = expect + (point - expect) / 2;
            }
            return point;
        }

        /// <summary>
        /// Returns false until flag 2 is on. After that, ints[76] tracks a streak, negative for
        /// consecutive grants and positive for consecutive denials, so the outcome cannot run too
        /// long either way.
        /// </summary>
        public bool CheckGetSushiCoin(Building b)
        {
            if (!apdat_.Check(2))
            {
                return false;
            }
            // After two grants in a row the next check is a forced denial, and the counter
            // restarts at 1.
            if (apdat_.save_.ints[76] <= -2)
            {
                apdat_.save_.ints[76] = 1;
                return false;
            }
            // After two denials in a row the next check is a forced grant, and the counter
            // restarts at -1.
            if (apdat_.save_.ints[76] >= 2)
            {
                apdat_.save_.ints[76] = -1;
                return true;
            }
            int threshold;
            threshold = 30;
            // The odds fall as the coin total grows: below 10 coins the threshold is 90, below 30
            // it is 70, below 60 it is 60, and otherwise 50.
            if (apdat_.save_.ints[45] < 10)
            {
                threshold = 90;
            }
            else if (apdat_.save_.ints[45] < 30)
            {
                threshold = 70;
            }
            else if (apdat_.save_.ints[45] < 60)
            {
                threshold = 60;
            }
            else
            {
                threshold = 50;
            }
            if (main.AppData.Random(100) < threshold)
            {
                // A grant resets any denial streak before counting down, so the counter goes from
                // 1 to -1.
                if (apdat_.save_.ints[76] > 0)
                {
                    apdat_.save_.ints[76] = 0;
                }
                apdat_.save_.ints[76]--;
                return true;
            }
            if (apdat_.save_.ints[76] < 0)
            {
                apdat_.save_.ints[76] = 0;
            }
            apdat_.save_.ints[76]++;
            return false;
        }

        /// <summary>
        /// Returns the first queued order whose element 1 is this same Human object, or null when
        /// no order matches.
        /// </summary>
        public object[] GetRecvOrder()
        {
            int i;
            i = 0;
            for (; i < apdat_.orderQueue_.elementCount; i++)
            {
                object[] order;
                order = (object[])apdat_.orderQueue_.elementData[i];
                if (order[1] == this)
                {
                    return order;
                }
            }
            return null;
        }

        public class EatRecord
        {
            public Recipe recipe_;

            public int plate_;

            /// <summary>
            /// price_ and satisfaction_ start at -1, while plate_ starts at 0 and recipe_ at null.
            /// </summary>
            public int price_ = -1;

            public int satisfaction_ = -1;

            public EatRecord()
            {
            }
        }

        public int GetEatPace()
        {
            return 0;
        }

        /// <summary>
        /// Returns 60 when there is no provide lane, when save slot ints[26] is 0, or when the
        /// GetSeasonHour value is from 11 to 68. Otherwise it returns 0 for an empty lane with
        /// nobody waiting, 15 for up to 4 seat customers, and 30 above that.
        /// </summary>
        public int GetIndicateLaneRatio()
        {
            Lane lane;
            lane = GetProvideLane();
            int result;
            result = 60;
            if (lane == null || apdat_.save_.ints[26] == 0)
            {
                return result;
            }
            int minute;
            minute = apdat_.GetSeasonHour();
            int queue;
            queue = apdat_.GetSeatCustoemrs(lane, false);
            if (minute >= 69 || minute < 11)
            {
                if (queue == 0 && apdat_.waitHumans_.elementCount == 0)
                {
                    result = 0;
                }
                else if (queue <= 4)
                {
                    result = 15;
                }
                else
                {
                    result = 30;
                }
            }
            return result;
        }

        public int GetEatSpeef()
        {
            return bririlin.unity.graph.Graph.Easing(2, 20, 100, GetCharacter
                ().appetite_, 0);
        }

        /// <summary>
        /// Sorts GetEatFullRatio into three bands: below 30 gives 0, 30 to 69 gives 1, and 70 or
        /// more gives 2.
        /// </summary>
        public int GetMealMode()
        {
            int ratio;
            ratio = GetEatFullRatio();
            if (ratio < 30)
            {
                return 0;
            }
            if (ratio < 70)
            {
                return 1;
            }
            return 2;
        }

        /// <summary>
        /// Counts eaten plates as a percent of one plate per 200 units of maximum appetite time,
        /// with the divisor at least 1. Example: a maximum of 2000 allows 10 plates, so 3 plates
        /// give 30. The value can pass 100.
        /// </summary>
        public int GetEatFullRatio()
        {
            int keikaku;
            keikaku = main.AppData.ClampMin(GetAppetiteMaxTime() / 200, 1);
            int ratio;
            ratio = plates_.elementCount * 100 / keikaku;
            return ratio;
        }

        /// <summary>
        /// Adds a base of 15 to softened appetite, seat and stored bonuses, and multiplies the sum
        /// by 20. Appetite above 50 counts half, and chair levels 0, 1, 2 and 3 add 0, 10, 15 and
        /// 20. Example: appetite 80 and chair 3 give (15 + 65 + 20 + 0) * 20 = 2000.
        /// </summary>
        public int GetAppetiteMaxTime()
        {
            data.Character character;
            character = GetCharacter();
            int max;
            max = 15;
            int rawbonus;
            rawbonus = 0;
            if (character.appetite_ < 50)
            {
                rawbonus += character.appetite_;
            }
            else
            {
                rawbonus += 50 + (character.appetite_ - 50) / 2;
            }
            int seatbonus;
            seatbonus = 0;
            if (seat_ != null)
            {
                if (seat_.chairLevel_ <= 1)
                {
                    seatbonus += seat_.chairLevel_ * 10;
                }
                else
                {
                    seatbonus += 10 + (seat_.chairLevel_ - 1) * 5;
                }
            }
            int result;
            result = (max + rawbonus + seatbonus + appetiteBonusTime_) * 20;
            return result;
        }
    }
}
