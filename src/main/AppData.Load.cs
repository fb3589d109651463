/*
 * Restores a saved game from persistent record storage, draws characters and residents from sprite
 * sheets, and manages the queue of popup messages. LoadGame reads one save record into save_,
 * loads the base map from a packed archive, and then decodes each numbered byte section of
 * save_.bins in a fixed order. Later sections refer to objects by their position in lists built by
 * earlier sections. Those lists include the recipe table, the humans split by type, the characters
 * and the map, so the read order matters. GetRecipeSerializeId and GetRecipeSerializeInfoId build
 * those index tables on the writing side. The DrawHuman and AddPopupMessage overloads all forward
 * to one full version, filling in default arguments.
 */
using bririlin.common.cfg;
using bririlin.unity.io;
using bririlin.unity.ui;
using bririlin.unity.util;
using game;
using data;

using java.io;
using java.lang;
using java.util;

namespace main
{
    public partial class AppData
    {
        /// <summary>
        /// Any exception from storage or decoding leaves LoadGame after the finally block has
        /// closed open handles. The post-load steps after the try block run only when every section
        /// decoded.
        /// </summary>
        public void LoadGame(int slot, bool auto)
        {
            RecordStore recordStore = null;
            ByteArrayInputStream bais = null;

            // The chosen slot is written into the system save and persisted before any game data
            // is read.
            currentSaveSlot_ = slot;
            sysSave_.ints[10] = slot;
            SaveSystem();

            // Sushi.buffer_ starts empty here and is resolved and dropped at the end of the load;
            // the code between those points fills it.
            Sushi.buffer_ = new FastVector();

            try
            {
                int count;

                try
                {
                    recordStore = RecordStore.OpenRecordStore(0);

                    // Manual saves use record 1 + slot and auto saves use record 3 + slot. For
                    // example, manual slot 0 reads record 1, manual slot 1 reads record 2, and
                    // auto slot 0 reads record 3.
                    byte[] data = RecordStore.ReadRecord(0, (auto ? 3 : 1) + currentSaveSlot_);
                    // The Property is built from the default tables first, so Load(data) fills it
                    // on top of those defaults.
                    save_ = new Property(defSaveP_, defSaveI_, defSaveL_, defSaveS_, defSaveB_);
                    save_.Load(data);
                }
                finally
                {
                    if (recordStore != null)
                    {
                        recordStore.CloseRecordStore();
                    }
                    // Cleared so that the outer finally does not close this store a second time.
                    recordStore = null;
                }

                if (Config.PRINT)
                {
                    // A save whose int 85 is 1 is logged as OLD_LOAD. The flag is reset to 0 at
                    // the end of a load.
                    Log.Info("LoadGame" + ((save_.ints[85] == 1) ? "[OLD_LOAD]" : "[NORMAL]"), null);
                }

                NewData();

                recordStore = null;
                JarInflater jarInflater = null;
                try
                {
                    // The base map comes from record 8 of the second store, a compressed archive
                    // holding map00.mab. The saved map state in section 8 is applied on top of it
                    // later.
                    recordStore = RecordStore.OpenRecordStore(1);

                    jarInflater = new JarInflater(recordStore.ReadRecord(8));
                    map_ = new Map();
                    map_.LoadMap(jarInflater.GetData("map00.mab"));
                }
                catch (System.Exception e)
                {
                    throw e;
                }
                finally
                {
                    if (jarInflater != null)
                    {
                        jarInflater.Close();
                    }
                    jarInflater = null;
                    if (recordStore != null)
                    {
                        recordStore.CloseRecordStore();
                    }
                    recordStore = null;
                }

                strTable_ = new FastVector();
                // The string table section may be empty, and then the table stays empty. Otherwise
                // it holds an int count followed by that many strings.
                if (save_.bins[9].Length > 0)
                {
                    bais = new ByteArrayInputStream(save_.bins[9]);
                    count = StreamUtil.ReadInt(bais);
                    for (int i = 0; i < count; i++)
                    {
                        strTable_.AddElement(StreamUtil.ReadString(bais));
                    }
                    bais.Close();
                }

                // These two tables are rebuilt before any section that stores recipe positions.
                // Sections 26, 17, 18 and 22 look recipes up by their index in
                // recipeSerializeBuffer_, with -1 meaning none.
                recipeSerializeBuffer_ = new FastVector();
                recipeInfoSerializeBuffer_ = new FastVector();
                bais = new ByteArrayInputStream(save_.bins[28]);
                // Section 28 holds a count and then six ints per info record, in the order
                // GetRecipeSerializeInfoId numbered them.
                count = StreamUtil.ReadInt(bais);
                for (int i = 0; i < count; i++)
                {
                    int[] item = new int[6];
                    for (int j = 0; j < item.Length; j++)
                    {
                        item[j] = StreamUtil.ReadInt(bais);
                    }
                    recipeInfoSerializeBuffer_.AddElement(item);
                }
                bais.Close();

                bais = new ByteArrayInputStream(save_.bins[27]);
                // Section 27 holds a count and then one serialized Recipe each. The list position
                // of each recipe is the id used by later sections.
                count = StreamUtil.ReadInt(bais);
                for (int k = 0; k < count; k++)
                {
                    Recipe recipe = new Recipe();
                    recipe.Deserialize(bais);
                    recipeSerializeBuffer_.AddElement(recipe);
                }
                bais.Close();

                bais = new ByteArrayInputStream(save_.bins[6]);
                popupScriptBuffer_ = new FastVector();
                count = StreamUtil.ReadInt(bais);
                for (int k = 0; k < count; k++)
                {
                    // Each popup script starts with a one-byte length, so it holds at most 255
                    // ints.
                    int[] script = new int[(int)StreamUtil.ReadByte(bais)];
                    for (int j = 0; j < script.Length; j++)
                    {
                        script[j] = StreamUtil.ReadInt(bais);
                    }
                    int scriptId = StreamUtil.ReadInt(bais);
                    string text = StreamUtil.ReadString(bais);

                    // An empty script is still read in full (id and text) so the stream stays
                    // aligned, but it is not kept.
                    if (script.Length == 0)
                    {
                        continue;
                    }

                    popupScriptBuffer_.AddElement(new object[] { script, new JInteger(scriptId), text });
                }
                bais.Close();

                // One Character is built per source entry, using its index as the id. The list is
                // then passed through AdjustDataList and customers are made before the saved
                // character state is applied.
                characters_ = new Character[characterSource_.Length];
                for (int l = 0; l < characterSource_.Length; l++)
                {
                    characters_[l] = new Character(l, characterSource_[l]);
                }

                this.characters_ = (Character[])this.AdjustDataList(characters_, 0);
                MakeCustomers();

                bais = new ByteArrayInputStream(save_.bins[2]);
                // Section 2 must hold one character record for each entry of the adjusted array,
                // in array order.
                for (int l = 0; l < characters_.Length; l++)
                {
                    characters_[l].Deserialize(bais);
                }
                bais.Close();

                bais = new ByteArrayInputStream(save_.bins[1]);
                allHumans_ = DeserializeHumans(bais);
                bais.Close();
                // Humans are split into three lists by type_, keeping their order from allHumans_.
                // A type_ outside 0–2 throws here. Later sections index humans_[0] and humans_[1]
                // by position.
                humans_ = new FastVector[3];
                for (int k = 0; k < humans_.Length; k++)
                {
                    humans_[k] = new FastVector();
                }
                for (int i = 0; i < allHumans_.elementCount; i++)
                {
                    Human human = (Human)allHumans_.elementData[i];
                    humans_[human.type_].AddElement(human);
                }

                bais = new ByteArrayInputStream(save_.bins[3]);
                waitHumans_ = new FastVector();
                count = StreamUtil.ReadInt(bais);
                for (int i = 0; i < count; i++)
                {
                    int index = StreamUtil.ReadInt(bais);
                    // The waiting list stores positions in allHumans_; -1 entries are skipped.
                    if (index != -1)
                    {
                        waitHumans_.AddElement(allHumans_.elementData[index]);
                    }
                }
                bais.Close();

                // The saved event counters are copied up to the smaller of the two lengths. For
                // example, 120 saved values with 100 events copies 100. 80 saved values with 100
                // events copies 80 and leaves the last 20 at 0.
                eventNum_ = new int[eventData_.Length];
                count = save_.pros[0].ints.Length;
                if (count > eventNum_.Length)
                {
                    count = eventNum_.Length;
                }
                JSystem.Arraycopy(save_.pros[0].ints, 0, eventNum_, 0, count);

                delayEvents_ = new FastVector();
                bais = new ByteArrayInputStream(save_.bins[0]);
                count = StreamUtil.ReadInt(bais);
                for (int i = 0; i < count; i++)
                {
                    DelayEvent delayEvent = new DelayEvent();
                    delayEvent.Deserialize(bais);
                    delayEvents_.AddElement(delayEvent);
                }
                bais.Close();
                bais = new ByteArrayInputStream(save_.bins[4]);
                try
                {
                    // The report table is 3 × 2 × 7, so section 4 holds 42 longs read in nested
                    // order.
                    recordReports_ = JTool.MakeArray<long[][][]>(new int[] { 3, 2, 7 });
                    for (int k = 0; k < recordReports_.Length; k++)
                    {
                        for (int i3 = 0; i3 < recordReports_[k].Length; i3++)
                        {
                            for (int i4 = 0; i4 < recordReports_[k][i3].Length; i4++)
                            {
                                recordReports_[k][i3][i4] = StreamUtil.ReadLong(bais);
                            }
                        }
                    }
                }
                catch (System.Exception)
                {
                }

                bais.Close();

                bais = new ByteArrayInputStream(save_.bins[5]);
                // Null chip models are skipped, so section 5 holds records only for the non-null
                // models, in index order.
                for (int i = 0; i < chipModels_.Length; i++)
                {
                    if (chipModels_[i] != null)
                    {
                        chipModels_[i].Deserialize(bais);
                    }
                }
                bais.Close();

                bais = new ByteArrayInputStream(save_.bins[7]);

                // The item count is a single byte. Saved entries past itemData_.Length are not
                // read, which is harmless because nothing else is read from this stream.
                count = StreamUtil.ReadByte(bais);
                for (int k = 0; k < count; k++)
                {
                    if (k < itemData_.Length)
                    {
                        itemData_[k].Deserialize(bais);
                    }
                }
                bais.Close();

                bais = new ByteArrayInputStream(save_.bins[8]);
                // The saved map state must be applied before section 21, which finds sushi through
                // map_.mapchips_.
                map_.Deserialize(bais);
                bais.Close();
                bais = new ByteArrayInputStream(save_.bins[11]);
                // Unlike the item section, these counts are not capped by the array lengths, so
                // the saved count must not exceed cookTypeData_ or ingredientData_.
                count = StreamUtil.ReadInt(bais);
                for (int i = 0; i < count; i++)
                {
                    cookTypeData_[i].Deserialize(bais);
                }
                bais.Close();

                bais = new ByteArrayInputStream(save_.bins[12]);
                count = StreamUtil.ReadInt(bais);
                for (int i = 0; i < count; i++)
                {
                    ingredientData_[i].Deserialize(bais);
                }
                bais.Close();

                customerTask_ = new FastVector();
                bais = new ByteArrayInputStream(save_.bins[25]);
                count = StreamUtil.ReadInt(bais);
                for (int i = 0; i < count; i++)
                {
                    CustomerTask item = new CustomerTask();
                    item.Deserialize(bais);
                    customerTask_.AddElement(item);
                }
                bais.Close();

                bais = new ByteArrayInputStream(save_.bins[26]);
                freeze_ = new FastVector();
                // Section 26 holds two lists in a row, the freeze list and then the collect list.
                // Each is an int count followed by recipe ids.
                count = StreamUtil.ReadInt(bais);
                for (int i = 0; i < count; i++)
                {
                    int index = StreamUtil.ReadInt(bais);
                    freeze_.AddElement(recipeSerializeBuffer_.elementData[index]);
                }
                collect_ = new FastVector();
                count = StreamUtil.ReadInt(bais);
                for (int i = 0; i < count; i++)
                {
                    int index = StreamUtil.ReadInt(bais);
                    collect_.AddElement(recipeSerializeBuffer_.elementData[index]);
                }
                bais.Close();

                bais = new ByteArrayInputStream(save_.bins[14]);
                // A leading false means no trial was in progress, and then every trial field keeps
                // its current value.
                if (StreamUtil.ReadBoolean(bais))
                {
                    trialRecipe_ = new Recipe();
                    trialRecipe_.Deserialize(bais);

                    trialStaves_ = new FastVector();
                    count = StreamUtil.ReadInt(bais);
                    for (int i = 0; i < count; i++)
                    {
                        int staff = StreamUtil.ReadInt(bais);
                        trialStaves_.AddElement(new JInteger(staff));
                    }

                    trialIngredients_ = new FastVector();
                    count = StreamUtil.ReadInt(bais);
                    for (int i = 0; i < count; i++)
                    {
                        // Each ingredient entry carries its own int length before its values.
                        int[] ingredients = new int[StreamUtil.ReadInt(bais)];
                        for (int i3 = 0; i3 < ingredients.Length; i3++)
                        {
                            ingredients[i3] = StreamUtil.ReadInt(bais);
                        }
                        trialIngredients_.AddElement(ingredients);
                    }

                    for (int i = 0; i < trialStatusEffect_.Length; i++)
                    {
                        trialStatusEffect_[i] = StreamUtil.ReadInt(bais);
                    }
                    for (int i = 0; i < trialStatusAdd_.Length; i++)
                    {
                        trialStatusAdd_[i] = StreamUtil.ReadInt(bais);
                    }
                    for (int i = 0; i < trialStatusEffect_.Length; i++)
                    {
                        trialStatusRankUpEffect_[i] = StreamUtil.ReadInt(bais);
                    }
                    for (int i = 0; i < trialRankUpQualityValue_.Length; i++)
                    {
                        for (int i3 = 0; i3 < trialRankUpQualityValue_[i].Length; i3++)
                        {
                            trialRankUpQualityValue_[i][i3] = StreamUtil.ReadInt(bais);
                        }
                    }
                    trialTask_ = new FastVector();
                    count = StreamUtil.ReadInt(bais);
                    for (int i = 0; i < count; i++)
                    {
                        int[] task = new int[3];
                        for (int j = 0; j < task.Length; j++)
                        {
                            task[j] = StreamUtil.ReadInt(bais);
                        }
                        trialTask_.AddElement(task);
                    }
                    // The four trial counters close the trial block and must be read last, in this
                    // order.
                    trialMode_ = StreamUtil.ReadInt(bais);
                    trialIngredientProgress_ = StreamUtil.ReadInt(bais);
                    trialTime_ = StreamUtil.ReadInt(bais);
                    trialMaxTime_ = StreamUtil.ReadInt(bais);
                }
                bais.Close();

                bais = new ByteArrayInputStream(save_.bins[17]);
                // Section 17 holds one count-prefixed id list for each list in recipes_. These are
                // followed by the contest recipe id and then the best recipe id, where -1 means
                // null.
                for (int i = 0; i < recipes_.Length; i++)
                {
                    count = StreamUtil.ReadInt(bais);
                    for (int j = 0; j < count; j++)
                    {
                        Recipe recipe = (Recipe)recipeSerializeBuffer_.elementData[StreamUtil.ReadInt(bais)];
                        recipes_[i].AddElement(recipe);
                    }
                }
                count = StreamUtil.ReadInt(bais);
                if (count == -1)
                {
                    contestRecipe_ = null;
                }
                else
                {
                    contestRecipe_ = (Recipe)recipeSerializeBuffer_.elementData[count];
                }
                count = StreamUtil.ReadInt(bais);
                if (count == -1)
                {
                    bestRecipe_ = null;
                }
                else
                {
                    bestRecipe_ = (Recipe)recipeSerializeBuffer_.elementData[count];
                }
                bais.Close();

                bais = new ByteArrayInputStream(save_.bins[18]);
                buyers_ = new FastVector();
                count = StreamUtil.ReadInt(bais);
                for (int i = 0; i < count; i++)
                {
                    Recipe recipe = (Recipe)recipeSerializeBuffer_.elementData[StreamUtil.ReadInt(bais)];
                    buyers_.AddElement(recipe);
                }
                bais.Close();

                bais = new ByteArrayInputStream(save_.bins[15]);
                staves_ = new FastVector();
                count = StreamUtil.ReadInt(bais);
                for (int i = 0; i < count; i++)
                {
                    int index = StreamUtil.ReadInt(bais);
                    // Staff are stored as positions in characters_ after AdjustDataList.
                    staves_.AddElement(characters_[index]);
                }
                bais.Close();

                bais = new ByteArrayInputStream(save_.bins[20]);
                count = StreamUtil.ReadByte(bais);
                // The contest and plan counts are capped by both the saved count and the array
                // length. The contest count is a byte and the plan count is a short.
                for (int i = 0; i < contestData_.Length && i < count; i++)
                {
                    contestData_[i].Deserialize(bais);
                }
                bais.Close();

                bais = new ByteArrayInputStream(save_.bins[24]);
                count = StreamUtil.ReadShort(bais);
                for (int i = 0; i < planData_.Length && i < count; i++)
                {
                    planData_[i].Deserialize(bais);
                }
                bais.Close();
                bais = new ByteArrayInputStream(save_.bins[21]);
                // Each queued order is an object[3]: [0] a human from humans_[1], [1] a human from
                // humans_[0], and [2] the sushi being served. Each of these is null when the saved
                // index is -1 or the sushi is absent.
                count = StreamUtil.ReadByte(bais);
                orderQueue_ = new FastVector();
                for (int k = 0; k < count; k++)
                {
                    object[] order = new object[3];
                    int index = StreamUtil.ReadInt(bais);
                    if (index != -1)
                    {
                        order[0] = humans_[1].elementData[index];
                    }
                    index = StreamUtil.ReadInt(bais);
                    if (index != -1)
                    {
                        order[1] = humans_[0].elementData[index];
                    }
                    bool hasSushi = StreamUtil.ReadBoolean(bais);
                    if (hasSushi)
                    {
                        int place = StreamUtil.ReadByte(bais);
                        // Place 0 is a sushi on the lane of the building at map chip (x, y). The
                        // map is indexed row first, as mapchips_[y][x].
                        if (place == 0)
                        {
                            int laneX = StreamUtil.ReadShort(bais);
                            int laneY = StreamUtil.ReadShort(bais);
                            index = StreamUtil.ReadByte(bais);
                            Building building = map_.mapchips_[laneY][laneX].GetBuilding();
                            order[2] = building.lane_.sushi_.elementData[index];
                        }
                        else if (place == 1)
                        {
                            index = StreamUtil.ReadShort(bais);
                            order[2] = ((Human)humans_[0].elementData[index]).sushi_;
                        }
                        else if (place == 2)
                        {
                            int x = StreamUtil.ReadShort(bais);
                            int y = StreamUtil.ReadShort(bais);
                            index = StreamUtil.ReadByte(bais);
                            Building building = map_.mapchips_[y][x].GetBuilding();
                            order[2] = building.sushi_[index];
                        }
                        else if (place == 3)
                        {
                        }
                    }
                    orderQueue_.AddElement(order);
                }
                bais.Close();

                bais = new ByteArrayInputStream(save_.bins[22]);
                count = StreamUtil.ReadInt(bais);
                // The endorse array takes its length from the stream. Each slot then holds a
                // recipe id, or -1 to leave the slot null.
                endorse_ = new Recipe[count];
                for (int i = 0; i < endorse_.Length; i++)
                {
                    count = StreamUtil.ReadInt(bais);
                    if (count != -1)
                    {
                        endorse_[i] = (Recipe)recipeSerializeBuffer_.elementData[count];
                    }
                }
                bais.Close();

                bais = new ByteArrayInputStream(save_.bins[13]);
                count = StreamUtil.ReadInt(bais);
                // Regular recipe records past the array length are left unread.
                for (int i = 0; i < count && i < regularRecipeData_.Length; i++)
                {
                    regularRecipeData_[i].Deserialize(bais);
                }
                bais.Close();

                bais = new ByteArrayInputStream(save_.bins[23]);

                // Section 23 is laid out as four best section scores, four latest section scores,
                // then best score, best rank, latest score, latest rank and the ranking publish
                // count.
                greatestSectionScore_ = new int[4];
                for (int i = 0; i < greatestSectionScore_.Length; i++)
                {
                    greatestSectionScore_[i] = StreamUtil.ReadInt(bais);
                }
                latestSectionScore_ = new int[4];
                for (int i = 0; i < latestSectionScore_.Length; i++)
                {
                    latestSectionScore_[i] = StreamUtil.ReadInt(bais);
                }
                greatestScore_ = StreamUtil.ReadInt(bais);
                greatestRank_ = StreamUtil.ReadInt(bais);
                latestScore_ = StreamUtil.ReadInt(bais);
                latestRank_ = StreamUtil.ReadInt(bais);
                rankingPublishCount_ = StreamUtil.ReadInt(bais);
                bais.Close();

                // InitCheckScriptData runs first, so checkScriptIndex_ already has its length when
                // section 10 is read into it.
                InitCheckScriptData();
                bais = new ByteArrayInputStream(save_.bins[10]);
                checkScriptWait_ = StreamUtil.ReadInt(bais);

                for (int l = 0; l < checkScriptIndex_.Length; l++)
                {
                    checkScriptIndex_[l] = StreamUtil.ReadInt(bais);
                }
                bais.Close();

                // The finishing passes run only after every section has been decoded.
                apdat_.map_.DeserializeFinal();
                for (int i = 0; i < allHumans_.elementCount; i++)
                {
                    Human human = (Human)allHumans_.elementData[i];
                    human.DeserializeFinal();
                }

                // Each buffered entry pairs a sushi with the position of its order human in
                // humans_[1], or -1 for none. The buffer is dropped afterward so later loads start
                // clean.
                for (int j = 0; j < Sushi.buffer_.elementCount; j++)
                {
                    object[] entry = (object[])Sushi.buffer_.elementData[j];
                    Sushi sushi = (Sushi)entry[0];

                    count = ((JInteger)entry[1]).IntValue();
                    if (count != -1)
                    {
                        sushi.order_ = (Human)humans_[1].elementData[count];
                    }
                }
                Sushi.buffer_ = null;
            }
            finally
            {
                if (bais != null)
                {
                    bais.Close();
                }
                bais = null;
                if (recordStore != null)
                {
                    recordStore.CloseRecordStore();
                }
                recordStore = null;
            }

            // objects_ is emptied before map_.Setup and the recipe updates that follow.
            objects_.RemoveAllElements();

            // Every raw section is replaced with an empty array once decoded. Code that reads
            // save_.bins after this point sees zero-length data.
            for (int i = 0; i < save_.bins.Length; i++)
            {
                save_.bins[i] = new byte[0];
            }

            map_.Setup();
            FastVector updateRecipies = GetUpdateRecipies();
            for (int i = 0; i < updateRecipies.elementCount; i++)
            {
                Recipe recipe = (Recipe)updateRecipies.elementData[i];
                UpdateRecipe(recipe);
            }

            try
            {
                // Each true entry in the take tables sets the matching discovery flag on the
                // ingredient or chip model; false entries never clear a flag. An exception, such
                // as a size mismatch, stops the remaining copies without an error.
                for (int i = 0; i < takeToppingAffinity_.Length; i++)
                {
                    for (int j = 0; j < takeToppingAffinity_[i].Length; j++)
                    {
                        if (takeToppingAffinity_[i][j])
                        {
                            ingredientData_[i].toppingFind_[j] = true;
                        }
                    }
                }
                for (int i = 0; i < takeFacilityItem_.Length; i++)
                {
                    for (int j = 0; j < takeFacilityItem_[i].Length; j++)
                    {
                        if (takeFacilityItem_[i][j])
                        {
                            chipModels_[i].itemUseFind_[j] = true;
                        }
                    }
                }
                for (int i = 0; i < takeIngredientItem_.Length; i++)
                {
                    for (int j = 0; j < takeIngredientItem_[i].Length; j++)
                    {
                        if (takeIngredientItem_[i][j])
                        {
                            ingredientData_[i].itemUseFind_[j] = true;
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }

            characters_[51].ChangeState(0);

            // System int 19 is set to 1 and saved only the first time chip model 64 is in state 1
            // after a load.
            if (chipModels_[64].state_ == 1)
            {
                if (sysSave_.ints[19] == 0)
                {
                    sysSave_.ints[19] = 1;
                    SaveSystem();
                }
            }

            if (save_.ints[85] == 1)
            {
                save_.ints[85] = 0;
            }
        }

        /// <summary>
        /// Assigns a stable id to a recipe when saving, and returns -1 for null to match the -1
        /// check in LoadGame. A recipe already in the buffer keeps its id, and a new one is
        /// appended. For example, with an empty buffer, recipe A gets 0, B gets 1, and A again gets
        /// 0.
        /// </summary>
        public int GetRecipeSerializeId(Recipe recipe)
        {
            if (recipe == null)
            {
                return -1;
            }
            int index = recipeSerializeBuffer_.IndexOf(recipe);
            if (index != -1)
            {
                return index;
            }
            recipeSerializeBuffer_.AddElement(recipe);
            return recipeSerializeBuffer_.elementCount - 1;
        }

        /// <summary>
        /// Works the same way as GetRecipeSerializeId, for the six-int info records saved in
        /// section 28. A null record gives -1.
        /// </summary>
        public int GetRecipeSerializeInfoId(int[] info)
        {
            if (info == null)
            {
                return -1;
            }
            int index = recipeInfoSerializeBuffer_.IndexOf(info);
            if (index != -1)
            {
                return index;
            }
            recipeInfoSerializeBuffer_.AddElement(info);
            return recipeInfoSerializeBuffer_.elementCount - 1;
        }

        /// <summary>
        /// Maps a body sprite set id to the variant for physique 1 or 2; other physiques and
        /// unlisted ids return unchanged. Physique 1: 15→40, 16→41, 18–21→46–49, 22–25→42–45.
        /// Physique 2: 10–13→70–73, 18–21→66–69, 22–25→62–65, 79→80. No result matches a later
        /// test, so each id is remapped at most once.
        /// </summary>
        public static int GetPhysiqueSeb(int physique, int seb)
        {
            if (physique == 1)
            {
                if (seb == 16)
                {
                    seb = 41;
                }
                if (seb == 15)
                {
                    seb = 40;
                }
                if (seb == 22)
                {
                    seb = 42;
                }
                if (seb == 23)
                {
                    seb = 43;
                }
                if (seb == 24)
                {
                    seb = 44;
                }
                if (seb == 25)
                {
                    seb = 45;
                }
                if (seb == 18)
                {
                    seb = 46;
                }
                if (seb == 19)
                {
                    seb = 47;
                }
                if (seb == 20)
                {
                    seb = 48;
                }
                if (seb == 21)
                {
                    seb = 49;
                }
            }
            else if (physique == 2)
            {
                if (seb == 22)
                {
                    seb = 62;
                }
                if (seb == 23)
                {
                    seb = 63;
                }
                if (seb == 24)
                {
                    seb = 64;
                }
                if (seb == 25)
                {
                    seb = 65;
                }
                if (seb == 18)
                {
                    seb = 66;
                }
                if (seb == 19)
                {
                    seb = 67;
                }
                if (seb == 20)
                {
                    seb = 68;
                }
                if (seb == 21)
                {
                    seb = 69;
                }
                if (seb == 10)
                {
                    seb = 70;
                }
                if (seb == 11)
                {
                    seb = 71;
                }
                if (seb == 12)
                {
                    seb = 72;
                }
                if (seb == 13)
                {
                    seb = 73;
                }
                if (seb == 79)
                {
                    seb = 80;
                }
            }
            return seb;
        }

        /// <summary>
        /// Draws a given human using its character index, head direction and eat_ value as the held
        /// recipe, with no flags and the default face.
        /// </summary>
        public void DrawHuman(Graphics g, int x, int y, int sebId, int frame, Human human)
        {
            int chara = human.characterIndex_;
            DrawHuman(g, x, y, sebId, frame, chara, 0, human.headDir_, -1, human.eat_);
        }

        /// <summary>
        /// The shorter overloads default flag to 0, headDir and face to -1, and the recipe to null.
        /// </summary>
        public void DrawHuman(Graphics g, int x, int y, int sebId, int frame, int chara)
        {
            DrawHuman(g, x, y, sebId, frame, chara, 0, -1, -1, null);
        }

        public void DrawHuman(Graphics g, int x, int y, int sebId, int frame, int chara, int flag)
        {
            DrawHuman(g, x, y, sebId, frame, chara, flag, -1, -1, null);
        }

        public void DrawHuman(Graphics g, int x, int y, int sebId, int frame, int chara, int flag, int headDir)
        {
            DrawHuman(g, x, y, sebId, frame, chara, flag, headDir, -1, null);
        }

        public void DrawHuman(Graphics g, int x, int y, int sebId, int frame, int chara, int flag, int headDir, int face)
        {
            DrawHuman(g, x, y, sebId, frame, chara, flag, headDir, face, null);
        }

        /// <summary>
        /// When BitUtil.Check(flag, 2) holds, the whole figure is drawn mirrored. Flip mode 1 is
        /// set once, and each sprite is placed at x - offset - width. Per-sprite flip bits are then
        /// ignored, and the flip mode is reset at the end.
        /// </summary>
        public void DrawHuman(Graphics g, int x, int y, int sebId, int frame, int chara, int flag, int headDir, int face, Recipe arg)
        {
            if (bririlin.unity.util.BitUtil.Check(flag, 2))
            {
                g.SetFlipMode(1);
            }

            ResourceManager resourceManager = resBody_;
            Character character = characters_[chara];

            // The set id is remapped for the character's physique first, so BODY_PARAMS and the
            // seb lookup below use the remapped id. Only set 0 shifts the origin by the
            // per-physique offset.
            sebId = GetPhysiqueSeb(character.physique_, sebId);
            if (sebId == 0)
            {
                x -= Character.OFFSET_PHYSIQUE[character.physique_][0];
                y -= Character.OFFSET_PHYSIQUE[character.physique_][1];
            }
            int[][] sprites = resourceManager.seb[sebId].GetSprites(frame);
            for (int i = 0; i < sprites.Length; i++)
            {
                // Sprite fields: [1] image index, [2] and [3] source x and y, [4] and [5] width
                // and height, [6] and [7] draw offset, and [8] and [9] horizontal and vertical
                // flip bits.
                int[] spriteInfo = sprites[i];
                Image[] images = resourceManager.img;
                int srcX = spriteInfo[2];
                int srcY = spriteInfo[3];
                int offsetX = spriteInfo[6];
                int offsetY = spriteInfo[7];
                int imageIndex = spriteInfo[1];
                if (imageIndex < 0)
                {
                    continue;
                }
                bool isBody = imageIndex >= 10;
                // Image 0 is the head slot, drawn from the head sheet with the character's head
                // image.
                if (imageIndex == 0)
                {
                    imageIndex = character.head_;
                    images = resHead_.img;
                    if (headDir != -1)
                    {
                        // If the set has a head set, the source comes from the head sprite of the
                        // matching direction's set at the same frame. Otherwise the row is picked
                        // from 32-pixel bands. For example, srcY 40 with headDir 2 gives 8 + 64 =
                        // 72.
                        int setIndex = BODY_PARAMS[sebId][2];
                        if (setIndex != -1)
                        {
                            int[][] headSprites = resourceManager.seb[BODY_SETS[setIndex][headDir]].GetSprites(frame);
                            for (int j = 0; j < headSprites.Length; j++)
                            {
                                if (headSprites[j][1] == 0)
                                {
                                    spriteInfo = headSprites[j];
                                    srcX = spriteInfo[2];
                                    srcY = spriteInfo[3];
                                    break;
                                }
                            }
                        }
                        else
                        {
                            srcY = srcY % 32 + headDir * 32;
                        }
                    }
                    if (face != -1)
                    {
                        // The face picks a 32-pixel column in the same way; srcX 37 with face 1
                        // gives 5 + 32 = 37.
                        srcX = srcX % 32 + face * 32;
                    }
                }
                else if (isBody && BODY_PARAMS[sebId][0] == 0)
                {
                    // Body images come from the character's body_ entry, using part 0 or the part
                    // named by BODY_PARAMS. Ids below 100 are offset by 10. A body id of 101 on
                    // head set 0 becomes 27, then 37.
                    int bodyIndex = character.body_[0];
                    int bodyPart = BODY_PARAMS[sebId][4];
                    if (bodyPart != -1)
                    {
                        bodyIndex = character.body_[bodyPart];
                    }
                    if (bodyIndex == 101 && BODY_PARAMS[sebId][2] == 0)
                    {
                        bodyIndex = 27;
                    }
                    if (bodyIndex < 100)
                    {
                        bodyIndex += 10;
                    }
                    imageIndex = bodyIndex;
                }
                else
                {
                    // Images 2 and 4 mark where a held dish goes, and they are skipped when no
                    // recipe is given. The dish is drawn clipped to the sprite rectangle, with the
                    // source snapped to the 16-pixel grid and the origin moved back by the
                    // remainder. For example, srcX 37 becomes 32 and clipX moves left by 5.
                    if (imageIndex == 2 || imageIndex == 4)
                    {
                        if (arg == null)
                        {
                            continue;
                        }
                        int clipX = x + offsetX;
                        int clipY = y + offsetY;
                        g.SetImageClip(clipX, clipY, spriteInfo[4], spriteInfo[5]);
                        clipX -= srcX % 16;
                        clipY -= srcY % 16;
                        srcX = srcX / 16 * 16;
                        srcY = srcY / 16 * 16;
                        if (cookTypeData_[arg.cookType_].Check(4))
                        {
                            DrawMiniCooks(g, clipX, clipY, arg.cookType_, arg.contents_, false, srcX, srcY);
                        }
                        else
                        {
                            DrawMiniRecipe(g, clipX, clipY, arg, false, 0, 0);
                        }
                        g.ClearImageClip();
                        continue;
                    }
                    // For physique 1, body sprites that are not remapped and are not the head or a
                    // dish are drawn 4 pixels lower.
                    if (character.physique_ == 1)
                    {
                        offsetY += 4;
                    }
                }
                if (bririlin.unity.util.BitUtil.Check(flag, 2))
                {
                    g.DrawImage(images[imageIndex], x - offsetX - spriteInfo[4], y + offsetY, srcX, srcY, spriteInfo[4], spriteInfo[5]);
                }
                else
                {
                    // The flip bits combine into a mode: 1 horizontal, 2 vertical, 3 both. A
                    // nonzero mode is set only for this sprite and reset right after.
                    int flipMode = spriteInfo[8] * 1 + spriteInfo[9] * 2;
                    if (flipMode != 0)
                    {
                        g.SetFlipMode(flipMode);
                    }
                    g.DrawImage(images[imageIndex], x + offsetX, y + offsetY, srcX, srcY, spriteInfo[4], spriteInfo[5]);
                    if (flipMode != 0)
                    {
                        g.SetFlipMode(0);
                    }
                }
            }
            if (bririlin.unity.util.BitUtil.Check(flag, 2))
            {
                g.SetFlipMode(0);
            }
        }

        public void DrawResident(Graphics g, int x, int y, int seb, int frame, int id)
        {
            // The frame wraps by the set's frame count; with 5 frames, frame 7 draws frame 2.
            frame %= resResident_.seb[seb].GetMaxFrame();
            foreach (int[] sprite in resResident_.seb[seb].GetSprites(frame))
            {
                int imageIndex = sprite[1];
                if (imageIndex == -1)
                {
                    continue;
                }
                // Image index 0 stands for the resident's own image id; only -1 entries are
                // skipped here.
                if (imageIndex == 0)
                {
                    imageIndex = id;
                }
                int flipMode = sprite[8] * 1 + sprite[9] * 2;
                if (flipMode != 0)
                {
                    g.SetFlipMode(flipMode);
                }
                g.DrawImage(resResident_.img[imageIndex], x + sprite[6], y + sprite[7], sprite[2], sprite[3], sprite[4], sprite[5]);
                if (flipMode != 0)
                {
                    g.SetFlipMode(0);
                }
            }
        }

        public void ClearPopupMessages()
        {
            popupMessages_.RemoveAllElements();
        }

        /// <summary>
        /// The shorter overloads default key to -1, start to -1, length to 44, wait to 0, animation
        /// to on, character to -1 and arg to null.
        /// </summary>
        public void AddPopupMessage(int id, string msg)
        {
            AddPopupMessage(id, msg, -1, -1, 44, 0, true, -1, null);
        }

        public void AddPopupMessage(int id, string msg, int wait)
        {
            AddPopupMessage(id, msg, -1, -1, 44, wait, true, -1, null);
        }

        public void AddPopupMessage(int id, string msg, int start, int length)
        {
            AddPopupMessage(id, msg, -1, start, length, 0, true, -1, null);
        }

        public void AddPopupMessage(int id, string msg, int key, int start, int length, int wait)
        {
            AddPopupMessage(id, msg, key, start, length, wait, true, -1, null);
        }

        public void AddPopupMessage(int id, string msg, int key, int start, int length, int wait, bool isAnimation)
        {
            AddPopupMessage(id, msg, key, start, length, wait, isAnimation, -1, null);
        }

        public void AddPopupMessage(int id, string msg, int key, int start, int length, int wait, bool isAnimation, int character)
        {
            AddPopupMessage(id, msg, key, start, length, wait, isAnimation, character, null);
        }

        /// <summary>
        /// A message whose text is already queued is not added again. Only its start moves earlier,
        /// and the other arguments are dropped. For example, an existing start of 10 becomes 5 on a
        /// new start of 5, but stays 10 on a new start of 20.
        /// </summary>
        public void AddPopupMessage(int id, string msg, int key, int start, int length, int wait, bool isAnimation, int character, int[] arg)
        {
            for (int i = 0; i < popupMessages_.elementCount; i++)
            {
                object[] entry = (object[])popupMessages_.elementData[i];
                TextLayout textLayout = (TextLayout)entry[0];
                if (textLayout.GetText().Equals(msg))
                {
                    int[] info = (int[])entry[1];
                    if (info[0] > start)
                    {
                        info[0] = start;
                    }
                    return;
                }
            }
            TextLayout newLayout = new TextLayout();
            newLayout.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
            // The font size is set to 10 only when the language is not Japanese.
            if (!Language.Japanese())
            {
                newLayout.SetFontSize(10);
            }
            newLayout.SetText(msg);
            newLayout.Flush();
            // Entry layout: [0] the text layout, [1] the ints {start, id, length, key, wait,
            // animation flag, character}, and [2] arg. RemovePopupMessages reads key from slot 3
            // of [1].
            popupMessages_.AddElement(new object[]
            {
                newLayout,
                new int[]
                {
                    start,
                    id,
                    length,
                    key,
                    wait,
                    isAnimation ? 1 : 0,
                    character
                },
                arg
            });
        }

        public void RemovePopupMessages(int key)
        {
            // Walks backward so that removing an entry does not shift the entries still to be
            // checked.
            for (int i = popupMessages_.elementCount - 1; i >= 0; i--)
            {
                object[] entry = (object[])popupMessages_.elementData[i];
                if (((int[])entry[1])[3] == key)
                {
                    popupMessages_.RemoveElementAt(i);
                }
            }
        }

        /// <summary>
        /// These overloads default fukidashi to false and key to -1.
        /// </summary>
        public void DrawPopupMessage(Graphics g, int bottom)
        {
            DrawPopupMessage(g, bottom, false, -1);
        }

        public void DrawPopupMessage(Graphics g, int bottom, bool fukidashi)
        {
            DrawPopupMessage(g, bottom, fukidashi, -1);
        }

        public void DrawPopupMessage(Graphics g, int bottom, int key)
        {
            DrawPopupMessage(g, bottom, false, key);
        }

    }
}
