/*
 * Lists selectable units, built once in Awake from config by cloning a template DlgArmyItem for
 * each qualifying unit. Each clone reports clicks to SelectArmy, which closes the dialog and
 * forwards the ID through OnSelectArmy. SetFilter decides which clones accept clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using HOT.Config;
using System;

public class DlgArmyList : MonoBehaviour
{
    public DlgArmyItem item;
    public Button btnCancel;
    public Transform tfContent;

    public Action<int> OnSelectArmy;

    /// <summary>
    /// Created in Awake, so SetFilter can use it only after the object has been activated at least
    /// once.
    /// </summary>
    List<DlgArmyItem> LstItems;

    void Awake()
    {
        LstItems = new List<DlgArmyItem>();
        InitItems();
    }

    void Start()
    {
        btnCancel.onClick.AddListener(CloseDialog);
    }

    void Update()
    {
    }

    void InitItems()
    {
        var armyInfos = ConfigMgr.Instance.GetArmyInfos();
        foreach(var p in armyInfos)
        {
            // Only config entries with army_id below 9 get an item. Their order follows the
            // enumeration order of the config collection.
            if(p.Value.army_id < 9)
            {
                CreateItem(p.Value.army_id);
            }
        }
    }

    void CreateItem(int Armyid)
    {
        GameObject go = GameObject.Instantiate(item.gameObject);
        go.SetActive(true);
        go.transform.SetParent(tfContent);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localEulerAngles = Vector3.zero;
        DlgArmyItem mi = go.GetComponent<DlgArmyItem>();
        if (mi != null)
        {
            mi.SetData(Armyid);
            mi.OnSelect = SelectArmy;
            LstItems.Add(mi);
        }
    }

    void SelectArmy(int Armyid)
    {
        // The dialog closes before the callback runs, so a handler that reopens it leaves it open.
        CloseDialog();
        OnSelectArmy?.Invoke(Armyid);
    }

    public void CloseDialog()
    {
        gameObject.SetActive(false);
    }

    public void OpenDialog()
    {
        gameObject.SetActive(true);
    }

    public void SetFilter(List<int> lstFilter)
    {
        // null enables every item. A list enables only the IDs it contains, so an empty list
        // disables them all.
        if(lstFilter == null)
        {
            for (int i = 0; i < LstItems.Count; i++)
            {
                LstItems[i].SetEnable(true);
            }
        }
        else
        {
            for (int i = 0; i < LstItems.Count; i++)
            {
                LstItems[i].SetEnable(lstFilter.Contains(LstItems[i].Armyid));
            }
        }
    
    }


}
