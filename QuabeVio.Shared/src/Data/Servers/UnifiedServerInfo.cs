/*
 * Bundles server-wide counts and switches: players online keyed by access token, the open session
 * count, and flags for new sessions, maintenance and live replays on the site. Both constructors
 * start from the same defaults, and the full one then overwrites each with its argument.
 */
using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Servers
{
    public struct UnifiedServerInfo
    {
        public Dictionary<string, int> PlayersOnlineByAccessToken = new Dictionary<string, int>();
        public int OpenSessions = 0;
        public bool NewSessionsDisabled = false;
        public bool MaintenanceModeEnabled = false;
        public bool ShowLiveReplaysOnSite = true;
        public UnifiedServerInfo(
          Dictionary<string, int> playersOnlineByAccessToken,
          int openSessions,
          bool newSessionsDisabled,
          bool maintenanceModeEnabled,
          bool showLiveReplaysOnSite)
        {
            this.PlayersOnlineByAccessToken = new Dictionary<string, int>();
            this.OpenSessions = 0;
            this.NewSessionsDisabled = false;
            this.MaintenanceModeEnabled = false;
            this.ShowLiveReplaysOnSite = true;
            // The caller's dictionary is stored by reference, not copied, and passing null leaves
            // the field null.
            this.PlayersOnlineByAccessToken = playersOnlineByAccessToken;
            this.OpenSessions = openSessions;
            this.NewSessionsDisabled = newSessionsDisabled;
            this.MaintenanceModeEnabled = maintenanceModeEnabled;
            this.ShowLiveReplaysOnSite = showLiveReplaysOnSite;
        }

        /// <summary>
        /// default(UnifiedServerInfo) and fresh array elements skip this constructor, leaving the
        /// dictionary null and ShowLiveReplaysOnSite false.
        /// </summary>
        public UnifiedServerInfo()
        {
            this.PlayersOnlineByAccessToken = new Dictionary<string, int>();
            this.OpenSessions = 0;
            this.NewSessionsDisabled = false;
            this.MaintenanceModeEnabled = false;
            this.ShowLiveReplaysOnSite = true;
        }
    }
}
