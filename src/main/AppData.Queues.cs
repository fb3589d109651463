/*
 * Packs per-item take and affinity flags into a bit-packed save block, answers queries about
 * humans queued at map cells or at building nodes, works out where a queued human should stand,
 * orders route-linked map chips by path cost, and draws one chip model through z-sort list 3.
 * Queue queries scan allHumans_ or humans_[type]. A human matches if its queue cell belongs to the
 * same building as the asked cell, or if it is that exact cell. GetOrderPosition and
 * GetOrderNodePosition hand back one reused array each, so callers must read it before calling
 * again. The AdjustLinked methods score chips with GetNearNeighborNode, then filter and sort them
 * in AdjustMapChip.
 */
using bririlin.unity.ui;
using bririlin.unity.util;
using game ;
using java.io ;
using data ;
namespace main{
 public partial class AppData{
  /// <summary>
  /// Indexed [chip model index][item index]. SaveTakeData writes only rows for chip models flagged
  /// 131072 and columns for items of category 0.
  /// </summary>
  public bool[][] takeFacilityItem_ ;
  /// <summary>
  /// Indexed [ingredient index][item index]. SaveTakeData writes only rows for type-0 ingredients
  /// without flag 2, and columns for items of category 0.
  /// </summary>
  public bool[][] takeIngredientItem_ ;

  /// <summary>
  /// Writes one byte per flag from three nested loops, packs eight flags per byte, prefixes the
  /// take counters, stores the result in sysSave_.bins[2] and then calls SaveSystem. The skip
  /// filters and the loop order set the bit layout, so changing either shifts every later bit.
  /// </summary>
  public void SaveTakeData(){

   ByteArrayOutputStream bout = new ByteArrayOutputStream() ;

   // Pairs each type-0 ingredient lacking flags 2 and 4 with every type-1 ingredient.
   for( int bi= 0; bi <apdat_.ingredientData_.Length; bi++ ){
    IngredientData iid = apdat_.ingredientData_[bi] ;
    if( iid.type_ != 0 || iid.Check( 2 ) || iid.Check( 4 ) )
     continue ;
    for( int tai= 0; tai < apdat_.ingredientData_.Length ; tai++ ){
     IngredientData tiid = apdat_.ingredientData_[tai] ;
     if( tiid.type_ != 1 )
      continue ;
      StreamUtil.WriteByte ( bout, (sbyte)( takeToppingAffinity_[bi][tai] ? 1 : 0 ) ) ;
    } //end for
   }
   for( int ci = 0; ci < apdat_.chipModels_.Length; ci++ ){
    ChipModel cm = apdat_.chipModels_[ci] ;
    // Null model slots and models without flag 131072 contribute no bits.
    if( cm == null || !cm.Check( 131072 ) )
     continue ;
    for( int ii  = 0; ii < apdat_.itemData_.Length; ii++ ){
     ItemData id = apdat_.itemData_[ii] ;
     if( id.category_ != 0 )
      continue ;
      StreamUtil.WriteByte( bout, (sbyte)(takeFacilityItem_[ci][ii] ? 1 : 0 ) ) ;
    }//end for
   }
   for( int ii = 0; ii < apdat_.ingredientData_.Length; ii++ ){
    IngredientData iid = apdat_.ingredientData_[ii] ;
    if( iid.type_ != 0 || iid.Check( 2 ) )
     continue ;
    for( int ci = 0; ci < apdat_.itemData_.Length; ci++ ){
     ItemData id = apdat_.itemData_[ci] ;
     if( id.category_ != 0 )
      continue ;
      StreamUtil.WriteByte( bout, (sbyte) (takeIngredientItem_[ii][ci] ? 1 : 0 ) ) ;
    } //end for
   }
   // Packs least significant bit first. Flags 1,0,1,1 set bits 0, 2 and 3, giving 13. A trailing
   // partial group is padded with zero bits, so 9 flags take 2 bytes.
   byte[] data = bout.ToByteArray( ) ;
   bout.Close() ;
   bout = new ByteArrayOutputStream() ;
   for( int di = 0; di < data.Length; di+=8 ){
    sbyte num = 0 ;
    for( int dii = 0; dii < 8 && di + dii < data.Length; dii++ ){
     if( data[di+dii] == 1 )
      num |= (sbyte)(1<<dii) ;
    }
    StreamUtil.WriteByte( bout, num ) ;
   }
   data = bout.ToByteArray() ;
   bout = null ;

   // Header layout: one byte per takeChips_ entry, one short per takeFans_ entry, one byte per
   // takeIngredients_ entry, then the packed flag bytes.
   try{
     bout = new ByteArrayOutputStream() ;
    for( int ti = 0; ti < takeChips_.Length; ti++ )
      StreamUtil.WriteByte( bout, (sbyte)takeChips_[ti] ) ;
    for( int ti = 0; ti < takeFans_.Length; ti++ )
      StreamUtil.WriteShort( bout, (short)takeFans_[ti] ) ;
    for( int ti = 0; ti < takeIngredients_.Length; ti++ )
      StreamUtil.WriteByte( bout, (sbyte)takeIngredients_[ti] ) ;

    StreamUtil.Write( bout, data, true ) ;

    sysSave_.bins[2] = bout.ToByteArray() ;

   } finally{
    // The stream is closed even if a write throws. SaveSystem runs only when the block was stored.
    if( bout != null )
     bout.Close() ;
    bout = null ;
   }


   SaveSystem();
  }

