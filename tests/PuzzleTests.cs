/*
 * Plays level 1 in mode 2 on scene 4, where cells are marked per layer chosen with the Layer
 * buttons. Mark is a one-cell drag. Petals marks the four neighbours of (10,10), and Stem marks
 * the column (10,8)-(10,5) plus (9,7) and (11,6). The tests check completion, how a mark on one
 * layer shows on the others, and hint crosses and the chisel in level 0.
 */
using UnityEngine;
using Xunit;
using static ClassicLevelTests;

public class PuzzleTests
{
    private static string Mark(int button, int x, int y) { return Drag(button, x, y, x, y); }

    private static readonly string Petals = Mark(0, 10, 11) + "\n" + Mark(0, 9, 10) + "\n" + Mark(0, 11, 10) + "\n" + Mark(0, 10, 9);
    private static readonly string Stem = Drag(0, 10, 8, 10, 5) + "\n" + Mark(0, 9, 7) + "\n" + Mark(0, 11, 6);

    [Fact]
    public void MarkingEveryCellInItsOwnLayerCompletesThePuzzle()
    {
        using var game = Level(1, mode: 2, solved: 1, scene: 4);
        // The petals go on the starting layer and the stem on Layer2; a petal cell then reads 'l'
        // on Layer2.
        game.Run(Petals + "\nclick Layer2\nwait 0.5\n" + Stem);
        Assert.Equal('f', Cell(10, 8));
        Assert.Equal('l', Cell(10, 11));
        Assert.False(Game.Shown("CompletedPanel"));
        // Marking the centre on Layer1 completes the picture, raising solvedLevels from 1 to 2;
        // Next reopens scene 4.
        game.Run("click Layer1\nwait 0.5\n" + Mark(0, 10, 10) + "\nwait 1");
        Assert.True(Game.Shown("CompletedPanel"));
        Assert.Equal(2, PlayerProfile.Load("Ann").solvedLevels);
        game.Run("click Next\nwait 1.5");
        Assert.Equal(4, Engine.CurrentScene);
    }

    [Fact]
    public void AFullMarkReservesTheCellElsewhereAndAnEmptyMarkBringsBackEmptyLineCrosses()
    {
        using var game = Level(1, mode: 2, scene: 4);
        // A full mark on one layer shows as 'l' on both other layers.
        game.Run(Mark(0, 10, 10) + "\nclick Layer2\nwait 0.5");
        Assert.Equal('l', Cell(10, 10));
        game.Run(Mark(0, 10, 10) + "\nclick Layer1\nwait 0.5");
        Assert.Equal('l', Cell(10, 10));

        // After a button-1 mark on Layer0, (10,10) reads 'c' on Layer2 but 'e' on Layer1.
        game.Run("click Layer0\nwait 0.5\n" + Mark(1, 10, 10) + "\nclick Layer2\nwait 0.5");
        Assert.Equal('c', Cell(10, 10));
        game.Run("click Layer1\nwait 0.5");
        Assert.Equal('e', Cell(10, 10));
    }

    [Fact]
    public void CompletionIsRefusedWhileACellHasTheWrongColour()
    {
        using var game = Level(1, mode: 2, scene: 4);
        // The centre is marked on the starting layer instead of Layer1, so completion is refused
        // until it is moved.
        game.Run(Petals + Mark(0, 10, 10) + "\nclick Layer2\nwait 0.5\n" + Stem + "\nwait 1");
        Assert.False(Game.Shown("CompletedPanel"));
        game.Run("click Layer0\nwait 0.5\n" + Mark(1, 10, 10) + "\nclick Layer1\nwait 0.5\n" + Mark(0, 10, 10) + "\nwait 1");
        Assert.True(Game.Shown("CompletedPanel"));
    }

    [Fact]
    public void HintsAreCrossedWhileMarkedRunsMatchTheirClueAndTheChiselErasesMarks()
    {
        using var game = Level(0, mode: 2, scene: 4);
        // Dragging row 8 from column 8 to 14 makes three hint texts crossed and sets (0,0) to 'c';
        // a mark on it leaves 'c'.
        game.Run(Drag(0, 8, 8, 14, 8));
        Assert.Equal(3, Texts("CrossText").Length);
        Assert.Equal('c', Cell(0, 0));
        game.Run(Mark(0, 0, 0));
        Assert.Equal('c', Cell(0, 0));

        // With the chisel, button 0 erases marks; after two erases only one crossed hint remains.
        game.Run("click Chisel\nwait 0.5\n" + Mark(0, 8, 8) + "\n" + Mark(0, 11, 9));
        Assert.Equal('e', Cell(8, 8));
        Assert.Equal('e', Cell(11, 9));
        Assert.Single(Texts("CrossText"));

        // A right click drops the chisel, so the next button-0 mark fills (8,8) again and the
        // three crosses come back.
        game.Run("mouse 5 5\ndown 1\nup 1\nwait 0.5\n" + Mark(0, 8, 8));
        Assert.Equal('f', Cell(8, 8));
        Assert.Equal(3, Texts("CrossText").Length);
    }
}
