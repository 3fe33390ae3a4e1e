using System.Net;
using System.Net.Sockets;
using System.Text;
using Win11Debloater.Services;
using Xunit;

namespace Win11Debloater.Tests;

/// <summary>
/// Runs UpdateCheckService against an HttpListener on loopback, reached through
/// WINBASELINE_UPDATE_URL.
/// </summary>
public sealed class UpdateCheckServiceTests : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly List<Uri> _requests = new();
    private int _status = 200;
    private string _body = "{}";

    public UpdateCheckServiceTests()
    {
        Sandbox.FreshAppData();
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        _listener.Start();
        Environment.SetEnvironmentVariable("WINBASELINE_UPDATE_URL", $"http://127.0.0.1:{port}/update-check");
        _ = Task.Run(Serve);
    }

    private async Task Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await _listener.GetContextAsync(); } catch { return; }
            lock (_requests) _requests.Add(ctx.Request.Url!);
            var bytes = Encoding.UTF8.GetBytes(_body);
            ctx.Response.StatusCode = _status;
            ctx.Response.ContentType = "application/json";
            await ctx.Response.OutputStream.WriteAsync(bytes);
            ctx.Response.Close();
        }
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("WINBASELINE_UPDATE_URL", null);
        _listener.Close();
    }

    [Fact]
    public async Task Check_ReportsANewerVersion_SendingOnlyVersionAndId()
    {
        _body = "{\"version\": \"99.0.0\", \"url\": \"https://example.test/dl\"}";

        var r = await UpdateCheckService.CheckAsync(force: true);

        Assert.True(r.Checked);
        Assert.True(r.UpdateAvailable);
        Assert.Equal($"Version 99.0.0 is available (you have {AppVersion.Current}).", r.Status);
        Assert.Equal("https://example.test/dl", r.DownloadUrl);
        var query = System.Web.HttpUtility.ParseQueryString(Assert.Single(_requests).Query);
        Assert.Equal(new[] { "version", "id" }, query.AllKeys);
        Assert.Equal(AppVersion.Current, query["version"]);
        Assert.True(Guid.TryParse(query["id"], out _));
    }

    [Fact]
    public async Task Check_UpToDate_IsCached_AndReusedWithoutForce()
    {
        Assert.False(UpdateCheckService.CachedBannerResult().Checked);
        _body = "{\"version\": \"" + AppVersion.Current + "\", \"url\": \"https://example.test/dl\"}";

        var first = await UpdateCheckService.CheckAsync(force: false);
        Assert.False(first.UpdateAvailable);
        Assert.Equal($"You have the latest version ({AppVersion.Current}).", first.Status);

        _body = "{\"version\": \"99.0.0\"}";
        Assert.Equal(first, await UpdateCheckService.CheckAsync(force: false));
        Assert.Equal(first, UpdateCheckService.CachedBannerResult());
        Assert.Single(_requests);

        Assert.True((await UpdateCheckService.CheckAsync(force: true)).UpdateAvailable);
        var ids = _requests.Select(u => System.Web.HttpUtility.ParseQueryString(u.Query)["id"]).Distinct();
        Assert.Single(ids);
    }

    [Fact]
    public async Task Check_Throws_OnServerErrorOrMissingVersion()
    {
        _status = 500;
        await Assert.ThrowsAnyAsync<HttpRequestException>(() => UpdateCheckService.CheckAsync(force: true));

        _status = 200;
        _body = "{\"url\": \"https://example.test/dl\"}";
        await Assert.ThrowsAsync<InvalidOperationException>(() => UpdateCheckService.CheckAsync(force: true));
        Assert.False(UpdateCheckService.CachedBannerResult().Checked);
    }
}
