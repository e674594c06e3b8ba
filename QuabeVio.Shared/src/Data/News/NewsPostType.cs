namespace QuabeVio.Shared.Data.News
{
    // The Posts.type column and the POST /api/news body's "type" field.
    public static class NewsPostType
    {
        /// <summary>
        /// The values must match the Posts.type column exactly.
        /// </summary>
        public const string News          = "news";
        public const string PatchNotes    = "patch_notes";
        public const string Event         = "event";
        public const string UpcomingUpdate = "upcoming_update";
        public const string ModNews       = "mod_news";
    }
}
