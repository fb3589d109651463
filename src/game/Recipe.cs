/*
 * Models a sushi recipe: which ingredients fill each slot, the four element scores and ranks they
 * produce, and the price, plate, cooking speed, customer affinities and seasons derived from them.
 * Create builds a recipe from an ingredient layout. It sums ingredient elements, turns those
 * points into ranks with GetRankUpPoint, and then derives plate and cook speed. GetPrice, GetPlate
 * and GetAutoNaming read those results later. Every instance reads ingredient, cook type and
 * regular recipe tables from the static apdat_, which _init fills on first construction. Serialize
 * and Deserialize must keep the same field order, and Deserialize needs the AppData serialize
 * buffers loaded so info_ can be looked up by index.
 */
using System;

using bririlin.unity.util;

using java.io;
using java.lang;
using java.util;
using main;
using data;
using form;

namespace game
{
	public class Recipe
	{
		/// <summary>
		/// Name width in full-width characters; GetAutoNaming doubles it into a byte budget of 14.
		/// </summary>
		public const int NAME_WMAX = 7;

		/// <summary>
		/// Indices into info_, which has INFO_END entries.
		/// </summary>
		public const int INFO_SALES = 0;

		public const int INFO_PROFIT = 1;
	
		public const int INFO_TOTAL_SALES = 2;
	
		public const int INFO_TOTAL_PROFIT = 3;
	
		public const int INFO_TOTAL_PROVIDE = 4;
	
		public const int INFO_TOTAL_COOK = 5;
	
		public const int INFO_END = 6;

		/// <summary>
		/// Display names indexed by the ELEMENT_ constants; ELEMENTNAME_OMIT holds the
		/// one-character forms in the same order.
		/// </summary>
		public readonly static string[] ELEMENTNAME =
		{
			"旨味",
			"食感",
			"香り",
			"彩り",
		};
		
		public readonly static string[] ELEMENTNAME_OMIT =
		{
			"旨",
			"食",
			"香",
			"彩",
		};

		/// <summary>
		/// ELEMENT_TASTE and ELEMENT_TEXTURE are the quality elements in IsQualityElement; the
		/// other two raise valueRank_ instead of qualityRank_.
		/// </summary>
		public const int ELEMENT_TASTE = 0; // 旨味
		
		public const int ELEMENT_TEXTURE = 1; // 食感
		
		public const int ELEMENT_FLAVOR = 2; // 香り
		
		public const int ELEMENT_LOOK = 3; // 彩り
		
		public const int ELEMENT_END = 4;

		// 皿
		internal readonly static int[] PLATE_VALUE = { 0, 2, 6, 10, 15, 20, 25, 30, 35 };

		public const int NEWNOTICE_WAIT = 1200;

		public const int NEWNOTICE_PROVIDE_SUB = 600;

		//
		// 静的メンバ
		//
		internal static AppData apdat_;

		/// <summary>
		/// Percentages Create gives extra slots in the first row: 30 when the slot repeats the main
		/// ingredient, 50 for any other ingredient.
		/// </summary>
		public const int ADDITINALRATIO_MAIN = 30;
		
		public const int ADDITINALRATIO_OTHER = 50;
		
		//
		// 制作できる最大ランク
		//
		public const int ELEMENTRANK_MAX = 30;

		/// <summary>
		/// A negative id_ marks a non-original recipe (see CheckOriginal); Deserialize maps it to
		/// regularRecipeData_ index -id_ - 1, so -1 maps to 0.
		/// </summary>
		public int id_;

		public string name_;

		/// <summary>
		/// Index into apdat_.cookTypeData_; -1 makes GetCookTypeData return null.
		/// </summary>
		public int cookType_;

		//
		// コンテンツレシピ
		//
		public int[][] contents_;

		//
		// コンテンツの混ざり具合
		//
		public int[][] contentsRank_;

		//
		// コンテンツの混ざり具合
		//
		public int[][] contentsRatio_;

		//
		// コンテンツのエレメント値
		//
		public int[][][] contentsElems_;

		/// <summary>
		/// Plate tier from GetPlate(valueRank_), from 0 to 8 for positive ranks.
		/// </summary>
		public int plate_;

		public int judgeScore_;

		/// <summary>
		/// Points left over toward the next rank of each element after Create's rank-up loop;
		/// GetTotalElementPoint adds the spent points back.
		/// </summary>
		public int[] elementsPoint_;

		/// <summary>
		/// Start at 1 from _init and rise by one per rank-up, up to ELEMENTRANK_MAX.
		/// </summary>
		public int[] elementRank_;
		
		/// <summary>
		/// Indexed by customer type, laid out as age * CUSTOMER_TYPE_SEX_NUM + gender; defaults to
		/// 2 and is copied from the main ingredient in Create.
		/// </summary>
		public int[] affinities_;

		/// <summary>
		/// One flag per availability period, copied from the main ingredient; CheckBestSeason reads
		/// the entry for the current period.
		/// </summary>
		public bool[] season_;

		//
		// 新フレーバー
		//
		public bool new_;

		//
		// 新フレーバー解説ウェイト
		//
		public int newNoticeWait_;

