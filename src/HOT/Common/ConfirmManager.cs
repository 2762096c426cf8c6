/*
 * Shows modal confirm dialogs and short toast messages on the canvas held in UICanvas. The confirm
 * dialog is created from a prefab on first use and then cached and reused. Each show call replaces
 * the callbacks. The toast uses an existing "DlgTip" child of the canvas rather than creating one.
 * Nothing is shown until UICanvas has been assigned.
 */
using UnityEngine;

namespace HOT.Common
{
    public class ConfirmManager
    {
        public static ConfirmManager Instance = new ConfirmManager();

        public Transform UICanvas;

        DlgConfirm dlg;
        WarningDlg dlgTip;

        public ConfirmManager()
        {
        }

        public void OpenDlg()
        {
            if (UICanvas == null)
            {
                return;
            }
			// The prefab is loaded from Resources on each open. A missing prefab leaves dlg
			// unchanged.
			Object go_tmp = Resources.Load ("Prefabs/UI/DlgConfirm", typeof(GameObject));
			if(null==go_tmp)
				return;
			GameObject go=Object.Instantiate(go_tmp) as GameObject;
            go.SetActive(true);
            go.name = "DlgConfirm";
            Transform goT = go.transform;
            goT.SetParent(UICanvas);
            // Last sibling makes the dialog draw over the canvas's other children.
            goT.SetAsLastSibling();
            goT.localRotation = Quaternion.identity;
            goT.localScale = Vector3.one;
            goT.localPosition = Vector3.zero;

            RectTransform rt = go.GetComponent<RectTransform>();
            rt.anchoredPosition = Vector2.zero;

            // Cached so later confirm calls reuse this instance instead of instantiating again.
            dlg = go.GetComponent<DlgConfirm>();
        }

        public void ShowConfirm_OK(string msg, System.Action OnConfirm)
        {
            if (dlg == null)
            {
                OpenDlg();
            }

            // In OK mode only OnOK is assigned; OnYes and OnNo keep whatever an earlier YES/NO
            // call set.
            dlg.SetInfo(msg, ConfirmMode.cfmOK);
            dlg.OnOK = OnConfirm;
            dlg.ShowDialog();
        }

        public void ShowConfirm_YESNO(string msg, System.Action OnYes, System.Action OnNo)
        {
            if (dlg == null)
            {
                OpenDlg();
            }
            dlg.SetInfo(msg, ConfirmMode.cfmYesNO);
            dlg.OnYes = OnYes;
            dlg.OnNo = OnNo;
            dlg.ShowDialog();
        }

        public void CloseDialog()
        {
            dlg.CloseDialog();
        }

        void OpenToast()
        {
            if (UICanvas == null)
            {
                return;
            }
            // Looked up and activated on every ShowToast call.
            Transform tip = UICanvas.Find("DlgTip");
            if (tip == null)
            {
                return;
            }
            dlgTip =  tip.GetComponent<WarningDlg>();
            dlgTip.gameObject.SetActive(true);
        }

        public void ShowToast(string msg)
        {
            OpenToast();
            if (dlgTip != null)
            {
                dlgTip.SetText(msg);
            }
        }
    }
}
