/*
 * Runs the title screen. Init builds an animated counter scene of seated figures, two workers and
 * plates on a moving belt, and picks a logo keyframe table. Update advances that scene each frame
 * and handles a two-item menu and a save-slot chooser. Draw renders the scene, the logo, the menu
 * and the slot window. Scene objects are int arrays in objects_, indexed by the OBJP_* constants
 * and shared by Update, Draw and AddSushi; Draw also reorders that list by Y. Choosing a slot
 * leads to ContinueGame or NewGame, and both replace this form with a GameForm.
 */
using java.lang;using java.util;
using bririlin.unity.form;using bririlin.unity.util;using bririlin.unity.ui;using bririlin.unity.io;using bririlin.unity.graph;using bririlin.unity.surface;using panel;using data;using game;using main;
using cfg=bririlin.common.cfg.Config;

using Thread=System.Threading.Thread;using System.Threading;using Application=UnityEngine.Application;
namespace form
{
public class TitleForm : MyFormBase
{
/// <summary>
/// Values of state_; they also index softLabels_ in ChangeState.
/// </summary>
const int	STATE_MENU		= 0;
const int	STATE_SAVESLOT	= 1;

/// <summary>
/// Indexes into title; the menu wraps over two items, so MENU_END is never reached by selMenu_.
/// </summary>
const int	MENU_START		= 0;
const int	MENU_RANKING		= 1;
const int	MENU_END		= 2;
/// <summary>
/// Per-figure state machine stored in OBJP_STATE of OBJTYPE_BODY objects, advanced once per Update
/// in this order: WAIT, TAKE, DESK, EAT, EATING, MOGUMOGU, EATEND, then back to WAIT.
/// </summary>
const int	GUEST_STATE_WAIT		= 0;
const int	GUEST_STATE_TAKE		= GUEST_STATE_WAIT + 1;
const int	GUEST_STATE_DESK		= GUEST_STATE_TAKE + 1;
const int	GUEST_STATE_EAT			= GUEST_STATE_DESK + 1;
const int	GUEST_STATE_EATING		= GUEST_STATE_EAT + 1;
const int	GUEST_STATE_MOGUMOGU	= GUEST_STATE_EATING + 1;
const int	GUEST_STATE_EATEND		= GUEST_STATE_MOGUMOGU + 1;
/// <summary>
/// Plate states: only MOVE plates ride the belt; EAT and EATING plates stay where a figure has
/// placed them.
/// </summary>
const int	SUSHI_STATE_MOVE		= 0;
const int	SUSHI_STATE_EAT			= SUSHI_STATE_MOVE + 1;
const int	SUSHI_STATE_EATING		= SUSHI_STATE_EAT + 1;
/// <summary>
/// Worker cycle: WAIT until no moving plate is within 15 px, CREATE for a short delay, spawn a
/// plate, then CREATE_END for a short delay.
/// </summary>
const int	WORK_STATE_WAIT		= 0;
const int	WORK_STATE_CREATE		= WORK_STATE_WAIT + 1;
const int	WORK_STATE_CREATE_END	= WORK_STATE_CREATE + 1;
/// <summary>
/// Exclusive upper bound, in frames, of the random countdown before a waiting figure reaches for a
/// plate.
/// </summary>
const int	HUNGRY_WAIT			= 300;
/// <summary>
/// Spacing in pixels between plates; a new plate is added once the leftmost moving plate passes
/// this x.
/// </summary>
const int	SUSHI_DIS			= 24;

/// <summary>
/// Soft label pairs per state_, as indexes into AppData.softLabels_: menu uses 5 and 1, slot screen
/// uses 0 and 2, matching the IsPushSoftLabel checks in Update.
/// </summary>
static readonly int[][] softLabels_ = 
	new int[][] { new int[]{5, 1}, new int[]{0, 2} };

/// <summary>
/// Slot layout of each object array. X and Y are pixels for figures and tiles, but 1/4096-pixel
/// fixed point for plates. OBJP_END is the array length.
/// </summary>
internal static readonly int OBJP_TYPE	= 0;
internal static readonly int OBJP_X	= 1;
internal static readonly int OBJP_Y	= 2;
internal static readonly int OBJP_SEB	= 3;
internal static readonly int OBJP_FRAME	= 4;
internal static readonly int OBJP_INDEX	= 5;
internal static readonly int OBJP_HUNGRY	= 6;
internal static readonly int OBJP_STATE	= 7;
internal static readonly int OBJP_JOIN_ID	= 8;
internal static readonly int OBJP_WAIT	= 9;
internal static readonly int OBJP_COUNT	= 10;
internal static readonly int OBJP_END	= 11;
internal static readonly int OBJTYPE_TITLE	= 0;
internal static readonly int OBJTYPE_BODY	= 1;
internal static readonly int OBJTYPE_SUSHI	= 2;
internal static readonly int OBJTYPE_WORKMAN	= 3;

int state_;
int selMenu_;
/// <summary>
/// Consecutive frames key 2048 has been held; reset to 0 on any frame it is up.
/// </summary>
int POUND_PRESS_CNT = 0;
/// <summary>
/// Set once the key is held past 40 frames and stays set until the next Init; Draw then shows a
/// mark in the corner.
/// </summary>
bool STAR = false;
/// <summary>
/// 0 selects the data counted in sysSave_.ints[8 + slot], 1 selects ints[6 + slot]; -1 in either
/// entry means empty.
/// </summary>
int selectSaveType_;
int selectSave_;
int currentSave_;
public string newGameName_;

/// <summary>
/// Live scene objects. Update removes plates from it while walking backward, and Draw bubble-sorts
/// it in place by Y each frame.
/// </summary>
bririlin.unity.util.FastVector objects_;
/// <summary>
/// Next pairing number; a figure and the plate it grabs both receive the same value, so later steps
/// can move that plate.
/// </summary>
int joinID_;
/// <summary>
/// Belt scroll in 1/4096 px, advanced 2048 per frame and reset once it reaches 6 px, so the belt
/// pattern repeats every 12 frames.
/// </summary>
int lanePos_;
/// <summary>
/// Second entry depends on cfg.TRIAL_VERSION and leads either to a store page or to RankForm in
/// Update.
/// </summary>
string[] title =new string[] { "スタート", cfg.TRIAL_VERSION?"正式版へ":"ハイスコア" };
internal int x_ = 60;
internal int y_ = 60;


/// <summary>
/// Per-language logo animation. Entry [0] holds {seb, frame}, and each later row is a keyframe
/// {time, x, y, alpha, easing argument} read by Draw.
/// </summary>
static int[][][] TITLELOGO;
/// <summary>
/// Frames since Init, clamped so it cannot overflow; drives the logo keyframes.
/// </summary>
int logoFrame_;

string ver_;


internal int frame_ = 0;
internal long[] time_;

public TitleForm()
	:base(1)
{
}

public override string ToString()
{
	return "TitleForm:" + state_;
}

/// <summary>
/// Sets up the scene and menu. objects_ must be filled before the random character assignment,
/// which only touches entries whose OBJP_INDEX is still -1.
/// </summary>
public override bool Init()
{
	base.Init();

	if(MyFormBase.Jp()){
		TITLELOGO = new int[][][] {
			new int[][] {new int[]{6,0}, new int[]{0,0,30,0,0}, new int[]{5,0,0,255,80}},
			new int[][] {new int[]{7,0}, new int[]{4,1,5,0,0}, new int[]{7,1,0,255,80}},
			new int[][] {new int[]{7,1}, new int[]{15,77,9,0,0}, new int[]{20,57,19,255,80}},
			new int[][] {new int[]{7,2}, new int[]{27,151,20,0,0}, new int[]{32,151,28,255,80}},
			new int[][] {new int[]{7,3}, new int[]{25,9,68,0,0}, new int[]{27,9,70,255,80}},
		};
	}
	else{
		TITLELOGO = new int[][][] {
			new int[][] {new int[]{6,0}, new int[]{0,0,30,0,0}, new int[]{5,0,0,255,80}},
			new int[][] {new int[]{7,0}, new int[]{4,1,5,0,0}, new int[]{7,1,0,255,80}},
			new int[][] {new int[]{7,1}, new int[]{15,90,5,0,0}, new int[]{20,70,15,255,80}},
			new int[][] {new int[]{7,3}, new int[]{25,-9,68,0,0}, new int[]{27,-9,70,255,80}},
			new int[][] {new int[]{7,4}, new int[]{25,190,40,0,0}, new int[]{27,190,48,255,80}},
			new int[][] {new int[]{7,2}, new int[]{27,35,57,0,0}, new int[]{32,35,65,255,80}},
		};
	}

	// Seeds the shared random source from the clock, so each visit shows different characters and
	// timings.
	AppData.Randomize(JSystem.CurrentTimeMillis());
	canvas_.SetBackground(Graphics.GetColorOfRGB(255, 255, 255));

	apdat_.resTitle_ = new ResourceManager(null, null, null, null, null, null, null);
	// The title resources must be loaded here, because Draw reads resTitle_ every frame and Finish
	// disposes it.
	apdat_.resTitle_.Load(RecordStore.ReadRecord(1, 2), 3);

	newGameName_ = MyFormBase.LT("ふっくら寿司") + "\b";


	ChangeState(STATE_MENU);
	selMenu_ = 0;
	// ints[10] supplies the starting slot for both the cursor and currentSave_.
	selectSave_ = apdat_.sysSave_.ints[10];
	logoFrame_ = 0;

	currentSave_ = apdat_.sysSave_.ints[10];
	selectSaveType_ = 1;

	SoundPlayer sound = SoundPlayer.GetInstance();
	// Stored levels are scaled by 51, so level 5 gives volume 255; a level of 0 mutes that channel
	// instead.
	sound.SetVolume(0, apdat_.sysSave_.ints[ 3] * 51);
	sound.SetMute(0, apdat_.sysSave_.ints[ 3] == 0);
	sound.SetVolume(1, apdat_.sysSave_.ints[ 4] * 51);
	sound.SetMute(1, apdat_.sysSave_.ints[ 4] == 0);
	apdat_.PlayBgm(0);

	POUND_PRESS_CNT = 0;
	STAR = false;





	joinID_ = 0;
	objects_ = new FastVector();
	// Static tiles, then six figures spaced 33 px apart at y 204, then two workers at y 189; every
	// body and worker starts with index -1 so the loops below fill them in.
	objects_.AddElement(AddTitleObj(OBJTYPE_TITLE,  -3, 231,  3, 0, -1, 0, 0, -1, 0, 0));
	objects_.AddElement(AddTitleObj(OBJTYPE_TITLE, 202, 231,  3,  1, -1, 0, 0, -1, 0, 0));
	objects_.AddElement(AddTitleObj(OBJTYPE_TITLE,  32, 214,  4, 0, -1, 0, 0, -1, 0, 0));
	objects_.AddElement(AddTitleObj(OBJTYPE_TITLE,  65, 214,  4,  0, -1, 0, 0, -1, 0, 0));
	objects_.AddElement(AddTitleObj(OBJTYPE_TITLE,  98, 214,  4, 0, -1, 0, 0, -1, 0, 0));
	objects_.AddElement(AddTitleObj(OBJTYPE_TITLE, 131, 214,  4,  0, -1, 0, 0, -1, 0, 0));
	objects_.AddElement(AddTitleObj(OBJTYPE_TITLE, 164, 214,  4, 0, -1, 0, 0, -1, 0, 0));
	objects_.AddElement(AddTitleObj(OBJTYPE_TITLE, 197, 214,  4,  0, -1, 0, 0, -1, 0, 0));
	objects_.AddElement(AddTitleObj(OBJTYPE_BODY, 38, 204,  13,  0, -1, 0, 0, -1, 0, 0));
	objects_.AddElement(AddTitleObj(OBJTYPE_BODY, 71, 204,  13,  0, -1, 0, 0, -1, 0, 0));
	objects_.AddElement(AddTitleObj(OBJTYPE_BODY, 104, 204,  13,  0, -1, 0, 0, -1, 0, 0));
	objects_.AddElement(AddTitleObj(OBJTYPE_BODY, 137, 204,  13,  0, -1, 0, 0, -1, 0, 0));
	objects_.AddElement(AddTitleObj(OBJTYPE_BODY, 170, 204,  13,  0, -1, 0, 0, -1, 0, 0));
	objects_.AddElement(AddTitleObj(OBJTYPE_BODY, 203, 204,  13,  0, -1, 0, 0, -1, 0, 0));
	objects_.AddElement(AddTitleObj(OBJTYPE_WORKMAN, 68, 189,  51, 0, -1, 0, 0, -1, 0, 0));
	objects_.AddElement(AddTitleObj(OBJTYPE_WORKMAN, 138, 189,  51, 0, -1, 0, 0, -1, 0, 0));

	// Fills the belt at start with ten plates at x 5, 29, …, 221 (SUSHI_DIS apart), so the scene
	// does not start empty.
	for (int idx = 0 ; idx < 10 ; idx++) {
		AddSushi(5 + idx * SUSHI_DIS, 186);
	}

	FastVector vec = new FastVector();
	// Candidate figures are customer-flagged characters that are either unlocked in bins[0] or
	// pass Check(1).
	for (int idx = 0 ; idx < apdat_.characters_.Length ; idx++) {
		Character chara = apdat_.characters_[idx];
		if (!chara.Check(Character.FLAG_CUSTOMER))
			continue;
		if (apdat_.sysSave_.bins[0][idx] == 0 && !chara.Check(1)) {
//			キャラ解放済みか確認
			continue;
		}
		vec.AddElement(new JInteger(idx));
	}
	int[] data = apdat_.IntegerFastVectorToIntAry(vec);
	for (int idx = 0 ; idx < objects_.elementCount ; idx++) {
		int[] obj = (int[])objects_.elementData[idx];
		if (obj[OBJP_TYPE] == OBJTYPE_BODY && obj[OBJP_INDEX] < 0) {
			// Random character and a random initial hunger countdown, so the figures do not all
			// reach at the same moment.
			obj[OBJP_INDEX] = data[AppData.Random(data.Length)];
			obj[OBJP_HUNGRY] = AppData.Random(HUNGRY_WAIT);
		}
	}

	vec = new FastVector();
	// Workers may be any character flagged as staff and marked in bins[1]; the character with id_
	// 6 is accepted without those checks.
	for (int idx = 0 ; idx < apdat_.characters_.Length ; idx++) {
		Character chara = apdat_.characters_[idx];
		if (chara.id_ != 6) { //< ミニョン以外はアルバイトにできるか確認
			if ((!chara.Check(Character.FLAG_STAFF)) || apdat_.sysSave_.bins[1][idx] == 0) {
				continue;
			}
		}
		vec.AddElement(new JInteger(idx));
	}
	data = apdat_.IntegerFastVectorToIntAry(vec);
	for (int idx = 0 ; idx < objects_.elementCount ; idx++) {
		int[] obj = (int[])objects_.elementData[idx];
		if (obj[OBJP_TYPE] == OBJTYPE_WORKMAN && obj[OBJP_INDEX] < 0) {
			obj[OBJP_INDEX] = data[AppData.Random(data.Length)];
		}
	}



	IApplication app = IApplication.GetCurrentApp();
	// Linear filtering is turned on when either screen side is 480 px or less.
	canvas_.SetLinearFilterEnable(app.GetWidth() <= 480 || app.GetHeight() <= 480);

	if (cfg.TRIAL_VERSION) {
		if (GameDefines.ADMOB_ENABLE) {
			// Stores the orientation in ints[16], shifted one step (mod 4) when the screen is
			// wider than it is tall.
			int deg = app_.GetOrientation();
			if (app_.GetWidth() > app_.GetHeight()) {
				deg = (deg + 1) % 4;
			}
			apdat_.sysSave_.ints[16] = deg;
		}
	}
	return true;
}

/// <summary>
/// Advances the scene and handles input for whichever of the two states is active; dialog results
/// are read back on the frame after the dialog closes.
/// </summary>
public override bool Update()
{
	base.Update();
	
	// frame_ wraps before overflow and drives blink and bob cycles in Draw.
	frame_ = (frame_ + 1) % int.MaxValue;
	logoFrame_ = AppData.ClampMax(logoFrame_ + 1, int.MaxValue - 1);

	int pressCount = POUND_PRESS_CNT;
	if (canvas_.CheckKeyState(2048)) {
		POUND_PRESS_CNT += 1;
		if (POUND_PRESS_CNT > 40) {
			STAR = true;
		}
	} else {
		POUND_PRESS_CNT = 0;
	}

	bool pushOk = false;

	if (state_ == STATE_MENU) {
		apdat_.resCom_.seb[6].Frame();
		// Both menu keys wrap selMenu_ over 0 and 1; adding 2 keeps the modulo from going
		// negative.
		if (canvas_.CheckKeyRepeat(65536)) {
			selMenu_ = (selMenu_ - 1 + 2)%2;
		}
		if (canvas_.CheckKeyRepeat(262144)) {
			selMenu_ = (selMenu_ + 1 + 2)%2;
		}
		int okType = -1;
		int okState = -1;
		try {
			pushOk = false;
			lanePos_ += 2048;
			if (lanePos_ / 4096 >= 6) {
				lanePos_ = 0;
			}
			// Walks backward so RemoveElementAt on the current plate does not skip the next
			// element.
			for (int idx = objects_.elementCount - 1 ; idx >= 0 ; idx--) {
				int[] obj = (int[])objects_.elementData[idx];
				// Recorded only so the catch block can log which object type and state failed.
				okType = obj[OBJP_TYPE];
				okState = obj[OBJP_STATE];
				if (obj[OBJP_TYPE] == OBJTYPE_SUSHI) {
					if (obj[OBJP_STATE] == SUSHI_STATE_MOVE) {
						// Plates move 0.5 px per frame (2048/4096) and are dropped after passing x
						// = 240 px.
						obj[OBJP_X] += 2048;
						if (obj[OBJP_X] > 240 * 4096) {
							objects_.RemoveElementAt(idx);
						}
					}
				} else
				if (obj[OBJP_TYPE] == OBJTYPE_BODY) {
					if (obj[OBJP_STATE] == GUEST_STATE_WAIT) {
						obj[OBJP_HUNGRY] -= 1;
						if (obj[OBJP_HUNGRY] < 0) {
							obj[OBJP_HUNGRY] = AppData.Random(HUNGRY_WAIT);
							obj[OBJP_STATE] = GUEST_STATE_TAKE;
						}
					} else
					if (obj[OBJP_STATE] == GUEST_STATE_TAKE) {
						for (int idx2 = 0 ; idx2 < objects_.elementCount ; idx2++) {
							int[] sushi = (int[])objects_.elementData[idx2];
							if (sushi[OBJP_TYPE] == OBJTYPE_SUSHI && sushi[OBJP_STATE] == SUSHI_STATE_MOVE) {
								// Distance in pixels from figure to plate; plates come from the
								// left, so dis rises toward zero. From -19 to -11 the figure shows
								// its reaching frame.
								int dis = (sushi[OBJP_X] / 4096) - obj[OBJP_X];
								if (-20 < dis && dis < -10) {
									obj[OBJP_FRAME] = 1;
								}
								if (-10 < dis) {
									continue;
								}
								// Combined with the skip above, a grab happens only for dis from
								// -12 to -10; the plate snaps 10 px left and 16 px above the
								// figure, and both get the same join ID.
								if (JMath.Abs(dis) < 13) {
									obj[OBJP_FRAME] = 2;
									obj[OBJP_Y]--;
									obj[OBJP_WAIT] = 10;
									sushi[OBJP_X] = (obj[OBJP_X] - 10) * 4096;
									sushi[OBJP_Y] = (obj[OBJP_Y] - 16) * 4096;
									obj[OBJP_JOIN_ID] = joinID_;
									sushi[OBJP_JOIN_ID] = joinID_;
									joinID_++;
									obj[OBJP_STATE] = GUEST_STATE_DESK;
									sushi[OBJP_STATE] = SUSHI_STATE_EAT;
									break;
								}
							}
						}
					} else
					if (obj[OBJP_STATE] == GUEST_STATE_DESK) {
						// Pauses 11 updates after the grab (10 counted down past 0), then moves to
						// EAT. It moves the first object in the list that shares this join ID down
						// 4 px.
						obj[OBJP_WAIT]--;
						if (obj[OBJP_WAIT] < 0) {
							obj[OBJP_STATE] = GUEST_STATE_EAT;
							obj[OBJP_FRAME] = 1;
							obj[OBJP_WAIT] = 5;
							obj[OBJP_Y]++;
							for (int idx2 = 0 ; idx2 < objects_.elementCount ; idx2++) {
								int[] sushi = (int[])objects_.elementData[idx2];
								if (sushi[OBJP_JOIN_ID] == obj[OBJP_JOIN_ID]) {
									sushi[OBJP_Y] += 4 * 4096;
									break;
								}
							}
						}
					} else
					if (obj[OBJP_STATE] == GUEST_STATE_EAT) {
						// After 6 more updates, switches to sprite set 25 and moves the first
						// object sharing this join ID down another 4 px.
						obj[OBJP_WAIT]--;
						if (obj[OBJP_WAIT] < 0) {
							obj[OBJP_WAIT] = 10;
							obj[OBJP_SEB] = 25;
							obj[OBJP_FRAME] = 0;
							obj[OBJP_STATE] = GUEST_STATE_EATING;
							for (int idx2 = 0 ; idx2 < objects_.elementCount ; idx2++) {
								int[] sushi = (int[])objects_.elementData[idx2];
								if (sushi[OBJP_JOIN_ID] == obj[OBJP_JOIN_ID]) {
									sushi[OBJP_Y] += 4 * 4096;
									break;
								}
							}
						}
					} else
					if (obj[OBJP_STATE] == GUEST_STATE_EATING) {
						obj[OBJP_WAIT]--;
						if (obj[OBJP_WAIT] < 0) {
							obj[OBJP_WAIT] = 4;
							// The animation steps every 5 updates. Frame 1 marks the plate as
							// eating and lifts it 2 px, frames 2 and 3 slide it right 4 px each,
							// and frame 4 removes it.
							obj[OBJP_FRAME] = (obj[OBJP_FRAME] + 1) % apdat_.resBody_.seb[obj[OBJP_SEB]].GetMaxFrame();
							for (int idx2 = 0 ; idx2 < objects_.elementCount ; idx2++) {
								int[] sushi = (int[])objects_.elementData[idx2];
								if (sushi[OBJP_JOIN_ID] == obj[OBJP_JOIN_ID]) {
									if (obj[OBJP_FRAME] == 1) {
										sushi[OBJP_STATE] = 2;
										sushi[OBJP_Y] -= 2 * 4096;
									} else if (obj[OBJP_FRAME] == 2) {
										sushi[OBJP_X] += 4 * 4096;
									} else if (obj[OBJP_FRAME] == 3) {
										sushi[OBJP_X] += 4 * 4096;
									} else if (obj[OBJP_FRAME] == 4) {
										objects_.RemoveElementAt(idx2);
									}
									break;
								}
							}
							if (obj[OBJP_FRAME] == 4) {
								obj[OBJP_STATE] = GUEST_STATE_MOGUMOGU;
								obj[OBJP_WAIT] = 6;
								obj[OBJP_COUNT] = 0;
							}
						}
					} else

					if (obj[OBJP_STATE] == GUEST_STATE_MOGUMOGU) {
						// Alternates frames 5, 4, 5, 4 at 7-update intervals, then finishes.
						obj[OBJP_WAIT]--;
						if (obj[OBJP_WAIT] < 0) {
							obj[OBJP_COUNT]++;
							obj[OBJP_WAIT] = 6;
							if (obj[OBJP_COUNT] == 1) obj[OBJP_FRAME] = 5;
							if (obj[OBJP_COUNT] == 2) obj[OBJP_FRAME] = 4;
							if (obj[OBJP_COUNT] == 3) obj[OBJP_FRAME] = 5;
							if (obj[OBJP_COUNT] == 4) {
								obj[OBJP_FRAME] = 4;
								obj[OBJP_STATE] = GUEST_STATE_EATEND;
							}
						}
					} else
					if (obj[OBJP_STATE] == GUEST_STATE_EATEND) {
						// Restores the idle sprite set 13 and draws a new hunger countdown, which
						// closes the loop.
						obj[OBJP_STATE] = GUEST_STATE_WAIT;
						obj[OBJP_FRAME] = 0;
						obj[OBJP_WAIT] = 0;
						obj[OBJP_SEB] = 13;
						obj[OBJP_HUNGRY] = AppData.Random(HUNGRY_WAIT);
					}
				} else
				if (obj[OBJP_TYPE] == OBJTYPE_WORKMAN) {
					if (obj[OBJP_STATE] == WORK_STATE_WAIT) {
						// Toggles between frames 2 and 3 every 11 updates while idle.
						obj[OBJP_WAIT]--;
						if (obj[OBJP_WAIT] < 0) {
							obj[OBJP_WAIT] = 10;
							obj[OBJP_FRAME] = obj[OBJP_FRAME] == 2 ? 3 : 2;
						}
						bool create = false;
						for (int idx2 = 0; idx2 < objects_.elementCount; idx2++) {
							int[] sushi = (int[])objects_.elementData[idx2];
							// The flag is set when a moving plate is within ±15 px of this worker;
							// a new plate is started only when none is.
							if (sushi[OBJP_TYPE] == OBJTYPE_SUSHI && sushi[OBJP_STATE] == 0 && (obj[OBJP_X] - 15) <= sushi[OBJP_X]/4096 && sushi[OBJP_X]/4096 <= (obj[OBJP_X] + 15)) {
								create = true;
								break;
							}
						}
						if (!create) {
							obj[OBJP_STATE] = WORK_STATE_CREATE;
							obj[OBJP_FRAME] = 1;
							obj[OBJP_WAIT] = 5;
						}
					} else
					if (obj[OBJP_STATE] == WORK_STATE_CREATE) {
						obj[OBJP_WAIT]--;
						if (obj[OBJP_WAIT] < 0) {
							obj[OBJP_FRAME] = 0;
							// The new plate appears 4 px right of the worker, at belt height 186.
							AddSushi(obj[OBJP_X] + 4, 186);
							obj[OBJP_STATE] = WORK_STATE_CREATE_END;
							obj[OBJP_WAIT] = 5;
						}
					} else
					if (obj[OBJP_STATE] == WORK_STATE_CREATE_END) {
						obj[OBJP_WAIT]--;
						if (obj[OBJP_WAIT] < 0) {
							obj[OBJP_STATE] = WORK_STATE_WAIT;
						}
					}
				}
			}
			if (!pushOk) {
				// Finds the leftmost moving plate; if the belt is empty, or that plate is more
				// than SUSHI_DIS px in, a plate is added at x 5 so spacing stays near 24 px.
				int mostLessX = int.MaxValue;
				int  mostLessIdx = -1;
				for (int idx = 0 ; idx < objects_.elementCount ; idx++) {
					int[] sushi = (int[])objects_.elementData[idx];
					if (sushi[OBJP_TYPE] == OBJTYPE_SUSHI && sushi[OBJP_STATE] == SUSHI_STATE_MOVE) {
						if (sushi[OBJP_X] < mostLessX) {
							mostLessX = sushi[OBJP_X];
							mostLessIdx = idx;
						}
					}
				}
				if (mostLessIdx == -1) {
					AddSushi(5, 186);
				} else {
					if ((mostLessX / 4096) > SUSHI_DIS)
						AddSushi(5, 186);
				}
			}
		} catch (System.Exception ex) {
			// Errors in the scene step are swallowed so the menu keeps responding; they are logged
			// only under these config flags.
			if (!cfg.PRINT && cfg.PTW) {
				Log.Info(ex);
				Log.Info("type=" + okType + "state=" + okState, (System.Exception)null);
			}
		}

		// value1_ tells which dialog returned: 0 is the exit prompt, where result 0 removes all
		// forms; 1 opens the site. Any other result just drops the dialog.
		if (dialog_ != null) {
			if (dialog_.value1_ == 0 && dialog_.result_ == 0) {
				dialog_ = null;
				return formMan_.RemoveAllForms();
			} if (dialog_.value1_ == 1 && dialog_.result_ == 0) {
				dialog_ = null;
				Canvas.OpenBrowser(GameDefines.URL_SITE);
			}
			dialog_ = null;
		}


		// The exit label either hands off to an SDK quit call and returns false, or pushes a
		// yes/no dialog tagged value1_ 0 for the check above.
		if (apdat_.IsPushSoftLabel(1)) {
			if (GameDefines.B_NeedCallSDKQuit) {
				TalkingDataGA.DoSDKCallQuit();
				return false;
			}
			dialog_ = SubForm.MakeDialog("ゲームを終了します", "はい\tいいえ", 1);
			dialog_.value1_ = 0;
			return formMan_.Push(dialog_);
		}

		if(apdat_.IsPushSoftLabel(5)){
			Canvas.OpenBrowser(GameDefines.URL_SITE);
			return true;
		}
			
		if (canvas_.CheckKeyPulse(1048576)) {
			// Skips the logo animation: 32 is at or after the last keyframe time in both TITLELOGO
			// tables.
			if(logoFrame_ < 32) logoFrame_ = 32;
			if (selMenu_ == MENU_START) {
				ChangeState(STATE_SAVESLOT);
			} else if (selMenu_ == MENU_RANKING) {
				if (cfg.TRIAL_VERSION) {
					string url = IApplication.GetCurrentApp().GetPackageName();
					// The store id is the package name with its last character removed.
					url = url.Substring(0, url.Length - 1);
					Canvas.OpenBrowser("market://details?id=" + url);
				} else {
					return Push(new RankForm());
				}
			}
		}
	} else if (state_ == STATE_SAVESLOT) {
		apdat_.resCom_.seb[6].Frame();
		// Up/down keys switch between the two slots, and left/right keys switch between the two
		// data kinds, each wrapping over 0 and 1.
		if (canvas_.CheckKeyRepeat(65536)) {
			selectSave_ = (selectSave_ - 1 + 2)%2;
		}
		if (canvas_.CheckKeyRepeat(262144)) {
			selectSave_ = (selectSave_ + 1 + 2)%2;
		}

		if (canvas_.CheckKeyRepeat(131072)) {
			selectSaveType_ = (selectSaveType_ - 1 + 2)%2;
		}
		if (canvas_.CheckKeyRepeat(524288)) {
			selectSaveType_ = (selectSaveType_ + 1 + 2)%2;
		}

		// The first data kind cannot stay selected on a slot where it is empty.
		if (selectSaveType_ == 0 && apdat_.sysSave_.ints[8+selectSave_] == -1) {
			selectSaveType_ = 1;
		}
		
		if (dialog_ != null) {
			// Result of the slot dialog: 0 continues, 1 starts a new game, and 2 marks the
			// selected entry empty (-1) and saves; a failed save is ignored.
			if (dialog_.result_ == 0) {
				ContinueGame();
			} else if (dialog_.result_ == 1) {
				NewGame();
			} else if (dialog_.result_ == 2) {
				apdat_.sysSave_.ints[(selectSaveType_==0?8:6)+ selectSave_] = -1;
				try {
					apdat_.SaveSystem();
				} catch (System.Exception) {}
			}
			dialog_ = null;
			return false;
		}

		if (canvas_.CheckKeyPulse(1048576)) {
			// A filled entry of the first kind loads at once; a filled entry of the second kind
			// asks first through SubForm 16, whose y depends on the kind; an empty entry starts a
			// new game.
			if (apdat_.sysSave_.ints[(selectSaveType_==0?8:6)+ selectSave_] != -1) {
				if (selectSaveType_ == 0) {
					ContinueGame();
					return true;
				} else {
					dialog_ = new SubForm(16, 136, 105+selectSaveType_*47);
					dialog_.value1_ = selectSave_;
					return Push(dialog_);
				}
			} else {
				NewGame();
				return false;
			}
		}

		if(apdat_.IsPushSoftLabel(2)){
			ChangeState(STATE_MENU);
		}
	}



	return true;
}

/// <summary>
/// Rechecks that the entry is filled, loads it into apdat_, and swaps in a fresh GameForm. On
/// failure it clears save_ so no half-loaded save is left, and shows an error dialog.
/// </summary>
void ContinueGame() {
	if (apdat_.sysSave_.ints[(selectSaveType_==0?8:6)+ selectSave_] != -1) {
		try {
			canvas_.SetSoftLabel("", "", null, null);
			canvas_.UpdateSoftLabel();
			apdat_.LoadGame(selectSave_, (selectSaveType_ == 0));
			apdat_.frmGame_ = new GameForm();
			formMan_.ChangeCurrentForm(apdat_.frmGame_, false);
		} catch (System.Exception ex) {
			apdat_.save_ = null;
			if (cfg.PRINT) {
				Log.Info(ex);
			}
			formMan_.Push(SubForm.MakeDialog("ロードに失敗しました"));
		}
	} else {
		formMan_.Push(SubForm.MakeDialog("セーブデータがありません"));
	}
}
/// <summary>
/// Asks for a shop name, defaulting to the last name used. A null answer cancels, and a banned word
/// shows a message and stops.
/// </summary>
void NewGame() {
	MainPanel mainPanel = new MainPanel("お店の名前", newGameName_);
	mainPanel.Show(canvas_, delegate(string name) {
		if (name == null)
		{
			return;
		}

		StreamingData streamingUTF8 = StreamingData.GetInstance();
                if (streamingUTF8.CheckIfHaveBanWord(name))
                {
                    string showBanWord1 = "不可使用禁用词，请重试";
                    Push(showBanWord1);
                    return;
                }

		try
		{
			// Kept before the rebuild so a failed start still offers this name next time.
			newGameName_ = name;
			// Rebuilds characters_ from characterSource_, then derives customers_ as the
			// customer-flagged subset in the same order, before apdat_.NewGame uses them.
			apdat_.characters_ = new Character[apdat_.characterSource_.Length];
			for (int idx = 0; idx < apdat_.characterSource_.Length; idx++)
			{
				apdat_.characters_[idx] = new Character(idx, apdat_.characterSource_[idx]);
			}
			apdat_.characters_ = (Character[])apdat_.AdjustDataList(apdat_.characters_, 0);
			FastVector list = new FastVector();
			for (int idx = 0; idx < apdat_.characters_.Length; idx++)
			{
				if (apdat_.characters_[idx].Check(Character.FLAG_CUSTOMER))
				{
					list.AddElement(apdat_.characters_[idx]);
				}
			}
			apdat_.customers_ = new Character[list.elementCount];
			for (int idx = 0; idx < list.elementCount; idx++)
			{
				apdat_.customers_[idx] = (Character)list.elementData[idx];
			}

			apdat_.NewGame(selectSave_, newGameName_);
		}
		catch (System.Exception ex)
		{
			apdat_.save_ = null;
			if (cfg.PRINT)
			{
				Log.Info(ex);
			}
			apdat_.save_ = null;
			Push(SubForm.MakeDialog("ゲーム開始に失敗しました"));
			return;
		}
		apdat_.frmGame_ = new GameForm();
		formMan_.ChangeCurrentForm(apdat_.frmGame_, false);
	});
}


/// <summary>
/// Draws the scene, the logo, the menu or slot window, and overlays. It also reorders objects_,
/// which changes the order Update walks them.
/// </summary>
public override void Draw(Graphics g)
{
	base.Draw(g);

	g.BeginGLRender(true);

	// 背景
	g.SetColor(0, 0, 0);
	g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());

