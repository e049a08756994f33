// Stand-in for Revit's API (RevitAPIUI.dll), which is not served: Autodesk.Revit.UI with only the
// members that the add-in, the Revit.Async replacement and the example call, doing plainly what
// they name. No window is shown.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using Autodesk.Revit.DB;
using Autodesk.Windows;

namespace Autodesk.Revit.UI
{
    public enum Result
    {
        Succeeded,
        Failed,
        Cancelled
    }

    public enum Tab
    {
        AddIns
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);

        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public class ExternalCommandData
    {
        public UIApplication Application { get; internal set; }
    }

    /// <summary>
    /// The running Revit session: its dockable panes and its active document.
    /// </summary>
    public class UIApplication
    {
        internal static UIApplication Running;
        internal readonly Dictionary<Guid, DockablePane> Panes = new();

        public UIApplication() => Running = this;

        public UIDocument ActiveUIDocument { get; private set; }

        /// <summary>
        /// Only wraps the path in a new Document and makes it active. The file is not read, so a
        /// path that does not exist still works here, unlike Revit, which opens the file and throws
        /// when it is missing.
        /// </summary>
        public UIDocument OpenAndActivateDocument(string fileName) => ActiveUIDocument = new UIDocument(new Document(fileName));

        /// <summary>
        /// An id that was never registered throws.
        /// </summary>
        public DockablePane GetDockablePane(DockablePaneId id) => Panes[id.Guid];
    }

    public class UIDocument
    {
        public UIDocument(Document document) => Document = document;

        public Document Document { get; }

        /// <summary>
        /// Does nothing in this stub, where Revit lets the user place instances of the type.
        /// </summary>
        public void PromptForFamilyInstancePlacement(FamilySymbol symbol)
        {
        }
    }

    /// <summary>
    /// What Revit hands an add-in at startup, for the running UIApplication.
    /// </summary>
    public class UIControlledApplication
    {
        private readonly UIApplication _application;
        private readonly List<RibbonPanel> _panels = new();

        public UIControlledApplication(UIApplication application) => _application = application;

        public RibbonPanel CreateRibbonPanel(Tab tab, string panelName)
        {
            var panel = new RibbonPanel(_application);
            _panels.Add(panel);
            return panel;
        }

        public List<RibbonPanel> GetRibbonPanels(Tab tab) => _panels;

        public void RegisterDockablePane(DockablePaneId id, string title, IDockablePaneProvider provider)
        {
            var data = new DockablePaneProviderData();
            provider.SetupDockablePane(data);
            _application.Panes[id.Guid] = new DockablePane(title, data);
        }
    }

    public class RibbonPanel
    {
        private readonly UIApplication _application;
        private readonly List<RibbonItem> _items = new();

        internal RibbonPanel(UIApplication application) => _application = application;

        public RibbonItem AddItem(PushButtonData itemData)
        {
            var button = new PushButton(itemData, _application);
            _items.Add(button);
            return button;
        }

        public IList<RibbonItem> GetItems() => _items;
    }

    public class PushButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className)
        {
            Name = name;
            Text = text;
            AssemblyName = assemblyName;
            ClassName = className;
        }

        public string Name { get; }

        public string Text { get; }

        public string AssemblyName { get; }

        public string ClassName { get; }
    }

    public class RibbonItem
    {
        public string ItemText { get; protected set; }

        public string ToolTip { get; set; }
    }

    public class PushButton : RibbonItem
    {
        private readonly PushButtonData _data;
        private readonly UIApplication _application;

        internal PushButton(PushButtonData data, UIApplication application)
        {
            _data = data;
            _application = application;
            ItemText = data.Text;
        }

        public ImageSource LargeImage { get; set; }

        /// <summary>
        /// Pressed as Revit does: PreviewExecute with the ribbon's button, then the button's command
        /// made from its assembly and class.
        /// </summary>
        public Result Press()
        {
            ComponentManager.RaisePreviewExecute(new RibbonButton { Text = ItemText });
            var command = (IExternalCommand)Assembly.LoadFrom(_data.AssemblyName).CreateInstance(_data.ClassName);
            var message = "";
            return command.Execute(new ExternalCommandData { Application = _application }, ref message, new ElementSet());
        }
    }

    public class DockablePaneId
    {
        public DockablePaneId(Guid guid) => Guid = guid;

        public Guid Guid { get; }
    }

    public class DockablePane
    {
        private readonly string _title;
        private readonly DockablePaneProviderData _data;
        private bool _shown;

        internal DockablePane(string title, DockablePaneProviderData data)
        {
            _title = title;
            _data = data;
        }

        public FrameworkElement Content { get; private set; }

        public string GetTitle() => _title;

        public bool IsShown() => _shown;

        /// <summary>
        /// The content is created on the first show.
        /// </summary>
        public void Show()
        {
            Content ??= _data.FrameworkElementCreator.CreateFrameworkElement();
            _shown = true;
        }
    }

    public interface IDockablePaneProvider
    {
        void SetupDockablePane(DockablePaneProviderData data);
    }

    public interface IFrameworkElementCreator
    {
        FrameworkElement CreateFrameworkElement();
    }

    public class DockablePaneProviderData
    {
        public IFrameworkElementCreator FrameworkElementCreator { get; set; }

        public DockablePaneState InitialState { get; set; }

        public bool VisibleByDefault { get; set; }

        public EditorInteraction EditorInteraction { get; set; }
    }

    public class DockablePaneState
    {
        public DockPosition DockPosition { get; set; }

        public DockablePaneId TabBehind { get; set; }
    }

    public enum DockPosition
    {
        Right
    }

    public enum EditorInteractionType
    {
        KeepAlive
    }

    public class EditorInteraction
    {
        public EditorInteraction(EditorInteractionType type)
        {
        }
    }

    public static class DockablePanes
    {
        public static class BuiltInDockablePanes
        {
            /// <summary>
            /// A new random id on each run, unlike Revit's fixed id for the project browser. It is
            /// never registered here, so GetDockablePane throws for it.
            /// </summary>
            public static readonly DockablePaneId ProjectBrowser = new(Guid.NewGuid());
        }
    }

    public static class TaskDialog
    {
        /// <summary>
        /// Writes the title and instruction to the console, where Revit shows a modal dialog and
        /// returns the TaskDialogResult of the button pressed.
        /// </summary>
        public static void Show(string title, string mainInstruction) => Console.WriteLine($"{title}: {mainInstruction}");
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
    }

    public class ExternalEvent
    {
        private readonly IExternalEventHandler _handler;

        private ExternalEvent(IExternalEventHandler handler) => _handler = handler;

        public static ExternalEvent Create(IExternalEventHandler handler) => new(handler);

        /// <summary>
        /// Revit runs a raised event once it is idle; the stand-in runs it at once.
        /// </summary>
        public void Raise() => _handler.Execute(UIApplication.Running);
    }

    namespace Selection
    {
        /// <summary>
        /// Only so that the namespace RevitFamilyHandler imports exists.
        /// </summary>
        public enum ObjectType
        {
            Element
        }
    }
}
