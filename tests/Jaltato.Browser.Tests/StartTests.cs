/*
 * Checks AppSettings as read from the shipped settings file, the singleton wiring of
 * BrowserModule's kernel, and the change notification on ActiveNodeId. Each test instance points
 * LOCALAPPDATA at a new temp folder before anything reads it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Jaltato.Browser.Configuration;
using Jaltato.Browser.Modules;
using Jaltato.Browser.Stores;
using Ninject;
using Xunit;

namespace Jaltato.Browser.Tests;

/// <summary>
/// The settings part of the start (J1), the kernel's wiring (J3) and the rule the library switch
/// rests on (J4).
/// </summary>
public class StartTests
{
    private readonly string _localAppData = TestSettings.NewFolder();

    public StartTests() => Environment.SetEnvironmentVariable("LOCALAPPDATA", _localAppData);

    [Fact]
    public void SettingsFile_GivesShippedNodeAndCreatesExpandedFolders()
    {
        var settings = AppSettings.FromSettingsFile();

        // These values hold only because the file's folders rest on LOCALAPPDATA, which was set to
        // the temp folder above, and the folders are created on reading.
        Assert.Equal(_localAppData + "/Jaltato/Downloads", settings.DownloadLocation);
        Assert.Equal(_localAppData + "/Jaltato/Stores", settings.StoresLocation);
        Assert.True(Directory.Exists(settings.DownloadLocation));
        Assert.True(Directory.Exists(settings.StoresLocation));
        Assert.False(settings.EnableDevTools);
        var node = Assert.Single(settings.Nodes);
        Assert.Equal("Door Library", node.ButtonName);
        Assert.Equal(Guid.Parse("6f1c2a9e-4b7d-4c3a-9e21-5d8f0b7a3c14"), node.AppId);
    }

    [Fact]
    public void Kernel_SharesOneAppSettingsAndBuildsDownloadStoreOnIt()
    {
        var kernel = new StandardKernel(new BrowserModule());

        var settings = kernel.Get<AppSettings>();

        // Two Gets give one instance, so AppSettings is bound as a singleton.
        Assert.Same(settings, kernel.Get<AppSettings>());
        Assert.IsType<DownloadStore>(kernel.Get<IDownloadStore>());
        // Resolving the store is enough to create its JSON file in StoresLocation.
        Assert.True(File.Exists(Path.Combine(settings.StoresLocation, "downloads.json")));
    }

    [Fact]
    public void ActiveNodeId_RaisesPropertyChangedOnlyWhenItChanges()
    {
        var settings = TestSettings.Create();
        var raised = new List<string>();
        settings.PropertyChanged += (_, e) => raised.Add(e.PropertyName);
        var id = Guid.NewGuid();

        settings.ActiveNodeId = id;
        // The second set repeats the value and raises nothing.
        settings.ActiveNodeId = id;

        Assert.Equal(new[] { nameof(AppSettings.ActiveNodeId) }, raised);
    }
}
