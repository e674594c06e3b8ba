/*
 * Renders ICU-style message patterns. Format parses a pattern once into a tree of literal,
 * argument, pound, plural and select nodes, caches that tree by its pattern text, and then walks
 * it against an argument dictionary. Parse, ParseArgument, ParsePlural and ParseSelect recurse
 * into each other and share one position index passed by ref, so each returns with pos just past
 * the text it consumed. Render picks plural branches through PluralRules for the given family and
 * formats numbers with the given culture. ToArgs turns a dictionary or an object's public
 * properties into the argument dictionary that Format expects.
 */
namespace QuabeVio.Shared.Localization;

using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using System.Text;

/// <summary>
/// Small ICU-message-format interpreter for the .NET half, independent
/// of ICU libraries. Supports {name} substitution and
/// {name, plural, keyword {text}...} with # standing for the (offset
/// adjusted) number. Apostrophes only act as quoting when they open a
/// pattern with a brace or # ('' is a literal quote), exactly like ICU.
/// Braces carrying any other argument type ({count, date}) render in
/// substituted form - message translators avoid those.
/// </summary>
public static class MessageFormatter
{
    /// <summary>
    /// Keyed by the exact pattern text and never trimmed. Nodes are not changed after parsing, so
    /// one cached tree can serve every call and every thread.
    /// </summary>
    private static readonly ConcurrentDictionary<string, Node[]> _cache = new();

    public static string Format(string pattern, IReadOnlyDictionary<string, object?>? args,
                                PluralFamily family, CultureInfo culture)
    {
        if (string.IsNullOrEmpty(pattern)) return pattern ?? string.Empty;
        // A pattern with no brace and no apostrophe has nothing to parse. A top-level '#' is plain
        // text anyway, so the pattern is returned unchanged and never cached.
        if (pattern.IndexOf('{') < 0 && pattern.IndexOf('\'') < 0) return pattern;

        // GetOrAdd may run the factory more than once for the same pattern under contention. Only
        // one result is kept.
        var tree = _cache.GetOrAdd(pattern, p =>
        {
            try
            {
                int pos = 0;
                return Parse(p, ref pos, stopAtBrace: false);
            }
            catch (Exception)
            {
                // Any exception while parsing is caught here, such as Substring throwing on an
                // unterminated "{name". The whole pattern then becomes one literal, so the raw
                // text is shown rather than the call failing.
                return new Node[]
                {
                    new LiteralNode(p) // malformed pattern renders literally
                };
            }
        });

        var sb = new StringBuilder(pattern.Length + 16);
        Render(tree, sb, args, family, culture, null, 0);
        return sb.ToString();
    }

    // ---------------------------------------------------------------
    // Arguments accepted by Format/L: a dictionary, any object with
    // public properties (anonymous or not), or null.
    // ---------------------------------------------------------------
    public static IReadOnlyDictionary<string, object?>? ToArgs(object? boxed)
    {
        if (boxed == null) return null;
        // A plain Dictionary<string, object?> implements IReadOnlyDictionary, so it is returned as
        // is and keeps its own key comparer. Lookups may then be case-sensitive, unlike the copies
        // built below.
        if (boxed is IReadOnlyDictionary<string, object?> roDict) return roDict;
        // Copies into a case-insensitive dictionary. Two keys that differ only in case make the
        // Dictionary constructor throw.
        if (boxed is IDictionary<string, object?> dict)
            return new Dictionary<string, object?>(dict, StringComparer.OrdinalIgnoreCase);

        // Reflection runs once per argument type. Later calls with the same anonymous type reuse
        // the cached PropertyInfo array.
        var props = _propertyCache.GetOrAdd(boxed.GetType(),
            t => t.GetProperties(BindingFlags.Public | BindingFlags.Instance));
        var result = new Dictionary<string, object?>(props.Length, StringComparer.OrdinalIgnoreCase);
        foreach (var prop in props)
        {
            // Indexers need index arguments, and GetValue without them would throw, so they are
            // skipped.
            if (prop.GetIndexParameters().Length != 0) continue;
            result[prop.Name] = prop.GetValue(boxed);
        }
        return result;
    }

    private static readonly ConcurrentDictionary<Type, PropertyInfo[]> _propertyCache = new();

    // ---------------------------------------------------------------
    // Pattern tree
    // ---------------------------------------------------------------
    private abstract class Node
    {
    }

    private sealed class LiteralNode : Node
    {
        public readonly string Text;

        public LiteralNode(string text) => Text = text;
    }

    private sealed class PoundNode : Node
    {
    }

    private sealed class ArgNode : Node
    {
        public readonly string Name;
        public readonly bool AsNumber;
        public readonly bool IntegerOnly;