		/// <summary>
		/// Both start at 1; each quality-element rank-up raises qualityRank_, each other rank-up
		/// raises valueRank_, and valueRank_ drives price and plate.
		/// </summary>
		public int qualityRank_;
		
		public int valueRank_;

		//
		// 調理難易度
		//
		public int cookDifficulty_;
		
		/// <summary>
		/// Set by UpdateCookSpeedRank from cookDifficulty_; GetCookSpeedDifference subtracts it in
		/// steps of 100.
		/// </summary>
		public int cookSpeedRank_;

		public int tmp_;

		/// <summary>
		/// Holds this recipe's INFO_ values; Serialize writes it as an index obtained through
		/// AppData rather than inline.
		/// </summary>
		public int[] info_;

		/**
		 * コンストラクタ
		 */
		public Recipe()
		{
			_init();
		}

		/**
		 * コンストラクタ
		 */
		public Recipe(Recipe src)
		{
			_init();

			// Copy writes into the arrays _init has just created, so _init has to run first.
			Copy(src);
		}
		
		private static int[][] getResemble_check = JTool.MakeArray<int[][]>(2, 8);
		
		private static int[] getResemble_num = new int[2];
		
		/// <summary>
		/// COOK_SPEED_RANK holds cook-difficulty thresholds; UpdateCookSpeedRank stops at
		/// COOK_SPEED_RANK_MAX - 1, so assigned ranks go no higher than 5.
		/// </summary>
		internal static readonly int COOK_SPEED_RANK_MAX = 6;
		internal static readonly int[] COOK_SPEED_RANK = { 0, 30, 60, 90, 120, 150, 180, 210, 240 };

		/**
		 * 初期化
		 */
		internal void _init()
		{
			// Loads the shared AppData once; later static and instance methods rely on apdat_
			// being set.
			if (Recipe.apdat_ == null) Recipe.apdat_ = AppData.GetInstance();

			name_ = string.Empty;

			elementsPoint_ = new int[ELEMENT_END];

            elementRank_ = new int[ELEMENT_END];
            // Every element begins at rank 1 and every customer type at affinity 2.
            AppData.ArrayInit(elementRank_, 1);

			affinities_ = new int[Const.CUSTOMER_TYPE_END];
            AppData.ArrayInit(affinities_, 2);

			qualityRank_ = 1;
			valueRank_ = 1;

			cookType_ = data.CookTypeData.NIGIRI;

			// Two ingredient rows, each left empty until Create or Deserialize sizes them;
			// Deserialize takes its row count from this outer length.
			contents_ = JTool.MakeArray<int[][]>(2, 0);
			contentsRank_ = JTool.MakeArray<int[][]>(2, 0);
			contentsRatio_ = JTool.MakeArray<int[][]>(2, 0);
			contentsElems_ = JTool.MakeArray<int[][][]>(2, 0);
			info_ = new int[Recipe.INFO_END];

			season_ = new bool[IngredientData.AVAILABILITY_END];

			new_ = false;
			cookDifficulty_ = 0;
			cookSpeedRank_ = 0;
		}

		/**
		 * コピー
		 */
		public void Copy(Recipe src)
		{
			// Scalars are copied directly; info_ is assigned by reference, so both recipes then
			// share one info array.
			id_ = src.id_;
			name_ = src.name_;
			cookType_ = src.cookType_;
			plate_ = src.plate_;
			qualityRank_ = src.qualityRank_;
			valueRank_ = src.valueRank_;
			cookDifficulty_ = src.cookDifficulty_;
			cookSpeedRank_ = src.cookSpeedRank_;
			
			newNoticeWait_ = src.newNoticeWait_;
			
			info_ = src.info_;
			judgeScore_ = src.judgeScore_;
			// The ingredient tables are replaced through AppData.ArrayCopy, while the fixed-size
			// arrays below are copied into this recipe's own arrays using this recipe's lengths.
			contents_ = AppData.ArrayCopy(src.contents_);
			contentsRank_ = AppData.ArrayCopy(src.contentsRank_);
			contentsRatio_ = AppData.ArrayCopy(src.contentsRatio_);
			contentsElems_ = AppData.ArrayCopy(src.contentsElems_);
			JSystem.Arraycopy(src.affinities_, 0, affinities_, 0, affinities_.Length);
			JSystem.Arraycopy(src.season_, 0, season_, 0, season_.Length);
			JSystem.Arraycopy(src.elementsPoint_, 0, elementsPoint_, 0, elementsPoint_.Length);
			JSystem.Arraycopy(src.elementRank_, 0, elementRank_, 0, elementRank_.Length);
		}
		
		/**
		 * クローン
		 */
		public Recipe Clone()
		{
			// Gives the same result as the copy constructor.
			Recipe recipe = new Recipe();
			recipe.Copy(this);
			
			return recipe;
		}

