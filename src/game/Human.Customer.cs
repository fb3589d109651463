/*
 * Customer and cook behaviour for a human walking a tile map of conveyor lanes, seats and queues.
 * Most methods read the shared game data in apdat_ and queue commands (move, rotate, state, wait
 * and so on) onto this human's script instead of acting at once. Money and scoring run in a fixed
 * order: a meal is logged with AddRecord, then PayCookCharge and AddSatisfaction fill in that
 * newest record. The rest picks a seat by route cost, picks which recipe a cook makes next from
 * lane crowding and demand, enters and leaves shops, and checks whether a lane can take pushed
 * plates. Several methods reuse scratch arrays held on the instance, so they are not reentrant.
 */
using bririlin.unity.util;
using bririlin.unity.graph;
using data;
using java.lang;
using main;
using java.util;
using game;

namespace game{

/// <summary>
/// 客
/// </summary>
public partial class Human{
	/** 到着 */
	private bool ArriveQueue(){
		// Runs when this human reaches the queue target. If the target cell is now empty or holds
		// a different model, the queue is dropped with ReturnQueue(false). The method still
		// returns true in that case, the same as after a normal arrival.
		MapChip[][] map = apdat_.map_.mapchips_;
		if(map[queueYi_][queueXi_] == null || queueModelId_ != (map[queueYi_][queueXi_]).GetModelId()){ //配置がない
			ReturnQueue(false);
			return true;
		}
		MapChip mapchip = map[queueYi_][queueXi_]; //列べられてる台
		Building room = mapchip.GetBuilding(); //テーブルかカウンター
		// model is looked up from the queued id, not from the chip. It may be swapped for the
		// visited building's model further down.
		ChipModel model = apdat_.chipModels_[queueModelId_];
		if(room != null){
			// When the chip belongs to a building such as a table or counter, the building's own
			// anchor chip is used, so node positions come from the building's origin and not from
			// the cell that was clicked.
			mapchip = room.mapchip_;
		}
		// For a customer (type_ 1) at a seat with more than one place, a free place is chosen at
		// random. Places held by other customers at the same building or cell are marked used;
		// customers with queueBaseNode_ -1 have not been placed yet and are skipped.
		if(type_ == 1 && model.capacity_ > 1){ //スシの時、混み合ってる時はランダムで振る
			bool[] used = arriveQueue_tmp;
			AppData.ArrayInit(used, false);
			for(int i=0;i < apdat_.humans_[1].elementCount;i++){
				Human o = (Human)apdat_.humans_[1].elementData[i];
				if(o == this || o.queueType_ == -1 || o.queueBaseNode_ == -1){ //自分、列ばない客、さっき振られた
					continue;
				}
				Building roomo = map[o.queueYi_][o.queueXi_].GetBuilding();
				if((room != null && room == roomo) || (o.queueXi_ == queueXi_ && o.queueYi_ == queueYi_)){ //同じテーブルかカウンター
					used[o.queueBaseNode_] = true;
				}
			}
			int emptyCount = 0;
			for(int i=0;i < model.capacity_;i++){
				if(!used[i]){
					// Collects the free place indices. Example: capacity 4 with places 0 and 2
					// taken gives the list [1, 3] and emptyCount 2. If nothing is free,
					// queueIndex_ stays as it was.
					arriveQueue_list[emptyCount++] = i;
				}
			}
			if(emptyCount > 0){ //空きがあるなら
				int idx = AppData.Random(emptyCount);
				queueIndex_ = arriveQueue_list[idx];
			}
		}
		queueBaseNode_ = queueIndex_;
		queueThisNode_ = queueIndex_;
		// queueIndex_ has now been copied into the base and current node, so it is reset for the
		// next queue.
		queueIndex_ = 0;
		if(queueType_ == 2){ //レシート待ち
			queueBaseNode_ = 2;
			queueThisNode_ = 2; //入口で待つ
		}
		// Each node row holds the x offset at [2], the y offset at [3] and a facing at [4]; -1 at
		// [4] means keep the current facing.
		int[] nodeList = model.GetNode(mapchip.GetFrame(), queueBaseNode_);
		int x = mapchip.drawX_ + nodeList[2];
		int y = mapchip.drawY_ + nodeList[3];
		// Model type 3 places the human at the chair offset plus one step in the counter
		// direction, with the x step doubled.
		if(model.type_ == 3){
			int[] off = room.GetChairOffset();
			int cidx = room.GetCounterDirect();
			x = mapchip.drawX_ + off[0] + AppData.DIRECT4[cidx][0] * 2;
			y = mapchip.drawY_ + off[1] + AppData.DIRECT4[cidx][1] * 1;
		}
		int rotate = nodeList[4];
		// Horizontal distance is halved before the squared-distance test, so a move is added only
		// when the target is at least 2 units away. Example: 6 across and 1 down gives dx 3, and 9
		// + 1 = 10 >= 4, so a route is queued.
		int dx = (x - (int)x_) / 2;
		int dy = y - (int)y_;
		if(dx * dx + dy * dy >= 4){ //現在地より遠い
			AddCommandMoveRoute(x, y, 0, 0);
		}
		if(rotate != -1){
			AddCommandRotate(rotate);
		}

		// queueType_ 0 means waiting to be served. The visited building's model decides what
		// happens next.
		if(queueType_ == 0){
			if(visit_ != null){
				model = visit_.model_;
			}
			if(model.id_ == 13){ //外に並ぶ時、レーンあき状況をみる(外だけ特殊)
				// Model 13 picks a register pose from GetQueueNum on the same cell: fewer than 2
				// gives 0, 2 or 3 gives 1, and 4 or more gives 2.
				int emptyLaneCount = apdat_.GetQueueNum(queueXi_,queueYi_,1,0);
				if(emptyLaneCount < 2){
					AddCommandRegi(0);
				}else if(emptyLaneCount < 4){
					AddCommandRegi(1);
				}else{
					AddCommandRegi(2);
				}
			}else if(model.type_ == 3){
				AddCommandRotate(visit_.GetCounterDirect());
				AddCommandState(5);
				// The wait at the counter is 10 plus a random amount, so customers at a counter
				// don't all move on the same frame.
				AddCommandWait(10 + AppData.Random(20));
			}else{
				AddCommandWait(2);
				AddCommandSetVisitNode(queueBaseNode_);
				AddCommandState(4);
			}
		}else if(queueType_ == 1){
			// queueType_ 1 seats the human on its node, switches to state 2 and leaves the queue
			// at once.
			AddCommandSetVisitNode(queueBaseNode_);
			AddCommandState(2);
			ClearQueue();
		}else if(queueType_ == 2){ //レシート待ち
			AddCommandReceipt();
		}
		return true;
	}
	/** 移動速度 m/s */
	public float GetMoveSpeed(){
		// Fixed speed; nothing in this file scales it per character.
		return 2.23f;
	}
	/** フキダシセット */
	public void SetFukidashi(int id, int time){
		SetFukidashi(id, time, false);
		// The delay is cleared even when the priority check inside the three-argument overload
		// rejects the new bubble.
		fukidashiDelay_ = 0; //表示遅延時にフキダシをセットする時は、遅延は0
	}
	/// <summary>
	/// Sets a bubble and then applies the given delay, overriding the zero delay the inner call
	/// sets on success.
	/// </summary>
	public void SetFukidashi(int id, int time, int delay){
		SetFukidashi(id, time, false);
		fukidashiDelay_ = delay;
	}
	public void SetFukidashi(int id, int time, bool draw){
		// Bubbles whose timer has reached its limit are marked expired (-1) first. A stale id
		// therefore never wins the priority check against a new bubble.
		if(drawFukidashiTime_ >= drawFukidashiTimeMax_){
			drawFukidashiNo_ = -1;
		}
		if(fukidashiTime_ >= fukidashiTimeMax_){
			fukidashiNo_ = -1;
		}
		// draw selects the second bubble channel (drawFukidashi*); otherwise the delayed channel
		// fukidashi* is used. Each channel keeps its own id, timer and limit.
		if(draw){
			if(apdat_.CheckFukidashiPriority(id, drawFukidashiNo_)){
				drawFukidashiNo_ = id;
				drawFukidashiTimeMax_ = time;
				drawFukidashiTime_ = 0;
			}
		}else{
			if(apdat_.CheckFukidashiPriority(id, fukidashiNo_)){
				fukidashiNo_ = id;
				fukidashiTimeMax_ = time;
				fukidashiTime_ = 0;
				fukidashiDelay_ = 0; //セットされた時は、遅延は0
			}
		}
	}
	/** 立ちの顔上にフキダシ表示しますよ */
	public int GetHeadTop2(){
		// Head top for a standing pose: the paint y at paintInfo_[0][6], minus the draw offset,
		// minus a head height looked up by paintInfo_[0][3].
		return paintInfo_[0][6] - paintCalcOffsetY_ - apdat_.bodyHeadHeight_[(paintInfo_[0])[3]];
	}
	/** 現金加算 */
	public void AddMoney(int money){
		// Type 6 is the default money category passed on to apdat_.AddMoney.
		AddMoney(money, 6);
	}
	public void AddMoney(int money, int type){
		apdat_.AddMoney(money, type);
		// The floating money effect starts 6 above the head. It is raised 10 more while a bubble
		// is visible (a delayed bubble counts only after its delay runs out), or 3 more while a
		// satisfaction or appetite gauge is animating.
		int ey = headTopY_ - 6;
		if((fukidashiNo_ != -1 && fukidashiDelay_ <= 0) || drawFukidashiNo_ != -1){
			ey -= 10;
		}else if(addSatisfactionFrame_ > 0 || addAppetiteFrame_ > 0){
			ey -= 3;
		}
		int[] idx = apdat_.map_.GetCellLocation((int)x_, (int)y_);
		apdat_.AddEffectSurplus(idx[0],idx[1], headCenterX_, ey, money);
	}
	/** 現金加算(POSへの反映は行わない) */
	public void AddMoneyReserve(int money){
		// Adds the amount to this human's running bill and to three save counters, and increments
		// three other save counters by one, without posting to apdat_.AddMoney. slipPrice_ and
		// slipFrame_ start the slip display for this amount.
		price_ += money;
		(apdat_.save_.ints[50]) += money;
		(apdat_.save_.ints[48]) += money;
		(apdat_.save_.ints[73]) += money;
		(apdat_.save_.ints[51])++;
		(apdat_.save_.ints[49])++;
		(apdat_.save_.ints[74])++;

		slipPrice_ = money;
		slipFrame_ = 1;
	}
	/** 性別の取得。見てくれの男女のコトです。 */
	public int GetGender(){
		Character character = GetCharacter();
		int i = character.gender_;
		return i;
	}
	/** queueTypeは1か2 */
	public int GetLastQueueIndex(int xi, int yi, int type, int queueType){
		// queueType is expected to be 1 or 2; the lookup is handed to apdat_ with this human as
		// the subject.
		int i = apdat_.GetLastQueueIndex(xi, yi, type, this, queueType);
		return i;
	}
	public int GetQueueNum(int xi, int yi, int type, int queueType){
		int i = apdat_.GetQueueNum(xi, yi, type, this, queueType);
		return i;
	}

