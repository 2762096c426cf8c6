/*
 * Splits one hexagon edge into five points, keeping both corners and placing three evenly spaced
 * points or a step-based pair plus a midpoint between them, so that strips such as walls can be
 * built segment by segment.
 */
using UnityEngine;

namespace HexCore
{
    /// <summary>
    ///对象定点数据
    /// </summary>
    public struct EdgeVertices
    {
        public Vector3 v1, v2, v3, v4, v5;

        public EdgeVertices(Vector3 corner1, Vector3 corner2)
        {
            v1 = corner1;
            v2 = Vector3.Lerp(corner1, corner2, 0.25f);
            v3 = Vector3.Lerp(corner1, corner2, 0.5f);
            v4 = Vector3.Lerp(corner1, corner2, 0.75f);
            v5 = corner2;
        }
        /// <summary>
        /// With outerStep 0.1, v2 sits 10% along the edge and v4 90% along it, and v3 stays at the
        /// midpoint.
        /// </summary>
        public EdgeVertices(Vector3 corner1, Vector3 corner2, float outerStep)
        {
            v1 = corner1;
            v2 = Vector3.Lerp(corner1, corner2, outerStep);
            v3 = Vector3.Lerp(corner1, corner2, 0.5f);
            v4 = Vector3.Lerp(corner1, corner2, 1f - outerStep);
            v5 = corner2;
        }
    }
}
