using bririlin.unity.graphics;
using bririlin.unity.io;
using bririlin.unity.math;
using bririlin.unity.ui;
using bririlin.unity.util;
using game;
using main;

namespace form
{
	public partial class GameForm : MyFormBase
	{
		// ゲーム画面(トップバーの下)の大きさ
		internal static int VIEW_W;
		internal static int VIEW_H;
		internal const int VIEW_Y = 24;

		// ステート毎のソフトキー {左, 右} (AppData.softLabels_ の番号, null はそのまま)
		static readonly int[][] softLabels_ = {
			new int[] {0, 4}, new int[] {0, 2}, new int[] {0, 2}, new int[] {0, 2},
			new int[] {0, 2}, null, new int[] {0, 0}, new int[] {0, 0}
		};
		// カーソルのセルを手前の背の高いチップが隠していないか調べる位置
		static readonly int[][] getCurCellLocation_check = { new int[] {1, 1}, new int[] {1, 0}, new int[] {0, 1} };

		internal int errLine_, errFunc_;
		internal int loopCounter_;
		internal bool autoSave_;
		internal bool sceneMode_;
		internal FastVector script_ = new FastVector();
		internal FastVector lock_ = new FastVector();	// 流さない皿 {レーン, レーン内番号, 位置}

		// フェード (-1:なし 1:暗転 0:明転)
		internal int fadeType_ = -1, fadeFrame_, fadeState_;

		// カメラ
		internal int camX_, camY_;
		internal int scale_ = 100, pinchScaleValue_ = 100;
		internal int[] getScaleRange_tmp = new int[2];
		internal Offscreen offGameScreen_;
		internal int offCamX_, offCamY_;
		internal int offYear_, offMonth_, offMinute_, offSeason_;
		internal long offMoney_;
		internal int[] updateOffscreenTopBar_tmp = new int[2];
		internal int seasonFrame_ = int.MaxValue;
		internal int popularityFrame_ = -1, popularityAdd_;
		internal int recipeImageCounter_;

		// カーソル・タッチ
		internal long lastKeyTime_, diffKeyTime_;
		internal float cursorAccel_;
		internal int cursorPressCnt_, cursorHideWait_;
		internal int[] getCurCellLocation_tmp = new int[2];
		internal FastVector touchCameraPoint_ = new FastVector();
		internal Vec3 touchCameraSpeed_ = new Vec3(), touchCameraDecimal_ = new Vec3();
		internal bool touchDragCamera_, touchBuildDrag_, touchCursorRevision_, touchSkip_;
		internal int touchBuildDragFrame_;

		// 注目(追跡)
		internal Human focus_, catchHuman_;
		internal Sushi focusSushi_;
		internal MapChip catchMapChip_;
		internal int focusWait_, catchFrame_, catchStartCursorX_, catchStartCursorY_;
		internal bool trackingFocus_, isBuildTrack_, hammerExplain_;

		// 建築・撤去・配置替え
		internal int buildNo_ = -1, buildFrame_, buildRoadStartX_ = -1, buildRoadStartY_ = -1, destructRoadModel_ = -1;
		internal int replaceFromX_ = -1, replaceFromY_ = -1;
		internal bool[][] buildPermissions_, buildAreaPermissions_;
		internal int[][] buildPerInfo_;
		internal bool buildRotate_, buildLock_;
		internal int buildEffectWait_, buildEffectX_, buildEffectY_, buildTouchFrame_, buildDownX_, buildDownY_;
		internal int constructBlinkWait_;
		internal int[] getBuildRoadRect_tmp = new int[4];
		internal MapChip expandLotChip_;
		internal int[] expandLotArea_, expandLotCam_;

		// 料理大会
		internal int[] contestChara_, contestScore_, contestRank_, contestDisplay_;
		internal Recipe[] contestRecipe_;
		internal int[][] contestPos_, contestJudgeFace_, contestJudgeScore_, contestJudgTask_;
		internal string[][] contestJudgeComment_;
		internal FastVector[] contestCharaTask_;
		internal int contestJudgNo_, contestMode_, contestFrame_, contestTask_, contestWinner_;
		internal int contestMsgChara_ = -1, contestMsgTime_, contestMsgFace_;
		internal TextLayout contestMsgLay_;
		internal FastVector confettis_;

