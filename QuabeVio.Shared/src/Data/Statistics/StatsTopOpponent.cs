namespace QuabeVio.Shared.Data.Statistics;

// Most-played 1v1 opponent of a picked player. <see cref="SelfWins"/>/<see cref="SelfLosses"/>
// are the picked player's own record against this opponent.
public struct StatsTopOpponent
{
    /// <summary>
    /// Uuid identifies the opponent, not the picked player.
    /// </summary>
    public string Uuid;
    public string DisplayName;
    public int Games;
    /// <summary>
    /// For a 1v1 record the opponent's wins are SelfLosses and their losses are SelfWins.
    /// </summary>
    public int SelfWins;
    public int SelfLosses;
}
