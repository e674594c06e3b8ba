using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Accounts;

public struct AccountListItem
{
    public string Uuid;
    public string DisplayName;
    public string? Email;
    public bool HasAvatar;
    /// <summary>
    /// SuspendedUntil is a timestamp, and the account counts as suspended only while it is in the
    /// future.
    /// </summary>
    public long SuspendedUntil;
    public PlayerAccountSystemPermissions SystemPermissions;
    // Admin might not want to search on IP/device if there's no IP/device info related to this account.
    public bool HasLoginRecords;

    // Transitive alt-set. Excludes self. Null when the per-uuid query
    // failed so the dashboard can fall back to "?" cleanly.
    public List<string>? AltAccountUuids;
    // Every name the account has worn (UserNameHistory). Search matches these too, so an admin who
    // knows the old name still finds them after the rename. Null if the history lookup failed.
    public List<string>? PreviousNames;
}

public struct AccountSearchHit
{
    /// <summary>
    /// The booleans report which fields the query matched. Several can be true at once.
    /// </summary>
    public string Uuid;
    public string DisplayName;
    public bool MatchedDisplayName;
    public bool MatchedEmail;
    public bool MatchedUuid;
    // Set when the only thing the search hit was a name the account no longer goes by.
    public string MatchedPreviousName;
}
