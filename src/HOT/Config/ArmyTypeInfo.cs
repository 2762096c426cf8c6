/*
 * Plain data holder for one army type; InfoHelper.GetRestrainTypeID returns restrain_type_id, or 0
 * when the army or type row is missing.
 */
namespace HOT.Config
{
    public class ArmyTypeInfo
    {

        // 1  序列ID
        public int type_id
        {
            get;
            set;
        }

        // 2  兵种类型
        public string type_name
        {
            get;
            set;
        }

        // 3  克制兵种类型
        public int restrain_type_id
        {
            get;
            set;
        }
    }
}
