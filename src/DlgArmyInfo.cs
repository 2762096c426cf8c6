/*
 * Shows the detail panel for one army unit: its combat numbers, description, type and skill icons,
 * available tactics and a 3D model. SetData is the entry point; it fills text and icons from
 * config lookups, stores the id for the click handlers and replaces the previously shown model.
 * Buttons wired in Start open one shared tip object, which ShowTip moves under the clicked button
 * and closes on a second click of the same button. Tower units and other units show different sets
 * of widgets.
 */
using HOT.Battle;
using HOT.Config;
using HOT.Data;
using UnityEngine;
using UnityEngine.UI;


public class DlgArmyInfo : MonoBehaviour {

    /// <summary>
    /// Parent transform that the unit model is instantiated under.
    /// </summary>
    public Transform transContent;

    #region  Back
    public Button btnCancel;
    #endregion

    #region Remark
    public Text txtName;

    public Text txtHP;

    public Text txtDamage;

    public Text txtMotion;

    public Text txtAttackCD;

    public Text txtVision;

    public Text txtAttackRange;

    public Text txtDesc;

    public Image imgIcon;

    public GameObject goMotion;

    public GameObject goAttackCD;
    #endregion

    #region ArmyInfo
    public Button btnArmyType;

    public Button btnSkill;

    public Button btnBesiege;

    public Button btnCompose;

    public Button btnGarrison;

    public Button btnTowerType;

    /// <summary>
    /// One tip instance shared by all hint buttons; it is reparented on each click.
    /// </summary>
    public DlgHintSizeFilter tfTip;
    public GameObject goArmyInfo;
    #endregion
    /// <summary>
    /// Model currently on display, destroyed before the next one is created so that only one exists
    /// at a time.
    /// </summary>
    private GameObject armyModel;
    /// <summary>
    /// Id from the most recent SetData call, read by the army type, tower type and skill hint
    /// handlers.
    /// </summary>
    private int Armyid;

    // Use this for initialization
    void Start () {
        // Listeners are added once here; SetData only refreshes content and does not register them
        // again.
        btnCancel.onClick.AddListener(OnCancel);
        btnArmyType.onClick.AddListener(OnArmyTypeClick);
        btnSkill.onClick.AddListener(OnSkillClick);
        btnBesiege.onClick.AddListener(OnBesiegeClick);
        btnCompose.onClick.AddListener(OnComposeClick);
        btnGarrison.onClick.AddListener(OnGarrisonClick);
        btnTowerType.onClick.AddListener(OnTowerTypeClick);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void SetData(int Armyid)
    {
        // ShowBaseInfo runs first because it stores the id that later button clicks rely on.
        ShowBaseInfo(Armyid);
        ShowArmyFacade(Armyid);
    }

    private void ShowBaseInfo(int Armyid)
    {
        this.Armyid = Armyid;
        ArmyInfo armyInfo = ConfigMgr.Instance.GetArmy(Armyid);
        // Combat numbers come from the fight info, while name, type, skill and tactics come from
        // the army config.
        FightInfo storageCfgInfo = InfoHelper.GetFightInfo(Armyid);
        // Tower units swap movement for attack cooldown and hide the type, skill and tactics group
        // in favour of a single tower type button.
        bool isForTower = armyInfo.army_type == (int)eArmyType.atTower;
        // 战斗属性（数值）
        txtName.text = armyInfo.army_name;
        txtHP.text = storageCfgInfo.hp.ToString();
        txtDamage.text = string.Format("{0}~{1}", storageCfgInfo.attack_min, storageCfgInfo.attack_max);
        txtMotion.text = storageCfgInfo.actionValue.ToString();
        txtAttackCD.text = storageCfgInfo.cd_attack.ToString();
        txtVision.text = storageCfgInfo.vision.ToString();
        // Equal bounds show one number, such as 3; otherwise a range such as 2~5.
        if (storageCfgInfo.min_range == storageCfgInfo.max_range)
        {
            txtAttackRange.text = storageCfgInfo.min_range.ToString();
        }
        else
        {
            txtAttackRange.text = string.Format("{0}~{1}", storageCfgInfo.min_range, storageCfgInfo.max_range);
        }

        // 简介
        FacadeInfo cfgInfo = InfoHelper.GetFacadeInfo(Armyid);
        txtDesc.text = InfoHelper.GetLanguageStr(cfgInfo.army_desc);

        // 特长
        goMotion.SetActive(!isForTower);
        goAttackCD.SetActive(isForTower);

        goArmyInfo.SetActive(!isForTower);
        btnTowerType.gameObject.SetActive(isForTower);
        if (isForTower)
        {
            btnTowerType.image.sprite = ArmyInfoManager.Instance.GetArmyTypeIcon(armyInfo.army_type);
        }
        else
        {
            btnArmyType.image.sprite = ArmyInfoManager.Instance.GetArmyTypeIcon(armyInfo.army_type);
            btnSkill.image.sprite = ArmyInfoManager.Instance.GetSkillIcon(armyInfo.skill_id);
            // Each tactics button is shown only if its id appears in the army's configured tactics
            // list.
            var cfgTactics = InfoHelper.CfgToIntList(armyInfo.tactics);
            btnBesiege.gameObject.SetActive(cfgTactics.Contains(CTacticsID.Besiege));
            btnCompose.gameObject.SetActive(cfgTactics.Contains(CTacticsID.Compose));
            btnGarrison.gameObject.SetActive(cfgTactics.Contains(CTacticsID.Garrison));
        }
    }

    private void ShowArmyFacade(int Armyid)
    {
        // The old model is removed even when no new prefab is found, which leaves the display area
        // empty.
        if (null != armyModel)
        {
            GameObject.Destroy(armyModel);
        }

        var facdePrefab = BattleHelper.DisplayMngr.Armys.GetArmyModel(Armyid);
        if (null != facdePrefab)
        {
            armyModel = GameObjectUtil.CreateItem(facdePrefab, transContent);
            var ctrlObj = armyModel.GetComponent<ArmyCtrlBhr>();
            Vector3 scale;
            // Per-id display scale: ids 1 to 5 use 6, ids 6 to 8 use 4, and every other id uses 5.
            switch (Armyid)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5: scale = new Vector3(6f,6f,6f);break;
                case 6:
                case 7:
                case 8: scale = new Vector3(4f, 4f, 4f); break;
                default: scale = new Vector3(5f,5f,5f);break;
            }
            ctrlObj.transform.localScale = scale;
            ctrlObj.LocalEulerAngels = new Vector3(0,180,0);
            // The model is always textured for the red camp here.
            ctrlObj.SetTextureByCamp(Armyid, LordDCamp.Red);
        }
 
    }

