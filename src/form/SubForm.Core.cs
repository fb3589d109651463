using java.lang;
using bririlin.unity.graph;
using bririlin.unity.io;
using bririlin.unity.surface;
using bririlin.unity.ui;
using bririlin.unity.util;
using data;
using game;
using main;
using surface;

namespace form {
	// サブフォーム: 定数, フィールド, 生成, メニュー/コマンド/スクロールの部品
	public partial class SubForm : MyFormBase {

		// 種類 (0〜30 は数値のまま使われている)
		internal const int TYPE_NEW_CUSTOMER = 31;
		internal const int TYPE_NEW_BUILD = 32;
		internal const int TYPE_NEW_INGREDIENT = 33;
		internal const int TYPE_NEW_COOKTYPE = 34;
		internal const int TYPE_CUSTOMER = 35;
		internal const int TYPE_SHOPINFO = 36;
		internal const int TYPE_ORG_BASELIST = 37;
		internal const int TYPE_ORG_BASESEL = 38;
		internal const int TYPE_RECIPE_EDITOR = 39;
		internal const int TYPE_RECIPE_EDITOR_INGREDIENT = 40;
		internal const int TYPE_COOKTEST = 41;
		internal const int TYPE_BEST_RECIPE = 42;
		internal const int TYPE_POWERUP_INGRLIST = 43;
		internal const int TYPE_POWERUP_INGRSELECT = 44;
		internal const int TYPE_POWERUP_INGRITEM = 45;
		internal const int TYPE_POWERUP_INGREXEC = 46;
		internal const int TYPE_POWERUP_FACIITEM = 47;
		internal const int TYPE_POWERUP_FACIEXEC = 48;
		internal const int TYPE_COOK_SETTING = 49;
		internal const int TYPE_CONTEST_INFO = 50;
		internal const int TYPE_BALANCESHEET = 51;
		internal const int TYPE_LEVELUP_COOKSELECT = 52;
		internal const int TYPE_LEVELUP_COOKEXEC = 53;
		internal const int TYPE_LEVELUP_INGREXEC = 54;
		internal const int TYPE_ENDORSE_LIST = 55;
		internal const int TYPE_ENDORSE = 56;
		internal const int TYPE_RECIPE_LIST = 57;
		internal const int TYPE_RANKING = 58;
		internal const int TYPE_COOKTYPE_SELECT = 59;
		internal const int TYPE_JUDGMENT = 60;
		internal const int TYPE_TRIAL_ADDITION = 61;
		internal const int TYPE_CONSULTING = 62;
		internal const int TYPE_COMMAND_MENU = 63;
		internal const int TYPE_RECIPE_UPDATE = 64;
		internal const int TYPE_INGREDIENT_LIST = 65;
		internal const int TYPE_COOK_INFO = 66;
		internal const int TYPE_UPKEEP = 67;
		internal const int TYPE_RECIPELIST_CONTEST = 68;
		internal const int TYPE_CUSTOMER_LIST = 69;
		internal const int TYPE_FACILITY_TOP10 = 70;
		internal const int TYPE_NOTES = 72;
		internal const int TYPE_SHOP = 76;

		// キー
		internal const int KEY_LEFT = 1 << 16;
		internal const int KEY_UP = 1 << 17;
		internal const int KEY_RIGHT = 1 << 18;
		internal const int KEY_DOWN = 1 << 19;
		internal const int KEY_OK = 1 << 20;
		internal const int KEY_DISPLAY = 1 << 11;		// '#' : 説明

		internal const string BUTTONSTR_HAI_IIE = "はい\tいいえ";

		// 設定画面の項目
		internal const int CONFIG_QUALITY = 0;
		internal const int CONFIG_SPEED = 1;
		internal const int CONFIG_BGM = 2;
		internal const int CONFIG_SE = 3;
		internal const int CONFIG_CURRENCY = 4;
		internal const int CONFIG_ORIENTATION = 5;
		internal static readonly string[] CONFIG_NAMES = { "画質", "速度", "BGM音量", "効果音量", "通貨表示", "画面の向き" };
		internal static readonly int[] CONFIG_VALUES = { 393216, 458752, 524288, 589824, 655360, 720896 };
		internal static readonly int[] CONFIG_VALUE_MAX = { 2, 2, 6, 6, 2, 2 };
		internal static readonly bool[] CONFIG_VALUE_REVERSE = { false, true, false, false, false, false };
		internal static readonly string[][] CONFIG_VALUE_NAMES = {
			new string[] { "画質優先", "速度優先" }, new string[] { "高速", "通常" }, new string[0], new string[0],
			new string[] { "\\", "$" }, new string[] { "回転する", "固定" } };

