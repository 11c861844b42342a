/*
 * Toolbar for PDF package tabs, split into two strips. The left strip holds the attachment actions
 * (home, zoom, open, save, add file or folder, new folder, remove), and the right strip holds the
 * profile, document-properties and security buttons. Each action handler takes the document
 * manager's active tab and, if it is a PDFPackageTab, forwards the call to that tab's
 * FileAttachmentViewer; otherwise the click does nothing. RefreshDisplay sets the security icon
 * from the document's password state and enables buttons from the current selection and comment
 * permission. SetRedline must run first, because it supplies m_DocumentManager.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Mirilix.Redline.Properties;
using Mirilix.Redline.Support.Preferences;
using Mirilix.Redline.View.DocumentTab.PackageTab;
using Mirilix.Redline.View.PackageView;
using Mirilix.Redline.Support;

using Mirilix.Utilities.Xml.Support;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;
using DradeZa;

namespace Mirilix.Redline.View.NavBar
{
    public partial class PDFPackageNavBar : ANavBar
    {
        #region Window GUI
        public PDFPackageNavBar()
        {
            InitializeComponent();

            // Renderers and overflow drop-down colors are set in code; OnColorUpdate repeats the
            // color steps after a theme change.
            toolStripModes.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
            toolStripModes.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
            toolStripNavigation.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
            toolStripNavigation.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;

            ColorUtil.UpdateSplitButton(toolStripSplitButtonSecurity);
            // Starts with the unlocked icon and tooltip until RefreshDisplay inspects a document.
            RefreshDisplaySecurityIcon(PDFNavBar.LockImageEnu.Unlock);
        }
        internal override void RefreshDisplay()
        {
            // m_DocumentManager comes from SetRedline, so calling this earlier dereferences null.
            PDFPackageTab oPackageTab = m_DocumentManager.ActiveViewManager.ActiveTab as PDFPackageTab;
            if (oPackageTab != null)
            {
                Document doc = oPackageTab.Document;
                // Icon mapping: a user password plus either an owner password or a remote document
                // gives Both; a user password alone gives Open; an owner password or remote
                // without a user password gives Owner; neither gives Unlock. For example, a remote
                // document with no passwords shows the Owner icon.
                if (doc.SecurityUserPasswordSet)
                {
                    if (doc.SecurityOwnerPasswordSet || doc.IsRemote)
                    {
                        RefreshDisplaySecurityIcon(PDFNavBar.LockImageEnu.Both);
                    }
                    else
                    {
                        RefreshDisplaySecurityIcon(PDFNavBar.LockImageEnu.Open);
                    }
                }
                else if (doc.SecurityOwnerPasswordSet || doc.IsRemote)
                {
                    RefreshDisplaySecurityIcon(PDFNavBar.LockImageEnu.Owner);
                }
                else
                {
                    RefreshDisplaySecurityIcon(PDFNavBar.LockImageEnu.Unlock);
                }

                List<FARow> oAllSelectedItems = oPackageTab.GetSelectedRows();
                // Example: with one folder row selected, both flags are true. Open is enabled,
                // Save stays disabled because no attachment is selected, and Remove depends on
                // CanComment.
                bool bIsSelected = oAllSelectedItems.Count > 0;
                bool bSingleFolderSelected = oAllSelectedItems.Count == 1 && oAllSelectedItems[0].IsPackageFolder;
                bool bCanAddOrEdit = doc.DocSecurityFlags.CanComment;

                bool bSelectedFileAttachment = false;
                if (oAllSelectedItems != null)
                {
                    foreach (FARow oSelectedItem in oAllSelectedItems)
                    {
                        // One attachment row anywhere in the selection is enough to set the flag.
                        if (oSelectedItem.IsFileAttachment)
                            bSelectedFileAttachment = true;
                    }
                }

                toolStripButtonAddFile.Enabled = bCanAddOrEdit;
                toolStripButtonAddFolder.Enabled = bCanAddOrEdit;
                toolStripButtonAddNewFolder.Enabled = bCanAddOrEdit;
                // Open accepts any attachment or exactly one folder. Two folders with no
                // attachment leave it disabled.
                toolStripButtonOpenFile.Enabled = bSelectedFileAttachment || bSingleFolderSelected;
                toolStripButtonSaveFileAs.Enabled = bSelectedFileAttachment;
                toolStripButtonRemoveFile.Enabled = bIsSelected && bCanAddOrEdit;
                // The zoom buttons follow the viewer's limits at the time of this refresh only.
                toolStripButtonSmallerPreview.Enabled = oPackageTab.FileAttachmentViewer.CanZoomOut();
                toolStripButtonLargerPreview.Enabled = oPackageTab.FileAttachmentViewer.CanZoomIn();
                // Returning here skips the disable-everything branch below.
                return;
            }
            // Without a package tab every action button is disabled, including the larger-preview
            // button.
            toolStripButtonAddFile.Enabled = false;
            toolStripButtonAddFolder.Enabled = false;
            toolStripButtonAddNewFolder.Enabled = false;
            toolStripButtonOpenFile.Enabled = false;
            toolStripButtonSaveFileAs.Enabled = false;
            toolStripButtonRemoveFile.Enabled = false;
            toolStripButtonSmallerPreview.Enabled = false;
            toolStripButtonLargerPreview.Enabled = false;
        }
        public override void UpdateSizes()
        {
            // Each panel takes its strip's preferred size, and the control's height follows the
            // left strip's preferred height.
            this.panelLeft.Width = this.toolStripModes.PreferredSize.Width;
            this.panelRight.Width = this.toolStripNavigation.PreferredSize.Width;

            this.panelLeft.Height = this.toolStripModes.PreferredSize.Height;
            this.panelRight.Height = this.toolStripNavigation.PreferredSize.Height;

            this.Height = this.toolStripModes.PreferredSize.Height;
        }
        private void PackageNavBar_Resize(System.Object sender, System.EventArgs e)
        {
            // The right strip gets its preferred width only when that is strictly narrower than
            // the control; otherwise it takes the full width.
            if (panelRight.Width != toolStripNavigation.PreferredSize.Width)
            {
                if (toolStripNavigation.PreferredSize.Width < this.Width)
                {
                    panelRight.Width = toolStripNavigation.PreferredSize.Width;
                }
                else
                {
                    panelRight.Width = Width;
                }
            }
            // If the panels overflow, the left panel gets the remaining width but never less than
            // 16 px. Otherwise it returns to its preferred width when that fits beside the right
            // panel. Example: with Width 300, right 120 and left 250, the left becomes max(180,
            // 16) = 180.
            if ((panelLeft.Width + panelRight.Width) > this.Width)
            {
                panelLeft.Width = Math.Max(Width - panelRight.Width, 16);
            }
            else if (panelLeft.Width != toolStripModes.PreferredSize.Width)
            {
                if ((toolStripModes.PreferredSize.Width + panelRight.Width) < this.Width)
                {
                    panelLeft.Width = toolStripModes.PreferredSize.Width;
                }
                else
                {
                    panelLeft.Width = Width - panelRight.Width;
                }
            }
            // Final trim so the two panels never exceed the width together. Example: with Width
            // 100 and a right preferred width of 120, the right becomes 100, the left becomes 16,
            // and then the right becomes 84.
            if ((panelRight.Width) > (Width - panelLeft.Width))
            {
                panelRight.Width = Width - panelLeft.Width;
            }
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The header fills the whole control, and the border line is drawn on its last pixel
            // row (Height - 1).
            Rectangle oHeaderRect = new Rectangle(0, 0, this.Width, this.Height);

            DrawingUtil.DrawHeader(e.Graphics, oHeaderRect);
            Pen oPen = new Pen(ColorUtil.BB_COLOR_TABLE.ToolStripBorder);
            e.Graphics.DrawLine(oPen, 0, oHeaderRect.Height - 1, oHeaderRect.Width, oHeaderRect.Height - 1);
            oPen.Dispose();
        }
        #endregion
        #region General Functions
        /// <summary>
        /// Hands the profiles split button to the base, so RefreshProfileDropDown and OnColorUpdate
        /// act on it.
        /// </summary>
        internal override ToolStripSplitButton ProfileButton
        {
            get { return toolStripSplitButtonProfiles; }
        }
        public override void SetRedline(Redline pRedline)
        {
            base.SetRedline(pRedline);
            // Must follow the base call, which stores the m_oRedline read here.
            m_DocumentManager = m_oRedline.DockContainer.DocumentManager;
        }
        internal void RefreshDisplaySecurityIcon(PDFNavBar.LockImageEnu teLockImage)
        {
            // Each of the four values sets an image and a tooltip ending in the Ctrl+L hint. Any
            // other value leaves the button as it was.
            switch (teLockImage)
            {
                case PDFNavBar.LockImageEnu.Unlock:
                    this.toolStripSplitButtonSecurity.Image = global::Mirilix.Redline.Properties.Resources.permiss2;
                    toolStripSplitButtonSecurity.ToolTipText = Resources.Security + " (Ctrl+L)";
                    break;
                case PDFNavBar.LockImageEnu.Open:
                    this.toolStripSplitButtonSecurity.Image = global::Mirilix.Redline.Properties.Resources.permiss1;
                    toolStripSplitButtonSecurity.ToolTipText = Resources.OpenPasswordSet + " (Ctrl+L)";
                    break;
                case PDFNavBar.LockImageEnu.Owner:
                    this.toolStripSplitButtonSecurity.Image = global::Mirilix.Redline.Properties.Resources.permiss3;
                    toolStripSplitButtonSecurity.ToolTipText = Resources.OwnerPasswordSet + " (Ctrl+L)";
                    break;
                case PDFNavBar.LockImageEnu.Both:
                    this.toolStripSplitButtonSecurity.Image = global::Mirilix.Redline.Properties.Resources.permiss4;
                    toolStripSplitButtonSecurity.ToolTipText = Resources.BothPasswordsSet + " (Ctrl+L)";
                    break;
            }
            return;
        }
        /// <summary>Handles OnColorUpdate component</summary>
        protected internal override void OnColorUpdate()
        {
            base.OnColorUpdate();
            toolStripModes.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
            toolStripNavigation.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
            ColorUtil.UpdateSplitButton(toolStripSplitButtonSecurity);

            // Only add file, add folder, both zoom buttons and home switch between the two icon
            // sets; open, save, new folder and remove keep the images set in InitializeComponent.
            this.toolStripButtonAddFile.Image = ColorUtil.USE_ALTERNATE_ICONS ? Mirilix.Redline.Properties.Resources.dam4 : Mirilix.Redline.Properties.Resources.add;
            this.toolStripButtonAddFolder.Image = ColorUtil.USE_ALTERNATE_ICONS ? Mirilix.Redline.Properties.Resources.in4 : Mirilix.Redline.Properties.Resources.rep;
            this.toolStripButtonSmallerPreview.Image = ColorUtil.USE_ALTERNATE_ICONS ? Mirilix.Redline.Properties.Resources.zoom2 : Mirilix.Redline.Properties.Resources.zoom0;
            this.toolStripButtonLargerPreview.Image = ColorUtil.USE_ALTERNATE_ICONS ? Mirilix.Redline.Properties.Resources.zoomIn1 : Mirilix.Redline.Properties.Resources.zoomIn0;
            this.toolStripButtonHome.Image = ColorUtil.USE_ALTERNATE_ICONS ? Mirilix.Redline.Properties.Resources.goHome1 : Mirilix.Redline.Properties.Resources.goHome0;
        }
        #endregion
        #region Class Variables
        private DocumentManager m_DocumentManager;
        #endregion
        #region Event Handler Class Implementation

        private void OpenChangePermissionsMenu(object sender, EventArgs a)
        {
            // Acts on Redline's ActiveDocument rather than on the package tab's Document.
            Dialogs.DialogChangeSecurity.ShowChangeSecurity(m_oRedline, m_oRedline.ActiveDocument); ;
        }

        #endregion
        #region Member Functions
        /// <summary>
        /// The first two menu entries come from InitializeComponent (document security and change
        /// permissions). Policy names go after them, behind a separator.
        /// </summary>
        internal void PopulateSecurityDropdown()
        {
            ToolStripSplitButton oSecuritySplitButton = toolStripSplitButtonSecurity;
            if (oSecuritySplitButton == null) { return; }
            List<String> m_slPolicyFilenames = m_oRedline.Document.DocSecurityPolicyNames;
            if (m_slPolicyFilenames.Count > 0 && String.IsNullOrEmpty(m_slPolicyFilenames[0]))
            {
                // A leading empty name is dropped from the list that DocSecurityPolicyNames
                // returned, before any counts are taken.
                m_slPolicyFilenames.RemoveAt(0);
            }
            // Keeps the two fixed entries, plus the separator when there are policies, and deletes
            // everything after them before re-adding the names. Example: the first call with 2
            // policies gives 2 + separator + 2 = 5 entries; a later call with none trims back to
            // 2.
            int nMenuItemCount = (m_slPolicyFilenames.Count > 0 ? 3 : 2);
            while (oSecuritySplitButton.DropDown.Items.Count > nMenuItemCount)
            {
                oSecuritySplitButton.DropDown.Items.RemoveAt(nMenuItemCount);
            }
            // The separator is added only when it is not already kept, so repeated calls never
            // stack separators.
            if (m_slPolicyFilenames.Count > 0 && oSecuritySplitButton.DropDown.Items.Count == 2)
            {
                oSecuritySplitButton.DropDown.Items.Add(new ToolStripSeparator());
            }
            foreach (String filename in m_slPolicyFilenames)
            {
                ToolStripMenuItem oMenuItem = new ToolStripMenuItem(filename);
                oMenuItem.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
                // All policy entries share the document's ChangeDocSecurity_Click handler, and the
                // menu text is the policy name.
                oMenuItem.Click += new EventHandler(m_oRedline.Document.ChangeDocSecurity_Click);
                oSecuritySplitButton.DropDownItems.Add(oMenuItem);
            }
        }
        private void profileButton_ButtonClick(object sender, EventArgs e)
        {
            // The face of the split button opens the profile dialog; its drop-down part is filled
            // by RefreshProfileDropDown.
            DoProfileClick();
        }
        private void toolStripButtonDocumentProperties_Click(object sender, EventArgs e)
        {
            m_oRedline.ShowDocumentProperties(Dialogs.DialogDocumentProperties.DialogDocumentPropertiesTab.general);
        }
        private void toolStripSplitButtonSecurity_ButtonClick(object sender, EventArgs e)
        {
            // The security button face and its document-security menu entry both open document
            // properties on the security tab.
            m_oRedline.ShowDocumentProperties(Dialogs.DialogDocumentProperties.DialogDocumentPropertiesTab.security);
        }
        private void documentSecurityMenuItem_Click(object sender, EventArgs e)
        {
            m_oRedline.ShowDocumentProperties(Dialogs.DialogDocumentProperties.DialogDocumentPropertiesTab.security);
        }
        private void toolStripButtonOpenFile_Click(object sender, EventArgs e)
        {
            PDFPackageTab oPackageTab = m_DocumentManager.ActiveViewManager.ActiveTab as PDFPackageTab;
            if (oPackageTab != null)
            {
                oPackageTab.FileAttachmentViewer.OpenSelectedAttachments();
            }

        }
        private void toolStripButtonSaveFileAs_Click(object sender, EventArgs e)
        {
            PDFPackageTab oPackageTab = m_DocumentManager.ActiveViewManager.ActiveTab as PDFPackageTab;
            if (oPackageTab != null)
            {
                oPackageTab.FileAttachmentViewer.SaveSelectedAttachmentAs();
            }
        }

        private void toolStripButtonAddFile_Click(object sender, EventArgs e)
        {
            PDFPackageTab oPackageTab = m_DocumentManager.ActiveViewManager.ActiveTab as PDFPackageTab;
            if (oPackageTab != null)
            {
                // Passes an empty array rather than any paths.
                oPackageTab.FileAttachmentViewer.AddFiles(new string[0]);
            }
        }

        private void toolStripButtonAddFolder_Click(object sender, EventArgs e)
        {
            PDFPackageTab oPackageTab = m_DocumentManager.ActiveViewManager.ActiveTab as PDFPackageTab;
            if (oPackageTab != null)
            {
                oPackageTab.FileAttachmentViewer.AddExistingFolder();
            }
        }

        private void toolStripButtonAddNewFolder_Click(object sender, EventArgs e)
        {
            PDFPackageTab oPackageTab = m_DocumentManager.ActiveViewManager.ActiveTab as PDFPackageTab;
            if (oPackageTab != null)
            {
                oPackageTab.FileAttachmentViewer.CreateNewFolder();
            }
        }
        
        private void toolStripButtonRemoveFile_Click(object sender, EventArgs e)
        {
            PDFPackageTab oPackageTab = m_DocumentManager.ActiveViewManager.ActiveTab as PDFPackageTab;
            if (oPackageTab != null)
            {
                oPackageTab.FileAttachmentViewer.DeleteSelectedAttachments();
            }
        }

        private void toolStripButtonLargerFileAttachmentRenderer_Click(object sender, EventArgs e)
        {
            PDFPackageTab oPackageTab = m_DocumentManager.ActiveViewManager.ActiveTab as PDFPackageTab;
            if (oPackageTab != null)
            {
                // The larger-preview button zooms the viewer in and the smaller-preview button
                // zooms it out. Their enabled state is updated only when RefreshDisplay runs.
                oPackageTab.FileAttachmentViewer.ZoomIn();
            }
        }

        private void toolStripButtonSmallerFileAttachmentRenderer_Click(object sender, EventArgs e)
        {
            PDFPackageTab oPackageTab = m_DocumentManager.ActiveViewManager.ActiveTab as PDFPackageTab;
            if (oPackageTab != null)
            {
                oPackageTab.FileAttachmentViewer.ZoomOut();
            }
        }

        private void toolStripButtonHome_Click(object sender, EventArgs e)
        {
            PDFPackageTab oPackageTab = m_DocumentManager.ActiveViewManager.ActiveTab as PDFPackageTab;
            if (oPackageTab != null)
            {
                oPackageTab.FileAttachmentViewer.GoHome();
            }
        }

        #endregion
    }
}
