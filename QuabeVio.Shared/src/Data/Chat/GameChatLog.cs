/*
 * Data shapes for the stored chat of finished sessions. A log holds its start and end times, a
 * truncation flag, the game's context with its player list, and the chat lines. A view wraps a
 * list of logs with a Supported flag.
 */
using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Chat;

// One finished multiplayer session's chat and who everyone was, held on the server.
public struct GameChatLog
{
    public string SessionId;
    public string RelayName;
    public long StartedAtMs;
    public long EndedAtMs;
    public bool Truncated;
    public GameChatContext Context;
    public List<GameChatLine> Lines;
}

public struct GameChatLine
{
    public long AtMs;
    public long Frame;
    public int Slot;
    /// <summary>
    /// SenderUuid is nullable, so a line can lack a linked account while SenderName still carries a
    /// name.
    /// </summary>
    public string? SenderUuid;
    public string SenderName;
    public string Body;
    public int Mask;
    public int RelayAddress;
    public string SenderKey;
    public string Dialect;
    public bool ToAllies;
    public bool Flagged;
}

public struct GameChatContext
{
    public string Mode;
    public string Name;
    public string ArenaId;
    public string ArenaName;
    public string Game;
    public string MapName;
    public List<GameChatPlayer> Players;
}

// One player the game had at the time.
public struct GameChatPlayer
{
    public string Uuid;
    public string Name;
    public bool IsObserver;
}

public struct GameChatView
{
    public bool Supported;
    public List<GameChatLog> Logs;
}
