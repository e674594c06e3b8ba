/*
 * One uploaded donor emote: its shortcode, the stored file path and size, and its moderation
 * outcome, note, time and moderator.
 */
namespace QuabeVio.Shared.Data.Donations
{
    // One emote a donor has uploaded.
    public struct DonorEmote
    {
        public string Id;
        public string UserUuid;
        public string Shortcode;
        public string R2Path;
        public int FileSizeBytes;
        public string Status;            // "pending" | "approved" | "rejected"
        public string ModerationNote;
        public long UploadedAtMs;
        public long ModeratedAtMs;
        public string ModeratedByUuid;
        public string ClanId;
    }
}
