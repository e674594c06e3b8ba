/*
 * Adapts news comments and prize chat to ICommentThreadSource, so the same thread code can drive
 * either one. Each source is bound at construction to one auth and one post or prize id. Load
 * fetches the thread, keeps the raw reply in LastResponse or LastThread, and returns a
 * CommentThreadLoad, or null when the fetch fails. Post, edit, delete and reaction calls are
 * forwarded to NewsApi or EventPrizesApi. News comments are converted through ToThread, while
 * prize chat messages already arrive as thread comments.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Comments;
using QuabeVio.Shared.Data.News;
using QuabeVio.Shared.Data.Prizes;

namespace QuabeVio.Shared.API;

/// <summary>
/// What a loaded thread gives back: its comments, the quick reaction strip, and whether the reader may write.
/// </summary>
public class CommentThreadLoad
{
    /// <summary>
    /// The lists start out empty, so consumers can enumerate them without a null check.
    /// </summary>
    public List<ThreadComment> Comments = new();
    public List<CommentReaction> QuickReactions = new();
    public bool CanWrite;
}

/// <summary>
/// Comments on a news post. Wraps the news API round trips into the generic thread model.
/// </summary>
public sealed class NewsCommentThreadSource : ICommentThreadSource
{
    private readonly PlayerAuthenticationInfo _auth;
    private readonly string _postId;

    /// <summary>
    /// Set only after a successful Load. A later failed Load leaves the previous response in place.
    /// </summary>
    public NewsApi.NewsCommentsResponse? LastResponse { get; private set; }

    public NewsCommentThreadSource(PlayerAuthenticationInfo auth, string postId)
    {
        _auth = auth;
        _postId = postId;
    }

    /// <summary>
    /// Null text fields become "" and an empty display name becomes "Unknown". Edit and delete
    /// rights both come from IsOwn, and the reaction list is the same instance the news comment
    /// holds.
    /// </summary>
    public static ThreadComment ToThread(NewsComment c)
    {
        return new ThreadComment
        {
            Id = c.Id,
            ParentId = c.ParentId ?? "",
            AuthorUuid = c.UserUuid ?? "",
            AuthorName = string.IsNullOrEmpty(c.AuthorDisplayName) ? "Unknown" : c.AuthorDisplayName,
            AuthorHasAvatar = c.AuthorHasAvatar,
            Body = c.Body ?? "",
            CreatedAt = c.CreatedAt,
            EditedAt = c.EditedAt,
            IsOwn = c.IsOwn,
            CanEdit = c.IsOwn,
            CanDelete = c.IsOwn,
            Reactions = c.Reactions ?? new(),
        };
    }

    public async Task<CommentThreadLoad?> Load()
    {
        NewsApi.NewsCommentsResponse? r = await NewsApi.GetCommentsOrNull(_auth, _postId);
        if (r == null) return null;
        LastResponse = r;
        return new CommentThreadLoad
        {
            Comments = (r.Comments ?? new()).Select(ToThread).ToList(),
            QuickReactions = r.QuickReactions ?? new(),
            CanWrite = !string.IsNullOrEmpty(_auth.AccountUuid) && _auth.AccountUuid != "unauthenticated",
        };
    }

    public async Task<(ThreadComment? Posted, string Error)> Post(string body, string parentId)
    {
        (NewsComment? posted, string error) = await NewsApi.AddCommentOrError(_auth, _postId, body, parentId);
        // NewsComment is a nullable value here. On success it is converted and the error is "".
        // Otherwise the API's error text is passed on.
        return posted.HasValue ? (ToThread(posted.Value), "") : (null, error);
    }

    /// <summary>
    /// Edit and delete report only true or false, so every failure surfaces as "not_found".
    /// </summary>
    public async Task<string> Edit(string id, string body) => await NewsApi.EditComment(_auth, id, body) ? "ok" : "not_found";
    public async Task<string> Delete(string id) => await NewsApi.DeleteComment(_auth, id) ? "ok" : "not_found";
    public Task<(List<CommentReaction>? Reactions, string Error)> React(string id, string emoji) => NewsApi.ReactToComment(_auth, id, emoji);
    public Task<List<string>> Reactors(string id, string emoji) => NewsApi.CommentReactors(_auth, id, emoji);
}

/// <summary>
/// Chat on a prize: reads, posts, edits, deletes and reactions, over the prize chat API.
/// </summary>
public sealed class PrizeChatThreadSource : ICommentThreadSource
{
    private readonly PlayerAuthenticationInfo _auth;
    private readonly string _prizeId;

    public PrizeChatThread? LastThread { get; private set; }

    public PrizeChatThreadSource(PlayerAuthenticationInfo auth, string prizeId)
    {
        _auth = auth;
        _prizeId = prizeId;
    }

    public async Task<CommentThreadLoad?> Load()
    {
        PrizeChatThread? t = await EventPrizesApi.GetChat(_auth, _prizeId);
        if (t == null) return null;
        LastThread = t;
        // Unlike news, write permission is taken from the server's thread reply.
        return new CommentThreadLoad { Comments = t.Messages ?? new(), QuickReactions = t.QuickReactions ?? new(), CanWrite = t.CanWrite };
    }

    public Task<(ThreadComment? Posted, string Error)> Post(string body, string parentId) => EventPrizesApi.PostChat(_auth, _prizeId, body, parentId);

    /// <summary>
    /// The action name selects the chat operation. The string fields form its body, and the reply
    /// string is returned unchanged.
    /// </summary>
    public Task<string> Edit(string id, string body) => EventPrizesApi.ChatCall(_auth, "chatedit", new()
    {
        ["id"] = id,
        ["body"] = body,
    });

    public Task<string> Delete(string id) => EventPrizesApi.ChatCall(_auth, "chatdelete", new() { ["id"] = id });
    public Task<(List<CommentReaction>? Reactions, string Error)> React(string id, string emoji) => EventPrizesApi.ReactChat(_auth, id, emoji);
    public Task<List<string>> Reactors(string id, string emoji) => EventPrizesApi.ChatReactors(_auth, id, emoji);
}
