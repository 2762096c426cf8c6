/*
 * Plain data holder for one mutex entry; InfoHelper.IsMutex treats mutex_object as an "&"-joined
 * id list, so "12&3" matches 3 but not 2.
 */
namespace HOT.Config
{
    public class MutexInfo
    {

        // 1  互斥ID
        public int mutex_id
        {
            get;
            set;
        }

        // 2  互斥对象
        public string mutex_object
        {
            get;
            set;
        }

        // 3  备注
        public string memo
        {
            get;
            set;
        }
    }
}
