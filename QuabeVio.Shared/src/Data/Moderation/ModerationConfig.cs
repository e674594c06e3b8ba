/*
 * A fixed set of ban presets by reason code, a lookup that returns null for an unknown code, and a
 * linear escalation of punishment hours by the number of prior offenses.
 */
namespace QuabeVio.Shared.Data.Moderation;

public struct ModerationPreset
{
    public string ReasonCode;
    public string Label;
    public int BaseHours;
    public string Reason;
    public bool ReplaysCheckboxRelevant;

    public ModerationPreset(string reasonCode, string label, int baseHours, string reason, bool replays = false)
    {
        ReasonCode = reasonCode;
        Label = label;
        BaseHours = baseHours;
        Reason = reason;
        ReplaysCheckboxRelevant = replays;
    }
}

public static class ModerationConfig
{
    public static readonly ModerationPreset[] Presets =
    [
        new("anti_cheat", "ANTI-CHEAT", 72, "You triggered the anti-cheat system."),
        new("flaming", "FLAMING / TOXIC", 24, "Flaming or toxic behavior."),
        new("offensive", "OFFENSIVE CONTENT", 24, "Offensive content (name, profile picture, or chat)."),
        new("dodging", "DODGING", 72, "Dodging matches."),
        new("cheating", "CHEATING", 168, "Cheating.", true),
        new("custom", "CUSTOM", 0, ""),
    ];

    /// <summary>
    /// Casting to the nullable type makes FirstOrDefault return null when no code matches, instead
    /// of a default struct with empty fields.
    /// </summary>
    public static ModerationPreset? GetPreset(string reasonCode) =>
        Presets.Cast<ModerationPreset?>().FirstOrDefault(p => p!.Value.ReasonCode == reasonCode);

    // Hours of a punishment given the number of prior offenses for the same reason.
    public static int EscalatedHours(int baseHours, int priorOffenseCount) =>
        baseHours * (priorOffenseCount + 1);
}
