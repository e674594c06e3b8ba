/*
 * Outcome of a donation link action: a success flag, a message, and an optional panel that is null
 * when none is attached.
 */
namespace QuabeVio.Shared.Data.Donations;

public class DonationLinkResult
{
    public bool Ok { get; set; }
    public string Message { get; set; } = "";
    public DonationLinkPanel? Panel { get; set; }
    public DonationLinkResult() { }
}
