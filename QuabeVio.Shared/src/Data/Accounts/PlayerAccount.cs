/*
 * Holds one player's stored account as a mutable struct and derives from it the rank, badges,
 * access rights and public views that callers ask for. The permission checks build on each other:
 * GetAdminRank runs an ordered chain of list and flag tests, and the badge and news-authoring
 * checks then compare that rank by AdminRank enum order. Updates go through With methods that copy
 * the struct and change one or two fields. The copy is shallow, so the old and new values share
 * their lists. PublicInfo and StatusInfo turn the account into the shareable
 * PlayerAccountPublicInfo, and AuthInfo turns it into the uuid and password pair.
 */
using System;
using System.Collections.Generic;
using QuabeVio.Shared.Data.Socials;
using Newtonsoft.Json;

namespace QuabeVio.Shared.Data.Accounts;

public struct PlayerAccount
{
    public string DisplayName;
    public string LastDisplayName;
    /// <summary>
    /// Unix ms of the last rename, stamped by WithNewDisplayName. The parameterless constructor
    /// sets it to -1, and the long constructor takes it from the caller.
    /// </summary>
    public long DisplayNameChanged;
    public bool HasAvatar;
    public string Uuid;
    public string Email;
    public string Password;
    public string Country;
    public string TwitchChannel;
    /// <summary>
    /// GetBadges adds the twitch badge only when this is true and TwitchChannel is non-empty. Both
    /// constructors start it false, and WithNewTwitchChannel does not change it.
    /// </summary>
    public bool TwitchChannelVerified;
    public string AboutMe;
    public string DiscordHandle;
    public List<string> FavoriteGames;   // game keys the account likes
    public string StreamingGame;          // game key currently being streamed (empty = not set)
    public long RegistrationDate;
    /// <summary>
    /// Unix ms. IsSuspendedRightNow is true only while this lies strictly after the current time,
    /// so the -1 default means not suspended.
    /// </summary>
    public long SuspendedUntil;
    public string SuspendedFor;

    // Play-suspension timeout.
    public int TimeoutStrikes;
    public long TimeoutUntil;             // unix-ms; past = not timed out

    public int HostPriority;

    public List<string> ArenaEditPermissions;       // arenas this account may edit. ["*"] = all arenas.
    public List<string> ArenaSettingsPermissions;   // arenas this account may edit the settings of.
    public List<string> AppEditPermissions;         // projects this account may edit.
    public bool IsTester;
    public bool IsAltImmune;
    /// <summary>
    /// GetBadges appends these as they are, after the derived badges, and does not remove
    /// duplicates.
    /// </summary>
    public List<string> SpecialBadges;

    public PlayerAccountSystemPermissions SystemPermissions;
    public PlayerAccountSettings Settings;
    /// <summary>
    /// WithoutLogicRecords gives the copy a new empty list and leaves the original's records
    /// intact.
    /// </summary>
    public List<PlayerAccountLoginRecord> LoginRecords;
    public List<PlayerAccountPenaltyRecord> PenaltyRecords;

    public List<string> Friends;
    public List<string> OutgoingFriendRequests;
    public List<string> IncommingFriendRequests;
    public List<string> Blocking;

    public long DeletionRequestedAtMs;
    public long AnonymisedAtMs;
    public string DeletionRequestedBy;

    // The terms version this account has agreed to.
    public string TermsVersionAccepted;
    // Unix-ms when the account agreed.
    public long TermsAcceptedAtMs;

    /// <summary>The owner account's uuid.</summary>
    public const string OwnerUuid = "8d123b92-44ca-41cd-a895-0b3901f57ae8";

    /// <summary>
    /// Each read builds a new account through the parameterless constructor. RegistrationDate is
    /// therefore the time of the read, and no lists are shared between reads.
    /// </summary>
    public static PlayerAccount Empty
    {
        get { return new PlayerAccount(); }
    }

