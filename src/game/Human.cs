/*
 * Holds the per-person state of a simulated person: type, position, flags, queue slot, cooking,
 * eating and satisfaction values, plus shared tables and static scratch buffers. The
 * type-and-character constructor runs the shared field setup, takes a fresh id from a counter in
 * the save data and seeds values from the chosen character. It then clears the queue, sets the
 * normal state and builds the position history. Each RecordPosition call stores the current
 * coordinates in a four-slot ring buffer and derives smoothed, rounded drawing coordinates from
 * the recent samples. SetPosition teleports the person and restarts that smoothing from the new
 * point.
 */
using bririlin.unity.m3d4.util3d;
using bririlin.unity.ui;
using bririlin.unity.util;
using java.util;
using main;
using data;

namespace game
{
    /// <summary>
    /// 人
    /// </summary>
    public partial class Human
    {
        /// <summary>
        /// タイプ：従業員
        /// </summary>
        public const int TYPE_WORKER = 0;
        /// <summary>
        /// TYPE_END equals the number of real types (0 to 2), so it can serve as a count or an
        /// exclusive upper bound.
        /// </summary>
        public const int TYPE_CUSTOMER = 1;
        public const int TYPE_SPECIAL = 2;
        public const int TYPE_END = 3;
        public const int POWER_WAIT_MAX = 100;
        /// <summary>
        /// The FLAG_ values are distinct single bits, so any mix of them can be held together in
        /// one int such as flag_ and tested with a bitwise AND.
        /// </summary>
        public const int FLAG_SEAT_ON = 0b1;
        public const int FLAG_EXIT = 0b10;
        public const int FLAG_TRACE = 0b100;
        public const int FLAG_ENTERING = 0b1000;
        public const int FLAG_NEED_REGI = 0b10000;
        public const int FLAG_TEMPLEFT = 0b100000;
        public const int FLAG_SEAT_OFF = 0b1000000;
        public const int FLAG_FACILITY_TO_EAT = 0b10000000;

        public const int FLAG_VISITOR_COUNT = 0b100000000;

        public const int WORKTYPE_COOK = 0;
        public const int WORKTYPE_REGI = 1;

        public const int CUSTOMERTYPE_PASSERBY = 0;
        public const int CUSTOMERTYPE_EAT = 1;
        public const int CUSTOMERTYPE_FACILITY = 2;

        /// <summary>
        /// The STATE_ codes run from 0 to 8 without gaps; the type-and-character constructor starts
        /// every such person in STATE_NORMAL.
        /// </summary>
        public const int STATE_NORMAL = 0;
        public const int STATE_HIDE = 1;
        public const int STATE_WORKSHOP = 2;
        public const int STATE_TRIAL = 3;
        public const int STATE_VISIT = 4;
        public const int STATE_SEAT = 5;
        public const int STATE_REST = 6;
        public const int STATE_IDLE = 7;
        public const int STATE_REMOVED = 8;

        public const int FUKIDASHI_HEIGHT = 2;

        /// <summary>
        /// 0:上
        /// </summary>
        public const int DIR_UP = 0;
        /// <summary>
        /// 1:右
        /// </summary>
        public const int DIR_RIGHT = 1;
        /// <summary>
        /// 2:下
        /// </summary>
        public const int DIR_DOWN = 2;
        /// <summary>
        /// 3:左
        /// </summary>
        public const int DIR_LEFT = 3;

