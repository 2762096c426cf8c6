/*
 * Scores a finished level against its configured standards: using fewer armies than standard_army,
 * fewer rounds than standard_turn and losing fewer armies all raise the integer score.
 */
using Hot.Battle.Calculator;
using HexCore;
using HOT.Common;
using HOT.Config;
using UnityEngine;
using CellPos = HexCore.CellPos;

namespace HOT.Battle.Calculator
{
    //计算关卡有多少颗星
    public class ScoreCalc
    {
        private const float BaseScore = 20.0f;

        private const float ArmyRatio = 20.0f;

        private const float RoundRatio = 60.0f;

        private const float DeadthRatio = 60.0f;

        public static int Calc(int UsedArmyCnt, int Levelid, int Rounds, int DeadArmyCnt)
        {
            if (UsedArmyCnt == 0)
            {
                return 0;
            }
            LevelInfo level = ConfigMgr.Instance.GetLevel(Levelid);
            if (level == null)
            {
                return 0;
            }

            string log = "过关加权{0}，标准部队数{1},实际上阵部队数{2}，标准回合数{3}，实际回合数{4}，战损部队数{5}，标准部队数{6}，关卡ID{7}";
            log = string.Format(log, BaseScore, level.standard_army, UsedArmyCnt, level.standard_turn, Rounds, DeadArmyCnt, level.standard_army, Levelid);
            LogHelper.Log(log);

            // Each ratio is 1 at the standard, so using 4 of 4 standard armies in 10 of 10 rounds
            // with no losses scores 20+20+60+60 = 160; the cast then truncates any fraction.
            float score = BaseScore + ((float)level.standard_army / UsedArmyCnt) * ArmyRatio +
                ((float)level.standard_turn / Rounds) * RoundRatio + (1 - ((float)DeadArmyCnt / level.standard_army)) * DeadthRatio;

            LogHelper.Log($"总得分{score}");
            return (int)score;
        }
    }
}
