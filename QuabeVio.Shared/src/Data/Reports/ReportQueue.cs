using System;
using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Reports
{ 
    /// <summary>
    /// Sorts moderation reports into the admin queue and the waiting on reporter state, and reads
    /// info requests out of a report's action record.
    /// </summary>
    public static class ReportQueue
    {
        public const string TypePlayer = "player_report";
        public const string TypeReplay = "replay_report";
        public const string TypeFeedback = "feedback";
        public const string TypeBanAppeal = "ban_appeal";
        public const string TypeFeaturedAppeal = "featured_appeal";
        public const string TypeWorkshopRequest = "workshop_request";

        public const string StatusOpen = "open";
        public const string StatusInformationRequested = "information_requested";
        public const string StatusHandled = "handled";
        public const string StatusDismissed = "dismissed";
        public const string StatusRetracted = "retracted";
        public const string StatusExpired = "expired";

        /// <summary>
        /// How long a reporter has to answer an info request, counted from the newest tagged admin
        /// comment.
        /// </summary>
        public static readonly TimeSpan InfoReplyWindow = TimeSpan.FromDays(3);

        // The bracketed marker an admin comment starts with when it asks the reporter for more information.
        // The action record has no identity of its own, so this marker is how such a request is recognised.
        public const string InfoRequestedTag = "[info requested]";

        /// <summary>
        /// Rows without a status fall back to the resolved flag: unresolved means open. An
        /// information requested report is not in this set; it is counted by AwaitingReporter.
        /// </summary>
        public static bool NeedsAction(ReportInfo r)
        {
            if (r.IsArchived) return false;
            if (string.IsNullOrEmpty(r.Status)) return !r.Resolved;
            return r.Status == StatusOpen;
        }

        // "Waiting on the reporter" is its own thing, not a flavour of the open queue. Archived rows are kept out of it.
        public static bool AwaitingReporter(ReportInfo r)
        {
            return !r.IsArchived && r.Status == StatusInformationRequested;
        }

        public static bool InQueue(ReportInfo r)
        {
            // The two sets never overlap, since a report has one status; archived rows are in
            // neither.
            return NeedsAction(r) || AwaitingReporter(r);
        }

        // The closed states in which a reporter can no longer write on a report of their own.
        public static bool IsClosedToReporter(string status)
        {
            return status == StatusHandled
                || status == StatusRetracted
                || status == StatusExpired;
        }

        // Rows without a status are read as handled when resolved and as open otherwise.
        public static bool IsClosedToReporter(ReportInfo r)
        {
            // A dismissed report is not closed to the reporter here; NewInfoFromReporter checks
            // dismissal separately.
            return IsClosedToReporter(string.IsNullOrEmpty(r.Status) ? (r.Resolved ? StatusHandled : StatusOpen) : r.Status);
        }

        // Rows without a type are player reports.
        public static string NormalisedType(ReportInfo r)
        {
            return string.IsNullOrEmpty(r.Type) ? TypePlayer : r.Type;
        }

        public static bool IsPlayerReport(ReportInfo r)
        {
            return NormalisedType(r) == TypePlayer;
        }

        public static bool IsReplayReport(ReportInfo r)
        {
            return NormalisedType(r) == TypeReplay;
        }

        public static bool IsFeedback(ReportInfo r)
        {
            return NormalisedType(r) == TypeFeedback;
        }

        public static bool IsAppeal(ReportInfo r)
        {
            var t = NormalisedType(r);
            return t == TypeBanAppeal || t == TypeFeaturedAppeal;
        }

        public static bool IsWorkshopRequest(ReportInfo r)
        {
            return NormalisedType(r) == TypeWorkshopRequest;
        }

        // A reporter reply reopens the report only when it is not archived and is waiting on them.
        public static bool ShouldReopenOnReporterReply(ReportInfo r)
        {
            if (r.IsArchived) return false;
            return r.Status == StatusInformationRequested;
        }

        public static bool AdminToDo(ReportInfo r)
        {
            return NeedsAction(r);
        }

        // The moment the current request was made, 0 when there is none to find. Walks the record from the newest
        // comment down, because the answer is the most recent question rather than the first one ever asked.
        public static long LastInfoRequestMs(ReportInfo r)
        {
            if (r.Actions == null) return 0;
            // Newest first, so a later request supersedes an earlier one. Returns 0 when no admin
            // comment carries the tag.
            for (var a = r.Actions.Count - 1; a >= 0; a--)
            {
                var act = r.Actions[a];
                if (ReportActionAuthor.KindOf(act) != ReportActionKind.Admin) continue;
                var txt = act.ActionComment ?? "";
                // The check is case sensitive and only at the start; a tag later in the comment
                // does not count.
                if (txt.StartsWith(InfoRequestedTag)) return act.Date;
            }
            return 0;
        }

        // When a report still waiting on the reporter runs out of time for a reply, or 0 when the
        // report is not waiting on anyone (or has not been asked yet).
        public static long InfoReplyDueMs(ReportInfo r)
        {
            if (!AwaitingReporter(r)) return 0;
            var asked = LastInfoRequestMs(r);
            if (asked <= 0) return 0;
            // Example: a request at 1,000,000 ms is due at 1,000,000 + 259,200,000 = 260,200,000
            // ms.
            return asked + (long)InfoReplyWindow.TotalMilliseconds;
        }

        // The admin request and the reporter follow-ups that answer it, the follow-ups oldest first.
        //
        // Walks the record from the bottom: the trailing run of reporter follow-ups counts only when the admin
        // comment directly above it carries the info request tag. Any other kind of action, an empty run, or an
        // admin comment without the tag yields nothing.
        public static (ReportInfoActionRecord comment, List<ReportInfoActionRecord> followUps)? NewInfoFromReporter(ReportInfo r)
        {
            if (r.Actions == null || r.Actions.Count == 0) return null;
            // Dismissed reports are excluded as well as the closed ones, so no answer is surfaced
            // on them.
            if (IsClosedToReporter(r) || r.Status == StatusDismissed) return null;

            var followUps = new List<ReportInfoActionRecord>();
            for (var a = r.Actions.Count - 1; a >= 0; a--)
            {
                var act = r.Actions[a];
                var actBy = ReportActionAuthor.KindOf(act);

                if (actBy == ReportActionKind.ReporterFollowUp)
                {
                    // Inserted at the front because the walk runs newest first; this keeps the
                    // follow-ups oldest first.
                    followUps.Insert(0, act);
                    continue;
                }

                // Any action of another kind between the request and the replies breaks the link.
                if (actBy != ReportActionKind.Admin) return null;
                // A tagged request with no replies below it is not new information.
                if (followUps.Count == 0) return null;

                // An answer belongs to the question above it only when that question carries the tag.
                var txt = act.ActionComment ?? "";
                if (!txt.StartsWith(InfoRequestedTag)) return null;

                return (act, followUps);
            }
            return null;
        }
    }
}
