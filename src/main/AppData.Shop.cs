/*
 * Gives AppData its shop-side helpers: picking recruit candidates by rank, finding recipes whose
 * stored ingredient values no longer match ingredient data, counting and estimating customers,
 * starting plans, converting between cell, isometric and top-view coordinates, and drawing frames,
 * scrollbars and gauges. Most methods read shared game state through apdat_, save_.ints, map_ and
 * the human lists. The customer estimates chain: GetShopPopularity builds on
 * GetCustomerPopularity, and GetEatCustomersMax builds on GetShopPopularity. Several methods
 * return a reused scratch array, so callers must copy the values before calling the same method
 * again. Random draws from one shared generator that Randomize reseeds, so call order decides its
 * results.
 */
using System;

using main;
using data;
using game;

using bririlin.unity.util;
using bririlin.unity.ui;
using util = bririlin.unity.util;

namespace main
{
	public partial class AppData
	{
		/// <summary>
		/// Returns up to max applicant ids, boxed as JInteger, for a 1-based rank. About 20% come
		/// from the rank above and about 20% from the rank below. The rest are filled from the same
		/// rank, then from lower ranks.
		/// </summary>
		public util.FastVector GetRecruitList(int rank, int max)
		{
			// Converts the 1-based rank to an index into the six buckets.
			rank--;
			// There is one bucket per applicantRank_ value 1..6; an applicantRank_ or rank outside
			// that range indexes out of bounds.
			util.FastVector[] rankvector = new util.FastVector[6];
			for (int i = 0; i < rankvector.Length; i++)
			{
				rankvector[i] = new util.FastVector();
			}
			for (int i = 0; i < apdat_.characters_.Length; i++)
			{
				Character chara = apdat_.characters_[i];
				// A character is a candidate only if it has flag 32, a nonzero state_, and is not
				// already in staves_.
				if (!chara.Check(32) || chara.state_ == 0 || apdat_.staves_.IndexOf(chara) != -1)
					continue;
				rankvector[chara.applicantRank_ - 1].AddElement(new java.lang.JInteger(chara.id_));
			}

			// The 20% share rounds randomly: max 7 gives 140, so the count is 1, raised to 2 when
			// Random(100) falls below 40.
			int up = max * 20 / 100;
			if (Random(100) < max * 20 % 100) up++;
			int down = max * 20 / 100;
			if (Random(100) < max * 20 % 100) down++;
			util.FastVector result = new util.FastVector();
			// Upward picks only happen when a higher bucket exists; for the top rank they are
			// skipped.
			if (rank + 1 < rankvector.Length)
			{
				util.FastVector list = rankvector[rank + 1];
				// Each pick removes its id from the bucket, so no id can be added twice across the
				// later steps.
				for (int i = 0; (i < up) && (list.elementCount > 0); i++)
				{
					int idx = Random(list.elementCount);
					result.AddElement(list.elementData[idx]);
					list.RemoveElementAt(idx);
				}
			}
			if (0 <= rank - 1)
			{
				util.FastVector list = rankvector[rank - 1];
				for (int i = 0; (i < down) && (list.elementCount > 0); i++)
				{
					int idx = Random(list.elementCount);
					result.AddElement(list.elementData[idx]);
					list.RemoveElementAt(idx);
				}
			}
			{
				// The own-rank bucket tops up the remaining slots until max is reached or the
				// bucket is empty.
				util.FastVector list = rankvector[rank];
				while ((result.elementCount < max) && (0 < list.elementCount))
				{
					int i = Random(list.elementCount);
					result.AddElement(list.elementData[i]);
					list.RemoveElementAt(i);
				}
			}
			// Starting at the own rank, which is usually already drained, this walks down to rank
			// 1. Buckets above rank+1 never contribute here.
			for (int i = rank; (0 <= i) && (result.elementCount < max); i--)
			{
				while ((result.elementCount < max) && (0 < rankvector[i].elementCount))
				{
					int j = Random(rankvector[i].elementCount);
					result.AddElement(rankvector[i].elementData[j]);
					rankvector[i].RemoveElementAt(j);
				}
			}
			// If nothing was found, this falls back to the first qualifying character in array
			// order, whatever its rank.
			if (result.Size() == 0)
			{
				for (int i = 0; i < apdat_.characters_.Length; i++)
				{
					Character chara = apdat_.characters_[i];
					if (!chara.Check(32) || chara.state_ == 0 || apdat_.staves_.IndexOf(chara) != -1)
						continue;
					result.AddElement(new java.lang.JInteger(chara.id_));
					break;
				}
			}
			return result;
		}
		/// <summary>
		/// 体験オダディング中に最後に残った従業員かどうか
		/// </summary>
		public bool CheckLastTrialMember(data.Character chara)
		{
			// A trial counts only when both trialStaves_ and trialRecipe_ are set. The answer is
			// true only when exactly one id remains and it equals chara.id_.
			if (apdat_.trialStaves_ == null || apdat_.trialRecipe_ == null)
				return false;
			if (apdat_.trialStaves_.elementCount == 0)
				return false;
			if (apdat_.trialStaves_.elementCount == 1 && ((java.lang.JInteger)apdat_.trialStaves_.elementData[0]).IntValue() == chara.id_)
				return true;
			return false;
		}

