/*
 * Switches the battle screen's panels according to a single display mode and forwards turn, round
 * and unit-selection events to them. ShowUI is the only method that sets the mode, and it applies
 * the visibility rules to every panel in one pass. SelectArmy and UpdateArmyDetail refresh the
 * detail panel without changing the mode.
 */
using HOT.Common;
using HOT.Config;
using UnityEngine;

namespace HOT.Battle
{
    public class BattleUI : MonoBehaviour
    {
        public UnityEngine.UI.Image imgbg;
        public DlgWin dlgWin;//胜利面板
        public DlgLose dlgLose;//失败面板
        public DlgArmyList dlgArmyList;//兵种列表
        public DlgBattleCtrl dlgBattleCrtl;//战斗控制面板
        public DlgSwitchRound dlgSwitchRound;//回合切换面板
        public DlgArmyDetail dlgArmyDetail;//兵种详细信息

        BattleUIMode Curbum;//当前UI 显示模式

        public BattleUI()
        {

        }

        void Start()
        {

        }

        /// <summary>
        /// 显示战斗UI类别
        /// </summary>
        /// <param name="bum"></param>
        public void ShowUI(BattleUIMode bum)
        {
            Curbum = bum;
            // bumNone closes the control panel and hides the turn-switch panel. Every other mode
            // shows the control panel except bumPlaceArmy, which hides it through
            // ShowDialog(false).
            if (bum == BattleUIMode.bumNone)
            {
                dlgBattleCrtl.CloseDialog();
                dlgSwitchRound.gameObject.SetActive(false);
            }
            else
            {
                dlgBattleCrtl.ShowDialog(bum != BattleUIMode.bumPlaceArmy);
            }

            // The detail, win and lose panels each appear only in their own mode. For example,
            // bumWin shows the control panel, the win panel and the background, and hides the
            // detail and lose panels.
            dlgArmyDetail.ShowDialog(bum == BattleUIMode.bumArmyDetail);

            dlgWin.ShowDialog(bum == BattleUIMode.bumWin);
            dlgLose.ShowDialog(bum == BattleUIMode.bumLose);

            // The background image appears only behind the win and lose panels.
            imgbg.gameObject.SetActive(bum == BattleUIMode.bumWin || bum == BattleUIMode.bumLose);
        }

        /// <summary>
        /// 回合切换 
        /// </summary>
        /// <param name="turn"></param>
        /// <param name="OnEnd"></param>
        public void SwitchTurn(int turn, System.Action OnEnd = null)
        {
            if (null == dlgSwitchRound)
            {
                return;
            }
            // The int is cast directly to WhosTurn, and OnEnd is handed to the turn-switch panel
            // unchanged.
            dlgSwitchRound.DoSilde((WhosTurn)turn, OnEnd);
        }

        /// <summary>
        /// 回合数切换
        /// </summary>
        public void SwitchRound(int rounds)
        {
            if (null == dlgBattleCrtl)
            {
                return;
            }
            dlgBattleCrtl.UpdateRoundInfo(rounds);
        }

        public void SelectArmy(Army army, BattleStage stage)
        {
            dlgBattleCrtl.OnArmySelected(army, stage);
            // A null selection hides the detail panel; otherwise the panel's contents refresh only
            // if it is already open.
            if (army == null)
            {
                dlgArmyDetail.ShowDialog(false);
            }
            else
            {
                UpdateArmyDetail(army, false);
            }
        }

        public void UpdateArmyDetail(Army army, bool show = true)
        {
            // show=false never opens the panel; it only keeps an open panel in step with the given
            // unit.
            if (show)
            {
                dlgArmyDetail.SetData(army);
                dlgArmyDetail.ShowDialog(show);
            }
            else
            {
                if (dlgArmyDetail.gameObject.activeSelf)
                {
                    dlgArmyDetail.SetData(army);
                }
            }

        }

    }

}
