namespace QuabeVio.Shared.Data.Ladders;

// Per-arena season policy (defaults to None). Mode "date" = one-off wipe at NextWipeMs (UTC ms);
// "recurring" = wipe lands on NextWipeMs then repeats every RecurMonths months.
public struct LadderSeasonConfig
{
    public string Mode;      // "none" | "date" | "recurring"
    public long NextWipeMs;  // next (or first) season-end, unix ms; 0 = unset
    public int RecurMonths;  // whole months between recurring wipes

    /// <summary>
    /// Any Mode other than "none", "date" or "recurring" still passes IsWipeDue when NextWipeMs is
    /// set.
    /// </summary>
    public static LadderSeasonConfig None => new LadderSeasonConfig { Mode = "none", NextWipeMs = 0, RecurMonths = 0 };

    // True when a wipe is armed and due now.
    public bool IsWipeDue(long nowMs) =>
        !string.IsNullOrEmpty(Mode) && Mode != "none" && NextWipeMs > 0 && nowMs >= NextWipeMs;

    // Player-facing one-liner shown in ladder info pages; "" when no season end date is set.
    public string DescribeForPlayer()
    {
        if (string.IsNullOrEmpty(Mode) || Mode == "none")
            return "No season end set";
        // Armed mode with no date: returns "" rather than "No season end set".
        if (NextWipeMs <= 0)
            return "";
        var wipeUtc = DateTimeOffset.FromUnixTimeMilliseconds(NextWipeMs).UtcDateTime;
        // Date only, in UTC, so a wipe just after UTC midnight may show the next day for players
        // west of UTC.
        var dateText = wipeUtc.ToString("yyyy-MM-dd");
        if (Mode == "date")
            return $"Season ends {dateText}";
        if (Mode == "recurring")
            return $"Season ends {dateText} (every {RecurMonths} month{(RecurMonths == 1 ? "" : "s")})";
        return "";
    }
}
