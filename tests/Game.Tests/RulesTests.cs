/*
 * Plays level 1 through the real scene and checks the battle rules: who wins or loses, how rounds
 * advance, movement costs, attack and counter damage, enemy planning, and grid input and meshes.
 * Each test begins with GameScene.LoggedIn, which makes a new ConfigMgr and fresh managers, so
 * config edits made by one test do not reach the next. Place, ArmyAt, Order, ViewAt, Until and
 * PlayersTurn come from BattleTests through the static using, and Until waits until the queued
 * strategies have played out before views are checked.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using HexCore;
using HOT.Battle;
using HOT.Battle.AI;
using HOT.Battle.Calculator;
using HOT.Config;
using UnityEngine;
using Xunit;
using static BattleTests;

/// <summary>The rules a battle rests on, on level 1 (castle 8,4, tower 11,3, guard 3,5).</summary>
public class RulesTests
{
    /// <summary>
    /// Logs in, starts level 1 and places each (x, y, item) before the fight begins, then returns
    /// the live battle.
    /// </summary>
    static Battle Level1(params (int x, int y, int item)[] armies)
    {
        GameScene.LoggedIn();
        GameScene.Run("click btnStart");
        foreach ((int x, int y, int item) a in armies)
        {
            Place(a.x, a.y, a.item);
        }
        return BattleManager.Instance.battle;
    }

    /// <summary>Level 1 with an infantry on 4,4 beside the guard, the fight begun.</summary>
    static Battle InfantryBesideTheGuard()
    {
        Battle battle = Level1((0, 0, 1));
        // Cell (4,4) is one step diagonally from the guard at (3,5), so the two are neighbours.
        battle.PlaceArmy(new CellPos(4, 4), 2, 20);
        GameScene.Run("click btnBeginFight");
        return battle;
    }

    [Fact]
    public void OnlyTheCastleDecidesTheWinAndOnlyThePlayersLastArmyTheLoss()
    {
        Battle battle = Level1((0, 0, 1));
        battle.KillArmy(ArmyAt(3, 5));
        battle.KillArmy(ArmyAt(11, 3));
        Assert.True(BattleHelper.IsCastleAlive());
        // The castle still stands and the player still has an army, so no result is reached even
        // after the guard and tower are killed.
        Assert.False(WinnerManager.CheckWinner(true));

        battle.KillArmy(ArmyAt(0, 0));
        Assert.True(WinnerManager.CheckWinner(true));
        Assert.NotNull(GameObject.Find("DlgLose"));

        // Level1 restarts the game, so the castle test begins with every army alive.
        battle = Level1((0, 0, 1));
        battle.KillArmy(ArmyAt(8, 4));
        Assert.False(BattleHelper.IsCastleAlive());
        Assert.True(WinnerManager.CheckWinner(true));
        Assert.NotNull(GameObject.Find("DlgWin"));
    }

    [Fact]
    public void ALossWithNoLoseHandlerIsStillALoss()
    {
        Battle battle = Level1((0, 0, 1));
        // Clearing the handler shows that the loss does not depend on anything being subscribed to
        // it.
        WinnerManager.OnLose = null;
        battle.KillArmy(ArmyAt(0, 0));
        Assert.True(WinnerManager.CheckWinner(true));
    }

    [Fact]
    public void RoundsWithNoHandlersWaitForRedsStepEnd()
    {
        RoundManager rounds = new RoundManager();
        rounds.Start();
        // BattleDefine.Round is static and is read alongside the manager's current step.
        Assert.Equal((1, RoundStepType.rstRed), (BattleDefine.Round, rounds.GetCurStep()));
        rounds.StepEnd(RoundStepType.rstRed);
        // With nothing subscribed, ending red's step moves straight to red's step of round 2.
        Assert.Equal((2, RoundStepType.rstRed), (BattleDefine.Round, rounds.GetCurStep()));
    }

    [Fact]
    public void AnEmptyTargetCellGivesNoCounterAndAnArmyWithNoLordNoTargets()
    {
        Level1((0, 0, 1));
        GameScene.Run("click btnBeginFight");
        attackOrder attack = new attackOrder(new CellPos(0, 0), new CellPos(1, 1));
        // Cell (1,1) holds no army, so neither side takes any damage.
        Assert.Equal((0, 0), (attack.GetDamage(), attack.GetDamageToMe()));
        // An Army made with no lord finds no enemies, even on the guard's own cell.
        Assert.Empty(BattleHelper.GetEnemyInCells(new List<CellPos> { new CellPos(3, 5) }, new Army(2)));
    }

    [Fact]
    public void AMoveEndsOnTheCellCostCalcAllowsAndSpendsItsCost()
    {
        Level1((0, 0, 1));
        GameScene.Run("click btnBeginFight");
        // Four move points: (2,4) is four steps away but a lake; (4,0) is a swamp (2) behind (2,0).
        Assert.False(CostCalc.IsCanArrive(new CellPos(0, 0), new CellPos(2, 4), 4));
        Order(0, 0, 2, 4);
        // The order to the lake is refused, so the army keeps all four points.
        Assert.Equal(4, ArmyAt(0, 0).CurMotion);

        Assert.True(CostCalc.IsCanArrive(new CellPos(0, 0), new CellPos(4, 0), 4));
        Order(0, 0, 4, 0);
        Assert.Null(ArmyAt(0, 0));
        // The army spends 1 for (2,0) and 2 for the swamp, which takes four points down to 1.
        Assert.Equal(1, ArmyAt(4, 0).CurMotion);
        // The view moves along with the data.
        Assert.Equal(new CellPos(4, 0), ViewAt(4, 0).Pos);
    }

    [Fact]
    public void AnAttacksDamageLandsOnTheDefenderAndItsCounterOnTheAttacker()
    {
        Battle battle = InfantryBesideTheGuard();
        Army infantry = ArmyAt(4, 4), guard = ArmyAt(3, 5);
        Strategy st = StrategyCalc.GetAttackStrategy(infantry.CurPos, guard.CurPos, infantry.CurMotion, 1, 1);
        attackOrder attack = st.actionOrder.OfType<attackOrder>().Single();
        Assert.Equal(guard.CurPos, attack.enemy);

        // The guard starts at 45 HP and the infantry at 40; the army at (0,0) takes no part and
        // must stay at 40.
        battle.ExecuteStrategy(st, null);
        Assert.Equal(45 - attack.GetDamage(), guard.CurHP);
        Assert.Equal(40 - attack.GetDamageToMe(), infantry.CurHP);
        Assert.Equal(40, ArmyAt(0, 0).CurHP);
        Until(() => !StrategyMgr.Instance.HasStrategyLeft());
        // The health-bar text is checked only after the strategy queue is empty, as "current/45".
        Assert.Equal(guard.CurHP + "/45", ViewAt(3, 5).Blood.numTxt.text);
    }

    [Fact]
    public void AnEnemyScoutStrikesWhatItReachesAndAnAreaAttackerOfAnyIdHitsItsTarget()
    {
        Battle battle = InfantryBesideTheGuard();
        Army infantry = ArmyAt(4, 4), guard = ArmyAt(3, 5);
        // Setting army 20 to type 1 makes the guard act as a scout; style 4 and the castle cell
        // are passed to the planner.
        ConfigMgr.Instance.GetArmy(20).army_type = 1;
        Strategy st = AIFighter.StartBat(new List<Army> { guard }, 0, 0, 4, new CellPos(8, 4));
        Assert.Equal(infantry.CurPos, st.actionOrder.OfType<attackOrder>().Single().enemy);

        // A damage_type of 2 on fight 2 turns the infantry's attack into an area order, and the
        // guard then loses what that order deals to its cell.
        ConfigMgr.Instance.GetFight(2).damage_type = 2;
        st = StrategyCalc.GetAttackStrategy(infantry.CurPos, guard.CurPos, infantry.CurMotion, 1, 1);
        aoeOrder aoe = st.actionOrder.OfType<aoeOrder>().Single();
        battle.ExecuteStrategy(st, null);
        Assert.Equal(45 - aoe.GetDamage(guard.CurPos), guard.CurHP);
    }

    [Fact]
    public void TheEnemyPlansItsFirstTurnInEachMixedStyle()
    {
        Level1((0, 0, 1));
        GameScene.Run("click btnBeginFight");
        // Each of these styles must produce at least one order for the guard's first turn.
        foreach (int style in new[] { 3, 5, 6, 7 })
        {
            Assert.NotEmpty(AIFighter.StartBat(new List<Army> { ArmyAt(3, 5) }, 0, 0, style, new CellPos(8, 4)).actionOrder);
        }
    }

    [Fact]
    public void AMeleeKillerThatFollowsOntoAForestKeepsItsShieldWhenTheDeadArmyGoes()
    {
        Battle battle = Level1((0, 0, 1));
        // The blue army is hurt by 40 so that one blow kills it; SetData updates its bar to match.
        battle.AddArmy_edt(new CellPos(4, 4), 20, LordDCamp.Blue).Hurt(40);
        ArmyCtrlBhr guard = ViewAt(4, 4);
        guard.Blood.SetData(guard);
        battle.PlaceArmy(new CellPos(3, 3), 2, 20);
        GameScene.Run("click btnBeginFight");
        Order(3, 3, 4, 4);
        // The test waits until Unity reports the dead army's view as destroyed, which makes it
        // compare equal to null.
        Until(() => guard == null);
        Assert.Equal(2, ViewAt(4, 4).Id);
        // After the kill, the attacker's view stands on (4,4) and the forest shield there is still
        // shown.
        Assert.True(BattleHelper.DisplayMngr.Grid.GetCell(new CellPos(4, 4)).uiCtrlBhr.shieldEffectOb.activeSelf);
    }

    [Fact]
    public void TheEnemyTurnHandsBackToThePlayerWithOnlyItsTowerToAct()
    {
        Battle battle = Level1((0, 0, 1));
        // With the guard dead, the tower is the enemy's only army left to act.
        battle.KillArmy(ArmyAt(3, 5));
        GameScene.Run("click btnBeginFight", "click btnNext");
        Assert.Equal(RoundStepType.rstBlue, BattleHelper.DataMngr.RoundMngr.GetCurStep());
        // The blue step must end by itself and give round 2 back to the player.
        Until(() => PlayersTurn(2));
        Assert.True(ArmyAt(0, 0).CanMove());
        Order(0, 0, 4, 2);
        Assert.Equal(2, ArmyAt(4, 2).ArmyId);
    }

    [Fact]
    public void AGroundTapReachesTheCellsInTheEditorsModeOnly()
    {
        Level1();
        List<CellPos> clicks = new List<CellPos>();
        HexTouch.Instance.onClickCell += clicks.Add;
        Vector3 p = Camera.main.WorldToScreenPoint(BattleHelper.DisplayMngr.Grid.GetCell(new CellPos(2, 2)).transform.position);
        // The invariant culture keeps a decimal point in the command, whatever the machine's
        // locale.
        string tap = string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y);
        GameScene.Run(tap);
        // In the default grid mode a ground tap reaches no onClickCell listener.
        Assert.Empty(clicks);

        BattleManager.Instance.battle.SetGridEvent(HexGrid.HexGrid_Click_Type.ht_edit_Battle);
        GameScene.Run(tap, "click 0,0/imgTerrain");
        // Both the tap and the button click on cell 0,0 reach the listener, in that order.
        Assert.Equal(new[] { new CellPos(2, 2), new CellPos(0, 0) }, clicks);
    }

    [Fact]
    public void TheGridsMeshHoldsFourTrianglesPerSideOfEachCellWithItsTerrain()
    {
        Level1();
        HexGrid grid = BattleHelper.DisplayMngr.Grid;
        Mesh mesh = grid.terrain.GetComponent<MeshFilter>().mesh;
        // There are 36 cells, each with 6 sides of 4 triangles, and each triangle takes 3 indices.
        Assert.Equal(36 * 6 * 4 * 3, mesh.triangles.Length);
        // No vertex is shared, so each triangle index has a vertex of its own.
        Assert.Equal(mesh.triangles.Length, mesh.vertices.Length);
        // The first cell is (0,0), grassland; (4,0) is the third, a swamp.
        HexCellBhr swamp = grid.GetCell(new CellPos(4, 0));
        // Each cell uses 6*4*3 = 72 vertices, so the third cell starts at index 144, and its first
        // vertex is the cell centre.
        Assert.Equal(swamp.Position, mesh.vertices[2 * 72]);
        // uv3.x holds the terrain type of the cell that owns the vertex.
        Assert.Equal((float)HexCellType.hctSwamp, mesh.uv3[2 * 72].x);
        Assert.Equal((float)HexCellType.hctGrassland, mesh.uv3[0].x);
    }
}
