namespace QuabeVio.Shared.Data.Prizes;

// The kinds of thing an event can give a winner.
public static class EventPrizeKind
{
    public const string Cash = "cash";
    public const string Supporter = "supporter";
}

// The state of a prize claim.
public static class EventPrizeStatus
{
    /// <summary>
    /// A claim holds one of these statuses. Claimed, Handled, Expired and Cancelled follow Open.
    /// </summary>
    public const string Open = "open";

    public const string Claimed = "claimed";

    public const string Handled = "handled";

    public const string Expired = "expired";

    public const string Cancelled = "cancelled";
}

// What the prize chat for a claim is doing, kept apart from EventPrizeStatus.
//   ""       no conversation
//   open     the conversation is open
//   closed   the conversation is closed
public static class PrizeChatState
{
    /// <summary>
    /// An empty string is a real value here, not a missing one.
    /// </summary>
    public const string None = "";
    public const string Open = "open";
    public const string Closed = "closed";
}
