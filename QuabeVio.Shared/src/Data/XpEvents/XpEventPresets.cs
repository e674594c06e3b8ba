/*
 * Builds ready-made XP-boost events from a preset name and the current Unix time in milliseconds.
 * Make starts from a blank event, works out start and end times in UTC from nowMs, then overrides
 * the name, tagline, scope flags, multiplier, rotation or announce lead as each preset needs.
 * Weekend presets anchor on the coming Friday at 17:00 UTC, while the others use NextWholeHour
 * plus a fixed offset. Nothing is kept between calls.
 */
using Newtonsoft.Json;

namespace QuabeVio.Shared.Data.XpEvents;

// XP-boost event presets: ready-made events an admin can schedule.

public static class XpEventPresets
{
    /// <summary>
    /// One hour in milliseconds; every offset below is a multiple of it.
    /// </summary>
    private const long HourMs = 3_600_000;

    // Rotation used by the faction-of-the-day preset.
    public static readonly string[] Bfme1Factions =
    {
        "BFME1:Rohan", "BFME1:Gondor", "BFME1:Isengard", "BFME1:Mordor"
    };

    // Builds a preset event relative to `nowMs`. Any unknown preset yields a
    // blank event starting tomorrow.
    public static XpEvent Make(string preset, long nowMs)
    {
        var e = XpEvent.Blank();
        var now = DateTimeOffset.FromUnixTimeMilliseconds(nowMs).UtcDateTime;
        switch (preset)
        {
            case "customgames":
            {
                // Gives days until Friday in 0..6. For example, Wednesday (3) gives (5-3+7)%7 = 2,
                // Saturday (6) gives 6, and Friday gives 0.
                var daysUntilFri = ((int)DayOfWeek.Friday - (int)now.DayOfWeek + 7) % 7;
                if (daysUntilFri == 0 && now.Hour >= 17) daysUntilFri = 7; // this weekend already started
                // now.Date is UTC midnight, so the start is 17:00 UTC on the chosen day.
                var start = now.Date.AddDays(daysUntilFri).AddHours(17);
                e.Name = "Custom Games Weekend";
                e.Tagline = "Co-op missions and custom maps earn double XP";
                e.ScopeLadder = false;
                e.ScopeClanWars = false;
                e.ScopeCustom = true;
                // start keeps DateTimeKind.Utc from UtcDateTime, so the offset is zero and the
                // local time zone does not shift the result.
                e.StartsAtMs = new DateTimeOffset(start).ToUnixTimeMilliseconds();
                // 2*24 + 5 = 53 hours after the start.
                e.EndsAtMs = e.StartsAtMs + 2 * 24 * HourMs + 5 * HourMs; // Friday 17:00 -> Sunday 22:00
                break;
            }
            case "weekend":
            {
                var daysUntilFri = ((int)DayOfWeek.Friday - (int)now.DayOfWeek + 7) % 7;
                if (daysUntilFri == 0 && now.Hour >= 17) daysUntilFri = 7; // this weekend already started
                var start = now.Date.AddDays(daysUntilFri).AddHours(17);
                e.Name = "Double XP Weekend";
                e.Tagline = "Every ranked and clan war game earns double XP";
                e.StartsAtMs = new DateTimeOffset(start).ToUnixTimeMilliseconds();
                e.EndsAtMs = e.StartsAtMs + 2 * 24 * HourMs + 5 * HourMs; // Friday 17:00 -> Sunday 22:00
                break;
            }
            case "clanwars":
            {
                e.Name = "Clan Wars Launch";
                e.Tagline = "Every clan war game earns double XP";
                e.ScopeLadder = false;
                // With nowMs at 10:20 UTC, NextWholeHour gives 11:00, and the start is 11:00 two
                // days later.
                var start = NextWholeHour(nowMs) + 48 * HourMs; // two days out
                e.StartsAtMs = start;
                e.EndsAtMs = start + (long)(7 * 24) * HourMs; // one week
                break;
            }
            case "factionday":
            {
                e.Name = "Faction of the Day";
                e.Tagline = "A different army earns double XP every day";
                e.ScopeClanWars = false; // ladder-only rotation
                // ToList makes a new list, so changes to the event's rotation leave the static
                // array unchanged.
                e.Rotation = Bfme1Factions.ToList();
                var start = NextWholeHour(nowMs) + 24 * HourMs; // tomorrow
                e.StartsAtMs = start;
                e.EndsAtMs = start + (long)(7 * 24) * HourMs; // one week, seven featured days
                break;
            }
            case "happyhour":
            {
                e.Name = "Happy Hour";
                e.Tagline = "Ranked games earn 50% more XP for two hours";
                e.MultiplierPct = 150;
                e.ScopeClanWars = false; // ladder-only
                // The announce lead equals the six-hour gap to the start.
                e.AnnounceLeadMs = 6 * HourMs;
                var start = NextWholeHour(nowMs) + 6 * HourMs;
                e.StartsAtMs = start;
                e.EndsAtMs = start + 2 * HourMs; // two hours
                break;
            }
            default:
            {
                // Blank custom event: starts tomorrow, lasts one day.
                var start = NextWholeHour(nowMs) + 24 * HourMs;
                e.StartsAtMs = start;
                e.EndsAtMs = start + 24 * HourMs;
                break;
            }
        }
        return e;
    }

    /// <summary>
    /// Integer division floors for non-negative times, and an exact hour still moves on. For
    /// example, 7,200,000 gives 10,800,000.
    /// </summary>
    private static long NextWholeHour(long nowMs)
        => (nowMs / HourMs + 1) * HourMs;
}
