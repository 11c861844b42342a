/*
 * Turns the installer's progress, action and action-data events into bindable text for a progress
 * screen. The constructor subscribes to four events on the parent's Context, and each handler only
 * updates fields and raises a change notification. The work happens when the UI reads Action,
 * which builds a display string from the current action and its data through the lookup table.
 * Reading Action also writes the text to Context.Log whenever it differs from the last value read,
 * so logging follows UI reads rather than event arrival.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Installer.CustomBA.ViewModels
{
    public abstract class ProgressViewModel : ViewModelObject
    {
        #region Fields

        /// <summary>
        /// Owner of the Context whose events drive this view model and whose Log receives the UI
        /// progress lines.
        /// </summary>
        private readonly MainWindowViewModel parent;
        private String progressMessage;
        private Int32 progressValue;
        /// <summary>
        /// Raw action name as last received; translation happens only when Action is read.
        /// </summary>
        private String action;
        private String actionData;
        /// <summary>
        /// Translates raw action names and action data into user-facing text. Entries mapped to
        /// String.Empty show those steps as a blank action line, and keys not present pass through
        /// untranslated; matching is case-sensitive.
        /// </summary>
        private readonly IDictionary<String, String> lookup = new Dictionary<String, String>()
        {
            // actions
            { "DetectInstalledFeatures", "Detecting installed windows features" },
            { "INSTALL", "Preparing to install" },
            { "InstallAdminUser", "Creating Administrative Studio Account" },
            { "InstallMirilixCacheDatabase", "Deploying MirilixCache database" },
            { "InstallMirilixCacheReport", "Generating SQL script for MirilixCache database deployment" },
            { "InstallMirilixSignalRMessageQueue", "Install Mirilix SignalR Message Queue" },
            { "InstallMirilixStudioDatabase", "Deploying MirilixStudio database" },
            { "InstallMirilixStudioReport", "Generating SQL script for MirilixStudio database deployment" },
            { "InstallMirilixTCPMessageQueue", "Install Mirilix TCP Message Queue" },
            { "InstallMirilixUDPMessageQueue", "Install Mirilix UDP Message Queue" },
            { "InstallMirilixWebAPIEventQueue", "Install Mirilix Web API Event Queue" },
            { "InstallFinalize", "Completing setup" },
            { "InstallFirewallSupport", "Configure Firewall Support" },
            { "InstallHttpsBindingSupport", "Configuring HTTPS binding support" },
            { "InstallIISWindows7", "Preparing IIS" },
            { "InstallIISWindowsServer2008R2", "Preparing IIS" },
            { "InstallIISWindowsServer2012", "Preparing IIS" },
            { "InstallIISWindowsServer2012R2", "Preparing IIS" },
            { "InstallInitialize", "Initializing setup" },
            { "InstallMSMQWindows7", "Preparing MSMQ" },
            { "InstallMSMQWindowsServer2008R2", "Preparing MSMQ" },
            { "InstallMSMQWindowsServer2012", "Preparing MSMQ" },
            { "InstallMSMQWindowsServer2012R2", "Preparing MSMQ" },
            { "InstallNotificationsQueue", "Install Mirilix Notifications Queue" },
            { "InstallScheduledOperationsQueue", "Install Mirilix Scheduled Operations Queue" },
            { "InstallSettingsXml", "Install Settings.xml file" },
            { "MigrateSettingsXml", "Migrating settings to database" },
            { "SetDISM32", String.Empty },
            { "SetDISM64", String.Empty },
            { "SetInstallAdminUser", String.Empty },
            { "SetInstallAspNetRegIis32bit", String.Empty },
            { "SetInstallAspNetRegIis64bit", String.Empty },
            { "SetInstallMirilixCacheDatabase", String.Empty },
            { "SetInstallMirilixCacheReport", String.Empty },
            { "SetInstallMirilixSignalRMessageQueue", String.Empty },
            { "SetInstallMirilixStudioDatabase", String.Empty },
            { "SetInstallMirilixStudioReport", String.Empty },
            { "SetInstallMirilixTCPMessageQueue", String.Empty },
            { "SetInstallMirilixUDPMessageQueue", String.Empty },
            { "SetInstallMirilixWebAPIEventQueue", String.Empty },
            { "SetInstallHttpsBindingSupport", String.Empty },
            { "SetInstallIISWindows7", String.Empty },
            { "SetInstallIISWindowsServer2008R2", String.Empty },
            { "SetInstallIISWindowsServer2012", String.Empty },
            { "SetInstallIISWindowsServer2012R2", String.Empty },
            { "SetInstallMSMQWindows7", String.Empty },
            { "SetInstallMSMQWindowsServer2008R2", String.Empty },
            { "SetInstallMSMQWindowsServer2012", String.Empty },
            { "SetInstallMSMQWindowsServer2012R2", String.Empty },
            { "SetInstallNotificationsQueue", String.Empty },
            { "SetInstallScheduledOperationsQueue", String.Empty },
            { "SetInstallSettingsXml", String.Empty },
            { "SetSTUDIOCACHESCRIPTPATH", String.Empty },
            { "SetSTUDIODATABASESCRIPTPATH", String.Empty },
            { "SetUninstallMirilixSignalRMessageQueue", String.Empty },
            { "SetUninstallMirilixTCPMessageQueue", String.Empty },
            { "SetUninstallMirilixUDPMessageQueue", String.Empty },
            { "SetUninstallMirilixWebAPIEventQueue", String.Empty },
            { "SetUninstallNotificationsQueue", String.Empty },
            { "SetUninstallScheduledOperationsQueue", String.Empty },
            { "SetWindows7Detected", String.Empty },
            { "SetWindowsServer2008R2Detected", String.Empty },
            { "SetWindowsServer2012Detected", String.Empty },
            { "SetWindowsServer2012R2Detected", String.Empty },
            { "UninstallMirilixSignalRMessageQueue", "Uninstall Mirilix SignalR Message Queue" },
            { "UninstallMirilixTCPMessageQueue", "Uninstall Mirilix TCP Message Queue" },
            { "UninstallMirilixUDPMessageQueue", "Uninstall Mirilix UDP Message Queue" },
            { "UninstallMirilixWebAPIEventQueue", "Uninstall Mirilix Web API Event Queue" },
            { "UninstallNotificationsQueue", "Uninstall Mirilix Notifications Queue" },
            { "UninstallScheduledOperationsQueue", "Uninstall Mirilix Scheduled Operations Queue" },            

            // folders
            { "blweqmdv|Mirilix Studio Administrator", "Mirilix Studio Administrator" },
        };
        #endregion

        /// <summary>
        /// The parent and its Context are dereferenced at once, so both must exist before this
        /// constructor runs.
        /// </summary>
        protected ProgressViewModel(MainWindowViewModel parent)
        {
            this.parent = parent;
            
            this.parent.Context.ProgressChanged += new EventHandler<Model.InstallProgressEventArgs>(Context_ProgressChanged);
            this.parent.Context.ActionChanged += new EventHandler<Model.InstallActionEventArgs>(Context_ActionChanged);
            this.parent.Context.ActionDataChanged += new EventHandler<Model.InstallActionDataEventArgs>(Context_ActionDataChanged);
            this.parent.Context.ActionReset += new EventHandler<Model.InstallActionEventArgs>(Context_ActionReset);
        }

        /// <summary>
        /// Clearing both fields makes the next Action read return an empty string; the event's
        /// message is not used.
        /// </summary>
        private void Context_ActionReset(object sender, Model.InstallActionEventArgs e)
        {
            this.action = null;
            this.actionData = null;
            this.RaisePropertyChangedEvent("Action");
        }

        private void Context_ActionDataChanged(object sender, Model.InstallActionDataEventArgs e)
        {
            // Only the data changes, so the current action name is kept and combined with this
            // data when Action is read.
            this.actionData = e.Message;
            this.RaisePropertyChangedEvent("Action"); 
        }

        private void Context_ActionChanged(object sender, Model.InstallActionEventArgs e)
        {
            this.action = e.Message;
            // Clears data left from the previous action so it is not shown against the new one;
            // the Action getter treats empty and null alike.
            this.actionData = String.Empty;
            this.RaisePropertyChangedEvent("Action");          
        }

        /// <summary>
        /// Each value is stored just before its own notification, so a listener reacting to
        /// ProgressMessage still sees the old ProgressValue.
        /// </summary>
        private void Context_ProgressChanged(Object sender, Mirilix.Studio.Installer.CustomBA.Model.InstallProgressEventArgs e)
        {
            this.progressMessage = e.Message;
            this.RaisePropertyChangedEvent("ProgressMessage");
            this.progressValue = e.Progress;
            this.RaisePropertyChangedEvent("ProgressValue");            
        }

        /// <summary>
        /// Shows "Loading..." until a non-empty progress message arrives, and again whenever an
        /// empty one arrives.
        /// </summary>
        public String ProgressMessage { get { return String.IsNullOrEmpty(this.progressMessage) ? "Loading..." : this.progressMessage; } }

        public Int32 ProgressValue { get { return this.progressValue; } }

        /// <summary>
        /// Last text returned by Action, kept only to decide whether the next read should be
        /// logged.
        /// </summary>
        private String actionMessage;

        /// <summary>
        /// Each read recomputes the text, may write a log line and updates actionMessage, so the
        /// getter has side effects.
        /// </summary>
        public String Action
        {
            get
            {
                String translated;
                if (String.IsNullOrEmpty(this.action))
                {
                    // No action yet, or after a reset: show nothing, even if action data has
                    // arrived.
                    translated = String.Empty;
                }
                else if (String.IsNullOrEmpty(this.actionData))
                {
                    // Action without data shows its translation with trailing colons removed, e.g.
                    // "InstallFinalize" becomes "Completing setup" and "SetDISM32" becomes blank.
                    translated = this.Translate(this.action).TrimEnd(':');
                }
                else if (!String.Equals(this.action, this.actionData, StringComparison.OrdinalIgnoreCase))
                {
                    // With different data, the action name is shown raw and only the data is
                    // translated, e.g. action "Step" with data "InstallSettingsXml" gives "Step:
                    // Install Settings.xml file".
                    translated = String.Format("{0}: {1}", this.action, this.Translate(this.actionData).TrimEnd(':'));
                }
                else
                {
                    // Data equal to the action, ignoring case, adds nothing, so the result matches
                    // the no-data case.
                    translated = this.Translate(this.action).TrimEnd(':');
                }

                // The comparison ignores case, so a change only in casing is not logged, though
                // the new text is still stored and returned.
                if (!String.Equals(this.actionMessage, translated, StringComparison.OrdinalIgnoreCase))
                {
                    this.parent.Context.Log(String.Format("UI Progress => {0}", translated));
                }
                
                this.actionMessage = translated;
                return translated;
            }
        }

        /// <summary>
        /// Returns the lookup text or the input unchanged; callers pass only non-empty strings, so
        /// ContainsKey is not given null here.
        /// </summary>
        private String Translate(String actionData)
        {
            if (this.lookup.ContainsKey(actionData))
            {
                return this.lookup[actionData];
            }
            else
            {
                return actionData;
            }
        }
    }
}
