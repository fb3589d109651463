/*
 * Holds one ingredient's fixed definition, parsed from a tab-separated row, together with its
 * per-save progress: discovery state, level, experience, element values, affinities, item use
 * counts and topping discoveries. Load fills the definition and builds a 31-row table of per-level
 * element values from main.AppData random draws. NewGame resets progress from the definition, and
 * Serialize and Deserialize write and read that progress in the same field order. The scoring
 * helpers turn element values into sums, judgment ratios from the JUDGEBASE and JUDGE_PARAM
 * tables, and a preview rank for an item's effect. Serialization reads type_ of the entries in
 * BaseData.apdat_.ingredientData_, so definitions must be loaded first.
 */
using java.lang;
using java.io;
using bririlin.unity.util;

namespace data
{
	public class IngredientData : BaseData
	{
		//PAINT
		public const int PAINT_IMG = 0;
		/// <summary>
		/// Index 2 of each paints_ row is multiplied by 100 in Load.
		/// </summary>
		public const int PAINT_HEIGHT = 1;
		public const int PAINT_PRIORITY = 2;
		public const int PAINT_MINI = 3;
		public const int PAINT_SHADOW = 4;
		public const int PAINT_PLATEPOS = 5;
		public const int PAINT_OFSX = 6;
		public const int PAINT_OFSY = 7;

		//FLAG
		public const int FLAG_INIT_FIND = 1 << 0;
		/// <summary>
		/// Bits tested with Check against flag_, which is read from the last column of the row;
		/// NewGame tests bit 1 to mark the ingredient found from the start.
		/// </summary>
		public const int FLAG_DISABLE = 1 << 1;
		public const int FLAG_SIDEMENU = 1 << 2;

		//STATE
		public const int STATE_UNFINDED = 0;
		/// <summary>
		/// ChangeState sets new_ only on the move from 0 to 1.
		/// </summary>
		public const int STATE_FINDED = 1;

		//TYPE
		public const int TYPE_MAIN = 0;
		/// <summary>
		/// Serialize and Deserialize write topping flags only for type 0 ingredients, and only at
		/// indexes of type 1 ingredients.
		/// </summary>
		public const int TYPE_SUB = 1;
		public const int TYPE_END = 2;

		//ELEMENT
		public const int ELEMENT_TASTE = 0;
		/// <summary>
		/// Indexes into elements_, the rows of elementsDefinition_ and the columns of levelStatus_;
		/// ELEMENT_END is the count, 4.
		/// </summary>
		public const int ELEMENT_TEXTURE = 1;
		public const int ELEMENT_FLAVOR = 2;
		public const int ELEMENT_LOOK = 3;
		public const int ELEMENT_END = 4;
		public static string[] ELEMENTNAME = { "旨味", "食感", "香り", "彩り"};

		// AFFINITY
		public static readonly int[] AFFINITY_RATIO = new int[]{ 10, 50, 100, 115, 125, 135, 150 };
		/// <summary>
		/// Each table has 7 entries, one for each affinity value 0 to AFFINITY_MAX; GetPowerupRank
		/// clamps affinity values to that range.
		/// </summary>
		public static readonly int[] AFFINITY_NUM = new int[]{ 2, 1, 0, 1, 2, 3, 4 };
		public static readonly int[] AFFINITY_SEB = new int[]{ 48, 48, 47, 47, 47, 47, 47 };
		public const int AFFINITY_MAX = 6;
		public static readonly string[] POPULARITY = new string[]{ "△", "○", "◎" };
		/// <summary>
		/// Indexes into POPULARITY.
		/// </summary>
		public const int POPULARITY_BAD = 0;
		public const int POPULARITY_NORMAL = 1;
		public const int POPULARITY_GOOD = 2;

		public static readonly string[] ENDORSEEFFNAMES = new string[]{ "男性", "女性", "子供", "若者", "中年", "年配" };
		/// <summary>
		/// Indexes into ENDORSEEFFNAMES, in the same order.
		/// </summary>
		public const int ENDORSEEFF_MALE = 0;
		public const int ENDORSEEFF_FEMALE = 1;
		public const int ENDORSEEFF_CHILD = 2;
		public const int ENDORSEEFF_YOUNG = 3;
		public const int ENDORSEEFF_MIDDLE = 4;
		public const int ENDORSEEFF_OLD = 5;		

