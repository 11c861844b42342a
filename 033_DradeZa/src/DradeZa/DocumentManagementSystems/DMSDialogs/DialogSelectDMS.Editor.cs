/*
 * Shows a modal list of document management systems taken from ADMS, followed by one local "from
 * disk" entry, and lets the user log in to or out of the selected one before accepting it. The two
 * static entry points open the dialog and turn its outcome into OK with the chosen item, Retry
 * when the local entry was accepted, or Cancel. The constructor subscribes to the static ADMS
 * state event and the FormClosing handler unsubscribes it, so state changes reported while the
 * dialog is open re-run the button update on the UI thread.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Mirilix;
using Mirilix.Framework.Redline;
using Mirilix.Framework.Redline.Forms;
using Mirilix.Framework.Redline.Forms.SimpleDoc;
using Mirilix.Framework.Redline.Queue;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Wizards;
using Mirilix.Framework.Services;
using Mirilix.Graphics;
using Mirilix.Utilities;
using Mirilix.Utilities.Date;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.Command;
using Mirilix.Utilities.IO;
using Mirilix.Utilities.Licensing;
using Mirilix.Utilities.Prespective;
using Mirilix.Utilities.Prespective.Graphics;
using Mirilix.Utilities.Prespective.Graphics.Shapes;
using Mirilix.Utilities.Prespective.Graphics.Shapes.Annotations;
using Mirilix.Utilities.Prespective.Graphics.Shapes.Annotations.Tools;
using Mirilix.Utilities.Prespective.Graphics.QuickTools;
using Mirilix.Utilities.Prespective.Graphics.Tools;
using Mirilix.GraphicsEngine.Pdf.Adapter;
using Mirilix.GraphicsEngine.Pdf;
using Mirilix.Framework.Redline.Forms.Search;

namespace DradeZa.DocumentManagementSystems.DMSDialogs {
    /// <summary>
    /// Dialog to select a document management system
    /// </summary>
    public partial class DialogSelectDMS : Mirilix.Framework.Dialogs.Dialog {

        /// <summary>
        /// Item last picked by selection, double-click or a login/logout click; after OK it is the
        /// result read by the static entry points.
        /// </summary>
        private ADMSItem aDMSItem;
        /// <summary>
        /// Owned local entry, compared by reference against aDMSItem to tell the caller to fall
        /// back to the ordinary file dialog.
        /// </summary>
        private ADMSItem aDMSItemLocal;

        /// <summary>
        /// Default implementation
        /// </summary>
        public DialogSelectDMS() {
            this.aDMSItem = null;
            // Id -1 and DMSType.None mark the entry that is not a remote system; it is refreshed
            // before the controls exist.
            this.aDMSItemLocal = new ADMSItem(-1, ADMSItem.DMSType.None, false);
            this.aDMSItemLocal.Site = Mirilix.Properties.Resources.StrFromDisk;
            this.aDMSItemLocal.Refresh();
            this.InitializeComponentDMS();
            // The static event holds a reference to this dialog until DialogSelectDMS_FormClosing
            // removes the handler.
            ADMS.OnADMSStateUpdate += new HandlerADMS(this.ADMSStateUpdate);
        }

        /// <summary>
        /// Open a dialog to select a File source
        /// </summary>
        /// <param name="pOwner">owner dialog</param>
        /// <param name="pDMSItem"></param>
        /// <returns>dialog result</returns>
        public static DialogResult OpenFileSelect(IWin32Window pOwner, out ADMSItem pDMSItem) {
            pDMSItem = null;
            using (DialogSelectDMS dlg = new DialogSelectDMS()) {
            dlg.Text = Mirilix.Properties.Resources.StrSelectDMSToOpenFileFrom;
            if (dlg.ShowDialog(pOwner) == DialogResult.OK) {
                // Reference comparison: picking the local entry yields Retry and leaves pDMSItem
                // null.
                if (dlg.aDMSItem != dlg.aDMSItemLocal) {
                    pDMSItem = dlg.aDMSItem;
                    return DialogResult.OK; // Fine
                } else {
                    return DialogResult.Retry; // User likes to select local File dlg
                }
            } else {
                return DialogResult.Cancel; // Give up
            }
            }
        }

        /// <summary>
        /// Save As Dialog
        /// </summary>
        /// <param name="pOwner">owner dialog</param>
        /// <param name="pDMSItem"></param>
        /// <returns>dialog result</returns>
        public static DialogResult SaveAsSelect(IWin32Window pOwner, out ADMSItem pDMSItem) {
            pDMSItem = null;
            using (DialogSelectDMS dlg = new DialogSelectDMS()) {
            dlg.Text = Mirilix.Properties.Resources.StrSelectDMSToSaveFileTo;
            if (dlg.ShowDialog(pOwner) == DialogResult.OK) {
                // Same mapping as OpenFileSelect: a remote item gives OK, the local entry gives
                // Retry, anything else gives Cancel.
                if (dlg.aDMSItem != dlg.aDMSItemLocal) {
                    pDMSItem = dlg.aDMSItem;
                    return DialogResult.OK; // Fine
                } else {
                    return DialogResult.Retry; // User likes to select local File dlg
                }
            } else {
                return DialogResult.Cancel; // Give up
            }
            }
        }

        /// <summary>
        /// Handle the dialog load event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event args</param>
        private void DialogSelectDMS_Load(object sender, EventArgs e) {
            FormsUtil.LayoutListViewColumns(this.listViewDMSBase);
            // The list is reset before each fill, then the filtered items are added and the local
            // entry always goes last.
            ADMS.ResetADMSItems();
            this.listViewDMSBase.Items.AddRange(ADMS.ADMSItemsFiltered.ToArray());
            this.listViewDMSBase.Items.Add(aDMSItemLocal);

            // The last row is the local entry, so pressing OK straight away returns Retry.
            this.listViewDMSBase.Items[this.listViewDMSBase.Items.Count - 1].Selected = true;

            // Sets the button states for the initial selection, since selecting in code before
            // this point may not have run the handler with everything in place.
            DialogSelectDMS_Update();
        }

        /// <summary>
        /// Handle the dialog closing event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event args</param>
        private void DialogSelectDMS_FormClosing(object sender, FormClosingEventArgs e) {
            // A ListViewItem can sit in only one ListView at a time; clearing detaches the shared
            // ADMS items so a later dialog can add them again.
            this.listViewDMSBase.Items.Clear();
            // A new delegate with the same target and method still matches, so the subscription
            // from the constructor is removed.
            ADMS.OnADMSStateUpdate -= new HandlerADMS(this.ADMSStateUpdate);
        }

        private void ADMSStateUpdate(ADMS sender) {
            // The event can be raised off the UI thread; the call is reposted through the
            // application's parent control rather than this form.
            if (Mirilix.Framework.Redline.Core.ParentControl.InvokeRequired) {
                Mirilix.Framework.Redline.Core.ParentControl.BeginInvoke(new HandlerADMS(this.ADMSStateUpdate), new object[] { sender });
            } else {
                // Skips updates that arrive before the window exists or after it is gone, when the
                // controls must not be touched.
                if (this.IsHandleCreated == true) {
                    DialogSelectDMS_Update();
                }
            }
        }

        private void listViewDMSBase_DoubleClick(object sender, EventArgs e) {
            if (listViewDMSBase.SelectedItems.Count == 1) {
                aDMSItem = this.listViewDMSBase.SelectedItems[0] as ADMSItem;
                // Items in the error state cannot be accepted by double-click, matching the
                // disabled OK button.
                if (aDMSItem != null && aDMSItem.DMSState != ADMSState.error) {
                    // Setting DialogResult on a modal form closes it.
                    DialogResult = DialogResult.OK;
                }
            }
        }

        private void listViewDMS_SelectedIndexChanged(object sender, EventArgs e) {
            this.DialogSelectDMS_Update();
        }

        private void buttonDMSLogin_Click(object sender, EventArgs e) {
            if (listViewDMSBase.SelectedItems.Count == 1) {
                aDMSItem = this.listViewDMSBase.SelectedItems[0] as ADMSItem;
                if (aDMSItem != null) {
                    // Login is attempted only from these states; the resulting state change comes
                    // back through ADMSStateUpdate, which refreshes the buttons.
                    if (aDMSItem.DMSState == ADMSState.ready
                        || aDMSItem.DMSState == ADMSState.loggedOut
                        || aDMSItem.DMSState == ADMSState.error) {
                        aDMSItem.DMS.Login();
                    }
                }
            }
        }

        private void buttonDMSLogout_Click(object sender, EventArgs e) {
            if (listViewDMSBase.SelectedItems.Count == 1) {
                aDMSItem = this.listViewDMSBase.SelectedItems[0] as ADMSItem;
                // No state check here; DialogSelectDMS_Update enables this button only for the
                // loggedIn state.
                aDMSItem.DMS.Logout();
            }
        }

        private void DialogSelectDMS_Update() {
            if (this.listViewDMSBase.SelectedItems != null
                && this.listViewDMSBase.SelectedItems.Count == 1) {
                aDMSItem = this.listViewDMSBase.SelectedItems[0] as ADMSItem;
                if (aDMSItem != null) {
                    // Refresh runs before reading DMSState so the buttons reflect the current
                    // state.
                    aDMSItem.Refresh();

                    // States not listed leave both buttons as they were. Example: loggedIn gives
                    // Logout on, Login off, and OK on.
                    switch (aDMSItem.DMSState) {
                        case ADMSState.start:
                        case ADMSState.initializing:
                            this.buttonDMSLogout.Enabled = false;
                            this.buttonDMSLogin.Enabled = false;
                            break;
                        case ADMSState.ready:
                        case ADMSState.loggedOut:
                        case ADMSState.error:
                            this.buttonDMSLogin.Enabled = true;
                            this.buttonDMSLogout.Enabled = false;
                            break;
                        case ADMSState.loggedIn:
                            this.buttonDMSLogout.Enabled = true;
                            this.buttonDMSLogin.Enabled = false;
                            break;
                    }

                    buttonOK.Enabled = aDMSItem.DMSState != ADMSState.error;
                } else {
                    // A selected row that is not an ADMSItem cannot be accepted.
                    buttonOK.Enabled = false;
                }
            } else {
                this.buttonDMSLogin.Enabled = false;
                this.buttonDMSLogout.Enabled = false;
                buttonOK.Enabled = false;
            }
        }

    }
}
