/*
 * Records one penalty given to an account, with its time and an admin note. The two-argument form
 * leaves the note empty, and the three-argument form turns a null note into an empty one.
 */
namespace QuabeVio.Shared.Data.Accounts;

public struct PlayerAccountPenaltyRecord
{
    public long Date;
    public string Penalty;
    public string AdminComment;

    public PlayerAccountPenaltyRecord(long date, string penalty)
    {
        Date = -1L;
        Penalty = "";
        AdminComment = "";
        Date = date;
        Penalty = penalty;
    }

    public PlayerAccountPenaltyRecord(long date, string penalty, string adminComment)
    {
        Date = -1L;
        Penalty = "";
        AdminComment = "";
        Date = date;
        Penalty = penalty;
        AdminComment = adminComment ?? "";
    }
}
