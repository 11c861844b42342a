/*
 * Shows one open PDF document as a tab, holding a PDFTabInfo that carries the document, current
 * page, rotation and scale. The tab starts with no info, so InitNewInfo or CopyNewInfo must run
 * before any member that reads m_oInfo. Once info is set, the tab subscribes to the document's
 * dirty, dirty-update and saved events. Each of those handlers funnels into SetTextDirty, which
 * toggles a trailing '*' on the tab text and refreshes list views. ChangeInfo swaps in another
 * info, as for undo and redo, by detaching from the old document first, and the transform helpers
 * map annotations to geometry using the current rotation and scale.
 */
using DradeZa;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using DradeZa.Util;
using Mirilix.Redline;
using Mirilix.Redline.Properties;
using DradeZa.Annotations;
using DradeZa.Documents;

namespace Mirilix.Redline.View.DocumentTab
{
    public partial class PDFDocumentTab : ADocumentTab
    {
        #region Private Data

        /// <summary>
        /// Null until InitNewInfo or CopyNewInfo runs, and replaced by ChangeInfo. Document,
        /// GetToolTipText, SetTextDirty and the transform methods read it without a null check.
        /// </summary>
        private PDFTabInfo m_oInfo;
        /// <summary>
        /// Disposed by the Dispose override in the designer part of this class.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion


        public PDFDocumentTab()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            m_oInfo = null;
        }

        //==============================//
        // Document Property:
        //      Document -- 
        //==============================//
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        public Document Document
        {
            // Throws if read before info has been set, because m_oInfo is still null then.
            get { return m_oInfo.Document; }
        }
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//

        //==============================//
        // Method:
        //      Info() -- getter method to a PDFTabInfo
        //          object
        //==============================//
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        internal PDFTabInfo Info()
        {
            return m_oInfo;
        }
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//

        //==============================//
        // Method:
        //      GetToolTipText
        //==============================//
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        internal override string GetToolTipText()
        {
            // The tooltip is the document's file name as stored, plus a bracketed read-only label
            // when the file exists with the ReadOnly attribute set. For example, a read-only
            // plan.pdf gives "plan.pdf [label]", and a file that no longer exists gives just the
            // name.
            string szFilePath = m_oInfo.Document.FileName;
            string szReturnText = szFilePath;

            if ( File.Exists( szFilePath ) )
            {
                FileAttributes oAttributes = File.GetAttributes( szFilePath );

                // Masking is needed because the attributes are flags that can be combined with
                // others such as Archive, so an equality test would miss them.
                if ( ( oAttributes & FileAttributes.ReadOnly ) == FileAttributes.ReadOnly )
                    szReturnText = szReturnText + " [" + Resources.STR_TAB_TIP_ReadOnly + "]";
            }
            return szReturnText;
        }
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//

        internal override bool CanSplit { get { return true; } }
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//


        //==============================//
        // Method:
        //      InitNewInfo
        //==============================//
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        internal void InitNewInfo( Document inDocument, PageLayoutEnum inPageLayout )
        {
            // The tab text is the bare file name, and SetupDocumentEvents appends the dirty marker
            // afterwards if the document is already modified.
            this.Text = Path.GetFileName( inDocument.FileName );

            // The new info is built from m_oRedline, this tab and the requested page layout.
            m_oInfo = new PDFTabInfo( m_oRedline, this, inDocument, inPageLayout );

            // Runs only after m_oInfo is assigned, so anything reading the tab's info here sees
            // the new document.
            UpdateToolTip();

            this.SetupDocumentEvents();
        }
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//

        //==============================//
        // Method:
        //      CopyNewInfo
        //==============================//
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        internal void CopyNewInfo( PDFTabInfo inInfo )
        {
            string szFileName = Path.GetFileName( inInfo.Document.FileName );

            // The '*' here matches what SetTextDirty(true) produces, so a dirty copy looks the
            // same as its source tab.
            if ( inInfo.Document.Dirty )
                szFileName += "*";

            this.Text = szFileName;

            // Clone receives this tab, just as the PDFTabInfo constructor does in InitNewInfo.
            m_oInfo = inInfo.Clone( this );

            UpdateToolTip();

            this.SetupDocumentEvents();
        }
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//



