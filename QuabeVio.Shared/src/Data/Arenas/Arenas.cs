/*
 * Sorts each difference between two arena definitions into a reason the arena must restart or a
 * change it can take live, then words the result for display. Compare returns early when both
 * serialise to the same JSON. Otherwise it checks the named fields, hands Quickmatch config to
 * CompareQuickmatch, and finally checks JSON keys outside KnownFields. The Same, SameList and
 * SameJson helpers treat null as empty. ArenaInfo is the struct being compared; its With methods
 * copy it with one part replaced.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Arenas.Quickmatch;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuabeVio.Shared.Data.Arenas
{
    /// <summary>
    /// Checks whether a change made from the admin side can be applied while players are still
    /// connected, or needs them sent back out to the arenas list first.
    /// </summary>
    public class ArenaChangeImpact
    {
        /// <summary>
        /// Set once the serialisations differ, and cleared again at the end if no helper finds a
        /// difference, e.g. Name null before and "" after.
        /// </summary>
        public bool Changed;
        public List<string> RestartReasons = new List<string>();
        public List<string> LiveChanges = new List<string>();
        /// <summary>
        /// Derived only from RestartReasons, so live changes alone never force a restart.
        /// </summary>
        public bool NeedsRestart { get { return RestartReasons.Count > 0; } }

        public static ArenaChangeImpact Compare(ArenaInfo before, ArenaInfo after)
        {
            var impact = new ArenaChangeImpact();
            // Fast path: identical serialisation means there is nothing to report, and Changed
            // stays false.
            if (JsonConvert.SerializeObject(before) == JsonConvert.SerializeObject(after))
            {
                return impact;
            }
            impact.Changed = true;

            if (!Same(before.Id, after.Id)) impact.RestartReasons.Add("it is a different arena");
            if (!Same(before.Class, after.Class)) impact.RestartReasons.Add("the arena type changed");
            if (!Same(before.Game, after.Game)) impact.RestartReasons.Add("the game changed");
            if (!Same(before.PatchId, after.PatchId)) impact.RestartReasons.Add("the patch changed");
            if (!SameList(before.MandatoryPatchAddons, after.MandatoryPatchAddons)) impact.RestartReasons.Add("the required addons changed");
            if (!SameList(before.OptionalPatchAddons, after.OptionalPatchAddons)) impact.RestartReasons.Add("the optional addons changed");

            //visibility: hiding or disabling is the dramatic one (players inside get kicked out)
            var oldVis = (before.Visibility ?? "").ToLowerInvariant();
            var newVis = (after.Visibility ?? "").ToLowerInvariant();
            // Visibility is compared lower-cased, with null as "". Only a new value of "hidden" or
            // "disabled" restarts, so "Hidden" to "visible" is a live change.
            if (oldVis != newVis)
            {
                if (newVis == "hidden" || newVis == "disabled") impact.RestartReasons.Add("it is being " + newVis);
                else impact.LiveChanges.Add("visibility");
            }

            if (!Same(before.Name, after.Name)) impact.LiveChanges.Add("name");
            if (!Same(before.Description, after.Description)) impact.LiveChanges.Add("description");
            if (!Same(before.JoinMessage, after.JoinMessage)) impact.LiveChanges.Add("join message");
            // Compared by ARGB value because Color equality also compares the colour's name, so
            // named Orange and the same value built from numbers would otherwise differ.
            if (before.AccentColor.ToArgb() != after.AccentColor.ToArgb()) impact.LiveChanges.Add("accent colour");
            if (!Same(before.CategoryId, after.CategoryId)) impact.LiveChanges.Add("category");
            if (!Same(before.LadderRules, after.LadderRules))
            {
                impact.LiveChanges.Add("ladder rules");
            }
            if (!Same(before.RuleBook, after.RuleBook)) impact.LiveChanges.Add("rule book");

            //typed class config: per-class live mapping, online players keep their connection
            if (!SameJson(before.Config, after.Config))
            {
                // Detailed mapping only when both sides are Quickmatch. A changed class adds
                // nothing here, since the class check above has already added a restart reason.
                if (before.Class == "QuickmatchArena" && after.Class == "QuickmatchArena")
                {
                    CompareQuickmatch(before.Config, after.Config, impact);
                }
                else if (Same(before.Class, after.Class))
                {
                    // For any other class, every config difference restarts. A null class reads as
                    // "arena settings changed".
                    impact.RestartReasons.Add((after.Class ?? "arena") + " settings changed");
                }
            }

            // nothing named changed: a key this build does not know may have changed
            if (impact.RestartReasons.Count == 0 && impact.LiveChanges.Count == 0)
            {
                // Fallback: both sides become JObjects, their property names are unioned,
                // KnownFields are skipped, and the remaining values are deep-compared.
                var b = JObject.FromObject(before); var a = JObject.FromObject(after);
                var changedUnknown = a.Properties().Select(p => p.Name).Union(b.Properties().Select(p => p.Name))
                    .Where(n => !KnownFields.Contains(n))
                    .Any(n => !JToken.DeepEquals(b[n], a[n]));
                // Otherwise the serialisations differed only in ways the helpers treat as equal,
                // so the change is dropped.
                if (changedUnknown) impact.RestartReasons.Add("a setting this version does not recognise changed");
                else impact.Changed = false;
            }
            return impact;
        }

        /// <summary>
        /// A restart sentence takes priority over live changes. For example, live changes "name"
        /// and "category" give "X updates live (name, category). Nobody is kicked."
        /// </summary>
        public string Summary(string arenaName)
        {
            var name = string.IsNullOrEmpty(arenaName) ? "This arena" : arenaName;
            if (!Changed) return name + ": no changes.";
            if (NeedsRestart)
            {
                return name + " restarts because " + JoinReasons(RestartReasons)
                    + ". Players inside go back to the arena list and running games end.";
            }
            return name + " updates live (" + string.Join(", ", LiveChanges) + "). Nobody is kicked.";
        }

        /// <summary>
        /// Both configs are deserialised first. If either fails to parse, a single restart reason
        /// is added and no field is examined.
        /// </summary>
        static void CompareQuickmatch(string beforeJson, string afterJson, ArenaChangeImpact impact)
        {
            QuickmatchArenaConfig before, after;
            try
            {
                before = JsonConvert.DeserializeObject<QuickmatchArenaConfig>(beforeJson ?? "");
                after = JsonConvert.DeserializeObject<QuickmatchArenaConfig>(afterJson ?? "");
            }
            catch
            {
                impact.RestartReasons.Add("the settings could not be read");
                return;
            }

            // Switching ranked on or off restarts, and the reason names the new state.
            if (before.IsCompetetitive != after.IsCompetetitive)
                impact.RestartReasons.Add("ranked was switched " + (after.IsCompetetitive ? "on" : "off"));
            if (before.NoSmurfs != after.NoSmurfs) impact.LiveChanges.Add("no smurfs");
            if (!Same(before.Timeouts, after.Timeouts)) impact.LiveChanges.Add("timeouts");
            if (!SameList(before.TipsAndRules, after.TipsAndRules) || before.TipsAndRulesCycleInterval != after.TipsAndRulesCycleInterval)
            {
                impact.LiveChanges.Add("tips and rules");
            }
            // Switching clan wars on or off restarts. If it stays in the same state, any other
            // clan wars difference is a live change.
            var wasClanWars = ClanWarsArenaConfig.IsOn(before.ClanWars);
            var isClanWars = ClanWarsArenaConfig.IsOn(after.ClanWars);
            if (wasClanWars != isClanWars)
            {
                impact.RestartReasons.Add("clan wars was switched " + (isClanWars ? "on" : "off"));
            }
            else if (!SameJson(JsonConvert.SerializeObject(before.ClanWars), JsonConvert.SerializeObject(after.ClanWars)))
            {
                impact.LiveChanges.Add("clan wars settings");
            }

            var oldModes = before.Gamemodes ?? new List<QuickmatchGamemode>();
            var newModes = after.Gamemodes ?? new List<QuickmatchGamemode>();
            // A change in count adds one restart reason and returns, because modes are paired by
            // index and would no longer line up.
            if (oldModes.Count != newModes.Count)
            {
                impact.RestartReasons.Add(newModes.Count > oldModes.Count ? "a gamemode was added" : "a gamemode was removed");
                return;
            }
            // Modes are paired by position, so a reorder shows up as a name or Id mismatch at that
            // index.
            for (int i = 0; i < newModes.Count; i++)
            {
                var b = oldModes[i];
                var a = newModes[i];
                // Uses the new name, or the 1-based position when unnamed, e.g. an unnamed mode at
                // index 0 is "gamemode 1".
                var label = string.IsNullOrEmpty(a.Name) ? "gamemode " + (i + 1) : a.Name;
                bool flagged = false;
                if (!Same(b.Name, a.Name))
                {
                    impact.RestartReasons.Add("gamemode '" + b.Name + "' was renamed or moved");
                    flagged = true;
                }
                // An Id change is reported only if the name check has not already flagged this
                // mode, so one move gives one reason.
                if (b.Id != a.Id && !flagged)
                {
                    impact.RestartReasons.Add(label + " moved");
                    flagged = true;
                }
                if (b.PlayersNeeded != a.PlayersNeeded)
                {
                    impact.RestartReasons.Add(label + ": player count changed");
                    flagged = true;
                }
                if (b.FreeForAll != a.FreeForAll)
                {
                    impact.RestartReasons.Add(label + ": free for all was switched " + (a.FreeForAll ? "on" : "off"));
                    flagged = true;
                }
                if (!Same(b.LadderTarget, a.LadderTarget))
                {
                    impact.RestartReasons.Add(label + ": shared ladder changed");
                    flagged = true;
                }
                // Catch-all live change, used only when no restart reason was added for this mode;
                // it compares the whole mode as JSON.
                if (!flagged && !SameJson(JsonConvert.SerializeObject(b), JsonConvert.SerializeObject(a)))
                {
                    impact.LiveChanges.Add(label + " settings");
                }
            }
        }

        static string JoinReasons(List<string> reasons)
        {
            var unique = reasons.Distinct().ToList();
            // Duplicates are removed and the last item is joined with "and", e.g. a, b, c gives
            // "a, b and c". It is only called when NeedsRestart, so the list is non-empty.
            return unique.Count == 1 ? unique[0] : string.Join(", ", unique.Take(unique.Count - 1)) + " and " + unique[unique.Count - 1];
        }

        /// <summary>
        /// Null and "" count as equal.
        /// </summary>
        static bool Same(string x, string y) { return (x ?? "") == (y ?? ""); }

        static bool SameList(List<string> x, List<string> y)
        {
            // Order-sensitive: the same addons in a different order count as changed.
            return (x ?? new List<string>()).SequenceEqual(y ?? new List<string>());
        }

        // JSON compare that ignores key order and null-valued properties (which we re-serialise as missing)
        static bool SameJson(string x, string y)
        {
            // Equal raw strings are the fast path. Blank text counts as JSON null, and text that
            // fails to parse counts as different.
            if ((x ?? "") == (y ?? "")) return true;
            try
            {
                var a = string.IsNullOrWhiteSpace(x) ? JValue.CreateNull() : StripNulls(JToken.Parse(x));
                var b = string.IsNullOrWhiteSpace(y) ? JValue.CreateNull() : StripNulls(JToken.Parse(y));
                return JToken.DeepEquals(a, b);
            }
            catch { return false; }
        }

        /// <summary>
        /// Mutates the token in place and recurses. Null properties are removed only from objects,
        /// so a null element of an array stays.
        /// </summary>
        static JToken StripNulls(JToken token)
        {
            if (token is JObject o)
            {
                foreach (var p in o.Properties().ToList())
                {
                    if (p.Value.Type == JTokenType.Null) p.Remove(); else StripNulls(p.Value);
                }
            }
            else if (token is JArray arr)
            {
                foreach (var item in arr) StripNulls(item);
            }
            return token;
        }

        /// <summary>
        /// Property names excluded from the unknown-key fallback. RuleBookUpdated is listed but not
        /// compared above, so a change to it alone yields no reason and ends with Changed false.
        /// </summary>
        static readonly HashSet<string> KnownFields = new HashSet<string>
        {
            "Id","Class","Name","Game","PatchId","MandatoryPatchAddons","OptionalPatchAddons","AccentColor",
            "Description","JoinMessage","CategoryId","Visibility","Config","LadderRules",
            "RuleBook","RuleBookUpdated",
        };
    }

    /// <summary>
    /// A struct, so assigning it copies the fields, but both copies keep pointing at the same addon
    /// lists.
    /// </summary>
    public struct ArenaInfo
    {
        public string Id;
        public string Class;
        public string Name;
        public string Game;
        public string PatchId;
        public List<string> MandatoryPatchAddons;
        public List<string> OptionalPatchAddons;
        public Color AccentColor;
        public string Description;
        public string JoinMessage;
        public string CategoryId;
        public string Visibility;
        public string Config;
        public string LadderRules;
        public string RuleBook;
        public long RuleBookUpdated;

        /// <summary>
        /// Every field is first set to a default, then the parameters overwrite them. LadderRules,
        /// RuleBook and RuleBookUpdated are not parameters, so they stay "", null and 0 unless an
        /// initializer sets them, as the With methods do.
        /// </summary>
        public ArenaInfo(string id, string @class, string name, string game, string patchId, List<string> mandatoryPatchAddons, List<string> optionalPatchAddons, Color accentColor, string description, string joinMessage, string categoryId, string visibility, string config)
        {
            this.Id = "";
            this.Class = "";
            this.Name = "";
            this.Game = "";
            this.PatchId = "";
            this.MandatoryPatchAddons = new List<string>();
            this.OptionalPatchAddons = new List<string>();
            this.AccentColor = Color.White;
            this.Description = "";
            this.JoinMessage = "";
            this.CategoryId = "";
            this.Visibility = "";
            this.Config = "";
            this.LadderRules = "";
            this.RuleBook = null;
            this.RuleBookUpdated = 0L;
            this.Id = id;
            this.Class = @class;
            this.Name = name;
            this.Game = game;
            this.PatchId = patchId;
            this.MandatoryPatchAddons = mandatoryPatchAddons;
            this.OptionalPatchAddons = optionalPatchAddons;
            this.AccentColor = accentColor;
            this.Description = description;
            this.JoinMessage = joinMessage;
            this.CategoryId = categoryId;
            this.Visibility = visibility;
            this.Config = config;
        }

        /// <summary>
        /// Runs for new ArenaInfo() and gives a fresh Guid Id, "New arena", BFME1, orange and
        /// "visible". default(ArenaInfo) skips this constructor and leaves every reference field
        /// null.
        /// </summary>
        public ArenaInfo()
        {
            this.Id = "";
            this.Class = "";
            this.Name = "";
            this.Game = "";
            this.PatchId = "";
            this.MandatoryPatchAddons = new List<string>();
            this.OptionalPatchAddons = new List<string>();
            this.AccentColor = Color.White;
            this.Description = "";
            this.JoinMessage = "";
            this.CategoryId = "";
            this.Visibility = "";
            this.Config = "";
            this.LadderRules = "";
            this.Id = Guid.NewGuid().ToString();
            this.Class = "";
            this.Name = "New arena";
            this.Game = "BFME1";
            this.PatchId = "";
            this.MandatoryPatchAddons = new List<string>();
            this.OptionalPatchAddons = new List<string>();
            this.AccentColor = Color.Orange;
            this.Description = "";
            this.JoinMessage = "";
            this.CategoryId = "";
            this.Visibility = "visible";
            this.Config = "";
            this.LadderRules = "";
            this.RuleBook = null;
            this.RuleBookUpdated = 0L;
        }

        /// <summary>
        /// BFME1 gives 0, BFME2 gives 1, and anything else, null included, gives 2.
        /// </summary>
        public int GameNumber()
        {
            if (this.Game == "BFME1")
                return 0;
            return this.Game == "BFME2" ? 1 : 2;
        }
        /// <summary>
        /// Exact, case-sensitive match, so "disabled" and "Hidden" both count as listed here.
        /// </summary>
        public bool IsListed()
        {
            return this.Visibility != "hidden" && this.Visibility != "unlisted";
        }
        /// <summary>
        /// Drops Config and the rule book text. RuleBookUpdated is kept only when a rule book
        /// existed, so 0 means there is none.
        /// </summary>
        public ArenaInfo WithoutConfig()
        {
            return new ArenaInfo(this.Id, this.Class, this.Name, this.Game, this.PatchId, this.MandatoryPatchAddons, this.OptionalPatchAddons, this.AccentColor, this.Description, this.JoinMessage, this.CategoryId, this.Visibility, "")
            {
                LadderRules = this.LadderRules,
                RuleBook = null,
                RuleBookUpdated = string.IsNullOrWhiteSpace(this.RuleBook) ? 0L : this.RuleBookUpdated
            };
        }
        /// <summary>
        /// Copies every other field, including LadderRules and the rule book, which the constructor
        /// does not take.
        /// </summary>
        public ArenaInfo WithNewConfig(string newConfig)
        {
            return new ArenaInfo(this.Id, this.Class, this.Name, this.Game, this.PatchId, this.MandatoryPatchAddons, this.OptionalPatchAddons, this.AccentColor, this.Description, this.JoinMessage, this.CategoryId, this.Visibility, newConfig)
            {
                LadderRules = this.LadderRules,
                RuleBook = this.RuleBook,
                RuleBookUpdated = this.RuleBookUpdated
            };
        }
        /// <summary>
        /// Same copy as WithNewConfig, with only the category replaced; the addon lists are shared
        /// with the original.
        /// </summary>
        public ArenaInfo WithNewCategoryId(string newCategoryId)
        {
            return new ArenaInfo(this.Id, this.Class, this.Name, this.Game, this.PatchId, this.MandatoryPatchAddons, this.OptionalPatchAddons, this.AccentColor, this.Description, this.JoinMessage, newCategoryId, this.Visibility, this.Config)
            {
                LadderRules = this.LadderRules,
                RuleBook = this.RuleBook,
                RuleBookUpdated = this.RuleBookUpdated
            };
        }
    }
}