		/// <summary>
		/// Draws a nine-slice frame from resCook_ sprite set 0. Frames 7–10 are the 3-pixel
		/// corners, 2–5 are the edges stretched to the inner length, and 6 is the stretched center.
		/// </summary>
		public void DrawCookBg(Graphics g, int x, int y, int w, int h)
		{
			// Clamping to 6 keeps the stretched edge lengths w-6 and h-6 from going negative.
			w = ClampMin(w, 6);
			h = ClampMin(h, 6);
			resCook_.DrawSeb(g, x, y, 0, 7);
			resCook_.DrawSeb(g, x + w - 3, y, 0, 8);
			resCook_.DrawSeb(g, x, y + h - 3, 0, 9);
			resCook_.DrawSeb(g, x + w - 3, y + h - 3, 0, 10);
			DrawSeb(g, x + 3, y, resCook_.seb[0], resCook_.img, 2, ZSCALE, ZSCALE, w - 6, -1);
			DrawSeb(g, x + 3, y + h - 3, resCook_.seb[0], resCook_.img, 3, ZSCALE, ZSCALE, w - 6, -1);
			DrawSeb(g, x, y + 3, resCook_.seb[0], resCook_.img, 4, ZSCALE, ZSCALE, -1, h - 6);
			DrawSeb(g, x + w - 3, y + 3, resCook_.seb[0], resCook_.img, 5, ZSCALE, ZSCALE, -1, h - 6);
			// The center only exists when there is interior space left between the corners.
			if (w > 6 && h > 6)
				DrawSeb(g, x + 3, y + 3, resCook_.seb[0], resCook_.img, 6, ZSCALE, ZSCALE, w - 6, h - 6);
		}


		public util.FastVector GetUpdateRecipies()
		{
			return GetUpdateRecipies(null);
		}

		/// <summary>
		/// Appends to list, or to a new vector when it is null, every recipe in each recipes_
		/// vector and the trial recipe for which CheckRecipeUpdate reports a mismatch. Recipes
		/// already in the list are not added twice.
		/// </summary>
		public util.FastVector GetUpdateRecipies(util.FastVector list)
		{
			if (list == null) list = new util.FastVector();

			for (int j = 0; j < apdat_.recipes_.Length; j++)
			{
				for (int i = 0; i < apdat_.recipes_[j].elementCount; i++)
				{
					Recipe recipe = (Recipe)apdat_.recipes_[j].elementData[i];
					bool isUpdate = CheckRecipeUpdate(recipe);
					if (isUpdate && list.IndexOf(recipe) == -1)
					{
						list.AddElement(recipe);
					}
				}
			}

			if (trialRecipe_ != null)
			{
				bool isUpdate = CheckRecipeUpdate(trialRecipe_);
				if (isUpdate && list.IndexOf(trialRecipe_) == -1)
				{
					list.AddElement(trialRecipe_);
				}
			}

			return list;
		}

		// 食材の取替え必要判定
		internal bool CheckRecipeUpdate(Recipe recipe)
		{
			// The two scratch arrays are allocated on first use and reused on later calls.
			if (checkRecipeUpdate_affinity == null)
				checkRecipeUpdate_affinity = new int[8];
			if (checkRecipeUpdate_bonusElements == null)
				checkRecipeUpdate_bonusElements = new int[4];

			int[] affinity = checkRecipeUpdate_affinity;
			int[] bonusElements = checkRecipeUpdate_bonusElements;

			IngredientData IngredientData = recipe.GetMainIngredientData();

			// For each filled content slot (-1 means empty), each of the 4 stored elements must
			// equal the ingredient's element scaled by the slot ratio with integer division. For
			// example, element 30 at ratio 50 expects 15; any difference reports true.
			for (int i = 0; i < recipe.contents_.Length; i++)
			{
				for (int j = 0; j < recipe.contents_[i].Length; j++)
				{
					if (recipe.contents_[i][j] == -1)
						continue;
					IngredientData IngredientData2 = apdat_.ingredientData_[recipe.contents_[i][j]];
					int ratio = recipe.contentsRatio_[i][j];
					for (int k = 0; k < 4; k++)
					{
						int elem = recipe.contentsElems_[i][j][k];
						int elemToppingBalance = IngredientData2.elements_[k] * ratio / 100;
						if (elem != elemToppingBalance)
							return true;
					}
				}
			}

			// After the elements match, the first 8 affinities of the main ingredient are copied
			// and compared one by one with the recipe's stored affinities.
			java.lang.JSystem.Arraycopy(IngredientData.affinities_, 0, affinity, 0, affinity.Length);
			ArrayInit(bonusElements, 0);
			for (int i = 0; i < affinity.Length; i++)
			{
				if (affinity[i] != recipe.affinities_[i])
					return true;
			}
			return false;
		}

		/// <summary>
		/// セブのフレームの矩形を返す
		/// </summary>
		public int[] GetBRectSeb(Seb seb, int x, int y, int frame)
		{
			// Returns the shared getBRectSeb_tmp as {x + left, y + top, width, height} from the
			// frame's bounding rectangle.
			short[] rect = seb.GetBoundingRect(frame);
			getBRectSeb_tmp[0] = x + rect[0];
			getBRectSeb_tmp[1] = y + rect[1];
			getBRectSeb_tmp[2] = rect[2];
			getBRectSeb_tmp[3] = rect[3];
			return getBRectSeb_tmp;
		}

		/// <summary>
		/// 縦スクロールバーを描く
		/// </summary>
		public void DrawVerticalScroll(Graphics g, int x, int y, int w, int h, int value, int maximum, int largeChange)
		{
			// Raising maximum to largeChange-1 keeps range, computed below, at zero or more.
			if (maximum < largeChange - 1)
				maximum = largeChange - 1;

			// 枠
			resCom_.DrawSeb(g, x, y, 60, 0);
			// The bottom cap sits 2 pixels above the bottom. The track between the caps is tiled
			// in pieces of at most frame[5] pixels, so any height is filled.
			resCom_.DrawSeb(g, x, y + h - 2, 60, 1);
			int[] frame = resCom_.seb[60].GetSprite(2, 0);
			int drawY = y + 2;
			int rest = h - 4;
			while (rest > 0)
			{
				int len = ClampMax(frame[5], rest);
				g.DrawImage(resCom_.img[frame[1]], x + frame[6], drawY + frame[7], frame[2], frame[3], frame[4], len);
				rest -= len;
				drawY += len;
			}

			// つまみ
			x--;
			y += 2;
			h -= 4;
			// Thumb size is proportional to the visible share of the 4-pixel-shorter track. With
			// h=100 the track is 96; maximum 99 and largeChange 20 give 20*96/100 = 19 pixels.
			int barHeight = Clamp(largeChange * h / (maximum + 1), 0, h);
			// From here h is the free travel left for the thumb. Continuing the example, 96-19 =
			// 77, range = 80, and value 40 moves the thumb down 40*77/80 = 38 pixels.
			h -= barHeight;
			int range = maximum + 1 - largeChange;
			if (range > 0)
			{
				value = ClampMax(value, range);
				if (maximum > 0)
					y += value * h / range;
			}
			// The thumb's caps are drawn just above and just below its body, and the body is tiled
			// the same way as the track.
			resCom_.DrawSeb(g, x, y - 2, 60, 3);
			resCom_.DrawSeb(g, x, y + barHeight, 60, 4);
			frame = resCom_.seb[60].GetSprite(5, 0);
			drawY = y;
			rest = barHeight;
			while (rest > 0)
			{
				int len = ClampMax(frame[5], rest);
				g.DrawImage(resCom_.img[frame[1]], x + frame[6], drawY + frame[7], frame[2], frame[3], frame[4], len);
				rest -= len;
				drawY += len;
			}
		}

