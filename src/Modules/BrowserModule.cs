/*
 * Wires Ninject dependencies: one shared AppSettings loaded from disk, a new DownloadStore per
 * request, and both Revit file handlers. The two handlers arrive together wherever
 * IEnumerable<IRevitFileHandler> is injected.
 */
using Jaltato.Browser.Configuration;
using Jaltato.Browser.Handlers;
using Jaltato.Browser.Helpers;
using Jaltato.Browser.Stores;
using Ninject.Modules;

namespace Jaltato.Browser.Modules;

public class BrowserModule : NinjectModule
{
    public override void Load()
    {
        // A singleton, so Program, the view and the store all see the same ActiveNodeId and its
        // change events.
        Bind<AppSettings>().ToMethod(context => AppSettings.FromSettingsFile()).InSingletonScope();
        Bind<IDownloadStore>().To<DownloadStore>();
        Bind<IRevitFileHandler>().To<RevitFamilyHandler>();
        Bind<IRevitFileHandler>().To<RevitSystemHandler>();
    }
}
