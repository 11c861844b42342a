using System;
using PDF = DradeZa;

namespace Mirilix.Windows.Support.Batch
{
  /// <summary>
  /// A batch entry for an already opened document; path, size and date come from its LocalFileName.
  /// </summary>
  public class BatchDocumentItem : BatchItem, IComparable
 {
    #region Properties

    PDF.Document _document;
    public override PDF.Document Document
     {
       get { return _document; }
     }

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="BatchDocumentItem"/> class.
    /// </summary>
    /// <param name="pDoc">The document.</param>
    public BatchDocumentItem(PDF.Document pDoc) : 
		base(pDoc.LocalFileName)
    {
      _document = pDoc;
    }
  }
}
