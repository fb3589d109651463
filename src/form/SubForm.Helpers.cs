/*
 * Partial SubForm helpers covering staff hiring and dismissal, trial start checks, judgment
 * scoring, item power-up previews, touch-value routing, menu layout, notes lookup and the settings
 * window drawing. Most methods read and change the shared apdat_ game state, then trigger scripts
 * or numbered events through it. Several methods return reused field arrays (judgment_tmp,
 * getItemUseEffect_tmp, getNotes_result), so a later call overwrites the contents a caller still
 * holds. Touch values pack a field selector in the upper 16 bits and an index or value in the
 * lower 16 bits; GetTouchValue, SetTouchValue and the drawing code all rely on this packing.
 */
#define JAVA
#define UNITY
using java.lang;
using java.util;
using bririlin.unity.graph;
using bririlin.unity.io;
using bririlin.unity.res;
using bririlin.unity.surface;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using data;
using game;
using UnityEngine;

//--------------------------------
//	būƂFunc
//--------------------------------
namespace form
{
	/// <summary>
	/// Śʏ
	/// </summary>
	public partial class SubForm : MyFormBase
	{
		//--------------------------------
		//	·j
		//--------------------------------
		// j
		public int Employ(Character chara)
		{
			// Hiring adds the character to staff, sets its flag in sysSave_.bins[1], stores its id
			// in save_.ints[9] before any script or event runs, charges its money_ with code 4,
			// and returns the id.
			apdat_.staves_.AddElement(chara);
			apdat_.sysSave_.bins[1][chara.id_] = 1;
			apdat_.save_.ints[9] = chara.id_;
			apdat_.SubMoney(chara.money_, 4);
			if (chara.employScript_.Length > 0)
				apdat_.ExecuteScript(chara.employScript_, true, null, null, 0);
			else
				apdat_.ExecEvent(300 + chara.id_ % 3);
			return chara.id_;
		}

		// Eփ
		public void Layoff(Character chara)
		{
			apdat_.staves_.RemoveElement(chara);
			// The id is stored in save_.ints[9] before the layoff script or event, the same slot
			// Employ uses.
			apdat_.save_.ints[9] = chara.id_;
			if (chara.layoffScript_.Length > 0)
				apdat_.ExecuteScript(chara.layoffScript_, true, null, null, 0);
			else
				apdat_.ExecEvent(320 + chara.id_ % 4);

			// If the character is present on the map, its script is cleared, states 6 and 2 drop
			// back to state 0, and it is unlinked from its workshop on both sides so neither
			// object still points at the other.
			Human human = apdat_.SearchHuman(chara.id_);
			if (human != null) {
				human.ClearScript();
				if (human.state_ == 6 || human.state_ == 2)
					human.ChangeState(0);
				if (human.workshop_ != null && human.workshop_.human_ != null)
					human.workshop_.human_ = null;
				human.workshop_ = null;
			}
		}

		internal void SetColor(Graphics g, bool b, int r1, int g1, int b1, int r2, int g2, int b2)
		{
			// Picks the first RGB triple when b is true and the second otherwise.
			if (b)
				g.SetColor(r1, g1, b1);
			else
				g.SetColor(r2, g2, b2);
		}

		internal static TextLayout CreateTextLayout(
			int width, int height, int speed, int color, int lineSpace)
		{
			// Passes null text, so the layout is sized and styled but SetText is never called.
			return CreateTextLayout(width, height, speed, color, lineSpace, null);
		}

		internal static TextLayout CreateTextLayout(
			int width, int height, int speed, int color, int lineSpace, string text)
		{
			TextLayout tl = new TextLayout();
			tl.SetSize(width, height);
			tl.SetSpeed(speed);
			tl.SetColor(color);
			tl.SetLineSpace(lineSpace);
			if (text != null) {
				tl.SetText(text);
			}
			return tl;
		}