  /// <summary>
  /// Defaults to no excluded human and queue type 0.
  /// </summary>
  public int GetQueueNum(int xi, int yi,int type){
    return GetQueueNum(xi, yi, type, null, 0 ) ;
  }
  public int GetQueueNum(int xi, int yi,int type, int queueType ){
    return GetQueueNum(xi, yi, type, null, queueType ) ;
  }

  /// <summary>
  /// Counts queued humans (queueXi_ != -1) of the given queue type whose queue cell shares a
  /// building with (xi, yi), or equals it. A type of -1 searches every human. If (xi, yi) has no
  /// chip, refB stays null and only exact-cell matches count. Node-queued humans are not filtered
  /// out here.
  /// </summary>
  public int GetQueueNum(int xi,int yi, int type, Human exclude, int queueType){
   MapChip[][] mcs = map_.mapchips_ ;
   Building refB = null ;
   if( mcs[yi][xi] != null){
    refB = mcs[yi][xi].GetBuilding() ;
   }
   FastVector humans = allHumans_ ;
   if( type != -1 )
    humans = humans_[type];
   int num = 0;
   // A missing humans_[type] list yields zero.
   if( humans == null )
    return 0;
   for( int i = 0; i <humans.elementCount; i++){
    Human  h = (Human) humans.elementData[i ];
    if( h.queueXi_ == -1 || h == exclude )
     continue ;
    if( h.queueType_ != queueType )
     continue ;
    int queueNum = 1 ;
    Building visit = null ;
    if( mcs[h.queueYi_][h.queueXi_] != null){
     visit = mcs[h.queueYi_][h.queueXi_].GetBuilding() ;
    }
    if( (refB != null && refB == visit ) || xi == h.queueXi_ && yi == h.queueYi_ ){
     num += queueNum ;
    }
   }
   return num ;
  }

  public int GetLastQueueIndex(int xi,int yi, int type, int queueType){
   return GetLastQueueIndex(xi, yi, type, null, queueType ) ;
  }

  /// <summary>
  /// Returns the highest queueIndex_ among cell-queued humans (queueBaseNode_ == -1) at the same
  /// building or cell, or -1 if there are none. Expects a chip at (xi, yi), because GetBuilding is
  /// called on it directly.
  /// </summary>
  public int GetLastQueueIndex(int xi, int yi, int type, Human exclude, int queueType){
   MapChip[][] mcs = map_.mapchips_ ;
   Building refB = mcs[yi][xi].GetBuilding() ;
   FastVector humans = allHumans_ ;
   if( type != -1 )
    humans = humans_[type];
   int maxIndex = -1 ;
   for( int i = 0; i <humans.elementCount; i++){
    Human  h = (Human) humans.elementData[i ];
    if( h.queueXi_ == -1 || h.queueBaseNode_!= -1 )
     continue ;
    if( h == exclude )
     continue ;
    if( h.queueType_ != queueType )
     continue ;
    Building refId = mcs[h.queueYi_][h.queueXi_].GetBuilding();
    if( (refB != null && refB == refId) || (xi == h.queueXi_ && yi == h.queueYi_) ){
     if( maxIndex < h.queueIndex_ )
      maxIndex = h.queueIndex_ ;
    }
   }
   return maxIndex ;
  }
 
  /// <summary>
  /// Defaults to queue type 2.
  /// </summary>
  public int GetLastQueueIndexNode(Building building, int node, Human exclude ){
   return GetLastQueueIndexNode( building, node, exclude, 2 ) ;
  }

  /// <summary>
  /// Node queues are matched by visit_ building and queueThisNode_ rather than by cell. Returns -1
  /// when no human waits on that node.
  /// </summary>
  public int GetLastQueueIndexNode(Building building, int node, Human exclude, int queueType){
   FastVector humans = allHumans_ ;
   int maxIndex = -1 ;
   for( int i = 0; i < humans.elementCount; i++ ){
    Human human = (Human) humans.elementData[i];
    if( human.visit_ != building )
     continue ;
    if( human.queueThisNode_ != node || human == exclude )
     continue; 
    if( human.queueType_ != queueType )
     continue ;
    int index = human.queueIndex_ ;
    if( maxIndex < index )
     maxIndex = index ;
   }
   return maxIndex ;
  }


  public Human GetQueueHuman(int xi, int yi,int type, int index ){
    return GetQueueHuman(xi, yi, type, index, 0 ) ;
  }

  /// <summary>
  /// Returns the first cell-queued human holding exactly this index and queue type at the same
  /// building or cell, or null.
  /// </summary>
  public Human GetQueueHuman(int xi, int yi, int type, int index , int queueType ){
   MapChip[][] mcs = map_.mapchips_ ;
   Building refB = mcs[yi][xi].GetBuilding() ;
   FastVector humans = allHumans_ ;
   if( type != -1 )
    humans = humans_[type];
   for( int i = 0; i <humans.elementCount; i++){
    Human  h = (Human) humans.elementData[i ];
    if( h.queueXi_ == -1 || h.queueBaseNode_!= -1 )
     continue ;
    Building refId = mcs[h.queueYi_][h.queueXi_].GetBuilding();
    if( (refB != null && refB == refId) || ( xi == h.queueXi_ && yi == h.queueYi_ ) ){
     if( h.queueIndex_ == index  && h.queueType_ == queueType )
      return h ;
    }
   }
   
   return null ;
  }

  public Human GetNodeHuman(Building building, int node ){
   return GetNodeHuman( building, node, 0 ) ;
  }

