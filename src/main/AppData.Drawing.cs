/*
 * Draws the game's menu labels, speech balloons and scene objects, and supplies helpers for
 * in-game time, sorting, polygon hit tests and layout splitting. DrawCommand and the DrawSelect
 * overloads report their drawn bounds in the shared arrays drawCommand_tmp and drawSelect_tmp, so
 * each result is overwritten by the next call. The time helpers build one time value from
 * save_.ints[3] and save_.ints[4] and turn it into hours, time zones and a lamp flag. Scene
 * drawing is done in two phases: InsertGameObject appends 10-int records to one of four lists in
 * gameObjects_, and DrawZSortObjects replays a list in insertion order, choosing a draw routine by
 * each record's type. ClearZSortObjects only resets the counts in gameObjectSize_, so the record
 * rows are reused on the next frame.
 */
namespace main
{
	using System;
	using Balloon = bririlin.unity.ui.Balloon;
	using Font = bririlin.unity.ui.Font;
	using Graphics = bririlin.unity.ui.Graphics;
	using ResourceManager = bririlin.unity.ui.ResourceManager;
	using Seb = bririlin.unity.ui.Seb;
	using MeshManager = bririlin.unity.graphics.MeshManager;
	using Graph = bririlin.unity.graph.Graph;
	using Language = bririlin.unity.util.Language;
	using FormBase = bririlin.unity.form.FormBase;
	using JInteger = java.lang.JInteger;
	using ChipModel = data.ChipModel;
	using Character = data.Character;
	using IngredientData = data.IngredientData;
	using Building = game.Building;
	using Human = game.Human;
	using MapChip = game.MapChip;
	using Recipe = game.Recipe;
	using Sushi = game.Sushi;

	public partial class AppData
	{
		/// <summary>
		/// Draws str in a box of width w at (x, y). Anchor bit 2 moves the text point to the middle
		/// of the box and bit 4 to its right edge. Bits 32 and 64 move it down by half or by a full
		/// font height.
		/// </summary>
		public int[] DrawCommand(Graphics g, string str, int x, int y, int w, int anchor, bool active, bool cursor, FormBase form, int frame)
		{
			Font fo = g.GetFont();
			int height = fo.GetHeight();
			int cmd_cx = x, cmd_cy = y;
			if ((anchor & 2) != 0)
			{
				cmd_cx += w / 2;
			} 
			else if ((anchor & 4) != 0)
			{
				cmd_cx += w;
			}
			if ((anchor & 32) != 0)
			{
				cmd_cy += height / 2;
			} 
			else if ((anchor & 64) != 0)
			{
				cmd_cy += height;
			}
			// The current colour is kept for the text. A highlighted entry switches to
			// COLOR_COMMAND_TEXT unless it is already grey (128,128,128), so a disabled entry
			// stays grey even under the highlight.
			int colBack = g.GetColor();
			if (active)
			{
				g.SetColor(COLOR_COMMAND_BG);
				// The fill reaches one pixel above and below the font height, which is the same
				// height + 2 that goes into the returned bounds.
				g.FillRect(x, y - 1, w, height + 2);
				if (colBack != Graphics.GetColorOfRGB(128, 128, 128))
				{
					colBack = COLOR_COMMAND_TEXT;
				}
			}
			g.SetColor(colBack);
			g.DrawString(str, cmd_cx, cmd_cy, anchor);
			if (cursor && IsTopForm(form))
			{
				// The cursor sprite sits 7 pixels past the box and is drawn only for the top form.
				// The frame counter wraps at the sprite's frame count: with 4 frames, frame 10
				// shows frame 2.
				resCom_.DrawSeb(g, x + w + 7, y + 6, 6, frame % resCom_.seb[6].GetMaxFrame());
			}
			drawCommand_tmp[0] = x - w / 2;
			drawCommand_tmp[1] = y - 1;
			drawCommand_tmp[2] = w;
			drawCommand_tmp[3] = height + 2;
			return drawCommand_tmp;
		}

		/// <summary>
		/// 選択を描画する。 座標はアンカーで指定でき、戻り値の 4 要素の int 配列に描画領域を格納する。
		/// </summary>
		public int[] DrawSelect(Graphics g, string str, int x, int y, int anchor, bool active, int margin, bool cursor, FormBase form, int frame)
		{
			// Uses COLOR_SELECT_TEXT as the highlighted text colour.
			return DrawSelect(g, str, x, y, anchor, active, margin, cursor, form, frame, COLOR_SELECT_TEXT);
		}

		public int[] DrawSelect(Graphics g, string str, int x, int y, int anchor, bool active, int margin, bool cursor, FormBase form, int frame, int selectTextColor)
		{
			Font fo = g.GetFont();
			// The width is measured from the string itself. The anchored float position in ret is
			// then both the text origin and the base of the highlight.
			float width = fo.StringWidthF(str);
			int height = fo.GetHeight();
			float[] ret = Graphics.GetAnchorPositionF(x, y, width, height, anchor);
			int colBack = g.GetColor();
			// Unlike the width-based overloads, the highlight here also needs form to be the top
			// form.
			if (active && IsTopForm(form))
			{
				g.SetColor(COLOR_SELECT_BG);
				// margin widens the highlight on both sides. A 40-pixel string with margin 3 gives
				// a 46-pixel fill starting 3 pixels left of the text.
				g.FillRect(ret[0] - margin, ret[1] - 1, width + margin * 2, height + 2);
				if (colBack != Graphics.GetColorOfRGB(128, 128, 128))
				{
					colBack = selectTextColor;
				}
			}
			g.SetColor(colBack);
			g.DrawString(str, ret[0], ret[1], 17);
			if (cursor && IsTopForm(form))
			{
				resCom_.DrawSeb(g, ret[0] + width + margin + 7, ret[1] + 6, 6, frame % resCom_.seb[6].GetMaxFrame());
			}
			// The float bounds are cut to int and stored in drawSelect_tmp, the same array the
			// other DrawSelect overload returns.
			drawSelect_tmp[0] = (int)(ret[0] - margin);
			drawSelect_tmp[1] = (int)(ret[1] - 1);
			drawSelect_tmp[2] = (int)(width + margin * 2);
			drawSelect_tmp[3] = height + 2;
			return drawSelect_tmp;
		}

