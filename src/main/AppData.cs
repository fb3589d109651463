using System;
using System.Collections.Generic;
using java.io;
using java.lang;
using java.util;
using bririlin.common.cfg;
using bririlin.unity.io;
using bririlin.unity.ui;
using bririlin.unity.util;
using game;
using data;
using form;

namespace main
{
/** AppData の残り: 定数・テーブル・リソース・フォーム・作業領域と、どの断片にも無かったメソッド. */
public partial class AppData
{
		// ---- 定数 (使われ方から値を決めたもの: デコンパイラが同じ値のリテラルを置き換えている) ----
		public const int APPLI_VERSION = 100;
		public const int ZSCALE = 1000;
		public const int TIME_HOUR = 3600;
		public const int TIME_WEEK = 86400;	// 4週 = GetTime の一巡
		public const int TIMEZONE_DAY = 0;
		public const int TIMEZONE_NIGHT = 2;
		public const int LANE_CLOSE_COST = 11;	// レーンの内側の床 (厨房の床)
		public const int CHARA_COOK_BRIRILIN = 50;
		public const int EVENT_ITEM = 130;
		public const int EVENT_STAFF_LEVEL_MAX_UP = 131;
		public const int EVENT_FIRST_FAN = 132;

		public static readonly int COLOR_FONT_BLACK = Graphics.GetColorOfRGB(30, 30, 30);
		public static readonly int COLOR_SELECT_TEXT = Graphics.GetColorOfRGB(255, 255, 255);
		public static readonly int COLOR_SELECT_BG = Graphics.GetColorOfRGB(232, 84, 36);
		public static readonly int COLOR_COMMAND_TEXT = Graphics.GetColorOfRGB(255, 255, 255);
		public static readonly int COLOR_COMMAND_BG = Graphics.GetColorOfRGB(60, 100, 160);
		public static readonly int COLOR_RULED_LINE = Graphics.GetColorOfRGB(200, 190, 170);
		public static readonly int COLOR_AFFINITY_MALE = Graphics.GetColorOfRGB(40, 90, 220);
		public static readonly int COLOR_AFFINITY_FEMALE = Graphics.GetColorOfRGB(220, 60, 100);

		// 方向 0:右上(y-1) 1:右下(x+1) 2:左下(y+1) 3:左上(x-1) (Human.GetDirect)
		public static readonly int[][] DIRECT1 = { new int[] { 0, -1 }, new int[] { 1, 0 }, new int[] { 0, 1 }, new int[] { -1, 0 } };
		public static readonly int[][] DIRECT3 = DIRECT1;
		public static readonly int[] DIRECT3_DIR = { 0, 1, 2, 3 };
		// 画面上の向き (x は2倍して使う)
		public static readonly int[][] DIRECT4 = { new int[] { 1, -1 }, new int[] { 1, 1 }, new int[] { -1, 1 }, new int[] { -1, -1 } };
		public static readonly int[] ROUTE_TYPE = { 0, 1 };
		// 行列の位置 [キューの種類][順番] = {qx, qy}
		public static readonly int[][][] QUEUE_OFFSET = { new int[][] { new int[] { 0, 3 }, new int[] { 0, 0 }, new int[] { 0, -3 }, new int[] { 0, -6 }, new int[] { 0, -9 }, new int[] { 0, -12 }, new int[] { 0, -15 } } };
		public static readonly int[] CHAIR_SEB = { 58, 59, 60, 61, 62, 63 };
		// レーン: [種類] = {来る方向, 行く方向, 来る dx, dy, 行く dx, dy} / 内側 / 寿司の位置
		public static readonly int[][] LANE_PARAM;
		public static readonly int[][] LANE_CLOSE;
		public static readonly int[][][] LANE_POSITION;
		// 体: [seb] = {体の色を使う(0), コマ送りの間隔, 向きのセット, -, 体の部位(-1 = 0)} / [セット][向き] = seb
		public static readonly int[][] BODY_PARAMS;
		public static readonly int[][] BODY_SETS;
		// 星(半分単位), 点数の上限
		public static readonly int[][] RANKING_RANK_PARAM = { new int[] { 0, 149 }, new int[] { 1, 299 }, new int[] { 2, 449 }, new int[] { 3, 599 }, new int[] { 4, 749 }, new int[] { 5, 899 }, new int[] { 6, 1049 }, new int[] { 7, 1199 }, new int[] { 8, 1399 }, new int[] { 9, 1649 }, new int[] { 10, int.MaxValue } };
		public static readonly int[] RANKING_RANK_PRIZE = { 10000, 30000, 50000, 100000, 150000, 200000, 300000, 400000, 500000, 700000, 1000000 };
		// 収支の項目 (AddMoney/SubMoney の type) と 1 収入 2 支出
		public static readonly string[] REPORTTEXT = { "料理", "施設", "仕入れ", "維持費", "人件費", "開発", "その他" };
		public static readonly int[] REPORTFLAGS = { 1, 3, 2, 2, 2, 2, 3 };
		public static readonly string[] SEASONNAME = { "春", "夏", "秋", "冬" };
		public const string NEWS_NAME = "すし街道新聞";
		public static readonly int[] DEVBASE = { 10, 30, 60, 100, 150 };
		public static readonly int[][] DEVELOP_PARAM = { new int[] { -500, -200, 0, 0, 5, 0 }, new int[] { -200, 0, 5, 0, 50, 0 }, new int[] { 0, 200, 50, 0, 90, 10 }, new int[] { 200, 500, 90, 10, 100, 50 } };
		public static readonly string[] DEVELOP_COMMENT = { "無理そう…", "難しそう", "できそう", "楽勝!" };
		public static readonly string[] softLabels_ = { "", "終了", "戻る", "セーブ", "メニュー", "サイト", "解除", "詳細", "名前変更", "回転", "試作", "切替", "消去", "解雇", "操作", "追跡", "中止" };
		// 吹き出し (表は後で読み込む)
		public static string[] FUKIDASHITEXT = new string[0];
		public static string[] fukidashi = new string[0];
		public static int[][] FUKIDASHIPARAM = new int[0][];
		public static int FUKIDASHI_END { get { return FUKIDASHITEXT.Length; } }
		public static string[] talks_;

