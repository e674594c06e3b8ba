using Newtonsoft.Json;

namespace QuabeVio.Shared.Data.Reports {
    // A text's translation state: none, pending or ready, with the translated text once it is ready.
    public class TextTranslationView
    {
        /// <summary>
        /// One of None, Pending or Ready below; other values make HasText false.
        /// </summary>
        public int State;
        public const int None = 0;
        public const int Pending = 1;
        public const int Ready = 2;
        /// <summary>
        /// A ready state with empty text still counts as having no text.
        /// </summary>
        public bool HasText => State == Ready && !string.IsNullOrEmpty(Text);
        // The language of the translation, "" when there is none
        public string Lang = "";
        // The readable name of Lang
        public string LanguageName = "";
        public string Text = "";
    }
}
