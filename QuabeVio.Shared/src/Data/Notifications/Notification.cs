/*
 * Inbox notifications whose title and body can be rebuilt in the reader's language. Resolve looks
 * up a catalog key through Localization.Loc.T, first translating any argument whose name ends in
 * Key. It falls back to the stored English text on an empty key, a missing translation or any
 * exception. NotificationType lists the type strings and marks which belong to a staff queue.
 * NotificationLink builds link strings, mostly a section name optionally followed by a colon, an
 * id and a slash-separated sub part.
 */
using Newtonsoft.Json;

namespace QuabeVio.Shared.Data.Notifications;

public class Notification
{
    public string Id = "";
    public string UserUuid = "";
    public string Type = "";
    public string Title = "";
    public string Body = "";
    public string Link = "";
    public string DedupeKey = "";
    /// <summary>
    /// Starts at 1, so a new notification counts as one occurrence.
    /// </summary>
    public int Count = 1;
    public long CreatedAtMs;
    public long ReadAtMs;

    // Catalog keys and arguments used to rebuild the text in the reader's
    // own language; without a key the stored English text is used.
    public string TitleKey = "";
    public string BodyKey = "";
    public string ArgsJson = "";

    public string LocalisedTitle() => NotificationText.Resolve(TitleKey, ArgsJson, Title);
    public string LocalisedBody() => NotificationText.Resolve(BodyKey, ArgsJson, Body);
}

/// Rebuilds the text of a notification in the reader's language from its
/// catalog key and arguments, falling back to the stored English text.
public static class NotificationText
{
    /// The reader's text. An empty key, a failed lookup or an unknown key
    /// gives back the English fallback.
    public static string Resolve(string? key, string? argsJson, string? englishFallback)
    {
        if (string.IsNullOrEmpty(key))
        {
            return englishFallback ?? "";
        }

        try
        {
            // An empty argument string skips parsing and uses the key-only lookup; malformed JSON
            // throws and lands in the catch below, which returns the fallback.
            var args = string.IsNullOrEmpty(argsJson)
                ? null
                : JsonConvert.DeserializeObject<Dictionary<string, object?>>(argsJson);

            if (args != null)
            {
                // Runs before the lookup so the translated arguments are already in the dictionary
                // passed to T.
                TranslateArgs(args);
            }

            var text = args == null ? Localization.Loc.T(key) : Localization.Loc.T(key, args);

            // A result equal to the key is treated as a miss, like an empty one, and gives the
            // English fallback, or an empty string when the fallback is null.
            return string.IsNullOrEmpty(text) || text == key ? (englishFallback ?? "") : text;
        }
        catch
        {
            // Any failure while parsing or looking up gives the fallback instead of passing the
            // exception to the caller.
            return englishFallback ?? "";
        }
    }

    /// Arguments ending in <c>Key</c> are translated and stored under the bare
    /// name, joined with a matching <c>Note</c> argument when one is present.
    static void TranslateArgs(Dictionary<string, object?> args)
    {
        // Loops over a copy of the key list because the body adds entries to the dictionary; the
        // entries it adds are not in the copy, so they are never processed in turn.
        foreach (var key in new List<string>(args.Keys))
        {
            // Skips names without the Key suffix, and the name "Key" itself, which would leave an
            // empty base name.
            if (!key.EndsWith("Key", StringComparison.Ordinal) || key.Length <= 3)
            {
                continue;
            }

            // Example: an argument "reasonKey" whose value translates to "Cheating", with
            // "reasonNote" set to "x", stores "Cheating: x" under "reason"; without a note it
            // stores just "Cheating".
            var bare = key[..^3];
            var keyText = args[key]?.ToString() ?? "";
            if (keyText.Length == 0)
            {
                continue;
            }

            var translated = Localization.Loc.T(keyText);
            // A key that has no translation leaves the arguments as they were, so the base name is
            // neither added nor overwritten.
            if (string.IsNullOrEmpty(translated) || translated == keyText)
            {
                continue;
            }

            var note = args.TryGetValue(bare + "Note", out var n) ? n?.ToString() ?? "" : "";
            // Overwrites any argument already stored under the base name.
            args[bare] = note.Length > 0 ? translated + ": " + note : translated;
        }
    }
}

// The closed set of things that can put a row in a reader's inbox.
public static class NotificationType
{
    public const string ReplayComment = "replay_comment";
    public const string ReplayReply = "replay_reply";

