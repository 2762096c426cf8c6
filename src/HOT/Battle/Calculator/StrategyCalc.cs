/*
 * Builds and post-processes AI strategies, which are ordered lists of move, attack, AOE,
 * anger-skill and keep orders for one army. GetAttackStrategy picks the cheapest reachable cell to
 * attack an enemy from and emits a move and an attack. StrategyFilter then drops empty moves,
 * turns attacks into anger-skill or AOE orders where the army allows, and rechains start
 * positions. Finally, MoveAfterDeath adds a zero-cost move into the cell of any enemy the attack
 * would kill. The Aoe helpers choose which cells each siege or tower army hits.
 */
using Hot.Battle.Calculator;
using HexCore;
using HOT.Common;
using HOT.Data;
using System;
using System.Collections.Generic;

namespace HOT.Battle.Calculator
{
    //计算AI决策
    public class StrategyCalc
    {
        //如果该攻击策略会导致敌方死亡，返回敌人的pos，否则返回CellPos.Minus
        public static CellPos EnemyDieUnderThisAttack(Order order)
        {
            Army enemy = null;
            // Each order type stores its damage differently: plain attacks carry a precomputed
            // Damage, while AOE and anger-skill orders are asked for the damage on the target
            // cell.
            if (order.oType == OrderType.otAttack)
            {
                attackOrder aOrder = (attackOrder)order;
                enemy = BattleHelper.GetArmyOnPos(aOrder.enemy);
                if (enemy == null)
                {
                    return CellPos.Minus;
                }

                if (aOrder.Damage >= enemy.CurHP)
                {
                    return aOrder.enemy;
                }
            }
            else if (order.oType == OrderType.otAOE)
            {
                aoeOrder aOrder = (aoeOrder)order;
                enemy = BattleHelper.GetArmyOnPos(aOrder.enemy);
                if (enemy == null)
                {
                    return CellPos.Minus;
                }

                if (aOrder.GetDamage(aOrder.enemy) >= enemy.CurHP)
                {
                    return aOrder.enemy;
                }
            }
            else if (order.oType == OrderType.otAngerSkill)
            {
                AngerSkillOrder aOrder = (AngerSkillOrder)order;
                enemy = BattleHelper.GetArmyOnPos(aOrder.enemy);
                if (enemy == null)
                {
                    return CellPos.Minus;
                }

                if (aOrder.GetDamage(aOrder.enemy) >= enemy.CurHP)
                {
                    return aOrder.enemy;
                }
            }

            return CellPos.Minus;
        }

        public static Strategy MoveAfterDeath(Strategy Stg, Army attacker)
        {
            // Only armies with attack_type 0 advance into a killed enemy's cell; any other type
            // gets the strategy back unchanged.
            if (attacker.FightInfo.attack_type != 0)
            {
                return Stg;
            }

            Order order = null;
            Strategy SRet = new Strategy();

            for (int i = 0; i < Stg.actionOrder.Count; i++)
            {
                order = Stg.actionOrder[i];
                SRet.Add(order);

                if (order.oType == OrderType.otAttack || order.oType == OrderType.otAOE || order.oType == OrderType.otAngerSkill)
                {
                    CellPos pos = EnemyDieUnderThisAttack(order);
                    if (pos == CellPos.Minus)
                    {
                        continue;
                    }

                    List<CellPos> moveToPos = new List<CellPos>();
                    moveToPos.Add(pos);

                    // The new move's path holds only the dead enemy's cell, and its MoveCost is
                    // zeroed; it is appended right after the killing attack.
                    moveOrder mOrder = new moveOrder(order.actionArmy, moveToPos);
                    mOrder.MoveCost = 0;
                    SRet.Add(mOrder);
                }
            }

            return SRet;
        }

