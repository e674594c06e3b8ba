namespace QuabeVio.Shared.Data.Donations;

// The player's link code, every masked linked email, and their own claim requests.
public class DonationLinkPanel
{
    public string Code { get; set; } = "";
    /// <summary>
    /// Holds only masked addresses; a raw email should not be placed here.
    /// </summary>
    public string AccountEmailMasked { get; set; } = ""; // the account's email, masked ("" if none)
    public List<string> LinkedEmails { get; set; } = new();
    public List<DonationClaimRequest> Requests { get; set; } = new();
    public DonationLinkPanel() { }
}
