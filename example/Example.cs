// Does Revit's part, on the Revit stand-in: starts the add-in, presses its first ribbon button and
// tells what the library pane shows. Needs Windows, where WPF runs.
using System;
using System.Linq;
using Autodesk.Revit.UI;

namespace Jaltato.Browser.Example;

internal static class Example
{
    [STAThread]
    private static void Main()
    {
        var revit = new UIApplication();
        var application = new UIControlledApplication(revit);
        Console.WriteLine($"OnStartup: {new Program().OnStartup(application)}");

        var buttons = application.GetRibbonPanels(Tab.AddIns).SelectMany(p => p.GetItems()).OfType<PushButton>().ToList();
        foreach (var button in buttons) Console.WriteLine($"Button: {button.ItemText.Replace("\r\n", " | ")} ({button.ToolTip})");

        Console.WriteLine($"Pressed the first button: {buttons.First().Press()}");
        var pane = revit.GetDockablePane(new DockablePaneId(Guid.Parse("C81539E7-DBFE-4F39-BBB6-3CACD7A3B25B")));
        Console.WriteLine($"{pane.GetTitle()} shown: {pane.IsShown()}, content: {pane.Content?.GetType().FullName}");
    }
}
