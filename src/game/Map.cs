using System;
using java.io;
using java.lang;
using java.util;
using bririlin.unity.graph;
using bririlin.unity.math;
using bririlin.unity.m3d4.util3d;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using data;


namespace game{
	/**
	* マップ
	*/
	public class Map {


		/**
		* x軸方向のセルサイズです。
		*/
		public const int STEP_X = 30;
		
		/**
		* y軸方向のセルサイズです。
		*/
		public const int STEP_Y = STEP_X / 2;
		
		/**
		* マップの横幅です。
		*/
		public const int SIZE_W = 60;
		
		/**
		* マップの縦幅です。
		*/
		public const int SIZE_H = 29;
		/// <summary>
		/// Pixel width and height of one bucket in bspList_; GetBspRect divides a chip's
		/// world-relative draw rectangle by these, so a chip spanning x 130 to 179 falls into
		/// bucket column 2 only.
		/// </summary>
		public const int BSP_WIDTH = 60;
		public const int BSP_HEIGHT = 45;
		
		//// map.c3Type_
		public const int C3TYPE_DEFAULT = 0;
		/// <summary>
		/// While c3Type_ holds this value, _getRouteMap also steps along edges whose row-0
		/// neighborRouteCost_ is negative, provided row 1 is not, and reads row 1 when pricing the
		/// destination ring; GetRouteMap sets it only for its retry and resets it to C3TYPE_DEFAULT
		/// in a finally block.
		/// </summary>
		public const int C3TYPE_FORCE = 1;
		
		/**
		* 1ステップあたりのルートコスト値です。
		*/
		public const int ONE_STEP_COST = 10;
		
		/*
		* アプリケーションデータのインスタンスです。
		*/
		private AppData apdat_;
		private Canvas canvas_;

        /// <summary>
        /// Screen rectangle (left, top, width, height) in isometric pixels, set by UpdateViewRange
        /// from the lot bounds; ScreenOut moves entry and exit points until their cell centre
        /// leaves it.
        /// </summary>
        public int viewX_;
        public int viewY_;
        public int viewW_;
        public int viewH_;
		
		/// <summary>
		/// Pixel bounds of the whole grid: [0] and [2] are x values and [1] and [3] are y values,
		/// taken from corner cell centres in Setup; CreateBspList sizes the bucket grid from them
		/// and GetBspRect measures chip rectangles from the ([0], [1]) origin.
		/// </summary>
		public int[] worldView_;
		
		/// <summary>
		/// Cell grid as [row][column]. Several loops here skip null entries, while UpdateLotMap,
		/// ResetFloor, ExpandLot and UpdateAlpha call into every cell of their range without a null
		/// check, so those need the cells present.
		/// </summary>
		public MapChip[][] mapchips_;
		/// <summary>
		/// modelTable_ has 256 lists indexed by model id and modelTypeTable_ has 64 lists indexed
		/// by model type, each holding the Building objects of that id or type; UpdateModelTable
		/// rebuilds both and Build appends to them when not loading.
		/// </summary>
		public FastVector[] modelTable_;
		public FastVector[] modelTypeTable_;
		/// <summary>
		/// Every placed Building in placement or load order; Serialize writes them in this order.
		/// </summary>
		public FastVector buildings_;
        /// <summary>
        /// Subset of buildings_ whose IsUpdatePossible was true at the last check; Setup rebuilds
        /// it and UpdateBuildingList adds or removes one building without creating duplicates.
        /// </summary>
        public FastVector updateBuildings_;
        public FastVector invalidBuildings_;
		/// <summary>
		/// True while LoadMap runs, while Init re-places chips and while Deserialize reads; each of
		/// those clears it in a finally block, so an exception does not leave it set.
		/// </summary>
		public bool loading_;

		/// <summary>
		/// When false, Build and Destruct skip taking chips out of and putting them back into
		/// bspList_.
		/// </summary>
		public bool update_ = true;
		public bool destructDust_ = true;
		
		public static readonly int[][] MERGE_TABLE = new int[][]{
			new int[]{0, 4, 4, 4},
			new int[]{0, 9, 2, 5},
			new int[]{0, 6, 8, 10},
			new int[]{0, 1, 7, 3}
		};
		
		/// <summary>
		/// Lot bounds in cells, inclusive: the first and last column and row strictly inside the
		/// outermost walls, as UpdateLotMap finds them.
		/// </summary>
		public int lotLeft_;
		public int lotTop_;
		public int lotRight_;
		public int lotBottom_;
		/// <summary>
		/// Per-cell marks made by UpdateLotMap over the lot and its one-cell wall ring: 1 for a
		/// wall-type chip or a DOOR model, 0 for a door-type chip or a chip whose ground model is
		/// door type, -1 for everything else; CheckLot is true only for 0 and 1.
		/// </summary>
		public int[][] lotMap_;

		/// <summary>
		/// Ring buffer shared by both route searches: routeQueueIndex_ is the head, routeQueueSize_
		/// the count, and every position is taken modulo 256, so at most 256 nodes can be pending
		/// at once.
		/// </summary>
		private RouteNode[] routeQueue_ = new RouteNode[256];
		
		/// <summary>
		/// Result buffer of ScreenOut, overwritten by each call.
		/// </summary>
		internal int[] screenOutscreenOut_tmp = new int[2];
		
		/// <summary>
		/// One entry: from_ is an ENTRY_POINT row (x, y, direction), to_ holds the EXIT_POINT rows
		/// allowed from it, toRatio_ one weight per exit and dist_ the Manhattan distance to the
		/// nearest finished door; UpdateEntryPoint sets all of these.
		/// </summary>
		public class EntryPoint {
			public int[] from_;
			public int[][] to_;
			public int[] toRatio_;
			public int wait_;
			public int dist_;
		}
		
		public EntryPoint[] entryPoint_;
		private int[] getViewRange_tmp = new int[4];
		
		/// <summary>
		/// Grid of buckets [row][column], each listing the MapChips whose drawn bounding rectangle
		/// overlaps that BSP_WIDTH × BSP_HEIGHT pixel area; a chip can sit in several buckets.
		/// </summary>
		public FastVector[][] bspList_;
		
		/// <summary>
		/// Half the pixel length of one diagonal cell step: sqrt(30*30 + 15*15) = sqrt(1125) ≈
		/// 33.54, halved to 16.77 and truncated to 16.
		/// </summary>
		public static readonly int NORMAL_ONE_STEP_TIME = (int)(FastMath.Sqrt(STEP_X * STEP_X + STEP_Y * STEP_Y) / 2d);
		
		/// <summary>
		/// Pairs of {JInteger flag, Building[]} filled by GetMapChips; ClearCache empties it
		/// whenever modelTable_ changes so no stale array is returned.
		/// </summary>
		public FastVector cache_;

		/// <summary>
		/// Default goal buffer of GetRouteMap when the caller passes none.
		/// </summary>
		private int[] getRouteMap_tmp = new int[2];
		/// <summary>
		/// Route result shared by GetRouteMapDFS (when no map is passed), _getRouteMap and
		/// ConvertFromCache; reallocated only when the grid size changes.
		/// </summary>
		private RouteNode[][] routeMap_;
		private int routeQueueIndex_;
		private int routeQueueSize_;
		
		private int[] getCellLocation_tmp = new int[2];
		
		/// <summary>
		/// Either C3TYPE_DEFAULT or C3TYPE_FORCE; selects which neighborRouteCost_ rows
		/// _getRouteMap honours.
		/// </summary>
		public int c3Type_;
		
		/// <summary>
		/// Each entry is one chain of connected lanes in travel order, with laneLoops_[i] telling
		/// whether chain i ended as a loop; UpdateLaneChains writes chain_ and index_ back into
		/// every Lane so a lane can find its slot here.
		/// </summary>
		public Lane[][] laneChains_;
		public bool[] laneLoops_;

		private int[] getBspRect_tmp1 = new int[4];
		
		/// <summary>
		/// Inclusive cell rectangle {left, top, right, bottom} that Serialize and Deserialize
		/// cover: columns 14 to 33 and rows 16 to 35, 20 × 20 = 400 cells, one bit each in the save
		/// mask.
		/// </summary>
		public static readonly int[] MY_AREA = new int[]{14, 16, 33, 35};
		
		// 入退店座標情報
		public static int[][] ENTRY_POINT = new int[][]{
			new int[]{34, 25, 2},
			new int[]{35, 36, 3},
			new int[]{35, 37, 0},
			new int[]{23, 37, 1},
		};
		/// <summary>
		/// Like ENTRY_POINT, rows are {x, y, direction index}. Both arrays are static and
		/// UpdateEntryPoint rewrites x and y in place, so the moved positions are shared by every
		/// Map and carry over to later calls.
		/// </summary>
		public static int[][] EXIT_POINT = new int[][]{
			new int[]{35, 25, 0},
			new int[]{37, 37, 1},
			new int[]{34, 39, 2},
			new int[]{23, 36, 3},
		};

		private int[] getMapChipPosition_tmp = new int[2];

		/// <summary>
		/// Humans read while Deserialize loads buildings; DeserializeFinal hands the same list to
		/// each Building.DeserializeFinal.
		/// </summary>
		public FastVector deserializeHumans_; 
		
		/// <summary>
		/// Only fetches the AppData and Canvas singletons and creates the cache; the grid stays
		/// null until Init or LoadMap runs, and Deserialize writes into an existing grid, so one of
		/// those must come first.
		/// </summary>
		public Map() {
			apdat_ = AppData.GetInstance();
			canvas_ = Canvas.GetInstance();
			
			cache_ = new FastVector();
		}
		
		/// <summary>
		/// Builds the map from level data: LoadMap creates every chip with its model ids, the two
		/// passes turn each chip's model into a real placement through Build, and Setup then
		/// derives the tables. Each placement whose model has CAN_SET_NUM takes one from haveNum_,
		/// never below 0 (3 becomes 2, 0 stays 0).
		/// </summary>
		public void Init(byte[] source) {
			///////////// マップ情報を読み込んでマップを作ります
			this.LoadMap(source);
			
			//// マップ情報に載ってない建物を無理に作る
			loading_ = true;
			// Build runs with loading_ true here, so it appends to buildings_ but leaves
			// modelTable_, bspList_, route costs and counters for Setup.
			try{
				// Fresh lists, because Build appends to buildings_ and updateBuildings_ for every
				// placement.
				buildings_ = new FastVector();
	            updateBuildings_ = new FastVector();
				invalidBuildings_ = new FastVector();

                // First pass places only 1×1 models.
                for (int yi = 0; yi < mapchips_.Length; yi++) {
                    for (int xi = 0; xi < mapchips_[yi].Length; xi++) {
                        MapChip mapchip = mapchips_[yi][xi];
                        if (mapchip == null)
                            continue;
                        ChipModel model = mapchip.GetModel(false);

                        if (model.sizeWidth_ == 1 && model.sizeHeight_ == 1) {
							Build(model.id_, xi, yi, true, mapchip.GetFrame());
							if (model.Check(ChipModel.CF.CAN_SET_NUM)) {
								model.haveNum_ = AppData.ClampMin(model.haveNum_ - 1, 0);
							}
                        }
                    }
                }

                // Second pass places models larger than one cell. Build destroys any building
                // already on a cell of the new footprint, so running this after the 1×1 pass lets
                // a large model replace small ones under it rather than the reverse.
                for (int yi = 0; yi < mapchips_.Length; yi++) {
                    for (int xi = 0; xi < mapchips_[yi].Length; xi++) {
                        MapChip mapchip = mapchips_[yi][xi];
                        if (mapchip == null)
                            continue;

                        ChipModel model = mapchip.GetModel(false);
                        if (model == null)
                            continue;

                        if (model.sizeWidth_ > 1 || model.sizeHeight_ > 1) {
							Build(model.id_, xi, yi, true, mapchip.GetFrame());
							if (model.Check(ChipModel.CF.CAN_SET_NUM)) {
								model.haveNum_ = AppData.ClampMin(model.haveNum_ - 1, 0);
							}
						}
                    }
                }
			}
			
			finally{
				loading_ = false;
			}

			// Called after loading_ has been cleared, because UpdateModelTable and
			// UpdateLaneChains return at once while it is true.
			this.Setup();
		}
		
