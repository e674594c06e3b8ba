/*
 * Two value records of a ladder points decay: one holds date, player and points, and the other
 * adds arena and gamemode and stores null strings as empty ones.
 */
namespace QuabeVio.Shared.Data.Ladders;

public struct DecayEvent(long date, string playerUuid, int points)
{
    public long Date = date;
    public string PlayerUuid = playerUuid;
    public int Points = points;
}

public struct DecayEventWithLadder(
    long date,
    string playerUuid,
    int points,
    string arenaId,
    string gamemodeName)
{
    public long Date = date;
    public string PlayerUuid = playerUuid ?? "";
    public int Points = points;
    public string ArenaId = arenaId ?? "";
    public string GamemodeName = gamemodeName ?? "";
}
