using System.Text;
using java.lang;
using bririlin.unity.util;

namespace data
{
	/**
	 * イベント. 行番号 = イベントID (AppData.ExecEvent).
	 * 列: 見出し (読まない) | 実行スクリプト
	 *
	 * スクリプトのセル (ReadScript): 命令を & で区切り、命令の中の値を , で区切る (値0 = 命令の種類).
	 * 値は 整数 / $k (呼び出し側の k 番目の整数引数, int.MinValue + k) / "文字列" (stringTable_ の番号に置き換える;
	 * 中では \n = 改行, \t = タブ, \" \\ = そのままの文字, , と & も文字として読む). 値の前後の空白は読まない.
	 * 空のセルは命令なし (長さ0). 例: 2,3,"いらっしゃい!"&0,$0,6
	 */
	public class EventData : BaseData
	{
		/** スクリプトの文字列表. */
		public static string[] stringTable_ = new string[0];

		/** 実行スクリプト. */
		public int[][] execsScript_;

		public EventData()
		{
		}

		public EventData(int no, string src)
		{
			id_ = no;
			Load(src);
		}

		public void Load(string src)
		{
			string[] stArray = StringUtil.Split(src, "\t");
			execsScript_ = ReadScript(stArray[1]);
		}

		/** スクリプトのセルを読む. */
		public static int[][] ReadScript(string src)
		{
			// "文字列" を文字列表の番号にする
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < src.Length; i++) {
				char c = src[i];
				if (c != '"') {
					sb.Append(c);
					continue;
				}
				StringBuilder str = new StringBuilder();
				for (i++; src[i] != '"'; i++) {
					c = src[i];
					if (c == '\\') {
						c = src[++i];
						if (c == 'n') c = '\n';
						else if (c == 't') c = '\t';
					}
					str.Append(c);
				}
				sb.Append(AddString(str.ToString()));
			}
			string[] lines = StringUtil.Split(sb.ToString(), "&", true, true, false);
			int[][] script = new int[lines.Length][];
			for (int i = 0; i < lines.Length; i++) {
				string[] vals = StringUtil.Split(lines[i], ",", true, false, false);
				script[i] = new int[vals.Length];
				for (int j = 0; j < vals.Length; j++) {
					if (vals[j].StartsWith("$")) {
						script[i][j] = int.MinValue + JInteger.ParseInt(vals[j].Substring(1));
					} else {
						script[i][j] = JInteger.ParseInt(vals[j]);
					}
				}
			}
			return script;
		}

		/** 文字列表に加えて番号を返す (同じ文字列は同じ番号). */
		private static int AddString(string str)
		{
			for (int i = 0; i < stringTable_.Length; i++) {
				if (stringTable_[i].Equals(str)) return i;
			}
			string[] table = new string[stringTable_.Length + 1];
			JSystem.Arraycopy(stringTable_, 0, table, 0, stringTable_.Length);
			table[stringTable_.Length] = str;
			stringTable_ = table;
			return stringTable_.Length - 1;
		}
	}
}
