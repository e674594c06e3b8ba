using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Tournaments;

/// <summary>A match's published draw: the armies pair, or one pair per game, and the maps.</summary>
public class TournamentMatchDraw
{
    /// <summary>The match sides this draw was made for.</summary>
    public string SideA = "", SideB = "";
    public long DrawnAtMs;

    /// <summary>One drawn pair for the whole match.</summary>
    public List<int> ArmiesA = new(), ArmiesB = new();
    /// <summary>Per-game draws, one entry per game in play order. Empty when one pair covers the match.</summary>
    public List<DrawnMatchup> Games = new();
    /// <summary>Maps by game position. Empty entries = no pick yet.</summary>
    public List<string> Maps = new();
    public Dictionary<string, int> Picks = new();
    public string DrawnBy = "", RevealPart = "";

    /// <summary>Reveal progress of this draw.</summary>
    public int Reveal, RevealGame;

    /// <summary>
    /// A non-empty Games list overrides the single ArmiesA/ArmiesB pair.
    /// </summary>
    public bool PerGame => Games != null && Games.Count > 0;

    /// <summary>Every lineup pair drawn: the single match pair, or each game's pair.</summary>
    public bool HasMatchup { get => PerGame ? Games.TrueForAll(GameDrawn) : (ArmiesA != null && ArmiesB != null && ArmiesA.Count > 0 && ArmiesB.Count > 0); }

    /// <summary>Every map slot picked.</summary>
    public bool HasMaps { get => Maps != null && Maps.Count > 0 && Maps.TrueForAll(x => !string.IsNullOrEmpty(x)); }

    /// <summary>Any map slot picked yet.</summary>
    public bool HasAnyMaps { get => Maps != null && Maps.Exists(x => !string.IsNullOrEmpty(x)); }

    /// <summary>Any matchup sub-part drawn yet.</summary>
    public bool HasAnyMatchup { get => PerGame ? Games.Exists(GameDrawn) : HasMatchup; }

    public static bool GameDrawn(DrawnMatchup g) => g != null && g.ArmiesA != null && g.ArmiesB != null && g.ArmiesA.Count > 0 && g.ArmiesB.Count > 0;

    /// <summary>The drawn lineup of `side` ("A"/"B") for game `game` of this match, whether one pair
    /// covers the match or each game drew its own.</summary>
    public List<int> LineupFor(string side, int game)
    {
        // Any side other than "A" reads side B.
        if (!PerGame) return side == "A" ? ArmiesA : ArmiesB;
        // An out-of-range or missing game gives an empty lineup rather than throwing.
        if (game < 0 || game >= Games.Count || Games[game] == null) return new List<int>();
        return side == "A" ? Games[game].ArmiesA : Games[game].ArmiesB;
    }

    /// <summary>Distinct matchup slots: 0/1 for a single pair, one per game for per-game draws.</summary>
    public int MatchupSlots { get => PerGame ? Games.Count : (HasMatchup ? 1 : 0); }

    /// <summary>This draw was made for the given match's sides.</summary>
    public bool IsFor(TournamentMatch m) =>
        m != null && !string.IsNullOrEmpty(m.SideA) && !string.IsNullOrEmpty(m.SideB)
        && SideA == m.SideA && SideB == m.SideB;
}
