/*
 * Orders record one army's planned action in a battle, addressed by the army's cell rather than by
 * the army object. Each subclass works out its numbers once, in its constructor, by reading the
 * armies on the board at that moment: move cost, damage, counter damage, anger gains and besieging
 * friends. StrategyManager later reads them back to drive the animations, and Strategy reads them
 * to collect the armies and cells involved. Every lookup goes through BattleHelper.GetArmyOnPos,
 * so an order must be built while the board still shows the armies at the cells it names.
 * attackDataEx carries the extra attack results that travel with attack-like orders.
 */
using HOT.Battle.Calculator;
using HexCore;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace HOT.Battle
{
    /// <summary>
    /// Base of all orders. oType is what Strategy and StrategyManager switch on before casting to
    /// the subclass, so each subclass constructor has to set it.
    /// </summary>
    public class Order
    {
        public Order(CellPos actionArmy)
        {
            this.actionArmy = actionArmy;
        }

        public CellPos actionArmy { get; set; }
        public OrderType oType { get; set; }

        /// <summary>
        /// SerializeObject uses the object's runtime type with Json.NET. That means subclass public
        /// fields and properties appear in the log, as does moveOrder's private path marked
        /// JsonProperty, while attackDataEx.angers is left out by JsonIgnore.
        /// </summary>
        public string ToLog()
        {
            return JsonConvert.SerializeObject(this);
        }
        
    }

    public class moveOrder : Order
    {
        /// <summary>
        /// Holds only the cells after the start and excludes the army's own cell; it is private,
        /// but JsonProperty keeps it in ToLog output.
        /// </summary>
        [JsonProperty]
        private List<CellPos> path { get; set; }

        public int MoveCost { get; set; }


        public moveOrder(CellPos actionArmy, List<CellPos> path) : base(actionArmy)
        {
            this.path = path;
            this.oType = OrderType.otMove;
            // The cost is priced over the full route including the start cell, for the army
            // standing there now, and is fixed at construction, so later board changes do not
            // update it. path must not be null here, since GetPath(true) reads its Count.
            this.MoveCost = HOT.Battle.Calculator.CostCalc.GetPathCost(GetPath(true), BattleHelper.GetArmyOnPos(actionArmy));
        }

        /// <summary>
        /// With start true, returns a new list of actionArmy followed by path; for example,
        /// actionArmy A with path [B, C] gives [A, B, C]. With start false, returns the stored path
        /// list itself, so changing that list changes the order.
        /// </summary>
        public List<CellPos> GetPath(bool start = true)
        {
            if (!start)
            {
                return path;
            }

            List<CellPos> lst = new List<CellPos>();
            lst.Add(this.actionArmy);

            for (int i = 0; i < path.Count; i++)
            {
                lst.Add(path[i]);
            }

            return lst;
        }

        public int GetMoveCost()
        {
            return this.MoveCost;
        }

        /// <summary>
        /// Does not fall back to actionArmy: a move with a null or empty path reports CellPos.Zero
        /// rather than the cell the army stands on.
        /// </summary>
        public CellPos GetLastCell()
        {
            if (path != null && path.Count > 0)
            {
                return path[path.Count - 1];
            }
            return CellPos.Zero;
        }
    }


    /// <summary>
    /// Extra attack results handed to the attack animation alongside the damage numbers.
    /// </summary>
    public class attackDataEx
    {
        public int AttackArmyid;

        /// <summary>
        /// Filled from TacticsHelper.GetSinperCnt and read back through GetBesiege; aoeOrder sets
        /// it to null.
        /// </summary>
        public List<Army> friends;

        /// <summary>
        /// Left out of serialization, so anger gains never appear in ToLog output.
        /// </summary>
        [JsonIgnore]
        public List<AngerReturn> angers;

        public int AttackerHeal;

        /// <summary>
        /// Starts true and is overwritten by each attack-like constructor: attackOrder and
        /// AngerSkillOrder take it from CanFightBack, and aoeOrder sets false. The one exception is
        /// attackOrder's early return for an empty actor cell, which leaves it true.
        /// </summary>
        public bool HasFightBack = true;
    }
    public class BaseAttackOrder : Order
    {
        public BaseAttackOrder(CellPos actionArmy) : base(actionArmy)
        {

        }

        public CellPos enemy { get; set; }

        public int DamageToMe;

        public attackDataEx data;
    }
    /// <summary>
    /// Single-target attack whose damage, counter damage and anger are all fixed when it is built;
    /// StrategyManager plays it with one damage entry keyed by enemy.
    /// </summary>
    public class attackOrder : Order
    {
    public int Damage;

        public int DamageToMe;

    public attackDataEx data;

        /// <summary>
        /// A dm or dmtome of 0 means "calculate it"; any other value is taken as given. The counter
        /// damage passed in still goes through AdjustDamageToMe; an empty target cell gives none.
        /// </summary>
        public attackOrder(CellPos actionArmy, CellPos enemy, int dm = 0, int dmtome = 0) : base(actionArmy)
        {
            // data is created before the empty-actor check, so GetAngerAdd and GetBesiege return
            // null rather than throwing when no army stands on actionArmy.
            data = new attackDataEx();
            oType = OrderType.otAttack;
            this.enemy = enemy;
            Army attacker = BattleHelper.GetArmyOnPos(actionArmy);
            Army defender = BattleHelper.GetArmyOnPos(enemy);
            // With no army at actionArmy, Damage and DamageToMe stay 0 and anger and besieging
            // friends are never filled.
            if (attacker == null)
                return;
            data.AttackArmyid = attacker.ArmyId;
            data.HasFightBack = BattleHelper.CanFightBack(attacker);
            // Damage must be settled before the counter step, because AdjustDamageToMe compares it
            // with the defender's HP, and before CalcAnger, which passes it on.
            if (dm == 0)
                Damage = CalcDamage(attacker, defender);
            else
                Damage = dm;
            // HasFightBack comes from the attacker through CanFightBack; when it is false,
            // DamageToMe stays 0 whatever dmtome was passed.
            if (data.HasFightBack && defender != null)
            {
                if (dmtome == 0)
                    DamageToMe = CalcDamageToMe(attacker, defender);
                else
                    DamageToMe = AdjustDamageToMe(attacker, defender, dmtome);
            }

            CalcAnger(attacker, defender);
            data.friends = TacticsHelper.GetSinperCnt(attacker, defender);
        }

        public CellPos enemy { get; set; }

        public Army GetEnemy()
        {
            return BattleHelper.GetArmyOnPos(this.enemy);
        }

        /// <summary>
        /// Math.Round uses banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4. Setting damage
        /// here does not redo the counter cap or the anger gains worked out in the constructor.
        /// </summary>
        public void SetDamage(float dm)
        {
            Damage = (int)System.Math.Round(dm);
        }

        public void SetDamageToMe(float dmtome)
        {
            DamageToMe = (int)System.Math.Round(dmtome);
        }

        public int GetDamage()
        {
            return this.Damage;
        }
        public int GetDamageToMe()
        {
            return this.DamageToMe;
        }

        public List<AngerReturn> GetAngerAdd()
        {
            return this.data.angers;
        }

        public List<Army> GetBesiege()
        {
            return data.friends;
        }

        private int CalcDamage(Army attacker, Army defender)
        {
            return DamageCalc.GetAttackDamageInt(attacker, defender);
        }

        private int CalcDamageToMe(Army attacker, Army defender)
        {
            int DamageToMe = DamageCalc.GetAttackDamageToMeInt(defender);
            return AdjustDamageToMe(attacker, defender, DamageToMe);
        }

        /// <summary>
        /// If the exchange would kill both sides, the counter is cut so the attacker is left on 1
        /// HP. With an attacker on 50 HP, a defender on 30 HP, Damage 40 and a counter of 60, the
        /// counter becomes 49. When the defender survives, a lethal counter is kept as is.
        /// </summary>
        private int AdjustDamageToMe(Army attacker, Army defender, int dmtome)
        {
            int realDmToMe = dmtome;
            if (defender.CurHP <= Damage && attacker.CurHP <= realDmToMe)
                realDmToMe = attacker.CurHP - 1;
            return realDmToMe;
        }

        private void CalcAnger(Army attacker, Army defender)
        {
            // Builds one list from the attack itself, then adds one be-attacked entry for the
            // defender when there is one; it runs after Damage is final.
            data.angers = Hot.Battle.Calculator.AngerCalc.GetAttackAddAnger(attacker, defender, this.Damage);
            if (defender != null)
                data.angers.Add(Hot.Battle.Calculator.AngerCalc.GetBeAttackedAddAnger(defender));


        }
    }


    public class aoeOrder : Order
    {
        public CellPos enemy;

        public int DamageToMe;

        public List<CellPos> cells;

        public attackDataEx data;

        private Dictionary<CellPos, int> dicAOE;

        /// <summary>
        /// Hits every non-friendly army in lst, each with its own damage, and never takes a counter
        /// or records besieging friends. lst is changed in place: enemy is put at its front when
        /// missing. The cell count handed to the damage formula is that enlarged count, empty and
        /// friendly cells included; for example, three listed cells without enemy give 4.
        /// </summary>
        public aoeOrder(CellPos actionArmy, List<CellPos> lst, CellPos enemy) : base(actionArmy)
        {
            data = new attackDataEx();
            oType = OrderType.otAOE;
            this.enemy = enemy;
            cells = new List<CellPos>();

            Army attacker = BattleHelper.GetArmyOnPos(actionArmy);

            if (!lst.Contains(enemy))
            {
                lst.Insert(0, enemy);
            }
            dicAOE = new Dictionary<CellPos, int>();
            Army defender = null;
            for (int i = 0; i < lst.Count; i++)
            {
                defender = BattleHelper.GetArmyOnPos(lst[i]);
                if (defender == null)
                {
                    continue;
                }

                if (BattleHelper.IsFriendArmys(attacker, defender))
                {
                    continue;
                }

                this.cells.Add(lst[i]);

                // cells and dicAOE receive the same keys in the same order. A non-friendly
                // occupied cell listed twice would make Dictionary.Add throw, so lst must not
                // repeat one.
                dicAOE.Add(lst[i], CalcDamage(attacker, enemy, defender, lst.Count));
            }
            // An AOE never takes counter damage, whatever CanFightBack would say for the attacker.
            this.DamageToMe = 0;
            data.AttackArmyid = attacker.ArmyId;
            data.HasFightBack = false;
            CalcAnger();

            data.friends = null;
        }

        /// <summary>
        /// Cells that held no army, held a friend, or were never listed all read as 0.
        /// </summary>
        public int GetDamage(CellPos pos)
        {
            if (dicAOE.ContainsKey(pos))
            {
                return dicAOE[pos];
            }
            return 0;
        }

        public int GetDamageToMe()
        {
            return this.DamageToMe;
        }

        public List<AngerReturn> GetAngerAdd()
        {
            return this.data.angers;
        }

        private int CalcDamage(Army attacker, CellPos targerPos, Army defender, int cellCnt)
        {
            if (defender == null)
            {
                return 0;
            }
            // The formula's fractional result is rounded with banker's rounding, as in
            // attackOrder.SetDamage.
            return (int)System.Math.Round(HOT.Battle.Calculator.DamageCalc.GetAoeAttackDamage(attacker,targerPos, defender, cellCnt));
            
        }

        /// <summary>
        /// The attack gain uses the damage on the enemy cell, which is 0 when that cell held no
        /// non-friendly army. Each army in cells, checked again against the current board, then
        /// adds one be-attacked entry.
        /// </summary>
        private void CalcAnger()
        {
            Army attacker = BattleHelper.GetArmyOnPos(actionArmy);

            int dm = 0;
            if (dicAOE.ContainsKey(enemy))
            {
                dm = dicAOE[enemy];
            }
            List<AngerReturn> angers = Hot.Battle.Calculator.AngerCalc.GetAttackAddAnger(attacker, BattleHelper.GetArmyOnPos(enemy), dm);
            
            Army defender = null;
            for (int i = 0; i < cells.Count; i++)
            {
                defender = BattleHelper.GetArmyOnPos(cells[i]);
                if (defender == null)
                {
                    continue;
                }

                if (BattleHelper.IsFriendArmys(attacker, defender))
                {
                    continue;
                }

                angers.Add(Hot.Battle.Calculator.AngerCalc.GetBeAttackedAddAnger(defender));
            }
            data.angers = angers;

        }
    }

    public class AngerSkillOrder : Order
    {
        public CellPos enemy;

        public int DamageToMe;

        /// <summary>
        /// 伤害范围
        /// </summary>
        public List<CellPos> cells;

        /// <summary>
        /// 施放范围
        /// </summary>
        public List<CellPos> Range;

        public attackDataEx data;

        private Dictionary<CellPos, int> dicDamage;

        /// <summary>
        /// Like aoeOrder, it inserts enemy at the front of the caller's lst and damages each
        /// non-friendly army there. Unlike aoeOrder, it may take a counter from the army on enemy
        /// and keeps besieging friends. Range keeps every listed cell, empty and friendly ones
        /// included, as the casting area for the animation; cells keeps only the cells that were
        /// damaged.
        /// </summary>
        public AngerSkillOrder(CellPos actionArmy, List<CellPos> lst, CellPos enemy) : base(actionArmy)
        {
            data = new attackDataEx();
            oType = OrderType.otAngerSkill;
            this.enemy = enemy;
            cells = new List<CellPos>();
            Range = new List<CellPos>();

            Army attacker = BattleHelper.GetArmyOnPos(actionArmy);
            Army defender = BattleHelper.GetArmyOnPos(enemy);

            // Fires before any damage is worked out, so whatever this trigger changes on the
            // attacker is already in place for CalcDamage and the counter.
            BuffManager.Instance.TryTriggerBuff(attacker, null, BuffTriggerTime.energy_full_attack_before);

            if (!lst.Contains(enemy))
            {
                lst.Insert(0, enemy);
            }

            dicDamage = new Dictionary<CellPos, int>();
            Army tar = null;
            for (int i = 0; i < lst.Count; i++)
            {
                Range.Add(lst[i]);

                tar = BattleHelper.GetArmyOnPos(lst[i]);

                if (tar == null)
                {
                    continue;
                }

                if (BattleHelper.IsFriendArmys(attacker, tar))
                {
                    continue;
                }

                this.cells.Add(lst[i]);

                dicDamage.Add(lst[i], CalcDamage(attacker, tar, lst.Count));
            }

            data.AttackArmyid = attacker.ArmyId;
            data.HasFightBack = BattleHelper.CanFightBack(attacker);
            // The counter is computed after the damage loop because CalcDamageToMe reads the main
            // target's entry in dicDamage.
            if (data.HasFightBack)
            {
                DamageToMe = CalcDamageToMe(attacker, defender);
            }
            CalcAnger();

            data.friends = TacticsHelper.GetSinperCnt(attacker, defender);
        }

        public int GetDamage(CellPos pos)
        {
            if (dicDamage.ContainsKey(pos))
            {
                return dicDamage[pos];
            }
            return 0;
        }

        public int GetDamageToMe()
        {
            return this.DamageToMe;
        }

        public List<AngerReturn> GetAngerAdd()
        {
            return this.data.angers;
        }

        public List<Army> GetBesiege()
        {
            return data.friends;
        }

        private int CalcDamage(Army attacker, Army defender, int cellCnt)
        {
            if (defender == null)
            {
                return 0;
            }
            // The position passed to the formula is the enemy field rather than the cell being
            // hit, and the result is used as an int with no rounding here.
            return HOT.Battle.Calculator.DamageCalc.GetAngerSkillDamage(attacker, defender, enemy, cellCnt);
        }

        /// <summary>
        /// Applies the same both-die cap as attackOrder.AdjustDamageToMe, using the damage dealt to
        /// the defender's current cell. The indexer throws if that cell has no entry, so the army
        /// on enemy must be a non-friendly target standing at its CurPos.
        /// </summary>
        private int CalcDamageToMe(Army attacker, Army defender)
        {
            if (defender == null)
            {
                return 0;
            }
            int DamageToMe = DamageCalc.GetAttackDamageToMeInt(defender);
            if (defender.CurHP <= dicDamage[defender.CurPos] && attacker.CurHP <= DamageToMe)
                DamageToMe = attacker.CurHP - 1;
            return DamageToMe;
        }

        /// <summary>
        /// Unlike attackOrder and aoeOrder, the first gains come from GetSinperAddAnger, which
        /// takes no damage figure; each damaged army then adds one be-attacked entry.
        /// </summary>
        private void CalcAnger()
        {
            Army attacker = BattleHelper.GetArmyOnPos(actionArmy);

            List<AngerReturn> angers = Hot.Battle.Calculator.AngerCalc.GetSinperAddAnger(attacker, BattleHelper.GetArmyOnPos(enemy));

            Army defender = null;
            for (int i = 0; i < cells.Count; i++)
            {
                defender = BattleHelper.GetArmyOnPos(cells[i]);

                if (defender == null)
                {
                    continue;
                }

                if (BattleHelper.IsFriendArmys(attacker, defender))
                {
                    continue;
                }

                angers.Add(Hot.Battle.Calculator.AngerCalc.GetBeAttackedAddAnger(defender));
            }
            data.angers = angers;

        }
    }

    /// <summary>
    /// Carries only the actor cell; StrategyManager completes it at once without any animation.
    /// </summary>
    public class KeepOrder: Order
    {
        public KeepOrder(CellPos actionArmy) : base(actionArmy)
        {
            this.oType = OrderType.otKeep;
        }
    }
}
