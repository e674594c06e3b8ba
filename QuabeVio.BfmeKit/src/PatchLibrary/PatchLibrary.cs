/*
 * Defines the data shapes for patch snapshots and diffs, and a line-based parser that turns
 * SAGE-style INI text into trees of IniBlock. Parse walks the lines once and keeps a stack of open
 * blocks, so nesting comes from End lines. `#define` lines write into the caller's macro
 * dictionary as they are met, so a define only affects later lines and defines build up when one
 * dictionary is reused across calls. Property values go through Substitute, which expands macros
 * and then folds `#ADD`-style arithmetic with Evaluate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace QuabeVio.BfmeKit.PatchLibrary;

public sealed class PatchSnapshot
{
    public int    SchemaVersion { get; set; }
    public int    Game          { get; set; }

    public string EntryGuid   { get; set; } = "";
    public string EntryName   { get; set; } = "";
    public string Version     { get; set; } = "";

    public long   ExtractedAtMs { get; set; }

    public List<PatchFaction>                Factions { get; set; } = new();
    /// <summary>
    /// Objects are keyed by string, so adding a second object under an existing key replaces the
    /// first.
    /// </summary>
    public Dictionary<string, PatchObject>   Objects  { get; set; } = new();
    public List<string>                      Warnings { get; set; } = new();
}

// One translatable piece of a label or title. Key is a string-table key;
// Text carries literal text.
public sealed class PatchText
{
    public string Key  { get; set; } = "";
    public string Text { get; set; } = "";
}

public sealed class PatchStatGroup
{
    public string               Key      { get; set; } = "";
    public string               Title    { get; set; } = "";    // English title (build-time fallback)
    public string               TitleKey { get; set; } = "";    // string key for client-side translation
    public List<PatchText>      TitleParts { get; set; } = new(); // title as per-fragment translatable pieces
    public List<PatchStat>      Rows     { get; set; } = new();
}

public sealed class PatchStat
{
    public string         Key          { get; set; } = "";
    public string         Label        { get; set; } = "";    // English (the build-time fallback)
    public string         LabelKey     { get; set; } = "";    // string-table key, when the label is one
    public List<PatchText> LabelParts  { get; set; } = new(); // label as per-fragment translatable pieces
    public string         Value        { get; set; } = "";     // formatted (English, with unit)
    public string         ValueKey     { get; set; } = "";     // string-table key, when the value is one
    /// <summary>
    /// Null when the row has no numeric form; Value is still the text to show.
    /// </summary>
    public double?        Number       { get; set; }       // numeric twin for changes and sorting
    public bool           LowerIsBetter{ get; set; }
}

// Attaches a row's label/value translation keys and fragments after the row is built.
public static class PatchStatExtensions
{
    /// <summary>
    /// A null argument leaves the existing field unchanged, while an empty string does overwrite
    /// it. The row is changed in place and the same instance is returned, so calls can chain onto a
    /// row constructor.
    /// </summary>
    public static PatchStat With(this PatchStat r, string? labelKey, List<PatchText>? parts = null, string? valueKey = null)
    {
        if (labelKey   != null) r.LabelKey  = labelKey;
        if (parts      != null) r.LabelParts = parts;
        if (valueKey   != null) r.ValueKey  = valueKey;
        return r;
    }
}

public sealed class PatchLibraryIndex
{
    public bool                     Locked  { get; set; }
    public List<PatchLibraryEntry>  Patches { get; set; } = new();
}

public sealed class PatchSnapshotResponse
{
    public bool           Locked    { get; set; }
    public string         Status    { get; set; } = "";
    public PatchSnapshot? Snapshot  { get; set; }
    public string         ImageBaseUrl { get; set; } = "";
}

// ---- Patch diff ------------------------------------------------------------

public sealed class PatchDiffResponse
{
    public bool         Locked       { get; set; }
    public string       Status       { get; set; } = "";
    public PatchDiff?   Diff         { get; set; }
    public string       ImageBaseUrl { get; set; } = "";
}

public sealed class PatchObjectDiff
{
    public string                 Id      { get; set; } = "";
    public string                 Name    { get; set; } = "";
    public string                 Kind    { get; set; } = "";
    public string                 Faction { get; set; } = "";
    public string                 Image   { get; set; } = "";
    public string                 Change  { get; set; } = "";
    public List<PatchStatChange>  Stats   { get; set; } = new();
}

/// <summary>
/// Carries the group title and the label in the same three forms PatchStatGroup and PatchStat use
/// (English text, key, fragments), plus separate keys for the old and new values.
/// </summary>
public sealed class PatchStatChange
{
    public string          Group      { get; set; } = "";
    public string          GroupKey   { get; set; } = "";     // title key of the group
    public List<PatchText> GroupParts { get; set; } = new();  // group title fragments
    public string          Label      { get; set; } = "";
    public string          LabelKey   { get; set; } = "";     // the stat label's own key
    public List<PatchText> LabelParts { get; set; } = new();  // label fragments
    public string          Old        { get; set; } = "";
    public string          OldKey     { get; set; } = "";     // old value's own key
    public string          New        { get; set; } = "";
    public string          NewKey     { get; set; } = "";
    public int             Direction  { get; set; }
}

/// <summary>
/// One parsed block: Type is the opening keyword with its case as written, Args are the tokens
/// after it, and Line is 1-based.
/// </summary>
public sealed class IniBlock
{
    public string        Type   = "";
    public List<string>  Args   = new();
    public List<IniProp> Props  = new();
    public List<IniBlock> Children = new();
    public string        File   = "";
    public int           Line;

    /// <summary>
    /// A missing first or second argument yields an empty string, never null.
    /// </summary>
    public string Name      => Args.Count > 0 ? Args[0] : "";
    public string ModuleTag => Args.Count > 1 ? Args[1] : "";

    public string? Get(string key)
    {
        // Scans from the end, so when a key appears twice the later line wins. The match ignores
        // case, and the method returns null only when no property has the key.
        for (int i = Props.Count - 1; i >= 0; i--)
            if (string.Equals(Props[i].Key, key, StringComparison.OrdinalIgnoreCase)) return Props[i].Value;
        return null;
    }

    /// <summary>
    /// Returns every value for the key in file order, evaluated lazily on enumeration.
    /// </summary>
    public IEnumerable<string> GetAll(string key)
        => Props.Where(p => string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase)).Select(p => p.Value);

    public IEnumerable<IniBlock> ChildrenOf(string type)
        => Children.Where(c => string.Equals(c.Type, type, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Deep copy: the Args list and every property and child block are rebuilt recursively, so
    /// editing the clone leaves the source tree unchanged.
    /// </summary>
    public IniBlock Clone() => new()
    {
        Type = Type, Args = new(Args), File = File, Line = Line,
        Props = Props.Select(p => new IniProp(p.Key, p.Value)).ToList(),
        Children = Children.Select(c => c.Clone()).ToList(),
    };
}

public sealed record IniProp(string Key, string Value);

public static class SageIni
{
    // Block openers whose keyword is followed inline by '='.
    private static readonly HashSet<string> EqOpeners = new(StringComparer.OrdinalIgnoreCase)
    {
        "Draw", "Body", "Behavior", "ClientUpdate", "ClientBehavior",
        "ModelConditionState", "AnimationState", "TransitionState",
        "IdleAnimationState", "DefaultAnimationState", "SoundUpgrade", "LodOptions", "SoundState",
        "MeleeBehavior", "ThreatBreakdown",
    };

    // Animation state blocks, inside which `Animation =` always opens a block.
    private static readonly HashSet<string> AnimationStates = new(StringComparer.OrdinalIgnoreCase)
        { "AnimationState", "IdleAnimationState", "DefaultAnimationState", "TransitionState" };

    /// <summary>
    /// Keywords that open a block even when followed by further tokens without an '='.
    /// </summary>
    private static readonly HashSet<string> WordOpeners = new(StringComparer.OrdinalIgnoreCase)
    {
        "ReplaceModule", "AddModule", "InheritableModule", "OverrideableByLikeKind",
        "ThreatBreakdown", "Animation",
    };

    // Single-word lines that are plain fields rather than block openers.
    private static readonly HashSet<string> BareFields = new(StringComparer.OrdinalIgnoreCase) { "StateName" };

    /// <summary>
    /// Also used inside Parse: a column-0 line starting with one of these, while a block is still
    /// open, is treated as a new definition.
    /// </summary>
    public static readonly HashSet<string> TopLevelTypes = new(StringComparer.OrdinalIgnoreCase)
    {
        "Object", "ChildObject", "ObjectReskin", "Weapon", "Armor", "Upgrade", "CommandSet",
        "CommandButton", "Science", "SpecialPower", "PlayerTemplate", "Locomotor", "MappedImage",
        "ExperienceLevel", "ModifierList", "Rank", "ObjectCreationList", "FXList",
        "ExperienceScalarTable", "GameData", "FXParticleSystem",
    };

    /// <summary>
    /// Each line is classified in turn: script body, preprocessor line, top-level opener, recovery
    /// from a missing End, End, `key = value` line, bare opener, or `key value` property. Finished
    /// root blocks go to result.Blocks and problems go to result.Warnings; nothing is thrown for
    /// malformed nesting.
    /// </summary>
    public static IniParseResult Parse(string text, string fileName, IDictionary<string, string> macros)
    {
        var result = new IniParseResult();
        var stack  = new Stack<IniBlock>();
        bool inScript = false;
        // Splitting on '\n' and trimming '\r' per line handles both LF and CRLF files.
        var lines = text.Split('\n');

        for (int i = 0; i < lines.Length; i++)
        {
            string raw = lines[i].TrimEnd('\r');
            string s   = StripComment(raw).Trim();
            if (s.Length == 0) continue;

            // Everything between BeginScript and EndScript is skipped, End lines included, so
            // script bodies never pop the block stack.
            if (inScript)
            {
                if (FirstToken(s).Equals("EndScript", StringComparison.OrdinalIgnoreCase)) inScript = false;
                continue;
            }

            string kw = FirstToken(s);

            if (kw.Equals("#define", StringComparison.OrdinalIgnoreCase))
            {
                var toks = SplitTokens(s);
                // `#define NAME a b` stores "a b", `#define NAME` stores an empty string, and a
                // bare `#define` is ignored.
                if (toks.Count >= 3)      macros[toks[1]] = string.Join(" ", toks.Skip(2));
                else if (toks.Count == 2) macros[toks[1]] = "";
                continue;
            }
            if (kw.StartsWith("#")) continue;   // other preprocessor directives

            if (stack.Count == 0)
            {
                // Top level.
                if (kw.Equals("End", StringComparison.OrdinalIgnoreCase))
                {
                    result.Warnings.Add($"{fileName}:{i + 1}: End with no open block");
                    continue;
                }
                // raw[0] is safe here because s is non-empty, so raw is too. An indented top-level
                // keyword is warned about but still opens a block.
                if (char.IsWhiteSpace(raw[0]))
                    result.Warnings.Add($"{fileName}:{i + 1}: indented '{kw}' at top level");
                var blk = new IniBlock { Type = kw, File = fileName, Line = i + 1 };
                // Only text after an '=' becomes arguments: "Weapon = Sword" and "Weapon Sword"
                // both give Args ["Sword"].
                string rest = s[kw.Length..];
                int eq = rest.IndexOf('=');
                if (eq >= 0) rest = rest[(eq + 1)..];
                blk.Args = SplitTokens(rest);
                stack.Push(blk);
                continue;
            }

            // A new column-0 definition while a block is unclosed means that block
            // dropped its closing End. Close it back at the root and reprocess this
            // line there.
            if (!char.IsWhiteSpace(raw[0]) && TopLevelTypes.Contains(kw) && s.Contains(' ') && !s.Contains('='))
            {
                // Stack<T> enumerates from the top, so Last() is the root block. Only that root is
                // added to the result, and i-- makes the loop reread this line with an empty
                // stack, where it opens a new top-level block.
                var open = stack.Last();
                result.Warnings.Add($"{fileName}:{i + 1}: '{kw}' at column 0 inside unclosed {open.Type} {open.Name} (line {open.Line})");
                while (stack.Count > 1) stack.Pop();
                result.Blocks.Add(stack.Pop());
                i--; continue;
            }

            if (kw.Equals("End", StringComparison.OrdinalIgnoreCase))
            {
                // A popped block becomes a child of the block below it, or a finished root when it
                // was the last on the stack.
                var done = stack.Pop();
                if (stack.Count == 0) result.Blocks.Add(done);
                else stack.Peek().Children.Add(done);
                continue;
            }
            if (kw.Equals("BeginScript", StringComparison.OrdinalIgnoreCase)) { inScript = true; continue; }

            int eqIdx = s.IndexOf('=');
            if (eqIdx >= 0)
            {
                // Block arguments keep the raw right-hand side, while properties get macro
                // substitution.
                string lhs = s[..eqIdx].Trim();
                string rhs = s[(eqIdx + 1)..].Trim();

                // An opener keyword followed by further tokens before the '='
                if (lhs.Contains(' ') || lhs.Contains('\t'))
                {
                    var t = SplitTokens(lhs);
                    // Example: "Draw Foo = Bar" becomes lhs "Draw" and rhs "Foo Bar", so it opens
                    // a Draw block with Args ["Foo", "Bar"].
                    if (EqOpeners.Contains(t[0])) { rhs = string.Join(" ", t.Skip(1)) + " " + rhs; lhs = t[0]; }
                }

                // Inside an animation-state block, `Animation =` always opens a block. Elsewhere
                // it opens one only when AnimationBlockFollows judges from the next statement that
                // a body follows.
                if (EqOpeners.Contains(lhs) ||
                    (lhs.Equals("AddEmotion", StringComparison.OrdinalIgnoreCase) && rhs.StartsWith("OVERRIDE", StringComparison.OrdinalIgnoreCase)) ||
                    rhs.Equals("FCurve", StringComparison.OrdinalIgnoreCase) ||
                    (lhs.Equals("Animation", StringComparison.OrdinalIgnoreCase) &&
                     (AnimationStates.Contains(stack.Peek().Type) ||
                      AnimationBlockFollows(lines, i, raw))))
                {
                    stack.Push(new IniBlock { Type = lhs, Args = SplitTokens(rhs), File = fileName, Line = i + 1 });
                }
                else
                    stack.Peek().Props.Add(new IniProp(lhs, Substitute(rhs, macros)));
                continue;
            }

            var toks2 = SplitTokens(s);
            // True when a ';' in the raw line is followed by '='. Stripping that comment left a
            // lone word, which must then not be taken for a block opener.
            bool breaksByComment = raw.IndexOf(';') is >= 0 and var cIdx &&
                                   raw[(cIdx + 1)..].TrimStart().StartsWith("=");

            // A lone identifier such as "Prerequisites" opens a block with no arguments. A
            // BareFields word instead falls through and becomes a property with an empty value.
            if (toks2.Count == 1 && IsIdentifier(kw) && !breaksByComment && !BareFields.Contains(kw))
            {
                stack.Push(new IniBlock { Type = kw, File = fileName, Line = i + 1 });
                continue;
            }

            // Otherwise the first token is the key and the remaining tokens, rejoined with single
            // spaces, form the value.
            if (WordOpeners.Contains(kw) || EqOpeners.Contains(kw))
                stack.Push(new IniBlock { Type = kw, Args = toks2.Skip(1).ToList(), File = fileName, Line = i + 1 });
            else
                stack.Peek().Props.Add(new IniProp(kw, Substitute(string.Join(" ", toks2.Skip(1)), macros)));
        }

        // At end of file, open blocks are reported and, as in the column-0 case, only the root is
        // added to the result.
        if (stack.Count > 0)
        {
            var open = stack.Last();
            result.Warnings.Add($"{fileName}: end of file inside unclosed {open.Type} {open.Name} (line {open.Line})");
            while (stack.Count > 1) stack.Pop();
            result.Blocks.Add(stack.Pop());
        }
        return result;
    }

    // Decides whether an `Animation =` line opens a block, judging by the next statement.
    private static bool AnimationBlockFollows(string[] lines, int i, string raw)
    {
        for (int k = i + 1; k < lines.Length; k++)
        {
            string r = lines[k].TrimEnd('\r');
            string s = StripComment(r).Trim();
            if (s.Length == 0) continue;
            string kw = FirstToken(s);
            if (kw.StartsWith("Animation", StringComparison.OrdinalIgnoreCase)) return true;
            if (kw.Equals("End", StringComparison.OrdinalIgnoreCase))
                return Indent(r) >= Indent(raw) && Indent(raw) > 0;
            return Indent(r) > Indent(raw);
        }
        return false;
    }

    /// <summary>
    /// Spaces count 1 and tabs count 4; counting stops at the first other character.
    /// </summary>
    private static int Indent(string line)
    {
        int n = 0;
        foreach (char c in line) { if (c == ' ') n++; else if (c == '\t') n += 4; else break; }
        return n;
    }

    /// <summary>
    /// Returns the first token of the next non-blank line after i, or an empty string when none
    /// remains.
    /// </summary>
    private static string NextToken(string[] lines, int i)
    {
        for (int k = i + 1; k < lines.Length; k++)
        {
            string s = StripComment(lines[k]).Trim();
            if (s.Length > 0) return FirstToken(s);
        }
        return "";
    }

    private static bool IsIdentifier(string s)
    {
        // Letters (any Unicode letter), digits and underscores only, and the first character must
        // not be a digit.
        if (s.Length == 0 || !(char.IsLetter(s[0]) || s[0] == '_')) return false;
        foreach (char c in s) if (!(char.IsLetterOrDigit(c) || c == '_')) return false;
        return true;
    }

    /// <summary>
    /// Cuts at whichever of ';' or "//" comes first, with no regard for quotes: "Damage = 5 ; x //
    /// y" becomes "Damage = 5 ".
    /// </summary>
    public static string StripComment(string line)
    {
        int end = line.Length;
        int semi = line.IndexOf(';');
        if (semi >= 0) end = semi;
        int slashes = line.IndexOf("//", StringComparison.Ordinal);
        if (slashes >= 0 && slashes < end) end = slashes;
        return line[..end];
    }

    /// <summary>
    /// Expects trimmed input and stops at whitespace or '=', so "Behavior=Foo" yields "Behavior".
    /// </summary>
    private static string FirstToken(string trimmed)
    {
        int i = 0;
        while (i < trimmed.Length && !char.IsWhiteSpace(trimmed[i]) && trimmed[i] != '=') i++;
        return trimmed[..i];
    }

    /// <summary>
    /// Runs of spaces and tabs count as one separator, and empty tokens are dropped.
    /// </summary>
    public static List<string> SplitTokens(string s)
        => s.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).ToList();

    // Resolve #define macros and inline #ADD(x y) expressions. Iterates so macros
    // that alias other macros resolve fully.
    public static string Substitute(string value, IDictionary<string, string> macros)
    {
        if (value.Length == 0) return value;
        string current = value;
        // Each pass swaps whole tokens for macro values, so chains resolve one step per pass: with
        // A→"B" and B→"5", "A" becomes "B", then "5", and the third pass finds nothing and stops.
        // Eight passes bound cyclic definitions. Whether lookups ignore case depends on the
        // dictionary's comparer.
        for (int pass = 0; pass < 8 && macros.Count > 0; pass++)
        {
            var tokens = SplitTokens(current);
            bool changed = false;
            for (int i = 0; i < tokens.Count; i++)
            {
                if (macros.TryGetValue(tokens[i], out var v)) { tokens[i] = v; changed = true; continue; }
                // "Prefix:MACRO" tokens have the part after the colon substituted.
                int p = tokens[i].IndexOf(':');
                // The colon must be neither the first nor the last character, so "Name:MAXHP" has
                // MAXHP replaced but ":X" and "X:" are left alone.
                if (p > 0 && p < tokens[i].Length - 1 && macros.TryGetValue(tokens[i][(p + 1)..], out var pv))
                { tokens[i] = tokens[i][..(p + 1)] + pv; changed = true; }
            }
            if (!changed) break;
            // Spacing is normalised to single spaces only when a pass changed something; otherwise
            // the value comes back as given.
            current = string.Join(" ", tokens);
        }
        return current.Contains('#') ? Evaluate(current) : current;
    }

    /// <summary>
    /// Each operand may carry a trailing '%', which is matched and then dropped, so "#MULTIPLY(50%
    /// 2)" evaluates to 100. Exponent notation is not matched.
    /// </summary>
    private static readonly Regex Expr = new(@"#(ADD|SUBTRACT|MULTIPLY|DIVIDE)\(\s*(-?[0-9]*\.?[0-9]+)%?\s+(-?[0-9]*\.?[0-9]+)%?\s*\)",
        RegexOptions.IgnoreCase);

    private static string Evaluate(string s)
    {
        // The leftmost complete expression is replaced each round, which resolves nesting from the
        // inside: "#ADD(#MULTIPLY(2 3) 1)" becomes "#ADD(6 1)" and then "7". Text that never
        // matches is returned unchanged, and 64 rounds bound the loop.
        for (int guard = 0; guard < 64; guard++)
        {
            var m = Expr.Match(s);
            if (!m.Success) break;
            double a = double.Parse(m.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture);
            double b = double.Parse(m.Groups[3].Value, System.Globalization.CultureInfo.InvariantCulture);
            // The default branch is DIVIDE, and a zero divisor yields 0 rather than infinity.
            double r = m.Groups[1].Value.ToUpperInvariant() switch
            {
                "ADD"      => a + b,
                "SUBTRACT" => a - b,
                "MULTIPLY" => a * b,
                _          => b == 0 ? 0 : a / b,
            };
            // Rounded to four places with trailing zeros dropped: 10/4 gives "2.5" and 1/3 gives
            // "0.3333".
            string w = Math.Round(r, 4).ToString("0.####", System.Globalization.CultureInfo.InvariantCulture);
            s = s[..m.Index] + w + s[(m.Index + m.Length)..];
        }
        return s;
    }
}
