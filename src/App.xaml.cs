/*
 * Before doing anything else at startup, hooks the dispatcher, AppDomain and unobserved-task
 * exception events, each routed to ShowCrash. It also registers a class handler so every Window
 * applies NativeCaption when it loads. Then it extracts the embedded engine. If extraction fails,
 * it logs the error, shows the logs location and exits with code 1 without calling base.OnStartup.
 */
using System.Windows;

namespace Win11Debloater;

public partial class App : Application
{
    protected override void OnStartup(StartupEventArgs e)
    {
        DispatcherUnhandledException += OnDispatcherUnhandledException;
        AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
        TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;

        // A class handler covers every Window instance, including AboutWindow, so no window needs
        // its own wiring.
        EventManager.RegisterClassHandler(
            typeof(Window),
            Window.LoadedEvent,
            new RoutedEventHandler(OnWindowLoaded));

        try
        {
            Services.EmbeddedEngineExtractor.EnsureExtracted();
        }
        catch (Exception ex)
        {
            // A failure to write the log is swallowed so the error dialog still appears.
            try { Services.DiagnosticService.WriteCrashLog(ex); } catch { }
            MessageBox.Show(
                $"Failed to initialize the {Branding.ProductName} engine:\n\n{ex.Message}\n\n" +
                $"If this keeps happening, check {Services.DiagnosticService.LogsDirectory}",
                Branding.ProductName,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
            // Returning here skips base.OnStartup, so the Startup event is never raised.
            Shutdown(1);
            return;
        }

        base.OnStartup(e);
    }

    private static void OnWindowLoaded(object sender, RoutedEventArgs e)
    {
        if (e.Source is Window window)
            NativeCaption.Apply(window);
    }

    private static void OnDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
    {
        ShowCrash(e.Exception);
        // Marking the exception handled keeps the application running after the dialog.
        e.Handled = true;
    }

    private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        // This event cannot be cancelled, and the process still ends afterward. A non-Exception
        // object shows nothing.
        if (e.ExceptionObject is Exception ex)
            ShowCrash(ex);
    }

    private static void OnUnobservedTaskException(object? sender, UnobservedTaskExceptionEventArgs e)
    {
        ShowCrash(e.Exception);
        // SetObserved stops the task exception from being escalated further.
        e.SetObserved();
    }

    private static void ShowCrash(Exception ex)
    {
        string? logPath = null;
        try
        {
            logPath = Services.DiagnosticService.WriteCrashLog(ex);
        }
        catch
        {
        }

        // If logging threw, logPath stays null, and the message names the logs directory instead
        // of a file.
        var extra = string.IsNullOrEmpty(logPath)
            ? "Logs folder: " + Services.DiagnosticService.LogsDirectory
            : "A crash log was saved to:\n" + logPath + "\n\nUse About → Report a bug and attach that file.";

        MessageBox.Show(
            $"{Branding.ProductName} hit an unexpected error:\n\n{ex.Message}\n\n{extra}",
            Branding.ProductName,
            MessageBoxButton.OK,
            MessageBoxImage.Error);
    }
}
