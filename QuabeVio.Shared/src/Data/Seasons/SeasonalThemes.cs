namespace QuabeVio.Shared.Data.Seasons
{
    // The seasonal theme one visit resolved to. Kept apart from the look (SeasonalLooks below)
    // because more than one season can share a look.
    // Value-typed and zero/"" means no season.
    public struct ActiveSeasonalTheme
    {
        /// <summary>
        /// An empty ThemeId means no active season, whatever the other fields hold.
        /// </summary>
        public string ThemeId;
        public bool Sounds;
        public long EndsAtMs;
        /// <summary>
        /// ServerNowMs lets the client measure EndsAtMs against server time rather than its own
        /// clock.
        /// </summary>
        public long ServerNowMs;
        public string Look;
        /// <summary>
        /// Years is meaningful for anniversary-style themes. Otherwise it is zero.
        /// </summary>
        public int Years;
    }

    public static class SeasonalLooks
    {
        /// <summary>
        /// A look can back several theme ids, for example one "party" look for several birthdays.
        /// </summary>
        public const string Halloween = "halloween";
        public const string Anniversary = "anniversary";
        public const string Yule = "yule";
        public const string NewYear = "newyear";
        public const string Ring = "ring";
        public const string Easter = "easter";
        public const string Party = "party";
    }

    public static class SeasonalThemeIds
    {
        /// <summary>
        /// Theme ids do not always equal the names of their looks: RingDestroyed is "ring", but
        /// Midsummer has no look of its own.
        /// </summary>
        public const string Halloween = "halloween";
        public const string RotwkBirthday = "rotwk";
        public const string Yule = "yule";
        public const string BfmeBirthday = "bfme1";
        public const string NewYear = "newyear";
        public const string TolkienBirthday = "tolkien";
        public const string Bfme2Birthday = "bfme2";
        public const string RingDestroyed = "ring";
        public const string Easter = "easter";
        public const string Midsummer = "midsummer";
        public const string HobbitDay = "hobbit";
    }

    // What a SeasonalProp is made of.
    public static class SeasonalPropKinds
    {
        /// <summary>
        /// A prop's kind must be one of these strings.
        /// </summary>
        public const string Shape = "shape";
        public const string Flame = "flame";
        public const string Steam = "steam";
        public const string Sparks = "sparks";
        public const string Glow = "glow";
    }
}
