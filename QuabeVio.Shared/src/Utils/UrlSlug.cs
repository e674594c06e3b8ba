namespace QuabeVio.Shared.Utils;

using System;
using System.Text;
using System.Globalization;

// Builds URL slugs from display names ("[FP] Rohirrim" -> "fp-rohirrim").
// ASCII-only: everything that is not a-z/0-9 collapses to a single hyphen.
public static class UrlSlug
{
    public const int MaxLength = 60;

    public static string From(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
            return string.Empty;

        // Expand the letters that NFD normalization never splits,
        // so "Cœur de Lion" -> "coeur-de-lion".
        string folded = PreFold(text);

        // Decompose accented letters and drop the combining marks.
        string decomposed;
        try
        {
            // Normalize throws ArgumentException on invalid UTF-16 such as lone surrogates. The
            // text is then used undecomposed.
            decomposed = folded.Normalize(NormalizationForm.FormD);
        }
        catch (ArgumentException)
        {
            decomposed = folded;
        }

        var builder = new StringBuilder(decomposed.Length);
        // Starts as true so that leading separators never emit a hyphen.
        bool lastWasSeparator = true;

        foreach (char c in decomposed)
        {
            // Dropping the combining marks left by NFD turns "é" into "e".
            if (CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.NonSpacingMark)
                continue;

            char lower = char.ToLowerInvariant(c);
            if ((lower >= 'a' && lower <= 'z') || (lower >= '0' && lower <= '9'))
            {
                builder.Append(lower);
                lastWasSeparator = false;
            }
            else if (!lastWasSeparator)
            {
                builder.Append('-');
                lastWasSeparator = true;
            }
        }

        // Trimming removes a trailing hyphen left by trailing punctuation, and the result may be
        // empty.
        string slug = builder.ToString().Trim('-');
        if (slug.Length <= MaxLength)
            return slug;

        // Truncate on a word boundary when a reasonable one exists nearby.
        slug = slug.Substring(0, MaxLength);
        int lastHyphen = slug.LastIndexOf('-');
        // Cuts at a hyphen only if at least 40 characters remain. Otherwise the hard 60-character
        // cut is kept.
        if (lastHyphen >= 40)
            slug = slug.Substring(0, lastHyphen);

        return slug.Trim('-');
    }

    // Runs before decomposition. Letters that carry no combining mark and that NFD
    // normalization never splits (Œ, Ø, Ł, Đ, Æ, ...) would otherwise be dropped.
    static string PreFold(string text)
    {
        bool any = false;
        foreach (char c in text)
            if (c > 0x7F) { any = true; break; }
        if (!any)
            return text;

        var b = new StringBuilder(text.Length + 4);
        foreach (char c in text)
        {
            switch (c)
            {
                case 'Ø' or 'ø': b.Append('o'); break;
                case 'Ð' or 'ð' or 'Đ' or 'đ': b.Append('d'); break;
                case 'Ł' or 'ł': b.Append('l'); break;
                case 'Þ' or 'þ': b.Append("th"); break;
                case 'ß': b.Append("ss"); break;
                case 'Æ' or 'æ': b.Append("ae"); break;
                case 'Œ' or 'œ': b.Append("oe"); break;
                default: b.Append(c); break;
            }
        }
        return b.ToString();
    }

    // Returns a slug not yet present according to isTaken. Suffixes with -2, -3, ...
    // and falls back to an empty string if nothing sane can be produced (caller uses the id).
    public static string Unique(string text, Func<string, bool> isTaken)
    {
        string baseSlug = From(text);
        // Names with no ASCII letters or digits give an empty slug, and the caller falls back to
        // the id.
        if (baseSlug.Length == 0)
            return string.Empty;

        // Never shadow an id: a name whose slug looks like a uuid always gets a suffix.
        if (!LooksLikeId(baseSlug) && !isTaken(baseSlug))
            return baseSlug;

        // Tries at most 499 suffixes, from "-2" to "-500", before giving up with an empty string.
        for (int i = 2; i <= 500; i++)
        {
            string candidate = baseSlug + "-" + i.ToString(CultureInfo.InvariantCulture);
            if (!isTaken(candidate))
                return candidate;
        }

        return string.Empty;
    }

    // Guards the lookup order so a slug can never masquerade as an id and vice versa.
    public static bool LooksLikeId(string s)
    {
        // Matches the 8-4-4-4-12 hex layout with hyphens at positions 8, 13, 18 and 23, in either
        // letter case.
        if (string.IsNullOrEmpty(s) || s.Length != 36)
            return false;

        for (int i = 0; i < 36; i++)
        {
            char c = s[i];
            if (i == 8 || i == 13 || i == 18 || i == 23)
            {
                if (c != '-') return false;
            }
            else if (!((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F')))
            {
                return false;
            }
        }
        return true;
    }
}
