namespace QuabeVio.Shared.Localization;

// CLDR cardinal-plural grammar family; languages sharing one counting rule share one family.
public enum PluralFamily
{
    /// <summary>
    /// Each language gets its rule from its family, so adding a language means mapping it to one of
    /// these families.
    /// </summary>
    OnePlusOther, // English, German, Spanish, Italian, Hungarian
    Portuguese,   // Portuguese, Brazilian Portuguese
    French,       // French
    EastSlavic,   // Russian, Ukrainian
    Polish,       // Polish
    Czech,        // Czech
}
