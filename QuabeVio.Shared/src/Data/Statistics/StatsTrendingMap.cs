/*
 * Play counts for one map in a recent period and a previous period, with their growth.
 */
namespace QuabeVio.Shared.Data.Statistics;

public struct StatsTrendingMap
{
    public string MapId;
    public string MapName;
    public int RecentGames;
    public int PreviousGames;
    public double Delta;            // fractional growth: 0.75 = +75%
}