		// セーブの既定値
		public static readonly long[] defSaveL_ = { 500000L, 0L, 0L, 0L };
		public static readonly string[] defSaveS_ = { "" };
		public static readonly byte[][] defSaveB_ = JTool.MakeArray<byte[][]>(29, 0);
		public static readonly Property[] defSaveP_ = { new Property(null, new int[0], null, null, null) };
		public static readonly int[] defSysSaveI_ = { 0, 0, 0, 3, 3, 0, -1, -1, -1, -1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0 };
		public static readonly long[] defSysSaveL_ = { 0L, 0L };
		public static readonly string[] defSysSaveS_ = { "", "", "", "", "", "", "", "", "", "", "" };

		public static float[] getInscribedCircle_result = new float[3];
		public static float[] getCircumscribedCircle_result = new float[3];
		public static float[] getEscribedCircle_result = new float[3];
		private static readonly JavaRandom random = new JavaRandom();

		// ---- フォーム・リソース ----
		public TitleForm frmTitle_;
		public GameForm frmGame_;
		internal MyFormBase frmBoot_;
		public Canvas canvas_;
		public ResourceManager resCom_ = new ResourceManager(null, null, null, null, null, null, null);
		public ResourceManager resGame_ = new ResourceManager(null, null, null, null, null, null, null);
		public ResourceManager resBody_ = new ResourceManager(null, null, null, null, null, null, null);
		public ResourceManager resHead_ = new ResourceManager(null, null, null, null, null, null, null);
		public ResourceManager resCook_ = new ResourceManager(null, null, null, null, null, null, null);
		public ResourceManager resLane_ = new ResourceManager(null, null, null, null, null, null, null);
		public ResourceManager resPlate_ = new ResourceManager(null, null, null, null, null, null, null);
		public ResourceManager resResident_ = new ResourceManager(null, null, null, null, null, null, null);
		public ResourceManager resTemplate_ = new ResourceManager(null, null, null, null, null, null, null);
		public ResourceManager resGadget_ = new ResourceManager(null, null, null, null, null, null, null);
		public ResourceManager resContest_ = new ResourceManager(null, null, null, null, null, null, null);
		public ResourceManager resSound_ = new ResourceManager(null, null, null, null, null, null, null);
		public ResourceManager[] resChip_ = { new ResourceManager(null, null, null, null, null, null, null), new ResourceManager(null, null, null, null, null, null, null) };
		public ResourceManager resTitle_;
		public int loadedChipResourceSeason_ = -1;
		public int[] bodyHeadHeight_;

