using QuabeVio.Shared.Data.Accounts;

namespace QuabeVio.Shared.Data.Replays;

/// <summary>
/// How a replay's players group into the sides they played, by Team.
///
/// A game that puts all its players on the same Team would have no sides
/// at all, so such a game can be split by which players won.
/// </summary>
public static class ReplaySides
{
    /// <summary>
    /// A player on the field, as opposed to an observer.
    /// </summary>
    public static bool IsCompetitor(ReplayPlayerData p) =>
        !p.IsObserver && p.Team >= 0;

    /// <summary>
    /// The competitors grouped by Team, in Team order. With
    /// `splitLegacyByResult`, a game whose competitors all share one Team
    /// is split into winners and losers when it has both.
    /// </summary>
    public static List<List<ReplayPlayerData>> Of(
        IEnumerable<ReplayPlayerData> players,
        bool splitLegacyByResult = true)
    {
        // A null list gives no sides. Observers and negative teams are never on a side.
        var competitors = (players ?? Enumerable.Empty<ReplayPlayerData>())
            .Where(IsCompetitor)
            .ToList();

        // Sides are ordered by Team number, not by the order the players appear.
        var sides = competitors
            .GroupBy(p => p.Team)
            .OrderBy(g => g.Key)
            .Select(g => g.ToList())
            .ToList();

        // Splitting happens only with two or more competitors on one Team and both a win and a
        // loss among them; otherwise the single side stays.
        if (splitLegacyByResult && sides.Count == 1 && competitors.Count > 1)
        {
            var winners = competitors.Where(p => p.IsWinner).ToList();
            var losers = competitors.Where(p => !p.IsWinner).ToList();
            if (winners.Count > 0 && losers.Count > 0)
            {
                // Winners come first in this case, whatever their Team.
                sides = new List<List<ReplayPlayerData>> { winners, losers };
            }
        }

        return sides;
    }

    /// <summary>
    /// The teammates and the opponents around `playerUuid`: the teammates (excluding the player
    /// themselves), then the opponents, from the computed sides. Either may
    /// be empty.
    /// </summary>
    public static (List<ReplayPlayerData> teammates, List<ReplayPlayerData> opponents) Around(
        IEnumerable<ReplayPlayerData> players, string playerUuid)
    {
        var sides = Of(players);

        // No match leaves mySide null, so there are no teammates and every side counts as
        // opponents.
        var mySide = sides.FirstOrDefault(s => s.Any(p => SameUuid(p.PlayerAccountUuid, playerUuid)));
        var teammates = mySide?
            .Where(p => !SameUuid(p.PlayerAccountUuid, playerUuid))
            .ToList() ?? new List<ReplayPlayerData>();

        var opponents = sides
            .Where(s => s != mySide)
            .SelectMany(s => s)
            .ToList();

        return (teammates, opponents);
    }

    /// <summary>
    /// "A + B vs C + D" — per-player join `and` by `vs` across sides. The callers keep their own factions and colours; this owns only the grouping and the order.
    /// </summary>
    public static string Line(IEnumerable<ReplayPlayerData> players,
                              Func<ReplayPlayerData, string> name, string vs = " vs ", string and = " & ") =>
        string.Join(vs, Of(players).Select(s => string.Join(and, s.Select(name))));

    /// <summary>
    /// Ids are compared without case here, unlike IsDodger and IsHost, which compare exactly.
    /// </summary>
    private static bool SameUuid(string? a, string? b) =>
        string.Equals(a ?? "", b ?? "", StringComparison.OrdinalIgnoreCase);
}
