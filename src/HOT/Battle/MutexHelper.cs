/*
 * Checks whether map cells may receive terrain, armies or a birth point.
 */
using UnityEngine;
using HexCore;

namespace HOT.Battle
{
    public class MutexHelper
    {
        public MutexHelper()
        {
        }

        /// <summary>
        /// Passable terrain is always allowed; impassable terrain is refused only when an NPC army
        /// stands on the cell.
        /// </summary>
        public static bool CanAddTerrainToCell(IDataManager datamngr, CellPos index, HexCellType terraintype)
        {
            //互斥地形
            if (HexHelper.CanPass(terraintype))
            {
                return true;
            }

            // 当前希望添加地形的位置是山脉时，需要位置上没有敌方军队
            ArmyManager ARmyMngr = datamngr.LordMngr.GetLordNPC().ArmyMngr;
            bool is_exist=ARmyMngr.IsArmyOnPos(index);
            if (is_exist)
                return false;

            return true;
        }

        public static bool CanAddArmyToCell(HexMap map, CellPos index, int armyid)
        {
            // A cell outside the map is rejected; otherwise the passability of its type decides.
            HexCell cell = map.GetCell(index);
            if (cell == null)
            {
                return false;
            }

            return HexHelper.CanPass(cell.CellType);
        }

        public static bool CanAddBirthToCell(IDataManager datamngr, CellPos index)
        {

            // A birth cell must exist, be passable, and pass the mountain terrain check against
            // NPC armies.
            return CanAddArmyToCell(datamngr.MapMngr.GetMap(), index, 0) && CanAddTerrainToCell(datamngr, index, HexCellType.hctMountain);

        }
    }
}