        public ArgNode(string name, bool asNumber, bool integerOnly)
        {
            Name = name;
            AsNumber = asNumber;
            IntegerOnly = integerOnly;
        }
    }

    private sealed class PluralNode : Node
    {
        public readonly string Name;
        public readonly double Offset;
        public readonly Dictionary<string, Node[]> Branches;
        public readonly Dictionary<double, Node[]> Exact;

        public PluralNode(string name, double offset, Dictionary<string, Node[]> branches, Dictionary<double, Node[]> exact)
        {
            Name = name;
            Offset = offset;
            Branches = branches;
            Exact = exact;
        }
    }

    private sealed class SelectNode : Node
    {
        public readonly string Name;
        public readonly Dictionary<string, Node[]> Branches;

        public SelectNode(string name, Dictionary<string, Node[]> branches)
        {
            Name = name;
            Branches = branches;
        }
    }

    // ---------------------------------------------------------------
    // Parser
    // ---------------------------------------------------------------
    private static Node[] Parse(string s, ref int pos, bool stopAtBrace)
    {
        var nodes = new List<Node>();
        var literal = new StringBuilder();

        // Merges adjacent literal characters into one LiteralNode. It runs before every
        // non-literal node and at the end, so the text order is kept.
        void FlushLiteral()
        {
            if (literal.Length > 0)
            {
                nodes.Add(new LiteralNode(literal.ToString()));
                literal.Clear();
            }
        }

        while (pos < s.Length)
        {
            char c = s[pos];

            // Only plural and select bodies stop here. The '}' is left for the caller to consume.
            // At top level a stray '}' is kept as text.
            if (c == '}' && stopAtBrace)
                break;

            if (c == '\'')
            {
                // A doubled apostrophe is always one literal quote, inside or outside a quoted
                // run. For example, "it''s" renders as "it's".
                if (pos + 1 < s.Length && s[pos + 1] == '\'')
                {
                    literal.Append('\'');
                    pos += 2;
                    continue;
                }

                // Quoting only means anything before a brace-carrying pattern.
                if (pos + 1 < s.Length && (s[pos + 1] == '{' || s[pos + 1] == '}' || s[pos + 1] == '#'))
                {
                    // Everything up to the next single apostrophe is copied verbatim, so
                    // "'{name}'" renders the text "{name}". An unclosed quote runs to the end of
                    // the pattern.
                    pos++;
                    while (pos < s.Length)
                    {
                        if (s[pos] == '\'')
                        {
                            if (pos + 1 < s.Length && s[pos + 1] == '\'')
                            {
                                literal.Append('\'');
                                pos += 2;
                                continue;
                            }
                            pos++; // closing quote
                            break;
                        }
                        literal.Append(s[pos]);
                        pos++;
                    }
                    continue;
                }

                // An apostrophe before any other character is literal, so "don't" is unchanged.
                literal.Append('\'');
                pos++;
                continue;
            }

            // '#' becomes a PoundNode only inside a plural or select body. Render fills it with
            // the plural number minus the offset.
            if (c == '#' && stopAtBrace)
            {
                FlushLiteral();
                nodes.Add(new PoundNode());
                pos++;
                continue;
            }

            if (c == '{')
            {
                FlushLiteral();
                pos++;
                nodes.Add(ParseArgument(s, ref pos));
                continue;
            }

            literal.Append(c);
            pos++;
        }

        FlushLiteral();
        return nodes.ToArray();
    }

    private static Node ParseArgument(string s, ref int pos)
    {
        SkipWhite(s, ref pos);
        int nameStart = pos;
        while (pos < s.Length && s[pos] != ',' && s[pos] != '}') pos++;
        string name = s.Substring(nameStart, pos - nameStart).Trim();

        // "{name}" with no type. The name is trimmed, so "{ name }" looks up "name".
        if (pos < s.Length && s[pos] == '}')
        {
            pos++;
            return new ArgNode(name, false, false);
        }
        // If the pattern ends right after the name, pos passes s.Length. The Substring below then
        // throws, and Format catches that.
        pos++; // consume ','

        SkipWhite(s, ref pos);
        int typeStart = pos;
        while (pos < s.Length && s[pos] != ',' && s[pos] != '}') pos++;
        string type = s.Substring(typeStart, pos - typeStart).Trim();

        switch (type)
        {
            case "plural":
                return ParsePlural(s, ref pos, name);
            case "select":
                return ParseSelect(s, ref pos, name);
            case "number":
            {
                bool integerOnly = false;
                if (pos < s.Length && s[pos] == ',')
                {
                    pos++;
                    SkipWhite(s, ref pos);
                    int fStart = pos;
                    while (pos < s.Length && s[pos] != '}') pos++;
                    // Only the style "integer" changes the output. Any other number style is read
                    // and ignored.
                    integerOnly = s.Substring(fStart, pos - fStart).Trim() == "integer";
                }
                if (pos < s.Length && s[pos] == '}') pos++;
                return new ArgNode(name, true, integerOnly);
            }
            default:
            {
                // date, time, duration or a custom format: not supported - drop the format.
                int depth = 1;
                // Skips the unsupported style, counting nested braces so "{d, date, {x}}" is
                // skipped whole. The loop stops on the matching '}' without moving past it, and
                // the next line consumes it.
                while (pos < s.Length && depth > 0)
                {
                    if (s[pos] == '{') depth++;
                    else if (s[pos] == '}') depth--;
                    if (depth > 0) pos++;
                }
                if (pos < s.Length && s[pos] == '}') pos++;
                return new ArgNode(name, false, false);
            }
        }
    }

