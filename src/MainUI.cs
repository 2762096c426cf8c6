/*
 * Switches between the login and main dialogs and passes on the callback the login dialog runs
 * once a name is entered.
 */
using UnityEngine;

public class MainUI : MonoBehaviour
{
    public DlgLogin dlgLogin;
    public DlgMain dlgMain;

    // Use this for initialization
    void Awake()
    {
    }
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowUI(ShowUIType sut)
    {
        // Only the dialog matching sut stays active; any other value hides both.
        dlgLogin.gameObject.SetActive(sut == ShowUIType.sutLogin);
        dlgMain.gameObject.SetActive(sut == ShowUIType.sutMain);
    }

    public void SetLoginEvent(System.Action OnAfterLogin)
    {
        dlgLogin.OnAfterLogin=OnAfterLogin;
    }
}
