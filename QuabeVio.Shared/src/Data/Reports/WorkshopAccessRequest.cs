using System;
using System.Text;

namespace QuabeVio.Shared.Data.Reports
{
    // The form an uploader fills in to ask for Workshop access: the project, its game and package type,
    // who made it, and where to see earlier work.
    public class WorkshopAccessRequest
    {
        [Newtonsoft.Json.JsonProperty("projectName")] public string ProjectName { get; set; } = "";
        /// <summary>
        /// -1 means not chosen; Validate rejects it because no table entry has that value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("game")] public int Game { get; set; } = -1;
        [Newtonsoft.Json.JsonProperty("packageType")] public int PackageType { get; set; } = -1;
        [Newtonsoft.Json.JsonProperty("authorName")] public string AuthorName { get; set; } = "";
        [Newtonsoft.Json.JsonProperty("about")] public string About { get; set; } = "";
        [Newtonsoft.Json.JsonProperty("links")] public string Links { get; set; } = "";
        [Newtonsoft.Json.JsonProperty("sizeBand")] public string SizeBand { get; set; } = "";
        [Newtonsoft.Json.JsonProperty("takeoverGuid")] public string TakeoverGuid { get; set; } = "";
        // Contact aid only, written into the body under the "Discord: " label.
        [Newtonsoft.Json.JsonProperty("discordHandle")] public string DiscordHandle { get; set; } = "";
        [Newtonsoft.Json.JsonProperty("confirmsOwnership")] public bool ConfirmsOwnership { get; set; }

        /// <summary>
        /// Nulls from deserialisation become "" so Validate and Build never see a null string.
        /// </summary>
        public WorkshopRequestBody.Fields ToFields() => new WorkshopRequestBody.Fields
        {
            ProjectName = ProjectName ?? "", Game = Game, PackageType = PackageType,
            AuthorName = AuthorName ?? "", About = About ?? "", Links = Links ?? "",
            SizeBand = SizeBand ?? "", TakeoverGuid = TakeoverGuid ?? "",
            DiscordHandle = DiscordHandle ?? "", ConfirmsOwnership = ConfirmsOwnership
        };
    }

    // The uploader facing view of their own request.
    public class WorkshopAccessRequestStatus
    {
        [Newtonsoft.Json.JsonProperty("status")] public string Status { get; set; } = "none";
        [Newtonsoft.Json.JsonProperty("reply")] public string Reply { get; set; } = "";
        // The filed report's number.
        [Newtonsoft.Json.JsonProperty("requestId")] public string RequestId { get; set; } = "";
        // The original request text, so the form can be re-filled with what was sent.
        [Newtonsoft.Json.JsonProperty("body")] public string Body { get; set; } = "";
        // The case trail, oldest first.
        [Newtonsoft.Json.JsonProperty("messages")] public System.Collections.Generic.List<WorkshopRequestMessage> Messages { get; set; } = new System.Collections.Generic.List<WorkshopRequestMessage>();
        // Whether the uploader may still reply on the request.
        [Newtonsoft.Json.JsonProperty("canReply")] public bool CanReply { get; set; }
        // Whether the uploader may file a new request.
        [Newtonsoft.Json.JsonProperty("canFileNew")] public bool CanFileNew { get; set; }
        // Whether the uploader currently holds Workshop access, regardless of the request's status.
        [Newtonsoft.Json.JsonProperty("hasAccess")] public bool HasAccess { get; set; }
        // The submission time of the request.
        [Newtonsoft.Json.JsonProperty("submittedAtMs")] public long SubmittedAtMs { get; set; }
    }

    // One entry of the case trail under the request.
    public class WorkshopRequestMessage
    {
        [Newtonsoft.Json.JsonProperty("fromAdmin")] public bool FromAdmin { get; set; }
        [Newtonsoft.Json.JsonProperty("atMs")] public long AtMs { get; set; }
        [Newtonsoft.Json.JsonProperty("text")] public string Text { get; set; } = "";
    }

    // The form's body as it is written into the record's comment, and the tables of what each option number
    // means there.
    public static class WorkshopRequestBody
    {
        private const string LabelProject = "Project: ";
        private const string LabelGame = "Game: ";
        private const string LabelType = "Package type: ";
        private const string LabelAuthor = "Author or team: ";
        private const string LabelSize = "Rough size: ";
        private const string LabelDiscord = "Discord: ";
        private const string LabelTakeover = "Existing entry to take over: ";
        private const string LabelOwnership = "Confirms they may distribute this: ";
        private const string LabelLinks = "Previous work:";
        private const string LabelAbout = "About:";

