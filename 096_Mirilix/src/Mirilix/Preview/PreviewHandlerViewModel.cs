// PreviewHandlerViewModel's callers are PreviewControl.cs (constructor, Theme, PropertyChanged,
// PreviewDocumentContextPropertyChanged, PreviewDocumentContext, ErrorMessage, ProcessLoad,
// ProcessUnload, UIScale, BuildNamedPipe), the toolbar buttons of View/ToolBars (PropertyChanged,
// PreviewDocumentContextPropertyChanged, PreviewDocumentContext) and
// Services/ProgressNotificationService.cs (Documents and its progress events).
//
// BuildNamedPipe: the main program asks a preview that holds a file to let go of it before it
// writes the file, and to open it again afterwards (034's and 101's WinPreviewClientPipeChecker).
// It finds previews through PreviewShareFile's list (ID -> file) and talks to each over the
// program's PipeServer/PipeClient (System.IO.Pipes) with the prefix "RevuPreviewIPC.": "CloseFile"
// {File} answered by "CloseFileResponse" {Return = "Success"}, later "OpenFile" {File}.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Events;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Preview.View;

namespace Mirilix.Preview
{
    /// <summary>
    /// The preview's view model: loads a file into the engine's Documents as a
    /// PreviewDocumentContext, unloads it, reports failures in ErrorMessage and answers the main
    /// program's requests over the preview pipe.
    /// </summary>
    public class PreviewHandlerViewModel : PropertyChangedNotifier
    {
        internal const string PIPE_PREFIX = "RevuPreviewIPC.";
        private const int PIPE_MAX_INSTANCES = 10;

        private static int s_iPreviewCount;

        private readonly object _syncRoot = new object();
        private PreviewDocumentContext _previewDocumentContext;
        private string _errorMessage;
        private PipeServer _pipeServer;

        public PreviewHandlerViewModel(bool internalUse, Brush documentBackgroundBrush)
        {
            Theme = new PreviewTheme(true, internalUse, documentBackgroundBrush);
            Documents = new Documents();
            UIScale = 1f;
            // "pid+n": PreviewShareFile.ProcessUninstall reads the process id before the '+'.
            PreviewID = Process.GetCurrentProcess().Id + "+" + Interlocked.Increment(ref s_iPreviewCount);
        }

        /// <summary>Raised with the property name whenever the current document context changes one of its properties.</summary>
        public event PropertyChangedEventHandler PreviewDocumentContextPropertyChanged;

        public PreviewTheme Theme { get; }

        /// <summary>The engine's document collection the preview opens files through.</summary>
        public Documents Documents { get; }

        /// <summary>Screen scale, 1 at 96 DPI.</summary>
        public float UIScale { get; set; }

        /// <summary>The name under which this preview is listed for the main program and its pipe listens.</summary>
        internal string PreviewID { get; }

        /// <summary>The loaded document, null when none is loaded.</summary>
        public PreviewDocumentContext PreviewDocumentContext
        {
            get { return _previewDocumentContext; }
            private set
            {
                PreviewDocumentContext old = _previewDocumentContext;
                if (old == value)
                {
                    return;
                }
                if (old != null)
                {
                    old.PropertyChanged -= DocumentContext_PropertyChanged;
                }
                _previewDocumentContext = value;
                if (value != null)
                {
                    value.PropertyChanged += DocumentContext_PropertyChanged;
                }
                NotifyPropertyChanged(nameof(PreviewDocumentContext));
            }
        }

        /// <summary>The message of the last failed load; null when the last load went well.</summary>
        public string ErrorMessage
        {
            get { return _errorMessage; }
            private set
            {
                if (_errorMessage != value)
                {
                    _errorMessage = value;
                    NotifyPropertyChanged(nameof(ErrorMessage));
                }
            }
        }

