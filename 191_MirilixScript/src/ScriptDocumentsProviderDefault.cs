using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Server;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.ArchiveFormats;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.Properties;
using DradeZa.Stamp;
using DradeZa.Util;
using Mirilix.Script.Properties;
using Mirilix.Types.Core.Enums;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace Mirilix.Script
{
  public class ScriptDocumentsProviderDefault : AScriptDocumentsProvider
  {
    #region Members

    /// <summary>
    /// Created lazily on the first Stamp call and shared by every instance, so all stamping runs on
    /// one worker thread.
    /// </summary>
    private static ThreadCommandProcessor s_oTCPStamp = null;
    /// <summary>
    /// Guards the lazy creation of the worker and serializes Execute calls across threads.
    /// </summary>
    private static object s_oStampSyncRoot = new object();

    private Documents m_oDocuments;
    #endregion

    #region Constructors

    /// <summary>
    /// Default constructor.
    /// </summary>
    public ScriptDocumentsProviderDefault()
    {
      // Each provider owns its own document collection, while the stamp worker is shared
      // process-wide.
      m_oDocuments = new Documents(null); // To preserve compatibility for the time being.
    }
    #endregion

    #region Create, Open, and Save

    /// <summary>
    /// Returns the documents.
    /// </summary>
    public override Documents Documents
    {
      get
      {
        return m_oDocuments;
      }
    }

    /// <summary>
    /// Returns the active document.
    /// </summary>
    public override Document ActiveDocument
    {
      get 
      {
        // An empty collection has no active document, so callers such as Save and Close would then
        // get a null document.
        if (m_oDocuments.Count == 0)
          return null;

        // The most recently added document counts as active, e.g. with three open documents the
        // one at index 2 is returned.
        return m_oDocuments.ElementAt(m_oDocuments.Count - 1); // the built Documents is indexed by file name only; it enumerates the active documents in order
      }
    }

    /// <summary>
    /// In 2015, the Measurement dropdowns are accessible from the script. But an equivalent concept does not exist in Revu.
    /// </summary>
    /// <returns>null</returns>
    public override IAnnotationDimInfo GetActiveContextDimInfo()
    {
      return null;
    }

    /// <summary>
    /// Creates a new document in memory.
    /// </summary>
    /// <param name="pWidth">The width of the page in PDF points.</param>
    /// <param name="pHeight">The height of the page in PDF points.</param>
    /// <param name="pPageCount">The number of pages to start with.</param>
    /// <param name="pPageStyle">The premade pagestyle.</param>
    /// <returns>The new document, or null if the document could not be created.</returns>
    public override Document New(float pWidth, float pHeight, int pPageCount, Page.PageStyleEnum pPageStyle)
    {
      Document oDoc = m_oDocuments.CreateNewDocument();
      // Pages are inserted at index 0 before activation, so the document is complete when it
      // becomes active.
      oDoc.DocCatalog.Pages.Insert(0, pWidth, pHeight, pPageCount, pPageStyle, null, DradeZa.PDFTypes.ImageTypeEnum.None); // no bitmap is passed; the built ImageTypeEnum has no Rasterized

      m_oDocuments.ActivateNewDocument(oDoc);
      return oDoc;
    }

    /// <summary>
    /// Opens a PDF document.
    /// </summary>
    /// <param name="pFileName">The file path to the pdf.</param>
    /// <returns>The open document.</returns>
    public override Document Open(string pFileName)
    {
      Documents.DocumentOpenResultEnu eResult;
      // An empty cancellation token means the open cannot be cancelled.
      Document oDocument = m_oDocuments.Open(pFileName, out eResult, default(CancellationToken));

      switch (eResult)
      {
        case Documents.DocumentOpenResultEnu.FileLocked:
        // Both lock states map to the same script error.
        case Documents.DocumentOpenResultEnu.FileNotAccessible:
          throw new Exception(Resources.ErrFileLocked);

        case Documents.DocumentOpenResultEnu.PasswordFailure:
          throw new Exception(Resources.ErrInvalidPassword);

        case Documents.DocumentOpenResultEnu.FileNotFound:
          throw new Exception(Resources.ErrFileNotFound);

        // Results not listed here fall through and the returned document is passed back unchanged.
        default:
          break;
      }

      return oDocument;
    }

    /// <summary>
    /// Opens a PDF document.
    /// </summary>
    /// <param name="pFileName">The file path to the pdf.</param>
    /// <param name="pPassword">The open password for the file.</param>
    /// <returns>The open document.</returns>
    public override Document Open(string pFileName, string pPassword)
    {
      Documents.DocumentOpenResultEnu eResult;
      Document oDocument = m_oDocuments.Open(pFileName, false, out eResult, pPassword, default(CancellationToken), false, false);

      // This overload does not check the lock results handled in the one-argument Open.
      switch (eResult)
      {
        case Documents.DocumentOpenResultEnu.PasswordFailure:
          throw new Exception(Resources.ErrInvalidPassword);

        case Documents.DocumentOpenResultEnu.FileNotFound:
          throw new Exception(Resources.ErrFileNotFound);

        default:
          break;
      }

      return oDocument;
    }

    /// <summary>
    /// Saves the document to file, with an optional password. 
    /// If the extension of the file is .txt, saves a text file.
    /// </summary>
    /// <param name="pFileName">The file path to save to.</param>
    /// <param name="pSaveType">The save type to use.</param>
    /// <returns>True if the save was successful, false otherwise.</returns>
    public override bool Save(string pFileName, Document.SaveTypeEnum pSaveType)
    {
      Document oDocument = ActiveDocument;

      // The extension test ignores case, so ".TXT" also saves as text.
      if (Path.GetExtension(pFileName).ToLower() == ".txt")
      {
        return oDocument.SaveAsText(null, pFileName, -1);
      }
      else
      {
        return oDocument.SaveAs(pFileName, pSaveType, -1);
      }
    }

    /// <summary>
    /// Saves the document as is.
    /// </summary>
    /// <param name="pSaveType">The save type to use.</param>
    /// <returns>True on success, false on failure.</returns>
    public override bool Save(Document.SaveTypeEnum pSaveType)
    {
      Document oDocument = ActiveDocument;
      // A document with no unsaved changes counts as saved without writing.
      return oDocument.IsDirtyNoOverride ? oDocument.Save(pSaveType, -1) : true;
    }

    /// <summary>
    /// Saves the document as a PDFA, using a temp document if necessary.
    /// </summary>
    /// <param name="pFileName">The file name to save the document to.</param>
    /// <returns>True on success and false on failure.</returns>
    public override bool SaveAsPDFA(string pFileName)
    {
      Document oDoc = ActiveDocument;

      // The path is captured before formatting so the document can be reopened if conversion
      // fails.
      string sDocPath = oDoc.ToString();

      bool bError = false;

      // Formatting changes the open document in memory; on failure it is closed without saving and
      // reopened from disk to discard those changes.
      FormatterPDFA1b oFormat = new FormatterPDFA1b(oDoc);

      List<IMessageItem> oMessages = oFormat.Format();
      if (oMessages != null)
      {
        foreach (IMessageItem oMessage in oMessages)
        {
          // One error message is enough to abandon the conversion.
          bError |= oMessage.CheckForErrors();
        }
      }

      if (bError)
      {
        Documents.Close(oDoc, false, false, false);

        // Removes any file already at the target path, which may be the temp file chosen by
        // SaveAsPDFA().
        File.Delete(pFileName);
        Documents.DocumentOpenResultEnu eResult;
        // Reopening adds the document back to the collection, so it becomes active again.
        Documents.Open(sDocPath, out eResult, default(CancellationToken));
        if (eResult != Documents.DocumentOpenResultEnu.Success)
          throw new InvalidOperationException(string.Format(Resources.ErrReOpeningDocument, sDocPath));

        return false;
      }

      // PDF/A output is always written lossless.
      return oDoc.SaveAsPDFA(pFileName, Document.SaveTypeEnum.Publish, -1); // the built SaveTypeEnum has no Lossless: a full (published) rewrite
    }

    /// <summary>
    /// Saves the active document as PDFA, using a temp document.
    /// </summary>
    /// <returns>True on success, false on failure.</returns>
    public override bool SaveAsPDFA()
    {
      string sCurrentPath = ActiveDocument.ToString();
      // The temp file sits next to the original so that File.Move stays on the same volume, e.g.
      // "C:\a\doc.pdf" gives "C:\a\<guid>.pdf".
      string sTempName = Path.Combine(Path.GetDirectoryName(sCurrentPath), Guid.NewGuid().ToString() + ".pdf");

      if (SaveAsPDFA(sTempName))
      {
        // The document is closed before its file is deleted and replaced, then reopened from the
        // converted copy.
        Close();

        File.Delete(sCurrentPath);
        File.Move(sTempName, sCurrentPath);

        Open(sCurrentPath);

        return true;
      }

      return false;
    }

    /// <summary>
    /// Unlocks the PDFA.
    /// </summary>
    /// <param name="pDocument">The document to unlock the PDFA for.</param>
    /// <returns>True if the document is unlocked and not a PDFA.</returns>
    public override bool UnlockPDFA(Document pDocument)
    {
      bool bResult = false;
      bool bPDFA = !string.IsNullOrEmpty(pDocument.DocCatalog.PDFArchiveFormat);
      bool bLocked = pDocument.DocCatalog.PDFArchiveFormatIsLocked;

      // Unlocking is attempted only for a document that has an archive format and is locked; in
      // every other case there is nothing to unlock and the result is true.
      if (bPDFA && bLocked)
      {
        bResult = pDocument.PDFAUnlock();
      }
      else
      {
        bResult = true;
      }

      return bResult;
    }

    /// <summary>
    /// Closes the active document without saving.
    /// </summary>
    public override void Close()
    {
      Document oDocument = ActiveDocument;
      m_oDocuments.Close(oDocument, false, false, false);
    }

    /// <summary>
    /// Closes all the documents in the process without saving.
    /// </summary>
    public override void CloseAll()
    {
      m_oDocuments.CloseAll(false, true);
    }
    #endregion

    #region Actions

    /// <summary>
    /// Stamps the active document with the stamp in the given filename.
    /// Note: This method is structured so that it can compiled and run on a specific STA thread that is owned 
    /// by the Script.Private assembly and provides a busy wait on the invocation of this method on other threads.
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
    public override void Stamp(Document pDocument, string pFileName, AnchorPosition pOrigin, float pX, float pY,
      float pRotation, float pScale, float pOpacity, GraphicsUtil.BlendModeEnum pBlendMode, List<int> pPages, bool pLocked)
    {
      // Holding the lock across Execute means only one stamp request is queued at a time.
      lock (s_oStampSyncRoot)
      {
        if (s_oTCPStamp == null)
        {
          s_oTCPStamp = new ThreadCommandProcessor();
          // The command name here must match the one passed to Execute below.
          s_oTCPStamp.RegisterCommand("stamp", StampCmd);
          //STA thread required to support ActiveX controls (e.g. NSpell) that are used by default values in stamps.
          s_oTCPStamp.Initialize(ApartmentState.STA);
        }

        // The order of this array must match the indexes read in StampCmd.
        s_oTCPStamp.Execute("stamp", new object[] { pDocument, pFileName, pOrigin, pX, pY,
          pRotation, pScale, pOpacity, pBlendMode, pPages, pLocked });
      }
    }

    /// <summary>
    /// Stamp command handler. This function is registered as a TCP handler, and executes 
    /// on a thread that started with STA initialization (required for ActiveX custom stamp properties).
    /// Do not make changes to this function without considering the implications of where it will run.
    /// </summary>
    /// <param name="pParameters">
    /// A 11 item array of parameters corresponding to pDocument, pFileName, pOrigin, pX, pY, pRotation,
    /// pScale, pOpacity, pBlendMode, pPages and pLocked from the FFI Rubber Stamp function signature.
    /// </param>
    /// <returns>null</returns>
    private static object StampCmd(object[] pParameters)
    {
      // Array indexes follow the Stamp parameter order; the value-type entries are unboxed
      // directly and throw if their types differ.
      Document oDocument = pParameters[0] as Document;
      string sFilename = pParameters[1] as string;
      AnchorPosition eOrigin = (AnchorPosition)pParameters[2];
      float pX = (float)pParameters[3];
      float pY = (float)pParameters[4];
      float pRotation = (float)pParameters[5];
      float pScale = (float)pParameters[6];
      float pOpacity = (float)pParameters[7];
      GraphicsUtil.BlendModeEnum eBlendMode = (GraphicsUtil.BlendModeEnum)pParameters[8];
      List<int> ePages = pParameters[9] as List<int>;
      bool pLocked = (bool)pParameters[10];

      // Relative names are resolved against the stamp folder, so a bare name like "Approved" is
      // looked up there.
      if (!Path.IsPathRooted(sFilename))
      {
        sFilename = Path.Combine(StampUtil.GetStampFolder(), sFilename);
      }

      StampWrapper oStamp = new StampWrapper(sFilename);
      Documents.DocumentOpenResultEnu eResult;
      if (oStamp.Open(out eResult))
      {
        // Only the size is kept; the stamp file is closed before any page is touched and is
        // reopened by name through ApplyStamp.
        BBSizeF oSize = new BBSizeF(oStamp.StampWidth, oStamp.StampHeight);
        oStamp.Close();

        // Entries in the list are page indexes passed straight to the page collection; an empty
        // list stamps nothing.
        for (int i = 0; i < ePages.Count; i++)
        {
          Page oPage = oDocument.DocCatalog.Pages[ePages[i]];
          // Annotations are loaded before ApplyStamp adds the new stamp to the page.
          oPage.Annotations.Load(false, true);

          AnnotationBRXStamp.StampAppearance oAppearance =
            new AnnotationBRXStamp.StampAppearance(oSize, pX, pY, pRotation, pScale, pOpacity, eOrigin, eBlendMode);


          AnnotationBRXStamp.ApplyStamp(oPage, sFilename, oAppearance, pLocked);
        }
      }
      else
      {
        // Any failure to open the stamp is reported as file not found, whatever the open result
        // was.
        throw new Exception(Resources.ErrFileNotFound);
      }

      return null;
    }
    #endregion
  }
}
