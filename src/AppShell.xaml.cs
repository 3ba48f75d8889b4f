using RalviVan.Services;
using RalviVan.Views;

namespace RalviVan;

/// <summary>
/// The routes "//LoginPage" and "//SearchPage"; it opens on the search page when a session is
/// already stored.
/// </summary>
public partial class AppShell : Shell
{
    public AppShell(AuthService authService)
    {
        var loginContent = new ShellContent
        {
            Title = "Login",
            Route = "LoginPage",
            ContentTemplate = new DataTemplate(typeof(LoginPage))
        };
        var searchContent = new ShellContent
        {
            Title = "Search",
            Route = "SearchPage",
            ContentTemplate = new DataTemplate(typeof(SearchPage))
        };
        Items.Add(loginContent);
        Items.Add(searchContent);

        CurrentItem = authService.IsAuthenticated() ? searchContent : loginContent;
    }
}
