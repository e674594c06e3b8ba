namespace QuabeVio.Shared.Arenas.Freeplay
{
    // One styled run of a room title.
    public struct RoomTitleRun
    {
        /// <summary>
        /// One run of text with its own bold, italic, colour and optional emote. A title is a
        /// sequence of these.
        /// </summary>
        public string Text;
        public bool Bold;
        public bool Italic;
        public string ColorHex;
        public string EmoteShortcode;
    }
}
