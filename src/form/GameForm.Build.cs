/*
 * Handles the building side of the game form. It queues sprite layers for a map chip, moves the
 * cursor by keys, edge-drag scrolling or fling inertia, and runs a small command script queue. It
 * also fills per-cell build, destroy and replace permission grids and advances sushi along looping
 * lanes. The cursor position lives in apdat_.save_.ints[5] and [6], which MoveCursor, the cell
 * lookups, the road rectangle and StartCatch all read. BuildMode enters state 1 or 2, DestructMode
 * state 3 and ReplaceMode state 4, and each fills buildPermissions_ and buildAreaPermissions_ over
 * the map's cell grid, indexed [row][column]. GetBuildPossible returns the code behind those
 * grids, where 0 means buildable, and GetBuildImpossibleExplain turns nonzero codes into messages.
 */
using game;
using java.lang;
using java.util;
using main;
using bririlin.unity.ui;
using bririlin.unity.util;

namespace form
{
public partial class GameForm : MyFormBase
	{
	// 動的レイアウト表示
	public void DrawLayout(MapChip mc, ResourceManager res, int zlistBits, int x, int y, int seb, int frame, int flag, int depthOffset, int alpha, int id)
	{
		// Nothing is queued for a null chip or for a frame that has no sprites.
		if (mc == null) {
			return;
		}
		int[][] src = res.seb[seb].GetSprites(frame);
		if (src.Length <= 0) {
			return;
		}
		// The layer type tag depends on which resource set res is: 3 for the game set, 6 for the
		// lane set, 5 for the first chip set, and 4 for any other. It is passed on to
		// InsertGameObjectLayer.
		int type = 4;
		if (res == apdat_.resGame_) {
			type = 3;
		} else if (res == apdat_.resLane_) {
			type = 6;
		} else if (res == apdat_.resChip_[0]) {
			type = 5;
		}
		int depth = mc.GetDepth() + depthOffset;
		for (int i = 0; i < src.Length; ++i) {
			// A sprite whose second value is -9 queues no layer. Instead it re-bases the depth for
			// the sprites after it, using mc.GetDepth of that sprite's eighth value, so sprite
			// order within the frame matters.
			if (src[i][1] == -9) {
				depth = mc.GetDepth(res.seb[seb].GetSprite(frame, i)[7]) + depthOffset;
			} else {
				InsertGameObjectLayer(zlistBits, type, id, depth, seb, frame, x, y, flag, i, alpha);
			}
		}
	}
	
	public bool MoveCursor()
	{
		return MoveCursor(true);
	}
	