		/// <summary>
		/// Same layout and anchor rules as DrawCommand, but it uses the select colours and stores x
		/// itself as the first bound.
		/// </summary>
		public int[] DrawSelect(Graphics g, string str, int x, int y, int w, int anchor, bool active, bool cursor, FormBase form, int frame)
		{
			Font fo = g.GetFont();
			int height = fo.GetHeight();
			int cmd_cx = x, cmd_cy = y;
			if ((anchor & 2) != 0)
			{
				cmd_cx += w / 2;
			} 
			else if ((anchor & 4) != 0)
			{
				cmd_cx += w;
			}
			if ((anchor & 32) != 0)
			{
				cmd_cy += height / 2;
			} 
			else if ((anchor & 64) != 0)
			{
				cmd_cy += height;
			}
			int colBack = g.GetColor();
			if (active)
			{
				g.SetColor(COLOR_SELECT_BG);
				g.FillRect(x, y - 1, w, height + 2);
				if (colBack != Graphics.GetColorOfRGB(128, 128, 128))
				{
					colBack = COLOR_SELECT_TEXT;
				}
			}
			g.SetColor(colBack);
			g.DrawString(str, cmd_cx, cmd_cy, anchor);
			if (cursor && IsTopForm(form))
			{
				resCom_.DrawSeb(g, x + w + 7, y + 6, 6, frame % resCom_.seb[6].GetMaxFrame());
			}
			drawSelect_tmp[0] = x;
			drawSelect_tmp[1] = y - 1;
			drawSelect_tmp[2] = w;
			drawSelect_tmp[3] = height + 2;
			return drawSelect_tmp;
		}

		public int GetMainBGM()
		{
			// Returns 1 whatever the game state.
			int bgm = 1;
			return bgm;
		}

		public void AddReport(int type, int index, int add)
		{
			// Adds add to the same [type][index] cell of every report record. A type or index
			// outside a record's arrays throws.
			for (int i = 0; i < recordReports_.Length; i++)
			{
				recordReports_[i][type][index] += add;
			}
		}

		public static void Gc()
		{

		}

		/// <summary>
		/// Ascending in-place bubble sort. Each pass i carries the smallest remaining value from
		/// the end down to slot i. For {3,1,2}, pass 0 swaps 3 and 1 giving {1,3,2}, and pass 1
		/// swaps 3 and 2 giving {1,2,3}. Empty and one-element arrays are left unchanged.
		/// </summary>
		public static void Sort(int[] list)
		{
			for (int i = 0; i < list.Length - 1; i++)
			{
				for (int j = list.Length - 1; j > i; j--)
				{
					if (list[j - 1] > list[j])
					{
						int temp = list[j];
						list[j] = list[j - 1];
						list[j - 1] = temp;
					}
				}
			}
		}

		public int GetTime()
		{
			// The current time is built from save_.ints[3] as week and save_.ints[4] as time.
			return GetTime(save_.ints[3], save_.ints[4]);
		}

		public int GetHour()
		{
			return GetTime() / AppData.TIME_HOUR;
		}

		public int GetTime(int week, int time)
		{
			// Each week step adds 21600 and time adds a quarter of itself. Week 5 and time 400
			// give 1 * 21600 + 100 = 21700. Because C# % keeps the sign, a negative week gives a
			// negative offset.
			int ret = 0;
			ret += (week % 4) * 21600;
			ret += time / 4;
			return ret;
		}

		// 0 : 日中 (9～16時)
		// 1 : 朝・夕方
		// 2 : 深夜 (20～4時)
		public int GetTimezone()
		{
			return GetTimezone(GetTime());
		}

		/// <summary>
		/// Hours 9 to 16 give 0. Hours 20 and above or 4 and below give 2. Hours 5 to 8 and 17 to
		/// 19 give 1. No wrap is applied, so any h of 20 or more counts as 2.
		/// </summary>
		public int GetTimezone(int time)
		{
			int h = time / AppData.TIME_HOUR;
			if (9 <= h && h <= 16)
			{
				return 0;
			} 
			else if (20 <= h || h <= 4)
			{
				return 2;
			} 
			else
			{
				return 1;
			}
		}

		public bool CheckNight()
		{
			return GetTimezone(GetTime()) == 2;
		}

		public bool CheckNight(int time)
		{
			return GetTimezone(time) == 2;
		}

		public bool CheckLamp()
		{
			// Lamps use a wider window, 19 to 5, than the night zone's 20 to 4, so they are on an
			// hour before and after night.
			int h = GetTime() / AppData.TIME_HOUR;
			if (19 <= h || h <= 5)
			{
				return true;
			}
			return false;
		}

