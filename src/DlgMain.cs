/*
 * Main menu that shows the player's nickname, stars and money and starts a battle or the map
 * editor. Stars and money follow Player.OnInfoChanged; the nickname is set once in Start. While a
 * battle or the editor is open the menu hides itself, and the cancel callbacks it hands over show
 * it again.
 */
using HOT.Battle;
using HOT.Data;
using HOT.UI;
using HOT.Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DlgMain:MonoBehaviour
{
    public Button btnStart;
    public Button btnTutorial;
    public Button btnEditHome;
    public Button btnRanking;
    public Button btnWiki;
    public Button btnTanks;
    public Text txtNickName;
    public Text txtStar;
    public Text txtMoney;
    public DlgLevels dlgLevels;
    public DlgMapEditor MapEditor;
    public GameObject dlgTutorials;

    void Start()
    {
        //bind event to buttions
        btnStart.onClick.AddListener(OnbtnStartClick);
        btnTutorial.onClick.AddListener(OnbtnTutorialClick);
        btnEditHome.onClick.AddListener(OnbtnEditHomeClick);
        btnRanking.onClick.AddListener(OnbtnRankingClick);
        btnWiki.onClick.AddListener(OnbtnWikiClick);
        btnTanks.onClick.AddListener(OnbtnThanksClick);

        txtNickName.text = Player.Instance.NickName;
        txtStar.text = Player.Instance.Stars.ToString();
        txtMoney.text = Player.Instance.Money.ToString();

        // Clicks in the level list go straight into EnterLevel.
        dlgLevels.OnLevelClick = OnLevelClick;
		
        Player.Instance.OnInfoChanged += OnPlayerInfoChanged;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnbtnStartClick()
    {
        var levelid=HOT.Around.LevelManager.Instance.GetFirstUnPassLevel();
        // An id of 0 or less means no level is left, so a message is shown instead of a battle.
        if(levelid<=0){
            ConfirmManager.Instance.ShowConfirm_OK("所有关卡都已通过，敬请期待新版本！", null);
            return;
        }
        EnterLevel(levelid);
    }
    void OnbtnTutorialClick()
    {
        dlgTutorials.SetActive(true);
    }

    void OnbtnEditHomeClick()
    {
        OpenEditor();
    }

    void OnbtnRankingClick()
    {
        ConfirmManager.Instance.ShowToast("功能暂未开放，敬请期待。");
    }
    void OnbtnWikiClick()
    {
        ConfirmManager.Instance.ShowToast("功能暂未开放，敬请期待。");
    }
    void OnbtnThanksClick()
    {
        ConfirmManager.Instance.ShowToast("功能暂未开放，敬请期待。");
    }

    void OnPlayerInfoChanged(int infotype)
    {
        // Other info types leave both texts unchanged.
        if (infotype == (int)EPlayerInfoType.Star)
        {
            txtStar.text = Player.Instance.Stars.ToString();
        }else if(infotype==(int)EPlayerInfoType.Money){
            txtMoney.text = Player.Instance.Money.ToString();
        }
    }

    void OnCancelBattle()
    {
        gameObject.SetActive(true);
    }
    void OnCancelEditor()
    {
        gameObject.SetActive(true);
    }
    void OnLevelClick(int levelid)
    {
        EnterLevel(levelid);
    }
    /// <summary>
    /// 进入指定关卡
    /// </summary>
    /// <param name="levelid"></param>
    void EnterLevel(int levelid)
    {
        if (levelid <= 0)
            return;
        BattleManager.Instance.PrepareBattle_Fight();
        // The cancel callback is set before entering so it is already in place once the battle
        // runs.
        BattleManager.Instance.batController.OnCancelBattle = OnCancelBattle;
        // The menu hides only when entering succeeds; on failure it stays visible.
        if(BattleManager.Instance.batController.EnterLevel(levelid)){//进入关卡
            gameObject.SetActive(false);
        }
    }
    void OpenEditor(){
        MapEditor.OpenEditor();
        gameObject.SetActive(false);
        // The callback is assigned after OpenEditor, so the editor has no cancel handler while
        // OpenEditor itself runs.
        MapEditor.OnCancelEditor = OnCancelEditor;
    }
}
