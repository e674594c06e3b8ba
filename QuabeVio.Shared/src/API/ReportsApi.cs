/*
 * Wraps the report-moderation endpoints under "reports" for client code. Each static method builds
 * a query dictionary or a serialized JSON body and passes it to HttpUtils with the caller's
 * authentication info, then maps the reply to typed data. Reads return empty collections or null
 * instead of throwing. Write calls judge success by whether the reply text begins with "{" or "[",
 * and treat any other reply as failure or as an error code. The methods share no state and can be
 * called in any order.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.AdminMessages;
using QuabeVio.Shared.Data.Chat;
using QuabeVio.Shared.Data.Moderation;
using QuabeVio.Shared.Data.Reports;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API
{
    public static class ReportsApi
    {
        /// <summary>
        /// Reports come back keyed by string. A null from GetJson becomes an empty dictionary, so
        /// callers can enumerate the result without a null check.
        /// </summary>
        public static async Task<Dictionary<string, ReportInfo>> GetReports(PlayerAuthenticationInfo? authInfo)
        {
            return await HttpUtils.GetJson<Dictionary<string, ReportInfo>>(authInfo, "reports") 
                ?? new Dictionary<string, ReportInfo>();
        }

        /// <summary>Game chat linked to the report. Null when unavailable.</summary>
        public static async Task<GameChatView?> GetGameChat(PlayerAuthenticationInfo? authInfo, string reportId)
        {
            // The try/catch covers both the request and the deserialization, so any exception in
            // either yields null.
            try
            {
                string json = await HttpUtils.GetString(authInfo, "reports/gameChat", new Dictionary<string, string>
                {
                    ["id"] = reportId
                });
                // An empty reply, or one that is not a JSON object such as plain error text,
                // counts as unavailable and is never parsed.
                if (string.IsNullOrEmpty(json) || !json.StartsWith("{")) return null;
                return JsonConvert.DeserializeObject<GameChatView>(json);
            }
            catch { return null; }
        }

        // one translation per text, in order; empty when the call fails or the count doesn't match
        public static async Task<List<TextTranslationView>> GetTranslations(PlayerAuthenticationInfo? authInfo, List<string> texts)
        {
            try
            {
                // Null or empty input skips the round trip and returns an empty list.
                if (texts == null || texts.Count == 0) return new List<TextTranslationView>();
                // The texts are sent as a JSON array body, and the reply is expected to be an
                // array in the same order.
                string json = await HttpUtils.SetString(authInfo, "reports/translations", JsonConvert.SerializeObject(texts));
                if (string.IsNullOrEmpty(json) || !json.StartsWith("[")) return new List<TextTranslationView>();
                List<TextTranslationView>? parsed = JsonConvert.DeserializeObject<List<TextTranslationView>>(json);
                // The count check keeps the results paired by position. With 3 texts and 2
                // translations returned, the caller gets an empty list rather than a misaligned
                // one, so a non-empty result always has item i matching texts[i].
                return parsed != null && parsed.Count == texts.Count ? parsed : new List<TextTranslationView>();
            }
            catch { return new List<TextTranslationView>(); }
        }

        // the report targets' bans that carry an appeal
        public static async Task<List<AppealedBan>> GetAppealedBans(PlayerAuthenticationInfo? authInfo, string reportId)
        {
            // The report id goes in the query string, and a null reply becomes an empty list.
            return await HttpUtils.GetJson<List<AppealedBan>>(authInfo, "reports/appealedBans", new Dictionary<string, string>
            {
                ["id"] = reportId
            }) ?? new List<AppealedBan>();
        }

        // most-played maps; empty when unavailable
        public static async Task<Dictionary<string, Dictionary<string, int>>> GetMostPlayed(PlayerAuthenticationInfo? authInfo)
        {
            // The result is a two-level map ending in int values. A null reply becomes an empty
            // outer map.
            return await HttpUtils.GetJson<Dictionary<string, Dictionary<string, int>>>(authInfo, "reports/mostPlayed")
                ?? new Dictionary<string, Dictionary<string, int>>();
        }

        /// <summary>
        /// The whole report is serialized as the body. A reply starting with "{" is parsed as the
        /// updated report. Any other reply, including null (which is coerced to ""), returns null.
        /// </summary>
        public static async Task<ReportInfo?> UpdateReport(PlayerAuthenticationInfo? authInfo, ReportInfo report)
        {
            string result = await HttpUtils.SetString(authInfo, "reports", JsonConvert.SerializeObject(report)) ?? "";
            if (result.StartsWith("{"))
                return JsonConvert.DeserializeObject<ReportInfo>(result);
            return null;
        }

        public static async Task<ReportInfo?> SetArchived(PlayerAuthenticationInfo? authInfo, string reportId, bool archived)
        {
            // The archived flag travels as the body text "1" or "0", and the id goes in the query.
            string result = await HttpUtils.SetString(authInfo, "reports/archive", archived ? "1" : "0", new Dictionary<string, string>
            {
                ["id"] = reportId
            }) ?? "";
            if (result.StartsWith("{"))
                return JsonConvert.DeserializeObject<ReportInfo>(result);
            return null;
        }

        // closes the anchor report and the given member reports with a shared note; returns the updated reports, or null on failure
        public static async Task<List<ReportInfo>?> CloseCase(PlayerAuthenticationInfo? authInfo, string anchorId, string verb, IEnumerable<string> memberIds, string? note, string? groupId = null)
        {
            // The member ids are joined with commas, so members a and b become "a,b". An empty
            // sequence sends an empty string.
            Dictionary<string, string> q = new Dictionary<string, string>
            {
                ["id"] = anchorId,
                ["verb"] = verb,
                ["members"] = string.Join(",", memberIds)
            };
            // The group key is added only when groupId is non-empty, so otherwise the server
            // receives no group key at all.
            if (!string.IsNullOrEmpty(groupId)) q["group"] = groupId;
            // A null note is sent as an empty body.
            string result = await HttpUtils.SetString(authInfo, "reports/closeCase", note ?? "", q) ?? "";
            // Success is a reply that is a JSON array of the updated reports. Any other reply is
            // reported as null.
            if (result.StartsWith("["))
                return JsonConvert.DeserializeObject<List<ReportInfo>>(result);
            return null;
        }

        // closes the case with a warning; returns updated reports + an error code ("" when ok)
        public static async Task<(List<ReportInfo>? reports, string error)> WarnAndClose(PlayerAuthenticationInfo? authInfo, string anchorId, IEnumerable<string> memberIds, string warning, string target = "")
        {
            // Member ids use the same comma-joined encoding as CloseCase.
            Dictionary<string, string> q = new Dictionary<string, string>
            {
                ["id"] = anchorId,
                ["members"] = string.Join(",", memberIds)
            };
            // The target key is added only when a non-empty target is given.
            if (!string.IsNullOrEmpty(target)) q["target"] = target;
            string result = await HttpUtils.SetString(authInfo, "reports/warnAndClose", warning ?? "", q) ?? "";
            if (result.StartsWith("["))
                return (JsonConvert.DeserializeObject<List<ReportInfo>>(result), "");
            // An empty reply (null is coerced to "") becomes the code "network". Any other reply
            // that is not an array is trimmed and returned as the error code, so " x\n" becomes
            // "x".
            return (null, string.IsNullOrEmpty(result) ? "network" : result.Trim());
        }

        // the warning messages of the report's subject player
        public static async Task<List<AdminMessage>?> PlayerWarnings(PlayerAuthenticationInfo? authInfo, string reportId, string target = "")
        {
            // Unlike most reads in this class, a null from GetJson is passed straight to the
            // caller. A null target is sent as an empty string.
            return await HttpUtils.GetJson<List<AdminMessage>>(authInfo, "reports/playerWarnings", new Dictionary<string, string>
            {
                ["id"] = reportId,
                ["target"] = target ?? ""
            });
        }

        // uploads one image; returns the stored id + url, or an error code
        public static async Task<AttachmentUploadResult> UploadAttachment(PlayerAuthenticationInfo? authInfo, byte[] imageBytes)
        {
            // The image is Base64-encoded into a JSON object body, which makes it about four
            // thirds its raw size: a 3000-byte image becomes 4000 characters.
            Dictionary<string, string> body = new Dictionary<string, string>
            {
                ["imageBase64"] = Convert.ToBase64String(imageBytes)
            };
            string result = await HttpUtils.SetString(authInfo, "reports/upload_attachment", JsonConvert.SerializeObject(body));
            // A null or non-object reply becomes an error. Null or whitespace yields
            // "upload_failed"; anything else becomes the error code as trimmed text.
            if (result == null || !result.StartsWith("{"))
            {
                return new AttachmentUploadResult { Error = string.IsNullOrWhiteSpace(result) ? "upload_failed" : result.Trim() };
            }
            UploadedAttachment? parsed = JsonConvert.DeserializeObject<UploadedAttachment>(result);
            // A parsed reply with no id is also a failure, because Ok requires a non-empty Id.
            if (parsed == null || string.IsNullOrEmpty(parsed.Id))
            {
                return new AttachmentUploadResult { Error = "upload_failed" };
            }
            // A null url or content type is replaced with an empty string, so the returned fields
            // are non-null.
            return new AttachmentUploadResult { Id = parsed.Id, Url = parsed.Url ?? "", ContentType = parsed.ContentType ?? "", ByteSize = parsed.ByteSize };
        }

        /// <summary>
        /// This is the result of UploadAttachment. On the failure paths that method sets only
        /// Error; on success it sets a non-empty Id and leaves Error empty.
        /// </summary>
        public class AttachmentUploadResult
        {
            /// <summary>
            /// Ok requires both an empty Error and a non-empty Id, so a freshly constructed
            /// instance is not Ok.
            /// </summary>
            public bool Ok => Error.Length == 0 && Id.Length > 0;
            public string Id = "";
            public string Url = "";
            public string ContentType = "";
            public long ByteSize = 0;
            public string Error = "";
        }

        /// <summary>
        /// This private type describes the upload reply, with properties bound by their
        /// JsonProperty names. It is copied into AttachmentUploadResult once its Id has been
        /// checked.
        /// </summary>
        private class UploadedAttachment
        {
            [JsonProperty("id")] public string? Id { get; set; }
            [JsonProperty("url")] public string? Url { get; set; }
            [JsonProperty("contentType")] public string? ContentType { get; set; }
            [JsonProperty("byteSize")] public long ByteSize { get; set; }
        }
    }
}