		// ̈ڍs
		internal SubForm OpenTrialStart()
		{
			// Checks run in a fixed order and each one that fails triggers its own event and
			// returns null. A trial already in progress shows event 119 with the current trial
			// ratio.
			if (apdat_.trialRecipe_ != null) {
				apdat_.ExecEvent(119, JString.ValueOf(apdat_.GetTrialRatio()));
				return null;
			}
			// With no buildings in model table 27, event 123 runs and this form is popped.
			if (apdat_.map_.modelTable_[27].elementCount == 0) {
				apdat_.ExecEvent(123);
				Pop();
				return null;
			}
			bool flag = false;
			// At least one building in table 27 must have buildWait_ of zero or less; if none
			// does, event 124 runs and this form is popped.
			for (int i = 0; i < apdat_.map_.modelTable_[27].elementCount; i++) {
				if (((Building)apdat_.map_.modelTable_[27].elementData[i]).buildWait_ <= 0)
					flag = true;
			}
			if (flag == false) {
				apdat_.ExecEvent(124);
				Pop();
				return null;
			}
			// With no staff, the event depends on the plans: 236 runs unless some plan flagged 4
			// is in state 2 or 5, in which case 118 runs.
			if (apdat_.staves_.elementCount == 0) {
				bool flag5 = true;
				for (int j = 0; j < apdat_.planData_.Length; j++) {
					if (apdat_.planData_[j].Check(4)) {
						if (apdat_.planData_[j].state_ == 2 || apdat_.planData_[j].state_ == 5)
							flag5 = false;
					}
				}
				if (flag5)
					apdat_.ExecEvent(236);
				else
					apdat_.ExecEvent(118);
				return null;
			}
			if (apdat_.GetTrialPossibleMembers() == 0) {
				apdat_.ExecEvent(184);
				return null;
			}
			// Once every check passes, a cook-type selection form is pushed and returned.
			SubForm form = new SubForm(TYPE_COOKTYPE_SELECT);
			this.Push(form);
			return form;
		}

		// ӂ
		internal int[][] GetJudgment(Recipe recipe, int coin)
		{
			// Fills judgment_tmp: row 0 holds eased effect values (staff part, coin part, total),
			// row 1 holds note counts, and row 2 holds raw scores (staff, coin, sum).
			IngredientData ingreData = recipe.GetMainIngredientData();
			int power = apdat_.GetJudgePower(apdat_.trialStaves_);
			int coinPower = coin;
			// In the main ingredient's best season, both staff power and coin power gain 10
			// percent; for example 200 becomes 220.
			if (ingreData.CheckBestSeason()) {	// ̎̕ȕixgp
				power = (power * 110) / 100;
				coinPower = (coinPower * 110) / 100;
			}
			AppData.ArrayInit(judgment_tmp, 0);
			int diff = ingreData.judgeDifficulty_;
			int[] basePower = { 40, 70, 150, 190, 250, 300 };
			// judgeDifficulty_ indexes the six base powers, so it must be between 0 and 5. A
			// higher difficulty means a larger divisor and lower scores.
			int basePo = basePower[diff];
			int subScore = 30;	// Ԃ̓K؂ȃX^bt̎Ⴂ
			int score1 = power * subScore / basePo;
			subScore = 20;	// \̑SʓKȗDZ̃S[^[hŃP[XS[
			int score2 = coinPower * subScore / basePo;
			// Coin score above 20 grows at half rate. Example: coinPower 300 with basePo 150 gives
			// 40, which becomes 20 + 20/2 = 30.
			if (score2 > subScore)
				score2 = subScore + (score2 - subScore) / 2;
			int maxScore = 70;
			int maxScore1 = 80;
			// Staff score is capped at 80 first, then the sum is capped at 80 and the coin score
			// is recomputed as the remainder. This means the coin part is the one that gets
			// trimmed.
			score1 = AppData.ClampMax(score1, maxScore1);
			int scoreSum = AppData.ClampMax(score1 + score2, maxScore1);
			score2 = scoreSum - score1;
			int scoreEff1 = 0, scoreEff2 = 0, scoreEffect = 0;
			// Sums up to 70 are eased on two segments, below 20 and from 20 to 70. Sums above 70
			// add an eased bonus of up to 20 on top of 100 over the next 10 points. In both cases
			// the coin part of the effect is split off in proportion to score2.
			if (scoreSum <= maxScore) {
				if (scoreSum < 20) {
					scoreEffect = Graph.Easing(0, 50, 20, scoreSum, 0);
				} else {
					scoreEffect = Graph.Easing(50, 100, maxScore - 20, scoreSum - 20, 0);
				}
				scoreEff2 = score2 * scoreEffect / scoreSum;
				scoreEff1 = scoreEffect - scoreEff2;
			} else {
				int t = scoreSum - maxScore;
				int duration = 10;
				scoreEffect = 100 + Graph.Easing(0, 20, duration, t, 0);
				scoreEff2 = score2 * scoreEffect / scoreSum;
				scoreEff1 = scoreEffect - scoreEff2;
			}
			judgment_tmp[0][0] = scoreEff1;
			judgment_tmp[0][1] = scoreEff2;
			judgment_tmp[0][2] = scoreEffect;
			judgment_tmp[2][0] = score1;
			judgment_tmp[2][1] = score2;
			judgment_tmp[2][2] = scoreSum;

			// Notes come from staff power with a random extra, plus coin/5 with growth above 30
			// halved. Example: coin 200 gives 40, which becomes 35, and 38 in best season. Total
			// is clamped to at least 1.
			int pNote = 2 + power / 10 + AppData.Random(2 + power / 20);
			int pNote2 = coin / 5;
			if (pNote2 > 30)
				pNote2 = 30 + (pNote2 - 30) / 2;
			if (ingreData.CheckBestSeason())	// ̎̃pxg
				pNote2 = (pNote2 * 110) / 100;
			judgment_tmp[1][0] = AppData.ClampMin(pNote + pNote2, 1);
			// judgment_tmp[1][1] is set only when the coin part of the effect is zero; otherwise
			// it keeps the 0 from ArrayInit.
			if (scoreEff2 == 0)
				judgment_tmp[1][1] = AppData.ClampMin(pNote2, 1);
			judgment_tmp[1][2] = judgment_tmp[1][0] + judgment_tmp[1][1];
			return judgment_tmp;
		}
		
