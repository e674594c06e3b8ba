namespace QuabeVio.Shared.Data.Tournaments;

// Tournaments.TournamentParticipants.Source: how a non-clan participant entered the tournament. The
// constants are the stored column values.
public static class ParticipantSource
{
    /// <summary>
    /// Only non-clan participants carry a source.
    /// </summary>
    public const string Invite = "invite";
    /// <summary>
    /// Signup is an open sign-up, whose approval is governed by TournamentSignupApproval.
    /// </summary>
    public const string Signup = "signup";
}
