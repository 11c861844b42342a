/*
 * Shows a dialog that lists the bookmark templates held by a BookmarkTemplateManager in a
 * checkable list view and lets the user add, edit, import, export, reorder, hide and delete them.
 * Each change is applied to the manager first. The list is then rebuilt from the manager by
 * LoadTemplates, so the rows follow the manager's order. RefreshDisplay turns the
 * selection-dependent buttons on or off. Double-click and the Insert and Delete keys reuse the
 * button handlers. Import and export copy template files between a user-chosen location and the
 * preference folder.
 */
using System;
using System.Windows.Forms;
using DradeZa.Util;
using Mirilix.Framework.Dialogs;
using Mirilix.Utilities.GUI;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.UI.WPF;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.Utilities.UI;
using Mirilix.Windows.Utilities.UI.Support;

namespace Mirilix.Windows.Bookmarks
{
    using Redline = Mirilix.Framework.Redline;

    public class DialogManageBookmarkTemplates : Mirilix.Framework.Dialogs.Dialog
    {
        // Private Fields

        private readonly BookmarkTemplateManager _templateManager;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBoxTemplates;
        private System.Windows.Forms.Button buttonExport;
        private System.Windows.Forms.Button buttonImport;
        /// <summary>
        /// Each row is a BookmarkTemplateItem, and a row's check state is the inverse of its
        /// template's Hidden flag.
        /// </summary>
        private ListViewDoubleClick listViewTemplates;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderPath;
        private System.Windows.Forms.Button buttonModify;
        private System.Windows.Forms.Button buttonDown;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Button buttonUp;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;

        // Public Constructors

        public DialogManageBookmarkTemplates(BookmarkTemplateManager pTemplateManager)
        {
            _templateManager = pTemplateManager;
            // InitializeComponent must run first because it creates listViewTemplates, which
            // LoadTemplates fills.
            InitializeComponent();
            LoadTemplates();
            // Nothing is selected yet, so this starts with Up, Down, Delete, Modify and Export
            // disabled.
            RefreshDisplay();
        }

        // Private Methods

        private void LoadTemplates()
        {
            // Clearing first makes repeated calls rebuild the list rather than append to it. It
            // also drops the selection, which the move handlers restore by index afterwards.
            listViewTemplates.Items.Clear();
            foreach (BookmarkTemplate template in _templateManager)
            {
                // Every template is loaded again on every rebuild, so a template whose file cannot
                // be read stays in the list but is not Loaded, which buttonModify_Click checks.
                template.Load();
                listViewTemplates.Items.Add(new BookmarkTemplateItem(template));
            }
        }

        /// <summary>
        /// Only the first selected row counts, since MultiSelect is off. Example: with 3 rows and
        /// row 2 selected, Up is enabled (2 &gt; 0) and Down is disabled (2 &lt; 2 is false).
        /// </summary>
        private void RefreshDisplay()
        {
            bool hasSelectedItem = (listViewTemplates.SelectedItems.Count > 0);
            BookmarkTemplateItem item = null;
            if (hasSelectedItem)
            {
                item = listViewTemplates.SelectedItems[0] as BookmarkTemplateItem;
            }
            buttonUp.Enabled = ((hasSelectedItem) && (item.Index > 0));
            buttonDown.Enabled = ((hasSelectedItem) && (item.Index < listViewTemplates.Items.Count - 1));
            buttonDelete.Enabled = (hasSelectedItem);
            buttonModify.Enabled = (hasSelectedItem);
            buttonExport.Enabled = (hasSelectedItem);
        }
        private void listViewTemplates_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshDisplay();
        }

