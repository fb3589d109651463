/*
 * Runs a trial-cooking session and computes staff-based scores, then supplies small numeric,
 * parsing, serialization and drawing helpers. NextTrialRecipeProgress moves
 * trialIngredientProgress_ through trialIngredients_ and rebuilds trialTask_ as shuffled work
 * slots. GetTrialRatio turns that progress plus trialTime_ into a 0-99 percentage, and
 * TrialCookFinish releases the assigned staff and clears the trial fields. The staff-power methods
 * sort characters by one status column and weight them by rank, and GetDevelopRatio maps a rank
 * and a technique value onto DEVELOP_PARAM rows. Several methods fill and return shared *_tmp
 * arrays, so a result must be copied before the same method runs again.
 */
namespace main {
    using System;
    using java.lang;
    using java.util;
    using bririlin.unity.graph;
    using bririlin.unity.ui;
    using bririlin.unity.util;
    using bririlin.unity.form;

    public partial class AppData {
        /// <summary>
        /// Advances to the next ingredient of the trial recipe and splits its element amounts into
        /// timed work slots in trialTask_, each an int[3] of element index, amount and duration.
        /// Returns false without advancing when there are no ingredients or the current one is
        /// already the last; trialTask_ is emptied first, so in those cases it is left empty.
        /// </summary>
        public bool NextTrialRecipeProgress() {
            trialTask_ = new FastVector();
            if (trialIngredients_.elementCount == 0) {
                return false;
            }
            // Tests the index that would be reached; with 3 entries and progress at 2 there is no
            // next entry.
            if (trialIngredientProgress_ + 1 >= trialIngredients_.elementCount) {
                return false;
            }
            trialIngredientProgress_++;
            trialTime_ = 0;
            trialMaxTime_ = 0;
            // Each entry holds an index pair into trialRecipe_.contents_, and the ingredient id
            // stored there selects its IngredientData.
            int[] now = (int[]) trialIngredients_.elementData[trialIngredientProgress_];
            data.IngredientData intDat = ingredientData_[trialRecipe_.contents_[now[0]][now[1]]];
            // The first slot of the first group gets a base time of 43200 and every other slot
            // 21600. This value only sizes the slot budget below, because trialMaxTime_ is
            // overwritten at the end.
            if (now[0] == 0 && now[1] == 0) {
                trialMaxTime_ = 12 * 3600;
            } else {
                trialMaxTime_ = 6 * 3600;
            }
            // elems has four entries, so the ingredient is expected to have at most four elements.
            // Each amount is scaled by the slot's contentsRatio_ as a percentage and also written
            // to contentsElems_; for example, 80 at ratio 50 gives 40, and -30 at ratio 50 gives
            // -15.
            int[] elems = new int[4];
            int sum = trialMaxTime_;
            for (int i = 0; i < intDat.elements_.Length; i++) {
                int count = intDat.elements_[i] * trialRecipe_.contentsRatio_[now[0]][now[1]] / 100;
                elems[i] += count;
                trialRecipe_.contentsElems_[now[0]][now[1]][i] = count;
            }
            // all is the total magnitude to spread, so negative amounts weigh as much as positive
            // ones.
            int all = 0;
            for (int i = 0; i < elems.Length; i++) {
                all += JMath.Abs(elems[i]);
            }
            int CYCLE = 50 * 20 * 3;
            // loop is the slot budget: base time times ZSCALE, divided by 3,600,000 (CYCLE 3000
            // times 1200). power is the amount one slot carries, at least 1, chosen so that about
            // loop slots cover all.
            int loop = sum * ZSCALE / (CYCLE * 1200);
            int power = ClampMin(all / loop, 1);
            int[] left = new int[elems.Length];
            JSystem.Arraycopy(elems, 0, left, 0, elems.Length);
            int[] times = new int[elems.Length];
            // First pass: each nonzero element gets |amount|/power slots, with a minimum of one.
            // Its remainder then moves toward zero by that much and is clamped so it never crosses
            // zero. For example, amount 25 with power 10 gets 2 slots and a remainder of 5.
            // Elements with amount zero get no slots.
            for (int i = 0; i < times.Length; i++) {
                if (left[i] == 0) {
                    continue;
                }
                times[i] = ClampMin(JMath.Abs(elems[i]) / power, 1);
                loop -= times[i];
                if (left[i] > 0) {
                    left[i] = ClampMin(left[i] - power * times[i], 0);
                    continue;
                }
                left[i] = ClampMax(left[i] + power * times[i], 0);
            }
            // Runs only if budget is left after the first pass. Each round gives one more slot to
            // the element with the largest remaining magnitude, the first one on ties, and the
            // loop ends once every remainder is zero. In the running example, the remainder of 5
            // gets a third slot and drops to 0.
            while (loop > 0) {
                int maxIndex = GetMaxAbsIndex(left);
                if (left[maxIndex] == 0) {
                    break;
                }
                times[maxIndex]++;
                if (left[maxIndex] > 0) {
                    left[maxIndex] = ClampMin(left[maxIndex] - power, 0);
                } else {
                    left[maxIndex] = ClampMax(left[maxIndex] + power, 0);
                }
            }
            int[][][] list = new int[elems.Length][][];
            // Restores the full amounts into left, so the slots divide the real amount rather than
            // the remainder.
            JSystem.Arraycopy(elems, 0, left, 0, elems.Length);
            for (int i = 0; i < left.Length; i++) {
                list[i] = JTool.MakeArray<int[][]>(new int[] {
                    times[i],
                    3
                });
                if (list[i].Length == 0) {
                    continue;
                }
                // Splits the amount evenly, truncating toward zero, then hands out the rest one
                // unit per slot starting from the first slot. The slots therefore sum exactly to
                // the amount: 10 over 3 slots gives 4,3,3, and -10 gives -4,-3,-3.
                power = left[i] / list[i].Length;
                for (int j = 0; j < list[i].Length; j++) {
                    list[i][j][0] = i;
                    list[i][j][1] = power;
                    left[i] -= power;
                }
                if (left[i] == 0) {
                    continue;
                }
                power = left[i] > 0 ? 1 : -1;
                int index = 0;
                while (left[i] != 0) {
                    list[i][index][1] += power;
                    left[i] -= power;
                    index = (index + 1) % list[i].Length;
                }
            }
            // Flattens every element's slots into one list, grouped by element, before the
            // shuffle.
            trialTask_ = new FastVector();
            for (int i = 0; i < list.Length; i++) {
                for (int j = 0; j < list[i].Length; j++) {
                    trialTask_.AddElement(list[i][j]);
                }
            }
            // Swaps each position with an index drawn from Random over the whole list, which mixes
            // the elements' slots.
            for (int i = 0; i < trialTask_.elementCount; i++) {
                int index = Random(trialTask_.elementCount);
                object tmp = trialTask_.elementData[i];
                trialTask_.elementData[i] = trialTask_.elementData[index];
                trialTask_.elementData[index] = tmp;
            }
            // Every slot lasts 60 (3000/50). trialMaxTime_ becomes the total, so GetTrialRatio
            // measures trialTime_ against the whole ingredient; for example, 7 slots give 420.
            CYCLE = CYCLE / 50;
            for (int i = 0; i < trialTask_.elementCount; i++) {
                int[] now1 = (int[]) trialTask_.elementData[i];
                now1[2] = CYCLE;
            }
            trialMaxTime_ = CYCLE * trialTask_.elementCount;
            return true;
        }
        /// <summary>
        /// Returns overall trial progress from 0 to 99. Each recipe slot in both content groups is
        /// one equal band. Entries before the current one whose array holds a single value count as
        /// done, and the current band is filled in by trialTime_/trialMaxTime_. For example, with 4
        /// slots and one done the band is 24 to 49, so trialTime_ 30 of 60 gives 24 + 12 = 36. Both
        /// bounds are capped at 99, so the result never reaches 100.
        /// </summary>
        public int GetTrialRatio() {
            int SUM = trialRecipe_.contents_[0].Length + trialRecipe_.contents_[1].Length;
            int done = 0;
            for (int i = 0; i < trialIngredientProgress_; i++) {
                int[] now = (int[]) trialIngredients_.elementData[i];
                if (now.Length == 1) {
                    done++;
                }
            }
            int ret = ClampMax(done * 99 / SUM, 99);
            int ret1 = ClampMax((done + 1) * 99 / SUM, 99);
            // Interpolation is skipped while no time span is set, so this step never divides by
            // zero.
            if (trialMaxTime_ > 0) {
                int wid = ret1 - ret;
                ret += Clamp(trialTime_ * wid / trialMaxTime_, 0, wid);
            }
            return ret;
        }
        /// <summary>
        /// Picks the staff member with the highest sum of status_[1], [2] and [3]; ties keep the
        /// earlier one. Returns that character's id_, not its position in the list, or -1 when
        /// trialStaves_ is empty.
        /// </summary>
        public int GetTrialTalker() {
            int idx = -1;
            int max = 0;
            for (int i = 0; i < trialStaves_.elementCount; i++) {
                data.Character staff = apdat_.characters_[((JInteger) trialStaves_.elementData[i]).IntValue()];
                int val = staff.status_[1] + staff.status_[2] + staff.status_[3];
                if (val > max || idx == -1) {
                    idx = staff.id_;
                    max = val;
                    continue;
                }
            }
            return idx;
        }
        /// <summary>
        /// Ends the trial. Each assigned staff member that SearchHuman still finds has its
        /// trialRoom_ cleared and ClearScript called. Only then are the recipe and the ingredient
        /// and staff lists reset, because the staff list must be walked before it is replaced.
        /// </summary>
        public void TrialCookFinish() {
            for (int i = 0; i < trialStaves_.elementCount; i++) {
                int cid = ((JInteger) trialStaves_.elementData[i]).IntValue();
                game.Human sh = SearchHuman(cid);
                if (sh != null) {
                    sh.trialRoom_ = null;
                    sh.ClearScript();
                }
            }
            trialRecipe_ = null;
            this.trialIngredients_ = new FastVector();
            trialStaves_ = new FastVector();
        }
        /// <summary>
        /// Compares the price with the first value of save_.lngs; zero or negative prices always
        /// pass.
        /// </summary>
        public bool CheckMoney(int price) {
            if (price <= 0) {
                return true;
            }
            if (price <= save_.lngs[0]) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Weighted sum with flavor at 1.5x, taste and texture at 1x and look at 0.1x, each term
        /// truncated, then one quality step per 30 points starting from 1. For example, 30, 20, 10,
        /// 50 gives 30+30+10+5 = 75, so quality 3.
        /// </summary>
        public static int GetQuality(int taste, int flavor, int texture, int look) {
            int rank = taste * 100 / 100 + flavor * 150 / 100 + texture * 100 / 100 + look * 10 / 100;
            return 1 + (rank / 30);
        }
        /// <summary>
        /// Base 40 plus taste at 0.8x, flavor 0.1x, texture 0.25x and look 1.5x, each term
        /// truncated; for example, 30, 20, 10, 50 gives 40+24+2+2+75 = 143.
        /// </summary>
        public static int GetValue(int taste, int flavor, int texture, int look) {
            return 40 + taste * 80 / 100 + flavor * 10 / 100 + texture * 25 / 100 + look * 150 / 100;
        }
        /// <summary>
        /// Scores the whole staves_ list on status_[1]. Sorted highest first, the first four count
        /// at 100%, 80%, 30% and 20%, every later one at 10%, and the total is divided by 5. For
        /// example, 50, 40, 30 gives 50+32+9 = 91, then 18.
        /// </summary>
        public int GetDevelopPower() {
            data.Character[] charas = new data.Character[staves_.elementCount];
            for (int i = 0; i < charas.Length; i++) {
                charas[i] = (data.Character) staves_.elementData[i];
            }
            // Bubble sort, highest first by status_[1], on a local copy, so staves_ keeps its
            // order.
            for (int i = 0; i < charas.Length - 1; i++) {
                for (int j = charas.Length - 1; j > i; j--) {
                    if (charas[j - 1].status_[1] < charas[j].status_[1]) {
                        data.Character tmp = charas[j];
                        charas[j] = charas[j - 1];
                        charas[j - 1] = tmp;
                    }
                }
            }
            int rank = 0;
            for (int i = 0; i < charas.Length; i++) {
                int rate;
                if (i == 0) {
                    rate = 50 + 50;
                } else if (i == 1) {
                    rate = 80;
                } else if (i == 2) {
                    rate = 30;
                } else if (i == 3) {
                    rate = 20;
                } else {
                    rate = 10;
                }
                rank += charas[i].status_[1] * rate / 100;
            }
            rank /= 5;
            return rank;
        }
        /// <summary>
        /// Scores the characters whose characters_ indexes are in list, on status_[1]: the best
        /// counts fully, the second at half, all others at a quarter, with no final division. For
        /// example, 60, 40, 20, 20 gives 60+20+5+5 = 90. getDevelopTechnic_tmp is a shared buffer
        /// filled in place, so it must be at least as long as list and calls must not overlap.
        /// </summary>
        public int GetDevelopTechnic(FastVector list) {
            data.Character[] charas = getDevelopTechnic_tmp;
            for (int i = 0; i < list.elementCount; i++) {
                charas[i] = characters_[((JInteger) list.elementData[i]).IntValue()];
            }
            int ms = list.elementCount;
            for (int i = 0; i < ms - 1; i++) {
                for (int j = ms - 1; j > i; j--) {
                    if (charas[j - 1].status_[1] < charas[j].status_[1]) {
                        data.Character tmp = charas[j];
                        charas[j] = charas[j - 1];
                        charas[j - 1] = tmp;
                    }
                }
            }
            int rank = 0;
            for (int i = 0; i < ms; i++) {
                int rate;
                if (i == 0) {
                    rate = 50 + 50;
                } else if (i == 1) {
                    rate = 50;
                } else {
                    rate = 25;
                }
                rank += charas[i].status_[1] * rate / 100;
            }
            return rank;
        }
        /// <summary>
        /// Same ranking and weights as GetDevelopTechnic on status_[1], using its own buffer,
        /// getCookPower_tmp.
        /// </summary>
        public int GetCookPower(FastVector list) {
            data.Character[] charas = getCookPower_tmp;
            for (int i = 0; i < list.elementCount; i++) {
                charas[i] = characters_[((JInteger) list.elementData[i]).IntValue()];
            }
            int ms = list.elementCount;
            for (int i = 0; i < ms - 1; i++) {
                for (int j = ms - 1; j > i; j--) {
                    if (charas[j - 1].status_[1] < charas[j].status_[1]) {
                        data.Character tmp = charas[j];
                        charas[j] = charas[j - 1];
                        charas[j - 1] = tmp;
                    }
                }
            }
            int rank = 0;
            for (int i = 0; i < ms; i++) {
                int rate;
                if (i == 0) {
                    rate = 50 + 50;
                } else if (i == 1) {
                    rate = 50;
                } else {
                    rate = 25;
                }
                rank += charas[i].status_[1] * rate / 100;
            }
            return rank;
        }
        /// <summary>
        /// Same scheme as GetDevelopTechnic, but sorted and weighted by status_[2], in
        /// getJudgePower_tmp.
        /// </summary>
        public int GetJudgePower(FastVector list) {
            data.Character[] charas = getJudgePower_tmp;
            for (int i = 0; i < list.elementCount; i++) {
                charas[i] = characters_[((JInteger) list.elementData[i]).IntValue()];
            }
            int ms = list.elementCount;
            for (int i = 0; i < ms - 1; i++) {
                for (int j = ms - 1; j > i; j--) {
                    if (charas[j - 1].status_[2] < charas[j].status_[2]) {
                        data.Character tmp = charas[j];
                        charas[j] = charas[j - 1];
                        charas[j - 1] = tmp;
                    }
                }
            }
            int rank = 0;
            for (int i = 0; i < ms; i++) {
                int rate;
                if (i == 0) {
                    rate = 50 + 50;
                } else if (i == 1) {
                    rate = 50;
                } else {
                    rate = 25;
                }
                rank += charas[i].status_[2] * rate / 100;
            }
            return rank;
        }
        /// <summary>
        /// Same scheme as GetDevelopTechnic, but sorted and weighted by status_[3], in
        /// getTalkPower_tmp.
        /// </summary>
        public int GetTalkPower(FastVector list) {
            data.Character[] charas = getTalkPower_tmp;
            for (int i = 0; i < list.elementCount; i++) {
                charas[i] = characters_[((JInteger) list.elementData[i]).IntValue()];
            }
            int ms = list.elementCount;
            for (int i = 0; i < ms - 1; i++) {
                for (int j = ms - 1; j > i; j--) {
                    if (charas[j - 1].status_[3] < charas[j].status_[3]) {
                        data.Character tmp = charas[j];
                        charas[j] = charas[j - 1];
                        charas[j - 1] = tmp;
                    }
                }
            }
            int rank = 0;
            for (int i = 0; i < ms; i++) {
                int rate;
                if (i == 0) {
                    rate = 50 + 50;
                } else if (i == 1) {
                    rate = 50;
                } else {
                    rate = 25;
                }
                rank += charas[i].status_[3] * rate / 100;
            }
            return rank;
        }
        /// <summary>
        /// Turns a rank and a technique value into a point on a scale, then reads two eased values
        /// from DEVELOP_PARAM. Returns getDevelopRatio_tmp as {value from p[2] toward p[4], value
        /// from p[3] toward p[5], row index}. The array is shared, so copy it before the next call.
        /// </summary>
        public int[] GetDevelopRatio(int developRank, int tech) {
            // point starts 100 below zero per rank. Each DEVBASE band fully passed adds 100, and
            // the band that contains tech adds its position from 0 to 99. For example, rank 0 with
            // bands ending at 100 and 300 and tech 200 gives -100 + 100 + 50 = 50. Technique past
            // the last boundary gains 100 for every band.
            int point = -100 * (developRank + 1);
            for (int i = -1; i < DEVBASE.Length - 1; i++) {
                int left = 0;
                int right = DEVBASE[i + 1];
                if (i != -1) {
                    left = DEVBASE[i];
                }
                if (tech < right) {
                    point += ((tech - left) * 100 / (right - left));
                    break;
                }
                point += 100;
            }
            int[] data = getDevelopRatio_tmp;
            // Rows are checked in order, and the first whose upper bound p[1] exceeds point wins,
            // so rows must be ascending by p[1]. point is shifted to start at p[0], and
            // Graph.Easing gets the span p[1]-p[0] and that offset.
            for (int i = 0; i < DEVELOP_PARAM.Length; i++) {
                int[] p = DEVELOP_PARAM[i];
                if (point < p[1]) {
                    point -= p[0];
                    data[0] = Graph.Easing(p[2], p[4], p[1] - p[0], point, 0);
                    data[1] = Graph.Easing(p[3], p[5], p[1] - p[0], point, 0);
                    data[2] = i;
                    return data;
                }
            }
            // A point at or beyond every row's bound takes the last row's end values unchanged.
            int index = DEVELOP_PARAM.Length - 1;
            data[0] = DEVELOP_PARAM[index][4];
            data[1] = DEVELOP_PARAM[index][5];
            data[2] = index;
            return getDevelopRatio_tmp;
        }
        /// <summary>
        /// Uses only the row index, data[2]; GetDevelopComment uses the same index to pick
        /// DEVELOP_COMMENT text, so that array needs an entry for each DEVELOP_PARAM row.
        /// </summary>
        public int GetDevelopRank(int developRank, int tech) {
            int[] data = GetDevelopRatio(developRank, tech);
            return data[2];
        }
        public string GetDevelopComment(int developRank, int tech) {
            int[] data = GetDevelopRatio(developRank, tech);
            return DEVELOP_COMMENT[data[2]];
        }
        /// <summary>
        /// In these index searches the first index wins on ties because the comparison is strict,
        /// and an empty array gives -1. The Abs variants compare magnitudes, which
        /// NextTrialRecipeProgress relies on for signed remainders.
        /// </summary>
        public static int GetMinIndex(int[] list) {
            int minIndex = -1;
            for (int i = 0; i < list.Length; i++) {
                if (minIndex == -1 || list[minIndex] > list[i]) {
                    minIndex = i;
                }
            }
            return minIndex;
        }
        public static int GetMaxIndex(int[] list) {
            int maxIndex = -1;
            for (int i = 0; i < list.Length; i++) {
                if (maxIndex == -1 || list[maxIndex] < list[i]) {
                    maxIndex = i;
                }
            }
            return maxIndex;
        }
        public static int GetMinAbsIndex(int[] list) {
            int minIndex = -1;
            for (int i = 0; i < list.Length; i++) {
                if (minIndex == -1 || JMath.Abs(list[minIndex]) > JMath.Abs(list[i])) {
                    minIndex = i;
                }
            }
            return minIndex;
        }
        public static int GetMaxAbsIndex(int[] list) {
            int maxIndex = -1;
            for (int i = 0; i < list.Length; i++) {
                if (maxIndex == -1 || JMath.Abs(list[maxIndex]) < JMath.Abs(list[i])) {
                    maxIndex = i;
                }
            }
            return maxIndex;
        }
        /// <summary>
        /// Copies all of list to the start of a fresh zero-filled array, so newLength should be at
        /// least list.Length.
        /// </summary>
        public static int[] ExpandArray(int[] list, int newLength) {
            int[] ret = new int[newLength];
            JSystem.Arraycopy(list, 0, ret, 0, list.Length);
            return ret;
        }
        /// <summary>
        /// Parses comma-separated integers. GetInt2Array splits groups on "&amp;" and GetInt3Array
        /// splits on "@" first, so "1,2&amp;3@4" becomes {{{1,2},{3}},{{4}}}.
        /// </summary>
        public static int[] GetIntArray(string src) {
            string[] ss = StringUtil.Split(src, ",");
            int[] ret = new int[ss.Length];
            for (int i = 0; i < ret.Length; i++) {
                ret[i] = JInteger.ParseInt(ss[i]);
            }
            return ret;
        }
        public static int[][] GetInt2Array(string src) {
            string[] ss = StringUtil.Split(src, "&");
            int[][] ret = new int[ss.Length][];
            for (int i = 0; i < ret.Length; i++) {
                ret[i] = GetIntArray(ss[i]);
            }
            return ret;
        }
        public static int[][][] GetInt3Array(string src) {
            string[] ss = StringUtil.Split(src, "@");
            int[][][] ret = new int[ss.Length][][];
            for (int i = 0; i < ret.Length; i++) {
                ret[i] = GetInt2Array(ss[i]);
            }
            return ret;
        }
        /// <summary>
        /// Writes a count with StreamUtil.WriteInt, then one byte per value, 1 for true and 0 for
        /// false; SbyteArrayToBoolean reads the same layout.
        /// </summary>
        public byte[] BooleanToByteArray(bool[] bools) {
            java.io.ByteArrayOutputStream baos = new java.io.ByteArrayOutputStream();
            StreamUtil.WriteInt(baos, bools.Length);
            for (int i = 0; i < bools.Length; i++) {
                StreamUtil.WriteByte(baos, (sbyte) (bools[i] ? 1 : 0));
            }
            byte[] ret = baos.ToByteArray();
            baos.Close();
            return ret;
        }
        public bool[] SbyteArrayToBoolean(byte[] src) {
            return SbyteArrayToBoolean(src, -1);
        }
        /// <summary>
        /// A size of -1 takes the stored count. Otherwise the result has exactly size entries, at
        /// most the smaller of size and the stored count are read, and the rest stay false. Any
        /// byte other than 1 reads as false.
        /// </summary>
        public bool[] SbyteArrayToBoolean(byte[] src, int size) {
            java.io.ByteArrayInputStream bais = new java.io.ByteArrayInputStream(src);
            int tsize = StreamUtil.ReadInt(bais);
            if (size == -1) {
                size = tsize;
            }
            bool[] ret = new bool[size];
            for (int i = 0; i < tsize && i < ret.Length; i++) {
                ret[i] = StreamUtil.ReadByte(bais) == 1;
            }
            bais.Close();
            return ret;
        }
        /// <summary>
        /// Same layout as BooleanToByteArray, with each value written by StreamUtil.WriteInt.
        /// SbyteArrayToInt reverses it, padding with zeros or truncating when a size is given.
        /// </summary>
        public byte[] IntToByteArray(int[] ints) {
            java.io.ByteArrayOutputStream baos = new java.io.ByteArrayOutputStream();
            StreamUtil.WriteInt(baos, ints.Length);
            for (int i = 0; i < ints.Length; i++) {
                StreamUtil.WriteInt(baos, ints[i]);
            }
            byte[] ret = baos.ToByteArray();
            baos.Close();
            return ret;
        }
        public int[] SbyteArrayToInt(byte[] src) {
            return SbyteArrayToInt(src, -1);
        }
        public int[] SbyteArrayToInt(byte[] src, int size) {
            java.io.ByteArrayInputStream bais = new java.io.ByteArrayInputStream(src);
            int tsize = StreamUtil.ReadInt(bais);
            if (size == -1) {
                size = tsize;
            }
            int[] ret = new int[size];
            for (int i = 0; i < tsize && i < ret.Length; i++) {
                ret[i] = StreamUtil.ReadInt(bais);
            }
            bais.Close();
            return ret;
        }
        /// <summary>
        /// Unboxes a list of JInteger values; an element of any other type fails the cast.
        /// </summary>
        public int[] IntegerFastVectorToIntAry(bririlin.unity.util.FastVector ary) {
            int[] ret = new int[ary.elementCount];
            for (int i = 0; i < ret.Length; i++) {
                ret[i] = ((JInteger) ary.elementData[i]).IntValue();
            }
            return ret;
        }
        /// <summary>
        /// Counts 20 frames per second, so one frame is 50 ms; for example, 30 frames gives 1500.
        /// </summary>
        public int FrameToMilliSecond(int frame) {
            return 1000 * frame / 20;
        }
        public void DrawWindow(Graphics g, int width, int height, int top, string title) {
            DrawWindow(g, width, height, top, title, 120);
        }
        /// <summary>
        /// Draws a titled window centered on a 240 by 240 area and shifted down by top. The first
        /// 20 pixels of height, plus 4 added above, form the title bar, and the body fills the
        /// rest. For example, width 200, height 100, top 0 gives x 20, a bar starting at y 64, and
        /// a body at y 86 with height 84. center is the x used for the title text, 120 by default.
        /// </summary>
        public void DrawWindow(Graphics g, int width, int height, int top, string title, int center) {
            title = Language.TranslateSoftLabel(title);
            // When the title has a space, only the part before the last space is translated, and
            // the rest, space included, is kept whenever a translation differs.
            int index = title.LastIndexOf(' ');
            if (index != -1) {
                string dst = StringEx.SubstringJ(title, 0, index);
                string tra = Language.TranslateText(dst, true);
                if (dst != tra) {
                    title = tra + StringEx.SubstringJ(title, index);
                }
            }
            int SCR_WIDTH = 240;
            int SCR_HEIGHT = 240;
            int x = (SCR_WIDTH - width) / 2;
            int y = (SCR_HEIGHT - height) / 2 + top;
            // Adds 4 pixels on top before the size check.
            height += 4;
            y -= 4;
            if (width <= 0 || height <= 0) {
                return;
            }
            g.SetColor(Graphics.GetColorOfRGB(23, 19, 15));
            g.FillRect(x - 1, y - 2, width + 2, 22f);
            // Stretches sprite frame seb[33] to the window width as the bar's face; a maxHeight of
            // -1 keeps its own height.
            DrawSeb(g, x, y - 2, resCom_.seb[33], resCom_.img, 0, ZSCALE, ZSCALE, width, -1);
            g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
            g.DrawString(title, (float)center, y + 5, 2);
            y += 20;
            height -= 20;
            if (height <= 0) {
                return;
            }
            // Body: a dark outline, a light gray fill, then two lighter inner borders, each drawn
            // only while it still has a positive size.
            g.SetColor(Graphics.GetColorOfRGB(0x33, 0x33, 0x33));
            g.DrawRect(x - 1, y, width + 1, height);
            g.SetColor(Graphics.GetColorOfRGB(217, 217, 217));
            g.FillRect(x, y, width, height);
            g.SetColor(Graphics.GetColorOfRGB(172, 0xCA, 0xE1));
            if (width - 1 > 0 && height - 1 > 0) {
                g.DrawRect(x, y, width - 1, height - 1);
            }
            g.SetColor(Graphics.GetColorOfRGB(200, 226, 0xFF));
            if (width - 2 - 1 > 0 && height - 2 - 1 > 0) {
                g.DrawRect(x + 1, y + 1, width - 2 - 1, height - 2 - 1);
            }
        }
        /// <summary>
        /// With no offset, frames 0 to 3 of seb[36] are used for the corners.
        /// </summary>
        public void DrawBox(Graphics g, int BoxX1, int BoxY1, int BoxX2, int BoxY2) {
            DrawBox(g, BoxX1, BoxY1, BoxX2, BoxY2, 0);
        }
        // 指定オフセット
        public void DrawBox(Graphics g, int BoxX1, int BoxY1, int BoxX2, int BoxY2, int head) {
            // Boxes 6 pixels or less in either direction are not drawn, because the four nested
            // outlines need that much room. Corner frames head, head+1, head+2 and head+3 go to
            // the top-left, top-right, bottom-right and bottom-left corners, so head must point at
            // four consecutive frames.
            int w = BoxX2 - BoxX1;
            int h = BoxY2 - BoxY1;
            if (w - 6 <= 0 || h - 6 <= 0) {
                return;
            }
            g.SetColor(Graphics.GetColorOfRGB(244, 217, 226));
            g.FillRect(BoxX1, BoxY1, w, h);
            g.SetColor(Graphics.GetColorOfRGB(0xf7, 108, 125));
            g.DrawRect2(BoxX1, BoxY1, w, h);
            g.DrawRect2(BoxX1 + 1, BoxY1 + 1, w - 2, h - 2);
            g.SetColor(Graphics.GetColorOfRGB(217, 201, 107));
            g.DrawRect2(BoxX1 + 2, BoxY1 + 2, w - 4, h - 4);
            g.DrawRect2(BoxX1 + 3, BoxY1 + 3, w - 6, h - 6);

            resCom_.seb[36].DrawFrame(g, BoxX1, BoxY1, resCom_.img, head, -1);
            resCom_.seb[36].DrawFrame(g, BoxX2, BoxY1, resCom_.img, head + 1, -1);
            resCom_.seb[36].DrawFrame(g, BoxX2, BoxY2, resCom_.img, head + 2, -1);
            resCom_.seb[36].DrawFrame(g, BoxX1, BoxY2, resCom_.img, head + 3, -1);
        }
        /// <summary>
        /// Fills the rounded rectangle in the second color, then again one pixel inset in the
        /// first, leaving a 1-pixel border of (r1,g1,b1).
        /// </summary>
        public void DrawFillArcRect(Graphics g, int x, int y, int w, int h, int r
                , int r0, int g0, int b0
                , int r1, int g1, int b1) {

            g.SetColor(Graphics.GetColorOfRGB(r1, g1, b1));
            g.FillRoundRect(x, y, w, h, r);
            g.SetColor(Graphics.GetColorOfRGB(r0, g0, b0));
            g.FillRoundRect(x + 1, y + 1, w - 2, h - 2, r);
        }
        /// <summary>
        /// colors needs four RGB rows: [0] for the outer outline, [2] for the top and left edges,
        /// [3] for the bottom and right edges and [1] for the interior. Each layer shrinks the box
        /// by one pixel per side, so the fill is width-4 by height-4.
        /// </summary>
        public void Draw3DBox(Graphics g, int offset_x, int offset_y, int width, int height, int[][] colors) {
            int x = offset_x, y = offset_y, w = width, h = height;
            g.SetColor(Graphics.GetColorOfRGB(colors[0][0], colors[0][1], colors[0][2]));
            g.DrawRect(x, y, w - 1, h - 1);
            x++; y++; w -= 2; h -= 2;
            g.SetColor(Graphics.GetColorOfRGB(colors[2][0], colors[2][1], colors[2][2]));
            g.DrawLine(x, y, x + w - 1, y, 1);
            g.DrawLine(x, y + 1, x, y + h - 2, 1);
            g.SetColor(Graphics.GetColorOfRGB(colors[3][0], colors[3][1], colors[3][2]));
            g.DrawLine(x, y + h - 1, x + w - 1, y + h - 1, 1);
            g.DrawLine(x + w - 1, y + 1, x + w - 1, y + h - 2, 1);
            x++; y++; w -= 2; h -= 2;
            g.SetColor(Graphics.GetColorOfRGB(colors[1][0], colors[1][1], colors[1][2]));
            g.FillRect(x, y, w, h);
        }
        /// <summary>
        /// Compares references with FormManager's current top form.
        /// </summary>
        public bool IsTopForm(FormBase formBase) {
            form.FormManager formManager = form.FormManager.GetInstance();
            return formBase == formManager.GetTopForm();
        }
        public int[] DrawSeb(Graphics g, int x, int y, bririlin.unity.ui.Seb seb, Image[] imgs, int frame, int w1000, int h1000) {
            return DrawSeb(g, x, y, seb, imgs, frame, w1000, h1000, -1, -1);
        }
        /// <summary>
        /// Draws each sprite of a Seb frame scaled by w1000 and h1000 in units of ZSCALE. Both are
        /// clamped to 0..ZSCALE, so this only shrinks, and either at 0 draws nothing and returns x,
        /// y, 0, 0. A null g only measures. The shared drawSeb_tmp is returned; with one sprite
        /// drawn it holds that sprite's top-left corner and drawn size, and it must be copied
        /// before the next call.
        /// </summary>
        public int[] DrawSeb(Graphics g, int x, int y, bririlin.unity.ui.Seb seb, Image[] imgs, int frame, int w1000, int h1000, int maxWidth, int maxHeight) {
            drawSeb_tmp[0] = x;
            drawSeb_tmp[1] = y;
            drawSeb_tmp[2] = 0;
            drawSeb_tmp[3] = 0;
            w1000 = Clamp(w1000, 0, ZSCALE);
            h1000 = Clamp(h1000, 0, ZSCALE);
            if (w1000 <= 0 || h1000 <= 0) {
                return drawSeb_tmp;
            }
            int pc = 0;
            // Sprite rows: [1] is the image index (negative means skip), [2] and [3] the source
            // position, [4] and [5] the size, and [6] and [7] the offset from x,y.
            foreach (int[] ts in seb.GetSprites(frame)) {
                if (ts[1] < 0) {
                    continue;
                }
                int maxW = maxWidth;
                int maxH = maxHeight;
                // A maxWidth or maxHeight of -1 keeps the sprite's own size; any other value
                // replaces it, which lets DrawWindow stretch its bar to any width.
                if (maxW == -1) {
                    maxW = ts[4];
                }
                if (maxH == -1) {
                    maxH = ts[5];
                }
                Image image = imgs[ts[1]];
                // Scales the size minus one and adds one back, so full scale gives exactly maxW
                // and any positive scale gives at least 1 pixel.
                int w = (maxW - 1) * w1000 / ZSCALE;
                int h = (maxH - 1) * h1000 / ZSCALE;
                if (w1000 > 0) {
                    w++;
                }
                if (h1000 > 0) {
                    h++;
                }
                if (g != null) {
                    // Targets larger than the sprite are stretched from its full source area;
                    // otherwise the source is cropped to w by h without scaling.
                    if (ts[4] < w || ts[5] < h) {
                        g.DrawScaledImage(image, x + ts[6], y + ts[7], w, h, ts[2], ts[3], ClampMax(w, ts[4]), ClampMax(h, ts[5]));
                    } else {
                        g.DrawImage(image, x + ts[6], y + ts[7], ts[2], ts[3], w, h);
                    }
                }
                int mx = x + ts[6] + w;
                if (drawSeb_tmp[0] < mx) {
                    drawSeb_tmp[0] = mx;
                }
                int my = y + ts[7] + h;
                if (drawSeb_tmp[1] < my) {
                    drawSeb_tmp[1] = my;
                }

                int mx1 = x + ts[6];
                int my1 = y + ts[7];
                if (pc == 0) {
                    drawSeb_tmp[0] = mx1;
                    drawSeb_tmp[1] = my1;
                    drawSeb_tmp[2] = w;
                    drawSeb_tmp[3] = h;
                } else {
                    if (mx1 < drawSeb_tmp[0]) {
                        drawSeb_tmp[0] = mx1;
                    }
                    if (my1 < drawSeb_tmp[1]) {
                        drawSeb_tmp[1] = my1;
                    }
                    if (w > drawSeb_tmp[2]) {
                        drawSeb_tmp[2] = w;
                    }
                    if (h > drawSeb_tmp[3]) {
                        drawSeb_tmp[3] = h;
                    }
                }
                pc++;
            }
            return drawSeb_tmp;
        }
        /// <summary>
        /// Draws each sprite shifted ucnt sprite widths to the right within its image, as cells
        /// laid side by side. If that cell would not end strictly before the image's right edge,
        /// the base cell is drawn instead. Negative image indexes are not skipped here.
        /// </summary>
        public void DrawSebU(Graphics g, int x, int y, bririlin.unity.ui.Seb seb, Image[] imgs, int frame, int ucnt) {
            foreach (int[] ts in seb.GetSprites(frame)) {
                Image image = imgs[ts[1]];
                if (ts[2] + ucnt * ts[4] + ts[4] < image.GetWidth()) {
                    g.DrawImage(image, x + ts[6], y + ts[7], ts[2] + ucnt * ts[4], ts[3], ts[4], ts[5]);
                } else {
                    g.DrawImage(image, x + ts[6], y + ts[7], ts[2], ts[3], ts[4], ts[5]);
                }
            }
        }
        /// <summary>
        /// Same horizontal shift as the other DrawSebU, but for a single layer of the frame.
        /// </summary>
        public void DrawSebU(Graphics g, int x, int y, bririlin.unity.ui.Seb seb, Image[] imgs, int frame, int layer, int ucnt) {
            int[] ts = seb.GetSprite(frame, layer);
            Image image = imgs[ts[1]];
            if (ts[2] + ucnt * ts[4] + ts[4] < image.GetWidth()) {
                g.DrawImage(image, x + ts[6], y + ts[7], ts[2] + ucnt * ts[4], ts[3], ts[4], ts[5]);
            } else {
                g.DrawImage(image, x + ts[6], y + ts[7], ts[2], ts[3], ts[4], ts[5]);
            }
        }
        /// <summary>
        /// Vertical counterpart of DrawSebU: the source moves down by vcnt sprite heights, falling
        /// back to the base cell when it would reach the image's bottom.
        /// </summary>
        public void DrawSebV(Graphics g, int x, int y, bririlin.unity.ui.Seb seb, Image[] imgs, int frame, int vcnt) {
            foreach (int[] ts in seb.GetSprites(frame)) {
                Image image = imgs[ts[1]];
                if (ts[3] + vcnt * ts[5] + ts[5] < image.GetHeight()) {
                    g.DrawImage(image, x + ts[6], y + ts[7], ts[2], ts[3] + vcnt * ts[5], ts[4], ts[5]);
                } else {
                    g.DrawImage(image, x + ts[6], y + ts[7], ts[2], ts[3], ts[4], ts[5]);
                }
            }
        }
        /// <summary>
        /// Draws every sprite of a frame from one image, using the image index only to skip
        /// negative rows.
        /// </summary>
        public void DrawSeb(Graphics g, int x, int y, bririlin.unity.ui.Seb seb, Image img, int frame) {
            foreach (int[] ts in seb.GetSprites(frame)) {
                if (ts[1] < 0) {
                    continue;
                }
                g.DrawImage(img, x + ts[6], y + ts[7], ts[2], ts[3], ts[4], ts[5]);
            }
        }
        /// <summary>
        /// Mirrors placement around x, so each sprite's right edge lands at x minus its offset,
        /// while the source area is drawn as in DrawSeb.
        /// </summary>
        public void DrawSebReverse(Graphics g, int x, int y, bririlin.unity.ui.Seb seb, int frame, Image[] imgs) {
            foreach (int[] ts in seb.GetSprites(frame)) {
                if (ts[1] < 0) {
                    continue;
                }
                g.DrawImage(imgs[ts[1]], x - ts[6] - ts[4], y + ts[7], ts[2], ts[3], ts[4], ts[5]);
            }
        }
        public bool IsPushSoftLabel(int softlabel) {
            return IsPushSoftLabel(softlabel, 0);
        }
        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the result is true in three cases: the left soft
        /// label matches softLabels_[softlabel] and its key pulses, the right label matches and its
        /// key pulses, or key itself pulses.
        /// </summary>
        public bool IsPushSoftLabel(int softlabel, int key) {
            string labelL = canvas_.GetSoftLabelL();
            string labelR = canvas_.GetSoftLabelR();
            if (labelL.Equals(softLabels_[softlabel]) && canvas_.CheckKeyPulse(2097152) || canvas_.CheckKeyPulse(key)) {
                return true;
            }
            if (labelR.Equals(softLabels_[softlabel]) && canvas_.CheckKeyPulse(4194304) || canvas_.CheckKeyPulse(key)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The upper bound is applied first, so when min exceeds max the result is min; for
        /// example, Clamp(5, 10, 3) returns 10.
        /// </summary>
        public static int Clamp(int val, int min, int max) {
            if (val > max) {
                val = max;
            }
            if (val < min) {
                val = min;
            }
            return val;
        }

        public static float Clamp(float val, float min, float max) {
            if (val > max) {
                val = max;
            }
            if (val < min) {
                val = min;
            }
            return val;
        }

        public static long Clamp(long val, long min, long max) {
            if (val > max) {
                val = max;
            }
            if (val < min) {
                val = min;
            }
            return val;
        }

        /// <summary>
        /// One-sided bounds: ClampMin raises a value to min and ClampMax lowers it to max, with the
        /// same rule for int, long and float.
        /// </summary>
        public static int ClampMin(int val, int min) {
            if (val < min) {
                return min;
            }
            return val;
        }

        public static int ClampMax(int val, int max) {
            if (val > max) {
                return max;
            }
            return val;
        }

        public static long ClampMin(long val, long min) {
            if (val < min) {
                return min;
            }
            return val;
        }

        public static long ClampMax(long val, long max) {
            if (val > max) {
                return max;
            }
            return val;
        }

        public static float ClampMin(float val, float min) {
            if (val < min) {
                return min;
            }
            return val;
        }

        public static float ClampMax(float val, float max) {
            if (val > max) {
                return max;
            }
            return val;
        }

        public static int Max(int v1, int v2) {
            if (v1 < v2) {
                return v2;
            }
            return v1;
        }

        public static int Min(int v1, int v2) {
            if (v1 < v2) {
                return v1;
            }
            return v2;
        }

        /// <summary>
        /// Inserts a comma every three digits counting from the right and restores the sign
        /// afterward; for example, -1234567 gives "-1,234,567".
        /// </summary>
        public static string CommaSeparate(long value) {
            bool requireMinus = value < 0L;
            if (requireMinus) value = -value;
            string @string = "" + value;
            string separated = "";
            int chikuno = 0;
            for (int i = StringEx.Length(@string) - 1; i >= 0; i--) {
                // chikuno counts the digits already placed, so a comma goes in before the 4th, 7th
                // and later digits from the right.
                if (chikuno > 0 && chikuno % 3 == 0) {
                    separated = ',' + separated;
                }
                separated = StringEx.CharAt(@string, i) + separated;
                chikuno++;
            }
            if (requireMinus) {
                separated = "-" + separated;
            }

            return separated;
        }
    }
}
