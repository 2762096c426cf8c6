/*
 * Keeps one lord's armies in a dictionary keyed by army token and answers lookups by token, army
 * id, cell or readiness to act. AddArmy copies this manager's LordToken onto the army at add time,
 * so LordToken must be set before armies are added. Removal by cell or by army goes through the
 * token-keyed removal, and KillArmy also destroys the army.
 */
using HOT.Config;
using HOT.Data;
using HexCore;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HOT.Battle
{
    public class ArmyManager
    {
        public string LordToken;
        /// <summary>
        /// Keyed by Army.ArmyToken; AddArmy keeps keys unique by ignoring any army whose token is
        /// already present.
        /// </summary>
        private Dictionary<string, Army> DicArmys;

        public ArmyManager()
        {
            DicArmys = new Dictionary<string, Army>();
        }

        /// <summary>
        /// Nulls the dictionary, so every other member throws NullReferenceException afterwards;
        /// Clear empties it and leaves the manager usable.
        /// </summary>
        public void Destroy()
        {
            DicArmys.Clear();
            DicArmys = null;
        }

        public int GetArmyCount()
        {
            return DicArmys.Count;
        }

        public bool IsArmyTypeExist(int armyid)
        {
            foreach (var a in DicArmys)
            {
                if (a.Value.ArmyId == armyid)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// With CanAct false the result is a fresh copy of all values, so callers may add or remove
        /// armies while looping over it.
        /// </summary>
        public List<Army> GetArmyList(bool CanAct = false)
        {
            if (CanAct)
            {
                List<Army> a = new List<Army>();
                foreach (var v in DicArmys)
                {
                    if (v.Value.CanAct())
                    {
                        a.Add(v.Value);
                    }
                }
                return a;
            }
            return DicArmys.Values.ToList();
        }

        public Army GetArmy(string ArmyToken)
        {
            if (DicArmys.ContainsKey(ArmyToken))
                return DicArmys[ArmyToken];
            return null;
        }

        /// <summary>
        /// Returns the first army at pos in dictionary enumeration order, or null for an empty
        /// cell.
        /// </summary>
        public Army GetArmyOnPos(CellPos pos)
        {
            foreach (var item in DicArmys)
            {
                if (item.Value.CurPos.Equals(pos))
                    return item.Value;
            }
            return null;
        }

        public void AddArmy(Army army)
        {
            if (GetArmy(army.ArmyToken) != null)
                return;

            DicArmys.Add(army.ArmyToken, army);
            army.LordToken = LordToken;
        }

        public Army CreateArmy(CellPos index, int Armyid)
        {
            var army = new Army(Armyid, string.Empty);
            army.CurPos = index;
            // Default level; PlaceArmy in Battle overwrites it with the chosen level.
            army.CurLevel = 20;

            AddArmy(army);
            return army;
        }

        public void RemoveArmy(Army army)
        {
            if (GetArmy(army.ArmyToken) != null)
                DicArmys.Remove(army.ArmyToken);
        }

        /// <summary>
        /// Returning right after the removal matters: continuing to enumerate a dictionary after
        /// changing it throws InvalidOperationException.
        /// </summary>
        public void RemoveArmy(CellPos index)
        {
            foreach (var item in DicArmys)
            {
                if (item.Value.CurPos.Equals(index))
                {
                    RemoveArmy(item.Value);
                    return;
                }
            }
        }

        public void KillArmy(Army army)
        {
            RemoveArmy(army);
            army.Destroy();
        }

        public void Clear()
        {
            DicArmys.Clear();
        }

        public bool IsArmyOnPos(CellPos index)
        {
            foreach (var item in DicArmys)
            {
                if (item.Value.CurPos.Equals(index))
                    return true;
            }
            return false;
        }

        public List<CellPos> GetAllArmyPos()
        {
            List<CellPos> lst = new List<CellPos>();
            foreach (var item in DicArmys)
            {
                lst.Add(item.Value.CurPos);
            }
            return lst;
        }

        public Dictionary<CellPos, int> GetAllArmyPosAndVision()
        {
            Dictionary<CellPos, int> result = new Dictionary<CellPos, int>();
            foreach (var item in DicArmys)
            {
                // Dictionary.Add throws ArgumentException if two armies share a cell.
                result.Add(item.Value.CurPos, item.Value.FightInfo.vision);
            }
            return result;
        }

        public void ReSetAllArmys()
        {
            foreach (var item in DicArmys)
            {
                item.Value.Reset();
            }
        }
    }
}