        /// <summary>
        /// Rewrites each order's starting cell so it begins where the previous order left the army:
        /// attacks and keeps leave the position unchanged, while a move advances it to its path's
        /// last cell. It expects at least one order, since the first order's cell seeds the chain.
        /// </summary>
        private static Strategy AdjustOrderPos(Strategy SRet)
        {
            CellPos lastpos = SRet.actionOrder[0].actionArmy;

            for (int i = 0; i < SRet.actionOrder.Count; i++)
            {
                SRet.actionOrder[i].actionArmy = lastpos;
                if (SRet.actionOrder[i].oType == OrderType.otAttack || SRet.actionOrder[i].oType == OrderType.otAOE || SRet.actionOrder[i].oType == OrderType.otAngerSkill)
                {
                    //攻击之后部队原地不动了
                    lastpos = SRet.actionOrder[i].actionArmy;
                }
                else if (SRet.actionOrder[i].oType == OrderType.otKeep) //清剿
                {
                    lastpos = SRet.actionOrder[i].actionArmy;
                }
                else if (SRet.actionOrder[i].oType == OrderType.otMove)
                {
                    moveOrder order = (moveOrder)(SRet.actionOrder[i]);
                    List<CellPos> path = order.GetPath();
                    lastpos = path[path.Count - 1];
                }
            }

            return SRet;
        }

        /// <summary>
        /// Expects a non-empty strategy; the army is looked up at the first order's cell and reused
        /// for every attack decision below.
        /// </summary>
        public static Strategy StrategyFilter(Strategy SRet)
        {
            Strategy SRetSub = new Strategy();
            CellPos ArmyPos = SRet.actionOrder[0].actionArmy;
            Army army = BattleHelper.GetArmyOnPos(ArmyPos);

            for (int i = 0; i < SRet.actionOrder.Count; i++)
            {
                if (SRet.actionOrder[i].oType == OrderType.otMove)
                {
                    moveOrder order = (moveOrder)(SRet.actionOrder[i]);
                    if (order.GetPath() == null || order.GetPath().Count == 1)
                    {
                        //移动0格，没意义
                    }
                    else
                    {
                        SRetSub.Add(order);
                    }
                }
                else if (SRet.actionOrder[i].oType == OrderType.otAttack)
                {
                    //如果满足释放条件，则释放技能
                    if (BattleHelper.CanAngerAttack(army))
                    {
                        // The anger skill is aimed from where the army stands after the preceding
                        // move, not from its current cell.
                        CellPos attackPos = GetAttackPos(SRet.actionOrder, i);
                        AngerSkillOrder AngerOrder = GetAngerSkill(army, SRet.actionOrder[i], attackPos);

                        SRetSub.Add(AngerOrder);
                    }
                    else if (army.FightInfo.damage_type == 2)
                    {
                        // damage_type 2 turns the attack into an AOE order whose cell list depends
                        // on the army id.
                        aoeOrder AoeOrder = GetAoeOrder(army, SRet.actionOrder[i]);

                        SRetSub.Add(AoeOrder);
                    }
                    else
                    {
                        SRetSub.Add(SRet.actionOrder[i]);
                    }
                }
                else
                {
                    SRetSub.Add(SRet.actionOrder[i]);
                }
            }

            // If every order was dropped, the army is told to hold its position, so the result is
            // never empty.
            if (SRetSub.actionOrder.Count == 0)
            {
                KeepOrder MyKeepOrder = new KeepOrder(ArmyPos);
                SRetSub.Add(MyKeepOrder);
                return SRetSub;
            }

            //攻击策略会修改部队位置，这需要自动修正后面的移动策略起始位置
            SRetSub = AdjustOrderPos(SRetSub);

            return SRetSub;
        }

        /// <summary>
        /// Returns the attack's own cell when it is the first order; otherwise it expects the order
        /// just before it to be a moveOrder and returns that path's end. A null list or negative
        /// index gives CellPos.Minus.
        /// </summary>
        private static CellPos GetAttackPos(List<Order> lst, int attackindex)
        {
            if (lst == null || attackindex < 0)
            {
                return CellPos.Minus;
            }

            if (attackindex == 0)
            {
                return lst[attackindex].actionArmy;
            }

            moveOrder morder = (moveOrder)(lst[attackindex - 1]);
            List<CellPos> path = morder.GetPath();

            return path[path.Count - 1];
        }