		/**
		 * シリアライズ
		 */
		public void Serialize(OutputStream os)
		{
			// Writes the fixed fields first, then for each ingredient row its slot count followed
			// by the id, rank, ratio and element values of each slot; Deserialize reads in exactly
			// this order.
			StreamUtil.WriteInt(os, id_);
			StreamUtil.WriteString(os, name_);
			StreamUtil.WriteInt(os, cookType_);
			StreamUtil.WriteInt(os, qualityRank_);
			StreamUtil.WriteInt(os, valueRank_);
			StreamUtil.WriteInt(os, plate_);
			StreamUtil.WriteInt(os, cookDifficulty_);
			StreamUtil.WriteInt(os, cookSpeedRank_);
			StreamUtil.WriteInt(os, judgeScore_);

			for (int i = 0; i < contents_.Length; i ++)
			{
				StreamUtil.WriteInt(os, contents_[i].Length);
				for (int j = 0; j < contents_[i].Length; j ++)
				{
					StreamUtil.WriteInt(os, contents_[i][j]);
					StreamUtil.WriteInt(os, contentsRank_[i][j]);
					StreamUtil.WriteInt(os, contentsRatio_[i][j]);
					// The per-slot element count is not written; Deserialize assumes ELEMENT_END
					// values per slot.
					for (int k = 0; k < contentsElems_[i][j].Length; k ++)
					{
						StreamUtil.WriteInt(os, contentsElems_[i][j][k]);
					}
				}
			}
			
			// エレメント値
			for (int i = 0; i < ELEMENT_END; i ++)
			{
				StreamUtil.WriteInt(os, elementsPoint_[i]);
				StreamUtil.WriteInt(os, elementRank_[i]);
			}

			// 客層親和
			for (int i = 0; i < affinities_.Length; i ++)
			{
				StreamUtil.WriteInt(os, affinities_[i]);
			}

			// 季節
			for (int i = 0; i < season_.Length; i ++)
			{
				StreamUtil.WriteBoolean(os, season_[i]);
			}

			// 実績情報
			StreamUtil.WriteInt(os, apdat_.GetRecipeSerializeInfoId(info_));
			
			StreamUtil.WriteInt(os, newNoticeWait_);
			StreamUtil.WriteBoolean(os, new_);
		}

		/**
		 * デシリアライズ
		 */
		public void Deserialize(InputStream stream)
		{
			id_ = StreamUtil.ReadInt(stream);
			name_ = StreamUtil.ReadString(stream);
			cookType_ = StreamUtil.ReadInt(stream);
			qualityRank_ = StreamUtil.ReadInt(stream);
			valueRank_ = StreamUtil.ReadInt(stream);
			plate_ = StreamUtil.ReadInt(stream);
			cookDifficulty_ = StreamUtil.ReadInt(stream);
			cookSpeedRank_ = StreamUtil.ReadInt(stream);
			judgeScore_ = StreamUtil.ReadInt(stream);

			// The row count comes from contents_ as sized by _init, not from the stream, so both
			// sides must agree on two rows.
			for (int i = 0; i < contents_.Length; i ++)
			{
				int num = StreamUtil.ReadInt(stream);
				contents_[i] = new int[num];
				contentsRank_[i] = new int[num];
				contentsRatio_[i] = new int[num];
				// Each slot gets ELEMENT_END element values, matching what Serialize wrote.
				contentsElems_[i] = JTool.MakeArray<int[][]>(num, ELEMENT_END);
				for (int j = 0; j < contents_[i].Length; j ++)
				{
					contents_[i][j] = StreamUtil.ReadInt(stream);
					contentsRank_[i][j] = StreamUtil.ReadInt(stream);
					contentsRatio_[i][j] = StreamUtil.ReadInt(stream);
					for (int k = 0; k < contentsElems_[i][j].Length; k ++)
					{
						contentsElems_[i][j][k] = StreamUtil.ReadInt(stream);
					}
				}
			}
			
			// エレメント値
			for (int i = 0; i < ELEMENT_END; i ++)
			{
				elementsPoint_[i] = StreamUtil.ReadInt(stream);
				elementRank_[i] = StreamUtil.ReadInt(stream);
			}

			// 客層親和
			for (int i = 0; i < affinities_.Length; i ++)
			{
				affinities_[i] = StreamUtil.ReadInt(stream);
			}

			// 季節
			for (int i = 0; i < season_.Length; i ++)
			{
				season_[i] = StreamUtil.ReadBoolean(stream);
			}

			// 実績情報
			int index = StreamUtil.ReadInt(stream);
			// info_ is looked up by the index Serialize wrote, so recipeInfoSerializeBuffer_ must
			// already hold the same entries in the same order.
			info_ = (int[])apdat_.recipeInfoSerializeBuffer_.elementData[index];
			
			newNoticeWait_ = StreamUtil.ReadInt(stream);
			new_ = StreamUtil.ReadBoolean(stream);
			
			// 漢字30バイトまでで制限
			if (StringEx.Length(name_) > 30) 
			{
				// Caps the name at 30 as measured by StringEx.Length.
				name_ = StringEx.SubstringJ(name_, 0, 30);
			}

			// Non-original recipes take their name and cook type from the regular recipe table;
			// id_ -3 reads entry 2, and a null entry keeps the stored values.
			if (CheckOriginal() == false)
			{
				int index2 = -id_ -1;
				RegularRecipeData rrdat = apdat_.regularRecipeData_[index2];
				if (rrdat != null)
				{
					name_ = rrdat.name_;
					cookType_ = rrdat.cookType_;
				}
			}
		}

