/*
 * Plays strategies one order at a time. Each order is handed to its army's view controller, and
 * when the controller reports completion the order is removed from the strategy and the next one
 * starts, so orders within a strategy never overlap. Several strategies can run at once, each
 * keyed in strategyDic with the callback to fire once it is empty. Their blacklists are pooled so
 * callers can tell whether an army is busy.
 */
using HexCore;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HOT.Battle
{
    public class StrategyManager
    {
        /// <summary>
        /// Keys compare by reference, since Strategy does not override equality, so adding the same
        /// Strategy twice throws from Dictionary.Add.
        /// </summary>
        private Dictionary<Strategy, Action> strategyDic = new Dictionary<Strategy, Action>();

        public static StrategyManager Instance = new StrategyManager();

        public StrategyManager()
        {

        }

        /// <summary>
        /// Execution starts inside this call; a strategy with no orders is removed and its callback
        /// fired before AddStrategy returns.
        /// </summary>
        public void AddStrategy(Strategy strategy, Action onCompelete)
        {
            strategyDic.Add(strategy, onCompelete);
            LogHelper.Log(string.Format("新增策略，数量={0}",strategyDic.Count));
            ExecuteStrategy(strategy);
        }

        public bool HasStrategyLeft()
        {
            return strategyDic.Count > 0;
        }

        /// <summary>
        /// 判断目标兵是否在所有正在进行的策略的黑名单中
        /// </summary>
        /// <param name="army"></param>
        /// <returns></returns>
        public bool IsInBlackLst(Army army)
        {
            // The pooled list is rebuilt on every call from the snapshots each running strategy
            // took with CreateBlackList.
            List<Army> lst = GetAllBlackLst();
            return lst.Contains(army);
        }

        public void Clear()
        {
            this.strategyDic.Clear();
        }

        private List<Army> GetAllBlackLst()
        {
            List<Army> all = new List<Army>();
            List<Strategy> lstkeys = strategyDic.Keys.ToList();
            List<Army> lst;
            for (int i = 0; i < lstkeys.Count; i++)
            {
                lst = lstkeys[i].GetBlackList();
                if(lst != null)
                {
                    for (int j = 0; j < lst.Count; j++)
                    {

                        if (!all.Contains(lst[j]))
                        {
                            all.Add(lst[j]);
                        }
                    }
                }
            }
            return all;
        }

        /// <summary>
        /// Recursion drives the sequence: the completion lambda removes the finished order from the
        /// strategy's own list and calls back in. The call that finds the list empty removes the
        /// strategy and fires its callback. The last order's controller therefore gets
        /// OnStrategyCompelete before the strategy's callback runs.
        /// </summary>
        private void ExecuteStrategy(Strategy strategy)
        {
            List<Order> orderLst = strategy.GetOrders();
            if(orderLst != null && orderLst.Count > 0)
            {
                Order o = orderLst[0];
                this.ExecuteOrder(o, (ArmyCtrlBhr armyCtrl) => {
                    orderLst.Remove(o);
                    if (orderLst.Count == 0)
                    {
                        OnStrategyCompelete(armyCtrl);
                    }
                    this.ExecuteStrategy(strategy);
                });
            }
            else
            {
                if (strategyDic.ContainsKey(strategy))
                {
                    Action action = strategyDic[strategy];
                    // The entry is removed before the callback, so the callback can add a new
                    // strategy and HasStrategyLeft no longer counts this one.
                    strategyDic.Remove(strategy);
                    LogHelper.Log(string.Format("移除策略，数量{0}", strategyDic.Count));
                    action?.Invoke();
                }
            }
        }

        /// <summary>
        /// Every branch must end in onCompelete, directly or through the controller, or the
        /// strategy stalls and stays in strategyDic. A missing controller completes at once with
        /// null.
        /// </summary>
        private void ExecuteOrder(Order order, Action<ArmyCtrlBhr> onCompelete)
        {
            ArmyCtrlBhr armyCtrl = BattleHelper.DisplayMngr.Armys.GetArmy(order.actionArmy);
            if(null == armyCtrl)
            {
                onCompelete?.Invoke(armyCtrl);
                return;
            }
            switch (order.oType)
            {
                case OrderType.otMove:
                {
                    moveOrder mo = order as moveOrder;
                        List<CellPos> path = mo.GetPath(true);
                    // Needs the start cell plus at least one more; a shorter path or a missing
                    // move controller completes at once without moving.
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
                case OrderType.otAttack:
                    {
                        attackOrder ao = order as attackOrder;

                        if(null != armyCtrl.AttackCtrl)
                        {
                            // One entry keyed by enemy, passed along with the counter damage,
                            // anger gains and besieging friends from the order.
                            Dictionary<CellPos, int> dicDMG = new Dictionary<CellPos, int>();
                            dicDMG.Add(ao.enemy, ao.GetDamage());
                            armyCtrl.AttackCtrl.StartAttack(dicDMG, ao.GetAngerAdd(), ao.enemy, ao.GetDamageToMe(), null, false,ao.data.AttackerHeal, ao.GetBesiege(), onCompelete);
                        }
                        else
                        {
                            onCompelete?.Invoke(armyCtrl);
                        }
                    }
                    break;
                case OrderType.otKeep:
                    {
                        KeepOrder ko = order as KeepOrder;
                        onCompelete?.Invoke(armyCtrl);
                    }
                    break;
                case OrderType.otAOE:
                    {
                        aoeOrder ao = order as aoeOrder;

                        if (null != armyCtrl.AttackCtrl)
                        {
                            Dictionary<CellPos, int> dicDMG = new Dictionary<CellPos, int>();
                            for (int i = 0; i < ao.cells.Count; i++)
                            {
                                dicDMG.Add(ao.cells[i], ao.GetDamage(ao.cells[i]));
                            }
                            // An AOE passes no casting range, false and no besieging friends,
                            // unlike the anger skill below, which passes Range and true.
                            armyCtrl.AttackCtrl.StartAttack(dicDMG, ao.GetAngerAdd(), ao.enemy, ao.GetDamageToMe(), null, false, ao.data.AttackerHeal, null, onCompelete);
                        }
                        else
                        {
                            onCompelete?.Invoke(armyCtrl);
                        }
                    }
                    break;
                case OrderType.otAngerSkill:
                    {
                        AngerSkillOrder ao = order as AngerSkillOrder;

                        if (null != armyCtrl.AttackCtrl)
                        {

                            Dictionary<CellPos, int> dicDMG = new Dictionary<CellPos, int>();
                            for (int i = 0; i < ao.cells.Count; i++)
                            {
                                dicDMG.Add(ao.cells[i], ao.GetDamage(ao.cells[i]));
                            }
                            armyCtrl.AttackCtrl.StartAttack(dicDMG, ao.GetAngerAdd(), ao.enemy, ao.GetDamageToMe(), ao.Range, true, ao.data.AttackerHeal, ao.GetBesiege(), onCompelete);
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

        private void OnStrategyCompelete(ArmyCtrlBhr armyCtrl)
        {
            // Skipped for a missing, dataless or dead army.
            if(null == armyCtrl || armyCtrl.Data == null || armyCtrl.Data.CurHP == 0)
            {
                return;
            }

            // An army that can no longer act plays its defence animation, and a red one also gets
            // SetArmyState(1).
            if (!armyCtrl.Data.CanAct())
            {
                armyCtrl.AnimPlayer.DoDefence();
                if(armyCtrl.Camp == LordDCamp.Red)
                {
                    armyCtrl.SetArmyState(1);
                }
            }
        }
    }
}
