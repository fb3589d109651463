using System;
using System.Collections;
using System.Collections.Generic;
using bririlin.unity.form;
using bririlin.unity.surface;
using bririlin.unity.ui;
using form;

namespace surface
{
	/** ゲーム画面. 描画中にフォームが登録したタッチ領域を持ち、タッチをそのフォームのイベントにする. */
	public class GameView
	{
		// 押す, 動かす, タップ, 離す (TouchEvent.type)
		private const int TOUCH_DOWN = 0;
		private const int TOUCH_UP = 1;
		private const int TOUCH_TAP = 5;
		private const int TOUCH_MOVE = 8;

		// TouchOption.flag_: 他の領域に当たらなかった時だけ当たる (画面全体の「外側」)
		private const int FLAG_OUTSIDE = 2;
		// value の型を持たない値がキーの番号である領域 (矢印, キー領域)
		private static readonly int[] KEY_IDS = { 1, 4, 18, 23 };
		// タップで値を設定したあと決定キーを押す領域 (メニュー, 決定, 一覧の行)
		private static readonly int[] BUTTON_IDS = { 0, 2, 3, 10, 11 };
		// 0 (メニュー) の値の型: TitleForm の selMenu_
		private const int VALUE_MENU = 196608;
		private const int DRAG_STEPS = 4;

		private class Touch
		{
			internal TouchComponent c_;
			internal MyFormBase form_;
			internal TouchOption opt_;
			internal int x_, y_, w_, h_;
		}

		// 最後に描いたフレームのタッチ領域 (登録順)
		private readonly List<Touch> touches_ = new List<Touch>();
		// 描画中のフォーム (FormManager.DrawAllForms が設定)
		internal MyFormBase drawForm_;
		// 押している指が最初に触れた領域
		private Touch first_;

		public int lastTouchX;
		public int lastTouchY;
		public long notesEffect_;		// 気づきボタンを押した時刻

		public static GameView GetInstance() {
			return SurfaceManager.view_;
		}

		public int GetGameWidth() {
			return IApplication.GetCurrentApp().GetWidth();
		}

		public int GetGameHeight() {
			return IApplication.GetCurrentApp().GetHeight();
		}

		// このホストではゲーム画面の 1 ドットが画面の 1 ドット、画面の左上に置く
		public int GetScaleRatio() {
			return 100;
		}

		public int GetX() {
			return 0;
		}

		public int GetY() {
			return 0;
		}

		// 横のソフトキー帯はパッドを横に出す時 (GamePad.GetMode() == 2) だけ. ここでは出さない
		public int GetSideSoftWidth() {
			return 0;
		}

		// 新しいフレームの描画を始める: 前のフレームのタッチ領域を捨て、演出を進める
		internal void BeginFrame() {
			touches_.Clear();
			TouchEffectManager.GetInstance().Frame();
		}

		public void ClearTouchComponent() {
			touches_.Clear();
		}

		// 押している指が id の領域から始まったか
		public bool CheckFirstTouch(int id) {
			return first_ != null && first_.c_.id == id;
		}

		public TouchComponent GetComponent(int id, int value) {
			for (int i = touches_.Count - 1; i >= 0; i--) {
				TouchComponent c = touches_[i].c_;
				if (c.id == id && c.value == value) {
					return c;
				}
			}
			return null;
		}

		public TouchEffect AddEffect(int kind, int x, int y, int param, object arg) {
			TouchEffect e = new TouchEffect(this, kind, x, y, param, arg);
			TouchEffectManager.GetInstance().Add(e);
			return e;
		}

		// 画面全体の領域
		public static void AddTouch(int type) {
			AddTouch(type, 0, null);
		}

		public static void AddTouch(int type, TouchOption opt) {
			AddTouch(type, 0, opt);
		}

		public static void AddTouch(int type, int value, TouchOption opt) {
			GameView view = GetInstance();
			view.Add(type, 0, 0, view.GetGameWidth(), view.GetGameHeight(), value, opt, 0, 0);
		}

		// 矩形の領域 (g の原点からの位置)
		public static void AddTouch(Graphics g, int type, int x, int y, int w, int h) {
			AddTouch(g, type, x, y, w, h, 0, null);
		}

		public static void AddTouch(Graphics g, int type, int x, int y, int w, int h, int value) {
			AddTouch(g, type, x, y, w, h, value, null);
		}

		public static void AddTouch(Graphics g, int type, int x, int y, int w, int h, int value, TouchOption opt) {
			x += g.GetOriginX();
			y += g.GetOriginY();
			GetInstance().Add(type, x, y, w, h, value, opt, x, y);
		}

		// スプライトの外接矩形の領域
		public static void AddTouch(Graphics g, int type, int x, int y, Seb seb, int frame, int value) {
			AddTouch(g, type, x, y, seb, frame, value, null);
		}

		public static void AddTouch(Graphics g, int type, int x, int y, Seb seb, int frame, int value, TouchOption opt) {
			short[] r = seb.GetBoundingRect(frame);
			x += g.GetOriginX();
			y += g.GetOriginY();
			GetInstance().Add(type, x + r[0], y + r[1], r[2], r[3], value, opt, x, y);
		}

