using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace Jaltato.Browser.Configuration;

public class AppSettings : INotifyPropertyChanged
{
    public string DownloadLocation { get; }

    public string StoresLocation { get; }

    public bool EnableDevTools { get; }

    public IEnumerable<NodeSettings> Nodes { get; }

    /// <summary>
    /// Environment variables in either path are expanded first. Both folders are created when
    /// absent, so every construction touches the file system.
    /// </summary>
    public AppSettings(string downloadLocation, string storesLocation, bool enableDevTools, IEnumerable<NodeSettings> nodes)
    {
        DownloadLocation = System.Environment.ExpandEnvironmentVariables(downloadLocation);
        StoresLocation = System.Environment.ExpandEnvironmentVariables(storesLocation);
        EnableDevTools = enableDevTools;
        Nodes = nodes;

        if(!Directory.Exists(DownloadLocation))
            Directory.CreateDirectory(DownloadLocation);

        if(!Directory.Exists(StoresLocation))
            Directory.CreateDirectory(StoresLocation);
    }

    private System.Guid _activeNodeId;
    public System.Guid ActiveNodeId
    {
        get => _activeNodeId;
        set
        {
            // Setting the same id again raises no event, so listeners rebuild only on a real
            // change.
            if (value == _activeNodeId) return;
            _activeNodeId = value;
            OnPropertyChanged();
        }
    }


    public static AppSettings FromSettingsFile()
    {
        var assemblyFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        var nodeFiles = Directory.GetFiles(Path.Combine(assemblyFolder, "Nodes"), "*.json");

        var json = File.ReadAllText(Path.Combine(assemblyFolder, "Configuration", "settings.json"));

        // Newtonsoft builds this through the parameterised constructor, matching JSON keys to
        // parameter names. Only its three scalar values are kept, because the nodes come from the
        // separate files.
        var appSettings = JsonConvert.DeserializeObject<AppSettings>(json);

        var nodes = nodeFiles.Select(nodeConfiguration => JsonConvert.DeserializeObject<NodeSettings>(File.ReadAllText(nodeConfiguration))).ToList();

        return new AppSettings(appSettings.DownloadLocation, appSettings.StoresLocation, appSettings.EnableDevTools, nodes);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