        /// <summary>
        /// Loads the file: the previous document is unloaded, the new one is opened through
        /// Documents and becomes PreviewDocumentContext (also when it waits for a password). A file
        /// that cannot be opened leaves no document and sets ErrorMessage.
        /// </summary>
        public void ProcessLoad(string pFileName)
        {
            lock (_syncRoot)
            {
                ProcessUnload();
                string error = null;
                if (string.IsNullOrEmpty(pFileName) || !File.Exists(pFileName))
                {
                    ErrorMessage = string.Format(Mirilix.Core.Localization.CoreLoc.Translated.StrFileNotFound, pFileName);
                    return;
                }
                PreviewDocumentContext context = null;
                // A failure of this open is kept in error; a later one (a password entered in the
                // prompt) goes to ErrorMessage directly.
                context = new PreviewDocumentContext(Documents, pFileName, Theme, message =>
                {
                    if (context != null && context == _previewDocumentContext)
                        ErrorMessage = message;
                    else
                        error = message;
                });
                context.OpenDocument(null);
                if (error != null)
                {
                    ErrorMessage = error;
                    return;
                }
                ErrorMessage = null;
                PreviewDocumentContext = context;
                PreviewShareFile.AddPreview(PreviewID, new FileSource(pFileName));
            }
        }

        /// <summary>Closes the loaded document, clears PreviewDocumentContext and ErrorMessage.</summary>
        public void ProcessUnload()
        {
            lock (_syncRoot)
            {
                PreviewDocumentContext context = _previewDocumentContext;
                if (context != null)
                {
                    PreviewDocumentContext = null;
                    context.Close();
                    PreviewShareFile.ClearPreview(PreviewID, new FileSource(context.FileName));
                }
                ErrorMessage = null;
            }
        }

        /// <summary>
        /// Starts this preview's pipe server ("RevuPreviewIPC." + PreviewID) so the main program can
        /// ask it to close the file it shows and open it again. Handlers run on the control's thread.
        /// A pipe that cannot be made (e.g. no named pipes on this system) leaves the preview working
        /// without it.
        /// </summary>
        public void BuildNamedPipe(Control pInvokeControl)
        {
            if (_pipeServer != null)
            {
                return;
            }
            try
            {
                _pipeServer = new PipeServer(PreviewID, PIPE_PREFIX, PIPE_MAX_INSTANCES, pInvokeControl);
                _pipeServer.RegisterCommand("CloseFile", Pipe_CloseFile);
                _pipeServer.RegisterCommand("OpenFile", Pipe_OpenFile);
            }
            catch (Exception e)
            {
                Trace.WriteLine("Preview pipe not available: " + e.Message);
                _pipeServer = null;
            }
        }

        /// <summary>Unloads the file when it is the one shown, and answers Success; otherwise Failure.</summary>
        private void Pipe_CloseFile(string pID, Dictionary<string, string> pData)
        {
            string file;
            bool closed = false;
            if (pData.TryGetValue("File", out file) && _previewDocumentContext != null && SameFile(file, _previewDocumentContext.FileName))
            {
                ProcessUnload();
                closed = true;
            }
            _pipeServer.Send(pID, "CloseFileResponse", new Dictionary<string, string> { { "Return", closed ? "Success" : "Failure" } });
        }

        private void Pipe_OpenFile(string pID, Dictionary<string, string> pData)
        {
            string file;
            if (pData.TryGetValue("File", out file))
            {
                ProcessLoad(file.Replace(@"\\", @"\"));
            }
        }

        /// <summary>The sender doubles the backslashes of the path; both forms compare equal here.</summary>
        private static bool SameFile(string pSent, string pLoaded)
        {
            return string.Equals(pSent.Replace(@"\\", @"\"), pLoaded, StringComparison.OrdinalIgnoreCase)
                || string.Equals(pSent, pLoaded, StringComparison.OrdinalIgnoreCase);
        }

        private void DocumentContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PreviewDocumentContextPropertyChanged?.Invoke(sender, e);
        }
    }
}