       //==============================//
        // Method:
        //      ChangeInfo
        //==============================//
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        internal void ChangeInfo( PDFTabInfo inInfo )
        {
            // This must come before m_oInfo is reassigned, so the handlers are removed from the
            // same document they were attached to. Otherwise the old document would keep calling
            // into this tab.
            this.RemoveDocumentEvents();

            //whenever info is changed (from undo/redo) we need to remove the observers from the selected annotations and add
            //the observers to the new selected annotations. This ensures selection rectangles are redrawn whenever annots are changed
            PDFTabInfo oldInfo = m_oInfo;

            // The observer is removed and re-added only when the page changes. For example, an
            // undo from page 3 to page 2 detaches before the swap and reattaches after it, while
            // an undo on the same page leaves the registration alone.
            if ( oldInfo.CurrentPageNumber != inInfo.CurrentPageNumber )
                m_oRedline.RemoveObserver( this );

            m_oInfo = inInfo;

            this.SetupDocumentEvents();

            if ( oldInfo.CurrentPageNumber != inInfo.CurrentPageNumber )
                m_oRedline.AddObserver( this );
        }
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//


        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        // Method:
        //    SetupDocumentEvents
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        private void SetupDocumentEvents()
        {
            // Each call adds handlers, so it must be paired with RemoveDocumentEvents before the
            // tab switches documents. Otherwise subscriptions accumulate and SetTextDirty runs
            // more than once per event.
            m_oInfo.Document.OnDocDirty += new DocumentHandler( OnDocument_Dirty );
            m_oInfo.Document.OnDocDirtyUpdate += new DocumentHandlerBool( Document_OnDocDirtyUpdate );

            m_oInfo.Document.OnDocSaved += new DocumentHandler( OnDocument_Saved );

            // Catches a document that was already dirty before these handlers were attached,
            // because that earlier change raised its event before they existed.
            if ( m_oInfo.Document.Dirty )
                this.SetTextDirty( true );
        }
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//


        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        // Method:
        //    RemoveDocumentEvents
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        private void RemoveDocumentEvents()
        {
            // Fresh delegate instances still unsubscribe, because delegates compare equal by
            // target and method.
            m_oInfo.Document.OnDocDirty -= new DocumentHandler( OnDocument_Dirty );
            m_oInfo.Document.OnDocDirtyUpdate -= new DocumentHandlerBool( Document_OnDocDirtyUpdate );

            m_oInfo.Document.OnDocSaved -= new DocumentHandler( OnDocument_Saved );
        }
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//

        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        // Method:
        //    Cleanup
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        internal override void Cleanup()
        {
            // Detaches from the current document so it no longer calls into this tab once the tab
            // is discarded.
            this.RemoveDocumentEvents();
        }
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//


        //============================================================================//
        // Responder:
        //      OnDocument_Dirty
        //============================================================================//
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        void OnDocument_Dirty( Document inDocument )
        {
            // Document events can arrive on a worker thread. In that case Invoke runs
            // SetTextDirty(true) on the UI thread and blocks until it finishes, and the return
            // skips the direct call.
            if ( InvokeRequired ) 
            { 
                // Marshal these actions to the UI thread. 
                this.Invoke( new Redline.RedlineHandlerBool( SetTextDirty ), new object[] { true } ); 
                return; // Marshal complete. 
            }

            this.SetTextDirty( true );
        }
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        // Responder:        Document_OnDocDirtyUpdate
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        void Document_OnDocDirtyUpdate( Document inDocument, bool inDirty )
        {
            // This handler marshals the same way as OnDocument_Dirty, but it forwards the reported
            // flag, so a dirty-to-clean update also removes the marker.
            if ( InvokeRequired ) 
            { 
                // Marshal these actions to the UI thread. 
                this.Invoke( new Redline.RedlineHandlerBool( SetTextDirty ), new object[] { inDirty } ); 
                return; // Marshal complete. 
            }

            this.SetTextDirty( inDirty );
        }
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        
        //============================================================================//
        // Responder:
        //      OnDocument_Saved
        //============================================================================//
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        void OnDocument_Saved( Document inDocument )
        {
            // Clears the '*' marker once the document reports that it has been saved.
            this.SetTextDirty( false );
        }
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//


        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        // Method:
        //    SetTextDirty
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        internal void SetTextDirty( bool inDirty )
        {
            // For example, a FileName ending in plan.pdf gives "plan.pdf*" when dirty and
            // "plan.pdf" otherwise; the text is rebuilt from the file name each time, so repeated
            // calls never stack markers.
            if ( inDirty )
                this.Text = Path.GetFileName(m_oInfo.Document.FileName) + "*";
            else
                this.Text = Path.GetFileName( m_oInfo.Document.FileName );

            // List views are refreshed after every text change so they show the updated name.
            m_oViewManager.RefreshListsViews();
        }
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//

        #region Region/Region Path Transformation methods

        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        // Method:
        //    GetTransformedRectangle
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        internal RectangleF GetTransformedRectangle( Annotation inAnnot )
        {
            // The zoom passed is the tab scale times Redline.BaseScaleX, and the base scale is
            // also passed on its own. For example, Scale 2 with BaseScaleX 1.5 passes 3.0 and 1.5.
            return inAnnot.GetRect( m_oInfo.Rotation, m_oInfo.Scale * Redline.BaseScaleX, Redline.BaseScaleX );
        }
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//

        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        // Method:
        //    GetTransformedPath
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        internal PointF[] GetTransformedPath( AnnotationMarkup inAnnot )
        {
            // A grouped parent gets the outline of its whole group, and any other markup gets its
            // own bounding path. Both use the same rotation and scale arguments as
            // GetTransformedRectangle.
            if ( inAnnot.IsGroupedParent )
                return inAnnot.GetGroupBoundingPath( m_oInfo.Rotation, m_oInfo.Scale * Redline.BaseScaleX, Redline.BaseScaleX );
            else
                return inAnnot.GetBoundingPath( m_oInfo.Rotation, m_oInfo.Scale * Redline.BaseScaleX, Redline.BaseScaleX );
        }
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//

        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        // Method:
        //    GetTransformedRegion
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//
        internal System.Drawing.Region GetTransformedRegion( Annotation inAnnot )
        {
            // Returns the annotation's selectable region, built with the same rotation and scale
            // arguments as the other transform helpers, so hit testing matches what is drawn.
            return inAnnot.GetSelectableRegion( m_oInfo.Rotation, m_oInfo.Scale * Redline.BaseScaleX, Redline.BaseScaleX );
        }
        //=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=~=//

        #endregion
    }
}
