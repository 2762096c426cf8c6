/*
 * Computes movement costs, reachable cells, attack positions and routes for armies on the hex
 * battle map. Every method that fetches a map asks for the one named "default". Most queries
 * follow one pattern: build position-keyed army dictionaries with TurnEnemyDic and TurnMyArmyDic,
 * push the start cell into an AIPathRecorder at sum 0, then pop entries until it is empty while
 * UpdateInCost or UpdateInDis pushes the six neighbors with an accumulated sum. Step prices come
 * from GetNeedMove_EnemyCtrl, which layers the IsAtEnemyRound zone check over the terrain cost
 * from GetNeedMove. Movement-limited queries expand only entries whose sum is still below
 * movePower, and all members are static with no shared fields.
 */
using System.Collections.Generic;
using HexCore;
using HOT.Data;

namespace HOT.Battle.Calculator
{
    public class CostCalc
    {
        /// <summary>
        /// Every neighbor expansion calls this first, so cells off the board are dropped before
        /// passability or occupancy is looked at.
        /// </summary>
        public static bool OutBorad(HexCore.CellPos cell, HexCore.HexMap map)
        {
            return HexHelper.OutBorad(cell, map);
        }

        /// <summary>
        /// UpdateInCost, UpdateInCostContainEnemy and AllCanAttackArmy_Line consult this, while
        /// UpdateInDis does not, so plain step distance ignores terrain passability.
        /// </summary>
        public static bool CanPass(HexCore.CellPos cell, HexCore.HexMap map)
        {
            return HexHelper.CanPass(cell, map);
        }

        /// <summary>
        /// Terrain cost of entering a cell: an army whose army_id is CArmyID.aidScout pays 1
        /// anywhere, and any other army, or a null one, pays move_cost from the TerrainInfo that
        /// ConfigMgr returns for the cell's HexCellType cast to int, with the type read from the
        /// "default" map.
        /// </summary>
        public static int GetNeedMove(HexCore.CellPos cell, HexCore.HexMap map, Army army = null)
        {
            if (army != null && army.ArmyInfo.army_id == CArmyID.aidScout)
            {
                return 1;
            }
            HexCore.HexCellType type = BattleHelper.DataMngr.MapMngr.GetMap("default").GetCell(cell).CellType;
            Config.TerrainInfo info = Config.ConfigMgr.Instance.GetTerrain((int)type);
            return info.move_cost;
        }

        /// <summary>
        /// Price of stepping from now to next for army. With a null army there is no side to take
        /// enemies from, so only terrain counts. Otherwise the enemies of the army's side are
        /// gathered from its own position, and the step costs the fixed MoveCostAroundEnemy when
        /// IsAtEnemyRound finds next touching an enemy that also touches now; any other step costs
        /// terrain through GetNeedMove.
        /// </summary>
        public static int GetNeedMove_EnemyCtrl(HexCore.CellPos now, HexCore.CellPos next, Army army)
        {
            if(army == null)
            {
                return GetNeedMove(next, null, army);
            }
            // The enemy dictionary is rebuilt on each call, so every neighbor push during a search
            // repeats this lookup.
            List<Army> ens = BattleHelper.GetEnemyArmys(army.CurPos);
            Dictionary<CellPos, Army> enemyMap = new Dictionary<CellPos, Army>();
            TurnEnemyDic(enemyMap, ens);
            if(IsAtEnemyRound(now, next, enemyMap))
            {
                // The cost is MoveCostAroundEnemy, 10000, so a single such step exceeds any normal
                // movePower.
                return CalcDefine.MoveCostAroundEnemy;
            } else
            {
                return GetNeedMove(next, null, army);
            }
        }

        /// <summary>
        /// Pushes each of the six neighbors of cell at sum + 1, so sums count hex steps. Only board
        /// bounds and the recorder's IsExit are checked: impassable terrain and occupied cells are
        /// still pushed, which makes this a pure step distance. Direction offsets are the rows of
        /// HexDefine.go.
        /// </summary>
        public static void UpdateInDis(HexCore.CellPos cell, AIPathRecorder pathRecorder, HexCore.HexMap map, int sum)
        {
            for (int i = 0; i < 6; i++)
            {
                int nx_x = cell.x + HexDefine.go[i, 0];
                int nx_y = cell.y + HexDefine.go[i, 1];
                
                HexCore.CellPos nxt = new HexCore.CellPos(nx_x, nx_y);
                if (OutBorad(nxt, map))
                {
                    continue;
                }

                if(pathRecorder.IsExit(nxt))
                {
                    continue;
                }

                pathRecorder.Push(nxt, sum + 1);
            }
        }

        /// <summary>
        /// Runs the step-distance walk from cell over the whole board with no limit, popping until
        /// the recorder is empty, and returns the recorder's dic of sums keyed by cell. Terrain and
        /// armies do not block it because UpdateInDis ignores them.
        /// </summary>
        public static Dictionary<CellPos, int> GetShortestDis(CellPos cell)
        {
            HexCore.HexMap map = BattleHelper.DataMngr.MapMngr.GetMap("default");
            AIPathRecorder pathRecorder = new AIPathRecorder();
            pathRecorder.Push(cell, 0);
            while (!pathRecorder.Empty())
            {
                AIPathRecorder now = pathRecorder.Top();
                pathRecorder.Pop();
                // Each popped entry's sum is the base for its neighbors, so a cell two steps from
                // the start is pushed at 2.
                UpdateInDis(now.curPos, pathRecorder, map, now.sum);
            }
            return pathRecorder.dic;
        }

