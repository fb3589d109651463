/*
 * Turns one tab-separated row into a regular recipe definition: name, cook type, ingredient ids
 * and notes. It tracks whether the recipe has been found, and Serialize and Deserialize write and
 * read the state byte and the new flag in that order. Find builds a Recipe from the ingredient ids
 * and sorts each one into the main or sub slot array by its type_. It then inserts the recipe into
 * apdat_.recipes_[1], keeping descending id order.
 */
using System;
using java.io;
using java.util;
using bririlin.unity.util;
using main;
using game;
using form;

namespace data
{
	public class RegularRecipeData : BaseData
	{
		/** 状態：未発見. */
		public const int STATE_UNFINDED = 0;
		
		/** 状態：発見. */
		public const int STATE_FINDED = 1;
		
		/** 名称. */
		public string name_;
		
		/** カレー種類. */
		public int cookType_;
		
		/** 材料. */
		public int[] contesnts_;
		
		/** 気づき. */
		public string notes_;
	
		/** 状態. */
		public int state_;
		
		/** 新規. */
		public bool new_;

		public RegularRecipeData()
		{
		}
		
		public RegularRecipeData(int no, string src)
		{
			id_ = no;
			Load(src);
		}
		public void Load(string src)
		{
			int cnt = 0;
			string[] stArray = StringUtil.Split(src, "\t");
			name_ = stArray[cnt++];
			cookType_ = int.Parse(stArray[cnt++]);
			contesnts_ = AppData.GetIntArray(stArray[cnt++]);
			notes_ = AppData.GetNotes(stArray[cnt++]);
			// In a non-Japanese build, this name gets cook type 4 in place of the loaded value.
			if(MyFormBase.Jp() == false && name_.Equals("Fruit Gelatin")){
				cookType_ = 4;
			}
		}

		/** 状態の変更. */
		public void ChangeState(int state){
			// new_ is raised only on the move from unfound to found.
			if(state_ == STATE_UNFINDED && state == STATE_FINDED){
				new_ = true;
			}
			state_ = state;
		}

		/** ニューゲーム. */
		public void NewGame()
		{
			state_ = STATE_UNFINDED;
			new_ = false;
		}
		/** 読み込み. */
		public void Deserialize(InputStream stream)
		{
			state_ = StreamUtil.ReadByte(stream);
			new_ = StreamUtil.ReadBoolean(stream);
		}
		/** 保存. */
		public void Serialize(OutputStream os)
		{
			StreamUtil.WriteByte(os, (sbyte)state_);
			StreamUtil.WriteBoolean(os, new_);
		}
		
		
		/** 発掘する. */
		public void Find(bool show)
		{
			// Returning early when already found keeps the recipe from being inserted twice.
			if(state_ == STATE_FINDED) return;
			ChangeState(STATE_FINDED);
			int mainCnt = apdat_.cookTypeData_[cookType_].mainContents_;
			int subCnt = apdat_.cookTypeData_[cookType_].subContents_;
			// Slot counts come from the cook type and each slot starts at -1 for empty. The
			// ingredient's type_ picks the array, so it must be 0 or 1, and Search returns the
			// first empty slot.
			int[][] ingrs = new int[][]{new int[mainCnt], new int[subCnt]};
			AppData.ArrayInit(ingrs, -1);
			for(int i = 0; i < contesnts_.Length; i++){
				IngredientData igdata = apdat_.ingredientData_[contesnts_[i]];
				int pos = AppData.Search(ingrs[igdata.type_], -1);
				ingrs[igdata.type_][pos] = igdata.id_;
			}
			Recipe recipe = Recipe.Create(apdat_.cookTypeData_[cookType_].id_, ingrs);
			// A negative id keeps these recipes apart from others: id_ 0 becomes -1 and id_ 4
			// becomes -5.
			recipe.id_ = -(id_ + 1);
			recipe.name_ = name_;
			
			//順番通りにセットされるように位置を取得
			int j = 0;
			// Stops at the first recipe with a smaller id. With existing ids -1 and -3, a new -2
			// goes in at index 1.
			for(j = 0; j < apdat_.recipes_[1].elementCount; j++){
				Recipe rec = (Recipe)apdat_.recipes_[1].elementData[j];
				if(rec.id_ < recipe.id_) break;
			}
			apdat_.recipes_[1].InsertElementAt(recipe, j);

			if(show){
				apdat_.AddPopupMessage(0, MyFormBase.LT("", name_));
			}
		}
		/** 効力がそのまま当てはまるカレー素材を取得する. */
		public IngredientData GetIngredientData()
		{
			// Uses the first ingredient id, so contesnts_ must not be empty.
			return apdat_.ingredientData_[contesnts_[0]];
		}
		/** カレーの種類を取得する. */
		public CookTypeData GetCookTypeData()
		{
			return apdat_.cookTypeData_[cookType_];
		}
	}//class
}
