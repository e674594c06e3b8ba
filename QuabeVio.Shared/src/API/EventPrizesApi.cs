/*
 * Wraps the server's event-prize endpoints for listing, claiming, activating, saving and changing
 * the state of prizes, and for each prize's chat thread. Every call goes through HttpUtils with
 * the caller's authentication info: reads use GetJson, and writes serialize a body with Json.NET
 * and send it with SetString. The methods share no state, so they can be called in any order. The
 * list reads replace a null reply with an empty list, the chat writes turn a missing reply into
 * the word "network", and plain writes such as Claim, Save and SetState return the server text as
 * is.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Comments;
using QuabeVio.Shared.Data.Prizes;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuabeVio.Shared.API;

public static class EventPrizesApi
{
	public static async Task<EventPrizeList> GetMine(PlayerAuthenticationInfo authInfo)
	{
        // A null reply becomes an empty list object, and the next line fills a null Prizes too, so
        // callers can iterate result.Prizes without checks.
        var result = await HttpUtils.GetJson<EventPrizeList>(authInfo, "event-prizes/mine") ?? new EventPrizeList();

        if (result.Prizes == null) result.Prizes = new List<EventPrize>();

        return result;
    }
    public static async Task<string> Claim(PlayerAuthenticationInfo authInfo, EventPrizeClaim claim)
    {
        // The whole claim object is serialized as the body, and the server's text reply, possibly
        // null, is returned unchanged.
        return await HttpUtils.SetString(authInfo, "event-prizes/claim", JsonConvert.SerializeObject(claim));
    }
    public static async Task<string> Activate(PlayerAuthenticationInfo authInfo, string id)
    {
        // The body is a one-key JSON object of the form {"id": id}.
        var content = new Dictionary<string, string>
        {
            { "id", id }
        };
        return await HttpUtils.SetString(authInfo, "event-prizes/activate", JsonConvert.SerializeObject(content));
    }
    public static async Task<EventPrizeBatchResult> SaveMany(PlayerAuthenticationInfo authInfo, EventPrizeBatch batch)
    {
        var response = await HttpUtils.SetString(authInfo, "event-prizes/savemany", JsonConvert.SerializeObject(batch));
        try
        {
            // A null response is swapped for an empty string; Json.NET yields null for empty
            // input, so that case falls through to the "no_answer" result below.
            var result = JsonConvert.DeserializeObject<EventPrizeBatchResult>(response ?? "");
            if (result != null)
            {
                // Problems may be missing from the response.
                if (result.Problems == null)
                {
                    result.Problems = new List<EventPrizeBatchProblem>();
                }
                return result;
            }
        }
        catch (JsonException) { }
        // A response that is not a JSON object is treated as a failed batch, carrying the raw response.
        return new EventPrizeBatchResult { Result = string.IsNullOrEmpty(response) ? "no_answer" : response };
    }
    public static async Task<EventPrizeList> GetAll(PlayerAuthenticationInfo authInfo)
	{
        // Same null handling as GetMine, so Prizes is never null on return.
        var result = await HttpUtils.GetJson<EventPrizeList>(authInfo, "event-prizes/all") ?? new EventPrizeList();

        if (result.Prizes == null) result.Prizes = new List<EventPrize>();

        return result;
    }
    public static async Task<string> Save(PlayerAuthenticationInfo authInfo, EventPrize prize)
    {
        return await HttpUtils.SetString(authInfo, "event-prizes/save", JsonConvert.SerializeObject(prize));
    }

    // A prize's private chat thread.
    public static async Task<PrizeChatThread> GetChat(PlayerAuthenticationInfo authInfo, string prizeId)
    {
        return await HttpUtils.GetJson<PrizeChatThread>(authInfo, "event-prizes/chat", new Dictionary<string, string>() { { "id", prizeId } });
    }
    public static async Task<(ThreadComment comment, string problemMessage)> PostChat(PlayerAuthenticationInfo authInfo, string prizeId, string body, string parentId)
    {
        // A null parentId is sent as an empty string, so the body always has all three keys. A
        // reply starting with "{" is parsed as the new comment; an empty reply gives problem
        // "network", and any other text comes back trimmed as the problem, with a null comment.
        var response = (await HttpUtils.SetString(authInfo, "event-prizes/chatmessage", JsonConvert.SerializeObject(new Dictionary<string, string> { { "id", prizeId }, { "body", body }, { "parentId", parentId ?? "" } }))) ?? "";
        if (response.StartsWith("{"))
        {
            return (JsonConvert.DeserializeObject<ThreadComment>(response), "");
        }
        return (null, response.Length == 0 ? "network" : response.Trim());
    }
    public static async Task<(List<CommentReaction> reactions, string problemMessage)> ReactChat(PlayerAuthenticationInfo authInfo, string messageId, string emoji)
    {
        var response = (await HttpUtils.SetString(authInfo, "event-prizes/chatreact", JsonConvert.SerializeObject(new Dictionary<string, string> { { "id", messageId }, { "emoji", emoji } }))) ?? "";
        // Mirrors PostChat, except that success is a JSON array of reactions rather than an
        // object.
        if (response.StartsWith("["))
        {
            return (JsonConvert.DeserializeObject<List<CommentReaction>>(response), "");
        }
        return (null, response.Length == 0 ? "network" : response.Trim());
    }
    public static async Task<List<string>> ChatReactors(PlayerAuthenticationInfo authInfo, string messageId, string emoji)
    {
        // A null reply becomes an empty list.
        return await HttpUtils.GetJson<List<string>>(authInfo, "event-prizes/chatreactors", new Dictionary<string, string> { { "id", messageId }, { "emoji", emoji } }) ?? new List<string>();
    }
    public static async Task<string> ChatCall(PlayerAuthenticationInfo authInfo, string verb, Dictionary<string, string> body)
    {
        // The open, close and read calls share this path: verb is appended to the prefix, so
        // "chatopen" posts to "event-prizes/chatopen". Success and error both come back as trimmed
        // text, with "network" for an empty reply, so callers must compare the string.
        var response = (await HttpUtils.SetString(authInfo, "event-prizes/" + verb, JsonConvert.SerializeObject(body))) ?? "";
        return response.Length == 0 ? "network" : response.Trim();
    }
    public static Task<string> OpenChat(PlayerAuthenticationInfo authInfo, string prizeId)
    {
        return ChatCall(authInfo, "chatopen", new Dictionary<string, string> { { "id", prizeId } });
    }
    public static Task<string> CloseChat(PlayerAuthenticationInfo authInfo, string prizeId)
    {
        return ChatCall(authInfo, "chatclose", new Dictionary<string, string> { { "id", prizeId } });
    }
    public static Task<string> MarkChatRead(PlayerAuthenticationInfo authInfo, string prizeId)
    {
        return ChatCall(authInfo, "chatread", new Dictionary<string, string> { { "id", prizeId } });
    }
    public static async Task<string> SetState(PlayerAuthenticationInfo authInfo, string id, string action)
    {
        var content = new Dictionary<string, string>
        {
            { "id", id },
            { "action", action }
        };
        // Sends id and action together in one JSON body; the reply text is returned unchanged.
        return await HttpUtils.SetString(authInfo, "event-prizes/state", JsonConvert.SerializeObject(content));
    }
}