		// ---- テーブル ----
		public EventData[] eventData_;
		public RankingData[] rankingData_;
		public Character[] customers_;
		public ChipModel[] freeUseModels_;
		public BaseData[][] checkScriptData_;
		public string[] eventMsgs_;
		public string[] newsTitles_;
		public string[] manualTexts_;
		public Recipe tea_;

		// ---- ゲーム中 ----
		public FastVector effect_ = new FastVector();
		public FastVector objects_ = new FastVector();
		public FastVector popupMessages_ = new FastVector();
		public long lastUpdatePopupMessageTime_;
		public FastVector recipeImages_ = new FastVector();
		public List<int[]> recipeAtlasList_;
		public Image recipeAtlasImage_;
		public int recipeImageCheckCount_;
		public int[] takeChips_, takeFans_, takeIngredients_;
		public bool[][] takeToppingAffinity_;
		public string scriptArgStrings_;
		public int[] scriptArgInts_;
		public int scriptArgCharacter_, scriptArgVisitMoney_, scriptArgVisitSatisfaction_;
		public MapChip scriptArgMapChip_;
		public int lowestRecipePrice_, lowestRecipePriceAvg_;
		public int[][][] gameObjects_ = JTool.MakeArray<int[][][]>(4, 0);
		public int[] gameObjectSize_ = new int[4];

		// ---- 作業領域 ----
		private int[] drawCommand_tmp = new int[4], drawSelect_tmp = new int[4], drawSeb_tmp = new int[4], getBRectSeb_tmp = new int[4];
		private static int[] getImageRect_tmp = new int[4];
		private int[] getContainRect_tmp = new int[4], compositeRect_ = new int[4];
		private short[] compositeRectShort_ = new short[4];
		private int[] getCellCenter_tmp = new int[2], getIsometricView_tmp = new int[2], transormTopView_tmp = new int[2], transormIsometricView_tmp = new int[2];
		private int[] getDrawChipModelPosition_tmp = new int[2], searchRecipe_tmp = new int[2], getEvenlyDivisionArea_tmp_ = new int[2];
		private int[] getOrderPosition_tmp = new int[3], getOrderNodePosition = new int[3], getNearNeighborNode_list = new int[2], getDevelopRatio_tmp = new int[3];
		private int[] getPopupMessageHeight_tmp = new int[0], rotateCellPoint_tmp = new int[2];
		private int[][] drawCooks_tmp = JTool.MakeArray<int[][]>(20, 3), drawMiniCooks_tmp = JTool.MakeArray<int[][]>(20, 3);
		private int[][] getCrossPoint_tmp = JTool.MakeArray<int[][]>(2, 2);
		private Character[] getDevelopTechnic_tmp = new Character[32], getCookPower_tmp = new Character[32], getJudgePower_tmp = new Character[32], getTalkPower_tmp = new Character[32];
		private int[] checkRecipeUpdate_affinity, checkRecipeUpdate_bonusElements;
		private int[] recipeUpdate_oldElements = new int[4], recipeUpdate_nowElements = new int[4], recipeUpdate_addElements = new int[4];
		private int[] recipeUpdate_oldAffinity = new int[8], recipeUpdate_nowAffinity = new int[8], recipeUpdate_addAffinity = new int[8];
		private int[] recipeUpdate_oldQualityPrice = new int[2], recipeUpdate_nowQualityPrice = new int[2], recipeUpdate_addQualityPrice = new int[2];
		private int[][] recipeUpdate_result = new int[9][];

