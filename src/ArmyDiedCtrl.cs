/*
 * Drives one death notice. SetData shows the army's icon, places the panel half a screen width to
 * the left and starts a four-second timer. Update slides the panel back to its local origin during
 * the first second. When the timer ends, the completion callback receives this instance so that
 * its owner can destroy it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArmyDiedCtrl : MonoBehaviour
{
    //死亡兵种图标
    public Image ArmyIcon;
    //逐步出现的自身面板
    public Transform PanelTrans;

    private bool doMove;
    private float moveTime = 1;
    /// <summary>
    /// Starts above moveTime so that Update leaves the panel still until SetData resets it to zero;
    /// an 1080-pixel-wide screen puts the panel at x = -540.
    /// </summary>
    private float curTime = 999;
    //完成时的回调
    private Action<ArmyDiedCtrl> onCompelete;

    public void SetData(int armyId, Action<ArmyDiedCtrl> onCompelete)
    {
        this.onCompelete = onCompelete;
        ArmyIcon.sprite = ArmyInfoManager.Instance.GetArmyIcon(armyId);
        PanelTrans.localPosition = new Vector3(Screen.width / -2, 0, 0);
        StartCoroutine(PlayAnimation());
        curTime = 0;
    }

    /// <summary>
    /// destroy self
    /// </summary>
    public void HandleDestroy()
    {
        if (null != gameObject)
        {
            StopCoroutine(PlayAnimation());
            GameObject.Destroy(gameObject);
        }
    }

    private IEnumerator PlayAnimation()
    {
        yield return new WaitForSeconds(4);

        if (null != onCompelete)
        {
            onCompelete(this);
        }
    }

    private void Update()
    {
        if (curTime < moveTime)
        {
            curTime += Time.deltaTime;
            if (curTime > moveTime)
            {
                curTime = moveTime;
            }
            // Lerping from the current position rather than the start makes the slide ease out,
            // and it reaches the origin when the ratio hits 1.
            PanelTrans.localPosition = Vector3.Lerp(PanelTrans.localPosition, Vector3.zero, curTime / moveTime);
        }
    }

}
