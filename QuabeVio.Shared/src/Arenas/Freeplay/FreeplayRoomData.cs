/*
 * Holds one freeplay room's listing state: identity, password flag, patch and map configs, tags,
 * players, host and start status, plus start time, relay address, title runs and voice count.
 */
using QuabeVio.Shared.Data.Accounts;
using System.Collections.Generic;

namespace QuabeVio.Shared.Arenas.Freeplay
{
    public struct FreeplayRoomData
    {
        /// <summary>
        /// Sets twelve fields. GameStartedAtMs, ChosenRelayAddress, NameFormat and VoiceCount keep
        /// their initializer values, because a declared struct constructor runs field initializers
        /// first.
        /// </summary>
        public FreeplayRoomData(string id, string name, bool passwordProtected, string selectedPatchConfig, List<string> gamemodeTags, List<string> userTags,
            int maxPlayers, bool useAutomation, string selectedBfmeMapConfig, List<BfmePlayerInfo> players, PlayerAccountPublicInfo host, bool hasGameStarted)
        {
            Id = id;
            Name = name;
            PasswordProtected = passwordProtected;
            SelectedPatchConfig = selectedPatchConfig;
            GamemodeTags = gamemodeTags;
            UserTags = userTags;
            MaxPlayers = maxPlayers;
            UseAutomation = useAutomation;
            SelectedBfmeMapConfig = selectedBfmeMapConfig;
            Players = players;
            Host = host;
            HasGameStarted = hasGameStarted;
        }

        /// <summary>
        /// These initializers run only through a declared constructor, so default(FreeplayRoomData)
        /// leaves the strings and lists null.
        /// </summary>
        public string Id = "";
        public string Name = "";
        public bool PasswordProtected = false;
        public string SelectedPatchConfig = "";
        public List<string> GamemodeTags = new List<string>();
        public List<string> UserTags = new List<string>();
        public int MaxPlayers = 0;
        public bool UseAutomation = false;
        public string SelectedBfmeMapConfig = "";
        public List<BfmePlayerInfo> Players = new List<BfmePlayerInfo>();
        public PlayerAccountPublicInfo Host = default;
        public bool HasGameStarted = false;
        public long GameStartedAtMs = 0;
        public string ChosenRelayAddress = "";
        public List<RoomTitleRun> NameFormat = new List<RoomTitleRun>();
        public int VoiceCount = 0;
    }
}