	int top = 0;
	// On screens taller than 240 the background is shifted down by the share of the extra height
	// that matches the gap above the bar. For example, gaps of 20 and 20 with 10 extra px give top
	// = 10×20/40 = 5, clamped to 0…20.
	if (view_.GetGameHeight() > 240) {
		int[] scrollRect = apdat_.resTitle_.seb[0].GetSprite(1, 0);
		int  up = -scrollRect[7];											// バー表示部分の上の隙間
		int  down = scrollRect[7] + scrollRect[5] - 240;	// バー表示部分の下の隙間
		int diff = view_.GetGameHeight() - 240;							// 見せたい画面のはみ出す量
		int length = up + down;												
		up  = AppData.Clamp(diff * up  / length, 0, up);
		top = up;
	}

	// Centres a 240-wide play area horizontally.
	g.SetOrigin((view_.GetGameWidth() - 240) / 2, top);
	apdat_.resTitle_.DrawSeb(g, 0, 0, 0, view_.GetGameHeight() > 240 ? 1 : 0);





	// Bubble sort by Y in pixels, so lower objects draw later and in front. Plate Y is converted
	// from fixed point, and workers count as 8 px higher so they sort behind at equal Y.
	for (int idx = 0 ; idx < objects_.elementCount - 1 ; idx++) {

		for (int idx2 = objects_.elementCount - 1; idx2 > idx ; idx2--) {
			int[] obj1 = (int[])objects_.elementData[idx2 - 1];
			int[] obj2 = (int[])objects_.elementData[idx2];
			int y1 = obj1[OBJP_Y];
			int y2 = obj2[OBJP_Y];
			if (obj1[OBJP_TYPE] == OBJTYPE_SUSHI) y1 /= 4096;
			if (obj2[OBJP_TYPE] == OBJTYPE_SUSHI) y2 /= 4096;
			if (obj1[OBJP_TYPE] == OBJTYPE_WORKMAN) y1 -= 8;
			if (obj2[OBJP_TYPE] == OBJTYPE_WORKMAN) y2 -= 8;
			if (y1 > y2) {
				objects_.elementData[idx2] = obj1;
				objects_.elementData[idx2 - 1] = obj2;
			}
		}
	}
	for (int idx = 0 ; idx < 40 ; idx++) {
		// 40 belt tiles 6 px apart, offset by the scroll, cover the 240 px width.
		int x = idx * 6 + lanePos_ / 4096;
		apdat_.resTitle_.DrawSeb(g, x, 86 + 100, 8);
	}
	for (int idx = 0 ; idx < objects_.elementCount ; idx++) {
		int[] obj = (int[])objects_.elementData[idx];

		if (obj[OBJP_TYPE] == OBJTYPE_TITLE) {
			apdat_.resTitle_.DrawSeb(g, obj[OBJP_X], obj[OBJP_Y], obj[OBJP_SEB], obj[OBJP_FRAME]);
		} else if (obj[OBJP_TYPE] == OBJTYPE_BODY || obj[OBJP_TYPE] == OBJTYPE_WORKMAN) {
			if (obj[OBJP_TYPE] == OBJTYPE_WORKMAN) {
				// Clips each worker to a 40×30 box above its feet, released right after drawing.
				g.SetClip(obj[OBJP_X] - 20 , obj[OBJP_Y] - 24 - 12, 40, 30);
			}
			apdat_.DrawHuman(g,
				obj[OBJP_X],
				obj[OBJP_Y],
				obj[OBJP_SEB],
				obj[OBJP_FRAME],
				obj[OBJP_INDEX],
				0,
				-1,
				-1,
				(game.Recipe)null);
			if (obj[OBJP_TYPE] == OBJTYPE_WORKMAN) {
				g.ClearClip();
			}
		} else if (obj[OBJP_TYPE] == OBJTYPE_SUSHI) {
			RegularRecipeData data = apdat_.regularRecipeData_[obj[OBJP_INDEX]];
			CookTypeData cookTypeData = data.GetCookTypeData();
			IngredientData ingredientData = (apdat_.regularRecipeData_[obj[OBJP_INDEX]]).GetIngredientData();
			int paintID = ingredientData.paints_[cookTypeData.id_][0];
			// Plates whose recipe image is missing are not drawn at all; plates being eaten draw
			// without the underlying plate sprite.
			if (paintID < apdat_.resTemplate_.img.Length && apdat_.resTemplate_.img[paintID] != null) {
				int  x = obj[OBJP_X] / 4096;
				int  y = obj[OBJP_Y] / 4096;
				if (obj[OBJP_STATE] != SUSHI_STATE_EATING) {
					apdat_.resGame_.DrawSeb(g, x, y, 9, 0);
				}
				g.DrawImage(apdat_.resTemplate_.img[paintID], x - 8, y - 12);
			}
		}
	}

