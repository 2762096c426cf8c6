/*
 * Works out anger gains after attacks and reads anger-skill settings from ConfigMgr. Gains are
 * returned as AngerReturn pairs of army and amount, so one attack can credit both the attacker and
 * any helping snipers. Skill settings are parsed from strings: buff ids are separated by '&', and
 * target scopes are '$'-separated entries of two '&'-joined numbers, turned into map cells around
 * the target. AngerCalc sits in namespace Hot.Battle.Calculator and reaches the HOT types through
 * the using directives inside it.
 */
using System.Collections.Generic;
using System.Linq;
using HexCore;
using HOT.Config;
using HOT.Data;

namespace Hot.Battle.Calculator
{
    using HOT.Battle;
    using HOT.Battle.Calculator;

    public class AngerCalc
    {
        /*
         根据兵种获取基础怒气值
         */
        public static int GetBaseAnger(Army army)
        {
            return army.ArmyInfo.anger_value;
        }

        /// <summary>
        /// True only when a suppress-type attacker hits a tower or scout; a null on either side
        /// gives false.
        /// </summary>
        public static bool IsPressingAndTower(Army attackArmy, Army beAttackedArmy)
        {
            if (attackArmy == null || beAttackedArmy == null)
            {
                return false;
            }

            if (attackArmy.ArmyInfo.army_type == (int)eArmyType.atSuppress)
            {
                if (beAttackedArmy.ArmyInfo.army_type == (int)eArmyType.atTower ||
                    beAttackedArmy.ArmyInfo.army_type == (int)eArmyType.atScout)
                {
                    return true;
                }
            }

            return false;
        }

        public static List<AngerReturn> GetSinperAddAnger(Army attackArmy, Army beAttackArmy)
        {
            List<Army> armys =
                HOT.Battle.Calculator.TacticsHelper.GetSinperCnt(attackArmy, beAttackArmy);//获取符合增益条件的所有狙击兵

            List<AngerReturn> lstReturn = new List<AngerReturn>();
            for (int i = 0; i < armys.Count; i++)
            {
                // Each qualifying sniper gets the same fixed gain, CalcDefine.SinperAnger rounded,
                // which is 10.
                int fAddValue = (int)System.Math.Round(CalcDefine.SinperAnger);
                lstReturn.Add(new AngerReturn(armys[i], fAddValue));
            }
            return lstReturn;
        }

        public static AngerReturn GetBeAttackedAddAnger(Army beAttackedArmy)
        {
            // Always CalcDefine.BeAttackedAnger rounded, which is 10, whatever the damage.
            int fAddValue = (int)System.Math.Round(CalcDefine.BeAttackedAnger);
            return new AngerReturn(beAttackedArmy, fAddValue);
        }

        /*
         获取增加的怒气值
         */
        public static List<AngerReturn> GetAttackAddAnger(Army attackArmy, Army beAttackedArmy, int Damage)
        {
            List<AngerReturn> lstReturn = new List<AngerReturn>();

            // With no target, the attacker just gets its base anger_value.
            if (beAttackedArmy == null)
            {
                lstReturn.Add(new AngerReturn(attackArmy, attackArmy.ArmyInfo.anger_value));
                return lstReturn;
            }

            // Doubled on a kill as well as when a suppress army hits a tower or scout. Example:
            // anger_value 35 and target CurHP 20 give 70 for Damage 25 and 35 for Damage 15.
            // Damage exactly equal to CurHP also counts as a kill.
            if (IsPressingAndTower(attackArmy, beAttackedArmy) || beAttackedArmy.CurHP <= Damage)//如果是重压兵 攻击 建筑塔      击杀
            {
                lstReturn.Add(new AngerReturn(attackArmy, attackArmy.ArmyInfo.anger_value * 2));
            }
            else
            {
                lstReturn.Add(new AngerReturn(attackArmy, attackArmy.ArmyInfo.anger_value));
            }

            // Sniper gains are appended only when the attacker's army id is a sniper-capable type.
            if (HOT.Battle.Calculator.TacticsHelper.IsCanSinperType(attackArmy.ArmyId))
            {
                List<AngerReturn> lstSniper = GetSinperAddAnger(attackArmy, beAttackedArmy);
                for (int i = 0; i < lstSniper.Count; i++)
                {
                    lstReturn.Add(lstSniper[i]);
                }
            }
            return lstReturn;
        }

        public static int GetAngerSkill(Army army)
        {
            return army.ArmyInfo.skill_id;
        }

        public static List<int> GetAngerSkillBuffToMe(int skill_id)
        {
            List<int> lstBuff = new List<int>();
            AngerInfo angerInfo = ConfigMgr.Instance.GetAnger(skill_id);

            // self_buffid is a '&'-separated list of ints; an empty string gives no buffs.
            string[] selfBuffStrings = angerInfo.self_buffid.Split(new char[] { '&' }, System.StringSplitOptions.RemoveEmptyEntries);
            // Example: self_buffid "3&7" gives [3, 7]. A piece that is not an integer makes
            // Convert.ToInt32 throw.
            var len = selfBuffStrings.Count();
            for (var i = 0; i < len; ++i)
            {
                var buffid = System.Convert.ToInt32(selfBuffStrings[i]);
                lstBuff.Add(buffid);
            }
            return lstBuff;

        }

