/*
 * Holds an ordered batch of orders that StrategyManager runs as one unit, consuming the order list
 * as each order finishes. CreateBlackList snapshots, from the board at call time, the armies and
 * cells the batch involves, so other code can keep clear of them while it plays. Both snapshots
 * stay empty until it is called, and later changes to the order list do not update them. The token
 * is a fresh Guid per instance; data and gamepoint are only stored here.
 */
using HexCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HOT.Battle
{
    public class Strategy
    {
        public Guid token;
        public object data;
        public bool gamepoint;
        private List<Army> BlackList;
        private List<CellPos> RelativeLst;

        public Strategy()
        {
            token = Guid.NewGuid();
            actionOrder = new List<Order>();
            BlackList = new List<Army>();
            RelativeLst = new List<CellPos>();
            data = null;
            gamepoint = false;
        }

        /// <summary>
        /// StrategyManager removes orders from this same list as they finish, so it is empty once
        /// the strategy has run.
        /// </summary>
        public List<Order> actionOrder { get; set; }


        public List<Order> GetOrders()
        {
            return this.actionOrder;
        }

        public Order GetLast()
        {
            if (this.actionOrder.Count > 0)
            {
                return this.actionOrder[this.actionOrder.Count - 1];
            }
            return null;
        }

        public void Add(Order order)
        {
            this.actionOrder.Add(order);
        }

        public void Clear()
        {
            this.actionOrder.Clear();
        }

        /// <summary>
        /// Appends s's order objects themselves, not copies, in their order, after any orders
        /// already here.
        /// </summary>
        public void Combine(Strategy s)
        {
            for (int i = 0; i < s.actionOrder.Count; i++)
            {
                this.Add(s.actionOrder[i]);
            }
        }

        /// <summary>
        /// The clone gets a new token and a new list that shares the Order objects. It does not
        /// carry over data, gamepoint or the snapshots, and running it empties only the clone's
        /// list.
        /// </summary>
        public Strategy Clone()
        {
            Strategy s = new Strategy();
            s.Combine(this);
            return s;
        }

        /// <summary>
        /// Each order is written through Order.ToLog, so the fields of its actual subclass appear.
        /// </summary>
        public string ToLog()
        {
            string str = string.Empty;
            str = "-----打印策略内容-----\r\n";
            str += string.Format("token={0}\r\n", token.ToString());
            for (int i = 0; i < actionOrder.Count; i++)
            {
                str += "\r\n";
                str += actionOrder[i].ToLog();
                str += "\r\n";
            }
            str += "-----打印策略内容结束-----\r\n";
            return str;
        }

        public List<Army> GetBlackList()
        {
            return BlackList;
        }

        public List<CellPos> GetAllRelativePos()
        {
            return RelativeLst;
        }

        /// <summary>
        /// Must be called once all orders are added and while the armies still stand at the cells
        /// the orders name, since both lists are built by looking up armies by cell now.
        /// </summary>
        public void CreateBlackList()
        {
            BlackList = GetAllRelativeArmy(true, true);
            RelativeLst = _GetAllRelativePos();
        }

        /// <summary>
        /// Actors and enemy-side armies are added once each, but besieging friends from GetBesiege
        /// are appended without that check, so one army can appear more than once. Move and keep
        /// orders add only their actor. An attack adds the army on enemy, while AOE and anger-skill
        /// orders add the armies found on their damaged cells.
        /// </summary>
        private List<Army> GetAllRelativeArmy(bool includeattacker, bool includedefender)
        {
            List<Army> lst = new List<Army>();
            List<Army> friends = null;
            List<CellPos> ranges = null;
            Army arm = null;

            for (int i = 0; i < actionOrder.Count; i++) 
             {
                if (includeattacker)
                {
                    arm = BattleHelper.GetArmyOnPos(actionOrder[i].actionArmy);
                    if(arm != null && !lst.Contains(arm))
                    {
                        lst.Add(arm);
                    }
                    if (actionOrder[i].oType == OrderType.otAttack)
                    {
                        friends = (actionOrder[i] as attackOrder).GetBesiege();
                    }
                    else if (actionOrder[i].oType == OrderType.otAngerSkill)
                    {
                        friends = (actionOrder[i] as AngerSkillOrder).GetBesiege();
                    }
                    else
                    {
                        friends = null;
                    }
                    if (friends != null)
                    {
                        for (int j = 0; j < friends.Count; j++)
                        {
                             lst.Add(friends[j]);
                        }
                    }
                }
                if (includedefender)
                {
                    if (actionOrder[i].oType == OrderType.otAttack)
                    {
                        arm = BattleHelper.GetArmyOnPos((actionOrder[i] as attackOrder).enemy);
                        if (arm != null && !lst.Contains(arm))
                        {
                            lst.Add(arm);
                        }
                    }
                    else if (actionOrder[i].oType == OrderType.otAOE)
                    {
                        ranges = (actionOrder[i] as aoeOrder).cells;
                    }
                    else if (actionOrder[i].oType == OrderType.otAngerSkill)
                    {
                        ranges = (actionOrder[i] as AngerSkillOrder).cells;
                    }
                    else
                    {
                        ranges = null;
                    }
                    if (ranges != null)
                    {
                        for (int j = 0; j < ranges.Count; j++)
                        {
                            arm = BattleHelper.GetArmyOnPos(ranges[j]);
                            if (arm != null && !lst.Contains(arm))
                            {
                                lst.Add(arm);
                            }
                        }
                    }
                }
            }
            return lst;
        }

        /// <summary>
        /// Positions are listed with repeats. A move adds its start and end cells; with an empty
        /// path both are the actor's cell, since GetPath(true) always begins with it. Besieging
        /// friends contribute the CurPos they hold now, and keep orders add nothing.
        /// </summary>
        private List<CellPos> _GetAllRelativePos()
        {
            List<CellPos> lst = new List<CellPos>();
            for (int i = 0; i < actionOrder.Count; i++)
            {
                Order o = this.actionOrder[i];
                if(o.oType == OrderType.otMove)
                {
                    moveOrder mo = o as moveOrder;
                    List<CellPos> path = mo.GetPath(true);
                    if (path != null && path.Count > 0)
                    {
                        lst.Add(path[0]);//起点，会导致对方无法穿越
                        lst.Add(path[path.Count - 1]);//终点
                    }
                }
                else if (o.oType == OrderType.otAttack)
                {
                    attackOrder ao = o as attackOrder;
                    lst.Add(ao.actionArmy);//不导致对方无法穿越
                    lst.Add(ao.enemy);
                    List<Army> friends = ao.GetBesiege();
                    if (friends != null && friends.Count > 0)
                    {
                        for (int j = 0; j < friends.Count; j++)
                        {
                            Army tar = friends[j];
                            if (tar != null)
                            {
                                lst.Add(tar.CurPos);
                            }
                        }
                    }
                    
                }
                else if (o.oType == OrderType.otAOE)
                {
                    aoeOrder ao = o as aoeOrder;
                    lst.Add(ao.actionArmy);
                    if (ao.cells != null && ao.cells.Count > 0)
                    {
                        for (int j = 0; j < ao.cells.Count; j++)
                        {
                            lst.Add(ao.cells[j]);//会导致对方无法穿越
                        }
                    }
                }
                else if (o.oType == OrderType.otAngerSkill)
                {
                    AngerSkillOrder angerO = o as AngerSkillOrder;
                    lst.Add(angerO.actionArmy);
                    if (angerO.cells != null && angerO.cells.Count > 0)
                    {
                        for (int j = 0; j < angerO.cells.Count; j++)
                        {
                            lst.Add(angerO.cells[j]);//会导致对方无法穿越
                        }
                    }
                    List<Army> friends = angerO.GetBesiege();
                    if (friends != null && friends.Count > 0)
                    {
                        for (int j = 0; j < friends.Count; j++)
                        {
                            Army tar = friends[j];
                            if (tar != null)
                            {
                                lst.Add(tar.CurPos);
                            }
                        }
                    }

                }
            }
            return lst;
        }
    }
}
