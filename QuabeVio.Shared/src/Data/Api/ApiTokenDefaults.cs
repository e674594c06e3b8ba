/*
 * Default per-minute rate for API tokens, set at 600.
 */
namespace QuabeVio.Shared.Data.Api
{
    public static class ApiTokenDefaults
    {
        public const int RatePerMin = 600;
    }
}
