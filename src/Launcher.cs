/*
 * Base class for aiming controls. Subclasses invoke onSelectTargets with the chosen cells and use
 * GetCell to turn a world x,z position into a hex CellPos.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HexCore;
using HOT.Battle;

public class Launcher : MonoBehaviour
{
    public Action<List<CellPos>> onSelectTargets;

    /// <summary>
    /// 根据位置获取格子
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    protected CellPos GetCell(Vector3 position)
    {
        float colf = position.x / HexMetrics.innerRadius;
        // Columns are innerRadius apart and rows are 1.5 × outerRadius apart, following the hex
        // layout.
        float rowf = position.z / (HexMetrics.outerRadius * 1.5f);
        int col = (int)colf;
        float remainCol = colf - col;

        int row = (int)rowf;
        // remainRow0 is three times the row fraction minus one. A fraction under 1/3 gives a
        // negative value and keeps the row, and one over 2/3 gives more than 1 and moves to the
        // next row. In between, the zigzag edge decides by column parity and remainCol. For
        // example, rowf 2.5 gives 7.5 - 6 - 1 = 0.5.
        float remainRow0 = rowf * 3 - row * 3 - 1;
        //调整支援偏移
        if (remainRow0 > 1)
            row++;
        if (remainRow0 > 0 && remainRow0 < 1)
        {
            //调整落点偏移
            if (col % 2 == 0)
            {
                if (remainCol < remainRow0)
                {
                    row++;
                }
            }
            else
            {
                remainRow0 = Mathf.Abs(remainRow0 - 1);
                if (remainCol > remainRow0)
                {
                    row++;
                }
            }
        }

        // Once the row is chosen, the column is moved to match its parity: even rows get even
        // columns and odd rows odd ones. For example, row 2 col 3 becomes col 4, and row 3 with
        // colf 5.5 gives 6, then 5.
        if (row % 2 == 0 && col % 2 != 0)
        {
            col++;
        }
        else if (row % 2 != 0)
        {
            col = (int)(colf + 1);
            if (col % 2 == 0)
            {
                col--;
            }
        }

        return new CellPos(col, row);
    }
}
