/*
 * Declares the window contracts that the installer views expose to the view models: a window that
 * can be closed, and a service that shows connection, database and check-result messages and asks
 * for confirmations. The service also collects paths and admin credentials through Try methods,
 * which report success as a Boolean and return the values through out parameters.
 */
using Mirilix.Studio.Installer.CustomBA.ViewModels.Utilities;
using Mirilix.Studio.Installer.CustomBA.Views.Utilities;
using IO = System.IO.Path;
using System;
using System.Collections.Generic;
using Mirilix.Studio.Installer.CustomBA.ViewModels;

namespace Mirilix.Studio.Installer.CustomBA.Views
{
    public interface ICloseableWindow
    {
        void CloseWindow();
    }

    public interface IInstallerWindowService
    {
        SystemBusyResponse GetSystemBusyResponse();

        void ShowConnectionSuccessfulMessage(string endpoint, string user);

        void ShowConnectionSuccessfulMessage(string endpoint, string installerAccount, string serviceAccount);

        void ShowConnectionFailedMessage(string endpoint, string user);

        void ShowCannotAuthenticateUser(string user);
        
        void ShowUpgradeRequiredMessage();

        void ShowReuseDatabaseMessage();

        void ShowNewDatabaseRequiredMessage();

        void ShowDatabaseNotSupportedMessage(Version requiredVersion);

        void ShowCheckResults(string caption, IEnumerable<CheckResult> results);

        void ShowWaitForCompletionDialog();

        void ShowLogExtractionFailed(string message);

        bool ConfirmBackupMessage();

        bool ConfirmCancelRequest();

        /// <summary>
        /// start is the path the selection begins from, and the chosen path comes back through
        /// installPath.
        /// </summary>
        bool TryGetInstallPath(string start, out string installPath);

        bool TryGetLogExtractionPath(out string logExtractionPath);

        bool TryGetAdminCredentials(out string adminEmail, out string adminPassword);

        void ShowSelectCertificateWindow(SelectCertificateViewModel viewmodel);
    }
}
