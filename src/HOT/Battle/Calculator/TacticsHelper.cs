/*
 * Computes the sniper damage multiplier. An attacker whose configured tactics include
 * CTacticsID.Besiege gains a bonus for each army returned by CostCalc.GetNeighborMyArmy around the
 * attacker and defender that also has that tactic.
 */
using HexCore;
using HOT.Config;
using HOT.Data;
using System.Collections.Generic;

namespace HOT.Battle.Calculator
{
    public class TacticsHelper
    {
        public TacticsHelper()
        {

        }

        public static bool IsCanSinperType(int armyid)
        {
            ArmyInfo armyinfo = ConfigMgr.Instance.GetArmy(armyid);
            if (armyinfo != null)
            {
                List<int> lst = InfoHelper.CfgToIntList(armyinfo.tactics);
                return lst.Contains(CTacticsID.Besiege);
            }
            return false;
        }

        public static float GetTotalSinperAddition(Army attacker, Army defender)
        {
            List<Army> lst = GetSinperCnt(attacker, defender);

            float ratio = 1;
            if (lst == null)
            {
                return ratio;
            }

            // The ratio starts at 1 and grows per qualifying army, so one ArmyId 2 army and one
            // other army give 1 + SniperAddInfantry + SniperAddOthers.
            for (int i = 0; i < lst.Count; i++)
            {
                if (lst[i].ArmyId == 2)//炮手
                {
                    ratio += CalcDefine.SniperAddInfantry;
                }
                else
                {
                    ratio += CalcDefine.SniperAddOthers;
                }
            }

            return ratio;
        }

        public static List<Army> GetSinperCnt(Army attacker, Army defender)
        {
            List<Army> lstRet = new List<Army>();
            // A non-qualifying attacker or a null defender yields an empty list, so the multiplier
            // stays 1.
            if (IsCanSinperType(attacker.ArmyId) && defender != null)
            {
                // Neighbors come from CostCalc for the attacker and defender cells, and only those
                // whose own config includes Besiege count.
                List<Army> neighbors = CostCalc.GetNeighborMyArmy(attacker.CurPos, defender.CurPos,false);
                for (int i = 0; i < neighbors.Count; i++)
                {
                    if (IsCanSinperType(neighbors[i].ArmyId))
                    {
                        lstRet.Add(neighbors[i]);
                    }
                }
            }

            return lstRet;
        }
    }
}
