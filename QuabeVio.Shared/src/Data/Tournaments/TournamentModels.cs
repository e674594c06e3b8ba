using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Tournaments
{
    // ── Tournament availability (player slot status per tournament) ──
    public class TournamentAvailability
    {
        /// <summary>
        /// Initialized to empty strings so a new or partially deserialized record never holds null
        /// identifiers.
        /// </summary>
        public string TournamentId = "";
        public string AccountUuid = "";
        /// <summary>
        /// Starts as an empty list rather than null.
        /// </summary>
        public List<long> Slots = new();
        public long UpdatedAtMs;
    }

    // ── Tournament schedule vote (per-match, per-player) ──
    public class TournamentScheduleVote
    {
        public string MatchId = "";
        public string AccountUuid = "";
        public List<long> Slots = new();
        public long ConfirmedMs;
        public long UpdatedAtMs;
    }
}
