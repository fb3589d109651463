/*
 * Saves the whole game state into one save slot. SaveGame writes each part of the state (popup
 * scripts, characters, humans, events, map, trial, recipes, orders, scores and more) into its own
 * fresh ByteArrayOutputStream and stores the bytes in a numbered bin of save_. It then packs save_
 * into a single record, writes it to the record store and records summary values for the slot in
 * sysSave_ before calling SaveSystem. Recipes stored in several lists are written as ids from
 * GetRecipeSerializeId. The recipe buffers and string table are reset at the start and written
 * near the end, so entries added to them during the earlier steps are included. The reader must
 * consume each bin's layout exactly as it is written here.
 */
using System;
using java.io;
using java.lang;
using bririlin.common.cfg;
using bririlin.unity.util;
using game;
using data;
using bririlin.unity.graphics;
using bririlin.unity.ui;
using java.util;

namespace main
{
public partial class AppData
{
		public const int EVENT_NEWGAME = 100;

		
		/// <summary>
		/// Static instance of this class; SaveGame uses it to log an error when an order's sushi
		/// cannot be located.
		/// </summary>
		private static AppData apdat_;

		
		/// <summary>
		/// System-wide save; after each game save it gets a packed progress value and two strings
		/// for the slot that was written.
		/// </summary>
		public Property sysSave_;

		
		/// <summary>
		/// Default integer values; entry 14 is copied back into save_ at the start of every save.
		/// </summary>
		public static readonly int[] defSaveI_;
		
		
		/// <summary>
		/// One game save: its ints, strs, lngs, pros and numbered byte bins are filled in by
		/// SaveGame and then packed into a single record.
		/// </summary>
		public Property save_;
		

		
		/// <summary>
		/// Each entry is an object[] holding an int[] of indexes, a JInteger loop count and a
		/// string name, in that order.
		/// </summary>
		public FastVector popupScriptBuffer_;
		

		
		public Map map_;
		
		
		/// <summary>
		/// Order queue entries refer to members of humans_[1] and humans_[0], and are saved as
		/// their positions in those two lists.
		/// </summary>
		public FastVector[] humans_;
		
		
		public int[] eventNum_;
		
		
		public FastVector delayEvents_;
		
		
		public Character[] characters_;
		
		
		/// <summary>
		/// Added to the base record number and to the sysSave_ indexes, so each slot gets its own
		/// record and summary entries.
		/// </summary>
		public static int currentSaveSlot_;
		

		
		public string[] characterSource_;
		

		
		public ItemData[] itemData_;

		
		public ContestData[] contestData_;
		
		
		public CookTypeData[] cookTypeData_;

		
		public RegularRecipeData[] regularRecipeData_;
		
		
		public IngredientData[] ingredientData_;

		
		public PlanData[] planData_;
		

		
		public FastVector[] recipes_;
		

		
		public Recipe contestRecipe_;
		
		
		public Recipe trialRecipe_;
		
		
		public FastVector trialStaves_;
		
		
		public int trialTime_;
		
		
		public int trialMaxTime_;
		
		
		public int trialIngredientProgress_;
		
		
		public FastVector trialIngredients_;

		
		public FastVector trialTask_;

		
		public int trialMode_;
		
		
		/// <summary>
		/// Recreated empty at the start of each save and written to bin 27 after all recipe ids
		/// have been written.
		/// </summary>
		public FastVector recipeSerializeBuffer_;
		
		
		/// <summary>
		/// Recreated empty at the start of each save; its int[] entries are written flat to bin 28.
		/// </summary>
		public FastVector recipeInfoSerializeBuffer_;
		
		
		public FastVector staves_;
		
		
		/// <summary>
		/// Written as a flat run of longs with no lengths, so the reader must already know the
		/// shape of all three levels.
		/// </summary>
		public long[][][] recordReports_;
		
		
		/// <summary>
		/// Recreated empty at the start of each save and written last, to bin 9, after every other
		/// bin.
		/// </summary>
		public FastVector strTable_;
		
		
		public int checkScriptWait_;
		
		
		public int[] checkScriptIndex_;
		
		
		public FastVector customerTask_;

		
		public FastVector orderQueue_;

		
		public Recipe[] endorse_;
		
		
		public int[] greatestSectionScore_;
		
		
		public int[] latestSectionScore_;
		
		
		public int greatestScore_;
		
		
		public int greatestRank_;
		
		
		public int latestScore_;
		
		
		public int latestRank_;
		
		
		public int rankingPublishCount_;
		

		
		public FastVector freeze_;
		
		
		public FastVector collect_;
		
		
		public Recipe bestRecipe_;
		
		
		/// <summary>
		/// Progress marker set before each stage of SaveGame; the finally block does not reset it,
		/// so after an exception it holds the last stage reached.
		/// </summary>
		public int saveLine_;
		

		
		public ChipModel[] chipModels_;
		

		
		/// <summary>
		/// Saved through SerializeHumans; waitHumans_ is saved as positions in this list, so it
		/// must be restored before those positions are resolved.
		/// </summary>
		public FastVector allHumans_;
		
		
		public FastVector waitHumans_;
		
		
		public FastVector buyers_;

		
		public int[] trialStatusEffect_;

		
		public int[] trialStatusAdd_;

		
		public int[] trialStatusRankUpEffect_;

		
		public int[][] trialRankUpQualityValue_;

		


