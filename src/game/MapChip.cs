using java.io;
using bririlin.unity.util;
using data;
using main;

namespace game {
	/// <summary>
	/// マップの 1 マス。単独のモデル（床・壁・小物）、その下に敷かれたモデルのスタック、
	/// マスを覆う建物、経路コストを持ちます。
	/// </summary>
	public class MapChip {
		private static AppData apdat_;

		private static int[] geteRelationalOffset_tmp = new int[2];

		public short xi_;
		public short yi_;

		/// <summary>画面上の位置（セル左上）。</summary>
		public int drawX_;
		public int drawY_;

		/// <summary>単独のモデルとフレーム（建物がないときに表示）。</summary>
		public ChipModel model_;
		public int frame_;

		/// <summary>このマスを覆う建物。</summary>
		public Building building_;

		/// <summary>下に見える地面（アンダースタックの先頭、-1 でなし）。</summary>
		public short groundModel_ = -1;
		public short groundFrame_;

		/// <summary>隣のマスへの経路コスト [0:通常 1:強制][方向]。負は通行不可。</summary>
		public short[][] neighborRouteCost_ = new short[][] { new short[4], new short[4] };

		public int alpha_ = 255;

		public bool inserted_;

		/// <summary>下に敷かれたモデル {モデルID, フレーム}。先頭が一番上。</summary>
		private FastVector underStack_ = new FastVector();

		public MapChip(int xi, int yi) {
			if (apdat_ == null) {
				apdat_ = AppData.GetInstance();
			}
			xi_ = (short)xi;
			yi_ = (short)yi;
			drawX_ = apdat_.GetIsometricX(xi, yi);
			drawY_ = apdat_.GetIsometricY(xi, yi);
		}

		public void SetModelId(int id, int frame) {
			model_ = apdat_.chipModels_[id];
			frame_ = frame;
			if (!apdat_.map_.loading_ && apdat_.map_.update_) {
				apdat_.frmGame_.ResetOffscreen();
			}
		}

		public ChipModel GetModel() {
			return GetModel(true);
		}

		/// <param name="building">false: 建物を無視して単独のモデルを返す</param>
		public ChipModel GetModel(bool building) {
			if (building && building_ != null) {
				return building_.model_;
			}
			return model_;
		}

		public int GetFrame() {
			if (building_ != null) {
				return building_.frame_;
			}
			return frame_;
		}

		public int GetModelId() {
			return GetModel().id_;
		}

		public int GetModelType() {
			return GetModel().type_;
		}

		public bool Check(int flag) {
			return GetModel().Check(flag);
		}

		public bool CheckSelect() {
			return Check(ChipModel.FLAG_SELECT);
		}

		public bool CheckSpace() {
			return GetModel().CheckSpace(GetFrame());
		}

		public bool CheckOutdoor() {
			return GetModel().CheckOutdoor(GetFrame());
		}

		public bool CheckDestruction() {
			return GetModel().CheckDestruction();
		}

		public bool IsEmptyChip() {
			return GetModel().IsEmptyChip();
		}

		public int GetWidthNum() {
			return GetModel().GetWidthNum(GetFrame());
		}

		public int GetHeightNum() {
			return GetModel().GetHeightNum(GetFrame());
		}

		public int GetRotateDirect() {
			return GetModel().GetRotateDirect(GetFrame());
		}

		public int GetFillFloorFrame() {
			return GetModel().GetFillFloorFrame(GetFrame());
		}

		public int GetHeight() {
			if (building_ != null) {
				return building_.GetHeight();
			}
			return model_.height_;
		}

		public Building GetBuilding() {
			return building_;
		}

		/// <summary>
		/// 建物がこのマスを覆います。下になった床・地面はアンダースタックへ残します。
		/// </summary>
		public void SetBuilding(Building building) {
			building_ = building;
			if (model_ != building.model_ && (model_.Check(ChipModel.FLAG_GROUND) || model_.type_ == ChipModel.TYPE_FLOOR)
				&& !CheckEqualUnderStack(model_.id_)) {
				InsertUnderStack(model_.id_, frame_, 0);
			}
		}

		/// <summary>
		/// 建物の基点（右下）のマス。建物がなければ自身。
		/// </summary>
		public MapChip GetParent() {
			if (building_ != null) {
				return building_.mapchip_;
			}
			return this;
		}

		public bool CheckChild() {
			return building_ != null && building_.mapchip_ != this;
		}

		public bool IsConstructing() {
			return building_ != null && building_.buildWait_ > 0;
		}

		/// <summary>
		/// 奥行き（Z ソート値）。z は画像の高さ方向のオフセット（スプライトの [7]）。
		/// </summary>
		public int GetDepth(int z) {
			return (drawY_ + z) * 1000;
		}

		/// <summary>
		/// セル中央の奥行き。
		/// </summary>
		public int GetDepth() {
			return GetDepth(Map.STEP_Y);
		}

		public int[] GetCenter() {
			return new int[] { drawX_ + Map.STEP_X, drawY_ + Map.STEP_Y };
		}

