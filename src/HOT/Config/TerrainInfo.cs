/*
 * Plain data holder for one terrain entry; InfoHelper.move_cost and Getbattle_amend read move_cost
 * and battle_amend straight from the row fetched by terrain id.
 */
namespace HOT.Config
{
    public class TerrainInfo
    {

        // 1  地形ID 
        public int terrian_id
        {
            get;
            set;
        }

        // 2  移动消耗  
        public int move_cost
        {
            get;
            set;
        }

        // 3  战斗修正  
        public int battle_amend
        {
            get;
            set;
        }

        // 4  名称
        public string name
        {
            get;
            set;
        }

        // 5  可与百宝箱重叠 
        public int mutex_id
        {
            get;
            set;
        }

        // 6 门面ID
        public int facade_id
        {
            get;
            set;
        }
    }
}
