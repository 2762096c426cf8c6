/*
 * Names whose turn it is: none (0), red (1) or blue (2).
 */
using UnityEngine;

public enum WhosTurn
{
    wtNone = 0,
    wtRed,
    wtBlue,
}