		// 点(ｘ,ｙ)が多角形(ｘi,ｙｉ)内にあるか判定する
		internal bool CheckPointInPolygon(int x, int y, int[][] aPoint)
		{
			// Crossing-number test. Each edge runs from one vertex to the next, and i % Length
			// closes the ring from the last vertex back to the first. An edge counts only when it
			// straddles the horizontal line through y and meets that line at or right of x. Signed
			// counts make the total a winding number, and any nonzero total means inside. aPoint
			// needs at least one point.
			int nCross = 0;
			int[] vertex = aPoint[0];
			// xmid and ymid record whether the point lies at or before the current vertex on each
			// axis. They are carried forward so each vertex is compared only once.
			bool xmid = x <= vertex[0];
			bool ymid = y <= vertex[1];
			for (int i = 1; i < aPoint.Length + 1; ++i)
			{
				int[] dest = aPoint[i % aPoint.Length];
				bool xdmid = x <= dest[0];
				bool ydmid = y <= dest[1];
				if (ymid != ydmid)
				{
					// When both ends of an edge lie on the same side in x, no intersection is
					// needed. The edge counts only if both ends are at or right of the point.
					if (xmid == xdmid)
					{
						if (xmid)
						{
							// The sign depends on which end lies on the y <= side, so edges
							// crossing in opposite directions cancel out.
							nCross += (ymid ? - 1 : 1);
						}
					} 
					else
					{
						// The divisor dest[1] - vertex[1] cannot be zero here, because ymid !=
						// ydmid means the two ends have different y. For edge (0,0)-(10,10) and
						// point (3,5), the crossing x is 0 + 10 * 5 / 10 = 5, and 3 <= 5 counts.
						if (x <= (vertex[0] + (dest[0] - vertex[0]) * (y - vertex[1]) / (dest[1] - vertex[1])))
						{
							nCross += (ymid ? - 1 : 1);
						}
					}
				}
				vertex = dest;
				xmid = xdmid;
				ymid = ydmid;
			}
			return !(0 == nCross);
		}

		/// <param name="width"> 吹き出しの内側の幅
		///  </param>
		public void DrawFukidashiWindow(Graphics g, int x, int y, int width)
		{
			int horizontalLength = width;
			// The inner width is made even and then widened by 4. Width 31 becomes 36, and width
			// 30 becomes 34. Frames 0 and 1 are drawn as the ends at plus and minus half of that.
			horizontalLength += horizontalLength % 2 + 4;
			resCom_.DrawSeb(g, x - horizontalLength / 2, y, 8, 0);
			resCom_.DrawSeb(g, x + horizontalLength / 2, y, 8, 1);
			// Sprite 2 fills the middle. sep[4] is the step between tiles, sep[1] picks the image,
			// and sep[6] and sep[7] offset each tile. The last tile is cut so the strip ends
			// exactly at horizontalLength.
			int[] sep = resCom_.seb[8].GetSprite(2, 0);
			for (int h = 0; h < horizontalLength; )
			{
				int width_ = sep[4];
				if (h + width_ > horizontalLength)
				{
					width_ = horizontalLength - h;
				}
				g.DrawImage(resCom_.img[sep[1]], x - horizontalLength / 2 + h + sep[6], y + sep[7], sep[2], sep[3], width_, sep[5]);
				h += width_;
			}
			resCom_.DrawSeb(g, x, y, 8, 3);
		}

		public int GetFukidashiY(int y, int fukidashiId, int time)
		{
			// An unknown id leaves y as it is. Otherwise FUKIDASHIPARAM[id][0] picks the motion.
			// Type 1 bobs 1 pixel every 4 ticks for the first 16 ticks only, so time 5 gives y -
			// 1. Types 2 and 3 ease up or down by up to 3. Type 4 bobs with no time limit.
			if (fukidashiId >= FUKIDASHITEXT.Length)
			{
				return y;
			}
			int type = FUKIDASHIPARAM[fukidashiId][0];
			int col = y;
			if (type == 1)
			{
				if (time < 16)
				{
					col = y - time / 4 % 2;
				}
			} 
			else if (type == 2)
			{
				col = y - Graph.Easing(0, 3, 3, time);
			} 
			else if (type == 3)
			{
				col = y + Graph.Easing(0, 3, 3, time);
			} 
			else if (type == 4)
			{
				col = y - (time / 4 % 2);
			}
			return col;
		}

		public void DrawFukidashi(Graphics g, int x, int y, int fukidashiId, int time)
		{
			// Id 52 is not drawn when the language is English.
			if (fukidashiId >= FUKIDASHITEXT.Length || (fukidashiId == 52 && Language.English()))
			{
				return;
			}
			// The text comes from the fukidashi table through Language.LT and is trimmed, while
			// the range check uses FUKIDASHITEXT.Length.
			string str = Language.LT(fukidashi[fukidashiId], string.Empty).Trim();
			Balloon b = new Balloon(str, unchecked((int)0xFF0C45FB));
			// Ids 0 and 1 reserve balloon space for frame 0 or frame 1 of seb 34.
			if (fukidashiId == 0)
			{
				b.SetSpace(null, 0, resCom_.seb[34], 0, 0, 0, null);
			}
			if (fukidashiId == 1)
			{
				b.SetSpace(null, 0, resCom_.seb[34], 1, 0, 0, null);
			}
			b.Draw(g, x, y);
		}

