/*
 * Builds and parses chat messages that carry a quoted-reply tag ahead of their body. Wrap shortens
 * and escapes the quoted author and text and joins them in front of the body. TryUnwrap finds the
 * first closing brace, splits author from text at the first semicolon and unescapes both.
 * QuotableTextOf uses TryUnwrap to hand back only the body, or the whole message when there is no
 * tag.
 */
using System;
using System.Text;
using QuabeVio.Shared.Data.Chat;

namespace QuabeVio.Shared.Data.Socials
{
    /// <summary>
    /// Inline chat replies: a message is prefixed with the quoted message's sender
    /// and a snippet of its text — {reply;Author;snippet}body.
    /// </summary>
    public static class ChatReply
    {
        public const string Prefix = "{reply;";

        /// <summary>How much of the quoted text travels along.</summary>
        public const int MaxSnippetLength = 120;

        public static string Wrap(string quotedAuthor, string quotedText, string body)
        {
            var author = Escape(quotedAuthor ?? "");
            var text = Escape(Shorten(BigEmotes.Shrink(quotedText)));
            // With nothing to quote, no tag is added, so an empty tag never appears and a null
            // body becomes the empty string.
            if (author.Length == 0 && text.Length == 0) return body ?? "";
            return Prefix + author + ";" + text + "}" + body;
        }

        /// <summary>
        /// Splits a reply-prefixed message apart; false when it carries no reply.
        /// </summary>
        public static bool TryUnwrap(string message, out string quotedAuthor, out string quotedText, out string body)
        {
            quotedAuthor = ""; quotedText = ""; body = "";
            if (string.IsNullOrEmpty(message) || !message.StartsWith(Prefix)) return false;
            // The first brace always ends the tag, because Escape turns every brace in author and
            // text into %7D; braces in the body are left as they are.
            var close = message.IndexOf('}');
            if (close < 0) return false;

            var inner = message.Substring(Prefix.Length, close - Prefix.Length);
            var separator = inner.IndexOf(';');
            // Splitting at the first semicolon is enough, since escaped fields hold none.
            if (separator < 0) return false;

            quotedAuthor = Unescape(inner.Substring(0, separator));
            quotedText = Unescape(inner.Substring(separator + 1));
            body = message.Substring(close + 1);
            return true;
        }

        /// <summary>
        /// The text a new message may still reply to — the message without its
        /// reply tag, or the message itself when it carried none.
        /// </summary>
        public static string QuotableTextOf(string message) =>
            TryUnwrap(message, out _, out _, out var body) ? body : (message ?? "");

        private static string Shorten(string text)
        {
            var value = (text ?? "").Replace('\n', ' ').Replace('\r', ' ').Trim();
            if (value.Length <= MaxSnippetLength) return value;
            // Example: a 130-character snippet keeps its first 120 characters, drops any trailing
            // spaces there and gains "...", so at most 123 characters are sent.
            return value.Substring(0, MaxSnippetLength).TrimEnd() + "...";
        }

        private static string Escape(string value)
        {
            var builder = new StringBuilder(value.Length);
            foreach (var character in value ?? "")
            {
                switch (character)
                {
                    // The percent sign is escaped as well, so literal text such as "%3B" survives
                    // the round trip as "%253B" instead of turning into a semicolon.
                    case '%': builder.Append("%25"); break;
                    case ';': builder.Append("%3B"); break;
                    case '}': builder.Append("%7D"); break;
                    default: builder.Append(character); break;
                }
            }
            return builder.ToString();
        }

        private static string Unescape(string value)
        {
            var builder = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '%' && i + 2 < value.Length)
                {
                    switch (value.Substring(i + 1, 2))
                    {
                        case "25": builder.Append('%'); i += 2; break;
                        case "3B": builder.Append(';'); i += 2; break;
                        case "7D": builder.Append('}'); i += 2; break;
                        // An unknown code such as %41 keeps its percent sign, and the characters
                        // after it are copied as they come.
                        default: builder.Append(value[i]); break;
                    }
                }
                else builder.Append(value[i]);
            }
            return builder.ToString();
        }
    }
}
