/*
 * Builds and edits a PDF page tree in which each PDFPages node wraps a Pages dictionary and keeps
 * its kids, Page leaves and nested PDFPages nodes, in document order. The loading constructor
 * walks the Kids array recursively, numbers pages through a shared ref index, and registers each
 * page with the catalog's root Pages through AddPageRef. It also repairs unresolvable kids and a
 * catalog that points straight at a Page. Page counts are cached per node and kept in step by
 * IncPages, which rewrites Count up the parent chain and removes nodes that become empty. Indexed
 * lookup and InsertPages find a position by subtracting each subtree's count, and other methods
 * walk the tree to unload, dispose or load each page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa
{
  internal class PDFPages : DocObject, IDisposable, IEnumerable<Page>
  {
    internal const string KEY_TYPE = "Type";
    internal const string KEY_PARENT = "Parent";
    internal const string KEY_KIDS = "Kids";
    internal const string KEY_COUNT = "Count";
    internal const string VAL_TYPE_PAGES = "Pages";
    internal const string VAL_TYPE_PAGE = "Page";

    /// <summary>
    /// Makes a new empty node owned directly by the document: its dictionary is added to the
    /// document with Type Pages, an empty Kids array and Count 0.
    /// </summary>
    internal PDFPages( Document pDoc )
      : base( pDoc, new PDFDictionary() )
    {
      m_oKids = new List<DocObject>();
      m_iCount = -1;
      m_oDoc.Add( m_oDict );
      m_oDict[KEY_TYPE] = new PDFName( VAL_TYPE_PAGES, false );
      PDFArray kids = new PDFArray();
      m_oDict[KEY_KIDS] = kids;
      PDFNumber count = new PDFNumberInt( 0 );
      m_oDict[KEY_COUNT] = count;
    }

    /// <summary>
    /// Same empty node as the constructor above, but with pParent as its parent object.
    /// </summary>
    internal PDFPages( DocObject pParent )
      : base( pParent, new PDFDictionary() )
    {
      m_oKids = new List<DocObject>();
      m_iCount = -1;
      m_oDoc.Add( m_oDict );
      m_oDict[KEY_TYPE] = new PDFName( VAL_TYPE_PAGES, false );
      PDFArray kids = new PDFArray();
      m_oDict[KEY_KIDS] = kids;
      PDFNumber count = new PDFNumberInt( 0 );
      m_oDict[KEY_COUNT] = count;
    }

    /// <summary>
    /// Loads a node from an existing dictionary. pIndex is the index for the next page found and
    /// comes back past the last page in this subtree, so sibling subtrees continue the numbering.
    /// </summary>
    internal PDFPages( DocObject pParent, PDFDictionary pDict, ref int pIndex )
      : base( pParent, pDict )
    {
      m_oKids = new List<DocObject>();
      m_iCount = -1;
      // Kids may be an indirect reference, so it is resolved first; a null result under a
      // DocCatalog parent means the catalog's entry held a page dictionary.
      PDFArray kids = m_oDoc.GetXRefItem( m_oDict[KEY_KIDS] ) as PDFArray;

      // PDF was created by backward slash w/o "Pages"
      // "Page" was assigned to a DocCatalog's dictionary rather than "Pages".
      if ( kids == null && pParent is DocCatalog )
      {
        // Create a page node that contains an default empty page.
        m_oDict = new PDFDictionary();
        // m_oDict now holds the new dictionary, so this node stands for the new Pages node from
        // here on and pDict becomes its only page.
        m_oDoc.Add( m_oDict );

        // Attach the page node to a DocCatalog's dictionary.
        ( (DocCatalog)pParent ).m_oDict[PDFPages.VAL_TYPE_PAGES] = this.PDFXRefPtr;
        ( (DocCatalog)pParent ).m_oDict.Remove( "OpenAction" );

        // Pages dictionary settings: assigned as page node
        m_oDict[KEY_TYPE] = new PDFName( VAL_TYPE_PAGES, false );

        // Turn the old one Page dictionary into the new one Pages dictionary.
        PDFName pageType = pDict[KEY_TYPE] as PDFName;
        // A missing Type is taken as Page; any other Type is only reported, and the new node then
        // carries just its Type.
        if ( pageType == null )
          pageType = new PDFName( VAL_TYPE_PAGE, false );

        if ( pageType.Value == VAL_TYPE_PAGE )
        {
          // Add "Parent" key and values to a old page node's dictionary
          pDict[PDFPages.KEY_PARENT] = this.PDFXRefPtr;
          
          // Create a Page
          Page page = new Page( this, pDict, pIndex++ );
          m_oKids.Add( page );
          m_oDoc.DocCatalog.Pages.AddPageRef( page );

          // Pages dictionary settings: count and kids
          kids = new PDFArray();
          kids.Add( page.PDFXRefPtr );
          m_oDict[KEY_KIDS] = kids;
          PDFNumber count = new PDFNumberInt( 1 );
          m_oDict[KEY_COUNT] = count;
        }
        else
        {
          PDFUtil.Report.Err( "Other Page Type : " + pageType.Value );
        }
        return;
      }

      if ( kids != null )
      {
        // Each kid gets its own try, so one unreadable entry is skipped without losing the pages
        // after it.
        for ( int i = 0; i < kids.Length; i++ )
        {
          try
          {
            PDFObject kid = kids[i];
            PDFDictionary kidDict = m_oDoc.GetXRefItem( kid ) as PDFDictionary;
            // A kid that does not resolve to a dictionary is replaced, inside a transaction, by a
            // dictionary from Page.CreateBlackPageDict, so the page numbering stays whole; if that
            // fails, the transaction is cancelled and the kid is skipped.
            if ( kidDict == null )
            {
              // Create a Page.
              try
              {
                m_oDoc.TransactionStart( "*" );
                m_oDoc.Edit( kids );

                Page page = null;
                PDFDictionary pageDict = Page.CreateBlackPageDict();

                m_oDoc.Add( pageDict );
                kids[i] = pageDict.PDFXRefPtr;

                // Create a Page.
                page = new Page( this, pageDict, pIndex++ );
                m_oKids.Add( page );
                m_oDoc.DocCatalog.Pages.AddPageRef( page );
                m_oDoc.TransactionEnd();
              }
              catch
              {
                m_oDoc.TransactionCancel( true );
              }
              continue;
            }


            // A kid without Type is classed by whether it has a Kids entry.
            PDFName type = kidDict[KEY_TYPE] as PDFName;
            if (type == null)
            {
              if (kidDict[KEY_KIDS] != null)
                type = new PDFName(VAL_TYPE_PAGES, false);
              else
                type = new PDFName(VAL_TYPE_PAGE, false);
            }

            switch ( type.Value )
            {
              // Recursively creates other Pages
              case VAL_TYPE_PAGES:
                if ( kidDict.ContainsKey( KEY_KIDS ) )
                {
                  // Without this check, a Kids entry pointing back at this node or an ancestor
                  // would recurse without end.
                  if ( IsInAncestorChain( kidDict ) )
                    PDFUtil.Report.Err( "Cyclic Pages reference skipped" );
                  else
                    m_oKids.Add( new PDFPages( this, kidDict, ref pIndex ) );
                }
                else // no kids: treat as a Page
                {               
                  Page page = new Page( this, kidDict, pIndex++ );
                  m_oKids.Add( page );
                  m_oDoc.DocCatalog.Pages.AddPageRef( page );
                }
                break;

              // Creates a Page.
              case VAL_TYPE_PAGE:
                Page newPage = new Page( this, kidDict, pIndex++ );
                m_oKids.Add( newPage );
                m_oDoc.DocCatalog.Pages.AddPageRef( newPage );
                break;
              default:
                PDFUtil.Report.Err( "Other Page Type : " + type.Value );
                break;
            }
          }
          catch {} // Don't know what it is.  Skip it.
        }
      }
    }
  

    /// <summary>
    /// Compares by reference with this node and each PDFPages above it, stopping at the first
    /// parent that is not a PDFPages, such as the catalog.
    /// </summary>
    private bool IsInAncestorChain( PDFDictionary pDict )
    {
      PDFPages node = this;
      while ( node != null )
      {
        if ( ReferenceEquals( node.m_oDict, pDict ) )
          return true;
        node = node.m_oParent as PDFPages;
      }
      return false;
    }

    /// <summary>
    /// Disposes every page below this node, depth first; kids are only ever added as Page or
    /// PDFPages, so the cast holds.
    /// </summary>
    public void Dispose()
    {
      foreach ( DocObject docObj in m_oKids )
      {
        if ( docObj is Page )
          ( (Page)docObj ).Dispose();
        else
          ( (PDFPages)docObj ).Dispose();
      }
    }

    /// <summary>
    /// Passes the unload down to every page in the subtree, as do the two methods after it.
    /// </summary>
    internal void UnloadPages()
    {
      foreach ( DocObject docObj in m_oKids )
      {
        if ( docObj is Page )
          ( (Page)docObj ).UnloadPage( true );
        else
          ( (PDFPages)docObj ).UnloadPages();
      }
    }

    internal void UnloadText()
    {
      foreach ( DocObject docObj in m_oKids )
      {
        if ( docObj is Page )
          ( (Page)docObj ).UnloadText();
        else
          ( (PDFPages)docObj ).UnloadText();
      }
    }

    internal void UnloadVector()
    {
      foreach ( DocObject docObj in m_oKids )
      {
        if ( docObj is Page )
          ( (Page)docObj ).UnloadVector();
        else
          ( (PDFPages)docObj ).UnloadVector();
      }
    }

    /// <summary>
    /// Applies a change to this node's page count and passes it up the ancestors. The first call on
    /// a node with no computed count computes it from the kids, which already include the change.
    /// </summary>
    private void IncPages( int pPageCount )
    {
      if ( m_iCount == -1 )
        m_iCount = Count;
      else
        m_iCount += pPageCount;

      // The dictionary is rewritten only when its Count differs, and the node is marked edited
      // first; for example, a cached 3 with pPageCount -1 writes 2.
      if ( ( m_oDict[KEY_COUNT] as PDFNumber ).ValueInt != m_iCount )
      {
        m_oDoc.Edit( this.PDFXRefPtr );
        m_oDict[KEY_COUNT] = new PDFNumberInt( m_iCount );
      }
      if ( m_oParent is PDFPages )
      {
        // A node whose count drops to 0 is taken out of its parent's Kids before the parent
        // applies the same change, and the parent may in turn remove itself.
        if ( m_iCount == 0 )
        {
          ( (PDFPages)m_oParent ).DeletePages( this );
          ( (PDFPages)m_oParent ).IncPages( pPageCount );
        }
        else
          ( (PDFPages)m_oParent ).IncPages( pPageCount );
      }
    }

    /// <summary>
    /// Removes pPages from both the Kids array and the kid list, matching the array entry by its
    /// reference pointer, or by its dictionary when the node has no pointer; the cached count is
    /// left to IncPages.
    /// </summary>
    private void DeletePages( PDFPages pPages )
    {
      PDFArray kids = m_oDoc.GetXRefItem( m_oDict[KEY_KIDS] ) as PDFArray;
      if ( kids != null )
      {
        m_oDoc.Edit( kids.PDFXRefPtrRoot );
        if ( pPages.PDFXRefPtr != null )
          kids.Remove( pPages.PDFXRefPtr );
        else
          kids.Remove( pPages.m_oDict );
        m_oKids.Remove( pPages );
      }
    }

    /// <summary>
    /// Appends pPage at the end of this node, sets its parent and adds one to the counts up the
    /// tree; Kids is used here as a direct array.
    /// </summary>
    internal bool AddPage( Page pPage )
    {
      m_oDoc.Edit( this.PDFXRefPtr );
      m_oKids.Add( pPage );
      m_oDoc.DocCatalog.Pages.AddPageRef( pPage );

      PDFArray kids = m_oDict[KEY_KIDS] as PDFArray;
      kids.Add( pPage.PDFXRefPtr );
      pPage.SetParent( this );
      IncPages( 1 );
      return true;
    }

    /// <summary>
    /// Appends a whole subtree. Kids may be indirect, so it is resolved and marked edited, and the
    /// counts up the tree grow by the subtree's page count.
    /// </summary>
    internal bool AddPages( PDFPages pages )
    {
      m_oDoc.Edit( this.PDFXRefPtr );
      m_oDoc.Edit( pages.PDFXRefPtr );
      m_oKids.Add( pages );

      PDFArray kids = m_oDict[KEY_KIDS] as PDFArray;
      if ( kids == null )
      {
        kids = m_oDoc.GetXRefItem( m_oDict[KEY_KIDS] ) as PDFArray;
        m_oDoc.Edit( kids.PDFXRefPtr );
      }
      if ( kids != null )
        kids.Add( pages.PDFXRefPtr );
      pages.m_oParent = this;
      pages.m_oDict[KEY_PARENT] = this.PDFXRefPtr;
      IncPages( pages.Count );
      return true;
    }

    /// <summary>
    /// Inserts pages so that their first page lands at pIndex among this subtree's pages, and a
    /// negative pIndex appends. With kids [Page, Pages of 3, Page], pIndex 3 drops to 2 at the
    /// first page and then goes into the middle node, which holds more than 2 pages. pIndex 4 drops
    /// to 3 and then to 0, so the insert lands before the last page. An index the loop never brings
    /// to 0 ends in AddPages.
    /// </summary>
    internal bool InsertPages( int pIndex, PDFPages pages )
    {
      // MediaBox, CropBox and Rotate on this node would otherwise apply to the inserted pages by
      // inheritance, so they are first handed down to the current pages and removed here.
      FlattenInheritable();
      if ( pIndex < 0 )
      {
        // Insert at the end.
        pIndex = Count;
      }

      for ( int i = 0; i < m_oKids.Count; i++ )
      {
        if ( pIndex == 0 )
        {
          m_oDoc.Edit( this.PDFXRefPtr );
          m_oDoc.Edit( pages.PDFXRefPtr );
          m_oKids.Insert( i, pages );
          PDFArray kids = m_oDict[KEY_KIDS] as PDFArray;
          if ( kids == null )
          {
            kids = m_oDoc.GetXRefItem( m_oDict[KEY_KIDS] ) as PDFArray;
            m_oDoc.Edit( kids.PDFXRefPtr );
          }
          if ( kids != null )
            kids.Insert( i, pages.PDFXRefPtr );
          pages.m_oParent = this;
          pages.m_oDict[KEY_PARENT] = this.PDFXRefPtr;
          IncPages( pages.Count );
          return true;
        }
        else
        {
          DocObject docObj = m_oKids[i];
          if ( docObj is Page )
            pIndex--;
          else
          {
            int count = ( (PDFPages)docObj ).Count;
            if ( count > pIndex )
              return ( (PDFPages)docObj ).InsertPages( pIndex, pages );
            else
              pIndex -= count;
          }
        }
      }
      return AddPages( pages );
    }

    /// <summary>
    /// Removes the three keys when any one is present and passes the old values, null for absent
    /// ones, to every page below this node.
    /// </summary>
    private void FlattenInheritable()
    {
      PDFObject mediaBox = m_oDict["MediaBox"];
      PDFObject cropBox = m_oDict["CropBox"];
      PDFObject rotate = m_oDict["Rotate"];

      if ( mediaBox != null || cropBox != null || rotate != null )
      {
        m_oDoc.Edit( m_oDict.PDFXRefPtr );
        m_oDict.Remove( "MediaBox" );
        m_oDict.Remove( "CropBox" );
        m_oDict.Remove( "Rotate" );

        foreach ( Page page in this )
          page.FlattenInheritable( mediaBox, cropBox, rotate );
      }
    }

    /// <summary>
    /// Removes pPage from this node's Kids and kid list and lowers the counts by one, which removes
    /// this node from its parent if it becomes empty.
    /// </summary>
    internal void DeletePage( Page pPage )
    {
      m_oDoc.Edit( this.PDFXRefPtr );
      PDFXRefPtr ptr = pPage.PDFXRefPtr;
      PDFArray kids = m_oDict[KEY_KIDS] as PDFArray;
      if ( kids == null )
      {
        kids = m_oDoc.GetXRefItem( m_oDict[KEY_KIDS] ) as PDFArray;
        m_oDoc.Edit( kids.PDFXRefPtr );
      }
      m_oKids.Remove( pPage );
      if ( kids != null )
        kids.Remove( ptr );
      IncPages( -1 );
    }

    /// <summary>
    /// Numbers pages depth first starting at pIndex and returns the next free index; starting at 0
    /// with kids [Page, Pages of 2] gives 0, 1 and 2 and returns 3.
    /// </summary>
    internal int ReindexPages( int pIndex )
    {
      foreach ( DocObject docObj in m_oKids )
      {
        if ( docObj is Page )
          ( (Page)docObj ).SetIndex( pIndex++ );
        else
          pIndex = ( (PDFPages)docObj ).ReindexPages( pIndex );
      }
      return pIndex;
    }

    /// <summary>
    /// -1 in m_iCount means not yet computed; the first read sums the subtree and caches it, and
    /// IncPages keeps it current afterwards.
    /// </summary>
    internal int Count
    {
      get
      {
        if ( m_iCount != -1 )
          return m_iCount;

        int count = 0;
        foreach ( DocObject docObj in m_oKids )
        {
          if ( docObj is Page )
            count++;
          else
            count += ( (PDFPages)docObj ).Count;
        }
        m_iCount = count;
        return count;
      }
    }

    #region Enumerable Methods

    #region IEnumerable<Page> Members

    /// <summary>
    /// Yields pages depth first in Kids order, the same order in which ReindexPages numbers them.
    /// </summary>
    public IEnumerator<Page> GetEnumerator()
    {
      foreach ( DocObject docObj in m_oKids )
      {
        Page page = docObj as Page;
        if ( page != null )
          yield return page;
        else
        {
          foreach ( Page p in ( (PDFPages)docObj ) )
            yield return p;
        }
      }
    }
    #endregion

    #region IEnumerable Members

    /// <summary>
    /// Same walk as the generic enumerator.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
      foreach ( DocObject docObj in m_oKids )
      {
        Page page = docObj as Page;
        if ( page != null )
          yield return page;
        else
        {
          foreach ( Page p in ( (PDFPages)docObj ) )
            yield return p;
        }
      }
    }
    #endregion

    /// <summary>
    /// Walks the kids as InsertPages does, skipping whole subtrees by count; an index at or past
    /// Count gives null.
    /// </summary>
    internal Page this [int index]
    {
      get
      {
        foreach ( DocObject docObj in m_oKids )
        {
          if ( docObj is Page )
          {
            if ( index == 0 )
              return (Page)docObj;
            index--;
          }
          else
          {
            int count = ( (PDFPages)docObj ).Count;
            if ( count > index )
              return ( (PDFPages)docObj )[index];
            else
              index -= count;
          }
        }
        return null;
      }
    }

    /// <summary>
    /// Looks the pointer up through the catalog's root Pages, whichever node this is.
    /// </summary>
    internal Page this [PDFXRefPtr pPtr]
    {
      get { return m_oDoc.DocCatalog.Pages.GetPage( pPtr ); }
    }
    #endregion

    internal void UnloadAnnotations()
    {
      foreach (var page in this)
        page.Annotations.Unload( false );     
    }

    /// <summary>
    /// Loads each page's unloaded annotations in its own thread-pool task and blocks until all
    /// finish, with WaitAll rethrowing task failures as an AggregateException. Each foreach pass
    /// has its own page variable, so each lambda loads its own page.
    /// </summary>
    internal void LoadAnnotations( bool pAnnotsRebuild, bool pBuildReplyStructure = true )
    {
      List<Task> loadList = new List<Task>();

      foreach ( var page in this )
      {
        if ( !page.Annotations.IsLoaded )
          loadList.Add( Task.Run( () => page.Annotations.Load( pAnnotsRebuild, pBuildReplyStructure ) ) );
      }

      Task.WaitAll( loadList.ToArray() );
    }

    internal void DeleteMetadata()
    {
      foreach (DocObject docObj in m_oKids)
      {
        var page = docObj as Page;
        if (page != null)
          page.DeleteMetadata();
        else
        {
          var pdfPages = docObj as PDFPages;
          if (pdfPages != null)
            pdfPages.DeleteMetadata();
        }
      }
    }

    /// <summary>
    /// Returns the index of the first page, in order, whose label equals pPageLable exactly and
    /// case-sensitively; returns false with -1 when none match.
    /// </summary>
    internal bool GetPageIndex(string pPageLable, out int pPageIndex)
    {
      pPageIndex = -1;
      foreach ( var page in this )
      {
        if ( pPageLable == page.PageLabel( false ) )
        {
          pPageIndex = page.Index;
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Kids in Kids array order, holding only Page leaves and PDFPages nodes.
    /// </summary>
    private List<DocObject> m_oKids;
    private int m_iCount;
  }

  /// <summary>
  /// Holds four margins that can be set only through a constructor.
  /// </summary>
  public class PDFReportMargins
  {
    public float Left { get; private set; }
    public float Right { get; private set; }
    public float Top { get; private set; }
    public float Bottom { get; private set; }

    public PDFReportMargins()
    {
      Left = Right = Top = (float)54; // 3/4-inch
      Bottom = (float)72; // 1-inch
    }

    public PDFReportMargins( float pMarginLeft, float pMarginRight, float pMarginTop, float pMarginBottom )
    {
      Left = pMarginLeft;
      Right = pMarginRight;
      Top = pMarginTop;
      Bottom = pMarginBottom;
    }
  }
}
