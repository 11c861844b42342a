/*
 * A user control that shows one remote document package: a title bar with collapse and close
 * buttons and the package's main project name, a panel with the source details (provider name or
 * logo, company, user, date), and one row per document drawn by RemotePackageViewItem. The
 * constructor subscribes to document-collection and redline events, and Dispose removes the same
 * handlers. Progress and download events for this package repaint only the matching row, and other
 * events repaint the whole control. When the package is activated, the rows are rebuilt and a
 * background thread downloads the documents; a lock shared by all views lets only one such package
 * thread run at a time. Mouse input is passed to the row under the pointer, and clicks in the
 * title bar either close the package after an unsaved-changes check or toggle collapse.
 */
using System;
using System.Drawing;
using System.Threading;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

using SO_IO = System.IO;
using DocumentRemote = DradeZa.Remote.BFXRemoteDocument;
using DocumentRemotePackage = DradeZa.Remote.BFXRemoteDocumentPackage;

using DradeZa;
using DradeZa.Util;
using DradeZa.Remote;

using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;


namespace Mirilix.Redline.DockTabs.RemoteFiles
{
    using Redline = Mirilix.Framework.Redline;

    public class RemotePackageView : UserControl
    {
        // components
        private System.ComponentModel.IContainer components;

        // designer members
        private System.Windows.Forms.Label labelProviderValue;
        private System.Windows.Forms.Label labelCompanyValue;
        private System.Windows.Forms.Label labelProvider;
        private System.Windows.Forms.Label labelCompany;
        private System.Windows.Forms.Label labelDateValue;
        private System.Windows.Forms.Label labelUser;
        private System.Windows.Forms.Label labelDate;
        private System.Windows.Forms.Label labelUserValue;
        private System.Windows.Forms.PictureBox pictureBoxLogo;
        private System.Windows.Forms.Panel panelInformation;

