/*
 * Supplies Revit's dockable pane. Setup names this object as the content creator and makes the
 * pane start hidden, docked right and tabbed behind the Project Browser. Revit then calls
 * CreateFrameworkElement, which resolves a Browser view with its dependencies from the Ninject
 * kernel.
 */
using System.Windows;
using Autodesk.Revit.UI;
using Jaltato.Browser.Views;
using Ninject;

namespace Jaltato.Browser;

public class PaneProvider : IDockablePaneProvider, IFrameworkElementCreator
{
    private Views.Browser _browser;
    private readonly IKernel _kernel;
    public PaneProvider(IKernel kernel)
    {
        _kernel = kernel;
    }
    public void SetupDockablePane(DockablePaneProviderData data)
    {
        data.FrameworkElementCreator = this;
        data.InitialState = new DockablePaneState();
        data.VisibleByDefault = false;
        data.EditorInteraction = new EditorInteraction(EditorInteractionType.KeepAlive);
        data.InitialState.DockPosition = DockPosition.Right;
        data.InitialState.TabBehind = DockablePanes.BuiltInDockablePanes.ProjectBrowser;
    }

    public FrameworkElement CreateFrameworkElement()
    {
        _browser = _kernel.Get<Views.Browser>();
        return _browser;
    }
}
