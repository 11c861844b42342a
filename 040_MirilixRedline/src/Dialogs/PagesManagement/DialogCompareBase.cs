/*
 * Provides the shared base for WinForms dialogs that compare two documents, letting the user pick
 * a page range for each side. It keeps a list of document pairs and a current pair; side A drives
 * the controls in the compare-document group box, and side B drives the "Orig" controls in the
 * original-document group box. Init must run first because it creates the pair list that the
 * navigation and SetCurrentDocument methods use. Code that writes to the controls sets
 * m_bDisableUpdates so the TextChanged and CheckedChanged handlers ignore those writes. Documents
 * that are not already open in the main Redline collection are opened into a separate temporary
 * collection, which CleanUp closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DradeZa.Util;
using DradeZa;
using Mirilix.Redline.Properties;
using Mirilix.Utilities.GUI.Support;
using System.Text;
using System.IO;
using Mirilix.Stamp;

namespace Mirilix.Redline.Dialogs.PagesManagement
{
  /// <summary>
  /// Subclasses override RefreshDisplay to add their own UI and call the protected pair and
  /// navigation members, while this class keeps the page-range controls in step with the current
  /// pair.
  /// </summary>
  public class DialogCompareBase : Dialog
  {
    #region Open/Save methods

    /// <summary>
    /// Holds the pairs to compare. It is null until Init runs and null again after CleanUp.
    /// m_iDocItemIndex and m_oCurrentDocItem are kept pointing at the same entry by Init,
    /// ShowPageRange, DocItemIndexReset, DocItemNext and DocItemPrevious.
    /// </summary>
    private List<CompareDocsItem> m_oDocItemList;
    private int m_iDocItemIndex;
    protected CompareDocsItem m_oCurrentDocItem;

    /// <summary>
    /// Holds documents this dialog opened itself. It is created lazily by TmpDocuments and closed
    /// by CleanUp or by assigning a new value through TmpDocuments.
    /// </summary>
    private DradeZa.Documents m_oTmpDocuments;

    public DialogCompareBase()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Resets the list and, when an active non-package document is given, seeds one pair whose A
    /// side carries the caller's selected pages and active page. For a package or null document the
    /// list stays empty and m_oCurrentDocItem keeps its previous value. Passing true to
    /// DisableControls checks the selected-pages radio when a selection exists. Always returns
    /// true.
    /// </summary>
    internal virtual bool Init( Redline pRedline, Document pActiveDocument, int pActivePage, List<int> pSelectedPages )
    {
      m_oRedline = pRedline;
      m_oDocItemList = new List<CompareDocsItem>();
      m_iDocItemIndex = 0;

      if( pActiveDocument != null && !pActiveDocument.IsPackage )
      {
        PageRangeDocItem oDoc = new PageRangeDocItem( pActiveDocument, pSelectedPages, pActivePage );
        m_oCurrentDocItem = new CompareDocsItem( oDoc, null );
        m_oDocItemList.Add( m_oCurrentDocItem );
        DisableControls( true );
      }
      return true;
    }

    /// <summary>
    /// The batch dialog edits the shared list and may move the index through the ref argument. Only
    /// on success does the current pair follow that index, and batch mode is switched on when the
    /// list holds two or more pairs.
    /// </summary>
    protected bool ShowPageRange( IWin32Window pHandle, bool pOpenDialog, string pBatchList )
    {
      DialogCompareBatchPageRange oDialogPageRange = new DialogCompareBatchPageRange();
      if( oDialogPageRange.Init( pHandle, m_oRedline, TmpDocuments, m_oDocItemList, ref m_iDocItemIndex, pOpenDialog, pBatchList ) )
      {
        m_oCurrentDocItem = m_oDocItemList[m_iDocItemIndex];
        m_bBatchCompare = ( DocItemListCount > 1 );
        RefreshDisplay();
        return true;
      }

      return false;
    }

    /// <summary>
    /// While true, the control event handlers return at once. Methods that write to controls save
    /// this flag, set it and then restore the saved value, so a nested call does not re-enable
    /// updates early.
    /// </summary>
    protected bool m_bDisableUpdates = false;
    protected bool m_bBatchCompare = false;
    protected RadioButton radioButtonAllPages;
    protected RadioButton radioButtonSelectedPages;
    protected Label labelPagesOf;
    protected TextBox textBoxEndPage;
    protected Label labelPageTo;
    protected TextBox textBoxStartPage;
    protected RadioButton radioButtonPages;
    protected RadioButton radioButtonSelectedPagesOrig;
    protected GroupBox groupBoxCompareDoc;
    protected GroupBox groupBoxOriginalDoc;
    protected Label labelPagesOfOrig;
    protected Label labelToOrig;
    protected TextBox textBoxEndPageOrig;
    protected TextBox textBoxStartPageOrig;
    protected RadioButton radioButtonPagesOrig;
    protected RadioButton radioButtonAllPagesOrig;
    System.ComponentModel.IContainer components;
    protected ToolTip toolTipCompareDocuments;

    /// <summary>
    /// The base version only resyncs the page-range controls; subclasses override it to refresh
    /// their own UI as well.
    /// </summary>
    protected virtual void RefreshDisplay()
    {
      DisableControls( false );
    }

    #region Page Ranges

    /// <summary>
    /// Copies the current pair into both group boxes. For each side with no selected-page list, the
    /// selected-pages radio gets its plain caption and a SelectedPages type is shown as All pages,
    /// because EnableControls will leave that radio disabled. With a list, the caption shows the
    /// ranges, and pDisableBoth forces the selected-pages radio on. A missing side, or a missing
    /// pair, has its controls disabled and blanked.
    /// </summary>
    private void DisableControls( bool pDisableBoth )
    {
      bool bDisableBeforeDisable = m_bDisableUpdates;
      m_bDisableUpdates = true;

      if( m_oCurrentDocItem != null )
      {
        if( m_oCurrentDocItem.SubDocItemA != null )
        {
          if( m_oCurrentDocItem.SubDocItemA.SelectedPages == null )
          {
            this.radioButtonSelectedPages.Text = Resources.str_PageRangeSelectedPagesFound;
            switch( m_oCurrentDocItem.SubDocItemA.PageRangeType )
            {
              case PageRangeDocItem.PageRangeEnum.AllPages:
                radioButtonAllPages.Checked = true;
                break;

              case PageRangeDocItem.PageRangeEnum.PageRange:
                radioButtonPages.Checked = true;
                break;

              case PageRangeDocItem.PageRangeEnum.SelectedPages:
                radioButtonAllPages.Checked = true;
                break;
            }
          }
          else
          {
            // The caption is built from the selected page list between the resource text plus " ("
            // and ")".
            this.radioButtonSelectedPages.Text = FormsUtil.ParsePageListToRanges( m_oCurrentDocItem.SubDocItemA.SelectedPages, Resources.str_PageRangeSelectedPagesFound + " (", ")" );
            if( pDisableBoth )
            {
              radioButtonSelectedPages.Checked = true;
            }
            else
            {
              switch( m_oCurrentDocItem.SubDocItemA.PageRangeType )
              {
                case PageRangeDocItem.PageRangeEnum.AllPages:
                  radioButtonAllPages.Checked = true;
                  break;

                case PageRangeDocItem.PageRangeEnum.PageRange:
                  radioButtonPages.Checked = true;
                  break;

                case PageRangeDocItem.PageRangeEnum.SelectedPages:
                  radioButtonSelectedPages.Checked = true;
                  break;
              }
            }
          }
          // Runs after the radio is checked so that the text boxes are enabled exactly when the
          // page-range radio is checked.
          EnableControls( true, false );
          textBoxStartPage.Text = m_oCurrentDocItem.SubDocItemA.StartPage.ToString();
          textBoxEndPage.Text = m_oCurrentDocItem.SubDocItemA.EndPage.ToString();
          labelPagesOf.Text = Resources.str_PageRangeTotalPages + " " + m_oCurrentDocItem.SubDocItemA.Document.DocCatalog.Pages.Count.ToString();
        }
        else
        {
          EnableDisableAControls( true, false );
        }

        if( m_oCurrentDocItem.SubDocItemB != null )
        {
          // The && short-circuits, so B tries to borrow A's selection only when B has none of its
          // own. The plain-caption branch runs only when that borrowing fails; after a successful
          // borrow the else branch shows the copied list.
          if( m_oCurrentDocItem.SubDocItemB.SelectedPages == null &&
              !InitializeDocBItemSelectedPagesBFromA() )
          {
            this.radioButtonSelectedPagesOrig.Text = Resources.str_PageRangeSelectedPagesFound;
            switch( m_oCurrentDocItem.SubDocItemB.PageRangeType )
            {
              case PageRangeDocItem.PageRangeEnum.AllPages:
                radioButtonAllPagesOrig.Checked = true;
                break;

              case PageRangeDocItem.PageRangeEnum.PageRange:
                radioButtonPagesOrig.Checked = true;
                break;

              case PageRangeDocItem.PageRangeEnum.SelectedPages:
                radioButtonAllPagesOrig.Checked = true;
                break;
            }
          }
          else
          {
            this.radioButtonSelectedPagesOrig.Text = FormsUtil.ParsePageListToRanges( m_oCurrentDocItem.SubDocItemB.SelectedPages, Resources.str_PageRangeSelectedPagesFound + " (", ")" );
            if( pDisableBoth )
            {
              radioButtonSelectedPagesOrig.Checked = true;
            }
            else
            {
              switch( m_oCurrentDocItem.SubDocItemB.PageRangeType )
              {
                case PageRangeDocItem.PageRangeEnum.AllPages:
                  radioButtonAllPagesOrig.Checked = true;
                  break;

                case PageRangeDocItem.PageRangeEnum.PageRange:
                  radioButtonPagesOrig.Checked = true;
                  break;

                case PageRangeDocItem.PageRangeEnum.SelectedPages:
                  radioButtonSelectedPagesOrig.Checked = true;
                  break;
              }
            }
          }
          EnableControls( false, true );
          textBoxStartPageOrig.Text = m_oCurrentDocItem.SubDocItemB.StartPage.ToString();
          textBoxEndPageOrig.Text = m_oCurrentDocItem.SubDocItemB.EndPage.ToString();
          labelPagesOfOrig.Text = Resources.str_PageRangeTotalPages + " " + m_oCurrentDocItem.SubDocItemB.Document.DocCatalog.Pages.Count.ToString();
        }
        else
        {
          EnableDisableAControls( false, true );
        }
      }
      else
      {
        EnableDisableAControls( true, true );
      }
      m_bDisableUpdates = bDisableBeforeDisable;
    }

    /// <summary>
    /// Gives B the same selected-page list as A, but only if every index is below B's page count;
    /// the indices are zero-based. Example: A selects {0, 2, 7} and B has 5 pages, so 7 &gt;= 5
    /// makes it return false and leave B unchanged. B's type becomes SelectedPages only when A's
    /// type already is. Returns false when A has no selection.
    /// </summary>
    private bool InitializeDocBItemSelectedPagesBFromA()
    {
      if( m_oCurrentDocItem.SubDocItemA != null && m_oCurrentDocItem.SubDocItemA.SelectedPages != null )
      {
        foreach( int iPageIndex in m_oCurrentDocItem.SubDocItemA.SelectedPages )
        {
          if( iPageIndex >= m_oCurrentDocItem.SubDocItemB.Document.DocCatalog.Pages.Count )
          {
            return false;
          }
        }
        m_oCurrentDocItem.SubDocItemB.SelectedPages = m_oCurrentDocItem.SubDocItemA.SelectedPages;
        if( m_oCurrentDocItem.SubDocItemA.PageRangeType == PageRangeDocItem.PageRangeEnum.SelectedPages )
        {
          m_oCurrentDocItem.SubDocItemB.PageRangeType = PageRangeDocItem.PageRangeEnum.SelectedPages;
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Disables and empties the controls of each side whose flag is true. Sides whose flag is false
    /// are left untouched rather than enabled.
    /// </summary>
    private void EnableDisableAControls( bool pDisableA, bool pDisableB )
    {
      bool bDisableBeforeDisable = m_bDisableUpdates;
      m_bDisableUpdates = true;

      if( pDisableA )
      {
        this.radioButtonAllPages.Enabled = this.radioButtonSelectedPages.Enabled = this.radioButtonPages.Enabled = false;
        this.textBoxStartPage.Enabled = this.textBoxEndPage.Enabled = false;
        // Clear the controls when disabled...
        this.textBoxStartPage.Text = this.textBoxEndPage.Text = this.labelPagesOf.Text = "";
      }
      if( pDisableB )
      {
        this.radioButtonAllPagesOrig.Enabled = this.radioButtonSelectedPagesOrig.Enabled = this.radioButtonPagesOrig.Enabled = false;
        this.textBoxStartPageOrig.Enabled = this.textBoxEndPageOrig.Enabled = false;
        // Clear the controls when disabled...
        this.textBoxStartPageOrig.Text = this.textBoxEndPageOrig.Text = this.labelPagesOfOrig.Text = "";
      }
      m_bDisableUpdates = bDisableBeforeDisable;
    }

    //iterate through all of the page ranges, and make the corresponding controls active/non-active
    private void EnableControls( bool pEnableA, bool pEnableB )
    {
      // The selected-pages radio is enabled only when that side has a page list. The start and end
      // boxes follow the page-range radio's current Checked state.
      bool bDisableBeforeDisable = m_bDisableUpdates;
      m_bDisableUpdates = true;

      if( pEnableA && m_oCurrentDocItem != null && m_oCurrentDocItem.SubDocItemA != null )
      {
        this.radioButtonAllPages.Enabled = true;
        this.radioButtonPages.Enabled = true;
        this.textBoxStartPage.Enabled = this.radioButtonPages.Checked;
        this.textBoxEndPage.Enabled = this.radioButtonPages.Checked;
        this.radioButtonSelectedPages.Enabled = ( m_oCurrentDocItem.SubDocItemA.SelectedPages != null );
      }

      if( pEnableB && m_oCurrentDocItem != null && m_oCurrentDocItem.SubDocItemB != null )
      {
        this.radioButtonAllPagesOrig.Enabled = true;
        this.radioButtonPagesOrig.Enabled = true;
        this.textBoxStartPageOrig.Enabled = this.radioButtonPagesOrig.Checked;
        this.textBoxEndPageOrig.Enabled = this.radioButtonPagesOrig.Checked;
        this.radioButtonSelectedPagesOrig.Enabled = ( m_oCurrentDocItem.SubDocItemB.SelectedPages != null );
      }

      m_bDisableUpdates = bDisableBeforeDisable;
    }

    #endregion

    #region Open/Save Documents and Page Ranges
    /// <summary>
    /// Position of the current pair in the list, read-only to subclasses, which change it through
    /// the navigation methods.
    /// </summary>
    protected int DocItemIndex
    {
      get
      {
        return m_iDocItemIndex;
      }
    }

    /// <summary>
    /// Assumes the list has at least one pair, otherwise indexing throws. It does not refresh the
    /// display.
    /// </summary>
    protected void DocItemIndexReset()
    {
      m_iDocItemIndex = 0;
      m_oCurrentDocItem = m_oDocItemList[0];
    }

    /// <summary>
    /// Refresh is skipped while updates are disabled; the caller is expected to refresh once its
    /// initialisation is done.
    /// </summary>
    protected bool DocItemNext()
    {
      if( DocItemListCanGoNext )
      {
        m_iDocItemIndex++;
        m_oCurrentDocItem = m_oDocItemList[m_iDocItemIndex];
        // updates will be disabled when initializing... wait until init is complete to update display
        if( !m_bDisableUpdates )
        {
          RefreshDisplay();
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Mirrors DocItemNext, moving back one pair and refreshing the display only when updates are
    /// enabled.
    /// </summary>
    protected bool DocItemPrevious()
    {
      if( DocItemListCanGoPrevious )
      {
        m_iDocItemIndex--;
        m_oCurrentDocItem = m_oDocItemList[m_iDocItemIndex];
        // updates will be disabled when initializing... wait until init is complete to update display
        if( !m_bDisableUpdates )
        {
          RefreshDisplay();
        }
        return true;
      }
      return false;
    }

    protected int DocItemListCount
    {
      get
      {
        return m_oDocItemList.Count;
      }
    }

    /// <summary>
    /// Example: with 3 pairs, indexes 0 and 1 can advance and index 2 cannot. With an empty list, 0
    /// &lt; -1 is false.
    /// </summary>
    protected bool DocItemListCanGoNext
    {
      get
      {
        return ( m_iDocItemIndex < ( m_oDocItemList.Count - 1 ) );
      }
    }

    protected bool DocItemListCanGoPrevious
    {
      get
      {
        return ( m_iDocItemIndex > 0 );
      }
    }

    protected List<CompareDocsItem> DocItemList
    {
      get
      {
        return m_oDocItemList;
      }
    }

    /// <summary>
    /// The getter creates the collection on first use. The setter closes every document in the old
    /// collection before replacing it, so assigning null also closes them.
    /// </summary>
    protected DradeZa.Documents TmpDocuments
    {
      get
      {
        if( m_oTmpDocuments == null )
        {
          m_oTmpDocuments = new DradeZa.Documents();
        }
        return m_oTmpDocuments;
      }
      set
      {
        if( m_oTmpDocuments != null )
        {
          m_oTmpDocuments.CloseAll( false, false );
        }
        m_oTmpDocuments = value;
      }
    }

    /// <summary>
    /// Puts pDoc on the A side with no selection and page 0. If there is no current pair, a new
    /// pair with an empty B side is appended. Otherwise only A is replaced and B is kept. Requires
    /// Init to have created the list.
    /// </summary>
    protected void SetCurrentDocument( Document pDoc )
    {
      if( m_oCurrentDocItem == null )
      {
        m_oCurrentDocItem = new CompareDocsItem( new PageRangeDocItem( pDoc, null, 0 ), null );
        m_oDocItemList.Add( m_oCurrentDocItem );
      }
      else
      {
        m_oCurrentDocItem.SetSubDocItemA( new PageRangeDocItem( pDoc, null, 0 ) );
      }
      RefreshDisplay();
    }

    /// <summary>
    /// Mirrors SetCurrentDocument for the B side, keeping any existing A side.
    /// </summary>
    protected void SetCurrentDocumentOrig( Document pDoc )
    {
      if( m_oCurrentDocItem == null )
      {
        m_oCurrentDocItem = new CompareDocsItem( null, new PageRangeDocItem( pDoc, null, 0 ) );
        m_oDocItemList.Add( m_oCurrentDocItem );
      }
      else
      {
        m_oCurrentDocItem.SetSubDocItemB( new PageRangeDocItem( pDoc, null, 0 ) );
      }
      RefreshDisplay();
    }

    //open a document
    protected Document OpenSingleDocument( string file )
    {
      // Reuses a document already open in the main Redline collection. Otherwise it opens the file
      // into TmpDocuments and rejects any result other than NewDocument. Returns null for packages
      // and for secured documents that lack assemble permission, which also raise a warning naming
      // the file and this dialog's title. Format exceptions are logged and reported and give null;
      // other exception types propagate to the caller.
      Documents.DocumentOpenResultEnu oResult;

      try
      {
        Document newDoc = m_oRedline.Documents[file];

        if( newDoc == null )
        {
          newDoc = TmpDocuments.Open( file, out oResult );

          if( oResult != Documents.DocumentOpenResultEnu.NewDocument || newDoc.IsPackage )
          {
            return null;
          }
        }

        // This check also covers documents taken from the main collection, which skip the test
        // above.
        if( newDoc.IsPackage )
        {
          return null;
        }
        else if( newDoc.SecurityEnabled && !newDoc.DocSecurityFlags.CanAssembleDocument )
        {
          StringBuilder sb = new StringBuilder();
          sb.AppendFormat( Resources.str_PackPdfSecurityLevel,
                                      Path.GetFileName( newDoc.FileName ),
                                      this.Text );
          DialogMessage dlg = new DialogMessage( m_oRedline, DialogMessage.DialogMessageEnum.Warn, sb.ToString() );
          dlg.ShowDialog();

          return null;
        }

        return newDoc;
      }
      catch( PDFFileFormateException ex )
      {
        PDFUtil.Report.Err( ex );
        m_oRedline.DoErrorMessage( ex.Message );
        return null;
      }
    }

    /// <summary>
    /// Shared by the three A radios. It runs for the radio being unchecked as well as the one being
    /// checked, and each run stores the type of whichever radio is checked at that moment. It
    /// assumes a current pair with an A side exists, which holds while these radios are enabled.
    /// </summary>
    private void radioButtonDocA_CheckedChanged( object sender, EventArgs e )
    {
      if( !m_bDisableUpdates )
      {
        if( radioButtonPages.Checked )
        {
          textBoxStartPage.Enabled = true;
          textBoxEndPage.Enabled = true;
        }
        else
        {
          textBoxStartPage.Enabled = false;
          textBoxEndPage.Enabled = false;
        }

        if( radioButtonAllPages.Checked )
        {
          m_oCurrentDocItem.SubDocItemA.PageRangeType = PageRangeDocItem.PageRangeEnum.AllPages;
        }
        else if( radioButtonSelectedPages.Checked )
        {
          m_oCurrentDocItem.SubDocItemA.PageRangeType = PageRangeDocItem.PageRangeEnum.SelectedPages;
        }
        else if( radioButtonPages.Checked )
        {
          m_oCurrentDocItem.SubDocItemA.PageRangeType = PageRangeDocItem.PageRangeEnum.PageRange;
        }
        RefreshDisplay();
      }
    }

    /// <summary>
    /// Exposes the one-based StartPage as zero-based: a StartPage of 3 reads as 2, and setting 2
    /// stores 3. Reads 0 when there is no A side.
    /// </summary>
    internal int StartPageDocA
    {
      get
      {
        if( m_oCurrentDocItem.SubDocItemA != null )
        {
          return m_oCurrentDocItem.SubDocItemA.StartPage - 1;
        }
        return 0;
      }
      set
      {
        if( m_oCurrentDocItem.SubDocItemA != null )
        {
          m_oCurrentDocItem.SubDocItemA.StartPageSet( value + 1, true );
        }
      }
    }

    /// <summary>
    /// Mirrors StartPageDocA for the end page, subtracting 1 on read and adding 1 on write.
    /// </summary>
    internal int EndPageDocA
    {
      get
      {
        if( m_oCurrentDocItem.SubDocItemA != null )
        {
          return m_oCurrentDocItem.SubDocItemA.EndPage - 1;
        }
        return 0;
      }
      set
      {
        if( m_oCurrentDocItem.SubDocItemA != null )
        {
          m_oCurrentDocItem.SubDocItemA.EndPageSet( value + 1, true );
        }
      }
    }

    /// <summary>
    /// Empty text returns without touching the model, so the user can clear the box and type.
    /// Non-numeric text keeps the old start page. Only values from 1 to the page count are stored;
    /// for example "12" in a 10-page document is ignored. Both boxes are then rewritten from the
    /// pair, so the text always shows the stored values.
    /// </summary>
    private void textBoxStartPage_TextChanged( object sender, EventArgs e )
    {
      if( !m_bDisableUpdates )
      {
        int iNewStartPage = m_oCurrentDocItem.SubDocItemA.StartPage;
        try
        {
          if( textBoxStartPage.Text.Length > 0 )
          {
            iNewStartPage = int.Parse( textBoxStartPage.Text );
          }
          else
          {
            return;
          }
        }
        catch( Exception )
        {
          // eat exception
        }

        if( iNewStartPage <= m_oCurrentDocItem.SubDocItemA.Document.DocCatalog.Pages.Count && iNewStartPage > 0 )
        {
          m_oCurrentDocItem.SubDocItemA.StartPageSet( iNewStartPage, true );
        }

        // disable updates to avoid infinite loop with TextChanged events
        m_bDisableUpdates = true;
        textBoxStartPage.Text = m_oCurrentDocItem.SubDocItemA.StartPage.ToString();
        textBoxEndPage.Text = m_oCurrentDocItem.SubDocItemA.EndPage.ToString();
        RefreshDisplay();
        m_bDisableUpdates = false;

      }
    }

    /// <summary>
    /// On losing focus, the start box is rewritten from the stored value, so a blank or rejected
    /// entry is replaced by the current start page.
    /// </summary>
    private void textBoxStartPage_Leave( object sender, EventArgs e )
    {
      if( !m_bDisableUpdates && m_oCurrentDocItem != null && m_oCurrentDocItem.SubDocItemA != null )
      {
        // disable updates to avoid infinite loop with TextChanged events
        m_bDisableUpdates = true;

        textBoxStartPage.Text = m_oCurrentDocItem.SubDocItemA.StartPage.ToString();
        RefreshDisplay();

        m_bDisableUpdates = false;
      }
    }


    /// <summary>
    /// Same parsing and bounds as the start box, but EndPageSet gets false here while typing and
    /// true in the Leave handler. Only the end box is rewritten.
    /// </summary>
    private void textBoxEndPage_TextChanged( object sender, EventArgs e )
    {
      if( !m_bDisableUpdates )
      {
        int iNewEndPage = m_oCurrentDocItem.SubDocItemA.EndPage;
        try
        {
          if( textBoxEndPage.Text.Length > 0 )
          {
            iNewEndPage = int.Parse( textBoxEndPage.Text );
          }
          else
          {
            return;
          }
        }
        catch( Exception )
        {
          // eat exception
        }

        if( iNewEndPage <= m_oCurrentDocItem.SubDocItemA.Document.DocCatalog.Pages.Count && iNewEndPage > 0 )
        {
          m_oCurrentDocItem.SubDocItemA.EndPageSet( iNewEndPage, false );
        }

        // disable updates to avoid infinite loop with TextChanged events
        m_bDisableUpdates = true;

        textBoxEndPage.Text = m_oCurrentDocItem.SubDocItemA.EndPage.ToString();
        RefreshDisplay();

        m_bDisableUpdates = false;
      }
    }

    /// <summary>
    /// Parses again and commits with EndPageSet(..., true). Empty text restores the flag and
    /// returns, leaving the box blank.
    /// </summary>
    private void textBoxEndPage_Leave( object sender, EventArgs e )
    {
      if( !m_bDisableUpdates && m_oCurrentDocItem != null && m_oCurrentDocItem.SubDocItemA != null )
      {
        // disable updates to avoid infinite loop with TextChanged events
        m_bDisableUpdates = true;

        int iNewEndPage = m_oCurrentDocItem.SubDocItemA.EndPage;
        try
        {
          if( textBoxEndPage.Text.Length > 0 )
          {
            iNewEndPage = int.Parse( textBoxEndPage.Text );
          }
          else
          {
            m_bDisableUpdates = false;
            return;
          }
        }
        catch( Exception )
        {
          // eat exception
        }

        if( iNewEndPage <= m_oCurrentDocItem.SubDocItemA.Document.DocCatalog.Pages.Count && iNewEndPage > 0 )
        {
          m_oCurrentDocItem.SubDocItemA.EndPageSet( iNewEndPage, true );
        }

        textBoxEndPage.Text = m_oCurrentDocItem.SubDocItemA.EndPage.ToString();
        RefreshDisplay();

        m_bDisableUpdates = false;
      }
    }


    /// <summary>
    /// Shared by the three B radios, with the same behaviour as the A handler but writing the type
    /// of the B side.
    /// </summary>
    private void radioButtonDocB_CheckedChanged( object sender, EventArgs e )
    {
      if( !m_bDisableUpdates )
      {

        if( radioButtonPagesOrig.Checked )
        {
          textBoxStartPageOrig.Enabled = true;
          textBoxEndPageOrig.Enabled = true;
        }
        else
        {
          textBoxStartPageOrig.Enabled = false;
          textBoxEndPageOrig.Enabled = false;
        }

        if( radioButtonAllPagesOrig.Checked )
        {
          m_oCurrentDocItem.SubDocItemB.PageRangeType = PageRangeDocItem.PageRangeEnum.AllPages;
        }
        else if( radioButtonSelectedPagesOrig.Checked )
        {
          m_oCurrentDocItem.SubDocItemB.PageRangeType = PageRangeDocItem.PageRangeEnum.SelectedPages;
        }
        else if( radioButtonPagesOrig.Checked )
        {
          m_oCurrentDocItem.SubDocItemB.PageRangeType = PageRangeDocItem.PageRangeEnum.PageRange;
        }
        RefreshDisplay();
      }
    }

    /// <summary>
    /// B-side counterpart of textBoxStartPage_TextChanged, checking the entry against the B
    /// document's page count.
    /// </summary>
    private void textBoxStartPageB_TextChanged( object sender, EventArgs e )
    {
      if( !m_bDisableUpdates )
      {
        int iNewStartPage = m_oCurrentDocItem.SubDocItemB.StartPage;

        try
        {
          if( textBoxStartPageOrig.Text.Length > 0 )
          {
            iNewStartPage = int.Parse( textBoxStartPageOrig.Text );
          }
          else
          {
            return;
          }
        }
        catch( Exception )
        {
          // eat exception
        }

        if( iNewStartPage <= m_oCurrentDocItem.SubDocItemB.Document.DocCatalog.Pages.Count && iNewStartPage > 0 )
        {
          m_oCurrentDocItem.SubDocItemB.StartPageSet( iNewStartPage, true );
        }

        // disable updates to avoid infinite loop with TextChanged events
        m_bDisableUpdates = true;
        textBoxStartPageOrig.Text = m_oCurrentDocItem.SubDocItemB.StartPage.ToString();
        textBoxEndPageOrig.Text = m_oCurrentDocItem.SubDocItemB.EndPage.ToString();
        RefreshDisplay();
        m_bDisableUpdates = false;
      }
    }

    /// <summary>
    /// B-side counterpart of textBoxStartPage_Leave.
    /// </summary>
    private void textBoxStartPageOrig_Leave( object sender, EventArgs e )
    {
      if( !m_bDisableUpdates && m_oCurrentDocItem != null && m_oCurrentDocItem.SubDocItemB != null )
      {
        // disable updates to avoid infinite loop with TextChanged events
        m_bDisableUpdates = true;

        textBoxStartPageOrig.Text = m_oCurrentDocItem.SubDocItemB.StartPage.ToString();
        RefreshDisplay();

        m_bDisableUpdates = false;
      }
    }


    /// <summary>
    /// B-side counterpart of textBoxEndPage_TextChanged, likewise passing false to EndPageSet.
    /// </summary>
    private void textBoxEndPageB_TextChanged( object sender, EventArgs e )
    {
      if( !m_bDisableUpdates )
      {
        int iNewEndPage = m_oCurrentDocItem.SubDocItemB.EndPage;
        try
        {
          if( textBoxEndPageOrig.Text.Length > 0 )
          {
            iNewEndPage = int.Parse( textBoxEndPageOrig.Text );
          }
          else
          {
            return;
          }
        }
        catch( Exception )
        {
          // eat exception
        }

        if( iNewEndPage <= m_oCurrentDocItem.SubDocItemB.Document.DocCatalog.Pages.Count && iNewEndPage > 0 )
        {
          m_oCurrentDocItem.SubDocItemB.EndPageSet( iNewEndPage, false );
        }

        // disable updates to avoid infinite loop with TextChanged events
        m_bDisableUpdates = true;

        textBoxEndPageOrig.Text = m_oCurrentDocItem.SubDocItemB.EndPage.ToString();
        RefreshDisplay();

        m_bDisableUpdates = false;
      }
    }

    /// <summary>
    /// B-side counterpart of textBoxEndPage_Leave, committing with true.
    /// </summary>
    private void textBoxEndPageOrig_Leave( object sender, EventArgs e )
    {
      if( !m_bDisableUpdates && m_oCurrentDocItem != null && m_oCurrentDocItem.SubDocItemB != null )
      {
        // disable updates to avoid infinite loop with TextChanged events
        m_bDisableUpdates = true;

        int iNewEndPage = m_oCurrentDocItem.SubDocItemB.EndPage;
        try
        {
          if( textBoxEndPageOrig.Text.Length > 0 )
          {
            iNewEndPage = int.Parse( textBoxEndPageOrig.Text );
          }
          else
          {
            m_bDisableUpdates = false;
            return;
          }
        }
        catch( Exception )
        {
          // eat exception
        }

        if( iNewEndPage <= m_oCurrentDocItem.SubDocItemB.Document.DocCatalog.Pages.Count && iNewEndPage > 0 )
        {
          m_oCurrentDocItem.SubDocItemB.EndPageSet( iNewEndPage, true );
        }

        textBoxEndPageOrig.Text = m_oCurrentDocItem.SubDocItemB.EndPage.ToString();
        RefreshDisplay();

        m_bDisableUpdates = false;
      }
    }

    #endregion

    #endregion

    #region Common methods

    // this can be called in either the main thread or from a background compare thread
    protected void ShowAbortError( string pError, bool pLog )
    {
      // When called off the UI thread, it re-enters itself on the UI thread through Invoke. Invoke
      // is synchronous, so the calling thread waits until the message dialog is closed. Logging
      // happens only when pLog is true.
      if( !this.InvokeRequired )
      {
        if( pLog )
        {
          PDFUtil.Report.Err( this.Text, pError );
        }

        DialogMessage dlg = new DialogMessage( m_oRedline, DialogMessage.DialogMessageEnum.Warn, pError );
        dlg.ShowDialog( this );
      }
      else
      {
        this.Invoke( new ShowErrorDelegate( ShowAbortError ), new object[] { pError, pLog } );
      }
    }

    /// <summary>
    /// After this, the list members are null and methods that use the list fail until Init runs
    /// again. Only documents in the temporary collection are closed; documents reused from the main
    /// collection stay open.
    /// </summary>
    protected virtual void CleanUp()
    {
      m_oCurrentDocItem = null;
      m_oDocItemList = null;
      m_iDocItemIndex = 0;

      if( m_oTmpDocuments != null )
      {
        m_oTmpDocuments.CloseAll( false, false );
        m_oTmpDocuments = null;
      }
    }

    /// <summary>
    /// Matches ShowAbortError's signature so the method can be passed to Invoke.
    /// </summary>
    protected delegate void ShowErrorDelegate( string pError, bool pLog );

    /// <summary>
    /// If any page text box has focus, the close is cancelled and DialogResult is reset, so OK has
    /// to be pressed again. Moving focus away raises the box's Leave handler, which commits or
    /// restores its text. For an end box, focus goes to the start box and then back, so only the
    /// end box's Leave runs and the end box keeps focus.
    /// </summary>
    private void DialogCompareBase_FormClosing( object sender, FormClosingEventArgs e )
    {
      if( this.ActiveControl == textBoxEndPage )
      {
        e.Cancel = true;
        DialogResult = DialogResult.None;
        textBoxStartPage.Focus();
        textBoxEndPage.Focus();
      }
      if( this.ActiveControl == textBoxStartPage )
      {
        e.Cancel = true;
        DialogResult = DialogResult.None;
        textBoxEndPage.Focus();
      }

      if( this.ActiveControl == textBoxEndPageOrig )
      {
        e.Cancel = true;
        DialogResult = DialogResult.None;
        textBoxStartPageOrig.Focus();
        textBoxEndPageOrig.Focus();
      }
      if( this.ActiveControl == textBoxStartPageOrig )
      {
        e.Cancel = true;
        DialogResult = DialogResult.None;
        textBoxEndPageOrig.Focus();
      }
    }

    /// <summary>
    /// Disposes the designer component container, which owns the tooltip, then lets the base form
    /// dispose its controls.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    /// <summary>
    /// Designer layout. The three A radios share radioButtonDocA_CheckedChanged and the three B
    /// radios share radioButtonDocB_CheckedChanged. Both All pages radios start checked. buttonOK
    /// and buttonCancel come from the base Dialog and only get resources applied here.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( DialogCompareBase ) );
      this.radioButtonAllPages = new System.Windows.Forms.RadioButton();
      this.radioButtonSelectedPages = new System.Windows.Forms.RadioButton();
      this.labelPagesOf = new System.Windows.Forms.Label();
      this.textBoxEndPage = new System.Windows.Forms.TextBox();
      this.labelPageTo = new System.Windows.Forms.Label();
      this.textBoxStartPage = new System.Windows.Forms.TextBox();
      this.radioButtonPages = new System.Windows.Forms.RadioButton();
      this.groupBoxCompareDoc = new System.Windows.Forms.GroupBox();
      this.groupBoxOriginalDoc = new System.Windows.Forms.GroupBox();
      this.radioButtonSelectedPagesOrig = new System.Windows.Forms.RadioButton();
      this.labelPagesOfOrig = new System.Windows.Forms.Label();
      this.labelToOrig = new System.Windows.Forms.Label();
      this.textBoxEndPageOrig = new System.Windows.Forms.TextBox();
      this.textBoxStartPageOrig = new System.Windows.Forms.TextBox();
      this.radioButtonPagesOrig = new System.Windows.Forms.RadioButton();
      this.radioButtonAllPagesOrig = new System.Windows.Forms.RadioButton();
      this.toolTipCompareDocuments = new System.Windows.Forms.ToolTip( this.components );
      this.groupBoxCompareDoc.SuspendLayout();
      this.groupBoxOriginalDoc.SuspendLayout();
      this.SuspendLayout();
      // 
      // buttonOK
      // 
      resources.ApplyResources( this.buttonOK, "buttonOK" );
      // 
      // buttonCancel
      // 
      resources.ApplyResources( this.buttonCancel, "buttonCancel" );
      // 
      // radioButtonAllPages
      // 
      resources.ApplyResources( this.radioButtonAllPages, "radioButtonAllPages" );
      this.radioButtonAllPages.Checked = true;
      this.radioButtonAllPages.Name = "radioButtonAllPages";
      this.radioButtonAllPages.TabStop = true;
      this.radioButtonAllPages.UseVisualStyleBackColor = true;
      this.radioButtonAllPages.CheckedChanged += new System.EventHandler( this.radioButtonDocA_CheckedChanged );
      // 
      // radioButtonSelectedPages
      // 
      resources.ApplyResources( this.radioButtonSelectedPages, "radioButtonSelectedPages" );
      this.radioButtonSelectedPages.AutoEllipsis = true;
      this.radioButtonSelectedPages.Name = "radioButtonSelectedPages";
      this.radioButtonSelectedPages.UseVisualStyleBackColor = true;
      this.radioButtonSelectedPages.CheckedChanged += new System.EventHandler( this.radioButtonDocA_CheckedChanged );
      // 
      // labelPagesOf
      // 
      resources.ApplyResources( this.labelPagesOf, "labelPagesOf" );
      this.labelPagesOf.Name = "labelPagesOf";
      // 
      // textBoxEndPage
      // 
      resources.ApplyResources( this.textBoxEndPage, "textBoxEndPage" );
      this.textBoxEndPage.Name = "textBoxEndPage";
      this.textBoxEndPage.TextChanged += new System.EventHandler( this.textBoxEndPage_TextChanged );
      this.textBoxEndPage.Leave += new System.EventHandler( this.textBoxEndPage_Leave );
      // 
      // labelPageTo
      // 
      resources.ApplyResources( this.labelPageTo, "labelPageTo" );
      this.labelPageTo.Name = "labelPageTo";
      // 
      // textBoxStartPage
      // 
      resources.ApplyResources( this.textBoxStartPage, "textBoxStartPage" );
      this.textBoxStartPage.Name = "textBoxStartPage";
      this.textBoxStartPage.TextChanged += new System.EventHandler( this.textBoxStartPage_TextChanged );
      this.textBoxStartPage.Leave += new System.EventHandler( this.textBoxStartPage_Leave );
      // 
      // radioButtonPages
      // 
      resources.ApplyResources( this.radioButtonPages, "radioButtonPages" );
      this.radioButtonPages.Name = "radioButtonPages";
      this.radioButtonPages.UseVisualStyleBackColor = true;
      this.radioButtonPages.CheckedChanged += new System.EventHandler( this.radioButtonDocA_CheckedChanged );
      // 
      // groupBoxCompareDoc
      // 
      this.groupBoxCompareDoc.Controls.Add( this.radioButtonAllPages );
      this.groupBoxCompareDoc.Controls.Add( this.labelPagesOf );
      this.groupBoxCompareDoc.Controls.Add( this.radioButtonSelectedPages );
      this.groupBoxCompareDoc.Controls.Add( this.textBoxEndPage );
      this.groupBoxCompareDoc.Controls.Add( this.radioButtonPages );
      this.groupBoxCompareDoc.Controls.Add( this.labelPageTo );
      this.groupBoxCompareDoc.Controls.Add( this.textBoxStartPage );
      resources.ApplyResources( this.groupBoxCompareDoc, "groupBoxCompareDoc" );
      this.groupBoxCompareDoc.Name = "groupBoxCompareDoc";
      this.groupBoxCompareDoc.TabStop = false;
      // 
      // groupBoxOriginalDoc
      // 
      this.groupBoxOriginalDoc.Controls.Add( this.radioButtonSelectedPagesOrig );
      this.groupBoxOriginalDoc.Controls.Add( this.labelPagesOfOrig );
      this.groupBoxOriginalDoc.Controls.Add( this.labelToOrig );
      this.groupBoxOriginalDoc.Controls.Add( this.textBoxEndPageOrig );
      this.groupBoxOriginalDoc.Controls.Add( this.textBoxStartPageOrig );
      this.groupBoxOriginalDoc.Controls.Add( this.radioButtonPagesOrig );
      this.groupBoxOriginalDoc.Controls.Add( this.radioButtonAllPagesOrig );
      resources.ApplyResources( this.groupBoxOriginalDoc, "groupBoxOriginalDoc" );
      this.groupBoxOriginalDoc.Name = "groupBoxOriginalDoc";
      this.groupBoxOriginalDoc.TabStop = false;
      // 
      // radioButtonSelectedPagesOrig
      // 
      resources.ApplyResources( this.radioButtonSelectedPagesOrig, "radioButtonSelectedPagesOrig" );
      this.radioButtonSelectedPagesOrig.AutoEllipsis = true;
      this.radioButtonSelectedPagesOrig.Name = "radioButtonSelectedPagesOrig";
      this.radioButtonSelectedPagesOrig.UseVisualStyleBackColor = true;
      this.radioButtonSelectedPagesOrig.CheckedChanged += new System.EventHandler( this.radioButtonDocB_CheckedChanged );
      // 
      // labelPagesOfOrig
      // 
      resources.ApplyResources( this.labelPagesOfOrig, "labelPagesOfOrig" );
      this.labelPagesOfOrig.Name = "labelPagesOfOrig";
      // 
      // labelToOrig
      // 
      resources.ApplyResources( this.labelToOrig, "labelToOrig" );
      this.labelToOrig.Name = "labelToOrig";
      // 
      // textBoxEndPageOrig
      // 
      resources.ApplyResources( this.textBoxEndPageOrig, "textBoxEndPageOrig" );
      this.textBoxEndPageOrig.Name = "textBoxEndPageOrig";
      this.textBoxEndPageOrig.TextChanged += new System.EventHandler( this.textBoxEndPageB_TextChanged );
      this.textBoxEndPageOrig.Leave += new System.EventHandler( this.textBoxEndPageOrig_Leave );
      // 
      // textBoxStartPageOrig
      // 
      resources.ApplyResources( this.textBoxStartPageOrig, "textBoxStartPageOrig" );
      this.textBoxStartPageOrig.Name = "textBoxStartPageOrig";
      this.textBoxStartPageOrig.TextChanged += new System.EventHandler( this.textBoxStartPageB_TextChanged );
      this.textBoxStartPageOrig.Leave += new System.EventHandler( this.textBoxStartPageOrig_Leave );
      // 
      // radioButtonPagesOrig
      // 
      resources.ApplyResources( this.radioButtonPagesOrig, "radioButtonPagesOrig" );
      this.radioButtonPagesOrig.Name = "radioButtonPagesOrig";
      this.radioButtonPagesOrig.UseVisualStyleBackColor = true;
      this.radioButtonPagesOrig.CheckedChanged += new System.EventHandler( this.radioButtonDocB_CheckedChanged );
      // 
      // radioButtonAllPagesOrig
      // 
      resources.ApplyResources( this.radioButtonAllPagesOrig, "radioButtonAllPagesOrig" );
      this.radioButtonAllPagesOrig.Checked = true;
      this.radioButtonAllPagesOrig.Name = "radioButtonAllPagesOrig";
      this.radioButtonAllPagesOrig.TabStop = true;
      this.radioButtonAllPagesOrig.UseVisualStyleBackColor = true;
      this.radioButtonAllPagesOrig.CheckedChanged += new System.EventHandler( this.radioButtonDocB_CheckedChanged );
      // 
      // DialogCompareBase
      // 
      resources.ApplyResources( this, "$this" );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add( this.groupBoxOriginalDoc );
      this.Controls.Add( this.groupBoxCompareDoc );
      this.Name = "DialogCompareBase";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this.DialogCompareBase_FormClosing );
      this.Controls.SetChildIndex( this.buttonOK, 0 );
      this.Controls.SetChildIndex( this.buttonCancel, 0 );
      this.Controls.SetChildIndex( this.groupBoxCompareDoc, 0 );
      this.Controls.SetChildIndex( this.groupBoxOriginalDoc, 0 );
      this.groupBoxCompareDoc.ResumeLayout( false );
      this.groupBoxCompareDoc.PerformLayout();
      this.groupBoxOriginalDoc.ResumeLayout( false );
      this.groupBoxOriginalDoc.PerformLayout();
      this.ResumeLayout( false );
    }

    #endregion
  }
}
