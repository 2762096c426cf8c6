/*
 * Drives one battle by keeping game state in a data manager and visuals in a display, and updating
 * both for each step. Init must run first: it hands the grid, touch input, army views and effects
 * to the display and hooks player vision changes to OnPlayerVisionChanged. Editor helpers and
 * deployment create or remove armies under the NPC or player lord and mirror them on screen.
 * During play ExecuteStrategy applies a strategy's orders one by one to the data, where moves,
 * attacks, area and anger attacks apply damage, energy and buffs, then queues the strategy for
 * display. SwitchRound and DealBuff_RoundEnd handle round boundaries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HOT.Config;
using HOT.Data;
using HOT.Battle.Calculator;
using Newtonsoft.Json;
using HexCore;

namespace HOT.Battle
{
    //////////////////////////////////////////////////////////////////////////
    // Battle逻辑
    //////////////////////////////////////////////////////////////////////////
    public class Battle
    {
        /// <summary>
        /// Holds the map, lords, battle data, round manager and damage statistics used by the steps
        /// below.
        /// </summary>
        public IDataManager DataMngr;
        /// <summary>
        /// Its Grid, GridEvent, Armys and Effects are assigned only in Init, so map, army and
        /// effect display calls depend on Init having run.
        /// </summary>
        public IDisplay DisplayMngr;

        public Battle()
        {
            DataMngr = new DataManager();
            DisplayMngr = new BattleDisplay();
        }

        /// <summary>
        /// Strategy playback and visuals are torn down before the data they refer to.
        /// </summary>
        public void Destroy()
        {
            StrategyMgr.Instance.Clear();
            DisplayMngr.Clear();
            DataMngr.Destroy();
        }

        public void Init(HexGrid grid, HexTouch touch, MapArmy armys, MapEffect effects)
        {
            DisplayMngr.Grid = grid;
            DisplayMngr.GridEvent = touch;
            DisplayMngr.Armys = armys;
            DisplayMngr.Effects = effects;

            // Assignment replaces any earlier handler, so calling Init again still leaves a single
            // callback.
            DataMngr.LordMngr.GetLordPlayer().VisionMngr.OnVisionChanged = OnPlayerVisionChanged;
        }

        public void CreateMap(string mapid, int row, int col)
        {
            // The display grid is passed in, so Init must have been called first.
            DataMngr.MapMngr.CreateMap(mapid, row, col, DisplayMngr.Grid);
        }

        public void ShowMap()
        {
            // Only the map stored under the key "default" is shown; if there is none, nothing
            // happens.
            var map = DataMngr.MapMngr.GetMap("default");
            if (map != null)
            {
                map.SetGrid(DisplayMngr.Grid);
                map.RefreshGrid();
            }
        }

        public void ShowArmy()
        {
            var lordlst = DataMngr.LordMngr.GetAllLords();
            for (int i = 0; i < lordlst.Count; i++)
            {
                var lord = lordlst[i];
                var armylst = lord.ArmyMngr.GetArmyList();
                for (int j = 0; j < armylst.Count; j++)
                {
                    var a = armylst[j];
                    // Each army is added to the display tagged with its owning lord's camp.
                    DisplayMngr.Armys.AddArmy(a, lord.Camp);
                }
            }
        }

        public void ShowBattleData()
        {
            // 出生区域特效
            var lst = DataMngr.BatData.BirthCells;
            for (int i = 0; i < lst.Count; i++)
            {
                DisplayMngr.Effects.AddBornEffect(lst[i]);
            }
        }

        public void SetGridEvent(int mode)
        {
            // The int is cast straight to ClickSensity, so mode must match one of that enum's
            // values.
            DisplayMngr.GridEvent.SetSensity((ClickSensity)mode);
        }

        public void Clear()
        {
            DataMngr.Clear();
            DisplayMngr.Clear();
        }

        /// <summary>
        /// Editor helper; the unit is always created under the NPC lord, so the occupancy check
        /// uses that lord too, and the camp only picks how the unit is shown.
        /// </summary>
        public Army AddArmy_edt(CellPos pos, int armyid, int camp)
        {
            if (DataMngr.LordMngr.GetLordNPC().ArmyMngr.IsArmyOnPos(pos))
                return null;
            var army = DataMngr.LordMngr.GetLordNPC().ArmyMngr.CreateArmy(pos, armyid);
            // An armyid of 11 also records this cell as the battle's CastlePos.
            if (armyid == 11)
                DataMngr.BatData.CastlePos = pos;
            DisplayMngr.Armys.AddArmy(army, camp);

            return army;
        }

        public void RemoveArmy_edt(CellPos pos, int camp)
        {
            // Only the NPC lord's armies are checked and removed, matching AddArmy_edt.
            if (!DataMngr.LordMngr.GetLordNPC().ArmyMngr.IsArmyOnPos(pos))
                return;
            DataMngr.LordMngr.GetLordNPC().ArmyMngr.RemoveArmy(pos);
            // If the removed unit stood on the recorded castle cell, CastlePos is reset to
            // CellPos.Zero so it no longer points at an empty cell.
            if (DataMngr.BatData.CastlePos == pos)
                DataMngr.BatData.CastlePos = CellPos.Zero;
            BattleHelper.DisplayMngr.Armys.KillArmy(pos, false);
        }

        public void AddBirthPos_edt(CellPos pos)
        {
            DataMngr.BatData.AddBirth(pos);
            DisplayMngr.Effects.AddBornEffect(pos);
        }

        public void RemoveBirthPos_edt(CellPos pos)
        {
            DataMngr.BatData.RemoveBirth(pos);
            DisplayMngr.Effects.RemoveBornEffect(pos);
        }


        ///////////////////////////////////////////////////////
        // 部署
        ///////////////////////////////////////////////////////

        public void PrepareForPlace(List<PlayerArmy> lst)
        {
            var batinfo = ConfigMgr.Instance.GetLevel(DataMngr.BatData.BattleID);
            // When the level's information_type is 2, the birth cells are added to the player's
            // vision during deployment.
            if (batinfo != null && batinfo.information_type == 2)
                DataMngr.LordMngr.GetLordPlayer().VisionMngr.AppendVision(DataMngr.BatData.BirthCells);
        }

        public bool CanPlaceArmy()
        {
            var batinfo = ConfigMgr.Instance.GetLevel(DataMngr.BatData.BattleID);
            var lord = DataMngr.LordMngr.GetLordPlayer();
            // Example: army_num 5 with 4 placed returns true; with 5 placed it returns false.
            return lord.ArmyMngr.GetArmyCount() < batinfo.army_num;
        }

        public void PlaceArmy(CellPos index, int armyid, int level)
        {
            var lord = DataMngr.LordMngr.GetLordPlayer();
            var army = lord.ArmyMngr.CreateArmy(index, armyid);
            // Replaces the default level 20 set by CreateArmy; player units are always shown as
            // LordDCamp.Red.
            army.CurLevel = level;
            DisplayMngr.Armys.AddArmy(army, LordDCamp.Red);
        }

        public void UnPlaceArmy(Army army)
        {
            var lord = DataMngr.LordMngr.GetLordPlayer();
            // The data army is removed from the player lord and destroyed, then its view is
            // cleared at its cell and a smoke effect is shown there.
            lord.ArmyMngr.KillArmy(army);
            DisplayMngr.Armys.KillArmy(army.CurPos, false);
            DisplayMngr.Grid.ShowSmokeBombEffect(army.CurPos);
        }

        ///////////////////////////////////////////////////////
        // 主逻辑
        ///////////////////////////////////////////////////////

        public void SetArmySelected(Army army, bool showattack = true)
        {
            // Earlier highlights are cleared first, so only one army's selection is shown at a
            // time.
            ClearArmySelected();
            if (army != null)
            {
                // 兵特效
                BattleHelper.DisplayMngr.Effects.SetEffectSelected(army.CurPos);

                // An army that cannot act still gets the selection marker but no range or attack
                // highlights.
                if (!army.CanAct())
                    return;

                // 行动范围特效
                List<CellPos> lst = null;
                // attack_type 0 takes the reachable cells around the army, passing whether it can
                // attack; any other type takes every cell reachable with the remaining motion.
                if (army.FightInfo.attack_type == 0)
                    lst = CostCalc.GetNearArmyActRange(army, army.CurMotion, army.CanAttack());
                else
                    lst = CostCalc.GetAllCanArriveCell(army.CurPos, army.CurMotion, true);

                // Towers show the band of cells from min_range to max_range around their own cell
                // in red, in place of the yellow movement area.
                bool on_my_cell = army.ArmyInfo.army_type == (int)eArmyType.atTower;

                if (on_my_cell)
                {
                    List<CellPos> sourcelst = HexHelper.GetAllCellsBetweenDistance(army.CurPos,
                        army.FightInfo.min_range, army.FightInfo.max_range, DataMngr.MapMngr.GetMap("default"), true);
                    BattleHelper.DisplayMngr.Grid.ShowCellEdge(sourcelst, Color.red);
                }
                else
                {
                    BattleHelper.DisplayMngr.Grid.ShowCellEdge(lst, Color.yellow);
                }
                // 攻击敌军特效
                if (showattack && army.CanAttack())
                {
                    List<CellPos> attklst = null;
                    if (army.FightInfo.attack_type == 0)
                    {
                        // For attack_type 0 the targets are the enemies inside the cells computed
                        // above, so they depend on that same range list.
                        attklst = BattleHelper.GetEnemyInCells(lst, army);
                    }
                    else
                    {
                        // Other attack types list every enemy reachable with current motion within
                        // min_range to max_range.
                        List<Army> enemylst = CostCalc.AllCanAttackArmy(army.CurPos, army.CurMotion,
                                army.FightInfo.max_range, army.FightInfo.min_range);
                        attklst = BattleHelper.ArmyListToCellList(enemylst);
                    }

                    // Only the scout gets lonely-army text; for every other army null is passed.
                    List<CellPos> lonelys = army.ArmyId == CArmyID.aidScout ? BattleHelper.GetLonelyArmyPos(army.CurPos, attklst) : null;
                    BattleHelper.DisplayMngr.Armys.ShowLonelyArmyTxt(lonelys);
                    BattleHelper.DisplayMngr.Grid.ShowDoubleSwordEffect(attklst);
                }
            }
        }

        public void SetArmySelected_Enemy(Army army)
        {
            // Enemy selection shows only the marker, with no range or attack hints.
            ClearArmySelected();
            if (army != null)
            {
                // 兵特效
                BattleHelper.DisplayMngr.Effects.SetEffectSelected(army.CurPos);
            }
        }

        public void ClearArmySelected()
        {
            BattleHelper.DisplayMngr.Grid.ClearCellEdge();
            BattleHelper.DisplayMngr.Grid.ClearDoubleSwordEffect();
            BattleHelper.DisplayMngr.Effects.HideEffectSelected();
            BattleHelper.DisplayMngr.Armys.HideLauncherSwitch();
            BattleHelper.DisplayMngr.Armys.ClearLonelyArmyTxt();
        }

        public void PrepareArmy(Army army, Action OnBeforeAttack, Action<CellPos, List<CellPos>> OnAttack)
        {
            // Any switch left from another army is hidden before a new one is shown at this army's
            // cell with the given callbacks.
            BattleHelper.DisplayMngr.Armys.HideLauncherSwitch();
            BattleHelper.DisplayMngr.Armys.ShowLauncherSwitch(army.CurPos, OnBeforeAttack, OnAttack);
        }


        public void ShowNPCArmyPosHint(bool show)
        {
            if (show)
            {
                DisplayMngr.Armys.ShowAllNpcIcon();
            }
            else
            {
                DisplayMngr.Armys.ClearAllNpcIcon();
            }
        }

        public void Start()
        {
            var lord_player = DataMngr.LordMngr.GetLordPlayer();
            // Player vision is rebuilt from each army's cell and vision value before the round
            // manager starts.
            var dic = lord_player.ArmyMngr.GetAllArmyPosAndVision();
            lord_player.VisionMngr.UpdateAllVision(dic);
            DisplayMngr.Effects.ClearBornEffect();
            DataMngr.RoundMngr.Start();
        }

        public void Move(moveOrder mOrder)
        {
            var army = BattleHelper.GetArmyOnPos(mOrder.actionArmy);
            if (army == null)
                return;

            var beginpos = army.CurPos;
            {
                // The army goes straight to the path's last cell and pays the order's total move
                // cost.
                army.Move((mOrder.GetLastCell()), mOrder.GetMoveCost());
            }
        }

        public void Attack(attackOrder aOrder)
        {
            var army = BattleHelper.GetArmyOnPos(aOrder.actionArmy);
            var enemy = BattleHelper.GetArmyOnPos(aOrder.enemy);
            if (army == null || enemy == null)
                return;

            // Captured before the exchange, because fight-back damage may kill the attacker.
            var armyid = army.ArmyId;
            army.Attack();
            // The defender is hit first and fight-back is applied afterwards, so a defender killed
            // by this hit still returns damage when the order says HasFightBack.
            Hurt(enemy, aOrder.GetDamage(), true);
            if (aOrder.data.HasFightBack)
                Hurt(army, aOrder.GetDamageToMe(), true);
            DealAnger(aOrder.GetAngerAdd());
            // Army id 17 places buff 1701 on the target cell; DealBuff_RoundEnd later hurts
            // whatever army stands on a cell with that buff.
            if (armyid == 17)
            {
                BuffManager.Instance.AddBuff(aOrder.enemy, 1701);
            }

            List<Army> defender = new List<Army>();
            defender.Add(enemy);
            DealBuff_AfterFight(army, defender, aOrder.Damage, aOrder.data);
            // Damage is credited to the attacker's camp.
            DataMngr.DamageStatis.AddDamage(BattleHelper.GetArmyCamp(army), aOrder.GetDamage());
        }


        /// <summary>
        /// Hits every non-friendly army in the order's cells with its per-cell damage; empty and
        /// friendly cells are skipped. Example: cells holding an enemy taking 30, nothing, and an
        /// ally give one defender and totaldamage 30. Area attacks apply no fight-back.
        /// </summary>
        private void AOEAttack(aoeOrder aoe)
        {
            if (aoe == null)
                return;
            var army = BattleHelper.GetArmyOnPos(aoe.actionArmy);
            if (army == null)
                return;

            Army enemy = null;
            List<Army> defender = new List<Army>();
            List<CellPos> lst = aoe.cells;
            if (lst == null)
                return;
            int val = 0;
            int totaldamage = 0;
            for (int i = 0; i < lst.Count; ++i)
            {
                enemy = BattleHelper.GetArmyOnPos(lst[i]);
                if (enemy == null)
                    continue;
                if (BattleHelper.IsFriendArmys(army, enemy))
                    continue;

                defender.Add(enemy);
                val = aoe.GetDamage(lst[i]);
                Hurt(enemy, val, true);
                totaldamage += val;
            }
            army.Attack();
            DealAnger(aoe.GetAngerAdd());
            // The after-fight buffs use the damage at the main target cell aoe.enemy, not
            // totaldamage, so blood sucking scales with that single hit.
            DealBuff_AfterFight(army, defender, aoe.GetDamage(aoe.enemy), aoe.data);
            DataMngr.DamageStatis.AddDamage(BattleHelper.GetArmyCamp(army), totaldamage);
        }



        /// <summary>
        /// Like AOEAttack, but with a single fight-back hit after all targets and extra anger-skill
        /// buff steps.
        /// </summary>
        private void AngerAttack(AngerSkillOrder angerOrder)
        {
            if (angerOrder == null)
                return;
            var army = BattleHelper.GetArmyOnPos(angerOrder.actionArmy);
            var enemy = BattleHelper.GetArmyOnPos(angerOrder.enemy);
            if (army == null)
                return;

            Army amr = null;
            List<Army> defender = new List<Army>();
            List<CellPos> lst = angerOrder.cells;
            if (lst == null)
                return;
            int val = 0;
            int totaldamage = 0;
            for (int i = 0; i < lst.Count; ++i)
            {
                amr = BattleHelper.GetArmyOnPos(lst[i]);
                if (amr == null)
                    continue;
                if (BattleHelper.IsFriendArmys(army, amr))
                    continue;

                defender.Add(amr);
                val = angerOrder.GetDamage(lst[i]);
                Hurt(amr, val, true);
                totaldamage += val;
            }
            if (angerOrder.data.HasFightBack)
                Hurt(army, angerOrder.GetDamageToMe(), true);

            // Buff steps run in a fixed order: the ballista push, then energy_full_attack_after
            // triggers and one-time buff removal, then the general after-fight buffs.
            army.AngerAttack();
            DealAnger(angerOrder.GetAngerAdd());
            DealBuff_AfterAngerAttack(army, angerOrder);
            ManageBuffAfterAngerAttack(army, defender);
            DealBuff_AfterFight(army, defender, angerOrder.GetDamage(angerOrder.enemy), angerOrder.data);
            DataMngr.DamageStatis.AddDamage(BattleHelper.GetArmyCamp(army), totaldamage);
        }

        private void DealAnger(List<AngerReturn> lst)
        {
            if (lst == null)
                return;
            Army army = null;
            for (int i = 0; i < lst.Count; ++i)
            {
                army = lst[i].army;
                // Dead armies and armies already burning receive no energy.
                if (army != null && army.IsAlive() && !army.IsBurning())
                {
                    army.AddEnergy(lst[i].addAnger);
                    // energy_full fires only when this addition makes the army burning, so it
                    // triggers once per fill and not on every hit while full.
                    if (army.IsBurning())
                    {
                        BuffManager.Instance.TryTriggerBuff(army, null, BuffTriggerTime.energy_full);
                    }
                }
            }
        }

        private void DealBuff_AfterFight(Army attacker, List<Army> defenderList, int damage, attackDataEx orderdata)
        {
            if (attacker == null)
                return;
            // BloodSucking is a percentage of damage. Example: 20 and damage 57 give 11.4, which
            // rounds to 11 healed; Math.Round uses banker's rounding, so 12.5 becomes 12.
            float bhp = BuffCalc.GetBloodSucking(attacker) * 1.0f / 100.0f * damage;
            if (bhp > 0)
            {
                int hp = (int)Math.Round(bhp);
                attacker.heal(hp);
                // The heal is written back into the order data when it is present.
                if (orderdata != null)
                    orderdata.AttackerHeal = hp;
            }
            int bAngerAdd = BuffCalc.GetAngerAdd(attacker);
            if (bAngerAdd > 0)
                attacker.AddEnergy(bAngerAdd);

            if (defenderList != null)
            {
                for (int i = 0; i < defenderList.Count; ++i)
                {
                    // Every defender recalculates its motion limit after being hit.
                    defenderList[i].UpdateMotionLimitVal();
                }
            }
        }

        private void DealBuff_AfterAngerAttack(Army attacker, AngerSkillOrder angerOrder)
        {
            if (attacker == null)
                return;

            // Only the ballista has this effect: the army on the first cell of the attack line is
            // pushed to the fallback cell at zero move cost, unless CanFirstEnemyFallBack returns
            // CellPos.Minus.
            if (attacker.ArmyId == CArmyID.aidBallista)
            {
                CellPos firstenemypos = BattleHelper.GetFirstCellInLineAttack(attacker.CurPos, angerOrder.Range);
                var enemy = BattleHelper.GetArmyOnPos(firstenemypos);
                if (enemy == null)
                    return;
                CellPos fallbackpos = BattleHelper.CanFirstEnemyFallBack(attacker.CurPos, firstenemypos);
                if (fallbackpos != CellPos.Minus)
                {
                    enemy.Move(fallbackpos, 0);
                }
            }
        }

        private void ManageBuffAfterAngerAttack(Army attacker, List<Army> defenderList)
        {
            // Triggers run before one-time buffs are removed, so a one-time buff can still fire
            // for this attack.
            BuffManager.Instance.TryTriggerBuff(attacker, defenderList, BuffTriggerTime.energy_full_attack_after);
            BuffManager.Instance.RemoveOneTimeBuff(attacker);
        }

        public void StandBy(KeepOrder kOrder)
        {
            Army army = BattleHelper.GetArmyOnPos(kOrder.actionArmy);
            if (army == null)
                return;
            army.StandBy();
        }

        public void Hurt(Army army, int damage, bool statis = true)
        {
            // Army.Hurt returning false is treated as death; only Red camp deaths are counted in
            // statistics before removal.
            if (!army.Hurt(damage))
            {
                if (BattleHelper.GetArmyCamp(army) == LordDCamp.Red)
                {
                    DataMngr.DamageStatis.AddDeadArmy(army.ArmyId);
                }
                KillArmy(army);
            }
        }

        public void KillArmy(Army army)
        {
            // Only the data side is changed here; null armies and armies whose lord token matches
            // no lord are ignored.
            if (army == null)
                return;
            var lord = DataMngr.LordMngr.GetLord(army.LordToken);
            if (lord == null)
                return;
            var v = army.ArmyId;
            lord.ArmyMngr.KillArmy(army);
        }
        //////////////////////////////////////////////////////////////////////////
        // 战术相关
        //////////////////////////////////////////////////////////////////////////

        public void ExecuteStrategy(Strategy stgy, Action<Strategy> OnComplete)
        {
            stgy.CreateBlackList();
            // Orders run in list order against live state, so each one sees the positions and
            // health left by the ones before it.
            for (int i = 0; i < stgy.actionOrder.Count; ++i)
            {
                ExecuteOrder(stgy.actionOrder[i]);
            }

            // The winner check runs after all orders, and only then is the strategy queued for
            // playback, so the data is resolved before anything is shown.
            stgy.gamepoint = WinnerManager.CheckWinner(false);
            DisplayMngr.StrategyMngr.AddStrategy(stgy, OnComplete);
        }

        private void ExecuteOrder(Order order)
        {
            var army = BattleHelper.GetArmyOnPos(order.actionArmy);
            // Each order is cast to its subclass with as; an order type not listed here is
            // ignored.
            switch (order.oType)
            {
                case OrderType.otMove:
                    {
                        moveOrder _order = order as moveOrder;
                        Move(_order);
                        break;
                    }
                case OrderType.otAttack:
                    {
                        attackOrder _order = order as attackOrder;
                        Attack(_order);
                        break;
                    }
                case OrderType.otAOE:
                    {
                        aoeOrder _order = order as aoeOrder;
                        AOEAttack(_order);
                        break;
                    }
                case OrderType.otAngerSkill:
                    {
                        AngerSkillOrder _order = order as AngerSkillOrder;
                        AngerAttack(_order);
                        break;
                    }
                case OrderType.otKeep:
                    {
                        KeepOrder _order = order as KeepOrder;
                        StandBy(_order);
                        break;
                    }

            }
        }

        /// <summary>
        /// 回合结束触发
        /// </summary>
        public void DealBuff_RoundEnd()
        {
            // For each army whose cell carries buff 1701, that buff's effect value is applied as
            // damage to both the data army and its view, and the death animation plays when the
            // view's blood reaches death.
            var lst = BattleHelper.GetAllArmys();
            for (int i = 0; i < lst.Count; ++i)
            {
                var army = lst[i];
                var pos = army.CurPos;
                if (BuffManager.Instance.IsExistBuff(pos, 1701))
                {
                    int val = BuffCalc.GetEffectValueById(pos, 1701);
                    Hurt(army, val, false);
                    var armyview = BattleHelper.DisplayMngr.Armys.GetArmy(army);
                    armyview.ReceiveDamage(val);
                    if (armyview.Blood.IsDie())
                    {
                        armyview.AnimPlayer.DoDie(null);
                    }
                }
            }
        }


        public void SwitchRound(int round)
        {
            //清除单回合buff
            BuffManager.Instance.OnRoundEnd();
            // After single-round buffs are cleared, every lord's armies are reset, then army state
            // and freezing are refreshed in the display.
            var lst = DataMngr.LordMngr.GetAllLords();
            for (int i = 0; i < lst.Count; i++)
            {
                lst[i].ArmyMngr.ReSetAllArmys();
            }
            DisplayMngr.Armys.ResetAllArmyState();
            DisplayMngr.Armys.RefreshAllArmyFreezing();
        }

        public void OnPlayerVisionChanged()
        {
            var lst = DataMngr.LordMngr.GetLordPlayer().VisionMngr.GetAllVision();
            // Vision is redrawn from scratch; a null list leaves the grid with no vision cells
            // set.
            DisplayMngr.Grid.ClearCellVision();
            if (lst != null)
                DisplayMngr.SetVision(lst);
            // Shield effects are refreshed after every vision change.
            DisplayMngr.Armys.RefreshAllShieldEffect();
        }

        public bool IsThereArmyCanAct(int camp)
        {
            // The lord is looked up by camp; an unknown camp yields false.
            var lord = DataMngr.LordMngr.GetLord(camp);
            if (lord == null)
                return false;
            return lord.ArmyMngr.GetArmyList(true).Count > 0;
        }
    }
}