    /// <summary>
    /// Takes most of the state from the caller and resets the rest. The verification, tester and
    /// alt-immune flags become false; the profile text, favourites, streaming game and
    /// friend-request lists become empty; the deletion and terms fields are cleared. List arguments
    /// are stored by reference and may be null. Only arenaSettingsPermissions is replaced with an
    /// empty list when it is null.
    /// </summary>
    public PlayerAccount(string displayName, string lastDisplayName, long displayNameChanged, bool hasAvatar, string uuid, string email, string password, string country, string twitchChannel, long registrationDate, long suspendedUntil, string suspendedFor, int timeoutStrikes, long timeoutUntil, int hostPriority, List<string> arenaEditPermissions, List<string> appEditPermissions, List<string> specialBadges, PlayerAccountSystemPermissions systemPermissions, PlayerAccountSettings settings, List<PlayerAccountLoginRecord> loginRecords, List<PlayerAccountPenaltyRecord> penaltyRecords, List<string> friends, List<string> blocking, List<string> arenaSettingsPermissions = null)
    {
        DisplayName = displayName;
        LastDisplayName = lastDisplayName;
        DisplayNameChanged = displayNameChanged;
        HasAvatar = hasAvatar;
        Uuid = uuid;
        Email = email;
        Password = password;
        Country = country;
        TwitchChannel = twitchChannel;
        TwitchChannelVerified = false;
        AboutMe = "";
        DiscordHandle = "";
        FavoriteGames = new List<string>();
        StreamingGame = "";
        RegistrationDate = registrationDate;
        SuspendedUntil = suspendedUntil;
        SuspendedFor = suspendedFor;
        TimeoutStrikes = timeoutStrikes;
        TimeoutUntil = timeoutUntil;
        HostPriority = hostPriority;
        ArenaEditPermissions = arenaEditPermissions;
        ArenaSettingsPermissions = arenaSettingsPermissions ?? new List<string>();
        AppEditPermissions = appEditPermissions;
        IsTester = false;
        IsAltImmune = false;
        SpecialBadges = specialBadges;
        SystemPermissions = systemPermissions;
        Settings = settings;
        LoginRecords = loginRecords;
        PenaltyRecords = penaltyRecords;
        Friends = friends;
        OutgoingFriendRequests = new List<string>();
        IncommingFriendRequests = new List<string>();
        Blocking = blocking;
        DeletionRequestedAtMs = 0L;
        AnonymisedAtMs = 0L;
        DeletionRequestedBy = "";
        TermsVersionAccepted = "";
        TermsAcceptedAtMs = 0L;
    }

    /// <summary>
    /// Gives every string an empty value and every list a fresh instance, so the member methods can
    /// call Contains and Count without null checks. The -1 timestamps make the suspension and
    /// timeout checks false, and RegistrationDate is the moment of construction.
    /// </summary>
    public PlayerAccount()
    {
        DisplayName = "";
        LastDisplayName = "";
        DisplayNameChanged = -1L;
        HasAvatar = false;
        Uuid = "";
        Email = "";
        Password = "";
        Country = "";
        TwitchChannel = "";
        TwitchChannelVerified = false;
        AboutMe = "";
        DiscordHandle = "";
        FavoriteGames = new List<string>();
        StreamingGame = "";
        RegistrationDate = new DateTimeOffset(DateTime.Now).ToUnixTimeMilliseconds();
        SuspendedUntil = -1L;
        SuspendedFor = "";
        TimeoutStrikes = 0;
        TimeoutUntil = -1L;
        HostPriority = 0;
        ArenaEditPermissions = new List<string>();
        ArenaSettingsPermissions = new List<string>();
        AppEditPermissions = new List<string>();
        IsTester = false;
        IsAltImmune = false;
        SpecialBadges = new List<string>();
        SystemPermissions = new PlayerAccountSystemPermissions();
        Settings = new PlayerAccountSettings();
        LoginRecords = new List<PlayerAccountLoginRecord>();
        PenaltyRecords = new List<PlayerAccountPenaltyRecord>();
        Friends = new List<string>();
        OutgoingFriendRequests = new List<string>();
        IncommingFriendRequests = new List<string>();
        Blocking = new List<string>();
        DeletionRequestedAtMs = 0L;
        AnonymisedAtMs = 0L;
        DeletionRequestedBy = "";
        TermsVersionAccepted = "";
        TermsAcceptedAtMs = 0L;
    }

    /// <summary>
    /// Ordinal, case-sensitive comparison of Uuid with OwnerUuid.
    /// </summary>
    public bool IsOwnerAccount => Uuid == OwnerUuid;