		static AppData()
		{
			int[] d = new int[128];
			d[2] = 3;	// 4月から
			d[9] = d[40] = d[42] = d[80] = d[81] = -1;
			d[52] = 3;	// 職人の最大数
			d[53] = 3;	// 職人のレベル上限
			d[72] = 1;	// 同時に行える企画の数
			defSaveI_ = d;

			// レーンは時計回りに流れるので内側は進む向きの右
			// {来る方向, 行く方向}: 0-3 まっすぐ (座席になる: ChipModel.GetCounterDirect の内側), 4-11 角 (ChipModel.LANE_DATA の並び)
			int[] order = { 1, 3, 0, 2, 2, 0, 3, 1, 3, 2, 1, 0, 0, 3, 2, 1, 2, 3, 0, 1, 1, 2, 3, 0 };
			FastVector param = new FastVector();
			for (int i = 0; i < order.Length; i += 2) {
				int p = order[i], n = order[i + 1];
				param.AddElement(new int[] { p, n, DIRECT1[p][0], DIRECT1[p][1], DIRECT1[n][0], DIRECT1[n][1] });
			}
			LANE_PARAM = new int[param.elementCount][];
			LANE_CLOSE = new int[param.elementCount][];
			LANE_POSITION = new int[param.elementCount][][];
			for (int i = 0; i < LANE_PARAM.Length; i++) {
				int[] lp = LANE_PARAM[i] = (int[])param.elementData[i];
				int p = lp[0], n = lp[1], r = (p + 3) % 4;
				LANE_CLOSE[i] = n == (p + 2) % 4 ? new int[] { DIRECT1[r][0], DIRECT1[r][1] }
					: n == (p + 1) % 4 ? new int[] { DIRECT1[r][0], DIRECT1[r][1], DIRECT1[(n + 1) % 4][0], DIRECT1[(n + 1) % 4][1] } : new int[0];
				LANE_POSITION[i] = new int[16][];
				for (int k = 0; k < 16; k++) {
					int d4 = k < 8 ? p : n, t = k < 8 ? 8 - k : k - 8;
					LANE_POSITION[i][k] = new int[] { 30 + DIRECT4[d4][0] * 15 * t / 8, 15 + DIRECT4[d4][1] * 15 * t / 16 };
				}
			}

			// 向きのセットは seb 2 から4つずつ
			BODY_PARAMS = new int[90][];
			for (int i = 0; i < BODY_PARAMS.Length; i++) BODY_PARAMS[i] = new int[] { 0, 4, i < 2 ? -1 : (i - 2) / 4, 0, -1 };
			BODY_SETS = new int[22][];
			for (int i = 0; i < BODY_SETS.Length; i++) BODY_SETS[i] = new int[] { 2 + i * 4, 3 + i * 4, 4 + i * 4, 5 + i * 4 };
		}

		// java.util.Random の代わり (48ビット線形合同法)
		private class JavaRandom
		{
			private long seed_;
			public void SetSeed(long seed) { seed_ = (seed ^ 0x5DEECE66DL) & ((1L << 48) - 1); }
			public int NextInt() { seed_ = (seed_ * 0x5DEECE66DL + 0xBL) & ((1L << 48) - 1); return (int)(seed_ >> 16); }
		}

		public static AppData GetInstance()
		{
			if (apdat_ == null) {
				AppData a = apdat_ = new AppData();
				a.canvas_ = Canvas.GetInstance();
				a.frmBoot_ = new BootForm();
				a.frmTitle_ = new TitleForm();
				a.frmGame_ = new GameForm();
				a.tea_ = new Recipe();
				a.bodyHeadHeight_ = new int[a.resBody_.seb.Length];
				for (int i = 0; i < a.bodyHeadHeight_.Length; i++) {
					foreach (int[] s in a.resBody_.seb[i].GetSprites(0)) {
						if (s[1] == 0) a.bodyHeadHeight_[i] = -s[7];
					}
				}
				a.resChip_[0].Load(RecordStore.ReadRecord(1, 7), 3);	// マップチップの絵 (モデルの奥行きの層を読む前に)
				a.LoadTables();
				// システムセーブ (レコード0), 無ければ既定値
				int chars = a.characterSource_.Length;
				a.sysSave_ = new Property(null, defSysSaveI_, defSysSaveL_, defSysSaveS_, new byte[][] { new byte[chars], new byte[chars], new byte[0] });
				byte[] sys = RecordStore.ReadRecord(0, 0);
				if (sys != null) a.sysSave_.Load(sys);
			}
			return apdat_;
		}

