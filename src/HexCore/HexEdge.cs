/*
 * Builds raised wall geometry along hex edges into a shared HexMesh. AddEdge decides whether an
 * edge gets a wall from the two cells' showEdge flags, and then AddWallSegment turns each of the
 * four spans between consecutive EdgeVertices into a thin box, made of two side faces and a top,
 * centred halfway between the near and far edge lines.
 */
using UnityEngine;

namespace HexCore
{
    /// <summary>
    /// 默认的顶视投影(Y 轴) 方向是顺时针的
    /// </summary>

    public class HexEdge : MonoBehaviour
    {
        public HexMesh edges;

        /// <summary>
        /// A wall appears on a map border when the near cell shows edges, and between two cells
        /// only when exactly one of them shows edges, so a region boundary is drawn once and its
        /// interior is left open.
        /// </summary>
        public void AddEdge(EdgeVertices near, HexCellBhr nearCell, EdgeVertices far, HexCellBhr farCell)
        {
            //近的格子墙体
            if (
                (null == farCell && nearCell.showEdge)
                || (null != farCell && nearCell.showEdge != farCell.showEdge)
                )
            {
                {
                    // Four calls cover the spans v1-v2 through v4-v5, so each wall follows the
                    // subdivided edge.
                    AddWallSegment(near.v1, far.v1, near.v2, far.v2);
                    AddWallSegment(near.v2, far.v2, near.v3, far.v3);
                    AddWallSegment(near.v3, far.v3, near.v4, far.v4);
                    AddWallSegment(near.v4, far.v4, near.v5, far.v5);
                }
            }
        }

        /// <summary>
        /// 增加一段墙体
        /// </summary>
        public void AddWallSegment(Vector3 nearLeft, Vector3 farLeft, Vector3 nearRight, Vector3 farRight)
        {
            // The wall's centre line lies midway between the near and far edges, and
            // EdgeThicknessOffset pushes each side out from it.
            Vector3 left = Vector3.Lerp(nearLeft, farLeft, 0.5f);
            Vector3 right = Vector3.Lerp(nearRight, farRight, 0.5f);
            Vector3 leftThicknessOffset = HexMetrics.EdgeThicknessOffset(nearLeft, farLeft);
            Vector3 rightThicknessOffset = HexMetrics.EdgeThicknessOffset(nearRight, farRight);

            float leftTopY = left.y + HexMetrics.EdgeHeight;
            float rightTopY = right.y + HexMetrics.EdgeHeight;

            Vector3 v3, v4, v1, v2;

            // First side: the bottom is the centre minus the offset and the top is the same point
            // raised by EdgeHeight.
            v3 = v1 = v3 = left - leftThicknessOffset;
            v4 = v2 = right - rightThicknessOffset;
            v3.y = leftTopY;
            v4.y = rightTopY;
            edges.AddQuad(v1, v2, v3, v4);


            // Keeps the top of the first side so the cap can join it to the second side.
            Vector3 v10, v11;
            v10 = v3;
            v11 = v4;

            v3 = v1 = left + leftThicknessOffset;
            v4 = v2 = right + rightThicknessOffset;
            v3.y = leftTopY;
            v4.y = rightTopY;
            // The vertex order is flipped against the first quad so this face points the other
            // way.
            edges.AddQuad(v2, v1, v4, v3);

            //补上封面
            edges.AddQuad(v10, v11, v3, v4);
        }

        public void SetColor(Color c)
        {
            MeshRenderer meshRender = edges.GetComponent<MeshRenderer>();
            if (null != meshRender)
            {
                // Reading .material gives this renderer its own material copy, so the colour
                // change does not reach other objects that share the material.
                meshRender.material.color = c;
            }
        }
    }
}
