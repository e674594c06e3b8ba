namespace QuabeVio.Shared.Data.Replays;

/// <summary>
/// How a quickmatch game put its players in together.
///
///   * "solo"   every player queued on their own
///   * "party"  a player queued together with others
///   * ""       the game was not queued at all (a custom game, a clan war),
///              or it was recorded before this existed
/// </summary>
public static class ReplayQueueKind
{
    /// <summary>
    /// Stored and compared exactly, in lower case.
    /// </summary>
    public const string Solo = "solo";
    /// <summary>
    /// A game is marked party as soon as any one player queued in one.
    /// </summary>
    public const string Party = "party";

    /// <summary>
    /// Any value that is neither of the two reads as empty.
    /// </summary>
    public static string Normalize(string value) => value == Solo || value == Party ? value : "";
}