		/// <summary>
		/// 建物の中でのこのマスの位置（左上から）。移動マップ・回避マップは 1 マス 3x3 で並びます。
		/// </summary>
		public int[] GeteRelationalOffset() {
			geteRelationalOffset_tmp[0] = 0;
			geteRelationalOffset_tmp[1] = 0;
			if (building_ != null) {
				geteRelationalOffset_tmp[0] = xi_ - building_.mapchips_[0][0].xi_;
				geteRelationalOffset_tmp[1] = yi_ - building_.mapchips_[0][0].yi_;
			}
			return geteRelationalOffset_tmp;
		}

		/// <summary>
		/// 移動判定マップ（0: 通れない）。
		/// </summary>
		public int[][] GetMoveMap() {
			return GetModel().moveMapTable_[GetFrame()];
		}

		/// <summary>
		/// 人が避けるための座標マップ（0: 避ける）。null なら避けるものなし。
		/// </summary>
		public int[][] GetEvadeMap() {
			return GetModel().nodeMapTable_[GetFrame()];
		}

		/// <summary>
		/// 画面座標 (x, y) がこのマスの中で歩ける場所か。
		/// </summary>
		public bool CheckEvadeWalk(int x, int y) {
			int[][] map = GetEvadeMap();
			if (map == null) {
				return true;
			}
			int ox = x - drawX_;
			int oy = y - drawY_;
			int ix = AppData.Clamp((ox + oy * Map.STEP_X / Map.STEP_Y - Map.STEP_X) * 3 / (Map.STEP_X * 2), 0, 2);
			int iy = AppData.Clamp((oy - ox * Map.STEP_Y / Map.STEP_X + Map.STEP_Y) * 3 / Map.STEP_X, 0, 2);
			int[] re = GeteRelationalOffset();
			return map[re[1] * 3 + iy][re[0] * 3 + ix] != 0;
		}

		/// <summary>
		/// 移動マップでのこのマスの中央 (dir == -1) または dir 側の端の値。
		/// </summary>
		private int GetMoveValue(int dir) {
			int[][] map = GetMoveMap();
			int[] re = GeteRelationalOffset();
			int x = re[0] * 3 + 1;
			int y = re[1] * 3 + 1;
			if (dir != -1) {
				x += AppData.DIRECT1[dir][0];
				y += AppData.DIRECT1[dir][1];
			}
			return map[y][x];
		}

		/// <summary>
		/// 隣の 4 マスへの経路コストを計算します。
		/// 通常: このマスの端と隣のマスの端・中央が通れれば 1 歩分。
		/// 強制: 壁でなければ通れる（通常で通れない所は割高）。
		/// </summary>
		public void UpdateNeighborRouteCost() {
			Map map = apdat_.map_;
			for (int dir = 0; dir < neighborRouteCost_[0].Length; dir++) {
				short cost = -1;
				short force = -1;
				int x = xi_ + AppData.DIRECT1[dir][0];
				int y = yi_ + AppData.DIRECT1[dir][1];
				if (map.CheckDataRange(x, y) && map.mapchips_[y][x] != null) {
					MapChip to = map.mapchips_[y][x];
					if (GetModelType() != ChipModel.TYPE_WALL && to.GetModelType() != ChipModel.TYPE_WALL) {
						force = Map.ONE_STEP_COST * 10;
					}
					if (GetMoveValue(dir) != 0 && to.GetMoveValue((dir + 2) % 4) != 0 && to.GetMoveValue(-1) != 0) {
						cost = force = Map.ONE_STEP_COST;
					}
				}
				neighborRouteCost_[0][dir] = cost;
				neighborRouteCost_[1][dir] = force;
			}
		}

		/// <summary>
		/// 隣のマスから決まる属性（つながる地面のフレーム）を確定します。
		/// </summary>
		public void UpdateNeighborChips() {
			UpdateGround();
			if (groundModel_ == -1 || !apdat_.chipModels_[groundModel_].Check(ChipModel.CF.MERGE)) {
				return;
			}
			int frame = apdat_.map_.GetMergeFrame(xi_, yi_, groundModel_);
			if (frame == -1) {
				groundFrame_ = 0;
			} else {
				groundModel_ = (short)apdat_.chipModels_[groundModel_].jointMapChip_;
				groundFrame_ = (short)frame;
			}
		}

		/// <summary>
		/// このマスが変わったので、自身と隣の 4 マスの属性と経路コストを更新します。
		/// </summary>
		public void ChangeNeighborChips() {
			Map map = apdat_.map_;
			for (int dir = -1; dir < AppData.DIRECT1.Length; dir++) {
				int x = xi_;
				int y = yi_;
				if (dir != -1) {
					x += AppData.DIRECT1[dir][0];
					y += AppData.DIRECT1[dir][1];
				}
				if (map.CheckDataRange(x, y) && map.mapchips_[y][x] != null) {
					map.mapchips_[y][x].UpdateNeighborChips();
					map.mapchips_[y][x].UpdateNeighborRouteCost();
				}
			}
		}