		// ゲームの表を読む (レコード(1,0) の表ファイル: 1行1件, 列はタブ区切り, 行番号が id)
		private void LoadTables()
		{
			JarInflater jar = new JarInflater(RecordStore.ReadRecord(1, 0));
			try {
				string[] t = StringUtil.LoadStringArray(jar, "chipmodel.txt");
				ChipModel[] models = new ChipModel[t.Length];
				for (int i = 0; i < t.Length; i++) models[i] = new ChipModel(i, t[i]);
				chipModels_ = (ChipModel[])AdjustDataList(models, 0);
				t = StringUtil.LoadStringArray(jar, "cooktype.txt");
				cookTypeData_ = new CookTypeData[t.Length];
				for (int i = 0; i < t.Length; i++) cookTypeData_[i] = new CookTypeData(i, t[i]);
				t = StringUtil.LoadStringArray(jar, "ingredient.txt");
				ingredientData_ = new IngredientData[t.Length];
				for (int i = 0; i < t.Length; i++) ingredientData_[i] = new IngredientData(i, t[i]);
				t = StringUtil.LoadStringArray(jar, "item.txt");
				itemData_ = new ItemData[t.Length];
				for (int i = 0; i < t.Length; i++) itemData_[i] = new ItemData(i, t[i]);
				t = StringUtil.LoadStringArray(jar, "regularrecipe.txt");
				regularRecipeData_ = new RegularRecipeData[t.Length];
				for (int i = 0; i < t.Length; i++) regularRecipeData_[i] = new RegularRecipeData(i, t[i]);
				t = StringUtil.LoadStringArray(jar, "plan.txt");
				planData_ = new PlanData[t.Length];
				for (int i = 0; i < t.Length; i++) planData_[i] = new PlanData(i, t[i]);
				t = StringUtil.LoadStringArray(jar, "contest.txt");
				contestData_ = new ContestData[t.Length];
				for (int i = 0; i < t.Length; i++) contestData_[i] = new ContestData(i, t[i]);
				t = StringUtil.LoadStringArray(jar, "ranking.txt");
				rankingData_ = new RankingData[t.Length];
				for (int i = 0; i < t.Length; i++) rankingData_[i] = new RankingData(i, t[i]);
				t = StringUtil.LoadStringArray(jar, "event.txt");
				eventData_ = new EventData[t.Length];
				for (int i = 0; i < t.Length; i++) eventData_[i] = new EventData(i, t[i]);
				characterSource_ = StringUtil.LoadStringArray(jar, "character.txt");
				talks_ = StringUtil.LoadStringArray(jar, "talk.txt");
				eventMsgs_ = StringUtil.LoadStringArray(jar, "eventmsg.txt");
				newsTitles_ = StringUtil.LoadStringArray(jar, "news.txt");
				manualTexts_ = StringUtil.LoadStringArray(jar, "manual.txt");
				fukidashi = FUKIDASHITEXT = StringUtil.LoadStringArray(jar, "fukidashi.txt");
			} finally {
				jar.Close();
			}
			// タイトル画面が客を並べる (新しいゲームを始めるときと同じ作り方)
			characters_ = new Character[characterSource_.Length];
			for (int i = 0; i < characters_.Length; i++) characters_[i] = new Character(i, characterSource_[i]);
			characters_ = (Character[])AdjustDataList(characters_, 0);
			MakeCustomers();
		}

		// 客になるキャラクター (TitleForm.NewGame と同じ作り方. LoadGame も characters_ を作り直した後に呼ぶ)
		public void MakeCustomers()
		{
			FastVector list = new FastVector();
			for (int i = 0; i < characters_.Length; i++) {
				if (characters_[i].Check(Character.FLAG_CUSTOMER)) list.AddElement(characters_[i]);
			}
			customers_ = new Character[list.elementCount];
			for (int i = 0; i < customers_.Length; i++) customers_[i] = (Character)list.elementData[i];
		}

		public void SaveSystem()
		{
			RecordStore recordStore = RecordStore.OpenRecordStore(0);
			try {
				recordStore.WriteRecord(0, new byte[][] { sysSave_.ToByteArray() });
			} finally {
				recordStore.CloseRecordStore();
			}
		}

