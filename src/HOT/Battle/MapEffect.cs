using System.Collections.Generic;
using UnityEngine;
using HexCore;

namespace HOT.Battle
{
    /// <summary>
    /// 地图上的特效：出生区域特效和选中士兵特效
    /// </summary>
    public class MapEffect : MonoBehaviour
    {
        //出生区域特效模板，每个出生格子复制一个放在本节点下
        public GameObject BornEffectPrefab;
        //选中特效，只有一个，移到选中的格子上显示
        public GameObject SelectedEffect;

        private Dictionary<CellPos, GameObject> bornEffectDic = new Dictionary<CellPos, GameObject>();

        /// <summary>
        /// The map editor may add a birth cell that already has its effect; the existing one is
        /// kept.
        /// </summary>
        public void AddBornEffect(CellPos pos)
        {
            if (bornEffectDic.ContainsKey(pos))
            {
                return;
            }
            GameObject go = Instantiate(BornEffectPrefab, transform);
            go.SetActive(true);
            go.transform.localPosition = HexMetrics.GetWorldPosByCoord(pos);
            bornEffectDic.Add(pos, go);
        }

        /// <summary>
        /// The map editor removes birth cells from cells that may have none.
        /// </summary>
        public void RemoveBornEffect(CellPos pos)
        {
            GameObject go;
            if (bornEffectDic.TryGetValue(pos, out go))
            {
                bornEffectDic.Remove(pos);
                Destroy(go);
            }
        }

        public void ClearBornEffect()
        {
            foreach (GameObject go in bornEffectDic.Values)
            {
                Destroy(go);
            }
            bornEffectDic.Clear();
        }

        public void SetEffectSelected(CellPos pos)
        {
            SelectedEffect.transform.localPosition = HexMetrics.GetWorldPosByCoord(pos);
            SelectedEffect.SetActive(true);
        }

        public void HideEffectSelected()
        {
            SelectedEffect.SetActive(false);
        }

        public void Clear()
        {
            ClearBornEffect();
            HideEffectSelected();
        }
    }
}
