// The host: Unity's part, as a console program. It creates main.Main, starts it, runs frames, passes on keys,
// taps and typed text read from standard input (one command a line), and prints what the screen shows.
//   frames N        run N frames
//   key NAME        one press of OK, LEFT, RIGHT, UP, DOWN, SOFT1, SOFT2, 0-9, STAR or POUND
//   tap X Y         a tap at game coordinates, through the touch areas the forms registered
//   drag X0 Y0 X1 Y1  press at (X0, Y0), move to (X1, Y1) and release, running the frames it takes
//   text WORDS      the answer to the next text entry;  cancel: cancels it
//   screen          the strings the last frame drew, with their positions, in reading order
// Option: --save DIR (or the environment variable SUSHI_SAVE_DIR) names the save folder.
using System;
using System.IO;
using System.Linq;
using bririlin.unity.io;
using bririlin.unity.ui;

namespace host {
	public class Program {
		static readonly string[] KEYS = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "STAR", "POUND",
			"", "", "", "", "LEFT", "UP", "RIGHT", "DOWN", "OK", "SOFT1", "SOFT2" };

		main.Main app_;
		int dialogs_;
		readonly TextWriter out_;

		public Program(TextWriter output) {
			out_ = output;
		}

		public static int Main(string[] args) {
			int i = Array.IndexOf(args, "--save");
			if (i >= 0 && i + 1 < args.Length) {
				RecordStore.saveDir_ = args[i + 1];
			}
			new Program(Console.Out).Run(Console.In);
			return 0;
		}

		public void Run(TextReader input) {
			app_ = new main.Main();
			app_.Start();
			Report();
			string line;
			while (!app_.terminated_ && (line = input.ReadLine()) != null) {
				Execute(line.Trim());
				Report();
			}
			if (app_.terminated_) {
				out_.WriteLine("terminated");
			}
		}

		void Execute(string line) {
			string[] w = line.Split(' ', 2);
			switch (w[0]) {
			case "frames":
				for (int n = int.Parse(w[1]); n > 0 && !app_.terminated_; n--) {
					Frame();
				}
				break;
			case "key":
				string name = w.Length > 1 ? w[1] : "";
				int bit = Array.IndexOf(KEYS, name.ToUpperInvariant());
				if (bit < 0 || KEYS[bit] == "") {
					out_.WriteLine("unknown key " + name);
					break;
				}
				Canvas.GetInstance().KeyClick(1 << bit);
				Frame();
				break;
			case "tap":
				string[] xy = w[1].Split(' ');
				surface.GameView.GetInstance().Tap(int.Parse(xy[0]), int.Parse(xy[1]));
				Frame();
				break;
			case "drag":
				int[] d = Array.ConvertAll(w[1].Split(' '), int.Parse);
				for (int n = surface.GameView.GetInstance().Drag(d[0], d[1], d[2], d[3]); n > 0 && !app_.terminated_; n--) {
					Frame();
				}
				break;
			case "text":
			case "cancel":
				dalviren.panel.MainPanel.Answer(w[0] == "text" ? (w.Length > 1 ? w[1] : "") : null);
				Frame();
				break;
			case "screen":
				Graphics g = Canvas.GetInstance().GetGraphics();
				foreach (Graphics.Text t in g.texts_.OrderBy(t => t.y_).ThenBy(t => t.x_)) {
					out_.WriteLine("{0,4} {1,4}  {2}", t.x_, t.y_, t.text_.Replace("\n", " / "));
				}
				out_.WriteLine("[{0}] [{1}]", Canvas.GetInstance().GetSoftLabelL(), Canvas.GetInstance().GetSoftLabelR());
				break;
			case "":
				break;
			default:
				out_.WriteLine("unknown command " + w[0]);
				break;
			}
		}

		void Frame() {
			app_.Update();
		}

		// 新しいダイアログ、文字入力、ブラウザを知らせる (知らせた文字入力とアドレスは消す: 同じものが次に来ても知らせる)
		void Report() {
			for (; dialogs_ < Dialog.shown_.Count; dialogs_++) {
				out_.WriteLine("dialog " + Dialog.shown_[dialogs_]);
			}
			if (dalviren.panel.MainPanel.lastLabel_ != null) {
				out_.WriteLine("text entry: " + dalviren.panel.MainPanel.lastLabel_);
				dalviren.panel.MainPanel.lastLabel_ = null;
			}
			foreach (string url in new[] { Canvas.lastUrl_, UnityEngine.Application.lastUrl_ }) {
				if (url != null) {
					out_.WriteLine("browser: " + url);
				}
			}
			Canvas.lastUrl_ = UnityEngine.Application.lastUrl_ = null;
		}
	}
}