		/// <summary>
		/// Recomputes all derived state from the current grid and buildings. Order matters: lot
		/// bounds come before the view range and ResetFloor; modelTable_ must be filled before
		/// UpdateEntryPoint (door list), the BAR loop and UpdateLaneChains; floors are laid before
		/// CreateBspList because bucket rectangles include the ground model; UpdateSeatCookDistance
		/// needs laneChains_.
		/// </summary>
		public void Setup() {
			this.invalidBuildings_ = new FastVector();

			int wnum = this.GetWidthNum();
			int hnum = this.GetHeightNum();
			
			// Four pixel bounds from corner cell centres: [0] and [2] are x values minus STEP_X
			// (30), [1] is a y value minus STEP_Y (15) and [3] a y value plus STEP_Y.
			this.worldView_ = new int[4];
			this.worldView_[0] = apdat_.GetCellCenter(0, hnum - 1)[0] - Map.STEP_X;
			this.worldView_[1] = apdat_.GetCellCenter(0, 0)[1] - Map.STEP_Y;
			this.worldView_[2] = apdat_.GetCellCenter(wnum - 1, 0)[0] - Map.STEP_X;
			this.worldView_[3] = apdat_.GetCellCenter(wnum - 1, hnum - 1)[1] + Map.STEP_Y;
			
			this.UpdateLotMap();
			this.UpdateNeighborRouteCost();
			this.UpdateNeighborChips();
			this.UpdateModelTable();
			this.UpdateViewRange();
			this.UpdateEntryPoint();
			
			// Caches each BAR-type building's kitchen comfort value once the type table is up to
			// date.
			for(int i = 0; i < apdat_.map_.modelTypeTable_[ChipModel.TYPE.BAR].elementCount; i++) {
				Building seat = (Building)apdat_.map_.modelTypeTable_[ChipModel.TYPE.BAR].elementData[i];
				seat.kitchenComfortable_ = seat.GetKitchenComfortable();
			}
			
			//////////// 床などを敷く
			this.ResetFloor();
			
			// Merge pass over ground models with the MERGE flag: GetMergeFrame returns -1 when the
			// model has no joint chip, which only resets the frame to 0; otherwise the ground
			// model is swapped for its jointMapChip_ model and given the returned frame.
			for(int yi = 0; yi < mapchips_.Length; yi++) {
				for(int xi = 0; xi < mapchips_[yi].Length; xi++) {
					MapChip mc = mapchips_[yi][xi];
					if(mc == null)
						continue;
					
					if(mc.groundModel_ == -1 || !apdat_.chipModels_[mc.groundModel_].Check(ChipModel.CF.MERGE))
						continue;
					
					int frame = this.GetMergeFrame(xi, yi, mc.groundModel_);
					if(frame == -1) {
						mc.groundFrame_ = 0;
					}
					else {
						mc.groundModel_ = (short) apdat_.chipModels_[mc.groundModel_].jointMapChip_;
						mc.groundFrame_ = (short) frame;
					}
				}
			}

            // Each building recomputes its effect on its surroundings, and both fukidashi numbers
            // are reset to -1.
            for (int i = 0; i < buildings_.elementCount; i++) {
                Building b = (Building)buildings_.elementData[i];
                b.UpdateAroundInfluence(true);
                b.drawFukidashiNo_ = b.fukidashiNo_ = -1;
            }

            // Rebuilt from scratch rather than through UpdateBuildingList, since buildings may
            // have been added or removed since the last check.
            this.updateBuildings_ = new FastVector();
            for (int i = 0; i < buildings_.elementCount; i++) {
                Building b = (Building)buildings_.elementData[i];
                if (b.IsUpdatePossible()) {
                    this.updateBuildings_.AddElement(b);
                }
            }

			// Buckets are filled after the floors and merge frames above because their rectangles
			// depend on them.
			this.CreateBspList();
			this.UpdateLaneChains();
			this.UpdateSeatCookDistance();

			apdat_.frmGame_.ResetOffscreen();
		}
		
		/// <summary>
		/// Finds the lot by scanning inward: the first column from the left, the last from the
		/// right, the first row from the top and the last from the bottom that contain a WALL-type
		/// chip. It expects at least one wall in the grid and non-null cells, and the marking loop
		/// below reads the ring one cell outside the final bounds.
		/// </summary>
		public void UpdateLotMap() {
			int wnum = this.GetWidthNum();
			int hnum = this.GetHeightNum();
			
			// 確定範囲の調査
			// left
			this.lotLeft_ = 0;
			for( ; this.lotLeft_ < wnum; this.lotLeft_++) {
				bool hit = false;
				for(int j = 0; j < hnum; j++) {
					if(this.mapchips_[j][this.lotLeft_].GetModelType() == ChipModel.TYPE.WALL) {
						hit = true;
						break;
					}
				}
				if(hit)
					break;
			}
			
			// right
			this.lotRight_ = wnum - 1;
			for( ; this.lotRight_ >= 0; this.lotRight_--) {
				bool hit = false;
				for(int j = 0; j < hnum; j++) {
					if(this.mapchips_[j][this.lotRight_].GetModelType() == ChipModel.TYPE.WALL) {
						hit = true;
						break;
					}
				}
				if(hit)
					break;
			}
			
			// top
			this.lotTop_ = 0;
			for( ; this.lotTop_ < hnum; this.lotTop_++) {
				bool hit = false;
				for(int j = 0; j < wnum; j++) {
					if(this.mapchips_[this.lotTop_][j].GetModelType() == ChipModel.TYPE.WALL) {
						hit = true;
						break;
					}
				}
				if(hit)
					break;
			}
			
			// bottom
			this.lotBottom_ = hnum - 1;
			for( ; this.lotBottom_ >= 0; this.lotBottom_--) {
				bool hit = false;
				for(int j = 0; j < wnum; j++) {
					if(this.mapchips_[this.lotBottom_][j].GetModelType() == ChipModel.TYPE.WALL) {
						hit = true;
						break;
					}
				}
				if(hit)
					break;
			}
			
			// Moves each bound from the wall line to the first cell inside it; walls in columns 10
			// and 40 give lotLeft_ 11 and lotRight_ 39.
			this.lotLeft_++;
			this.lotTop_++;
			this.lotRight_--;
			this.lotBottom_--;
			
			// Allocated once at grid size; later calls only reset it to -1 with ArrayInit.
			if(this.lotMap_ == null) {
				this.lotMap_ = JTool.MakeArray<int[][]>(new int[]{this.GetHeightNum(), this.GetWidthNum()});
			}
			
			// 確定範囲の調査
			AppData.ArrayInit(this.lotMap_, -1);
			// Covers the lot plus its wall ring; STAIRS_UP cells are skipped and keep -1.
			for(int yi = this.lotTop_ - 1; yi <= this.lotBottom_ + 1; yi++) {
				for(int xi = this.lotLeft_ - 1; xi <= this.lotRight_ + 1; xi++) {
					MapChip mapchip = this.mapchips_[yi][xi];
					
					int model = mapchip.groundModel_;
					int value = -1;
					
					if(mapchip.GetModelId() == ChipModel.MODEL.STAIRS_UP)
						continue;
					
					if(mapchip.GetModelType() == ChipModel.TYPE.WALL || mapchip.GetModelId() == ChipModel.MODEL.DOOR) {
						value = 1;
					}
					else if(mapchip.GetModelType() == ChipModel.TYPE.DOOR
							|| model != -1 && apdat_.chipModels_[model].type_ == ChipModel.TYPE.DOOR
					) {
						value = 0;
					}
					
					this.lotMap_[yi][xi] = value;
				}
			}
		}

		/// <summary>
		/// Sets up entry points once, then on every call pushes entries and exits off screen and
		/// recomputes exit weights and door distances. It reads modelTable_ and the view rectangle,
		/// so UpdateModelTable and UpdateViewRange must run first.
		/// </summary>
		public void UpdateEntryPoint() {
			if (this.entryPoint_ == null) {
				this.entryPoint_ = new EntryPoint[ENTRY_POINT.Length];
				for (int i = 0; i < this.entryPoint_.Length; i++) {
					EntryPoint point = this.entryPoint_[i] = new EntryPoint();
					point.from_ = ENTRY_POINT[i];

					FastVector temp = new FastVector();
					for (int j = 0; j < EXIT_POINT.Length; j++) {
						// An exit is left out when its direction is opposite the entry's ((d + 2)
						// % 4), and also for entry direction 0 with exit direction 1 and entry
						// direction 3 with exit direction 2. Example: the entry with direction 3
						// drops exits with directions 1 and 2 and keeps those with 0 and 3.
						if (ENTRY_POINT[i][2] == 0 && EXIT_POINT[j][2] == 1) continue;
						if (ENTRY_POINT[i][2] == 3 && EXIT_POINT[j][2] == 2) continue;
						if ((ENTRY_POINT[i][2] + 2) % 4 == EXIT_POINT[j][2]) continue;
						temp.AddElement(EXIT_POINT[j]);
					}
					
					// to_ and from_ hold references to the static rows, not copies, so the
					// in-place ScreenOut updates below are seen through them.
					point.to_ = new int[temp.elementCount][];
					for (int j = 0; j < point.to_.Length; j++) {
						point.to_[j] = (int[])temp.elementData[j];
					}

					point.toRatio_ = new int[point.to_.Length];
				}
			}
			
			// 入場座標をスクリーンアウトさせる。
			for (int i = 0; i < ENTRY_POINT.Length; i++) {
				// Entries move in the direction opposite their own direction index and exits along
				// theirs, each until the cell centre leaves the view; the result is copied at once
				// because ScreenOut returns a shared buffer.
				int bi = ((ENTRY_POINT[i][2] + 2) % 4);
				int[] s = this.ScreenOut(ENTRY_POINT[i][0], ENTRY_POINT[i][1], bi);
				
				ENTRY_POINT[i][0] = s[0];
				ENTRY_POINT[i][1] = s[1];
			}
			
			// 退場座標をスクリーンアウトさせる。
			for (int i = 0; i < EXIT_POINT.Length; i++) {
				int[] s = this.ScreenOut(EXIT_POINT[i][0], EXIT_POINT[i][1], EXIT_POINT[i][2]);
				
				EXIT_POINT[i][0] = s[0];
				EXIT_POINT[i][1] = s[1];
			}

			// (退店へ立ち寄る可能性 / 退店への移動個別時間） を output とした相対比率
			for (int i = 0; i < this.entryPoint_.Length; i++) {
				EntryPoint ep = this.entryPoint_[i];
				for (int j = 0; j < ep.to_.Length; j++) {
					int dist = JMath.Abs(ep.from_[0] - ep.to_[j][0]) + JMath.Abs(ep.from_[1] - ep.to_[j][1]);
					if (ep.from_[0] == ep.to_[j][0] || ep.from_[1] == ep.to_[j][1]) {
						dist = dist / 2;
					}
					ep.toRatio_[j] = AppData.ClampMin(dist, 1);
				}

				int avg = AppData.Avg(ep.toRatio_) / 2;
				for (int j = 0; j < ep.toRatio_.Length; j++) {
					ep.toRatio_[j] = AppData.ClampMin((avg - ep.toRatio_[j]) * Map.ONE_STEP_COST, 1);
				}
			}

			/* 入り口距離 */
			FastVector doors = this.modelTable_[ChipModel.MODEL.DOOR];
			for (int i = 0; i < this.entryPoint_.Length; i++) {
				EntryPoint ep = this.entryPoint_[i];
				ep.dist_ = Int32.MaxValue;
				for (int j = 0; j < doors.elementCount; j++) {
                    Building door = (Building)doors.elementData[j];
                    if (door.buildWait_ > 0)
                        continue;
					int dist = JMath.Abs(door.mapchip_.xi_ - ep.from_[0]) + JMath.Abs(door.mapchip_.yi_ - ep.from_[1]);
					if (dist < ep.dist_) {
						ep.dist_ = dist;
					}
				}
			} 
		}

		/// <summary>
		/// Steps from (xi, yi) one cell at a time in moveDir while that cell's centre lies inside
		/// the view rectangle. It stops at the first cell outside the view, or before a step that
		/// would leave the grid, so at the grid edge the result may still be on screen. The
		/// returned array is shared and overwritten by the next call.
		/// </summary>
		private int[] ScreenOut(int xi, int yi, int moveDir) {
			int vx = apdat_.map_.viewX_;
			int vy = apdat_.map_.viewY_;
			int vw = apdat_.map_.viewW_;
			int vh = apdat_.map_.viewH_;
			
			this.screenOutscreenOut_tmp[0] = xi;
			this.screenOutscreenOut_tmp[1] = yi;
			while(true) {
				int[] xy = apdat_.GetCellCenter(this.screenOutscreenOut_tmp[0], this.screenOutscreenOut_tmp[1]);
				if(!BririlinMath.CheckHitPointRect(xy[0], xy[1], vx, vy, vw, vh))
					break;
				
				int newx = this.screenOutscreenOut_tmp[0] + AppData.DIRECT1[moveDir][0];
				int newy = this.screenOutscreenOut_tmp[1] + AppData.DIRECT1[moveDir][1];
				if(!apdat_.map_.CheckDataRange(newx, newy)) {
				    break;
				}
						
				this.screenOutscreenOut_tmp[0] = newx;
				this.screenOutscreenOut_tmp[1] = newy;
			}
			
			return this.screenOutscreenOut_tmp;
		}
		
		/// <summary>
		/// Reads the grid: a byte width, a byte height, then per cell in row-major order a count
		/// byte. Count 0 gives a chip with model 0, frame 0. Otherwise each entry is a short model
		/// id followed by a frame byte, except that NONE has no frame byte and becomes model 0; the
		/// first entry is set as the chip's model and later ones go through AddUnderStack. Example:
		/// count 2 with (id 5, frame 1) then NONE yields SetModelId(5, 1) and AddUnderStack(0, 0).
		/// </summary>
		public void LoadMap(byte[] source) {
            this.loading_ = true;
            ByteArrayInputStream stream = null;
            try {
                stream = new ByteArrayInputStream(source);

                int wi = StreamUtil.ReadByte(stream);
                int hi = StreamUtil.ReadByte(stream);

                // Replaces any previous grid; every cell gets a MapChip, so after LoadMap none is
                // null.
                this.mapchips_ = JTool.MakeArray<MapChip[][]>(new int[]{hi, wi});
                for(int yi = 0; yi < this.mapchips_.GetLength(0); yi++) {
                    for(int xi = 0; xi < this.mapchips_[yi].Length; xi++) {
                        int mapChipNum = StreamUtil.ReadByte(stream);
                        if(mapChipNum == 0) {
                            this.mapchips_[yi][xi] = new MapChip(xi, yi);
                            this.mapchips_[yi][xi].SetModelId(0, 0);
                        }
                        else {
                            bool first = true;
                            this.mapchips_[yi][xi] = new MapChip(xi, yi);
                            this.mapchips_[yi][xi].SetModelId(0, 0);
                            for(int j = 0; j < mapChipNum; j++) {
                                int modelId = StreamUtil.ReadShort(stream);
                                int frame = 0;
                                if(modelId == ChipModel.MODEL.NONE) {
                                    modelId = 0;
                                }
                                else {
                                    frame = StreamUtil.ReadByte(stream);
                                }

                                if(first) {
                                    this.mapchips_[yi][xi].SetModelId(modelId, frame);
                                    first = false;
                                }
                                else {
                                    this.mapchips_[yi][xi].AddUnderStack(modelId, frame);
                                }
                            }
                        }
                    }
                }
            }
            finally {
                if (stream != null)
                    stream.Close();
                stream = null;

                this.loading_ = false;
            }

        }
		
