/*
 * Plays whole battles through GameScene's host commands and checks both the battle data and the UI
 * text that Show prints. The static helpers wrap the common moves. Place clicks a birth cell and
 * picks from the army list. Order selects an army, targets a cell, and waits for the strategy
 * queue to drain. Until steps frames until a condition holds and then asserts it. StartWithScores
 * writes a save into PlayerPrefs between a fresh start and a non-fresh one, so the player enters
 * the first unpassed level. WinLevel1 is shared by the two winning tests and leaves the win dialog
 * ready for clicks.
 */
using System;
using System.Linq;
using HexCore;
using HOT.Battle;
using UnityEngine;
using Xunit;

/// <summary>
/// A battle played through the host's commands: level 1 (defending enemy, castle at 8,4) and level
/// 2 (attacking enemy, two armies of types 2 and 3, tower at 3,3 next to the birth cell 1,3).
/// </summary>
public class BattleTests
{
    /// <summary>
    /// Reads the data-side army on a cell through BattleHelper; the tests expect null here once a
    /// cell has been emptied.
    /// </summary>
    internal static Army ArmyAt(int x, int y) => BattleHelper.GetArmyOnPos(new CellPos(x, y));

    /// <summary>
    /// The display-side counterpart: the army view on the cell. Its Id is compared with army ids,
    /// and its Visible and Blood state show fog and health bars.
    /// </summary>
    internal static ArmyCtrlBhr ViewAt(int x, int y) => BattleHelper.DisplayMngr.Armys.GetArmy(new CellPos(x, y));

    /// <summary>
    /// All three must hold: the round counter is at the given round, the round manager is in the
    /// red step, and no strategy is still queued. Used after btnNext to wait out the enemy's turn.
    /// </summary>
    internal static bool PlayersTurn(int round) =>
        BattleDefine.Round == round && BattleHelper.DataMngr.RoundMngr.GetCurStep() == RoundStepType.rstRed && !StrategyMgr.Instance.HasStrategyLeft();

    /// <summary>Runs frames until done holds (animations, banners and the AI take game time).</summary>
    internal static void Until(Func<bool> done, float seconds = 40)
    {
        // t adds Time.deltaTime, so seconds counts game time rather than loop passes; at a frame
        // step of 0.02 s, the default 40 allows up to 2000 frames. The Assert after the loop fails
        // the test if done never held.
        for (float t = 0; t < seconds && !done(); t += Time.deltaTime)
        {
            PlayerLoop.Frame();
        }
        Assert.True(done());
    }

    /// <summary>Clicks a birth cell and picks the N-th army of the list (1 infantry, 2 archers, 3 catapult).</summary>
    internal static void Place(int x, int y, int item) => GameScene.Run($"click {x},{y}/imgTerrain", $"click btnIcon#{item}");

    /// <summary>Selects the army on a cell and clicks another cell, then lets the strategy play.</summary>
    internal static void Order(int x, int y, int tx, int ty)
    {
        // One Run with two clicks: the first selects the army on x,y, the second targets tx,ty,
        // which is a move or an attack depending on what stands there.
        GameScene.Run($"click {x},{y}/imgTerrain", $"click {tx},{ty}/imgTerrain");
        // Moves and attacks are queued as strategies. Waiting until the queue is empty settles the
        // army's new cell and the target's hit points before the next order.
        Until(() => !StrategyMgr.Instance.HasStrategyLeft());
    }

    /// <summary>A player who has won level 1 (and perhaps more, as the save says) enters the first unpassed level.</summary>
    internal static void StartWithScores(string scores)
    {
        // The save is written between a fresh start and a non-fresh one, so the second start reads
        // these scores.
        GameScene.Start();
        PlayerPrefs.SetString("score", scores);
        GameScene.Start(fresh: false);
        // btnStart enters the first unpassed level; with {"1":160,"2":0} that is level 2.
        GameScene.Run("type edtMyName Tester", "click btnLogin", "click btnStart");
    }

    /// <summary>
    /// Level 1 won in round 3 on the last click: one infantry hits the castle (36 hit points) in
    /// rounds 2 and 3 (12-15 each, at most 30), the second infantry's hit in round 3 makes at least 36.
    /// </summary>
    static void WinLevel1()
    {
        // Infantry on 0,0 and 1,1 and archers on 2,0 fill all three of level 1's slots.
        Place(0, 0, 1);
        Place(2, 0, 2);
        Place(1, 1, 1);
        GameScene.Run("click btnBeginFight");
        // Round 1 only brings both infantry closer to the castle at 8,4; btnNext then hands the
        // turn to the enemy.
        Order(0, 0, 4, 2);
        Order(1, 1, 3, 1);
        GameScene.Run("click btnNext");
        Until(() => PlayersTurn(2));
        // Round 2: the infantry at 4,2 strikes the castle and the other closes in to 6,2.
        Order(4, 2, 8, 4);
        Order(3, 1, 6, 2);
        GameScene.Run("click btnNext");
        Until(() => PlayersTurn(3));
        // The army that struck from 4,2 is now ordered from 7,3, next to the castle. Its second
        // hit plus the hit from 6,2 brings the total to at least 36.
        Order(7, 3, 8, 4);
        Order(6, 2, 8, 4);
        // Army11 is the castle's object (army id 11). It must be gone and the win dialog shown
        // before the win is checked.
        Until(() => GameObject.Find("Army11") == null && GameObject.Find("DlgWin") != null);
        // The win dialog's buttons get their listeners in Start, on the frame after it shows.
        PlayerLoop.Frame();
    }