		/// <summary>
		/// Six ranks, one for each of the six JUDGE_PARAM rows, whose index GetJudgmentRatio
		/// returns.
		/// </summary>
		public const int RANK_E = 0;
		public const int RANK_D = 1;
		public const int RANK_C = 2;
		public const int RANK_B = 3;
		public const int RANK_A = 4;
		public const int RANK_S = 5;

		/// <summary>
		/// GetLevelupData indexes this by level_.
		/// </summary>
		internal static readonly int[] LEVELUP_DATA = new int[]{ 0, 15, 50, 200, 400 };

		/// <summary>
		/// Column indexes of a JUDGE_PARAM row: the ratio range [MIN, MAX), then start and end
		/// values for the two outputs, (MIN1, MIN2) and (MAX1, MAX2).
		/// </summary>
		private const int JUDGEPARAM_RATIO_MIN = 0;
		private const int JUDGEPARAM_RATIO_MAX = 1;
		private const int JUDGEPARAM_RAND_MIN1 = 2;
		private const int JUDGEPARAM_RAND_MAX1 = 3;
		private const int JUDGEPARAM_RAND_MIN2 = 4;
		private const int JUDGEPARAM_RAND_MAX2 = 5;
		public const int LEVEL_MAX = 30;
		/// <summary>
		/// GetJudgmentRatio picks the first row whose column 1 exceeds the ratio; the last row is
		/// considered only in the ingredient's best season.
		/// </summary>
		private static readonly int[][] JUDGE_PARAM = new int[][]{
			new int[]{ -200, -100, 20, 40, 30, 50 },
			new int[]{ -100, 0, 70, 100, 90, 105 },
			new int[]{ 0, 50, 100, 103, 105, 105 },
			new int[]{ 50, 100, 105, 108, 110, 110 },
			new int[]{ 100, 150, 110, 115, 120, 120 },
			new int[]{ 150, 200, 120, 125, 130, 130 },
		};
		/// <summary>
		/// Judge-power thresholds; each band crossed adds 100 to the judgment ratio, with partial
		/// credit inside the band that is reached.
		/// </summary>
		private static readonly int[] JUDGEBASE = new int[]{ 0, 50, 100, 160, 240, 310, 380, 450, 520 };
		/// <summary>
		/// Shared scratch copy that each GetJudgmentRatio call overwrites, so the best-season
		/// reduction never builds up across calls.
		/// </summary>
		private static int[] judgeBase_ = new int[JUDGEBASE.Length];

		/// <summary>
		/// Indexed by GetToppingRank, which is topping + 2, so toppings -2 to 2 give -40 to 40.
		/// </summary>
		public static readonly int[] TOPPINGBONUS = new int[]{ -40, -20, 0, 20, 40 };

		public static readonly string[] TOPPINGRANK_NAME = new string[]{ "×", "△", "‐", "○", "◎" };

		public string name_;

		public string omit_;

		public string[] namingWord_;

		public int[] namingPriority_;

		public int type_;

		/// <summary>
		/// Five slots, one per cook type; a slot stays null when the row has no paint for that
		/// type, which is what CheckUse tests.
		/// </summary>
		public int[][] paints_;

		public int cookDifficulty_;

		public int judgeDifficulty_;

		/// <summary>
		/// One row per element: column 0 is the starting value, and column 1 plus 30 is the soft
		/// cap used in GetPowerupRank.
		/// </summary>
		public int[][] elementsDefinition_;

		/// <summary>
		/// Eight starting affinities, indexed as age * 2 + gender (see GetAffinity).
		/// </summary>
		public int[] affinitiesDefinition_;

		public int devcost_;

		public int[] topping_;

		/// <summary>
		/// Indexed by the season that GetSeason returns; true marks a best season.
		/// </summary>
		public bool[] season_;

		public int endorseEffect_;

		public string explain_;

		public string notes_;

		/// <summary>
		/// GetJudgmentRatio returns this same array on every call, so callers must copy it before
		/// calling again.
		/// </summary>
		private int[] getJudgmentRatio_tmp = new int[3];

