namespace QuabeVio.WorkshopKit.Data;

/// <summary>The games, numbered as entries store them (0 BFME1, 1 BFME2, 2 RotWK).</summary>
public enum BfmeGame
{
    Bfme = 0,
    BfmeTwo = 1,
    RotWk = 2
}
