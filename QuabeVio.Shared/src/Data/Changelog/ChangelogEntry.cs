/*
 * Holds one changelog entry's id, date, title and notes, all set together by its constructor.
 */
namespace QuabeVio.Shared.Data.Changelog {
    public struct ChangelogEntry {
        public string Id;
        public long Date;
        public string Title;
        public string Notes;

        public ChangelogEntry(string id, long date, string title, string notes) {
            this.Id = id;
            this.Date = date;
            this.Title = title;
            this.Notes = notes;
        }
    }
}
