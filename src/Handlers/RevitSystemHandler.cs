using Autodesk.Revit.UI;
using System;
using System.Windows.Input;
using Jaltato.Browser.Entities;


namespace Jaltato.Browser.Handlers;

/// <summary>
/// This class is used to handle the downloaded products
/// We are checking if the product is a family or a revit system
/// Families can be placed in the current view. Others need to be opened in Revit
/// </summary>
public class RevitSystemHandler : ICommand, IRevitFileHandler
{
    /// <summary>
    /// Matches .rvt products.
    /// </summary>
    public bool Match(DownloadedProduct product)
    {
        return product.ProductType == ProductType.System;
    }

    public bool CanExecute(object parameter)
    {
        return true;
    }

    public async void Execute(object parameter)
    {
        if (parameter is not DownloadedProduct product) return;

        // Opens the downloaded project as the active document instead of placing anything in the
        // current one.
        await Revit.Async.RevitTask.RunAsync((app) => { app.OpenAndActivateDocument(product.SaveLocation); });
    }

    public event EventHandler CanExecuteChanged;
}
