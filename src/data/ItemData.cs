/*
 * Holds one item's fixed definition, parsed from a tab-separated row, and its per-save shop state:
 * stock, sale count, price, buy and use counts, and arrival months. NewGame resets that state from
 * firstStock_ and purchaseData_, and Serialize and Deserialize write and read it in matching
 * order. CheckTerm evaluates the term script through BaseData.apdat_ and on success calls Find,
 * which marks the item found and runs its find script. RaisePrice adds the per-purchase raise,
 * scaled down by buy count for items with bit 128, then caps the price and rounds it down to a
 * multiple of 100.
 */
using java.lang;
using java.io;
using bririlin.unity.util;

namespace data
{
	public class ItemData : BaseData
	{
		/// <summary>
		/// Bits tested with Check against flag_ from the last column: NewGame tests 1, RaisePrice
		/// tests 128, and IngredientData.GetPowerupRank tests 8.
		/// </summary>
		public const int FLAG_INIT_FIND = 1 << 0;
		public const int FLAG_ARRIVAL = 1 << 1;
		public const int FLAG_UNIQUE = 1 << 2;
		public const int FLAG_INFINITY = 1 << 3;
		public const int FLAG_AUTO_ARRIVAL = 1 << 4;
		public const int FLAG_USE = 1 << 5;
		public const int FLAG_COMPL_ARRIVAL = 1 << 6;
		public const int FLAG_ETC_ITEM = 1 << 7;
		public const int FLAG_SALE = 1 << 8;
		public const int FLAG_DELAY = 1 << 9;

		//PURCHASE
		public const int PURCHASE_PRICE = 0;
		public const int PURCHASE_RAISE = 1;
		public const int PURCHASE_NUM = 2;

		//ARRIVAL
		public const int ARRIVAL_MAX = 0;
		public const int ARRIVAL_INTERVAL = 1;
		public const int ARRIVAL_THROW_INTERVAL = 2;
		public const int ARRIVAL_DIFFICULTY = 3;
		public const int ARRIVAL_TOTAL_MAX = 4;
		public const int ARRIVAL_LOW_REVISE = 5;

		//STATE
		public const int STATE_UNFINDED = 0;
		/// <summary>
		/// ChangeState sets new_ only on the move from 0 to 1.
		/// </summary>
		public const int STATE_FINDED = 1;
		public const int STATE_RESEARCH = 2;
		public const int STATE_COMPLETE = 3;

		public const int CATEGORY_ITEM = 0;
		public const int CATEGORY_INGREDIENT = 1;
		public const int CATEGORY_BUILD = 2;
		public const int CATEGORY_ETC = 3;

		//EFFECT
		public const int EFF_QUALITY = 0;
		public const int EFF_CHARGE = 1;
		public const int EFF_COMFORTABLE = 2;
		public const int EFF_TASTE = 3;
		public const int EFF_FLAVOR = 4;
		public const int EFF_TEXTURE = 5;
		public const int EFF_LOOK = 6;
		public const int EFF_COST = 7;
		public const int EFF_CHILD_M = 8;
		public const int EFF_CHILD_F = 9;
		public const int EFF_YOUNG_M = 10;
		public const int EFF_YOUNG_F = 11;
		public const int EFF_MIDDLE_M = 12;
		public const int EFF_MIDDLE_F = 13;
		public const int EFF_OLD_M = 14;
		public const int EFF_OLD_F = 15;

		public string name_;

		public int category_;

		public int icon_;

		public int firstStock_;

		public int preciousLevel_;

		public int[] arrivalData_;

		public int[] purchaseData_;

		public int[][] purchaseScript_;

		/// <summary>
		/// Indexed by ingredient id, giving that ingredient's [code, amount] effect rows, or null.
		/// </summary>
		public int[][][] useEffectIngredient_;

		public int[][][] useEffectFacility_;

		public int[][] data_;

		public int timing_;

		public int[][] termsScript_;

		public int[][] findsScript_;

		public int[][] execsScript_;

		public string explain_;

		public string notes_;

		public int state_;

		public int saleNum_;

		public int buyNum_;

		public int buyResearchNum_;

		public int useNum_;

		public int arrivalMonth_;

		public int notArrivalMonth_;

		public int price_;

		public int stock_;

		public bool new_;

		public ItemData()
		{
		}

		public ItemData(int no, string src)
		{
			this.id_ = no;
			this.Load(src);
		}

		public void Load(string src)
		{
			int idx = 0;
			// Columns are consumed in order through idx; the script columns are parsed by
			// EventData.ReadScript.
			string[] cols = StringUtil.Split(src, "\t");
			this.name_ = cols[idx++];
			this.category_ = JInteger.ParseInt(cols[idx++]);
			this.icon_ = JInteger.ParseInt(cols[idx++]);
			this.firstStock_ = JInteger.ParseInt(cols[idx++]);
			this.preciousLevel_ = JInteger.ParseInt(cols[idx++]);
			this.arrivalData_ = main.AppData.GetIntArray(cols[idx++]);
			this.purchaseData_ = main.AppData.GetIntArray(cols[idx++]);
			this.purchaseScript_ = EventData.ReadScript(cols[idx++]);
			this.useEffectIngredient_ = main.AppData.GetInt3Array(cols[idx++]);
			this.useEffectFacility_ = main.AppData.GetInt3Array(cols[idx++]);
			this.data_ = main.AppData.GetInt2Array(cols[idx++]);
			this.timing_ = JInteger.ParseInt(cols[idx++]);
			this.termsScript_ = EventData.ReadScript(cols[idx++]);
			this.findsScript_ = EventData.ReadScript(cols[idx++]);
			this.execsScript_ = EventData.ReadScript(cols[idx++]);
			this.explain_ = cols[idx++];
			this.notes_ = main.AppData.GetNotes(cols[idx++]);
			this.flag_ = JInteger.ParseInt(cols[idx++]);
		}

