// Stand-in for AutoCAD's Autodesk.AutoCAD.ApplicationServices (acmgd/accoremgd): AutoCAD is a host program and is
// not rebuilt. Only the members that the AutoCAD add-ins call. The documents are the ones a test (playing the host)
// opens through DocumentManager.Add.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class Document
    {
        internal Document(Database database, string name) { Database = database; Name = name; Editor.Document = this; }
        /// <summary>The command strings sent to the command line, in order (the host would run them).</summary>
        public List<string> SentCommands { get; } = new List<string>();
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand) { SentCommands.Add(command); }
        public Database Database { get; }
        public string Name { get; }
        public Autodesk.AutoCAD.EditorInput.Editor Editor { get; } = new Autodesk.AutoCAD.EditorInput.Editor();
    }

    public class DocumentCollection : System.Collections.IEnumerable
    {
        public System.Collections.IEnumerator GetEnumerator() => _docs.GetEnumerator();
        public int Count => _docs.Count;
        private readonly List<Document> _docs = new List<Document>();
        public Document MdiActiveDocument { get; private set; }
        /// <summary>Raised when a document becomes the active one.</summary>
        public event DocumentCollectionEventHandler DocumentActivated;
        /// <summary>Opens a document and makes it the active one: the host's part, played by a test.</summary>
        public Document Add(Database db, string name)
        {
            var d = new Document(db, name); _docs.Add(d); MdiActiveDocument = d; HostApplicationServices.WorkingDatabase = db;
            DocumentActivated?.Invoke(this, new DocumentCollectionEventArgs(d));
            return d;
        }
    }

    public class DocumentCollectionEventArgs : EventArgs
    {
        public DocumentCollectionEventArgs(Document document) { Document = document; }
        public Document Document { get; }
    }

    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);

    public static class DocumentExtension
    {
        /// <summary>The document's ActiveX (COM) object: AutoCAD's COM server is absent here.</summary>
        public static object GetAcadDocument(this Document doc) => throw new InvalidOperationException("AutoCAD's COM server is not running");
    }

    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
        private static readonly Dictionary<string, object> s_vars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        /// <summary>A system variable's value (null for one the host has not set).</summary>
        public static object GetSystemVariable(string name) => s_vars.TryGetValue(name, out var v) ? v : null;
        public static void SetSystemVariable(string name, object value) { s_vars[name] = value; }
        /// <summary>The host's release (AutoCAD 2017 is 21.0).</summary>
        public static Version Version { get; set; } = new Version(21, 0);
        /// <summary>The host's COM application object (late bound); null when no COM server runs.</summary>
        public static object AcadApplication { get; set; }
        /// <summary>The host's COM preferences object (late bound); null when no COM server runs.</summary>
        public static object Preferences { get; set; }
        public static Autodesk.AutoCAD.Windows.Window MainWindow { get; } = new Autodesk.AutoCAD.Windows.Window();
        public static UserConfigurationManager UserConfigurationManager { get; } = new UserConfigurationManager();
    }

    public class ProfileEventArgs : EventArgs
    {
        public ProfileEventArgs(string profileName) { ProfileName = profileName; }
        public string ProfileName { get; }
    }

    public delegate void ProfileEventHandler(object sender, ProfileEventArgs e);

    /// <summary>The user's profiles: the host raises its events when the user resets or changes the current profile.</summary>
    public class UserConfigurationManager
    {
        public event ProfileEventHandler CurrentProfileReset;
        public event ProfileEventHandler CurrentProfileChanged;
        /// <summary>The user resets the current profile: the host's part, played by a test.</summary>
        public void ResetCurrentProfile(string profileName) { CurrentProfileReset?.Invoke(this, new ProfileEventArgs(profileName)); }
        /// <summary>The user makes another profile current: the host's part, played by a test.</summary>
        public void ChangeCurrentProfile(string profileName) { CurrentProfileChanged?.Invoke(this, new ProfileEventArgs(profileName)); }
    }
}
