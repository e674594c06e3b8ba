namespace QuabeVio.Shared.Data.News;

/// <summary>
/// A struct, so changing a copy of a comment does not change the one held in a list.
/// </summary>
public struct NewsComment(string id, string postId, string userUuid,
        string body, long createdAt)
{
    public string Id = id;
    public string PostId = postId;
    public string UserUuid = userUuid;
    public string Body = body;
    public long CreatedAt = createdAt;
    /// <summary>
    /// Zero means the comment was never edited, and the same holds for ModeratedAt.
    /// </summary>
    public long EditedAt = 0;
    /// <summary>
    /// Hidden comments stay stored and carry who moderated them, when, and a note.
    /// </summary>
    public bool Hidden = false;
    public string ModeratedBy = "";
    public long ModeratedAt = 0;
    public string ModerationNote = "";
    /// <summary>
    /// Empty for a top level comment, otherwise the id of the comment being replied to.
    /// </summary>
    public string ParentId = "";

    // Filled in when the comment is being shown, not stored.
    public string AuthorDisplayName = "";
    public bool AuthorHasAvatar = false;
    public bool IsOwn = false;
    public string PostTitle = "";

    // Reactions summary, filled in when the comment is being shown.
    public List<Data.Comments.CommentReaction> Reactions = new();

    // The comment this one replies to, filled in when shown.
    public string ParentAuthorName = "";
    public string ParentSnippet = "";
}