		/// <summary>
		/// 横スクロールバーを描く
		/// </summary>
		public void DrawHorizontallScroll(Graphics g, int x, int y, int w, int h, int value, int maximum, int largeChange)
		{
			// Same maximum floor as the vertical bar.
			if (maximum < largeChange - 1)
				maximum = largeChange - 1;

			// 枠
			g.SetColor(Graphics.GetColorOfRGB(59, 194, 228));
			// The frame is a top line one pixel down plus left and right edge lines, all in the
			// lighter color.
			g.FillRect(x, y + 1, w - 2, 1f);
			g.FillRect(x, y, 1f, h);
			g.FillRect(x - 1 + w - 2, y, 1f, h);

			if (maximum < 0)
				maximum = 0;
			// Position and width scale with w/(maximum+1). With w=100, maximum 9, largeChange 5
			// and value 7, barX is x+70 and the width of 50 is clipped to 30 so the thumb ends at
			// x+w.
			int barX = x + value * w / (maximum + 1);
			int barWidth = largeChange * w / (maximum + 1);
			if (barX + barWidth > x + w)
				barWidth = x + w - barX;
			// A thumb with no width is not drawn at all.
			if (barWidth <= 0)
				return;

			// つまみ
			g.SetColor(Graphics.GetColorOfRGB(13, 165, 225));
			g.FillRect(barX, y, barWidth, h);
			g.SetColor(Graphics.GetColorOfRGB(59, 194, 228));
			// The four single pixels repaint the thumb's corners in the frame color.
			g.FillRect(barX, y, 1f, 1f);
			g.FillRect(barX, y + h - 1, 1f, 1f);
			g.FillRect(barX + barWidth - 1, y, 1f, 1f);
			g.FillRect(barX + barWidth - 1, y + h - 1, 1f, 1f);
		}

		static public void Randomize(long seed)
		{
			// Reseeding the shared generator makes later Random results repeat for the same seed
			// and call order.
			random.SetSeed(seed);
		}

		/// <summary>
		/// suudanni kuuri wo susumeru
		/// </summary>
		static public int Random(int n)
		{
			// A non-positive n is recorded in the error log before the modulo is attempted.
			if (n <= 0)
				apdat_.AddErrorLog("random(" + n + ")");
			// The remainder of NextInt() by n is made non-negative, so for positive n the result
			// lies in 0..n-1.
			return (int)java.lang.JMath.Abs(random.NextInt() % n);
		}
		/// <summary>
		/// Sums a length per lane from its building frame: frames 0–3 count 100, 4–7 count 50, 8–11
		/// count 150, and any other frame adds nothing.
		/// </summary>
		public int GetLaneLength(Lane[] lanes)
		{
			int ret = 0;
			for (int i = 0; i < lanes.Length; i++)
			{
				int frame = lanes[i].building_.frame_;
				if (frame == 0
						|| frame == 1
						|| frame == 2
						|| frame == 3)
				{
					ret += 100;
				}
				else if (frame == 4
						|| frame == 5
						|| frame == 6
						|| frame == 7)
				{
					ret += 50;
				}
				else if (frame == 8
						|| frame == 9
						|| frame == 10
						|| frame == 11)
				{
					ret += 150;
				}
			}
			return ret;
		}
		/// <summary>
		/// Returns the largest lane-chain length, or 0 when the map has no chains.
		/// </summary>
		public int GetMostLaneLength()
		{
			int ret = 0;
			for (int i = 0; i < map_.laneChains_.Length; i++)
			{
				int len = GetLaneLength(map_.laneChains_[i]);
				if (len > ret)
					ret = len;
			}
			return ret;
		}

		/// <summary>
		/// Default cells are 60 by 30 diamonds: X moves 30 per column and back 30 per row, and Y
		/// moves 15 for each.
		/// </summary>
		public int GetIsometricX(int xi, int yi)
		{
			return xi * 30 - yi * 30;
		}
		public int GetIsometricY(int xi, int yi, int stepY)
		{
			return yi * stepY + xi * stepY;
		}
		public int GetIsometricX(int xi, int yi, int stepX)
		{
			return xi * stepX - yi * stepX;
		}
		public int GetIsometricY(int xi, int yi)
		{
			return yi * 15 + xi * 15;
		}

		/// <summary>
		/// Returns the shared getIsometricView_tmp, overwritten by the next call.
		/// </summary>
		public int[] GetIsometric(int xi, int yi)
		{
			getIsometricView_tmp[0] = GetIsometricX(xi, yi);
			getIsometricView_tmp[1] = GetIsometricY(xi, yi);
			return getIsometricView_tmp;

		}
		public int[] GetCellCenter(int xi, int yi, int ofsx, int ofsy)
		{
			// Adds half a cell (30, 15) to reach the center. Offsets shift it 2 pixels
			// horizontally and 1 pixel vertically per unit. Cell (2,1) gives (30+30, 45+15) = (60,
			// 60).
			getCellCenter_tmp[0] = GetIsometricX(xi, yi) + 30 + (ofsx - ofsy) * 2;
			getCellCenter_tmp[1] = GetIsometricY(xi, yi) + 15 + (ofsx + ofsy) * 1;
			return getCellCenter_tmp;
		}
		public int[] GetCellCenter(int xi, int yi)
		{
			return GetCellCenter(xi, yi, 0, 0);
		}

