/*
 * Draws an overlay of numeric readouts: frame rate, free heap in kilobytes, image draw count, and
 * the static draw and update times. Draw resets a shared position pair each frame and hands it to
 * DrawInfo for every readout, and DrawInfo draws a label or a number there and then advances it,
 * so the order of the DrawInfo calls fixes the layout. Labels replace values during the first 40
 * Draw calls, or whenever mode_ is 2. A mode_ of 0 draws only the optional frame bar. DrawNum uses
 * digit sprites from resource 23 when they are loaded and falls back to plain text otherwise.
 */
namespace form {

using java.lang;

using main;

using bririlin.unity.ui;

public class PrintForm : MyFormBase
{

    /// <summary>
    /// アプリデータ
    /// </summary>
    private AppData apdat_;

    /// <summary>
    /// キャンバス
    /// </summary>
    private Canvas canvas_;

    /// <summary>
    /// ランタイム
    /// </summary>
    private JRuntime runtime_;

    /// <summary>
    /// Count of Draw calls. DrawInfo shows labels instead of values while it is below 40.
    /// </summary>
    private int loop_;
    private int screenWidth_;
    /// <summary>
    /// Set to 240 by Init. A height above 240 selects the big-screen layout, where readouts run
    /// left to right in a row and get frames, instead of running down a column.
    /// </summary>
    private int screenHeight_;
    /// <summary>
    /// Set to 1 by Init. A value of 0 hides every readout, 2 shows only labels, and any other value
    /// shows labels for the first 40 frames and values after that.
    /// </summary>
    private int mode_;

    /// <summary>
    /// 描画時間
    /// </summary>
    public static long drawMSec_;

    /// <summary>
    /// 更新時間
    /// </summary>
    public static long updateMSec_;

    /// <summary>
    /// 描画位置
    /// </summary>
    private int[] pos_ = new int[2];



