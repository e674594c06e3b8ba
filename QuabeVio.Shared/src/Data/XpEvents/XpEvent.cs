namespace QuabeVio.Shared.Data.XpEvents;

using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// One timed XP event: a window during which every ranked and/or
/// clan-war game the scope covers earns extra XP.
/// The struct is the wire shape of the xp_events collection.
/// </summary>
public struct XpEvent
{
    /// <summary>
    /// Durations and timestamps here are Unix epoch milliseconds.
    /// </summary>
    public const long Hour = 3600000L;
    public const long Day = 86400000L;

    // ---------------------------------------------------------------
    // Persisted fields.
    // ---------------------------------------------------------------
    public string Id;
    public string Name;
    public string Tagline;
    /// <summary>Percentage points: 200 = x2, 205 = x2.05. >= 100.</summary>
    public int MultiplierPct;
    /// <summary>Applies to ranked ladder games.</summary>
    public bool ScopeLadder;
    /// <summary>Applies to clan-war games.</summary>
    public bool ScopeClanWars;
    /// <summary>Custom games, shown in the scope label.</summary>
    public bool ScopeCustom;
    /// <summary>Keys like "BFME2". Empty = every game.</summary>
    public List<string> Games;
    /// <summary>
    /// Entries "GAME:Faction" (BFME1:Dunedain). Empty = every faction.
    /// </summary>
    public List<string> Factions;
    /// <summary>Arena ids. Empty = every arena.</summary>
    public List<string> Arenas;
    /// <summary>
    /// "GAME:Faction" entries, one per Amsterdam calendar day from
    /// StartsAtMs, repeating. Empty = no rotation.
    /// </summary>
    public List<string> Rotation;
    public long StartsAtMs;
    public long EndsAtMs;
    /// <summary>How long the announcement runs before StartsAtMs.</summary>
    public long AnnounceLeadMs;
    /// <summary>Skin key the whole UI snaps to while live
    /// (gold, iron, red, blue, green, violet).</summary>
    public string Theme;
    public bool NotifyDiscord;
    public bool NotifyInApp;
    public bool NotifyRecap;
    public long CancelledAtMs;

    // Recap statistics of the event.
    public int StatPlayers;
    public int StatGames;
    public long StatBonusXp;

    // Audit.
    public string? CreatedByName;
    public long CreatedAtMs;
    public string? UpdatedByName;
    public long UpdatedAtMs;

    // ---------------------------------------------------------------
    // Derived - never persisted.
    // ---------------------------------------------------------------
    public string MultiplierLabel => FormatMultiplier(MultiplierPct);

    /// <summary>
    /// Multiplier as the UI shows it: "x2", "x1.5", "x2.05". English notation
    /// on every locale, like ELO and XP.
    /// </summary>
    public static string FormatMultiplier(int pct)
    {
        if (pct % 100 == 0)
            return "x" + (pct / 100).ToString();
        // Up to two decimals with no trailing zeros: 150 gives "x1.5", 205 gives "x2.05".
        return "x" + (pct / 100.0).ToString("0.##", CultureInfo.InvariantCulture);
    }

    public XpEventStatus StatusAt(long nowMs)
    {
        // The order matters: cancellation overrides every time-based status, and the end is
        // checked before the start.
        if (CancelledAtMs > 0) return XpEventStatus.Cancelled;
        if (nowMs >= EndsAtMs) return XpEventStatus.Ended;
        if (nowMs >= StartsAtMs) return XpEventStatus.Live;
        // With AnnounceLeadMs of 0 the event goes straight from Scheduled to Live.
        if (nowMs >= StartsAtMs - AnnounceLeadMs) return XpEventStatus.Announced;
        return XpEventStatus.Scheduled;
    }

    /// <summary>Drives the LIVE badge's urgent flash.</summary>
    public bool IsLastHourAt(long nowMs)
    {
        if (StatusAt(nowMs) != XpEventStatus.Live) return false;
        // Events of two hours or less never flash.
        if (EndsAtMs - StartsAtMs <= 2 * 3600000L) return false;
        return EndsAtMs - nowMs <= Hour;
    }

    /// <summary>
    /// The "GAME:Faction" entry of the faction rotation at the given time,
    /// counting Amsterdam calendar days from StartsAtMs - a position into the
    /// list. Empty while there is no rotation.
    /// </summary>
    public string RotationEntryAt(long timeMs)
    {
        if (Rotation == null || Rotation.Count == 0) return "";
        long day = AmsterdamDayNumber(timeMs) - AmsterdamDayNumber(StartsAtMs);
        // Times before the start clamp to the first entry instead of taking a negative modulo.
        if (day < 0) day = 0; // only clock skew - the event has not started
        return Rotation[(int)(day % Rotation.Count)];
    }

    /// <summary>
    /// The end of the Amsterdam calendar day containing nowMs, capped
    /// at EndsAtMs - the next rotation boundary at or after nowMs.
    /// </summary>
    public long NextRotationChangeMs(long nowMs)
    {
        long dayNow = AmsterdamDayNumber(nowMs);
        long probe = nowMs;
        // Probing in one-hour steps crosses any local midnight, including 23- and 25-hour DST
        // days; the 26-step guard bounds the loop.
        for (int guard = 0; guard < 26 && AmsterdamDayNumber(probe) == dayNow; probe += Hour, guard++)
        {
        }

        long lo = probe - Hour;         // last sample still on the current day
        long hi = probe;                // always the first sample of the next day
        // Binary search narrows the boundary to within one second; hi is always the first sample
        // on the next day.
        while (hi - lo > 1000)          // find the exact boundary
        {
            long mid = lo + (hi - lo) / 2;
            if (AmsterdamDayNumber(mid) == dayNow) lo = mid; else hi = mid;
        }
        // The result is capped at EndsAtMs, so the final day's change is reported as the event
        // end.
        return Math.Min(hi, EndsAtMs);
    }

