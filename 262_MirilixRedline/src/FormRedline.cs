/*
 * Hosts the Redline control in a top-level window, restores and saves its window layout in an XML
 * settings file, and runs command-line arguments against the control. Arguments come from this
 * process's own command line and from other processes through an IPC remoting object published per
 * user. Arguments that arrive before the form's Load event are queued in mPendingPipeCmds. Load
 * then enables processing and runs the local arguments first, then the queued ones. A 500 ms
 * timer, re-armed after some commands, closes the form when it fires.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using System.Text;
using System.Xml;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Collections;
using System.Security.Principal;
using System.Runtime.CompilerServices;
using DradeZa;
using DradeZa.Util;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Brand;

namespace Mirilix.Redline
{

    /// <summary>
    /// Main window: owns the Redline control, the remoting endpoint and the close timer, and keeps
    /// the last non-minimized bounds so they can be saved even while minimized.
    /// </summary>
    public class FormRedline : FormActivationBase
    {

        #region Member Variables

        [NonSerialized]
        private System.ComponentModel.IContainer components;
        private Redline redline;
        /// <summary>
        /// Backing delegate for the OnRedlineLoadComplete event; _RedlineLoadCompletedEvent
        /// forwards the control's load-complete notification through it.
        /// </summary>
        private FormRedlineHandler mOnRedlineLoadComplete;

        /// <summary>
        /// Shared by load and save: the settings path and the root element name that both read and
        /// write.
        /// </summary>
        private static string mAppSettingsFile, mAppSettingsRootNode;
        /// <summary>
        /// Remoting object whose callback delivers argument arrays from other processes; it is kept
        /// in a field for the life of the form.
        /// </summary>
        private global::RemoteArguments mRemoteHandle;
        /// <summary>
        /// Last window state other than Minimized; a minimized window is restored to it, and it
        /// decides the Maximized flag saved while minimized.
        /// </summary>
        private FormWindowState mLastWindowState;
        private Rectangle mLastNormalBounds;

        /// <summary>
        /// Argument arrays received before Load has run; they are replayed and cleared in
        /// _CmdPipeEnableTimerTick.
        /// </summary>
        private List<string[]> mPendingPipeCmds;
        /// <summary>
        /// False until Load runs; while false, remote arguments are queued instead of processed.
        /// </summary>
        private bool mCmdPipeEnabled;

        /// <summary>
        /// When it fires, _MinimumTimerTick stops it and closes the form.
        /// </summary>
        private Timer mCmdPipeTimer;

        #endregion Member Variables

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Load is wired to _CmdPipeEnableTimerTick, so argument processing starts only once the
        /// form loads.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormRedline));
            this.redline = new Redline();
            this.SuspendLayout();
            // 
            // redline
            // 
            this.redline.AllowDrop = true;
            this.redline.BackColor = Color.FromArgb(77, 77, 77);
            this.redline.CurrentInteractionMode = InteractionModeEnu.Select;
            resources.ApplyResources(this.redline, "redline");
            this.redline.Name = "redline";
            // 
            // FormRedline
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.redline);
            this.KeyPreview = true;
            this.Name = "FormRedline";
            this.Load += new EventHandler(this._CmdPipeEnableTimerTick);
            this.Move += new EventHandler(this._RedlineMove);
            this.FormClosing += new FormClosingEventHandler(this._FormClosing);
            this.Resize += new EventHandler(this._RedlineResize);
            this.ResumeLayout(false);
        }

        #endregion Windows Form Designer generated code

        #region Constructors

        static FormRedline()
        {
            mAppSettingsRootNode = "RevuApplicationSettings";
            // Per-user path: LocalApplicationData plus a fixed subfolder, so each Windows user has
            // a separate layout file.
            mAppSettingsFile = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Mirilix Software\\Redline\\ApplicationSettings.xml";
        }

        public FormRedline()
        {
            // The IPC endpoint is registered before the controls exist, so early remote calls can
            // only be queued, not processed.
            _SetupRemoteHandle();

            mPendingPipeCmds = new List<string[]>();
            mCmdPipeEnabled = false;

            mCmdPipeTimer = new Timer();
            mCmdPipeTimer.Interval = 500;
            mCmdPipeTimer.Tick += new EventHandler(_MinimumTimerTick);

            InitializeComponent();

            this.TopLevel = true;

            Text = BrandManager.ProductNameShort;

            // Applied after InitializeComponent so the saved size and position override the
            // designer values.
            _LoadWindowLayout();

            // Taken after the layout load, so a window maximized from settings returns to
            // Maximized when restored from minimized.
            mLastWindowState = WindowState;

            redline.OnRedlineLoadComplete += new Redline.RedlineHandler(_RedlineLoadCompletedEvent);
        }

        #endregion Constructors

        #region Control Event Handlers

        private void _RedlineLoadCompletedEvent()
        {
            if (mOnRedlineLoadComplete != null)
                mOnRedlineLoadComplete();
        }

        private delegate void CallProcessCmdLine_callback(string[] pArgs, bool pRemote);
        /// <summary>
        /// Applies one argument array to the Redline control. Element 0 is skipped, as it holds the
        /// program path in Environment.GetCommandLineArgs. "/s" makes later commands silent, and
        /// "/p" prints the opened files. "/name:value" switches call profile, tool set and hatch
        /// set methods. Other arguments are imported by extension or passed on to
        /// ProcessOpenOrCreateFiles.
        /// </summary>
        private void _ProcessCmdLine(string[] pArgs, bool pRemote)
        {
            if (pArgs == null)
                return;

            bool lProcessPrint = false;

            // If the close timer was running, it is stopped now and restarted at the end unless
            // the call is remote. Commands that set the flag also restart it.
            bool lAttemptActivation = mCmdPipeTimer.Enabled;
            bool lSilent = false;
            mCmdPipeTimer.Stop();

            // Restores a minimized window to its state before minimizing; a remote call on a
            // visible window brings it to the front instead.
            if (WindowState == FormWindowState.Minimized)
            {
                WindowState = mLastWindowState;
            }
            else if (pRemote)
            {
                FormsUtil.ActivateWindow(this);
            }

            List<string> lSingleArguments = new List<string>();

            for (int i = 1; i < pArgs.Length; i++)
            {
                // Lowercased, so switch values such as paths reach the Redline methods in
                // lowercase; plain file paths below use the original pArgs[i].
                string lArg = pArgs[i].ToLower();
                switch (lArg)
                {
                    case "/s":
                        lSilent = true;
                        continue;
                    case "/p":
                        lProcessPrint = true;
                        lAttemptActivation = true;
                        continue;
                    default:
                        break;
                }

                try
                {
                    int lSplitLoc = lArg.IndexOf(':');
                    // A colon at index 7 or later marks a switch: "/bpxdir:d:\p" has its first
                    // colon at 7 and splits into "/bpxdir" and "d:\p". The drive colon in
                    // "c:\a.pdf" is at 1, so that argument is handled as a file. An unknown switch
                    // is ignored.
                    if (lSplitLoc >= 7)
                    {
                        string lCmd = lArg.Substring(0, lSplitLoc);
                        string lVal = lArg.Substring(lSplitLoc + 1);
                        switch (lCmd)
                        {
                            case "/bpxdir":
                                redline.SetProfileDirectory(lVal, lSilent);
                                lAttemptActivation = true;
                                break;
                            case "/bpxactive":
                                redline.ActivateProfile(lVal, lSilent);
                                break;
                            case "/bpximport":
                                redline.ImportProfile(lVal, lSilent);
                                lAttemptActivation = true;
                                break;
                            case "/btxadd":
                                redline.AddToolSet(lVal, lSilent);
                                lAttemptActivation = true;
                                break;
                            case "/btximport":
                                redline.ImportToolSet(lVal, lSilent);
                                lAttemptActivation = true;
                                break;
                            case "/bhxadd":
                                redline.AddHatchSet(lVal, lSilent);
                                lAttemptActivation = true;
                                break;
                            case "/bhximport":
                                redline.ImportHatchSet(lVal, lSilent);
                                lAttemptActivation = true;
                                break;
                        }
                    }
                    else
                    {
                        // Files are dispatched by extension; every other argument is collected and
                        // opened together after the loop.
                        string lFileToOpen = pArgs[i];
                        string lExt = Path.GetExtension(lFileToOpen).ToLower();
                        switch (lExt)
                        {
                            case ".bpx":
                                redline.ImportProfile(lFileToOpen, lSilent);
                                lAttemptActivation = true;
                                break;
                            case ".btx":
                                redline.ImportToolSet(lFileToOpen, lSilent);
                                lAttemptActivation = true;
                                break;
                            case ".bhx":
                                redline.ImportHatchSet(lFileToOpen, lSilent);
                                lAttemptActivation = true;
                                break;
                            default:

                                lSingleArguments.Add(pArgs[i]);

                                break;
                        }
                    }
                }
                catch (PDFFileFormateException ex)
                {
                    // Only this exception type is caught per argument, so one bad file is reported
                    // and the loop goes on to the next argument.
                    PDFUtil.Report.Err(ex);
                    redline.DoErrorMessage(ex.Message);
                }

            }

            if (lSingleArguments != null)
            {
                // Called even when no files were collected, with an empty array.
                redline.ProcessOpenOrCreateFiles(lSingleArguments.ToArray(), lProcessPrint);
            }

            // Remote calls never start the timer.
            if (lAttemptActivation && !pRemote)
            {
                mCmdPipeTimer.Start();
            }

        }

        /// <summary>
        /// Closes the form 500 ms after the timer was last started.
        /// </summary>
        private void _MinimumTimerTick(object sender, EventArgs e)
        {
            mCmdPipeTimer.Stop();
            Close();
        }

        /// <summary>
        /// Publishes a RemoteArguments object on an IPC channel so other processes of the same user
        /// can pass argument arrays to this window.
        /// </summary>
        private void _SetupRemoteHandle()
        {
            IDictionary lChannelProperties = new Hashtable();
            // The port name includes the user name, so each user gets a separate channel.
            lChannelProperties["portName"] = "RevuArgumentServer_" + Environment.UserName;
            using (WindowsIdentity lIdentity = WindowsIdentity.GetCurrent())
            {
                // Limits channel access to the account named by the current identity.
                lChannelProperties["authorizedGroup"] = lIdentity.Name;
            }
            BinaryServerFormatterSinkProvider lServerProvider = new BinaryServerFormatterSinkProvider();
            // Low filter level limits which types the binary formatter will deserialize from
            // callers.
            lServerProvider.TypeFilterLevel = TypeFilterLevel.Low;
            IpcChannel lSecureChannel = new IpcChannel(lChannelProperties, null, lServerProvider);
            ChannelServices.RegisterChannel(lSecureChannel, false);
            mRemoteHandle = new global::RemoteArguments();
            RemotingServices.Marshal(mRemoteHandle, "RevuRemoteArguments");
            mRemoteHandle.SetCallback(new global::RemoteArguments.RemoteArgumentHandler(_RemoteArgumentEvent));
        }
        /// <summary>
        /// Remoting callbacks may arrive off the UI thread, so Invoke runs the processing on the
        /// form's thread. Arrays that arrive before the handle exists or before Load are queued.
        /// </summary>
        private void _RemoteArgumentEvent(string[] pString)
        {
            if (base.IsHandleCreated && mCmdPipeEnabled)
                Invoke(new CallProcessCmdLine_callback(_ProcessCmdLine), new object[] { pString, true });
            else
                mPendingPipeCmds.Add(pString);
        }

        private void _CmdPipeEnableTimerTick(object sender, EventArgs e)
        {
            mCmdPipeEnabled = true;
            // Runs the local command line first, then the queued remote arrays; the queued ones
            // use pRemote false, so they can restart the close timer and do not bring the window
            // to the front.
            _ProcessCmdLine(Environment.GetCommandLineArgs(), false);
            foreach (string[] lPend in mPendingPipeCmds)
                _ProcessCmdLine(lPend, false);
            mPendingPipeCmds.Clear();
        }

        private void _FormClosing(object sender, FormClosingEventArgs e)
        {
            _SaveWindowLayout();
        }

        #region Layout Loading

        /// <summary>
        /// Reads the saved window layout. A missing file maximizes the window, and a file without
        /// the root element is deleted. An element whose text is empty gets a default, 800x600 at
        /// 0,0. A missing element, or text that fails to parse, throws. The catch below then leaves
        /// the designer layout in place.
        /// </summary>
        private void _LoadWindowLayout()
        {
            try
            {
                if (File.Exists(mAppSettingsFile))
                {
                    XmlDocument lSettingsDocument = new XmlDocument();
                    lSettingsDocument.XmlResolver = null;
                    lSettingsDocument.Load(mAppSettingsFile);

                    XmlNode lRootNode = lSettingsDocument.SelectSingleNode(mAppSettingsRootNode);
                    if (lRootNode == null)
                    {
                        File.Delete(mAppSettingsFile);
                        return;
                    }

                    XmlNode lWindowNode = lRootNode.SelectSingleNode("Window");
                    if (lWindowNode != null)
                    {
                        XmlNode lMaxNode = lWindowNode.SelectSingleNode("Maximized");
                        bool lMax = lMaxNode.FirstChild != null ? bool.Parse(lMaxNode.FirstChild.Value) : false;
                        XmlNode lWidNode = lWindowNode.SelectSingleNode("Width");
                        int lWid = lWidNode.FirstChild != null ? int.Parse(lWidNode.FirstChild.Value) : 800;
                        XmlNode lHeiNode = lWindowNode.SelectSingleNode("Height");
                        int lHei = lHeiNode.FirstChild != null ? int.Parse(lHeiNode.FirstChild.Value) : 600;
                        XmlNode lXNode = lWindowNode.SelectSingleNode("X");
                        int lX = lXNode.FirstChild != null ? int.Parse(lXNode.FirstChild.Value) : 0;
                        XmlNode lYNode = lWindowNode.SelectSingleNode("Y");
                        int lY = lYNode.FirstChild != null ? int.Parse(lYNode.FirstChild.Value) : 0;

                        // The saved window's centre picks the screen: X=100, Y=50, W=800, H=600
                        // gives (500, 350).
                        Point lTestPoint = new Point(lX + lWid / 2, lY + lHei / 2);
                        bool lScreenFound = false;
                        bool lScreenPrimary = false;
                        foreach (Screen lScreen in Screen.AllScreens)
                        {
                            if (lScreen.Bounds.Contains(lTestPoint))
                            {
                                lScreenFound = true;
                                lScreenPrimary = lScreen.Primary;
                                break;
                            }
                        }

                        if (lScreenFound)
                        {
                            // A maximized window on the primary screen keeps its designer bounds;
                            // otherwise the saved bounds are applied, so the window un-maximizes
                            // to them on that screen.
                            if (!lScreenPrimary || !lMax)
                            {
                                Width = lWid;
                                Height = lHei;
                                Location = new Point(lX, lY);
                            }
                            if (lMax)
                            {
                                WindowState = FormWindowState.Maximized;
                            }
                        }
                        else
                        {
                            // The saved centre lies on no current screen, so the window fills the
                            // primary screen and maximizes there.
                            Rectangle lPrimaryBounds = Screen.PrimaryScreen.Bounds;
                            Width = lPrimaryBounds.Width;
                            Height = lPrimaryBounds.Height;
                            Location = new Point(lPrimaryBounds.X, lPrimaryBounds.Y);
                            WindowState = FormWindowState.Maximized;
                        }
                    }
                }
                else
                {
                    WindowState = FormWindowState.Maximized;
                }
            }
            catch
            {
                //failed to load window layout for some unknown reason.
            }

        }

        #endregion Layout Loading

        #region Layout Saving

        /// <summary>
        /// Overwrites the settings file with a root element that has a Version attribute and one
        /// Window element holding Maximized, Width, Height, X and Y. Any failure, such as a locked
        /// or read-only path, is swallowed, and the previous file may already have been truncated
        /// by FileMode.Create.
        /// </summary>
        private void _SaveWindowLayout()
        {
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(mAppSettingsFile)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(mAppSettingsFile));
                }

                //save the workspace
                FileStream lWriteFile = new FileStream(mAppSettingsFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                XmlTextWriter lWriter = new XmlTextWriter(lWriteFile, Encoding.UTF8);

                //the following writes the XML document in a readable format
                lWriter.Formatting = System.Xml.Formatting.Indented;
                lWriter.Indentation = 2;

                lWriter.WriteStartDocument();
                lWriter.WriteStartElement(mAppSettingsRootNode);
                lWriter.WriteAttributeString("Version", (1.0).ToString(PDFUtil.NFI));

                #region Write Window Layout

                lWriter.WriteStartElement("Window");
                Rectangle lBounds = Rectangle.Empty;
                // While minimized, Location and Size do not reflect the usable window, so the
                // values saved from the last state and bounds tracked before minimizing are used.
                switch (this.WindowState)
                {
                    case FormWindowState.Minimized:
                        lWriter.WriteElementString("Maximized", (mLastWindowState == FormWindowState.Maximized).ToString());
                        lBounds = mLastNormalBounds;
                        break;
                    case FormWindowState.Normal:
                    case FormWindowState.Maximized:
                        lWriter.WriteElementString("Maximized", (this.WindowState == FormWindowState.Maximized).ToString());
                        lBounds = new Rectangle(Location, Size);
                        break;
                }
                // Only empty when bounds were never tracked while minimized; then only Maximized
                // is written, and a later load throws on the missing Width and keeps the defaults.
                if (lBounds != Rectangle.Empty)
                {
                    lWriter.WriteElementString("Width", lBounds.Width.ToString());
                    lWriter.WriteElementString("Height", lBounds.Height.ToString());
                    lWriter.WriteElementString("X", lBounds.X.ToString());
                    lWriter.WriteElementString("Y", lBounds.Y.ToString());
                }
                lWriter.WriteEndElement();

                #endregion Write Window Layout

                lWriter.WriteEndElement();
                lWriter.WriteEndDocument();
                lWriter.Close();
            }
            catch
            {
                //failed to save the layout for some unknown reason.
            }
        }

        #endregion Layout Saving

        #region Window Event Handlers

        private void _RedlineResize(object sender, EventArgs e)
        {
            _TrackWindowState();
        }

        private void _RedlineMove(object sender, EventArgs e)
        {
            _TrackWindowState();
        }

        /// <summary>
        /// Called on every move and resize. Records the bounds and the state unless minimized, so
        /// the values from before minimizing survive for restore and save.
        /// </summary>
        private void _TrackWindowState()
        {
            if (WindowState != FormWindowState.Minimized)
            {
                mLastNormalBounds = new Rectangle(Location, Size);
                if (WindowState != mLastWindowState)
                {
                    mLastWindowState = WindowState;
                }
            }
        }

        #endregion Window Event Handlers

        #endregion Control Event Handlers

        #region Class Accessors

        public event FormRedlineHandler OnRedlineLoadComplete
        {
            // Synchronized accessors lock the form instance, so subscribers added from other
            // threads do not lose updates to the delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnRedlineLoadComplete += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnRedlineLoadComplete -= value;
            }
        }

        public delegate void FormRedlineHandler();

        #endregion Class Accessors
    }
}