		// ӂ
		internal string GetJudgmentEstimate(Recipe recipe, int coin)
		{
			int[][] judgment = GetJudgment(recipe, coin);
			// Only the total effect judgment[0][2] is used, and it does not depend on the random
			// note roll. The message is chosen by its band, and anything above 100 falls through
			// to the last message.
			int result = judgment[0][2];
			if (result < 10)				return "もう何がなんだか…";
			if (result < 20)				return "期待しないでください…";
			if (result < 30)				return "この目利きは難しいですね";
			if (result < 40) return "少し質は落ちるかも";
			if (result < 60)		return "それなりを見つけてきます";
			if (result < 75)				return "並以上を当てにいきます";
			if (result < 90)				return "高級品を探してみます";
			if (result <= 100)				return "一番上等なのを狙います";
			return "特別な逸品が見つかるかも…";
		}

		//--------------------------------
		//		[eBeB
		//--------------------------------
		/// <summary>
		/// @
		/// </summary>
		/// <returns>[ʁisps_,sps_,tD)</returns>
		internal int[][] GetItemUseEffect(Building b, ChipModel model, ItemData item)
		{
			// The result array is allocated once and cleared on every call: row 0 holds three spec
			// deltas and row 1 holds eight affinity deltas.
			if (getItemUseEffect_tmp == null) {
				getItemUseEffect_tmp = new int[2][];
				getItemUseEffect_tmp[0] = new int[3];
				getItemUseEffect_tmp[1] = new int[8];
			}

			AppData.ArrayInit(getItemUseEffect_tmp, 0);
			int[][] sps = getItemUseEffect_tmp;
			int[][] values = item.useEffectFacility_[model.id_];
			int[][] work = JTool.MakeArray<int[][]>(2, 2);
			// Each work, affinity and comfort entry keeps a before value in index 0 and an after
			// value in index 1. Values come from the placed building when b is given and from the
			// model otherwise.
			work[0][0] = work[0][1] = b != null ? b.GetSpec(2) : model.GetSpec(2);
			work[1][0] = work[1][1] = b != null ? b.GetSpec(1) : model.GetSpec(1);
			int[][] affi = JTool.MakeArray<int[][]>(8, 2);
			for (int i = 0; i < affi.Length; i++)
				affi[i][0] = affi[i][1] = model.affinities_[i];
			int[] td = new int[2];
			td[0] = td[1] = b != null ? b.comfortable_ : model.GetSpec(0);
			// numUse is how many times this item has already been used on this model. It weakens
			// repeat effects and blocks one-time effects.
			int numUse = model.itemUseNum_[item.id_];

			for (int i = 0; values != null && i < values.Length; i++) {
				// Each effect entry is a type and an optional amount, which defaults to 0 when
				// absent.
				int th = values[i][0];
				int v = 0;
				if (1 < values[i].Length)
					v = values[i][1];
				int v0 = v;
				switch (th) {
				case 0:
				case 1:
					// Unless the item has flag 8, the amount loses 25 percent per previous use;
					// for example 40 after two uses gives 30, then 22.
					if (!item.Check(8)) {	// SϧŖȂ
						for (int j = 0; j < numUse; j++)
							v = (v * 75) / 100;
					}
					if (th == 0 && model.specEnables_[1]) {
						// A positive amount that decays to 0 still gives 1 while numUse is below
						// 10. Spec 1 never drops below 0.
						if (v == 0 && v0 > 0 && numUse < 10)
							v = 1;
						work[1][1] = AppData.ClampMin(work[1][1] + v, 0);
					} else if (th == 1 && model.specEnables_[2]) {
						// The spec 2 amount is truncated to a multiple of 10 before it is added.
						v = (v / 10) * 10;
						work[0][1] = AppData.ClampMin(work[0][1] + v, 0);
					}
					break;
				case 2:	// R.Ȃ
					// Comfort effects apply only on first use.
					if (numUse > 0)
						break;
					td[1] += v;
					break;
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
				case 13:
				case 14:
				case 15:
					if (numUse > 0)	// ̎A~̓K
						break;
					// Types 8 to 15 map to affinity indices 0 to 7. They apply only on first use,
					// and each result is clamped to 0 to 6.
					int n = th - 8;
					affi[n][1] = AppData.Clamp(affi[n][1] + v, 0, 6);
					break;
				}
			}

			// When the spec 2 gain would pass the model's maximum, the part over the maximum
			// counts at one fifth and the total is rounded down to tens. Example: spec 180, max
			// 200, gain 60 gives 20 + 40/5 = 28, which becomes 20.
			if (work[0][0] < work[0][1]) {	// Ȃ
				int spec = model.GetSpec(2);
				int specMax = model.GetSpecMax(2);
				int overflow = work[0][1] - work[0][0];
				if (spec + overflow > specMax) {	// Zbgł͊Ȃ܂
					int limit = AppData.ClampMin(specMax - spec, 0);
					limit += (overflow - limit) / 5;	// 5͐ڂ̏]
					limit = (limit / 10) * 10;		// ŏ10̒lɉ
					work[0][1] = work[0][0] + limit;
				}
			}

			// Results are deltas (after minus before), not absolute values.
			sps[0][0] = work[0][1] - work[0][0];
			sps[0][1] = work[1][1] - work[1][0];
			sps[0][2] = td[1] - td[0];
			for (int i = 0; i < affi.Length; i++)
				sps[1][i] = affi[i][1] - affi[i][0];

			return sps;
		}

