/*
 * Plain data holder mapping a string id, unlike the int ids elsewhere, to a resource path.
 */
namespace HOT.Config
{
    public class ModeltexInfo
    {

        // 1  id
        public string id
        {
            get;
            set;
        }

        // 2  资源路径
        public string path
        {
            get;
            set;
        }
    }
}
