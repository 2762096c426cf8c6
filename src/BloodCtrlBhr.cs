using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Health bar that follows its army in LateUpdate and shows HP, cooldown, besiege and lonely
/// labels.
/// </summary>
public class BloodCtrlBhr : MonoBehaviour
{
    public Transform PanelTrans;

    public Image bloodImg;        //血条

    public TextMesh numTxt;          //血量值

    public TextMesh cdTxt;           //cd剩余回合数

    public TextMesh besiegeTxt;      //围攻文本

    public TextMesh lonelyTxt;      //孤独文本

    public BuffPanelBhr buffPanel;      //Buff图标

    private int totalHP;

    private int curHP;

    private RectTransform selfRt;

    private ArmyCtrlBhr army;

    private void Awake()
    {
        selfRt = transform.rectTransform();
    }

    public void SetData(ArmyCtrlBhr army)
    {
        this.army = army;
        curHP = army.Data.CurHP;
        // The maximum is the army's configured HP, so a bar set up on an army that is already
        // damaged starts out part full.
        totalHP = army.Data.FightInfo.hp;
        PanelTrans.localPosition = army.BloodPanelPos;
        numTxt.text = string.Format("{0}/{1}", curHP, totalHP);
        bloodImg.fillAmount = curHP * 1f / totalHP;
        bloodImg.color = army.Camp == HOT.Battle.LordDCamp.Red ? Color.green : Color.red;
    }

    public void ReceiveDamage(int damage)
    {
        // HP is clamped only at the maximum, as the army's heal is, so it can drop below zero,
        // for example 30 HP taking 50 damage shows "-20/100".
        curHP = Mathf.Min(curHP - damage, totalHP);
        numTxt.text = string.Format("{0}/{1}", curHP, totalHP);
        bloodImg.fillAmount = curHP * 1f / totalHP;
        // A damage number is shown here, so calling ArmyCtrlBhr.ShowDamageNum as well for the same
        // hit shows it twice.
        army.DamageNum.ShowDamage(damage);

        if (IsDie())
        {
            base.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 是否死亡
    /// </summary>
    /// <returns></returns>
    public bool IsDie()
    {
        return curHP <= 0;
    }


    /// <summary>
    /// 显示cd文本
    /// </summary>
    /// <param name="show"></param>
    public void ShowCdTxt(bool show)
    {
        cdTxt.gameObject.SetActive(show);
    }

    /// <summary>
    /// 显示被围攻
    /// </summary>
    /// <param name="show"></param>
    public void ShowBesiegeTxt(bool show)
    {
        besiegeTxt.gameObject.SetActive(show);
    }

    /// <summary>
    /// 显示孤独
    /// </summary>
    /// <param name="show"></param>
    public void ShowLonelyTxt(bool show)
    {
        lonelyTxt.gameObject.SetActive(show);
    }



    private void LateUpdate()
    {
        // Only the position is copied; the bar's rotation and scale stay its own.
        if (null != army && selfRt.position != army.transform.position)
        {
            selfRt.position = army.transform.position;
        }
    }
}
