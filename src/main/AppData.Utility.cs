/*
 * Utility members of AppData. They sort per-layer draw lists by depth, draw numbers from digit
 * sprite frames, clip and merge rectangles, and draw a segmented meter. They also register and
 * remove humans across several lists, make weighted random picks, keep a list of small
 * integer-array effects, and load per-item flags from a saved byte blob. Several methods return
 * shared scratch arrays (getContainRect_tmp, compositeRect_, compositeRectShort_, the static
 * circle results), so a caller must copy a result before the next call. Effects are added to
 * objects_ by the AddEffect methods, advanced or dropped once per tick by UpdateEffect3D, and
 * handed to InsertGameObject by DrawEffect3D when they fall inside the clip rectangle.
 */
using System;

namespace main
{
    public partial class AppData
    {
        /// <summary>
        /// Sorts the first gameObjectSize_[zlist] rows of layer zlist in ascending order of element
        /// [2], in place. A count of zero or less returns at once, and rows past the count are left
        /// untouched.
        /// </summary>
        public void Zsort(int zlist)
      {
        if (this.gameObjectSize_[zlist] <= 0)
          return;
        // The upper bound is count - 1 because QuickSort takes inclusive indices.
        this.QuickSort(this.gameObjects_[zlist], 0, this.gameObjectSize_[zlist] - 1);
      }

