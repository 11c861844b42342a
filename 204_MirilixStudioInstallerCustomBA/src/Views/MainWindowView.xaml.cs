/*
 * Serves as the installer's main window and as the dialog service its view model calls. The
 * constructor hands itself to the view model, binds the view model as DataContext and ties window
 * events to view-model calls. Every other method shows a modal prompt owned by this window: a WPF
 * message box, a WinForms folder browser parented through WpfWin32Window, or a child window. The
 * user's choice comes back as a bool or an out value, and the folder and credential dialogs return
 * false with null outputs when not confirmed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using Mirilix.Studio.Installer.CustomBA.ViewModels;
using Mirilix.Studio.Installer.CustomBA.ViewModels.Utilities;
using Mirilix.Studio.Installer.CustomBA.Views;
using Mirilix.Studio.Installer.CustomBA.Views.Utilities;
using IWin32Window = System.Windows.Forms.IWin32Window;
using MessageBox = System.Windows.MessageBox;

namespace Mirilix.Studio.Installer.CustomBA.Views
{
    /// <summary>
    /// Interaction logic for MainWindowView.xaml
    /// </summary>
    public partial class MainWindowView : Window, IInstallerWindowService
    {
        public MainWindowView(MainWindowViewModel viewmodel)
        {
            InitializeComponent();
            // Gives the view model this window as its dialog service, so that its logic can reach
            // the prompts below.
            viewmodel.DialogService = this;
            DataContext = viewmodel;
            // The native handle is read once Loaded fires, because WindowInteropHelper reports
            // IntPtr.Zero until the underlying Win32 window exists.
            Loaded += (sender, e) => { viewmodel.Handle = new System.Windows.Interop.WindowInteropHelper(this).Handle; };
            Closing += (sender, e) => { e.Cancel = viewmodel.CanClose(); };
            // Closed fires only after closing has gone ahead, so KillThreadContext is not called
            // when a Closing handler keeps the window open.
            Closed += (sender, e) => { viewmodel.KillThreadContext(); };
        }

        public void ShowWaitForCompletionDialog()
        {
            MessageBox.Show(this, "Please wait until the installion completes before closing the installer.", "Cancel Install", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public bool ConfirmCancelRequest()
        {
            // Only an explicit Yes confirms; No, or dismissing the box, returns false.
            var result = MessageBox.Show(this, "Would you like to cancel the installation?", "Cancel Install", MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result != MessageBoxResult.Yes)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// start seeds the browser's initial selection; on any result other than OK, installPath is
        /// null and the method returns false.
        /// </summary>
        public bool TryGetInstallPath(string start, out string installPath)
        {
            using (var browser = new FolderBrowserDialog())
            {
                browser.Description = "Select the installation directory to install Mirilix Studio Enterprise.";
                browser.ShowNewFolderButton = true;
                // Rooting the browser at My Computer lets the user pick a folder on any drive.
                browser.RootFolder = Environment.SpecialFolder.MyComputer;
                browser.SelectedPath = start;
                
                // The wrapper supplies this WPF window's Win32 handle so that the WinForms dialog
                // is modal to it.
                var parent = new WpfWin32Window(this);

                DialogResult result = browser.ShowDialog(parent);
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    installPath = browser.SelectedPath;
                    return true;
                }
            }

            installPath = null;
            return false;
        }

        /// <summary>
        /// Works like TryGetInstallPath, but without a starting folder, and reports where the logs
        /// should be extracted.
        /// </summary>
        public bool TryGetLogExtractionPath(out string logExtractionPath)
        {
            using (var browser = new FolderBrowserDialog())
            {
                browser.Description = "Select the directory where you want to extract the logs to.";
                browser.ShowNewFolderButton = true;
                browser.RootFolder = Environment.SpecialFolder.MyComputer;

                var parent = new WpfWin32Window(this);

                DialogResult result = browser.ShowDialog(parent);
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    logExtractionPath = browser.SelectedPath;
                    return true;
                }
            }

            logExtractionPath = null;
            return false;
        }

        public bool TryGetAdminCredentials(out string adminEmail, out string adminPassword)
        {
            adminEmail = null;
            adminPassword = null;

            // The child window and its view model are linked both ways: the view model holds the
            // window and the window binds to the view model.
            var window = new CreateAccountWindow();
            var viewmodel = new CreateAdminViewModel();

            viewmodel.Window = window;
            window.DataContext = viewmodel;
            window.Owner = this;
            // ShowDialog blocks until the child window closes, so the credentials are read only
            // after the user has finished.
            window.ShowDialog();

            // DialogResult stays null when the window is closed without setting it, and false on
            // an explicit cancel; both leave the outputs null.
            if (!window.DialogResult.HasValue) return false;
            if (!window.DialogResult.Value) return false;

            adminEmail = viewmodel.AdminEmail;
            adminPassword = viewmodel.AdminPassword;

            return true;
        }

        public void ShowLogExtractionFailed(string reason)
        {
            // The reason is placed between fixed lines, so a reason that spans several lines still
            // ends with the retry hint.
            var template = "There was a problem extracting the logs:\n{0}\n\nPlease select a different folder and try again.";

            var message = string.Format(template, reason);

            var result = MessageBox.Show(this, message, "Unable to Extract Logs", MessageBoxButton.OK, MessageBoxImage.Stop, MessageBoxResult.OK);
        }

        public void ShowConnectionSuccessfulMessage(string endpoint, string user)
        {
            var message = string.Format("Successfully connected to machine \"{0}\" as \"{1}\".", endpoint, user);
            var result = MessageBox.Show(this, message, "Test Connection", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public void ShowConnectionFailedMessage(string endpoint, string user)
        {
            var message = string.Format("Failed to connect to machine \"{0}\" as \"{1}\".", endpoint, user);
            var result = MessageBox.Show(this, message, "Test Connection", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public void ShowCannotAuthenticateUser(string user)
        {
            var message = string.Format("Failed to authenticate the user \"{0}\".", user);
            var result = MessageBox.Show(this, message, "Test Connection", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public void ShowUpgradeRequiredMessage()
        {
            var message = string.Format("An upgrade to your existing Mirilix Studio Database is required.");
            var result = MessageBox.Show(this, message, "Test Connection", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public void ShowReuseDatabaseMessage()
        {
            var message = string.Format("Studio will reuse this database rather than installing a new instance of it.");
            var result = MessageBox.Show(this, message, "Test Connection", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public void ShowNewDatabaseRequiredMessage()
        {
            var message = string.Format("A new Mirilix Studio Database is required.");
            var result = MessageBox.Show(this, message, "Test Connection", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public bool ConfirmBackupMessage()
        {
            var message = string.Format("Please back-up your current Mirilix Studio Database before commencing. Click OK to continue or Cancel to stop the installation.");
            // OK returns true; Cancel, or closing the box, returns false.
            var result = System.Windows.MessageBox.Show(this, message, "Test Connection", MessageBoxButton.OKCancel, MessageBoxImage.Warning);

            if (result == MessageBoxResult.OK)
            {
                return true;
            }

            return false;
        }

        public void ShowDatabaseNotSupportedMessage(Version requiredVersion)
        {
            // The version is formatted through Version.ToString, so a required version of 2.1
            // reads "v2.1".
            var message = string.Format("The specified database is not supported. Please specify a Mirilix Studio Database v{0}.", requiredVersion);
            var result = MessageBox.Show(this, message, "Test Connection", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Constructing SystemBusyResponse sets the wait cursor at once, so the caller must dispose
        /// of the result to restore the normal cursor.
        /// </summary>
        public SystemBusyResponse GetSystemBusyResponse()
        {
            return new SystemBusyResponse();
        }

        public void ShowSelectCertificateWindow(SelectCertificateViewModel viewmodel)
        {
            // The view model is handed the window before ShowDialog blocks, so it holds the window
            // reference for as long as the window is open.
            var window = new SelectCertificateWindow(viewmodel);
            viewmodel.Window = window;
            window.Owner = this;
            window.ShowInTaskbar = false;
            window.ShowDialog();
        }

        public void ShowCheckResults(string caption, IEnumerable<CheckResult> results)
        {
            var builder = new StringBuilder();

            // The HashSet drops repeated messages: three results, two of them with the same text,
            // produce two lines, in HashSet enumeration order.
            var unique = new HashSet<string>(results.Select(p => p.Message));
            foreach (var message in unique)
            {
                builder.AppendLine(message);
            }

            // The information icon is shown only when AllPass reports true for the results;
            // otherwise the box uses the error icon.
            var image = results.AllPass() ? MessageBoxImage.Information : MessageBoxImage.Error;
            var result = System.Windows.MessageBox.Show(this, builder.ToString(), caption, MessageBoxButton.OK, image);
        }

        public void ShowConnectionSuccessfulMessage(string endpoint, string installerAccount, string serviceAccount)
        {
            // The accounts are compared without regard to case, so "DOMAIN\svc" and "domain\SVC"
            // count as one account and only one name is shown.
            if (installerAccount.Equals(serviceAccount, StringComparison.OrdinalIgnoreCase))
            {
                var message = string.Format("Successfully connected to machine \"{0}\" as \"{1}\".", endpoint, installerAccount);
                var result = MessageBox.Show(this, message, "Test Connection", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                var message = string.Format("Successfully connected to machine \"{0}\" as \"{1}\" and \"{2}\".", endpoint, installerAccount, serviceAccount);
                var result = MessageBox.Show(this, message, "Test Connection", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }
    }
}