        /// <summary>
        /// Step distance between two cells taken from GetShortestDis, or -1 when the result holds
        /// no entry for toPos.
        /// </summary>
        public static int GetDistanceInDis(HexCore.CellPos curPos, HexCore.CellPos toPos)
        {
            HexCore.HexMap map = BattleHelper.DataMngr.MapMngr.GetMap("default");
            Dictionary<CellPos, int> dic = GetShortestDis(curPos);
            if (!dic.ContainsKey(toPos))
            {
                return -1;
            }
            return dic[toPos];
        }

        /// <summary>
        /// Cost-based expansion used by the movement queries. A neighbor is pushed only if it is on
        /// the board, passable and absent from enemyDic, so enemy cells are never entered; its sum
        /// is the parent's sum plus GetNeedMove_EnemyCtrl for this step. The from argument goes to
        /// Push so GetPath can later rebuild a route, and callers that need no route pass null.
        /// Friendly armies are not filtered here; callers leave their cells out of results instead.
        /// </summary>
        public static void UpdateInCost(HexCore.CellPos cell, AIPathRecorder pathRecorder, HexCore.HexMap map, int sum, Dictionary<CellPos, Army> enemyDic, AIPathRecorder from = null, Army army = null)
        {
            for (int i = 0; i < 6; i++)
            {
                int nx_x = cell.x + HexDefine.go[i, 0];
                int nx_y = cell.y + HexDefine.go[i, 1];
                
                HexCore.CellPos nxt = new HexCore.CellPos(nx_x, nx_y);
                if (OutBorad(nxt, map))
                {
                    continue;
                }

                if (!CanPass(nxt, map))
                {
                    continue;
                }

                if (enemyDic.ContainsKey(nxt))
                {
                    continue;
                }
                // Example: from a cell at sum 2 into terrain whose move_cost is 2, with no enemy
                // touching both cells, the neighbor is pushed at 4.
                pathRecorder.Push(nxt, sum + GetNeedMove_EnemyCtrl(cell, nxt, army), from);
            }
        }

        /// <summary>
        /// Cost to toPos as recorded by GetShortestCost from curPos, or -1 when that search never
        /// recorded toPos.
        /// </summary>
        public static int GetMoveCost(HexCore.CellPos curPos, HexCore.CellPos toPos)
        {
            Dictionary<CellPos, int> dic = GetShortestCost(curPos);
            if (!dic.ContainsKey(toPos))
            {
                return -1;
            }
            return dic[toPos];
        }

        /// <summary>
        /// Lowest accumulated cost at which the army on curPos can stand on a cell from which toPos
        /// is within its attack range, with no movement limit. A candidate must hold neither an
        /// enemy nor another friendly army; the start cell qualifies because TurnMyArmyDic leaves
        /// it out. Range is judged by nowCellIsCanAttack using the army's attack_type.
        /// </summary>
        public static int CanAttackMinCost(HexCore.CellPos curPos, int mxAttackDis, int mnAttackDis, HexCore.CellPos toPos)
        {
            Army _army = BattleHelper.GetArmyOnPos(curPos);
            HexCore.HexMap map = BattleHelper.DataMngr.MapMngr.GetMap("default");
            List<Army> allEnemy = BattleHelper.GetEnemyArmys(curPos);
            List<Army> allMyArmy = BattleHelper.GetMyArmys(curPos);
            Dictionary<CellPos, Army> enemyDic = new Dictionary<CellPos, Army>();
            TurnEnemyDic(enemyDic, allEnemy);

            Dictionary<CellPos, Army> myArmyDic = new Dictionary<CellPos, Army>();
            TurnMyArmyDic(myArmyDic, allMyArmy, curPos);
            AIPathRecorder pathRecorder = new AIPathRecorder();
            pathRecorder.Push(curPos, 0);
            // int.MaxValue marks that no candidate has been seen; the first qualifying sum
            // replaces it through Math.Min.
            int minCost = int.MaxValue;
            while (!pathRecorder.Empty())
            {
                AIPathRecorder now = pathRecorder.Top();
                pathRecorder.Pop();
                if (!myArmyDic.ContainsKey(now.curPos) && !enemyDic.ContainsKey(now.curPos) && nowCellIsCanAttack(now.curPos, mxAttackDis, mnAttackDis, toPos,  _army.FightInfo.attack_type))
                {
                    minCost = System.Math.Min(minCost, now.sum);
                }
                UpdateInCost(now.curPos, pathRecorder, map, now.sum, enemyDic, null, _army);
            }
            // Still at the marker means no standing cell had toPos in range.
            if (minCost == int.MaxValue)
            {
                return -1;
            }
            return minCost;
        }

        /// <summary>
        /// Same as UpdateInCost except that enemy cells may be entered for a flat extra 100.
        /// Example: at sum 3, a terrain cost of 1 and an enemy on the neighbor give 3 + 1 + 100 =
        /// 104, unless the step also lies in an enemy zone, where MoveCostAroundEnemy replaces the
        /// 1.
        /// </summary>
        public static void UpdateInCostContainEnemy(HexCore.CellPos cell, AIPathRecorder pathRecorder, HexCore.HexMap map, int sum, Dictionary<CellPos, Army> enemyDic, AIPathRecorder from = null, Army army = null)
        {
            for (int i = 0; i < 6; i++)
            {
                int nx_x = cell.x + HexDefine.go[i, 0];
                int nx_y = cell.y + HexDefine.go[i, 1];
                
                HexCore.CellPos nxt = new HexCore.CellPos(nx_x, nx_y);
                if (OutBorad(nxt, map))
                {
                    continue;
                }

                if (!CanPass(nxt, map))
                {
                    continue;
                }

                int bonus = 0;
                if (enemyDic.ContainsKey(nxt))
                {
                    bonus = 100;
                }

                pathRecorder.Push(nxt, sum + GetNeedMove_EnemyCtrl(cell, nxt, army) + bonus, from);
            }
        }