  /// <summary>
  /// Finds the head (queueIndex_ 0) of a node queue. Only humans that are queued and tied to a node
  /// (queueBaseNode_ != -1) qualify.
  /// </summary>
  public Human GetNodeHuman(Building building, int node, int queueType ){
   FastVector humans = allHumans_ ;
   for( int i = 0; i <humans.elementCount; i++ ){
    Human human = ( Human ) humans.elementData[i] ;
    if( human.queueXi_ == -1 || human.queueBaseNode_ == -1 )
     continue ;
    if( human.visit_ == building &&
      human.queueThisNode_ == node && human.queueIndex_ == 0 && human.queueType_ == queueType )
     return human ;
   }
   return null ;
  }


  /// <summary>
  /// Fills getOrderPosition_tmp with {x, y, -1}. There are three cases: counter chips (model 13),
  /// type-3 models, and the generic queue layout. A null chip returns the array untouched from the
  /// previous call.
  /// </summary>
  public int[] GetOrderPosition(int xi, int yi, int dir, int index, Human human, int queueType){
   MapChip[][] mcs = map_.mapchips_ ;
   MapChip mc = mcs[yi][xi];
   if( mc == null )
    return getOrderPosition_tmp ;
   //カウンターの場合
   if( mc.GetModelId() == 13 ){
    ChipModel model = mc.GetModel() ;
    int type = 0 ;
    if( queueType == 2 ){
     type = 2 ;
    }
    // Queue type 2 reads node list 2, every other queue type reads list 0. Node[2] and node[3]
    // offset from the parent chip's draw position.
    int[] node = model.GetNodeList( mc.GetFrame(), type)[0];
    MapChip footChip = mc.GetParent();
    int ddrawX = footChip.drawX_ + node[2];
    int ddrawY = footChip.drawY_ + node[3] ;


    int[] cellP = map_.GetCellLocation(ddrawX, ddrawY );
    MapChip counterFootMc = apdat_.map_.mapchips_[cellP[1]][cellP[0]];


    // Steps outward from the counter node along dir, up to index+1 steps. Each step is 12 pixels
    // in x and 6 in y per DIRECT4 unit. Cells in the counter's own foot skip the checks. Any other
    // cell stops the walk if either route link is negative or CheckEvadeWalk fails. resultIndex
    // becomes the last step that passed, so with index 2 and step 2 blocked, resultIndex is 1.
    int resultIndex = index + 1;
    for( int i = 0; i <= index + 1; i++ ){
     int x = ddrawX + DIRECT4[dir][0]*6*i*2;
     int y = ddrawY + DIRECT4[dir][1]*6*i;


     cellP = map_.GetCellLocation(x,y);
     int revDir = (dir+2)%4;
     MapChip foot = map_.mapchips_[cellP[1]][cellP[0] ];
     MapChip revFoot = map_.mapchips_[cellP[1]+DIRECT1[revDir][1] ][cellP[0]+DIRECT1[revDir][0]];
     if( foot != counterFootMc && revFoot != counterFootMc ){
      if( foot.neighborRouteCost_[0][revDir]<0){
       break;
      }
      if( !foot.CheckEvadeWalk( x, y ) ){
       break;
      }
      if( revFoot.neighborRouteCost_[0][dir]<0){
       break;
      }
     }
     resultIndex = i;
    }
    getOrderPosition_tmp[0] = ddrawX + DIRECT4[dir][0]*6*resultIndex*2;
    getOrderPosition_tmp[1] = ddrawY + DIRECT4[dir][1]*6*resultIndex;
    getOrderPosition_tmp[2] = -1 ;

    return getOrderPosition_tmp ;

   }

   // Places the human at the building's chair offset, moved one unit toward the counter direction,
   // with x doubled for the isometric grid.
   if( mc.GetModelType() == 3 ){
    Building building = mc.GetBuilding();
    int[] offset = building.GetChairOffset();
    int dir2 = building.GetCounterDirect();
    getOrderPosition_tmp[0] = mc.drawX_ + offset[0] + DIRECT4[dir2][0]*2 ;
    getOrderPosition_tmp[1] = mc.drawY_ + offset[1] + DIRECT4[dir2][1]*1 ;
    getOrderPosition_tmp[2] = -1 ;
    return getOrderPosition_tmp ;
   }

   // Replaces the requested index with the number of other humans_[1] cell-queued at this exact
   // cell that stand at index 0, or earlier in the same direction. For example, index 3 with
   // others at 0 and at 1 (same dir) becomes 2.
   if( index > 0 ){
    int srcIn = int.MaxValue  ;
    int srcDir =0;
    int totalQueueIndex = 0 ;
    for( int i = 0; i < humans_[1].elementCount; i++){
     Human  h = (Human) humans_[1].elementData[i ];
     if( h == human )
      continue;
     if( h.queueXi_ == -1 || h.queueXi_ != xi || h.queueYi_ != yi|| h.queueIndex_ == -1)
      continue ;
     if( h.queueBaseNode_!= -1 )
      continue ;
     if( h.queueIndex_ < srcIn ){
      srcIn = h.queueIndex_ ;
      srcDir = h.queueDirection_ ;
     }
     int queueCount = 1 ;
     if( h.queueDirection_ == dir && h.queueIndex_ < index || h.queueIndex_ == 0)
      totalQueueIndex += queueCount;
    }
    if( totalQueueIndex == 0 && srcIn <= 1 && srcDir != dir )
     totalQueueIndex = 1 ;
    // Index is positive in this branch, so a zero count always becomes 1.
    if( totalQueueIndex == 0 && index != 0 )
     totalQueueIndex = 1;
    index = totalQueueIndex ;
   }
   // The offset row is index+1, clamped to the last row of QUEUE_OFFSET for the chip's queue type.
   index ++ ;
   ChipModel queueModel = mc.GetModel();
   int queueChipType = 0;
   if( queueModel != null ){
    queueChipType = queueModel.queueType_ ;
   }
   int[][] offsetP = QUEUE_OFFSET[queueChipType]; 
   // The foot chip is the neighbour one DIRECT1 step from (xi, yi) in dir.
   MapChip footMc = mcs[yi+DIRECT1[dir][1]][xi+DIRECT1[dir][0]];
   int[] center = footMc.GetCenter();
   int[] queueOffset = offsetP[ClampMax(index,offsetP.Length-1)];
   // The evade map splits each chip into 3x3 subcells. ix and iy locate the center inside the
   // 60x30 diamond. For example, ox=30 and oy=15 give ix=(30+30-30)*3/60=1 and
   // iy=(15-15+15)*3/30=1. If that subcell is blocked (0), the subcell is shifted by the cell
   // difference, clamped, and re-centred on the 10x5 subcell grid.
   int[][] evadeMap = footMc.GetEvadeMap();
   if( evadeMap != null ){
    int[] relationalOffset = footMc.GeteRelationalOffset();
    int rix = relationalOffset[0]*3;
    int riy = relationalOffset[1]*3;
    int ox = center[0]-footMc.drawX_;
    int oy = center[1]-footMc.drawY_;
    int ix = Clamp( (ox+oy*30/15-30)*3/60,0,2);
    int iy = Clamp( (oy-ox*15/30+15)*3/30,0,2);
    if( evadeMap[riy+iy][rix+ix] == 0 ){
     int dx = 10;
     int dy = 5;
     int diffX = xi - footMc.xi_;
     int diffY = yi - footMc.yi_;
     ix = Clamp(ix+diffX,0,2);
     iy = Clamp(iy+diffY,0,2);
     center[0] = footMc.drawX_+30 + ix*dx-iy*dx;
     center[1] = footMc.drawY_+dy + ix*dy+   iy*dy;
    }
   }
   int qx, qy;
   // Rotates the offset (a,b) by dir quarter turns: (a,b), (-b,a), (-a,-b), (b,-a).
   switch( dir ){
     case 0:
      qx = queueOffset[0];
      qy = queueOffset[1];
     break ;
     case 1:
      qx= -queueOffset[1];
      qy = queueOffset[0] ;
     break;
     case 2:
      qx = -queueOffset[0];
      qy = -queueOffset[1];
     break ;
     default:
      qx = +queueOffset[1];
      qy = -queueOffset[0];
     break;
   }
   // Isometric projection: x moves 4*(qx-qy) and y moves 2*(qx+qy). So qx=1, qy=0 moves (+4,+2).
   int fx = center[0]+qx*2*2-qy*2*2;
   int fy = center[1]+qx*2  +qy*2;
   getOrderPosition_tmp[0] = fx ;
   getOrderPosition_tmp[1] = fy ;
   getOrderPosition_tmp[2] = -1 ;
   return getOrderPosition_tmp ;
  }

