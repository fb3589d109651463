/*
 * Models one placed structure on the map grid. It holds the structure's chip model, frame and
 * covered cells, along with per-instance state such as a construction countdown, two speech-bubble
 * timers, task arrays, a lane, cooking slots, a worker and a comfort score. SetModelId picks the
 * model and rebuilds the state that depends on it. Update counts buildWait_ down and calls
 * BuildEnd on the tick it reaches zero; BuildEnd completes the cells, may assign a worker and
 * queues the building for UpdateAroundInfluence and UpdateComfortable. DestructEnd detaches
 * humans, sushi, cells and map tables and finishes with Dispose. Static fields are shared by every
 * instance, and GetAroundRect, GetNodePosition, GetChairOffset and GetAroundChips each return the
 * same static array on every call; Serialize and Deserialize keep one field order, with
 * DeserializeFinal resolving the queued worker index afterwards.
 */
using System;
using java.io;
using java.util;
using bririlin.unity.ui;
using bririlin.unity.util;
using data;
using main;

namespace game
{
    /// <summary>
    /// 建物や家具の建造物クラスです。
    /// </summary>
    public class Building
    {
        /// <summary>
        /// 吹き出しの表示終了回数。
        /// </summary>
        public static int fukidashiCount_ = 0;

        /// <summary>
        /// 周辺地域判定に用いる距離。
        /// </summary>
        public const int AROUND_RANGE = 2;

        /// <summary>
        /// 吹き出しの高さ。
        /// </summary>
        public const int FUKIDASHI_HEIGHT = 30;

        /// <summary>
        /// バー 0:食事中。
        /// </summary>
        public const int BAR_ARG_FOOD = 0;

        /// <summary>
        /// バー 1:満足度。
        /// </summary>
        public const int BAR_ARG_FULL = 1;

        /// <summary>
        /// バー 2:消去進捗。
        /// </summary>
        public const int BAR_ARG_ERASE = 2;

        /// <summary>
        /// バー。
        /// </summary>
        public const int BAR_ARG_END = 3;

        /// <summary>
        /// タスク 開始日。
        /// </summary>
        public const int TASK_TIME = 0;

        /// <summary>
        /// タスク 終了日。
        /// </summary>
        public const int TASK_ENDTIME = 1;

        /// <summary>
        /// タスク 動作ノード。
        /// </summary>
        public const int TASK_NODE = 2;

        /// <summary>
        /// タスク 動作時間。
        /// </summary>
        public const int ENT_TASK_ADD = 3;

        /// <summary>
        /// 周辺地域画像計算に使用する一時配列。
        /// </summary>
        private static int[] getAroundRect_tmp = new int[4];

        /// <summary>
        /// ノード座標取得に使用する一時配列。
        /// </summary>
        private static int[] getNodePosition_tmp = new int[2];

        /// <summary>
        /// チェアーの方向計算に使用する一時配列。
        /// </summary>
        private static int[] getChairOffset_tmp = new int[2];

        /// <summary>
        /// アプリケーション。
        /// </summary>
        private static AppData apdat_;

        /// <summary>
        /// 建物モデル配列。
        /// </summary>
        private static ChipModel[] chipModels_;

        /// <summary>
        /// 建物モデル。
        /// </summary>
        public ChipModel model_;

        /// <summary>
        /// フレーム。
        /// </summary>
        public int frame_;

        /// <summary>
        /// 建設までの待ち時間。
        /// </summary>
        public int buildWait_;

        /// <summary>
        /// 建設だけでかかった時間。
        /// </summary>
        public int buildMaxWait_;

        /// <summary>
        /// マップチップ。重複する可能性あり。
        /// </summary>
        public MapChip mapchip_;

        /// <summary>
        /// マップチップ配列。
        /// </summary>
        public MapChip[][] mapchips_;

        /// <summary>
        /// 店員。
        /// </summary>
        public Human human_;

        /// <summary>
        /// 計算内部で使用する汎用変数。
        /// </summary>
        public bool tmp_;

        /// <summary>
        /// 計算内部で使用する汎用変数 2。
        /// </summary>
        public bool tmp2_;

        /// <summary>
        /// 周辺部への影響を無効にするかどうか。
        /// </summary>
        public bool invalidAroundInfluence_;

        /// <summary>
        /// 調理を考慮した客とのマンハッタン距離。
        /// </summary>
        public int cookDist_;

        /// <summary>
        /// キッチンの快適さボーナス。
        /// </summary>
        public int kitchenComfortable_;

        /// <summary>
        /// チェアーのレベル。
        /// </summary>
        public int chairLevel_;

        /// <summary>
        /// 模様にかかわるパターン。
        /// </summary>
        public int pattern_;

        /// <summary>
        /// 吹き出しの表示時間。
        /// </summary>
        public int fukidashiTime_;

        /// <summary>
        /// 吹き出しのアニメ時間。
        /// </summary>
        public int fukidashiTimeMax_;

        /// <summary>
        /// 吹き出しの種類。
        /// </summary>
        public int fukidashiNo_;

        /// <summary>
        /// 吹き出しの表示時間。
        /// </summary>
        public int drawFukidashiTime_;

        /// <summary>
        /// 吹き出しのアニメ時間。
        /// </summary>
        public int drawFukidashiTimeMax_;

        /// <summary>
        /// 吹き出しの種類。
        /// </summary>
        public int drawFukidashiNo_;

        /// <summary>
        /// ノード個別情報。
        /// </summary>
        public int[][] nodeArgs_;

        /// <summary>
        /// タスク配列。
        /// </summary>
        public FastVector task_;

        /// <summary>
        /// 回転寿司レーン。
        /// </summary>
        public Lane lane_;

        /// <summary>
        /// 調理器具での調理に使用される寿司配列。
        /// </summary>
        public Sushi[] sushi_;

        /// <summary>
        /// キャラクター種別ごとの建物の親近感。
        /// </summary>
        public int[] affinities_;

        /// <summary>
        /// 快適さ。
        /// </summary>
        public int comfortable_;

        /// <summary>
        /// 水槽内の魚。
        /// </summary>
        public int[][] waterTankFish_;

        /// <summary>
        /// CheckCounter 用のキャッシュです。
        /// </summary>
        private int[] counterInfo_;

        /// <summary>
        /// getAroundChips で使用される一時配列。
        /// </summary>
        private static int[] getAroundChips_tmp;

        /// <summary>
        /// getAroundChips で使用される一時配列。
        /// </summary>
        private static bool[][] getAroundChips_check;

        /// <summary>
        /// 客訪問キャッシュ。
        /// </summary>
        public FastVector cacheVisitor_;

        /// <summary>
        /// 好感度に伴う設備によるボーナス倍率。
        /// </summary>
        private static readonly int[] AFFINITY_FACILITY_RATIO = new int[] { 0, 80, 100, 110, 120, 130, 140 };

        /// <summary>
        /// 好感度に伴う獲得親密度ボーナス発生倍率。
        /// </summary>
        private static readonly int[] AFFINITY_BONUS_RATIO = new int[] { 0, 50, 100, 125, 150, 175, 200 };

        /// <summary>
        /// 好感度に伴う獲得親密度効果増幅倍率。
        /// </summary>
        private static readonly int[] AFFINITY_TOWARD_RATIO = new int[] { 0, 25, 100, 200, 400, 800, 1600 };

