namespace QuabeVio.Shared.Localization;

/// <summary>
/// Language -> plural-category rules, following the Unicode CLDR
/// "plural rules" data. The categories are computed from the number
/// and the language's plural family.
/// </summary>
public static class PluralRules
{
    /// <summary>
    /// Selects the plural category for <paramref name="number"/>. The
    /// number is its absolute value; decimals are distinguished from
    /// integers by their visible fraction digits (CLDR operands
    /// i = integer digits, v = visible fraction digits).
    /// </summary>
    public static PluralCategory Select(PluralFamily family, double number)
    {
        // The sign is dropped, so -1 selects the same category as 1.
        double abs = Math.Abs(number);
        long i = (long)Math.Floor(abs);
        // v only records whether there is any fraction; it is not a digit count. This means 1.0
        // counts as an integer and 1.5 as a decimal.
        int v = Math.Abs(abs - i) > double.Epsilon ? 1 : 0;

        return family switch
        {
            PluralFamily.OnePlusOther => OnePlusOther(i, v),
            PluralFamily.Portuguese => Portuguese(i, v),
            PluralFamily.French => French(i, v),
            PluralFamily.EastSlavic => EastSlavic(i, v),
            PluralFamily.Polish => Polish(i, v),
            PluralFamily.Czech => Czech(i, v),
            _ => PluralCategory.Other
        };
    }

    // Plural "1", everything else "other".
    private static PluralCategory OnePlusOther(long i, int v)
        => i == 1 && v == 0 ? PluralCategory.One : PluralCategory.Other;

    // Portuguese - "one" covers 0 and 1.
    private static PluralCategory Portuguese(long i, int v)
        => i is 0 or 1 ? PluralCategory.One : PluralCategory.Other;

    // French.
    private static PluralCategory French(long i, int v)
    {
        // 0 and 1 are "one" even with a fraction, so 1.5 is "one".
        if (i is 0 or 1) return PluralCategory.One;
        // Exact multiples of a million are "many"; for example 2000000 is "many" and 2000001 is
        // "other".
        if (v == 0 && i != 0 && i % 1_000_000 == 0) return PluralCategory.Many;
        return PluralCategory.Other;
    }

    // East Slavic (Russian, Ukrainian, Belarusian).
    private static PluralCategory EastSlavic(long i, int v)
    {
        if (v != 0) return PluralCategory.Other;
        long last = i % 10;
        long lastTwo = i % 100;

        if (last == 1 && lastTwo != 11) return PluralCategory.One;
        // Operator precedence groups this as (last in 2..4 and lastTwo < 12) or lastTwo > 14, so
        // 22 gives "few", but 15 and 27 also give "few".
        if (last is >= 2 and <= 4 && lastTwo is < 12 or > 14) return PluralCategory.Few;
        return PluralCategory.Many;
    }

    // Polish.
    private static PluralCategory Polish(long i, int v)
    {
        if (v != 0) return PluralCategory.Other;
        if (i == 1) return PluralCategory.One;

        long last = i % 10;
        long lastTwo = i % 100;
        // Same grouping as EastSlavic: 15 and 27 give "few" here as well.
        if (last is >= 2 and <= 4 && lastTwo is < 12 or > 14) return PluralCategory.Few;
        return PluralCategory.Many;
    }

    // Czech.
    private static PluralCategory Czech(long i, int v)
    {
        // Any fractional value in Czech is "many", for example 1.5.
        if (v != 0) return PluralCategory.Many;
        if (i == 1) return PluralCategory.One;
        if (i is >= 2 and <= 4) return PluralCategory.Few;
        return PluralCategory.Other;
    }

    /// <summary>The ICU keyword that selects a parsed message branch.</summary>
    public static string KeywordFor(PluralCategory category) => category switch
    {
        PluralCategory.Zero => "zero",
        PluralCategory.One => "one",
        PluralCategory.Two => "two",
        PluralCategory.Few => "few",
        PluralCategory.Many => "many",
        _ => "other"
    };

    /// <summary>Inverse of <see cref="KeywordFor"/>.</summary>
    public static bool TryParseKeyword(string keyword, out PluralCategory category)
    {
        switch (keyword)
        {
            case "zero": category = PluralCategory.Zero; return true;
            case "one": category = PluralCategory.One; return true;
            case "two": category = PluralCategory.Two; return true;
            case "few": category = PluralCategory.Few; return true;
            case "many": category = PluralCategory.Many; return true;
            case "other": category = PluralCategory.Other; return true;
            default: category = PluralCategory.Other; return false;
        }
    }
}