    /// <summary>Effective per-arena settings scope: the explicit settings grant, followed by
    /// every arena the account may already fully edit.</summary>
    public List<string> ArenaSettingsScope()
    {
        // Returns only the explicit settings grant. A null field yields a fresh empty list, which
        // is not stored back.
        return ArenaSettingsPermissions ?? new List<string>();
    }
    /// <summary>
    /// Merges ArenaEditPermissions with the settings grant, keeping the edit list first and adding
    /// each settings arena only once. Example: edit [a, b] and settings [b, c] give [a, b, c].
    /// Duplicates already inside ArenaEditPermissions are kept.
    /// </summary>
    public List<string> ArenaSettingsEditableScope()
    {
        var scope = new List<string>(ArenaEditPermissions);
        foreach (string arena in ArenaSettingsScope())
        {
            if (!scope.Contains(arena))
                scope.Add(arena);
        }
        return scope;
    }

    /// <summary>
    /// True with the ApproveTournaments flag or for any organizer, so the organizer grant always
    /// implies review.
    /// </summary>
    public bool MayReviewTournaments() =>
        SystemPermissions.ApproveTournaments || MayOrganizeTournaments();

    public bool MayOrganizeTournaments() =>
        SystemPermissions.OrganizeTournaments;

    /// <summary>
    /// The review right alone is not enough. The account also needs EditAccounts, the organizer
    /// grant, or at least one editable arena. Example: ApproveTournaments set, an empty
    /// ArenaEditPermissions and no other flags returns false.
    /// </summary>
    public bool HasAnyTournamentReviewScope()
    {
        if (!MayReviewTournaments())
            return false;
        if (SystemPermissions.EditAccounts)
            return true;
        if (MayOrganizeTournaments())
            return true;
        return ArenaEditPermissions != null && ArenaEditPermissions.Count > 0;
    }

    /// <summary>
    /// Both EditAccounts and EditReports are required; either one alone returns false.
    /// </summary>
    public bool MayReviewWorkshopRequests() =>
        SystemPermissions.EditAccounts && SystemPermissions.EditReports;

    /// <summary>
    /// The first matching test wins. An account holding ["*"] is GeneralAdmin even if it also has
    /// app or system rights. An account whose only grant is EditReplays still reaches ArenaAdmin
    /// once all the list checks fail. Example: empty arena lists with AppEditPermissions [x] give
    /// PatchOwner.
    /// </summary>
    public AdminRank GetAdminRank()
    {
        // Order = strongest signal first.
        if (IsOwnerAccount)
            return AdminRank.Owner;
        if (ArenaEditPermissions.Contains("*"))
            return AdminRank.GeneralAdmin; // every arena
        if (ArenaEditPermissions.Count > 0)
            return AdminRank.ArenaAdmin;
        if (ArenaSettingsScope().Count > 0)
            return AdminRank.ArenaAdminPartial; // settings-only, no editing
        if (AppEditPermissions.Count > 0)
            return AdminRank.PatchOwner;
        if (SystemPermissions.EditAccounts || SystemPermissions.EditReplays || SystemPermissions.EditReports)
            return AdminRank.ArenaAdmin;
        return AdminRank.Player;
    }

    /// <summary>
    /// Builds the badges in a fixed order: the rank badge when AdminRanks.BadgeFor returns a
    /// non-empty value, then event_organizer, then twitch, then the special badges. The organizer
    /// test compares AdminRank values, so it depends on the enum's order.
    /// </summary>
    public List<string> GetBadges()
    {
        var badges = new List<string>();
        string rankBadge = AdminRanks.BadgeFor(GetAdminRank());
        if (!string.IsNullOrEmpty(rankBadge))
            badges.Add(rankBadge);
        // Tournament organizer badge, skipped for general admins and above.
        if (MayOrganizeTournaments() && GetAdminRank() < AdminRank.GeneralAdmin)
            badges.Add("event_organizer");
        bool hasTwitch = !string.IsNullOrEmpty(TwitchChannel) && TwitchChannelVerified;
        if (hasTwitch)
            badges.Add("twitch");
        badges.AddRange(SpecialBadges);
        return badges;
    }

    /// <summary>
    /// Only the five edit flags and the three grant lists count. WorkshopAccess, WorkshopAdmin,
    /// ViewStats, EditCampaigns and the tournament and chat-log flags do not grant access on their
    /// own.
    /// </summary>
    public bool HasPermissionsForMissionControl()
    {
        if (SystemPermissions.EditAccounts || SystemPermissions.EditReplays || SystemPermissions.EditIssues
            || SystemPermissions.EditReports || SystemPermissions.EditServers)
            return true;
        if (ArenaEditPermissions.Count > 0)
            return true;
        if (ArenaSettingsScope().Count > 0)
            return true;
        if (AppEditPermissions.Count > 0)
            return true;
        return false;
    }

