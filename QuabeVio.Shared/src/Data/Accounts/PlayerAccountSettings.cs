using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Accounts;

/// <summary>
/// Parameterless constructor sets defaults; default(PlayerAccountSettings) would instead leave
/// lists null and SocialsShowStatus false.
/// </summary>
public struct PlayerAccountSettings
{
    public bool SocialsShowStatus;
    public bool AcceptInvitesFromFriendsOnly;
    /// <summary>
    /// Nullable so "not set" can differ from an explicit false.
    /// </summary>
    public bool? NoTournamentAlerts;
    public long LastSeenChangelogDate;
    public List<string> PinnedBadges;
    // Name-row display mode, "auto" by default.
    public string NameRowMode;

    public bool AutoWidenQuickmatchRange;

    // null = follow the global default; true/false = personal override.
    public bool? ShowPartyInArena;

    // Saved UI language; empty = follow the system language.
    public string Language;

    // Unix-ms when Language was explicitly picked, 0 = never.
    public long LanguageSetAt;

    public List<FriendBucket> FriendBuckets;

    public PlayerAccountSettings()
    {
        SocialsShowStatus = true;
        AcceptInvitesFromFriendsOnly = false;
        NoTournamentAlerts = null;
        LastSeenChangelogDate = 0L;
        PinnedBadges = new List<string>();
        NameRowMode = "auto";
        AutoWidenQuickmatchRange = false;
        ShowPartyInArena = null;
        Language = "";
        LanguageSetAt = 0L;
        FriendBuckets = new List<FriendBucket>();
    }
}
