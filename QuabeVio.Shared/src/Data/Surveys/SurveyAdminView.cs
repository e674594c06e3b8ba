using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Surveys;

/// <summary>Read-side projection for the Surveys admin panel: the catalogue rows plus the
/// detail of the selected prompt. HasDetail false = no prompt selected.</summary>
public class SurveyAdminView
{
    public bool HasDetail { get; set; }
    /// <summary>Catalogue rows for the sidebar.</summary>
    public List<SurveyAdminRow> Prompts { get; set; } = new();
    public string PromptId { get; set; } = "";
    public string Header { get; set; } = "";
    public string Question { get; set; } = "";
    public string AnswerKind { get; set; } = "";
    /// <summary>Count per score 1..5 (index 0 = score 1).</summary>
    public int[] ScoreCounts { get; set; } = new int[5];
    public List<string> Labels { get; set; } = new();
    /// <summary>Choice tallies, keyed by option key.</summary>
    public Dictionary<string, int> ChoiceCounts { get; set; } = new();
    /// <summary>Response tags, tag → count.</summary>
    public Dictionary<string, int> TagCounts { get; set; } = new();
    public List<SurveyAdminComment> Comments { get; set; } = new();
    public int Asked { get; set; }
    public int Answered { get; set; }
    public int Dismissed { get; set; }
    public int WithComment { get; set; }
    public double AverageScore { get; set; }
    /// <summary>Participation over time for this prompt.</summary>
    public List<SurveyTrendBucket> Trend { get; set; } = new();
    /// <summary>Bucket width of <see cref="Trend"/>, for axis labeling.</summary>
    public string TrendGranularity { get; set; } = "";
}

/// <summary>One bucket of a prompt's participation trend.</summary>
public class SurveyTrendBucket
{
    public long StartMs { get; set; }
    public string Label { get; set; } = "";
    public int Asked { get; set; }
    public int Answered { get; set; }
    public int Dismissed { get; set; }
    public double AverageScore { get; set; }
}

/// <summary>One catalogue row for the sidebar, with the selected window's counts.</summary>
public class SurveyAdminRow
{
    public string PromptId { get; set; } = "";
    public string Header { get; set; } = "";
    public string AnswerKind { get; set; } = "";
    public bool IsActive { get; set; }
    public int Asked { get; set; }
    public int Answered { get; set; }
    public int Dismissed { get; set; }
    public double AverageScore { get; set; }
}

/// <summary>One open-text answer to review.</summary>
public class SurveyAdminComment
{
    public string Tags { get; set; } = "";
    public string Text { get; set; } = "";
    public int Score { get; set; }
    public long AtMs { get; set; }
}

/// <summary>Editable shape for a catalogue mutation. Defaults let a new prompt need only
/// the identity + question.</summary>
public class SurveyPromptEdit
{
    public string Id { get; set; } = "";
    public string Header { get; set; } = "";
    public string Question { get; set; } = "";
    public string AnswerKind { get; set; } = "scale5"; // scale5 | single_choice | string_set
    public string AnswerParams { get; set; } = "{}";
    public string FollowUp { get; set; } = "{}";
    public string TriggerKind { get; set; } = "after_game";
    public string TriggerParams { get; set; } = "{}";
    public string Audience { get; set; } = "{}";
    public int Priority { get; set; }
    /// <summary>
    /// Percent of eligible players sampled; values at or above 100 always pass, at or below 0
    /// never.
    /// </summary>
    public int SamplePct { get; set; } = 30;
    /// <summary>
    /// Days before the same prompt may be re-asked; negative never re-asks.
    /// </summary>
    public int CooldownDays { get; set; } = 21;
    /// <summary>
    /// -1 means no response cap, matching IsLive's maxResponses &gt;= 0 check.
    /// </summary>
    public int MaxResponses { get; set; } = -1;
    public bool IsActive { get; set; } = true;
    /// <summary>True when updating an existing row.</summary>
    public bool Exists { get; set; }
}
