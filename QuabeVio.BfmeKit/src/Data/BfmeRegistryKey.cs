namespace QuabeVio.BfmeKit.Data;

/// <summary>Values the game's installer writes under its registry key; each name is the value's name.</summary>
public enum BfmeRegistryKey
{
    /// <summary>The game folder: the *.big archives, lang\ and mod.txt.</summary>
    InstallPath,
    /// <summary>The user data folder's name under AppData (Options.ini, Replays).</summary>
    UserDataLeafName,
    Language
}
