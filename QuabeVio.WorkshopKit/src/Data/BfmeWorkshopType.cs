namespace QuabeVio.WorkshopKit.Data;

/// <summary>Package types, numbered as entries store them.</summary>
public enum BfmeWorkshopType
{
    Patch = 0,
    Mod = 1,
    Enhancement = 2,
    MapPack = 3
}
