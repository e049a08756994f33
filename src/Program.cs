/*
 * Revit entry point. At startup it prepares Revit.Async, builds the kernel, reads settings,
 * registers the dockable pane and adds one Add-Ins ribbon button per node, each running
 * ShowDockableWindow. A global ribbon hook maps the clicked button's text back to its node and
 * stores that node's id in the shared settings. The browser view watches that id and reloads for
 * the new node.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Imaging;
using Autodesk.Revit.UI;
using Jaltato.Browser.Configuration;
using Jaltato.Browser.Modules;
using Ninject;

namespace Jaltato.Browser
{
    public class Program : IExternalApplication
    {
        private IKernel _kernel;
        private PaneProvider _pane;

        private AppSettings _appSettings;

        private UIControlledApplication _application;
        public Result OnStartup(UIControlledApplication application)
        {
            try
            {
                // This comes first because both file handlers dispatch into Revit through
                // RevitTask.RunAsync.
                Revit.Async.RevitTask.Initialize(application);

                _application = application;
                _kernel = new StandardKernel(new BrowserModule());
                _appSettings = _kernel.Get<AppSettings>();
                var loc = Assembly.GetExecutingAssembly().Location;
                var panel = application.CreateRibbonPanel(Tab.AddIns, "Content Libraries");
                CreateDockablePane(application);
                foreach (var node in _appSettings.Nodes)
                {
                    // The command is named by full class name in this assembly. The nameof parts
                    // yield Jaltato.Browser.ShowDockableWindow, so every button opens the same
                    // pane.
                    var data = new PushButtonData(
                        node.ButtonName,
                        EvenlyDistribute(node.ButtonName, 12),
                        loc,
                        $"{nameof(Jaltato)}.{nameof(Browser)}.{nameof(ShowDockableWindow)}"
                    );
                    // A failed add ends startup as Failed before the click hook is attached.
                    if (panel.AddItem(data) is not PushButton button) return Result.Failed;
                    var image = new BitmapImage(new Uri(Path.Combine(Path.GetDirectoryName(loc), "Resources/Icon32.png"), UriKind.Absolute));
                    button.LargeImage = image;
                    button.ToolTip = $"Open {node.ButtonName}";
                }

                // The hook fires for any ribbon command. Texts matching no node leave the active
                // node unchanged.
                Autodesk.Windows.ComponentManager.PreviewExecute += ComponentManagerOnPreviewExecute;

                return Result.Succeeded;
            }
            catch (Exception e)
            {
                TaskDialog.Show(e.Message, e.StackTrace);
                return Result.Failed;
            }
        }

        private void ComponentManagerOnPreviewExecute(object sender, EventArgs e)
        {
            if (sender is not Autodesk.Windows.RibbonButton button) return;
            var buttonName = button.Text;
            // Compares against the label as formatted at creation, since the raw ButtonName would
            // not equal a padded or two-line label.
            var setting = _appSettings.Nodes.FirstOrDefault(n => EvenlyDistribute(n.ButtonName, 12) == buttonName);
            if (setting != null) _appSettings.ActiveNodeId = setting.AppId;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }

        private void CreateDockablePane(UIControlledApplication application)
        {
            _pane = new PaneProvider(_kernel);
            var id = new DockablePaneId(Guid.Parse("C81539E7-DBFE-4F39-BBB6-3CACD7A3B25B"));
            application.RegisterDockablePane(id, "Library Content", _pane);
        }

        /// <summary>
        /// Splits a label over at most two centred lines. One word is centred alone, and "Steel
        /// Frames" puts each word centred on its own line.
        /// </summary>
        public static string EvenlyDistribute(string input, int minLength)
        {
            var words = input.Split(' ');

            return words.Length switch
            {
                1 => CenterText(input, minLength),
                2 => CenterText(words[0], minLength) + "\r\n" + CenterText(words[1], minLength),
                _ => DistributeTextEvenly()
            };

            // Starts at the middle word. For example, "Architectural Doors And Windows" starts as
            // "Architectural Doors" (19) and "And Windows" (11), then moves left to
            // "Architectural" and "Doors And Windows".
            string DistributeTextEvenly()
            {
                var splitIndex = words.Length / 2;

                var firstHalf = string.Join(" ", words.Take(splitIndex));
                var secondHalf = string.Join(" ", words.Skip(splitIndex));

                // The split only moves left while the first half is longer, and never below one
                // word.
                while (firstHalf.Length > secondHalf.Length && splitIndex > 1)
                {
                    splitIndex--;
                    firstHalf = string.Join(" ", words.Take(splitIndex));
                    secondHalf = string.Join(" ", words.Skip(splitIndex));
                }

                return CenterText(firstHalf, minLength) + "\r\n" + CenterText(secondHalf, minLength);
            }
        }

        /// <summary>
        /// Puts half the shortfall on the left and the rest on the right: "Content" at 12 gets 2
        /// spaces before and 3 after. Text of 12 or more characters comes back unchanged, because
        /// zero or negative padding leaves both pads without effect.
        /// </summary>
        private static string CenterText(string text, int totalLength)
        {
            var paddingLength = (totalLength - text.Length) / 2;

            var left = text.PadLeft(text.Length + paddingLength);
            return left.PadRight(totalLength);
        }
    }
}
