using Xunit;

public class FrontEndTests
{
    [Fact]
    public void LoginShowsTheNameInTheMainMenuAndKeepsItForTheNextStart()
    {
        GameScene.Start();
        Assert.Contains("DlgLogin/btnLogin", GameScene.Show());
        GameScene.Run("type edtMyName Alice", "click btnLogin");
        string menu = GameScene.Show("DlgMain");
        Assert.Contains("txtNickName: Alice", menu);
        Assert.Contains("txtStar: 0", menu);

        GameScene.Start(fresh: false);
        Assert.Contains("edtMyName: Alice", GameScene.Show("DlgLogin"));
    }
}
