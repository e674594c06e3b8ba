/*
 * Plain data record of one donation: who gave it, the amount in cents, the currency and its
 * creation time.
 */
namespace QuabeVio.Shared.Data.Tournaments;

public class TournamentMissedDonation
{
    public string DonationId = "";
    public string AccountUuid = "";
    public string PlayerName = "";
    public bool IsAnonymous;
    public int AmountCents;
    public string Currency = "EUR";
    public long CreatedAtMs;
}
