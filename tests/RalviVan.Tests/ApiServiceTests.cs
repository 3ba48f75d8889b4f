/*
 * Runs ApiService against the in-process server from ApiServerFixture and, in the last test,
 * against a second local server and a closed port. Each ApiService is built through
 * ApiServerFixture.ApiServiceAt, which sets RALVIVAN_API_URL before construction. Most tests sign
 * in first and pass the returned token to the later calls. The shared server keeps token state
 * between tests, so each test gets its own fresh token.
 */
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using RalviVan.Models;
using RalviVan.Services;
using Xunit;

namespace RalviVan.Tests;

public class ApiServiceTests : IClassFixture<ApiServerFixture>
{
    private readonly ApiService _api;

    public ApiServiceTests(ApiServerFixture server)
    {
        // ApiServiceAt writes RALVIVAN_API_URL and then constructs the service, so this instance
        // targets the fixture's address.
        _api = ApiServerFixture.ApiServiceAt(server.ApiUrl);
    }

    private async Task<string> SignInAsync()
    {
        // Besides returning a token, this pins the server's member account to id "1" and username
        // "member".
        var response = await _api.LoginAsync(new LoginRequest { Username = "member", Password = "member123" });
        Assert.Equal("success", response!.Status);
        Assert.Equal("1", response.Data!.User.Id);
        Assert.Equal("member", response.Data.User.Username);
        return response.Data.Token;
    }

    [Theory]
    [InlineData("member", "wrong", "Invalid username or password")]
    [InlineData("member", "", "Username and password are required")]
    public async Task Login_answers_a_bad_pair_with_the_servers_message(string username, string password, string message)
    {
        // A rejected pair still yields a response object: the server's message passes through
        // unchanged and Data stays null.
        var response = await _api.LoginAsync(new LoginRequest { Username = username, Password = password });

        Assert.Equal("error", response!.Status);
        Assert.Equal(message, response.Message);
        Assert.Null(response.Data);
    }

    [Fact]
    public async Task Search_filters_and_pages_profiles()
    {
        var token = await SignInAsync();

        // Combined gender, marital, age and qualification ranges narrow the results to exactly two
        // profiles, in this order.
        var filtered = await _api.SearchProfilesAsync(new SearchRequest
        {
            GenderId = "2", MaritalStatusId = "1", MinAge = 29, MaxAge = 34, MinQualification = 2, MaxQualification = 5
        }, token);
        Assert.Equal(new[] { "RV1010", "RV1012" }, filtered!.Data!.Profiles.Select(p => p.CustomerId));
        var occupation = await _api.SearchProfilesAsync(new SearchRequest { GenderId = "2", MaritalStatusId = "1", OccupationId = 1 }, token);
        Assert.Equal(new[] { "RV1012", "RV1024" }, occupation!.Data!.Profiles.Select(p => p.CustomerId));

        // An empty SearchRequest returns page 1. Page 1 holds 10 profiles and page 3 holds four
        // (RV1021 to RV1024), so 3 pages hold 24 profiles: 10 + 10 + 4.
        var first = await _api.SearchProfilesAsync(new SearchRequest(), token);
        var last = await _api.SearchProfilesAsync(new SearchRequest { Page = 3 }, token);
        Assert.Equal(10, first!.Data!.Profiles.Count);
        Assert.Equal(3, first.Data.Pagination.TotalPages);
        Assert.Equal(new[] { "RV1021", "RV1022", "RV1023", "RV1024" }, last!.Data!.Profiles.Select(p => p.CustomerId));
    }

    [Fact]
    public async Task Logout_ends_the_token()
    {
        var token = await SignInAsync();

        Assert.True(await _api.LogoutAsync(token));

        var search = await _api.SearchProfilesAsync(new SearchRequest(), token);
        Assert.Equal("error", search!.Status);
        Assert.Contains("Unauthorized", search.Message);
        Assert.False(await _api.LogoutAsync(token));
    }

    [Fact]
    public async Task Failures_come_back_as_error_responses()
    {
        // Answers any POST under /text with an HTML body and any POST under /null with the JSON
        // literal null. Every other path gets 404.
        await using var fake = WebApplication.Create(new[] { "--urls", "http://127.0.0.1:0" });
        fake.MapPost("/text/{**path}", () => Results.Text("<html>down</html>"));
        fake.MapPost("/null/{**path}", () => Results.Text("null", "application/json"));
        await fake.StartAsync();
        // Binding to port 0 and then stopping leaves a port number that nothing listens on, so
        // connecting to it is refused.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        // Each case gives a base URL plus the expected message prefixes for login and for search.
        // For unparseable text, login echoes the body while search gives a general message.
        var cases = new[]
        {
            (fake.Urls.First() + "/missing", "Server returned NotFound", "Server returned NotFound"),
            (fake.Urls.First() + "/text", "Unable to parse server response. Server returned: <html>down</html>...", "Unable to parse search response"),
            (fake.Urls.First() + "/null", "Server response was empty or invalid", "Server response was empty or invalid"),
            ($"http://127.0.0.1:{closedPort}/api", "Network error: Unable to connect to server.", "Network error: Unable to connect to server.")
        };
        foreach (var (url, loginMessage, searchMessage) in cases)
        {
            var api = ApiServerFixture.ApiServiceAt(url);
            var login = await api.LoginAsync(new LoginRequest { Username = "member", Password = "member123" });
            var search = await api.SearchProfilesAsync(new SearchRequest(), "token");

            Assert.Equal(("error", "error"), (login!.Status, search!.Status));
            Assert.StartsWith(loginMessage, login.Message);
            Assert.StartsWith(searchMessage, search.Message);
        }
        // A logout that cannot reach the server returns false rather than throwing.
        Assert.False(await ApiServerFixture.ApiServiceAt(cases[^1].Item1).LogoutAsync("token"));
    }
}
