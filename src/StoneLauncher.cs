/*
 * Drag-to-aim control for a thrown stone. On enable it turns off map dragging and outlines the
 * cells between the army's min_range and max_range. Holding the left button turns the army away
 * from the cursor, stretches the line and stone marker, draws a CatapultLine arc to the landing
 * point and recomputes the single target cell. Releasing clears the arc, recomputes once more,
 * reports targets and clears the highlights. targets is one reused list that each GetTargetCell
 * call clears.
 */
using System.Collections.Generic;
using UnityEngine;
using HexCore;
using HOT.Battle;

public class StoneLauncher : Launcher
{
    public ArmyCtrlBhr ArmyCtrl;

    public Transform StoneTrans;

    public LineRenderer LineRender;

    public CatapultLine TrackLine;

    private float dis;

    private Vector3 dir;

    private List<CellPos> targets = new List<CellPos>();

    private void OnEnable()
    {
        BattleHelper.DisplayMngr.Grid.mapCamera.DragSwitch = false;
        // The range outline is skipped when no army or army data is assigned.
        if (null != ArmyCtrl && ArmyCtrl.Data != null)
        {
            int minRange = ArmyCtrl.Data.FightInfo.min_range;
            int maxRange = ArmyCtrl.Data.FightInfo.max_range;
            var cells = HexHelper.GetAllCellsBetweenDistance(ArmyCtrl.Pos, minRange, maxRange, BattleHelper.DataMngr.MapMngr.GetMap("default"), true);
            // Clearing first drops any outline left from an earlier activation.
            BattleHelper.DisplayMngr.Grid.ClearCellEdge();
            BattleHelper.DisplayMngr.Grid.ShowCellEdge(cells, Color.red);
        }
    }

    private void OnDisable()
    {
        BattleHelper.DisplayMngr.Grid.mapCamera.DragSwitch = true;
        BattleHelper.DisplayMngr.Grid.ClearCellEdge();
    }

    private void Update()
    {
        if (Input.GetMouseButton(0))
        {
            Vector3 stander = Camera.main.WorldToScreenPoint(ArmyCtrl.transform.position);
            stander = new Vector3(stander.x, 0, stander.y);
            Vector3 mousePos = new Vector3(Input.mousePosition.x, 0, Input.mousePosition.y);

            Vector3 angels = Quaternion.LookRotation(stander - mousePos).eulerAngles;
            ArmyCtrl.LocalEulerAngels = angels;

            dir = (stander - mousePos).normalized;
            dis = Vector3.Distance(mousePos, stander) / 10;
            dis = Mathf.Clamp(dis, 0, 20);
            LineRender.SetPosition(1, new Vector3(0, 0, -dis));
            StoneTrans.localPosition = new Vector3(0, 0, -dis - 1);
            GetTargetCell();

            // The landing point is 2 × dis + 15 world units away, so dis 10 gives 35, within
            // 15..55. It uses the same formula as GetTargetCell, so the arc ends on the cell being
            // tested.
            Vector3 stonePos = ArmyCtrl.transform.position + dir * (dis / 0.5f + 15);
            TrackLine.SetData(stonePos);
        }

        if (Input.GetMouseButtonUp(0))
        {
            TrackLine.ResetData();
            GetTargetCell();
            // The callback gets the shared list, which the next GetTargetCell call clears.
            onSelectTargets?.Invoke(targets);

            LineRender.SetPosition(1, new Vector3(0, 0, 0));
            StoneTrans.localPosition = new Vector3(0, 0, -1);
            BattleHelper.DisplayMngr.Grid.ClearCellHightlight();
            BattleHelper.DisplayMngr.Grid.ClearCellForbid();
        }
    }

    /// <summary>
    /// 获取目标格子
    /// </summary>
    private void GetTargetCell()
    {
        targets.Clear();
        BattleHelper.DisplayMngr.Grid.ClearCellHightlight();
        BattleHelper.DisplayMngr.Grid.ClearCellForbid();

        var armyPos = GetCell(ArmyCtrl.transform.position);
        var endPos = GetCell(ArmyCtrl.transform.position + dir * (dis / 0.5f + 15));
        // The distance is measured between cells derived from world positions through GetCell, not
        // from ArmyCtrl.Pos.
        int distance = HexHelper.GetDistanceInTheory(armyPos, endPos);

        HexCell endCell = BattleHelper.DataMngr.MapMngr.GetMap("default").GetCell(endPos);
        // A landing point off the default map leaves targets empty with nothing highlighted.
        if (endCell != null)
        {
            // Only a landing within the army's min_range and max_range counts as a target; any
            // other distance marks the cell as forbidden and reports an empty list.
            if (distance >= ArmyCtrl.Data.FightInfo.min_range && distance <= ArmyCtrl.Data.FightInfo.max_range)
            {
                BattleHelper.DisplayMngr.Grid.SetCellHighlight(endCell.index, Color.green, true);
                targets.Add(endPos);
            }
            else
            {
                BattleHelper.DisplayMngr.Grid.SetCellForbidShow(endCell.index, true);
            }
        }
    }
}