		// 作業用
		internal MapChip[] drawMapChips_;
		internal int drawMapChipCount_;
		internal int[] makeZMapChips_rc = new int[4], i4_ = new int[4], drawZObjects_clips = new int[4];
		internal Human[] tmpHumans_ = new Human[10];
		internal int tmpHumanCount_;
		internal int[] recipePriceBuf_, appearCustomer_list;
		internal Map.EntryPoint[] getEntryPoint_tmp;
		internal int[] updateRollLane_moveLaneIndices = new int[10], updateRollLane_moveSushiIndices = new int[10];
		internal int[] updateRollLane_changeLane = new int[10];
		internal Sushi[] updateRollLane_moveSushi = new Sushi[10], updateRollLane_changeSushi = new Sushi[10];

		public GameForm() : base(2) {
		}

		public override bool Init() {
			base.Init();
			Map map = apdat_.map_;
			VIEW_W = view_.GetGameWidth();
			VIEW_H = view_.GetGameHeight() - VIEW_Y;
			drawMapChips_ = new MapChip[map.GetWidthNum() * map.GetHeightNum()];
			getEntryPoint_tmp = new Map.EntryPoint[map.entryPoint_.Length];

			// セーブデータの設定を反映
			canvas_.SetLinearFilterEnable(apdat_.save_.ints[10] == 1);
			app_.SetOrientation(apdat_.sysSave_.ints[16] == -1 ? -1 : app_.GetOrientation());

			// 今の季節のマップチップ
			int season = apdat_.GetSeason(apdat_.save_.ints[2]);
			if (apdat_.loadedChipResourceSeason_ != season) {
				if (apdat_.resChip_[1] != null) {
					apdat_.resChip_[1].Dispose();
				}
				apdat_.loadedChipResourceSeason_ = season;
				apdat_.resChip_[1] = new ResourceManager("img" + season + ".inf", null, null, null, null, null, null);
				apdat_.resChip_[1].Load(RecordStore.ReadRecord(1, 7), 3);
			}

			ChangeState(0);
			// カメラをお店の中央へ
			SetCameraPosition(map.viewX_ + (map.viewW_ - GetGameWidth()) / 2, map.viewY_ + (map.viewH_ - GetGameHeight()) / 2);
			return true;
		}

		// (推定) _update を 1 + 速度設定(save_.ints[11]: 0 普通, 1 速い) 回実行. skip は大きくドラッグした
		// フレーム (touchSkip_) で街を止める. ステート0の右ソフトキー(ラベル4, トップバーのタップ)でメインメニュー,
		// ProgressTime の autoSave_ でオートセーブ, Lite版終了の会話の後は正式版のサイトを開いてタイトルへ戻る.
		public override bool Update() {
			base.Update();
			loopCounter_ = (loopCounter_ + 1) % int.MaxValue;

			if (dialog_ != null) {
				bool testLimit = dialog_.dialogId_ == DLGID_TESTLIMIT;
				dialog_ = null;
				if (testLimit) {
					// Lite版終了: 正式版のサイトを開いてタイトルへ戻る
					Canvas.OpenBrowser(GameDefines.URL_SITE);
					return formMan_.ChangeCurrentForm(apdat_.frmTitle_);
				}
			}

			if (fadeType_ != -1) {
				if (++fadeFrame_ >= 20) {
					fadeFrame_ = 0;
					if (fadeType_ == 1) {
						ChangeState(fadeState_);
						fadeType_ = 0;
					} else {
						fadeType_ = -1;
						SetStateSoftLabel();
					}
				}
				return true;
			}

			// メインメニュー
			if (state_ == 0 && apdat_.IsPushSoftLabel(4)) {
				return Push(new SubForm(2));
			}

			// 速度設定の回数だけ進める (大きくドラッグした時は街を止める)
			bool skip = touchSkip_;
			touchSkip_ = false;
			int loop = 1 + apdat_.save_.ints[11];
			for (int i = 0; i < loop; i++) {
				if (!_update(i, skip)) {
					break;
				}
			}

			// 建築中のポップアップ (座席が増えました) はステート0の UpdatePopupMessage が進めないので、ここで進める
			if (state_ == 1 || state_ == 2 || state_ == 3) {
				apdat_.UpdatePopupMessage(100);
			}

			// オートセーブ (日付が変わった時)
			if (autoSave_) {
				autoSave_ = false;
				apdat_.SaveGame(true);
			}
			return true;
		}

