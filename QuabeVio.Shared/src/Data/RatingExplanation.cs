using System.Collections.Generic;

namespace QuabeVio.Shared.Utils
{
    /// <summary>
    /// Carries the structured context behind an end-of-match rating change,
    /// so a client can decide for itself how to render it.
    /// </summary>
    public sealed class RatingExplanation
    {
        /// <summary>Title shown above the body.</summary>
        public string Title = "";

        /// <summary>Body lines.</summary>
        public List<string> Lines = new();

        /// <summary>The formula used for the rating.</summary>
        public string Formula = "";

        public bool IsEmpty => Lines.Count == 0;
    }
}
