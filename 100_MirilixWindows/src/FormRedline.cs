using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Security.Principal;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Util;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.FeatureFlags.Core;
using Mirilix.Framework.Support.Frame;
using Mirilix.Utilities.GUI.Bar;
using Mirilix.Windows;
using Mirilix.Windows.Support;

namespace Mirilix.Redline
{
    using Revu = Mirilix.Windows.Revu;

    /// <summary>
    /// The program's main window: a custom frame hosting the RevuControl that Revu is built on, with Revu's menu strip
    /// in its caption. It hands the command line (and, in the primary instance, the command lines of later launches)
    /// to Revu, and tells the splash when Revu has loaded and when it is first shown.
    /// </summary>
    public class FormRedline : FormCustomFrame
    {
        #region Member Variables

        private readonly RevuControl m_oRevuControl;
        private readonly Revu m_oRevu;
        private readonly List<string[]> m_oPendingCommandLines;
        private string[] m_sCommandLine;
        private bool m_bCommandLineEnabled;
        private global::RemoteArguments m_oRemoteArguments;
        private readonly Timer m_oCommandLineTimer;

        #endregion Member Variables

        #region Events

        public event Mirilix.Windows.PDF.Handler OnRedlineLoadComplete;

        public event Mirilix.Windows.PDF.Handler OnRevuWindowShown;

        #endregion Events

        #region Constructors