		/// <summary>
		/// The top-view transforms undo the 2:1 isometric squash. Iso (60,30) maps to top (120,0),
		/// and TransormIsometricView maps it back to (60,30). Integer halving can lose a pixel: iso
		/// (61,30) comes back as (60,30).
		/// </summary>
		public int TransormTopViewX(int isoX, int isoY)
		{
			return isoX + isoY * 2;
		}
		public int TransormTopViewY(int isoX, int isoY)
		{
			return isoY - isoX / 2;
		}
		/// <summary>
		/// Both the top-view and the isometric-view pair methods fill their own shared scratch
		/// array.
		/// </summary>
		public int[] TransormTopView(int isoX, int isoY)
		{
			transormTopView_tmp[0] = TransormTopViewX(isoX, isoY);
			transormTopView_tmp[1] = TransormTopViewY(isoX, isoY);
			return transormTopView_tmp;
		}

		public int TransormIsometricViewX(int topX, int topY)
		{
			return topX / 2 - topY;
		}
		public int TransormIsometricViewY(int topX, int topY)
		{
			return (topY + topX / 2) / 2;
		}
		public int[] TransormIsometricView(int topX, int topY)
		{
			transormIsometricView_tmp[0] = TransormIsometricViewX(topX, topY);
			transormIsometricView_tmp[1] = TransormIsometricViewY(topX, topY);
			return transormIsometricView_tmp;
		}

		public long IntsToLong(int hi, int lo)
		{
			return (hi | lo);
		}

		static public long Sum(long[] list)
		{
			long ans = 0;
			for (int i = 0; i < list.Length; i++)
				ans += list[i];
			return ans;
		}
		static public int Sum(int[] list)
		{
			int ans = 0;
			for (int i = 0; i < list.Length; i++)
				ans += list[i];
			return ans;
		}
		/// <summary>
		/// The list must not be empty, since the sum is divided by its length; the average
		/// truncates toward zero.
		/// </summary>
		static public int Avg(int[] list)
		{
			int ans = 0;
			for (int i = 0; i < list.Length; i++)
				ans += list[i];
			return ans / list.Length;
		}

		/// <summary>
		/// 配列の値をすべて同じものにする
		/// </summary>
		static public void ArrayInit(int[] list, int value)
		{
			for (int i = 0; i < list.Length; i++)
			{
				list[i] = value;
			}
		}
		static public void ArrayChange(int[] list, int index1, int index2)
		{
			int tmp = list[index1];
			list[index1] = list[index2];
			list[index2] = tmp;
		}
		static public void ArrayChange(object[] list, int index1, int index2)
		{
			object tmp = list[index1];
			list[index1] = list[index2];
			list[index2] = tmp;
		}
		/// <summary>
		/// Swaps raw elementData slots without checking them against elementCount.
		/// </summary>
		static public void ArrayChange(util.FastVector list, int index1, int index2)
		{
			object tmp = list.elementData[index1];
			list.elementData[index1] = list.elementData[index2];
			list.elementData[index2] = tmp;
		}

		/// <summary>
		/// 配列の値をすべて同じものにする
		/// </summary>
		static public void ArrayInit(int[][] list, int value)
		{
			for (int i = 0; i < list.Length; i++)
			{
				for (int j = 0; j < list[i].Length; j++)
				{
					list[i][j] = value;
				}
			}
		}
		/// <summary>
		/// 配列の値をすべて同じものにする
		/// </summary>
		static public void ArrayInit(bool[][] list, bool value)
		{
			for (int i = 0; i < list.Length; i++)
			{
				for (int j = 0; j < list[i].Length; j++)
				{
					list[i][j] = value;
				}
			}
		}
		/// <summary>
		/// 配列の値をすべて同じものにする
		/// </summary>
		static public void ArrayInit(bool[] list, bool value)
		{
			for (int i = 0; i < list.Length; i++)
			{
				list[i] = value;
			}
		}

		// 配列の値をコピー
		static public int[] ArrayCopy(int[] list)
		{
			int[] res = new int[list.Length];
			java.lang.JSystem.Arraycopy(list, 0, res, 0, list.Length);
			return res;
		}
		// 配列の値をコピー
		static public int[][] ArrayCopy(int[][] list)
		{
			// Each row gets its own new array of that row's length, so jagged shapes are kept and
			// the copy shares no rows with the source.
			int[][] res = new int[list.Length][];
			for (int i = 0; i < list.Length; i++)
			{
				res[i] = new int[list[i].Length];
				java.lang.JSystem.Arraycopy(list[i], 0, res[i], 0, list[i].Length);
			}
			return res;
		}
		// 配列の値をコピー
		static public int[][][] ArrayCopy(int[][][] list)
		{
			int[][][] res = new int[list.Length][][];
			for (int i = 0; i < list.Length; i++)
			{
				res[i] = ArrayCopy(list[i]);
			}
			return res;
		}

		/// <summary>
		/// Copies entries 1, 2, 5 and 6 of GetOptimize's result into the shared getImageRect_tmp.
		/// </summary>
		static public int[] GetImageRect(Image img)
		{
			int[] res = img.GetOptimize(0, 0, 0);
			getImageRect_tmp[0] = res[1];
			getImageRect_tmp[1] = res[2];
			getImageRect_tmp[2] = res[5];
			getImageRect_tmp[3] = res[6];
			return getImageRect_tmp;
		}


		public void ContestFinish(int rank)
		{
			// save_.ints[40] selects the current contest; its try count goes up and the placing is
			// stored in save_.ints[42].
			ContestData cd = contestData_[save_.ints[40]];
			cd.tryCount_++;
			save_.ints[42] = rank;
		}

