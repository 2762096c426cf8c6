/*
 * Turns a touch release on the ground into a cell position and forwards it to HexTouch as a
 * ground-level click. The handler is attached in Awake and detached in OnDestroy.
 */
using UnityEngine;
using System.Diagnostics;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

using HedgehogTeam.EasyTouch;

namespace HexCore
{
    public class HexGroundBhr : MonoBehaviour
    {
        void Awake()
        {
            EasyTouch.On_TouchUp += On_TouchUP;
        }
        void OnDestroy()
        {
            EasyTouch.On_TouchUp -= On_TouchUP;
        }
        private void On_TouchUP(Gesture gesture)
        {
            Ray ray = Camera.main.ScreenPointToRay(gesture.position);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit))
            {
                CellPos pos = GetCell(hit.point);
                HexTouch.Instance.OnClick(pos, ClickSensity.csGround);
            }
        }
        /// <summary>
        /// Maps a local point to offset-row cell coordinates in which x counts half-cell steps. The
        /// fractional row part f becomes zp = 3f − 1: below 0 the point stays in row zi, above 1 it
        /// moves to row zi + 1, and in between a zigzag border decides by comparing xp with zp.
        /// Example: local (30, 22) gives xf ≈ 3.46, zf ≈ 1.47 and zp = 0.4. Because xi = 3 is odd,
        /// zp becomes 0.6, and xp of 0.46 keeps row 1. Row 1 needs an odd x, so the result is
        /// (3,1).
        /// </summary>
        private CellPos GetCell(Vector3 position)
        {
            position = transform.InverseTransformPoint(position);
            float xf = position.x / HexMetrics.innerRadius;
            float zf = position.z / (HexMetrics.outerRadius * 1.5f);
            if (xf < 0f || zf < 0f)
            {
                return CellPos.Minus;
            }
            int xi = (int)xf;
            float xp = xf - xi;

            int zi = (int)zf;
            float zp = zf * 3f - zi * 3 - 1;
            if (zp > 1f)
            {
                zi++;
            }
            if (zp > 0f && zp < 1f)
            {
                if ((xi % 2 == 0))
                {
                    if (xp < zp)
                    {
                        zi++;
                    }
                }
                else
                {
                    zp = Mathf.Abs(zp - 1.0f);
                    if (xp > zp)
                    {
                        zi++;
                    }
                }
            }
            if (0 == zi % 2)
            {
                if (xi % 2 != 0)
                {
                    xi++;
                }
            }
            else
            {
                xi = (int)(xf + 1);
                if (0 == xi % 2)
                {
                    xi--;
                }
            }

            CellPos index = new CellPos(xi, zi);
            return index;
        }
    }
}
