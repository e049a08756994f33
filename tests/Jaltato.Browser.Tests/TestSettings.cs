using System.IO;
using Jaltato.Browser.Configuration;

namespace Jaltato.Browser.Tests;

internal static class TestSettings
{
    public static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

    /// <summary>
    /// Settings whose download and store folders lie in a new temp folder.
    /// </summary>
    public static AppSettings Create()
    {
        var root = NewFolder();
        return new AppSettings(Path.Combine(root, "Downloads"), Path.Combine(root, "Stores"), false, new NodeSettings[0]);
    }
}