        /// <summary>
        /// The SCR_ codes are consecutive integers from 0 to 51, so each one is unique and a new
        /// code can take the next number.
        /// </summary>
        public const int SCR_MOVE = 0;
        public const int SCR_MOVE_STEP = 1;
        public const int SCR_MOVE_ROUTE = 2;
        public const int SCR_MOVE_ACL = 3;
        public const int SCR_ROTATE = 4;
        public const int SCR_STATE = 5;
        public const int SCR_REMOVE = 6;
        public const int SCR_WAIT = 7;
        public const int SCR_ANIMATION = 8;
        public const int SCR_FUKIDASHI = 9;
        public const int SCR_PICK = 10;
        public const int SCR_PUT = 11;
        public const int SCR_QUEUE = 12;
        public const int SCR_RETURN = 13;
        public const int SCR_CHARA_STATE = 14;
        public const int SCR_EVENT = 15;
        public const int SCR_FLAG = 16;
        public const int SCR_FLAG_ON = 17;
        public const int SCR_FLAG_OFF = 18;
        public const int SCR_CLEAR_QUEUE = 19;
        public const int SCR_IDLE = 20;
        public const int SCR_SCRIPT_BIND = 21;
        public const int SCR_ACTION = 22;
        public const int SCR_VISIT = 23;
        public const int SCR_SET_VISIT_NODE = 24;
        public const int SCR_ORDER = 25;
        public const int SCR_SET_NODE_ARG = 26;
        public const int SCR_START_NODE_QUEUE = 27;
        public const int SCR_NODE_QUEUE = 28;
        public const int SCR_HEAD_DIR = 29;
        public const int SCR_SET_QUEUE = 30;
        public const int SCR_GET_PLATE = 31;
        public const int SCR_DRINK_TEA = 32;
        public const int SCR_DRINK = 33;
        public const int SCR_EAT_SUSHI = 34;
        public const int SCR_EAT_DESSERT = 35;
        public const int SCR_COOK_SUSHI = 36;
        public const int SCR_PROVIDE_SUSHI = 37;
        public const int SCR_PLACE_SUSHI = 38;
        public const int SCR_RECEIPT = 39;
        public const int SCR_REGI = 40;
        public const int SCR_CLEAR_VISIT = 41;
        public const int SCR_CHANGE_MEALMODE = 42;
        public const int SCR_CLEAR_SEAT = 43;
        public const int SCR_SHOPIN = 44;
        public const int SCR_SHOPOUT = 45;
        public const int SCR_CLEANING = 46;
        public const int SCR_SHOPOUT_START = 47;
        public const int SCR_TRIAL_COOK = 48;
        public const int SCR_WAKEUP = 49;
        public const int SCR_SET_VISIT = 50;
        public const int SCR_STANDUP_SEAT = 51;

        public const int QUEUETYPE_VISIT = 0;
        public const int QUEUETYPE_WORKSHOP = 1;
        public const int QUEUETYPE_RECEPTION = 2;

        /// <summary>
        /// BASE_SPEED and DEFAULT_SPEED hold the same value.
        /// </summary>
        public const float BASE_SPEED = 2.23f;

        public const float DEFAULT_SPEED = 2.23f;

        /// <summary>
        /// Divides sqrt(1125), about 33.54, by 2.23, giving about 15.04; it uses the literal 2.23,
        /// not BASE_SPEED, so changing the speed constants leaves this value as it is.
        /// </summary>
        public static readonly float ONESTEP_MOVE_FRAMES = FastMath.Sqrt(1125.0f) / 2.23f;

        private const int COOKMODE_NORMAL = 0;
        private const int COOKMODE_POLITE = 1;
        private const int COOKMODE_VERY_POLITE = 2;

        public const int SATISFACTION_LEVELMAX = 3;

        /// <summary>
        /// ACTREC_END is one past the last index (4), usable as the length of a record that holds
        /// the four values.
        /// </summary>
        public const int ACTREC_ID = 0;
        public const int ACTREC_MONEY = 1;
        public const int ACTREC_SATISFACTION = 2;
        public const int ACTREC_POINTS = 3;
        public const int ACTREC_END = 4;

        public const int MEALMODE_HUNGRY = 0;
        public const int MEALMODE_MIDDLE = 1;
        public const int MEALMODE_FULLNESS = 2;

        public const int ATM_MIN = 1000;
        public const int ATM_RATE = 25;

        public const int VISITP_FACILITY = 0;
        public const int VISITP_MORNING = 1;
        public const int VISITP_NIGHT = 2;

        /// <summary>
        /// VISITP_COUNT sits between the time-of-day codes (0 to 2) and the later codes (4 and 5),
        /// and its value equals the number of those first three codes.
        /// </summary>
        public const int VISITP_COUNT = 3;

        public const int VISITP_GROUP = 4;
        public const int VISITP_WAIT = 5;

        internal static readonly bool TEST = false;

        /// <summary>
        /// These are static, so all Human instances share them, and every full construction assigns
        /// them again from the singletons.
        /// </summary>
        private static AppData apdat_;
        private static Canvas canvas_;
        public int id_;
        public int characterIndex_;
        public int type_;
        public float x_;
        public float y_;
        public int h_;
        public float vx_;
        public float vy_;
        public int dir_;
        public int frame_;
        public int flag_;
        public int money_;
        public int headDir_;
        public int price_;
        public int power_;
        public int powerWait_ = 0;
        public int facilityDesire_;

        public int teaCount_;
        public int important_;
        public int drawX_;
        public int drawY_;
        public Building workshop_;


        public Building trialRoom_;

        public Building visit_;
        public int visitNode_;
        public Building seat_;

