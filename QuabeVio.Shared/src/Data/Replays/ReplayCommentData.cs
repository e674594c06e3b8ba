using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuabeVio.Shared.Data.Replays
{
    // A comment on a replay, optionally a reply to another comment, with the accounts that liked it.
    public struct ReplayCommentData
    {
        public string PlayerAccountUuid;

        public string CommentContent;

        public long Date;

        // Who this comment is a reply to, "" when it is not one. The pair (uuid, date) names exactly one stored
        // comment; a link with only one half set names none.
        public string ParentUuid;

        public long ParentDate;

        public List<string> Likes;

        public ReplayCommentData(string playerAccountUuid, string commentContent, long date)
        {
            PlayerAccountUuid = playerAccountUuid;
            CommentContent = commentContent;
            Date = date;
            ParentUuid = "";
            ParentDate = 0;
            Likes = new List<string>();
        }

        public ReplayCommentData(string playerAccountUuid, string commentContent, long date,
            string parentUuid, long parentDate, List<string> likes)
        {
            PlayerAccountUuid = playerAccountUuid;
            CommentContent = commentContent;
            Date = date;
            ParentUuid = parentUuid ?? "";
            ParentDate = parentDate;
            Likes = likes ?? new List<string>();
        }

        // A half link is not a reply.
        [JsonIgnore]
        public bool IsReply
        {
            // ParentDate must be positive, so a reply cannot point at a comment dated 0.
            get { return !string.IsNullOrEmpty(ParentUuid) && ParentDate > 0; }
        }

        // Whether OTHER is a reply whose parent is this comment. Both halves of the link are compared against
        // this row.
        public bool IsParentOf(ReplayCommentData other)
        {
            // A half link never matches, because other.IsReply is checked first.
            return other.IsReply && other.ParentUuid == PlayerAccountUuid && other.ParentDate == Date;
        }

        [JsonIgnore]
        public int LikeCount => Likes?.Count ?? 0;

        // Compared ordinally.
        public bool IsLikedBy(string uuid)
        {
            // Duplicates in Likes are not prevented here, so LikeCount counts them too.
            return !string.IsNullOrEmpty(uuid) && Likes != null && Likes.Contains(uuid);
        }
    }
}