	// ロゴ描く
	apdat_.resTitle_.DrawSeb(g, 0, 0, 5);


	int mojiOfsx = 0;
	int mojiOfsy = 0;
	int fakeFrame_ = logoFrame_;
	for (int idx = 0 ; idx < TITLELOGO.Length ; idx++) {
		int[][] logo = TITLELOGO[idx];
		int seb = logo[0][0];
		int frame = logo[0][1];
		// Logo parts wait hidden until their first keyframe time.
		if (fakeFrame_ < logo[1][0]) {
			continue;
		}
		int i = 1;
		// Finds the segment with cur time ≤ t < next time. Past the last key, i ends on the last
		// row and next is clamped to it.
		for (; i < logo.Length - 1 ; i++) {
			if (logo[i][0] <= fakeFrame_ && fakeFrame_ < logo[i + 1][0]) {
				break;
			}
		}
		int[] cur  = logo[i];
		int[] next = logo[AppData.ClampMax(i + 1, logo.Length - 1)];
		int progress = fakeFrame_ - cur[0];
		int duration = next[4];
		int durationDiff = next[0] - cur[0];
		// A zero span means the last key is reached, so the part draws still. For example, the
		// entry with keys at 0 and 5 eases from y 30 to 0 and alpha 0 to 255 over frames 0–4, then
		// sits at (0, 0).
		if (durationDiff == 0) {
			apdat_.resTitle_.DrawSeb(g, mojiOfsx + cur[1], mojiOfsy + cur[2], seb, frame);
		} else {
			int easeAlpha = Graph.Easing(cur[3], next[3], durationDiff, progress, duration);
			// Alpha, x and y are each eased between the two keys, and the render mode is restored
			// so later draws are unaffected.
			g.SetRenderMode(1, easeAlpha, 255 - easeAlpha);
			apdat_.resTitle_.DrawSeb(g, mojiOfsx + Graph.Easing(cur[1], next[1], durationDiff, progress, duration), mojiOfsy + Graph.Easing(cur[2], next[2], durationDiff, progress, duration), seb, frame);
			g.SetRenderMode(0, 255, 0);
		}
	}

