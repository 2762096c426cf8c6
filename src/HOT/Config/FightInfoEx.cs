namespace HOT.Config
{
    /// <summary>
    /// Wraps one FightInfo row for a single army and adds that army's buff bonuses to some stats
    /// each time they are read.
    /// </summary>
    public class FightInfoEx
    {
        private FightInfo info = null;
        private object army = null;

        /// <summary>
        /// The row is fetched once, here; army is kept untyped and handed to BuffCalc for every
        /// buffed read.
        /// </summary>
        public FightInfoEx(int fightid,object obj)
        {
            info = ConfigMgr.Instance.GetFight(fightid);
            army = obj;
        }
        /// <summary>
        /// 兵种ID
        /// <returns>The fight identifier.</returns>
        /// </summary>
        public int fight_id
        {
            get
            {
                return info.fight_id;
            }
        }

        /// <summary>
        /// 攻击值min
        /// <returns>The attack minimum.</returns>
        /// </summary>
        public int attack_min
        {
            get {
                // The same attack bonus goes on min and max, so the spread stays the same: 10..14
                // with +3 becomes 13..17.
                return info.attack_min + BuffCalc.GetAttackPowerAdd(army);
            }
        }

        /// <summary>
        /// 攻击值max
        /// <returns>The attack max.</returns>
        /// </summary>
        public int attack_max
        {
            get
            {
                return info.attack_max + BuffCalc.GetAttackPowerAdd(army);
            }
        }

        /// <summary>
        /// 生命值
        /// <returns>The hp.</returns>
        /// </summary>
        public int hp
        {
            get
            {
                // hp is not changed by buffs here; the BTAddHPAndPower effect is not applied in
                // this class.
                return info.hp;
            }
        }

        /// <summary>
        /// 攻击类型  1物理  2魔法
        /// <returns>The type of the attack.</returns>
        /// </summary>
        public int attack_type
        {
            get
            {
                return info.attack_type;
            }
        }

        /// <summary>
        /// 攻击距离min
        /// <returns>The minimum range.</returns>
        /// </summary>
        public int min_range
        {
            get
            {
                // Only the far end of the range grows with buffs: 1..3 with +1 becomes 1..4.
                return info.min_range;
            }
        }

        /// <summary>
        /// 攻击距离max
        /// <returns>The max range.</returns>
        /// </summary>
        public int max_range
        {
            get
            {
                return info.max_range + BuffCalc.GetAttackRangeAdd(army);
            }
        }

        /// <summary>
        /// 兵力类型   1 远程 2近程
        /// <returns>The type of the damage.</returns>
        /// </summary>
        public int damage_type
        {
            get
            {
                return info.damage_type;
            }
        }

        /// <summary>
        /// 行动力
        /// <returns>The action value.</returns>
        /// </summary>
        public int actionValue
        {
            get
            {
                // Buffs can raise or lower movement, so this value can drop below the table value.
                return info.actionValue + BuffCalc.GetMotionLimitAdd(army);
            }
        }

        /// <summary>
        ///初始怒气
        /// <returns>The attack value.</returns>
        /// </summary>
        public int attackValue
        {
            get
            {
                return info.attackValue;
            }
        }

        /// <summary>
        ///视野距离
        /// <returns>The vision.</returns>
        /// </summary>
        public int vision
        {
            get
            {
                return info.vision;
            }
        }

        /// <summary>
        /// 攻击cd
        /// <returns>The cd_attack value.</returns>
        /// </summary>
        public int cd_attack
        {
            get
            {
                return info.cd_attack;
            }
        }

    }
}
