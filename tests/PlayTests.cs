using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    [Fact]
    public void FirstLaunchShowsMenuAndLoginWithLevelMapsBuilt()
    {
        var screen = Start();
        Assert.Equal(new[] { "Menu", "Login" }, Windows);
        Assert.Contains("music on", screen);
        Assert.Equal(2, MapLoader.Instance.mapIns.Count);
        Assert.Equal(1, Save.ContiueLoginDay);
    }

    [Fact]
    public void LevelIsPlayedThroughItsMapsToThePassWindow()
    {
        Veteran(sd => sd.curLevel = 3);
        Do("click PlayGame");
        Assert.Equal(2, GameConfig.Instance.mapCountEveryLevel);
        AutoPlay(() => Gm.mapIndexInLevel == 1 && Playing);
        Assert.Equal(20, Save.Money);
        AutoPlay(() => Windows.Contains("Pass"));
        Assert.Equal(4, Save.curLevel);
        Assert.Equal(90, Save.Money);
    }
}
