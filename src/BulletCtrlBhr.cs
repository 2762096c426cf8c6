/*
 * Moves one bullet in a straight line between two world positions at a given speed and destroys it
 * on arrival. SetData returns the flight time so that the caller can time the impact.
 */
using UnityEngine;

public class BulletCtrlBhr : MonoBehaviour
{
    private bool isOn;
    private float curTime;
    private Vector3 srcPos;
    private Vector3 dstPos;
    private float moveTime = 1f;

    /// <summary>
    /// 设置子弹的信息
    /// </summary>
    public float SetData(Vector3 srcPos, Vector3 dstPos, float speed)
    {
        this.srcPos = srcPos;
        this.dstPos = dstPos;
        //求出子弹的飞行距离
        float dist = Vector3.Distance(srcPos, dstPos);

        if (speed == 0)
        {
            isOn = false;
            moveTime = 0;
        }
        else
        {
            isOn = true;
            // For example, 50 units at speed 100 gives 0.5 seconds.
            moveTime = dist / speed;
        }

        return moveTime;
    }

    /// <summary>
    /// 生命周期函数：处理子弹的移动
    /// </summary>
    void Update()
    {
        if (isOn)
        {
            curTime += Time.deltaTime;
            if (curTime >= moveTime)
            {
                isOn = false;
                curTime = moveTime;
                Destroy(gameObject);
            }

            // On the arriving frame curTime is clamped, so the bullet is placed exactly at dstPos
            // before the destruction takes effect.
            Vector3 nextPos = Vector3.Lerp(srcPos, dstPos, curTime / moveTime);
            transform.position = nextPos;
        }
    }
}