    private static PluralNode ParsePlural(string s, ref int pos, string name)
    {
        var branches = new Dictionary<string, Node[]>(StringComparer.Ordinal);
        var exact = new Dictionary<double, Node[]>();
        double offset = 0;

        while (pos < s.Length && s[pos] == ',') pos++;
        SkipWhite(s, ref pos);

        while (pos < s.Length && s[pos] != '}')
        {
            SkipWhite(s, ref pos);
            if (pos >= s.Length || s[pos] == '}') break;

            int kwStart = pos;
            // A keyword ends at whitespace or '{', so "one{" and "one {" read the same.
            while (pos < s.Length && s[pos] != '{' && !char.IsWhiteSpace(s[pos]) && s[pos] != '}')
                pos++;
            string keyword = s.Substring(kwStart, pos - kwStart).Trim();
            SkipWhite(s, ref pos);

            if (keyword.StartsWith("offset:", StringComparison.Ordinal))
            {
                // "offset:1" sets the value that is subtracted before the category is chosen and
                // when '#' is printed. An unparsable offset leaves 0.
                double.TryParse(keyword.AsSpan(7), NumberStyles.Float, CultureInfo.InvariantCulture, out offset);
                continue;
            }

            // A keyword not followed by a brace ends the branch list, and the branches read so far
            // are kept.
            if (pos >= s.Length || s[pos] != '{') break;
            pos++;
            var body = Parse(s, ref pos, stopAtBrace: true);
            if (pos < s.Length && s[pos] == '}') pos++;

            // "=0" style keys are matched against the raw number, not the number minus the offset.
            // Anything else, including unknown words, goes into branches under its own name.
            if (keyword.StartsWith('=')
                && double.TryParse(keyword.AsSpan(1), NumberStyles.Float, CultureInfo.InvariantCulture, out double exactValue))
            {
                exact[exactValue] = body;
            }
            else if (keyword.Length > 0)
            {
                branches[keyword] = body;
            }
        }

        if (pos < s.Length && s[pos] == '}') pos++;
        return new PluralNode(name, offset, branches, exact);
    }

    private static SelectNode ParseSelect(string s, ref int pos, string name)
    {
        var branches = new Dictionary<string, Node[]>(StringComparer.Ordinal);

        while (pos < s.Length && s[pos] == ',') pos++;
        SkipWhite(s, ref pos);

        while (pos < s.Length && s[pos] != '}')
        {
            SkipWhite(s, ref pos);
            if (pos >= s.Length || s[pos] == '}') break;

            int kwStart = pos;
            while (pos < s.Length && s[pos] != '{' && !char.IsWhiteSpace(s[pos]) && s[pos] != '}')
                pos++;
            string keyword = s.Substring(kwStart, pos - kwStart).Trim();
            SkipWhite(s, ref pos);

            if (pos >= s.Length || s[pos] != '{') break;
            pos++;
            // Select bodies are parsed with stopAtBrace like plural bodies, so '#' inside them is
            // also a PoundNode.
            var body = Parse(s, ref pos, stopAtBrace: true);
            if (pos < s.Length && s[pos] == '}') pos++;

            if (keyword.Length > 0) branches[keyword] = body;
        }

        if (pos < s.Length && s[pos] == '}') pos++;
        return new SelectNode(name, branches);
    }

    private static void SkipWhite(string s, ref int pos)
    {
        while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
    }

