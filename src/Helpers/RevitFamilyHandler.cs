using Autodesk.Revit.UI;
using System;
using System.Windows;
using System.Windows.Input;
using Jaltato.Browser.Entities;
using Jaltato.Browser.Handlers;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using System.Linq;
using System.Windows.Interop;

namespace Jaltato.Browser.Helpers;

/// <summary>
/// This class is used to handle the downloaded products
/// We are checking if the product is a family or a revit system
/// Families can be placed in the current view. Others need to be opened in Revit
/// </summary>
public class RevitFamilyHandler : ICommand, IRevitFileHandler
{
    public bool Match(DownloadedProduct product)
    {
        return product.ProductType == ProductType.Family;
    }

    /// <summary>
    /// Families are only placed in plan views.
    /// </summary>
    private bool CanPlaceObject(Document document)
    {
        if (document.ActiveView is not ViewPlan) return false;
        return true;
    }

    public bool CanExecute(object parameter)
    {
        return true;
    }

    public async void Execute(object parameter)
    {
        if (parameter is not DownloadedProduct product) return;

        // Revit API calls must run in Revit's API context, and RunAsync marshals this block there.
        await Revit.Async.RevitTask.RunAsync((app) =>
        {
            try
            {
                var doc = app.ActiveUIDocument.Document;
                if (!CanPlaceObject(doc))
                {
                    MessageBox.Show("Unable to place object in current view");
                    return;
                }

                // LoadFamily and Activate need an open transaction. The placement prompt comes
                // after the commit.
                using var transaction = new Transaction(doc);
                transaction.Start("Insert Family");

                // A family that is already loaded is not loaded again and LoadFamily gives none, so
                // the loaded one, named after the file, is placed.
                if (!doc.LoadFamily(product.SaveLocation, out var fam))
                    fam = new FilteredElementCollector(doc).OfClass(typeof(Family)).Cast<Family>()
                        .First(f => f.Name == System.IO.Path.GetFileNameWithoutExtension(product.SaveLocation));
                // Places the first type of the loaded family.
                var symId = fam.GetFamilySymbolIds().First();

                var sym = fam.Document.GetElement(symId) as FamilySymbol;

                // An inactive type must be activated and the document regenerated before an
                // instance can be placed.
                if (sym is { IsActive: false })
                {
                    sym.Activate();
                    doc.Regenerate();
                }

                transaction.Commit();

                // Pressing Esc during placement raises OperationCanceledException, which is
                // ignored below.
                app.ActiveUIDocument.PromptForFamilyInstancePlacement(sym);
            }
            catch (InvalidOperationException)
            {
                TaskDialog.Show("Unable to place object", "Unable to place Family in current view");
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
            }
        });
    }

    public event EventHandler CanExecuteChanged;
}