        public static AngerSkillOrder GetAngerSkill(Army army, Order attackOrder, CellPos attackPos)
        {
            attackOrder aOrder = (attackOrder)attackOrder;
            if (attackPos == CellPos.Minus)
            {
                attackPos = army.CurPos;
            }
            List<CellPos> lstPos = AngerCalc.GetAngerSkillCanAttackEnemy(army, attackPos, aOrder.enemy);//怒气技能范围
            // The attacked enemy's cell is appended after the skill's range cells, so the main
            // target is always in the list.
            lstPos.Add(aOrder.enemy);//当前攻击位置

            AngerSkillOrder AngerOrder = new AngerSkillOrder(attackOrder.actionArmy, lstPos, aOrder.enemy);

            return AngerOrder;
        }

        public static AngerSkillOrder GetAngerSkill(Army army, CellPos enemyPos, CellPos attackPos)
        {
            
            if (attackPos == CellPos.Minus)
            {
                attackPos = army.CurPos;
            }
            List<CellPos> lstPos = AngerCalc.GetAngerSkillCanAttackEnemy(army, attackPos, enemyPos);//怒气技能范围
            lstPos.Add(enemyPos);//当前攻击位置
            // Unlike the overload above, this one starts the order at the army's current cell
            // rather than at the attack order's cell.
            AngerSkillOrder AngerOrder = new AngerSkillOrder(army.CurPos, lstPos, enemyPos);

            return AngerOrder;
        }

        public static aoeOrder GetAoeOrder(Army army, Order attackOrder)
        {
            if (army.ArmyId == CArmyID.aidBallista)
            {
                return ArmyId6Aoe(army, attackOrder);
            }
            else if (army.ArmyId == CArmyID.aidCatapult)
            {
                return ArmyId7Aoe(army, attackOrder);
            }
            else if (army.ArmyId == CArmyID.aidArtillery)
            {
                return ArmyId16Aoe(army, attackOrder);
            }
            else if (army.ArmyId == CArmyID.aidBallistaTower)
            {
                return ArmyId19Aoe(army, attackOrder);
            }

            // Any other army id hits its target alone.
            return new aoeOrder(army.CurPos, new List<CellPos>(), ((attackOrder)attackOrder).enemy);
        }

        public static List<CellPos> GetRoundTwoCells(CellPos enemyPos)
        {
            HexMap map = BattleHelper.DataMngr.MapMngr.GetMap();

            List<CellPos> neighbors = HexHelper.GetNeighbors(enemyPos, map);
            if (neighbors.Count <= 2)
            {
                return neighbors;
            }

            List<CellPos> retLst = new List<CellPos>();

            // Two distinct neighbors are drawn: the first pick is removed before the second draw,
            // so with six neighbors the second index comes from the remaining five. Cells with two
            // or fewer neighbors return them all.
            int index = RandomHelper.RandomInt(0, neighbors.Count - 1);
            retLst.Add(neighbors[index]);
            neighbors.Remove(neighbors[index]);

            index = RandomHelper.RandomInt(0, neighbors.Count - 1);
            retLst.Add(neighbors[index]);

            return retLst;
        }

        public static List<CellPos> GetLineAttackEnemy(Army attacker, CellPos defender)
        {
            return CostCalc.GetLineAttackCells(attacker.CurPos, defender, attacker.FightInfo.max_range, attacker.FightInfo.min_range);
        }

        public static aoeOrder ArmyId6Aoe(Army army, Order attackOrder)
        {
            attackOrder aOrder = (attackOrder)attackOrder;

            // The ballista hits the line cells CostCalc computes from its current cell toward the
            // target, using its max and min range.
            List<CellPos> lstPos = GetLineAttackEnemy(army, aOrder.enemy);

            aoeOrder AoeOrder = new aoeOrder(army.CurPos, lstPos, aOrder.enemy);

            return AoeOrder;
        }

