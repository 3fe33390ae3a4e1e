/*
 * Maps a UI element id to a title and body for the definition panel. Get returns the matching
 * entry, or Default when the id is null, blank or unknown, so it never returns null. The entries
 * are read-only after static initialization, so lookups only read.
 */
namespace Win11Debloater;

/// <summary>
/// The ids fall into families such as "tier-", "block-" and "app-", plus a few single options. An
/// id with no entry, such as a new checkbox that was never added, shows Default rather than
/// failing.
/// </summary>
public static class Definitions
{
    /// <summary>
    /// Default is a value tuple, so each caller gets its own copy, and it serves as the fallback
    /// for every miss in Get.
    /// </summary>
    public static readonly (string Title, string Body) Default = ("Definition", "Hover or focus a checkbox, tier, or option to see what it does.");

    /// <summary>
    /// Keys match case-insensitively, so "Tier-1" and "tier-1" are the same entry. Because the
    /// initializer uses the indexer, a repeated key silently replaces the earlier text instead of
    /// throwing, so a new id must not reuse an existing one in any casing. The two entries that
    /// embed Branding.ProductName and Branding.PrimaryDomain are built once, when the type is first
    /// used, so later changes to those values are not reflected.
    /// </summary>
    private static readonly Dictionary<string, (string Title, string Body)> Map =
        new(StringComparer.OrdinalIgnoreCase)
        {
            ["tier-1"] = ("Tier 1 · Privacy", "Suggested defaults: privacy hardening only — no apps pre-checked. You can still check apps or Persistent Blocks if you want."),
            ["tier-2"] = ("Tier 2 · Balanced", "Suggested defaults: common bloat checked; gaming left off for you to decide. Everything stays clickable."),
            ["tier-3"] = ("Tier 3 · Aggressive", "Heavy cleanup: most optional apps checked (including gaming), more background services disabled. Much more invasive than Privacy or Balanced — not a light touch."),
            ["tier-4"] = ("Tier 4 · Dedicated", "Most restrictive free preset for dedicated / single-purpose machines. Same aggressive removals as Tier 3 plus a stronger warning. This does not lock Windows to one app. For a real single-app lock, use Options → True Kiosk (Pro)."),
            ["watchers"] = ("Update watchers", "Creates logon scheduled tasks that re-check and re-apply selected Persistent Blocks if Windows Update puts them back. Optional — not real-time monitoring."),
            ["block-onedrive"] = ("OneDrive", "Uninstalls OneDrive, sets a policy so it cannot be used for file sync, cleans Explorer integration, and can install a watcher so updates are less likely to bring it back. Local files stay on disk."),
            ["block-copilot"] = ("Copilot", "Disables Windows Copilot via policy and removes the Copilot app if present. Stops the AI sidebar / taskbar Copilot entry from coming back easily."),
            ["block-widgets"] = ("Widgets / News", "Turns off the Widgets board and News & Interests. Removes the weather/news panel that opens from the taskbar."),
            ["block-bing-search"] = ("Bing in Search", "Stops Windows Search from sending queries to Bing and showing web results. Local file/app search still works."),
            ["block-consumer-ads"] = ("Consumer ads / M365 promos", "Blocks Windows consumer experience features: Start/Settings promos, soft-landing tips, and Microsoft 365 trial nagging."),
            ["block-teams-chat"] = ("Teams Chat", "Removes the consumer Teams Chat app and discourages silent reinstall. Does not remove full Microsoft Teams if you installed it yourself for work."),
            ["block-phonelink"] = ("Phone Link", "Removes Phone Link (Your Phone) and disables related cross-device prompts. Phone mirroring and SMS sync through that app will stop."),
            ["block-telemetry"] = ("Telemetry (DiagTrack)", "Sets telemetry policy to the minimum and disables the DiagTrack service. Reduces diagnostic data sent to Microsoft. Some security features still need basic telemetry."),
            ["defender"] = ("Disable Defender", "Turns off Windows Defender real-time protection. Only offered on Aggressive/Kiosk. Dangerous — use only on locked-down machines where you understand the risk."),
            ["skip-restore"] = ("Continue if restore point fails", "Normally Apply stops if a System Restore checkpoint cannot be created. Check this only if Restore is disabled and you accept applying without that safety net."),
            ["check-updates"] = ("Check for updates", "Once a day on launch, " + Branding.ProductName + " asks " + Branding.PrimaryDomain + " whether a newer version exists. That request sends a random install ID and the version number only — no name, hardware ID, or usage data. About → Check for updates still works if this is off."),
            ["app-copilot"] = ("Windows Copilot app", "Removes the Copilot Store/app package. Pair with the Persistent Block for lasting policy lock."),
            ["app-widgets"] = ("Widgets / Web Experience Pack", "Removes the Widgets package that powers the taskbar news/weather board."),
            ["app-clipchamp"] = ("Clipchamp", "Microsoft’s built-in video editor. Safe to remove if you use other editors."),
            ["app-3d-viewer"] = ("3D Viewer", "Opens 3D models. Rarely needed; safe to remove for most users."),
            ["app-skype"] = ("Skype", "Legacy Skype UWP app. Safe to remove if you use Teams, Zoom, or Discord."),
            ["app-teams-chat"] = ("Teams Chat", "Consumer Chat pinned to the taskbar. Not the full work Teams install."),
            ["app-phone-link"] = ("Phone Link", "Links an Android/iPhone for notifications and messages. Remove if you do not use phone pairing."),
            ["app-mail"] = ("Mail and Calendar", "Built-in Mail/Calendar apps. Remove only if you use Outlook or another client."),
            ["app-xbox-app"] = ("Xbox app", "Xbox PC app for Game Pass and friends. Removing it breaks Xbox, Game Pass, and friends. Store / Xbox identity pieces may also stop working. Windows Update can put Store apps back. Uncheck if you game on this PC."),
            ["app-xbox-game-overlay"] = ("Xbox Game Bar overlay", "Game Bar capture/overlay. Removing it can break capture, some controllers, and Xbox/Store gaming features. Usually removed with other Xbox items."),
            ["app-xbox-gaming-overlay"] = ("Xbox Gaming Overlay", "Companion overlay used with Game Bar. Removing it can break Game Bar and related Xbox/Store features."),
            ["app-xbox-speech"] = ("Xbox speech overlay", "Speech-to-text overlay for Xbox features. Removing it can break Xbox accessibility overlays. Safe to remove if you are not using Xbox or Store gaming apps."),
            ["app-xbox-identity"] = ("Xbox Identity Provider", "Signs into Xbox Live. Removing it breaks Xbox app login, Game Pass, and some Store apps that depend on Xbox identity. This feels one-way without Restore or reinstall."),
            ["app-xbox-tcui"] = ("Xbox TCUI", "Xbox UI helper. Part of the Xbox/Store stack — removing it can break Xbox app dialogs. Remove with other Xbox items if you do not game."),
            ["app-zune-music"] = ("Groove Music / Media Player", "Older music/player package. Windows may still ship a separate Media Player; usually safe to remove."),
            ["app-zune-video"] = ("Movies & TV", "Built-in video storefront/player. Safe to remove if you use VLC or another player."),
            ["app-bing-news"] = ("Microsoft News", "News feed app. Purely optional."),
            ["app-bing-weather"] = ("Microsoft Weather", "Weather app. Optional; Widgets also show weather."),
            ["app-get-help"] = ("Get Help", "Microsoft support troubleshooter app. Optional."),
            ["app-getstarted"] = ("Tips / Get Started", "Onboarding tips app. Safe to remove."),
            ["app-office-hub"] = ("Office / Microsoft 365 hub", "Office promotion hub — not a full Office install. Removes the nagging hub tile."),
            ["app-solitaire"] = ("Microsoft Solitaire Collection", "Solitaire with ads. Purely optional."),
            ["app-people"] = ("Microsoft People", "Contacts app. Often unused if you rely on Outlook contacts."),
            ["app-store"] = ("Microsoft Store", "Removes Microsoft Store. That breaks the Store itself, updates for apps that only update through the Store, and often the Xbox app / Game Pass. Windows Update can put Store apps back. This feels one-way — getting Store back usually means System Restore, reinstalling Windows, or Microsoft’s own repair steps. " + Branding.ProductName + " does not reinstall the Store. Uncheck this if you still need Store or Xbox."),
            ["app-edge"] = ("Microsoft Edge", "Edge browser. Removing it can break some Windows help links; other browsers can replace it."),
            ["app-onedrive"] = ("OneDrive sync client", "Removes the OneDrive app package. Prefer the Persistent Block OneDrive option for update-resistant blocking.")
        };

    /// <summary>
    /// Matching uses the map's case-insensitive comparer, but the id is not trimmed. Get("TIER-2")
    /// returns the "Tier 2 · Balanced" entry, while Get(" tier-2") misses and returns Default
    /// because the leading space makes it a different key.
    /// </summary>
    public static (string Title, string Body) Get(string? id)
    {
        // Testing first avoids Dictionary.TryGetValue throwing ArgumentNullException on a null id.
        // Blank strings would simply miss anyway.
        if (string.IsNullOrWhiteSpace(id)) return Default;
        // TryGetValue does one hash lookup for both the existence test and the fetch. Because Map
        // is private and not written after construction, concurrent calls from different threads
        // only read it.
        return Map.TryGetValue(id, out var d) ? d : Default;
    }
}
