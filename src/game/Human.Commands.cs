/*
 * Builds a character's command script and the movement paths that feed it. Each AddCommand* method
 * encodes one command as an int array whose element 0 is an opcode, then appends it to script_ or
 * inserts it at insertScriptIndex_. MoveStart walks a route map back from the goal and turns the
 * cells into waypoints. Smooth and AdjustEvadeMoveline2 then reshape those waypoints in place, and
 * MoveStart emits a move or move-step command for each one. Waypoint arrays come from the static
 * pool moveStart_buf, which every Human shares; MoveStart rewinds the pool first, so points from
 * an earlier call get overwritten. ReturnExit releases the seat and visit, then queues a route to
 * a weighted-random exit followed by a remove command.
 */
using System;
using java.lang;
using java.util;
using data;
using bririlin.unity.math;
using bririlin.unity.util;
using bririlin.unity.m3d4.util3d;
using main;

namespace game {
	public partial class Human {
		/// <summary>
		/// Grows paintInfo_ by exactly one slot when it is full and gives only that new slot a
		/// fresh int[10]; existing inner arrays are reused and re-initialised from
		/// PAINT_INITIALIZE. Example: paintNum_ 3 and length 3 give a 4-slot array whose slot 3 is
		/// new, and paintNum_ becomes 4.
		/// </summary>
		private int[] AddPaintInfo() {
			if (paintNum_ >= paintInfo_.Length) {
				int[][] a = paintInfo_;
				paintInfo_ = new int[paintNum_ + 1][];
				JSystem.Arraycopy(a, 0, paintInfo_, 0, paintNum_);
				paintInfo_[paintNum_] = new int[10];
			}
			JSystem.Arraycopy(PAINT_INITIALIZE, 0, paintInfo_[paintNum_], 0, PAINT_INITIALIZE.Length);
			paintNum_++;
			return paintInfo_[paintNum_ - 1];
		}
		