    [Fact]
    public void PlacingPutsAllowedArmiesOnBirthCellsUpToTheLimit()
    {
        GameScene.LoggedIn();
        // Clicking a birth cell of level 1 opens the army list.
        GameScene.Run("click btnStart", "click 0,0/imgTerrain");
        string list = GameScene.Show("DlgArmyList");
        // Level 1's list offers icons 2 and 7. Picking item 1 places army id 2, as the view's Id
        // confirms.
        Assert.Contains("imgIcon: 2", list);
        Assert.Contains("imgIcon: 7", list);
        GameScene.Run("click btnIcon#1");
        Assert.Contains("txtPlaceInfo: 已上阵部队：1 / 3", GameScene.Show("goPlaceArmy"));
        Assert.Contains("tfItem/icon: 2", GameScene.Show("goPlaceArmy"));
        Assert.Equal(2, ViewAt(0, 0).Id);

        // Replace swaps the army on 0,0 for item 2, army id 3, and the placed-army strip shows the
        // new icon.
        GameScene.Run("click 0,0/imgTerrain", "click btnReplace", "click btnIcon#2");
        Assert.Equal(3, ViewAt(0, 0).Id);
        Assert.Contains("tfItem/icon: 3", GameScene.Show("goPlaceArmy"));
        // Removing through the detail dialog empties the cell and sets the count back to 0 / 3.
        // The selection buttons and the detail dialog go with it.
        GameScene.Run("click 0,0/imgTerrain", "click btnArmyDetail", "click btnRemove");
        Assert.Null(ViewAt(0, 0));
        string ctrl = GameScene.Show("BattleCanvas");
        Assert.Contains("已上阵部队：0 / 3", ctrl);
        Assert.DoesNotContain("btnRemove", ctrl);
        Assert.DoesNotContain("btnReplace", ctrl);
        Assert.DoesNotContain("btnArmyDetail", ctrl);
        Assert.DoesNotContain("DlgArmyDetail", ctrl);

        // btnInfo#3 opens the info dialog for the third list item instead of placing it.
        GameScene.Run("click 2,0/imgTerrain", "click btnInfo#3");
        Assert.Contains("txtName: 投石车", GameScene.Show("DlgArmyInfo"));

        // Level 2 places armies 2 and 3 only, two of them.
        StartWithScores("{\"1\":160,\"2\":0}");
        // On level 2, item 3 is army 7. Its icon is black, and picking it brings a tip and places
        // nothing on 0,2.
        GameScene.Run("click 0,2/imgTerrain", "click btnIcon#3");
        Assert.Equal(Color.black, GameObject.Find("DlgArmyList").GetComponentsInChildren<DlgArmyItem>().Single(i => i.Armyid == 7).imgIcon.color);
        Assert.Contains("该部队不允许上阵。", GameScene.Show("DlgTip"));
        Assert.Null(ArmyAt(0, 2));
        // With the list still open for 0,2, item 1 places there. Place then fills 1,1, reaching
        // level 2's limit of two, so clicking the third birth cell gives the limit dialog instead
        // of the list.
        GameScene.Run("click btnIcon#1");
        Place(1, 1, 2);
        GameScene.Run("click 1,3/imgTerrain");
        Assert.Contains("txtMsg: 最多上阵2个部队", GameScene.Show("DlgConfirm"));
        Assert.Null(ArmyAt(1, 3));
    }

