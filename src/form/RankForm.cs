/*
 * Shows a two-page high-score screen. Page 0 shows the best clear points and page 1 the money high
 * score, each with the saved remark for that page, two animated small figures and, when the remark
 * is not the default, a character with a speech bubble. Init picks a random selectable, non-hidden
 * character whose save entry is positive, loads a form-specific sprite set from a record, and
 * enters the single top state, which sets the soft labels. Update flips pages on key repeat and
 * pops the form when soft label 2 is pressed. Draw centres a 240×240 area in the game view and
 * calls _draw with that origin, and Finish disposes the loaded sprites.
 */
namespace form {

using java.lang;

using main;
using surface;

using bririlin.unity.ui;

public class RankForm : MyFormBase
{

    //=========================================================================
    // 状態駆動系メッセージ定数宣言
    //=========================================================================
    /// <summary>
    /// 状態駆動メッセージ : 開始
    /// </summary>
    private const int STATE_TOP        =  0;



    //=========================================================================
    // リソース系メッセージ定数宣言
    //=========================================================================
    /// <summary>
    /// リソース : 背景描画
    /// </summary>
    private const int RESEVENT_SEB_BG  =  0;

    /// <summary>
    /// リソース : キャラ
    /// </summary>
    private const int RESEVENT_SEB_CHARA = 1;



    /// <summary>
    /// リソース : ボックス描画
    /// </summary>
    private const int RESEVENT_SEB_BOX =  1;

    /// <summary>
    /// リソース : 豆人間(喜)描画
    /// </summary>
    private const int RESEVENT_SEB_MINIHAPPY = 2;



    /// <summary>
    /// Incremented on each Update, modulo int.MaxValue. It drives the bobbing of the touch arrows
    /// and the character's body frame.
    /// </summary>
    private int frame_;
    /// <summary>
    /// Animation frame for the two small figures. It advances once per draw and wraps at the frame
    /// count of sprite 4.
    /// </summary>
    private int frame2_;
    /// <summary>
    /// Current page, 0 or 1. It selects the score pair, the title and the saved remark that are
    /// drawn.
    /// </summary>
    private int page_;
    /// <summary>
    /// Index of the character drawn beside the remark, or -1 when Init found no candidate.
    /// </summary>
    private int chara_;

    private int state_;



    /// <summary>
    /// リソースマネージャ生成. イベントフォーム専用。
    /// </summary>
    private ResourceManager resEvent_;



    public RankForm() : base(3)
    {

    }

    public override string ToString()
    {
        return "RankForm:" + this.state_;
    }

    /// <summary>
    /// For each state, indexed by state_, a pair of indices into AppData.softLabels_ for the left
    /// and right labels. Only state 0 has an entry.
    /// </summary>
    private static readonly int[][] softLabels_ = new int[][]
    {
        new int[] { 0, 2 }
    };



