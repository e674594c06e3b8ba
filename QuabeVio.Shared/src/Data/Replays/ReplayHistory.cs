using System.Collections.Generic;
using QuabeVio.Shared.Data.Accounts;

namespace QuabeVio.Shared.Data.Replays;

// Per-replay summary for the per-arena replay list UI. Lighter than
// ReplayInfo, and carries a per-row player list so the row card can be
// drawn without a second fetch.
public struct ReplayListItem
{
    public string ReplayId;
    public string ArenaId;
    public string PatchName;
    public string GameName;
    public string GamemodeName;
    public string MapName;
    /// <summary>
    /// Duration and Date are preformatted strings, not numbers, so they cannot be sorted
    /// numerically.
    /// </summary>
    public string Duration;
    public string Date;
    /// <summary>
    /// EloDelta is signed: negative for a loss of rating.
    /// </summary>
    public int EloDelta;
    public int Downloads;
    public int CommentCount;
    public int LikeCount;
    public List<ReplayPlayerListItem> Players;
    public bool IsValid;
    // Carried per row so the replays list can show a 'Qualifier' chip.
    public bool IsQualificationRound;
    public bool IsForfeit;
    // A "Closed Game" (crash / leave), so the list page can show a Closed badge for it.
    public bool IsUnrecorded;

    // The reason a played game was cancelled, and the ruling a manual review of
    // one left it with. Both are "" unless this row is one or the other.
    public string DodgeReason;
    public string DodgeRuling;

    // How a queued game ended.
    public string QueueKind;
    /// <summary>
    /// IsUnranked can be set on a queued game too. QueueKind alone does not imply a ranked game.
    /// </summary>
    public bool IsUnranked;
}

// One participant in a ReplayListItem: PlayerAccountUuid (for the display-name
// lookup), FactionIndex and Team, and IsWinner.
public struct ReplayPlayerListItem
{
    public string PlayerAccountUuid;
    public int FactionIndex;
    public int Team;
    public bool IsWinner;
}

public struct ReplaysWithPlayers
{
    public List<ReplayInfo> Replays;
    /// <summary>
    /// Players is keyed by uuid, so each player appears once however many replays they were in.
    /// </summary>
    public Dictionary<string, PlayerAccountPublicInfo> Players;
}