    public bool HasScope => ScopeLadder || ScopeClanWars || ScopeCustom;

    /// <summary>
    /// Locale key of the scope line: arena.xpEventScopeNone / Ladder /
    /// ClanWars / Both / Custom / LadderCustom / ClanWarsCustom / All.
    /// </summary>
    public string ScopeKey()
    {
        // Each scope flag is one bit: ladder 1, clan wars 2, custom 4; for example ladder plus
        // custom gives 5.
        int bits = (ScopeLadder ? 1 : 0) | (ScopeClanWars ? 2 : 0) | (ScopeCustom ? 4 : 0);
        switch (bits)
        {
            case 1: return "arena.xpEventScopeLadder";
            case 2: return "arena.xpEventScopeClanWars";
            case 3: return "arena.xpEventScopeBoth";
            case 4: return "arena.xpEventScopeCustom";
            case 5: return "arena.xpEventScopeLadderCustom";
            case 6: return "arena.xpEventScopeClanWarsCustom";
            case 7: return "arena.xpEventScopeAll";
            default: return "arena.xpEventScopeNone";
        }
    }

    /// <summary>English label of the scope, the English voice of ScopeKey.</summary>
    public string ScopeEnglish()
    {
        switch (ScopeKey())
        {
            case "arena.xpEventScopeLadder": return "Ranked games";
            case "arena.xpEventScopeClanWars": return "Clan war games";
            case "arena.xpEventScopeBoth": return "Ranked and clan war games";
            case "arena.xpEventScopeCustom": return "Custom games";
            case "arena.xpEventScopeLadderCustom": return "Ranked and custom games";
            case "arena.xpEventScopeClanWarsCustom": return "Clan war and custom games";
            case "arena.xpEventScopeAll": return "Ranked, clan war and custom games";
            default: return "No games";
        }
    }

    /// <summary>
    /// Whether a finished game, described by its mode, game key, faction and
    /// arena, is inside this event and its window. Keep it deterministic.
    /// </summary>
    public bool Applies(bool clanWar, string game, string faction, string arenaId, long timeMs)
    {
        if (StatusAt(timeMs) != XpEventStatus.Live) return false;
        // Games are classified only as clan war or ladder, so ScopeCustom does not affect this
        // check.
        if (clanWar ? !ScopeClanWars : !ScopeLadder) return false;
        if (Games != null && Games.Count > 0 && !Games.Contains(game ?? "")) return false;
        if (Arenas != null && Arenas.Count > 0 && !Arenas.Contains(arenaId ?? "")) return false;

        // The faction must be in the event's list and, with a rotation,
        // today's pick. Empty list = every faction.
        string entry = game + ":" + faction;
        if (Factions != null && Factions.Count > 0 && !Factions.Contains(entry)) return false;
        if (Rotation != null && Rotation.Count > 0 && RotationEntryAt(timeMs) != entry) return false;
        return true;
    }

    /// <summary>
    /// The faction(s) the current rotation offers - the scheduled one, or every
    /// Factions entry when the event does not rotate.
    /// </summary>
    public List<string> FactionsAt(long nowMs)
    {
        if (Rotation != null && Rotation.Count > 0) return new List<string> { RotationEntryAt(nowMs) };
        return Factions ?? new List<string>();
    }

    public static string FactionName(string entry)
    {
        int i = (entry ?? "").IndexOf(':');
        // An entry with no colon is returned whole as the faction name.
        return i < 0 ? (entry ?? "") : entry!.Substring(i + 1);
    }

    public static string FactionGame(string entry)
    {
        int i = (entry ?? "").IndexOf(':');
        return i < 0 ? "" : entry!.Substring(0, i);
    }

    private static System.TimeZoneInfo? _amsterdam;

    private static System.TimeZoneInfo Amsterdam
    {
        get
        {
            if (_amsterdam != null) return _amsterdam;
            // IANA name on Linux/mac, Windows name on Windows.
            foreach (string id in new[] { "Europe/Amsterdam", "W. Europe Standard Time" })
            {
                try { return _amsterdam = System.TimeZoneInfo.FindSystemTimeZoneById(id); }
                catch { }
            }
            // No tz database at all: fall back to a fixed CET offset.
            return _amsterdam = System.TimeZoneInfo.CreateCustomTimeZone("CET",
                System.TimeSpan.FromHours(1), "CET", "CET");
        }
    }

    private static long AmsterdamDayNumber(long timeMs)
    {
        var local = System.TimeZoneInfo.ConvertTimeFromUtc(
            System.DateTimeOffset.FromUnixTimeMilliseconds(timeMs).UtcDateTime, Amsterdam);
        // The day number is the count of whole local days since the DateTime epoch, so subtracting
        // two values gives the number of calendar days between them.
        return local.Date.Ticks / System.TimeSpan.FromDays(1).Ticks;
    }

    /// <summary>Defaults for the admin UI's new-event editor.</summary>
    public static XpEvent Blank() => new XpEvent
    {
        Id = "",
        Name = "",
        Tagline = "",
        MultiplierPct = 200,
        ScopeLadder = true,
        ScopeClanWars = true,
        Games = new List<string>(),
        Factions = new List<string>(),
        Arenas = new List<string>(),
        Rotation = new List<string>(),
        AnnounceLeadMs = 2 * Day,
        Theme = "gold",
        NotifyDiscord = true,
        NotifyInApp = true,
        NotifyRecap = true,
        CreatedByName = "",
        UpdatedByName = ""
    };
}