		/**
		* 画面の表示範囲を求めます。
		*/
		public void UpdateViewRange() {
			// 左上
			int leftX = this.lotLeft_ - 1;
			// Horizontally the range includes the wall columns just outside the lot, vertically
			// only the lot rows; GetViewRange then adds padding.
			int topY = this.lotTop_;
			// 右下
			int rightX = this.lotRight_ + 1;
			int bottomY = this.lotBottom_;
			
			int[] viewrange = this.GetViewRange(leftX, topY, rightX, bottomY);
			this.viewX_ = viewrange[0];
			this.viewY_ = viewrange[1];
			this.viewW_ = viewrange[2];
			this.viewH_ = viewrange[3];
		}
		
		/**
		* @param l 左側の範囲です。
		* @param t 上側の範囲です。
		* @param r 右側の範囲です。
		* @param b 下側の範囲です。
		* @return [0]左端の座標、[1]上端の座標、[2]横幅、[3]縦幅
		*/
		private int[] GetViewRange(int l, int t, int r, int b) {
			// Turns a cell rectangle into a pixel rectangle: isometric x of cells (l, b) and (r,
			// t), isometric y of cells (l, t) and (r, b), padded by 60 on the left, 120 on the
			// right, 60 on top and 60 at the bottom. Example: left 100, right 500, upper 50, lower
			// 300 give x 40, width 580, y -10, height 370. The result is a shared buffer.
			int left = Int32.MaxValue;
			int upper = Int32.MaxValue;
			int right = Int32.MinValue;
			int lower = Int32.MinValue;
			
			left = apdat_.GetIsometricX(l, b);
			right = apdat_.GetIsometricX(r, t) + 60;
			upper = apdat_.GetIsometricY(l, t);
			lower = apdat_.GetIsometricY(r, b) + Map.STEP_X;
			
			// 木が見切れるように調整
			left -= 60;
			right += 60;
			upper -= 60;
			lower += Map.STEP_X;
			
			this.getViewRange_tmp[0] = left;
			this.getViewRange_tmp[1] = upper;
			this.getViewRange_tmp[2] = right - this.getViewRange_tmp[0];
			this.getViewRange_tmp[3] = lower - this.getViewRange_tmp[1];
			
			return this.getViewRange_tmp;
		}

		/// <summary>
		/// Width is taken from row 0; a grid with no rows gives 0.
		/// </summary>
		public int GetWidthNum() {
			if(this.mapchips_.Length > 0)
				return this.mapchips_[0].Length;
			return 0;
		}

		public int GetHeightNum() {
			return this.mapchips_.Length;
		}
		
		/**
		* セーブ用のメソッドです。
		*/
		public void Serialize(OutputStream os) {
            // Save layout: width byte, height byte, a bitmask written through StreamUtil.Write,
            // the data of each non-null chip inside MY_AREA in row-major order, then a short
            // building count and each building. The mask array is sized for the whole grid but
            // only the first 400 bits, one per MY_AREA cell, are used: bit pos is set when that
            // cell exists. Example: cell (14, 16) is bit 0 and cell (14, 17) is bit 20, byte 2 bit
            // 4. Deserialize reads in the same order.
            byte[] b = new byte[(this.mapchips_.Length * this.mapchips_[0].Length + 7) / 8];

            int pos = 0;
            for (int i = Map.MY_AREA[1]; i <= Map.MY_AREA[3]; i++) {
                for (int j = Map.MY_AREA[0]; j <= Map.MY_AREA[2]; j++) {
                    if (this.mapchips_[i][j] != null) {
                        b[pos / 8] = (byte)(b[pos / 8] | (1 << pos % 8));
                    }
                    pos++;
                }
            }

            // The sbyte cast keeps only the low byte of each size.
            StreamUtil.WriteByte(os, (sbyte)this.mapchips_[0].Length);
            StreamUtil.WriteByte(os, (sbyte)this.mapchips_.Length);
            StreamUtil.Write(os, b, true);

            for (int yi = Map.MY_AREA[1]; yi <= Map.MY_AREA[3]; yi++) {
                for (int xi = Map.MY_AREA[0]; xi <= Map.MY_AREA[2]; xi++) {
                    if (this.mapchips_[yi][xi] != null) {
                        this.mapchips_[yi][xi].Serialize(os);
                    }
                }
            }

            StreamUtil.WriteShort(os, (short)this.buildings_.elementCount);
            for (int i = 0; i < this.buildings_.elementCount; i++) {
                Building b1 = (Building)this.buildings_.elementData[i];
                b1.Serialize(os);
            }
		}
		
		/// <summary>
		/// Reads what Serialize wrote into the existing grid, so mapchips_ must already cover
		/// MY_AREA. For a set mask bit the cell is replaced by a new MapChip that reads its data;
		/// for a clear bit the cell is left as it was. Buildings are created in saved order and
		/// humans met while reading them are gathered in deserializeHumans_. Setup is not called
		/// here; DeserializeFinal must follow.
		/// </summary>
		public void Deserialize(InputStream stream) {
			try{
				this.loading_ = true;
				
				AppData.Gc();
				this.buildings_ = new FastVector();
				this.updateBuildings_ = new FastVector();
				this.invalidBuildings_ = new FastVector();
                this.deserializeHumans_ = new FastVector();
				
				sbyte wi = StreamUtil.ReadByte(stream);
				sbyte hi = StreamUtil.ReadByte(stream);
                byte[] b = StreamUtil.Read(stream, true);

                for (int yi = Map.MY_AREA[1], pos = 0; yi <= Map.MY_AREA[3]; yi++) {
                    for (int xi = Map.MY_AREA[0]; xi <= Map.MY_AREA[2]; xi++, pos++) {
                        if ((b[pos / 8] & (1 << pos % 8)) != 0) {
                            this.mapchips_[yi][xi] = new MapChip(xi, yi);
                        }
                        else {
                            continue;
                        }
                        this.mapchips_[yi][xi].Deserialize(stream);
                    }
                }
				
				int nobuild = StreamUtil.ReadShort(stream);
				for(int i = 0; i < nobuild; i++) {
					Building building = new Building();
					building.Deserialize(stream, deserializeHumans_);
					this.buildings_.AddElement(building);
				}
			}
			
			finally{
				this.loading_ = false;
			}
		}
		
		/// <summary>
		/// Second load step: lets every chip and building resolve what it read, buildings getting
		/// the gathered humans, and then rebuilds derived state through Setup.
		/// </summary>
		public void DeserializeFinal() {
			for (int i = 0; i < this.mapchips_.Length; i++) {
				for (int j = 0; j < this.mapchips_[i].Length; j++) {
					if (this.mapchips_[i][j] != null) {
						this.mapchips_[i][j].DeserializeFinal();
					}
				}
			}
			for (int i = 0; i < this.buildings_.elementCount; i++) {
				Building b = (Building)this.buildings_.elementData[i];
				b.DeserializeFinal(deserializeHumans_);
			}
			this.Setup();
		}
		
		/**
		* modelTable_を更新します。
		*/
		public void UpdateModelTable() {
			// Skipped while loading_ is true; Setup calls it again afterwards. Existing lists are
			// emptied and reused rather than replaced. Buildings whose model id or type is -1 are
			// left out, and the GetMapChips cache is cleared because its arrays come from
			// modelTable_.
			if(this.loading_)
				return;

			if(this.modelTable_ == null) {
                this.modelTable_ = new FastVector[256];
			}
			for(int i = 0; i < this.modelTable_.Length; i++) {
				if(this.modelTable_[i] == null) {
					this.modelTable_[i] = new FastVector();
				}
				else {
                    this.modelTable_[i].RemoveAllElements();
				}
			}
			for(int i = 0; i < this.buildings_.elementCount; i++) {
                Building building = (Building)this.buildings_.elementData[i];
				int model = building.model_.id_;
				if(model != -1) {
                    this.modelTable_[model].AddElement(building);
				}
			}

			if(this.modelTypeTable_ == null) {
				this.modelTypeTable_ = new FastVector[64];
			}
			for(int i = 0; i < this.modelTypeTable_.Length; i++) {
				if(this.modelTypeTable_[i] == null) {
					this.modelTypeTable_[i] = new FastVector();
				}
				else {
				    this.modelTypeTable_[i].RemoveAllElements();
				}
			}
			for(int i = 0; i < this.buildings_.elementCount; i++) {
                Building building = (Building)this.buildings_.elementData[i];
                ChipModel model = building.model_;
				if(model.type_ != -1) {
					this.modelTypeTable_[model.type_].AddElement(building);
				}
			}
			
			this.ClearCache();
		}

        /// <summary>
        /// Places a model with the model's default frame_.
        /// </summary>
        public MapChip Build(int buildId, int xi, int yi, bool skipConstruction) {
            ChipModel buildModel = null;
            int frame = 0;
            if (buildId != -1) {
                buildModel = apdat_.chipModels_[buildId];
                frame = buildModel.frame_;
            }

            return Build(buildId, xi, yi, skipConstruction, frame); 
        }
		
		/**
		* マップに建物を作ります。
		* @param buildId 作りたい建物のモデルID
		* @param skipConstruction true: 工期をスキップする、 false: スキップしない
		*/
		public MapChip Build(int buildId, int xi, int yi, bool skipConstruction, int frame) {
			// Places model buildId so that (xi, yi) is the footprint cell with the largest column
			// and row. A model with the BUILD flag becomes a Building whose footprint spans
			// columns xi-(w-1)..xi and rows yi-(h-1)..yi for its frame's size, destroying any
			// building already there; other models are set directly on the chip. Returns the chip
			// at (xi, yi). Example: a 2 × 3 frame at (10, 10) covers columns 9 and 10, rows 8 to
			// 10.
			MapChip[][] mcs = this.mapchips_;
			if(mcs[yi][xi] == null) {
				mcs[yi][xi] = new MapChip(xi, yi);
				mcs[yi][xi].SetModelId(0, 0);
			}
			
			ChipModel buildModel = apdat_.chipModels_[buildId];
			MapChip mapchip = mcs[yi][xi];
			// bx, by, width and height describe the footprint of the model the chip holds now,
			// through its parent; only those cells are taken out of and put back into bspList_
			// below, and UpdateCounterTable uses the same area with a one-cell margin.
			int bx = mapchip.GetParent().xi_;
			int by = mapchip.GetParent().yi_;
			int width = mapchip.GetModel().GetWidthNum(mapchip.GetFrame());
			int height = mapchip.GetModel().GetHeightNum(mapchip.GetFrame());
			if(!this.loading_ && this.update_) {
				for(int i = 0; i < width; i++) {
					for(int j = 0; j < height; j++) {
						this.UnregistBsp(mcs[by - j][bx - i]);
					}
				}
			}
			
			///////////////////////////////// 建物の配置
			if(buildModel.Check(ChipModel.CF.BUILD)) {
				// mostParent is the root of the new footprint; every child chip points to it
				// through SetBuilding.
				Building mostParent = new Building(mapchip.xi_, mapchip.yi_);
				mostParent.SetModelId(buildModel.id_, frame);
				mostParent.buildWait_ = mostParent.buildMaxWait_ = buildModel.buildWait_;
				
				this.buildings_.AddElement(mostParent);
                this.UpdateBuildingList(mostParent);
				
				// modelTable_を修正
				if(!loading_) {
					// While loading, the tables are left for UpdateModelTable in Setup; otherwise
					// the new building is appended and the per-flag cache cleared.
					this.modelTable_[buildModel.id_].AddElement(mostParent);
					if(buildModel.type_ != -1) {
						this.modelTypeTable_[buildModel.type_].AddElement(mostParent);
					}
					this.ClearCache();
				}
				
				int frameWidth = buildModel.GetWidthNum(frame);
				int frameHeight = buildModel.GetHeightNum(frame);
				MapChip[][] childmcs = JTool.MakeArray<MapChip[][]>(new int[]{frameHeight, frameWidth});
				for(int j = 0; j < childmcs.Length; j++) {
					for(int k = 0; k < childmcs[j].Length; k++) {
						// Children run up and left from (xi, yi): k = 0 is the leftmost column, j
						// = 0 the top row.
						int cbx = xi - (frameWidth - 1) + k; // child built xi
						int cby = yi - (frameHeight - 1) + j; // child built yi
					
						if(mcs[cby][cbx] == null) {
							mcs[cby][cbx] = new MapChip(cbx, cby);
							mcs[cby][cbx].SetModelId(0, 0);
						}
						else if(mcs[cby][cbx].GetBuilding() != null) {
							// 奥にすでに建物があったら壊す
							this.Destruct(mcs[cby][cbx]);
						}
						
						MapChip mapchip1 = mcs[cby][cbx];
						childmcs[j][k] = mapchip1;
						mapchip1.SetBuilding(mostParent);
					}
				}
				
				mostParent.mapchips_ = childmcs;
				
				// With skipConstruction, or a model with no build time, BuildEnd runs at once;
				// otherwise the building waits buildWait_ and only the route costs around it are
				// refreshed now.
				if(skipConstruction)
					mostParent.buildWait_ = 0;
				if(mostParent.buildWait_ == 0) {
					mostParent.BuildEnd(skipConstruction);
				}
				else {
					if(!this.loading_) {
						// mostParent.mapchips_[0][0] is the top-left footprint cell, which
						// UpdateNeighborRouteCost takes as its origin before growing the area by
						// one cell.
						MapChip bucket = mostParent.mapchips_[0][0];
						this.UpdateNeighborRouteCost(bucket.xi_, bucket.yi_, frameWidth, frameHeight);
					}
				}
			}
			
			// 通常モデル
			else {
				mapchip.SetModelId(buildModel.id_, frame);
				mapchip.BuildEnd(true);
			}
			
			// Re-registered after the model change so bucket membership matches the new bounding
			// rectangle.
			if(!this.loading_ && this.update_) {
				for(int i = 0; i < width; i++) {
					for(int j = 0; j < height; j++) {
						this.RegistBsp(mcs[by - j][bx - i]);
					}
				}
			}
			
			// ChangeNeighborChips runs only for a chip still under construction.
			if(!this.loading_ && mapchip.IsConstructing()) {
				mapchip.ChangeNeighborChips();
			}
			
			if(!loading_) {
				this.UpdateCounterTable(bx - 1, by - 1, width + 2, height + 2);
			}
			return mcs[yi][xi];
		}
		