		// 新しいゲーム (LoadGame の「新規」版)
		public void NewGame(int slot, string name)
		{
			currentSaveSlot_ = slot;
			sysSave_.ints[10] = slot;
			SaveSystem();
			save_ = new Property(defSaveP_, defSaveI_, defSaveL_, defSaveS_, defSaveB_);
			save_.strs[0] = name;
			NewData();
			UpdateRegularRecipe();
			UpdateBestRecipe();

			JarInflater jarInflater = new JarInflater(RecordStore.ReadRecord(1, 8));
			try {
				map_ = new Map();
				map_.Init(jarInflater.GetData("map00.mab"));
			} finally {
				jarInflater.Close();
			}

			// 引き継ぎ
			for (int i = 0; i < takeChips_.Length; i++) {
				if (takeChips_[i] == 1) chipModels_[i].ChangeState(ChipModel.STATE_FINDED);
			}
			for (int i = 0; i < takeFans_.Length; i++) {
				characters_[i].fan_ = Max(characters_[i].fan_, takeFans_[i]);
			}
			for (int i = 0; i < takeIngredients_.Length; i++) {
				ingredientData_[i].level_ = Max(ingredientData_[i].level_, takeIngredients_[i]);
				for (int j = 0; j < takeToppingAffinity_[i].Length; j++) {
					if (takeToppingAffinity_[i][j]) ingredientData_[i].toppingFind_[j] = true;
				}
				for (int j = 0; j < takeIngredientItem_[i].Length; j++) {
					if (takeIngredientItem_[i][j]) ingredientData_[i].itemUseFind_[j] = true;
				}
			}
			for (int i = 0; i < takeFacilityItem_.Length; i++) {
				for (int j = 0; j < takeFacilityItem_[i].Length; j++) {
					if (takeFacilityItem_[i][j]) chipModels_[i].itemUseFind_[j] = true;
				}
			}

			InitCheckScriptData();
			ExecEvent(EVENT_NEWGAME);
		}

		// 1ゲーム分の状態を作り直し, 表の各行を初期状態に戻す (LoadGame はこの後で復元する)
		public void NewData()
		{
			popupScriptBuffer_ = new FastVector();
			delayEvents_ = new FastVector();
			allHumans_ = new FastVector();
			waitHumans_ = new FastVector();
			humans_ = new FastVector[] { new FastVector(), new FastVector(), new FastVector() };
			staves_ = new FastVector();
			buyers_ = new FastVector();
			freeze_ = new FastVector();
			collect_ = new FastVector();
			orderQueue_ = new FastVector();
			customerTask_ = new FastVector();
			recipes_ = new FastVector[] { new FastVector(), new FastVector() };
			contestRecipe_ = bestRecipe_ = trialRecipe_ = null;
			trialStaves_ = new FastVector();
			trialIngredients_ = new FastVector();
			trialTask_ = new FastVector();
			trialMode_ = trialTime_ = trialMaxTime_ = trialIngredientProgress_ = 0;
			trialStatusEffect_ = new int[4];
			trialStatusAdd_ = new int[4];
			trialStatusRankUpEffect_ = new int[4];
			trialRankUpQualityValue_ = JTool.MakeArray<int[][]>(2, 4);
			recordReports_ = JTool.MakeArray<long[][][]>(3, 2, 7);
			endorse_ = new Recipe[3];
			greatestSectionScore_ = new int[4];
			latestSectionScore_ = new int[4];
			greatestScore_ = greatestRank_ = latestScore_ = latestRank_ = rankingPublishCount_ = 0;
			eventNum_ = new int[eventData_.Length];
			effect_.RemoveAllElements();
			objects_.RemoveAllElements();

			for (int i = 0; i < itemData_.Length; i++) itemData_[i].NewGame();
			for (int i = 0; i < cookTypeData_.Length; i++) cookTypeData_[i].NewGame();
			for (int i = 0; i < ingredientData_.Length; i++) ingredientData_[i].NewGame();
			FastVector free = new FastVector();
			for (int i = 0; i < chipModels_.Length; i++) {
				if (chipModels_[i] == null) continue;
				chipModels_[i].NewGame();
				if (chipModels_[i].Check(ChipModel.FLAG_FREE_USE)) free.AddElement(chipModels_[i]);
			}
			freeUseModels_ = new ChipModel[free.elementCount];
			for (int i = 0; i < freeUseModels_.Length; i++) freeUseModels_[i] = (ChipModel)free.elementData[i];
			for (int i = 0; i < contestData_.Length; i++) contestData_[i].NewGame();
			for (int i = 0; i < planData_.Length; i++) planData_[i].NewGame();
			for (int i = 0; i < regularRecipeData_.Length; i++) regularRecipeData_[i].NewGame();
			// 初期化の途中で見つかったレギュラーメニューは捨てる
			recipes_ = new FastVector[] { new FastVector(), new FastVector() };
			LoadTakeData();
		}

