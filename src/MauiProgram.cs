/*
 * Registers the app's services and pages with the dependency container and builds the MauiApp,
 * from which App later resolves AppShell. ApiService, AuthService and AppShell are singletons
 * shared for the app's life. The view models and pages are transient, so each resolve gives a new
 * instance.
 */
using Microsoft.Extensions.DependencyInjection;
using RalviVan.Services;
using RalviVan.ViewModels;
using RalviVan.Views;

namespace RalviVan;

/// <summary>
/// The start: the host calls CreateMauiApp and opens the app's window.
/// </summary>
public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>();

        builder.Services.AddSingleton<ApiService>();
        builder.Services.AddSingleton<AuthService>();
        builder.Services.AddSingleton<AppShell>();
        builder.Services.AddTransient<LoginViewModel>();
        builder.Services.AddTransient<LoginPage>();
        builder.Services.AddTransient<SearchViewModel>();
        builder.Services.AddTransient<SearchPage>();

        return builder.Build();
    }
}
