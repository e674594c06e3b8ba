namespace QuabeVio.Shared.Data.Donations;

// A claim request enriched for the admin console with the matching donations to pick.
public class AdminDonationClaim
{
    public DonationClaimRequest Request { get; set; } = new();
    public string PlayerName { get; set; } = "";
    /// <summary>
    /// Donations the admin can match this claim to.
    /// </summary>
    public List<Donation> Candidates { get; set; } = new();
    public AdminDonationClaim() { }
}
