/*
 * Lists the two confirmation styles a prompt can use.
 */
using UnityEngine;

public enum ConfirmMode
{
    cfmOK = 0,
    /// <summary>
    /// Implicitly numbered 1.
    /// </summary>
    cfmYesNO
}