  /// <summary>
  /// Fills getOrderNodePosition with {x, y, 0}. The index is recounted, as in GetOrderPosition,
  /// over humans_[1] visiting this building and node.
  /// </summary>
  public int[] GetOrderNodePosition(Building building, int node, int index, Human human){
   FastVector humans = humans_[1];
   if( index > 0 ){
    int srcIn = int.MaxValue ;
    int totalQueueIndex = 0 ;
    for( int i = 0; i < humans.elementCount;i++){
     Human  h = (Human) humans.elementData[i ];
     if( h == human )
      continue;
     if( h.visit_ != building || h.queueThisNode_ != node || h.queueIndex_ == -1)
      continue ;
     if( h.queueIndex_ < srcIn ){
      srcIn = h.queueIndex_ ;
     }
     int queueCount = 1 ;
     if( h.queueIndex_ < index || h.queueIndex_ == 0)
      totalQueueIndex += queueCount;
    }
    if( totalQueueIndex == 0 && index != 0 )
     totalQueueIndex = 1;
    index = totalQueueIndex ;
   }
   ChipModel model = building.model_ ;
   int[] pos = building.GetNodePosition(node);
   int[] nodeL = building.GetNode(node);
   // nodeL[9] selects the queue direction. Each index adds 5 units along it.
   int num = nodeL[9] ;
   int x, y;
   if( num == 0 ){ //right
    x = 0 ;
    y = -1 ;
   }else if( num == 1 ){ //down
    x = 1;
    y = 0 ;
   }else if( num == 2 ){ //left
    x = 0 ;
    y = 1 ;
   }else{ //up
    x = -1 ;
    y = 0 ;
   }
   // For example, direction 1 (x=1, y=0) at index 2 gives offset 10, which moves (+20, +10).
   int offset = 5 * index ;
   int fx = pos[0] +x*offset*2-y*offset*2 ;
   int fy = pos[1]+x*offset  +y*offset ;
   getOrderNodePosition[0] = fx ;
   getOrderNodePosition[1] = fy ;
   getOrderNodePosition[2] = 0 ;
   return getOrderNodePosition ;
  }

