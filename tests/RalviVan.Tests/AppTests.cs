/*
 * Drives the whole app from AppHost.Start, using a per-test preferences file and the shared API
 * server. Screen.Read turns the top page into text lines, each paired with its control. Helpers
 * find a control by the start of its line, then tap it or set its value, and assert on the text
 * lines or on the view model. Start sets RALVIVAN_API_URL before launching, so services created
 * later in a test, such as new ApiService(), reach the same server.
 */
using Microsoft.Maui.Controls;
using RalviVan.Host;
using RalviVan.Models;
using RalviVan.Services;
using RalviVan.ViewModels;
using RalviVan.Views;
using Xunit;

namespace RalviVan.Tests;

/// <summary>
/// The app from its start, through the host stand-in, driven through its pages' own controls.
/// </summary>
public class AppTests : IClassFixture<ApiServerFixture>, IDisposable
{
    private readonly ApiServerFixture _server;
    /// <summary>
    /// xUnit creates a new class instance for each test, so every test gets its own file, which
    /// Dispose deletes.
    /// </summary>
    private readonly string _preferencesFile = Path.Combine(Path.GetTempPath(), $"ralvivan-{Guid.NewGuid()}.json");

    public AppTests(ApiServerFixture server)
    {
        _server = server;
    }

    public void Dispose() => File.Delete(_preferencesFile);

    private Shell Start()
    {
        Environment.SetEnvironmentVariable("RALVIVAN_API_URL", _server.ApiUrl);
        // Reusing the same file across calls lets a later Start see the session saved by an
        // earlier one.
        return (Shell)AppHost.Start(_preferencesFile).Page!;
    }

    private static List<string> Lines(Shell shell) => Screen.Read(Screen.TopPage(shell)).Lines.Select(l => l.Text).ToList();

    /// <summary>
    /// First throws if no line starts with the text, so a missing control fails the test at this
    /// point.
    /// </summary>
    private static object Control(Shell shell, string text) =>
        Screen.Read(Screen.TopPage(shell)).Lines.First(l => l.Text.StartsWith(text)).Target;

    private static Task Tap(Shell shell, string text) => Screen.Tap(Control(shell, text));

    /// <summary>
    /// For a line such as "tap: RV1004 …", the range [5..11] skips "tap: " and keeps the
    /// six-character id "RV1004".
    /// </summary>
    private static List<string> Rows(Shell shell) =>
        Lines(shell).Where(l => l.StartsWith("tap: RV")).Select(l => l[5..11]).ToList();

    private static async Task SignIn(Shell shell, string password)
    {
        ((Entry)Control(shell, "entry Username")).Text = "member";
        ((Entry)Control(shell, "entry Password")).Text = password;
        await Tap(shell, "button Login");
    }

    private async Task<Shell> StartSignedIn()
    {
        var shell = Start();
        await SignIn(shell, "member123");
        return shell;
    }

    [Fact]
    public async Task Opens_on_login_signs_in_and_keeps_the_session_across_restarts()
    {
        var shell = Start();
        Assert.IsType<LoginPage>(Screen.TopPage(shell));

        // A wrong password keeps the login page and shows the server's message as a line.
        await SignIn(shell, "wrong");
        Assert.IsType<LoginPage>(Screen.TopPage(shell));
        Assert.Contains("Invalid username or password", Lines(shell));

        await SignIn(shell, "member123");
        Assert.IsType<SearchPage>(Screen.TopPage(shell));
        // A successful sign-in writes the token to the preferences file under auth_token.
        Assert.Contains("auth_token", File.ReadAllText(_preferencesFile));

        // A fresh start with the same file skips the login page.
        Assert.IsType<SearchPage>(Screen.TopPage(Start()));
    }

    [Fact]
    public async Task Search_filters_and_pages_through_results()
    {
        var shell = await StartSignedIn();

        await Tap(shell, "button SEARCH");
        Assert.Equal(10, Rows(shell).Count);
        Assert.Contains("Page 1 / 3", Lines(shell));
        Assert.Contains("button < Prev (disabled)", Lines(shell));
        // Prev is disabled on page 1, so the tap leaves the page unchanged.
        await Tap(shell, "button < Prev");
        Assert.Contains("Page 1 / 3", Lines(shell));
        await Tap(shell, "button Next >");
        Assert.Contains("Page 2 / 3", Lines(shell));
        Assert.Equal("RV1011", Rows(shell)[0]);
        await Tap(shell, "button < Prev");
        Assert.Equal("RV1001", Rows(shell)[0]);

        // Next tapped while a search is still loading: the page shown and its number agree.
        var next = Control(shell, "button Next >");
        // The search is left running while Next is tapped. Either page may win, but the rows and
        // the page label must agree.
        var search = Tap(shell, "button SEARCH");
        await Screen.Tap(next);
        await search;
        Assert.Contains(Rows(shell)[0] == "RV1001" ? "Page 1 / 3" : "Page 2 / 3", Lines(shell));

        ((Picker)Control(shell, "picker Select: - [0 Male")).SelectedIndex = 1;
        ((Picker)Control(shell, "picker Select: - [0 Unmarried")).SelectedIndex = 0;
        ((Entry)Control(shell, "entry Min")).Text = "25";
        ((Entry)Control(shell, "entry Max")).Text = "35";
        ((Picker)Control(shell, "picker Select: - [0 Job")).SelectedIndex = 0;
        // The combined filters match one profile.
        await Tap(shell, "button SEARCH");

        Assert.Equal(new[] { "RV1012" }, Rows(shell));
        // With a single page the pager line is hidden, while TotalPages still reads 1.
        Assert.DoesNotContain(Lines(shell), l => l.StartsWith("Page "));
        Assert.Equal(1, ((SearchViewModel)Screen.TopPage(shell).BindingContext).TotalPages);
    }

