using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Chat;

// What a dedicated host uploads at the end of a game.
public struct RelayGameChatUpload
{
    /// <summary>
    /// Secret authenticates the host's upload, so keep it out of logs.
    /// </summary>
    public string Secret;

    // The host's own address and name.
    public string ServerAddress;
    public string ServerName;

    // The relay's room name.
    public string Room;

    public long RoomOpenedAtMs;
    public long StartedAtMs;
    public long EndedAtMs;
    public bool Truncated;
    public List<GameChatLine> Lines;
    public List<GameChatSeat> Seats;
}

// Which slot was seated by whom.
public struct GameChatSeat
{
    public int Slot;
    /// <summary>
    /// Address ties a seat to GameChatLine.RelayAddress for the lines it sent.
    /// </summary>
    public int Address;
    public string? Name;
    public int Team;
}
