/*
 * Runs one update step of the game form. It first resets the per-frame script argument slots,
 * stops early while a dialog is open or another form is on top, prunes special-research staff and
 * settles any finished contest result. It then branches on state_. State 7 plays the contest
 * cutscene as a set of task queues and returns straight away. A cursor "catch" animation runs in
 * state 5 or while isBuildTrack_ is set. State 6 plays the lot-expansion camera and destruction
 * sequence. State 0 runs the shop simulation: customers, scripts, delayed events, clock, contest
 * start, research, humans, buildings, seating and lanes. Afterwards input is read only on the
 * first sub-frame, and buildings flagged as invalid are refreshed. The value returned is normally
 * true, Key()'s result, or the result of a Push.
 */
namespace form {
public partial class GameForm : MyFormBase
{
    //更新
    private bool _update(int frameCount, bool skip){
        //タッチの読み取り
        //タッチの参照位置は GetGameWidth(), GetGameHeight() を使用します

        VIEW_W = view_.GetGameWidth();
        // VIEW_H subtracts VIEW_Y, so the usable view height excludes the top offset. Both sizes
        // are re-read on every call, so the camera clamps and the on-screen checks below always
        // use the current game size.
        VIEW_H = view_.GetGameHeight() - VIEW_Y;

        // errLine_ is set to a series of marker values (1, 2, 5, 10, 13 …) as the method advances.
        // After a failure, its last value shows how far this update got.
        errLine_ = 1;

        // The four script argument slots are set back to their unset values (-1 or null) before
        // anything below can run a script. This way, a script run later in this frame never sees
        // arguments left over from an earlier frame.
        apdat_.scriptArgCharacter_ = -1;
        apdat_.scriptArgMapChip_ = null;
        apdat_.scriptArgVisitMoney_ = -1;
        apdat_.scriptArgVisitSatisfaction_ = -1;

        errLine_ = 2;

        // While dialog_ holds a form, the whole update is frozen and the method reports true.
        // Time, humans and input are left untouched.
        if(dialog_ != null)return true;

        // The first sub-frame (frameCount 0) still runs when another form is on top. Only the
        // later sub-frames return false in that case.
        if(frameCount > 0 && formMan_.GetTopForm() != this)return false;

        //特別研究で研究に参加したスタッフが外された時に研究に戻ってこさせる
        if(apdat_.trialRecipe_ != null && apdat_.trialStaves_ != null){
            // Walks backwards so that RemoveElementAt(i) does not shift the entries still to be
            // visited. Each entry is a boxed character index. A staff member is dropped when no
            // Human with that character's id exists, or when that Human has no trialRoom_.
            for(int i=apdat_.trialStaves_.elementCount-1; i>=0; i--){
                int j = ((java.lang.JInteger)(apdat_.trialStaves_.elementData[i])).IntValue();
                data.Character ch = apdat_.characters_[j];
                game.Human hum = apdat_.SearchHuman(ch.id_);
                if(hum == null || hum.trialRoom_ == null){
                    apdat_.trialStaves_.RemoveElementAt(i);
                }
            }
        }

        // Runs after the pruning above, so if the pruning removed the last staff member, the
        // research is finished and the message is pushed in the same frame. A null staff list
        // counts as empty.
        if(apdat_.trialRecipe_ != null){
            if(apdat_.trialStaves_ == null || apdat_.trialStaves_.elementCount == 0){
                apdat_.TrialCookFinish();
                //イベント発生(スタッフが一人もいないので中止)
                Push("商品開発が中止されました");
            }
        }

        // Slot 42 holds a pending contest rank, which is handled only in state 0. Rank 0 takes the
        // winning branch and any other rank takes the losing branch. Both branches end by clearing
        // slots 42 and 40 to -1 so the block does not repeat. Slot 40 indexes contestData_, so it
        // must still be valid when this runs.
        if(state_ == 0 && apdat_.save_.ints[42] != -1){
            data.ContestData contest = apdat_.contestData_[apdat_.save_.ints[40]];
            // The prize for the rank comes from the contest itself. It is shown in event 160's
            // text and passed as the script values {prize, 6}.
            int prize = contest.GetPrize(apdat_.save_.ints[42]);
            if(apdat_.save_.ints[42] == 0){
                //優勝
                apdat_.resSound_.sound[11].Stop();
                apdat_.ExecEvent(160, contest.name_+"\t"+YEN(prize), new int[]{prize, 6});
                //副賞支払い
                if(!contest.bonusGet_){
                    // Each bonus row is a pair. A first value of -1 means money of bonus[1], -2
                    // means bonus[1] coins, and any other value is an itemData_ index with
                    // bonus[1] as the count. Rewards are only queued here. The state-0 section
                    // below applies one queued entry at a time, and only when no popup message is
                    // showing.
                    for(int i=0; i<contest.bonus_.Length; i++){
                        int[] bonus = contest.bonus_[i];
                        if(bonus[0] == -1){
                            apdat_.AddPopupScriptBuffer(
                                new int[]{0,bonus[1],6},  //売上を加算
                                1,   //商店ﾎﾟｯﾌﾟｱｯﾌﾟ
                                LT("副賞『<co=000080>金</co>』<0>獲得", YEN(bonus[1]))
                            );
                        }else if(bonus[0] == -2){
                            apdat_.AddPopupScriptBuffer(
                                new int[]{25,bonus[1]},  //すしｺｲﾝを加算
                                1,   //商店ﾎﾟｯﾌﾟｱｯﾌﾟ
                                LT("副賞『<co=000080>すしコイン</co>』<0>枚獲得", bonus[1])
                            );
                        }else{
                            apdat_.AddPopupScriptBuffer(
                                new int[]{9,bonus[0],bonus[1]},  //インベントリに加算
                                1,   //商店ﾎﾟｯﾌﾟｱｯﾌﾟ
                                LT("副賞『<co=000080><0></co>』<1>個獲得", apdat_.itemData_[bonus[0]].name_+"\t"+bonus[1])
                            );
                        }
                    }
                    // bonusGet_ makes side prizes payable once per contest. Later wins of the same
                    // contest skip the loop, and the announcement in scene step 8 then leaves out
                    // the side-prize wording.
                    contest.bonusGet_ = true;
                }
                //勝利数を加算
                apdat_.save_.ints[43]++;
                //優勝スクリプト実行
                apdat_.ExecuteScript(contest.champScript_, true, contest.name_, null, 0);
                // The contest moves to state 2, and event 248 runs only if it has not already
                // happened.
                contest.ChangeState(2);
                if(!apdat_.CheckAlreadyEvent(248)){
                    apdat_.ExecEvent(248);
                }
                //連続失敗回数を消去
                apdat_.save_.ints[79] = 0;
            }else{
                //敗北
                //負け失敗
                if(!apdat_.CheckAlreadyEvent(235)){
                    // The first loss runs event 235. Later losses set eventNum_[235] to 1 and run
                    // event 161 instead.
                    apdat_.ExecEvent(235);
                }else{
                    apdat_.eventNum_[235] = 1;
                    apdat_.ExecEvent(161);
                }
                //参加賞支払い
                for(int i=0; i<contest.participation_.Length; i++){
                    // Participation rows use the same encoding as the bonus rows, with popup icon
                    // 0 instead of 1. They have no once-only flag, so they are paid on every loss.
                    int[] participation = contest.participation_[i];
                    if(participation[0] == -1){
                        apdat_.AddPopupScriptBuffer(
                            new int[]{0,participation[1],6},  //売上を加算
                            0,   //業界ﾎﾟｯﾌﾟｱｯﾌﾟ
                            LT("参加賞『<co=000080>金</co>』<0>獲得", YEN(participation[1]))
                        );
                    }else if(participation[0] == -2){
                        apdat_.AddPopupScriptBuffer(
                            new int[]{25,participation[1]},  //すしｺｲﾝを加算
                            0,   //業界ﾎﾟｯﾌﾟｱｯﾌﾟ
                            LT("参加賞『<co=000080>すしコイン</co>』<0>枚獲得", participation[1])
                        );
                    }else{
                        apdat_.AddPopupScriptBuffer(
                            new int[]{9,participation[0],participation[1]},
                            0,   //業界ﾎﾟｯﾌﾟｱｯﾌﾟ
                            LT("参加賞『<co=000080><0></co>』<1>個獲得", apdat_.itemData_[participation[0]].name_+"\t"+participation[1])
                        );
                    }
                }
                //連続失敗回を増加
                apdat_.save_.ints[79]++;
                // Slot 79 is cleared on a win and raised on each loss. Once it reaches 3
                // consecutive losses, event 252 runs, but only the first time.
                if(apdat_.save_.ints[79] >= 3){
                    if(!apdat_.CheckAlreadyEvent(252)){
                        apdat_.ExecEvent(252, null);
                    }
                }
            }

            // contestRecipe_ is cleared together with slots 40 and 42, so the next contest starts
            // with no recipes held over.
            contestRecipe_ = null;
            apdat_.save_.ints[42] = -1;
            apdat_.save_.ints[40] = -1;

        }

        errLine_ = 5;

        // The hour is whole hours from the seconds in slot 4; for example, 45000 / 3600 gives 12.
        // The delayed-event loop below compares this value with each event's hour_.
        int hour = apdat_.save_.ints[4] / 3600;

        // The modulo keeps frame_ non-negative when it wraps. State 6 reads frame_ as its elapsed
        // frame count.
        frame_ = (frame_+1)%int.MaxValue;

        //料理大会画面
        if(state_ == 7){
            // The contest cutscene runs as one scene step (contestTask_), plus a task queue per
            // contestant (contestCharaTask_), plus one optional task per judge (contestJudgTask_).
            // Character tasks can switch the scene step, and the judge tasks end step 4.
            data.ContestData contest = apdat_.contestData_[apdat_.save_.ints[40]];

            int MES_X = 34;

            // The text layout is created once and kept for later contests. A smaller font is set
            // when Jp() is false.
            if(contestMsgLay_ == null){
                contestMsgLay_ = new bririlin.unity.ui.TextLayout();
                contestMsgLay_.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(7,7,7));
                contestMsgLay_.SetSpeed(1000);
                contestMsgLay_.SetSize(210, MES_X);
                contestMsgLay_.SetLineSpace(1);
                contestMsgLay_.SetAnchor(32);
                if(!Jp()){
                    contestMsgLay_.SetFontSize(10);
                }
            }

            // The scene only advances while no fade is running (fadeType_ -1). The confetti below
            // keeps moving during fades.
            if(fadeType_ == -1){

                // Holding the key bit 1024*1024 runs the whole body twice per frame, which plays
                // the cutscene at double speed.
                int div = 1;
                if(canvas_.CheckKeyState(1024*1024)){
                    div = 2;
                }
                for(int u = 0; u < div; u++){

                contestMsgLay_.Frame();

                //フレーム時メッセージタイマ
                if(contestMsgLay_.IsEnd())contestMsgTime_++;

                contestFrame_++; //各タスクのフレーム


                // msg holds at most one new message per pass, as {speaker, text}. A later
                // assignment replaces an earlier one, so the switch's message wins over a judge
                // comment set in the same pass.
                object[] msg = null;

                //タスク関連のフレームアップ
                for(int i=0; i<contestCharaTask_.Length; i++){
                    // Only the head task of each contestant's queue runs. A task is an int array
                    // whose [0] is the kind and whose [1] is a frame counter.
                    if(contestCharaTask_[i].elementCount == 0)continue;
                    bririlin.unity.util.FastVector tasks = contestCharaTask_[i];
                    int[] task = (int[])contestCharaTask_[i].elementData[0];
                    int[] pos = contestPos_[i];

                    int taskNo = task[0];
                    if(taskNo == 2){ //移動
                        // A move task {2, n, x, y} steps at most 2 px across and 1 px down or up
                        // per frame, and only 1 px across while also moving vertically. For
                        // example, moving from (100,20) to (120,7) gives xd 2 and yd -1; xd is
                        // then cut to 1, so the next position is (101,19). The task ends once the
                        // target is reached.
                        int xd = main.AppData.Clamp(task[2] - pos[0], -2, 2);
                        int yd = main.AppData.Clamp(task[3] - pos[1], -1, 1);
                        if(yd != 0)xd = main.AppData.Clamp(xd, -1, 1);
                        pos[0] += xd;
                        pos[1] += yd;
                        if(xd == 0 && yd == 0){
                            tasks.RemoveElementAt(0);
                        }else{
                            task[1]++;
                        }
                    }else if(taskNo == 3){ //審査員席での移動終了時待機
                        // This is the wait at the judges' table. At count 10, every judge gets a
                        // zeroed task {0,0}, which the judge loop treats as a plain counter. At
                        // count 20, the contestant queues a walk back to x 130 on its own row,
                        // followed by kind 7, which switches the scene to step 4 on arrival.
                        task[1]++;
                        if(task[1] == 10){
                            //点数を表示する。
                            for(int j=0; j<contestJudgTask_.Length; j++){
                                contestJudgTask_[j] = new int[2];
                            }
                        }
                        if(task[1] == 20){
                            tasks.RemoveElementAt(0);
                            tasks.AddElement(new int[]{2,0,130,contestPos_[i][1]}); //指定の位置へ戻る
                            tasks.AddElement(new int[]{7,4}); //料理消える
                        }
                    }else if(taskNo == 7){ //タスク番号変更
                        // Kind 7 sets the scene step to task[1] and restarts contestFrame_.
                        tasks.RemoveElementAt(0);
                        contestTask_ = task[1];
                        contestFrame_ = 0;
                    }else if(taskNo == 5){ //喜び
                        task[1]++;
                        // Kind 5 ends once its counter reaches the frame count of body animation
                        // 83 times BODY_PARAMS[83][1]. For kinds 5, 6 and 4, a task[2] of -1 means
                        // the task never ends.
                        if(task[2]!=-1 && task[1] >= apdat_.resBody_.seb[83].GetMaxFrame()*main.AppData.BODY_PARAMS[83][1]){
                            tasks.RemoveElementAt(0);
                        }
                    }else if(taskNo == 6){ //悲しみ
                        task[1]++;
                        if(task[2]!=-1 && task[1] >= task[2]){
                            tasks.RemoveElementAt(0);
                        }
                    }else if(taskNo == 4){ //歩き
                        task[1]++;
                        if(task[2]!=-1 && task[1] >= task[2]){
                            tasks.RemoveElementAt(0);
                        }
                    }else{ //タイマー
                        // Any other kind, such as the {1,0} pose set in step 1, only counts.
                        task[1]++;
                    }
                }

                // A null judge task means that judge is idle.
                for(int i=0; i<contestJudgTask_.Length; i++){
                    int[] task = contestJudgTask_[i];
                    if(task == null)continue;
                    int taskNo = task[0];
                    int time = task[1];
                    // Kind 1 counts to 50, or to 100 for the last contestant, and then becomes
                    // kind 2 with a negative counter. For the last contestant, judge i starts at
                    // -5-10*i, so the judges finish 10 frames apart.
                    if(taskNo == 1){ //点数を表示
                        task[1]++;
                        int maxTime = 100;
                        if(contestJudgNo_ != contestChara_.Length-1){
                            maxTime = 50;
                        }
                        if(time == maxTime){ //採点
                            //ここで時間でコメント設定する。
                            if(contestJudgNo_ == contestChara_.Length-1){ //最後の選手は少しゆっくり
                                contestJudgTask_[i] = new int[]{2,-5-i*10};
                            }else{
                                contestJudgTask_[i] = new int[]{2,-5};
                            }
                        }
                    }else if(taskNo == 2){ //点数を消去
                        // A kind 2 counter only advances once the current text has been finished
                        // for 20 frames. The comparisons below use time, the value read before
                        // this increment.
                        if(contestMsgTime_ >= 20){
                            task[1] += 1;
                        }
                        // When the counter passes -2, this judge's comment for the current
                        // contestant is posted, if one exists.
                        if(time == -2){ //コメント入力
                            if(contestJudgeComment_[contestJudgNo_][i] != null){
                                msg = new object[]{new java.lang.JInteger(i), contestJudgeComment_[contestJudgNo_][i]};
                            }
                        }
                        // The scene moves to step 5 only when the last judge, read before its
                        // increment, is at 0.
                        if(i == contestJudgTask_.Length-1 && time == 0){
                            contestTask_ = 5;
                            contestFrame_ = 0;
                        }
                    }else{ //継続
                        task[1] += 1;
                    }
                }

                // oldTask lets contestFrame_ restart whenever the switch below changes the step.
                int oldTask = contestTask_;

                // The usual order is 0 greeting, 1 call for dishes, then steps 2, 3, 4 and 5
                // repeated once per contestant, then 6 end of judging, 7 winner, 8 prize, 9
                // closing words (only when the last slot wins) and 10 finish. Step 3 only ends
                // through the kind 7 task.
                switch(contestTask_){
                case 0: //開始前
                    // Step 0 posts its greeting once and moves to step 1 in the same pass.
                    msg = new object[]{new java.lang.JInteger(-2), LT("<co=60,100,200><0></co>へようこそ。\n各選手、調理は大詰めを迎えています", contest.name_)};
                    contestTask_ = 1;
                    break;
                case 1: //スタッフ左に移動(本人はその場で調理)
                    // Twenty frames after the text finishes it is cleared. At 60, every
                    // contestant's queue is replaced by the pose task {1,0} and the call for
                    // dishes is posted.
                    if(contestMsgTime_ == 20){
                        contestMsgLay_.SetText(string.Empty);
                    }
                    if(contestMsgTime_ == 60){
                        for(int i=0; i<contestCharaTask_.Length; i++){
                            contestCharaTask_[i].RemoveAllElements();
                            contestCharaTask_[i].AddElement(new int[]{1,0}); //料理をたゆからずのﾎﾟｰｽﾞにする
                        }
                        msg = new object[]{new java.lang.JInteger(-2), "時間になりました。先頭の方から審査員席へ料理をお願いします。"};
                        contestTask_ = 2;
                    }
                    break;
                case 2: //おもて
                    // Five frames after the text finishes, the current contestant (contestJudgNo_)
                    // gets three tasks: walk to x 120 on its own row, walk to (160,7), then the
                    // wait task 3.
                    if(contestMsgTime_ >= 5){
                        int y = contestPos_[contestJudgNo_][1];
                        contestCharaTask_[contestJudgNo_].RemoveAllElements();
                        contestCharaTask_[contestJudgNo_].AddElement(new int[]{2,0,120,y}); //審査員席まで移動
                        contestCharaTask_[contestJudgNo_].AddElement(new int[]{2,0,160,7}); //審査員席まで移動
                        contestCharaTask_[contestJudgNo_].AddElement(new int[]{3,0}); //移動アニメーション
                        contestTask_ = 3;
                    }
                    break;
                case 3: //紹介
                    // The entry number is shown 1-based, so contestJudgNo_ 0 appears as No 1.
                    if(contestFrame_ == 20){
                        msg = new object[]{new java.lang.JInteger(-2), LT( "ｴﾝﾄﾘｰNo<0> <co=60,100,200><1></co>。\n料理は<co=60,100,200><2></co>です。"
                            , (contestJudgNo_+1)+"\t"+apdat_.characters_[contestChara_[contestJudgNo_]].name_+"\t"+contestRecipe_[contestJudgNo_].name_) };
                    }
                    break;
                case 4: //料理おとす
                    // At frame 5 of step 4, every judge starts the kind 1 scoring count.
                    if(contestFrame_ == 5){
                        for(int i=0; i<contestJudgTask_.Length; i++){
                            contestJudgTask_[i] = new int[]{1, 0};
                        }
                    }
                    break;
                case 5:
                    // At frame 10, the score picks the comment: up to 15, 16–20, 21–25, 26–29, and
                    // 30 or above. For example, 22 gives the third one. The score is also stored
                    // in contestDisplay_. Scores up to 15 queue sadness for 40 frames, 16–20 queue
                    // nothing, and higher scores queue joy, which ends with its animation.
                    if(contestFrame_ == 10){
                        int score = contestScore_[contestJudgNo_];
                        string str = LT("", score);

                        if(score <= 15){
                            str += (Jp() ? "" : " ") + LT("お帰り下さい。");
                        }else if(score <= 20){
                            str += (Jp() ? "" : " ") + LT("お下がりください。");
                        }else if(score <= 25){
                            str += (Jp() ? "" : " ") + LT("おめでとうございます。");
                        }else if(score <= 29){
                            str += (Jp() ? "" : " ") + LT("素晴らしい。");
                        }else{
                            str += LT("\n満点です!! 満点が出ました!!");
                        }
                        msg = new object[]{new java.lang.JInteger(-2), str};
                        contestDisplay_[contestJudgNo_] = score;
                        contestCharaTask_[contestJudgNo_].RemoveAllElements();
                        if(score <= 15){
                            contestCharaTask_[contestJudgNo_].AddElement(new int[]{6,0,40});
                        }else if(score <= 20){
                        }else{
                            contestCharaTask_[contestJudgNo_].AddElement(new int[]{5,0,20});
                        }
                    }
                    if(contestFrame_ > 10){
   
                        if(contestMsgTime_ == 20){
                            contestMsgLay_.SetText(string.Empty);
                        }
                        if(contestMsgTime_ == 25){
                            // At 25, any contestant but the last walks left from its current x by
                            // 20 px for each contestant after it. For example, with 4 positions,
                            // contestant 1 at x 130 goes to 130 - 2*20 = 90. The last contestant
                            // instead moves the scene to step 6.
                            int x = contestPos_[contestJudgNo_][0];
                            int y = contestPos_[contestJudgNo_][1];
                            if(contestJudgNo_+1 < contestChara_.Length){
                                //控室まで移動
                                contestCharaTask_[contestJudgNo_].AddElement(new int[]{2,0,x-(contestPos_.Length-contestJudgNo_-1)*20,y});
                            }else{
                                contestTask_ = 6;
                            }
                        }
                        // At 35, the judges are cleared and the next contestant is chosen before
                        // returning to step 2. This value is not reached for the last contestant,
                        // because the scene already left step 5 at 25.
                        if(contestMsgTime_ == 35){
                            for(int i=0; i<contestJudgTask_.Length; i++){
                                contestJudgTask_[i] = null;
                            }
                            if(contestJudgNo_+1 < contestChara_.Length){
                                contestJudgNo_++;
                            }
                            contestTask_ = 2;
                        }
                    }
                    break;
                case 6: //審査結果発表
                    // At frame 1 of step 6, everyone moves 4 px down and the judges are cleared.
                    // contestJudgNo_ then moves one past the last contestant. All later messages
                    // use speaker -2, so the judge-face lookup that uses it is not reached.
                    if(contestFrame_ == 1){
                        for(int i=0; i<contestCharaTask_.Length; i++){
                            int x = contestPos_[i][0];
                            int y = contestPos_[i][1];
                            contestCharaTask_[i].RemoveAllElements();
                            contestCharaTask_[i].AddElement(new int[]{2,0,x,y+4});
                        }
                        for(int i=0; i<contestJudgTask_.Length; i++){
                            contestJudgTask_[i] = null;
                        }
                        contestJudgNo_++;
                    }
                    if(contestMsgTime_ == 20){
                        contestMsgLay_.SetText(string.Empty);
                    }
                    if(contestMsgTime_ >= 25){
                        msg = new object[]{new java.lang.JInteger(-2), "厳正な審査が終了しました。\n今回の優勝者は…" };
                        contestTask_ = 7;
                    }
                    break;
                // The winner gets endless joy and everyone else endless walking (-1 means no end).
                // Confetti and jingle 11 only start when contestWinner_ is the last slot.
                case 7: //審査員手を上げる
                    if(contestMsgTime_ == 20){
                        contestMsgLay_.SetText(string.Empty);
                    }
                    if(contestMsgTime_ >= 25){
                        msg = new object[]{new java.lang.JInteger(-2)
                            , LT( "ｴﾝﾄﾘｰNo<0> <co=60,100,200><1></co>さんです!!\nおめでとうございました。"
                                , (contestWinner_+1)+"\t"+apdat_.characters_[contestChara_[contestWinner_]].name_) };
                        contestTask_ = 8;
                        for(int i=0; i<contestCharaTask_.Length; i++){
                            contestCharaTask_[i].RemoveAllElements();
                            if(contestWinner_ == i){
                                contestCharaTask_[i].AddElement(new int[]{5,0,-1});
                            }else{
                                contestCharaTask_[i].AddElement(new int[]{4,0,-1});
                            }
                        }
                        if(contestWinner_ == contestCharaTask_.Length-1){
                            Createconfettis();
                            apdat_.PlayJingle(11);
                        }
                    }
                    break;
                case 8: //成績を発表
                    if(contestMsgTime_ == 35){
                        contestMsgLay_.SetText(string.Empty);
                    }
                    // The side prize is mentioned only when the last slot won, the bonus has not
                    // been taken and bonus_ is not empty. A win by the last slot leads to the
                    // closing words in step 9; any other winner goes straight to step 10.
                    if(contestMsgTime_ >= 40){
                        string str2 = string.Empty;
                        if(contestWinner_ == contestCharaTask_.Length-1 && !contest.bonusGet_ && contest.bonus_.Length > 0){
                            str2 = LT("賞金<co=60,100,200><0></co>と副賞が贈られます。", YEN(contest.prize_));
                        }else{
                            str2 = LT("賞金<co=60,100,200><0></co>が贈られます", YEN(contest.prize_) );
                        }
                        if(contestWinner_ == contestCharaTask_.Length-1){
                            str2 += LT("\n皆様盛大な拍手でお迎えください!!");
                        }else{
                            str2 += LT("\nそれでは次回またお会いしましょう!!" );
                        }
                        msg = new object[]{new java.lang.JInteger(-2), str2};
                        if(contestWinner_ == contestCharaTask_.Length-1){
                            contestTask_ = 9;
                        }else{
                            contestTask_ = 10;
                        }
                    }
                    break;
                case 9: //最終お言葉
                    if(contestMsgTime_ == 35){
                        contestMsgLay_.SetText(string.Empty);
                    }
                    if(contestMsgTime_ >= 40){
                        msg = new object[]{new java.lang.JInteger(-2), LT( "以上で<0>を閉会します。ではさようなら。", contest.name_ ) };
                        contestTask_ = 10;
                    }
                    break;
                case 10: //終了
                    if(contestMsgTime_ >= 40){

                        // The rank is the final element of contestRank_. highRank_ keeps the
                        // smallest rank seen, with -1 meaning none yet; for example, a stored 3
                        // and a new 1 give 1. ContestFinish and the fade then close the screen.
                        int rank = contestRank_[contestRank_.Length-1];
                        if(contest.highRank_ == -1 || rank < contest.highRank_){
                            contest.highRank_ = rank;
                        }
                        apdat_.ContestFinish(rank);
                        SetFade(0);
                    }
                    break;
                default:
                    break;
                }//switch

                if(oldTask != contestTask_){
                    contestFrame_ = 0;
                }

                if(msg!=null){
                    // A negative speaker is stored as is. A value of 0 or more is a judge index,
                    // mapped through judge_ to a character, with a face taken for the current
                    // contestant.
                    int i = ((java.lang.JInteger)(msg[0])).IntValue();
                    contestMsgLay_.SetText((string)msg[1]);
                    contestMsgTime_ = 0;
                    if(i<0){
                        contestMsgChara_ = i;
                    }else{
                        contestMsgChara_ = contest.judge_[i];
                        contestMsgFace_ = contestJudgeFace_[contestJudgNo_][i];
                    }
                }
                // Text is cleared automatically 65 frames after it finishes, whether or not a new
                // one was queued.
                if(contestMsgTime_ >= 65){
                    contestMsgChara_ = -1;
                    contestMsgLay_.SetText(string.Empty);
                }
                }//div
            }

            if(confettis_ != null){
                // Each confetti entry is [x, y, sprite, phase], walked backwards for removal. The
                // phase loops through 0–59. The first half forces an even sprite and the second
                // half an odd one. x drifts right at phases 11–19 and left at 31–49, and y falls a
                // little less near the wrap. A piece is dropped once y passes 152.
                for(int i=confettis_.elementCount-1; i>=0; i--){
                    int[] data = (int[])confettis_.elementData[i];
                    data[ 1]+=1+main.AppData.Random(2); //Y座標
                    if(data[3]%30<4 || 26<data[3]%30)data[1]--;
                    data[ 3]=(data[3]+1+main.AppData.Random(5))%(30*2);
                    if(data[3]<30)data[ 2]=data[ 2]/2*2;
                    if(data[3]>=30)data[ 2]=data[ 2]/2*2+1;
                    if(10<data[3] && data[3]<20)data[0]++;
                    if(30<data[3] && data[3]<50)data[0]--;
                    if(data[ 1]>152){
                        confettis_.RemoveElementAt(i);
                    }
                }
            }

            // The contest screen returns here, so the shop simulation, input and the
            // invalid-building refresh below do not run while it is shown.
            return true;
        }