        /// <summary>
        /// 描画する必要があるかどうか
        /// </summary>
        public bool draw_;

        public int visitTime_;

        public int workType_;

        public int customerType_;
        public int state_;
        public int fukidashiTime_;
        public int fukidashiTimeMax_;
        public int fukidashiNo_;
        public int fukidashiDelay_;
        public int drawFukidashiTime_;
        public int drawFukidashiTimeMax_;
        public int drawFukidashiNo_;
        public FastVector script_;
        /// <summary>
        /// positionList_ is a ring buffer of recent (x, y) samples; positionIndex_ is the slot for
        /// the next write and positionListNum_ counts the valid samples, capped at the buffer
        /// length.
        /// </summary>
        private int overwriteSeb_;
        private int insertScriptIndex_;
        private int positionIndex_;
        private int positionListNum_;
        private float[][] positionList_;
        public int queueModelId_;
        public int queueType_;
        public int queueXi_;
        public int queueYi_;
        public int queueDirection_;
        public int queueIndex_;
        public int queueBaseNode_;
        public int queueThisNode_;
        /// <summary>
        /// Allocated as 3 rows of 10 ints for every instance, including dummy ones.
        /// </summary>
        public int[][] paintInfo_ = JTool.MakeArray<int[][]>(new int[] { 3, 10 });
        public int paintNum_;
        public int paintCalcOffsetX_;
        public int paintCalcOffsetY_;
        public int headCenterX_;
        public int headTopY_;

        /// <summary>
        /// 仕掛り中のお皿
        /// </summary>
        public FastVector plates_;
        public Sushi sushi_;
        public int eraseWait_;
        public Recipe eat_;
        public Recipe eatn_;
        public Recipe makeRecipe_;
        public int makeRecipeNum_;
        public Recipe order_;

        /// <summary>
        /// ネタを作るのにかかる時間
        /// </summary>
        public int cookTime_;
        /// <summary>
        /// (0:normal 1:polite 2:very-polite)
        /// </summary>
        public int cookMode_;
        /// <summary>
        /// 満足度
        /// </summary>
        public int satisfaction_;
        public int addSatisfactionValue_;
        public int addSatisfactionFrame_;
        public int estimation_;
        public int estimationMax_;
        public int addAppetiteValue_;
        public int addAppetiteFrame_;

        /// <summary>
        /// 食欲ゲージ
        /// </summary>
        public int appetitePoints_;
        public int appetiteMax_;
        public int appetiteTime_;
        public int appetiteBonusTime_;
        public int digestionCount_;
        public int slipPrice_;
        public int slipFrame_;
        public FastVector history_;
        public int lastEatenTime_;
        public int totalSeatTime_;
        public bool special_;
        public bool[] freeUseFacility_;

        public int mealMode_;

