/*
 * Data for event prizes given to players. An EventPrize holds who won what, its claim, handling
 * and cancel state, whether it pays cash or grants supporter days, and a summary of its chat. The
 * other classes carry a prize's chat thread, a list with the server's current time, a batch that
 * applies one template prize to many players with its result and per-player problems, and a claim
 * with payout details.
 */
namespace QuabeVio.Shared.Data.Prizes;

public class EventPrize
{
    public string Id = "";
    public string PlayerUuid = "";
    public string PlayerName = "";
    public string EventName = "";
    public string Prize = "";
    public string Amount = "";
    public string Note = "";
    public long ValidUntilMs;
    public long CreatedAtMs;
    public string CreatedByName = "";
    public string Status = "";
    public long ClaimedAtMs;
    public string PaypalEmail = "";
    public string OtherMethod = "";
    public bool PaypalPossible;
    public string HandledByName = "";
    public long HandledAtMs;
    public long CancelledAtMs;
    public bool CanClaim;

    // cash or supporter gift
    public string Kind = "cash";

    // days a supporter prize grants
    public int SupporterDays;
    public long SupporterUntilMs;
    public bool CanActivate;

    // the chat attached to the prize
    public string ChatState = "";
    public int ChatMessageCount;
    public int ChatUnread;

    /// <summary>
    /// Only the exact string "supporter" counts; "cash" and any other kind give false.
    /// </summary>
    public bool IsSupporter => Kind == "supporter";
}

// the private thread between a prize's winner and the site staff
public class PrizeChatThread
{
    public string PrizeId = "";
    public string State = "";
    public bool CanWrite;
    public bool CanManage;
    public bool CanReopen;
    public long OpenedAtMs;
    public long ClosedAtMs;
    public List<Data.Comments.ThreadComment> Messages = new();
    public List<Data.Comments.CommentReaction> QuickReactions = new();
}

public class EventPrizeList
{
    public List<EventPrize> Prizes = new();
    public long ServerNowMs;
}

// one prize pasted for many players
public class EventPrizeBatch
{
    /// <summary>
    /// Starts as a new empty prize rather than null.
    /// </summary>
    public EventPrize Template = new();
    /// <summary>
    /// One entry per player the template is applied to.
    /// </summary>
    public List<string> Players = new();
}

public class EventPrizeBatchResult
{
    public int Created;
    public string Result = "";
    /// <summary>
    /// Each problem pairs a player entry with a code.
    /// </summary>
    public List<EventPrizeBatchProblem> Problems = new();
}

public class EventPrizeBatchProblem
{
    public string Player = "";
    public string Code = "";
}

public class EventPrizeClaim
{
    public bool PaypalPossible;
    public string Id = "";
    public string PaypalEmail = "";
    public string OtherMethod = "";
}
