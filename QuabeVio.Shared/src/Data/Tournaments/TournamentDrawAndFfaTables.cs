using Newtonsoft.Json;

namespace QuabeVio.Shared.Data.Tournaments;

public class TournamentDrawEvent
{
    public int Index;
    public string Phase = "";
    public bool CreatedTeam;
    public bool OpensCompetitors;
    public string TeamId = "";
    public string TeamName = "";
    public string PlayerUuid = "";
    public string PlayerName = "";
    /// <summary>
    /// -1 until the event places a seat or a group.
    /// </summary>
    public int Position = -1;
    public int GroupIndex = -1;
    public long AtMs;
}

public class TournamentDrawSeat
{
    public int Position;
    public bool IsBye;
    public bool NameLocked;
    // -1 until assigned.
    public int MatchIndex = -1;
    public int Side = -1;
    public int GroupIndex = -1;
    public string TeamId = "";
    public string TeamName = "";
    public List<string> Members = new();
    /// <summary>Which event reveals the seat.</summary>
    public int RevealIndex = -1;
}

public class TournamentDrawTeamSlot
{
    public string TeamId = "";
    public string Name = "";
    public bool NameLocked;
    public int Capacity;
    public bool Preformed;
    public List<string> Members = new();
    /// <summary>Which reveal makes the team's name public.</summary>
    public int RevealIndex = -1;
}

public class TournamentDrawState
{
    public bool Enabled;
    public string TournamentId = "";
    public string Phase = "not_started";
    public string Style = "order";
    public int TeamSize = 1;
    public bool CanRun;
    public List<TournamentDrawTeamSlot> Teams = new();
    public List<TournamentDrawSeat> Seats = new();
    public List<string> Pot = new();
    public int PotCount;
    public int Revealed;
    /// <summary>
    /// Null until the first draw event.
    /// </summary>
    public TournamentDrawEvent Last;
    public int ResetCount;
    public long UpdatedAtMs;
    public string Blocked = "";
}

public class TournamentFfaSettings
{
    /// <summary>Players at each table. 5 by default, 3-8 allowed.</summary>
    public int TableSize = 5;
    /// <summary>Players through per table.</summary>
    public int Advancers = 1;
    /// <summary>Games a player needs to take a table.</summary>
    public int WinsNeeded = 1;
    /// <summary>Games to take the final table.</summary>
    public int FinalWinsNeeded = 1;
    public bool NeutralHost = false;
    public bool AnonymousNames = true;
    /// <summary>The first non-advancer of each table plays one more game for
    /// one extra place in the next round.</summary>
    public bool SecondChance = false;
}

public class TournamentFfaTable
{
    /// <summary>Seeding order.</summary>
    public List<string> Sides = new();
    /// <summary>team id -> wins on this table.</summary>
    public Dictionary<string, int> Wins = new();
    /// <summary>Game by game, most recent last, each game ordered winner-first.</summary>
    public List<List<string>> Games = new();
    /// <summary>The table's ranking, 1st first.</summary>
    public List<string> Placements = new();
    public bool IsFinal;
    /// <summary>Second-chance table.</summary>
    public bool IsSecondChance;
    public int WinsNeeded = 1;
    public int Advancers = 1;
    /// <summary>An admin set the result; the listed placements are the decision.</summary>
    public bool ManualResult;
    public bool IsDecided => Placements.Count > 0;
    public int WinsOf(string teamId)
        => teamId != null && Wins.TryGetValue(teamId, out var w) ? w : 0;

