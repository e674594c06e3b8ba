namespace QuabeVio.Shared.Localization;

using System;
using System.Globalization;

/// <summary>
/// The operating-system language, read in a way that cannot die: every
/// reader is wrapped in a try/catch and returns null on failure, and
/// reading never throws.
/// </summary>
public static class OsLanguage
{
    /// <summary>
    /// The captured value is never reset; it only stays null while no reading has been stored yet.
    /// </summary>
    private static string? _captured;

    /// <summary>
    /// Capture the OS language once. Call this as early as possible.
    /// </summary>
    public static void Capture()
    {
        // The check is not locked, so two threads may both call Read; both get the same result, so
        // the race does no harm.
        if (_captured == null) _captured = Read();
    }

    /// The raw two-letter code ("pt"), captured on first use.
    public static string RawCode
    {
        get
        {
            Capture();
            // Read never returns null, so "en" here only guards against a null value.
            return _captured ?? "en";
        }
    }

    /// The same code, but only when it is a language a client supports;
    /// anything else falls back to English.
    public static string SupportedCodeOrDefault =>
        Languages.ByCode(RawCode)?.Code ?? "en";

    /// <summary>
    /// True when the OS language itself is one a client supports.
    /// </summary>
    public static bool IsSupported => Languages.ByCode(RawCode) != null;

    private static string Read()
    {
        // The UI culture is tried before the installed culture, so a language chosen by the user
        // wins over the system default.
        string? code = Safe(() => CultureInfo.CurrentUICulture);
        if (!string.IsNullOrWhiteSpace(code)) return code!;

        code = Safe(() => CultureInfo.InstalledUICulture);
        if (!string.IsNullOrWhiteSpace(code)) return code!;

        return "en";
    }

    private static string? Safe(Func<CultureInfo?> read)
    {
        try
        {
            var culture = read();
            if (culture == null || string.IsNullOrEmpty(culture.Name)) return null;
            string code = culture.TwoLetterISOLanguageName;
            // The invariant culture reports "iv"; it is treated as unknown so detection falls
            // through to the next source.
            if (string.IsNullOrEmpty(code) || code == "iv") return null; // invariant culture
            return code.ToLowerInvariant();
        }
        catch (Exception)
        {
            return null; // never let language detection crash the app
        }
    }

}
