// Runs the program the way a user does: the host (host/Program.cs) as its own process, with commands on standard
// input and a fresh save folder; returns what it printed.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace tests {
	public static class Play {
		public static string NewSaveDir() {
			string dir = Path.Combine(Path.GetTempPath(), "sushi-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		// タイトル → スタート → 空きスロット → 店の名前 → 開店の会話を送る (ゲーム画面で終わる)
		public static string[] NewGame(string name) {
			var c = new System.Collections.Generic.List<string> { "frames 10", "key OK", "frames 5", "key OK", "frames 5", "text " + name, "frames 50", "screen" };
			for (int i = 0; i < 12; i++) {
				c.Add("key OK");
				c.Add("frames 10");
			}
			return c.ToArray();
		}

		public static string Run(string saveDir, params string[] commands) {
			ProcessStartInfo psi = new ProcessStartInfo("dotnet");
			psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
			psi.ArgumentList.Add("--save");
			psi.ArgumentList.Add(saveDir);
			psi.RedirectStandardInput = true;
			psi.RedirectStandardOutput = true;
			psi.RedirectStandardError = true;
			using (Process p = Process.Start(psi)) {
				var err = p.StandardError.ReadToEndAsync();
				var output = p.StandardOutput.ReadToEndAsync();
				foreach (string c in commands) {
					p.StandardInput.WriteLine(c);
				}
				p.StandardInput.Close();
				p.WaitForExit();
				return output.Result + err.Result;
			}
		}
	
		// ホストを一つ動かしたまま遊ぶ: 命令を送り, そのあとの画面を読んでから次を決める (乱数で変わる流れを追う時)
		public sealed class Session : IDisposable {
			readonly Process p_;
			readonly StringBuilder log_ = new StringBuilder();
			public string screen_ = "";

			public Session() {
				ProcessStartInfo psi = new ProcessStartInfo("dotnet");
				psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
				psi.ArgumentList.Add("--save");
				psi.ArgumentList.Add(NewSaveDir());
				psi.RedirectStandardInput = true;
				psi.RedirectStandardOutput = true;
				psi.RedirectStandardError = true;
				p_ = Process.Start(psi);
				p_.ErrorDataReceived += (s, e) => { };
				p_.BeginErrorReadLine();
			}

			public string Log { get { return log_.ToString(); } }

			// 命令を送り, 最後に画面を出させる: そこまでの出力を返し, 最後の画面 (ソフトキーの行まで) を screen_ に置く
			public string Do(params string[] commands) {
				int screens = commands.Count(c => c == "screen") + 1;
				foreach (string c in commands.Append("screen")) {
					p_.StandardInput.WriteLine(c);
				}
				p_.StandardInput.Flush();
				StringBuilder sb = new StringBuilder();
				string line;
				while (screens > 0 && (line = ReadLine()) != null) {
					sb.Append(line).Append('\n');
					if (line.StartsWith("[")) {		// 画面の最後はソフトキーの行
						screens--;
					}
				}
				log_.Append(sb);
				if (screens > 0) {
					throw new Exception("the host ended:\n" + log_);
				}
				string[] lines = sb.ToString().TrimEnd('\n').Split('\n');
				int begin = Array.FindLastIndex(lines, Math.Max(lines.Length - 2, 0), l => l.StartsWith("[")) + 1;
				screen_ = string.Join("\n", lines, begin, lines.Length - begin);
				return sb.ToString();
			}

			// ホストの次の行: 1分答えなければ (止まった) ホストを終わらせて失敗にする
			string ReadLine() {
				var next = p_.StandardOutput.ReadLineAsync();
				if (!next.Wait(60000)) {
					p_.Kill();
					throw new TimeoutException("the host does not answer:\n" + log_);
				}
				return next.Result;
			}

			// 命令のあとの画面
			public string Screen(params string[] commands) {
				Do(commands);
				return screen_;
			}

			public void Dispose() {
				p_.StandardInput.Close();
				p_.WaitForExit();
				p_.Dispose();
			}
		}
	}
}
