using QuabeVio.Shared.Data.Accounts;

namespace QuabeVio.Shared.Utils
{
    /// <summary>
    /// Builds the URL for a player avatar and decides which fallback to use.
    /// An empty uuid or a player without an uploaded avatar gets the default image,
    /// the synthetic "server" account gets its own image.
    /// </summary>
    public static class AvatarUrl
    {
        private const string Base = "https://files.site.example/avatars/";
        private const string DefaultAvatar = "https://files.site.example/avatars/default_avatar.png";
        private const string ServerAvatar = "https://files.site.example/avatars/server.png";

        // Empty uuid or hasAvatar=false → no uploaded avatar, use the default.
        // uuid=="server" → synthetic system account with its own image.
        public static string For(string uuid, bool hasAvatar)
        {
            // A null uuid also lands here, so callers need not check for null first.
            if (string.IsNullOrEmpty(uuid))
                return DefaultAvatar;
            // This is checked before hasAvatar, so the server account gets its own image even when
            // hasAvatar is false.
            if (uuid == "server")
                return ServerAvatar;
            if (!hasAvatar)
                return DefaultAvatar;
            return Base + uuid + ".png";
        }

        /// <summary>
        /// A null info throws NullReferenceException rather than returning the default avatar.
        /// </summary>
        public static string For(PlayerAccountPublicInfo info) => For(info.Uuid, info.HasAvatar);
    }
}
