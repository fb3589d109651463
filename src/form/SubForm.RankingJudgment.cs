/*
 * Draws one frame of a SubForm window, choosing the layout from type_. TYPE_RANKING uses mode_ to
 * pick one of three screens: four score panels, an overall rating, or a breakdown list. The other
 * types handled are the cook-type picker, the ingredient judgment sequence and the trial-addition
 * list, and any other type is passed to _draw6. Each branch calls DrawWindow and places everything
 * from the box coordinates it returns in cs. The judgment branch also acts as a state machine:
 * while drawing, it advances mode_, frame2_ and select_ and applies rank, point and experience
 * changes to the trial recipe and ingredient.
 */
using java.lang;
using bririlin.unity.surface;
using bririlin.unity.util;
using game;
using data;
using form;
using surface;
using main;
using bririlin.unity.ui;
using java.io;
using bririlin.unity.io;
using bririlin.unity.res;
using bririlin.unity.graph;

namespace form {
	public partial class SubForm : MyFormBase {
		/// <summary>
		/// Reads state prepared elsewhere (list1_, qlist1_, ary1_, value1_, frame_, loopCounter_),
		/// and in the judgment branch it also writes that state, so each call moves that animation
		/// forward by one step.
		/// </summary>
		private void _draw5(Graphics g) {
if( type_ == TYPE_RANKING ) {
	if( mode_ == 0 ) {
		// The window title fills <0> with the name of the first rankingData_ entry.
		int[] cs = DrawWindow( g, 223, 206, LT( "<0> - 採点 -", apdat_.rankingData_[0].name_ ), 8, 8, 8, WNDFLAG_BOX );
		int x = cs[WNDRET_BOX_LEFT] + 10;
		int y = GetBoxHeaderY( cs[WNDRET_BOX_TOP] );
		x = cs[WNDRET_BOX_LEFT] + 10; y = cs[WNDRET_BOX_TOP] + 15;
		// Lays out four panels in a 2x2 grid: i % 2 picks the column and i / 2 picks the row.
		for( int i = 0 ; i < 4 ; i++ ) {
			int[] index = apdat_.GetEvenlyDivisionArea( cs[WNDRET_BOX_LEFT] + 5, cs[WNDRET_BOX_RIGHT] - 5, 0, i % 2, 2 );
			// The column is the box width minus 5 px margins, split into two; x centres the 95 px
			// panel in its column (center - 47). The bottom row starts half of (box height - 20)
			// lower, plus 5.
			x = index[0] + (index[1] - index[0]) / 2 - 47; if( i / 2 == 0 ) { y = cs[WNDRET_BOX_TOP] + 10; }
			else { y = cs[WNDRET_BOX_TOP] + 10 + (cs[WNDRET_BOX_HEIGHT] - 20) / 2 + 5; }
			apdat_.DrawCookBg( g, x, y, 95, 64 );
			apdat_.resGame_.DrawSeb( g, x, y, 35, i );
			// list1_[i] works as a reveal step for panel i, and nothing is drawn inside the panel
			// until it is above 0. Each ary1_ element is an object[] holding a FastVector of items
			// and an int[] of per-item values at the same indices.
			if( list1_[i] > 0 ) {
				object[] obs = (object[])ary1_.elementData[i];
				FastVector v = (FastVector)obs[0];
				int[] value = (int[])obs[1];
				int yy = y + 4 + 14;
				int height = 76;
				// Clips to the panel's 87x56 interior so item art cannot spill past the frame.
				g.SetClip( x + 4, y + 4, 87, 56 );
				if( v.elementCount == 0 ) {
					g.SetColor( 255, 255, 255 );
					g.DrawStringBold( "該当無し", x + 47, y + 32, Graphics.GetColorOfRGB( 30, 30, 30 ), 34 );
				}
				else {
				// Each item gets an equal share of the panel width. The panel index fixes the item
				// type: 0 holds Recipe, 1 holds Character, and 2 and 3 hold Building.
				for( int j = 0 ; j < v.elementCount ; j++ ) {
					index = apdat_.GetEvenlyDivisionArea( x + 3, x + 95 - 6, 0, j, v.elementCount );
					// Narrows the clip to this item's slot, and the PopClip below restores the
					// panel clip before the value label is drawn.
					g.ClipRect( index[0], 0, index[1] - index[0], 240, true );
					if( i == 0 ) {
						Recipe recipe = (Recipe)v.elementData[j];
						apdat_.DrawCooks( g, index[0] + (index[1] - index[0]) / 2, y + 32 + 5, recipe.cookType_, recipe.contents_, true, recipe.plate_, 0, false );
					}
					else if( i == 3 ) {
						Building building = (Building)v.elementData[j];
						apdat_.DrawChipModel( g, building.model_, apdat_.GetDrawChipModelPosition( index[0], yy, index[1] - index[0], height, building ), true, building.frame_, true, null, null, building.mapchip_, loopCounter_ );
					}
					else if( i == 2 ) {
						Building building = (Building)v.elementData[j];
						apdat_.DrawChipModel( g, building.model_, apdat_.GetDrawChipModelPosition( index[0], yy, index[1] - index[0], height, building ), true, building.frame_, true, null, null, building.mapchip_, loopCounter_ );
					}
					else if( i == 1 ) {
						Character ck = (Character)v.elementData[j];
						int body = 83;
						// The body frame follows the reveal step, clamped so a step of 1 gives
						// frame 0.
						apdat_.DrawHuman( g, index[0] + (index[1] - index[0]) / 2, yy + height - 1, body, apdat_.GetBodyFrame( body, AppData.ClampMin( list1_[i] - 1, 0 ) ), ck.id_ );
					}
					g.PopClip();
					// The value label slides in: for steps j2 0–3 its y eases from y+30 up to y+3,
					// and after that it eases between y+3 and y+5.
					if( list1_[i] >= 1 ) {
						int j2 = list1_[i] - 1;
						int clipy = 0;
						if( j2 < 4 ) {
							clipy = Graph.Easing( y + 30, y + 3, 4, j2, 50 );
						}
						else {
							clipy = Graph.Easing( y + 3, y + 5, 1, j2 - 4, -50 );
						}
						int bugfix = Jp() ? 0 : 1;
						// Centres the digits plus suffix in the slot, using 8 px per digit and 10
						// px for the suffix. Example: value 120 has 3 digits, so the width is 34
						// and the label starts 17 px left of the slot centre. In non-Jp text it
						// starts 3 px further left when the item is first.
						int drawx = index[0] + (index[1] - index[0]) / 2 - (8 * JString.ValueOf( value[j] ).Length() + 10) / 2 - bugfix / 2;
						if( j == 0 ) { drawx -= 3; }
						apdat_.DrawNumImage( g, 47, value[j], drawx, clipy + 1, 0 );
						// The suffix sprite sits right after the last digit, moved 1 px further
						// right in non-Jp text.
						apdat_.resGame_.DrawSeb( g, drawx + 8 * JString.ValueOf( value[j] ).Length() + bugfix, clipy, 62, 0 );
					}
					if( j == 1 ) { apdat_.resGame_.DrawSeb( g, x, y, 35, 4 ); }
				}
				}
				g.ClearClip();
			}
			// Draws a black shutter over the panel. Its 14 strips, 4 px apart, cover the 56 px
			// interior. The strip height starts at 4 and shrinks by 2 per reveal step, so step 0
			// is fully black, step 1 leaves 2 px strips, and steps of 2 or more draw none.
			int yyy = 4;
			if( list1_[i] > 0 ) { yyy -= list1_[i] * 2; }
			if( yyy > 0 ) {
			for( int j = 0 ; j < 14 ; j++ ) {
				g.SetColor( 0, 0, 0 );
				g.FillRect( x + 4, y + 4 + 4 * j, 87, yyy );
			}
			}
			apdat_.resGame_.DrawSeb( g, x + 95 - 27, y + 64 - 16, 36, i );
			int value2 = 66;
			y += 69;
			// Gauge and centred number for qlist1_[i][0], scaled against 500.
			apdat_.DrawRankingGauge( g, x, y + 1, value2, qlist1_[i][0], 500, i );
			apdat_.DrawNumImage( g, 44, qlist1_[i][0], x + value2 / 2, y + 2, -1, 2 );
			// From reveal step 3, shows qlist1_[i][1] - qlist1_[i][2] sliding in by 2 px.
			// Non-negative differences use number set 47. Negative ones show their magnitude with
			// set 48. Example: 290 - 310 gives 20 drawn with set 48.
			if( list1_[i] >= 3 ) {
				int diff = qlist1_[i][1] - qlist1_[i][2];
				int j2 = list1_[i] - 3;
				if( diff >= 0 ) { apdat_.DrawNumImage( g, 47, ";", diff, "", x + value2 + Graph.Easing( -2, 0, 2, j2, 50 ), y + 1 ); }
				else if( diff < 0 ) { apdat_.DrawNumImage( g, 48, ";", -diff, "", x + value2 + Graph.Easing( -2, 0, 2, j2, 50 ), y + 1 ); }
			}
		}
		y = GetBoxFooterY( cs[WNDRET_BOX_BOTTOM] );
		// When value1_ is 1, draws the seb[27] prompt sprite and steps its animation with Frame().
		if( value1_ == 1 ) {
			apdat_.resCom_.seb[27].Draw( g, cs[WNDRET_BOX_RIGHT] - 10, cs[WNDRET_BOX_BOTTOM] + 3, apdat_.resCom_.img, -1 );
			apdat_.resCom_.seb[27].Frame();
		}
		GameView.AddTouch( 2 );
	}
	else if( mode_ == 1 ) {
		// Overall-rating screen. list1_[0] is the total shown, and list1_[2] selects the rank row.
		int[] cs = DrawWindow( g, 223, 206, LT( "<0> - 総合評価 -", apdat_.rankingData_[0].name_ ), 8, 8, 8, WNDFLAG_BOX );
		int x = cs[WNDRET_BOX_LEFT] + 10;
		int y = GetBoxHeaderY( cs[WNDRET_BOX_TOP] );
		g.SetColor( 246, 254, 255 );
		// Fills the box interior with a light colour, then tiles sprite 55 six times, 34 px apart,
		// along the bottom while clipped to that interior.
		g.FillRect( cs[WNDRET_BOX_LEFT] + 4, cs[WNDRET_BOX_TOP] + 4, cs[WNDRET_BOX_WIDTH] - 9, cs[WNDRET_BOX_HEIGHT] - 9 );
		g.SetClip( cs[WNDRET_BOX_LEFT] + 4, cs[WNDRET_BOX_TOP] + 4, cs[WNDRET_BOX_WIDTH] - 9, cs[WNDRET_BOX_HEIGHT] - 9 );
		for( int i = 0 ; i < 6 ; i++ ) { apdat_.resGame_.DrawSeb( g, cs[WNDRET_BOX_LEFT] + 4 + i * 34, cs[WNDRET_BOX_BOTTOM] - 4, 55 ); }
		g.ClearClip();
		apdat_.resGame_.DrawSeb( g, 120, cs[WNDRET_BOX_TOP] + 27, 58 );
		g.SetColor( Graphics.GetColorOfRGB( 255, 255, 255 ) );
		g.DrawStringBold( apdat_.save_.strs[0], 120, cs[WNDRET_BOX_TOP] + 45, Graphics.GetColorOfRGB( 60, 200, 100 ), 2 );
		// The best-score line is shown only when a previous best (greatestScore_ > 0) exists.
		if( apdat_.greatestScore_ > 0 ) {
			g.SetColor( 60, 60, 100 );
			g.DrawString( "最高", 95, cs[WNDRET_BOX_TOP] + 85, 4 );
			g.SetColor( 60, 60, 60 );
			g.DrawString( LT( "<0>点", apdat_.greatestScore_ ), 158, cs[WNDRET_BOX_TOP] + 85, 4 );
		}
		apdat_.resGame_.DrawSeb( g, 120, cs[WNDRET_BOX_TOP] + 102, 59 );
		y = cs[WNDRET_BOX_TOP] + 108;
		g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
		g.DrawStringBold( "合計", 95, y, Graphics.GetColorOfRGB( 255, 255, 255 ), 4 );
		// A negative total hides the number and leaves only the unit text.
		if( list1_[0] >= 0 ) { apdat_.DrawNumImage( g, 75, list1_[0], 140, y - 2, 0, 4 ); }
		g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
		g.DrawString( "点", 146, y, 17 );
		// The marker appears only when a previous best exists and the total is strictly above it;
		// an equal score does not show it.
		if( apdat_.greatestScore_ > 0 && apdat_.greatestScore_ < list1_[0] ) { apdat_.resCom_.DrawSeb( g, 159, y + 2, 2 ); }
		// Plays seb[68] one frame per frame_ and stops once frame_ + 1 passes its last frame.
		if( value1_ == 1 && frame_ + 1 < apdat_.resCom_.seb[68].GetMaxFrame() ) { apdat_.resCom_.DrawSeb( g, 124, y + 3, 68, frame_ + 1 ); }
		y += 30;
		// Draws five empty slots, 20 px apart starting at x = 72, which the filled icons below
		// cover.
		for( int i = 0 ; i < 5 ; i++ ) {
			int x2 = 70 + i * 20 + 2;
			apdat_.resGame_.DrawSeb( g, x2 + 8, y + 12, 57 );
			apdat_.resCom_.DrawSeb( g, x2, y, 74, 0 );
		}
		if( value1_ >= 1 ) {
			// Element 0 of the rank row counts half-slots. Slot i is full when that count is above
			// i*2+1 and half when it equals i*2+1. Example: a count of 7 gives slots 0–2 full,
			// slot 3 half and slot 4 empty.
			int[] scoreIndex = AppData.RANKING_RANK_PARAM[list1_[2]];
			int[] greatestIndex = AppData.RANKING_RANK_PARAM[apdat_.greatestRank_];
			int animeCount = scoreIndex[0];
			for( int i = 0 ; i < 5 ; i++ ) {
				// Slots appear one per frame_, so slot i shows up once frame_ reaches i.
				if( i > frame_ ) { continue; }
				int x2 = 70 + i * 20 + 2;
				int y2 = y;
				// anime is the number of frames since the slot appeared: on frame 0 it is lifted 2
				// px and on frame 2 it drops 1 px.
				int anime = frame_ - i;
				if( anime == 0 ) { y2 -= 2; }
				else if( anime == 1 ) { y2 = y2; }
				else if( anime == 2 ) { y2 = y2 + 1; }
				else { y2 = y2; }
				if( i * 2 < animeCount ) {
					int can = 1;
					if( animeCount == i * 2 + 1 ) { can = 2; }
					apdat_.resCom_.DrawSeb( g, x2, y2, 74, can );
					// From the slot's third frame, a 2 px additive column sweeps across the
					// sprite. Over a 40-frame cycle startframe runs from -15 to 63 and is clamped
					// to the sprite's range spr[4]. Example: frame_ 10 gives columns 5–7 (2 px).
					// frame_ 5 gives start -5 and an end clamped to 0, so nothing is drawn.
					if( anime >= 3 ) {
						int[] spr = apdat_.resCom_.seb[74].GetSprite( can, 0 );
						int startframe = -15 + frame_ % 40 * 2;
						int endframe = AppData.Clamp( startframe + 2, 0, spr[4] - 1 );
						if( startframe < 0 ) { startframe = 0; }
						int updateframe = endframe - startframe;
						if( updateframe > 0 ) {
							g.SetRenderMode( 1, 255, 255 );
							g.DrawImage( apdat_.resCom_.img[spr[1]], x2 + spr[6] + startframe, y + spr[7], spr[2] + startframe, spr[3], updateframe, spr[5] );
							g.SetRenderMode( 0, 255, 0 );
						}
						// The marker blinks on a 10-frame cycle over slots at or past the previous
						// best rank's count, and only when rankingPublishCount_ is above 0.
						if( greatestIndex[0] <= i * 2 && frame_ / 10 % 2 == 0 && apdat_.rankingPublishCount_ > 0 ) {
							apdat_.resCom_.DrawSeb( g, x2 - 1, y - 8 + 31, 20 );
						}
					}
				}
			}
			y += 20;
		}
		int movey = 0;
		// movey toggles between 0 and 1 every 12 frames. It bobs the four sprites by 1 px and also
		// picks their alternate frames (0/1, 2/3, 4/5, 6/7).
		if( value1_ >= 1 ) { movey = (frame_ + 12) / 12 % 2; }
		apdat_.resCom_.DrawSeb( g, cs[WNDRET_BOX_LEFT] + 27, cs[WNDRET_BOX_TOP] + 70 + movey, 84, 0 + movey );
		apdat_.resCom_.DrawSeb( g, cs[WNDRET_BOX_LEFT] + 179, cs[WNDRET_BOX_TOP] + 70 + movey, 84, 2 + movey );
		apdat_.resCom_.DrawSeb( g, cs[WNDRET_BOX_LEFT] + 24, cs[WNDRET_BOX_TOP] + 120 +  movey, 84, 4 + movey );
		apdat_.resCom_.DrawSeb( g, cs[WNDRET_BOX_LEFT] + 182, cs[WNDRET_BOX_TOP] + 120 +  movey, 84, 6 + movey );
		int frameOffset = 0;
		// Both seb[28] sprites loop through its frames, 15 frames ahead of frame_.
		if( value1_ >= 1 ) { frameOffset = (frame_ + 15) % apdat_.resGame_.seb[28].GetMaxFrame(); }
		apdat_.resGame_.DrawSeb( g, cs[WNDRET_BOX_RIGHT] - 16, cs[WNDRET_BOX_BOTTOM] - 10, 28, frameOffset );
		apdat_.resGame_.DrawSeb( g, cs[WNDRET_BOX_LEFT] + 20, cs[WNDRET_BOX_BOTTOM] - 10, 28, frameOffset );
		frame2_++;
		if( value1_ >= 1 ) {
			apdat_.resCom_.seb[27].Draw( g, cs[WNDRET_BOX_RIGHT] - 10, cs[WNDRET_BOX_BOTTOM] + 3, apdat_.resCom_.img, -1 );
			apdat_.resCom_.seb[27].Frame();
		}
		GameView.AddTouch( 2 );
	}
	else if( mode_ == 2 ) {
		// Breakdown screen: one 41 px row per ary1_ element, plus a confirm command at selection
		// index 4.
		int[] cs = DrawWindow( g, 223, 206, LT( "<0> - 内訳 -", apdat_.rankingData_[0].name_ ), 8, 8, 24, 0 );
		int x = cs[WNDRET_BOX_LEFT] + 10;
		int y = cs[WNDRET_BOX_TOP];
		apdat_.resGame_.DrawSeb( g, cs[WNDRET_BOX_LEFT], cs[WNDRET_BOX_TOP], 60 );
		for( int i = 0 ; i < ary1_.elementCount ; i++ ) {
			// In this loop, x1 holds the row's text y and x2 the text column x.
			int x1 = y + 6;
			int x2 = x + 22 + 10;
			object[] obj = (object[])ary1_.elementData[i];
			FastVector array = (FastVector)obj[0];
			int[] arrayValue = (int[])obj[1];
			int color = Graphics.GetColorOfRGB( 30, 30, 30 );
			if( array.elementCount == 0 ) {
				g.SetColor( 255, 255, 255 );
				g.DrawStringBold( "該当無し", x2 + (cs[WNDRET_BOX_RIGHT] - 10 - x2) / 2 - 25, x1 + 14, Graphics.GetColorOfRGB( 30, 30, 30 ), 34 );
			}
			else if( i == 0 ) {
				Recipe recipe = (Recipe)array.elementData[0];
				// In Jp text the plate icon sits inside the text column and the name is pushed
				// right by 20 px. Otherwise the icon sits 23 px to the left of the column and 16
				// px lower.
				if( Jp() ) {
					apdat_.resGame_.DrawSeb( g, x2 + 8, x1 + 8, 9, recipe.plate_ );
					apdat_.DrawMiniCooks( g, x2 + 8, x1 + 8, recipe.cookType_, recipe.contents_, true );
					g.SetColor( color );
					TextLayout.Draw( g, recipe.name_, x2 + 20, x1, cs[WNDRET_BOX_RIGHT] - 50 - (x2 + 20), 12, g.GetColor(), 0, 33 );
				}
				else {
					apdat_.resGame_.DrawSeb( g, x2 - 23, x1 + 8 + 16, 9, recipe.plate_ );
					apdat_.DrawMiniCooks( g, x2 - 23, x1 + 8 + 16, recipe.cookType_, recipe.contents_, true );
					g.SetColor( color );
					TextLayout.Draw( g, recipe.name_, x2, x1, cs[WNDRET_BOX_RIGHT] - 50 - x2, 12, g.GetColor(), 0, 33 );
				}
				g.SetColor( color );
				g.DrawString( LF( ",+3" ), LT( "<0>点", arrayValue[0] ), cs[WNDRET_BOX_RIGHT] - 8, x1, 4 );
				x1 += 16;
				for( int j = 0 ; j < recipe.elementRank_.Length ; j++ ) {
					int[] index = apdat_.GetEvenlyDivisionArea( x2, cs[WNDRET_BOX_RIGHT] - 8, 5, j, recipe.elementRank_.Length );
					apdat_.resCom_.DrawSeb( g, index[0], x1 - 3, 54, j );
					g.SetColor( color );
					g.DrawString( LF( ",+3" ), JString.ValueOf( arrayValue[j + 1] ), index[1], x1 + 1, 4 );
				}
			}
			else if( i == 1 ) {
				for( int j = 0 ; j < array.elementCount ; j++ ) {
					Character ck = (Character)array.elementData[j];
					g.SetColor( color );
					g.DrawString( ck.name_, x2, x1, 17 );
					g.SetColor( color );
					g.DrawString( LF( ",+3" ), LT( "<0>点", arrayValue[j] ), cs[WNDRET_BOX_RIGHT] - 8, x1, 4 );
					x1 += 16;
				}
			}
			else {
				for( int j = 0 ; j < array.elementCount ; j++ ) {
					Building building = (Building)array.elementData[j];
					g.SetColor( color );
					g.DrawString( building.model_.name_, x2, x1, 17 );
					g.SetColor( color );
					g.DrawString( LF( ",+3" ), LT( "<0>点", arrayValue[j] ), cs[WNDRET_BOX_RIGHT] - 8, x1, 4 );
					x1 += 16;
				}
			}
			// The touch strip covers the full game width whatever the origin, and carries id
			// 0x020000 | row.
			GameView.AddTouch( g, 3, 0 - g.GetOriginX(), y, view_.GetGameWidth() - g.GetOriginX(), 41, 0x020000 | i );
			if( select_ == i ) { apdat_.resCom_.DrawSeb( g, cs[WNDRET_BOX_RIGHT], y + 16, 6 ); }
			y += 41;
		}
		y = GetBoxFooterY( cs[WNDRET_BOX_BOTTOM] ) + 4;
		// The up and down arrows bob 1 px apart on an 8-tick cycle of loopCounter_.
		apdat_.resCom_.DrawSeb( g, cs[WNDRET_BOX_RIGHT] - 12, cs[WNDRET_BOX_TOP] - 5 - loopCounter_ / 8 % 2, 1, 0 );
		apdat_.resCom_.DrawSeb( g, cs[WNDRET_BOX_RIGHT] - 12, cs[WNDRET_BOX_BOTTOM] + 7 + loopCounter_ / 8 % 2, 1, 2 );
		g.SetColor( 30, 30, 30 );
		int[] result = DrawCommand( g, "了解", 120, y, 2, select_ == 4, 5, select_ == 4 );
		GameView.AddTouch( g, 2, result[0], result[1], result[2], result[3], 0x020000 | 4, TouchOption.Create( 256 ) );
	}
}
else if( type_ == TYPE_COOKTYPE_SELECT ) {
	// Each qlist1_ page is {cookTypeData_ index, count shown on the command}, and page_ picks the
	// entry.
	int[] cs = DrawWindow( g, 218, 164, "お寿司の種類を選択", 8, 24, 21, WNDFLAG_BOX, page_, qlist1_.Length );
	int x = cs[WNDRET_BOX_LEFT] + 10;
	int y = GetBoxHeaderY( cs[WNDRET_BOX_TOP] );
	CookTypeData cookType = apdat_.cookTypeData_[qlist1_[page_][0]];
	g.SetColor( 30, 30, 30 );
	g.DrawString( cookType.name_, 120, y, 2 );
	x = cs[WNDRET_BOX_LEFT] + 5; y = cs[WNDRET_BOX_TOP] + 5;
	apdat_.resCook_.DrawSeb( g, x, y, 0, 0 ); apdat_.DrawCooks( g, x, y, cookType.id_, null );
	int x2 = x + 78 + 5;
	TextLayout.Draw( LF( "10,,+1" ), g, cookType.explain_, x2, y + 6, cs[WNDRET_BOX_RIGHT] - 5 - x2, 61, Graphics.GetColorOfRGB( 60, 100, 200 ), 4, 34 );
	apdat_.resCook_.DrawSeb( g, x, y, 0, 0 ); apdat_.DrawCooks( g, x, y, cookType.id_, null );
	y = cs[WNDRET_BOX_BOTTOM] - 18;
	g.SetColor( 30, 30, 30 );
	string ex = null;
	// With no topping count (subContents_ 0), only the ingredient count is shown. Otherwise both
	// counts are joined by a tab to fill <0> and <1>.
	if( cookType.subContents_ == 0 ) {
		ex = LT( "寿司ﾈﾀ <co=60,100,200><0>個</co>で開発", cookType.mainContents_ );
	}
	else {
		ex = LT( "寿司ﾈﾀ <co=60,100,200><0>個</co>とﾄｯﾋﾟﾝｸﾞ <co=60,100,200><1>回</co>で開発", cookType.mainContents_ + "\t" + cookType.subContents_ );
	}
	g.DrawString2( LF( "10,,+1" ), ex, 120, y, 2 );
	y = GetBoxFooterY( cs[WNDRET_BOX_BOTTOM] );
	g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
	DrawCommand( g, LT( "お寿司の選択(<0>種)", qlist1_[page_][1] ), 120, y, 2, true, 10, true );
	GameView.AddTouch( 2, TouchOption.Create( 2 ) );
}
else if( type_ == TYPE_JUDGMENT ) {
	// judge is true while the judgment runs (modes 0–2 outside input mode). It picks window style
	// 8 instead of 21 and shows the proficiency gauge.
	bool judge = !inputMode_ && (mode_ == 0 || mode_ == 1 || mode_ == 2);
	int window = 21;
	if( judge ) { window = 8; }
	int[] cs = DrawWindow( g, 205, 186, LT( "<0>を選びます", ingredient_.name_ ), 8, 8, window, WNDFLAG_BOX );
	int x = cs[WNDRET_BOX_LEFT] + 10;
	int y = GetBoxHeaderY( cs[WNDRET_BOX_TOP] );
	int eventId = eventIds_[page_];
	Recipe rc = apdat_.trialRecipe_;
	// Per-frame upward offsets for the rank-badge bounce: list5_[i] indexes this table, and -1
	// means no bounce.
	int[] animation = new int[] { 6, 8, 9, 10, 10, 9, 8, 6, 3, 0 };
	g.SetColor( 30, 30, 30 );
	x = 31;
	y = cs[WNDRET_BOX_TOP] + 1 + 4;
	resEvents_[eventId].DrawSeb( g, x, y, 0 );
	// The scene area is 178x79. shopy is its bottom edge, and sx is the speech-bubble y, 34 px
	// above it.
	int px = 31, py = cs[WNDRET_BOX_TOP] + 1 + 4, w = 178, h = 79;
	g.SetClip( px + 1, py + 1, w - 1, h - 1 );
	// list1_[0] is the main figure's id, and list1_[1..] are followers, each 15 px further left
	// and 1 px lower.
	int f = list1_[0];
	int shopy = py + h;
	int sx = shopy - 34;
	// Input mode lets the player set the coin amount value3_, and the estimate text is rebuilt
	// from it on every draw.
	if( inputMode_ ) {
		for( int i = 1 ; i < list1_.Length ; i++ ) {
			int shopx = -35 - (i - 1) * 15;
			apdat_.DrawHuman( g, 120 + shopx, py + h - 2 + (i - 1), 51, 2, list1_[i] );
		}
		apdat_.DrawHuman( g, 120, py + h, 7, 0, f );
		string t = GetJudgmentEstimate( apdat_.trialRecipe_, value3_ );
		int gx = px + 2 + 5, gy = py + h - 50, gw = w - 3 - 10, gh = 18;
		apdat_.resGame_.DrawSeb( g, 120, gy + gh + 3, 65 );
		g.SetColor( 60, 100, 200 );
		TextLayout.Draw( LF( "10" ), g, t, gx, gy, gw, gh, g.GetColor(), 0, 34 );
		g.ClearClip();
		py = shopy + 12;
		g.SetColor( AppData.COLOR_RULED_LINE );
		g.DrawRect2( 90, py - 5, 60, 20 );
		apdat_.resCom_.DrawSeb( g, 94, py - 2, 79, 0 );
		DrawInputValue( g, 145, py, value3_, inputMode_, true, 3 );
		int ax = 77, ax2 = 160;
		// Left and right arrow touches, with wider margins on their outer sides.
		GameView.AddTouch( g, 23, ax, py + 5, apdat_.resCom_.seb[1], 3, 16, TouchOption.Create().Margin( 30, 15, 25, 25 ) );
		GameView.AddTouch( g, 23, ax2, py + 5, apdat_.resCom_.seb[1], 1, 18, TouchOption.Create().Margin( 15, 30, 25, 25 ) );
		py += 20;
		g.SetColor( 60, 100, 200 );
		g.DrawString( "贈答すしコイン", 120, py, 2 );
		y = GetBoxFooterY( cs[WNDRET_BOX_BOTTOM] );
		g.SetColor( 30, 30, 30 );
		int[] result1 = DrawCommand( g, "目利きスタート", 120, y, 2, true, 10, false );
		GameView.AddTouch( g, 2, result1[0], result1[1], result1[2], result1[3] );
	}
	else {
		// dialog_ is set when a level-up dialog is pushed below. When this code sees it, it
		// recomputes each element's shortfall as target (elements_[i] * ratio / 100) minus current
		// contents and queues any positive shortfall into qlist2_. Example: element 80 at ratio 50
		// gives a target of 40, so current 35 queues 5.
		if( dialog_ != null ) {
			for( int i = 0 ; i < 4 ; i++ ) {
				int add = ingredient_.elements_[i] * rc.contentsRatio_[0][0] / 100 - rc.contentsElems_[0][0][i];
				if( add <= 0 ) { continue; }
				qlist2_[i][0] += add;
				qlist2_[i][1] += add;
				qlist2_[i][2] = 0;
			}
			dialog_ = null;
		}
		int body = 51;
		int level = 0;
		// Opening pose for 24 frames, then moves to mode 1.
		if( mode_ == 0 ) { // 判定待ち
			if( frame_ < 16 ) {apdat_.DrawHuman( g, 120, py + h, 82, frame_ / 4 % 2, f, 0 );}
			else if( frame_ < 20 ) {apdat_.DrawHuman( g, 120, py + h, 51, 2, f, 0 );}
			else {apdat_.DrawHuman( g, 120, py + h, 50, 2, f, 0 );}
			if( frame_ >= 24 ) { mode_++; frame_ = 0; }
		}
		else if( mode_ == 1 ) {
			body = 50;
			if( 62 <= frame_ ) { body = 51; }
			// level accumulates the phase limits 50, 60 and 62: examining before frame 50, then a
			// pose until 60, another until 62, and the final pose after that.
			if( frame_ < (level += 50) ) { // OK目利き中
				int anime = 0;
				if( frame_ < 40 && frame_ / 8 % 2 == 1 ) { anime = 3; }
				apdat_.DrawHuman( g, 120, py + h, 50, 2, f, 0, anime );
			}
			else if( frame_ < (level += 10) ) { apdat_.DrawHuman( g, 120, shopy, 50, 0, f ); }
			else if( frame_ < (level += 2) ) { apdat_.DrawHuman( g, 120, shopy, 51, 1, f ); }
			else { apdat_.DrawHuman( g, 120, shopy, 83, 1, f, 0, -1, 0 ); }
			if( 5 <= frame_ && frame_ <= 25 ) { apdat_.DrawFukidashi( g, 120, sx, 25, 0 ); }
			if( 40 <= frame_ && frame_ <= 60 ) { apdat_.DrawFukidashi( g, 120, sx, 26, 0 ); }
			int shopy2 = shopy - 56;
			// Frames 62–71 raise the three reward icons from shopy-30 to shopy-56 while the outer
			// two spread 50 px apart.
			if( 62 <= frame_ && frame_ < 72 ) {
				int shopy3 = Graph.Easing( shopy - 30, shopy2, 8, frame_ - 62, 25 );
				apdat_.resGame_.DrawSeb( g, 120, shopy3, 61, 0 );
				apdat_.resGame_.DrawSeb( g, 120 - Graph.Easing( 0, 50, 8, frame_ - 62, 25 ), shopy3, 61, 0 );
				apdat_.resCom_.DrawSeb( g, 120 + Graph.Easing( 0, 50, 8, frame_ - 62, 25 ) - 7, shopy3 - 7, 79, 0 );
			}
			// At frame 72 the judgment result is computed from the trial recipe and value3_.
			// qlist2_ is reset to 5x3 zeros: rows 0–3 are elements and row 4 is experience, and
			// the columns are pending amount, shown delta and label animation frame. list5_ is
			// cleared to -1.
			if( 72 <= frame_ ) { // 判定
				frame_ = 0;
				mode_++;
				value2_ = 0;
				qlist1_ = GetJudgment( apdat_.trialRecipe_, value3_ );
				qlist2_ = java.util.JTool.MakeArray<int[][]>( 5, 3 );
				select_ = 0;
				frame2_ = 0;
				list5_ = new int[4];
				AppData.ArrayInit( list5_, -1 );
			}
		}
		else if( mode_ == 2 ) { // 目利き
			body = 51;
			apdat_.DrawHuman( g, 120, shopy, 83, 1, f, 0, -1, 0 );
			int shopy2 = shopy - 56;
			// Three reward slots: slot 0 is cook score, slot 1 is experience, and slot 2 shows
			// coin score if its ratio is positive and coin experience otherwise.
			for( int i = 0 ; i < 3 ; i++ ) {
				int shopx = 120 + 50 * (i - 1);
				int animeframe = i == 2 ? 1 : 0;
				// Slots before select_ are shown. The current slot is shown from frame2_ 3, rising
				// up to 10 px.
				if( i < select_ || (i == select_ && 3 <= frame2_) ) {
					int eventy = shopy2 + 2 - 10;
					if( i == select_ ) { eventy = shopy2 + 2 - AppData.ClampMax( frame2_ - 3, 10 ); }
					if( i == 0 || (i == 2 && qlist1_[JUDGEFF_RATIO][JUDGEFFP_COIN] > 0) ) {
						if( i == 0 ) { apdat_.DrawNumImage( g, 47, qlist1_[JUDGEFF_SCORE][JUDGEFFP_COOK], shopx + 3 - 1, eventy - 5, 0, 4 ); }
						else { apdat_.DrawNumImage( g, 47, ";", qlist1_[JUDGEFF_SCORE][JUDGEFFP_COIN], "", shopx + 3 - 1, eventy - 5, 0, 4 ); }
						apdat_.resGame_.DrawSeb( g, shopx + 3 + 1, eventy - 6, 62, 0 );
					}
					else {
						if( i == 1 ){ apdat_.DrawNumImage( g, 82, qlist1_[JUDGEFF_EXP][JUDGEFFP_TOTAL], shopx - 1, eventy - 5, 0, 4 ); }
						else { apdat_.DrawNumImage( g, 82, qlist1_[JUDGEFF_EXP][JUDGEFFP_COIN], shopx - 1, eventy - 5, 0, 4 ); }
						apdat_.resGame_.DrawSeb( g, shopx + 1, eventy - 1, 66, 0 );
					}
				}
				else if( frame2_ < 0 || select_ < i ){ // 結果見据え
					if( animeframe == 1 ) { apdat_.resCom_.DrawSeb( g, shopx - 7, shopy2 - 7, 79, 0 ); }
					else { apdat_.resGame_.DrawSeb( g, shopx, shopy2, 61, 0 + animeframe ); }
				}
				if( select_ == i && frame2_ < apdat_.resCom_.seb[68].GetMaxFrame() ) { apdat_.resCom_.DrawSeb( g, shopx, shopy2, 68, frame2_ ); }
			}
			frame2_++;
			// At frame2_ 2, the current slot's reward is applied. Ratio rewards raise
			// contentsRatio_[0][0] and queue each element's positive shortfall. Experience rewards
			// queue into the last row.
			if( frame2_ == 2 ) {
				int[] contenets = rc.contentsElems_[0][0];
				if( select_ == 0 ) {
					int add = qlist1_[JUDGEFF_RATIO][JUDGEFFP_COOK];
					rc.contentsRatio_[0][0] += add;
					for( int i = 0 ; i < 4 ; i++ ) {
						int add2 = ingredient_.elements_[i] * rc.contentsRatio_[0][0] / 100 - contenets[i];
						if( add2 <= 0 ) { continue; }
						qlist2_[i][0] = qlist2_[i][1] = add2;
						qlist2_[i][2] = 0;
					}
				}
				else if( select_ == 1 ) {
					int add = qlist1_[JUDGEFF_EXP][JUDGEFFP_TOTAL];
					int idx = qlist2_.Length - 1;
					qlist2_[idx][0] = qlist2_[idx][1] = add;
					qlist2_[idx][2] = 0;
					// At ingredient level 30 or above, a non-zero experience reward jumps frame2_
					// to 35, which skips the frame2_ == 30 transfer step.
					if( add != 0 && ingredient_.level_ >= 30 ) { frame2_ = 35; }
				}
				else if( select_ == 2 ) {
					if( qlist1_[JUDGEFF_RATIO][JUDGEFFP_COIN] != 0 ) {
						int add = qlist1_[JUDGEFF_RATIO][JUDGEFFP_COIN];
						rc.contentsRatio_[0][0] += add;
						for( int i = 0 ; i < 4 ; i++ ) {
							int add2 = ingredient_.elements_[i] * rc.contentsRatio_[0][0] / 100 - contenets[i];
							if( add2 <= 0 ) { continue; }
							qlist2_[i][0] = qlist2_[i][1] = add2;
							qlist2_[i][2] = 0;
						}
					}
					else {
						int add = qlist1_[JUDGEFF_EXP][JUDGEFFP_COIN];
						int idx = qlist2_.Length - 1;
						qlist2_[idx][0] = qlist2_[idx][1] = add;
						qlist2_[idx][2] = 0;
					}
				}
				apdat_.PlaySe( 12 );
			}
			else if( frame2_ == 30 ) {
				// At frame2_ 30, one unit per row moves per call. The frame2_-- below makes the
				// next increment land on 30 again. Example: a pending 3 takes three transfer
				// calls, and a fourth call, finding everything at 0, lets frame2_ continue.
				bool ok = true;
				int[] contenets = rc.contentsElems_[0][0];
				for( int i = 0 ; i < 4 ; i++ ) {
					if( qlist2_[i][0] == 0 ) { continue; }
					int add = AppData.Clamp( qlist2_[i][0], -1, 1 );
					qlist2_[i][0] -= add;
					// A loss below zero points drops the element one rank and sets its points to
					// one below that rank's rank-up point, lowering the quality or value rank with
					// a minimum of 1. At rank 1 the points and contents are set to 0 instead.
					if( add < 0 ) {
						contenets[i] += add;
						rc.elementsPoint_[i] += add;
						if( rc.elementsPoint_[i] < 0 ) {
							if( rc.elementRank_[i] <= 1 ) {
								rc.elementsPoint_[i] = 0;
								contenets[i] = 0;
							}
							else {
								rc.elementRank_[i]--;
								rc.elementsPoint_[i] = rc.GetRankUpPoint( i ) - 1;
								if( Recipe.IsQualityElement( i ) ) { rc.qualityRank_ = AppData.ClampMin( rc.qualityRank_ - 1, 1 ); }
								else { rc.valueRank_ = AppData.ClampMin( rc.valueRank_ - 1, 1 ); }
							}
						}
					}
					else if( add > 0 && rc.elementRank_[i] < 30 ) {
						contenets[i] += add;
						rc.elementsPoint_[i] += add;
						if( rc.elementsPoint_[i] >= rc.GetRankUpPoint( i ) ) {
							rc.elementRank_[i]++;
							rc.elementsPoint_[i] = 0;
							list5_[i] = 0;
							if( Recipe.IsQualityElement( i ) ) { rc.qualityRank_++; }
							else { rc.valueRank_++; }
						}
					}
					ok = false;
				}
				// Experience row: at level 30 or above it is discarded. Otherwise it moves one
				// unit per call, and reaching GetNextExp resets experience to 0 and pushes a
				// level-up dialog for this ingredient.
				int i2 = qlist2_.Length - 1;
				if( qlist2_[i2][0] != 0 ) {
					if( ingredient_.level_ >= 30 ) {
						qlist2_[i2][0] = 0;
					}
					else {
						int add = AppData.Clamp( qlist2_[i2][0], -1, 1 );
						qlist2_[i2][0] -= add;
						ingredient_.experience_ += add;
						if( ingredient_.experience_ >= ingredient_.GetNextExp() ) {
							ingredient_.experience_ = 0;
							dialog_ = new SubForm( SubForm.TYPE_LEVELUP_INGREXEC );
							dialog_.ingredient_ = ingredient_;
							Push( dialog_ );
						}
					}
					ok = false;
				}
				if( !ok ) { frame2_--; }
			}
			else if( frame2_ == 50 ) {
				// At frame2_ 50 all queued amounts and delta labels are cleared.
				AppData.ArrayInit( qlist2_, 0 );
			}
			else if( frame2_ > 56 ) {
				frame2_ = 0;
				select_++;
				if( select_ >= qlist1_.Length ) { mode_++; frame_ = 0; }
			}
		}
		else if( mode_ == 3 ) { // 終了
			// The total score picks the reaction: 70 or more, below 40, or anything in between.
			int score = qlist1_[JUDGEFF_SCORE][JUDGEFFP_TOTAL];
			if( score >= 70 ) { // 究極
				body = 82;
				apdat_.DrawHuman( g, 120, shopy, 83, apdat_.GetBodyFrame( 83, frame_ ), f );
				apdat_.DrawFukidashi( g, 120, sx, 19, 0 );
			}
			else if( score < 40 ) { // ダメ
				body = 84;
				apdat_.DrawHuman( g, 120, shopy, 84, apdat_.GetBodyFrame( 84, frame_ ), f );
				apdat_.DrawFukidashi( g, 120, sx, 27, 0 );
			}
			else { // ふつう
				body = 82;
				apdat_.DrawHuman( g, 120, shopy, 7, 0, f );
				apdat_.DrawFukidashi( g, 120, sx, 37, 0 );
			}
		}
		
		// Followers copy the pose chosen above. Bodies 50 and 51 use fixed frame 2 instead of an
		// animated one.
		int bodyFrame = apdat_.GetBodyFrame( body, frame_ );
		if( body == 51 || body == 50 ) { bodyFrame = 2; }
		for( int i = 1 ; i < list1_.Length ; i++ ) {
			int offsetx = -35 - (i - 1) * 15;
			apdat_.DrawHuman( g, 120 + offsetx, py + h - 2 + (i - 1), body, bodyFrame, list1_[i] );
		}
		g.ClearClip();
		int py2 = py + h;
		g.SetColor( 30, 30, 30 );
		// "目利き中…" shows before mode 1 frame 5. The element gauges show from mode 1 frame 41
		// onward, and frames 5–40 show neither.
		if( mode_ == 0 || (mode_ == 1 && frame_ < 5) ) {
			int gy = py2 + (cs[WNDRET_BOX_BOTTOM] - py2) / 2 - 12;
			g.DrawString( "目利き中…", 120, gy, 2 );
		}
		else if( mode_ >= 2 || (mode_ == 1 && frame_ > 40) ) {
			py = py2 + 22;
			for( int i = 0 ; i < 4 ; i++ ) {
				// Four element gauges show points against the rank-up point minus 1. The rank
				// badge rises by the bounce table, and the queued-delta label eases in using
				// qlist2_[i][2] as its frame.
				int[] range = apdat_.GetEvenlyDivisionArea( cs[WNDRET_BOX_LEFT] + 10, cs[WNDRET_BOX_RIGHT] - 10, 5, i, 4 );
				apdat_.resCom_.DrawSebAnchor( g, range[0], py - 2, 54, i, 64 );
				int x2 = range[0], x3 = range[1];
				int width = x3 - x2;
				apdat_.DrawRankingGauge( g, x2, py, width, rc.elementsPoint_[i], rc.GetRankUpPoint( i ) - 1, 0 );
				int plus = py - 2;
				if( list5_ != null && list5_[i] != -1 ) {
					plus -= animation[list5_[i]];
					if( ++list5_[i] >= animation.Length ) { list5_[i] = -1; }
				}
				apdat_.resCom_.DrawSebAnchor( g, x3 - 1, plus, 78, rc.elementRank_[i], 68 );
				if( qlist2_ != null && qlist2_[i][1] != 0 ) {
					apdat_.DrawNumImage( g, 47, ";", qlist2_[i][1], "", range[1] + Graph.Easing( -10, 0, 5, qlist2_[i][2], 50 ), py + 13, 0, 4 );
					qlist2_[i][2]++;
				}
			}
		}
		// Measures the label at size 10 for non-Jp text, then restores the font size so later text
		// is unaffected. The experience gauge fills the width left between the label and 30 px
		// from the box edge.
		if( judge ) { 
			py = cs[WNDRET_BOX_BOTTOM] - 18;
			Font font = g.GetFont( null );
			string name = LT( "<0>熟練度", ingredient_.name_ );
			int size = font.GetSize();
			if( !Jp() ) { font.SetSize( 10, true ); }
			float strw = font.StringWidthF( name );
			font.SetSize( size, true );
			g.SetColor( 60, 100, 200 );
			g.DrawString( LF( "10,,+1" ), name, cs[WNDRET_BOX_LEFT] + 10, py, 17 );
			float x2 = cs[WNDRET_BOX_LEFT] + 10 + strw + 5;
			float x3 = cs[WNDRET_BOX_RIGHT] - 30 - x2;
			apdat_.DrawRankingGauge( g, (int)x2, py + 1, (int)x3, ingredient_.experience_, ingredient_.GetNextExp() - 1, 2 );
			g.SetColor( 30, 30, 30 );
			apdat_.DrawNumImage( g, 82, ingredient_.experience_, cs[WNDRET_BOX_RIGHT] - 5, py, 0, 4 );
			// The last qlist2_ row holds the experience delta, drawn like the element deltas.
			if( qlist2_ != null && qlist2_[qlist2_.Length - 1][1] != 0 ) {
				int i = qlist2_.Length - 1;
				apdat_.DrawNumImage( g, 47, ";", qlist2_[i][1], "", cs[WNDRET_BOX_RIGHT] - 5 + Graph.Easing( -10, 0, 5, qlist2_[i][2], 50 ), py + 13, 0, 4 );
				qlist2_[i][2]++;
			}
		}
		if( mode_ == 3 && !judge ) {
			py = cs[WNDRET_BOX_BOTTOM] - 18;
			g.SetColor( 60, 100, 200 );
			g.DrawString( "目利き評価", 120, py, 4 );
			apdat_.DrawNumImage( g, 47, qlist1_[JUDGEFF_SCORE][JUDGEFFP_TOTAL], 160, py + 1, 0, 4 );
			apdat_.resGame_.DrawSeb( g, 161, py, 62, 0 );
		}
		// The season marker alternates frames every 10 ticks, but only in non-Jp text.
		if( ingredient_.CheckBestSeason() ) {
			if( Jp() ) { apdat_.resCom_.DrawSeb( g, cs[WNDRET_BOX_LEFT] - 6, cs[WNDRET_BOX_BOTTOM] - 18 - 2, 62 ); }
			else { apdat_.resCom_.DrawSeb( g, cs[WNDRET_BOX_LEFT] - 6, cs[WNDRET_BOX_BOTTOM] - 18 - 2, 62, loopCounter_ / 10 % 2 ); }
		}
		y = GetBoxFooterY( cs[WNDRET_BOX_BOTTOM] );
		g.SetColor( 30, 30, 30 );
		// Picks the result message by score tier, checked from highest down. Example: 95 falls in
		// the 90-or-more tier.
		if( mode_ == 3 && !judge ) {
			int score = qlist1_[JUDGEFF_SCORE][JUDGEFFP_TOTAL];
			string text = "";
			if( score >= 120 ) { text = LT( "幻の<0>を獲得!!", ingredient_.name_ ); }
			else if( score >= 101 ) { text = "最高級品を入手出来ました"; }
			else if( score >= 90 ) { text = "逸品を入手出来ました"; }
			else if( score >= 80 ) { text = "上等な品を入手出来ました"; }
			else if( score >= 70 ) { text = "良い品を入手出来ました"; }
			else if( score >= 60 ) { text = "少し良い品を入手出来ました"; }
			else if( score >= 50 ) { text = "並の食材を手に入れました!!"; }
			else if( score >= 40 ) { text = "珍品を入手しました"; }
			else if( score >= 30 ) { text = "キズものでした…"; }
			else if( score >= 20 ) { text = "劣悪な品を選んでしまいました…"; }
			else { text = "こりゃダメだ…"; }
			TextLayout.Draw( g, text, cs[WNDRET_LEFT] + 5, y, cs[WNDRET_WIDTH] - 10, 12, g.GetColor(), 0, 2 );
			apdat_.resCom_.seb[27].Frame();
			apdat_.resCom_.seb[27].Draw( g, cs[WNDRET_BOX_RIGHT] - 5, cs[WNDRET_BOTTOM] - 5, apdat_.resCom_.img, -1 );
		}
		GameView.AddTouch( 2 );
	}
}
else if( type_ == TYPE_TRIAL_ADDITION ) {
	// Each list1_ entry encodes a*100+b as qlist1_ row a and column b. Example: 102 maps to
	// qlist1_[1][2]. A value of -1 marks an empty slot, which is skipped.
	Recipe rc = apdat_.trialRecipe_;
	int[] cs = DrawWindow( g, 218, 186, "追加食材", 8, 8, 21, WNDFLAG_BOX );
	int x = cs[WNDRET_BOX_LEFT] + 10;
	int y = GetBoxHeaderY( cs[WNDRET_BOX_TOP] );
	// total is the recipe's cook difficulty plus that of each filled slot, compared below against
	// the staff cook power. adds sums the develop costs.
	int staves = apdat_.GetCookPower( apdat_.trialStaves_ );
	int total = rc.cookDifficulty_;
	int adds = 0;
	for( int i = 0 ; i < list1_.Length ; i++ ) {
		int a = list1_[i] / 100;
		int b = list1_[i] % 100;
		if( qlist1_[a][b] == -1 ) { continue; }
		IngredientData ingredient = apdat_.ingredientData_[qlist1_[a][b]];
		total += ingredient.cookDifficulty_;
		adds += ingredient.GetDevelopCost();
	}
	int x2 = x + 80;
	int y2 = cs[WNDRET_BOX_BOTTOM] - 57;
	g.SetColor( AppData.COLOR_RULED_LINE );
	g.DrawLine( x2, cs[WNDRET_BOX_TOP], x2, y2 - 1, 1 );
	g.DrawLine( cs[WNDRET_BOX_LEFT], y2, cs[WNDRET_BOX_RIGHT] - 1, y2, 1 );
	int left, top;
	left = cs[WNDRET_BOX_LEFT] + (x2 - cs[WNDRET_BOX_LEFT]) / 2 - 39 + 1;
	top = cs[WNDRET_BOX_TOP] + (y2 - cs[WNDRET_BOX_TOP]) / 2 - 35 + 1;
	apdat_.resCook_.DrawSeb( g, left, top, 0, 0 );
	apdat_.DrawCooks( g, left, top, rc.cookType_, qlist1_, false, rc.plate_, 0, false );
	if( rc.CheckBestSeason() ) {
		if( Jp() ) { apdat_.resCom_.DrawSeb( g, left + 1, top + 1, 62 ); }
		else { apdat_.resCom_.DrawSeb( g, left + 1, top + 1, 62, loopCounter_ / 10 % 2 ); }
	}
	left += 88;
	top = cs[WNDRET_BOX_TOP] + 9;
	g.SetColor( 30, 30, 30 );
	g.DrawString( rc.GetMainIngredientData().name_, left + (cs[WNDRET_BOX_RIGHT] - 10 - left) / 2, top, 2 );
	top += 19;
	top += 19;
	g.SetColor( 60, 100, 200 );
	g.DrawString( "調理", left, top, 17 );
	// Red marks a total above cook power or an unaffordable cost.
	if( total <= staves ) { g.SetColor( 30, 30, 30 ); }
	else { g.SetColor( 255, 0, 0 ); }
	g.DrawString( JString.ValueOf( total ), cs[WNDRET_BOX_RIGHT] - 10 - 26, top, 4 );
	g.SetColor( 30, 30, 30 );
	g.DrawString( "/" + Format( staves, 3 ), cs[WNDRET_BOX_RIGHT] - 10, top, 4 );
	top += 19;
	g.SetColor( 60, 100, 200 );
	g.DrawString( "開発費", left, top, 17 );
	if( apdat_.CheckMoney( adds ) ) { g.SetColor( 30, 30, 30 ); }
	else { g.SetColor( 255, 0, 0 ); }
	// A zero cost shows "--" instead of an amount.
	if( adds == 0 ) { g.DrawString( "--", cs[WNDRET_BOX_RIGHT] - 10, top, 4 ); }
	else { g.DrawString( YEN( adds ), cs[WNDRET_BOX_RIGHT] - 10, top, 4 ); }
	top = y2 + 4;
	g.SetColor( AppData.COLOR_RULED_LINE );
	// One 17 px row per slot, each with touch id 0x020000 | i. An empty slot offers to add a main
	// ingredient when a is 0 and a topping otherwise.
	for( int i = 0 ; i < list1_.Length ; i++ ) {
		int a = list1_[i] / 100;
		int b = list1_[i] % 100;
		if( select_ == i ) {
			g.SetColor( AppData.COLOR_SELECT_BG );
			g.FillRectPoint( cs[WNDRET_BOX_LEFT] + 30 - 1, top - 1, cs[WNDRET_BOX_RIGHT] - 10 + 1, top + 12 + 1 );
		}
		GameView.AddTouch( g, 3, cs[WNDRET_BOX_LEFT] + 30 - 1, top - 1, cs[WNDRET_BOX_RIGHT] - 10 - (cs[WNDRET_BOX_LEFT] + 30) + 2, 14, 0x020000 | i, TouchOption.Create( 4 ).Margin( 30, 30, 10, 10 ) );
		if( qlist1_[a][b] == -1 ) {
			apdat_.resCom_.DrawSeb( g, cs[WNDRET_BOX_LEFT] + 10, top, 50, 0 );
			g.SetColor( select_ == i ? AppData.COLOR_SELECT_TEXT : Graphics.GetColorOfRGB( 60, 100, 200 ) );
			g.DrawString( (a == 0 ? "寿司ネタ" : "トッピング") + "を追加する", cs[WNDRET_BOX_LEFT] + 30, top, 17 );
		}
		else {
			IngredientData ingredient = apdat_.ingredientData_[qlist1_[a][b]];
			apdat_.DrawIcon( g, cs[WNDRET_BOX_LEFT] + 10, top, ingredient, rc.cookType_, true );
			g.SetColor( select_ == i ? AppData.COLOR_SELECT_TEXT : Graphics.GetColorOfRGB( 30, 30, 30 ) );
			g.DrawString( ingredient.name_, cs[WNDRET_BOX_LEFT] + 30, top, 17 );
			// The judge-difficulty badge appears only for type_ 0 ingredients, shifted 2 px right
			// in non-Jp text at difficulty 5.
			if( ingredient.type_ == 0 ) { apdat_.resCom_.DrawSebAnchor( g, cs[WNDRET_BOX_RIGHT] - 39 - 2 + (!Jp() && ingredient.judgeDifficulty_ == 5 ? 2 : 0), top + 11, 76, ingredient.judgeDifficulty_, 68 ); }
			g.DrawString( JString.ValueOf( ingredient.cookDifficulty_ ), cs[WNDRET_BOX_RIGHT] - 15, top, 4 );
		}
		if( select_ == i ) { apdat_.resCom_.DrawSeb( g, cs[WNDRET_BOX_RIGHT] - 5, top + 6, 6 ); }
		top += 17;
	}
	y = GetBoxFooterY( cs[WNDRET_BOX_BOTTOM] );
	g.SetColor( 30, 30, 30 );
	// The command is greyed when cook power or money falls short. Its selection index is
	// list1_.Length, one past the last row.
	if( total > staves || !apdat_.CheckMoney( adds ) ) { g.SetColor( 128, 128, 128 ); }
	int[] result2 = DrawCommand( g, "開発続行", 120, y, 2, select_ == list1_.Length, 10, select_ == list1_.Length );
	GameView.AddTouch( g, 2, result2[0], result2[1], result2[2], result2[3], 0x020000 | list1_.Length );
}
else {
// All remaining form types are drawn by _draw6.
_draw6( g );
}
}
	}
}