		// 条件を確認する行をタイミング (GetTiming) ごとに分ける
		public void InitCheckScriptData()
		{
			FastVector[] lists = new FastVector[6];
			for (int i = 0; i < lists.Length; i++) lists[i] = new FastVector();
			BaseData[][] tables = { characters_, itemData_, contestData_, planData_ };
			foreach (BaseData[] table in tables) {
				foreach (BaseData d in table) {
					if (d != null) lists[d.GetTiming()].AddElement(d);
				}
			}
			checkScriptData_ = new BaseData[lists.Length][];
			for (int i = 0; i < lists.Length; i++) {
				checkScriptData_[i] = new BaseData[lists[i].elementCount];
				JSystem.Arraycopy(lists[i].elementData, 0, checkScriptData_[i], 0, lists[i].elementCount);
			}
			checkScriptIndex_ = new int[lists.Length];
			checkScriptWait_ = 0;
		}

		// 行を id_ - offset の位置に並べ直す (抜けは null)
		public BaseData[] AdjustDataList(BaseData[] list, int offset)
		{
			int n = 0;
			foreach (BaseData d in list) n = Max(n, d.id_ - offset + 1);
			BaseData[] result = (BaseData[])Array.CreateInstance(list.GetType().GetElementType(), n);
			foreach (BaseData d in list) result[d.id_ - offset] = d;
			return result;
		}

		public void SerializeHumans(OutputStream os, FastVector humans)
		{
			StreamUtil.WriteInt(os, humans.elementCount);
			for (int i = 0; i < humans.elementCount; i++) ((Human)humans.elementData[i]).Serialize(os);
		}

		public FastVector DeserializeHumans(InputStream stream)
		{
			FastVector humans = new FastVector();
			int count = StreamUtil.ReadInt(stream);
			for (int i = 0; i < count; i++) {
				Human human = new Human();
				human.Deserialize(stream);
				humans.AddElement(human);
			}
			return humans;
		}

		public void SerializeScripts(OutputStream os, FastVector scripts)
		{
			StreamUtil.WriteInt(os, scripts.elementCount);
			for (int i = 0; i < scripts.elementCount; i++) {
				int[] script = (int[])scripts.elementData[i];
				StreamUtil.WriteInt(os, script.Length);
				for (int j = 0; j < script.Length; j++) StreamUtil.WriteInt(os, script[j]);
			}
		}

		public FastVector DeserializeScripts(InputStream stream)
		{
			FastVector scripts = new FastVector();
			int count = StreamUtil.ReadInt(stream);
			for (int i = 0; i < count; i++) {
				int[] script = new int[StreamUtil.ReadInt(stream)];
				for (int j = 0; j < script.Length; j++) script[j] = StreamUtil.ReadInt(stream);
				scripts.AddElement(script);
			}
			return scripts;
		}

		// お金: type は収支の項目 (REPORTTEXT)
		public void AddMoney(int money, int type)
		{
			save_.lngs[0] += money;
			AddReport(0, type, money);
		}

		public void SubMoney(int money, int type)
		{
			save_.lngs[0] -= money;
			AddReport(1, type, money);
		}

		// 金額 (先頭に通貨の記号)
		public void DrawMoney(Graphics g, int x, int y, long money, int anchor = 1, int seb = 80, bool mark = true)
		{
			DrawNumImage(g, seb, mark ? (sysSave_.ints[17] == 0 ? ";" : "<") : string.Empty, money, string.Empty, x, y, 0, anchor);
		}

		public void PlaySe(int id)
		{
			SoundPlayer.GetInstance().Play(resSound_.sound[id]);
		}

		public void PlayBgm(int id)
		{
			SoundPlayer.GetInstance().Play(resSound_.sound[id]);
		}

		// ジングルの間は BGM を消す
		public void PlayJingle(int id)
		{
			SoundPlayer.GetInstance().Play(resSound_.sound[id]);
			Main.SetJingle(resSound_.sound[id]);
		}

		// 季節 0:春(3～5月) 1:夏 2:秋 3:冬 (month は 0 = 1月)
		public int GetSeason(int month)
		{
			return (month + 10) % 12 / 3;
		}

