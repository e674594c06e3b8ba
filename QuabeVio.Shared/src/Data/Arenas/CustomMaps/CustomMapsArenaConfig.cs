/*
 * Settings for a custom-maps arena: timeouts, game, fill wait and revision.
 */
namespace QuabeVio.Shared.Data.Arenas.CustomMaps;

public class CustomMapsArenaConfig
{
    public string Timeouts = "45,600,130,90";

    public string Game = "";

    public int FillWaitSeconds = 60;

    public int ConfigRevision;
}
