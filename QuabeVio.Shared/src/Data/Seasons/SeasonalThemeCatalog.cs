namespace QuabeVio.Shared.Data.Seasons;

// The one list of themes and the one answer of which theme a date is. A theme
// is only on inside its own dates.
public static class SeasonalThemeCatalog
{
    public const string ScheduleKey = "seasonal_themes";
    public const int MaxWindowDays = 45;
    public const int EasterEggCount = 12;
    public const string EasterEggCounterPrefix = "easter_egg:";

    public static readonly string[] Known = {
        "halloween", "rotwk", "yule", "bfme1", "newyear", "tolkien", "bfme2",
        "ring", "easter", "midsummer", "hobbit",
    };

    public static bool IsKnown(string id) => !string.IsNullOrEmpty(id) && Known.Contains(id);

    // Which look a theme wears. Different themes can share one.
    public static string Look(string id) => id switch
    {
        "halloween" => "halloween",
        "rotwk" or "bfme1" or "bfme2" or "tolkien" => "anniversary",
        "yule" => "yule",
        "newyear" => "newyear",
        "ring" => "ring",
        "easter" => "easter",
        "midsummer" or "hobbit" => "party",
        _ => "",
    };

    // The year each anniversary theme is about, 0 for everything else.
    public static int BornIn(string id) => id switch
    {
        "rotwk" => 2006,
        "bfme1" => 2004,
        "bfme2" => 2006,
        "tolkien" => 1892,
        _ => 0,
    };

    public static int YearsIn(string id, int year) => BornIn(id) <= 0 ? 0 : year - BornIn(id);

    // Easter moves, so its dates are not one fixed window.
    public static bool IsComputed(string id) => id == "easter";

    // Today's shipped dates. These are also what the live schedule starts as
    // until an admin changes a date.
    public static SeasonalThemeEntry Default(string id) => id switch
    {
        "halloween" => Fixed(id, true, 10, 24, 11, 1, true),
        "rotwk" => Fixed(id, true, 11, 27, 11, 29, true),
        "yule" => Fixed(id, true, 12, 1, 12, 27, true),
        "bfme1" => Fixed(id, true, 12, 6, 12, 6, false),
        "newyear" => Fixed(id, true, 12, 28, 1, 2, true),
        "tolkien" => Fixed(id, false, 1, 3, 1, 3, false),
        "bfme2" => Fixed(id, true, 3, 2, 3, 2, false),
        "ring" => Fixed(id, true, 3, 25, 3, 25, true),
        "easter" => Fixed(id, true, 4, 1, 4, 1, true),
        "midsummer" => Fixed(id, false, 6, 20, 6, 22, false),
        "hobbit" => Fixed(id, true, 9, 20, 9, 23, true),
        _ => Fixed(id, false, 1, 1, 1, 1, false),
    };

    static SeasonalThemeEntry Fixed(string id, bool on, int sm, int sd, int em, int ed, bool sounds) => new()
    {
        Id = id, Enabled = on, StartMonth = sm, StartDay = sd, EndMonth = em, EndDay = ed, Sounds = sounds,
    };

    // The display name of a theme's look.
    public static string Name(string id) => Look(id) switch
    {
        "halloween" => "Night of the Dead",
        "anniversary" => "Birthday gold",
        "yule" => "Yule in Rohan",
        "newyear" => "Gandalf's Fireworks",
        "ring" => "The Ring Is Destroyed",
        "easter" => "Spring in the Shire",
        "party" => "Bilbo's Party",
        _ => id,
    };

    public static string Holiday(string id) => id switch
    {
        "halloween" => "Halloween",
        "rotwk" => "RotWK birthday",
        "yule" => "Christmas",
        "bfme1" => "BFME birthday",
        "newyear" => "New Year",
        "tolkien" => "Tolkien's birthday",
        "bfme2" => "BFME II birthday",
        "ring" => "The Ring destroyed",
        "easter" => "Easter",
        "midsummer" => "Midsummer",
        "hobbit" => "Hobbit Day",
        _ => id,
    };

    // A schedule someone stored, fixed up: every theme present, none invalid.
    public static SeasonalThemeSchedule Normalize(SeasonalThemeSchedule? stored)
    {
        var result = new SeasonalThemeSchedule { Override = stored?.Override ?? "" };
        foreach (var id in Known)
        {
            var entry = stored?.Entries?.FirstOrDefault(e => e != null && e.Id == id);
            // A stored entry that fails Validate is replaced by the shipped default, not dropped,
            // so every known theme stays present.
            result.Entries.Add(entry != null && Validate(entry) == "" ? entry.Clone() : Default(id));
        }
        // An unknown override falls back to automatic rather than to no theme.
        if (result.Override != "" && result.Override != SeasonalThemeSchedule.OverrideNone && !IsKnown(result.Override))
            result.Override = "";
        return result;
    }

    // "" when it is fine, an id otherwise.
    public static string Validate(SeasonalThemeEntry e)
    {
        if (!IsKnown(e.Id)) return "unknown_theme";
        if (IsComputed(e.Id)) return "";
        if (!ValidDay(e.StartMonth, e.StartDay) || !ValidDay(e.EndMonth, e.EndDay))
            return "bad_date";
        return WindowDays(e) > MaxWindowDays ? "too_long" : "";
    }

