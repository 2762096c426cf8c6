/*
 * Plays level 1 through GameScene's command strings (clicks on named objects, waits, and mouse,
 * drag, pinch and wheel input). It checks the outcome two ways: in the battle model, through
 * BattleHelper's armies and their HP and energy, and in the text that GameScene.Show prints for a
 * part of the scene. Fight places the armies and starts the battle, so At finds armies only after
 * it. ToRound lets PlayerLoop run the NPC turn, and Aim turns a target cell into the mouse
 * position that pulls the catapult's launcher. Several tests change config entries or army values
 * in place before acting.
 */
using System.Collections.Generic;
using HexCore;
using HOT.Battle;
using HOT.Config;
using Hot.Battle.Calculator;
using HOT.Battle.Calculator;
using UnityEngine;
using Xunit;

/// <summary>
/// Level 1 beyond the basic battle: the catapult launcher, anger skills and buffs, fog of war,
/// the army panels, the enemy list and the map view. Level 1: castle (8,4), tower (11,3), enemy
/// melee (3,5); army list items 1 infantry, 2 archers, 3 catapult.
/// </summary>
public class BattleExtrasTests
{
    /// <summary>Enters level 1, places (cell, army list item) pairs and begins the fight.</summary>
    static void Fight(params (string cell, int item)[] armies)
    {
        GameScene.LoggedIn();
        GameScene.Run("click btnStart");
        // Each pair clicks the cell's terrain and then the army list's icon button, with the item
        // number given as the button's index after '#'.
        foreach ((string cell, int item) in armies)
        {
            GameScene.Run("click " + cell + "/imgTerrain", "click DlgArmyItem/btnIcon#" + item);
        }
        // Once the fight begins, the scene gets 2 seconds before the test goes on.
        GameScene.Run("click btnBeginFight", "wait 2");
    }

    static Army At(int x, int y)
    {
        return BattleHelper.GetArmyOnPos(new CellPos(x, y));
    }

    /// <summary>Lets the NPC turn play until the round has begun.</summary>
    static void ToRound(int round)
    {
        // At most 300 steps of 0.1 s, so about 30 s of game time; the loop gives up silently and
        // the caller's next asserts show the failure, after one more second has run.
        for (int i = 0; i < 300 && BattleDefine.Round < round; i++)
        {
            PlayerLoop.Run(0.1f);
        }
        PlayerLoop.Run(1f);
    }

