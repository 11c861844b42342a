/*
 * Shows a list of configured document stores plus a final "from disk" entry and lets the user pick
 * one for opening, saving or choosing a folder. Each static entry point creates the dialog, sets
 * the filter flags and runs it modally. The Load event then builds the list, and every list or
 * manager update runs UpdateSelection to enable OK, Login and Logout for the selected row's state.
 * The caller gets OK with the chosen config, Retry when the disk entry was chosen, or Cancel. The
 * handler registered on the manager in the constructor is removed again in FormClosing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.DMS.DMSDialogs {
    public class DialogSelectDMS : Dialog {
        /// <summary>
        /// Row selected when the dialog closes; compared by reference with _admsItemWinFile to tell
        /// the disk entry apart from a store.
        /// </summary>
        private ADMSConfig _admsItem;
        /// <summary>
        /// The manager's disk config; always appended as the last row, so it is the default
        /// selection.
        /// </summary>
        private ADMSConfig _admsItemWinFile;
        /// <summary>
        /// Chosen before the list is built; it picks which filtered list from the manager the rows
        /// come from.
        /// </summary>
        private bool _projectsOnly;
        private bool _allowWorkingOffline;

        public DialogSelectDMS() {
            _allowWorkingOffline = true;
            _projectsOnly = false;
            DMSManager manager = DMSManager.Get();
            _admsItem = null;
            _admsItemWinFile = manager.DMSWinFileConfig;
            _admsItemWinFile.Site = Properties.Resources.StrFromDisk;
            _admsItemWinFile.Refresh();
            InitializeComponent();
            manager.OnDMSStateUpdate += new HandlerADMS(admsState_HandlerADMSMessage);
        }

        /// <summary>
        /// Both flags must be set before ShowDialog, because the list is built in the Load handler
        /// when the dialog is shown.
        /// </summary>
        public static DialogResult OpenFileSelect(IWin32Window pOwner, bool pAllowWorkingOffline, bool pFilterProjects, out ADMSConfig pDMSItem) {
            pDMSItem = null;
            using (DialogSelectDMS diagSelect = new DialogSelectDMS()) {
            diagSelect.Text = Properties.Resources.StrSelectDMSToOpenFileFrom;
            diagSelect._projectsOnly = pFilterProjects;
            diagSelect._allowWorkingOffline = pAllowWorkingOffline;
            if (diagSelect.ShowDialog(pOwner) == DialogResult.OK) {
                // Picking the disk row and pressing OK yields Retry with a null pDMSItem, so the
                // caller can fall back to a local file dialog.
                if (diagSelect._admsItem != diagSelect._admsItemWinFile) {
                    pDMSItem = diagSelect._admsItem;
                    return DialogResult.OK;
                }
                return DialogResult.Retry;
            }
            return DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Same flow as OpenFileSelect, but _projectsOnly stays false, so only _allowWorkingOffline
        /// filters the list.
        /// </summary>
        public static DialogResult SaveAsSelect(IWin32Window pOwner, bool pAllowWorkingOffline, out ADMSConfig pDMSItem) {
            pDMSItem = null;
            using (DialogSelectDMS diagSelect = new DialogSelectDMS()) {
            diagSelect.Text = Properties.Resources.StrSelectDMSToSaveFileTo;
            diagSelect._allowWorkingOffline = pAllowWorkingOffline;
            if (diagSelect.ShowDialog(pOwner) == DialogResult.OK) {
                if (diagSelect._admsItem != diagSelect._admsItemWinFile) {
                    pDMSItem = diagSelect._admsItem;
                    return DialogResult.OK;
                }
                return DialogResult.Retry;
            }

            return DialogResult.Cancel;
            }
    }

        /// <summary>
        /// Identical to SaveAsSelect apart from the caption.
        /// </summary>
        public static DialogResult FolderSelect(IWin32Window pOwner, bool pAllowWorkingOffline, out ADMSConfig pDMSItem) {
            pDMSItem = null;
            using (DialogSelectDMS diagSelect = new DialogSelectDMS()) {
            diagSelect.Text = Properties.Resources.StrSelectDMSFolderToSaveFileTo;
            diagSelect._allowWorkingOffline = pAllowWorkingOffline;
            if (diagSelect.ShowDialog(pOwner) == DialogResult.OK) {
                if (diagSelect._admsItem != diagSelect._admsItemWinFile) {
                    pDMSItem = diagSelect._admsItem;
                    return DialogResult.OK;
                }
                return DialogResult.Retry;
            }

            return DialogResult.Cancel;
            }
        }

        private void dialogSelectDMS_Load(object sender, EventArgs e) {
            // Passing null makes the rebuild select the last row, which is the disk entry.
            admsState_HandlerADMSMessage((ADMSConfig)null);
        }

        /// <summary>
        /// Rebuilds the rows from the manager and reselects selectedAdms if it made it into the
        /// filtered list. The filter flags are read fresh on each call.
        /// </summary>
        private void admsState_HandlerADMSMessage(ADMSConfig selectedAdms) {
            FormsUtil.LayoutListViewColumns(listViewDMS);
            DMSManager.Get().ResetADMSItems();
            listViewDMS.Items.Clear();

            //Filter items out before adding them
            List<ADMSConfig> admsList = null;
            // With _projectsOnly set, _allowWorkingOffline is not consulted.
            if (this._projectsOnly) {
                admsList = DMSManager.Get().ADMSConfigsFilteredNoProjects;
            } else {
                admsList = this._allowWorkingOffline ? DMSManager.Get().ADMSConfigsFiltered : DMSManager.Get().ADMSConfigsFilteredNoWorkingOffline;
            }
            listViewDMS.Items.AddRange(admsList.ToArray());

            listViewDMS.Items.Add(_admsItemWinFile);

            // A config just added through the Add button may be filtered out; in that case the
            // disk row is selected instead.
            if (selectedAdms != null && listViewDMS.Items.Contains(selectedAdms)) {
                selectedAdms.Selected = true;
                listViewDMS.EnsureVisible(selectedAdms.Index);
            } else {
                // Count is at least 1 here because the disk row was just added.
                listViewDMS.Items[listViewDMS.Items.Count - 1].Selected = true;
            }

            UpdateSelection();
        }

        private void dialogSelectDMS_FormClosing(object sender, FormClosingEventArgs e) {
            listViewDMS.Items.Clear();
            // Removing the handler stops manager updates from reaching a closed dialog. Removal
            // with a new delegate works because delegates compare equal by target and method.
            DMSManager.Get().OnDMSStateUpdate -= new HandlerADMS(admsState_HandlerADMSMessage);
        }

        /// <summary>
        /// Manager notifications can come from another thread, so the call is reposted through the
        /// invoker. Button state is refreshed only once the window handle exists.
        /// </summary>
        void admsState_HandlerADMSMessage( ADMS admsItem ) {
            if (Redline.Core.GetInvoker().InvokeRequired) {
                Redline.Core.GetInvoker().BeginInvoke(new HandlerADMS(admsState_HandlerADMSMessage), new object[] { admsItem });
                return;
            }
            if (IsHandleCreated) {
                UpdateSelection();
            }
        }
        
        /// <summary>
        /// Closes with OK for any single ADMSConfig row not in error, as the OK button does.
        /// </summary>
        private void listViewDMS_DoubleClick(object sender, EventArgs e) {
            if (listViewDMS.SelectedItems.Count == 1) {
                _admsItem = listViewDMS.SelectedItems[0] as ADMSConfig;
                if (_admsItem != null && _admsItem.DMSState != DMSState.error) {
                    DialogResult = DialogResult.OK;
                }
            }
        }

        private void listViewDMS_SelectedIndexChanged(object sender, EventArgs e) {
            UpdateSelection();
        }

        private void buttonDMSLogin_Click(object sender, EventArgs e) {
            if (listViewDMS.SelectedItems.Count == 1) {
                _admsItem = listViewDMS.SelectedItems[0] as ADMSConfig;
                if (_admsItem != null) {
                    // These are the same states in which UpdateSelection enables the Login button.
                    if ((_admsItem.DMSState == DMSState.ready) || (_admsItem.DMSState == DMSState.loggedOut) || (_admsItem.DMSState == DMSState.error)) {
                        _admsItem.DMS.Login();
                    }
                }
            }
        }

        private void buttonDMSLogout_Click(object sender, EventArgs e) {
            if (listViewDMS.SelectedItems.Count == 1) {
                _admsItem = listViewDMS.SelectedItems[0] as ADMSConfig;
                _admsItem.DMS.Logout();
            }
        }

        /// <summary>
        /// Calls Refresh first so the state read below is current. Start or initializing disables
        /// both Login and Logout; error, ready or loggedOut allows only Login; loggedIn allows only
        /// Logout. OK is enabled for any ADMSConfig row except one in error, and is disabled when
        /// nothing is selected.
        /// </summary>
        private void UpdateSelection() {
            if (listViewDMS.SelectedItems != null && listViewDMS.SelectedItems.Count == 1) {
                _admsItem = listViewDMS.SelectedItems[0] as ADMSConfig;
                if (_admsItem != null) {
                    _admsItem.Refresh();
                    switch (_admsItem.DMSState) {
                        case DMSState.start:
                        case DMSState.initializing:
                            buttonDMSLogout.Enabled = false;
                            buttonDMSLogin.Enabled = false;
                            break;
                        case DMSState.error:
                        case DMSState.ready:
                        case DMSState.loggedOut:
                            buttonDMSLogin.Enabled = true;
                            buttonDMSLogout.Enabled = false;
                            break;
                        case DMSState.loggedIn:
                            buttonDMSLogout.Enabled = true;
                            buttonDMSLogin.Enabled = false;
                            break;
                    }
                    buttonOK.Enabled = !(_admsItem.DMSState == DMSState.error);
                }
                else {
                    buttonOK.Enabled = false;
                }
            }
            else {
                buttonDMSLogin.Enabled = false;
                buttonDMSLogout.Enabled = false;
                buttonOK.Enabled = false;
            }
        }

        private void buttonAdd_Click(object sender, EventArgs e) {
            using (Mirilix.Framework.Dialogs.DialogEditDMS dialogEditDMS = new Mirilix.Framework.Dialogs.DialogEditDMS()) {
                // The first argument is the current row count, which includes the disk row.
                dialogEditDMS.Add(listViewDMS.Items.Count, null, null);
                if (dialogEditDMS.ShowDialog() == DialogResult.OK) {
                    // The new config is registered with the manager before the rebuild, so it can
                    // appear in the filtered list and be selected.
                    Redline.Core.DMSManager.Add(dialogEditDMS.DMSItem);
                    admsState_HandlerADMSMessage(dialogEditDMS.DMSItem);
                }
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each SetChildIndex(..., 0) moves a control to the front of the z-order, so buttonAdd,
        /// set last, ends up frontmost.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogSelectDMS));
            this.listViewDMS = new System.Windows.Forms.ListView();
            this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderLocation = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderStatus = new System.Windows.Forms.ColumnHeader();
            this.buttonDMSLogout = new System.Windows.Forms.Button();
            this.buttonDMSLogin = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // listViewDMS
            // 
            resources.ApplyResources(this.listViewDMS, "listViewDMS");
            this.listViewDMS.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderType,
            this.columnHeaderLocation,
            this.columnHeaderStatus});
            this.listViewDMS.FullRowSelect = true;
            this.listViewDMS.HideSelection = false;
            this.listViewDMS.MultiSelect = false;
            this.listViewDMS.Name = "listViewDMS";
            this.listViewDMS.UseCompatibleStateImageBehavior = false;
            this.listViewDMS.View = System.Windows.Forms.View.Details;
            this.listViewDMS.SelectedIndexChanged += new System.EventHandler(this.listViewDMS_SelectedIndexChanged);
            this.listViewDMS.DoubleClick += new System.EventHandler(this.listViewDMS_DoubleClick);
            // 
            // columnHeaderType
            // 
            resources.ApplyResources(this.columnHeaderType, "columnHeaderType");
            // 
            // columnHeaderLocation
            // 
            resources.ApplyResources(this.columnHeaderLocation, "columnHeaderLocation");
            // 
            // columnHeaderStatus
            // 
            resources.ApplyResources(this.columnHeaderStatus, "columnHeaderStatus");
            // 
            // buttonDMSLogout
            // 
            resources.ApplyResources(this.buttonDMSLogout, "buttonDMSLogout");
            this.buttonDMSLogout.Name = "buttonDMSLogout";
            this.buttonDMSLogout.UseVisualStyleBackColor = true;
            this.buttonDMSLogout.Click += new System.EventHandler(this.buttonDMSLogout_Click);
            // 
            // buttonDMSLogin
            // 
            resources.ApplyResources(this.buttonDMSLogin, "buttonDMSLogin");
            this.buttonDMSLogin.Name = "buttonDMSLogin";
            this.buttonDMSLogin.UseVisualStyleBackColor = true;
            this.buttonDMSLogin.Click += new System.EventHandler(this.buttonDMSLogin_Click);
            // 
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // dialogSelectDMS
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.buttonDMSLogout);
            this.Controls.Add(this.buttonDMSLogin);
            this.Controls.Add(this.listViewDMS);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "DialogSelectDMS";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.dialogSelectDMS_FormClosing);
            this.Load += new System.EventHandler(this.dialogSelectDMS_Load);
            
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.listViewDMS, 0);
            this.Controls.SetChildIndex(this.buttonDMSLogin, 0);
            this.Controls.SetChildIndex(this.buttonDMSLogout, 0);
            this.Controls.SetChildIndex(this.buttonAdd, 0);
            this.ResumeLayout(false);

        }

        private ListView listViewDMS;
        private ColumnHeader columnHeaderType;
        private ColumnHeader columnHeaderLocation;
        private ColumnHeader columnHeaderStatus;
        private Button buttonDMSLogout;
        private Button buttonDMSLogin;
        private Button buttonAdd;
        private IContainer components;
    }
}
