/*
 * Holds one battlefield's setup: id, name, castle cell, birth cells and the player's army ids.
 * AddBirth keeps birth cells free of duplicates, while PlayerArmys accepts duplicates and can be
 * replaced wholesale from a PlayerArmy list.
 */
namespace HOT.Battle
{
    using System;
    using System.Collections.Generic;
    using HexCore;
    using HOT.Config;
    using HOT.Data;

    /// <summary>
    /// 战场资料
    /// </summary>
    public class BattleData
    {
        public int BattleID;
        public string BattleName;
        public CellPos CastlePos;
        public List<CellPos> BirthCells;
		public List<int> PlayerArmys;
        public int AIRatio = 50;

        public BattleData()
        {
            BattleID = 0;
            BattleName = string.Empty;
            CastlePos = CellPos.Zero;
            BirthCells = new List<CellPos>();
            PlayerArmys = new List<int>();
        }

        /// <summary>
        /// BirthCells becomes null, so the birth-cell methods can't be used after this; Clear keeps
        /// the list for reuse.
        /// </summary>
        public void Destroy()
        {
            BirthCells.Clear();
            BirthCells = null;
        }

        /// <summary>
        /// Only the castle and birth cells are reset; id, name and PlayerArmys keep their values.
        /// </summary>
        public void Clear()
        {
            this.CastlePos = CellPos.Zero;
            this.BirthCells.Clear();
        }

        public void AddBirth(CellPos pos)
        {
            if (!BirthCells.Contains(pos))
            {
                BirthCells.Add(pos);
            }
        }

        public void RemoveBirth(CellPos pos)
        {
            if (BirthCells.Contains(pos))
            {
                BirthCells.Remove(pos);
            }
        }

        public bool IsBirthCell(CellPos pos)
        {
            return BirthCells.Contains(pos);
        }

		public void AddPlayerArmy(int armyid)
		{
			PlayerArmys.Add(armyid);
		}

		public void RemovePlayerArmy(int armyid)
		{
			PlayerArmys.Remove(armyid);
		}

		public void UpdatePlayerArmys(List<PlayerArmy> lst)
		{
			// A null list leaves PlayerArmys unchanged, while an empty list clears it.
			if (lst == null)
			{
				return;
			}
			PlayerArmys.Clear();
			for (int i = 0; i < lst.Count; i++)
			{
				PlayerArmys.Add(lst[i].ArmyId);
			}
		}

        public int GetFirstArmy()
        {
            if (PlayerArmys.Count > 0)
            {
                return PlayerArmys[0];
            }
            // 0 stands for no army, which PlayerArmy placement treats as nothing to place.
            return 0;
        }
    }
}