    public const string ReplayMention = "replay_mention";
    public const string ReplayLike = "replay_like";
    public const string TourneyMatchReady = "tourney_match_ready";
    public const string TourneyOrganizer = "tourney_organizer";
    public const string TourneyInvite = "tourney_invite";
    public const string TourneySub = "tourney_sub";
    public const string TourneyLive = "tourney_live";
    public const string TourneyCast = "tourney_cast";
    public const string AdminMessage = "admin_message";
    public const string FriendRequest = "friend_request";
    public const string AchievementEarned = "achievement_earned";
    public const string MedalEarned = "medal_earned";
    public const string LadderReset = "ladder_reset";
    public const string FriendAccepted = "friend_accepted";
    public const string DirectMessage = "direct_message";
    public const string TourneyReview = "tourney_review";
    public const string TourneySchedule = "tourney_schedule";
    public const string TourneyAnnounce = "tourney_announce";
    public const string TourneyDeadline = "tourney_deadline";
    public const string ReportUpdate = "report_update";
    public const string Sanction = "sanction";

    public const string NewsComment = "news_comment";

    public const string Donation = "donation";
    public const string GiftReceived = "gift_received";

    public const string AppealFiled = "appeal_filed";
    public const string WorkshopRequestFiled = "workshop_request_filed";
    public const string WorkshopApprovalFiled = "workshop_approval_filed";
    public const string WorkshopApprovalDecided = "workshop_approval_decided";
    public const string PrizeClaimed = "prize_claimed";
    public const string NewsLike = "news_like";
    public const string ClanInvite = "clan_invite";
    public const string ClanRequest = "clan_request";
    public const string ClanUpdate = "clan_update";
    public const string ClanWar = "clan_war";
    public const string ClanWarInvite = "clan_war_invite";
    public const string ClanSeason = "clan_season";
    public const string ClanSupport = "clan_support";
    public const string ClanAnnouncement = "clan_announcement";
    public const string XpEvent = "xp_event";
    public const string Prize = "prize";
    public const string AccountName = "account_name";
    public const string EmailChange = "email_change";
    public const string EmailChangeRequested = "email_change_requested";
    public const string DonationClaimFiled = "donation_claim_filed";

    // Types that belong to a site staff queue.
    public static bool IsAdminQueue(string type) => type
        is AppealFiled
        or WorkshopRequestFiled
        or WorkshopApprovalFiled
        or PrizeClaimed
        or EmailChangeRequested
        or DonationClaimFiled;
}

// Where clicking a notification takes a reader.
public static class NotificationLink
{
    public const string Security = "security";
    public const string EmailChanges = "emailchanges";
    public const string DonationClaims = "donationclaims";
    public const string SupporterGift = "supporter:gift";
    public const string Clans = "clans";
    public const string Friends = "friends";
    public const string AdminMessage = "adminmessage";
    public const string Profile = "profile";
    public const string ProfileAchievements = "profile:achievements";
    public const string Ladder = "ladder";
    public const string Messages = "messages";
    public const string Prizes = "prizes";
    public const string Reports = "reports";
    public const string News = "news";
    public const string Appeals = "appeals";
    public const string WorkshopRequests = "workshoprequests";
    public const string WorkshopApprovals = "workshopapprovals";
    public const string EventPrizesAdmin = "eventprizes";
    /// <summary>
    /// The empty string stands for a notification that links nowhere.
    /// </summary>
    public const string None = "";

    /// <summary>
    /// Ids are concatenated as given, with no escaping, so the link's shape depends on the id's
    /// characters.
    /// </summary>
    public static string Clan(string clanId) => "clan:" + clanId;

    // a page inside a clan's dashboard
    public static string ClanSection(string clanId, string section) => "clan:" + clanId + "/" + section;

    public static string ClanWars(string arenaId) => "clanwars:" + arenaId;

    // one match size within an arena
    public static string ClanWarsSize(string arenaId, int size) => "clanwars:" + arenaId + "/" + size;

    public static string Replay(string replayId) => "replay:" + replayId;
    public static string Tournament(string tournamentId) => "tournament:" + tournamentId;

    public static string TournamentMatch(string tournamentId, string matchId) => "tournament:" + tournamentId + "/" + matchId;

    /// <summary>
    /// An empty id falls back to the achievements page itself, "profile:achievements".
    /// </summary>
    public static string Achievement(string achievementId)
        => string.IsNullOrEmpty(achievementId) ? ProfileAchievements : "profile:achievements/" + achievementId;

    public static string MessagesWith(string playerUuid) => "messages:" + playerUuid;
    public static string Prize(string prizeId) => "prizes:" + prizeId;
    public static string Report(string reportId) => "reports:" + reportId;
    public static string NewsPost(string postId) => "news:" + postId;
    /// <summary>
    /// Example: post "p1" and comment "c9" give "news:p1/c9".
    /// </summary>
    public static string NewsPostComment(string postId, string commentId) => "news:" + postId + "/" + commentId;
}
