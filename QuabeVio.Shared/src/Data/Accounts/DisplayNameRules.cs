using System;
using System.Linq;
using System.Text;

namespace QuabeVio.Shared.Data.Accounts;

/// <summary>
/// Display name constraints, the single client-side source of truth.
/// </summary>
public static class DisplayNameRules
{
	/// <summary>Characters a display name may use: digits, upper- and lowercase ASCII,
	/// underscore, hyphen, dot, space.</summary>
	public static readonly string AllowedCharacters = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_-. ";

	/// <summary>Characters an in-game name may use: AllowedCharacters without underscore, hyphen, dot and space.</summary>
	private static readonly string IngameAllowedCharacters = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";

	/// <summary>The minimum display name length.</summary>
	public static readonly int MinLength = 4;

	/// <summary>The maximum display name length.</summary>
	public static readonly int MaxLength = 16;

	/// <summary>The maximum in-game name length.</summary>
	public static readonly int MaxIngameLength = 10;

	/// <summary>
	/// Validates a display name against every constraint.
	/// </summary>
	/// <param name="displayName">The candidate name.</param>
	/// <returns>"display_name_too_short", "display_name_too_long",
	/// "display_name_starts_with_space", "display_name_invalid_characters",
	/// "display_name_no_letters_or_digits", or the empty string when valid.</returns>
	public static string Validate(string displayName)
	{
		// The checks run in order and the first failure is returned. A null name reports as too
		// short rather than throwing.
		if (displayName == null || displayName.Length < MinLength)
		{
			return "display_name_too_short";
		}

		if (displayName.Length > MaxLength)
		{
			return "display_name_too_long";
		}

		// Only a leading space is rejected. Trailing and inner spaces pass this check.
		if (displayName.StartsWith(" "))
		{
			return "display_name_starts_with_space";
		}

		if (displayName.Any(x => !AllowedCharacters.Contains(x)))
		{
			return "display_name_invalid_characters";
		}

		// This runs last, after the character check. A name such as "_-. _" (all allowed
		// characters, but none of them letters or digits) reaches this point and fails here.
		if (!HasUsableIngameName(displayName))
		{
			return "display_name_no_letters_or_digits";
		}

		return string.Empty;
	}

	/// <summary>True when <paramref name="displayName"/> passes <see cref="Validate"/>.</summary>
	public static bool IsValid(string displayName)
	{
		return Validate(displayName) == string.Empty;
	}

	/// <summary>Human-readable validation failure; unknown codes get a generic
	/// fallback rather than leaking an internal code to the UI.</summary>
	public static string Describe(string code)
	{
		switch (code)
		{
			case "display_name_too_short":
				return $"Display name must be at least {MinLength} characters.";

			case "display_name_too_long":
				return $"Display name must be at most {MaxLength} characters.";

			case "display_name_starts_with_space":
				return "Display name cannot start with a space.";

			case "display_name_invalid_characters":
				return "Display name has an invalid character.";

			case "display_name_no_letters_or_digits":
				return "Display name needs at least one letter or number.";

			// This code and user_not_found are never returned by Validate. They are kept here so
			// codes produced elsewhere also get a readable message.
			case "display_name_already_in_use":
				return "That display name is already taken.";

			case "user_not_found":
				return "That account no longer exists.";

			default:
				return "That display name cannot be used.";
		}
	}

	/// <summary>
	/// True when the name meets the minimum length, does not start with a space
	/// and uses only allowed characters.
	/// </summary>
	public static bool IsAcceptableForPlay(string displayName)
	{
		// These are the same checks as Validate minus the maximum length and the in-game-name
		// requirement. A 20-character name, or "____", is therefore acceptable for play while
		// failing Validate.
		if (displayName == null || displayName.Length < MinLength)
		{
			return false;
		}

		if (displayName.StartsWith(" "))
		{
			return false;
		}

		return displayName.All(x => AllowedCharacters.Contains(x));
	}

	/// <summary>
	/// Conforms a display name to the in-game alphabet: drops every character
	/// outside IngameAllowedCharacters and caps the result at maxChars. An empty
	/// result means nothing usable remained.
	/// </summary>
	public static string ConformForGame(string displayName, int maxChars)
	{
		// Null and empty input both return "", which callers treat as "nothing usable".
		if (string.IsNullOrEmpty(displayName))
		{
			return "";
		}

		var conformed = new StringBuilder();
		foreach (var c in displayName)
		{
			if (IngameAllowedCharacters.Contains(c))
			{
				conformed.Append(c);
				// The cap is tested after each append, so the loop stops at exactly maxChars kept
				// characters. With maxChars of 0 or less, the first kept character is still
				// appended before the test, so one character comes out.
				if (conformed.Length >= maxChars)
				{
					break;
				}
			}
		}

		return conformed.ToString();
	}

	/// <summary>
	/// True when two display names conform to the same non-empty in-game name,
	/// ignoring case (so "Ma_Po" and "MaPo" collide).
	/// </summary>
	public static bool ConformedNameCollides(string a, string b)
	{
		// Both sides are capped at MaxIngameLength (10) before comparing. Names that differ only
		// after their tenth kept character collide: "Abcdefghij1" and "abcdefghij2" both become
		// "abcdefghij" when case is ignored.
		var lhs = ConformForGame(a, MaxIngameLength);
		var rhs = ConformForGame(b, MaxIngameLength);
		// Two names that both conform to empty are never reported as colliding. They fail Validate
		// anyway.
		return lhs.Length > 0 && rhs.Length > 0 && string.Equals(lhs, rhs, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// True when the name keeps at least one character after conforming to the
	/// in-game alphabet.
	/// </summary>
	public static bool HasUsableIngameName(string displayName)
	{
		return ConformForGame(displayName, MaxIngameLength).Length > 0;
	}
}
