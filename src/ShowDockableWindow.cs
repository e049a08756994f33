/*
 * Ribbon command run by every node button. It shows the pane registered at startup, looked up by
 * the same id used in CreateDockablePane, so the two ids must stay identical.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Runtime.InteropServices;

namespace Jaltato.Browser
{
    [Transaction(TransactionMode.Manual)]
    public class ShowDockableWindow : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref String message, ElementSet elements)
        {
            var id = new DockablePaneId(Guid.Parse("C81539E7-DBFE-4F39-BBB6-3CACD7A3B25B"));
            commandData.Application.GetDockablePane(id).Show();
            return Result.Succeeded;
        }
    }
}