		public void DrawFukidashi_(Graphics g, int x, int y, int fukidashiId, int time, int val)
		{
			// In this variant, id 52 is drawn only when the language is Japanese.
			if (fukidashiId >= FUKIDASHITEXT.Length || (fukidashiId == 52 && !Language.Japanese()))
			{
				return;
			}
			string str = Language.LT(fukidashi[fukidashiId], string.Empty).Trim();
			Balloon b = new Balloon(str, unchecked((int)0xFF0C45FB));
			if (fukidashiId == 0)
			{
				b.SetSpace(null, 0, resCom_.seb[34], 0, 0, 0, null);
			}
			if (fukidashiId == 1)
			{
				b.SetSpace(null, 0, resCom_.seb[34], 1, 0, 0, null);
			}
			// Counts decimal digits. 0 gives 1, 345 gives 3 and -12 gives 2. Math.Abs throws
			// OverflowException for int.MinValue. The reserved space is 7 + 8 per digit, so 3
			// digits take 31 pixels.
			int digit = val == 0 ? 1 : (int)Math.Log10(Math.Abs(val)) + 1;
			b.SetSpace(7 + 8 * digit, 0, 0, 0, new Balloon.BalloonRender((gra, fy, left, right) =>
			{
				int tx = (int)(left.left) - 5;
				int ty = -17;
				int numval = val;
				apdat_.DrawNumImage(gra, 26, ";", numval, string.Empty, tx, ty);
			}));
			b.Draw(g, x, y);
		}

		public void OldDrawFukidashi(Graphics g, int x, int y, int fukidashiId, int time)
		{
			if (fukidashiId >= FUKIDASHITEXT.Length)
			{
				return;
			}
			// Older balloon drawing. A null text shows seb 9 frame fukidashiId. Otherwise it draws
			// a window sized to the text, a grey copy of the text one pixel lower, and then the
			// text in a colour chosen by FUKIDASHIPARAM[id][1].
			int type = FUKIDASHIPARAM[fukidashiId][0];
			int col = GetFukidashiY(y, fukidashiId, time);
			string str = FUKIDASHITEXT[fukidashiId];
			if (str == null)
			{
				resCom_.DrawSeb(g, x, col, 9, fukidashiId);
			} 
			else
			{
				Font font = g.GetFont();
				float len = font.StringWidthF(str);
				DrawFukidashiWindow(g, x, col, (int)len);
				g.SetColor(Graphics.GetColorOfRGB(172, 172, 172));
				g.DrawString(FUKIDASHITEXT[fukidashiId], x, col - 15 + 1, 2);
				g.SetColor(FUKIDASHIPARAM[fukidashiId][1] == 1 ? Graphics.GetColorOfRGB(0xe1, 0x37, 0x4b) : Graphics.GetColorOfRGB(0x0c, 0x45, 0xfb));
				g.DrawString(FUKIDASHITEXT[fukidashiId], x, col - 15, 2);
				if (fukidashiId == 0)
				{
					resCom_.DrawSeb(g, x + len / 2 - 10, col - 15 - 1, 34, 0);
				}
				if (fukidashiId == 1)
				{
					resCom_.DrawSeb(g, x + len / 2 - 18, col - 15 - 1, 34, 1);
				}
			}
		}

		public bool CheckFukidashiPriority(int src, int dest)
		{
			// Priorities are -1 for id -1 and 0 for every other id. So src wins unless src is -1
			// and dest is not. Two -1 ids also give true.
			return GetFukidashiPriority(src) >= GetFukidashiPriority(dest);
		}