    [Fact]
    public void BeginFightNeedsAnArmyThenStartsRoundOneUnderFog()
    {
        GameScene.LoggedIn();
        // Begin fight with no army placed is refused, and the birth markers stay.
        GameScene.Run("click btnStart", "click btnBeginFight");
        Assert.Contains("txtMsg: 请先在光圈上布置部队，再开始战斗。", GameScene.Show("DlgConfirm"));
        // Splitting on "birth" and subtracting one counts the occurrences: three markers for three
        // birth cells.
        Assert.Equal(3, GameScene.Show("MapEffect").Split("birth").Length - 1);

        GameScene.Run("click btnOK");
        Place(0, 0, 1);
        // With one army placed the fight starts in round 1: the button and the birth markers go.
        // Fog masks far cells: 2,2 near the army has no mask, while 11,3 is fogged and the enemy
        // there is hidden along with its health bar.
        GameScene.Run("click btnBeginFight");
        string ctrl = GameScene.Show("DlgBattleCtrl");
        Assert.Contains("txtRounds: 第1回合", ctrl);
        Assert.DoesNotContain("btnBeginFight", ctrl);
        Assert.DoesNotContain("birth", GameScene.Show("MapEffect"));
        string grid = GameScene.Show("gridCanvas");
        Assert.DoesNotContain("/2,2/imgVisionMask", grid);
        Assert.Contains("/11,3/imgVisionMask: fog", grid);
        Assert.False(ViewAt(11, 3).Visible);
        Assert.False(ViewAt(11, 3).Blood.gameObject.activeSelf);
    }

    [Fact]
    public void PlayersArmiesShowTheirRangeMoveAttackAndThenPassTheTurn()
    {
        StartWithScores("{\"1\":160,\"2\":0}");
        Place(1, 3, 1);
        Place(1, 1, 2);
        // Selecting the infantry on 1,3 marks its reach. 2,2 shows an edge and 8,2 does not, and
        // the tower at 3,3 is marked as an attack target.
        GameScene.Run("click btnBeginFight", "click 1,3/imgTerrain");
        HexGrid grid = BattleHelper.DisplayMngr.Grid;
        Assert.True(grid.GetCell(new CellPos(2, 2)).showEdge);
        Assert.False(grid.GetCell(new CellPos(8, 2)).showEdge);
        Assert.Contains("3,3/doubleSwordEffectOb: target", GameScene.Show("gridCanvas"));

        // The move is animated, so the test first waits for the view to reach 2,2 and then for the
        // queue to drain. Only then are the data cell and the transform position compared.
        GameScene.Run("click 2,2/imgTerrain");
        Until(() => ViewAt(2, 2) != null);
        Until(() => !StrategyMgr.Instance.HasStrategyLeft());
        Assert.Equal(2, ArmyAt(2, 2).ArmyId);
        Assert.Equal(grid.GetCell(new CellPos(2, 2)).transform.position, ViewAt(2, 2).transform.position);

        ArmyCtrlBhr tower = ViewAt(3, 3);
        // Attacking the tower from 2,2: the damage number appearing marks the hit. With 30 hit
        // points and at least 12 lost, 1 to 18 remain.
        GameScene.Run("click 2,2/imgTerrain", "click 3,3/imgTerrain");
        Until(() => tower.DamageNum.GetComponentsInChildren<TextMesh>().Length > 0);
        int hp = ArmyAt(3, 3).CurHP;
        Assert.InRange(hp, 1, 30 - 12);
        // The health bar text is compared only after the queue drains. The step stays red because
        // the archer on 1,1 can still act.
        Until(() => !StrategyMgr.Instance.HasStrategyLeft());
        Assert.Equal(hp + "/30", tower.Blood.numTxt.text);
        Assert.Equal(RoundStepType.rstRed, BattleHelper.DataMngr.RoundMngr.GetCurStep());

        // The archer is the last army that can act: after its shot the enemy's turn begins.
        Order(1, 1, 3, 3);
        Assert.Equal(RoundStepType.rstBlue, BattleHelper.DataMngr.RoundMngr.GetCurStep());
    }

    [Fact]
    public void TheEnemyActsAfterItsBannerAndRoundTwoIsThePlayers()
    {
        StartWithScores("{\"1\":160,\"2\":0}");
        // A lone infantry on 1,3. Pressing btnNext right after begin fight ends the turn without
        // acting.
        Place(1, 3, 1);
        // The turn ends while the player's banner still stays; the enemy's banner gets its own stay.
        GameScene.Run("click btnBeginFight", "wait 0.3", "click btnNext", "wait 0.3");
        // BlueAct shows the red image, RedAct the blue one.
        Assert.Contains("DlgSwitchRound/imgRed: banner_red", GameScene.Show("BattleCanvas"));
        // During the enemy's banner the enemy army still stands on 6,2.
        Assert.NotNull(ViewAt(6, 2));

        // By round 2 the enemy has left 6,2, and the infantry has taken a hit: from 40, at least
        // 14 lost leaves 1 to 26.
        Until(() => PlayersTurn(2));
        Assert.Null(ViewAt(6, 2));
        Assert.InRange(ArmyAt(1, 3).CurHP, 1, 40 - 14);
        Assert.Contains("txtRounds: 第2回合", GameScene.Show("DlgBattleCtrl"));
        Assert.Contains("DlgSwitchRound/imgBlue: banner_blue", GameScene.Show("BattleCanvas"));
    }

