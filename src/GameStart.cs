using HOT.Around;
using HOT.Battle;
using HOT.Common;
using HOT.Config;
using HOT.Data;
using UnityEngine;

/// <summary>
/// Starts the game from the scene: opens the package, loads the tables, the levels and the player,
/// hands the scene's roots to the managers and shows the login dialog.
/// </summary>
public class GameStart : MonoBehaviour
{
    public MainUI mainUI;
    public Transform uiCanvas;
    public Transform tfBattle;
    public GameObject goArmyInfoMngr;

    void Awake()
    {
        ResourceMgr.Instance.InitApk();
        ConfigMgr.Instance = new ConfigMgr();
        ConfigMgr.Instance.Init();
        TalkingDataHelper.Instance.StartGame();
        LevelManager.Instance.Load();
        Player.Instance.Load();
        Player.Instance.Init();

        ConfirmManager.Instance.UICanvas = uiCanvas;
        BattleManager.Instance.tfBattle = tfBattle;
        ArmyInfoManager.Instance.goArmyInfoMngr = goArmyInfoMngr;

        mainUI.SetLoginEvent(OnAfterLogin);
        mainUI.ShowUI(ShowUIType.sutLogin);
    }

    void OnAfterLogin()
    {
        TalkingDataHelper.Instance.UserLogin(Player.Instance.PlayerId, Player.Instance.NickName, LevelManager.Instance.GetTotalScore());
        mainUI.ShowUI(ShowUIType.sutMain);
    }

    void OnApplicationQuit()
    {
        TalkingDataHelper.Instance.EndGame();
        ResourceMgr.Instance.Dispose();
    }
}
