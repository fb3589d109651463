/*
 * Draws the hand-painted, non-menu content of a sub form, choosing a layout by `type_`. Type 22 is
 * a tabbed facility or seat detail window for `chipModel_`, which may be placed on the map through
 * `mapchip_`. Type 23 is the tasting screen for `apdat_.trialRecipe_`, animated by `mode_`,
 * `frame_` and `select_`, with reaction offsets taken from `qlist1_` and `qlist2_`. Type 28 is the
 * developer selection list, built from `list1_` and `list2_`. Any other type goes to `_draw3`.
 * State shared across frames includes the lazily created `textLay_`, whose text is set only at
 * `frame_` 0, and `y_`, which the tasting overlay shifts and then restores in a finally block.
 */
using java.lang;
using bririlin.unity.graph;
using bririlin.unity.ui;

namespace form
{
    /** サブフォームクラス */
	public partial class SubForm : MyFormBase
	{
        /** メニュー以外の手動描画 */
		private void _draw2(Graphics g)
		{
			// Three window types are handled here, and every other value of `type_` falls through
			// to `_draw3` at the end. In this branch, the content of the current tab is chosen by
			// `tabs_[page_]`.
			if( type_ == 22 )
			{
                string title = "施設情報";
                // The seat-info title replaces the facility-info title only when a map chip is
                // selected and its model has `type_` 3. With no `mapchip_`, the facility title
                // stays even for such models.
                if( mapchip_ != null && chipModel_.type_ == 3 )
                {
                    title = "座席情報";
                }

			    // `DrawWindow` returns the inner box edges, indexed by the `WNDRET_*` constants,
			    // and every later coordinate in this branch is derived from them. `page_` and
			    // `tabs_.Length` are passed so that the window can draw its tab strip.
			    int[] box = this.DrawWindow( g, 218, 186, title, 8, 24, 21, WNDFLAG_BOX, page_, tabs_.Length );
                game.Building building = null;
                // `building` stays null when the window shows a model with no map chip. The spec,
                // affinity, picture and staff sections below each branch on that null.
                if( mapchip_ != null ) building = mapchip_.GetBuilding();
                int cx = box[WNDRET_BOX_LEFT] + 10;
                int cy = GetBoxHeaderY( box[WNDRET_BOX_TOP] );

			    cy = GetBoxHeaderY( box[WNDRET_BOX_TOP] );
			    cx = box[WNDRET_BOX_LEFT] + 10;
			    int xx = cx;
			    int yy = cy + 10;
                
			    // `mode` is the content id stored for the current tab, not the tab index itself.
			    // Content ids 0, 1 and 2 are drawn below.
			    int mode = tabs_[page_];
			    // The header row holds the name and upkeep only when upkeep is nonzero. Otherwise
			    // the name alone is drawn at x 120.
			    if( mode == 0 || mode == 1 )
			    {
                    if( chipModel_.upkeep_ != 0 )
                    {
                        g.SetColor(30, 30, 30);
                        // The name is placed halfway between the box's left edge and x 120. For
                        // example, a left edge of 20 gives 20 + (120 - 20) / 2 = 70.
                        g.DrawString(chipModel_.name_, (box[WNDRET_BOX_LEFT] + (120 - box[WNDRET_BOX_LEFT]) / 2), cy, 2);
                        g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
                        g.DrawString( LF(",+15"), "維持費", 120, cy, 17 );
                        g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
                        g.DrawString( chipModel_.upkeep_ == 0 ? "--" : YEN( (long)chipModel_.upkeep_ ), box[WNDRET_BOX_RIGHT], cy, 4 );
                    }
                    else
                    {
                        g.SetColor(30, 30, 30);
                        g.DrawString(chipModel_.name_, 120, cy, 2);
                    }
                }

                // For each of three spec slots, `specs0` holds the initial value, `specs1` the
                // bonus and `specs2` the total. Without a building these come from the model; with
                // a placed building, the bonus and total come from the building.
                int[] specs0 = new int[3];
                int[] specs1 = new int[3];
                int[] specs2 = new int[3];
                for( int l = 0; l < 3; l++ )
                {
                    specs0[l] = chipModel_.GetInitialSpec(l);
                    if( building == null )
                    {
                        specs1[l] = chipModel_.GetBonusSpec(l);
                        specs2[l] = chipModel_.GetSpec(l);
                    }
                    else
                    {
                        specs1[l] = building.GetBonusSpec(l);
                        specs2[l] = building.GetSpec(l);
                        // Slot 0 of a placed building is rebuilt from `comfortable_`. The total is
                        // that value, and the bonus is whatever the initial value doesn't cover,
                        // so base + bonus = total still holds. For example, initial 5 with
                        // `comfortable_` 12 gives a bonus of 7.
                        if( l == 0 )
                        {
                            specs1[l] = building.comfortable_ - specs0[l];
                            specs2[l] = building.comfortable_;
                        }
                    }
                }

                // The building's own affinity table replaces the model's only when the building
                // exists and `CheckUse()` is true. Tab mode 2 reads whichever table is chosen
                // here.
                int[] affinities = chipModel_.affinities_;
                if( building != null && building.CheckUse() )
                {
                    affinities = building.affinities_;
                }

			    // `bx` is the left edge of the staff column on tab mode 1, 80 px right of the
			    // content's left margin.
			    int bx = cx + 80;

                if( mode == 0 )
                {
                    int spx = cx;
                    // `spx` is where the spec table begins. Seat-type models (`type_` 3) leave 100
                    // px on the left and others leave 70 px, and that left strip holds the model
                    // picture.
                    if( chipModel_.type_ == 3 )
                    {
                        spx += 100;
                    }
                    else
                    {
                        spx += 70;
                    }

				    cy = box[WNDRET_BOX_TOP] + 10;

				    // `hyoji` is true only when the model has flag bit 8 and `CheckEnableSpec()`
				    // passes. It decides whether the spec table is drawn, how the picture is
				    // clipped, and whether slot 0 is shown in its own row near the bottom.
				    bool hyoji = chipModel_.Check(1<<8) && chipModel_.CheckEnableSpec();
				    int v1 = specs2[0];

				    if( hyoji )
				    {
                        cy += 8;
				        xx = spx + 34;
				        // `x` is the table width: from `spx - 2` to 10 px inside the right edge,
				        // plus 5.
				        int x = box[WNDRET_BOX_RIGHT] - 10 - (spx - 2) + 5;
				        int rowH = 49;
				        // The seat layout shows a single spec column, taken from `specTable_[0]`,
				        // framed next to a label column. Other models get two columns side by
				        // side.
				        if( chipModel_.type_ == 3 )
				        {
				            g.SetColor( Graphics.GetColorOfRGB( 206, 187, 153 ) );
                            g.DrawRect( spx - 5, cy + 12 + 1, x - 1 + 2, 16 );
                            g.DrawRect( spx - 5, cy + 12 + 1 + 16, x - 1 + 2, 16 );
                            // The two full-width bands frame the base and bonus rows, 16 px apart.
                            // The third rectangle frames the value column from 76 px right of
                            // `spx`, covering the whole 49 px table height.
                            g.DrawRect( spx + 76, cy - 3, x - 76 - 4, rowH - 1 );
				            int specIndex = chipModel_.specTable_[0];
				            g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
                            g.DrawString( LF("10,,+1"), data.ChipModel.SPECNAMES[specIndex], spx + 76 + (x - 76) / 2, cy, 2 );
                            cy += 16;
                            g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
                            g.DrawString( LF("10,,+1"), "基本", spx + 5, cy, 17 );
                            g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
                            g.DrawString( JString.ValueOf(specs0[specIndex]), spx + x - 15, cy, 4 );
                            cy += 16;
                            g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
                            g.DrawString( LF("10,,+1"), "ﾎﾞｰﾅｽ", spx + 5, cy, 17 );
                            g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
                            g.DrawString( JString.ValueOf(specs1[specIndex]), spx + x - 15, cy, 4 );

                            // The total row sits 20 px below the bonus row instead of 16, leaving
                            // a gap under the framed bands. Slot 0's label and value share this
                            // row to the left of the table: "--" appears when its initial value is
                            // 0, otherwise `v1` (that is, `specs2[0]`) is drawn as a number image.
                            cy += 20;
                            g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
                            g.DrawString( "合計", spx + 5, cy, 17 );
                            g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
                            if( specIndex != -1 )
                            {
                                g.DrawString( JString.ValueOf(specs2[specIndex]), spx + x - 15, cy, 4 );
                            }

                            g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
                            g.DrawString( data.ChipModel.SPECNAMES[0], box[WNDRET_BOX_LEFT] + 10, cy, 17 );
                            if( specs0[0] == 0 )
                            {
                                g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
                                g.DrawString( "--", spx - 13, cy, 4 );
                            }
                            else
                            {
                                apdat_.DrawNumImage( g, 42, (long)v1, spx - 13, cy, 0, 4 );
                            }

                        }
                        else
                        {
                            g.SetColor( Graphics.GetColorOfRGB( 206, 187, 153 ) );
                            g.DrawRect( spx - 5, cy + 12 + 1, x - 1 + 2, 16 );
                            g.DrawRect( spx - 5, cy + 12 + 1 + 16, x - 1 + 2, 16 );
                            // The column offsets depend on `Jp()`, so the framed value column
                            // lines up with the different label widths of each language layout.
                            int qx = Jp() ? 32 : 30;
                            int qw = Jp() ? 31 : 35;
                            g.DrawRect( spx + qx, cy - 3, qw, rowH - 1 );
                            g.DrawRect( spx + qx + qw, cy - 3, x - 67 - (Jp() ? 0 : 2), rowH - 1 );
                            int specIndex1 = chipModel_.specTable_[0];
                            int specIndex2 = chipModel_.specTable_[1];
                            g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
                            // A `specTable_` entry of -1 marks an empty column, so each column's
                            // header and three values are skipped independently.
                            if( specIndex1 != -1 )
                            {
                                g.DrawString( LF("10,,+1"), data.ChipModel.SPECNAMES[specIndex1], xx + 14, cy, 2 );
                            }
                            if( specIndex2 != -1 )
                            {
                                // The second header is centred between `xx + 28` and 10 px inside
                                // the right edge, then shifted 2 px right.
                                g.DrawString( LF("10,,+1"), data.ChipModel.SPECNAMES[specIndex2], xx + 28 + (box[WNDRET_BOX_RIGHT] - 10 - (xx + 28)) / 2 + 2, cy, 2 );
                            }

                            cy += 16;
                            g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
                            g.DrawString( LF("10,,+1"), "基本", spx, cy, 17 );
                            g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
                            if( specIndex1 != -1 )
                            {
                                g.DrawString( JString.ValueOf(specs0[specIndex1]), xx + 28 - 2, cy, 4 );
                            }
                            if( specIndex2 != -1 )
                            {
                                // Values in the second column go through `YEN` with a backslash
                                // prefix, so that column reads as money while the first shows
                                // plain integers.
                                g.DrawString( YEN("\\",(long)specs0[specIndex2]), box[WNDRET_BOX_RIGHT] - 10, cy, 4 );
                            }

                            cy += 16;
                            g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
                            g.DrawString( LF("10,,+1"), "ﾎﾞｰﾅｽ", spx, cy, 17 );
                            g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
                            if( specIndex1 != -1 )
                            {
                                g.DrawString( JString.ValueOf(specs1[specIndex1]), xx + 28 - 2, cy, 4 );
                            }
                            if( specIndex2 != -1 )
                            {
                                g.DrawString( YEN("\\",(long)specs1[specIndex2]), box[WNDRET_BOX_RIGHT] - 10, cy, 4 );
                            }

                            cy += 20;
                            g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
                            g.DrawString( LF("10,,+1"), "合計", spx, cy, 17 );
                            g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
                            if( specIndex1 != -1 )
                            {
                                g.DrawString( JString.ValueOf(specs2[specIndex1]), xx + 28 - 2, cy, 4 );
                            }
                            if( specIndex2 != -1 )
                            {
                                g.DrawString( YEN("\\",(long)specs2[specIndex2]), box[WNDRET_BOX_RIGHT] - 10, cy, 4 );
                            }

                            g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
                            g.DrawString( LF("10,,+1"), data.ChipModel.SPECNAMES[0], box[WNDRET_BOX_LEFT] + 10, cy, 17 );
                            if( specs0[0] == 0 )
                            {
                                g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
                                g.DrawString( "--", spx - 13, cy, 4 );
                            }
                            else
                            {
                                apdat_.DrawNumImage( g, 42, (long)v1, spx - 13, cy, 0, 4 );
                            }

                        }

                        cy += 16;
                    }

                    // Clip for the model picture. With the spec table, it is a 60 px high strip
                    // that ends 7 px before `spx`. Without the table, it spans the whole box
                    // width, and it grows 16 px taller when spec slot 0 is disabled, because the
                    // slot 0 row is not drawn then.
                    int clipX = box[WNDRET_BOX_LEFT] + 2;
                    int clipY = box[WNDRET_BOX_TOP] + 2;
				    int clipW = spx - 5 - 2 - clipX;
				    int clipH = 60;
				    if( !hyoji )
				    {
                        clipX = box[WNDRET_BOX_LEFT];
                        clipW = box[WNDRET_BOX_WIDTH];
                        clipH = 60;
				        if( !chipModel_.specEnables_[0] )
				        {
                            clipH += 16;
				        }
				    }

				    g.SetClip( clipX, clipY, clipW, clipH );
				    // `w` and `h` are the model's footprint for `buildFrame_` minus one. The `(w -
				    // h) * 30 / 2` term shifts the isometric drawing so the footprint sits centred
				    // in the clip. For example, `w` = 2 and `h` = 0 move it 30 px right. The base
				    // is placed 29 px above the clip bottom.
				    int w = chipModel_.GetWidthNum(buildFrame_) - 1;
				    int h = chipModel_.GetHeightNum(buildFrame_) - 1;
				    int width = clipX + clipW / 2 - 30 + (w - h) * 30 / 2;
				    int height = clipY + clipH - 29;
				    data.Character ch = null;
				    game.Human him = null;
				    // Chooses the figure passed along with the model. Model id 13 always uses
				    // `characters_[2]`. Model id 27, during a trial on a placed building, uses the
				    // character of the human whose `trialRoom_` is this building; if several
				    // match, the last one found wins.
				    if( chipModel_.id_ == 13 )
				    {
					    ch = apdat_.characters_[2];
				    }
				    if( chipModel_.id_ == 27 && apdat_.trialRecipe_ != null && building != null  )
				    {
				        for( int l = 0; l < apdat_.humans_[0].elementCount; l++ )
				        {
				            game.Human hu = (game.Human)apdat_.humans_[0].elementData[l];
				            if( hu.trialRoom_ == building )
				            {
				                him = hu;
				            }
				        }
				        if( him != null )
				        {
				            ch = him.GetCharacter();
				        }
				    }
				    // The clip is cleared right after the model is drawn so that the text and
				    // commands below are not cut off.
				    apdat_.DrawChipModel( g, chipModel_, width, height, true, buildFrame_, true, ch, him, mapchip_, loopCounter_ );
				    g.ClearClip();
                    
					cy = box[WNDRET_BOX_BOTTOM] - 38 - 3;
                    xx = cx;
					// When there is no spec table but spec slot 0 is enabled, its total is shown
					// alone in a row above the description.
					if( chipModel_.specEnables_[0] && !hyoji )
                    {
                        cy = box[WNDRET_BOX_BOTTOM] - 54;
		                g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
		                g.DrawString( LF("10,,+1"), data.ChipModel.SPECNAMES[0], 115, cy, 4 );
						apdat_.DrawNumImage( g, 42, ":", (long)specs2[0], "", 125, cy, 0 );
                    }

				    int sebX = box[WNDRET_BOX_BOTTOM] - 5 - 28 - 2;
				    int sebY = 28;

				    // 説明文	
				    if( link_ )
				    {
					    // `explain2_` replaces `explain_` only when `apdat_.Check(2)` is false and
					    // `explain2_` has text; an empty `explain2_` keeps the default
					    // description.
					    string text = chipModel_.explain_;
					    if( !apdat_.Check(2) && StringEx.Length(chipModel_.explain2_) > 0 )
						    text = chipModel_.explain2_;
				        TextLayout.Draw( g, text,
					        box[WNDRET_BOX_LEFT] + 8, sebX, box[WNDRET_BOX_RIGHT] - box[WNDRET_BOX_LEFT] - 16, sebY,
					        Graphics.GetColorOfRGB( 30, 30, 30 ), 4, 34 );
				    }
				    else
				    {
				        // When `link_` is false, a red notice saying the facility can't be reached
				        // from the entrance takes the place of the description.
				        TextLayout.Draw( g, "玄関から辿りつけません",
					        box[WNDRET_BOX_LEFT] + 8, sebX, box[WNDRET_BOX_RIGHT] - box[WNDRET_BOX_LEFT] - 16, sebY,
					        Graphics.GetColorOfRGB( 255, 0, 0 ), 4, 34 );
				    }

                    cy = GetBoxFooterY(box[WNDRET_BOX_BOTTOM]);

				    // Footer command. Models with flag bit 17 get the use-item command, and model
				    // id 27 gets the development command instead. Each command registers its drawn
				    // rectangle, as returned by `DrawCommand`, as touch id 2.
				    if( chipModel_.Check(1<<17) )
				    {
					    bool hasItem = false;
					    for( int l = 0; l < apdat_.itemData_.Length; l++ )
					    {
						    data.ItemData itemData = apdat_.itemData_[l];
						    // `hasItem` becomes true if any item has `state_` 1, carries
						    // `FLAG_USE` and has stock above zero. When none qualifies, the
						    // command is only greyed out; it is still drawn and registered for
						    // touch.
						    if( itemData.state_ == 1 && itemData.Check(data.ItemData.FLAG_USE) && itemData.stock_ > 0 )
						    {
							    hasItem = true;
						    }
					    }

				        if( hasItem )
				        {
				            g.SetColor(0,0,0);
				        }
				        else
				        {
				            g.SetColor(128,128,128);
				        }
				        int[] sr = DrawCommand( g, "決定ｷｰでｱｲﾃﾑを使う", 120, cy, 2, true, 1, true );
				        surface.GameView.AddTouch( g, 2, sr[0], sr[1], sr[2], sr[3] );
				    }
				    else if( chipModel_.id_ == 27 )
				    {
					    // While a trial recipe exists, model 27 shows a grey in-progress notice
					    // and no command. Otherwise the command is drawn, greyed when
					    // `GetTrialPossibleMembers()` returns 0 but registered either way.
					    if( apdat_.trialRecipe_ != null )
					    {
					        g.SetColor(128,128,128);
					        g.DrawString( "創作寿司の試作中", 120, cy, 2 );
					    }
					    else
					    {
					        g.SetColor(30,30,30);
					        if( apdat_.GetTrialPossibleMembers() == 0 )
					        {
					            g.SetColor(128,128,128);
					        }
				            int[] xl = DrawCommand( g, "新商品を開発する", 120, cy, 2, true, 10, true );
				            surface.GameView.AddTouch( g, 2, xl[0], xl[1], xl[2], xl[3] );
					    }
				    }

			    }
			    else if( mode == 2 )
			    {
				    // Tab mode 2 is a grid of customer affinities. Each row of
				    // `Customer.VERTICAL_TABLE` is one age group, named by its first entry, and
				    // each entry in the row gets its own column.
				    g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
                    g.DrawString( "相性によって品質と料金が更にｱｯﾌﾟ", 120, cy, 2 );

				    cy = box[WNDRET_BOX_TOP] + 7 + 18;

                    for( int h = 0; h < data.Customer.VERTICAL_TABLE.Length; h++ )
				    {
				        int[] ages = data.Customer.VERTICAL_TABLE[h];
				        // 年代
				        yy = cy + 6 + h * 22;
				        g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
				        g.DrawString( LF("9,-2,+2"), data.Customer.AGE_NAME[ages[0]], cx, yy, 17 );
				        // 相性
				        for( int i = 0; i < ages.Length; i++ )
				        {
				            int a = ages[i];
				            // `GetEvenlyDivisionArea` returns the start and end x of column `i`
				            // out of 2 across the span from `cx + 29` to 10 px inside the right
				            // edge. Index 0 is the start and index 1 the end.
				            int[] sp = apdat_.GetEvenlyDivisionArea( cx + 29, box[WNDRET_BOX_RIGHT] - 10, 2, i, 2 );
				            int spWidth = sp[1] - sp[0];
				            // 男/女
				            if( h == 0 )
				            {
				                string sex;
				                if( i == 0 )
				                {
				                    g.SetColor( Graphics.GetColorOfRGB( 0, 0, 255 ) );
				                    sex = "男性";
				                }
				                else
				                {
				                    g.SetColor( Graphics.GetColorOfRGB( 255, 0, 0 ) );
				                    sex = "女性";
				                }
				                g.DrawString( sex, sp[0] + spWidth / 2, yy - 22, 2 );
				            }
				            // 相性背景
                            g.SetColor( 220, 240, 255 );
				            g.FillRect( sp[0], yy - 4, spWidth, 20 );
                            // 相性
                            int ca = affinities[a];
                            // `ca` is this customer category's affinity level, and `AFFINITY_NUM`
                            // gives how many icons to draw; a count of 0 leaves only the
                            // background. Levels below 2 use sprite 48 and others 47. The icons
                            // are 10 px apart and centred, so 3 icons start at the centre minus 2
                            // minus 10.
                            if( data.IngredientData.AFFINITY_NUM[ca] != 0 )
                            {
				                int ca1 = data.IngredientData.AFFINITY_NUM[ca];
                                int icon = ca < 2 ? 48 : 47;
						        int sx = sp[0] + (sp[1] - sp[0]) / 2 - 2 - (ca1 - 1) * 5;
                                for( int k = 0; k < ca1; k++ )
                                {
                                    apdat_.resCom_.DrawSeb( g, sx + k * 10, yy, icon, 11 );
                                }
                            }
				        }
				    }
                    cy = GetBoxFooterY(box[WNDRET_BOX_BOTTOM]);

					g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
				    // The footer depends on `specialEffect_`. A value of 0 shows the
				    // appetite-effect icon and text; any other value shows the coin icon and text.
				    if( chipModel_.specialEffect_ == 0 )
					{
                        apdat_.resGame_.DrawSeb( g, box[WNDRET_BOX_LEFT] + 5, cy-3, 68 );
                        g.DrawString( "食欲を増す効果がある施設です", 130, cy, 2 );
					}
					else
					{
                        apdat_.resCom_.DrawSeb( g, box[WNDRET_BOX_LEFT] + 5, cy-2, 79 );
                        g.DrawString( "すしコインがGET出来る施設です", 130, cy, 2 );
					}
			    }
			    else if( mode == 1 )
			    {
                    // Tab mode 1 shows staffing. `hu` is the human assigned to the building and
                    // `ch` is that human's character; both stay null when the model is unplaced or
                    // has no assignee.
                    game.Human hu = null;
				    if( building != null && building.human_ != null )
				    {
					    hu = building.human_;
				    }
				    data.Character ch = null;
				    if( hu != null ) ch = hu.GetCharacter();

                    cy = box[WNDRET_BOX_TOP] + 6;
                    int ttx = box[WNDRET_BOX_LEFT] + 5;
                    int tty = box[WNDRET_BOX_TOP] + 8;
                    int ttw = bx - 2 - ttx;
				    int tth = 75;
				    // With a building, the picture is clipped to the strip left of `bx`. Without
				    // one, the clip spans the full width and the picture is anchored at x 90.
				    if( building == null )
				    {
                        ttx = box[WNDRET_BOX_LEFT] + 10;
					    ttw = box[WNDRET_BOX_RIGHT] - 10 - ttx;
					    xx = 90;
				    }
				    g.SetClip( ttx, tty, ttw, tth );
				    {
				        int w = chipModel_.GetWidthNum(buildFrame_) - 1;
						int h = chipModel_.GetHeightNum(buildFrame_) - 1;
						// This is the same footprint centring as in tab mode 0: `xx + (w - h) *
						// 15`.
						int width = xx - (-w + h) * 30/2;
						int height = tty + tth - 29;
						apdat_.DrawChipModel( g, chipModel_, width, height, true, buildFrame_, true, ch, hu, mapchip_, loopCounter_);
					}
				    g.ClearClip();
                
				    cy = box[WNDRET_BOX_BOTTOM] - 38 - 3;
                    xx = cx;

				    // If the model is unplaced or still under construction (`buildWait_` > 0), the
				    // tab shows the total staff count (`staves_`) and the element count of
				    // `modelTypeTable_[4]` in place of the worker's details.
				    if( building == null || building.buildWait_ > 0 )
					{
					    cy = box[WNDRET_BOX_BOTTOM] - 22;
					    {
					        g.SetColor(60,100,200);
					        g.DrawString( LF(",-20"), "職人", box[WNDRET_BOX_LEFT] + 30, cy, 17 );
					        g.SetColor(30,30,30);
					        g.DrawString( LF(",-20"), LT("<0>人",(long)apdat_.staves_.elementCount), 110, cy, 4 );
					        g.SetColor(60,100,200);
					        g.DrawString( LF(",-22"), "調理場", 130, cy, 17 );
					        g.SetColor(30,30,30);
					        g.DrawString( LF(",+18"), LT("<0>個", (long)apdat_.map_.modelTypeTable_[4].elementCount ), box[WNDRET_BOX_RIGHT] - 30, cy, 4 );
					    }
					}
					else
					{
					    xx = bx + 5;
					    cy = box[WNDRET_BOX_TOP] + 11 + 11;
		                // `mx` is the midpoint between `bx` and 5 px inside the right edge.
		                // Left-column values are right-aligned at `mx - 3`, and right-column
		                // labels start at `mx + 3`.
		                int mx = bx + (box[WNDRET_BOX_RIGHT] - 5 - bx)/2;
		                // A character with `id_` 6 has its name raised 5 px.
		                if( ch != null && ch.id_ == 6 )
		                {
		                    cy -= 5;
		                }
		                g.SetColor(30,30,30);
		                g.DrawString( ch == null ? "職人が未設定" : ch.name_, mx, cy, 2 );
					    cy += 20;
					    g.SetColor(60,100,200);
					    g.DrawString( LF("10,-10,+1"), data.Character.STATUSNAME[1], xx, cy, 17 );
					    g.SetColor(30,30,30);

					    if( ch != null ) g.DrawString( LF("10,-10,+1"), JString.ValueOf(ch.status_[1]), mx - 3, cy, 4 );
					    g.SetColor(60,100,200);
					    g.DrawString( LF("10,-10,+1"), data.Character.STATUSNAME[3], mx + 3, cy, 17 );
					    g.SetColor(30,30,30);
					    if( ch != null ) g.DrawString( LF("10,,+1"), JString.ValueOf(ch.status_[3]), box[WNDRET_BOX_RIGHT] - 10, cy, 4 );
					    cy += 16;
					    
					    g.SetColor(60,100,200);
					    g.DrawString( LF("10,-10,+1"), data.Character.STATUSNAME[0], xx, cy, 17 );
					    g.SetColor(30,30,30);
					    if( ch != null )
					    {
					        // The shown power is the character's `status_[0]`, replaced by
					        // `hu.power_` when a human is present. The gauge compares it against
					        // `status_[0]` as the maximum.
					        int power = ch.status_[0];
					        if( hu != null ) power = hu.power_;
					        g.DrawString( LF("10,-10,+1"), JString.ValueOf(power), mx - 3, cy, 4 );

					        int leftx = mx + 5 - (Jp() ? 0 : 10);
					        int rightx = box[WNDRET_BOX_RIGHT] - 10;
					        int lw = rightx - leftx;
					        int ly = cy + 2;
					        int lh = 7;
                            g.SetColor(173,240,255);
					  	    // The gauge is three nested rectangles, each inset 1 px, leaving an
					  	    // inner bar that is 4 px narrower than `lw`.
					  	    g.FillRect( leftx, ly, lw, lh );
                            g.SetColor(4,8,219);
					  	    g.FillRect( leftx + 1, ly + 1, lw - 2, lh - 2 );
                            g.SetColor(255,255,255);
					  	    g.FillRect( leftx + 2, ly + 2, lw - 4, lh - 4 );
				            lw -= 4;
				            // The red fill is scaled against the inner width. For example, `lw` 60
				            // gives an inner 56, and power 30 of 60 fills 28 px. The fill is
				            // skipped when the result is not positive.
				            lw = power * lw / ch.status_[0];
				            if( lw > 0 )
				            {
					  	        g.SetColor(255,0,0);
					  	        g.FillRect( leftx + 2, ly + 2, lw, lh - 4 );
				            }
					    }

                        cy += 18;
					    cy += 4;
						g.SetColor(60,100,200);
					    g.DrawString( LF("10,-10,+1"), "魅力", xx, cy, 17 );
					    if( ch != null )
					    {
						    // The charm value, `building.kitchenComfortable_`, is shown only when
						    // a character is assigned, although its label is always drawn.
						    apdat_.DrawNumImage( g, 42, ":", (long)building.kitchenComfortable_, "", box[WNDRET_BOX_RIGHT] - 10, cy + 1, 0, 4 );
					    }

					    cy = box[WNDRET_BOX_BOTTOM] - 22;

						int[] sr;
						// A human whose `characterIndex_` is 6 gets a single set-worker command.
						// Any other case gets change and part-time commands; `select_` 0 or 1
						// highlights one of them, and touch ids 131072 and 131073 tell them apart.
						// Each command is greyed when `staves_` is empty.
						if( hu != null && hu.characterIndex_ == 6 )
						{
						    g.SetColor(30,30,30);
						    if( apdat_.staves_.elementCount == 0 )
						    {
						        g.SetColor(128,128,128);
						    }
					        sr = DrawCommand( g, "職人を設定", 120, cy, 2, true, 5, true );
						    surface.GameView.AddTouch( g, 3, sr[0], sr[1], sr[2], sr[3] );
						}
						else
						{
						    g.SetColor(30,30,30);

						    if( apdat_.staves_.elementCount == 0 )
						    {
						        g.SetColor(128,128,128);
						    }
					        sr = DrawCommand( g, "職人を変更", box[WNDRET_BOX_LEFT] + (110 - box[WNDRET_BOX_LEFT]) / 2 + 10, cy, 2, select_==0, 5, select_==0 );
						    surface.GameView.AddTouch( g, 3, sr[0], sr[1], sr[2], sr[3], 131072 );

						    g.SetColor(30,30,30);
						    sr = DrawCommand( g, "ｱﾙﾊﾞｲﾄにする", 130 + (box[WNDRET_BOX_RIGHT] - 130) / 2 - 10, cy, 2, select_==1, 5, select_==1 );
						    surface.GameView.AddTouch( g, 3, sr[0], sr[1], sr[2], sr[3], 131073 );
						}
					}

				    cy = GetBoxFooterY( box[WNDRET_BOX_BOTTOM] );
					g.SetColor(60,100,200);
					// 説明
					if( mapchip_ == null )
					{
                        // With no map chip, the model description fills the footer in the current
                        // blue colour.
                        TextLayout.Draw( g, chipModel_.explain_,
							box[WNDRET_LEFT] + 5, cy, box[WNDRET_WIDTH] - 10, 12,
							g.GetColor(),
							0, 2 );
						
					}
					else
					{
						// A placed building with no human shows the description. Otherwise the
						// footer shows the worker's portrait and a status line.
						if( building.human_ == null )
						{
					        TextLayout.Draw( g, chipModel_.explain_,
								box[WNDRET_LEFT] + 5, cy, box[WNDRET_WIDTH] - 10, 12,
								g.GetColor(),
								0, 2 );
						}
						else
						{
							apdat_.DrawHuman( g, box[WNDRET_BOX_LEFT] + 10 - 2, cy + 7, 0, 1, ch.id_ );
							apdat_.resCom_.DrawSeb( g, box[WNDRET_BOX_LEFT] + 20 - 3, cy - 3, 63 );

							g.SetColor(30,30,30);
							// The status line is chosen in order. First, a null `hu` or `state_` 1
							// picks the training text if `ch.state_` is 2, and the day-done text
							// otherwise. Next come `state_` 3 developing, 6 resting and 7 lane
							// adjusting. After that, the recipe being cooked is named if
							// `makeRecipe_` is set; failing all of these, the idle line is shown.
							if( hu == null || hu.state_ == 1 )
							{
								if( ch.state_ == 2 )
							        TextLayout.Draw( g, "ただいま修業中です。", box[WNDRET_BOX_LEFT] + 25, cy, box[WNDRET_RIGHT] - (box[WNDRET_BOX_LEFT] + 25) - 6, 12,
							            g.GetColor(),
								        0, 1 );
                                else
							        TextLayout.Draw( g, "本日の業務は終了しました。", box[WNDRET_BOX_LEFT] + 25, cy, box[WNDRET_RIGHT] - (box[WNDRET_BOX_LEFT] + 25) - 6, 12,
							            g.GetColor(),
								        0, 1 );
							}
							else if( hu.state_ == 3 )
							{
						        TextLayout.Draw( g, "創作寿司を開発しています。", box[WNDRET_BOX_LEFT] + 25, cy, box[WNDRET_RIGHT] - (box[WNDRET_BOX_LEFT] + 25) - 6, 12,
							        g.GetColor(),
							        0, 1 );
							}
							else if( hu.state_ == 6 )
							{
						        TextLayout.Draw( g, "疲れたので休憩中です。", box[WNDRET_BOX_LEFT] + 25, cy, box[WNDRET_RIGHT] - (box[WNDRET_BOX_LEFT] + 25) - 6, 12,
							        g.GetColor(),
							        0, 1 );
							}
							else if( hu.state_ == 7 )
							{
						        TextLayout.Draw( g, "ﾚｰﾝが埋まってきたので調整中。", box[WNDRET_BOX_LEFT] + 25, cy, box[WNDRET_RIGHT] - (box[WNDRET_BOX_LEFT] + 25) - 6, 12,
							        g.GetColor(), 0, 1 );
							}
							else if( hu.makeRecipe_ != null )
							{
						        TextLayout.Draw( g, LT("<0>を料理中。",hu.makeRecipe_.name_), box[WNDRET_BOX_LEFT] + 25, cy, box[WNDRET_RIGHT] - (box[WNDRET_BOX_LEFT] + 25) - 6, 12,
							        g.GetColor(),
							        0, 1 );
							}
							else
							{
						        TextLayout.Draw( g, "さて、何をしようかな。", box[WNDRET_BOX_LEFT] + 25, cy, box[WNDRET_RIGHT] - (box[WNDRET_BOX_LEFT] + 25) - 6, 12,
							        g.GetColor(),
							        0, 1 );
							}
						}
					}
				}
			}
			else if( type_ == 23 )
			{
			    string title = "試食会";
				int[] box = this.DrawWindow( g, 226, 186, title, 8, 8, 18, 0 );
                int cx = box[WNDRET_BOX_LEFT] + 10;
                int cy = GetBoxHeaderY( box[WNDRET_BOX_TOP] );
			    game.Recipe recipe = apdat_.trialRecipe_;


			    int bx = box[WNDRET_BOX_LEFT];
			    int by = box[WNDRET_BOX_TOP];
			    int bw = box[WNDRET_BOX_RIGHT] - bx;
			    int bh = 120;
				apdat_.DrawBox( g, bx, by, bx+bw, by+bh );
			    int charbox_y = by + bh - 35;

				g.SetColor(247,221,177);
				g.DrawLine( box[WNDRET_BOX_LEFT], charbox_y, box[WNDRET_BOX_RIGHT] - 1, charbox_y, 1 );

				// `one` is the first queued speaker entry. Its field 0 is the speaker's character
				// id as a `JInteger`, field 1 is the spoken text and field 5 picks the face. It
				// stays null when `ary1_` is empty, which turns off the eyes, balloon and speech
				// below.
				object[] one = null;	// 発言者
				if( ary1_.elementCount > 0 )
				{
					one = (object[])ary1_.elementData[0];
				}

			    // 試食会キャラ枠
			    g.SetClip( bx + 3, by + 3, 97, charbox_y - (by + 3) - 1 );
			    int vx = bx + 6;
			    int vy = by + 6;
		        apdat_.resGame_.DrawSeb( g, vx, vy, 17 );
			    vx += 28;
			    vy += 65;
			    // One figure is drawn per `list1_` entry, 22 px apart and all facing direction 2.
			    // `chargeX`/`chargeY` place the sprite above each figure using the `DIRECT4`
			    // offsets for that direction.
			    for( int i = 0; i < list1_.Length; i++ )
			    {
			        data.Character ch = apdat_.characters_[list1_[i]];

			        int direc = 2;
			        int x = vx + i * 22;
			        int y = vy;
                    int bodyIndex = 24;

			        int blank = 0;
					int chargeX = x + 2 * main.AppData.DIRECT4[direc][0] * 2 + 4 * main.AppData.DIRECT4[direc][0];
					int chargeY = y + 2 * main.AppData.DIRECT4[direc][1] * 1 + 2 * main.AppData.DIRECT4[direc][1] - 5;


                    // For `mode_` 0, `frame_` drives a timeline. Frames 0–14 use body 12 and show
                    // the recipe above the head; frames 15–17, 18–20 and 21–23 use blank 0, 1 and
                    // 3; after that, blank alternates between 4 and 5 every 5 frames. For example,
                    // frame 30 gives (30 - 24) % 10 = 6, so blank is 5.
                    if( mode_ == 0 )
                    {
                        int _frame = 0;
                        if( frame_ < (_frame += 15) ){
                            bodyIndex = 12;
                        }
                        else if( frame_ < (_frame += 3) ){
                            blank = 0;
                        }
                        else if( frame_ < (_frame += 3) ){
                            blank = 1;
                        }
                        else if( frame_ < (_frame += 3) ){
                            blank = 3;
                        }
                        else if( (frame_ - _frame) % 10  < 5  ){
                            blank = 4;
                        }
                        else {
                            blank = 5;
                        }
                        // 試作中
						apdat_.DrawHuman( g, x, y, main.AppData.BODY_SETS[main.AppData.BODY_PARAMS[bodyIndex][2]][direc], blank, ch.id_, 0, -1, -1, apdat_.trialRecipe_ );
                        apdat_.resGame_.DrawSeb( g, chargeX, chargeY, 9, 0 );
                        // 演出 現在試作中の料理を頭上に示す
                        if( frame_ < 15 )
                        {
					        apdat_.DrawMiniCooks( g, chargeX, chargeY, apdat_.trialRecipe_.cookType_, apdat_.trialRecipe_.contents_, true );
                        }
                    }
                    else if( mode_ == 1 )
                    {
                        int blankEyes = -1;
                        bodyIndex = 12;
                        bool mood = false;
                        // In `mode_` 1, only the figure whose id matches the speaker gets special
                        // eyes, once `frame_` > 0. A field 5 value of 1 gives eyes 2, a value of 2
                        // gives eyes 4, anything else gives 1, and a speech balloon is added.
                        if( one != null && ((JInteger)one[0]).IntValue() == ch.id_ && this.frame_ > 0 )
                        {
                            int abs = ((JInteger)one[5]).IntValue();
                            if( abs == 1 ) blankEyes = 2;
                            else if( abs == 2 ) blankEyes = 4;
                            else blankEyes = 1;
                            mood = true;
                        }
						apdat_.DrawHuman( g, x, y, main.AppData.BODY_SETS[main.AppData.BODY_PARAMS[bodyIndex][2]][direc], 0, ch.id_, 0, -1, blankEyes );
                        if( mood )
						{
					        apdat_.DrawFukidashi( g, x, y - 30, 29, 0 );
						}
                        apdat_.resGame_.DrawSeb( g, chargeX, chargeY, 9, 0 );
                    }
                    else
                    {
                        bodyIndex = 12;
						apdat_.DrawHuman( g, x, y, main.AppData.BODY_SETS[main.AppData.BODY_PARAMS[bodyIndex][2]][direc], 0, ch.id_, 0, -1 );
                        apdat_.resGame_.DrawSeb( g, chargeX, chargeY, 9, 0 );
                    }
			    }
			    g.ClearClip();

                // 客席情報
			    int[] heights = new int[] { 6, 8, 9, 10, 10, 9, 8, 6, 3, 0 };

			    // The `heights` table rises to 10 px and falls back to 0. A step taken from
			    // `qlist2_` is passed through `ClampMax` with the last index before the lookup, to
			    // lift an icon; -1 in `qlist2_` means no lift. The table starts just right of the
			    // 100 px figure area.
			    cx = bx + 100 + 5;
		        cy = by + 10;
	            for( int i = 0; i < data.Customer.VERTICAL_TABLE.Length; i++ )
	            {
	                int[] ages = data.Customer.VERTICAL_TABLE[i];
	                int a = ages[0];
	                // 年代
			        g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
			        g.DrawString( LF("9,-2,+2"), data.Customer.AGE_NAME[a], cx, cy, 17 );
				    // 相性
				    for( int j = 0; j < ages.Length; j++ )
				    {
				        // Each age row is split into male and female cells, with a coloured
				        // background per sex, from `cx + 29` to 10 px inside the right edge.
				        int[] area = apdat_.GetEvenlyDivisionArea( cx + 29, box[WNDRET_BOX_RIGHT] - 10, 1, j, ages.Length );
				        a = ages[j];
				        if( j == 0 )
				        {
                            g.SetColor( main.AppData.COLOR_AFFINITY_MALE );
				        }
				        else
				        {
                            g.SetColor( main.AppData.COLOR_AFFINITY_FEMALE );
				        }
                        g.FillRect( area[0], cy - 3, area[1] - area[0], 18 );

                        // 相性
                        int fush = recipe.affinities_[a];
                        int ca1 = data.IngredientData.AFFINITY_NUM[fush];
                        int ca2 = data.IngredientData.AFFINITY_SEB[fush];
						int caPw = ca1 >= 4 ? 7 : 9;
						int sy = cy;
						if( qlist2_[1][a] != -1 )
						{
							sy -= heights[main.AppData.ClampMax(qlist2_[1][a],heights.Length-1)];
						}
                        // The icons are centred in the cell. For example, 3 icons at 9 px spacing
                        // start 9 px left of the centre.
                        int sx = area[0] + (area[1] - area[0]) / 2 - (ca1 - 1) * caPw / 2;
                        for( int k = 0; k < ca1; k++ )
                        {
						    apdat_.resCom_.DrawSebAnchor( g, sx + k * caPw, sy, ca2, 11, 2 );
                        }
				    }
				    cy += 19;
	            }


                // レシピ情報
			    cy = by + bh + 5;
			    // The four recipe elements sit in a 2×2 grid: `i/2` picks the column and `i%2` the
			    // row, 19 px apart. Each element shows its icon, a rank sprite lifted by
			    // `qlist2_[2][i]`, and a gauge of `elementsPoint_` against `GetRankUpPoint(i)`.
			    for( int i = 0; i < 4; i++ )
			    {
					int[] areax = apdat_.GetEvenlyDivisionArea( box[WNDRET_BOX_LEFT], box[WNDRET_BOX_RIGHT], 0, i/2, 2 );

					int dy = cy + i%2 * 19 + 2;
					apdat_.resCom_.DrawSeb( g, areax[0], dy-4, 54, i );
					int sy = dy;
					if( qlist2_[2][i] != -1 )
					{
						sy -= heights[main.AppData.ClampMax(qlist2_[2][i],heights.Length-1)];
					}
					apdat_.resCom_.DrawSebAnchor( g, areax[0] + 16 + 20, sy + 11, 78, recipe.elementRank_[i], 68 );

					int x0 = areax[0] + 40;
				    int x1 = areax[1] - 30;
				    int pw = x1 - x0;
					apdat_.DrawRankingGauge( g, x0, dy+1, pw, recipe.elementsPoint_[i], recipe.GetRankUpPoint(i), 0 );

					// A nonzero change in `qlist1_[1][i]` is drawn just past the gauge, and only
					// while `qlist2_[0][i]` is not -1. Gains use number set 47, with x nudged by
					// the step clamped to 3. Losses use set 48 and are drawn as their absolute
					// value.
					if( qlist2_[0][i] != -1 && qlist1_[1][i] != 0 )
					{
						if( qlist1_[1][i] > 0 )
						{
							apdat_.DrawNumImage( g, 47, ";", (long)qlist1_[1][i], "", x1 + main.AppData.ClampMax(qlist2_[0][i],3), dy+1 );
						}
						else if( qlist1_[1][i] < 0 )
						{
					        apdat_.DrawNumImage( g, 48, ";", (long)(-qlist1_[1][i]), "", x1 + 3, dy+1 );
						}
					}
			    }
			    // The speaker panel appears only in `mode_` 1 with a speaker, from `frame_` -10
			    // on. The text and prompt wait until `frame_` 0, but the face is drawn for the
			    // whole period.
			    if( this.mode_ == 1 && this.frame_ >= -10 && one != null )
			    {
				    int chr_x = bx + 30;
				    if( frame_ >= 0 )
				    {
					    // `textLay_` is created once and kept across frames. Text is set only at
					    // `frame_` 0 so that the progressive reveal is not restarted on every
					    // redraw.
					    if( textLay_ == null )
					    {
					        textLay_ = new TextLayout();
							textLay_.SetColor( Graphics.GetColorOfRGB( 7, 7, 7 ) );
							textLay_.SetSpeed( 2000 );
				            textLay_.SetSize( box[WNDRET_BOX_RIGHT] - 5 - chr_x, 28 );
							textLay_.SetFontSize( 10 );
							textLay_.SetLineSpace( 4 );
							textLay_.SetAnchor( 32 );
					    }
					    
						// 文字列を渡す
						if( this.frame_ == 0 )
						{
							textLay_.SetText( (string)one[1] );
						}
						// 描画
						textLay_.Draw(g, chr_x, charbox_y + 3 );

						// The continue marker (sprite 27) appears once the text has finished and
						// `frame_` > 5. It also requires that no `qlist2_` entry is still
						// animating (all equal -1) and that every entry of `qlist1_[0]` is 0.
						if( this.frame_ > 5 && textLay_.IsEnd() )
						{
					        bool isNeutral = true;
					        for( int i = 0; i < qlist2_.Length; i++ )
					        {
					            for( int j = 0; j < qlist2_[i].Length; j++ )
					            {
					                if( qlist2_[i][j] != -1 ) isNeutral = false;
					            }
					        }
					        for( int i = 0; i < qlist1_[0].Length; i++ )
					        {
					            if( qlist1_[0][i] != 0 ) isNeutral = false;
					        }
					        if( isNeutral )
					        {
						        apdat_.resCom_.seb[27].Draw( g, box[WNDRET_BOX_RIGHT] - 8, charbox_y + 30, apdat_.resCom_.img, -1 );
						        apdat_.resCom_.seb[27].Frame();
					        }
						}
				    }

				    // The face `ba` is 3 before `frame_` reaches 0. From then on it follows field
				    // 5 of the speaker entry, using the same mapping as the eyes above.
				    int ba = 3;	// 顔
                    if( frame_ >= 0 )
				    {
					    int specialism = ((JInteger)one[5]).IntValue();
					    if( specialism == 1 ) ba = 2;
					    else if( specialism == 2 ) ba = 4;
					    else ba = 1;
				    }

				    apdat_.DrawHuman( g, bx + 14, by + bh - 3, 7, 0, ((JInteger)one[0]).IntValue(), 0, -1, ba );
			    }
				cy = GetBoxFooterY(box[WNDRET_BOX_BOTTOM]);

				g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
				if( mode_ == 2 || mode_ == 3 )
				{
				    // The result overlay in `mode_` 2 and 3 is a 240 px square form centred on the
				    // game view. For example, a game width of 320 gives `formX = x_ + 40`. `y_` is
				    // moved 23 px down only while drawing; the finally block restores `y_`, pops
				    // the origin and ends GL rendering even if drawing throws.
				    int mainY = y_;
				    y_ += 23;	// アクティブ表示を下にずらす
				    int formX = x_ + (this.view_.GetGameWidth() - 240) / 2;
				    int formY = y_ + (this.view_.GetGameHeight() - 240) / 2;
					g.BeginGLRender(true);
					g.PushOrigin( formX, formY, false );

				    try
				    {
					    if( mode_ == 2 )
					    {
					        // In `mode_` 2, the window width eases from 0 to 186 over 10 frames
					        // through `Graph.Easing`, with no title.
					        this.DrawWindow( g, Graph.Easing( 0, 186, 10, frame_, 0 ), 154, "",
					            8, 8, 8, WNDFLAG_BOX );
					    }
					    else if( mode_ == 3 )
					    {
						    // In `mode_` 3, a window titled with the recipe name shows the dish
						    // clipped inside its box. When `select_` is 3, the plate eases in from
						    // 50 px to the left; for higher values, it is drawn statically.
						    int[] box2 = this.DrawWindow( g, 186, 154, recipe.name_,
						        8, 8, 8, WNDFLAG_BOX );

						    g.ClipRect( box2[WNDRET_BOX_LEFT] + 2, box2[WNDRET_BOX_TOP] + 2, box2[WNDRET_BOX_RIGHT] - box2[WNDRET_BOX_LEFT] - 4, box2[WNDRET_BOX_BOTTOM] - box2[WNDRET_BOX_TOP] - 4, true );

							int xr = 9 * 9;
							int yr = box2[WNDRET_BOX_TOP] + 8;
					        apdat_.resCook_.DrawSeb( g, xr, yr, 0, 0 );
							if( select_ >= 3 )
							{
								if( select_ == 3 )
								{
									apdat_.resPlate_.DrawSeb( g, Graph.Easing( xr - 50, xr, 3, frame_, 50 ), yr, 0, recipe.plate_ );
								}
								else
								{
									apdat_.resPlate_.DrawSeb( g, 0, yr, 0, recipe.plate_);
								}
							}
							// The dish contents appear once `select_` is at least 1 or after frame
							// 5.
							if( select_ >= 1 || frame_ > 5 )
							{
					            apdat_.DrawCooks( g, xr, yr, recipe.cookType_, recipe.contents_, false, -1, 0, false );
							}

						    // `PopClip` closes the clip opened by `ClipRect` above, so the value
						    // rows below are not clipped to the dish area.
						    g.PopClip();
					        int dy = yr + 70 + 7;
					        // The rows are revealed step by step by `select_`: 1 shows taste, 2
					        // shows price, and 3 adds the decorative sprites and continue marker.
					        // Sprite 2 marks a value that exceeds the saved value in
					        // `save_.ints[67]` or `save_.ints[68]`.
					        if( select_ >= 1 )
					        {
					            g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
						        g.DrawString( "美味しさ", box2[WNDRET_BOX_LEFT] + 35, dy, 17 );
					            if( value1_ != 0 )
					            {
							        apdat_.DrawNumImage( g, 76, (long)value1_, box2[WNDRET_BOX_RIGHT] - 35, dy, 0, 4 );
					            }
					            if( value1_ > apdat_.save_.ints[67] )
					            {
                                    apdat_.resCom_.DrawSeb( g, box2[WNDRET_BOX_RIGHT] - 35 + 2, dy + 2, 2 );
					            }
					        }
					        dy += 18;
					        if( select_ >= 2 )
					        {
					            g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
						        g.DrawString( "価格", box2[WNDRET_BOX_LEFT] + 35, dy, 17 );
					            if( value2_ != 0 )
					            {
							        apdat_.DrawMoney( g, box2[WNDRET_BOX_RIGHT] - 35, dy + 1, value2_, 4, 80);
					            }
					            if( value2_ > apdat_.save_.ints[68] )
					            {
                                    apdat_.resCom_.DrawSeb( g, box2[WNDRET_BOX_RIGHT] - 35 + 2, dy + 2, 2 );
					            }
					        }
					        if( select_ >= 3 )
					        {
						        // Both side sprites use the same animation frame, `(frame_ + 5)`
						        // wrapped by the sprite's frame count.
						        apdat_.resGame_.DrawSeb( g, box2[WNDRET_BOX_LEFT] + 5, box2[WNDRET_BOX_BOTTOM], 28, (frame_ + 5) % apdat_.resGame_.seb[28].GetMaxFrame() );
						        apdat_.resGame_.DrawSeb( g, box2[WNDRET_BOX_RIGHT] - 5, box2[WNDRET_BOX_BOTTOM], 28, (frame_ + 5) % apdat_.resGame_.seb[28].GetMaxFrame() );
					        }
						    if( select_ >= 3 )
						    {
						        apdat_.resCom_.seb[27].Draw( g, 120 , box[WNDRET_BOX_BOTTOM] + 3, apdat_.resCom_.img, -1 );
						        apdat_.resCom_.seb[27].Frame();
						    }
					    }
				    }
				    finally
				    {
				        y_ = mainY;
					    g.PopOrigin();
					    g.EndGLRender(false);
					}
				}

				// 画面に触れる
				surface.GameView.AddTouch( 2 );
			}

			else if( type_ == 28 )
			{
			    // This window lets the player pick developers. `DrawCharacterList` draws the
			    // current tab of candidates from `list1_`, with `list2_` holding a per-entry flag;
			    // the totals and requirement rows follow below.
			    string title = "開発者の選択";
				int[] box = this.DrawWindow( g, 218, 186, title, 8, 24, 21, WNDFLAG_BOX, page_, tabs_.Length );
                int cx = box[WNDRET_BOX_LEFT] + 10;
                int cy = GetBoxHeaderY( box[WNDRET_BOX_TOP] );

				int mode = tabs_[page_];
				
				DrawCharacterList( g, box, mode, list1_, 5, list2_ );

                cx = box[WNDRET_BOX_LEFT] + 5;
				cy = box[WNDRET_BOX_BOTTOM] - 16 - 16 - 5;

			    // `ary` collects the ids from `list1_` whose `list2_` flag is 1. The combined cook
			    // and judge power of that selection is computed from it.
			    bririlin.unity.util.FastVector ary = new bririlin.unity.util.FastVector();
			    for( int i = 0; i < list2_.Length; i++ )
			    {
			        if( list2_[i] == 1 )
			        {
			            ary.AddElement( new JInteger( list1_[i] ) );
			        }
			    }
			    int cookPower = apdat_.GetCookPower(ary);
			    int judgePower = apdat_.GetJudgePower(ary);

				g.SetColor( main.AppData.COLOR_RULED_LINE );
			    g.DrawLine( box[WNDRET_BOX_LEFT] + 2, cy, box[WNDRET_BOX_RIGHT] - 3, cy, 1 );
				cy += 3;
				g.SetColor( 60, 100, 200 );
			    g.DrawString( LF("10,,+1"), "計", cx + 1, cy, 17 );
				g.SetColor( main.AppData.COLOR_RULED_LINE );

				if( Jp() )
				{
					g.DrawLine( cx + 14, cy - 3, cx + 14, cy - 4 + 18, 1 );
				}
				else
				{
					g.DrawLine( cx + 30, cy - 3, cx + 30, cy - 4 + 18, 1 );
				}
			    g.SetColor( 30, 30, 30 );
			    // The selected count, `Sum(list2_)`, and `value1_` are passed together in one
			    // tab-joined string as the two values for the "<0> / <1> 人" text.
			    g.DrawString( LF("10,,+1"), LT("<0> / <1> 人", ""+main.AppData.Sum(list2_) + "\t" + value1_), cx + 102 - 3, cy, 4 );

				g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
			    for( int i = 0; i < data.Character.TRIAL_STATUS.Length; i++ )
			    {
				    int stat = data.Character.TRIAL_STATUS[i];
				    // Status columns are 40 px apart and right-aligned, with the last one 10 px
				    // inside the right edge. For example, with 2 statuses, column 0 sits at right
				    // minus 50 and column 1 at right minus 10. Status 1 shows cook power, status 2
				    // shows judge power, and a ruled line is drawn 30 px left of each column.
				    int x = box[WNDRET_BOX_RIGHT] - 10 - (data.Character.TRIAL_STATUS.Length - i - 1) * 40;
                    g.SetColor( 30, 30, 30 );
				    if( stat == 1 )
				    {
				        g.DrawString( LF("10,,+1"), JString.ValueOf(cookPower), x, cy, 4 );
				    }
				    if( stat == 2 )
				    {
				        g.DrawString( LF("10,,+1"), JString.ValueOf(judgePower), x, cy, 4 );
				    }

					g.SetColor( main.AppData.COLOR_RULED_LINE );
					g.DrawLine( x - 30, cy - 3, x - 30, box[WNDRET_BOX_BOTTOM] - 3, 1 );
			    }

				cy += 14;

				g.SetColor( main.AppData.COLOR_RULED_LINE );
			    g.DrawLine( box[WNDRET_BOX_LEFT] + 2, cy, box[WNDRET_BOX_RIGHT] - 3, cy, 1 );
				cy += 3;
				g.SetColor( 60, 100, 200 );
			    g.DrawString( LF("10,,+1"), recipe_.name_, cx + (box[WNDRET_BOX_RIGHT] - 10 - 40 - 30 - cx) / 2, cy, 2 );

			    // The second row compares the main ingredient of `recipe_` against the selection.
			    // In column 0, `cookDifficulty_` turns red when `cookPower` falls short of it.
			    // Other columns draw sprite frame `judgeDifficulty_`, shifted 2 px in the non-`Jp`
			    // layout when that value is 5.
			    data.IngredientData ing = recipe_.GetMainIngredientData();
			    for( int i = 0; i < data.Character.TRIAL_STATUS.Length; i++ )
			    {
				    int x = box[WNDRET_BOX_RIGHT] - 10 - (data.Character.TRIAL_STATUS.Length - i - 1) * 40;
			        g.SetColor( 30, 30, 30 );
			        if( i == 0 )
			        {
				        if( cookPower < ing.cookDifficulty_ )
				        {
				            g.SetColor( 255, 0, 0 );
				        }
				        g.DrawString( LF("10,,+1"), JString.ValueOf(ing.cookDifficulty_), x, cy, 4 );
			        }
			        else
			        {
						apdat_.resCom_.DrawSebAnchor( g, x + (!Jp() && ing.judgeDifficulty_ == 5 ? 2 : 0), cy + 11, 76, ing.judgeDifficulty_, 68 );
			        }
			    }

			    cy = GetBoxFooterY( box[WNDRET_BOX_BOTTOM] );

				g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
			    g.DrawString( "調理を行う人を選んでください", 120, cy, 2 );
			}
            else
            {
                // Window types not matched above are drawn by `_draw3`.
                _draw3(g);
            }
		}
    }
}
