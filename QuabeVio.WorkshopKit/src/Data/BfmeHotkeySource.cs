namespace QuabeVio.WorkshopKit.Data;

/// <summary>
/// Where a slot's hotkeys come from: the arena table with the player's keys, the keybind packs
/// copied into the game, or nothing added.
/// </summary>
public enum BfmeHotkeySource
{
    Arena,
    File,
    None
}
