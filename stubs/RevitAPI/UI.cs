// Stand-in for the Revit API (RevitAPIUI.dll, namespaces Autodesk.Revit.UI, .Attributes,
// .ApplicationServices): the interfaces the host calls on an add-in and the ribbon it offers.
// Only the members the project's Revit add-ins call; the ribbon only records what is added.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Attributes
{
    public enum RegenerationOption { Automatic, Manual }
    public enum TransactionMode { Automatic, Manual, ReadOnly }
    public enum JournalingMode { UsingCommandData, NoCommandData }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { Option = option; }
        public RegenerationOption Option { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }
        public TransactionMode Mode { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class JournalingAttribute : Attribute
    {
        public JournalingAttribute(JournalingMode mode) { Mode = mode; }
        public JournalingMode Mode { get; }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        public string VersionNumber { get; set; }
        public string VersionName { get; set; }
        public string Language { get; set; }
        public string LoginUserId { get; set; }
    }

    public class ControlledApplication
    {
        public string VersionNumber { get; set; }
    }
}

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalCommandAvailability
    {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }

    public class ExternalCommandData
    {
        public UIApplication Application { get; set; }
    }

    public class UIApplication
    {
        public UIDocument ActiveUIDocument { get; set; }
        public Autodesk.Revit.ApplicationServices.Application Application { get; set; }
        public IntPtr MainWindowHandle { get; set; }
        public event EventHandler<Autodesk.Revit.UI.Events.DialogBoxShowingEventArgs> DialogBoxShowing;
    }

    public class UIDocument
    {
        public UIDocument(Document document) { Document = document; }
        public Document Document { get; }
        public View ActiveView { get => Document.ActiveView; set => Document.ActiveView = value; }
        public View ActiveGraphicalView => Document.ActiveView;
        public Autodesk.Revit.UI.Selection.Selection Selection { get; } = new Autodesk.Revit.UI.Selection.Selection();
    }

    public enum TaskDialogResult { None = 0, Ok = 1, Cancel = 2, Retry = 4, Yes = 6, No = 7, Close = 8, CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }

    /// <summary>The host's ribbon: it keeps what the add-in adds, so a test can read it.</summary>
    public class UIControlledApplication
    {
        public List<RibbonPanel> Panels { get; } = new List<RibbonPanel>();
        public Autodesk.Revit.ApplicationServices.ControlledApplication ControlledApplication { get; } = new Autodesk.Revit.ApplicationServices.ControlledApplication();
        public IntPtr MainWindowHandle { get; set; }
        public RibbonPanel CreateRibbonPanel(string panelName)
        {
            foreach (RibbonPanel p in Panels)
                if (p.Name == panelName) throw new ArgumentException("A panel named " + panelName + " already exists.");
            var panel = new RibbonPanel(panelName);
            Panels.Add(panel);
            return panel;
        }
        public RibbonPanel CreateRibbonPanel(string tabName, string panelName) => CreateRibbonPanel(panelName);
        public void CreateRibbonTab(string tabName) { }
        public event EventHandler<Autodesk.Revit.UI.Events.ViewActivatedEventArgs> ViewActivated;
        public event EventHandler<Autodesk.Revit.UI.Events.DialogBoxShowingEventArgs> DialogBoxShowing;
    }

    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name, string text) { Name = name; Text = text; }
        public string Name { get; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
    }

    public abstract class ButtonData : RibbonItemData
    {
        protected ButtonData(string name, string text) : base(name, text) { }
        public System.Windows.Media.ImageSource LargeImage { get; set; }
        public System.Windows.Media.ImageSource Image { get; set; }
    }

    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text) { AssemblyName = assemblyName; ClassName = className; }
        public string AssemblyName { get; }
        public string ClassName { get; }
        public string AvailabilityClassName { get; set; }
    }

    public class SplitButtonData : ButtonData
    {
        public SplitButtonData(string name, string text) : base(name, text) { }
    }

    public class PulldownButtonData : ButtonData
    {
        public PulldownButtonData(string name, string text) : base(name, text) { }
    }

    public abstract class RibbonItem
    {
        public string Name { get; set; }
        public string ItemText { get; set; }
        public string ToolTip { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
    }

    public class RibbonButton : RibbonItem
    {
        public System.Windows.Media.ImageSource LargeImage { get; set; }
        public System.Windows.Media.ImageSource Image { get; set; }
    }

    public class PushButton : RibbonButton
    {
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string AvailabilityClassName { get; set; }
        internal static PushButton From(PushButtonData d) => new PushButton { Name = d.Name, ItemText = d.Text, ToolTip = d.ToolTip, AssemblyName = d.AssemblyName, ClassName = d.ClassName, AvailabilityClassName = d.AvailabilityClassName, LargeImage = d.LargeImage, Image = d.Image };
    }

    public class PulldownButton : RibbonButton
    {
        public List<RibbonItem> Items { get; } = new List<RibbonItem>();
        public PushButton AddPushButton(PushButtonData d) { var b = PushButton.From(d); Items.Add(b); return b; }
        public void AddSeparator() { }
    }

    public class SplitButton : PulldownButton { }

    public class RibbonPanel
    {
        public RibbonPanel(string name) { Name = name; }
        public string Name { get; }
        public List<RibbonItem> Items { get; } = new List<RibbonItem>();
        public bool Enabled { get; set; } = true;
        public RibbonItem AddItem(RibbonItemData data)
        {
            RibbonItem item = data is PushButtonData p ? PushButton.From(p) : data is SplitButtonData s ? new SplitButton { Name = s.Name, ItemText = s.Text } : (RibbonItem)new PulldownButton { Name = data.Name, ItemText = data.Text };
            Items.Add(item);
            return item;
        }
        public IList<RibbonItem> AddStackedItems(RibbonItemData a, RibbonItemData b) => new List<RibbonItem> { AddItem(a), AddItem(b) };
        public IList<RibbonItem> AddStackedItems(RibbonItemData a, RibbonItemData b, RibbonItemData c) => new List<RibbonItem> { AddItem(a), AddItem(b), AddItem(c) };
        public void AddSeparator() { }
        public void AddSlideOut() { }
        public IList<RibbonItem> GetItems() => Items;
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class RevitAPIPreEventArgs : EventArgs { }

    public class DialogBoxShowingEventArgs : RevitAPIPreEventArgs
    {
        public int OverriddenResult { get; private set; } = -1;
        public bool OverrideResult(int resultCode) { OverriddenResult = resultCode; return true; }
    }

    public class TaskDialogShowingEventArgs : DialogBoxShowingEventArgs
    {
        public TaskDialogShowingEventArgs(string dialogId) { DialogId = dialogId; }
        public string DialogId { get; }
        public string Message { get; set; }
    }

    public class ViewActivatedEventArgs : EventArgs
    {
        public Autodesk.Revit.DB.View CurrentActiveView { get; set; }
        public Autodesk.Revit.DB.View PreviousActiveView { get; set; }
        public Autodesk.Revit.DB.Document Document { get; set; }
    }
}

// The Revit API's selection namespace: ObjectType, the kinds of thing a user picks (the selection
// and the picked box stand in Rooms.cs).
namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Nothing, Element, PointOnElement, Edge, Face, LinkedElement, Subelement }
}
