/*
 * Drives the installer main window: it exposes bindable commands, progress and visibility values
 * over an InstallerContext and runs the pre-install checks. The constructor subscribes to the
 * context's progress, state and command events and turns them into property-change and can-execute
 * notifications. Install runs connection, database and admin-account checks in that order. Each
 * check reports through the dialog service and aborts by throwing OperationCanceledException,
 * which RequestInstall catches and logs before Context.RequestInstall is reached. After a
 * successful install, Finish launches the web portal and an administration tool through an
 * asynchronous delegate call and then asks the context to finish. The dialog service must be
 * assigned once before any check or close request runs.
 */
using Mirilix.Studio.Installer.CustomBA.Model;
using Mirilix.Studio.Installer.CustomBA.Properties;
using Mirilix.Studio.Installer.CustomBA.ViewModels.Utilities;
using Mirilix.Studio.Installer.CustomBA.ViewModels.Validations;
using Mirilix.Studio.Installer.CustomBA.Views;
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Security.Principal;
using System.Web;
using System.Windows;

namespace Mirilix.Studio.Installer.CustomBA.ViewModels
{
    public class MainWindowViewModel : ViewModelObject
    {
        /// <summary>
        /// Version thresholds for an existing database. A version equal to required is reused, one
        /// from minimum up to but below required is upgraded, and one at or below unsupported or
        /// above required is rejected. The same values are passed into the check methods, whose
        /// parameters share these names.
        /// </summary>
        private static readonly Version required = new Version("3.1");
        private static readonly Version unsupported = new Version("1.0");
        private static readonly Version minimum = new Version("2.0");

        private readonly InstallerContext context;
        /// <summary>
        /// Holds FinishMethod as a delegate so RequestFinish can run it with BeginInvoke off the
        /// calling thread; EndFinish recovers it from the async result.
        /// </summary>
        private Action finishAsync;
        /// <summary>
        /// Set once through DialogService; every check, prompt and close confirmation goes through
        /// it.
        /// </summary>
        private IInstallerWindowService dialogService;
        private string progressMessage;
        private int progressValue;
        /// <summary>
        /// Window handle exposed for binding; this class only stores it and raises a change
        /// notification.
        /// </summary>
        private IntPtr handle;
        private Command install;
        private Command uninstall;
        private Command cancel;
        private bool eulaAccepted;
        private Command showEULA;
        private Command finish;

        public MainWindowViewModel(InstallerContext context)
        {
            this.context = context;
            // The three handlers keep bound properties and command states in step with the
            // context, which holds the install state; this view model keeps no copy of that state.
            this.context.ProgressChanged += this.context_ProgressChanged;
            this.context.StateChanged += this.context_StateChanged;
            this.context.CommandsChanged += this.context_CommandsChanged;
            this.finishAsync = this.FinishMethod;
        }

        public InstallerContext Context
        {
            get
            {
                return this.context;
            }
        }

        public InstallerState InstallerState
        {
            get
            {
                return this.Context.State;
            }
        }

        public ViewModelObject ActiveViewModel
        {
            get
            {
                // Computed from the context on every read, so context_StateChanged raises a change
                // for it whenever the state moves.
                return this.Context.GetActiveViewModelObject(this);
            }
        }

        public IInstallerWindowService DialogService
        {
            get
            {
                // Reading before assignment throws instead of returning null, so the check methods
                // and CanClose fail at once if no window service was attached.
                if (this.dialogService == null)
                {
                    throw new NullReferenceException();
                }

                return this.dialogService;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                // Assignment is allowed only once: a second value throws
                // InvalidOperationException, and null is rejected outright.
                if (this.dialogService != null)
                {
                    throw new InvalidOperationException();
                }

                this.dialogService = value;
            }
        }

        public int ReturnCode
        {
            get
            {
                return this.Context.ReturnCode;
            }
        }

