/*
 * Shows a long-running operation's progress and log, then offers diagnostics once it ends. Begin
 * resets the state and disables Close. AppendLine can be called from any thread: it marshals each
 * line onto the UI thread, turns PROGRESS: lines into status text and bar movement, and appends
 * every line to the log. Finish completes the bar, picks a log path and reveals the diagnostics
 * panel. Closing is refused while a run is active, and the diagnostic buttons pass the accumulated
 * log text and the resolved log path to DiagnosticService or TipPromptService.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using Win11Debloater.Services;

namespace Win11Debloater
{
    public partial class ProgressWindow : Window
    {
        /// <summary>
        /// Step total for the determinate bar; zero or less means the bar runs indeterminate and
        /// PROGRESS lines do not move it.
        /// </summary>
        private int _maxSteps;
        private int _currentStep;
        private readonly StringBuilder _log = new();
        /// <summary>
        /// True from Begin until Finish; OnClosing uses it to block closing mid-run.
        /// </summary>
        private bool _isRunning;
        /// <summary>
        /// Set only by Finish and null before that, so CurrentLogPath then falls back to resolving
        /// a path from the log text.
        /// </summary>
        private string? _logPath;

        public bool IsRunning => _isRunning;

        public ProgressWindow(string title)
        {
            InitializeComponent();
            Title = title;
            TxtTitle.Text = title;
            Closing += OnClosing;
        }

        /// <summary>
        /// Touches controls directly, so it must be called on the UI thread, before any worker
        /// starts calling AppendLine.
        /// </summary>
        public void Begin(int estimatedSteps = 0)
        {
            _isRunning = true;
            _maxSteps = estimatedSteps;
            _currentStep = 0;
            _logPath = null;
            BarProgress.IsIndeterminate = estimatedSteps <= 0;
            if (estimatedSteps > 0)
            {
                BarProgress.Minimum = 0;
                BarProgress.Maximum = estimatedSteps;
                BarProgress.Value = 0;
            }

            BtnClose.IsEnabled = false;
            PanelDiagnostics.Visibility = Visibility.Collapsed;
            AppendLine("Started...");
        }

        public void AppendLine(string line)
        {
            if (string.IsNullOrWhiteSpace(line))
            {
                return;
            }

            // Invoke blocks the calling thread until the line is shown, so lines from one worker
            // appear in order.
            Dispatcher.Invoke(() =>
            {
                var display = line;
                if (line.StartsWith("PROGRESS:", StringComparison.OrdinalIgnoreCase))
                {
                    display = line.Substring("PROGRESS:".Length).Trim();
                    TxtCurrent.Text = display;

                    // Bracket counts are read only when Begin was given an estimate; otherwise the
                    // bar stays indeterminate for the whole run.
                    if (_maxSteps > 0)
                    {
                        // For "PROGRESS: [3/10] Removing apps", display is "[3/10] Removing apps"
                        // with '[' at 0, '/' at 2 and ']' at 5. That gives cur 3 and max 10, and
                        // the reported max replaces the estimate.
                        var start = display.IndexOf('[');
                        var slash = display.IndexOf('/');
                        var end = display.IndexOf(']');
                        if (start >= 0 && slash > start && end > slash &&
                            int.TryParse(display.Substring(start + 1, slash - start - 1), out var cur) &&
                            int.TryParse(display.Substring(slash + 1, end - slash - 1), out var max) &&
                            max > 0)
                        {
                            BarProgress.IsIndeterminate = false;
                            BarProgress.Maximum = max;
                            BarProgress.Value = Math.Min(cur, max);
                            _currentStep = cur;
                            _maxSteps = max;
                        }
                        else
                        {
                            // A line without a valid [cur/max] advances the bar one step, never
                            // past _maxSteps.
                            _currentStep = Math.Min(_currentStep + 1, _maxSteps);
                            BarProgress.Value = _currentStep;
                        }
                    }
                }

                _log.AppendLine(display);
                // The whole log is re-rendered on each line and scrolled to the end, so the newest
                // line stays visible.
                TxtLog.Text = _log.ToString();
                LogScroll.ScrollToEnd();
            });
        }

        public void Finish(bool success, string summary, string? logPath = null)
        {
            Dispatcher.Invoke(() =>
            {
                _isRunning = false;
                var fromOutput = DiagnosticService.ParseLogPath(_log.ToString());
                // Precedence: a LOGPATH marker in the output first, then the caller's path, then
                // the newest session log on disk.
                _logPath = fromOutput ?? logPath ?? DiagnosticService.FindLatestSessionLog();
                BarProgress.IsIndeterminate = false;
                if (_maxSteps > 0)
                {
                    BarProgress.Value = BarProgress.Maximum;
                }
                else
                {
                    BarProgress.Minimum = 0;
                    BarProgress.Maximum = 1;
                    BarProgress.Value = 1;
                }

                TxtCurrent.Text = summary;
                TxtTitle.Text = success ? "Complete" : "Finished with errors";
                Title = TxtTitle.Text;
                BtnClose.IsEnabled = true;
                PanelDiagnostics.Visibility = Visibility.Visible;
                // Already on the UI thread here, so the nested Invoke in AppendLine runs the
                // summary line inline.
                AppendLine(summary);
                if (!string.IsNullOrWhiteSpace(_logPath))
                {
                    AppendLine("Log: " + _logPath);
                }
            });
        }

        private string? CurrentLogPath()
        {
            // Unlike the path chosen in Finish, ResolveLogPath accepts a parsed path only if that
            // file exists.
            return _logPath ?? DiagnosticService.ResolveLogPath(_log.ToString());
        }

        private void BtnCopyLog_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DiagnosticService.CopySupportText(CurrentLogPath(), _log.ToString());
                MessageBox.Show(this, "Details were copied to the clipboard.\n\nPaste them into a bug report or email.", "Copied", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Could not copy", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void BtnOpenLog_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var path = CurrentLogPath();
                if (!string.IsNullOrWhiteSpace(path) && System.IO.File.Exists(path))
                {
                    DiagnosticService.RevealFile(path);
                }
                else
                {
                    DiagnosticService.OpenLogsFolder();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Could not open logs", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void BtnSaveDiag_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var zip = DiagnosticService.CreateDiagnosticPackage(CurrentLogPath(), _log.ToString());
                DiagnosticService.RevealFile(zip);
                MessageBox.Show(this, $"Diagnostic zip saved:\n\n{zip}\n\nAttach this file if you report a bug.", "Diagnostic package", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Could not save diagnostics", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void BtnReportBug_Click(object sender, RoutedEventArgs e)
        {
            TipPromptService.OpenBugReport(this, CurrentLogPath(), _log.ToString());
        }

        private void OnClosing(object? sender, CancelEventArgs e)
        {
            if (_isRunning)
            {
                // Cancelling the Closing event keeps the window open, including against the
                // title-bar close button, until Finish clears _isRunning.
                e.Cancel = true;
                MessageBox.Show(this, "Please wait until the current operation finishes.", "Still running", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
