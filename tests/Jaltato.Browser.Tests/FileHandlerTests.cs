using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.UI;
using Jaltato.Browser.Entities;
using Jaltato.Browser.Handlers;
using Jaltato.Browser.Helpers;
using Jaltato.Browser.Modules;
using Ninject;
using Revit.Async;
using Xunit;

namespace Jaltato.Browser.Tests;

/// <summary>
/// Running the first matching file handler on a download (J8's Match, J9), on the Revit stand-in.
/// </summary>
public class FileHandlerTests
{
    [Fact]
    public void DownloadedProject_IsOpenedAsTheActiveDocument()
    {
        var application = new UIApplication();
        RevitTask.Initialize(new UIControlledApplication(application));
        var handlers = new StandardKernel(new BrowserModule()).Get<IEnumerable<IRevitFileHandler>>().ToList();
        var id = Guid.NewGuid().ToString();
        // The file is never written; matching and opening go by the path alone.
        var project = new DownloadedProduct { ProductId = id, SaveLocation = Path.Combine(Path.GetTempPath(), id, "House.rvt") };

        // The first handler that matches is the one run, so handler order decides when several
        // match.
        var handler = handlers.First(h => h.Match(project));
        Assert.IsType<RevitSystemHandler>(handler);
        handler.Execute(project);

        Assert.Equal(project.SaveLocation, application.ActiveUIDocument.Document.PathName);
        Assert.IsType<RevitFamilyHandler>(handlers.First(h => h.Match(new DownloadedProduct { SaveLocation = "Door.rfa" })));
    }
}