		/**
		 * 客層親和を取得
		 */
		public int GetNeeds(int age, int gender)
		{
			// Affinities are laid out age-major: each age group holds CUSTOMER_TYPE_SEX_NUM
			// consecutive gender entries.
			return affinities_[age * Const.CUSTOMER_TYPE_SEX_NUM + gender];
		}

		/**
		 * 客層親和を設定
		 */
		public void SetNeeds(int age, int gender, int value)
		{
			affinities_[age * Const.CUSTOMER_TYPE_SEX_NUM + gender] = value;
		}

		/**
		 * 客層親和を取得
		 */
		public static int GetNeeds(int[] needs, int age, int gender)
		{
			// Same age-major layout as the instance overloads, applied to an array the caller
			// passes in.
			return needs[age * Const.CUSTOMER_TYPE_SEX_NUM + gender];
		}

		/**
		 * 客層親和を設定
		 */
		public static void SetNeeds(int[] needs, int age, int gender, int value)
		{
			needs[age * Const.CUSTOMER_TYPE_SEX_NUM + gender] = value;
		}

		public bool CheckBestSeason()
		{
			AppData apdat = AppData.GetInstance();

			// The season comes from AppData.GetSeason applied to save_.ints[2], and the result
			// indexes season_.
			int season = apdat.GetSeason(apdat.save_.ints[2]);
			
			return  season_[season];
		}
		
		public int GetPrice()
		{
			return GetPrice(true);
		}
		
		/// <summary>
		/// With checkSeason false the seasonal doubling is skipped.
		/// </summary>
		public int GetPrice(bool checkSeason)
		{
			bool bestSeason = false;
			
			if (checkSeason == true)
			{
				bestSeason = CheckBestSeason();
			}
			
			return GetPrice(valueRank_, bestSeason);
		}
		
		/// <summary>
		/// Returns the index just below the first PLATE_VALUE threshold above valueRank. A
		/// valueRank of 1 gives 0, 7 gives 2, and 35 or more gives 8. A negative valueRank returns
		/// -1.
		/// </summary>
		public static int GetPlate(int valueRank)
		{
			for (int i = 0; i < PLATE_VALUE.Length; i ++)
			{
				if (valueRank < PLATE_VALUE[i])
				{
					return i - 1;
				}
			}
			
			return PLATE_VALUE.Length -1;
		}

		public static int GetPrice(int valueRank, bool bestSeason)
		{
			int price = GetPrice(valueRank);
			
			if (bestSeason == true)
			{
				// Doubles the price and rounds down to a multiple of 50; a base of 300 becomes
				// 600.
				price = price * 2 / 50 * 50;
			}
			
			return price;
		}

		public static int GetPrice(int valueRank)
		{
			// Rank 1 gives the base price of 300. Each rank above it adds 200 for the first five
			// steps, 150 for the next five, 100 for the next five and 50 after that. For rank 8,
			// the seven steps give 5 * 200 + 2 * 150, so 300 + 1000 + 300 = 1600.
			valueRank --;

			
			int price = 300;
			
			price += AppData.ClampMax(valueRank, 5) * 200;
			valueRank = AppData.ClampMin(valueRank - 5, 0);

			price += AppData.ClampMax(valueRank, 5) * 150;
			valueRank = AppData.ClampMin(valueRank - 5, 0);

			price += AppData.ClampMax(valueRank, 5) * 100;
			valueRank = AppData.ClampMin(valueRank - 5, 0);
			
			price += valueRank * 50;

			return price;
		}
		
		public string GetAutoNaming()
		{
			return GetAutoNaming(false);
		}
		