	public bool Check(int bit){
		// Tests one bit of flag_. Bit 2 is set by ShopOut and cleared by ShopIn, and SelectSeat
		// reads it to treat a seat as released.
		return BitUtil.Check(flag_, bit);
	}
	/** 踏んでいる床の高さを取得 */
	public int GetHeight(){
		// Returns 0 when the human is off the map. A chip under construction also adds no height,
		// so nobody stands on half-built furniture.
		int height = 0;
		MapChip mapchip = apdat_.map_.GetMapChip(x_, y_, false);
		if(mapchip == null){
			return height;
		}
		if(!mapchip.IsConstructing()){ //建設中の場合は台に上がらない
			ChipModel model = mapchip.GetModel();
			height += model.height_;
		}
		return height;
	}
	public void AddEffectSurplus(int map, int deckNo, int xi, int yi, int x, int y, int value){
		// Only value is used. The effect is placed at this human's head, not at the given map or
		// cell arguments.
		AddEffect(0, new int[]{value});
	}
	private void AddEffect(int type, int[] args){
		int x = headCenterX_;
		int y = headTopY_ - 10;
		// Raised 10 more while a bubble is visible, the same rule AddMoney uses.
		if((fukidashiNo_ != -1 && fukidashiDelay_ <= 0) || drawFukidashiNo_ != -1){
			y -= 10;
		}
		int[] idx = apdat_.map_.GetCellLocation((int)x_, (int)y_);
		// Effect record layout: type, cell x, cell y, screen x, screen y, a 0 counter, and the
		// first argument.
		apdat_.effect_.AddElement(new int[]{type,idx[0],idx[1],x,y,0,args[0]});
	}
	public void SetVisitNode(int node){
		// The node is stored even with no visited building. The position only moves when the index
		// is inside the building's node list.
		visitNode_ = node;
		Building v = visit_;
		if(v == null){
			return;
		}
		int[][] nodes = v.GetNodeList();
		if(node < nodes.Length){
			int[] n = nodes[visitNode_];
			MapChip m = v.mapchip_;
			int[] idx = apdat_.GetIsometric(m.xi_, m.yi_);
			SetPosition(idx[0] + n[2], idx[1] + n[3], n[4]);
		}
	}