		/// <summary>
		/// Picks a frame for a joinable model at (xi, yi) from its neighbours. For each direction i
		/// of AppData.DIRECT1, bit i is set when the neighbour's joint chip and, for a chip passing
		/// CheckSpace, its ground model's joint chip both differ from this model's; a neighbour
		/// outside the grid always sets the bit. The frame is mask - 1, e.g. bits 0 and 2 give mask
		/// 5 and frame 4. A null chip returns 0 and a model without a joint chip returns -1.
		/// </summary>
		public int GetMergeFrame(int xi, int yi, int modelId) {
			MapChip[][] mcs = this.mapchips_;
			MapChip mc = mcs[yi][xi];
			
			if(mc == null)
				return 0;
			
			ChipModel model = apdat_.chipModels_[modelId];
			int merge = 0;

			if (model.jointMapChip_ == -1) {
				return -1;
			}
			
			for(int i = 0; i < AppData.DIRECT1.Length; i++) {
				int x = xi + AppData.DIRECT1[i][0];
				int y = yi + AppData.DIRECT1[i][1];
				
				int left = model.jointMapChip_;
				int right = -1;
				int right1 = -1;
				if(CheckDataRange(x, y)) {
					MapChip rightmc = mcs[y][x];
					if(rightmc != null) {
                        right = rightmc.GetModel().jointMapChip_;
					}
					if(rightmc != null && rightmc.CheckSpace() && rightmc.groundModel_ != -1) {
						right1 = apdat_.chipModels_[rightmc.groundModel_].jointMapChip_;
					}
				}
				
				if(left != right && left != right1) {
					merge = merge | (1 << (i & 31));
				}
			}
			
			// With no differing neighbour the mask is 0, so the last frame is used instead:
			// GetMaxFrame() - 1 of the seb entry at index seb % 1000 in the first chip resource.
			if(merge == 0) {
				int seb = apdat_.chipModels_[model.jointMapChip_].seb_;
                ResourceManager rm = apdat_.resChip_[0];
				return rm.seb[seb % 1000].GetMaxFrame() - 1;
			}
			
			return merge - 1;
		}
		
		/// <summary>
		/// Removes without restoring floors.
		/// </summary>
		public void Destruct(MapChip chip) {
			this.Destruct(chip, false);
		}
		
		/**
		* マップの建物を撤去します。
		*/
		public void Destruct(MapChip chip, bool notEmpty) {
			// 存在しなければリターン
			if(chip == null)
				return;
			
			// Removes whatever stands on chip's footprint. Size and parent position are read
			// before DestructEnd so the loops below still cover the removed footprint. A removed
			// DOOR is replaced cell by cell with INDOOR_NORMAL wall, frame 0 becoming 1, frame 1
			// becoming 0 and any other frame 0. With notEmpty, cells left empty get CARPET. When
			// not loading it also refreshes the offscreen image and the counters around the area.
			// A null chip does nothing.
			Building building = chip.GetBuilding();
			ChipModel model = chip.GetModel();
			MapChip[][] mcs = this.mapchips_;
			int frame = chip.GetFrame();
			int width = model.GetWidthNum(frame);
			int height = model.GetHeightNum(frame);
			int x = chip.GetParent().xi_;
			int y = chip.GetParent().yi_;

			if(!this.loading_ && this.update_) {
				for(int i = 0; i < width; i++) {
					for(int j = 0; j < height; j++) {
						this.UnregistBsp(mcs[y - j][x - i]);
					}
				}
			}
			
			if(building != null) {
				building.DestructEnd();
			}
			else {
				chip.DestructEnd();
			}
			
			if(model.id_ == ChipModel.MODEL.DOOR) {
				// ドアを撤去したら、向きを入れ替えて壁に戻す
				int type = 0;
				if(frame == 0) {
					type = 1;
				}
				else if(frame == 1) {
					type = 0;
				}
				
				for(int i = 0; i < width; i++) {
					for(int j = 0; j < height; j++) {
						int px = x - i;
						int py = y - j;
						this.Build(ChipModel.MODEL.INDOOR_NORMAL, px, py, true, type);
					}
				}
			}
			
			if(notEmpty) {
				// もしも床もなくなったら普通の床を作る
				for(int i = 0; i < width; i++) {
					for(int j = 0; j < height; j++) {
						int px = x - i;
						int py = y - j;
						if(mcs[py][px].IsEmptyChip()) {
							this.Build(ChipModel.MODEL.CARPET, px, py, true);
						}
					}
				}
			}
			
			if(!this.loading_ && this.update_) {
				for(int i = 0; i < width; i++) {
					for(int j = 0; j < height; j++) {
						this.RegistBsp(mcs[y - j][x - i]);
					}
				}
			}
			
			if(!loading_) {
				this.ChangeMapChip();
				
				this.UpdateCounterTable(x - 1, y - 1, width + 2, height + 2);
			}
		}
		
		/**
		* 指定マスからの歩数マップを探索します。
		*/
		public RouteNode[][] GetRouteMapDFS(int xi, int yi) {
			// Floods the whole grid from (xi, yi) with no cost limit.
			return this.GetRouteMapDFS(xi, yi, Int32.MaxValue, null);
		}
		
		/**
		* 指定マスからの歩数マップを探索します。
		* max が 1 以上の入力で対象マスから max コスト以内のマップを探索します。
		*/
		public RouteNode[][] GetRouteMapDFS(int xi, int yi, int max, RouteNode[][] nodeMap) {
			// Floods breadth first in rings from (xi, yi). Every reachable neighbour not yet
			// flagged gets cost c * 10 and a from link, so edge costs only decide whether a step
			// is allowed: a negative cost blocks it. Rounds stop when the queue empties or c
			// reaches max; max 3 stops after the rings at cost 10 and 20. A passed nodeMap must
			// match the grid size and is reset on each call.
			MapChip[][] mcs = this.mapchips_;
			
				int wnum = GetWidthNum();
				int hnum = GetHeightNum();
			                                           
			if(nodeMap == null) {
				if(this.routeMap_ == null || this.routeMap_.Length != hnum || this.routeMap_[0].Length != wnum) {
					this.routeMap_ = JTool.MakeArray<RouteNode[][]>(new int[]{hnum, wnum});
				}
				
				nodeMap = this.routeMap_;
			}
			
			// RouteNode objects are created once, when the first slot is still empty, and reused
			// afterwards.
			if(nodeMap[0][0] == null) {
				for(int i = 0; i < hnum; i++) {
					for(int j = 0; j < wnum; j++) {
						nodeMap[i][j] = new RouteNode(j, i);
					}
				}
			}
			
			for(int i = 0; i < hnum; i++) {
				for(int j = 0; j < wnum; j++) {
					nodeMap[i][j].fromX_ = -1;
					nodeMap[i][j].cost_ = Int32.MaxValue;
					nodeMap[i][j].flag_ = 0x00;
				}
			}
			
			nodeMap[yi][xi].cost_ = 0;
			// Flag 0x1 marks a node as reached, so each node is queued at most once.
			nodeMap[yi][xi].flag_ |= 0x1;
			
			int c = 1;
			this.routeQueueIndex_ = 0;
            this.routeQueue_[this.routeQueueIndex_] = nodeMap[yi][xi];
			this.routeQueueSize_ = 1;
			
			while(this.routeQueueSize_ > 0) {
				// 同コスト上のものを対象として処理
				for(int m = 0, n = this.routeQueueSize_; m < n; m++) {
					// Takes exactly n nodes, those queued before this round, so nodes added now
					// wait for the next round and all nodes found in one round share one cost.
					RouteNode node = this.routeQueue_[this.routeQueueIndex_];
					this.routeQueueIndex_ = (this.routeQueueIndex_ + 1) % this.routeQueue_.Length;
					this.routeQueueSize_--;
					
					for(int i = 0; i < AppData.DIRECT1.Length; i++) {
						if(mcs[node.y_][node.x_] == null) continue;
						// neighborRouteCost_[0][i] is the cost of leaving this cell in direction
						// i; only its sign matters here.
						int cost = mcs[node.y_][node.x_].neighborRouteCost_[0][i];
						
						// 行けない。つまり壁。
						if(cost < 0) {
							continue;
						}
						
						int x = node.x_ + AppData.DIRECT1[i][0];
						int y = node.y_ + AppData.DIRECT1[i][1];
						RouteNode routeNode = nodeMap[y][x];
						
						if((routeNode.flag_ & 0x1) != 0)
							continue;
						
						if(cost != -1) {
							routeNode.fromX_ = node.x_;
							routeNode.fromY_ = node.y_;
							routeNode.cost_ = c * Map.ONE_STEP_COST;
							routeNode.flag_ |= 0x1;
						
							this.routeQueue_[(this.routeQueueIndex_ + this.routeQueueSize_) % this.routeQueue_.Length] = routeNode;
							this.routeQueueSize_++;
						}
						
						else {
							routeNode.flag_ |= 0x1;
						}
					}
				}
				
				c++;
				// The round just finished assigned (c - 1) * 10 after this increment.
				if(c >= max)
					break;
			}
			
			return nodeMap;
		}
		
		/**
		* 経路探索で最も有効なアルゴリズムを用いて最短の2次配列を返します。
		* @param xi 目的地X
		* @param yi 目的地Y
		*/
		public RouteNode[][] GetRouteMap(int xi, int yi) {
			return this.GetRouteMap(xi, yi, -1, -1, -1, false);
		}
		
		public RouteNode[][] GetRouteMap(int xi, int yi, int priorityDir) {
			return this.GetRouteMap(xi, yi, -1, -1, priorityDir, false);
		}
		
		/**
		* 経路探索で最も有効なアルゴリズムを用いて最短の2次配列を返します。
		* @param xi1 始点X
		* @param yi1 始点Y
		* @param xi2 目的地X
		* @param yi2 目的地Y
		*/
		public RouteNode[][] GetRouteMap(int xi1, int yi1, int xi2, int yi2) {
			return this.GetRouteMap(xi1, yi1, xi2, yi2, -1, false);
		}
		
		public RouteNode[][] GetRouteMap(int xi1, int yi1, int xi2, int yi2, bool force) {
			return this.GetRouteMap(xi1, yi1, xi2, yi2, -1, force);
		}
		
		/**
		* 経路探索で最も有効なアルゴリズムを用いて最短の2次配列を返します。
		* @param xi1 始点X
		* @param yi1 始点Y
		* @param xi2 目的地X
		* @param yi2 目的地Y
		* @param priorityDir これから行く方角
		*/
		public RouteNode[][] GetRouteMap(int xi1, int yi1, int xi2, int yi2, int priorityDir) {
			return this.GetRouteMap(xi1, yi1, xi2, yi2, priorityDir, false);
		}
		
		public RouteNode[][] GetRouteMap(int xi1, int yi1, int xi2, int yi2, int priorityDir, bool force) {
			return this.GetRouteMap(xi1, yi1, xi2, yi2, priorityDir, force, null);
		}
		
		/// <summary>
		/// Wraps _getRouteMap. When force is set, a destination is given and no goal was reached,
		/// it searches again with c3Type_ set to C3TYPE_FORCE, which allows more edges. goal
		/// receives the reached cell or (-1, -1), using a shared buffer when null. The returned map
		/// is routeMap_, overwritten by the next search, and c3Type_ is back to default on return
		/// even after an exception.
		/// </summary>
		public RouteNode[][] GetRouteMap(int xi1, int yi1, int xi2, int yi2, int priorityDir, bool force, int[] goal) {
			if(goal == null) {
				goal = this.getRouteMap_tmp;
			}
			
			try {
    			RouteNode[][] ret = this._getRouteMap(xi1, yi1, xi2, yi2, priorityDir, goal);
    			
    			if(force && xi2 != -1 && yi2 != -1) {
    				if(goal[0] == -1) {
    					this.c3Type_ = Map.C3TYPE_FORCE;
    					ret = this._getRouteMap(xi1, yi1, xi2, yi2, priorityDir, goal);
    				}
    			}
    			
    			return ret;
			}
			finally{
				this.c3Type_ = Map.C3TYPE_DEFAULT;
			}
		}

