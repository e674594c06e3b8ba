namespace QuabeVio.Shared.Data.Tournaments;

// Tournament.Recruitment: how individual (non-clan) participants enter. The
// constants are the stored column values.
public static class TournamentRecruitment
{
    /// <summary>
    /// Hybrid combines invites with open sign-ups.
    /// </summary>
    public const string Invite = "invite";
    /// <summary>
    /// Open sign-ups are further controlled by TournamentSignupApproval.
    /// </summary>
    public const string Open = "open";
    public const string Hybrid = "hybrid";
}
