/*
 * Draws several modal sub-form screens, choosing the one to show from type_. One screen is a
 * recipe window with tabs for the dish, customer affinities and used ingredients, plus per-type
 * footers and buttons. Another is an animated announcement of a newly unlocked ingredient,
 * building, customer or cook type, which reveals its text over successive frames. There is also a
 * cook-type test grid that reads key repeats and changes page_, select_, value1_ and per-column
 * cursors while it draws, and a tabbed customer-info window. Each branch reads shared form state
 * such as page_, select_, scrollValue_, tabs_ and loopCounter_, and registers touch areas through
 * GameView.AddTouch; any other type_ is passed on to _draw4.
 */
using bririlin.unity.ui;
using bririlin.unity.surface;
using java.lang;
using java.util;
using data;
using main;
using game;

namespace form
{
    //*****************************************************************
    //描画
    //*****************************************************************
    public partial class SubForm : MyFormBase
    {
        /// <summary>
        /// Called once per frame with the target Graphics. Each branch both draws and registers
        /// that frame's touch regions, so a screen gets no touch handling in any frame where its
        /// branch is skipped.
        /// </summary>
        internal void _draw3(Graphics g)
        {
            //***********************************
            if(type_ == 29 ||
               type_ == 25 ||
               type_ == TYPE_BEST_RECIPE ||
               type_ == 24 ||
               type_ == TYPE_ORG_BASESEL ||
               type_ == 26 ||
               type_ == 30)
            {
                //料理
                string title = "創作寿司の完成";
                // recipePreY is the y passed to DrawWindow, and preYAdd is added to the first
                // content row of tabs 0, 1 and 2. Type 24 gives 170 with no extra row offset,
                // TYPE_ORG_BASESEL gives 186 with none, and every other type keeps 166 with an
                // offset of 9.
                int recipePreY = 166;
                int preYAdd = 9;
                
                if(type_ == 25)
                {
                    title = "料理情報";
                }
                if(type_ == 24)
                {
                    title = "料理の選択";
                    preYAdd = 0;
                    recipePreY += 4;
                }
                if(type_ == 26)
                {
                    title = "出品する料理の選択";
                }
                if(type_ == TYPE_ORG_BASESEL)
                {
                    title = "ベースにする料理の選択";
                    preYAdd = 0;
                    recipePreY += 20;
                }
                if(type_ == TYPE_BEST_RECIPE)
                {
                    title = "最も美味しい料理";
                }
                
                // max is the page count handed to the paged DrawWindow overload. Type 29 forces it
                // to 0 whatever ary1_ holds.
                int max = ary1_.elementCount;
                if(type_ == 29)
                {
                    max = 0;
                }
                if(type_ == 30)
                {
                    title = "料理の消去";
                }
                
                int[] winfo = null;
                // Types 25 and TYPE_BEST_RECIPE use the overload without page_ and max, so only
                // the other recipe types pass paging values to the window.
                if(type_ == 25 || type_ == TYPE_BEST_RECIPE)
                {
                    winfo = DrawWindow(g, 218, recipePreY, title, 8, 24, 21, WNDFLAG_BOX);
                }
                else
                {
                    winfo = DrawWindow(g, 218, recipePreY, title, 8, 24, 21, WNDFLAG_BOX, page_, max);
                }
                // The shown recipe is always the element of ary1_ at page_, so page_ has to index
                // a filled slot of ary1_.elementData for every recipe type, including type 29.
                Recipe recipe = (Recipe)ary1_.elementData[page_];
                
                // winfo holds the inner box edges returned by DrawWindow, read through the
                // WNDRET_BOX_* indices. Every x and y below is derived from them or from fixed
                // screen columns such as 120.
                int preX = winfo[WNDRET_BOX_LEFT] + 10;
                int preY = GetBoxHeaderY(winfo[WNDRET_BOX_TOP]);

                int recipeX = winfo[WNDRET_BOX_LEFT] + 10;
                int recipeY;

                // headX splits the box into a left column (name and dish) and a right column
                // starting at headX + 10. With a box left of 20, headX is 110 and the name is
                // centred at 20 + 90/2 = 65.
                int headX = preX + 80;
                int recipeBottom = winfo[WNDRET_BOX_BOTTOM];
                
                g.SetColor(Graphics.GetColorOfRGB(0x1e, 0x1e, 0x1e));
                //名前
                g.DrawString(LF("10,,+1"), recipe.name_, winfo[WNDRET_BOX_LEFT] + (headX - winfo[WNDRET_BOX_LEFT]) / 2, preY, 2);

                // In this window scrollValue_ is the tab index into tabs_, not a list offset. Its
                // value also decides further down whether the buttons (tab position 0) or the
                // season row (any other position) fill the footer.
                int curTabNo = tabs_[scrollValue_];
                //項目名描画
                if(curTabNo == 1)
                {
                    g.SetColor(60, 100, 200);
                    g.DrawString(LF("10,-5,+1"), "相性 ", 125, preY, 17);

                    int[] areaInfo;
                    // GetEvenlyDivisionArea splits the span from 154 to the box right minus 10
                    // into two parts; elements [0] and [1] of the result are a part's left and
                    // right edge. Each gender label is centred between them, part 0 holding the
                    // male label and part 1 the female label.
                    areaInfo = apdat_.GetEvenlyDivisionArea(154, winfo[WNDRET_BOX_RIGHT] - 10, 1, 0, 2);
                    g.SetColor(0, 0, 255);
                    g.DrawString(LF("10,+2,+1"), "男性", areaInfo[0] + (areaInfo[1] - areaInfo[0]) / 2, preY, 2);

                    areaInfo = apdat_.GetEvenlyDivisionArea(154, winfo[WNDRET_BOX_RIGHT] - 10, 1, 1, 2);
                    g.SetColor(255, 0, 0);
                    g.DrawString(LF("10,+4,+1"), "女性", areaInfo[0] + (areaInfo[1] - areaInfo[0]) / 2, preY, 2);
                }
                else if(curTabNo == 0 && type_ != TYPE_ORG_BASESEL)
                {
                    g.SetColor(60, 100, 200);
                    g.DrawString("調理の手間", headX + 10 + 22, preY, 17);
                    // The cook speed rank sprite is anchored to the box's right edge. Outside
                    // Japanese mode a rank of 5 is moved 2 px further right.
                    apdat_.resCom_.DrawSebAnchor(g,
                                                 winfo[WNDRET_BOX_RIGHT] - 1 + ((!Jp() && (recipe.cookSpeedRank_ == 5)) ? 2 : 0),
                                                 preY + 11,
                                                 76,
                                                 recipe.cookSpeedRank_,
                                                 68);
                }

                DrawScroll(g, winfo, tabs_.Length, 1, 0, 131072);
                
                // The dish area is shortened so that a footer strip fits below it: by 38 px for
                // the base-selection screen and by 20 px for type 24. The strips drawn later start
                // at this reduced recipeBottom.
                if(type_ == TYPE_ORG_BASESEL)
                {
                    recipeBottom -= 38;
                }
                if(type_ == 24)
                {
                    recipeBottom -= 20;
                }

                if(curTabNo == 0)
                {
                    //料理を描画
                    recipeX = winfo[WNDRET_BOX_LEFT] + (headX - winfo[WNDRET_BOX_LEFT]) / 2 - 39 + 1;
                    recipeY = winfo[WNDRET_BOX_TOP] + (recipeBottom - winfo[WNDRET_BOX_TOP]) / 2 - 35 + 1;
                    
                    // The plate backdrop is drawn before DrawCooks so that the cooked contents
                    // appear on top of it.
                    apdat_.resCook_.DrawSeb(g, recipeX, recipeY, 0, 0);
                    apdat_.DrawCooks(g, recipeX, recipeY, recipe.cookType_, recipe.contents_, false, recipe.plate_, 0, false);
                    
                    //旬ジェム描画
                    if(recipe.CheckBestSeason())
                    {
                        // The best-season mark is a single still frame in Japanese mode. Otherwise
                        // it alternates between frames 0 and 1 every 10 ticks: loopCounter_ 0–9
                        // gives 0, 10–19 gives 1.
                        if(Jp())
                        {
                            apdat_.resCom_.DrawSeb(g, recipeX + 1, recipeY + 1, 62);
                        }
                        else
                        {
                            apdat_.resCom_.DrawSeb(g, recipeX + 1, recipeY + 1, 62, (loopCounter_ / 10) % 2);
                        }
                    }
                    
                    //味
                    preY = winfo[WNDRET_BOX_TOP] + 9 + preYAdd;
                    // The score rows move to the right column. From here preY steps down by 14 px
                    // from each label to its gauge, then by 24 or 16 px to the next block.
                    recipeX = headX + 10;
                    preY += 3;
                    g.SetColor(60, 100, 200);
                    g.DrawString("美味しさ", recipeX, preY, 17);
                    g.SetColor(30, 30, 30);
                    // The quality number is placed 12 px in from the box's right margin, on the
                    // same row as its label.
                    apdat_.DrawNumImage(g, 76, (long)(recipe.qualityRank_), winfo[WNDRET_BOX_RIGHT] - 10 - 12, preY, 0, 4);
                    
                    preY += 14;
                    // The gauge runs from recipeX - 1 to the box right minus 8 and scales
                    // qualityRank_ against a full value of 20.
                    apdat_.DrawRankingGauge(g, 
                    recipeX - 1,
                    preY,
                    winfo[WNDRET_BOX_RIGHT] - 10 - recipeX + 2,
                    recipe.qualityRank_,
                    20, 1);
                    
                    preY += 24;

                    //値ぶみ
                    g.SetColor(60, 100, 200);
                    g.DrawString("価格", recipeX, preY, 17);
                    // The price colour argument depends on CheckBestSeason. The gauge below scales
                    // the same price against 4000, so a price of 1000 fills a quarter of it.
                    apdat_.DrawMoney(g, winfo[WNDRET_BOX_RIGHT] - 10, preY + 1, recipe.GetPrice(), 4, recipe.CheckBestSeason() ? 39 : 80, true);
                
                    preY += 14;
                    apdat_.DrawRankingGauge(g,
                        recipeX - 1,
                        preY,
                        winfo[WNDRET_BOX_RIGHT] - 10 - recipeX + 2,
                        recipe.GetPrice(),
                        4000, 1);
                    
                    preY += 16;
                    
                }
                else if(curTabNo == 1)
                {
                    // 属性
                    preY = winfo[WNDRET_BOX_TOP] + 12 + preYAdd;
                    // The affinity tab uses a fixed divider at x = 120. It has element gauges on
                    // the left and an age-by-gender grid on the right.
                    headX = 120;
                    
                    //罫線
                    g.SetColor(AppData.COLOR_RULED_LINE);
                    g.DrawLine(headX, winfo[WNDRET_BOX_TOP], headX, recipeBottom - 1, 1f);
                    recipeX = winfo[WNDRET_BOX_LEFT] + 10;
                    recipeY = preY;
                    // Draws four element rows, 19 px apart. Each row has an icon frame i, the
                    // short name, a gauge of elementsPoint_[i] against GetRankUpPoint(i), and a
                    // rank sprite anchored 5 px left of the divider.
                    for(int i=0; i<4; i++)
                    {
                        apdat_.resCom_.DrawSeb(g, recipeX, recipeY - 2, 54, i);
                        g.SetColor(60, 100, 200);
                        g.DrawString(LF("10,,+1"), Recipe.ELEMENTNAME_OMIT[i], recipeX + 22, recipeY, 17);
                        // The gauge starts 40 px after the row's icon and ends 25 px before the
                        // divider. With recipeX 20 and headX 120 it spans x 60 to 95, a width of
                        // 35.
                        int maxValx = recipeX + 40;
                        int maxValX = headX - 5 - 20;
                        int maxValXY = maxValX - maxValx;
                        apdat_.DrawRankingGauge(g, maxValx, recipeY + 1, maxValXY, recipe.elementsPoint_[i], recipe.GetRankUpPoint(i), 0);
                        apdat_.resCom_.DrawSebAnchor(g, headX - 5, recipeY + 11, 78, recipe.elementRank_[i], 68);
                        recipeY += 19;
                    }

                    preX = headX + 5;
                    
                    // Each VERTICAL_TABLE entry is one grid row holding customer-type indices. Its
                    // first index chooses the age label drawn at the row's left.
                    for(int age=0; age<data.Customer.VERTICAL_TABLE.Length; age++)
                    {
                        //年齢帯
                        int[] helper = data.Customer.VERTICAL_TABLE[age];
                        int v = helper[0];
                        g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                        g.DrawString(LF("9,-2,+2"), data.Customer.AGE_NAME[v], preX, preY, 17);
                        
                        for(int a=0; a<helper.Length; a++)
                        {
                            int[] areaInfo;
                            // After a 29 px label column, the space up to the box right margin is
                            // split evenly into helper.Length cells, one per customer type in the
                            // row.
                            areaInfo = apdat_.GetEvenlyDivisionArea(preX + 29, winfo[WNDRET_BOX_RIGHT] - 10, 1, a, helper.Length);

                            v = helper[a];
                            
                            //性別表示
                            if(a == 0)
                                g.SetColor(AppData.COLOR_AFFINITY_MALE);
                            else
                                g.SetColor(AppData.COLOR_AFFINITY_FEMALE);

                            g.FillRect(areaInfo[0], preY-3, areaInfo[1] - areaInfo[0], 18);
                            // The recipe's affinity level for that customer type indexes two
                            // IngredientData tables: one gives how many marks to draw and the
                            // other which sprite to use.
                            int affinity = recipe.affinities_[v];
                            int num = data.IngredientData.AFFINITY_NUM[affinity];
                            int sebNum = data.IngredientData.AFFINITY_SEB[affinity];
                            
                            // Marks are 9 px apart, or 7 px when there are four or more, and ax
                            // centres the group in the cell. For a cell from 100 to 140 with three
                            // marks, ax = 120 - 2*9/2 = 111, so marks sit at 111, 120 and 129.
                            int wari = 9;
                            if(num >= 4)
                            {
                                wari = 7;
                            }
                            int ax = areaInfo[0] + (areaInfo[1]-areaInfo[0])/2 - (num-1)*wari/2;
                            for(int i=0; i<num; i++)
                            {
                                apdat_.resCom_.DrawSebAnchor(g, ax+i*wari , preY, sebNum, 11, 2);
                            }
                        }
                        preY += 19;
                    }
                }
                else if(curTabNo == 2)
                {
                    //使用食材
                    preY = winfo[WNDRET_BOX_TOP] + 9 + preYAdd;
                    // The ingredients tab has a header row with a rule at preY + 13, then one 16
                    // px row per used ingredient.
                    preX = winfo[WNDRET_BOX_LEFT] + 10;
                    
                    g.SetColor(60, 100, 200);
                    g.DrawString(LF("10,,+1"), "使った食材", preX, preY, 17);
                    g.DrawString(LF("10,,+1"), "目利き", winfo[WNDRET_BOX_RIGHT] - 40, preY, 4);
                    g.SetColor(AppData.COLOR_RULED_LINE);
                    g.DrawLine(preX, preY + 13, winfo[WNDRET_BOX_RIGHT] - 10, preY + 13, 1f);
                    preY += 16;
                    
                    // contents_ is a jagged array and slots holding -1 are empty and skipped. The
                    // entry at [0][0] is treated as the main ingredient: its icon gets the extra
                    // flag, its name is blue and, only for recipes passing CheckOriginal, its
                    // judge score is shown on the right.
                    for(int t=0; t<recipe.contents_.Length; t++)
                    {
                        for(int i=0; i<recipe.contents_[t].Length; i++)
                        {
                            if(recipe.contents_[t][i] == -1)
                            {
                                continue;
                            }
                            int drawX = preX + 12 + 12;
                            IngredientData ingredientData = apdat_.ingredientData_[recipe.contents_[t][i]];
                            apdat_.DrawIcon(g, drawX - 1, preY - 1, ingredientData, recipe.cookType_, true, t == 0 && i == 0);
                        
                            g.SetColor(30, 30, 30);
                            if(t == 0 && i == 0)
                            {
                                g.SetColor(0, 0, 255);
                            }
                        
                            g.DrawString(LF("10,,+1"), ingredientData.name_, drawX + 20 , preY, 17);
                            if(t == 0 && i == 0 && recipe.CheckOriginal())
                            {
                                g.DrawString(LF("10,+10,+1"), LT("<0>点", recipe.judgeScore_), winfo[WNDRET_BOX_RIGHT] - 40 - 3, preY, 4);
                            }
                            preY += 16;
                        }
                    }
                }
                            
                // On the base-selection screen a two-row strip below recipeBottom shows the main
                // ingredient's ranks, with a vertical divider at x 120 on the first row.
                if(type_ == TYPE_ORG_BASESEL)
                {
                    //料理ベースの選択の時食材ランクを出す
                    g.SetColor(AppData.COLOR_RULED_LINE);
                    g.DrawLine(winfo[WNDRET_BOX_LEFT], recipeBottom, winfo[WNDRET_BOX_RIGHT]-1, recipeBottom, 1f);
                    g.DrawLine(winfo[WNDRET_BOX_LEFT], recipeBottom + 18, winfo[WNDRET_BOX_RIGHT]-1, recipeBottom + 18, 1f);
                    g.DrawLine(120, recipeBottom, 120, recipeBottom + 18, 1f);
                    preY = recipeBottom + 4;
                    
                    IngredientData ingredient;
                    ingredient = recipe.GetMainIngredientData();
                    
                    g.SetColor(60, 100, 200);
                    g.DrawString(LF("10,-7,+1"), "食材ランク", winfo[WNDRET_BOX_LEFT] + 15, preY, 17);
                    // The judge-difficulty sprite is anchored near x 110. Outside Japanese mode it
                    // moves 3 px right, plus another 2 px when the difficulty is 5.
                    apdat_.resCom_.DrawSebAnchor(g, 110 + ((Jp()) ? 0 : 3) + ((!Jp() && (ingredient.judgeDifficulty_ == 5)) ? 2 : 0), preY + 11, 76, ingredient.judgeDifficulty_, 68);
                    g.SetColor(60, 100, 200);
                    g.DrawString(LF("10,,+1"), "調理の手間", 130, preY, 17);
                    // The cook difficulty turns red when value2_ is lower than the ingredient's
                    // cookDifficulty_. An equal value stays dark.
                    if(value2_ < ingredient.cookDifficulty_)
                    {
                        g.SetColor(255, 0, 0);
                    }
                    else
                    {
                        g.SetColor(30, 30, 30);
                    }
                    g.DrawString(LF("10,,+1"), JString.ValueOf(ingredient.cookDifficulty_), winfo[WNDRET_BOX_RIGHT]-15, preY, 4);
                    preY += 18;

                    g.SetColor(60, 100, 200);
                    g.DrawString("開発費", 105, preY, 4);
                    // The development cost is red whenever CheckMoney rejects it, and dark
                    // otherwise.
                    int money = ingredient.GetDevelopCost();
                    if(apdat_.CheckMoney(money))
                    {
                        g.SetColor(30, 30, 30);
                    }
                    else
                    {
                        g.SetColor(255, 0, 0);
                    }
                    g.DrawString(YEN(money), 171, preY, 4);
                }

                // Type 24 has a one-line strip under the dish area with a centred message naming
                // the recipe's main ingredient.
                if(type_ == 24)
                {
                    //料理強化
                    g.SetColor(AppData.COLOR_RULED_LINE);
                    g.DrawLine(winfo[WNDRET_BOX_LEFT], recipeBottom, winfo[WNDRET_BOX_RIGHT]-1, recipeBottom, 1f);
                    preY = recipeBottom + 4;
                    g.SetColor(30, 30, 30);
                    g.DrawString2(LT("<co=0,0,255><0></co> を強化します", recipe.GetMainIngredientData().name_), 120, preY, 2);
                }
                
                //メニューボタン
                preY = GetBoxFooterY(winfo[WNDRET_BOX_BOTTOM]);
                bool isDispMenu = (scrollValue_ != 0);
                
                if(scrollValue_ == 0)
                {
                    int[] areaInfo = null;
                    // Type 29 draws two commands centred in the halves left and right of x 120;
                    // select_ 0 or 1 highlights one of them. Each command's drawn rectangle
                    // becomes a touch area with its own value, 131072 for the left one and 131073
                    // for the right.
                    if(type_ == 29)
                    {
                        g.SetColor(30, 30, 30);
                        
                        //左
                        areaInfo = DrawCommand(g, "保管する", 120 - (120-winfo[WNDRET_BOX_LEFT])/2 , preY, 2, select_ == 0, 10, select_ == 0);
                        surface.GameView.AddTouch(g, 2, areaInfo[0], areaInfo[1], areaInfo[2], areaInfo[3], 131072);
                        
                        //右
                        g.SetColor(255, 0, 0);
                        areaInfo = DrawCommand(g, "消去する", 120  + (winfo[WNDRET_BOX_RIGHT]-120)/2 , preY, 2, select_ == 1, 10, select_ == 1, Graphics.GetColorOfRGB(255, 0, 0));
                        surface.GameView.AddTouch(g, 2, areaInfo[0], areaInfo[1], areaInfo[2], areaInfo[3], 131073);
                    }
                    else if(type_ == 25)
                    {
                        g.SetColor(60, 100, 200);
                        // Type 25 names the customer who placed the order when sushi_.order_
                        // exists; otherwise it falls back to the season row. Either way it
                        // registers a touch without a rectangle, built with TouchOption.Create(2).
                        if(sushi_.order_ != null)
                        {
                            g.DrawString(LT("<0>さんの注文品です", sushi_.order_.GetCharacter().name_), 120, preY, 2);
                        }
                        else
                        {
                            isDispMenu = true;
                        }
                        surface.GameView.AddTouch(2, TouchOption.Create(2));
                    }
                    else if(type_ == TYPE_BEST_RECIPE)
                    {
                        isDispMenu = true;
                        surface.GameView.AddTouch(2, TouchOption.Create(2));
                    }
                    else if(type_ == 26)
                    {
                        g.SetColor(30, 30, 30);
                        
                        areaInfo = DrawCommand(g, "応募する", 120 , preY, 2, true, 10, true);
                        surface.GameView.AddTouch(g, 2, areaInfo[0], areaInfo[1], areaInfo[2], areaInfo[3]);
                    }
                    else if(type_ == 24)
                    {
                        // With zero item stock the command is drawn grey, but its touch area is
                        // still registered.
                        int ingredientStock = apdat_.GetUseItemStock();
                        g.SetColor(30, 30, 30);
                        if(ingredientStock == 0)
                        {
                            g.SetColor(128, 128, 128);
                        }
                        areaInfo = DrawCommand(g, "決定ｷｰでｱｲﾃﾑを使う", 120, preY, 2, true, 10, true);
                        surface.GameView.AddTouch(g, 2, areaInfo[0], areaInfo[1], areaInfo[2], areaInfo[3]);
                    }
                    else if(type_ == TYPE_ORG_BASESEL)
                    {
                        g.SetColor(30, 30, 30);
                        
                        areaInfo = DrawCommand(g, "次へ進む", 120 , preY, 2, true, 10, true);
                        surface.GameView.AddTouch(g, 2, areaInfo[0], areaInfo[1], areaInfo[2], areaInfo[3]);
                    }
                    else if(type_ == 30)
                    {
                        g.SetColor(30, 30, 30);
                        areaInfo = DrawCommand(g, "消去する", 120, preY, 2, true, 10, true);
                        surface.GameView.AddTouch(g, 2, areaInfo[0], areaInfo[1], areaInfo[2], areaInfo[3]);
                    }
                }
                
                // The season row draws four icons 44 px apart starting at x 55. An out-of-season
                // entry uses frame i + 4 and grey text; for example, season 2 out of season draws
                // frame 6 at x 143.
                if(isDispMenu)
                {
                    //旬
                    preY += 2;
                    
                    g.SetColor(60, 100, 200);
                    g.DrawString(LF("10,-7,+1"), "旬", winfo[WNDRET_BOX_LEFT] + 6, preY, 17);
                    
                    preX = 55;
                    for(int i=0; i<4; i++)
                    {
                        int img = i;
                        
                        if(! recipe.season_[i])
                        {
                            img += 4;
                        }
                        
                        apdat_.resCom_.DrawSeb(g, preX, preY-4, 61, img);
                        
                        if(recipe.season_[i])
                        {
                            g.SetColor(30, 30, 30);
                        }
                        else
                        {
                            g.SetColor(128, 128, 128);
                        }
                        
                        g.DrawString(LF("10,+2,+1"), AppData.SEASONNAME[i], preX + 17, preY, 17);
                        preX += 44;
                    }
                }
            }
            else if(type_ == TYPE_NEW_INGREDIENT ||
                    type_ == TYPE_NEW_BUILD ||
                    type_ == TYPE_NEW_CUSTOMER ||
                    type_ == TYPE_NEW_COOKTYPE)
            {
                // The announcement is only drawn while this form is the top form. Returning early
                // also skips the frame_ increment below, so the reveal animation pauses while
                // another form covers it.
                if(! apdat_.IsTopForm(this))
                {
                    return;
                }
                
                string title = string.Empty;
                if(type_ == TYPE_NEW_BUILD)
                {
                    // arg1_ == 1 selects the acquisition title for buildings, and it also chooses
                    // the "increased" message text further down.
                    if(arg1_ == 1)
                    {
                        title = "施設の取得";
                    }
                    else
                    {
                        title = "新しい施設";
                    }
                }
                if(type_ == TYPE_NEW_INGREDIENT)
                {
                    title = "新しい食材";
                }
                if(type_ == TYPE_NEW_CUSTOMER)
                {
                    title = "新しい客層";
                }
                if(type_ == TYPE_NEW_COOKTYPE)
                {
                    title = "新しい料理";
                }
                
                apdat_.DrawWindow(g, 200, 170, 0, title);
                
                apdat_.DrawBox(g, 26, 54, 212, 199);
                
                // eventIds_[page_] picks the event resource. Its header animation cycles through
                // three frames, advancing every 4 ticks.
                int id = eventIds_[page_];
                int preY = 55;
                resEvents_[id].seb[0].DrawFrame(g, 29, preY + 2, resEvents_[id].img, (loopCounter_ / 4) % 3, -1);
                
                // The two side animations use sequence 4 for ingredients and cook types, 3 for
                // buildings and 5 for customers. Each one is stepped with loopCounter_ modulo that
                // sequence's frame count, so it loops.
                int seq = 5;
                if(type_ == TYPE_NEW_INGREDIENT)
                {
                    seq = 4;
                }
                else if(type_ == TYPE_NEW_BUILD)
                {
                    seq = 3;
                }
                else if(type_ == TYPE_NEW_COOKTYPE)
                {
                    seq = 4;
                }

                resEvents_[id].DrawSeb(g, 60, preY + 80, seq, loopCounter_ % resEvents_[id].seb[seq].GetMaxFrame());
                
                resEvents_[id].DrawSeb(g, 180, preY + 80, seq, loopCounter_ % resEvents_[id].seb[seq].GetMaxFrame());
                
                // frame_ advances once per drawn frame, and y = frame_ * 3, capped at 49, is the
                // height of the text reveal clip. Frame 10 shows 30 px, and from frame 17 on (51
                // capped to 49) the text is fully shown, which is also when the continue marker
                // and touch appear.
                frame_++;
                int y = frame_ * 3;
                if(y >= 49)
                {
                    y = 49;
                }
                
                if(type_ == TYPE_NEW_BUILD)
                {
                    resEvents_[id].DrawSeb(g, 120, preY + 76, 1);
                    // The model preview is clipped to a 72×64 area centred on x 120.
                    g.SetClip(84, preY + 76 - 32, 72, 64);
                    int prePrePos = 90;
                    int prePos = preY + 70 - 29;
                    // Larger footprints are drawn lower: an area of 9 moves down 29 px, and an
                    // area of 6 to 8 moves down 15 px. A model taller than it is wide shifts 15 px
                    // left, and one wider than tall shifts 15 px right; a 2×3 model therefore
                    // lands 15 px lower and 15 px left.
                    if(chipModel_.sizeWidth_ * chipModel_.sizeHeight_ == 9)
                    {
                        prePos += 29;
                    }
                    else if(chipModel_.sizeWidth_ * chipModel_.sizeHeight_ >= 6)
                    {
                        prePos += 15;
                    }
                    
                    if(chipModel_.sizeWidth_ != chipModel_.sizeHeight_)
                    {
                        if(chipModel_.sizeWidth_ < chipModel_.sizeHeight_)
                        {
                            prePrePos = prePrePos - 15;
                        }
                        else
                        {
                            prePrePos = prePrePos + 15;
                        }
                    }
                    apdat_.DrawChipModel(g, chipModel_, prePrePos, prePos, false, AppData.ClampMin(chipModel_.frame_, 0), true);
                    g.ClearClip();
                }
                else if(type_ == TYPE_NEW_INGREDIENT)
                {
                    apdat_.resCook_.DrawSeb(g, 120, preY + 76, 0, 1);
                    int preX = 84;
                    int preY2 = preY + 76 - 32;
                    int w = 72;
                    int h = 64;
                    g.SetClip(preX, preY2, w, h);
                    
                    // max counts cook types that the ingredient can be used in and whose state_ is
                    // 1. It sets how many slots the layout below divides the clip area into.
                    int max = 0;
                    for(int i=0; i<apdat_.cookTypeData_.Length; i++)
                    {
                        if(ingredient_.CheckUse(i))
                        {
                            if(apdat_.cookTypeData_[i].state_ == 1)
                            {
                                max++;
                            }
                        }
                    }
                    
                    int cnt = 0;
                    // The loop walks cook types from last to first, skipping those the ingredient
                    // can't be used in and those with state_ 0. cnt counts the dishes already
                    // placed.
                    for(int i=apdat_.cookTypeData_.Length-1; i>=0; i--)
                    {
                        if(ingredient_.CheckUse(i))
                        {
                            if(apdat_.cookTypeData_[i].state_ == 0)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            continue;
                        }
                        
                        int[] info;
                        // The x slot is reversed (max - cnt - 1) while the y slot is cnt, so
                        // dishes form a diagonal. With max 3, the first dish placed takes x slot 2
                        // and y slot 0, and the third takes x slot 0 and y slot 2.
                        info = apdat_.GetEvenlyDivisionArea(preX + 10, preX + w - 10, 0, max - cnt - 1, max);
                        int posX = info[0] + (info[1] - info[0]) / 2;
                        
                        info = apdat_.GetEvenlyDivisionArea(preY2 + 15, preY2 + h - 20, 0, cnt, max);
                        int posY = info[0] + (info[1] - info[0]) / 2;
                            
                        if(i == 2)
                        {
                            posX += 2;
                        }
                        // A two-row contents array is built, and the row for ingredient_.type_ is
                        // replaced by a one-element array holding the ingredient's id. This is the
                        // same shape DrawCooks receives from recipe.contents_.
                        int[][] contents = JTool.MakeArray<int[][]>(new int[]{2, 0});
                        contents[ingredient_.type_] = new int[]{ingredient_.id_};
                        
                        apdat_.DrawCooks(g, posX, posY, i, contents, true, -1, 0, true);
                        cnt++;
                    }
                    g.ClearClip();
                }
                else if(type_ == TYPE_NEW_COOKTYPE)
                {
                    apdat_.resCook_.DrawSeb(g, 120, preY + 76, 0, 1);
                    // The cook-type preview passes null contents, so only the cook type's own
                    // image is requested.
                    apdat_.DrawCooks(g, 120, preY + 76, cookType_.id_, null, true, 0, 0, false);
                }
                else if(type_ == TYPE_NEW_CUSTOMER)
                {
                    resEvents_[id].DrawSeb(g, 120, preY + 76, 1);
                    apdat_.DrawHuman(g, 120, preY + 50 + 23, 4, apdat_.GetBodyFrame(4, loopCounter_), chara_.id_);
                    apdat_.DrawFukidashi(g, 120, preY + 50 + 20 - 30, 11, 0);
                }
                
                // The clip's height y grows each frame, so the two-line message is revealed
                // downward from preY + 90.
                g.SetClip(28, preY + 90, 182, y);
                string prePreText = null;
                // Buildings have three texts: one for arg1_ == 1, one for models with FLAG_UNIQUE,
                // and a default one. The other types have one text each, formatted with LT from
                // the unlocked item's name.
                if(type_ == TYPE_NEW_BUILD)
                {
                    if(arg1_ == 1)
                    {
                        prePreText = LT("<co=3c64c8><0></co>が\n増えました!!", chipModel_.name_);
                    }
                    else if(chipModel_.Check(ChipModel.FLAG_UNIQUE))
                    {
                        prePreText = LT("<co=3c64c8><0></co>が\n建築可能になりました!!", chipModel_.name_);
                    }
                    else
                    {
                        prePreText = LT("新たに<co=3c64c8><0></co>が\n建築可能になりました!!", chipModel_.name_);
                    }
                }
                if(type_ == TYPE_NEW_INGREDIENT)
                {
                    prePreText = LT("新たに<co=3c64c8><0></co>が\n販売できるようになりました!!", ingredient_.name_);
                }
                if(type_ == TYPE_NEW_COOKTYPE)
                {
                    prePreText = LT("新たに<co=3c64c8><0></co>が\n扱えるようになりました!!", cookType_.name_);
                }
                if(type_ == TYPE_NEW_CUSTOMER)
                {
                    prePreText = LT("新たに<co=3c64c8><0></co>さんが\nお客様になりました!!", chara_.name_);
                }
                TextLayout.Draw(g, prePreText, 28, preY + 90, 182, 44,
                                Graphics.GetColorOfRGB(37, 35, 54), 4, 34);
                g.ClearClip();
                
                // After 17 frames a marker sprite is drawn at the lower right and a touch is
                // registered, and only then can the announcement be dismissed.
                if(frame_ >= 17)
                {
                    apdat_.resCom_.seb[27].Draw(g, 203, preY + 145, apdat_.resCom_.img, -1);
                    surface.GameView.AddTouch(2);
                }
                //***********************************
            }
            else if(type_ == TYPE_COOKTEST)
            {
                // The cook-test screen paints the whole 240×240 area itself. page_ indexes both
                // cookTypeData_ and the per-cook-type lists by the cook type's id.
                g.SetColor(252, 249, 236);
                g.FillRect(0, 0, 240, 240);
                CookTypeData cookTypeData = apdat_.cookTypeData_[page_];
                
                int testSelect = select_;
                int testPlatePage = value1_;
                
                // The column count is the sum of the main and sub definitions' second values. The
                // key handling below wraps select_ within this count.
                int plateColCnt = cookTypeData.mainDefinition_[1] + cookTypeData.subDefinition_[1];
                
                int plateMax = apdat_.resPlate_.seb[0].GetMaxFrame();
                // crList holds each column's cursor, scrList each column's top visible row and
                // indtestCandiArray each column's candidate ingredient ids, all stored per cook
                // type so the picks survive page changes.
                int[] crList = qlist1_[cookTypeData.id_];
                int[] scrList = qlist2_[cookTypeData.id_];
                int[][] indtestCandiArray = clist1_[cookTypeData.id_];
                int[][] ings = JTool.MakeArray<int[][]>(new int[]{2, 0});
                
                // Builds ings from the current picks: for k 0 and 1 it collects the chosen id of
                // each column whose ingredient type_ equals k. A -1 pick, drawn as none, is left
                // out.
                for(int k=0; k<2; k++)
                {
                    bririlin.unity.util.FastVector selectArray = new bririlin.unity.util.FastVector();
                    for(int i=0; i<crList.Length; i++)
                    {
                        int ingredientId = indtestCandiArray[i][crList[i]];
                        if(ingredientId != -1)
                        {
                            if(apdat_.ingredientData_[ingredientId].type_ == k)
                            {
                                selectArray.AddElement(new JInteger(ingredientId));
                            }
                        }
                    }
                    ings[k] = apdat_.IntegerFastVectorToIntAry(selectArray);
                }

                int draw_x = 51;
                int draw_y = 2;

                //料理アイコン
                apdat_.resCook_.DrawSeb(g, draw_x, draw_y, 0, 0);
                apdat_.DrawCooks(g, draw_x, draw_y, page_, ings, false, testPlatePage, 0, false);

                int mini_x = draw_x - 14 - 15;
                int mini_y = draw_y + 28;

                apdat_.resCom_.DrawSeb(g, mini_x, mini_y, 50, 0);
                apdat_.resGame_.DrawSeb(g, mini_x + 8, mini_y + 10, 9, value1_);
                apdat_.DrawMiniCooks(g, mini_x, mini_y, page_, ings, false);
                //罫線*上:第一線
                draw_y = draw_y + 70 + 4;
                g.SetColor(AppData.COLOR_RULED_LINE);
                g.DrawLine(0, draw_y, 240, draw_y, 1f);
                //罫線*上:第二線
                g.SetColor(200, 200, 200);
                g.DrawLine(0, draw_y, 240, draw_y, 1f);
                
                g.SetColor(255, 255, 255);
                g.FillRect(0, draw_y + 1, 240, 240);
                
                for(int i=0; i<plateColCnt; i++)
                {
                    // Column widths come from dividing 240 by crList.Length, while the loop runs
                    // plateColCnt times. Each column is clipped to its width minus the 1 px
                    // divider.
                    int[] w = apdat_.GetEvenlyDivisionArea(0, 240, 1, i, crList.Length);
                    //罫線
                    g.SetColor(0, 0, 0);
                    g.DrawLine(w[1] - 1, draw_y, w[1] - 1, 240, 1f);
                    
                    g.SetClip(w[0], 0, w[1]-w[0]-1, 240);

                    int[] result = indtestCandiArray[i];
                    //食材名描画
                    int row_y = draw_y + 6;
                    // Shows up to 10 candidates from scrList[i], 16 px apart, stopping at the
                    // list's end. The cursor row gets the command background and text colours.
                    for(int j=scrList[i]; j<scrList[i]+10; j++)
                    {
                        if(j >= result.Length)
                        {
                            break;
                        }
                        
                        if(j == crList[i])
                        {
                            g.SetColor(AppData.COLOR_COMMAND_BG);
                            g.FillRect(w[0], row_y - 1, w[1] - w[0], 14);
                            g.SetColor(AppData.COLOR_COMMAND_TEXT);
                        }
                        else
                        {
                            g.SetColor(30, 30, 30);
                        }
                        g.DrawString((result[j] == -1) ? "なし" : apdat_.ingredientData_[result[j]].omit_, w[0] + 2, row_y, 17);
                        row_y += 16;
                    }
                    
                    int preY = draw_y + 1;
                    // The scrollbar scale uses k + 1 as the total count, with k at least 9, so
                    // lists of 10 or fewer fill the track. With 20 items, a track of 163 px (240 -
                    // 77) and a top row of 5, the bar starts at 77 + 5*163/20 = 117 and is
                    // 10*163/20 = 81 px tall.
                    int k = result.Length - 1;
                    int viewElementMax = 10;
                    if(k < viewElementMax - 1)
                    {
                        k = viewElementMax - 1;
                    }
                    if(k < 0)
                    {
                        k = 0;
                    }
                    
                    int lineH = 240 - preY;
                    int posY = preY + scrList[i] * lineH / (k + 1);
                    int lineH2 = viewElementMax * lineH / (k + 1);
                    if(posY + lineH2 > preY + lineH)
                    {
                        lineH2 = lineH - posY;
                    }
                    if(lineH2 > 0)
                    {
                        g.SetColor(Graphics.GetColorOfRGB(0x00, 0x00, 0xff));
                        g.FillRect(w[1]-3, posY, 2, lineH2);
                    }
                    
                    // Columns other than select_ are dimmed with a translucent black fill under
                    // render mode 1. The mode is reset to 0 straight away so later drawing is
                    // opaque.
                    if(testSelect != i)
                    {
                        g.SetRenderMode(1, 56, 200);
                        g.SetColor(0, 0, 0);
                        g.FillRect(w[0], draw_y + 1, w[1] - w[0] - 1, 240);
                        g.SetRenderMode(0, 255, 0);
                    }
                    g.ClearClip();
                }
                
                //画面項目
                g.SetColor(0, 0, 0);
                g.DrawString("種類 \uE6E2 " + Format((page_ + 1) + "/" + qlist1_.Length, 5) + " \uE6E3", 140, 10, 17);
                g.DrawString("お皿 \uE6E8 " + Format(value1_ + 1 + "/" + plateMax, 5) + " \uE6E9", 140, 26, 17);

                // ScrollControl works on the shared scrollValue_. The selected column's scroll is
                // loaded into it, ScrollControl returns the new cursor, and the updated
                // scrollValue_ is stored back. Changing this order would lose the column's scroll
                // position.
                scrollValue_ = scrList[testSelect];
                crList[testSelect] = ScrollControl(indtestCandiArray[testSelect].Length, 10, crList[testSelect]);
                scrList[testSelect] = scrollValue_;
                
                if(canvas_.CheckKeyRepeat(65536))
                {
                    // Adding plateColCnt - 1 instead of subtracting 1 keeps the modulo
                    // non-negative. With three columns, select_ 0 wraps to 2.
                    select_ = (select_ + plateColCnt - 1) % plateColCnt;
                }
                if(canvas_.CheckKeyRepeat(262144))
                {
                    select_ = (select_ + 1) % plateColCnt;
                }
                
                int oldPage = page_;
                if(canvas_.CheckKeyRepeat(2))
                {
                    page_ = (page_ + qlist1_.Length - 1) % qlist1_.Length;
                }
                if(canvas_.CheckKeyRepeat(4))
                {
                    page_ = (page_ + 1) % qlist1_.Length;
                }
                // Changing the cook type resets the selected column to 0, because the new type can
                // have fewer columns.
                if(oldPage != page_)
                {
                    select_ = 0;
                }
                
                if(canvas_.CheckKeyRepeat(128))
                {
                    // value1_ is the plate frame. It wraps the same way over the plate sprite's
                    // frame count and is also what the large and mini icons draw.
                    value1_ = (value1_ + plateMax - 1) % plateMax;
                }
                if(canvas_.CheckKeyRepeat(256))
                {
                    value1_ = (value1_ + 1) % plateMax;
                }
                
                if(apdat_.IsPushSoftLabel(2))
                {
                    Pop();
                }
            }
            else if(type_ == TYPE_CUSTOMER)
            {
                // In the customer window the tab comes from tabs_[page_], so here page_ is the tab
                // and not a list index. Tab 2 passes 8 instead of 21 to DrawWindow.
                int preY = 21;
                int curTabNo = tabs_[page_];
                if(curTabNo == 2)
                {
                    preY = 8;
                }

                int[] winfo = DrawWindow(g, 218, 166, "お客さん情報", 8, 24, preY, WNDFLAG_BOX, page_, tabs_.Length);
                            
                int preX = winfo[WNDRET_BOX_LEFT] + 10;
                preY = GetBoxHeaderY(winfo[WNDRET_BOX_TOP]);

                int contentX = winfo[WNDRET_BOX_LEFT] + 10;
                int contentY = preY + 10;

                // GetCustomerType is used both for the age-gender label and, on tab 2, as the
                // index into each ingredient's affinities_.
                int genderAge = chara_.GetCustomerType();

                if(curTabNo == 0)
                {
                    g.SetColor(30, 30, 30);
                    g.DrawString(LF(",-15"), chara_.name_, 96, preY, 2);

                    g.SetColor(60, 100, 200);
                    g.DrawString(LF("10,-12,+1"), data.Customer.AGE_GENDER_NAME[genderAge], winfo[WNDRET_BOX_RIGHT] - 5 - 24, preY, 2);

                    preY = winfo[WNDRET_BOX_TOP] + 15;
                    int contentX2 = 110;


                    // A customerType_ of 0 shows no badge. A value of 1 shows one label and any
                    // other non-zero value the other, each on a filled rounded bar in the left
                    // column.
                    if(human_.customerType_ != 0)//お客さんです
                    {
                        contentX = winfo[WNDRET_BOX_LEFT] + (contentX2 - winfo[WNDRET_BOX_LEFT]) / 2;
                        if(! Jp())
                        {
                            contentX -= 4;
                        }
                        contentY = preY;
                        apdat_.DrawFillArcRect(g, winfo[WNDRET_BOX_LEFT] + 15 - 2 + ((Jp()) ? 0 : -4), contentY - 2, contentX2 - winfo[WNDRET_BOX_LEFT] - 15 * 2 + 4, 16, 1, 255, 255, 255, 247, 221, 177);
                        g.SetColor(200, 100, 60);
                        if(human_.customerType_ == 1)
                        {
                            g.DrawString("食事客", contentX, contentY, 2);
                        }
                        else
                        {
                            g.DrawString("利用客", contentX, contentY, 2);
                        }    
                    }
                    g.SetColor(60, 100, 200);
                    g.DrawString(LF("9,-10,+2"), "期待 ", contentX2, preY, 17);
                    
                    g.SetColor(30, 30, 30);
                    int chara_exRank = chara_.GetExpectRank();
                    // Draws five marks right-aligned in steps of 13 px (12 px outside Japanese
                    // mode). The first chara_exRank of them use frame 1, so a rank of 3 fills the
                    // three left-most.
                    for(int j=0; j<5; j++)
                    {
                        contentX = winfo[WNDRET_BOX_RIGHT] - 10 - 13 - (5 - j - 1) * 13;
                        if(! Jp())
                        {
                            contentX = winfo[WNDRET_BOX_RIGHT] - 5 - 12 - (5 - j - 1) * 12;
                        }
                        int seb = 0;
                        if(j < chara_exRank)
                        {
                            seb = 1;
                        }
                        apdat_.resCom_.DrawSeb(g, contentX, preY - 1, 31, seb);
                    }
                    
                    //食欲バー
                    preY = preY + 18;
                    g.SetColor(60, 100, 200);
                    g.DrawString(LF("10,,+1"), "食欲", contentX2, preY, 17);

                    g.SetColor(30, 30, 30);
                    //数字
                    g.DrawString(LF("10,,+1"), JString.ValueOf(chara_.appetite_), winfo[WNDRET_BOX_RIGHT] - 76, preY, 4);

                    contentX = winfo[WNDRET_BOX_RIGHT] - 76 + 5;
                    //バー
                    if(chara_.appetite_ >= 100)
                    {
                        apdat_.DrawRankingGauge(g, contentX, preY, winfo[WNDRET_BOX_RIGHT] - 10 - contentX, 100, 100, 0);
                    }
                    else
                    {
                        apdat_.DrawRankingGauge(g, contentX, preY, winfo[WNDRET_BOX_RIGHT] - 10 - contentX, chara_.appetitePoints_, chara_.GetAppetitePointMax(), 0);
                    }
                    

                    preY = preY + 18;
                    g.SetColor(60, 100, 200);
                    g.DrawString(LF("10,,+1"), "予算", contentX2, preY, 17);
                    g.SetColor(30, 30, 30);
                    g.DrawString(LF("10,,+1"), YEN(human_.money_), winfo[WNDRET_BOX_RIGHT] - 10, preY, 4);

                    preY = winfo[WNDRET_BOX_BOTTOM] - 20;
                    g.SetColor(60, 100, 200);
                    g.DrawString(LF("10,,+1"), "ファン", winfo[WNDRET_BOX_LEFT] + 10, preY, 17);

                    contentX = winfo[WNDRET_BOX_LEFT] + 10 + 58;

                    contentY = preY + 1;
                    apdat_.DrawFillArcRect(g, contentX - 18, contentY - 2, 36, 13, 1, 255, 255, 255, 0, 0, 0);
                    apdat_.DrawNumImage(g, 41, (long)(chara_.fan_), contentX, contentY, 0, 2);

                    // The estimation gauge starts at the right column's x, while contentX2 is then
                    // reused as the left column's centre where the animated customer figure is
                    // drawn.
                    apdat_.DrawRankingGauge(g, contentX2, contentY, winfo[WNDRET_BOX_RIGHT] - 10 - contentX2, chara_.estimation_, chara_.GetEstimationMax(), 1);
                    contentX2 = winfo[WNDRET_BOX_LEFT] + (contentX2 - winfo[WNDRET_BOX_LEFT]) / 2;
                    contentY = winfo[WNDRET_BOX_BOTTOM] - 40;
                    apdat_.DrawHuman(g, contentX2, contentY, 4, apdat_.GetBodyFrame(4, loopCounter_), chara_.id_);
                    
                    // The footer shows a small portrait, a marker sprite and text_ on one line
                    // that ends 6 px before the window's right edge.
                    preY = GetBoxFooterY(winfo[WNDRET_BOX_BOTTOM]);
                    apdat_.DrawHuman(g, winfo[WNDRET_BOX_LEFT] + 10 - 2, preY + 7, 0, 1, chara_.id_);
                    apdat_.resCom_.DrawSeb(g, winfo[WNDRET_BOX_LEFT] + 20 - 3, preY - 3, 63);
                    g.SetColor(30, 30, 30);
                    TextLayout.Draw(g, text_, winfo[WNDRET_BOX_LEFT] + 25,  preY,  winfo[WNDRET_RIGHT] - (winfo[WNDRET_BOX_LEFT] + 25) - 6,  12, g.GetColor(), 0, 1);
                }
                else if(curTabNo == 1)
                {
                    bririlin.unity.util.FastVector historyList = human_.history_;
                    g.SetColor(60, 100, 200);
                    g.DrawString("食事履歴", winfo[WNDRET_BOX_LEFT] + 10, preY, 17);
                    g.DrawString("評価", winfo[WNDRET_BOX_RIGHT] - 56, preY, 4);
                    g.DrawString("値段", winfo[WNDRET_BOX_RIGHT] - 10, preY, 4);
                    // The history list shows at most six rows, starting at scrollValue_. A
                    // satisfaction or price of -1 leaves that cell blank.
                    DrawScroll(g, winfo, historyList.elementCount, 7, 0, -1);
                    //リスト
                    preY = winfo[WNDRET_BOX_TOP] + 6;
                    for(int i=scrollValue_; i<scrollValue_ + 6; i++)
                    {
                        if(i >= historyList.elementCount)
                        {
                            break;
                        }
                        
                        game.Human.EatRecord eatRecord = (game.Human.EatRecord)historyList.elementData[i];
                        apdat_.resCom_.DrawSeb(g, contentX, preY, 50, 0);
                        g.SetClip(contentX, preY-2, 14, 15);
                        apdat_.DrawMiniRecipePlate(g, contentX, preY, eatRecord.recipe_, eatRecord.plate_);
                        g.ClearClip();
                        g.SetColor(30, 30, 30);
                        g.DrawString(LF("10,,+1"), eatRecord.recipe_.name_, contentX + 20, preY, 17);
                        if(eatRecord.satisfaction_ != -1)
                        {
                            g.DrawString(LF("10,,+1"), JString.ValueOf(eatRecord.satisfaction_), winfo[WNDRET_BOX_RIGHT] - 56 - 6, preY, 4);
                        }
                        if(eatRecord.price_ != -1)
                        {
                            g.DrawString(LF("10,,+1"), YEN(eatRecord.price_), winfo[WNDRET_BOX_RIGHT] - 10, preY, 4);
                        }
                        preY = preY + 16;
                    }
                    
                    preY = GetBoxFooterY(winfo[WNDRET_BOX_BOTTOM]);
                    
                    // The totals run over the whole history, not just the visible rows, and skip
                    // -1 values. The count shown is every record, including those with blanks.
                    int satisfactionAll = 0;
                    int priceAll = 0;
                    for(int i=0; i<historyList.elementCount; i++)
                    {
                        game.Human.EatRecord eatRecord = (game.Human.EatRecord)historyList.elementData[i];
                        if(eatRecord.price_ != -1)
                        {
                            priceAll = priceAll + eatRecord.price_;
                        }
                        if(eatRecord.satisfaction_ != -1)
                        {
                            satisfactionAll = satisfactionAll + eatRecord.satisfaction_;
                        }
                    }
                    
                    g.SetColor(60, 100, 200);
                    g.DrawString("合計", winfo[WNDRET_BOX_LEFT] + 5, preY, 17);
                    g.SetColor(30, 30, 30);
                    g.DrawString(LF(",+25"), LT("<0>品", historyList.elementCount), winfo[WNDRET_BOX_LEFT] + 5 + 56, preY, 4);
                    g.DrawString(JString.ValueOf(satisfactionAll), winfo[WNDRET_BOX_RIGHT] - 56 - 6, preY, 4);
                    g.DrawString(YEN(priceAll), winfo[WNDRET_BOX_RIGHT] - 10, preY, 4);
                }
                else if(curTabNo == 2)
                {
                    apdat_.DrawHuman(g, winfo[WNDRET_BOX_LEFT] + 10, winfo[WNDRET_BOX_TOP] - 1, 1, 2, chara_.id_);
                    g.SetColor(60, 100, 200);
                    g.DrawString("好き", winfo[WNDRET_BOX_LEFT] + (120 - winfo[WNDRET_BOX_LEFT]) / 2, preY, 2);
                    g.DrawString("嫌い", 120 + (winfo[WNDRET_BOX_RIGHT] - 120) / 2, preY, 2);
                    
                    g.SetColor(AppData.COLOR_RULED_LINE);
                    g.DrawLine(120, winfo[WNDRET_BOX_TOP] + 3, 120, winfo[WNDRET_BOX_BOTTOM] - 3, 1f);
                    
                    preY = winfo[WNDRET_BOX_TOP] + 6;
                    // qlist1_ holds two lists here: index 0 is drawn in the left half under the
                    // first heading and index 1 in red in the right half. Rows are 28 px apart,
                    // and an id of -1 skips its row but keeps its slot.
                    for(int q=0; q<qlist1_.Length; q++)
                    {
                        int[] preArrayInfo;
                        preArrayInfo = apdat_.GetEvenlyDivisionArea(winfo[WNDRET_BOX_LEFT] + 10, winfo[WNDRET_BOX_RIGHT] - 10, 10, q, 2);
                        
                        for(int l=0; l<qlist1_[q].Length; l++)
                        {
                            int id = qlist1_[q][l];
                            int posY = preY + l * 28;
                            if(id == -1)
                            {
                                continue;
                            }
                            IngredientData ingredientData = apdat_.ingredientData_[id];
                            
                            apdat_.DrawIcon(g, preArrayInfo[0], posY, ingredientData, ingredientData.mainViewCook_, true, true);

                            
                            g.SetColor(Graphics.GetColorOfRGB(0x1e, 0x1e, 0x1e));
                            if(q == 1)
                            {
                                g.SetColor(255, 0, 0);
                            }
                            g.DrawString(LF("10,,+1"), ingredientData.name_, preArrayInfo[0] + 20, posY, 17);
                            
                            // The mark sprite is chosen from the ingredient's affinity for this
                            // customer type: 48 below 2 and 47 otherwise. Four marks are always
                            // drawn.
                            int aff = ingredientData.affinities_[chara_.GetCustomerType()];
                            posY = posY + 12;
                            int num = 4;
                            int sebNum = ((aff < 2) ? 48 : 47);
                            
                            // Marks end 32 px before the half's right edge, counting 15 px back
                            // for the four marks. With a right edge of 110 they sit at x 63, 73,
                            // 83 and 93.
                            int x = preArrayInfo[1] - 10 - 20 - 2 - (num - 1) * 5;
                            for(int i = 0; i < num; i++)
                            {
                                apdat_.resCom_.DrawSeb(g, x + i * 10, posY, sebNum, 11);
                            }
                        }   
                    }
                }
                // Registered after every tab, so the customer window accepts a touch whichever tab
                // is shown.
                surface.GameView.AddTouch(2, TouchOption.Create(2));
            }
            else
            {
                // Any type_ not handled above is drawn by _draw4, which continues the chain of
                // draw methods.
                _draw4(g);
            }
        }
    }
}