        /// <summary>
        /// デフォルトコンストラクタ。
        /// </summary>
        public Building()
            : this(0, 0)
        {
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="xi">X 座標。</param>
        /// <param name="yi">Y 座標。</param>
        public Building(int xi, int yi)
        {
            // Both constructors end here. The parameterless one passes (0, 0), so it still binds
            // to map cell (0, 0) whenever a map exists; only a -1 coordinate leaves the instance
            // without cells.
            this.Init(xi, yi);
        }

        /// <summary>
        /// 初期化処理を実行します。
        /// </summary>
        /// <param name="xi">X 座標。</param>
        /// <param name="yi">Y 座標。</param>
        private void Init(int xi, int yi)
        {
            // apdat_ and chipModels_ are static, so the first Building constructed, or the first
            // call to the static GetAroundRect, fills them, and every later instance shares the
            // same application data.
            if (apdat_ == null)
            {
                apdat_ = AppData.GetInstance();
                chipModels_ = apdat_.chipModels_;
            }

            // Without a map, or with a -1 coordinate, mapchip_, mapchips_ and nodeArgs_ stay null.
            // Methods that read mapchip_, such as BuildEnd, GetAroundRect or GetCounterInfo, need
            // those fields set first, which Deserialize does by rebuilding the cell grid.
            if (apdat_.map_ == null || xi == -1 || yi == -1)
            {
                return;
            }

            // mapchips_ is indexed [row][column] like the map's own grid. Here it is a 1x1 grid
            // holding only the anchor cell; Deserialize later replaces it with the full footprint,
            // and nodeArgs_ stays empty until BuildEnd sizes it to the model's node count.
            this.mapchip_ = apdat_.map_.mapchips_[yi][xi];
            this.mapchips_ = new MapChip[][] { new MapChip[] { this.mapchip_ } };
            this.nodeArgs_ = new int[0][];
        }

        /// <summary>
        /// 更新処理を実行します。
        /// </summary>
        /// <param name="humans">客配列。</param>
        /// <param name="humanMax">客配列の利用件数。</param>
        /// <returns>建設完了かどうか。</returns>
        public bool Update(Human[] humans, int humanMax)
        {
            // Update returns true only on the single tick where the construction countdown reaches
            // zero; every other call returns false.
            bool buildEnd = false;

            // Each call consumes one tick. With buildWait_ at 3, the third Update call drops it to
            // 0, runs BuildEnd and shows bubble 3 as a drawn bubble for 20 ticks. The building
            // list is refreshed on every counting tick, including the final one.
            if (this.buildWait_ > 0)
            {
                this.buildWait_--;

                if (this.buildWait_ == 0)
                {
                    this.BuildEnd();
                    buildEnd = true;

                    SetFukidashi(3, 20, true);

                    // Event 195 is considered only when CheckAlreadyEvent reports it has not run,
                    // and then only for a model carrying flag 512; the model's name is passed to
                    // the event.
                    if (!apdat_.CheckAlreadyEvent(195))
                    {
                        if (model_.Check(512))
                        {
                            apdat_.ExecEvent(195, model_.name_, null);
                        }
                    }
                }

                apdat_.map_.UpdateBuildingList(this);
            }

            // Only the logic bubble (fukidashiNo_) is timed here; Update does not advance the
            // drawn bubble's counters. The post-increment compares the old value, so with
            // fukidashiTimeMax_ 20 and a fresh time of 0 the bubble clears on the 21st call. The
            // static fukidashiCount_ counts expirations across all buildings, and the building
            // list is refreshed so the change is picked up.
            if (fukidashiNo_ != -1)
            {
                if (fukidashiTime_++ >= fukidashiTimeMax_)
                {
                    fukidashiNo_ = -1;
                    fukidashiCount_++;
                    
                    apdat_.map_.UpdateBuildingList(this);
                }
            }

            // ドアの挨拶タスクを進める
            if (task_ != null && task_.elementCount > 0)
            {
                // Walking backwards lets RemoveElementAt(i) drop a task without shifting entries
                // not yet visited. For model id 18, element 0 is a counter and element 3 its step:
                // the counter moves by the step, clamped to 0..40, the step flips to -1 at 40, and
                // the task is removed when the counter returns to 0. A task {0, -1, -1, 1}
                // therefore rises for 40 ticks, falls for 40 and is removed on the 80th. Tasks on
                // other models are left unchanged.
                for (int i = task_.elementCount - 1; i >= 0; i--)
                {
                    int[] task = (int[]) task_.elementData[i];
                    if (model_.id_ == 18)
                    {
                        task[0] = AppData.Clamp(task[0] + task[3], 0, 40);
                        if (task[0] >= 40)
                        {
                            task[3] = -1;
                        }
                        if (task[0] <= 0)
                        {
                            task_.RemoveElementAt(i);
                        }
                    }
                }
            }

            // ドアを訪れる人には挨拶する
            // ドア個別部分
            if (model_.id_ == 18)
            {
                // The proximity test runs only when save_.ints[26] is 1 or 2; otherwise greet
                // stays false and no task is added or changed.
                bool greet = false;

                if (apdat_.save_.ints[26] == 1 || apdat_.save_.ints[26] == 2)
                {
                    // x and y are the anchor cell's isometric screen point: the column minus row
                    // times Map.STEP_X plus 60, and the row plus column times 15 plus 15.
                    // Distances are compared squared in long arithmetic, so humans within 80
                    // pixels (80 squared is 6400) pass without a square root. The loop stops at
                    // the first human that qualifies.
                    long x = mapchip_.xi_ * Map.STEP_X - mapchip_.yi_ * Map.STEP_X + 60;
                    long y = mapchip_.yi_ * 15 + mapchip_.xi_ * 15 + 15;

                    for (int i = 0; i < humanMax && !greet; i++)
                    {
                        Human human = humans[i];
                        long hx = x - (long)human.x_;
                        long hy = y - (long)human.y_;
                        long distance = hx * hx + hy * hy;
                        if (6400L < distance)
                        {
                            continue;
                        }

                        // A nearby human must also stand on one of four cells next to the anchor,
                        // chosen by frame. With frame 0 the column may be xi or xi+1 and the row
                        // yi or yi-1; with any other frame the row may be yi or yi+1 and the
                        // column xi or xi-1. For an anchor at (10, 4) in frame 0, a human on cell
                        // (11, 3) qualifies and one on (9, 4) does not.
                        int[] location = apdat_.map_.GetCellLocation((int) human.x_, (int) human.y_);
                        if (frame_ == 0)
                        {
                            if (mapchip_.xi_ == location[0] || mapchip_.xi_ + 1 == location[0])
                            {
                                if (mapchip_.yi_ == location[1] || mapchip_.yi_ - 1 == location[1])
                                {
                                    greet = true;
                                }
                            }
                        }
                        else
                        {
                            if (mapchip_.yi_ == location[1] || mapchip_.yi_ + 1 == location[1])
                            {
                                if (mapchip_.xi_ == location[0] || mapchip_.xi_ - 1 == location[0])
                                {
                                    greet = true;
                                }
                            }
                        }
                    }

                    if (greet)
                    {
                        // Greeting reuses the first task when one exists. It creates a new one
                        // only when the list is empty, through AddTask so the building list is
                        // refreshed. If the counter is below 5 the step is forced to +1, so a
                        // nearly finished counter rises again, while a counter at 5 or more keeps
                        // whatever direction it has.
                        int[] task = null;
                        if (this.task_ != null && this.task_.elementCount > 0)
                        {
                            task = (int[])this.task_.elementData[0];
                        }

                        if (task == null)
                        {
                            task = this.AddTask(new int[] { 0, -1, -1, 1 });
                        }

                        if (task[0] < 5)
                        {
                            task[3] = 1;
                        }
                    }
                }
            }
            else if (model_.id_ == 21 && this.frame_ != 0)
            {
                // Model id 21 with a nonzero frame alternates between frames 1 and 2 every eight
                // game loops: loopCounter_ 0..7 gives 1, 8..15 gives 2, and 16..23 gives 1 again.
                // SetFrame is called only on an actual switch, so the offscreen reset it may
                // trigger happens at most once per switch.
                int frame = 1 + apdat_.frmGame_.loopCounter_ / 8 % 2;
                if (this.frame_ != frame)
                {
                    this.SetFrame(frame);
                }
            }

            return buildEnd;
        }

        /// <summary>
        /// 建物モデル ID を設定します。
        /// </summary>
        /// <param name="id">ID</param>
        public void SetModelId(int id)
        {
            // Keeps the current frame, so only the model changes; if the model is also unchanged
            // the call does nothing.
            this.SetModelId(id, this.frame_);
        }

        /// <summary>
        /// 建物モデル ID を設定します。
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="frame">フレーム。</param>
        public void SetModelId(int id, int frame)
        {
            ChipModel model;
            // An id of -1 selects no model. When both the model and the frame equal the current
            // ones, the method returns before touching any cached state, so bubbles, lane and
            // counter cache survive a repeated call.
            if (id == -1)
            {
                model = null;
            }
            else
            {
                model = apdat_.chipModels_[id];
            }

            if (model == model_ && frame == frame_)
            {
                return;
            }

            // A real change discards state derived from the previous model or frame: both bubbles
            // are cleared, the lane is dropped, counterInfo_ is reset so GetCounterInfo
            // recomputes, and affinities_ is rebuilt below. sushi_ is reassigned only for type 4
            // models.
            model_ = model;
            this.frame_ = frame;
            this.fukidashiNo_ = -1;
            this.drawFukidashiNo_ = -1;
            this.lane_ = null;
            this.counterInfo_ = null;
            this.affinities_ = null;

            // Usable models get eight affinity slots preset to 2. UpdateComfortable later
            // overwrites each slot from model.affinities_, so these defaults hold only until the
            // first comfort recalculation.
            if (CheckUse())
            {
                this.affinities_ = new int[8];
                for (int i = 0; i < this.affinities_.Length; i++)
                {
                    this.affinities_[i] = 2;
                }
            }

            // Type 3 models get a Lane built for this building and the current frame. Type 4
            // models get an empty sushi_ slot array whose length is model.data_[0]. Deserialize
            // replaces both with the stored contents right after calling this method.
            if (model_.type_ == 3)
            {
                this.lane_ = new Lane(this, this.frame_);
            }

            if (model_.type_ == 4)
            {
                this.sushi_ = new Sushi[model_.data_[0]];
            }

            model = apdat_.ConvertRotateModel(model);
            // The building is re-registered with the map's lists. The offscreen image is rebuilt
            // only when the map is not loading and update_ is set, so loading a map does not
            // redraw once per building.
            apdat_.map_.UpdateBuildingList(this);
            if (!apdat_.map_.loading_ && apdat_.map_.update_)
            {
                apdat_.frmGame_.ResetOffscreen();
            }
        }

        /// <summary>
        /// フレーム番号を設定します。
        /// </summary>
        /// <param name="frame"></param>
        public void SetFrame(int frame)
        {
            // frame_ is always stored, but the offscreen image is rebuilt only when the frame
            // actually changes and the model carries flag 2.
            if (this.frame_ != frame)
            {
                if (this.Check(2))
                {
                    apdat_.frmGame_.ResetOffscreen();
                }
            }
            this.frame_ = frame;
        }

        /// <summary>
        /// 建物生成完了処理。
        /// </summary>
        public void BuildEnd()
        {
            this.BuildEnd(false);
        }

        /// <summary>
        /// 建物生成完了処理。
        /// </summary>
        public void BuildEnd(bool skip)
        {
            // buildWait_ is zeroed before anything else, so calling BuildEnd directly, and not
            // only from Update, finishes construction at once. With no model the method stops
            // after that single assignment.
            MapChip[][] mapchips = apdat_.map_.mapchips_;
            ChipModel model = this.model_;
            this.buildWait_ = 0;
            if (model == null)
            {
                return;
            }

            // ChangeTree runs first because it can change frame_, and the footprint size, node
            // list and counter test further down all depend on the frame.
            this.ChangeTree();
            // Model id 13 and every type 4 model take a worker. Each roles row is {model id, fixed
            // character id or -1, work type}; the row for id 13 always uses character 2 with work
            // type 1, while the rows for ids 58 and 17 pick a staff member. index is found by
            // matching the model id against the first column.
            if (model.id_ == 13 || model.type_ == 4)
            {
                int[][] roles = new int[3][] { new int[] { 58, -1, 0 }, new int[] { 17, -1, 0 }, new int[] { 13, 2, 1 } };
                int index = -1;
                for (int i = 0; i < roles.Length; i++)
                {
                    if (roles[i][0] == model.id_)
                    {
                        index = i;
                        break;
                    }
                }
                int candidate = roles[index][1];
                if (candidate == -1)
                {
                    // The staff member with the largest status_[1] + status_[3] is chosen. Anyone
                    // whose Human is in trial mode, already has a workshop or is not in state 1 is
                    // skipped; staff with no Human yet are eligible. The comparison is strict, so
                    // ties keep the earlier entry, and characters_[6] is kept when no sum exceeds
                    // 0. With sums 12 and 15 the second wins; with 15 and 15 the first does.
                    Character charaCandidate = apdat_.characters_[6];
                    int status = 0;

                    for (int i = 0; i < apdat_.staves_.elementCount; i++)
                    {
                        Character chara = (Character) apdat_.staves_.elementData[i];
                        Human h = apdat_.SearchHuman(chara.id_);
                        if (h != null && (h.CheckTrialMode() || h.workshop_ != null || h.state_ != 1))
                        {
                            continue;
                        }

                        int state = chara.status_[1] + chara.status_[3];
                        if (status < state)
                        {
                            status = state;
                            charaCandidate = chara;
                        }
                    }

                    if (charaCandidate != null)
                    {
                        candidate = charaCandidate.id_;
                    }
                }
                // Any previous worker reference is dropped. The new Human starts at the first node
                // of type 1 and is tied to this building as both workshop and visit target. It
                // takes the model's height and the row's work type, and enters state 2.
                this.human_ = null;
                if (candidate != -1)
                {
                    Human h = apdat_.CreateHuman(0, candidate);
                    int[] node = this.GetNode(1, 0);
                    h.workshop_ = this;
                    h.visit_ = this;
                    h.SetVisitNode(node[0]);
                    h.h_ = model.height_;
                    h.workType_ = roles[index][2];
                    h.ChangeState(2);
                    this.human_ = h;

                    // When save_.ints[26] is 3 or 2 the worker also gets flag bit 2 and is
                    // switched to state 1, replacing the state 2 set just before.
                    if (apdat_.save_.ints[26] == 3 || apdat_.save_.ints[26] == 2)
                    {
                        h.flag_ |= 2;
                        h.ChangeState(1);
                    }
                }

                if (model.id_ == 58)
                {
                    apdat_.save_.ints[36] = 80;
                }
            }

            // Model id 48 gets a fresh random fish layout. The layout is not serialized, and
            // Deserialize regenerates it the same way.
            if (model.id_ == 48)
            {
                this.ResetWaterTank();
            }

            // mapchip_ is the footprint corner with the largest column and row, and the footprint
            // extends toward smaller indices as cell (xi - j, yi - i). A 2-wide, 3-high model
            // anchored at (10, 5) covers columns 9..10 and rows 3..5. Empty cells are created
            // through Map.Build with model 0, and existing cells finish through their own BuildEnd
            // with the same skip flag.
            int width = model.GetWidthNum(this.frame_);
            int height = model.GetHeightNum(this.frame_);

            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    int xi = mapchip_.xi_ - j;
                    int yi = mapchip_.yi_ - i;
                    if (mapchips[yi][xi] == null)
                    {
                        apdat_.map_.Build(0, xi, yi, true);
                    }
                    else
                    {
                        mapchips[yi][xi].BuildEnd(skip);
                    }
                }
            }

