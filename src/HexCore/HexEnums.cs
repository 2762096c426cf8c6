using UnityEngine;

namespace HexCore {
    /// <summary>
    /// The six neighbour directions, listed clockwise from north-east.
    /// </summary>
    public enum HexDirection {
        NE,
        E,
        SE,
        SW,
        W,
        NW
    }

    public enum ClickSensity {
        /// <summary>
        /// 整个格子
        /// </summary>
        csGrid = 0,
        /// <summary>
        /// 格子内部
        /// </summary>
        csGround,
    }

    /// <summary>
    /// Numbering starts at 1, so a zero value names no terrain type.
    /// </summary>
    public enum HexCellType {
        /// <summary>
        /// 草地
        /// </summary>
        hctGrassland = 1,
        /// <summary>
        /// 湖泊池塘
        /// </summary>
        hctLake,
        /// <summary>
        /// 森林
        /// </summary>
        hctForest,
        /// <summary>
        /// 沼泽
        /// </summary>
        hctSwamp,
        /// <summary>
        /// 山地
        /// </summary>
        hctMountain,
        /// <summary>
        /// 空地
        /// </summary>
        hctEmpty,
        /// <summary>
        /// 小路
        /// </summary>
        hctPath,
        /// <summary>
        /// 道路
        /// </summary>
        hctRoad,
        /// <summary>
        /// 石板路
        /// </summary>
        hctStone,
        /// <summary>
        /// 沙滩
        /// </summary>
        hctBeach,
    }

    /// <summary>
    /// 行军线方向
    /// </summary>
    public enum HexLineType {
        /// <summary>
        /// hltNone takes 0, so each line member is one above the HexDirection in the same position.
        /// For example, hltRight is 2 and E is 1.
        /// </summary>
        hltNone,
        hltRightTop,
        hltRight,
        hltRightBottom,
        hltLeftBottom,
        hltLeft,
        hltLeftTop,
    }
}