        public static aoeOrder ArmyId7Aoe(Army army, Order attackOrder)
        {
            attackOrder aOrder = (attackOrder)attackOrder;

            // Catapults hit the target plus up to two random neighbors.
            List<CellPos> lstPos = GetRoundTwoCells(aOrder.enemy);
            lstPos.Add(aOrder.enemy);

            aoeOrder AoeOrder = new aoeOrder(army.CurPos, lstPos, aOrder.enemy);

            return AoeOrder;
        }

        /// <summary>
        /// Artillery uses the same random two-neighbor pattern as the catapult.
        /// </summary>
        public static aoeOrder ArmyId16Aoe(Army army, Order attackOrder)
        {
            attackOrder aOrder = (attackOrder)attackOrder;

            List<CellPos> lstPos = GetRoundTwoCells(aOrder.enemy);
            lstPos.Add(aOrder.enemy);

            aoeOrder AoeOrder = new aoeOrder(army.CurPos, lstPos, aOrder.enemy);

            return AoeOrder;
        }

        public static aoeOrder ArmyId19Aoe(Army army, Order attackOrder)
        {
            attackOrder aOrder = (attackOrder)attackOrder;

            // The ballista tower hits the target and every neighbor CostCalc returns for it.
            List<CellPos> lstPos = CostCalc.GetNeighbor(aOrder.enemy);
            lstPos.Add(aOrder.enemy);

            aoeOrder AoeOrder = new aoeOrder(army.CurPos, lstPos, aOrder.enemy);

            return AoeOrder;
        }

        //找到所有能攻击敌人的位置中的最优的那个
        public static Strategy GetAttackStrategy(CellPos myPos, CellPos EnemyCell, int movePower, int attackMxDis, int attackMinDis)
        {
            // Any failed precondition returns an empty Strategy rather than null.
            Strategy SRet = new Strategy();
            if (BattleHelper.GetArmyOnPos(myPos) == null)
            {
                return SRet;
            }

            if (!CostCalc.IsCanAttack(myPos, EnemyCell, movePower, attackMxDis, attackMinDis))
            {
                return SRet;//不能攻击自己返回空策略
            }

            List<CellPos> lstAttack = CostCalc.GetAllCellCanAttackEnemy(myPos, movePower, attackMxDis, attackMinDis, BattleHelper.GetArmyOnPos(EnemyCell));
            if (lstAttack == null || lstAttack.Count == 0)
            {
                return SRet;//没有找到攻击点返回空策略
            }

            // The cost lookups below assume every attack cell has an entry in this map; a missing
            // key would throw KeyNotFoundException.
            Dictionary<CellPos, int> ShortestCost = CostCalc.GetShortestCost(myPos);

            CellPos MinCell = lstAttack[0];
            int MinCellCost = ShortestCost[lstAttack[0]];

            for (int i = 0; i < lstAttack.Count; i++)
            {
                // Strict less-than keeps the earliest cell among equal-cost ties.
                if (ShortestCost[lstAttack[i]] < MinCellCost)
                {
                    MinCell = lstAttack[i];
                    MinCellCost = ShortestCost[lstAttack[i]];
                }
            }

            List<CellPos> lstPath = CostCalc.GetShortestPathCanArrive(myPos, movePower, MinCell, false);
            SRet.Add(new moveOrder(myPos, lstPath));
            attackOrder AttackOrder = new attackOrder(myPos, EnemyCell);
            SRet.Add(AttackOrder);

            // Filtering runs before MoveAfterDeath, so the kill checks see the final AOE or
            // anger-skill orders and their damage.
            SRet = StrategyFilter(SRet);

            SRet = MoveAfterDeath(SRet, BattleHelper.GetArmyOnPos(myPos));

            return SRet;
        }
    }
}