		// 職人の Human
		public Human SearchHuman(int charaIndex)
		{
			for (int i = 0; i < humans_[0].elementCount; i++) {
				Human h = (Human)humans_[0].elementData[i];
				if (h.characterIndex_ == charaIndex) return h;
			}
			return null;
		}

		public static int Search(int[] list, int value)
		{
			return Search(list, value, -1);
		}

		public static int Search(int[] list, int value, int notFound)
		{
			for (int i = 0; i < list.Length; i++) {
				if (list[i] == value) return i;
			}
			return notFound;
		}

		// メニューの SubForm をすべて閉じる (その上に積んだ画面は残る)
		public bool RemoveAllMenuForms()
		{
			FormManager fm = FormManager.GetInstance();
			for (int i = fm.GetFormsNum() - 1; i >= 0; i--) {
				SubForm sf = fm.GetForm(i) as SubForm;
				if (sf != null && sf.IsMenu()) sf.Pop();
			}
			return true;
		}

		// (x1,y1) から (x2,y2) へマスの軸に沿って曲がる点 2つ
		public int[][] GetCrossPoint(int x1, int y1, int x2, int y2)
		{
			int s = (x2 - x1) + (y2 - y1) * 2;
			int t = (y2 - y1) * 2 - (x2 - x1);
			getCrossPoint_tmp[0][0] = x1 + s / 2;
			getCrossPoint_tmp[0][1] = y1 + s / 4;
			getCrossPoint_tmp[1][0] = x1 - t / 2;
			getCrossPoint_tmp[1][1] = y1 + t / 4;
			return getCrossPoint_tmp;
		}

		public int[] GetCrossPoint(int x1, int y1, int x2, int y2, bool side)
		{
			return GetCrossPoint(x1, y1, x2, y2)[side ? 1 : 0];
		}

		// マスの中の点 (マスの左上から) を中心で 90度 × rotation 回す (向き +1 と同じ回転)
		public int[] RotateCellPoint(int x, int y, int rotation)
		{
			int ox = x - 30, oy = y - 15;
			for (int i = 0; i < rotation; i++) {
				int t = ox;
				ox = -oy * 2;
				oy = t / 2;
			}
			rotateCellPoint_tmp[0] = 30 + ox;
			rotateCellPoint_tmp[1] = 15 + oy;
			return rotateCellPoint_tmp;
		}

		// 頭上の数字の演出 {種類, xi, yi, x, y, 経過, 値, 補助}
		public void AddEffectSurplus(int xi, int yi, int x, int y, int value)
		{
			effect_.AddElement(new int[] { 0, xi, yi, x, y, 0, value, 0 });
		}

		public void AddEffectAppetiteUp(Human human)
		{
			AddEffectHuman(1, human);
		}

		public void AddEffectFanUp(Human human)
		{
			AddEffectHuman(2, human);
		}

		private void AddEffectHuman(int type, Human human)
		{
			int[] cell = map_.GetCellLocation(human.x_, human.y_);
			effect_.AddElement(new int[] { type, cell[0], cell[1], human.headCenterX_, human.headTopY_ - 6, 0, 0, 0 });
		}

		public void AddEffectData(int xi, int yi, int x, int y, int point)
		{
			effect_.AddElement(new int[] { 3, xi, yi, x, y, 0, point, 0 });
		}

		public void AddEffectTrialPoint(int xi, int yi, int x, int y, int status, int value)
		{
			effect_.AddElement(new int[] { 4, xi, yi, x, y, 0, value, status });
		}

		public void UpdateEffect()
		{
			for (int i = effect_.elementCount - 1; i >= 0; i--) {
				int[] e = (int[])effect_.elementData[i];
				if (++e[5] >= 30) effect_.RemoveElementAt(i);
			}
		}

		// ハイスコア (システムセーブ): 0 クリアポイント, 1 所持金
		public long GetHighScore()
		{
			return sysSave_.lngs[0];
		}

		public void SetHighScore(long score)
		{
			sysSave_.lngs[0] = score;
		}

		public long GetMoneyHighScore()
		{
			return sysSave_.lngs[1];
		}

		// ネットのランキングは無いので端末の記録
		public long GetNetHighScore()
		{
			return GetHighScore();
		}

		public long GettMoneyNetHighScore()
		{
			return GetMoneyHighScore();
		}
}
}
