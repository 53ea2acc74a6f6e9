using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void SplashLoadsTheMenuAfterTwoSecondsAndFirstStartOpensProfileCreation()
    {
        using var game = new Game();
        game.Start(0);
        game.Run("wait 1.5");
        Assert.Equal(0, Engine.CurrentScene);
        game.Run("wait 1");
        Assert.Equal(1, Engine.CurrentScene);
        Assert.True(Game.Shown("ProfileCreationPanel"));
    }
}
