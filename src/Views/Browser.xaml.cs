/*
 * Hosts a Chromium page in the Revit pane. The page receives the download store, the Revit version
 * and the active node's settings as JavaScript objects. Each finished download is recorded,
 * announced to the page as a downloadEvent, and passed to the first matching Revit handler.
 * Changing the active node tries to clear localStorage, then rebuilds the browser so the new
 * node's settings are registered.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Jaltato.Browser.Configuration;
using Jaltato.Browser.Entities;
using Jaltato.Browser.Handlers;
using Jaltato.Browser.Stores;
using CefSharp;
using CefSharp.Wpf;
using Jaltato.Browser.Helpers;
using System.Collections.Generic;
using System.Linq;

namespace Jaltato.Browser.Views
{
    /// <summary>
    /// Interaction logic for Browser.xaml
    /// </summary>
    public partial class Browser : Page
    {
        private readonly AppSettings _appSettings;
        private readonly IDownloadStore _downloadStore;
        private readonly IEnumerable<IRevitFileHandler> _revitFileHandlers;
        /// <summary>
        /// Created once and handed to each rebuilt browser, so the download subscriptions survive
        /// node switches.
        /// </summary>
        private readonly DownloadHandler _downloadHandler;
        private ChromiumWebBrowser _browser;

        /// <summary>
        /// Subscriptions made here are removed again in Browser_OnUnloaded, and made again in
        /// Browser_OnLoaded when the pane is shown again.
        /// </summary>
        public Browser(AppSettings appSettings, IDownloadStore downloadStore, IEnumerable<IRevitFileHandler> revitFileHandlers)
        {
            InitializeComponent();
            _appSettings = appSettings;
            _downloadStore = downloadStore;
            _revitFileHandlers = revitFileHandlers;
            _appSettings.PropertyChanged += AppSettingsOnPropertyChanged;

            _downloadHandler = new DownloadHandler(_appSettings);
            _downloadHandler.OnDownloadComplete += OnDownloadHandlerOnOnDownloadComplete;
            InitializeBrowser();
            Loaded += Browser_OnLoaded;
            Unloaded += Browser_OnUnloaded;
        }

        private void AppSettingsOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(AppSettings.ActiveNodeId)) return;
            ActiveNodeIdChanged();
        }

        private async void ActiveNodeIdChanged()
        {
            // Order matters: the script must run on the old browser before it is disposed.
            await ClearLocalStorageAsync();
            DisposeBrowser();
            InitializeBrowser();
        }

        private async Task ClearLocalStorageAsync()
        {
            // Skipped when there is no browser or a page is still loading. The rebuild then
            // proceeds without clearing.
            if (_browser == null || _browser.IsLoading) return;
            _browser.ExecuteScriptAsync("localStorage.clear();");
            await Task.Delay(100); // Wait for the script to execute
        }
        private void DisposeBrowser()
        {
            if (_browser == null) return;
            // The control leaves the layout and its handler is detached before disposal, so no
            // loading events reach a disposed control.
            DockWrapper.Children.Remove(_browser);
            _browser.LoadingStateChanged -= OnBrowserLoadingStateChanged;
            _browser.Dispose();
            _browser = null;
        }

        private void InitializeBrowser()
        {
            _browser = new ChromiumWebBrowser { Address = "https://library-browser.example/", DownloadHandler = _downloadHandler};
            _browser.LoadingStateChanged += OnBrowserLoadingStateChanged;
            // Objects are bound before the control joins the visual tree, where CefSharp creates
            // the underlying browser.
            RegisterJsObjects();
            DockWrapper.Children.Add(_browser);
            this.UpdateLayout();
        }
        private void RegisterJsObjects()
        {
            _browser.RegisterAsyncJsObject("DownloadStore", _downloadStore);
            _browser.RegisterJsObject("Revit", new JaltatoService<string>(RevitVersion.GetVersion()));
            // The page sees NodeSettings as null when no node has the active id.
            _browser.RegisterJsObject("NodeSettings", _appSettings.Nodes.FirstOrDefault(s => s.AppId == _appSettings.ActiveNodeId));
        }

        private void OnBrowserLoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            // Runs on every loading change, so when enabled, dev tools are requested again on each
            // navigation.
            if (_appSettings.EnableDevTools) _browser.ShowDevTools();
        }

        /// <summary>
        /// Runs after the download handler has unpacked the file. The product is recorded first, so
        /// the notified page finds it in the store, then it is placed or opened.
        /// </summary>
        private async void OnDownloadHandlerOnOnDownloadComplete(object sender, DownloadedProduct product)
        {
            const string downloadCompleteScript = @"const downloadCompleteEvent = new CustomEvent('downloadEvent', {
                    detail: {type:'DownloadComplete'},
                    bubbles: true,
                    cancelable: true,
                    composed: false,
                }); window.dispatchEvent(downloadCompleteEvent);";

            await _downloadStore.AddDownloadedProduct(product);
            _browser.ExecuteScriptAsync(downloadCompleteScript);

            // First throws when no handler matches. An extension other than .rfa or .rvt has
            // already thrown in ProductType.
            _revitFileHandlers.First(h => h.Match(product)).Execute(product);
        }

        /// <summary>
        /// The first Loaded finds the browser built in the constructor; after Unloaded it is built
        /// again.
        /// </summary>
        private void Browser_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_browser != null) return;
            _appSettings.PropertyChanged += AppSettingsOnPropertyChanged;
            _downloadHandler.OnDownloadComplete += OnDownloadHandlerOnOnDownloadComplete;
            InitializeBrowser();
        }

        /// <summary>
        /// Unsubscribing stops the singleton settings and the shared handler from calling into a
        /// view that has left the pane.
        /// </summary>
        private void Browser_OnUnloaded(object sender, RoutedEventArgs e)
        {
            _appSettings.PropertyChanged -= AppSettingsOnPropertyChanged;
            _downloadHandler.OnDownloadComplete -= OnDownloadHandlerOnOnDownloadComplete;
            DisposeBrowser();
        }
    }
}
