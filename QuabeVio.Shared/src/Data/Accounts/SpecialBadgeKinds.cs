namespace QuabeVio.Shared.Data.Accounts
{
    // The named badges on a player's plate: roles, Supporter, Twitch and the
    // tiered podium awards of tournaments, seasons and clan wars.
    public static class SpecialBadgeKinds
    {
        public const string Founder = "founder";
        public const string Developer = "developer";
        public const string Manager = "manager";
        public const string Organizer = "organizer";
        public const string Moderator = "moderator";
        public const string EventOrganizer = "event_organizer";
        public const string Supporter = "supporter";
        public const string Twitch = "twitch";
        // Tournament podium medals.
        public const string TournamentFirst = "tournament_1st";
        /// <summary>
        /// These string values are compared exactly (case-sensitive) in TrackOf, PlaceOf and
        /// IsEarned.
        /// </summary>
        public const string TournamentSecond = "tournament_2nd";
        public const string TournamentThird = "tournament_3rd";
        // Ranked-season podium awards.
        public const string SeasonFirst = "qm_season_1st";
        public const string SeasonSecond = "qm_season_2nd";
        public const string SeasonThird = "qm_season_3rd";
        // Clan War podium awards.
        public const string ClanWarFirst = "cw_season_1st";
        public const string ClanWarSecond = "cw_season_2nd";
        public const string ClanWarThird = "cw_season_3rd";

        // Track grouping of the podium awards.
        public const string TrackTournament = "tournament";
        public const string TrackSeason = "season";
        public const string TrackClanWar = "clanwar";
        /// <summary>
        /// Index 0 holds first place, so PlaceOf(x) - 1 indexes back into these arrays. Each read
        /// builds a new array.
        /// </summary>
        public static string[] TournamentByPlace => new[] { TournamentFirst, TournamentSecond, TournamentThird };
        public static string[] SeasonByPlace => new[] { SeasonFirst, SeasonSecond, SeasonThird };
        public static string[] ClanWarByPlace => new[] { ClanWarFirst, ClanWarSecond, ClanWarThird };

        /// <summary>
        /// Anything that isn't a tournament or clan war podium badge, roles and unknown strings
        /// included, falls through to TrackSeason; check IsEarned first.
        /// </summary>
        public static string TrackOf(string badge) =>
            badge == TournamentFirst || badge == TournamentSecond || badge == TournamentThird ? TrackTournament
            : badge == ClanWarFirst || badge == ClanWarSecond || badge == ClanWarThird ? TrackClanWar
            : TrackSeason;

        // 1/2/3, or 0 for anything that isn't a podium award.
        public static int PlaceOf(string badge) =>
            badge == TournamentFirst || badge == SeasonFirst || badge == ClanWarFirst ? 1
            : badge == TournamentSecond || badge == SeasonSecond || badge == ClanWarSecond ? 2
            : badge == TournamentThird || badge == SeasonThird || badge == ClanWarThird ? 3
            : 0;

        // True for any of the podium awards.
        public static bool IsEarned(string badge) =>
            badge == TournamentFirst || badge == TournamentSecond || badge == TournamentThird
            || badge == SeasonFirst || badge == SeasonSecond || badge == SeasonThird
            || badge == ClanWarFirst || badge == ClanWarSecond || badge == ClanWarThird;

        // The role badges, in display order.
        public static readonly string[] Roles =
        {
            Founder, Developer, Manager, Organizer, EventOrganizer, Moderator, Supporter, Twitch
        };
    }
}