    static bool ValidDay(int month, int day)
    {
        if (month < 1 || month > 12 || day < 1) return false;
        // 2024 is a leap year, so 29 February passes here as a valid day.
        return day <= DateTime.DaysInMonth(2024, month);
    }

    // How many days in a row a theme is on, counting over the year end.
    public static int WindowDays(SeasonalThemeEntry e)
    {
        // 2025 is only a reference year; a window's length does not depend on it, except that 29
        // February is counted via Day's roll-over.
        var (start, end) = WindowStartingIn(e, 2025);
        // Both ends count: 12/28 to 1/2 is 5 days apart, so the window is 6 days.
        return (int)(end - start).TotalDays + 1;
    }

    // The window of a theme that starts in the given year. A window can run
    // through December into January; its end then falls in the next year.
    public static (DateTime start, DateTime end) WindowStartingIn(SeasonalThemeEntry e, int year)
    {
        if (IsComputed(e.Id))
        {
            var easter = EasterSunday(year);
            // Easter runs from Good Friday to the following Sunday, ten days, ignoring the stored
            // dates.
            return (easter.AddDays(-2), easter.AddDays(7));
        }
        var start = Day(year, e.StartMonth, e.StartDay);
        var end = Day(year, e.EndMonth, e.EndDay);
        // An end before the start means the window crosses the new year, as "newyear" does from
        // 12/28 to 1/2.
        if (end < start) end = Day(year + 1, e.EndMonth, e.EndDay);
        return (start, end);
    }

    public static DateTime EasterSunday(int year)
    {
        // The anonymous Gregorian algorithm (Meeus/Jones/Butcher).
        int a = year % 19;
        // All divisions here are integer divisions; the formula depends on the truncation.
        int b = year / 100;
        int c = year % 100;
        int d = b / 4;
        int e = b % 4;
        int f = (b + 8) / 25;
        int g = (b - f + 1) / 3;
        int h = (19 * a + b - d - g + 15) % 30;
        int i = c / 4;
        int k = c % 4;
        int l = (32 + 2 * e + 2 * i - h - k) % 7;
        int m = (a + 11 * h + 22 * l) / 451;
        // month comes out as 3 or 4 and day as 1 to 31; for 2024 this gives 31 March.
        int month = (h + l - 7 * m + 114) / 31;
        int day = (h + l - 7 * m + 114) % 31 + 1;
        return new DateTime(year, month, day);
    }

    static DateTime Day(int year, int month, int day)
    {
        int inMonth = DateTime.DaysInMonth(year, month);
        // A day past the month's end, such as 29 February in a non-leap year, rolls to the first
        // day of the next month.
        return day > inMonth ? new DateTime(year, month, inMonth).AddDays(1) : new DateTime(year, month, day);
    }

    // null for no theme, otherwise the enabled theme with the shortest window
    // that covers the date. With an override, the theme itself if it is known,
    // nothing at all for OverrideNone, and this date's answer for "".
    // ignoreOverride asks for the date's own theme.
    public static (string theme, DateTime start, DateTime end)? Resolve(SeasonalThemeSchedule schedule, DateTime day, bool ignoreOverride = false)
    {
        day = day.Date;
        if (!ignoreOverride)
        {
            if (schedule.Override == SeasonalThemeSchedule.OverrideNone) return null;
            // A forced theme has no real window, so the widest possible range is returned.
            if (IsKnown(schedule.Override)) return (schedule.Override, DateTime.MinValue, DateTime.MaxValue);
        }

        (string, DateTime, DateTime)? result = null;
        foreach (var e in schedule.Entries)
        {
            // Disabled or invalid entries never match, even though Normalize usually removes
            // invalid ones first.
            if (!e.Enabled || Validate(e) != "") continue;
            for (int year = day.Year - 1; year <= day.Year; year++)
            {
                // The year a window STARTS in. A window that runs past the year
                // end started the year before, so both years are tried.
                var (start, end) = WindowStartingIn(e, year);
                if (day < start || day > end) continue;
                // Strictly shorter wins, so on equal lengths the entry earlier in Entries keeps
                // the date.
                if (result == null || (end - start) < (result.Value.Item3 - result.Value.Item2))
                    result = (e.Id, start, end);
            }
        }
        return result;
    }

    // The next theme that starts after the date, other than the date's own,
    // with the day it starts.
    public static (string theme, DateTime start)? NextStart(SeasonalThemeSchedule schedule, DateTime day)
    {
        var today = Resolve(schedule, day, true);
        string current = today?.theme ?? "";
        // 366 days covers one full year even across a leap year, so every window start is reached
        // once.
        for (int d = 1; d <= 366; d++)
        {
            var day2 = day.Date.AddDays(d);
            // Not the override check, which would say the same theme all the way.
            var at = Resolve(schedule, day2, true);
            if (at == null || at.Value.theme == current) continue;
            // Only where the theme actually begins.
            if (at.Value.start != day2) continue;
            return (at.Value.theme, day2);
        }
        return null;
    }
}
