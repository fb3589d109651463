/*
 * Keeps the sushi on one building's lane, sorted by position, and works out where that lane is
 * drawn and which neighbouring lanes link to it. The lane's type_ indexes the shared LANE_PARAM
 * and LANE_POSITION tables, which give its link offsets and its list of points. Serialize and
 * Deserialize store the type and the sushi list, and GetChainLength totals point counts over the
 * map chain picked by chain_.
 */
namespace game
{
    public class Lane
    {
        public Building building_;

        public int type_;

        public bririlin.unity.util.FastVector sushi_;

        public bool roll_;

        public bool draw_;

        public int chain_;

        public int index_;

        /// <summary>
        /// One shared buffer: each GetLanePosition call overwrites it, so callers must copy both
        /// values before calling again.
        /// </summary>
        private int[] getLanePosition_tmp = new int[2];

        public Lane()
        {
        }

        public Lane(Building building)
        {
            building_ = building;
            type_ = 0;
            sushi_ = new bririlin.unity.util.FastVector();
        }

        public Lane(Building building, int type)
        {
            building_ = building;
            type_ = type;
            sushi_ = new bririlin.unity.util.FastVector();
        }

        public void Serialize(java.io.OutputStream os)
        {
            // The type and the sushi count each take one byte, and Deserialize reads them back in
            // this same order.
            bririlin.unity.util.StreamUtil.WriteByte(os, (sbyte)type_);
            bririlin.unity.util.StreamUtil.WriteByte(os, (sbyte)sushi_.elementCount);
            for (int i = 0; i < sushi_.elementCount; i++)
            {
                Sushi sushi = (Sushi)sushi_.elementData[i];
                sushi.Serialize(os);
            }
        }

        public void Deserialize(java.io.InputStream stream)
        {
            type_ = bririlin.unity.util.StreamUtil.ReadByte(stream);
            // Clearing first means a repeated load replaces the list instead of appending to it.
            sushi_.RemoveAllElements();
            int count;
            count = bririlin.unity.util.StreamUtil.ReadByte(stream);
            for (int i = 0; i < count; i++)
            {
                Sushi sushi;
                // Each sushi is built with this lane as its owner before its own data is read.
                sushi = new Sushi(this);
                sushi.Deserialize(stream);
                sushi_.AddElement(sushi);
            }
        }

        public void Dispose()
        {
            sushi_ = null;
        }

        public int[] GetLaneParam()
        {
            return main.AppData.LANE_PARAM[type_];
        }

        public int GetLength()
        {
            return main.AppData.LANE_POSITION[type_].Length;
        }

        public int[] GetLanePosition(int pos)
        {
            getLanePosition_tmp[0] = building_.mapchip_.drawX_ + main.AppData.LANE_POSITION
                [type_][pos][0];
            getLanePosition_tmp[1] = building_.mapchip_.drawY_ + main.AppData.LANE_POSITION
                [type_][pos][1];
            return getLanePosition_tmp;
        }

        public Lane GetNextLane()
        {
            return GetLane(true);
        }

        public Lane GetPrevLane()
        {
            return GetLane(false);
        }

        /// <summary>
        /// Next uses entries 4 and 5 as the offset to the neighbouring tile, and that neighbour's
        /// entries 2 and 3 must lead back here; previous swaps the pairs. For example, from tile
        /// (3,5) with offset (1,0), the neighbour at (4,5) must carry offset (-1,0).
        /// </summary>
        public Lane GetLane(bool next)
        {
            main.AppData apdat;
            apdat = main.AppData.GetInstance();
            int p;
            p = 4;
            int s;
            s = 2;
            if (!next)
            {
                p = 2;
                s = 4;
            }
            MapChip mapchip;
            mapchip = building_.mapchip_;
            int x;
            x = mapchip.xi_ + main.AppData.LANE_PARAM[type_][p];
            int y;
            y = mapchip.yi_ + main.AppData.LANE_PARAM[type_][p + 1];
            // If CheckLot rejects the target coordinates, there is no linked lane.
            if (!apdat.map_.CheckLot(x, y))
            {
                return null;
            }
            Building building;
            building = apdat.map_.mapchips_[y][x].GetBuilding();
            // Only a building whose model type_ is 3 counts as carrying a lane.
            if (building == null || building.model_.type_ != 3)
            {
                return null;
            }
            Lane lane;
            lane = building.lane_;
            x += main.AppData.LANE_PARAM[lane.type_][s];
            y += main.AppData.LANE_PARAM[lane.type_][s + 1];
            // The link only holds when the neighbour's offset points back to this exact tile.
            if (mapchip.xi_ == x && mapchip.yi_ == y)
            {
                return lane;
            }
            return null;
        }

        public void InsertSushi(int index, Sushi sushi)
        {
            sushi_.InsertElementAt(sushi, index);
            sushi.lane_ = this;
        }

        /// <summary>
        /// Inserts before the first sushi with a larger pos_, so the list stays in ascending order
        /// and ties go after existing sushi. With positions 2, 5 and 9, a new pos 5 lands at index
        /// 2.
        /// </summary>
        public void PutSushi(int pos, Sushi sushi)
        {
            int i;
            i = 0;
            for (; i < sushi_.elementCount; i++)
            {
                if (pos < ((Sushi)sushi_.elementData[i]).pos_)
                {
                    break;
                }
            }
            sushi.pos_ = pos;
            InsertSushi(i, sushi);
        }

        /// <summary>
        /// Counts lane points, not lanes, across every lane in this lane's chain.
        /// </summary>
        public int GetChainLength()
        {
            main.AppData apdat;
            apdat = main.AppData.GetInstance();
            int result;
            result = 0;
            Lane[] lanes;
            lanes = apdat.map_.laneChains_[chain_];
            for (int i = 0; i < lanes.Length; i++)
            {
                result += main.AppData.LANE_POSITION[lanes[i].type_].Length;
            }
            return result;
        }
    }
}
