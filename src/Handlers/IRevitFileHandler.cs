/*
 * Lets the view pick, through Match, the handler that places or opens a product, then run it with
 * Execute.
 */
using Jaltato.Browser.Entities;

namespace Jaltato.Browser.Handlers;

public interface IRevitFileHandler
{
    bool Match(DownloadedProduct product);

    void Execute(object parameter);
}