		/// <summary>
		/// Check, On and Off read and write bit flags packed into save_.ints[7].
		/// </summary>
		public bool Check(int bit)
		{
			return util.BitUtil.Check(save_.ints[7], bit);
		}
		public void On(int bit)
		{
			save_.ints[7] = util.BitUtil.On(save_.ints[7], bit);
		}
		public void Off(int bit)
		{
			save_.ints[7] = util.BitUtil.Off(save_.ints[7], bit);
		}

		/// <summary>
		/// Characters count only if they exist, have flag 8 and have a nonzero state.
		/// </summary>
		public int GetCustomerPopularity()
		{
			int ans = 0;
			for (int i = 0; i < this.characters_.Length; i++)
			{
				if (characters_[i] == null)
					continue;
				if (!characters_[i].Check(8))
					continue;
				if (characters_[i].state_ == 0)
					continue;
				int fan = characters_[i].fan_;
				// Fan counts are spent in steps of 4, 14, 24 and so on, one point per step passed.
				// Fan 20 takes 4 then 14, with 2 left, so it scores 2.
				for (int j = 4; j < fan; fan -= j, j += 10)
				{
					ans++;
				}
			}

			int n = ans;
			ans *= 100;

			int div = 0;
			int mod = 0;
			int level = 0;
			// Points*100 climbs levels costing 0, 70, 140, and so on; the first level is free for
			// any positive total. With 2 points (200), the levels cost 0 and 70, leaving 130
			// against 140, so mod = 92 and the result is 2*6 + 92*6/100 = 17.
			for (int i = 0; 0 < ans; i++)
			{
				if (ans < div)
				{
					mod = ans * 100 / div;
					break;
				}
				ans -= div;
				div += 70;
				level++;
			}
			int ret = level * 6 + mod * 6 / 100;
			return ret;
		}

		#region 客の評価

		/// <summary>
		/// 店を訪れる客の評価に影響する店舗評価を返す
		/// </summary>
		public int GetShopPopularity()
		{
			// The base is 20 plus character popularity plus the bonus kept in save_.ints[62].
			// Models without placed buildings add nothing, and a negative total is clamped to 0.
			int ans = 20 + GetCustomerPopularity() + this.save_.ints[62];
			for (int i = 0; i < chipModels_.Length; i++)
			{
				if (chipModels_[i] == null)
					continue;
				if (map_.modelTable_[i].elementCount == 0)
					continue;
				if (chipModels_[i].customer_ > 0)
				{
					int num = chipModels_[i].customer_;
					// Each extra building of the same model adds half of the previous amount:
					// customer_ 10 with three buildings adds 10+5+2 = 17.
					for (int j = 0; j < map_.modelTable_[i].elementCount; j++)
					{
						ans += num;
						num = num * 50 / 100;
					}
				}
				if (chipModels_[i].Check(ChipModel.FLAG_VISIT))
				{
					int max = 0;
					// Only the best spec 1 among finished buildings (buildWait_ of 0) counts.
					for (int j = 0; j < map_.modelTable_[i].elementCount; j++)
					{
						Building b = (Building)map_.modelTable_[i].elementData[j];
						if (b.buildWait_ > 0)
							continue;
						int spec1 = b.GetSpec(1);
						if (max < spec1)
							max = spec1;
					}
					// Entertainment adds 50% per level before halving, and the following steps
					// halve any excess over 5, 20 and 40. Best 40 with entertainment 1 gives 30,
					// then 5+25/2 = 17.
					int num = max * (100 + chipModels_[i].entertainment_ * 50) / 100 / 2;
					{
						// メリハリ入れとく
						if (num > 5)
						{
							num = 5 + (num - 5) / 2;
						}
						if (num > 20)
						{
							num = 20 + (num - 20) / 2;
						}
						if (num > 40)
						{
							num = 40 + (num - 40) / 2;
						}
					}
					ans += num;
				}
			}
			return ClampMin(ans, 0);
		}
		/// <summary>
		/// この時間で獲得できる食事する客の最低数を返す
		/// </summary>
		public int GetEatCustomersMax()
		{
			int val = GetShopPopularity();
			// One customer per 6 popularity, with the remainder rounded up randomly: 40 gives 6,
			// raised to 7 when Random(6) is below 4.
			int num = val / 6;
			int mod = val % 6;
			if (Random(6) < mod) num++;
			// When save_.ints[43] is positive, the count is scaled by 90% plus 10% per level above
			// 1, excess over 10 is halved, and that value plus 2 is added.
			if (apdat_.save_.ints[43] > 0)
			{
				int num2 = num * (90 + (apdat_.save_.ints[43] - 1) * 10) / 100;
				{
					// メリハリ入れとく
					if (num2 > 10)
					{
						num2 = 10 + (num2 - 10) / 2;
					}
				}
				num = num2 + apdat_.save_.ints[43] + 2;
			}


			int time = GetHour();
			// Hours 22–7 cut the count to 80% and hours 14–19 raise it to 120% plus 2; hours 8–13
			// and 20–21 leave it unchanged.
			if (22 <= time || time < 8)
			{
				// 深夜
				num = num * 80 / 100;
			}
			else if (8 <= time && time < 14)
			{
				// 通常
				num = num * 100 / 100;
			}
			else if (14 <= time && time < 20)
			{
				num = num * 120 / 100 + 2;
			}
			return num;
		}
		/// <summary>
		/// 1PLで獲得できる施設に行く客の最低数を返す
		/// </summary>
		public int GetFacilityCustomersMax()
		{
			// The value is in hundredths of a customer, starting at one customer. Only
			// visit-flagged models with placed buildings add to it.
			int val = 100;
			for (int i = 0; i < chipModels_.Length; i++)
			{
				if (chipModels_[i] == null)
					continue;
				if (!chipModels_[i].Check(ChipModel.FLAG_VISIT))
					continue;
				if (map_.modelTable_[i].elementCount == 0)
					continue;

				// 数によるボーナス
				FastVector vec = map_.modelTable_[i];
				int bonus = 0;
				// The first building adds 50, the second and third add 20 each, and every further
				// one adds 10.
				for (int j = 0; j < vec.elementCount; j++)
				{
					if (j <= 0)
						bonus += 50;
					else if (j <= 2)
						bonus += 20;
					else
						bonus += 10;
				}
				// 施設本体の質によるボーナス
				int spec1 = 0;
				for (int j = 0; j < vec.elementCount; j++)
				{
					Building b = (Building)vec.elementData[j];
					spec1 += b.GetSpec(1);
				}
				// The average is taken over every placed building of the model, without the
				// buildWait_ check used in GetShopPopularity. Quality then pays 100 per band of
				// 20, 30, 40 and so on, partial bands pro rata. An average of 35 gives 100 +
				// 15*100/30 = 150.
				spec1 /= vec.elementCount;
				for (int j = 20; 0 < spec1; j += 10)
				{
					bonus += ClampMax(spec1, j) * 100 / j;
					spec1 -= j;
				}

				val += bonus;
			}

			int time = GetHour();
			// Hours 22–9 halve the value. It is then converted to whole customers with random
			// rounding, and the result is at least 2.
			if (22 <= time || time < 10)
			{
				// 深夜
				val = val * 50 / 100;
			}
			int ans = val / 100;
			if (Random(100) < val % 100)
				ans++;

			return ClampMin(ans, 2);
		}

