/*
 * Contract for a cell's visual: apply a terrain type, expose its GameObject.
 */
using UnityEngine;

namespace HexCore {
    public interface ICellPerform {
        void SetCellType(HexCellType hct);
        GameObject GetGameObject();
    }
}
