/*
 * Fills a two-page detail panel for a selected battle unit, or a separate single page for tower
 * units. SetData is the entry point: it stores the unit, picks the icon by camp, chooses between
 * the tower page and the unit pages, and hands off to SetTowerData or SetArmyData. SetArmyData
 * also rebuilds the buff list from BuffManager. The page buttons and the skill-description toggle
 * only change visibility, so the values on screen stay as SetData last wrote them.
 */
using UnityEngine;
using UnityEngine.UI;
using HOT.Battle;
using HOT.Config;
using HOT.Data;

public class DlgArmyDetail : MonoBehaviour
{
    public Image imgArmyIcon;

    public Transform tfPage1;
    public Transform tfPage2;
    
    public Text txtHP;
    public Text txtMotion;
    public Text txtAttackDamage;
    public Text txtAttackRange;
    public Text txtVision;
    public Text txtAnger;
    public Text txtAngerSkill;
    public Text txtAgainst;
    public Button btnSkillDesc;
    public GameObject goSkillDesc;
    public Text txtSkillDesc;
    public Transform tfBuffList;
    public GameObject goBuffItem;
    public Button btnToPage2;
    public Text txtSpecial;

    public Button btnToPage1;
    public GameObject goPageTower;
    public Text txtHP_Tower;
    public Text txtAttackCD_Tower;
    public Text txtAttackDamage_Tower;
    public Text txtAttackRange_Tower;
    public Text txtSpecial_Tower;


    /// <summary>
    /// Unit last passed to SetData. SetArmyData reads its ArmyId for the anger-skill lookup, so
    /// SetData must store it before calling SetArmyData.
    /// </summary>
    Army CurArmy;
    /// <summary>
    /// Listeners are added once here, so SetData can be called many times without stacking
    /// duplicate handlers.
    /// </summary>
    void Start()
    {
        btnToPage1.onClick.AddListener(OnBtnToPage1Click);
        btnToPage2.onClick.AddListener(OnBtnToPage2Click);
        btnSkillDesc.onClick.AddListener(OnbtnSkillClick);
    }

    void Update()
    {

    }

    public void ShowDialog(bool show)
    {
        gameObject.SetActive(show);
    }

    public void SetData(Army army)
    {
        // A null unit leaves the panel and CurArmy still showing the previous unit.
        if (army == null)
        {
            return;
        }

        CurArmy = army;


        // Red-camp units use the regular icon set and every other camp uses the enemy icon set,
        // both keyed by the same ArmyId.
        if(BattleHelper.GetArmyCamp(army) == LordDCamp.Red)
        {
            imgArmyIcon.sprite = ArmyInfoManager.Instance.GetArmyIcon(army.ArmyId);
        }
        else
        {
            imgArmyIcon.sprite = ArmyInfoManager.Instance.GetEnemyIcon(army.ArmyId);
        }

        bool isTower = (army.ArmyInfo.army_type == (int)eArmyType.atTower);
        // Page 2 is reset to hidden on every call, so each new unit opens on page 1 or on the
        // tower page.
        tfPage1.gameObject.SetActive(!isTower);
        tfPage2.gameObject.SetActive(false);
        goPageTower.SetActive(isTower);

        if(isTower)
        {
            //如果是箭塔
            SetTowerData(army);
        }
        else
        {
            SetArmyData(army);
        }

    }

