/*
 * Plain data holder for one level entry. InfoHelper.GetGroupLevels scans every level and keeps
 * those whose group_id equals the requested group, so the result follows the dictionary's
 * enumeration order. GetLevelName returns name, or an empty string for a missing level, and
 * GetGroupid reads group_id directly. army_types and information are kept as text, while desc and
 * icon are ints.
 */
namespace HOT.Config
{
    public class LevelInfo
    {

        // 1  关卡ID
        public int id
        {
            get;
            set;
        }

        // 2  副本名称
        public string name
        {
            get;
            set;
        }

        // 3  关卡类型
        public int level_type
        {
            get;
            set;
        }

        // 4  下一关卡
        public int next_id
        {
            get;
            set;
        }

        // 5  AI类型
        public int ai_type
        {
            get;
            set;
        }

        // 6  出兵数量
        public int army_num
        {
            get;
            set;
        }

        // 7  出兵列表
        public string army_types
        {
            get;
            set;
        }

        // 8  每日次数上限
        public int daily_limit
        {
            get;
            set;
        }

        // 9  图元配置
        public int standard_army
        {
            get;
            set;
        }

        // 10  标准回合数
        public int standard_turn
        {
            get;
            set;
        }

        // 11  关卡组ID
        public int group_id
        {
            get;
            set;
        }

        // 12  情报文本类型
        public int information_type
        {
            get;
            set;
        }

        // 13  情报文本
        public string information
        {
            get;
            set;
        }

        // 14  副本图标
        public int icon
        {
            get;
            set;
        }

        // 15  描述
        public int desc
        {
            get;
            set;
        }
    }
}
