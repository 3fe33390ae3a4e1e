using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace Win11Debloater.Services
{
    public sealed record UpdateCheckResult(bool Checked, bool UpdateAvailable, string Status, string DownloadUrl);

    /// <summary>
    /// Asks the update endpoint for the latest version, sending the version and a random install ID
    /// only. WINBASELINE_UPDATE_URL, when set, replaces SupportConfig.UpdateCheckUrl.
    /// </summary>
    public static class UpdateCheckService
    {
        private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(15) };

        private static string StatePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            Branding.AppDataFolderName,
            "update-check.json");

        /// <summary>
        /// The last saved answer, or Checked false when there is none.
        /// </summary>
        public static UpdateCheckResult CachedBannerResult()
        {
            var state = Load();
            return state?.CheckedAt is null ? new UpdateCheckResult(false, false, "", "") : ToResult(state);
        }

        /// <summary>
        /// Without force, a saved answer less than a day old is returned as it is. A failed request
        /// or an answer without a version throws.
        /// </summary>
        public static async Task<UpdateCheckResult> CheckAsync(bool force)
        {
            var state = Load() ?? new UpdateState();
            if (!force && state.CheckedAt is { } at && DateTime.UtcNow - at < TimeSpan.FromDays(1))
            {
                return ToResult(state);
            }

            if (string.IsNullOrWhiteSpace(state.InstallId))
            {
                state.InstallId = Guid.NewGuid().ToString("N");
                Save(state);
            }

            var endpoint = Environment.GetEnvironmentVariable("WINBASELINE_UPDATE_URL");
            if (string.IsNullOrWhiteSpace(endpoint))
            {
                endpoint = SupportConfig.UpdateCheckUrl;
            }

            var uri = endpoint + "?version=" + Uri.EscapeDataString(AppVersion.Current) +
                      "&id=" + Uri.EscapeDataString(state.InstallId);
            var answer = await Http.GetFromJsonAsync<UpdateState>(uri).ConfigureAwait(false);
            if (string.IsNullOrWhiteSpace(answer?.Version))
            {
                throw new InvalidOperationException("The update server sent no version.");
            }

            state.CheckedAt = DateTime.UtcNow;
            state.Version = answer.Version;
            state.Url = answer.Url;
            Save(state);
            return ToResult(state);
        }

        private static UpdateCheckResult ToResult(UpdateState state)
        {
            var latest = state.Version ?? "";
            var available = AppVersion.IsNewer(latest, AppVersion.Current);
            var status = available
                ? $"Version {latest} is available (you have {AppVersion.Current})."
                : $"You have the latest version ({AppVersion.Current}).";
            return new UpdateCheckResult(true, available, status, state.Url ?? "");
        }

        private static UpdateState? Load()
        {
            try
            {
                return File.Exists(StatePath)
                    ? JsonSerializer.Deserialize<UpdateState>(File.ReadAllText(StatePath))
                    : null;
            }
            catch
            {
                return null;
            }
        }

        private static void Save(UpdateState state)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(StatePath)!);
            File.WriteAllText(StatePath, JsonSerializer.Serialize(state));
        }

        /// <summary>
        /// The saved state; the server's answer ({"version": ..., "url": ...}) is read into it too.
        /// </summary>
        private sealed class UpdateState
        {
            public string? InstallId { get; set; }
            public DateTime? CheckedAt { get; set; }
            public string? Version { get; set; }
            public string? Url { get; set; }
        }
    }
}