		public void ChangeState(int state)
		{
			if (this.state_ == 0 && state == 1)
			{
				this.new_ = true;
			}
			this.state_ = state;
		}

		public void NewGame()
		{
			this.state_ = 0;
			this.new_ = false;
			this.stock_ = this.firstStock_;
			this.saleNum_ = this.purchaseData_[2];
			this.buyNum_ = 0;
			this.buyResearchNum_ = 0;
			this.useNum_ = 0;
			this.arrivalMonth_ = 0;
			this.notArrivalMonth_ = 0;
			this.price_ = this.purchaseData_[0];
			this.ChangeState(0);
			// An item counts as found from the start if it begins with stock or has flag bit 1;
			// the reset to 0 first makes it new.
			bool found = this.stock_ > 0 || this.Check(1);
			if (found)
			{
				this.ChangeState(1);
			}
		}

		public void Deserialize(InputStream stream)
		{
			// Reads in exactly the order Serialize writes, including buyResearchNum_ and
			// notArrivalMonth_ after price_.
			this.state_ = StreamUtil.ReadByte(stream);
			this.new_ = StreamUtil.ReadBoolean(stream);
			this.stock_ = StreamUtil.ReadInt(stream);
			this.saleNum_ = StreamUtil.ReadInt(stream);
			this.buyNum_ = StreamUtil.ReadInt(stream);
			this.useNum_ = StreamUtil.ReadInt(stream);
			this.arrivalMonth_ = StreamUtil.ReadInt(stream);
			this.price_ = StreamUtil.ReadInt(stream);
			this.buyResearchNum_ = StreamUtil.ReadInt(stream);
			this.notArrivalMonth_ = StreamUtil.ReadInt(stream);
		}

		public void Serialize(OutputStream os)
		{
			// Only the state is narrowed to a byte; every other field is written as a full int.
			StreamUtil.WriteByte(os, (sbyte)this.state_);
			StreamUtil.WriteBoolean(os, this.new_);
			StreamUtil.WriteInt(os, this.stock_);
			StreamUtil.WriteInt(os, this.saleNum_);
			StreamUtil.WriteInt(os, this.buyNum_);
			StreamUtil.WriteInt(os, this.useNum_);
			StreamUtil.WriteInt(os, this.arrivalMonth_);
			StreamUtil.WriteInt(os, this.price_);
			StreamUtil.WriteInt(os, this.buyResearchNum_);
			StreamUtil.WriteInt(os, this.notArrivalMonth_);
		}

		public int GetIcon()
		{
			return this.icon_;
		}

		public override int GetTiming()
		{
			return this.timing_;
		}

		public override bool CheckTerm()
		{
			// Meeting the terms has a side effect: Find runs the find script before this returns
			// true.
			bool met = data.BaseData.apdat_.CheckTermScript(this.termsScript_);
			if (met)
			{
				this.Find();
			}
			return met;
		}

		public override bool CheckNotFind()
		{
			return this.state_ == 0;
		}

		public void Find()
		{
			this.ChangeState(1);
			data.BaseData.apdat_.ExecuteScript(this.findsScript_, true, this.name_, null, 0);
		}

		public int GetLabTime()
		{
			return 1200;
		}

		/// <summary>
		/// Does nothing when the raise is 0 or less.
		/// </summary>
		public void RaisePrice()
		{
			if (this.purchaseData_[1] > 0)
			{
				int raise = this.purchaseData_[1];
				// For example, with a raise of 500 and buyNum_ 7, the raise becomes 350; a price
				// of 1230 then becomes 1580, which rounds down to 1500.
				if (this.Check(128))
				{
					if (this.buyNum_ <= 5)
					{
						raise = raise * 80 / 100;
					}
					else if (this.buyNum_ <= 10)
					{
						raise = raise * 70 / 100;
					}
					else if (this.buyNum_ <= 15)
					{
						raise = raise * 60 / 100;
					}
					else if (this.buyNum_ <= 20)
					{
						raise = raise * 50 / 100;
					}
					else if (this.buyNum_ <= 25)
					{
						raise = raise * 40 / 100;
					}
					else if (this.buyNum_ <= 30)
					{
						raise = raise * 30 / 100;
					}
					else if (this.buyNum_ <= 35)
					{
						raise = raise * 20 / 100;
					}
					else
					{
						raise = raise * 10 / 100;
					}
				}
				// The cap at 10,000,000 comes before rounding down to a multiple of 100.
				this.price_ = main.AppData.ClampMax(this.price_ + raise, 10000000);
				this.price_ = this.price_ / 100 * 100;
			}
		}
	}
}
