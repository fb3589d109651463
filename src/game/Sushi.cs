/*
 * Tracks one plate of sushi: its recipe, lane position, lifecycle state from the STATE_ values and
 * a bit set of FLAG_ values. Serialize stores the recipe as an AppData serialize id, and
 * Deserialize reads it back through recipeSerializeBuffer_, so that buffer must match. Back and
 * Lost both mark the plate STATE_DESTROY, clear it as the game form's focused sushi and release
 * its order. Lost also increments a saved counter, and Collect adds the recipe to the collection
 * list before calling Lost.
 */
using System;

using bririlin.unity.util;

using java.lang;
using java.io;
using main;

namespace game
{
	public class Sushi 
	{
		//
		// 静的メンバ
		//
		public const int STATE_LANE = 0;

		public const int STATE_GET = 1;

		public const int STATE_TABLE = 2;

		public const int STATE_PLACE = 3;
		
		public const int STATE_COOK = 4;
		
		public const int STATE_DESTROY = 5;

		public const int FLAG_LOCK = 1;
		
		public const int FLAG_COOK = 2;
		
		public const int FLAG_PLATE = 4;
		
		/**
		 * レーン上の皿の間隔
		 */
		public const int REST_LENGTH = 5;
		
		public Lane lane_;
		
		public Recipe recipe_;
		
		public int pos_;

		public int flag_;

		public Human order_;
		
		public int state_;
		
		public static FastVector buffer_;
		
		/**
		 * コンストラクタ
		 */
		public Sushi()
		{
			recipe_ = null;
			// Starts with FLAG_COOK and FLAG_PLATE set, so flag_ is 6.
			flag_ = FLAG_COOK + FLAG_PLATE;
		}
		
		/**
		 * コンストラクタ
		 */
		public Sushi(Lane lane)
		{
			lane_ = lane;
			
			recipe_ = null;
			flag_ = FLAG_COOK + FLAG_PLATE;
		}
		
		/**
		 * コンストラクタ
		 */
		public Sushi(Lane lane, Recipe recipe)
		{
			lane_ = lane;
			recipe_ = recipe;
			flag_ = FLAG_COOK + FLAG_PLATE;
		}
		
		public void Serialize(OutputStream os)
		{
			AppData apdat = AppData.GetInstance();
			
			StreamUtil.WriteInt(os, apdat.GetRecipeSerializeId(recipe_));
			StreamUtil.WriteInt(os, pos_);
			StreamUtil.WriteInt(os, state_);
			StreamUtil.WriteInt(os, flag_);
			
			if (order_ == null)
			{
				StreamUtil.WriteInt(os, -1);
			}
			else
			{
				// The order is stored as its index in apdat.humans_[1], or -1 when there is none.
				StreamUtil.WriteInt(os, apdat.humans_[1].IndexOf(order_));
			}
		}
		
		public void Deserialize(InputStream stream)
		{
			AppData apdat = AppData.GetInstance();

			recipe_ = (Recipe)apdat.recipeSerializeBuffer_.elementData[StreamUtil.ReadInt(stream)];
			pos_ = StreamUtil.ReadInt(stream);
			
			state_ = StreamUtil.ReadInt(stream);
			flag_ = StreamUtil.ReadInt(stream);
			
			order_ = null;
			int hc = StreamUtil.ReadInt(stream);
			// The order is not resolved here; this sushi and the stored index are queued in the
			// static buffer_, which must exist before any Deserialize call.
			buffer_.AddElement(new object[] { this, new JInteger(hc) });
		}
		
		public int GetPrice()
		{
			return recipe_.GetPrice();
		}
		
		public bool Check(int bits)
		{
			return BitUtil.Check(flag_, bits);
		}
		
		public void On(int bits)
		{
			flag_ |= bits;
		}
		
		public void Off(int bits)
		{
			flag_ = BitUtil.Off(flag_, bits);
		}

		public void Back()
		{
			AppData apdat = AppData.GetInstance();

			state_ = Sushi.STATE_DESTROY;

			if (apdat.frmGame_.focusSushi_ == this)
			{
				apdat.frmGame_.focusSushi_ = null;
			}
			
			OrderEraseCheck();
		}
		
		public void Lost()
		{
			AppData apdat = AppData.GetInstance();

			state_ = Sushi.STATE_DESTROY;

			if (apdat.frmGame_.focusSushi_ == this)
			{
				apdat.frmGame_.focusSushi_ = null;
			}
			
			++apdat.save_.ints[54];
			
			OrderEraseCheck();
		}
		
		// 回収箱
		public void Collect()
		{
			AppData apdat = AppData.GetInstance();

			apdat.collect_.AddElement(recipe_);
			
			Lost();
		}

		internal void OrderEraseCheck()
		{
			if (order_ == null)
			{
				return;
			}
			
			AppData apdat = AppData.GetInstance();
			
			// Clears the third element of every order queue entry that points at this sushi, then
			// drops the order itself.
			for (int i = 0; i < apdat.orderQueue_.elementCount; i ++)
			{
				object[] obj = (object[])apdat.orderQueue_.elementData[i];
				if (obj[2] == this)
				{
					obj[2] = null;
				}
			}
			
			order_ = null;
		}
	}
}
