/*
 * Army class and fortress type enums for map data, each starting at a zero unset value.
 */
using UnityEngine;

namespace HOT.Data {
    /// <summary>
    /// 兵种职业
    /// </summary>
    public enum eArmyType {
        /// <summary>
        /// Zero marks an unset class; the rest number 1 to 9 in order.
        /// </summary>
        atUnknow = 0,
        atScout,
        atClose,
        atThrow,
        atSpear,
        atRide,
        atSuppress,
        atTower,
        atBuilding,
        atTrap,
    };

    /// <summary>
    /// 要塞类型
    /// </summary>
    public enum eFortressType {
        eftNone = 0,
        eftNormal,
    };
}
