/*
 * Owns the battle's data managers (lords, rounds, map, battle data and damage statistics),
 * creating them together and exposing them through IDataManager. Destroy tears all five down,
 * while Clear resets lords, the map and battle data but leaves rounds and damage statistics
 * intact.
 */
using HexCore;

namespace HOT.Battle
{
    public class DataManager : IDataManager
    {
        public LordManager LordMngr;
        public RoundManager RoundMngr;
        public HexMapManager MapMngr;
        public BattleData BatData;

        public DamageStatistics DamageStatis;

        public DataManager()
        {
            LordMngr = new LordManager();
            RoundMngr = new RoundManager();
            MapMngr = new HexMapManager();
            BatData = new BattleData();
            DamageStatis = new DamageStatistics();
        }

        public void Destroy()
        {
            this.RoundMngr.Destroy();
            this.LordMngr.Destroy();
            this.MapMngr.Destroy();
            this.BatData.Destroy();
            this.DamageStatis.Destroy();
        }

        LordManager IDataManager.LordMngr
        {
            get { return LordMngr; }
        }

        HexMapManager IDataManager.MapMngr
        {
            get { return MapMngr; }
        }

        RoundManager IDataManager.RoundMngr
        {
            get { return RoundMngr; }
        }

        BattleData IDataManager.BatData
        {
            get { return BatData; }
        }

        DamageStatistics IDataManager.DamageStatis
        {
            get { return DamageStatis; }
        }


        /// <summary>
        /// The token must belong to a registered lord; otherwise GetLord returns null and reading
        /// VisionMngr throws.
        /// </summary>
        public VisionManager GetVisionMngr(string LordToken)
        {
            return LordMngr.GetLord(LordToken).VisionMngr;
        }

        public void Clear()
        {
            LordMngr.Clear();

            HexMap map = MapMngr.GetMap();
            // A null map is skipped.
            if (map != null)
            {
                map.Clear();
            }

            BatData.Clear();
        }
    }
}
