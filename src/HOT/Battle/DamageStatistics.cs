/*
 * Records per-round damage for both camps, plus the armies used and lost in a battle, for later
 * totals and scoring. Damage is keyed by the current BattleDefine.Round, so AddDamage must be
 * called while that round is current.
 */
using System;
using System.Collections.Generic;

namespace HOT.Battle
{
    public class DamageStatistics
    {
        private Dictionary<int, int> dicDamage_Red;//回合=》伤害
        private Dictionary<int, int> dicDamage_Blue;//回合=》伤害

        private List<int> lstUsedArmys;//上阵部队
        private List<int> lstDeadArmys;//阵亡部队

        public DamageStatistics()
        {
            dicDamage_Red = new Dictionary<int, int>();
            dicDamage_Blue = new Dictionary<int, int>();

            lstDeadArmys = new List<int>();
            lstUsedArmys = new List<int>();
        }

        public void Destroy()
        {
            Clear();
        }

        public void AddDamage(int camp, int damage)
        {
            Dictionary<int, int> dic = GetDicByCamp(camp);
            // Repeated hits in one round add up under the same key.
            if (dic.ContainsKey(BattleDefine.Round))
            {
                dic[BattleDefine.Round] += damage;
            }
            else
            {
                dic.Add(BattleDefine.Round, damage);
            }
        }

        public int GetTotalDamage(int camp, int rounds)
        {
            int result = 0;
            Dictionary<int, int> dic = GetDicByCamp(camp);

            int lastRound = 0;
            // Sums the given number of rounds before the current one, excluding the current round
            // and rounds at or below zero; at Round 5 with rounds 2, rounds 4 and 3 are added.
            for (int i = 1; i <= rounds; i++)
            {
                lastRound = BattleDefine.Round - i;
                if (lastRound > 0 && dic.ContainsKey(lastRound))
                {
                    result += dic[lastRound];
                }
            }

            return result;
        }

        public void InitUsedArmys(List<Army> UsedArmys)
        {
            lstUsedArmys.Clear();
            for (int i = 0; i < UsedArmys.Count; i++)
            {
                lstUsedArmys.Add(UsedArmys[i].ArmyId);
            }

            // Stores army ids in ascending order with duplicates kept, replacing any earlier list.
            lstUsedArmys.Sort((x, y) =>
            {
                return x.CompareTo(y);
            });
        }

        /// <summary>
        /// Returns the live list, so callers see later additions and Clear.
        /// </summary>
        public List<int> GetUsedArmys()
        {
            return lstUsedArmys;
        }

        public void AddDeadArmy(int armyid)
        {
            lstDeadArmys.Add(armyid);
        }

        public int GetDeadArmyCnt()
        {
            return lstDeadArmys.Count;
        }

        public List<int> GetDeadArmys()
        {
            return lstDeadArmys;
        }

        public void Clear()
        {
            dicDamage_Blue.Clear();
            dicDamage_Red.Clear();

            lstDeadArmys.Clear();
            lstUsedArmys.Clear();
        }

        /// <summary>
        /// Only LordDCamp.Red maps to red; every other camp value, including unknown ones, uses the
        /// blue dictionary.
        /// </summary>
        private Dictionary<int, int> GetDicByCamp(int camp)
        {
            return camp == LordDCamp.Red ? dicDamage_Red : dicDamage_Blue;
        }


    }
}
