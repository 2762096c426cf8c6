/*
 * Holds one battle unit's view state and passes data changes on to its bars, damage numbers and
 * renderer materials. Awake caches the Main transform and Effect object from UICtrlPair, plus the
 * animation, attack and move components on the same object. SetData then copies id, camp and
 * position from an Army and resets State and Visible. State and Visible together choose the shader
 * state: SetArmyState stores State but pushes it to the materials only while visible, and
 * SetVisible switches between State and the hidden value 2. Blood, Energy and DamageNum are public
 * fields this class never sets, so they must be assigned before damage, visibility or Destroy
 * calls.
 */
using UnityEngine;
using HexCore;
using UnityEngine.UI;
using HOT.Battle;
using HOT.Config;

/// <summary>
///  士兵控制器
/// </summary>
public class ArmyCtrlBhr : MonoBehaviour
{
    /// <summary>
    /// 士兵Id
    /// </summary>
    public int Id;

    /// <summary>
    /// 战斗数据
    /// </summary>
    public Army Data;

    /// <summary>
    /// 红蓝阵营
    /// </summary>
    public int Camp;

    /// <summary>
    /// 当前坐标
    /// </summary>
    public CellPos Pos;

    /// <summary>
    /// 血条面板位置
    /// </summary>
    public Vector3 BloodPanelPos;

    /// <summary>
    /// 血条控制器
    /// </summary>
    public BloodCtrlBhr Blood;

    /// <summary>
    /// 怒气条控制器
    /// </summary>
    public EnergyCtrlBhr Energy;

    /// <summary>
    /// 伤害数字控制器
    /// </summary>
    public DamageNumber DamageNum;

    /// <summary>
    /// 士兵类型图标
    /// </summary>
    public GameObject ArmyTypeIcon;

    /// <summary>
    /// 状态
    /// </summary>
    public int State;

    /// <summary>
    /// 是否可见
    /// </summary>
    public bool Visible;

    /// <summary>
    /// Shown or hidden by SetShaderState: hidden only when the state value is 2.
    /// </summary>
    private GameObject armyEffect;      //士兵特效（箭塔，井塔的攻击特效）

    private Transform mainTrans;            //本体节点

    private AnimationPlayer animPlayer;

    private AttackCtrlBhr attackCtrl;

    private MoveCtrlBhr moveCtrl;

    public Transform MainTrans
    {
        get { return mainTrans; }
    }

    /// <summary>
    /// Rotates only the Main child, not the root. The launchers read the y angle back to pick a hex
    /// direction.
    /// </summary>
    public Vector3 LocalEulerAngels
    {
        get { return mainTrans.localEulerAngles; }
        set { mainTrans.localEulerAngles = value; }
    }

    public AnimationPlayer AnimPlayer
    {
        get{ return animPlayer; }
    }

    public AttackCtrlBhr AttackCtrl
    {
        get { return attackCtrl; }
    }

    public MoveCtrlBhr MoveCtrl
    {
        get { return moveCtrl; }
    }

