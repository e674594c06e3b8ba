using System.Runtime.Versioning;
using QuabeVio.BfmeKit.Data;

namespace QuabeVio.BfmeKit.Utils;

public class WorkshopUtils
{
    /// <summary>
    /// Reads the engine's currently-active mod folder from the game install's mod.txt.
    /// Returns "" or the path.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static string GetActiveModPath(int game)
    {
        try
        {
            // Any failure reading the registry or the file, including a missing install path,
            // falls through to the catch and yields "".
            if (File.Exists(Path.Combine(BfmeRegistryManager.GetKeyValue(game, BfmeRegistryKey.InstallPath), "mod.txt")))
            {
                var active = File.ReadAllText(Path.Combine(BfmeRegistryManager.GetKeyValue(game, BfmeRegistryKey.InstallPath), "mod.txt")).Trim();
                // A mod.txt that is empty or only whitespace means no mod is active, so it returns
                // "" just as a missing file does.
                if (!string.IsNullOrWhiteSpace(active))
                    return active;
            }
        }
        catch { }
        return "";
    }
}
