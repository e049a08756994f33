/*
 * Records a downloaded product by its id and saved file path. The product type is derived from
 * that path.
 */
using System;
using System.IO;

namespace Jaltato.Browser.Entities;

public class DownloadedProduct
{
    public string ProductId { get; set; }
    public string SaveLocation { get; set; }

    /// <summary>
    /// The match is exact and case-sensitive: "a.rfa" gives Family, "a.rvt" gives System, and
    /// "a.RFA" or any other extension throws ArgumentException.
    /// </summary>
    public ProductType ProductType => Path.GetExtension(SaveLocation) switch
    {
        ".rfa" => ProductType.Family,
        ".rvt" => ProductType.System,
        _ => throw new ArgumentException()
    };
}
