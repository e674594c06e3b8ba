using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json;
using QuabeVio.Shared.API;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Static;
using QuabeVio.SharedUi.Elements;
using QuabeVio.SharedUi.Elements.BuiltInPopups;

namespace QuabeVio.WorkshopStudio.Logic;

/// <summary>
/// The signed-in account and the saved login. The saved login sits in the suite's shared settings
/// folder, so MissionControl, which keeps its login there too, signs in and out with the studio.
/// </summary>
public static class AuthManager
{
    public static PlayerAccount CurentUser = new();

    private sealed class SavedLogin
    {
        public string Email = "";
        public string Password = "";
    }

    private static string SavedLoginPath => Path.Combine(ArenaSharedSettings.SettingsPath, "login.json");

    /// <summary>
    /// Signs in with the saved login, else asks for email and password until the server accepts
    /// them, showing its refusal. False when the user closes the sign-in; the app then shuts down.
    /// </summary>
    public static async Task<bool> SignIn()
    {
        string message = "Sign in with your account.";
        var saved = ReadSavedLogin();
        if (saved != null)
        {
            if (await TryAuthenticate(saved.Email, saved.Password) is { } refusal)
                message = "Your saved login was refused: " + refusal;
            else
                return true;
        }

        while (true)
        {
            var asked = new TaskCompletionSource<string[]?>();
            PopupVisualizer.ShowPopup(new DoubleTextInputPopup("SIGN IN", message, "Email", "Password"),
                input => asked.TrySetResult(input), () => asked.TrySetResult(null));
            var input = await asked.Task;
            if (input == null)
            {
                Application.Current.Shutdown();
                return false;
            }

            if (await TryAuthenticate(input[0], input[1]) is { } refusal)
            {
                message = "Sign-in refused: " + refusal;
                continue;
            }
            Directory.CreateDirectory(ArenaSharedSettings.SettingsPath);
            File.WriteAllText(SavedLoginPath, JsonConvert.SerializeObject(new SavedLogin { Email = input[0], Password = input[1] }));
            return true;
        }
    }

    /// <summary>Forgets the saved login and the account, then returns to sign-in.</summary>
    public static void Logout()
    {
        try { File.Delete(SavedLoginPath); } catch { }
        CurentUser = new PlayerAccount();
        _ = MainWindow.Instance.SignInAndRoute();
    }

    // null when signed in, else the server's refusal word
    private static async Task<string?> TryAuthenticate(string email, string password)
    {
        try
        {
            var (error, account) = await AuthApi.Authenticate(email, password);
            if (error != "" || account == null)
                return error == "" ? "error" : error;
            CurentUser = account.Value;
            return null;
        }
        catch
        {
            return "network";
        }
    }

    private static SavedLogin? ReadSavedLogin()
    {
        try
        {
            return File.Exists(SavedLoginPath) ? JsonConvert.DeserializeObject<SavedLogin>(File.ReadAllText(SavedLoginPath)) : null;
        }
        catch
        {
            return null;
        }
    }
}
