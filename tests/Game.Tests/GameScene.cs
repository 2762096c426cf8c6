using System;
using System.IO;
using HexCore;
using HOT.Around;
using HOT.Battle;
using HOT.Common;
using HOT.Config;
using HOT.Data;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as a player would: the host's scene with the start class, on a saved-data folder
/// of the test run's own, and drives it with the host's commands.
/// </summary>
public static class GameScene
{
    public static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "hexbattle-tests-" + Environment.ProcessId);

    static GameScene()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataFolder);
        Directory.CreateDirectory(DataFolder);
    }

    /// <summary>A new start of the program; fresh forgets what an earlier start saved.</summary>
    public static GameStart Start(bool fresh = true)
    {
        PlayerLoop.Reset();
        ResourceMgr.Instance.Dispose();
        if (fresh)
        {
            File.Delete(Path.Combine(DataFolder, "prefs.json"));
        }
        // LevelManager reads the tables when it is made.
        ResourceMgr.Instance.InitApk();
        ConfigMgr.Instance = new ConfigMgr();
        ConfigMgr.Instance.Init();
        LevelManager.Instance = new LevelManager();
        Player.Instance = new Player();
        BattleManager.Instance = new BattleManager();
        StrategyMgr.Instance = new StrategyMgr();
        BuffManager.Instance = new BuffManager();
        HexTouch.Instance = new HexTouch();
        HexMapManager.Instance = new HexMapManager();
        ConfirmManager.Instance = new ConfirmManager();
        ArmyInfoManager.Instance = new ArmyInfoManager();
        GameStart game = SceneBuilder.Build();
        PlayerLoop.Frame();
        return game;
    }

    /// <summary>Logs in with a name and lands in the main menu.</summary>
    public static GameStart LoggedIn(string name = "Tester")
    {
        GameStart game = Start();
        Run("type edtMyName " + name, "click btnLogin");
        return game;
    }

    public static void Run(params string[] commands)
    {
        foreach (string c in commands)
        {
            Program.Run(c);
        }
    }

    public static string Show(string name = null)
    {
        return Program.Show(name);
    }
}