        public string ProgressMessage
        {
            get
            {
                return this.progressMessage;
            }

            set
            {
                // Notifies only on a real change, so repeated progress events with the same text
                // cause no binding refresh.
                if (this.progressMessage != value)
                {
                    this.progressMessage = value;
                    this.RaisePropertyChangedEvent("ProgressMessage");
                }
            }
        }

        public int ProgressValue
        {
            get
            {
                return this.progressValue;
            }

            set
            {
                if (this.progressValue != value)
                {
                    this.progressValue = value;
                    this.RaisePropertyChangedEvent("ProgressValue");
                }
            }
        }

        public IntPtr Handle
        {
            get
            {
                return this.handle;
            }

            set
            {
                if (this.handle != value)
                {
                    this.handle = value;
                    this.RaisePropertyChangedEvent("Handle");
                }
            }
        }

        public Command Install
        {
            get
            {
                // Created lazily on first read; execution runs RequestInstall and enabling follows
                // CanInstall. Once created, the setter refuses a replacement, so an injected
                // command must be set before the first read.
                if (this.install == null)
                {
                    this.install = new Command(() => this.RequestInstall(), () => this.CanInstall());
                }

                return this.install;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                if (this.install != null)
                {
                    throw new InvalidOperationException();
                }

                this.install = value;
            }
        }

        public void TestConnection()
        {
            try
            {
                // Runs only the connectivity check with the same thresholds as install, without
                // the database or admin checks and without requesting an install. A failed check
                // has already been shown to the user, so cancellation is only logged.
                this.HandleConnectivityChecks(minimum, required);
            }
            catch (OperationCanceledException)
            {
                this.Context.Log("Canceled installation");
            }
        }

        private void RequestInstall()
        {
            try
            {
                // The validator is built from the context's connection string before any check
                // runs and is shared by the database and admin checks.
                AdoDatabaseVersionValidator validator = new AdoDatabaseVersionValidator(this.Context.MirilixStudioConnectionString);

                // Order matters: each step throws OperationCanceledException on failure or user
                // refusal, which skips every later step and Context.RequestInstall. Exceptions of
                // other types are not caught here.
                this.HandleConnectivityChecks(minimum, required);
                this.HandleDatabaseChecks(validator, required, unsupported, minimum);
                this.HandleAdminAccountChecks(validator);

                this.Context.RequestInstall();
            }
            catch (OperationCanceledException)
            {
                this.Context.Log("Canceled installation");
            }
        }

        private void HandleConnectivityChecks(Version minimum, Version required)
        {
            // The busy indicator covers the whole using block, including the result or success
            // dialog, and ends on dispose even when the block throws.
            using (this.DialogService.GetSystemBusyResponse())
            {
                SqlConnectionStringBuilder connectionStringBuilder = new SqlConnectionStringBuilder(this.Context.MirilixStudioConnectionString);
                IConnectionCheck check = null;
                // Windows authentication passes the service account name and password from the
                // context. The SQL authentication check gets only the connection string builder
                // and the two versions.
                if (this.Context.IntegratedSecurity)
                {
                    check = new WinAuthConnectionCheck(connectionStringBuilder, minimum, required, this.Context.ServiceAccountName, this.Context.ServiceAccountPassword);
                }
                else
                {
                    check = new SqlAuthConnectionCheck(connectionStringBuilder, minimum, required);
                }

                var checkResults = check.VerifyConnection();

                // An unclear result is treated like a failure. The dialog lists only the negative
                // results, so passed checks are left out.
                if (checkResults.SomeAreUnclear() || checkResults.SomeFail())
                {
                    this.DialogService.ShowCheckResults("Test Connection", checkResults.OnlyNegativeResults());
                    throw new OperationCanceledException();
                }

                if (this.Context.IntegratedSecurity)
                {
                    // With Windows authentication, the success message names the identity running
                    // the installer and the service account; with SQL authentication, it names the
                    // SQL user name.
                    this.DialogService.ShowConnectionSuccessfulMessage(this.Context.SqlHostname, WindowsIdentity.GetCurrent().Name, this.Context.ServiceAccountName);
                }
                else
                {
                    this.DialogService.ShowConnectionSuccessfulMessage(Context.SqlHostname, Context.SqlUserName);
                }
            }
        }