		/// <summary>
		/// @̂NNɂƂl
		/// </summary>
		public int GetPowerupRank(Building b, ChipModel model, ItemData item)
		{
			// Rank 1 means neither spec 2 nor spec 1 changes. Otherwise the loop accumulates spec
			// 2 divided by 25 plus the spec 1 delta. A negative total gives 0, up to 6 gives 2,
			// and anything higher gives 3.
			int[][] sps = GetItemUseEffect(b, model, item);
			if (sps[0][0] == 0  &&  sps[0][1] == 0)		// ܂
				return 1;

			int rank = 0;
			for (int i = 0; i < sps[0].Length; i++) {
				rank += (sps[0][0] / 25);
				rank += (sps[0][1]);
			}
			if (rank < 0)			// ̂܂܂ɂ
				return 0;
			if (rank <= 6)			// 興̏񂠂
				return 2;
			return 3;
		}
		//--------------------------------
		//		tB[h
		//--------------------------------
		public override int GetTouchValue(int type, int index)
		{
			// RgO
			type &= unchecked((int)0xffff0000);
			// 131072, 262144 and 327680 select select_, scrollValue_ and buildCategory_; any other
			// selector is passed to the base class.
			switch (type) {
			case 131072:
				return select_;
			case 262144:
				return scrollValue_;
			case 327680:
				return buildCategory_;
			}
			return base.GetTouchValue(type, index);
		}

