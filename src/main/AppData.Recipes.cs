/*
 * Recipe-related part of AppData: a customer task record serialized to streams, recipe images
 * backed either by their own image or by a cell of a shared atlas, and recipe upgrades.
 * UpdateRecipe recomputes a recipe's element points and affinities from current ingredient data,
 * applies the change to a clone and stores the clone back in recipes_, endorse_ or trialRecipe_.
 * It returns before, after and delta arrays built from recipeUpdate_* fields, which are reused on
 * every call. Further helpers scan for the highest-quality recipe, test note text and draw Seb
 * sprite frames scaled or tiled.
 */
using System;
using bririlin.unity.ui;
using bririlin.unity.util;
using data;
using game;

// アプリデータ
namespace main
{

    public partial class AppData
    {

        /// <summary>
        /// The parameterless constructor leaves chara_ at -1 and time_ at 0, and every constructor
        /// starts with start_ false.
        /// </summary>
        public class CustomerTask
        {
            public int time_;
            public int chara_;
            public bool start_;

            public CustomerTask()
            {
                chara_ = -1;
                start_ = false;
            }

            public CustomerTask(int chara)
            {
                chara_ = chara;
                start_ = false;
            }

            public CustomerTask(int chara, int time)
            {
                chara_ = chara;
                time_ = time;
                start_ = false;
            }

            /// <summary>
            /// Writes time_, chara_, start_ in that order; Deserialize reads the same order, so
            /// both must change together or saved streams stop matching.
            /// </summary>
            public void Serialize(java.io.OutputStream os)
            {
                StreamUtil.WriteInt(os, time_);
                StreamUtil.WriteInt(os, chara_);
                StreamUtil.WriteBoolean(os, start_);
            }

            public void Deserialize(java.io.InputStream stream)
            {
                time_ = StreamUtil.ReadInt(stream);
                chara_ = StreamUtil.ReadInt(stream);
                start_ = StreamUtil.ReadBoolean(stream);
            }
        }

        /// <summary>
        /// Indexes CHAIR_SEB directly, so a level outside its bounds throws
        /// IndexOutOfRangeException.
        /// </summary>
        public int GetChairSeb(int level)
        {
            return CHAIR_SEB[level];
        }

        // 料理画像
        public class RecipeImage
        {
            public long imageID_;
            public Recipe recipe_;
            public Image img_;
            public int x_;
            public int y_;
            public int check_;
            public int tu_;
            public int tv_;
            public int tw_;
            public int th_;

            public RecipeImage()
            {

            }

            /// <summary>
            /// The shared recipe atlas is never disposed here: only this image's cell (tu_, tv_,
            /// tw_, th_) is cleared to transparent, and its origin is added to recipeAtlasList_ so
            /// the cell can be reused. Any other image is disposed. Because img_ is nulled
            /// afterwards, a second call skips both branches.
            /// </summary>
            public void Dispose()
            {
                if (img_ != null)
                {
                    AppData apdat = AppData.GetInstance();
                    if (img_ == apdat.recipeAtlasImage_)
                    {
                        img_.Clear(tu_, tv_, tw_, th_, Graphics.GetColorOfRGB(0, 0, 0, 0));
                        apdat.recipeAtlasList_.Add(new int[] { tu_, tv_ });
                    }
                    else
                    {
                        img_.Dispose();
                    }
                }
                img_ = null;
                recipe_ = null;
            }
        }


        // 試作会メンバー数
        public int GetTrialPossibleMembers()
        {
            // Counts staves_ entries whose state_ is 1, walking only up to elementCount; an empty
            // list gives 0.
            int n = 0;
            for (int i = 0; i < apdat_.staves_.elementCount; i++)
            {
                Character c = (Character)apdat_.staves_.elementData[i];
                // 試作会メンバー
                if (c.state_ == 1) n++;
            }
            return n;
        }

