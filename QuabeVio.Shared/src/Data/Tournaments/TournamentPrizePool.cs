/*
 * Holds a tournament prize pool: one cent total in one currency, plus the contribution records
 * behind it.
 */
using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Tournaments;

public class TournamentPrizePool
{
    public string TournamentId = "";
    public string Currency = "EUR";
    public int TotalCents;
    public int OtherCurrencyCount;
    public List<TournamentPrizeContribution> Contributions = [];
}
