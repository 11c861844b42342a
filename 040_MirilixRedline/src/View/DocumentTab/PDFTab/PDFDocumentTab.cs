/*
 * A document tab for one open PDF, holding a PDFTabInfo that ties the tab to its Document and to
 * the view state used here: current page, scale and rotation. Initialize must run before the other
 * members, because the info is null after construction and most members dereference it.
 * RegisterPublishers and UnregisterPublishers subscribe and unsubscribe the document's dirty and
 * saved events as a pair. SyncDocumentPageInfo and Cleanup depend on that pairing. The caption
 * marks unsaved changes with a trailing "*", and OnDocDirtyUpdate keeps it and the tooltip
 * current. The annotation helpers map geometry into the tab's scale and rotation.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.ComponentModel;

using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Controls.DocTabStrip.DragDrop;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.TextData;
using DradeZa.Managers;
using Mirilix.Redline.View.NavBar;

namespace Mirilix.Redline.View.DocumentTab.PDFTab
{
    /// <summary>
    /// Represents a document (PDF file) tab
    /// </summary>
    public class PDFDocumentTab : ADocumentTab //Available to SDK Clients
    {
        private IContainer components;
        /* Properties */
        private PDFTabInfo m_PDFTabInfo;
        
        /* Constructors */
        /// <summary>
        /// Constructor for the PDFDocumentTab.
        /// </summary>
        public PDFDocumentTab() //Available to SDK Clients
        {
            InitializeComponent();

            // Stays null until one of the Initialize overloads runs.
            m_PDFTabInfo = null;
        }

        public Document Document
        {
            //Available to SDK Clients
            get { return m_PDFTabInfo.Document; }
        }

        internal PDFTabInfo TabInfo
        {
            get { return m_PDFTabInfo; }
        }

        /// <summary>
        /// The tooltip is the document's file name. The read-only tag is added only when that file
        /// exists and carries the ReadOnly attribute, so a missing file gives the plain name.
        /// </summary>
        internal override String GetToolTipText()
        {
            String sTooltip;

            ///Build our tooltip string, this must present the doc name, and if its read-only it will print the (read-only) tag
            String sFileName = m_PDFTabInfo.Document.FileName;
            sTooltip = sFileName;
            if (File.Exists(sFileName))
            {
                FileAttributes attr = File.GetAttributes(sFileName);
                if ((attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    sTooltip += " [" + Properties.Resources.ReadOnlyFile + "]";
                }
            }
            return sTooltip;
        }

        internal override ANavBar NavBar
        {
            get { return m_oViewManager.Workspace.PDFNavBar; }
        }

        internal override Boolean CanSplit
        {
            get { return true; }
        }

        internal void Initialize(Document pDoc, PageLayoutEnum pPageLayout)
        {
            this.Text = Path.GetFileName(pDoc.FileName);

            m_PDFTabInfo = new PDFTabInfo(m_oRedline, this, pDoc, pPageLayout);

            UpdateToolTip();

            RegisterPublishers();
        }

        /// <summary>
        /// Builds the caption with "*" when the document is already dirty. It then keeps a clone
        /// bound to this tab, so later changes to the tab's state do not alter pInfo.
        /// </summary>
        internal void Initialize(PDFTabInfo pInfo)
        {
            string documentName = Path.GetFileName(pInfo.Document.FileName);
            if (pInfo.Document.IsDirty)
            {
                documentName += "*";
            }
            Text = documentName;

            m_PDFTabInfo = pInfo.Clone(this);

            UpdateToolTip();

            RegisterPublishers();
        }

        /// <summary>
        /// Adopts pInfo itself, not a copy, and moves event handling onto its document. Page
        /// changing and changed notifications fire around the swap only when the page number
        /// differs. The old info is kept to compare the page numbers.
        /// </summary>
        internal void SyncDocumentPageInfo(PDFTabInfo pInfo)
        {
            //unregister from events first, so updates
            //are not processed recursively
            UnregisterPublishers();

            PDFTabInfo oInfo = m_PDFTabInfo;
            if (oInfo.CurrentPageNumber != pInfo.CurrentPageNumber)
            {
                m_oRedline.OnDocumentPageChanging(this);
            }

            // The old document's handlers were removed above, so a swap to another document never
            // leaves handlers on both.
            m_PDFTabInfo = pInfo;

            //register again
            RegisterPublishers();

            if (oInfo.CurrentPageNumber != pInfo.CurrentPageNumber)
            {
                m_oRedline.OnDocumentPageChanged(this);
            }

        }

        private void RegisterPublishers()
        {
            // Every handler added here is removed in UnregisterPublishers. Removing with a new
            // delegate works because delegates compare equal by target and method.
            m_PDFTabInfo.Document.OnDocDirty += new Documents.DocumentHandler(Document_OnDocDirty);
            m_PDFTabInfo.Document.OnDocDirtyUpdate += new Documents.DocumentHandlerBoolBool(Document_OnDocDirtyUpdate);
            m_PDFTabInfo.Document.OnDocSaved += new Documents.DocumentHandler(Document_OnDocSaved);

            // Events will not report changes made before the subscription, so a document that is
            // already dirty is marked at once.
            if (m_PDFTabInfo.Document.IsDirty)
            {
                OnDocDirtyUpdate(true, false);
            }
        }

        private void UnregisterPublishers()
        {
            m_PDFTabInfo.Document.OnDocDirty -= new Documents.DocumentHandler(Document_OnDocDirty);
            m_PDFTabInfo.Document.OnDocDirtyUpdate -= new Documents.DocumentHandlerBoolBool(Document_OnDocDirtyUpdate);
            m_PDFTabInfo.Document.OnDocSaved -= new Documents.DocumentHandler(Document_OnDocSaved);
        }

        /// <summary>
        /// starts the cleanup for the doc.
        /// </summary>
        internal override void Cleanup()
        {
            // The current page's trigger is closed before base cleanup. The document's events are
            // dropped last.
            Page oPage = TabInfo.CurrentPage;
            if (oPage != null)
            {
                oPage.TriggerPage.ProcessClose();
            }

            base.Cleanup();

            UnregisterPublishers();
        }

        #region Event listeners
        void Document_OnDocSaved(Document pSender)
        {
            // Saved maps to (false, true), which removes the "*" and also refreshes the tooltip
            // and the UI state.
            OnDocDirtyUpdate(false, true);
        }

        void Document_OnDocDirtyUpdate(Document pSender, bool bProcessing, bool bDirty)
        {
            // Invoke waits for the UI thread. The dirty handler below uses BeginInvoke, which does
            // not wait.
            if (InvokeRequired)
                Invoke(new Redline.RedlineHandlerBoolBool(OnDocDirtyUpdate), bProcessing, bDirty);
            else
                OnDocDirtyUpdate(bProcessing, bDirty);
        }

        void Document_OnDocDirty(Document pSender)
        {
            if (InvokeRequired)
                BeginInvoke(new Redline.RedlineHandlerBoolBool(OnDocDirtyUpdate), true, false);
            else
                OnDocDirtyUpdate(true, false);
        }

        /// <summary>
        /// pProcessing true adds "*" and false removes it. When pDirty is false and the caption
        /// already matches, the method returns with no UI update: OnDocDirty on "a.pdf*" changes
        /// nothing. pDirty true always rewrites the caption, sets the tooltip and updates the UI
        /// state.
        /// </summary>
        internal void OnDocDirtyUpdate(Boolean pProcessing, Boolean pDirty)
        {
            if (pProcessing)
            {
                if (!pDirty && Text.EndsWith("*"))
                {
                    return;
                }

                Text = Path.GetFileName(this.m_PDFTabInfo.Document.FileName) + "*";
            }
            else
            {
                if (!pDirty && !Text.EndsWith("*"))
                {
                    return;
                }

                Text = Path.GetFileName(this.m_PDFTabInfo.Document.FileName);
            }

            if (pDirty)
            {
                toolTipFileName.SetToolTip(this, GetToolTipText());
            }

            m_oViewManager.UpdateUIState();
        }
        #endregion

        internal override void DoFocus()
        {
            m_oViewManager.DocumentView.Focus();
        }

        /// <summary>
        /// The annotation rect is scaled by the tab scale times BaseScaleX and rotated by the tab
        /// rotation. BaseScaleX is passed as the base scale.
        /// </summary>
        internal RectangleF GetCurrentPageRelativeRect(Annotation pAnnot)
        {
            return pAnnot.GetRect(this.m_PDFTabInfo.Rotation,
                this.m_PDFTabInfo.Scale * Redline.BaseScaleX, Redline.BaseScaleX);
        }

        /// <summary>
        /// Computes the tab's page scaled path for the passed annotation.
        /// </summary>
        /// <param name="pAnnot"></param>
        /// <returns></returns>
        internal PointF[] GetCurrentPageRelativePath(AnnotationMarkup pAnnot)
        {
            // A grouped parent gives the bounding path of its whole group, not just its own shape.
            if (pAnnot.IsGroupedParent)
            {
                return pAnnot.GetGroupBoundingPath(this.m_PDFTabInfo.Rotation,
                    this.m_PDFTabInfo.Scale * Redline.BaseScaleX, 
                    Redline.BaseScaleX);
            }
            else
            {
                return pAnnot.GetBoundingPath(this.m_PDFTabInfo.Rotation,
                    this.m_PDFTabInfo.Scale * Redline.BaseScaleX, 
                    Redline.BaseScaleX);
            }
        }

        internal Region GetCurrentPageRelativeSelectionRegion(Annotation pAnnot)
        {
            return pAnnot.GetSelectableRegion(this.m_PDFTabInfo.Rotation, 
                this.m_PDFTabInfo.Scale * Redline.BaseScaleX, Redline.BaseScaleX);
        }

        #region Dispose
        protected override void Dispose(Boolean pDisposing)
        {
            if (pDisposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(pDisposing);
        }
        #endregion

        #region InitializeComponent

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PDFDocumentTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
            this.Name = "PDFDocumentTab";
            this.Size = new System.Drawing.Size(188, 30);
            this.ResumeLayout(false);
        }
        #endregion

    }
}
