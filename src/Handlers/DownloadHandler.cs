/*
 * Steers browser downloads into a per-product folder under DownloadLocation, named after the GUID
 * found in the download URL. Update hooks watch each item until it completes. The handler then
 * recomputes that folder, unpacks and deletes a .zip, and raises OnDownloadComplete with the first
 * .rfa or .rvt file found there. The two raw events pass every CefSharp item to listeners
 * unchanged.
 */
using System;
using System.IO;
using System.Linq;
using Jaltato.Browser.Configuration;
using Jaltato.Browser.Entities;
using CefSharp;

namespace Jaltato.Browser.Handlers;

public class DownloadHandler : IDownloadHandler
{
    private readonly AppSettings _appSettings;

    public event EventHandler<DownloadItem> OnBeforeDownloadFired;
    public event EventHandler<DownloadItem> OnDownloadUpdatedFired;

    public event EventHandler<DownloadedProduct> OnDownloadComplete;

    public DownloadHandler(AppSettings appSettings)
    {
        _appSettings = appSettings;
    }

    public bool CanDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, string url, string requestMethod)
    {
        return true;
    }

    /// <summary>
    /// Both overloads funnel into one private method, so behaviour is the same whichever signature
    /// CefSharp calls.
    /// </summary>
    public void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem,
        IBeforeDownloadCallback callback)
    {
        HandleBeforeDownload(downloadItem, callback);
    }

    public void OnBeforeDownload(IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
    {
        HandleBeforeDownload(downloadItem, callback);
    }

    private void HandleBeforeDownload(DownloadItem downloadItem, IBeforeDownloadCallback callback)
    {
        // Listeners hear about the item before the callback is checked, even when the method then
        // returns early.
        OnBeforeDownloadFired?.Invoke(this, downloadItem);

        if (callback.IsDisposed) return;
        using (callback)
        {
            var location = Environment.ExpandEnvironmentVariables(Path.Combine(_appSettings.DownloadLocation,
                            GetProductId(downloadItem.Url)));

            Directory.CreateDirectory(location);

            var fileName = Path.Combine(location, downloadItem.SuggestedFileName);
            // Passing false skips the save dialog, so the file lands directly at, for example,
            // <DownloadLocation>\<guid>\part.zip.
            callback.Continue(fileName, false);
        }
    }

    public void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem,
        IDownloadItemCallback callback)
    {
        HandleDownloadUpdate(downloadItem);
    }

    public void OnDownloadUpdated(IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
    {
        HandleDownloadUpdate(downloadItem);
    }

    private void HandleDownloadUpdate(DownloadItem downloadItem)
    {
        // Every update is forwarded, invalid ones included. Only a valid, complete item leads to
        // extraction.
        OnDownloadUpdatedFired?.Invoke(this, downloadItem);

        if (!downloadItem.IsValid) return;
        if (downloadItem.IsComplete) OnDownloadCompleted(downloadItem);
    }

    private void OnDownloadCompleted(DownloadItem downloadItem)
    {
        var productId = GetProductId(downloadItem.Url);

        // This must rebuild the exact path passed to Continue, from the same URL and suggested
        // name, or the downloaded file is not found.
        var path = Path.Combine(_appSettings.DownloadLocation, productId);
        var fullFileName = Path.Combine(path, downloadItem.SuggestedFileName);

        if (Path.GetExtension(fullFileName) == ".zip")
        {
            using (var zip = Ionic.Zip.ZipFile.Read(fullFileName))
            {
                var basePath = Path.GetFullPath(path);
                // The trailing separator matters. With base C:\dl\abc, an entry resolving to
                // C:\dl\abc2\x.rfa would pass a plain prefix test, while the prefix C:\dl\abc\
                // rejects it.
                var basePrefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString())
                    ? basePath
                    : basePath + Path.DirectorySeparatorChar;

                foreach (var entry in zip)
                {
                    // Entries whose resolved path leaves the folder, such as names containing
                    // "..", are skipped. Files left by an earlier download are overwritten.
                    if (!IsInsideFolder(basePrefix, entry.FileName)) continue;
                    entry.Extract(path, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
                }
            }

            File.Delete(fullFileName);
        }

        // Only the top level of the folder is searched, and the test is Contains on the whole
        // path. First throws InvalidOperationException when nothing matches.
        var saveLocation =
            Directory.GetFiles(path)
                .First(f => f.Contains(".rfa") || f.Contains(".rvt"));

        var product = new DownloadedProduct
        {
            ProductId = productId,
            SaveLocation = saveLocation
        };

        OnDownloadComplete?.Invoke(this, product);
    }
    /// <summary>
    /// Compares case-insensitively. For example, "sub/a.rfa" resolves inside the folder, while
    /// "../a.rfa" resolves outside it.
    /// </summary>
    private static bool IsInsideFolder(string basePrefix, string entryName)
    {
        var target = Path.GetFullPath(Path.Combine(basePrefix, entryName));
        return target.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase);
    }

    private string GetProductId(string downloadUrl)
    {
        // Matches a lowercase GUID with version digit 1 to 5 and variant 8, 9, a or b. Uppercase
        // hex is not matched, and only the first match in the URL counts.
        var guidRegex = new System.Text.RegularExpressions.Regex("[0-9a-f]{8}-[0-9a-f]{4}-[1-5][0-9a-f]{3}-[89ab][0-9a-f]{3}-[0-9a-f]{12}");
        return guidRegex.Match(downloadUrl).Value;
    }
}
