/*
 * Lists the battle AI's strategy choices, with None as zero.
 */
using HOT.Data;
using UnityEngine;
using HexCore;

namespace HOT.Battle.AI {
    public enum StrategyOption {
        None = 0,
        Attack,
        Defend,
        Retreat,
        Reconnaissance,
    }
}
