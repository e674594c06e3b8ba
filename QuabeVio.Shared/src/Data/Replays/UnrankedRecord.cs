namespace QuabeVio.Shared.Data.Replays;

/// <summary>
/// A player's history in one unranked mode, counted locally by the client.
/// </summary>
public struct UnrankedRecord
{
    public string ArenaId;
    public string GamemodeName;
    public int Wins;
    public int Losses;
    public long LastPlayedMs;

    public int Games => Wins + Losses;

    /// <summary>
    /// Rounded to the nearest whole number: 2 wins in 3 games gives 67. No games gives 0 rather
    /// than a division by zero.
    /// </summary>
    public int WinPercent => Games == 0 ? 0 : (int)Math.Round(100.0 * Wins / Games);
}
