// Stand-in for AutoCAD's Autodesk.AutoCAD.Runtime and Autodesk.AutoCAD.EditorInput namespaces: AutoCAD is a host
// program and is not rebuilt. Runtime: AutoCAD's exception, the add-in start's interface and the command attribute.
// EditorInput: the command line editor, whose prompts a test (playing the user) answers through Answers and whose
// messages it reads from Messages.
namespace Autodesk.AutoCAD.Runtime
{
    public enum ErrorStatus { OK = 0, KeyNotFound = 52, FileNotFound = 84, InvalidIndex = 25, InvalidInput = 3, NotApplicable = 2 }

    public class Exception : System.Exception
    {
        public Exception(ErrorStatus status) : base(status.ToString()) { ErrorStatus = status; }
        public ErrorStatus ErrorStatus { get; }
    }

    /// <summary>The host's system objects: its dynamic linker.</summary>
    public static class SystemObjects
    {
        public static DynamicLinker DynamicLinker { get; } = new DynamicLinker();
    }

    /// <summary>The host's module loader; ProductLcid is the language of the installed product (English, 1033, here).</summary>
    public class DynamicLinker
    {
        public int ProductLcid { get; set; } = 1033;
    }

    /// <summary>An add-in's start: AutoCAD calls Initialize when it loads the add-in and Terminate when it quits.</summary>
    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    /// <summary>Names the add-in's start class (the IExtensionApplication AutoCAD creates when it loads the assembly).</summary>
    [System.AttributeUsage(System.AttributeTargets.Assembly)]
    public sealed class ExtensionApplicationAttribute : System.Attribute
    {
        public ExtensionApplicationAttribute(System.Type type) { Type = type; }
        public System.Type Type { get; }
    }

    [System.Flags]
    public enum CommandFlags { Modal = 0, Transparent = 1, UsePickSet = 2, Redraw = 4, Session = 0x200000 }

    /// <summary>Names a method as the command AutoCAD runs when the user types GlobalName.</summary>
    [System.AttributeUsage(System.AttributeTargets.Method, AllowMultiple = true)]
    public sealed class CommandMethodAttribute : System.Attribute
    {
        public CommandMethodAttribute(string globalName, CommandFlags flags) { GlobalName = globalName; Flags = flags; }
        public string GlobalName { get; }
        public CommandFlags Flags { get; }
    }
}

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { Error = -5001, Cancel = -5002, None = 5000, OK = 5100 }

    public class PromptStringOptions
    {
        public PromptStringOptions(string message) { Message = message; }
        public string Message { get; }
        public bool AllowSpaces { get; set; }
        public string DefaultValue { get; set; }
    }

    /// <summary>The objects a selection found.</summary>
    public class SelectionSet
    {
        private readonly Autodesk.AutoCAD.DatabaseServices.ObjectId[] _ids;
        internal SelectionSet(Autodesk.AutoCAD.DatabaseServices.ObjectId[] ids) { _ids = ids; }
        public int Count => _ids.Length;
        public Autodesk.AutoCAD.DatabaseServices.ObjectId[] GetObjectIds() => (Autodesk.AutoCAD.DatabaseServices.ObjectId[])_ids.Clone();
    }

    /// <summary>A selection filter: each value is a DXF group code (0 the object's DXF name, 410 its layout) and its value.</summary>
    public class SelectionFilter
    {
        public SelectionFilter(Autodesk.AutoCAD.DatabaseServices.TypedValue[] values) { Values = values; }
        public Autodesk.AutoCAD.DatabaseServices.TypedValue[] Values { get; }
    }

    public class PromptSelectionResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value) { Status = status; Value = value; }
        public PromptStatus Status { get; }
        public SelectionSet Value { get; }
    }

    public class PromptResult
    {
        internal PromptResult(PromptStatus status, string text) { Status = status; StringResult = text; }
        public PromptStatus Status { get; }
        public string StringResult { get; }
    }

    public class Editor
    {
        internal Editor() { }

        /// <summary>The user's answers to the next prompts, in order (the host's part, played by a test).</summary>
        public System.Collections.Generic.Queue<string> Answers { get; } = new System.Collections.Generic.Queue<string>();
        /// <summary>What was written to the command line.</summary>
        public System.Text.StringBuilder Messages { get; } = new System.Text.StringBuilder();

        public void WriteMessage(string message) { Messages.Append(message); }

        public Autodesk.AutoCAD.ApplicationServices.Document Document { get; internal set; }
        public Autodesk.AutoCAD.Geometry.Matrix3d CurrentUserCoordinateSystem { get; set; } = Autodesk.AutoCAD.Geometry.Matrix3d.Identity;
        /// <summary>The view of the active viewport (the host's part: a test sets it; looking down the Z axis by default).</summary>
        public Autodesk.AutoCAD.DatabaseServices.ViewTableRecord CurrentView { get; set; } = new Autodesk.AutoCAD.DatabaseServices.ViewTableRecord();
        public Autodesk.AutoCAD.DatabaseServices.ViewTableRecord GetCurrentView() => CurrentView;
        /// <summary>The active model space viewport's record (the host's part: a test sets it).</summary>
        public Autodesk.AutoCAD.DatabaseServices.ObjectId ActiveViewportId { get; set; }

        /// <summary>
        /// The drawing's entities that pass the filter: group code 0 compares the DXF name (DBText is TEXT), 410 the
        /// layout name (the stand-in's drawing holds model space only, MODEL); none found is an error, as in the host.
        /// </summary>
        public PromptSelectionResult SelectAll(SelectionFilter filter)
        {
            var ids = new System.Collections.Generic.List<Autodesk.AutoCAD.DatabaseServices.ObjectId>();
            foreach (var o in Document.Database.Objects)
            {
                var entity = o as Autodesk.AutoCAD.DatabaseServices.Entity;
                if (entity == null) continue;
                bool passes = true;
                foreach (var v in filter.Values)
                {
                    if (v.TypeCode == (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start)
                        passes &= string.Equals(entity.DxfName, (string)v.Value, System.StringComparison.OrdinalIgnoreCase);
                    else if (v.TypeCode == (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.LayoutName)
                        passes &= string.Equals("MODEL", (string)v.Value, System.StringComparison.OrdinalIgnoreCase);
                }
                if (passes) ids.Add(entity.ObjectId);
            }
            return ids.Count == 0 ? new PromptSelectionResult(PromptStatus.Error, null) : new PromptSelectionResult(PromptStatus.OK, new SelectionSet(ids.ToArray()));
        }

        /// <summary>The next answer; an empty answer takes the default value, no answer left cancels.</summary>
        public PromptResult GetString(PromptStringOptions options)
        {
            Messages.Append(options.Message);
            if (Answers.Count == 0) return new PromptResult(PromptStatus.Cancel, "");
            string answer = Answers.Dequeue();
            return new PromptResult(PromptStatus.OK, answer.Length == 0 ? options.DefaultValue : answer);
        }
    }
}
