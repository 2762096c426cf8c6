/*
 * Destroys its own GameObject LifeTime seconds after Start, counted by WaitForSeconds in scaled
 * time.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectBhr : MonoBehaviour
{
    /// <summary>
    /// 存在时间
    /// </summary>
    public float LifeTime;

    private void Start()
    {
        StartCoroutine(_DelayDestroy());
    }

    private System.Collections.IEnumerator _DelayDestroy()
    {
        yield return new WaitForSeconds(LifeTime);
        GameObject.Destroy(this.gameObject);
    }
}
