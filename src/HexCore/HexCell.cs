/*
 * Holds a cell's coordinate and terrain type and asks HexHelper whether that type can be crossed,
 * with a placeholder ICellPerform that does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HexCore
{
    public class HexCell
    {
        public CellPos index;//格子2D坐标
        public HexCellType CellType;
        public ICellPerform Perform;

        public HexCell(CellPos idx)
        {
            index = idx;

            // Every new cell starts as grassland until its type is set.
            CellType = HexCellType.hctGrassland;
        }

        public bool CanPass()
        {
            return HexHelper.CanPass(CellType);
        }
    }

    public class HexCellPerform : ICellPerform
    {
        public HexCellPerform()
        {

        }

        /// <summary>
        /// It has no scene object, so callers get null.
        /// </summary>
        public GameObject GetGameObject()
        {
            return null;
        }

        public void SetCellType(HexCellType hct)
        {
        }
    }
}
