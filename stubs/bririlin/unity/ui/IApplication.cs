// Stand-in for the bririlin framework's application base (Unity's MonoBehaviour part): the host calls Start()
// once and Update() once a frame; coroutines advance one step a frame; Terminate() tells the host to stop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using bririlin.unity.form;

namespace bririlin.unity.ui {
	public class IApplication {
		private static IApplication current_;

		public bool terminated_;
		private bool created_;
		private int width_ = 240, height_ = 240;
		private int orientation_;
		private readonly List<IEnumerator> routines_ = new List<IEnumerator>();
		private readonly List<ThreadStart> onUpdate_ = new List<ThreadStart>();

		protected void Init(IApplication app) { current_ = app; }
		public static IApplication GetCurrentApp() { return current_; }

		public void Start() {
			if (!created_) {
				created_ = true;
				OnCreate();
			}
		}

		public void Update() {
			Canvas.GetInstance().NextFrame();
			for (int i = 0; i < routines_.Count; ) {
				if (routines_[i].MoveNext()) {
					i++;
				} else {
					routines_.RemoveAt(i);
				}
			}
			while (onUpdate_.Count > 0) {
				ThreadStart f = onUpdate_[0];
				onUpdate_.RemoveAt(0);
				f();
			}
			OnUpdate();
			OnDraw();
		}

		public void StartCoroutine(IEnumerator routine) { routines_.Add(routine); }

		public void RunOnUpdate(ThreadStart f) { onUpdate_.Add(f); }
		public object RunOnUiThread(Func<object> f, bool wait) { return f(); }
		public void RunOnUiThread(Action f, bool wait) { f(); }

		public void Terminate() {
			if (!terminated_) {
				terminated_ = true;
				OnDestroy();
			}
		}

		public void SetViewport(int width, int height) {
			width_ = width;
			height_ = height;
		}

		public int GetWidth() { return width_; }
		public int GetHeight() { return height_; }
		public int GetOrientation() { return orientation_; }
		public void SetOrientation(int orientation) { if (orientation >= 0) orientation_ = orientation; }
		public void ResetOrientation() { orientation_ = 0; }
		public string GetPackageName() { return "com.example.sushil"; }		// Lite: the full version's id + one character
		public bool Focus() { return true; }

		public virtual FormManagerBase GetFormManager() { return null; }
		protected virtual void OnCreate() { }
		protected virtual void OnUpdate() { }
		protected virtual void OnDraw() { }
		protected virtual void OnResume() { }
		protected virtual void OnSuspend() { }
		protected virtual void OnDestroy() { }
	}
}
