/*
 * Checks the hex geometry the battle rests on: pure helper math on coordinates, a small hand-built
 * map with blocked cells, and the outline walls the live grid draws around a shown cell. The first
 * two tests build their data directly, while the last one starts the whole game through GameScene
 * so that a real grid exists.
 */
using System.Collections.Generic;
using System.Linq;
using HexCore;
using HOT.Battle;
using UnityEngine;
using Xunit;

public class HexTests
{
    [Fact]
    public void DistanceNeighboursAndTheMapsCellsFollowTheDoubledColumns()
    {
        // With same-row neighbours two apart in x and diagonal ones one apart in each axis, (6,2)
        // takes two diagonal steps and two row steps, which makes 4, and (1,3) takes three
        // diagonal steps.
        Assert.Equal(4, HexHelper.GetDistanceInTheory(new CellPos(0, 0), new CellPos(6, 2)));
        Assert.Equal(3, HexHelper.GetDistanceInTheory(new CellPos(0, 0), new CellPos(1, 3)));
        Assert.True(HexHelper.IsNeighbor(new CellPos(3, 5), new CellPos(5, 5)));
        Assert.True(HexHelper.IsNeighbor(new CellPos(3, 5), new CellPos(4, 6)));
        Assert.False(HexHelper.IsNeighbor(new CellPos(3, 5), new CellPos(4, 5)));

        // A width of 3 and a height of 2 give three cells per row on two rows; only cells with an
        // even x+y exist, so x reaches 5.
        List<CellPos> cells = HexHelper.GetAllCell(3, 2);
        Assert.Equal(6, cells.Count);
        Assert.All(cells, c => Assert.True((c.x + c.y) % 2 == 0 && c.x <= 5 && c.y <= 1));
    }

    [Fact]
    public void TheMapsDistanceGoesAroundObstaclesAndAnUnknownIdRemovesNoMap()
    {
        HexMapManager mngr = new HexMapManager();
        HexMap map = mngr.CreateMap();
        map.Width = 4;
        map.Height = 3;
        map.Init();
        map.SetCellType(new CellPos(2, 0), HexCellType.hctMountain);
        map.SetCellType(new CellPos(6, 0), HexCellType.hctLake);
        // The direct route through (2,0) is a mountain, so the path bends through row 1 and costs
        // 3 rather than 2; a lake as the target gives -1.
        Assert.Equal(3, HexHelper.GetDistance(new CellPos(0, 0), new CellPos(4, 0), map));
        Assert.Equal(-1, HexHelper.GetDistance(new CellPos(0, 0), new CellPos(6, 0), map));

        mngr.RemoveMap("other");
        // The map made by CreateMap answers to the id "default", so removing "other" must leave it
        // in place.
        Assert.Same(map, mngr.GetMap("default"));
        Assert.NotNull(map.GetCell(new CellPos(0, 0)));
    }

    [Fact]
    public void AShownCellsWallsStandOnItsOutlineNotPastIt()
    {
        GameScene.LoggedIn();
        GameScene.Run("click btnStart");
        HexGrid grid = BattleHelper.DisplayMngr.Grid;
        CellPos cell = new CellPos(2, 2);
        grid.ShowCellEdge(new List<CellPos> { cell }, Color.yellow);
        PlayerLoop.Frame();
        Vector3 centre = grid.GetCell(cell).Position;
        Vector3[] walls = grid.hexEdge.edges.GetComponent<MeshFilter>().mesh.vertices;
        Assert.NotEmpty(walls);
        // Each wall is EdgeThickness thick, centred on the side it stands on.
        foreach (CellPos n in HexHelper.GetNeighbors(cell, BattleHelper.DataMngr.MapMngr.GetMap()))
        {
            Vector3 side = (grid.GetCell(n).Position - centre).normalized;
            // The test projects each vertex onto the unit vector toward a neighbour in the x-z
            // plane, ignoring height, and the 0.001 allows for float rounding.
            Assert.All(walls, v => Assert.True((v.x - centre.x) * side.x + (v.z - centre.z) * side.z <= HexMetrics.innerRadius + HexMetrics.EdgeThickness / 2 + 0.001f));
        }
    }
}