    /// <summary>
    /// Testers get this access without any admin grant.
    /// </summary>
    public bool HasDevAndMaintenanceAccess()
    {
        return HasPermissionsForMissionControl() || IsTester;
    }

    /// <summary>Workshop admins and the owner may manage every mod-news post.</summary>
    public bool CanManageAllModNews() =>
        SystemPermissions.WorkshopAdmin || IsOwnerAccount;

    /// <summary>
    /// Any one of workshop access, workshop admin or owner status is enough.
    /// </summary>
    public bool CanAuthorModNews() =>
        SystemPermissions.WorkshopAccess || CanManageAllModNews();

    /// <summary>
    /// Compares the enum values as ints, so every rank ordered at or above PatchOwner qualifies.
    /// </summary>
    public bool CanAuthorPatchNews() => (int)GetAdminRank() >= (int)AdminRank.PatchOwner;

    /// <summary>
    /// Same comparison against GeneralAdmin, so a PatchOwner or ArenaAdmin passes only if its enum
    /// value is not below GeneralAdmin.
    /// </summary>
    public bool CanAuthorSiteNews() => (int)GetAdminRank() >= (int)AdminRank.GeneralAdmin;

    public bool CanAuthorEventNews() => MayOrganizeTournaments();

    /// <summary>
    /// Mod news is not part of this check; it is handled by CanAuthorModNews.
    /// </summary>
    public bool CanReachNewsAuthoring() =>
        CanAuthorPatchNews() || CanAuthorSiteNews() || CanAuthorEventNews();

