/*
 * Draws one of six sub-window layouts into the shared Graphics, picked by type_: contest details,
 * ingredient level-up, cook level-up, recommended dishes, facility quality ranking, and a
 * description box. Each branch reads state held in SubForm fields that other code sets before
 * drawing, such as list1_, list2_, list3_, ary1_, mode_, frame_, frame2_, select_ and
 * scrollValue_. The meaning of list1_ and list2_ changes with type_. Branches that need input
 * register touch regions through surface.GameView.AddTouch during the draw itself, so touches only
 * exist after a frame has been drawn.
 */
using bririlin.unity.graph;
using bririlin.unity.m3d4.util3d;
using bririlin.unity.ui;

using data;
using game;
using main;
using java.util;

using Graphics = bririlin.unity.ui.Graphics;
using JString = java.lang.JString;

namespace form
{
	/// <summary>
	/// サブウィンドウ用クラス
	/// </summary>
	public partial class SubForm : MyFormBase
	{
		/// <summary>
		/// Renders the active window for type_. Any type_ not matched by a branch draws nothing.
		/// Some branches also change state while drawing: they advance ary1_ particles, increment
		/// list2_ entries, or assign typed fields from object_.
		/// </summary>
		private void _draw7(Graphics g)
		{
			if (type_ == TYPE_CONTEST_INFO)
			{
				// コンクール選択
				int[] rect = DrawWindow(g, 218, 186, "コンクールの選択", 8, 24, 21, WNDFLAG_BOX, page_, list1_.Length);

				// This value is overwritten before it is read. The header y is fetched again at
				// the contest-name step.
				int y = GetBoxHeaderY(rect[WNDRET_BOX_TOP]);

				// In this branch list1_ holds contest indices in display order, and page_ selects
				// the one shown.
				ContestData cd = apdat_.contestData_[list1_[page_]];

				// The box scrolls through two pages, which are the criteria page and the
				// judge-profile page. scrollValue_ selects the page below.
				DrawScroll(g, rect, 2, 1, 0, 131072);

				// コンクール名
				y = GetBoxHeaderY(rect[WNDRET_BOX_TOP]);
				g.SetColor(30, 30, 30);
				g.DrawString(cd.name_, 120, y, Graphics.HCENTER);
				if (cd.new_)
				{
					// 新規
					apdat_.resCom_.DrawSeb(g, rect[WNDRET_BOX_LEFT],y+2,20);
				}

				// Here list2_ is indexed by contest id, not by page. The entry goes up by one on
				// every call that draws this contest.
				list2_[cd.id_] = list2_[cd.id_] + 1;

				y = rect[WNDRET_BOX_TOP] + 12;

				if (scrollValue_ == 0) // 1ページ目：要項
				{
					int rank_y = y + 5;

					apdat_.resCom_.DrawSeb(g, rect[WNDRET_BOX_LEFT]+10, rank_y-1, 15);

					int rank_num = 5;
					// Each icon stands for two levels. Levels up to 10 use five icons, and higher
					// levels use six. Icon i is full when 2i+1 < level and half when 2i+1 ==
					// level. For example, level 3 gives icon 0 full (1<3), icon 1 half (3==3) and
					// the rest empty.
					if (cd.level_ <= (rank_num*2))
					{
						for (int i = 0; i < rank_num; i++)
						{
							int se = 0;
							if (i*2+1 < cd.level_)
							{
								se = 1;
							}
							else if (i*2+1 == cd.level_)
							{
								se = 2;
							}
							// The empty frame 0 is drawn first and the state frame se on top of
							// it. With five icons, x runs from 50 for i=0 to 102 for i=4 in 13px
							// steps, so the row ends at the same point.
							apdat_.resCom_.DrawSeb(g, 115-(rank_num-i-1)*13-13,rank_y+11-13,31,0);
							apdat_.resCom_.DrawSeb(g, 115-(rank_num-i-1)*13-13,rank_y+11-13,31,se);
						}
					}
					else
					{
						rank_num = 6;
						for (int i = 0; i < rank_num; i++)
						{
							int se = 0;
							if (i*2+1 < cd.level_)
							{
								se = 1;
							}
							else if (i*2+1 == cd.level_)
							{
								se = 2;
							}
							// With six icons the row starts at x=53 and steps 12px, which fits the
							// extra icon.
							apdat_.resCom_.DrawSeb(g, 66+(i)*12-13,rank_y+11-13,31,0);
							apdat_.resCom_.DrawSeb(g, 66+(i)*12-13,rank_y+11-13,31,se);
						}
					}

					g.SetColor(60, 100, 200);
					g.DrawString(LF(",-3"), "賞金", 125, rank_y, Graphics.LEFT | Graphics.TOP);
					g.SetColor(30, 30, 30);
					g.DrawString(YEN(cd.prize_), rect[WNDRET_BOX_RIGHT]-10, rank_y, Graphics.RIGHT);

					int ridge_y=rank_y+28;

					g.SetColor(60, 100, 200);
					g.DrawString("審査の基準", rect[WNDRET_BOX_LEFT]+15, ridge_y, Graphics.LEFT | Graphics.TOP);
					ridge_y+=14;

					g.SetColor(AppData.COLOR_RULED_LINE);
					// This frame encloses both the judges row and the 2x2 criteria grid drawn
					// below, about 37px tall.
					g.DrawRectPoint(rect[WNDRET_BOX_LEFT]+10,ridge_y,rect[WNDRET_BOX_RIGHT]-10-1,ridge_y+37-1);

					// 審査員
					for (int i = 0; i < cd.judge_.Length; i++)
					{
						// Judges are laid out left to right at 20px spacing, with the first one
						// 60px in from the box's right edge.
						apdat_.DrawHuman(g, rect[WNDRET_BOX_RIGHT] - 15 - 40 - 5 + i*20, ridge_y+4, 12, 0, cd.judge_[i]);
					}

					// When state_ is 2, the criteria grid and explanation are replaced by the
					// conquered message. The entry controls further down are skipped too.
					if (cd.state_ == 2) // 制覇済み
					{
						// 制覇しました
						g.SetColor(60, 100, 200);
						g.DrawString("このコンクールは制覇しました", 120, ridge_y+21, Graphics.HCENTER);
						apdat_.resCom_.DrawSeb(g, 120, ridge_y+17, 85);
					}
					else
					{

						//////////////////////////////////////////////////

						// 要項（評価基準）

						g.DrawLine(rect[WNDRET_BOX_LEFT] + 10,ridge_y+18,
							rect[WNDRET_BOX_RIGHT]-12,ridge_y+18,1);
						// The horizontal and vertical lines split the frame into the four cells of
						// the criteria grid.
						g.DrawLine(120,ridge_y,120,ridge_y+35,1);

						for (int i = 0; i < 4; i++)
						{
							// The inner span is divided into two columns, and i%2 picks the
							// column. i/2 picks the row, 18px apart, so elements 0 and 1 share the
							// top row.
							int[] rect12 = apdat_.GetEvenlyDivisionArea(rect[WNDRET_BOX_LEFT]+15, rect[WNDRET_BOX_RIGHT]-15, 5, (i % 2), 2);

							int ry = ridge_y+4 + (i/2)*18;
							g.SetColor(60, 100, 200);
							g.DrawString(LF("10,,+1"), Recipe.ELEMENTNAME[i], rect12[0], ry, Graphics.LEFT | Graphics.TOP);
							// The stars start 29px after the column's left edge. They are then
							// moved to the midpoint of the remaining span, less 22px, which is
							// about half of three 15px stars.
							int rrx = rect12[0] + 24 + 5; rrx = rrx + (rect12[1] - rrx) / 2 - 22;
							if (Jp() == false) {
							rrx += 5;}
							for (int j = 0; j < 3; j++) {
								int se = 0;
								// judgeCriterion_[i] gives how many of the three stars are filled.
								// A value of 2 draws two filled stars and one empty one.
								if (j < cd.judgeCriterion_[i]) {
									se = 1;
								}
								apdat_.resCom_.DrawSeb(g, rrx + j * 15, ry+1, 45, se);
							}
						}

						// 説明文
						y = rect[WNDRET_BOX_BOTTOM] - 18;
						g.DrawString2(LF("10,,+1"), cd.explain_, 120, y, Graphics.HCENTER);

					}

					//////////////////////////////////////////////////

					// 応募状況
					y = GetBoxFooterY(rect[WNDRET_BOX_BOTTOM]);
					if (cd.state_ != 2)
					{
						// save_.ints[40] holds the id of the contest already entered, or -1 when
						// none. A match with this contest shows the countdown from ints[38].
						// Otherwise the name of the other contest is shown.
						if (apdat_.save_.ints[40] != -1)
						{
							if (apdat_.save_.ints[40] == cd.id_)
							{
								// A countdown of 0 uses the held-today text instead of a month
								// count.
								if (apdat_.save_.ints[38] == 0)
								{
									g.SetColor(60, 100, 200);
									TextLayout.Draw(LF("10"), g, "本日開催されます", rect[WNDRET_LEFT] + 5, y,
										rect[WNDRET_WIDTH] - 10, 12, g.GetColor(), 0, 34);
								}
								else
								{
									g.SetColor(60, 100, 200);
									TextLayout.Draw(LF("10"), g, LT("<0>ヶ月後に開催されます", apdat_.save_.ints[38]),
										rect[WNDRET_LEFT] + 5, y, rect[WNDRET_WIDTH] - 10, 12, g.GetColor(), 0, 34);
								}
							}
							else
							{
								// 別のコンクールへ出場予定
								ContestData entryContest = apdat_.contestData_[apdat_.save_.ints[40]];
								g.SetColor(60, 100, 200);
								TextLayout.Draw(LF("10"), g, LT("<0>へ出場予定", entryContest.name_),
									rect[WNDRET_LEFT] + 5, y, rect[WNDRET_WIDTH] - 10, 12, g.GetColor(), 0, 34);
							}
						}
						else if (apdat_.save_.ints[39] == 0)
						{
							// 出場可能なスタッフ数
							int staffCount = 0;
							for (int i = 0; i < apdat_.staves_.elementCount; i++)
							{
								Character staff = (Character)(apdat_.staves_.elementData[i]);
								// Only staff whose state_ is 1 are counted as able to enter.
								if (staff.state_ == 1)
								{
									staffCount++;
								}
							}
							// With no eligible staff, the button is drawn grey. Its touch region
							// is still registered either way.
							if (staffCount == 0)
							{
								g.SetColor(128, 128, 128);
							}
							else
							{
								g.SetColor(30, 30, 30);
							}
							int[] rect2 = DrawCommand(g, "応募する", 120, y, Graphics.HCENTER, true, 10, true);
							surface.GameView.AddTouch(g, 2, rect2[0], rect2[1], rect2[2], rect2[3]);
						}
						else
						{
							g.SetColor(60, 100, 200);
							TextLayout.Draw(LF("10"), g, LT("<0>ヶ月後に応募可能になります", apdat_.save_.ints[39]),
								rect[WNDRET_LEFT] + 5, y, rect[WNDRET_WIDTH] - 10, 12, g.GetColor(), 0, 34);
						}
					}
				}
				else if (scrollValue_ == 1) // 2ページ目：審査員プロフ
				{

					// Page 2 lists each judge in a row 41px tall. That is 16 plus 18 before the
					// separator line and 7 after it.
					y=rect[WNDRET_BOX_TOP] + 9;

					for (int i = 0; i < cd.judge_.Length; i++)
					{
						Character chara = apdat_.characters_[cd.judge_[i]];
						int lx = rect[WNDRET_BOX_LEFT] + 10 + 15;
						apdat_.DrawHuman(g, lx, y + 27, 8, 0, chara.id_);
						lx += 25;
						g.SetColor(30, 30, 30);
						g.DrawString(LF("10,-10,+1"), chara.name_, lx, y + 8, Graphics.LEFT | Graphics.TOP);

						g.SetColor(60, 100, 200);
						g.DrawString(LF("10,,+1"), Character.AGE[chara.age_], rect[WNDRET_BOX_RIGHT] - 10, y + 8, Graphics.RIGHT);

						// 性別
						if (chara.gender_ == 0){
							g.SetColor(0, 0, 255);
						}
						else{
							g.SetColor(255, 0, 0);
						}
						g.DrawString(LF("10,,+1"), Character.GENDER[chara.gender_], rect[WNDRET_BOX_RIGHT] - 10
							- 36, y + 8, Graphics.RIGHT);

						// The loop stops after the last judge so that no separator is drawn under
						// the final row.
						if (i == cd.judge_.Length - 1) {
							break;
						}

						y+=16;

						y += 18;
						g.SetColor(AppData.COLOR_RULED_LINE);
						g.DrawLine(rect[WNDRET_BOX_LEFT], y, rect[WNDRET_BOX_RIGHT] - 1, y, 1);
						y += 7;
					}

					y = GetBoxFooterY(rect[WNDRET_BOX_BOTTOM]);
					g.SetColor(60, 100, 200);
					g.DrawString(LF("10,,+1"), "審査員と料理の相性により高評価", 120, y, Graphics.HCENTER);

					}

				/////////////////////////////

			}
			else if (type_ == TYPE_LEVELUP_INGREXEC)
			{
				// レベルアップ画面：素材
				int[] rect = DrawWindow(g, 218, 156, "レベルアップ", 8, 24, 21, WNDFLAG_BOX);
				int y = GetBoxHeaderY(rect[WNDRET_BOX_TOP]);

				// 素材名
				g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
				g.DrawString(ingredient_.name_, 120, y, Graphics.HCENTER);

				// 料理型
				int cook_anchor_x = 120;
				// Despite the name, cook_anchor_y is used as an x coordinate. It sits midway
				// between the box's left edge and x=120, then moves 39px left.
				int cook_anchor_y = rect[WNDRET_BOX_LEFT]+(cook_anchor_x-rect[WNDRET_BOX_LEFT])/2 - 39;
				int cook_anchor_t = rect[WNDRET_BOX_TOP]+10;
				apdat_.resCook_.DrawSeb(g, cook_anchor_y, cook_anchor_t, 0, 0);
				int cook_x = cook_anchor_y+2;
				int cook_y = cook_anchor_t+2;

				int cook_border=72;
				int cook_width=64;

				int cook_num=0;
				// Counts cook types that use this ingredient and have state_ 1. The count sets how
				// many slots the layout below divides into.
				for (int i=0; i < apdat_.cookTypeData_.Length; i++)
				{
					if (ingredient_.CheckUse(i) && apdat_.cookTypeData_[i].state_ == 1)
					{
						cook_num++;
					}
				}

				int j=apdat_.cookTypeData_.Length-1;
				int j2=0;
				// Walks cook types from the last index down, skipping those the ingredient can't
				// use or whose state_ is 0. j2 counts the ones drawn so far.
				for (; j >= 0; j--)
				{
					if (ingredient_.CheckUse(j) == false)
					{
						continue;
					}
					if (apdat_.cookTypeData_[j].state_ == 0)
					{
						continue;
					}
					// The x slot is cook_num-j2-1 and the y slot is j2, so drawn items form a
					// diagonal. With three items the first is at x slot 2 and y slot 0, the next
					// at 1,1 and the last at 0,2.
					int[] rect2 = apdat_.GetEvenlyDivisionArea(cook_x + 10,
						cook_x + cook_border - 10, 0, cook_num - j2 - 1, cook_num);
					int rx = rect2[0] + (rect2[1] - rect2[0])/2;
					rect2 = apdat_.GetEvenlyDivisionArea(cook_y + 15, cook_y + cook_width - 20,
						0, j2, cook_num);
					int ry = rect2[0] + (rect2[1] - rect2[0])/2;

					if(j==2){
						rx+=2;//2016/10/13パン型が重なって見えにくいので修正。
					}

					// This builds a two-row member table holding only this ingredient's id, in the
					// row for its type_. DrawCooks then shows the dish made from this ingredient
					// alone.
					int[][] tmp_members = JTool.MakeArray<int[][]>(new int[]{2, 0});
					tmp_members[ingredient_.type_] = new int[]{ingredient_.id_};
					apdat_.DrawCooks(g, rx, ry, j, tmp_members, true, -1, 0, true);

					j2++;
				}

				if (mode_ == 0 || mode_ == 1)
				{
					int[] area = apdat_.resCom_.seb[16].GetSprite(0, 0);
					// The sprite stays visible for the first 15 frames of frame2_. After that it
					// blinks in 8-frame halves: frame2_ 15–22 hidden, 23–30 shown, and so on.
					if ((frame2_ < 15) || ((((frame2_-15)/8) % 2) == 1))
					{
						// The visible height grows 2px per frame from frame2_ 2, capped at the
						// sprite height area[5]. The centred source and destination offsets make
						// it open from the middle outward.
						int rrh=AppData.Clamp((frame2_-2)*2, 0, area[5]);
						if (rrh > 0) {
							g.DrawImage(apdat_.resCom_.img[area[1]], cook_x + cook_border / 2 - (area[4])/2,
								cook_y+30+(area[5]-rrh)/2,
								area[2], area[3] + (area[5] - rrh)/2,
								area[4], rrh);
						}
					}
				}
				else
				{
					int dx=cook_x + cook_border/2-5;
					int dy=cook_y + 30;

					// The label shows the level after the level-up, which is the current level
					// plus one.
					int rlv=ingredient_.level_+1;

					// The number slides up from 20px below and settles at frame_ 10. The 14px clip
					// band hides the part still below the line.
					int frame2=AppData.ClampMin(20-frame_*2,0);

					g.SetClip(0,dy-1,240,14);
					apdat_.resCom_.DrawSebAnchor(g,dx,dy+11+frame2,15,68);
					// A new level of 30 or more shows a fixed sprite frame instead of the digits.
					if (rlv >= 30)
					{
						apdat_.resCom_.DrawSebAnchor(g,dx+15,dy+11+frame2,17,
							69);
					}
					else
					{
						apdat_.DrawNumImage(g, 24, rlv, dx + 15, dy+11+frame2, 0,
							69);
					}
					g.ClearClip();
				}

				int frame_eleraib=18;
				int aminestep=0;
				if (mode_ >= 2)
				{
					// In modes 2 and up, both side animations cycle through sprite 28, offset by
					// 18 frames. In modes 0 and 1 they stay on frame 0.
					aminestep=(frame_+frame_eleraib)%apdat_.resGame_.seb[28].GetMaxFrame();
				}

				apdat_.resGame_.DrawSeb(g,cook_x-1,cook_y+cook_width+6,28,aminestep);
				apdat_.resGame_.DrawSeb(g,cook_x+cook_border+4,cook_y+cook_width+6,28,aminestep);

				//////////////////////
				int xx4=120+5;
				int yy4=cook_anchor_t+3;
				for (int i = 0; i < ingredient_.elements_.Length; i++)
				{
					int rheight1=0;
					// rheight1 sets where each delta sits within its 14px clip. At -40 in mode 0
					// it is fully hidden. In mode 1 row i slides in and reaches 0 when frame_ is
					// 11+16i. Row 0 lands at frame 11, row 1 at 27.
					if (mode_ == 0)
					{
						rheight1 = -40;
					}
					else if (mode_ == 1)
					{
						rheight1 = AppData.ClampMax(10-32*(i+1)+frame_*2,0);
					}
					g.SetColor(60, 100, 200);
					g.DrawString(LF(",-5"), Recipe.ELEMENTNAME[i], xx4, yy4, Graphics.LEFT | Graphics.TOP);
					g.SetColor(30, 30, 30);
					g.DrawString(LF(",+2"), JString.ValueOf(ingredient_.elements_[i]), rect[WNDRET_BOX_RIGHT]-35, yy4, Graphics.RIGHT);
					// In this branch list1_ holds the change for each element. Zero is shown as
					// "+0" in the neutral colour.
					int list2_i=list1_[i];
					string ls=JString.ValueOf(list2_i);
					if(list2_i>=0){
						ls="+"+ls;
					}
					if (list2_i < 0)
					{
						g.SetColor(255, 0, 0);
					}
					else if (list2_i > 0)
					{
						g.SetColor(0, 0, 255);
					}
					else
					{
						g.SetColor(30, 30, 30);
					}
					//増減値
					g.SetClip(0,yy4-1,240,14);
					g.DrawString(ls, rect[WNDRET_BOX_RIGHT]-35+6, yy4+rheight1, Graphics.LEFT | Graphics.TOP);
					g.ClearClip();

					yy4+=18;
				}

				if (mode_ == 2)
				{
					y = GetBoxFooterY(rect[WNDRET_BOX_BOTTOM]);
					int[] rect3 = DrawCommand(g, "了解", 120, y, Graphics.HCENTER, true, 10, true);
					surface.GameView.AddTouch(g, 2, rect3[0], rect3[1], rect3[2], rect3[3]);
				}
			}
			else if (type_ == TYPE_LEVELUP_COOKEXEC)
			{
				// レベルアップ画面：料理
				int[] rect = DrawWindow(g, 218, 168, "レベルアップ", 8, 24, 21, WNDFLAG_BOX);
				int yy = GetBoxHeaderY(rect[WNDRET_BOX_TOP]);

				// 料理人名
				g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
				g.DrawString(chara_.name_, 120, yy, Graphics.HCENTER);

				// 料理人画像
				int cook_xx = 120;
				int cook_xxx = rect[WNDRET_BOX_LEFT]+(cook_xx-rect[WNDRET_BOX_LEFT])/2 - 30;
				int cook_yy = rect[WNDRET_BOX_TOP]+10;

				int x2 = cook_xxx+30;
				int y2 = cook_yy+53;
				apdat_.resGame_.DrawSeb(g,x2,y2,30,0);

				int eye=1;
				if(mode_==2){
					// In mode 2 the eye frame switches between 1 and 0 every two frames.
					eye=(1+frame_/2)%2;
				}

				if (mode_ == 0)
				{
					apdat_.DrawHuman(g, x2, y2, 7, 0, chara_.id_);
					if (frame_ > 5)
					{
						apdat_.DrawFukidashi(g,
							x2, y2 - 29 - Graph.Easing(0, 3, 3, frame_ - 5, 50), 18, 0);
					}
				}
				else if (mode_ == 1) {

					// Mode 1 holds pose 7 for 5 frames and uses pose 81 with extra arguments until
					// frame 15. After that it uses plain pose 81.
					if (frame_ < 5)
					{
						apdat_.DrawHuman(g,x2,y2,7,0,chara_.id_);
					}
					else if(frame_ < 15)
					{
						apdat_.DrawHuman(g,x2,y2,81,0,chara_.id_,0,-1,3);
					}
					else
					{
						apdat_.DrawHuman(g,x2,y2,81,0,chara_.id_);
					}
				}
				else if(mode_==2){
					apdat_.DrawHuman(g,x2,y2,81,eye,chara_.id_);
				}
				else if(mode_==3){
					apdat_.DrawHuman(g,x2,y2,81,eye,chara_.id_);
				}
				else if(mode_==4){
					apdat_.DrawHuman(g,x2,y2,83,apdat_.GetBodyFrame(83,frame_),chara_.id_);
					apdat_.DrawFukidashi(g,
						x2, y2 - 29 - Graph.Easing(0, 3, 3, frame_ - 5, 50), 19, 0);
				}

				// 目(前)
				if(mode_==2){
					apdat_.resGame_.DrawSeb(g,x2,y2,30,2+eye);
					apdat_.resBody_.DrawSeb(g,x2,y2,81,eye,2);
				}
				else if(mode_<2){
					apdat_.resGame_.DrawSeb(g,x2,y2,30,2);
				}
				else if(mode_==3){

					apdat_.resGame_.DrawSeb(g,x2,y2,30,1);

					if(eye!=-1)
						apdat_.resBody_.DrawSeb(g,x2,y2,81,eye,2);

					// Sprite 68 plays once. It stops being drawn once frame_ passes its last
					// frame.
					if(frame_<apdat_.resCom_.seb[68].GetMaxFrame())
					apdat_.resCom_.DrawSeb(g,x2+5,y2-4,68, frame_);
				}
				else if(mode_==4){
					apdat_.resGame_.DrawSeb(g,x2,y2,30,1);
				}

				// Each ary1_ entry is [angle, step]. A particle is drawn (step+1)*8px from a point
				// near the figure, along that angle. Walking the list backwards keeps
				// RemoveElementAt from skipping the next entry.
				if(ary1_.elementCount>0)
				for (int i = ary1_.elementCount-1; i >= 0; i--)
				{
					int[] rect2=(int[])(ary1_.elementData[i]);
					int x3=x2+6+(int)(FastMath.Sin(rect2[0])*(rect2[1]+1)*8);
					int y3=y2-3+(int)(FastMath.Cos(rect2[0])*(rect2[1]+1)*-8);

					apdat_.resCom_.DrawSeb(g,x3,y3,51,0);
					rect2[1]++;
					//5マス進むと消える
					if(rect2[1]>4){
						ary1_.RemoveElementAt(i);
					}
				}

				cook_xx = cook_xx+5;
				cook_yy = cook_yy+3;
				for (int i = 0; i < chara_.status_.Length; i++)
				{
					g.SetColor(60, 100, 200);
					g.DrawString(LF(",-6"), Character.STATUSNAME[i], cook_xx, cook_yy, Graphics.LEFT | Graphics.TOP);
					g.SetColor(30, 30, 30);
					g.DrawString(JString.ValueOf(chara_.status_[i]), rect[WNDRET_BOX_RIGHT]-35, cook_yy,
						Graphics.RIGHT);

					// list2_ holds the change for each status here. Unlike the ingredient view, a
					// zero change draws nothing.
					int rinc=list2_[i];
					if(rinc!=0){
						string rs=JString.ValueOf(rinc);
						if(rinc>0){
							rs="+"+rs;
						}
						if (rinc < 0)
						{
							g.SetColor(255, 0, 0);
						}
						else if (rinc > 0)
						{
							g.SetColor(0, 0, 255);
						}
						else
						{
							g.SetColor(30, 30, 30);
						}
						int rx1=rect[WNDRET_BOX_RIGHT]-35+6;
						// While list3_[i] is nonzero, the delta's x is shifted by an easing value
						// between -4 and 0.
						if(list3_[i]!=0){
							rx1+=Graph.Easing(-4,0,2,list3_[i]-1,50);
						}

						g.DrawString(rs, rx1, cook_yy, Graphics.LEFT | Graphics.TOP);
					}
					cook_yy+=18;
				}

				if (mode_ == 3 || mode_ == 4) {
					yy = rect[WNDRET_BOX_BOTTOM] - 18;
					int ry=0;
					// 結果
					if (mode_ == 3) {
						// In mode 3 the salary line slides up from 14px below and settles at
						// frame_ 7. In mode 4 it is drawn in place.
						ry=AppData.ClampMax(-14+frame_*2,0);
					}
					g.SetClip(0,yy-1,240,14);
					g.SetColor(30, 30, 30);
					// The last list1_ entry is the salary increase. The new salary is the current
					// money_ plus that value, and the two amounts are passed to LT tab-separated.
					g.DrawString(LT("月給 <0> → <1>", YEN(chara_.money_)+"\t"+YEN(chara_.money_ + list1_[list1_.Length-1])), 120, yy+ry,
						Graphics.HCENTER);
					g.ClearClip();
				}
				else
				{
					g.SetColor(60, 100, 200);
					g.DrawString(LT("修行を積んで Lv.<0> になります", (chara_.level_+1)), 120, cook_yy, Graphics.HCENTER);
				}
				if (mode_ == 4)
				{
					yy = GetBoxFooterY(rect[WNDRET_BOX_BOTTOM]);
					int[] rect2 = DrawCommand(g, "了解", 120, yy, Graphics.HCENTER, true, 10, true);
					surface.GameView.AddTouch(g, 2, rect2[0], rect2[1], rect2[2], rect2[3]);
				}
			}
			else if (type_ == TYPE_ENDORSE)
			{
				// おすすめ料理
				int[] rect = DrawWindow(g, 218, 154, "おすすめ料理", 8, 24, 21, WNDFLAG_BOX);
				int y = GetBoxHeaderY(rect[WNDRET_BOX_TOP]);

				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("おすすめ料理を優先して流します", 120, y, Graphics.HCENTER);

				y = rect[WNDRET_BOX_TOP] + 10;

				int marginx=2;

				// Exactly two dishes get a 12px gap instead of 2px.
				if(list1_.Length==2){
					marginx=12;
				}

				// Cell width is the inner width split evenly, minus the gaps, then capped at 78px.
				// Cell height is the width capped at 70px.
				int wy=(rect[WNDRET_BOX_WIDTH]-12)/list1_.Length-marginx*(list1_.Length-1);

				int wy2=62;
				wy=AppData.ClampMax(wy,78);
				wy2=AppData.ClampMax(wy,70);

				// Centres the row of cells on x=120. Two 78px cells with a 12px gap span 168px, so
				// x starts at 36.
				int x=120 - (wy*list1_.Length+(marginx)*(list1_.Length-1))/2;

				int yy3=-1;

				for(int i=0;i < list1_.Length;i++){
					apdat_.DrawCookBg(g,x,y,wy,wy2);

					if (select_ == i)
					{
						g.SetRenderMode(1, 128, 128);
						g.SetColor(0, 255, 255);
						g.FillRect(x+3, y+3, wy-6, wy2-6);
						g.SetRenderMode(0, 255, 0);
					}

					// The touch value is the cell index ORed with 131072, so the handler can
					// recover which dish was tapped.
					surface.GameView.AddTouch(g, 3, x+3, y+3, wy-6, wy2-6,
						131072 | i);

					Recipe recipe = apdat_.endorse_[list1_[i]];
					g.SetClip(x+3, y+3, wy-6, wy2-6);
					// The offsets centre a 78x70 dish drawing in the cell. They go negative in a
					// smaller cell, where the clip crops the edges.
					int ref_xx=(wy-78)/2;
					int ref_yy=(wy2-70)/2;
					if (recipe != null){
						apdat_.DrawCooks(g, x+ref_xx, y+ref_yy, recipe.cookType_, recipe.contents_, false,
							recipe.plate_, 0, false);
						}
					if (select_ == i)
					{
						// yy3 remembers the selected cell's x for the decoration drawn after the
						// loop. It stays -1 if no cell matches select_.
						yy3=x;
					}
					g.ClearClip();

					if (recipe != null && recipe.CheckBestSeason())
					{
						if(Jp()){
						apdat_.resCom_.DrawSeb(g,x+1, y+1, 62);
						}
						else{
							apdat_.resCom_.DrawSeb(g,x+1, y+1, 62,loopCounter_ / 10 % 2);
						}
					}
					x+=wy+marginx;
				}

				//飾りっぽく
				apdat_.resCom_.DrawSeb(g, yy3+wy+2, y+20, 6);


				y = GetBoxFooterY(rect[WNDRET_BOX_BOTTOM]);
				g.SetColor(30, 30, 30);
				// A list1_ value of -1 means the selected slot has no endorse_ index. In that case
				// no footer text is drawn.
				if(list1_[select_] != -1)
				{
					Recipe recipe = apdat_.endorse_[list1_[select_]];
					if (recipe == null)
					{
						g.DrawString("決定キーで設定します", 120, y, Graphics.HCENTER);
					}
					else
					{
						g.DrawString(LF("10,,+1"), recipe.name_, rect[WNDRET_BOX_LEFT]+(rect[WNDRET_BOX_RIGHT]-118-rect[WNDRET_BOX_LEFT])/2, y,
							Graphics.HCENTER);
						g.SetColor(60, 100, 200);
						g.DrawString(LF("10,,+1"), "美味しさ", rect[WNDRET_BOX_RIGHT] - 68, y,
							Graphics.RIGHT);
						apdat_.DrawNumImage(g, 76, recipe.qualityRank_, rect[WNDRET_BOX_RIGHT] - 46, y,
							0, Graphics.RIGHT);
						int price = recipe.GetPrice();
						// The price colour frame depends on whether the recipe is in its best
						// season. The last argument is true when the price is below 10000.
						apdat_.DrawMoney(g, rect[WNDRET_BOX_RIGHT], y+1, price, Graphics.RIGHT,
							(recipe.CheckBestSeason() ? 39 : 80), (price < 10000));
					}
				}
			}
			else if (type_ == TYPE_FACILITY_TOP10)
			{
				// 施設人気ランキングTOP10
				int flag = WNDFLAG_BOX;
				int[] rect = DrawWindow(g, 218, 186, "品質ﾗﾝｷﾝｸﾞ", 8, 24, 21, flag);
				int x = rect[WNDRET_BOX_LEFT] + 10;
				int y = GetBoxHeaderY(rect[WNDRET_BOX_TOP]);

				DrawScroll(g, rect, ary1_.elementCount, 7, 0, 131072);

				// タイトル
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("品質の高い施設TOP10", 120, y, Graphics.HCENTER);

				y = rect[WNDRET_BOX_TOP] + 7;
				// Seven rows are drawn from scrollValue_ onward. Indices past the end of ary1_ are
				// skipped, so the last page may be short.
				for (int i = 0; i < 7; i++) {
					int j = scrollValue_ + i;
					if (j >= ary1_.elementCount) {
						continue;
					}
					Building facility = (Building)(ary1_.elementData[j]);
					string st = facility.model_.name_;
					if (select_ == j) {
						g.SetColor(AppData.COLOR_SELECT_BG);
						g.FillRect(x - 1, y - 1, rect[WNDRET_BOX_RIGHT] - 10 - x + 1, 14);
					}
					surface.GameView.AddTouch(g, 11, x - 1, y - 1, rect[WNDRET_BOX_RIGHT] - 10 - x + 1, 14,
						131072 | j);
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(LF("10,,+1"), LT("<0>位", (j + 1)), x, y, Graphics.LEFT | Graphics.TOP);
					g.SetColor(select_ == j ? AppData.COLOR_SELECT_TEXT : AppData.COLOR_FONT_BLACK);
					g.DrawString(LF("10,,+1"), st, x + 30 - 6,
						y, Graphics.LEFT | Graphics.TOP);
					g.DrawString(LF("10,,+1"), LT("(<0>,<1>)", Format((int)facility.mapchip_.xi_, 2) + "\t" + Format((int)facility.mapchip_.yi_, 2)),
						rect[WNDRET_BOX_RIGHT] - 10 - 40,
						y, Graphics.RIGHT);
					int val = facility.GetSpec(1);
					// A GetSpec(1) value of 0 is shown as "--" instead of "+0".
					if (val == 0)
					{
						g.DrawString(LF("10,,+1"), "--", rect[WNDRET_BOX_RIGHT]-10, y, Graphics.RIGHT);
					}
					else
					{
						apdat_.DrawNumImage(g, 24, "+", val, "", rect[WNDRET_BOX_RIGHT] - 10,
							y-1, 0, Graphics.RIGHT);
					}
					if (select_ == j) {
						apdat_.resCom_.seb[7].Draw(g, x - 8 - 2, y + 6, apdat_.resCom_.img, -1);
					}
					y += 16;
				}

				// 決定キーで移動します
				y = GetBoxFooterY(rect[WNDRET_BOX_BOTTOM]);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("決定キーでその施設へ移動します", 120, y, Graphics.HCENTER);
			}
			else if (type_ == TYPE_NOTES)
			{
				// 画面サイズ調整
				int dw = 0;
				int dh = 0;
				// arg1_ selects the window size and which typed field object_ is cast into. The
				// null checks below then pick the header icon from whichever fields are set.
				if (arg1_ == 27)
				{
					dw = 218;
					dh = 166;
					ingredient_ = (IngredientData)(object_);
				}
				if (arg1_ == 24)
				{
					dw = 218;
					dh = 170;
					recipe_ = (Recipe)(object_);
				}
				if (arg1_ == TYPE_SHOP)
				{
					dw = 218;
					dh =  186;
					itemData_ = (ItemData)(object_);
				}
				if (arg1_ == TYPE_POWERUP_INGRITEM || arg1_ == TYPE_POWERUP_FACIITEM)
				{
					dw = 218;
					dh = 186;
					itemData_ = (ItemData)(object_);
				}
				if (arg1_ == TYPE_COOKTYPE_SELECT)
				{
					dw = 218;
					dh = 164;
					cookType_ = (CookTypeData)(object_);
				}

				int[] rect = DrawWindow(g, dw, dh, "Description", 8, 24, 21, WNDFLAG_BOX);
				int y = GetBoxHeaderY(rect[WNDRET_BOX_TOP]);

				// タイトル
				int titleWidth = g.GetFont(null).StringWidth(textAry_[0]);
				g.SetColor(30, 30, 30);
				g.DrawString(textAry_[0], 120, y, Graphics.HCENTER);

				if (ingredient_ != null) {
					apdat_.DrawIcon(g, rect[WNDRET_BOX_LEFT], y - 1, ingredient_, ingredient_.mainViewCook_, true, false);
				}
				if (recipe_ != null) {
					apdat_.resCom_.DrawSeb(g,rect[WNDRET_BOX_LEFT], y - 1, 50,0);
					apdat_.resGame_.DrawSeb(g, rect[WNDRET_BOX_LEFT]+8, y - 1+10, 9, Recipe.GetPlate(recipe_.valueRank_));
					apdat_.DrawMiniCooks(g, rect[WNDRET_BOX_LEFT], y - 1, recipe_.cookType_, recipe_.contents_, false);
				}
				if (itemData_ != null) {
					apdat_.DrawIcon(g, rect[WNDRET_BOX_LEFT], y - 3, itemData_.icon_);
				}
				if (cookType_ != null) {
					apdat_.resCom_.DrawSebAnchor(g, rect[WNDRET_BOX_RIGHT] - 10 - 24, y, 77,
						cookType_.id_, Graphics.RIGHT);
				}

				// The description in textAry_[1] fills the box inside a 10px margin. textAry_[0]
				// is used as the title above it.
				TextLayout.Draw(g, textAry_[1], rect[WNDRET_BOX_LEFT] + 10, rect[WNDRET_BOX_TOP] + 10,
					rect[WNDRET_BOX_WIDTH] - 20, rect[WNDRET_BOX_HEIGHT] - 20,
					Graphics.GetColorOfRGB(0x07, 0x07, 0x07), 4, 0);

				y = GetBoxFooterY(rect[WNDRET_BOX_BOTTOM]);
				g.SetColor(30, 30, 30);
				DrawCommand(g, "了解", 120, y, Graphics.HCENTER, true, 10, true);
				// Unlike the other branches, touch id 2 is registered without a rectangle.
				surface.GameView.AddTouch(2);

			}
		}
	}
}