		public override void SetTouchValue(int type, int value)
		{
			// RgO
			type &= unchecked((int)0xffff0000);
			switch (type) {
			case 131072:
				this.select_ = value;
				break;
			case 262144:
				this.scrollValue_ = value;
				break;
			case 327680:
				this.buildCategory_ = value;
				break;
			// Sets the QR flag and enables button clicks. If the screen is not in orientation 0,
			// the current orientation is saved in GameDefines.nowScreen and orientation is forced
			// to 0.
			case 786432:
				main.Main.QRCode = true;
				GameDefines.canclickbutton=true;
				if(app_.GetOrientation()!=0)
				{
					GameDefines.nowScreen=app_.GetOrientation();
					app_.SetOrientation(0);
				}
				break;
			case 917504:
				TalkingDataGA.IsTapTapInstalled();
				break;
			case 851968:
				// OnClick runs on a separate thread so the HTTP report does not hold up the touch
				// handling before the configured site URL opens.
				JThread td = new JThread(new System.Threading.ThreadStart(OnClick));
				td.Start();
				UnityEngine.Application.OpenURL(GameDefines.ButtonsURL_SeltSite);
				break; 
			default:
				base.SetTouchValue(type, value);
				break;
			}
		}
		
		private void OnClick()
		{
			try
			{
				// The first call stores the isclick key and reports 0; every later call finds the
				// key and reports 1.
				int isClick=0;
				if (UnityEngine.PlayerPrefs.HasKey("isclick")) 
				{
					isClick=1;
				} 
				else
				{
					UnityEngine.PlayerPrefs.SetInt("isclick", 1);
				}
				
				string channel="&channel="+ThirdPartyPlatform.ChannelId;
				string pid="&pid="+GameDefines.GAME_ID;
				string roleid="&roleid="+Singleton<Globals>.Instance.MGameDataManager.MActorData.PlayerID;
				string buttonid="&buttonid="+(int)0;
				string isclick1="&isclick="+isClick;
				// Sends a request to the site-click URL carrying the game id, channel, player id,
				// button 0 and the repeat-click flag. Errors are only logged as warnings because
				// nothing on this thread can handle them.
				Http.Connect(MyConfig.URL_SITECLICK+pid+channel+roleid+buttonid+isclick1);
			}
			catch(System.Exception e)
			{
				Debug.LogWarning(e);
			}
		}

		public override bool OnTouchEvent(bririlin.unity.surface.TouchEvent e)
		{
			TouchComponent c = e.component;
			// Component 26 with event type 5 starts the notes effect and sends key 2048, but only
			// when the current selection has notes.
			if (c.id == 26 && e.type == 5) {	// NŏItf
				if (GetNotes() != null) {
					view_.notesEffect_ = JSystem.CurrentTimeMillis();
					canvas_.KeyDown(2048, true);
				}
			}
			// Type 18 forms switch between three build categories; returning false marks the touch
			// as handled here.
			if (type_ == 18) {
				bool ret = true;
				int n = 0;
				switch (c.id) {
				case 3:	// X#`[uւݐ؂ւht
					// Only category tab components are handled: on touch down or move, n is the
					// distance from the current category to the touched one.
					if ((c.value & 0xffff0000) != (327680 & 0xffff0000))
						break;
					if (e.type == 1 || e.type == 2)		// touchDown/touchMove
						n = (c.value & 0xffff) - buildCategory_;
					ret = false;
					break;
				case 18:
					if (e.type == 5) {
						// The arrow with value 16 steps left, and any other value steps right;
						// each adds a sliding effect in that direction.
						surface.TouchEffect te = view_.AddEffect(0, c.paintX, c.paintY, c.value == 16 ? 2 : 3, c);
						if (c.value == 16) {
							te.vx_ = -10;
							n = -1;
						} else {
							te.vx_ = 10;
							n = 1;
						}
						ret = false;
					}
					break;
				}
				if (n != 0) {
					int last = buildCategory_;
					// Adding 3 before the modulo keeps the index non-negative; for example
					// category 0 with n -1 becomes 2.
					buildCategory_ = ((buildCategory_ + n) + 3) % 3;
					// Entries are shown two per row: 5 entries give (5+1)/2 - 1 = 2 as the maximum
					// scroll.
					scrollMaximum_ = (buildList_[buildCategory_].Length + 1) / 2 - 1;
					scrollValue_ = 0;
					select_ = 0;
					if (last != buildCategory_) {
						// The soft labels are refreshed only if the category actually changed.
						// Label 7 is used when the first entry is valid and its chip model has
						// flag 16.
						if (select_ < buildList_[buildCategory_].Length && buildList_[buildCategory_][select_][0] != -1 && apdat_.chipModels_[buildList_[buildCategory_][select_][1]].Check(16)) {	// ̃ȂȂԂ
							SetSoftLabel(AppData.softLabels_[7], AppData.softLabels_[configData_[type_][1]], null, null);
						} else {
							SetSoftLabel(AppData.softLabels_[configData_[type_][0]], AppData.softLabels_[configData_[type_][1]], null, null);
						}
					}
					TouchComponent tc = view_.GetComponent(3, 327680 | buildCategory_);
					if (tc != null)
						view_.AddEffect(1, tc.paintX, tc.paintY, -1, tc);
				}
				return ret;
			}
			return true;
		}

