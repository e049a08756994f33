// Stand-in for Revit's AdWindows.dll, which is not served: the ribbon button and the event raised
// before a ribbon command runs.
using System;

namespace Autodesk.Windows;

public class RibbonButton
{
    public string Text { get; set; }
}

public static class ComponentManager
{
    public static event EventHandler PreviewExecute;

    /// <summary>
    /// The Revit stand-in raises this when a ribbon button is pressed, before its command runs.
    /// </summary>
    public static void RaisePreviewExecute(RibbonButton button) => PreviewExecute?.Invoke(button, EventArgs.Empty);
}
