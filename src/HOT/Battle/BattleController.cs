/*
 * Drives one battle from level entry to win or loss. EnterLevel loads the level config and field,
 * then calls InitFight, which routes the round manager's red, blue and round-switch callbacks,
 * grid clicks and win/lose events back into this controller. During placement, clicks only select
 * armies and report birth cells. After Start switches to rounds, clicks become select, move or
 * attack orders wrapped in Strategy objects and executed by the battle. Completion callbacks check
 * for a winner and end the red or blue step once no army can act. CanOrder, ArmyPreparing and
 * CurArmy are the shared state that gates player input.
 */
namespace HOT.Battle
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using HexCore;
    using HOT.Config;
    using HOT.Common;
    using HOT.Around;
    using HOT.Battle.Calculator;
    using HOT.Data;
    using HOT.Battle.AI;

    public class BattleController
    {
        /// <summary>
        /// InitFight sets bsPlaceArmy and Start sets bsRounds; OnCellClick and SetArmySelected
        /// branch on this value.
        /// </summary>
        public BattleStage stage;//战斗控制
        /// <summary>
        /// RedAct sets this true and BlueAct sets it false. In the rounds stage it gates player
        /// clicks, and it also breaks the AI loop in ArmyActionByAI once the red step has begun.
        /// </summary>
        private bool CanOrder;//是否可以操控
        /// <summary>
        /// Raised only in the placement stage, for clicks on birth cells; the army argument is null
        /// when the clicked cell is empty.
        /// </summary>
        public Action<HexCore.CellPos, Army> OnBirthClick;//点击出生点
		/// <summary>
		/// Raised on every SetArmySelected call, clears included, with the stage current at that
		/// moment.
		/// </summary>
		public Action<Army, BattleStage> OnArmySelectChanged;//选中兵营变化
        public Action OnCancelBattle;//额外的取消战斗内容
		public BattleUI batUI;

        /// <summary>
        /// May hold an army of either camp; only a red selection leads to move or attack orders.
        /// </summary>
        public Army CurArmy { get; private set; }//当前选中的兵营
        /// <summary>
        /// Set by OnMachinePrepared and cleared by OnMachineAttack; while it is true, OnCellClick
        /// ignores clicks in the rounds stage.
        /// </summary>
        private bool ArmyPreparing;
        public BattleController()
        {
        }

        public void InitFight()
        {
            // Resets to placement state. Round and win/lose callbacks are assigned with =,
            // replacing earlier handlers, but the click handler is added with +=. Each InitFight
            // call therefore adds one subscription, and only CancelBattle removes one.
            this.stage = BattleStage.bsPlaceArmy;
            ArmyPreparing = false;
            this.CurArmy = null;
            CanOrder = false;
            BattleHelper.DataMngr.RoundMngr.OnRedAct = this.RedAct;
            BattleHelper.DataMngr.RoundMngr.OnBlueAct = this.BlueAct;
            BattleHelper.DataMngr.RoundMngr.OnSwitchRound = this.OnSwitchRound;
            BattleHelper.DisplayMngr.GridEvent.onClickCell += this.OnCellClick;
            WinnerManager.OnWin = this.OnWin;
            WinnerManager.OnLose = this.OnLose;
            // Clears battle highlights and pushes an empty selection to the UI under the placement
            // stage.
            SetArmySelected(null);
        }

        /// <summary>
        /// 开始战斗（battle scene OK）
        /// </summary>
        public void Start()
        {
            // Entering the rounds stage changes how OnCellClick and SetArmySelected treat every
            // later click.
            this.stage = BattleStage.bsRounds;
            batUI.ShowUI(BattleUIMode.bumRounds);
            batUI.SwitchRound(1);
            this.SetArmySelected(null);
            this.ShowNPCArmyPosHint(false);
            // Seeds damage statistics with the player lord's army list (fetched with false) at the
            // moment the battle starts.
            BattleHelper.DataMngr.DamageStatis.InitUsedArmys(BattleHelper.DataMngr.LordMngr.GetLordPlayer().ArmyMngr.GetArmyList(false));

			TalkingDataHelper.Instance.BeginLevel (LevelManager.Instance.CurLevel);
        }

        /// <summary>
        /// 进入关卡
        /// </summary>
        /// <param name="Levelid"></param>
        /// <returns>能否正确进入</returns>
        public bool EnterLevel(int Levelid)
        {
			LogHelper.Log (string.Format ("进入关卡{0}",Levelid));
			string lvlStr = string.Empty;
			// A locked level or an empty config aborts with a message and false, before anything
			// is loaded or InitFight runs.
			if (!LevelManager.Instance.CanEnterLevel (Levelid)) {
				ConfirmManager.Instance.ShowConfirm_OK ("该关卡还未开通，请完成前置关卡。", null);
				return false;
			}

			// The path is built from the id; for example, Levelid 3 reads Configs/level/3.hms.
			lvlStr = InfoHelper.ReadCfgFile ("Configs/level/" + Levelid.ToString () + ".hms");

			if (string.IsNullOrEmpty(lvlStr))
			{
				ConfirmManager.Instance.ShowConfirm_OK ("读取关卡配置错误，请重试。", null);
				return false;
			}

			// The field is loaded before LevelManager records the level and the UI is shown;
			// InitFight runs last.
			BattleManager.Instance.LoadBattleField_Fight(lvlStr, null);
			LogHelper.Log (string.Format("显示地图完成"));
			LevelManager.Instance.EnterLevel (Levelid);
			batUI.ShowUI (BattleUIMode.bumPlaceArmy);//显示头像
            batUI.dlgBattleCrtl.SetData(Levelid);//显示兵营
			LogHelper.Log (string.Format("显示UI完成"));
			InitFight();

			return true;
        }

        /// <summary>
        /// 取消战斗
        /// </summary>
        /// <param name="now">是否是立即取消。0--立即，1--经过确认。</param>
        public void CancelBattle(int now)
        {
            // The click handler is removed before the battle is destroyed, balancing the += in
            // InitFight.
            BattleHelper.DisplayMngr.GridEvent.onClickCell -= this.OnCellClick;
            BattleManager.Instance.DestroyBattle();

            // A quit is reported only for an immediate cancel (now == 0) in the rounds stage;
            // placement-stage cancels and confirmed cancels (1) report nothing.
            if (this.stage == BattleStage.bsRounds && now == 0)
            {
				TalkingDataHelper.Instance.ExitLevel_Quit ( LevelManager.Instance.CurLevel);
			}
			LevelManager.Instance.Reset();
			batUI.ShowUI (BattleUIMode.bumNone);

            if (OnCancelBattle == null)
            {

            }
            else
            {
                OnCancelBattle();
            }
        }

        /// <summary>
        /// 放兵
        /// </summary>
        public void PlaceArmy(CellPos pos, int Armyid)
        {
            // Id 0 is treated as no army, the same value BattleData.GetFirstArmy returns for an
            // empty list.
            if (Armyid == 0)
            {
                return;
            }

            BattleManager.Instance.battle.PlaceArmy(pos, Armyid, 20);
        }

        /// <summary>
        /// 撤兵
        /// </summary>
        public void UnPlaceArmy(Army army)
        {
            if (army == null)
            {
                return;
            }

            BattleManager.Instance.battle.UnPlaceArmy(army);
            SetArmySelected(null);
        }

        /// <summary>
        /// 撤兵
        /// </summary>
        public void UnPlaceArmy(CellPos pos)
        {
            // The lookup uses the logical army position; an empty cell leaves placement and
            // selection untouched.
            Army army = BattleHelper.GetArmyOnPos(pos);
            if (army == null)
            {
                return;
            }

            BattleManager.Instance.battle.UnPlaceArmy(army);
            SetArmySelected(null);
        }

        /// <summary>
        /// 开始玩家行动
        /// </summary>
        public void RedAct()
        {
            LogHelper.Log("------玩家开始行动------");
            // No continuation is passed, so player control starts as soon as CanOrder is set.
            batUI.SwitchTurn(2, null);
            CanOrder = true;
        }

        /// <summary>
        /// 开始NPC行动
        /// </summary>
        public void BlueAct()
        {
            LogHelper.Log("------NPC行动过场动画------");
			// CanOrder drops at once, but AI orders start only when the UI turn switch invokes
			// BlueActEx.
			batUI.SwitchTurn(1, this.BlueActEx);
            CanOrder = false;
        }

        public void BlueActEx()
        {
            LogHelper.Log("------NPC开始行动------");
            Lord lord = BattleHelper.DataMngr.LordMngr.GetLord(LordType.ltBlue);

            this.ArmyActionByAI(lord);
        }

        /// <summary>
        /// 玩家行动完毕
        /// </summary>
        public void RedActOver()
        {
            LogHelper.Log("------玩家行动完了------");
            // Reached from NextRound or from OnStrategyEnd once no red army can act.
            BattleHelper.DataMngr.RoundMngr.StepEnd(RoundStepType.rstRed);
        }

        /// <summary>
        /// NPC行动完毕
        /// </summary>
        public void BlueActOver()
        {
            LogHelper.Log("------NPC行动完了------");
            // Reached when the blue lord's army list is empty, either at the start of
            // ArmyActionByAI or in OnStrategyEnd_AI.
            BattleHelper.DataMngr.RoundMngr.StepEnd(RoundStepType.rstBlue);
        }

        /// <summary>
        /// 重试
        /// </summary>
        public void Restart(int now)
        {
			if (now == 0) //此时会切到大厅，判断退出关卡
			{
				TalkingDataHelper.Instance.ExitLevel_Quit ( LevelManager.Instance.CurLevel);
			}

            // Re-entering goes through EnterLevel, which rereads the config and calls InitFight
            // again.
            this.EnterLevel(LevelManager.Instance.CurLevel);
        }

        /// <summary>
        /// 进入下一关
        /// </summary>
        public void EnterNextLevel()
        {
            // No unlock check is made here; EnterLevel shows the locked message and returns false,
            // and that result is ignored.
            int nextid = LevelManager.Instance.GetNextLevel();
            this.EnterLevel(nextid);
        }


        /// <summary>
        /// 操作：进入下一回合
        /// </summary>
        public void NextRound()
        {
            // The selection is cleared before the red step ends, so no highlight carries into the
            // NPC step.
            this.SetArmySelected(null);
            LogHelper.Log("----玩家点击下回合----");
            this.RedActOver();
        }

        /// <summary>
        /// 胜利操作
        /// </summary>
        public void OnWin()
        {
            batUI.ShowUI(BattleUIMode.bumWin);
        }

        /// <summary>
        /// 失败操作
        /// </summary>
        public void OnLose()
        {
            batUI.ShowUI(BattleUIMode.bumLose);
        }

        /// <summary>
        /// 获取关卡评分
        /// </summary>
        /// <returns></returns>
        public int GetBattleScore()
        {
            // The inputs are the placed-army count from the UI, the current level, the static
            // BattleDefine.Round and the dead-army count from damage statistics.
            int score = Calculator.ScoreCalc.Calc(batUI.dlgBattleCrtl.GetPlaceArmyCnt(), LevelManager.Instance.CurLevel, BattleDefine.Round, BattleHelper.DataMngr.DamageStatis.GetDeadArmyCnt());
            return score;
        }

        //显示兵种详细资料
        public void ShowArmyDetail()
        {
            if (CurArmy == null)
            {
                return;
            }

            batUI.UpdateArmyDetail(CurArmy, true);
        }

        //显示ai出生点（程)
        public void ShowNPCArmyPosHint(bool show)
        {
            BattleManager.Instance.battle.ShowNPCArmyPosHint(show);
        }

        /// <summary>
        /// Captures the selection before any branch can change it; all rounds-stage decisions
        /// compare against this earlier army.
        /// </summary>
        void OnCellClick(CellPos pos)
        {
            Army CurArmyOld = CurArmy;
            Army ClickedArmy = BattleHelper.GetArmyOnPos(pos);

            // In placement, any selection is cleared first. A red army is then reselected, or any
            // army on teaching levels; clicking an enemy on other levels leaves nothing selected.
            if (this.stage == BattleStage.bsPlaceArmy)//排兵阶段
            {
                if (CurArmy != null)
                {
                    SetArmySelected(null);
                }

                if (ClickedArmy != null)
                {
                    if (BattleHelper.GetArmyCamp(ClickedArmy) == LordDCamp.Red)
                    {
                        SetArmySelected(ClickedArmy);
                    }
                    else
                    {
			            // 关卡类型为教学类
                        if (LevelManager.Instance.LvlInfo.information_type == 1)
                        {
                            SetArmySelected(ClickedArmy);
                        }
                    }
                }

                // The birth-cell check runs whatever was clicked, so OnBirthClick receives both
                // empty and occupied birth cells.
                if (BattleHelper.DataMngr.BatData.IsBirthCell(pos))
                {
                    if (OnBirthClick != null)
                    {
                        OnBirthClick(pos, ClickedArmy);
                    }
                }
                return;
            }

			// Rounds-stage clicks do nothing outside the player step or while a suppress-type army
			// is preparing its target.
			if (!CanOrder)
			{
				return;
			}

			if (ArmyPreparing)
			{
				return;
			}

            //行动阶段
            bool IsPosInVision = BattleHelper.DataMngr.LordMngr.GetLordPlayer().VisionMngr.InVision(pos);

            // With no prior selection, a click in vision selects whatever is there; an empty cell
            // passes null, which clears.
            if (CurArmyOld == null)
            {
                if (IsPosInVision)
                {
                    SetArmySelected(ClickedArmy);
                }

                return;
            }

            if (BattleHelper.GetArmyCamp(CurArmyOld) == LordDCamp.Red)//己方
            {
                if (ClickedArmy != null)
                {
                    // If the clicked army's display position differs from its logical one, the
                    // click is dropped.
                    if (!IsTheSameArmyOnDisplay(ClickedArmy))
                    {
                        return;
                    }

                    // Clicking another red army switches the selection without acting.
                    if (BattleHelper.GetArmyCamp(ClickedArmy) == LordDCamp.Red)
                    {
                        SetArmySelected(ClickedArmy);
                        return;
                    }

                    if (!IsTheSameArmyOnDisplay(CurArmyOld))
                    {
                        return;
                    }

                    // For a visible enemy, the selected army attacks if IsCanAttack accepts the
                    // distance against its current motion and min/max range. Suppress-type armies
                    // never attack through this path; the enemy is selected instead, because they
                    // fire through PrepareArmy.
                    if (IsPosInVision)
                    {
                        if (CostCalc.IsCanAttack(CurArmyOld.CurPos, pos, CurArmyOld.CurMotion, CurArmyOld.FightInfo.max_range, CurArmyOld.FightInfo.min_range))
                        {
                            //如果是机械，停兵行动
                            if (CurArmyOld.ArmyInfo.army_type == (int)eArmyType.atSuppress)
                            {
                                SetArmySelected(ClickedArmy);
                            }
                            else
                            {
                                Attack(CurArmyOld, ClickedArmy);
                            }
                        }
                        else
                        {
                            SetArmySelected(ClickedArmy);
                        }
                    }
                    else
                    {
                        // For an enemy outside vision, only an army with attack_type 0 may attack;
                        // any other result clears the selection.
                        if (CurArmyOld.FightInfo.attack_type == 0)
                        {
                            if (CostCalc.IsCanAttack(CurArmyOld.CurPos, pos, CurArmyOld.CurMotion, CurArmyOld.FightInfo.max_range, CurArmyOld.FightInfo.min_range))
                            {
                                Attack(CurArmyOld, ClickedArmy);
                            }
                            else
                            {
                                SetArmySelected(null);
                            }
                        }
                        else
                        {
                            SetArmySelected(null);
                        }
                    }

                    return;
                }

                // An empty cell means a move, made only if it is reachable with the current
                // motion; otherwise the selection is cleared.
                if (CostCalc.IsCanArrive(CurArmyOld.CurPos, pos, CurArmyOld.CurMotion))
                {
                    Move(CurArmyOld, pos);
                }
                else
                {
                    SetArmySelected(null);
                }

                return;
            }

            //非己方
            if (IsPosInVision)
            {
                SetArmySelected(ClickedArmy);
            }
            else
            {
                SetArmySelected(null);
            }
        }

        /// <summary>
        /// 检查是否是同一个兵（逻辑getpos和显示getpos有时在动作结束时候返回不同的兵）
        /// </summary>
        /// <param name="army"></param>
        /// <returns></returns>
        bool IsTheSameArmyOnDisplay(Army army)
        {
            // A null army or one with no display object counts as matching, so callers proceed
            // when there is nothing to compare.
            if (army == null)
            {
                return true;
            }

            ArmyCtrlBhr display = BattleHelper.DisplayMngr.Armys.GetArmy(army);
            if (display == null)
            {
                return true;
            }

            // For example, while a move animation is still running, the display Pos lags behind
            // CurPos and this returns false.
            return display.Pos == army.CurPos;
        }

        /// <summary>
        /// 设置当前兵种
        /// </summary>
        /// <param name="army"></param>
        void SetArmySelected(Army army)
        {
            // CurArmy is set first, so the UI and OnArmySelectChanged below read the new value.
            CurArmy = army;

            if (CurArmy == null)
            {
                ClearArmySelected();
            }
            else
            {
                if (this.stage == BattleStage.bsPlaceArmy)
                {
                    BattleManager.Instance.battle.SetArmySelected(army, false);
                }
                else
                {
                    int camp = BattleHelper.GetArmyCamp(CurArmy);

                    if (camp == LordDCamp.Red)
                    {
                        BattleManager.Instance.battle.SetArmySelected(army, true);

                        // A red suppress-type army that can still attack enters preparation as
                        // soon as it is selected; OnMachinePrepared and OnMachineAttack then drive
                        // ArmyPreparing and the actual order.
                        if (army.CanAttack() && army.ArmyInfo.army_type == (int)eArmyType.atSuppress)
                        {
                            BattleManager.Instance.battle.PrepareArmy(army, OnMachinePrepared, OnMachineAttack);
                        }
                    }
                    else if (camp == LordDCamp.Blue)
                    {
                        BattleManager.Instance.battle.SetArmySelected_Enemy(army);
                    }
                }
            }

            // UI refresh and the event happen on every call, including clears and armies of
            // neither camp.
            batUI.SelectArmy(CurArmy, this.stage);//刷新

            if (OnArmySelectChanged == null)
            {

            }
            else
            {
                OnArmySelectChanged(CurArmy, this.stage);
            }
        }

        //清除选中的兵种
        void ClearArmySelected()
        {
            // Only battle highlights are cleared; CurArmy is kept. Attack, Move and
            // OnMachineAttack rely on this, so OnStrategyEnd can reselect the army that acted.
            BattleManager.Instance.battle.ClearArmySelected();
        }

        /// <summary>
        /// 试图进行选择操作
        /// </summary>
        /// <param name="army"></param>
        void TryToSelectArmy(Army army)
        {
            // An army that can no longer act is not selected; CurArmy keeps its value and nothing
            // is refreshed.
            if (army == null || !army.CanAct())
            {
                return;
            }

            SetArmySelected(army);
        }

        private void OnMachinePrepared()
        {
			ArmyPreparing = true;
        }

        private void OnMachineAttack(CellPos attacker, List<CellPos> targets)
        {
			// The flag is cleared first, so input resumes even when the checks below return early.
			ArmyPreparing = false;

            // Empty targets, a vanished attacker or one that can no longer attack end without
            // issuing an order.
            if (targets == null || targets.Count == 0)
            {
                return;
            }

            Army army = BattleHelper.GetArmyOnPos(attacker);
            if (army == null)
            {
                return;
            }

            if (!army.CanAttack())
            {
                return;
            }

            // The last entry of targets is used as the primary target for both the anger-skill and
            // area orders.
            CellPos firstTarget = targets[targets.Count - 1];
            Order order = null;
            if (BattleHelper.CanAngerAttack(army))
            {
                if (army.ArmyInfo.army_id == 6) //守护者
                {
                    order = new AngerSkillOrder(attacker, targets, firstTarget);
                }
                else
                {
                    order = StrategyCalc.GetAngerSkill(army, firstTarget, army.CurPos);
                }
            }
            else
            {
                if (army.ArmyInfo.army_id == CArmyID.aidCatapult)
                {
                    // Extra cells around the primary target are appended to the caller's targets
                    // list itself before the area order is built.
                    List<CellPos> addTargets = StrategyCalc.GetRoundTwoCells(firstTarget);
                    for (int i = 0; i < addTargets.Count; i++)
                    {
                        targets.Add(addTargets[i]);
                    }
                }
                order = new aoeOrder(attacker, targets, firstTarget);
            }

            Strategy st = new Strategy();
            st.Add(order);
            // data holds the acting army so OnStrategyEnd can compare it with CurArmy.
            st.data = army;
            CommitStrategy(st, OnStrategyEnd);
            ClearArmySelected();
        }

        /// <summary>
        /// 攻击操作
        /// </summary>
        /// <param name="attacker"></param>
        /// <param name="defender"></param>
        void Attack(Army attacker, Army defender)
        {
            if (attacker == null || defender == null)
            {
                return;
            }

            if (!attacker.CanAttack())
            {
                return;
            }

            // The strategy comes from positions, current motion and range. An empty actionOrder
            // means no attack is possible, and the selection and highlights stay unchanged.
            Strategy st = StrategyCalc.GetAttackStrategy(attacker.CurPos, defender.CurPos, attacker.CurMotion, attacker.FightInfo.max_range, attacker.FightInfo.min_range);
            if (st.actionOrder.Count == 0)//不能攻击
            {
                return;
            }

            st.data = attacker;
            CommitStrategy(st, OnStrategyEnd);
            ClearArmySelected();
        }

        /// <summary>
        /// 移动操作
        /// </summary>
        /// <param name="army"></param>
        /// <param name="target"></param>
        void Move(Army army, CellPos target)
        {
            if (army == null || army.CurPos == target)
            {
                return;
            }

            if (!army.CanMove())
            {
                return;
            }

            // The target must be empty both logically and on display; an army still animating into
            // the cell blocks the move.
            if (BattleHelper.GetArmyOnPos(target) != null)
            {
                return;
            }

            if (BattleHelper.GetArmyOnPos_Display(target) != null)
            {
                return;
            }

            if (CostCalc.IsCanArrive(army.CurPos, target, army.CurMotion))
            {
                // The path is the shortest reachable path under the current motion, wrapped in a
                // single moveOrder.
                List<CellPos> cost = CostCalc.GetShortestPathCanArrive(army.CurPos, army.CurMotion, target, false);
                Order order = new moveOrder(army.CurPos, cost);
                Strategy st = new Strategy();
                st.Add(order);

                st.data = army;
                CommitStrategy(st, OnStrategyEnd);
                ClearArmySelected();
            }
        }

        /// <summary>
        /// 攻击后移动操作
        /// </summary>
        /// <param name="army"></param>
        /// <param name="target"></param>
        void MoveAfterAttack(Army army, CellPos target)
        {
            if (army == null || army.CurPos == target)
            {
                return;
            }

            List<CellPos> cost = new List<CellPos>();
            cost.Add(army.CurPos);
            cost.Add(target);

            Order order = new moveOrder(army.CurPos, cost);
        }

        //策略执行

        void CommitStrategy(Strategy st, Action<Strategy> OnComplete, bool IsAI=false)
        {
            // Logs the strategy and hands it to the battle with the completion callback.
            LogHelper.Log(st.ToLog());

			LogHelper.Log ("----开始执行策略----");
            BattleManager.Instance.battle.ExecuteStrategy(st, OnComplete);
        }

        //策略执行结束后的回调
        void OnStrategyEnd(Strategy stgy)
        {
            if (stgy != null)
            {
				LogHelper.Log (string.Format("----玩家策略执行完毕（token={0}）----",stgy.token));

                // If CurArmy is null, TryToSelectArmy returns at once, so in practice only the
                // army that just acted is reselected, and only while it can still act.
                if (CurArmy == null || CurArmy == stgy.data)//玩家没有选择或者当前的选择正是刚结束行动的兵（防止策略执行很长的时候玩家选择行动力高的兵）
                {
                    TryToSelectArmy(CurArmy);//选择行动完的兵
                }
            }
            
            // Only strategies flagged gamepoint trigger a winner check here; on a win the whole
            // default map is revealed and turn handling stops.
            if(stgy.gamepoint && WinnerManager.CheckWinner(true))
            {
                BattleHelper.DisplayMngr.SetVision(BattleHelper.DataMngr.MapMngr.GetMap("default").GetCellIndexs());//开启视野
                return;
            }

            // While other strategies are still running, the check below is deferred to whichever
            // one finishes last.
            if (StrategyMgr.Instance.HasStrategyLeft())
            {
                LogHelper.Log("当前还有策略在跑，退出，不进行剩余部队行动力判断");
                return;
            }

            if (!BattleManager.Instance.battle.IsThereArmyCanAct(LordDCamp.Red))
            {
                //玩家没有行动力后自动进入AI部分
                LogHelper.Log("----玩家部队行动力已全部耗尽，自动进入NPC行动----");
                RedActOver();
            }
        }

        void ArmyActionByAI(Lord lord)
        {
            if (lord == null)
            {
                // A null blue lord is a hard error, not a skipped turn.
                throw new Exception("AI决策时，领主不能为空！");
            }

            List<Army> armys = lord.ArmyMngr.GetArmyList(true);

            // A blue lord with no armies in the list fetched with true ends its step at once.
            if (armys.Count == 0)
            {
                BlueActOver();
                return;
            }

            //全局部队AI决策
            
                while (armys.Count > 0)
                {
                    // Once RedAct has set CanOrder, the red step has begun and the loop stops
                    // issuing blue orders.
                    if (CanOrder)
                    {
                        break;
                    }

                    // Both camps' damage totals use Damage_Multi and are recomputed each
                    // iteration, so every AI decision sees the latest scores.
                    int score_own = BattleHelper.DataMngr.DamageStatis.GetTotalDamage(lord.Camp, BattleDefine.Damage_Multi);
                    int score_enemy = BattleHelper.DataMngr.DamageStatis.GetTotalDamage(BattleHelper.GetEnemyCamp(lord.Camp), BattleDefine.Damage_Multi);

                    // 关卡难度
	                var difficulty_lv = ConfigMgr.Instance.GetLevel(BattleHelper.DataMngr.BatData.BattleID); 
	                int ai_type = difficulty_lv.ai_type;

					// Each pass asks the AI for one strategy for the current armies, using the
					// level's ai_type and the castle cell.
					Strategy st = AIFighter.StartBat(armys, score_own, score_enemy, ai_type, BattleHelper.DataMngr.BatData.CastlePos);
                    CommitStrategy(st, OnStrategyEnd_AI);

                    if (WinnerManager.CheckWinner(false))
                    {
                        return;
                    }

                    // The army list is refetched each pass; the loop ends when it is empty, when a
                    // winner is found, or when CanOrder turns true.
                    armys = lord.ArmyMngr.GetArmyList(true);
                }

            
        }

        //策略执行结束后的回调（AI）
        void OnStrategyEnd_AI(Strategy stgy)
        {
            if (stgy != null)
            {
                LogHelper.Log(string.Format("----NPC策略执行完毕（token={0}）----",stgy.token));
            }

            // As in OnStrategyEnd, only the last strategy to finish checks for a winner and ends
            // the blue step.
            if (!StrategyMgr.Instance.HasStrategyLeft())//如果当前没有策略在执行-进行判断
            {
                if (WinnerManager.CheckWinner(true))
                {
                    return;
                }

                //当前没有部队能行动，结束行动阶段
                Lord lord = BattleHelper.DataMngr.LordMngr.GetLord(LordType.ltBlue);
                if (lord.ArmyMngr.GetArmyList(true).Count == 0)
                {
                    BlueActOver();
                }
            }
        }

        /// <summary>
        /// 新回合开始
        /// </summary>
        /// <param name="round"></param>
        void OnSwitchRound(int round)
        {
            // The selection is cleared before round buffs are applied, so no stale highlight
            // survives the buff processing.
            SetArmySelected(null);
            BattleManager.Instance.battle.DealBuff_RoundEnd();//回合行首处理buff（放烟雾，放定时爆炸）
			if (WinnerManager.CheckWinner(true))//回合开始时检查，防止因为烟雾等BUFF导致的漏判。
            {
				return;//有人胜利直接返回
            }
			BattleManager.Instance.battle.SwitchRound(round);
			batUI.SwitchRound(round);//要放到WinnerManager.CheckWinner之后，防止在UI中删除部队后，CheckWinner里调用会导致startIndex溢出
        }

        /// <summary>
        /// 点击视野外自己的格子
        /// </summary>
        /// <param name="pos"></param>
        void ClickOutOfVision(CellPos pos)
        {
            // Moves the current army to any reachable cell, with no camp or occupancy check; an
            // unreachable cell clears the selection.
            if (CurArmy == null)
            {
                return;
            }

            if (CostCalc.IsCanArrive(CurArmy.CurPos, pos, CurArmy.CurMotion))//只能是在行动范围才能走
            {
                Move(CurArmy, pos);
            }
            else
            {
                SetArmySelected(null);
            }
        }

        /// <summary>
        /// 只能选择兵（结果比较相信逻辑位置准，不信显示位置）
        /// </summary>
        /// <param name="army"></param>
        /// <param name="IsInVision"></param>
        void SelectArmy(Army army, bool IsInVision = true)
        {
            if (army == null)
            {
                return;
            }

            if (!IsTheSameArmyOnDisplay(army))
            {
                return;
            }

            int camp = BattleHelper.GetArmyCamp(army);
            // With an enemy clicked and a current selection in vision, a friendly army is selected
            // and a suppress-type selection switches to the enemy. Any other selection attacks it,
            // and out of vision the selection is cleared.
            if (camp == LordDCamp.Blue)
            {
                if (CurArmy != null)
                {
                    if (!IsTheSameArmyOnDisplay(CurArmy))
                    {
                        return;
                    }

                    if (IsInVision)
                    {
                        if (BattleHelper.IsFriendArmys(CurArmy, army))
                        {
                            SetArmySelected(army);
                        }
                        else
                        {
                             //如果是机械，停兵行动
                            if (CurArmy.ArmyInfo.army_type == (int)eArmyType.atSuppress)
                            {
                                SetArmySelected(army);
                                return;
                            }

                            Attack(CurArmy, army);
                        }
                    }
                    else
                    {
                        SetArmySelected(null);
                    }
                }
                else
                {
                    SetArmySelected(army);
                }
            }
            else if (camp == LordDCamp.Red)
            {
                SetArmySelected(army);
            }
        }
        /// <summary>
        /// 之能选择格子
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="IsInVision"></param>
        void SelectCell(CellPos pos, bool IsInVision = true)
        {
            if (CurArmy == null)
            {
                return;
            }

            if (!IsTheSameArmyOnDisplay(CurArmy))
            {
                return;
            }

            // The cell must be empty both logically and on display; a red selection then moves or
            // clears, and a blue selection only clears.
            if (BattleHelper.GetArmyOnPos(pos) != null)
            {
                return;
            }

            if (BattleHelper.GetArmyOnPos_Display(pos) != null)
            {
                return;
            }

            int camp = BattleHelper.GetArmyCamp(CurArmy);
            if (camp == LordDCamp.Red)
            {
                if (CostCalc.IsCanArrive(CurArmy.CurPos, pos, CurArmy.CurMotion))//只能是在行动范围才能走
                {
                    Move(CurArmy, pos);
                }
                else
                {
                    SetArmySelected(null);
                }
            }
            else if (camp == LordDCamp.Blue)
            {
                SetArmySelected(null);
            }
        }
    }
}
