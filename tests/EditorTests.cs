/*
 * Drives the picture editor in scene 2 through host commands and checks the tiles, the saved XML
 * file and the slot inputs that result. Both tests share the Drawing script. It sets two colours
 * on palette slots 4 and 8, paints three tiles with slot 0 and two with slot 1, and then presses
 * button 1 on (5,7). Tile colours are read from EditorTile objects and compared with the Palette
 * resource, while grid state is read through Cell.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ClassicLevelTests;

public class EditorTests
{
    private static Color TileColor(int x, int y)
    {
        // Scans every scene object for the EditorTile at (x,y); First throws if no tile has those
        // coordinates.
        return Engine.SceneObjects().Select(go => go.GetComponent<EditorTile>()).First(t => t != null && t.x == x && t.y == y).GetComponent<SpriteRenderer>().color;
    }

    private static Color Palette(int index) { return Resources.Load<PicrossPalette>("Palette").colors[index]; }

    /// <summary>
    /// Trace: with slot 0, a stroke pressed on (5,5) and dragged down to (5,7) covers three tiles.
    /// With slot 1, one from (6,5) to (7,5) covers two. The final button-1 press on (5,7) leaves
    /// that tile empty, as the four-pixel file and the load check show.
    /// </summary>
    private const string Drawing = "type NumberOfColors 2\ntype SlotIndex0 4\ntype SlotIndex1 8\nclick Slot0\ntile 5 5\ndown 0\ntile 5 6\ntile 5 7\nup 0\n"
        + "click Slot1\ntile 6 5\ndown 0\ntile 7 5\nup 0\ntile 5 7\ndown 1\nup 1";

    [Fact]
    public void APictureIsDrawnSavedClearedLoadedBackAndTestPlayed()
    {
        using var game = new Game().Start(2);
        game.Run(Drawing + "\ntype TitleInput Sapling\ntype NameInput sapling\nclick Save\nclick New");
        // New empties the grid, so a painted cell reads 'e' again.
        Assert.Equal('e', Cell(5, 5));
        string saved = File.ReadAllText(Path.Combine(game.Root, "Assets", "Resources", "PicrossImages", "sapling.xml"));
        Assert.Contains("<name>Sapling</name>", saved);
        // Splitting on "<pixel " yields one more piece than there are matches: five painted tiles
        // minus the one cleared with button 1 gives 4.
        Assert.Equal(4, saved.Split("<pixel ").Length - 1);
        Assert.Contains("<pixel x=\"6\" y=\"5\" color=\"1\" />", saved);
        // The two slot indices are saved in order, 4 then 8; carriage returns are stripped so the
        // match holds with either line ending.
        Assert.Contains("<int>4</int>\n    <int>8</int>", saved.Replace("\r", string.Empty));

        game.Run("click Load");
        // (5,7) was cleared and (8,5) never painted, so only those two read 'e'.
        Assert.Equal(new[] { 'f', 'f', 'e', 'f', 'f', 'e' }, new[] { Cell(5, 5), Cell(5, 6), Cell(5, 7), Cell(6, 5), Cell(7, 5), Cell(8, 5) });
        // Slot 1 was typed as palette index 8, and the loaded tile takes that colour.
        Assert.Equal(Palette(8), TileColor(6, 5));

        game.Run("click Test\nwait 3");
        Assert.Equal(4, Engine.CurrentScene);
        Assert.Equal(1, PlayerPrefs.GetInt("editorTest"));
        Assert.Equal(new[] { "1", "1", "2" }, Texts("HintText").OrderBy(t => t));
    }

    [Fact]
    public void OnlyTheFirstSlotsAreEnabledAndAChangedSlotRecoloursItsTiles()
    {
        using var game = new Game().Start(2);
        game.Run(Drawing);
        Assert.True(Game.Find<InputField>("SlotIndex1").interactable);
        Assert.False(Game.Find<InputField>("SlotIndex2").interactable);
        Assert.Equal(Palette(4), TileColor(5, 5));

        game.Run("type SlotIndex0 3");
        Assert.Equal(Palette(3), TileColor(5, 6));
        game.Run("type SlotIndex0 99");
        Assert.Equal("0", Game.Find<InputField>("SlotIndex0").text);
        Assert.Equal(Palette(0), TileColor(5, 6));
        game.Run("type SlotIndex0 -1\ntype SlotIndex1 x");
        Assert.Equal(new[] { "0", "0" }, new[] { "SlotIndex0", "SlotIndex1" }.Select(n => Game.Find<InputField>(n).text));

        game.Run("type SlotIndex3 -2");
        // Run returns the concatenated printouts, which are empty here; the -2 typed while slot 3
        // was still disabled leaves "0" once 12 colours enable it.
        Assert.Empty(game.Run("type NumberOfColors 12"));
        Assert.Equal("0", Game.Find<InputField>("SlotIndex3").text);
    }
}
