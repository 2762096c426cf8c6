/*
 * Plain data holder for one anger-skill entry, plus the enum of values its type field takes. Every
 * property is an auto-implemented get/set with no checks, and target_scope and both buff ids are
 * kept as raw text for the reader to parse.
 */
namespace HOT.Config
{
    public class AngerInfo
    {

        // 1 ID
        public int id
        {
            get;
            set;
        }

        // 2  技能名称
        public string name
        {
            get;
            set;
        }


        // 3  技能描述
        public string des
        {
            get;
            set;
        }

        // 4  对敌攻击加成
        public float attack_value
        {
            get;
            set;
        }

        // 5  施加给自身的buffidID
        public string self_buffid
        {
            get;
            set;
        }

        // 6  作用于目标的BUFFID
        public string target_buffid
        {
            get;
            set;
        }

        // 7  动画类型
        public int type
        {
            get;
            set;
        }

        // 8  影响范围
        public string target_scope
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 怒气技能的范围类型，即 AngerInfo.type 的取值
    /// </summary>
    public enum AngerType
    {
        /// <summary>
        /// Values start at 1, so a type of 0 matches none of these.
        /// </summary>
        AngerHorSelfAttack = 1,     //从自身起的直线攻击
        AngerPenetrativeAttack = 2, //穿透攻击，方向相对攻击线
        AngerRadiativeAttack = 3,   //辐射攻击，方向为绝对方向
    }
}
