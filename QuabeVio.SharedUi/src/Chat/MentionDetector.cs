/*
 * Checks chat text for "@name" as a whole mention, ignoring case. The name is either the local
 * display name from MentionContext or one given by the caller.
 */
namespace QuabeVio.SharedUi.Elements.Chat;

/// <summary>Boundary-aware @-mention matching: "@Don" inside "@Donny" does NOT match.</summary>
public static class MentionDetector
{
  public static bool IsMentionMe(string messageText)
  {
    string me = MentionContext.LocalDisplayName ?? "";
    if (string.IsNullOrEmpty(me) || string.IsNullOrEmpty(messageText))
      return false;
    return ContainsMention(messageText, me);
  }

  public static bool ContainsMention(string messageText, string displayName)
  {
    if (string.IsNullOrEmpty(messageText) || string.IsNullOrEmpty(displayName))
      return false;
    string needle = "@" + displayName;
    int from = 0;
    while (true)
    {
      int at = messageText.IndexOf(needle, from, System.StringComparison.OrdinalIgnoreCase);
      if (at < 0) return false;
      int end = at + needle.Length;
      // The char right AFTER the match must not continue a name.
      if (end >= messageText.Length || !IsNameChar(messageText[end])
          || (messageText[end] == '.' && (end + 1 >= messageText.Length || !char.IsLetterOrDigit(messageText[end + 1]))))
        return true;
      // A rejected hit resumes the search after it. For "Don" in "@Donny @Don", the first hit is
      // followed by 'n' and rejected, and the second ends the text and matches.
      from = end;
    }
  }

  private static bool IsNameChar(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '-' || c == '.';
}
