using System.Collections.Generic;
using QuabeVio.Shared.Data.Accounts;

namespace QuabeVio.Shared.Data.Socials
{
    /// <summary>
    /// A chat message that was sent while the recipient was offline, plus its
    /// sender.
    /// </summary>
    public class OfflineMessage
    {
        public PlayerAccountPublicInfo Sender;
        public string Body = "";
        public long SentAtMs;

        public OfflineMessage() { }

        /// <summary>
        /// A null body is stored as "", so Body is non-null after this constructor.
        /// </summary>
        public OfflineMessage(PlayerAccountPublicInfo sender, string body, long sentAtMs)
        {
            Sender = sender;
            Body = body ?? "";
            SentAtMs = sentAtMs;
        }
    }

    /// <summary>
    /// Offline chat messages, along with the senders that are locked.
    /// </summary>
    public class OfflineMessageBatch
    {
        public bool Locked;
        public List<OfflineMessage> Messages = new List<OfflineMessage>();
        public List<OfflineSenderSummary> LockedSenders = new List<OfflineSenderSummary>();
    }

    /// <summary>
    /// A sender and how many of their messages this summary stands for.
    /// </summary>
    public class OfflineSenderSummary
    {
        public PlayerAccountPublicInfo Sender;
        public int Count;

        public OfflineSenderSummary() { }

        public OfflineSenderSummary(PlayerAccountPublicInfo sender, int count)
        {
            Sender = sender;
            Count = count;
        }
    }
}
