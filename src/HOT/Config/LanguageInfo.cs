/*
 * Plain data holder for one text entry; InfoHelper.GetLanguageStr returns only Chinese_desc, or an
 * empty string for a missing key.
 */
namespace HOT.Config
{
    public class LanguageInfo
    {

        // 1  ID
        public int id
        {
            get;
            set;
        }

        // 2  中文描述
        public string Chinese_desc
        {
            get;
            set;
        }

        // 3  英文描述
        public string English_desc
        {
            get;
            set;
        }
    }
}