		public SubForm MakeSubMenu(int type, int x, int y, int menuIndex)
		{
			// The parent link and index set here are what UpdateMenuLayout uses to place the
			// submenu.
			return new SubForm(type, x, y) {
				submenuParent_ = this,
				submenuIndex_ = menuIndex,
			};
		}

		public void UpdateMenuLayout()
		{
			int bottom = this.view_.GetGameHeight();
			if (this.pad_.GetMode() == 2) {
				// In pad mode 2, the pad's height is removed from the usable height, after
				// converting 44 units between pad and view scale and adding a 10 margin.
				bottom -= (int)(44 * this.pad_.GetScaleRatio() / this.view_.GetScaleRatio()) + 10;
			}
			// Rows are 24 when the estimated menu bottom would pass the usable height and 26
			// otherwise. A submenu estimates from its parent with 25 per item.
			int height = y_ + this.menus_.Length * 26;
			if (submenuParent_ != null) {
				height = submenuParent_.y_ + submenuParent_.menus_.Length * 25;
			}
			if (bottom < height) {
				menuHeight_ = 24;
			} else {
				menuHeight_ = 26;
			}
			if (submenuParent_ != null) {
				// A submenu lines up with its parent's item; for example parent y 40, index 3, row
				// 26 gives 40 + 3*25 = 115.
				y_ = submenuParent_.y_ + submenuIndex_ * (menuHeight_ - 1);
			}
		}

		/// <summary>
		/// Hm؃`FbN
		/// </summary>
		public object[] GetNotes()
		{
			object[] ret = null;
			// In Jp() mode notes are never shown. Otherwise a non-null result is the shared
			// getNotes_result array holding name, notes text and source object.
			if (Jp()) return ret;