		// map.routeMap_
		private RouteNode[][] _getRouteMap(int xi1, int yi1, int xi2, int yi2, int priorityDir,
			int[] goal
		) {
			// Best-first search from (xi1, yi1) towards (xi2, yi2), ordered by cost plus a
			// distance estimate over neighborRouteCost_ edges. The destination counts as reached
			// at any cell of the destination building's footprint, or of the ring around it
			// (corners excluded) that its edges allow. The chosen goal cell is written to goal and
			// flagged 0x8; callers follow fromX_/fromY_ back from it. Flags: 0x1 taken from the
			// queue, 0x2 in the queue, 0x4 goal area, 0x8 chosen goal.
			MapChip[][] mcs = this.mapchips_;
			int wnum = GetWidthNum();
			int hnum = GetHeightNum();
			
			if(this.routeMap_ == null || this.routeMap_.Length != hnum || this.routeMap_[0].Length != wnum) {
				this.routeMap_ = JTool.MakeArray<RouteNode[][]>(new int[]{hnum, wnum});
			}
			
			if(this.routeMap_[0][0] == null) {
				for(int i = 0; i < hnum; i++) {
					for(int j = 0; j < wnum; j++) {
						this.routeMap_[i][j] = new RouteNode(j, i);
					}
				}
			}
			
			// Every node starts unreached with cost and hcost at Int32.MaxValue, so any real path
			// compares lower.
			for(int i = 0; i < hnum; i++) {
				for(int j = 0; j < wnum; j++) {
					RouteNode node = this.routeMap_[i][j];
					node.fromX_ = -1;
					node.cost_ = node.hcost_ = Int32.MaxValue;
					node.flag_ = 0x00;
				}
			}
			
			// 目的地の建物の通行止めを無視して、通行止めと同じだと思って動く
			int xaliasLimit = Int32.MaxValue;
			int xaliasBx = 0;
			int xaliasBy = 0;
			int xaliasNumX = 1;
			int xaliasNumY = 1;
			
			// Goal area: a box around the parent of the destination chip, one cell wider on each
			// side than its model's footprint, with corners left out; it starts at column
			// parent.xi_ - width and row parent.yi_ - height. With no destination, or an empty
			// destination cell, no goal area is built.
			if(xi2 != -1) {
				MapChip xaliasNode = this.mapchips_[yi2][xi2];
				if(xaliasNode != null) {
					xaliasNode = xaliasNode.GetParent();
					this.routeMap_[yi2][xi2].flag_ |= 0x04;
					xaliasNumX = 3;
					xaliasNumY = 3;
					
					if(xaliasNode != null) {
						ChipModel dm = xaliasNode.GetModel();
						
						xaliasNumX = dm.GetWidthNum(xaliasNode.GetFrame()) + 2;
						xaliasNumY = dm.GetHeightNum(xaliasNode.GetFrame())+ 2;
					}
					
					// Example: a 2 × 1 footprint with parent at (10, 5) gives a 4 × 3 box from (8,
					// 4) to (11, 6); footprint cells (9, 5) and (10, 5) are goal cells and the
					// ring cells are checked below.
					xaliasBx = xaliasNode.xi_ - (xaliasNumX - 2);
					xaliasBy = xaliasNode.yi_ - (xaliasNumY - 2);
					
					for(int i = 0; i < xaliasNumY; i++) {
						for(int j = 0; j < xaliasNumX; j++) {
							if((i == 0 || i == xaliasNumY - 1) && (j == 0 || j == xaliasNumX - 1)) continue;
							
							int x = xaliasBx + j;
							int y = xaliasBy + i;
							
							if(y < 0 || this.routeMap_.Length <= y || x < 0 || this.routeMap_[y].Length <= x)
								continue;
							
							if(1 <= i && i <= xaliasNumY - 2 && 1 <= j && j <= xaliasNumX - 2) {
								this.routeMap_[y][x].flag_ |= 0x04;
							}
							else {
								// dir is 3, 1, 0 or 2 for the left, right, top or bottom side, and
								// around is the neighbour in direction (dir + 2) % 4. The ring
								// cell joins the goal area when around allows the step in
								// direction dir in the row chosen by c3Type_; if row 0 allows it
								// too the edge counts 0, otherwise its cost. xaliasLimit keeps the
								// smallest, or 0 when no ring cell qualifies, and is later
								// subtracted when arriving across a blocked edge.
								int type = 0;
								if(c3Type_ == Map.C3TYPE_FORCE) type = 1;
								
								int dir = -1;
								if(j == 0) dir = 3;
								else if(j == xaliasNumX - 1) dir = 1;
								else if(i == 0) dir = 0;
								else dir = 2;
								
								MapChip around = mcs[y + AppData.DIRECT1[(dir + 2) % 4][1]][x + AppData.DIRECT1[(dir + 2) % 4][0]];
								int cost = around.neighborRouteCost_[type][dir];
								if(cost >= 0 && around != null) {
									this.routeMap_[y][x].flag_ |= 0x04;
									// 壁っぽい建物には、ドアがあることにしたいが
									if(around.neighborRouteCost_[0][dir] >= 0) {
										cost = 0;
									}
									
									if(cost < xaliasLimit) {
										xaliasLimit = cost;
									}
								}
							}
						}
					}
					
					if(xaliasLimit == Int32.MaxValue) {
						xaliasLimit = 0;
					}
				}
			}
			////////////////
			
			this.routeMap_[yi1][xi1].cost_ = 0;
			this.routeMap_[yi1][xi1].hcost_ = 0;
			
			this.routeQueueIndex_ = 0;
			this.routeQueue_[this.routeQueueIndex_] = this.routeMap_[yi1][xi1];
			this.routeQueueSize_ = 1;
			
			// 処理
			bool update = false;
			int bestLength = Int32.MaxValue;
			RouteNode bestNode = null;
			
            // If the search starts inside the goal area, that start is already a candidate of
            // length 0, plus an adjustment on the ring: when the neighbour on the building side
            // has a negative row-0 cost back towards the cell, that neighbour's cost in the
            // c3Type_ row minus xaliasLimit is added.
            if ((this.routeMap_[yi1][xi1].flag_ & 0x04) != 0) {
                RouteNode node2 = this.routeMap_[yi1][xi1];
                int cost2 = 0;
				
                if (node2.x_ == xaliasBx || node2.x_ == xaliasBx + xaliasNumX - 1 || node2.y_ == xaliasBy || node2.y_ == xaliasBy + xaliasNumY - 1) {
                    int dir = 0;
                    if (node2.x_ == xaliasBx) {
                        dir = 1;
                    }
                    else if (node2.y_ == xaliasBy) {
                        dir = 2;
                    }
                    else if (node2.x_ == xaliasBx + xaliasNumX - 1) {
                        dir = 3;
                    }
				    
				    int type1 = 0;
				    if(c3Type_ == Map.C3TYPE_FORCE) type1 = 1;
				    
				    MapChip around1 = mcs[node2.y_ + AppData.DIRECT1[dir][1]][node2.x_ + AppData.DIRECT1[dir][0]];
				    if(around1 != null && around1.neighborRouteCost_[0][(dir + 2) % 4] < 0) {
                        cost2 = around1.neighborRouteCost_[type1][(dir + 2) % 4] - xaliasLimit;
                    }
                }
                bestLength = cost2 + node2.cost_;
                bestNode = node2;
            }
			////////////////
			
			while(this.routeQueueSize_ > 0) {
				// The queue is kept sorted by hcost_, so the head is the cheapest estimate.
				RouteNode node1 = this.routeQueue_[this.routeQueueIndex_];
				this.routeQueueIndex_ = (this.routeQueueIndex_ + 1) % this.routeQueue_.Length;
				this.routeQueueSize_--;
				
				node1.flag_ &= ~(0x02);
				node1.flag_ |= 0x01;

				// A head with infinite cost means nothing reachable remains.
				if(node1.cost_ == Int32.MaxValue)
					break;
					
				if((node1.flag_ & 0x04) != 0) {
					update = true;
				}
				
				// Stops once some goal-area node has left the queue and the best candidate length
				// is no more than the current node's cost.
				if(bestLength <= node1.cost_ && update) {
					break;
				}
				
				for(int i = 0; i < AppData.DIRECT3.Length; i++) {
					MapChip mapchip = mcs[node1.y_][node1.x_];
					if(mapchip == null) continue;
					int cost = mapchip.neighborRouteCost_[0][AppData.DIRECT3_DIR[i]];
					
					// Row 0 holds the normal edge costs and blocks with negative values only in
					// default mode; row 1 blocks in both modes and gives the step cost.
					if(cost < 0 && c3Type_ == Map.C3TYPE_DEFAULT) {
						continue;
					}
					
					int cost1 = mapchip.neighborRouteCost_[1][AppData.DIRECT3_DIR[i]];
					if(cost1 < 0) {
						continue;
					}
					
					int x = node1.x_ + AppData.DIRECT3[i][0];
					int y = node1.y_ + AppData.DIRECT3[i][1];

					// 曲がるよりまっすぐ進む方が好まれるようにしたい
					if (node1.fromX_ != -1) {
						// Turning costs one extra unit, so of two otherwise equal routes the
						// straighter wins; at the start, with no previous step, leaving in a
						// direction other than priorityDir costs the extra unit instead.
						if (x - node1.x_ != node1.x_ - node1.fromX_ || y - node1.y_ != node1.y_ - node1.fromY_) {
							cost1++;
						}
					}
					// 開始地点（priorityDir）はスタートダッシュ評価
					else if (priorityDir != -1) {
						if (AppData.DIRECT3_DIR[i] != priorityDir) {
							cost1++;
						}
					}

					int costadd = node1.cost_ + cost1;
					int hcostadd = 0;

					if (xi2 != -1) {
						int dx = x - xi2;
						if (dx < 0) dx = -dx;
						int dy = y - yi2;
						if (dy < 0) dy = -dy;
						
						// Estimate of 30 per cell of Manhattan distance: two columns and one row
						// away gives (2 + 1) * 10 * 3 = 90; with no destination it is 0 and the
						// search is a plain cost flood.
						hcostadd = (dx + dy) * Map.ONE_STEP_COST * 3;
					}

					RouteNode node = this.routeMap_[y][x];
					// Uses <= so an equal estimate also replaces the from link; nodes already
					// taken from the queue are not excluded and can be queued again.
					if(costadd + hcostadd <= node.hcost_) {
						node.fromX_ = node1.x_;
						node.fromY_ = node1.y_;
						node.cost_ = costadd;
						node.hcost_ = costadd + hcostadd;

						// For a goal-area node the candidate length is its cost plus the same
						// blocked-edge adjustment as for the start node; the smallest becomes
						// bestNode.
						if((node.flag_ & 4) != 0) {
                            int tm = 0;	// 一時的なworkingcost
                            if (node.x_ == xaliasBx || node.x_ == xaliasBx + xaliasNumX - 1 || node.y_ == xaliasBy || node.y_ == xaliasBy + xaliasNumY - 1) {
                                int dir1 = 0;
								if(node.x_ == xaliasBx) {
									dir1 = 1;
								}
								else if(node.y_ == xaliasBy) {
									dir1 = 2;
								}
								else if(node.x_ == xaliasBx + xaliasNumX - 1) {
									dir1 = 3;
								}
    				    	    
    				    	    int type2 = 0;
    				    	    if(c3Type_ == Map.C3TYPE_FORCE) type2 = 1;
    				    	    
    				    	    MapChip around2 = mcs[node.y_ + AppData.DIRECT1[dir1][1]][node.x_ + AppData.DIRECT1[dir1][0]];
    				    	    if(around2 != null && around2.neighborRouteCost_[0][(dir1 + 2) % 4] < 0) {
                                    tm = around2.neighborRouteCost_[type2][(dir1 + 2) % 4] - xaliasLimit;
                                }
                            }
                            tm += node.cost_;

							if(tm < bestLength) {				        
								bestLength = tm;
								bestNode = node;
							}
						}
						
						// Not queued yet: insertion from the tail, moving each entry with a higher
						// hcost_ one slot back, so equal estimates keep arrival order.
						if((node.flag_ & 2) == 0) {
							int m = this.routeQueueSize_ - 1;
							for(; m >= 0; m--) {
								RouteNode node1a = this.routeQueue_[(this.routeQueueIndex_ + m) % this.routeQueue_.Length];
								if(node.hcost_ >= node1a.hcost_)
									break;
								else
									this.routeQueue_[(this.routeQueueIndex_ + m + 1) % this.routeQueue_.Length] = node1a;
							}
						
							this.routeQueue_[(this.routeQueueIndex_ + m + 1) % this.routeQueue_.Length] = node;
							this.routeQueueSize_++;
							node.flag_ |= 0x2;
						}
						else {
                            // ちゃんとソートする
							int m = 0;
							// Already queued with a new estimate: m is the first slot whose hcost_
							// is not below the node's, n the node's present slot, entries m..n-1
							// shift back one and the node goes into m. Example: hcosts [40, 50,
							// 70] with the 70 node dropping to 45 give [40, 45, 50].
							for(; m < this.routeQueueSize_; m++) {
								RouteNode mcost = this.routeQueue_[(this.routeQueueIndex_ + m) % this.routeQueue_.Length];
								if(node.hcost_ <= mcost.hcost_) {
									break;
								}
							}
							int n = m;
							for(; n < this.routeQueueSize_; n++) {
								RouteNode node1a = this.routeQueue_[(this.routeQueueIndex_ + n) % this.routeQueue_.Length];
								if(node == node1a) break;
							}
							for(int j = n - 1; j >= m; j--) {
								this.routeQueue_[(this.routeQueueIndex_ + j + 1) % this.routeQueue_.Length] = this.routeQueue_[(this.routeQueueIndex_ + j) % this.routeQueue_.Length];
							}
							this.routeQueue_[(this.routeQueueIndex_ + m) % this.routeQueue_.Length] = node;
						}
					}
				}
			}
			
			// goal becomes (-1, -1) when no goal-area cell was chosen; GetRouteMap uses that to
			// decide on a retry.
			goal[0] = goal[1] = -1;
			if(bestNode != null) {
				bestNode.flag_ |= 0x8;
				goal[0] = bestNode.x_;
				goal[1] = bestNode.y_;
			}
			
			return this.routeMap_;
		}
		
		/// <summary>
		/// Returns all buildings whose model passes Check(flag), collected from modelTable_, and
		/// caches the array per flag in cache_ until ClearCache; repeated calls with one flag
		/// return the same array object.
		/// </summary>
		public Building[] GetMapChips(int flag) {
			for(int i = 0; i < this.cache_.elementCount; i++) {
				object[] a = (object[])this.cache_.elementData[i];
				if(((JInteger)a[0]).IntValue() == flag) {
					return (Building[])a[1];
				}
			}
			
			FastVector temp = new FastVector();
			for(int i = 0; i < apdat_.chipModels_.Length; i++) {
				if(apdat_.chipModels_[i] == null)
					continue;
				if(!apdat_.chipModels_[i].Check(flag))
					continue;
				
				for(int j = 0; j < this.modelTable_[i].elementCount; j++) {
					temp.AddElement(this.modelTable_[i].elementData[j]);
				}
			}
			
			Building[] buildings = apdat_.BuildingFastVectorToArray(temp);
			
			this.cache_.AddElement(new object[]{new JInteger(flag), buildings});
			
			return buildings;
		}
		
		/// <summary>
		/// Converts the type list on every call, without caching.
		/// </summary>
		public Building[] GetTypeMapChips(int type) {
			return apdat_.BuildingFastVectorToArray(this.modelTypeTable_[type]);
		}
		
