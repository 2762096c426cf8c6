/*
 * Runs queued strategies, each a list of orders played out one at a time by unit controllers, and
 * lets strategies that touch different positions run at the same time. AddStrategy puts a strategy
 * in the waiting list with its completion callback and calls TryExecuteStrategy. That method
 * starts each waiting strategy that passes ConflictCheck against earlier waiting strategies and
 * all running ones. ExecuteStrategy runs the first order, removes it in the order's completion
 * callback and calls itself again. When the orders run out, it drops the strategy, invokes its
 * callback and tries the waiting list again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using HOT.Common;
using System;
using HexCore;

namespace HOT.Battle
{
    public class StrategyMgr
    {
        /// <summary>
        /// Maps each waiting or running strategy to its completion callback. Entries are removed
        /// only on completion or by Clear.
        /// </summary>
        Dictionary<Strategy, Action<Strategy>> strategyDic = new Dictionary<Strategy, Action<Strategy>>();
        /// <summary>
        /// Strategies not yet started, in arrival order; earlier entries take priority in
        /// ConflictCheck.
        /// </summary>
        List<Strategy> waitingLst = new List<Strategy>();
        List<Strategy> runningLst = new List<Strategy>();
        public StrategyMgr()
        {

        }

        /// <summary>
        /// 增加策略
        /// </summary>
        /// <param name="strategy"></param>
        public void AddStrategy(Strategy strategy, Action<Strategy> onCompelete)
        {
            // Dictionary.Add throws if the same strategy instance is added while it is still
            // pending.
            waitingLst.Add(strategy);
            strategyDic.Add(strategy, onCompelete);
            LogHelper.Log(string.Format("新增策略，数量={0}", strategyDic.Count));
            TryExecuteStrategy();
        }

        /// <summary>
        /// 是否还有策略剩余
        /// </summary>
        /// <returns></returns>
        public bool HasStrategyLeft()
        {
            // True while any strategy is waiting or running, because both kinds stay in the
            // dictionary until they complete.
            return strategyDic.Count > 0;
        }

        public void Clear()
        {
            // Drops everything without invoking callbacks. Orders already playing still call back
            // into ExecuteStrategy and continue through any remaining orders. At the end, no
            // dictionary entry is found, so no callback runs.
            waitingLst.Clear();
            runningLst.Clear();
            strategyDic.Clear();
        }


        /// <summary>
        /// 执行策略
        /// </summary>
        /// <param name="strategy"></param>
        void ExecuteStrategy(Strategy strategy)
        {
            // Each order's completion removes it from orderLst and then calls ExecuteStrategy
            // again, which reads GetOrders afresh and runs its first entry.
            var orderLst = strategy.GetOrders();
            if (orderLst != null && orderLst.Count > 0)
            {
                var order = orderLst[0];
                ExecuteOrder(order, (armyCtrl) =>
                {
                    orderLst.Remove(order);
                    // When the last order finishes, the acting unit's end-of-action handling runs
                    // before the recursive call takes the completion path.
                    if (orderLst.Count == 0)
                    {
                        OnStrategyCompelete(armyCtrl);
                    }
                    ExecuteStrategy(strategy);//执行下一个命令
                });
            }
            else//所有命令都已经执行完
            {
                // The key check stops a strategy removed by Clear from firing its callback.
                if (strategyDic.ContainsKey(strategy))
                {
                    var callBack = strategyDic[strategy];
                    // The strategy leaves runningLst before TryExecuteStrategy runs, so the
                    // positions it held no longer block waiting strategies.
                    runningLst.Remove(strategy);
                    strategyDic.Remove(strategy);
                    LogHelper.Log(string.Format("移除策略，数量{0}", strategyDic.Count));
                    callBack?.Invoke(strategy);
                    TryExecuteStrategy();
                }
            }
        }

        void ExecuteOrder(Order order, Action<ArmyCtrlBhr> onCompelete)
        {
            // Every branch either calls onCompelete itself or passes it to a controller that is
            // handed the task of calling it; without that call the strategy never advances. A
            // missing unit controller completes at once with null.
            var armyCtrl = BattleHelper.DisplayMngr.Armys.GetArmy(order.actionArmy);
            if (null == armyCtrl)
            {
                onCompelete?.Invoke(armyCtrl);
                return;
            }
            switch (order.oType)
            {
                case OrderType.otMove://移动
                    {
                        var move = order as moveOrder;
                        var path = move.GetPath(true);
                        // A path needs at least two cells to produce a move. A shorter or null
                        // path, or a unit without a move controller, completes immediately.
                        if (path != null && path.Count >= 2 && null != armyCtrl.MoveCtrl)
                        {
                            armyCtrl.MoveCtrl.StartMove(path, onCompelete);
                        }
                        else
                        {
                            onCompelete?.Invoke(armyCtrl);
                        }
                    }
                    break;
                case OrderType.otAttack://攻击
                    {
                        var atk = order as attackOrder;
                        if (null != armyCtrl.AttackCtrl)
                        {
                            // Single target: the damage map has one entry, keyed by the enemy
                            // cell.
                            var dic = new Dictionary<CellPos, int>();
                            dic.Add(atk.enemy, atk.GetDamage());
                            armyCtrl.AttackCtrl.StartAttack(dic, atk.GetAngerAdd(), atk.enemy, atk.GetDamageToMe(), null, false, atk.data.AttackerHeal, atk.GetBesiege(), onCompelete);
                        }
                        else
                        {
                            onCompelete?.Invoke(armyCtrl);
                        }
                    }
                    break;
                // Keeping position plays nothing and completes immediately.
                case OrderType.otKeep://驻守
                    {
                        var keep = order as KeepOrder;
                        onCompelete?.Invoke(armyCtrl);
                    }
                    break;
                case OrderType.otAOE:
                    {
                        var atk = order as aoeOrder;
                        if (null != armyCtrl.AttackCtrl)
                        {
                            var dic = new Dictionary<CellPos, int>();
                            // One damage entry per affected cell. Dictionary.Add throws if cells
                            // lists the same position twice.
                            for (int i = 0; i < atk.cells.Count; i++)
                            {
                                dic.Add(atk.cells[i], atk.GetDamage(atk.cells[i]));
                            }
                            armyCtrl.AttackCtrl.StartAttack(dic, atk.GetAngerAdd(), atk.enemy, atk.GetDamageToMe(), null, false, atk.data.AttackerHeal, null, onCompelete);
                        }
                        else
                        {
                            onCompelete?.Invoke(armyCtrl);
                        }
                    }
                    break;
                case OrderType.otAngerSkill:
                    {
                        var atk = order as AngerSkillOrder;
                        if (null != armyCtrl.AttackCtrl)
                        {
                            var dic = new Dictionary<CellPos, int>();
                            for (int i = 0; i < atk.cells.Count; i++)
                            {
                                dic.Add(atk.cells[i], atk.GetDamage(atk.cells[i]));
                            }
                            // Unlike the AOE case, this passes the skill Range, true for the
                            // boolean flag, and the besiege value.
                            armyCtrl.AttackCtrl.StartAttack(dic, atk.GetAngerAdd(), atk.enemy, atk.GetDamageToMe(), atk.Range, true, atk.data.AttackerHeal, atk.GetBesiege(), onCompelete);
                        }
                        else
                        {
                            onCompelete?.Invoke(armyCtrl);
                        }
                    }
                    break;
                default:
                    onCompelete?.Invoke(armyCtrl);
                    break;
            }
        }


        void OnStrategyCompelete(ArmyCtrlBhr armyCtrl)
        {
            // Missing units, or units at 0 HP, get no end-of-action handling.
            if (null == armyCtrl || armyCtrl.Data == null || armyCtrl.Data.CurHP == 0)
            {
                return;
            }
            // A unit that can no longer act plays its defence animation, and only Red-camp units
            // also get SetArmyState(1).
            if (!armyCtrl.Data.CanAct())
            {
                armyCtrl.AnimPlayer.DoDefence();
                if (armyCtrl.Camp == LordDCamp.Red)
                {
                    armyCtrl.SetArmyState(1);
                }
            }
        }


        /// <summary>
        /// 冲突检测（检测策略自己的位置是否会和等待和执行中冲突）
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        bool ConflictCheck(Strategy s)
        {
            // A strategy conflicts if any of its relative positions equals one held by an earlier
            // waiting strategy or by any running strategy.
            var MyPos = s.GetAllRelativePos();

            //等待列表检测冲突
            for (int i = 0; i < waitingLst.Count; i++)
            {
                // Only strategies ahead of s in the waiting list are checked, so the oldest
                // waiting strategy can be blocked only by running ones. Example: A and B are
                // waiting in that order, share a cell, and nothing is running. A passes, starts
                // and moves to the running list, and B then conflicts with A there.
                if (waitingLst[i] == s)
                {
                    break;
                }
                var waitTarPos = waitingLst[i].GetAllRelativePos();
                var ret = MyPos.Where(a => waitTarPos.Exists(b => a.Equals(b))).ToList();
                if (ret != null && ret.Count > 0)
                {
                    return false;
                }
            }
            //执行列表检测冲突
            for (int i = 0; i < runningLst.Count; i++)
            {
                var waitTarPos = runningLst[i].GetAllRelativePos();

                var ret = MyPos.Where(a => waitTarPos.Exists(b => a.Equals(b))).ToList();
                if (ret != null && ret.Count > 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 尝试执行策略
        /// </summary>
        void TryExecuteStrategy()
        {
            // A started strategy leaves waitingLst, so i is decremented to revisit the index that
            // now holds the next strategy.
            for (int i = 0; i < waitingLst.Count; i++)
            {
                var strategy = waitingLst[i];
                if (ConflictCheck(strategy))
                {
                    runningLst.Add(strategy);
                    waitingLst.Remove(strategy);
                    ExecuteStrategy(strategy);
                    i--;
                }
            }
        }

        /// <summary>
        /// Shared instance, created when the type is initialised.
        /// </summary>
        public static StrategyMgr Instance = new StrategyMgr();
    }
}
