/*
 * Holds a URL, a code and an hour window, 24 by default.
 */
namespace QuabeVio.Shared.Data.Tournaments;

public class TournamentPrizePledge
{
    public string Url = "";

    public string Code = "";
    public int WindowHours = 24;
}
