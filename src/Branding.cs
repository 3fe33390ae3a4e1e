namespace Win11Debloater;

/// <summary>
/// Centralized branding constants.
/// </summary>
public static class Branding
{
    /// <summary>
    /// Display name only. The folder and executable names below repeat the same text as separate
    /// constants, so renaming the product changes neither of them.
    /// </summary>
    public const string ProductName = "WinBaseline";

    /// <summary>
    /// Legal entity that owns the product.
    /// </summary>
    public const string CompanyName = "Contoso Tooling Co.";

    /// <summary>
    /// Folder name used for the app's private state.
    /// </summary>
    public const string AppDataFolderName = "WinBaseline";

    /// <summary>
    /// EXE filename on disk.
    /// </summary>
    public const string ExecutableFileName = "WinBaseline.exe";

    /// <summary>
    /// Prefix for scheduled tasks created by Persistent Blocks.
    /// </summary>
    public const string WatcherTaskPrefix = "WinBaseline-Persist";

    /// <summary>
    /// Apex domain owned by the publisher (see <see cref="SupportSiteUrl"/>).
    /// </summary>
    public const string PrimaryDomain = "product-site.example";

    /// <summary>
    /// Support site.
    /// </summary>
    public const string SupportSiteUrl = "https://product-site.example";
    /// <summary>
    /// Shares its host with SupportSiteUrl and PrimaryDomain but is not derived from them, so a
    /// domain change must edit all three strings.
    /// </summary>
    public const string ChangelogUrl = "https://product-site.example/changelog.html";
    public const string Tagline = "Tiered Windows 11 baseline tool — preview, apply, restore-point safety, and Persistent Blocks.";
    /// <summary>
    /// Spells out the company name literally instead of using CompanyName, so the two must be kept
    /// in sync by hand.
    /// </summary>
    public const string CopyrightNotice = "© Contoso Tooling Co. All rights reserved.";
    public const string OriginNotice = "Designed, developed, and supported in the United States of America.";
}