		public int GetFukidashiPriority(int fukidashi)
		{
			if (fukidashi == -1)
			{
				return -1;
			} 
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// 領域を均等に分割した index 番目の範囲を求める
		/// </summary>
		/// <param name="left">		整列する領域の左端
		/// </param>
		/// <param name="right">	整列する領域の右端
		/// </param>
		/// <param name="padding">	内部余白
		/// </param>
		/// <param name="index">		何番目か
		/// </param>
		/// <param name="max">		分割数
		///  </param>
		/// <returns>					左端-右端
		///  </returns>
		public int[] GetEvenlyDivisionArea(int left, int right, int padding, int index, int max)
		{
			// With a single slot the whole span is returned, and padding and index are ignored.
			if (max == 1)
			{
				getEvenlyDivisionArea_tmp_[0] = left;
				getEvenlyDivisionArea_tmp_[1] = right;
				return getEvenlyDivisionArea_tmp_;
			}
			// For left 0, right 100, padding 4 and max 3, width is (100 - 8) / 3 = 30, so index 2
			// gives [68, 98]. The 2 pixels left over by the division stay unused at the right. A
			// max of 0 divides by zero. The result is the shared getEvenlyDivisionArea_tmp_.
			int width = (right - left - padding * (max - 1)) / max;
			getEvenlyDivisionArea_tmp_[0] = left + index * (width + padding);
			getEvenlyDivisionArea_tmp_[1] = left + index * (width + padding) + width;
			return getEvenlyDivisionArea_tmp_;
		}

		public Human SearchHumanId(int id)
		{
			// Linear scan over the first elementCount humans. It returns the first one whose id_
			// matches, or null if none does.
			for (int j = 0; j < allHumans_.elementCount; j++)
			{
				Human h = (Human)allHumans_.elementData[j];
				if (h.id_ == id)
				{
					return h;
				}
			}
			return null;
		}

		/// <summary>
		/// Same bubble sort as Sort, but it swaps when the earlier value is smaller, which gives
		/// descending order.
		/// </summary>
		public void BubbleSort(int[] list)
		{
			for (int i = 0; i < list.Length - 1; i++)
			{
				for (int j = list.Length - 1; j > i; j--)
				{
					if (list[j - 1] < list[j])
					{
						int temp = list[j];
						list[j] = list[j - 1];
						list[j - 1] = temp;
					}
				}
			}
		}

		public void ClearZSortObjects()
		{
			// Only the counts of the four lists are reset. The record rows stay allocated and are
			// overwritten by InsertGameObject.
			for (int i = 0; i < 4; i++)
			{
				gameObjectSize_[i] = 0;
			}
		}

		public void ClearZSortObjects(int listId)
		{
			gameObjectSize_[listId] = 0;
		}

		/// <summary>
		/// Appends a record at the list's current count: type, id, depth, seb, frame, x, y, flag,
		/// layer, alpha. No sorting happens here, so drawing follows insertion order. The depth in
		/// o[2] goes to the mesh manager when the record is drawn.
		/// </summary>
		public void InsertGameObject(int zlist, int type, int id, int depth, int seb, int frame, int x, int y, int flag, int layer, int alpha)
		{
			int[][] list = gameObjects_[zlist];
			int listSize = gameObjectSize_[zlist];
			// When the list is full it grows by 100 rows. Old rows are copied by reference and
			// only the new slots get fresh 10-int arrays.
			if (list.Length <= listSize)
			{
				int[][] temp = (new int[list.Length + 100][]);
				for (int i = 0; i < list.Length; ++i)
				{
					temp[i] = list[i];
				}
				for (int i = list.Length; i < temp.Length; ++i)
				{
					temp[i] = new int[10];
				}
				gameObjects_[zlist] = list = temp;
			}
			int[] o = list[listSize];
			o[0] = type;
			o[1] = id;
			o[2] = depth;
			o[3] = seb;
			o[4] = frame;
			o[5] = x;
			o[6] = y;
			o[7] = flag;
			o[8] = layer;
			o[9] = alpha;
			gameObjectSize_[zlist]++;
		}

		public void DrawZSortObjects(Graphics g, int zlist)
		{
			DrawZSortObjects(g, zlist, -1);
		}

		/// <summary>
		/// typeBits holds one bit per record type. The overload without it passes -1, which lets
		/// every type through.
		/// </summary>
		public void DrawZSortObjects(Graphics g, int zlist, int typeBits)
		{
			Human human = null;
			Character ch = null;
			// dsttrans is true for any render mode other than operator 0 at full source ratio. In
			// that mode, records with alpha below 255 are skipped.
			bool dsttrans = !(g.GetRenderModeOperator() == 0 && g.GetRenderModeSrcRatio() == 255);
			// depress comes from save_.ints[10] == 1. It changes how map-chip layers and
			// customers' plate stacks are drawn.
			bool depress = save_.ints[10] == 1;
			int s = gameObjectSize_[zlist];
			int[][] list = gameObjects_[zlist];
			MeshManager mm = g.GetMeshManager();
			for (int j = 0; j < s; j++)
			{
				int[] o = list[j];
				int typeId = o[0];
				if ((typeBits & (1 << typeId)) == 0)
				{
					continue;
				}
				if (o[9] != 255 && dsttrans)
				{
					continue;
				}
				// Translucent records set their alpha here, and the mode is set back to opaque
				// after the switch.
				if (o[9] != 255)
				{
					g.SetRenderMode(0, o[9], 0);
				}
				mm.SetDepth(o[2]);
				switch (typeId)
				{
					case 0:
						// o[4] holds the balloon id and o[8] holds the balloon time.
						DrawFukidashi(g, o[5], o[6], o[4], o[8]);
						break;
					case 12:
					// 関係値
						DrawFukidashi_(g, o[5], o[6], o[4], o[8], o[1]);
						// The value in o[1] is drawn again over the balloon, 7 pixels further left
						// unless form.MyFormBase.Jp() is true.
						apdat_.DrawNumImage(g, 26, string.Empty, o[1], string.Empty, o[5] - 6 - (form.MyFormBase.Jp() ? 0 : 7), o[6] - 16, 0, 2);
						break;
					case 1:
					// 人間
						human = (Human)allHumans_.elementData[o[1]];
						// 特別な動き
						if (human.type_ == 0)
						{
							if (dsttrans && human.workType_ == 1)
							{
								// This continue skips the render-mode reset at the end of the
								// loop. With dsttrans true, only records with alpha 255 get this
								// far, so no mode was changed.
								continue;
							} 
							else
							{
								// The first script command is checked. Command 44 reverses the
								// frame count (20 - frame), so the same hop curve is played
								// backwards.
								int[] script = human.script_.elementCount == 0 ? null : (int[])human.script_.elementData[0];
								if (script != null)
								{
									if (script[0] == 44 || script[0] == 45)
									{
										int frame_ = script[1];
										int dir = o[3];
										if (script[0] == 44)
										{
											// FORWARD
											frame_ = 20 - frame_;
										}
										if (human.workType_ == 0)
										{
											dir = AppData.BODY_SETS[10][human.dir_];
											// For workType 0, the frame stored in the record
											// itself is overwritten with 2.
											o[4] = 2;
										} 
										else
										{
											dir = AppData.BODY_SETS[3][human.dir_];
										}
										// 影
										int sla_ = 0;
										// The shadow line is given the range 0 to 30 before frame
										// 15 and 30 back to 0 after it, centred under the human.
										if (frame_ < 15)
										{
											sla_ = Graph.Easing(0, 30, 5, frame_);
										} 
										else
										{
											sla_ = Graph.Easing(30, 0, 5, frame_ - 15);
										}
										if (sla_ > 0)
										{
											g.SetColor(Graphics.GetColorOfRGB(0x00, 0x00, 0x00));
											g.FillRect(o[5] - sla_ / 2, o[6], sla_, 1);
										}
										int sa = 8;
										int y = 0;
										if (frame_ < 6)
										{
											y = o[6] + Graph.Easing(0, - sa, 6, frame_, 80);
										} 
										else
										{
											y = o[6] + Graph.Easing(- sa, 35, 9, frame_ - 6, - 80);
										}
										// The image clip is a 240 by 60 band ending at fscr, which
										// limits how the body is drawn during the hop.
										int fscr = ClampMax(y - 1, o[6]);
										g.SetImageClip(0, fscr - 60, 240, 60);
										DrawHuman(g, o[5], y, dir, o[4], human);
										g.ClearImageClip();
										break;
									}
								}
							}
						}
						// Reached for every human that is not in a hop script.
						DrawHuman(g, o[5], o[6], o[3], o[4], human);
						break;
					case 2:
					// マップチップ
						ResourceManager res = resChip_[o[3] / ZSCALE];
						if (o[1] == - 1)
						{
							// direct
							Seb seb_ = res.seb[o[3] % ZSCALE];
							// o[8] of -1 draws the whole frame. Otherwise the high 16 bits hold
							// the first layer and the low 16 bits the end layer, which is not
							// drawn. So (1 << 16) | 4 draws layers 1, 2 and 3.
							if (o[8] == - 1)
							{
								seb_.DrawFrame(g, o[5], o[6], res.img, o[4]);
							} 
							else
							{
								int fl = o[8] >> 16;
								for (int layer = o[8] & 0xFFFF; fl < layer; ++fl)
								{
									seb_.DrawFrame(g, o[5], o[6], res.img, o[4], fl);
								}
							}
						} 
						else
						{
							// o[1] packs model * 10000 + cx * 100 + cy. For example, 30512 gives
							// model 3, cx 5 and cy 12.
							int modelId = o[1] / 10000;
							int cy = (o[1] % 10000) % 100;
							int cx = (o[1] % 10000) / 100;
							MapChip mapchip = map_.mapchips_[cx][cy];
							ChipModel model = chipModels_[modelId];
							Seb seb_ = res.seb[o[3] % ZSCALE];
							if (o[8] == - 1)
							{
								// Lists 1 and 2, depress mode and models with no solid layers draw
								// the whole frame. Any other model draws only the layers listed in
								// solidLayers_.
								if (zlist == 1 || zlist == 2 || depress)
								{
									seb_.DrawFrame(g, o[5], o[6], res.img, o[4]);
								} 
								else if (model.solidLayers_.Length == 0)
								{
									seb_.DrawFrame(g, o[5], o[6], res.img, o[4]);
								} 
								else
								{
									for (int layer = 0; layer < model.solidLayers_.Length; ++layer)
									{
										seb_.DrawFrame(g, o[5], o[6], res.img, o[4], model.solidLayers_[layer]);
									}
								}
							} 
							else
							{
								int fl = o[8] >> 16;
								int layer = o[8] & 0xFFFF;
								for (int l = fl; l < layer; ++l)
								{
									seb_.DrawFrame(g, o[5], o[6], res.img, o[4], l);
								}
								// 夜用の明かりを描画
								if (model.lightingNum_[o[4]] > 0 && save_.ints[35] > 0)
								{
									if (IsTimeEffectEnable())
									{
										for (int l = fl; l < layer; ++l)
										{
											int[] sprite_ = seb_.GetSprite(o[4], l);
											if (sprite_[1] == - 10)
											{
												DrawLantern(g, o[5] + sprite_[6] + sprite_[4] / 2, o[6] + sprite_[7] + sprite_[5] / 2, mapchip);
											}
										}
									}
								}
							}
						}
						break;
					case 4:
						// Cases 4, 3 and 5 draw seb o[3], frame o[4] and layer o[8] from resCom_,
						// resGame_ and resChip_[0] in turn.
						resCom_.seb[o[3]].DrawFrame(g, o[5], o[6], resCom_.img, o[4], o[8]);
						break;
					case 3:
						resGame_.seb[o[3]].DrawFrame(g, o[5], o[6], resGame_.img, o[4], o[8]);
						break;
					case 5:
						resChip_[0].seb[o[3]].DrawFrame(g, o[5], o[6], resChip_[0].img, o[4], o[8]);
						break;
					case 6:
						// Here the chip indices are read from o[1] as (o[1] / 100) % 100 and o[1]
						// % 100. Model id 0 uses the building's model if the chip has a building,
						// and the chip's own model if not.
						MapChip mc = map_.mapchips_[(o[1] / 100) % 100][o[1] % 100];
						int modelId_ = o[1] / 10000;
						ChipModel model_ = null;
						if (modelId_ == 0)
						{
							model_ = mc.building_ != null ? mc.building_.model_ : mc.model_;
						} 
						else
						{
							model_ = chipModels_[modelId_];
						}
						int[] sprite = resLane_.seb[o[3]].GetSprite(o[4], 1);
						int cid = -1;
						if (modelId_ == 34)
						{
							// The image cycles from data_[0] to data_[1], one step every data_[2]
							// ticks. For data {10, 13, 5} and counter 27, 27 / 5 = 5 and 5 % 4 =
							// 1, giving image 11. Model 34 counts with save_.ints[57] and the
							// other models with save_.ints[23]. A zero data_[2] throws.
							cid = model_.data_[0] + (save_.ints[57] / model_.data_[2] % (model_.data_[1] - model_.data_[0] + 1));
						} 
						else
						{
							cid = model_.data_[0] + (save_.ints[23] / model_.data_[2] % (model_.data_[1] - model_.data_[0] + 1));
						}
						if (cid != - 1)
						{
							g.DrawImage(resLane_.img[cid], o[5] + sprite[6], o[6] + sprite[7], sprite[2], sprite[3], sprite[4], sprite[5]);
						}
						break;
					case 7:
					// 皿の描画
						MapChip mapchip7 = map_.mapchips_[o[1] / 10000][(o[1] % 10000) / 100];
						Sushi sushi = ((Sushi)mapchip7.building_.lane_.sushi_.elementData[(o[1] % 10000) % 100]);
						Recipe recipe = sushi.recipe_;
						if ((sushi.flag_ & 4) != 0)
						{
							if (sushi.order_ != null)
							{
								resGame_.DrawSeb(g, o[5], o[6], 31);
								// A plate with an order sits on seb 31 and is raised 4 pixels. The
								// change is written into the record, so it stays until the slot is
								// overwritten.
								o[6] -= 4;
							}
							resGame_.DrawSeb(g, o[5], o[6], 9, recipe.plate_);
						}
						if (sushi.Check(2))
						{
							DrawMiniRecipe(g, o[5], o[6], recipe, true, 0, 0);
						}
						break;
					case 8:
					// コンベアの寿司
						MapChip mapchip8 = map_.mapchips_[o[1] / 100][o[1] % 100];
						Building building = mapchip8.GetBuilding();
						// Rotations 0 and 2 become DIRECT4 index 1, and rotations 1 and 3 become
						// index 2. Sushi k is shifted 8k pixels across and 4k pixels down along
						// that direction. Empty slots are skipped.
						int rot = building.GetRotateDirect();
						if (rot == 0)
						{
							rot = 1;
						} 
						else if (rot == 1)
						{
							rot = 2;
						} 
						else if (rot == 2)
						{
							rot = 1;
						} 
						else if (rot == 3)
						{
							rot = 2;
						}
						for (int k = 0; k < building.sushi_.Length; k++)
						{
							if (building.sushi_[k] == null)
							{
								continue;
							}
							Recipe recipe_ = building.sushi_[k].recipe_;
							int tx = o[5] + k * 8 * DIRECT4[rot][0];
							int ty = o[6] + k * 4 * DIRECT4[rot][1];
							if (building.sushi_[k].order_ != null)
							{
								resGame_.DrawSeb(g, tx, ty, 31);
								ty -= 4;
							}
							resGame_.DrawSeb(g, tx, ty, 9, recipe_.plate_);
							DrawMiniRecipe(g, tx, ty, recipe_, true, 0, 0);
						}
						break;
					case 9:
					// 人間の上の皿
						Human hu = (Human)allHumans_.elementData[o[1]];
						Recipe rec = null;
						if (hu.state_ == 3 && trialRecipe_ != null)
						{
							rec = trialRecipe_;
							resGame_.DrawSeb(g, o[5], o[6], 9, 0);
							// 皿
							int[][] buyings = (new int[2][]);
							for (int i = 0; i < buyings.Length; ++i)
							{
								buyings[i] = new int[trialRecipe_.contents_[i].Length];
								for (int k = 0; k < buyings[i].Length; ++k)
								{
									buyings[i][k] = -1;
								}
							}
							for (int i = 0; i <= trialIngredientProgress_; i++)
							{
								int[] event_ = (int[])trialIngredients_.elementData[i];
								if (event_.Length == 1)
								{
									IngredientData ing = ingredientData_[event_[0]];
									for (int k = 0; k < buyings[ing.type_].Length; k++)
									{
										if (buyings[ing.type_][k] == -1)
										{
											buyings[ing.type_][k] = ing.id_;
											break;
										}
									}
								}
							}
							DrawMiniCooks(g, o[5], o[6], trialRecipe_.cookType_, buyings, true);
						} 
						else if (hu.sushi_ != null)
						{
							rec = hu.sushi_.recipe_;
							if (hu.sushi_.Check(4))
							{
								if (hu.sushi_.order_ != null)
								{
									resGame_.DrawSeb(g, o[5], o[6], 31);
									o[6] -= 4;
								}
								resGame_.DrawSeb(g, o[5], o[6], 9, rec.plate_);
							}
							if (hu.sushi_.Check(2))
							{
								DrawMiniRecipe(g, o[5], o[6], rec, true, 0, 0);
							}
						}
						break;
					case 10:
						DrawGadget(g, o[5], o[6], o[3], o[4]);
						break;
					case 11:
						// 顧客の持っている皿
						human = (Human)allHumans_.elementData[o[1]];
						// In depress mode, each plate is drawn 2 pixels above the previous one.
						// Otherwise seb 55 draws stacks of up to 10: 23 plates give frames 9, 9
						// and 2 at offsets 0, 20 and 40.
						if (depress)
						{
							for (int k = 0; k < human.plates_.elementCount; k++)
							{
								int pid = ((JInteger)human.plates_.elementData[k]).IntValue();
								resGame_.DrawSeb(g, o[5], o[6] - k * 2, 9, pid);
							}
						} 
						else
						{
							int pnum = human.plates_.elementCount;
							int py = 0;
							while (pnum > 0)
							{
								int p0 = ClampMax(pnum, 10);
								resGame_.DrawSeb(g, o[5], o[6] - py, 55, p0 - 1);
								py += p0 * 2;
								pnum -= p0;
							}
						}
						break;
					case 14:
						// 食事中の料理と代金
						human = (Human)allHumans_.elementData[o[1]];
						ch = human.GetCharacter();
						int tewx = o[5] - 21;
						int tewy = o[6] - 7 - 2 - 3;
						if (human.eatn_ != null)
						{
							resGame_.DrawSeb(g, tewx, tewy, 32, 2);
							int[] script_ = human.GetFirstScript();
							// The dish is shown in an 11 by 10 clip during script commands 33 to
							// 35, or while the slip timer runs and the human is not in state 4.
							// The price is drawn 16 pixels to the right.
							if ((script_ != null && (script_[0] == 34 || script_[0] == 35 || script_[0] == 33)) || (human.state_ != 4 && human.slipFrame_ > 0))
							{
								g.ClipRect(tewx + 2, tewy + 2, 11, 10, true);
								apdat_.DrawMiniRecipe(g, tewx + 2 + 6, tewy + 2 + 9, human.eatn_, true, 0, 0);
								g.PopClip();
							}
							int tewx2 = tewx + 16;
							int tewy2 = tewy + 2;
							apdat_.DrawMoney(g, tewx2, tewy2, human.slipPrice_);
						}
						break;
					case 13:
						human = (Human)allHumans_.elementData[o[1]];
						ch = human.GetCharacter();
						int tewx_ = o[5] - 21;
						int tewy_ = o[6] - 7 - 2;
						if (human.eatn_ == null)
						{
							tewx_ -= 7;
						}
						if (human.eatn_ != null)
						{
							resGame_.DrawSeb(g, tewx_, tewy_, 32, 0);
						} 
						else
						{
							resGame_.DrawSeb(g, tewx_, tewy_, 32, 3);
						}
						int tewn = 0;
						if (ch.fan_ == 100)
						{
							tewn = ZSCALE;
						} 
						else
						{
							// The gauge fill is estimation_ * ZSCALE / (estimationMax_ - 1),
							// capped at ZSCALE. A fan level of 100 forces a full gauge. An
							// estimationMax_ of 1 divides by zero.
							tewn = ClampMax(human.estimation_ * ZSCALE / (human.estimationMax_ - 1), ZSCALE);
						}
						DrawSeb(g, tewx_, tewy_, resGame_.seb[32], resGame_.img, 1, tewn, ZSCALE);
					// ファン
						if (ch.fan_ == 100)
						{
							resCom_.DrawSeb(g, tewx_ + 13, tewy_ - 1 - 3, 17);
						}
						// 欲望
						if (human.eatn_ != null)
						{
							int[] script_ = human.GetFirstScript();
							if ((script_ != null && (script_[0] == 34 || script_[0] == 35 || script_[0] == 33)) || (human.state_ != 4 && human.addSatisfactionFrame_ > 0))
							{
								g.ClipRect(tewx_ + 2, tewy_ + 2, 11, 10, true);
								apdat_.DrawMiniRecipe(g, tewx_ + 2 + 6, tewy_ + 2 + 9, human.eatn_, true, 0, 0);
								g.PopClip();
							}
						}
						// 満足度変化
						if (human.addSatisfactionValue_ > 0)
						{
							// Gains use number set 47. Losses use set 48 and are drawn as their
							// magnitude.
							DrawNumImage(g, 47, ";", human.addSatisfactionValue_, string.Empty, tewx_ + 41, tewy_ + 2);
						}
						if (human.addSatisfactionValue_ < 0)
						{
							DrawNumImage(g, 48, ";", - human.addSatisfactionValue_, string.Empty, tewx_ + 41, tewy_ + 2);
						}
						break;
					case 15:
					// 注文。
						human = (Human)allHumans_.elementData[o[1]];
						if (human.order_ != null)
						{
							// vibY alternates between 0 and -1 every 10 ticks of o[4]: 15 gives -1
							// and 25 gives 0. The order recipe is drawn inside an 8 by 15 clip
							// above the bubble.
							int vibY = - (o[4] / 10 % 2);
							resGame_.DrawSeb(g, o[5], o[6] + vibY + 1, 33);
							int inity = o[6] - 17 + vibY;
							int inith = 15;
							g.ClipRect(o[5] - 4, inity, 8, inith, true);
							apdat_.DrawMiniRecipe(g, o[5] + 1, inity + inith - 5, human.order_, true, 0, 0);
							g.PopClip();
						}
						break;
					case 17:
						// 顧客の食欲
						human = (Human)allHumans_.elementData[o[1]];
						ch = human.GetCharacter();
						int[] tarnimmin_w = apdat_.resGame_.seb[49].GetSprite(0, 0);
						// The gauge is centred on the width of seb 49 frame 0. Its fill uses the
						// same capped formula with appetitePoints_, and an appetite of 100 forces
						// it full.
						int taach = tarnimmin_w[4];
						int tewx17 = o[5] - taach / 2;
						int tewy17 = o[6] - 5 - 2;
						resGame_.DrawSeb(g, tewx17, tewy17, 49, 0);
						int ch2 = 0;
						if (ch.appetite_ == 100)
						{
							ch2 = ZSCALE;
						} 
						else
						{
							ch2 = ClampMax(human.appetitePoints_ * ZSCALE / (human.appetiteMax_ - 1), ZSCALE);
						}
						DrawSeb(g, tewx17, tewy17, resGame_.seb[49], resGame_.img, 1, ch2, ZSCALE);
						if (ch.appetite_ == 100)
						{
							resCom_.DrawSeb(g, tewx17 + taach - 26, tewy17 - 1 - 3, 17);
						}
						if (human.addAppetiteValue_ > 0)
						{
							DrawNumImage(g, 47, ";", human.addAppetiteValue_, string.Empty, tewx17 + taach + 2, tewy17);
						}
						if (human.addAppetiteValue_ < 0)
						{
							DrawNumImage(g, 48, ";", - human.addAppetiteValue_, string.Empty, tewx17 + taach + 2, tewy17);
						}
						break;
					case 16:
					// キャラクタ
						DrawHuman(g, o[5], o[6], o[3], o[4], o[1]);
						break;
				}
				// Restores opaque mode after each translucent record, so later records draw with
				// full alpha.
				if (o[9] != 255)
				{
					g.SetRenderMode(0, 255, 0);
				}
			}
			// After the list is drawn, depth goes back to front so later drawing does not keep the
			// last record's depth.
			mm.SetDepthFront();
		}
	}
}
