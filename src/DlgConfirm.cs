using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Confirm dialog loaded by ConfirmManager and reused: one OK button in cfmOK mode, Yes and No in
/// cfmYesNO mode. A click closes the dialog first and then calls the button's callback, so the
/// callback may open the dialog again.
/// </summary>
public class DlgConfirm : MonoBehaviour
{
    public Text txtMsg;
    public Button btnOK;
    public Button btnYes;
    public Button btnNo;

    // The callbacks may be null; a click then only closes the dialog.
    public Action OnOK;
    public Action OnYes;
    public Action OnNo;

    void Awake()
    {
        btnOK.onClick.AddListener(OnClickOK);
        btnYes.onClick.AddListener(OnClickYes);
        btnNo.onClick.AddListener(OnClickNo);
    }

    public void SetInfo(string msg, ConfirmMode mode)
    {
        txtMsg.text = msg;
        btnOK.gameObject.SetActive(mode == ConfirmMode.cfmOK);
        btnYes.gameObject.SetActive(mode == ConfirmMode.cfmYesNO);
        btnNo.gameObject.SetActive(mode == ConfirmMode.cfmYesNO);
    }

    public void ShowDialog()
    {
        gameObject.SetActive(true);
    }

    public void CloseDialog()
    {
        gameObject.SetActive(false);
    }

    private void OnClickOK()
    {
        CloseDialog();
        OnOK?.Invoke();
    }

    private void OnClickYes()
    {
        CloseDialog();
        OnYes?.Invoke();
    }

    private void OnClickNo()
    {
        CloseDialog();
        OnNo?.Invoke();
    }
}
