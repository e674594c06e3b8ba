/*
 * One donation claim request as settable properties, all empty by default except State, which
 * starts as "open".
 */
namespace QuabeVio.Shared.Data.Donations;

// One donation claim request as the link panel renders it.
public class DonationClaimRequest
{
    public string Id { get; set; } = "";
    public string UserUuid { get; set; } = "";
    public string Email { get; set; } = "";
    public string Amount { get; set; } = "";
    public string PaidOn { get; set; } = "";
    public string Note { get; set; } = "";
    public string State { get; set; } = "open";
    public string DonationId { get; set; } = "";
    public string DecidedBy { get; set; } = "";
    public string DecisionNote { get; set; } = "";
    public long CreatedAtMs { get; set; }
    /// <summary>
    /// Stays 0 until a decision time is set, alongside DecidedBy and DecisionNote.
    /// </summary>
    public long DecidedAtMs { get; set; }
    public DonationClaimRequest() { }
}
