/*
 * One leaderboard row for a top player, ranked by score.
 */
namespace QuabeVio.Shared.Data.Statistics;

public struct StatsTopPlayer
{
    public string Uuid;
    public string DisplayName;
    public int Rank;                // 1-based position
    public int Score;
    public int Games;
}