    /// <summary>
    /// The mouse pulled back from the catapult on `from` so that its stone lands on `to` (the
    /// launcher throws dis / 0.5 + 15 world units opposite the pull, dis = pull / 10).
    /// </summary>
    static string Aim(CellPos from, CellPos to, string action)
    {
        // Solves the throw for the pull: |d| = pull / 5 + 15, so pull = 5 * (|d| - 15) along d,
        // and a target 25 units off needs a pull of 50. Screen x follows world x and screen y
        // follows world z, since the camera looks straight down. The mouse goes on the far side of
        // the catapult from the target; when |d| is under 15 the factor is negative and it lands
        // on the target's side instead.
        Vector3 a = HexMetrics.GetWorldPosByCoord(from), d = HexMetrics.GetWorldPosByCoord(to) - a;
        Vector3 s = Camera.main.WorldToScreenPoint(a), pull = d * (5f * (d.magnitude - 15f) / d.magnitude);
        // InvariantCulture keeps '.' as the decimal point whatever the machine's locale, so the
        // command's numbers read the same everywhere.
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0} {1} {2}", s.x - pull.x, s.y - pull.z, action);
    }

    [Fact]
    public void CatapultLauncherWaitsForItsAimThenAttacksTheArea()
    {
        // Catapult (item 3) on 1,1 and infantry (item 1) on 0,0; selecting the catapult shows the
        // launcher switch under its view, Army7.
        Fight(("1,1", 3), ("0,0", 1));
        GameScene.Run("click 1,1/imgTerrain");
        Assert.Contains("Army7/LauncherSwitchPrefab/LauncherSwitch: launcher", GameScene.Show("Army7"));
        // With the launcher open, clicking 3,1 shows a stone and leaves the catapult on 1,1 rather
        // than moving it there.
        GameScene.Run("click LauncherSwitch", "click 3,1/imgTerrain", "wait 1");
        Assert.Contains("StoneTrans: stone", GameScene.Show("Army7"));
        Assert.NotNull(At(1, 1));

        // Ending the turn closes the selection while the launcher is open: the next turn takes input.
        GameScene.Run("click btnNext");
        ToRound(2);
        Assert.DoesNotContain("StoneTrans", GameScene.Show("Army7"));
        // Round 2: the catapult moves from 1,1 to 5,1, and then the turn is ended.
        GameScene.Run("click 1,1/imgTerrain", "click 5,1/imgTerrain", "wait 2", "click btnNext");
        ToRound(3);
        Assert.NotNull(At(5, 1));

        CellPos cat = new CellPos(5, 1), castle = new CellPos(8, 4);
        // Pressing at the aim point and then moving the mouse highlights the castle's cell before
        // anything is thrown.
        GameScene.Run("click 5,1/imgTerrain", "click LauncherSwitch", Aim(cat, castle, "down"), Aim(cat, castle, "move"));
        Assert.Contains("8,4/imgHighlight: highlight", GameScene.Show("gridCanvas"));
        GameScene.Run(Aim(cat, castle, "up"), "wait 3");
        // The castle has 36 HP and the stone takes 10 to 13, the catapult's damage as its army
        // info shows; one attack adds 50 energy.
        Assert.InRange(At(8, 4).CurHP, 36 - 13, 36 - 10);
        Assert.Equal(50, At(5, 1).CurEnergy);
        // After the throw the launcher switch is gone, and the infantry on 0,0 still has all 40
        // HP, so the area did not reach it.
        Assert.DoesNotContain("LauncherSwitch: launcher", GameScene.Show("Army7"));
        GameScene.Run("click 0,0/imgTerrain", "click btnArmyDetail");
        Assert.Contains("txtHP: 40/40", GameScene.Show("DlgArmyDetail"));
    }

    [Fact]
    public void LauncherTargetsAreTheAttacksCellsAndFullEnergyMakesItTheSkill()
    {
        // Two catapults; the second one's switch is reached as LauncherSwitch#2.
        Fight(("1,1", 3), ("2,0", 3));
        // Every reported cell is attacked as an area, from wherever the launcher reports it.
        GameScene.Run("click 1,1/imgTerrain", "click LauncherSwitch");
        // Calling onSelectTargets directly skips aiming with the mouse.
        Object.FindObjectOfType<Launcher>().onSelectTargets(new List<CellPos> { new CellPos(3, 5), new CellPos(8, 4) });
        GameScene.Run("wait 3");
        Assert.InRange(At(8, 4).CurHP, 36 - 13, 36 - 10);
        // The enemy melee (45 HP) only has to lose between 1 and 13.
        Assert.InRange(At(3, 5).CurHP, 45 - 13, 45 - 1);
        Assert.Equal(50, At(1, 1).CurEnergy);

        // With full energy the same report strikes with the skill: double damage, energy spent.
        // The castle is healed first, so the skill's damage can't finish it off.
        At(8, 4).CurHP = 36;
        At(2, 0).CurEnergy = 100;
        GameScene.Run("click 2,0/imgTerrain", "click LauncherSwitch#2");
        Object.FindObjectOfType<Launcher>().onSelectTargets(new List<CellPos> { new CellPos(8, 4) });
        GameScene.Run("wait 3");
        // Doubling the stone's 10 to 13 gives the 20 to 26 asserted.
        Assert.InRange(36 - At(8, 4).CurHP, 20, 26);
        Assert.Equal(0, At(2, 0).CurEnergy);
    }

    [Fact]
    public void LauncherAimsWithinTheArmysOwnRange()
    {
        Fight(("1,1", 3));
        // With a minimum range of 1 the next cell is a target, not forbidden.
        HOT.Config.ConfigMgr.Instance.GetFight(7).min_range = 1;
        CellPos cat = new CellPos(1, 1), next = new CellPos(3, 1);
        GameScene.Run("click 1,1/imgTerrain", "click LauncherSwitch", Aim(cat, next, "down"), Aim(cat, next, "move"));
        // The highlight on 3,1 shows the cell is accepted as a target.
        Assert.Contains("3,1/imgHighlight: highlight", GameScene.Show("gridCanvas"));
    }

    [Fact]
    public void AnArmyKilledRightAfterItsHitKeepsItsDeathUntilItGoes()
    {
        // Two skill stones (20-26 each) kill the castle (36 hit points).
        Fight(("1,1", 3), ("2,0", 3));
        // The castle's view is taken before the stones, since the asserts below read its blood and
        // animator.
        ArmyCtrlBhr castle = BattleTests.ViewAt(8, 4);
        At(1, 1).CurEnergy = 100;
        At(2, 0).CurEnergy = 100;
        GameScene.Run("click 1,1/imgTerrain", "click LauncherSwitch");
        Object.FindObjectOfType<Launcher>().onSelectTargets(new List<CellPos> { new CellPos(8, 4) });
        GameScene.Run("wait 3", "click 2,0/imgTerrain", "click LauncherSwitch#2");
        Object.FindObjectOfType<Launcher>().onSelectTargets(new List<CellPos> { new CellPos(8, 4) });
        // Until waits on the view's blood rather than the model, so the timing below counts from
        // the view's death.
        BattleTests.Until(() => castle.Blood.IsDie());
        // The hit's return to Stand (0.5 s) comes before the death ends (1 s).
        GameScene.Run("wait 0.7");
        // Reading at 0.7 s falls after the hit's return to Stand and before the death ends, so the
        // state must still be the one the death set.
        Assert.Equal(4, castle.AnimPlayer.Animator.integers["state"]);
    }

    [Fact]
    public void EnergyFillsWithAttacksAndFullEnergyStrikesWithTheSkillAndItsBuffs()
    {
        // Archers (item 2) move to 6,2 in round 1, attack the castle in round 2 and so reach 50 of
        // 100 energy.
        Fight(("1,1", 2));
        GameScene.Run("click 1,1/imgTerrain", "click 6,2/imgTerrain");
        ToRound(2);
        GameScene.Run("click 6,2/imgTerrain", "click 8,4/imgTerrain");
        ToRound(3);
        GameScene.Run("click 6,2/imgTerrain", "click btnArmyDetail");
        Assert.Contains("txtAnger: 50/100", GameScene.Show("DlgArmyDetail"));
        // A second attack on the castle fills energy to 100, which shows the energy-full marker
        // and buff 201.
        GameScene.Run("click 8,4/imgTerrain", "wait 3");
        Assert.Contains("Army3/EnergyFullPrefab: energy full", GameScene.Show("Army3"));
        Assert.Contains("buffPanel/BuffPrefab: 201", GameScene.Show("Battle/MapArmy"));

        // Full energy: the range buff reaches the tower three cells off, and the attack is the skill.
        ToRound(4);
        GameScene.Run("click 6,2/imgTerrain", "click 11,3/imgTerrain", "wait 3");
        // The tower has 30 HP; the skill doubles the archers' 8~11 to 16 to 22.
        Assert.InRange(At(11, 3).CurHP, 30 - 22, 30 - 16);
        // The skill spends the energy; its buff 202 then adds 20 for this fight.
        Assert.Equal(20, At(6, 2).CurEnergy);
        string map = GameScene.Show("Battle/MapArmy");
        Assert.Contains("buffPanel/BuffPrefab: 202", map);
        Assert.DoesNotContain("BuffPrefab: 201", map);
        Assert.DoesNotContain("energy full", map);
    }

    [Fact]
    public void ASuppressArmysLineSkillHitsItsLineAndASkillWithNoBuffsListsNone()
    {
        Fight(("2,0", 3));
        AngerInfo skill = ConfigMgr.Instance.GetAnger(7);
        // Army 7's anger skill is switched to the horizontal line type.
        skill.type = (int)AngerType.AngerHorSelfAttack;
        // From 2,0 towards 8,0, only 6,0 is returned as an enemy to hit.
        Assert.Equal(new[] { new CellPos(6, 0) }, AngerCalc.GetAngerSkillCanAttackEnemy(At(2, 0), new CellPos(2, 0), new CellPos(8, 0)));
        BattleManager.Instance.battle.AddArmy_edt(new CellPos(4, 2), 20, 2);
        // The army added on 4,2 is the skill order's whole range.
        AngerSkillOrder order = StrategyCalc.GetAngerSkill(At(2, 0), new CellPos(4, 2), CellPos.Minus);
        Assert.Equal(new[] { new CellPos(4, 2) }, order.Range);

        // An empty self_buffid gives army 7 no self buffs, while army 3 keeps 201 and 202 and
        // gives enemies none.
        skill.self_buffid = "";
        Assert.Empty(AngerCalc.GetAngerSkillBuffToMe(7));
        Assert.Empty(AngerCalc.GetAngerSkillBuffToEnemy(3));
        Assert.Equal(new[] { 201, 202 }, AngerCalc.GetAngerSkillBuffToMe(3));
    }

    [Fact]
    public void BuffsOfNRoundsGoAfterNRoundSwitchesAndACellBombHurtsAtEachRoundEnd()
    {
        Fight(("0,0", 1));
        Army infantry = At(0, 0);
        // Buffs 102 and 103 go on the infantry, and 1701 on its cell.
        BuffManager.Instance.AddBuff(infantry, 102);
        BuffManager.Instance.AddBuff(infantry, 103);
        BuffManager.Instance.AddBuff(infantry.CurPos, 1701);
        Assert.Contains("BuffPrefab: 102", GameScene.Show("Battle/MapArmy"));

        GameScene.Run("click btnNext");
        ToRound(2);
        string map = GameScene.Show("Battle/MapArmy");
        Assert.DoesNotContain("BuffPrefab: 102", map);
        Assert.Contains("BuffPrefab: 103", map);
        // After the first round switch, 102 is gone, 103 stays, and the cell bomb has taken 5 of
        // 40 HP.
        Assert.Contains("numTxt: 35/40", map);

        GameScene.Run("click btnNext");
        ToRound(3);
        Assert.DoesNotContain("BuffPrefab: 103", GameScene.Show("Battle/MapArmy"));
        // After the second switch, 103 is gone and HP is down to 30; the third switch leaves it at
        // 30.
        Assert.Equal(30, infantry.CurHP);
        GameScene.Run("click btnNext");
        ToRound(4);
        Assert.Equal(30, infantry.CurHP);
    }

    [Fact]
    public void FogHidesEnemiesUntilAMoveSeesThemAndAWonBattleRevealsTheMap()
    {
        Fight(("2,0", 3));
        string map = GameScene.Show("Battle/MapArmy");
        // At the start Army11 is visible and Army20 is hidden by fog.
        Assert.Contains("Army11/Main", map);
        Assert.DoesNotContain("Army20/Main", map);
        // Moving the catapult to 4,2 brings Army20 into sight but not Army13, and 11,5 stays
        // fogged.
        GameScene.Run("click 2,0/imgTerrain", "click 4,2/imgTerrain", "wait 2");
        map = GameScene.Show("Battle/MapArmy");
        Assert.Contains("Army20/Main", map);
        Assert.DoesNotContain("Army13/Main", map);
        Assert.Contains("11,5/imgVisionMask: fog", GameScene.Show("gridCanvas"));

        // The castle at 1 HP falls to a single stone, which wins the battle.
        At(8, 4).CurHP = 1;
        ToRound(2);
        CellPos cat = new CellPos(4, 2), castle = new CellPos(8, 4);
        // Here the mouse is released with no move step between press and release.
        GameScene.Run("click 4,2/imgTerrain", "click LauncherSwitch", Aim(cat, castle, "down"), Aim(cat, castle, "up"), "wait 4");
        Assert.Contains("DlgWin", GameScene.Show("DlgWin"));
        // Winning shows Army13 and lifts the fog from every cell.
        Assert.Contains("Army13/Main", GameScene.Show("Battle/MapArmy"));
        Assert.DoesNotContain("fog", GameScene.Show("gridCanvas"));
    }

    [Fact]
    public void ArmyDetailShowsTheSelectedArmysPagesAndATowersOnePage()
    {
        Fight(("2,0", 2));
        // Buff 202 is added directly so that the detail lists its description.
        BuffManager.Instance.AddBuff(At(2, 0), 202);
        GameScene.Run("click 2,0/imgTerrain", "click btnArmyDetail");
        string detail = GameScene.Show("DlgArmyDetail");
        foreach (string s in new[] { "tfPage1/txtHP: 30/30", "txtMotion: 3/3", "txtAttackDamage: 8~11", "txtAttackRange: 1~2", "txtVision: 4",
            "txtAnger: 0/100", "txtAngerSkill: 连珠箭", "goBuffItem/txtDesc: 每次战斗怒气+20" })
        {
            Assert.Contains(s, detail);
        }
        // The skill description and page 2 stay out of the dump until their buttons are clicked.
        Assert.DoesNotContain("txtSkillDesc", detail);
        Assert.DoesNotContain("txtSpecial", detail);
        GameScene.Run("click btnSkillDesc");
        Assert.Contains("goSkillDesc/txtSkillDesc: 怒气满时射程+1", GameScene.Show("DlgArmyDetail"));
        GameScene.Run("click btnToPage2");
        detail = GameScene.Show("DlgArmyDetail");
        Assert.Contains("tfPage2/txtSpecial: 远程射手", detail);
        Assert.DoesNotContain("tfPage1", detail);
        GameScene.Run("click btnToPage1");
        Assert.DoesNotContain("tfPage2", GameScene.Show("DlgArmyDetail"));

        // The archers move to 6,2 before the enemy tower on 11,3 is selected in round 2.
        GameScene.Run("click 2,0/imgTerrain", "click 6,2/imgTerrain");
        ToRound(2);
        GameScene.Run("click 11,3/imgTerrain", "click btnArmyDetail");
        detail = GameScene.Show("DlgArmyDetail");
        // The tower gets a single page of its own, with no tfPage parts.
        Assert.Contains("goPageTower/txtHP_Tower: 30/30", detail);
        Assert.Contains("goPageTower/txtAttackRange_Tower: 1~2", detail);
        Assert.DoesNotContain("tfPage", detail);
    }

    [Fact]
    public void ArmyInfoFromTheArmyListAndTheEnemyListShowsStatsAndTacticTips()
    {
        GameScene.LoggedIn();
        // Before the fight, the catapult's info (army list item 3) opens from its info button.
        GameScene.Run("click btnStart", "click 2,0/imgTerrain", "click DlgArmyItem/btnInfo#3");
        string info = GameScene.Show("DlgArmyInfo");
        foreach (string s in new[] { "txtName: 投石车", "txtHP: 30", "txtDamage: 10~13", "goMotion/txtMotion: 2", "txtAttackRange: 2~3",
            "txtDesc: 攻城器械", "goArmyInfo/btnCompose" })
        {
            Assert.Contains(s, info);
        }
        // The army list's info has a compose button but no besiege button; clicking compose twice
        // shows its hint and then hides it.
        Assert.DoesNotContain("btnBesiege", info);
        GameScene.Run("click goArmyInfo/btnCompose");
        Assert.Contains("btnCompose/DlgHintSizeFilter/txtHint: <b>合成</b>", GameScene.Show("DlgArmyInfo"));
        GameScene.Run("click goArmyInfo/btnCompose");
        Assert.DoesNotContain("txtHint", GameScene.Show("DlgArmyInfo"));
        GameScene.Run("click DlgArmyInfo/btnCancel", "click DlgArmyList/btnCancel");

        // The enemy list's soldier item opens info with btnBesiege, and its skill hint names the
        // skill.
        GameScene.Run("click tfSoliderContainer/goItem/btnArmy");
        Assert.Contains("goArmyInfo/btnBesiege", GameScene.Show("DlgArmyInfo"));
        GameScene.Run("click goArmyInfo/btnSkill");
        Assert.Contains("btnSkill/DlgHintSizeFilter/txtHint: <b>破阵</b>", GameScene.Show("DlgArmyInfo"));
        GameScene.Run("click DlgArmyInfo/btnCancel", "click tfTowerContainer/goItem/btnArmy");
        info = GameScene.Show("DlgArmyInfo");
        Assert.Contains("txtName: 箭塔", info);
        // The tower's info shows an attack cooldown and neither the army part nor motion.
        Assert.Contains("goAttackCD/txtAttackCD: 0", info);
        Assert.DoesNotContain("goArmyInfo", info);
        Assert.DoesNotContain("goMotion", info);

        // Army 17 has no anger skill: its skill tip says so.
        Object.FindObjectOfType<DlgArmyInfo>().SetData(17);
        GameScene.Run("click goArmyInfo/btnSkill");
        Assert.Contains("btnSkill/DlgHintSizeFilter/txtHint: <b>无</b>", GameScene.Show("DlgArmyInfo"));
    }

    [Fact]
    public void EnemyListShowsKindsCountsAndPositionHintsAndTenRoundClicksShowCoordinates()
    {
        GameScene.LoggedIn();
        GameScene.Run("click btnStart");
        // Before the fight, the enemy list counts one soldier (20) and one tower (13), and both
        // get NPC icons even though Army20 itself is hidden.
        string screen = GameScene.Show();
        foreach (string s in new[] { "tfSoliderContainer/goItem/btnArmy: 20", "tfSoliderContainer/goItem/txtCount: x1",
            "tfTowerContainer/goItem/btnArmy: 13", "tfTowerContainer/goItem/txtCount: x1", "Army20/NpcIconPrefab: NPC", "Army13/NpcIconPrefab: NPC" })
        {
            Assert.Contains(s, screen);
        }
        Assert.DoesNotContain("Army20/Main", screen);

        GameScene.Run("click 0,0/imgTerrain", "click DlgArmyItem/btnIcon#1", "click btnBeginFight", "wait 2");
        // Once the fight begins, the NPC icons are gone.
        Assert.DoesNotContain("NpcIconPrefab", GameScene.Show("Battle/MapArmy"));
        // Nine clicks on the round counter show no coordinates; the tenth shows each cell's
        // position text.
        for (int i = 0; i < 9; i++)
        {
            GameScene.Run("click txtRounds");
        }
        Assert.DoesNotContain("posTxt", GameScene.Show("gridCanvas"));
        GameScene.Run("click txtRounds");
        Assert.Contains("gridCanvas/3,5/posTxt: 3,5", GameScene.Show("gridCanvas"));
    }

    [Fact]
    public void DraggingACellPansTheCameraAndPinchingZoomsIt()
    {
        GameScene.LoggedIn();
        GameScene.Run("click btnStart");
        HexMapCamera camera = Object.FindObjectOfType<HexMapCamera>();
        float x = camera.transform.localPosition.x;
        // A drag of 100 moves the rig 100 * 8 * 0.012 * moveSpeed 100 * deltaTime = 32 against it.
        GameScene.Run("drag 3,3/imgTerrain 100 0");
        // That 32 puts deltaTime at 1/30 s, since 100 * 8 * 0.012 * 100 = 960.
        Assert.Equal(x - 32f, camera.transform.localPosition.x, 3);
        // The stick starts at -86 (zoom 0.8 of -250..-45); a pinch of 100 moves zoom by 0.1.
        GameScene.Run("pinch 100");
        // Zoom 0.9 gives -250 + 205 * 0.9 = -65.5; the pinch of -200 then gives zoom 0.7, so -250
        // + 205 * 0.7 = -106.5.
        Assert.Equal(-65.5f, camera.stick.localPosition.z, 3);
        GameScene.Run("pinch -200");
        Assert.Equal(-106.5f, camera.stick.localPosition.z, 3);
        // The wheel zooms as far as stickMaxZoom; a finger drag pans until the map's edge.
        GameScene.Run("wheel 0.5");
        // Zoom is held at 1, which is -45, however far the wheel would take it.
        Assert.Equal(-45f, camera.stick.localPosition.z, 3);
        GameScene.Run("fingerdrag -100 0");
        // A finger drag of -100 moves the rig by +32, back to where it began; a drag of 10000
        // would take it far below 0 but stops at the edge, x = 0.
        Assert.Equal(x, camera.transform.localPosition.x, 3);
        GameScene.Run("fingerdrag 10000 0");
        Assert.Equal(0f, camera.transform.localPosition.x, 3);
    }
}
