using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Comments;

/// <summary>Emoji + count (+ whether the viewer reacted); image "" = unicode glyph.</summary>
public struct CommentReaction
{
    public string Emoji;
    public int Count;
    public bool Mine;
    public string Image;

    public CommentReaction(string emoji, int count, bool mine, string image)
    {
        // A null image is stored as "", which means the emoji is a unicode glyph.
        // default(CommentReaction) skips this constructor and leaves Image and Emoji null.
        Emoji = emoji; Count = count; Mine = mine; Image = image ?? "";
    }
}

/// <summary>
/// One entry in a player's public account comment thread.
/// </summary>
public class ThreadComment
{
    public string Id = "";
    /// <summary>
    /// "" means a top-level comment. Otherwise this is the Id of the comment being replied to.
    /// </summary>
    public string ParentId = "";
    public string AuthorUuid = "";
    public string AuthorName = "";
    public string AuthorBadge = ""; // "" = no badge
    public string Body = "";
    public string Kind = "chat";
    /// <summary>
    /// CreatedAt and EditedAt have no unit suffix, unlike the Ms fields elsewhere.
    /// </summary>
    public long CreatedAt;

    // Reactions grouped by emoji, with the viewer's own set applied (Mine).
    public List<CommentReaction> Reactions = new();
    public long EditedAt;
    /// <summary>
    /// A deleted entry can stay in the list so its replies keep their parent.
    /// </summary>
    public bool Deleted;

    /// <summary>
    /// Viewer-specific flags. The same comment gives different values to different viewers.
    /// </summary>
    public bool IsOwn;
    public bool CanEdit;
    public bool CanDelete;
    public string Translation = "";
    public string TranslationLanguage = "";
    public bool AuthorHasAvatar;
}