    /// <summary>Table ranking derived from the game log: most wins first,
    /// then best average finishing position, then position in the last game,
    /// then seeding order.</summary>
    public List<string> RankFromGames()
        => Sides
            .OrderByDescending(WinsOf)
            // Average finishing position across games (absent counts as last).
            .ThenBy(id =>
            {
                double pts = 0; int n = 0;
                // A player missing from a game counts as last place, Sides.Count - 1, so a missing
                // result can't improve the average.
                foreach (var g in Games) { int at = g.IndexOf(id); pts += at >= 0 ? at : Sides.Count - 1; n++; }
                // With no games every player averages 0, so the tie falls through to the next
                // keys.
                return n > 0 ? pts / n : 0;
            })
            .ThenBy(id =>
            {
                if (Games.Count == 0) return 0;
                int at = Games[^1].IndexOf(id);
                // Missing from the last game ranks after everyone who took part in it.
                return at < 0 ? Sides.Count : at;
            })
            .ThenBy(id => Sides.IndexOf(id))
            .ToList();

    /// <summary>Advancing seats, best first -- the first Advancers placements
    /// (at least one).</summary>
    public List<string> Qualified()
        => Placements.Take(Math.Max(1, Advancers)).ToList();
}

// ---------------------------------------------------------------------------
// Free-for-all: tables, advancement, the final.
// ---------------------------------------------------------------------------
// Players are split over tables; the top advancers of each table go through
// to the next round until one table remains.
public static class TournamentFfaLayout
{
    public const int MinTable = 3;
    public const int MaxTable = 8;
    public const int MaxWins = 5;

    /// <summary>Absent settings resolve to default settings.</summary>
    public static TournamentFfaSettings Of(TournamentMatchSettings s)
        => (s != null ? s.Ffa : null) ?? new();
    public static int TableSize(TournamentFfaSettings f)
        => Math.Clamp(f?.TableSize ?? 5, MinTable, MaxTable);
    /// <summary>
    /// Fewer than half of a table go through, e.g. 5 seats give at most 2 and 3 seats give 1.
    /// </summary>
    public static int MaxAdvancers(int tableSize) => Math.Max(1, (tableSize - 1) / 2);
    public static int Advancers(TournamentFfaSettings f)
        => Math.Clamp(f?.Advancers ?? 1, 1, MaxAdvancers(TableSize(f)));
    public static int WinsNeeded(TournamentFfaSettings f) => Math.Clamp(f?.WinsNeeded ?? 1, 1, MaxWins);
    public static int FinalWinsNeeded(TournamentFfaSettings f) => Math.Clamp(f?.FinalWinsNeeded ?? 1, 1, MaxWins);
    public static bool HasSecondChance(TournamentFfaSettings f, int tableCount)
        => f is { SecondChance: true } && tableCount >= 2 && tableCount <= MaxTable;
    /// <summary>The first non-advancer of each main table -- the players who
    /// play for the second-chance place. Ordered by table.</summary>
    public static List<string> SecondChanceField(IEnumerable<TournamentFfaTable> mainTables)
    {
        var field = new List<string>();
        foreach (var t in mainTables)
        {
            var adv = Math.Max(1, t.Advancers);
            // Skips finals, second-chance tables, and tables with nobody past the advancers;
            // Placements[adv] is the first player who didn't go through.
            if (t.IsFinal || t.IsSecondChance || adv >= t.Placements.Count) continue;
            // The same player is only added once, even if a table lists them twice.
            if (!field.Contains(t.Placements[adv])) field.Add(t.Placements[adv]);
        }
        return field;
    }

    public static string Ordinal(int n)
    {
        // 11 to 13 take "th" despite their last digit, so 12 gives 12th and 22 gives 22nd.
        var suffix = n % 100 is 11 or 12 or 13 ? "th"
            : (n % 10) switch { 1 => "st", 2 => "nd", 3 => "rd", _ => "th" };
        return n + suffix;
    }
    public static string TableName(int position)
        => "Table " + (position >= 0 && position < 26 ? ((char)('A' + position)).ToString() : (position + 1).ToString());