		/// <summary>
		/// 周囲の建物の快適さを再計算させます。
		/// </summary>
		public void UpdateAroundInfluence() {
			Map map = apdat_.map_;
			for (int y = yi_ - Building.AROUND_RANGE; y <= yi_ + Building.AROUND_RANGE; y++) {
				for (int x = xi_ - Building.AROUND_RANGE; x <= xi_ + Building.AROUND_RANGE; x++) {
					if (!map.CheckDataRange(x, y) || map.mapchips_[y][x] == null) {
						continue;
					}
					Building b = map.mapchips_[y][x].building_;
					if (b == null || b == building_) {
						continue;
					}
					if (!b.invalidAroundInfluence_) {
						map.invalidBuildings_.AddElement(b);
					}
					b.invalidAroundInfluence_ = true;
				}
			}
		}

		public void BuildEnd(bool skip) {
			if (!apdat_.map_.loading_) {
				ChangeNeighborChips();
				UpdateAroundInfluence();
			}
		}

		/// <summary>
		/// 撤去完了。建物を外し、下に敷かれていたモデルを上に戻します（なければ空）。
		/// </summary>
		public void DestructEnd() {
			Building building = building_;
			building_ = null;
			if (underStack_.elementCount > 0) {
				short[] top = (short[])underStack_.elementData[0];
				underStack_.RemoveElementAt(0);
				SetModelId(top[0], top[1]);
			} else if (building == null || model_ == building.model_) {
				SetModelId(0, 0);
			}
			UpdateGround();
			if (!apdat_.map_.loading_) {
				ChangeNeighborChips();
				UpdateAroundInfluence();
			}
		}

		/// <summary>
		/// 床を張り替えます。床がなければ false。
		/// </summary>
		public bool SetFloor(int modelId, int frame) {
			if (building_ == null && model_.type_ == ChipModel.TYPE_FLOOR) {
				SetModelId(modelId, frame);
				return true;
			}
			for (int i = 0; i < underStack_.elementCount; i++) {
				short[] stack = (short[])underStack_.elementData[i];
				if (apdat_.chipModels_[stack[0]].type_ == ChipModel.TYPE_FLOOR) {
					stack[0] = (short)modelId;
					stack[1] = (short)frame;
					UpdateGround();
					return true;
				}
			}
			return false;
		}

		public void AddUnderStack(int modelId, int frame) {
			InsertUnderStack(modelId, frame, underStack_.elementCount);
		}

		public void InsertUnderStack(int modelId, int frame, int index) {
			underStack_.InsertElementAt(new short[] { (short)modelId, (short)frame }, index);
			UpdateGround();
		}

		public bool CheckEqualUnderStack(int modelId) {
			for (int i = 0; i < underStack_.elementCount; i++) {
				if (((short[])underStack_.elementData[i])[0] == modelId) {
					return true;
				}
			}
			return false;
		}

		public int GetUnderStackSize() {
			return underStack_.elementCount;
		}

		public short[] GetUnderStack(int index) {
			return (short[])underStack_.elementData[index];
		}

		/// <summary>
		/// アンダースタックの先頭を地面にします。
		/// </summary>
		public void UpdateGround() {
			groundModel_ = -1;
			groundFrame_ = 0;
			if (underStack_.elementCount > 0) {
				short[] stack = (short[])underStack_.elementData[0];
				groundModel_ = stack[0];
				groundFrame_ = stack[1];
			}
		}

		/// <summary>
		/// セーブ：単独のモデルとアンダースタック（建物は Building 側で保存）。
		/// </summary>
		public void Serialize(OutputStream os) {
			StreamUtil.WriteShort(os, (short)model_.id_);
			StreamUtil.WriteByte(os, (sbyte)frame_);
			StreamUtil.WriteByte(os, (sbyte)underStack_.elementCount);
			for (int i = 0; i < underStack_.elementCount; i++) {
				short[] stack = (short[])underStack_.elementData[i];
				StreamUtil.WriteShort(os, stack[0]);
				StreamUtil.WriteByte(os, (sbyte)stack[1]);
			}
		}

		public void Deserialize(InputStream stream) {
			int modelId = StreamUtil.ReadShort(stream);
			int frame = StreamUtil.ReadByte(stream);
			SetModelId(modelId, frame);
			int count = StreamUtil.ReadByte(stream);
			for (int i = 0; i < count; i++) {
				int stackModel = StreamUtil.ReadShort(stream);
				AddUnderStack(stackModel, StreamUtil.ReadByte(stream));
			}
		}

		/// <summary>
		/// 建物をすべて読み込んだ後：建物に覆われたマスの床をアンダースタックへそろえます
		/// （セーブ範囲外のマスは map00.mab のままなので）。
		/// </summary>
		public void DeserializeFinal() {
			if (building_ != null) {
				SetBuilding(building_);
			}
		}

		public void Dispose() {
			building_ = null;
			model_ = null;
			underStack_.RemoveAllElements();
		}
	}
}