        /// <summary>
        /// The numbers are what gets stored; Build writes the label and Parse maps it back, so
        /// renaming a label breaks reading older bodies.
        /// </summary>
        public static readonly (int value, string label)[] Games = new[]
        {
            (0, "BFME 1"),
            (1, "BFME 2"),
            (2, "Rise of the Witch-king")
        };
        public static readonly (int value, string label)[] PackageTypes = new[]
        {
            (0, "Patch"), (1, "Mod"), (2, "Enhancement"), (3, "Map pack")
        };
        /// <summary>
        /// Validate matches these strings exactly, and Build writes the chosen one as is.
        /// </summary>
        public static readonly string[] SizeBands = { "Under 100 MB", "100 MB to 1 GB", "Over 1 GB" };

        public struct Fields
        {
            public string ProjectName;
            public int Game;
            public int PackageType;
            public string AuthorName;
            public string About;
            public string Links;
            public string SizeBand;
            public string TakeoverGuid;
            public string DiscordHandle;
            public bool ConfirmsOwnership;
        }

        public static string GameLabel(int value)
        {
            // Returns "Unknown" for a missing value; Validate relies on this text to spot an
            // unchosen option.
            foreach (var (v, l) in Games) if (v == value) return l;
            return "Unknown";
        }

        public static string PackageTypeLabel(int value)
        {
            foreach (var (v, l) in PackageTypes) if (v == value) return l;
            return "Unknown";
        }

        // Returns the first problem as a machine readable code ("" when the form is filled in properly), so the
        // client can turn each into a translated message.
        public static string Validate(Fields f)
        {
            if (string.IsNullOrWhiteSpace(f.ProjectName)) return "project_required";
            // Measured after trimming, matching the 100 character clip in Build.
            if (f.ProjectName.Trim().Length > 100) return "project_too_long";
            if (GameLabel(f.Game) == "Unknown") return "game_required";
            if (PackageTypeLabel(f.PackageType) == "Unknown") return "type_required";
            if (string.IsNullOrWhiteSpace(f.AuthorName)) return "author_required";
            // At least 5 characters after trimming; a null about counts as empty.
            if ((f.About ?? "").Trim().Length < 5) return "about_required";
            if (string.IsNullOrWhiteSpace(f.Links)) return "links_required";
            if (Array.IndexOf(SizeBands, f.SizeBand) < 0) return "size_required";
            if (!f.ConfirmsOwnership) return "ownership_required";
            return "";
        }

        // Single line fields have their line breaks removed and every field is clipped to a fixed length.
        public static string Build(Fields f)
        {
            var sb = new StringBuilder();
            // Each labelled line must stay on one line, because Parse reads the body line by line
            // by prefix.
            sb.Append(LabelProject).Append(ClipLine(f.ProjectName, 100)).Append('\n');
            sb.Append(LabelGame).Append(GameLabel(f.Game)).Append('\n');
            sb.Append(LabelType).Append(PackageTypeLabel(f.PackageType)).Append('\n');
            sb.Append(LabelAuthor).Append(ClipLine(f.AuthorName, 100)).Append('\n');
            sb.Append(LabelSize).Append(f.SizeBand ?? "").Append('\n');
            // Optional lines are left out when blank, so Parse leaves those fields at "".
            if (!string.IsNullOrWhiteSpace(f.DiscordHandle))
                sb.Append(LabelDiscord).Append(ClipLine(f.DiscordHandle, 100)).Append('\n');
            if (!string.IsNullOrWhiteSpace(f.TakeoverGuid))
                sb.Append(LabelTakeover).Append(ClipLine(f.TakeoverGuid, 100)).Append('\n');
            sb.Append(LabelOwnership).Append(f.ConfirmsOwnership ? "yes" : "no").Append('\n');
            // The links and about blocks come last and are separated by headings; Parse gathers
            // every line after a heading into that block.
            sb.Append('\n').Append(LabelLinks).Append('\n').Append(Clip(f.Links, 2000)).Append('\n');
            // About is last, so any text in it, including a line equal to a heading, is read back
            // as about text.
            sb.Append('\n').Append(LabelAbout).Append('\n').Append(Clip(f.About, 4000));
            return sb.ToString();
        }