        private void HandleDatabaseChecks(AdoDatabaseVersionValidator validator, Version required, Version unsupported, Version minimum)
        {
            // An unclear existence result aborts. A failed one means no database, which leads to
            // the new-deployment branch at the end.
            CheckResult adoResult = validator.MirilixStudioDatabaseExists();
            if (adoResult.Unclear())
            {
                this.DialogService.ShowCheckResults("Test Connection", adoResult.ToEnumerable());
                throw new OperationCanceledException();
            }

            if (adoResult.Passed())
            {
                // An existing database must pass the IsEnterprise check before its version is
                // read; a failing or unclear result aborts.
                CheckResult isEnterpriseResult = validator.IsEnterprise();
                if (isEnterpriseResult.Unclear())
                {
                    this.DialogService.ShowCheckResults("Test Connection", isEnterpriseResult.ToEnumerable());
                    throw new OperationCanceledException();
                }

                bool isEnterprise = isEnterpriseResult.Passed();
                if (!isEnterprise)
                {
                    this.DialogService.ShowDatabaseNotSupportedMessage(required);
                    throw new OperationCanceledException();
                }

                Version version = validator.GetDatabaseVersion();
                // Worked cases with the values RequestInstall passes: 1.0 or lower is rejected,
                // and 3.2 is above 3.1 and rejected. Exactly 3.1 is reused without deployment. 2.5
                // lies from 2.0 to below 3.1 and is upgraded. 1.5 passes none of the tests, falls
                // to the final else and is rejected.
                if (version <= unsupported)
                {
                    this.DialogService.ShowDatabaseNotSupportedMessage(required);
                    throw new OperationCanceledException();
                }
                else if (version > required)
                {
                    this.DialogService.ShowDatabaseNotSupportedMessage(required);
                    throw new OperationCanceledException();
                }
                else if (version == required)
                {
                    // Reuse requires the user to confirm the backup prompt. Declining cancels;
                    // accepting leaves DatabaseDeploymentRequired false.
                    this.DialogService.ShowReuseDatabaseMessage();
                    bool useThisDatabase = this.DialogService.ConfirmBackupMessage();
                    if (!useThisDatabase)
                    {
                        throw new OperationCanceledException();
                    }

                    this.Context.DatabaseDeploymentRequired = false;
                }
                else if (minimum <= version && version < required)
                {
                    this.DialogService.ShowUpgradeRequiredMessage();
                    bool useThisDatabase = this.DialogService.ConfirmBackupMessage();
                    if (!useThisDatabase)
                    {
                        throw new OperationCanceledException();
                    }

                    // An upgrade both deploys the database and sets MigrateSettings; only this
                    // branch sets that flag in this class.
                    this.Context.DatabaseDeploymentRequired = true;
                    this.Context.MigrateSettings = true;
                }
                else
                {
                    this.DialogService.ShowDatabaseNotSupportedMessage(required);
                    throw new OperationCanceledException();
                }
            }
            else
            {
                // No existing database was found. The user is informed and a new deployment is
                // requested on the context.
                this.DialogService.ShowNewDatabaseRequiredMessage();
                this.Context.DatabaseDeploymentRequired = true;
            }
        }

