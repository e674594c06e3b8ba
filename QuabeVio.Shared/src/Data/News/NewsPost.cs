/*
 * Value types for news. NewsPostSocial carries the like and comment counts for one post and
 * whether the viewer liked it. NewsPost holds a post's content and flags. Fields without a
 * constructor parameter, such as Slug, MobileImageUrl, Changelog, ViewerOwnsMod, the counts and
 * Unread, start empty, zero or false, so the code building a post must fill them in.
 */
namespace QuabeVio.Shared.Data.News;

public struct NewsPostSocial
{
    public string PostId;
    public int LikeCount;
    public int CommentCount;
    public bool LikedByMe;

    public NewsPostSocial(string postId, int likeCount, int commentCount, bool likedByMe)
    {
        PostId = postId;
        LikeCount = likeCount;
        CommentCount = commentCount;
        LikedByMe = likedByMe;
    }
}

/// <summary>
/// A news post as served by the News API.
/// </summary>
public struct NewsPost(
    string id,
    long date,
    string type,
    string title,
    string summary,
    string body,
    string authorUuid,
    string imageUrl,
    string ctaUrl,
    string ctaLabel,
    bool pinned,
    bool published,
    bool isFeatured,
    long? expiresAtMs,
    string modGuid = "",
    string modVersion = "")
{
    public string Id = id;

    public string Slug = "";

    public long Date = date;
    public string Type = type;
    public string Title = title;
    public string Summary = summary;

    public string Body = body;
    public string AuthorUuid = authorUuid;

    // The full size picture.
    public string ImageUrl = imageUrl;

    public string MobileImageUrl = "";

    public string CtaUrl = ctaUrl;
    public string CtaLabel = ctaLabel;

    public bool Pinned = pinned;

    public bool Published = published;

    public bool IsFeatured = isFeatured;

    /// <summary>
    /// Nullable, so a post can carry no expiry value at all rather than a zero time.
    /// </summary>
    public long? ExpiresAtMs = expiresAtMs;

    // the workshop mod attached to the post, empty otherwise
    public string ModGuid = modGuid;
    /// <summary>
    /// Both mod fields default to empty when the constructor's optional arguments are left out.
    /// </summary>
    public string ModVersion = modVersion;

    public string Changelog = "";

    public bool ViewerOwnsMod = false;

    /// <summary>
    /// These counts are separate from NewsPostSocial; nothing here keeps them in step with it.
    /// </summary>
    public int LikeCount = 0;
    public int CommentCount = 0;

    public bool Unread = false;
}
