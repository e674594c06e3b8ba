namespace QuabeVio.Shared.Data.Tournaments;

// Match lifecycle state.
// - Locked: upstream bracket slots not filled yet.
// - Open: both seats known, waiting on player(s) to confirm.
// - Ready: both seats confirmed.
// - Live: in progress.
// - Reported: one side has posted a result; waiting on the other to confirm (or on admin).
// - Done: result recorded; winner advanced.
// - Forfeit: one or both seats forfeited.
public static class MatchStatus
{
    /// <summary>
    /// The documented order above is Locked, Open, Ready, Live, Reported, then Done. Forfeit can
    /// end a match instead of Done.
    /// </summary>
    public const string Locked = "locked";
    public const string Open = "open";
    public const string Ready = "ready";
    public const string Live = "live";
    /// <summary>
    /// In Reported a result is posted but not final until the other side confirms or an admin acts.
    /// </summary>
    public const string Reported = "reported";
    public const string Done = "done";
    public const string Forfeit = "forfeit";
}
