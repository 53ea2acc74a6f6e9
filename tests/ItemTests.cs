/*
 * Tests the hammer, bomb and can items inside a level started through Level, and the item reward
 * given after a right judgement. Counts reloads profile "Ann" from disk, so every count check also
 * proves the change was saved. RewardLevel forces a reward chance of 1 through a scene override
 * before starting scene 3, with the same count of each item. Use scripts a whole placement: pick
 * the item, hover the cell, press and release button 0, then wait for the effect.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static ClassicLevelTests;

public class ItemTests
{
    private static int[] Counts()
    {
        PlayerProfile p = PlayerProfile.Load("Ann");
        return new[] { p.hammerCount, p.bombCount, p.canCount };
    }

    private static Game RewardLevel(int items)
    {
        var game = new Game();
        game.Profile("Ann", items: items);
        // Set before Start; the Game constructor clears Overrides, so the value applies only to
        // this game.
        Scenes.Overrides["RewardingSystem.rewardChance"] = "1";
        game.Start(3);
        game.Run("wait 3");
        return game;
    }

    private static string Use(string item, int x, int y) { return $"click {item}\ntile {x} {y}\ndown 0\nup 0\nwait 2"; }

    [Fact]
    public void TheHammerRevealsItsCellAndTheCountDropsAndIsSaved()
    {
        using var game = Level(0, items: 2);
        Assert.Equal("2", Texts("HammerCount").Single());
        game.Run("click Hammer\ntile 11 5");
        // Hovering (11,5) puts the placement shadow at world (1,-2,0), while the icon follows the
        // mouse.
        Assert.Equal(new Vector3(1, -2, 0), GameObject.Find("hammerPlacementShadow").transform.position);
        Assert.Equal(Input.mousePosition, GameObject.Find("PlacementIcon").transform.position);
        game.Run("down 0\nup 0\nwait 2");
        Assert.Equal('f', Cell(11, 5));
        Assert.Equal('e', Cell(10, 6));
        // Only the hammer count fell, from 2 to 1.
        Assert.Equal(new[] { 1, 2, 2 }, Counts());
        Assert.Equal("1", Texts("HammerCount").Single());
    }

    [Fact]
    public void TheBombRevealsA3x3BlockKeptInsideTheEdgeAndTheCanAWholeRowSettledOnEveryLayer()
    {
        using var game = Level(2, items: 1);
        game.Run(Use("Bomb", 0, 0));
        // A 3x3 block centred on corner (0,0) would span columns -1..1; shifted inside the edge it
        // covers 0..2, so (3,0) stays untouched.
        Assert.Equal(new[] { 'f', 'f', 'f', 'e' }, new[] { Cell(0, 0), Cell(1, 0), Cell(2, 0), Cell(3, 0) });
        Assert.Equal(new[] { 1, 0, 1 }, Counts());

        game.Run(Use("Can", 5, 0) + "\nwait 1");
        // The can fills all 20 cells of row 0 while row 1 stays as it was, and Layer0's image is
        // left at alpha 0.5.
        Assert.All(Enumerable.Range(0, 20), x => Assert.Equal('l', Cell(x, 0)));
        Assert.Equal('e', Cell(7, 1));
        Assert.Equal(0.5f, Game.Find<UnityEngine.UI.Image>("Layer0").color.a);
        Assert.Equal(new[] { 1, 0, 0 }, Counts());
    }

    [Fact]
    public void AnItemOnSettledCellsIsNotUsed()
    {
        using var game = Level(0, items: 1);
        game.Run(Use("Hammer", 0, 0));
        // The press on an already settled cell consumes nothing, so every count stays at 1.
        Assert.Equal(new[] { 1, 1, 1 }, Counts());
        game.Run("key Escape\n" + Drag(0, 8, 8, 14, 8) + "\nwait 1");
        Assert.Equal(new[] { 1, 1, 1 }, Counts());
        game.Run(Use("Can", 3, 8));
        Assert.Equal(new[] { 1, 1, 1 }, Counts());
    }

    [Fact]
    public void RightClickOrEscapeCancelsPlacementAndAnEmptyItemCannotBePicked()
    {
        using var game = Level(0, items: 1);
        game.Run("click Hammer\ntile 11 5\ndown 1\nup 1\nwait 1\ndown 0\nup 0\nwait 2");
        Assert.Equal(new[] { 1, 1, 1 }, Counts());
        // Button 1 cancels placement and removes the icon; Unity's bool conversion of a missing
        // object is false.
        Assert.False(GameObject.Find("PlacementIcon"));
        game.Run("click Bomb\nkey Escape\nwait 1\ntile 11 5\ndown 0\nup 0\nwait 2");
        Assert.Equal(new[] { 1, 1, 1 }, Counts());

        // The first use spends the last hammer. The second click cannot pick an empty item, and
        // the press on (11,6) still ends with 'f'. The hammer icon dims to alpha 0.25.
        game.Run(Use("Hammer", 10, 6) + "\nclick Hammer\ntile 11 6\ndown 0\nup 0\nwait 2");
        Assert.Equal(new[] { 0, 1, 1 }, Counts());
        Assert.Equal('f', Cell(11, 6));
        Assert.Equal(0.25f, Game.Find<UnityEngine.UI.Image>("Hammer").color.a, 3);
    }

    [Fact]
    public void ARightJudgementMayAwardOneItemPerLevelAndItIsSaved()
    {
        using var game = RewardLevel(9);
        game.Run(Drag(0, 11, 5, 11, 5) + "\nwait 4");
        // 3 x 9 = 27 plus one reward; the second right judgement in the same level adds nothing,
        // so the sum stays 28.
        Assert.Equal(28, Counts().Sum());
        game.Run(Drag(0, 10, 6, 12, 6) + "\nwait 4");
        Assert.Equal(28, Counts().Sum());
        // The on-screen counts match the saved ones, in the order hammer, bomb, can.
        Assert.Equal(Counts().Select(c => c.ToString()), new[] { "Hammer", "Bomb", "Can" }.Select(n => Texts(n + "Count").Single()));
    }

    [Fact]
    public void NoRewardAfterAMistakeOrForItemsAtTen()
    {
        using var game = RewardLevel(9);
        game.Run(Drag(1, 11, 5, 11, 5) + "\nwait 4");
        // Button 1 on a cell that should be filled is a mistake, so no reward and the sum stays
        // 27.
        Assert.Equal(27, Counts().Sum());

        game.Profile("Ann", items: 10);
        game.Run("load 3\nwait 3\n" + Drag(0, 11, 5, 11, 5) + "\nwait 4");
        // At ten of each (30), a right judgement adds nothing.
        Assert.Equal(30, Counts().Sum());
    }

    [Theory]
    [InlineData(0.0, 0.15, 2)]
    [InlineData(0.15, 0.40, 1)]
    [InlineData(0.40, 1.0, 0)]
    public void TheRewardIsACanBombOrHammerBy15To25To60(double from, double to, int item)
    {
        // Searches for the first seed whose second System.Random draw falls in (from, to],
        // skipping the first draw. That seed then goes to UnityEngine.Random, and the test expects
        // the reward to follow that roll: at most 0.15 gives the can (index 2), up to 0.40 the
        // bomb, and above that the hammer.
        int seed = 0;
        while (true)
        {
            var random = new System.Random(seed);
            random.NextDouble();
            double roll = random.NextDouble();
            if (roll > from && roll <= to) break;
            seed++;
        }
        using var game = RewardLevel(5);
        Random.InitState(seed);
        game.Run(Drag(0, 11, 5, 11, 5) + "\nwait 4");
        // 5 + 1 reward = 6 in the chosen slot.
        Assert.Equal(6, Counts()[item]);
    }
}
