/*
 * Plain data holder for one tactics entry; effect_info and effect_value are kept as raw strings,
 * so any splitting or number parsing is left to whoever reads them.
 */
namespace HOT.Config
{
    public class TacticsInfo
    {

        // 1  ID
        public int ID
        {
            get;
            set;
        }

        // 2 天气名称
        public string name
        {
            get;
            set;
        }

        // 3 天气描述
        public string desc
        {
            get;
            set;
        }

        // 4 增益消耗
        public string effect_info
        {
            get;
            set;
        }

        // 5 增益效果
        public string effect_value
        {
            get;
            set;
        }
    }
}
