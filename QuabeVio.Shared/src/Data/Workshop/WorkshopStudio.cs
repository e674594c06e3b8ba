using Newtonsoft.Json;

namespace QuabeVio.Shared.Data.Workshop;

// The creator-facing edit surface -- ownership, co-owners, history, and the
// studio dashboard.

/// <summary>One side of an ownership question -- the entry owner, a co-owner,
/// or an event's actor.</summary>
public class WorkshopAccountRef
{
    public string Uuid = "";
    public string Name = "";
    public bool HasAvatar;
}

public class WorkshopCoOwner
{
    public WorkshopAccountRef Account = new();
    public WorkshopAccountRef AddedBy = new();
    public long AddedAtMs;
}

public class WorkshopOwnershipEvent
{
    public long AtMs;
    public string Action = "";
    public WorkshopAccountRef From = new();
    public WorkshopAccountRef To = new();
    public WorkshopAccountRef Actor = new();
    public string Note = "";
}

/// <summary>
/// The ownership view for one entry, built for one viewer, so ViewerRole and CanManageOwners differ
/// from viewer to viewer.
/// </summary>
public class WorkshopOwnership
{
    public string Guid = "";
    public WorkshopAccountRef Owner = new();
    public List<WorkshopCoOwner> CoOwners = new();
    /// <summary>
    /// Owner changes and co-owner changes, each with the account that made it.
    /// </summary>
    public List<WorkshopOwnershipEvent> History = new();
    /// <summary>Viewer's relationship to the entry.</summary>
    public string ViewerRole = "";
    /// <summary>Whether the viewer may transfer / add / remove co-owners.</summary>
    public bool CanManageOwners;
}

// ---------------------------------------------------------------------------
// Studio dashboard
//
// One row per entry the account owns or co-owns: its published versions,
// downloads, and how many other entries depend on it.
// ---------------------------------------------------------------------------

public class WorkshopStudioRow
{
    public string Guid = "";
    public WorkshopAccountRef Owner = new();
    /// <summary>
    /// Names only, enough for the dashboard; full co-owner records live in WorkshopOwnership.
    /// </summary>
    public List<string> CoOwnerNames = new();
    public long FirstPublishedMs;
    public long LastUpdatedMs;
    public int VersionCount;
    public long Downloads;
    /// <summary>
    /// The number of other entries that depend on this one.
    /// </summary>
    public int Dependents;
    public string ViewerRole = "";
    public string Visibility = "";
}