        public static List<int> GetAngerSkillBuffToEnemy(int skill_id)
        {
            List<int> lstBuff = new List<int>();
            AngerInfo angerInfo = ConfigMgr.Instance.GetAnger(skill_id);

            // Same parsing as GetAngerSkillBuffToMe, but reading target_buffid.
            string[] targetBuffStrings = angerInfo.target_buffid.Split(new char[] { '&' }, System.StringSplitOptions.RemoveEmptyEntries);
            var len = targetBuffStrings.Count();
            for (var i = 0; i < len; ++i)
            {
                var buffid = System.Convert.ToInt32(targetBuffStrings[i]);
                lstBuff.Add(buffid);
            }
            return lstBuff;
        }

        public static List<CellPos> GetAngerSkillCanAttackEnemy(Army attacker, CellPos myPos, CellPos toPos)
        {
            List<CellPos> lstAttack = new List<CellPos>();
            AngerInfo angerInfo = ConfigMgr.Instance.GetAnger(attacker.ArmyInfo.skill_id);
            // An empty target_scope yields no cells for every skill type, including the line
            // attack, which does not otherwise read the scope.
            if (string.IsNullOrEmpty(angerInfo.target_scope))
            {
                return lstAttack;
            }

            string[] targetScopeStrings = angerInfo.target_scope.Split('$');

            HexMap map = BattleHelper.DataMngr.MapMngr.GetMap("default");
            switch (angerInfo.type)
            {
                case (int)AngerType.AngerHorSelfAttack:
                    // Only a suppress-type army strikes along the line from itself.
                    if (attacker.ArmyInfo.army_type == (int)eArmyType.atSuppress)
                    {
                        lstAttack = HOT.Battle.Calculator.CostCalc.GetLineAttackCells(myPos, toPos,
                            attacker.FightInfo.max_range, attacker.FightInfo.min_range);
                        // The line ends on the target, which the caller adds itself.
                        lstAttack.Remove(toPos);
                    }
                    break;
                case (int)AngerType.AngerPenetrativeAttack:
                    // The relation is taken of the target to the attacker. Each scope entry's
                    // first number then turns that direction and its second number is how many
                    // cells out to step.
                    HexLineType relation = HexHelper.GetRelation(toPos, myPos);
                    if (relation == HexLineType.hltNone)
                    //没有方向
                    {
                        return HexHelper.GetNeighbors(toPos, BattleHelper.DataMngr.MapMngr.GetMap("default"),
                            false); //返回四周邻居
                    }

                    for (var i = 0; i < targetScopeStrings.Count(); ++i)
                    {
                        var values = targetScopeStrings[i].Split('&');
                        var a = System.Convert.ToInt32(values[0]);
                        var b = System.Convert.ToInt32(values[1]);
                        // Example: relation 2 with entry "1&1" gives direction 1, one cell from
                        // the target. Entry "6&2" gives (1 + 5) % 6 = 0, two cells out; the modulo
                        // wraps directions past 5.
                        var dir = ((int)relation - 1 + a - 1) % 6;
                        //计算会受到的坐标
                        CellPos cellPos = HexHelper.GetOnDirectionCell(map, dir, toPos, b);
                        // A result equal to the target, as at the map edge, is not added.
                        if (cellPos != toPos)
                        {
                            lstAttack.Add(cellPos);
                        }
                    }
                    break;
                case (int)AngerType.AngerRadiativeAttack:
                    for (var i = 0; i < targetScopeStrings.Count(); ++i)
                    {
                        var values = targetScopeStrings[i].Split('&');
                        var a = System.Convert.ToInt32(values[0]);
                        var b = System.Convert.ToInt32(values[1]);

                        // Unlike the penetrative case, the direction a - 1 is fixed and does not
                        // depend on where the attacker stands.
                        CellPos cellPos = HexHelper.GetOnDirectionCell(map, a - 1, toPos, b);
                        if (cellPos != toPos)
                        {
                            lstAttack.Add(cellPos);
                        }
                    }
                    break;
            }

            // Skill types not handled by the switch return the empty list.
            return lstAttack;
        }

        public static float GetSkillAdd(int skill_id)
        {
            AngerInfo angerInfo = ConfigMgr.Instance.GetAnger(skill_id);
            return angerInfo.attack_value;
        }
    }
}

namespace HOT.Battle.Calculator
{
    /// <summary>
    /// Pairs an army with the anger it gains. Built by the AngerCalc methods for the caller to
    /// apply.
    /// </summary>
    public class AngerReturn
    {
        public AngerReturn(Army army, int addAnger)
        {
            this.army = army;
            this.addAnger = addAnger;
        }

        public Army army { get; set; }

        public int addAnger { get; set; }
    }
}
