using Microsoft.AspNetCore.Builder;
using RalviVan.Services;
using Xunit;

// Tests that start the app share MAUI's static state, and ApiService reads its address from the
// environment: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RalviVan.Tests;

/// <summary>
/// The stand-in API server, started in-process on a free port of 127.0.0.1.
/// </summary>
public sealed class ApiServerFixture : IAsyncLifetime
{
    private WebApplication _server = null!;

    public string ApiUrl { get; private set; } = string.Empty;

    public async Task InitializeAsync()
    {
        _server = ApiServer.Build(new[] { "--urls", "http://127.0.0.1:0" });
        await _server.StartAsync();
        ApiUrl = _server.Urls.First() + "/api";
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public static ApiService ApiServiceAt(string url)
    {
        Environment.SetEnvironmentVariable("RALVIVAN_API_URL", url);
        return new ApiService();
    }
}
