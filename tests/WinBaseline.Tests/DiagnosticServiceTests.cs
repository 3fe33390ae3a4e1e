using System.IO.Compression;
using Win11Debloater.Services;
using Xunit;

namespace Win11Debloater.Tests;

public class DiagnosticServiceTests
{
    private static string WriteSessionLog(string name, string text, DateTime writtenUtc)
    {
        DiagnosticService.EnsureLogsDirectory();
        var path = Path.Combine(DiagnosticService.LogsDirectory, name);
        File.WriteAllText(path, text);
        File.SetLastWriteTimeUtc(path, writtenUtc);
        return path;
    }

    [Fact]
    public void ResolveLogPath_TakesTheLastExistingMarker_ElseTheNewestSessionLog()
    {
        Sandbox.FreshAppData();
        Assert.Null(DiagnosticService.ResolveLogPath("LOGPATH: /nowhere/session.log"));

        var older = WriteSessionLog("session-b.log", "older", DateTime.UtcNow.AddHours(-1));
        var newer = WriteSessionLog("session-a.log", "newer", DateTime.UtcNow);

        Assert.Equal(older, DiagnosticService.ResolveLogPath($"LOGPATH: x\nPROGRESS: [1/1] a\nLOGPATH: \"{older}\"\n"));
        Assert.Equal(newer, DiagnosticService.ResolveLogPath("LOGPATH: /nowhere/session.log"));
    }

    [Fact]
    public void BuildSupportText_HasSystemInfo_FirstError_AndTheLog()
    {
        Sandbox.FreshAppData();
        var log = WriteSessionLog("session-1.log", "engine said hello", DateTime.UtcNow);

        var text = DiagnosticService.BuildSupportText(log, "PROGRESS: [1/2] a\n  FAILED: step b\nERROR: later");

        Assert.Contains("Product: WinBaseline " + AppVersion.Current, text);
        Assert.Contains("Pro unlocked: False", text);
        Assert.Contains("Error:" + Environment.NewLine + "FAILED: step b", text);
        Assert.Contains("Log file: " + log, text);
        Assert.Contains("=== Session log ===" + Environment.NewLine + "engine said hello", text);
    }

    [Fact]
    public void CreateDiagnosticPackage_ZipsInfoOutputAndLogs()
    {
        Sandbox.FreshAppData();
        var log = WriteSessionLog("session-1.log", "log text", DateTime.UtcNow);
        DiagnosticService.WriteCrashLog(new InvalidOperationException("boom"));

        var zipPath = DiagnosticService.CreateDiagnosticPackage(log, "run text");

        using var zip = ZipFile.OpenRead(zipPath);
        var names = zip.Entries.Select(e => e.Name).ToList();
        Assert.Contains("system-info.txt", names);
        Assert.Contains("run-output.txt", names);
        Assert.Contains("session-1.log", names);
        Assert.Single(names, n => n.StartsWith("crash-"));
    }

    [Fact]
    public void WriteCrashLog_SavesTheExceptionWithSystemInfo()
    {
        Sandbox.FreshAppData();

        var path = DiagnosticService.WriteCrashLog(new InvalidOperationException("boom"));

        Assert.StartsWith(DiagnosticService.LogsDirectory, path);
        var text = File.ReadAllText(path);
        Assert.Contains("Unhandled exception", text);
        Assert.Contains("PC: ", text);
        Assert.Contains("System.InvalidOperationException: boom", text);
    }
}
