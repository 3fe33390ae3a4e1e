using Xunit;

// The tests point LocalApplicationData (XDG_DATA_HOME on Linux) and the update URL at their own
// folders and servers, so none may run beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Win11Debloater.Tests;

internal static class Sandbox
{
    /// <summary>
    /// Gives this test a fresh, empty LocalApplicationData.
    /// </summary>
    public static string FreshAppData()
    {
        var dir = Directory.CreateTempSubdirectory("winbaseline-test-").FullName;
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", dir);
        return dir;
    }
}
