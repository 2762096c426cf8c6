/*
 * Plain data holder for one army entry. Its facade_id, fight_id, skill_id and army_type serve as
 * keys that InfoHelper follows into the facade, fight, anger-skill and army-type lookups, while
 * tactics is stored as text.
 */
namespace HOT.Config
{
    public class ArmyInfo
    {

        // 1  兵种ID
        public int army_id
        {
            get;
            set;
        }

        // 2  兵种名称
        public string army_name
        {
            get;
            set;
        }

        // 3  兵种类型
        public int army_type
        {
            get;
            set;
        }

        // 4  外观ID
        public int facade_id
        {
            get;
            set;
        }

        // 5  战斗ID
        public int fight_id
        {
            get;
            set;
        }

        // 6  技能ID
        public int skill_id
        {
            get;
            set;
        }

        // 7  怒气需求
        public int anger_value
        {
            get;
            set;
        }

        // 8  兵种分类
        public string tactics
        {
            get;
            set;
        }
    }
}
