namespace QuabeVio.Shared.Data.Tournaments;

// Tournament.SignupApproval: whether open sign-ups enter immediately or queue
// for organizer approval. The constants are the stored column values.
public static class TournamentSignupApproval
{
    /// <summary>
    /// Auto lets a sign-up enter immediately; Organizer queues it for approval.
    /// </summary>
    public const string Auto = "auto";
    public const string Organizer = "organizer";
}
