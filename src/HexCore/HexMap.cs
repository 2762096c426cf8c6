/*
 * A hex battle map. Cells are kept in a dictionary keyed by CellPos, and Width and Height define
 * which positions count as in range. An optional IHexGrid display mirrors each change: adding,
 * removing or retyping a cell also updates the grid once SetGrid has been called. Cells exist only
 * after Init fills every position HexHelper returns for the size, or after they are added one by
 * one, as the JSON loader does. GetMiddlePoint and GetDimensions derive the grid's setup values
 * from the cells present at the time they are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HexCore
{
    /// <summary>
    /// 战图
    /// </summary>
    public class HexMap
    {
        /// <summary>
        /// 战图id
        /// </summary>
        public readonly string id;

        /// <summary>
        /// 战图数据格式版本号，每次格式变更，需要增加此版本号值
        /// </summary>
        public readonly int DataVer = 1;

        /// <summary>
        /// 格子存储，因为使用case作为索引，因此下标无特定规律
        /// </summary>
        private Dictionary<CellPos, HexCell> DicCells;
        /// <summary>
        /// Display side of the map. It stays null until SetGrid, and before that, changes touch
        /// only the dictionary.
        /// </summary>
        private IHexGrid grid;

        /// <summary>
        /// The default size is 10 columns by 20 rows. The constructor creates no cells, so Init or
        /// AddCell must fill the map.
        /// </summary>
        public HexMap(string mapid, int w = 10, int h = 20)
        {
            this.id = mapid;
            this.Width = w;     //列数
            this.Height = h;    //行数
            DicCells = new Dictionary<CellPos, HexCell>();
        }

        /// <summary>
        /// 宽
        /// </summary>
        public int Width { get; set; }
        /// <summary>
        /// 高
        /// </summary>
        public int Height { get; set; }      
        /// <summary>
        /// 额外数据
        /// </summary>
        public string ExtraData { get; set; }

        public void Destroy()
        {
            this.Clear();
            // After Destroy the dictionary is null, so any later call that touches cells throws.
            DicCells = null;
        }

        public void SetGrid(HexGrid hexgrid)
        {
            // The cell count and middle point come from the cells present now. Before Init they
            // are 0 and CellPos.Zero.
            hexgrid.SetData(Width, Height, GetDimensions(), GetMiddlePoint());
            grid = hexgrid;         
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            InitCells();
        }

        private void InitCells()
        {
            List<CellPos> lst = HexHelper.GetAllCell(Width, Height);
            for (int i = 0; i < lst.Count; i++)
                this.AddCell(lst[i]);
        }

        /// <summary>
        /// 获取所有cell索引
        /// </summary>
        /// <returns></returns>
        public List<CellPos> GetCellIndexs()
        {
            return DicCells.Keys.ToList<CellPos>();
        }

        /// <summary>
        /// 获取所有cell
        /// </summary>
        /// <returns></returns>
        public List<HexCell> GetCells()
        {
            return DicCells.Values.ToList<HexCell>();
        }

        /// <summary>
        /// 添加一个新的cell。如果已存在相应索引的cell，则不添加
        /// </summary>
        /// <param name="cell"></param>
        public void AddCell(HexCell cell)
        {
            // Adding a cell at an index already in use is ignored, so the first cell added at that
            // index is kept.
            if (!DicCells.ContainsKey(cell.index))
            {
                DicCells.Add(cell.index, cell);
                if (grid != null)
                    grid.CreateCell(cell.index, cell.CellType);
            }
        }

        public HexCell AddCell(CellPos index)
        {
            if (!DicCells.ContainsKey(index))
            {
                HexCell cell = new HexCell(index);
                DicCells.Add(index, cell);
                if (grid != null)
                    grid.CreateCell(index, cell.CellType);
                return cell;
            }
            // Returns null when the index is already taken, so a non-null result means a cell was
            // created.
            return null;
        }

        /// <summary>
        /// 移除一个cell
        /// </summary>
        /// <param name="index"></param>
        public void RemoveCell(CellPos index)
        {
            if (DicCells.ContainsKey(index))
            {
                HexCell cell = DicCells[index];
                DicCells.Remove(index);
                cell = null;
                // The grid's cell is removed only if the dictionary held the index, so removing a
                // missing index has no effect.
                if (grid != null)
                    grid.RemoveCell(index);
            }
        }


        /// <summary>
        /// 设置cell类型
        /// </summary>
        /// <param name="index"></param>
        /// <param name="hct"></param>
        public void SetCellType(CellPos index, HexCellType hct)
        {
            HexCell cell = GetCell(index);
            if (cell == null)
                return;
            // An unchanged type returns early, which avoids an extra grid refresh.
            if (cell.CellType == hct)
                return;
            cell.CellType = hct;
            //刷新显示
            if (grid != null)
                grid.RefreshCell(index, hct);
        }

        public void SetCellColor(CellPos index, UnityEngine.Color c, bool show)
        {
            if (grid != null)
                grid.SetCellHighlight(index, c, show);
        }

        /// <summary>
        /// 刷新显示
        /// </summary>
        public void RefreshGrid()
        {
            // Expects SetGrid to have been called first, because grid is used directly. Each
            // stored cell refreshes its existing grid cell or creates one if the grid lacks it.
            foreach (KeyValuePair<CellPos, HexCell> kvp in DicCells)
            {
                if (grid.IsExistCell(kvp.Key))
                    grid.RefreshCell(kvp.Key, kvp.Value.CellType);
                else
                    grid.CreateCell(kvp.Key, kvp.Value.CellType);
            }
        }

        public bool IsInMapRange(CellPos index)
        {
            // Builds the full position list for Width by Height on every call and scans it
            // linearly, so each check costs time in proportion to the map area.
            List<CellPos> lst = HexHelper.GetAllCell(Width, Height);
            for (int i = 0; i < lst.Count; i++)
            {
                if (lst[i].Equals(index))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 获取指定索引的cell
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public HexCell GetCell(CellPos index)
        {
            if (DicCells.ContainsKey(index))
            {
                return DicCells[index];
            }
            return null;
        }

        /// <summary>
        /// 是否存在指定索引的cell
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool IsIndexExist(CellPos index)
        {
            return DicCells.ContainsKey(index);
        }

        /// <summary>
        /// 清空所有
        /// </summary>
        public void Clear()
        {
            DicCells.Clear();
            if (grid != null)
                grid.Clear();
        }

        /// <summary>
        /// 获取地图大小
        /// </summary>
        /// <returns></returns>
        public int GetDimensions()
        {
            // Counts the cells that exist, not Width times Height, so it drops when cells are
            // removed.
            return DicCells.Count;
        }

        public CellPos GetMiddlePoint()
        {
            // Starts with 10000 as the minimum and 0 as the maximum. An empty map therefore skips
            // both loops and returns CellPos.Zero.
            int minx = 10000;
            int maxX = 0;
            int miny = 10000;
            int maxY = 0;
            foreach (KeyValuePair<CellPos, HexCell> kvp in DicCells)
            {
                minx = Math.Min(minx, kvp.Key.x);
                maxX = Math.Max(maxX, kvp.Key.x);
                miny = Math.Min(miny, kvp.Key.y);
                maxY = Math.Max(maxY, kvp.Key.y);
            }
            
            //找中点
            float midValX = minx + ((maxX - minx) * 1f / 2f);
            // Example: cells spanning x 0 to 3 and y 0 to 1 give a midpoint of (1.5, 0.5).
            float midValY = miny + ((maxY - miny) * 1f / 2f);

            CellPos index = CellPos.Zero;
            float nowdis = 0;
            float bestdis = 10000;
            foreach (KeyValuePair<CellPos, HexCell> kvp in DicCells)
            {
                // Uses Manhattan distance to the midpoint. In the example above, (1,0), (1,1),
                // (2,0) and (2,1) all score 1.0.
                nowdis = Math.Abs(kvp.Key.x - midValX) + Math.Abs(kvp.Key.y - midValY);
                // A strict less-than keeps the first cell found among equal distances, so ties go
                // to dictionary order.
                if (nowdis < bestdis)
                {
                    bestdis = nowdis;
                    index = kvp.Key;
                }
            }
            return index;
        }
    }
}
