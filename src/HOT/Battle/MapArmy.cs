/*
 * Creates and tracks the view of each army on the map. AddArmy loads the army's model by its
 * facade row and places a copy on its cell. It then attaches copies of the templates: a blood bar,
 * an energy bar, damage digits and a type icon, plus a launcher and its switch for siege armies.
 * armyLst holds the listed views, and the lookups by cell or by Army data and the visibility,
 * shield, lonely-text and launcher passes all walk it. RemoveArmy drops a dying army from the list
 * while its view lives on until KillArmy destroys it. npcIconLst owns the NPC marker copies so
 * they can be replaced as a set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using HexCore;
using HOT.Config;
using HOT.Data;
using HOT.Battle.Calculator;

namespace HOT.Battle
{
    /// <summary>
    /// 地图上的士兵显示：创建、查找、销毁士兵，并管理它们的血条、怒气条、伤害数字、类型图标和机械的发射器。
    /// Templates below are inactive objects that are copied for each army.
    /// </summary>
    public class MapArmy : MonoBehaviour
    {
        //血条模板，复制后放在本节点下，自己跟随士兵
        public BloodCtrlBhr BloodPrefab;
        //怒气条模板，复制后放在血条的面板下
        public EnergyCtrlBhr EnergyPrefab;
        //怒气满特效模板，复制后放在士兵下
        public GameObject EnergyFullPrefab;
        //伤害数字模板，复制后放在士兵下
        public DamageNumber DamageNumPrefab;
        //士兵类型图标模板，复制后放在血条的面板下
        public Image ArmyTypeIconPrefab;
        //投石发射器模板（投石机），复制后放在士兵本体下
        public StoneLauncher StoneLauncherPrefab;
        //弩发射器模板（弩兵），复制后放在士兵本体下
        public BrakeLauncher BrakeLauncherPrefab;
        //发射器开关模板：带RectTransform的节点，子节点上有LauncherSwitch和Image
        public GameObject LauncherSwitchPrefab;
        //npc位置提示图标模板，复制后放在士兵下
        public GameObject NpcIconPrefab;
        //死亡面板
        public ArmyDiedPanel armyDiedPanel;

        //所有活着的士兵，死亡中的士兵已被移除
        private List<ArmyCtrlBhr> armyLst = new List<ArmyCtrlBhr>();
        //npc位置提示图标
        private List<GameObject> npcIconLst = new List<GameObject>();

        /// <summary>
        /// 士兵模型的预制体，按外观表的army_3d_resource从Resources加载
        /// </summary>
        public GameObject GetArmyModel(int armyid)
        {
            FacadeInfo info = InfoHelper.GetFacadeInfo(armyid);
            // The model path comes from the army's facade row: Prefabs/Army/ followed by
            // army_3d_resource.
            return Resources.Load<GameObject>(string.Format("Prefabs/Army/{0}", info.army_3d_resource));
        }

        /// <summary>
        /// 在士兵所在格子上创建它的显示
        /// </summary>
        public void AddArmy(Army army, int camp)
        {
            // The copy goes under this object, where Clear searches for views. It is activated
            // because the loaded model may be stored inactive.
            GameObject go = Instantiate(GetArmyModel(army.ArmyId), transform);
            go.SetActive(true);
            // The position comes from the army's cell, relative to MapArmy.
            go.transform.localPosition = HexMetrics.GetWorldPosByCoord(army.CurPos);

            ArmyCtrlBhr ctrl = go.GetComponent<ArmyCtrlBhr>();
            ctrl.SetData(army, camp);

            //血条
            ctrl.Blood = CreateItem(BloodPrefab.gameObject, transform).GetComponent<BloodCtrlBhr>();
            // The blood bar is a sibling of the model under MapArmy, not its child. The energy bar
            // and type icon are placed in its PanelTrans, so it must exist first.
            ctrl.Blood.SetData(ctrl);

            //怒气条
            ctrl.Energy = CreateItem(EnergyPrefab.gameObject, ctrl.Blood.PanelTrans).GetComponent<EnergyCtrlBhr>();
            // The energy-full effect is copied under the model and handed to the energy bar along
            // with ctrl.
            ctrl.Energy.SetData(ctrl, CreateItem(EnergyFullPrefab, go.transform));

            //伤害数字
            ctrl.DamageNum = CreateItem(DamageNumPrefab.gameObject, go.transform).GetComponent<DamageNumber>();

            //类型图标
            GameObject icon = CreateItem(ArmyTypeIconPrefab.gameObject, ctrl.Blood.PanelTrans);
            // The icon's sprite is picked by the army's army_type.
            icon.GetComponent<Image>().sprite = ArmyInfoManager.Instance.GetArmyTypeIcon(army.ArmyInfo.army_type);
            ctrl.ArmyTypeIcon = icon;

            //机械：发射器和它的开关。弩兵沿直线射，投石机落在一个格子上
            if (army.ArmyInfo.army_type == (int)eArmyType.atSuppress)
            {
                // The launcher stays inactive until its switch is clicked.
                if (army.ArmyId == CArmyID.aidBallista)
                {
                    // Only siege (atSuppress) armies get a launcher under the model's MainTrans.
                    // The ballista gets the straight-line BrakeLauncher, and ArmyCtrl links it
                    // back to its owner.
                    BrakeLauncher brake = Instantiate(BrakeLauncherPrefab, ctrl.MainTrans);
                    brake.ArmyCtrl = ctrl;
                }
                else
                {
                    // Every other siege army gets the StoneLauncher, which lands on one cell.
                    StoneLauncher stone = Instantiate(StoneLauncherPrefab, ctrl.MainTrans);
                    stone.ArmyCtrl = ctrl;
                }
                // The switch is closed as soon as it is copied, so it stays hidden until
                // ShowLauncherSwitch. Both switch methods find it again by searching the model's
                // children.
                CreateItem(LauncherSwitchPrefab, go.transform).GetComponentInChildren<LauncherSwitch>().Close();
            }

            // Only now does the view join armyLst and become visible to GetArmy and the refresh
            // passes.
            armyLst.Add(ctrl);
        }

        /// <summary>
        /// 按显示的格子找士兵（显示位置可能落后于数据）
        /// </summary>
        public ArmyCtrlBhr GetArmy(CellPos pos)
        {
            // A linear search returns the first listed view on the displayed cell, or null. Views
            // already dropped by RemoveArmy are not found.
            for (int i = 0; i < armyLst.Count; i++)
            {
                if (armyLst[i].Pos == pos)
                {
                    return armyLst[i];
                }
            }
            return null;
        }

        public ArmyCtrlBhr GetArmy(Army army)
        {
            for (int i = 0; i < armyLst.Count; i++)
            {
                // Matches the view whose Data equals this army, whatever cell it is shown on.
                if (armyLst[i].Data == army)
                {
                    return armyLst[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 只从列表中去掉（士兵正在死亡），显示由KillArmy销毁
        /// </summary>
        public void RemoveArmy(ArmyCtrlBhr ctrl)
        {
            // Remove leaves the list unchanged when ctrl is absent.
            armyLst.Remove(ctrl);
        }

        /// <summary>
        /// 销毁士兵。isDead: true when it died in battle (already removed by RemoveArmy), false when
        /// it is taken off the map; both are destroyed the same way. The cell's shield is refreshed,
        /// not hidden: a melee killer may already stand on the cell.
        /// </summary>
        public void KillArmy(ArmyCtrlBhr ctrl, bool isDead)
        {
            // Removing again does nothing for an army RemoveArmy already dropped.
            armyLst.Remove(ctrl);
            // The view leaves the list before the refresh, so GetArmy(pos) finds whichever other
            // army now stands on that cell, or none, and the shield follows that army.
            RefreshShieldEffect(ctrl.Pos);
            ctrl.Destroy();
        }

        public void KillArmy(CellPos pos, bool isDead)
        {
            // Resolves the view by its displayed cell, then takes the same path.
            KillArmy(GetArmy(pos), isDead);
        }

        /// <summary>
        /// 清除所有士兵，包括还在播放死亡的
        /// </summary>
        public void Clear()
        {
            // Inactive children are included, so views already dropped from the list but still
            // playing death are destroyed too.
            ArmyCtrlBhr[] ctrls = GetComponentsInChildren<ArmyCtrlBhr>(true);
            for (int i = 0; i < ctrls.Length; i++)
            {
                ctrls[i].Destroy();
            }
            armyLst.Clear();
            npcIconLst.Clear();
            armyDiedPanel.Clear();
        }

        public void HideAllArmy()
        {
            for (int i = 0; i < armyLst.Count; i++)
            {
                armyLst[i].SetVisible(false);
            }
        }

        /// <summary>
        /// 显示视野内格子上的士兵
        /// </summary>
        public void ShowArmy(List<CellPos> cellLst)
        {
            for (int i = 0; i < armyLst.Count; i++)
            {
                // This pass only turns views on and never hides any. Calling HideAllArmy first
                // leaves exactly the listed views on cells in cellLst visible.
                if (cellLst.Contains(armyLst[i].Pos))
                {
                    armyLst[i].SetVisible(true);
                }
            }
        }

        /// <summary>
        /// 新回合：恢复所有士兵的状态
        /// </summary>
        public void ResetAllArmyState()
        {
            for (int i = 0; i < armyLst.Count; i++)
            {
                // Each listed view is set to state 0 at the new round.
                armyLst[i].SetArmyState(0);
            }
        }

        public void RefreshAllArmyFreezing()
        {
            for (int i = 0; i < armyLst.Count; i++)
            {
                armyLst[i].RefreshFreezing();
            }
        }

        public void RefreshAllShieldEffect()
        {
            for (int i = 0; i < armyLst.Count; i++)
            {
                RefreshShieldEffect(armyLst[i].Pos);
            }
        }

        /// <summary>
        /// 格子上有可见的士兵，且地形减少所受伤害（battle_amend小于100）时显示护盾
        /// </summary>
        public void RefreshShieldEffect(CellPos pos)
        {
            ArmyCtrlBhr ctrl = GetArmy(pos);
            // The shield shows only for a listed, visible view on a cell whose defensive terrain
            // bonus is below 1. An empty cell or a hidden view turns it off.
            bool show = null != ctrl && ctrl.Visible && DamageCalc.GetDefensiveTerrainBonus(pos) < 1;
            BattleHelper.DisplayMngr.Grid.GetCell(pos).ShowShieldEffect(show);
        }

        public void HideShieldEffect(CellPos pos)
        {
            // Turns the cell's shield off whether or not an army stands there.
            BattleHelper.DisplayMngr.Grid.GetCell(pos).ShowShieldEffect(false);
        }

        /// <summary>
        /// 显示孤独文本，null清除
        /// </summary>
        public void ShowLonelyArmyTxt(List<CellPos> cellLst)
        {
            for (int i = 0; i < armyLst.Count; i++)
            {
                // Every listed view is set on each call. Its text is on exactly when its cell is
                // in the list, so views outside the list are turned off.
                armyLst[i].Blood.ShowLonelyTxt(null != cellLst && cellLst.Contains(armyLst[i].Pos));
            }
        }

        public void ClearLonelyArmyTxt()
        {
            ShowLonelyArmyTxt(null);
        }

        /// <summary>
        /// 在所有npc士兵上显示位置提示图标
        /// </summary>
        public void ShowAllNpcIcon()
        {
            // Old icons are removed first so a second call does not stack icons. Blue-camp armies
            // count as NPCs.
            ClearAllNpcIcon();
            for (int i = 0; i < armyLst.Count; i++)
            {
                if (armyLst[i].Camp == LordDCamp.Blue)
                {
                    // Each icon is parented to its army so it follows the army.
                    npcIconLst.Add(CreateItem(NpcIconPrefab, armyLst[i].transform));
                }
            }
        }

        public void ClearAllNpcIcon()
        {
            for (int i = 0; i < npcIconLst.Count; i++)
            {
                // Each icon is destroyed and the list emptied, so the next ShowAllNpcIcon starts
                // fresh.
                Destroy(npcIconLst[i]);
            }
            npcIconLst.Clear();
        }

        /// <summary>
        /// 显示机械的发射器开关，点击后开始瞄准
        /// </summary>
        public void ShowLauncherSwitch(CellPos pos, Action onAttackBegin, Action<CellPos, List<CellPos>> onSelectTargets)
        {
            ArmyCtrlBhr ctrl = GetArmy(pos);
            // Both searches include inactive children, since the switch was closed in AddArmy and
            // the launcher stays inactive until the switch is clicked.
            LauncherSwitch launcherSwitch = ctrl.GetComponentInChildren<LauncherSwitch>(true);
            launcherSwitch.SetData(pos, ctrl.GetComponentInChildren<Launcher>(true), onAttackBegin, onSelectTargets);
            launcherSwitch.Show();
        }

        /// <summary>
        /// 隐藏发射器开关。A launcher still open reports no targets, so the controller stops waiting
        /// for it (its report also closes it).
        /// </summary>
        public void HideLauncherSwitch()
        {
            for (int i = 0; i < armyLst.Count; i++)
            {
                LauncherSwitch launcherSwitch = armyLst[i].GetComponentInChildren<LauncherSwitch>(true);
                if (null != launcherSwitch)
                {
                    launcherSwitch.Close();
                }
                // This search skips inactive objects, so only launchers that are currently active
                // are found. Only those with an onSelectTargets callback get the empty report.
                Launcher launcher = armyLst[i].GetComponentInChildren<Launcher>();
                if (null != launcher && null != launcher.onSelectTargets)
                {
                    launcher.onSelectTargets(new List<CellPos>());
                }
            }
        }

        /// <summary>
        /// 复制一个模板放到parent下并激活，保留模板的本地位置
        /// </summary>
        private GameObject CreateItem(GameObject prefab, Transform parent)
        {
            // Instantiate with a parent keeps the template's local position, rotation and scale,
            // unlike GameObjectUtil.CreateItem, which resets them.
            GameObject go = Instantiate(prefab, parent);
            go.SetActive(true);
            return go;
        }
    }
}
