/*
 * Decides whether a battle has ended and, when asked, announces the outcome and reports it to
 * TalkingData. The enemy castle being gone counts as a win. The player lord having no armies left
 * counts as a loss. The castle is checked first, so when both happen together the result is a win.
 * OnWin and OnLose are static callbacks that other code subscribes to.
 */
using UnityEngine;
using System.Collections.Generic;
using HOT.Battle;
using HOT.Around;
using HOT.Common;

namespace HOT.Battle
{
    public class WinnerManager
    {
        public static System.Action OnWin;
        public static System.Action OnLose;

        public static bool CheckWinner(bool ShowResult = false)
        {
            // With ShowResult false this only reports whether the battle is over, firing no
            // callbacks or analytics.
            if (!BattleHelper.IsCastleAlive())
            {
                if (ShowResult)
                {
                    Win();
                    SaveTalkingData(true);
                }
                return true;
            }

            // Reached only while the castle still stands.
            Lord lord = BattleHelper.DataMngr.LordMngr.GetLordPlayer();
            if (lord.ArmyMngr.GetArmyCount() == 0)
            {
                if (ShowResult)
                {
                    Lose();
                    SaveTalkingData(false);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Skips silently when nothing has subscribed.
        /// </summary>
        private static void Win()
        {
            if ( OnWin == null ) return;
            OnWin();
        }

        private static void Lose()
        {
            if ( OnLose == null ) return;
            OnLose();
        }

        private static void SaveTalkingData(bool win)
        {
            // On a win it records the level pass plus round count, number of armies used, dead
            // army count, level score and the used army ids joined by commas, e.g. [3, 7] becomes
            // "3,7". On a loss it only records the failed exit.
            int level = LevelManager.Instance.CurLevel;
            if (win)
            {
                TalkingDataHelper.Instance.PassLevel(level);
                List<int> armyList = BattleHelper.DataMngr.DamageStatis.GetUsedArmys();
                TalkingDataHelper.Instance.PassLevelEvent(level, BattleDefine.Round, 
                    armyList.Count, BattleHelper.DataMngr.DamageStatis.GetDeadArmyCnt(),
                    LevelManager.Instance.GetLevelScore(level),
                    string.Join(",", armyList.ToArray())
                );
            }
            else
            {
                TalkingDataHelper.Instance.ExitLevel_Fail(level);
            }
        }
    }
}
