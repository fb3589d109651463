// Runs the program the way a user does: the host (host/Program.cs) as its own process, with commands on standard
// input and a fresh save folder; returns what it printed.
using System;
using System.Diagnostics;
using System.IO;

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
	}
}
