using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using QuabeVio.Shared.Data.Accounts;

namespace QuabeVio.SharedUi.Elements;
/// <summary>The three player medal lines a badge can belong to, the quickmatch season, the tournament season, and clan wars.</summary>
public enum MedalTrack { QuickmatchSeason, Tournament, ClanWar }

/// <summary>Fills a row with badge icons, rebuilding the row each time. Role badges and the live indicator come first,
/// then the medals, pinned ones in the player's order and the automatic order filling the rest of the slots.
/// A Founder, Developer, Manager, Organizer, Event Organizer or Moderator badge goes to the admin group
/// (<c>adminHost</c>) when one is given.</summary>
public static class BadgeStrip
{
    public const string TournamentFirst = "tournament_1st";
    public const string TournamentSecond = "tournament_2nd";
    public const string TournamentThird = "tournament_3rd";
    public const string SeasonFirst = "qm_season_1st";
    public const string SeasonSecond = "qm_season_2nd";
    public const string SeasonThird = "qm_season_3rd";

    /// <summary>Medal slots on the row.</summary>
    public const int MedalSlots = 3;
    /// <summary>Extra medal slots.</summary>
    public const int DonorExtraSlots = 1;

    /// <summary>True for a medal badge, quickmatch season, tournament, or a clan war place. The row also carries
    /// role badges.</summary>
    public static bool IsMedal(string badge) => MedalOrder.IsMedal(badge);

    /// <summary>How many of this badge a player earned.</summary>
    public static int Count(IEnumerable<string> badges, string badge) => MedalOrder.Count(badges, badge);

    /// <summary>This player's best badge in one medal line, as (place, count).</summary>
    public static (int Place, int Count) Best(IEnumerable<string> badges, MedalTrack track)
        => MedalOrder.BestInTrack(
            badges,
            track == MedalTrack.ClanWar ? SpecialBadgeKinds.ClanWarByPlace
            : track == MedalTrack.Tournament ? SpecialBadgeKinds.TournamentByPlace
            : SpecialBadgeKinds.SeasonByPlace);

    /// <summary>The medals a player would show when nothing is pinned, in their automatic order.</summary>
    public static List<string> AutoMedalOrder(IEnumerable<string> badges) => MedalOrder.AutoMedalOrder(badges);

    /// <summary>Which medals a player shows, with pins in order then the auto list filling the rest up to the
    /// player's slot count.</summary>
    public static List<string> MedalsToShow(
        IEnumerable<string>? badges, IEnumerable<string>? pinned, int slots = MedalSlots)
        => MedalOrder.MedalsToShow(badges, pinned, slots);

    /// <summary>The hover text for a role badge.</summary>
    private static string RoleTooltip(string role) => role switch
    {
        "founder" => "Founder of the QuabeVio",
        "developer" => "Developer. Works on a patch or a mod",
        "manager" => "Manager. Runs the project day to day",
        "organizer" => "Organizer. Runs tournaments",
        "event_organizer" => "Event Organizer. Runs tournaments and events",
        "moderator" => "Moderator. Keeps an arena in order",
        "supporter" => "Supporter. Donated to keep the servers running",
        "twitch" => "Verified Twitch streamer",
        _ => ""
    };

    /// <param name="pinned">The badges the player pinned, in their own order. Null uses the automatic order for every slot.</param>
    /// <param name="adminHost">When set, the admin role badges go here instead of <paramref name="host"/>.</param>
    /// <param name="leading">An element placed before the badges.</param>
    public static void Populate(Panel host, IEnumerable<string>? badges, double size,
        UIElement? leading = null, IEnumerable<string>? pinned = null, Panel? adminHost = null)
    {
        // Both hosts are emptied first so that each call rebuilds the row from scratch rather than
        // appending to an earlier one.
        host.Children.Clear();
        adminHost?.Children.Clear();
        if (leading != null) host.Children.Add(leading);
        // With null badges only the leading element stays, and no role, live or medal icons are
        // drawn.
        if (badges == null) return;
        // The badges are copied once so the list is walked a single time, then reused for every
        // role check and medal count.
        var all = new List<string>(badges);
        // A little space between the icons.
        var space = new Thickness(0, 0, 2, 0);
        // Roles and the live marker go before the medals, so the medals always sit at the end of
        // the row.
        PopulateRolesAndLive(host, all, size, space, adminHost);
        // With a leading element the row gets one extra medal slot.
        foreach (var kind in MedalsToShow(all, pinned, MedalSlots + (leading != null ? 1 : 0)))
            DrawMedal(host, kind, all, size, space);
    }

    /// <summary>Whether a role badge belongs in the admin group rather than on the medal row.</summary>
    private static bool IsAdminRole(string role) => role is "founder" or "manager" or "organizer"
        or "event_organizer" or "moderator" or "developer";