		/// <summary>
		/// False outside the grid; inside, true only where lotMap_ holds 0 or 1.
		/// </summary>
		public bool CheckLot(int xi, int yi) {
			if(!this.CheckDataRange(xi, yi))
				return false;
			
			return this.lotMap_[yi][xi] != -1;
		}
		
		public bool CheckDataRange(int xi, int yi) {
			return 0 <= yi && yi < this.mapchips_.Length
				&& 0 <= xi && xi < this.mapchips_[yi].Length
			;
		}
		
		/**
		* キャッシュを削除する
		*/
		public void ClearCache() {
			this.cache_.RemoveAllElements();
		}
		
		/**
		* 画面上にある建物を取得します
		*/
		public MapChip GetMapChip(float x, float y) {
			// Converts a screen point to a cell and returns the parent chip of whatever covers it,
			// so any cell of a multi-cell building yields its root chip; null outside the grid or
			// on an empty slot.
			int[] t = this.GetCellLocation(x, y);
			if(this.CheckDataRange(t[0], t[1])) {
				MapChip mapchip = this.mapchips_[t[1]][t[0]];
				return mapchip == null ? null : mapchip.GetParent();
			}
			else {
				return null;
			}
		}
		
		/// <summary>
		/// Like the overload above, but parent false returns the cell's own chip.
		/// </summary>
		public MapChip GetMapChip(float x, float y, bool parent) {
			int[] pos = this.GetCellLocation(x, y);
			if(this.CheckDataRange(pos[0], pos[1])) {
				MapChip mc = this.mapchips_[pos[1]][pos[0]];
				if(mc == null)
					return mc;
				return parent ? mc.GetParent() : mc;
			}
			else {
				return null;
			}
		}
		
		/// <summary>
		/// The building covering a screen point, or null.
		/// </summary>
		public Building GetBuilding(float x, float y) {
			MapChip mapchip = this.GetMapChip(x, y);
			if(mapchip != null)
				return mapchip.GetBuilding();
			else
				return null;
		}
		
		/**
		* マップ中のすべてのチップのneighbor[][]を更新します。
		*/
		public void UpdateNeighborChips() {
			// neighbor計算して。壁の属性を確定する
			for(int i = 0; i < this.mapchips_.Length; i++) {
				for(int j = 0; j < this.mapchips_[i].Length; j++) {
					if(this.mapchips_[i][j] != null) {
						this.mapchips_[i][j].UpdateNeighborChips();
					}
				}
			}
		}
		
		/**
		* 指定したdeckのマップ中のすべてのチップのneighbor[][]を更新します。
		* @param deck 指定したデッキ
		*/
		public void UpdateNeighborChips(int deck) {
			for(int i = 0; i < this.mapchips_.Length; i++) {
				for(int j = 0; j < this.mapchips_[i].Length; j++) {
					if(this.mapchips_[i][j] != null) {
						this.mapchips_[i][j].UpdateNeighborChips();
					}
				}
			}
		}
		
		/// <summary>
		/// Recomputes every existing chip's neighbour route costs; the overload with a rectangle
		/// limits this to an area.
		/// </summary>
		public void UpdateNeighborRouteCost() {
			for(int yi = 0; yi < this.mapchips_.Length; yi++) {
				for(int xi = 0; xi < this.mapchips_[yi].Length; xi++) {
					if(this.mapchips_[yi][xi] != null) {
						this.mapchips_[yi][xi].UpdateNeighborRouteCost();
					}
				}
			}
		}
		
		
		/**
		* マップと離れた子オブジェクトにコマンドメッセージを送るときに使います
		*/
		public void ChangeMapChip() {
            // Only asks the game frame to rebuild its offscreen image.
            apdat_.frmGame_.ResetOffscreen();
		}
		
		public int[] GetCellLocation(float x, float y) {
			return this.GetCellLocation((int)x, (int)y);
		}
		
		/**
		* 指定した座標がセルのどこにあたるか調べる
		*/
		public int[] GetCellLocation(int x, int y) {
			// Inverse of the isometric projection with 30 × 15 pixel cells: u = x + 2y - 30 + 3000
			// and v = y - x*15/30 + 15 + 1500, then (u/30 - 100)/2 and (v/15 - 100)/2. The +3000
			// and +1500, removed by the -100, keep the dividends non-negative for moderately
			// negative input so that division rounds down there. Example: (0, 0) gives u 2970, 99
			// - 100 = -1, /2 = 0, and v 1515, 101 - 100 = 1, /2 = 0, so cell (0, 0). Returns a
			// shared buffer.
			getCellLocation_tmp[0] = x + y * Map.STEP_X / Map.STEP_Y - Map.STEP_X + 3000;
			getCellLocation_tmp[1] = y - x * Map.STEP_Y / Map.STEP_X + Map.STEP_Y + 1500;
			getCellLocation_tmp[0] = (getCellLocation_tmp[0] / Map.STEP_X - 100) / 2;
			getCellLocation_tmp[1] = (getCellLocation_tmp[1] / Map.STEP_Y - 100) / 2;
			return this.getCellLocation_tmp;
        }

        /// <summary>
        /// Refreshes the rectangle grown by one cell on each side, leaving out its four corners and
        /// cells outside the grid. Example: (5, 5, 2, 2) covers rows and columns 4 to 7 minus the
        /// corners, 12 cells.
        /// </summary>
        public void UpdateNeighborRouteCost(int x, int y, int w, int h) {
            x--;
            y--;
            w += 2;
            h += 2;

            MapChip[][] mcs = this.mapchips_;
            for (int i = y; i < y + h; i++) {
                for (int j = x; j < x + w; j++) {
                    if (i < 0 || mcs.Length <= i || j < 0 || mcs[i].Length <= j)
                        continue;
                    if ((i == y || i == y + h - 1) && (j == x || j == x + w - 1))
                        continue;
                    if (mcs[i][j] != null) {
                        mcs[i][j].UpdateNeighborRouteCost();
                    }
                }
            }
        }

        /// <summary>
        /// Packs a route map into two sbytes per cell, row-major: the direction of the from cell (0
        /// for the row above, 1 right, 2 below, 3 left, -1 for none) and the cost in whole steps,
        /// capped at 127, or -128 for unreachable. Example: cost 350 stores 35, cost 2000 stores
        /// 127.
        /// </summary>
        public sbyte[] ConvertToCache(RouteNode[][] routeMap) {
            sbyte[] cache = new sbyte[routeMap.Length * routeMap[0].Length * 2];

            int index = 0;
            for (int y = 0; y < routeMap.Length; y++) {
                for (int x = 0; x < routeMap[y].Length; x++) {
                    RouteNode rn = routeMap[y][x];

                    sbyte dir = -1;
                    if (rn.fromY_ == y - 1) {
                        dir = 0;
                    }
                    else if (rn.fromY_ == y + 1) {
                        dir = 2;
                    }
                    else if (rn.fromX_ == x - 1) {
                        dir = 3;
                    }
                    else if (rn.fromX_ == x + 1) {
                        dir = 1;
                    }

                    sbyte cost = (sbyte)(-1 << 7);
                    if (rn.cost_ < Int32.MaxValue) {
                        cost = (sbyte)AppData.ClampMax(rn.cost_ / Map.ONE_STEP_COST, (1 << 7) - 1);
                    }

                    cache[index++] = dir;
                    cache[index++] = cost;
                }
            }

            return cache;
        }

        /// <summary>
        /// Restores routeMap_ from a packed cache: -128 means unreachable, other costs are
        /// multiplied back by 10, so capped values stay capped; a direction code 0 to 3 moves the
        /// from link one cell from (x, y), anything else sets it to (-1, -1). Every node is marked
        /// 0x2. routeMap_ must already exist at the grid size.
        /// </summary>
        public void ConvertFromCache(byte[] cache) {
            int index = 0;
            for (int y = 0; y < this.routeMap_.Length; y++) {
                for (int x = 0; x < this.routeMap_[y].Length; x++) {
                    RouteNode rn = this.routeMap_[y][x];

                    sbyte cost = (sbyte)cache[index++];
                    rn.cost_ = Int32.MaxValue;
                    if (cost != (-1 << 7)) {
                        rn.cost_ = cost * Map.ONE_STEP_COST;
                    }
                    rn.fromX_ = (sbyte)x;
                    rn.fromY_ = (sbyte)y;
                    rn.flag_ = 0x2;

                    sbyte dir = (sbyte)cache[index++];

                    if (dir == 0) {
                        rn.fromY_--;
                    }
                    else if (dir == 1) {
                        rn.fromX_++;
                    }
                    else if (dir == 2) {
                        rn.fromY_++;
                    }
                    else if (dir == 3) {
                        rn.fromX_--;
                    }
                    else {
                        rn.fromX_ = rn.fromY_ = (sbyte)-1;
                    }
                }
            }
        }

        /// <summary>
        /// Frees every chip and building and drops the grid; afterwards mapchips_ is null, so
        /// methods that read the grid need Init or LoadMap again.
        /// </summary>
        public void Dispose() {
			if(this.mapchips_ != null) {
				for(int i = 0; i < this.mapchips_.Length; i++) {
					for(int j = 0; j < this.mapchips_[i].Length; j++) {
						if(this.mapchips_[i][j] != null) {
							this.mapchips_[i][j].Dispose();
						}
					}
					this.mapchips_[i] = null;
				}
			}
            this.mapchips_ = null;

			for(int i = 0; i < this.buildings_.elementCount; i++) {
                Building b = (Building)this.buildings_.elementData[i];
			    b.Dispose();
			}
			this.buildings_.RemoveAllElements();
			this.updateBuildings_.RemoveAllElements();
			
			AppData.Gc();
		}
		
		/// <summary>
		/// Sizes the bucket grid by rounding up, e.g. a span of 1000 pixels gives (1000 + 59) / 60
		/// = 17 columns, then registers every non-null chip.
		/// </summary>
		public void CreateBspList() {
			int width = this.worldView_[2] - this.worldView_[0];
			int height = this.worldView_[2] - this.worldView_[0];
			
			int num1 = (width + BSP_WIDTH - 1) / BSP_WIDTH;
			int num2 = (height + BSP_HEIGHT - 1) / BSP_HEIGHT;
			this.bspList_ = JTool.MakeArray<FastVector[][]>(new int[]{num2, num1});
			for(int i = 0; i < this.bspList_.Length; i++) {
				for(int j = 0; j < this.bspList_[i].Length; j++) {
					this.bspList_[i][j] = new FastVector();
				}
			}
			
			for(int i = 0; i < this.mapchips_.Length; i++) {
				for(int j = 0; j < this.mapchips_[i].Length; j++) {
					if(this.mapchips_[i][j] == null)
						continue;
					MapChip mc = this.mapchips_[i][j];
					if(mc == null)
						continue;
					this.RegistBsp(mc);
				}
			}
		}
		
		/// <summary>
		/// No range check; the rectangle must lie inside the grid.
		/// </summary>
		public void RegistBsp(int x, int y, int width, int height) {
			for(int i = 0; i < height; i++) {
				for(int j = 0; j < width; j++) {
					MapChip mc = this.mapchips_[y + i][x + j];
					if(mc != null) {
						this.RegistBsp(mc);
					}
				}
			}
		}
		
		public void UnregistBsp(int x, int y, int width, int height) {
			for(int i = 0; i < height; i++) {
				for(int j = 0; j < width; j++) {
					MapChip mc = this.mapchips_[y + i][x + j];
					if(mc != null) {
						this.UnregistBsp(mc);
					}
				}
			}
		}
		
		/// <summary>
		/// Adds mc to every bucket its rectangle covers; no rectangle means nothing is added.
		/// </summary>
		public void RegistBsp(MapChip mc) {
			int[] rect = this.GetBspRect(mc);
			if(rect == null)
				return;
			for(int i = 0; i < rect[2]; i++) {
				for(int j = 0; j < rect[3]; j++) {
					this.bspList_[rect[1] + j][rect[0] + i].AddElement(mc);
				}
			}
		}
		
		/// <summary>
		/// Removes mc from the buckets its current rectangle covers, so it must run before the
		/// chip's model, frame or ground changes; afterwards the rectangle would differ and the old
		/// entries would stay.
		/// </summary>
		public void UnregistBsp(MapChip mc) {
			int[] rect = this.GetBspRect(mc);
			if(rect == null)
				return;
			for(int i = 0; i < rect[2]; i++) {
				for(int j = 0; j < rect[3]; j++) {
					this.bspList_[rect[1] + j][rect[0] + i].RemoveElement(mc);
				}
			}
		}
		
		/**
		* mc は parent だって前提
		*/
		private int[] GetBspRect(MapChip mc) {
			// Bucket range of a chip's drawn area: the ground model's bounding rectangle when the
			// chip is not under construction and has one, combined through CompositeRect with the
			// model's rectangle when the chip is not a child. It is shifted by drawX_/drawY_, made
			// relative to worldView_ and divided into bucket indices clamped to the grid, at least
			// one bucket each way; x 100 with width 50 spans columns 1 to 2. Returns a shared
			// buffer, or null with no rectangle.
			if(mc == null)
				return null;
			
			ChipModel model = mc.GetModel();

			bool constructing = mc.IsConstructing();
			short[] rect = null;
			if(!constructing && mc.groundModel_ != -1)
				rect = apdat_.chipModels_[mc.groundModel_].GetSeb().GetBoundingRect(mc.groundFrame_);
			if(!mc.CheckChild()) {
				if(constructing) {
					rect = apdat_.CompositeRect(rect, model.GetSeb().GetBoundingRect(mc.GetFrame()));
				}
				else {
					rect = apdat_.CompositeRect(rect, model.GetSeb().GetBoundingRect(mc.GetFrame()));
				}
			}
			
			if(rect == null)
				return null;
			
			int x = rect[0];
			int y = rect[1];
			int width = rect[2];
			int height = rect[3];
			
			x += mc.drawX_;
			y += mc.drawY_;

			x -= this.worldView_[0];
			y -= this.worldView_[1];
			
			int mimx = AppData.Clamp(x / BSP_WIDTH, 0, bspList_[0].Length - 1);
			int mimy = AppData.Clamp(y / BSP_HEIGHT, 0, bspList_.Length - 1);
			int mamx = AppData.Clamp((x + width - 1) / BSP_WIDTH, 0, bspList_[0].Length - 1);
			int mamy = AppData.Clamp((y + height - 1) / BSP_HEIGHT, 0, bspList_.Length - 1);
			
			getBspRect_tmp1[0] = mimx;
			getBspRect_tmp1[1] = mimy;
			getBspRect_tmp1[2] = AppData.ClampMin(mamx - mimx + 1, 1);
			getBspRect_tmp1[3] = AppData.ClampMin(mamy - mimy + 1, 1);
			
			return getBspRect_tmp1;
		}
		
