/*
 * Runs a debug screen with five views: an editable menu of save values and unlock actions, a
 * character sprite preview, a head-and-body combination viewer, a chair placement viewer and an
 * image atlas viewer. Init gathers the character, head and body index lists, two placeholder
 * recipes and a deduplicated list of talk texts. Update and Draw both branch on state_, and both
 * rebuild the menu rows from GetText each frame. In the main view the order of the select_ blocks
 * in Update must match the row order from GetText, and Config.PTW decides which tail rows exist in
 * both.
 */
using System;
using game;
using bririlin.common.cfg;
using bririlin.unity.res;
using bririlin.unity.surface;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using surface;
using java.lang;
using java.util;
using data;

namespace form
{
/// <summary>
/// デバッグ設定の画面
/// </summary>
public class DebugForm : MyFormBase
{
/// <summary>
/// Values of state_; Update and Draw each switch on them to pick the active view.
/// </summary>
private const int STATE_MAIN = 0;

private const int STATE_CHARA = 1;
private const int STATE_BODY = 2;
private const int STATE_CHAIR = 3;
private const int STATE_ATLAS = 4;

/// <summary>
/// One entry in the talk confirmation list; key_ is filled in Init and used only to drop entries
/// whose text repeats, and chara_ is always left at -1 here.
/// </summary>
private class TalkObject
{
public int chara_ = -1;
public string text_ = null;
public string arg_ = null;
public string key_ = null;
}

public DebugForm() : base(5)
{
}

/// <summary>
/// Static, so the cursor positions survive between instances of this form: index 0 walks talks_, 1
/// the news titles, 2 the event messages.
/// </summary>
static int [] confirm_ = new int [3];

/// <summary>
/// Speech bubble index shown on the bubble row; Update keeps it in 0 to FUKIDASHI_END - 1 by
/// wrapping.
/// </summary>
public static int fukiIndex_ = 0;

/// <summary>
/// Builds the menu as label/value pairs, freshly on every call, so values edited in Update show on
/// the next Draw. Row i is the row matched by the i-th select_ block in Update. With Config.PTW the
/// list has 21 rows ending in the three confirm rows; otherwise it has 25 rows ending in the test
/// rows, the bubble row being index 24.
/// </summary>
internal string [][] GetText()
{
if (Config.PTW)
{
return new string [] [] 
{
new string [] {"資金", MyFormBase.YEN(apdat_.save_.lngs[0])},
new string [] {"年", apdat_.save_.ints[1] + 1 + " 年"},
new string [] {"月", apdat_.save_.ints[2] + 1 + " 月"},
new string [] {"ハンマー", apdat_.save_.ints[34] + " 個"},
new string [] {"すしコイン", String.Empty + apdat_.save_.ints[45]},
new string [] {"お店人気", String.Empty + apdat_.save_.ints[62]},
new string [] {"FPS表示", Config.SHOW_FPS ? "ON" : "OFF"},
new string [] {"フラグALL", String.Empty},
new string [] {"ｷｬﾗｸﾀ確認", String.Empty},
new string [] {"\u3000組み合わせ確認", String.Empty},
new string [] {"ｷｬﾗｸﾀALL", String.Empty},
new string [] {"食材ALL", String.Empty},
new string [] {"建築ALL", String.Empty},
new string [] {"企画ALL", String.Empty},
new string [] {"販売ALL", String.Empty},
new string [] {"寿司タイプALL", String.Empty},
new string [] {"コンクールALL", String.Empty},
new string [] {"消費アイテムALL", String.Empty},
new string [] {"会話 確認", (confirm_[0] + 1) + "/" + talks_.Size()},
new string [] {"記事 確認", (confirm_[1] + 1) + "/" + apdat_.newsTitles_.Length},
new string [] {"ｲﾍﾞﾝﾄﾒｯｾｰｼﾞ 確認", (confirm_[2] + 1) + "/" + apdat_.eventMsgs_.Length},
};
}
else
{
return new string [] [] {
new string [] {"資金", MyFormBase.YEN(apdat_.save_.lngs[0])},
new string [] {"年", apdat_.save_.ints[1] + 1 + " 年"},
new string [] {"月", apdat_.save_.ints[2] + 1 + " 月"},
new string [] {"ハンマー", apdat_.save_.ints[34] + " 個"},
new string [] {"すしコイン", String.Empty + apdat_.save_.ints[45]},
new string [] {"お店人気", String.Empty + apdat_.save_.ints[62]},
new string [] {"FPS表示", Config.SHOW_FPS ? "ON" : "OFF"},
new string [] {"フラグALL", String.Empty},
new string [] {"ｷｬﾗｸﾀ確認", String.Empty},
new string [] {"\u3000組み合わせ確認", String.Empty},
new string [] {"ｷｬﾗｸﾀALL", String.Empty},
new string [] {"食材ALL", String.Empty},
new string [] {"建築ALL", String.Empty},
new string [] {"企画ALL", String.Empty},
new string [] {"販売ALL", String.Empty},
new string [] {"寿司タイプALL", String.Empty},
new string [] {"コンクールALL", String.Empty},
new string [] {"消費アイテムALL", String.Empty},
new string [] {"お寿司開発テスト", String.Empty},
new string [] {"椅子の確認", String.Empty},
new string [] {"かいろくん職人", String.Empty},
new string [] {"雇用職人のLVUP", String.Empty},
new string [] {"食材のLVMAX", String.Empty},
new string [] {"ｲﾒｰｼﾞｱﾄﾗｽ", String.Empty},
new string [] {"ふきだし" + DebugForm.fukiIndex_ + "/" + (AppData.FUKIDASHI_END -1), String.Empty},
};
}

}

private AppData apdat_;
private Canvas canvas_;
private FormManager formMan_;

/// <summary>
/// 描画用のテキスト。
/// </summary>
public string text_ = String.Empty;
string keyValue_ = String.Empty;

/// <summary>
/// Number of Draw calls for which text_ is still shown; ShowText sets it and the main view of Draw
/// counts it down.
/// </summary>
public int wait_;

/// <summary>
/// scrollValue_ is the first menu row on screen (15 rows fit); select_ is the cursor row, also
/// written from touch input through SetTouchValue.
/// </summary>
int scrollValue_ = 0, select_ = 0;

int select2_ = 0;

bool all_ = false;

int keyWait_ = 0;

/// <summary>
/// Animation counter, advanced once per Draw in the character and body views only.
/// </summary>
int frame_;
int [] charaList_;
/// <summary>
/// Each entry is {head image index, physique * 10 + gender of the first listed character using that
/// head, or -1}, sorted ascending by the second value.
/// </summary>
int [][] headList_;
/// <summary>
/// Each entry is {body id, physique * 10 + gender or -1}; a body id under 100 is its image index
/// minus 10, matching the reverse mapping in the seven-argument DrawHuman.
/// </summary>
int [][] bodyList_;

/// <summary>
/// Position in headList_ for the body view; it is not reset on entry, so the view reopens on the
/// last head shown.
/// </summary>
int headIndex_;
int bodyIndex_;
/// <summary>
/// Position in charaList_, not a character index; Draw maps it through charaList_.
/// </summary>
int chara_;
int color_;
int state_;
int atlasIndex_;
/// <summary>
/// Placeholder recipes passed to the character preview so held-item poses have something to draw.
/// </summary>
game.Recipe sweets_;
game.Recipe sushi_;

/// <summary>
/// Talk texts for the confirm row, as TalkObject entries; rebuilt by Init.
/// </summary>
public Vector talks_ = new Vector();

/// <summary>
/// 初期化の処理。
/// </summary>
public override bool Init()
{
base.Init();

// The three singletons are cached here and used by every other method, so Init must run before
// Update or Draw.
apdat_         = AppData.GetInstance();
canvas_        = Canvas.GetInstance();
formMan_       = FormManager.GetInstance();

canvas_.DecideKeyState();

// ソフトキーのラベルを変更する宣言
//
SetSoftLabel(AppData.softLabels_[0], AppData.softLabels_[2], null, null);

// Each Init opens on the main menu with the atlas view back at its first atlas.
state_ = STATE_MAIN;
atlasIndex_ = 0;

FastVector fv;
fv = new FastVector();
// Collects indices of characters without flag 256; charaList_ is assigned again from the next
// loop.
for (int i = 0; i < apdat_.characters_.Length; i++)
{
	data.Character chara = apdat_.characters_[i];
	if ( chara.Check(256))
	{
		continue;
	}
	fv.AddElement(new JInteger(i));
}
charaList_ = apdat_.IntegerFastVectorToIntAry(fv);



fv = new FastVector();
// Keeps characters without flag 256, plus those with it for which Check(48) also holds; this is
// the list the character view and the head/body tagging use.
for (int i = 0; i < apdat_.characters_.Length; i++)
{
	data.Character chara = apdat_.characters_[i];
	// 隠すか条件を満たしたキャラ（あとから出現するキャラ）は表示しない
	//
	if ( chara.Check(256) && ! chara.Check(48))
	{
		continue;
	}
	fv.AddElement(new JInteger(i));
}
charaList_ = apdat_.IntegerFastVectorToIntAry(fv);

fv = new FastVector();
// Only head slots with a loaded image are listed, so gaps in resHead_.img are skipped.
for (int i = 0; i < apdat_.resHead_.img.Length; i++)
{
	if ( apdat_.resHead_.img[i] != null)
	{
		fv.AddElement(new JInteger(i));
	}
}
// Tags each head with the physique and gender of the first character in charaList_ wearing it, for
// example physique 2 and gender 1 give 21; unused heads keep -1.
headList_ = JTool.MakeArray<int [] []>(new int [] {fv.elementCount, 2});
for (int i = 0; i < fv.elementCount; i++)
{
	int index = ((JInteger)fv.elementData[i]).IntValue();
	headList_[i][0] = index;
	headList_[i][1] = -1;
	for (int j = 0; j < charaList_.Length; j++)
	{
		data.Character chara = apdat_.characters_[charaList_[j]];
		if ( chara.head_ == index)
		{
			headList_[i][1] = chara.physique_ * 10 + chara.gender_;
			break;
		}
	}
}
// Bubble sort by tag; the strict comparison keeps equal tags in image order, and -1 heads end up
// first, followed by heads grouped by physique and gender.
for (int i = 0; i < headList_.Length - 1; i++)
{
	for (int j = headList_.Length - 1; j > i; j--)
	{
		if ( headList_[j-1][1] > headList_[j][1])
		{
			int [] t = headList_[j];
			headList_[j] = headList_[j-1];
			headList_[j-1] = t;
		}
	}
}
fv = new FastVector();
// Scans from image 10 upward; images 10 to 99 become body ids 0 to 89 (image 13 gives id 3), while
// images from 100 keep their index as the id.
for (int i = 10; i < apdat_.resBody_.img.Length; i++)
{
	if ( apdat_.resBody_.img[i] == null)
	{
		continue;
	}
	int index = i;
	if ( index < 100)
	{
		index -= 10;
	}
	fv.AddElement(new JInteger(index));
}
// Bodies are tagged like heads but matched on body_[0] and left in scan order; the body view
// compares these tags with the chosen head's tag.
bodyList_ = JTool.MakeArray<int [] []>(new int [] {fv.elementCount, 2});
for (int i = 0; i < fv.elementCount; i++)
{
	int index = ((JInteger)fv.elementData[i]).IntValue();
	bodyList_[i][0] = index;
	bodyList_[i][1] = -1;
	for (int j = 0; j < charaList_.Length; j++)
	{
		data.Character chara = apdat_.characters_[charaList_[j]];
		if ( chara.body_[0] == index)
		{
			bodyList_[i][1] = chara.physique_ * 10 + chara.gender_;
			break;
		}
	}
}

// Cook type 4 recipe holding the first ingredient whose CheckUse accepts that type; if none does,
// contents_[0] keeps whatever Recipe set it to.
sweets_ = new Recipe();
sweets_.name_ = "スイーツ";
sweets_.plate_ = 0;
sweets_.cookType_ = 4;
for (int i = 0; i < apdat_.ingredientData_.Length; i++)
{
	if ( apdat_.ingredientData_[i].CheckUse(sweets_.cookType_))
	{
		sweets_.contents_[0] = new int [] {i};
		break;
	}
}

// Same as the sweets recipe but for cook type 0.
sushi_ = new Recipe();
sushi_.name_ = "寿司";
sushi_.plate_ = 0;
sushi_.cookType_ = 0;
for (int i = 0; i < apdat_.ingredientData_.Length; i++)
{
	if ( apdat_.ingredientData_[i].CheckUse(sushi_.cookType_))
	{
		sushi_.contents_[0] = new int [] {i};
		break;
	}
}

// タイトル以外の会話を抜き出す。
talks_ = new Vector();
// Gathers the plain talks, then each contest's find and champion texts and each plan's find, exec
// and finish texts, skipping null or empty ones.
for (int i = 0; i < AppData.talks_.Length; i++)
{
	TalkObject obj = new TalkObject();
	obj.chara_ = -1;
	obj.text_ = AppData.talks_[i];
	obj.arg_ = String.Empty;
	talks_.Add(obj);
}
for (int i = 0; i < apdat_.contestData_.Length; i++)
{
	ContestData contest = apdat_.contestData_[i];
	if ( contest.findTalkText_ != null && StringEx.Length(contest.findTalkText_) > 0)
	{
		TalkObject obj = new TalkObject();
		obj.chara_ = -1;
		obj.text_ = contest.findTalkText_;
		obj.arg_ = String.Empty;
		talks_.Add(obj);
	}
	if ( contest.champTalkText_ != null && StringEx.Length(contest.champTalkText_) > 0)
	{
		TalkObject obj = new TalkObject();
		obj.chara_ = -1;
		obj.text_ = contest.champTalkText_;
		obj.arg_ = String.Empty;
		talks_.Add(obj);
	}
}
for (int i = 0; i < apdat_.planData_.Length; i++)
{
	PlanData plan = apdat_.planData_[i];
	if ( plan.findTalkText_ != null && StringEx.Length(plan.findTalkText_) > 0)
	{
		TalkObject obj = new TalkObject();
		obj.chara_ = -1;
		obj.text_ = plan.findTalkText_;
		obj.arg_ = String.Empty;
		talks_.Add(obj);
	}
	if ( plan.execTalkText_ != null && StringEx.Length(plan.execTalkText_) > 0)
	{
		TalkObject obj = new TalkObject();
		obj.chara_ = -1;
		obj.text_ = plan.execTalkText_;
		obj.arg_ = String.Empty;
		talks_.Add(obj);
	}
	if ( plan.finishTalkText_ != null && StringEx.Length(plan.finishTalkText_) > 0)
	{
		TalkObject obj = new TalkObject();
		obj.chara_ = -1;
		obj.text_ = plan.finishTalkText_;
		obj.arg_ = String.Empty;
		talks_.Add(obj);
	}
}
// The duplicate key joins the tab-separated fields from the third one on, with no separator, so
// "a\tb\tX\tY" gives "XY" and the first two fields never affect matching.
for (int i = 0; i < talks_.Size(); i++)
{
	TalkObject obj = (TalkObject)talks_.ElementAt(i);
	string [] toks = StringUtil.Split(obj.text_, "\t");
	obj.key_ = String.Empty;
	for (int j = 2; j < toks.Length; j++)
	{
		obj.key_ += toks[j];
	}
}
// Keeps the first entry of each key. The inner loop walks down from the end, so removing element j
// does not shift any index still to be checked.
for (int i = 0; i < talks_.Size(); i++)
{
	TalkObject obj1 = (TalkObject)talks_.ElementAt(i);
	for (int j = talks_.Size() -1; j >= i + 1; j--)
	{
		TalkObject obj2 = (TalkObject)talks_.ElementAt(j);
		if ( obj1.key_.Equals(obj2.key_))
		{
			talks_.RemoveElementAt(j);
		}
	}
}


return true;
}
/// <summary>
/// 更新の処理。
/// </summary>
public override bool Update()
{
base.Update();

// Fetched once so action rows can show their own label as the confirmation message.
string [][] texts = GetText();

switch (state_)
{
case STATE_MAIN:
	{
		// Each `select_ == select ++` compares with the current count and then increments it,
		// giving each block the next row number; after the last block, select holds the row count
		// used to wrap the cursor below.
		int select = 0;

		/// <summary>資金を設定</summary>
		if ( select_ == select ++)
		{
			if ( canvas_.CheckKeyRepeat(0x10000))
			{
				// Key 0x10000 lowers and 0x40000 raises the value under the cursor; money moves by
				// 10000, never below 0, with no upper clamp.
				apdat_.save_.lngs[0] = AppData.ClampMin(apdat_.save_.lngs[0] - 10000L, 0L);
			}
			if ( canvas_.CheckKeyRepeat(0x40000))
			{
				apdat_.save_.lngs[0] = apdat_.save_.lngs[0] + 10000L;
			}
		}
		/// <summary>現在の年</summary>
		if ( select_ == select ++)
		{
			if ( canvas_.CheckKeyRepeat(0x10000))
			{
				// The year is clamped only at 0; the month is kept to 0..11.
				apdat_.save_.ints[1] = AppData.ClampMin(apdat_.save_.ints[1] - 1, 0);
			}
			if ( canvas_.CheckKeyRepeat(0x40000))
			{
				apdat_.save_.ints[1] = apdat_.save_.ints[1] + 1;
			}
		}
		/// <summary>現在の月</summary>
		if ( select_ == select ++)
		{
			if ( canvas_.CheckKeyRepeat(0x10000))
			{
				apdat_.save_.ints[2] = AppData.ClampMin(apdat_.save_.ints[2] - 1, 0);
			}
			if ( canvas_.CheckKeyRepeat(0x40000))
			{
				apdat_.save_.ints[2] = AppData.ClampMax(apdat_.save_.ints[2] + 1, 11);
			}
		}
		/// <summary>ハンマー</summary>
		if ( select_ == select ++)
		{
			// Hammers stay in 0..99; coins and popularity below move by 10 within 0..999, so 995 +
			// 10 gives 999.
			if ( canvas_.CheckKeyRepeat(0x10000))
			{
				apdat_.save_.ints[34] = AppData.ClampMin(apdat_.save_.ints[34] - 1, 0);
			}
			if ( canvas_.CheckKeyRepeat(0x40000))
			{
				apdat_.save_.ints[34] = AppData.ClampMax(apdat_.save_.ints[34] + 1, 99);
			}
		}
		/// <summary>寿司コイン</summary>
		if ( select_ == select ++)
		{
			if ( canvas_.CheckKeyRepeat(0x10000))
			{
				apdat_.save_.ints[45] = AppData.ClampMin(apdat_.save_.ints[45] - 10, 0);
			}
			if ( canvas_.CheckKeyRepeat(0x40000))
			{
				apdat_.save_.ints[45] = AppData.ClampMax(apdat_.save_.ints[45] + 10, 999);
			}
		}
		/// <summary>お店人気</summary>
		if ( select_ == select ++)
		{
			if ( canvas_.CheckKeyRepeat(0x10000))
			{
				apdat_.save_.ints[62] = AppData.ClampMin(apdat_.save_.ints[62] - 10, 0);
			}
			if ( canvas_.CheckKeyRepeat(0x40000))
			{
				apdat_.save_.ints[62] = AppData.ClampMax(apdat_.save_.ints[62] + 10, 999);
			}
		}
		if ( select_ == select ++)
		{
			// Value rows react to CheckKeyRepeat while action rows like this one react to
			// CheckKeyPulse on key 0x100000.
			if ( canvas_.CheckKeyPulse(0x100000))
			{
				Config.SHOW_FPS = ! Config.SHOW_FPS;
			}
		}
		if ( select_ == select ++)
		{
			if ( canvas_.CheckKeyPulse(0x100000))
			{
				// Sets the low eight bits of ints[7] and leaves the higher bits as they were.
				apdat_.save_.ints[7] |= 255;
				ShowText(texts[select_][0]);
			}
		}
		if ( select_ == select ++)
		{
			if ( canvas_.CheckKeyPulse(0x100000))
			{
				// The character view always starts at the first entry of charaList_.
				chara_ = 0;
				state_ = STATE_CHARA;
			}
		}
		if ( select_ == select ++)
		{
			if ( canvas_.CheckKeyPulse(0x100000))
			{
				state_ = STATE_BODY;
			}
		}
		/// <summary>キャラデータALLアンロック</summary>
		if ( select_ == select ++)
		{
			if ( canvas_.CheckKeyPulse(0x100000))
			{
				// Every character without flag 256 is moved to state 1.
				for (int i = 0; i < apdat_.characters_.Length; i++)
				{
					if ( ! apdat_.characters_[i].Check(256))
					{
						apdat_.characters_[i].ChangeState(1);
					}
				}
				ShowText(texts[select_][0]);
			}
		}
		/// <summary>素材データALLアンロック</summary>
		if ( select_ == select ++)
		{
			if ( canvas_.CheckKeyPulse(0x100000))
			{
				// Ingredients without flag 2 are moved to state 1.
				for (int i = 0; i < apdat_.ingredientData_.Length; i++)
				{
					if ( ! apdat_.ingredientData_[i].Check(2))
					{
						apdat_.ingredientData_[i].ChangeState(1);
					}
				}
				ShowText(texts[select_][0]);
			}
		}
		/// <summary>建築データALLアンロック</summary>
		if ( select_ == select ++)
		{
			if ( canvas_.CheckKeyPulse(0x100000))
			{
				// Only non-null chip models with flag 2048 are touched; any exception from
				// ChangeState is discarded so the loop goes on, and models with flag 32 get 99
				// owned even when ChangeState threw.
				for (int i = 0; i < apdat_.chipModels_.Length; i++)
				{
					if ( apdat_.chipModels_[i] != null && apdat_.chipModels_[i].Check(2048))
					{
						try
						{	
							apdat_.chipModels_[i].ChangeState(1);
						}
						catch (Exception)
						{ 
						}
						if ( apdat_.chipModels_[i].Check(32))
						{
							apdat_.chipModels_[i].haveNum_ = 99;
						}
					}
				}
				ShowText(texts[select_][0]);
			}
		}
		/// <summary>営業企画データALLアンロック</summary>
		if ( select_ == select ++)
		{
			if ( canvas_.CheckKeyPulse(0x100000))
			{
				// Plans and sale items still in state 0 move to state 1; entries in other states
				// are left alone.
				for (int i = 0; i < apdat_.planData_.Length; i++)
				{
					if ( apdat_.planData_[i].state_ == 0)
					{
						apdat_.planData_[i].ChangeState(1);
					}
				}
				ShowText(texts[select_][0]);
			}
		}
		/// <summary>販売商品ALLアンロック</summary>
		if ( select_ == select ++)
		{
			if ( canvas_.CheckKeyPulse(0x100000))
			{
				for (int i = 0; i < apdat_.itemData_.Length; i++)
				{
					if ( apdat_.itemData_[i].state_ == 0)
					{
						apdat_.itemData_[i].ChangeState(1);
					}
				}
				ShowText(texts[select_][0]);
			}
		}
		/// <summary>限定タイプ寿司ALLアンロック</summary>
		if ( select_ == select ++)
		{
			if ( canvas_.CheckKeyPulse(0x100000))
			{
				// Cook types and contests are all set to state 1 with no check.
				for (int i = 0; i < apdat_.cookTypeData_.Length; i++)
				{
					apdat_.cookTypeData_[i].ChangeState(1);
				}
				ShowText(texts[select_][0]);
			}
		}
		/// <summary>コンクール課題ALLアンロック</summary>
		if ( select_ == select ++)
		{
			if ( canvas_.CheckKeyPulse(0x100000))
			{
				for (int i = 0; i < apdat_.contestData_.Length; i++)
				{
					apdat_.contestData_[i].ChangeState(1);
				}
				ShowText(texts[select_][0]);
			}
		}
		/// <summary>消費アイテム</summary>
		if ( select_ == select ++)
		{
			if ( canvas_.CheckKeyPulse(0x100000))
			{
				// Only items with flag 32 are changed: state 1 and a stock of 9 each.
				for (int i = 0; i < apdat_.itemData_.Length; i++)
				{
					if ( ! apdat_.itemData_[i].Check(32))
					{
						continue;
					}
					apdat_.itemData_[i].ChangeState(1);
					apdat_.itemData_[i].stock_ = 9;
				}
				ShowText(texts[select_][0]);
			}
		}
		// These three rows exist only in the PTW row list, so this branch must match GetText's PTW
		// branch row for row.
		if ( Config.PTW)
		{
			// 会話
			if ( select_ == select ++)
			{
				if ( canvas_.CheckKeyRepeat(0x10000))
				{
					// Wraps in both directions: with 5 talks, stepping down from 0 gives (0 - 1 +
					// 5) % 5 = 4.
					confirm_[0] = (confirm_[0] - 1 + talks_.Size()) % talks_.Size();
				}
				if ( canvas_.CheckKeyRepeat(0x40000))
				{
					confirm_[0] = (confirm_[0] + 1 + talks_.Size()) % talks_.Size();
				}
				if ( canvas_.CheckKeyPulse(0x100000))
				{
					TalkObject obj = (TalkObject)talks_.ElementAt(confirm_[0]);
					// Returns Push's result for a talk form built from the chosen entry, ending
					// this Update early.
					return Push(SubForm.MakeTalkForm(obj.text_, obj.arg_));
				}
			}
			// 記事
			if ( select_ == select ++)
			{
				if ( canvas_.CheckKeyRepeat(0x10000))
				{
					confirm_[1] = (confirm_[1] - 1 + apdat_.newsTitles_.Length) % apdat_.newsTitles_.Length;
				}
				if ( canvas_.CheckKeyRepeat(0x40000))
				{
					confirm_[1] = (confirm_[1] + 1 + apdat_.newsTitles_.Length) % apdat_.newsTitles_.Length;
				}
				if ( canvas_.CheckKeyPulse(0x100000))
				{
					return Push(SubForm.MakeNews(confirm_[1], null));
				}
			}
			// イベント
			if ( select_ == select ++)
			{
				if ( canvas_.CheckKeyRepeat(0x10000))
				{
					confirm_[2] = (confirm_[2] - 1 + apdat_.eventMsgs_.Length) % apdat_.eventMsgs_.Length;
				}
				if ( canvas_.CheckKeyRepeat(0x40000))
				{
					confirm_[2] = (confirm_[2] + 1 + apdat_.eventMsgs_.Length) % apdat_.eventMsgs_.Length;
				}
				if ( canvas_.CheckKeyPulse(0x100000))
				{
					// Opens the event form for the selected message text.
					return Push(SubForm.MakeEvent(apdat_.eventMsgs_[confirm_[2]], null));
				}
			}
		}
		else
		{
			/// <summary>寿司開発テスト</summary>
			if ( select_ == select ++)
			{
				if ( canvas_.CheckKeyPulse(0x100000))
				{
					Push(new SubForm(41));
					return Pop();
				}
			}
			/// <summary>椅子の確認</summary>
			if ( select_ == select ++)
			{
				if ( canvas_.CheckKeyPulse(0x100000))
				{
					// Switches to the chair viewer; the message still shows once the view returns
					// to the main menu.
					state_ = STATE_CHAIR;
					ShowText(texts[select_][0]);
				}
			}
			/// <summary>カイロくん職人化</summary>
			if ( select_ == select ++)
			{
				if ( canvas_.CheckKeyPulse(0x100000))
				{
					// Looks for characters with flag 32 named カイロくん; if one is already in staves_
					// the search stops, otherwise it goes to state 1 and is added to staves_.
					for (int i = 0; i < apdat_.characters_.Length; i++)
					{
						if ( apdat_.characters_[i].Check(32) && apdat_.characters_[i].name_.Equals("カイロくん"))
						{
							if ( apdat_.staves_.IndexOf(apdat_.characters_[i]) != -1)
							{
								break;
							}
							apdat_.characters_[i].ChangeState(1);
							apdat_.staves_.AddElement(apdat_.characters_[i]);
						}
					}
					ShowText(texts[select_][0]);
				}
			}
			/// <summary>雇用職人のLVUP</summary>
			if ( select_ == select ++)
			{
				if ( canvas_.CheckKeyPulse(0x100000))
				{
					// Pushes a level-up form 53 for each employed character below level 9, so one
					// press can stack several forms.
					for (int i = 0; i < apdat_.characters_.Length; i++)
					{
						data.Character chara = apdat_.characters_[i];
						if ( ! chara.CheckEmploy() || chara.level_ >= 9)
						{
							continue;
						}
						SubForm form = new SubForm(53);
						form.chara_ = chara;
						Push(form);
					}
				}
			}
			/// <summary>食材のLVMAX</summary>
			if ( select_ == select ++)
			{
				if ( canvas_.CheckKeyPulse(0x100000))
				{
					// Every ingredient in state 1 gets level 30 and each element set to column 1
					// of its elementsDefinition_ row; form 64 is then pushed.
					for (int i = 0; i < apdat_.ingredientData_.Length; i++)
					{
						data.IngredientData ingredient = apdat_.ingredientData_[i];
						if ( ingredient.state_ == 1)
						{
							ingredient.level_ = 30;
							for (int j = 0; j < ingredient.elements_.Length; j++)
							{
								ingredient.elements_[j] = ingredient.elementsDefinition_[j][1];
							}
						}
					}
					SubForm form = new SubForm(64);
					Push(form);
					ShowText(texts[select_][0]);
				}
			}
			/// <summary>イメージアトラス</summary>
			if ( select_ == select ++)
			{
				// The atlas view opens on a repeat check of 0x100000 rather than a pulse check.
				if ( canvas_.CheckKeyRepeat(0x100000))
				{
					state_ = STATE_ATLAS;
					ShowText(texts[select_][0]);
				}
			}
			if ( select_ == select ++)
			{
				if ( canvas_.CheckKeyRepeat(0x10000))
				{
					// Wraps like the confirm rows, over 0 to FUKIDASHI_END - 1.
					fukiIndex_ = (fukiIndex_ - 1 + AppData.FUKIDASHI_END) % AppData.FUKIDASHI_END;
				}
				if ( canvas_.CheckKeyRepeat(0x40000))
				{
					fukiIndex_ = (fukiIndex_ + 1 + AppData.FUKIDASHI_END) % AppData.FUKIDASHI_END;
				}
				if ( canvas_.CheckKeyRepeat(0x100000))
				{
					
				}
			}
		}
		// Key 0x20000 moves the cursor up and 0x80000 down, wrapping with the row count; with 25
		// rows, up from row 0 goes to row 24.
		if ( canvas_.CheckKeyRepeat(0x20000))
		{
			select_ = (select_ - 1 + select) % select;
		}
		if ( canvas_.CheckKeyRepeat(0x80000))
		{
			select_ = (select_ + 1 + select) % select;
		}
		// Keeps the cursor inside the 15 visible rows: moving to row 20 while rows 0 to 14 are
		// shown sets scrollValue_ to 6, making row 20 the bottom row.
		if ( select_ >= scrollValue_ + 15)
		{
			scrollValue_ = select_ - 14;
		}
		if ( select_ < scrollValue_)
		{
			scrollValue_ = select_;
		}
		// 下に空きがなければスクロールを終了する、ということ。
		//
		while (scrollValue_ > 0 && GetText().Length < scrollValue_ + 15)
		{
			scrollValue_ --;
		}

		// Soft key 2 leaves the debug screen by popping this form; in the other views it only
		// returns to the main menu.
		if ( apdat_.IsPushSoftLabel(2))
		{
			return formMan_.Pop();
		}
	}
	break;
case STATE_CHARA:
	{
		if ( canvas_.CheckKeyRepeat(0x10000))
		{
			// Cycles through charaList_ positions with wraparound; Draw looks up the real
			// character index.
			chara_ = (chara_ - 1 + charaList_.Length) % charaList_.Length;
		}
		if ( canvas_.CheckKeyRepeat(0x40000))
		{
			chara_ = (chara_ + 1 + charaList_.Length) % charaList_.Length;
		}

		if ( apdat_.IsPushSoftLabel(2))
		{
			state_ = STATE_MAIN;
		}
	}
break;
case STATE_BODY:
	{
		if ( canvas_.CheckKeyRepeat(0x10000))
		{
			// Only the head changes here; Draw lists every body that fits the chosen head.
			headIndex_ = (headIndex_ - 1 + headList_.Length) % headList_.Length;
		}
		if ( canvas_.CheckKeyRepeat(0x40000))
		{
			headIndex_ = (headIndex_ + 1 + headList_.Length) % headList_.Length;
		}

		if ( apdat_.IsPushSoftLabel(2))
		{
			state_ = STATE_MAIN;
		}
	}
	break;
case STATE_CHAIR:
	{
		if ( apdat_.IsPushSoftLabel(2))
		{
			state_ = STATE_MAIN;
		}
	}
	break;
case STATE_ATLAS:
	{
		ImageAtlasManager atManager = ImageAtlasManager.GetInstance();
		// Cycling runs only when at least one atlas exists, so the modulo never divides by zero.
		if ( atManager.GetAtlasCount() > 0)
		{
			if ( canvas_.CheckKeyRepeat(0x10000))
			{
				atlasIndex_ = (atlasIndex_ - 1 + atManager.GetAtlasCount()) % atManager.GetAtlasCount();
			}
			if ( canvas_.CheckKeyRepeat(0x40000))
			{
				atlasIndex_ = (atlasIndex_ + 1 + atManager.GetAtlasCount()) % atManager.GetAtlasCount();
			}
		}

		if ( apdat_.IsPushSoftLabel(2))
		{
			state_ = STATE_MAIN;
		}
	}
	break;
}

return true;
}

/// <summary>
/// Draws one pose into a preview grid cell: column xi is 29 px wide from x 15 and row yi is 32 px
/// tall from y 70, so cell (3, 2) lands at (102, 134). Column 2 of BODY_PARAMS[seb] picks the held
/// recipe: 5 the sushi placeholder, 4 apdat_.tea_, 6 the sweets placeholder, else none; the frame
/// is passed through GetBodyFrame.
/// </summary>
public void DrawHuman(Graphics g, int xi, int yi, int seb, int frame, int chara)
{
	Recipe sushi = null;
	int [] bodyAt = AppData.BODY_PARAMS[seb];
	switch (bodyAt[2])
	{
		case 5:
			sushi = sushi_;
			break;
		case 4:
			sushi = apdat_.tea_;
			break;
		case 6:
			sushi = sweets_;
			break;
		
		default:
			break;
	}
	
	apdat_.DrawHuman(g, 15 + xi * 29, 70 + 32*yi, seb, apdat_.GetBodyFrame(seb, frame), chara, 0, -1, -1, sushi);
}
	
/// <summary>
/// Draws each sprite part of pose sebId at the given frame, swapping in the chosen head and body.
/// Slot 0 takes the head image, slots from 10 take the body, and negative slots and slots 1 to 9
/// are skipped. A body id under 100 maps back to image 10 + id, the reverse of the mapping in Init.
/// </summary>
public void DrawHuman(Graphics g, int x, int y, int sebId, int frame, int body, int head)
{
	ResourceManager res = apdat_.resBody_;
	int [][] rects = res.seb[sebId].GetSprites(frame);
		

	for (int i = 0; i < rects.Length; i++)
	{
		int [] rect = rects[i];
		
		Image [] images = res.img;
		int xi = rect[2];
		int yi = rect[3];
		int index = rect[1];
		if ( index < 0)
		{
			continue;
		}
		if ( index == 0)
		{
			images = apdat_.resHead_.img;
			index = head;
		}
		else if ( index >= 10)
		{
			index = body;
			if ( body < 100)
			{
				index = 10 + body;
			}
			else
			{
				index = body;
			}
		}
		else
		{
			continue;
		}
		g.DrawImage(images[index], x + rect[6], y + rect[7], xi, yi, rect[4], rect[5]);
	}
}

/// <summary>
/// 再開の処理。
/// </summary>
public override bool Resume()
{
	base.Resume();

	return true;
}
/// <summary>
/// 終了の処理。
/// </summary>
public override bool Finish()
{
	base.Finish();
	
	return true;
}

/// <summary>
/// メイン画面が再描画するか。
/// </summary>
public override bool CheckMainWindow()
{
	return false;
}

/// <summary>
/// The message stays for 20 Draw calls of the main view, as wait_ is counted down there.
/// </summary>
private void ShowText(string str)
{
	text_ = str;
	wait_ = 20;
}

/// <summary>
/// タッチオブジェクトの取得値を返す。
/// </summary>
public override int GetTouchValue(int type, int index)
{
	// Masks off the low 16 bits, where Draw packs the row number (0x20000 | j), so only the touch
	// type chooses the value: 0x20000 reads select_ and 0x40000 reads scrollValue_.
	type = type & unchecked((int)0xffff0000);
	switch (type)
	{
		case 0x20000:
			return select_;
		case 0x40000:
			return scrollValue_;
		default:
			return base.GetTouchValue(type, index);
	}
}

/// <summary>
/// タッチオブジェクトの取得値をセットする。
/// </summary>
public override void SetTouchValue(int type, int value)
{
	// Same mask as GetTouchValue, so a touch on any row reaches the select_ case.
	type = type & unchecked((int)0xffff0000);
	switch (type)
	{
		case 0x20000:
			select_ = value;
			break;
		case 0x40000:
			scrollValue_ = value;
			break;
		default:
			base.SetTouchValue(type, value);
			break;
	}
}
/// <summary>
/// 描画の処理。
/// </summary>
public override void Draw(Graphics g)
{
base.Draw(g);

//  描画領域
int gw_ = view_.GetGameWidth();
int gh_ = view_.GetGameHeight();


// Clears the whole game area each frame before the chosen view draws on top.
g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
g.FillRect(0, 0, gw_, gh_);

string [][] texts = GetText();


switch (state_)
{
	case STATE_MAIN:
		{
			// Registers the scroll control with type 0x40000, which GetTouchValue and
			// SetTouchValue tie to scrollValue_.
			surface.GameView.AddTouch(g, 12, 232, 1 , 3, 238, 0x40000, TouchOption.Create(new int [] {texts.Length -1, 14, 0x20000}));

			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));

			// Draws the 15 visible rows from scrollValue_ at 14 px spacing, with the label at x
			// 20, the value at x 120 and a circle at x 5 on the cursor row.
			for (int i = 0; i < 15; i++)
			{
				int j = scrollValue_ + i;
				if ( j < texts.Length)
				{
					g.DrawString(texts[j][0],  20, 10 + i * 14, 17);
					g.DrawString(texts[j][1], 120, 10 + i * 14, 17);
					if ( select_ == j)
					{
						g.DrawString("○",  5, 10 + i * 14, 17);
					}
// Row 24 is the bubble row of the non-PTW list (the PTW list has 21 rows); the bubble is drawn by
// both DrawFukidashi and OldDrawFukidashi, at different heights.
if ( j == 24)
{
	apdat_.DrawFukidashi(g, 180, 10 + i * 15, DebugForm.fukiIndex_, 0);
}
if ( j == 24)
{
	apdat_.OldDrawFukidashi(g, 180, 14 + i * 16, DebugForm.fukiIndex_, 0);
}

// White is set again before the row's touch area and the next row.
g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
	// Each visible row gets a touch area whose type carries the row number in its low bits.
	surface.GameView.AddTouch(g, 11, 0, 10 + i * 14 - 2, gw_, 16, 0x20000 | j);
				}
			}
			// Post-decrement: the message shows while wait_ was still positive, so 20 from
			// ShowText gives 20 frames; after that wait_ keeps falling below zero.
			if ( wait_ -- > 0)
			{
				g.SetColor(Graphics.GetColorOfRGB(0, 255, 255));
				g.DrawString(text_,  2, 226, 17);
			}

		}
		break;
	case STATE_CHARA:
		{
			int color1 = color_;
			// frame_ wraps at int.MaxValue; poses given frame_ / 10 advance ten times slower than
			// those given frame_.
			frame_ = (frame_ + 1) % int.MaxValue;
			int chara = charaList_[this.chara_];

			g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
			g.FillRect(0, 0, 240, 240);
			
			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			// this.chara_ is the field (the list position) because the local chara_ declared just
			// below shadows it in the rest of this block.
			g.DrawString("キャラ  << " + StringUtil.FormatString(JString.ValueOf(this.chara_), 2) + " >>", 20, 10, 17);
			
			data.Character chara_ = apdat_.characters_[chara];
			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			g.DrawString(chara_.name_, 20, 24, 17);

			// Characters with flag 32 and id 6 share one pose layout, id 2 has its own shorter
			// one, and all others use the third; id 6 skips the last four poses of row 5.
			if ( chara_.Check(32) || chara_.id_ == 6)
			{
				DrawHuman(g, 0, 0, 2, frame_, chara_.id_);
				DrawHuman(g, 1, 0, 3, frame_, chara_.id_);
				DrawHuman(g, 2, 0, 4, frame_, chara_.id_);
				DrawHuman(g, 3, 0, 5, frame_, chara_.id_);
				
				DrawHuman(g, 0, 1, 50, frame_/10, chara_.id_);
				DrawHuman(g, 1, 1, 51, frame_/10, chara_.id_);
				DrawHuman(g, 2, 1, 52, frame_/10, chara_.id_);
				DrawHuman(g, 3, 1, 53, frame_/10, chara_.id_);

				DrawHuman(g, 0, 2, 54, frame_/10, chara_.id_);
				DrawHuman(g, 1, 2, 55, frame_/10, chara_.id_);
				DrawHuman(g, 2, 2, 56, frame_/10, chara_.id_);
				DrawHuman(g, 3, 2, 57, frame_/10, chara_.id_);

				DrawHuman(g, 0, 3, 58, frame_/10, chara_.id_);
				DrawHuman(g, 1, 3, 59, frame_/10, chara_.id_);
				DrawHuman(g, 2, 3, 60, frame_/10, chara_.id_);
				DrawHuman(g, 3, 3, 61, frame_/10, chara_.id_);

				DrawHuman(g, 0, 4, 30, frame_/10, chara_.id_);
				DrawHuman(g, 1, 4, 31, frame_/10, chara_.id_);
				DrawHuman(g, 2, 4, 32, frame_/10, chara_.id_);
				DrawHuman(g, 3, 4, 33, frame_/10, chara_.id_);

				DrawHuman(g, 0, 5, 78, frame_/10, chara_.id_);
				if ( chara_.id_ != 6)
				{
					DrawHuman(g, 1, 5, 81, frame_, chara_.id_);
					DrawHuman(g, 2, 5, 82, frame_, chara_.id_);
					DrawHuman(g, 3, 5, 83, frame_, chara_.id_);
					DrawHuman(g, 4, 5, 84, frame_, chara_.id_);
				}
			}
			else if ( chara_.id_ == 2)
			{
				DrawHuman(g, 0, 0, 8, frame_, chara_.id_);
				DrawHuman(g, 1, 0, 7, frame_, chara_.id_);

				DrawHuman(g, 0, 1, 16, frame_, chara_.id_);
				DrawHuman(g, 1, 1, 15, frame_, chara_.id_);

				DrawHuman(g, 0, 2, 39, frame_/10, chara_.id_);
				DrawHuman(g, 1, 2, 38, frame_/10, chara_.id_);

				DrawHuman(g, 0, 3, 36, frame_, chara_.id_);
				DrawHuman(g, 1, 3, 35, frame_, chara_.id_);
			}
			else
			{
				DrawHuman(g, 0, 0, 2, frame_, chara_.id_);
				DrawHuman(g, 1, 0, 3, frame_, chara_.id_);
				DrawHuman(g, 2, 0, 4, frame_, chara_.id_);
				DrawHuman(g, 3, 0, 5, frame_, chara_.id_);
				
				DrawHuman(g, 0, 1, 14, frame_, chara_.id_);
				DrawHuman(g, 1, 1, 15, frame_, chara_.id_);
				DrawHuman(g, 2, 1, 16, frame_, chara_.id_);
				DrawHuman(g, 3, 1, 17, frame_, chara_.id_);
				
				DrawHuman(g, 0, 2, 10, frame_/10, chara_.id_);
				DrawHuman(g, 1, 2, 11, frame_/10, chara_.id_);
				DrawHuman(g, 2, 2, 12, frame_/10, chara_.id_);
				DrawHuman(g, 3, 2, 13, frame_/10, chara_.id_);

				DrawHuman(g, 0, 3, 22, frame_/10, chara_.id_);
				DrawHuman(g, 1, 3, 23, frame_/10, chara_.id_);
				DrawHuman(g, 2, 3, 24, frame_/10, chara_.id_);
				DrawHuman(g, 3, 3, 25, frame_/10, chara_.id_);

				DrawHuman(g, 0, 4, 18, frame_/10, chara_.id_);
				DrawHuman(g, 1, 4, 19, frame_/10, chara_.id_);
				DrawHuman(g, 2, 4, 20, frame_/10, chara_.id_);
				DrawHuman(g, 3, 4, 21, frame_/10, chara_.id_);

				DrawHuman(g, 0, 5, 26, frame_/10, chara_.id_);
				DrawHuman(g, 1, 5, 27, frame_/10, chara_.id_);
				DrawHuman(g, 2, 5, 28, frame_/10, chara_.id_);
				DrawHuman(g, 3, 5, 29, frame_/10, chara_.id_);
			}
		}
		break;
	case STATE_BODY:
		{
			// The header shows the one-based head position over the list length, and the real head
			// image index beside it.
			frame_ = (frame_ + 1) % int.MaxValue;
			g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
			g.FillRect(0, 0, 240, 240);
			
			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			g.DrawString("頭  << " + 
			    StringUtil.FormatString(JString.ValueOf(this.headIndex_ + 1), 2) + "/" + headList_.Length + 
			    " >>", 20, 6, 17);
			g.DrawString("ID[ " + StringUtil.FormatString(JString.ValueOf(headList_[this.headIndex_][0]), 3) + " ]", 130, 6, 17);

			// A body is shown when either tag is -1 or the two tags are equal, laid out eight per
			// row in 29 by 45 px cells from (15, 60), each with its body id drawn on it.
			int physique = headList_[this.headIndex_][1];
			int a = 0;
			int b = 0;
			for (int i = 0; i < bodyList_.Length; i++)
			{
				int physique2 = bodyList_[i][1];
				if ( physique != -1 && physique2 != -1 && physique != physique2)
				{
					continue;
				}
				DrawHuman(g, 15 + a * 29, 60 + 45 * b, 4, 0, bodyList_[i][0], headList_[this.headIndex_][0]);
				apdat_.DrawNumImage(g, 44, bodyList_[i][0], 15 + a * 29, 60+45*b + 1, 0, 2);
				a ++;
				if ( a == 8)
				{
					b ++;
					a = 0;
				}
			}
		}
		break;
	case STATE_CHAIR:
		{	
			// Shows six chair types (rows, from GetChairSeb) against the four counter directions
			// of chip model 12 (columns 60 px apart, rows 35 px apart from y 30).
			for (int j = 0; j < 6; j ++)
			{
				int trol = apdat_.GetChairSeb(j);
				
				for (int i = 0; i < 4; i ++)
				{
					data.ChipModel chip = apdat_.chipModels_[12];
					int direct4 = chip.GetCounterDirect(i);
					int x = 0 + i * 60;
					int y = 30 + j * 35;
					// Direction 0 becomes 4 and 3 becomes 5 for the chair sprite; directions 1 and
					// 2 pass through unchanged.
					int direct8 = direct4;
					if ( direct8 == 0)
					{
						direct8 = 4;
					}
					else if ( direct8 == 3)
					{
						direct8 = 5;
					}
					int [] offset = chip.GetChairOffset(i);
					int x2 = x + offset[0] + AppData.DIRECT4[direct4][0] * 2;
					int y2 = y + offset[1] + AppData.DIRECT4[direct4][1] * 1;
					
					// Layering depends on direction: for 0 and 3, the counter, lane and customer
					// go under the chair, while for 1 and 2 the chair goes first and the lane
					// last; holding key 0x100000 hides the customer.
					if ( direct4 == 0 || direct4 == 3)
					{
				    	apdat_.resChip_[0].DrawSeb(g, x, y, apdat_.chipModels_[12].seb_, i);
						apdat_.resLane_.DrawSeb(g, x, y, 0, i);
						if ( ! canvas_.CheckKeyState(0x100000))
						{
							apdat_.DrawHuman(g, x2, y2 - 6, 10 + direct4, 0, apdat_.customers_[35].id_);
						}
					}
					apdat_.resGame_.DrawSeb(g, x + offset[0] + AppData.DIRECT4[direct4][0] * 2, y + offset[1] + AppData.DIRECT4[direct4][1] * 1, trol, direct8);
					if ( direct4 == 1 || direct4 == 2)
					{
				    	apdat_.resChip_[0].DrawSeb(g, x, y, apdat_.chipModels_[12].seb_, i);
						if ( ! canvas_.CheckKeyState(0x100000))
						{
							apdat_.DrawHuman(g, x2, y2 - 6, 10 + direct4, 0, apdat_.customers_[35].id_);
						}
						apdat_.resLane_.DrawSeb(g, x, y, 0, i);
					}
				}
			}
		}
		break;
	case STATE_ATLAS:
		{	
			g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
			g.FillRect(0, 0, gw_, gh_);

			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			g.DrawString("アトラスID  << " + atlasIndex_ + "/" + ImageAtlasManager.GetInstance().GetAtlasCount() + " >>", 20, 10);
        
			surface.GameView.AddTouch(g, 24,  90 - frame_/5%2, 15, apdat_.resCom_.seb[30], 0, 0x20000 | select_, TouchOption.Create(4));   // 前へ
			surface.GameView.AddTouch(g, 25, 150 + frame_/5%2, 15, apdat_.resCom_.seb[30], 1, 0x20000 | select_, TouchOption.Create(4).Margin(10, -30, 0, 0)); // 次へ

			ImageAtlasManager atManager = ImageAtlasManager.GetInstance();
			
			if ( atManager.GetAtlasCount() > 0)
			{
				ImageAtlas atlas = atManager.GetAtlas(atlasIndex_);
				Image img = atlas.GetImage();
				// Fits the atlas into a 240 px box keeping its aspect ratio, so a 512 by 256 atlas
				// is drawn at 240 by 120, placed at the left and 20 px above the bottom.
				int scaleWidth = 240;
				int scaleHeight = 240;
				if ( img.GetWidth() > img.GetHeight())
				{
					scaleHeight = scaleHeight * img.GetHeight() / img.GetWidth();
				}
				if ( img.GetWidth() < img.GetHeight())
				{
					scaleWidth = scaleWidth * img.GetWidth() / img.GetHeight();
				}
				int dx = (0);
				int dy = (gh_-scaleHeight-20);
				int csize = 8;
				// Fills the image area with an 8 px checkerboard of white and light grey; each row
				// starts colorIndex at y / csize so the colors alternate across and down.
				for (int y = 0; y < (scaleHeight); y = y + csize)
				{
					int colorIndex = y / csize;
					for (int x = 0; x < (scaleWidth); x = x + csize)
					{
						g.SetColor((colorIndex % 2 == 0) ? Graphics.GetColorOfRGB(255, 255, 255) : Graphics.GetColorOfRGB(240, 240, 240));
						
						g.FillRect(dx + x, dy + y, csize, csize);
						
						colorIndex ++;
					}
				}
				g.DrawScaledImage(img, dx, dy, scaleWidth, scaleHeight, 0, 0, img.GetWidth(), img.GetHeight());		// 画像。
				int width, pixels, extra, images, drawImages;
				atlas.GetAtlasInfo(out width, out pixels, out extra, out images, out drawImages);
				
				g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
				// Reports pixels as a share of width in percent (3000 of 4000 gives 75), the drawn
				// and total image counts, and the overflow count when fewer images were drawn than
				// exist.
				g.DrawString("pixel[" 
				    + Format(pixels * 100 / width, 3) + "%] images[" + drawImages + "/" + images + "枚] " + 
				    (drawImages < images ? (" over[" + (images - drawImages) + "枚]") : String.Empty)
					, 1, gh_ - 1, 64);
			}
		}
		break;
	default:
		break;
}


}
	
}
}
