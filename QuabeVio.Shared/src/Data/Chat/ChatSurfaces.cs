namespace QuabeVio.Shared.Data.Chat;

/// <summary>
/// The chat surfaces, as the plain strings stored with archived chat. Keep
/// <see cref="ArchivedSurfaces"/> / <see cref="ReportableSurfaces"/> honest about which of them
/// the archive can cover and a report can name.
/// </summary>
public static class ChatSurfaces
{
    /// <summary>
    /// These strings are stored with archived chat, so changing a value orphans rows already saved
    /// under the old one.
    /// </summary>
    public const string Arena = "arena";
    public const string Party = "party";
    public const string FreeplayRoom = "freeplay_room";
    public const string DirectMessage = "dm";
    public const string Clan = "clan";
    public const string Tournament = "tournament";
    public const string ReplayComment = "replay_comment";
    public const string NewsComment = "news_comment";
    public const string InGame = "in_game";

    /// <summary>Surfaces the archive records today.</summary>
    public static readonly string[] ArchivedSurfaces =
    {
        Arena, Party, FreeplayRoom, DirectMessage, Clan, InGame,
    };

    /// <summary>
    /// Surfaces someone can be reported over.
    /// </summary>
    public static readonly string[] ReportableSurfaces =
    {
        Arena, Party, FreeplayRoom, DirectMessage, Tournament, Clan,
    };

    /// <summary>
    /// Resource key for a surface's display name.
    /// </summary>
    public static string LabelKey(string surface)
    {
        // Only the reportable surfaces have their own key; every other surface, including archived
        // ones such as in-game chat, falls back to the unknown key.
        return surface switch
        {
            Arena => "arena.chatSurfaceArena",
            Party => "arena.chatSurfaceParty",
            FreeplayRoom => "arena.chatSurfaceRoom",
            DirectMessage => "arena.chatSurfaceDm",
            Clan => "arena.chatSurfaceClan",
            Tournament => "arena.chatSurfaceTournament",
            _ => "arena.chatSurfaceUnknown",
        };
    }

    /// <summary>
    /// Exact, case-sensitive match; null is never archived.
    /// </summary>
    public static bool IsArchived(string surface)
    {
        foreach (var s in ArchivedSurfaces)
        {
            if (s == surface)
            {
                return true;
            }
        }
        return false;
    }
}
