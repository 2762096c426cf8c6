/*
 * Static lookups over the current battle's data, all reached through
 * BattleManager.Instance.battle. Most queries start from a cell. GetArmyOnPos finds the army
 * there, its LordToken leads to a Lord, the lord's Camp leads to the opposing camp, and that
 * camp's Lord gives an ArmyManager whose armies or positions are returned. When a link is missing,
 * the methods give an empty list, null, false, camp 0 or CellPos.Minus rather than throwing, so
 * callers must check for those. The class keeps no state of its own.
 */
using System.Collections.Generic;
using HexCore;
using HOT.Config;
using HOT.Data;

namespace HOT.Battle
{
    public class BattleHelper
    {
        /// <summary>
        /// True for tower, scout and ride army types; every other type counts as having
        /// foot.
        /// </summary>
        public static bool IsArmyWithoutFoot(Army army)
        {
            return army.ArmyInfo.army_type == (int)eArmyType.atTower
                    || army.ArmyInfo.army_type == (int)eArmyType.atScout
                    || army.ArmyInfo.army_type == (int)eArmyType.atRide;
        }

		/// <summary>
		/// Needs a battle to exist, since it reads battle.DataMngr directly and nearly every helper
		/// below goes through it.
		/// </summary>
		public static IDataManager DataMngr
		{
			get
			{
				return BattleManager.Instance.battle.DataMngr;
			}
		}

        /// <summary>
        /// Returns null when no battle exists, so GetArmyOnPos_Display needs an active battle.
        /// </summary>
        public static IDisplay DisplayMngr
        {
            get
            {
                if (BattleManager.Instance.battle != null)
                {
                    return BattleManager.Instance.battle.DisplayMngr;
                }

                return null;
            }
        }

        //获得某位置上的 军队实例
        public static Army GetArmyOnPos(CellPos pos)
        {
            // Lords are searched in GetAllLords order and the first army found wins. Null means
            // the cell holds no army of any lord.
            List<Lord> lords = DataMngr.LordMngr.GetAllLords();
            for (int i = 0; i < lords.Count; i++)
            {
                Army army = lords[i].ArmyMngr.GetArmyOnPos(pos);
                if (army != null)
                {
                    return army;
                }
            }
            return null;
        }

        //显示上某位置上的 军队实例
        public static Army GetArmyOnPos_Display(CellPos pos)
        {
            // Reads the display layer's army controllers rather than the data managers, so it
            // reports what is shown at the cell, while GetArmyOnPos answers from data.
            ArmyCtrlBhr ctrl = DisplayMngr.Armys.GetArmy(pos);
            return ctrl == null ? null : ctrl.Data;
        }

        //获得军队阵营
        public static int GetArmyCamp(Army army)
        {
            // Camp 0 stands for an army whose LordToken matches no lord, and GetEnemyArmyMngr
            // treats 0 as having no camp.
            Lord lord = DataMngr.LordMngr.GetLord(army.LordToken);
            if (lord != null)
            {
                return lord.Camp;
            }
            return 0;
        }

        //判断两支军队是否是友军
        public static bool IsFriendArmys(Army army1, Army army2)
        {
            // A null army is never a friend, but two armies that both have unknown lords share
            // camp 0 and so count as friends.
            if (army1 == null || army2 == null)
            {
                return false;
            }

            return GetArmyCamp(army1) == GetArmyCamp(army2);
        }

        //获得军队对应的君主
        public static Lord GetLordByArmy(Army army)
        {
            string UserID = army.LordToken;
            return DataMngr.LordMngr.GetLord(UserID);
        }

        //根据阵营获取敌方阵营
        public static int GetEnemyCamp(int camp)
        {
            // Example: camp 1 gives 2 and camp 2 gives 1.
            return 3 - camp;//阵营只有 红色和蓝色。。。
        }

        //获取我方所有军队
        public static List<Army> GetMyArmys(CellPos pos)
        {
            // The army at pos only identifies the side. The result is that lord's whole army list,
            // or an empty list if the cell is empty or the lord is unknown.
            List<Army> result = new List<Army>();
            Army army = GetArmyOnPos(pos);
            if (army != null)
            {
                Lord lord = GetLordByArmy(army);
                if (lord != null)
                {
                    return lord.ArmyMngr.GetArmyList(false); ;
                }
            }
            return result;
        }


        //获取我方所有部队位置
        public static List<CellPos> GetMyArmysPos(CellPos pos)
        {
            // Same lookup as GetMyArmys, but returns the positions held by the lord's ArmyManager.
            List<CellPos> result = new List<CellPos>();
            Army army = GetArmyOnPos(pos);
            if (army != null)
            {
                Lord lord = GetLordByArmy(army);
                if (lord != null)
                {
                    return lord.ArmyMngr.GetAllArmyPos(); ;
                }
            }
            return result;
        }

