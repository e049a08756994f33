// Stand-in for CefSharp.Wpf, which is not served and is a browser: a WPF control that keeps what it
// is given. No page is loaded or rendered.
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace CefSharp.Wpf;

public class ChromiumWebBrowser : Control, IWebBrowser, IDisposable
{
    public string Address { get; set; }

    public IDownloadHandler DownloadHandler { get; set; }

    public bool IsLoading => false;

    /// <summary>
    /// The objects registered for the page, by their JS names.
    /// </summary>
    public Dictionary<string, object> JsObjects { get; } = new();

    public List<string> Scripts { get; } = new();

    public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

    public void RegisterJsObject(string name, object objectToBind) => JsObjects[name] = objectToBind;

    public void RegisterAsyncJsObject(string name, object objectToBind) => JsObjects[name] = objectToBind;

    public void ExecuteScriptAsync(string script) => Scripts.Add(script);

    public void ShowDevTools()
    {
    }

    public void Dispose()
    {
    }
}
