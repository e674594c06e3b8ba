/*
 * Builds the path of the most recent replay file inside the game's user-data folder under roaming
 * application data, taking that folder's name from the registry.
 */
using System;
using System.IO;
using System.Runtime.Versioning;
using QuabeVio.BfmeKit.Data;

namespace QuabeVio.BfmeKit.Logic;

public static class BfmeReplayHelper
{
    [SupportedOSPlatform("windows")]
    public static string GetReplayFilePath(object game)
    {
        // A game whose integer value is above zero gets the .BfME2Replay file name; any other
        // value gets .rep.
        if (Convert.ToInt32(game) > 0)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), BfmeRegistryManager.GetKeyValue(game, BfmeRegistryKey.UserDataLeafName), "Replays", "LastReplay.BfME2Replay");
        }
        else
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), BfmeRegistryManager.GetKeyValue(game, BfmeRegistryKey.UserDataLeafName), "Replays", "LastReplay.rep");
        }
    }
}