		// クリアポイント (0〜4 と 6〜9 が項目, 5 が小計, 10 が合計)
		internal static readonly int[] POINT_PAGE = { 6, 11 };
		internal static readonly int[] POINT_MUL = { 1, 100, 100000, 1000, 10000, 0, 1000, 10000, 10000, 1, 0 };
		internal static readonly int[] POINT_ADD = { 5000, 500, 10000, 1000, 1000, 10000, 500, 1000, 1000, 5000, 20000 };
		internal static readonly int[] POINT_LINES = { 1, 1, 1, 1, 1, 1, 2, 2, 1, 1, 1 };
		internal static readonly string[] POINT_STR = { "所持金 <0>", "すしコイン <0>枚", "コンクール優勝 <0>回",
			"ランキング最高点 <0>点", "発見した食材 <0>種", "小計 <0>P", "最高品質の施設 <0>", "最も美味しい料理 ランク<0>",
			"発見した客層 <0>種", "累計売上 <0>", "合計 <0>P" };

		// 目利きの結果 (GetJudgment) の添字
		internal const int JUDGEFF_SCORE = 0;
		internal const int JUDGEFF_EXP = 1;
		internal const int JUDGEFF_RATIO = 2;
		internal const int JUDGEFFP_COOK = 0;
		internal const int JUDGEFFP_COIN = 1;
		internal const int JUDGEFFP_TOTAL = 2;

		// メニュー項目の名前 (AddMenu の id)
		private static readonly string[] MENU_NAMES = { "システム", "セーブ", "設定", "遊び方", "ハイスコア", "終了",
			"ロード", "ニューゲーム", "削除", "タイトルへ", "情報", "建設", "料理", "お店の情報", "開発", "コンクール",
			"おすすめ", "料理", "提案書", "食材強化", "ショップ", "職人", "食材", "客層", "消去", "改名", "開発",
			"人事", "商品", "広報", "特殊" };

		// 種類ごとの {左ソフトキー, 右ソフトキー, ゲーム画面の上での縦位置}
		internal static readonly int[][] configData_ = MakeConfigData();

		private static int[][] MakeConfigData() {
			int[][] config = new int[TYPE_SHOP + 1][];
			for (int i = 0; i < config.Length; i++) {
				config[i] = new int[] { 0, 2, 0 };
			}
			foreach (int t in new int[] { 0, 7, 12, 13, 14, 23, 31, 32, 33, 34, 46, 48, 53, 54, 58, 60 }) {
				config[t] = new int[] { 0, 0, 0 };
			}
			foreach (int t in new int[] { 37, 40, 43, 55, 57, 65, 68 }) {
				config[t] = new int[] { 11, 2, 0 };		// 並び替え
			}
			config[2] = new int[] { 3, 2, 24 };
			config[3] = config[4] = config[5] = config[6] = new int[] { 0, 2, 24 };
			config[24] = new int[] { 14, 2, 0 };
			config[25] = new int[] { 15, 2, 0 };
			config[29] = new int[] { 8, 0, 0 };
			config[TYPE_ENDORSE] = new int[] { 6, 2, 0 };
			config[TYPE_TRIAL_ADDITION] = new int[] { 6, 10, 0 };
			config[TYPE_COOK_INFO] = new int[] { 13, 2, 0 };
			return config;
		}

		internal int type_;
		internal int select_;
		internal int page_;
		internal int frame_;
		internal int frame2_;
		internal int mode_;
		internal int x_;
		internal int y_;
		internal int value1_;
		internal int value2_;
		internal int value3_;
		internal int arg1_;
		internal int loopCounter_;
		internal int errLine_;
		internal int jingle_ = -1;
		internal int wait_;
		internal int waitArg_;
		internal int dialogId_;
		internal int saveState_;
		internal int pressFrame_;
		internal int workerFrame_;
		internal int inputFig_;
		internal int buildFrame_;
		internal long touchInvalidTime_;
		internal bool untilActiveHide_;
		internal bool inputMode_;
		internal bool link_;
		internal object object_;

