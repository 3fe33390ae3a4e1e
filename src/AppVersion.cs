/*
 * Reads the application version once and compares dotted version strings for update checks,
 * ignoring suffixes after '-'.
 */
using System.Reflection;

namespace Win11Debloater;

public static class AppVersion
{
    public static string Current { get; } = Read();

    public static bool IsNewer(string candidate, string current)
    {
        if (!TryParse(candidate, out var cand)) return false;
        // If the current version cannot be parsed, any valid candidate counts as newer.
        if (!TryParse(current, out var cur)) return true;
        return cand.CompareTo(cur) > 0;
    }

    private static string Read()
    {
        var asm = Assembly.GetExecutingAssembly();
        var info = asm.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
        if (!string.IsNullOrWhiteSpace(info))
        {
            var plus = info.IndexOf('+');
            // Build metadata is dropped, so "1.4.0+build5" becomes "1.4.0".
            return plus < 0 ? info : info[..plus];
        }

        var ver = asm.GetName().Version;
        return ver is null
            ? "0.0.0"
            : ver.Revision > 0
                ? ver.ToString()
                : $"{ver.Major}.{ver.Minor}.{ver.Build}";
    }

    private static bool TryParse(string value, out Version version)
    {
        version = new Version(0, 0, 0);
        if (string.IsNullOrWhiteSpace(value)) return false;
        // "2.1-beta" becomes "2.1", then "2.1.0". Padding matters because Version("2.1") has Build
        // -1 and would compare lower than "2.1.0".
        var clean = value.Trim().Split('-', 2)[0];
        var parts = clean.Split('.');
        if (parts.Length is < 2 or > 4) return false;
        if (parts.Length == 2) clean += ".0";
        return Version.TryParse(clean, out version);
    }
}