            // nodeArgs_ gets one empty int array per node of the current frame; Serialize writes
            // these lengths for flag 256 models.
            this.nodeArgs_ = JTool.MakeArray<int[][]>(new int[] { this.GetNodeList().Length, 0 });

            // CheckSeat reads or fills the counterInfo_ cache now that the footprint exists. A
            // building that counts as a seat shows bubble 34 as a drawn bubble for 20 ticks.
            if (this.CheckSeat())
            {
                this.SetFukidashi(34, 20, true);
            }

            // Model id 70 gets pattern_ 1 when AppData.Random(8) returns 0, and model id 73 takes
            // AppData.Random(3) directly. Serialize stores pattern_ only for these two ids.
            if (model_.id_ == 70 && AppData.Random(8) == 0)
            {
                pattern_ = 1;
            }

            if (model_.id_ == 73)
            {
                pattern_ = AppData.Random(3);
            }

            // Outside of loading the building is queued in invalidBuildings_ for a later
            // UpdateAroundInfluence. invalidAroundInfluence_ marks it as queued, so repeated
            // completions or frame changes add it only once until UpdateAroundInfluence clears the
            // flag and removes the entry.
            if (!apdat_.map_.loading_)
            {
                if (!invalidAroundInfluence_)
                {
                    apdat_.map_.invalidBuildings_.AddElement(this);
                }
                invalidAroundInfluence_ = true;
            }

            if (!apdat_.map_.loading_ && apdat_.map_.update_)
            {
                apdat_.map_.ChangeMapChip();
            }
            apdat_.map_.UpdateBuildingList(this);

            // 初・一番弟子
            if (model_.id_ == 27 && !apdat_.CheckAlreadyEvent(205))
            {
                // The first completion of model id 27, before event 205 has run, gives the player
                // a first staff member if there is none. A random character with flag 2 is added
                // to staves_, marked in sysSave_.bins[1], stored in save_.ints[9] and announced
                // through event 204. Event 205 runs whether or not a character was added.
                if (apdat_.staves_.elementCount == 0)
                {
                    FastVector candidates = new FastVector();
                    for (int i = 0; i < apdat_.characters_.Length; i++)
                    {
                        if (apdat_.characters_[i].Check(2))
                        {
                            candidates.AddElement(apdat_.characters_[i]);
                        }
                    }

                    int index = AppData.Random(candidates.elementCount);
                    Character candidate = (Character) candidates.elementData[index];
                    apdat_.staves_.AddElement(candidate);
                    apdat_.sysSave_.bins[1][candidate.id_] = 1;

                    apdat_.save_.ints[9] = candidate.id_;
                    apdat_.ExecEvent(204, candidate.name_);
                }

                apdat_.ExecEvent(205);
            }

            // Lane chains and seat cook distances depend on type 3 and type 4 buildings, and the
            // entry point on model id 18, so only those cases trigger a refresh; none of them is
            // refreshed while the map is loading.
            if (!apdat_.map_.loading_)
            {
                if (model.type_ == 3)
                {
                    apdat_.map_.UpdateLaneChains();
                    apdat_.map_.UpdateSeatCookDistance();
                }
                else if (model.type_ == 4)
                {
                    apdat_.map_.UpdateSeatCookDistance();
                }
                else if (model.id_ == 18)
                {
                    apdat_.map_.UpdateEntryPoint();
                }
            }
        }

        /// <summary>
        /// 建物削除処理を実行します。
        /// </summary>
        public void DestructEnd()
        {
            // model is captured before the cleanup because Dispose at the end clears model_, and
            // the type and id checks further down still need it.
            ChipModel model = this.model_;

            // 建物の関係を整理します。
            for (int i = 0; i < apdat_.allHumans_.elementCount; i++)
            {
                // Only humans whose type is not 0 are released here. A human visiting this
                // building is sent out unless the building has flag 512, and a human seated here
                // is sent out unless the human has flag 32; either condition is enough for
                // ReturnExit.
                Human human = (Human) apdat_.allHumans_.elementData[i];
                if (human.type_ != 0)
                {
                    bool exit = false;
                    if (human.visit_ == this)
                    {
                        human.visit_ = null;
                        if (! this.Check(512))
                        {
                            exit = true;
                        }
                    }

                    if (human.seat_ == this)
                    {
                        human.seat_ = null;
                        if (! human.Check(32))
                        {
                            exit = true;
                        }
                    }

                    if (exit)
                    {
                        human.ReturnExit();
                    }
                }
            }

            // The worker is handled separately. If it is at this building, a trial-mode worker has
            // its script and queue cleared, returns any held sushi and drops to state 1, while any
            // other worker is removed through RemoveHuman. Its workshop and visit links to this
            // building are then cleared and human_ is dropped.
            if (this.human_ != null)
            {
                if (this.human_.visit_ == this)
                {
                    if (this.human_.CheckTrialMode())
                    {
                        this.human_.ClearScript();
                        this.human_.ClearQueue();
                        if (this.human_.sushi_ != null)
                        {
                            this.human_.sushi_.Back();
                        }
                        this.human_.sushi_ = null;
                        this.human_.ChangeState(1);
                    }
                    else
                    {
                        apdat_.RemoveHuman(this.human_);
                    }
                }

                if (this.human_.workshop_ == this)
                {
                    this.human_.workshop_ = null;
                }

                if (this.human_.visit_ == this)
                {
                    this.human_.visit_ = null;
                }
                this.human_ = null;
            }

            if (model.id_ == 62)
            {
                // Removing model id 62 lowers the storage limit by model.data_[0] and trims
                // freeze_ from the end until it fits. With GetFreezeMax returning 30, data_[0] of
                // 10 and 25 stored entries, the limit is 20 and the last 5 entries are removed.
                int freezeMax = apdat_.GetFreezeMax() - model.data_[0];
                while (freezeMax < apdat_.freeze_.elementCount)
                {
                    apdat_.freeze_.RemoveElementAt(apdat_.freeze_.elementCount - 1);
                }
            }

            // Sushi held in cooking slots or riding the lane are marked lost, and the lane list is
            // emptied so no reference survives in it.
            if (this.sushi_ != null)
            {
                for (int i = 0; i < this.sushi_.Length; i++)
                {
                    if (this.sushi_[i] != null)
                    {
                        this.sushi_[i].Lost();
                    }
                }
            }

            if (this.lane_ != null)
            {
                for (int i = 0; i < this.lane_.sushi_.elementCount; i++)
                {
                    Sushi sushi = (Sushi) this.lane_.sushi_.elementData[i];
                    sushi.Lost();
                }
                this.lane_.sushi_.RemoveAllElements();
            }

            // Cleanup takes two passes so that every cell gets its own DestructEnd before any
            // entry of mapchips_ is set to null.
            for (int i = 0; i < this.mapchips_.Length; i++)
            {
                for (int j = 0; j < this.mapchips_[i].Length; j++)
                {
                    this.mapchips_[i][j].DestructEnd();
                }
            }

            for (int i = 0; i < this.mapchips_.Length; i++)
            {
                for (int j = 0; j < this.mapchips_[i].Length; j++)
                {
                    this.mapchips_[i][j] = null;
                }
            }

            this.mapchips_ = null;
            this.mapchip_ = null;

            // The map tables are keyed by this.model_, which is still set because Dispose has not
            // run yet. modelTable_ and modelTypeTable_ are updated only outside loading, and
            // models with type -1 have no type table entry.
            apdat_.map_.buildings_.RemoveElement(this);
            apdat_.map_.updateBuildings_.RemoveElement(this);
            if (!apdat_.map_.loading_)
            {
                apdat_.map_.modelTable_[this.model_.id_].RemoveElement(this);
                if (this.model_.type_ != -1)
                {
                    apdat_.map_.modelTypeTable_[this.model_.type_].RemoveElement(this);
                }
                apdat_.map_.ClearCache();
            }

            if (!apdat_.map_.loading_ && apdat_.map_.update_)
            {
                apdat_.map_.ChangeMapChip();
            }

            if (!apdat_.map_.loading_)
            {
                if (model.type_ == 3)
                {
                    apdat_.map_.UpdateLaneChains();
                    apdat_.map_.UpdateSeatCookDistance();
                }
                else if (model.type_ == 4)
                {
                    apdat_.map_.UpdateSeatCookDistance();
                }
                else if (model.id_ == 18)
                {
                    apdat_.map_.UpdateEntryPoint();
                }
            }

            // Dispose comes last because the steps above still read model_, human_, mapchips_ and
            // lane_.
            this.Dispose();
        }

