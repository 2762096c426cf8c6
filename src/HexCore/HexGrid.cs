/*
 * Owns the live hex cells of a board and redraws them every frame. CreateCell and RemoveCell keep
 * a list, used for iteration, and a position-keyed dictionary, used for lookup, in step. Each cell
 * pairs a 3D object under the terrain with a UI control on the grid canvas. The Show and Clear
 * methods toggle per-cell overlays, either for given positions or across every cell. In LateUpdate
 * the terrain mesh and edge strips are emptied and rebuilt from each cell's type and neighbours,
 * so type and edge changes made during a frame appear in that same frame.
 */
using System.Diagnostics;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

using Debug = UnityEngine.Debug;

namespace HexCore
{
    /// <summary>
    /// 格子管理
    /// </summary>
    public class HexGrid : MonoBehaviour, IHexGrid
    {
        public HexMesh terrain;
        public HexCellBhr cellPrefab;//Cell的prefab模子
        public HexCellCtrlBhr cellCtrlPrefab;
        public Canvas gridCanvas;
        public HexEdge hexEdge;
        public HexMapCamera mapCamera;

        /// <summary>
        /// Battle.SetGridEvent 的参数，按 ClickSensity 取值
        /// </summary>
        public static class HexGrid_Click_Type
        {
            public const int ht_fight_Battle = 0;   //csGrid：只响应格子点击
            public const int ht_edit_Battle = 1;    //csGround：格子和地面点击都响应，被擦除的格子处也能点
        }

        /// <summary>
        /// Always changed together with cellDic: the list drives the per-frame rebuild and the bulk
        /// Clear methods, and the dictionary answers lookups by position.
        /// </summary>
        private List<HexCellBhr> cellLst = new List<HexCellBhr>();
        private Dictionary<CellPos, HexCellBhr> cellDic = new Dictionary<CellPos, HexCellBhr>();

