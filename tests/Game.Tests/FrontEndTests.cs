/*
 * Checks the login screen, the main menu and its level list, and entering and leaving a level, all
 * through GameScene commands and the text Show prints. The player name and scores are checked
 * across a non-fresh restart. LevelManager is called directly to pass level 1 where a test needs
 * level 2 open.
 */
using System;
using System.Linq;
using System.Text;
using HOT.Around;
using Xunit;

/// <summary>The front end: login, the main menu and its level list, entering and leaving a level.</summary>
public class FrontEndTests
{
    /// <summary>
    /// The tip shown by Ranking, Wiki and the third button. The tutorial test waits 3 seconds for
    /// each one to go.
    /// </summary>
    const string Toast = "DlgTip/Panel/Text: 功能暂未开放，敬请期待。";

    [Fact]
    public void LoginShowsTheNameInTheMainMenuAndKeepsItForTheNextStart()
    {
        // A fresh start shows the login with an empty name, so Show prints no edtMyName line.
        GameScene.Start();
        string login = GameScene.Show();
        Assert.Contains("DlgLogin/btnLogin", login);
        Assert.DoesNotContain("edtMyName:", login);
        GameScene.Run("type edtMyName Alice", "click btnLogin");
        string menu = GameScene.Show("DlgMain");
        Assert.Contains("txtNickName: Alice", menu);
        Assert.Contains("txtStar: 0", menu);
        Assert.Contains("txtMoney: 0", menu);

        // A non-fresh start fills the field with the saved name.
        GameScene.Start(fresh: false);
        Assert.Contains("edtMyName: Alice", GameScene.Show("DlgLogin"));
    }

    [Fact]
    public void RandomNameTakesALineOfNameTxt()
    {
        GameScene.Start();
        GameScene.Run("click btnRandomName");
        // name.txt is split on both CR and LF so either line ending works. The text after ": " in
        // the field must equal one of the lines.
        string[] names = Encoding.UTF8.GetString(ResourceMgr.Instance.ReadBytes("Configs/name.txt")).Split('\r', '\n');
        string field = GameScene.Show("edtMyName").Split(": ")[1].TrimEnd('\n');
        Assert.Contains(field, names);
    }

    [Fact]
    public void LoginWithAnEmptyNameAsksForOneAndStaysOnLogin()
    {
        GameScene.Start();
        // An empty name brings a confirm dialog, and OK returns to login without the menu.
        GameScene.Run("click btnLogin");
        Assert.Contains("DlgConfirm/txtMsg: 请输入昵称", GameScene.Show());
        GameScene.Run("click DlgConfirm/btnOK");
        string screen = GameScene.Show();
        Assert.DoesNotContain("DlgConfirm", screen);
        Assert.DoesNotContain("DlgMain", screen);
        Assert.Contains("DlgLogin/btnLogin", screen);
    }

    [Fact]
    public void LevelListShowsEachGroupWithItsLevelsAndLocksTheClosedOne()
    {
        GameScene.LoggedIn();
        // The lines are cut at the second group's title: lines before it belong to group one, the
        // rest to group two. Level 1 is open with score 0, while level 2 is locked and shows no
        // score.
        string[] lines = GameScene.Show("DlgLevels").Split('\n');
        int second = Array.FindIndex(lines, l => l.EndsWith("GroupItem/txtTitle: 第二章"));
        string[] first = lines.Take(second).ToArray(), next = lines.Skip(second).ToArray();
        Assert.Contains(first, l => l.EndsWith("GroupItem/txtTitle: 第一章"));
        Assert.Contains(first, l => l.EndsWith("LevelItem/txtName: 兵临城下"));
        Assert.Contains(first, l => l.EndsWith("LevelItem/txtScore: 0"));
        Assert.DoesNotContain(first, l => l.Contains("imgClose"));
        Assert.Contains(next, l => l.EndsWith("LevelItem/txtName: 背水一战"));
        Assert.Contains(next, l => l.EndsWith("LevelItem/imgClose: locked"));
        Assert.DoesNotContain(next, l => l.Contains("txtScore"));
    }