		// リスト・表
		internal int[] list1_;
		internal int[] list2_;
		internal int[] list3_;
		internal int[] list5_;
		internal int[][] qlist1_;
		internal int[][] qlist2_;
		internal int[][][] clist1_;
		internal int[] qselect_;
		internal bool[] selectList_;
		internal FastVector ary1_;
		internal FastVector[] qary1_;
		internal int[] tabs_;
		internal int tab_;
		internal int scrollValue_;
		internal int scrollMaximum_;
		internal int pagesNum_;
		internal int buildCategory_;
		internal int[][][] buildList_;

		// メニュー
		internal int[][] menus_;					// {id, 有効 1 / 無効 0}
		internal int menuHeight_ = 26;
		internal int menuFrameDecimal_;
		internal SubForm submenuParent_;
		internal int submenuIndex_;

		// 文章・イベント
		internal string text_;
		internal string[] selectButtons_;
		internal TextLayout textLay_;
		internal string[] textAry_;
		internal int textIdx_;
		internal int nextIndex_;
		internal int humanCharaIndex_;
		internal string talkArg_;
		internal ResourceManager[] resEvents_;
		internal int[] eventIds_;
		internal string[] eventTexts_;
		internal int[] eventAnim_;
		internal game.DelayEvent delayEvent_;

		// クリアポイント
		internal string[] edItems_;
		internal long[] edPoints_;
		internal long[] edEffectPoints_;

		// 対象
		internal Recipe recipe_;
		internal IngredientData ingredient_;
		internal ItemData itemData_;
		internal ChipModel chipModel_;
		internal MapChip mapchip_;
		internal Character chara_;
		internal Human human_;
		internal Sushi sushi_;
		internal ContestData contest_;
		internal CookTypeData cookType_;
		internal PlanData plan_;

		// 作業用
		internal int[][] judgment_tmp = { new int[3], new int[3], new int[3] };
		internal int[][] getItemUseEffect_tmp;
		internal object[] getNotes_result = new object[3];

		public SubForm(int type) : base(4) {
			type_ = type;
		}

		public SubForm(int type, int x, int y) : this(type) {
			x_ = x;
			y_ = y;
		}

		//--------------------------------
		//	生成
		//--------------------------------
		public static SubForm MakeDialog(string text) {
			return MakeDialog(text, null, 0);
		}

		public static SubForm MakeDialog(string text, string cmds) {
			return MakeDialog(text, cmds, 0);
		}

		// メッセージ (cmds : タブ区切りのボタン)
		public static SubForm MakeDialog(string text, string cmds, int defaultSelect) {
			SubForm form = new SubForm(1);
			form.InitDialog(text, cmds);
			form.select_ = defaultSelect;
			return form;
		}

		internal void InitDialog(string text, string cmds) {
			text_ = LT(text);
			selectButtons_ = StringUtil.Split(LT(cmds == null || cmds.Length == 0 ? "OK" : cmds), "\t");
		}

		// 会話 : talks_ の行 "キャラ\t次の行\t文1\t文2…"
		public static SubForm MakeTalkForm(int index, string args) {
			return MakeTalkForm(AppData.talks_[index], args);
		}

		public static SubForm MakeTalkForm(int chara, string text, string args) {
			return MakeTalkForm(chara + "\t-1\t" + LT(text), args);
		}

		public static SubForm MakeTalkForm(string talk, string args) {
			AppData apdat = AppData.GetInstance();
			SubForm form = new SubForm(0);
			form.talkArg_ = args;
			if (args != null) {
				talk = Replace(talk, args);
			}
			string[] lines = StringUtil.Split(talk, "\t");
			int chara = JInteger.ParseInt(lines[0]);
			if (chara == -1) {
				chara = apdat.save_.ints[9];
			}
			if (chara == -1) {
				chara = 0;
			}
			form.humanCharaIndex_ = chara;
			form.nextIndex_ = JInteger.ParseInt(lines[1]);
			form.textAry_ = new string[lines.Length - 2];
			JSystem.Arraycopy(lines, 2, form.textAry_, 0, lines.Length - 2);
			form.textIdx_ = 0;
			form.textLay_ = CreateTextLayout(170, 64, 1000, Graphics.GetColorOfRGB(30, 30, 30), 4, form.textAry_[0]);
			return form;
		}

		// イベント : eventMsgs_ の行 "絵\t文\t絵\t文…"
		public static SubForm MakeEvent(string msg, string args) {
			SubForm form = new SubForm(7);
			string[] s = StringUtil.Split(Replace(msg, args), "\t");
			form.eventIds_ = new int[s.Length / 2];
			form.eventTexts_ = new string[s.Length / 2];
			for (int i = 0; i < form.eventIds_.Length; i++) {
				form.eventIds_[i] = JInteger.ParseInt(s[i * 2]);
				form.eventTexts_[i] = s[i * 2 + 1];
			}
			return form;
		}