		public int GetSeatCustoemrs(Lane lane)
		{
			return GetSeatCustoemrs(lane, true);
		}
		/// <summary>
		/// Counts type-1 customers in humans_[1] seated on a lane in the same chain as lane,
		/// skipping seats of model 14. With sittingOnly, state 5 is required; otherwise flag 32
		/// also qualifies.
		/// </summary>
		public int GetSeatCustoemrs(Lane lane, bool sittingOnly)
		{
			int cnt = 0;
			for (int i = 0; i < apdat_.humans_[1].elementCount; i++)
			{
				Human lm = (Human)apdat_.humans_[1].elementData[i];
				if (lm.customerType_ != 1)
					continue;
				if (lm.seat_ == null)
					continue;
				if (lm.seat_.model_.id_ == 14)
					continue;
				if (lm.seat_.lane_ == null)
					continue;
				if (sittingOnly)
				{
					if (lm.state_ != 5) // sitting
						continue;
				}
				else
				{
					if (lm.state_ != 5 && !lm.Check(32))  // EXPL
						continue;
				}
				if (lane.chain_ == lm.seat_.lane_.chain_)
					cnt++;
			}
			return cnt;
		}
		/// <summary>
		/// Counts seated type-1 customers regardless of lane or state, skipping model-14 seats and
		/// anyone with flag 2.
		/// </summary>
		public int GetSeatCustoemrs()
		{
			int cnt = 0;
			for (int i = 0; i < apdat_.humans_[1].elementCount; i++)
			{
				Human lm = (Human)apdat_.humans_[1].elementData[i];
				if (lm.customerType_ != 1)
					continue;
				if (lm.seat_ == null)
					continue;
				if (lm.seat_.model_.id_ == 14)
					continue;
				if (lm.Check(2))
					continue;
				cnt++;
			}
			return cnt;
		}
		/// <summary>
		/// 食事する客の数を返す
		/// </summary>
		public int GetEatAllCustomers()
		{
			// Type-1 customers with flag 8 and without flag 2. GetEatPurposeCustomers and
			// GetEatFacilityCustomers split this same set by flag 128, so the two always add up to
			// this count.
			int cnt = 0;
			for (int i = 0; i < apdat_.humans_[1].elementCount; i++)
			{
				Human lm = (Human)apdat_.humans_[1].elementData[i];
				if (lm.customerType_ != 1)
					continue;
				if (!lm.Check(8))
					continue;
				if (lm.Check(2))
					continue;
				cnt++;
			}
			return cnt;
		}
		public int GetEatPurposeCustomers()
		{
			int cnt = 0;
			for (int i = 0; i < apdat_.humans_[1].elementCount; i++)
			{
				Human lm = (Human)apdat_.humans_[1].elementData[i];
				if (lm.customerType_ != 1)
					continue;
				if (!lm.Check(8))
					continue;
				if (lm.Check(2))
					continue;
				if (lm.Check(128))
					continue;
				cnt++;
			}
			return cnt;
		}
		public int GetEatFacilityCustomers()
		{
			int cnt = 0;
			for (int i = 0; i < apdat_.humans_[1].elementCount; i++)
			{
				Human lm = (Human)apdat_.humans_[1].elementData[i];
				if (lm.customerType_ != 1)
					continue;
				if (!lm.Check(8))
					continue;
				if (lm.Check(2))
					continue;
				if (!lm.Check(128))
					continue;
				cnt++;
			}
			return cnt;
		}
		/// <summary>
		/// 施設に行く客の数を返す
		/// </summary>
		public int GetFacilityCustomers()
		{
			// Uses the same flag filter as the eating counts but selects customerType_ 2.
			int cnt = 0;
			for (int i = 0; i < apdat_.humans_[1].elementCount; i++)
			{
				Human lm = (Human)apdat_.humans_[1].elementData[i];
				if (lm.customerType_ != 2)
					continue;
				if (!lm.Check(8))
					continue;
				if (lm.Check(2))
					continue;
				cnt++;
			}
			return cnt;
		}
		/// <summary>
		/// 店内で食事する客の数を返す
		/// </summary>
		public int GetEatInsideCustomers()
		{
			int cnt = 0;
			for (int i = 0; i < humans_[1].elementCount; i++)
			{
				Human lm = (Human)apdat_.humans_[1].elementData[i];
				if (lm.customerType_ != 1)
					continue;
				if (!lm.Check(8))
					continue;
				if (lm.Check(2))
					continue;
				// A customer counts only if the map cell under its position passes CheckLot.
				int[] celpos = apdat_.map_.GetCellLocation(lm.x_, lm.y_);
				if (map_.CheckLot(celpos[0], celpos[1]))
					cnt++;
			}
			return cnt;
		}

