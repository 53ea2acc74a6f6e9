/*
 * Plays this picture puzzle through a scripted Game host. Level creates a profile, sets the level
 * to load, starts a scene and waits for it to settle. Drag builds the pointer commands that
 * Game.Run plays, while Cell and Texts read the board and the labels back from the text that
 * Host.Show prints. Each test then plays drags or clicks and checks the board letters, hint texts,
 * panels, saved progress and the scene that gets loaded.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ClassicLevelTests
{
    // Heart (level 0): one colour, rows from the top: y 9 "x9 x10 x12 x13", y 8 x8-14, y 7 x9-13,
    // y 6 x10-12, y 5 x11. Flower (level 1): red petals around a yellow centre (10, 10), green
    // stem. Sea (level 2): the whole bottom row blue, a brown boat.
    public static Game Level(int level, int mode = 0, int solved = 0, int items = 0, int scene = 3)
    {
        var game = new Game();
        game.Profile("Ann", mode, solved, items);
        PlayerPrefs.SetInt("levelToLoad", level);
        game.Start(scene);
        game.Run("wait 3");
        return game;
    }

    public static string Drag(int button, int x1, int y1, int x2, int y2)
    {
        // Goes to the first tile, presses, goes to the last tile, releases and waits a second. In
        // these tests button 0 turns cells into 'f' and button 1 into 'c', and a drag with the
        // same start and end touches one cell.
        return $"tile {x1} {y1}\ndown {button}\ntile {x2} {y2}\nup {button}\nwait 1";
    }

    /// <summary>The board as `show` prints it: the first letter of each tile's sprite.</summary>
    public static char Cell(int x, int y)
    {
        // The board is the last 15 lines, top row first, so row y sits 14 - y lines into them: y
        // 14 is the first of the 15 and y 0 the last. x then picks the character in that line.
        string[] lines = Host.Show().TrimEnd().Split('\n');
        return lines[lines.Length - 15 + (14 - y)][x];
    }

    public static string[] Texts(string name)
    {
        // Keeps lines of the form "text NAME: value" and cuts the name plus seven characters, the
        // five of "text " and the two of ": ". For HintText that is 15 characters.
        return Host.Show().Split('\n').Where(l => l.StartsWith("text " + name + ": ")).Select(l => l.Substring(name.Length + 7)).ToArray();
    }

    /// <summary>
    /// The six runs of the heart from the top row down, each as its own left drag. The lone cell
    /// (11, 5) is a drag that starts and ends on it.
    /// </summary>
    private static readonly string Heart = Drag(0, 9, 9, 10, 9) + "\n" + Drag(0, 12, 9, 13, 9) + "\n" + Drag(0, 8, 8, 14, 8) + "\n"
        + Drag(0, 9, 7, 13, 7) + "\n" + Drag(0, 10, 6, 12, 6) + "\n" + Drag(0, 11, 5, 11, 5);

    [Fact]
    public void TheLevelPictureLoadsWithHintsAndDragsAreJudgedCellByCell()
    {
        using var game = Level(0);
        // Rows give 2 2, 7, 5, 3 and 1, and columns 8 to 14 give 1, 3, 4, 4, 4, 3 and 1. Both
        // sides are sorted, so the order of the labels does not matter.
        Assert.Equal(new[] { "1", "3", "5", "7", "2", "2", "1", "3", "4", "4", "4", "3", "1" }.OrderBy(s => s), Texts("HintText").OrderBy(s => s));
        Assert.Equal('c', Cell(0, 0));
        Assert.Equal('e', Cell(11, 9));

        game.Run(Drag(0, 8, 8, 14, 8));
        Assert.All(Enumerable.Range(8, 7), x => Assert.Equal('f', Cell(x, 8)));
        // (11, 9) is the gap in the top row, so marking it is right and must not bring up the
        // failed panel.
        game.Run(Drag(1, 11, 9, 11, 9));
        Assert.Equal('c', Cell(11, 9));
        Assert.DoesNotContain("FailedPanel", game.Run("show"));
    }

    [Fact]
    public void ABentDragSelectsNothing()
    {
        using var game = Level(0);
        // Passing (10, 9) leaves row 8, so not even the start and end tiles get filled.
        game.Run("tile 8 8\ndown 0\ntile 10 9\ntile 12 8\ntile 14 8\nup 0\nwait 1");
        Assert.Equal('e', Cell(8, 8));
        Assert.Equal('e', Cell(14, 8));
    }

    [Fact]
    public void TheSolverSkipsSettledCellsAndStopsAtTheFirstWrongOne()
    {
        using var game = Level(0, mode: 1);
        // The second drag covers 9 and 10 again, which are already filled, then reaches the gap at
        // 11. That cell is marked, and 12 and 13 stay untouched.
        game.Run(Drag(0, 9, 9, 10, 9));
        game.Run(Drag(0, 9, 9, 13, 9));
        Assert.Equal('c', Cell(11, 9));
        Assert.Equal('e', Cell(12, 9));
        Assert.Equal('e', Cell(13, 9));
    }

    [Fact]
    public void AFoundLineIsCrossedWholeAndAClosedRunCrossesItsHint()
    {
        using var game = Level(0);
        game.Run(Drag(0, 8, 8, 14, 8));
        // Row 8 closes its own hint and those of columns 8 and 14, whose only cell lies in that
        // row: three crosses.
        int crosses = Texts("CrossText").Length;
        Assert.Equal(3, crosses);
        // The two runs of row 9 close two more hints, and the finished row gets its gap at 11
        // marked.
        game.Run(Drag(0, 9, 9, 10, 9) + "\n" + Drag(0, 12, 9, 13, 9));
        Assert.Equal('c', Cell(11, 9));
        Assert.Equal(crosses + 2, Texts("CrossText").Length);
    }

    [Fact]
    public void RunsTouchingTheBoardsEdgeGetTheirHints()
    {
        using var game = Level(2);
        // The bottom row is one run of twenty cells, so one hint reads 20.
        Assert.Contains("20", Texts("HintText"));
        Assert.Equal(20, Texts("HintText").Count(t => t == "1"));
    }

    [Fact]
    public void LayerButtonsSwitchLayersAndAFinishedLayerIsDimmedAndIgnored()
    {
        using var game = Level(1);
        // In the first layer the stem cell (10, 5) starts marked. After switching, the centre (10,
        // 10) is open and gives one row hint and one column hint.
        Assert.Equal('c', Cell(10, 5));
        game.Run("click Layer1\nwait 0.5");
        Assert.Equal('e', Cell(10, 10));
        Assert.Equal(new[] { "1", "1" }, Texts("HintText"));

        game.Run(Drag(0, 10, 10, 10, 10) + "\nwait 1");
        // A finished layer's button fades to half alpha. Clicking it again leaves the board on the
        // layer with the open petal cell (10, 11).
        Assert.Equal(0.5f, Game.Find<Image>("Layer1").color.a);
        Assert.Equal('e', Cell(10, 11));
        game.Run("click Layer1\nwait 0.5");
        Assert.Equal('e', Cell(10, 11));
        game.Run("click Layer2\nwait 0.5");
        Assert.Equal('e', Cell(10, 5));
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(1, false)]
    public void TheFifthMistakeFailsOnlyInMode0(int mode, bool fails)
    {
        using var game = Level(0, mode);
        // Every cell from x 9 to 13 in row 7 belongs to the heart, so each of these five marks is
        // a mistake.
        for (int x = 9; x <= 13; x++) game.Run(Drag(1, x, 7, x, 7) + "\nwait 1");
        game.Run("wait 2");
        Assert.Equal(fails, Game.Shown("FailedPanel"));
        // After five mistakes all four Mistake images are white in mode 0 and none is in mode 1.
        Assert.Equal(mode == 0 ? 4 : 0, Enumerable.Range(0, 4).Count(i => Game.Find<Image>("Mistake" + i).color == Color.white));
        if (!fails) return;
        game.Run("click FailedRestart\nwait 1.5");
        Assert.Equal(3, Engine.CurrentScene);
        Assert.False(Game.Shown("FailedPanel"));
    }

    [Theory]
    [InlineData(0, 1)]
    [InlineData(5, 5)]
    public void CompletingALevelShowsThePictureAndGrowsProgressOnlyForTheNextLevel(int solved, int after)
    {
        using var game = Level(0, solved: solved);
        game.Run(Heart + "\nwait 2");
        Assert.True(Game.Shown("CompletedPanel"));
        Assert.Equal("Great, You Completed <size=30><color=lime>Heart</color></size>", Texts("CompletedTitle").Single());
        // Progress rises to 1 only when level 0 was the next one (solved 0); with five solved it
        // stays at 5.
        Assert.Equal(after, PlayerProfile.Load("Ann").solvedLevels);
        game.Run("click Next\nwait 1.5");
        Assert.Equal(3, Engine.CurrentScene);
        // Next stores level 1 in the pref and reloads scene 3, whose new board has the petal cell
        // (10, 11) open.
        Assert.Equal(1, PlayerPrefs.GetInt("levelToLoad"));
        Assert.Equal('e', Cell(10, 11));
    }

    [Fact]
    public void CompletingEveryLayerOfAColourfulLevelCompletesIt()
    {
        using var game = Level(1);
        // The four petals finish layer 0, whose button fades. Play then moves on to the centre,
        // and after that to the stem and its two side cells.
        game.Run(Drag(0, 10, 11, 10, 11) + "\n" + Drag(0, 9, 10, 9, 10) + "\n" + Drag(0, 11, 10, 11, 10) + "\n" + Drag(0, 10, 9, 10, 9) + "\nwait 1");
        Assert.Equal(0.5f, Game.Find<Image>("Layer0").color.a);
        Assert.Equal('e', Cell(10, 10));
        game.Run(Drag(0, 10, 10, 10, 10) + "\nwait 1");
        Assert.Equal('e', Cell(10, 5));
        game.Run(Drag(0, 10, 8, 10, 5) + "\n" + Drag(0, 9, 7, 9, 7) + "\n" + Drag(0, 11, 6, 11, 6) + "\nwait 2");
        Assert.True(Game.Shown("CompletedPanel"));
        game.Run("click CompletedReturn\nwait 1.5");
        Assert.Equal(1, Engine.CurrentScene);
    }

    [Fact]
    public void NextAfterLevel99OpensTheVictoryScene()
    {
        using var game = Level(99, solved: 99);
        game.Run(Drag(0, 9, 10, 11, 10) + "\n" + Drag(0, 8, 9, 12, 9) + "\n" + Drag(0, 9, 8, 11, 8) + "\nwait 1");
        // Next after level 99 opens scene 6 instead of another level, and progress reaches 100.
        game.Run(Drag(0, 10, 7, 10, 6) + "\nwait 2\nclick Next\nwait 1.5");
        Assert.Equal(6, Engine.CurrentScene);
        Assert.Equal(100, PlayerProfile.Load("Ann").solvedLevels);
    }

    [Theory]
    [InlineData(3)]
    [InlineData(4)]
    public void RestartReloadsTheSceneOfItsModeAndExitReturnsToTheMenu(int scene)
    {
        using var game = Level(0, scene: scene);
        game.Run("click Restart\nwait 1.5");
        Assert.Equal(scene, Engine.CurrentScene);
        // The reload replays the start, so the three-second wait comes before Exit.
        game.Run("wait 3\nclick ExitButton\nwait 1.5");
        Assert.Equal(1, Engine.CurrentScene);
    }

    [Fact]
    public void OptionsPauseThePlayWithTheModesLockedAndBackResumesIt()
    {
        using var game = Level(0);
        game.Run("click OptionsButton\nwait 1");
        Assert.True(Game.Shown("OptionsPanel"));
        // While options are open the mode toggle is locked and drags change nothing. Back resumes
        // play, and the same drag then fills the row.
        Assert.False(Game.Find<Toggle>("StandardToggle").interactable);
        game.Run(Drag(0, 8, 8, 14, 8));
        Assert.Equal('e', Cell(8, 8));
        game.Run("click OptionsBack\nwait 1\n" + Drag(0, 8, 8, 14, 8));
        Assert.Equal('f', Cell(8, 8));
    }

    [Fact]
    public void TheCameraZoomsOutAtStartShakesOnAMistakeAndTheBackgroundIsTheChapters()
    {
        using var game = new Game();
        game.Profile("Ann");
        PlayerPrefs.SetInt("levelToLoad", 7);
        game.Start(3);
        // During start the camera is below size 10 and reaches 11 within three seconds. Level 7
        // shows background02.
        Assert.True(Camera.main.orthographicSize < 10);
        game.Run("wait 3");
        Assert.Equal(11f, Camera.main.orthographicSize, 3);
        Assert.Equal("background02", Game.Find<SpriteRenderer>("Background").sprite.name);

        // The click on (8, 8) moves the camera off (0, 0, -10) within 0.1 s, and a second later it
        // is back.
        game.Run("tile 8 8\ndown 0\nup 0\nwait 0.1");
        Assert.NotEqual(new Vector3(0, 0, -10), Camera.main.transform.position);
        game.Run("wait 1");
        Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position);
        game.Run("click ExitButton\nwait 0.9");
        // Exit zooms the camera in below size 6 within 0.9 s.
        Assert.True(Camera.main.orthographicSize < 6);
    }
}
