/*
 * Forwards OnPlayEnd, when invoked, to OnPlayEndEvt if a callback is set.
 */
using System;
using UnityEngine;

public class WarningTipCtrlBhr : MonoBehaviour {
    public Action OnPlayEndEvt;
    void OnPlayEnd()
    {
        if (null != OnPlayEndEvt)
        {
            OnPlayEndEvt();
        }
    }
}