    /// <summary>
    /// 初期化
    /// </summary>
    public override bool Init()
    {

        base.Init();



        // Collects each index i whose value in the first save array is positive and whose
        // character is selectable and not hidden. characters_ must have at least as many entries
        // as bins[0].
        java.util.Vector charas = new java.util.Vector();
        for (int i = 0; i < this.apdat_.sysSave_.bins[0].Length; i++) {
            if (this.apdat_.sysSave_.bins[0][i] <= 0) {
 continue;
}
            if (this.apdat_.characters_[i].Check((int)data.Character.SELECTABLE) &&
                 !this.apdat_.characters_[i].Check((int)data.Character.FLAG_HIDE)) {
                data.Character c = this.apdat_.characters_[i];
                charas.AddElement(new JInteger(i));


            }
        }
        // The value stays -1 when there is no candidate, and DrawHuman then receives that -1
        // unchanged.
        this.chara_ = -1;
        if (charas.Size() > 0) {
            // Picks a position in the candidate list, not a character index; for example, with
            // candidates {3, 7}, position 1 selects character 7.
            int idx = AppData.Random(charas.Size());
            this.chara_ = ((JInteger)charas.ElementAt(idx)).IntValue();

    }

    // Loaded here and disposed in Finish. _draw uses entries 0, 4 and 5 of this sprite list, so
    // the loaded data must contain them.
    resEvent_ = new bririlin.unity.ui.ResourceManager("img5.inf", "seb5.inf", null, null, null, null, null);
    resEvent_.Load(bririlin.unity.io.RecordStore.ReadRecord(1, 3), 3);



    // Sets state_ and applies the soft labels from row 0 of softLabels_.
    this.ChangeState(STATE_TOP);

    return true;

}



/// <summary>
/// 更新
/// </summary>
public override bool Update()
{

    base.Update();



    //=========================================================================
    // 共通処理
    //=========================================================================
    this.frame_ = (this.frame_ + 1) % int.MaxValue;



    //=========================================================================
    // 分岐処理
    //=========================================================================

    // 状態確認
    if (this.state_ == STATE_TOP)
    {
        if (this.canvas_.CheckKeyRepeat(65536)) {
  // Adding 2 before the modulo keeps the result non-negative: page 0 becomes (0 - 1 + 2) % 2 = 1.
  this.page_ = (this.page_ - 1 + 2) % 2;		// 左に移動
} else if (this.canvas_.CheckKeyRepeat(262144)) {
  this.page_ = (this.page_ + 1) % 2;	// 右に移動
} else if (this.apdat_.IsPushSoftLabel(2)) {
            // Leaves the screen by popping the form stack and returns that result instead of true.
            return this.formMan_.Pop();		// 次へ
        }
    }


    return true;

}



/// <summary>
/// 描画
/// </summary>
public override void Draw(Graphics g)
{

    base.Draw(g);



    int x = 0;
    int y = 13;



    // 画面の中央がアマリ見えないので調整

    x += (this.view_.GetGameWidth() - 240) / 2;
    // Offsets the origin by half the amount the game view exceeds 240 in each dimension, plus 13
    // vertically; for example, a 320-wide view gives x = 40.
    y += (this.view_.GetGameHeight() - 240) / 2;



    g.SetOrigin(x, y);

    // The finally block restores the origin even if _draw throws, so later drawing is not left
    // offset.
    try {
        this._draw(g);
    } finally {
        g.SetOrigin(0, 0);
    }

}



private void _draw(Graphics g)
{

    //=========================================================================
    // 初期化
    //=========================================================================



    // ユーザーインターフェース取得
    Font ui = g.GetFont(null);



    // Page 0 uses the score pair and page 1 the money pair.
    long networkHighScore = this.apdat_.GetNetHighScore();
    long highScore = this.apdat_.GetHighScore();
    if (this.page_ == 1) {
        networkHighScore = this.apdat_.GettMoneyNetHighScore();
        highScore = this.apdat_.GetMoneyHighScore();
    }



    //=========================================================================
    // 分岐init
    //=========================================================================



    // 状態確認
    if (this.state_ == STATE_TOP)
    {

        // 描画:ウィンドウ
        this.apdat_.DrawWindow(g, 200, 170, 0, "ハイスコア "+(page_+1)+"/"+2);

        // 描画:右タッチ
        GameView.AddTouch(g, 1, 44 - frame_ % 20 / 5, 42, apdat_.resCom_.seb[1], 3, 0+16);

        // 描画:左タッチ
        GameView.AddTouch(g, 1, 193 + frame_ % 20 / 5, 42, apdat_.resCom_.seb[1], 1, 0+18);

        // Page 0 keeps the fixed title, and page 1 takes its title from LT with the argument 15.
        string title = "最高クリアポイント";
        if (this.page_ == 1) {
            title = LT("最高こうげき　ダメージ", 15L);
        }

        int add1 = -9 + 0;
        // 描画:タイトル
        g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
	    // Centred on x 120 by subtracting half the title's measured width.
	    g.DrawString(title, 120 - ui.StringWidthF(title)/2, 68 + add1);



        //=========================================================================
        // イベント
        //=========================================================================

        int add2 = 0;
        int addeva = 2;
        // 描画:吹き出し
        int y = 76 - add2;
        // With add2 at 0 and addeva at 2, the bubble sprite is drawn at y 78, and the two small
        // figures 80 lower, at x 53 and x 184.
        resEvent_.DrawSeb(g, 29, y + addeva, 0);
        resEvent_.DrawSeb(g, 53, y + addeva + 80, 2+RESEVENT_SEB_MINIHAPPY, this.frame2_);
        this.resEvent_.DrawSeb(g, 184, y + addeva + 80, 3+RESEVENT_SEB_MINIHAPPY, this.frame2_);
        // Advanced after both figures are drawn, so they show the same frame. The modulo keeps it
        // within the frame count of sprite 4, which must be non-zero.
        this.frame2_ = (this.frame2_ + 1) % this.resEvent_.seb[2+RESEVENT_SEB_MINIHAPPY].GetMaxFrame();

        // 描画:発言
        string t = this.apdat_.sysSave_.strs[0+this.page_];
        // The character and speech bubble appear only when this page's saved remark differs from
        // its default. The remark text itself is drawn either way, at y 94 + 72 = 166.
        if (!t.Equals(AppData.defSysSaveS_[0+this.page_]))
        {
                this.apdat_.DrawHuman(g, 120, y + 81, 4, this.apdat_.GetBodyFrame(4, this.frame_), this.chara_);

            this.apdat_.DrawFukidashi(g, 120, y + 81 - 30, 53, this.frame_);
        }

        int add = 72 - add2;
        // 描画:タイトル
        g.SetColor(Graphics.GetColorOfRGB(0, 0, 60));
        g.DrawString(t, 120 - ui.StringWidthF(t) / 2, 94 + add);



        int add3 = 68 - add2;
        // 描画
        g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
	    g.DrawString("ﾊｲｽｺｱ", 58, 118 + add3);

        // 描画
        string value = "";
        // Page 0 is formatted by UNI with "P" and page 1 by YEN. Any other page value leaves the
        // text empty.
        if (this.page_ == 0) {
            value = UNI("P", highScore);
        } else if (this.page_ == 1) {
            value = YEN(highScore);
        }
        g.SetColor(Graphics.GetColorOfRGB(200, 100, 60));
		// Placed so the text ends at x 186, measured from its width.
		g.DrawString(value, 58 + 128 - ui.StringWidthF(value), 118 + add3);

    }
}


/// <summary>
/// Form の再開を行います。
/// </summary>
public override bool Resume()
{

    base.Resume();



    return true;

}



/// <summary>
/// Form の終了を行います。
/// </summary>
public override bool Finish()
{



    base.Finish();



    // The null check lets Finish run even when nothing was loaded. Setting the field to null
    // afterwards means a second Finish does not dispose the sprites again.
    if (resEvent_ != null) {
        resEvent_.Dispose();
    }
    resEvent_ = null;



    return true;

}



/// <summary>
/// The soft labels are refreshed on every state change because SetSoftLabel reads the row for the
/// new state_.
/// </summary>
private void ChangeState(int state)
{
    this.state_ = state;
    this.SetSoftLabel();
}



private void SetSoftLabel()
{
    // state_ must index a row of softLabels_. A null row leaves the labels unchanged.
    int[] a = RankForm.softLabels_[this.state_];
    if (a == null) {
 return;
}
    int l = a[0];
    int r = a[1];
    this.SetSoftLabel(AppData.softLabels_[l], AppData.softLabels_[r], null, null);
}



////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// 指定されたメッセージ値を返します。
/// </summary>
/// <param name="type"></param>
/// <param name="index"></param>
/// <returns></returns>
////////////////////////////////////////////////////////////////////////////////////////////////////
public override int GetTouchValue(int type, int index)
{

    // Always 0 for every type and index, and SetTouchValue below ignores its input.
    return 0;

}

////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// 指定されたメッセージ値をセットします。
/// </summary>
/// <param name="type"></param>
/// <param name="value"></param>
////////////////////////////////////////////////////////////////////////////////////////////////////
public override void SetTouchValue(int type, int value)
{

}



public override int GetHashCode()
{

    return base.GetHashCode();

}



} // class RankForm

} // namespace form