        public void SetData(int width, int height, int mapDimensions, CellPos middlePos)
        {
            mapCamera.SetData(width, height, mapDimensions, middlePos);
        }
        /// <summary>
        /// Returns null for positions without a cell; the methods below rely on that to skip
        /// off-board positions and missing neighbours.
        /// </summary>
        public HexCellBhr GetCell(CellPos index)
        {
            if (cellDic.ContainsKey(index))
            {
                return cellDic[index];
            }
            return null;
        }
        /// <summary>
        /// 创建一个格子
        /// </summary>
        /// <param name="index"></param>
        /// <param name="type"></param>
        public void CreateCell(CellPos index, HexCellType type)
        {
            // A duplicate position is ignored, so the existing cell keeps its type; RefreshCell is
            // the way to change it.
            if (cellDic.ContainsKey(index))
            {
                return;
            }

            // x counts half-cell steps and alternate rows are offset. For example, position (3,1)
            // lands at x = 3 × 8.66 ≈ 25.98 and z = 1 × 15 = 15, matching
            // HexMetrics.GetWorldPosByCoord.
            Vector3 pos;
            pos.x = index.x * HexMetrics.innerRadius;
            pos.y = 0;
            pos.z = index.y * (HexMetrics.outerRadius * 1.5f);

            string name = string.Format("{0},{1}", index.x, index.y);

            HexCellBhr cell = Instantiate<HexCellBhr>(cellPrefab);
            cell.name = name;
            cell.gameObject.SetActive(true);
            cell.transform.SetParent(terrain.transform, false);
            cell.transform.localPosition = pos;

            HexCellCtrlBhr cellCtrl = Instantiate<HexCellCtrlBhr>(cellCtrlPrefab);
            cellCtrl.name = name;
            cellCtrl.gameObject.SetActive(true);
            // The anchored position is set before reparenting, and SetParent with
            // worldPositionStays false keeps local values, so the control sits at the cell's x/z
            // in canvas units.
            cellCtrl.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(pos.x, pos.z);
            cellCtrl.transform.SetParent(this.gridCanvas.transform, false);
            cellCtrl.SetData(index);

            cell.index = index;
            cell.uiCtrlBhr = cellCtrl;
            cell.Type = type;

            // Nothing is drawn here; the next LateUpdate rebuild picks the new cell up from the
            // list.
            cellLst.Add(cell);
            cellDic.Add(index, cell);
        }
        /// <summary>
        /// 移除一个格子
        /// </summary>
        /// <param name="index"></param>
        public void RemoveCell(CellPos index)
        {
            if (cellDic.ContainsKey(index))
            {
                HexCellBhr cell = cellDic[index];
                cellLst.Remove(cell);
                cellDic.Remove(index);

                // The cell leaves both collections before it is destroyed, so no later lookup or
                // rebuild reaches it.
                cell.Destroy();
            }
        }
        public void RefreshCell(CellPos index, HexCellType type)
        {
            if (cellDic.ContainsKey(index))
            {
                HexCellBhr cell = cellDic[index];
                // Only the stored type changes; the next rebuild redraws the cell's fan with the
                // new type.
                cell.Type = type;
            }
        }
        public bool IsExistCell(CellPos index)
        {
            return cellDic.ContainsKey(index);
        }
        public void SetCellHighlight(CellPos index, Color c, bool show)
        {
            HexCellBhr cell = this.GetCell(index);
            if (null != cell)
            {
                cell.SetHighlight(c, show);
            }
        }
        public void ClearCellHightlight()
        {
            for (int n = 0; n < cellLst.Count; ++n)
            {
                HexCellBhr cell = cellLst[n];
                if (null != cell)
                {
                    cell.SetHighlight(Color.white, false);
                }
            }
        }
        public void SetCellForbidShow(CellPos index, bool show)
        {
            HexCellBhr cell = this.GetCell(index);
            if (null != cell)
            {
                cell.SetForbidShow(show);
            }
        }
        public void ClearCellForbid()
        {
            for (int n = 0; n < cellLst.Count; ++n)
            {
                HexCellBhr cell = cellLst[n];
                if (null != cell)
                {
                    cell.SetForbidShow(false);
                }
            }
        }
        public void ShowSmokeBombEffect(CellPos index)
        {
            HexCellBhr cell = this.GetCell(index);
            if (null != cell)
            {
                cell.ShowSmokeBombEffect();
            }
        }
        public void ShowDoubleSwordEffect(List<CellPos> cellLst)
        {
            // The parameter hides the cellLst field, so only the given positions are visited.
            // Cells whose showVision is false are skipped, so ShowCellVision must run first for
            // the effect to appear.
            if (null != cellLst)
            {
                for (int n = 0; n < cellLst.Count; ++n)
                {
                    HexCellBhr cell = this.GetCell(cellLst[n]);
                    if (null != cell && cell.showVision)
                    {
                        cell.ShowDoubleSwordEffect(true);
                    }
                }
            }
        }
        public void ClearDoubleSwordEffect()
        {
            for (int n = 0; n < cellLst.Count; ++n)
            {
                HexCellBhr cell = cellLst[n];
                if (null != cell)
                {
                    cell.ShowDoubleSwordEffect(false);
                }
            }
        }
        public void ShowCellEdge(List<CellPos> cellLst, Color c)
        {
            if (null != cellLst)
            {
                // The color is shared by all edges, so the color from the last call applies to
                // every cell currently marked.
                hexEdge.SetColor(c);

                for (int i = 0; i < cellLst.Count; ++i)
                {
                    HexCellBhr cell = this.GetCell(cellLst[i]);
                    if (null != cell)
                    {
                        cell.showEdge = true;
                    }
                }
            }
        }
        public void ClearCellEdge()
        {
            for (int i = 0; i < cellLst.Count; ++i)
            {
                HexCellBhr cell = cellLst[i];
                if (cell.showEdge)
                {
                    cell.showEdge = false;
                }
            }
        }
        public void ShowCellVision(List<CellPos> cellLst)
        {
            if (null != cellLst)
            {
                for (int n = 0; n < cellLst.Count; ++n)
                {
                    HexCellBhr cell = this.GetCell(cellLst[n]);
                    if (null != cell)
                    {
                        cell.SetVision(true);
                    }
                }
            }
        }
        public void ClearCellVision()
        {
            for (int n = 0; n < cellLst.Count; ++n)
            {
                HexCellBhr cell = cellLst[n];
                if (null != cell)
                {
                    cell.SetVision(false);
                }
            }
        }
        public void ShowAllCellPos()
        {
            for (int n = 0; n < cellLst.Count; ++n)
            {
                HexCellBhr cell = cellLst[n];
                if (null != cell)
                {
                    cell.uiCtrlBhr.ShowPosText();
                }
            }
        }
        /// <summary>
        /// 清除所有格子
        /// </summary>
        public void Clear()
        {
            // Walks backwards because RemoveCell deletes from cellLst during the loop; a forward
            // index would skip every other cell.
            for (int n = cellLst.Count - 1; n >= 0; --n)
            {
                RemoveCell(cellLst[n].index);
            }
        }
        public void Destroy()
        {
            terrain.Clear();
            cellLst.Clear();
            cellDic.Clear();

            terrain = null;
            cellLst = null;
            cellLst = null;

            // Unity destroys the object only at the end of the frame; this keeps LateUpdate from
            // rebuilding with the fields set to null above.
            enabled = false;
            Destroy(gameObject);
        }
        private void Triangulate(HexCellBhr cell)
        {
            // Builds one wedge per direction, from NE through NW.
            for (HexDirection d = HexDirection.NE; d <= HexDirection.NW; d++)
            {
                Triangulate(d, cell);
            }
        }

