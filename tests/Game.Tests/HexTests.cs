using System.Collections.Generic;
using System.Linq;
using HexCore;
using Xunit;

public class HexTests
{
    [Fact]
    public void DistanceNeighboursAndTheMapsCellsFollowTheDoubledColumns()
    {
        Assert.Equal(4, HexHelper.GetDistanceInTheory(new CellPos(0, 0), new CellPos(6, 2)));
        Assert.Equal(3, HexHelper.GetDistanceInTheory(new CellPos(0, 0), new CellPos(1, 3)));
        Assert.True(HexHelper.IsNeighbor(new CellPos(3, 5), new CellPos(5, 5)));
        Assert.True(HexHelper.IsNeighbor(new CellPos(3, 5), new CellPos(4, 6)));
        Assert.False(HexHelper.IsNeighbor(new CellPos(3, 5), new CellPos(4, 5)));

        List<CellPos> cells = HexHelper.GetAllCell(3, 2);
        Assert.Equal(6, cells.Count);
        Assert.All(cells, c => Assert.True((c.x + c.y) % 2 == 0 && c.x <= 5 && c.y <= 1));
    }
}
