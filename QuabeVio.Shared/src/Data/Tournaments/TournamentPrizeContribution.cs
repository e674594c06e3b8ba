/*
 * Plain data record of one donation counted toward a tournament prize pool, keeping gross and net
 * amounts apart in one currency.
 */
namespace QuabeVio.Shared.Data.Tournaments;

/// <summary>One donation counted into a tournament's prize pool.</summary>
public class TournamentPrizeContribution
{
    public string Id = "";
    public string TournamentId = "";

    public string ContributorUuid = "";
    public string ContributorName = "";

    /// <summary>
    /// Both amounts are whole cents, so no fractions.
    /// </summary>
    public int GrossCents;
    public int NetCents;
    public string Currency = "EUR";

    public string Source = "";
    public bool IsVirtual;
    public string Note = "";
    public long CreatedAtMs;
}