		/**
		* マップチップを加算されたdeckの座標に変換します
		*/
		public int[] GetMapChipPosition(int deck, int xi, int yi) {
			// Isometric pixel position of cell (xi, yi), copied into a shared buffer.
			int[] t = apdat_.GetIsometric(xi, yi);
			this.getMapChipPosition_tmp[0] = t[0];
			this.getMapChipPosition_tmp[1] = t[1];
			return this.getMapChipPosition_tmp;
		}

        /// <summary>
        /// Keeps updateBuildings_ in step with one building: added when it newly passes
        /// IsUpdatePossible, removed when it no longer does, never listed twice.
        /// </summary>
        public void UpdateBuildingList(Building b) {
            int i = this.updateBuildings_.IndexOf(b);
            if (i == -1) {
                if (b.IsUpdatePossible()) {
                    this.updateBuildings_.AddElement(b);
                }
            }
            else {
                if (!b.IsUpdatePossible()) {
                    this.updateBuildings_.RemoveElementAt(i);
                }
            }
        }

		/// <summary>
		/// Groups lane buildings into chains per LANE-type model. It takes the first unused lane as
		/// a start, follows GetLane(true) appending lanes, then returns to the start and follows
		/// GetLane(false) inserting at the front. A walk stops at a null lane, or at a lane whose
		/// building is no longer in laneTable, which marks the chain as a loop and skips the
		/// backward walk; that covers returning to a lane of this chain as well as reaching one
		/// taken earlier or of another model. Skipped while loading.
		/// </summary>
		public void UpdateLaneChains() {
			if(this.loading_)
				return;
			
			FastVector chains = new FastVector();
			FastVector chainsLoop = new FastVector();
			for(int i = 0; i < apdat_.chipModels_.Length; i++) {
				if(apdat_.chipModels_[i] == null || apdat_.chipModels_[i].type_ != ChipModel.TYPE.LANE)
					continue;
				
				// このモデルのレーンをすべて突っ込む
				FastVector laneTable = new FastVector();
				for(int j = 0; j < modelTable_[i].elementCount; j++) {
					laneTable.AddElement(modelTable_[i].elementData[j]);
				}
				
				while(laneTable.elementCount > 0) {
					FastVector chain = new FastVector();
					
					Building begin = (Building)laneTable.elementData[0];
					
					Building temp = begin;
					chain.AddElement(temp.lane_);
					laneTable.RemoveElementAt(0);
					
					bool loop = false;
					
					bool IS_FORWARD = true;
					while(true) {
						Lane lane;
						
						// 前方をチェックする
						lane = temp.lane_.GetLane(IS_FORWARD);
						if(lane == null) {
							// 後方チェックが済んでいたら終了、まだなら後方チェック
							if(!IS_FORWARD) break;
							IS_FORWARD = false;
							temp = begin;
							continue;
						}

						// すでにチェーンに含まれていたら、loop = true で処理脱出
						int index = laneTable.IndexOf(lane.building_);
						if(index == -1) {
							loop = true;
							break;
						}
							
						// 見つかったら、前方なら末尾に追加、後方なら先頭に追加
						if(IS_FORWARD) {
							chain.AddElement(lane);
						}
						else {
							chain.InsertElementAt(lane, 0);
						}

						// 見つかったレーンをスキップして、次をチェックする
						laneTable.RemoveElementAt(index);
						
						temp = lane.building_;
					}

					chains.AddElement(chain);
					chainsLoop.AddElement(new JBoolean(loop));
				}
			}

			// コンベアの数だけ配列を生成する
			this.laneChains_ = new Lane[chains.elementCount][];

			// コンベアの数だけループする
			for(int i = 0; i < this.laneChains_.Length; i++) {
				// コンベアの中身を取り出す
				FastVector chain = (FastVector)chains.elementData[i];

				// コンベア要素の数から配列を生成する
				this.laneChains_[i] = new Lane[chain.elementCount];

				// コンベア要素の数だけループする
				for(int j = 0; j < this.laneChains_[i].Length; j++) {
					this.laneChains_[i][j] = (Lane)chain.elementData[j];
					// chain_ and index_ let each lane find its own slot in laneChains_.
					this.laneChains_[i][j].chain_ = i;
					this.laneChains_[i][j].index_ = j;
				}
			}

			this.laneLoops_ = new bool[chainsLoop.elementCount];
			for(int i = 0; i < this.laneLoops_.Length; i++) {
				this.laneLoops_[i] = ((JBoolean)chainsLoop.elementData[i]).BooleanValue();
			}
			
			// Each lane's roll_ copies its chain's loop flag.
			for(int i = 0; i < this.laneChains_.Length; i++) {
				Lane[] lanes = this.laneChains_[i];
				for(int j = 0; j < lanes.Length; j++) {
					lanes[j].roll_ = this.laneLoops_[i];
				}
			}
		}
		
