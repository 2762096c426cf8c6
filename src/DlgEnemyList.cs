/*
 * Builds the enemy summary from a map of army id to count. Which parts are shown depends on the
 * level's information list. Soldiers and towers go to separate containers, and each container's
 * section is shown only if it received an entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using HOT.Config;
using HOT.Battle;
using HOT.Data;

public class DlgEnemyList : MonoBehaviour
{
    public GameObject goItem;
    public GameObject goSoliderList;
    public GameObject goTowerList;

    public Transform tfSoliderContainer;
    public Transform tfTowerContainer;
    
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 设置列表
    /// </summary>
    /// <param name="dic"></param>
    public void SetData(Dictionary<int, int> dic, int levelid)
    {        
        // Old entries are cleared even when the method returns early below; the section visibility
        // is then left as it was.
        ClearEnemyList();

        if(dic == null || dic.Count == 0)
        {
            return;
        }

        LevelInfo info = HOT.Config.ConfigMgr.Instance.GetLevel(levelid);
        if (info == null)
        {
            return;
        }
        // Information type 1 shows no entries.
        if(info.information_type == 1)
        {
            return;
        }

        // The flags follow whether the level's information list contains 1, 2 or 3; LoadEnemy
        // masks the army id and count when the first two are absent.
        List<int> li = HOT.Config.InfoHelper.CfgToIntList(info.information);
        bool bShowType = li.Contains(1);
        bool bShowcount = li.Contains(2);
        bool bShowPos = li.Contains(3);

        bool hasSolider = false;
        bool hasTower = false;

        foreach (var each in dic)
        {
            if (HOT.Config.InfoHelper.GetArmyTypeByID(each.Key) == (int)eArmyType.atTower)
            {
                hasTower = true;
            }
            else
            {
                hasSolider = true;
            }
            LoadEnemy(each.Key, each.Value, bShowType, bShowcount);
        }

        goSoliderList.gameObject.SetActive(hasSolider);
        goTowerList.gameObject.SetActive(hasTower);

        // 显示npc部队位置信息
        if(bShowPos)
        {
            // Only ever turned on here; nothing in this method turns the hint off.
            BattleManager.Instance.batController.ShowNPCArmyPosHint(true);
        }
    }

    private void LoadEnemy(int Armyid, int cnt, bool showType, bool showCount)
    {
        // Checked before the id can be masked, so a hidden type still goes into the correct
        // container.
        bool isTower = HOT.Config.InfoHelper.GetArmyTypeByID(Armyid) == (int)eArmyType.atTower;
        GameObject go = GameObject.Instantiate(goItem);
        go.SetActive(true);
        if(isTower)
        {
            go.transform.SetParent(tfTowerContainer);
        }
        else
        {
            go.transform.SetParent(tfSoliderContainer);
        }

        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localEulerAngles = Vector3.zero;
        
        DlgEnemyItem ctrl = go.GetComponent<DlgEnemyItem>();
        if (ctrl != null)
        {
            if(!showType)
            {
                // 0 makes the item show the generic picture; a count of 0 makes it show "x?".
                Armyid = 0;
            }
            if(!showCount)
            {
                cnt = 0;
            }
            ctrl.SetData(Armyid, isTower, cnt);
        }
    }

    private void ClearEnemyList()
    {
        ClearInfo(tfSoliderContainer);
        ClearInfo(tfTowerContainer);
    }

    private void ClearInfo(Transform tf)
    {
        if (tf == null) return;
        int cnt = tf.childCount;
        for (int i = cnt - 1; i >= 0; i--)
        {
            GameObject.Destroy(tf.GetChild(i).gameObject);
        }
    }
}