  /// <summary>
  /// Returns the flagged (flag_ bit 1) neighbour node with the least link cost plus node cost. A
  /// negative link cost means there is no link. The sum is taken in long and clamped to
  /// int.MaxValue. A routeType of -1 tries type 0 and then type 1, returning on the first type that
  /// yields a node.
  /// </summary>
  public RouteNode GetNearNeighborNode(RouteNode[][] nodeMap, int x, int y, int routeType ){
   int routeNum = 1 ;
   getNearNeighborNode_list[0] = routeType;
   if( routeType == -1 ){
    routeNum = 2 ;
    getNearNeighborNode_list[0] = 0;
    getNearNeighborNode_list[1] = 1;
   }
   for( int rni= 0;rni < routeNum; rni++ ){
    int minCost = int.MaxValue ;
    RouteNode minNode = null;
    int rType = getNearNeighborNode_list[rni] ;
    MapChip mc = map_.mapchips_[y][x] ;
    if( mc == null )
     continue ;
    for( int i= 0; i < mc.neighborRouteCost_[rType].Length;i++){
     if( mc.neighborRouteCost_[rType][i] < 0 )
      continue ;
     int xx = x + DIRECT1[i][0];
     int yy = y + DIRECT1[i][1];
     RouteNode node = nodeMap[yy][xx];
     if( ( node.flag_ & 1 ) == 0 )
      continue ;
     int cost = (int) ClampMax((long) mc.neighborRouteCost_[rType][i] + (long) node.cost_, int.MaxValue ) ;
     if( cost < minCost ){
      minCost = cost ;
      minNode = node ;
     }
    }
    if( minNode != null )
     return minNode ;
   }
   return null ;
  }

  /// <summary>
  /// Expands (xi, yi) to its parent chip's footprint, where the parent sits at the bottom-right
  /// corner. For each route type in ROUTE_TYPE order, it returns the footprint chip with the
  /// cheapest flagged neighbour. Later types are tried only if earlier ones find nothing.
  /// </summary>
  public MapChip GetLowestMapChip(RouteNode[][] nodeMap, int xi, int yi ){
   MapChip mc = map_.mapchips_[yi][xi];
   if( mc == null )
    return null ;
   mc = mc.GetParent() ;
   xi = mc.xi_ ;
   yi = mc.yi_ ;
   int width = 1 ;
   int height = 1 ;
   if( mc != null ){
    ChipModel model = mc.GetModel() ;
    width = model.GetWidthNum( mc.GetFrame() ) ;
    height = model.GetHeightNum( mc.GetFrame() );
   }
   int left = xi - (width-1);
   int top = yi -( height-1);

   for( int rti = 0; rti < ROUTE_TYPE.Length; rti++ ){
    int routeType = ROUTE_TYPE[rti] ;
    int minCost = int.MaxValue ;
    MapChip result = null;
    for( int yy = 0; yy < height; yy++){
     for( int xx = 0;  xx < width; xx++ ){
      mc = map_.mapchips_[top+yy][left+xx];
      if( mc == null )
       continue;
      for( int i= 0; i < mc.neighborRouteCost_[routeType].Length;i++){
       if( mc.neighborRouteCost_[routeType][i] < 0 )
        continue ;
       int x = mc.xi_ + DIRECT1[i][0];
       int y = mc.yi_ + DIRECT1[i][1];
       RouteNode node = nodeMap[y][x];
       if( ( node.flag_ & 1 ) == 0 )
        continue ;
       int cost = (int) ClampMax((long) mc.neighborRouteCost_[routeType][i] + (long) node.cost_, int.MaxValue ) ;
       if( cost < minCost ){
        minCost = cost ;
        result = mc ;
       }
      }
     }
    }
    if( result != null ){
     return result ;
    }
   }
   return null ;
  }

  public MapChip[] MapChipFastVectorToArray(FastVector FastVector){
   MapChip[] mcs = new MapChip[FastVector.elementCount];
   for( int i = 0; i < mcs.Length; i++ ){
    mcs[i] = (MapChip) FastVector.elementData[i];
   }
   return mcs ;
  }


  public Building[] BuildingFastVectorToArray(FastVector FastVector){
   Building[] bs = new Building[FastVector.elementCount];
   for( int i = 0; i < bs.Length; i++ ){
    bs[i] = (Building) FastVector.elementData[i];
   }
   return bs;
  }


  /// <summary>
  /// Expects costs and mcs to have the same length. Drops entries costing int.MaxValue, then
  /// bubble-sorts the rest ascending. Swaps happen only on strictly lower cost, so ties keep their
  /// order. Costs {5, Max, 2} give [third, first].
  /// </summary>
  public MapChip[] AdjustMapChip(MapChip[] mcs, int[] costs ){
   int calcCount = 0 ;
   for( int i = 0; i < costs.Length;i++){
    if( costs[i] < int.MaxValue ){
     calcCount ++ ;
    }
   }
   MapChip[] result = new MapChip[calcCount];
   int[] rcosts = new int[calcCount];
   int rci = 0 ;
   for( int i = 0; i < mcs.Length; i++ ){
    if( costs[i] == int.MaxValue )
     continue ;
    result[rci] =  mcs[i] ;
    rcosts[rci] = costs[i] ;
    rci ++ ;
   }

   for( int i = 0; i < result.Length - 1 ; i++ ){
    for( int ii = result.Length - 1; ii > i; ii-- ){
     int cost = rcosts[ii];
     int prevCost = rcosts[ii-1];
     if( cost < prevCost ){
      MapChip tempMc = result[ii] ;
      result[ii] = result[ii-1] ;
      result[ii-1] = tempMc ;
      int tempi = rcosts[ii] ;
      rcosts[ii] = rcosts[ii-1] ;
      rcosts[ii-1] = tempi ;
     }
    }//end for
   }
   return result ;
  }

