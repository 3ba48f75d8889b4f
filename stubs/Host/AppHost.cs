// Stand-in for the phone platform (Android, iOS, Windows) that would host the app: it gives MAUI a
// dispatcher and a preferences store, starts the app through MauiProgram and creates its window.
using System.Reflection;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;

namespace RalviVan.Host;

public static class AppHost
{
    /// <summary>
    /// RALVIVAN_PREFERENCES, else RalviVan/preferences.json under the local application data folder.
    /// </summary>
    public static string DefaultPreferencesFile =>
        Environment.GetEnvironmentVariable("RALVIVAN_PREFERENCES")
        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RalviVan", "preferences.json");

    /// <summary>
    /// Does the platform's part of a start and returns the app's window, which holds AppShell.
    /// </summary>
    public static Window Start(string preferencesFile)
    {
        DispatcherProvider.SetCurrent(new ImmediateDispatcher());
        // On plain net10.0 Preferences has no platform store and no public way to set one.
        typeof(Preferences).GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic)!
            .Invoke(null, new object[] { new FilePreferences(preferencesFile) });

        var mauiApp = MauiProgram.CreateMauiApp();
        var context = new MauiContext(mauiApp.Services);
        var application = mauiApp.Services.GetRequiredService<IApplication>();
        var window = (Window)application.CreateWindow(new ActivationState(context));
        // As on a platform, the window's handler carries the services that Shell creates its pages
        // from.
        window.Handler = new HostHandler(context);
        return window;
    }
}

/// <summary>
/// The window's handler without a platform view: it only hands on the MauiContext.
/// </summary>
public sealed class HostHandler : IElementHandler
{
    public HostHandler(IMauiContext mauiContext) => MauiContext = mauiContext;

    public IMauiContext? MauiContext { get; private set; }
    public object? PlatformView => null;
    public IElement? VirtualView { get; private set; }

    public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;
    public void SetVirtualView(IElement view) => VirtualView = view;
    public void UpdateValue(string property) { }
    public void Invoke(string command, object? args = null) { }
    public void DisconnectHandler() => VirtualView = null;
}

/// <summary>
/// Runs all work at once on the calling thread, as there is no UI thread to queue it on.
/// </summary>
public sealed class ImmediateDispatcher : IDispatcher, IDispatcherProvider
{
    public bool IsDispatchRequired => false;

    public bool Dispatch(Action action)
    {
        action();
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => action());
        return true;
    }

    public IDispatcherTimer CreateTimer() => throw new NotSupportedException("The host stand-in has no timers.");

    public IDispatcher? GetForCurrentThread() => this;
}

/// <summary>
/// Preferences kept in one JSON file, written on every change; shared names are not kept apart.
/// </summary>
public sealed class FilePreferences : IPreferences
{
    private readonly string _file;
    private readonly Dictionary<string, JsonElement> _values;

    public FilePreferences(string file)
    {
        _file = file;
        _values = File.Exists(file)
            ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) ?? new()
            : new();
    }

    public bool ContainsKey(string key, string? sharedName = null) => _values.ContainsKey(key);

    public void Remove(string key, string? sharedName = null)
    {
        _values.Remove(key);
        Save();
    }

    public void Clear(string? sharedName = null)
    {
        _values.Clear();
        Save();
    }

    public void Set<T>(string key, T value, string? sharedName = null)
    {
        _values[key] = JsonSerializer.SerializeToElement(value);
        Save();
    }

    public T Get<T>(string key, T defaultValue, string? sharedName = null)
    {
        return _values.TryGetValue(key, out var value) ? value.Deserialize<T>()! : defaultValue;
    }

    private void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_file))!);
        File.WriteAllText(_file, JsonSerializer.Serialize(_values));
    }
}