	/** 解放 */
	public void Dispose(){
		// State 8 marks the human as gone. Script, position and paint data are released, so no
		// further update or paint may use this instance.
		state_ = 8;
		visit_ = null;
		if(script_ != null){
			script_.RemoveAllElements();
		}
		script_ = null;
		positionList_ = null;
		paintInfo_ = null;
	}
	/** VISIT PARAM ITEM FROM VISIT */
	private int[] GetVisitParam(int modelId){
		// Linear scan on the first column; returns null when no row matches modelId.
		for(int i=0;i < VISIT_PARAM.Length;i++){
			if(VISIT_PARAM[i][0] == modelId){
				return VISIT_PARAM[i];
			}
		}
		return null;
	}
	/** pick recipe from menu for make sushi */
	public void SetMakeSushi(){
		// Picks the recipe this cook makes next and sets the batch size to the workshop's plate
		// count. First, if the cook feeds a lane, the first recipe with info_[5] below 3 is taken
		// at once, provided GetSeatCustoemrs(lane) reports anyone.
		Lane lane = GetProvideLane(); //自分が握ってるコンベア
		if(lane != null){
			for(int i=0;i < apdat_.recipes_[0].elementCount;i++){ //自分の握ってるコンベアが埋まってない寿司レシピがある時はそれ作る
				Recipe r = (Recipe)apdat_.recipes_[0].elementData[i];
				if(r.info_[5] >= 3){
					continue;
				}
				int c = apdat_.GetSeatCustoemrs(lane);
				if(c > 0){
					makeRecipe_ = r;
					makeRecipeNum_ = workshop_.sushi_.Length;
					return;
				}
			}
		}
		// Scratch buffers for up to 100 recipes, allocated once and reused between calls.
		if(setMake_RecipeBuf_ == null){
			setMake_RecipeBuf_ = new Recipe[100];
			setMake_RecipeData_ = JTool.MakeArray<int[][]>(new int[]{100,3});
		}

		Recipe[] recipes = setMake_RecipeBuf_;
		int[][] laneCountList = setMake_RecipeData_;
		int entryCount = 0;
		for(int i=0;i < apdat_.recipes_.Length;i++){
			FastVector list = apdat_.recipes_[i];
			for(int j=0;j < list.elementCount;j++){
				recipes[entryCount++] = (Recipe)list.elementData[j];
			}
		}
		for(int i=0;i < entryCount;i++){
			Recipe r = recipes[i];
			laneCountList[i][0] = i;
			laneCountList[i][1] = 0;
			laneCountList[i][2] = 0;
			// tmp_ stores each recipe's slot in the flattened list. Later lookups check
			// recipes[tmp_] == r so that a stale tmp_ from an earlier call is ignored.
			r.tmp_ = i;
		}
		int laneFillRatio = 0;
		if(lane != null){
			// Counts plates of each recipe already on every lane of this chain, so recipes that
			// are already plentiful get lower weights.
			foreach(Lane l in apdat_.map_.laneChains_[lane.chain_]){
				for(int j=0;j < l.sushi_.elementCount;j++){ //混み合ってるレーンのレシピは優先されないようにする
					Sushi s = (Sushi)l.sushi_.elementData[j];
					Recipe r = s.recipe_;
					if(0 <= r.tmp_ && r.tmp_ < entryCount && recipes[r.tmp_] == r){
						laneCountList[r.tmp_][2]++;
					}
				}
			}
			// Also counts plates that other cooks (workType_ 0) are about to make for the same
			// chain, by their planned batch size.
			for(int i=0;i < apdat_.humans_[0].elementCount;i++){ //作ってるレーンのレシピは優先されないようにする
				Human h = (Human)apdat_.humans_[0].elementData[i];
				if(h.workType_ != 0 || h.makeRecipe_ == null || h.makeRecipeNum_ <= 0){
					continue;
				}
				Recipe r = h.makeRecipe_;
				if(r.tmp_ < 0 || entryCount <= r.tmp_ || recipes[r.tmp_] != r){
					continue;
				}
				Lane l = h.GetProvideLane();
				if(l == null || l.chain_ != lane.chain_){
					continue;
				}
				laneCountList[r.tmp_][2] += h.makeRecipeNum_;
			}
			laneFillRatio = apdat_.map_.GetLaneFillRatio(lane.chain_);
		}
		int balanceWait = 20;
		if(lane != null){
			// A chain's balance window is a fifth of its length, or 20 when there is no lane.
			// balanceFrame is 15% of that; for example a chain of 100 gives 20 and 3.
			balanceWait = lane.GetChainLength() / 5;
		}
		int balanceFrame = balanceWait * 15 / 100;

		//寿司屋ブームセットハードチェック
		int SUSHIBOOM_LV = 0;
		// SUSHIBOOM_LV counts the filled endorse_ slots. An endorsed recipe gets a larger base
		// weight and a wider window the fewer slots are filled.
		for(int i=0;i < apdat_.endorse_.Length;i++){
			if(apdat_.endorse_[i] != null){
				SUSHIBOOM_LV++;
			}
		}
		Character owner = GetCharacter();
		for(int i=0;i < entryCount;i++){
			Recipe r = recipes[i];
			int ln = laneCountList[i][2];
			int wf = 100;
			for(int j=0;j < apdat_.endorse_.Length;j++){ //特製スシ箱の寿司なら周期が速くなる
				if(apdat_.endorse_[j] == null || apdat_.endorse_[j].id_ != r.id_){
					continue;
				}
				// balanceFrame is not reset for each recipe, so once an endorsed recipe widens or
				// narrows it, the recipes after it in the list use that new value.
				if(SUSHIBOOM_LV == 1){
					balanceFrame = balanceWait * 30 / 100;
					wf = 500;
				}else if(SUSHIBOOM_LV == 2){
					balanceFrame = balanceWait * 25 / 100;
					wf = 400;
				}else if(SUSHIBOOM_LV >= 3){
					balanceFrame = balanceWait * 20 / 100;
					wf = 300;
				}
				if(ln == 0){ //そのレシピがない時は高確率で出す
					wf *= 10;
				}
				if(ln == 1){ //そのレシピが1皿の時はまだ寿司を作る確率高め
					wf += 100;
				}
				balanceFrame = AppData.ClampMin(balanceFrame, 3);
				break;
			}
			balanceFrame = AppData.ClampMin(balanceFrame, 2);
			// wi falls from 100 to 0 as the plates out reach the window. Example: balanceFrame 4
			// and 2 plates gives 2*100/4 = 50, so wi = 50.
			int wi = 100 - AppData.ClampMax(ln * 100 / balanceFrame, 100); //状態の増減
			// A negative speed difference cuts the weight further. The cut is steeper while the
			// lane is emptier, so slow recipes are avoided most when plates are needed quickly.
			int speedDiff = r.GetCookSpeedDifference(owner.status_[1]);
			if(laneFillRatio < 10){ //レーンが空いてたら寿司作る確率高め
				if(speedDiff < -100){
					wi = wi * 10 / 100;
				}else if(speedDiff < 0){
					wi = wi * 30 / 100;
				}
			}else if(laneFillRatio < 30){ //レーンが空いてたら寿司作る確率高め
				if(speedDiff < -100){
					wi = wi * 15 / 100;
				}else if(speedDiff < 0){
					wi = wi * 40 / 100;
				}
			}else{ //混み合ってる時は差が出やすく
				if(speedDiff < -100){
					wi = wi * 20 / 100;
				}else if(speedDiff < 0){
					wi = wi * 50 / 100;
				}
			}

			// Final weight, at least 1. Example: an endorsed recipe at level 1 with no plates out
			// gets 500 * 10 = 5000 times wi 100 / 100 = 5000.
			wf = AppData.ClampMin(wf * wi / 100, 1);
			laneCountList[i][1] = wf;
		}
		FastVector cookRecipeList = new FastVector();
		FastVector cookSushiList = new FastVector();
		for(int i=0;i < entryCount;i++){
			// Recipes weighted above 100 always enter the draw. From the rest, at most eight are
			// drawn at random without repeats.
			if(laneCountList[i][1] > 100){ //スシブーム加速レシビは必ず作る
				cookRecipeList.AddElement(new JInteger(i));
			}else{
				cookSushiList.AddElement(new JInteger(i));
			}
		}
		int[] regiLaneCountList = new int[AppData.ClampMax(8, cookSushiList.elementCount) + cookRecipeList.elementCount];
		int regiLaneCountNext = 0;
		for(int i=0;i < cookRecipeList.elementCount;i++){
			regiLaneCountList[regiLaneCountNext] = ((JInteger)cookRecipeList.elementData[i]).IntValue();
			regiLaneCountNext++;
		}
		for(int i=regiLaneCountNext;i < regiLaneCountList.Length;i++){
			int pick = AppData.Random(cookSushiList.elementCount);
			regiLaneCountList[i] = ((JInteger)cookSushiList.elementData[pick]).IntValue();
			cookSushiList.RemoveElementAt(pick);
		}
		int total = 0;
		for(int i=0;i < regiLaneCountList.Length;i++){
			total += laneCountList[regiLaneCountList[i]][1];
		}
		// Weighted roulette: the running sum of the candidates' weights is walked until it passes
		// the random value, and that candidate becomes the recipe.
		int value = AppData.Random(total);
		int idx = -1;
		total = 0;
		for(int i=0;i < regiLaneCountList.Length;i++){
			total += laneCountList[regiLaneCountList[i]][1];
			if(value < total){
				idx = regiLaneCountList[i];
				break;
			}
		}
		makeRecipe_ = recipes[idx];
		makeRecipeNum_ = workshop_.sushi_.Length;
	}


