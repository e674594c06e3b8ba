/*
 * A statistics category name paired with the number of samples it holds.
 */
namespace QuabeVio.Shared.Data.Statistics
{
    public struct StatisticListItem
    {
        public string Category;
        public int SampleCount;
    }
}
