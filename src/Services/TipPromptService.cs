using System;
using System.Diagnostics;
using System.Windows;

namespace Win11Debloater.Services
{
    /// <summary>
    /// Opens support, donation and bug-report links in the user's default handlers.
    /// </summary>
    public static class TipPromptService
    {
        public static void OpenExternal(string url)
        {
            Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true });
        }

        public static void OpenSupportSite()
        {
            OpenExternal(SupportConfig.SupportSiteUrl);
        }

        public static void OpenSupportDonation(Window owner)
        {
            if (!SupportConfig.HasDonationUrl)
            {
                MessageBox.Show(owner, "No donation page is set up.", Branding.ProductName,
                    MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            OpenExternal(SupportConfig.SupportDonationUrl);
        }

        /// <summary>
        /// Copies the support text for the log (the newest session log when null) and the output,
        /// then opens a mail to the support address for the user to paste it into.
        /// </summary>
        public static void OpenBugReport(Window owner, string? logPath, string? runOutput)
        {
            DiagnosticService.CopySupportText(logPath ?? DiagnosticService.FindLatestSessionLog(), runOutput);
            OpenExternal("mailto:" + SupportConfig.BugReportEmail + "?subject=" +
                         Uri.EscapeDataString(Branding.ProductName + " " + AppVersion.Current + " bug report"));
            MessageBox.Show(owner, "The details were copied to the clipboard.\n\nPaste them into the email that opened.",
                "Report a bug", MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}