	public bool MoveCursor(bool key)
	{
		// The acceleration factor lies in 1..2 and also shortens the press-count tiers. For
		// example, diffKeyTime_ 75 gives 1.5. Tier one then lasts while the count is at most 2
		// with speeds 4 and 6 (4.5 and 6.0 truncated). Tier two lasts up to 13 with speeds 9 and
		// 12, and after that the speeds are 18 and 15. speedA is used for straight moves and
		// speedB for diagonals.
		cursorAccel_ = AppData.Clamp(diffKeyTime_ / 50.0f, 1f, 2f);
		int dx = 0;
		int dy = 0;
		int speedA;
		int speedB;
		if (cursorPressCnt_ <= 3f / cursorAccel_) {
			speedA = (int)(3 * cursorAccel_);
			speedB = (int)(4 * cursorAccel_);
		} else if (cursorPressCnt_ <= 20f / cursorAccel_) {
			speedA = (int)(6 * cursorAccel_);
			speedB = (int)(8 * cursorAccel_);
		} else {
			speedA = (int)(12 * cursorAccel_);
			speedB = (int)(10 * cursorAccel_);
		}
		// キー入力チェック
		bool up = key && canvas_.CheckKeyState(131072);
		bool down = key && canvas_.CheckKeyState(524288);
		bool left = key && canvas_.CheckKeyState(65536);
		bool right = key && canvas_.CheckKeyState(262144);
		// ドラッグ時の画面端の自動スクロール
		bool touched = false;
		// Edge scrolling applies only with no key held, in states 1 to 4, on a first-touch check,
		// and while dragging outside track building. A touch near an edge turns on that direction.
		// touched records that the movement came from dragging and not from keys.
		if (!up && !down && !left && !right) {
			if (state_ == 1 || state_ == 2 || state_ == 3 || state_ == 4) {
				if (view_.CheckFirstTouch(17)) {
					if (!isBuildTrack_ && touchBuildDrag_) {
						int tx = view_.lastTouchX;
						int ty = view_.lastTouchY;
						int adjThresholdX = GameForm.VIEW_W;
						int adjThresholdY = GameForm.VIEW_H - 22;
						if (ty < 48) {
							up = true;
						}
						if (tx > 0 + adjThresholdX - 24) {
							right = true;
						}
						if (ty > VIEW_Y + adjThresholdY - 24) {
							down = true;
						}
						if (tx < 24) {
							left = true;
						}
						touched = up || right || down || left;
					}
				}
			}
		}
		// カーソル移動
		if (right && up) {
			dx = speedB / 1;
			dy = -speedB / 2;
		} else if (right && down) {
			dx = speedB / 1;
			dy = speedB / 2;
		} else if (left && up) {
			dx = -speedB / 1;
			dy = -speedB / 2;
		} else if (left && down) {
			dx = -speedB / 1;
			dy = speedB / 2;
		} else if (up) {
			dy = -speedA;
		} else if (down) {
			dy = speedA;
		} else if (right) {
			dx = speedA;
		} else if (left) {
			dx = -speedA;
		}
		// The cursor before the move is kept so the return value can report whether it changed.
		int prevX = apdat_.save_.ints[5];
		int prevY = apdat_.save_.ints[6];
		// With no direction, the press count restarts, so the next press begins in the slowest
		// tier.
		if (dx == 0 && dy == 0) {
			cursorPressCnt_ = 0;
			// タッチ移動慣性
			if (touchCameraSpeed_.GetX() != 0 || touchCameraSpeed_.GetZ() != 0) {
				// Fling inertia keeps a fractional accumulator. Each call adds the speed, divides
				// the speed by 1.75, zeroes any component under 0.5, moves by the integer part and
				// keeps the remainder. For example, speed X 3.5 with an empty accumulator moves 3,
				// leaves 0.5 and slows to 2.0; the next call moves 2 and slows to about 1.14.
				touchCameraDecimal_.Add(touchCameraSpeed_);
				touchCameraSpeed_.Set(touchCameraSpeed_.GetX() / 1.75f, touchCameraSpeed_.GetY() / 1.75f, touchCameraSpeed_.GetZ() / 1.75f);
				if (JMath.Abs(touchCameraSpeed_.GetX()) < 0.5f) {
					touchCameraSpeed_.SetX(0);
				}
				if (JMath.Abs(touchCameraSpeed_.GetZ()) < 0.5f) {
					touchCameraSpeed_.SetZ(0);
				}
				dx = (int)touchCameraDecimal_.GetX();
				dy = (int)touchCameraDecimal_.GetZ();
				touchCameraDecimal_.Add(-dx, 0, -dy);
				// In the build-type states, inertia drags the cursor; in other states it pans the
				// camera.
				if (state_ == 1 || state_ == 2 || state_ == 3 || state_ == 4) {
					SetCursor(apdat_.save_.ints[5] + dx, apdat_.save_.ints[6] + dy);
				} else {
					SetCameraPosition(camX_ + dx, camY_ + dy);
				}
				// When inertia stops, the hide countdown is set to 40; in states 0 and 5 it is
				// held at 0 while still moving. This branch returns true even if the cursor did
				// not change.
				if (touchCameraSpeed_.GetX() == 0 && touchCameraSpeed_.GetZ() == 0) {
					cursorHideWait_ = 40;
				} else if (state_ == 0 || state_ == 5) {
					cursorHideWait_ = 0;
				}
				return true;
			}
		} else {
			cursorPressCnt_++;
			// An edge drag moves the cursor and the camera by the same step. The cursor is clamped
			// to the map view with a margin of 6 on the right and bottom, and the camera is
			// clamped so the game area stays inside. Since ClampMax runs after ClampMin, the
			// bottom limit wins when the map is shorter than the game area.
			if (touched) {
				Map map = apdat_.map_;
				int mapRight = map.viewX_ + map.viewW_;
				int bottom = map.viewY_ + map.viewH_;
				apdat_.save_.ints[5] = AppData.Clamp(apdat_.save_.ints[5] + dx, map.viewX_, mapRight - 6);
				apdat_.save_.ints[6] = AppData.Clamp(apdat_.save_.ints[6] + dy, map.viewY_, bottom - 6);
				camX_ = AppData.Clamp(camX_ + dx, map.viewX_, mapRight - GetGameWidth());
				camY_ = AppData.ClampMin(camY_ + dy, map.viewY_);
				camY_ = AppData.ClampMax(camY_, bottom - GetGameHeight());
			} else {
				// A pending revision first re-centers the cursor on the current camera view before
				// the key step is applied.
				if (touchCursorRevision_) {
					apdat_.save_.ints[5] = camX_ + GetGameWidth() / 2;
					apdat_.save_.ints[6] = camY_ + GetGameHeight() / 2;
					touchCursorRevision_ = false;
				}
				SetCursor(apdat_.save_.ints[5] + dx, apdat_.save_.ints[6] + dy);
			}
			// Any direct movement cancels leftover fling speed.
			touchCameraSpeed_.Set(0, 0, 0);
		}
		// The result is true only when the saved cursor cell coordinates changed. A change resets
		// the hide countdown to 40; otherwise the countdown drops by one toward 0.
		bool ret = prevX != apdat_.save_.ints[5] || prevY != apdat_.save_.ints[6];
		if (ret) {
			cursorHideWait_ = 40;
		} else {
			cursorHideWait_ = AppData.ClampMin(cursorHideWait_ -1, 0);
		}
		return ret;
	}
	
