namespace QuabeVio.Shared.Networking;

/// <summary>
/// The two directions reuse the same numbers, so read every number together with its direction.
/// </summary>
public static class WireMessages
{
    // Message number spaces, fully independent per direction:
    //
    // ClientToServer — all client->server message-number constants.
    //
    // ServerToClient — all server->client message-number constants.
    public static class ClientToServer
    {
        /// <summary>
        /// Each number is the message type on the wire. Old clients rely on them, so never renumber
        /// a message.
        /// </summary>
        public const int Authenticate = 0;
        public const int RefreshSocialStatus = 1;
        /// <summary>
        /// Number 2 is not used in this direction; number 6 is also missing.
        /// </summary>
        public const int JoinArena = 3;
        public const int LeaveArena = 4;
        public const int LeaveSession = 5;
        /// <summary>
        /// Number 7 is GetLadder here, but in ServerToClient 7 means YouWereKicked.
        /// </summary>
        public const int GetLadder = 7;
        public const int SearchReplays = 8;
        public const int RemoteLog = 9;
        public const int SendDirectMessage = 10;
        public const int UpdateSettings = 11;
        public const int UpdateDisplayName = 12;
        public const int GetPlayerRanks = 13;
        public const int UpdateCountry = 14;
        public const int SendArenaChatMessage = 15;
        public const int CreateParty = 16;
        public const int LeaveParty = 17;
        public const int SetPartyPlayAgainst = 18;
        public const int SendPartyChatMessage = 19;
        public const int KickFromParty = 20;
        public const int LikeReplay = 21;
        public const int CommentOnReplay = 22;
        // Legacy reporting flags — superseded by ReportPlayer/ReportReplay.
        // Still handled for backward compatibility with older clients.
        public const int ReportPlayerLegacy = 23;
        public const int ReportReplayLegacy = 24;
        public const int UpdateTwitchChannel = 25;
        public const int SetHasAvatar = 26;
        public const int JoinLiveReplay = 27;
        public const int LeaveLiveReplay = 28;
        public const int LiveReplayHeartbeat = 29;
        public const int EndLiveReplay = 30;
        public const int ReportPlayer = 31;
        public const int ReportReplay = 32;
        public const int ClaimReplayWinner = 33;
        public const int GetMyReports = 34;
        public const int GetMyReplays = 35;
        public const int GetMyAdminMessages = 36;
        public const int AckAdminMessage = 37;
        public const int ReplyToAdminMessage = 38;
        public const int SetMemberHostEligibility = 39;
        public const int ReplyOnMyReport = 40;
        public const int RetractMyReport = 41;
        public const int SetAfk = 42;
        /// <summary>
        /// Relayed party games depend on each member's own UDP address.
        /// </summary>
        public const int SetPartyRelayAddress = 43; // advertise this member's own UDP leg for relayed party games
        public const int SendCrossArenaInvite = 44; // invite a player in a different arena
        /// <summary>
        /// A bool carries accept or decline, so one number covers both answers.
        /// </summary>
        public const int AcceptInvite = 45; // answer a pending invite with a bool (accept/decline)
        /// <summary>
        /// Retired numbers stay reserved so that old clients are not misread.
        /// </summary>
        public const int DeclineInvite = 46; // unused — keeps its number so it is never reused
        public const int UpdateAboutMe = 47; // optional free-text "about me" blurb
        public const int UpdateDiscordHandle = 48; // optional self-declared Discord handle
        /// <summary>
        /// The limit of 5 comes from the description of this message.
        /// </summary>
        public const int UpdateFavoriteGames = 49; // up to 5 favorite games
        public const int SubmitFeedback = 50; // single bounded free-text message
        public const int SetStreamingGame = 51; // one of a fixed list of games
        public const int GetArenaGamemodes = 52; // fetch an arena's gamemodes
        /// <summary>
        /// This handles an answer sent after the invite has timed out, separately from
        /// AcceptInvite.
        /// </summary>
        public const int AcceptInviteLate = 53; // answer a pending invite after it timed out
        public const int SubmitDonorApplicationTwitch = 54; // apply for donor status through Twitch
        public const int RequestTwitchOAuth = 55; // start linking a Twitch account
        public const int EditReplayComment = 56; // edit this account's own comment on a replay
        public const int DeleteReplayComment = 57; // delete this account's own comment on a replay
        public const int RequestYouTubeOAuth = 58; // start linking a YouTube account
        public const int SetReplayCastUrl = 59; // attach/clear a video URL on a replay
        public const int GetLiveReplayViewerCount = 60; // viewer count of an in-progress live replay
        public const int SetPartyMatchingMode = 61; // party matching preferences
        public const int RequestDiscordLinkOAuth = 62; // start linking a Discord account
        public const int SetPartyObserver = 63; // per-party observer toggle
        public const int ReportNetworkStats = 64; // per-member network diagnostics during party games
        public const int GetNextSurvey = 65; // fetch the next survey
        public const int RespondToSurvey = 66; // submit a survey response
        public const int SetSurveyOptOut = 67; // per-account opt-out of all surveys
        public const int AcknowledgeSmurfWarning = 68; // dismiss a smurf-suspicion warning
        public const int SetPartyMembersCanInvite = 69; // per-party 'allow members to invite' toggle
        public const int LikeReplayComment = 70; // like/unlike a replay comment
        public const int GetMyBlockNotes = 71; // fetch this account's own block notes
        public const int GetOfflineMessages = 72; // fetch this account's offline DM inbox
        public const int ClearMessageInbox = 73; // clear this account's offline DM inbox
        /// <summary>
        /// Reports how the previous session ended when the new one starts.
        /// </summary>
        public const int PreviousSessionExit = 74; // note a clean prior-process shutdown
        public const int SetPartyListed = 75; // host toggles whether their party is listed
        public const int TransferPartyLeader = 76; // host hands leadership to another member
        /// <summary>
        /// Number 77 is the highest in use; the next new message takes 78.
        /// </summary>
        public const int TenPlayersSwitch = 77; // party's ten-players game mode
    }

