namespace QuabeVio.SharedUi.Elements.Chat;

/// <summary>The local user's display name, for detecting incoming @-mentions. Empty until
/// set, and while it is empty nothing counts as a mention.</summary>
public static class MentionContext
{
  /// <summary>
  /// Null is never stored through the setters; the detector still guards against null.
  /// </summary>
  public static string LocalDisplayName = "";
  public static void SetLocalUser(string displayName) => LocalDisplayName = displayName ?? "";
  public static void Clear() => LocalDisplayName = "";
}
