using System.Windows;
using QuabeVio.Shared.Localization;

namespace QuabeVio.WorkshopStudio
{
    public partial class App : Application
    {
        /// <summary>
        /// The string tables start before any page is built; language changes made elsewhere (the
        /// language file is shared) arrive on the UI thread.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            Loc.UiInvoker = work => Dispatcher.Invoke(work);
            Loc.Initialize();
            base.OnStartup(e);
        }
    }
}
