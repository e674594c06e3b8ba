/*
 * Carries the details of one running game on a relay as a value type, filled in one go by the
 * constructor. Every member is a settable property, so a copy can be changed without touching the
 * original.
 */
using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Servers
{
    /// <summary>
    /// One game seen running on a relay.
    /// </summary>
    public struct LiveGameInfo
    {
        public string SessionId { get; set; }
        public string Kind { get; set; }
        public string ArenaId { get; set; }
        public string ArenaName { get; set; }
        public string Label { get; set; }
        public string Map { get; set; }
        public long StartedAtMs { get; set; }
        /// <summary>
        /// The list is kept by reference, so copies of this struct share the same player list, and
        /// a default instance leaves it null.
        /// </summary>
        public List<string> Players { get; set; }
        public int StillPlaying { get; set; }

        public LiveGameInfo(
            string sessionId,
            string kind,
            string arenaId,
            string arenaName,
            string label,
            string map,
            long startedAtMs,
            List<string> players,
            int stillPlaying)
        {
            this.SessionId = sessionId;
            this.Kind = kind;
            this.ArenaId = arenaId;
            this.ArenaName = arenaName;
            this.Label = label;
            this.Map = map;
            this.StartedAtMs = startedAtMs;
            this.Players = players;
            this.StillPlaying = stillPlaying;
        }
    }
}
