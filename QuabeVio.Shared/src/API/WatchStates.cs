/*
 * Two enums with fixed numeric values: one for a watched player's state, one for the tone it is
 * shown in.
 */
namespace QuabeVio.Shared.API;

public enum WatchPlayerState
{
    InGame = 0,
    NotBack = 1,
    Here = 2,
    Offline = 3,
    NotReady = 4,
    PickingArmy = 5,
    GettingPatch = 6,
    Ready = 7,
    NeedsStart = 8,
    PressedStart = 9
}

public enum WatchTone
{
    Waiting = 0,
    Good = 1,
    Problem = 2,
    Live = 3
}