        private void Triangulate(HexDirection direction, HexCellBhr cell)
        {
            // The solid corners are pulled in to 99% of the outer radius, leaving a thin gap to
            // each neighbour that TriangulateEdge spans.
            Vector3 center = cell.Position;
            EdgeVertices e = new EdgeVertices(
                center + HexMetrics.GetFirstSolidCorner(direction),
                center + HexMetrics.GetSecondSolidCorner(direction)
            );
            TriangulateEdgeFan(center, e, (float)cell.Type);
            TriangulateEdge(direction, cell, e);
        }
        private void TriangulateEdge(HexDirection direction, HexCellBhr cell, EdgeVertices e1)
        {
            // HexDefine.go holds the neighbour offset for each direction. A missing neighbour
            // still gets an edge strip, passed to AddEdge as null.
            int c1 = HexDefine.go[(int)direction, 0];
            int c2 = HexDefine.go[(int)direction, 1];
            CellPos neighborIndex = new CellPos(cell.index.x + c1, cell.index.y + c2);
            HexCellBhr neighbor = this.GetCell(neighborIndex);

            Vector3 bridge = HexMetrics.GetBridge(direction);
            if (null != neighbor)
            {
                // With a neighbour, the bridge height becomes the height difference, so the strip
                // slopes between the two cells; without one it keeps GetBridge's y.
                bridge.y = neighbor.Position.y - cell.Position.y;
            }
            // Only the two outer vertices are given. The strip runs from the solid edge e1 to the
            // same edge shifted across the gap.
            EdgeVertices e2 = new EdgeVertices(
                e1.v1 + bridge,
                e1.v5 + bridge
             );

            hexEdge.AddEdge(e1, cell, e2, neighbor);
        }
        private void TriangulateEdgeFan(Vector3 center, EdgeVertices edge, float type)
        {
            // Four triangles fan out from the centre over the five edge vertices.
            terrain.AddTriangle(center, edge.v1, edge.v2);
            terrain.AddTriangle(center, edge.v2, edge.v3);
            terrain.AddTriangle(center, edge.v3, edge.v4);
            terrain.AddTriangle(center, edge.v4, edge.v5);

            Vector3 colors;
            // The type is stored as a float on all three vertices, so each triangle carries a
            // single terrain type. The four calls match the four triangles above and keep the type
            // buffer aligned with them.
            colors.x = colors.y = colors.z = type;
            terrain.AddTriangleTerrainTypes(colors);
            terrain.AddTriangleTerrainTypes(colors);
            terrain.AddTriangleTerrainTypes(colors);
            terrain.AddTriangleTerrainTypes(colors);
        }
        private void Triangulate()
        {
            // Both buffers are emptied first because each frame appends the whole board again;
            // without this the mesh would grow every frame.
            terrain.Clear();

            hexEdge.edges.Clear();

            for (int n = 0; n < cellLst.Count; ++n)
            {
                Triangulate(cellLst[n]);
            }

            // Apply runs once, after all cells have been added, and pushes the accumulated
            // geometry to the meshes.
            terrain.Apply();
            hexEdge.edges.Apply();
        }
        private void LateUpdate()
        {
            // Runs after all Update calls, so cells created, removed or retyped during the frame
            // are drawn in that frame.
            Triangulate();
        }
    }
}
