/*
 * Holds the account-wide admin flags that PlayerAccount turns into rank, mission-control access,
 * and tournament, workshop and news rights. Both constructors set every flag to false first. The
 * parameterized constructor then copies its arguments; the last four are optional and default to
 * false. A call that passes only the first eight flags therefore leaves campaigns, tournament
 * approval, chat logs and organizing switched off.
 */
using Newtonsoft.Json;

namespace QuabeVio.Shared.Data.Accounts;

public struct PlayerAccountSystemPermissions
{
    public bool WorkshopAccess;
    public bool WorkshopAdmin;
    public bool EditAccounts;
    public bool EditReplays;
    public bool EditIssues;
    public bool EditReports;
    public bool EditServers;
    public bool ViewStats;
    public bool EditCampaigns;
    /// <summary>
    /// On its own, this flag already passes PlayerAccount.MayReviewTournaments.
    /// HasAnyTournamentReviewScope also needs further scope.
    /// </summary>
    public bool ApproveTournaments;
    public bool ViewChatLogs;
    // Account-level tournament organizer grant.
    public bool OrganizeTournaments;

    public PlayerAccountSystemPermissions(bool workshopAccess, bool workshopAdmin, bool editAccounts, bool editReplays, bool editIssues, bool editReports, bool editServers, bool viewStats, bool editCampaigns = false, bool approveTournaments = false, bool viewChatLogs = false, bool organizeTournaments = false)
    {
        WorkshopAccess = false;
        WorkshopAdmin = false;
        EditAccounts = false;
        EditReplays = false;
        EditIssues = false;
        EditReports = false;
        EditServers = false;
        ViewStats = false;
        EditCampaigns = false;
        ApproveTournaments = false;
        ViewChatLogs = false;
        OrganizeTournaments = false;
        WorkshopAccess = workshopAccess;
        WorkshopAdmin = workshopAdmin;
        EditAccounts = editAccounts;
        EditReplays = editReplays;
        EditIssues = editIssues;
        EditReports = editReports;
        EditServers = editServers;
        ViewStats = viewStats;
        EditCampaigns = editCampaigns;
        ApproveTournaments = approveTournaments;
        ViewChatLogs = viewChatLogs;
        OrganizeTournaments = organizeTournaments;
    }

    public PlayerAccountSystemPermissions()
    {
        WorkshopAccess = false;
        WorkshopAdmin = false;
        EditAccounts = false;
        EditReplays = false;
        EditIssues = false;
        EditReports = false;
        EditServers = false;
        ViewStats = false;
        EditCampaigns = false;
        ApproveTournaments = false;
        ViewChatLogs = false;
        OrganizeTournaments = false;
    }
}
