/*
 * Lets the user edit a tool set's title, whether its file path is stored relative to the profile
 * folder, and the subject and contents of each tool's annotation. The constructor fills the grid
 * and checkbox from the tool set's view, and each grid row's Tag keeps its ToolChestItem so the
 * selection and cell handlers can reach the annotation behind it. Every change to the tool set is
 * guarded by AskForLock on the view. Cell edits are written to the annotation as they happen,
 * while the title and path are written only when OK is clicked.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Mirilix.Redline.DockTabs.ToolChest;
using Mirilix.Utilities;
using DradeZa.Annotations;
using Mirilix.Framework.Dialogs;
using Mirilix.Windows.Tabs.ToolChest;

namespace Mirilix.Redline.Dialogs.ToolSet
{
    using Redline = Mirilix.Framework.Redline;

    public partial class DialogModifyToolSet2 : Dialog
    {
        #region Private Field

        /// <summary>
        /// Base folder used to convert the tool set's file path between relative and full form.
        /// </summary>
        private string m_ProfilePath;
        private ToolSetItem m_ToolSetItem;

        #endregion

        #region Internal Constructor

        /// <summary>
        /// Both fields are set before OnInitUI runs because it reads m_ToolSetItem, and
        /// InitializeComponent must come first so the controls it fills exist.
        /// </summary>
        internal DialogModifyToolSet2(string pProfilePath, ToolSetItem pToolSetItem)
        {
            m_ProfilePath = pProfilePath;
            m_ToolSetItem = pToolSetItem;

            InitializeComponent();

            OnInitUI();
        }

        #endregion

        #region Private Methods

        private void OnInitUI()
        {
            ToolChestView lView = m_ToolSetItem.ToolChestView;
            String lTitle = lView.Title;
            bool lHiddenView = lView.Hidden;
            bool lMyToolsView = lView.IsMyToolsOrRecents;

            // For My Tools or Recents views the title is read-only and the relative-path box is
            // disabled and left unset, so OnClickOK never touches their path.
            textBoxTitle.ReadOnly = lMyToolsView;
            checkBoxRelativePath.Enabled = !lMyToolsView;

            textBoxTitle.Text = lTitle;
            if (!lMyToolsView)
            {
                bool lIsRelative = !Path.IsPathRooted(lView.FilePath);
                checkBoxRelativePath.Checked = lIsRelative;
            }

            // Grid rows are added only for a view that loaded successfully and is not hidden;
            // otherwise the grid stays empty and the whole tools group is disabled.
            if (lView.Status == ToolChestView.ToolSetLoadStatus.Success && !lHiddenView)
            {
                foreach (ToolChestRow lRow in lView.Rows)
                {
                    foreach (ToolChestItem lItem in lRow.Items)
                    {
                        var lAnnot = lItem.PrimaryAnnotation as AnnotationMarkup;
                        // Adds one grid row per item, taking items from every row of the view in
                        // order. The Tag set just below links the new row back to its item.
                        dataGridViewTools.Rows.Add(lAnnot.Subject, ReplaceString(lAnnot.Contents));

                        DataGridViewRow lRowView = dataGridViewTools.Rows[dataGridViewTools.RowCount - 1];
                        lRowView.Tag = lItem;
                    }
                }
            }
            else
            {
                groupBoxTools.Enabled = false;
            }
        }

        string ReplaceString(String a)
        {
            if (a != null)
            {
                // Carriage returns are shown as the two characters \r so the contents fit a
                // single-line grid cell, and backslashes are doubled. UndoReplaceString reverses
                // this when the cell is edited.
                return a.Replace("\\", "\\\\").Replace("\r", "\\r");
            }
            else
            {
                return null;
            }
        }

        string UndoReplaceString(String a)
        {
            if (a != null)
            {
                // Walks the text once: a backslash followed by 'r' becomes a carriage return and a
                // doubled backslash becomes one backslash, with both characters consumed. Any
                // other backslash is kept as typed. For example, the cell text A\rB\\C becomes A,
                // CR, B, a backslash, then C.
                System.Text.StringBuilder lBuilder = new System.Text.StringBuilder(a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    if (a[i] == '\\' && i + 1 < a.Length && (a[i + 1] == 'r' || a[i + 1] == '\\'))
                    {
                        lBuilder.Append(a[i + 1] == 'r' ? '\r' : '\\');
                        i++;
                    }
                    else
                    {
                        lBuilder.Append(a[i]);
                    }
                }
                return lBuilder.ToString();
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region Private Event Handler

        private void OnClickOK(object sender, EventArgs e)
        {
            ToolChestView lView = m_ToolSetItem.ToolChestView;

            // The title is changed and the view marked dirty only if it differs and the lock is
            // granted; otherwise the typed title is dropped.
            if (lView.Title != textBoxTitle.Text && lView.AskForLock())
            {
                lView.Title = textBoxTitle.Text;
                lView.SetDirty();
            }

            if (checkBoxRelativePath.Enabled)
            {
                bool lIsAbsolute = Path.IsPathRooted(lView.FilePath);
                // Equality here means the path's current form differs from the checkbox. A rooted
                // path with the box checked is made relative, and a relative path with the box
                // cleared is made full, both against m_ProfilePath.
                if (lIsAbsolute == checkBoxRelativePath.Checked)
                {
                    String lPath = lView.FilePath;
                    if (checkBoxRelativePath.Checked)
                    {
                        lPath = Win32Util.GetRelativePath(m_ProfilePath, lPath);
                    }
                    else
                    {
                        lPath = Win32Util.GetFullPath(m_ProfilePath, lPath);
                    }

                    lView.FilePath = lPath;
                }
            }

        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            if (dataGridViewTools.SelectedRows.Count > 0)
            {
                // MultiSelect is off, so only the first selected row counts. When nothing is
                // selected, the preview keeps its last item.
                ToolChestItem lItem = dataGridViewTools.SelectedRows[0].Tag as ToolChestItem;
                toolChestItemPreview.Item = lItem;
            }
        }

        private void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // A negative row index refers to the header row, which has no item.
            if (e.RowIndex < 0)
                return;

            DataGridViewRow lRow = dataGridViewTools.Rows[e.RowIndex];
            ToolChestItem lItem = lRow.Tag as ToolChestItem;
            AnnotationMarkup lAnnot = lItem.PrimaryAnnotation as AnnotationMarkup;
            bool lCanEdit = false;
            switch(e.ColumnIndex)
            {
                case 0:
                    {
                        String lNewValue = lRow.Cells[0].Value as String;
                        if (lNewValue != lAnnot.Subject)
                        {
                            if (m_ToolSetItem.ToolChestView.AskForLock())
                            {
                                lAnnot.Subject = lNewValue;
                                lCanEdit = true;
                            }
                            else
                            {
                                // Puts the old value back when the lock is refused. Setting Value
                                // raises this event again, but then the values are equal, so
                                // nothing more happens.
                                lRow.Cells[0].Value = lAnnot.Subject;
                            }
                        }
                    }
                    break;
                case 1:
                    {
                        // Contents are unescaped before comparing, so they match the annotation's
                        // raw text.
                        String lNewValue = UndoReplaceString(lRow.Cells[1].Value  as String);
                        if (lNewValue != lAnnot.Contents)
                        {
                            if (m_ToolSetItem.ToolChestView.AskForLock())
                            {
                                lAnnot.Contents = lNewValue;
                                lCanEdit = true;
                            }
                            else
                            {
                                lRow.Cells[1].Value = ReplaceString(lAnnot.Contents);
                            }
                        }
                    }
                    break;
            }

            if (lCanEdit)
            {
                // Runs only after an accepted change, and rebuilds the annotation before the
                // preview is redrawn.
                lAnnot.Edit();
                lAnnot.Rebuild();
                toolChestItemPreview.Refresh();
            }

        }

        private void OnLoad(object sender, EventArgs e)
        {
            // Sizes the title box to end at the checkbox's left margin. For example, with the
            // checkbox Left 300, both margins 3 and the box Left 80, the width is 214.
            textBoxTitle.Width = checkBoxRelativePath.Left - checkBoxRelativePath.Margin.Left - textBoxTitle.Margin.Right - textBoxTitle.Left;
        }

        #endregion
    }
}