		/// <summary>
		/// Builds a name from the ingredients and adds a cook-type word that fits the byte budget.
		/// It then appends a number until no recipe in apdat.recipes_ already uses the name.
		/// </summary>
		public string GetAutoNaming(bool trial)
		{
			AppData apdat = AppData.GetInstance();
			
			// 材料全解析
			FastVector ingredients = new FastVector();
			// Collects filled slots row by row, so the first element is the ingredient at
			// contents_[0][0] when that slot is filled.
			for (int i = 0; i < contents_.Length; i ++)
			{
				for (int j = 0; j < contents_[i].Length; j ++)
				{
					if (contents_[i][j] != -1)
					{
						ingredients.AddElement(Recipe.apdat_.ingredientData_[contents_[i][j]]);
					}
				}
			}
			
			IngredientData mainIngredient = GetMainIngredientData();
			
			string namingWord = string.Empty;
			// No ingredients give a fixed default word; a single ingredient uses the main
			// ingredient's omit_.
			if (ingredients.elementCount == 0)
			{
				namingWord = "酢飯";
			}
			else if (ingredients.elementCount == 1)
			{
				namingWord = mainIngredient.omit_;
			}
			else
			{
				int[] names = { -1, -1 };
				// The main ingredient takes the first naming position when its namingPriority_ for
				// NAMING_1 is 0, otherwise the second; the other position is filled below.
				if (mainIngredient.namingPriority_[IngredientData.NAMING_1] == 0)
				{
					names[IngredientData.NAMING_0] = mainIngredient.id_;
				}
				else
				{
					names[IngredientData.NAMING_1] = mainIngredient.id_;
				}

				// Drops the main ingredient so only the other ingredients compete for the
				// remaining position.
				ingredients.RemoveElementAt(0);

				int type = 0;
				// type is the naming position still empty.
				if (names[IngredientData.NAMING_0] == -1)
				{
					type = IngredientData.NAMING_0;
				}
				else
				{
					type = IngredientData.NAMING_1;
				}

				int topPriority = int.MinValue;
				for (int i = 0; i < ingredients.elementCount; i ++)
				{
					IngredientData id = (IngredientData)ingredients.elementData[i];

					if (StringEx.Length(id.namingWord_[type]) == 0)
					{
						continue;
					}
					
					if (topPriority < id.namingPriority_[type])
					{
						topPriority = id.namingPriority_[type];
					}
				}

				// A random ingredient among those with a naming word for that position fills it;
				// if none has one, the position stays -1.
				FastVector sameNameIngs = new FastVector();
				for (int i = 0; i < ingredients.elementCount; i ++)
				{
					IngredientData id = (IngredientData)ingredients.elementData[i];
					if (StringEx.Length(id.namingWord_[type]) > 0)
					{
						sameNameIngs.AddElement(new JInteger(id.id_));
					}
				}

				if (sameNameIngs.elementCount > 0)
				{
					int rnd = AppData.Random(sameNameIngs.elementCount);
					names[type] = ((JInteger)sameNameIngs.elementData[rnd]).IntValue();
				}

				// With one position filled, the name is that ingredient's full name_. With both
				// filled, the first position's NAMING_0 word is joined to the second's NAMING_1
				// word.
				if (names[IngredientData.NAMING_0] == -1 && names[IngredientData.NAMING_1] != -1)
				{
					namingWord = apdat.ingredientData_[names[IngredientData.NAMING_1]].name_;
				}
				else if (names[IngredientData.NAMING_0] != -1 && names[IngredientData.NAMING_1] == -1)
				{
					namingWord = apdat.ingredientData_[names[IngredientData.NAMING_0]].name_;
				}
				else if (names[IngredientData.NAMING_0] == -1 && names[IngredientData.NAMING_1] == -1)
				{
					namingWord = "酢飯";
				}
				else
				{
					namingWord = apdat.ingredientData_[names[IngredientData.NAMING_0]].namingWord_[IngredientData.NAMING_0] 
						+ apdat.ingredientData_[names[IngredientData.NAMING_1]].namingWord_[IngredientData.NAMING_1];
				}
			}

			// The budget is measured in bytes from StringEx.GetBytes against NAME_WMAX * 2 = 14; a
			// 6-byte word leaves 8.
			int len = StringEx.GetBytes(namingWord).Length;
			int remainedLen = NAME_WMAX *2 - len;

			for (int i = 0; ; i ++)
			{
				int wmax = remainedLen;
				
				// From the second attempt on, one byte is reserved for the appended number.
				if (i > 0)
				{
					wmax --;
				}
				
				string typeWord = string.Empty;
				// Gunkan and maki names get the two-character word when 4 bytes remain, the
				// one-character word when 2 remain, and nothing below that; other cook types get
				// no word.
				if (cookType_ == data.CookTypeData.GUNKAN)
				{
					if (wmax >= 4)
					{
						typeWord = "軍艦";
					}
					else if (wmax >= 2)
					{
						typeWord = "艦";
					}
				}
				else if (cookType_ == data.CookTypeData.MAKI)
				{
					if (wmax >= 4)
					{
						typeWord = "巻き";
					}
					else if (wmax >= 2)
					{
						typeWord = "巻";
					}
				}

				if (StringEx.Length(typeWord) > 0)
				{
					typeWord = " " + MyFormBase.LT(typeWord);
				}

				string name = MyFormBase.LT(namingWord) + typeWord;

				if (i > 0)
				{
					name += JString.ValueOf(i);
				}

				bool ok = true;
				// Scans every recipe list, and an exact name match rejects this attempt so the
				// loop tries the next number. The method only returns once a name is unused.
				for (int j = 0; j < apdat.recipes_.Length && ok; j ++)
				{
					for (int k = 0; k < apdat.recipes_[j].elementCount; k ++)
					{
						Recipe recipe = (Recipe)apdat.recipes_[j].elementData[k];
						if (recipe.name_.Equals(name) == true)
						{
							ok = false;
							break;
						}
					}
				}
				
				if (ok == true)
				{
					return name;
				}
			}
		}
		
		public int GetRankUpPoint(int elementType)
		{
			return GetRankUpPoint(cookType_, elementType, elementRank_[elementType]);
		}
		
		public int GetRankUpPoint(int elementType, int rank)
		{
			return GetRankUpPoint(cookType_, elementType, rank);
		}
		
