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

    /// <summary>An add-in's start: AutoCAD calls Initialize when it loads the add-in and Terminate when it quits.</summary>
    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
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
