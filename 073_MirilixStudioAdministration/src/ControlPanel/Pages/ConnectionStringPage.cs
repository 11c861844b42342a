/*
 * Preference page that edits the database server and credentials the studio uses, tests them
 * against the studio database, and writes the resulting connection strings into the studio
 * settings file. The host calls OnSetup to copy the ConnectionStringModel into the text boxes. It
 * then calls OnActivate to pick the authentication radio from the model's connection string and to
 * look up the accounts that the web site and two Windows services run under, and finally OnApply
 * to validate, test and save. Two radio buttons switch between SQL and Windows authentication;
 * their handlers reload the fields from the model and record the choice in it. The initializing
 * flag is shared by the change handlers so that text the page writes itself does not mark the page
 * dirty.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;

using Mirilix.Studio.Administration.Models;
using Mirilix.Studio.Administration.Utilities;
using Mirilix.Studio.Management;
using IPreferences = Mirilix.Utilities.GUI.Preferences.IPreferences;

using System.Text;

using System.Collections.Generic;

using System.Security.Principal;

using Microsoft.Web.Administration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.Keys;

using Mirilix.Studio.Administration.Properties;

namespace Mirilix.Studio.Administration.ControlPanel.Pages
{
    public class ConnectionStringPage : UserControl, IPreferencePageEx
    {
        #region Private fields

        /// <summary>
        /// Tracks unsaved edits; set through the Dirty property so that marking it also enables the
        /// host's Apply button.
        /// </summary>
        bool dirty;

        /// <summary>
        /// True while OnActivate fills the controls and the account lookups run; the change
        /// handlers check it and skip marking the page dirty.
        /// </summary>
        bool initializing;

        /// <summary>
        /// Holds server, credentials and authentication mode; read by OnSetup and the radio
        /// handlers, and written by UpdateModel, the radio handlers and the service-account text
        /// handlers.
        /// </summary>
        ConnectionStringModel model;

        string pageTitle;

        IPreferences preferences;

        IContainer components;

        Button btnConnect;

        TextBox tbDatabaseServer;

        Label lbDatabaseServer;

        ErrorProvider errorProvider;

        GroupBox grpDatabase;

        Label lbServicePassword;

        TextBox tbServiceAccountPassword;

        Label lbServiceAccount;

        TextBox tbServiceAccountName;

        RadioButton rdbWindowsAccount;

        RadioButton rdbSQLAccount;

        Label lbUsername;

        TextBox tbUserName;

        Label lbServiceAccountPassword;

        TextBox tbPassword;

        Label lbHostService;

        TextBox tbHostUsername;

        Label lbJobQueue;

        TextBox tbJobQueueUsername;

        Label lbApplicationPool;

        TextBox tbWebUsername;

        #endregion

        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="ConnectionStringPage"/> class.</summary>
        public ConnectionStringPage()
        {
            InitializeComponent();
        }

        /// <summary>Initializes a new instance of the <see cref="ConnectionStringPage"/> class.</summary>
        /// <param name="pPreferences">The p preferences.</param>
        /// <param name="pModel">The p model.</param>
        public ConnectionStringPage(IPreferences pPreferences, ConnectionStringModel pModel)
            : this()
        {
            // Preferences must be set before anything sets Dirty to true, because the Dirty setter
            // reaches through it to the Apply button.
            Preferences = pPreferences;
            Title = Localization.ConnectionString;
            Model = pModel;
            // Assigned through the field rather than the property, so the Apply button is left
            // untouched here.
            dirty = false;
        }

        #endregion

        ConnectionStringModel Model
        {
            get { return model; }
            set { model = value; }
        }

        #region IPreferencePage Members

        /// <summary>
        /// Gets a value indicating whether this page has unsaved changes.
        /// </summary>
        /// <value><c>true</c> if this instance is dirty; otherwise, <c>false</c>.</value>
        public bool Dirty
        {
            get
            {
                return dirty;
            }

            set
            {
                dirty = value;

                // Only a true value touches the Apply button; clearing the flag leaves the button
                // in whatever state it was.
                if (dirty)
                {
                    Preferences.PreferencesApplyButton.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether a studio restart is required after preferences are applied.
        /// </summary>
        /// <value><c>true</c> if this instance requires restart; otherwise, <c>false</c>.</value>
        public bool RequiresRestart
        {
            get
            {
                // The page always reports that a restart is needed, whatever was changed.
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether a job queue restart is required after preferences are applied.
        /// </summary>
        /// <value><c>true</c> if this instance requires job queue restart; otherwise, <c>false</c>.</value>
        public bool RequiresJobQueueRestart
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets or sets the title of this page.
        /// </summary>
        public string Title
        {
            get
            {
                return pageTitle;
            }

            set
            {
                pageTitle = value;
            }
        }

        /// <summary>Gets the preferences.</summary>
        public IPreferences Preferences
        {
            get { return preferences; }
            private set { preferences = value; }
        }

        /// <summary>Gets the user control.</summary>
        /// <returns>UserControl.</returns>
        public UserControl GetUserControl()
        {
            return this;
        }

        /// <summary>Called when [setup].</summary>
        public void OnSetup()
        {
            // Each assignment can raise that box's TextChanged handler, which sets Dirty because
            // initializing is false here; in Windows mode the service-account handlers also copy
            // the values back into the model.
            tbDatabaseServer.Text = Model.Server;
            tbUserName.Text = Model.User;
            tbPassword.Text = Model.Password;

            tbServiceAccountName.Text = Model.ServiceAccountName;
            tbServiceAccountPassword.Text = Model.ServiceAccountPassword;

            // Clears the flag that the TextChanged handlers raised while the boxes were filled
            // above.
            Dirty = false;
        }

        /// <summary>Called when [activate].</summary>
        public void OnActivate()
        {
            // Set before the radios change, so their CheckedChanged handlers and the TextChanged
            // handlers they trigger do not mark the page dirty; it is cleared only at the end of
            // InitializeAccountFields.
            initializing = true;

            // The mode comes from the model's connection string: an Integrated Security value of
            // true or SSPI selects the Windows radio, anything else the SQL radio.
            SqlConnectionStringBuilder info = new SqlConnectionStringBuilder(Model.GetConnectionString());

            if (info.IntegratedSecurity)
            {
                rdbSQLAccount.Checked = false;
                rdbWindowsAccount.Checked = true;

                lbUsername.Text = Localization.ServiceAccountUsernameLabel;
                lbServiceAccountPassword.Text = Localization.ServiceAccountPasswordLabel;
            }
            else
            {
                rdbSQLAccount.Checked = true;
                rdbWindowsAccount.Checked = false;

                lbUsername.Text = Localization.UserLabel;
                lbServiceAccountPassword.Text = Localization.PasswordLabel;
            }

            // Not awaited, so OnActivate returns while the three account lookups are still
            // running, and initializing stays true until they finish.
            InitializeAccountFields();
        }

        /// <summary>
        /// Fills the three read-only account boxes with the logon user of the default web site and
        /// of the two Windows services. Each lookup has its own try, so a failure shows Unknown in
        /// that box alone and the later lookups still run. When called on the UI thread, each await
        /// resumes there, so the boxes are set directly.
        /// </summary>
        private async Task InitializeAccountFields()
        {
            try
            {
                WebsiteController webController = new WebsiteController(Constants.DEFAULT_SITE_NAME);
                string webAccountname = await webController.GetLogonUser();

                tbWebUsername.Text = webAccountname;
            }
            catch
            {
                tbWebUsername.Text = Localization.Unknown;
            }

            try
            {
                WindowsServiceController winServiceController = new WindowsServiceController();
                string hostAccountName = await winServiceController.GetLogonUser(new WindowsServiceId(ExampleSettings.StudioCacheName));

                tbHostUsername.Text = hostAccountName;
            }
            catch
            {
                tbHostUsername.Text = Localization.Unknown;
            }

            try
            {
                WindowsServiceController winServiceController = new WindowsServiceController();
                string jqAccountName = await winServiceController.GetLogonUser(new WindowsServiceId(MirilixKeys.JobQueueServiceName));

                tbJobQueueUsername.Text = jqAccountName;
            }
            catch
            {
                tbJobQueueUsername.Text = Localization.Unknown;
            }

            // Reached on every path, because each lookup catches its own errors.
            initializing = false;
        }

        /// <summary>Called when [show].</summary>
        public void OnShow()
        {

        }

        /// <summary>Called when [hide].</summary>
        public void OnHide()
        {

        }

        /// <summary>Called when [cancel].</summary>
        public bool OnCancel()
        {
            // Cancelling is never refused; values the radio and service-account handlers already
            // wrote into the model stay there.
            return true;
        }

        /// <summary>
        /// Copies the server and, in SQL mode only, the user and password; in Windows mode the
        /// service-account values are already in the model, because their TextChanged handlers
        /// write them as they are typed.
        /// </summary>
        void UpdateModel()
        {
            Model.Server = tbDatabaseServer.Text;

            if (rdbSQLAccount.Checked)
            {
                Model.User = tbUserName.Text;
                Model.Password = tbPassword.Text;
            }
        }

        /// <summary>Called when [apply].</summary>
        public bool OnApply()
        {
            // Runs every Validating handler; an empty server, user or password box stops the apply
            // before any connection test.
            if (ValidateChildren())
            {
                // The test shows its own message box; a failed test aborts the apply without
                // touching the model or the settings file.
                bool success = TestConnection();

                if (!success)
                {
                    return false;
                }

                UpdateModel();

                Dirty = false;

                // Settings are reread from the file, so only the connection strings and, in
                // Windows mode, the service account are replaced on the object that is saved.
                Mirilix.Studio.Settings settings = Mirilix.Studio.Settings.ReadFromXML();
                // Two strings are built from the same server and credentials, one naming the
                // studio database and one the cache database.
                settings.ConnectionString = Model.GetConnectionStringToDB(StudioDatabaseKeys.StudioName);
                settings.CacheConnectionString = Model.GetConnectionStringToDB(StudioDatabaseKeys.CacheName);

                if (Model.UseWindowsAuthentication)
                {
                    settings.ServiceAccountName = Model.ServiceAccountName;
                    settings.ServiceAccountPassword = Model.ServiceAccountPassword;
                }

                // A failed save turns the result false even though the model was already updated
                // and Dirty cleared.
                success &= Mirilix.Studio.Settings.SaveToXML(settings);

                return success;
            }

            return false;
        }

        #endregion

        #region Control Event Handlers

        private void ServerTextBox_TextChanged(object sender, EventArgs e)
        {
            if (initializing)
            {
                return;
            }

            // Server edits mark the page dirty but leave the Test Connection button alone, since
            // its state depends only on the credential fields.
            Dirty = true;
        }

        private void UserNameTextBox_TextChanged(object sender, EventArgs e)
        {
            if (initializing)
            {
                return;
            }

            // Re-evaluates the Test Connection button before marking the page dirty; during
            // initialization both steps are skipped.
            SetApplyButtonState();
            Dirty = true;
        }

        private void PasswordTextBox_TextChanged(object sender, EventArgs e)
        {
            if (initializing)
            {
                return;
            }

            SetApplyButtonState();
            Dirty = true;
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            // The result is ignored here; only OnApply acts on it.
            TestConnection();
        }

        // Test the connection string.
        private bool TestConnection()
        {
            // The checks in TestDatabase run synchronously on the calling thread, so the wait
            // cursor and disabled button are the only feedback until the message box appears; the
            // finally block undoes both on every path.
            System.Windows.Forms.Application.UseWaitCursor = true;

            btnConnect.Enabled = false;

            try
            {
                // SQL mode builds a connection string from the boxes, with the typed user and
                // password and the studio database as initial catalog, runs the checks once and
                // reports them under a heading that names the SQL user.
                if (rdbSQLAccount.Checked)
                {
                    SqlConnectionStringBuilder info = new SqlConnectionStringBuilder();
                    info.DataSource = tbDatabaseServer.Text;
                    info.UserID = tbUserName.Text;
                    info.Password = tbPassword.Text;
                    info.IntegratedSecurity = false;
                    info.InitialCatalog = StudioDatabaseKeys.StudioName;

                    List<ValidationResult> results = new List<ValidationResult>();

                    IDatabaseConnectivity databaseConnectivity = new DatabaseConnectivity(info.ToString());
                    StringBuilder testResult = new StringBuilder();

                    testResult.AppendFormat(Localization.ValidateTestResultDescription, info.UserID);
                    testResult.AppendLine();

                    TestDatabase(results, databaseConnectivity);
                    testResult.Append(string.Join(Environment.NewLine, results.Select(r => r.Message)));

                    string titleBarText = testResult.ToString();
                    // The icon turns to Error when any result has the Error type, while the return
                    // value needs every result to be Pass; a result of any other type shows the
                    // Asterisk icon yet still makes the method return false.
                    MessageBoxIcon messageBoxIcon = (results.Any() && results.Any(r => r.Type == ValidationResultType.Error))
                        ? MessageBoxIcon.Error
                        : MessageBoxIcon.Asterisk;

                    MessageBox.Show(this,
                        titleBarText,
                        Localization.ConnectionString,
                        MessageBoxButtons.OK,
                        messageBoxIcon);

                    return results.All(r => r.Type == ValidationResultType.Pass);
                }

                // Windows mode runs the same checks twice: first as the identity the program runs
                // under, then through a wrapper that impersonates the entered service account with
                // its SAM account name, domain and password.
                if (rdbWindowsAccount.Checked)
                {
                    SqlConnectionStringBuilder info = new SqlConnectionStringBuilder();
                    info.DataSource = tbDatabaseServer.Text;
                    info.IntegratedSecurity = true;
                    info.InitialCatalog = StudioDatabaseKeys.StudioName;

                    // The typed account text is resolved into user and domain by
                    // WindowsAccountName; a lookup that throws ends in the catch below.
                    WindowsAccountName userID = new WindowsAccountName(tbServiceAccountName.Text);

                    string impersonationUsername = userID.ToSamAccountName().GetAwaiter().GetResult();
                    string impersonationDomain = userID.GetDomainName().GetAwaiter().GetResult();
                    string impersonationPassword = tbServiceAccountPassword.Text;

                    IDatabaseConnectivity databaseConnectivity = new DatabaseConnectivity(info.ToString());
                    IDatabaseConnectivity impersonatedDatabaseConnectivity = new WindowsImpersonatedDatabaseConnectivity(
                        databaseConnectivity,
                        impersonationUsername,
                        impersonationDomain,
                        impersonationPassword);

                    StringBuilder testResult = new StringBuilder();

                    List<ValidationResult> results = new List<ValidationResult>();
                    // The first section is headed with the current Windows identity, the second
                    // with the service-account text as typed.
                    testResult.AppendFormat(Localization.ValidateTestResultDescription, WindowsIdentity.GetCurrent().Name);
                    testResult.AppendLine();

                    TestDatabase(results, databaseConnectivity);
                    testResult.Append(string.Join(Environment.NewLine, results.Select(r => r.Message)));
                    testResult.AppendLine();
                    testResult.AppendLine();

                    List<ValidationResult> impersonatedResults = new List<ValidationResult>();
                    testResult.AppendFormat(Localization.ValidateTestResultDescription, userID.Source);
                    testResult.AppendLine();
                    TestDatabase(impersonatedResults, impersonatedDatabaseConnectivity);


                    testResult.Append(string.Join(Environment.NewLine, impersonatedResults.Select(r => r.Message)));
                    string titleBarText = testResult.ToString();

                    // Errors in either section switch the icon to Error; the return value needs
                    // every result in both lists to be Pass.
                    MessageBoxIcon messageBoxIcon = MessageBoxIcon.Asterisk;

                    if (results.Any(r => r.Type == ValidationResultType.Error))
                    {
                        messageBoxIcon = MessageBoxIcon.Error;
                    }

                    if (impersonatedResults.Any(r => r.Type == ValidationResultType.Error))
                    {
                        messageBoxIcon = MessageBoxIcon.Error;
                    }

                    MessageBox.Show(
                        this,
                        titleBarText,
                        Localization.ConnectionString,
                        MessageBoxButtons.OK,
                        messageBoxIcon);

                    return
                        (results.All(r => r.Type == ValidationResultType.Pass)
                         && impersonatedResults.All(r => r.Type == ValidationResultType.Pass));
                }

                // With neither radio checked nothing is tested or shown, and the test counts as
                // failed.
                return false;
            }
            catch (Exception exc)
            {
                // Any exception, including one from parsing the required version in TestDatabase,
                // is shown as a message and counts as a failed test.
                MessageBox.Show(
                    this, exc.Message, Localization.ConnectionString, MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }
            finally
            {
                // Re-enables the button even when SetApplyButtonState had left it disabled.
                btnConnect.Enabled = true;
                System.Windows.Forms.Application.UseWaitCursor = false;
            }
        }

        /// <summary>
        /// Appends four results to pResults in a fixed order: server reachable, studio database
        /// present, environment match and schema version. Each asynchronous check is waited on in
        /// turn, so the method blocks until all have finished; a failed check adds a Fail entry and
        /// the next check still runs.
        /// </summary>
        private void TestDatabase(List<ValidationResult> pResults, IDatabaseConnectivity pConnectivity)
        {
            if (pConnectivity.CanEstablishConnection().ConfigureAwait(false).GetAwaiter().GetResult())
            {
                pResults.Add(ValidationResult.Pass(Localization.ValidateServerConnectResult, tbDatabaseServer.Text));
            }
            else
            {
                pResults.Add(ValidationResult.Fail(Localization.ValidateServerConnectResult, tbDatabaseServer.Text));
            }

            if (pConnectivity.DoesDatabaseExist(StudioDatabaseKeys.StudioName).ConfigureAwait(false).GetAwaiter().GetResult())
            {
                pResults.Add(ValidationResult.Pass(Localization.ValidateDbExistResult, StudioDatabaseKeys.StudioName));
            }
            else
            {
                pResults.Add(ValidationResult.Fail(Localization.ValidateDbExistResult, StudioDatabaseKeys.StudioName));
            }

            bool isOnCloud = pConnectivity.IsCloud(StudioDatabaseKeys.StudioName).ConfigureAwait(false).GetAwaiter().GetResult();
            bool isEnterprise = pConnectivity.IsEnterprise(StudioDatabaseKeys.StudioName).ConfigureAwait(false).GetAwaiter().GetResult();

            // With the flags as set below, the cloud branch is skipped and the environment entry
            // passes only when IsEnterprise reports true; the IsCloud result affects no entry.
            bool orginallyOnCloud = false;
            bool orginallyOnEnterprise = false;

            orginallyOnCloud = false;
            orginallyOnEnterprise = true;

            if (orginallyOnCloud)
            {
                if (orginallyOnCloud == isOnCloud)
                {
                    pResults.Add(ValidationResult.Pass(Localization.ValidateDbEnvironmentMatchResult, StudioDatabaseKeys.StudioName));
                }
                else
                {
                    pResults.Add(ValidationResult.Fail(Localization.ValidateDbEnvironmentMatchResult, StudioDatabaseKeys.StudioName));
                }
            }
            else if (orginallyOnEnterprise)
            {
                if (orginallyOnEnterprise == isEnterprise)
                {
                    pResults.Add(ValidationResult.Pass(Localization.ValidateDbEnvironmentMatchResult, StudioDatabaseKeys.StudioName));
                }
                else
                {
                    pResults.Add(ValidationResult.Fail(Localization.ValidateDbEnvironmentMatchResult, StudioDatabaseKeys.StudioName));
                }
            }

            // Version equality compares every component: a required 2.1 against a database
            // reporting 2.1.0 fails, because an unspecified build number is -1, not 0; a null
            // actual version also fails. Both outcomes report the required version.
            Version requiredVersion = new Version(StudioDatabaseKeys.Version);
            Version actualVersion = pConnectivity.GetDatabaseVersion(StudioDatabaseKeys.StudioName).ConfigureAwait(false).GetAwaiter().GetResult();

            if (actualVersion == requiredVersion)
            {
                pResults.Add(ValidationResult.Pass(Localization.ValidateDbVersionResult, StudioDatabaseKeys.StudioName, requiredVersion));
            }
            else
            {
                pResults.Add(ValidationResult.Fail(Localization.ValidateDbVersionResult, StudioDatabaseKeys.StudioName, requiredVersion));
            }
        }

        /// <summary>
        /// An empty server box shows an error icon and cancels validation, which makes
        /// ValidateChildren in OnApply return false; AutoValidate still lets focus leave the box.
        /// </summary>
        private void ServerTextBox_Validating(object sender, CancelEventArgs e)
        {
            string serverText = tbDatabaseServer.Text;

            if (string.IsNullOrEmpty(serverText))
            {
                errorProvider.SetError(tbDatabaseServer, Localization.DatabaseServerCannotBeNull);
                e.Cancel = true;
                return;
            }

            errorProvider.ClearError(tbDatabaseServer);
        }

        /// <summary>
        /// Same rule as the server box, applied to the user name.
        /// </summary>
        private void UserNameTextBox_Validating(object sender, CancelEventArgs e)
        {
            string userText = tbUserName.Text;

            if (string.IsNullOrEmpty(userText))
            {
                errorProvider.SetError(tbUserName, Localization.UserNameCannotBeNull);
                e.Cancel = true;
                return;
            }

            errorProvider.ClearError(tbUserName);
        }

        /// <summary>
        /// Same rule as the server box, applied to the password.
        /// </summary>
        private void PasswordTextBox_Validating(object sender, CancelEventArgs e)
        {
            string passwordText = tbPassword.Text;

            if (string.IsNullOrEmpty(passwordText))
            {
                errorProvider.SetError(tbPassword, Localization.PasswordCannotBeNull);
                e.Cancel = true;
                return;
            }

            errorProvider.ClearError(tbPassword);
        }


        /// <summary>
        /// Raised both for the radio being checked and for the one being cleared; only the checked
        /// side reloads fields and sets the mode, while both sides clear errors and, outside
        /// initialization, mark the page dirty.
        /// </summary>
        private void rdbSQLAccount_CheckedChanged(object sender, EventArgs e)
        {
            errorProvider.ClearError(tbUserName);
            errorProvider.ClearError(tbPassword);

            if (rdbSQLAccount.Checked)
            {
                tbUserName.ReadOnly = false;
                tbPassword.ReadOnly = false;

                // Setting these texts raises their TextChanged handlers; the service-account
                // handlers copy into the model only while the Windows radio is checked.
                tbUserName.Text = Model.User;
                tbPassword.Text = Model.Password;

                tbServiceAccountName.Text = Localization.ServiceAccountNameMessage;
                tbServiceAccountName.ReadOnly = true;

                tbServiceAccountPassword.Text = Localization.PasswordMessage;
                tbServiceAccountPassword.ReadOnly = true;

                // The model's mode flags change as soon as the radio changes, before Apply is
                // pressed.
                Model.UseWindowsAuthentication = false;
                Model.UseSQLAuthentication = true;

                lbUsername.Text = Localization.UserLabel;
                lbServiceAccountPassword.Text = Localization.PasswordLabel;

                SetApplyButtonState();
            }

            if (initializing)
            {
                return;
            }

            Dirty = true;
        }

        private void rdbWindowsAccount_CheckedChanged(object sender, EventArgs e)
        {
            errorProvider.ClearError(tbUserName);
            errorProvider.ClearError(tbPassword);

            if (rdbWindowsAccount.Checked)
            {
                new WebsiteController(Constants.DEFAULT_SITE_NAME);

                tbUserName.ReadOnly = true;
                tbPassword.ReadOnly = true;

                tbServiceAccountName.ReadOnly = true;
                tbServiceAccountPassword.ReadOnly = true;

                // In Windows mode the user box shows the current identity and is read-only; the
                // credentials that are tested and saved are the service-account ones below.
                tbUserName.Text = WindowsIdentity.GetCurrent().Name;
                tbPassword.Text = Localization.PasswordMessage;

                tbServiceAccountName.Text = Model.ServiceAccountName;
                tbServiceAccountPassword.Text = Model.ServiceAccountPassword;

                tbServiceAccountName.ReadOnly = false;
                tbServiceAccountPassword.ReadOnly = false;

                Model.UseWindowsAuthentication = true;
                Model.UseSQLAuthentication = false;

                lbUsername.Text = Localization.ServiceAccountUsernameLabel;
                lbServiceAccountPassword.Text = Localization.ServiceAccountPasswordLabel;

                SetApplyButtonState();
            }

            if (initializing)
            {
                return;
            }

            Dirty = true;
        }

        /// <summary>
        /// Enables the Test Connection button, not the Apply button, when both credentials for the
        /// selected mode are non-empty; for example, in SQL mode a user of app with an empty
        /// password disables it. With neither radio checked the button is left as it is.
        /// </summary>
        private void SetApplyButtonState()
        {
            if (rdbSQLAccount.Checked)
            {
                // Username and Password cannot be null.
                bool isOK = true;

                isOK = isOK && !string.IsNullOrEmpty(tbUserName.Text);
                isOK = isOK && !string.IsNullOrEmpty(tbPassword.Text);

                btnConnect.Enabled = isOK;
            }

            else if (rdbWindowsAccount.Checked)
            {
                // These fields cannot be empty for Windows Authentication
                bool isOK = true;

                isOK = isOK && !string.IsNullOrEmpty(tbServiceAccountName.Text);
                isOK = isOK && !string.IsNullOrEmpty(tbServiceAccountPassword.Text);

                btnConnect.Enabled = isOK;
            }
        }



        /// <summary>
        /// Keeps Model.ServiceAccountName in step with the box while Windows mode is selected; in
        /// this page it is the only place that sets it, since UpdateModel skips it. The button
        /// state is refreshed even during initialization.
        /// </summary>
        private void tbServiceAccountName_TextChanged(object sender, EventArgs e)
        {
            if (rdbWindowsAccount.Checked)
            {
                Model.ServiceAccountName = tbServiceAccountName.Text;
            }

            SetApplyButtonState();

            if (initializing)
            {
                return;
            }

            Dirty = true;
        }


        /// <summary>
        /// Same pattern for the service-account password, which OnApply later copies into the
        /// settings.
        /// </summary>
        private void tbServiceAccountPassword_TextChanged(object sender, EventArgs e)
        {
            if (rdbWindowsAccount.Checked)
            {
                Model.ServiceAccountPassword = tbServiceAccountPassword.Text;
            }

            SetApplyButtonState();

            if (initializing)
            {
                return;
            }

            Dirty = true;
        }

        #endregion

        /// <summary>Called when [applied changes].</summary>
        public void OnAppliedChanges()
        {
            // Not awaited, so the three account boxes update after this method returns.
            InitializeAccountFields();
        }

        /// <summary>Clean up any resources being used.</summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the container holding the error provider only on an explicit Dispose, not
            // from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Builds the layout and wires the handlers: the server, user and password boxes get
        /// TextChanged and Validating handlers, the service-account boxes TextChanged only, both
        /// radios CheckedChanged, and the button Click. AutoValidate.EnableAllowFocusChange lets
        /// focus leave a box that fails validation.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            btnConnect = new Button();
            tbDatabaseServer = new TextBox();
            lbDatabaseServer = new Label();
            errorProvider = new ErrorProvider(components);
            grpDatabase = new GroupBox();
            lbHostService = new Label();
            tbHostUsername = new TextBox();
            lbJobQueue = new Label();
            tbJobQueueUsername = new TextBox();
            lbApplicationPool = new Label();
            tbWebUsername = new TextBox();
            lbServicePassword = new Label();
            tbServiceAccountPassword = new TextBox();
            lbServiceAccount = new Label();
            tbServiceAccountName = new TextBox();
            rdbWindowsAccount = new RadioButton();
            rdbSQLAccount = new RadioButton();
            lbUsername = new Label();
            tbUserName = new TextBox();
            lbServiceAccountPassword = new Label();
            tbPassword = new TextBox();
            ((ISupportInitialize)errorProvider).BeginInit();
            grpDatabase.SuspendLayout();
            SuspendLayout();
            // 
            // btnConnect
            // 
            btnConnect.AutoSize = true;
            btnConnect.Location = new System.Drawing.Point(194, 192);
            btnConnect.Margin = new Padding(2, 2, 2, 2);
            btnConnect.Name = "btnConnect";
            btnConnect.Size = new System.Drawing.Size(139, 23);
            btnConnect.TabIndex = 18;
            btnConnect.Text = "Test Connection";
            btnConnect.UseVisualStyleBackColor = true;
            btnConnect.Click += new EventHandler(btnConnect_Click);
            // 
            // tbDatabaseServer
            // 
            tbDatabaseServer.Location = new System.Drawing.Point(194, 20);
            tbDatabaseServer.Margin = new Padding(2, 2, 2, 2);
            tbDatabaseServer.Name = "tbDatabaseServer";
            tbDatabaseServer.Size = new System.Drawing.Size(140, 20);
            tbDatabaseServer.TabIndex = 9;
            tbDatabaseServer.TextChanged += new EventHandler(ServerTextBox_TextChanged);
            tbDatabaseServer.Validating += new CancelEventHandler(ServerTextBox_Validating);
            // 
            // lbDatabaseServer
            // 
            lbDatabaseServer.Location = new System.Drawing.Point(7, 23);
            lbDatabaseServer.Margin = new Padding(2, 0, 2, 0);
            lbDatabaseServer.Name = "lbDatabaseServer";
            lbDatabaseServer.Size = new System.Drawing.Size(183, 19);
            lbDatabaseServer.TabIndex = 10;
            lbDatabaseServer.Text = "Database Server:";
            lbDatabaseServer.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // errorProvider
            // 
            errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            errorProvider.ContainerControl = this;
            // 
            // grpDatabase
            // 
            grpDatabase.Controls.Add(lbHostService);
            grpDatabase.Controls.Add(tbHostUsername);
            grpDatabase.Controls.Add(lbJobQueue);
            grpDatabase.Controls.Add(tbJobQueueUsername);
            grpDatabase.Controls.Add(lbApplicationPool);
            grpDatabase.Controls.Add(tbWebUsername);
            grpDatabase.Controls.Add(lbServicePassword);
            grpDatabase.Controls.Add(tbServiceAccountPassword);
            grpDatabase.Controls.Add(lbServiceAccount);
            grpDatabase.Controls.Add(tbServiceAccountName);
            grpDatabase.Controls.Add(rdbWindowsAccount);
            grpDatabase.Controls.Add(rdbSQLAccount);
            grpDatabase.Controls.Add(lbDatabaseServer);
            grpDatabase.Controls.Add(tbDatabaseServer);
            grpDatabase.Controls.Add(lbUsername);
            grpDatabase.Controls.Add(tbUserName);
            grpDatabase.Controls.Add(lbServiceAccountPassword);
            grpDatabase.Controls.Add(btnConnect);
            grpDatabase.Controls.Add(tbPassword);
            grpDatabase.Dock = DockStyle.Fill;
            grpDatabase.Location = new System.Drawing.Point(0, 0);
            grpDatabase.Margin = new Padding(2, 2, 2, 2);
            grpDatabase.Name = "grpDatabase";
            grpDatabase.Padding = new Padding(2, 8, 2, 2);
            grpDatabase.Size = new System.Drawing.Size(375, 314);
            grpDatabase.TabIndex = 24;
            grpDatabase.TabStop = false;
            grpDatabase.Text = Localization.ConnectionString;
            // 
            // lbHostService
            // 
            lbHostService.Location = new System.Drawing.Point(7, 285);
            lbHostService.Margin = new Padding(2, 0, 2, 0);
            lbHostService.Name = "lbHostService";
            lbHostService.Size = new System.Drawing.Size(183, 19);
            lbHostService.TabIndex = 33;
            lbHostService.Text = "Host Service:";
            lbHostService.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // tbHostUsername
            // 
            tbHostUsername.Location = new System.Drawing.Point(194, 283);
            tbHostUsername.Margin = new Padding(2, 2, 2, 2);
            tbHostUsername.Name = "tbHostUsername";
            tbHostUsername.ReadOnly = true;
            tbHostUsername.Size = new System.Drawing.Size(140, 20);
            tbHostUsername.TabIndex = 32;
            // 
            // lbJobQueue
            // 
            lbJobQueue.Location = new System.Drawing.Point(7, 262);
            lbJobQueue.Margin = new Padding(2, 0, 2, 0);
            lbJobQueue.Name = "lbJobQueue";
            lbJobQueue.Size = new System.Drawing.Size(183, 19);
            lbJobQueue.TabIndex = 31;
            lbJobQueue.Text = "Job Queue Service:";
            lbJobQueue.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // tbJobQueueUsername
            // 
            tbJobQueueUsername.Location = new System.Drawing.Point(194, 260);
            tbJobQueueUsername.Margin = new Padding(2, 2, 2, 2);
            tbJobQueueUsername.Name = "tbJobQueueUsername";
            tbJobQueueUsername.ReadOnly = true;
            tbJobQueueUsername.Size = new System.Drawing.Size(140, 20);
            tbJobQueueUsername.TabIndex = 30;
            // 
            // lbApplicationPool
            // 
            lbApplicationPool.Location = new System.Drawing.Point(7, 240);
            lbApplicationPool.Margin = new Padding(2, 0, 2, 0);
            lbApplicationPool.Name = "lbApplicationPool";
            lbApplicationPool.Size = new System.Drawing.Size(183, 19);
            lbApplicationPool.TabIndex = 29;
            lbApplicationPool.Text = "Web Application Pool:";
            lbApplicationPool.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // tbWebUsername
            // 
            tbWebUsername.Location = new System.Drawing.Point(194, 237);
            tbWebUsername.Margin = new Padding(2, 2, 2, 2);
            tbWebUsername.Name = "tbWebUsername";
            tbWebUsername.ReadOnly = true;
            tbWebUsername.Size = new System.Drawing.Size(140, 20);
            tbWebUsername.TabIndex = 28;
            // 
            // lbServicePassword
            // 
            lbServicePassword.Location = new System.Drawing.Point(7, 171);
            lbServicePassword.Margin = new Padding(2, 0, 2, 0);
            lbServicePassword.Name = "lbServicePassword";
            lbServicePassword.Size = new System.Drawing.Size(183, 19);
            lbServicePassword.TabIndex = 27;
            lbServicePassword.Text = "Service Password:";
            lbServicePassword.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // tbServiceAccountPassword
            // 
            tbServiceAccountPassword.Location = new System.Drawing.Point(194, 169);
            tbServiceAccountPassword.Margin = new Padding(2, 2, 2, 2);
            tbServiceAccountPassword.Name = "tbServiceAccountPassword";
            tbServiceAccountPassword.Size = new System.Drawing.Size(140, 20);
            tbServiceAccountPassword.TabIndex = 26;
            tbServiceAccountPassword.UseSystemPasswordChar = true;
            tbServiceAccountPassword.TextChanged += new EventHandler(tbServiceAccountPassword_TextChanged);
            // 
            // lbServiceAccount
            // 
            lbServiceAccount.Location = new System.Drawing.Point(7, 149);
            lbServiceAccount.Margin = new Padding(2, 0, 2, 0);
            lbServiceAccount.Name = "lbServiceAccount";
            lbServiceAccount.Size = new System.Drawing.Size(183, 19);
            lbServiceAccount.TabIndex = 25;
            lbServiceAccount.Text = "Service Account:";
            lbServiceAccount.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // tbServiceAccountName
            // 
            tbServiceAccountName.Location = new System.Drawing.Point(194, 146);
            tbServiceAccountName.Margin = new Padding(2, 7, 2, 2);
            tbServiceAccountName.Name = "tbServiceAccountName";
            tbServiceAccountName.Size = new System.Drawing.Size(140, 20);
            tbServiceAccountName.TabIndex = 24;
            tbServiceAccountName.TextChanged += new EventHandler(tbServiceAccountName_TextChanged);
            // 
            // rdbWindowsAccount
            // 
            rdbWindowsAccount.AutoSize = true;
            rdbWindowsAccount.Location = new System.Drawing.Point(194, 65);
            rdbWindowsAccount.Margin = new Padding(2, 2, 2, 2);
            rdbWindowsAccount.Name = "rdbWindowsAccount";
            rdbWindowsAccount.Size = new System.Drawing.Size(162, 17);
            rdbWindowsAccount.TabIndex = 21;
            rdbWindowsAccount.TabStop = true;
            rdbWindowsAccount.Text = "Use Windows Authentication";
            rdbWindowsAccount.UseVisualStyleBackColor = true;
            rdbWindowsAccount.CheckedChanged += new EventHandler(rdbWindowsAccount_CheckedChanged);
            // 
            // rdbSQLAccount
            // 
            rdbSQLAccount.AutoSize = true;
            rdbSQLAccount.Location = new System.Drawing.Point(194, 43);
            rdbSQLAccount.Margin = new Padding(2, 2, 2, 2);
            rdbSQLAccount.Name = "rdbSQLAccount";
            rdbSQLAccount.Size = new System.Drawing.Size(139, 17);
            rdbSQLAccount.TabIndex = 20;
            rdbSQLAccount.TabStop = true;
            rdbSQLAccount.Text = "Use SQL Authentication";
            rdbSQLAccount.UseVisualStyleBackColor = true;
            rdbSQLAccount.CheckedChanged += new EventHandler(rdbSQLAccount_CheckedChanged);
            // 
            // lbUsername
            // 
            lbUsername.Location = new System.Drawing.Point(7, 98);
            lbUsername.Margin = new Padding(2, 0, 2, 0);
            lbUsername.Name = "lbUsername";
            lbUsername.Size = new System.Drawing.Size(183, 19);
            lbUsername.TabIndex = 17;
            lbUsername.Text = Localization.UserLabel;
            lbUsername.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // tbUserName
            // 
            tbUserName.Location = new System.Drawing.Point(194, 96);
            tbUserName.Margin = new Padding(2, 2, 2, 2);
            tbUserName.Name = "tbUserName";
            tbUserName.Size = new System.Drawing.Size(140, 20);
            tbUserName.TabIndex = 15;
            tbUserName.TextChanged += new EventHandler(UserNameTextBox_TextChanged);
            tbUserName.Validating += new CancelEventHandler(UserNameTextBox_Validating);
            // 
            // lbServiceAccountPassword
            // 
            lbServiceAccountPassword.Location = new System.Drawing.Point(7, 121);
            lbServiceAccountPassword.Margin = new Padding(2, 0, 2, 0);
            lbServiceAccountPassword.Name = "lbServiceAccountPassword";
            lbServiceAccountPassword.Size = new System.Drawing.Size(183, 19);
            lbServiceAccountPassword.TabIndex = 19;
            lbServiceAccountPassword.Text = Localization.PasswordLabel;
            lbServiceAccountPassword.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // tbPassword
            // 
            tbPassword.Location = new System.Drawing.Point(194, 119);
            tbPassword.Margin = new Padding(2, 2, 2, 2);
            tbPassword.Name = "tbPassword";
            tbPassword.Size = new System.Drawing.Size(140, 20);
            tbPassword.TabIndex = 16;
            tbPassword.UseSystemPasswordChar = true;
            tbPassword.TextChanged += new EventHandler(PasswordTextBox_TextChanged);
            tbPassword.Validating += new CancelEventHandler(PasswordTextBox_Validating);
            // 
            // ConnectionStringPage
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoValidate = AutoValidate.EnableAllowFocusChange;
            Controls.Add(grpDatabase);
            Margin = new Padding(2, 2, 2, 2);
            Name = "ConnectionStringPage";
            Size = new System.Drawing.Size(375, 314);
            ((ISupportInitialize)errorProvider).EndInit();
            grpDatabase.ResumeLayout(false);
            grpDatabase.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