	/** SET COOK SPEED */
	internal void SetCookSpeed(Recipe recipe){
		Character owner = GetCharacter();
		int d = recipe.GetCookSpeedDifference(owner.status_[1]);
		// Integer division rounds toward zero, so -73 becomes -50 and 49 becomes 0.
		d = d / 50 * 50; //誤差吸収
		if(d >= 0){
			// Non-negative differences feed the easing curve with 5 as its second bound. Negative
			// ones feed their magnitude with 40 as the bound, so a less skilled cook takes a
			// longer time.
			cookTime_ = Graph.Easing(15, 5, 200, d, 0);
		}else{
			cookTime_ = Graph.Easing(15, 40, 200, JMath.Abs(d), 0);
		}
		cookMode_ = 0;
	}
	/** 皿を流すレーンを選ぶ */
	public Lane GetProvideLane(){
		// A cook with no workshop has nothing to feed and gets no lane.
		if(workshop_ == null){ //握り終えてラインに入った客は流すラインがなくなる
			return null;
		}
		int wsDir = workshop_.GetRotateDirect();
		if(wsDir == -1){
			return null;
		}
		// The lane is the cell one step from the workshop in its facing (DIRECT1). It counts only
		// if that cell's model type is 3.
		MapChip c = apdat_.map_.mapchips_[workshop_.mapchip_.yi_ + AppData.DIRECT1[wsDir][1]][workshop_.mapchip_.xi_ + AppData.DIRECT1[wsDir][0]];
		if(c.GetModelType() != 3){
			return null;
		}
		return c.GetBuilding().lane_;
	}
	public void SpecialSatisfaction(Recipe cook){
		if(cook == null){
			return;
		}
		special_ = false;
		int[] arr = specialSatisfaction_RATIO;
		Character c = GetCharacter();
		// The needs score indexes the ratio table and is clamped to the last entry. A best-season
		// recipe adds 4 points of chance.
		int n = cook.GetNeeds(c.age_, c.gender_);
		int r = arr[AppData.ClampMax(n, arr.Length - 1)];
		if(cook.CheckBestSeason()){ //旬の寿司
			r += 4;
		}
		if(r > 0 ){
			int cs = apdat_.GetSeatCustoemrs(); //常連客がいない方が感動度が上がる
			// Each seated customer removes 10% of the chance, down to 0. Example: r = 10 with 3
			// seated gives 10 - 10*30/100 = 7.
			r = AppData.ClampMin(r - r * (cs * 10) / 100, 0);
		}
		if(sushi_ != null && sushi_.order_ != null){ //注文寿司はそれが合うとすごく感動
			int[] arr2 = specialSatisfaction_ORDER_RATIO;
			// A sushi that was ordered replaces the chance with the order table entry for n; n is
			// not clamped here.
			r = arr2[n];
		}
		// r is a percentage chance of the special reaction; success shows bubble 6 for 20 and sets
		// special_.
		if(AppData.Random(100) < r){
			SetFukidashi(6, 20); //ヤバイ寿司を食べました
			special_ = true;
		}
	}
	/** ADD EAT RECORD */
	public Human.EatRecord AddRecord(Recipe cook){
		Human.EatRecord rec = new Human.EatRecord();
		rec.recipe_ = cook;
		// -1 marks price and satisfaction as not filled in yet; PayCookCharge and
		// AddSatisfaction(Recipe, bool) write them later.
		rec.price_ = -1;
		rec.satisfaction_ = -1;
		rec.plate_ = cook.plate_;
		history_.AddElement(rec);
		return rec;
	}
	/** 満足度から支払値を加減算 */
	public int AddSatisfaction(int satisfaction, bool bonus){
		Character c = GetCharacter();
		// a is the character's expectation threshold. Scores below it give 0; the rest is divided
		// by 10% of a (at least 1).
		int a = SATISFACTION_CLAIM[AppData.ClampMax(c.expect_, SATISFACTION_CLAIM.Length - 1)];
		if(satisfaction < a){
			satisfaction = 0;
		}else{
			satisfaction -= a;
			satisfaction /= AppData.ClampMin(a * 10 / 100, 1);
		}
		if(satisfaction > 15){
			// Overflow is halved in steps. Example: with a = 50 and a raw score of 250, (250-50)/5
			// = 40, then 15 + 25/2 = 27, then at 20 it becomes 20 + 7/2 = 23; 23 is not above 25,
			// so it stops.
			satisfaction = 15 + (satisfaction - 15) / 2; //オーバー分は半分
		}
		for(int i=20;satisfaction > i;i+=5){
			satisfaction = i + (satisfaction - i) / 2; //オーバー分は半分
		}
		if(satisfaction < 0){
			satisfaction = 0;
		}
		if(bonus){
			// A bonus adds half and then 1 to 3 more. Example: 23 becomes 34, then 35 to 37.
			satisfaction = satisfaction * 150 / 100;
			satisfaction += 1 + AppData.Random(3);
		}
		if(satisfaction > 0){
			AddEstimation(satisfaction);
		}
		// Ends the money slip display started by AddMoneyReserve.
		slipFrame_ = 0;
		return satisfaction;
	}
	/** 満足度から支払値を加減算 */
	public int AddAppetite(int appetite, bool bonus){
		Character c = GetCharacter();
		// Same threshold and halving curve as AddSatisfaction, applied to appetite and sent to the
		// appetite gauge.
		int a = SATISFACTION_CLAIM[AppData.ClampMax(c.expect_, SATISFACTION_CLAIM.Length - 1)];
		if(appetite < a){
			appetite = 0;
		}else{
			appetite -= a;
			appetite /= AppData.ClampMin(a * 10 / 100, 1);
		}
		if(appetite > 15){
			appetite = 15 + (appetite - 15) / 2; //オーバー分は半分
		}
		for(int i=20;appetite > i;i+=5){
			appetite = i + (appetite - i) / 2; //オーバー分は半分
		}
		if(appetite < 0){
			appetite = 0;
		}
		if(bonus){
			appetite = appetite * 150 / 100;
			appetite += 1 + AppData.Random(3);
		}
		if(appetite > 0){
			AddAppetite(appetite);
		}
		slipFrame_ = 0;
		return appetite;
	}
	/** 食欲ゲージに食欲をセットする */
	public void AddAppetite(int value){
		Character c = GetCharacter();
		// The old points and max are kept so the gauge can animate from them. The points wrap to 0
		// when they reach the max.
		addAppetiteValue_ = value;
		addAppetiteFrame_ = 1;
		appetitePoints_ = c.appetitePoints_;
		appetiteMax_ = c.GetAppetitePointMax();

		c.appetitePoints_ = AppData.ClampMin(c.appetitePoints_ + value, 0);
		if(c.appetitePoints_ >= c.GetAppetitePointMax()){
			c.appetitePoints_ = 0;
		}
	}
	/** rewrite satisfaction recorded last using GetSatisfaction() */
	public void AddSatisfaction(Recipe cook, bool bonus){
		if(cook == null){
			return;
		}
		// Scores the recipe and writes the result into the newest eat record, so AddRecord must
		// run first.
		int hero = AddSatisfaction(GetSatisfaction(cook), bonus);
		if(history_.elementCount > 0){
			EatRecord rec = (EatRecord)history_.elementData[history_.elementCount - 1];
			rec.satisfaction_ = hero;
			// Event 230 fires once for the first original recipe eaten; its text is the recipe
			// name and the character name separated by a tab.
			if(!apdat_.CheckAlreadyEvent(230) && cook.CheckOriginal()){ //各店舗一回限定
				apdat_.ExecEvent(230, cook.name_ + "\t" + GetCharacter().name_, null); //レシピ名 発見者
			}
		}
	}
	/** PAY COOK CHARGE */
	public void PayCookCharge(Recipe cook, bool bonus){
		// The price comes from the current sushi's recipe, not from cook. cook is only kept in
		// eatn_.
		Recipe r = sushi_.recipe_;
		int price = sushi_.recipe_.GetPrice();
		int aff = r.GetAffinityBonus(GetCharacter());
		price = price * aff / 100; //お客の個性対応
		if(bonus){
			price = price * 150 / 100;
		}
		// Example: 300 with affinity 110 gives 330, the bonus makes it 495, and it is rounded down
		// to tens as 490.
		price = (price / 10) * 10;
		int sale = price;
		r.info_[1] += sale;
		r.info_[3] += sale;
		// The wallet cannot go below 0, but the full price is still booked and recorded.
		money_ = AppData.ClampMin(money_ - price, 0);
		AddMoneyReserve(price);

		Human.EatRecord rec = (EatRecord)history_.elementData[history_.elementCount - 1];
		rec.price_ = price; //支払った金額
		eatn_ = cook;
	}
	/** RECIPE SATISFACTION */
	public int GetSatisfaction(Recipe cook){
		if(cook == null){
			return 0;
		}
		Character c = GetCharacter();
		// Example: quality rank 2 gives 15, affinity 120 gives 18, and that is then scaled by the
		// rank's minimum percent plus a random amount.
		int sat = 5 + cook.qualityRank_ * 5;
		int aff = cook.GetAffinityBonus(GetCharacter());
		sat = sat * aff / 100; //お客の個性対応
		int rank = cook.GetAffinityRank(c);
		int min = AFFINITY_RANGE_MIN[AppData.ClampMax(rank, AFFINITY_RANGE_MIN.Length - 1)];
		sat = sat * (min + AppData.Random(20)) / 100;
		return sat;
	}
	/** 客が座るイスを選ぶ */
	public Building SelectSeat(){
		return SelectSeat(null);
	}
	public Building SelectSeat(RouteNode[][] map){
		FastVector chairList = apdat_.map_.modelTypeTable_[3];
		FastVector useableList = new FastVector();
		for(int i=0;i < chairList.elementCount;i++){
			Building chair = (Building)chairList.elementData[i];
			// A chair is skipped when its counter direction is -1. A chair held by a customer
			// without flag bit 2 is also skipped; bit 2 is set by ShopOut.
			if(chair.GetCounterDirect() == -1){ //イスの正面が面していないという設定のイスにはつかない
				continue;
			}
			for(int j=0;j < apdat_.humans_[1].elementCount;j++){
				Human h = (Human)apdat_.humans_[1].elementData[j];
				if(h.seat_ == chair && !h.Check(2)){ //客がいるなら使われていないテーブルのみしか選べない
					chair = null;
					break;
				}
			}
			if(chair == null){
				continue;
			}
			useableList.AddElement(chairList.elementData[i]);
		}
		if(useableList.elementCount == 0){
			return null;
		}
		if(map == null){
			int[] idx = apdat_.map_.GetCellLocation((int)x_, (int)y_);
			map = apdat_.map_.GetRouteMap(idx[0], idx[1]);
		}
		// Keeps only seats reachable on the route map. A map built from the human's current cell
		// is used when none is given.
		MapChip[] mapchips = apdat_.AdjustLinkedBuildings(apdat_.BuildingFastVectorToArray(useableList), map, false);
		if(mapchips.Length == 0){
			return null;
		}
		int[] costList = new int[mapchips.Length];
		for(int i=0;i < mapchips.Length;i++){
			MapChip mc = mapchips[i];
			Building b = mc.GetBuilding();
			Human h = apdat_.GetSeatHuman(b);
			if(h != null){ //誰か座ってる
				costList[i] = int.MaxValue;
			}else{
				RouteNode n = apdat_.GetNearNeighborNode(map, mc.xi_, mc.yi_, 0);
				int cc = n.cost_ / 10; //到着までの時間
				int dd = b.cookDist_; //寿司までの時間
				int aff = b.GetAffinityBonus(GetCharacter());
				// Cost is a quarter of the travel time, plus the seat's cookDist_, minus comfort
				// scaled by affinity. Example: route 200 gives 20/4 = 5; 5 + 10 - 12 = -7. Taken
				// seats get int.MaxValue.
				int cf = b.comfortable_ * 3 * aff / 100; //快適度
				costList[i] = cc / 4 + dd - cf;
			}
		}
		// Bubble sort swaps the costs and the chips together, so the two arrays stay paired.
		for(int i=0;i < costList.Length - 1;i++){ //バブルソート
			for(int j=costList.Length - 1;j > i;j--){
				if(costList[j-1] > costList[j]){
					int ti = costList[j];
					costList[j] = costList[j-1];
					costList[j-1] = ti;
					MapChip tr = mapchips[j];
					mapchips[j] = mapchips[j-1];
					mapchips[j-1] = tr;
				}
			}
		}
		if(costList[0] == int.MaxValue){ //全部埋まってる状態
			return null;
		}
		FastVector minList = new FastVector();
		minList.AddElement(mapchips[0]);
		int minCost = costList[0];
		for(int i=1;i < mapchips.Length;i++){
			// Seats within 3 of the cheapest cost go into the random pool, so equal seats are
			// spread among customers.
			if(costList[i] - minCost <= 3){ //コスト差が十分小さい
				minList.AddElement(mapchips[i]);
			}
		}
		int r = AppData.Random(minList.elementCount);
		return ((MapChip)minList.elementData[r]).GetBuilding();
	}
	public void ShopIn(){
		ShopIn(workshop_);
	}
	/** 客を入店状態にする */
	public void ShopIn(Building room){
		// Clearing flag bit 2 marks the seat as held again. The human is placed straight on the
		// room's node (1, 0), and any previous script is discarded.
		flag_ = BitUtil.Off(flag_, 2);
		ClearScript();
		visit_ = room;
		int[] node = room.GetNode(1, 0);
		int[] idx = apdat_.GetIsometric(room.mapchip_.xi_, room.mapchip_.yi_);
		SetPosition(idx[0] + node[2], idx[1] + node[3], node[4]);

		if(workType_ == 0 && room.model_.type_ == 4){
			// A cook entering a type-4 room is turned from facing 3 to 1, or from 0 to 2; other
			// facings are kept.
			if(dir_ == 3){ //向きを直す
				dir_ = 1;
			}else if(dir_ == 0){ //向きを直す
				dir_ = 2;
			}
		}
		AddCommandState(0);
		AddCommandShopIn();
		// Bubble 10 shows only while save slot 26 is 0.
		if(room.model_.type_ == 4 && workType_ == 0 && apdat_.save_.ints[26] == 0){
			AddCommandFukidashi(10, 20);
		}

		// State 3 is used for the trial room and state 2 for any other room.
		if(room == trialRoom_){
			AddCommandState(3);
		}else{
			AddCommandState(2);
		}
	}
	public void ShopOut(){ ShopOut(true); }
	/** 目的地に主役を連れて行って退店させる */
	public void ShopOut(bool clearScript){
		// Setting flag bit 2 lets SelectSeat hand this seat to another customer at once.
		flag_ = BitUtil.On(flag_, 2);
		if(clearScript){
			ClearScript();
		}
		if(state_ == 3 && trialRoom_ == null){ //自由席
			ChangeState(0);
		}
		// A cook who is not in state 1 or 3 and has a workshop cleans up, steps back to the node
		// in front of the workshop and turns from facing 3 to 1, or 0 to 2.
		if(workType_ == 0 && state_ != 1 && state_ != 3 && workshop_ != null){
			Building seat = workshop_;
			int[] idx = seat.GetNode(1, 0);
			MapChip mapchip = seat.mapchip_;
			ChangeState(0);
			AddCommandCleaning();
			int wd = seat.GetRotateDirect(); //工房の向き
			bool w = (wd == 1 || wd == 3);
			AddCommandMoveStep(mapchip.drawX_ + idx[2], mapchip.drawY_ + idx[3], 0, w); //寿司の前
			AddCommandSetVisitNode(idx[0]);
			if(idx[4] == 3){
				AddCommandRotate(1);
			}else if(idx[4] == 0){
				AddCommandRotate(2);
			}
		}
		int sc = apdat_.save_.ints[26];
		if(workType_ == 0){
			// When save slot 26 is 2 or 3, a leaving cook shows bubble 40 or 9, each with a
			// one-in-three chance, or no bubble. Every path still waits 5.
			if(sc == 2 || sc == 3){
				int c = AppData.Random(3);
				if(c == 0){
					SetFukidashi(40, 20);
				}else if(c == 1){
					SetFukidashi(9, 20);
				}
				AddCommandWait(5);
			}else{
				AddCommandWait(5);
			}
		}else{
			AddCommandWait(5);
		}
		AddCommandShopOut();
		AddCommandState(1);
		AddCommandClearVisit(); //明記して消したほうが良い
		// The human is removed only when it has no workshop and no trial room to come back to.
		if(workshop_ == null && trialRoom_ == null){
			AddCommandRemove();
		}
	}
	public bool CheckLockPushLane(Lane lane){
		// The margin is half the lane length minus 6, at least 0. Example: a lane of length 30
		// gives 9.
		int minLaneFreeAmount = AppData.ClampMin(lane.GetLength() / 2 - 6, 0); //余裕分
		return CheckLockPushLane(lane.chain_, lane.index_, minLaneFreeAmount);
	}
	public bool CheckLockPushLane(int chainIndex, int laneIndex, int isLock){
		// Each plate takes 5 units. The lane needs the margin plus one plate free.
		int requireFree = isLock + 5; //押される余裕分
		if(checkLockPushLane_tmp.Length < apdat_.frmGame_.lock_.elementCount){
			checkLockPushLane_tmp = new int[apdat_.frmGame_.lock_.elementCount][];
		}
		int lockCount = apdat_.frmGame_.lock_.elementCount;
		int[][] locks = checkLockPushLane_tmp;
		for(int i=0;i < lockCount;i++){
			locks[i] = (int[])apdat_.frmGame_.lock_.elementData[i];
		}

		Lane[] lanes = apdat_.map_.laneChains_[chainIndex];
		int free = 0;
		int total = 0;
		// Walks one full lap from laneIndex. Steps 0 and lanes.Length land on the same lane: the
		// first counts plates ahead of isLock, the second plates at or behind it.
		for(int i=0;i <= lanes.Length;i++){ //一周
			int idx = (laneIndex + i) % lanes.Length;
			Lane x = lanes[idx];
			if(i == 0){ //自分が座ってるレーン
				total += x.GetLength() - requireFree;
				for(int j=0;j < x.sushi_.elementCount;j++){
					Sushi s = (Sushi)x.sushi_.elementData[j];
					if(isLock < s.pos_){ //自身より前を置いてる皿
						free += 5;
					}
				}
			}else if(i == lanes.Length){ //自分が座ってるレーンの直前のレーン
				total += requireFree;
				for(int j=0;j < x.sushi_.elementCount;j++){
					Sushi s = (Sushi)x.sushi_.elementData[j];
					if(s.pos_ <= isLock){ //自身より後ろを置いてる皿
						free += 5;
					}
				}
			}else{ //その間のレーン
				int[] laneLock = null; //そのレーンの手前にロックを置いてる客
				for(int j=0;j < lockCount;j++){
					if(locks[j][0] == chainIndex && locks[j][1] == idx){
						laneLock = locks[j];
						break;
					}
				}
				// A lane with no lock adds its whole length and 5 per plate. The first lane that
				// has a lock adds only up to the lock position plus 5, and the walk stops there.
				if(laneLock == null){ //ロックがない
					total += x.GetLength();
					free += x.sushi_.elementCount * 5;
				}else{ //ロックが置いてある
					total += laneLock[2] + 5;
					for(int j=0;j < x.sushi_.elementCount;j++){
						Sushi s = (Sushi)x.sushi_.elementData[j];
						if(s.pos_ <= laneLock[2]){ //自身より後ろを置いてる皿
							free += 5;
						}
					}
					break;
				}
			}
		}
		// Pushing is allowed when at least 5 units, one plate, stay free after all plates are
		// counted.
		return total - free >= 5; //逆転後の空きが最小値以上なら逆転
	}
	/** 食欲メーターに感動度をセットする */
	public void AddEstimation(int value){
		Character c = GetCharacter();
		// Same gauge handling as AddAppetite(int), for estimation: old values are kept for the
		// animation and the total wraps to 0 at its max.
		addSatisfactionValue_ = value;
		addSatisfactionFrame_ = 1;
		estimation_ = c.estimation_;
		estimationMax_ = c.GetEstimationMax();

		c.estimation_ = AppData.ClampMin(c.estimation_ + value, 0);
		if(c.estimation_ >= c.GetEstimationMax()){
			c.estimation_ = 0;
		}
	}
	public bool CheckTrialMode(){
		if(trialRoom_ == null || apdat_.trialRecipe_ == null){
			return false;
		}
		return true;
	}
	/** 注文の品が握れない時などの退場行動 */
	public void GoRegi(){
		ClearQueue();
		ClearScript();
		visit_ = null;
		// Flag bits 48 are cleared and FLAG_SEAT_OFF is set, so the seat is treated as free.
		seat_ = null; //退店処理を通らずに外へ抜けて行くので、seat_を[null]にしておく
		ChangeState(0);
		flag_ = BitUtil.Off(flag_, 48);
		flag_ |= FLAG_SEAT_OFF;
		int[] idx = apdat_.map_.GetCellLocation((int)x_, (int)y_);
		RouteNode[][] map = apdat_.map_.GetRouteMapDFS(idx[0], idx[1]); //再帰解析
		MapChip[] mcs = apdat_.AdjustLinkedBuildings(apdat_.BuildingFastVectorToArray(apdat_.map_.modelTable_[13]), map, false);
		int[] cost = new int[mcs.Length];
		for(int i=0;i < mcs.Length;i++){
			MapChip n = mcs[i];
			RouteNode r = apdat_.GetNearNeighborNode(map, n.xi_, n.yi_, 0);
			int rc = r.cost_ / 10;
			int qn = apdat_.GetQueueNum(n.xi_, n.yi_, 1);
			// Each reachable model-13 building costs its route time plus 2 per person already
			// queued. Example: route 120 with 3 queued gives 12 + 6 = 18.
			cost[i] = rc + qn * 2;
		}
		int m = AppData.GetMinIndex(cost);
		// When GetMinIndex gives -1, no register could be chosen and ReturnExit handles leaving
		// instead.
		if(m == -1){ //到達不可能だった場合はどうやって出るか考える
			ReturnExit();
		}else{
			SetQueue(0, mcs[m].xi_, mcs[m].yi_, 0);
		}
		// The order is dropped last, after queueing for the register.
		sushi_ = null;
	}
	/**
	 * this function is to calculate visit charge.
	 */
	public int GetVisitCharge(Building building){
		if(building == null){
			return 0;
		}
		// A null building costs nothing. Otherwise the charge uses the model, spec 2 and a 100
		// percent factor.
		return GetVisitCharge(building.model_, building.GetSpec(2), 100);
	}
}
}
