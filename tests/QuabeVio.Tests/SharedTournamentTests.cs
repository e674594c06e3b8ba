/*
 * Checks the tournament helpers: Swiss ranking and pairing, points standings, group and playoff
 * layout, rotation and free-for-all tables, lineups, seeded pre-draws, team naming and the watch
 * clock. The Swiss helper builds decided or open Swiss-bracket matches, so ranking and pairing can
 * be fed plain lists.
 */
namespace QuabeVio.Tests;

public class SharedTournamentTests
{
    /// <summary>
    /// The status follows the winner: an empty winner leaves the match open, any winner marks it
    /// done, and each match built here is best of one.
    /// </summary>
    private static TournamentMatch Swiss(int round, int pos, string a, string b, string winner = "") => new()
    {
        Bracket = "swiss", RoundIndex = round, Position = pos, SideA = a, SideB = b, WinnerSide = winner,
        Status = winner == "" ? "open" : "done", BoX = 1,
    };

    [Fact]
    public void SwissRanksARoundAndPairsTheNextWithoutRematches()
    {
        var s = TournamentSwiss.Normalise(null);
        // Null settings normalise to the defaults checked here.
        Assert.Equal(("esports", 3, 3, 3, "single_elim"), (s.Style, s.WinsToAdvance, s.LossesToEliminate, s.DecisiveBoX, s.Playoff));

        var played = new List<TournamentMatch> { Swiss(0, 0, "A", "B", "A"), Swiss(0, 1, "C", "D", "D") };
        // The seed function maps A to 1 through D to 4. Teams with equal records are listed in
        // seed order, so A precedes D and B precedes C.
        var ranked = TournamentSwiss.Rank(s, played, id => id[0] - 'A' + 1);
        Assert.Equal(["A:1-0", "D:1-0", "B:0-1", "C:0-1"], ranked.Select(r => r.TeamId + ":" + r.Record));

        var next = TournamentSwiss.PairNextRound(s, ranked, played);
        // Teams are paired within their record, first with second, which puts winners against
        // winners and losers against losers.
        Assert.Equal([("A", "D"), ("B", "C")], next.Pairs);
        Assert.Equal("", next.ByeTeamId);

        // An odd field gives the bye to the lowest team; a bye counts as a win.
        var odd = TournamentSwiss.PairNextRound(s, TournamentSwiss.Rank(s, [Swiss(0, 0, "A", "B", "A"), Swiss(0, 1, "C", "", "")]), []);
        Assert.Equal("B", odd.ByeTeamId);
        Assert.StartsWith("16 teams: 3 wins to go through", TournamentSwiss.DescribeField(s, 16, false));
    }

    [Fact]
    public void StandingsGiveThreePointsAWinAndBreakTiesHeadToHead()
    {
        var m = new List<TournamentMatch>
        {
            new() { SideA = "x", SideB = "y", WinnerSide = "y", Status = "done" },
            new() { SideA = "y", SideB = "z", WinnerSide = "z", Status = "done" },
            new() { SideA = "z", SideB = "x", WinnerSide = "x", Status = "done" },
            new() { SideA = "x", SideB = "w", WinnerSide = "x", Status = "done" },
            new() { SideA = "y", SideB = "w", WinnerSide = "y", Status = "open" },
        };
        var rows = TournamentStandings.Rank(m);
        // x beat z and w and lost to y, for two wins and 6 points. The open y–w match adds
        // nothing; otherwise y would also reach 6.
        Assert.Equal(("x", 6), (rows[0].TeamId, rows[0].Points));
        Assert.False(TournamentStandings.IsDecided(m[4]));
    }

    [Fact]
    public void GroupsPlayoffsAndGameSizes()
    {
        // Eight seeds fill two groups in a back-and-forth order: 0, 1, 1, 0, then the same again.
        Assert.Equal([0, 1, 1, 0, 0, 1, 1, 0], TournamentGroupLayout.GroupPlan(8, 2));
        // Five playoff places round up to an eight-slot bracket.
        Assert.Equal(8, TournamentGroupLayout.PlayoffBracketSize(5));
        Assert.Equal(("the final", "2 semifinals", "4 quarterfinals", "a round of 16"),
            (TournamentGroupLayout.FirstRound(2), TournamentGroupLayout.FirstRound(4), TournamentGroupLayout.FirstRound(8), TournamentGroupLayout.FirstRound(16)));
        // Nine teams in two groups split unevenly, and the description gives the sizes as a range.
        Assert.Equal("2 groups of 4 or 5", TournamentGroupLayout.DescribeGroups(9, 2));
        Assert.Equal([3, 2], TournamentGameSize.Parse("3v3, 2v2"));
        // Spaces inside a size make the whole parse fail, returning null rather than a partial
        // list.
        Assert.Null(TournamentGameSize.Parse("3 v 3"));
        // Group indices start at zero, so index 1 gives the second letter.
        Assert.Equal("Group B", TournamentMatchLabel.GroupName(1));
    }

    [Fact]
    public void RotationAndFreeForAllTables()
    {
        Assert.True(TournamentRotationLayout.FieldFits(9));
        Assert.False(TournamentRotationLayout.FieldFits(6));
        // An eight-team field plays 7 rounds and 14 matches, two matches a round.
        Assert.Equal((7, 14), (TournamentRotationLayout.Rounds(8), TournamentRotationLayout.Matches(8)));
        var schedule = TournamentRotationLayout.Schedule(8);
        Assert.Equal(7, schedule.Count);
        Assert.Equal(14, schedule.Sum(r => r.Count));

        // Eleven players, with the other arguments 5 and 1, split into tables of 4, 4 and 3.
        Assert.Equal([4, 4, 3], TournamentFfaLayout.TableSizes(11, 5, 1));
        var seats = TournamentFfaLayout.Seat(["1", "2", "3", "4", "5", "6"], [3, 3]);
        // Six players fill two tables of three back and forth: 1 to the first, 2 and 3 to the
        // second, 4 and 5 to the first, 6 to the second.
        Assert.Equal(["1", "4", "5"], seats[0]);
    }

    [Fact]
    public void MatchupsPreDrawTeamNamesAndWatchClock()
    {
        // Sizes 1 and 2, taken two at a time, give every pairing once, ignoring order.
        Assert.Equal([[1, 1], [1, 2], [2, 2]], TournamentMatchups.Lineups([1, 2], 2));
        var split = TournamentPreDraw.RandomSplit([1, 2], ["u2", "u1"], "m|1|A|0|x");
        Assert.Equal((2, 1), (split["u1"], split["u2"]));
        // The same seed string gives the same split, so the draw can be repeated.
        Assert.Equal(split, TournamentPreDraw.RandomSplit([1, 2], ["u2", "u1"], "m|1|A|0|x"));
        // Four names in 14 characters shorten to the first two joined by an ampersand, plus a
        // count of the rest.
        Assert.Equal("Alice & Bob +2", TournamentTeamNaming.Compact(["Alice", "Bob", "Carol", "Dave"], 14));
        // 61,001 ms shows as one minute two seconds, so here a part second counts as a full one.
        Assert.Equal("1:02", MatchWatchStatus.Clock(61001));
    }
}
