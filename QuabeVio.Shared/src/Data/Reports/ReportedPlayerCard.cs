/*
 * A plain holder for a player's Uuid, DisplayName and avatar flag; the strings start null and
 * HasAvatar false.
 */
namespace QuabeVio.Shared.Data.Reports;

public class ReportedPlayerCard
{
    public string? Uuid;
    public string? DisplayName;
    public bool HasAvatar;
}
