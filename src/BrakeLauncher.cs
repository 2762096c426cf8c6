/*
 * Drag-to-aim control for a charge. While active it turns off map dragging and outlines the cells
 * 1 to 3 hexes from the army. Holding the left button turns the army away from the cursor,
 * stretches the line and arrow by the drag length and highlights the cells along the facing.
 * Releasing reports those cell positions through onSelectTargets and resets the visuals. OnDisable
 * turns dragging back on and clears the outline.
 */
using System.Collections.Generic;
using UnityEngine;
using HexCore;
using HOT.Battle;

public class BrakeLauncher : Launcher
{
    public ArmyCtrlBhr ArmyCtrl;

    public Transform ArrowTrans;

    public LineRenderer LineRender;

    private float dis;

    private Vector3 dir;

    private void OnEnable()
    {
        BattleHelper.DisplayMngr.Grid.mapCamera.DragSwitch = false;
        if(null != ArmyCtrl)
        {
            var cells = HexHelper.GetAllCellsBetweenDistance(ArmyCtrl.Pos, 1, 3, BattleHelper.DataMngr.MapMngr.GetMap("default"), true);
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
            // Screen x and y are moved into x and z with y set to 0, so LookRotation gives a
            // heading about the vertical axis. Because stander - mousePos points from the cursor
            // to the army, the army faces away from the drag.
            stander = new Vector3(stander.x, 0, stander.y);
            Vector3 mousePos = new Vector3(Input.mousePosition.x, 0, Input.mousePosition.y);

            Vector3 angels = Quaternion.LookRotation(stander - mousePos).eulerAngles;
            ArmyCtrl.LocalEulerAngels = angels;

            dir = (stander - mousePos).normalized;
            // Pixel distance is divided by 10 and clamped to 0..15, so a 120-pixel drag gives dis
            // 12.
            dis = Vector3.Distance(mousePos, stander) / 10;
            dis = Mathf.Clamp(dis, 0, 15);
            LineRender.SetPosition(1, new Vector3(0, 3, -dis));
            ArrowTrans.localPosition = new Vector3(0, 0, -dis - 1);

            DisplayTargets();
        }

        if (Input.GetMouseButtonUp(0))
        {
            // Reports whatever GetTargetCells finds at release, which can be an empty list.
            onSelectTargets?.Invoke(GetTargetIndexs());

            LineRender.SetPosition(1, new Vector3(0, 3, 0));
            ArrowTrans.localPosition = new Vector3(0, 0, -1);
            BattleHelper.DisplayMngr.Grid.ClearCellHightlight();
        }
    }

    /// <summary>
    /// 展示目标
    /// </summary>
    private void DisplayTargets()
    {
        BattleHelper.DisplayMngr.Grid.ClearCellHightlight();
        var cells = GetTargetCells();
        for (int i = 0; i < cells.Count; i++)
        {
            BattleHelper.DisplayMngr.Grid.SetCellHighlight(cells[i].index, Color.green, true);
        }
    }

    /// <summary>
    /// 获取目标格子的坐标
    /// </summary>
    /// <returns></returns>
    private List<CellPos> GetTargetIndexs()
    {
        List<CellPos> arr = new List<CellPos>();
        var cells = GetTargetCells();
        for (int i = 0; i < cells.Count; i++)
        {
            arr.Add(cells[i].index);
        }
        return arr;
    }

    /// <summary>
    /// 获取目标
    /// </summary>
    private List<HexCell> GetTargetCells()
    {
        List<HexCell> cellList = new List<HexCell>();
        // dis/5 truncated sets the reach: a dis below 5 gives 0 and no targets, 5 up to 10 gives
        // 1, and the clamped maximum of 15 gives 3.
        int distace = (int)(dis / 5);
        if (distace > 0 && distace <= 3)
        {
            // Each 60° of yaw is one of six hex directions, so a yaw of 130° truncates to
            // direction 2.
            int direct = (int)(ArmyCtrl.LocalEulerAngels.y / 60);
            if (direct >= 0 && direct < 6)
            {
                // The start cell comes from the army's world position through GetCell, not from
                // ArmyCtrl.Pos.
                var cellIndex = GetCell(ArmyCtrl.transform.position);
                var cells = HexHelper.GetDirectionCells(direct, cellIndex, distace);
                for (int i = 0; i < cells.Count; i++)
                {
                    var cell = BattleHelper.DataMngr.MapMngr.GetMap("default").GetCell(cells[i]);
                    // Cells off the default map are skipped, so near the edge fewer than distace
                    // cells can come back.
                    if (cell != null)
                    {
                        cellList.Add(cell);
                    }
                }
            }
        }
        return cellList;
    }
}