        // Reads a body written by Build back into its fields. Labelled lines are read by their prefix; the lines
        // after the links and about headings are gathered into those two fields. A label with no matching option
        // is left at -1.
        public static Fields Parse(string comment)
        {
            var f = new Fields();
            f.ProjectName = "";
            f.Game = -1;
            f.PackageType = -1;
            f.AuthorName = "";
            f.About = "";
            f.Links = "";
            f.SizeBand = "";
            f.TakeoverGuid = "";
            f.DiscordHandle = "";
            f.ConfirmsOwnership = false;
            if (string.IsNullOrEmpty(comment)) return f;

            var lines = comment.Replace("\r\n", "\n").Split('\n');
            var links = new System.Collections.Generic.List<string>();
            var about = new System.Collections.Generic.List<string>();
            // Once in about mode the headings are no longer recognised, so they cannot end the
            // block.
            int mode = 0; // 0 fields, 1 links, 2 about
            foreach (var raw in lines)
            {
                // A links text containing a line that reads "About:" would switch to about mode
                // early.
                if (mode < 2 && raw.Trim() == LabelLinks.TrimEnd()) { mode = 1; continue; }
                if (mode < 2 && raw.Trim() == LabelAbout.TrimEnd()) { mode = 2; continue; }
                if (mode == 1) { links.Add(raw); continue; }
                if (mode == 2) { about.Add(raw); continue; }

                if (raw.StartsWith(LabelProject)) f.ProjectName = raw.Substring(LabelProject.Length).Trim();
                else if (raw.StartsWith(LabelGame)) f.Game = ValueForLabel(Games, raw.Substring(LabelGame.Length).Trim());
                else if (raw.StartsWith(LabelType)) f.PackageType = ValueForLabel(PackageTypes, raw.Substring(LabelType.Length).Trim());
                else if (raw.StartsWith(LabelAuthor)) f.AuthorName = raw.Substring(LabelAuthor.Length).Trim();
                else if (raw.StartsWith(LabelSize)) f.SizeBand = raw.Substring(LabelSize.Length).Trim();
                else if (raw.StartsWith(LabelDiscord)) f.DiscordHandle = raw.Substring(LabelDiscord.Length).Trim();
                else if (raw.StartsWith(LabelTakeover)) f.TakeoverGuid = raw.Substring(LabelTakeover.Length).Trim();
                else if (raw.StartsWith(LabelOwnership)) f.ConfirmsOwnership = raw.Substring(LabelOwnership.Length).Trim() == "yes";
            }
            f.Links = string.Join("\n", links).Trim();
            f.About = string.Join("\n", about).Trim();
            return f;
        }

        // One line description of a request: the project name, with its package type and game where they were filed.
        public static string Summary(string comment)
        {
            var f = Parse(comment);
            // No project name means the body could not be read as a request, so a generic title is
            // shown.
            if (string.IsNullOrEmpty(f.ProjectName)) return "Workshop access request";
            var game = f.Game >= 0 ? GameLabel(f.Game) : "";
            var kind = f.PackageType >= 0 ? PackageTypeLabel(f.PackageType) : "";
            var tail = string.IsNullOrEmpty(game) && string.IsNullOrEmpty(kind) ? ""
                : " (" + string.Join(" · ", TrimEmpty(kind, game)) + ")";
            return f.ProjectName + tail;
        }

        private static string[] TrimEmpty(string a, string b)
        {
            var l = new System.Collections.Generic.List<string>();
            if (!string.IsNullOrEmpty(a)) l.Add(a);
            if (!string.IsNullOrEmpty(b)) l.Add(b);
            return l.ToArray();
        }

        private static int ValueForLabel((int value, string label)[] table, string label)
        {
            foreach (var (v, l) in table) if (l == label) return v;
            return -1;
        }

        private static string ClipLine(string s, int max)
        {
            // Line breaks become spaces so the value cannot start a new labelled line.
            s = (s ?? "").Replace("\r", " ").Replace("\n", " ").Trim();
            return s.Length > max ? s.Substring(0, max) : s;
        }

        private static string Clip(string s, int max)
        {
            s = (s ?? "").Trim();
            return s.Length > max ? s.Substring(0, max) : s;
        }
    }
}