        /// <summary>
        /// Seven ascending thresholds from 70 to 100.
        /// </summary>
        protected static readonly int[] AFFINITY_RANGE_MIN = {
			70,
			75,
			80,
			90,
			94,
			98,
			100
		};
        /// <summary>
        /// Static scratch buffers like this one start at zero length and are shared by every Human
        /// rather than held per instance.
        /// </summary>
        internal static bool[] SCR_QUEUE_tmp = new bool[0];
        internal int[] SCR_PROVIDE_SUSHI_lock;
        private sbyte workerIdleWait_;
        internal static FastVector choiseSushi_vec = new FastVector();
        internal static int[] choiseSushi_pts = new int[0];
        /// <summary>
        /// Nine fixed entries mixing -1 and 0.
        /// </summary>
        private static int[] PAINT_INITIALIZE = {
			-1,
			-1,
			0,
			-1,
			0,
			0,
			0,
			0,
			-1
		};
        public int debug_ = -1;
        private float odx_;
        private float ody_;
        private float ovx_;
        private float ovy_;
        private int[] moveStart_tmp = new int[2];
        internal static FastVector moveStart_lines = new FastVector();
        internal static FastVector moveStart_way = new FastVector();
        internal static int[][] moveStart_buf = JTool.MakeArray<int[][]>(new int[] { 10, 2 });
        internal static int moveStart_count;
        /// <summary>
        /// evadeQueue_ has a fixed capacity of 32 and, with evadeQueueIndex_ and evadeQueueSize_,
        /// is static, so all instances share one queue.
        /// </summary>
        public static int[][] evadeNodeMap_ = null;
        public static RouteNode[][] evadeRouteMap_ = null;
        private static RouteNode[] evadeQueue_ = new RouteNode[32];
        private static int evadeQueueIndex_;
        private static int evadeQueueSize_;
        internal static FastVector adjustEvadeMoveline2_vec = new FastVector();
        internal static MapChip[] adjustEvadeMoveline2_tmp = new MapChip[2];
        internal static FastVector adjustEvadeMoveline2_move = new FastVector();
        internal int[][] choiseFreeUseFacility_tmp = new int[0][];
        /// <summary>
        /// These deserialize fields are private ints and an int array, separate from the Building
        /// and Sushi references they sit beside.
        /// </summary>
        private int deserializeVisit_;
        private int deserializeSeat_;
        private int deserializeWorkshop_;
        private int deserializeTrialRoom_;
        private int[] deserializeSushi_;
        internal static bool[] arriveQueue_tmp = new bool[10];
        internal static int[] arriveQueue_list = new int[10];
        /// <summary>
        /// Initialised to an empty outer array, so it holds no rows.
        /// </summary>
        private static readonly int[][] VISIT_PARAM = new int[][]{};
        private static Recipe[] setMake_RecipeBuf_;
        private static int[][] setMake_RecipeData_;
        /// <summary>
        /// Both specialSatisfaction tables have seven ascending entries, so they line up index by
        /// index; RATIO starts at 0 and ORDER_RATIO at 30.
        /// </summary>
        internal static readonly int[] specialSatisfaction_RATIO = {
			0,
			5,
			14,
			20,
			24,
			28,
			32
		};
        internal static readonly int[] specialSatisfaction_ORDER_RATIO = {
			30,
			40,
			50,
			60,
			70,
			80,
			90
		};
        /// <summary>
        /// Twenty-six ascending values, mostly spaced by 5 after the first few.
        /// </summary>
        private static readonly int[] SATISFACTION_CLAIM = {
			10,
			22,
			34,
			38,
			42,
			47,
			52,
			57,
			62,
			69,
			74,
			79,
			84,
			89,
			94,
			99,
			104,
			109,
			114,
			119,
			124,
			129,
			134,
			139,
			144,
			149
		};
        internal static int[][] checkLockPushLane_tmp = new int[0][];

        /// <summary>
        /// Neither branch runs any setup: _init is skipped, so reference fields such as plates_,
        /// script_ and positionList_ stay null and the static apdat_ and canvas_ are left as they
        /// were.
        /// </summary>
        public Human(bool dummy)
        {
            if (dummy)
            {
                return;
            }

        }

        /// <summary>
        /// Runs only the shared setup, so id_ is not assigned, script_ stays null and positionList_
        /// is never built.
        /// </summary>
        public Human()
        {
            this._init();
        }

        /// <summary>
        /// Full setup: shared fields, a new id, character data, queue and state reset, and the
        /// position history.
        /// </summary>
        public Human(int type, int charaIndex)
        {
            this._init(type, charaIndex);
        }

        /// <summary>
        /// Fields are set to the sentinel -1 so other code can tell that no balloon number, script
        /// index or overwrite value has been assigned yet.
        /// </summary>
        private void _init()
        {
            apdat_ = AppData.GetInstance();
            canvas_ = Canvas.GetInstance();
            overwriteSeb_ = -1;
            fukidashiNo_ = -1;
            drawFukidashiNo_ = -1;
            insertScriptIndex_ = -1;
            plates_ = new FastVector();
            makeRecipe_ = null;
            history_ = new FastVector();

            this.satisfaction_ = 0;
            this.appetitePoints_ = 0;
            this.lastEatenTime_ = 0;
            this.totalSeatTime_ = 0;
            // Gives one entry per model in freeUseModels_; it is allocated fresh and starts all
            // false.
            freeUseFacility_ = new bool[apdat_.freeUseModels_.Length];
        }