    /// <summary>The table sizes for a field, biggest table first.</summary>
    public static List<int> TableSizes(int field, int tableSize, int advancers)
    {
        if (field <= 0) return new();
        if (field <= tableSize) return new() { field };
        // Ceiling division: 11 players at 5 a table need 3 tables.
        var tables = (field + tableSize - 1) / tableSize;
        // Fewer tables while a table would seat no more than its advancers.
        while (tables > 1 && field / tables <= advancers) tables--;
        // Under three advancers in total, for example 2 tables with 1 advancer each, makes a thin
        // next round, so the field either plays as one table or is spread over more tables.
        if (tables > 1 && tables * advancers < 3)
        {
            if (field <= MaxTable) tables = 1;
            // Add tables until at least 3 go through, as long as each table
            // still seats more than its advancers.
            else while (tables * advancers < 3 && field / (tables + 1) > advancers) tables++;
        }
        // Spread the field evenly, larger tables first.
        var sizes = new List<int>();
        // The remainder goes to the first tables; 11 players on 3 tables gives 4, 4, 3.
        for (var i = 0; i < tables; i++) sizes.Add(field / tables + (i < field % tables ? 1 : 0));
        return sizes;
    }

    /// <summary>The whole division for `field` players: round by round,
    /// until the advancers are a single table.</summary>
    public static List<List<int>> Plan(int field, TournamentFfaSettings f)
    {
        var tableSize = TableSize(f);
        var advancers = Advancers(f);
        var plan = new List<List<int>>();
        var current = field;
        // At most ten rounds, and stops below 2 players, so no setting can loop without end.
        for (var round = 0; round < 10 && current >= 2; round++)
        {
            var sizes = TableSizes(current, tableSize, advancers);
            plan.Add(sizes);
            if (sizes.Count <= 1) break;
            // Next round's field is every table's advancers, plus one for the second-chance winner
            // when that table runs.
            var next = sizes.Count * advancers + (HasSecondChance(f, sizes.Count) ? 1 : 0);
            if (next >= current) break; // not converging -- refuse rather than loop
            current = next;
        }
        return plan;
    }

    public static string Describe(int field, TournamentFfaSettings f)
    {
        if (field < 2) return "At least 2 players are needed.";
        var plan = Plan(field, f);
        var adv = Advancers(f);
        var steps = new List<string>();
        for (var r = 0; r < plan.Count; r++)
        {
            var sizes = plan[r];
            // A single table is the final, so the description ends there.
            if (sizes.Count == 1) { steps.Add("Final: one table of " + sizes[0]); break; }
            var mix = SizesText(sizes);
            var text = $"Round {r + 1}: {mix}, " + (adv == 1 ? "the winner" : $"the top {adv}") + $" of each go{(adv == 1 ? "es" : "")} through";
            // The players placed just below the advancers, Ordinal(adv + 1), play the
            // second-chance game.
            if (HasSecondChance(f, sizes.Count)) text += $", then the {sizes.Count} players placed {Ordinal(adv + 1)} play one game for one more place";
            steps.Add(text);
        }
        return field + " players. " + string.Join(". ", steps) + ".";
    }

    private static string SizesText(List<int> sizes)
    {
        // Groups equal sizes with the biggest first, e.g. 4, 4, 3 gives "2 tables of 4 and 1 table
        // of 3".
        var parts = sizes.GroupBy(x => x).OrderByDescending(g => g.Key)
            .Select(g => g.Count() + (g.Count() == 1 ? " table of " : " tables of ") + g.Key).ToList();
        return parts.Count == 1 ? parts[0] : string.Join(" and ", parts);
    }

    /// <summary>Seats the field in seeding order, walking the tables back and
    /// forth and skipping tables that are full.</summary>
    public static List<List<string>> Seat(List<string> orderedField, List<int> sizes)
    {
        var tables = sizes.Select(_ => new List<string>()).ToList();
        var t = 0; var dir = 1;
        void Step()
        {
            if (sizes.Count == 1) return;
            var n = t + dir;
            // At an end the direction flips without moving, so the end table seats two in a row:
            // A, B, B, A, A, B and so on.
            if (n < 0 || n >= sizes.Count) { dir = -dir; return; }
            t = n;
        }
        foreach (var id in orderedField)
        {
            var guard = 0;
            while (tables[t].Count >= sizes[t] && guard++ < sizes.Count * 2) Step();
            tables[t].Add(id);
            Step();
        }
        return tables;
    }