		public int[] elements_;

		public int[] affinities_;

		public int state_;

		public bool new_;

		public int level_;

		public int experience_;

		/// <summary>
		/// Use counts indexed by item id, stored as single bytes; GetPowerupRank weakens element
		/// effects by each prior use.
		/// </summary>
		public int[] itemUseNum_;

		public int mainViewCook_;

		public bool[] itemUseFind_;

		/// <summary>
		/// Deserialize fills this array without creating it, so NewGame must run before loading a
		/// save.
		/// </summary>
		public bool[] toppingFind_;

		/// <summary>
		/// 31 rows by 4 elements, so rows 1 to 30 match levels; row 0 stays zero.
		/// </summary>
		public int[][] levelStatus_;

		/// <summary>
		/// Static [before, after] pairs that GetPowerupRank reuses, one per element; the affinities
		/// table has one per affinity.
		/// </summary>
		private static int[][] getPowerupRank_elements = java.util.JTool.MakeArray<int[][]>(new int[]{4, 2});

		private static int[][] getPowerupRank_affinities = java.util.JTool.MakeArray<int[][]>(new int[]{8, 2});

		/// <summary>
		/// Indexed by the GetPowerupRank result, 0 to 3.
		/// </summary>
		public static readonly string[] POWERUP_RANK_NAME = new string[]{ "×", "‐", "○", "◎" };

		public IngredientData()
		{
		}

		public IngredientData(int no, string src)
		{
			this.id_ = no;
			this.Load(src);
		}

		public void Load(string src)
		{
			int idx = 0;
			// Columns are consumed strictly in order through idx, so the row layout must match
			// this sequence exactly.
			string[] cols = StringUtil.Split(src, "\t");
			this.name_ = cols[idx++];
			this.omit_ = cols[idx++];
			this.namingWord_ = new string[2];
			this.namingPriority_ = new int[2];
			this.namingWord_[0] = cols[idx++];
			this.namingPriority_[0] = JInteger.ParseInt(cols[idx++]);
			this.namingWord_[1] = cols[idx++];
			this.namingPriority_[1] = JInteger.ParseInt(cols[idx++]);
			this.type_ = JInteger.ParseInt(cols[idx++]);
			// In each paint row, the first value is the cook type and the rest is the paint data.
			int[][] paintDefs = main.AppData.GetInt2Array(cols[idx++]);
			this.cookDifficulty_ = JInteger.ParseInt(cols[idx++]);
			this.judgeDifficulty_ = JInteger.ParseInt(cols[idx++]);
			this.elementsDefinition_ = main.AppData.GetInt2Array(cols[idx++]);
			this.affinitiesDefinition_ = main.AppData.GetIntArray(cols[idx++]);
			this.devcost_ = JInteger.ParseInt(cols[idx++]);
			this.topping_ = main.AppData.GetIntArray(cols[idx++]);
			int[] seasonFlags = main.AppData.GetIntArray(cols[idx++]);
			this.season_ = new bool[seasonFlags.Length];
			for (int i = 0; i < this.season_.Length; i++)
			{
				this.season_[i] = (seasonFlags[i] > 0);
			}
			this.endorseEffect_ = JInteger.ParseInt(cols[idx++]);
			this.explain_ = cols[idx++];
			this.notes_ = main.AppData.GetNotes(cols[idx++]);
			this.flag_ = JInteger.ParseInt(cols[idx++]);
			// Outside Japanese mode, the first paint row of the ingredient named "Fruit Gelatin"
			// gets cook type 4; this is done before the copy below, so its data lands in slot 4.
			bool notJapanese = !form.MyFormBase.Jp();
			if (notJapanese && this.name_.Equals("Fruit Gelatin"))
			{
				paintDefs[0][0] = 4;
			}
			this.paints_ = new int[5][];
			for (int j = 0; j < paintDefs.Length; j++)
			{
				int[] paintDef = paintDefs[j];
				int cookType = paintDef[0];
				this.paints_[cookType] = new int[paintDef.Length - 1];
				JSystem.Arraycopy(paintDef, 1, this.paints_[cookType], 0, this.paints_[cookType].Length);
				// Scales the priority entry (PAINT_PRIORITY) by 100.
				this.paints_[cookType][2] *= 100;
			}
			// mainViewCook_ becomes the lowest cook type that has paint data; if there is none, it
			// keeps its earlier value.
			for (int k = 0; k < 5; k++)
			{
				if (this.CheckUse(k))
				{
					this.mainViewCook_ = k;
					break;
				}
			}
			// The level table below is built from main.AppData.Random draws made right after
			// Randomize receives this ingredient's id.
			main.AppData.Randomize(this.id_);
			this.levelStatus_ = java.util.JTool.MakeArray<int[][]>(new int[]{31, 4});
			// Row 1, level 1, holds the starting element values.
			for (int l = 0; l < this.levelStatus_[1].Length; l++)
			{
				this.levelStatus_[1][l] = this.elementsDefinition_[l][0];
			}
			// Each level copies the previous row, then adds 6 + Random(5) single points, each to a
			// randomly chosen element column, so values never fall from one level to the next.
			for (int m = 2; m < this.levelStatus_.Length; m++)
			{
				int[] prevStatus = this.levelStatus_[m - 1];
				int[] status = this.levelStatus_[m];
				JSystem.Arraycopy(prevStatus, 0, status, 0, prevStatus.Length);
				int bonusCount = 6 + main.AppData.Random(5);
				for (int n = 0; n < bonusCount; n++)
				{
					status[main.AppData.Random(status.Length)]++;
				}
			}
		}

