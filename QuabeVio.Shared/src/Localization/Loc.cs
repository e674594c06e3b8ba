/*
 * Keeps the process-wide string table for the active language and serves lookups from it, falling
 * back to English and then to the key itself. Initialize picks the stored choice or the OS
 * language, subscribes to external changes and calls Apply. Apply builds a complete Table, swaps
 * it into the volatile _table, then notifies the LanguageChanged handlers. ApplyAccountLanguage,
 * SetLanguage and OnExternalChange all switch languages through Apply, while TIn serves other
 * languages from tables cached per code in _byCode. Each table merges embedded JSON with an
 * on-disk overlay, and the "qps" code yields an accented pseudo-translation of English.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;

namespace QuabeVio.Shared.Localization
{
	public static class Loc
	{
		private static bool _initialized;

		public static event Action? LanguageChanged;

		/// <summary>
		/// When set, external changes run Apply through this delegate; when null, OnUiThread runs
		/// the work on the calling thread.
		/// </summary>
		public static Action<Action>? UiInvoker;

		private static void OnUiThread(Action work)
		{
			Action<Action>? invoker = UiInvoker;
			if (invoker == null)
			{
				work();
				return;
			}
			try
			{
				invoker(work);
			}
			catch (Exception)
			{
				// The invoker targets a host dispatcher; if it is gone there is no
				// UI thread left to notify and nothing to clean up.
			}
		}

		public static Language Current => _table.Language;

		public static string CurrentCode => _table.Language.Code;

		public static CultureInfo DisplayCulture => _table.Culture;

		/// <summary>
		/// Gets the languages that can be offered to the user as choices in a language
		/// picker.
		/// </summary>
		public static IReadOnlyList<Language> AvailableForPicker => Languages.Selectable;

		/// <summary>
		/// Only the language whose code matches the OS-supported code (ignoring case) gets the
		/// localized suffix; null yields an empty string.
		/// </summary>
		public static string PickerLabel(Language language)
		{
			if (language == null)
				return string.Empty;
			if (!string.Equals(language.Code, OsLanguage.SupportedCodeOrDefault, StringComparison.OrdinalIgnoreCase))
				return language.Endonym;
			return language.Endonym + " " + T("language.systemDefaultSuffix");
		}

		public static void Initialize()
		{
			// The flag is set under the lock before setup runs, so a concurrent second caller
			// returns at once even if the first has not finished.
			lock (_lock)
			{
				if (_initialized)
					return;
				_initialized = true;
			}

			OsLanguage.Capture();

			string? choice = LanguageStore.ReadExplicitChoice();
			if (choice == null)
				choice = OsLanguage.SupportedCodeOrDefault;

			// Removing before adding keeps this class's handler attached at most once.
			LanguageStore.ExternalChange -= OnExternalChange;
			LanguageStore.ExternalChange += OnExternalChange;
			LanguageStore.StartWatching();

			// LanguageChanged fires even on this first application.
			Apply(choice, raiseEvent: true);
		}

		/// <summary>
		/// Reconciles the displayed language with the account's setting so that both
		/// devices follow a shared account language (and a language chosen offline on
		/// either device reaches the account). A device that has never made a choice
		/// follows the machine. Returns the pending writes to flush when online: a new
		/// machine choice to push, plus a <c>langAt</c> adoption when the machine
		/// followed the account.
		/// </summary>
		public static (string LanguageCode, long LanguageAt)? ApplyAccountLanguage(string? accountCode, long accountSetAtMs)
		{
			// An account code that Languages does not recognise counts as unset, so the four
			// branches below cover set/unset on each side.
			Language? account = Languages.ByCode(accountCode);
			(string? machine, long machineAt) = LanguageStore.ReadExplicitChoiceWithTime();

			if (account == null && machine == null)
				return null;

			// Only the account is set: it is stored locally with the account's own timestamp, so
			// the next sync sees both sides equal and has nothing to push.
			if (account != null && machine == null)
			{
				LanguageStore.WriteExplicitChoice(account.Code, accountSetAtMs);
				if (account.Code != CurrentCode)
					Apply(account.Code, raiseEvent: true);
				return null;
			}

			// Only the machine is set: its code and time are returned so the caller can push them
			// to the account.
			if (account == null && machine != null)
			{
				if (machine != CurrentCode)
					Apply(machine, raiseEvent: true);
				return (machine, machineAt);
			}

			// Both sides are set - the most recent timestamp wins, so a change made
			// offline on either device reaches the account and stays put instead of
			// being silently overwritten by this sync.
			if (accountSetAtMs > machineAt)
			{
				LanguageStore.WriteExplicitChoice(account!.Code, accountSetAtMs);
				if (account.Code != CurrentCode)
					Apply(account.Code, raiseEvent: true);
				return null;
			}

			if (machine != CurrentCode)
				Apply(machine!, raiseEvent: true);
			// Null only when code and time already agree, e.g. "de"@500 on both sides; machine
			// "fr"@900 against account "de"@500 returns ("fr", 900).
			return machine == account!.Code && machineAt == accountSetAtMs
				? null
				: (machine!, machineAt);
		}

		private static void OnExternalChange()
		{
			try
			{
				// A cleared choice falls back to the OS language, so deleting the stored value
				// switches the display back to the machine default.
				string? choice = LanguageStore.ReadExplicitChoice() ?? OsLanguage.SupportedCodeOrDefault;
				if (choice == CurrentCode)
					return;
				string applied = choice;
				OnUiThread(() => Apply(applied, raiseEvent: true));
			}
			catch (Exception)
			{
				// The change file may be read mid-write by another process; the next
				// notification (or the next launch) picks up the value.
			}
		}

		/// <summary>
		/// Unknown codes are ignored entirely; a known code is persisted even when it is already
		/// current, so it is recorded as an explicit choice.
		/// </summary>
		public static void SetLanguage(string code, bool persistLocally = true)
		{
			Language? target = Languages.ByCode(code);
			if (target == null)
				return;

			if (persistLocally)
				LanguageStore.WriteExplicitChoice(target.Code);

			if (target.Code == CurrentCode)
				return;

			Apply(target.Code, raiseEvent: true);
		}

		private static void Apply(string code, bool raiseEvent)
		{
			// An unknown code falls back to Languages.Default instead of failing.
			Language language = Languages.ByCode(code) ?? Languages.Default;
			// The table is fully built before assignment, so readers see either the old or the new
			// table, never a partial one.
			_table = BuildTable(language);
			if (raiseEvent)
			{
				// Each handler runs separately, so one that throws does not stop the rest; its
				// exception is discarded.
				foreach (Delegate handler in LanguageChanged?.GetInvocationList() ?? Array.Empty<Delegate>())
				{
					try { ((Action)handler)(); }
					catch (Exception) { }
				}
			}
		}

		private static CultureInfo ResolveCulture(string code)
		{
			try
			{
				// The pseudo-locale formats numbers and dates as English; a code with no matching
				// culture gets the invariant culture.
				if (code == "qps")
					return CultureInfo.GetCultureInfo("en");
				return CultureInfo.GetCultureInfo(code);
			}
			catch (CultureNotFoundException)
			{
				return CultureInfo.InvariantCulture;
			}
		}

		/// <summary>
		/// An empty translation counts as missing: if the current table maps "x" to "", the English
		/// value is returned, and the key itself if English lacks it too.
		/// </summary>
		public static string T(string key)
		{
			if (string.IsNullOrEmpty(key))
				return string.Empty;
			// Reading _table once keeps both lookups on the same table even if Apply swaps it
			// mid-call.
			Table table = _table;
			if (table.Strings.TryGetValue(key, out string? value) && !string.IsNullOrEmpty(value))
				return value;
			if (table.English.TryGetValue(key, out string? fallback) && !string.IsNullOrEmpty(fallback))
				return fallback;
			return key; // visible miss marker
		}

		/// <summary>
		/// With null args the raw template is returned, placeholders untouched.
		/// </summary>
		public static string T(string key, object? args)
		{
			string template = T(key);
			if (args == null)
				return template;
			Table table = _table;
			return MessageFormatter.Format(template, MessageFormatter.ToArgs(args), table.Language.Plurals, table.Culture);
		}

		/// <summary>
		/// Checks only the current language, not the English fallback that T would use.
		/// </summary>
		public static bool HasKey(string key) => _table.Strings.ContainsKey(key);

		/// <summary>
		/// Only a whole string like "{menu.open}" whose key exists in either table is translated;
		/// "{a b}", "{}" or an unknown key come back unchanged.
		/// </summary>
		public static string Resolve(string? textOrKey)
		{
			if (string.IsNullOrEmpty(textOrKey))
				return textOrKey ?? string.Empty;
			if (textOrKey.Length > 2 && textOrKey[0] == '{' && textOrKey[^1] == '}')
			{
				string key = textOrKey.Substring(1, textOrKey.Length - 2);
				if (LooksLikeKey(key) && (_table.Strings.ContainsKey(key) || _table.English.ContainsKey(key)))
					return T(key);
			}
			return textOrKey;
		}

		/// <summary>
		/// Replaces each "{key}" that exists in either table and copies every other brace group
		/// verbatim; "Hi {user.name}, {x y}" translates the first and keeps "{x y}", and text after
		/// an unclosed '{' is copied as is.
		/// </summary>
		public static string Splice(string? template)
		{
			if (string.IsNullOrEmpty(template) || template.IndexOf('{') < 0)
				return template ?? string.Empty;

			var sb = new StringBuilder(template.Length + 32);
			int i = 0;
			while (i < template.Length)
			{
				int start = template.IndexOf('{', i);
				if (start < 0)
				{
					sb.Append(template, i, template.Length - i);
					break;
				}
				int end = template.IndexOf('}', start + 1);
				if (end < 0)
				{
					sb.Append(template, i, template.Length - i);
					break;
				}
				sb.Append(template, i, start - i);
				string candidate = template.Substring(start + 1, end - start - 1);
				Table table = _table;
				if (LooksLikeKey(candidate) && (table.Strings.ContainsKey(candidate) || table.English.ContainsKey(candidate)))
					sb.Append(T(candidate));
				else
					sb.Append(template, start, end - start + 1);
				i = end + 1;
			}
			return sb.ToString();
		}

		/// <summary>
		/// Rejecting whitespace, commas and braces leaves brace groups with spaces or commas
		/// untouched, so they are never taken for keys.
		/// </summary>
		private static bool LooksLikeKey(string s)
		{
			if (s.Length == 0)
				return false;
			foreach (char c in s)
				if (char.IsWhiteSpace(c) || c == ',' || c == '{' || c == '}')
					return false;
			return true;
		}

		public static IReadOnlyDictionary<string, string> CurrentStrings => _table.Strings;
		public static IReadOnlyDictionary<string, string> EnglishStrings => _table.English;

		/// <summary>
		/// For English, Strings and English are the same dictionary instance.
		/// </summary>
		private sealed class Table
		{
			public required Language Language;
			public required Dictionary<string, string> Strings;
			public required Dictionary<string, string> English;
			public required CultureInfo Culture;
		}

		private static Table BuildTable(Language language)
		{
			// English is reloaded on every build so it can serve as the fallback for any language.
			Dictionary<string, string> english = LoadStrings("en");
			Dictionary<string, string> strings;
			if (language.Code == "en")
				strings = english;
			else if (language.Code == "qps")
				strings = BuildPseudo(english);
			else
				strings = LoadStrings(language.Code);
			return new Table
			{
				Language = language,
				Strings = strings,
				English = english,
				Culture = ResolveCulture(language.Code)
			};
		}

		/// <summary>
		/// Unknown codes resolve to the default language first, so they all share one cache entry;
		/// cached tables are never rebuilt and are separate from _table.
		/// </summary>
		private static Table TableFor(string languageCode)
		{
			Language language = Languages.ByCode(languageCode) ?? Languages.Default;
			return _byCode.GetOrAdd(language.Code, code => BuildTable(Languages.ByCode(code) ?? Languages.Default));
		}

		/// <summary>
		/// Returns the code actually served, e.g. the default language's code for an unknown input.
		/// </summary>
		public static string ResolveCode(string languageCode) => TableFor(languageCode).Language.Code;

		/// <summary>
		/// Same fallback order as T, but against the cached table for the given code.
		/// </summary>
		public static string TIn(string languageCode, string key)
		{
			if (string.IsNullOrEmpty(key))
				return string.Empty;
			Table table = TableFor(languageCode);
			if (table.Strings.TryGetValue(key, out string? value) && !string.IsNullOrEmpty(value))
				return value;
			if (table.English.TryGetValue(key, out string? fallback) && !string.IsNullOrEmpty(fallback))
				return fallback;
			return key;
		}

		public static string TIn(string languageCode, string key, object? args)
		{
			string template = TIn(languageCode, key);
			if (args == null)
				return template;
			Table table = TableFor(languageCode);
			return MessageFormatter.Format(template, MessageFormatter.ToArgs(args), table.Language.Plurals, table.Culture);
		}

		/// <summary>
		/// Overlay values overwrite embedded ones key by key; if either source is missing or
		/// unparsable, the other is used alone.
		/// </summary>
		private static Dictionary<string, string> LoadStrings(string code)
		{
			var merged = new Dictionary<string, string>(StringComparer.Ordinal);
			Merge(merged, ReadEmbedded(code));
			Merge(merged, ReadOverlay(code));
			return merged;
		}

		private static void Merge(Dictionary<string, string> into, Dictionary<string, string>? from)
		{
			if (from == null)
				return;
			foreach (KeyValuePair<string, string> pair in from)
				into[pair.Key] = pair.Value;
		}

		private static Dictionary<string, string>? ReadEmbedded(string code)
		{
			try
			{
				Assembly assembly = typeof(Loc).Assembly;
				using Stream? stream = assembly.GetManifestResourceStream("strings/" + code + ".json");
				if (stream == null)
					return null;
				using var reader = new StreamReader(stream, Encoding.UTF8);
				return ParseJson(reader.ReadToEnd());
			}
			catch (Exception)
			{
				return null; // malformed embedded resource: degrade to English / key
			}
		}

		private static Dictionary<string, string>? ReadOverlay(string code)
		{
			try
			{
				// Overlays live in a "translations" folder under the language store directory.
				string path = Path.Combine(LanguageStore.DirectoryPath, "translations", code + ".json");
				if (!File.Exists(path))
					return null;
				return ParseJson(File.ReadAllText(path));
			}
			catch (Exception)
			{
				return null; // an unreadable / locked overlay just leaves the embedded text
			}
		}

		private static Dictionary<string, string>? ParseJson(string json)
		{
			try
			{
				var map = new Dictionary<string, string>(StringComparer.Ordinal);
				foreach (KeyValuePair<string, JToken?> pair in JObject.Parse(json))
				{
					// Skip null entries and metadata keys starting with '_' - only real
					// translated keys belong in the table.
					if (pair.Value == null || pair.Value.Type == JTokenType.Null || (pair.Key.Length > 0 && pair.Key[0] == '_'))
						continue;
					// Non-string JSON values are stored as their ToString text, so a number 5
					// becomes "5".
					map[pair.Key] = pair.Value.ToString();
				}
				return map;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Supplies the initial _table, so T works before Initialize has run.
		/// </summary>
		private static Table BuildFallbackTable()
		{
			Dictionary<string, string> english;
			try
			{
				english = LoadStrings("en");
			}
			catch (Exception)
			{
				// Embedded en.json missing/unreadable even at worst-case startup: start
				// empty so the visible-miss key marker still renders instead of a crash.
				english = new Dictionary<string, string>(StringComparer.Ordinal);
			}
			return new Table
			{
				Language = Languages.Default,
				Strings = english,
				English = english,
				Culture = CultureInfo.GetCultureInfo("en")
			};
		}

		/// <summary>
		/// Keeps every English key, so pseudo mode shows no fallbacks except keys missing from
		/// English itself.
		/// </summary>
		private static Dictionary<string, string> BuildPseudo(Dictionary<string, string> english)
		{
			var map = new Dictionary<string, string>(english.Count, StringComparer.Ordinal);
			foreach (KeyValuePair<string, string> pair in english)
				map[pair.Key] = Pseudo(pair.Value);
			return map;
		}

		/// <summary>
		/// Text inside braces is copied unaccented so placeholders still match; padding is 40% of
		/// the letters outside braces, at least one. "Open {n} files" has 9 such letters,
		/// 9*0.4=3.6, giving 3 dots.
		/// </summary>
		private static string Pseudo(string source)
		{
			var sb = new StringBuilder(source.Length + source.Length / 2 + 4);
			sb.Append('⟦');
			bool inBrace = false;
			int letters = 0;
			foreach (char c in source)
			{
				if (c == '{') inBrace = true;
				else if (c == '}') inBrace = false;
				if (inBrace || c == '}')
				{
					sb.Append(c);
					continue;
				}
				sb.Append(Accent(c));
				if (char.IsLetter(c))
					letters++;
			}
			int padding = Math.Max(1, (int)(letters * 0.4));
			sb.Append(' ');
			sb.Append('·', padding);
			sb.Append('⟧');
			return sb.ToString();
		}

		/// <summary>
		/// Only ASCII letters are mapped; every other character passes through unchanged.
		/// </summary>
		private static char Accent(char c) => c switch
		{
			'a' => 'á', 'b' => 'ƀ', 'c' => 'ç', 'd' => 'ð', 'e' => 'é', 'f' => 'ƒ', 'g' => 'ĝ',
			'h' => 'ĥ', 'i' => 'í', 'j' => 'ĵ', 'k' => 'ķ', 'l' => 'ļ', 'm' => 'ɱ', 'n' => 'ñ',
			'o' => 'ó', 'p' => 'ƥ', 'q' => 'ɋ', 'r' => 'ŕ', 's' => 'ŝ', 't' => 'ţ', 'u' => 'ú',
			'v' => 'ṽ', 'w' => 'ŵ', 'x' => 'ẋ', 'y' => 'ý', 'z' => 'ž',
			'A' => 'Á', 'B' => 'Ɓ', 'C' => 'Ç', 'D' => 'Ð', 'E' => 'É', 'F' => 'Ƒ', 'G' => 'Ĝ',
			'H' => 'Ĥ', 'I' => 'Í', 'J' => 'Ĵ', 'K' => 'Ķ', 'L' => 'Ļ', 'M' => 'Ɱ', 'N' => 'Ñ',
			'O' => 'Ó', 'P' => 'Ƥ', 'Q' => 'Ɋ', 'R' => 'Ŕ', 'S' => 'Ŝ', 'T' => 'Ţ', 'U' => 'Ú',
			'V' => 'Ṽ', 'W' => 'Ŵ', 'X' => 'Ẋ', 'Y' => 'Ý', 'Z' => 'Ž',
			_ => c
		};
		/// <summary>
		/// Volatile so a table swapped in by Apply is seen by readers on other threads.
		/// </summary>
		private static volatile Table _table = BuildFallbackTable();
		private static readonly object _lock = new object();
		/// <summary>
		/// Keyed by the resolved language code using ordinal comparison.
		/// </summary>
		private static readonly ConcurrentDictionary<string, Table> _byCode = new(StringComparer.Ordinal);

	}
}
