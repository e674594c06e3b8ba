using System;
using System.Text.RegularExpressions;

namespace QuabeVio.Shared.Data.Chat
{
    /// <summary>
    /// Big emojis: a message token of the form <c>:+shortcode:</c> renders the emote large.
    /// Plain <c>:shortcode:</c> is unaffected by anything here.
    ///
    /// A supporter keeps up to MaxPerMessage big emojis per message; nobody else does
    /// (extras are shrunk back to plain shortcode text).
    /// </summary>
    public static class BigEmotes
    {
        /// <summary>Rendered at roughly this multiple of the normal text height.</summary>
        public const double Scale = 3;

        /// <summary>Big emojis a single message is allowed to keep, supporters anyway.</summary>
        public const int MaxPerMessage = 1;

        /// <summary>
        /// Wraps a shortcode in the big-emoji form; "smile" becomes ":+smile:". The shortcode is
        /// not checked here, so a token built from a name outside the pattern never matches later.
        /// </summary>
        public static string Token(string shortcode)
        {
            return ":+" + shortcode + ":";
        }

        /// <summary>
        /// The shortcode is a letter then 1 to 31 letters, digits or underscores, so 2 to 32
        /// characters in all; ":+a:" does not match.
        /// </summary>
        private const string TokenTokenPattern = @":\+([A-Za-z][A-Za-z0-9_]{1,31}):";

        public static readonly Regex Pattern = new Regex(TokenTokenPattern, RegexOptions.Compiled);

        public static bool Contains(string text)
        {
            // The cheap ordinal scan for ":+" skips the regex for most messages; null and empty
            // text count as having no tokens.
            return !string.IsNullOrEmpty(text) && text.IndexOf(":+", StringComparison.Ordinal) >= 0 && Pattern.IsMatch(text);
        }

        /// <summary>
        /// Applies the per-message cap for a sender at send time: a supporter keeps the first
        /// <see cref="MaxPerMessage"/> tokens and loses the rest (shrunk to plain shortcode
        /// text); everyone else loses all of them.
        /// </summary>
        public static string Normalize(string text, bool senderIsSupporter)
        {
            if (!Contains(text))
            {
                return text;
            }
            // Counts kept tokens across the whole replace, so only the first matches in reading
            // order survive the cap.
            int kept = 0;
            return Pattern.Replace(text, m =>
            {
                if (senderIsSupporter && kept < MaxPerMessage)
                {
                    kept++;
                    return m.Value;
                }
                // Shrinking drops only the '+', keeping the shortcode, so the emote still renders
                // at normal size.
                return ":" + m.Groups[1].Value + ":";
            });
        }

        /// <summary>All big-emoji tokens turned back into plain shortcode text.</summary>
        public static string Shrink(string text)
        {
            if (!Contains(text))
            {
                // Unlike Normalize, null comes back as an empty string.
                return text ?? "";
            }
            return Pattern.Replace(text, m => ":" + m.Groups[1].Value + ":");
        }
    }
}