		// 新聞 : 6行で1ページ
		public static SubForm MakeNews(int index, string args) {
			SubForm form = new SubForm(11);
			string text = Replace(LT(AppData.GetInstance().newsTitles_[index]), args);
			form.textLay_ = CreateTextLayout(146, 18 * 6, 1000, Graphics.GetColorOfRGB(30, 30, 30), 6, text);
			form.textLay_.Flush();
			Font font = Canvas.GetInstance().GetGraphics().GetFont();
			int lines = 0;
			foreach (string line in StringUtil.Split(text, "\n")) {
				lines += 1 + (int)(font.StringWidthF(line) - 1) / 146;
			}
			form.pagesNum_ = (lines + 5) / 6;
			return form;
		}

		public static SubForm MakeNotes(string title, string notes) {
			SubForm form = new SubForm(TYPE_NOTES);
			form.textAry_ = new string[] { title, notes };
			return form;
		}

		public static SubForm MakeWait(int frame) {
			SubForm form = new SubForm(12);
			form.value1_ = frame;
			return form;
		}

		// イベントの絵 (レコード 1-3) を読み、ページを始める
		internal void SetEvent(int page) {
			int id = eventIds_[page];
			if (resEvents_[id] == null) {
				resEvents_[id] = new ResourceManager("img" + id + ".inf", "seb" + id + ".inf", null, null, null, null, null);
				resEvents_[id].Load(RecordStore.ReadRecord(1, 3), 3);
			}
			frame_ = 0;
			frame2_ = 0;
			eventAnim_ = new int[3];
			for (int i = 0; i < eventAnim_.Length; i++) {
				eventAnim_[i] = -4 * i;
			}
		}

		internal void SetSoftlabel() {
			int[] config = configData_[type_];
			int left = config[0];
			if (type_ == 18 && select_ < buildList_[buildCategory_].Length && buildList_[buildCategory_][select_][0] >= 0
					&& apdat_.chipModels_[buildList_[buildCategory_][select_][1]].Check(16)) {
				left = 7;		// 施設の下見
			}
			SetSoftLabel(AppData.softLabels_[left], AppData.softLabels_[config[1]], null, null);
		}

		//--------------------------------
		//	メニュー
		//--------------------------------
		internal bool IsMenu() {
			return (type_ >= 2 && type_ <= 6) || type_ == 16 || type_ == TYPE_COMMAND_MENU;
		}

		internal void AddMenu(int id, int enable) {
			int n = menus_ == null ? 0 : menus_.Length;
			int[][] menus = new int[n + 1][];
			for (int i = 0; i < n; i++) {
				menus[i] = menus_[i];
			}
			menus[n] = new int[] { id, enable };
			menus_ = menus;
		}

		// 選ばれた項目 {id, 有効} を返す。戻るで閉じる
		internal int[] FrameMenu() {
			frame_ = AppData.ClampMax(frame_ + 1, 100);
			int n = menus_.Length;
			if (canvas_.CheckKeyRepeat(KEY_UP)) {
				select_ = (select_ - 1 + n) % n;
			} else if (canvas_.CheckKeyRepeat(KEY_DOWN)) {
				select_ = (select_ + 1) % n;
			}
			if (canvas_.CheckKeyPulse(KEY_OK)) {
				return menus_[select_];
			}
			if (apdat_.IsPushSoftLabel(2)) {
				Pop(-1);
			}
			return null;
		}

		internal void DrawMenu(Graphics g, int style) {
			DrawMenu(g, style, true);
		}

		// style 0 : 横から出るメインメニュー, 1 : サブメニュー, 2 : コマンド
		internal void DrawMenu(Graphics g, int style, bool cursor) {
			int w = style == 0 ? 80 : 76;
			int x = style == 0 ? -Graph.Easing(w, 0, 4, frame_ + 1, 50) : 0;
			int h = menuHeight_ - 1;
			for (int i = 0; i < menus_.Length; i++) {
				int y = 4 + h * i;
				bool sel = cursor && select_ == i;
				g.SetColor(sel ? AppData.COLOR_SELECT_BG : Graphics.GetColorOfRGB(149, 76, 11));
				g.FillRect(x, y, w, h - 1);
				if (menus_[i][1] == 0) {
					g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
				} else {
					g.SetColor(sel ? AppData.COLOR_SELECT_TEXT : Graphics.GetColorOfRGB(255, 255, 255));
				}
				g.DrawString(LT(MENU_NAMES[menus_[i][0]]), x + w / 2, y + 5, Graphics.HCENTER | Graphics.TOP);
				if (sel && Active()) {
					apdat_.resCom_.DrawSeb(g, x + w - 6, y + h / 2, 6, loopCounter_ % apdat_.resCom_.seb[6].GetMaxFrame());
				}
				GameView.AddTouch(g, 3, x, y, w, h, 131072 | i);
			}
		}

