/*
 * Separates families (.rfa), which are placed in a view, from projects (.rvt), which are opened as
 * documents.
 */
namespace Jaltato.Browser.Entities;

public enum ProductType
{
    Family,
    System
}
