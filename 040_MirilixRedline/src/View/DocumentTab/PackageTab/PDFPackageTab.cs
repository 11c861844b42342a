namespace Mirilix.Redline.View.DocumentTab.PackageTab
{
    using System;
    using System.ComponentModel;
    using DradeZa;
    using DradeZa.Documents;
    using Mirilix.Redline.Properties;
    using System.IO;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using Mirilix.Redline.View.NavBar;

    /// <summary>Encapsulates the tab which holds a PDF package.</summary>
    public class PDFPackageTab : ADocumentTab
    {
        private IContainer components = null;

        /// <summary>The package panel that holds the package view.</summary>
        protected PDFPackagePanel m_oPDFPackagePanel;

        private Document m_oDoc;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public PDFPackageTab()
        {
            InitializeComponent();
            // The document stays null until SetDocument; members that read m_oDoc must not be
            // called before then.
            m_oDoc = null;
            m_oPDFPackagePanel = null;
        }


        /// <summary>
        /// Gets the document displayed on the tab.
        /// </summary>
        public Document Document { get { return m_oDoc; } }

        /// <summary>Processes the activation.</summary>
        internal override void ProcessActivation()
        {
            // The package view is added to the shared view manager only while this tab is active;
            // the switch and close handlers remove it again.
            this.m_oViewManager.AddPackage(this.PDFPackageView);
            this.m_oRedline.ActiveControl = this;
        }

        /// <summary>Sets the redline.</summary>
        /// <param name="pRedline">The redline.</param>
        public override void SetRedline(Redline pRedline)
        {
            base.SetRedline(pRedline);
            // Subscribes to events on the shared redline; Cleanup unsubscribes them, or the tab
            // would still receive events after it is gone.
            this.m_oRedline.OnBeforeDocumentTabSwitch += new Redline.DocumentTabHandler2(this.ADocumentTab_BeforeSwitch);
            this.m_oRedline.OnBeforeDocumentTabClose += new Redline.DocumentTabHandler(this.PDFPackageTab_BeforeClose);
            this.PDFPackageView.SetRedline(pRedline);
        }

        /// <summary>Prepares the object for cleanup.</summary>
        internal override void Cleanup()
        {
            base.Cleanup();
            this.m_oRedline.OnBeforeDocumentTabSwitch -= new Redline.DocumentTabHandler2(this.ADocumentTab_BeforeSwitch);
            this.m_oRedline.OnBeforeDocumentTabClose -= new Redline.DocumentTabHandler(this.PDFPackageTab_BeforeClose);
            this.UnsubscribeDocumentEvents();
        }

        private void ADocumentTab_BeforeSwitch(ADocumentTab pOldTab, ADocumentTab pNewTab)
        {
            // Removes the view only when leaving this tab for another tab in the same workspace.
            // On close, the close handler removes it.
            if (pOldTab == this            //it's the way-old tab
                && pNewTab != null         //we're not closing
                && pNewTab.GetViewManager() == this.m_oViewManager) //we're not switching workspaces
            {
                this.m_oViewManager.RemovePackage(this.PDFPackageView);
            }
        }

        private void PDFPackageTab_BeforeClose(ADocumentTab pTab)
        {
            //If this is the active document tab and we're closing the doc
            if (pTab == this && pTab == this.m_oViewManager.ActiveTab)
            {
                this.m_oViewManager.RemovePackage(this.PDFPackageView);
            }
        }

        /// <summary>
        /// Gets the message to be displayed on the tool tip. In most cases, this is 
        /// simply the file name, with a read only label added when the file is read only.
        /// </summary>
        /// <returns>The tooltip text as a string</returns>
        internal override string GetToolTipText()
        {
            string sDocName = m_oDoc.FileName;

            //add Read Only label if necessary
            string sReturnString = sDocName;
            // Files that do not exist on disk show only the name, with no read-only check.
            if (File.Exists(sDocName))
            {
                FileAttributes todd = File.GetAttributes(sDocName);
                if ((todd & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    sReturnString = sReturnString + " [" + Resources.ReadOnlyLabel() + "]";
                }
            }

            return sReturnString;
        }

        /// <summary>Gets the PDF package view.</summary>
        internal PDFPackagePanel PDFPackageView
        {
            get
            {
                if (m_oPDFPackagePanel == null)
                {
                    m_oPDFPackagePanel = new PDFPackagePanel(this);
                }
                return m_oPDFPackagePanel;
            }
        }

        /// <summary>Gets the selected files.</summary>
        internal List<FARow> SelectedItems
        {
            get { return this.PDFPackageView.SelectedItems; }
        }

        /// <summary>Gets the navbar that corresponds with this DocumentTab.</summary>
        internal override ANavBar NavBar
        {
            get { return this.m_oViewManager.WorkspaceControl.PDFPackageNavBar; }
        }


        /// <summary>Initializes the tab with the specified document.</summary>
        /// <param name="pDocument">The document.</param>
        internal void SetDocument(Document pDocument)
        {
            // The tab shows only the file name; the full path is shown in the tooltip.
            Text = Path.GetFileName(pDocument.FileName);
            m_oDoc = pDocument;
            UpdateToolTip();
            SubscribeDocumentEvents();
        }

        private void SubscribeDocumentEvents()
        {
            m_oDoc.OnDocDirty += new DocumentHandler(OnDocDirty);
            m_oDoc.OnDocDirtyUpdate += new DocumentHandlerBoolBool(OnDocDirtyUpdate);
            m_oDoc.OnDocSaved += new DocumentHandler(m_oDoc_OnDocSaved);
            // A document that is already dirty when it is attached shows the marker at once,
            // because no dirty event will report it.
            if (m_oDoc.IsDirty)
            {
                UpdateDirtyStatus(true, false);
            }
        }

        private void UnsubscribeDocumentEvents()
        {
            m_oDoc.OnDocDirty -= new DocumentHandler(OnDocDirty);
            m_oDoc.OnDocDirtyUpdate -= new DocumentHandlerBoolBool(OnDocDirtyUpdate);
            m_oDoc.OnDocSaved -= new DocumentHandler(m_oDoc_OnDocSaved);
        }

        private void m_oDoc_OnDocSaved(Document doc)
        {
            UpdateDirtyStatus(false, false);
        }

        private void OnDocDirtyUpdate(Document doc, bool bIsDirty, bool pUpdateTooltip)
        {
            if (this.InvokeRequired)
            {
                // Invoke waits here so the caller sees the update finished. OnDocDirty only posts
                // its update with BeginInvoke.
                this.Invoke(new Redline.RedlineHandlerBoolBool(UpdateDirtyStatus), new object[] { bIsDirty, pUpdateTooltip });
            }
            else
            {
                UpdateDirtyStatus(bIsDirty, pUpdateTooltip);
            }
        }


        private void OnDocDirty(Document doc)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Redline.RedlineHandlerBoolBool(UpdateDirtyStatus), new object[] { true, false });
            }
            else
            {
                UpdateDirtyStatus(true, false);
            }
        }

        internal void UpdateDirtyStatus(bool bIsDirty, bool pUpdateTooltip)
        {
            if (bIsDirty)
            {
                //check if the tab text already contains an *
                if (!pUpdateTooltip && this.Text.EndsWith("*"))
                {
                    //it does, which means that this must be the 2nd time around
                    return;
                }

                this.Text = Path.GetFileName(m_oDoc.FileName) + "*";
            }
            else
            {
                // A save of a document that is already clean does nothing, unless a tooltip update
                // is requested.
                if (!pUpdateTooltip && !Text.EndsWith("*"))
                {
                    //the text does not already contain an astriks
                    return;
                }

                this.Text = Path.GetFileName(m_oDoc.FileName);
            }

            if (pUpdateTooltip)
            {
                UpdateToolTip();
            }

            // The view manager can be unset before the tab is attached, so the redraw is skipped
            // then.
            if (this.m_oViewManager != null)
            {
                this.m_oViewManager.Redraw();
            }
        }

        internal override void DoFocus()
        {
            // Assumes the panel has already been created through PDFPackageView.
            m_oPDFPackagePanel.Focus();
        }

        /// <summary>Refreshes the PDF package view contained on this tab.</summary>
        public override void Refresh()
        {
            base.Refresh();
            // Checks the field, not PDFPackageView, so a refresh never creates the panel.
            if (m_oPDFPackagePanel != null)
            {
                m_oPDFPackagePanel.Refresh();
            }
        }
    }
}
