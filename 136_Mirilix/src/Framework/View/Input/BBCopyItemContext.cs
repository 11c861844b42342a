using Mirilix.Core.Framework;
using DradeZa;
using DradeZa.Util;

namespace Mirilix.Windows.View.Input {
    using Redline = Mirilix.Framework.Redline;
  /// <summary>
  /// Represents which documents a copyitem is to paste into.  By default, the global context, or the one
  /// associated with the application instance, is created.  Other BBCopyItemContext instances can be created to paste
  /// to other documents.
  /// </summary>
#nullable enable
  public class BBCopyItemContext {
    /// <summary>
    /// A null document set marks the global context; Documents and Document then fall back to the
    /// application's own.
    /// </summary>
    private Documents? _documents;
    private Document? _document;
    private int _pageIndex;

    private static BBCopyItemContext _default = new BBCopyItemContext();
    
    public BBCopyItemContext() {
      _documents = null;
      _document = null;
      _pageIndex = 0;
    }

    public BBCopyItemContext(Document doc) {
      _documents = doc.Documents;
      _document = doc;
      _pageIndex = 0;
    }
    
    public BBCopyItemContext(Documents docs) {
      _documents = docs;
      // Each context made from a document set gets its own temporary document to paste into.
      _document = _documents.CreateTempDocument("Filename.pdf");
      _pageIndex = 0;
    }

    public bool IsGlobalContext => _documents is null;
    
    public Documents Documents => _documents ?? Redline.Core.Documents;

    public Document Document => _document ?? Redline.Core.TempDocument;
    
    public Page Page => Document.DocCatalog.Pages[_pageIndex];
    
    
    /// <summary>
    /// If the current page holds more than 500 annotations, a new page is
    /// inserted after it and the page index moves to that new page.
    /// </summary>
    public void ProcessNewPageNeeded() {
      // A page over 500 annotations gets a new page inserted after it, 8.5 by 11, and later pastes
      // go to that page.
      if (Document.DocCatalog.Pages[_pageIndex].Annotations.Count > 500) {
        Document.DocCatalog.Pages.Insert(_pageIndex + 1, 8.5F, 11, 1, Page.PageStyleEnum.Blank);
        ++_pageIndex;
      }
    }
    
#pragma warning disable 612
    /// <summary>
    /// Global contexts resolve to the application's resource store, so all of them share one store.
    /// </summary>
    public GlobalPDFRes GlobalPDFRes => Documents.GlobalPDFRes;
#pragma warning restore 612

    public static BBCopyItemContext Default => _default;
  }
#nullable restore
}