    // ---------------------------------------------------------------
    // Renderer
    // ---------------------------------------------------------------
    private static void Render(Node[] nodes, StringBuilder sb, IReadOnlyDictionary<string, object?>? args,
                               PluralFamily family, CultureInfo culture, double? pluralValue, double offset)
    {
        foreach (var node in nodes)
        {
            switch (node)
            {
                case LiteralNode l:
                    sb.Append(l.Text);
                    break;
                case PoundNode:
                    // Outside any plural, pluralValue is null and '#' renders nothing.
                    if (pluralValue.HasValue) sb.Append(FormatNumber(pluralValue.Value - offset, false, culture));
                    break;
                case ArgNode a:
                {
                    object? v = Lookup(args, a.Name);
                    if (v == null)
                    {
                        // A missing or null argument renders as "{name}", so the gap shows in the
                        // UI instead of vanishing.
                        sb.Append('{').Append(a.Name).Append('}');
                        break;
                    }
                    // A number-typed argument that does not convert falls through and is written
                    // as text.
                    if (a.AsNumber && TryToDouble(v, out double num))
                    {
                        sb.Append(FormatNumber(num, a.IntegerOnly, culture));
                        break;
                    }
                    if (v is IFormattable f) sb.Append(f.ToString(null, culture));
                    else sb.Append(v.ToString());
                    break;
                }
                case PluralNode p:
                {
                    // A missing or non-numeric count renders the "other" branch with no number, so
                    // '#' in it prints nothing.
                    if (!TryToDouble(Lookup(args, p.Name), out double n))
                    {
                        if (p.Branches.TryGetValue("other", out var fallback))
                            Render(fallback, sb, args, family, culture, null, 0);
                        break;
                    }
                    // Worked example: "{n, plural, offset:1 =0 {nobody} one {# other} other {#
                    // others}}" with n = 0 matches "=0" and gives "nobody". With n = 2 there is no
                    // exact match, and 2 - 1 = 1 picks "one" under OnePlusOther, giving "1 other".
                    if (p.Exact.TryGetValue(n, out var exactBranch))
                    {
                        Render(exactBranch, sb, args, family, culture, n, p.Offset);
                        break;
                    }
                    string keyword = PluralRules.KeywordFor(PluralRules.Select(family, n - p.Offset));
                    var chosen = p.Branches.TryGetValue(keyword, out var branch) ? branch
                        : p.Branches.TryGetValue("other", out var other) ? other : null;
                    if (chosen != null) Render(chosen, sb, args, family, culture, n, p.Offset);
                    break;
                }
                case SelectNode s:
                {
                    // A null value selects "other". Non-string values are matched by their
                    // ToString text, for example "True" for a bool.
                    string value = Lookup(args, s.Name)?.ToString() ?? "other";
                    var chosen = s.Branches.TryGetValue(value, out var branch) ? branch
                        : s.Branches.TryGetValue("other", out var other) ? other : null;
                    // The enclosing plural number and offset are passed through, so '#' in a
                    // select nested inside a plural still prints the count.
                    if (chosen != null) Render(chosen, sb, args, family, culture, pluralValue, offset);
                    break;
                }
            }
        }
    }

    private static object? Lookup(IReadOnlyDictionary<string, object?>? args, string name)
    {
        if (args == null) return null;
        // Key matching follows the comparer of the dictionary that was passed in.
        return args.TryGetValue(name, out var v) ? v : null;
    }

    private static string FormatNumber(double value, bool integerOnly, CultureInfo culture)
    {
        // Comparing against double.Epsilon only accepts exact whole numbers. With en-US, 1234
        // gives "1,234" through "N0", while 1.5 takes the "N" path with the culture's default
        // decimals and gives "1.50". An integerOnly value is rounded first, so 2.6 gives "3".
        if (integerOnly || Math.Abs(value - Math.Round(value)) < double.Epsilon)
            return ((long)Math.Round(value)).ToString("N0", culture);
        return value.ToString("N", culture);
    }

    private static bool TryToDouble(object? value, out double result)
    {
        switch (value)
        {
            case null:
                result = 0;
                return false;
            case int i:
                result = i;
                return true;
            case long l:
                result = l;
                return true;
            case double d:
                result = d;
                return true;
            case float f:
                result = f;
                return true;
            case decimal m:
                result = (double)m;
                return true;
            case short sh:
                result = sh;
                return true;
            case byte b:
                result = b;
                return true;
            case uint ui:
                result = ui;
                return true;
            case ulong ul:
                result = ul;
                return true;
            case string st:
                // Strings are parsed with NumberStyles.Any under the invariant culture, so "1,000"
                // reads as 1000 whatever culture the message uses.
                return double.TryParse(st, NumberStyles.Any, CultureInfo.InvariantCulture, out result);
            default:
                // Types not listed, such as sbyte or ushort, count as non-numeric.
                result = 0;
                return false;
        }
    }
}
