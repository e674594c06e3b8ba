/*
 * Checks the rating maths and the text built from it: the Elo delta, step-by-step explanations of
 * clan war and quickmatch results, rank ordinals, level thresholds, ladder ordering and point
 * changes, season wipes, and clan bonuses and limits.
 */
namespace QuabeVio.Tests;

public class SharedRatingTests
{
    [Fact]
    public void EloDeltaFavoursTheUnderdogAndNeverDropsBelowOne()
    {
        // Equal ratings give 9. The lower-rated winner gets more, the favourite gets less, and a
        // large favourite still gets at least 1.
        Assert.Equal(9, EloMath.CalculateEloDelta(1000, 1000));
        Assert.Equal(12, EloMath.CalculateEloDelta(1000, 1200));
        Assert.Equal(4, EloMath.CalculateEloDelta(1100, 1000));
        Assert.Equal(1, EloMath.CalculateEloDelta(1200, 1000));
    }

    [Fact]
    public void ClanWarPlayerExplanationReadsThroughTheShippedTable()
    {
        // 1000 against 1100 gives an expected score of 36%, the usual Elo expectation for a
        // 100-point gap. A win with K 40 gives 40 × 0.64 = 25.6, rounded to the stored +26, so the
        // formula is shown.
        var e = RatingExplain.ClanWarPlayer(1000, 1000, 1100, 1.0, 0, 1.0, 26, (k, a) => Loc.T(k, a));
        Assert.Equal("Rating change", e.Title);
        Assert.Equal(["Rating before: 1000", "Side averages: 1000 against 1100", "Expected score: 36%",
            "Result: win", "K factor: 40", "Rating after: 1026"], e.Lines);
        Assert.Equal("40 × (1 - 0.36) = +26", e.Formula);

        // A stored delta the inputs cannot give hides the formula; a repeat adds its weight line
        // and placement doubles K.
        var odd = RatingExplain.ClanWarPlayer(1000, 1000, 1000, 0.0, 2, 0.75, 5, (k, a) => Loc.T(k, a));
        Assert.Equal("", odd.Formula);
        Assert.Contains("Repeat opponent: counts 75%", odd.Lines);
        Assert.Contains("K factor: 80 (placement game 2, x5)", odd.Lines);
        Assert.Contains("Result: loss", odd.Lines);
    }

    [Fact]
    public void QuickmatchExplanationLeavesObserversOutOfTheSides()
    {
        var me = new ReplayPlayerData("a", 0, 1, true, eloDelta: 12) { RatingBefore = 1000, TeamRating = 1000, OpponentRating = 1200, RandomWinBonusPct = 20 };
        // c is an observer, so c must not count as a side.
        var replay = new ReplayInfo { Players = [me, new ReplayPlayerData("b", 0, 2, false), new ReplayPlayerData("c", 0, 3, false, isObserver: true)] };
        var e = RatingExplain.Quickmatch(replay, me, (k, a) => Loc.T(k, a));
        // 1000 against 1200 marks this side as the underdog, and +12 matches
        // CalculateEloDelta(1000, 1200) above.
        Assert.Equal(["Rating before: 1000", "Opponent rating: 1200", "Your side was the underdog.",
            "Random army: the win gets a 20% bonus", "Won: +12", "Rating after: 1012"], e.Lines);
    }

    [Fact]
    public void RanksAndLevels()
    {
        // 11 takes th despite its last digit, 22 takes nd, and 0 means unranked.
        Assert.Equal("22nd", RankHelper.Rankify(22));
        Assert.Equal("11th", RankHelper.Rankify(11));
        Assert.Equal("Unranked", RankHelper.Rankify(0));
        Assert.Equal("5th ➔ 3rd", RankHelper.RankChange(5, 3));
        Assert.Equal("unranked ➔ 12th", RankHelper.RankChange(0, 12));
        Assert.Equal("3rd", RankHelper.RankChange(3, 3));
        // An unchanged rank gives just that rank, and a move to 0 gives an empty string.
        Assert.Equal("", RankHelper.RankChange(3, 0));

        // 2500 XP is past the 2000 needed for level 3, and negative XP still gives level 1.
        Assert.Equal(3, PlayerLevels.LevelFor(2500, PlayerLevels.ArmyScale));
        Assert.Equal(1, PlayerLevels.LevelFor(-5, PlayerLevels.ArmyScale));
        Assert.Equal(2000, PlayerLevels.XpForLevel(3, PlayerLevels.ArmyScale));
    }