        private void HandleAdminAccountChecks(AdoDatabaseVersionValidator validator)
        {
            // Queries database existence a second time instead of reusing the result from
            // HandleDatabaseChecks; an unclear answer aborts again.
            CheckResult checkresult = validator.MirilixStudioDatabaseExists();
            if (checkresult.Unclear())
            {
                this.DialogService.ShowCheckResults("Test Connection", checkresult.ToEnumerable());
                throw new OperationCanceledException();
            }
            else if (checkresult.Passed())
            {
                CheckResult adminCheckResult = validator.CheckDatabaseHasAdminUser();
                if (adminCheckResult.Unclear())
                {
                    this.DialogService.ShowCheckResults("Test Connection", adminCheckResult.ToEnumerable());
                    throw new OperationCanceledException();
                }

                // A database without an admin user needs one created, so the user is asked for
                // credentials; dismissing that dialog cancels the install.
                if (!adminCheckResult.Passed())
                {
                    string adminEmail;
                    string adminPassword;
                    bool doCreateAdmin = this.DialogService.TryGetAdminCredentials(out adminEmail, out adminPassword);

                    if (!doCreateAdmin)
                    {
                        throw new OperationCanceledException();
                    }

                    this.Context.AdminCreate = true;
                    this.Context.AdminEmail = adminEmail;
                    this.Context.AdminPassword = adminPassword;
                }
                else
                {
                    // An existing admin means nothing is created. The credential fields are
                    // cleared so values from an earlier install attempt are not carried forward.
                    this.Context.AdminCreate = false;

                    this.Context.AdminEmail = null;
                    this.Context.AdminPassword = null;
                }
            }
            else
            {
                // With no database yet, admin credentials are requested for the new deployment.
                string adminEmail;
                string adminPassword;
                bool doCreateAdmin = this.DialogService.TryGetAdminCredentials(out adminEmail, out adminPassword);
                if (!doCreateAdmin)
                {
                    throw new OperationCanceledException();
                }

                this.Context.AdminCreate = true;
                this.Context.AdminEmail = adminEmail;
                this.Context.AdminPassword = adminPassword;
            }
        }

        public Visibility InstallVisibility
        {
            get
            {
                // During InstallSetup the button is shown even when it is disabled. In other
                // states it appears only while CanInstall holds, which reruns every validation on
                // each read.
                if (this.InstallerState == InstallerState.InstallSetup)
                {
                    return Visibility.Visible;
                }
                else
                {
                    bool result = this.CanInstall();
                    if (result)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }
                }
            }
        }

        private void RequestShowEULA()
        {
            try
            {
                // The EULA resource text is written to a fixed file name in the temp folder,
                // overwriting any earlier copy, and the path is then handed to Process.Start,
                // which opens it with the file's associated program. Any failure in writing or
                // opening is logged and swallowed.
                string eulaPath = Path.GetTempPath();
                eulaPath = Path.Combine(eulaPath, "BlubeamStudioEULA.txt");
                using (FileStream fileStream = new FileStream(eulaPath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    using (StreamWriter writer = new StreamWriter(fileStream))
                    {
                        writer.Write(Resources.FensavioStudioEULA);
                    }
                }

                Process.Start(eulaPath);
            }
            catch (Exception ex)
            {
                this.Context.Log("Unable to display the EULA: " + ex.ToString());
            }
        }

        private bool CanInstall()
        {
            // Checks stop at the first invalid field, in this order: EULA acceptance, host name,
            // thumbprint, install path, SQL host name, SQL user name, SQL password, then the
            // context's own check.
            if (!this.EulaAccepted)
            {
                return false;
            }

            ValidationResultObject result = null;
            result = this.Context.IsHostnameValid();
            if (!result.Valid)
            {
                return false;
            }

            result = this.Context.IsValidThumbprint();
            if (!result.Valid)
            {
                return false;
            }

            result = this.Context.IsInstallPathValid();
            if (!result.Valid)
            {
                return false;
            }

            result = this.Context.IsSqlHostnameValid();
            if (!result.Valid)
            {
                return false;
            }

            result = this.Context.IsSqlUserNameValid();
            if (!result.Valid)
            {
                return false;
            }

            result = this.Context.IsSqlPasswordValid();
            if (!result.Valid)
            {
                return false;
            }

            // Valid fields are not enough; the context's own CanInstall must also pass.
            return this.Context.CanInstall();
        }

        public Command Uninstall
        {
            get
            {
                if (this.uninstall == null)
                {
                    // Uninstall, Cancel and Finish follow the same lazy, set-once pattern as
                    // Install, but pass both execution and enabling to the context.
                    this.uninstall = new Command(() => this.Context.RequestUninstall(), () => this.Context.CanUninstall());
                }

                return this.uninstall;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                if (this.uninstall != null)
                {
                    throw new InvalidOperationException();
                }

                this.uninstall = value;
            }
        }

        public Visibility UninstallVisibility
        {
            get
            {
                // Visible in UninstallSetup whether or not it can run; otherwise shown only while
                // the context allows an uninstall.
                if (this.InstallerState == InstallerState.UninstallSetup)
                {
                    return Visibility.Visible;
                }
                else
                {
                    bool result = this.Context.CanUninstall();
                    if (result)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }
                }
            }
        }