    [Fact]
    public void DestroyingTheCastleWinsScoresAndOpensTheNextGroupForGood()
    {
        // A fresh login enters level 1.
        GameScene.LoggedIn();
        GameScene.Run("click btnStart");
        WinLevel1();
        string win = GameScene.Show("DlgWin");
        // The win dialog splits the score into digit images; imgS1 must carry the first digit of
        // the stored score. A fresh save gives a previous best of 0.
        int score = HOT.Around.LevelManager.Instance.GetLevelScore(1);
        Assert.Contains("uiScore/imgS1: " + score.ToString()[0], win);
        Assert.Contains("txtHScore: 历史最高0", win);

        // Next opens level 2 directly. Cancelling back to the menu then shows the star total and
        // both level scores.
        GameScene.Run("click DlgWin/btnNext");
        Assert.Contains("txtLevelName: 背水一战", GameScene.Show("DlgBattleCtrl"));
        GameScene.Run("click btnCancel", "click btnYes");
        string menu = GameScene.Show("DlgMain");
        Assert.Contains("txtStar: " + score, menu);
        Assert.Contains("LevelItem/txtScore: " + score, menu);
        Assert.Contains("LevelItem/txtScore: 0", menu);

        // After a non-fresh restart and login the same scores are listed, so the win was saved.
        GameScene.Start(fresh: false);
        GameScene.Run("click btnLogin");
        Assert.Contains("LevelItem/txtScore: " + score, GameScene.Show("DlgLevels"));
        Assert.Contains("LevelItem/txtScore: 0", GameScene.Show("DlgLevels"));
    }

    [Fact]
    public void OnceEveryLevelIsWonNextAndStartHaveNothingLeft()
    {
        // Level 2 already has 150 and level 1 has 0, so Start enters level 1. Once it is won, no
        // unpassed level remains.
        StartWithScores("{\"1\":0,\"2\":150}");
        WinLevel1();
        GameScene.Run("click DlgWin/btnNext");
        Assert.Contains("txtMsg: 所有关卡都已通过，敬请期待新版本！", GameScene.Show("DlgConfirm"));
        // Restart from the win dialog still replays the level, beginning again at 0 / 3 placed.
        GameScene.Run("click btnOK", "click DlgWin/btnRestart");
        Assert.Contains("已上阵部队：0 / 3", GameScene.Show("goPlaceArmy"));
        // Leaving to the menu and pressing Start gives the same all-passed message.
        GameScene.Run("click btnCancel", "click btnYes", "click btnStart");
        Assert.Contains("txtMsg: 所有关卡都已通过，敬请期待新版本！", GameScene.Show("DlgConfirm"));
    }

    [Fact]
    public void LosingTheLastArmyShowsTheLoseDialogToReplayOrLeave()
    {
        StartWithScores("{\"1\":160,\"2\":0}");
        // The loop runs twice. The first pass ends with Restart, which must give a playable level
        // again; the second ends with Cancel back to the menu.
        for (int i = 0; i < 2; i++)
        {
            Place(1, 3, 1);
            // The player never acts, and after two skipped turns the lone infantry is lost.
            GameScene.Run("click btnBeginFight", "click btnNext");
            Until(() => PlayersTurn(2));
            GameScene.Run("click btnNext");
            Until(() => GameObject.Find("DlgLose") != null);
            Assert.Equal(0, BattleHelper.DataMngr.LordMngr.GetLordPlayer().ArmyMngr.GetArmyCount());
            // Waits until the player's army object Army2 is gone before leaving, so the next pass
            // starts without a leftover view.
            Until(() => GameObject.Find("Army2") == null);
            GameScene.Run(i == 0 ? "click DlgLose/btnRestart" : "click DlgLose/btnCancel");
        }
        Assert.Contains("btnStart", GameScene.Show("DlgMain"));
        Assert.False(BattleManager.Instance.IsExistBattle());
    }

    [Fact]
    public void RestartWhileFightingAsksAndGoesBackToPlacing()
    {
        GameScene.LoggedIn();
        GameScene.Run("click btnStart");
        Place(0, 0, 1);
        // Restart during the fight first asks for confirmation.
        GameScene.Run("click btnBeginFight", "click btnRestart");
        Assert.Contains("txtMsg: 重新挑战本关卡？", GameScene.Show("DlgConfirm"));
        // Yes goes back to placing: count 0, an empty cell, three birth markers, and a new
        // placement works (item 2 gives army id 3).
        GameScene.Run("click btnYes");
        Assert.Contains("已上阵部队：0 / 3", GameScene.Show("goPlaceArmy"));
        Assert.Null(ViewAt(0, 0));
        Assert.Equal(3, GameScene.Show("MapEffect").Split("birth").Length - 1);
        Place(0, 0, 2);
        Assert.Equal(3, ViewAt(0, 0).Id);
    }
}
