using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Statistics;

// A 2v2/3v3 pairing record. Carries W/L/games only, no rating.
public struct StatsTeamRecord
{
    /// <summary>
    /// MemberUuids and MemberNames are meant to line up by index, so keep both lists in the same
    /// order.
    /// </summary>
    public string Label;
    public List<string> MemberUuids;
    public List<string> MemberNames;
    /// <summary>
    /// Games counts every game played, so it can exceed Wins plus Losses when a game had no winner.
    /// </summary>
    public int Games;
    public int Wins;
    public int Losses;
}