        // The focused human is dropped when in state 8 or 1, or when no longer in allHumans_.
        if(focus_ != null){
            if(focus_.state_ == 8
            || focus_.state_ == 1
            || apdat_.allHumans_.IndexOf(focus_) == -1
            ){
                focus_ = null;
            }
        }

        if(focusSushi_ != null){
            // The focused sushi is dropped once it leaves state 0 or has no lane.
            if(focusSushi_.state_ != 0 || focusSushi_.lane_ == null){
                focusSushi_ = null;
            }
        }

        if(state_==5 || isBuildTrack_){

            // The target is just above a caught human's head (y minus 10 minus h_), or a map
            // chip's draw position offset by (30,15). The cursor eases from where the catch
            // started toward it, using catchFrame_ as progress.
            int toX; //目標X center
            int toY; //目標Y bottom(体のみ)

            if(catchHuman_ != null){
                toX = (int)(catchHuman_.x_);
                toY = (int)(catchHuman_.y_)-10-catchHuman_.h_;
            }else{
                toX = catchMapChip_.drawX_+ 30;
                toY = catchMapChip_.drawY_ + 15;
            }
            toX = bririlin.unity.graph.Graph.Easing(catchStartCursorX_, toX, 5, catchFrame_, 0);
            toY = bririlin.unity.graph.Graph.Easing(catchStartCursorY_, toY, 5, catchFrame_, 0);
            SetCursor(toX, toY);
            // Setting cursorHideWait_ each frame keeps the cursor from hiding during the catch.
            cursorHideWait_ = 40;

            // The explanation variant lasts 10 frames, then runs event 251 and enters destruct
            // mode. The normal catch lasts 6 frames, then returns to state 0 or ends the
            // build-track.
            if(hammerExplain_){ //つるはしの説明
                catchFrame_++;
                if(catchFrame_ >= 10){
                    hammerExplain_ = false;
                    apdat_.ExecEvent(251);
                    DestructMode();
                }
            }else{
                catchFrame_++;
                if(catchFrame_ >= 6){

                    if(state_ == 5){
                        ChangeState(0);
                    }else{
                        isBuildTrack_ = false;
                    }
                }
            }
        }

