using System;
using System.Linq;
using System.Management;
using System.Security.Principal;

namespace Win11Debloater.Services
{
    public sealed record SystemInfo(string Caption, string Build, string Manufacturer, string Model, bool IsAdmin);

    public static class SystemInfoService
    {
        private const string Unknown = "Unknown";

        /// <summary>
        /// Reads WMI and the current token. A value that cannot be read (no WMI, another OS) is
        /// "Unknown" or false, so a crash log can still be written.
        /// </summary>
        public static SystemInfo Read()
        {
            var os = Query("SELECT Caption, BuildNumber FROM Win32_OperatingSystem", "Caption", "BuildNumber");
            var pc = Query("SELECT Manufacturer, Model FROM Win32_ComputerSystem", "Manufacturer", "Model");
            return new SystemInfo(os[0], os[1], pc[0], pc[1], ReadIsAdmin());
        }

        /// <summary>
        /// Joins the non-blank parts with a space; "Unknown" when both are blank.
        /// </summary>
        public static string FormatPcLabel(string? manufacturer, string? model)
        {
            var label = string.Join(" ", new[] { manufacturer, model }
                .Where(p => !string.IsNullOrWhiteSpace(p))
                .Select(p => p!.Trim()));
            return label.Length == 0 ? Unknown : label;
        }

        private static string[] Query(string wql, params string[] properties)
        {
            var values = properties.Select(_ => Unknown).ToArray();
            try
            {
                using var searcher = new ManagementObjectSearcher(wql);
                foreach (var obj in searcher.Get())
                {
                    for (var i = 0; i < properties.Length; i++)
                    {
                        values[i] = obj[properties[i]]?.ToString()?.Trim() is { Length: > 0 } v ? v : Unknown;
                    }

                    break;
                }
            }
            catch
            {
            }

            return values;
        }

        private static bool ReadIsAdmin()
        {
            try
            {
                using var identity = WindowsIdentity.GetCurrent();
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch
            {
                return false;
            }
        }
    }
}
