/*
 * Lower-case string values that moderation records use: where a sanction applies, what it targets,
 * whether it is a ban or a timeout, and why. Reason values made of several words use underscores,
 * as in anti_cheat. Because these are string constants, a stored record matches only the exact
 * spelling given here.
 */
namespace QuabeVio.Shared.Data.Moderation;

public static class ModerationScope
{
    public const string App   = "app";
    public const string Arena = "arena";
}

public static class ModerationSubject
{
    public const string Account = "account";
    public const string Ip      = "ip";
    public const string Device  = "device";
}

public static class ModerationKind
{
    public const string Ban     = "ban";
    public const string Timeout = "timeout";
}

// Predefined reason taxonomy. `Custom` carries a free-text reason in the record.
public static class ModerationReason
{
    public const string AntiCheat  = "anti_cheat";
    public const string Flaming    = "flaming";
    public const string Offensive  = "offensive";
    public const string Dodging    = "dodging";
    public const string Cheating   = "cheating";
    public const string Custom     = "custom";
    public const string Leaver     = "leaver";
}