    [Fact]
    public void TutorialOpensItsPanelAndRankingWikiThanksShowTheToast()
    {
        GameScene.LoggedIn();
        GameScene.Run("click btnTutorial");
        Assert.Contains("DlgMain/dlgTutorials: tutorial", GameScene.Show());
        GameScene.Run("click dlgTutorials/btnClose");
        Assert.DoesNotContain("dlgTutorials", GameScene.Show());
        // Each toast goes when its clip ends; the next shows again.
        foreach (string button in new[] { "btnRanking", "btnWiki", "btnTanks" })
        {
            // Each toast must show, then be gone after a 3-second wait, before the next button.
            GameScene.Run("click " + button);
            Assert.Contains(Toast, GameScene.Show());
            GameScene.Run("wait 3");
            Assert.DoesNotContain(Toast, GameScene.Show());
        }
    }

    [Fact]
    public void StartEntersTheFirstUnpassedLevelForPlacing()
    {
        GameScene.LoggedIn();
        // On a fresh save, Start enters level 1 for placing, showing the grid, the castle, the
        // level name and an empty placement count.
        GameScene.Run("click btnStart");
        string screen = GameScene.Show();
        Assert.DoesNotContain("DlgMain", screen);
        Assert.Contains("Battle/HexGrid/gridCanvas/0,0/imgTerrain: grassland", screen);
        Assert.Contains("Battle/MapArmy/Army11/Main: 城堡", screen);
        Assert.Contains("DlgBattleCtrl/txtLevelName: 兵临城下", screen);
        Assert.Contains("txtPlaceInfo: 已上阵部队：0 / 3", screen);
        // Level 1 gives intelligence (information_type 2): the enemy list shows kinds and counts.
        Assert.Contains("tfSoliderContainer/goItem/txtCount: x1", screen);
        Assert.Contains("tfTowerContainer/goItem/txtCount: x1", screen);
    }

    [Fact]
    public void AnOpenedLevelItemEntersItsLevelWithoutEnemyListOnATutorialLevel()
    {
        GameScene.LoggedIn();
        // Entering, passing and resetting level 1 opens level 2's item. Level 2 then shows no
        // enemy list.
        LevelManager.Instance.EnterLevel(1);
        LevelManager.Instance.PassLevel(60);
        LevelManager.Instance.Reset();
        GameScene.Run("click LevelItem#2");
        string screen = GameScene.Show();
        Assert.DoesNotContain("DlgMain", screen);
        Assert.Contains("DlgBattleCtrl/txtLevelName: 背水一战", screen);
        Assert.Contains("Battle/MapArmy/Army11/Main: 城堡", screen);
        Assert.DoesNotContain("DlgEnemyList", screen);
    }

    [Fact]
    public void ALockedLevelIsRefused()
    {
        GameScene.LoggedIn();
        // Level 2 is still locked, so the click leaves the menu in place.
        GameScene.Run("click LevelItem#2");
        Assert.Contains("DlgMain/btnStart", GameScene.Show());
        Assert.DoesNotContain("DlgBattleCtrl", GameScene.Show());
    }

    [Fact]
    public void CancelWhilePlacingAsksAndYesBringsTheMenuBack()
    {
        GameScene.LoggedIn();
        // No keeps the level. Yes removes the battle objects and returns to the menu under the
        // logged-in name.
        GameScene.Run("click btnStart", "click btnCancel");
        Assert.Contains("DlgConfirm/txtMsg: 放弃挑战？", GameScene.Show());
        GameScene.Run("click DlgConfirm/btnNo");
        Assert.Contains("DlgBattleCtrl/txtLevelName: 兵临城下", GameScene.Show());

        GameScene.Run("click btnCancel", "click DlgConfirm/btnYes");
        string screen = GameScene.Show();
        Assert.Contains("DlgMain/txtNickName: Tester", screen);
        Assert.DoesNotContain("DlgBattleCtrl", screen);
        Assert.DoesNotContain("Battle/", screen);
    }
}
