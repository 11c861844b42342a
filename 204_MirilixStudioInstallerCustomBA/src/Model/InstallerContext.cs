/*
 * Runs a WiX bootstrapper install UI. It keeps each setting in the engine's string and numeric
 * variables and fills missing ones from constructor defaults on first read. Whenever the SQL host,
 * credentials or authentication mode change, it rebuilds the two SQL connection-string variables.
 * Engine callbacks pass progress, MSI action text, errors and return codes to the UI through
 * events, most of them posted to the dispatcher. Nested InstallerStateObject classes form a state
 * machine: construction starts in Loading, package detection moves to InstallSetup or
 * UninstallSetup, a request there sets a progress state and calls Plan, PlanComplete calls Apply,
 * and ApplyComplete ends in a successful, Failed or Canceled state, with one shared cancellation
 * token checked by the engine callbacks.
 */
namespace Mirilix.Studio.Installer.CustomBA.Model
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.IO;
    using System.Linq;
    using System.Security.Principal;
    using System.Threading;
    using System.Windows.Threading;
    using Mirilix.Studio.Installer.CustomBA.ViewModels.Validations;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    public class InstallerContext
    {
        /// <summary>
        /// Package ID that DetectPackageComplete matches case-insensitively; only this package's
        /// detected state decides between the install and uninstall setup paths.
        /// </summary>
        public const string StudioApplicationPackageId = "Mirilix.Studio.ApplicationTier.Installer";
        private readonly BootstrapperApplication bootstrapper;
        private readonly Dispatcher dispatcher;
        /// <summary>
        /// Constructor-supplied SQL defaults; they are read only when the matching engine variable
        /// is not yet set, and are then copied into it.
        /// </summary>
        private readonly DefaultSQLServerInfo sqlInfo;
        private readonly DefaultServiceInfo serviceInfo;
        /// <summary>
        /// Fallback thumbprint used by SSLThumbprint only while the SSLTHUMBPRINT variable is unset
        /// and this value is non-empty.
        /// </summary>
        private readonly string sslThumbprint;
        /// <summary>
        /// Fallback used by Hostname on first read when HOSTNAME is not set; it is stored into the
        /// variable as it is, even if empty.
        /// </summary>
        private readonly string settingsXmlHostname;

        /// <summary>
        /// One token source for the whole run, cancelled by InvokeCancel. A CancellationTokenSource
        /// cannot be reset, so once it is cancelled this context stays cancelled and CanCancel
        /// reports false from then on.
        /// </summary>
        private readonly CancellationTokenSource cancelTokenSource;
        private readonly CancellationToken cancelToken;

        /// <summary>
        /// Window handle passed to Engine.Apply in PlanComplete, so it must be set before a plan
        /// completes.
        /// </summary>
        private IntPtr handle;
        /// <summary>
        /// Current phase object; every Request*, Cancel, Fail and Succeed call is forwarded to it,
        /// and it decides whether to move to another state, ignore the call or throw.
        /// </summary>
        private InstallerStateObject stateObject;
        /// <summary>
        /// Engine errors in arrival order, duplicates kept; filled by bootstrapper_Error and read
        /// through GetErrors as a copy.
        /// </summary>
        private readonly List<KeyValuePair<int, string>> errors = new List<KeyValuePair<int, string>>();

        /// <summary>
        /// Holds the enum's default value until DetectPackageComplete reports the application
        /// package, so CanInstall and CanUninstall compare against that default before detection.
        /// </summary>
        private PackageState studioApplicationTierPackageState;
        /// <summary>
        /// Set by BeginFinish and cleared by RequestFinish; while set, CanFinish returns false so
        /// the finish command cannot be triggered twice.
        /// </summary>
        private bool finishing;

        /// <summary>
        /// Created lazily by PackagePrettyPrinter or supplied once through its setter.
        /// </summary>
        private PackagePrettyPrinter pacakgePrettyPrinter;

        /// <summary>
        /// Convenience constructor that gives the context its own new CancellationTokenSource.
        /// </summary>
        public InstallerContext(BootstrapperApplication bootstrapper, Dispatcher dispatcher, DefaultSQLServerInfo sqlInfo, DefaultServiceInfo serviceInfo, string sslThumbprint, string settingsXmlHostname)
            : this(bootstrapper, dispatcher, sqlInfo, serviceInfo, sslThumbprint, settingsXmlHostname, new CancellationTokenSource())
        {
        }

        /// <summary>
        /// The overload taking a CancellationTokenSource lets a caller share or observe the
        /// cancellation that InvokeCancel triggers.
        /// </summary>
        public InstallerContext(BootstrapperApplication bootstrapper, Dispatcher dispatcher, DefaultSQLServerInfo sqlInfo, DefaultServiceInfo serviceInfo, string sslThumbprint, string settingsXmlHostname, CancellationTokenSource cancelTokenSource)
        {
            this.bootstrapper = bootstrapper;
            this.dispatcher = dispatcher;
            this.sqlInfo = sqlInfo;
            this.serviceInfo = serviceInfo;
            this.sslThumbprint = sslThumbprint;
            this.settingsXmlHostname = settingsXmlHostname;
            this.cancelTokenSource = cancelTokenSource;
            // The token is captured once here; CancelToken and every engine callback read this
            // copy.
            this.cancelToken = this.cancelTokenSource.Token;

            // Assigned to the field rather than the StateObject property, so no StateChanged or
            // CommandsChanged events are posted for the initial Loading state.
            this.stateObject = new LoadingState(this);

            // Engine callbacks are wired here for the lifetime of the context; every handler below
            // depends on this subscription.
            this.bootstrapper.ApplyComplete += this.bootstrapper_ApplyComplete;
            this.bootstrapper.DetectPackageComplete += this.bootstrapper_DetectPackageComplete;
            this.bootstrapper.ExecutePackageBegin += this.bootstrapper_ExecutePackageBegin;
            this.bootstrapper.ExecutePackageComplete += this.bootstrapper_ExecutePackageComplete;
            this.bootstrapper.PlanComplete += this.bootstrapper_PlanComplete;
            this.bootstrapper.ResolveSource += this.bootstrapper_ResolveSource;
            this.bootstrapper.CacheAcquireProgress += this.bootstrapper_CacheAcquireProgress;
            this.bootstrapper.ExecuteProgress += this.bootstrapper_ExecuteProgress;
            this.bootstrapper.ExecuteMsiMessage += this.bootstrapper_ExecuteMsiMessage;
            this.bootstrapper.Error += this.bootstrapper_Error;

            // These three flags are written unconditionally, overwriting any existing value, so
            // after construction the Has checks in MirilixStudioDatabaseCreateRequired,
            // MirilixStudioCacheCreateRequired and MigrateSettings always find them.
            this.SetNumericVariable("STUDIODATABASECREATE", 1);
            this.SetNumericVariable("STUDIOCACHECREATE", 1);
            this.SetNumericVariable("MIGRATESETTINGS", 0);
        }

        // Configuration for the bootstrapper
        public virtual long GetNumericVariable(string key)
        {
            // All engine variable access goes through these virtual wrappers; the property getters
            // below call the matching Has method first and only then read, so a missing key is
            // turned into a default rather than read directly.
            return this.bootstrapper.Engine.NumericVariables[key];
        }

        public virtual bool HasNumericVariable(string key)
        {
            return this.bootstrapper.Engine.NumericVariables.Contains(key);
        }

        public virtual void SetNumericVariable(string key, long value)
        {
            this.bootstrapper.Engine.NumericVariables[key] = value;
        }

        public virtual string GetStringVariable(string key)
        {
            return this.bootstrapper.Engine.StringVariables[key];
        }

        public virtual bool HasStringVariable(string key)
        {
            return this.bootstrapper.Engine.StringVariables.Contains(key);
        }

        public virtual void SetStringVariable(string key, string value)
        {
            this.bootstrapper.Engine.StringVariables[key] = value;
        }

        public CancellationToken CancelToken
        {
            // Exposes the token captured in the constructor, not the source, so callers can
            // observe cancellation but cannot trigger it.
            get { return this.cancelToken; }
        }

        public IntPtr Handle
        {
            get
            {
                return this.handle;
            }
            set
            {
                // Only stores a changed value; no event is raised for a new handle.
                if (this.handle != value)
                {
                    this.handle = value;
                }
            }
        }

        /// <summary>
        /// Initialised with an empty delegate so raising the event never needs a null check, even
        /// with no subscribers.
        /// </summary>
        public event EventHandler<EventArgs> StateChanged = delegate { };

        public InstallerStateObject StateObject
        {
            get
            {
                return this.stateObject;
            }
            set
            {
                // Reference comparison: assigning the current state object again does nothing. A
                // new object, even one of the same class, raises both events.
                if (this.stateObject != value)
                {
                    this.stateObject = value;
                    // Both events are queued with BeginInvoke, so handlers run later on the
                    // dispatcher thread rather than inside the caller, which may be an engine
                    // callback.
                    this.dispatcher.BeginInvoke(new Action(() => { this.StateChanged(this, EventArgs.Empty); }));
                    this.dispatcher.BeginInvoke(new Action(() => { this.CommandsChanged(this, EventArgs.Empty); }));
                }
            }
        }

        public ViewModels.ViewModelObject GetActiveViewModelObject(ViewModels.MainWindowViewModel parent)
        {
            // Each state builds a fresh view model for its phase; for example, InstallSetupState
            // yields InstallSetupViewModel.
            return this.StateObject.GetActiveViewModelObject(parent);
        }

        public InstallerState State
        {
            get { return this.StateObject.State; }
        }

        /// <summary>
        /// Filled only by DetectPackageComplete for the package matching
        /// StudioApplicationPackageId.
        /// </summary>
        public PackageState StudioApplicationTierPackageState
        {
            get { return this.studioApplicationTierPackageState; }
        }

        /// <summary>
        /// Set from ApplyComplete's status, or from PlanComplete's status when the plan fails; 0
        /// after a successful apply.
        /// </summary>
        public int ReturnCode
        {
            get;
            private set;
        }

        public string SSLThumbprint
        {
            get
            {
                // Order: an existing SSLTHUMBPRINT variable wins, then the constructor thumbprint
                // is copied into the variable, and an empty fallback returns empty without storing
                // anything.
                if (this.HasStringVariable("SSLTHUMBPRINT"))
                {
                    return this.GetStringVariable("SSLTHUMBPRINT");
                }
                if (string.IsNullOrEmpty(this.sslThumbprint))
                {
                    return string.Empty;
                }
                this.SetStringVariable("SSLTHUMBPRINT", this.sslThumbprint);
                return this.GetStringVariable("SSLTHUMBPRINT");
            }
            set
            {
                this.SetStringVariable("SSLTHUMBPRINT", value);

                // Raised directly on the calling thread, unlike the dispatcher-posted
                // CommandsChanged in the StateObject setter, so command availability is rechecked
                // as soon as the thumbprint changes.
                this.CommandsChanged(this, EventArgs.Empty);
            }
        }

        public string InstallPath
        {
            get
            {
                if (this.HasStringVariable("INSTALLLOCATION"))
                {
                    return this.GetStringVariable("INSTALLLOCATION");
                }
                // The default is the "Mirilix Software" folder under ProgramFiles64Folder, for
                // example "C:\Program Files\Mirilix Software".
                string programFilesFolder = this.GetStringVariable("ProgramFiles64Folder");
                string installLocation = Path.Combine(programFilesFolder, "Mirilix Software");
                // The default is written back so later reads and the engine see the same value.
                this.SetStringVariable("INSTALLLOCATION", installLocation);
                return this.GetStringVariable("INSTALLLOCATION");
            }
            set
            {
                this.SetStringVariable("INSTALLLOCATION", value);

                // Raised synchronously after the variable is updated, so handlers reading
                // InstallPath see the new value.
                this.InstallPathChanged(this, EventArgs.Empty);
            }
        }

        public string Hostname
        {
            get
            {
                // An existing HOSTNAME wins; otherwise the constructor's settings hostname becomes
                // the stored value.
                if (this.HasStringVariable("HOSTNAME"))
                {
                    return this.GetStringVariable("HOSTNAME");
                }
                string hostname = this.settingsXmlHostname;
                this.SetStringVariable("HOSTNAME", hostname);
                return this.GetStringVariable("HOSTNAME");
            }
            set
            {
                this.SetStringVariable("HOSTNAME", value);
            }
        }

        public string SqlHostname
        {
            get
            {
                if (this.HasStringVariable("SQLHOSTNAME"))
                {
                    return this.GetStringVariable("SQLHOSTNAME");
                }
                // An empty default server is not stored, so each read re-checks the variable and
                // returns empty until a value is set.
                if (string.IsNullOrEmpty(this.sqlInfo.Server))
                {
                    return string.Empty;
                }
                // The variable is written before UpdateConnectionStrings runs;
                // UpdateConnectionStrings reads SqlHostname again, and the stored value is what
                // stops that nested read from repeating this branch.
                this.SetStringVariable("SQLHOSTNAME", this.sqlInfo.Server);
                this.UpdateConnectionStrings();
                return this.GetStringVariable("SQLHOSTNAME");
            }
            set
            {
                this.SetStringVariable("SQLHOSTNAME", value);
                this.UpdateConnectionStrings();
            }
        }

        public string ServiceAccountName
        {
            get
            {
                if (this.HasStringVariable("SERVICEACCOUNTNAME"))
                {
                    return this.GetStringVariable("SERVICEACCOUNTNAME");
                }

                // The default is chosen only on first read: under integrated security it is the
                // default service username, otherwise empty. Toggling IntegratedSecurity later
                // does not reset a value that is already stored.
                if (this.IntegratedSecurity)
                {
                    this.SetStringVariable("SERVICEACCOUNTNAME", this.serviceInfo.Username);
                }
                else
                {
                    this.SetStringVariable("SERVICEACCOUNTNAME", string.Empty);
                }
                this.UpdateConnectionStrings();
                return this.GetStringVariable("SERVICEACCOUNTNAME");
            }
            set
            {
                this.SetStringVariable("SERVICEACCOUNTNAME", value);
                this.UpdateConnectionStrings();
            }
        }

        public string ServiceAccountPassword
        {
            get
            {
                if (this.HasStringVariable("SERVICEACCOUNTPASSWORD"))
                {
                    return this.GetStringVariable("SERVICEACCOUNTPASSWORD");
                }
                // Same first-read rule as ServiceAccountName: the default service password under
                // integrated security, otherwise empty.
                if (this.IntegratedSecurity)
                {
                    this.SetStringVariable("SERVICEACCOUNTPASSWORD", this.serviceInfo.Password);
                }
                else
                {
                    this.SetStringVariable("SERVICEACCOUNTPASSWORD", string.Empty);
                }
                this.UpdateConnectionStrings();
                return this.GetStringVariable("SERVICEACCOUNTPASSWORD");
            }
            set
            {
                this.SetStringVariable("SERVICEACCOUNTPASSWORD", value);
                this.UpdateConnectionStrings();
            }
        }

        public string SqlUserName
        {
            get
            {
                if (this.HasStringVariable("SQLUSERNAME"))
                {
                    return this.GetStringVariable("SQLUSERNAME");
                }
                if (this.IntegratedSecurity)
                {
                    this.SetStringVariable("SQLUSERNAME", WindowsIdentity.GetCurrent().Name);
                }
                else if (string.IsNullOrEmpty(this.sqlInfo.Username))
                {
                    this.SetStringVariable("SQLUSERNAME", string.Empty);
                }
                else
                {
                    this.SetStringVariable("SQLUSERNAME", this.sqlInfo.Username);
                }
                this.UpdateConnectionStrings();
                return this.GetStringVariable("SQLUSERNAME");
            }
            set
            {
                this.SetStringVariable("SQLUSERNAME", value);
                this.UpdateConnectionStrings();
            }
        }

        public string SqlPassword
        {
            get
            {
                if (this.HasStringVariable("SQLPASSWORD"))
                {
                    return this.GetStringVariable("SQLPASSWORD");
                }
                if (this.IntegratedSecurity)
                {
                    // With integrated security the stored password is a fixed non-empty literal,
                    // which makes IsSqlPasswordValid pass; UpdateConnectionStrings leaves it out
                    // of the connection strings in that mode.
                    this.SetStringVariable("SQLPASSWORD", "fakepassword");
                }
                else if (string.IsNullOrEmpty(this.sqlInfo.Password))
                {
                    this.SetStringVariable("SQLPASSWORD", string.Empty);
                }
                else
                {
                    this.SetStringVariable("SQLPASSWORD", this.sqlInfo.Password);
                }
                this.UpdateConnectionStrings();
                return this.GetStringVariable("SQLPASSWORD");
            }
            set
            {
                this.SetStringVariable("SQLPASSWORD", value);
                this.UpdateConnectionStrings();
            }
        }

        public string SmtpHostname
        {
            get
            {
                // Unlike the SQL settings, the SMTP and admin strings store no default; an unset
                // variable simply reads as empty.
                if (this.HasStringVariable("SMTPHOSTNAME"))
                {
                    return this.GetStringVariable("SMTPHOSTNAME");
                }
                return string.Empty;
            }
            set
            {
                this.SetStringVariable("SMTPHOSTNAME", value);
            }
        }

        public uint SmtpPort
        {
            get
            {
                if (this.HasNumericVariable("SMTPPORT"))
                {
                    // The engine holds numbers as long; this cast keeps only the low 32 bits, so
                    // the value round-trips only for ports set through this property.
                    return (uint)this.GetNumericVariable("SMTPPORT");
                }
                // Default port 465 is written on first read, so the engine variable exists
                // afterwards.
                this.SetNumericVariable("SMTPPORT", 465);
                return (uint)this.GetNumericVariable("SMTPPORT");
            }
            set
            {
                this.SetNumericVariable("SMTPPORT", value);
            }
        }

        public string SmtpEmail
        {
            get
            {
                if (this.HasStringVariable("SMTPEMAIL"))
                {
                    return this.GetStringVariable("SMTPEMAIL");
                }
                return string.Empty;
            }
            set
            {
                this.SetStringVariable("SMTPEMAIL", value);
            }
        }

        public string SmtpReplyTo
        {
            get
            {
                if (this.HasStringVariable("SMTPREPLYTO"))
                {
                    return this.GetStringVariable("SMTPREPLYTO");
                }
                return string.Empty;
            }
            set
            {
                this.SetStringVariable("SMTPREPLYTO", value);
            }
        }

        public string SmtpUserName
        {
            get
            {
                if (this.HasStringVariable("SMTPUSERNAME"))
                {
                    return this.GetStringVariable("SMTPUSERNAME");
                }
                return string.Empty;
            }
            set
            {
                this.SetStringVariable("SMTPUSERNAME", value);
            }
        }

        public string SmtpPassword
        {
            get
            {
                if (this.HasStringVariable("SMTPPASSWORD"))
                {
                    return this.GetStringVariable("SMTPPASSWORD");
                }
                return string.Empty;
            }
            set
            {
                this.SetStringVariable("SMTPPASSWORD", value);
            }
        }

        public bool IntegratedSecurity
        {
            get
            {
                if (this.HasNumericVariable("INTEGRATEDSECURITY"))
                {
                    // Only exactly 1 means true; any other stored number, such as 2, reads as
                    // false, unlike AdminCreate which treats any non-zero value as true.
                    return this.GetNumericVariable("INTEGRATEDSECURITY") == 1;
                }
                // The default comes from the supplied SQL info and is stored before the connection
                // strings are rebuilt, so the nested read inside UpdateConnectionStrings takes the
                // stored-value branch.
                this.SetNumericVariable("INTEGRATEDSECURITY", this.sqlInfo.IntegratedSecurity ? 1 : 0);
                this.UpdateConnectionStrings();
                return this.GetNumericVariable("INTEGRATEDSECURITY") == 1;
            }
            set
            {
                this.SetNumericVariable("INTEGRATEDSECURITY", value ? 1 : 0);
                this.UpdateConnectionStrings();
            }
        }

        public bool SmtpEnableSSL
        {
            get
            {
                if (this.HasNumericVariable("SMTPENABLESSL"))
                {
                    return this.GetNumericVariable("SMTPENABLESSL") == 1;
                }
                // Default off, stored on first read; as with IntegratedSecurity, only exactly 1
                // reads as true.
                this.SetNumericVariable("SMTPENABLESSL", 0);
                return this.GetNumericVariable("SMTPENABLESSL") == 1;
            }
            set
            {
                this.SetNumericVariable("SMTPENABLESSL", value ? 1 : 0);
            }
        }

        public bool AdminCreate
        {
            get
            {
                if (this.HasNumericVariable("ADMINCREATE"))
                {
                    // Any non-zero value counts as true; an unset variable means false without
                    // storing a default.
                    return this.GetNumericVariable("ADMINCREATE") != 0;
                }
                return false;
            }
            set
            {
                this.SetNumericVariable("ADMINCREATE", value ? 1 : 0);
            }
        }

        public string AdminEmail
        {
            get
            {
                if (this.HasStringVariable("ADMINEMAIL"))
                {
                    return this.GetStringVariable("ADMINEMAIL");
                }
                return string.Empty;
            }
            set
            {
                this.SetStringVariable("ADMINEMAIL", value);
            }
        }

        public string AdminPassword
        {
            get
            {
                if (this.HasStringVariable("ADMINPASSWORD"))
                {
                    return this.GetStringVariable("ADMINPASSWORD");
                }

                return string.Empty;
            }
            set
            {
                this.SetStringVariable("ADMINPASSWORD", value);
            }
        }
        /// <summary>
        /// Held only in this object, not in an engine variable, so it is never passed to the
        /// engine.
        /// </summary>
        public string AdminPasswordConfirmation
        {
            get;
            set;
        }

        /// <summary>
        /// Last OverallPercentage reported by ExecuteProgress; it starts at 0 and is averaged with
        /// the cache percentage.
        /// </summary>
        protected int ExecuteOverallPercentage
        {
            get;
            private set;
        }

        /// <summary>
        /// Last OverallPercentage reported by CacheAcquireProgress.
        /// </summary>
        protected int CacheOverallPercentage
        {
            get;
            private set;
        }

        public int OverallProgress
        {
            get
            {
                // The two phases are weighted equally and integer division rounds down: cache 100
                // and execute 40 give 70, and cache 99 with execute 0 gives 49.
                return (this.ExecuteOverallPercentage + this.CacheOverallPercentage) / 2;
            }
        }

        /// <summary>
        /// Raised after state, detection, thumbprint or cancellation changes so the UI can re-query
        /// CanInstall, CanUninstall, CanFinish and CanCancel.
        /// </summary>
        public event EventHandler<EventArgs> CommandsChanged = delegate { };
        public void RequestInstall()
        {
            // The current state decides what happens: InstallSetup moves to InstallProgress and
            // starts planning, Loading switches to InstallSetup, progress states ignore the call,
            // and all others throw InvalidOperationException.
            this.StateObject.Install();
        }
        public bool CanInstall()
        {
            // Install is allowed only before or during install setup and only when detection
            // reported the package Absent.
            switch (this.State)
            {
                case InstallerState.Loading:
                    return this.StudioApplicationTierPackageState == PackageState.Absent;

                case InstallerState.InstallSetup:
                    return this.StudioApplicationTierPackageState == PackageState.Absent;

                default:
                    return false;
            }
        }

        public void RequestUninstall()
        {
            this.StateObject.Uninstall();
        }

        public bool CanUninstall()
        {
            // Mirrors CanInstall: only in Loading or UninstallSetup and only when the package is
            // Present.
            switch (this.State)
            {
                case InstallerState.Loading:
                case InstallerState.UninstallSetup:
                    return this.StudioApplicationTierPackageState == PackageState.Present;

                default:
                    return false;
            }
        }

        public void BeginFinish()
        {
            // Marks a finish as in progress so CanFinish turns false until RequestFinish runs.
            this.finishing = true;
        }

        public bool CanFinish()
        {
            // A pending finish overrides the state check.
            if (this.finishing)
            {
                return false;
            }

            // Finish is offered only in the four end states.
            switch (this.State)
            {
                case InstallerState.InstallSuccessful:
                case InstallerState.UninstallSuccessful:
                case InstallerState.Failed:
                case InstallerState.Canceled:
                    return true;
                default:
                    return false;
            }
        }

        public void RequestFinish()
        {
            this.finishing = false;
            // Stops the dispatcher loop, which ends the UI thread's message processing.
            this.ShutdownInstaller();
        }

        protected void Cancel()
        {
            // Called from ApplyComplete and PlanComplete when the token is already cancelled; the
            // state decides whether this means a move to CanceledState or nothing.
            this.StateObject.Canceled();
        }

        public void RequestCancel()
        {
            // In setup and Loading states this moves straight to CanceledState; in progress states
            // it only cancels the token, and the engine callbacks then return Cancel until
            // ApplyComplete reports the outcome.
            this.StateObject.CancelRequested();
        }

        public bool CanCancel()
        {
            // Once the token is cancelled the command is withdrawn, even before the state has
            // changed.
            if (this.CancelToken.IsCancellationRequested)
            {
                return false;
            }

            // Cancel is available in every non-final state, including Loading and the setup
            // states.
            switch (this.State)
            {
                case InstallerState.InstallSuccessful:
                case InstallerState.UninstallSuccessful:
                case InstallerState.Failed:
                case InstallerState.Canceled:
                    return false;
                default:
                    return true;
            }
        }

        protected void InvokeCancel()
        {
            // Cancelling an already cancelled source does nothing, so the progress states can call
            // this both on request and again when the cancel is confirmed.
            this.cancelTokenSource.Cancel();
            // Posted so the UI re-reads CanCancel, which now returns false.
            this.dispatcher.BeginInvoke(new Action(() => { this.CommandsChanged(this, EventArgs.Empty); }));
        }

        protected void Fail()
        {
            // Forwarded to the state; only the progress states and CanceledState move to
            // FailedState, FailedState ignores it, and the others throw.
            this.StateObject.Failed();
        }

        protected void Succeed()
        {
            // Forwarded to the state; the progress states move to their successful state and
            // CanceledState moves to InstallSuccessfulState.
            this.StateObject.Successful();
        }

        public void ShutdownInstaller()
        {
            this.dispatcher.InvokeShutdown();
        }

        protected void PlanInstall()
        {
            // Only starts planning; the engine reports the result through PlanComplete, which then
            // calls Apply.
            this.bootstrapper.Engine.Plan(LaunchAction.Install);
        }

        protected void PlanUninstall()
        {
            this.bootstrapper.Engine.Plan(LaunchAction.Uninstall);
        }

        public bool MigrateSettings
        {
            get
            {
                // Defaults to false when unset, although the constructor always writes 0 first.
                if (this.HasNumericVariable("MIGRATESETTINGS"))
                {
                    return this.GetNumericVariable("MIGRATESETTINGS") != 0;
                }
                return false;
            }
            set
            {
                this.SetNumericVariable("MIGRATESETTINGS", value ? 1 : 0);
            }
        }

        public bool DatabaseDeploymentRequired
        {
            get
            {
                // True when either database still has to be created; the setter writes the same
                // value to both flags.
                return this.MirilixStudioDatabaseCreateRequired || this.MirilixStudioCacheCreateRequired;
            }
            set
            {
                this.MirilixStudioDatabaseCreateRequired = value;
                this.MirilixStudioCacheCreateRequired = value;
            }
        }

        public bool MirilixStudioDatabaseCreateRequired
        {
            get
            {
                // Unset reads as false; the constructor stores 1 for both create flags.
                if (this.HasNumericVariable("STUDIODATABASECREATE"))
                {
                    return this.GetNumericVariable("STUDIODATABASECREATE") != 0;
                }
                return false;
            }
            set { this.SetNumericVariable("STUDIODATABASECREATE", value ? 1 : 0); }
        }

        public string MirilixStudioConnectionString
        {
            get
            {
                if (this.HasStringVariable("STUDIODATABASE"))
                {
                    var s = this.GetStringVariable("STUDIODATABASE");
                    // UpdateConnectionStrings stores the string with each ";" doubled, and this
                    // undoes it: a stored "a;;b" reads back as "a;b".
                    return s.Replace(";;", ";");
                }
                return string.Empty;
            }
        }

        public bool MirilixStudioCacheCreateRequired
        {
            get
            {
                if (this.HasNumericVariable("STUDIOCACHECREATE"))
                {
                    return this.GetNumericVariable("STUDIOCACHECREATE") != 0;
                }
                return false;
            }
            set { this.SetNumericVariable("STUDIOCACHECREATE", value ? 1 : 0); }
        }

        public string MirilixCacheConnectionString
        {
            get
            {
                if (this.HasStringVariable("STUDIOCACHE"))
                {
                    var s = this.GetStringVariable("STUDIOCACHE");
                    // Same undoubling as MirilixStudioConnectionString, applied to the cache
                    // database string.
                    return s.Replace(";;", ";");
                }
                return string.Empty;
            }
        }

        private void bootstrapper_ExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
        {
            // Cancellation only sets the result; the action text below is still forwarded.
            if (this.CancelToken.IsCancellationRequested)
            {
                e.Result = Result.Cancel;
            }
            if (e.MessageType == InstallMessage.ActionStart)
            {
                // For ActionStart the second data field is preferred, then the first, then an
                // empty string, so ActionChanged is raised exactly once per message.
                if (e.Data.Count() > 1
                    && !string.IsNullOrEmpty(e.Data[1]))
                {
                    // Raised directly on the calling thread rather than through the dispatcher,
                    // unlike the progress events.
                    this.ActionChanged(this, new InstallActionEventArgs(e.Data[1]));
                }
                else if (e.Data.Count() > 0
                         && !string.IsNullOrEmpty(e.Data[0]))
                {
                    this.ActionChanged(this, new InstallActionEventArgs(e.Data[0]));
                }
                else
                {
                    this.ActionChanged(this, new InstallActionEventArgs(string.Empty));
                }
            }
            else if (e.MessageType == InstallMessage.ActionData)
            {
                // ActionData forwards only the first field, or an empty string when there is none.
                if (e.Data.Count() > 0
                    && !string.IsNullOrEmpty(e.Data[0]))
                {
                    this.ActionDataChanged(this, new InstallActionDataEventArgs(e.Data[0]));
                }
                else
                {
                    this.ActionDataChanged(this, new InstallActionDataEventArgs(string.Empty));
                }
            }
        }

        private void bootstrapper_ExecuteProgress(object sender, ExecuteProgressEventArgs e)
        {
            // Returning Cancel from each callback is how the shared token reaches the engine.
            if (this.CancelToken.IsCancellationRequested)
            {
                e.Result = Result.Cancel;
            }
            // Stored before the event is posted; the queued lambda computes OverallProgress when
            // it runs, so it may include a cache percentage updated in between.
            this.ExecuteOverallPercentage = e.OverallPercentage;
            // PackagePrettyPrinter turns the raw package ID into display text; it is created on
            // first use if none was supplied.
            this.dispatcher.BeginInvoke(new Action(() => { this.ProgressChanged(this, new InstallProgressEventArgs(this.PackagePrettyPrinter.Print(e.PackageId), this.OverallProgress)); }));
        }

        private void bootstrapper_CacheAcquireProgress(object sender, CacheAcquireProgressEventArgs e)
        {
            if (this.CancelToken.IsCancellationRequested)
            {
                e.Result = Result.Cancel;
            }
            // Cache progress uses the package or container ID, because acquisition can report
            // either one.
            this.CacheOverallPercentage = e.OverallPercentage;
            this.dispatcher.BeginInvoke(new Action(() => { this.ProgressChanged(this, new InstallProgressEventArgs(this.PackagePrettyPrinter.Print(e.PackageOrContainerId), this.OverallProgress)); }));
        }

        private void bootstrapper_ResolveSource(object sender, ResolveSourceEventArgs e)
        {
            if (this.CancelToken.IsCancellationRequested)
            {
                // When the token is cancelled the source is not resolved at all.
                e.Result = Result.Cancel;
                return;
            }
            // Order of checks: an existing local file means Ok, otherwise a download URL means
            // Download, otherwise Ok is returned anyway.
            if (!string.IsNullOrEmpty(e.LocalSource)
                && File.Exists(e.LocalSource))
            {
                e.Result = Result.Ok;
                return;
            }
            else if (!string.IsNullOrEmpty(e.DownloadSource))
            {
                e.Result = Result.Download;
                return;
            }
            else
            {
                e.Result = Result.Ok;
                return;
            }
        }

        private void bootstrapper_ExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e)
        {
            if (this.CancelToken.IsCancellationRequested)
            {
                e.Result = Result.Cancel;
            }
            // Clearing the action text at both ends of each package keeps one package's last
            // action from showing during the next.
            this.ActionReset(this, new InstallActionEventArgs(string.Empty));
        }

        private void bootstrapper_ExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e)
        {
            if (this.CancelToken.IsCancellationRequested)
            {
                e.Result = Result.Cancel;
            }
            this.ActionReset(this, new InstallActionEventArgs(string.Empty));
        }

        private void bootstrapper_ApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            // The status is kept in every case, so ReturnCode also holds the failing code after a
            // cancel or failure.
            this.ReturnCode = e.Status;
            if (e.Status == 0)
            {
                this.Succeed();
            }
            else
            {
                // A non-zero status after a cancel is reported as Canceled rather than Failed.
                if (this.CancelToken.IsCancellationRequested)
                {
                    this.Cancel();
                }
                else
                {
                    this.Fail();
                }
            }
        }

        private void bootstrapper_PlanComplete(object sender, PlanCompleteEventArgs e)
        {
            if (this.CancelToken.IsCancellationRequested)
            {
                this.Cancel();
                return;
            }
            // Apply starts only for a plan with a non-negative status and no pending cancel.
            // A pending cancel moves to Canceled, and a negative status moves to Failed.
            if (e.Status >= 0)
            {
                // The handle set through Handle is used here, so it must be assigned before
                // planning completes.
                this.bootstrapper.Engine.Apply(this.Handle);
            }
            else
            {
                // The negative plan status becomes the return code, since Apply never runs to
                // supply one.
                this.ReturnCode = e.Status;
                this.Fail();
            }
        }

        private void bootstrapper_DetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
        {
            // Other packages' detection results are ignored.
            if (String.Equals(e.PackageId, StudioApplicationPackageId, StringComparison.OrdinalIgnoreCase))
            {
                // Stored before CanInstall and CanUninstall run, because both read it.
                this.studioApplicationTierPackageState = e.State;
                this.dispatcher.BeginInvoke(new Action(() => { this.CommandsChanged(this, EventArgs.Empty); }));

                // From Loading, an Absent package leads to install setup and a Present package to
                // uninstall setup; in any other state, or for other package states, both checks
                // fail and the state stays as it is.
                if (this.CanInstall())
                {
                    this.StateObject = new InstallSetupState(this);
                }
                else if (this.CanUninstall())
                {
                    this.StateObject = new UninstallSetupState(this);
                }
            }
        }

        public IEnumerable<KeyValuePair<int, string>> GetErrors()
        {
            // Returns a copy, so callers cannot change the collected list and later errors do not
            // appear in a list already returned.
            return this.errors.ToList();
        }

        private void bootstrapper_Error(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs e)
        {
            // Code and message are kept as reported, one entry per Error callback.
            this.errors.Add(new KeyValuePair<int, string>(e.ErrorCode, e.ErrorMessage));
        }

        public void Log(string message)
        {
            // Every message is logged at verbose level.
            this.bootstrapper.Engine.Log(LogLevel.Verbose, message);
        }

        /// <summary>
        /// Rebuilds the STUDIODATABASE and STUDIOCACHE variables from the current SQL settings.
        /// Every setter that affects credentials, the host or the authentication mode calls it.
        /// </summary>
        protected void UpdateConnectionStrings()
        {
            SqlConnectionStringBuilder conn = new SqlConnectionStringBuilder();
            // Each getter read here stores its value before calling back into this method, so the
            // nested call finds the variables set and the recursion ends after one extra pass.
            conn.DataSource = this.SqlHostname;
            if (this.IntegratedSecurity)
            {
                // With integrated security no user or password goes into the string, even if the
                // SQL variables hold values.
                conn.IntegratedSecurity = true;
            }
            else
            {
                conn.IntegratedSecurity = false;
                conn.UserID = this.SqlUserName;
                conn.Password = this.SqlPassword;
            }

            // The base string is copied into two builders so each gets its own Initial Catalog
            // without changing the other.
            SqlConnectionStringBuilder studioConn = new SqlConnectionStringBuilder(conn.ToString());
            studioConn.InitialCatalog = "MirilixStudio";
            SqlConnectionStringBuilder cacheConn = new SqlConnectionStringBuilder(conn.ToString());
            cacheConn.InitialCatalog = "MirilixCache";

            // Every ";" is doubled before storing, for example "a;b" becomes "a;;b"; the two
            // ConnectionString getters reverse this.
            this.SetStringVariable("STUDIODATABASE", studioConn.ToString().Replace(@";", @";;"));
            this.SetStringVariable("STUDIOCACHE", cacheConn.ToString().Replace(@";", @";;"));
        }

        public PackagePrettyPrinter PackagePrettyPrinter
        {
            get
            {
                // A default printer is created on first read if none was set.
                if (this.pacakgePrettyPrinter == null)
                {
                    this.pacakgePrettyPrinter = new PackagePrettyPrinter();
                }
                return this.pacakgePrettyPrinter;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                // The printer can be set only once and only before any read, because reading
                // creates a default and a second assignment then throws.
                if (this.pacakgePrettyPrinter != null)
                {
                    throw new InvalidOperationException();
                }
                this.pacakgePrettyPrinter = value;
            }
        }

        /// <summary>
        /// Raised synchronously by the InstallPath setter.
        /// </summary>
        public event EventHandler<EventArgs> InstallPathChanged = delegate { };

        /// <summary>
        /// Posted to the dispatcher by both progress callbacks, carrying the display name and the
        /// averaged OverallProgress.
        /// </summary>
        public event EventHandler<InstallProgressEventArgs> ProgressChanged = delegate { };

        public event EventHandler<InstallActionEventArgs> ActionChanged = delegate { };

        public event EventHandler<InstallActionDataEventArgs> ActionDataChanged = delegate { };

        /// <summary>
        /// Raised directly from ExecutePackageBegin and ExecutePackageComplete with an empty
        /// action.
        /// </summary>
        public event EventHandler<InstallActionEventArgs> ActionReset = delegate { };

        // Sql Server Configuration Validations

        public ValidationResultObject IsSqlHostnameValid()
        {
            var validationResult = ValidationResultObject.ValidResult;
            // Reading SqlHostname may store the default server and rebuild the connection strings
            // as a side effect.
            if (string.IsNullOrEmpty(this.SqlHostname))
            {
                validationResult = new ValidationResultObject(false, "Please specify the SQL Server hostname");
            }
            return validationResult;
        }

        public ValidationResultObject IsSqlUserNameValid()
        {
            var validationResult = ValidationResultObject.ValidResult;
            // Under integrated security this always passes, because SqlUserName then defaults to
            // the current Windows identity name.
            if (string.IsNullOrEmpty(this.SqlUserName))
            {
                validationResult = new ValidationResultObject(false, "Please specify the SQL Server authenticated user");
            }
            return validationResult;
        }

        public ValidationResultObject IsServiceAccountNameValid()
        {
            var validationResult = ValidationResultObject.ValidResult;
            // When integrated security is off and nothing was entered, the stored default is
            // empty, so this reports the missing name.
            if (string.IsNullOrEmpty(this.ServiceAccountName))
            {
                validationResult = new ValidationResultObject(false, "Please specify the Service Account Name");
            }
            return validationResult;
        }

        public ValidationResultObject IsServiceAccountPasswordValid()
        {
            var validationResult = ValidationResultObject.ValidResult;
            // Like the account name, this passes under integrated security only if the default
            // service info supplied a non-empty password.
            if (string.IsNullOrEmpty(this.ServiceAccountPassword))
            {
                validationResult = new ValidationResultObject(false, "Please specify the Service Account Password");
            }
            return validationResult;
        }

        public ValidationResultObject IsSqlPasswordValid()
        {
            var validationResult = ValidationResultObject.ValidResult;
            // Passes under integrated security because SqlPassword stores a fixed non-empty value
            // in that mode.
            if (string.IsNullOrEmpty(this.SqlPassword))
            {
                validationResult = new ValidationResultObject(false, "Please specify the SQL Server authenticated user's password");
            }
            return validationResult;
        }

        // Web Server Configuration Validations

        public ValidationResultObject IsHostnameValid()
        {
            var validationResult = ValidationResultObject.ValidResult;
            var hostname = this.Hostname;
            string ipAddressRegex = @"^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$";
            string hostnameRegex = @"^(([a-zA-Z0-9]|[a-zA-Z0-9][a-zA-Z0-9\-]*[a-zA-Z0-9])\.)*([A-Za-z0-9]|[A-Za-z0-9][A-Za-z0-9\-]*[A-Za-z0-9])$";

            if (string.IsNullOrEmpty(hostname))
            {
                validationResult = new ValidationResultObject(false, "Enter a machine name.");
            }
            else if (hostname.Length > 255)
            {
                // The 255-character limit is checked before the regexes run.
                validationResult = new ValidationResultObject(false, "Machine name is too long.");
            }
            else if (!System.Text.RegularExpressions.Regex.Match(hostname, hostnameRegex).Success && !System.Text.RegularExpressions.Regex.Match(hostname, ipAddressRegex).Success)
            {
                validationResult = new ValidationResultObject(false, "Enter a valid machine name");
            }

            return validationResult;
        }

        public ValidationResultObject IsValidThumbprint()
        {
            var validationResult = ValidationResultObject.ValidResult;

            // Reading SSLThumbprint may copy the constructor thumbprint into the engine variable.
            var thumbprint = this.SSLThumbprint;
            if (string.IsNullOrEmpty(this.SSLThumbprint))
            {
                validationResult = new ValidationResultObject(false, "Please specify an SSL certificate");
            }
            return validationResult;
        }

        public ValidationResultObject IsInstallPathValid()
        {
            var validationResult = ValidationResultObject.ValidResult;

            try
            {
                // Reading InstallPath may store the default location before it is checked.
                var path = this.InstallPath;

                DirectoryInfo directoryInfo = new DirectoryInfo(path);
                if (!this.IsDirectory(directoryInfo))
                {
                    validationResult = new ValidationResultObject(false, "Please specify a valid install directory");
                }
            }
            catch (Exception e)
            {
                // Exceptions, for example from a path with illegal characters, become the
                // validation message with line breaks removed so it fits on one line.
                validationResult = new ValidationResultObject(false, e.Message.Replace("\r", string.Empty).Replace("\n", string.Empty));
            }

            return validationResult;
        }

        bool IsDirectory(FileSystemInfo fileSystemInfo)
        {
            if (fileSystemInfo == null)
                return false;

            // When the attributes come back as the all-bits value (FileAttributes)(-1), the check
            // falls back to the object's type, so a DirectoryInfo counts as a directory; otherwise
            // the Directory flag decides, and a path naming an existing file fails.
            if (fileSystemInfo.Attributes != (FileAttributes)(-1))
                return (fileSystemInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory;

            return fileSystemInfo is DirectoryInfo;
        }

        public void ExtractLogsTo(string logExtractionDir)
        {
            // WixBundleLog is the engine's path to its own log file; the other log files are found
            // next to it.
            var bundleLog = this.GetStringVariable("WixBundleLog");

            var sourceDir = Path.GetDirectoryName(bundleLog);
            var logFile = Path.GetFileNameWithoutExtension(bundleLog);
            // The identifier is the part of the file name after the last "_":
            // "C:\Temp\Setup_ab12.log" gives "ab12". With no "_", LastIndexOf returns -1, the
            // index becomes 0 and the whole name is used.
            var logIdentifierIndex = logFile.LastIndexOf("_") + 1;
            logFile = logFile.Substring(logIdentifierIndex);

            // With "ab12" the pattern is "*ab12*", so every file in the log folder whose name
            // contains it is copied.
            var filePattern = string.Format("*{0}*", logFile);
            foreach (var filePath in Directory.GetFiles(sourceDir, filePattern))
            {
                var fileName = Path.GetFileName(filePath);
                var destFile = Path.Combine(logExtractionDir, fileName);
                // Existing files in the target folder are overwritten.
                File.Copy(filePath, destFile, true);
            }
        }

        public string GetUserToken()
        {
            // No request is made unless an admin account is being created; the caller then gets an
            // empty token.
            if (!this.AdminCreate)
            {
                return string.Empty;
            }

            try
            {
                // The request goes to the configured Hostname over HTTPS.
                var url = string.Format("https://{0}/HttpServices/HttpService.svc/GetUserToken", this.Hostname);
                var req = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
                req.Method = "POST";
                req.ContentType = "application/xml";
                req.UserAgent = "Mirilix-Revu/12.5 Mirilix-Studio/2.0";
                req.Headers.Add("accept-language", "en-US");
                using (var stream = req.GetRequestStream())
                {
                    var data = new GetUserTokenRequest()
                    {
                        UserEmail = this.AdminEmail,
                        UserPassword = this.AdminPassword
                    };

                    using (StreamWriter writer = new StreamWriter(stream))
                    {
                        var ns = new System.Xml.Serialization.XmlSerializerNamespaces();
                        // An empty prefix and namespace, together with no XML declaration, give a
                        // bare root element <GetUserTokenRequest> whose children are <UserEmail>
                        // and <UserPassword>.
                        ns.Add("", "");
                        System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
                        settings.OmitXmlDeclaration = true;

                        using (System.Xml.XmlWriter tmpWriter = System.Xml.XmlWriter.Create(writer, settings))
                        {
                            var s = new System.Xml.Serialization.XmlSerializer(typeof(GetUserTokenRequest));
                            s.Serialize(tmpWriter, data, ns);
                        }
                    }
                }

                // A non-success HTTP status makes GetResponse throw a WebException, which the
                // catch below turns into an empty token.
                var rsp = req.GetResponse();
                using (var stream = rsp.GetResponseStream())
                {
                    var deserializer = new System.Xml.Serialization.XmlSerializer(typeof(GetUserTokenResponse));
                    var result = deserializer.Deserialize(stream) as GetUserTokenResponse;
                    // Only ErrorCode 0 yields the token; any other code gives an empty string.
                    if (result.ErrorCode == 0)
                    {
                        return result.UserToken;
                    }
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                // Every failure, whether network, serialization or response, is logged and
                // reported as an empty token, so callers cannot tell a failure from an empty
                // token.
                this.Log(ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// XmlSerializer takes the element names from this class and its property names, so
        /// renaming any of them changes the XML that is sent.
        /// </summary>
        public class GetUserTokenRequest
        {
            public string UserEmail
            {
                get;
                set;
            }
            public string UserPassword
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Deserialized from the response; the root element must be named GetUserTokenResponse, and
        /// the child elements ErrorCode and UserToken.
        /// </summary>
        public class GetUserTokenResponse
        {
            public int ErrorCode
            {
                get;
                set;
            }

            public string UserToken
            {
                get;
                set;
            }
        }

        // The base class for all InstallerContext states.
        public abstract class InstallerStateObject
        {
            /// <summary>
            /// Each state holds its context and changes phase by assigning a new state object to
            /// Context.StateObject, which raises the UI events.
            /// </summary>
            private readonly InstallerContext context;

            protected InstallerStateObject(InstallerContext context)
            {
                this.context = context;
            }
            protected InstallerContext Context
            {
                get { return this.context; }
            }

            // InstallerContext is initialized into the Loading state and moves to one of
            // the *Setup states once package detection has completed.
            public abstract InstallerState State { get; }

            public abstract ViewModels.ViewModelObject GetActiveViewModelObject(ViewModels.MainWindowViewModel parent);
            /// <summary>
            /// For each of these six operations a state either moves to another state, does
            /// nothing, or throws InvalidOperationException when the operation makes no sense in
            /// that phase.
            /// </summary>
            public abstract void Install();
            public abstract void Uninstall();
            public abstract void Failed();
            public abstract void Successful();
            public abstract void CancelRequested();
            public abstract void Canceled();
        }

        /// <summary>
        /// Reached from Loading, either setup state or either progress state. It still accepts the
        /// engine's late outcome, since ApplyComplete may report success or failure after the
        /// cancel.
        /// </summary>
        public class CanceledState : InstallerStateObject
        {
            public CanceledState(InstallerContext context)
                : base(context)
            {
            }

            public override InstallerState State
            {
                get { return InstallerState.Canceled; }
            }

            public override ViewModels.ViewModelObject GetActiveViewModelObject(ViewModels.MainWindowViewModel parent)
            {
                return new ViewModels.CanceledViewModel(parent);
            }

            public override void Install()
            {
                throw new InvalidOperationException();
            }

            public override void Uninstall()
            {
                throw new InvalidOperationException();
            }

            /// <summary>
            /// A failure reported after the cancel moves on to FailedState.
            /// </summary>
            public override void Failed()
            {
                this.Context.StateObject = new FailedState(this.Context);
            }

            public override void Successful()
            {
                this.Context.StateObject = new InstallSuccessfulState(this.Context);
            }

            /// <summary>
            /// A repeated Canceled call from ApplyComplete or PlanComplete leaves the state
            /// unchanged.
            /// </summary>
            public override void Canceled()
            {
                // no state transition
            }

            public override void CancelRequested()
            {
                throw new InvalidOperationException();
            }
        }


        /// <summary>
        /// End state of a successful uninstall; only a repeated Successful call is accepted, and
        /// all other operations throw.
        /// </summary>
        public class UninstallSuccessfulState : InstallerStateObject
        {
            public UninstallSuccessfulState(InstallerContext context)
                : base(context)
            {
            }

            public override InstallerState State
            {
                get { return InstallerState.UninstallSuccessful; }
            }

            public override ViewModels.ViewModelObject GetActiveViewModelObject(ViewModels.MainWindowViewModel parent)
            {
                return new ViewModels.UninstallSuccessfulViewModel(parent);
            }

            public override void Install()
            {
                throw new InvalidOperationException();
            }

            public override void Uninstall()
            {
                throw new InvalidOperationException();
            }

            public override void Failed()
            {
                throw new InvalidOperationException();
            }

            public override void Successful()
            {
                // no state transition
            }

            public override void Canceled()
            {
                throw new InvalidOperationException();
            }

            public override void CancelRequested()
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Active while the engine plans and applies an uninstall; it leaves only on the engine's
        /// outcome or a confirmed cancel.
        /// </summary>
        protected class UninstallProgressState : InstallerStateObject
        {
            public UninstallProgressState(InstallerContext context)
                : base(context)
            {
            }

            public override InstallerState State
            {
                get { return InstallerState.Uninstalling; }
            }

            public override ViewModels.ViewModelObject GetActiveViewModelObject(ViewModels.MainWindowViewModel parent)
            {
                return new ViewModels.UninstallProgressViewModel(parent);
            }

            /// <summary>
            /// An install request during uninstall is ignored rather than rejected.
            /// </summary>
            public override void Install()
            {
                // no state transition
            }

            public override void Uninstall()
            {
                throw new InvalidOperationException();
            }

            public override void Failed()
            {
                this.Context.StateObject = new FailedState(this.Context);
            }

            public override void Successful()
            {
                this.Context.StateObject = new UninstallSuccessfulState(this.Context);
            }

            public override void Canceled()
            {
                // InvokeCancel runs again here in case the cancel came from the engine rather than
                // from RequestCancel; a second call has no effect.
                this.Context.InvokeCancel();
                this.Context.StateObject = new CanceledState(this.Context);
            }

            public override void CancelRequested()
            {
                // Cancels the token only; the state changes once the engine reports back, usually
                // through ApplyComplete.
                this.Context.InvokeCancel();
            }
        }


        /// <summary>
        /// Entered from InstallSetupState.Install before planning starts; it leaves only on the
        /// engine's outcome or a confirmed cancel.
        /// </summary>
        protected class InstallProgressState : InstallerStateObject
        {
            public InstallProgressState(InstallerContext context)
                : base(context)
            {
            }

            public override InstallerState State
            {
                get { return InstallerState.Installing; }
            }

            public override ViewModels.ViewModelObject GetActiveViewModelObject(ViewModels.MainWindowViewModel parent)
            {
                return new ViewModels.InstallProgressViewModel(parent);
            }

            public override void Install()
            {
                // no state transition - install should already be progressing
            }

            public override void Uninstall()
            {
                throw new InvalidOperationException();
            }

            public override void Failed()
            {
                this.Context.StateObject = new FailedState(this.Context);
            }

            public override void Successful()
            {
                this.Context.StateObject = new InstallSuccessfulState(this.Context);
            }

            public override void Canceled()
            {
                // Same as the uninstall progress state: the token is cancelled, which has no
                // effect if it already is, and then the state becomes CanceledState.
                this.Context.InvokeCancel();
                this.Context.StateObject = new CanceledState(this.Context);
            }

            public override void CancelRequested()
            {
                this.Context.InvokeCancel();
            }
        }


        /// <summary>
        /// End state of a successful install; only a repeated Successful call is accepted.
        /// </summary>
        public class InstallSuccessfulState : InstallerStateObject
        {
            public InstallSuccessfulState(InstallerContext context)
                : base(context)
            {
            }

            public override InstallerState State
            {
                get { return InstallerState.InstallSuccessful; }
            }

            public override ViewModels.ViewModelObject GetActiveViewModelObject(ViewModels.MainWindowViewModel parent)
            {
                return new ViewModels.InstallSuccessfulViewModel(parent);
            }

            public override void Install()
            {
                throw new InvalidOperationException();
            }

            public override void Uninstall()
            {
                throw new InvalidOperationException();
            }

            public override void Failed()
            {
                throw new InvalidOperationException();
            }

            public override void Successful()
            {
                // no state transition
            }

            public override void Canceled()
            {
                throw new InvalidOperationException();
            }

            public override void CancelRequested()
            {
                throw new InvalidOperationException();
            }
        }


        /// <summary>
        /// Starting state set by the constructor; DetectPackageComplete normally replaces it with a
        /// setup state.
        /// </summary>
        protected class LoadingState : InstallerStateObject
        {
            public LoadingState(InstallerContext context)
                : base(context)
            {
            }

            public override InstallerState State
            {
                get { return InstallerState.Loading; }
            }

            public override ViewModels.ViewModelObject GetActiveViewModelObject(ViewModels.MainWindowViewModel parent)
            {
                return new ViewModels.LoadingViewModel(parent);
            }

            public override void Install()
            {
                // Assigns the private field directly, so neither StateChanged nor CommandsChanged
                // is raised for this change, unlike assignments through StateObject.
                this.Context.stateObject = new InstallSetupState(this.Context);
            }

            public override void Uninstall()
            {
                // Same direct field assignment as Install, so the UI is not notified of the switch
                // to UninstallSetupState.
                this.Context.stateObject = new UninstallSetupState(this.Context);
            }

            public override void Failed()
            {
                throw new InvalidOperationException();
            }

            public override void Successful()
            {
                throw new InvalidOperationException();
            }

            public override void Canceled()
            {
                // changes in quick succession (i.e. X to go back is clicked quickly)
                // can cause a race condition because bootstrapper state detection is async
                this.Context.StateObject = new CanceledState(this.Context);
                // The state is changed before the token is cancelled here; InstallSetupState does
                // the two steps in the opposite order.
                this.Context.InvokeCancel();
            }

            public override void CancelRequested()
            {
                // changes in quick succession (i.e. X to go back is clicked quickly)
                // can cause a race condition because bootstrapper state detection is async
                this.Context.StateObject = new CanceledState(this.Context);
                this.Context.InvokeCancel();
            }
        }


        /// <summary>
        /// Chosen by DetectPackageComplete when the package is Present; only Uninstall or a cancel
        /// leaves it.
        /// </summary>
        protected class UninstallSetupState : InstallerStateObject
        {
            public UninstallSetupState(InstallerContext context)
                : base(context)
            {
            }

            public override InstallerState State
            {
                get { return InstallerState.UninstallSetup; }
            }

            public override ViewModels.ViewModelObject GetActiveViewModelObject(ViewModels.MainWindowViewModel parent)
            {
                return new ViewModels.UninstallSetupViewModel(parent);
            }

            public override void Install()
            {
                throw new InvalidOperationException();
            }

            public override void Uninstall()
            {
                // The progress state is set before planning, so it is already current when
                // PlanComplete and the later engine callbacks arrive.
                this.Context.StateObject = new UninstallProgressState(this.Context);
                this.Context.PlanUninstall();
            }

            public override void Failed()
            {
                throw new InvalidOperationException();
            }

            public override void Successful()
            {
                throw new InvalidOperationException();
            }

            public override void Canceled()
            {
                // changes in quick succession (i.e. X to go back is clicked quickly)
                // can cause a race condition because bootstrapper state detection is async
                this.Context.StateObject = new CanceledState(this.Context);
                this.Context.InvokeCancel();
            }

            public override void CancelRequested()
            {
                // changes in quick succession (i.e. X to go back is clicked quickly)
                // can cause a race condition because bootstrapper state detection is async
                this.Context.StateObject = new CanceledState(this.Context);
                this.Context.InvokeCancel();
            }
        }


        /// <summary>
        /// End state after a failed plan or apply; only a repeated Failed call is accepted.
        /// </summary>
        public class FailedState : InstallerStateObject
        {
            public FailedState(InstallerContext context)
                : base(context)
            {
            }

            public override InstallerState State
            {
                get { return InstallerState.Failed; }
            }

            public override ViewModels.ViewModelObject GetActiveViewModelObject(ViewModels.MainWindowViewModel parent)
            {
                return new ViewModels.FailedViewModel(parent);
            }

            public override void Install()
            {
                throw new InvalidOperationException();
            }

            public override void Uninstall()
            {
                throw new InvalidOperationException();
            }

            public override void Failed()
            {
                // no state transition
            }

            public override void Successful()
            {
                throw new InvalidOperationException();
            }

            public override void Canceled()
            {
                throw new InvalidOperationException();
            }

            public override void CancelRequested()
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Chosen by DetectPackageComplete, or by LoadingState.Install, when the package is Absent;
        /// only Install or a cancel leaves it.
        /// </summary>
        public class InstallSetupState : InstallerStateObject
        {
            public InstallSetupState(InstallerContext context)
                : base(context)
            {
            }

            public override InstallerState State
            {
                get { return InstallerState.InstallSetup; }
            }

            public override ViewModels.ViewModelObject GetActiveViewModelObject(ViewModels.MainWindowViewModel parent)
            {
                return new ViewModels.InstallSetupViewModel(parent);
            }

            public override void Install()
            {
                // Set before PlanInstall so that Install, Failed, Successful and Canceled calls
                // from the engine callbacks reach InstallProgressState.
                this.Context.StateObject = new InstallProgressState(this.Context);
                this.Context.PlanInstall();
            }

            public override void Uninstall()
            {
                throw new InvalidOperationException();
            }

            public override void Failed()
            {
                throw new InvalidOperationException();
            }

            public override void Successful()
            {
                throw new InvalidOperationException();
            }

            public override void Canceled()
            {
                // changes in quick succession (i.e. X to go back is clicked quickly)
                // can cause a race condition because bootstrapper state detection is async
                this.Context.InvokeCancel();
                // Here the token is cancelled before the state changes, the reverse of
                // LoadingState and UninstallSetupState; in both orders the UI events are queued to
                // the dispatcher.
                this.Context.StateObject = new CanceledState(this.Context);
            }

            public override void CancelRequested()
            {
                // changes in quick succession (i.e. X to go back is clicked quickly)
                // can cause a race condition because bootstrapper state detection is async
                this.Context.InvokeCancel();
                this.Context.StateObject = new CanceledState(this.Context);
            }
        }
    }
}