		/// <summary>
		/// auto selects the auto-save record and summary entries instead of the manual ones; with
		/// slot 0 the record is 3 for an auto save and 1 for a manual one.
		/// </summary>
		public void SaveGame(bool auto)
		{
			bririlin.unity.io.RecordStore recordStore = null;
			ByteArrayOutputStream byteArrayOutputStream = null;
			
			try
			{
				// Puts entry 14 back to its default before the state is written.
				save_.ints[14] = defSaveI_[14];
				
				this.saveLine_ = 0;
				// Stores a reference to eventNum_ in the first sub-property, so later changes to
				// that array before packing are included.
				this.save_.pros[0].ints = this.eventNum_;
				
				this.saveLine_ = 1;				
				this.strTable_ = new FastVector();
				this.recipeSerializeBuffer_ = new FastVector();
				this.recipeInfoSerializeBuffer_ = new FastVector();				
				byteArrayOutputStream = new ByteArrayOutputStream();
				// Bin 6 layout: an int count, then for each entry a one-byte index count, that
				// many ints, the loop int and the name string.
				StreamUtil.WriteInt(byteArrayOutputStream, this.popupScriptBuffer_.elementCount);
				
				this.saveLine_ = 2;
				for (int ii = 0; ii < this.popupScriptBuffer_.elementCount; ii++)
				{
					this.saveLine_ = 3;
					object[] scripts = (object[])this.popupScriptBuffer_.elementData[ii];
					this.saveLine_ = 4;
					int[] indexes = (int[])scripts[0];
					int loop = ((JInteger)scripts[1]).IntValue();
					string name = (string)scripts[2];
					this.saveLine_ = 5;
					// The index count goes out as a single signed byte, so the reader reads one
					// byte here and not an int.
					StreamUtil.WriteByte(byteArrayOutputStream, (sbyte)indexes.Length);
					for (int jj = 0; jj < indexes.Length; jj++)
					{
						StreamUtil.WriteInt(byteArrayOutputStream, indexes[jj]);
					}
					this.saveLine_ = 6;
					StreamUtil.WriteInt(byteArrayOutputStream, loop);
					StreamUtil.WriteString(byteArrayOutputStream, name);
					this.saveLine_ = 7;
				}
				
				this.saveLine_ = 8;
				this.save_.bins[6] = byteArrayOutputStream.ToByteArray();
				
				this.saveLine_ = 9;
				byteArrayOutputStream.Close();
				
				this.saveLine_ = 10;
				byteArrayOutputStream = new ByteArrayOutputStream();
				
				this.saveLine_ = 11;
				// The bound comes from characterSource_ while the entries come from characters_,
				// so characters_ must have at least that many non-null entries. No count is
				// written; the reader derives it the same way.
				for (int ii = 0; ii < this.characterSource_.Length; ii++)
				{
					this.saveLine_ = 12;
					this.characters_[ii].Serialize(byteArrayOutputStream);
					this.saveLine_ = 13;
				}
				
				this.saveLine_ = 14;
				this.save_.bins[2] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();
								
				this.saveLine_ = 15;
				byteArrayOutputStream = new ByteArrayOutputStream();
				this.SerializeHumans(byteArrayOutputStream, this.allHumans_);

				this.save_.bins[1] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();
				
				// Bin 3 stores each waiting human as its position in allHumans_ rather than the
				// object, so it only has meaning together with bin 1.
				byteArrayOutputStream = new ByteArrayOutputStream();
				StreamUtil.WriteInt(byteArrayOutputStream, this.waitHumans_.elementCount);
				for (int ii = 0; ii < this.waitHumans_.elementCount; ii++)
				{
					Human human = (Human)this.waitHumans_.elementData[ii];
					StreamUtil.WriteInt(byteArrayOutputStream, this.allHumans_.IndexOf(human));
				}
				
				this.save_.bins[3] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();
				
				byteArrayOutputStream = new ByteArrayOutputStream();
				StreamUtil.WriteInt(byteArrayOutputStream, this.delayEvents_.elementCount);
				for (int ii = 0; ii < this.delayEvents_.elementCount; ii++)
				{
					DelayEvent delayEvent = (DelayEvent)this.delayEvents_.elementData[ii];
					delayEvent.Serialize(byteArrayOutputStream);
				}
				
				this.save_.bins[0] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();
				
				this.saveLine_ = 24;
				byteArrayOutputStream = new ByteArrayOutputStream();
				// Bin 4 holds only the long values, outer loop first; for a 2×3×4 array that is 24
				// longs, or 192 bytes.
				for (int ii = 0; ii < this.recordReports_.Length; ii++)
				{
					for (int jj = 0; jj < this.recordReports_[ii].Length; jj++)
					{
						for (int kk = 0; kk < this.recordReports_[ii][jj].Length; kk++)
						{
							StreamUtil.WriteLong(byteArrayOutputStream, this.recordReports_[ii][jj][kk]);
						}
					}
				}
				this.save_.bins[4] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();
				
				this.saveLine_ = 25;		
				byteArrayOutputStream = new ByteArrayOutputStream();
				// Null models are skipped and nothing marks the skipped slots, so bin 5 holds just
				// the non-null models back to back.
				for (int ii = 0; ii < this.chipModels_.Length; ii++)
				{
					if (this.chipModels_[ii] != null)
					{
						this.chipModels_[ii].Serialize(byteArrayOutputStream);
					}
				}
				this.save_.bins[5] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();				
				
				this.saveLine_ = 26;
				byteArrayOutputStream = new ByteArrayOutputStream();
				// Item data count is one signed byte, while cook type and ingredient data use an
				// int count; each reader must match its own width.
				StreamUtil.WriteByte(byteArrayOutputStream, (sbyte)this.itemData_.Length);
				for (int ii = 0; ii < this.itemData_.Length; ii++)
				{
					this.itemData_[ii].Serialize(byteArrayOutputStream);
				}
				this.save_.bins[7] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();				
				
				this.saveLine_ = 27;
				byteArrayOutputStream = new ByteArrayOutputStream();
				
				// Bin 10 holds the wait value, then every check script index with no count, so the
				// array length must be known when loading.
				StreamUtil.WriteInt(byteArrayOutputStream, this.checkScriptWait_);
				for (int ii = 0; ii < this.checkScriptIndex_.Length; ii++)
				{
					StreamUtil.WriteInt(byteArrayOutputStream, this.checkScriptIndex_[ii]);
				}
				this.save_.bins[10] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();
				
				this.saveLine_ = 28;
				byteArrayOutputStream = new ByteArrayOutputStream();
				this.map_.Serialize(byteArrayOutputStream);
				this.save_.bins[8] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();
				
				this.saveLine_ = 29;
				byteArrayOutputStream = new ByteArrayOutputStream();
				StreamUtil.WriteInt(byteArrayOutputStream, this.cookTypeData_.Length);
				for (int ii = 0; ii < this.cookTypeData_.Length; ii++)
				{
					this.cookTypeData_[ii].Serialize(byteArrayOutputStream);
				}
				this.save_.bins[11] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();				
				
				this.saveLine_ = 30;
				byteArrayOutputStream = new ByteArrayOutputStream();
				StreamUtil.WriteInt(byteArrayOutputStream, this.ingredientData_.Length);
				for (int ii = 0; ii < this.ingredientData_.Length; ii++)
				{
					this.ingredientData_[ii].Serialize(byteArrayOutputStream);
				}
				this.save_.bins[12] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();				

				
				this.saveLine_ = 31;							

				this.saveLine_ = 32;				
				byteArrayOutputStream = new ByteArrayOutputStream();
				// Bin 14 starts with a flag; when no trial recipe exists the bin is just that one
				// boolean and none of the trial fields follow.
				StreamUtil.WriteBoolean(byteArrayOutputStream, this.trialRecipe_ != null);
				if (this.trialRecipe_ != null)
				{
					this.trialRecipe_.Serialize(byteArrayOutputStream);
					StreamUtil.WriteInt(byteArrayOutputStream, this.trialStaves_.elementCount);
					for (int ii = 0; ii < this.trialStaves_.elementCount; ii++)
					{
						int eventId = ((JInteger)this.trialStaves_.elementData[ii]).IntValue();
						StreamUtil.WriteInt(byteArrayOutputStream, eventId);
					}
					StreamUtil.WriteInt(byteArrayOutputStream, this.trialIngredients_.elementCount);
					for (int ii = 0; ii < this.trialIngredients_.elementCount; ii++)
					{
						int[] ingredients = (int[])this.trialIngredients_.elementData[ii];
						StreamUtil.WriteInt(byteArrayOutputStream, ingredients.Length);
						for (int jj = 0; jj < ingredients.Length; jj++)
						{
							StreamUtil.WriteInt(byteArrayOutputStream, ingredients[jj]);
						}
					}
					
					// The three status arrays and the rank-up table are written without lengths,
					// so their sizes must be fixed and the same on load.
					for (int ii = 0; ii < this.trialStatusEffect_.Length; ii++)
					{
						StreamUtil.WriteInt(byteArrayOutputStream, this.trialStatusEffect_[ii]);
					}
					
					for (int ii = 0; ii < this.trialStatusAdd_.Length; ii++)
					{
						StreamUtil.WriteInt(byteArrayOutputStream, this.trialStatusAdd_[ii]);
					}
					
					for (int ii = 0; ii < this.trialStatusRankUpEffect_.Length; ii++)
					{
						StreamUtil.WriteInt(byteArrayOutputStream, this.trialStatusRankUpEffect_[ii]);
					}
					
					for (int ii = 0; ii < this.trialRankUpQualityValue_.Length; ii++)
					{
						for (int jj = 0; jj < this.trialRankUpQualityValue_[ii].Length; jj++)
						{
							StreamUtil.WriteInt(byteArrayOutputStream, this.trialRankUpQualityValue_[ii][jj]);
						}
					}

					
					// A null trialTask_ is written as count 0, which the reader cannot tell apart
					// from an empty list. Each task's ints are written without a length.
					StreamUtil.WriteInt(byteArrayOutputStream, this.trialTask_ == null ? 0 : this.trialTask_.elementCount);
					for (int ii = 0; this.trialTask_ != null && ii < this.trialTask_.elementCount; ii++)
					{
						int[] task = (int[])this.trialTask_.elementData[ii];
						for (int jj = 0; jj < task.Length; jj++)
						{
							StreamUtil.WriteInt(byteArrayOutputStream, task[jj]);
						}
					}
					
					// The order of mode, ingredient progress, time and max time is part of the
					// format.
					StreamUtil.WriteInt(byteArrayOutputStream, this.trialMode_);
					
					StreamUtil.WriteInt(byteArrayOutputStream, this.trialIngredientProgress_);

					StreamUtil.WriteInt(byteArrayOutputStream, this.trialTime_);
					StreamUtil.WriteInt(byteArrayOutputStream, this.trialMaxTime_);
				}
				this.save_.bins[14] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();
				
				this.saveLine_ = 34;
				byteArrayOutputStream = new ByteArrayOutputStream();
				// Bin 17 has no outer count: one list per entry of recipes_, each an int count
				// followed by recipe ids, then the contest recipe id and the best recipe id.
				for (int ii = 0; ii < this.recipes_.Length; ii++)
				{
					StreamUtil.WriteInt(byteArrayOutputStream, this.recipes_[ii].elementCount);
					for (int jj = 0; jj < this.recipes_[ii].elementCount; jj++)
					{
						Recipe recipe = (Recipe)this.recipes_[ii].elementData[jj];
						StreamUtil.WriteInt(byteArrayOutputStream, this.GetRecipeSerializeId(recipe));
					}
				}
				StreamUtil.WriteInt(byteArrayOutputStream, this.GetRecipeSerializeId(this.contestRecipe_));
				StreamUtil.WriteInt(byteArrayOutputStream, this.GetRecipeSerializeId(this.bestRecipe_));
				this.save_.bins[17] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();

				this.saveLine_ = 35;		
				
				this.saveLine_ = 36;
				byteArrayOutputStream = new ByteArrayOutputStream();
				// Buyers are Recipe objects and are saved through GetRecipeSerializeId like the
				// other recipe references.
				StreamUtil.WriteInt(byteArrayOutputStream, this.buyers_.elementCount);
				for (int ii = 0; ii < this.buyers_.elementCount; ii++)
				{
					Recipe buyer = (Recipe)this.buyers_.elementData[ii];
					StreamUtil.WriteInt(byteArrayOutputStream, this.GetRecipeSerializeId(buyer));
				}
				this.save_.bins[18] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();

				this.saveLine_ = 37;
				byteArrayOutputStream = new ByteArrayOutputStream();
				// Staff are saved by character id only, so the characters must already exist when
				// they are resolved on load.
				StreamUtil.WriteInt(byteArrayOutputStream, this.staves_.elementCount);
				for (int ii = 0; ii < this.staves_.elementCount; ii++)
				{
					Character staff = (Character)this.staves_.elementData[ii];
					StreamUtil.WriteInt(byteArrayOutputStream, staff.id_);
				}
				this.save_.bins[15] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();
				
				this.saveLine_ = 38;
				byteArrayOutputStream = new ByteArrayOutputStream();
				StreamUtil.WriteInt(byteArrayOutputStream, this.customerTask_.elementCount);
				for (int ii = 0; ii < this.customerTask_.elementCount; ii++)
				{
					CustomerTask task = (CustomerTask)this.customerTask_.elementData[ii];
					task.Serialize(byteArrayOutputStream);
				}
				this.save_.bins[25] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();
				
				this.saveLine_ = 40;
				byteArrayOutputStream = new ByteArrayOutputStream();
				// Bin 26 holds two lists back to back, freeze_ first and then collect_, each an
				// int count followed by recipe ids.
				StreamUtil.WriteInt(byteArrayOutputStream, this.freeze_.elementCount);
				for (int ii = 0; ii < this.freeze_.elementCount; ii++)
				{
					Recipe custom = (Recipe)this.freeze_.elementData[ii];
					StreamUtil.WriteInt(byteArrayOutputStream, this.GetRecipeSerializeId(custom));
				}
				StreamUtil.WriteInt(byteArrayOutputStream, this.collect_.elementCount);
				for (int ii = 0; ii < this.collect_.elementCount; ii++)
				{
					Recipe custom = (Recipe)this.collect_.elementData[ii];
					StreamUtil.WriteInt(byteArrayOutputStream, this.GetRecipeSerializeId(custom));
				}
				this.save_.bins[26] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();
				
				byteArrayOutputStream = new ByteArrayOutputStream();
				// Contest data count is one signed byte, the same width as the item data count.
				StreamUtil.WriteByte(byteArrayOutputStream, (sbyte)this.contestData_.Length);
				for (int ii = 0; ii < this.contestData_.Length; ii++)
				{
					this.contestData_[ii].Serialize(byteArrayOutputStream);
				}
				this.save_.bins[20] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();
				
				this.saveLine_ = 42;
				byteArrayOutputStream = new ByteArrayOutputStream();
				// Plan data count is written as a short.
				StreamUtil.WriteShort(byteArrayOutputStream, (short)this.planData_.Length);
				for (int ii = 0; ii < this.planData_.Length; ii++)
				{
					this.planData_[ii].Serialize(byteArrayOutputStream);
				}
				this.save_.bins[24] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();
				
				byteArrayOutputStream = new ByteArrayOutputStream();
				// Bin 21: a one-byte order count, then for each order the positions of its two
				// humans and, if present, where its sushi currently is.
				StreamUtil.WriteByte(byteArrayOutputStream, (sbyte)this.orderQueue_.elementCount);
				for(int ii = 0; ii < this.orderQueue_.elementCount; ii++)
				{
					object[] orders = (object[])this.orderQueue_.elementData[ii];
					// orders[0] is looked up in humans_[1] and orders[1] in humans_[0]; the two
					// lists are the reverse of the element order.
					StreamUtil.WriteInt(byteArrayOutputStream, this.humans_[1].IndexOf(orders[0]));
					StreamUtil.WriteInt(byteArrayOutputStream, this.humans_[0].IndexOf(orders[1]));
					
					// A false flag means the order has no sushi and nothing more is written for
					// it.
					StreamUtil.WriteBoolean(byteArrayOutputStream, orders[2] != null);
					if (orders[2] != null)
					{
						Sushi sushi = (Sushi)orders[2];
						Lane lane = sushi.lane_;
						// Tag 0: the sushi is on a lane, saved as the lane building's map cell and
						// the sushi's position on that lane.
						if (lane != null)
						{
							Building building = lane.building_;
							StreamUtil.WriteByte(byteArrayOutputStream, (sbyte)0);
							StreamUtil.WriteShort(byteArrayOutputStream, (short)building.mapchip_.xi_);
							StreamUtil.WriteShort(byteArrayOutputStream, (short)building.mapchip_.yi_);
							StreamUtil.WriteByte(byteArrayOutputStream, (sbyte)lane.sushi_.IndexOf(sushi));
						}
						else
						{
							int handIdx = -1;
							// Tag 1 is used when some human in humans_[0] holds this sushi; the
							// first match wins and its position is written as a short.
							for (int jj = 0; jj < this.humans_[0].elementCount; jj++)
							{
								Human human = (Human)this.humans_[0].elementData[jj];
								if (human.sushi_ == sushi)
								{
									handIdx = jj;
									break;
								}
							}
							if (handIdx != -1)
							{
								StreamUtil.WriteByte(byteArrayOutputStream, (sbyte)1);
								StreamUtil.WriteShort(byteArrayOutputStream, (short)handIdx);
							}
							else
							{
								Building sushiBuilding = null;
								int sushiIdx = -1;
								// Tag 2 searches the buildings in model type table 4 for the sushi
								// and stops at the first building and slot that hold it; for
								// example a match in slot 2 writes the building's x and y and then
								// 2.
								for (int jj = 0; jj < this.map_.modelTypeTable_[4].elementCount && sushiBuilding == null; jj++)
								{
									Building building = (Building)this.map_.modelTypeTable_[4].elementData[jj];
									for (int kk = 0; kk < building.sushi_.Length && sushiBuilding == null; kk++)
									{
										if (building.sushi_[kk] == sushi)
										{
											sushiBuilding = building;
											sushiIdx = kk;
										}
									}
								}
								if (sushiBuilding != null)
								{
									StreamUtil.WriteByte(byteArrayOutputStream, (sbyte)2);
									StreamUtil.WriteShort(byteArrayOutputStream, (short)sushiBuilding.mapchip_.xi_);
									StreamUtil.WriteShort(byteArrayOutputStream, (short)sushiBuilding.mapchip_.yi_);
									StreamUtil.WriteByte(byteArrayOutputStream, (sbyte)sushiIdx);
								}
								else
								{
									// Tag 3: the sushi was found nowhere, so only the tag is
									// written and the reader must expect no location data after
									// it.
									StreamUtil.WriteByte(byteArrayOutputStream, (sbyte)3);
									if (Config.PRINT)
									{
										AppData.apdat_.AddErrorLog("注文キューのシリアライズに失敗");
									}
								}
							}
						}
					}
					
				}
				this.save_.bins[21] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();
				
				this.saveLine_ = 43;
				byteArrayOutputStream = new ByteArrayOutputStream();
				// The endorse array may contain nulls depending on the caller; every entry, null
				// or not, goes through GetRecipeSerializeId.
				StreamUtil.WriteInt(byteArrayOutputStream, this.endorse_.Length);
				for (int ii = 0; ii < this.endorse_.Length; ii++)
				{
					StreamUtil.WriteInt(byteArrayOutputStream, this.GetRecipeSerializeId(this.endorse_[ii]));
				}
				this.save_.bins[22] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();
				
				byteArrayOutputStream = new ByteArrayOutputStream();
				StreamUtil.WriteInt(byteArrayOutputStream, this.regularRecipeData_.Length);
				for (int ii = 0; ii < this.regularRecipeData_.Length; ii++)
				{
					this.regularRecipeData_[ii].Serialize(byteArrayOutputStream);
				}
				this.save_.bins[13] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();
				
				byteArrayOutputStream = new ByteArrayOutputStream();
				// Bin 23: both section score arrays without lengths, then greatest score, greatest
				// rank, latest score, latest rank and ranking publish count.
				for (int ii = 0; ii < this.greatestSectionScore_.Length; ii++)
				{
					StreamUtil.WriteInt(byteArrayOutputStream, this.greatestSectionScore_[ii]);
				}
				for (int ii = 0; ii < this.latestSectionScore_.Length; ii++)
				{
					StreamUtil.WriteInt(byteArrayOutputStream, this.latestSectionScore_[ii]);
				}
				StreamUtil.WriteInt(byteArrayOutputStream, this.greatestScore_);
				StreamUtil.WriteInt(byteArrayOutputStream, this.greatestRank_);
				StreamUtil.WriteInt(byteArrayOutputStream, this.latestScore_);
				StreamUtil.WriteInt(byteArrayOutputStream, this.latestRank_);
				StreamUtil.WriteInt(byteArrayOutputStream, this.rankingPublishCount_);
				this.save_.bins[23] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();						
				
				byteArrayOutputStream = new ByteArrayOutputStream();
				// Written after every GetRecipeSerializeId call above, so it holds every recipe
				// added to the buffer during this save.
				StreamUtil.WriteInt(byteArrayOutputStream, this.recipeSerializeBuffer_.elementCount);
				for (int ii = 0; ii < this.recipeSerializeBuffer_.elementCount; ii++)
				{
					Recipe recipe = (Recipe)this.recipeSerializeBuffer_.elementData[ii];
					recipe.Serialize(byteArrayOutputStream);
				}
				this.save_.bins[27] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();

				byteArrayOutputStream = new ByteArrayOutputStream();
				// Only the number of info arrays is written, not the length of each one, so the
				// reader must know the per-entry size.
				StreamUtil.WriteInt(byteArrayOutputStream, this.recipeInfoSerializeBuffer_.elementCount);
				for (int ii = 0; ii < this.recipeInfoSerializeBuffer_.elementCount; ii++)
				{
					int[] info = (int[])this.recipeInfoSerializeBuffer_.elementData[ii];
					for (int jj = 0; jj < info.Length; jj++)
					{
						StreamUtil.WriteInt(byteArrayOutputStream, info[jj]);
					}
				}
				this.save_.bins[28] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();
								
				this.saveLine_ = 44;
				byteArrayOutputStream = new ByteArrayOutputStream();
				// Written last so that strings added to the table by any earlier Serialize call
				// are included.
				StreamUtil.WriteInt(byteArrayOutputStream, this.strTable_.elementCount);
				for (int ii = 0; ii < this.strTable_.elementCount; ii++)
				{
					StreamUtil.WriteString(byteArrayOutputStream, (string)this.strTable_.elementData[ii]);
				}
				this.save_.bins[9] = byteArrayOutputStream.ToByteArray();
				byteArrayOutputStream.Close();

				this.saveLine_ = 45;
				// Cleared so that the finally block does not close a stream that has already been
				// closed.
				byteArrayOutputStream = null;
				
				// The whole save is packed into one byte array before DisposeBin is called on
				// save_.
				byte[][] store = new byte[][]{ this.save_.ToByteArray() };
				this.save_.DisposeBin();
				
				recordStore = bririlin.unity.io.RecordStore.OpenRecordStore(0);
				// Manual saves go to record 1 plus the slot and auto saves to record 3 plus the
				// slot; for example slot 1 gives record 2 or 4.
				recordStore.WriteRecord((auto ? 3 : 1) + AppData.currentSaveSlot_, store);
				
				this.saveLine_ = 31;
				recordStore.CloseRecordStore();
				recordStore = null;
				
				// Packs three values into one int as decimal fields; ints[1]=2, ints[2]=5 and a
				// GetTime result of 7200 give 2000000 + 50000 + 120 = 2050120. Decoding by
				// division only works while the last part stays below 10000 and ints[2] below 100.
				this.sysSave_.ints[(auto ? 8 : 6) + AppData.currentSaveSlot_] = this.save_.ints[1] * 100 * 10000 + this.save_.ints[2] * 10000 + this.GetTime(this.save_.ints[3], this.save_.ints[4]) / 60;
				// Stores the first long of the save as a string; manual saves use index 4 plus the
				// slot and auto saves use 8 plus the slot.
				this.sysSave_.strs[(auto ? 8 : 4) + AppData.currentSaveSlot_] = JString.ValueOf(this.save_.lngs[0]);
				// Manual saves use index 2 plus the slot and auto saves use 6 plus the slot, so
				// within each range the slot picks the entry.
				this.sysSave_.strs[(auto ? 6 : 2) + AppData.currentSaveSlot_] = this.save_.strs[0];
				
				// When enabled, also hands the packed save bytes to MonkeyData for export to
				// external storage.
				if (GameDefines.ISSaveOut)
				{
					Assets.Scripts.data.MonkeyData.SaveDataToAndroidExternDir(this.save_.ToByteArray());
				}
				this.saveLine_ = 46;
				// The system save is written last, after sysSave_ has the new summary for this
				// slot.
				this.SaveSystem();
			}
			finally
			{
				// Only non-null on an exception path; on success both were already closed and set
				// to null.
				if (byteArrayOutputStream != null) byteArrayOutputStream.Close();
				byteArrayOutputStream = null;
				if (recordStore != null) recordStore.CloseRecordStore();
				recordStore = null;
			}
		}
		
		public void LoadGame(int slot)
		{
			// Delegates to the two-argument overload with false as its second argument.
			LoadGame(slot, false);
		}
}
}