		public void ChangeState(int state)
		{
			// The regular-recipe update runs on every state change, including the reset to 0 in
			// NewGame.
			if (this.state_ == 0 && state == 1)
			{
				this.new_ = true;
			}
			this.state_ = state;
			data.BaseData.apdat_.UpdateRegularRecipe();
		}

		public void NewGame()
		{
			this.state_ = 0;
			this.new_ = false;
			this.level_ = 1;
			// Per-item arrays are sized from the current item list, so item data must be loaded
			// first.
			this.itemUseNum_ = new int[data.BaseData.apdat_.itemData_.Length];
			this.itemUseFind_ = new bool[data.BaseData.apdat_.itemData_.Length];
			this.elements_ = new int[4];
			this.affinities_ = new int[8];
			this.toppingFind_ = new bool[this.topping_.Length];
			this.experience_ = 0;
			for (int i = 0; i < this.elements_.Length; i++)
			{
				this.elements_[i] = this.elementsDefinition_[i][0];
			}
			for (int j = 0; j < this.affinities_.Length; j++)
			{
				this.affinities_[j] = this.affinitiesDefinition_[j];
			}
			// Resets to state 0 first, so an ingredient flagged for initial discovery goes through
			// the 0-to-1 move and is marked new.
			this.ChangeState(0);
			bool initFind = this.Check(1);
			if (initFind)
			{
				this.ChangeState(1);
			}
		}

		/// <summary>
		/// Reads fields in exactly the order Serialize writes them; the item count comes from the
		/// stream, while element and affinity counts are fixed at 4 and 8.
		/// </summary>
		public void Deserialize(InputStream stream)
		{
			this.state_ = StreamUtil.ReadByte(stream);
			this.new_ = StreamUtil.ReadBoolean(stream);
			this.level_ = StreamUtil.ReadByte(stream);
			this.experience_ = StreamUtil.ReadShort(stream);
			this.itemUseNum_ = new int[StreamUtil.ReadByte(stream)];
			for (int i = 0; i < this.itemUseNum_.Length; i++)
			{
				this.itemUseNum_[i] = StreamUtil.ReadByte(stream);
			}
			this.elements_ = new int[4];
			for (int j = 0; j < this.elements_.Length; j++)
			{
				this.elements_[j] = StreamUtil.ReadShort(stream);
			}
			this.affinities_ = new int[8];
			for (int k = 0; k < this.affinities_.Length; k++)
			{
				this.affinities_[k] = StreamUtil.ReadByte(stream);
			}
			if (this.type_ == 0)
			{
				for (int l = 0; l < this.toppingFind_.Length; l++)
				{
					bool isSub = data.BaseData.apdat_.ingredientData_[l].type_ == 1;
					if (isSub)
					{
						this.toppingFind_[l] = StreamUtil.ReadBoolean(stream);
					}
				}
			}
		}

