/*
 * Collects troubleshooting data for a run. It finds the session log either from a LOGPATH marker
 * in the run's output or as the newest session-*.log under the per-user logs folder, and pairs it
 * with a system summary. That summary feeds crash logs, clipboard support text and zip diagnostic
 * packages, all written into LogsDirectory. The log-lookup methods swallow I/O errors and return
 * null, while the methods that write files or use the clipboard let exceptions reach the caller.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;

namespace Win11Debloater.Services
{
    public static class DiagnosticService
    {
        /// <summary>
        /// Multiline makes ^ and $ match per line, so a marker anywhere in multi-line output is
        /// found. The capture may end with a \r, which the Trim in ParseLogPath removes.
        /// </summary>
        private static readonly Regex LogPathMarker = new(
            @"^LOGPATH:\s*(.+)\s*$",
            RegexOptions.Compiled | RegexOptions.Multiline | RegexOptions.IgnoreCase);

        public static string LogsDirectory
        {
            get
            {
                var localApp = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                return Path.Combine(localApp, Branding.AppDataFolderName, "logs");
            }
        }

        /// <summary>
        /// Null or blank output and output without a marker both give null.
        /// </summary>
        public static string? ParseLogPath(string? output)
        {
            if (string.IsNullOrWhiteSpace(output))
            {
                return null;
            }

            var matches = LogPathMarker.Matches(output);
            if (matches.Count == 0)
            {
                return null;
            }

            // The last marker wins, and surrounding quotes are stripped, so LOGPATH: "x.log"
            // yields x.log.
            return matches[^1].Groups[1].Value.Trim().Trim('"');
        }

        public static string? FindLatestSessionLog()
        {
            try
            {
                if (!Directory.Exists(LogsDirectory))
                {
                    return null;
                }

                // Picks the newest file by last-write time, or null when none match; any I/O
                // failure also yields null.
                return Directory.GetFiles(LogsDirectory, "session-*.log")
                    .Select(f => new FileInfo(f))
                    .OrderByDescending(f => f.LastWriteTimeUtc)
                    .FirstOrDefault()?.FullName;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike ParseLogPath, a parsed path is returned only if the file exists; otherwise the
        /// newest session log is used.
        /// </summary>
        public static string? ResolveLogPath(string? output)
        {
            var fromOutput = ParseLogPath(output);
            if (!string.IsNullOrWhiteSpace(fromOutput) && File.Exists(fromOutput))
            {
                return fromOutput;
            }

            return FindLatestSessionLog();
        }

        public static void EnsureLogsDirectory()
        {
            Directory.CreateDirectory(LogsDirectory);
        }

        public static string WriteCrashLog(Exception ex)
        {
            EnsureLogsDirectory();
            // Named by local time to the second, so crash files sort chronologically.
            var path = Path.Combine(LogsDirectory, $"crash-{DateTime.Now:yyyyMMdd-HHmmss}.log");
            var text = $"[{DateTime.Now:o}] Unhandled exception{Environment.NewLine}" +
                       $"{FormatSystemInfo()}{Environment.NewLine}{Environment.NewLine}" +
                       $"{ex}{Environment.NewLine}";
            File.WriteAllText(path, text, Encoding.UTF8);
            return path;
        }

        public static string FormatSystemInfo()
        {
            var ver = AppVersion.Current;
            var sys = SystemInfoService.Read();

            return $"Product: WinBaseline {ver}{Environment.NewLine}" +
                   $"OS: {sys.Caption} Build {sys.Build} ({Environment.OSVersion.VersionString}){Environment.NewLine}" +
                   $"PC: {SystemInfoService.FormatPcLabel(sys.Manufacturer, sys.Model)}{Environment.NewLine}" +
                   $"Admin: {sys.IsAdmin}{Environment.NewLine}" +
                   $"64-bit process: {Environment.Is64BitProcess}{Environment.NewLine}" +
                   $"Pro unlocked: {ProLicenseService.IsProUnlocked}{Environment.NewLine}" +
                   $"Time: {DateTime.Now:o}";
        }

        /// <summary>
        /// Returns the first trimmed line that starts with ERROR: or FAILED: (case-insensitive), or
        /// an empty string if there is none.
        /// </summary>
        public static string ExtractPrimaryError(string? output)
        {
            if (string.IsNullOrWhiteSpace(output))
            {
                return "";
            }

            foreach (var rawLine in output.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var line = rawLine.Trim();
                if (line.StartsWith("ERROR:", StringComparison.OrdinalIgnoreCase) ||
                    line.StartsWith("FAILED:", StringComparison.OrdinalIgnoreCase))
                {
                    return line;
                }
            }

            return "";
        }

        /// <summary>
        /// Creates the folder first, so explorer is never pointed at a missing path.
        /// </summary>
        public static void OpenLogsFolder()
        {
            EnsureLogsDirectory();
            Process.Start(new ProcessStartInfo
            {
                FileName = "explorer.exe",
                Arguments = LogsDirectory,
                UseShellExecute = true
            });
        }

        /// <summary>
        /// explorer /select opens the containing folder with the file highlighted; a blank or
        /// missing path opens the logs folder instead.
        /// </summary>
        public static void RevealFile(string path)
        {
            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
            {
                OpenLogsFolder();
                return;
            }

            Process.Start(new ProcessStartInfo
            {
                FileName = "explorer.exe",
                Arguments = "/select,\"" + path + "\"",
                UseShellExecute = true
            });
        }

        /// <summary>
        /// Builds plain text in a fixed order: system info, the primary error if any, the log
        /// paths, then the tail of the run output and of the session log.
        /// </summary>
        public static string BuildSupportText(string? logPath, string? runOutput)
        {
            var sb = new StringBuilder();
            sb.AppendLine(FormatSystemInfo());
            sb.AppendLine();

            var primaryError = ExtractPrimaryError(runOutput);
            if (!string.IsNullOrEmpty(primaryError))
            {
                sb.AppendLine("Error:");
                sb.AppendLine(primaryError);
                sb.AppendLine();
            }

            sb.AppendLine($"Log file: {logPath ?? "(none found)"}");
            sb.AppendLine($"Logs folder: {LogsDirectory}");

            if (!string.IsNullOrWhiteSpace(runOutput))
            {
                sb.AppendLine();
                sb.AppendLine("=== Run output ===");
                sb.AppendLine(TrimForSupport(runOutput, 24_000));
            }

            if (!string.IsNullOrWhiteSpace(logPath) && File.Exists(logPath))
            {
                sb.AppendLine();
                sb.AppendLine("=== Session log ===");
                sb.AppendLine(TrimForSupport(File.ReadAllText(logPath), 32_000));
            }

            return sb.ToString();
        }

        public static void CopySupportText(string? logPath, string? runOutput)
        {
            // WPF's Clipboard requires an STA thread, so this is meant for UI-thread callers;
            // clipboard errors propagate to the caller.
            Clipboard.SetText(BuildSupportText(logPath, runOutput));
        }

        public static string CreateDiagnosticPackage(string? logPath, string? runOutput)
        {
            EnsureLogsDirectory();
            var zipPath = Path.Combine(LogsDirectory, $"WinBaseline-diagnostics-{DateTime.Now:yyyyMMdd-HHmmss}.zip");

            // The archive is finalized when zip is disposed at method return, so the caller gets a
            // complete file at zipPath.
            using var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create);
            AddTextEntry(zip, "system-info.txt", FormatSystemInfo() + Environment.NewLine);

            if (!string.IsNullOrWhiteSpace(runOutput))
            {
                AddTextEntry(zip, "run-output.txt", runOutput);
            }

            var included = new System.Collections.Generic.List<string>();
            // The caller's log is added first, so it keeps its entry name if a later log has the
            // same file name.
            AddIfExists(included, logPath);

            // Finding extra logs is optional: a failure here still produces a zip with whatever
            // was already gathered.
            try
            {
                foreach (var log in NewestLogs("session-*.log", 3))
                {
                    AddIfExists(included, log);
                }

                foreach (var crash in NewestLogs("crash-*.log", 2))
                {
                    AddIfExists(included, crash);
                }
            }
            catch
            {
                // Best effort
            }

            // Entry names are bare file names, so a second file with the same name from another
            // folder is skipped rather than colliding.
            var seenNames = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var filePath in included)
            {
                var name = Path.GetFileName(filePath);
                if (string.IsNullOrEmpty(name) || !seenNames.Add(name))
                {
                    continue;
                }

                zip.CreateEntryFromFile(filePath, name, CompressionLevel.SmallestSize);
            }

            return zipPath;
        }

        private static System.Collections.Generic.IEnumerable<string> NewestLogs(string pattern, int take)
        {
            if (!Directory.Exists(LogsDirectory))
            {
                return Array.Empty<string>();
            }

            // Only the file search runs here; ordering and Take run when the caller enumerates,
            // which happens inside its try block.
            return Directory.GetFiles(LogsDirectory, pattern)
                .Select(f => new FileInfo(f))
                .OrderByDescending(f => f.LastWriteTimeUtc)
                .Take(take)
                .Select(f => f.FullName);
        }

        private static void AddIfExists(System.Collections.Generic.List<string> files, string? path)
        {
            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
            {
                return;
            }

            // Paths are compared case-insensitively, as Windows file paths are.
            if (files.Any(f => f.Equals(path, StringComparison.OrdinalIgnoreCase)))
            {
                return;
            }

            files.Add(path);
        }

        private static void AddTextEntry(ZipArchive zip, string name, string content)
        {
            var entry = zip.CreateEntry(name, CompressionLevel.SmallestSize);
            using var stream = entry.Open();
            // UTF-8 without a byte-order mark.
            using var writer = new StreamWriter(stream, new UTF8Encoding(false));
            writer.Write(content);
        }

        /// <summary>
        /// Keeps the end of the text: with maxChars 24,000, a 30,000-character text loses its first
        /// 6,000 characters.
        /// </summary>
        private static string TrimForSupport(string text, int maxChars)
        {
            if (text.Length <= maxChars)
            {
                return text;
            }

            return text[^maxChars..];
        }
    }
}
