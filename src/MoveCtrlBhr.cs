/*
 * Animates an army along a path of hex cells. StartMove either finishes at once, jumps straight to
 * the last cell when both ends are out of vision, or runs a coroutine that steps cell by cell.
 * Each step sets srcPos, dstPos and curTime, and Update interpolates the local position while isOn
 * is set. At the end, the shield effects, the red camp's vision and the stand animation are
 * refreshed before the completion callback runs. BeatBack snaps the army to its data cell without
 * animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HexCore;
using HOT.Battle;
using UnityEngine;

public class MoveCtrlBhr : MonoBehaviour
{
    //是否是移动状态
    private bool isOn;
    private float curTime;
    private Vector3 srcPos;
    private Vector3 dstPos;
    private ArmyCtrlBhr self;
    private Transform transSelf;
    /// <summary>
    /// Duration of one cell step; a path of 4 cells makes 3 steps, about 1.05 seconds.
    /// </summary>
    private float moveTime = 0.35f;
    //移动执行完时的回调
    private Action<ArmyCtrlBhr> onCompelete;

    private void Awake()
    {
        transSelf = transform;
        self = GetComponent<ArmyCtrlBhr>();
    }

    /// <summary>
    /// 开始移动，第一个点必须是士兵所在的本地格子
    /// </summary>
    public void StartMove(List<CellPos> cellLst, Action<ArmyCtrlBhr> onCompelete)
    {
        this.onCompelete = onCompelete;

        // A path needs both a start and an end cell; with fewer, the callback fires immediately
        // and nothing moves.
        if (null == cellLst || cellLst.Count < 2)
        {
            if (null != onCompelete)
            {
                onCompelete(self);
            }
        }
        else if (AwaysOutsideVision(cellLst[0], cellLst[cellLst.Count - 1]))
        {
            // Neither end is in vision, so the army is placed directly on the last cell without
            // animation.
            self.Pos = cellLst[cellLst.Count - 1];
            self.transform.localPosition = HexMetrics.GetWorldPosByCoord(self.Pos);
            if (null != onCompelete)
            {
                onCompelete(self);
            }
        }
        else
        {
            StartCoroutine(_StartMove(cellLst));
        }
    }

    /// <summary>
    /// 判断一次移动是否完全在视野外面
    /// </summary>
    private bool AwaysOutsideVision(CellPos srcPos, CellPos dstPos)
    {
        HexCellBhr srcCell = BattleHelper.DisplayMngr.Grid.GetCell(srcPos);
        HexCellBhr dstCell = BattleHelper.DisplayMngr.Grid.GetCell(dstPos);

        if ((null != srcCell) && (null != dstCell))
        {
            return (!srcCell.showVision && !dstCell.showVision);
        }

        // If either cell is missing from the grid, the move counts as visible and is animated.
        return false;
    }

    /// <summary>
    /// 开始移动
    /// </summary>
    private IEnumerator _StartMove(List<CellPos> cellLst)
    {
        isOn = true;
        self.AnimPlayer.DoMove();
        // The shield effect at the starting cell is hidden during the move and refreshed at both
        // ends afterwards.
        BattleHelper.DisplayMngr.Armys.HideShieldEffect(self.Pos);

        for (int i = 0; i < cellLst.Count - 1; i++)
        {
            StepMoveBegin(cellLst[i], cellLst[i + 1]);
            // Waiting moveTime lets Update cover one step before the next step replaces srcPos and
            // dstPos.
            yield return new WaitForSeconds(moveTime);
        }

        self.Pos = cellLst[cellLst.Count - 1];
        BattleHelper.DisplayMngr.Armys.RefreshShieldEffect(cellLst[0]);
        BattleHelper.DisplayMngr.Armys.RefreshShieldEffect(cellLst[cellLst.Count - 1]);

        //检查视野问题
        if (self.Camp == LordDCamp.Red)
        {
            // Vision is updated once for the whole path, from the first cell to the last, and only
            // for the red camp.
            BattleHelper.DataMngr.LordMngr.GetLordPlayer().VisionMngr.UpdateVision
                (cellLst[0], self.Pos, self.Data.FightInfo.vision);
        }

        self.AnimPlayer.DoStand(0);
        isOn = false;
        // The completion callback is delayed until the end of the frame, after movement has been
        // switched off.
        yield return new WaitForEndOfFrame();

        if (null != onCompelete)
        {
            onCompelete(self);
        }
    }

    /// <summary>
    /// 开始向某个点移动一格，将会引发转向
    /// </summary>
    private void StepMoveBegin(CellPos oldPos, CellPos newPos)
    {
        HexLineType hlt = HexHelper.GetRelation(oldPos, newPos);
        //根据方向计算出朝向角度
        self.LocalEulerAngels = new Vector3(10, CalcTowardsDir(hlt), 0);

        srcPos = HexMetrics.GetWorldPosByCoord(oldPos);
        dstPos = HexMetrics.GetWorldPosByCoord(newPos);

        HexCellBhr newCell = BattleHelper.DisplayMngr.Grid.GetCell(newPos);
        if (null != newCell)
        {
            // The army is shown or hidden according to whether the cell it is entering is in
            // vision.
            self.SetVisible(newCell.showVision);
        }

        curTime = 0;
    }

    /// <summary>
    /// 移动一步完成
    /// </summary>
    private void StepMoveEnd(CellPos oldPos, CellPos newPos)
    {
        //检查视野问题
        if (self.Camp == LordDCamp.Red)
        {
            BattleHelper.DataMngr.LordMngr.GetLordPlayer().VisionMngr.UpdateVision
                (oldPos, newPos, self.Data.FightInfo.vision);
        }
    }

    /// <summary>
    /// 被攻击时被击退到数据中所在的格子
    /// </summary>
    public void BeatBack()
    {
        CellPos oldPos = self.Pos;
        CellPos moveTo = self.Data.CurPos;
        self.Pos = moveTo;

        // The knockback is immediate: both the display position and the transform jump to the data
        // cell.
        self.transform.localPosition = HexMetrics.GetWorldPosByCoord(moveTo);

        HexCellBhr meetCell = BattleHelper.DisplayMngr.Grid.GetCell(moveTo);
        if (null != meetCell)
        {
            self.SetVisible(meetCell.showVision);
        }

        BattleHelper.DisplayMngr.Armys.HideShieldEffect(oldPos);
        BattleHelper.DisplayMngr.Armys.RefreshShieldEffect(self.Pos);

        //检查视野问题
        if (self.Camp == LordDCamp.Red)
        {
            BattleHelper.DataMngr.LordMngr.GetLordPlayer().VisionMngr.UpdateVision
                (oldPos, moveTo, self.Data.FightInfo.vision);
        }
    }

    /// <summary>
    /// 以方向为依据计算出朝向角度
    /// </summary>
    private int CalcTowardsDir(HexLineType hlt)
    {
        //右上方向为 30 度
        if (hlt == HexLineType.hltRightTop)
        {
            return 30;
        }

        //之后的每个方向依次增加 60 度
        return CalcTowardsDir((HexLineType)(hlt - 1)) + 60;
    }

    /// <summary>
    /// 生命周期函数：处理移动
    /// </summary>
    void Update()
    {
        if (isOn)
        {
            curTime += Time.deltaTime;
            if (curTime >= moveTime)
            {
                // Clamping keeps the ratio at most 1, so the army stops exactly on dstPos.
                curTime = moveTime;
            }

            //设置新位置
            Vector3 sallyInVector = Vector3.Lerp(srcPos, dstPos, curTime / moveTime);
            transSelf.localPosition = sallyInVector;
        }
    }
}
