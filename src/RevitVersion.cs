/*
 * Supplies the fixed version string that the browser view exposes to the page as "Revit".
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Jaltato.Browser
{
    class RevitVersion
    {
        public static string GetVersion()
        {
            return "2021";
        }
    }
}