    /// <summary>
    /// コンストラクタ
    /// </summary>
    public PrintForm() : base(6)
    {

    }



////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// 初期化
/// </summary>
////////////////////////////////////////////////////////////////////////////////////////////////////
public override bool Init()
{

    // Caches the app data, canvas and runtime singletons. runtime_ must be set before Draw,
    // because the big-screen layout reads free memory from it.
    base.Init();



    // メンバのシャローコピーを取得
    this.apdat_ = AppData.GetInstance();

    // キャンバスのシャローコピーを取得
    this.canvas_ = Canvas.GetInstance();



    // ランタイムのシャローコピーを取得
    this.runtime_ = JRuntime.GetRuntime();

    // 初期化
    this.screenWidth_  = 240;
    // With a height of 240 the screen counts as small, so Draw starts the column at y 24 and
    // DrawInfo moves down 12 pixels per readout.
    this.screenHeight_ = 240;
    this.mode_ = 1;
    return true;
}



////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// 更新
/// </summary>
////////////////////////////////////////////////////////////////////////////////////////////////////
public override bool Update()
{

    base.Update();



    return true;

}



////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// 描画
/// </summary>
////////////////////////////////////////////////////////////////////////////////////////////////////
public override void Draw(Graphics g)
{

    base.Draw(g);



    // Counted before the mode check, so the 40-frame label period also runs while mode_ is 0.
    this.loop_++;



    // パラメータのポジション取得
    this.pos_[0] = 2;
    // pos_ must be reset every frame because DrawInfo advances it in place, and without this the
    // readouts would drift further on each frame. Big screens start the row at y 240, small ones
    // at y 24.
    this.pos_[1] = 240;
    bool isBigScreen = this.screenHeight_ > 240;
    if (!isBigScreen)
    {
        this.pos_[1] = 24;
    }

    // 状態取得
    // --描画イメージ
    int drawImageCount  = bririlin.common.cfg.Config.drawImageCount_;
    // --描画文字列数
    int drawStringCount = bririlin.common.cfg.Config.drawStringCount_;
    // --描画シェイプ数
    int drawShapeCount  = bririlin.common.cfg.Config.drawShapeCount_;
    // --描画イメージ算出面積
    int drawImageArea = bririlin.common.cfg.Config.drawImageArea_;
    // --描画ソースイメージ算出面積
    int drawSourceImageArea = bririlin.common.cfg.Config.drawSourceImageArea_;



    // 画面フレーム描画
    if (isBigScreen)
    {
        g.SetColor(255, 255, 255);
        if( mode_ == 0 ) {
            g.SetColor(0, 0, 0);
        }
        // Bar behind the row, white, or black when mode_ is 0. It is drawn before the mode check,
        // so it also appears in mode 0.
        g.FillRect(0, pos_[1], 240, 20);
    }



    // Mode 0 stops here, after the bar and before any readout.
    if (this.mode_ == 0) {
        return;
    }



    // 描画処理
    // --FPS
    this.DrawInfo(g, FormManager.GetInstance().GetFps(), this.pos_, 21, Graphics.GetColorOfRGB(0, 0, 0),
                                false, "FPS");
    // --HEAP
    if (isBigScreen)
    {
        // Free memory divided by 1024, giving kilobytes; for example, 2,097,152 bytes shows as
        // 2048.
        this.DrawInfo(g, this.runtime_.FreeMemory() / 1024L, this.pos_, 42, Graphics.GetColorOfRGB(0, 0, 0),
                                false, "HEAP");
    }
    if (isBigScreen)
    {
        this.DrawInfo(g, drawImageCount , this.pos_, 28, Graphics.GetColorOfRGB(0, 0, 255), false, "icnt");
    }
    // --描画時間
    this.DrawInfo(g, PrintForm.drawMSec_, this.pos_, 21, Graphics.GetColorOfRGB(  0, 255, 255), false, "drw");
    // --更新時間
    this.DrawInfo(g, PrintForm.updateMSec_, this.pos_, 21, Graphics.GetColorOfRGB(128, 128, 128), false, "upd");
}



////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// 情報描画
/// </summary>
////////////////////////////////////////////////////////////////////////////////////////////////////
public void DrawInfo(Graphics g, long value, int[] pos, int w, int color, bool percent, string text)
{

    // Draws one readout at pos and then moves pos on, so the caller's single array carries the
    // position from one call to the next.
    bool isBigScreen = this.screenHeight_ > 240;
    if (isBigScreen)
    {
        g.SetColor(color);
        // Frame w + 1 wide around the cell, drawn in the readout's colour, on big screens only.
        g.DrawRect(pos[0] - 1, pos[1] + 3, w + 2 - 1, 13);
    }

    // The label is drawn in black and centred on x + w / 2. Otherwise DrawNum places the number
    // from x + w.
    if (this.mode_ == 2 || this.loop_ < 40) {
        g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
        g.DrawString(text, pos[0] + w / 2, pos[1] + 10, 34);
    } else {
        this.DrawNum(g, value, pos[0], pos[1] + 10, w);
    }

    if (isBigScreen)
    {
        // In the row layout the next cell starts w + 5 to the right; for example, after a 21-wide
        // FPS cell at x 2 the next begins at x 28. In the column layout the next cell is 12 pixels
        // lower.
        pos[0] += w + 5;
    }
    else
    {
        pos[1] += 12;
    }

}



////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// 数値描画
/// </summary>
////////////////////////////////////////////////////////////////////////////////////////////////////
public void DrawNum(Graphics g, long value, int x, int y, int w)
{

    // Forwards with percent false, so the value is drawn as a whole number.
    this.DrawNum(g, value, x, y, w, false);

}
public void DrawNum(Graphics g, long value, int x, int y, int w, bool percent)
{

    // Sprite resource index for the digit images. Both branches check that the entry is loaded
    // before using it.
    int resId = 23;
    
    if (percent) {
        // In percent mode the value is in hundredths: 1234 splits into an integer part of 12 and a
        // fraction of 34. The fraction is formatted to two characters with '0' as the fill.
        string strInt  = JString.ValueOf(value / 100);
        string strDec = bririlin.unity.util.StringUtil.FormatString(JString.ValueOf(value % 100), 2, '0');
        // Falls back to black text when the common resources, their sprite list or entry 23 is
        // missing. The integer part and its dot are placed 6 pixels per fraction character to the
        // left, and they are skipped when the integer part is 0.
        if (apdat_.resCom_ == null || apdat_.resCom_.seb == null || apdat_.resCom_.seb[resId] == null) {
            g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
            g.DrawString(strDec, x + w, y, 36);
            if (value / 100 > 0) {
                g.DrawString(strInt + ".", x + w - StringEx.Length(strDec) * 6, y,
                        36);
            }
        } else {
            apdat_.DrawNumImage(g, resId, strDec, x + w - 1, y, 0, 36);
            if (value / 100 > 0) {
                // The integer part sits left of the fraction by the fraction length times field 4
                // of sprite (0, 0), plus 6. The 2×2 rectangle drawn between them serves as the
                // decimal point.
                apdat_.DrawNumImage(g, resId, strInt, x + w - 1 - StringEx.Length(strDec)
                        * apdat_.resCom_.seb[resId].GetSprite(0, 0)[4] - 6, y, 0, 36);
                g.SetColor(Graphics.GetColorOfRGB(64, 46, 64));
                g.FillRect(x + w - 1 - StringEx.Length(strDec) *
                        apdat_.resCom_.seb[resId].GetSprite(0, 0)[4] - 4,
                        y + 3, 2, 2);
            }
        }
    } else {
        // The same text fallback as the percent branch, with the whole value drawn at x + w.
        if (apdat_.resCom_ == null || apdat_.resCom_.seb == null || apdat_.resCom_.seb[resId] == null) {
            g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
            g.DrawString(JString.ValueOf(value), x + w, y, 36);
        } else {
            apdat_.DrawNumImage(g, resId, value, x + w - 1, y, 0, 36);
        }
    }

}



////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// Form の再開を行います。
/// </summary>
////////////////////////////////////////////////////////////////////////////////////////////////////
public override bool Resume()
{

    base.Resume();



    return true;

}



////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// Form の終了を行います。
/// </summary>
////////////////////////////////////////////////////////////////////////////////////////////////////
public override bool Finish()
{

    base.Finish();



    return true;

}



////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// 処理をサスペンドすべき画面かどうか返します。
/// このクラスが初期値でfalseなので、サスペンドすべき画面の場合はoverrideすること。
/// このクラスで確認に使われている。
/// </summary>
/// <returns></returns>
////////////////////////////////////////////////////////////////////////////////////////////////////
public override bool CheckMainWindow()
{
    // Returns false, so this overlay is never treated as a screen whose processing should be
    // suspended.
    return false;
}



} // class PrintForm

} // namespace form