	/// <summary>
	/// Peeks at the head command without removing it, returning null on an empty queue.
	/// </summary>
	public int[] GetFirstScript()
	{
		if (script_.elementCount == 0) {
			return null;
		}
		return (int[])script_.elementData[0];
	}
	
	public void ClearScript()
	{
		script_.RemoveAllElements();
	}
	
	/// <summary>
	/// Commands are int arrays whose first element is the kind: 0 event, 1 wait, 2 scene, 3 special
	/// followed by its arguments.
	/// </summary>
	public void AddCommandWait(int wait)
	{
		script_.AddElement(new int[] {1, wait});
	}
	
	public void AddCommandEvent(int evtId)
	{
		script_.AddElement(new int[] {0, evtId});
	}
	
	public void AddCommandScene(int on)
	{
		script_.AddElement(new int[] {2, on});
	}
	
	public void AddCommandSpecial(int[] arg)
	{
		// A null argument list is stored as the single element 3.
		if (arg == null) {
			arg = new int[0];
		}
		int[] array = new int[arg.Length + 1];
		array[0] = 3;
		if (arg.Length > 0) {
			JSystem.Arraycopy(arg, 0, array, 1, arg.Length);
		}
		script_.AddElement(array);
	}
	
	/// <summary>
	/// Processes commands from the head. A wait pushes a wait subform and an event runs it; both
	/// are removed and the loop stops so the next command waits for a later call. Scene commands
	/// set sceneMode_ from whether the value is 1 and continue. Special commands are removed and
	/// stop the loop. Any other kind stops the loop and stays at the head.
	/// </summary>
	public void Script()
	{
		while (script_.elementCount > 0) {
			int[] firstScript = GetFirstScript();
			int type = firstScript[0];
			if (type == 1) {
				Push(SubForm.MakeWait(firstScript[1]));
				script_.RemoveElementAt(0);
			} else if (type == 0) {
				apdat_.ExecEvent(firstScript[1], apdat_.save_.strs[0], null);
				script_.RemoveElementAt(0);
			} else {
				if (type == 2) {
					sceneMode_ = (firstScript[1] == 1);
					script_.RemoveElementAt(0);
					continue;
				}
				if (type == 3) {
					script_.RemoveElementAt(0);
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Returns null when the adjusted cursor cell lies outside the map data; chips are indexed
	/// [y][x].
	/// </summary>
	private MapChip GetCursorChip()
	{
		int[] curCellLocation = GetCurCellLocation();
		if (!apdat_.map_.CheckDataRange(curCellLocation[0], curCellLocation[1])) {
			return null;
		}
		return apdat_.map_.mapchips_[curCellLocation[1]][curCellLocation[0]];
	}
	
	/// <summary>
	/// Starts from the cell under the cursor, then tries each offset in getCurCellLocation_check.
	/// For the first neighbouring lot whose chip height, added to the cursor y, lands in a
	/// different cell, that cell is used. The returned array is shared and overwritten by the next
	/// call.
	/// </summary>
	private int[] GetCurCellLocation()
	{
		int x = apdat_.save_.ints[5];
		int y = apdat_.save_.ints[6];
		int[] cellLocation = apdat_.map_.GetCellLocation(x, y);
		int cellX = cellLocation[0];
		int cellY = cellLocation[1];
		int[][] check = getCurCellLocation_check;
		for (int i = 0; i < check.Length; i++) {
			int nx = cellX + check[i][0];
			int ny = cellY + check[i][1];
			if (apdat_.map_.CheckLot(nx, ny)) {
				MapChip mapChip = apdat_.map_.mapchips_[ny][nx];
				cellLocation = apdat_.map_.GetCellLocation(x, y + mapChip.GetHeight());
				if (cellLocation[0] != cellX || cellLocation[1] != cellY) {
					cellX = cellLocation[0];
					cellY = cellLocation[1];
					break;
				}
			}
		}
		getCurCellLocation_tmp[0] = cellX;
		getCurCellLocation_tmp[1] = cellY;
		return getCurCellLocation_tmp;
	}
	
	public bool BuildMode(int no)
	{
		return BuildMode(no, false, null);
	}
	
	public bool BuildMode(int no, bool init)
	{
		return BuildMode(no, init, null);
	}
	
	public bool BuildMode(int no, bool init, MapChip replace)
	{
		return BuildMode(no, init, null, apdat_.chipModels_[no].frame_);
	}
	
	/// <summary>
	/// buildNo_ and buildFrame_ must be set before UpdateBuildPermissions, because GetBuildPossible
	/// reads buildFrame_ for the footprint. A negative frame becomes 0. The road drag start is
	/// cleared, rotation resets only when init is true, and model flag bit 128 selects state 2
	/// instead of 1.
	/// </summary>
	public bool BuildMode(int no, bool init, MapChip replace, int frame)
	{
		data.ChipModel chipModel = apdat_.chipModels_[no];
		buildNo_ = no;
		buildFrame_ = AppData.ClampMin(frame, 0);
		buildRoadStartX_ = -1;
		buildRoadStartY_ = -1;
		if (init) {
			buildRotate_ = false;
		}
		if (BitUtil.Check(chipModel.flag_, 128)) {
			ChangeState(2);
		} else {
			ChangeState(1);
		}
		UpdateBuildPermissions(replace);
		constructBlinkWait_ = 0;
		focus_ = null;
		focusSushi_ = null;
		trackingFocus_ = false;
		catchHuman_ = null;
		buildTouchFrame_ = 0;
		isBuildTrack_ = false;
		return true;
	}
	
	public void UpdateBuildPermissions()
	{
		UpdateBuildPermissions(null);
	}
	
	public void UpdateBuildPermissions(MapChip replace)
	{
		Map map = apdat_.map_;
		int widthNum = map.GetWidthNum();
		int heightNum = map.GetHeightNum();
		// The grids are reallocated only when the map's cell dimensions change; otherwise they are
		// overwritten in place.
		if (buildPermissions_ == null || buildPermissions_.Length != heightNum || buildPermissions_[0].Length != widthNum) {
			buildPermissions_ = JTool.MakeArray<bool[][]>(new int[]
			{
				heightNum,
				widthNum
			});
		}
		if (buildPerInfo_ == null || buildPerInfo_.Length != heightNum || buildPerInfo_[0].Length != widthNum) {
			buildPerInfo_ = JTool.MakeArray<int[][]>(new int[]
			{
				heightNum,
				widthNum
			});
		}
		for (int i = 0; i < buildPermissions_.Length; i++) {
			for (int j = 0; j < buildPermissions_[i].Length; j++) {
				// j is the column and i the row. buildPerInfo_ keeps the raw code for messages,
				// and buildPermissions_ is true only where it is 0.
				int buildPossible = GetBuildPossible(buildNo_, j, i, replace);
				buildPerInfo_[i][j] = buildPossible;
				buildPermissions_[i][j] = (buildPossible == 0);
			}
		}
		if (buildAreaPermissions_ == null || buildAreaPermissions_.Length != heightNum || buildAreaPermissions_[0].Length != widthNum) {
			buildAreaPermissions_ = JTool.MakeArray<bool[][]>(new int[]
			{
				heightNum,
				widthNum
			});
		}
		for (int k = 0; k < buildAreaPermissions_.Length; k++) {
			for (int l = 0; l < buildAreaPermissions_[k].Length; l++) {
				// The area grid checks only the single anchor cell (once is true), not the model's
				// whole footprint.
				buildAreaPermissions_[k][l] = (GetBuildPossible(buildNo_, l, k, replace, true) == 0);
			}
		}
	}
	
	/// <summary>
	/// Destruction permission per cell comes from the chip's CheckDestruction; empty slots are
	/// false. The area grid copies the same values.
	/// </summary>
	public bool DestructMode()
	{
		ChangeState(3);
		buildRoadStartX_ = -1;
		buildRoadStartY_ = -1;
		Map map = apdat_.map_;
		int widthNum = map.GetWidthNum();
		int heightNum = map.GetHeightNum();
		if (buildPermissions_ == null || buildPermissions_.Length != heightNum || buildPermissions_[0].Length != widthNum) {
			buildPermissions_ = JTool.MakeArray<bool[][]>(new int[]
			{
				heightNum,
				widthNum
			});
		}
		if (buildPerInfo_ == null || buildPerInfo_.Length != heightNum || buildPerInfo_[0].Length != widthNum) {
			buildPerInfo_ = JTool.MakeArray<int[][]>(new int[]
			{
				heightNum,
				widthNum
			});
		}
		for (int i = 0; i < buildPermissions_.Length; i++) {
			for (int j = 0; j < buildPermissions_[i].Length; j++) {
				buildPermissions_[i][j] = false;
				MapChip mapChip = map.mapchips_[i][j];
				if (mapChip != null) {
					buildPermissions_[i][j] = mapChip.CheckDestruction();
				}
			}
		}
		if (buildAreaPermissions_ == null || buildAreaPermissions_.Length != heightNum || buildAreaPermissions_[0].Length != widthNum) {
			buildAreaPermissions_ = JTool.MakeArray<bool[][]>(new int[]
			{
				heightNum,
				widthNum
			});
		}
		for (int k = 0; k < buildAreaPermissions_.Length; k++) {
			for (int l = 0; l < buildAreaPermissions_[k].Length; l++) {
				buildAreaPermissions_[k][l] = buildPermissions_[k][l];
			}
		}
		focus_ = null;
		focusSushi_ = null;
		trackingFocus_ = false;
		catchHuman_ = null;
		buildTouchFrame_ = 0;
		isBuildTrack_ = false;
		return true;
	}
	
	public bool ReplaceMode(MapChip from)
	{
		Map map = apdat_.map_;
		int widthNum = map.GetWidthNum();
		int heightNum = map.GetHeightNum();
		if (buildPermissions_ == null || buildPermissions_.Length != heightNum || buildPermissions_[0].Length != widthNum) {
			buildPermissions_ = JTool.MakeArray<bool[][]>(new int[]
			{
				heightNum,
				widthNum
			});
		}
		if (buildPerInfo_ == null || buildPerInfo_.Length != heightNum || buildPerInfo_[0].Length != widthNum) {
			buildPerInfo_ = JTool.MakeArray<int[][]>(new int[]
			{
				heightNum,
				widthNum
			});
		}
		// With no source chip this is the pick phase. A cell is selectable when its chip has flag
		// 2048 and model type other than 1 or 3, and model 27 is excluded while trialRecipe_ is
		// set. buildNo_ -1 marks that nothing is chosen yet.
		if (from == null) {
			for (int i = 0; i < buildPermissions_.Length; i++) {
				for (int j = 0; j < buildPermissions_[i].Length; j++) {
					buildPermissions_[i][j] = false;
					MapChip mapChip = map.mapchips_[i][j];
					if (mapChip != null) {
						if (mapChip.GetModelId() != 27 || apdat_.trialRecipe_ == null) {
							if (mapChip.Check(2048) && mapChip.GetModelType() != 1 && mapChip.GetModelType() != 3) {
								buildPermissions_[i][j] = true;
							}
						}
					}
				}
			}
			if (buildAreaPermissions_ == null || buildAreaPermissions_.Length != heightNum || buildAreaPermissions_[0].Length != widthNum) {
				buildAreaPermissions_ = JTool.MakeArray<bool[][]>(new int[]
				{
					heightNum,
					widthNum
				});
			}
			for (int k = 0; k < buildAreaPermissions_.Length; k++) {
				for (int l = 0; l < buildAreaPermissions_[k].Length; l++) {
					buildAreaPermissions_[k][l] = buildPermissions_[k][l];
				}
			}
			replaceFromX_ = -1;
			replaceFromY_ = -1;
			buildNo_ = -1;
		} else {
			// The chosen chip is mapped to its parent, and its cell and model become the build
			// target with its current frame. ChangeState(4) below runs after BuildMode, so the
			// final state is 4 and not BuildMode's 1 or 2.
			from = from.GetParent();
			replaceFromX_ = from.xi_;
			replaceFromY_ = from.yi_;
			buildNo_ = from.GetModelId();
			BuildMode(buildNo_, false, from, from.GetFrame());
			buildRotate_ = false;
		}
		ChangeState(4);
		focus_ = null;
		trackingFocus_ = false;
		catchHuman_ = null;
		buildTouchFrame_ = 0;
		isBuildTrack_ = false;
		return true;
	}
	
	public bool IsBuildPossible(int id, int xi, int yi)
	{
		return IsBuildPossible(id, xi, yi, null);
	}
	
	public bool IsBuildPossible(int id, int xi, int yi, MapChip replace)
	{
		return GetBuildPossible(id, xi, yi, replace) == 0;
	}
	
	public int GetBuildPossible(int id, int xi, int yi)
	{
		return GetBuildPossible(id, xi, yi, null);
	}
	
	public int GetBuildPossible(int id, int xi, int yi, bool once)
	{
		return GetBuildPossible(id, xi, yi, null, once);
	}
	
	public int GetBuildPossible(int id, int xi, int yi, MapChip replace)
	{
		return GetBuildPossible(id, xi, yi, replace, false);
	}
	
	/// <summary>
	/// The footprint extends left and up from (xi, yi), so that cell is its bottom-right corner. A
	/// 2 by 2 model at (5,7) checks (5,7), (4,7), (5,6) and (4,6) row by row. The first nonzero
	/// code found is returned, and 0 only if every cell passes. With once, only (xi, yi) is
	/// checked.
	/// </summary>
	public int GetBuildPossible(int id, int xi, int yi, MapChip replace, bool once)
	{
		Map map = apdat_.map_;
		MapChip[][] mapchips_ = map.mapchips_;
		data.ChipModel chipModel = apdat_.chipModels_[id];
		int width = chipModel.GetWidthNum(buildFrame_);
		int height = chipModel.GetHeightNum(buildFrame_);
		if (once) {
			width = (height = 1);
		}
		for (int i = 0; i < height; i++) {
			for (int j = 0; j < width; j++) {
				int cellX = xi - j;
				int cellY = yi - i;
				if (!map.CheckLot(cellX, cellY)) {
					return 1;
				}
				// Cells covered by the chip being replaced are skipped, so a moved chip does not
				// block its own new position.
				if (replace != null) {
					data.ChipModel model = replace.GetModel();
					int widthNum = model.GetWidthNum(replace.GetFrame());
					int heightNum = model.GetHeightNum(replace.GetFrame());
					if (replace.xi_ - (widthNum - 1) <= cellX && cellX <= (int)replace.xi_ && replace.yi_ - (heightNum - 1) <= cellY && cellY <= (int)replace.yi_) {
						continue;
					}
				}
				MapChip mapChip = mapchips_[cellY][cellX];
				if (mapChip == null) {
					return 1;
				}
				data.ChipModel targetModel = mapChip.GetModel();
				int targetId = targetModel.id_;
				// Model id 0 may only go on empty chips, and the same model already in a cell
				// gives code 3.
				if (chipModel.id_ == 0 && !mapChip.IsEmptyChip()) {
					return 1;
				}
				if (targetId == chipModel.id_) {
					return 3;
				}
				// A type-1 model over a space chip whose ground differs returns 0 at once, ending
				// the scan for the rest of the footprint. This happens if that ground is listed in
				// buildGrounds_, or, when the list is empty, if the existing ground is itself a
				// type-1 model.
				if (chipModel.type_ == 1 && mapChip.CheckSpace() && mapChip.groundModel_ != chipModel.id_) {
					if (chipModel.buildGrounds_.Length == 0) {
						if (mapChip.groundModel_ != -1 && apdat_.chipModels_[(int)mapChip.groundModel_].type_ == 1) {
							return 0;
						}
					} else if (AppData.Search(chipModel.buildGrounds_, (int)mapChip.groundModel_) != -1) {
						return 0;
					}
				}
				if (targetModel.CheckDestruction()) {
					return 1;
				}
				// Model 18 placed on model 6 needs the opposite frame: build frame 0 needs target
				// frame 1, and frame 1 needs 0. It gives code 6 when one of the two neighbours
				// checked for that frame holds model 43.
				if (chipModel.id_ == 18 && targetModel.id_ == 6) {
					if (buildFrame_ == 0) {
						if (mapChip.GetFrame() != 1) {
							return 1;
						}
					} else if (buildFrame_ == 1) {
						if (mapChip.GetFrame() != 0) {
							return 1;
						}
					}
					MapChip[][] chips = apdat_.map_.mapchips_;
					if (buildFrame_ == 0) {
						if (chips[(int)mapChip.yi_][mapChip.xi_ + 1].GetModelId() == 43 || chips[mapChip.yi_ - 1][mapChip.xi_ + 1].GetModelId() == 43) {
							return 6;
						}
					} else if (buildFrame_ == 1 && (chips[mapChip.yi_ + 1][(int)mapChip.xi_].GetModelId() == 43 || chips[mapChip.yi_ + 1][mapChip.xi_ - 1].GetModelId() == 43)) {
						return 6;
					}
				}
				// With no ground list, the target must be a type-1 model; otherwise code 3 if it
				// has flag 2048, else 1. With a list, the target id must appear in it.
				if (chipModel.buildGrounds_.Length == 0) {
					if (apdat_.chipModels_[targetId].type_ != 1) {
						if (targetModel.Check(2048)) {
							return 3;
						}
						return 1;
					}
				} else if (AppData.Search(chipModel.buildGrounds_, targetId) == -1) {
					return 1;
				}
			}
		}
		return 0;
	}
	
	public string GetBuildImpossibleExplain(int info)
	{
		// 0 and any unknown code give an empty string.
		if (info == 1) {
			return "そこには建てられません";
		}
		if (info == 2) {
			return "そこにはまだ建てられません";
		}
		if (info == 3) {
			return "施設と重なっています";
		}
		if (info == 4) {
			return "壁と重なっています";
		}
		if (info == 5) {
			return "同じ場所に配置替えは出来ません";
		}
		if (info == 6) {
			return "道路に面していません";
		}
		return string.Empty;
	}
	
	private int[] GetBuildRoadRect()
	{
		// There is no rectangle until a road drag start row is set. The current cell is clamped
		// into the map, and the result is left, top, width, height, inclusive of both corners.
		// Start (2,5) with cursor cell (6,3) gives 2, 3, 5, 3 in a shared array.
		if (buildRoadStartY_ == -1) {
			return null;
		}
		MapChip[][] mapchips = apdat_.map_.mapchips_;
		int startX = buildRoadStartX_;
		int startY = buildRoadStartY_;
		int x = apdat_.save_.ints[5];
		int y = apdat_.save_.ints[6];
		int[] cellLocation = apdat_.map_.GetCellLocation(x, y);
		int curX = AppData.Clamp(cellLocation[0], 0, mapchips[0].Length -1);
		int curY = AppData.Clamp(cellLocation[1], 0, mapchips.Length -1);
		int left = (startX >= curX) ? curX : startX;
		int top = (startY >= curY) ? curY : startY;
		int rightEdge = (startX >= curX) ? startX : curX;
		int bottomEdge = (startY >= curY) ? startY : curY;
		getBuildRoadRect_tmp[0] = left;
		getBuildRoadRect_tmp[1] = top;
		getBuildRoadRect_tmp[2] = rightEdge - left + 1;
		getBuildRoadRect_tmp[3] = bottomEdge - top + 1;
		return getBuildRoadRect_tmp;
	}
	
	public int GetBuildRoadPrice()
	{
		int price = 0;
		// Each lane cell with value 0 or more whose existing chip is not already buildNo_ adds one
		// unit price. Three such cells at price 50 give 150.
		for (int i = 0; i < buildMapLane_.Length; i++) {
			for (int j = 0; j < buildMapLane_[i].Length; j++) {
				if (buildMapLane_[i][j] >= 0 && apdat_.map_.mapchips_[i][j].GetModelId() != buildNo_) {
					price += apdat_.chipModels_[buildNo_].price_;
				}
			}
		}
		return price;
	}
	
	public int GetDestructRoadPrice(int[][] buildList, int modelNo)
	{
		int price = 0;
		// A null list costs 0. Each listed cell where the model passes IsBuildPossible, using the
		// current buildFrame_, adds one unit price.
		if (buildList == null) {
			return 0;
		}
		for (int i = 0; i < buildList.Length; i++) {
			int xi = buildList[i][0];
			int yi = buildList[i][1];
			if (IsBuildPossible(apdat_.chipModels_[modelNo].id_, xi, yi)) {
				price += apdat_.chipModels_[modelNo].price_;
			}
		}
		return price;
	}
	
	public void BuildBefore()
	{
	}
	
	public void BuildAfter()
	{
		// Clears the model's new flag after a build or replace, but not in destruct state or when
		// no model is chosen.
		if (state_ != 3 && buildNo_ != -1 && apdat_.chipModels_[buildNo_].new_) {
			apdat_.chipModels_[buildNo_].new_ = false;
		}
	}
	
	public void StartCatch(Human human)
	{
		// Catching a human focuses and tracks it. The cursor at the start is kept and state 5 is
		// entered.
		focus_ = human;
		focusSushi_ = null;
		catchHuman_ = human;
		catchMapChip_ = null;
		catchFrame_ = 0;
		catchStartCursorX_ = apdat_.save_.ints[5];
		catchStartCursorY_ = apdat_.save_.ints[6];
		ChangeState(5);
		trackingFocus_ = true;
	}
	
	public void StartCatch(MapChip mc)
	{
		// A null chip is ignored; catching a chip does not track focus.
		if (mc == null) {
			return;
		}
		focus_ = null;
		focusSushi_ = null;
		catchHuman_ = null;
		catchMapChip_ = mc;
		catchFrame_ = 0;
		catchStartCursorX_ = apdat_.save_.ints[5];
		catchStartCursorY_ = apdat_.save_.ints[6];
		ChangeState(5);
		trackingFocus_ = false;
	}
	
	public void UpdateRollLane()
	{
		// Nothing rolls when save value 26 is 2 or 3, or when the first lane chain is not a loop.
		if (apdat_.save_.ints[26] == 2 || apdat_.save_.ints[26] == 3) {
			return;
		}
		bool anyLoop = false;
		for (int i = 0; i < apdat_.map_.laneLoops_.Length; i++) {
			if (apdat_.map_.laneLoops_[i]) {
				anyLoop = true;
			}
		}
		if (!anyLoop) {
			return;
		}
		if (apdat_.map_.laneLoops_.Length == 0 || !apdat_.map_.laneLoops_[0]) {
			return;
		}
		bool rollDefault = true;
		bool rollFast = true;
		bool rollMedium = true;
		// Three tick counters set the speed tiers. Counter 24 rolls default lanes every third
		// call, counter 58 rolls fast lanes every call, and counter 78 rolls medium lanes every
		// second call. For counter 24 from 0, calls one and two only count up, and call three
		// rolls and resets it. Each roll also increments the matching step counter, modulo the int
		// maximum.
		apdat_.save_.ints[24]++;
		if (apdat_.save_.ints[24] < 3) {
			rollDefault = false;
		}
		apdat_.save_.ints[58]++;
		if (apdat_.save_.ints[58] < 1) {
			rollFast = false;
		}
		apdat_.save_.ints[78]++;
		if (apdat_.save_.ints[78] < 2) {
			rollMedium = false;
		}
		if (rollDefault) {
			apdat_.save_.ints[24] = 0;
			apdat_.save_.ints[23] = (apdat_.save_.ints[23] + 1) % 2147483647;
		}
		if (rollFast) {
			apdat_.save_.ints[58] = 0;
			apdat_.save_.ints[57] = (apdat_.save_.ints[57] + 1) % 2147483647;
		}
		if (rollMedium) {
			apdat_.save_.ints[78] = 0;
			apdat_.save_.ints[77] = (apdat_.save_.ints[77] + 1) % 2147483647;
		}
		for (int j = 0; j < apdat_.map_.laneLoops_.Length; j++) {
			if (apdat_.map_.laneLoops_[j]) {
				Lane[] chain = apdat_.map_.laneChains_[j];
				if (chain.Length != 0) {
					// The model of the chain's first lane building picks the tier: 34 fast, 35
					// medium, anything else default.
					if (chain[0].building_.model_.id_ == 34) {
						if (!rollFast) {
							continue;
						}
					} else if (chain[0].building_.model_.id_ == 35) {
						if (!rollMedium) {
							continue;
						}
					} else if (!rollDefault) {
						continue;
					}
					int moveCount = 0;
					// Positions of every sushi are collected from the last lane and last sushi
					// backward. The index arrays grow by 10 when full.
					for (int k = chain.Length - 1; k >= 0; k--) {
						Lane lane = chain[k];
						for (int l = lane.sushi_.elementCount - 1; l >= 0; l--) {
							if (moveCount >= updateRollLane_moveSushiIndices.Length) {
								updateRollLane_moveLaneIndices = AppData.ExpandArray(updateRollLane_moveLaneIndices, updateRollLane_moveLaneIndices.Length + 10);
								updateRollLane_moveSushiIndices = AppData.ExpandArray(updateRollLane_moveSushiIndices, updateRollLane_moveLaneIndices.Length);
							}
							updateRollLane_moveLaneIndices[moveCount] = k;
							updateRollLane_moveSushiIndices[moveCount] = l;
							moveCount++;
						}
					}
					if (updateRollLane_moveSushi.Length != updateRollLane_moveSushiIndices.Length) {
						updateRollLane_moveSushi = new Sushi[updateRollLane_moveSushiIndices.Length];
					}
					// Sushi are snapshotted before any lane list is changed, so the stored indices
					// stay valid during the walk.
					for (int m = 0; m < moveCount; m++) {
						Lane srcLane = chain[updateRollLane_moveLaneIndices[m]];
						updateRollLane_moveSushi[m] = (Sushi)srcLane.sushi_.elementData[updateRollLane_moveSushiIndices[m]];
					}
					int lockCount = 0;
					// A lock entry holds chain, lane and position. Each sushi at a locked position
					// is marked with bit 1.
					for (int n = 0; n < lock_.elementCount; n++) {
						int[] lockInfo = (int[])lock_.elementData[n];
						if (lockInfo[0] == j) {
							Lane lockLane = chain[lockInfo[1]];
							for (int s = 0; s < lockLane.sushi_.elementCount; s++) {
								Sushi sushi = (Sushi)lockLane.sushi_.elementData[s];
								if (sushi.pos_ == lockInfo[2]) {
									sushi.On(1);
									lockCount++;
								}
							}
						}
					}
					int startIndex = 0;
					// With locks present, the walk starts at the first locked sushi in snapshot
					// order.
					if (lockCount > 0) {
						for (int v = 0; v < updateRollLane_moveSushi.Length; v++) {
							if (updateRollLane_moveSushi[v].Check(1)) {
								startIndex = v;
								break;
							}
						}
					}
					int changeCount = 0;
					bool afterLocked = false;
					// The walk is circular over all collected sushi. A locked sushi stays, and its
					// mark is cleared. The sushi right after it moves only if CheckSushiMove
					// allows it, and chained blocking follows from afterLocked. Others advance one
					// position and are queued for transfer once past their lane type's last
					// position.
					for (int step = 0; step < moveCount; step++) {
						int index = (startIndex + step) % moveCount;
						int laneIndex = updateRollLane_moveLaneIndices[index];
						int sushiIndex = updateRollLane_moveSushiIndices[index];
						Sushi moving = updateRollLane_moveSushi[index];
						Lane curLane = chain[laneIndex];
						if (moving.Check(1)) {
							moving.Off(1);
							afterLocked = true;
						} else {
							if (afterLocked) {
								bool canMove = apdat_.map_.CheckSushiMove(j, laneIndex, sushiIndex);
								if (!canMove) {
									continue;
								}
							}
							afterLocked = false;
							moving.pos_++;
							if (moving.pos_ < AppData.LANE_POSITION[(int)curLane.type_].Length) {
								continue;
							}
							if (changeCount >= updateRollLane_changeSushi.Length) {
								Sushi[] expanded = new Sushi[updateRollLane_changeSushi.Length + 10];
								JSystem.Arraycopy(updateRollLane_changeSushi, 0, expanded, 0, changeCount);
								updateRollLane_changeSushi = expanded;
								updateRollLane_changeLane = AppData.ExpandArray(updateRollLane_changeLane, updateRollLane_changeSushi.Length);
							}
							updateRollLane_changeSushi[changeCount] = moving;
							updateRollLane_changeLane[changeCount] = laneIndex;
							changeCount++;
						}
					}
					// Transfers happen after the walk. Each sushi is removed from its lane, reset
					// to position 0 and inserted at the front of the next lane, with the last lane
					// wrapping to the first.
					for (int c = 0; c < changeCount; c++) {
						int fromLane = updateRollLane_changeLane[c];
						Sushi obj = updateRollLane_changeSushi[c];
						chain[fromLane].sushi_.RemoveElement(obj);
						obj.pos_ = 0;
						chain[(fromLane + 1) % chain.Length].InsertSushi(0, obj);
					}
				}
			}
		}
	}
	
	public void UpdateDestructLaneList()
	{
		// The current cursor cell is always recorded. The lane list is rebuilt over the drag
		// rectangle only when a road drag has started.
		int[] cellLocation = apdat_.map_.GetCellLocation(apdat_.save_.ints[5], apdat_.save_.ints[6]);
		buildLaneLastXi_ = cellLocation[0];
		buildLaneLastYi_ = cellLocation[1];
		int[] buildRoadRect = GetBuildRoadRect();
		if (buildRoadRect == null) {
			return;
		}
		UpdateBuildLaneList(buildRoadRect[0], buildRoadRect[1], buildRoadRect[2], buildRoadRect[3], -1, 0);
	}
	}
}