		/// <summary>
		/// The base cost is 10 + rank + rank / 2, and maki and nigiri then weight it by element
		/// kind. Rank 4 gives 16, which becomes 32 for a maki quality element and 12 for its other
		/// elements, with nigiri reversed. Ranks at ELEMENTRANK_MAX or above return -1.
		/// </summary>
		public static int GetRankUpPoint(int cookType, int elementType, int rank)
		{
			if (rank >= ELEMENTRANK_MAX)
			{
				return -1;
			}
			
			int point = 10 + rank + rank / 2;
			
			if (cookType == data.CookTypeData.MAKI)
			{
				if (Recipe.IsQualityElement(elementType) == true)
				{
					point = point * 200 / 100;
				}
				else
				{
					point = point * 75  / 100;
				}
			}

			if (cookType == data.CookTypeData.NIGIRI)
			{
				if (Recipe.IsQualityElement(elementType) == true)
				{
					point = point * 75  / 100;
				}
				else
				{
					point = point * 200 / 100;
				}
			}

			// Gunkan and cook types 3 and 4 leave the base point unchanged.
			if (cookType == data.CookTypeData.GUNKAN)
			{
				if (Recipe.IsQualityElement(elementType) == true)
				{
					point = point * 100  / 100;
				}
				else
				{
					point = point * 100 / 100;
				}
			}

			if (cookType == 3)
			{
				if (Recipe.IsQualityElement(elementType) == true)
				{
					point = point * 100  / 100;
				}
				else
				{
					point = point * 100 / 100;
				}
			}

			if (cookType == 4)
			{
				if (Recipe.IsQualityElement(elementType) == true)
				{
					point = point * 100  / 100;
				}
				else
				{
					point = point * 100 / 100;
				}
			}
			
			return point;
		}
		
		public int GetDevelopCost()
		{
			return GetDevelopCost(cookType_, contents_);
		}
		
		/// <summary>
		/// The slot at row 0, index 0 is charged the main-ingredient development cost. Every other
		/// filled slot is charged the normal cost, and -1 slots cost nothing.
		/// </summary>
		public static int GetDevelopCost(int cookType, int[][] contents)
		{
			AppData apdat = AppData.GetInstance();

			int cost = 0;
			for (int i = 0; i < contents.Length; i ++)
			{
				for (int j = 0; j < contents[i].Length; j ++)
				{
					if (contents[i][j] == -1)
					{
						continue;
					}
					
					IngredientData ingredient = apdat.ingredientData_[contents[i][j]];
					if (i == 0 && j == 0)
					{
						cost += ingredient.GetMainDevelopCost();
					}
					else
					{
						cost += ingredient.GetDevelopCost();
					}
				}
			}

			return cost;
		}

		public int GetMainIngredient()
		{
			// Returns -1 when the main slot is empty; assumes row 0 has at least one slot.
			return contents_[0][0];
		}

		public IngredientData GetMainIngredientData()
		{
			// Returns null when row 0 has no slots or its first slot is -1.
			if (contents_[0].Length == 0 
				|| contents_[0][0] == -1)
			{
				return null;
			}
			return apdat_.ingredientData_[contents_[0][0]];
		}

		public static bool IsQualityElement(int elementType)
		{
			// Taste and texture are quality elements; flavor and look count toward value.
			if (elementType == ELEMENT_TASTE 
				|| elementType == ELEMENT_TEXTURE)
			{
				return true;
			}
			
			return false;
		}
		
		//
		// 食べ物としての一致を計算
		//
		public int GetResembleRatio(Recipe recipe)
		{
			int[][] check = Recipe.getResemble_check;
			int[] num = Recipe.getResemble_num;
			num[0] = num[1] = 0;
			
			int maxNum = 0;
			
			for (int i = 0; i < 2; i ++)
			{
				Recipe r = (i == 0)? this: recipe;
				
				check[i][num[i] ++] = r.cookType_;
				
				int[] ns = r.contents_[0];
				for (int j = 0; j < ns.Length; j ++)
				{
					int c = ns[j];
					if (c != -1)
					{
						check[i][num[i] ++] = c;
					}
				}
				
				if (maxNum < num[i])
				{
					maxNum = num[i];
				}
			}

			return 0;
		}

		public CookTypeData GetCookTypeData()
		{
			// -1 means no cook type and yields null.
			if (cookType_ == -1)
			{
				return null;
			}
			
			AppData apdat = AppData.GetInstance();
			return apdat.cookTypeData_[cookType_];
		}

		public int GetAffinityBonus(Character chara)
		{
			// The rank indexes IngredientData.AFFINITY_RATIO, so the bonus is that table's entry.
			int rank = GetAffinityRank(chara);
			
			int ratio = IngredientData.AFFINITY_RATIO[rank];
			
			return ratio;
		}
		
		public int GetAffinityRank(Character chara)
		{
			int sex = chara.GetCustomerType();
			// Clamped to the last AFFINITY_RATIO index so high affinities reuse the top ratio.
			int rank = AppData.ClampMax(affinities_[sex], IngredientData.AFFINITY_RATIO.Length - 1);
			return rank;
		}

