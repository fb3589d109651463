// game.Human
using System;
using bririlin.common.cfg;
using bririlin.unity.util;
using main;
using UnityEngine;
using java.lang;

namespace game
{
    public partial class Human
    {
        /// <summary>
        /// Runs the head of this human's command queue script_. Each command is an int array:
        /// element 0 selects a case below, and the later elements are arguments or counters that
        /// persist between calls. A case that finishes removes its command and uses continue, so
        /// the next command starts in the same call. A case that must wait breaks out of the switch
        /// and then out of the loop, keeping the command at the head for the next call. A few
        /// waiting cases return false; every other exit returns true, including an emptied queue.
        /// </summary>
        public bool Script()
        {
            // The map's chip grid is read once. Case 12 indexes it as [row y][column x], the same
            // order the rest of this method uses for apdat_.map_.mapchips_.
            MapChip[][] mapchips = apdat_.map_.mapchips_;
            // Commands run back to back as long as any remain. Only a break out of the switch or a
            // return ends the call early, so a chain of instant commands (state, flags, bubbles,
            // facing) all complete within a single call.
            while (script_.elementCount > 0)
            {
                // insertScriptIndex_ is 1 while a command executes and goes back to -1 in the
                // finally block, even if the command throws. The command-adding methods that the
                // cases below call all run while it is 1.
                insertScriptIndex_ = 1;

                try
                {
                    // script is the head command. Its counters are written into this same array,
                    // and case 12 stores a grown copy back into slot 0 of script_, so a later call
                    // reads the updated values.
                    int[] script;
                    int type;
                    // type keeps the head command's kind so that case 22 can check afterwards
                    // whether the queue still starts with the same kind of command.
                    switch ((type = (script = GetFirstScript())[0]))
                    {
                        case 2:
                        {
                            // Starts a movement toward (script[1], script[2]), passing script[3]
                            // and script[4] on, then drops the command at once without waiting for
                            // arrival. The position MoveStart returns is ignored here, unlike in
                            // case 12.
                            MoveStart(script[1], script[2], script[3], false, script[4]);
                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 0:
                        {
                            // Move is called again on each call of Script until it returns true.
                            // While it returns false, the break keeps the command at the head, so
                            // the human keeps heading toward (script[1], script[2]) across calls.
                            if (!Move(script[1], script[2], script[3]))
                            {
                                break;
                            }

                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 1:
                        {
                            // script[4] chooses the route variant. A value of 1 forces the B
                            // route; -1 lets the current facing decide (dir_ 1 or 3 choose it, 0
                            // or 2 do not); any other value disables it. Example: script[4] = -1
                            // with dir_ = 3 gives use_b_route = true.
                            bool use_b_route = ((script[4] != 1) ? false : true);
                            if (script[4] == -1)
                            {
                                use_b_route = dir_ == 3 || dir_ == 1;
                            }

                            // The route is planned from the current position truncated to whole
                            // numbers. AddMoveCommand queues the moves and this command is removed
                            // right after.
                            AddMoveCommand((int)x_, (int)y_, script[1], script[2], script[3], use_b_route);
                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 5:
                        {
                            // script[2] == 1 goes through ChangeState. Any other value writes
                            // state_ directly and skips whatever else ChangeState does.
                            if (script[2] == 1)
                            {
                                ChangeState(script[1]);
                            }
                            else
                            {
                                state_ = script[1];
                            }

                            // The removal is guarded by the count so that an empty queue at this
                            // point does not make RemoveElementAt(0) fail.
                            if (script_.elementCount > 0)
                            {
                                script_.RemoveElementAt(0);
                            }

                            continue;
                        }

                        case 6:
                        {
                            // Leaves Script with false and keeps the command at the head. Every
                            // later call therefore stops here as well until something else changes
                            // the queue.
                            return false;
                        }

                        case 7:
                        {
                            // A timed wait. script[1] is the number of calls to wait and drops by
                            // one per call. script[2] == 1 resets frame_ to 0 on each of those
                            // calls. Example: script[1] = 3 waits through two calls, then is
                            // removed on the third call, where the next command also starts.
                            if (script[2] == 1)
                            {
                                frame_ = 0;
                            }

                            script[1]--;
                            if (script[1] <= 0)
                            {
                                script_.RemoveElementAt(0);
                                continue;
                            }

                            break;
                        }

                        case 4:
                        {
                            // script[2] is a pause counter set after an intermediate turn. While
                            // it is positive, each call only counts it down.
                            if (script[2] > 0)
                            {
                                script[2]--;
                                break;
                            }

                            // Directions that differ by exactly 2 are opposite. Instead of
                            // flipping at once, the human first faces 1 (from 0 or 2) or 2 (from 1
                            // or 3) and pauses one call. Example: dir_ 0 with target 2 sets dir_
                            // to 1 and script[2] to 1. The next call counts the pause to 0. The
                            // call after that finds |1 - 2| = 1, sets dir_ to 2 and removes the
                            // command. Directions 0 and 3 differ by 3 and turn directly.
                            if (JMath.Abs(dir_ - script[1]) == 2)
                            {
                                if (dir_ == 0 || dir_ == 2)
                                {
                                    dir_ = 1;
                                }
                                else
                                {
                                    dir_ = 2;
                                }

                                script[2] = 1;
                                break;
                            }

                            dir_ = script[1];
                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 8:
                        {
                            // Holds overwriteSeb_ and advances frame_ for script[3] calls. Each
                            // call stores script[2] + 1 both as frame_ and back into script[2].
                            // Example: script[2] = 4 and script[3] = 2 give frame_ 5 and a false
                            // return on the first call. The second call gives frame_ 6 and removes
                            // the command.
                            overwriteSeb_ = script[1];
                            script[2] = (frame_ = script[2] + 1);
                            script[3]--;
                            if (script[3] <= 0)
                            {
                                script_.RemoveElementAt(0);
                                continue;
                            }

                            return false;
                        }

                        case 9:
                        {
                            // Shows a bubble using all three arguments, then goes straight on to
                            // the next command.
                            SetFukidashi(script[1], script[2], script[3]);
                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 11:
                        {
                            // Commands 11 and 10 have no action here and are simply discarded.
                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 10:
                        {
                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 12:
                        {
                            // Case 12 moves the human into and along a queue at tile (queueXi_,
                            // queueYi_). If the tile is empty or now holds a model other than
                            // queueModelId_, the human leaves the queue with ReturnQueue(false)
                            // and the call ends with true.
                            MapChip mapChip = mapchips[queueYi_][queueXi_];
                            if (mapChip == null || mapChip.GetModelId() != queueModelId_)
                            {
                                ReturnQueue(false);
                                return true;
                            }

                            // Model 65, and chips with flag 512, also check GetSeasonHour. An hour
                            // below 11 or from 71 up ends the queue. At hour 70 the human leaves
                            // whenever AppData.Random(50) returns 0, and this check repeats on
                            // each call that reaches it.
                            if (mapChip.GetModelId() == 65 || mapChip.Check(512))
                            {
                                int seasonHour = apdat_.GetSeasonHour();
                                if (seasonHour < 11 || 71 <= seasonHour)
                                {
                                    ReturnQueue(false);
                                    return true;
                                }

                                if (70 <= seasonHour && AppData.Random(50) == 0)
                                {
                                    ReturnQueue(false);
                                    return true;
                                }
                            }

                            // flag is set when the human at the front is already close to its spot
                            // on first entry. The Move below is then skipped, and the arrival
                            // handling runs in this same call.
                            bool flag = false;
                            // queueIndex_ == -1 marks the first run for this queue. The human
                            // takes the slot after the last one held for the same type_ and
                            // queueType_. Example: if GetLastQueueIndex returns 2, queueIndex_
                            // becomes 3.
                            if (queueIndex_ == -1)
                            {
                                int num = GetLastQueueIndex(queueXi_, queueYi_, type_, queueType_) + 1;
                                queueIndex_ = num;
                                // For model 65, the human first looks in humans_[1] for another
                                // human queued at the same building, or on the same tile, that
                                // already holds a base node. If one is found, the spot counts as
                                // in use and a free model-65 building elsewhere is tried.
                                if (mapChip.GetModelId() == 65)
                                {
                                    Building building = apdat_.map_.mapchips_[queueYi_][queueXi_].GetBuilding();
                                    bool flag2 = false;
                                    for (int i = 0; i < apdat_.humans_[1].elementCount; i++)
                                    {
                                        Human human = (Human)apdat_.humans_[1].elementData[i];
                                        if (human == this || human.queueType_ == -1)
                                        {
                                            continue;
                                        }

                                        Building building2 = apdat_.map_.mapchips_[human.queueYi_][human.queueXi_].GetBuilding();
                                        if (building != null && building == building2 || (human.queueXi_ == queueXi_ && human.queueYi_ == queueYi_))
                                        {
                                            if (human.queueBaseNode_ != -1)
                                            {
                                                flag2 = true;
                                                break;
                                            }
                                        }
                                    }

                                    if (flag2)
                                    {
                                        // Every model-65 building with no queue of this queueType_
                                        // is considered. The route map is built lazily from the
                                        // human's cell on first need, with 8 as its third
                                        // argument. Candidate chips other than the current one are
                                        // ranked by their neighbor node's cost divided by 10, and
                                        // the cheapest wins. The comparison is strict, so a tie
                                        // keeps the building found earlier.
                                        int[] cellLocation = apdat_.map_.GetCellLocation((int)x_, (int)y_);
                                        RouteNode[][] array = null;
                                        MapChip mapChip2 = null;
                                        int num2 = int.MaxValue;
                                        for (int j = 0; j < apdat_.map_.modelTable_[65].elementCount; j++)
                                        {
                                            Building building3 = (Building)apdat_.map_.modelTable_[65].elementData[j];
                                            MapChip mapchip_ = building3.mapchip_;
                                            int queueNum = apdat_.GetQueueNum(mapchip_.xi_, mapchip_.yi_, 1, queueType_);
                                            if (queueNum > 0)
                                            {
                                                continue;
                                            }

                                            if (array == null)
                                            {
                                                array = apdat_.map_.GetRouteMapDFS(cellLocation[0], cellLocation[1], 8, null);
                                            }

                                            mapchip_ = apdat_.GetLowestMapChip(array, mapchip_.xi_, mapchip_.yi_);
                                            if (mapchip_ == null || mapchip_ == mapChip)
                                            {
                                                continue;
                                            }

                                            int num3 = 0;
                                            RouteNode nearNeighborNode = apdat_.GetNearNeighborNode(array, mapchip_.xi_, mapchip_.yi_, 0);
                                            if (nearNeighborNode == null)
                                            {
                                                continue;
                                            }

                                            num3 = nearNeighborNode.cost_ / 10;
                                            if (num3 < num2)
                                            {
                                                num2 = num3;
                                                mapChip2 = mapchip_;
                                            }
                                        }

                                        // Switching buildings discards both the current queue and
                                        // the remaining commands. visit_ points at the new
                                        // building and a fresh queue is set there. The call then
                                        // ends, and the new commands run from the next call.
                                        if (mapChip2 != null)
                                        {
                                            ClearQueue();
                                            ClearScript();
                                            visit_ = mapChip2.GetBuilding();
                                            SetQueue(0, mapChip2.xi_, mapChip2.yi_, 0);
                                            return true;
                                        }
                                    }
                                }

                                // GetOrderPosition returns the standing spot for this slot as [x,
                                // y, facing]. Element 2 is -1 when no facing is imposed, which
                                // matters on arrival below.
                                int[] orderPosition = apdat_.GetOrderPosition(queueXi_, queueYi_, queueDirection_, queueIndex_, this, queueType_);
                                int num4 = orderPosition[0] - (int)x_;
                                int num5 = orderPosition[1] - (int)y_;
                                // The squared distance avoids a square root, so 100 < num6 means
                                // more than 10 units away. Example: an offset of (6, 8) gives
                                // exactly 100, which is not more than 100, so a front-slot human
                                // that close skips walking.
                                int num6 = num4 * num4 + num5 * num5;
                                // Anyone behind the front, or a front human still far from its
                                // spot, is sent walking. MoveStart begins the trip. An extra step
                                // command is added when MoveStart ends anywhere other than the
                                // target. This same array is then queued again through AddCommand
                                // and removed from the head. queueIndex_ is now set, so the
                                // re-queued command skips this first-entry block.
                                if (queueIndex_ != 0 || (queueIndex_ == 0 && 100 < num6))
                                {
                                    int[] array2 = MoveStart(orderPosition[0], orderPosition[1], 0, false, 0);
                                    if (array2[0] != orderPosition[0] || array2[1] != orderPosition[1])
                                    {
                                        AddCommandMoveStep(orderPosition);
                                    }

                                    AddCommand(script);
                                    script_.RemoveElementAt(0);
                                    continue;
                                }

                                // The front slot is near enough to count as reached without
                                // moving.
                                flag = true;
                            }

                            int[] orderPosition2 = apdat_.GetOrderPosition(queueXi_, queueYi_, queueDirection_, queueIndex_, this, queueType_);
                            bool flag3 = false;
                            if (!flag)
                            {
                                // Until Move returns true, the case ends through the break below
                                // with the command kept.
                                flag3 = Move(orderPosition2[0], orderPosition2[1], 0f);
                            }

                            if (flag3 || flag)
                            {
                                // On arrival the human faces opposite queueDirection_ using (d +
                                // 2) % 4, so 1 becomes 3 and 2 becomes 0. The order position's own
                                // facing overrides this when it is not -1.
                                dir_ = (queueDirection_ + 2) % 4;
                                if (orderPosition2[2] != -1)
                                {
                                    dir_ = orderPosition2[2];
                                }

                                frame_ = 0;
                                // script[2] is a re-check timer. While it stays positive after
                                // being decremented, the call ends without checking the queue.
                                // When it runs out, it is reset to 5 plus AppData.Random(20) and
                                // the checks below run.
                                if (2 < script.Length)
                                {
                                    script[2]--;
                                    if (script[2] > 0)
                                    {
                                        break;
                                    }

                                    script[2] = (5 + AppData.Random(20));
                                }
                                else
                                {
                                    // A command without a timer slot yet is grown by one zero
                                    // element and stored back into the queue, and the checks run
                                    // at once. On the next call script[2] drops to -1, so the
                                    // checks run again there, and the timer then gets its first
                                    // random value.
                                    int[] array3 = new int[script.Length + 1];
                                    JSystem.Arraycopy(script, 0, array3, 0, script.Length);
                                    script = array3;
                                    script_.elementData[0] = script;
                                }

                                // A slot of 0 or below is the front. From there the human may move
                                // on through ArriveQueue only when the building has room. Behind
                                // the front, it tries to step up one slot instead.
                                if (queueIndex_ <= 0)
                                {
                                    Building building4 = apdat_.map_.mapchips_[queueYi_][queueXi_].GetBuilding();
                                    // For model 13, the front counts as free only if no other
                                    // human with the same queueType_, queued at this building or
                                    // tile, holds a base node. If such a human exists, this one
                                    // keeps waiting and checks again when the timer runs out.
                                    if (mapChip.GetModelId() == 13)
                                    {
                                        bool flag4 = true;
                                        for (int k = 0; k < apdat_.humans_[1].elementCount; k++)
                                        {
                                            Human human2 = (Human)apdat_.humans_[1].elementData[k];
                                            if (human2 == this || human2.queueType_ != queueType_ || apdat_.map_.mapchips_[human2.queueYi_][human2.queueXi_] == null)
                                            {
                                                continue;
                                            }

                                            Building building5 = apdat_.map_.mapchips_[human2.queueYi_][human2.queueXi_].GetBuilding();
                                            if (building4 != null && building4 == building5 || (human2.queueXi_ == queueXi_ && human2.queueYi_ == queueYi_))
                                            {
                                                if (human2.queueBaseNode_ != -1)
                                                {
                                                    flag4 = false;
                                                    break;
                                                }
                                            }
                                        }

                                        // ArriveQueue is only called once the spot is free. The
                                        // command is removed only if ArriveQueue returns true and
                                        // the queue is not empty; a false result falls through to
                                        // the break and waits.
                                        if (flag4 && ArriveQueue())
                                        {
                                            if (script_.elementCount > 0)
                                            {
                                                script_.RemoveElementAt(0);
                                            }

                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        // Other buildings count free nodes: num7 is the number
                                        // free and num8 the number needed. Without a building both
                                        // stay 1, so the check passes and ArriveQueue decides
                                        // alone.
                                        int num7 = 1;
                                        int num8 = 1;
                                        if (building4 != null)
                                        {
                                            // SCR_QUEUE_tmp is a shared scratch array. It is grown
                                            // only when node list 0 is longer than it, and
                                            // ArrayInit clears it before each use, so marks from
                                            // an earlier call do not carry over.
                                            int[][] nodeList = building4.GetNodeList(0);
                                            if (SCR_QUEUE_tmp.Length < nodeList.Length)
                                            {
                                                SCR_QUEUE_tmp = new bool[nodeList.Length];
                                            }

                                            bool[] array4 = SCR_QUEUE_tmp;
                                            AppData.ArrayInit(array4, false);
                                            // Every other queued human in humans_[1] (queueType_
                                            // not -1) at this building or tile that holds a base
                                            // node marks that node index as taken. Here no
                                            // queueType_ match is required, unlike the model-13
                                            // branch.
                                            for (int l = 0; l < apdat_.humans_[1].elementCount; l++)
                                            {
                                                Human human3 = (Human)apdat_.humans_[1].elementData[l];
                                                if (human3 == this || human3.queueType_ == -1 || apdat_.map_.mapchips_[human3.queueYi_][human3.queueXi_] == null)
                                                {
                                                    continue;
                                                }

                                                Building building6 = apdat_.map_.mapchips_[human3.queueYi_][human3.queueXi_].GetBuilding();
                                                if (building4 != null && building4 == building6 || (human3.queueXi_ == queueXi_ && human3.queueYi_ == queueYi_))
                                                {
                                                    if (human3.queueBaseNode_ != -1)
                                                    {
                                                        array4[human3.queueBaseNode_] = true;
                                                    }
                                                }
                                            }

                                            // Nodes left unmarked are free. Example: a node list
                                            // of 3 with nodes 0 and 2 taken gives num7 = 1, which
                                            // meets num8 = 1.
                                            num7 = 0;
                                            for (int m = 0; m < nodeList.Length; m++)
                                            {
                                                if (!array4[m])
                                                {
                                                    num7++;
                                                }
                                            }

                                            num8 = 1;
                                        }

                                        if (num7 >= num8 && ArriveQueue())
                                        {
                                            if (script_.elementCount > 0)
                                            {
                                                script_.RemoveElementAt(0);
                                            }

                                            continue;
                                        }
                                    }
                                }
                                else
                                {
                                    // Behind the front, the human tries to step into slot
                                    // queueIndex_ - 1. Only humans still standing in line count,
                                    // meaning queueType_ is set and there is no base node. For
                                    // model 13, they must also share this queueType_.
                                    Building building7 = apdat_.map_.mapchips_[queueYi_][queueXi_].GetBuilding();
                                    int num9 = -1;
                                    num9 = queueIndex_ - 1;
                                    for (int n = 0; n < apdat_.humans_[1].elementCount; n++)
                                    {
                                        Human human4 = (Human)apdat_.humans_[1].elementData[n];
                                        if (human4 == this || human4.queueType_ == -1 || human4.queueBaseNode_ != -1)
                                        {
                                            continue;
                                        }

                                        if (building7.model_.id_ == 13 && queueType_ != human4.queueType_)
                                        {
                                            continue;
                                        }

                                        // With num10 = 1, the range test reduces to the other
                                        // human's index being exactly queueIndex_ - 1. Any such
                                        // human means the slot ahead is taken, so num9 is cleared
                                        // to -1.
                                        int num10 = 1;
                                        Building building8 = apdat_.map_.mapchips_[human4.queueYi_][human4.queueXi_].GetBuilding();
                                        bool num11 = building7 != null && building7 == building8 || (human4.queueXi_ == queueXi_ && human4.queueYi_ == queueYi_);
                                        if (num11 && human4.queueIndex_ <= queueIndex_ - 1 && queueIndex_ - 1 < human4.queueIndex_ + num10)
                                        {
                                            num9 = -1;
                                            break;
                                        }
                                    }

                                    // When the slot ahead is free, everyone further back in the
                                    // same line moves forward by one before this human takes the
                                    // slot. Example: with indices 0, 2 (this human) and 3, the
                                    // human at 3 moves to 2 and this one to 1, leaving no gap.
                                    if (num9 != -1)
                                    {
                                        for (int num12 = 0; num12 < apdat_.humans_[1].elementCount; num12++)
                                        {
                                            Human human5 = (Human)apdat_.humans_[1].elementData[num12];
                                            if (human5 == this || human5.queueType_ == -1 || human5.queueBaseNode_ != -1)
                                            {
                                                continue;
                                            }

                                            if (building7.model_.id_ == 13 && queueType_ != human5.queueType_)
                                            {
                                                continue;
                                            }

                                            Building building9 = apdat_.map_.mapchips_[human5.queueYi_][human5.queueXi_].GetBuilding();
                                            if ((building7 != null && building7 == building9) || (human5.queueXi_ == queueXi_ && human5.queueYi_ == queueYi_))
                                            {
                                                if (human5.queueIndex_ > queueIndex_)
                                                {
                                                    human5.queueIndex_--;
                                                }
                                            }
                                        }

                                        queueIndex_ = num9;
                                    }
                                    else if (script[1] != -1 && (script[1] -= 1) <= 0)
                                    {
                                        ReturnQueue(true);
                                    }
                                }
                            }

                            // Every outcome that did not continue above ends here, including a
                            // failed ArriveQueue or a pending timer. The command stays at the head
                            // for the next call.
                            break;
                        }

                        case 13:
                        {
                            // The head is not removed here. The loop goes on with whatever script_
                            // holds after ReturnExit.
                            ReturnExit();
                            continue;
                        }

                        case 14:
                        {
                            // Changes the state of the character record behind this human.
                            // AddErrorLog records the character name and the new state, joined by
                            // a comma.
                            data.Character character = GetCharacter();
                            character.ChangeState(script[1]);
                            apdat_.AddErrorLog("SCR_CHARA_STATE:" + character.name_ + "," + script[1]);
                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 15:
                        {
                            // Runs event script[1], passing save_.strs[0] and the character's name
                            // separated by a tab.
                            apdat_.ExecEvent(script[1], apdat_.save_.strs[0] + "\t" + GetCharacter().name_, null);
                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 16:
                        {
                            // Cases 16 to 18 write flag_. Case 16 replaces it with script[1]; 17
                            // switches on and 18 switches off what script[1] names, through
                            // BitUtil.
                            flag_ = script[1];
                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 17:
                        {
                            flag_ = BitUtil.On(flag_, script[1]);
                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 18:
                        {
                            flag_ = BitUtil.Off(flag_, script[1]);
                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 19:
                        {
                            // Leaves the current queue with ClearQueue. Case 20 does the same and
                            // also calls ChangeState(0).
                            ClearQueue();
                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 20:
                        {
                            ClearQueue();
                            ChangeState(0);
                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 21:
                        {
                            // Runs the embedded script formed by every element after the type.
                            // Example: {21, 7, 3} runs {7, 3}. characterIndex_ is written to
                            // save_.ints[9] before ExecuteScript is called.
                            apdat_.save_.ints[9] = characterIndex_;
                            int[] array8 = new int[script.Length - 1];
                            JSystem.Arraycopy(script, 1, array8, 0, array8.Length);
                            apdat_.ExecuteScript(array8, false, null, null);
                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 22:
                        {
                            // When Action returns false, the human leaves through ReturnExit. The
                            // head is then removed only if the queue still starts with a command
                            // of this same type. If the queue is empty or now starts with another
                            // kind, nothing is removed.
                            bool flag7 = Action();
                            if (!flag7)
                            {
                                ReturnExit();
                            }

                            if (script_.elementCount > 0 && ((int[])script_.elementData[0])[0] == type)
                            {
                                script_.RemoveElementAt(0);
                            }

                            continue;
                        }

                        case 23:
                        {
                            // While Visit returns false, the command stays at the head and the
                            // call ends.
                            if (Visit(script))
                            {
                                // With TEST set, finishing a visit to model 30 or 29 also does the
                                // following: adds money, shows an explosion effect at the human,
                                // switches characterIndex_ to 51, sets dir_ to 2 and adds 8 to y_.
                                if (TEST && (visit_.model_.id_ == 30 || visit_.model_.id_ == 29))
                                {
                                    AddMoney(money_, 1);
                                    apdat_.AddEffectExplosion((int)x_, (int)y_, 0, 0f, 0f, 0f);
                                    characterIndex_ = 51;
                                    dir_ = 2;
                                    y_ += 8f;
                                }

                                // For a building whose specialEffect_ is 0, bubble 36 appears when
                                // AppData.Random(5) returns 0.
                                if (visit_ != null && visit_.model_.specialEffect_ == 0 && AppData.Random(5) == 0)
                                {
                                    SetFukidashi(36, 20, 20);
                                }

                                script_.RemoveElementAt(0);
                                continue;
                            }

                            break;
                        }

                        case 24:
                        {
                            // Passes script[1] to SetVisitNode and moves on.
                            SetVisitNode(script[1]);
                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 25:
                        {
                            // Case 25 waits at a seat for an ordered sushi. script[1] counts calls
                            // and script[2] marks the order as registered. script[3] tracks the
                            // sushi: -1 while searching, 0 once found, 1 and up while taking it.
                            // On the first call, a human without seat_ drops the command;
                            // otherwise an entry {this, null, null} is added to
                            // apdat_.orderQueue_.
                            if (script[2] == 0)
                            {
                                if (seat_ == null)
                                {
                                    script_.RemoveElementAt(0);
                                    continue;
                                }

                                object[] items2 = new object[3]
                                {
                                    this,
                                    null,
                                    null
                                };
                                apdat_.orderQueue_.AddElement(items2);
                                script[2] = 1;
                            }

                            // From 300 calls on, each call that is a multiple of 200 (400, 600,
                            // ... 1200) checks the order, but only while order_ is set.
                            script[1]++;
                            if (order_ != null && 300 <= script[1] && script[1] % 200 == 0)
                            {
                                object obj = null;
                                // Finds this human's first entry in orderQueue_. Case 36 writes
                                // the sushi it makes into slot 2 of the entry returned by
                                // GetRecvOrder, and that slot is read here.
                                for (int num13 = 0; num13 < apdat_.orderQueue_.elementCount; num13++)
                                {
                                    object[] array7 = (object[])apdat_.orderQueue_.elementData[num13];
                                    if (array7[0] == this)
                                    {
                                        obj = array7;
                                        break;
                                    }
                                }

                                Sushi sushi = (obj != null) ? (Sushi)((object[])obj)[2] : null;
                                int seasonHour2 = apdat_.GetSeasonHour();
                                // The entry is withdrawn outside hours 11 to 70, and at 1200 calls
                                // or later. Either way, the give-up branch below runs on that
                                // check.
                                if (obj != null && (seasonHour2 < 11 || 71 <= seasonHour2))
                                {
                                    apdat_.orderQueue_.RemoveElement(obj);
                                    obj = null;
                                }

                                if (obj != null && 1200 <= script[1])
                                {
                                    apdat_.orderQueue_.RemoveElement(obj);
                                    obj = null;
                                }

                                // Giving up also happens when the entry exists but both of its
                                // other slots are still null. Each give-up raises save_.ints[83];
                                // from the third on, event 106 runs if it has not run before. The
                                // human then lowers the estimation by 10, unlinks the sushi from
                                // itself, shows bubble 21, queues AddCommandWait(30) and drops
                                // this command.
                                if (obj == null || (((object[])obj)[2] == null && ((object[])obj)[1] == null))
                                {
                                    apdat_.save_.ints[83]++;
                                    if (3 <= apdat_.save_.ints[83] && !apdat_.CheckAlreadyEvent(106))
                                    {
                                        apdat_.ExecEvent(106);
                                    }

                                    AddEstimation(-10);
                                    if (sushi != null)
                                    {
                                        sushi.order_ = null;
                                    }

                                    SetFukidashi(21, 20);
                                    AddCommandWait(30);
                                    script_.RemoveElementAt(0);
                                    continue;
                                }
                            }

                            // While searching, the visited lane and the two lanes before it (via
                            // GetPrevLane) are scanned for a sushi in state 0 whose order_ is this
                            // human. The first match becomes sushi_.
                            if (script[3] == -1)
                            {
                                Lane lane2 = visit_.lane_;
                                for (int num14 = 0; num14 < 3; num14++)
                                {
                                    for (int num15 = 0; num15 < lane2.sushi_.elementCount && sushi_ == null; num15++)
                                    {
                                        Sushi sushi2 = (Sushi)lane2.sushi_.elementData[num15];
                                        if (sushi2.state_ == 0 && sushi2.order_ == this)
                                        {
                                            sushi_ = sushi2;
                                            script[3] = 0;
                                            break;
                                        }
                                    }

                                    lane2 = lane2.GetPrevLane();
                                }
                            }

                            // A tracked sushi whose order_ now names someone else is dropped, and
                            // the search resumes on a later call. A sushi on the human's own lane
                            // at or past the middle is taken. Example: lane length 20 gives a
                            // middle of 10, so pos 10 or more is taken.
                            if (script[3] == 0)
                            {
                                if (sushi_.order_ != this)
                                {
                                    sushi_ = null;
                                    script[3] = -1;
                                }

                                if (sushi_ != null && sushi_.lane_ == visit_.lane_)
                                {
                                    int length = visit_.lane_.GetLength();
                                    int num16 = length / 2;
                                    if (num16 <= sushi_.pos_)
                                    {
                                        // Taking the sushi sets state 1, detaches it from the lane
                                        // and clears order_. It also removes every entry of this
                                        // human from orderQueue_, walking backwards so that
                                        // removals do not shift entries still to be checked.
                                        sushi_.state_ = 1;
                                        sushi_.lane_ = null;
                                        visit_.lane_.sushi_.RemoveElement(sushi_);
                                        script[3] = 1;
                                        order_ = null;
                                        for (int num17 = apdat_.orderQueue_.elementCount - 1; num17 >= 0; num17--)
                                        {
                                            object[] array9 = (object[])apdat_.orderQueue_.elementData[num17];
                                            if (array9[0] == this)
                                            {
                                                apdat_.orderQueue_.RemoveElementAt(num17);
                                            }
                                        }
                                    }
                                }
                            }

                            // The take counter advances in the pickup call too, so it is 2 right
                            // after pickup. At 6, info_ counters 0 and 2 of the recipe go up, the
                            // record is added and the cook charge paid, once each. The sushi then
                            // gets state 2 and the command ends, four calls after the pickup call.
                            if (0 < script[3])
                            {
                                script[3]++;
                                if (script[3] == 6)
                                {
                                    Recipe recipe = sushi_.recipe_;
                                    recipe.info_[0]++;
                                    recipe.info_[2]++;
                                    AddRecord(recipe);
                                    PayCookCharge(recipe, false);
                                }

                                if (6 <= script[3])
                                {
                                    sushi_.state_ = 2;
                                    script_.RemoveElementAt(0);
                                    continue;
                                }
                            }

                            break;
                        }

                        case 26:
                        {
                            // Sets visit_.nodeArgs_[script[1]][script[2]] to script[3] when a
                            // building is being visited. Without one, the command is only dropped.
                            if (visit_ != null)
                            {
                                visit_.nodeArgs_[script[1]][script[2]] = script[3];
                            }

                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 27:
                        {
                            if (visit_ == null)
                            {
                                ReturnQueue(false);
                                return true;
                            }

                            // Joins the line at node script[1] of visit_ by taking the slot after
                            // the last one there. It queues a routed walk to that slot's position,
                            // then a node-queue command. Without visit_, the human leaves the
                            // queue and the call ends.
                            queueThisNode_ = script[1];
                            queueIndex_ = apdat_.GetLastQueueIndexNode(visit_, queueThisNode_, this, queueType_) + 1;
                            int[] orderNodePosition = apdat_.GetOrderNodePosition(visit_, queueThisNode_, queueIndex_, this);
                            AddCommandMoveRoute(orderNodePosition, 0, 0);
                            AddCommandNodeQueue(queueThisNode_);
                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 28:
                        {
                            if (visit_ == null)
                            {
                                ReturnQueue(false);
                                return true;
                            }

                            // Keeps the human at its slot in the node line. When Move returns
                            // true, the human faces opposite node[9]; for example, node[9] = 0
                            // gives 2.
                            int[] node = visit_.GetNode(queueThisNode_);
                            int[] orderNodePosition2 = apdat_.GetOrderNodePosition(visit_, queueThisNode_, queueIndex_, this);
                            bool flag9 = Move(orderNodePosition2[0], orderNodePosition2[1], 0f);
                            if (flag9)
                            {
                                dir_ = (node[9] + 2) % 4;
                                frame_ = 0;
                                int num18 = 1;
                                // A slot below 1 is the front. There the human faces node[4] and
                                // the command ends.
                                if (queueIndex_ < num18)
                                {
                                    dir_ = node[4];
                                    if (script_.elementCount > 0)
                                    {
                                        script_.RemoveElementAt(0);
                                    }

                                    continue;
                                }

                                // Behind the front, the human moves up one slot when no one with
                                // the same visit_ and node holds queueIndex_ - 1. Those further
                                // back are shifted forward first. This works as in case 12, but
                                // with no patience limit and no timer.
                                int num19 = -1;
                                num19 = queueIndex_ - 1;
                                for (int num20 = 0; num20 < apdat_.humans_[1].elementCount; num20++)
                                {
                                    Human human6 = (Human)apdat_.humans_[1].elementData[num20];
                                    if (human6 == this || human6.visit_ != visit_ || human6.queueThisNode_ != queueThisNode_)
                                    {
                                        continue;
                                    }

                                    if (human6.queueIndex_ == queueIndex_ - 1)
                                    {
                                        num19 = -1;
                                        break;
                                    }
                                }

                                if (num19 != -1)
                                {
                                    for (int num21 = 0; num21 < apdat_.humans_[1].elementCount; num21++)
                                    {
                                        Human human7 = (Human)apdat_.humans_[1].elementData[num21];
                                        if (human7 == this || human7.visit_ != visit_ || human7.queueThisNode_ != queueThisNode_)
                                        {
                                            continue;
                                        }

                                        if (human7.queueIndex_ > queueIndex_)
                                        {
                                            human7.queueIndex_--;
                                        }
                                    }

                                    queueIndex_ = num19;
                                }
                            }

                            break;
                        }

                        case 29:
                        {
                            // Sets the head direction from script[1].
                            headDir_ = script[1];
                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 30:
                        {
                            // script[6] == -1 selects the five-argument SetQueue. Any other value
                            // also passes script[6] and script[7].
                            if (script[6] == -1)
                            {
                                SetQueue(script[1], script[2], script[3], script[4], script[5]);
                            }
                            else
                            {
                                SetQueue(script[1], script[2], script[3], script[4], script[5], script[6], script[7]);
                            }

                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 31:
                        {
                            // Case 31 takes a sushi off the belt without an order. script[1] is 0
                            // while waiting and counts the taking steps from 1. If the sushi aimed
                            // at already has state 1, the two lanes before the visited one are
                            // searched for a state-0 sushi with the same recipe.
                            if (sushi_ != null)
                            {
                                if (script[1] == 0)
                                {
                                    if (visit_ != null && visit_.lane_ != null && sushi_.state_ == 1)
                                    {
                                        Sushi sushi3 = null;
                                        Lane lane3 = visit_.lane_;
                                        for (int num22 = 0; num22 < 2 && sushi3 == null; num22++)
                                        {
                                            lane3 = lane3.GetPrevLane();
                                            for (int num23 = 0; num23 < lane3.sushi_.elementCount; num23++)
                                            {
                                                Sushi sushi4 = (Sushi)lane3.sushi_.elementData[num23];
                                                if (sushi4.state_ == 0 && sushi4.recipe_ == sushi_.recipe_)
                                                {
                                                    sushi3 = sushi4;
                                                    break;
                                                }
                                            }
                                        }

                                        sushi_ = sushi3;
                                        // With no replacement found, continue runs this command
                                        // again at once. sushi_ is now null, so that run goes
                                        // straight to the wait-and-drop branch at the end of the
                                        // case.
                                        if (sushi_ == null)
                                        {
                                            continue;
                                        }
                                    }

                                    // The sushi is given up in three cases: there is no lane, it
                                    // is no longer in state 0, or its lane is neither the visited
                                    // lane nor one or two lanes upstream of it (one or two
                                    // GetNextLane steps away).
                                    if (visit_ == null || visit_.lane_ == null || sushi_.state_ != 0)
                                    {
                                        sushi_ = null;
                                    }

                                    if (sushi_ != null)
                                    {
                                        Lane lane4 = sushi_.lane_;
                                        Lane lane5 = visit_.lane_;
                                        if (lane4 != lane5 && lane4.GetNextLane() != lane5 && lane4.GetNextLane().GetNextLane() != lane5)
                                        {
                                            sushi_ = null;
                                        }
                                    }

                                    // On the visited lane the sushi must meet the middle exactly:
                                    // past it the sushi is missed, and at it the sushi is taken.
                                    // Example: length 20 gives a middle of 10. Pos 11 is missed,
                                    // pos 10 is taken, and a pos below 10 keeps waiting.
                                    if (sushi_ != null && sushi_.lane_ == visit_.lane_)
                                    {
                                        int length2 = visit_.lane_.GetLength();
                                        int num24 = length2 / 2;
                                        if (num24 < sushi_.pos_)
                                        {
                                            sushi_ = null;
                                        }
                                        else if (num24 == sushi_.pos_)
                                        {
                                            sushi_.state_ = 1;
                                            sushi_.lane_ = null;
                                            visit_.lane_.sushi_.RemoveElement(sushi_);
                                            script[1] = 1;
                                        }
                                    }
                                }
                                else
                                {
                                    // The pickup call does not count here, so counting runs from
                                    // the next call: 2, 3, and so on. At 6, the recipe counters,
                                    // record and cook charge are applied once. The sushi then gets
                                    // state 2 and the command ends.
                                    script[1]++;
                                    if (script[1] == 6)
                                    {
                                        Recipe recipe2 = sushi_.recipe_;
                                        recipe2.info_[0]++;
                                        recipe2.info_[2]++;
                                        AddRecord(recipe2);
                                        PayCookCharge(recipe2, false);
                                    }

                                    if (6 <= script[1])
                                    {
                                        sushi_.state_ = 2;
                                        script_.RemoveElementAt(0);
                                        continue;
                                    }
                                }
                            }

                            // With no sushi to aim at, AddCommandWait(20) is queued and this
                            // command dropped.
                            if (sushi_ == null)
                            {
                                AddCommandWait(20);
                                script_.RemoveElementAt(0);
                                continue;
                            }

                            break;
                        }

                        case 32:
                        {
                            // Case 32 drinks tea, setting eat_ to apdat_.tea_ on the first call.
                            // The first cup lasts 75 calls and later cups 50. Only the first cup
                            // runs SpecialSatisfaction at 10, PayVisitEffect at 35 and
                            // PayVisitCharge at 60 (75 minus 65, 40 and 15). Finishing resets
                            // lastEatenTime_ and counts the cup in teaCount_.
                            if (script[1] == 0)
                            {
                                eat_ = apdat_.tea_;
                            }

                            int num25 = 0;
                            num25 = ((teaCount_ != 0) ? 50 : 75);
                            script[1]++;
                            if (teaCount_ == 0)
                            {
                                if (script[1] == num25 - 65)
                                {
                                    SpecialSatisfaction(visit_);
                                }

                                if (script[1] == num25 - 40)
                                {
                                    PayVisitEffect(visit_);
                                }

                                if (script[1] == num25 - 15)
                                {
                                    PayVisitCharge(visit_);
                                }
                            }

                            if (script[1] >= num25)
                            {
                                lastEatenTime_ = 0;
                                teaCount_++;
                                script_.RemoveElementAt(0);
                                continue;
                            }

                            break;
                        }

                        case 33:
                        {
                            // Case 33 eats the sushi. On the first call the recipe goes to eat_
                            // and eatn_ and the sushi is switched Off(2). The length depends on
                            // mealMode_: 40, 50 or 60 calls. Any other mode leaves 0, which ends
                            // the command on its first call.
                            if (script[1] == 0 && sushi_ != null)
                            {
                                eat_ = sushi_.recipe_;
                                eatn_ = sushi_.recipe_;
                                sushi_.Off(2);
                            }

                            int num26 = 0;
                            switch (mealMode_)
                            {
                                case 0:
                                    num26 = 40;
                                    break;
                                case 1:
                                    num26 = 50;
                                    break;
                                case 2:
                                    num26 = 60;
                                    break;
                            }

                            // Milestones count back from the end. Example with mode 1 (length 50):
                            // SpecialSatisfaction at 25, eraseWait_ = 20 and AddSatisfaction at
                            // 40, and the command ends at 50.
                            script[1]++;
                            if (script[1] == num26 - 10)
                            {
                                eraseWait_ = 20;
                            }

                            if (script[1] == num26 - 25)
                            {
                                SpecialSatisfaction(eat_);
                            }

                            if (script[1] == num26 - 10)
                            {
                                AddSatisfaction(eat_, special_);
                            }

                            if (script[1] >= num26)
                            {
                                lastEatenTime_ = 0;
                                script_.RemoveElementAt(0);
                                continue;
                            }

                            break;
                        }

                        case 34:
                        {
                            // Case 34 is the same eating routine with longer lengths: 84, 136 or
                            // 170 calls depending on mealMode_.
                            if (script[1] == 0 && sushi_ != null)
                            {
                                eat_ = sushi_.recipe_;
                                eatn_ = sushi_.recipe_;
                                sushi_.Off(2);
                            }

                            int num27 = 0;
                            switch (mealMode_)
                            {
                                case 0:
                                    num27 = 84;
                                    break;
                                case 1:
                                    num27 = 136;
                                    break;
                                case 2:
                                    num27 = 170;
                                    break;
                            }

                            // Example with mode 0 (length 84): SpecialSatisfaction at 29,
                            // AddSatisfaction at 54, eraseWait_ = 20 at 74, and the end at 84.
                            script[1]++;
                            if (script[1] == num27 - 10)
                            {
                                eraseWait_ = 20;
                            }

                            if (script[1] == num27 - 55)
                            {
                                SpecialSatisfaction(eat_);
                            }

                            if (script[1] == num27 - 30)
                            {
                                AddSatisfaction(eat_, special_);
                            }

                            if (script[1] >= num27)
                            {
                                lastEatenTime_ = 0;
                                script_.RemoveElementAt(0);
                                continue;
                            }

                            break;
                        }

                        case 35:
                        {
                            // Case 35 counts before anything else and reads the recipe from sushi_
                            // directly rather than from eat_. The lengths are 108, 150 or 198.
                            script[1]++;
                            int num28 = 0;
                            switch (mealMode_)
                            {
                                case 0:
                                    num28 = 108;
                                    break;
                                case 1:
                                    num28 = 150;
                                    break;
                                case 2:
                                    num28 = 198;
                                    break;
                            }

                            // Unlike cases 33 and 34, eraseWait_ is set to 20 on every call from
                            // ten before the end, not just once. Example with mode 2 (length 198):
                            // SpecialSatisfaction at 143, AddSatisfaction at 168, eraseWait_ from
                            // 188 on, and the end at 198, where the sushi is switched Off(2) if
                            // still held.
                            if (script[1] >= num28 - 10)
                            {
                                eraseWait_ = 20;
                            }

                            if (script[1] == num28 - 55)
                            {
                                SpecialSatisfaction(sushi_.recipe_);
                            }

                            if (script[1] == num28 - 30)
                            {
                                AddSatisfaction(sushi_.recipe_, special_);
                            }

                            if (script[1] >= num28)
                            {
                                lastEatenTime_ = 0;
                                if (sushi_ != null)
                                {
                                    sushi_.Off(2);
                                }

                                script_.RemoveElementAt(0);
                                continue;
                            }

                            break;
                        }

                        case 36:
                        {
                            // Case 36 cooks makeRecipe_ in cycles measured in cookTime_ units;
                            // SetCookSpeed sets cookTime_ at the start of each cycle. script[1]
                            // counts calls, and script[2] is 1 while cooking for a received order.
                            if (script[1] == 0)
                            {
                                SetCookSpeed(makeRecipe_);
                            }

                            script[1]++;
                            int num29 = cookTime_;
                            if (script[2] == 1)
                            {
                                // At the first and last steps of a cycle the order is checked
                                // again. It counts as lost if there is no received order, or if
                                // its human no longer has command 25 at the head or has no order_.
                                // Cooking then continues as ordinary cooking.
                                if (script[1] == 1 || script[1] == num29 * 12)
                                {
                                    object[] recvOrder2 = GetRecvOrder();
                                    if (recvOrder2 == null || recvOrder2[0] == null)
                                    {
                                        script[2] = 0;
                                    }
                                    else
                                    {
                                        Human human8 = (Human)recvOrder2[0];
                                        int[] firstScript = human8.GetFirstScript();
                                        if (firstScript == null || firstScript[0] != 25 || human8.order_ == null)
                                        {
                                            script[2] = 0;
                                        }
                                    }
                                }
                            }

                            if (script[1] == 1)
                            {
                                // Step 1 creates the sushi in state 4. When cooking for an order,
                                // it links the sushi to the ordering human and writes it into slot
                                // 2 of that order entry. The sushi is then hidden with Off(2) and
                                // one of makeRecipeNum_ is used up.
                                sushi_ = new Sushi(null, makeRecipe_);
                                sushi_.state_ = 4;
                                if (script[2] == 1)
                                {
                                    object[] recvOrder3 = GetRecvOrder();
                                    sushi_.order_ = (Human)recvOrder3[0];
                                    recvOrder3[2] = sushi_;
                                }

                                sushi_.Off(2);
                                makeRecipeNum_--;
                            }

                            // Example with cookTime_ 3: the sushi shows at step 24. At step 30 it
                            // goes into the first empty slot of visit_.sushi_ with state 3. The
                            // cycle ends at step 36.
                            if (script[1] == num29 * 8)
                            {
                                sushi_.On(2);
                            }

                            if (script[1] == num29 * 10)
                            {
                                sushi_.On(2);
                                int num30 = -1;
                                for (int num31 = 0; num31 < visit_.sushi_.Length; num31++)
                                {
                                    if (visit_.sushi_[num31] != null)
                                    {
                                        continue;
                                    }

                                    num30 = num31;
                                    break;
                                }

                                sushi_.state_ = 3;
                                visit_.sushi_[num30] = sushi_;
                                sushi_ = null;
                            }

                            // At the end of a cycle, ordinary cooking clears order_ on every sushi
                            // on the counter. A new cycle starts from 0 while more remain to be
                            // made and power_ is positive; otherwise the command ends.
                            if (script[1] >= num29 * 12)
                            {
                                if (script[2] == 0)
                                {
                                    for (int num32 = 0; num32 < visit_.sushi_.Length; num32++)
                                    {
                                        if (visit_.sushi_[num32] != null && visit_.sushi_[num32].order_ != null)
                                        {
                                            visit_.sushi_[num32].order_ = null;
                                        }
                                    }
                                }

                                if (makeRecipeNum_ > 0 && power_ > 0)
                                {
                                    script[1] = 0;
                                }
                                else
                                {
                                    script_.RemoveElementAt(0);
                                    continue;
                                }
                            }

                            break;
                        }

                        case 38:
                        {
                            // Case 38 puts the carried sushi down. It shows at step 1 and goes
                            // into the first empty counter slot with state 3 at step 4. At step 14
                            // a new making command is queued if the counter still has room, and
                            // this command ends.
                            script[1]++;
                            if (script[1] == 1)
                            {
                                sushi_.On(2);
                            }

                            if (script[1] == 4)
                            {
                                int num33 = -1;
                                for (int num34 = 0; num34 < visit_.sushi_.Length; num34++)
                                {
                                    if (visit_.sushi_[num34] != null)
                                    {
                                        continue;
                                    }

                                    num33 = num34;
                                    break;
                                }

                                sushi_.state_ = 3;
                                visit_.sushi_[num33] = sushi_;
                                sushi_ = null;
                            }

                            if (14 <= script[1])
                            {
                                int makedSushi2 = visit_.GetMakedSushi();
                                if (makedSushi2 < visit_.sushi_.Length)
                                {
                                    AddCommandMakeSushi();
                                }

                                script_.RemoveElementAt(0);
                                continue;
                            }

                            break;
                        }

                        case 37:
                        {
                            // Case 37 moves sushi from the counter onto the lane. script[2] counts
                            // every call; script[1] is the phase, -1 or 0 while waiting for room,
                            // then 1 onward during one hand-over. Without a lane, bubble 4 appears
                            // on calls 20, 100, 180 and so on.
                            script[2]++;
                            Lane provideLane = GetProvideLane();
                            if (provideLane == null)
                            {
                                if (script[2] % 80 == 20)
                                {
                                    SetFukidashi(4, 20);
                                }

                                break;
                            }

                            int ribbonType = provideLane.chain_;
                            int index = provideLane.index_;
                            // num35 is the lock position, six before the lane's middle and not
                            // below 0. num36 = num35 + 5 is the placing position. Example: length
                            // 20 gives a middle of 10, so num35 is 4 and num36 is 9. Length 8
                            // gives num35 0 and num36 5.
                            int num35 = AppData.ClampMin(provideLane.GetLength() / 2 - 6, 0);
                            int num36 = num35 + 5;
                            // If CheckLockPushLane refuses, the wait may have reached 100 calls
                            // while an order is pending; in that case one unordered sushi sitting
                            // exactly at num36 is removed with Lost to make room. Otherwise the
                            // phase is set to -1 and the call ends.
                            if (script[1] == -1 || script[1] == 0)
                            {
                                bool flag10 = CheckLockPushLane(ribbonType, index, num35);	// 流せる
                                if (flag10)
                                {
                                    script[1] = 0;
                                }
                                else if (script[2] >= 100 && GetRecvOrder() != null)
                                {
                                    for (int num37 = 0; num37 < provideLane.sushi_.elementCount; num37++)
                                    {
                                        Sushi sushi5 = (Sushi)provideLane.sushi_.elementData[num37];
                                        if (sushi5.order_ == null && sushi5.pos_ == num36)
                                        {
                                            sushi5.Lost();
                                            provideLane.sushi_.RemoveElement(sushi5);
                                            script[1] = 0;
                                            flag10 = true;
                                            break;
                                        }
                                    }
                                }

                                if (!flag10)
                                {
                                    script[1] = -1;
                                    break;
                                }
                            }

                            // On a chained lane, the reused lock array [chain, index, num35] is
                            // added to apdat_.frmGame_.lock_ on each call that gets this far.
                            if (ribbonType != -1)
                            {
                                if (SCR_PROVIDE_SUSHI_lock == null)
                                {
                                    SCR_PROVIDE_SUSHI_lock = new int[3];
                                }

                                SCR_PROVIDE_SUSHI_lock[0] = ribbonType;
                                SCR_PROVIDE_SUSHI_lock[1] = index;
                                SCR_PROVIDE_SUSHI_lock[2] = num35;
                                apdat_.frmGame_.lock_.AddElement(SCR_PROVIDE_SUSHI_lock);
                            }

                            // Phase steps advance by one per call. From 0, a hand-over starts only
                            // when CheckNewSushi finds room at num36, and step 1 then runs in the
                            // same call.
                            if (0 < script[1])
                            {
                                script[1] += 1;
                            }

                            if (script[1] == 0 && apdat_.map_.CheckNewSushi(ribbonType, index, num36))
                            {
                                script[1] = 1;
                            }

                            // Step num38 places the sushi and step num39 decides whether to
                            // repeat. A workshop_ of model 17 triples them, from 2 and 4 to 6 and
                            // 12.
                            int num38 = 2;
                            int num39 = 4;
                            if (workshop_ != null && workshop_.model_.id_ == 17)
                            {
                                num38 *= 3;
                                num39 *= 3;
                            }

                            // Step 1 takes the first filled counter slot into sushi_. It shows
                            // bubble 23 for an ordered sushi. Otherwise it shows bubble 28 when
                            // the recipe's newNoticeWait_ is positive and the lane has seated
                            // customers, and lowers newNoticeWait_ by 600, but not below 0.
                            if (script[1] == 1)
                            {
                                int num40 = 0;
                                for (; num40 < visit_.sushi_.Length; num40++)
                                {
                                    if (visit_.sushi_[num40] != null)
                                    {
                                        break;
                                    }
                                }

                                sushi_ = visit_.sushi_[num40];
                                visit_.sushi_[num40] = null;
                                if (sushi_.order_ != null)
                                {
                                    SetFukidashi(23, 20);
                                }
                                else if (0 < sushi_.recipe_.newNoticeWait_ && 0 < apdat_.GetSeatCustoemrs(provideLane))
                                {
                                    SetFukidashi(28, 20);
                                    sushi_.recipe_.newNoticeWait_ = AppData.ClampMin(sushi_.recipe_.newNoticeWait_ - 600, 0);
                                }
                            }
                            else if (script[1] == num38)
                            {
                                // If num36 is still free, the sushi goes onto the lane in state 0
                                // and the recipe's info_[4] goes up. Otherwise the sushi returns
                                // to the first empty counter slot and the phase restarts at 0.
                                if (apdat_.map_.CheckNewSushi(ribbonType, index, num36))
                                {
                                    sushi_.state_ = 0;
                                    provideLane.PutSushi(num36, sushi_);
                                    sushi_.recipe_.info_[4]++;
                                }
                                else
                                {
                                    int num41 = 0;
                                    while (num41 < visit_.sushi_.Length && visit_.sushi_[num41] != null)
                                    {
                                        num41++;
                                    }

                                    visit_.sushi_[num41] = sushi_;
                                    script[1] = 0;
                                }

                                sushi_ = null;
                            }
                            else if (script[1] == num39)
                            {
                                // If the counter still holds sushi, the phase restarts for another
                                // hand-over. When the counter is empty, the next call passes num39
                                // and the command ends.
                                if (0 < visit_.GetMakedSushi())
                                {
                                    script[1] = 0;
                                }
                            }
                            else if (num39 < script[1])
                            {
                                script_.RemoveElementAt(0);
                                continue;
                            }

                            break;
                        }

                        case 39:
                        {
                            // Case 39 looks for a seat. It needs a model-13 building at the queue
                            // tile and, on its first call, an hour from 11 to 68; otherwise the
                            // human exits. script[1] counts a delay and script[2] counts search
                            // calls.
                            Building building11 = apdat_.map_.mapchips_[queueYi_][queueXi_].GetBuilding();
                            if (building11 == null || building11.model_ == null || building11.model_.id_ != 13)
                            {
                                ReturnExit();
                                return true;
                            }

                            if (script[1] == 0 && (apdat_.GetSeasonHour() < 11 || 69 <= apdat_.GetSeasonHour()))
                            {
                                ReturnExit();
                                return true;
                            }

                            // script[1] climbs to 50. While seat_ is set, the check further down
                            // adds another one per call, so the count rises faster and passes 50
                            // without stopping there.
                            if (script[1] < 50)
                            {
                                script[1] += 1;
                            }
                            else if (script[1] == 50 && seat_ == null)
                            {
                                // At 50 without a seat, a search runs whenever script[2] is a
                                // multiple of 20, starting with the first. SelectSeat is tried
                                // only when apdat_.waitHumans_ is empty. Otherwise, or when
                                // SelectSeat finds nothing, the human takes the first model-14
                                // building below capacity_ among those AdjustLinkedBuildings
                                // returns.
                                if (script[2] % 20 == 0)
                                {
                                    RouteNode[][] array5 = null;
                                    if (apdat_.waitHumans_.elementCount == 0)
                                    {
                                        int[] cellLocation2 = apdat_.map_.GetCellLocation((int)x_, (int)y_);
                                        array5 = apdat_.map_.GetRouteMap(cellLocation2[0], cellLocation2[1]);
                                        seat_ = SelectSeat(array5);
                                    }

                                    if (seat_ == null)
                                    {
                                        if (array5 == null)
                                        {
                                            int[] cellLocation3 = apdat_.map_.GetCellLocation((int)x_, (int)y_);
                                            array5 = apdat_.map_.GetRouteMap(cellLocation3[0], cellLocation3[1]);
                                        }

                                        FastVector fastVector = apdat_.map_.modelTable_[14];
                                        FastVector fastVector2 = new FastVector();
                                        for (int num42 = 0; num42 < fastVector.elementCount; num42++)
                                        {
                                            Building building12 = (Building)fastVector.elementData[num42];
                                            int queueNum2 = apdat_.GetQueueNum(building12.mapchip_.xi_, building12.mapchip_.yi_, 1);
                                            if (queueNum2 < building12.model_.capacity_)
                                            {
                                                fastVector2.AddElement(building12);
                                            }
                                        }

                                        MapChip[] array6 = apdat_.AdjustLinkedBuildings(apdat_.BuildingFastVectorToArray(fastVector2), array5, false);
                                        if (array6.Length > 0)
                                        {
                                            seat_ = array6[0].GetBuilding();
                                        }
                                    }
                                }

                                // Still without a seat at search call 100, the human shows bubble
                                // 7. A popup is added once, guarded by save_.ints[44] and by
                                // GetPopupMessage(1) returning null. At call 200 it shows bubble
                                // 8, drops its commands, queues a wait of 10 and a return command,
                                // and ends the call.
                                if (seat_ == null)
                                {
                                    if (script[2] == 200)
                                    {
                                        SetFukidashi(8, 20);
                                        ClearScript();
                                        AddCommandWait(10);
                                        AddCommandReturn();
                                        return true;
                                    }

                                    if (script[2] == 100)
                                    {
                                        SetFukidashi(7, 20);
                                    }

                                    if (script[2] == 100 && apdat_.save_.ints[44] == 0 && apdat_.GetPopupMessage(1) == null)
                                    {
                                        apdat_.AddPopupMessage(0, "<co=c80000>座席が不足しています</co>", 1, 0, 44, 0, false);
                                        apdat_.save_.ints[44] = 1;
                                    }
                                }

                                script[2]++;
                            }

                            // With a seat, the counter must reach 70 before the human commits.
                            // Example: a seat found while the counter is 50 raises it to 51 in
                            // that call, and the human commits 19 calls later. The seat is checked
                            // once more: it must still be in map_.buildings_ and have a reachable
                            // neighbor node. If not, both counters reset to 0 and the command
                            // reruns at once, including the hour check.
                            if (seat_ != null && 70 <= (script[1] += 1))
                            {
                                int num43 = apdat_.map_.buildings_.IndexOf(seat_);
                                if (num43 == -1)
                                {
                                    seat_ = null;
                                }

                                if (seat_ != null)
                                {
                                    int[] cellLocation4 = apdat_.map_.GetCellLocation((int)x_, (int)y_);
                                    RouteNode[][] routeMap = apdat_.map_.GetRouteMap(cellLocation4[0], cellLocation4[1]);
                                    RouteNode nearNeighborNode2 = apdat_.GetNearNeighborNode(routeMap, seat_.mapchip_.xi_, seat_.mapchip_.yi_, 0);
                                    if (nearNeighborNode2 == null)
                                    {
                                        seat_ = null;
                                    }
                                }

                                if (seat_ == null)
                                {
                                    script[1] = 0;
                                    script[2] = 0;
                                    continue;
                                }
                                else
                                {
                                    // A model-14 seat becomes visit_, and the human joins
                                    // apdat_.waitHumans_ with seat_ cleared. Any other seat keeps
                                    // seat_, resets price_ to 0 and records this human as the
                                    // seat's human_. Both paths queue a SetQueue command to the
                                    // seat tile.
                                    if (seat_.model_.id_ == 14)
                                    {
                                        AddCommandSetQueue(0, seat_.mapchip_.xi_, seat_.mapchip_.yi_, 0, -1);
                                        visit_ = seat_;
                                        seat_ = null;
                                        apdat_.waitHumans_.AddElement(this);
                                    }
                                    else
                                    {
                                        AddCommandSetQueue(0, seat_.mapchip_.xi_, seat_.mapchip_.yi_, 0, -1);
                                        visit_ = seat_;
                                        price_ = 0;
                                        seat_.human_ = this;
                                    }

                                    script_.RemoveElementAt(0);
                                    continue;
                                }
                            }

                            break;
                        }

                        case 40:
                        {
                            // For type_ 0, case 40 is a plain wait: 84 calls, or 69 when script[2]
                            // is 1, or 45 when it is 2.
                            if (type_ == 0)
                            {
                                int num44 = 84;
                                if (script[2] == 1)
                                {
                                    num44 -= 15;
                                }
                                else if (script[2] == 2)
                                {
                                    num44 = 45;
                                }

                                if (num44 <= (script[1] += 1))
                                {
                                    script_.RemoveElementAt(0);
                                    continue;
                                }

                                break;
                            }

                            // Otherwise it runs checkout at the model-13 building on the queue
                            // tile; without that building the human leaves the queue. script[1]
                            // only advances once started, and the step numbers below depend on
                            // script[2].
                            Building building13 = apdat_.map_.mapchips_[queueYi_][queueXi_].GetBuilding();
                            if (building13 == null || building13.model_ == null || building13.model_.id_ != 13)
                            {
                                ReturnQueue(false);
                                return true;
                            }

                            if (script[1] != 0)
                            {
                                script[1]++;
                            }

                            int num45 = 8;
                            int num46 = 15;
                            int num47 = 30;
                            int num48 = 61;
                            int num49 = 74;
                            if (script[2] == 1)
                            {
                                num45 = 8;
                                num46 = 10;
                                num47 = 23;
                                num48 = 46;
                                num49 = 59;
                            }
                            else if (script[2] == 2)
                            {
                                // With script[2] == 2, num45 is -1, which script[1] never equals,
                                // so no plates are handed over. num46 keeps its value of 15.
                                num45 = -1;
                                num47 = 5;
                                num48 = 22;
                                num49 = 35;
                            }

                            // Starting needs a human at the building. If there is none, the method
                            // returns false. If that human has any commands, this one waits.
                            // Otherwise script[1] becomes 1 and that human gets
                            // AddCommandRegi(script[2]).
                            if (script[1] == 0)
                            {
                                if (building13.human_ == null)
                                {
                                    return false;
                                }

                                Human human10 = building13.human_;
                                if (human10.GetFirstScript() != null)
                                {
                                    break;
                                }

                                script[1] = 1;
                                human10.AddCommandRegi(script[2]);
                            }
                            else if (script[1] == num45)
                            {
                                // Hands plates_ to the building's human, who shows bubble 38 for
                                // num46.
                                Human human11 = building13.human_;
                                if (human11 != null && plates_.elementCount > 0)
                                {
                                    human11.plates_ = plates_;
                                    human11.SetFukidashi(38, num46);
                                }
                            }
                            else if (script[1] == num47)
                            {
                                if (plates_.elementCount > 0)
                                {
                                    data.Character character3 = GetCharacter();
                                    // num50 is satisfaction as a percent of the character's
                                    // maximum. Without apdat_.Check(2), the human shows bubble 17
                                    // and gets 10 sushi coins. Otherwise the bubble is 5 below 30
                                    // percent, 16 below 70, and 17 from 70 up.
                                    int num50 = satisfaction_ * 100 / character3.GetSatisfactionMax();
                                    if (!apdat_.Check(2))
                                    {
                                        SetFukidashi(17, 20);
                                        AddSushiCoin(10);
                                    }
                                    else
                                    {
                                        int num51 = -1;
                                        if (num50 < 30)
                                        {
                                            num51 = 5;
                                        }
                                        else if (num50 < 70)
                                        {
                                            num51 = 16;
                                        }
                                        else
                                        {
                                            num51 = 17;
                                        }

                                        // When AppData.Random(5) returns 0, the reward is
                                        // estimation: half of satisfaction capped at
                                        // satisfactionMax_. Otherwise the reward is coins, when
                                        // CheckGetSushiCoin allows, based on the percent plus 5
                                        // (at most 100). Example: 60 percent and expect_ 2 give (1
                                        // + 6) * 65 / 100 = 4 coins.
                                        int num52 = AppData.Random(5);
                                        if (num52 == 0)
                                        {
                                            SetFukidashi(num51, 20);
                                            int num53 = AppData.ClampMax(satisfaction_, character3.satisfactionMax_) / 2;
                                            if (0 < num53)
                                            {
                                                AddEstimation(num53);
                                            }
                                        }
                                        else
                                        {
                                            bool flag11 = CheckGetSushiCoin(building13);
                                            if (flag11)
                                            {
                                                SetFukidashi(num51, 20);
                                                num50 = AppData.ClampMax(num50 + 5, 100);
                                                int num54 = (1 + character3.expect_ * 3) * num50 / 100;
                                                if (0 < num54)
                                                {
                                                    AddSushiCoin(num54);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else if (script[1] == num48)
                            {
                                // At step num48, a positive price_ is paid through AddMoney; this
                                // needs the building's human, and the method returns false without
                                // one. Event 194 runs the first time. From step num49 on, the
                                // human exits.
                                if (0 < price_)
                                {
                                    if (building13.human_ == null)
                                    {
                                        return false;
                                    }

                                    AddMoney(price_, 0);
                                    if (!apdat_.CheckAlreadyEvent(194))
                                    {
                                        apdat_.ExecEvent(194);
                                    }
                                }
                            }
                            else if (script[1] >= num49)
                            {
                                ReturnExit();
                                return true;
                            }

                            break;
                        }

                        case 41:
                        {
                            // Clears visit_ and moves on.
                            visit_ = null;
                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 43:
                        {
                            // Clears seat_ and moves on.
                            seat_ = null;
                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 42:
                        {
                            // Sets the meal mode that fixes the lengths of cases 33 to 35.
                            mealMode_ = script[1];
                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 44:
                        {
                            // Waits 20 calls, counting in script[1].
                            if (20 <= (script[1] += 1))
                            {
                                script_.RemoveElementAt(0);
                                continue;
                            }

                            break;
                        }

                        case 45:
                        {
                            // Waits 20 calls, then restores power_ from the character's
                            // status_[0].
                            if (20 <= (script[1] += 1))
                            {
                                power_ = GetCharacter().status_[0];
                                script_.RemoveElementAt(0);
                                continue;
                            }

                            break;
                        }

                        case 46:
                        {
                            // Case 46 collects one sushi per call: the carried sushi first, then
                            // the first filled workshop_ slot, then sushi from the lanes.
                            // script[1] counts calls.
                            script[1]++;
                            if (sushi_ != null)
                            {
                                sushi_.Collect();
                                sushi_ = null;
                                break;
                            }

                            if (workshop_.sushi_ != null)
                            {
                                bool flag12 = false;
                                for (int num55 = 0; num55 < workshop_.sushi_.Length; num55++)
                                {
                                    if (workshop_.sushi_[num55] != null)
                                    {
                                        workshop_.sushi_[num55].Collect();
                                        workshop_.sushi_[num55] = null;
                                        flag12 = true;
                                        break;
                                    }
                                }

                                if (flag12)
                                {
                                    break;
                                }
                            }

                            Lane provideLane2 = GetProvideLane();
                            if (provideLane2 == null)
                            {
                                script_.RemoveElementAt(0);
                                continue;
                            }

                            // Two walkers start at the provide lane. lane6 goes forward with
                            // GetNextLane and takes a lane's first sushi; lane7 goes backward with
                            // GetPrevLane and takes a lane's last. Each walker stops when it comes
                            // back to the start, and the first sushi found ends the call.
                            Lane lane6 = provideLane2;
                            Lane lane7 = provideLane2;
                            while (lane6 != null || lane7 != null)
                            {
                                if (lane6 != null && 0 < lane6.sushi_.elementCount)
                                {
                                    Sushi sushi6 = (Sushi)lane6.sushi_.elementData[0];
                                    sushi6.Collect();
                                    lane6.sushi_.RemoveElementAt(0);
                                    break;
                                }

                                if (lane6 != null)
                                {
                                    lane6 = lane6.GetNextLane();
                                    if (lane6 == provideLane2)
                                    {
                                        lane6 = null;
                                    }
                                }

                                if (lane7 != null && 0 < lane7.sushi_.elementCount)
                                {
                                    Sushi sushi7 = (Sushi)lane7.sushi_.elementData[lane7.sushi_.elementCount - 1];
                                    sushi7.Collect();
                                    lane7.sushi_.RemoveElementAt(lane7.sushi_.elementCount - 1);
                                    break;
                                }

                                if (lane7 != null)
                                {
                                    lane7 = lane7.GetPrevLane();
                                    if (lane7 == provideLane2)
                                    {
                                        lane7 = null;
                                    }
                                }
                            }

                            // Both walkers are back at the start without finding sushi, so the
                            // lanes hold none and the command ends.
                            if (lane6 == null && lane7 == null)
                            {
                                script_.RemoveElementAt(0);
                                continue;
                            }

                            break;
                        }

                        case 47:
                        {
                            // Calls ShopOut(false) and moves on.
                            ShopOut(false);
                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 48:
                        {
                            // Case 48 starts on an even frame block: frame_ / 8 % 2 is 0 for
                            // frames 0 to 7, 16 to 23 and so on.
                            if (script[1] == -1)
                            {
                                if (frame_ / 8 % 2 == 0)
                                {
                                    script[1] = 0;
                                }
                            }
                            else
                            {
                                // At step 8, an effect is added at the human's cell, placed by
                                // fixed offsets from the chip's draw position and carrying
                                // script[2] and script[3]. From step 13, script[3] is added to
                                // trialStatusAdd_[script[2]], trialStatusEffect_ marks that entry,
                                // and the command ends. Both steps need trialRecipe_ to be set.
                                script[1]++;
                                if (script[1] == 8 && apdat_.trialRecipe_ != null)
                                {
                                    int[] cellLocation5 = apdat_.map_.GetCellLocation((int)x_, (int)y_);
                                    MapChip mapChip3 = apdat_.map_.mapchips_[cellLocation5[1]][cellLocation5[0]];
                                    apdat_.AddEffectTrialPoint(cellLocation5[0], cellLocation5[1], mapChip3.drawX_ + 40 - 2, mapChip3.drawY_ + 20 + 1 - 30, script[2], script[3]);
                                }

                                if (13 <= script[1] && apdat_.trialRecipe_ != null)
                                {
                                    apdat_.trialStatusAdd_[script[2]] += script[3];
                                    apdat_.trialStatusEffect_[script[2]] = 1;
                                    script_.RemoveElementAt(0);
                                    continue;
                                }
                            }

                            break;
                        }

                        case 49:
                        {
                            // Waits 20 calls, counting in script[1].
                            if ((script[1] += 1) >= 20)
                            {
                                script_.RemoveElementAt(0);
                                continue;
                            }

                            break;
                        }

                        case 50:
                        {
                            // The chip is read as [script[2]][script[1]], row before column.
                            // visit_ becomes its building only when the model id equals script[3];
                            // otherwise visit_ is cleared.
                            int num56 = apdat_.map_.mapchips_[script[2]][script[1]].GetModelId();
                            if (num56 == script[3])
                            {
                                visit_ = apdat_.map_.mapchips_[script[2]][script[1]].GetBuilding();
                            }
                            else
                            {
                                visit_ = null;
                            }

                            script_.RemoveElementAt(0);
                            continue;
                        }

                        case 51:
                        {
                            // Calls StandupSeat and moves on.
                            StandupSeat();
                            script_.RemoveElementAt(0);
                            continue;
                        }
                    }

                    // Reached when a case breaks out to wait, or for a type not listed above. The
                    // loop ends with the command left at the head, and Script returns true.
                    break;
                }
                catch (System.Exception e)
                {
                    // With Config.PRINT set, the head command is logged before the exception is
                    // thrown again. Example: {12, 30, 0} logs script=12,30,0.
                    if (Config.PRINT)
                    {
                        string text = string.Empty;
                        if (script_.elementCount > 0)
                        {
                            int[] array10 = (int[])script_.elementData[0];
                            for (int num57 = 0; num57 < array10.Length; num57++)
                            {
                                if (num57 != 0)
                                {
                                    text += ",";
                                }

                                text += array10[num57];
                            }
                        }

                        Log.Info("script=" + text, null);
                    }

                    throw e;
                }
                finally
                {
                    // Runs after every command, including on continue and on an exception.
                    insertScriptIndex_ = -1;
                }
            }

            // Reached when the queue is empty or when a case broke out of the switch.
            return true;
        }
    }
}
