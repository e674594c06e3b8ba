using System.Runtime.CompilerServices;

// The shared string table and the language choice are process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuabeVio.Tests;

internal static class TestSetup
{
    /// <summary>AppData (XDG_CONFIG_HOME here) points at a fresh folder, so no test reads or writes the real one.</summary>
    [ModuleInitializer]
    internal static void PointAppDataAtATempFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "quabevio-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
    }

    internal static string AppData => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
}
