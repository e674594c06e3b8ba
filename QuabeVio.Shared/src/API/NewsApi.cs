/*
 * Wraps the server's news endpoints as static async calls: posts, read state, admin and mod news,
 * image upload, comments, reactions, likes and moderation. Each call passes the caller's
 * authentication info to HttpUtils and shares no state with the others. Reads use
 * HttpUtils.GetJson and mostly replace a null result with an empty list or default object. Writes
 * use HttpUtils.SetString with a JSON or plain-string body, and the reply text decides the
 * outcome. A reply starting with "{" or "[" is deserialized, a trimmed "ok" means success, and
 * anything else becomes null, false or an error string.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.News;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API;

public static class NewsApi
{
    public static async Task<List<NewsPost>> GetAll(PlayerAuthenticationInfo authInfo)
    {
        // A null result from GetJson becomes an empty list, so callers see the same [] whether the
        // server sent no posts or nothing usable came back.
        return await HttpUtils.GetJson<List<NewsPost>>(authInfo, "news") ?? [];
    }

    // Type-filtered fetch.
    public static async Task<List<NewsPost>> GetByType(PlayerAuthenticationInfo? authInfo, string type)
    {
        return await HttpUtils.GetJson<List<NewsPost>>(authInfo, $"news?type={type}") ?? [];
    }

    public static async Task<List<NewsPost>> GetAllForAdmin(PlayerAuthenticationInfo authInfo)
    {
        // The all=true query is the only difference from GetAll; which extra posts it returns is
        // decided by the server.
        return await HttpUtils.GetJson<List<NewsPost>>(authInfo, "news?all=true") ?? [];
    }

    public static async Task<int> GetUnreadCount(PlayerAuthenticationInfo? authInfo)
    {
        var result = await HttpUtils.GetJson<UnreadResponse>(authInfo, "news/unread");
        // A null result maps to 0, so a lookup that yields nothing reads as no unread posts.
        return result?.Unread ?? 0;
    }

    public static async Task MarkRead(PlayerAuthenticationInfo authInfo, string postId)
    {
        // The post id is sent as the raw body, not wrapped in JSON, and the reply is discarded.
        await HttpUtils.SetString(authInfo, "news/read", postId);
    }

    public static async Task MarkAllRead(PlayerAuthenticationInfo authInfo)
    {
        // The body is empty; the endpoint path alone selects the action.
        await HttpUtils.SetString(authInfo, "news/read_all", "");
    }

    public static async Task<NewsPost?> Save(PlayerAuthenticationInfo authInfo, NewsPost post)
    {
        var response = await HttpUtils.SetString(authInfo, "news", JsonConvert.SerializeObject(post));
        // Only a reply starting with "{" is deserialized as the saved post. A null reply, an empty
        // string or plain text such as "forbidden" yields null instead of reaching
        // DeserializeObject.
        return response != null && response.StartsWith("{") ? JsonConvert.DeserializeObject<NewsPost>(response) : null;
    }

    public static async Task Delete(PlayerAuthenticationInfo authInfo, string id)
    {
        // The id goes to HttpUtils.Delete next to the base path; how the two are combined into the
        // request is left to HttpUtils.
        await HttpUtils.Delete(authInfo, "news", id);
    }

    public static async Task<List<OwnedMod>> GetMyMods(PlayerAuthenticationInfo authInfo)
    {
        return await HttpUtils.GetJson<List<OwnedMod>>(authInfo, "news/my_mods") ?? [];
    }

    public static async Task<List<NewsPost>> GetMyModNews(PlayerAuthenticationInfo authInfo)
    {
        return await HttpUtils.GetJson<List<NewsPost>>(authInfo, "news/my_mod_news") ?? [];
    }

    public static async Task<NewsPost?> SaveModNews(PlayerAuthenticationInfo authInfo, NewsPost post)
    {
        var response = await HttpUtils.SetString(authInfo, "news/mod", JsonConvert.SerializeObject(post));
        // Same reply check as Save, but the post goes to the mod-news endpoint instead of the
        // general one.
        return response != null && response.StartsWith("{") ? JsonConvert.DeserializeObject<NewsPost>(response) : null;
    }

    public static async Task DeleteModNews(PlayerAuthenticationInfo authInfo, string id)
    {
        await HttpUtils.Delete(authInfo, "news/mod", id);
    }

    // Uploads a news image and returns its URL, or null on failure.
    public static async Task<string?> UploadImage(PlayerAuthenticationInfo authInfo, string extension, byte[] imageBytes)
    {
        // The image travels base64-encoded inside a JSON string, so it grows by about a third:
        // 3,000 bytes become 4,000 characters.
        var body = new Dictionary<string, string>
        {
            ["extension"] = extension,
            ["imageBase64"] = Convert.ToBase64String(imageBytes)
        };

        var response = await HttpUtils.SetString(
            authInfo, "news/upload_image", JsonConvert.SerializeObject(body));

        // A "{" reply with no url field still gives null, the same result as a rejected upload.
        return response != null && response.StartsWith("{")
            ? JsonConvert.DeserializeObject<UploadResponse>(response)?.Url
            : null;
    }

    /// <summary>
    /// Reply shape of the comments endpoint. Both lists default to empty, so a field missing from
    /// the JSON leaves [] rather than null.
    /// </summary>
    public class NewsCommentsResponse
    {
        [JsonProperty("comments")]
        public List<NewsComment> Comments { get; set; } = [];

        [JsonProperty("social")]
        public NewsPostSocial? Social { get; set; }

        [JsonProperty("quickReactions")]
        public List<Data.Comments.CommentReaction> QuickReactions { get; set; } = [];
    }

    /// <summary>
    /// Reply of ToggleLike: the resulting liked state and the post's like count.
    /// </summary>
    public class NewsLikeResponse
    {
        [JsonProperty("liked")]
        public bool Liked { get; set; }

        [JsonProperty("count")]
        public int Count { get; set; }
    }

    public static async Task<NewsCommentsResponse> GetComments(PlayerAuthenticationInfo? authInfo, string postId)
    {
        // The fallback object has empty Comments and QuickReactions and a null Social.
        return await HttpUtils.GetJson<NewsCommentsResponse>(authInfo, $"news/comments?postId={postId}")
               ?? new NewsCommentsResponse();
    }

    /// <summary>
    /// Unlike GetComments, this keeps a null result, so callers can tell it apart from a post with
    /// no comments. postId is passed as a query dictionary instead of being interpolated into the
    /// path.
    /// </summary>
    public static Task<NewsCommentsResponse?> GetCommentsOrNull(PlayerAuthenticationInfo? authInfo, string postId)
    {
        return HttpUtils.GetJson<NewsCommentsResponse>(authInfo, "news/comments",
            new Dictionary<string, string> { ["postId"] = postId });
    }

    // Returns (comment, error): error "" on success; on failure comment is
    // null and error is the server's message or "network".
    public static async Task<(NewsComment? comment, string error)> AddCommentOrError(
        PlayerAuthenticationInfo authInfo, string postId, string body, string? parentId)
    {
        // A missing parentId is sent as "", because the dictionary holds only non-null strings; a
        // top-level comment therefore carries parentId "".
        var payload = new Dictionary<string, string>
        {
            ["postId"] = postId,
            ["body"] = body,
            ["parentId"] = parentId ?? ""
        };

        var response = await HttpUtils.SetString(
            authInfo, "news/comment", JsonConvert.SerializeObject(payload));

        if (response != null && response.StartsWith("{"))
            return (JsonConvert.DeserializeObject<NewsComment>(response), "");
        // Example: a null or empty reply gives (null, "network"), and a reply of " too long\n"
        // gives (null, "too long").
        return (null, string.IsNullOrEmpty(response) ? "network" : response.Trim());
    }

    // POST /news/comment_react: react to a comment with an emoji.
    // Returns (reactions, error): error "" on success; on failure reactions is
    // null and error is the server's message or "network".
    public static async Task<(List<Data.Comments.CommentReaction>? reactions, string error)> ReactToComment(
        PlayerAuthenticationInfo authInfo, string commentId, string emoji)
    {
        var response = await HttpUtils.SetString(authInfo, "news/comment_react",
            JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                ["id"] = commentId,
                ["emoji"] = emoji,
            }));
        // Success here is a reply starting with "[", the updated reaction list, not "{" as for the
        // other writes.
        if (response != null && response.StartsWith("["))
            return (JsonConvert.DeserializeObject<List<Data.Comments.CommentReaction>>(response), "");
        return (null, string.IsNullOrEmpty(response) ? "network" : response.Trim());
    }

    // The reactors of a comment's emoji reaction. Empty on error.
    public static async Task<List<string>> CommentReactors(
        PlayerAuthenticationInfo authInfo, string commentId, string emoji)
    {
        return await HttpUtils.GetJson<List<string>>(authInfo, "news/comment_reactors",
            new Dictionary<string, string> { ["id"] = commentId, ["emoji"] = emoji }) ?? [];
    }

    // Returns the created comment, or null if the server rejected it.
    public static async Task<NewsComment?> AddComment(PlayerAuthenticationInfo authInfo, string postId, string body)
    {
        // Same endpoint as AddCommentOrError but without parentId, and every failure collapses to
        // null with no reason.
        var payload = new Dictionary<string, string>
        {
            ["postId"] = postId,
            ["body"] = body
        };

        var response = await HttpUtils.SetString(
            authInfo, "news/comment", JsonConvert.SerializeObject(payload));

        return response != null && response.StartsWith("{")
            ? JsonConvert.DeserializeObject<NewsComment>(response)
            : null;
    }

    public static async Task<bool> EditComment(PlayerAuthenticationInfo authInfo, string id, string body)
    {
        var payload = new Dictionary<string, string> { ["id"] = id, ["body"] = body };
        var response = await HttpUtils.SetString(
            authInfo, "news/comment_edit", JsonConvert.SerializeObject(payload));
        // Only a reply that is exactly "ok" after trimming counts as success; any other text,
        // including JSON, returns false.
        return response != null && response.Trim() == "ok";
    }

    public static async Task<bool> DeleteComment(PlayerAuthenticationInfo authInfo, string id)
    {
        // The comment id is the raw body, as in MarkRead.
        var response = await HttpUtils.SetString(authInfo, "news/comment_delete", id);
        return response != null && response.Trim() == "ok";
    }

    public static async Task<NewsLikeResponse?> ToggleLike(PlayerAuthenticationInfo authInfo, string postId)
    {
        var response = await HttpUtils.SetString(authInfo, "news/like", postId);
        return response != null && response.StartsWith("{")
            ? JsonConvert.DeserializeObject<NewsLikeResponse>(response)
            : null;
    }

    public static async Task<List<NewsPostSocial>> GetSocial(PlayerAuthenticationInfo? authInfo)
    {
        return await HttpUtils.GetJson<List<NewsPostSocial>>(authInfo, "news/social") ?? [];
    }

    public static async Task<List<NewsComment>> GetCommentsForModeration(PlayerAuthenticationInfo authInfo)
    {
        return await HttpUtils.GetJson<List<NewsComment>>(authInfo, "news/comments_moderation") ?? [];
    }

    public static async Task<bool> HideComment(PlayerAuthenticationInfo authInfo, string id, bool hidden, string note)
    {
        // Dictionary<string, object> lets hidden serialize as a JSON boolean rather than a string,
        // and a null note is sent as "".
        var payload = new Dictionary<string, object> { ["id"] = id, ["hidden"] = hidden, ["note"] = note ?? "" };
        var response = await HttpUtils.SetString(authInfo, "news/comment_hide", JsonConvert.SerializeObject(payload));
        return response != null && response.Trim() == "ok";
    }

    /// <summary>
    /// Private reply shapes read by GetUnreadCount and UploadImage respectively.
    /// </summary>
    private class UnreadResponse
    {
        [JsonProperty("unread")]
        public int Unread { get; set; }
    }

    private class UploadResponse
    {
        [JsonProperty("url")]
        public string? Url { get; set; }
    }
}
