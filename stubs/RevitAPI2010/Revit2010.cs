// Stand-in for the Revit 2010 API (RevitAPI.dll): the add-in interface the host calls and the
// ribbon it offers. Only the members the add-in calls; the ribbon keeps what is added.
using System.Collections.Generic;
using Autodesk.Revit.Elements;

namespace Autodesk.Revit
{
    public interface IExternalApplication
    {
        IExternalApplication.Result OnStartup(ControlledApplication application);
        IExternalApplication.Result OnShutdown(ControlledApplication application);

        public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }
    }

    public class ControlledApplication
    {
        public List<RibbonPanel> Panels { get; } = new List<RibbonPanel>();
        public RibbonPanel CreateRibbonPanel(string name) { var p = new RibbonPanel { Name = name }; Panels.Add(p); return p; }
    }
}

namespace Autodesk.Revit.Elements
{
    public class RibbonItem
    {
        public string Name { get; set; }
        public string ItemText { get; set; }
        public string ToolTip { get; set; }
        public System.Windows.Media.ImageSource LargeImage { get; set; }
        public System.Windows.Media.ImageSource Image { get; set; }
    }

    public class PushButton : RibbonItem
    {
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
    }

    public class PulldownButton : RibbonItem
    {
        public List<PushButton> Items { get; } = new List<PushButton>();
        public PushButton AddItem(string text, string assemblyName, string className) { var b = new PushButton { ItemText = text, AssemblyName = assemblyName, ClassName = className }; Items.Add(b); return b; }
    }

    public class RibbonPanel
    {
        public string Name { get; set; }
        public List<RibbonItem> Items { get; } = new List<RibbonItem>();
        public PushButton AddPushButton(string name, string text, string assemblyName, string className) { var b = new PushButton { Name = name, ItemText = text, AssemblyName = assemblyName, ClassName = className }; Items.Add(b); return b; }
        public PulldownButton AddPulldownButton(string name, string text) { var b = new PulldownButton { Name = name, ItemText = text }; Items.Add(b); return b; }
        public void AddSeparator() { }
    }
}