        public FormRedline(string[] pArgs) : base(false)
        {
            m_sCommandLine = pArgs;
            m_oPendingCommandLines = new List<string[]>();
            m_bCommandLineEnabled = false;

            m_oCommandLineTimer = new Timer();
            m_oCommandLineTimer.Interval = 500;
            m_oCommandLineTimer.Tick += CommandLineTimer_Tick;

            if (IsPrimary)
            {
                SetupRemoteArguments();
            }

            m_oRevuControl = new RevuControl();
            m_oRevuControl.Name = "revuControl";
            m_oRevuControl.Dock = DockStyle.Fill;

            SuspendLayout();
            m_oRevu = new Revu(m_oRevuControl);
            InitializeFrame(new MenuBar(m_oRevu.MenuManager.MenuStrip), m_oRevuControl.statusStrip, null, m_oRevuControl, null, true);
            Name = "FormRedline";
            KeyPreview = true;
            Text = UtilitiesFactory.Worker.GetBrand().ProductNameShort;
            ResumeLayout(false);

            m_oRevu.OnRedlineLoadComplete += Revu_OnRedlineLoadComplete;
            m_oRevuControl.OnRevuShown += RevuControl_OnRevuShown;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Whether this process is the first one started by the user: only it serves the command lines of later launches.
        /// </summary>
        public static bool IsPrimary { get; set; }

        public static bool IsWebViewWebTabEnabled => FeatureFlagsCollection.Current[FeatureFlagDefinition.RevuWebViewWebTab];

        public static bool IsWebViewSignInEnabled => FeatureFlagsCollection.Current[FeatureFlagDefinition.RevuSignInWebView];

        /// <summary>
        /// Where the signed-in user manages the subscription, as the discovery service gives it.
        /// </summary>
        public string MirilixSubscriptionURL { get; private set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Revu loads when the window does.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            m_oRevu.DoLoad();
        }

        /// <summary>
        /// The splash has closed and this window is shown: the command line it was started with is handled, then those
        /// that later launches passed on meanwhile.
        /// </summary>
        public void OnSplashContextClosed()
        {
            Activate();
            m_bCommandLineEnabled = true;
            ProcessCommandLine(m_sCommandLine, false);
            m_sCommandLine = null;
            foreach (string[] lPending in m_oPendingCommandLines)
            {
                ProcessCommandLine(lPending.Skip(1).ToArray(), true);
            }
            m_oPendingCommandLines.Clear();
        }

        /// <summary>
        /// Shows the signed-in user of the token cache in the caption; with none (signed out) the caption is the product
        /// name alone. May be called from any thread.
        /// </summary>
        public void UpdateActiveUser(INamedUserTokenCache pNamedUserTokenCache)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<INamedUserTokenCache>(UpdateActiveUser), pNamedUserTokenCache);
                return;
            }
            string lActiveUser = pNamedUserTokenCache != null && pNamedUserTokenCache.SignInStatus == NamedUserSignInStatus.SignedIn
                ? pNamedUserTokenCache.Email
                : null;
            string lProduct = UtilitiesFactory.Worker.GetBrand().ProductNameShort;
            Text = string.IsNullOrEmpty(lActiveUser) ? lProduct : lProduct + " - " + lActiveUser;
        }

        public void SetMirilixSubscriptionURL(string pURL)
        {
            MirilixSubscriptionURL = pURL;
        }

        private void Revu_OnRedlineLoadComplete()
        {
            OnRedlineLoadComplete?.Invoke();
        }

        private void RevuControl_OnRevuShown(object sender, EventArgs e)
        {
            OnRevuWindowShown?.Invoke();
        }

        /// <summary>
        /// "/s" makes the rest silent and "/p" prints the files; "/bpxdir:", "/bpxactive:", "/bpximport:", "/btxadd:",
        /// "/btximport:", "/bhxadd:" and "/bhximport:" set the profile folder, activate or import a profile, add or import
        /// a tool set or a hatch set; profile, tool set and hatch set files are imported, and every other argument is a
        /// file Revu opens or creates. A launch's own command line that prints, imports, adds or sets the profile folder
        /// closes the window half a second later, unless a later launch's command line comes first.
        /// </summary>
        private void ProcessCommandLine(string[] pArgs, bool pRemote)
        {
            if (pArgs == null)
            {
                return;
            }
            bool lAttemptActivation = m_oCommandLineTimer.Enabled;
            m_oCommandLineTimer.Stop();
            if (WindowState == FormWindowState.Minimized)
            {
                WindowState = FormWindowState.Normal;
            }
            else if (pRemote)
            {
                Activate();
            }

            bool lSilent = false;
            bool lPrint = false;
            List<string> lFiles = new List<string>();
            foreach (string lArgument in pArgs)
            {
                string lArg = lArgument.ToLower();
                if (lArg == "/s")
                {
                    lSilent = true;
                    continue;
                }
                if (lArg == "/p")
                {
                    lPrint = true;
                    lAttemptActivation = true;
                    continue;
                }
                try
                {
                    int lSplitLoc = lArg.IndexOf(':');
                    if (lSplitLoc >= 7)
                    {
                        string lValue = lArg.Substring(lSplitLoc + 1);
                        switch (lArg.Substring(0, lSplitLoc))
                        {
                            case "/bpxdir":
                                m_oRevu.SetProfileDirectory(lValue, lSilent);
                                lAttemptActivation = true;
                                break;
                            case "/bpxactive":
                                m_oRevu.ActivateProfile(lValue, lSilent);
                                break;
                            case "/bpximport":
                                m_oRevu.ImportProfile(lValue, lSilent);
                                lAttemptActivation = true;
                                break;
                            case "/btxadd":
                                m_oRevu.AddToolSet(lValue, lSilent);
                                lAttemptActivation = true;
                                break;
                            case "/btximport":
                                m_oRevu.ImportToolSet(lValue, lSilent);
                                lAttemptActivation = true;
                                break;
                            case "/bhxadd":
                                m_oRevu.AddHatchSet(lValue, lSilent);
                                lAttemptActivation = true;
                                break;
                            case "/bhximport":
                                m_oRevu.ImportHatchSet(lValue, lSilent);
                                lAttemptActivation = true;
                                break;
                        }
                        continue;
                    }
                    switch (Path.GetExtension(lArgument).ToLower())
                    {
                        case ".bpx":
                            m_oRevu.ImportProfile(lArgument, lSilent);
                            lAttemptActivation = true;
                            break;
                        case ".btx":
                            m_oRevu.ImportToolSet(lArgument, lSilent);
                            lAttemptActivation = true;
                            break;
                        case ".bhx":
                            m_oRevu.ImportHatchSet(lArgument, lSilent);
                            lAttemptActivation = true;
                            break;
                        default:
                            lFiles.Add(lArgument);
                            break;
                    }
                }
                catch (PDFFileFormateException ex)
                {
                    PDFUtil.Report.Err(ex);
                    m_oRevu.DoErrorMessage(ex.Message);
                }
            }
            if (lFiles.Count > 0)
            {
                m_oRevu.ProcessOpenOrCreateFiles(lFiles.ToArray(), lPrint, null, null, true);
            }
            if (lAttemptActivation && !pRemote)
            {
                m_oCommandLineTimer.Start();
            }
        }

        private void CommandLineTimer_Tick(object sender, EventArgs e)
        {
            m_oCommandLineTimer.Stop();
            Close();
        }

        /// <summary>
        /// Serves the argument channel that later launches of the same user pass their command lines through
        /// (RevuApplication's argument client).
        /// </summary>
        private void SetupRemoteArguments()
        {
            IDictionary lChannelProperties = new Hashtable();
            lChannelProperties["portName"] = "RevuArgumentServer_" + Environment.UserName;
            using (WindowsIdentity lIdentity = WindowsIdentity.GetCurrent())
            {
                lChannelProperties["authorizedGroup"] = lIdentity.Name;
            }
            BinaryServerFormatterSinkProvider lServerProvider = new BinaryServerFormatterSinkProvider();
            lServerProvider.TypeFilterLevel = TypeFilterLevel.Low;
            ChannelServices.RegisterChannel(new IpcChannel(lChannelProperties, null, lServerProvider), false);
            m_oRemoteArguments = new global::RemoteArguments();
            RemotingServices.Marshal(m_oRemoteArguments, "RevuRemoteArguments");
            m_oRemoteArguments.SetCallback(RemoteArguments_OnArguments);
        }

        /// <summary>
        /// A later launch's command line (its program path first): handled on the window's thread once the window is up,
        /// kept until then.
        /// </summary>
        private void RemoteArguments_OnArguments(string[] pArgs)
        {
            if (IsHandleCreated && m_bCommandLineEnabled)
            {
                Invoke(new Action<string[], bool>(ProcessCommandLine), pArgs.Skip(1).ToArray(), true);
            }
            else
            {
                m_oPendingCommandLines.Add(pArgs);
            }
        }

        #endregion Methods

        #region MenuBar

        /// <summary>
        /// Revu's menu strip as the frame's menu bar: it takes no menu keys of its own.
        /// </summary>
        private class MenuBar : IMenuBar
        {
            private readonly Control m_oMenuStrip;

            public MenuBar(Control pMenuStrip)
            {
                m_oMenuStrip = pMenuStrip;
            }

            public event Action OnReleaseFocus
            {
                add { }
                remove { }
            }

            public bool ExtendMenuControl => false;

            public Control MenuControl => m_oMenuStrip;

            public bool ManualkeyboardAccelerators => false;

            public bool MenuKeyDown(Keys pKeys, out bool pRevertToOS)
            {
                pRevertToOS = true;
                return false;
            }

            public bool MenuKeyUp(Keys pKeys)
            {
                return false;
            }

            public bool SolidMenuColor => true;
        }

        #endregion MenuBar
    }
}
