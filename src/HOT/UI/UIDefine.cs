/*
 * UI operation and selection-target enums, each starting at zero.
 */
using UnityEngine;

namespace HOT.UI {
    /// <summary>
    /// UI操作类型
    /// </summary>
    public enum OpType {
        otAdd = 0,
        oterase,
        otDrag
    }

    public enum ChoiceType {
        ctNone = 0,
        ctCell,
        ctForce,
        ctBirth
    }
}