      /// <summary>
      /// Draws nothing until save_.ints[35] reaches 17. With save_.ints[10] equal to 1 (the value
      /// GetQualityLevel reports) it paints five concentric filled circles whose alpha fades in.
      /// Otherwise it draws one resGame_ sprite through DrawSeb with 73 and 0.
      /// </summary>
      public void DrawLantern(bririlin.unity.ui.Graphics g, int x, int y, game.MapChip mc)
      {
        bool flag = this.save_.ints[10] == 1;
        if (17 > this.save_.ints[35])
          return;
        if (flag)
        {
          // The difference above 17 is clamped to 0..3 and scaled to 0..255. A value of 17 gives
          // 0, 18 gives 85, 19 gives 170, and 20 or more gives 255.
          int num = 255 * Clamp(this.save_.ints[35] - 17, 0, 3) / 3;
          int alpha = Clamp(num, 0, 255);
          // Render mode 1 with the computed alpha applies to all five circles. After the last
          // circle the mode is set back to 0 at full alpha rather than restored to the caller's
          // mode.
          g.SetRenderMode(1, alpha, 255);
          g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(72, 72, 48));
          // Each circle is offset by half its diameter so it stays centred on (x, y). Diameters
          // grow 6, 8, 12, 28, 36 while the colours darken.
          g.FillArc((float) (x - 3), (float) (y - 3), 6f, 6f, 0.0f, 360f);
          g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(48, 48, 32));
          g.FillArc((float) (x - 4), (float) (y - 4), 8f, 8f, 0.0f, 360f);
          g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(36, 36, 36));
          g.FillArc((float) (x - 6), (float) (y - 6), 12f, 12f, 0.0f, 360f);
          g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(24, 24, 18));
          g.FillArc((float) (x - 14), (float) (y - 14), 28f, 28f, 0.0f, 360f);
          g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(12, 12, 8));
          g.FillArc((float) (x - 18), (float) (y - 18), 36f, 36f, 0.0f, 360f);
          g.SetRenderMode(0, 255, 0);
        }
        else
        {
          // Push and pop keep the caller's render mode intact around the sprite draw.
          g.PushRenderMode(0, 255, 0);
          this.resGame_.DrawSeb(g, (float) x, (float) y, 73, 0);
          g.PopRenderMode();
        }
      }

      /// <summary>
      /// Recursive in-place quicksort of rows a[i..j], keyed on a[row][2]. Pivot returns -1 when
      /// every key in the range is equal, which ends recursion on runs of duplicates. Pivot always
      /// picks the larger of two distinct keys, so Partition leaves at least one row on each side,
      /// and each call shrinks the range. The two calls cover i..k-1 and k..j, where k is the first
      /// row whose key is at least the pivot key.
      /// </summary>
      private void QuickSort(int[][] a, int i, int j)
      {
        if (i == j)
          return;
        int num1 = this.Pivot(a, i, j);
        if (num1 == -1)
          return;
        int num2 = this.Partition(a, i, j, a[num1][2]);
        this.QuickSort(a, i, num2 - 1);
        this.QuickSort(a, num2, j);
      }

      /// <summary>
      /// Skips forward past rows whose key equals a[i][2], then returns the index of the larger of
      /// the two differing keys. Keys 5,5,3 stop at the third row, and since 5 &gt;= 3 it returns
      /// i, giving pivot 5. Keys 5,5,5 run past j and return -1.
      /// </summary>
      private int Pivot(int[][] a, int i, int j)
      {
        int num;
        for (num = i + 1; num <= j && a[i][2] == a[num][2]; ++num)
          ;
        if (num > j)
          return -1;
        if (a[i][2] >= a[num][2])
          return i;
        return num;
      }

      /// <summary>
      /// Hoare-style split. index1 stops on a key of at least x and index2 stops on a key below x,
      /// and the two rows are swapped while the indices have not crossed. Keys [3,7,2,7] with x=7
      /// stop at rows 1 and 2, swap to [3,2,7,7], then cross, and 2 is returned. Rows 0..1 are
      /// below 7 and rows 2..3 are at least 7.
      /// </summary>
      private int Partition(int[][] a, int i, int j, int x)
      {
        int index1 = i;
        for (int index2 = j; index1 <= index2; ++index1, --index2)
        {
          // The bounds checks keep both scans inside i..j when no row stops them.
          for (; index1 <= j && a[index1][2] < x; ++index1)
            ;
          for (; index2 >= i && a[index2][2] >= x; --index2)
            ;
          if (index1 <= index2)
          {
            int[] numArray = a[index1];
            a[index1] = a[index2];
            a[index2] = numArray;
          }
          else
            break;
        }
        return index1;
      }

      /// <summary>
      /// Queues a three-element object array of script, boxed popId and message on
      /// popupScriptBuffer_. A null script or message is replaced first, so every queued entry
      /// holds a non-null array and string.
      /// </summary>
      public void AddPopupScriptBuffer(int[] script, int popId, String popMsg)
      {
        if (script == null)
          script = new int[0];
        if (popMsg == null)
          popMsg=String.Empty;
        this.popupScriptBuffer_.AddElement(new object[3]
        {
          script,
          new java.lang.JInteger(popId),
          popMsg
        });
      }

      /// <summary>
      /// Returns the argument unchanged, including null.
      /// </summary>
      public data.ChipModel ConvertRotateModel(data.ChipModel model)
      {
        if (model == null)
          return null;
        return model;
      }

      /// <summary>
      /// Intersects rectangle 2 with rectangle 1 and returns x, y, w, h in the shared
      /// getContainRect_tmp array. Right and bottom edges are first clipped to rectangle 1, then
      /// left and top are raised to it. Rectangle 1 (0,0,10,10) and rectangle 2 (5,-3,10,6) give
      /// right 10, bottom 3, top 0, so the result is (5,0,5,3).
      /// </summary>
      public int[] GetContainRect(int x1, int y1, int w1, int h1, int x2, int y2, int w2, int h2)
      {
        int num1 = x2 + w2;
        if (num1 > x1 + w1)
          num1 = x1 + w1;
        int num2 = y2 + h2;
        if (num2 > y1 + h1)
          num2 = y1 + h1;
        if (x2 < x1)
          x2 = x1;
        if (y2 < y1)
          y2 = y1;
        // Sizes are taken after the left and top clamp, so they measure only the overlap. A
        // negative size, meaning no overlap, becomes 0.
        int a_1 = num1 - x2;
        int a_2 = num2 - y2;
        if (a_1 < 0)
          a_1 = 0;
        if (a_2 < 0)
          a_2 = 0;
        this.getContainRect_tmp[0] = x2;
        this.getContainRect_tmp[1] = y2;
        this.getContainRect_tmp[2] = a_1;
        this.getContainRect_tmp[3] = a_2;
        return this.getContainRect_tmp;
      }

      public int GetQualityLevel()
      {
        return this.save_.ints[10];
      }

      /// <summary>
      /// These overloads forward with an empty header and footer, padding 0 and anchor 1 where not
      /// given.
      /// </summary>
      public void DrawNumImage(bririlin.unity.ui.Graphics g, int seb, long value, int x, int y)
      {
        this.DrawNumImage(g, seb, string.Empty, value, string.Empty, x, y, 0, 1);
      }

      public void DrawNumImage(bririlin.unity.ui.Graphics g, int seb, long value, int x, int y, int padding)
      {
        this.DrawNumImage(g, seb, string.Empty, value, string.Empty, x, y, padding, 1);
      }

      public void DrawNumImage(bririlin.unity.ui.Graphics g, int seb, long value, int x, int y, int padding, int anchor)
      {
        this.DrawNumImage(g, seb, string.Empty, value, string.Empty, x, y, padding, anchor);
      }

      public void DrawNumImage(bririlin.unity.ui.Graphics g, int seb, String header, long value, String footer, int x, int y)
      {
        this.DrawNumImage(g, seb, header, value, footer, x, y, 0, 1);
      }

      public void DrawNumImage(bririlin.unity.ui.Graphics g, int seb, String header, long value, String footer, int x, int y, int padding)
      {
        this.DrawNumImage(g, seb, header, value, footer, x, y, padding, 1);
      }

      /// <summary>
      /// Draws the header, an optional minus sign, the digits of value and then the footer,
      /// advancing one cell of frame width sprite[4] plus padding per glyph. Header and footer
      /// characters pick frame ch - 48, so '0'..'9' select digit frames, and spaces leave an empty
      /// cell. Anchor bit 2 centres horizontally and bit 4 right-aligns. Bit 32 centres vertically
      /// on frame height sprite[5] and bit 64 bottom-aligns.
      /// </summary>
      public void DrawNumImage(bririlin.unity.ui.Graphics g, int seb, String header, long value, String footer, int x, int y, int padding, int anchor)
      {
        int[] sprite = this.resCom_.seb[seb].GetSprite(0, 0);
        int num1 = sprite[4];
        int num2 = sprite[5];
        bool flag = value < 0L;
        if (value < 0L)
          value *= -1L;
        // num3 counts digits and num4 ends as the place value of the leading digit. 4057 loops
        // three times, giving num3=4 and num4=1000. A value of 0 gives one digit with num4=1.
        long num3 = 1L;
        long num4 = 1L;
        long num5 = value;
        while (num5 / 10L > 0L)
        {
          num5 /= 10L;
          num4 *= 10L;
          ++num3;
        }
        long num6 = num3 + java.lang.StringEx.Length(header) + java.lang.StringEx.Length(footer);
        if (flag)
          ++num6;
        // Total width is cells * (width + padding) - padding, with no trailing gap. Five cells of
        // width 8 with padding 1 give 44 pixels, so centring shifts x left by 22.
        long num7 = (num6 * (num1 + padding) - padding);
        if ((anchor & 2) != 0)
          x -= (int) (num7 / 2L);
        else if ((anchor & 4) != 0)
          x -= (int) num7;
        if ((anchor & 32) != 0)
          y -= num2 / 2;
        else if ((anchor & 64) != 0)
          y -= num2;
        for (int index = 0; index < java.lang.StringEx.Length(header); ++index)
        {
          char ch = java.lang.StringEx.CharAt(header, index);
          if (ch != 32)
            this.resCom_.seb[seb].DrawFrame(g, x, y, this.resCom_.img, ch - 48, -1);
          x = x + num1 + padding;
        }
        if (flag)
        {
          // Sprite sets with 45 or fewer frames have no frame 45. In that case the minus is drawn
          // as text: white offset by one pixel, with black on top.
          if (45 >= this.resCom_.seb[seb].GetMaxFrame())
          {
            g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(byte.MaxValue, byte.MaxValue, byte.MaxValue));
            g.DrawString("-", (float) (x + 1), (float) (y + 1), 17);
            g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB((byte) 0, (byte) 0, (byte) 0));
            g.DrawString("-", (float) x, (float) y, 17);
          }
          else
            this.resCom_.seb[seb].DrawFrame(g, x, y, this.resCom_.img, 45, -1);
          x = x + num1 + padding;
        }
        long num8 = value;
        for (int index = 0; index < num3; ++index)
        {
          // Each pass draws the leading digit num8 / num4 and then strips it. 4057 draws 4, 0, 5,
          // 7 as num4 goes 1000, 100, 10, 1.
          this.resCom_.seb[seb].DrawFrame(g, x, y, this.resCom_.img, (int) (num8 / num4), -1);
          num8 = num8 % num4;
          num4 = num4 / 10L;
          x = x + num1 + padding;
        }
        for (int index = 0; index < java.lang.StringEx.Length(footer); ++index)
        {
          char ch = java.lang.StringEx.CharAt(footer, index);
          if (ch != 32)
            this.resCom_.seb[seb].DrawFrame(g, x, y, this.resCom_.img, ch - 48, -1);
          x = x + num1 + padding;
        }
      }

      /// <summary>
      /// Anchor 17 sets none of bits 2, 4, 32 or 64, so these overloads draw at x, y with no
      /// offset.
      /// </summary>
      public int DrawNumImage(bririlin.unity.ui.Graphics g, int seb, String value, int x, int y)
      {
        return this.DrawNumImage(g, seb, value, x, y, 0, 17);
      }

      public int DrawNumImage(bririlin.unity.ui.Graphics g, int seb, String value, int x, int y, int padding)
      {
        return this.DrawNumImage(g, seb, value, x, y, padding, 17);
      }

      /// <summary>
      /// Draws each character of value as frame ch - 48, skipping spaces, with the same anchor bits
      /// as the numeric form. It returns the text width computed before anchoring, which a caller
      /// can use to place what follows.
      /// </summary>
      public int DrawNumImage(bririlin.unity.ui.Graphics g, int seb, String value, int x, int y, int padding, int anchor)
      {
        int[] sprite = this.resCom_.seb[seb].GetSprite(0, 0);
        int num1 = sprite[4];
        int num2 = sprite[5];
        int num3 = java.lang.StringEx.Length(value) * (num1 + padding) - padding;
        if ((anchor & 2) != 0)
          x -= num3 / 2;
        else if ((anchor & 4) != 0)
          x -= num3;
        if ((anchor & 32) != 0)
          y -= num2 / 2;
        else if ((anchor & 64) != 0)
          y -= num2;
        for (int index = 0; index < java.lang.StringEx.Length(value); ++index)
        {
          char ch = java.lang.StringEx.CharAt(value, index);
          if (ch != 32)
            this.resCom_.seb[seb].DrawFrame(g, x, y, this.resCom_.img, ch - 48, -1);
          x = x + num1 + padding;
        }
        return num3;
      }

      /// <summary>
      /// Registers the new human in allHumans_ and in humans_[type], the two lists RemoveHuman
      /// clears it from. It is not added to waitHumans_ here.
      /// </summary>
      public game.Human CreateHuman(int type, int charaIndex)
      {
        game.Human human = new game.Human(type, charaIndex);
        this.allHumans_.AddElement(human);
        this.humans_[type].AddElement(human);
        return human;
      }

      /// <summary>
      /// Runs teardown in order. It first changes to state 8, then releases the sushi (only for
      /// type 0), clears frmGame_'s focus if it points here, removes the human from all three lists
      /// and finally calls Dispose. An exception skips the remaining steps and is only logged when
      /// Config.PRINT is set, so the human can stay in some lists.
      /// </summary>
      public void RemoveHuman(game.Human human)
      {
        if (human == null)
          return;
        try
        {
          human.ChangeState(8);
          if (human.sushi_ != null && human.type_ == 0)
          {
            human.sushi_.Lost();
            human.sushi_ = null;
          }
          if (this.frmGame_.focus_ == human)
            this.frmGame_.focus_ = null;
          this.allHumans_.RemoveElement(human);
          this.waitHumans_.RemoveElement(human);
          this.humans_[human.type_].RemoveElement(human);
          human.Dispose();
        }
        catch (System.Exception ex)
        {
          if (!bririlin.common.cfg.Config.PRINT)
            return;
          bririlin.unity.util.Log.Info(ex);
        }
      }

      public void RemoveAllHumans()
      {
        // allHumans_ is copied first because RemoveHuman removes from it, which would shift
        // elements under a direct loop.
        game.Human[] humanArray1 = new game.Human[this.allHumans_.elementCount];
        for (int index = 0; index < this.allHumans_.elementCount; ++index)
          humanArray1[index] = (game.Human) this.allHumans_.elementData[index];
        for (int index = 0; index < humanArray1.Length; ++index)
          this.RemoveHuman(humanArray1[index]);
        // All lists are cleared afterwards as well. This covers humans whose removal threw
        // partway, and entries in humans_ or waitHumans_ that were never in allHumans_.
        this.allHumans_.RemoveAllElements();
        for (int index = 0; index < this.humans_.Length; ++index)
          this.humans_[index].RemoveAllElements();
        this.waitHumans_.RemoveAllElements();
      }

      /// <summary>
      /// If either rectangle is null the other array itself is returned, not a copy; both null
      /// return null.
      /// </summary>
      public int[] CompositeRect(int[] rc1, int[] rc2)
      {
        if (rc1 == null)
          return rc2;
        if (rc2 == null)
          return rc1;
        return this.CompositeRect(rc1[0], rc1[1], rc1[2], rc1[3], rc2[0], rc2[1], rc2[2], rc2[3]);
      }

      /// <summary>
      /// Bounding union: the minimum of the left and top edges and the maximum of the right and
      /// bottom edges, written into the shared compositeRect_. (0,0,4,4) and (2,3,5,5) give
      /// (0,0,7,8).
      /// </summary>
      public int[] CompositeRect(int x1, int y1, int w1, int h1, int x2, int y2, int w2, int h2)
      {
        int a_1 = x1;
        int a_2 = y1;
        int num1 = x1 + w1;
        int num2 = y1 + h1;
        if (x2 < a_1)
          a_1 = x2;
        if (y2 < a_2)
          a_2 = y2;
        if (num1 < x2 + w2)
          num1 = x2 + w2;
        if (num2 < y2 + h2)
          num2 = y2 + h2;
        this.compositeRect_[0] = a_1;
        this.compositeRect_[1] = a_2;
        this.compositeRect_[2] = num1 - a_1;
        this.compositeRect_[3] = num2 - a_2;
        return this.compositeRect_;
      }

      public short[] CompositeRect(short[] rc1, short[] rc2)
      {
        if (rc1 == null)
          return rc2;
        if (rc2 == null)
          return rc1;
        return this.CompositeRect(rc1[0], rc1[1], rc1[2], rc1[3], rc2[0], rc2[1], rc2[2], rc2[3]);
      }

      /// <summary>
      /// The same union computed in int and narrowed to short only when stored in
      /// compositeRectShort_.
      /// </summary>
      public short[] CompositeRect(short x1, short y1, short w1, short h1, short x2, short y2, short w2, short h2)
      {
        int a_1 = x1;
        int a_2 = y1;
        int num1 = x1 + w1;
        int num2 = y1 + h1;
        if (x2 < a_1)
          a_1 = x2;
        if (y2 < a_2)
          a_2 = y2;
        if (num1 < x2 + w2)
          num1 = x2 + w2;
        if (num2 < y2 + h2)
          num2 = y2 + h2;
        this.compositeRectShort_[0] = (short) a_1;
        this.compositeRectShort_[1] = (short) a_2;
        this.compositeRectShort_[2] = (short) (num1 - a_1);
        this.compositeRectShort_[3] = (short) (num2 - a_2);
        return this.compositeRectShort_;
      }

      /// <summary>
      /// Returns scale * Sin(angle), rounded half away from zero. The sign is removed before adding
      /// 0.5 and truncating, so 2.5 gives 3 and -2.5 gives -3.
      /// </summary>
      public int RotaryMotion(int angle, int scale)
      {
        float num1 = bririlin.unity.m3d4.util3d.FastMath.Sin((float) angle) * (float) scale;
        if (num1 == 0f)
          return 0;
        float a = bririlin.unity.m3d4.util3d.FastMath.Abs(num1);
        int num2 = num1 >= 0f ? 1 : -1;
        return (int) (a + 0.5f) * num2;
      }

      /// <summary>
      /// Rounds half away from zero in the same way: 1.5 gives 2, -1.4 gives -1 and -1.5 gives -2.
      /// </summary>
      public static int RoundFloat(float value)
      {
        float a = value;
        int num = 1;
        if ((double) a < 0.0)
        {
          a = -a;
          num = -1;
        }
        return (int) (a + 0.5f) * num;
      }

      /// <summary>
      /// Sums the weights and delegates; a null or empty array returns -1.
      /// </summary>
      public static int RandomChoice(int[] ratio)
      {
        if (ratio == null || ratio.Length == 0)
          return -1;
        int ratioTotal = 0;
        for (int index = 0; index < ratio.Length; ++index)
          ratioTotal += ratio[index];
        return AppData.RandomChoice(ratio, ratioTotal);
      }

      /// <summary>
      /// Walks the running sums of the weights and returns the first index whose sum exceeds the
      /// random value r from Random(ratioTotal). Weights {2,0,3} give sums 2,2,5, so r of 0..1
      /// picks 0 and r of 2..4 picks 2; a zero weight is never picked. A total of 0 or an r past
      /// the last sum returns -1.
      /// </summary>
      public static int RandomChoice(int[] ratio, int ratioTotal)
      {
        if (ratio == null || ratio.Length == 0 || ratioTotal == 0)
          return -1;
        int num1 = AppData.Random(ratioTotal);
        int num2 = 0;
        for (int index = 0; index < ratio.Length; ++index)
        {
          num2 += ratio[index];
          if (num1 < num2)
            return index;
        }
        return -1;
      }

      /// <summary>
      /// Always returns true.
      /// </summary>
      public bool IsTimeEffectEnable()
      {
        return true;
      }

      /// <summary>
      /// A null param yields an empty string, not the bare query.
      /// </summary>
      public static String MakeQuery(String query, String param)
      {
        if (param == null)
          return string.Empty;
        return query + param;
      }

      /// <summary>
      /// The args replacement runs first, so any "&lt;name&gt;" token present after it, including
      /// one it inserted, becomes save_.strs[0].
      /// </summary>
      public String Replace(String text, String args)
      {
        text = bririlin.unity.util.StringUtil.Replace(text, args);
        text = bririlin.unity.util.StringUtil.Replace(text, "<name>", this.save_.strs[0]);
        return text;
      }

      /// <summary>
      /// Results go into static arrays shared by every caller and every AppData instance, and are
      /// overwritten on the next call.
      /// </summary>
      public static float[] GetInscribedCircle(float ax, float ay, float bx, float by, float cx, float cy)
      {
        return bririlin.unity.math.BririlinMath.GetInscribedCircle(ax, ay, bx, by, cx, cy, AppData.getInscribedCircle_result);
      }

      public static float[] GetCircumscribedCircle(float ax, float ay, float bx, float by, float cx, float cy)
      {
        return bririlin.unity.math.BririlinMath.GetCircumscribedCircle(ax, ay, bx, by, cx, cy, AppData.getCircumscribedCircle_result);
      }

      public static float[] GetEscribedCircle(float ax, float ay, float bx, float by, float cx, float cy, int side)
      {
        return bririlin.unity.math.BririlinMath.GetEscribedCircle(ax, ay, bx, by, cx, cy, side, AppData.getEscribedCircle_result);
      }

      /// <summary>
      /// Uses the default height of 12.
      /// </summary>
      public void DrawMeter(bririlin.unity.ui.Graphics g, int x, int y, int value, int max, int scaleNum, bool reverse, int anchor)
      {
        this.DrawMeter(g, x, y, value, max, scaleNum, reverse, anchor, 12);
      }

      /// <summary>
      /// Draws scaleNum one-pixel columns two pixels apart on a dark panel scaleNum*2+3 wide. Each
      /// column stands for max / scaleNum of value and fills from the bottom. Value is consumed
      /// column by column, starting from the rightmost column when reverse is set. Anchor bit 4
      /// right-aligns and bit 2 centres.
      /// </summary>
      public void DrawMeter(bririlin.unity.ui.Graphics g, int x, int y, int value, int max, int scaleNum, bool reverse, int anchor, int height)
      {
                 // y moves up by 2 while the panel is drawn from y + 2, so the panel's top stays
                 // at the given y.
                 y = y - 2;
        
                if ((anchor & 4) != 0)
          x -= scaleNum * 2 + 3;
        else if ((anchor & 2) != 0)
          x -= ( scaleNum*2 + 3 ) / 2;
        g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB((byte) 0, (byte) 0, (byte) 0));
        g.FillRect((float) x, (float) (y + 2), (float) (scaleNum * 2 + 3), (float) (height - 4));
        // At height 8 or less no inner grey panel is drawn. y moves up 1 and height grows by 2 so
        // the columns (height - 8) still get some pixels: height 8 gives 2-pixel columns.
        if (height > 8)
        {
          g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB((byte) 64, (byte) 64, (byte) 64));
          g.FillRect((float) (x + 1), (float) (y + 3), (float) (scaleNum * 2 + 1), (float) (height - 6));
        }
        else
        {
          --y;
          height += 2;
        }
        int num1 = 0;
        int num2 = scaleNum;
        int num3 = 1;
        if (reverse)
        {
          num1 = scaleNum - 1;
          num2 = -1;
          num3 = -1;
        }
        // With max 100, scaleNum 10 and height 12, each column is worth 10 and 4 pixels tall.
        // Value 25 fills two columns fully (25*4/10 and 15*4/10 are capped at 4), the third 2
        // pixels and none after.
        int num4 = max / scaleNum;
        int val1 = value;
        for (int index = num1; index != num2; index += num3)
        {
          int num5 = height - 8;
          g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB((byte) 32, (byte) 32, (byte) 32));
          g.FillRect((float) (x + 2 + index * 2), (float) (y + 4), 1f, (float) num5);
          int val2 = val1 * num5 / num4;
          // The fill is capped at the full column height, and zero or negative remainders draw no
          // fill.
          int num6 = ClampMax(val2, num5);
          if (num6 > 0)
          {
            g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB((byte) 64, byte.MaxValue, (byte) 128));
            g.FillRect((float) (x + 2 + index * 2), (float) (y + 4 + num5 - num6), 1f, (float) num6);
          }
          val1 -= num4;
        }
      }

      /// <summary>
      /// Converts v to its decimal string and pads it to len with pad through
      /// StringUtil.FormatString.
      /// </summary>
      public static string Format(int v, int len, char pad)
      {
        return bririlin.unity.util.StringUtil.FormatString(java.lang.JString.ValueOf(v), len, pad);
      }

      /// <summary>
      /// Divides frame by BODY_PARAMS[seb][1], then wraps it by the sprite set's frame count. A
      /// divisor of 3 with 4 frames turns frame 14 into 4 and then 0.
      /// </summary>
      public int GetBodyFrame(int seb, int frame)
      {
        return frame / AppData.BODY_PARAMS[seb][1] % this.resBody_.seb[seb].GetMaxFrame();
      }

      /// <summary>
      /// Sums each chip model's nonzero upkeep_ times the number of entries in the map's
      /// modelTable_ for that model, then adds money_ for every entry in staves_.
      /// </summary>
      public int GetUpkeep()
      {
        int num1 = 0;
        for (int index = 0; index < this.chipModels_.Length; ++index)
        {
          if (this.chipModels_[index] != null && this.chipModels_[index].upkeep_ != 0)
            num1 += this.chipModels_[index].upkeep_ * this.map_.modelTable_[index].elementCount;
        }
        for (int index = 0; index < this.staves_.elementCount; ++index)
        {
          data.Character character = (data.Character) this.staves_.elementData[index];
          num1 += character.money_;
        }
        return num1;
      }

      /// <summary>
      /// Formats milliseconds as m:ss.cc, so 83456 gives "1:23.45". int.MaxValue returns a fixed
      /// string and -1 returns a dashed placeholder.
      /// </summary>
      public string GetTimeString(int time)
      {
        if (time == int.MaxValue)
          return "ﾘﾀｲｱ";
        if (time == -1)
          return "-:--:--";
        int v1 = time / 60000;
        int v2 = time % 60000 / 1000;
        int v3 = time % 1000 / 10;
        return java.lang.JString.ValueOf(v1) + ":" + AppData.Format(v2, 2, '0') + "." + AppData.Format(v3, 2, '0');
      }

      /// <summary>
      /// Effect records hold [0] type, [1..3] x, y and height, [4] frame counter and, in the longer
      /// records, [5..7] velocity. Type 0 records have only five slots and keep pixel coordinates.
      /// </summary>
      public void AddEffectDestructSmoke(int x, int y)
      {
        this.objects_.AddElement(new int[5]
        {
          0,
          x,
          y,
          0,
          0
        });
      }

      /// <summary>
      /// Positions and velocities are stored times 100 as fixed point, so a vx of 1.5 is kept as
      /// 150 and moves one and a half pixels per tick.
      /// </summary>
      public void AddEffectBlackSmoke(int x, int y, int h, float vx, float vy, float vh)
      {
        this.objects_.AddElement(new int[8]
        {
          1,
          x * 100,
          y * 100,
          h * 100,
          0,
          (int) (vx * 100f),
          (int) (vy * 100f),
          (int) (vh * 100f)
        });
      }

      /// <summary>
      /// Type 3 lives for twice seb[41]'s frame count, and the draw pass shows counter / 2, so each
      /// frame is held for two ticks.
      /// </summary>
      public void AddEffectSmoke(int x, int y, int h, float vx, float vy, float vh)
      {
        this.objects_.AddElement(new int[8]
        {
          3,
          x * 100,
          y * 100,
          h * 100,
          0,
          (int) (vx * 100f),
          (int) (vy * 100f),
          (int) (vh * 100f)
        });
      }

      /// <summary>
      /// Type 2 moves by its velocity each tick and is removed after seb[14]'s frame count.
      /// </summary>
      public void AddEffectExplosion(int x, int y, int h, float vx, float vy, float vh)
      {
        this.objects_.AddElement(new int[8]
        {
          2,
          x * 100,
          y * 100,
          h * 100,
          0,
          (int) (vx * 100f),
          (int) (vy * 100f),
          (int) (vh * 100f)
        });
      }

      /// <summary>
      /// Type 4 moves by its velocity each tick and is removed after seb[16]'s frame count.
      /// </summary>
      public void AddEffectSpark(int x, int y, int h, float vx, float vy, float vh)
      {
        this.objects_.AddElement(new int[8]
        {
          4,
          x * 100,
          y * 100,
          h * 100,
          0,
          (int) (vx * 100f),
          (int) (vy * 100f),
          (int) (vh * 100f)
        });
      }

      /// <summary>
      /// Type 5 keeps pixel coordinates with no velocity and is removed after seb[21]'s frame
      /// count.
      /// </summary>
      public void AddEffectDestructRun(int x, int y)
      {
        this.objects_.AddElement(new int[8]
        {
          5,
          x,
          y,
          0,
          0,
          0,
          0,
          0
        });
      }

      /// <summary>
      /// Type 6 keeps pixel coordinates with no velocity and is removed after seb[22]'s frame
      /// count.
      /// </summary>
      public void AddEffectDestructCarpenter(int x, int y)
      {
        this.objects_.AddElement(new int[8]
        {
          6,
          x,
          y,
          0,
          0,
          0,
          0,
          0
        });
      }

      /// <summary>
      /// Iterates backwards so that RemoveElementAt shifts only records already visited. Each
      /// handled type advances its counter; types 2, 3 and 4 also add their velocity to position in
      /// hundredths.
      /// </summary>
      public void UpdateEffect3D()
      {
        for (int index = this.objects_.elementCount - 1; index >= 0; --index)
        {
          int[] numArray = (int[]) this.objects_.elementData[index];
          int num1 = numArray[0];
          if (num1 == 0)
          {
            ++numArray[4];
          }
          else if (num1 == 2)
          {
            numArray[1] += numArray[5];
            numArray[2] += numArray[6];
            numArray[3] += numArray[7];
            ++numArray[4];
            if (numArray[4] >= this.resGame_.seb[14].GetMaxFrame())
              this.objects_.RemoveElementAt(index);
          }
          else if (num1 == 3)
          {
            numArray[1] += numArray[5];
            numArray[2] += numArray[6];
            numArray[3] += numArray[7];
            ++numArray[4];
            if (numArray[4] >= this.resGame_.seb[41].GetMaxFrame() * 2)
              this.objects_.RemoveElementAt(index);
          }
          else if (num1 == 4)
          {
            numArray[1] += numArray[5];
            numArray[2] += numArray[6];
            numArray[3] += numArray[7];
            ++numArray[4];
            if (numArray[4] >= this.resGame_.seb[16].GetMaxFrame())
              this.objects_.RemoveElementAt(index);
          }
          else if (num1 == 5)
          {
            ++numArray[4];
            if (numArray[4] >= this.resGame_.seb[21].GetMaxFrame())
              this.objects_.RemoveElementAt(index);
          }
          else if (num1 == 6)
          {
            ++numArray[4];
            if (numArray[4] >= this.resGame_.seb[22].GetMaxFrame())
              this.objects_.RemoveElementAt(index);
          }
        }
      }

      /// <summary>
      /// For each visible record, converts position to screen space, subtracts height from y to
      /// lift the sprite, and tests the sprite's bounding rectangle against clip, given as x, y, w,
      /// h. Records that overlap are passed to InsertGameObject. The depth value (ground y + 30) *
      /// 1000 ignores height, so rising smoke keeps its ordering. Stored x 12345, y 5000 and h 1000
      /// give screen 123, 40 and depth 80000. Records with a negative counter are not drawn.
      /// </summary>
      public void DrawEffect3D(int ofsX, int ofsY, int[] clip)
      {
        for (int index = 0; index < this.objects_.elementCount; ++index)
        {
          int[] numArray = (int[]) this.objects_.elementData[index];
          if (numArray[0] == 0)
          {
            if (numArray[4] < 0)
              continue;
          }
          else if (numArray[0] == 2)
          {
            if (numArray[4] < 0)
              continue;
            int a_1 = numArray[1] / 100;
            int num1 = (numArray[2] - numArray[3]) / 100;
            int num2 = numArray[2] / 100;
            int[] bbRectSeb = this.GetBRectSeb(this.resGame_.seb[14], a_1 + ofsX, num1 + ofsY, numArray[4]);
            if (bririlin.unity.math.BririlinMath.CheckHitRect(clip[0], clip[1], clip[2], clip[3], bbRectSeb[0], bbRectSeb[1], bbRectSeb[2], bbRectSeb[3]))
              this.InsertGameObject(0, 3, 0, (num2 + 30) * 1000, 14, numArray[4], a_1 + ofsX, num1 + ofsY, 0, -1, 255);
          }
          else if (numArray[0] == 3)
          {
            if (numArray[4] < 0)
              continue;
            int a_1 = numArray[1] / 100;
            int num1 = (numArray[2] - numArray[3]) / 100;
            int num2 = numArray[2] / 100;
            int[] bbRectSeb = this.GetBRectSeb(this.resGame_.seb[41], a_1 + ofsX, num1 + ofsY, numArray[4] / 2);
            if (bririlin.unity.math.BririlinMath.CheckHitRect(clip[0], clip[1], clip[2], clip[3], bbRectSeb[0], bbRectSeb[1], bbRectSeb[2], bbRectSeb[3]))
              this.InsertGameObject(0, 3, 0, (num2 + 30) * 1000, 41, numArray[4] / 2, a_1 + ofsX, num1 + ofsY, 0, -1, 255);
          }
          else if (numArray[0] == 4)
          {
            if (numArray[4] < 0)
              continue;
            int a_1 = numArray[1] / 100;
            int num1 = (numArray[2] - numArray[3]) / 100;
            int num2 = numArray[2] / 100;
            int[] bbRectSeb = this.GetBRectSeb(this.resGame_.seb[16], a_1 + ofsX, num1 + ofsY, numArray[4]);
            if (bririlin.unity.math.BririlinMath.CheckHitRect(clip[0], clip[1], clip[2], clip[3], bbRectSeb[0], bbRectSeb[1], bbRectSeb[2], bbRectSeb[3]))
              this.InsertGameObject(0, 3, 0, (num2 + 30) * 1000, 16, numArray[4], a_1 + ofsX, num1 + ofsY, 0, -1, 255);
          }
          else if (numArray[0] == 5)
          {
            if (numArray[4] < 0)
              continue;
            // Types 5 and 6 test the bounding rectangle at the unlifted y but draw at y minus
            // height; both coincide while height stays 0.
            int[] bbRectSeb = this.GetBRectSeb(this.resGame_.seb[21], numArray[1] + ofsX, numArray[2] + ofsY, numArray[4]);
            if (bririlin.unity.math.BririlinMath.CheckHitRect(clip[0], clip[1], clip[2], clip[3], bbRectSeb[0], bbRectSeb[1], bbRectSeb[2], bbRectSeb[3]))
              this.InsertGameObject(0, 3, 0, (numArray[2] + 30) * 1000, 21, numArray[4], numArray[1] + ofsX, numArray[2] - numArray[3] + ofsY, 0, -1, 255);
          }
          else if (numArray[0] == 6 && numArray[4] >= 0)
          {
            int[] bbRectSeb = this.GetBRectSeb(this.resGame_.seb[22], numArray[1] + ofsX, numArray[2] + ofsY, numArray[4]);
            if (bririlin.unity.math.BririlinMath.CheckHitRect(clip[0], clip[1], clip[2], clip[3], bbRectSeb[0], bbRectSeb[1], bbRectSeb[2], bbRectSeb[3]))
              this.InsertGameObject(0, 3, 0, (numArray[2] + 30) * 1000, 22, numArray[4], numArray[1] + ofsX, numArray[2] - numArray[3] + ofsY, 0, -1, 255);
          }
        }
      }

      /// <summary>
      /// Appends to the log in sysSave_.strs[10] and keeps only the last 1024 characters. It then
      /// saves system data, discarding any save failure, and finally prints when Config.PRINT is
      /// set.
      /// </summary>
      public void AddErrorLog(string log)
      {
        this.sysSave_.strs[10] += log;
        // A length of 1100 keeps the substring from index 76, the newest 1024 characters.
        if (java.lang.StringEx.Length(this.sysSave_.strs[10]) > 1024)
          this.sysSave_.strs[10] = java.lang.StringEx.SubstringJ(this.sysSave_.strs[10], java.lang.StringEx.Length(this.sysSave_.strs[10]) - 1024);
        try
        {
          this.SaveSystem();
        }
        catch (System.Exception)
        {
        }
        if (!bririlin.common.cfg.Config.PRINT)
          return;
        bririlin.unity.util.Log.Info(log, null);
      }

      /// <summary>
      /// Allocates every take array from the current table sizes first, so they exist and stay zero
      /// or false when the blob is empty. It then reads sysSave_.bins[2] in a fixed order: one byte
      /// per chip model, one short per character, one byte per ingredient, and an optional
      /// bit-packed flag section. The read order defines the blob layout, so reordering it or
      /// resizing the tables misaligns existing saves.
      /// </summary>
      public void LoadTakeData()
      {
        this.takeChips_ = new int[this.chipModels_.Length];
        this.takeFans_ = new int[this.characters_.Length];
        this.takeIngredients_ = new int[this.ingredientData_.Length];
        this.takeToppingAffinity_ = java.util.JTool.MakeArray<bool[][]>(this.ingredientData_.Length, this.ingredientData_.Length);
        this.takeFacilityItem_ = java.util.JTool.MakeArray<bool[][]>(this.chipModels_.Length, this.itemData_.Length);
        this.takeIngredientItem_ = java.util.JTool.MakeArray<bool[][]>(this.ingredientData_.Length, this.itemData_.Length);
        if (this.sysSave_.bins[2].Length == 0)
          return;
                
        java.io.ByteArrayInputStream byteArrayInputStream = null;
        try
        {
          byteArrayInputStream = new java.io.ByteArrayInputStream( this.sysSave_.bins[2] );
          
          for (int index = 0; index < this.takeChips_.Length; ++index){
            this.takeChips_[index] = bririlin.unity.util.StreamUtil.ReadByte(byteArrayInputStream);}
          for (int index = 0; index < this.takeFans_.Length; ++index){
            this.takeFans_[index] = bririlin.unity.util.StreamUtil.ReadShort(byteArrayInputStream);}
          for (int index = 0; index < this.takeIngredients_.Length; ++index){
            this.takeIngredients_[index] = bririlin.unity.util.StreamUtil.ReadByte(byteArrayInputStream);}
          // The flag section is optional, so a blob holding only the counts still loads. Any
          // failure inside it is swallowed, leaving the flags not yet read false.
          if (byteArrayInputStream.Available() > 0)
          {
              try
              {
                // Each byte expands to eight 0/1 entries, least significant bit first, so 0x05
                // becomes 1,0,1,0,0,0,0,0.
                byte[] numArray = bririlin.unity.util.StreamUtil.Read(byteArrayInputStream, true);
                java.io.ByteArrayOutputStream byteArrayOutputStream = new java.io.ByteArrayOutputStream();
                for (int index1 = 0; index1 < numArray.Length; ++index1)
                {
                  for (int index2 = 0; index2 < 8; ++index2)
                    bririlin.unity.util.StreamUtil.WriteByte(byteArrayOutputStream, (numArray[index1] & 1 << index2) != 0 ? (sbyte) 1 : (sbyte) 0);
                }
                byte[] buf = byteArrayOutputStream.ToByteArray();
                byteArrayOutputStream.Close();
                
                // index walks the expanded bits in the exact order of the three nested loops
                // below. The filters on type_, Check and category_ decide which pairs consume a
                // bit, so changing any filter or table order shifts every later flag.
                int index = 0;
                for (int i8 = 0; i8 < apdat_.ingredientData_.Length; ++i8)
                {
                  data.IngredientData ingredientData1 = apdat_.ingredientData_[i8];
                  if (ingredientData1.type_ == 0 && !ingredientData1.Check(2) && !ingredientData1.Check(4))
                  {
                    for (int i9 = 0; i9 < apdat_.ingredientData_.Length; ++i9)
                    {
                      data.IngredientData ingredientData2 = apdat_.ingredientData_[i9];
                      if (ingredientData2.type_ == 1) {
                        takeToppingAffinity_[i8][i9] = buf[index++] != 0;
                        }
                    }
                  }
                }
                for (int i10 = 0; i10 < apdat_.chipModels_.Length; ++i10)
                {
                  data.ChipModel chipModel = apdat_.chipModels_[i10];
                  if (chipModel != null && chipModel.Check(131072))
                  {
                    for (int i11 = 0; i11 < apdat_.itemData_.Length; ++i11)
                    {
                      data.ItemData itemData = apdat_.itemData_[i11];
                      if (itemData.category_ == 0) {
                        takeFacilityItem_[i10][i11] = buf[index++] != 0;
                      }
                    }
                  }
                }
                for (int i12 = 0; i12 < apdat_.ingredientData_.Length; ++i12)
                {
                  data.IngredientData ingredientData = apdat_.ingredientData_[i12];
                  if (ingredientData.type_ == 0 && !ingredientData.Check(2))
                  {
                    for (int i13 = 0; i13 < apdat_.itemData_.Length; ++i13)
                    {
                      data.ItemData itemData = apdat_.itemData_[i13];
                      if (itemData.category_ == 0) {
                        takeIngredientItem_[i12][i13] = buf[index++] != 0;
                        }
                    }
                  }
                }
              }
              catch (System.Exception)
              {
              }
          }
        }
        finally
        {
          // Exceptions thrown while reading the counts are not caught here and reach the caller,
          // but the stream is closed first.
          if (byteArrayInputStream != null)
            byteArrayInputStream.Close();
          byteArrayInputStream = null;
        }
      }
    }
}