		/// <summary>
		/// Needs contesnts to have at least as many rows as contents_, and a filled main slot at
		/// [0][0], because the main ingredient's data is read without a check.
		/// </summary>
		public static Recipe Create(int cookType, int[][] contesnts)
		{
			Recipe recipe = new Recipe();
			
			CookTypeData ctd = apdat_.cookTypeData_[cookType];
			recipe.cookType_ = ctd.id_;

			for (int i = 0; i < recipe.contents_.Length; i ++)
			{
				// Each filled slot starts at mix rank 2 and ratio 100, and contentsElems_ stores
				// the ingredient's elements scaled by that ratio.
				recipe.contents_[i] = AppData.ArrayCopy(contesnts[i]);
				recipe.contentsRank_[i] = new int[recipe.contents_[i].Length];
				recipe.contentsRatio_[i] = new int[recipe.contents_[i].Length];
				recipe.contentsElems_[i] = JTool.MakeArray<int[][]>(recipe.contents_[i].Length, Recipe.ELEMENT_END);
				for (int j = 0; j < recipe.contents_[i].Length; j ++)
				{
					if (recipe.contents_[i][j] == -1) continue;
					
					recipe.contentsRank_[i][j] = 2;
					recipe.contentsRatio_[i][j] = 100;
					// In the first row, extra slots that repeat the main ingredient get 30 percent
					// and others get 50; an element of 20 at 50 percent stores 10.
					if (i == 0 && j != 0)
					{
						IngredientData ingredient = apdat_.ingredientData_[recipe.contents_[i][j]];
						if (recipe.GetMainIngredient() == ingredient.id_)
						{
							recipe.contentsRatio_[i][j] = ADDITINALRATIO_MAIN;
						}
						else
						{
							recipe.contentsRatio_[i][j] = ADDITINALRATIO_OTHER;
						}
					}

					IngredientData contentsIngredient = apdat_.ingredientData_[recipe.contents_[i][j]];
					for (int k = 0; k < Recipe.ELEMENT_END; k ++)
					{
						recipe.contentsElems_[i][j][k] =  contentsIngredient.elements_[k] * recipe.contentsRatio_[i][j] / 100;
					}
				}
			}
			
			IngredientData mainIngredient = apdat_.ingredientData_[recipe.contents_[0][0]];

			// エレメント
			for (int i = 0; i < recipe.contents_.Length; i ++)
			{
				// elementsPoint_ sums each filled slot's full elements_, not the ratio-scaled
				// contentsElems_.
				for (int j = 0; j < recipe.contents_[i].Length; j ++)
				{
					if (recipe.contents_[i][j] == -1)
					{
						continue;
					}
					
					IngredientData ingredient = apdat_.ingredientData_[recipe.contents_[i][j]];
					
					for (int k = 0; k < ingredient.elements_.Length; k ++)
					{
						recipe.elementsPoint_[k] += ingredient.elements_[k];
					}
				}
			}

			// Affinities and season flags come only from the main ingredient.
			JSystem.Arraycopy(mainIngredient.affinities_, 0, recipe.affinities_, 0, mainIngredient.affinities_.Length);
			for (int i = 0; i < mainIngredient.season_.Length; i ++)
			{
				recipe.season_[i] = mainIngredient.season_[i];
			}
			
			// エレメント チェック
			for (int i = 0; i < recipe.elementsPoint_.Length; i ++)
			{
				// Once the retry brings an element to ELEMENTRANK_MAX, its leftover points are
				// discarded.
				if (recipe.elementRank_[i] >= Recipe.ELEMENTRANK_MAX)
				{
					recipe.elementsPoint_[i] = 0;
				}
				else
				{
					// Each pass pays one rank-up and then steps i back, so the same element is
					// tried again until its points fall short. A nigiri taste total of 40 from
					// rank 1 pays costs of 8, 9, 10 and 12. That leaves 1 point at rank 5, short
					// of the next cost of 12, and qualityRank_ rises by 4.
					int rankUpPoint = recipe.GetRankUpPoint(i, recipe.elementRank_[i]);
					
					if (recipe.elementsPoint_[i] < rankUpPoint)
					{
						continue;
					}
					else
					{
						recipe.elementsPoint_[i] -= rankUpPoint;
						recipe.elementRank_[i] ++;
						
						if (Recipe.IsQualityElement(i) == true)
						{
							recipe.qualityRank_ ++;
						}
						else
						{
							recipe.valueRank_ ++;
						}
						--i;
					}
				}
			}

			// 皿
			recipe.plate_ = GetPlate(recipe.valueRank_);

			// 調理難易度
			recipe.cookDifficulty_ = 0;
			// Cook difficulty is the plain sum over filled slots, which UpdateCookSpeedRank then
			// turns into cookSpeedRank_.
			for (int i = 0; i < recipe.contents_.Length; i ++)
			{
				for (int j = 0; j < recipe.contents_[i].Length; j ++)
				{
					if (recipe.contents_[i][j] == -1)
					{
						continue;
					}
					
					IngredientData ingredient = apdat_.ingredientData_[recipe.contents_[i][j]];
					
					recipe.cookDifficulty_ += ingredient.cookDifficulty_;
				}
			}
			
			// 調理スピードランク
			recipe.UpdateCookSpeedRank();
			
			return recipe;
		}
		
		// 正規フレーバーかどうか
		public bool CheckOriginal()
		{
			return id_ >= 0;
		}
		
		// 調理スピード更新
		public void UpdateCookSpeedRank()
		{
			cookSpeedRank_ = 0;
			
			cookSpeedRank_ = 0;
			// The rank rises past each threshold the difficulty reaches and stops at
			// COOK_SPEED_RANK_MAX - 1 = 5. Difficulty 75 passes 0, 30 and 60 and stops at 3.
			// Difficulty 0 gives 1 because the first threshold is 0.
			while (cookSpeedRank_ < COOK_SPEED_RANK_MAX -1)
			{
				if (cookDifficulty_ < COOK_SPEED_RANK[cookSpeedRank_])
				{
					break;
				}
				cookSpeedRank_ ++;
			}
		}
		
