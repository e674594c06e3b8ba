namespace QuabeVio.Shared.Data.Ladders;

// Canonical convention for the per-arena ladder map key. A "#solo" suffix marks the SOLO-queue
// ladder of a queue-linked arena, so the encoding has exactly one definition.
public static class LadderKeys
{
    /// <summary>
    /// Changing this string orphans every stored solo ladder key.
    /// </summary>
    public const string SoloSuffix = "#solo";

    public static string Solo(string baseKey) => baseKey + SoloSuffix;

    /// <summary>
    /// Ordinal comparison so culture never changes matching; null or empty keys are never solo.
    /// </summary>
    public static bool IsSolo(string key) => !string.IsNullOrEmpty(key) && key.EndsWith(SoloSuffix, StringComparison.Ordinal);

    // Strip the variant suffix back to the underlying arena-sku key.
    public static string BaseOf(string key) => IsSolo(key) ? key[..^SoloSuffix.Length] : (key ?? "");

    // Human-readable name for a map key.
    public static string Display(string key) => IsSolo(key) ? BaseOf(key) + " solo queue" : (key ?? "");
}