  /// <summary>
  /// Scores each chip by the cost of its nearest flagged route-0 neighbour. Null chips, unreachable
  /// chips, and under-construction chips (unless includeConstruction is set) keep int.MaxValue and
  /// are dropped. Null or empty input is returned as is.
  /// </summary>
  public MapChip[] AdjustLinkedMapChip(MapChip[] mcs, RouteNode[][] nodeMap, bool includeConstruction ){
   if( mcs == null || mcs.Length == 0 ){
    return mcs ;
   }
   int[] costs = new int[mcs.Length];
   for( int i = 0; i < mcs.Length;i++){
    costs[i] = int.MaxValue ;
    if( mcs[i] == null || mcs[i].IsConstructing()&& !includeConstruction )
     continue ;
    MapChip mc = mcs[i] ;
    RouteNode node = GetNearNeighborNode( nodeMap, mc.xi_, mc.yi_, 0 ) ;
    if( node != null )
    costs[i] = node.cost_ ;
   }
   return AdjustMapChip(mcs, costs );
  }

  /// <summary>
  /// Expands each building into its footprint chips, counting back from mapchip_ by width and
  /// height. A building with buildWait_ &gt; 0 counts as under construction: its slots keep
  /// int.MaxValue unless includeConstruction is set.
  /// </summary>
  public MapChip[] AdjustLinkedBuildings(Building[] buildings, RouteNode[][] nodeMap, bool includeConstruction ){
   if( buildings == null || buildings.Length == 0 ){
    return new MapChip[0];
   }
   int calcCount = 0 ;
   for( int i = 0; i < buildings.Length; i++ ){
    if( buildings[i] == null )
     continue; 
    ChipModel model = buildings[i].model_ ;
    calcCount += model.sizeWidth_*model.sizeHeight_ ;
   }
   int[] costs = new int[calcCount];
   MapChip[] temp = new MapChip[calcCount];
   int ti = 0; 
   for( int i = 0; i < buildings.Length; i++ ){
    if( buildings[i] == null )
     continue;
    Building building = buildings[i];
    ChipModel model = building.model_ ;
    MapChip[][] mcs =map_.mapchips_;
    bool isNotConstruct = building.buildWait_ > 0 && !includeConstruction ;
    int width = model.GetWidthNum( building.frame_ ) ;
    int height = model.GetHeightNum( building.frame_ );
    for( int h = 0; h < height; h++){
     for( int w = 0; w < width; w++ ){
      MapChip mc = mcs[building.mapchip_.yi_-h][
       building.mapchip_.xi_-w];
      costs[ti] = int.MaxValue ;
      if( !isNotConstruct ){
       temp[ti] = mc ;
       if( mc != null ){
        RouteNode node = GetNearNeighborNode( nodeMap, mc.xi_, mc.yi_, 0 );
        if( node != null )
        costs[ti] = node.cost_ ;
       }
      }
      ti++;
     }
    }
   }

   // A chip reached through more than one building keeps only its first scored occurrence.
   for( int i = 0; i < temp.Length; i++ ){
    if( costs[i] == int.MaxValue )
     continue;
    for( int ii = i + 1; ii < temp.Length; ii++ ){
     if( temp[i] == temp[ii] ){
      costs[ii] = int.MaxValue ;
     }
    }
   }
   return AdjustMapChip(temp,costs) ;
  }


  /// <summary>
  /// These overloads default the frame to model.frame_ (at least 0), and the character, human, chip
  /// and loop to null or 0.
  /// </summary>
  public void DrawChipModel( Graphics g, ChipModel model, int[] pos, bool nightEnable, bool centering  ){
   DrawChipModel( g, model, pos[0],pos[1], nightEnable, centering ) ;
  }

  public void DrawChipModel( Graphics g, ChipModel model, int x, int y,bool nightEnable, bool centering ){
   DrawChipModel( g, model, x, y, nightEnable, ClampMin(model.frame_, 0), centering, null , null,0 );
  }

  public void DrawChipModel( Graphics g, ChipModel model, int[] pos, bool nightEnable, int frame, bool centering  ){
   DrawChipModel( g, model, pos[0],pos[1], nightEnable, frame, centering ) ;
  }

  public void DrawChipModel( Graphics g, ChipModel model, int x, int y, bool nightEnable, int frame, bool centering ){
   DrawChipModel( g, model, x, y, nightEnable, frame, centering, null , null, 0 );
  }
  
  public void DrawChipModel( Graphics g, ChipModel model, int[] pos, bool nightEnable, bool centering, Character chara,
    Human human, int loop  ){
   DrawChipModel( g, model, pos[0],pos[1], nightEnable, centering, chara, human, loop ) ;
  }

  public void DrawChipModel( Graphics g, ChipModel model, int x, int y, bool nightEnable, bool centering, Character chara,
    Human human, int loop){
   DrawChipModel( g, model, x, y, nightEnable, ClampMin(model.frame_, 0), centering, chara, human, loop );
  }

  public void DrawChipModel( Graphics g, ChipModel model, int[] pos, bool nightEnable, int frame, bool centering , Character chara,
    Human human, int loop ){
   DrawChipModel( g, model, pos[0],pos[1], nightEnable, frame, centering, chara, human, loop ) ;
  }

  public void DrawChipModel( Graphics g, ChipModel model, int[] pos, bool nightEnable, int frame, bool centering , Character chara,
    Human human, MapChip mc, int loop ){
   DrawChipModel( g, model, pos[0], pos[1], nightEnable, frame, centering, chara, human, mc, loop ) ;
  }


