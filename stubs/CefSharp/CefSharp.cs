// Stand-in for CefSharp (Chromium), which is not served and is a browser: the types a download
// handler and the browser control use. Nothing is downloaded or rendered.
using System;

namespace CefSharp;

public interface IWebBrowser
{
}

public interface IBrowser
{
}

public interface IDownloadItemCallback
{
}

public interface IBeforeDownloadCallback : IDisposable
{
    bool IsDisposed { get; }

    void Continue(string downloadPath, bool showDialog);
}

public class DownloadItem
{
    public string Url { get; set; }

    public string SuggestedFileName { get; set; }

    public bool IsValid { get; set; }

    public bool IsComplete { get; set; }
}

public class LoadingStateChangedEventArgs : EventArgs
{
}

/// <summary>
/// What the browser calls on a download handler.
/// </summary>
public interface IDownloadHandler
{
    bool CanDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, string url, string requestMethod);

    void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);

    void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);
}
