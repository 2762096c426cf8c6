/*
 * Plain data holder for one fight entry's base stats. FightInfoEx reads it by fight id and adds
 * BuffCalc bonuses to attack_min, attack_max, max_range and actionValue, passing the other fields
 * through unchanged; with attack_min 10 and a bonus of 3, FightInfoEx.attack_min reads 13.
 */
namespace HOT.Config
{
    public class FightInfo
    {

        // 1  兵种ID
        public int fight_id
        {
            get;
            set;
        }

        // 2  攻击值min
        public int attack_min
        {
            get;
            set;
        }

        // 3  攻击值max
        public int attack_max
        {
            get;
            set;
        }

        // 4  生命值
        public int hp
        {
            get;
            set;
        }

        // 5  攻击类型
        public int attack_type
        {
            get;
            set;
        }

        // 6  攻击距离min
        public int min_range
        {
            get;
            set;
        }

        // 7  攻击距离max
        public int max_range
        {
            get;
            set;
        }

        // 8  兵力类型
        public int damage_type
        {
            get;
            set;
        }

        // 9  行动力
        public int actionValue
        {
            get;
            set;
        }

        // 10  初始怒气
        public int attackValue
        {
            get;
            set;
        }

        // 11  视野距离
        public int vision
        {
            get;
            set;
        }

        // 12  攻击cd
        public int cd_attack
        {
            get;
            set;
        }
    }
}
