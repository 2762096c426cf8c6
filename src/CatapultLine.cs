/*
 * Draws a sine-shaped arc on a LineRenderer from this transform's position; SetData fills the
 * points and ResetData collapses them all to the origin. The LineRenderer needs at least Density +
 * 1 positions.
 */
using UnityEngine;

public class CatapultLine : MonoBehaviour
{
    public LineRenderer line;

    public int Density = 20;

    public int HighRate = 15;

    private float K;

    public void SetData(Vector3 dstPos)
    {
        SetLine(dstPos);
    }

    public void ResetData()
    {
        for (int i = 0; i <= Density; i++)
        {
            line.SetPosition(i, Vector3.zero);
        }
    }

    private void SetLine(Vector3 endPos)
    {
        var v1 = this.transform.position;
        float len = Vector3.Distance(v1, endPos);
        float xSpan = len / Density;

        // With K = π/len the sine rises from 0 at the start to HighRate halfway and back to 0 at
        // len. For example, len 40 and Density 20 give xSpan 2, and point 10 at x 20 sits 15 units
        // high.
        K = Mathf.PI / len;
        for (int i = 0; i < Density; i++)
        {
            line.SetPosition(i, GetPosition(i * xSpan));
        }
        line.SetPosition(Density, endPos);
    }
    /// <summary>
    /// 获取坐标
    /// </summary>
    /// <returns></returns>
    private Vector3 GetPosition(float x)
    {
        float y = Mathf.Sin(x * K) * HighRate;
        // Points move along this transform's flattened forward axis; only the last point is placed
        // at endPos itself.
        Vector3 dir = this.transform.forward;
        dir.y = 0;
        dir = dir.normalized;
        Vector3 pos = this.transform.position + dir * x;
        pos.y = this.transform.position.y + y;
        return pos;
    }
}
