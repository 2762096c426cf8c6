/*
 * A process-wide dispatcher: ground and grid clicks call OnClick with their level and reach
 * onClickCell only when the configured level is numerically at least that high.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace HexCore
{
    public class HexTouch
    {
        ClickSensity cs;

        public static HexTouch Instance = new HexTouch();

        public Action<CellPos> onClickCell;
        public Action<PointerEventData> onDragCell;

        public void SetSensity(ClickSensity Sensity)
        {
            this.cs = Sensity;
        }

        public void OnClick(CellPos pos, ClickSensity Sensity)
        {
            if (this.cs >= Sensity)
            {
                if (null != onClickCell)
                {
                    onClickCell(pos);
                }
            }
        }
        public void Clear()
        {
            // Drops only click subscribers; onDragCell keeps its handlers.
            onClickCell = null;
        }
    }
}