        /// <summary>
        /// 維持費を取得します。
        /// </summary>
        /// <returns>維持費。</returns>
        public int GetUpkeep()
        {
            return this.model_.upkeep_;
        }

        /// <summary>
        /// 撤去費を取得します。
        /// </summary>
        /// <returns>撤去費。</returns>
        public int GetDestructCost()
        {
            return this.model_.removal_;
        }

        /// <summary>
        /// フラグを評価します。
        /// </summary>
        /// <param name="flag">チェックするフラグ。</param>
        /// <returns>フラグが存在している場合 true。</returns>
        public bool Check(int flag)
        {
            // Tests bit flags on the model, so a mask with several bits returns true if any one of
            // them is set. With flag_ 0x202, Check(2) and Check(0x202) are true and Check(4) is
            // false.
            return (this.model_.flag_ & flag) != 0;
        }

        /// <summary>
        /// 建物情報をストリームにシリアライズします。
        /// </summary>
        /// <param name="os">出力ストリーム。</param>
        public void Serialize(OutputStream os)
        {
            // Deserialize reads this layout in the same order: short model id (-1 without a
            // model), then byte frame. Shorts follow for buildWait_, buildMaxWait_, and the column
            // and row of mapchips_[0][0] (the footprint corner with the smallest indices). The
            // last fixed field is the short index of human_ in allHumans_, and an index of -1 is
            // read back as no worker.
            short modelId = -1;
            if (model_ != null)
            {
                modelId = (short) model_.id_;
            }
            StreamUtil.WriteShort(os, modelId);
            StreamUtil.WriteByte(os, (sbyte) this.frame_);
            StreamUtil.WriteShort(os, (short) this.buildWait_);
            StreamUtil.WriteShort(os, (short) this.buildMaxWait_);
            StreamUtil.WriteShort(os, (short) this.mapchips_[0][0].xi_);
            StreamUtil.WriteShort(os, (short) this.mapchips_[0][0].yi_);
            StreamUtil.WriteShort(os, (short) apdat_.allHumans_.IndexOf(this.human_));

            // Node arguments are written only for flag 256 models: a byte count of entries, then
            // for each entry a byte length and that many shorts.
            if (this.model_.Check(256))
            {
                StreamUtil.WriteByte(os, (sbyte) this.nodeArgs_.Length);
                for (int i = 0; i < this.nodeArgs_.Length; i++)
                {
                    StreamUtil.WriteByte(os, (sbyte) this.nodeArgs_[i].Length);
                    for (int j = 0; j < this.nodeArgs_[i].Length; j++)
                    {
                        StreamUtil.WriteShort(os, (short) this.nodeArgs_[i][j]);
                    }
                }
            }

            // Tasks are written as an int count followed, for each task, by an int length and its
            // ints. A null list writes a count of 0, which Deserialize turns back into a null
            // list.
            if (task_ == null)
            {
                StreamUtil.WriteInt(os, 0);
            }
            else
            {
                StreamUtil.WriteInt(os, this.task_.elementCount);

                for (int i = 0; i < this.task_.elementCount; i++)
                {
                    int[] task = (int[]) this.task_.elementData[i];
                    StreamUtil.WriteInt(os, task.Length);
                    for (int j = 0; j < task.Length; j++)
                    {
                        StreamUtil.WriteInt(os, task[j]);
                    }
                }
            }

            // Type 3 appends the lane's own data and then chairLevel_. Type 4 appends the slot
            // count, one presence boolean per slot followed by that sushi's data when present, and
            // then kitchenComfortable_.
            if (this.model_ != null && this.model_.type_ == 3)
            {
                this.lane_.Serialize(os);

                StreamUtil.WriteShort(os, (short)chairLevel_);
            }

            if (this.model_ != null && this.model_.type_ == 4)
            {
                StreamUtil.WriteShort(os, (short) (this.sushi_ != null ? this.sushi_.Length : 0));

                if (this.sushi_ != null)
                {
                    for (int i = 0; i < this.sushi_.Length; i++)
                    {
                        StreamUtil.WriteBoolean(os, this.sushi_[i] != null);

                        if (this.sushi_[i] != null)
                        {
                            this.sushi_[i].Serialize(os);
                        }
                    }
                }
                StreamUtil.WriteShort(os, (short)kitchenComfortable_);
            }

            // pattern_ is the final value, written for model ids 70 and 73 only, matching the last
            // read in Deserialize.
            if (model_.id_ == 70 || model_.id_ == 73)
            {
                StreamUtil.WriteByte(os, (sbyte)pattern_);
            }
        }

