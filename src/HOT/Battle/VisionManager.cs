/*
 * Keeps a count of how many vision sources cover each cell. A cell counts as visible while its
 * count is above zero. Sources are added and removed as cell ranges on the "default" map, and each
 * public change fires OnVisionChanged once, after the private helpers have run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using HexCore;

namespace HOT.Battle
{
    public class VisionManager
    {
        /// <summary>
        /// Cell to number of overlapping sources; cells whose count falls to zero are removed, so
        /// keys are exactly the visible cells.
        /// </summary>
        public Dictionary<CellPos, int> DicVision;
        public Action OnVisionChanged;

        public VisionManager()
        {
            DicVision = new Dictionary<CellPos, int>();
        }

        public void Destroy()
        {
            DicVision.Clear();
            // After this DicVision is null, and calls that touch it throw.
            DicVision = null;
        }

        private void AddVision(CellPos armypos, int distance)
        {
            List<CellPos> poslist = null;
            // A distance of 0 or less covers only the army's own cell.
            if (distance > 0)
            {
                poslist = HexHelper.GetCellsInTheory(armypos, distance, BattleHelper.DataMngr.MapMngr.GetMap("default"), true);
            }
            else
            {
                poslist = new List<CellPos>();
                poslist.Add(armypos);
            }

            foreach (CellPos pos in poslist)
            {
                if (DicVision.ContainsKey(pos))
                {
                    // Overlap is counted: two armies seeing one cell give it 2, so one of them
                    // moving away leaves the cell visible.
                    DicVision[pos]++;
                }
                else
                {
                    DicVision.Add(pos, 1);
                }
            }
        }

        private void RemoveVision(CellPos armypos, int distance)
        {
            List<CellPos> poslist = HexHelper.GetCellsInTheory(armypos, distance, BattleHelper.DataMngr.MapMngr.GetMap("default"), true);
            foreach (CellPos pos in poslist)
            {
                // Cells not in the dictionary are skipped, so removal never adds entries or goes
                // negative.
                if (DicVision.ContainsKey(pos))
                {
                    DicVision[pos]--;
                    if (DicVision[pos] <= 0)
                    {
                        DicVision.Remove(pos);
                    }
                }
            }
        }

        /// <summary>
        /// 叠加视野
        /// </summary>
        /// <param name="cells"></param>
        public void AppendVision(List<CellPos> cells)
        {            
            for (int i = 0; i < cells.Count; i++)
            {
                // Each listed cell adds one source, so a cell listed twice gets a count of 2.
                AddVision(cells[i], 0);
            }

            OnVisionChanged?.Invoke();
        }

        /// <summary>
        /// 清除视野
        /// </summary>
        public void ClearVision()
        {
            DicVision.Clear();
            OnVisionChanged?.Invoke();
        }

        /// <summary>
        /// 移动部队所引发的视野变化
        /// </summary>
        /// <param name="oldpos"></param>
        /// <param name="newpos"></param>
        /// <param name="distance"></param>
        public void UpdateVision(CellPos oldpos, CellPos newpos, int distance)
        {
            // The old range is removed before the new one is added, so cells in both ranges keep
            // the same count.
            RemoveVision(oldpos, distance);
            AddVision(newpos, distance);
            OnVisionChanged?.Invoke();
        }

        public void RemoveArmyVision(CellPos armypos, int distance)
        {
            RemoveVision(armypos, distance);
            OnVisionChanged?.Invoke();
        }      

        /// <summary>
        /// 获取所有视野范围
        /// </summary>
        /// <returns></returns>
        public List<CellPos> GetAllVision()
        {
            return DicVision.Keys.ToList();
        }

        /// <summary>
        /// 某个格子是否在视野中
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public bool InVision(CellPos pos)
        {
            return DicVision.ContainsKey(pos);
        }

        /// <summary>
        /// 重新设置视野(敌人视野计算)
        /// </summary>
        /// <param name="poslist"></param>
        public void UpdateAllVision(Dictionary<CellPos, int> poslist)
        {
            // Rebuilt from scratch: the keys are source positions and the values are their
            // distances, passed to AddVision.
            DicVision.Clear();
            foreach(var each in poslist)
            {
                AddVision(each.Key, each.Value);
            }

            OnVisionChanged?.Invoke();
        }

        public void VisionChanged()
        {
            OnVisionChanged?.Invoke();
        }
    }
}
