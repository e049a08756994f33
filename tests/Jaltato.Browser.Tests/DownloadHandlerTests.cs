using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using CefSharp;
using Jaltato.Browser.Configuration;
using Jaltato.Browser.Entities;
using Jaltato.Browser.Handlers;
using Xunit;

namespace Jaltato.Browser.Tests;

/// <summary>
/// Downloading a product (J5), with the tests playing the browser's part.
/// </summary>
public class DownloadHandlerTests
{
    private const string ProductId = "3f2b8c1e-9a4d-4e7f-8b6a-1c2d3e4f5a6b";
    private readonly AppSettings _settings = TestSettings.Create();
    private readonly IDownloadHandler _handler;
    private readonly List<DownloadedProduct> _completed = new();

    public DownloadHandlerTests()
    {
        var handler = new DownloadHandler(_settings);
        handler.OnDownloadComplete += (_, product) => _completed.Add(product);
        _handler = handler;
    }

    /// <summary>
    /// Where every file of this product is expected: DownloadLocation, then the product id.
    /// </summary>
    private string Folder => Path.Combine(_settings.DownloadLocation, ProductId);

    private static DownloadItem Item(string fileName, bool valid = true, bool complete = true) => new()
    {
        Url = $"https://library-browser.example/products/{ProductId}/download",
        SuggestedFileName = fileName,
        IsValid = valid,
        IsComplete = complete
    };

    [Fact]
    public void Download_IsSavedInItsGuidFolderAndReportedOnce()
    {
        var callback = new Callback();
        _handler.OnBeforeDownload(null, null, Item("Door.rfa"), callback);

        var saved = Path.Combine(Folder, "Door.rfa");
        Assert.Equal(saved, callback.Path);
        Assert.False(callback.ShowDialog);
        // Continue does not set IsDisposed in this callback, so this shows the handler disposes
        // the callback itself once it has continued.
        Assert.True(callback.IsDisposed);

        // Writing here only works because OnBeforeDownload created the product's folder; the stub
        // browser saves nothing, so the test puts the file in place.
        File.WriteAllText(saved, "family");
        // A null callback shows the handler does not touch it for a finished item.
        _handler.OnDownloadUpdated(null, null, Item("Door.rfa"), null);

        var product = Assert.Single(_completed);
        Assert.Equal(ProductId, product.ProductId);
        Assert.Equal(saved, product.SaveLocation);
        Assert.Equal(ProductType.Family, product.ProductType);
    }

    [Fact]
    public void Zip_IsUnpackedInItsFolderOnlyAndDeletedAlsoWhenDownloadedAgain()
    {
        // OnBeforeDownload is not called in this test, so the folder is made by hand.
        Directory.CreateDirectory(Folder);
        foreach (var download in new[] { "first", "second" })
        {
            using (var zip = new ZipArchive(File.Create(Path.Combine(Folder, "House.zip")), ZipArchiveMode.Create))
            {
                // The second entry points one level up, out of the product's folder; both entries
                // hold the text of this round, first or second.
                foreach (var name in new[] { "House.rvt", "../outside.rvt" })
                    using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                        writer.Write(download);
            }

            _handler.OnDownloadUpdated(null, null, Item("House.zip"), null);
        }

        var house = Path.Combine(Folder, "House.rvt");
        // Only the unpacked project is left: the zip is gone after each round, and the ../ entry
        // was not written into the folder.
        Assert.Equal(new[] { house }, Directory.GetFiles(Folder));
        // The second round overwrote the first round's file rather than failing on it.
        Assert.Equal("second", File.ReadAllText(house));
        Assert.False(File.Exists(Path.Combine(_settings.DownloadLocation, "outside.rvt")));
        Assert.Equal(2, _completed.Count);
        Assert.All(_completed, product => Assert.Equal(house, product.SaveLocation));
        Assert.Equal(ProductType.System, _completed[1].ProductType);
    }

    [Fact]
    public void Rules_DisposedCallbackUnfinishedItemsAndOtherExtensions()
    {
        // Already disposed, so Continue must not be called and no path is set.
        var callback = new Callback { IsDisposed = true };
        _handler.OnBeforeDownload(null, null, Item("Door.rfa"), callback);
        Assert.Null(callback.Path);

        Directory.CreateDirectory(Folder);
        File.WriteAllText(Path.Combine(Folder, "Door.rfa"), "family");
        _handler.OnDownloadUpdated(null, null, Item("Door.rfa", complete: false), null);
        _handler.OnDownloadUpdated(null, null, Item("Door.rfa", valid: false), null);
        Assert.Empty(_completed);

        // .rfa gave Family and .rvt gave System above; a .dwg throws ArgumentException as soon as
        // ProductType is read.
        Assert.Throws<ArgumentException>(() => new DownloadedProduct { SaveLocation = "Door.dwg" }.ProductType);
    }

    /// <summary>
    /// Records what Continue is given; IsDisposed can be set so a test can hand in a callback that
    /// is already disposed.
    /// </summary>
    private class Callback : IBeforeDownloadCallback
    {
        public bool IsDisposed { get; set; }

        public string Path { get; private set; }

        public bool ShowDialog { get; private set; }

        public void Continue(string downloadPath, bool showDialog)
        {
            Path = downloadPath;
            ShowDialog = showDialog;
        }

        public void Dispose() => IsDisposed = true;
    }
}
