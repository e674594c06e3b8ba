/*
 * Checks how an arena edit is split into live changes and restart reasons. It also checks how a
 * custom map card becomes setup lines, army names and an arena id, read through the shipped
 * English table.
 */
namespace QuabeVio.Tests;

public class SharedGameDataTests
{
    [Fact]
    public void ArenaEditsSayWhetherTheyNeedARestart()
    {
        var before = new ArenaInfo { Id = "a1", Name = "Old", Visibility = "public" };
        Assert.False(ArenaChangeImpact.Compare(before, before).Changed);

        // ArenaInfo is a record, so with copies it and changes one field. A rename applies live
        // and is listed under the key name.
        var renamed = ArenaChangeImpact.Compare(before, before with { Name = "New" });
        Assert.Equal((true, false), (renamed.Changed, renamed.NeedsRestart));
        Assert.Equal(["name"], renamed.LiveChanges);

        // Hiding the arena is a restart reason, given as a readable phrase.
        var hidden = ArenaChangeImpact.Compare(before, before with { Visibility = "hidden" });
        Assert.Equal(["it is being hidden"], hidden.RestartReasons);
        Assert.True(hidden.NeedsRestart);
    }

    [Fact]
    public void CustomMapSetupLinesReadThroughTheShippedTable()
    {
        var card = new CustomMapCard { FactionRule = "fixed", Armies = ["Men", "Elves"], OpenSeatsPick = true, StartingMoney = 1000, CommandPoints = 50, RingHeroes = true };
        // The lines come through the translator delegate, so Loc.T supplies the English text, and
        // 1000 is written with a thousands separator.
        Assert.Equal(["Fixed armies: Men, Elves", "Open seats pick their own army.",
            "Starting money 1,000, command points 50, ring heroes on"], CustomMapRules.SetupLines(card, (k, a) => Loc.T(k, a)));
        // A fixed rule with no armies listed reads as a free choice.
        Assert.Equal(["Each player picks any army."], CustomMapRules.SetupLines(new CustomMapCard { FactionRule = "fixed" }, (k, a) => Loc.T(k, a)));
        // Army index 3 names a different army in each game, and an index with no name falls back
        // to '#' and the number.
        Assert.Equal(("Rohan", "Men", "#12"), (CustomMapRules.ArmyName("BFME1", 3), CustomMapRules.ArmyName("BFME2", 3), CustomMapRules.ArmyName("BFME2", 12)));
        Assert.Equal("custommaps-bfme2", CustomMapRules.ArenaIdFor("BFME2"));
    }
}
