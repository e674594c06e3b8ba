namespace QuabeVio.Shared.Localization;

using System;
using System.Collections.Generic;
using System.Linq;

public sealed class Language
{
    /// <summary>Language code, lower case.</summary>
    public string Code { get; }

    /// <summary>Full name in that language's own script; what the switcher displays.</summary>
    public string Endonym { get; }

    /// <summary>Full name in English.</summary>
    public string EnglishName { get; }

    public PluralFamily Plurals { get; }

    /// <summary>
    /// Resolvable by its code but not offered as a choice. See <see cref="Selectable"/>.
    /// </summary>
    public bool IsHidden { get; }

    internal Language(string code, string endonym, string englishName, PluralFamily plurals, bool isHidden = false)
    {
        Code = code;
        Endonym = endonym;
        EnglishName = englishName;
        Plurals = plurals;
        IsHidden = isHidden;
    }

    public override string ToString() => Code;
}

public static class Languages
{
    /// <summary>The fallback of the fallback; always last in the chain.</summary>
    public const string DefaultCode = "en";

    /// <summary>The layout-testing language.</summary>
    public const string PseudoCode = "qps";

    // English first, Pseudo last.
    private static readonly Language[] _all =
    {
        new("en", "English",   "English",                         PluralFamily.OnePlusOther),
        new("de", "Deutsch",   "German",                          PluralFamily.OnePlusOther),
        new("ru", "Русский",   "Russian",                         PluralFamily.EastSlavic),
        new("fr", "Français",  "French",                          PluralFamily.French),
        new("es", "Español",   "Spanish",                         PluralFamily.OnePlusOther),
        new("tr", "Türkçe",    "Turkish",                         PluralFamily.OnePlusOther),
        new("nl", "Nederlands","Dutch",                           PluralFamily.OnePlusOther),
        new("pl", "Polski",    "Polish",                          PluralFamily.Polish),
        new("cs", "Čeština",   "Czech",                           PluralFamily.Czech),
        new("pt", "Português", "Portuguese",                      PluralFamily.Portuguese),
        new("it", "Italiano",  "Italian",                         PluralFamily.OnePlusOther),
        new("uz", "Oʻzbekcha", "Uzbek",                           PluralFamily.OnePlusOther),
        // Resolvable by code but not offered in the switcher.
        new("qps","Pseudo",    "Pseudo (layout test)",            PluralFamily.OnePlusOther, isHidden: true),
    };

    /// <summary>
    /// Entry 0 is Default and the fallback, so English must stay first.
    /// </summary>
    public static IReadOnlyList<Language> All => _all;

    /// <summary>
    /// What the switcher offers: <see cref="All"/> minus the hidden languages.
    /// </summary>
    public static IReadOnlyList<Language> Selectable { get; } = _all.Where(l => !l.IsHidden).ToArray();

    public static Language Default { get; } = _all[0];

    public static Language ByCode(string code)
    {
        // Returns null for null, empty or whitespace input, so callers must handle null.
        if (string.IsNullOrWhiteSpace(code))
            return null;

        // Region tags resolve to their base language, so "pt-BR" and "pt_PT" both match "pt".
        string wanted = Normalize(code);
        foreach (Language language in _all)
            if (string.Equals(language.Code, wanted, StringComparison.OrdinalIgnoreCase))
                return language;

        return null;
    }

    /// <summary>
    /// Follows the same normalization, so "DE-at" counts as known.
    /// </summary>
    public static bool IsKnown(string code) => ByCode(code) != null;

    /// <summary>
    /// Collapses a client's tag to its primary language part, lower case:
    /// "de-DE"/"de-AT"/"de-CH" -> "de", "en-GB" -> "en".
    /// </summary>
    public static string Normalize(string code)
    {
        // A null code throws here, but ByCode filters it out first.
        string trimmed = code.Trim();
        int cut = trimmed.IndexOfAny(new[] { '-', '_' });
        // Checking cut > 0 means a tag that starts with "-" is kept whole and matches nothing.
        string primary = cut > 0 ? trimmed.Substring(0, cut) : trimmed;
        return primary.ToLowerInvariant();
    }
}
