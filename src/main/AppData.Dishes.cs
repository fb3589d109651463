/*
 * Draws dishes at full and mini size, draws ingredient icons, keeps a cache of small pre-rendered
 * recipe images, counts people inside the lot and awards fan and appetite gains. DrawCooks and
 * _drawMiniCooks share one layout pass. It fills a scratch array with each visible ingredient and
 * its offset, bubble-sorts the array by depth, lifts each entry by the stacked heights below it,
 * then draws. DrawMiniRecipe finds or creates a RecipeImage, whose pixels CreateRecipeImage fills
 * later on the update loop. Each draw stamps the entry with recipeImageCheckCount_.
 * CheckRecipeImages then evicts entries not stamped since its previous call, so it must run
 * between rounds of drawing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.unity.graphics;

using java.lang;
using java.util;

using data;
using game;

using Graphics = bririlin.unity.ui.Graphics;
using Image = bririlin.unity.ui.Image;
using Color = UnityEngine.Color;

namespace main {
	public partial class AppData {
		/// <summary>
		/// The id packs a sheet and a frame: id / 100 picks the sheet and id % 100 the frame, so
		/// 1203 draws frame 3 of sheet 12.
		/// </summary>
		public void DrawGadget(Graphics g, int x, int y, int id) {
			int seb = id / 100;
			resGadget_.DrawSeb(g, x, y, seb, id % 100);
		}

		public void DrawGadget(Graphics g, int x, int y, int seb, int frame) {
			resGadget_.DrawSeb(g, x, y, seb, frame);
		}

		/// <summary>
		/// Writes the route grid to the log one row per line. The start is ☆ and the target is ◎.
		/// Cells sharing the target's building are ○. Cells with cost int.MaxValue, or where
		/// BitUtil.Check(flag_, 1) fails, are ■. Every other cell shows cost_ / 10 padded to 4
		/// characters. Passing toXi == -1 skips the target building lookup. nodeMap must have the
		/// same shape as map_.mapchips_.
		/// </summary>
		public static void PrintNodeMap(RouteNode[][] nodeMap, int fromXi, int fromYi, int toXi, int toYi) {
			AppData dat = GetInstance();
			Building toB = null;
			if(toXi != -1) toB = dat.map_.mapchips_[toYi][toXi].GetBuilding();

			Log.Info("");
			Log.Info("nodeMap:" + fromXi + "," + fromYi + " -> " + toXi + "," + toYi);

			for(int i = 0; i < nodeMap.Length; i++) {
				string ln = "";
				for(int j = 0; j < nodeMap[i].Length; j++) {
					RouteNode ein = nodeMap[i][j];
					MapChip mc = dat.map_.mapchips_[i][j];
					if(j == fromXi && i == fromYi) ln += "  ☆";
					else if(j == toXi && i == toYi) ln += "  ◎";
					else if(toB != null && mc != null && toB == mc.GetBuilding()) ln += "  ○";
					else if(ein.cost_ == int.MaxValue || !BitUtil.Check(ein.flag_, 1)) ln += "  ■";
					else ln += StringUtil.FormatString(JString.ValueOf(ein.cost_ / 10), 4);
				}
				Log.Info(ln);
			}

			Log.Info("");
		}

		public int GetSushiMenuMax() {
			return 12;
		}

		/// <summary>
		/// Column 2 of BODY_PARAMS is a row index into BODY_SETS, or -1 when the body has no
		/// per-direction variants and is returned unchanged.
		/// </summary>
		public int GetRotateBody(int baseSeb, int dir) {
			if(BODY_PARAMS[baseSeb][2] == -1) return baseSeb;
			return BODY_SETS[BODY_PARAMS[baseSeb][2]][dir];
		}

		public void DrawCook(Graphics g, int x, int y, int id, bool center = false) {
			// Returns without drawing for a negative, out-of-range or empty image slot. With
			// center set, the point is moved by 39,35, which is half of the 78x70 cell that
			// DrawCooks clips to.
			if(id < 0 || resCook_.img.Length <= id || resCook_.img[id] == null) return;
			if(center) {
				x -= 39;
				y -= 35;
			}
			g.DrawImage(resCook_.img[id], x, y);
		}

		public void DrawCooks(Graphics g, int x, int y, int cookType, int[][] list) {
			DrawCooks(g, x, y, cookType, list, false, 0);
		}

		public void DrawCooks(Graphics g, int x, int y, int cookType, int[][] list, bool center) {
			DrawCooks(g, x, y, cookType, list, center, 0);
		}

		/// <summary>
		/// Each call pushes a 78x70 clip and pops it at the end. The plate is drawn first, lowered
		/// by the largest paint[5] of any listed ingredient. It is placed at the call's x before
		/// the later x shifts. Empty slots hold -1 and are skipped throughout.
		/// </summary>
		public void DrawCooks(Graphics g, int x, int y, int cookTypeIndex, int[][] list, bool center, int plate, int h = 0, bool sub = false) {
			CookTypeData d = cookTypeData_[cookTypeIndex];

			if(center) {
				x -= 39;
				y -= 35;
			}

			g.ClipRect(x, y, 78, 70);

			if(plate != -1) {
				int oy = x;
				int oh = 0;

				if(list != null) {
					for(int i = 0; i < list.Length; i++) {
						for(int j = 0; j < list[i].Length; j++) {
							if(list[i][j] == -1) continue;

							IngredientData ing = ingredientData_[list[i][j]];
							int[] paint = ing.paints_[d.id_];
							if(oh < paint[5]) oh = paint[5];
						}
					}
				}

				apdat_.resPlate_.DrawSeb(g, oy, oh + y, 0, plate);
			}

			// For cook types 0, 1 and 2, one extra copy is drawn first, behind the main one. That
			// copy has no plate and sub set, so it does not recurse again. For types 0 and 1 the
			// copy lands at the caller's x + 5, y - 8, and the main copy at x - 5, y - 1. The
			// nested call finishes before this call fills drawCooks_tmp, so both can share that
			// scratch array.
			if(!sub) {
				if(d.id_ == 1 || d.id_ == 0) {
					x -= 5;
					y -= 1;
					DrawCooks(g, x + 10, y - 7, cookTypeIndex, list, false, -1, h, true);
				} else if(d.id_ == 2) {
					x -= 5;
					y += 1;
					DrawCooks(g, x + 18, y - 8, cookTypeIndex, list, false, -1, h, true);
				}
			}

			if(d.id_ == 2) {
				y -= 4;
			}

			// The cook type's default shadow is replaced by the paint[4] of the last listed
			// ingredient that has one. It is drawn half-transparent, and the render mode is then
			// set back to opaque.
			int shadow = d.resShadow_;
			if(list != null) {
				for(int i = 0; i < list.Length; i++) {
					for(int j = 0; j < list[i].Length; j++) {
						if(list[i][j] == -1) continue;

						IngredientData ing = ingredientData_[list[i][j]];
						int[] paint = ing.paints_[d.id_];
						if(paint[4] != -1) shadow = paint[4];
					}
				}
			}
			if(shadow != -1) {
				g.SetRenderMode(1, 128, 128);
				DrawCook(g, x, y, shadow);
				g.SetRenderMode(0, 255);
			}

			// h lifts the body and ingredients but not the shadow. After this line h is reused as
			// a scratch value in the stacking pass.
			y -= h;

			if(d.resBody_.Length > 0) DrawCook(g, x, y, d.resBody_[0]);

			if(list != null) {
				int[][] arr = drawCooks_tmp;
				int i1 = 0, i3 = 0, i4;

				// i1 counts filled slots in the first row, i5 counts filled slots in the current
				// row, and i3 numbers the type-0 ingredients in the order they are met.
				for(i4 = 0; i4 < list[0].Length; i4++) {
					if(list[0][i4] != -1) i1++;
				}
		
				int cnt = 0;

				for(int i = 0; i < list.Length; i++) {
					int i5 = 0;
					for(int j = 0; j < list[i].Length; j++) {
						if(list[i][j] != -1) i5++;
					}
					for(int j = 0; j < list[i].Length; j++) {
						if(list[i][j] == -1) continue;

						IngredientData ing = ingredientData_[list[i][j]];
						int[] paint = ing.paints_[d.id_];
						if(paint[0] == -1) continue;

						// Each scratch entry holds the ingredient id and an x and y offset taken
						// from paint[6] and paint[7]. The cases below adjust these offsets.
						// Ingredients whose paint[0] is -1 get no entry.
						arr[cnt][0] = ing.id_;
						arr[cnt][1] = paint[6];
						arr[cnt][2] = paint[7];

						if(ing.type_ == 0) {
							if(d.id_ == 1) {
								if(i5 == 1) {
									arr[cnt][1] += -4;
									arr[cnt][2] += -2;
								} else if(i5 >= 2) {
									// With two or more type-0 ingredients in a row, x4 is the slot
									// index, flipped when the first one sorts deeper than the
									// second. So x4 = 0 shifts by -9,-4 and x4 = 1 leaves the
									// offset unchanged.
									int x4 = j;
									if(ingredientData_[list[i][0]].paints_[d.id_][2] > ingredientData_[list[i][1]].paints_[d.id_][2]) x4 = (j + 1) % 2;

									arr[cnt][1] += -9 + x4 * 9;
									arr[cnt][2] += -4 + x4 * 4;
								}
							} else if(d.id_ == 2) {
								if(i1 == 2) {
									if(i3 == 0) {
										arr[cnt][1] -= 3;
										arr[cnt][2] -= 1;
									}
									if(i3 == 1) {
										arr[cnt][1] += 3;
										arr[cnt][2] += 2;
									}
								} else if(i1 == 3) {
									if(i3 == 0) {
										arr[cnt][1] -= 3;
										arr[cnt][2] -= 3;
									}
									if(i3 == 1) {
										arr[cnt][1] += 4;
										arr[cnt][2] += 1;
									}
									if(i3 == 2) {
										arr[cnt][1] -= 2;
										arr[cnt][2] += 4;
									}
								}
							}

							i3++;
						} else if(d.id_ == 2) {
							arr[cnt][1] -= 2;
							arr[cnt][2] -= 3;
						} else if(d.id_ == 0) {
							// For cook type 0, non-type-0 ingredients are spread by slot: j = 0
							// gives -4,0 and j = 1 gives 5,2.
							arr[cnt][1] += -4 + j * 9;
							arr[cnt][2] += -1 + j * 2 + 1;
						}

						cnt++;
					}
				}

				// Bubble sort by paint[2] plus the y offset, ascending, so shallower entries are
				// drawn first and deeper ones over them. Entries only swap when strictly greater,
				// so ties keep list order.
				for(int i = 0; i < cnt - 1; i++) {
					for(int j = (cnt - 1); j > i; j--) {
						int[] arr1 = arr[j - 1];
						int[] arr2 = arr[j];
						int v1 = ingredientData_[arr1[0]].paints_[d.id_][2] + arr1[2];
						int v2 = ingredientData_[arr2[0]].paints_[d.id_][2] + arr2[2];
						if(v1 > v2) {
							arr[j] = arr1;
							arr[j - 1] = arr2;
						}
					}
				}

				// i7 is the height stacked so far, and each entry is raised by it. For cook types
				// 1 and 2, type-0 ingredients sit side by side. Only the last one in sorted order
				// adds height, and it adds the tallest paint[1] among the type-0 entries up to it.
				// Example: sorted A (type 0, 6), B (type 0, 8), T gives A and B no lift, then i7 =
				// 8, so T is raised 8.
				int i7 = 0;
				for(int i = 0; i < cnt; i++) {
					int[] p = arr[i];
					p[2] -= i7;
					IngredientData ing = ingredientData_[p[0]];
					if(d.id_ == 1 || d.id_ == 2) {
						if(ing.type_ == 0) {
							bool onerow = true;
							for(int j = (i + 1); j < cnt; j++) {
								if(ingredientData_[arr[j][0]].type_ == 0) {
									onerow = false;
									break;
								}
							}
							if(onerow) {
								h = 0;
								for(int j = 0; j <= i; j++) {
									if(ingredientData_[arr[j][0]].type_ == 0 && ingredientData_[arr[j][0]].paints_[d.id_][1] > h) h = ingredientData_[arr[j][0]].paints_[d.id_][1];
								}
								i7 += h;
							}
							continue;
						}
					}
					i7 += ing.paints_[d.id_][1];
				}

				for(int i = 0; i < cnt; i++) {
					int[] o = arr[i];
					IngredientData ing = ingredientData_[o[0]];
					DrawCook(g, x + o[1], y + o[2], ing.paints_[d.id_][0]);
				}
			}

			// Body layers after the first are drawn over the ingredients.
			for(int i = 1; i < d.resBody_.Length; ++i) {
				DrawCook(g, x, y, d.resBody_[i]);
			}

			g.PopClip();
		}

		public void DrawMiniCook(Graphics g, int x, int y, int imgId) {
			DrawMiniCook(g, x, y, imgId, 0, 0);
		}

		public void DrawMiniCook(Graphics g, int x, int y, int imgId, int u, int v) {
			// Draws a 16x16 region at u,v of a gadget image, skipping out-of-range or empty slots.
			if(0 <= imgId && imgId < resGadget_.img.Length && resGadget_.img[imgId] != null) g.DrawImage(resGadget_.img[imgId], x, y, u, v, 16, 16);
		}

		public void DrawMiniCooks(Graphics g, int x, int y, int cookType, int[][] list) {
			DrawMiniCooks(g, x, y, cookType, list, false);
		}

		public void DrawMiniCooks(Graphics g, int x, int y, int cookType, int[][] list, bool center) {
			DrawMiniCooks(g, x, y, cookType, list, center, 0, 0);
		}

		public void DrawMiniCooks(Graphics g, int x, int y, int cookType, int[][] list, bool center, int u, int v) {
			// Cook types 0, 1 and 2 get an extra offset copy drawn first. For type 2 the x += 1
			// also moves the main copy. Other types are drawn once.
			if(cookType == 0) _drawMiniCooks(g, x + 2, y - 2, cookType, list, center, u, v);
			if(cookType == 1) _drawMiniCooks(g, x + 2, y - 2, cookType, list, center, u, v);
			if(cookType == 2) {
				x += 1;
				_drawMiniCooks(g, x + 3, y - 1, cookType, list, center, u, v);
			}
			_drawMiniCooks(g, x, y, cookType, list, center, u, v);
		}

		/// <summary>
		/// Follows the DrawCooks layout with offsets and heights divided by 3, which truncates
		/// toward zero, so -7 becomes -2. Images come from paint[3]. There is no clip, shadow,
		/// plate or upper body layer. Unlike DrawCooks, entries are not skipped when paint[0] is
		/// -1, and type-1 slot spreading applies to every cook type.
		/// </summary>
		private void _drawMiniCooks(Graphics g, int x, int y, int cookTypeIndex, int[][] list, bool center, int u, int v) {
			CookTypeData d = cookTypeData_[cookTypeIndex];

			if(center) {
				x = x - 8;
				y = y - 12;
			}

			if(d.resBody_.Length > 0) DrawMiniCook(g, x, y, d.resBody_[0], u, v);

			if(d.id_ == 2) {
				y = y + 1;
			}

			if(list != null) {
				int[][] arr = drawMiniCooks_tmp;
				int i1 = 0, i3 = 0, i4;

				for(i4 = 0; i4 < list[0].Length; i4++) {
					if(list[0][i4] != -1) i1++;
				}

				int cnt = 0;
				for(int i = 0; i < list.Length; i++) {
					int i5 = 0;
					for(int j = 0; j < list[i].Length; j++) {
						if(list[i][j] != -1) i5++;
					}
					for(int j = 0; j < list[i].Length; j++) {
						if(list[i][j] == -1) continue;

						IngredientData ing = ingredientData_[list[i][j]];
						int[] paint = ing.paints_[d.id_];
						arr[cnt][0] = ing.id_;
						arr[cnt][1] = paint[6] / 3;
						arr[cnt][2] = paint[7] / 3;

						if(ing.type_ == 0) {
							if(d.id_ == 1) {
								if(i5 == 1) {
									arr[cnt][1] += -1;
									arr[cnt][2] += 0;
								} else if(i5 >= 2) {
									int x4 = j;

									if(ingredientData_[list[i][0]].paints_[d.id_][2] > ingredientData_[list[i][1]].paints_[d.id_][2]) x4 = (j + 1) % 2;

									arr[cnt][1] += -2 + x4 * 2;
									arr[cnt][2] += -1 + x4 * 1;
								}
							} else if(d.id_ == 2) {
								if(i1 == 2) {
									if(i3 == 0) {
										arr[cnt][1] -= 1;
										arr[cnt][2] -= 1;
									}
									if(i3 == 1) {
										arr[cnt][1] += 0;
										arr[cnt][2] += 0;
									}
								} else if(i1 == 3) {
									if(i3 == 0) {
										arr[cnt][1] -= 1;
										arr[cnt][2] -= 1;
									}
									if(i3 == 1) {
										arr[cnt][1] += 0;
										arr[cnt][2] -= 1;
									}
									if(i3 == 2) {
										arr[cnt][1] += 0;
										arr[cnt][2] += 0;
									}
								}
							}

							i3 = i3 + 1;
						} else if(ing.type_ == 1) {
							arr[cnt][1] += -1 + j * 2;
							arr[cnt][2] += 0 + j * 1;
						}

						cnt = cnt + 1;
					}
				}

				for(int i = 0; i < cnt - 1; i++) {
					for(int j = cnt - 1; j > i; j--) {
						int[] arr1 = arr[j - 1];
						int[] arr2 = arr[j];
						int v1 = ingredientData_[arr1[0]].paints_[d.id_][2] + arr1[2];
						int v2 = ingredientData_[arr2[0]].paints_[d.id_][2] + arr2[2];
						if(v1 > v2) {
							arr[j] = arr1;
							arr[j - 1] = arr2;
						}
					}
				}

				int i7 = 0;
				for(int i = 0; i < cnt; i++) {
					int[] p = arr[i];
					p[2] -= i7;
					IngredientData ing = ingredientData_[p[0]];
					if(d.id_ == 1 || d.id_ == 2) {
						if(ing.type_ == 0) {
							bool onerow = true;
							for(int j = i + 1; j < cnt; j++) {
								if(ingredientData_[arr[j][0]].type_ == 0) {
									onerow = false;
									break;
								}
							}
							if(onerow) {
								int h = 0;
								for(int j = 0; j <= i; j++) {
									if(ingredientData_[arr[j][0]].type_ == 0 && ingredientData_[arr[j][0]].paints_[d.id_][1] > h) {
										h = ingredientData_[arr[j][0]].paints_[d.id_][1];
									}
								}
								i7 += h / 3;
							}
							continue;
						}
					}
					i7 += ing.paints_[d.id_][1] / 3;
				}

				for(int i = 0; i < cnt; i++) {
					int[] o = arr[i];
					IngredientData ing = ingredientData_[o[0]];
					DrawMiniCook(g, x + o[1], y + o[2], ing.paints_[d.id_][3], u, v);
				}
			}
		}

		public int GetStaffMax() {
			// Slot 52 of the save ints holds the staff limit.
			return save_.ints[52];
		}

		public int GetRecipeMax() {
			return 30;
		}

		public int GetMenuListMax() {
			return 3;
		}

		public void DrawIcon(Graphics g, int x, int y, int icon) {
			resCom_.DrawSeb(g, x, y, 14, icon);
		}

		public void DrawIcon(Graphics g, int x, int y, IngredientData ing, int cookType) {
			DrawIcon(g, x, y, ing, cookType, false);
		}

		public void DrawIcon(Graphics g, int x, int y, IngredientData ing, int cookType, bool bg) {
			DrawIcon(g, x, y, ing, cookType, bg, false);
		}

		/// <summary>
		/// With rice set, the ingredient goes into a two-row list at row ing.type_, so type_ must
		/// be 0 or 1. That list is drawn as a mini dish clipped to 14x14. With rice set, a null ing
		/// still draws an empty dish.
		/// </summary>
		public void DrawIcon(Graphics g, int x, int y, IngredientData ing, int cookType, bool bg, bool rice) {
			if(bg) resCom_.DrawSeb(g, x, y, 50);

			if(rice) {
				int[][] list = new int[2][] { new int[1], new int[1] };
				list[0][0] = list[1][0] = -1;
				if(ing != null) list[ing.type_][0] = ing.id_;
				g.SetClip(x, y, 14, 14);
				DrawMiniCooks(g, x, y, cookType, list);
				g.ClearClip();
				return;
			}

			if(ing == null) return;

			int resIcon = ing.paints_[cookType][3];
			if(0 <= resIcon && resIcon < resGadget_.img.Length && resGadget_.img[resIcon] != null) {
				Image icon = resGadget_.img[resIcon];

				// When GetOptimize returns data, x becomes x - buf[1] + (14 - buf[5]) / 2, and y
				// likewise. For buf[1] = 3 and buf[5] = 10 that is x - 1.
				int[] buf = icon.GetOptimize(0, 0, 0);
				if(buf != null) {
					x = x - buf[1] + (14 - buf[5]) / 2;
					y = y - buf[2] + (14 - buf[6]) / 2;
				}

				g.SetClip(x, y, 14, 14);
				g.DrawImage(icon, x, y);
				g.ClearClip();
			}
		}

		public Human GetSeatHuman(Building seat) {
			// Returns the first customer in humans_[1] whose seat is this building, or null.
			for(int i = 0; i < humans_[1].elementCount; i++) {
				Human human = (Human)humans_[1].elementData[i];
				if(human.seat_ == seat) return human;
			}
			return null;
		}

		public int GetInsideCustomers() {
			int cnt = 0;
			for(int i = 0; i < humans_[1].elementCount; i++) {
				Human human = (Human)humans_[1].elementData[i];
				// A customer counts as inside when their cell lies within the lot bounds, edges
				// included.
				int[] p = map_.GetCellLocation((int)human.x_, (int)human.y_);
				if(map_.lotLeft_ <= p[0] && p[0] <= map_.lotRight_ && map_.lotTop_ <= p[1] && p[1] <= map_.lotBottom_) {
					cnt++;
				}
			}
			return cnt;
		}

		public bool CheckLaneEnd() {
			int h = GetSeasonHour();
			// Before hour 69 and from hour 11 on, the lane never ends. Otherwise it ends unless
			// some customer has flag 8 without flag 2. An empty list ends it.
			if(11 <= h && h < 69) return false;

			for(int i = 0; i < humans_[1].elementCount; i++) {
				Human human = (Human)humans_[1].elementData[i];
				if(human.Check(8) && !human.Check(2)) return false;
			}

			return true;
		}

		public int GetInsideWorkers() {
			int cnt = 0;
			for(int i = 0; i < humans_[0].elementCount; i++) {
				Human human = (Human)humans_[0].elementData[i];
				// Workers in state 1 are never counted.
				if(human.state_ == 1) continue;
				int[] p = map_.GetCellLocation((int)human.x_, (int)human.y_);
				if(map_.lotLeft_ <= p[0] && p[0] <= map_.lotRight_ && map_.lotTop_ <= p[1] && p[1] <= map_.lotBottom_) {
					cnt++;
				}
			}
			return cnt;
		}

		public int GetInsideHumans() {
			return GetInsideCustomers() + GetInsideWorkers();
		}

		public void AttainEstimation(Human human) {
			Character ch = human.GetCharacter();

			int sighColorType = 0;
			if(ch.fanUpCount_ < 4) sighColorType = 0;
			else if(ch.fanUpCount_ < 8) sighColorType = 1;
			else if(ch.fanUpCount_ < 12) sighColorType = 2;
			else sighColorType = 3;

			// The fan gain is passed through ClampMax with 100 - fan_.
			int fan = ClampMax(4 + Random(3), 100 - ch.fan_);
			// firstMoney_ is scaled by a percentage factor, rounded down to a multiple of 100,
			// then passed through ClampMin with 100. With 5000 and a factor of 11: 55000 / 100 =
			// 550, then / 100 * 100 = 500.
			int money = ClampMin(ch.firstMoney_ * (10 + Random(2)) / 100 / 100 * 100, 100);

			ch.money_ += money;
			ch.fan_ += fan;
			ch.fanUpCount_ += 1;
			AddPopupMessage(3, "", -1, -1, 44, 0, true, ch.id_, new int[] { fan, money });
			// Save slot 9 records the id of the last character to gain fans.
			save_.ints[9] = ch.id_;

			// Only before the first-fan event has run: picks a first-person pronoun by gender and
			// age, and a place name. The place is the dish name while eating (state 5), the
			// visited model's name when visiting a flagged model (state 4), or else a localized
			// default. It passes both joined by a tab.
			if(!CheckAlreadyEvent(EVENT_FIRST_FAN)) {
				string firstPerson = "";
				if(ch.gender_ == 1) {
					if(ch.age_ == 0) firstPerson = "あたし";
					else firstPerson = "私";
				} else {
					if(ch.age_ == 0) firstPerson = "僕";
					else if(ch.age_ == 1) firstPerson = "俺";
					else firstPerson = "私";
				}

				string xxxxx = Language.LT("お店");
				if(human.state_ == 5 && human.eat_ != null) xxxxx = human.eat_.name_;
				else if(human.state_ == 4 && human.visit_ != null && human.visit_.Check(ChipModel.FLAG_VISIT)) xxxxx = human.visit_.model_.name_;

				ExecEvent(EVENT_FIRST_FAN, xxxxx + "\t" + firstPerson);
			}
		}

		public void AttainAppetite(Human human) {
			Character ch = human.GetCharacter();
			// The same capped gain as the fan award, applied to appetite.
			int inc = ClampMax(4 + Random(3), 100 - ch.appetite_);
			ch.appetite_ += inc;
			AddPopupMessage(5, "", -1, -1, 44, 0, true, ch.id_, new int[] { inc });
		}

		public void DrawMiniRecipePlate(Graphics g, int x, int y, Recipe recipe) {
			DrawMiniRecipePlate(g, x, y, recipe, false, recipe.plate_);
		}

		public void DrawMiniRecipePlate(Graphics g, int x, int y, Recipe recipe, int plate) {
			DrawMiniRecipePlate(g, x, y, recipe, false, plate);
		}

		public void DrawMiniRecipePlate(Graphics g, int x, int y, Recipe recipe, bool center) {
			DrawMiniRecipePlate(g, x, y, recipe, center, recipe.plate_);
		}

		public void DrawMiniRecipePlate(Graphics g, int x, int y, Recipe recipe, bool center, int plate) {
			// When not centered, the plate is offset by 8,12, which matches the -8,-12 that
			// centering applies to the recipe. Either way the plate and the dish line up.
			if(center) resGame_.DrawSeb(g, x, y, 9, plate);
			else resGame_.DrawSeb(g, x + 8, y + 12, 9, plate);
			DrawMiniRecipe(g, x, y, recipe, center, 0, 0);
		}

		public void DrawMiniRecipe(Graphics g, int x, int y, Recipe recipe, bool center = false, int u = 0, int v = 0) {
			CookTypeData ctd = cookTypeData_[recipe.cookType_];

			// Cook types with flag 4 are always drawn live and never cached.
			if(ctd.Check(4)) {
				DrawMiniCooks(g, x, y, ctd.id_, recipe.contents_, center, u, v);
				return;
			}

			// When save slot 10 is 0 and the main ingredient has a template image, that image is
			// drawn instead of the composed dish.
			if(save_.ints[10] == 0) {
				if(recipe.GetMainIngredientData() != null) {
					IngredientData igd = recipe.GetMainIngredientData();
					int img = igd.paints_[ctd.id_][0];
					if(img < resTemplate_.img.Length && resTemplate_.img[img] != null) {
						if(center) {
							x -= 8;
							y -= 12;
						}
						g.DrawImage(resTemplate_.img[img], x, y);
						return;
					}
				}
			}

			long imageID = GetRecipeImageID(recipe);
			RecipeImage recipeImage = null;
			// An entry matches by recipe reference, or by image ID, in which case it is rebound to
			// this recipe. If nothing matches, a new entry is created.
			for(int i = 0; i < recipeImages_.elementCount; ++i) {
				RecipeImage r = (RecipeImage)recipeImages_.elementData[i];
				if(r.recipe_ == recipe) {
					recipeImage = r;
					break;
				} else if(r.imageID_ == imageID) {
					r.recipe_ = recipe;
					recipeImage = r;
					break;
				}
			}
			if(recipeImage == null) {
				recipeImage = CreateRecipeImage(recipe);
				recipeImages_.AddElement(recipeImage);
			}
			if(center) {
				x -= 8;
				y -= 12;
			}
			// A new entry's pixels are filled on a later update, so until then the dish is drawn
			// live.
			if(recipeImage.img_ == null) {
				DrawMiniCooks(g, x, y, recipe.cookType_, recipe.contents_);
			} else {
				g.DrawImage(recipeImage.img_, x + recipeImage.x_, y + recipeImage.y_, recipeImage.tu_, recipeImage.tv_, recipeImage.tw_, recipeImage.th_);
			}
			// Stamping the entry keeps it from being evicted by the next CheckRecipeImages.
			recipeImage.check_ = recipeImageCheckCount_;
		}

		/// <summary>
		/// Removes the first entry whose image ID matches the recipe's.
		/// </summary>
		public void RemoveRecipeImage(Recipe recipe) {
			long imageID = GetRecipeImageID(recipe);
			for(int i = 0; i < recipeImages_.elementCount; ++i) {
				RecipeImage r = (RecipeImage)recipeImages_.elementData[i];
				if(r.imageID_ == imageID) {
					recipeImages_.RemoveElementAt(i);
					break;
				}
			}
		}

		/// <summary>
		/// The cook type fills bits 24 to 31. The ingredient shifts then run 16, 0, 0 and so on,
		/// with -1 entries becoming 0xff. For cook type 2 and contents [[3],[5]] the result is
		/// 0x02030005.
		/// </summary>
		public long GetRecipeImageID(Recipe recipe) {
			long id = 0;
			id = (recipe.cookType_ & 0xff) << 24;
			int s = 48;
			for(int i = 0; i < recipe.contents_.Length; ++i) {
				for(int j = 0; j < recipe.contents_[i].Length; ++j) {
					id |= (recipe.contents_[i][j] & 0xff) << (s & 31);
					s >>= 8;
				}
			}
			return id;
		}

		internal RecipeImage CreateRecipeImage(Recipe recipe) {
			// The 256x256 atlas is created on first use and cut into 64 free 32x32 slots, listed
			// row by row.
			if(recipeAtlasImage_ == null) {
				recipeAtlasImage_ = Image.CreateImage(256, 256, Image.Format.ARGB32, Image.Filter.Default);
				recipeAtlasList_ = new List<int[]>();
				for(int v = 0; v < recipeAtlasImage_.GetHeight(); v += 32) {
					for(int u = 0; u < recipeAtlasImage_.GetWidth(); u += 32) {
						recipeAtlasList_.Add(new int[] { u, v });
					}
				}
			}
			RecipeImage ri = new RecipeImage();
			ri.recipe_ = recipe;
			ri.check_ = recipeImageCheckCount_;
			ri.imageID_ = GetRecipeImageID(recipe);
			// The entry is returned at once with img_ null. Rendering waits for the update loop.
			IApplication.GetCurrentApp().RunOnUpdate(new System.Threading.ThreadStart(delegate () {
				Image buf = Image.CreateImage(32, 32, Image.Format.ARGB32, Image.Filter.Default);
				// The mini dish is drawn at 8,8 in a 32x32 buffer, which leaves room for offsets
				// on all sides.
				int ofsx = (buf.GetWidth() - 16) / 2;
				int ofsy = (buf.GetHeight() - 16) / 2;
				int x1 = 0, x2, x3 = 0, y1 = 0, y3 = 0;
				Offscreen.Render(buf, new Offscreen.RenderMethod(delegate (Graphics og, Offscreen off) {
					DrawMiniCooks(og, ofsx, ofsy, recipe.cookType_, recipe.contents_);
					return true;
				}));
				// These scans find the box of pixels with nonzero alpha. The rows are searched
				// only between the columns already found. A fully transparent buffer ends with a
				// 1x1 box at 31,31.
				for(x1 = 0; x1 < buf.GetWidth() - 1; x1 += 1) {
					bool found = false;
					for(int y = 0; y < buf.GetHeight(); y += 1) {
						int pix = buf.GetARGBPixel(x1, y);
						if((pix & 0xff000000) != 0) {
							found = true;
							break;
						}
					}
					if(found) break;
				}
				for(x3 = buf.GetWidth() - 1; x3 > x1; x3 -= 1) {
					bool found = false;
					for(int y = 0; y < buf.GetHeight(); y += 1) {
						int pix = buf.GetARGBPixel(x3, y);
						if((pix & 0xff000000) != 0) {
							found = true;
							break;
						}
					}
					if(found) break;
				}
				for(y1 = 0; y1 < buf.GetHeight() - 1; y1 += 1) {
					bool found = false;
					for(x2 = x1; x2 <= x3; x2 += 1) {
						int pix = buf.GetARGBPixel(x2, y1);
						if((pix & 0xff000000) != 0) {
							found = true;
							break;
						}
					}
					if(found) break;
				}
				for(y3 = buf.GetHeight() - 1; y3 > y1; y3 -= 1) {
					bool found = false;
					for(x2 = x1; x2 <= x3; x2 += 1) {
						int pix = buf.GetARGBPixel(x2, y3);
						if((pix & 0xff000000) != 0) {
							found = true;
							break;
						}
					}
					if(found) break;
				}
				int sx = 0, sy = 0;
				int w = x3 - x1 + 1, h = y3 - y1 + 1;
				Color[] p = buf.GetPixels(x1, y1, w, h, null);
				buf.Dispose();
				// The trimmed box is at most 32x32, so it fits a slot. The first free slot is
				// taken. When none are left, the entry gets its own image of exactly w by h.
				if(recipeAtlasList_.Count <= 0) {
					ri.img_ = Image.CreateImage(w, h, Image.Format.ARGB32, Image.Filter.Default);
					ri.img_.SetPixels(0, 0, w, h, p);
				} else {
					int[] xy = recipeAtlasList_[0];
					recipeAtlasList_.RemoveAt(0);
					sx = xy[0];
					sy = xy[1];
					ri.img_ = recipeAtlasImage_;
					ri.img_.SetPixels(sx, sy, w, h, p);
				}
				// x_ and y_ record where the box sits relative to the draw point, so cached
				// drawing lands where live drawing would.
				ri.x_ = x1 - ofsx;
				ri.y_ = y1 - ofsy;
				ri.tu_ = sx;
				ri.tv_ = sy;
				ri.tw_ = w;
				ri.th_ = h;
			}));
			return ri;
		}

		public void CheckRecipeImages() {
			// Iterates backward so removals do not skip entries. Any entry not stamped with the
			// current count is disposed and removed, then the count advances. Example: with the
			// count at 5, entries drawn since the last call hold 5 and stay, and the count becomes
			// 6.
			for(int i = recipeImages_.elementCount - 1; i >= 0; --i) {
				RecipeImage ri = (RecipeImage)recipeImages_.elementData[i];
				if(ri.check_ == recipeImageCheckCount_) continue;
				ri.Dispose();
				recipeImages_.RemoveElementAt(i);
			}
			++recipeImageCheckCount_;
		}

		public void RemoveAllRecipeImages() {
			for(int i = recipeImages_.elementCount - 1; i >= 0; --i) {
				RecipeImage ri = (RecipeImage)recipeImages_.elementData[i];
				ri.Dispose();
			}
			// Advancing the count marks any entry still held elsewhere as stale.
			++recipeImageCheckCount_;
			recipeImages_.RemoveAllElements();
		}
	}
}