		/// <summary>
		/// Values are narrowed as they are written: state, level, item use counts and affinities to
		/// a signed byte, experience and elements to a short; larger values wrap.
		/// </summary>
		public void Serialize(OutputStream os)
		{
			StreamUtil.WriteByte(os, (sbyte)this.state_);
			StreamUtil.WriteBoolean(os, this.new_);
			StreamUtil.WriteByte(os, (sbyte)this.level_);
			StreamUtil.WriteShort(os, (short)this.experience_);
			StreamUtil.WriteByte(os, (sbyte)this.itemUseNum_.Length);
			for (int i = 0; i < this.itemUseNum_.Length; i++)
			{
				StreamUtil.WriteByte(os, (sbyte)this.itemUseNum_[i]);
			}
			for (int j = 0; j < this.elements_.Length; j++)
			{
				StreamUtil.WriteShort(os, (short)this.elements_[j]);
			}
			for (int k = 0; k < this.affinities_.Length; k++)
			{
				StreamUtil.WriteByte(os, (sbyte)this.affinities_[k]);
			}
			if (this.type_ == 0)
			{
				for (int l = 0; l < this.toppingFind_.Length; l++)
				{
					bool isSub = data.BaseData.apdat_.ingredientData_[l].type_ == 1;
					if (isSub)
					{
						StreamUtil.WriteBoolean(os, this.toppingFind_[l]);
					}
				}
			}
		}

		public int GetAffinity(int age, int gender)
		{
			// For example, age 2 and gender 1 read index 5.
			return this.affinities_[age * 2 + gender];
		}

		public bool CheckUse(int cookType)
		{
			return this.paints_[cookType] != null;
		}

		public int GetDevelopCost()
		{
			return this.GetDevelopCost(this.level_);
		}

		/// <summary>
		/// Returns devcost_ for any level.
		/// </summary>
		public int GetDevelopCost(int level)
		{
			return this.devcost_;
		}

		public int GetMainDevelopCost()
		{
			return this.GetMainDevelopCost(this.level_);
		}

		/// <summary>
		/// Returns 0 for any level.
		/// </summary>
		public int GetMainDevelopCost(int level)
		{
			return 0;
		}

		public int GetQualityPoints()
		{
			// Sums the elements that Recipe.IsQualityElement accepts; GetValuePoints sums the
			// rest, so the two together cover all four.
			int total = 0;
			for (int i = 0; i < 4; i++)
			{
				bool isQuality = game.Recipe.IsQualityElement(i);
				if (isQuality)
				{
					total += this.elements_[i];
				}
			}
			return total;
		}

		public int GetValuePoints()
		{
			int total = 0;
			for (int i = 0; i < 4; i++)
			{
				bool isValue = !game.Recipe.IsQualityElement(i);
				if (isValue)
				{
					total += this.elements_[i];
				}
			}
			return total;
		}

		public int GetLevelupData()
		{
			bool isMax = this.CheckLevelMax();
			int result;
			if (isMax)
			{
				// At max level this returns -1 in place of a LEVELUP_DATA entry.
				result = -1;
			}
			else
			{
				result = IngredientData.LEVELUP_DATA[this.level_];
			}
			return result;
		}

		public bool CheckLevelMax()
		{
			return this.level_ > 30;
		}

		public int[] GetJudgmentRatio(int judgeRank, bool practice)
		{
			// Uses the judge power of the current trial staff.
			int judgePower = data.BaseData.apdat_.GetJudgePower(data.BaseData.apdat_.trialStaves_);
			return this.GetJudgmentRatio(judgeRank, judgePower, practice);
		}