        public Command Cancel
        {
            get
            {
                if (this.cancel == null)
                {
                    this.cancel = new Command(() => this.Context.RequestCancel(), () => this.Context.CanCancel());
                }

                return this.cancel;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                if (this.cancel != null)
                {
                    throw new InvalidOperationException();
                }

                this.cancel = value;
            }
        }

        public bool EulaAccepted
        {
            get
            {
                return this.eulaAccepted;
            }

            set
            {
                if (this.eulaAccepted != value)
                {
                    this.eulaAccepted = value;
                    this.RaisePropertyChangedEvent("EulaAccepted");
                    // Install's enabled state depends on EulaAccepted through CanInstall, so it is
                    // re-queried here. Without this, the button would keep its old state until the
                    // next command change from the context.
                    this.Install.RaiseCanExecuteChanged();
                }
            }
        }

        public Command ShowEULA
        {
            get
            {
                if (this.showEULA == null)
                {
                    // Always enabled.
                    this.showEULA = new Command(() => this.RequestShowEULA(), () => true);
                }

                return this.showEULA;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                if (this.showEULA != null)
                {
                    throw new InvalidOperationException();
                }

                this.showEULA = value;
            }
        }

        public Command Finish
        {
            get
            {
                if (this.finish == null)
                {
                    this.finish = new Command(() => this.RequestFinish(), () => this.Context.CanFinish());
                }

                return this.finish;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                if (this.finish != null)
                {
                    throw new InvalidOperationException();
                }

                this.finish = value;
            }
        }

        private void RequestFinish()
        {
            // Only a successful install launches the portal and administration tool; every other
            // state finishes directly through the context.
            if (this.Context.State == InstallerState.InstallSuccessful)
            {
                this.Context.BeginFinish();
                // BeginFinish runs first, so the Finish button's re-query of Context.CanFinish
                // sees the state after BeginFinish before the background call starts.
                this.Finish.RaiseCanExecuteChanged();
                // Delegate BeginInvoke runs FinishMethod on a thread-pool thread and calls
                // EndFinish there when it completes, so the window is not held up while the
                // processes start.
                this.finishAsync.BeginInvoke(EndFinish, null);
            }
            else
            {
                this.Context.RequestFinish();
            }
        }

        private void FinishMethod()
        {
            // A null or empty token opens the portal's start page. Otherwise the token is
            // URL-encoded and passed as the usertoken query value; for example, a token containing
            // '+' is sent as '%2b'.
            string token = this.Context.GetUserToken();
            if (string.IsNullOrEmpty(token))
            {
                Process.Start(string.Format("https://{0}/Default.aspx", this.Context.Hostname));
            }
            else
            {
                Process.Start(string.Format("https://{0}/Default.aspx?usertoken={1}", this.Context.Hostname, HttpUtility.UrlEncode(token)));
            }

            // The administration tool path is built under InstallPath in Studio\Administration and
            // started with the /showsmtpsettings argument. If starting the portal throws, this
            // step does not run, and the exception surfaces in EndFinish.
            string path = this.Context.InstallPath;
            path = Path.Combine(path, "Studio");
            path = Path.Combine(path, "Administration");
            path = Path.Combine(path, "Mirilix.Studio.Administration.exe");
            Process.Start(path, "/showsmtpsettings");
        }