        /// <summary>
        /// Lists the armies from enemyDic that lie between mn and n from curPos. attacktype 0
        /// measures hex steps with UpdateInDis, ignoring terrain; attacktype 1 compares
        /// HexHelper.GetDistanceInTheory for each entry; any other value returns an empty list. The
        /// dictionary is whatever the caller supplies, and nowCellIsCanAttack passes the target's
        /// own side.
        /// </summary>
        public static List<Army> GetEnemyInDistanceN(HexCore.CellPos curPos, int n, int mn, Dictionary<CellPos, Army> enemyDic, int attacktype)
        {
            HexCore.HexMap map = BattleHelper.DataMngr.MapMngr.GetMap("default");
            AIPathRecorder pathRecorder = new AIPathRecorder();
            pathRecorder.Push(curPos, 0);
            List<Army> allEnemy = new List<Army>();
            if (attacktype == 0)
            {
                while (!pathRecorder.Empty())
                {
                    AIPathRecorder now = pathRecorder.Top();
                    pathRecorder.Pop();
                    // Example with mn 1 and n 2: the start cell at 0 expands, cells at 1 expand,
                    // and cells at 2 stop because 2 + 1 > 2; armies at 1 and 2 are collected, and
                    // one at the start is not since 0 < mn.
                    if (now.sum >= mn && enemyDic.ContainsKey(now.curPos))
                    {
                        allEnemy.Add(enemyDic[now.curPos]);
                    }

                    if (now.sum + 1 > n)
                    {
                        continue;
                    }

                    UpdateInDis(now.curPos, pathRecorder, map, now.sum);
                }
            }
            else if (attacktype == 1)
            {
                // This branch skips the board walk and tests each dictionary entry directly
                // against the range.
                foreach(var kv in enemyDic)
                {
                    int d = HexHelper.GetDistanceInTheory(curPos, kv.Key);
                    if (d >= mn && d <= n)
                    {
                        allEnemy.Add(kv.Value);
                    }
                }
            }
            return allEnemy;
        }

