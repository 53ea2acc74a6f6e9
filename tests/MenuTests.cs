/*
 * Checks the splash and menu scenes (0 and 1): profile creation, selection and removal, options,
 * the thanks and feedback panels, and Play and Exit. Panel visibility comes from the host's scene
 * dump through Game.Shown. Profile state is read back from files with PlayerProfile.Load, Exist
 * and Count. Mixer reads an exposed audio mixer parameter as a float.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    private static float Mixer(string name)
    {
        Scenes.Mixer.GetFloat(name, out float value);
        return value;
    }

    [Fact]
    public void SplashLoadsTheMenuAfterTwoSecondsAndFirstStartOpensProfileCreation()
    {
        using var game = new Game();
        game.Start(0);
        game.Run("wait 1.5");
        // At 1.5 seconds the splash is still up with its logo fully opaque; by 2.5 seconds the
        // menu has loaded.
        Assert.Equal(0, Engine.CurrentScene);
        Assert.Equal(1f, Game.Find<SpriteRenderer>("Logo").color.a);
        game.Run("wait 1");
        Assert.Equal(1, Engine.CurrentScene);
        // No profile exists, so the menu opens straight into profile creation.
        Assert.True(Game.Shown("ProfileCreationPanel"));
        Assert.False(Game.Shown("NavigationPanel"));
    }

    [Fact]
    public void CreatingAProfileChecksTheNameSavesItAndShowsTheMenu()
    {
        using var game = new Game();
        game.Profile("Anna");
        // The remembered profile has no file, so creation opens even though Anna exists.
        PlayerPrefs.SetString("currentProfile", "Gone");
        game.Start(1);
        Assert.True(Game.Shown("ProfileCreationPanel"));
        var select = Game.Find<Button>("SelectProfile");
        Assert.False(select.interactable);

        // Typing a taken name keeps Select disabled and shows the error; an empty name also
        // disables it but removes the error text.
        game.Run("type NameInput Anna");
        Assert.False(select.interactable);
        Assert.Equal("Name already used in other profile", Game.Find<Text>("ErrorText").text);
        game.Run("type NameInput");
        Assert.False(select.interactable);
        Assert.Null(GameObject.Find("ErrorText"));
        // "Ann" is accepted beside "Anna" because Exist compares whole file names.
        game.Run("type NameInput Ann");
        Assert.True(select.interactable);

        // BrainBreakerMode gives gameMode 2; a new profile starts with both volumes at 1 and no
        // items.
        game.Run("click BrainBreakerMode\nclick SelectProfile\nwait 1");
        PlayerProfile saved = PlayerProfile.Load("Ann");
        Assert.Equal((1f, 1f, 2, 0, 0, 0), (saved.audioVolume, saved.musicVolume, saved.gameMode, saved.hammerCount, saved.bombCount, saved.canCount));
        // Profiles are saved as HOME/Documents/Picross/<name>.xml.
        Assert.True(File.Exists(Path.Combine(game.Root, "Documents", "Picross", "Ann.xml")));
        Assert.Equal("Ann", PlayerPrefs.GetString("currentProfile"));
        Assert.True(Game.Shown("NavigationPanel"));
        Assert.False(Game.Shown("ProfileCreationPanel"));
        Assert.Contains("Welcome,<color=#00ffffff> Ann </color>", Host.Show());
        Assert.Contains("text SolvedCounter: 0/100", Host.Show());
    }

    [Fact]
    public void EscapeClosesProfileCreationOnlyWhenSomeProfileExists()
    {
        using var game = new Game();
        game.Start(1);
        // With no profile, Escape cannot leave creation; once Bea exists it falls back to the
        // selection panel.
        game.Run("key Escape\nwait 1");
        Assert.True(Game.Shown("ProfileCreationPanel"));

        game.Profile("Bea");
        game.Run("key Escape\nwait 1");
        Assert.False(Game.Shown("ProfileCreationPanel"));
        Assert.True(Game.Shown("ProfileSelectionPanel"));
    }

    [Fact]
    public void ARememberedProfileSetsTheMixerAndShowsTheMenuAtOnce()
    {
        using var game = new Game();
        PlayerProfile profile = game.Profile("Cid", solved: 7);
        profile.musicVolume = 0.25f;
        profile.audioVolume = 0.64f;
        profile.Save();
        game.Start(1);
        // Both values fit -80 + 80 * sqrt(volume): sqrt(0.25) = 0.5 gives -40, and sqrt(0.64) =
        // 0.8 gives -16.
        Assert.Equal(-40f, Mixer("musicVolume"), 3);
        Assert.Equal(-80 + 80 * 0.8f, Mixer("soundEffectsVolume"), 3);
        Assert.True(Game.Shown("NavigationPanel"));
        Assert.Contains("text SolvedCounter: 7/100", Host.Show());
    }

    [Fact]
    public void ChangingProfileListsProfilesWithoutTheLookoutTableAndSelectsOne()
    {
        using var game = new Game();
        game.Profile("Dan");
        game.Profile("Eve");
        // A non-profile file in the save folder must not appear in the list, which holds only Dan
        // and Eve.
        File.WriteAllText(Path.Combine(PlayerProfile.getSaveFolder(), "imageLookoutTable.xml"), "<x/>");
        game.Start(1);
        game.Run("click ChangeProfile\nwait 1");
        Assert.True(Game.Shown("ProfileSelectionPanel"));
        // The listing order is not assumed, so Dan's slot is found by its text first.
        int dan = Game.Find<Text>("ProfileName0").text == "Dan" ? 0 : 1;
        Assert.Equal("Eve", Game.Find<Text>("ProfileName" + (1 - dan)).text);
        Assert.Null(GameObject.Find("Profile2"));

        game.Run("click Select" + dan + "\nwait 1");
        Assert.Equal("Dan", PlayerPrefs.GetString("currentProfile"));
        Assert.Contains("Welcome,<color=#00ffffff> Dan </color>", Host.Show());

        // With a remembered profile, Escape closes the list; AddNewProfile switches to creation.
        game.Run("click ChangeProfile\nwait 1\nkey Escape\nwait 1");
        Assert.False(Game.Shown("ProfileSelectionPanel"));
        game.Run("click ChangeProfile\nwait 1\nclick AddNewProfile\nwait 1");
        Assert.True(Game.Shown("ProfileCreationPanel"));
    }

    [Fact]
    public void EscapeKeepsTheProfileListOpenWhileTheRememberedProfileIsGone()
    {
        using var game = new Game();
        game.Profile("Fay");
        game.Profile("Gus");
        game.Start(1);
        game.Run("click ChangeProfile\nwait 1");
        // Deleting the remembered profile while the list is open makes Escape keep the list, as on
        // first start.
        PlayerProfile.Delete("Gus");
        game.Run("key Escape\nwait 1");
        Assert.True(Game.Shown("ProfileSelectionPanel"));
    }

    [Fact]
    public void RemovingAProfileAsksThenDeletesOnlyOnApproval()
    {
        using var game = new Game();
        game.Profile("Hal");
        game.Profile("Ivy");
        game.Start(1);
        game.Run("click ChangeProfile\nwait 1");
        // Hal's delete button is chosen by where his name appears.
        string hal = "Delete" + (Game.Find<Text>("ProfileName0").text == "Hal" ? 0 : 1);
        game.Run("click " + hal + "\nwait 1");
        Assert.True(Game.Shown("ProfileRemovalPanel"));
        Assert.Equal("Do you really want to remove<color=#00ffffff> Hal </color>profile?", Game.Find<Text>("RemovalQuestion").text);

        // Decline and Escape both leave the profile file in place.
        game.Run("click Decline\nwait 1");
        Assert.True(PlayerProfile.Exist("Hal"));
        Assert.True(Game.Shown("ProfileSelectionPanel"));
        game.Run("click " + hal + "\nwait 1\nkey Escape\nwait 1");
        Assert.True(PlayerProfile.Exist("Hal"));
        Assert.False(Game.Shown("ProfileRemovalPanel"));

        // Approve deletes it and rebuilds the list, so Ivy moves to slot 0 and no second entry
        // remains.
        game.Run("click " + hal + "\nwait 1\nclick Approve\nwait 1");
        Assert.False(PlayerProfile.Exist("Hal"));
        Assert.True(Game.Shown("ProfileSelectionPanel"));
        Assert.Equal("Ivy", Game.Find<Text>("ProfileName0").text);
        Assert.Null(GameObject.Find("Profile1"));
    }

    [Fact]
    public void OptionsShowTheProfileSetTheMixerActAsOneRadioGroupAndSaveOnBack()
    {
        using var game = new Game();
        // Mode 1 shows as TeaTimeToggle on.
        PlayerProfile profile = game.Profile("Jo", mode: 1);
        profile.audioVolume = 0.5f;
        profile.Save();
        game.Start(1);
        game.Run("click Options\nwait 1");
        Assert.True(Game.Shown("OptionsPanel"));
        Assert.False(Game.Shown("NavigationPanel"));
        Assert.Equal(0.5f, Game.Find<Slider>("SoundEffectsSlider").value);
        Assert.True(Game.Find<Toggle>("TeaTimeToggle").isOn);

        game.Run("slide MusicSlider 0.25");
        Assert.Equal(-40f, Mixer("musicVolume"), 3);
        // The three mode toggles act as one group: turning BrainBreaker on clears the other two. A
        // second click keeps it selected, as the later save of mode 2 shows.
        game.Run("click BrainBreakerToggle");
        Assert.False(Game.Find<Toggle>("TeaTimeToggle").isOn);
        Assert.False(Game.Find<Toggle>("StandardToggle").isOn);
        game.Run("click BrainBreakerToggle");
        // Nothing is written until Back, so the file still holds mode 1.
        Assert.Equal(1, PlayerProfile.Load("Jo").gameMode);

        game.Run("click FullscreenToggle");
        // Leaving fullscreen switches to a 1600x900 window; a second click restores fullscreen.
        Assert.Equal((1600, 900, false), (Screen.width, Screen.height, Screen.fullScreen));
        game.Run("click FullscreenToggle");
        Assert.True(Screen.fullScreen);

        game.Run("click OptionsBack\nwait 1");
        PlayerProfile saved = PlayerProfile.Load("Jo");
        Assert.Equal((2, 0.25f), (saved.gameMode, saved.musicVolume));
        Assert.False(Game.Shown("OptionsPanel"));
        Assert.True(Game.Shown("NavigationPanel"));

        // Escape saves the options the same way Back does.
        game.Run("click Options\nwait 1\nslide SoundEffectsSlider 1\nkey Escape\nwait 1");
        Assert.Equal(1f, PlayerProfile.Load("Jo").audioVolume);
        Assert.False(Game.Shown("OptionsPanel"));
    }

    [Fact]
    public void ThanksOpensAndReturnsToTheMenuAndFeedbackHidesTheMenu()
    {
        using var game = new Game();
        game.Profile("Kim");
        game.Start(1);
        game.Run("click Thanks\nwait 1");
        // Thanks hides both the navigation and the welcome panels; Feedback hides them too.
        Assert.True(Game.Shown("ThanksPanel"));
        Assert.False(Game.Shown("NavigationPanel"));
        Assert.False(Game.Shown("WelcomePanel"));
        game.Run("click ThanksReturn\nwait 1");
        Assert.False(Game.Shown("ThanksPanel"));
        Assert.True(Game.Shown("NavigationPanel"));

        game.Run("click Feedback\nwait 1");
        Assert.False(Game.Shown("NavigationPanel"));
        Assert.False(Game.Shown("WelcomePanel"));
    }

    [Fact]
    public void PlayStoresTheNextLevelAndANewGameIdAndExitQuits()
    {
        using var game = new Game();
        game.Profile("Lou", solved: 7);
        game.Start(1);
        game.Run("click Play\nwait 1.5");
        Assert.Equal(5, Engine.CurrentScene);
        // With 7 solved, Play stores level 7 and opens scene 5.
        Assert.Equal(7, PlayerPrefs.GetInt("levelToLoad"));
        string id = PlayerPrefs.GetString("currentGameId");
        // The game id is 32 lowercase hex digits, and each Play makes a new one.
        Assert.Matches(new Regex("^[0-9a-f]{32}$"), id);

        game.Run("load 1\nclick Play\nwait 1.5");
        Assert.NotEqual(id, PlayerPrefs.GetString("currentGameId"));
        game.Run("load 1\nclick Exit\nwait 1.5");
        // Exit only sets the engine's quit flag, which the test reads.
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ProfileExistMatchesTheWholeFileName()
    {
        using var game = new Game();
        game.Profile("Anna");
        // Exist is not a prefix match: "Ann" finds nothing while "Anna.xml" exists.
        Assert.False(PlayerProfile.Exist("Ann"));
        Assert.True(PlayerProfile.Exist("Anna"));
        Assert.Equal(1, PlayerProfile.Count());
        PlayerProfile.Delete("Anna");
        Assert.Equal(0, PlayerProfile.Count());
    }
}