    /// <summary>
    /// The role badges, founder first then the roles, and the live indicator. With an <paramref name="adminHost"/> the
    /// admin roles go there, the rest on the row. The live indicator is appended last on every call.
    /// </summary>
    private static void PopulateRolesAndLive(Panel host, List<string> all, double size, Thickness spacing, Panel? adminHost = null)
    {
        // This array fixes the display order, with founder first and twitch last, whatever order
        // the player's badges come in.
        foreach (var role in new[] { "founder", "developer", "manager", "organizer", "event_organizer", "moderator", "supporter", "twitch" })
        {
            if (!all.Contains(role)) continue;
            // Admin roles are moved only when an admin group is given. Without one, every role
            // stays on the row.
            var toAdmin = adminHost != null && IsAdminRole(role);
            var target = toAdmin ? adminHost! : host;
            UserControl? badge = role switch
            {
                "founder" => new FounderBadge(),
                "developer" => new DeveloperBadge(),
                "manager" => new ManagerBadge(),
                "organizer" => new OrganizerBadge(),
                "event_organizer" => new EventOrganizerBadge(),
                "moderator" => new ModeratorBadge(),
                "supporter" => new SupporterBadge(),
                "twitch" => new TwitchStreamerBadge(),
                _ => null
            };
            // A role missing from the switch gives null and is skipped. The tooltip text for such
            // a role would be empty.
            if (badge != null)
            {
                // The admin group gets a wider gap than the row.
                badge.Margin = toAdmin ? new Thickness(0, 0, 5, 0) : spacing;
                // Only the live marker leaves the width unset and takes just the height.
                badge.Width = size; badge.Height = size;
                badge.ToolTip = RoleTooltip(role);
                target.Children.Add(badge);
            }
        }
        // The live marker always goes on the row, never in the admin group, even when one is
        // given.
        if (all.Contains("live"))
            host.Children.Add(new StreamLiveBadge { Margin = spacing, Height = size, ToolTip = "Live on Twitch right now" });
    }

    /// <summary>
    /// Fills the row from a player's public info, following the player's own name row.
    /// Falls back to <see cref="Populate"/> when the name row is unknown.
    /// </summary>
    public static void PopulateFor(Panel host, PlayerAccountPublicInfo info, double size,
        UIElement? leading = null, Panel? adminHost = null)
    {
        // Without a name row the player's pins and the automatic order decide the medals, as in
        // Populate.
        if (info.NameRow == null) { Populate(host, info.Badges, size, leading, info.PinnedBadges, adminHost); return; }
        host.Children.Clear();
        adminHost?.Children.Clear();
        if (leading != null) host.Children.Add(leading);
        // Null badges become an empty list, so roles are skipped and medal counts come out as
        // zero, but the name row is still drawn.
        var all = new List<string>(info.Badges ?? new List<string>());
        var space = new Thickness(0, 0, 2, 0);
        PopulateRolesAndLive(host, all, size, space, adminHost);
        // Their own picks, the achievement icons among them. The medal counts come from the player's badges.
        foreach (var badge in info.NameRow)
        {
            // The name row is drawn in the player's own order, with no slot limit. Entries that
            // are neither achievements nor medals are dropped.
            if (NameRow.IsAchievementToken(badge))
            {
                var display = AchievementCatalog.Lookup(NameRow.AchievementIdOf(badge));
                // An achievement the catalog cannot find is skipped without leaving a gap.
                if (display != null)
                    host.Children.Add(new AchievementBadge(display.IconKey, display.Tier, size,
                        string.IsNullOrEmpty(display.Description) ? display.Name : display.Name + "\n" + display.Description, false)
                        { Margin = space });
            }
            else if (IsMedal(badge))
                DrawMedal(host, badge, all, size, space);
        }
    }

    /// <summary>Which medal track a special badge kind belongs to.</summary>
    public static MedalTrack TrackFor(string kind)
    {
        var track = SpecialBadgeKinds.TrackOf(kind);
        // Any track string other than tournament or clanwar, including an unknown one, falls back
        // to the quickmatch season.
        return track == "tournament" ? MedalTrack.Tournament
            : track == "clanwar" ? MedalTrack.ClanWar
            : MedalTrack.QuickmatchSeason;
    }

    /// <summary>One medal icon, 1st, 2nd or 3rd of its track, with how many of it the player holds.</summary>
    private static void DrawMedal(Panel host, string kind, List<string> all, double size, Thickness spacing)
    {
        var track = TrackFor(kind);
        int place = SpecialBadgeKinds.PlaceOf(kind);
        // A place of zero is drawn as 3rd. For example, a kind whose place cannot be read shows a
        // 3rd-place medal.
        if (place == 0) place = 3;
        host.Children.Add(new MedalBadge(track, place, Count(all, kind)) { Margin = spacing, Height = size });
    }
}
