/*
 * Static board queries over a HexMap and bare CellPos values: bounds and passability checks,
 * neighbour lookup through the HexDefine.go offset table, searches built on PathRecorder for
 * paths, distances and rectangle listing, a map-free distance estimate with range filters built on
 * it, and walks along one direction. Each search pushes a start entry, repeatedly takes the first
 * recorded entry, and pushes unvisited neighbours with a step count one higher.
 */
using HexCore;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HexCore
{
    public class HexHelper
    {
        /// <summary>
        /// 判断index格子是不是超越棋盘范围
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="hexMap"></param>
        /// <returns></returns>
        public static bool OutBorad(CellPos cell, HexMap hexMap)
        {
            if (!hexMap.IsIndexExist(cell))
            {
                return true;
            }
            return false;
        }
        public static bool CanPass(CellPos cell, HexMap map)
        {
            if (OutBorad(cell, map))
            {
                return false;
            }
            // Off-board positions are rejected first, so GetCell is only called for indices the
            // map reports as existing.
            return map.GetCell(cell).CanPass();
        }
        public static bool CanPass(HexCellType hct)
        {
            // Lakes and mountains block movement; every other type passes.
            if (hct == HexCellType.hctLake || hct == HexCellType.hctMountain)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// 判断cell是不是一个障碍物
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="hexMap"></param>
        /// <returns></returns>
        public static bool IsObatcle(CellPos cell, HexMap hexMap)
        {
            HexCell ce = hexMap.GetCell(cell);
            // A position without a cell counts as an obstacle, so searches treat off-board
            // positions as blocked without a separate bounds check.
            if (ce == null) return true;
            return !(ce.CanPass());
        }
        /// <summary>
        /// 得到当前格子的邻接cell
        /// </summary>
        /// <param name="CellIndex"></param>
        /// <param name="hexMap"></param>
        /// <param name="IsCanPass">是不是去除掉所有障碍物坐标和边界坐标</param>
        /// <returns></returns>
        public static List<CellPos> GetNeighbors(CellPos CellIndex, HexMap hexMap, bool IsCanPass = false)
        {
            // Positions come back in offset-table order. Off-board ones are always dropped, and
            // impassable ones only when IsCanPass is true.
            var lRet = new List<CellPos>();
            for (int n = 0; n < 6; ++n)
            {
                int x = CellIndex.x + HexDefine.go[n, 0];
                int y = CellIndex.y + HexDefine.go[n, 1];
                CellPos neighborPos = new CellPos(x, y);
                if (OutBorad(neighborPos, hexMap))
                {
                    continue;
                }

                if (IsCanPass && !CanPass(neighborPos, hexMap))
                {
                    continue;
                }
                lRet.Add(neighborPos);
            }
            return lRet;
        }
        public static HexLineType GetRelation(CellPos c1, CellPos c2)
        {
            for (int n = 0; n < 6; ++n)
            {
                int x = c1.x + HexDefine.go[n, 0];
                int y = c1.y + HexDefine.go[n, 1];
                CellPos neighborPos = new CellPos(x, y);
                if (neighborPos == c2)
                {
                    // Offset index n maps to enum value n + 1; hltNone is returned when c2 is not
                    // found at any of the six offsets.
                    return (HexLineType)(n + 1);
                }
            }
            return HexLineType.hltNone;
        }
        /// <summary>
        /// 判断两个配置表格子是不是邻居
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <returns></returns>
        public static bool IsNeighbor(CellPos c1, CellPos c2)
        {
            // A pure coordinate test that never consults a map, so off-board positions can still
            // count as neighbours.
            return HexLineType.hltNone != GetRelation(c1, c2);
        }
        /// <summary>
        /// 得到c1到c2的最短路径，c1，c2都不会被计入内，但是路径包含c2
        /// </summary>
        public static List<CellPos> GetShortestPath(CellPos c1, CellPos c2, HexMap hexMap)
        {
            List<CellPos> path = new List<CellPos>();
            PathRecorder pathRecorder = new PathRecorder();
            // Each entry records the entry it was reached from, so the route can be rebuilt once
            // c2 is taken out.
            pathRecorder.PushCell(c1, null, 0);
            while (pathRecorder.IsContinue())
            {
                PathRecorder fristPathCell = pathRecorder.GetFristCell();
                // c2 is checked when it is taken out, not when it is pushed. If c2 is an obstacle
                // or unreachable it never appears, and path comes back empty.
                if (fristPathCell.nowCell == c2)
                {
                    pathRecorder.GetPath(path, fristPathCell);
                    break;
                }
                /*判断上下左右*/
                for (int n = 0; n < 6; ++n)
                {
                    int x = fristPathCell.nowCell.x + HexDefine.go[n, 0];
                    int y = fristPathCell.nowCell.y + HexDefine.go[n, 1];
                    CellPos neighborPos = new CellPos(x, y);
                    if (OutBorad(neighborPos, hexMap))
                    {
                        continue;
                    }
                    if (pathRecorder.IsExist(neighborPos))
                    {
                        continue;
                    }
                    if (IsObatcle(neighborPos, hexMap))//障碍
                    {
                        continue;
                    }
                    // Records the parent link and step count sum + 1; IsExist keeps a position
                    // from being pushed twice.
                    pathRecorder.PushCell(neighborPos, fristPathCell, fristPathCell.sum + 1);
                }
            }
            return path;
        }
        /// <summary>
        /// 标准的广度策略，得到最快把所有空余格子遍历完的策略
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <param name="hexMap"></param>
        /// <returns></returns>
        public static int GetDistance(CellPos c1, CellPos c2, HexMap hexMap)
        {
            PathRecorder pathRecorder = new PathRecorder();
            pathRecorder.PushCell(c1, null, 0);
            while (pathRecorder.IsContinue())
            {
                PathRecorder fristPathCell = pathRecorder.GetFristCell();
                if (fristPathCell.nowCell == c2)
                {
                    // Returns 0 when c1 equals c2; the start cell itself is never checked for
                    // passability.
                    return fristPathCell.sum;
                }
                /*判断上下左右*/
                for (int n = 0; n < 6; ++n)
                {
                    int x = fristPathCell.nowCell.x + HexDefine.go[n, 0];
                    int y = fristPathCell.nowCell.y + HexDefine.go[n, 1];
                    CellPos neighborPos = new CellPos(x, y);
                    // IsObatcle also rejects off-board positions, because a missing cell counts as
                    // an obstacle.
                    if (pathRecorder.IsExist(neighborPos) || IsObatcle(neighborPos, hexMap))//已到过、障碍或棋盘外
                    {
                        continue;
                    }
                    // No parent is stored because only the step count is needed.
                    pathRecorder.PushCell(neighborPos, null, fristPathCell.sum + 1);
                }
            }
            // -1 means c2 was never reached: it is blocked, off the board, or walled off.
            return -1;
        }
        /// <summary>
        /// 不检查地图格子的理想估算距离
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <returns></returns>
        public static int GetDistanceInTheory(CellPos c1, CellPos c2)
        {
            int xDis = Math.Abs(c2.x - c1.x);
            int yDis = Math.Abs(c2.y - c1.y);
            // Rows are counted first, since each diagonal step also shifts x by 1; any remaining x
            // distance costs one step per 2 units. Example: (0,0) to (6,2) gives yDis 2 and xDis
            // 6, so 2 + (6 − 2) / 2 = 4. When xDis ≤ yDis the rows alone suffice, so (0,0) to
            // (1,3) gives 3.
            return yDis + Math.Max(0, (xDis - yDis) / 2);
        }
        public static List<CellPos> GetCellsInTheory(CellPos c, int dis, HexMap hexMap, bool start = true)
        {
            List<CellPos> allCell = new List<CellPos>();
            // Filters the map's own indices by the estimate and ignores obstacles; c itself is
            // kept only when start is true.
            List<CellPos> list = hexMap.GetCellIndexs();
            if (null != list && list.Count > 0)
            {
                for (int n = 0; n < list.Count; ++n)
                {
                    if (list[n] == c)
                    {
                        if (start)
                        {
                            allCell.Add(list[n]);
                        }
                        continue;
                    }
                    int disTemp = HexHelper.GetDistanceInTheory(c, list[n]);
                    if (disTemp <= dis)
                    {
                        allCell.Add(list[n]);
                    }
                }
            }
            return allCell;
        }

        public static List<CellPos> GetAllCellsBetweenDistance(CellPos c, int n, int m, HexMap hexMap, bool start = true)
        {
            List<CellPos> lRet = new List<CellPos>();
            // The inner set uses distance n − 1, so the result keeps distances n through m
            // inclusive. Both calls include c, so c is always left out. Example: n = 2, m = 3
            // returns the cells at estimated distance 2 or 3.
            List<CellPos> allCellLittle = HexHelper.GetCellsInTheory(c, n - 1, hexMap, true);
            List<CellPos> allCellLarge = HexHelper.GetCellsInTheory(c, m, hexMap, true);
            for (int n2 = 0; n2 < allCellLarge.Count; ++n2)
            {
                // Contains scans the inner list, so the cost grows with the product of the two
                // list sizes.
                if (!allCellLittle.Contains(allCellLarge[n2]))
                {
                    lRet.Add(allCellLarge[n2]);
                }
            }
            return lRet;
        }
        /// <summary>
        /// 得到两个配置表格子区间里面所有的游戏格子
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static List<CellPos> GetAllCell(int width, int height)
        {
            List<CellPos> path = new List<CellPos>();
            // A zero width or height gives an empty list, not just (0,0).
            if (width == 0 || height == 0)
            {
                return path;
            }
            CellPos cell = new CellPos(0, 0);
            PathRecorder pathRecorder = new PathRecorder();
            pathRecorder.PushCell(cell, null, 0);
            while (pathRecorder.IsContinue())
            {
                PathRecorder fristPathCell = pathRecorder.GetFristCell();
                // Cells are added in the order they are taken out, spreading outward from (0,0).
                path.Add(fristPathCell.nowCell);
                /*判断上下左右*/
                for (int n = 0; n < 6; ++n)
                {
                    int x = fristPathCell.nowCell.x + HexDefine.go[n, 0];
                    int y = fristPathCell.nowCell.y + HexDefine.go[n, 1];
                    CellPos neighborPos = new CellPos(x, y);
                    // x counts half-cell steps, so width w allows x from 0 to 2w − 1, and y runs
                    // from 0 to height − 1. Only positions reachable from (0,0) through the offset
                    // table are listed.
                    if (x < 0 || x / 2 >= width || y < 0 || y >= height)  //超出边界
                    {
                        continue;
                    }
                    if (pathRecorder.IsExist(neighborPos))
                    {
                        continue;
                    }
                    pathRecorder.PushCell(neighborPos, null, fristPathCell.sum + 1);
                }
            }
            return path;
        }
        /// <summary>
        /// 得到某个方向上的N个的坐标
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="cell"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        public static List<CellPos> GetDirectionCells(int dir, CellPos cell, int n)
        {
            List<CellPos> lRet = new List<CellPos>();
            CellPos tempCell = cell;
            // Steps n times from cell without checking the map, returning positions nearest first
            // and leaving out cell itself.
            for (; 0 != n; --n)
            {
                int x = tempCell.x + HexDefine.go[dir, 0];
                int y = tempCell.y + HexDefine.go[dir, 1];
                tempCell = new CellPos(x, y);
                lRet.Add(tempCell);
            }
            return lRet;
        }
        /// <summary>
        /// 得到某个方向上的n个在地形范围内的cell,如果不足n个所有向后走的缺少n位会讲归0
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="cell"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        public static CellPos GetOnDirectionCell(HexMap map, int dir, CellPos cell, int n)
        {
            CellPos lRet = cell;
            while (0 != n)
            {
                int x = lRet.x + HexDefine.go[dir, 0];
                int y = lRet.y + HexDefine.go[dir, 1];
                CellPos tempCell2 = new CellPos(x, y);
                // Stops at the first position that has no map cell.
                if (map.GetCell(tempCell2) == null) { break; }
                n--;
                lRet = tempCell2;
            }
            // If fewer than n cells lie ahead, the start cell is returned instead of the last one
            // reached. Example: n = 3 with only two cells ahead returns cell unchanged.
            if (n != 0)
            {
                return cell;
            }
            return lRet;
        }
    }
}
