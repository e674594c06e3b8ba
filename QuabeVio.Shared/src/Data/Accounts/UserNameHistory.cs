using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Accounts;

/// <summary>
/// The string values, not the field names, are what the server stores and compares.
/// </summary>
public static class NameRowModes
{
    public const string Auto = "auto";
    public const string Manual = "manual";
    public const string Off = "off";
}

// One rendering of a ribbon, in the player's list. An empty BestId means they have none of this one.
public struct NameRowOption
{
    public string Family;
    public string BestId;
    /// <summary>
    /// Tiers is in ladder order. BestId, when set, is the Id of one of these tiers.
    /// </summary>
    public List<NameRowOptionTier> Tiers;
}

public struct NameRowOptionTier
{
    public string Id;
    public int Tier;
    public string Name;
    public string IconKey;
    public string LadderKey;
}

public struct UserNameHistoryEntry
{
    public long Id;
    public string UserUuid;
    public string OldName;
    public string NewName;
    /// <summary>
    /// ChangedAt is a timestamp. Source and ChangedBy record how and by whom the rename was made.
    /// </summary>
    public long ChangedAt;
    public string Source;
    public string ChangedBy;
}

// A bucket is either a real group the user created or the server's
// auto-maintained "Recent" bucket.
public struct FriendBucket
{
    public string Name;
    /// <summary>
    /// Members may be null, so treat null the same as an empty bucket.
    /// </summary>
    public List<string>? Members;
}

// Login Email Rotation Modes
public static class EmailChangeModes
{
    /// <summary>
    /// Stored as strings, so the values must not change once in use.
    /// </summary>
    public const string Review = "review";
    public const string Both = "both";
    public const string Grace = "grace";
}
