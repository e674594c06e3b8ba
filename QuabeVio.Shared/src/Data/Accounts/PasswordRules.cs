// PasswordRules.cs

// The length rules for a password, in shared code so that every place that checks one accepts
// the same range.

// It never throws, and it names the reason as a short status word.


namespace QuabeVio.Shared.Data.Accounts
{
    public static class PasswordRules
    {
        public static readonly int MinLength = 8;
        public static readonly int MaxLength = 200;

        // "" if the password may be used, otherwise the reason it may not. Length in characters.
        public static string Validate(string password)
        {
            // A null password counts as too short, so Validate never throws. The valid length runs
            // from 8 to 200 UTF-16 code units inclusive.
            if (password == null || password.Length < MinLength) return "password_too_short";
            if (password.Length > MaxLength) return "password_too_long";
            return "";
        }

        public static bool IsValid(string password) => Validate(password) == "";
    }
}