    private void OnCancel()
    {
        // The shared tip is hidden first so it is not still showing when the dialog is opened
        // again.
        CloseTip();
        gameObject.SetActive(false);
    }
    private void OnArmyTypeClick()
    {
        ShowTip(btnArmyType.transform, CreateArmyTypeHint(Armyid));
    }

    private void OnTowerTypeClick()
    {
        ShowTip(btnTowerType.transform, CreateArmyTypeHint(Armyid));
    }

    private void OnSkillClick()
    {
        ShowTip(btnSkill.transform, CreateSKillHint(Armyid));
    }

    private void OnBesiegeClick()
    {
        ShowTip(btnBesiege.transform, CreateTacticsHint(CTacticsID.Besiege));
    }

    private void OnComposeClick()
    {
        ShowTip(btnCompose.transform, CreateTacticsHint(CTacticsID.Compose));
    }

    private void OnGarrisonClick()
    {
        ShowTip(btnGarrison.transform, CreateTacticsHint(CTacticsID.Garrison));
    }

    private string CreateArmyTypeHint(int armyid)
    {
        string content = string.Format("<b>{0}</b>", InfoHelper.GetArmyTypeNameByid(armyid));

        // A result of zero or less means this type counters nothing, and the hint is just the bold
        // type name.
        int armyType = InfoHelper.GetRestrainTypeID(armyid); //获取兵种克制的兵种类型
        if (armyType > 0)
        {
            string ckArmyName = InfoHelper.GetArmyTypeNameByType(armyType);

            content += "\n";
            content += "\n";
            content += string.Format("<b><color=red>克制</color>   {0}</b>", ckArmyName);
            content += "\n";
            content += "\n";
            content += string.Format("对{0}的伤害增加50%", ckArmyName);
            // Turns literal backslash-n sequences from config text into real line breaks; here
            // that only happens when the counter section is added.
            content = content.Replace("\\n", "\n");
        }
        return content;
    }

    private string CreateSKillHint(int armyid)
    {
        AngerInfo angerInfo = InfoHelper.GetAngerInfoByArmyID(armyid);
        if (null == angerInfo)
        {
            // Armies with no anger skill show a bold placeholder instead of a name and
            // description.
            return "<b>无</b>";
        }

        string content = string.Format("<b>{0}</b>", angerInfo.name);
        content += "\n";
        content += "\n";
        content += angerInfo.des;

        content = content.Replace("\\n", "\n");
        return content;
    }

    private string CreateTacticsHint(int Tacticsid)
    {
        TacticsInfo cfgInfo = ConfigMgr.Instance.GetTactics(Tacticsid);
        string content = string.Format("<b>{0}</b>", cfgInfo.name);
        content += "\n";
        content += "\n";
        content += cfgInfo.desc;
        content += "\n";
        content += "\n";
        // Effect names and values from the tactics config are combined by JoinCfgValues and shown
        // in green below the description.
        string field = string.Format("<color=green>{0}</color>", InfoHelper.JoinCfgValues(cfgInfo.effect_info, cfgInfo.effect_value));
        content += field;

        content = content.Replace("\\n", "\n");
        return content;
    }

    private void ShowTip(Transform parent, string strInfo)
    {
        if (parent == null) return;
        // A second click on the button that already hosts the open tip closes it; a click on any
        // other button moves the tip there.
        if (tfTip.transform.parent == parent && tfTip.gameObject.activeSelf) // 如果两次点击同一个按钮，就关闭tip
        {
            CloseTip();
        }
        else
        {
            tfTip.transform.SetParent(parent);
            // Set after reparenting so the tip sits 25 units left of the new button's anchor.
            tfTip.GetComponent<RectTransform>().anchoredPosition = new Vector2(-25, 0); //改变tip的相对位置
            tfTip.gameObject.SetActive(true);
            // SetHint is called after activation because it starts a coroutine, which Unity does
            // not allow on an inactive object.
            tfTip.SetHint(strInfo);
        }
    }

    private void CloseTip()
    {
        tfTip.gameObject.SetActive(false);
    }
}
