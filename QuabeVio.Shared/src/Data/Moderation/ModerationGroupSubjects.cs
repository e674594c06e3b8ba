/*
 * Lists the account, IP and device values tied to one moderation group id.
 */
namespace QuabeVio.Shared.Data.Moderation;

public class ModerationGroupSubjects
{
    public string GroupId { get; set; } = "";
    public List<string> Accounts { get; set; } = [];
    public List<string> Ips { get; set; } = [];
    public List<string> Devices { get; set; } = [];
}
