using System.Threading.Tasks;
using System.Windows;
using QuabeVio.WorkshopStudio.Logic;
using QuabeVio.WorkshopStudio.Pages;
using QuabeVio.WorkshopStudio.Pages.SubPages;

namespace QuabeVio.WorkshopStudio
{
    /// <summary>
    /// Hosts one page at a time in content, beside the popup layer. Start: update check, sign-in,
    /// then the studio or, for an account without workshop access, the access request.
    /// </summary>
    public partial class MainWindow : Window
    {
        public static MainWindow Instance = null!;

        public MainWindow()
        {
            Instance = this;
            InitializeComponent();
        }

        private async void OnLoad(object sender, RoutedEventArgs e)
        {
            try
            {
                if (await UpdateManager.CheckForUpdates())
                {
                    // A successful update restarts the process; Update returns when it did not.
                    var page = new UpdatePage();
                    content.Content = page;
                    await UpdateManager.Update("main", progress => Dispatcher.Invoke(() => page.UpdateProgress = progress));
                }
                else
                {
                    UpdateManager.CleanUpLeftovers();
                }
            }
            catch
            {
                // carry on without an update when the check itself fails
            }

            await SignInAndRoute();
        }

        /// <summary>Signs in (the saved login first) and shows the page the account may use.</summary>
        public async Task SignInAndRoute()
        {
            content.Content = null;
            if (!await AuthManager.SignIn())
                return;

            var permissions = AuthManager.CurentUser.SystemPermissions;
            if (permissions.WorkshopAccess || permissions.WorkshopAdmin)
            {
                // The library is read before the page is built, so its first view is filled.
                try { await WorkshopPage.Reload(); } catch { }
                content.Content = new MissionControlPage();
            }
            else
            {
                content.Content = new WorkshopAccessRequestPage();
            }
        }
    }
}