    /// <summary>Whether this account may author a news post of the given type; an event
    /// organizer may only author posts without a stored author or their own.</summary>
    public bool MayAuthorNewsPost(string type, string storedAuthorUuid)
    {
        // A null or empty type is treated as "news", which then goes through the site-news and
        // organizer checks.
        type = string.IsNullOrEmpty(type) ? "news" : type;
        // This method refuses mod_news for every account, the owner included. All type tests
        // ignore case.
        if (string.Equals(type, "mod_news", StringComparison.OrdinalIgnoreCase))
            return false;
        if (string.Equals(type, "patch_notes", StringComparison.OrdinalIgnoreCase))
            return CanAuthorPatchNews();
        // Site-news authors may write every remaining type, whoever the stored author is.
        if (CanAuthorSiteNews())
            return true;
        if (!CanAuthorEventNews())
            return false;
        // An organizer may write a post with no stored author, or one whose author matches its own
        // Uuid ignoring case. Example: an organizer, type "news", with another account's uuid
        // stored gets false.
        return storedAuthorUuid == null
               || string.Equals(storedAuthorUuid, Uuid, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Copies the identity and derived badges into the public view. The initializer fills the
    /// profile extras, replacing null strings with empty ones and null lists with new ones.
    /// Non-null lists such as PinnedBadges and FavoriteGames are passed by reference, so the view
    /// shares them with the account. The donor, clan and YouTube fields keep the view's defaults.
    /// </summary>
    public PlayerAccountPublicInfo PublicInfo()
    {
        return new PlayerAccountPublicInfo(DisplayName, LastDisplayName, HasAvatar, Uuid, Country, TwitchChannel, GetBadges())
        {
            PinnedBadges = Settings.PinnedBadges ?? new List<string>(),
            NameRowMode = Settings.NameRowMode,
            AboutMe = AboutMe ?? "",
            DiscordHandle = DiscordHandle ?? "",
            FavoriteGames = FavoriteGames ?? new List<string>(),
            StreamingGame = StreamingGame ?? "",
            TwitchChannelVerified = TwitchChannelVerified,
        };
    }

    /// <summary>
    /// Wraps PublicInfo with the presence values from the caller. Apart from the public view,
    /// nothing here comes from account state.
    /// </summary>
    public PlayerSocialStatus StatusInfo(string status, string curentArena, string curentParty, bool partyPlayAgainst, bool isLive, bool friends, bool blocked, bool blocking)
    {
        PlayerAccountPublicInfo publicInfo = PublicInfo();
        return new PlayerSocialStatus(publicInfo, status, curentArena, curentParty, partyPlayAgainst, isLive, friends, blocked, blocking);
    }

    /// <summary>
    /// Pairs Uuid with the stored Password exactly as held.
    /// </summary>
    public PlayerAuthenticationInfo AuthInfo()
    {
        return new PlayerAuthenticationInfo(Uuid, Password);
    }

    /// <summary>
    /// Each With method copies the struct with var copy = this and changes only the copy. The
    /// original stays as it was, but lists are shared between the two.
    /// </summary>
    public PlayerAccount WithAvatar()
    {
        var copy = this;
        copy.HasAvatar = true;
        return copy;
    }

    public PlayerAccount WithNewPassword(string newPassword)
    {
        var copy = this;
        copy.Password = newPassword;
        return copy;
    }

    public PlayerAccount WithNewSuspendedStatus(long suspendedUntil, string suspendedFor)
    {
        var copy = this;
        copy.SuspendedUntil = suspendedUntil;
        copy.SuspendedFor = suspendedFor;
        return copy;
    }

    public PlayerAccount WithNewTimeoutStatus(int timeoutStrikes, long timeoutUntil)
    {
        var copy = this;
        copy.TimeoutStrikes = timeoutStrikes;
        copy.TimeoutUntil = timeoutUntil;
        return copy;
    }

    public PlayerAccount WithNewSettings(PlayerAccountSettings newSettings)
    {
        var copy = this;
        copy.Settings = newSettings;
        return copy;
    }

    /// <summary>
    /// Moves the current name into LastDisplayName before overwriting it, so only one previous name
    /// is kept. DisplayNameChanged is stamped with the current time in unix ms.
    /// </summary>
    public PlayerAccount WithNewDisplayName(string newDisplayName)
    {
        var copy = this;
        copy.LastDisplayName = copy.DisplayName;
        copy.DisplayName = newDisplayName;
        copy.DisplayNameChanged = new DateTimeOffset(DateTime.Now).ToUnixTimeMilliseconds();
        return copy;
    }

    public PlayerAccount WithNewCountry(string newCountry)
    {
        var copy = this;
        copy.Country = newCountry;
        return copy;
    }

    public PlayerAccount WithNewTwitchChannel(string newTwitchChannel)
    {
        var copy = this;
        copy.TwitchChannel = newTwitchChannel;
        return copy;
    }

    public PlayerAccount WithNewAboutMe(string newAboutMe)
    {
        var copy = this;
        copy.AboutMe = newAboutMe;
        return copy;
    }

    public PlayerAccount WithNewDiscordHandle(string newDiscordHandle)
    {
        var copy = this;
        copy.DiscordHandle = newDiscordHandle;
        return copy;
    }

    /// <summary>
    /// Stores the given list reference. Null is kept here, although PublicInfo replaces it with an
    /// empty list.
    /// </summary>
    public PlayerAccount WithNewFavoriteGames(List<string> newFavoriteGames)
    {
        var copy = this;
        copy.FavoriteGames = newFavoriteGames;
        return copy;
    }

    public PlayerAccount WithNewStreamingGame(string newStreamingGame)
    {
        var copy = this;
        copy.StreamingGame = newStreamingGame;
        return copy;
    }

    public PlayerAccount WithNewHostPriority(int newHostPriority)
    {
        var copy = this;
        copy.HostPriority = newHostPriority;
        return copy;
    }

    public PlayerAccount WithoutLogicRecords()
    {
        var copy = this;
        copy.LoginRecords = new List<PlayerAccountLoginRecord>();
        return copy;
    }

    /// <summary>
    /// Only a time strictly after now counts, so a value equal to the current millisecond is
    /// already lifted. Converting the local DateTime through DateTimeOffset yields standard unix
    /// ms.
    /// </summary>
    public bool IsSuspendedRightNow()
    {
        return SuspendedUntil > new DateTimeOffset(DateTime.Now).ToUnixTimeMilliseconds();
    }

    /// <summary>
    /// This and the three membership checks below test exact, case-sensitive strings against the
    /// stored uuid lists.
    /// </summary>
    public bool IsFriendsWith(string accountGuid)
    {
        return Friends.Contains(accountGuid);
    }

    public bool HasOutgoingFriendRequestTo(string accountGuid)
    {
        return OutgoingFriendRequests.Contains(accountGuid);
    }

    public bool HasIncommingFriendRequestFrom(string accountGuid)
    {
        return IncommingFriendRequests.Contains(accountGuid);
    }

    public bool IsBlocking(string accountGuid)
    {
        return Blocking.Contains(accountGuid);
    }

    /// <summary>
    /// Strict comparison, so a TimeoutUntil equal to the current millisecond counts as expired.
    /// </summary>
    public bool IsTimeoutActive()
    {
        return TimeoutUntil > new DateTimeOffset(DateTime.Now).ToUnixTimeMilliseconds();
    }
}
