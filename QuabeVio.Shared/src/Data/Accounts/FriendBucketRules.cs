// FriendBucketRules.cs

// Pure data rules for friend buckets, kept in shared code so every side applies the same storage rule:
// names are trimmed and length-capped, duplicate names and members are dropped, and the count is capped.

// The same list in always gives the same list out.

using System;
using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Accounts
{
    public static class FriendBucketRules
    {
        public const int FreeBucketLimit = 2;   // buckets for everyone
        public const int MaxNameLength = 24;
        public const int HardBucketCeiling = 40; // the most anyone may have, whatever the tier

        // The most buckets this account may have: the ceiling for an active tier-2 account, two otherwise.
        public static int LimitFor(bool isActiveTier2) => isActiveTier2 ? HardBucketCeiling : FreeBucketLimit;

        // Cleans what a client sent back up: trims, caps the length, drops duplicates of a name
        // (case-insensitive), drops empty and repeated member ids, and clamps the count. `incoming` may be
        // null, which gives an empty list.
        public static List<FriendBucket> Sanitise(List<FriendBucket> incoming, List<FriendBucket> stored, bool isActiveTier2)
        {
            var output = new List<FriendBucket>();
            if (incoming == null) return output;

            var seen = new HashSet<string>(); // lowercased names already taken
            foreach (var bucket in incoming)
            {
                string name = (bucket.Name ?? "").Trim();
                if (name.Length == 0) continue;
                // Cutting at the cap can leave a trailing space, so the name is trimmed again. A
                // kept name may end up shorter than 24 characters but never longer.
                if (name.Length > MaxNameLength) name = name.Substring(0, MaxNameLength).Trim();
                // The duplicate check runs after trimming and cutting, so "Raiders " and "raiders"
                // collide. The first bucket with a name wins and later ones are dropped whole,
                // members included.
                if (!seen.Add(name.ToLowerInvariant())) continue;

                var members = new List<string>();
                var memberSeen = new HashSet<string>();
                if (bucket.Members != null)
                {
                    foreach (string id in bucket.Members)
                    {
                        // Member ids are compared exactly, case-sensitive, unlike bucket names.
                        // Each id is kept in the order it first appeared.
                        if (string.IsNullOrEmpty(id) || !memberSeen.Add(id)) continue;
                        members.Add(id);
                    }
                }
                output.Add(new FriendBucket { Name = name, Members = members });
            }

            // The cap is applied after de-duplication, so dropped buckets never use up slots. The
            // earliest buckets survive: five distinct buckets on a free account keep the first
            // two.
            int limit = LimitFor(isActiveTier2);
            if (output.Count > limit) output = output.GetRange(0, limit);
            return output;
        }

    }

    // The documents that bind the people using the service, kept in shared code so every side sees
    // the same versions.

    // A version is a date, and changing a document means changing its version. An account stores the
    // version it accepted, so anyone who accepted an older version is asked to accept again.

    public static class LegalDocuments
    {
        public static readonly string TermsVersion = "2026-08-31";
        public static readonly string PrivacyVersion = "2026-11-30";

        public static readonly string ControllerName = "Jordan Avery";
        public static readonly string ControllerContact = "jordan.avery@mail.example";
        public static readonly string ServiceName = "BFME Arena";
        public static readonly int DeletionGraceDays = 7;

        public static readonly int LoginIpRetentionDays = 90;

        public static bool NeedsTermsAcceptance(string acceptedVersion)
        {
            // A null accepted version is treated as "" and so always needs acceptance. The
            // comparison is ordinal, so any textual difference asks again, not only an older date.
            return !string.Equals(acceptedVersion ?? "", TermsVersion, StringComparison.Ordinal);
        }
    }
}