		// マップの描画キャッシュを捨てて描き直させる
		public void ResetOffscreen() {
			offGameScreen_ = null;
		}

		// マップ(動かないマップチップ)を倍率100の画面の大きさで offGameScreen_ に描く. 捨てられた時とカメラが動いた時だけ
		public void UpdateOffscreen() {
			if (offGameScreen_ != null && offCamX_ == camX_ && offCamY_ == camY_) {
				return;
			}
			offCamX_ = camX_;
			offCamY_ = camY_;
			Image buf = offGameScreen_ != null ? offGameScreen_.Image : Image.CreateImage(GetGameWidth(), VIEW_Y + GetGameHeight(), Image.Format.ARGB32, Image.Filter.Default);
			Offscreen.Render(buf, delegate (Graphics og, Offscreen off) {
				offGameScreen_ = off;
				og.SetOrigin(GetViewOffsetX(), GetViewOffsetY());
				apdat_.ClearZSortObjects();
				MakeZMapChips(null);
				apdat_.Zsort(0);
				apdat_.DrawZSortObjects(og, 0, 1 << 2);
				return true;
			});
		}

		// 毎フレーム, 見えている範囲(frontClips)の手前の物(人, 寿司, 吹き出し, 手前の壁)を奥行き順にマップの上へ描く
		public void DrawZObjects(Graphics g) {
			for (int i = 0; i < apdat_.allHumans_.elementCount; i++) {
				Human human = (Human)apdat_.allHumans_.elementData[i];
				human.draw_ = human.Visible() && BririlinMath.CheckHitRect(camX_, camY_, GetGameWidth(), GetGameHeight(), human.drawX_ - 8, human.drawY_ - 32, 16, 32);
				if (human.draw_) {
					human.UpdatePaintInfo(0, 0);
				}
			}
			int[] frontClips = drawZObjects_clips;
			frontClips[0] = camX_;
			frontClips[1] = camY_;
			frontClips[2] = GetGameWidth();
			frontClips[3] = GetGameHeight();
			apdat_.ClearZSortObjects();
			MakeZObjects(frontClips);
			apdat_.Zsort(0);
			g.PushMatrix(Matrix.ScaleTemporary(scale_ / 100f, scale_ / 100f, 0, VIEW_Y));
			g.PushOrigin(GetViewOffsetX(), GetViewOffsetY(), false);
			apdat_.DrawZSortObjects(g, 0);
			g.PopOrigin();
			g.PopMatrix();
		}

		// カーソルを動かし、カメラをカーソル中心に合わせる
		public void SetCursor(int x, int y) {
			Map map = apdat_.map_;
			int cx = apdat_.save_.ints[5] = AppData.Clamp(x, map.viewX_, map.viewX_ + map.viewW_ - 6);
			int cy = apdat_.save_.ints[6] = AppData.Clamp(y, map.viewY_, map.viewY_ + map.viewH_ - 6);
			camX_ = AppData.Clamp(cx - GetGameWidth() / 2, map.viewX_, map.viewX_ + map.viewW_ - GetGameWidth());
			camY_ = AppData.ClampMax(AppData.ClampMin(cy - GetGameHeight() / 2, map.viewY_), map.viewY_ + map.viewH_ - GetGameHeight());
		}

		// タッチ移動の速度と端数 (x, y, z)
		internal class Vec3 {
			float x_, y_, z_;

			public float GetX() { return x_; }
			public float GetY() { return y_; }
			public float GetZ() { return z_; }
			public void SetX(float x) { x_ = x; }
			public void SetZ(float z) { z_ = z; }

			public void Set(float x, float y, float z) {
				x_ = x;
				y_ = y;
				z_ = z;
			}

			public void Add(float x, float y, float z) {
				Set(x_ + x, y_ + y, z_ + z);
			}

			public void Add(Vec3 v) {
				Add(v.x_, v.y_, v.z_);
			}
		}
	}
}