	int state = state_;
	// メニュー描く
	if (state == STATE_MENU) {

		for (int idx = 0 ; idx < title.Length ; idx++) {
			int  x = idx == 0 ?60 : 180;
			// Subtracting top cancels the origin shift, so the buttons stay 13 px above the real
			// screen bottom.
			int  y = view_.GetGameHeight() - 13 - top;
			apdat_.resTitle_.DrawSeb(g, x, y, 1, idx == selMenu_ ? 1 : 0);
			if (idx == selMenu_) {
				g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
				g.DrawStringBold(title[idx], x, y + 1, Graphics.GetColorOfRGB(255, 0, 0), 34);
				// The selection marker toggles every 10 frames.
				apdat_.resTitle_.DrawSeb(g, x, y, 2, (frame_ / 10) % 2);
			} else {
				g.SetColor(Graphics.GetColorOfRGB(0, 220, 255));
				g.DrawStringBold(title[idx], x, y + 1, Graphics.GetColorOfRGB(0, 24, 51), 34);
			}
			short[] rect = apdat_.resTitle_.seb[1].GetBoundingRect(idx == selMenu_ ? 1 : 0);
			// Touch area for each item sits on its sprite's bounding rect and returns the item
			// index.
			surface.GameView.AddTouch(g,  0, x + rect[0], y + rect[1], rect[2], rect[3], idx);

		}

		if (cfg.DEBUG && cfg.SHOW_DEBUG && (!cfg.PTW) && !formMan_.IsPause()) {
			if (ver_ == null) {
				// Version digits: for example APPLI_VERSION 123 gives "ver [1.23]", with the minor
				// part zero-padded to two digits.
				ver_ = "ver [" + AppData.APPLI_VERSION / 100 + "." + StringUtil.FormatString(JString.ValueOf(AppData.APPLI_VERSION % 100), 2, '0') + "]";
			}
			g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
			g.DrawString(ver_, 2, 2);
			
			
			g.DrawString("DEBUG MODE", 238, 2, 4);
		}
	}