		public int[] GetJudgmentRatio(int judgeRank, int judgePower, bool practice)
		{
			int power = judgePower;
			bool bestSeason = this.CheckBestSeason();
			IngredientData.judgeBase_ = main.AppData.ArrayCopy(IngredientData.JUDGEBASE);
			if (bestSeason)
			{
				for (int i = 0; i < IngredientData.judgeBase_.Length; i++)
				{
					// In the best season, each threshold is cut to 90% minus 20 + 5i, floored at
					// 0; for example, 100 at i = 2 becomes 60, so the same power reaches a higher
					// ratio.
					IngredientData.judgeBase_[i] = main.AppData.ClampMin(IngredientData.judgeBase_[i] * 90 / 100 - (20 + i * 5), 0);
				}
			}
			// Starts 100 lower for each rank step. For example, with rank 0, power 30 and no best
			// season: -100, then +100 for the j = -1 step, then 30 * 100 / 50 = 60 inside the 0–50
			// band, giving 60.
			int ratio = -100 * (judgeRank + 1);
			for (int j = -1; j < IngredientData.judgeBase_.Length - 1; j++)
			{
				int lower = 0;
				int upper = IngredientData.judgeBase_[j + 1];
				if (j != -1)
				{
					lower = IngredientData.judgeBase_[j];
				}
				if (power < upper)
				{
					ratio += (power - lower) * 100 / (upper - lower);
					break;
				}
				ratio += 100;
			}
			int paramCount = IngredientData.JUDGE_PARAM.Length - 1;
			if (this.CheckBestSeason())
			{
				paramCount = IngredientData.JUDGE_PARAM.Length;
			}
			// Continuing the example, ratio 60 first falls below row 3's maximum of 100; it
			// becomes 60 - 50 = 10, and Easing is given (105, 110) and (108, 110) over width 50 at
			// position 10, with rank 3.
			for (int k = 0; k < paramCount; k++)
			{
				int[] param = IngredientData.JUDGE_PARAM[k];
				if (ratio < param[1])
				{
					ratio -= param[0];
					this.getJudgmentRatio_tmp[0] = bririlin.unity.graph.Graph.Easing(param[2], param[4], param[1] - param[0], ratio, 0);
					this.getJudgmentRatio_tmp[1] = bririlin.unity.graph.Graph.Easing(param[3], param[5], param[1] - param[0], ratio, 0);
					this.getJudgmentRatio_tmp[2] = k;
					return this.getJudgmentRatio_tmp;
				}
			}
			// A ratio at or above the last allowed row's maximum returns that row's end values and
			// index.
			int last = paramCount - 1;
			this.getJudgmentRatio_tmp[0] = IngredientData.JUDGE_PARAM[last][4];
			this.getJudgmentRatio_tmp[1] = IngredientData.JUDGE_PARAM[last][5];
			this.getJudgmentRatio_tmp[2] = last;
			return this.getJudgmentRatio_tmp;
		}

		public int GetJudgmentRank(int judgeRank, bool practice)
		{
			int[] judgmentRatio = this.GetJudgmentRatio(judgeRank, practice);
			return judgmentRatio[2];
		}

		public int GetJudgmentRank(int judgeRank, int judgePower, bool practice)
		{
			int[] judgmentRatio = this.GetJudgmentRatio(judgeRank, judgePower, practice);
			return judgmentRatio[2];
		}

		public bool CheckBestSeason()
		{
			main.AppData instance = main.AppData.GetInstance();
			// The season is taken from save_.ints[2] through GetSeason.
			return this.season_[instance.GetSeason(instance.save_.ints[2])];
		}

		public int GetAdditionalElementRank(int elementType)
		{
			// Halves the element value and bands it. For example, 70 becomes 35, which gives rank
			// 2; the result is always 0 to 4.
			int value = this.elements_[elementType] * 50 / 100;
			int result;
			if (value < 10)
			{
				result = 0;
			}
			else if (value < 30)
			{
				result = 1;
			}
			else if (value < 60)
			{
				result = 2;
			}
			else if (value < 90)
			{
				result = 3;
			}
			else
			{
				result = 4;
			}
			return result;
		}

		public static int GetToppingBonus(int topping)
		{
			// For example, topping 1 gives rank 3 and a bonus of 20.
			int toppingRank = IngredientData.GetToppingRank(topping);
			return IngredientData.TOPPINGBONUS[toppingRank];
		}

		public static int GetToppingRank(int topping)
		{
			return 2 + topping;
		}

