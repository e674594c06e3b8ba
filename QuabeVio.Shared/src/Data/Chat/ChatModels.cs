namespace QuabeVio.Shared.Data.Chat;

public struct ChatSearchQuery
{
    public string Text;
    public string Player;
    public string Surface;
    public string ArenaId;
    public long FromMs;
    public long ToMs;
    public bool FlaggedOnly;
    /// <summary>
    /// Page and PageSize drive paging. FromMs and ToMs bound the search in epoch milliseconds.
    /// </summary>
    public int Page;
    public int PageSize;
}

public struct ChatArchiveRow
{
    public long Id;
    public long SentAtMs;
    public string Surface;
    public string ScopeId;
    public string ArenaId;
    public string SenderUuid;
    public string RecipientUuid;
    public string Body;
    public bool Flagged;
    // viewer-resolved strings so the client never needs a second lookup
    public string Audience;
    public string SenderLabel;
    public string ScopeLabel;
    public string SenderName;
}

// One line on an evidence page. AtMs stays in UTC.
//
// SenderUuid is the stable identity, because two players can share a display name.
public struct ChatEvidenceLine
{
    public long AtMs;
    public string Surface;
    public string ScopeId;
    public string SenderUuid;
    public string SenderName;
    public string Body;
    public string Role;
    public bool Flagged;
}

// The roles a line on the evidence page can have.
public static class ChatEvidenceRoles
{
    public const string Reported = "reported";
    public const string Reporter = "reporter";
    public const string Bystander = "bystander";
}

// Half width and cap of a report's surrounding window.
public static class ChatEvidenceWindow
{
    /// <summary>
    /// Caps the evidence page at 500 lines even when the time window holds more.
    /// </summary>
    public const int MaxLines = 500;
    /// <summary>
    /// 30 * 60 * 1000 = 1,800,000 ms, which is 30 minutes on each side of the report, one hour in
    /// all.
    /// </summary>
    public const long HalfWindowMs = 30L * 60 * 1000;
}

public static class ChatLimits
{
    /// <summary>
    /// The length is counted in characters of the message body.
    /// </summary>
    public const int MaxMessageLength = 500;

    // The floor keeps one fast keyboard from flooding a room.
    public const int MinMillisecondsBetweenMessages = 900;
}
