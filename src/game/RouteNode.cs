/*
 * Holds one grid cell's route-search state: both costs start at Int32.MaxValue, the predecessor at
 * -1, -1, and flag_ combines FLAG_ bits.
 */
using System;

namespace game
{
	public class RouteNode
	{
		//
		// 静的メンバ
		//
		public const SByte FLAG_FIX = 1;
		public const SByte FLAG_QUEUE = 2;
		public const SByte FLAG_GOAL = 4;
		public const SByte FLAG_LAST_GOAL = 8;
		public const SByte FLAG_NEIGHBOR = 16;

		public Int32 cost_;

		public Int32 hcost_;

		public SByte x_;

		public SByte y_;

		public SByte fromX_;

		public SByte fromY_;

		public SByte flag_;
		
		//
		// コンストラクタ
		//
		public RouteNode(int x, int y)
		{
			cost_ = Int32.MaxValue;
			hcost_ = Int32.MaxValue;
			x_ = (SByte)x;
			y_ = (SByte)y;
			fromX_ = -1;
			fromY_ = -1;
			flag_ = 0;
		}
	}
}