		/// <summary>
		/// 注文対応可の座席数を返す
		/// </summary>
		public int GetSeatTotal()
		{
			int ans = 0;

			// Counts buildings of model type 3 whose CheckCounter allows orders.
			for (int i = 0; i < map_.modelTypeTable_[3].elementCount; i++)
			{
				Building m = (Building)map_.modelTypeTable_[3].elementData[i];
				if (!m.CheckCounter()) continue;	// 座席不可は除外
				ans++;
			}
			return ans;
		}
		#endregion
		#region 商品


		/// <summary>
		/// 使って良い商品のリストを返す
		/// </summary>
		public int[] GetUseItemList()
		{
			// The filter here, state 1 with flag 32 and nonzero stock, must match GetUseItemStock
			// so the list and the stock total describe the same items.
			util.FastVector vec = new util.FastVector();
			for (int i = 0; i < itemData_.Length; i++)
			{
				data.ItemData id = this.itemData_[i];
				if (id.state_ != 1)
					continue;
				if (!id.Check(32))	// EXPL_ENABLE_SELL
					continue;
				if (id.stock_ == 0)
					continue;
				vec.AddElement(new java.lang.JInteger(i));
			}
			int[] ret = IntegerFastVectorToIntAry(vec);
			return ret;
		}
		/// <summary>
		/// 使ってる商品の在庫数を返す
		/// </summary>
		public int GetUseItemStock()
		{
			int ans = 0;
			for (int i = 0; i < itemData_.Length; i++)
			{
				data.ItemData id = this.itemData_[i];
				if (id.state_ != 1)
					continue;
				if (!id.Check(32))
					continue;
				if (id.stock_ == 0)
					continue;
				ans += id.stock_;
			}
			return ans;
		}
		#endregion
		// 冷凍庫で冷やせる在庫数を返す
		public int GetFreezeMax()
		{
			int ans = 0;
			// Adds data_[0] of every building placed from model 62.
			for (int i = 0; i < map_.modelTable_[62].elementCount; i++)
			{
				Building bd = (Building)map_.modelTable_[62].elementData[i];
				ans += bd.model_.data_[0];
			}
			return ans;
		}
		/// <summary>
		/// 保護者推薦の配列を拡張する
		/// </summary>
		public void ExtendEndorse(int num)
		{
			// num must be at least the current length. Old entries keep their positions and new
			// slots start null.
			Recipe[] endorse = new Recipe[num];
			java.lang.JSystem.Arraycopy(endorse_, 0, endorse, 0, endorse_.Length);
			endorse_ = endorse;
		}
		//  レギュラーメニュー登録処理
		public void UpdateRegularRecipe()
		{
			// Each regular recipe still in state 0 is found when its cook type is enabled and its
			// first content ingredient is set and in state 1.
			for (int i = 0; i < regularRecipeData_.Length; i++)
			{
				if (regularRecipeData_[i].state_ != 0)
					continue;
				data.RegularRecipeData rrd = regularRecipeData_[i];
				if (cookTypeData_[rrd.cookType_].state_ == 0)
					continue;
				if (rrd.contesnts_[0] != -1 && ingredientData_[rrd.contesnts_[0]].state_ == 1)
				{
					rrd.Find(true);
				}
			}
		}

		/// <summary>
		/// レシピを探す
		/// </summary>
		/// <param name="id"></param>
		public int[] SearchRecipe(int id)
		{
			// Returns {vector index, position} of the first recipe with this id in shared
			// searchRecipe_tmp, or null when none matches.
			for (int i = 0; i < recipes_.Length; i++)
			{
				util.FastVector recipe = recipes_[i];
				for (int j = 0; j < recipe.elementCount; j++)
				{
					Recipe rec = (Recipe)recipe.elementData[j];
					if (rec.id_ == id)
					{
						searchRecipe_tmp[0] = i;
						searchRecipe_tmp[1] = j;
						return searchRecipe_tmp;
					}
				}
			}
			return null;
		}

		public Recipe SearchRecipeInstance(int id)
		{
			int[] t = SearchRecipe(id);
			if (t == null)
				return null;
			return (Recipe)recipes_[t[0]].elementData[t[1]];
		}
		/// <summary>
		/// 指定したゲージを描くx
		/// </summary>
		public void DrawRankingGauge(Graphics g, int x, int y, int w, int value, int max, int color)
		{
			// A non-positive max is drawn as a full gauge. Otherwise the fill is value*(w-4)/max:
			// w=104, value 30 and max 120 give 25 pixels, drawn with frame 3+color.
			if ( max <= 0 ) { value = 1; max = 1; }
			value = Clamp(value, 0, max);
			int val = 0;
			if (max > 0)
				val = value * (w - 4) / max;

			resCom_.DrawSeb(g, x, y, 73, 0);
			resCom_.DrawSeb(g, x + w - 2, y, 73, 1);
			if (w - 4 > 0)
				DrawSeb(g, x + 2, y, resCom_.seb[73], resCom_.img, 2, ZSCALE, ZSCALE, w - 4, -1);
			if (val > 0)
				DrawSeb(g, x + 2, y + 1, resCom_.seb[73], resCom_.img, 3 + color, ZSCALE, ZSCALE, val, -1);
		}

