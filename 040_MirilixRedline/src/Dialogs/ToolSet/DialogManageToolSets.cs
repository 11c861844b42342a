/*
 * Shows the tool chest's tool set views in a checkable list and lets the user reorder, hide, add,
 * import, export, modify and remove them. Each action works on the DockTabToolChest fetched from
 * the core dock tabs, then LoadToolSetsList rebuilds the whole list from that tab's views instead
 * of editing rows in place. UpdateButtons decides which buttons are usable from the single
 * selected row. A row's check maps to its view's Hidden flag and is saved at once, while
 * m_bIgnoreValueChanged stops check events raised during a rebuild from reaching the views.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using DradeZa.Util;

using Mirilix.Redline.DockTabs;
using Mirilix.Redline.DockTabs.ToolChest;
using Mirilix.Redline.Dialogs.Preferences;
using Mirilix.Redline.Properties;

using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.Redline;
using Mirilix.Framework.Dialogs;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.ToolChest;

namespace Mirilix.Redline.Dialogs.ToolSet
{
    using Redline = Mirilix.Framework.Redline;

    // -------------------------------------------------------------------------
    /// <summary>
    /// Dialog for allowing users to manage tool sets.
    /// </summary>
    // -------------------------------------------------------------------------
    public class DialogManageToolSets : Dialog
    {
        #region Members

        /// <summary>
        /// True only while LoadToolSetsList is refilling the list; the ItemChecked handler returns
        /// early while it is set.
        /// </summary>
        private bool m_bIgnoreValueChanged;

        /// <summary>
        /// Used only to show the error when an added tool set path is already registered.
        /// </summary>
        private Mirilix.Windows.IShowMessage m_oMessageManager;

        private System.ComponentModel.IContainer components;
        private GroupBox groupBoxToolSets;
        private Button buttonToolchestExport;
        private Button buttonToolchestImport;
        private Button buttonToolchestModify;
        private Button buttonToolchestDelete;
        private Button buttonToolchestDown;
        private Button buttonToolchestUp;
        private Button buttonToolchestAdd;
        private ListViewDoubleClick listViewToolchest;
        private ColumnHeader columnHeaderToolchestName;
        private ColumnHeader columnHeaderToolchestPath;
        private OpenFileDialog openFileDialog;
        private SaveFileDialog saveFileDialog;

        #endregion // Members

        #region Constructors

        // ---------------------------------------------------------------------
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pRedline">
        /// Redline instance.
        /// </param>
        // ---------------------------------------------------------------------
        public DialogManageToolSets(Mirilix.Windows.IShowMessage pMessageManager)
        {
            InitializeComponent();

            m_oMessageManager = pMessageManager;

            // The list is filled before the form loads, while the ItemChecked handler is not yet
            // attached.
            LoadToolSetsList();
        }

        #endregion // Constructors

        #region Routines

        // ---------------------------------------------------------------------
        /// <summary>
        /// Get the DockTabToolchest instance.
        /// </summary>
        /// <returns>
        /// The DockTabToolChest instance, or null if there isn't one.
        /// </returns>
        // ---------------------------------------------------------------------
        private DockTabToolChest GetToolChestTab()
        {
            // Looks the tool chest up by its dock tab key; the as cast gives null when that entry
            // is not a DockTabToolChest.
            return Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest; 
        }

        // ---------------------------------------------------------------------
        /// <summary>
        /// Load the tool sets list.
        /// </summary>
        // ---------------------------------------------------------------------
        private void LoadToolSetsList()
        {
            try
            {
                // Set before clearing so that check changes raised while rows are rebuilt are not
                // written back to the views.
                m_bIgnoreValueChanged = true;
                // Clearing drops the selection, so after a rebuild no row is selected until a
                // caller selects one again.
                listViewToolchest.Items.Clear();

                DockTabToolChest oToolChestTab = GetToolChestTab();
                List<ToolChestView> oToolSets = oToolChestTab.ToolChestViews;

                foreach (ToolChestView oView in oToolSets)
                {
                    listViewToolchest.Items.Add(new ToolSetItem(oView));
                }

                // Runs inside the try so the buttons match the empty selection the rebuild leaves
                // behind.
                UpdateButtons();
            }
            finally
            {
                // Reset in finally so a failure while reading the views cannot leave check events
                // ignored for good.
                m_bIgnoreValueChanged = false;
            }
        }

        // ---------------------------------------------------------------------
        /// <summary>
        /// Update the buttons enabled state;
        /// </summary>
        // ---------------------------------------------------------------------
        private void UpdateButtons()
        {
            ToolSetItem oItem = null;

            if (listViewToolchest.SelectedItems != null && listViewToolchest.SelectedItems.Count > 0)
            {
                // MultiSelect is off, so the first selected item is the only one.
                oItem = listViewToolchest.SelectedItems[0] as ToolSetItem;
            }

            // These defaults apply only with no selection, and in that case bHasSelect already
            // disables Delete, Modify, Export and Down.
            bool bIsMyTools = true;
            bool bIsRecents = true;
            bool bHasSelect = (oItem != null);
            int nIndex = -1;

            if (bHasSelect)
            {
                nIndex = listViewToolchest.Items.IndexOf(oItem);

                // The Delete button stays off for My Tools and Recents views and Export stays off
                // for Recents, while Modify is open for every selected view.
                bIsMyTools = oItem.ToolChestView.IsMyToolsOrRecents;
                bIsRecents = oItem.ToolChestView.IsRecents;
            }

            buttonToolchestDelete.Enabled = bHasSelect && (!bIsMyTools);
            buttonToolchestModify.Enabled = bHasSelect;
            buttonToolchestExport.Enabled = bHasSelect && (!bIsRecents);

            // nIndex stays -1 without a selection, so Up is disabled then, and the first row can
            // never move up.
            buttonToolchestUp.Enabled = nIndex > 0;
            // Example with three rows: selecting row 2 enables Up (2 > 0) and disables Down (2 is
            // not below 2); with no selection nIndex is -1, which is below 2, but bHasSelect then
            // disables Down; with an empty list -1 is not below -1.
            buttonToolchestDown.Enabled = nIndex < listViewToolchest.Items.Count - 1 ? bHasSelect : false;
        }

        #endregion // Routines

        #region Events

        // ---------------------------------------------------------------------
        /// <summary>
        /// Event handler for when the user click "Up" event.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">Event arguments.</param>
        // ---------------------------------------------------------------------
        private void OnButtonUp(object sender, EventArgs e)
        {
            if (listViewToolchest.SelectedItems != null && listViewToolchest.SelectedItems.Count > 0)
            {
                ToolSetItem oItem = listViewToolchest.SelectedItems[0] as ToolSetItem;
                // The target row is worked out before the rebuild, because LoadToolSetsList
                // replaces every row and oItem no longer belongs to the list afterwards.
                int nIndex = oItem.Index - 1;

                if (nIndex >= 0)
                {
                    DockTabToolChest oToolChestTab = GetToolChestTab();
                    oToolChestTab.MoveUp(oItem.ToolChestView);

                    LoadToolSetsList();

                    // Reselecting the moved row raises SelectedIndexChanged, which refreshes the
                    // buttons for its new position; focus returns to the list so the Insert and
                    // Delete keys act on it.
                    listViewToolchest.Items[nIndex].Selected = true;
                    listViewToolchest.Focus();
                }
            }
        }

        // ---------------------------------------------------------------------
        /// <summary>
        /// Event handler for when the user click "Down" event.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">Event arguments.</param>
        // ---------------------------------------------------------------------
        private void OnButtonDown(object sender, EventArgs e)
        {
            if (listViewToolchest.SelectedItems != null && listViewToolchest.SelectedItems.Count > 0)
            {
                ToolSetItem oItem = listViewToolchest.SelectedItems[0] as ToolSetItem;
                // Same pattern as OnButtonUp, with the target one row lower and bounded by the row
                // count.
                int nIndex = oItem.Index + 1;

                if (nIndex < listViewToolchest.Items.Count)
                {
                    DockTabToolChest oToolChestTab = GetToolChestTab();
                    oToolChestTab.MoveDown(oItem.ToolChestView);

                    LoadToolSetsList();

                    listViewToolchest.Items[nIndex].Selected = true;
                    listViewToolchest.Focus();
                }
            }
        }

        // ---------------------------------------------------------------------
        /// <summary>
        /// Event handler for when the user click the "Delete" event.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">Event arguments.</param>
        // ---------------------------------------------------------------------
        private void OnButtonDelete(object sender, EventArgs e)
        {
            if (listViewToolchest.SelectedItems != null && listViewToolchest.SelectedItems.Count > 0)
            {
                ToolSetItem oItem = listViewToolchest.SelectedItems[0] as ToolSetItem;

                DockTabToolChest oToolChestTab = GetToolChestTab();
                // Also reached from the Delete key through OnListViewToolchestKeyDown.
                oToolChestTab.RemoveToolChestViewToolSet(oItem.ToolChestView);

                // The rebuild leaves no row selected, so the buttons fall back to their
                // no-selection state.
                LoadToolSetsList();
            }
        }

        // ---------------------------------------------------------------------
        /// <summary>
        /// Event handler for when the user changes the tool set selection.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">Event arguments.</param>
        // ---------------------------------------------------------------------
        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        // ---------------------------------------------------------------------
        /// <summary>
        /// Event handler for when the user clicks the "Import" button.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">Event arguments.</param>
        // ---------------------------------------------------------------------
        private void OnButtonImport(object sender, EventArgs e)
        {
            try
            {
                openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                openFileDialog.Filter = Resources.ToolSetFilter;

                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    string sFilePath = openFileDialog.FileName;
                    // Imported tool sets are copied into the preference location under their own
                    // file name, so a file picked from inside that folder already equals its
                    // destination.
                    string sDestinationFilePath = Path.Combine(PreferenceCan.PREFERENCE_LOCATION_PATH, Path.GetFileName(sFilePath));

                    DockTabToolChest oToolChest = GetToolChestTab();

                    // When the chosen file is the destination itself it is registered in place,
                    // since File.Copy cannot copy a file onto itself.
                    if (Win32Util.ComparePaths(sFilePath, sDestinationFilePath))
                    {
                        oToolChest.AddToolChestViewToolSet(false, sFilePath, false, false, false, false);
                        LoadToolSetsList();
                        return;
                    }

                    // An existing file with the same name needs confirmation; on Yes the view
                    // registered at that path is removed first, then the file is deleted.
                    if (File.Exists(sDestinationFilePath))
                    {
                        var oDialogQuestion = new DialogQuestion();
                        oDialogQuestion.SetupQuestion(Resources.ToolSetOverwriteQuestionTitle, Resources.ToolSetOverwriteQuestionText, DialogQuestion.DialogQuestionEnum.Yes_No);

                        if (oDialogQuestion.ShowDialog(this) == DialogResult.Yes)
                        {
                            ToolChestView oDestinationToolSet = oToolChest.FindToolChestViewByPath(sDestinationFilePath);

                            if (oDestinationToolSet != null)
                            {
                                oToolChest.RemoveToolChestViewToolSet(oDestinationToolSet);
                            }

                            File.Delete(sDestinationFilePath);
                        }
                    }

                    // Checked again instead of using else: after Yes the file is gone and the copy
                    // goes ahead, after No it still exists and the import ends without a message.
                    if (!File.Exists(sDestinationFilePath))
                    {
                        // File.Copy is called without overwrite, which is why an existing file had
                        // to be deleted first.
                        File.Copy(sFilePath, sDestinationFilePath);
                        oToolChest.AddToolChestViewToolSet(false, sDestinationFilePath, false, false, false, false);
                        LoadToolSetsList();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any file or tool chest failure in the steps above is reported with the import
                // failed text instead of escaping the handler.
                PDFUtil.Report.Err(ex, Resources.ToolSetImportFailed);
            }
        }

        // ---------------------------------------------------------------------
        /// <summary>
        /// Event handler for when the user clicks the "Export" button.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">Event arguments.</param>
        // ---------------------------------------------------------------------
        private void OnButtonExport(object sender, EventArgs e)
        {
            try
            {
                if (listViewToolchest.SelectedItems != null && listViewToolchest.SelectedItems.Count > 0)
                {
                    var oItem = listViewToolchest.SelectedItems[0] as ToolSetItem;
                    // Only ToolChestViewToolSet views carry a Dirty flag here; other views are
                    // exported as they are on disk.
                    var oToolSets = oItem.ToolChestView as ToolChestViewToolSet;

                    if (oToolSets != null && oToolSets.Dirty)
                    {
                        string sText = string.Format(Resources.ToolSetDirtySaveText, Path.GetFileName(oToolSets.FilePath));

                        var oMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, sText)
                        {
                            EnableCancel = true
                        };

                        // Cancel aborts the export; otherwise unsaved changes are written first so
                        // the copied file includes them.
                        if (oMessage.ShowDialog() == DialogResult.Cancel)
                        {
                            return;
                        }

                        oToolSets.SaveToFile(true, true);
                    }

                    saveFileDialog.Filter = Resources.ToolSetFilter;
                    // Suggests the desktop with the tool set's own file name.
                    saveFileDialog.FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), Path.GetFileName(oItem.ToolChestView.FilePath));

                    if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        string sSavePath = saveFileDialog.FileName;

                        if (File.Exists(sSavePath))
                        {
                            // Deleted first because File.Copy without overwrite throws when the
                            // target exists; the save dialog's overwrite prompt, when shown, is
                            // the only confirmation.
                            File.Delete(sSavePath);
                        }

                        // The copy source is FullPath, while the suggested name above came from
                        // FilePath.
                        File.Copy(oItem.ToolChestView.FullPath, sSavePath);
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, Resources.ToolSetExportFailed);
            }
        }

        // ---------------------------------------------------------------------
        /// <summary>
        /// Event handler for when the user clicks the "Add" button.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">Event arguments.</param>
        // ---------------------------------------------------------------------
        private void OnButtonAdd(object sender, EventArgs e)
        {
            try
            {
                string sDocumentPath = Mirilix.Windows.Revu.Application.ConfigurationPath;

                var oDialog = new DialogAddToolSet(sDocumentPath);

                if (oDialog.ShowDialog(this) == DialogResult.OK)
                {
                    DockTabToolChest oToolChestTab = GetToolChestTab();

                    // A new tool set first discards any file already at the chosen name, then is
                    // registered with its title and the inverse of the Display choice.
                    if (oDialog.New)
                    {
                        if (File.Exists(oDialog.FileName))
                        {
                            File.Delete(oDialog.FileName);
                        }

                        oToolChestTab.AddToolChestViewToolSet(oDialog.Title, !oDialog.Display, oDialog.FileName, false);
                    }
                    else
                    {
                        // An existing file is rejected when a view with the same full path is
                        // already registered; the early return skips the rebuild.
                        ToolChestView oView = oToolChestTab.FindToolChestViewByPath(oDialog.FullPath);

                        if (oView != null)
                        {
                            m_oMessageManager.DoErrorMessage(Resources.ToolSetAlreadyAdded);
                            return;
                        }

                        // Like the new branch, this passes the inverse of the dialog's Display
                        // choice.
                        oToolChestTab.AddToolChestViewToolSet(!oDialog.Display, oDialog.FileName, false, false, false, false);
                    }

                    LoadToolSetsList();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, Resources.ToolSetAddFailed);
            }
        }

        // ---------------------------------------------------------------------
        /// <summary>
        /// Event handler for when the user clicks the "Modify" button.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">Event arguments.</param>
        // ---------------------------------------------------------------------
        private void OnButtonModify(object sender, EventArgs e)
        {
            try
            {
                if (listViewToolchest.SelectedItems != null && listViewToolchest.SelectedItems.Count > 0)
                {
                    string sDocumentPath = Mirilix.Windows.Revu.Application.ConfigurationPath;

                    var oItem = listViewToolchest.SelectedItems[0] as ToolSetItem;
                    // The selected row is handed to the dialog; on OK the tool chest set file is
                    // saved and the list rebuilt to show the result.
                    var oDialog = new DialogModifyToolSet2(sDocumentPath, oItem);

                    if (oDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        DockTabToolChest oToolChestTab = GetToolChestTab();

                        oToolChestTab.SaveToolChestSetFile();
                        LoadToolSetsList();
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, Resources.ToolSetAddFailed);
            }
        }

        // ---------------------------------------------------------------------
        /// <summary>
        /// Event handler for when the tool set is double clicked.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">Event arguments.</param>
        // ---------------------------------------------------------------------
        private void OnListViewToolchestDoubleClick(object sender, EventArgs e)
        {
            // DoubleClickDoesCheck is off in InitializeComponent, so a double click opens Modify
            // without toggling the row's check.
            OnButtonModify(sender, e);
        }

        // ---------------------------------------------------------------------
        /// <summary>
        /// Event handler for when the user types on the keyboard.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">Event arguments.</param>
        // ---------------------------------------------------------------------
        private void OnListViewToolchestKeyDown(object sender, KeyEventArgs e)
        {
            // Insert and Delete mirror the Add and Delete buttons; null event arguments are passed
            // because neither handler reads them.
            switch (e.KeyCode)
            {
                case Keys.Insert:
                    OnButtonAdd(sender, null);
                    break;

                case Keys.Delete:
                    OnButtonDelete(sender, null);
                    break;
            }
        }

        // ---------------------------------------------------------------------
        /// <summary>
        /// Event for when the dialog is shown.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">Event arguments.</param>
        // ---------------------------------------------------------------------
        private void DialogManageToolSets_Load(object sender, EventArgs e)
        {
            // We perform some layout before the item check changed is setup as the checks
            // will be set and cause events to be fired
            LayoutButtons();

            // Attached here and not in InitializeComponent, so the checks set while the
            // constructor filled the list never reach the handler.
            this.listViewToolchest.ItemChecked += listViewToolchest_ItemChecked;
        }

        // ---------------------------------------------------------------------
        /// <summary>
        /// Layout the buttons to the center of the tool sets list.
        /// </summary>
        // ---------------------------------------------------------------------
        private void LayoutButtons()
        {
            ListViewItem oTopItem = this.listViewToolchest.TopItem;

            // We want the top of the buttons to be aligned with the top of
            // list view (taking the header into account), so we take 24 pixels
            // off the top. This mimics the height of the header
            int nTop = 24;

            // Then we offset the button by the amount of the item in the list
            if (oTopItem != null)
            {
                nTop = oTopItem.Bounds.Top;
            }

            // Work out how much space between tool sets list view and the buttons group box
            int nSpace = listViewToolchest.Left;

            // We need to line up all the buttons with the same left X
            int nLeft = (nSpace - buttonToolchestUp.Width) / 2 + 1;
            // Example: a list at Left 40 and Top 20 with 24-pixel buttons and no top item gives
            // nLeft (40 - 24) / 2 + 1 = 9 and Up at (9, 44).
            int nY = listViewToolchest.Top + nTop;
            buttonToolchestUp.Location = new System.Drawing.Point(nLeft, nY);

            // The vertical gap between buttons reuses nLeft, so with the numbers above Down sits
            // at y 44 + 24 + 9 = 77 and Delete at 77 + 24 + 9 = 110.
            nY = nY + buttonToolchestUp.Height + nLeft;
            buttonToolchestDown.Location = new System.Drawing.Point(nLeft, nY);

            nY = nY + buttonToolchestDown.Height + nLeft;
            buttonToolchestDelete.Location = new System.Drawing.Point(nLeft, nY);
        }

        // ---------------------------------------------------------------------
        /// <summary>
        /// Event handler for when the tool set list item is checked.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">Event arguments.</param>
        // ---------------------------------------------------------------------
        private void listViewToolchest_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Skips check events raised by LoadToolSetsList so a rebuild does not rewrite the
            // views' Hidden flags.
            if (m_bIgnoreValueChanged)
            {
                return;
            }

            ToolSetItem oItem = e.Item as ToolSetItem;
            ToolChestView oView = oItem.ToolChestView;
            // A checked row means a visible tool set, so unchecking hides it.
            oView.Hidden = !oItem.Checked;

            // Save the tool chest now so that events posted by this item checked handler are
            // updatd right away.
            DockTabToolChest oToolChestTab = GetToolChestTab();
            oToolChestTab.SaveToolChestSetFile();
        }

        #endregion // Events

        // ---------------------------------------------------------------------
        /// <summary>
        /// Handle cleanup.
        /// </summary>
        /// <param name="disposing"></param>
        // ---------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on the explicit Dispose path, not from the
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// buttonOK and buttonCancel are not declared in this class and come from the Dialog base;
        /// the SetChildIndex calls at the end set their order among the form's controls.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogManageToolSets));
            this.groupBoxToolSets = new GroupBox();
            this.buttonToolchestExport = new Button();
            this.buttonToolchestImport = new Button();
            this.buttonToolchestModify = new Button();
            this.buttonToolchestDelete = new Button();
            this.buttonToolchestDown = new Button();
            this.buttonToolchestUp = new Button();
            this.buttonToolchestAdd = new Button();
            this.listViewToolchest = new ListViewDoubleClick();
            this.columnHeaderToolchestName = new ColumnHeader();
            this.columnHeaderToolchestPath = new ColumnHeader();
            this.openFileDialog = new OpenFileDialog();
            this.saveFileDialog = new SaveFileDialog();
            this.groupBoxToolSets.SuspendLayout();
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
            // groupBoxToolSets
            // 
            resources.ApplyResources(this.groupBoxToolSets, "groupBoxToolSets");
            this.groupBoxToolSets.Controls.Add(this.buttonToolchestExport);
            this.groupBoxToolSets.Controls.Add(this.buttonToolchestImport);
            this.groupBoxToolSets.Controls.Add(this.buttonToolchestModify);
            this.groupBoxToolSets.Controls.Add(this.buttonToolchestDelete);
            this.groupBoxToolSets.Controls.Add(this.buttonToolchestDown);
            this.groupBoxToolSets.Controls.Add(this.buttonToolchestUp);
            this.groupBoxToolSets.Controls.Add(this.buttonToolchestAdd);
            this.groupBoxToolSets.Controls.Add(this.listViewToolchest);
            this.groupBoxToolSets.Name = "groupBoxToolSets";
            this.groupBoxToolSets.TabStop = false;
            // 
            // buttonToolchestExport
            // 
            resources.ApplyResources(this.buttonToolchestExport, "buttonToolchestExport");
            this.buttonToolchestExport.Name = "buttonToolchestExport";
            this.buttonToolchestExport.UseVisualStyleBackColor = true;
            this.buttonToolchestExport.Click += new EventHandler(this.OnButtonExport);
            // 
            // buttonToolchestImport
            // 
            resources.ApplyResources(this.buttonToolchestImport, "buttonToolchestImport");
            this.buttonToolchestImport.Name = "buttonToolchestImport";
            this.buttonToolchestImport.UseVisualStyleBackColor = true;
            this.buttonToolchestImport.Click += new EventHandler(this.OnButtonImport);
            // 
            // buttonToolchestModify
            // 
            resources.ApplyResources(this.buttonToolchestModify, "buttonToolchestModify");
            this.buttonToolchestModify.Name = "buttonToolchestModify";
            this.buttonToolchestModify.UseVisualStyleBackColor = true;
            this.buttonToolchestModify.Click += new EventHandler(this.OnButtonModify);
            // 
            // buttonToolchestDelete
            // 
            resources.ApplyResources(this.buttonToolchestDelete, "buttonToolchestDelete");
            this.buttonToolchestDelete.Image = Resources.Delete;
            this.buttonToolchestDelete.Name = "buttonToolchestDelete";
            this.buttonToolchestDelete.UseVisualStyleBackColor = true;
            this.buttonToolchestDelete.Click += new EventHandler(this.OnButtonDelete);
            // 
            // buttonToolchestDown
            // 
            resources.ApplyResources(this.buttonToolchestDown, "buttonToolchestDown");
            this.buttonToolchestDown.Image = Resources.ArrowDown;
            this.buttonToolchestDown.Name = "buttonToolchestDown";
            this.buttonToolchestDown.UseVisualStyleBackColor = true;
            this.buttonToolchestDown.Click += new EventHandler(this.OnButtonDown);
            // 
            // buttonToolchestUp
            // 
            resources.ApplyResources(this.buttonToolchestUp, "buttonToolchestUp");
            this.buttonToolchestUp.Image = Resources.ArrowUp;
            this.buttonToolchestUp.Name = "buttonToolchestUp";
            this.buttonToolchestUp.UseVisualStyleBackColor = true;
            this.buttonToolchestUp.Click += new EventHandler(this.OnButtonUp);
            // 
            // buttonToolchestAdd
            // 
            resources.ApplyResources(this.buttonToolchestAdd, "buttonToolchestAdd");
            this.buttonToolchestAdd.Name = "buttonToolchestAdd";
            this.buttonToolchestAdd.UseVisualStyleBackColor = true;
            this.buttonToolchestAdd.Click += new EventHandler(this.OnButtonAdd);
            // 
            // listViewToolchest
            // 
            resources.ApplyResources(this.listViewToolchest, "listViewToolchest");
            this.listViewToolchest.CheckBoxes = true;
            this.listViewToolchest.Columns.AddRange(new ColumnHeader[] {
                this.columnHeaderToolchestName,
                this.columnHeaderToolchestPath});
            this.listViewToolchest.DoubleClickDoesCheck = false;
            this.listViewToolchest.FullRowSelect = true;
            this.listViewToolchest.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listViewToolchest.HideSelection = false;
            this.listViewToolchest.MultiSelect = false;
            this.listViewToolchest.Name = "listViewToolchest";
            this.listViewToolchest.UseCompatibleStateImageBehavior = false;
            this.listViewToolchest.View = System.Windows.Forms.View.Details;
            this.listViewToolchest.SelectedIndexChanged += new EventHandler(this.OnSelectedIndexChanged);
            this.listViewToolchest.DoubleClick += new EventHandler(this.OnListViewToolchestDoubleClick);
            this.listViewToolchest.KeyDown += new KeyEventHandler(this.OnListViewToolchestKeyDown);
            // 
            // columnHeaderToolchestName
            // 
            resources.ApplyResources(this.columnHeaderToolchestName, "columnHeaderToolchestName");
            // 
            // columnHeaderToolchestPath
            // 
            resources.ApplyResources(this.columnHeaderToolchestPath, "columnHeaderToolchestPath");
            // 
            // openFileDialog
            // 
            this.openFileDialog.RestoreDirectory = true;
            this.openFileDialog.SupportMultiDottedExtensions = true;
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.RestoreDirectory = true;
            this.saveFileDialog.SupportMultiDottedExtensions = true;
            // 
            // DialogManageToolSets
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxToolSets);
            this.Name = "DialogManageToolSets";
            this.Load += new EventHandler(this.DialogManageToolSets_Load);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.groupBoxToolSets, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.groupBoxToolSets.ResumeLayout(false);
            this.groupBoxToolSets.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
