/*
 * Shows the running version, company and origin text, and offers buttons for an update check, the
 * changelog, support links, the logs folder and a bug report. The constructor fills the labels
 * and, without starting a new check, shows the cached result only when it reports an update. The
 * update button runs a forced check, shows its status, and offers to open the download page.
 * Failures in the update check or the logs folder are shown in the window rather than passed on to
 * the application's crash handler.
 */
using System.Windows;
using Win11Debloater.Services;

namespace Win11Debloater;

public partial class AboutWindow : Window
{
    public AboutWindow()
    {
        InitializeComponent();
        TxtVersion.Text = "Version " + AppVersion.Current;
        TxtCompany.Text = Branding.CompanyName;
        TxtOrigin.Text = Branding.OriginNotice;
        // If the cached result was never checked or has no update, TxtUpdateStatus is left as it
        // is.
        var cached = UpdateCheckService.CachedBannerResult();
        if (cached.Checked && cached.UpdateAvailable)
            TxtUpdateStatus.Text = cached.Status;
    }

    private async void BtnCheckUpdates_Click(object sender, RoutedEventArgs e)
    {
        // Disabling the button stops a second click from starting an overlapping check during the
        // await. The finally block turns it back on for every outcome, including the early return
        // and a thrown exception.
        BtnCheckUpdates.IsEnabled = false;
        TxtUpdateStatus.Text = "Checking for updates…";
        try
        {
            var r = await UpdateCheckService.CheckAsync(force: true);
            TxtUpdateStatus.Text = r.Status;
            // When no update is available, the status has already been written and no dialog is
            // shown.
            if (!r.UpdateAvailable) return;

            var answer = MessageBox.Show(
                this,
                r.Status + "\n\nOpen the download page?",
                Branding.ProductName,
                MessageBoxButton.YesNo,
                MessageBoxImage.Information);
            // Only a Yes answer opens DownloadUrl. No or closing the dialog leaves only the status
            // text.
            if (answer == MessageBoxResult.Yes)
                TipPromptService.OpenExternal(r.DownloadUrl);
        }
        catch (Exception ex)
        {
            TxtUpdateStatus.Text = "Could not check for updates. " + ex.Message;
        }
        finally
        {
            BtnCheckUpdates.IsEnabled = true;
        }
    }

    private void BtnChangelog_Click(object sender, RoutedEventArgs e)
    {
        TipPromptService.OpenExternal(Branding.ChangelogUrl);
    }

    private void BtnSupportDev_Click(object sender, RoutedEventArgs e)
    {
        TipPromptService.OpenSupportDonation(this);
    }

    private void BtnSupportSite_Click(object sender, RoutedEventArgs e)
    {
        TipPromptService.OpenSupportSite();
    }

    private void BtnOpenLogs_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            DiagnosticService.OpenLogsFolder();
        }
        catch (Exception ex)
        {
            MessageBox.Show(this, ex.Message, "Could not open logs",
                MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }

    private void BtnReportBug_Click(object sender, RoutedEventArgs e)
    {
        // The two null arguments mean no exception or extra context is passed along.
        TipPromptService.OpenBugReport(this, null, null);
    }

    private void BtnClose_Click(object sender, RoutedEventArgs e) => Close();
}
