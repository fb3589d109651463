// Replacement of the dalviren.panel text entry panel (a native text input dialog): the host types the text with
// MainPanel.Answer(text) (null = cancelled). A waiting Show(canvas, callback) gets it at once, else the answer is
// queued for the next Show. Answer must be called between frames (the callback may change forms). Like the real
// panel, it keeps at most maxLength characters.
using System.Collections.Generic;
using bririlin.unity.ui;

namespace dalviren.panel
{
	public delegate void OnFinishMethod(string text);

	public class MainPanel
	{
		public static string lastLabel_;		// 最後に表示したパネルのラベル (ホストが知らせると消す)
		private static readonly Queue<string> answers_ = new Queue<string>();
		private static OnFinishMethod waiting_;

		private string label_;
		private int maxLength_;

		public MainPanel() {
		}

		public MainPanel(string label, string defaultText, int maxLength, int inputType, object option) {
			this.label_ = label;
			this.maxLength_ = maxLength;
		}

		// 入力された文字列を返す (入力が無ければ null)
		public virtual string Show(Canvas canvas) {
			lastLabel_ = this.label_;
			return (answers_.Count > 0) ? Clip(answers_.Dequeue()) : null;
		}

		// 入力が終わったら onFinish に文字列を渡す
		public virtual void Show(Canvas canvas, OnFinishMethod onFinish) {
			lastLabel_ = this.label_;
			if (answers_.Count > 0) {
				onFinish(Clip(answers_.Dequeue()));
			} else {
				waiting_ = delegate(string text) { onFinish(Clip(text)); };
			}
		}

		// 長さ maxLength まで
		private string Clip(string text) {
			return (text != null && text.Length > this.maxLength_) ? text.Substring(0, this.maxLength_) : text;
		}

		public static void Answer(string text) {
			OnFinishMethod onFinish = waiting_;
			if (onFinish != null) {
				waiting_ = null;
				onFinish(text);
			} else {
				answers_.Enqueue(text);
			}
		}
	}
}