        /// <summary>
        /// Callback for the asynchronous FinishMethod call. EndInvoke rethrows any exception from
        /// FinishMethod; if launching fails, the error is logged and Context.RequestFinish still
        /// runs.
        /// </summary>
        public void EndFinish(IAsyncResult ar)
        {
            // The cast holds because the result comes from a delegate BeginInvoke. AsyncDelegate
            // returns finishAsync, and EndInvoke must be called on that same delegate.
            AsyncResult asyncResult = (AsyncResult)ar;
            Action caller = (Action)asyncResult.AsyncDelegate;
            try
            {
                caller.EndInvoke(asyncResult);
            }
            catch (Exception ex)
            {
                this.Context.Log("Unable to launch the portal or administration tool: " + ex.ToString());
            }

            // Runs on the callback's thread-pool thread, not the UI thread, whether or not the
            // launch succeeded.
            this.Context.RequestFinish();
        }

        public Visibility FinishVisibility
        {
            get
            {
                // While installing or uninstalling, the Finish button is shown even if disabled;
                // in other states its visibility follows CanFinish.
                if (this.InstallerState == InstallerState.Installing)
                {
                    return Visibility.Visible;
                }
                else if (this.InstallerState == InstallerState.Uninstalling)
                {
                    return Visibility.Visible;
                }
                else
                {
                    bool result = this.Context.CanFinish();
                    if (result)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }
                }
            }
        }

        public bool CanClose()
        {
            // Returning false keeps the window open in the four end states, where only Finish may
            // close it. Every other state returns true whether or not cancellation is confirmed: a
            // pending cancellation shows a wait dialog, and otherwise a confirmed prompt requests
            // cancellation from the context.
            switch (this.InstallerState)
            {
                case InstallerState.InstallSuccessful: // can only click finish
                case InstallerState.UninstallSuccessful: // can only click finish
                case InstallerState.Failed: // can only click finish
                case InstallerState.Canceled: // can only click finish
                    return false;
                case InstallerState.Uninstalling:  // can clean up in wpf thread
                case InstallerState.Installing: // can clean up in wpf thread
                default:
                    if (this.Context.CancelToken.IsCancellationRequested)
                    {
                        this.DialogService.ShowWaitForCompletionDialog();
                    }
                    else
                    {
                        bool doShutdown = this.DialogService.ConfirmCancelRequest();
                        if (doShutdown)
                        {
                            this.Context.RequestCancel();
                        }
                    }

                    return true;
            }
        }

        private void context_ProgressChanged(object sender, InstallProgressEventArgs e)
        {
            // Each setter raises a change only when its value differs, so the message and the
            // progress value update independently.
            this.ProgressMessage = e.Message;
            this.ProgressValue = e.Progress;
        }

        private void context_StateChanged(object sender, EventArgs e)
        {
            // Both properties read the context on demand, so they must be announced whenever the
            // state changes.
            this.RaisePropertyChangedEvent("InstallerState");
            this.RaisePropertyChangedEvent("ActiveViewModel");
        }

        private void context_CommandsChanged(object sender, EventArgs e)
        {
            // Each command re-queries its enabling rule, and the matching visibility property is
            // refreshed because it depends on the same check; Cancel has no visibility property.
            this.Install.RaiseCanExecuteChanged();
            this.RaisePropertyChangedEvent("InstallVisibility");
            this.Uninstall.RaiseCanExecuteChanged();
            this.RaisePropertyChangedEvent("UninstallVisibility");
            this.Cancel.RaiseCanExecuteChanged();
            this.Finish.RaiseCanExecuteChanged();
            this.RaisePropertyChangedEvent("FinishVisibility");
        }

        public void KillThreadContext()
        {
            // Shutdown is left entirely to the context.
            this.Context.ShutdownInstaller();
            return;
        }
    }
}
