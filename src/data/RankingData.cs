/*
 * Turns one tab-separated row into a ranking definition: a name, a three-level bonus array, a
 * final script and a hint script, read in that column order. The first constructed instance fills
 * the static apdat_, which every instance then shares.
 */
using System;
using java.io;
using java.util;
using bririlin.unity.util;
using game;
using main;

namespace data
{
	public class RankingData : BaseData
	{
		public static AppData apdat_;

		/** 名称. */
		public string name_;
		
		/** ご褒美. */
		public int[][][] bonus_;
		
		/** 結果に実装するスクリプト. */
		public int[][] finalScript_;
		
		/** ヒントのスクリプト. */
		public int[][] hintScript_;
	
		public RankingData()
		{
		}
		
		public RankingData(int no, string src)
		{
			if(apdat_ == null){
				apdat_ = AppData.GetInstance();
			}
			this.id_ = no;
			Load(src);
		}
		public void Load(string src)
		{
			int cnt = 0;
			string[] stArray = StringUtil.Split(src, "\t");
			name_ = stArray[cnt++];
			bonus_ = AppData.GetInt3Array(stArray[cnt++]);
			finalScript_ = EventData.ReadScript(stArray[cnt++]);
			hintScript_ = EventData.ReadScript(stArray[cnt++]);
		}
	}//class
}
