/*
 * Plain data holder for one facade entry, which InfoHelper.GetFacadeInfo fetches by an army's
 * facade_id; army_desc is an int, not text.
 */
namespace HOT.Config
{
    public class FacadeInfo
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

        // 3  兵种描述
        public int army_desc
        {
            get;
            set;
        }

        // 4  兵种图标
        public int army_icon
        {
            get;
            set;
        }

        // 5  兵种模型
        public int army_3d_resource
        {
            get;
            set;
        }

        // 6  类型
        public int model_type
        {
            get;
            set;
        }
    }
}
