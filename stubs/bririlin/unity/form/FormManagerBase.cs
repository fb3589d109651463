// Replacement of the framework's bririlin.unity.form.FormManagerBase: the form stack and the frame loop of the forms.
// Index 0 is the bottom form (the "current form" set by ChangeCurrentForm), the last one is the top form.
// A form put on the stack gets Init() once, from Execute(), so that a push or change made inside another form's
// Init/Update/Draw or inside a text entry callback never runs a form in the middle of another.
using System;
using System.Collections.Generic;
using bririlin.unity.ui;

namespace bririlin.unity.form
{
	public class FormManagerBase
	{
		private readonly List<FormBase> forms_ = new List<FormBase>();
		private FormBase current_;			// Init / Update を実行中のフォーム
		private int removedAt_;				// 実行中のフォームが自分を取り除いた位置
		private int targetFps_ = 20;
		private long fps_;
		private int fpsCount_;
		private long fpsTime_;

		// 1フレーム分の処理: 新しいフォームの初期化, 一番上のフォームの更新
		public void Execute() {
			this.fpsCount_++;
			long now = Environment.TickCount64;
			if (now - this.fpsTime_ >= 1000) {
				this.fps_ = this.fpsCount_ * 1000L / (now - this.fpsTime_);
				this.fpsCount_ = 0;
				this.fpsTime_ = now;
			}
			InitForms();
			FormBase top = GetTopForm();
			if (top == null) {
				// フォームが無くなったらアプリ終了
				IApplication.GetCurrentApp().Terminate();
				return;
			}
			this.current_ = top;
			top.Update();
			this.current_ = null;
			InitForms();
		}

		// まだ初期化していないフォームを下から順に初期化する (Init の中でスタックが変わってもよい)
		private void InitForms() {
			for (int i = 0; i < this.forms_.Count; i++) {
				FormBase form = this.forms_[i];
				if (!form.inited_) {
					form.inited_ = true;
					this.current_ = form;
					form.Init();
					this.current_ = null;
					i = -1;
				}
			}
			ShowSoftLabel();
		}

		// 一番上のフォームのソフトキーラベルを表示する
		internal void ShowSoftLabel() {
			FormBase top = GetTopForm();
			if (top != null) {
				Canvas canvas = Canvas.GetInstance();
				canvas.SetSoftLabel(top.softLabelL_, top.softLabelR_, top.softArgL_, top.softArgR_);
				canvas.UpdateSoftLabel();
			}
		}

		public bool Push(FormBase form) {
			return Push(null, form);
		}

		// form を parent のすぐ上に積む (parent がスタックに無ければ一番上)
		public bool Push(FormBase parent, FormBase form) {
			int idx = this.forms_.IndexOf(parent);
			if (idx < 0 && parent != null && parent == this.current_) {
				idx = Math.Min(this.removedAt_, this.forms_.Count) - 1;	// 取り除かれた実行中のフォームの位置に積む
			}
			if (idx < 0) {
				this.forms_.Add(form);
			} else {
				this.forms_.Insert(idx + 1, form);
			}
			return true;
		}

		// 一番上のフォームを取り除く
		public bool Pop() {
			return Remove(GetTopForm());
		}

		// フォームを取り除き Finish, 一番上だったならその下のフォームを Resume
		internal bool Remove(FormBase form) {
			int idx = this.forms_.IndexOf(form);
			if (idx < 0) {
				return false;
			}
			this.forms_.RemoveAt(idx);
			if (form == this.current_) {
				this.removedAt_ = idx;
			}
			FormBase under = (idx == this.forms_.Count && idx > 0) ? this.forms_[idx - 1] : null;
			Finish(form);
			if (under != null && under.inited_) {
				under.Resume();
			}
			return true;
		}

		private static void Finish(FormBase form) {
			if (form.inited_) {
				form.inited_ = false;
				form.Finish();
			}
		}

		public bool ChangeCurrentForm(FormBase form) {
			return ChangeCurrentForm(form, false);
		}

		// スタックを form だけにする. 既に積まれていた form はそのまま残して Resume, それ以外は Finish.
		// initNow: form の Init をすぐ行う (false なら次の Execute で)
		public bool ChangeCurrentForm(FormBase form, bool initNow) {
			bool kept = this.forms_.Contains(form);
			FormBase[] old = this.forms_.ToArray();
			this.forms_.Clear();
			this.forms_.Add(form);
			for (int i = old.Length - 1; i >= 0; i--) {
				if (old[i] != form) {
					Finish(old[i]);
				}
			}
			if (kept && form.inited_) {
				form.Resume();
			}
			if (initNow) {
				InitForms();
			}
			return true;
		}

		// 全フォームを上から順に Finish して取り除く
		public bool RemoveAllForms() {
			FormBase[] old = this.forms_.ToArray();
			this.forms_.Clear();
			for (int i = old.Length - 1; i >= 0; i--) {
				Finish(old[i]);
			}
			return true;
		}

		// 実行中のフォーム (実行中でなければ一番上のフォーム)
		public FormBase GetCurrentForm() {
			return this.current_ ?? GetTopForm();
		}

		public FormBase GetTopForm() {
			return GetForm(this.forms_.Count - 1);
		}

		public FormBase GetForm(int index) {
			return (index >= 0 && index < this.forms_.Count) ? this.forms_[index] : null;
		}

		public int GetFormIndex(FormBase form) {
			return this.forms_.IndexOf(form);
		}

		public int GetFormsNum() {
			return this.forms_.Count;
		}

		public void SetTargetFps(int fps) {
			this.targetFps_ = fps;
		}

		public int GetTargetFps() {
			return this.targetFps_;
		}

		// 直近1秒間に実行したフレーム数
		public long GetFps() {
			return this.fps_;
		}

		// このホストには一時停止も画面キャプチャも無い
		public bool IsPause() {
			return false;
		}

		public bool IsCapturing() {
			return false;
		}
	}
}