		private void Add(int id, int x, int y, int w, int h, int value, TouchOption opt, int paintX, int paintY) {
			int[] m = (opt != null && opt.margin_ != null) ? opt.margin_ : new int[4];	// 左, 右, 上, 下
			Touch t = new Touch();
			t.c_ = new TouchComponent();
			t.c_.id = id;
			t.c_.value = value;
			t.c_.paintX = paintX;
			t.c_.paintY = paintY;
			t.form_ = drawForm_;
			t.opt_ = opt;
			t.x_ = x - m[0];
			t.y_ = y - m[2];
			t.w_ = w + m[0] + m[1];
			t.h_ = h + m[2] + m[3];
			touches_.Add(t);
		}

		// 一番上のフォームの領域のうち (x, y) に当たるもの. 後に登録した領域が上
		private Touch HitTest(int x, int y) {
			FormBase top = FormManager.GetInstance().GetTopForm();
			Touch outside = null;
			for (int i = touches_.Count - 1; i >= 0; i--) {
				Touch t = touches_[i];
				if (t.form_ != top || x < t.x_ || y < t.y_ || x >= t.x_ + t.w_ || y >= t.y_ + t.h_) {
					continue;
				}
				if (t.opt_ == null || (t.opt_.flag_ & FLAG_OUTSIDE) == 0) {
					return t;
				}
				if (outside == null) {
					outside = t;
				}
			}
			return outside;
		}

		/** タップ (ゲーム座標): 当たった領域で押す, タップ, 離すを送る. 何かに当たれば true */
		public bool Tap(int x, int y) {
			Touch t = HitTest(x, y);
			if (t == null) {
				return false;
			}
			Send(t, TOUCH_DOWN, x, y, 0, 0);
			Send(t, TOUCH_TAP, x, y, 0, 0);
			Send(t, TOUCH_UP, x, y, 0, 0);
			return true;
		}

		/** ドラッグ: (x0, y0) で押し、次のフレームから 1 フレームずつ (x1, y1) へ動かして離す.
		    送り終えるまでのフレーム数を返す (どの領域にも当たらなければ 0) */
		public int Drag(int x0, int y0, int x1, int y1) {
			Touch t = HitTest(x0, y0);
			if (t == null) {
				return 0;
			}
			IApplication.GetCurrentApp().StartCoroutine(Drag(t, x0, y0, x1, y1));
			return DRAG_STEPS + 3;
		}

		private IEnumerator Drag(Touch t, int x0, int y0, int x1, int y1) {
			first_ = t;
			Send(t, TOUCH_DOWN, x0, y0, 0, 0);
			yield return null;		// 押した時のキーを次のフレームのフォームが読む
			int px = x0, py = y0;
			for (int i = 1; i <= DRAG_STEPS; i++) {
				yield return null;
				int x = x0 + (x1 - x0) * i / DRAG_STEPS;
				int y = y0 + (y1 - y0) * i / DRAG_STEPS;
				Send(t, TOUCH_MOVE, x, y, x - px, y - py);
				px = x;
				py = y;
			}
			yield return null;
			Send(t, TOUCH_UP, x1, y1, 0, 0);
			first_ = null;
		}

		// 領域を登録したフォームにイベントを送る. フォームが処理しなかったタップは領域の値とキーにする
		private void Send(Touch t, int type, int x, int y, int dx, int dy) {
			lastTouchX = x;
			lastTouchY = y;
			TouchEvent e = new TouchEvent();
			e.component = t.c_;
			e.type = type;
			e.x = x;
			e.y = y;
			e.dx = dx;
			e.dy = dy;
			if (t.form_.OnTouchEvent(e) && type == TOUCH_TAP) {
				Click(t, x);
			}
		}

		private void Click(Touch t, int x) {
			Canvas canvas = Canvas.GetInstance();
			int v = t.c_.value;
			if (Array.IndexOf(KEY_IDS, t.c_.id) >= 0) {
				canvas.KeyClick(1 << v);
				return;
			}
			TouchOption opt = t.opt_;
			int[] d = opt != null ? opt.drag_ : null;
			if (d != null && d.Length == 6 && d[2] > 0) {	// スライダー: 横の位置を 0..d[4]-1 の段階にする
				v = (v & unchecked((int) 0xffff0000)) | Math.Min(Math.Max((x - d[0]) * d[4] / d[2], 0), d[4] - 1);
			}
			if (t.c_.id == 0) {
				v |= VALUE_MENU;
			}
			// 値 = 型 (上位 16 ビット) | 値 (下位 16 ビット, 符号付き). スクロールバー (values_ 付き) はタップで値を変えない
			if ((v & unchecked((int) 0xffff0000)) != 0 && (opt == null || opt.values_ == null)) {
				t.form_.SetTouchValue(v, (short) v);
			}
			if (opt != null && opt.extendValue_ != 0) {
				t.form_.SetTouchValue(opt.extendValue_, (short) opt.extendValue_);
			}
			if (Array.IndexOf(BUTTON_IDS, t.c_.id) >= 0) {
				canvas.KeyClick(1 << 20);
			}
		}
	}
}
