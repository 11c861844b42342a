using System.Collections.Generic;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using Mirilix.Types.Core.Enums;
using DradeZa.PDFTypes;
using DradeZa.Structures.MetaData;
using DradeZa.Util;
using Mirilix.Core.Utilities;

namespace Mirilix.Script
{
  /// <summary>
  /// Contract for the script-facing document operations; the default implementation treats the last
  /// entry in Documents as the active document.
  /// </summary>
  public abstract class AScriptDocumentsProvider : IScriptDocumentsProvider
  {
    #region Create, Open and Save

    /// <summary>
    /// The collection the create, open and close operations act on.
    /// </summary>
    public abstract Documents Documents { get; }
    /// <summary>
    /// Null when no document is open; the save, close and PDF/A operations act on this document.
    /// </summary>
    public abstract Document ActiveDocument { get; }
    /// <summary>
    /// Implementations may return null where no measurement context exists.
    /// </summary>
    public abstract IAnnotationDimInfo GetActiveContextDimInfo();

    /// <summary>
    /// Create a new document in memory.
    /// </summary>
    /// <param name="pWidth">The width of the page in PDF points.</param>
    /// <param name="pHeight">The height of the page in PDF points.</param>
    /// <param name="pPageCount">The number of pages to start with.</param>
    /// <param name="pPageStyle">The premade pagestyle.</param>
    /// <returns>The new document, or null if the document could not be created.</returns>
    public abstract Document New(float pWidth, float pHeight, int pPageCount, Page.PageStyleEnum pPageStyle);

    /// <summary>
    /// Opens a PDF document.
    /// </summary>
    /// <param name="pFileName">The file path to the pdf.</param>
    /// <returns>The opened document.</returns>
    public abstract Document Open(string pFileName);
    /// <summary>
    /// Overload for password-protected files; failures are reported by exception in the default
    /// implementation.
    /// </summary>
    public abstract Document Open(string pFileName, string pPassword);

    /// <summary>
    /// Saves the document to file, with an optional password. 
    /// If the extension of the file is .txt, saves a text file.
    /// </summary>
    /// <param name="pFileName">The file path to save to.</param>
    /// <param name="pSaveType">The save type to use.</param>
    /// <returns>True if the save was successful, false otherwise.</returns>
    public abstract bool Save(string pFileName, Document.SaveTypeEnum pSaveType);
    /// <summary>
    /// Saves the active document to its current location.
    /// </summary>
    public abstract bool Save(Document.SaveTypeEnum pSaveType);

    /// <summary>
    /// Saves the document to file, using a temp document.
    /// </summary>
    /// <param name="pFileName">The file path to save to.</param>
    /// <returns>True if the save was successful, false otherwise.</returns>
    public abstract bool SaveAsPDFA(string pFileName);
    /// <summary>
    /// Converts the active document in place, replacing its file on success.
    /// </summary>
    public abstract bool SaveAsPDFA();

    /// <summary>
    /// Unlocks the PDFA (Removes the PDFA lock).
    /// </summary>
    /// <param name="pDocument">The document to unlock the PDFA for.</param>
    /// <returns>True if the document is unlocked and not a PDFA.</returns>
    public abstract bool UnlockPDFA(Document pDocument);

    /// <summary>
    /// Closes the active document without saving.
    /// </summary>
    public abstract void Close();

    /// <summary>
    /// Closes all the documents without saving.
    /// </summary>
    public abstract void CloseAll();

    #endregion

    #region Actions

    /// <summary>
    /// Stamps the active document with the stamp in the given filename.
    /// </summary>
    /// <param name="pDocument">The document to stamp.</param>
    /// <param name="pFileName">The full or relative path to the stamp file.</param>
    /// <param name="pOrigin">The justification of the stamp.</param>
    /// <param name="pX">The x location of the stamp.</param>
    /// <param name="pY">The y location of the stamp.</param>
    /// <param name="pRotation">The rotation, in degrees, of the stamp.</param>
    /// <param name="pScale">The scale, in footprints, of the stamp.</param>
    /// <param name="pOpacity">The strength of the stamp (0.0 = opaque, 1.0 = transparent).</param>
    /// <param name="pBlendMode">The blend mode to apply the stamp as.</param>
    /// <param name="pPages">The pages to stamp on.</param>
    /// <param name="pLocked">True to lock the stamp location, false otherwise.</param>
    public abstract void Stamp(Document pDocument, string pFileName, AnchorPosition pOrigin, float pX, float pY,
      float pRotation, float pScale, float pOpacity, GraphicsUtil.BlendModeEnum pBlendMode, List<int> pPages, bool pLocked);
    #endregion

  }
}