  public void DrawChipModel( Graphics g, ChipModel model, int x, int y, bool nightEnable, int frame, bool centering , Character chara,
    Human human, int loop){
   DrawChipModel( g, model, x, y, nightEnable, frame, centering, chara, human, null, loop ) ;
  }

  /// <summary>
  /// Clears z-sort list 3, inserts the model's layers and any extra pieces, sorts, and then draws
  /// each entry by kind. Centering moves y so the sprite's bounding bottom lands 29 below y. For
  /// example, a bounding top of -40 and height of 50 give offsetY 10, so y grows by 19.
  /// </summary>
  public void DrawChipModel( Graphics g, ChipModel model, int x, int y, bool nightEnable, int frame, bool centering , Character chara,
    Human human, MapChip mc, int loop){
   ResourceManager res = model.GetResource() ;
   Seb mapSeb = res.seb[ model.seb_ % ZSCALE ]; 
   short[] bounding = mapSeb.GetBoundingRect( frame ) ;
   int offsetY = bounding[1]+bounding[3];
   if( centering ){
     y += 29-offsetY ;
   }
   ClearZSortObjects( 3 );
   if( model.type_ == 3 ){
    int chairCounter = model.GetCounterDirect( frame );
    if( chairCounter != -1 ){
     int[] chairOffset = model.GetChairOffset( frame );
     int chairLevel = GetChairLevel( model );
     if( mc != null )
      chairLevel = GetChairLevel( mc.GetBuilding() );
     InsertGameObject( 3, 3, -1,
       (y + chairOffset[1])*ZSCALE , GetChairSeb(chairLevel), chairCounter, 
       x+chairOffset[0], y + chairOffset[1], 0, -1, 0xff );
    }
   }
   int zOffset = (y)*ZSCALE ;
   // Inserts one entry per depth layer, each sorted at y*ZSCALE plus that layer's depth.
   for( int di = 0; di < model.depthLayers_[frame].Length; di++ ){
    int[] layer = model.depthLayers_[frame][di] ;
    InsertGameObject( 3, 2, -1, 
      (y)*ZSCALE + layer[1],
      model.seb_,frame, x,y, 0, layer[0], 0 );
   }

   // Models 13 and 18 get chip model 10's sprite tiled under every footprint cell at z -1000000,
   // so it is drawn first. Each w step moves (-30,-15) and each h step moves (+30,-15).
   if( model.id_ == 18 || model.id_ == 13){
    ChipModel mod = chipModels_[10] ;
    int num = model.GetWidthNum( frame ) ;
    for( int h = 0, hSize = model.GetHeightNum( frame ); h < hSize; h++){
     for( int w = 0; w < num; w++ ){
      InsertGameObject( 3, 2, -1, -1000000, mod.seb_, 0, x-w*30+h*30, y-w*15-h*15, 0, -1, 0xff );
     }
    }
   }

   // Adds four pieces at distances 0, 6, 13 and 19 along direction 0, or direction 3 for frame 1.
   // The first two sort against the last depth layer, the others against the second-to-last.
   if( model.id_ == 18 ){
    for( int pi = 0; pi < 4; pi++ ){
     int px = x;
     int py = y ;
     int dir = 0;
     if( frame == 1 ){
      dir = 3;
     }
     int length = pi*6;
     if( pi >= 2 ){
      length ++;
     }
     px += length*DIRECT4[dir][0]*2;
     py += length*DIRECT4[dir][1];
     int[][] layers = model.depthLayers_[frame] ;
     int layer = 0 ;
     if( pi == 0 || pi == 1 )
      layer = zOffset+layers[layers.Length-1][1]-ZSCALE-pi*5;
     else
      layer = zOffset+layers[layers.Length-2][1]-ZSCALE-pi*5;
     InsertGameObject( 3, 3, -1, 
       layer, 
       13, frame, px, py, 0, -1, 0xff );
    }
   }else if( model.id_ == 60 ){
    // Node 0 supplies the offset ([2], [3]) and the direction ([4]). This model backs the piece
    // off one unit against that direction, while 66 and 68 use the node point directly.
    int[] drawOffsets = model.GetNode(frame, 0 ) ;
    int dx = x + drawOffsets[2];
    int dy = y + drawOffsets[3];
    int dir = drawOffsets[4];
    dx-=DIRECT4[drawOffsets[4]][0]*2;
    dy-=DIRECT4[drawOffsets[4]][1]*1; 
    InsertGameObject( 3, 3, -1, 
      zOffset+(drawOffsets[3]+1)*ZSCALE+10, 
      10, dir, dx, dy, 0, -1, 0xff );
   }else if( model.id_ == 66 ){
    int[] drawOffsets = model.GetNode(frame, 0 ) ;
    int dx = x + drawOffsets[2];
    int dy = y + drawOffsets[3];
    int dir = drawOffsets[4];
    InsertGameObject( 3, 3, -1, 
      zOffset+(drawOffsets[3]+1)*ZSCALE+10, 
      10, dir, dx, dy, 0, -1, 0xff );
   }else if( model.id_ == 68 ){
    int[] drawOffsets = model.GetNode(frame, 0 ) ;
    int dx = x + drawOffsets[2];
    int dy = y + drawOffsets[3];
    int dir = drawOffsets[4];
    InsertGameObject( 3, 3, -1, 
      zOffset+(drawOffsets[3]+1)*ZSCALE+10, 
      10, dir, dx, dy, 0, -1, 0xff );
   }else if( model.id_ == 71 ){
    InsertGameObject( 3, 3, -1, 
      zOffset+ 15000+10,
          44, frame, x,y, 0, -1, 0xff );
   }else if( model.id_ == 70 ){
    // The building's pattern_ 1 selects frame 6. Every other pattern, or no chip, uses frame 0.
    int dx = x+30-10;
    int dy = y+15-5 ;
    if( mc != null && mc.GetBuilding().pattern_ == 1 ){
     InsertGameObject( 3, 16, 
      4, zOffset + 15000+5, 87, 6,dx,dy,0, -1,0xff);
    }else{
     InsertGameObject( 3, 16, 
      5, zOffset + 15000+5, 87, 0,dx,dy,0, -1,0xff);
    }
   }else if( model.id_ == 73 ){
    // The frame is twice the building's pattern_, or 0 without a chip.
    int dx = x+30+6;
    int dy = y+15-2+3;
    int num = 0;
    if( mc != null )
      num = mc.GetBuilding().pattern_*2;
      InsertGameObject( 3, 3, -1, 
        zOffset+ 15000+10,
      43, num, dx,dy, 0, -1, 0xff );
   }
   // Adds a lane piece (kind 6) sorted just above the first depth layer.
   if( model.type_ == 3 ){
    InsertGameObject( 3, 6, -1,
        (y)*ZSCALE + model.depthLayers_[frame][0][1]+1,0,frame, x,y, 0, -1,0xff);
   }
   // Type-4 models seat the character on node list 1. Character 6 uses the second node and is
   // lifted 20 rows in z. Others use the first node and alternate frames 2 and 3 every 8 loop
   // ticks (ticks 0-7 give 2, ticks 8-15 give 3).
   if( chara != null ){
    if( model.type_ == 4 ){
     if( chara.id_ == 6 ){
      int[] offset = model.GetNodeList( frame, 1)[1];
      int dir= GetRotateBody(30,offset[4] );

      int z = (y + offset[3])*ZSCALE +
       offset[7] ;
      z += ZSCALE*20 ;

      InsertGameObject( 3, 1, -1,
        z, dir, 
        1, x + offset[2]+offset[5], y + offset[3]+
        offset[6], 0, -1, 0xff );
     }else{
       int[] offset = model.GetNodeList( frame, 1)[0];
       int dir= GetRotateBody(50,offset[4] );
       InsertGameObject( 3, 1, -1,
         (y + offset[3])*ZSCALE +
         offset[7],dir,
         2 + loop/8%2, x + offset[2]+offset[5],
         y + offset[3]+offset[6], 0, -1, 0xff );
     }
    }
    if( model.id_ == 13 ){
      int[] offset = model.GetNodeList(frame,1)[0];
      int dir = GetRotateBody(6, offset[4] );
      int z = (y+offset[3]+1)*ZSCALE + offset[7];
      InsertGameObject( 3, 1, -1, z, 
        dir, 0, x + offset[2]+offset[5],
        y + offset[3]+offset[6],0,-1,0xff );
    }
   }

   // Entry fields read below: [0] kind, [3] resource or sprite index, [4] frame or direction, [5]
   // and [6] position, [8] layer range.
   Zsort( 3 );
   int limit = gameObjectSize_[3];
   int[][] zsorts = gameObjects_[3] ;
   for( int zi = 0; zi < limit; zi++ ){
    int[] zsort = zsorts[zi] ;
    int type = zsort[0] ;
    switch( type ){
     // Kind 1 entries are inserted only inside the chara != null branch, so chara is set when one
     // is drawn.
     case 1:
      DrawHuman(g, zsort[5], zsort[6], zsort[3], zsort[4],
        chara.id_ );
     break;
     case 2:
      Seb seb = res.seb[zsort[3]%ZSCALE];
      int minLayerIndex = 0 ,maxLayerNum = seb.GetLayersNum();
      // A layer range of -1 draws every layer. Otherwise the high 16 bits give the first layer and
      // the low 16 bits the end (exclusive), so 0x00020005 draws layers 2 to 4.
      if( zsort[8] != -1 ){
       minLayerIndex = zsort[8]>>16;
       maxLayerNum = zsort[8]&0xffff ;
      }
      for( int i = minLayerIndex; i < maxLayerNum; i++ ){
                seb.DrawFrame( g, zsort[5], zsort[6], res.img,
       zsort[4],i );
      }
      break;
     case 4:
      resCom_.seb[zsort[3]]
       .DrawFrame( g, zsort[5], zsort[6], resCom_.img,
       zsort[4],zsort[8] );
      break ;
     case 3:
       resGame_.seb[zsort[3]]
        .DrawFrame( g, zsort[5], zsort[6], resGame_.img,
        zsort[4],zsort[8]);
      break ;
     // The lane image comes from model.data_[0]. A value of -1 draws nothing.
     case 6:
      int[] offsetp = resLane_.seb[0].GetSprite(zsort[4], 1);
      int index = model.data_[0] ;
      if( index != -1 )
       g.DrawImage( resLane_.img[index], zsort[5] + offsetp[6]
        , zsort[6] + offsetp[7], offsetp[2], offsetp[3], offsetp[4], offsetp[5]) ;
      break;
     case 10:
      DrawGadget( g, zsort[5], zsort[6], zsort[3],
       zsort[4]) ;
      break;
     case 11:
     break ;
    }//end switch
   }//end for
  }//end DrawChipModel
 }//end AppData
}//end namespace main
