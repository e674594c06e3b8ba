using QuabeVio.Shared.Data.Chat;

namespace QuabeVio.Shared.Data.Reports;

/// <summary>
/// Status defaults to "" so older callers that only pass resolved still get a status.
/// </summary>
public struct ReportInfo(string id, long date, string creatorAccountUuid, string type, string referencedObjectId, string comment, List<ReportInfoActionRecord> actions, bool resolved, string category = "", string status = "")
{
    public string Id = id;
    public long Date = date;
    public string CreatorAccountUuid = creatorAccountUuid;
    public string Type = type;
    public string ReferencedObjectId = referencedObjectId;
    public string Comment = comment;
    public List<ReportInfoActionRecord> Actions = actions;
    public bool Resolved = resolved;
    public string Category = category;
    // When no status is given it is derived from `resolved`.
    public string Status = string.IsNullOrEmpty(status) ? (resolved ? "handled" : "open") : status;
    /// <summary>
    /// 0 means not archived; any positive timestamp marks the report archived.
    /// </summary>
    public long ArchivedAt;
    public string? AppealedSanctionId;
    public string? AppealedClanWarBan;
    // When the matter happened, in ms; 0 when unset.
    public long IncidentAtMs;
    public string? IncidentZone;
    public string? IncidentSurface;
    // Chat lines a player picked for this report, stored apart from Comment
    // and the actions.
    public List<ChatEvidenceLine>? Evidence;
    /// <summary>
    /// Null and an empty list both mean no attachments to HasAttachments.
    /// </summary>
    public List<ReportAttachment>? Attachments;

    public bool IsArchived => ArchivedAt > 0;
    public bool HasIncidentTime => IncidentAtMs > 0;
    public bool HasAttachments => Attachments != null && Attachments.Count > 0;
    public bool HasEvidence => Evidence != null && Evidence.Count > 0;
}
