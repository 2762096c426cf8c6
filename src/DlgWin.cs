/*
 * Win dialog: when shown it displays the battle score against the level's best, records the pass,
 * and lists the armies that died. Its buttons cancel, restart or move on to the first level not
 * yet passed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using HOT.Battle;
using HOT.Around;
using HOT.Common;

public class DlgWin : MonoBehaviour
{
    public UIScore uiScore;
    public Text txtHScore;
    public Text txtFullScore;
    public Transform tfArmyList;
    public Button btnCancel;
    public Button btnRestart;
    public Button btnNext;    
    public Image imgItem;

	// Use this for initialization
	void Start () 
    {
        btnCancel.onClick.AddListener(OnCancel);
        btnRestart.onClick.AddListener(OnRestart);
        btnNext.onClick.AddListener(OnNext);
    }

    public void ShowDialog(bool show)
    {
        gameObject.SetActive(show);
        if (show)
        {
            InitData();
        }
    }
        
    private void OnCancel()
    {
        // Passes 1, where the battle dialog passes 0 and the lose dialog 2.
        BattleManager.Instance.batController.CancelBattle(1);
    }

    private void OnRestart()
    {
        BattleManager.Instance.batController.Restart(1);
    }

    private void OnNext()
    {
        int NextLevel = LevelManager.Instance.GetFirstUnPassLevel();
        // A result of 0 or less means no unpassed level, so a notice is shown instead.
        if (NextLevel <= 0)
        {            
            ConfirmManager.Instance.ShowConfirm_OK("所有关卡都已通过，敬请期待新版本！", null);
            return;
        }
        BattleManager.Instance.batController.EnterLevel(NextLevel);
    }

  
    private void InitData()
    {       
        int CurScore = BattleManager.Instance.batController.GetBattleScore();
        // Read before PassLevel runs, so the up and down arrows and the label compare against the
        // previous best.
        int HistoryScore = LevelManager.Instance.GetLevelScore(0);
        uiScore.SetScore(CurScore, HistoryScore);
        txtHScore.text = string.Format("历史最高{0}", HistoryScore);

        LevelManager.Instance.PassLevel(CurScore);

        List<int> armys = BattleHelper.DataMngr.DamageStatis.GetDeadArmys();
        SetDeathArmyList(armys);        
    }

    public void SetDeathArmyList(List<int> ArmyidList)
    {
        ClearArmys();

        // A null list only clears the icons and leaves the full-score text as it was.
        if (ArmyidList == null)
        {
            return;
        }

        // No dead armies shows the full-score text and no icons.
        if (ArmyidList.Count == 0)
        {
            txtFullScore.gameObject.SetActive(true);
            return;
        }

        txtFullScore.gameObject.SetActive(false);

        for (int i = 0; i < ArmyidList.Count; i++)
        {
            AddDeathArmy(ArmyidList[i]);            
        }
    }

    private void AddDeathArmy(int armyid)
    {
        // Clones the image template, reparents it and resets its transform so the layout places
        // it.
        GameObject obj = GameObject.Instantiate(imgItem.gameObject);
        obj.SetActive(true);
        obj.transform.SetParent(tfArmyList);
        
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.transform.localEulerAngles = Vector3.zero;

        Image img = obj.GetComponent<Image>();
        if (img != null)
        {
            img.sprite = ArmyInfoManager.Instance.GetArmyIcon(armyid);
        }
    }

    private void ClearArmys()
    {
        int cnt = tfArmyList.childCount;
        for (int i = cnt - 1; i >= 0; i--)
        {
            GameObject.Destroy(tfArmyList.GetChild(i).gameObject);
        }
    }
}