    /// <summary>
    /// Needs a UICtrlPair on the same object that provides controls named Main and Effect.
    /// </summary>
    private void Awake()
    {
        var uiPair = GetComponent<UICtrlPair>();
        mainTrans = uiPair.GetCtrlComponent<Transform>("Main");
        armyEffect = uiPair.GetCtrl("Effect");

        animPlayer = GetComponent<AnimationPlayer>();
        attackCtrl = GetComponent<AttackCtrlBhr>();
        moveCtrl = GetComponent<MoveCtrlBhr>();
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="data"></param>
    public void SetData(Army data,int camp)
    {
        Id = data.ArmyId;
        Data = data;
        Pos = data.CurPos;
        Camp = camp;
        // Resets the fields without pushing State to the materials, so they keep their current
        // _State until SetArmyState or SetVisible changes it.
        State = 0;
        Visible = true;
        // The texture key joins id and camp, so army 101 in camp 1 looks up "101_1".
        SetTextureByCamp(data.ArmyId, camp);
    }

    /// <summary>
    /// 接受伤害
    /// </summary>
    public void ReceiveDamage(int damage)
    {
        Blood.ReceiveDamage(damage);
    }

    /// <summary>
    /// 显示伤害数字
    /// </summary>
    /// <param name="damage"></param>
    public void ShowDamageNum(int damage)
    {
        DamageNum.ShowDamage(damage);
    }

    /// <summary>
    /// 刷新眩晕
    /// </summary>
    public void RefreshFreezing()
    {
        // The cd text is considered only for units with a positive cd_attack; the result of
        // Data.Freezing() decides whether it is shown.
        if (Data != null && Data.FightInfo.cd_attack > 0)
        {
            Blood.ShowCdTxt(Data.Freezing());
        }
    }

    /// <summary>
    /// 设置是否可见
    /// </summary>
    public void SetVisible(bool v)
    {
        // Exposed armies and Red-camp armies are forced visible, so SetVisible(false) on them
        // never hides them.
        if ((Data != null && Data.Exposed) || Camp == LordDCamp.Red)
        {
            v = true;
        }
        // Materials are touched only when visibility actually changes, so repeated calls with the
        // same value do nothing.
        if(Visible != v)
        {
            Visible = v;
            if (Visible)
            {
                SetShaderState(State);
            }
            else
            {
                SetShaderState(2);
            }
            // A dead unit's blood bar stays off, since Blood.ReceiveDamage already deactivated it.
            // RefreshEnergy re-checks the full-energy effect, which depends on Visible.
            if (!Blood.IsDie())
            {
                Blood.gameObject.SetActive(Visible);
                Energy.RefreshEnergy();
            }
        }
    }

    /// <summary>
    /// 设置军队状态
    /// </summary>
    public void SetArmyState(int state)
    {
        State = state;
        // While hidden, the new State is only stored; SetVisible(true) applies it later.
        if (Visible)
        {
            SetShaderState(State);
        }
    }

    /// <summary>
    /// 显示类型图标
    /// </summary>
    public void ShowTypeIcon(bool show)
    {
        if (null != ArmyTypeIcon)
        {
            ArmyTypeIcon.SetActive(show);
        }
    }

    /// <summary>
    /// 销毁数据
    /// </summary>
    public void Destroy()
    {
        // The bar, energy and damage-number objects are destroyed by reference, so they go even if
        // they are not children of this object.
        GameObject.Destroy(Blood.gameObject);
        GameObject.Destroy(Energy.gameObject);
        GameObject.Destroy(DamageNum.gameObject);
        GameObject.Destroy(AnimPlayer.gameObject);
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// 通过shafer设置状态
    /// </summary>
    /// <param name="val"></param>
    private void SetShaderState(int val)
    {
        // Renderer.material gives each renderer its own material instance, so setting _State
        // changes only this unit.
        var skinMeshs = GetComponentsInChildren<SkinnedMeshRenderer>();
        if (skinMeshs != null && skinMeshs.Length > 0)
        {
            for (int i = 0; i < skinMeshs.Length; i++)
            {
                Material mtr = skinMeshs[i].material;
                if (null != mtr)
                {
                    mtr.SetInt("_State", val);
                }
            }
        }

        var meshRs = GetComponentsInChildren<MeshRenderer>();
        if (meshRs != null && meshRs.Length > 0)
        {
            for (int i = 0; i < meshRs.Length; i++)
            {
                Material mtr = meshRs[i].material;
                if (null != mtr)
                {
                    mtr.SetInt("_State", val);
                }
            }
        }

        var spriteRs = GetComponentsInChildren<SpriteRenderer>();
        if (spriteRs != null && spriteRs.Length > 0)
        {
            for (int i = 0; i < spriteRs.Length; i++)
            {
                Material mtr = spriteRs[i].material;
                if (null != mtr)
                {
                    mtr.SetInt("_State", val);
                }
            }
        }

        // The effect stays active for every state except 2, the hidden value.
        if (null != armyEffect)
        {
            armyEffect.SetActive(val != 2);
        }
    }

    /// <summary>
    /// 根据阵营设置战斗兵种的图片
    /// </summary>
    /// <param name="armyid">兵的id</param>
    /// <param name="camp">阵营</param>
    public void SetTextureByCamp(int armyid, int camp)
    {
        var key = string.Format("{0}_{1}", armyid, camp);
        var armyImg = ConfigMgr.Instance.GetModeltex(key);
        // Only the first SkinnedMeshRenderer found gets the texture. A missing config entry or a
        // failed load leaves the current texture in place.
        var armyPic = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
        if (armyImg != null && null != armyPic)
        {
            var tex = UnityEngine.Resources.Load<Texture>(armyImg.path);
            if(tex != null) armyPic.material.mainTexture = tex;
        }
    }
}