        // レシピアップデート
        public int[][] UpdateRecipe(Recipe recipe)
        {
            // Returns null when nothing changed; otherwise it returns the shared
            // recipeUpdate_result array, whose contents the next call overwrites.
            int i, j;

            // エレメントUP準備
            int[] oldElements = recipeUpdate_oldElements;
            int[] nowElements = recipeUpdate_nowElements;
            int[] addElements = recipeUpdate_addElements;
            ArrayInit(oldElements, 0);
            ArrayInit(nowElements, 0);

            // 相性UP準備
            int[] oldAffinity = recipeUpdate_oldAffinity;
            int[] nowAffinity = recipeUpdate_nowAffinity;
            int[] addAffinity = recipeUpdate_addAffinity;
            ArrayInit(oldAffinity, 0);
            ArrayInit(nowAffinity, 0);

            // 味/値段更新準備
            int[] oldQualityPrice = recipeUpdate_oldQualityPrice;
            int[] nowQualityPrice = recipeUpdate_nowQualityPrice;
            int[] addQualityPrice = recipeUpdate_addQualityPrice;
            ArrayInit(oldQualityPrice, 0);
            ArrayInit(nowQualityPrice, 0);

            // メイン食材
            IngredientData mainIngredient = recipe.GetMainIngredientData();

            // エレメント取得
            for (i = 0; i < recipe.contents_.Length; i++)
            {
                for (j = 0; j < recipe.contents_[i].Length; j++)
                {
                    // A -1 entry is an empty slot and is skipped; any other value indexes
                    // ingredientData_.
                    if (recipe.contents_[i][j] == -1) continue;
                    IngredientData ing = apdat_.ingredientData_[recipe.contents_[i][j]];
                    int ratio = recipe.contentsRatio_[i][j];
                    // Assumes four elements per ingredient and per contentsElems_ entry.
                    for (int k = 0; k < 4; k++)
                    {
                        oldElements[k] += recipe.contentsElems_[i][j][k];
                        // Integer division truncates: an element value of 37 at ratio 50
                        // contributes 18. contentsElems_ is rewritten on the passed recipe before
                        // it is cloned below.
                        nowElements[k] += ing.elements_[k] * ratio / 100;
                        recipe.contentsElems_[i][j][k] = ing.elements_[k] * ratio / 100;
                    }
                }
            }

            // 相性取得
            System.Array.Copy(recipe.affinities_, 0, oldAffinity, 0, oldAffinity.Length);
            System.Array.Copy(mainIngredient.affinities_, 0, nowAffinity, 0, nowAffinity.Length);

            // 値段更新

            Recipe oldRecipe = recipe;
            // From here on, changes go to the clone; oldRecipe keeps the id used to match
            // trialRecipe_.
            recipe = recipe.Clone();

            ArrayInit(addElements, 0);
            ArrayInit(addQualityPrice, 0);

            // 味/値段表示取得
            oldQualityPrice[0] = recipe.qualityRank_;
            oldQualityPrice[1] = recipe.GetPrice();

            // エレメント適用
            int appliedQualityRankUp = 0;
            int appliedValueRankUp = 0;
            for (int k = 0; k < nowElements.Length; k++)
            {

                // 変化分
                addElements[k] = nowElements[k] - oldElements[k];

                // 変化分の適用
                int o = recipe.elementsPoint_[k] + addElements[k];

                // ランクアップ
                int u = 0;
                // Each step subtracts the threshold for the current rank and rereads it after the
                // increment. If the threshold were 100 at every rank, o = 250 at rank 5 would give
                // rank 7, o = 50 and u = 2. The loop stops at rank 30.
                while (recipe.elementRank_[k] < 30
                    && o >= recipe.GetRankUpPoint(k))
                {

                    o = o - recipe.GetRankUpPoint(k);
                    recipe.elementRank_[k]++;
                    ++u;
                }

                // ランクダウン
                while (o < 0)
                {
                    if (recipe.elementRank_[k] <= 1)
                    {
                        o = 0;
                    }
                    else
                    {
                        recipe.elementRank_[k]--;
                        o += recipe.GetRankUpPoint(k);
                        --u;
                    }
                }

                // カンスト処理
                if (recipe.elementRank_[k] >= 30)
                {
                    o = 0;
                }

                recipe.elementsPoint_[k] = o;
                // Net rank steps per element go into the quality rank or the value rank, depending
                // on IsQualityElement.
                if (Recipe.IsQualityElement(k)) appliedQualityRankUp += u;
                else appliedValueRankUp += u;
            }

            recipe.qualityRank_ += appliedQualityRankUp;
            recipe.valueRank_ += appliedValueRankUp;

            // 味/値段表示取得
            nowQualityPrice[0] = recipe.qualityRank_;
            nowQualityPrice[1] = recipe.GetPrice();
            addQualityPrice[0] = nowQualityPrice[0] - oldQualityPrice[0];
            addQualityPrice[1] = nowQualityPrice[1] - oldQualityPrice[1];

            // 相性適用
            ArrayInit(addAffinity, 0);
            bool affinityUpdated = false;
            for (int k = 0; k < nowAffinity.Length; k++)
            {
                // 相性変化分
                int additionalAffinity = nowAffinity[k] - oldAffinity[k];

                // 変化分の適用
                int n = Clamp(recipe.affinities_[k] + additionalAffinity, 0, 6);
                addAffinity[k] = n - recipe.affinities_[k];
                recipe.affinities_[k] = n;
                if (addAffinity[k] != 0) affinityUpdated = true;
            }

            // プレートの変更
            if (trialRecipe_ == null || trialRecipe_.id_ != oldRecipe.id_)
            {
                recipe.plate_ = Recipe.GetPlate(recipe.valueRank_);
            }

            // データ更新
            if (trialRecipe_ != null && trialRecipe_.id_ == oldRecipe.id_)
            {
                trialRecipe_ = recipe;
            }
            else
            {
                int[] n = apdat_.SearchRecipe(recipe.id_);
                if (n != null)
                {
                    apdat_.recipes_[n[0]].elementData[n[1]] = recipe;
                }
                for (int i1 = 0; i1 < apdat_.endorse_.Length; i1++)
                {
                    if (apdat_.endorse_[i1] != null && apdat_.endorse_[i1].id_ == recipe.id_)
                    {
                        apdat_.endorse_[i1] = recipe;
                    }
                }
            }

            // Tracks whether any element total changed, even if no rank moved.
            bool nowElementsUpdated = false;
            foreach (int x in addElements)
            {
                if (x != 0) nowElementsUpdated = true;
            }

            // No element change, no affinity change and no net rank step means nothing is
            // reported, although the stored recipe was still replaced above.
            if (!affinityUpdated && !nowElementsUpdated && appliedQualityRankUp == 0 && appliedValueRankUp == 0)
            {
                return null;
            }

            // 返却
            for (int k = 0; k < recipeUpdate_result.Length; k++)
            {
                recipeUpdate_result[k] = null;
            }
            recipeUpdate_result[0] = oldQualityPrice;
            recipeUpdate_result[1] = nowQualityPrice;
            // Slot 2 depends on net rank steps, not on whether the price itself moved.
            if (appliedQualityRankUp != 0 || appliedValueRankUp != 0)
            {
                recipeUpdate_result[2] = addQualityPrice;
            }
            recipeUpdate_result[3] = oldElements;
            recipeUpdate_result[4] = nowElements;
            if (nowElementsUpdated)
            {
                recipeUpdate_result[5] = addElements;
            }
            recipeUpdate_result[6] = oldAffinity;
            recipeUpdate_result[7] = nowAffinity;
            if (affinityUpdated)
            {
                recipeUpdate_result[8] = addAffinity;
            }
            return recipeUpdate_result;
        }

