/*
 * Spawns one object per digit of a damage value, 3 units apart under this transform. Positive
 * values use Numbers, while zero and negative values use GreenNumbers with the sign dropped. Both
 * arrays are indexed by digit, so each needs ten entries.
 */
using UnityEngine;
using System;

public class DamageNumber :MonoBehaviour
{
    /// <summary>
    /// 数字列表
    /// </summary>
    public GameObject[] Numbers;

    public GameObject[] GreenNumbers;
    /// <summary>
    /// 显示伤害数字
    /// </summary>
    /// <param name="damage"></param>
    public void ShowDamage(int damage)
    {
        // For example, -35 picks GreenNumbers and places digits 3 and 5 at x 0 and x 3.
        var items = damage >0 ? Numbers : GreenNumbers;
        damage = Math.Abs(damage);
        string str = damage.ToString();
        for (int i = 0; i < str.Length; i++)
        {
            int num = int.Parse(str[i].ToString());
            var item = CreateItem(items[num]);
            item.transform.localPosition = new Vector3(i * 3,0, 0);
            item.SetActive(true);
        }
    }

    private GameObject CreateItem(GameObject item)
    {
        // After parenting, the copy's local position, scale and rotation are reset so it sits at
        // this object's origin.
        GameObject obj = GameObject.Instantiate(item);
        obj.SetActive(true);
        obj.transform.SetParent(transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.transform.localEulerAngles = Vector3.zero;
        return obj;
    }
}
