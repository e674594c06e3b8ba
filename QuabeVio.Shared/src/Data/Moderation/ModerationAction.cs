/*
 * A moderation record, such as a ban, against one subject, either app-wide or limited to listed
 * arenas, with expiry and lift fields. The constructor replaces null arguments with defaults and
 * starts every record active and unlifted; IsActiveAt and AppliesToArena answer from those fields.
 */
namespace QuabeVio.Shared.Data.Moderation;

public struct ModerationAction
{
    public string Id;
    public string GroupId;
    public string SubjectType;
    public string SubjectValue;
    public string Scope;
    public List<string> ArenaIds;
    public string Kind;
    public string ReasonCode;
    public string ReasonText;
    public string AdminComment;
    public string IssuedBy;
    public long IssuedAt;
    public long ExpiresAt;
    public bool Active;
    public string LiftedBy;
    public long LiftedAt;
    public List<string>? SourceReportIds = null;

    public bool SourceReportsDerived = false;
    /// <summary>
    /// An ExpiresAt of -2 marks a permanent action; any other value is compared as a time against
    /// IsActiveAt's nowMs.
    /// </summary>
    public const long Permanent = -2;

    public bool IsPermanent => ExpiresAt == Permanent;

    /// <summary>
    /// Expiry is exclusive: an active action with ExpiresAt 1000 is active at nowMs 999 but not at
    /// 1000. An inactive action is never active.
    /// </summary>
    public bool IsActiveAt(long nowMs) => Active && (IsPermanent || ExpiresAt > nowMs);

    /// <summary>
    /// True only for the "arena" scope with the id in the list, so the default "app" scope gives
    /// false for every arena.
    /// </summary>
    public bool AppliesToArena(string arenaId) =>
        Scope == "arena" &&
        ArenaIds != null &&
        ArenaIds.Contains(arenaId);

    public ModerationAction(
        string id,
        string groupId,
        string subjectType,
        string subjectValue,
        string scope,
        List<string>? arenaIds,
        string kind,
        string reasonCode,
        string reasonText,
        string adminComment,
        string issuedBy,
        long issuedAt,
        long expiresAt)
    {
        Id = id;
        GroupId = groupId ?? "";
        SubjectType = subjectType ?? "account";
        SubjectValue = subjectValue ?? "";
        Scope = scope ?? "app";
        // A null list becomes empty, so AppliesToArena sees no arenas instead of a null list.
        ArenaIds = arenaIds ?? [];
        Kind = kind ?? "ban";
        ReasonCode = reasonCode ?? "custom";
        ReasonText = reasonText ?? "";
        AdminComment = adminComment ?? "";
        IssuedBy = issuedBy ?? "";
        IssuedAt = issuedAt;
        ExpiresAt = expiresAt;
        Active = true;
        LiftedBy = "";
        LiftedAt = -1;
    }
}