	if (STAR) {
		g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
		g.DrawString("☆", 2, 1, 17);
	}

	// セーブスロット画面
	if (state == STATE_SAVESLOT) {
		// The slot window also stays visible under a SubForm of id 4 that is a menu, such as the
		// confirmation dialog.
		if (apdat_.IsTopForm(this) || (formMan_.GetTopForm().GetId() == 4 && ((SubForm)formMan_.GetTopForm()).IsMenu())) {
			int  dholder = 0;
			g.SetOrigin((view_.GetGameWidth() - 240) / 2, (view_.GetGameHeight() - 240) / 2);
			apdat_.DrawWindow(g, 198, 146, dholder, "セーブスロット " + (selectSave_ + 1) + "/2");
			if(Active()){
				// Arrow touch areas bob 0–3 px on a 20-frame cycle.
				surface.GameView.AddTouch(g, 1, 34 - frame_ % 20 / 5, 54, apdat_.resCom_.seb[1], 3, 16);
				surface.GameView.AddTouch(g, 1, 203 + frame_ % 20 / 5, 54, apdat_.resCom_.seb[1], 1, 18);
			}

			int  ydraft = dholder + 74 + 6;
			g.SetColor(60, 100, 200);
			apdat_.DrawHuman(g, 48, ydraft + 14, 3, 0, 2);
			apdat_.DrawResident(g, 192, ydraft + 14, 0, 0, apdat_.characters_[0].talk_);
			if (selectSaveType_ == 0) {
				g.DrawString("中断データから再開", 120, ydraft - 11, 2);
			} else {
				g.DrawString("セーブデータを読込", 120, ydraft - 11, 2);
			}

			int boxX = 29;
			int boxW = 181;
			int boxH = 41;
			ydraft += 4;
			for (int i = 0 ; i < 2 ; i++) { 
				apdat_.DrawBox(g, boxX, ydraft, boxX + boxW, ydraft + boxH);
				// Box 0 shows the ints[8 + slot] entry and box 1 the ints[6 + slot] entry; -1
				// draws an empty box, which for box 0 is also dimmed.
				int  saveTo = apdat_.sysSave_.ints[(i == 0? 8: 6) + selectSave_];
				if (saveTo == -1 && i == 0) {
					apdat_.resCom_.DrawSeb(g, boxX + 10, ydraft + 15, 86, 1);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString("中断データなし", boxX + 7 + boxW / 2 + 0, ydraft + 15, 2);
					g.SetRenderMode(1, 128);
					g.SetColor(0, 0, 0);
					g.FillRect(boxX, ydraft, boxW, boxH);
					g.SetRenderMode();

					if (selectSaveType_ == i && apdat_.IsTopForm(this)) {
						apdat_.resCom_.seb[6].Draw(g, boxX + 7 + boxW - 40, ydraft + 21, apdat_.resCom_.img, -1);
					}
				} else if (saveTo == -1 && i == 1) {
					if (selectSaveType_ == i) {
						g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
						g.FillRect(boxX + 7 + boxW / 2 - 36 - 5, ydraft + 15 - 1, 82, 14);
					}
					// Touch type 131072 | i lets a tap on the box set selectSaveType_ to i through
					// SetTouchValue.
					surface.GameView.AddTouch(g,  3, 0, ydraft - 5, 240, boxH + 10, 131072 | i);
					apdat_.resCom_.DrawSeb(g, boxX + 10, ydraft + 15, 86, 0);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString("空きスロット", boxX + 7 + boxW / 2 + 0, ydraft + 15, 2);

					if (selectSaveType_ == i && apdat_.IsTopForm(this)) {
						apdat_.resCom_.seb[6].Draw(g, boxX + 7 + boxW - 40, ydraft + 21, apdat_.resCom_.img, -1);
					}
				} else{
					if (selectSaveType_ == i) {
						g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
						g.FillRect(boxX + 7 + 90 - 42 - 5, ydraft + 7 - 1, 94, 14);
					}
					surface.GameView.AddTouch(g,  3, 0, ydraft - 5, 240, boxH + 10, 131072 | i);
					apdat_.resCom_.DrawSeb(g, boxX + 10, ydraft + 6, 86, i == 0? 1: 0);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(apdat_.sysSave_.strs[(i == 0? 6: 2) + selectSave_], boxX + 7 + 90 + 0, ydraft + 7, 2);

					// The saved value packs year, month and minutes. For example, 1020630 shows
					// year 2, month 3 and 10:30, with minutes rounded down to a half hour.
					int  year  = saveTo / 10000 / 100;
					int  month = saveTo / 10000 % 100;
					int  time  = saveTo % 10000;
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(MyFormBase.LF("10,,+2"),
						MyFormBase.LT("<0>年<1>月",
							JString.ValueOf(year + 1) + "\t" + Format(month + 1, 2, ' ')) + " " + Format(time / 60, 2) + ":" + Format((time % 60) / 30 * 30, 2, '0'),
						boxX + 7 + 70 - 72, ydraft + 24);
					g.DrawString(MyFormBase.YEN("円", JLong.ParseLong(apdat_.sysSave_.strs[(i == 0? 8: 4) + selectSave_])), boxX + 156 + 16, ydraft + 24, 4);
					if (selectSaveType_ == i && apdat_.IsTopForm(this)) {
						apdat_.resCom_.seb[6].Draw(g, boxX + 7 + 145, ydraft + 12, apdat_.resCom_.img, -1);
					}
				}

				ydraft += 47;
			}
			ydraft -= 2;

			g.SetColor(Graphics.GetColorOfRGB(125, 158, 116));
			g.DrawString("データを選択してください", 120, ydraft, 2);
		}
	}