		public int GetPowerupRank(ItemData item)
		{
			// Previews an item's effect without changing elements_ or affinities_. Effect rows are
			// [code, amount] for this ingredient's id, and effects may be null.
			int[][] effects = item.useEffectIngredient_[this.id_];
			int[][] elements = IngredientData.getPowerupRank_elements;
			for (int i = 0; i < elements.Length; i++)
			{
				int value = this.elements_[i];
				elements[i][1] = value;
				elements[i][0] = value;
			}
			int[][] affinities = IngredientData.getPowerupRank_affinities;
			for (int j = 0; j < affinities.Length; j++)
			{
				int value = this.affinities_[j];
				affinities[j][1] = value;
				affinities[j][0] = value;
			}
			int useNum = this.itemUseNum_[item.id_];
			for (int k = 0; effects != null && k < effects.Length; k++)
			{
				int effectType = effects[k][0];
				int index = 0;
				int amount = 0;
				if (1 < effects[k].Length)
				{
					amount = effects[k][1];
				}
				switch (effectType)
				{
				case 3:
				case 4:
				case 5:
				case 6:
				{
					// Unless the item has flag bit 8, the amount shrinks to 75% for each earlier
					// use, with integer division: 20 used twice becomes 15, then 11.
					if (!item.Check(8))
					{
						for (int l = 0; l < useNum; l++)
						{
							amount = amount * 75 / 100;
						}
					}
					index = effectType - 3;
					elements[index][1] = main.AppData.ClampMin(elements[index][1] + amount, 0);
					break;
				}
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
				case 13:
				case 14:
				case 15:
				{
					// Affinity effects apply only if this item was never used on the ingredient,
					// and the result is clamped to 0–6.
					if (useNum <= 0)
					{
						index = effectType - 8;
						affinities[index][1] = main.AppData.Clamp(affinities[index][1] + amount, 0, 6);
					}
					break;
				}
				}
			}
			for (int m = 0; m < elements.Length; m++)
			{
				if (elements[m][0] < elements[m][1])
				{
					int current = this.elements_[m];
					// Gains past the element's definition value + 30 count half. For example,
					// current 80, limit 90 and gain 20 allow 10 + 10 / 2 = 15.
					int limit = this.elementsDefinition_[m][1] + 30;
					int gain = elements[m][1] - elements[m][0];
					if (current + gain > limit)
					{
						int allowed = main.AppData.ClampMin(limit - current, 0);
						allowed += (gain - allowed) / 2;
						elements[m][1] = elements[m][0] + allowed;
					}
				}
			}
			bool unchanged = true;
			int before = 0;
			// after starts at 1, so diff is the total change + 1. A total change of -1 to 3 gives
			// 2, a drop of 2 or more gives 0, 4 or more gives 3, and 1 means no element changed.
			int after = 1;
			for (int n = 0; n < elements.Length; n++)
			{
				if (elements[n][0] != elements[n][1])
				{
					unchanged = false;
				}
				before += elements[n][0];
				after += elements[n][1];
			}
			int diff = after - before;
			int result;
			if (unchanged)
			{
				result = 1;
			}
			else if (diff < 0)
			{
				result = 0;
			}
			else if (diff <= 4)
			{
				result = 2;
			}
			else
			{
				result = 3;
			}
			return result;
		}

		public int GetNextExp()
		{
			bool isMax = this.level_ >= 30;
			int result;
			if (isMax)
			{
				result = -1;
			}
			else
			{
				// For example, level 5 needs 60; from level 30 on, the result is -1.
				result = 10 + this.level_ * 10;
			}
			return result;
		}

		// ENDORSE (endorseEffect_ の値, ENDORSEEFFNAMES の順)
		public const int ENDORSE_MAN = 0;
		public const int ENDORSE_WOMAN = 1;
		public const int ENDORSE_KID = 2;
		public const int ENDORSE_YOUNG = 3;
		public const int ENDORSE_ADULT = 4;
		public const int ENDORSE_ELD = 5;

		// 旬 (季節の数)
		public const int AVAILABILITY_END = 4;

		// NAMING (namingWord_ / namingPriority_ の番号)
		public const int NAMING_0 = 0;
		public const int NAMING_1 = 1;
	}
}
