/*
 * Checks DownloadStore against its JSON file under StoresLocation and against the download
 * folders. Products are added, listed in the order they were added, looked up through a second
 * store reading the same file, and removed. Removal also deletes the product's Guid folder and is
 * seen by a store opened afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Jaltato.Browser.Configuration;
using Jaltato.Browser.Entities;
using Jaltato.Browser.Stores;
using Xunit;

namespace Jaltato.Browser.Tests;

/// <summary>
/// The page's download store (J7).
/// </summary>
public class DownloadStoreTests
{
    private readonly AppSettings _settings = TestSettings.Create();

    /// <summary>
    /// Makes a product the way a finished download leaves it: a new Guid folder holding one file.
    /// </summary>
    private DownloadedProduct Downloaded(string fileName)
    {
        var id = Guid.NewGuid().ToString();
        var path = Path.Combine(Directory.CreateDirectory(Path.Combine(_settings.DownloadLocation, id)).FullName, fileName);
        File.WriteAllText(path, fileName);
        return new DownloadedProduct { ProductId = id, SaveLocation = path };
    }

    private static string[] Ids(IDownloadStore store) => store.GetDownloadedProducts().Select(p => p.ProductId).ToArray();

    [Fact]
    public async Task Products_AreListedFoundAndRemovedWithTheirFolder()
    {
        var store = new DownloadStore(_settings);
        var door = Downloaded("Door.rfa");
        var house = Downloaded("House.rvt");
        await store.AddDownloadedProduct(door);
        await store.AddDownloadedProduct(house);
        Assert.Equal(new[] { door.ProductId, house.ProductId }, Ids(store));

        // The page hands in a copy, as read by another store.
        var found = new DownloadStore(_settings).GetDownloadedProduct(door.ProductId);
        Assert.Equal(door.SaveLocation, found.SaveLocation);
        // Removal works from this copy, not only from the instance that was added.
        store.RemoveDownloadedProduct(found);

        Assert.Equal(new[] { house.ProductId }, Ids(store));
        Assert.Equal(new[] { house.ProductId }, Ids(new DownloadStore(_settings)));
        Assert.False(Directory.Exists(Path.GetDirectoryName(door.SaveLocation)));
        Assert.True(File.Exists(house.SaveLocation));
        // A product that is no longer stored throws rather than giving null.
        Assert.Throws<InvalidOperationException>(() => store.GetDownloadedProduct(door.ProductId));
    }
}