    [Fact]
    public async Task Refresh_returns_to_page_one_with_the_same_filters()
    {
        var shell = await StartSignedIn();
        ((Picker)Control(shell, "picker Select: - [0 Male")).SelectedIndex = 1;
        await Tap(shell, "button SEARCH");
        await Tap(shell, "button Next >");
        Assert.Equal(new[] { "RV1022", "RV1024" }, Rows(shell));

        // Refresh keeps the filter but returns to page 1 and clears IsRefreshing once it finishes.
        await Tap(shell, "pull to refresh");

        var viewModel = (SearchViewModel)Screen.TopPage(shell).BindingContext;
        Assert.Equal((1, false), (viewModel.CurrentPage, viewModel.IsRefreshing));
        Assert.Equal("RV1002", Rows(shell)[0]);
        Assert.Contains("Page 1 / 2", Lines(shell));
    }

    [Fact]
    public async Task Clear_resets_the_filters_and_the_header_hides_them()
    {
        var shell = await StartSignedIn();
        var viewModel = (SearchViewModel)Screen.TopPage(shell).BindingContext;
        foreach (var picker in Screen.Read(Screen.TopPage(shell)).Lines.Select(l => l.Target).OfType<Picker>())
            picker.SelectedIndex = 1;
        ((Entry)Control(shell, "entry Min")).Text = "25";
        ((Entry)Control(shell, "entry Max")).Text = "35";

        // Clear returns every picker to its placeholder, empties both age boxes and nulls the max
        // qualification choice.
        await Tap(shell, "button Clear");

        Assert.All(Lines(shell).Where(l => l.StartsWith("picker")), l => Assert.StartsWith("picker Select: - ", l));
        Assert.Equal(("", ""), (viewModel.MinAgeText, viewModel.MaxAgeText));
        Assert.Null(viewModel.SelectedMaxQualificationOption);

        // Tapping the header hides the filter controls, and tapping it again shows them.
        await Tap(shell, "tap: Search Filters");
        Assert.DoesNotContain(Lines(shell), l => l.StartsWith("picker"));
        await Tap(shell, "tap: Search Filters");
        Assert.Contains(Lines(shell), l => l.StartsWith("picker"));
    }

    [Fact]
    public async Task Tapping_a_row_opens_its_profile_and_close_returns()
    {
        var shell = await StartSignedIn();
        await Tap(shell, "button SEARCH");

        await Tap(shell, "tap: RV1004");

        // The popup is bound to the tapped row's Profile and shows its formatted fields as lines.
        var popup = Assert.IsType<ProfileDetailPopup>(Screen.TopPage(shell));
        Assert.Equal("RV1004", ((Profile)popup.BindingContext).CustomerId);
        Assert.Subset(Lines(shell).ToHashSet(), new HashSet<string> { "PHD/Doctorate (Ph.D)", "Business", "12.00 Lakhs", "Unmarried" });
        await Tap(shell, "button Close");
        Assert.IsType<SearchPage>(Screen.TopPage(shell));
    }

    [Fact]
    public async Task An_ended_or_missing_session_shows_login()
    {
        var shell = await StartSignedIn();
        // Ends the stored token server-side, behind the app's back. AuthService reads the same
        // preferences the app saved.
        Assert.True(await new ApiService().LogoutAsync(new AuthService().GetToken()!));

        // The search fails as unauthorized, so the app shows login and removes auth_token from the
        // file.
        await Tap(shell, "button SEARCH");

        Assert.IsType<LoginPage>(Screen.TopPage(shell));
        Assert.DoesNotContain("auth_token", File.ReadAllText(_preferencesFile));

        // With no token left, navigating back and searching again still lands on login.
        await shell.GoToAsync("//SearchPage");
        await Tap(shell, "button SEARCH");
        Assert.IsType<LoginPage>(Screen.TopPage(shell));
    }

    [Fact]
    public async Task Logout_ends_the_token_and_shows_login()
    {
        var shell = await StartSignedIn();
        var token = new AuthService().GetToken()!;

        await Tap(shell, "toolbar Logout");

        Assert.IsType<LoginPage>(Screen.TopPage(shell));
        Assert.Null(new AuthService().GetToken());
        var search = await new ApiService().SearchProfilesAsync(new SearchRequest(), token);
        Assert.Contains("Unauthorized", search!.Message);
    }
}