		/// <summary>
		/// Returns false only in states 8 and 1; every path through the other states ends in true.
		/// </summary>
		public bool Visible() {
			if (state_ == 8 || state_ == 1) {
				return false;
			} else if (state_ == 2 || state_ == 4) {
				ChipModel chipModel = null;
				int[] cellLocation;
				if (state_ == 4 && visit_ != null) {
					chipModel = visit_.model_;
				} else {
					// GetCellLocation returns {xi, yi}, so mapchips_ is indexed row (y) first.
					cellLocation = apdat_.map_.GetCellLocation((int) x_, (int) y_);
					chipModel = apdat_.map_.mapchips_[cellLocation[1]][cellLocation[0]].GetModel();
				}
				if (chipModel == null) {
					return true;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Runs on every state change, including re-entering the same state, and resets frame_ and
		/// headDir_ each time.
		/// </summary>
		public void ChangeState(int state) {
			frame_ = 0;
			headDir_ = -1;
			if (state == 4) {
				visitTime_ = 0;
			}
			// Tests the old state_, because the assignment happens last; leaving state 5 (or
			// re-entering it) drops the held sushi and the eating timer.
			if (state_ == 5) {
				sushi_ = null;
				lastEatenTime_ = 0;
			}
			if (state == 5 && !Check(1)) {
				flag_ |= 1;
			}
			if (state == 5 && Check(32)) {
				flag_ = BitUtil.Off(flag_, 32);
			}
			// Entering state 5 fires event 170 only while it has not already run, and stores this
			// character index in save slot 9 first. Any exception from the event is swallowed, so
			// the state change still completes.
			if (state == 5 && !apdat_.CheckAlreadyEvent(170)) {
				apdat_.save_.ints[9] = characterIndex_;
				try {
					apdat_.ExecEvent(170);
				} catch (System.Exception) {
				}
			}
			state_ = state;
		}
		
		/// <summary>
		/// Empties the queue but keeps insertion mode: a non-negative insert index is rewound to 0
		/// so later inserts land at the front, while -1 keeps append mode. It also drops the
		/// pending order recipe.
		/// </summary>
		public void ClearScript() {
			script_.RemoveAllElementsKeep();
			if (insertScriptIndex_ != -1) {
				insertScriptIndex_ = 0;
			}
			order_ = null;
		}
		
		/// <summary>
		/// Opcode 0 layout is {0, x, y, rapid}; overloads without rapid store 0.
		/// </summary>
		public void AddCommandMove(int x, int y) {
			AddCommand(new int[] {0, x, y, 0});
		}
		
		public void AddCommandMove(int x, int y, int rapid) {
			AddCommand(new int[] {0, x, y, rapid});
		}
		
		public void AddCommandMove(int[] pos, int rapid) {
			AddCommand(new int[] {0, pos[0], pos[1], rapid});
		}
		
		public void AddCommandMove(int[] pos) {
			AddCommand(new int[] {0, pos[0], pos[1], 0});
		}
		
		/// <summary>
		/// Opcode 1 stores side as 1/0, or -1 when no side is given.
		/// </summary>
		public void AddCommandMoveStep(int x, int y, int rapid, bool side) {
			AddCommand(new int[] {1, x, y, rapid, (side ? 1 : 0)});
		}
		
		public void AddCommandMoveStep(int x, int y, int rapid) {
			AddCommand(new int[] {1, x, y, rapid, -1});
		}
		
		public void AddCommandMoveStep(int[] pos, bool side) {
			AddCommand(new int[] {1, pos[0], pos[1], 0, (side ? 1 : 0)});
		}
		
		public void AddCommandMoveStep(int[] pos) {
			AddCommand(new int[] {1, pos[0], pos[1], 0, -1});
		}
		
		/// <summary>
		/// Opcode 2 layout is {2, x, y, rapid, offset}; the short overloads pass 0 for both.
		/// </summary>
		public void AddCommandMoveRoute(int x, int y, int rapid, int offset) {
			AddCommand(new int[] {2, x, y, rapid, offset});
		}
		
		public void AddCommandMoveRoute(int[] pos, int rapid, int offset) {
			AddCommand(new int[] {2, pos[0], pos[1], rapid, offset});
		}
		
		public void AddCommandMoveRoute(int[] pos) {
			AddCommand(new int[] {2, pos[0], pos[1], 0, 0});
		}
		
		public void AddCommandMoveRoute(int x, int y) {
			AddCommand(new int[] {2, x, y, 0, 0});
		}
		
		/// <summary>
		/// Opcode 5 carries an init flag, which defaults to 1 here.
		/// </summary>
		public void AddCommandState(int state) {
			AddCommand(new int[] {5, state, 1});
		}
		
		public void AddCommandState(int state, bool init) {
			AddCommand(new int[] {5, state, (init ? 1 : 0)});
		}
		
		public void AddCommandRemove() {
			AddCommand(new int[] {6});
		}
		
		public void AddCommandWait(int wait, bool stopAnimation) {
			AddCommand(new int[] {7, wait, (stopAnimation ? 1 : 0)});
		}
		
		public void AddCommandWait(int wait) {
			AddCommandWait(wait, true);
		}
		
		public void AddCommandRotate(int dir) {
			AddCommand(new int[] {4, dir, 0});
		}
		
		public void AddCommandAnimation(int seb, int frame, int count) {
			AddCommand(new int[] {8, seb, frame, count});
		}
		
		public void AddCommandFukidashi(int fukidashiNo, int time) {
			AddCommand(new int[] {9, fukidashiNo, time, 0});
		}
		
		public void AddCommandFukidashi(int fukidashiNo, int time, int delay) {
			AddCommand(new int[] {9, fukidashiNo, time, delay});
		}
		
		public void AddCommandPick() {
			AddCommand(new int[] {SCR_PICK});
		}
		
		public void AddCommandPut() {
			AddCommand(new int[] {SCR_PUT});
		}
		
		public void AddCommandQueue(int time) {
			AddCommand(new int[] {SCR_QUEUE, time, 0});
		}
		
		public void AddCommandReturn() {
			AddCommand(new int[] {SCR_RETURN});
		}
		
		public void AddCommandCharaState(int state) {
			AddCommand(new int[] {SCR_CHARA_STATE, state});
		}
		
		public void AddCommandEvent(int evtId) {
			AddCommand(new int[] {SCR_EVENT, evtId});
		}
		
		public void AddCommandFlag(int flag) {
			AddCommand(new int[] {16, flag});
		}

		public void AddCommandFlagOn(int bits) {
			AddCommand(new int[] {SCR_FLAG_ON, bits});
		}

		public void AddCommandFlagOff(int bits) {
			AddCommand(new int[] {SCR_FLAG_OFF, bits});
		}

		public void AddCommandClearQueue() {
			AddCommand(new int[] {SCR_CLEAR_QUEUE});
		}
		
		public void AddCommandIdle() {
			AddCommand(new int[] {SCR_IDLE});
		}
		
		/// <summary>
		/// Copies the given commands behind a SCR_SCRIPT_BIND opcode and leaves the caller's array
		/// untouched, e.g. {3, 4} becomes {SCR_SCRIPT_BIND, 3, 4}.
		/// </summary>
		public void AddCommandScriptBind(int[] script) {
			int[] _script = new int[script.Length + 1];
			_script[0] = SCR_SCRIPT_BIND;
			JSystem.Arraycopy(script, 0, _script, 1, script.Length);
			AddCommand(_script);
		}
		
		public void AddCommandAction() {
			AddCommand(new int[] {SCR_ACTION});
		}

		public void AddCommandSetVisitNode(int node) {
			AddCommand(new int[] {SCR_SET_VISIT_NODE, node});
		}
		/// <summary>
		/// The frame length is decided when the command is queued: 120 if a visit target is already
		/// set, otherwise -1.
		/// </summary>
		public void AddCommandVisit(int chargeFrame, int estimationFrame) {
			int frameLength = -1;
			if (visit_ != null) {
				frameLength = 120;
			}
			AddCommandVisit(chargeFrame, estimationFrame, frameLength);
		}

		public void AddCommandVisit(int chargeFrame, int estimationFrame, int frameLength) {
			AddCommand(new int[] {SCR_VISIT, 0, frameLength, chargeFrame, estimationFrame});
		}

		public void AddCommandVisit(int chargeFrame, int estimationFrame, int frameLength, int arg) {
			AddCommand(new int[] {SCR_VISIT, 0, frameLength, chargeFrame, estimationFrame, arg});
		}
		/// <summary>
		/// The recipe lives in order_ rather than in the command array, and ClearScript resets it
		/// to null.
		/// </summary>
		public void AddCommandOrder(Recipe recipe) {
			order_ = recipe;
			AddCommand(new int[]{25, 0, 0, -1});
		}
		public void AddCommandSetVisitNodeArg(int nodeIndex, int argIndex, int value) {
			AddCommand(new int[] {SCR_SET_NODE_ARG, nodeIndex, argIndex, value});
		}
		public void AddCommandRegi(int pace) {
			AddCommand(new int[] {SCR_REGI, 0, pace});
		}
		public void AddCommandStartNodeQueue(int node) { // 行列：先頭へ
			AddCommand(new int[] {SCR_START_NODE_QUEUE, node});
		}
		public void AddCommandNodeQueue(int node) { // 行列：Nodeを指定（配列確保なし）
			AddCommand(new int[] {SCR_NODE_QUEUE, node});
		}
		public void AddCommandHeadDir(int dir) { // 向きを指定
			AddCommand(new int[] {SCR_HEAD_DIR, dir});
		}
		/// <summary>
		/// Start cell fields are -1 when no start is given.
		/// </summary>
		public void AddCommandSetQueue(int type, int xi, int yi, int offset, int waitTime) {
			AddCommand(new int[] {SCR_SET_QUEUE, type, xi, yi, offset, waitTime, -1, -1});
		}
		public void AddCommandSetQueue(int type, int xi, int yi, int offset, int waitTime, int startXi, int startYi) {
			AddCommand(new int[] {SCR_SET_QUEUE, type, xi, yi, offset, waitTime, startXi, startYi});
		}
		public void AddCommandGetPlate() {
			AddCommand(new int[] {SCR_GET_PLATE, 0});
		}
		public void AddCommandDrinkTea() {
			AddCommand(new int[] {SCR_DRINK_TEA, 0});
		}
		public void AddCommandDrink() {
			AddCommand(new int[] {SCR_DRINK, 0});
		}
		public void AddCommandEatSushi() {
			AddCommand(new int[] {SCR_EAT_SUSHI, 0});
		}
		public void AddCommandEatDessert() {
			AddCommand(new int[] {SCR_EAT_DESSERT, 0});
		}
		public void AddCommandMakeSushi() {
			AddCommandMakeSushi(false);
		}
		public void AddCommandMakeSushi(bool order) {
			AddCommand(new int[] {SCR_COOK_SUSHI, 0, (order ? 1 : 0)});
		}
		public void AddCommandProvideSushi() {// 寿司を渡す
			AddCommand(new int[] {SCR_PROVIDE_SUSHI, 0, 0});
		}
		public void AddCommandPlaceSushi() {// 寿司を手前に置く
			AddCommand(new int[] {SCR_PLACE_SUSHI, 0});
		}
		public void AddCommandReceipt() {
			AddCommand(new int[] {SCR_RECEIPT, 0, 0});
		}
		public void AddCommandClearVisit() {
			AddCommand(new int[] {SCR_CLEAR_VISIT});
		}
		public void AddCommandClearSeat() {
			AddCommand(new int[] {SCR_CLEAR_SEAT});
		}
		public void AddCommandChangeMealMode(int mode) {
			AddCommand(new int[] {SCR_CHANGE_MEALMODE, mode});
		}
		public void AddCommandShopIn() {
			AddCommand(new int[] {SCR_SHOPIN, 0});
		}
		public void AddCommandShopOut() {
			AddCommand(new int[] {SCR_SHOPOUT, 0});
		}
		public void AddCommandCleaning() {
			AddCommand(new int[] {SCR_CLEANING, 0});
		}
		public void AddCommandShopOutStart() {
			AddCommand(new int[] {SCR_SHOPOUT_START, 0});
		}
		public void AddCommandTrialCook(int status, int up, int success) {
			AddCommand(new int[] {SCR_TRIAL_COOK, -1, status, up, success});
		}
		public void AddCommandWakeUp(int type) {
			AddCommand(new int[] {SCR_WAKEUP, 0, type});
		}
		/// <summary>
		/// Reads the model id of the chip when the command is queued, not when it runs.
		/// </summary>
		public void AddCommandSetVisit(int xi, int yi) {
			int modelId = apdat_.map_.mapchips_[yi][xi].GetModelId();
			AddCommand(new int[] {SCR_SET_VISIT, xi, yi, modelId});
		}
		public void AddCommandStandupSeat() {
			AddCommand(new int[] {SCR_STANDUP_SEAT});
		}
		/// <summary>
		/// In insert mode, the index advances after each insert so that successive commands keep
		/// their call order. With the index at 0, A goes to slot 0 and then B to slot 1, ahead of
		/// the older entries.
		/// </summary>
		public void AddCommand(int[] script) {
			if (insertScriptIndex_ == -1) {
				script_.AddElement(script);
			} else {
				script_.InsertElementAt(script, insertScriptIndex_);
				insertScriptIndex_++;
			}
		}

		/// <summary>
		/// Sets a per-frame velocity toward (x, y) and returns true once there. A rapid in [0, 0.1)
		/// means use GetMoveSpeed; a negative rapid teleports the character and restarts the
		/// position history.
		/// </summary>
		public bool Move(float x, float y, float rapid) {
			if (0.0F <= rapid && rapid < 0.1F) {
				rapid = GetMoveSpeed();
			}
			float dx = x - x_;
			float dy = y - y_;
			if (rapid < 0.0F) {
				x_ = x;
				y_ = y;
				positionListNum_ = 0;
				RecordPosition();
				odx_ = ody_ = ovx_ = ovy_ = 0.0F;
				return true;
			}
			float leng = dx * dx + dy * dy;
			// A squared distance under 0.25 (under 0.5 units) counts as arrived, and the velocity
			// is cleared.
			if (leng < 0.25F) {
				odx_ = ody_ = ovx_ = ovy_ = 0.0F;
				return true;
			}
			float d = FastMath.Sqrt(leng);
			// Caps the step at the remaining distance so the character does not overshoot.
			// Example: dx 3, dy 4 and rapid 10 give d 5, so vx 3 and vy 4; with rapid 2 they would
			// be 1.2 and 1.6.
			if (d < rapid && FastMath.FloatToInnerInt(leng) >= 0) {
				rapid = d;
			}
			vx_ = dx * rapid / d;
			vy_ = dy * rapid / d;
			ovx_ = vx_;
			ovy_ = vy_;
			odx_ = dx;
			ody_ = dy;

			return false;
		}
		
		// 左上：3
		// 右上：0
		// 左下：2
		// 右下：1
		public int GetDirect(int x1, int y1, int x2, int y2) {
			// Projects the offset onto the two map axes, dx2 = dx + 2dy and dy2 = dy - dx/2
			// (integer division), and picks the dominant axis. Example: dx 4, dy 0 gives dx2 4 and
			// dy2 -2, so it returns 1; a tie, including a zero offset, returns 0.
			int dx = x2 - x1;
			int dy = y2 - y1;
			int dx2 = dx + dy * 30 / 15;
			int dy2 = dy - dx * 0x40 / 128;
			float w = (dx2 >= 0 ? dx2 : -dx2);
			float h = (dy2 >= 0 ? dy2 : -dy2);
			if (w > h) {
				if (dx2 < 0) {
					return 3;
				}
				return 1;
			} else if (w < h) {
				if (dy2 < 0) {
					return 0;
				}
				return 2;
			// 重なっている場合
			} else {
				return 0;
			}
		}
		
		/// <summary>
		/// Emits up to two moves: to the cross point unless it is the start, then to the end unless
		/// the cross point already is the end.
		/// </summary>
		public void AddMoveCommand(int x1, int y1, int x2, int y2, int rapid, bool side) {
			int[] crossPoint = apdat_.GetCrossPoint(x1, y1, x2, y2, side);
			if (crossPoint[0] != x1 || crossPoint[1] != y1) {
				AddCommandMove(crossPoint[0], crossPoint[1], rapid);
			}
			if (crossPoint[0] != x2 || crossPoint[1] != y2) {
				AddCommandMove(x2, y2, rapid);
			}
		}
		
		/// <summary>
		/// Peeks at the head command without removing it; null when the queue is empty.
		/// </summary>
		public int[] GetFirstScript() {
			return (script_.elementCount == 0 ? null : (int[]) script_.elementData[0]);
		}
		
		/// <summary>
		/// Index of the first command whose opcode is id, or -1.
		/// </summary>
		public int SearchScript(int id) {
			for (int i = 0; i < script_.elementCount; i++) {
				int[] script = (int[]) script_.elementData[i];
				if (script[0] == id) {
					return i;
				}
			}
			return -1;
		}
		
		public int[] MoveStart(int x, int y, int rapid, bool justStop, int offset) {
			return MoveStart(x, y, rapid, justStop, offset, null);
		}
		
		public int[] MoveStart(int x, int y, int rapid, bool justStop, int offset, RouteNode[][] nodeMap) {
			return MoveStart(x, y, rapid, justStop, offset, nodeMap, null);
		}
		
		public int[] MoveStart(int x, int y, int rapid, bool justStop, int offset, RouteNode[][] nodeMap, int[] queue) {
			// Rewinds the shared point pool; every point from an earlier MoveStart may now be
			// overwritten.
			ResetMovePoint();
			Map map = apdat_.map_;
			FastVector lines = moveStart_lines;
			FastVector way = moveStart_way;
			way.RemoveAllElementsKeep();
			int[] xy = map.GetCellLocation((int) x_, (int) y_);
			int sxi = AppData.Clamp(xy[0], 0, map.GetWidthNum() - 1);
			int syi = AppData.Clamp(xy[1], 0, map.GetHeightNum() - 1);
			xy = map.GetCellLocation(x, y);
			int gxi = AppData.Clamp(xy[0], 0, map.GetWidthNum() - 1);
			int gyi = AppData.Clamp(xy[1], 0, map.GetHeightNum() - 1);
			if (nodeMap == null) {
				nodeMap = map.GetRouteMap(sxi, syi, gxi, gyi, dir_, true);
			}
			RouteNode node = nodeMap[gyi][gxi];
			// If the goal cell's node lacks bit 1, the nearest flagged neighbour becomes the
			// path's end, and the goal cell is appended after it.
			bool b1 = (node.flag_ & 1) == 0;
			if (b1) {
				node = apdat_.GetNearNeighborNode(nodeMap, gxi, gyi, -1);
			}
			// Shifts the target along the step from the chosen node to the goal, scaled by offset.
			// Example: dx 1, dy 0 and offset 3 add 6 to x and 3 to y. When the node is the goal
			// cell itself, nothing shifts.
			if (node != null) {
				int dx = gxi - node.x_;
				int dy = gyi - node.y_;
				x += (dx - dy) * 2 * offset;
				y += (dx + dy) * 1 * offset;
			}
			
			if (node == null) {
				MapChip lowestMapChip = apdat_.GetLowestMapChip(nodeMap, gxi, gyi);
				if (lowestMapChip != null) {
					node = nodeMap[lowestMapChip.yi_][lowestMapChip.xi_];
					if ((node.flag_ & 1) == 0) {
						node = apdat_.GetNearNeighborNode(nodeMap, lowestMapChip.xi_, lowestMapChip.yi_, -1);
					}
				}
			}
			// Follows from-links back to a node with fromX_ -1, inserting at the front so that way
			// runs from start to goal.
			while (node != null) {
				way.InsertElementAt(node, 0);
				if (node.fromX_ == -1) {
					break;
				}
				node = nodeMap[node.fromY_][node.fromX_];
			}
			if (b1) {
				way.AddElement(nodeMap[gyi][gxi]);
			}
			
			lines.RemoveAllElementsKeep();
			for (int i = 0; i < way.elementCount; i++) {
				node = (RouteNode) way.elementData[i];
				xy = apdat_.GetCellCenter(node.x_, node.y_);
				int[] pos = GetMovePoint();
				pos[0] = xy[0];
				pos[1] = xy[1];
				// The first point is replaced by the current position and the last by the target;
				// with a single node the target wins.
				if (i == 0) {
					pos[0] = (int) x_;
					pos[1] = (int) y_;
				}
				if (i == way.elementCount - 1) {
					pos[0] = x;
					pos[1] = y;
				}
				lines.AddElement(pos);
			}
			bool b2 = true;
			if (lines.elementCount > 0) {
				xy = (int[]) lines.elementData[lines.elementCount - 1];
				if (xy[0] == x && xy[1] == y) {
					b2 = false;
				}
			}
			// Appends the target when the list is empty or does not already end on it.
			if (b2) {
				lines.AddElement(GetMovePoint(x, y));
			}
			if (lines.elementCount > 0 && queue != null) {
				// 行列ラインを追加（queueは、前locationからの相対位置で指定）
				int sx = (int) x_;
				int sy = (int) y_;
				int tx = sx;
				int ty = sy;
				if (lines.elementCount == 1) {
					xy = (int[]) lines.elementData[0];
					tx = xy[0];
					ty = xy[1];
				} else {
					xy = (int[]) lines.elementData[lines.elementCount - 2];
					sx = xy[0];
					sy = xy[1];
					xy = (int[]) lines.elementData[lines.elementCount - 1];
					tx = xy[0];
					ty = xy[1];
				}
				// The queue point is appended only when the dot product against the last segment
				// is non-negative. The array itself is appended, so Smooth may rewrite its
				// coordinates.
				int ip = BririlinMath.DotProduct(tx, ty, sx, sy, queue[0], queue[1]);
				if (ip >= 0) {
					lines.AddElement(queue);
				}
			}
			Smooth(lines);
			int x2 = (int) x_;
			int y2 = (int) y_;
			for (int i = 0; i < lines.elementCount; i++) {
				int[] tmp2 = (int[]) lines.elementData[i];
				int dx = tmp2[0] - x2;
				int dy = tmp2[1] - y2;
				// Compares |dx/2| with |dy| to pick plain moves for near-diagonal legs. Example:
				// dx 20, dy 10 gives 0, a move; dx 20, dy 0 gives 10, a step move.
				int tmp = JMath.Abs(JMath.Abs(dx / 2) - JMath.Abs(dy));
				if (tmp <= 4) {
					AddCommandMove(tmp2[0], tmp2[1], rapid);
				} else {
					AddCommandMoveStep(tmp2[0], tmp2[1], rapid);
				}
				// moveStart_tmp ends holding the last emitted point; if no lines exist it keeps
				// whatever it held before.
				x2 = moveStart_tmp[0] = tmp2[0];
				y2 = moveStart_tmp[1] = tmp2[1];
			}
			return moveStart_tmp;
		}
		
		/// <summary>
		/// Grows the static pool five arrays at a time and hands out slots in order until
		/// ResetMovePoint rewinds the counter.
		/// </summary>
		internal static int[] GetMovePoint() {
			if (moveStart_count >= moveStart_buf.Length) {
				int[][] arr = new int[moveStart_buf.Length + 5][];
				JSystem.Arraycopy(moveStart_buf, 0, arr, 0, moveStart_buf.Length);
				for (int i = moveStart_buf.Length; i < arr.Length; i++) {
					arr[i] = new int[2];
				}
				moveStart_buf = arr;
			}
			return moveStart_buf[moveStart_count++];
		}
		
		internal static int[] GetMovePoint(int x, int y) {
			int[] point = GetMovePoint();
			point[0] = x;
			point[1] = y;
			return point;
		}
		
		internal static void ResetMovePoint() {
			moveStart_count = 0;
		}
		
		/// <summary>
		/// -1 means no character is attached.
		/// </summary>
		public data.Character GetCharacter() {
			if (characterIndex_ == -1) {
				return null;
			}
			return apdat_.characters_[characterIndex_];
		}
		
		public void ReturnExit() {
			ReturnExit(true);
		}
		
		/// <summary>
		/// Seat and visit are released only when they still point at this human, so another
		/// occupant is not evicted.
		/// </summary>
		public void ReturnExit(bool clearScript) {
			ClearQueue();
			if (clearScript) {
				ClearScript();
			}
			if (seat_ != null && seat_.human_ == this) {
				seat_.human_ = null;
			}
			if (visit_ != null && visit_.human_ == this) {
				visit_.human_ = null;
			}
			visit_ = null;
			seat_ = null;
			flag_ = BitUtil.Off(flag_, 32);
			ChangeState(0);
			int[] xy = apdat_.map_.GetCellLocation(x_, y_);
			int xi = xy[0];
			int yi = xy[1];
			MapChip lotMapChip = null;
			// When standing on a lot that has model-18 buildings, the first building reachable by
			// DFS supplies a start cell one step along x (frame 0) or y (other frames).
			if (apdat_.map_.CheckLot(xy[0], xy[1]) && apdat_.map_.modelTable_[18].elementCount > 0) {
				RouteNode[][] nodeMap = apdat_.map_.GetRouteMapDFS(xy[0], xy[1]);
				MapChip[] mapchips = apdat_.AdjustLinkedBuildings(apdat_.BuildingFastVectorToArray(apdat_.map_.modelTable_[18]), nodeMap, false);
				if (mapchips.Length > 0) {
					lotMapChip = mapchips[0];
					xi = lotMapChip.xi_;
					yi = lotMapChip.yi_;
					if (lotMapChip.GetFrame() == 0) {
						xi++;
					} else {
						yi++;
					}
				}
			}
			// Weights each exit by how far its Manhattan distance falls below minsAvg, times 10
			// with a minimum of 1. With minsAvg 10, distances 4, 20 and 36 give weights 60, 1 and
			// 1; AppData.RandomChoice then picks an index into EXIT_POINT.
			int[] mins = new int[Map.EXIT_POINT.Length];
			for (int i = 0; i < mins.Length; i++) {
				mins[i] = JMath.Abs(Map.EXIT_POINT[i][0] - xi) + JMath.Abs(Map.EXIT_POINT[i][1] - yi);
			}
			int minsAvg = AppData.Avg(mins) / 2;
			for (int i = 0; i < mins.Length; i++) {
				mins[i] = AppData.ClampMin((minsAvg - mins[i]) * 10, 1);
			}
			int index = AppData.RandomChoice(mins);
			MapChip mapChip = apdat_.map_.mapchips_[Map.EXIT_POINT[index][1]][Map.EXIT_POINT[index][0]];
			// Steps back one cell when the chosen exit lies on the lower side, before routing out.
			if (lotMapChip != null) {
				if (lotMapChip.GetFrame() == 1 && mapChip.xi_ < xi) {
					xi--;
				}
				if (lotMapChip.GetFrame() == 0 && mapChip.yi_ < yi) {
					yi--;
				}
				AddCommandMoveRoute(apdat_.GetCellCenter(xi, yi));
			}
			AddCommandMoveRoute(mapChip.GetCenter());
			AddCommandRemove();
			// After the remove command is queued, bit 2 is set, the human leaves waitHumans_ and
			// the sushi is dropped.
			flag_ |= 2;
			apdat_.waitHumans_.RemoveElement(this);
			sushi_ = null;
		}
		
		/// <summary>
		/// Reshapes the waypoints in place. A pass moves middle points onto cross points, drops
		/// duplicates, collinear midpoints, very close points and backtracking points. Only a first
		/// pass that changes nothing ends it early, because b is never cleared; otherwise three
		/// passes run.
		/// </summary>
		public void Smooth(FastVector lines) {
			AdjustEvadeMoveline2(lines, (int) x_, (int) y_);
			bool b = false;
			for (int t = 0; t < 3; t++) {
				// Handles every other triple, choosing the cross point on the same side of the
				// neighbour line as the middle point; otherwise it picks the one sharing the
				// middle point's cell.
				for (int i = 0; i + 2 < lines.elementCount; i += 2) {
					int[] tar2 = (int[]) lines.elementData[i];
					int[] tar = (int[]) lines.elementData[i + 1];
					int[] tar1 = (int[]) lines.elementData[i + 2];
					int[][] crossPoint = apdat_.GetCrossPoint(tar2[0], tar2[1], tar1[0], tar1[1]);
					int side = BririlinMath.GetLineSide(tar[0], tar[1], tar2[0], tar2[1], tar1[0], tar1[1]);
					if (side == BririlinMath.GetLineSide(crossPoint[0][0], crossPoint[0][1], tar2[0], tar2[1], tar1[0], tar1[1])) {
						if (tar[0] != crossPoint[0][0] || tar[1] != crossPoint[0][1]) {
							b = true;
						}
						tar[0] = crossPoint[0][0];
						tar[1] = crossPoint[0][1];
					} else if (side == BririlinMath.GetLineSide(crossPoint[1][0], crossPoint[1][1], tar2[0], tar2[1], tar1[0], tar1[1])) {
						if (tar[0] != crossPoint[1][0] || tar[1] != crossPoint[1][1]) {
							b = true;
						}
						tar[0] = crossPoint[1][0];
						tar[1] = crossPoint[1][1];
					} else {
						int[] xy = apdat_.map_.GetCellLocation(tar[0], tar[1]);
						int xi = xy[0];
						int yi = xy[1];
						xy = apdat_.map_.GetCellLocation(crossPoint[0][0], crossPoint[0][1]);
						if (xi == xy[0] && yi == xy[1]) {
							if (tar[0] != crossPoint[0][0] || tar[1] != crossPoint[0][1]) {
								b = true;
							}
							tar[0] = crossPoint[0][0];
							tar[1] = crossPoint[0][1];
						} else {
							if (tar[0] != crossPoint[1][0] || tar[1] != crossPoint[1][1]) {
								b = true;
							}
							tar[0] = crossPoint[1][0];
							tar[1] = crossPoint[1][1];
						}
					}
				}
				for (int i = 0; i < lines.elementCount - 1; i++) {
					int[] tar2 = (int[]) lines.elementData[i];
					int[] tar = (int[]) lines.elementData[i + 1];
					if (tar2[0] == tar[0] && tar2[1] == tar[1]) {
						lines.RemoveElementAt(i);
						i--;
						b = true;
					}
				}
				int[] prevPoint = null;
				int[] midPoint = null;
				for (int i = 0; i < lines.elementCount; i++) {
					int[] tar1 = (int[]) lines.elementData[i];
					if (prevPoint == null) {
						prevPoint = tar1;
					} else if (midPoint == null) {
						midPoint = tar1;
					} else {
						// Drops a midpoint whose two steps are equal, e.g. (0,0), (2,1), (4,2)
						// loses (2,1).
						if (midPoint[0] - prevPoint[0] == tar1[0] - midPoint[0] && midPoint[1] - prevPoint[1] == tar1[1] - midPoint[1]) {
							lines.RemoveElementAt(i - 1);
							i--;
							b = true;
						} else {
							prevPoint = midPoint;
						}
						midPoint = tar1;
					}
				}
				for (int i = 0; i < lines.elementCount - 1; i++) {
					int[] tar3 = (int[])lines.elementData[i];
					int[] tar4 = (int[]) lines.elementData[i + 1];
					int tmp = (tar4[0] - tar3[0]);
					int tmp2 = (tar4[1] - tar3[1]);
					int tmp3 = tmp * tmp + tmp2 * tmp2;
					// Drops a point within squared distance 2 of its predecessor, e.g. (10,10)
					// then (11,11).
					if (tmp3 <= 2) {
						lines.RemoveElementAt(i + 1);
						i--;
						b = true;
					}
				}
				int x = (int) x_;
				int y = (int) y_;
				for (int i = 0; i < lines.elementCount; i++) {
					int[] tar3 = (int[]) lines.elementData[i];
					int[] xy = apdat_.map_.GetCellLocation(x, y);
					// Only on cells without an evade map, this drops a point that lies behind the
					// walker (negative dot product) and in the walker's own cell.
					if (i + 1 < lines.elementCount && apdat_.map_.mapchips_[xy[1]][xy[0]].GetEvadeMap() == null) {
						int[] tar4 = (int[]) lines.elementData[i + 1];
						int tmp = BririlinMath.DotProduct(x, y, tar3[0], tar3[1], tar4[0], tar4[1]);
						if (tmp < 0) {
							int xi = xy[0];
							int yi = xy[1];
							xy = apdat_.map_.GetCellLocation(tar3[0], tar3[1]);
							if (xi == xy[0] && yi == xy[1]) {
								lines.RemoveElementAt(i);
								i--;
								b = true;
								continue;
							}
						}
					}
					x = tar3[0];
					y = tar3[1];
				}
				if (!b) {
					break;
				}
			}
			if (lines.elementCount > 0) {
				int[] tmp = (int[]) lines.elementData[0];
				// Removes a leading point equal to the current position, since it would be a zero
				// move.
				if (tmp[0] == (int) x_ && tmp[1] == (int) y_) {
					lines.RemoveElementAt(0);
				}
			}
		}
		
		/// <summary>
		/// Reverses the list into lines2 and appends the current position, so the per-index
		/// overload walks from the target back to the character. Its return value sets the next
		/// index. The rebuild then restores forward order and omits the appended current position.
		/// </summary>
		public void AdjustEvadeMoveline2(FastVector lines, int x, int y) {
			FastVector lines2 = adjustEvadeMoveline2_vec;
			lines2.RemoveAllElementsKeep();
			for (int i = lines.elementCount - 1; i >= 0; i--) {
				lines2.AddElement(lines.elementData[i]);
			}
			lines2.AddElement(GetMovePoint(x, y));
			int j = 0;
			while (j + 1 < lines2.elementCount) {
				int[] tmp = (int[]) lines2.elementData[j];
				j = AdjustEvadeMoveline2(lines2, j + 1, tmp[0], tmp[1]);
			}
			lines.RemoveAllElementsKeep();
			for (int i = lines2.elementCount - 2; i >= 0; i--) {
				lines.AddElement(lines2.elementData[i]);
			}
		}
	}
}
