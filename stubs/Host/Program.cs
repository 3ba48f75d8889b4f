// Stand-in for the phone platform that would host the app: it starts the app, prints the page on
// top as numbered lines and reads one command a line.
using Microsoft.Maui.Controls;
using RalviVan.Host;

const string Usage = "commands: type N TEXT, pick N INDEX, tap N, quit";
var shell = (Shell)AppHost.Start(AppHost.DefaultPreferencesFile).Page!;

while (true)
{
    var screen = Screen.Read(Screen.TopPage(shell));
    Console.WriteLine();
    for (var i = 0; i < screen.Lines.Count; i++)
        Console.WriteLine($"{i + 1,3}  {screen.Lines[i].Text}");
    Console.Write("> ");

    var words = Console.ReadLine()?.Trim().Split(' ', 3);
    if (words == null || words[0] == "quit")
        break;
    if (words.Length < 2 || !int.TryParse(words[1], out var number) || number < 1 || number > screen.Lines.Count)
    {
        Console.WriteLine(Usage);
        continue;
    }

    var target = screen.Lines[number - 1].Target;
    switch (words[0])
    {
        case "type" when target is Entry entry:
            entry.Text = words.Length > 2 ? words[2] : string.Empty;
            break;
        case "pick" when target is Picker picker && words.Length > 2 && int.TryParse(words[2], out var index) && index >= -1 && index < picker.Items.Count:
            picker.SelectedIndex = index;
            break;
        case "tap":
            await Screen.Tap(target);
            break;
        default:
            Console.WriteLine(Usage);
            break;
    }
}
