/*
 * Rotation settings give points per result (defaults 3, 2, 1 and 0 from clean win down to loss)
 * and a final enabled with FinalBoX 3. Each rotation match record holds partner and host values
 * for sides A and B.
 */
namespace QuabeVio.Shared.Data.Tournaments;

public class TournamentRotationSettings
{
    public int PointsCleanWin = 3;
    public int PointsWin = 2;
    public int PointsCloseLoss = 1;
    public int PointsLoss;

    public bool Final = true;
    public int FinalBoX = 3;
}

public class TournamentRotationMatch
{
    public bool IsFinal;
    public bool Swapped;

    public string DrawnFor = "";

    public string PartnerA = "";
    public string PartnerB = "";

    public string HostA = "";
    public string HostB = "";
}
