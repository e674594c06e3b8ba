/*
 * Relaunches the application with elevation when it was not started as an administrator, and
 * continues with normal startup only once it is running elevated.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Windows;
using System.Windows.Threading;

namespace QuabeVio.OnlinePortal
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            if (!new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator))
            {
                var exePath = Process.GetCurrentProcess().MainModule.FileName ?? "";

                try
                {
                    // The runas verb needs UseShellExecute; a declined prompt raises
                    // Win32Exception, which is ignored so that the unelevated instance still shuts
                    // down below.
                    Process.Start(new ProcessStartInfo(exePath) { UseShellExecute = true, Verb = "runas", WorkingDirectory = Path.GetDirectoryName(exePath)! });
                }
                catch (Win32Exception)
                {
                }

                Shutdown();

                return;
            }

            base.OnStartup(e);
        }
    }
}