		public int[] GetDrawChipModelPosition(int x, int y, int w, int h, Building b)
		{
			return GetDrawChipModelPosition(x, y, w, h, b.model_, b.frame_);
		}
		public int[] GetDrawChipModelPosition(int x, int y, int w, int h, ChipModel model, int frame)
		{
			// The footprint in cells, minus one, shifts x by 15 per cell of width/height
			// difference. y places the sprite 29 pixels above the box bottom.
			int xn = model.GetWidthNum(frame) - 1;
			int yn = model.GetHeightNum(frame) - 1;
			getDrawChipModelPosition_tmp[0] = x + w / 2 - 30 + (-xn + yn) * 30 / 2;	// 中心線が中心
			getDrawChipModelPosition_tmp[1] = y + h - 29;

			// セブが真ん中ではないかもしれないので、移動してみる
			Seb seb = model.GetSeb();
			short[] t = seb.GetBoundingRect(frame);
			// x0 is how far the bounding box reaches left of the cell and x1 how far it reaches
			// right of the 60-pixel cell. Shifting by half their difference centers the box: left
			// -10 and width 90 give (20-10)/2 = 5 pixels to the left.
			int x0=0 - t[0];
			int x1=(t[0]+t[2]) - 60;
			getDrawChipModelPosition_tmp[0] -= (x1 - x0) / 2;
			return getDrawChipModelPosition_tmp;
		}
		public void DrawMeter(Graphics g, int x, int y, int w, int value, int max)
		{
			// The background stretches to w with a right cap at its last pixel. The fill gets
			// value/max of the 2-pixel-narrower inside: w=52, value 3, max 4 gives 37.
			int[] frame = resCom_.seb[56].GetSprite(0, 0);
			Image img = resCom_.img[frame[1]];
			g.DrawImage(img, x, y,
						frame[2], frame[3], w, frame[5]);
			resCom_.DrawSeb(g, x + w - 1, y, 56, 1);
			w -= 2;

			w = ClampMax(value * w / max, w);
			if (w > 0)
			{
				frame = resCom_.seb[56].GetSprite(2, 0);
				g.DrawImage(img, x + 1, y + 1,
							frame[2], frame[3], w, frame[5]);
			}
		}

		public void SetFindPlan(int plan, bool popup)
		{
			// Only plans still in state 0 are marked found.
			data.PlanData pd = planData_[plan];
			if (pd.state_ == 0)
				pd.Find(popup);
		}

		public void StartPlan(data.PlanData plan, int cost, string args, int[] argi)
		{
			// コストは、initDevelopTime
			if (cost > 0)
			{
				// Cost type 1 is paid as money, tagged with action 4 for category 0 plans and 6
				// otherwise. Other cost types come out of save_.ints[45], which never goes below
				// 0.
				if (plan.GetCostType() == 1)
				{
					int nextaction = 6;// ACTION_PLAN;
					if (plan.category_ == 0)
					{
						nextaction = 4;//	ACTION_PUBLIC_WOKR;
					}
					SubMoney(cost, nextaction);
				}
				else
				{
					save_.ints[45] = ClampMin(save_.ints[45] - cost, 0);
				}
			}
			plan.ChangeState(2);	// 開催中
			plan.developTime_ = 0;
			// GetPlanTime works in quarters of firstDevelopTimeMax_, so the result is multiplied
			// back by 4.
			plan.developTimeMax_ = GetPlanTime(plan) * 4;
			plan.executeCount_++;
			// Stores 3 in save_.ints[9] before the plan's script runs.
			save_.ints[9] = 3;
			ExecuteScript(plan.execScript_, true, args, argi, 0);
		}

		// 終了時間を見て、時間を計算する
		public int GetPlanTime(data.PlanData plan)
		{
			// The plan's base duration is added to now and wrapped into the week. If finishTime_
			// is set (not -1), the plan waits until that point comes round again. An end at 90
			// with finish 10 adds TIME_WEEK - 90 + 10.
			int now = GetTime();
			int time = plan.firstDevelopTimeMax_ / 4;
			int seasonTime = (now + time) % TIME_WEEK;	// 終了時間
			int nokori = 0;
			if (plan.finishTime_ != -1)
			{
				if (seasonTime < plan.finishTime_)
					nokori += plan.finishTime_ - seasonTime;
				else if (seasonTime > plan.finishTime_)
					nokori += TIME_WEEK - seasonTime + plan.finishTime_;
			}
			return plan.firstDevelopTimeMax_ / 4 + nokori;
		}

		/// <summary>
		/// スクリプトを検索する
		/// </summary>
		/// <param name="script">スクリプト配列</param>
		/// <param name="scrId">検索するスクリプトのID</param>
		/// <returns>検索結果</returns>
		public int[] SearchScript(int[][] script, int scrId)
		{
			// Returns the first row whose element 0 equals scrId, as the row array itself, or
			// null.
			for (int i = 0; i < script.Length; i++)
			{
				if (script[i][0] == scrId)
					return script[i];
			}
			return null;
		}

		public int GetSeasonTime()
		{
			return GetSeasonTime(save_.ints[2] + 1, GetTime());
		}
		public int GetSeasonTime(int month, int time)
		{
			// Months 3–5, 6–8 and 9–11 map to 0–2 within their season; 12, 1 and 2 map to 0, 1 and
			// 2 through the remainder. Each step adds 86400 to time: month 7 with time 3600 gives
			// 90000.
			if (3 <= month && month <= 5)
				month -= 3;
			else if (6 <= month && month <= 8)
				month -= 6;
			else if (9 <= month && month <= 11)
				month -= 9;
			else
				month %= 12;
			return ((month * 24) * 60 * 60) + time;
		}

		public int GetSeasonHour()
		{
			return GetSeasonHour(save_.ints[2] + 1, GetTime());
		}
		public int GetSeasonHour(int month, int time)
		{
			return (GetSeasonTime(month, time) / TIME_HOUR);
		}

		/// <summary>
		/// All three overloads rate the quality value from spec 1 on the 0–5 scale below.
		/// </summary>
		public int GetChairLevel(data.ChipModel model)
		{
			return GetChairLevel(model.GetSpec(1));
		}
		public int GetChairLevel(game.Building seat)
		{
			return GetChairLevel(seat.GetSpec(1));
		}
		public int GetChairLevel(int quality)
		{
			if (quality < 20)	// 20未満：粗悪品
				return 0;
			else if (quality < 60)	// 20～59：安い
				return 1;
			else if (quality < 100)	// 60～99：普通
				return 2;
			else if (quality < 140)	// 100～139：良い
				return 3;
			else if (quality < 180)	// 140～179：すばらしい
				return 4;
			else // 180以上：逸品
				return 5;
		}
	}
}
