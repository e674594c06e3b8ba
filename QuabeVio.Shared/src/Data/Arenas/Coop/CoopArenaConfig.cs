/*
 * Settings for a co-op arena: a timeouts string and campaign ids.
 */
using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Arenas.Coop;

public class CoopArenaConfig
{
    public string Timeouts = "45,600,130,90";

    public List<string> CampaignIds = new();
}
