/*
 * Holds the battle's view parts (grid, armies, effects and grid touch input) and drives them
 * together: SetVision redraws the visible cells and armies, and Clear resets each part plus the
 * shared strategy singleton.
 */
using HexCore;
using System.Collections.Generic;

namespace HOT.Battle
{
    public class BattleDisplay : IDisplay
    {
        public BattleDisplay()
        {

        }

        public HexGrid Grid { get; set; }

        public MapArmy Armys { get; set; }

        public MapEffect Effects { get; set; }

        public HexTouch GridEvent { get; set; }

        public StrategyMgr StrategyMngr
        {
            get
            {
                return StrategyMgr.Instance;
            }
        }

        public void SetVision(List<CellPos> cellLst)
        {
            Grid.ClearCellVision();

            //视野在最上层，包含怪物。先设置视野
            Grid.ShowCellVision(cellLst);
            // Hiding every army first means only armies on the listed cells end up shown, so units
            // that left vision disappear.
            Armys.HideAllArmy();
            Armys.ShowArmy(cellLst);
        }

        public void Clear()
        {
            if (Grid != null) Grid.Clear();
            if (Armys != null) Armys.Clear();
            if (Effects != null) Effects.Clear();
            if (GridEvent != null) GridEvent.Clear();

            StrategyMngr.Clear();
        }
    }
}
