/*
 * Geometry constants and corner offsets for pointy-top hex cells of outer radius 10, shared by
 * mesh building, picking and camera placement.
 */
using UnityEngine;

namespace HexCore
{
    public static class HexMetrics
    {
        //中心到外角的距离
        public const float outerRadius = 10f;

        //中心点到边缘的距离,用于三角形的高度
        public const float innerRadius = outerRadius * 0.866025404f;

        public const float EdgeHeight = 0.3f;

        public const float EdgeThickness = 0.5f;
        /// <summary>
        /// 扇形相反X方向的内部角度范围
        /// </summary>
        public const float solidFactor = 0.99f;
        /// <summary>
        /// 桥接部分的比例
        /// </summary>
        public const float blendFactor = 1f - solidFactor;

        /// <summary>
        /// The first corner is repeated at the end so that corners[direction + 1] is valid for the
        /// last direction.
        /// </summary>
        private static Vector3[] corners =
        {
        new Vector3(0f, 0, outerRadius),
        new Vector3(innerRadius, 0, 0.5f * outerRadius),
        new Vector3(innerRadius, 0, -0.5f * outerRadius),
        new Vector3(0f, 0, -outerRadius),
        new Vector3(-innerRadius, 0, -0.5f * outerRadius),
        new Vector3(-innerRadius, 0, 0.5f * outerRadius),
        new Vector3(0f, 0, outerRadius)
        };

        /// <summary>
        /// A flat-top variant of the corner table, with the same wrap-around first entry.
        /// </summary>
        public static Vector3[] cornersEx = {
        new Vector3(-0.5f * outerRadius, 0, innerRadius),
        new Vector3(0.5f * outerRadius, 0, innerRadius),
        new Vector3(outerRadius, 0, 0),
        new Vector3(0.5f * outerRadius, 0, -innerRadius),
        new Vector3(-0.5f * outerRadius, 0, -innerRadius),
        new Vector3(-outerRadius, 0, 0f),
        new Vector3(-0.5f * outerRadius, 0, innerRadius)
        };

        public static Vector3 GetFirstSolidCorner(HexDirection direction)
        {
            return corners[(int)direction] * solidFactor;
        }

        public static Vector3 GetSecondSolidCorner(HexDirection direction)
        {
            return corners[(int)direction + 1] * solidFactor;
        }

        public static Vector3 EdgeThicknessOffset(Vector3 near, Vector3 far)
        {
            Vector3 position;
            position.x = far.x - near.x;
            position.y = 0f;
            position.z = far.z - near.z;

            // The horizontal unit direction from near to far, scaled to half the edge thickness
            // (0.25); equal x and z give a zero vector.
            return position.normalized * (EdgeThickness * 0.5f);
        }

        public static Vector3 GetBridge(HexDirection direction)
        {
            // Twice the edge midpoint times blendFactor 0.01. Each cell's solid edge sits 1% short
            // of the shared edge, so the bridge spans both gaps: its length is 2 × 0.01 × 8.66 ≈
            // 0.17.
            return (corners[(int)direction] + corners[(int)direction + 1]) * HexMetrics.blendFactor;
        }

        public static Vector3 GetWorldPosByCoord(CellPos index)
        {
            Vector3 pos;
            pos.x = index.x * innerRadius;
            pos.y = 0;
            pos.z = index.y * (outerRadius * 1.5f);
            return pos;
        }
    }
}
