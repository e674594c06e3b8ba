/*
 * String labels, one for each kind of change in a clan's event stream. All values are lower case,
 * and cw_status is written with an underscore.
 */
namespace QuabeVio.Shared.Data.Clans
{
    // The kinds of change in one clan's event stream.
    public static class ClanEventKinds
    {
        public const string Chat       = "chat";
        public const string Profile    = "profile";
        public const string Membership = "membership";
        public const string Invite     = "invite";
        public const string CwStatus   = "cw_status";
        public const string Series     = "series";
        public const string Support    = "support";
    }
}
