using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Surveys;

/// <summary>A survey prompt as the in-game survey window renders it: scale5 carries
/// labels, single_choice/string_set carry the pickable options.</summary>
public class SurveyPrompt
{
    public string Id { get; set; } = "";
    public string Header { get; set; } = "";
    public string Question { get; set; } = "";
    public string AnswerKind { get; set; } = ""; // scale5 | single_choice | string_set
    public List<string> Labels { get; set; } = new();
    /// <summary>Pickable options. Answers cite Key; Label is display text.</summary>
    public List<SurveyOption> Options { get; set; } = new();
    /// <summary>
    /// Defaults to a follow-up whose conditions are "never", so nothing extra is asked unless set.
    /// </summary>
    public SurveyFollowUp FollowUp { get; set; } = new();
}

/// <summary>One labelled option. Key is the stable answer identity; Label is display
/// text.</summary>
public class SurveyOption
{
    public string Key { get; set; } = "";
    public string Label { get; set; } = "";
}

/// <summary>Structured follow-up: chips and/or an open text box, each asked only under
/// its condition.</summary>
public class SurveyFollowUp
{
    public string ChipsWhen { get; set; } = "never"; // never | low | always
    public string ChipsPrompt { get; set; } = "";
    public List<SurveyOption> Chips { get; set; } = new();
    public string TextWhen { get; set; } = "never";
    public string TextPrompt { get; set; } = "";
    public string Thanks { get; set; } = "Thanks, that helps.";

    /// <summary>Condition matcher: "always" always; "low" → a scale5 score of 1..3;
    /// anything else never.</summary>
    public static bool AppliesAt(string when, int score, string answerKind)
    {
        // Comparisons are exact and case-sensitive; any other spelling is treated as never.
        if (when == "always") return true;
        if (when == "low")
            return answerKind == "scale5" && score >= 1 && score <= 3;
        return false;
    }
}

/// <summary>An offer: the opt-out verdict plus the one prompt this trigger resolves to
/// (Prompt null = nothing to ask). AskId identifies the ask.</summary>
public class SurveyOffer
{
    public bool OptedOut { get; set; }
    public SurveyPrompt? Prompt { get; set; }
    public string AskId { get; set; } = "";
}
