/*
 * Describes a reported issue and the players involved in it, each with their logs and a flag that
 * marks whether that player is the issue's source.
 */
using PlayerUuid = string;

namespace QuabeVio.Shared.Data.Issues;

public struct IssueInfo
{
    public string Id = "";
    public string Date = "";
    public string IssueType = "";
    public List<IssuePlayerData> InvolvedPlayers = new List<IssuePlayerData>();
    
    /// <summary>
    /// Stores the caller's list itself, so later changes to that list show up in this issue.
    /// </summary>
    public IssueInfo(string id, string date, string issueType, List<IssuePlayerData> involvedPlayers)
    {
        this.Id = id;
        this.Date = date;
        this.IssueType = issueType;
        this.InvolvedPlayers = involvedPlayers;
    }
}

public struct IssuePlayerData
{
    public PlayerUuid PlayerAccountUuid = "";
    public string Logs = "";
    public bool IsIssueSource = false;

    public IssuePlayerData(string playerAccountUuid, string logs, bool isIssueSource)
    {
        this.PlayerAccountUuid = playerAccountUuid;
        this.Logs = logs;
        this.IsIssueSource = isIssueSource;
    }
}