        // While the build-track catch is running, effects, simulation, input and the building
        // refresh below are all skipped.
        if(isBuildTrack_)return true;

        apdat_.UpdateEffect();
        apdat_.UpdateEffect3D();

        if(state_ == 6){

            //カメラ移動
            if(frame_<=3){

                game.Map map = apdat_.map_;

                // The target centres the slot 5/6 position, clamped to the map view with a 90 px
                // margin on either side and 45 px above. For example, VIEW_W 320, target 500,
                // viewX_ 0, viewW_ 800: 500-160 = 340, inside -90..570. The camera eases there
                // over frames 0–3.
                int toX = main.AppData.Clamp(apdat_.save_.ints[5]-VIEW_W/2, map.viewX_-90, map.viewX_+map.viewW_+90-VIEW_W);
                int toY = main.AppData.Clamp(apdat_.save_.ints[6]-VIEW_H/2, map.viewY_-45, map.viewY_+map.viewH_-VIEW_H);

                camX_ = bririlin.unity.graph.Graph.Easing(expandLotCam_[0], toX, 3, frame_, 50);
                camY_ = bririlin.unity.graph.Graph.Easing(expandLotCam_[1], toY, 3, frame_, 50);
            }

            // ef counts from frame_ 5. The destruction happens at ef 8 with dust off, and the lot
            // expansion at ef 9 with dust back on. Each call is wrapped in UnregistBsp and
            // RegistBsp for the same area.
            int ef = frame_ - 5;

            if(ef == 8){
                apdat_.PlaySe(7);
                int[] area = expandLotArea_;
                apdat_.map_.UnregistBsp(area[0], area[1], area[2], area[3]);
                apdat_.map_.destructDust_= false;
                apdat_.map_.Destruct(expandLotChip_, true);
                apdat_.map_.RegistBsp(area[0], area[1], area[2], area[3]);
            }

            if(ef == 9){
                int[] area = expandLotArea_;
                apdat_.map_.UnregistBsp(area[0], area[1], area[2], area[3]);
                apdat_.map_.ExpandLot(area[0], area[1], area[2], area[3]);
                apdat_.map_.destructDust_= true;
                apdat_.map_.RegistBsp(area[0], area[1], area[2], area[3]);
            }

            // From ef 18, slot 34 is decremented. At 0 or below, popups of type 100 are removed
            // and play returns to state 0; otherwise destruct mode starts again. Event 154 runs
            // either way.
            if(ef>=18){
                if((apdat_.save_.ints[34]-=1)<=0){
                    apdat_.RemovePopupMessages(100);
                    ChangeState(0);
                }else{
                    DestructMode();
                }

                apdat_.ExecEvent(154);
            }
        }else if(state_ == 0){
            errLine_ = 10;

            //伸之助の依頼チェック
            if(apdat_.characters_[main.AppData.CHARA_COOK_BRIRILIN].state_ == 0
            && apdat_.map_.modelTable_[46].elementCount > 0
            && !apdat_.CheckAlreadyEvent(238)
            && apdat_.CheckLamp()
            ){
                // This runs once. The event is guarded by CheckAlreadyEvent(238), and the
                // character moves to state 1, so the first condition also fails afterwards. System
                // slot 12 is saved straight away.
                apdat_.ExecEvent(238);
                apdat_.characters_[main.AppData.CHARA_COOK_BRIRILIN].ChangeState(1);
                apdat_.sysSave_.ints[12] = 1;
                apdat_.SaveSystem();
            }

            // Prices are refreshed when slot 47 plus 1 is a multiple of 40, or on the first call,
            // when the 256-entry buffer is made. avgNum is 70% of the recipe counts in lists 0 and
            // 1, with a minimum of 1; for example, 10 + 5 gives 10.
            bool priceReset = (apdat_.save_.ints[47]+1) % 40 == 0;
            if(recipePriceBuf_ == null){
                recipePriceBuf_ = new int[256];
                priceReset = true;
            }
            if(priceReset){
                int avgNum = main.AppData.ClampMin((apdat_.recipes_[0].elementCount+apdat_.recipes_[1].elementCount)*70/100, 1);
                int nr = 0;
                for(int i=0; i<apdat_.recipes_.Length; i++){
                    bririlin.unity.util.FastVector recipes = apdat_.recipes_[i];
                    for(int j=0; j<recipes.elementCount; j++){
                        game.Recipe recipe = (game.Recipe)recipes.elementData[j];
                        recipePriceBuf_[nr++] = recipe.GetPrice();
                    }
                }
                // This is a bubble sort in ascending order: each pass carries the smallest
                // remaining price down to index i. For example, 300,120,200 becomes 120,200,300.
                for(int i=0; i<nr-1; i++){
                    for(int j=nr-1; j>i; j--){
                        if(recipePriceBuf_[j-1] > recipePriceBuf_[j]){
                            int cmp = recipePriceBuf_[j];
                            recipePriceBuf_[j] = recipePriceBuf_[j-1];
                            recipePriceBuf_[j-1] = cmp;
                        }
                    }
                }
                // lowestRecipePrice_ is the cheapest price, and lowestRecipePriceAvg_ is the
                // integer mean of the avgNum cheapest. With no recipes, both stay 0.
                apdat_.lowestRecipePrice_ = 0;
                apdat_.lowestRecipePriceAvg_ = 0;
                if(nr > 0){
                    apdat_.lowestRecipePrice_ = recipePriceBuf_[0];
                    for(int i=0; i<avgNum; i++){
                        apdat_.lowestRecipePriceAvg_ += recipePriceBuf_[i];
                    }
                    apdat_.lowestRecipePriceAvg_ /= avgNum;
                }
            }

            // lock_ starts empty on each state-0 frame.
            lock_.RemoveAllElementsKeep();

            // When skip is set, everything up to UpdateRollLane is bypassed. The popup message
            // update after it still runs.
            if(!skip){

            //レシピの「新」ﾏｰｸﾁｪｯｸ

            if(apdat_.save_.ints[26]==1
            || apdat_.save_.ints[26]==0
            ){ //通常画面
                // The countdowns for the "new" marks only run while slot 26 is 0 or 1.
                for(int i=0; i<apdat_.recipes_[0].elementCount; i++){
                    game.Recipe recipe = (game.Recipe)apdat_.recipes_[0].elementData[i];
                    if(recipe.newNoticeWait_ > 0){
                        recipe.newNoticeWait_--;
                    }
                }
            }

            //席再取得ｳｪｲﾄ
            if(apdat_.save_.ints[61] > 0){
                // Chairs are rebuilt only on the frame the countdown reaches exactly 0.
                apdat_.save_.ints[61]--;
                if(apdat_.save_.ints[61] == 0){
                    UpdateAllChair();
                }
            }

            //客列のカウントアップ

            for(int i=0; i<apdat_.map_.entryPoint_.Length; i++){
                // Entry point waits drop by 1 per frame, or by 2 once slot 43 (raised on each
                // contest win above) is above 0. They never go below 0.
                int adj = 1;
                if(apdat_.save_.ints[43] > 0){
                    adj = 2;
                }
                apdat_.map_.entryPoint_[i].wait_ = main.AppData.ClampMin(apdat_.map_.entryPoint_[i].wait_-adj, 0);

            }

            //客寄せ
            int hown = apdat_.GetHour();

            // douchu is the argument given to Random for customer arrivals. It is derived from
            // shop popularity through Graph.Easing between 30 and 20, or fixed at 15 after a
            // contest win. It is multiplied by 1.5 for hours above 21 or below 6, and by 0.75 for
            // hours 12–15, then raised to at least 1. For example, 20 at hour 13 gives 15.
            int douchu = bririlin.unity.graph.Graph.Easing(30, 20, 200, apdat_.GetShopPopularity(), 0);

            if(apdat_.save_.ints[43] > 0){
                douchu = 15;
            }

            if(21 < hown || hown<6)douchu = douchu*150/100;
            if(12 <= hown && hown<=15)douchu = douchu*75/100;
            douchu = main.AppData.ClampMin(douchu, 1);

            if(main.AppData.Random(douchu)==0){
                AppearCustomer();
            }

            //スクリプトカウントアップ
            Script();

            //ﾎﾟｯﾌﾟｱｯﾌﾟﾒｯｾｰｼﾞが出ていない時はﾊﾞｯﾌｧのﾒｯｾｰｼﾞへ移行＆ｽｸﾘﾌﾟﾄ実行

            if(apdat_.popupMessages_.elementCount == 0 && apdat_.popupScriptBuffer_.elementCount > 0){
                // Buffered entries are {script ints, boxed icon, text}. One entry is taken per
                // frame, and only while no popup message is showing. Its script runs first, with
                // the flag true when the text is empty; the popup is added only for non-empty
                // text. Icon 6 adds the arguments 0 and 100.
                object[] poop = (object[])(apdat_.popupScriptBuffer_.elementData[0]);
                apdat_.popupScriptBuffer_.RemoveElementAt(0);
                string msg = (string)poop[2];

                apdat_.ExecuteScript((int[])poop[0], java.lang.StringEx.Length(msg)==0, null, null);

                //ﾒｯｾｰｼﾞがない時もあることに注意。
                if(java.lang.StringEx.Length(msg)>0){
                    int icon = ((java.lang.JInteger)poop[1]).IntValue();
                    if(icon==6){
                        apdat_.AddPopupMessage(icon, (string)poop[2], 0, 100); //金貨ｱﾆﾒｰﾋｮﾝ
                    }else{
                        apdat_.AddPopupMessage(icon, (string)poop[2]);
                    }
                }
            }

            // An event with hour_ set waits until the current hour matches; hour_ then becomes -1
            // and the countdown starts. On reaching 0, the event is removed, and i and n step back
            // so the next event is not skipped. Slot 9 is set to its character before its script
            // runs.
            int n = apdat_.delayEvents_.elementCount;
            for(int i=0; i<n; i++){
                game.DelayEvent evt = (game.DelayEvent)(apdat_.delayEvents_.elementData[i]);

                //ｲﾍﾞﾝﾄが再開される時点がﾀｲﾏｰ起動でない時に、時刻の一致を確認する
                if(evt.hour_ != -1){
                    if(hour == evt.hour_){
                        evt.hour_ = -1;
                    }else continue;
                }

                evt.wait_--;
                if(evt.wait_<=0){
                    apdat_.delayEvents_.RemoveElementAt(i);
                    i--;
                    n--;
                    apdat_.save_.ints[9] = evt.rideChara_;
                    apdat_.ExecuteScript(apdat_.GetDelayScript(evt.delayId_), true, evt.args_, evt.argi_, evt.line_);
                }
            }


            errLine_ = 13;

            //コマンドチェック
            apdat_.checkScriptIndex_[1] = 0;
            // Every group-1 entry is checked each frame. Groups 2 and up are scanned with indices
            // kept between frames. The first entry that passes stops the scan and sets a random
            // wait starting at 40 before the next scan.
            data.BaseData[] datas = apdat_.checkScriptData_[1];
            for(int i=0; i<datas.Length; i++){
                if(datas[i].CheckNotFind()){
                    datas[i].CheckTerm();
                }
            }
            if(apdat_.checkScriptWait_ > 0){
                apdat_.checkScriptWait_--;
            } else {
                int[] checkIndices = apdat_.checkScriptIndex_;
                bool found = false;
                for(int i=2; i<apdat_.checkScriptData_.Length && !found; i++){
                    datas = apdat_.checkScriptData_[i];
                    while(checkIndices[i] < datas.Length){
                        data.BaseData dat = datas[checkIndices[i]];
                        if(dat.CheckNotFind() && dat.CheckTerm()){
                            apdat_.checkScriptWait_ = 40+main.AppData.Random(40);
                            found = true;
                            break;
                        }
                        checkIndices[i]++;
                    }
                }
            }

            //料理アニメーション
            if(frameCount==0){
                // Only the first sub-frame advances these two animations and the debug money key,
                // so they move once per real frame.
                apdat_.resCom_.seb[6].Frame(); //落とす
                apdat_.resCom_.seb[7].Frame(); //回す
            
                //【デバッグ】金を追加
                if(bririlin.common.cfg.Config.DEBUG_MONEYUP && canvas_.CheckKeyRepeat(2048)){
                    apdat_.save_.lngs[0] += 100000L;
                }
            
            }

            //時刻を進める

            int proTime = 240;


            // The time step starts at 240 and is multiplied by 10 when slot 26 is 3. Otherwise it
            // is halved in season hours with slot 26 at 1 or 2, doubled from 23:00 to before
            // 11:00, and halved at other times. For example, hour 2 gives 480.
            if(apdat_.save_.ints[26]==3){
                proTime*=10;
            }else{
                int wea = apdat_.save_.ints[26];
                bool season = apdat_.GetSeasonHour()==0 || 71<=apdat_.GetSeasonHour();
                int ho = apdat_.GetHour();
                if(season && (wea==1||wea==2)){
                    proTime/=2;
                }else if(23<=ho || ho<11){
                    proTime*=2;
                }else{
                    proTime/=2;
                }
            }
            // When slot 26 is 1 or 2, season hours 0–10 freeze the clock (step 0), overriding the
            // value above.
            if(apdat_.save_.ints[26]==1
            || apdat_.save_.ints[26]==2
            ){
                int secHour = apdat_.GetSeasonHour();
                if(0<=secHour && secHour<11)proTime = 0;
            }

            ProgressTime(proTime, frameCount);

            errLine_ = 14;

            //体験版終了処理

            if(bririlin.common.cfg.Config.TRIAL_VERSION){
                // The limit is reached once the year is past 1, the month is past 2 in year 1, or
                // day 1-2-3 would reach 86400 seconds with this frame's step. Three talk forms are
                // queued, then the last one is stored in dialog_, which freezes later updates at
                // the top.
                int year = apdat_.save_.ints[1];
                int month = apdat_.save_.ints[2];
                int day = apdat_.save_.ints[3];
                int sec = apdat_.save_.ints[4];
                if(year > 1
                || (year == 1 && month > 2)
                || (year == 1 && month == 2 && day == 3 && sec+proTime>= 24*60*60)
                ){
                    Push(SubForm.MakeTalkForm(0
                            ,"おつかれさまでした。\nここでLite版は終了となります",null));
                    Push(SubForm.MakeTalkForm(0
                            ,"なお製品版では年数制限なく心ゆくまでゲームが遊べ、色々なお寿司やｺﾝｸｰﾙが登場します。",null));
                    Push(SubForm.MakeTalkForm(0
                            ,"このあと正式版のサイトにアクセスすることが出来ます。",null));
                    dialog_ =SubForm.MakeTalkForm(0
                                ,"それではまた会いましょう。",null);
                    dialog_.dialogId_ = DLGID_TESTLIMIT;
                    return Push(dialog_);
                }
            }

            //ｲﾍﾞﾝﾄ(起業)
            if(apdat_.save_.ints[12]==0
            && apdat_.save_.ints[1]==15 //年
            && apdat_.save_.ints[2]==2 //月
            && apdat_.save_.ints[3]==3 //日
            && apdat_.save_.ints[4]+proTime >= 24*60*60

            ){
                // Slot 12 guards the event so it fires once. It fires on year 15, month 2, day 3,
                // when this frame's step reaches midnight, and system slot 11 is saved before it
                // runs.
                apdat_.save_.ints[12] = 1;
                apdat_.sysSave_.ints[11] = 1;
                apdat_.SaveSystem();
                apdat_.ExecEvent(101, apdat_.save_.strs[0]+"\t"+"16", null);
                return Push(new SubForm(13));
            }

            errLine_ = 15;

            // When inactive, the method returns here. It skips the rest of the simulation, the
            // input and the invalid-building refresh.
            if(!Active())return true;

            //たまに作業場のスタッフのフキダシを出す
            if((apdat_.save_.ints[36]-=1)<=0){
                // Every 200 frames, each kind-4 building that is finished and has no human shows
                // bubble 12 for 40 frames.
                apdat_.save_.ints[36] = 200;
                for(int i=0; i<apdat_.map_.modelTypeTable_[4].elementCount; i++){
                    game.Building building =(game.Building)apdat_.map_.modelTypeTable_[4].elementData[i];
                    if(building.buildWait_>0)continue;
                    if(building.human_ == null){
                        building.SetFukidashi(12, 40);
                    }
                }
            }

            //料理大会
            if(apdat_.save_.ints[40] != -1
            && apdat_.save_.ints[38] == 0
            && apdat_.GetHour() >= 9
            ){

                // The contest starts from hour 9 when slot 40 is set and slot 38 is 0. The staff
                // member chosen is the one not in state 2 with the highest status_[1]; because the
                // comparison is strict, the earliest one wins a tie. If nobody qualifies, event
                // 159 runs and the contest finishes with -99, which clears slot 40.
                data.ContestData contest = apdat_.contestData_[apdat_.save_.ints[40]];

                data.Character chara = null;
                for(int i=0; i<apdat_.staves_.elementCount; i++){
                    data.Character ch2 = (data.Character)apdat_.staves_.elementData[i];
                    if(ch2.state_ == 2)continue;
                    if(chara == null || ch2.status_[1] > chara.status_[1]){
                        chara = ch2;
                    }
                }

                if(chara != null){
                    apdat_.save_.ints[41] = chara.id_;
                    apdat_.save_.ints[9] = chara.id_;
                    apdat_.ExecEvent(158, contest.name_+"\t"+chara.name_, null);
                    //料理大会スタート
                    StartContest();
                    return true;
                }else{
                    //そんな人居ないからやめる
                    apdat_.ExecEvent(159);
                    apdat_.ContestFinish(-99);
                }
            }

            errLine_ = 133;

            //特別研究

            bool trialCook = false;

            // Research only counts as active while some human in humans_[0] is in state 3.
            if(apdat_.trialRecipe_ != null){
                trialCook = false;
                for(int i=0; i<apdat_.humans_[0].elementCount; i++){
                    game.Human human = (game.Human)apdat_.humans_[0].elementData[i];
                    if(human.state_ == 3){
                        trialCook = true;
                    }
                }
            }

            if(trialCook){
                // Because of the break, only the first task is handled in a frame where a
                // candidate exists. When its countdown task[2] reaches 0, it goes to a random
                // state-3 human with no script running. Humans inside the view (10 px margins, top
                // 34) are preferred, with the rest used otherwise. With no candidate at all,
                // continue moves on to the next task instead.
                for(int i=0; i<apdat_.trialTask_.elementCount; i++){
                    int[] task = (int[])apdat_.trialTask_.elementData[i];
                    if((task[2]-=1) <= 0){

                        bririlin.unity.util.FastVector tmp = new bririlin.unity.util.FastVector();
                        bririlin.unity.util.FastVector des = new bririlin.unity.util.FastVector();
                        for(int j=0; j<apdat_.humans_[0].elementCount; j++){
                            game.Human human = (game.Human)apdat_.humans_[0].elementData[j];
                            if(human.state_ != 3)continue;
                            if(human.GetFirstScript() != null)continue; //なんかスクリプト実行中は外す
                            tmp.AddElement(human);
                            float xx = human.x_ + (0 - camX_);
                            float yy = human.y_ + (VIEW_Y - camY_);

                            if(bririlin.unity.math.BririlinMath.CheckHitPointRect(xx, yy, 10.0f, 34, VIEW_W-10*2, VIEW_H-10*2)){ //調理場表示範囲に居るやつ
                                des.AddElement(human);
                            }
                        }
                        bririlin.unity.util.FastVector des2 = des;

                        if(des2.elementCount == 0){
                            des2 = tmp;
                        }
                        if(des2.elementCount == 0)continue;
                        int humanId = main.AppData.Random(des2.elementCount);
                        game.Human debHuman2 = (game.Human)des2.elementData[humanId];
                        int amount = 0;
                        // A negative task[1] passes the amount -1; otherwise the amount is 0.
                        if(task[ 1]<0)amount = -1;
                        debHuman2.AddCommandTrialCook(task[0], task[1], amount);
                        apdat_.trialTask_.RemoveElementAt(0);
                    }
                    break;
                }
                // trialTime_ advances by one per frame, capped at trialMaxTime_.
                apdat_.trialTime_ = main.AppData.ClampMax(apdat_.trialTime_+1, apdat_.trialMaxTime_);

                // In mode 0, the complaint form is pushed once, and mode then becomes 1. This
                // happens at 75% of the maximum time when the status effects sum to 0, or at 90%
                // in any case; for example, with a maximum of 400, at 300 or 360.
                if(apdat_.trialMode_ == 0){
                    if(apdat_.trialTime_ >= apdat_.trialMaxTime_*75/100 && main.AppData.Sum(apdat_.trialStatusEffect_)==0 //運が悪かった
                    || apdat_.trialTime_ >= apdat_.trialMaxTime_*90/100 //遅い
                    ){ 
                        //クレーム発生
                        SubForm comp = new SubForm(60);
                        comp.recipe_ = apdat_.trialRecipe_;
                        comp.ingredient_ = apdat_.trialRecipe_.GetMainIngredientData();
                        comp.arg1_ = 0;
                        Push(comp);
                        apdat_.trialMode_ = 1;
                    }
                }
                // Completion needs all of these: full time, no tasks left, no state-3 human
                // running a script, no further recipe progress, zero status effects and zero
                // status additions. Slot 31 then has to count to 10 frames before mode 1 or mode 2
                // acts.
                if(apdat_.trialTime_ >= apdat_.trialMaxTime_
                && apdat_.trialTask_.elementCount==0){ //制限時間に達したしタスク消化完了

                    bool trialEnd = true;
                    for(int i=0; i<apdat_.humans_[0].elementCount; i++){
                        game.Human human = (game.Human)apdat_.humans_[0].elementData[i];
                        if(human.state_ == 3 && human.GetFirstScript() != null){
                            trialEnd = false;
                        }
                    }

                    //【特別研究完成】
                    if(trialEnd)trialEnd = !apdat_.NextTrialRecipeProgress();
                    if(trialEnd)trialEnd = main.AppData.Sum(apdat_.trialStatusEffect_)==0;
                    if(trialEnd){
                        for(int i=0; i<apdat_.trialStatusAdd_.Length; i++){
                            if(apdat_.trialStatusAdd_[i] != 0){
                                trialEnd = false;
                            }
                        }
                    }

                    if(trialEnd){
                        if((apdat_.save_.ints[31]+=1)>=10){
                            apdat_.save_.ints[31] = 0;
                            if(apdat_.trialMode_ == 1){
                                apdat_.ExecEvent(177);
                                apdat_.trialMode_ = 2;
                                return Push(new SubForm(61));
                            }else if(apdat_.trialMode_ == 2){
                                //研究終了
                                apdat_.ExecEvent(178);
                                return Push(new SubForm(23));
                            }
                        }
                    }
                }
            }
            game.Human eHuman = null;
            bririlin.unity.util.FastVector removeHuman = null;

            //ひとをうごかす
            int i2 = -1;
            // Control runs in reverse over allHumans_. The first exception ends the loop for this
            // frame. The human at fault is removed if Check(2), type_ 0 or customerType_ 0 holds,
            // and otherwise sent to the exit. Logging happens only when PRINT is set.
            try{
                for(i2=apdat_.allHumans_.elementCount-1; i2>=0; i2--){
                    game.Human human = eHuman = (game.Human)(apdat_.allHumans_.elementData[i2]);
                    human.Control(i2);
                }
            }catch(System.Exception e){
                if(bririlin.common.cfg.Config.PRINT){
                    bririlin.unity.util.Log.Info(e);
                    apdat_.AddErrorLog("human.control["+i2+"]でｴﾗｰが発生");
                    apdat_.AddErrorLog(""+(eHuman.characterIndex_)+":"+(eHuman.GetCharacter().name_)
                            +":state="+(eHuman.state_)
                            +(eHuman.GetFirstScript()!=null?":scr="+(eHuman.GetFirstScript()[0]):"")
                        );
                }
                if(eHuman.Check(2) || eHuman.type_ == 0 || eHuman.customerType_ == 0){
                    apdat_.RemoveHuman(eHuman); //建設作業員
                }else{
                    eHuman.ReturnExit();
                }
            }

            //人をうごかす（その２）
            errLine_ = 134;
            try{
                for(i2=apdat_.allHumans_.elementCount-1; i2>=0; i2--){
                    game.Human human = eHuman = (game.Human)(apdat_.allHumans_.elementData[i2]);
                    // A false result from Update marks the human for removal after the loop, so
                    // that allHumans_ does not change while it is being walked. Otherwise the
                    // position is recorded.
                    bool removeFlag = human.Update(-1);
                    if(!removeFlag){
                        if(removeHuman == null)removeHuman = new bririlin.unity.util.FastVector();
                        removeHuman.AddElement(human);
                    }else{
                        human.RecordPosition();
                    }

                }
            }catch(System.Exception e){
                if(bririlin.common.cfg.Config.PRINT){
                    bririlin.unity.util.Log.Info(e);
                    apdat_.AddErrorLog("human.update["+i2+"]でｴﾗｰが発生");
                    apdat_.AddErrorLog(""+(eHuman.characterIndex_)+":"+(eHuman.GetCharacter().name_)
                            +":state="+(eHuman.state_)
                            +(eHuman.GetFirstScript()!=null?":scr="+(eHuman.GetFirstScript()[0]):"")
                        );
                }
                if(eHuman.Check(2) || eHuman.type_ == 0 || eHuman.customerType_ == 0){
                    apdat_.RemoveHuman(eHuman); //建設作業員
                }else{
                    eHuman.ReturnExit();
                }
            }


            errLine_ = 135;
            //二重に削除を防ぐ為に一旦配列にしてから消去する
            if(removeHuman != null){
                // Each removal has its own try, so a failure is ignored and the remaining humans
                // are still removed.
                for(int i=0; i<removeHuman.elementCount; i++){
                    try{
                        apdat_.RemoveHuman((game.Human)removeHuman.elementData[i]);
                    }catch(System.Exception){
                    }
                }
            }

            //!!注文処理！！
            ProcessOrderQueue();

            errLine_ = 22;

            ////////////////////////////////<<<<<<<<<<＜機械（建築物）と人間の処理＞>>>>>>>>>>///////////////////////////////
            //建物&人物を動かす
            tmpHumanCount_ = 0;
            // tmpHumans_ is reused between frames to hold humans passing Check(8). It grows by 5
            // when full; for example, 10 full slots are copied into a new array of 15.
            for(int i=0; i<apdat_.allHumans_.elementCount; i++){
                game.Human human = (game.Human)apdat_.allHumans_.elementData[i];
                if(human.Check(8)){
                    if(tmpHumanCount_ >= tmpHumans_.Length){
                        game.Human[] tmp = new game.Human[tmpHumans_.Length+5];
                        java.lang.JSystem.Arraycopy(tmpHumans_, 0, tmp, 0, tmpHumans_.Length);
                        tmpHumans_ = tmp;
                    }
                    tmpHumans_[tmpHumanCount_] = human;
                    tmpHumanCount_++;
                }
            }

            bool clearcache = false;

            // update_ is false while buildings update and true afterwards. A building whose Update
            // throws is dropped from updateBuildings_, and i-- keeps the next building from being
            // skipped.
            apdat_.map_.update_ = false;

            for(int i=0; i<apdat_.map_.updateBuildings_.elementCount; i++){
                try{
                    game.Building obj = (game.Building)(apdat_.map_.updateBuildings_.elementData[i]);
                    if(obj.Update(tmpHumans_, tmpHumanCount_)){
                        clearcache = true;
                    }
                }catch(System.Exception){
                    apdat_.map_.updateBuildings_.RemoveElementAt(i);
                    i--;
                }
            }

            apdat_.map_.update_ = true;



            // Kitchen comfort is recomputed for each kind-4 building. The influence of every map
            // chip it covers is refreshed only when the value changes.
            for(int i=0; i<apdat_.map_.modelTypeTable_[4].elementCount; i++){
                game.Building building =(game.Building)apdat_.map_.modelTypeTable_[4].elementData[i];
                int comfortable = building.GetKitchenComfortable();
                if(comfortable != building.kitchenComfortable_){
                    building.kitchenComfortable_ = comfortable;
                    for(int j=0; j<building.mapchips_.Length; j++){
                        for(int k=0; k<building.mapchips_[j].Length; k++){
                            building.mapchips_[j][k].UpdateAroundInfluence();
                        }
                    }
                }
            }

            // The offscreen image is reset if any building's Update returned true.
            if(clearcache){
                apdat_.frmGame_.ResetOffscreen();
            }

            // The reused slots are nulled so that tmpHumans_ does not keep humans alive after this
            // frame.
            for(int i=0; i<tmpHumanCount_; i++){
                tmpHumans_[i] = null;
            }

            //客席の空き確認
            apdat_.save_.ints[37] = (apdat_.save_.ints[37]+1)%20;
            // Slot 37 cycles through 0–19, so the queue is tried every 20th frame. On that frame,
            // only the first waiting human looks for a seat. On success, its state, queue and
            // script are reset, it is sent to the seat's chip with price 0, and it leaves the
            // queue. On failure, it stays first.
            if(apdat_.waitHumans_.elementCount > 0
            && apdat_.save_.ints[37] == 0){
                game.Human human = (game.Human)apdat_.waitHumans_.elementData[0];
                human.seat_ = human.SelectSeat();
                if(human.seat_ != null){
                    human.ChangeState(0);
                    human.ClearQueue();
                    human.ClearScript();
                    game.MapChip mapChip = human.seat_.mapchip_;
                    human.AddCommandSetQueue(0, (int)(mapChip.xi_),
                                    (int)(mapChip.yi_), 0, -1
                                );
                    human.visit_ = human.seat_;
                    human.price_ = 0;
                    apdat_.waitHumans_.RemoveElementAt(0);
                }
            }

            /////ｺﾝﾍﾞﾔ、スプリンクラー
            UpdateRollLane();
            }

            // Popup messages update on every state-0 frame, even when skip is set.
            apdat_.UpdatePopupMessage();
        }else if(state_ == 1 && buildEffectWait_ > 0){
            // In state 1, only the building effect countdown runs.
            buildEffectWait_--;
        }

        bool re = true;
        // Input is read once per real frame, on sub-frame 0 and when not skipping. Key()'s result
        // becomes the return value.
        if(frameCount == 0 && !skip){
            re = Key();
        }

        try{
            int invalidNum = 0;
            // Buildings flagged invalidAroundInfluence_ recompute their influence, walked in
            // reverse. If any was recomputed, all chairs are rebuilt. Errors are only logged, and
            // the list is emptied afterwards in every case, so each flag is handled once.
            for(int i=apdat_.map_.invalidBuildings_.elementCount-1; i>=0; i--){
                game.Building building = (game.Building)apdat_.map_.invalidBuildings_.elementData[i];
                if(building.invalidAroundInfluence_){
                    building.UpdateAroundInfluence(true);
                    invalidNum++;
                }
            }
            if(invalidNum > 0){
                UpdateAllChair();
            }
        }catch(System.Exception e){
            if(bririlin.common.cfg.Config.PRINT){
                bririlin.unity.util.Log.Info(e);
            }
        }
        if(apdat_.map_.invalidBuildings_.elementCount > 0){
            apdat_.map_.invalidBuildings_.RemoveAllElements();
        }

        // The result is true unless Key() returned false on this sub-frame.
        return re;
    }

}
}
