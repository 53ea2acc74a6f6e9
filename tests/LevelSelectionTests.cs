/*
 * Exercises the chapter and level selection in scene 5 for profiles with a given solved count.
 * Locked chapters and slots are checked by sprite name, colour and the absence of an EventTrigger,
 * which also leaves clicks on them without effect. Image is a shorthand for a named Image lookup.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class LevelSelectionTests
{
    private static Image Image(string name) { return Game.Find<Image>(name); }

    [Theory]
    [InlineData(0, 3)]
    [InlineData(2, 4)]
    public void PressingAnUnlockedSlotStoresTheLevelAndOpensTheScene(int mode, int scene)
    {
        using var game = new Game();
        game.Profile("Ann", mode: mode, solved: 7);
        game.Start(1);
        game.Run("click Play\nwait 2\nclick Chapter1\nwait 1\nclick Level1\nwait 1.5");
        Assert.Equal(6, PlayerPrefs.GetInt("levelToLoad"));
        Assert.Equal(scene, Engine.CurrentScene);
    }

    [Fact]
    public void ChaptersUpToSolvedOverFiveAreUnlockedAndTheRestInert()
    {
        using var game = new Game();
        game.Profile("Ann", solved: 7);
        game.Start(5);
        game.Run("wait 2");
        // Trace: 7 / 5 = 1, so chapters 0 and 1 show their pictures and chapter 2 shows the empty
        // scroll.
        Assert.Equal("chapter01", Image("Chapter0").sprite.name);
        Assert.Equal("chapter02", Image("Chapter1").sprite.name);
        Assert.Equal("EmptyScroll", Image("Chapter2").sprite.name);
        Assert.Null(GameObject.Find("Chapter2").GetComponent<EventTrigger>());
        game.Run("click Chapter2\nwait 1");
        // With no EventTrigger on Chapter2, the click opens no LevelPanel.
        Assert.False(GameObject.Find("LevelPanel"));

        // Bob has solved nothing, so after reloading the scene only chapter 0 is open.
        game.Profile("Bob", solved: 0);
        game.Run("load 5\nwait 2");
        Assert.Equal("chapter01", Image("Chapter0").sprite.name);
        Assert.Equal("EmptyScroll", Image("Chapter1").sprite.name);
    }

    [Fact]
    public void SlotsAreSolvedNextOrLockedByTheSolvedCount()
    {
        using var game = new Game();
        game.Profile("Ann", solved: 7);
        game.Start(5);
        game.Run("wait 2\nclick Chapter1\nwait 1");
        // Chapter 1 slot i is level 5 + i: levels 5 and 6 are solved and show pictures, level 7 is
        // next ("Unknown"), and level 8 is clear and inert.
        Assert.Equal(new[] { "flower", "sea", "Unknown" }, new[] { Image("LevelPicture0").sprite.name, Image("LevelPicture1").sprite.name, Image("LevelPicture2").sprite.name });
        Assert.Equal(Color.clear, Image("LevelPicture3").color);
        Assert.Null(GameObject.Find("Level3").GetComponent<EventTrigger>());
        // Clicking the inert slot leaves the scene at 5.
        game.Run("click Level3\nwait 1.5");
        Assert.Equal(5, Engine.CurrentScene);

        game.Run("click Return\nwait 1\nclick Chapter0\nwait 1");
        // Chapter 0 slot 4 is level 4, below 7, so it is solved and clickable.
        Assert.Equal("heart", Image("LevelPicture4").sprite.name);
        Assert.NotNull(GameObject.Find("Level4").GetComponent<EventTrigger>());
    }

    [Fact]
    public void ReturnStepsBackFromLevelsToChaptersToTheMenu()
    {
        using var game = new Game();
        game.Profile("Ann");
        game.Start(5);
        game.Run("wait 2\nclick Chapter0\nwait 1");
        Assert.True(GameObject.Find("LevelPanel"));
        // The first Return only closes the level panel; the second leaves scene 5 for the menu
        // (scene 1).
        game.Run("click Return\nwait 1.2");
        Assert.False(GameObject.Find("LevelPanel"));
        Assert.Equal(5, Engine.CurrentScene);
        game.Run("click Return\nwait 1.2");
        Assert.Equal(1, Engine.CurrentScene);
    }

    [Fact]
    public void HoverDuringTheShowAnimationIsHeldBackUntilItEnds()
    {
        using var game = new Game();
        game.Profile("Ann");
        game.Start(5);
        Image halo = Image("chapterHalo");
        // Entering right after start starts no halo tween; after a second the chapter is scaled to
        // 1.2 and the halo fully shown, so the held-back hover was applied.
        game.Run("enter Chapter0");
        Assert.False(LeanTween.isTweening(halo.rectTransform));
        game.Run("wait 1");
        Assert.Equal(1.2f, GameObject.Find("Chapter0").transform.localScale.y, 3);
        Assert.Equal(1f, halo.color.a, 3);
        game.Run("exit Chapter0\nwait 1");
        Assert.Equal(0f, halo.color.a, 3);
    }
}