        /// <summary>
        /// Whether the army standing on cell is within mn to n of curPos under attacktype. Armies
        /// of cell's own side are keyed by position, with TurnEnemyDic serving only as a dictionary
        /// builder, GetEnemyInDistanceN keeps those in range, and the answer is true when one of
        /// them stands exactly on cell.
        /// </summary>
        public static bool nowCellIsCanAttack(HexCore.CellPos curPos, int n, int mn, HexCore.CellPos cell, int attacktype)
        {
            List<Army> allMyArmy = BattleHelper.GetMyArmys(cell);
            Dictionary<CellPos, Army> myDic = new Dictionary<CellPos, Army>();
            TurnEnemyDic(myDic, allMyArmy);
            List<Army> ls = GetEnemyInDistanceN(curPos, n, mn, myDic, attacktype);
            for (int i = 0; i < ls.Count; i++)
            {
                if(ls[i].CurPos == cell)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Whether the army on curPos can reach a free cell with sum strictly below movePower from
        /// which toPos is in attack range; it returns on the first such cell popped. With movePower
        /// 3 and unit costs, cells at 0, 1 and 2 are tested, and cells at 3 are popped but neither
        /// tested nor expanded.
        /// </summary>
        public static bool IsCanAttack(HexCore.CellPos curPos, HexCore.CellPos toPos, int movePower, int mxAttackDis, int mnAttackDis)
        {
            Army _army = BattleHelper.GetArmyOnPos(curPos);
            HexCore.HexMap map = BattleHelper.DataMngr.MapMngr.GetMap("default");
            List<Army> allEnemy = BattleHelper.GetEnemyArmys(curPos);
            List<Army> allMyArmy = BattleHelper.GetMyArmys(curPos);
            Dictionary<CellPos, Army> enemyDic = new Dictionary<CellPos, Army>();
            TurnEnemyDic(enemyDic, allEnemy);

            Dictionary<CellPos, Army> myArmyDic = new Dictionary<CellPos, Army>();
            TurnMyArmyDic(myArmyDic, allMyArmy, curPos);
            AIPathRecorder pathRecorder = new AIPathRecorder();
            pathRecorder.Push(curPos, 0);
            while (!pathRecorder.Empty())
            {
                AIPathRecorder now = pathRecorder.Top();
                pathRecorder.Pop();
                if (!myArmyDic.ContainsKey(now.curPos) && !enemyDic.ContainsKey(now.curPos) && now.sum < movePower && nowCellIsCanAttack(now.curPos, mxAttackDis, mnAttackDis, toPos, _army.FightInfo.attack_type))
                {
                    return true;
                }
                if(now.sum >= movePower)
                {
                    continue;
                }
                UpdateInCost(now.curPos, pathRecorder, map, now.sum, enemyDic,null, _army);
            }
            return false;
        }

        /// <summary>
        /// Whether toPos can be reached with movePower. A toPos holding another friendly army is
        /// refused at once. Otherwise the walk returns true when toPos is popped, and entries
        /// expand only while their sum is below movePower, so with unit costs and movePower 2 a
        /// cell two steps away is reached and one three steps away is not. Enemy cells are never
        /// pushed, so they never count as reached.
        /// </summary>
        public static bool IsCanArrive(HexCore.CellPos curPos, HexCore.CellPos toPos, int movePower)
        {
            Army _army = BattleHelper.GetArmyOnPos(curPos);
            HexCore.HexMap map = BattleHelper.DataMngr.MapMngr.GetMap("default");

            List<Army> allEnemy = BattleHelper.GetEnemyArmys(curPos);

            AIPathRecorder pathRecorder = new AIPathRecorder();
            pathRecorder.Push(curPos, 0);
            Dictionary<CellPos, Army> enemyDic = new Dictionary<CellPos, Army>();
            TurnEnemyDic(enemyDic, allEnemy);

            Dictionary<CellPos, Army> myArmyDic = new Dictionary<CellPos, Army>();
            List<Army> allMyArmy = BattleHelper.GetMyArmys(curPos);
            TurnMyArmyDic(myArmyDic, allMyArmy, curPos);
            if (myArmyDic.ContainsKey(toPos))
            {
                return false;
            }
            while (!pathRecorder.Empty())
            {
                AIPathRecorder now = pathRecorder.Top();
                pathRecorder.Pop();
                if (now.curPos == toPos)
                {
                    return true;
                }
                if (now.sum >= movePower)
                {
                    continue;
                }
                UpdateInCost(now.curPos, pathRecorder, map, now.sum, enemyDic, null, _army);
            }
            return false;
        }

        /// <summary>
        /// Cells the army on curPos can reach within movePower when entering enemy cells is allowed
        /// at the extra 100 from UpdateInCostContainEnemy, leaving out cells of other friendly
        /// armies. Only expansion is bounded by movePower; a cell is listed when popped, whatever
        /// its sum, and the start cell is always listed.
        /// </summary>
        public static List<HexCore.CellPos> GetAllCanArriveCellContainEnemy(HexCore.CellPos curPos, int movePower)
        {
            HexCore.HexMap map = BattleHelper.DataMngr.MapMngr.GetMap("default");

            List<Army> allEnemy = BattleHelper.GetEnemyArmys(curPos);
            List<Army> allMyArmy = BattleHelper.GetMyArmys(curPos);
            Dictionary<CellPos, Army> enemyDic = new Dictionary<CellPos, Army>();
            TurnEnemyDic(enemyDic, allEnemy);

            Dictionary<CellPos, Army> myArmyDic = new Dictionary<CellPos, Army>();
            TurnMyArmyDic(myArmyDic, allMyArmy, curPos);
            AIPathRecorder pathRecorder = new AIPathRecorder();
            pathRecorder.Push(curPos, 0);
            List<HexCore.CellPos> allCell = new List<HexCore.CellPos>();
            while (!pathRecorder.Empty())
            {
                AIPathRecorder now = pathRecorder.Top();
                pathRecorder.Pop();
                if (!myArmyDic.ContainsKey(now.curPos))
                {
                    allCell.Add(now.curPos);
                }
                if (now.sum >= movePower)
                {
                    continue;
                }
                UpdateInCostContainEnemy(now.curPos, pathRecorder, map, now.sum, enemyDic, null, BattleHelper.GetArmyOnPos(curPos));
            }
            return allCell;
        }


        /// <summary>
        /// Action area of an army: every cell reachable within movePower, friendly cells included,
        /// plus, when IncludeAttackTarget is true, the positions of the armies AllCanAttackArmy
        /// finds with the army's max_range and min_range. Positions already present are not added
        /// again, and a null army yields an empty list.
        /// </summary>
        public static List<HexCore.CellPos> GetNearArmyActRange(Army army, int movePower, bool IncludeAttackTarget = true)
        {
            List<HexCore.CellPos> cells = new List<CellPos>();
            if (army == null)
            {
                return cells;
            }
            cells = GetAllCanArriveCell(army.CurPos, movePower, true);
            if (IncludeAttackTarget)
            {
                List<Army> armys = AllCanAttackArmy(army.CurPos, movePower, army.FightInfo.max_range, army.FightInfo.min_range);
                for (int i = 0; i < armys.Count; i++)
                {
                    if (!cells.Contains(armys[i].CurPos))
                    {
                        cells.Add(armys[i].CurPos);
                    }
                }
            }
            return cells;
        }
        /// <summary>
        /// Cells reachable from curPos within movePower by the standard search, never enemy cells.
        /// Friendly-occupied cells are listed only with IncludeFriends, and the start cell is
        /// listed either way because TurnMyArmyDic omits it. A cell is listed when popped; only
        /// cells with sum below movePower expand.
        /// </summary>
        public static List<HexCore.CellPos> GetAllCanArriveCell(HexCore.CellPos curPos, int movePower, bool IncludeFriends = false)
        {
            Army _army = BattleHelper.GetArmyOnPos(curPos);
            HexCore.HexMap map = BattleHelper.DataMngr.MapMngr.GetMap("default");

            List<Army> allEnemy = BattleHelper.GetEnemyArmys(curPos);
            List<Army> allMyArmy = BattleHelper.GetMyArmys(curPos);
            Dictionary<CellPos, Army> enemyDic = new Dictionary<CellPos, Army>();
            TurnEnemyDic(enemyDic, allEnemy);

            Dictionary<CellPos, Army> myArmyDic = new Dictionary<CellPos, Army>();
            TurnMyArmyDic(myArmyDic, allMyArmy, curPos);
            AIPathRecorder pathRecorder = new AIPathRecorder();
            pathRecorder.Push(curPos, 0);
            List<HexCore.CellPos> allCell = new List<HexCore.CellPos>();
            while (!pathRecorder.Empty())
            {
                AIPathRecorder now = pathRecorder.Top();
                pathRecorder.Pop();
                if (!enemyDic.ContainsKey(now.curPos))
                {
                    if(IncludeFriends)
                    {
                        allCell.Add(now.curPos);
                    }
                    else if (!myArmyDic.ContainsKey(now.curPos))
                    {
                        allCell.Add(now.curPos);
                    }
                }
                if (now.sum >= movePower)
                {
                    continue;
                }
                UpdateInCost(now.curPos, pathRecorder, map, now.sum, enemyDic,null ,_army);
            }
            return allCell;
        }

        /// <summary>
        /// Cost of every cell the search records from cell with no movement limit, read from the
        /// recorder's dic once it drains. Enemies are those of the army on cell and step prices use
        /// that army, so a scout pays 1 per step outside enemy zones.
        /// </summary>
        public static Dictionary<CellPos, int> GetShortestCost(CellPos cell)
        {
            Army _army = BattleHelper.GetArmyOnPos(cell);
            HexCore.HexMap map = BattleHelper.DataMngr.MapMngr.GetMap("default");
            List<Army> allEnemy = BattleHelper.GetEnemyArmys(cell);
            Dictionary<HexCore.CellPos, Army> dic = new Dictionary<CellPos, Army>();
            TurnEnemyDic(dic, allEnemy);
            AIPathRecorder pathRecorder = new AIPathRecorder();
            pathRecorder.Push(cell, 0);
            while (!pathRecorder.Empty())
            {
                AIPathRecorder now = pathRecorder.Top();
                pathRecorder.Pop();
                UpdateInCost(now.curPos, pathRecorder, map, now.sum, dic, null, _army);
            }
            return pathRecorder.dic;
        }

        /// <summary>
        /// Route toward a toPos that may be out of reach. Among cells reachable within movePower,
        /// friends excluded, it picks the one with the lowest entry in the cost map GetShortestCost
        /// builds outward from toPos, then returns GetShortestPathCanArrive to that cell. Ties keep
        /// the earlier cell in the list, and when no reachable cell is in the cost map the target
        /// stays curPos. An empty reachable list returns null rather than an empty list.
        /// </summary>
        public static List<HexCore.CellPos> GetShortestPathNoArrive(HexCore.CellPos curPos, int movePower, HexCore.CellPos toPos, bool start = false)
        {
            HexCore.HexMap map = BattleHelper.DataMngr.MapMngr.GetMap("default");
            List<Army> allEnemy = BattleHelper.GetEnemyArmys(curPos);
            List<HexCore.CellPos> allCell = GetAllCanArriveCell(curPos, movePower);

            Dictionary<CellPos, int> checkCost = GetShortestCost(toPos);
            if (allCell.Count == 0)
            {
                return null;
            }

            int minD = int.MaxValue;
            HexCore.CellPos curmxCell = curPos;
            for (int i = 0; i < allCell.Count; i++)
            {
                if (!checkCost.ContainsKey(allCell[i]))
                {
                    continue;
                }
                int d = checkCost[allCell[i]];
                if (d < minD)
                {
                    minD = d;
                    curmxCell = allCell[i];
                }
            }
            return GetShortestPathCanArrive(curPos, movePower, curmxCell, start);
        }
        /// <summary>
        /// Route from curPos to toPos within movePower. Each push records its parent entry through
        /// from, the entry with the lowest sum popped at toPos is kept in rec, and
        /// pathRecorder.GetPath rebuilds the cell list from rec, with the start flag passed
        /// through. If toPos is never popped the list is empty.
        /// </summary>
        public static List<HexCore.CellPos> GetShortestPathCanArrive(HexCore.CellPos curPos, int movePower, HexCore.CellPos toPos, bool start = false)
        {
            Army _army = BattleHelper.GetArmyOnPos(curPos);
            HexCore.HexMap map = BattleHelper.DataMngr.MapMngr.GetMap("default");
            Dictionary<HexCore.CellPos, Army> enemyDic = new Dictionary<CellPos, Army>();

            List<Army> allEnemy = BattleHelper.GetEnemyArmys(curPos);
            
            TurnEnemyDic(enemyDic, allEnemy);
            AIPathRecorder pathRecorder = new AIPathRecorder();
            pathRecorder.Push(curPos, 0);
            AIPathRecorder rec = null;
            int minD = int.MaxValue;
            while (!pathRecorder.Empty())
            {
                AIPathRecorder now = pathRecorder.Top();
                pathRecorder.Pop();
                // The strict comparison keeps the first entry popped among equal sums.
                if (now.curPos == toPos && now.sum < minD)
                {
                    minD = now.sum;
                    rec = now;
                }

                if (now.sum >= movePower)
                {
                    continue;
                }
                UpdateInCost(now.curPos, pathRecorder, map, now.sum, enemyDic, now, _army);
            }
            List<HexCore.CellPos> ls = new List<CellPos>();
            if (rec != null)
            {
                pathRecorder.GetPath(rec, ls, curPos, start);
            }
            return ls;
        }

        /// <summary>
        /// Same route search as GetShortestPathCanArrive, except the enemy set comes from the side
        /// of the army at myArmy instead of curPos, while step prices still use the army on curPos.
        /// </summary>
        public static List<HexCore.CellPos> GetShortestPathCanArriveForRide(HexCore.CellPos curPos, int movePower, HexCore.CellPos toPos,HexCore.CellPos myArmy, bool start = false)
        {
            Army _army = BattleHelper.GetArmyOnPos(curPos);
            HexCore.HexMap map = BattleHelper.DataMngr.MapMngr.GetMap("default");
            Dictionary<HexCore.CellPos, Army> enemyDic = new Dictionary<CellPos, Army>();

            List<Army> allEnemy = BattleHelper.GetEnemyArmys(myArmy);

            TurnEnemyDic(enemyDic, allEnemy);
            AIPathRecorder pathRecorder = new AIPathRecorder();
            pathRecorder.Push(curPos, 0);
            AIPathRecorder rec = null;
            int minD = int.MaxValue;
            while (!pathRecorder.Empty())
            {
                AIPathRecorder now = pathRecorder.Top();
                pathRecorder.Pop();
                if (now.curPos == toPos && now.sum < minD)
                {
                    minD = now.sum;
                    rec = now;
                }

                if (now.sum >= movePower)
                {
                    continue;
                }
                UpdateInCost(now.curPos, pathRecorder, map, now.sum, enemyDic, now, _army);
            }
            List<HexCore.CellPos> ls = new List<CellPos>();
            if (rec != null)
            {
                pathRecorder.GetPath(rec, ls, curPos, start);
            }
            return ls;
        }

        /// <summary>
        /// Fills myArmyDic with friendly armies keyed by position, leaving out whichever army
        /// stands on curPos so the moving army never blocks its own start cell. When two armies
        /// share a position the first listed is kept, and null arguments leave the dictionary
        /// untouched.
        /// </summary>
        public static void TurnMyArmyDic(Dictionary<CellPos, Army> myArmyDic, List<Army> allMyArmy, CellPos curPos)
        {
            if (allMyArmy == null || myArmyDic == null)
            {
                return;
            }
            for (int i = 0; i < allMyArmy.Count; i++)
            {
                if(allMyArmy[i].CurPos == curPos)
                {
                    continue;
                }
                if (!myArmyDic.ContainsKey(allMyArmy[i].CurPos))
                {
                    myArmyDic.Add(allMyArmy[i].CurPos, allMyArmy[i]);
                }
            }
        }
        /// <summary>
        /// Position-keyed builder usable for any army list, not only enemies; the first army at a
        /// position is kept and null arguments do nothing.
        /// </summary>
        public static void TurnEnemyDic(Dictionary<CellPos, Army> enemyDic, List<Army> allEnemy)
        {
            if (allEnemy == null || enemyDic == null)
            {
                return;
            }
            for (int i = 0; i < allEnemy.Count; i++)
            {
                if (!enemyDic.ContainsKey(allEnemy[i].CurPos))
                {
                    enemyDic.Add(allEnemy[i].CurPos, allEnemy[i]);
                }
            }
        }

        /// <summary>
        /// Every free cell, reached with sum below movePower, from which the army on curPos has
        /// enemy within attack range under its attack_type. Unlike IsCanAttack it keeps searching
        /// and collects all such cells.
        /// </summary>
        public static List<HexCore.CellPos> GetAllCellCanAttackEnemy(HexCore.CellPos curPos, int movePower, int attackMxDis, int attackMinDis, Army enemy)
        {
            Army _army = BattleHelper.GetArmyOnPos(curPos);
            HexCore.HexMap map = BattleHelper.DataMngr.MapMngr.GetMap("default");

            List<Army> allEnemy = BattleHelper.GetEnemyArmys(curPos);
            Dictionary<CellPos, Army> enemyDic = new Dictionary<CellPos, Army>();
            TurnEnemyDic(enemyDic, allEnemy);

            Dictionary<CellPos, Army> myArmyDic = new Dictionary<CellPos, Army>();
            List<Army> allMyArmy = BattleHelper.GetMyArmys(curPos);
            TurnMyArmyDic(myArmyDic, allMyArmy, curPos);
            AIPathRecorder pathRecorder = new AIPathRecorder();
            pathRecorder.Push(curPos, 0);
            List<HexCore.CellPos> allCell = new List<HexCore.CellPos>();
            while (!pathRecorder.Empty())
            {
                AIPathRecorder now = pathRecorder.Top();
                pathRecorder.Pop();
                
                if (!myArmyDic.ContainsKey(now.curPos) && !enemyDic.ContainsKey(now.curPos) && now.sum < movePower && nowCellIsCanAttack(now.curPos, attackMxDis, attackMinDis, enemy.CurPos, _army.FightInfo.attack_type))
                {
                    allCell.Add(now.curPos);
                }
            
                if (now.sum >= movePower)
                {
                    continue;
                }

                UpdateInCost(now.curPos, pathRecorder, map, now.sum, enemyDic, null, _army);
            }
            return allCell;
        }

        /// <summary>
        /// Every enemy the army on curPos could attack after moving within movePower. Armies of
        /// type atSuppress skip movement and use the straight-line check. Others gather in-range
        /// enemies from each free cell with sum below movePower, so an enemy is first listed once
        /// per standing cell that reaches it.
        /// </summary>
        public static List<Army> AllCanAttackArmy(HexCore.CellPos curPos, int movePower, int attackMxDis, int attackMinDis)
        {
            Army _army = BattleHelper.GetArmyOnPos(curPos);

            if(_army.ArmyInfo.army_type == (int)eArmyType.atSuppress)
            {
                return AllCanAttackArmy_Line(curPos, attackMxDis, attackMinDis);
            }

            HexCore.HexMap map = BattleHelper.DataMngr.MapMngr.GetMap("default");
            Dictionary<CellPos, Army> enemyDic = new Dictionary<CellPos, Army>();
            List<Army> allEnemy = BattleHelper.GetEnemyArmys(curPos);
            TurnEnemyDic(enemyDic, allEnemy);
            
            Dictionary<CellPos, Army> myArmyDic = new Dictionary<CellPos, Army>();
            List<Army> allMyArmy = BattleHelper.GetMyArmys(curPos);
            TurnMyArmyDic(myArmyDic, allMyArmy, curPos);
            AIPathRecorder pathRecorder = new AIPathRecorder();
            pathRecorder.Push(curPos, 0);

            List<Army> allCell = new List<Army>();

            while (!pathRecorder.Empty())
            {
                AIPathRecorder now = pathRecorder.Top();
                pathRecorder.Pop();
                
                if (!myArmyDic.ContainsKey(now.curPos) && !enemyDic.ContainsKey(now.curPos) && now.sum < movePower)
                {
                    List<Army> ls = GetEnemyInDistanceN(now.curPos, attackMxDis, attackMinDis, enemyDic, _army.FightInfo.attack_type);
                    for (int i = 0; i < ls.Count; i++)
                    {
                        allCell.Add(ls[i]);
                    }
                }
            
                if (now.sum >= movePower)
                {
                    continue;
                }

                UpdateInCost(now.curPos, pathRecorder, map, now.sum, enemyDic, null, _army);
            }
            // The search is finished, so the enemy dictionary is cleared and reused as a seen set:
            // the first occurrence of each position is kept and each enemy appears once, in search
            // order.
            enemyDic.Clear();
            List<Army> retAllCell = new List<Army>();
            for (int i = 0; i < allCell.Count; i++)
            {
                if(!enemyDic.ContainsKey(allCell[i].CurPos))
                {
                    retAllCell.Add(allCell[i]);
                    enemyDic.Add(allCell[i].CurPos, allCell[i]);
                }
            }
            return retAllCell;
        }

        //当前是直线
        public static List<Army> AllCanAttackArmy_Line(HexCore.CellPos curPos, int attackMxDis, int attackMinDis)
        {
            // For each of the six directions, cells at curPos plus the direction offset multiplied
            // by every distance from attackMinDis to attackMxDis are tested. Off-board or
            // impassable cells are skipped without ending the line, so a blocked cell does not
            // shield the cells behind it. Example: min 1 and max 3 test offsets times 1, 2 and 3
            // in each direction, up to 18 cells. Tested cells holding a position from the enemy
            // manager yield the army on that cell; with no enemy manager the list is empty.
            List<Army> allCell = new List<Army>();
            ArmyManager enemyMngr = BattleHelper.GetEnemyArmyMngr(curPos);
            if (enemyMngr == null)
            {
                return allCell;
            }
            List<HexCore.CellPos> allArmyPos = enemyMngr.GetAllArmyPos();
            HexCore.HexMap map = BattleHelper.DataMngr.MapMngr.GetMap("default");

            CellPos check;
            List<HexCore.CellPos> allAt = new List<HexCore.CellPos>();
           
            for (int i = 0; i < 6; i++)
            {
                for (int mn = attackMinDis; mn <= attackMxDis; mn++)
                {
                    int nx_x = curPos.x + HexDefine.go[i, 0] * mn;
                    int nx_y = curPos.y + HexDefine.go[i, 1] * mn;
                    check = new HexCore.CellPos(nx_x, nx_y);
                    if (OutBorad(check, map))
                    {
                       continue;
                    }

                    if (!CanPass(check, map))
                    {
                        continue;
                    }

                    allAt.Add(check);
                }
            }

            for (int i = 0; i < allAt.Count; i++)
            {
                if (allArmyPos.Contains(allAt[i]))
                {
                    allCell.Add(BattleHelper.GetArmyOnPos(allAt[i]));
                }
            }
            return allCell;
        }
        //当前是直线
        public static List<HexCore.CellPos> GetLineAttackCells(HexCore.CellPos attacker, HexCore.CellPos defender, int attackMxDis, int attackMinDis)
        {
            // Finds the direction and step at which defender lies on a straight line from attacker
            // within the range, trying directions in order and stopping at the first match, then
            // returns the cells along that direction from attackMinDis up to and including that
            // step. Example: min 1 and the defender three steps out give the cells at steps 1, 2
            // and 3, the last being the defender's cell. If defender lies on no such line the list
            // is empty; board bounds and terrain are not checked.
            List<HexCore.CellPos> cells = new List<CellPos>();

            HexCore.HexMap map = BattleHelper.DataMngr.MapMngr.GetMap("default");

            CellPos check;
            List<HexCore.CellPos> allAt = new List<HexCore.CellPos>();



            int aimIndex = -1;
            int aimStep = 0;
            for (int i = 0; i < 6; i++)
            {
                for (int mn = attackMinDis; mn <= attackMxDis; mn++)
                {
                    int nx_x = attacker.x + HexDefine.go[i, 0] * mn;
                    int nx_y = attacker.y + HexDefine.go[i, 1] * mn;
                    check = new HexCore.CellPos(nx_x, nx_y);
                    if (check == defender)
                    {
                        aimIndex = i;
                        aimStep = mn;
                        break;
                    }
                }
                if (aimIndex >= 0)
                {
                    break;
                }
            }

            if (aimIndex < 0)
            {
                return cells;
            }

            for (int i = attackMinDis; i < aimStep + 1; i++)
            {
                check = new CellPos(attacker.x + HexDefine.go[aimIndex, 0] * i, attacker.y + HexDefine.go[aimIndex, 1] * i);
                cells.Add(check);
            }

            return cells;
        }

        /// <summary>
        /// Price of walking a path: each consecutive pair is charged through GetNeedMove_EnemyCtrl,
        /// so the first cell is free. Example: three cells with each step into terrain cost 1 give
        /// 2. A null path, or one with fewer than two cells, costs 0.
        /// </summary>
        public static int GetPathCost(List<HexCore.CellPos> path, Army army = null)
        {
            HexCore.HexMap map = BattleHelper.DataMngr.MapMngr.GetMap("default");
            if (path == null)
            {
                return 0;
            }
            int sum = 0;
            for (int i = 1; i < path.Count; i++)
            {
                sum += GetNeedMove_EnemyCtrl(path[i - 1], path[i], army);
            }
            return sum;
        }
        /// <summary>
        /// Neighbors of cell on the "default" map from HexHelper.GetNeighbors, restricted to
        /// passable cells unless MustCanPass is false.
        /// </summary>
        public static List<HexCore.CellPos> GetNeighbor(HexCore.CellPos cell, bool MustCanPass = true)
        {
            HexCore.HexMap map = BattleHelper.DataMngr.MapMngr.GetMap("default");
            return HexHelper.GetNeighbors(cell, map, MustCanPass);
        }
        /// <summary>
        /// Armies on passable cells next to EnemyCell that belong to the side of myPos; the cell at
        /// myPos itself is skipped unless includeme is true.
        /// </summary>
        public static List<Army> GetNeighborMyArmy(HexCore.CellPos myPos, HexCore.CellPos EnemyCell, bool includeme = false)
        {
            HexCore.HexMap map = BattleHelper.DataMngr.MapMngr.GetMap("default");
            List<Army> ls = new List<Army>();
            List<HexCore.CellPos> allNeighbor = GetNeighbor(EnemyCell);
            List<Army> allMyArmy = BattleHelper.GetMyArmys(myPos);
            Army army = null;
            for (int i = 0; i < allNeighbor.Count; i++)
            {
                if(!includeme && myPos == allNeighbor[i])
                {
                    continue;
                }
                army = BattleHelper.GetArmyOnPos(allNeighbor[i]);
                if(army == null)
                {
                    continue;
                }
                if (allMyArmy.Contains(army))
                {
                    ls.Add(army);
                }
            }
            return ls;
        }

        /// <summary>
        /// Armies next to EnemyCell that are enemies of the side at myPos, found by the same
        /// neighbor scan; myPos is not excluded here.
        /// </summary>
        public static List<Army> GetNeighorEnemy(HexCore.CellPos myPos, HexCore.CellPos EnemyCell)
        {
            HexCore.HexMap map = BattleHelper.DataMngr.MapMngr.GetMap("default");
            List<Army> ls = new List<Army>();
            List<HexCore.CellPos> allNeighbor = GetNeighbor(EnemyCell) ;
            List<Army> allEnemy = BattleHelper.GetEnemyArmys(myPos);
            for (int i = 0; i < allNeighbor.Count; i++)
            {
                Army army = BattleHelper.GetArmyOnPos(allNeighbor[i]);
                if (army == null)
                {
                    continue;
                }
                if (allEnemy.Contains(army))
                {
                    ls.Add(army);
                }
            }
            return ls;
        }

        /// <summary>
        /// Zone test: true when some enemy in enemyDic is adjacent to curPos and nxt is also one of
        /// that enemy's six neighbors. Example: with an enemy at E, stepping between two cells that
        /// both touch E returns true, and GetNeedMove_EnemyCtrl then charges MoveCostAroundEnemy.
        /// Neighbors here come straight from HexDefine.go without board checks.
        /// </summary>
        public static bool IsAtEnemyRound(HexCore.CellPos curPos, HexCore.CellPos nxt, Dictionary<CellPos, Army> enemyDic)
        {
            for (int i = 0; i < 6; i++)
            {
                int nx_x = curPos.x + HexDefine.go[i, 0];
                int nx_y = curPos.y + HexDefine.go[i, 1];

                HexCore.CellPos toPos = new HexCore.CellPos(nx_x, nx_y);

                if(enemyDic.ContainsKey(toPos))
                {
                    for (int j = 0; j < 6; j++)
                    {
                        nx_x = toPos.x + HexDefine.go[j, 0];
                        nx_y = toPos.y + HexDefine.go[j, 1];
                        HexCore.CellPos checkPos = new HexCore.CellPos(nx_x, nx_y);
                        if(checkPos == nxt)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when no passable neighbor of the army's cell is among the positions GetMyArmysPos
        /// returns for its side; a null army counts as not alone.
        /// </summary>
        public static bool ArmyIsAlone(Army army)
        {
            if (army == null)
            {
                return false;
            }
            List<CellPos> neigbors = GetNeighbor(army.CurPos);

            List<CellPos> allmyArmy = BattleHelper.GetMyArmysPos(army.CurPos);
            for (int i = 0; i < neigbors.Count; i++)
            {
                if (allmyArmy.Contains(neigbors[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