	// ライトフラグを付ける 1.2.1
	if (cfg.TRIAL_VERSION) {
		g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
		g.DrawStringBold("Lite版", 235, 5, Graphics.GetColorOfRGB(0, 0, 0), 4);
	}

	if (cfg.DEBUG && cfg.PTW) {
		g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
		g.DrawStringBold("7/3", 235, 18, Graphics.GetColorOfRGB(0, 0, 0), 4);
	}

			if (!GameDefines.NoLanguageFrom) {
				// The language button's callback swaps back to the boot form.
				system.form.LanguageForm.DrawButton (g, delegate () {
					formMan_.ChangeCurrentForm(apdat_.frmBoot_, false);
				}, 20);
			}

	g.SetOrigin(0, 0);

	g.EndGLRender(false);
}

public override bool Resume()
{
	base.Resume();

	return true;
}

/// <summary>
/// Releases the title resources loaded in Init; the null check and reset keep this from disposing
/// them twice.
/// </summary>
public override bool Finish()
{
	base.Finish();
	if (apdat_.resTitle_ != null)
	{
		apdat_.resTitle_.Dispose();
	}
	apdat_.resTitle_ = null;
	return true;
}

	/// <summary>
	/// Sets the soft labels for the new state before storing it; state must be 0 or 1, the only
	/// rows of softLabels_.
	/// </summary>
	void ChangeState(int state)
	{
		int[] softLabel =TitleForm.softLabels_[state];
		if (softLabel is int[]){
			SetSoftLabel(main.AppData.softLabels_[softLabel[0]], main.AppData.softLabels_[softLabel[1]], null, null);
		}
		state_ = state;
	}

