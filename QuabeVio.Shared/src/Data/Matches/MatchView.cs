/*
 * Plain view classes that describe matches for display. A MatchView holds teams of MatchPlayerRow
 * entries, each with labelled figures and chips, plus verdict lines, attempts, signals and an
 * optional ruling block. DodgeCaseView describes a dodge case with the same team and ruling
 * shapes, and MatchListView gathers matches and dodge cases under a title and a headline. Strings
 * and lists start empty rather than null, but the Ruling fields on MatchView and DodgeCaseView
 * have no initializer and start null.
 */
namespace QuabeVio.Shared.Data.Matches;

// A chip on a match: a short text with a colour tone.
public class MatchChip
{
    public string Text = "";
    public string Tone = "";

    public MatchChip()
    {
    }

    /// <summary>
    /// Null text or tone is stored as an empty string, so readers of a chip never see null.
    /// </summary>
    public MatchChip(string text, string tone)
    {
        Text = text ?? "";
        Tone = tone ?? "";
    }
}

// One figure of a player in the match.
public class MatchStep
{
    public string Label = "";
    public string Value = "";
    public string Sub = "";
    public string Tone = "";
}

public class MatchPlayerRow
{
    public bool IsFocus;
    public bool IsHighlight;

    public string Uuid = "";
    public string Name = "";
    public string TeamText = "";

    public List<MatchStep> Steps = [];

    public List<MatchChip> Happenings = [];
}

public class MatchAttempt
{
    public string Label = "";
    public List<MatchPlayerRow> Rows = [];
}

public class MatchVerdictLine
{
    public string Who = "";
    public string Text = "";
}

public class MatchSignals
{
    public string Who = "";
    public List<MatchChip> Chips = [];
}

// The ruling controls a caller fills in when the viewer may act on this match.
public class MatchRuling
{
    public bool CanRule;

    public string TargetKind = "";
    public string TargetId = "";
    public string Current = "";

    /// <summary>
    /// Starts as an empty chip rather than null, unlike the Ruling fields that hold this class.
    /// </summary>
    public MatchChip State = new();
    public string StateText = "";
    public string Help = "";
    public string AccidentalLabel = "";
    public string ConfirmLabel = "";
    public string AccidentalConfirmText = "";
}

public class MatchView
{
    public long StartedAtMs;
    public string MatchKey = "";

    public string Mode = "";
    public string ModeLabel = "";
    public string WhenText = "";
    public string ArenaLabel = "";

    /// <summary>
    /// Each inner list holds the rows of one team.
    /// </summary>
    public List<List<MatchPlayerRow>> Teams = [];
    public List<MatchChip> Badges = [];

    public string Incident = "";
    /// <summary>
    /// Set separately from Incident; nothing in this class keeps the flag and the text in step.
    /// </summary>
    public bool HasIncident;
    public string VerdictTone = "";

    public List<MatchVerdictLine> Verdict = [];
    public string VerdictTail = "";
    public List<MatchAttempt> Attempts = [];
    public List<MatchSignals> Signals = [];

    public string ReplayId = "";
    public string SeriesId = "";

    public bool HighlightIn;
    /// <summary>
    /// Null unless a caller assigns it, so readers must check before using it.
    /// </summary>
    public MatchRuling Ruling;

    public List<string> Log = [];
}

public class DodgeCaseView
{
    public string MatchKey = "";
    public string WhenText = "";
    public string ModeLabel = "";
    public string ArenaLabel = "";
    public List<List<MatchPlayerRow>> Teams = [];

    public string DodgerName = "";
    public string Verdict = "";
    public string Label = "";
    public string Tone = "";
    public string Why = "";
    public List<string> Facts = [];
    public string ReplayId = "";

    /// <summary>
    /// Null unless a caller assigns it, as on MatchView.
    /// </summary>
    public MatchRuling Ruling;
}

public class MatchListView
{
    public int Total;
    public string Title = "";
    public string Subtitle = "";
    public List<MatchChip> Rates = [];
    public List<MatchView> Matches = [];
    public string EmptyText = "";

    public string Headline = "";
    public string HeadlineTone = "";
    public string HeadlineHelp = "";
    public List<DodgeCaseView> Dodges = [];
}