        // designer methods
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            // Documents and the redline object outlive this control, so every handler added in the
            // constructor is removed here; otherwise they would keep the disposed control
            // reachable and keep invalidating it. Removing through a new delegate works because
            // delegate equality compares the target and the method.
            if( disposing && ( m_oRedline != null ) )
            {
                m_oRedline.Documents.OnProgressDownload     -= new HandlerRemoteDocumentProgress( this.Documents_OnProgressDownload );
                m_oRedline.Documents.OnProgressDownloadReset-= new HandlerRemoteDocumentProgress( this.Documents_OnProgressDownloadReset );
                m_oRedline.Documents.OnProgressPost         -= new HandlerRemoteDocumentProgress( this.Documents_OnProgressPost );
                m_oRedline.Documents.OnProgressPostReset    -= new HandlerRemoteDocumentProgress( this.Documents_OnProgressPostReset );
                m_oRedline.Documents.OnRemoteDocumentDownloadFinish -= new HandlerRemoteDocument( this.Documents_OnDocumentRemoteDownload );
                m_oRedline.Documents.OnRemoteDocumentDetach -= new HandlerDocument( this.Documents_OnDocumentRemoteDetach );
                m_oRedline.Documents.OnRemotePackageActivate -= new HandlerRemotePackage( this.Documents_OnRemotePackageActivate );
                m_oRedline.OnDocumentContextSwitch -= new Mirilix.Framework.View.HandlerDocumentContext( this.Redline_OnDocumentContextSwitch );
                m_oRedline.Documents.OnDocClosed -= new HandlerDocumentBool( Documents_OnDocClosed );
            }
            base.Dispose( disposing );
        }
        /// <summary>
        /// The Resize and mouse handlers are hooked here, so a Resize raised while resources are
        /// applied can run before the constructor has created the row list.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( RemotePackageView ) );
            this.labelCompanyValue = new System.Windows.Forms.Label();
            this.labelProviderValue = new System.Windows.Forms.Label();
            this.labelCompany = new System.Windows.Forms.Label();
            this.labelDate = new System.Windows.Forms.Label();
            this.labelUser = new System.Windows.Forms.Label();
            this.labelUserValue = new System.Windows.Forms.Label();
            this.labelDateValue = new System.Windows.Forms.Label();
            this.labelProvider = new System.Windows.Forms.Label();
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.panelInformation = new System.Windows.Forms.Panel();
            ( (System.ComponentModel.ISupportInitialize)( this.pictureBoxLogo ) ).BeginInit();
            this.panelInformation.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelCompanyValue
            // 
            resources.ApplyResources( this.labelCompanyValue, "labelCompanyValue" );
            this.labelCompanyValue.AutoEllipsis = true;
            this.labelCompanyValue.Name = "labelCompanyValue";
            // 
            // labelProviderValue
            // 
            resources.ApplyResources( this.labelProviderValue, "labelProviderValue" );
            this.labelProviderValue.AutoEllipsis = true;
            this.labelProviderValue.Name = "labelProviderValue";
            // 
            // labelCompany
            // 
            resources.ApplyResources( this.labelCompany, "labelCompany" );
            this.labelCompany.Name = "labelCompany";
            // 
            // labelDate
            // 
            resources.ApplyResources( this.labelDate, "labelDate" );
            this.labelDate.Name = "labelDate";
            // 
            // labelUser
            // 
            resources.ApplyResources( this.labelUser, "labelUser" );
            this.labelUser.Name = "labelUser";
            // 
            // labelUserValue
            // 
            resources.ApplyResources( this.labelUserValue, "labelUserValue" );
            this.labelUserValue.AutoEllipsis = true;
            this.labelUserValue.Name = "labelUserValue";
            // 
            // labelDateValue
            // 
            resources.ApplyResources( this.labelDateValue, "labelDateValue" );
            this.labelDateValue.AutoEllipsis = true;
            this.labelDateValue.Name = "labelDateValue";
            // 
            // labelProvider
            // 
            resources.ApplyResources( this.labelProvider, "labelProvider" );
            this.labelProvider.Name = "labelProvider";
            // 
            // pictureBoxLogo
            // 
            resources.ApplyResources( this.pictureBoxLogo, "pictureBoxLogo" );
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.TabStop = false;
            // 
            // panelInformation
            // 
            this.panelInformation.Controls.Add( this.labelProviderValue );
            this.panelInformation.Controls.Add( this.labelCompany );
            this.panelInformation.Controls.Add( this.labelCompanyValue );
            this.panelInformation.Controls.Add( this.pictureBoxLogo );
            this.panelInformation.Controls.Add( this.labelProvider );
            this.panelInformation.Controls.Add( this.labelDateValue );
            this.panelInformation.Controls.Add( this.labelDate );
            this.panelInformation.Controls.Add( this.labelUserValue );
            this.panelInformation.Controls.Add( this.labelUser );
            resources.ApplyResources( this.panelInformation, "panelInformation" );
            this.panelInformation.Name = "panelInformation";
            // 
            // RemotePackageView
            // 
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.panelInformation );
            this.DoubleBuffered = true;
            this.Name = "RemotePackageView";
            this.MouseLeave += new System.EventHandler( this.RemotePackageView_MouseLeave );
            this.MouseMove += new System.Windows.Forms.MouseEventHandler( this.RemotePackageView_MouseMove );
            this.MouseDown += new System.Windows.Forms.MouseEventHandler( this.RemotePackageView_MouseDown );
            this.Resize += new System.EventHandler( this.RemotePackageView_Resize );
            ( (System.ComponentModel.ISupportInitialize)( this.pictureBoxLogo ) ).EndInit();
            this.panelInformation.ResumeLayout( false );
            this.ResumeLayout( false );

        }

        // members
        private Redline                     m_oRedline;
        /// <summary>
        /// The package whose details and rows this view shows; its ProgressID is what the progress
        /// handlers compare against.
        /// </summary>
        private DocumentRemotePackage       m_oDocumentRemotePackage;
        /// <summary>
        /// The row pressed last, written by SetActiveItem and by the property of the same role, and
        /// cleared at the end of the constructor.
        /// </summary>
        private RemotePackageViewItem       m_oMouseDownPackageViewItem;
        private bool                        m_bCollapsed;
        /// <summary>
        /// Height of one standard text line for this font, used as the title bar height and the top
        /// padding, and doubled as the height of each document row.
        /// </summary>
        private int                         m_iTextHeight;
        /// <summary>
        /// Height restored when the view is expanded again; it is captured each time the view
        /// collapses.
        /// </summary>
        private int                         m_iExpandedHeight;
        /// <summary>
        /// Close button bounds from the last paint. The value stays empty until the first paint, so
        /// clicks and hover cannot hit the button before it has been drawn.
        /// </summary>
        private Rectangle                   m_oDrawCloseButton;
        /// <summary>
        /// One row per document, in package order from top to bottom, rebuilt by
        /// PackageItemsCreate.
        /// </summary>
        private List<RemotePackageViewItem> m_oPackageViewItems;

        // constructors
        public RemotePackageView( Redline pRedline, DocumentRemotePackage pRemotePackage )
        {
            // designer initialize
            InitializeComponent();

            // store members
            m_oRedline = pRedline;
            m_oDocumentRemotePackage = pRemotePackage;
            // The list is created after InitializeComponent, so a Resize raised during designer
            // setup sees null, which RemotePackageView_Resize guards against.
            m_oPackageViewItems = new List<RemotePackageViewItem>();

            // subscribe to docs events
            m_oRedline.Documents.OnProgressDownload     += new HandlerRemoteDocumentProgress( this.Documents_OnProgressDownload );
            // Each subscription here has a matching removal in Dispose; a handler added here
            // without being removed there would outlive the control.
            m_oRedline.Documents.OnProgressDownloadReset+= new HandlerRemoteDocumentProgress( this.Documents_OnProgressDownloadReset );
            m_oRedline.Documents.OnProgressPost         += new HandlerRemoteDocumentProgress( this.Documents_OnProgressPost );
            m_oRedline.Documents.OnProgressPostReset    += new HandlerRemoteDocumentProgress( this.Documents_OnProgressPostReset );
            m_oRedline.Documents.OnRemoteDocumentDownloadFinish += new HandlerRemoteDocument( this.Documents_OnDocumentRemoteDownload );
            m_oRedline.Documents.OnRemoteDocumentDetach += new HandlerDocument( this.Documents_OnDocumentRemoteDetach );
            m_oRedline.Documents.OnRemotePackageActivate += new HandlerRemotePackage( this.Documents_OnRemotePackageActivate );

            // subscribe to redline events
            m_oRedline.OnDocumentContextSwitch += new Mirilix.Framework.View.HandlerDocumentContext( this.Redline_OnDocumentContextSwitch );
            m_oRedline.Documents.OnDocClosed += new HandlerDocumentBool( Documents_OnDocClosed );
            
            // initialize members
            m_iTextHeight = DrawingUtil.GetStandardTextHeight( this.Font );
            // The height laid out from resources counts as the expanded height until
            // PackageItemsCreate resizes the control or a collapse stores a new value.
            m_iExpandedHeight = this.Height;
            m_bCollapsed = false;
            // Empty until DrawAllItems stores the real button bounds.
            m_oDrawCloseButton = Rectangle.Empty;

            // initialize control properties
            this.Padding = new Padding( 0, m_iTextHeight, 0, 0 );
            this.BackColor = SystemColors.Control;
            
            // do initializing
            SourceInfo();
            // Nothing is selected at start, and SourceInfo has already filled the labels from the
            // package.
            m_oMouseDownPackageViewItem = null;
        }

        // methods
        private void DownloadPackageItem()
        {
            // we need to put the downloading in seperate threads because we'll get login requests
            // and these will hold up the main windows message pump
            Thread oThread = new Thread( new ThreadStart( this.DownloadRemotePackageThread ) );
            // A below-normal priority keeps the download from competing with the UI thread.
            oThread.Priority = ThreadPriority.BelowNormal; // we'll set it lower because the main redline ui is already low
            oThread.Name = "Main Remote Package Download Thread : " + m_oDocumentRemotePackage.ToString();
            // As a background thread it does not keep the process alive when the application
            // exits.
            oThread.IsBackground = true;
            // Start returns at once. If another package download thread holds the shared lock,
            // this thread ends at the TryEnter check without doing any work.
            oThread.Start();
        }
        /// <summary>
        /// Any row's status can change on detach, so the whole control is repainted.
        /// </summary>
        private void Documents_OnDocumentRemoteDetach( Document pDocument )
        {
            this.Invalidate();
        }
        /// <summary>
        /// Returns the same field as DocumentRemotePackage.
        /// </summary>
        public DocumentRemotePackage Package
        {
            get{ return m_oDocumentRemotePackage; }
        }
        /// <summary>
        /// Static, so it is shared by every RemotePackageView. At most one package-wide download
        /// runs at a time across all views, and a second request is dropped, not queued.
        /// DownloadSingleDocumentThread does not take this lock.
        /// </summary>
        private static object DOWNLOAD_THREAD_LOCK = new object();
        private void DownloadRemotePackageThread()
        {
            // Tracks whether TryEnter succeeded, so that finally releases only a lock this thread
            // holds; Monitor.Exit on a lock that is not held throws SynchronizationLockException.
            bool bLocked = false;
            try
            {
                // If a download is already running, just return
                if( !Monitor.TryEnter( DOWNLOAD_THREAD_LOCK ) )
                    return;

                // the lock will prevent download that items in one package rather than items from different packages don't mix
                bLocked = true;

                // download each document
                foreach( DocumentRemote loopDocumentRemote in m_oDocumentRemotePackage )
                {
                    // Only documents still marked DownloadRequired are fetched; documents in any
                    // other status are skipped here but still checked for comments below.
                    if( loopDocumentRemote.Status == DocumentRemote.StatusEnum.DownloadRequired )
                    {
                        // The package's ProgressID is passed along with the UI invoker; this is
                        // the same ID that the progress handlers below compare with
                        // m_oDocumentRemotePackage.ProgressID.
                        loopDocumentRemote.Download( m_oRedline.GetInvoker(), m_oDocumentRemotePackage.ProgressID );
                    }

                    // Comments are checked separately from the file download, so a document that
                    // is already present can still have its comments fetched.
                    if( loopDocumentRemote.DownloadCommentsRequired )
                    {
                        loopDocumentRemote.DownloadComments( m_oRedline.GetInvoker(), m_oDocumentRemotePackage.ProgressID, true );
                    }
                }
            }
            catch( Exception ex )
            {
                // This runs on the worker thread, so the repaint is sent through the redline
                // invoker. An exception ends the loop, and documents after the failing one are not
                // attempted in this run.
                m_oRedline.GetInvoker().Invoke( new Action( this.Invalidate ) );
                PDFUtil.Report.Err( ex );
            }
            finally
            {
                // release the lock
                if( bLocked )
                {
                    // Released in finally so that a failed download does not block every later
                    // package download.
                    Monitor.Exit( DOWNLOAD_THREAD_LOCK );
                }
            }
        }
        /// <summary>
        /// The status is checked on the caller's thread before any thread is created, so documents
        /// that are downloading, open or closed never get a thread.
        /// </summary>
        internal void DownloadSingleDocument( DocumentRemote pDocumentRemote )
        {
            // make sure we are allowed to be opening a file of this status type
            // We don't want to download it if we are in process of downloading it or already have it
            switch( pDocumentRemote.Status )
            {
                case DocumentRemote.StatusEnum.Downloading:
                case DocumentRemote.StatusEnum.Open   :
                // These three statuses mean a download is running or a local document already
                // exists.
                case DocumentRemote.StatusEnum.Closed: return;
            }

            // we need to put the downloading in seperate threads because we'll get login requests
            // and these will hold up the main windows message pump
            Thread oThread = new Thread( new ParameterizedThreadStart( this.DownloadSingleDocumentThread ) );
            oThread.Priority = ThreadPriority.BelowNormal; // we'll set it lower because the main redline ui is already low
            // The thread name carries the remote file name, which identifies it in a debugger
            // thread list.
            oThread.Name = "Forced Remote Document Download Thread : " + pDocumentRemote.RemoteFileName;
            oThread.IsBackground = true;
            oThread.Start( pDocumentRemote );
        }
        /// <summary>
        /// Thread body for one document. The status is checked again because it can change between
        /// the check in DownloadSingleDocument and the moment this thread runs.
        /// </summary>
        private void DownloadSingleDocumentThread( object o )
        {
            try
            {   
                // get document and verify it is not null
                DocumentRemote oDocumentRemote = o as DocumentRemote;
                // A start argument that is not a DocumentRemote gives null through as, and the
                // thread then ends without doing anything.
                if( oDocumentRemote != null )
                {
                    // make sure we are allowed to be opening a file of this status type                
                    // We don't want to download it if we are in process of downloading it or already have it
                    switch( oDocumentRemote.Status )
                    {
                        case DocumentRemote.StatusEnum.Downloading:
                        case DocumentRemote.StatusEnum.Open   :
                        // Same three statuses as in DownloadSingleDocument, checked again now that
                        // the thread is running.
                        case DocumentRemote.StatusEnum.Closed: return;
                    }

                    // download the document
                    if( oDocumentRemote.Download( m_oRedline.GetInvoker(), m_oDocumentRemotePackage.ProgressID ) )
                    {
                        // make sure the document is highlighted after the download finishes
                        m_oRedline.GetInvoker().Invoke( new HandlerDocument( m_oRedline.ActivateDocument ), new object[]{ oDocumentRemote.Document } );
                    }
                }
            }
            catch( Exception ex )
            {
                // As in the package thread, the repaint after a failure is sent to the UI thread
                // before the error is reported.
                m_oRedline.GetInvoker().Invoke( new Action( this.Invalidate ) );
                PDFUtil.Report.Err( ex );
            }
        }
        /// <summary>
        /// A closed document changes how its row looks, so the whole control is repainted.
        /// </summary>
        private void Documents_OnDocClosed( Document pDocument, bool pExiting )
        {
            this.Invalidate();
        }
        /// <summary>
        /// A change of the active document can move the highlighted row, so everything is
        /// repainted.
        /// </summary>
        private void Redline_OnDocumentContextSwitch( Mirilix.Framework.View.DocumentContext pDocumentContext )
        {
            this.Invalidate();
        }
        private void Documents_OnRemotePackageActivate( DocumentRemotePackage pDocumentRemotePackage )
        {
            // The event is raised for any package; only the package this view shows rebuilds rows
            // and starts a download.
            if( pDocumentRemotePackage == m_oDocumentRemotePackage )
            {
                PackageItemsCreate();
                // Rows exist before the download thread starts, so progress events from that
                // thread find a matching row to repaint.
                DownloadPackageItem();
            }
        }
        /// <summary>
        /// Sizes the control to fit and lays out one row per document. Example: 3 documents with a
        /// text height of 16 give rows 32 high with a 3-pixel gap after each, so 3*32+3*3 = 105,
        /// and Height = 16 + panel height + 105. Each row starts at x=2 and is Width-6 wide. The
        /// rows start at panelInformation.Bottom and are spaced 35 apart.
        /// </summary>
        private void PackageItemsCreate()
        {
            int iItems = m_oDocumentRemotePackage.Count;
            int iPackageItemsHeight = iItems * ( m_iTextHeight * 2 ) + ( iItems * 3 );
            this.Height = m_iTextHeight + panelInformation.Height + iPackageItemsHeight;
            
            // Rows from an earlier activation are discarded, so activating the package again does
            // not duplicate them.
            m_oPackageViewItems.Clear();
            int iVerticalPos = panelInformation.Bottom;
            Rectangle oBox;
            foreach( DocumentRemote loopDocRemote in m_oDocumentRemotePackage )
            {
                oBox = new Rectangle( 2, iVerticalPos, this.Width - 6, m_iTextHeight * 2 );
                m_oPackageViewItems.Add( new RemotePackageViewItem( m_oRedline, this, loopDocRemote, oBox ) );
                iVerticalPos += oBox.Height + 3;
            }
            // A full repaint is needed because every row box and the control height may have
            // changed.
            this.Invalidate();
        }
        /// <summary>
        /// A finished download repaints only that document's row, through the same path as progress
        /// events.
        /// </summary>
        private void Documents_OnDocumentRemoteDownload( ARemoteDocument pDocumentRemote )
        {
            DocumentRemote_OnProgressChanged( pDocumentRemote );
        }
        private void Documents_OnProgressDownload( DocumentRemote pDocumentRemote, float fCurrent, int iProgressID )
        {
            // Progress from downloads started for other packages carries a different ID and is
            // ignored.
            if( iProgressID == m_oDocumentRemotePackage.ProgressID )
            {
                DocumentRemote_OnProgressChanged( pDocumentRemote );
            }
        }
        private void Documents_OnProgressDownloadReset( DocumentRemote pDocumentRemote, float fCurrent, int iProgressID )
        {
            // Same ID filter as for download progress.
            if( iProgressID == m_oDocumentRemotePackage.ProgressID )
            {
                DocumentRemote_OnProgressChanged( pDocumentRemote );
            }
        }
        private void Documents_OnProgressPost( DocumentRemote pDocumentRemote, float fCurrent, int iProgressID )
        {
            // Same ID filter, for uploads of posted data.
            if( iProgressID == m_oDocumentRemotePackage.ProgressID )
            {
                DocumentRemote_OnProgressChanged( pDocumentRemote );
            }
        }
        private void Documents_OnProgressPostReset( DocumentRemote pDocumentRemote, float fCurrent, int iProgressID )
        {
            // Same ID filter, for resets of upload progress.
            if( iProgressID == m_oDocumentRemotePackage.ProgressID )
            {
                DocumentRemote_OnProgressChanged( pDocumentRemote );
            }
        }
        /// <summary>
        /// Repaints only the row of the given document. Events can arrive on a download thread, so
        /// the call is passed to the UI thread with Invoke, which blocks the caller until the UI
        /// thread has handled it. The first row whose DocumentRemote equals the argument is
        /// invalidated, and a document with no row causes no repaint.
        /// </summary>
        internal void DocumentRemote_OnProgressChanged( ARemoteDocument pDocumentRemote )
        {
            // for threading problem when post data
            if( this.InvokeRequired )
            {
                this.Invoke( new HandlerRemoteDocument( this.DocumentRemote_OnProgressChanged ), pDocumentRemote );
                return;
            }

            foreach( RemotePackageViewItem loopInstructions in m_oPackageViewItems )
            {
                if( loopInstructions.DocumentRemote == pDocumentRemote )
                {
                    Rectangle oRegionUpdate = loopInstructions.Box;
                    // Growing the box by one pixel on each side also repaints the border, so
                    // (2,100,w,32) becomes (1,99,w+2,34).
                    oRegionUpdate.Inflate( 1, 1 );
                    this.Invalidate( oRegionUpdate );
                    break;
                }
            }
        }
        /// <summary>
        /// Fills the source labels from the package. The logo is used only when Logo is a
        /// PDFBitmapGDI whose Bitmap is not null, and it then takes the place of the provider text;
        /// otherwise the provider text is shown and the picture box is cleared.
        /// </summary>
        private void SourceInfo()
        {
            // populate the source information
            labelProviderValue.Text = m_oDocumentRemotePackage.Provider;
            labelCompanyValue.Text = m_oDocumentRemotePackage.CompanyName;
            labelUserValue.Text = m_oDocumentRemotePackage.UserName;
            // ToShortDateString formats with the current culture.
            labelDateValue.Text = m_oDocumentRemotePackage.Date.ToShortDateString();

            // fixed image
            Image oImage = ( m_oDocumentRemotePackage.Logo as DradeZa.PDFGraphicsWin.GDI.PDFBitmapGDI )?.Bitmap;
            if( oImage != null )
            {
                labelProviderValue.Visible = false;
                pictureBoxLogo.Visible = true;
                pictureBoxLogo.Image = oImage;
            }
            else
            {
                labelProviderValue.Visible = true;
                pictureBoxLogo.Visible = false;
                pictureBoxLogo.Image = null;
            }
        }

        // properties
        public DocumentRemotePackage DocumentRemotePackage
        {
            get{ return m_oDocumentRemotePackage; }
        }
        /// <summary>
        /// Reads and writes the same field as SetActiveItem and GetActiveItem.
        /// </summary>
        internal RemotePackageViewItem MouseDownPackageViewItem
        {
            get{ return m_oMouseDownPackageViewItem; }
            set{ m_oMouseDownPackageViewItem = value; }
        }
        /// <summary>
        /// Marks the row pressed last as the selected one; null lets the selection follow the
        /// active document again.
        /// </summary>
        internal void SetActiveItem( RemotePackageViewItem pItem )
        {
            m_oMouseDownPackageViewItem = pItem;
        }
        internal RemotePackageViewItem GetActiveItem()
        {
            return m_oMouseDownPackageViewItem;
        }
        /// <summary>
        /// Repaints the row of pDocumentRemote, for a status that changed outside a progress event.
        /// </summary>
        internal void RefreshDocumentRemote( DocumentRemote pDocumentRemote )
        {
            // Uses the same single-row repaint as a progress event and can be called from any
            // thread.
            DocumentRemote_OnProgressChanged( pDocumentRemote );
        }
        /// <summary>
        /// Downloads pDocumentRemote on its own thread and activates it when it has opened; a
        /// document that is downloading or open already is left as it is.
        /// </summary>
        internal void OpenDocumentRemote( DocumentRemote pDocumentRemote )
        {
            DownloadSingleDocument( pDocumentRemote );
        }
        /// <summary>
        /// These attributes show the property in the designer's property grid under Appearance.
        /// </summary>
        [ Category( "Appearance" ), Browsable( true ) ]
        public bool Collapsed
        {
            get{ return m_bCollapsed; }
            set
            {
                // Setting the current value again does nothing, so m_iExpandedHeight is not
                // overwritten.
                if( m_bCollapsed != value )
                {
                    // Expanding restores the stored height. Collapsing first stores the current
                    // height and then shrinks the control to the title bar. Example: with a height
                    // of 200 and a text height of 16, collapsing stores 200 and sets 16, and
                    // expanding sets 200 again.
                    if( m_bCollapsed )
                    {
                        this.Height = m_iExpandedHeight;
                    }
                    else
                    {
                        m_iExpandedHeight = this.Height;
                        this.Height = m_iTextHeight;
                    }
                    m_bCollapsed = value;
                    // Refresh repaints at once, so the collapse button glyph matches the new
                    // state.
                    this.Refresh();
                }
            }
        }

        // event handlers
        protected override void OnMouseClick( MouseEventArgs e )
        {
            // check for close or collapse button click in the title bar
            if( e.Y < m_iTextHeight )
            {
                // check for close click
                if( m_oDrawCloseButton.Contains( e.Location ) )
                {
                    // look for unsaved changes
                    List<Document> oUnsavedDocuments = new List<Document>();
                    // Collects the local documents of this package, meaning those with status Open
                    // or Closed, so the user is asked about unsaved changes before the package
                    // closes.
                    foreach( DocumentRemote loopDocRemote in m_oDocumentRemotePackage )
                    {
                        // if file is open and locally modified then we should warn the user
                        switch( loopDocRemote.Status )
                        {
                            case DocumentRemote.StatusEnum.Open:  
                            case DocumentRemote.StatusEnum.Closed:   
                            {
                                oUnsavedDocuments.Add( loopDocRemote.Document );
                                break;
                            }
                        }                        
                    }

                    // if changes exist then check for unsaved changes 
                    if( Mirilix.Windows.Revu.Application.CheckClosingFiles( false, oUnsavedDocuments ) )
                    {
                        // close the remote package
                        m_oRedline.Documents.CloseRemotePackage( m_oDocumentRemotePackage );
                    }
                }

                // otherwise check for collapse/expand
                else
                {
                    // toggle that we've been collapsed
                    Collapsed = !m_bCollapsed;
                }
            }
            
            // we'll allow other mouse events in the pack view item rectangle
            else
            {
                // Clicks below the title bar reach rows through the MouseDown handler and not
                // through this method.
                base.OnMouseClick( e );
            }
        }
        private void RemotePackageView_Resize( object sender, EventArgs e )
        {
            // Guards against the Resize raised during InitializeComponent, before the constructor
            // has created the list.
            if( m_oPackageViewItems != null )
            {
                // The same Width-6 that PackageItemsCreate uses, so resizing keeps the 2-pixel
                // left inset and the margin on the right.
                int iWidth = this.Width - 6;
                foreach( RemotePackageViewItem loopPackageViewItem in m_oPackageViewItems )
                {
                    loopPackageViewItem.SetWidth( iWidth );
                }
                this.Invalidate();
            }
        }
        private void RemotePackageView_MouseDown( object sender, MouseEventArgs e )
        {
            foreach( RemotePackageViewItem loopPackageViewItem in m_oPackageViewItems )
            {
                // Rows are separated by 3-pixel gaps and do not overlap, so at most one row
                // contains the point.
                if( loopPackageViewItem.Box.Contains( e.Location ) )
                {
                    loopPackageViewItem.MouseDown( e );
                    break;
                }
            }

        }
        private void RemotePackageView_MouseMove( object sender, MouseEventArgs e )
        {
            // check if sitting over close button
            if( m_oDrawCloseButton.Contains( e.Location ) )
            {
                if( this.Cursor != Cursors.Hand )
                {
                    this.Cursor = Cursors.Hand;
                }
            }
            else
            {
                foreach( RemotePackageViewItem loopPackageViewItem in m_oPackageViewItems )
                {
                    if( loopPackageViewItem.Box.Contains( e.Location ) )
                    {
                        loopPackageViewItem.MouseMove( e );
                        // A row under the pointer sets its own cursor, so the default cursor is
                        // not applied.
                        return;
                    }
                }
                // Outside the close button and every row, the default cursor returns.
                if( this.Cursor != Cursors.Default )
                {
                    this.Cursor = Cursors.Default;
                }
            }
        }
        private void RemotePackageView_MouseLeave( object sender, EventArgs e )
        {
            if( this.Cursor != Cursors.Default )
            {
                this.Cursor = Cursors.Default;
            }
        }
        protected override void OnPaint( PaintEventArgs e )
        {
            base.OnPaint( e );
            // Drawing happens in both the paint and the background pass; with DoubleBuffered set
            // in InitializeComponent, both go to the same buffer before reaching the screen.
            DrawAllItems( e.Graphics );
        }
        protected override void OnPaintBackground( PaintEventArgs e )
        {
            base.OnPaintBackground( e );
            DrawAllItems( e.Graphics );
        }
        /// <summary>
        /// Draws the title bar, stores the close button bounds for hit tests, writes the project
        /// name to the right of the collapse button, and then has each row draw itself.
        /// </summary>
        private void DrawAllItems( Graphics g )
        {
            // colors and borders
            Rectangle oCaptionBounds = new Rectangle( 0, 0, this.Width, m_iTextHeight );
            int iCaptionBoundsWidth = oCaptionBounds.Width;
            DrawingUtil.DrawHeader( g, oCaptionBounds );
            Rectangle oCollapsedRect = DrawingUtil.DrawCollapseButton( g, oCaptionBounds, m_bCollapsed, DrawingUtil.DrawingJustificationEnu.Left );
            m_oDrawCloseButton = DrawingUtil.DrawCloseButton( g, oCaptionBounds, DrawingUtil.DrawingJustificationEnu.Right );

            // draw text
            if( m_oDocumentRemotePackage != null )
            {
                // Example: a collapse button at X=2 that is 12 wide puts the text at X=22, and a
                // control 200 wide leaves 178 for it; if no width is left, the name is not drawn.
                int iCaptionBoundsX = oCollapsedRect.X + oCollapsedRect.Width + 8;
                int iCaptionBoundsY = oCaptionBounds.Y;
                int iCaptionBoundsHeightWidth = iCaptionBoundsWidth - iCaptionBoundsX;
                int iCaptionBoundsHeight = oCaptionBounds.Height;
                if( iCaptionBoundsHeightWidth > 0 )
                {
                    Rectangle oBox = new Rectangle( iCaptionBoundsX, iCaptionBoundsY, iCaptionBoundsHeightWidth, iCaptionBoundsHeight );
                    DrawingUtil.DrawText( g, this.Font, m_oDocumentRemotePackage.MainProjectName, oBox, ColorUtil.BB_COLOR_TABLE.ForeColor, true, false );
                }
            }

            // draw items
            foreach( RemotePackageViewItem loopPackageViewItem in m_oPackageViewItems )
            {
                // Rows draw in list order, which is top to bottom.
                loopPackageViewItem.DrawItem( g );
            }
        }

    }
}