        /// <summary>
        /// ストリームから店員情報をデシリアライズします。
        /// </summary>
        /// <param name="stream">入力ストリーム。</param>
        /// <param name="buf">参照キューバッファ。</param>
        public void Deserialize(InputStream stream, FastVector buf)
        {
            // frame_ is read before SetModelId so the Lane and sushi_ slots it creates match the
            // stored frame; both are replaced further down by the stored contents.
            int modelId = StreamUtil.ReadShort(stream);
            this.frame_ = StreamUtil.ReadByte(stream);
            this.SetModelId(modelId, frame_);
            this.buildWait_ = StreamUtil.ReadShort(stream);
            this.buildMaxWait_ = StreamUtil.ReadShort(stream);

            // The stored origin is the footprint corner with the smallest indices, so the grid is
            // filled forward from it and each cell is pointed back at this building. mapchip_
            // becomes the last row's last cell. With origin (9, 3) and a 2-wide, 3-high model,
            // mapchip_ is cell (10, 5), the same anchor BuildEnd walks back from.
            int startXI = StreamUtil.ReadShort(stream);
            int startYI = StreamUtil.ReadShort(stream);
            int width = this.model_.GetWidthNum(this.frame_);
            int height = this.model_.GetHeightNum(this.frame_);
            this.mapchips_ = JTool.MakeArray<MapChip[][]>(new int[] { height, width });
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    this.mapchips_[i][j] = apdat_.map_.mapchips_[startYI + i][startXI + j];
                    mapchips_[i][j].building_ = this;
                }
            }
            this.mapchip_ = this.mapchips_[mapchips_.Length - 1][mapchips_[0].Length - 1];

            // The worker cannot be resolved yet, so an array holding the index, or an empty array
            // for -1, is queued in buf. DeserializeFinal takes the front entry, so it has to be
            // called on the buildings in the same order Deserialize was.
            int humanIndex = StreamUtil.ReadShort(stream);
            if (humanIndex == -1)
            {
                buf.AddElement(new int[0]);
            }
            else
            {
                buf.AddElement(new int[] { humanIndex });
            }

            if (this.model_.Check(256))
            {
                this.nodeArgs_ = new int[StreamUtil.ReadByte(stream)][];
                for (int i = 0; i < this.nodeArgs_.Length; i++)
                {
                    int count = StreamUtil.ReadByte(stream);
                    this.nodeArgs_[i] = new int[count];
                    for (int j = 0; j < count; j++)
                    {
                        this.nodeArgs_[i][j] = StreamUtil.ReadShort(stream);
                    }
                }
            }

            // task_ is reset first so a stored count of 0 leaves it null, as it was when written.
            this.task_ = null;
            int taskCount = StreamUtil.ReadInt(stream);
            if (taskCount > 0)
            {
                this.task_ = new FastVector();
                for (int i = 0; i < taskCount; i++)
                {
                    int taskParamCount = StreamUtil.ReadInt(stream);
                    int[] task = new int[taskParamCount];
                    for (int j = 0; j < task.Length; j++)
                    {
                        task[j] = StreamUtil.ReadInt(stream);
                    }
                    this.task_.AddElement(task);
                }
            }

            if (this.model_ != null && this.model_.type_ == 3)
            {
                this.lane_ = new Lane(this);
                this.lane_.Deserialize(stream);
                this.chairLevel_ = StreamUtil.ReadShort(stream);
            }

            if (this.model_ != null && this.model_.type_ == 4)
            {
                int sushiCount = StreamUtil.ReadShort(stream);
                this.sushi_ = new Sushi[sushiCount];

                for (int i = 0; i < this.sushi_.Length; i++)
                {
                    if (!StreamUtil.ReadBoolean(stream))
                    {
                        continue;
                    }

                    this.sushi_[i] = new Sushi();
                    this.sushi_[i].Deserialize(stream);
                }
                this.kitchenComfortable_ = StreamUtil.ReadShort(stream);
            }

            // Ground data on every covered cell is refreshed after all of the cells point at this
            // building.
            for (int i = 0; i < mapchips_.Length; i++)
            {
                for (int j = 0; j < mapchips_[i].Length; j++)
                {
                    this.mapchips_[i][j].UpdateGround();
                }
            }

            if (modelId == 48)
            {
                this.ResetWaterTank();
            }

            if (model_.id_ == 70 || model_.id_ == 73)
            {
                pattern_ = StreamUtil.ReadByte(stream);
            }
        }

        /// <summary>
        /// ストリームから店員情報の最終参照解決をデシリアライズします。
        /// </summary>
        /// <param name="buf">参照キューバッファ。</param>
        public void DeserializeFinal(FastVector buf)
        {
            // Deserialize queues at most one index here, and an empty array leaves human_ null. An
            // index other than -1 is looked up in allHumans_, which must already hold that many
            // entries. The front entry is then removed so the next building reads its own.
            int[] indexes = (int[]) buf.elementData[0];

            this.human_ = null;
            for (int i = 0; i < indexes.Length; i++)
            {
                int index = indexes[i];
                if (index != -1)
                {
                    this.human_ = (Human) apdat_.allHumans_.elementData[index];
                }
            }

            buf.RemoveElementAt(0);
        }

        /// <summary>
        /// 自身が使用するリソース取得します。
        /// </summary>
        /// <returns>使用するリソース。</returns>
        public ResourceManager GetResource()
        {
            // Every building draws from resChip_[0], whatever its model.
            ResourceManager resource = apdat_.resChip_[0];
            return resource;
        }

        /// <summary>
        /// 建造物が利用可能かどうか。
        /// </summary>
        /// <returns>利用可能な場合 true。</returns>
        public bool CheckEnable()
        {
            return this.buildWait_ <= 0;
        }

        /// <summary>
        /// 周辺座標を取得します。
        /// </summary>
        /// <param name="range">判定距離。</param>
        /// <returns>周辺座標。</returns>
        private int[] GetAroundRect(int range)
        {
            // Uses the building's own model, anchor and frame; the result is the shared static
            // array filled by the static overload.
            return GetAroundRect(model_, mapchip_.xi_, mapchip_.yi_, frame_, range);
        }

        /// <summary>
        /// 周辺座標を取得します。
        /// </summary>
        /// <param name="range">判定距離。</param>
        /// <returns>周辺座標。</returns>
        public static int[] GetAroundRect(ChipModel model, int x, int y, int frame, int range)
        {
            // The static form can run before any Building exists, so it fills apdat_ and
            // chipModels_ itself.
            if (apdat_ == null)
            {
                apdat_ = AppData.GetInstance();
                chipModels_ = apdat_.chipModels_;
            }

            // 建物サイズ
            int modelWidth = model.GetWidthNum(frame);
            // x and y are the anchor, the corner with the largest indices, so the footprint starts
            // (size - 1) cells back from it.
            int modelHeight = model.GetHeightNum(frame);

            // 周辺座標
            int startX = x - (modelWidth - 1);
            int startY = y - (modelHeight - 1);
            // When startX is not -1 the rectangle grows by one cell on every side, then by range -
            // 1 more. A 1x1 model at (10, 5) with range 2 gives start (9, 4) and size 3x3, then
            // [8, 3, 5, 5] as {x, y, width, height}; with range 1 it is [9, 4, 3, 3]. The same
            // static array is returned on each call, so the next call overwrites these values.
            if (startX != -1)
            {
                startX--;
                startY--;
                modelWidth += 2;
                modelHeight += 2;
            }
            range--;

            getAroundRect_tmp[0] = startX - range;
            getAroundRect_tmp[1] = startY - range;
            getAroundRect_tmp[2] = modelWidth + range * 2;
            getAroundRect_tmp[3] = modelHeight + range * 2;
            return getAroundRect_tmp;
        }

        /// <summary>
        /// 吹き出しを表示します。
        /// </summary>
        /// <param name="id">ID。</param>
        /// <param name="time">表示時間。</param>
        public void SetFukidashi(int id, int time)
        {
            this.SetFukidashi(id, time, false);
        }

        /// <summary>
        /// 吹き出しを表示します。
        /// </summary>
        /// <param name="id">ID。</param>
        /// <param name="time">表示時間。</param>
        /// <param name="draw">描画吹き出しの場合 true。</param>
        public void SetFukidashi(int id, int time, bool draw)
        {
            // Expired bubbles are cleared first, so a new one is compared against -1 rather than
            // against a finished bubble. The drawn and logic bubbles are separate slots. Each is
            // replaced only when CheckFukidashiPriority accepts the new id over the current one,
            // and a replacement restarts that slot's timer at 0.
            if (this.drawFukidashiTime_ >= this.drawFukidashiTimeMax_)
            {
                this.drawFukidashiNo_ = -1;
            }

            if (this.fukidashiTime_ >= this.fukidashiTimeMax_)
            {
                this.fukidashiNo_ = -1;
            }

            if (draw)
            {
                if (apdat_.CheckFukidashiPriority(id, this.drawFukidashiNo_))
                {
                    this.drawFukidashiNo_ = id;
                    this.drawFukidashiTimeMax_ = time;
                    this.drawFukidashiTime_ = 0;
                }
            }
            else
            {
                if (apdat_.CheckFukidashiPriority(id, this.fukidashiNo_))
                {
                    this.fukidashiNo_ = id;
                    this.fukidashiTimeMax_ = time;
                    this.fukidashiTime_ = 0;
                }
            }

            apdat_.map_.UpdateBuildingList(this);
        }

        /// <summary>
        /// 建物の高さを取得します。
        /// </summary>
        /// <returns>建物の高さ。</returns>
        public int GetHeight()
        {
            // Buildings still under construction report height 0 whatever their model.
            if (this.buildWait_ > 0)
            {
                return 0;
            }

            return this.model_.height_;
        }

        /// <summary>
        /// 周囲モデルを取得します。
        /// </summary>
        /// <returns>調査結果。例えば ID10 一つはインデックス 10 に 1 が入ります。</returns>
        public int[] GetAroundChips()
        {
            // Range 1, and a building covering several cells in the ring is counted once per cell.
            return this.GetAroundChips(1, false);
        }

        /// <summary>
        /// 周囲モデルを取得します。
        /// </summary>
        /// <returns>調査結果。例えば ID10 一つはインデックス 10 に 1 が入ります。</returns>
        public int[] GetAroundChips(int range)
        {
            return this.GetAroundChips(range, false);
        }

        /// <summary>
        /// 周囲モデルを取得します。
        /// </summary>
        /// <param name="range">判定距離。</param>
        /// <param name="excludeDouble">同じ建築物を重複して数えない場合 true。</param>
        /// <returns>調査結果。例えば ID10 一つはインデックス 10 に 1 が入ります。</returns>
        public int[] GetAroundChips(int range, bool excludeDouble)
        {
            // The count array, indexed by model id, and the 100x100 visited grid are static and
            // shared. The counts are cleared at the start of each call, and only the part of the
            // grid covered by the map is cleared, so the returned array stays valid only until the
            // next call.
            MapChip[][] mapchips = apdat_.map_.mapchips_;

            if (getAroundChips_tmp == null)
            {
                getAroundChips_tmp = new int[apdat_.chipModels_.Length];
            }
            for (int i = 0; i < getAroundChips_tmp.Length; i++)
            {
                getAroundChips_tmp[i] = 0;
            }

            if (getAroundChips_check == null)
            {
                getAroundChips_check = JTool.MakeArray<bool[][]>(new int[] {100, 100});
            }
            for (int i = 0; i < mapchips.Length; i++)
            {
                for (int j = 0; j < mapchips[i].Length; j++)
                {
                    getAroundChips_check[i][j] = false;
                }
            }

            int[] rect = this.GetAroundRect(range);

            FastVector buildings = null;
            if (excludeDouble)
            {
                buildings = new FastVector();
            }

            // Only a ring is scanned: cells with range / 2 < i < height - range and the same for j
            // are skipped. For a 1x1 building with range 1 the rectangle is 3x3 and only its
            // centre, the building itself, is skipped, leaving the eight neighbours.
            for (int i = 0; i < rect[3]; i++)
            {
                for (int j = 0; j < rect[2]; j++)
                {
                    if (range / 2 < i && i < rect[3] - range && range / 2 < j && j < rect[2] - range)
                    {
                        continue;
                    }

                    int xi = rect[0] + j;
                    int yi = rect[1] + i;
                    if (!apdat_.map_.CheckLot(xi, yi))
                    {
                        continue;
                    }

                    if (mapchips[yi][xi] == null || mapchips[yi][xi].IsConstructing())
                    {
                        continue;
                    }

                    // The visited grid makes each map cell count at most once per call.
                    if (getAroundChips_check[yi][xi])
                    {
                        continue;
                    }
                    getAroundChips_check[yi][xi] = true;

                    // A cell adds one for its own model, one for its building's model when that
                    // differs, and one for its ground model when it is open space. With
                    // excludeDouble, a building already seen on another cell is not counted again.
                    // Because the first block records the building when the cell has a model, the
                    // second block then skips that same building for this cell.
                    MapChip mapchip = mapchips[yi][xi];
                    ChipModel model = mapchip.GetModel();
                    if (model != null)
                    {
                        bool add = true;
                        Building building = mapchip.GetBuilding();
                        if (excludeDouble)
                        {
                            if (building != null)
                            {
                                if (buildings.IndexOf(building) != -1)
                                {
                                    add = false;
                                }
                                else
                                {
                                    buildings.AddElement(building);
                                }
                            }
                        }

                        if (add)
                        {
                            getAroundChips_tmp[model.id_]++;
                        }
                    }

                    Building building2 = mapchip.GetBuilding();
                    if (building2 != null && building2.model_ != model)
                    {
                        bool add = true;
                        if (excludeDouble)
                        {
                            if (buildings.IndexOf(building2) != -1)
                            {
                                add = false;
                            }
                            else
                            {
                                buildings.AddElement(building2);
                            }
                        }
                        if (add)
                        {
                            getAroundChips_tmp[building2.model_.id_]++;
                        }
                    }

                    if (mapchip.CheckSpace() && mapchip.groundModel_ != -1)
                    {
                        getAroundChips_tmp[mapchip.groundModel_]++;
                    }
                }
            }

            return getAroundChips_tmp;
        }

        /// <summary>
        /// ノード座標を取得します。
        /// </summary>
        /// <param name="index">ノードインデックス。</param>
        /// <returns>座標。0..x, 1..y。</returns>
        public int[] GetNodePosition(int index)
        {
            // Node entries carry a pixel offset in elements 2 and 3, which is added to the anchor
            // cell's isometric position. The result lives in a static array that the next call
            // overwrites.
            int[][] nodes = this.GetNodeList();
            int[] node = nodes[index];
            int[] rect = apdat_.GetIsometric(mapchip_.xi_, mapchip_.yi_);

            getNodePosition_tmp[0] = rect[0] + node[2];
            getNodePosition_tmp[1] = rect[1] + node[3];
            return getNodePosition_tmp;
        }

        /// <summary>
        /// 木の魅力ウエイトを取得します。
        /// </summary>
        /// <param name="x">x 座標。</param>
        /// <param name="y">y 座標。</param>
        /// <param name="w">横幅。</param>
        /// <param name="h">縦幅。</param>
        /// <returns>ウエイト。</returns>
        public static int GetAttractionEffectPower(int x, int y, int w, int h)
        {
            // Gives a weight by where (x, y) sits in a w by h rectangle. Outer corners get 4.
            // Outer top and bottom edges get 3 next to a corner and 2 elsewhere; outer left and
            // right edges get 3 on the second and next-to-last rows and 2 elsewhere. Inner-ring
            // corners get 1 and everything else 0. In a 5x5 rectangle (0,0) is 4, (1,0) 3, (2,0)
            // 2, (0,2) 2, (1,1) 1 and (2,1) 0.
            if (y == 0 || y == h - 1)
            {
                if (x == 0 || x == w - 1)
                {
                    return 4;
                }
                else if (x == 1 || x == w - 2)
                {
                    return 3;
                }
                else
                {
                    return 2;
                }
            }
            else if (x == 0 || x == w - 1)
            {
                if (y == 1 || y == h - 2)
                {
                    return 3;
                }
                else
                {
                    return 2;
                }
            }
            else if (y == 1 || y == h - 2)
            {
                if (x == 1 || x == w - 2)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else if (x == 1 || x == w - 2)
            {
                return 0;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 周辺影響を更新します。
        /// </summary>
        /// <param name="show">影響をあらわす吹き出しを表示する場合 true。</param>
        public void UpdateAroundInfluence(bool show)
        {
            // The pending flag is cleared first. With a map the building also leaves
            // invalidBuildings_, and comfort is recalculated only for buildings still in
            // buildings_, so one removed in the meantime is skipped.
            this.invalidAroundInfluence_ = false;
            if (apdat_.map_ == null)
            {
                return;
            }
            apdat_.map_.invalidBuildings_.RemoveElement(this);
            if (apdat_.map_.buildings_.IndexOf(this) != -1)
            {
                this.UpdateComfortable(show);
            }
        }

        /// <summary>
        /// 建物における快適さを更新します。
        /// </summary>
        /// <param name="show">快適さの上下を吹き出し表示する場合 true。</param>
        /// <returns>快適さ。</returns>
        public int UpdateComfortable(bool show)
        {
            // comfortable_ is rebuilt from the model's spec 0 on every call and affinities_ is
            // reset from the model, so contributions never accumulate across calls. Buildings
            // still under construction, flag 16384 models and unusable buildings stop with that
            // base value.
            MapChip[][] mapchips = apdat_.map_.mapchips_;
            ChipModel model = this.model_;

            int prev = comfortable_;
            this.comfortable_ = model.GetSpec(0);

            if (affinities_ != null)
            {
                for (int i = 0; i < affinities_.Length; i++)
                {
                    affinities_[i] = model.affinities_[i];
                }
            }

            // 建設中・快適さを与える建物・利用できない建物は再計算しない
            if (this.buildWait_ > 0 || this.Check(16384) || !CheckUse())
            {
                return comfortable_;
            }

            // With AROUND_RANGE 2, a 1x1 building at (10, 5) scans [8, 3, 5, 5]. The skip below
            // removes only its own cell, so all 24 surrounding cells are read.
            int[] rect = this.GetAroundRect(AROUND_RANGE);

            // 影響を受ける場所を順次調査します。
            for (int i = 0; i < rect[3]; i++)
            {
                for (int j = 0; j < rect[2]; j++)
                {
                    if (1 < i && i < rect[3] - AROUND_RANGE && 1 < j && j < rect[2] - AROUND_RANGE)
                    {
                        continue;
                    }

                    int xi = rect[0] + j;
                    int yi = rect[1] + i;
                    if (!apdat_.map_.CheckLot(xi, yi))
                    {
                        continue;
                    }

                    if (mapchips[yi][xi] == null || mapchips[yi][xi].IsConstructing())
                    {
                        continue;
                    }

                    MapChip mapchip = mapchips[yi][xi];
                    ChipModel mapModel = mapchip.GetModel();

                    // Only neighbours with flag 16384 contribute their spec 0, and type 4
                    // neighbours contribute their kitchenComfortable_ only when this building
                    // counts as a seat. Cells are not deduplicated, so a multi-cell neighbour
                    // contributes once for every one of its cells inside the ring.
                    int comfortable = 0;
                    if (mapModel != null)
                    {
                        if (mapModel.Check(16384))
                        {
                            comfortable = mapModel.GetSpec(0);
                        }
                        else if (mapModel.type_ == 4 && this.CheckSeat())
                        {
                            comfortable = mapchip.GetBuilding().kitchenComfortable_;
                        }
                    }

                    // 強さ：中央がもっとも強く、端になるほど弱くなる音のイメージ。
                    // ただし、端が 0 とは限らない。
                    // 0: 7 / 1 = 7
                    // 1: 7 / 2 = 3
                    // 2: 7 / 4 = 1
                    if (0 < comfortable)
                    {
                        // The position weight becomes a divisor under integer division: 0 keeps
                        // the value, 1 halves it, 2 quarters it, 3 divides by 8 and 4 divides by
                        // 10. A neighbour worth 40 adds 40 at weight 0, 10 at weight 2 and 4 at an
                        // outer corner.
                        int pow = Building.GetAttractionEffectPower(j, i, rect[2], rect[3]);

                        if (pow == 0)
                        {
                            comfortable = comfortable / 1;
                        }
                        else if (pow == 1)
                        {
                            comfortable = comfortable / 2;
                        }
                        else if (pow == 2)
                        {
                            comfortable = comfortable / 4;
                        }
                        else if (pow == 3)
                        {
                            comfortable = comfortable / 8;
                        }
                        else if (pow == 4)
                        {
                            comfortable = comfortable / 10;
                        }
                        this.comfortable_ += comfortable;
                    }
                }
            }

            // A change is shown only when the previous score was positive, so the first
            // calculation is silent. A rise shows drawn bubble 0 and a fall shows drawn bubble 1,
            // each for 25 ticks.
            if (show && prev > 0)
            {
                if (prev < comfortable_)
                {
                    this.SetFukidashi(0, 25, true);
                }
                else if (prev > comfortable_)
                {
                    this.SetFukidashi(1, 25, true);
                }
            }
            return this.comfortable_;
        }

        /// <summary>
        /// 破棄処理を実行します。
        /// </summary>
        public void Dispose()
        {
            // Only this building's own references are cleared. The rows and entries of mapchips_
            // are set to null, but the MapChip objects themselves are not changed; the task list
            // is emptied and the lane is disposed.
            this.model_ = null;
            this.mapchip_ = null;
            if (this.mapchips_ != null)
            {
                for (int i = 0; i < this.mapchips_.Length; i++)
                {
                    for (int j = 0; j < this.mapchips_[i].Length; j++)
                    {
                        this.mapchips_[i][j] = null;
                    }
                    this.mapchips_[i] = null;
                }
                this.mapchips_ = null;
            }
            this.human_ = null;

            if (this.nodeArgs_ != null)
            {
                for (int i = 0; i < this.nodeArgs_.Length; i++)
                {
                    this.nodeArgs_[i] = null;
                }
                this.nodeArgs_ = null;
            }

            if (this.task_ != null)
            {
                this.task_.RemoveAllElements();
            }
            this.task_ = null;

            if (this.lane_ != null)
            {
                this.lane_.Dispose();
            }
            this.lane_ = null;
        }

        /// <summary>
        /// 木を四季に合わせて変更します。
        /// </summary>
        public void ChangeTree()
        {
            // The new frame depends on the model. Id 32 takes apdat_.GetSeason of save_.ints[2].
            // Id 33 uses frame 1 when that value is 6, and id 21 uses frame 1 when it is 11; other
            // values give frame 0 for both.
            ChipModel model = this.model_;

            int frame = this.frame_;
            int ymd = apdat_.save_.ints[2];
            if (model.id_ == 32)
            {
                // 木（秋）
                frame = apdat_.GetSeason(apdat_.save_.ints[2]);
            }
            if (model.id_ == 33)
            {
                if (ymd == 6)
                {
                    frame = 1;
                }
                else
                {
                    frame = 0;
                }
            }
            if (model.id_ == 21)
            {
                if (ymd == 11)
                {
                    frame = 1;
                }
                else
                {
                    frame = 0;
                }

                // For id 21, a nonzero current frame is kept while the new frame is also nonzero,
                // so the 1/2 alternation driven by Update is not forced back to 1.
                if (this.frame_ != 0 && frame != 0)
                {
                    frame = this.frame_;
                }
            }

            // A frame change also queues the building for neighbourhood recalculation, using the
            // same once-only flag as BuildEnd.
            if (frame != this.frame_)
            {
                this.SetFrame(frame);
                if (!apdat_.map_.loading_)
                {
                    if (!this.invalidAroundInfluence_)
                    {
                        apdat_.map_.invalidBuildings_.AddElement(this);
                    }
                    this.invalidAroundInfluence_ = true;
                }
            }
        }

        /// <summary>
        /// 建物名を取得します。
        /// </summary>
        /// <returns>建物名。</returns>
        public String GetName()
        {
            return model_.name_;
        }

        /// <summary>
        /// 更新処理が必要かどうか。
        /// </summary>
        /// <returns></returns>
        public bool IsUpdatePossible()
        {
            // Mirrors the work Update can do: a running countdown, either bubble, pending tasks,
            // model id 18 at all times, and model id 21 with a nonzero frame. A building without a
            // cell or model is idle unless a countdown or bubble is still running.
            if (this.buildWait_ > 0)
            {
                return true;
            }

            if (this.fukidashiNo_ != -1 || this.drawFukidashiNo_ != -1)
            {
                return true;
            }

            if (this.mapchip_ == null || this.model_ == null)
            {
                return false;
            }

            if (mapchip_ != null && this.task_ != null && this.task_.elementCount > 0)
            {
                return true;
            }

            if (this.model_.id_ == 18)
            {
                return true;
            }

            if (this.model_.id_ == 21 && frame_ != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// タスクを追加します。
        /// </summary>
        /// <param name="task">タスク。</param>
        /// <returns>タスク。</returns>
        public int[] AddTask(int[] task)
        {
            // The list is created on first use. The same array is returned so the caller can keep
            // changing it in place, as the greeting code in Update does.
            if (this.task_ == null)
            {
                this.task_ = new FastVector();
            }
            this.task_.AddElement(task);
            apdat_.map_.UpdateBuildingList(this);
            return task;
        }

        /// <summary>
        /// 建物が担当しているタスク数を取得します。
        /// </summary>
        /// <returns>タスク数。</returns>
        public int GetTaskSize()
        {
            if (task_ == null)
            {
                return 0;
            }
            return this.task_.elementCount;
        }

        /// <summary>
        /// カウンターの接客方向です。
        /// </summary>
        /// <returns>カウンターの接客方向。</returns>
        public int GetCounterDirect()
        {
            // -1 means the building is not a counter; otherwise the direction cached by
            // GetCounterInfo is returned.
            int[] info = this.GetCounterInfo();
            if (info[0] == 0)
            {
                return -1;
            }
            return info[1];
        }

        /// <summary>
        /// チェアー座標オフセットを取得します。
        /// </summary>
        /// <returns>チェアー座標オフセット。</returns>
        public int[] GetChairOffset()
        {
            // null means the building is not a counter. The offset is copied into a static array
            // shared by all buildings, so the next call overwrites it.
            int[] info = this.GetCounterInfo();
            if (info[0] == 0)
            {
                return null;
            }
            getChairOffset_tmp[0] = info[2];
            getChairOffset_tmp[1] = info[3];
            return getChairOffset_tmp;
        }

        /// <summary>
        /// バーカウンターかどうか。
        /// </summary>
        /// <returns>バーカウンターの場合 true。</returns>
        public bool CheckSeat()
        {
            return this.GetCounterInfo()[0] == 1;
        }

        /// <summary>
        /// カウンターかどうかを評価します。
        /// </summary>
        /// <param name="xi">X 座標。</param>
        /// <param name="yi">Y 座標。</param>
        /// <param name="modelId">建物モデル ID。</param>
        /// <param name="frame">フレーム。</param>
        /// <returns>カウンターの場合 true。</returns>
        public static bool CheckCounter(int xi, int yi, int modelId, int frame)
        {
            // Only type 3 models with a counter direction qualify. The cell examined lies on the
            // side opposite the facing, (direct + 2) % 4, so direction 1 looks at the neighbour in
            // direction 3. If that cell's model type is neither 4 nor 0, the building is a counter
            // without further checks.
            ChipModel model = apdat_.chipModels_[modelId];

            if (model.type_ != 3)
            {
                return false;
            }

            int direct = model.GetCounterDirect(frame);
            if (direct == -1)
            {
                return false;
            }

            int direct2 = (direct + 2) % 4;
            int xi2 = xi + AppData.DIRECT1[direct2][0];
            int yi2 = yi + AppData.DIRECT1[direct2][1];
            MapChip mapchip = apdat_.map_.mapchips_[yi2][xi2];
            Building building = mapchip.GetBuilding();
            ChipModel model2 = mapchip.GetModel();
            if (model2.type_ != 4 && model2.type_ != 0)
            {
                return true;
            }

            // 0 の場合は移動可能な領域がないからカウンターに接続されていない
            // 2 以上の場合は壁方向に他建物が存在するからカウンターに接続されていない
            int[][] moveMaps = mapchip.GetMoveMap();
            // Move-map coordinates are offset by 1 and shifted by the cell's distance from its
            // building's first cell. toPow is the value one step in the facing direction, and
            // fromPow is the drop from the cell's own value to toPow. The test passes only when
            // toPow is nonzero and the drop is 0 or 1: values 3 and 2 give a drop of 1 and pass,
            // while 4 and 2 give 2 and fail.
            int fromX = 1;
            int fromY = 1;
            if (building != null)
            {
                MapChip mapchip2 = building.mapchips_[0][0];
                fromX += mapchip.xi_ - mapchip2.xi_;
                fromY += mapchip.yi_ - mapchip2.yi_;
            }
            int toPow = moveMaps[fromY + AppData.DIRECT1[direct][1]][fromX + AppData.DIRECT1[direct][0]];
            int fromPow = moveMaps[fromY][fromX] - toPow;
            if (toPow == 0 || fromPow < 0 || fromPow >= 2)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// バーかどうかを評価します。
        /// </summary>
        /// <returns>バーの場合 true。</returns>
        public bool CheckCounter()
        {
            // Same test as CheckSeat: element 0 of the cached counter info equals 1.
            return GetCounterInfo()[0] == 1;
        }

        /// <summary>
        /// カウンター情報を取得します。
        /// </summary>
        /// <returns>カウンター情報。0..カウンターかどうか, 1..カウンター方向, 2..チェアー位置。</returns>
        public int[] GetCounterInfo()
        {
            // The result is computed once and cached. Only SetModelId clears the cache, so a frame
            // change through SetFrame or a change to neighbouring cells keeps the old answer.
            // Element 0 is 1 for a counter, element 1 holds its direction and elements 2 and 3 the
            // chair offset; for a non-counter those three stay 0.
            if (this.counterInfo_ != null)
            {
                return this.counterInfo_;
            }

            this.counterInfo_ = new int[4];
            this.counterInfo_[0] = CheckCounter(mapchip_.xi_, mapchip_.yi_, model_.id_, frame_) ? 1 : 0;

            if (this.counterInfo_[0] == 1)
            {
                this.counterInfo_[1] = model_.GetCounterDirect(frame_);
                int[] offset = model_.GetChairOffset(frame_);
                this.counterInfo_[2] = offset[0];
                this.counterInfo_[3] = offset[1];
            }
            return this.counterInfo_;
        }

        /// <summary>
        /// 調理器具で作成した寿司の個数を取得します。
        /// </summary>
        /// <returns>調理器具で作成した寿司の個数。</returns>
        public int GetMakedSushi()
        {
            // Counts filled cooking slots; a building without sushi_ reports 0.
            int count = 0;
            if (this.sushi_ == null)
            {
                return count;
            }
            for (int i = 0; i < this.sushi_.Length; i++)
            {
                if (this.sushi_[i] != null)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// 建物の幅を取得します。
        /// </summary>
        /// <returns>現在のフレームにおける建物の幅。</returns>
        public int GetWidthNum()
        {
            return this.model_.GetWidthNum(this.frame_);
        }

        /// <summary>
        /// 建物の高さを取得します。
        /// </summary>
        /// <returns>現在のフレームにおける建物の高さ。</returns>
        public int GetHeightNum()
        {
            return this.model_.GetHeightNum(this.frame_);
        }

        /// <summary>
        /// ノードのリストを取得します。
        /// </summary>
        /// <returns>ノードのリスト。</returns>
        public int[][] GetNodeList()
        {
            // Returns null when no model is set; the other node accessors read model_ directly.
            if (this.model_ == null)
            {
                return null;
            }
            return this.model_.GetNodeList(this.frame_);
        }

        /// <summary>
        /// ノードのリストを取得します。
        /// </summary>
        /// <param name="type">取得するノードの種別。</param>
        /// <returns>ノードのリスト。</returns>
        public int[][] GetNodeList(int type)
        {
            return this.model_.GetNodeList(this.frame_, type);
        }

        /// <summary>
        /// ノードを取得します。
        /// </summary>
        /// <param name="id">取得するノード ID。</param>
        /// <returns>ノード。</returns>
        public int[] GetNode(int id)
        {
            return model_.GetNode(this.frame_, id);
        }

        /// <summary>
        /// ノードを取得します。
        /// </summary>
        /// <param name="type">取得するノードの種別。</param>
        /// <param name="index">取得するノードのインデックス。</param>
        /// <returns>ノード。</returns>
        public int[] GetNode(int type, int index)
        {
            return this.model_.GetNodeList(this.frame_, type)[index];
        }

        /// <summary>
        /// モデルの回転方向を取得します。
        /// </summary>
        /// <returns>回転方向。</returns>
        public int GetRotateDirect()
        {
            return this.model_.GetRotateDirect(this.frame_);
        }

        /// <summary>
        /// 削除モードの削除対象となるかどうか。
        /// </summary>
        /// <returns>削除対象となる場合 true。</returns>
        public bool CheckDestruction()
        {
            return this.model_.CheckDestruction();
        }

        /// <summary>
        /// 建物を利用できるかどうかを評価します。
        /// </summary>
        /// <returns>建物を利用できる場合 true。</returns>
        public bool CheckUse()
        {
            // A type 3 model also needs a counter direction for the current frame, so the same
            // model can be usable in one frame and not in another.
            if (!this.model_.CheckUse())
            {
                return false;
            }

            // レーンのモデルの方向情報を解析
            if (this.model_.type_ == 3)
            {
                int direct = this.model_.GetCounterDirect(this.frame_);
                if (direct == -1)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// キャラクターに対するラーニングランクを取得します。
        /// </summary>
        /// <param name="chara">キャラクター。</param>
        /// <returns>ラーニングランク。</returns>
        public int GetAffinityRank(Character chara)
        {
            // The rank comes from the model's table indexed by customer type, not from the
            // instance's affinities_ array.
            return this.model_.affinities_[chara.GetCustomerType()];
        }

        /// <summary>
        /// キャラクターに対する親密度獲得ボーナスを取得します。
        /// </summary>
        /// <param name="chara">キャラクター。</param>
        /// <returns>獲得親密度ボーナス。</returns>
        public int GetAffinityBonus(Character chara)
        {
            int rank = this.GetAffinityRank(chara);
            // Ranks above 6 are clamped to the last entry: rank 3 gives 125, rank 0 gives 0 and
            // rank 9 gives 200.
            int ratio = Building.AFFINITY_BONUS_RATIO[AppData.ClampMax(rank, Building.AFFINITY_BONUS_RATIO.Length - 1)];
            return ratio;
        }

        /// <summary>
        /// キャラクターに対する設備能力ボーナスを取得します。
        /// </summary>
        /// <param name="chara">キャラクター。</param>
        /// <returns>設備能力ボーナス。</returns>
        public int GetAffinityFacilityRatio(Character chara)
        {
            int rank = this.GetAffinityRank(chara);
            // Same rank lookup against the facility table: rank 2 gives 100 and rank 5 gives 130.
            int ratio = Building.AFFINITY_FACILITY_RATIO[AppData.ClampMax(rank, Building.AFFINITY_FACILITY_RATIO.Length - 1)];
            return ratio;
        }

        /// <summary>
        /// キャラクターに対する親密度ボーナス発生率を取得します。100 が基本となる。
        /// </summary>
        /// <param name="chara">キャラクター。</param>
        /// <returns>親密度ボーナス発生率。</returns>
        public int GetAffinityTowardRatio(Character chara)
        {
            int rank = this.model_.affinities_[chara.GetCustomerType()];
            // With the toward table, rank 2 gives 100, the stated base, and each higher rank
            // doubles the ratio up to 1600 at rank 6.
            int ratio = Building.AFFINITY_TOWARD_RATIO[AppData.ClampMax(rank, Building.AFFINITY_TOWARD_RATIO.Length - 1)];
            return ratio;
        }

        /// <summary>
        /// キャラクターに対する親密度ボーナス発生率を取得します。100 が基本となる。
        /// </summary>
        /// <param name="chara">キャラクター。</param>
        /// <param name="model">建物モデル。</param>
        /// <returns>親密度ボーナス発生率。</returns>
        public static int GetAffinityTowardRatio(Character chara, ChipModel model)
        {
            // Static form for callers that have a ChipModel but no Building; the lookup and
            // clamping are the same.
            int rank = model.affinities_[chara.GetCustomerType()];
            int ratio = Building.AFFINITY_TOWARD_RATIO[AppData.ClampMax(rank, Building.AFFINITY_TOWARD_RATIO.Length - 1)];
            return ratio;
        }

        /// <summary>
        /// 注文価格から実際に頂く注文価格を補正します。
        /// </summary>
        /// <param name="price">注文価格。</param>
        /// <returns>会計価格。</returns>
        public int GetComfortableCharge(int price)
        {
            // The cap starts at comfort times 20. Over three steps it is pulled halfway toward a
            // fee that grows by a quarter of the price each step, but only while the fee is below
            // the cap; the result is then rounded down to a multiple of 10. Price 100 with comfort
            // 10: cap 200, then 150, then 137, unchanged at fee 150, giving 130. With comfort 3
            // the cap of 60 is already below 100, so the charge is 60.
            int MAX = 20;
            int maxfee = this.comfortable_ * MAX;
            int currentfee = price;
            if (currentfee < maxfee)
            {
                maxfee = currentfee + (maxfee - currentfee) / 2;
            }
            currentfee += price / 4;
            if (currentfee < maxfee)
            {
                maxfee = currentfee + (maxfee - currentfee) / 2;
            }
            currentfee += price / 4;
            if (currentfee < maxfee)
            {
                maxfee = currentfee + (maxfee - currentfee) / 2;
            }
            maxfee = maxfee / 10 * 10;
            return maxfee;
        }

        /// <summary>
        /// 売上品質を快適さをもとに補正します。
        /// </summary>
        /// <param name="quality">売上品質。</param>
        /// <returns>反映値。</returns>
        public int GetComfortableQuality(int quality)
        {
            // Same three-step curve as GetComfortableCharge, without the factor 20 or the
            // rounding. Quality 40 with comfort 100 gives 70, then 60, and stays at 60; with
            // comfort 0 the result is 0.
            int maxquality = this.comfortable_;
            int currentquality = quality;
            if (currentquality < maxquality)
            {
                maxquality = currentquality + (maxquality - currentquality) / 2;
            }
            currentquality += quality / 4;
            if (currentquality < maxquality)
            {
                maxquality = currentquality + (maxquality - currentquality) / 2;
            }
            currentquality += quality / 4;
            if (currentquality < maxquality)
            {
                maxquality = currentquality + (maxquality - currentquality) / 2;
            }

            return maxquality;
        }

        /// <summary>
        /// 指定スペックを取得します。
        /// </summary>
        /// <param name="spec">指定スペック。</param>
        /// <returns>スペック。</returns>
        public int GetSpec(int spec)
        {
            // A spec is the model's initial value plus GetBonusSpec, which is the model's own
            // bonus plus the comfort-shaped value from GetComfortableSpec.
            int spec2 = this.model_.GetInitialSpec(spec) + this.GetBonusSpec(spec);
            return spec2;
        }

        /// <summary>
        /// ベースボーナス値を取得します。
        /// </summary>
        /// <param name="spec">スペック種別。</param>
        /// <returns>値。</returns>
        public int GetBonusSpec(int spec)
        {
            ChipModel model = this.model_;
            return model.GetBonusSpec(spec) + this.GetComfortableSpec(spec);
        }

        /// <summary>
        /// ベースボーナス値を取得します。
        /// </summary>
        /// <param name="spec">スペック種別。</param>
        /// <returns>値。</returns>
        public int GetComfortableSpec(int spec)
        {
            ChipModel model = this.model_;
            // Runs the same curve on the model's spec. Spec 2 scales comfort by 20 and rounds to
            // tens like the charge, while other specs use comfort as it is. Spec value 10 with
            // comfort 30 gives 20, then 16, then 15.
            int qua2 = model.GetSpec(spec);
            int MAX = 1;
            if (spec == 2)
            {
                MAX = 20;
            }

            int maxqua2 = this.comfortable_ * MAX;
            int currentquality2 = qua2;
            if (currentquality2 < maxqua2)
            {
                maxqua2 = currentquality2 + (maxqua2 - currentquality2) / 2;
            }
            currentquality2 += qua2 / 4;
            if (currentquality2 < maxqua2)
            {
                maxqua2 = currentquality2 + (maxqua2 - currentquality2) / 2;
            }
            currentquality2 += qua2 / 4;
            if (currentquality2 < maxqua2)
            {
                maxqua2 = currentquality2 + (maxqua2 - currentquality2) / 2;
            }

            if (spec == 2)
            {
                maxqua2 = maxqua2 / 10 * 10;
            }

            return maxqua2;
        }

        /// <summary>
        /// 調理環境を取得します。
        /// </summary>
        /// <returns>調理環境。</returns>
        public int GetKitchenComfortable()
        {
            // Only type 4 buildings with a worker have a value. Because && binds tighter than ||,
            // the result is 0 when the worker is in state 3, or in state 1 while its character is
            // in state 2. In states 2 and 6 the value is status_[3] halved by integer division,
            // plus 10 for model id 58; any other state returns the stored kitchenComfortable_.
            // Skill 25 on model 58 gives 12 + 10 = 22.
            if (this.model_.type_ != 4 || this.human_ == null)
            {
                return 0;
            }

            Human waiter = this.human_;
            Character chara = waiter.GetCharacter();
            if (waiter.state_ == 3 || waiter.state_ == 1 && chara.state_ == 2)
            {
                return 0;
            }

            if (waiter.state_ != 6 && waiter.state_ != 2)
            {
                return this.kitchenComfortable_;
            }
            else
            {
                int[] status = chara.status_;
                int skill = status[3];
                const int SKILL = 2;
                int fastness = skill / SKILL;
                if (this.model_.id_ == 58)
                {
                    fastness += 10;
                }
                return fastness;
            }
        }

        /// <summary>
        /// 客訪問キャッシュを初期化します。
        /// </summary>
        public void InitCacheVisitor()
        {
            // InitCacheVisitor and ClearCacheVisitor both empty the list when it exists.
            // AddCacheVisitor creates the list on first use and does not check for duplicates.
            if (this.cacheVisitor_ != null)
            {
                this.cacheVisitor_.RemoveAllElementsKeep();
            }
        }

        /// <summary>
        /// 客訪問キャッシュを破棄します。
        /// </summary>
        public void ClearCacheVisitor()
        {
            if (this.cacheVisitor_ != null)
            {
                this.cacheVisitor_.RemoveAllElementsKeep();
            }
        }

        /// <summary>
        /// 客訪問キャッシュを追加します。
        /// </summary>
        /// <param name="h">客。</param>
        public void AddCacheVisitor(Human h)
        {
            if (this.cacheVisitor_ == null)
            {
                this.cacheVisitor_ = new FastVector();
            }
            this.cacheVisitor_.AddElement(h);
        }

        /// <summary>
        /// 水槽を初期化します。
        /// </summary>
        public void ResetWaterTank()
        {
            // Builds FISHMAX rows of four ints: element 0 comes from AppData.Random(20), elements
            // 1 and 2 are a pixel position, and element 3 is left at 0. Frames 0 and 1 use
            // mirrored base points and spreads; any other frame keeps the zero defaults.
            int FISHMAX = 3 + AppData.Random(3);
            this.waterTankFish_ = JTool.MakeArray<int[][]>(new int[] { FISHMAX, 4 });

            int x = 0;
            int y = 0;

            int far = 10;

            int rand2 = 15;

            int top2 = 0;
            int top3 = 0;

            if (this.frame_ == 0)
            {
                x = 15;
                y = 7;

                top2 = 12;
                top3 = 2;
            }
            else if (this.frame_ == 1)
            {
                x = 45;
                y = 7;

                top2 = 2;
                top3 = 12;
            }

            for (int i = 0; i < this.waterTankFish_.Length; i++)
            {
                for (int j = 0; j < 50; j++)
                {
                    this.waterTankFish_[i][0] = AppData.Random(20);
                    this.waterTankFish_[i][1] = x;
                    this.waterTankFish_[i][2] = y - far - AppData.Random(rand2);

                    // Each unit of r moves a fish 2 pixels right and 1 down, and each unit of r2
                    // moves it 2 left and 1 down, following the 2:1 isometric grid. Frame 0
                    // spreads mostly along r (12 against 2) and frame 1 mostly along r2.
                    int r = AppData.Random(top2 * 2) - top2;
                    int r2 = AppData.Random(top3 * 2) - top3;
                    this.waterTankFish_[i][1] += r * 2 - r2 * 2;
                    this.waterTankFish_[i][2] += r * 1 + r2 * 1;

                    // Each fish gets up to 50 tries. The flag named overlap stays true only when
                    // no earlier fish lies within 10 pixels (squared distance below 100), and then
                    // that try is kept. If all 50 tries fail, the last one is kept anyway.
                    bool overlap = true;
                    for (int k = 0; k < i; k++)
                    {
                        int dx = this.waterTankFish_[i][1] - this.waterTankFish_[k][1];
                        int dy = this.waterTankFish_[i][2] - this.waterTankFish_[k][2];
                        if (dx * dx + dy * dy < 100)
                        {
                            overlap = false;
                            break;
                        }
                    }

                    if (overlap)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 水槽をクリアします。
        /// </summary>
        public void ClearWaterTank()
        {
            // Uses an empty array rather than null, so code that iterates waterTankFish_ finds no
            // fish.
            this.waterTankFish_ = new int[0][];
        }
    }
}
