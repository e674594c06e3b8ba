/*
 * Serializable records for the workshop approval queue: a list wraps rows, and each row is one
 * submitted version of an entry, with its review status, reviewer, note and the held files it
 * would add, update or remove.
 */
using Newtonsoft.Json;

namespace QuabeVio.Shared.Data.Workshop;

// Approval queue: versions held back until a reviewer approves or denies them.

public sealed class WorkshopHeldFile
{
    public string Name { get; set; } = "";
    public string Md5 { get; set; } = "";
    public long Size { get; set; }
    public string Url { get; set; } = "";
    public string Change { get; set; } = "";  // add | update | remove
}

public sealed class WorkshopApprovalRow
{
    public long Id { get; set; }
    public string Guid { get; set; } = "";
    public string EntryName { get; set; } = "";
    public string Game { get; set; } = "";
    public string Version { get; set; } = "";
    public string LiveVersion { get; set; } = "";
    public string SubmittedByUuid { get; set; } = "";
    public string SubmittedByName { get; set; } = "";
    public long SubmittedAtMs { get; set; }
    public string Status { get; set; } = "pending";        // pending | approved | denied
    public string ReviewedByName { get; set; } = "";
    public long ReviewedAtMs { get; set; }
    public string Note { get; set; } = "";
    /// <summary>
    /// Starts as an empty list, so Newtonsoft writes an empty array rather than null when no files
    /// are held.
    /// </summary>
    public List<WorkshopHeldFile> Files { get; set; } = new();
}

public sealed class WorkshopApprovalList
{
    public List<WorkshopApprovalRow> Rows { get; set; } = new();
}
