/*
 * Lets the player type a nickname or draw a random one from a bundled name list. On login it saves
 * the name to Player and then calls OnAfterLogin if one is set.
 */
using HOT.Common;
using HOT.Data;
using UnityEngine;
using UnityEngine.UI;

public class DlgLogin:MonoBehaviour
{
    public InputField edtMyName;
    public Button btnRandomName;
    public Button btnLogin;
    public System.Action OnAfterLogin;

    // Use this for initialization
    void Start()
    {
        btnRandomName.onClick.AddListener(OnbtnRandomNameClick);
        btnLogin.onClick.AddListener(OnbtnLoginClick);
        edtMyName.text = Player.Instance.NickName;
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void OnbtnRandomNameClick()
    {
        var bts = ResourceMgr.Instance.ReadBytes("Configs/name.txt");
        if (bts == null)
            return;
        string txt=System.Text.Encoding.UTF8.GetString(bts);
        // Splitting on both CR and LF and dropping empty entries keeps CRLF line endings and blank
        // lines out of the list.
        string[] arrNames = txt.Split(new char[] { '\r','\n'},System.StringSplitOptions.RemoveEmptyEntries);
        int len=arrNames.Length;
        if (len == 0)
            return;
        // The integer Range excludes its maximum, so with 3 names lineno is 0, 1 or 2.
        int lineno = UnityEngine.Random.Range(0, len);
        Debug.Log("Random LineNo:"+lineno);
        edtMyName.text = arrNames[lineno];
    }
    void OnbtnLoginClick()
    {
        // An empty name only shows a prompt; the name is not saved and no callback runs.
        if(string.IsNullOrEmpty(edtMyName.text)){
            ConfirmManager.Instance.ShowConfirm_OK("请输入昵称", null);
            return;
        }
        Player.Instance.SetNickName(edtMyName.text);
        if (OnAfterLogin == null)
            return;
        OnAfterLogin();
    }
}
