using UnityEngine;
using HexCore;

namespace HOT.Battle {
    /// <summary>
    /// bumNone is 0, the value an unset mode field holds.
    /// </summary>
    public enum BattleUIMode {
        bumNone = 0,
        bumPlaceArmy,
        bumRounds,
        bumWin,
        bumLose,
        bumArmyDetail,
    }

    public enum BattleStage {
        /// <summary>
        /// 部署阶段
        /// </summary>
        bsPlaceArmy = 0,
        /// <summary>
        /// 回合阶段
        /// </summary>
        bsRounds,
    }

    /// <summary>
    /// 阵营
    /// </summary>
    public enum LordType {
        /// <summary>
        /// 未定义
        /// </summary>
        ltUnknown,
        /// <summary>
        /// 红方
        /// </summary>
        ltRed,
        /// <summary>
        /// 红方援军
        /// </summary>
        ltRed_Support,
        /// <summary>
        /// 蓝方
        /// </summary>
        ltBlue,
        /// <summary>
        /// 蓝方援军
        /// </summary>
        ltBlue_Support,
    }

    /// <summary>
    /// After rstReady, each step has the same number as the LordType side it names. For example,
    /// rstBlue and ltBlue are both 3.
    /// </summary>
    public enum RoundStepType {
        rstReady = 0,
        rstRed,
        rstRed_Reinforcements,
        rstBlue,
        rstBlue_Reinforcements,
    }

    /// <summary>
    /// 动作类型
    /// </summary>
    public enum OrderType {
        otMove = 0,
        otAttack,
        otKeep,
        otAOE,
        otAngerSkill,
    }
}
