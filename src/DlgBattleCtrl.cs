/*
 * Runs the battle dialog's army-placement and fighting phases. SetData loads a level's limits,
 * clears earlier placements, rebuilds one icon slot per allowed army and registers
 * OnBirthCellClick with the battle controller. A click on a birth cell records it in CurPos, and
 * the army list then calls back OnSelectArmyToPlace or OnReplaceArmy, which change dicArmys
 * through PlaceArmy and UnPlaceArmy. Each change rewrites the count label and icons and is passed
 * on to the battle controller. Buttons forward cancel, restart, next-round and start requests to
 * BattleManager, with confirmation prompts for cancel and restart.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using HexCore;
using HOT.Battle;
using HOT.Config;
using HOT.Common;

public class DlgBattleCtrl : MonoBehaviour
{
    public Text txtPlaceInfo;
    public Transform tfArmyList;
    public Transform tfItem;
    public Button btnCancel;
    public Text txtLevelName;
    public GameObject goPlaceArmy;
    public Button btnRemove;
    public Button btnReplace;
    public Button btnBeginFight;
    public DlgArmyList dlgArmyList;
    public DlgEnemyList dlgEnemyList;
    public GameObject goFighting;
    public Button btnNext;
    public Button btnRestart;
    public Text txtRounds;
    public Button btnArmyDetail;

    /// <summary>
    /// Comma-style config list of army types, turned into an int list by CfgToIntList to filter the
    /// army list dialog.
    /// </summary>
    private string CanPlaceArmys = string.Empty;
    /// <summary>
    /// Last clicked birth cell, the target for placing, removing and replacing; CellPos.Minus means
    /// no cell.
    /// </summary>
    private CellPos CurPos = CellPos.Minus;
    /// <summary>
    /// Placed armies by cell, so a cell holds at most one army; its Count is what the cap and the
    /// label use.
    /// </summary>
    private Dictionary<CellPos, int> dicArmys;
    private int ArmyCnt_Allow;
    /// <summary>
    /// Counts clicks on the round text; it is never reset.
    /// </summary>
    private int clickTimes = 0;

    void Awake()
    {
        dicArmys = new Dictionary<CellPos, int>();
    }

    // Use this for initialization
    void Start()
    {
        btnCancel.onClick.AddListener(OnCancel);
        btnRestart.onClick.AddListener(OnRestart);
        btnNext.onClick.AddListener(OnNext);
        btnRemove.onClick.AddListener(OnRemove);
        btnReplace.onClick.AddListener(OnReplace);
        btnBeginFight.onClick.AddListener(OnBeginFight);
        btnArmyDetail.onClick.AddListener(OnShowArmyDetail);

        // These stay hidden until OnArmySelected reports a selected army.
        btnReplace.gameObject.SetActive(false);
        btnRemove.gameObject.SetActive(false);
        btnArmyDetail.gameObject.SetActive(false);

        ClickTriggerListener.Get(txtRounds.gameObject).onPointerClick.AddListener(OnClickRounds);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 显示部队布置/战斗阶段界面
    /// </summary>
    /// <param name="fighting"></param>
    public void ShowDialog(bool fighting)
    {
        gameObject.SetActive(true);
        SwitchStatus(fighting);
    }

    public void CloseDialog()
    {
        gameObject.SetActive(false);
        dlgArmyList.CloseDialog();
    }

    /// <summary>
    /// 设置关卡数据
    /// </summary>
    /// <param name="Missionid"></param>
    public void SetData(int Missionid)
    {
        // Cleared before the level lookup, so an unknown level still drops earlier placements but
        // keeps the old labels and callback.
        dicArmys.Clear();
        LevelInfo info = HOT.Config.ConfigMgr.Instance.GetLevel(Missionid);
        if (info == null)
        {
            return;
        }

        ArmyCnt_Allow = info.army_num;        
        txtLevelName.text = info.name;
        CanPlaceArmys = info.army_types;

        // Runs while the old icon slots still exist; InitIcons then replaces them with
        // ArmyCnt_Allow empty slots.
        UpdatePlaceInfo();
        InitIcons(ArmyCnt_Allow);

        //初始化回调
        BattleManager.Instance.batController.OnBirthClick = OnBirthCellClick;

        // The enemy list is shown only for information type 2; every other type hides it.
        if (info.information_type == 2)
        {            
            Dictionary<int, int> enemy = BattleHelper.GetArmyTypeAndCnt(LordDCamp.Blue, false);
            dlgEnemyList.SetData(enemy, Missionid);
            dlgEnemyList.gameObject.SetActive(true);
        }
        else
        {
            dlgEnemyList.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 获取已布置的部队数量
    /// </summary>
    /// <returns></returns>
    public int GetPlaceArmyCnt()
    {
        return dicArmys.Count;
    }

    public void UpdateRoundInfo(int rounds)
    {
        txtRounds.text = string.Format("第{0}回合", rounds);
    }

    #region 部队布置管理
    /// <summary>
    /// 添加部队至指定光环（格子）中
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="Armyid"></param>
    private void PlaceArmy(CellPos pos, int Armyid)
    {
        // A second army on an occupied cell is ignored, and the controller is not told.
        if (dicArmys.ContainsKey(pos))
        {
            return;
        }

        dicArmys.Add(pos, Armyid);
        UpdatePlaceInfo();

        // The dictionary and UI change first, then the battle controller places the army on the
        // map.
        BattleManager.Instance.batController.PlaceArmy(pos, Armyid);
    }

    /// <summary>
    /// 移除指定光环（格子）中的部队
    /// </summary>
    /// <param name="pos"></param>
    private void UnPlaceArmy(CellPos pos)
    {
        int index = 0;
        foreach (var each in dicArmys)
        {
            if (pos.Equals(each.Key))
            {
                dicArmys.Remove(pos);
                break;
            }
            index++;
        }

        // The label, icons and controller are updated even when the cell held no army.
        UpdatePlaceInfo();

        BattleManager.Instance.batController.UnPlaceArmy(pos);
    }
    #endregion

    #region 按钮事件
    /// <summary>
    /// 放弃战斗点击
    /// </summary>
    private void OnCancel()
    {
        // Cancel runs only if the player confirms; the no branch has no callback.
        ConfirmManager.Instance.ShowConfirm_YESNO("放弃挑战？", Cancel, null);
    }

    /// <summary>
    /// 放弃战斗
    /// </summary>
    private void Cancel()
    {
        BattleManager.Instance.batController.CancelBattle(0);
    }

    /// <summary>
    /// 重新挑战点击
    /// </summary>
    private void OnRestart()
    {
        ConfirmManager.Instance.ShowConfirm_YESNO("重新挑战本关卡？", Restart, null);
    }

    /// <summary>
    /// 重新挑战
    /// </summary>
    private void Restart()
    {
        BattleManager.Instance.batController.Restart(0);
    }

    /// <summary>
    /// 进入下一回合点击
    /// </summary>
    private void OnNext()
    {
        BattleManager.Instance.batController.NextRound();
    }       

    /// <summary>
    /// 移除部队
    /// </summary>
    private void OnRemove()
    {
        if (CurPos == CellPos.Minus) return;

        UnPlaceArmy(CurPos);
    }

    /// <summary>
    /// 替换部队
    /// </summary>
    private void OnReplace()
    {
        if(CurPos == CellPos.Minus)
        {
            ConfirmManager.Instance.ShowConfirm_OK("请先选择要替换的部队。", null);
            return;
        }
        dlgArmyList.OnSelectArmy = OnReplaceArmy;
        dlgArmyList.OpenDialog();
        dlgArmyList.SetFilter(HOT.Config.InfoHelper.CfgToIntList(CanPlaceArmys));
    }

    /// <summary>
    /// 开战
    /// </summary>
    private void OnBeginFight()
    {
        // Starting needs at least one placed army.
        if (dicArmys.Count == 0)
        {
            ConfirmManager.Instance.ShowConfirm_OK("请先在光圈上布置部队，再开始战斗。", null);
            return;
        }
        BattleManager.Instance.StartBattle();
    }

    /// <summary>
    /// 查看兵种详情
    /// </summary>
    private void OnShowArmyDetail()
    {
        BattleManager.Instance.batController.ShowArmyDetail();
    }
    #endregion

    #region 格子事件
    /// <summary>
    /// 是否能继续布置部队
    /// </summary>
    /// <returns></returns>
    private bool CanPlaceArmy()
    {
        // For example, with 3 allowed and 3 placed this is false and further placing is refused.
        return dicArmys.Count < ArmyCnt_Allow;
    }
    

    /// <summary>
    /// 出生格点击事件
    /// </summary>
    /// <param name="index"></param>
    private void OnBirthCellClick(CellPos index, Army army)
    {
        // Recorded before the occupied check, so clicking an occupied cell selects it as the
        // target for Remove and Replace.
        CurPos = index;

        // 格子上有单位时不点出界面        
        if (army != null) return;

        //部队已开完，提示用户
        if (!CanPlaceArmy())
        {
            ConfirmManager.Instance.ShowConfirm_OK(string.Format("最多上阵{0}个部队", ArmyCnt_Allow), null);
            return;
        }
        // The army list has a single OnSelectArmy callback, shared with replacing, so it is set
        // each time to pick the handler.
        dlgArmyList.OnSelectArmy = OnSelectArmyToPlace;
        dlgArmyList.OpenDialog();
        dlgArmyList.SetFilter(HOT.Config.InfoHelper.CfgToIntList(CanPlaceArmys));
    }

    /// <summary>
    /// 地图上的部队被选中
    /// </summary>
    /// <param name="army"></param>
    public void OnArmySelected(Army army, BattleStage stage)
    {
        // 部署阶段，可以删除和替换部队
        if(stage == BattleStage.bsPlaceArmy)
        {
            // Outside the placement stage only the detail button changes; Replace and Remove keep
            // their previous state.
            btnReplace.gameObject.SetActive(army != null);
            btnRemove.gameObject.SetActive(army != null);
        }        

        btnArmyDetail.gameObject.SetActive(army != null);
    }
    #endregion

    #region 部队列表事件
    /// <summary>
    /// 部队列表选中将领
    /// </summary>
    /// <param name="Armyid"></param>
    private void OnSelectArmyToPlace(int Armyid)
    {
        if (CurPos == CellPos.Minus)
        {
            return;
        }

        // CurPos is cleared after use, so a later selection without a new cell click is ignored.
        PlaceArmy(CurPos, Armyid);
        CurPos = CellPos.Minus;
    }

    private void OnReplaceArmy(int Armyid)
    {
        if (CurPos == CellPos.Minus)
        {
            return;
        }

        // Removing first frees the cell so PlaceArmy does not skip it; the count is unchanged, so
        // the cap is not checked again.
        UnPlaceArmy(CurPos);
        PlaceArmy(CurPos, Armyid);
        CurPos = CellPos.Minus;
    }
    #endregion

    #region 图标相关
    /// <summary>
    /// 初始化图标列表
    /// </summary>
    /// <param name="cnt"></param>
    private void InitIcons(int cnt)
    {
        DestroyIcons();
        for (int i=0; i<cnt; i++)
        {
            AddArmyIcon();
        }
    }

    private void AddArmyIcon()
    {
        // Clones the template item, shows it, and after reparenting resets position, scale and
        // rotation so the layout places it.
        GameObject obj = GameObject.Instantiate(tfItem.gameObject);
        obj.SetActive(true);
        obj.transform.SetParent(tfArmyList);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.transform.localEulerAngles = Vector3.zero;

        SetIcon(obj.transform, null);
    }

    private void UpdateAllArmyIcons()
    {
        ClearIcons();
        int index = 0;
        // Fills slots in dictionary enumeration order; the cap keeps the placed count within the
        // ArmyCnt_Allow slots built by InitIcons.
        foreach (var each in dicArmys)
        {
            UpdateArmyIcon(index, each.Value);
            index++;
        }
    }

    private void UpdateArmyIcon(int index, int armyid)
    {
        // Army id 0 clears the slot's sprite.
        SetIcon(tfArmyList.GetChild(index), (armyid == 0) ? null : ArmyInfoManager.Instance.GetArmyIcon(armyid));
    }

    private void SetIcon(Transform item, Sprite sp)
    {
        // Slots without a child named "icon" are left unchanged.
        Transform icon = item.Find("icon");
        if(icon != null)
        {
            icon.GetComponent<Image>().sprite = sp;
        }
    }

    private void ClearIcons()
    {
        int cnt = tfArmyList.childCount;
        // Walks from the last child down; this only clears sprites and keeps the slots.
        for (int i = cnt - 1; i >= 0; i--)
        {
            UpdateArmyIcon(i, 0);
        }
    }

    private void DestroyIcons()
    {
        int cnt = tfArmyList.childCount;
        // Walks from the last child down so indices stay valid while children are destroyed.
        for (int i = cnt - 1; i >= 0; i--)
        {
            GameObject.Destroy(tfArmyList.GetChild(i).gameObject);
        }
    }

    private void UpdatePlaceInfo()
    {
        // For example, 2 placed of 3 allowed gives "2 / 3", with slots 0 and 1 showing icons and
        // slot 2 empty.
        txtPlaceInfo.text = string.Format("已上阵部队：{0} / {1}", dicArmys.Count, ArmyCnt_Allow);
        UpdateAllArmyIcons();
    }
    #endregion

    /// <summary>
    /// 开战/部署状态切换
    /// </summary>
    /// <param name="fight"></param>
    private void SwitchStatus(bool fight)
    {
        goPlaceArmy.SetActive(!fight);
        goFighting.SetActive(fight);
    }

    /// <summary>
    /// 点击十次，显示所有格子坐标
    /// </summary>
    private void OnClickRounds(UnityEngine.EventSystems.PointerEventData data)
    {
        clickTimes++;
        // Fires only on exactly the tenth click; later clicks do nothing.
        if (clickTimes == 10)
        {
            BattleHelper.DisplayMngr.Grid.ShowAllCellPos();
        }
    }
}
