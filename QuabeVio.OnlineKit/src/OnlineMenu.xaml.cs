using System.Threading.Tasks;
using System.Windows.Controls;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Localization;
using QuabeVio.SharedUi.Elements;

namespace QuabeVio.OnlineKit;

/// <summary>
/// The online lobby's host: the page area (content) with the shared popup layer beside it, as
/// PopupVisualizer requires. Load starts what the shared parts rely on and nothing else starts.
/// </summary>
public partial class OnlineMenu : UserControl
{
    public OnlineMenu() => InitializeComponent();

    /// <summary>
    /// Starts the string tables (with language changes marshalled onto this control's dispatcher)
    /// and the achievement catalogue. The two flags choose how the lobby itself comes up.
    /// </summary>
    public Task Load(bool reconnect, bool offline)
    {
        Loc.UiInvoker = work => Dispatcher.Invoke(work);
        Loc.Initialize();
        AchievementCatalog.Load(PlayerAuthenticationInfo.Unauthenticated);
        return Task.CompletedTask;
    }
}
