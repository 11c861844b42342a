// Stand-in for two namespaces of AutoCAD's .NET API, Autodesk.AutoCAD.Internal (AcMgdInternal) and
// Autodesk.AutoCAD.Windows (acmgd): AutoCAD is a host program and is not rebuilt. The add-in files that come in only
// import these namespaces (using directives) and call nothing in them; a namespace exists in C# only with a type
// in it, so each holds one of AutoCAD's own class names, with no members; Windows also holds the main window's
// handle that the add-ins parent their dialogs to.
using System;

namespace Autodesk.AutoCAD.Internal
{
    public static class Utils { }
}

namespace Autodesk.AutoCAD.Windows
{
    public class PaletteSet { }

    /// <summary>AutoCAD's main window; with no window shown here its handle is zero.</summary>
    public class Window
    {
        public IntPtr Handle { get; set; }
    }
}
