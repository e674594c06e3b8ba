namespace QuabeVio.Shared.Localization;

// CLDR plural categories. "Other" is the catch-all category.
public enum PluralCategory
{
    /// <summary>
    /// The member order is also the numeric values, so append new categories instead of inserting
    /// them.
    /// </summary>
    Zero,
    One,
    Two,
    Few,
    Many,
    Other,
}