	int[] AddTitleObj(int type, int x, int y, int seb, int frame, int index, int hungry, int state, int join, int wait, int count) {
		int[] obj = new int[OBJP_END];
		obj[OBJP_TYPE] = type;
		obj[OBJP_X] = x;
		obj[OBJP_Y] = y;
		obj[OBJP_SEB] = seb;
		obj[OBJP_FRAME] = frame;
		obj[OBJP_INDEX] = index;
		obj[OBJP_HUNGRY] = hungry;
		obj[OBJP_STATE] = state;
		obj[OBJP_JOIN_ID] = join;
		obj[OBJP_WAIT] = wait;
		obj[OBJP_COUNT] = count;
		return obj;
	}

	/// <summary>
	/// Tries up to 100 random recipes for one whose image exists. After that it falls back to index
	/// 0, which Draw skips if its image is missing. Position is stored ×4096.
	/// </summary>
	void AddSushi(int x, int y) {
		int index = -1;
		int cnt = 0;
		for (;;) {
			cnt++;
			if (100 < cnt) {
				index = 0;
				break;
			}
			index = AppData.Random(apdat_.regularRecipeData_.Length);
			RegularRecipeData data = apdat_.regularRecipeData_[index];
			CookTypeData cookTypeData = data.GetCookTypeData();
			IngredientData ingredientData = (apdat_.regularRecipeData_[index]).GetIngredientData();
			int paintID = ingredientData.paints_[cookTypeData.id_][0];
			if (paintID < apdat_.resTemplate_.img.Length && apdat_.resTemplate_.img[paintID] != null) {
				break;
			}
		}

		objects_.AddElement(AddTitleObj(OBJTYPE_SUSHI, x * 4096, y * 4096, -1, 0, index, 0, 0, -1, 0, 0));
	}
	

	public override int GetTouchValue (int type, int index)
	{
		// Only the upper 16 bits select the value. For example, 131072 | 1 masks to 131072, which
		// maps to selectSaveType_, and 196608 maps to selMenu_.
		type = (int)(type & 0xffff0000);
		switch (type) {
		case 196608:
			return selMenu_;
		case 131072:
			return selectSaveType_;
		default:
			return base.GetTouchValue (type, index);
		}
	}
	
	public override void SetTouchValue (int type, int value)
	{
		type = (int)(type & 0xffff0000);
		switch (type) {
		case 196608:
			selMenu_ = value;
			break;
		case 131072:
			selectSaveType_ = value;
			break;
		default:
			base.SetTouchValue (type, value);
			break;
		}
	}
	




public override int GetHashCode()
{
	return base.GetHashCode();
}


	/// <summary>
	/// Passes touches to the language button first; if that handler returns false, this form
	/// returns false too.
	/// </summary>
	public override bool OnTouchEvent (bririlin.unity.surface.TouchEvent e) {

		if (!system.form.LanguageForm.OnTouchEvent (e)) {
			return false;
		}

		return true;
	}




}
}