        /// <summary>
        /// The order matters: _init must run first because it sets apdat_, which this method reads
        /// right away.
        /// </summary>
        private void _init(int type, int charaIndex)
        {
            _init();
            // The id is the counter's current value; the loop below then moves the counter on to a
            // value that no person in allHumans_ holds.
            id_ = apdat_.save_.ints[13];

            // For example, with the counter at 5 and existing ids 6 and 7, id_ becomes 5, the
            // counter steps to 6 and 7 (both taken), stops at 8 and stores 8.
            while (true)
            {
                // The modulo wraps the counter back to 0 when it reaches int.MaxValue - 1 and is
                // incremented.
                apdat_.save_.ints[13] = (apdat_.save_.ints[13] + 1) % int.MaxValue;
                bool flag = true;
                int j = 0;
                while (j < apdat_.allHumans_.elementCount && flag)
                {
                    Human human = (Human)apdat_.allHumans_.elementData[j];
                    if (human.id_ == apdat_.save_.ints[13])
                    {
                        flag = false;
                    }
                    j++;
                }
                if (flag)
                {
                    break;
                }
            }
            Character character = apdat_.characters_[charaIndex];
            characterIndex_ = charaIndex;
            type_ = type;
            // 2 is DIR_DOWN, so new people start facing down.
            dir_ = 2;
            script_ = new FastVector();
            order_ = null;
            headDir_ = -1;
            this.satisfaction_ = 0;
            money_ = character.money_;
            price_ = -1;
            mealMode_ = MEALMODE_HUNGRY;
            // Initial power comes from the first status value of the chosen character.
            power_ = apdat_.characters_[characterIndex_].status_[0];

            // ChangeState and _setup run last, after every field they might read has been given
            // its starting value.
            ClearQueue();
            ChangeState(STATE_NORMAL);
            _setup();
        }

        /// <summary>
        /// Clears the ring buffer count before recording, so the smoothed draw position jumps
        /// straight to the new point instead of averaging with old places.
        /// </summary>
        public void SetPosition(float x, float y, int dir)
        {
            x_ = x;
            y_ = y;
            dir_ = dir;
            positionIndex_ = 0;
            positionListNum_ = 0;
            RecordPosition();
        }

        /// <summary>
        /// The int coordinates are widened to float.
        /// </summary>
        public void SetPosition(int[] pos, int dir)
        {
            SetPosition(pos[0], pos[1], dir);
        }

        /// <summary>
        /// Creates a four-slot history; RecordPosition assumes this array exists.
        /// </summary>
        private void _setup()
        {
            positionList_ = JTool.MakeArray<float[][]>(new int[] { 4, 2 });
            positionIndex_ = 0;
            positionListNum_ = 0;
            RecordPosition();
        }

        /// <summary>
        /// Works only after _setup or SetPosition has built positionList_; drawX_ and drawY_ are
        /// changed on every call.
        /// </summary>
        public void RecordPosition()
        {
            positionList_[positionIndex_][0] = x_;
            positionList_[positionIndex_][1] = y_;
            // The count saturates at the buffer length, 4, so once the buffer is full the newest
            // sample overwrites the oldest.
            positionListNum_++;
            if (positionListNum_ > positionList_.Length)
            {
                positionListNum_ = positionList_.Length;
            }
            // The index advances after the write, so (positionIndex_ + length - 1) % length is
            // always the newest sample.
            positionIndex_ = (positionIndex_ + 1) % positionList_.Length;
            float num = 0f;
            float num2 = 0f;
            // i = 0 reads the newest sample and each further i steps one slot back, so only the
            // positionListNum_ valid samples are averaged.
            for (int i = 0; i < positionListNum_; i++)
            {
                num += positionList_[(positionIndex_ + positionList_.Length - i - 1) % positionList_.Length][0];
                num2 += positionList_[(positionIndex_ + positionList_.Length - i - 1) % positionList_.Length][1];
            }
            if (positionListNum_ > 0)
            {
                num /= positionListNum_;
                num2 /= positionListNum_;
            }
            // If the average lags the real position by more than 6 in x or 3 in y, as after a fast
            // move or a jump, the current coordinate is used instead so the figure does not trail
            // behind.
            float num3 = 6f;
            float num4 = num - x_;
            if (num4 < -num3 || num3 < num4)
            {
                num = x_;
            }
            float num5 = num2 - y_;
            if (num5 < -num3 / 2f || num3 / 2f < num5)
            {
                num2 = y_;
            }
            // Rounds half away from zero, because the int cast truncates toward zero: 1.5 becomes
            // 2.5 and then 2, and -2.5 becomes -3.5 and then -3.
            num4 = num - (int)num;
            if (0.5f <= num4)
            {
                num += 1f;
            }
            if (num4 <= -0.5f)
            {
                num -= 1f;
            }
            num5 = num2 - (int)num2;
            if (0.5f <= num5)
            {
                num2 += 1f;
            }
            if (num5 <= -0.5f)
            {
                num2 -= 1f;
            }
            // Example: x samples 0, 1, 2, 3 with x_ = 3 average 1.5, which is within 6 of x_, so
            // it rounds and drawX_ becomes 2.
            drawX_ = (int)num;
            drawY_ = (int)num2;
        }
    
    }
}
