/*
 * Drives the map editor and the test panel through GameScene commands and checks the battle data
 * the editor writes. LoggedIn swaps Console.Error for a StringWriter so a test can assert that no
 * exception was logged, and Dispose restores the original writer after each test. NewMap builds a
 * 6 x 4 map named m1 that most tests edit. Click and Tap act through the UI, while Terrain, ArmyOn
 * and BirthOn read the map cells, the NPC lord's armies and the birth list directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using HexCore;
using HOT.Battle;
using HOT.UI;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The map editor and the test panel, driven with the host's commands.</summary>
public class EditorTests : IDisposable
{
    /// <summary>
    /// Taken when xUnit creates the class for a test, then restored in Dispose so one test's
    /// captured log doesn't remain the error stream.
    /// </summary>
    readonly TextWriter stderr = Console.Error;

    public void Dispose()
    {
        Console.SetError(stderr);
    }

    /// <summary>
    /// Three cells on row 1 of the 6 x 4 map, named A, B and C in the assertions.
    /// </summary>
    static readonly CellPos A = new CellPos(3, 1), B = new CellPos(5, 1), C = new CellPos(1, 1);

    /// <summary>Logs in with the game's log captured; the log must show no exception at the end.</summary>
    static StringWriter LoggedIn()
    {
        // Capture starts before login, so errors during startup also reach the log.
        StringWriter log = new StringWriter();
        Console.SetError(log);
        GameScene.LoggedIn();
        return log;
    }

    /// <summary>Edit Home, then New: a 6 x 4 map named m1.</summary>
    static StringWriter NewMap()
    {
        StringWriter log = LoggedIn();
        // 4 rows and 6 columns give the 24 cells counted in the New test.
        GameScene.Run("click btnEditHome", "click btnNew", "type ifMissionID m1", "type ifRowCnt 4", "type ifColumnCnt 6", "click btnCreate");
        return log;
    }

    /// <summary>Clicks cells by name, e.g. Click("3,1", "5,1").</summary>
    static void Click(params string[] cells)
    {
        // All clicks go into one Run call and are made in the given order.
        GameScene.Run(cells.Select(c => "click " + c + "/imgTerrain").ToArray());
    }

    /// <summary>A tap on the ground at the screen point of the cell's world position.</summary>
    static void Tap(CellPos cell)
    {
        // Projects the cell's world position to the screen and taps there, going through the
        // ground tap rather than a cell image. FormattableString.Invariant keeps a decimal point
        // in the numbers.
        Vector3 p = Camera.main.WorldToScreenPoint(HexMetrics.GetWorldPosByCoord(cell));
        GameScene.Run(FormattableString.Invariant($"tap {p.x} {p.y}"));
    }

    static HexCellType? Terrain(CellPos pos)
    {
        // Null when the map has no cell at pos, as after erasing it.
        return BattleHelper.DataMngr.MapMngr.GetMap().GetCell(pos)?.CellType;
    }

    static bool ArmyOn(CellPos pos)
    {
        // Armies added in the editor are checked on the NPC lord.
        return BattleHelper.DataMngr.LordMngr.GetLordNPC().ArmyMngr.IsArmyOnPos(pos);
    }

    static bool BirthOn(CellPos pos)
    {
        return BattleHelper.DataMngr.BatData.BirthCells.Contains(pos);
    }

    [Fact]
    public void EditHomeOpensTheEditorAndHidesTheMenu()
    {
        StringWriter log = LoggedIn();
        // Opening the editor replaces the main menu.
        GameScene.Run("click btnEditHome");
        string screen = GameScene.Show();
        Assert.Contains("DlgMapEditor/btnNew", screen);
        Assert.DoesNotContain("DlgMain", screen);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void NewMakesAMapOfTheGivenSizeAndAsksToSaveTheOneBeingEdited()
    {
        StringWriter log = LoggedIn();
        // The dialog starts at 10 by 10. Creating with no id, a non-numeric row count or 0 rows
        // makes no battle.
        GameScene.Run("click btnEditHome", "click btnNew");
        string dialog = GameScene.Show("DlgNewMission");
        Assert.Contains("ifRowCnt: 10", dialog);
        Assert.Contains("ifColumnCnt: 10", dialog);
        GameScene.Run("click btnCreate");
        Assert.False(BattleManager.Instance.IsExistBattle());
        GameScene.Run("type ifMissionID m1", "type ifRowCnt x", "click btnCreate", "type ifRowCnt 0", "click btnCreate");
        Assert.False(BattleManager.Instance.IsExistBattle());

        // A valid size shows the hint with width × height and fills the map with 24 grassland
        // cells.
        GameScene.Run("type ifMissionID m1", "type ifRowCnt 4", "type ifColumnCnt 6", "click btnCreate");
        string screen = GameScene.Show();
        Assert.Contains("txtHint: m1 (尺寸:6×4)", screen);
        Assert.DoesNotContain("DlgNewMission", screen);
        Assert.Equal(24, GameScene.Show("gridCanvas").Split('\n').Count(l => l.Contains("/imgTerrain: grassland")));

        // With a map open, New first asks to save. Yes shows the not-yet-open tip and still opens
        // the dialog, Close dismisses it, and No goes straight to the dialog.
        GameScene.Run("click btnNew");
        Assert.Contains("DlgConfirm/txtMsg: 当前正在编辑，是否保存？", GameScene.Show());
        GameScene.Run("click btnYes");
        screen = GameScene.Show();
        Assert.Contains("DlgTip/Panel/Text: 功能暂未开放", screen);
        Assert.Contains("DlgNewMission/btnCreate", screen);
        GameScene.Run("click btnClose");
        Assert.DoesNotContain("DlgNewMission", GameScene.Show());
        GameScene.Run("click btnNew", "click btnNo");
        Assert.Contains("DlgNewMission/btnCreate", GameScene.Show());
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void TheRightPanelListsTheChoicesAndSetsTheMode()
    {
        // The panel starts in drag mode with the terrain list. tgForce swaps the list to armies,
        // and tgBirth leaves a single birth entry.
        StringWriter log = NewMap();
        DlgRightPanel panel = UnityEngine.Object.FindObjectOfType<DlgRightPanel>();
        Assert.Equal(OpType.otDrag, panel.Opty);
        string items = GameScene.Show("tfContent");
        Assert.Contains("txtTitle: 草地", items);
        Assert.DoesNotContain("txtTitle: 城堡", items);
        GameScene.Run("click tgForce");
        items = GameScene.Show("tfContent");
        Assert.Contains("txtTitle: 城堡", items);
        Assert.DoesNotContain("txtTitle: 草地", items);
        GameScene.Run("click tgBirth");
        Assert.Equal("txtTitle: 出生点", GameScene.Show("tfContent").Split('\n').Single(l => l.Contains("txtTitle")).Split('/').Last());

        // Force item 4 is army 11, and picking it switches to add mode. Erase and Drag switch the
        // mode back, and btnShowPnl toggles the panel.
        GameScene.Run("click tgForce", "click btnItem#4");
        Assert.Equal((OpType.otAdd, ChoiceType.ctForce, 11), (panel.Opty, panel.Choicety, panel.CurChoiceID));
        GameScene.Run("click btnErase");
        Assert.Equal(OpType.oterase, panel.Opty);
        GameScene.Run("click btnDrag");
        Assert.Equal(OpType.otDrag, panel.Opty);
        GameScene.Run("click btnShowPnl");
        Assert.DoesNotContain("DlgRightPanel", GameScene.Show());
        GameScene.Run("click btnShowPnl");
        Assert.Contains("DlgRightPanel/tgCell", GameScene.Show());
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void CellClicksAddAndEraseInTheirModesAndATapBringsAnErasedCellBack()
    {
        StringWriter log = NewMap();
        // In drag mode a click changes nothing, even with item 5 picked.
        GameScene.Run("click btnItem#5", "click btnDrag");
        Click("3,1");
        Assert.Equal(HexCellType.hctGrassland, Terrain(A));

        // Picking an item switches to add mode. Item 3 paints forest, force item 1 puts an
        // infantry on A, and the birth item marks B.
        GameScene.Run("click btnItem#3");
        Click("3,1");
        Assert.Contains("3,1/imgTerrain: forest", GameScene.Show("3,1"));
        GameScene.Run("click tgForce", "click btnItem#1");
        Click("3,1");
        GameScene.Run("click tgBirth", "click btnItem");
        Click("5,1");
        Assert.True(ArmyOn(A) && BirthOn(B));
        Assert.Contains("Army2/Main: 步兵", GameScene.Show("MapArmy"));

        // Erase acts on the selected tab. Birth (still selected) removes B's point, force removes
        // A's army, and cell removes A itself, which then drops out of the grid.
        GameScene.Run("click btnErase");
        Click("5,1");
        GameScene.Run("click tgForce");
        Click("3,1");
        Assert.False(ArmyOn(A) || BirthOn(B));
        GameScene.Run("click tgCell");
        Click("3,1");
        Assert.Null(Terrain(A));
        Assert.DoesNotContain("3,1", GameScene.Show("gridCanvas"));

        // An erased cell has no image to click, so a ground tap at its position brings it back;
        // item 2 paints it as lake.
        GameScene.Run("click btnItem#2");
        Tap(A);
        Assert.Contains("3,1/imgTerrain: lake", GameScene.Show("3,1"));
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void AnArmyShownInTheRedCampTakesItsCellOnceAndErasesAgain()
    {
        NewMap();
        Battle battle = BattleManager.Instance.battle;
        // AddArmy_edt returns null when the cell is already taken, so only the first army is kept.
        // After the remove, no army is left on A.
        Assert.NotNull(battle.AddArmy_edt(A, 2, LordDCamp.Red));
        Assert.Null(battle.AddArmy_edt(A, 3, LordDCamp.Red));
        battle.RemoveArmy_edt(A, LordDCamp.Red);
        Assert.False(ArmyOn(A));
    }

    [Fact]
    public void SaveAndLoadAreNotOpenYet()
    {
        StringWriter log = NewMap();
        // Load with a map open asks to save first; only No goes on to the not-yet-open tip.
        GameScene.Run("click btnLoad");
        string screen = GameScene.Show();
        Assert.Contains("DlgConfirm/txtMsg: 当前正在编辑，是否保存？", screen);
        Assert.DoesNotContain("功能暂未开放", screen);
        GameScene.Run("click btnNo");
        Assert.Contains("DlgTip/Panel/Text: 功能暂未开放", GameScene.Show());

        // After a fresh log and login, Save with no map shows the tip at once.
        log = LoggedIn();
        GameScene.Run("click btnEditHome", "click btnSave");
        Assert.Contains("DlgTip/Panel/Text: 功能暂未开放", GameScene.Show());
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void ExitDestroysTheMapAndShowsTheMenuAgain()
    {
        StringWriter log = NewMap();
        // No ends editing: the battle and the grid are gone and the menu returns. Reopening the
        // editor shows no map hint.
        GameScene.Run("click btnExit");
        Assert.Contains("DlgConfirm/txtMsg: 当前正在编辑，是否保存？", GameScene.Show());
        GameScene.Run("click btnNo");
        string screen = GameScene.Show();
        Assert.False(BattleManager.Instance.IsExistBattle());
        Assert.DoesNotContain("gridCanvas", screen);
        Assert.DoesNotContain("DlgMapEditor", screen);
        Assert.Contains("DlgMain/btnEditHome", screen);
        GameScene.Run("click btnEditHome");
        Assert.DoesNotContain("txtHint", GameScene.Show());
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void TheTestPanelFightsALevelOpensTheEditorAndChecksTheLevelFiles()
    {
        StringWriter log = LoggedIn();
        // Level 2 is refused while level 1 is unpassed. Level 1 opens placing, and btnEditor
        // switches from it to the editor.
        GameScene.Run("type ifTest 2", "click btnFightLevel");
        Assert.Contains("DlgConfirm/txtMsg: 该关卡还未开通，请完成前置关卡。", GameScene.Show());
        GameScene.Run("click btnOK", "type ifTest 1", "click btnFightLevel");
        Assert.Contains("txtPlaceInfo: 已上阵部队：0 / 3", GameScene.Show());
        GameScene.Run("click btnEditor");
        string screen = GameScene.Show();
        Assert.Contains("DlgMapEditor/btnNew", screen);
        Assert.DoesNotContain("BattleCanvas", screen);

        // Level 2 patched with another level id and a cell of no terrain type.
        JObject level = JObject.Parse(Encoding.UTF8.GetString(ResourceMgr.Instance.ReadBytes("Configs/level/2.hms")));
        level["cells"][0]["type"] = 11;
        JObject extra = JObject.Parse((string)level["extra"]);
        extra["others"]["batname"] = "3";
        level["extra"] = extra.ToString();
        // The patch file is written under LocalPatch for the check to read, and finally deletes it
        // even if the check throws.
        string patch = Path.Combine(GameScene.DataFolder, "LocalPatch", "Configs", "level", "2.hms");
        Directory.CreateDirectory(Path.GetDirectoryName(patch));
        File.WriteAllText(patch, level.ToString());
        try
        {
            GameScene.Run("click btnCheck");
        }
        finally
        {
            File.Delete(patch);
        }
        // From the line marking level 1's end, the log must show level 2's id mismatch and the bad
        // terrain at 0,0, then level 2's end line.
        string[] lines = log.ToString().Split('\n').Select(l => l.Trim()).SkipWhile(l => l != "1校验完毕").ToArray();
        Assert.Equal(new[] { "1校验完毕", "-----id和文件名不符：2-----", "-----地形类型错误：0,0-----", "2校验完毕" }, lines.Take(4));
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void TheEditorKeepsArmiesOffLakesAndMountainsAndBirthPointsFromUnderArmies()
    {
        StringWriter log = NewMap();
        GameScene.Run("click tgForce", "click btnItem#1");
        // Clicking 3,1 twice adds only one army.
        Click("3,1", "3,1");
        Assert.Single(BattleHelper.DataMngr.LordMngr.GetLordNPC().ArmyMngr.GetArmyList(false));
        GameScene.Run("click tgCell", "click btnItem#2");
        // Lake and mountain are refused on A, where the army stands, so A stays grassland while C
        // becomes lake and B mountain.
        Click("3,1", "1,1");
        GameScene.Run("click btnItem#5");
        Click("3,1", "5,1");
        Assert.Equal(new HexCellType?[] { HexCellType.hctGrassland, HexCellType.hctLake, HexCellType.hctMountain }, new[] { Terrain(A), Terrain(C), Terrain(B) });
        GameScene.Run("click tgForce", "click btnItem#1");
        // Armies are refused on C's lake and B's mountain, and a birth point is refused under A's
        // army.
        Click("1,1", "5,1");
        Assert.False(ArmyOn(C) || ArmyOn(B));
        GameScene.Run("click tgBirth", "click btnItem");
        Click("3,1");
        Assert.False(BirthOn(A));

        // A birth point first, then an army on it; erasing the cell takes both.
        CellPos d = new CellPos(7, 1);
        // The birth tab is still selected, so this click adds a birth point at D.
        Click("7,1");
        GameScene.Run("click tgForce", "click btnItem#1");
        Click("7,1");
        Assert.True(BirthOn(d) && ArmyOn(d));
        GameScene.Run("click tgCell", "click btnErase");
        Click("7,1");
        Assert.False(BirthOn(d) || ArmyOn(d) || Terrain(d) != null);
        Assert.DoesNotContain("Exception", log.ToString());
    }
}
