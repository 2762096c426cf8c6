/*
 * Shows one icon per buff above an army and flashes icons whose buff is about to expire.
 * BuffManager drives it through AddBuff, RemoveBuff, RefreshBuff and RefreshAllBuff. Each Buff
 * maps to the GameObject cloned for it from BuffPrefab.
 */
using UnityEngine;
using System.Collections.Generic;
using HOT.Battle;
using UnityEngine.UI;
using System.Linq;
using HexCore;

public class BuffPanelBhr : MonoBehaviour {

    public GameObject BuffPrefab;

    /// <summary>
    /// Keys are Buff object references, so the same instance that was added must be passed to
    /// remove or refresh it.
    /// </summary>
    private Dictionary<Buff, GameObject> buffDic = new Dictionary<Buff, GameObject>();

    public void AddBuff(Buff buff)
    {
        GameObject go = CreateItem();
        SetInfo(go, buff.Info.id);

        // Adding a Buff already in the map throws, which BuffManager avoids by resetting existing
        // buffs instead of adding them again.
        buffDic.Add(buff, go);
        RefreshBuff(buff);
    }

    public void RemoveBuff(Buff buff)
    {
        if (buffDic.ContainsKey(buff))
        {
            GameObject go = buffDic[buff];
            buffDic.Remove(buff);
            Destroy(go);
        }
    }

    public void RefreshAllBuff()
    {
        List<Buff> lst = buffDic.Keys.ToList();
        for (int i = 0; i < lst.Count; i++)
        {
            Buff buff = lst[i];
            RefreshBuff(buff);
        }
    }

    public void RefreshBuff(Buff buff)
    {
        if (buffDic.ContainsKey(buff))
        {
            // One-round buffs (-1) never flash.
            if (buff.Info.round_count != -1)
            { 
                GameObject go = buffDic[buff];
                ImageFlash flash = go.GetComponent<ImageFlash>();
                if (null != flash)
                {
                    // Flashes for the last two rounds, e.g. Round 3 steady, Round 2 or 1 flashing.
                    flash.enabled = buff.Round <= 2;
                }
            }
        }
    }

    private void SetInfo(GameObject go, int buffId)
    {
        Image img = go.GetComponent<Image>();
        img.sprite = ArmyInfoManager.Instance.GetBuffIcon(buffId);
    }

    private GameObject CreateItem()
    {
        // Clone of BuffPrefab, activated and parented under this panel with its local transform
        // reset.
        GameObject item = Instantiate(BuffPrefab);
        item.SetActive(true);
        item.transform.SetParent(this.transform);

        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.one;
        item.transform.localEulerAngles = Vector3.zero;
        return item;
    }

}
