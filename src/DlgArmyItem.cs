/*
 * One selectable unit icon in a list. SetData binds a unit ID and its icon, SetEnable tints the
 * icon and gates clicks, and an icon click reports the ID through OnSelect only while the item is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using HOT.Config;
using HOT.Common;
using System;

public class DlgArmyItem : MonoBehaviour
{
    public Button btnInfo;
    public Button btnIcon;
    public Image imgIcon;
    public int Armyid;
    public Action<int> OnSelect;

    bool enable = true;

    void Start()
    {
        btnInfo.onClick.AddListener(ShowArmyInfo);
        btnIcon.onClick.AddListener(OnIconClick);
    }

    void Update()
    {

    }

    public void SetData(int armyid)
    {
        Armyid = armyid;
        imgIcon.sprite = ArmyInfoManager.Instance.GetArmyIcon(armyid);
    }

    /// <summary>
    /// Enabled leaves the sprite untinted (white). Disabled multiplies it by black, which leaves a
    /// dark silhouette.
    /// </summary>
    public void SetEnable(bool enable)
    {
        this.enable = enable;
        if(enable)
        {
            imgIcon.color = new Color(1, 1, 1);
        }
        else
        {
            imgIcon.color = new Color(0, 0, 0);
        }
    }

    void ShowArmyInfo()
    {
        ArmyInfoManager.Instance.ShowArmyInfo(Armyid);
    }

    void OnIconClick()
    {
        // A disabled item shows a toast instead of calling OnSelect, and OnSelect may be null.
        if(enable)
        {
            OnSelect?.Invoke(Armyid);
        }
        else
        {
            ConfirmManager.Instance.ShowToast("该部队不允许上阵。");
        }
        
    }

}