		/// <summary>
		/// True when a new sushi may go on the lane at pos: every sushi on that lane must be at
		/// least Sushi.REST_LENGTH away, and near the ends the gap across the joint counts too, to
		/// the previous lane's last sushi for pos &lt; 4 and to the next lane's first within 5 of
		/// the lane end. Example: lane length 20, pos 18 and a first sushi at 3 on the next lane
		/// give 20 - 18 + 3 = 5, refused if 5 &lt; REST_LENGTH.
		/// </summary>
		public bool CheckNewSushi(int chain, int lane, int pos) {
			Lane l = this.laneChains_[chain][lane];
			
			for(int i = 0; i < l.sushi_.elementCount; i++) {
				Sushi s = (Sushi)l.sushi_.elementData[i];
				if(JMath.Abs(s.pos_ - pos) < Sushi.REST_LENGTH) {
					return false;
				}
			}
			
			if(pos < 4) {
				Lane prev = l.GetPrevLane();
				if(prev != null && prev.sushi_.elementCount > 0) {
					Sushi s = (Sushi)prev.sushi_.elementData[prev.sushi_.elementCount - 1];
					if(prev.GetLength() - s.pos_ + pos < Sushi.REST_LENGTH) {
						return false;
					}
				}
			}
			
			if(l.GetLength() - pos < 5) {
				Lane next = l.GetNextLane();
				if(next != null && next.sushi_.elementCount > 0) {
					Sushi s = (Sushi)next.sushi_.elementData[0];
					
					if(l.GetLength() - pos + s.pos_ < Sushi.REST_LENGTH) {
						return false;
					}
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// True when sushi number sushiIndex may advance: the sushi at sushiIndex + 1 is treated as
		/// the one ahead, and for the last sushi the first on the next lane is checked across the
		/// joint. Unlike CheckNewSushi, a gap of exactly REST_LENGTH already blocks.
		/// </summary>
		public bool CheckSushiMove(int chain, int lane, int sushiIndex) {
			Lane l = this.laneChains_[chain][lane];
			int pos = ((Sushi)l.sushi_.elementData[sushiIndex]).pos_;
			
			if(sushiIndex + 1 < l.sushi_.elementCount) {
				Sushi next = (Sushi)l.sushi_.elementData[sushiIndex + 1];
				if(JMath.Abs(next.pos_ - pos) <= Sushi.REST_LENGTH) {
					return false;
				}
			}
			else {
				Lane nextLane = l.GetNextLane();
				if(nextLane != null && nextLane.sushi_.elementCount > 0) {
					Sushi s = (Sushi)nextLane.sushi_.elementData[0];
					if(l.GetLength() - pos + s.pos_ <= Sushi.REST_LENGTH) {
						return false;
					}
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Alpha floor for a time in seconds; 128 outside TIMEZONE_NIGHT. At night, rate is the
		/// percent through 17:00–20:00 for times from noon on, or 100 minus the percent through
		/// 05:00–09:00 before noon, and Graph.Easing between 255 and 128 gives the value. Example:
		/// 18:30 gives rate 50, and 07:00 gives 100 - 50 = 50.
		/// </summary>
		public int GetDarkAlpha(int time) {
			int minAlpha = 128;
			int timezone = apdat_.GetTimezone(time);
			if(timezone == AppData.TIMEZONE_NIGHT) {
				int rate = 0;
				int time1 = time;
				int HOUR = 60 * 60;

				if(12 * HOUR <= time1) {
					rate = (time1 - 17 * HOUR) * 100 / ((20 - 17) * HOUR);
				}
				else {
					rate = 100 - (time1 - 5 * HOUR) * 100 / ((9 - 5) * HOUR);
				}
				
				minAlpha = Graph.Easing(255, minAlpha, 100, rate, Graph.EASING_MODE_NONE);
			}
			
			return minAlpha;
		}
		
		/// <summary>
		/// Same alpha floor as GetDarkAlpha for the current time, applied to every cell: outdoor
		/// cells stay 255 by day and get the floor otherwise; indoor cells stay 255 except in style
		/// GAMESTYLE_DO_, where they get the floor but at least 196.
		/// </summary>
		public void UpdateAlpha() {
			int style = apdat_.save_.ints[SaveData.GAMESTYLE];
			
			int minAlpha = 128;
			
			int timezone = apdat_.GetTimezone();
			if(timezone == AppData.TIMEZONE_NIGHT) {
				int rate = 0;
				int time = apdat_.GetTime();
				int HOUR = 60 * 60;

				if(12 * HOUR <= time) {
					rate = (time - 17 * HOUR) * 100 / ((20 - 17) * HOUR);
				}
				else {
					rate = 100 - (time - 5 * HOUR) * 100 / ((9 - 5) * HOUR);
				}
				
				minAlpha = Graph.Easing(255, minAlpha, 100, rate, Graph.EASING_MODE_NONE);
			}
			
			for(int yi = 0; yi < this.mapchips_.Length; yi++) {
				for(int xi = 0; xi < this.mapchips_[yi].Length; xi++) {
					MapChip mc = this.mapchips_[yi][xi];
					mc.alpha_ = 255;
					
					if(mc.CheckOutdoor()) {
						if(timezone == AppData.TIMEZONE_DAY) {
							continue;
						}
						else {
							mc.alpha_ = minAlpha;
						}
					}
					else{
                        if (style == SaveData.GAMESTYLE_DO_)
                        {
                            mc.alpha_ = AppData.ClampMin(minAlpha, 196);
                        }
					}
				}
			}
		}
		
		/**
		* レーン上の各建物について、調理場からの距離を更新します。
		*/
		public void UpdateSeatCookDistance() {
			// Sets cookDist_ on lane buildings: -1 for all, then 0 for the lane after the one each
			// BAR building faces in its rotate direction, then counts onward around each chain
			// from its first such lane. A 0 resets the count, and the walk wraps with modulo even
			// for chains that are not loops. Example: five lanes with a 0 at index 2 give indices
			// 2, 3, 4, 0, 1 the values 0, 1, 2, 3, 4.
			for(int i = 0; i < this.modelTypeTable_[ChipModel.TYPE.LANE].elementCount; i++) {
				Building b = (Building)this.modelTypeTable_[ChipModel.TYPE.LANE].elementData[i];
				b.cookDist_ = -1;
			}
			
			for(int i = 0; i < this.modelTypeTable_[ChipModel.TYPE.BAR].elementCount; i++) {
				Building sushibar = (Building)this.modelTypeTable_[ChipModel.TYPE.BAR].elementData[i];
				int angle1 = sushibar.GetRotateDirect();
				MapChip cell = apdat_.map_.mapchips_[sushibar.mapchip_.yi_ + AppData.DIRECT1[angle1][1]][sushibar.mapchip_.xi_ + AppData.DIRECT1[angle1][0]];
				
				if(cell.GetModelType() != ChipModel.TYPE.LANE) continue;
				
				Building b = cell.GetBuilding();
                Lane next = b.lane_;
                if (next != null)
                    next = next.GetNextLane();
				
				if(next != null) {
					next.building_.cookDist_ = 0;
				}
			}
			
			// lane chain をスキャンする
			for(int i = 0; i < laneChains_.Length; i++) {
				Lane[] lanes = laneChains_[i];
				int panIndex = -1;
				for(int j = 0; j < lanes.Length; j++) {
					if(lanes[j].building_.cookDist_ != -1) {
						panIndex = j;
						break;
					}
				}
				
				if(panIndex == -1) continue;
				
				int dist = 0;
				for(int j = 0; j < lanes.Length; j++) {
					Lane lane = lanes[(panIndex + j) % lanes.Length];
					if(lane.building_.cookDist_ == 0) {
						dist = 0;
					}
					else {
						lane.building_.cookDist_ = dist;
					}
					dist++;
				}
			}
		}

		/// <summary>
		/// Lays floors inside the lot bounds. Every cell first gets CARPET frame 0 through
		/// SetFloor; when that fails, a chip passing CheckSpace gets the carpet pushed under its
		/// stack and any other chip is replaced by CARPET. Then SET_FLOOR chips get their fill
		/// frame, and DOOR buildings get carpet under every footprint cell. Needs current lot
		/// bounds and modelTable_, and non-null cells in the lot.
		/// </summary>
		public void ResetFloor() {
			for(int yi = lotTop_; yi <= lotBottom_; yi++) {
				for(int xi = lotLeft_; xi <= lotRight_; xi++) {
				MapChip mc = this.mapchips_[yi][xi];
				bool result = mc.SetFloor(ChipModel.MODEL.CARPET, 0);
				if(!result) {
					if(mc.CheckSpace()) {
						mc.InsertUnderStack(ChipModel.MODEL.CARPET, 0, 0);
					}
					else {
				        mc.SetModelId(ChipModel.MODEL.CARPET, 0);
					}
				}
			}}
			
			// 準備
			for(int yi = lotTop_; yi <= lotBottom_; yi++) {
				for(int xi = lotLeft_; xi <= lotRight_; xi++) {
					MapChip mc = this.mapchips_[yi][xi];

					if(mc.Check(ChipModel.CF.SET_FLOOR)) {
						mc.SetFloor(ChipModel.MODEL.CARPET, mc.GetFillFloorFrame());
					}
					
					if(mc.GetModelType() != ChipModel.TYPE.LANE) continue;
                    // For each (dx, dy) pair in AppData.LANE_CLOSE for the lane's frame, walks
                    // step by step from the lane and gives each non-lane cell the floor
                    // LANE_CLOSE_COST, frame 0, stopping at the next LANE cell; the walk has no
                    // other end, so a lane has to lie along every listed direction.
                    int[] c = AppData.LANE_CLOSE[mc.GetFrame()];
					
					for(int i = 0; i < c.Length; i += 2) {
						int xi1 = xi;
						int yi1 = yi;

						while(true) {
							xi1 += c[i];
							yi1 += c[i + 1];
							
							MapChip mc1 = mapchips_[yi1][xi1];
							if(mc1.GetModelType() == ChipModel.TYPE.LANE) break;
							
							mc1.SetFloor(AppData.LANE_CLOSE_COST, 0);
						}
					}
				}
			}
			
			for(int i = 0; i < modelTable_[ChipModel.MODEL.DOOR].elementCount; i++) {
				Building door = (Building)modelTable_[ChipModel.MODEL.DOOR].elementData[i];
				for(int j = 0; j < door.mapchips_.Length; j++) {
					for(int k = 0; k < door.mapchips_[j].Length; k++) {
						bool result = door.mapchips_[j][k].SetFloor(ChipModel.MODEL.CARPET, 0);
						if(!result) {
							door.mapchips_[j][k].InsertUnderStack(ChipModel.MODEL.CARPET, 0, 0);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Grows the walled lot to include the cell rectangle (x, y, w, h) and redraws its walls.
		/// afterMap covers the current lot with its wall ring, widened to the new rectangle: wall
		/// and door cells and the new rectangle are -1, the rest -99, STAIRS_UP cells included.
		/// TraceEdge turns the outer edge of the -1 area into wall frame codes, which are then
		/// applied around the new rectangle.
		/// </summary>
		public void ExpandLot(int x, int y, int w, int h) {
			MapChip[][] mcs = apdat_.map_.mapchips_;
			int l = lotLeft_ - 1;
			int r = lotRight_ + 1;
			int t = lotTop_ - 1;
			int b = lotBottom_ + 1;
			
			if(x < l) l = x;
			if(y < t) t = y;
			if(x + w - 1 > r) r = x + w - 1;
			if(y + h - 1 > b) b = y + h - 1;
			
			int lotWidth = r - l + 1;
			int lotHeight = b - t + 1;
			
			// 生成範囲の調査
			int[][] afterMap = JTool.MakeArray<int[][]>(new int[]{lotHeight, lotWidth});
			AppData.ArrayInit(afterMap, -99);
			
			for(int yi = 0; yi < afterMap.Length; yi++) {
				for(int xi = 0; xi < afterMap[yi].Length; xi++) {
					MapChip chip = mcs[t + yi][l + xi];
					
					int model = chip.groundModel_;
					if(chip.GetModelId() == ChipModel.MODEL.STAIRS_UP)
						continue;
					
					if(chip.GetModelType() == ChipModel.TYPE.WALL
						|| chip.GetModelId() == ChipModel.MODEL.DOOR
						|| chip.GetModelType() == ChipModel.TYPE.DOOR
						|| model != -1 && apdat_.chipModels_[model].type_ == ChipModel.TYPE.DOOR
					) {
						afterMap[yi][xi] = -1;
					}
				}
			}
			
			// 拡張する範囲を確保する
			for(int yi = 0; yi < h; yi++) {
				for(int xi = 0; xi < w; xi++) {
					// afterMap coordinates are offset by (l, t), so cell (x, y) is afterMap[y -
					// t][x - l].
					afterMap[y - t + yi][x - l + xi] = -1;
				}
			}
			
			this.TraceEdge(afterMap);

            // From here the area is the new rectangle plus one cell on each side; with i and j
            // indexing it, 1 <= i < h-1 and 1 <= j < w-1 pick the new rectangle itself, and margin
            // cells outside afterMap are skipped.
            x--;
            y--;
            w += 2;
            h += 2;

            for(int i = 0; i < h; i++){
				for(int j = 0; j < w; j++){
					int x1 = x + j;
					int y1 = y + i;
					
					MapChip chip = mcs[y1][x1];
					x1 -= l;
					y1 -= t;
					if(y1 < 0 || afterMap.Length <= y1 || x1 < 0 || afterMap[y1].Length <= x1) {
						continue;
					}
					int c = afterMap[y1][x1];

					// -1 is an untraced cell inside a region and -99 one outside or a dead end;
					// such cells lose their walls, and inner SPACE cells become CARPET.
					if(c == -1 || c == -99) {
						if(chip.GetModelType () == ChipModel.TYPE.WALL) {
							apdat_.map_.Destruct(chip);
						}
						
						// 内側、かつSPACEがtrue
						if(1 <= j && j < w - 1 && 1 <= i && i < h - 1
							&& chip.Check(ChipModel.CF.SPACE)
						) {
							chip.SetModelId(ChipModel.MODEL.CARPET, 0);
						}
					}
					else {
						// Edge cell: an existing wall is removed and rebuilt, and a SPACE cell
						// gets carpet underneath and a new wall, both INDOOR_NORMAL with frame c
						// from TraceEdge; other cells are left alone.
						int newModel = ChipModel.MODEL.INDOOR_NORMAL;
						
						if(chip.GetModelType() == ChipModel.TYPE.WALL)
						{
							this.Destruct(chip);
							if(chip.Check(ChipModel.CF.SPACE) || chip.GetModelType() == ChipModel.TYPE.DOOR)
							{
								chip.InsertUnderStack(ChipModel.MODEL.CARPET, 0, 0);
							}
							this.Build(newModel, chip.xi_, chip.yi_, true, c);
						}
						else if (chip.Check(ChipModel.CF.SPACE))
						{
							chip.InsertUnderStack(ChipModel.MODEL.CARPET, 0, 0);
							this.Build(newModel, chip.xi_, chip.yi_, true, c);
						}
					}
				}
			}
			
			// Same order as in Setup: lot bounds, then the view they define, then entry points
			// pushed out of that view.
			this.UpdateLotMap();
			this.UpdateViewRange();
            this.UpdateEntryPoint();
			this.UpdateAlpha();
			this.ResetFloor();
			
			apdat_.frmGame_.ResetOffscreen();
		}
		
		/**
		* map の 値
		* 0 なにもしない
		* 1 スペース
		* 2 井字型の交差になっているスペース
		* 3 四つ角のスペース
		* 4 縦線上スペース
		* 5 横線上スペース
		* 6 右上-左下４２シが建つ角のスペース
		* 7 左上-右下４２シが建つ角のスペース
		* 8 左上-右下４２シが建つ線のスペース
		* 9 右上-左下４２シが建つ線のスペース
		* -1 残りもの
		*/
		private void TraceEdge(int[][] map) {
			// Repeatedly picks the first -1 cell in row-major order that sits in column 0 or whose
			// left neighbour is -99, so the start lies on a left edge of an untraced region. The
			// recursive overload writes into each cell of a closed path the direction towards the
			// next cell; the walk below replaces each with a code, 0 to 11, chosen from the
			// direction it was entered by and the one it leaves in. Those cells no longer hold -1,
			// so the loop moves on to the next region and returns when none is left.
			while(true) {
				int x = -1;
				int y = -1;
				
				for(int i = 0; i < map.Length && x == -1; i++) {
					for(int j = 0; j < map[i].Length; j++) {
						if(map[i][j] == -1) {
							if(j == 0 || map[i][j - 1] == -99) {
								x = j;
								y = i;
								break;
							}
						}
					}
				}
				
				if(x == -1) {
					return;
				}
				
				// 行きたい方向。初期はとりあえず右向き。
				TraceEdge(map, x, y, 0, x, y);
				int moveDir = map[y][x];
				
				int x1 = x + AppData.DIRECT1[moveDir][0];
				int y1 = y + AppData.DIRECT1[moveDir][1];
				
				while(true) {
					int val0 = map[y1][x1];
					int val = 0;
					
					// Example: a cell entered moving in direction 0 that leaves in direction 1
					// (val0 1) gets 9, one passed straight in direction 1 gets 2; combinations not
					// listed leave 0.
					if(val0 == 0) {
						if(moveDir == 0) {
							val = 3;
						}
						else if(moveDir == 3) {
							val = 4;
						}
						else if(moveDir == 1) {
							val = 10;
						}
					}
					else if(val0 == 2) {
						if(moveDir == 2) {
							val = 1;
						}
						else if(moveDir == 3) {
							val = 11;
						}
						else if(moveDir == 1) {
							val = 5;
						}
					}
					else if(val0 == 3) {
						if(moveDir == 3) {
							val = 0;
						}
						else if(moveDir == 0) {
							val = 7;
						}
						else if(moveDir == 2) {
							val = 8;
						}
					}
					else if(val0 == 1) {
						if(moveDir == 1) {
							val = 2;
						}
						else if(moveDir == 0) {
							val = 9;
						}
						else if(moveDir == 2) {
							val = 6;
						}
					}
					
					map[y1][x1] = val;
					if(x1 == x && y1 == y)
						break;
					// The next cell comes from val0, read before this cell was overwritten, and
					// that direction becomes the entering direction there; the walk ends after the
					// start cell itself has been rewritten.
					x1 += AppData.DIRECT1[val0][0];
					y1 += AppData.DIRECT1[val0][1];
					
					moveDir = val0;
				}
			}
		}

		/**
		* @param x 現在の座標
		* @param y 現在の座標
		* @param dir やって来た方向
		* @param firstX baseX
		* @param firstY baseY
		* @return 始点まで戻れたら true
		*/
		private bool TraceEdge(int[][] map, int x, int y, int dir, int firstX, int firstY) {
			// Depth-first search for a closed path of -1 cells back to (firstX, firstY). From a
			// cell entered in direction dir it tries dir - 1, dir and dir + 1 modulo 4, never
			// reversing; reaching the start closes the path. Each cell gets the direction it
			// leaves in before recursing, so it no longer reads -1 and is not entered twice; a
			// cell with no way on is set to -99 and the caller tries its next direction. Recursion
			// depth grows with the path length.
			for(int i = 0; i < 3; i++) {
				int dir1 = (dir - 1 + i + 4) % 4;
				int x1 = x + AppData.DIRECT1[dir1][0];
				int y1 = y + AppData.DIRECT1[dir1][1];
				if(x1 == firstX && y1 == firstY) {
					map[y][x] = dir1;
					return true;
				}
				
				if(x1 < 0 || y1 < 0 || map.Length <= y1 || map[y1].Length <= x1 || map[y1][x1] != -1) {
					continue;
				}
				map[y][x] = dir1;
				bool result = this.TraceEdge(map, x1, y1, dir1, firstX, firstY);
				if(result)
					return true;
			}
			
			// 行き止まり
			map[y][x] = -99;
			return false;
		}
  
		/// <summary>
		/// For each cell of the rectangle for which CheckLot holds and which holds a LANE-type
		/// chip, if its building fails CheckCounter, every human whose type_ is not 0 and who is
		/// visiting that building has visit_ cleared and is sent off through ReturnExit. Build and
		/// Destruct call it for a footprint plus one cell around.
		/// </summary>
		public void UpdateCounterTable(int x, int y, int w, int h) {
			for(int i = 0; i < h; i++) {
				for(int j = 0; j < w; j++) {
					int x1 = x + j;
					int y1 = y + i;
					
					if(!CheckLot(x1, y1))
						continue;
					
					MapChip chip = mapchips_[y1][x1];
					if(chip.GetModelType() != ChipModel.TYPE.LANE)
						continue;
					
					Building currentBar = chip.GetBuilding();
					if(currentBar.CheckCounter())
						continue;
					
					for(int k = 0; k < apdat_.allHumans_.elementCount; k++) {
                        Human h1 = (Human)apdat_.allHumans_.elementData[k];
						if(h1.type_ == 0)
							continue;
						if(h1.visit_ == currentBar) {
							h1.visit_ = null;
							h1.ReturnExit();
						}
					}
				}
			}
		}
		
		/**
		* 指定した色レーンのフィルレートを調べます
		*/
		public int GetLaneFillRatio(int chainIndex) {
			return this.GetLaneFillRatio(this.laneChains_[chainIndex]);
		}
		
		/**
		* 指定レーン配列のフィルレートを調べます
		* 返却値はパーセンテージ。
		*/
		public int GetLaneFillRatio(Lane[] lanes) {
			// Percentage of sushi slots in use, counting one slot per 5 units of total lane
			// length. Example: lengths 20 and 30 give 10 slots, and 4 sushi give 40. Under 5 units
			// in total returns 100, and the value can exceed 100.
			int sushiLength = 0;
			int laneLength = 0;
			for(int i = 0; i < lanes.Length; i++) {
				laneLength += lanes[i].GetLength();
				sushiLength += lanes[i].sushi_.elementCount;
			}

			laneLength /= 5;

			if(laneLength == 0)
				return 100;
			
			return sushiLength * 100 / laneLength;
		}
	}
}
