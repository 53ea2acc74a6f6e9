/*
 * Tests a Game harness that is driven by script commands. Each test creates a Game in a using
 * block so it is disposed at the end, then sets up a profile and starts a scene by number. It then
 * feeds wait, click and load commands through Run and checks scene objects, PlayerPrefs, loaded
 * resources and saved files. Scenes.Overrides entries are set before the Start or load call whose
 * scene should see them.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class VictoryAndDataTests
{
    /// <summary>
    /// Reads the first two children of MusicSource and returns each playing clip's name, or "-" for
    /// a silent source, so a test can see which track is playing and on which source.
    /// </summary>
    private static string[] MusicClips()
    {
        return Enumerable.Range(0, 2).Select(i => GameObject.Find("MusicSource").transform.GetChild(i).GetComponent<AudioSource>())
            .Select(s => s.isPlaying ? s.clip.name : "-").ToArray();
    }

    [Fact]
    public void TheVictorySceneLaysOutTheHundredIconsOnAGridAndReturnsToTheMenu()
    {
        using var game = new Game();
        game.Profile("Ann");
        game.Start(6);
        game.Run("wait 8");
        Transform[] icons = GameObject.Find("actorsFolder").transform.Cast<Transform>().ToArray();
        Assert.Equal(100, icons.Length);
        // Twelve distinct x values among the first twelve icons, and nine distinct y values across
        // all hundred, give twelve columns: 100 icons fill eight full rows of twelve (96) plus
        // four in a ninth row.
        Assert.Equal(12, icons.Take(12).Select(t => t.position.x).Distinct().Count());
        Assert.Equal(9, icons.Select(t => t.position.y).Distinct().Count());
        Assert.All(icons, t => Assert.Equal(12f, t.localScale.x, 3));
        Assert.Equal("heart", icons[0].GetComponent<SpriteRenderer>().sprite.name);
        Assert.Contains("victory", MusicClips());
        // The wait after clicking Return gives the scene change time to finish before the scene
        // index is checked.
        game.Run("click Return\nwait 1.5");
        Assert.Equal(1, Engine.CurrentScene);
    }

    [Fact]
    public void UtilityTasksDeletePrefsWriteTheLookoutTableAndTheThumbnails()
    {
        using var game = new Game();
        game.Profile("Ann");
        Scenes.Overrides["UtilityTasksSystem.initializeImageLookoutTable"] = "true";
        Scenes.Overrides["UtilityTasksSystem.createImageThumbnails"] = "true";
        string thumbnail = Path.Combine(game.Root, "Assets", "Resources", "Thumbnails", "sea.png");
        // Deleting the sea thumbnail first means the later load proves that starting the scene
        // wrote it again.
        File.Delete(thumbnail);
        game.Start(1);
        Assert.Equal(new[] { "flower", "heart", "sea", "tree" }, PicrossImageLookoutTable.Load().images);
        Sprite sea = Resources.Load<Sprite>("Thumbnails/sea");
        Color[] palette = Resources.Load<PicrossPalette>("Palette").colors.ToArray();
        Assert.Equal((20, 15), (sea.texture.width, sea.texture.height));
        // Colors are compared through ToString, so they match at the precision ToString prints;
        // the transparent pixel at (0,1) is compared exactly.
        Assert.Equal(palette[6].ToString(), sea.texture.GetPixel(19, 0).ToString());
        Assert.Equal(palette[8].ToString(), sea.texture.GetPixel(10, 4).ToString());
        Assert.Equal(Color.clear, sea.texture.GetPixel(0, 1));
        Assert.True(Game.Shown("NavigationPanel"));

        // With deletePlayerPreferences on, reloading scene 1 clears currentProfile, so profile
        // creation is shown instead of navigation.
        Scenes.Overrides["UtilityTasksSystem.deletePlayerPreferences"] = "true";
        game.Run("load 1\nwait 0.5");
        Assert.Equal(string.Empty, PlayerPrefs.GetString("currentProfile"));
        Assert.True(Game.Shown("ProfileCreationPanel"));
    }

    [Fact]
    public void LevelsPlayEachTrackTwiceThenTheNextWrappingAndKeepTheIndexAcrossScenes()
    {
        using var game = new Game();
        game.Profile("Ann");
        game.Start(1);
        Assert.Equal(new[] { "theme", "-" }, MusicClips());
        game.Run("load 1\nwait 1");
        // Reloading scene 1 keeps theme on the first source instead of restarting it elsewhere.
        Assert.Equal(new[] { "theme", "-" }, MusicClips());

        game.Run("load 3\nwait 1");
        Assert.Contains("track1", MusicClips());
        // track1 is still playing after five more seconds and gives way to track2 after ten, so
        // each track plays twice before the index advances to 1.
        game.Run("wait 5");
        Assert.Contains("track1", MusicClips());
        game.Run("wait 5");
        Assert.Contains("track2", MusicClips());
        Assert.Equal(1, PlayerPrefs.GetInt("currentMusicIndex"));
        // The second load of scene 3 resumes from the stored index with track3, then wraps to
        // track1 and resets the index to 0.
        game.Run("load 3\nwait 9.5");
        Assert.Contains("track3", MusicClips());
        game.Run("wait 10");
        Assert.Contains("track1", MusicClips());
        Assert.Equal(0, PlayerPrefs.GetInt("currentMusicIndex"));
    }

    [Fact]
    public void EffectSourcesAreRemovedOnceTheyStop()
    {
        using var game = new Game();
        game.Profile("Ann");
        game.Start(1);
        game.Run("wait 1\nclick Options");
        Transform effects = GameObject.Find("SoundEffects").transform;
        // Clicking Options leaves at least one effect source under SoundEffects, and half a second
        // later none remain.
        Assert.NotEqual(0, effects.childCount);
        game.Run("wait 0.5");
        Assert.Equal(0, effects.childCount);
    }

    [Fact]
    public void TheDataClassesReadBackWhatTheyWrote()
    {
        using var game = new Game();
        var image = new PicrossImage { name = "Dot" };
        image.colorPalette.Add(5);
        image.pixels.Add(new PicrossPixel { x = 19, y = 14, colorIndex = 0 });
        image.Save("dot.xml");
        // Load takes a TextAsset, so the saved text is wrapped in one to read it back.
        PicrossImage read = PicrossImage.Load(new TextAsset { text = File.ReadAllText("dot.xml") });
        Assert.Equal(("Dot", 5, 19, 14, 0), (read.name, read.colorPalette.Single(), read.pixels.Single().x, read.pixels.Single().y, read.pixels.Single().colorIndex));

        var levels = new PicrossLevels();
        levels.chapters.Add(new PicrossChapter { chapter = "One", level1 = "heart", level5 = "tree" });
        levels.Save("levels.xml");
        PicrossChapter chapter = PicrossLevels.Load(new TextAsset { text = File.ReadAllText("levels.xml") }).chapters.Single();
        Assert.Equal(("One", "heart", "tree"), (chapter.chapter, chapter.level1, chapter.level5));

        var table = new PicrossImageLookoutTable();
        table.images.Add("heart");
        table.Save();
        Assert.Equal(new[] { "heart" }, PicrossImageLookoutTable.Load().images);

        game.Profile("Ann", mode: 1, solved: 3, items: 2);
        PlayerProfile profile = PlayerProfile.Load("Ann");
        Assert.Equal(("Ann", 1, 3, 2), (profile.playerName, profile.gameMode, profile.solvedLevels, profile.canCount));
        Assert.True(PlayerProfile.Exist("Ann"));
        // Count is 1 because Ann is the only profile this game created.
        Assert.Equal(1, PlayerProfile.Count());
    }
}