		// 調理スピードから時間を計算
		public static int GetCookSpeedDifference(
			int rank,
			int cook)
		{
			int time = 0;
			// Finds the first threshold above cook and interpolates from the one below in
			// hundredths, then subtracts rank * 100. Cook 75 lies between 60 and 90, giving 300 +
			// 15 * 100 / 30 = 350, and rank 3 brings the result to 50.
			for (int i = 0; i < COOK_SPEED_RANK.Length; i ++)
			{
				if (cook < COOK_SPEED_RANK[i])
				{
					int base1 = COOK_SPEED_RANK[i] - COOK_SPEED_RANK[i -1];
					cook -= COOK_SPEED_RANK[i -1];
					time = i * 100 + cook * 100 / base1;
					break;
				}
			}
			
			// A cook at or above the last threshold (240) gives COOK_SPEED_RANK.Length * 100 =
			// 900. For smaller values, cook has already been reduced below the step width, so this
			// branch is not taken.
			if (cook >= COOK_SPEED_RANK[COOK_SPEED_RANK.Length -1])
			{
				time = COOK_SPEED_RANK.Length * 100;
			}
			
			time -= rank * 100;
			
			return time;
		}
		
		// 調理スピードから時間を計算
		public int GetCookSpeedDifference(int cook)
		{
			return GetCookSpeedDifference(cookSpeedRank_, cook);
		}
		
		// エレメントの合計値を計算
		public int GetTotalElementPoint(int elementType)
		{
			// Rebuilds the total points invested: the leftover points plus every rank-up cost from
			// rank 1 up to the current rank, matching what Create spent.
			int sum = elementsPoint_[elementType];
			
			for (int i = 1; i < elementRank_[elementType]; i ++)
			{
				sum += GetRankUpPoint(elementType, i);
			}
			
			return sum;
		}

		//
		// 最大エレメント値の材料を取得
		//
		public int GetHighIngredient(int ingredient, int elementType)
		{
			// The ingredient's type_ selects the contents_ row to scan. The method returns the
			// index of the slot that holds this same ingredient and has the highest value for
			// elementType, or -1 when no slot holds it.
			IngredientData id = apdat_.ingredientData_[ingredient];
			
			int max = -1;
			int pos = -1;
			for (int i = 0; i < contents_[id.type_].Length; i ++)
			{
				if (id.id_ == contents_[id.type_][i]
					&& max < contentsElems_[id.type_][i][elementType])
				{
					max = contentsElems_[id.type_][i][elementType];
					pos = i;
				}
			}
			
			return pos;
		}
		
		public int GetEndorseEffect()
		{
			IngredientData ingredient = GetMainIngredientData();
			return ingredient.endorseEffect_;
		}
		
		public bool CheckEndorseApply(Character chara)
		{
			int endorseEffect = GetEndorseEffect();
			// True when the main ingredient's endorse effect matches the character's gender or age
			// group; any other effect value returns false.
			if (endorseEffect == IngredientData.ENDORSE_MAN && chara.gender_ == Character.GENDER_M)
			{
				return true;
			}
			else if (endorseEffect == IngredientData.ENDORSE_WOMAN && chara.gender_ == Character.GENDER_F)
			{
				return true;
			}
			else if (endorseEffect == IngredientData.ENDORSE_KID && chara.age_ == Character.AGE_CHILD)
			{
				return true;
			}
			else if (endorseEffect == IngredientData.ENDORSE_YOUNG && chara.age_ == Character.AGE_YOUNG)
			{
				return true;
			}
			else if (endorseEffect == IngredientData.ENDORSE_ADULT && chara.age_ == Character.AGE_ADULT)
			{
				return true;
			}
			else if (endorseEffect == IngredientData.ENDORSE_ELD && chara.age_ == Character.AGE_PAST)
			{
				return true;
			}
			return false;
		}
		
		// 混ぜと含有値の、含有値をつじつま合わせ
		public void AdjustContentsRatio()
		{
			// When a filled slot's stored elements no longer equal elements_ * ratio / 100, its
			// ratio is recomputed from element sums; a stored sum of 20 against an ingredient sum
			// of 40 sets the ratio to 50.
			for (int i = 0; i < contents_.Length; i ++)
			{
				for (int j = 0; j < contents_[i].Length; j ++)
				{
					if (contents_[i][j] == -1)
					{
						continue;
					}

					IngredientData id = apdat_.ingredientData_[contents_[i][j]];
					
					int[] e = contentsElems_[i][j];
					int r = contentsRatio_[i][j];
					
					bool ok = true;
					for (int k = 0; k < e.Length; k ++)
					{
						if (e[k] != id.elements_[k] * r / 100)
						{
							ok = false;
						}
					}
					
					if (ok == true)
					{
						continue;
					}
					
					int sum = AppData.Sum(e);
					int sum2 = AppData.Sum(id.elements_);

					contentsRatio_[i][j] = sum * 100 / sum2;
				}
			}
		}
	}
}
