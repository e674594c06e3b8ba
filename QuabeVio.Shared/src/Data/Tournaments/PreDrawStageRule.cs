namespace QuabeVio.Shared.Data.Tournaments;

/// <summary>Which parts of a match's draw are revealed ahead of the match: the matchups, the maps,
/// and whether the matchup reveal is limited to random armies.</summary>
public class PreDrawStageRule
{
    public bool Matchups, Maps, RandomArmies;
    public bool Any => Matchups || Maps;
    /// <summary>
    /// Only meaningful when matchups are revealed ahead of time.
    /// </summary>
    public bool RandomSplit => Matchups && RandomArmies;
}