        public static List<CellPos> GetEnemyArmysPos(CellPos pos)
        {
            List<CellPos> result;
            // Gives an empty list rather than null when GetEnemyArmyMngr finds no enemy side.
            ArmyManager user = GetEnemyArmyMngr(pos);
            if (user != null)
            {
                result = user.GetAllArmyPos();
            }
            else
            {
                result = new List<CellPos>();
            }

            return result;
        }

        public static List<Army> GetEnemyArmys(CellPos pos)
        {
            List<Army> result;
            ArmyManager user = GetEnemyArmyMngr(pos);
            if (user != null)
            {
                result = user.GetArmyList(false);
            }
            else
            {
                result = new List<Army>();
            }

            return result;
        }

        /*
         获取敌方所有军队
         */
        public static ArmyManager GetEnemyArmyMngr(CellPos pos)
        {
            // Returns null at any broken link: an empty cell, camp 0, or no lord registered for
            // the opposing camp. The enemy lord is found by camp number, while the army's own lord
            // is found by token.
            Army army = GetArmyOnPos(pos);
            if (army != null)
            {
                int camp = GetArmyCamp(army);
                if (camp != 0)
                {
                    int enemyCamp = GetEnemyCamp(camp);
                    Lord lord = DataMngr.LordMngr.GetLord(enemyCamp);
                    if (lord != null)
                    {
                        return lord.ArmyMngr;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Null when the army's LordToken matches no lord.
        /// </summary>
        public static ArmyManager GetArmyMngrByArmy(Army army)
        {
            Lord lord = GetLordByArmy(army);
            if (lord == null)
            {
                return null;
            }
            return lord.ArmyMngr;
        }

        /// <summary>
        /// Config allows a counterattack only when the army's FightInfo has attack_type 0. An army
        /// id with no FightInfo gives false.
        /// </summary>
        private static bool CanFightBack(int armyid)
        {
            FightInfo info = InfoHelper.GetFightInfo(armyid);
            if (info != null)
            {
                return info.attack_type == 0;
            }
            return false;
        }

        public static bool CanFightBack(Army army)
        {
            if (army == null)
            {
                return false;
            }
            // Both checks must pass. BuffCalc is consulted only after the config allows a
            // counterattack.
            bool b1 = CanFightBack(army.ArmyId);
            if (b1)
            {
                b1 = BuffCalc.ReceiveCounterattack(army);//发动反击受buff影响，受落单影响    
            }
            return b1;
        }

        public static bool IsCastleAlive()
        {
            // The castle belongs to the NPC lord; the castle counts as alive while any army of the
            // castle's army id remains.
            Lord npc = DataMngr.LordMngr.GetLordNPC();
            return npc.ArmyMngr.IsArmyTypeExist(CArmyID.aidCastle);
        }

        /// <summary>
        /// The result keeps the order of the enemy's position list, not of lstRange. Each enemy
        /// position is checked with List.Contains, so the cost grows with both list sizes.
        /// </summary>
        public static List<CellPos> GetEnemyInCells(List<CellPos> lstRange, Army army)
        {
            int enemyCamp = GetEnemyCamp(GetArmyCamp(army));
            List<CellPos> result = new List<CellPos>();
            // An army with an unknown lord (camp 0, enemy 3) has no enemy lord and so no targets.
            Lord enemy = DataMngr.LordMngr.GetLord(enemyCamp);
            if (enemy == null)
            {
                return result;
            }
            List<CellPos> targets = enemy.ArmyMngr.GetAllArmyPos();
            for (int i = 0; i < targets.Count; i++)
            {
                if (lstRange.Contains(targets[i]))
                {
                    result.Add(targets[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// False for an empty cell. This compares the config's army_type, while IsArmyThisID
        /// compares army_id.
        /// </summary>
        public static bool IsArmyThisType(CellPos pos, eArmyType eat)
        {
            Army army = BattleHelper.GetArmyOnPos(pos);
            if (army != null)
            {
                return army.ArmyInfo.army_type == (int)eat;
            }
            return false;
        }


        public static bool IsArmyThisID(CellPos pos, int id)
        {
            Army army = BattleHelper.GetArmyOnPos(pos);
            if (army != null)
            {
                return army.ArmyInfo.army_id == id;
            }
            return false;
        }

        //将军队列表转换为坐标列表
        public static List<CellPos> ArmyListToCellList(List<Army> lstArmy)
        {
            // A null list gives an empty result; otherwise positions come out in the same order as
            // the armies.
            List<CellPos> result = new List<CellPos>();
            if (lstArmy == null)
            {
                return result;
            }
            
            for (int i = 0; i < lstArmy.Count; i++)
            {
                result.Add(lstArmy[i].CurPos);
            }

            return result;
        }

        /// <summary>
        /// Needs both a configured anger skill (skill_id not 0) and IsBurning on the army.
        /// </summary>
        public static bool CanAngerAttack(Army army)
        {
            if (army == null)
            {
                return false;
            }

            return army.ArmyInfo.skill_id != 0 && army.IsBurning();
        }

        /*
        直线穿透攻击 
        第一个目标执行退后逻辑
         */
        public static CellPos CanFirstEnemyFallBack(CellPos attackPos, CellPos firstPos)
        {
            // CellPos.Minus means the first target stays put; otherwise the result is the cell it
            // is pushed to.
            Army army = GetArmyOnPos(firstPos);
            if (army == null)
            {
                return CellPos.Minus;
            }
            if (army.ArmyInfo.army_type == (int)eArmyType.atTower)
            {
                // Towers are never pushed back.
                return CellPos.Minus;
            }

            HexMap map = BattleHelper.DataMngr.MapMngr.GetMap("default");
            // The relation from attacker to target picks the push direction, so the target moves
            // one cell along that same hex line. The enum value minus one is the direction index
            // passed to GetOnDirectionCell, as in AngerCalc.
            HexLineType enemyRelation = HexHelper.GetRelation(attackPos, firstPos);
            if (enemyRelation == HexLineType.hltNone)
            {
                return CellPos.Minus;
            }

            CellPos fallBackPos = HexHelper.GetOnDirectionCell(map, (int)enemyRelation - 1, firstPos, 1);
            if (firstPos == fallBackPos)//虽然能退后一格，但是地图已经到边界了
            {
                return CellPos.Minus;
            }

            // The push only happens onto a cell that CostCalc reports passable and that no army
            // occupies.
            if (HOT.Battle.Calculator.CostCalc.CanPass(fallBackPos, map) && GetArmyOnPos(fallBackPos) == null)
            {
                return fallBackPos;
            }
            return CellPos.Minus;
        }

        /// <summary>
        /// Targets are tried in list order, so the first one lying on any straight hex line from
        /// the attacker wins, not the nearest.
        /// </summary>
        public static CellPos GetFirstCellInLineAttack(CellPos attacker, List<CellPos> targets)
        {
            for (int i = 0; i < targets.Count; i++)
            {
                if (HexHelper.GetRelation(attacker, targets[i]) != HexLineType.hltNone)
                {
                    return targets[i];
                }
            }

            return CellPos.Minus;
        }

        /// <summary>
        /// Concatenates every lord's army list into a new list, in GetAllLords order.
        /// </summary>
        public static List<Army> GetAllArmys()
        {
            List<Army> result = new List<Army>();
            List<Army> armys = new List<Army>();
            List<Lord> lords = DataMngr.LordMngr.GetAllLords();
            for (int i = 0; i < lords.Count; i++)
            {
                armys = lords[i].ArmyMngr.GetArmyList(false);
                for (int j = 0; j < armys.Count; j++)
                {
                    result.Add(armys[j]);
                }
            }
            return result;
        }

        /// <summary>
        /// With a null list or a null vision manager, the input list itself is returned unfiltered.
        /// Otherwise a new list holds only the cells that VisionMngr.InVision accepts.
        /// </summary>
        public static List<CellPos> FilterAttackPosByVision(List<CellPos> LstAttackPos, VisionManager VisionMngr)
        {
            if (LstAttackPos == null || VisionMngr == null)
            {
                return LstAttackPos;
            }

            List<CellPos> result = new List<CellPos>();
            for (int i = 0; i < LstAttackPos.Count; i++)
            {
                if (VisionMngr.InVision(LstAttackPos[i]))
                {
                    result.Add(LstAttackPos[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// Keys are ArmyId values, not army_type. Example: armies with ids 5, 5 and 7 give {5: 2,
        /// 7: 1}. With includeCastle false, CArmyID.aidCastle entries are dropped, and an unknown
        /// camp gives an empty dictionary.
        /// </summary>
        public static Dictionary<int, int> GetArmyTypeAndCnt(int camp, bool includeCastle = true)
        {
            Dictionary<int, int> result = new Dictionary<int, int>();
            Lord lord = DataMngr.LordMngr.GetLord(camp);
            if (lord != null)
            {
                List<Army> lst = lord.ArmyMngr.GetArmyList(false);
                int nTid = 0;
                for (int i = 0; i < lst.Count; i++)
                {
                    nTid = lst[i].ArmyId;
                    if (!includeCastle && nTid == CArmyID.aidCastle)
                    {
                        continue;
                    }
                    if (result.ContainsKey(nTid))
                    {
                        result[nTid]++;
                    }
                    else
                    {
                        result.Add(nTid, 1);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Keeps each attack cell for which CostCalc.GetNeighorEnemy, asked with the attacker's
        /// position, returns null or no armies.
        /// </summary>
        public static List<CellPos> GetLonelyArmyPos(CellPos attackPos, List<CellPos> lstAttack)
        {
            List<CellPos> result = new List<CellPos>();
            for (int i = 0; i < lstAttack.Count; i++)
            {
                List<Army> lst = HOT.Battle.Calculator.CostCalc.GetNeighorEnemy(attackPos, lstAttack[i]);
                if (lst == null || lst.Count == 0)
                {
                    result.Add(lstAttack[i]);
                }
            }

            return result;
        }
    }
}
