using Microsoft.Extensions.DependencyInjection;
using RalviVan.Converters;

namespace RalviVan;

/// <summary>
/// Holds the converters that SearchPage looks up in the application's resources, and opens the
/// window on AppShell.
/// </summary>
public partial class App : Application
{
    public App()
    {
        Resources.Add("InvertedBoolConverter", new InvertedBoolConverter());
        Resources.Add("StringNotEmptyConverter", new StringNotEmptyConverter());
        Resources.Add("GreaterThanOneConverter", new GreaterThanOneConverter());
    }

    /// <summary>
    /// AppShell is resolved only here, after the resources above exist, because the pages it builds
    /// look the converters up when they are created.
    /// </summary>
    protected override Window CreateWindow(IActivationState? activationState)
    {
        return new Window(activationState!.Context.Services.GetRequiredService<AppShell>());
    }
}
