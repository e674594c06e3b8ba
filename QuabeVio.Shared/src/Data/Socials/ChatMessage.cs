/*
 * Holds one chat message: the sender's public account info, the text, a long date and an arena id.
 * The three-argument constructor sets the arena id to an empty string.
 */
namespace QuabeVio.Shared.Data.Socials;

using QuabeVio.Shared.Data.Accounts;

public class ChatMessage
{
    public PlayerAccountPublicInfo Sender;
    public string Message;
    public long Date;

    // The arena it was sent in; empty when not given.
    public string ArenaId;

    public ChatMessage(PlayerAccountPublicInfo sender, string message, long date)
    {
        Sender = sender;
        Message = message;
        Date = date;
        ArenaId = "";
    }

    public ChatMessage(PlayerAccountPublicInfo sender, string message, long date, string arenaId)
    {
        Sender = sender;
        Message = message;
        Date = date;
        // A null arenaId also becomes empty, so neither constructor leaves ArenaId null.
        ArenaId = arenaId ?? "";
    }
}
