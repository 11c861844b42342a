// Stand-in for AutoCAD's Autodesk.AutoCAD.Runtime and Autodesk.AutoCAD.EditorInput namespaces: AutoCAD is a host
// program and is not rebuilt. The built G20 files only import these namespaces (using directives); each holds the
// one type that the add-ins' waiting files use most (AutoCAD's exception, the command line editor).
namespace Autodesk.AutoCAD.Runtime
{
    public enum ErrorStatus { OK = 0, KeyNotFound = 52, FileNotFound = 84, InvalidIndex = 25, InvalidInput = 3 }

    public class Exception : System.Exception
    {
        public Exception(ErrorStatus status) : base(status.ToString()) { ErrorStatus = status; }
        public ErrorStatus ErrorStatus { get; }
    }
}

namespace Autodesk.AutoCAD.EditorInput
{
    public class Editor
    {
        internal Editor() { }
    }
}