    void SetArmyData(Army army)
    {
        // Values are shown as current/maximum: CurHP 35 with hp 50 gives "35/50".
        txtHP.text = string.Format("{0}/{1}",army.CurHP,army.FightInfo.hp);
        txtMotion.text = string.Format("{0}/{1}", army.CurMotion, army.FightInfo.actionValue);
        txtAttackDamage.text = string.Format("{0}~{1}", army.FightInfo.attack_min, army.FightInfo.attack_max);
        txtAttackRange.text = string.Format("{0}~{1}", army.FightInfo.min_range, army.FightInfo.max_range);
        txtVision.text = army.FightInfo.vision.ToString();
        txtAnger.text = string.Format("{0}/{1}", army.CurEnergy, BattleDefine.Max_Energy);
        var angerInfo = InfoHelper.GetAngerInfoByArmyID(CurArmy.ArmyId);
        // A unit without an anger skill shows the placeholder text and hides the button that opens
        // the skill description.
        if (angerInfo == null)
        {
            txtAngerSkill.text = "无";
            txtSkillDesc.text = "无";
            btnSkillDesc.gameObject.SetActive(false);
        }
        else
        {
            txtAngerSkill.text = angerInfo.name;
            txtSkillDesc.text = angerInfo.des;
            btnSkillDesc.gameObject.SetActive(true);
        }
        // The description panel starts closed for each new unit, even if it was open for the
        // previous one.
        goSkillDesc.SetActive(false);

        // A value above zero is treated as a unit type ID and its name is shown; zero or a
        // negative value falls back to the placeholder.
        int restrain = InfoHelper.GetRestrainTypeID(army.ArmyId);
        if (restrain > 0)
        {
            txtAgainst.text = InfoHelper.GetArmyTypeName(restrain);
        }
        else
        {
            txtAgainst.text = "无";
        }

        txtSpecial.text = InfoHelper.GetLanguageStr(army.FacaInfo.army_desc);

        SetBuffList(army);
    }

    void SetTowerData(Army army)
    {
        txtHP_Tower.text = string.Format("{0}/{1}", army.CurHP, army.FightInfo.hp);
        // A cooldown of 0 shows a dash; otherwise the number is shown with a rounds suffix, so 2
        // gives "2" followed by that suffix.
        if(army.FightInfo.cd_attack == 0)
        {
            txtAttackCD_Tower.text = "—";
        }
        else
        {
            txtAttackCD_Tower.text = string.Format("{0}回合", army.FightInfo.cd_attack);
        }
        
        txtAttackDamage_Tower.text = string.Format("{0}~{1}", army.FightInfo.attack_min, army.FightInfo.attack_max);
        txtAttackRange_Tower.text = string.Format("{0}~{1}", army.FightInfo.min_range, army.FightInfo.max_range);
        txtSpecial_Tower.text = InfoHelper.GetLanguageStr(army.FacaInfo.army_desc);
    }

    void SetBuffList(Army army)
    {
        // Old entries are cleared first so buffs from the previously shown unit do not remain.
        ClearBuffList();
        var lstBuffs = BuffManager.Instance.GetAllBuffOnTarget(army);
        for (int i = 0; i < lstBuffs.Count; i++)
        {
            AddBuff(lstBuffs[i].Info);
        }
    }

    void ClearBuffList()
    {
        // Walks the children from the last index down to 0. Destroy takes effect at the end of the
        // frame, so childCount does not change during the loop.
        for (int i = tfBuffList.childCount - 1; i > -1; i--)
        {
            GameObject.Destroy(tfBuffList.GetChild(i).gameObject);
        }
    }

    void AddBuff(BuffInfo info)
    {
        // The template may sit inactive in the scene, which is why each copy is explicitly
        // activated.
        GameObject go = GameObject.Instantiate(goBuffItem);
        go.SetActive(true);
        // SetParent keeps world position by default, so local position, scale and rotation are
        // reset afterwards to fit the list layout.
        go.transform.SetParent(tfBuffList);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localEulerAngles = Vector3.zero;
        DlgBuffItem buffItem = go.GetComponent<DlgBuffItem>();
        if (buffItem != null)
        {
            // info.des is a format string filled with effect_value: des "+{0}" with effect_value
            // 10 gives "+10". A copy without DlgBuffItem stays in the list with no data set.
            buffItem.SetData(ArmyInfoManager.Instance.GetBuffIcon(info.id), string.Format(info.des, info.effect_value));
        }
    }

    void OnBtnToPage1Click()
    {
        GotoPage(1);
    }

    void OnBtnToPage2Click()
    {
        GotoPage(2);
    }

    void OnbtnSkillClick()
    {
        goSkillDesc.SetActive(!goSkillDesc.activeSelf);
    }

    /// <summary>
    /// Only pages 1 and 2 are recognised; any other value hides both pages.
    /// </summary>
    void GotoPage(int page)
    {
        tfPage1.gameObject.SetActive(page == 1);
        tfPage2.gameObject.SetActive(page == 2);
    }

}