    // Server->client message numbers, fully independent of ClientToServer above.
    public static class ServerToClient
    {
        /// <summary>server->client: arena join confirmation</summary>
        public const int LoadArena = 1;

        /// <summary>server->client: arena leave confirmation</summary>
        public const int UnloadArena = 2;

        /// <summary>server->client: lobby entry success</summary>
        public const int LoadSession = 3;

        /// <summary>server->client: session leave confirmation</summary>
        public const int UnloadSession = 4;

        /// <summary>server->client: arena preview list</summary>
        public const int LoadArenaPreviews = 5;

        /// <summary>server->client: arena player counts</summary>
        public const int UpdateArenasStatus = 6;

        /// <summary>server->client: removal notice</summary>
        public const int YouWereKicked = 7;

        /// <summary>server->client: generic popup text</summary>
        public const int BroadcastMessage = 8;

        /// <summary>server->client: social-status relay</summary>
        public const int UpdateSocialStatus = 9;

        /// <summary>server->client: inbound direct message</summary>
        public const int DirectMessageReceived = 10;

        /// <summary>server->client: arena-wide chat</summary>
        public const int ArenaGlobalMessageReceived = 11;

        /// <summary>server->client: party create/roster broadcast</summary>
        public const int LoadParty = 12;

        /// <summary>server->client: party left or disbanded</summary>
        public const int UnloadParty = 13;

        /// <summary>Timeout strike count</summary>
        public const int TimeoutStrike = 14;

        /// <summary>Search-timeout strike count</summary>
        public const int SearchTimeout = 15;

        /// <summary>server->client: party chat message</summary>
        public const int PartyMessageReceived = 17;

        /// <summary>Server stamps its own send time; client computes round-trip latency
        /// locally from its own clock.</summary>
        public const int RelayLatencyProbe = 18;

        /// <summary>server->client: live replay data</summary>
        public const int LiveReplayChunkReceived = 19;

        /// <summary>server->client: a new admin/mod reply or resolution is available</summary>
        public const int AdminMessageWakeup = 20;

        /// <summary>server->client: cross-arena party invite</summary>
        public const int InviteReceived = 21;

        /// <summary>server->client: relay a recipient's accept/decline back to the sender</summary>
        public const int InviteResponseReceived = 22;

        /// <summary>server->client: a player just went live on Twitch</summary>
        public const int TwitchLiveBroadcast = 23;

        /// <summary>server->client: someone in the same session left before the match
        /// could continue as expected.</summary>
        public const int MatchAbortedWarning = 24;

        /// <summary>server->client: Twitch verification state changed</summary>
        public const int TwitchVerificationChanged = 25;

        /// <summary>server->client: a featured streamer went live</summary>
        public const int FeaturedStreamerLive = 26;

        /// <summary>server->client: YouTube verification state changed</summary>
        public const int YouTubeVerificationChanged = 27;

        /// <summary>server->client: system configuration changed</summary>
        public const int SystemConfigUpdated = 28;

        /// <summary>server->client: tournament match message</summary>
        public const int TournamentMatchMessage = 29;

        /// <summary>server->client: tournament summon</summary>
        public const int TournamentSummonReceived = 30;

        /// <summary>server->client: Discord link state changed</summary>
        public const int DiscordLinkChanged = 31;

        /// <summary>server->client: notification</summary>
        public const int NotificationReceived = 32;

        /// <summary>server->client: a tournament draw was revealed</summary>
        public const int TournamentDrawRevealed = 33;

        /// <summary>server->client: clan event</summary>
        public const int ClanEvent = 34;

        /// <summary>server->client: XP events changed; clients refresh their full
        /// snapshot.</summary>
        public const int XpEventsChanged = 35;

        /// <summary>server->client: arena information was updated, so the connected arena's
        /// info refreshes in place without reconnecting. The payload carries the arena's id so
        /// a client on a different arena ignores it.</summary>
        public const int ArenaInfoUpdated = 36;

        /// <summary>server->client: a seasonal theme began or ended</summary>
        public const int SeasonalThemeChanged = 37;

        /// <summary>server->client: the player was suspended from the arena</summary>
        public const int SuspendedFromArena = 38;
    }
}
