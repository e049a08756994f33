/*
 * Store contract shared by the C# code and the web page, which calls it through the registered
 * DownloadStore object.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltato.Browser.Entities;

namespace Jaltato.Browser.Stores;

public interface IDownloadStore
{
    List<DownloadedProduct> GetDownloadedProducts();

    DownloadedProduct GetDownloadedProduct(string productId);

    Task AddDownloadedProduct(DownloadedProduct product);

    void RemoveDownloadedProduct(DownloadedProduct product);
}
