/*
 * Keeps the downloaded-product list in downloads.json under StoresLocation through
 * JsonFlatFileDataStore. The web page reaches this store as a JavaScript object. Removing a
 * product also deletes its folder from disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Jaltato.Browser.Configuration;
using Jaltato.Browser.Entities;
using JsonFlatFileDataStore;

namespace Jaltato.Browser.Stores
{
    public class DownloadStore : IDownloadStore
    {
        private readonly DataStore _store;
        private readonly IDocumentCollection<DownloadedProduct> _collection;

        public DownloadStore(AppSettings settings)
        {
            var filePath = Path.Combine(settings.StoresLocation, "downloads.json");
            // A missing file is first written as an empty JSON object before the store opens it.
            if (!File.Exists(filePath))
                File.WriteAllText(filePath, "{}");

            _store = new DataStore(filePath);
            _collection = _store.GetCollection<DownloadedProduct>();
        }

        public List<DownloadedProduct> GetDownloadedProducts()
        {
            return _collection.AsQueryable().ToList();
        }

        public DownloadedProduct GetDownloadedProduct(string productId)
        {
            // Reloads from disk first, unlike GetDownloadedProducts. First throws
            // InvalidOperationException when no record has the id.
            _store.Reload();
            return _collection.AsQueryable().First(p => p.ProductId == productId);
        }

        public async Task AddDownloadedProduct(DownloadedProduct product)
        {
            await _collection.InsertOneAsync(product);
        }

        public void RemoveDownloadedProduct(DownloadedProduct product)
        {
            _collection.DeleteOne(product);
            // Recursively deletes the whole folder holding the file. For a download, this is its
            // per-product folder.
            Directory.Delete(Path.GetDirectoryName(product.SaveLocation), true);
        }
    }
}