        private void listViewTemplates_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            BookmarkTemplateItem item = e.Item as BookmarkTemplateItem;
            // A checked row means a visible template, so Hidden is set to the opposite of Checked.
            item.BookmarkTemplate.Hidden = !item.Checked;
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            try
            {
                DialogAddBookmarkTemplate dialog = new DialogAddBookmarkTemplate(Revu.Application.ConfigurationPath);

                if (dialog.ShowDialog(Handle) == true)
                {
                    // New means a fresh template file is created; otherwise an existing file is
                    // registered.
                    if (dialog.New)
                    {
                        // Need to delete existing file first
                        if (System.IO.File.Exists(dialog.FileName))
                        {
                            // Any stale file at the chosen name is removed before the template is
                            // created there.
                            System.IO.File.Delete(dialog.FileName);
                        }

                        BookmarkTemplate template = _templateManager.AddTemplate(dialog.TemplateTitle, dialog.FileName);

                        DialogEditBookmarkTemplate dialogCreate = new DialogEditBookmarkTemplate(template);
                        if (dialogCreate.ShowDialog(this) != DialogResult.OK)
                        {
                            // If the user cancels the editor, the just-added template is removed
                            // from the manager again, so no empty template is left behind.
                            _templateManager.Delete(template);
                        }
                    }
                    else
                    {
                        BookmarkTemplate template = _templateManager.FindTemplateByPath(dialog.FileName);
                        // Already loaded? Ignore
                        if (template != null)
                        {
                            Redline.Core.DoErrorMessage(Mirilix.Core.Localization.Properties.Resources.StrStructureAlreadyLoaded);
                            // A file already known to the manager is rejected with a message, and
                            // the list is not rebuilt.
                            return;
                        }

                        _templateManager.AddTemplate(dialog.FileName, false);
                    }

                    // After either branch the list is rebuilt and scrolled to its last row.
                    LoadTemplates();
                    if (listViewTemplates.Items.Count > 0)
                    {
                        listViewTemplates.EnsureVisible(listViewTemplates.Items.Count - 1);
                    }
                }
            }
            catch (System.Exception error)
            {
                // Any failure in the add flow is reported together with the exception.
                PDFUtil.Report.Err(error, Mirilix.Core.Localization.Properties.Resources.StrErrorAddingStructure);
            }
        }

        private void buttonModify_Click(object sender, EventArgs e)
        {
            if (listViewTemplates.SelectedItems.Count > 0)
            {
                BookmarkTemplateItem item = listViewTemplates.SelectedItems[0] as BookmarkTemplateItem;
                BookmarkTemplate template = item.BookmarkTemplate;

                // Templates whose file failed to load cannot be edited; the user sees a
                // file-not-found message instead.
                if (!template.Loaded)
                {
                    Redline.Core.DoErrorMessage(Mirilix.Core.Localization.Properties.Resources.StrErrorLoadingStructureFileNotFound);
                    return;
                }


                DialogEditBookmarkTemplate dialog = new DialogEditBookmarkTemplate(template);
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The list is rebuilt only when the editor returns OK.
                    LoadTemplates();
                }
            }
        }

        private void listViewTemplates_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // The handler ignores its arguments, so passing null is enough.
            buttonModify_Click(null, null);
        }

        private void buttonImport_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                openFileDialog.Filter = Mirilix.Core.Localization.Properties.Resources.StrFilterStructure;

                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    string newStructureFilename = openFileDialog.FileName;
                    // The destination is the preference folder joined with the chosen file's name,
                    // so two sources with the same file name map to the same destination.
                    string newStructureDestination = System.IO.Path.Combine(Mirilix.Windows.Utilities.Redline.PreferenceCan.PREFERENCE_LOCATION_PATH, System.IO.Path.GetFileName(newStructureFilename));
                    if (Win32Util.ComparePaths(newStructureFilename, newStructureDestination))
                    {
                        // Selected file is already in correct location, just need to load it into the manager
                        _templateManager.AddTemplate(newStructureFilename, true);
                        // A file already in the preference folder is only registered, not copied.
                        LoadTemplates();
                    }
                    else
                    {
                        // Does a file loaded from another path have the same name as this?
                        if (System.IO.File.Exists(newStructureDestination))
                        {
                            // Ask to overwrite
                            DialogQuestion dialog = new DialogQuestion();
                            dialog.SetupQuestion(Mirilix.Core.Localization.Properties.Resources.StrOverwriteStructure,
                                Mirilix.Core.Localization.Properties.Resources.StrStructureAlreadyExistsWouldYouLikeToOverwrite,
                                DialogQuestion.DialogQuestionEnum.YesNoCancel);

                            // Only Yes removes the existing template and its file. No or Cancel
                            // leaves the file in place, so the Exists check below skips the copy
                            // and nothing is imported.
                            if (dialog.ShowDialog(this) == DialogResult.Yes)
                            {
                                BookmarkTemplate template = _templateManager.FindTemplateByPath(newStructureDestination);
                                if (template != null)
                                {
                                    _templateManager.Delete(template);
                                }

                                System.IO.File.Delete(newStructureDestination);
                            }
                        }

                        if (!System.IO.File.Exists(newStructureDestination))
                        {
                            System.IO.File.Copy(newStructureFilename, newStructureDestination);
                            // The copy's attributes are reset to Normal, so for example a
                            // read-only source does not give a read-only template file.
                            System.IO.File.SetAttributes(newStructureDestination, System.IO.FileAttributes.Normal);

                            _templateManager.AddTemplate(newStructureDestination, true);
                            LoadTemplates();
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                // Any import failure shows the same generic message, and the exception itself is
                // not passed on.
                Redline.Core.DoErrorMessage(Mirilix.Core.Localization.Properties.Resources.StrErrorImportingStructure);
            }
        }

        private void buttonExport_Click(object sender, EventArgs e)
        {
            try
            {
                // The default save name is the template's file name, and the dialog opens on the
                // Desktop.
                if (listViewTemplates.SelectedItems != null && listViewTemplates.SelectedItems.Count > 0)
                {
                    BookmarkTemplateItem item = listViewTemplates.SelectedItems[0] as BookmarkTemplateItem;
                    BookmarkTemplate template = item.BookmarkTemplate;

                    saveFileDialog.Filter = Mirilix.Core.Localization.Properties.Resources.StrFilterStructure;
                    saveFileDialog.FileName = System.IO.Path.GetFileName(template.FilePath);
                    saveFileDialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);

                    if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        string filePathToSaveAs = saveFileDialog.FileName;
                        // The template file already is the chosen target, so there is nothing to copy.
                        if (Win32Util.ComparePaths(template.FullPath, filePathToSaveAs))
                        {
                            // If the chosen path is the template file itself, there is nothing to
                            // copy.
                            return;
                        }

                        if (System.IO.File.Exists(filePathToSaveAs))
                        {
                            // File.Copy without an overwrite flag throws when the target exists,
                            // so an existing target is deleted first.
                            System.IO.File.Delete(filePathToSaveAs);
                        }

                        System.IO.File.Copy(template.FullPath, filePathToSaveAs);
                    }
                }
            }
            catch (System.Exception error)
            {
                PDFUtil.Report.Err(error, Mirilix.Core.Localization.Properties.Resources.StrErrorExportingStructure);
            }
        }

        /// <summary>
        /// The new index is computed before LoadTemplates clears the rows. Example: row 3 selected
        /// gives newIndex 2; after MoveUp and the rebuild, row 2 is reselected and scrolled into
        /// view.
        /// </summary>
        private void buttonUp_Click(object sender, EventArgs e)
        {
            if (listViewTemplates.SelectedItems.Count > 0)
            {
                BookmarkTemplateItem item = listViewTemplates.SelectedItems[0] as BookmarkTemplateItem;
                int newIndex = (item.Index - 1);
                if (newIndex >= 0)
                {
                    _templateManager.MoveUp(item.BookmarkTemplate);
                    LoadTemplates();

                    listViewTemplates.Items[newIndex].Selected = true;
                    listViewTemplates.EnsureVisible(newIndex);

                    // Focus returns to the list so the selection stays visible and keyboard use
                    // can continue.
                    listViewTemplates.Focus();
                }
            }
        }

        /// <summary>
        /// Mirrors buttonUp_Click. Example: with 4 rows and row 3 selected, newIndex 4 is not below
        /// 4, so nothing moves.
        /// </summary>
        private void buttonDown_Click(object sender, EventArgs e)
        {
            if (listViewTemplates.SelectedItems.Count > 0)
            {
                BookmarkTemplateItem item = listViewTemplates.SelectedItems[0] as BookmarkTemplateItem;
                int newIndex = (item.Index + 1);
                if (newIndex < listViewTemplates.Items.Count)
                {
                    _templateManager.MoveDown(item.BookmarkTemplate);
                    LoadTemplates();

                    listViewTemplates.Items[newIndex].Selected = true;
                    listViewTemplates.EnsureVisible(newIndex);

                    listViewTemplates.Focus();
                }
            }
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (listViewTemplates.SelectedItems.Count > 0)
            {
                BookmarkTemplateItem item = listViewTemplates.SelectedItems[0] as BookmarkTemplateItem;

                // The template is removed from the manager, and only its row is removed from the
                // list, without a full rebuild.
                _templateManager.Delete(item.BookmarkTemplate);
                listViewTemplates.Items.Remove(item);
            }
        }

        private void listViewTemplates_KeyDown(object sender, KeyEventArgs e)
        {
            // Insert starts the add flow and Delete removes the selected template; the other keys
            // are ignored.
            switch (e.KeyCode)
            {
                case Keys.Insert:
                    buttonAdd_Click(sender, null);
                    break;
                case Keys.Delete:
                    buttonDelete_Click(sender, null);
                    break;
            }
        }


        private void DialogManageBookmarkTemplates_Load(object sender, EventArgs e)
        {
            // Layout runs at Load time, after the localized resources have set control sizes. It
            // stacks Up, Down and Delete beside the list and fits the columns.
            FormsUtil.LayoutVerticalButtons(listViewTemplates, new Button[] { buttonUp, buttonDown, buttonDelete });
            FormsUtil.LayoutListViewColumns(listViewTemplates);
        }

        // Dispose of any resources.

        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit dispose, not from the
            // finalizer path.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls, applies localized resources and wires the event handlers. The list
        /// is single-select, full-row, details view with checkboxes. DoubleClickDoesCheck is off,
        /// so a double-click opens the editor instead of toggling the check. buttonOK and
        /// buttonCancel come from the base Dialog, and the SetChildIndex calls fix their z-order
        /// relative to the group box.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogManageBookmarkTemplates));
            this.groupBoxTemplates = new System.Windows.Forms.GroupBox();
            this.buttonExport = new System.Windows.Forms.Button();
            this.buttonImport = new System.Windows.Forms.Button();
            this.listViewTemplates = new Mirilix.Utilities.GUI.ListViewDoubleClick();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPath = new System.Windows.Forms.ColumnHeader();
            this.buttonModify = new System.Windows.Forms.Button();
            this.buttonDown = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonUp = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.groupBoxTemplates.SuspendLayout();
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
            // groupBoxTemplates
            // 
            this.groupBoxTemplates.Controls.Add(this.buttonExport);
            this.groupBoxTemplates.Controls.Add(this.buttonImport);
            this.groupBoxTemplates.Controls.Add(this.listViewTemplates);
            this.groupBoxTemplates.Controls.Add(this.buttonModify);
            this.groupBoxTemplates.Controls.Add(this.buttonDown);
            this.groupBoxTemplates.Controls.Add(this.buttonDelete);
            this.groupBoxTemplates.Controls.Add(this.buttonUp);
            this.groupBoxTemplates.Controls.Add(this.buttonAdd);
            resources.ApplyResources(this.groupBoxTemplates, "groupBoxTemplates");
            this.groupBoxTemplates.Name = "groupBoxTemplates";
            this.groupBoxTemplates.TabStop = false;
            // 
            // buttonExport
            // 
            resources.ApplyResources(this.buttonExport, "buttonExport");
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.UseVisualStyleBackColor = true;
            this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
            // 
            // buttonImport
            // 
            resources.ApplyResources(this.buttonImport, "buttonImport");
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.UseVisualStyleBackColor = true;
            this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
            // 
            // listViewTemplates
            // 
            this.listViewTemplates.CheckBoxes = true;
            this.listViewTemplates.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderPath});
            this.listViewTemplates.DoubleClickDoesCheck = false;
            this.listViewTemplates.FullRowSelect = true;
            this.listViewTemplates.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewTemplates.HideSelection = false;
            resources.ApplyResources(this.listViewTemplates, "listViewTemplates");
            this.listViewTemplates.MultiSelect = false;
            this.listViewTemplates.Name = "listViewTemplates";
            this.listViewTemplates.UseCompatibleStateImageBehavior = false;
            this.listViewTemplates.View = System.Windows.Forms.View.Details;
            this.listViewTemplates.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listViewTemplates_ItemChecked);
            this.listViewTemplates.SelectedIndexChanged += new System.EventHandler(this.listViewTemplates_SelectedIndexChanged);
            this.listViewTemplates.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewTemplates_KeyDown);
            this.listViewTemplates.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listViewTemplates_MouseDoubleClick);
            // 
            // columnHeaderName
            // 
            resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
            // 
            // columnHeaderPath
            // 
            resources.ApplyResources(this.columnHeaderPath, "columnHeaderPath");
            // 
            // buttonModify
            // 
            resources.ApplyResources(this.buttonModify, "buttonModify");
            this.buttonModify.Name = "buttonModify";
            this.buttonModify.UseVisualStyleBackColor = true;
            this.buttonModify.Click += new System.EventHandler(this.buttonModify_Click);
            // 
            // buttonDown
            // 
            resources.ApplyResources(this.buttonDown, "buttonDown");
            this.buttonDown.Image = global::Mirilix.Windows.Bookmarks.Properties.Resources.down;
            this.buttonDown.Name = "buttonDown";
            this.buttonDown.UseVisualStyleBackColor = true;
            this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.Image = global::Mirilix.Windows.Bookmarks.Properties.Resources.delete;
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonUp
            // 
            resources.ApplyResources(this.buttonUp, "buttonUp");
            this.buttonUp.Image = global::Mirilix.Windows.Bookmarks.Properties.Resources.up;
            this.buttonUp.Name = "buttonUp";
            this.buttonUp.UseVisualStyleBackColor = true;
            this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
            // 
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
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
            // DialogManageBookmarkTemplates
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxTemplates);
            this.Name = "DialogManageBookmarkTemplates";
            this.Load += new System.EventHandler(this.DialogManageBookmarkTemplates_Load);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.groupBoxTemplates, 0);
            this.groupBoxTemplates.ResumeLayout(false);
            this.groupBoxTemplates.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
