using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void StartShowsLivesCoinsAndGemsAndMakesTheSave()
    {
        Assert.Equal("Menu", Scene);
        Assert.Equal("10/10", Get<Text>("LivesLabel").text);
        Assert.Equal("0", Get<Text>("CoinsLabel").text);
        Assert.Equal("0", Get<Text>("GemsLabel").text);
        Assert.True(System.IO.File.Exists(SaveFile));
    }
}
