namespace QuabeVio.Shared.Data.Workshop;

// Review status of a queued change to a moderatable workshop item.
public static class WorkshopApprovalStatus
{
    /// <summary>
    /// Only a Pending change can become Approved, Rejected or Superseded.
    /// </summary>
    public const string Pending = "pending";
    public const string Approved = "approved";
    public const string Rejected = "rejected";
    public const string Superseded = "superseded"; // replaced by a newer change before it was reviewed
}