        // 最高レシピ計算
        public void UpdateBestRecipe()
        {

            // Starts from whatever bestRecipe_ already holds and replaces it only on a strictly
            // higher qualityRank_, so on a tie the earlier recipe is kept.
            for (int i = 0; i < recipes_.Length; i++)
            {
                for (int j = 0; j < recipes_[i].elementCount; j++)
                {
                    Recipe rcp = (Recipe)recipes_[i].elementData[j];
                    if (bestRecipe_ == null)
                    {
                        bestRecipe_ = rcp;
                    }
                    else if (bestRecipe_.qualityRank_ < rcp.qualityRank_)
                    {
                        bestRecipe_ = rcp;
                    }
                }
            }
        }

        /// <summary>
        /// Strips every &lt;...&gt; tag from a copy of the text and trims it. If nothing is left,
        /// or only "notes", it returns null; otherwise it returns src unchanged, tags included. For
        /// example, "&lt;b&gt;notes&lt;/b&gt;" gives null and "&lt;b&gt;hi&lt;/b&gt;" gives
        /// "&lt;b&gt;hi&lt;/b&gt;". A '&lt;' with no closing '&gt;' stops the stripping there. A
        /// null src throws NullReferenceException.
        /// </summary>
        public static string GetNotes(string src)
        {
            string s = src;
            while (true)
            {
                int n = s.IndexOf('<');
                if (n == -1)
                {
                    break;
                }
                int m = s.IndexOf('>', n);
                if (m == -1)
                {
                    break;
                }
                s = s.Substring(0, n) + s.Substring(m + 1);
            }
            s = s.Trim();
            if (s.Length == 0)
            {
                return null;
            }
            if (s.Equals("notes"))
            {
                return null;
            }
            return src;
        }

