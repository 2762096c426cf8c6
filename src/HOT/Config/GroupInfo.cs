/*
 * Plain data holder for one level-group entry; InfoHelper.GetGroupName returns desc, or an empty
 * string when no group row exists.
 */
namespace HOT.Config
{
    public class GroupInfo
    {

        // 1  组ID
        public int id
        {
            get;
            set;
        }

        // 2  下一组ID
        public int next_id
        {
            get;
            set;
        }

        // 3  描述
        public string desc
        {
            get;
            set;
        }
    }
}
