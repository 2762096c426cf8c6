/*
 * Shows warning text by reusing one tip object, built on first use from the "Text" control and
 * placed under the "Panel" control found in Awake. Each SetText reactivates the tip if hidden,
 * resets its anchored position, sets the text and fires the Animator's "start" trigger; the tip's
 * WarningTipCtrlBhr callback hides it again when invoked.
 */
using UnityEngine;
using UnityEngine.UI;

public class WarningDlg : MonoBehaviour
{
    private GameObject prefab;
    private Transform panelTrans;
    private GameObject item;
    private Text txt;
    private Animator ani;
    private RectTransform rt;

    void Awake()
    {
        UICtrlPair mUICtrlPair = base.GetComponent<UICtrlPair>();
        panelTrans = mUICtrlPair.GetCtrlComponent<Transform>("Panel");
        prefab = mUICtrlPair.GetCtrl("Text");
    }

    public void SetText(string tip)
    {
        if (null == item)
        {
            item = GameObject.Instantiate(prefab);
            txt = item.GetComponent<Text>();
            ani = item.GetComponent<Animator>();
            rt = item.GetComponent<RectTransform>();
            txt.GetComponent<WarningTipCtrlBhr>().OnPlayEndEvt = delegate
            {
                item.SetActive(false);
            };
            item.SetActive(true);
            Transform attach = item.transform;
            // SetParent keeps the world transform by default, so local rotation, scale and
            // position are reset afterwards to sit the tip at the panel's origin.
            attach.SetParent(panelTrans);
            attach.localRotation = Quaternion.identity;
            attach.localScale = Vector3.one;
            attach.localPosition = Vector3.zero;
        }
        if (!item.activeInHierarchy)
        {
            item.SetActive(true);
        }
        if (null != txt)
        {
            rt.anchoredPosition = Vector2.zero;
            txt.text = tip;
            ani.SetTrigger("start");
        }
    }

    public void OpenDlg()
    {
        gameObject.SetActive(true);
    }

    public void CloseDlg()
    {
        gameObject.SetActive(false);
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }
}