    /// <summary>Smallest playable table: two for the final, otherwise one
    /// more than the advancers (at least two).</summary>
    public static int MinSeats(int advancers, bool final) => final ? 2 : Math.Max(2, advancers + 1);

    /// <summary>Validate a staff-built round: the expected number of tables,
    /// a perfect partition of the field, and every table playable. "" = valid;
    /// error codes otherwise.</summary>
    public static string CheckTables(IList<List<string>> tables, ICollection<string> field,
        int tableCount, int advancers)
    {
        // The table count must match the count the field would get automatically.
        if (tables == null || tables.Count != tableCount || tableCount < 1) return "tables_count";
        var seen = new HashSet<string>();
        foreach (var t in tables)
        foreach (var id in t ?? new List<string>())
            if (!field.Contains(id) || !seen.Add(id)) return "tables_field";
        // Together with the check above, every player in the field is seated exactly once.
        if (seen.Count != field.Count) return "tables_field";
        var min = MinSeats(advancers, tableCount == 1);
        for (var i = 0; i < tables.Count; i++)
        {
            var n = tables[i]?.Count ?? 0;
            // Errors name the zero-based index of the first bad table.
            if (n < min) return "tables_small:" + i;
            if (n > MaxTable) return "tables_big:" + i;
        }
        return "";
    }

    public static List<List<string>> ManualTables(TournamentMatchSettings s, ICollection<string> field)
    {
        var m = s?.FfaManualTables;
        if (m == null || m.Count == 0) return null;
        var f = Of(s);
        var n = TableSizes(field.Count, TableSize(f), Advancers(f)).Count;
        // Staff tables are used only while they still pass validation against the current field;
        // otherwise null, so the caller seats automatically.
        return CheckTables(m, field, n, Advancers(f)) == "" ? m : null;
    }

    /// <summary>Staff-laid tables exist but no longer fit the current field,
    /// and the field still needs more than one table.</summary>
    public static bool ManualTablesStale(TournamentMatchSettings s, ICollection<string> field)
    {
        if ((s?.FfaManualTables?.Count ?? 0) == 0) return false;
        if (ManualTables(s, field) != null) return false;
        var f = Of(s);
        // When the field now fits at one table the staff layout no longer matters, so it is not
        // reported as stale.
        return TableSizes(field.Count, TableSize(f), Advancers(f)).Count > 1;
    }

    /// <summary>Adapts a table set to a changed field: drops players no longer
    /// in it and seats newcomers at the smallest table.</summary>
    public static List<List<string>> RepairTables(List<List<string>> set, List<string> orderedField, int tableCount)
    {
        // Null when the table count changed, since the layout can't then be repaired in place.
        if (set == null || set.Count != tableCount) return null;
        var idSet = new HashSet<string>(orderedField);
        var seen = new HashSet<string>();
        // Keeps the order of the existing seats, drops players gone from the field, and keeps only
        // the first seat of a player listed twice.
        var tables = set.Select(tb => (tb ?? new List<string>()).Where(id => idSet.Contains(id) && seen.Add(id)).ToList()).ToList();
        foreach (var id in orderedField.Where(id => !seen.Contains(id)))
            tables.OrderBy(tb => tb.Count).First().Add(id);
        return tables;
    }
}

/// <summary>The free-for-all tables of a round, as presented.</summary>
public class TournamentFfaTablesView
{
    public bool IsFfa;
    public bool Generated;
    public int Round;
    public bool IsFinal;
    public int Advancers;
    public List<TournamentGroupsViewGroup> Tables = new();
    public int MinSeats, MaxSeats;
    public bool Manual;
    public bool Editable;
    public bool Stale;
    public bool StaleRedrawn;
    public string Reason = "";
    public string Describe = "";
}
