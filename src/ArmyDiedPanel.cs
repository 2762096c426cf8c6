/*
 * Spawns death notices under this transform and tracks them in a list. Each notice calls back into
 * RemoveItem when its timer ends, which drops it from the list and destroys it. Clear tears down
 * whatever notices are still showing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArmyDiedPanel : MonoBehaviour
{
    //创建兵种死亡的预制体，由美术制作图，由代码驱动
    public GameObject ArmyDiedPrefab;

    //所有的预制体实体
    private List<ArmyDiedCtrl> allLst = new List<ArmyDiedCtrl>();

    /// <summary>
    /// 创建一个互不干扰的死亡效果
    /// </summary>
    public void CreateDiedEffect(int armyId)
    {
        GameObject go = CreateItem();
        // Moving the new item to the first sibling draws it beneath older notices that are still
        // on screen.
        go.transform.SetAsFirstSibling();

        //每一个单独的item都需要控制自己销毁自己，当自身动画播放完毕之后
        ArmyDiedCtrl ctrl = go.GetComponent<ArmyDiedCtrl>();
        allLst.Add(ctrl);
        ctrl.SetData(armyId, this.RemoveItem);
    }

    /// <summary>
    /// 清除此界面
    /// </summary>
    public void Clear()
    {
        // Walks backwards because RemoveItem deletes entries from the list being iterated.
        for (int i = allLst.Count-1; i >= 0; i--)
        {
            RemoveItem(allLst[i]);
        }
    }

    /// <summary>
    /// 去掉一个实体
    /// </summary>
    private void RemoveItem(ArmyDiedCtrl ctrl)
    {
        if(allLst.Contains(ctrl))
        {
            allLst.Remove(ctrl);
        }

        ctrl.HandleDestroy();
    }

    /// <summary>
    /// 创建一个实体
    /// </summary>
    private GameObject CreateItem()
    {
        GameObject go = UnityEngine.Object.Instantiate(ArmyDiedPrefab);
        go.SetActive(true);
        go.transform.parent = this.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localEulerAngles = Vector3.zero;
        return go;
    }
}
