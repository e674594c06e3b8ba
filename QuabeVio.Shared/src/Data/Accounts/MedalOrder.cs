using System;
using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Accounts
{
    public static class MedalOrder
    {
        // The slots filled with an account's best medals — best(tournament) >
        // best(Quickmatch) > best(clan wars), first place before second before third within a
        // track.

        public const int MedalSlots = 3;
        public const int DonorExtraSlots = 1;

        // Only an earned emblem fills a medal slot. Which badges those are is SpecialBadgeKinds'
        // rule, not this file's.
        public static bool IsMedal(string badge) => SpecialBadgeKinds.IsEarned(badge);

        // How many of one emblem the account holds.
        public static int Count(IEnumerable<string> badges, string badge)
        {
            int n = 0;
            foreach (string b in badges) if (b == badge) n++;
            return n;
        }

        // The best placing within a track and how many times it was won, judged against the
        // track's place order. Zero for both when the account holds none in that track.
        public static (int place, int count) BestInTrack(IEnumerable<string> badges, string[] kindsByPlace)
        {
            // The badges are copied once so every Count call below reads the same list.
            List<string> held = new List<string>(badges);
            for (int place = 0; place < kindsByPlace.Length; place++)
            {
                int n = Count(held, kindsByPlace[place]);
                // Places are 1-based. With kinds [first, second, third] and two seconds held, the
                // result is (2, 2).
                if (n > 0) return (place + 1, n);
            }
            return (0, 0);
        }

        // The automatic order: the best held emblem of each track (tournament, then Quickmatch,
        // then clan wars), then the second-best of each, then the third-best. Only emblems the
        // account actually holds appear.
        public static List<string> AutoMedalOrder(IEnumerable<string> badges)
        {
            List<string> held = new List<string>(badges);
            List<List<string>> tracks = new List<List<string>>();

            // The order of this array sets the track priority: tournament, then Quickmatch, then
            // clan wars.
            foreach (string[] track in new[] { SpecialBadgeKinds.TournamentByPlace, SpecialBadgeKinds.SeasonByPlace, SpecialBadgeKinds.ClanWarByPlace })
            {
                List<string> earned = new List<string>();
                foreach (string kind in track)
                    if (Count(held, kind) > 0) earned.Add(kind);
                tracks.Add(earned);
            }

            List<string> order = new List<string>();
            // Only the first MedalSlots earned kinds of each track are ever taken.
            for (int rank = 0; rank < MedalSlots; rank++)
                foreach (List<string> earned in tracks)
                    if (rank < earned.Count) order.Add(earned[rank]);
            return order;
        }

        // What actually goes on the name card. The account's own ordering is taken first,
        // skipping anything no longer held, and the automatic order fills the remaining slots.
        public static List<string> MedalsToShow(IEnumerable<string> badges, IEnumerable<string> pinned, int slots = MedalSlots)
        {
            // Zero or negative slots fall back to the default rather than giving an empty card.
            if (slots < 1) slots = MedalSlots;

            List<string> held = new List<string>(badges);
            List<string> output = new List<string>();

            if (pinned != null)
                foreach (string badge in pinned)
                {
                    if (output.Count >= slots) break;
                    if (string.IsNullOrEmpty(badge)) continue;
                    if (output.Contains(badge)) continue;
                    // Only earned emblems pass, so achievement tokens and family pins are skipped
                    // here.
                    if (!IsMedal(badge)) continue;
                    if (Count(held, badge) == 0) continue;
                    output.Add(badge);
                }

            foreach (string badge in AutoMedalOrder(held))
            {
                if (output.Count >= slots) break;
                // The automatic fill skips anything already pinned, so nothing shows twice.
                if (!output.Contains(badge)) output.Add(badge);
            }

            return output;
        }

        public static string Describe(string kind, int count)
        {
            string track = SpecialBadgeKinds.TrackOf(kind);
            int place = SpecialBadgeKinds.PlaceOf(kind);
            // Any place other than 1 or 2 is written as "3rd".
            string placeWord = place == 1 ? "1st" : (place == 2 ? "2nd" : "3rd");
            string trackWord = track == "tournament" ? " place, tournament"
                : (track == "clanwar" ? " place, clan wars season" : " place, quickmatch season");
            // The suffix appears only from two on, for example "1st place, tournament  x2", with
            // two spaces.
            return placeWord + trackWord + (count > 1 ? "  x" + count : "");
        }
    }
}