			if (type_ == 27) {
				IngredientData id = apdat_.ingredientData_[list1_[page_]];
				if (id.notes_ != null) {
					ret = getNotes_result;
					ret[0] = id.name_;
					ret[1] = id.notes_;
					ret[2] = id;
				}
			} else if (type_ == 24) {
				Recipe recipe = ((Recipe)ary1_.elementData[page_]);
				if (!recipe.CheckOriginal()) {
					// Non-original recipes store negative ids that map to regular recipe indices:
					// id -1 maps to 0 and id -5 maps to 4.
					int rId = -recipe.id_ - 1;
					if (apdat_.regularRecipeData_[rId].notes_ != null) {
						ret = getNotes_result;
						ret[0] = apdat_.regularRecipeData_[rId].name_;
						ret[1] = apdat_.regularRecipeData_[rId].notes_;
						ret[2] = recipe;
					}
				}
			} else if (type_ == TYPE_SHOP) {
				// The selection is bounds-checked against the list, so an empty list returns null.
				if (select_ < ary1_.Size()) {
					int data = ((JInteger)ary1_.elementData[select_]).IntValue();
					ItemData item = apdat_.itemData_[data];
					if (item.notes_ != null) {
						ret = getNotes_result;
						ret[0] = item.name_;
						ret[1] = item.notes_;
						ret[2] = item;
					}
				}
			} else if (type_ == TYPE_POWERUP_INGRITEM || type_ == TYPE_POWERUP_FACIITEM) {
				if (select_ < list1_.Length) {
					ItemData item = apdat_.itemData_[list1_[select_]];
					if (item.notes_ != null) {
						ret = getNotes_result;
						ret[0] = item.name_;
						ret[1] = item.notes_;
						ret[2] = item;
					}
				}
			} else if (type_ == TYPE_COOKTYPE_SELECT) {
				if (page_ < qlist1_.Length) {
					CookTypeData cookTypeData = apdat_.cookTypeData_[qlist1_[page_][0]];
					if (cookTypeData.notes_ != null) {
						ret = getNotes_result;
						ret[0] = cookTypeData.name_;
						ret[1] = cookTypeData.notes_;
						ret[2] = cookTypeData;
					}
				}
			}
			return ret;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		//------------------------------------------------
		//		ReR[`₱Ď
		//------------------------------------------------
		/// <summary>
		/// `p
		/// </summary>
		private void DrawConfig_jp(Graphics g)
		{
			// Draws one row per config entry with a selection highlight, a hit area of 131072|i
			// for choosing the row, and then either a volume slider or a set of option choices.
			int[] poss = DrawWindow(g, 210, 186, "設定", 4, 4, 39, 80, WNDFLAG_BOX);
			int x = poss[WNDRET_BOX_LEFT] + 10;
			int y = poss[WNDRET_BOX_TOP] + 10;
			int gapY = 24;
			int x2 = x + 65;
			int x3 = poss[WNDRET_BOX_RIGHT] - 15;
			for (int i = 0; i < CONFIG_NAMES.Length; i++) {
				// The highlight width depends on the row in Jp() mode; other modes use a fixed 56.
				int w = 36;	// NXք̋
				if (i == CONFIG_BGM || i == CONFIG_SE)
					w = 54;
				else if (i == CONFIG_ORIENTATION)
					w = 48;
				if (select_ == i) {
					g.SetColor(159, 189, 255);
					if (Jp())
						g.FillRect(x - 1, y - 1, w + 2, 14);
					else
						g.FillRect(x - 1, y - 1, 56, 14);
				}
				int x4 = x + 30;	// Nxʒu̕↳̋
				surface.GameView.AddTouch(g, 6, -120, y - 6, 120 + x4, gapY, 131072 | i);	// LNbN̈
				g.SetColor(30, 30, 30);
				g.DrawString(LT(CONFIG_NAMES[i]), x, y);
				int n = GetTouchValue(CONFIG_VALUES[i], 0);
				// Reversed options store 0 and 1 swapped, so the read value is flipped back for
				// display.
				if (CONFIG_VALUE_REVERSE[i])
					n = (n + 1) % 2;
				if (i == CONFIG_BGM || i == CONFIG_SE) {	// o[
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(n, (x2 - 12), y, 4);
					// The volume row's left and right zones carry extended values 65552 and 65554.
					// The middle zone is a horizontal drag area writing CONFIG_VALUES[i].
					surface.GameView.AddTouch(g, 21, x4, y - 6, x2 + 20 - x4, gapY, 131072 | i, TouchOption.Create().ExtendValues(65552));
					surface.GameView.AddTouch(g, 20, x3 - 20, y - 6, 240, gapY, 131072 | i, TouchOption.Create().ExtendValues(65554));
					surface.GameView.AddTouch(g, 19, x2 + 20 + 5, y - 6, x3 - x2 - 50, gapY, CONFIG_VALUES[i], TouchOption.Drag(g.GetOriginX() + x2 + 20 + 5, g.GetOriginY(), x3 - x2 - 50, 0, 6, 0).Flag(4).ExtendValues(131072 | i));
				} else {
					for (int j = 0; j < CONFIG_VALUE_NAMES[i].Length; j++) {
						int[] poss2 = apdat_.GetEvenlyDivisionArea(x2, x3, 2, j, 2);
						bool b = false;
						// Orientation shows the first choice when the stored value is -1 and the
						// second choice for any other value.
						if (i == CONFIG_ORIENTATION) {	// rʂȂ̂
							if (j == 0  &&  n == -1)
								b = true;
							if (j == 1  &&  n != -1)
								b = true;
						} else if (n == j) {
							b = true;
						}
						if (b) {	// ݒl\
							g.SetColor(159, 189, 255);
							g.FillRect(poss2[0] + (poss2[1] - poss2[0]) / 2 - 26 - 1, y - 1, 54, 14);
						}
						// 𔒎\
						g.SetColor(30, 30, 30);
						// The first speed choice is drawn grey and gets no touch area while
						// sysSave_.ints[11] is 0.
						if (i == CONFIG_SPEED && j == 0  &&  apdat_.sysSave_.ints[11] == 0) {
							g.SetColor(128, 128, 128);
						}
						// When ADMOB_ENABLE is set, the first orientation choice is drawn grey but
						// still gets a touch area.
						if(GameDefines.ADMOB_ENABLE && i == CONFIG_ORIENTATION && j==0)
						{
							g.SetColor(128, 128, 128);
						}
						g.DrawString(LT(CONFIG_VALUE_NAMES[i][j]), poss2[0] + (poss2[1] - poss2[0]) / 2, y, 2);
						if (i == CONFIG_SPEED && j == 0  &&  apdat_.sysSave_.ints[11] == 0)	// VۂĂȂ
							continue;
						int vii;		// 
						// Orientation choice 0 writes -1, and choice 1 writes the app's current
						// orientation; other rows write the choice index, flipped back for
						// reversed options.
						if (i == CONFIG_ORIENTATION) {
							if (j == 0)
								vii = -1;	// uύXv͉ʂƂňႤvaɂȂ
							else
								vii = app_.GetOrientation();
						} else {
							vii = j;
							if (CONFIG_VALUE_REVERSE[i])
								vii = (vii + 1) % 2;
						}
						if (j == 0)
							surface.GameView.AddTouch(g, 6, x4, y - 6, poss2[1] + 2 - x4, gapY, Tv(CONFIG_VALUES[i], vii), TouchOption.Create().ExtendValues(131072 | i));
						else
							surface.GameView.AddTouch(g, 6, poss2[0] - 2, y - 6, 240, gapY, Tv(CONFIG_VALUES[i], vii), TouchOption.Create().ExtendValues(131072 | i));
					}
					// The arrows on both sides sway between 0 and 3 pixels because loopCounter_ %
					// 20 / 5 ranges from 0 to 3.
					apdat_.resCom_.DrawSeb(g, x2 - 7 - loopCounter_ % 20 / 5, y + 4 + 3, 1, 3);
					apdat_.resCom_.DrawSeb(g, x3 + loopCounter_ % 20 / 5, y + 4 + 3, 1, 1);
				}
				y += gapY;
			}
			// Help text in the footer depends on the selected row; the orientation text changes
			// with ADMOB_ENABLE.
			y = GetBoxFooterY(poss[WNDRET_BOX_BOTTOM]);
			if (select_ == CONFIG_QUALITY) {
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(LT("速度優先にすると一部の演出や"), poss[WNDRET_BOX_LEFT] + 15, y, 17);
				g.DrawString(LT("表示が削除されます"), poss[WNDRET_BOX_LEFT] + 15, (y + 18), 17);
			} else if (select_ == CONFIG_SPEED) {
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString("ゲームの動作速度を変更します", (poss[WNDRET_BOX_LEFT] + 15), y, 17);
				g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
				g.DrawString("ｹﾞｰﾑをｸﾘｱすると変更できます", (poss[WNDRET_BOX_LEFT] + 15), (y + 18));
			} else if (select_ == CONFIG_BGM || select_ == CONFIG_SE) {
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString("ゲーム中のボリュームを", (poss[WNDRET_BOX_LEFT] + 15), y, 17);
				g.DrawString("設定します", (poss[WNDRET_BOX_LEFT] + 15), (y + 18), 17);
			} else if (select_ == CONFIG_ORIENTATION) {
				if(GameDefines.ADMOB_ENABLE)
				{
					g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
					g.DrawString("横画面モードは", (poss[WNDRET_BOX_LEFT] + 15), y, 17);
					g.DrawString("正式版でご利用頂けます!!", (poss[WNDRET_BOX_LEFT] + 15), (y + 18), 17);
				}
				else
				{
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString("本体の向きに合わせて", (poss[WNDRET_BOX_LEFT] + 15), y, 17);
					g.DrawString("画面を回転するか設定します", (poss[WNDRET_BOX_LEFT] + 15), (y + 18), 17);
				}
			}
		}
	}
}
