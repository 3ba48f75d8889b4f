// Part of the stand-in for the phone platform: it reads a page as lines of text, as a screen would
// show it, and taps what a member would tap.
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;

namespace RalviVan.Host;

public sealed class Screen
{
    public List<(string Text, object Target)> Lines { get; } = new();

    /// <summary>
    /// The last modal page, else the Shell's current page, created as a platform would.
    /// </summary>
    public static Page TopPage(Shell shell)
    {
        return shell.Navigation.ModalStack.LastOrDefault()
            ?? (Page)((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();
    }

    public static Screen Read(Page page)
    {
        var screen = new Screen();
        screen.Lines.Add((page.Title, page));
        foreach (var item in page.ToolbarItems)
            screen.Lines.Add(($"toolbar {item.Text}", item));
        if (page is ContentPage { Content: { } content })
            screen.Walk(content);
        return screen;
    }

    private void Walk(Element element)
    {
        if (element is VisualElement { IsVisible: false })
            return;

        switch (element)
        {
            case Label label:
                var text = label.FormattedText is { } formatted ? string.Concat(formatted.Spans.Select(s => s.Text)) : label.Text;
                if (!string.IsNullOrEmpty(text))
                    Lines.Add((text, label));
                return;
            case Entry entry:
                Lines.Add(($"entry {entry.Placeholder}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}", entry));
                return;
            case Picker picker:
                var selection = picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "-";
                Lines.Add(($"picker {picker.Title}: {selection} [{string.Join(", ", picker.Items.Select((o, i) => $"{i} {o}"))}]", picker));
                return;
            case Button button:
                Lines.Add(($"button {button.Text}{(button.IsEnabled ? "" : " (disabled)")}", button));
                return;
            case RefreshView refresh:
                Lines.Add(("pull to refresh", refresh));
                break;
            case CollectionView list:
                // Header and empty view get the list's BindingContext, and each row its item.
                if (list.Header is View header)
                {
                    header.BindingContext = list.BindingContext;
                    Walk(header);
                }
                var items = list.ItemsSource?.Cast<object>().ToList() ?? new();
                if (items.Count == 0 && list.EmptyView is View empty)
                {
                    empty.BindingContext = list.BindingContext;
                    Walk(empty);
                }
                foreach (var item in items)
                {
                    var row = (View)list.ItemTemplate.CreateContent();
                    row.BindingContext = item;
                    Walk(row);
                }
                return;
            case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                var inner = new Screen();
                foreach (var child in ((IVisualTreeElement)view).GetVisualChildren())
                    inner.Walk((Element)child);
                Lines.Add(($"tap: {string.Join(" | ", inner.Lines.Select(l => l.Text))}", view));
                return;
        }

        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren())
            Walk((Element)child);
    }

    /// <summary>
    /// Runs what the target's tap runs, or pulls the refresh, and waits for an async command.
    /// </summary>
    public static async Task Tap(object target)
    {
        switch (target)
        {
            case Button button when button.IsEnabled:
                await Run(button.Command, button.CommandParameter);
                break;
            case MenuItem item when item.IsEnabled:
                await Run(item.Command, item.CommandParameter);
                break;
            case RefreshView refresh:
                refresh.IsRefreshing = true;
                if (refresh.Command is IAsyncRelayCommand { ExecutionTask: { } task })
                    await task;
                break;
            case View view:
                foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                    await Run(tap.Command, tap.CommandParameter);
                break;
        }
    }

    private static async Task Run(ICommand? command, object? parameter)
    {
        if (command == null || !command.CanExecute(parameter))
            return;
        if (command is not IAsyncRelayCommand asyncCommand)
        {
            command.Execute(parameter);
            return;
        }

        // The command tells its controls that it can run again just after its task has ended, on
        // another thread: wait for that too, as a screen would show it.
        var notified = new TaskCompletionSource();
        EventHandler onChanged = (_, _) =>
        {
            if (!asyncCommand.IsRunning)
                notified.TrySetResult();
        };
        asyncCommand.CanExecuteChanged += onChanged;
        try
        {
            await asyncCommand.ExecuteAsync(parameter);
            await Task.WhenAny(notified.Task, Task.Delay(1000));
        }
        finally
        {
            asyncCommand.CanExecuteChanged -= onChanged;
        }
    }
}