        /// <summary>
        /// Each sprite array is read as: [1] image index (negative values are skipped), [2..5]
        /// source rectangle, [6..7] offset from x, y. A width or height of -1 keeps the sprite's
        /// own source size.
        /// </summary>
        public void DrawSebScale(Graphics g, int x, int y, Seb seb, int frame, int width, int height) {
			bririlin.unity.ui.ResourceManager manager = seb.GetManager ();
			foreach (int[] i in seb.GetSprites(frame))
			{
				if (i[1] < 0) continue;
				int w = width;
				int h = height;
				if (w == -1)	w = i[4];
				if (h == -1)	h = i[5];
				Image img = manager.img[i[1]];
				g.DrawScaledImage( img, x + i[6], y + i[7], w, h, i[2], i[3], i[4], i[5]);
			}

		}
		/// <summary>
		/// Same as the overload above, but the source rectangle can also be overridden per field;
		/// -1 keeps that sprite's own value. The overrides apply to every sprite in the frame
		/// alike.
		/// </summary>
		public void DrawSebScale(Graphics g, int x, int y, int width , int height , Seb seb, int frame, int sx ,int sy ,int swidth ,int sheight) {
			bririlin.unity.ui.ResourceManager manager = seb.GetManager ();
			foreach (int[] i in seb.GetSprites(frame))
			{
				if (i[1] < 0) continue;
				int w =  ( width  == -1 ? i[4] : width ) ;
				int h =  ( height == -1 ? i[5] : height );
				int _x =  ( sx == -1 ? i[2] : sx  );
				int _y =  ( sy == -1 ? i[3] : sy  );
				int _w =  ( swidth == -1 ? i[4] : swidth  );
				int _h =  ( sheight == -1 ? i[5] : sheight ) ;
				Image img = manager.img[i[1]];
				g.DrawScaledImage( img, x + i[6], y + i[7], w, h, _x , _y , _w , _h );
			}

		}

		/// <summary>
		/// Tiles the frame with its bounding width c[2] and height c[3] as the step; -1 makes the
		/// area one tile wide or high. The clip cuts partial tiles at the far edges, and PopClip
		/// restores the clip that ClipRect pushed.
		/// </summary>
		public void DrawSebRepeat(Graphics g, int x, int y, Seb seb, int frame, int width, int height) {
			short[] c = seb.GetBoundingRect(frame);
			if (width == -1) width = c[2];
			if (height == -1) height = c[3];
			g.ClipRect(x, y, width, height, true);
			bririlin.unity.ui.ResourceManager manager = seb.GetManager ();
			for (int i = x; i < x + width; i += c[2]) {
				for (int j = y; j < y + height; j += c[3]) {
					seb.DrawFrame(g, i, j, manager.img, frame, -1);
				}
			}
			g.PopClip();
		}

	}
}
