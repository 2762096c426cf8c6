/*
 * Contract for the map display: exposes settable grid, army, effect and touch parts, sets visible
 * cells and clears the display.
 */
using System.Collections.Generic;
using UnityEngine;
using HexCore;

namespace HOT.Battle {
    /// <summary>
    /// 地图显示系统接口
    /// </summary>
    public interface IDisplay {
        HexCore.HexGrid Grid { get; set; }
        MapArmy Armys { get; set; }
        MapEffect Effects { get; set; }
        HexCore.HexTouch GridEvent { get; set; }
        /// <summary>
        /// Get-only, unlike the four members above it.
        /// </summary>
        StrategyMgr StrategyMngr { get; }

        /// <summary>
        /// 设置视野
        /// </summary>
        void SetVision(List<CellPos> cellLst);
        /// <summary>
        /// 清理显示
        /// </summary>
        void Clear();
    }
}
