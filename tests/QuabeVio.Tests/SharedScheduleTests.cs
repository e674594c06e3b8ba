/*
 * Tests date and time rules: seasonal theme windows including Easter, XP event status and scope,
 * survey eligibility, display name and moderation windows, and donor and gift day counts. Times
 * are plain millisecond counts, so each case is built from small numbers or a one-day constant.
 */
using QuabeVio.Shared.Data.Moderation;

namespace QuabeVio.Tests;

public class SharedScheduleTests
{
    [Fact]
    public void SeasonalThemesResolveTheirWindowsAndEaster()
    {
        // Normalize(null) yields one entry for each known theme.
        var schedule = SeasonalThemeCatalog.Normalize(null);
        Assert.Equal(SeasonalThemeCatalog.Known.Length, schedule.Entries.Count);
        Assert.Equal("newyear", SeasonalThemeCatalog.Resolve(schedule, new DateTime(2025, 12, 30))!.Value.theme);
        Assert.Equal(("hobbit", new DateTime(2025, 9, 20)), SeasonalThemeCatalog.NextStart(schedule, new DateTime(2025, 6, 1)));
        Assert.Equal(new DateTime(2025, 4, 20), SeasonalThemeCatalog.EasterSunday(2025));

        // The none override turns themes off even inside a window.
        Assert.Null(SeasonalThemeCatalog.Resolve(new SeasonalThemeSchedule { Override = SeasonalThemeSchedule.OverrideNone, Entries = schedule.Entries }, new DateTime(2025, 12, 30)));
        // February 30 is rejected as a date.
        Assert.Equal("bad_date", SeasonalThemeCatalog.Validate(new SeasonalThemeEntry { Id = "hobbit", StartMonth = 2, StartDay = 30, EndMonth = 3, EndDay = 1 }));
        Assert.Equal("unknown_theme", SeasonalThemeCatalog.Validate(new SeasonalThemeEntry { Id = "nope" }));
    }

    [Fact]
    public void XpEventsGoLiveInTheirWindowAndScope()
    {
        var e = new XpEvent { MultiplierPct = 150, ScopeLadder = true, StartsAtMs = 100, EndsAtMs = 200, Games = ["bfme2"] };
        // The window includes its start and excludes its end, so 100 is live and 200 has ended.
        Assert.Equal((XpEventStatus.Live, XpEventStatus.Ended), (e.StatusAt(100), e.StatusAt(200)));
        Assert.True(e.Applies(false, "bfme2", "men", "a", 150));
        // With the same game and time, true as the first argument stops the event from applying,
        // and so does a game outside Games.
        Assert.False(e.Applies(true, "bfme2", "men", "a", 150));
        Assert.False(e.Applies(false, "bfme1", "men", "a", 150));
        // A cancel time overrides the window, so 150 reads as cancelled.
        Assert.Equal(XpEventStatus.Cancelled, (e with { CancelledAtMs = 1 }).StatusAt(150));
        // 150 percent is x1.5, a whole multiple drops the decimals, and 205 keeps two.
        Assert.Equal(("x1.5", "x2", "x2.05"), (e.MultiplierLabel, XpEvent.FormatMultiplier(200), XpEvent.FormatMultiplier(205)));
        Assert.Equal("arena.xpEventScopeLadder", e.ScopeKey());
    }

    [Fact]
    public void SurveyNameAndModerationWindows()
    {
        const long day = 86_400_000L;
        // The floor grows with the count: 3, 6 and 12 days, then 180.
        Assert.Equal([3, 6, 12, 180], new[] { 0, 1, 2, 3 }.Select(SurveyEligibility.FloorDaysFor));
        Assert.False(SurveyEligibility.MayAskAnything(false, 1000, 1, 1000 + 5 * day));
        // With a count of 1 the floor is 6 days, so 5 days after 1000 is too soon and exactly 6
        // days is allowed.
        Assert.True(SurveyEligibility.MayAskAnything(false, 1000, 1, 1000 + 6 * day));
        Assert.False(SurveyEligibility.MayAskAnything(true, 0, 0, 1));
        Assert.False(SurveyEligibility.MayAskPrompt(5, -1, long.MaxValue));
        Assert.False(SurveyEligibility.IsLive(true, 0, 0, 10, 10, 5));
        // The roll passes only when it is below 30 / 100, so 0.30 itself fails.
        Assert.Equal((true, false), (SurveyEligibility.SampleRollPasses(30, 0.29), SurveyEligibility.SampleRollPasses(30, 0.30)));

        // 29 days after a change at 0 is still cooling down when the flag is false, while with the
        // flag true, 7 days is not.
        Assert.True(DisplayNameCooldown.IsOnCooldown(0, false, 29 * day));
        Assert.False(DisplayNameCooldown.IsOnCooldown(0, true, 7 * day));
        // 24 hours at level 2 gives 24 × 3 = 72.
        Assert.Equal(24 * 3, ModerationConfig.EscalatedHours(24, 2));
        // The cutoff is the current time minus IdentityLinkWindow.Days whole days.
        Assert.Equal(100 * day - IdentityLinkWindow.Days * day, IdentityLinkWindow.CutoffMs(100 * day));
    }

    [Fact]
    public void DonorAndGiftDaysRoundTheirOwnWay()
    {
        const long day = 86_400_000L;
        // 1.9 days remain, so DaysLeftTier2 rounds up to 2 and WholeDaysLeft rounds down to 1.
        var sub = new DonorSubscription { Tier = 2, UntilMs = day + day * 9 / 10 };
        Assert.Equal((2, 1), (sub.DaysLeftTier2(0), GiftRules.WholeDaysLeft(sub, 0)));
        // A tier 1 subscription has no tier 2 days.
        Assert.Equal(0, (sub with { Tier = 1 }).DaysLeftTier2(0));
        // Two months count as 60 days. When Days is set, it is used instead, giving 7.
        Assert.Equal((60, 7), (GiftRules.DaysOf(new Gift { Months = 2 }), GiftRules.DaysOf(new Gift { Months = 2, Days = 7 })));
    }
}
