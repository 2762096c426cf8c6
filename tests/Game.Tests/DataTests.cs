/*
 * Checks the shipped configuration and level data as the game loads them. Every table must be
 * non-empty, and the ids one table names must exist in the others. Mutex lists must match whole
 * ids, a saved world map must load back, and both level maps must deserialize with a consistent
 * castle and birth cells. Each test starts the game first so ConfigMgr and the resources are
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HexCore;
using HOT.Battle;
using HOT.Config;
using HOT.Data;
using Xunit;

/// <summary>The shipped data, read by the game's code from the built package.</summary>
public class DataTests
{
    [Fact]
    public void EveryTableLoadsAndTheIdsTheCodeNamesResolve()
    {
        GameScene.Start();
        ConfigMgr c = ConfigMgr.Instance;
        Assert.All(new System.Collections.IDictionary[] { c.GetArmyInfos(), c.GetFightInfos(), c.GetFacadeInfos(), c.GetTerrainInfos(),
            c.GetLanguageInfos(), c.GetBuffInfos(), c.GetAngerInfos(), c.GetLevelInfos(), c.GetGroupInfos(), c.GetArmyTypeInfos(), c.GetTacticsInfos() },
            d => Assert.NotEmpty(d));
        Assert.NotNull(c.GetArmy(11));
        Assert.NotNull(c.GetGroup(1));
        Assert.All(Enum.GetValues<HexCellType>(), t => Assert.NotNull(c.GetTerrain((int)t)));
        // Ids below 9 count as placeable armies. Each level's army_types, an &-joined list, may
        // name only those, and each level's group must exist.
        List<int> placeable = c.GetArmyInfos().Keys.Where(id => id < 9).ToList();
        Assert.All(c.GetLevelInfos().Values, l =>
        {
            Assert.NotNull(c.GetGroup(l.group_id));
            Assert.All(l.army_types.Split('&').Select(int.Parse), id => Assert.Contains(id, placeable));
        });
        Assert.All(c.GetArmyInfos().Values, a =>
        {
            // Each army's fight row shares its id. Its facade and type must resolve, its skill
            // must resolve unless it is 0, and each nonzero tactics entry must resolve.
            Assert.Equal(a.army_id, a.fight_id);
            Assert.NotNull(c.GetFight(a.fight_id));
            Assert.NotNull(c.GetFacade(a.facade_id));
            Assert.NotNull(c.GetArmyType(a.army_type));
            Assert.True(a.skill_id == 0 || c.GetAnger(a.skill_id) != null);
            Assert.All(a.tactics.Split('&').Select(int.Parse).Where(t => t != 0), t => Assert.NotNull(c.GetTactics(t)));
        });
    }

    [Fact]
    public void AMutexListMatchesWholeIdsAndALoneOne()
    {
        GameScene.Start();
        // Mutex rows are written straight into the loaded dictionary: row 1 lists 11 and 3, row 2
        // only 5. Id 1 must not match inside 11, and row 3, which is absent, matches nothing.
        ConfigMgr.Instance.GetMutexInfos()[1] = new MutexInfo { mutex_object = "11&3" };
        ConfigMgr.Instance.GetMutexInfos()[2] = new MutexInfo { mutex_object = "5" };
        Assert.Equal(new[] { false, true, true, true, false },
            new[] { InfoHelper.IsMutex(1, 1), InfoHelper.IsMutex(1, 11), InfoHelper.IsMutex(1, 3), InfoHelper.IsMutex(2, 5), InfoHelper.IsMutex(3, 1) });
    }

    [Fact]
    public void ASavedWorldMapLoadsWithItsFortresses()
    {
        GameScene.Start();
        // A 2 x 2 map loads back with four cell indexes. SaveData followed by InitData on the
        // singleton carries over the one fortress.
        WorldMap saved = new WorldMap { map = new HexMap("world", 2, 2) };
        saved.map.Init();
        saved.DicFortress[new CellPos(1, 1)] = eFortressType.eftNormal;
        saved.SaveData();
        WorldMap.Instance.InitData();
        Assert.Equal(4, WorldMap.Instance.map.GetCellIndexs().Count);
        Assert.Equal(eFortressType.eftNormal, WorldMap.Instance.DicFortress[new CellPos(1, 1)]);
    }

    [Fact]
    public void BothLevelMapsLoadWithTheirIdTheCastleOnItsCellAndFreeBirthCells()
    {
        GameScene.Start();
        Assert.Equal(new[] { 1, 2 }, ConfigMgr.Instance.GetLevelInfos().Keys.OrderBy(k => k));
        foreach (int id in ConfigMgr.Instance.GetLevelInfos().Keys)
        {
            // Each level file is deserialized into a fresh Battle. Its id must equal the file
            // name, army 11 must stand on CastlePos, and every birth cell must lie on the map with
            // no enemy on it.
            Battle bat = new Battle();
            BattleSerialization.DeSerialize(InfoHelper.ReadCfgFile("Configs/level/" + id + ".hms"), bat);
            BattleData data = bat.DataMngr.BatData;
            Assert.Equal(id, data.BattleID);
            ArmyManager enemies = bat.DataMngr.LordMngr.GetLordNPC().ArmyMngr;
            Assert.Contains(enemies.GetArmyList(), a => a.ArmyId == 11 && a.CurPos == data.CastlePos);
            HexMap map = bat.DataMngr.MapMngr.GetMap("default");
            Assert.NotEmpty(data.BirthCells);
            Assert.All(data.BirthCells, p => Assert.True(map.IsIndexExist(p) && !enemies.IsArmyOnPos(p)));
        }
    }
}