		//--------------------------------
		//	コマンド・入力値
		//--------------------------------
		internal int[] DrawCommand(Graphics g, string str, int x, int y, int anchor, bool active, int margin, bool cursor) {
			return apdat_.DrawSelect(g, str, x, y, anchor, active, margin, cursor, this, loopCounter_);
		}

		internal int[] DrawCommand(Graphics g, string str, int x, int y, int anchor, bool active, int margin, bool cursor, int color) {
			return apdat_.DrawSelect(g, str, x, y, anchor, active, margin, cursor, this, loopCounter_, color);
		}

		// 数値の入力欄 (figure 桁)
		internal void DrawInputValue(Graphics g, int x, int y, int value, bool input, bool right, int figure) {
			g.SetColor(input ? Graphics.GetColorOfRGB(30, 30, 30) : Graphics.GetColorOfRGB(128, 128, 128));
			g.DrawString(Format(value, figure), x, y, right ? Graphics.RIGHT : Graphics.LEFT);
		}

		//--------------------------------
		//	スクロール
		//--------------------------------
		// 上下キーで num 項目から選ぶ (rows 行ずつ見せる, scrollValue_ が先頭行)
		internal void ScrollControl(int num, int rows) {
			select_ = ScrollControl(num, rows, select_);
		}

		internal int ScrollControl(int num, int rows, int select) {
			if (num > 0 && canvas_.CheckKeyRepeat(KEY_UP)) {
				select = (select <= 0 || select > num) ? num - 1 : select - 1;
			} else if (num > 0 && canvas_.CheckKeyRepeat(KEY_DOWN)) {
				select = select + 1 >= num ? 0 : select + 1;
			}
			UpdateScroll(num, rows, select);
			return select;
		}

		internal void ScrollUpdate(int num, int rows) {
			UpdateScroll(num, rows, select_);
		}

		private void UpdateScroll(int num, int rows, int select) {
			if (select < scrollValue_) {
				scrollValue_ = select;
			} else if (select >= scrollValue_ + rows) {
				scrollValue_ = select - rows + 1;
			}
			scrollValue_ = AppData.Clamp(scrollValue_, 0, AppData.ClampMin(num - rows, 0));
		}

		// 表 : rows 行で1ページ, 左右キーでページをめくる (page_)
		internal void ScrollControlTable(int num, int rows) {
			int pages = AppData.ClampMin((num + rows - 1) / rows, 1);
			if (num > 0 && canvas_.CheckKeyRepeat(KEY_UP)) {
				select_ = (select_ <= 0 || select_ > num) ? num - 1 : select_ - 1;
			} else if (num > 0 && canvas_.CheckKeyRepeat(KEY_DOWN)) {
				select_ = select_ + 1 >= num ? 0 : select_ + 1;
			} else if (canvas_.CheckKeyRepeat(KEY_LEFT)) {
				select_ = (select_ / rows - 1 + pages) % pages * rows + select_ % rows;
			} else if (canvas_.CheckKeyRepeat(KEY_RIGHT)) {
				select_ = (select_ / rows + 1) % pages * rows + select_ % rows;
			}
			ScrollUpdateTable(num, rows);
		}

		internal void ScrollUpdateTable(int num, int rows) {
			page_ = select_ / rows;
		}

		// 枠の右にスクロールバーを描き, つまみのタッチ領域を置く
		internal void DrawScroll(Graphics g, int[] wnd, int num, int rows, int offset, int selectType) {
			int x = wnd[WNDRET_BOX_RIGHT] + 2 + offset;
			int y = wnd[WNDRET_BOX_TOP];
			int h = wnd[WNDRET_BOX_HEIGHT];
			if (num <= rows) {
				return;
			}
			apdat_.DrawVerticalScroll(g, x, y, 3, h, scrollValue_, num - 1, rows);
			GameView.AddTouch(g, 14, x, y, 3, h, 262144, TouchOption.Create(new int[] { num, rows, selectType }));
		}
	}
}