    [Fact]
    public void LadderOrdersByScoreAndLeavesUnqualifiedPlayersUnranked()
    {
        var ladder = new LadderInfo("arena", "1v1", new()
        {
            ["a"] = new LadderPlayerData("a", 1200, 1, 1, 0, 0),
            ["b"] = new LadderPlayerData("b", 1100, 3, 2, 0, 0),
            ["c"] = new LadderPlayerData("c", 1050, 2, 2, 0, 0),
        }, "", 3).WithPlayerPositionsOrdered();
        // a has the best score yet gets -1, unranked, so b and c take ranks 1 and 2 by score.
        Assert.Equal((-1, 1, 2), (ladder.GetPlayer("a").Rank, ladder.GetPlayer("b").Rank, ladder.GetPlayer("c").Rank));
        // An unknown uuid gives a new entry for that uuid rather than null.
        Assert.Equal("zz", ladder.GetPlayer("zz").AccountUuid);

        var p = new LadderPlayerData("a", 1010, 1, 0, 2, 1);
        // A win adds the points and adds one to both wins and the streak. A loss subtracts the
        // points and resets the streak.
        Assert.Equal((1015, 2, 3), (p.AddWin(5).Score, p.AddWin(5).Wins, p.AddWin(5).WinStreak));
        Assert.Equal((1005, 0), (p.AddLoss(5).Score, p.AddLoss(5).WinStreak));
        // 1010 - 50 = 960 is raised to 1000, and a score already at 900 is not lowered further.
        Assert.Equal(1000, p.TakePoints(50).Score);
        Assert.Equal(900, new LadderPlayerData("b", 900, 0, 1, 0, 1).TakePoints(50).Score);

        var season = new LadderSeasonConfig { Mode = "date", NextWipeMs = 1000 };
        // A wipe is due once the time reaches NextWipeMs, counting that exact time.
        Assert.True(season.IsWipeDue(1000));
        Assert.False(season.IsWipeDue(999));
        Assert.False(LadderSeasonConfig.None.IsWipeDue(long.MaxValue));
        Assert.Equal("2v2 solo queue", LadderKeys.Display(LadderKeys.Solo("2v2")));
    }

    [Fact]
    public void ClanBonusesBandByShareOfTheTopMode()
    {
        var rules = new ClanRuleValues();
        // With 20 games in the top mode, 15, 10, 5 and 4 games are shares of 75%, 50%, 25% and
        // 20%, and a smaller share earns a larger bonus.
        Assert.Equal([0, 15, 30, 50], new[] { 15, 10, 5, 4 }.Select(g => ClanModeBonus.PercentFor(g, 20, rules)));
        Assert.Equal(0, ClanModeBonus.PercentFor(0, 5, rules)); // top mode below the minimum games
        // Labels add the percent to 1 and drop trailing zeros, so 33 gives x1.33.
        Assert.Equal(("x1.5", "x1", "x1.33"), (ClanModeBonus.Label(50), ClanModeBonus.Label(0), ClanModeBonus.Label(33)));
        Assert.Equal([1.0, 0.75, 0.5], new[] { 2, 3, 5 }.Select(ClanLimits.RepeatWeight));
        // An out-of-range cooldown of 120 days comes back as 7.
        Assert.Equal(7, new ClanRuleValues { LeaveCooldownDays = 120 }.Sanitised().LeaveCooldownDays);
    }
}
