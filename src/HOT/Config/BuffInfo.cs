/*
 * Plain data holder for one buff entry; every field is an auto-implemented get/set with no checks,
 * and only des is text.
 */
namespace HOT.Config
{
    public class BuffInfo
    {

        // 1  ID
        public int id
        {
            get;
            set;
        }

        // 2  影响类型
        public int effect_type
        {
            get;
            set;
        }

        // 3  影响数值
        public int effect_value
        {
            get;
            set;
        }

        // 4  持续轮数
        public int round_count
        {
            get;
            set;
        }

        // 5  BUFF时间
        public int time
        {
            get;
            set;
        }

        // 6  buff图标
        public int icon
        {
            get;
            set;
        }

        // 7  描述文本
        public string des
        {
            get;
            set;
        }
    }
}
