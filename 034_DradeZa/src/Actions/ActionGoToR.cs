#region Namespaces
using System;
using System.IO;
using DradeZa.Dependencies;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
#endregion

namespace DradeZa.Actions
{
  /// <summary>
  /// This class represents the GoToR action which will go to a different destination in some relative file path
  /// </summary>
  public class ActionGoToR : AAction
  {
    //------------------------------------------------------------------------
    #region Constants

    private const string KEY_F = "F";
    private const string KEY_D = "D";
    private const string KEY_NEW_WINDOW = "NewWindow";

    private const string KEY_TEMP_RELATIVE = "TEMP_RELATIVE";

    #endregion

    //------------------------------------------------------------------------
    #region Private Vars

    private Document m_oGoToRDoc_Private;

    #endregion

    //------------------------------------------------------------------------
    #region Public Methods

    internal ActionGoToR(Document pDoc, PDFDictionary pDict) : base(pDoc, pDict) { m_oGoToRDoc_Private = null; }
    internal ActionGoToR(Document pDoc) : base(pDoc, "GoToR") { }

    internal ActionGoToR(PDFDictionary pDict, Document pSource, Document pDest = null) : base(pDict, pSource, pDest) { }

    // There are two ways to edit: by searching in the destination docs for the pages and destinations or resolving things on the source side
    // The destination methods do not need to resolve the file name and access the path rules (like remote names) because the answer is in the remote doc
    // However, for safety resolution is still performed to handle configuration changes since the edits were made.
    // Webhouse can easily handle not knowing the remote doc, so use the destination methods.
    // In Desktop this is desirable because a doc/page object is already known in the UI, but we need a smooth transition period
    // to abstract the destination information from the UI

    /// <summary>
    /// Edits the GoToR action to the provided page with a Fit setting
    /// <param name="pPage"></param>
    /// <param name="pRelative"></param>
    /// <exception cref="Exception"> Throws if the pdf document is not remote </exception>
    /// <seealso cref="DradeZa.Destination.CreateFitDestination"/>
    /// </summary>
    public void EditFit(Page pPage, bool pRelative)
    {
      if (pPage.Document == m_oDoc)
        throw new Exception("Page must be in remote document");

      if (m_bAdded)
        m_oDoc.Edit(m_oDict.PDFXRefPtr);

      m_oDict[KEY_D] = Destination.CreateFitDestination(m_oDoc, pPage);
      SetNewWindowFlag();

      UpdateFileSpec(pPage.Document, pRelative);

      if (m_bAdded == false)
      {
        m_oDoc.Add(m_oDict);
        m_bAdded = true;
      }
    }

    /// <summary>
    /// Edits the GoToR action to the provided page with an XYZ setting
    /// <param name="pPage"></param>
    /// <param name="pPoint"></param>
    /// <param name="pZoom"></param>
    /// <param name="pRelative"></param>
    /// <exception cref="Exception"> Throws if the pdf document is not remote </exception>
    /// <seealso cref="DradeZa.Destination.CreateXYZDestination"/>
    /// </summary>
    public void EditXYZ(Page pPage, Mirilix.Core.Graphics.BBPointF pPoint, float pZoom, bool pRelative)
    {
      if (pPage.Document == m_oDoc)
        throw new Exception("Page must be in remote document");

      if (m_bAdded)
        m_oDoc.Edit(m_oDict.PDFXRefPtr);

      m_oDict[KEY_D] = Destination.CreateXYZDestination(m_oDoc, pPage, pPoint.X, pPoint.Y, pZoom);
      SetNewWindowFlag();

      UpdateFileSpec(pPage.Document, pRelative);

      if (m_bAdded == false)
      {
        m_oDoc.Add(m_oDict);
        m_bAdded = true;
      }
    }

    /// <summary>
    /// Edits the GoToR action to the provided page with a FitH setting
    /// <param name="pPage"></param>
    /// <param name="pTop"></param>
    /// <param name="pRelative"></param>
    /// <exception cref="Exception"> Throws if the pdf document is not remote </exception>
    /// <seealso cref="DradeZa.Destination.CreateFitHDestination"/>
    /// </summary>
    public void EditFitH(Page pPage, float pTop, bool pRelative)
    {
      if (pPage.Document == m_oDoc)
        throw new Exception("Page must be in remote document");

      if (m_bAdded)
        m_oDoc.Edit(m_oDict.PDFXRefPtr);

      m_oDict[KEY_D] = Destination.CreateFitHDestination(m_oDoc, pPage, pTop);
      SetNewWindowFlag();

      UpdateFileSpec(pPage.Document, pRelative);

      if (m_bAdded == false)
      {
        m_oDoc.Add(m_oDict);
        m_bAdded = true;
      }
    }
    /// <summary>
    /// Edits the GoToR action to the provided page with a FitV setting
    /// <param name="pPage"></param>
    /// <param name="pTop"></param>    
    /// <param name="pRelative"></param>
    /// <exception cref="Exception"> Throws if the pdf document is not remote </exception>
    /// <seealso cref="DradeZa.Destination.CreateFitVDestination"/>
    /// </summary>
    public void EditFitV(Page pPage, float pTop, bool pRelative)
    {
      if (pPage.Document == m_oDoc)
        throw new Exception("Page must be in remote document");

      if (m_bAdded)
        m_oDoc.Edit(m_oDict.PDFXRefPtr);

      m_oDict[KEY_D] = Destination.CreateFitVDestination(m_oDoc, pPage, pTop);
      SetNewWindowFlag();

      UpdateFileSpec(pPage.Document, pRelative);

      if (m_bAdded == false)
      {
        m_oDoc.Add(m_oDict);
        m_bAdded = true;
      }
    }
    /// <summary>
    /// Edits the GoToR action to the provided page with a FitR setting
    /// <param name="pPage"></param>
    /// <param name="pRect"></param>
    /// <param name="pRelative"></param>
    /// <exception cref="Exception"> Throws if the pdf document is not remote </exception>
    /// <seealso cref="DradeZa.Destination.CreateFitRDestination"/>
    /// </summary>
    public void EditFitR(Page pPage, Mirilix.Core.Graphics.BBRectangleF pRect, bool pRelative)
    {
      if (pPage.Document == m_oDoc)
        throw new Exception("Page must be in remote document");

      if (m_bAdded)
        m_oDoc.Edit(m_oDict.PDFXRefPtr);

      m_oDict[KEY_D] = Destination.CreateFitRDestination(m_oDoc, pPage, pRect);
      SetNewWindowFlag();

      UpdateFileSpec(pPage.Document, pRelative);

      if (m_bAdded == false)
      {
        m_oDoc.Add(m_oDict);
        m_bAdded = true;
      }
    }

    /// <summary>
    /// Edits the GoToR action to jump to a named destination in a remote document.
    /// <param name="pDocument"> The remote document which we want to jump to </param>    
    /// <param name="pName"> Name of the destination in the remote JumpToDestination </param>
    /// <param name="pRelative"> Whether or not we want relative file path </param>
    /// <exception cref="Exception"> Throws if the pdf document is not remote </exception>
    /// </summary>
    public void EditString(Document pDocument, string pName, bool pRelative)
    {
      if (pDocument == m_oDoc)
        throw new Exception("Document must be remote");

      if (m_bAdded)
        m_oDoc.Edit(m_oDict.PDFXRefPtr);

      m_oDict[KEY_D] = new PDFTextString(pName).Encode();

      SetNewWindowFlag();

      UpdateFileSpec(pDocument, pRelative);

      if (m_bAdded == false)
      {
        m_oDoc.Add(m_oDict);
        m_bAdded = true;
      }
      
    }

    public void EditRaw(int pPageIndex, Document pDocument, bool pRelative, Destination.DestinationTypeEnu pDestination, float[] pParams)
    {
      if (m_bAdded)
        m_oDoc.Edit(m_oDict.PDFXRefPtr);

      m_oDict[KEY_D] = Destination.CreateRawDestination(pPageIndex, (pDestination), pParams);
      SetNewWindowFlag();

      UpdateFileSpec(pDocument, pRelative);

      if (m_bAdded == false)
      {
        m_oDoc.Add(m_oDict);
        m_bAdded = true;
      }
    }

    public void EditRaw(int pPageIndex, string pPath, bool pRelative, Destination.DestinationTypeEnu pDestination, float[] pParams, bool pProcessPath = true)
    {
      if (m_bAdded)
        m_oDoc.Edit(m_oDict.PDFXRefPtr);

      m_oDict[KEY_D] = Destination.CreateRawDestination(pPageIndex, (pDestination), pParams);
      SetNewWindowFlag();
      if (pProcessPath)
        UpdateFileSpec(pPath, pRelative);
      else
        UpdateFileSpecRaw(pPath);

      if (m_bAdded == false)
      {
        m_oDoc.Add(m_oDict);
        m_bAdded = true;
      }
    }

    /// <summary>
    /// This will order the destination by named from the remote document and path to the remote document.
    /// Use this method when:
    /// 1. The remote document might not be readily available. (ie. we are doing things off screen).
    /// 2. The 'named' destination is known in the remote document this destination is pointing to.
    /// 3. The named must exist in the remote document or an error could occur when loading the action.
    /// </summary>
    /// <param name="pName">The named destination in the remote document we want to point to.</param>
    /// <param name="pPath">The path of the remote document we want to point to.</param>
    /// <param name="pRelative">Whether we should attempt to simplify the path and hence save it as relative.</param>
    public void EditRaw(string pName, string pPath, bool pRelative)
    {
      if (m_bAdded)
        m_oDoc.Edit(m_oDict.PDFXRefPtr);

      m_oDict[KEY_D] = new PDFTextString(pName).Encode();

      SetNewWindowFlag();

      UpdateFileSpec(pPath, pRelative);

      if (m_bAdded == false)
      {
        m_oDoc.Add(m_oDict);
        m_bAdded = true;
      }
    }

    public void EditRaw(Destination pDestination, string pPath, bool pRelative)
    {
      if (m_bAdded)
        m_oDoc.Edit(m_oDict.PDFXRefPtr);

      m_oDict[KEY_D] = pDestination.GetPDFArray();
      SetNewWindowFlag();

      UpdateFileSpec(pPath, pRelative);

      if (m_bAdded == false)
      {
        m_oDoc.Add(m_oDict);
        m_bAdded = true;
      }
    }

    /// <summary>
    /// Whether the action is linked to a named destination, and what the name is.
    /// </summary>
    /// <param name="remoteDoc"> Not read: the name is stored in this action's own dictionary.</param>
    /// <param name="pName"> The string of the name destination.</param>
    /// <returns> True if the string was found. </returns>
    public bool TryGetNamedDestination(Document remoteDoc, out string pName)
    {
      pName = null;

      PDFObject pObj = m_oDoc.GetXRefItem(m_oDict[KEY_D]);
      if (pObj is PDFString)
      {
        pName = new PDFTextString((PDFString)pObj).Value;
        return true;
      }
      else if (pObj is PDFName)
      {
        pName = ((PDFName)pObj).Value;
        return true;
      }
      return false;
    }

	/// <summary>
    /// Sets the relative/absolute of the file path.
    /// </summary>
    /// <param name="pRelative">True for relative, false for absolute.</param>
    /// <returns> Whether the edit was done. If something already matched, will return false.</returns>
    public bool EditRelative(bool pRelative)
    {
      PDFObject oFile = m_oDoc.GetXRefItem(m_oDict[KEY_F]);

      PDFFileSpec oFileSpec = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, oFile);
      if (oFileSpec != null)
      {
        bool bIsRelative = false;
        bool isUri = oFileSpec.IsUri;
        string filePath = oFileSpec.Value;

        if (m_oDoc.DMSDocument != null && !m_oDoc.DMSDocument.AllowRelativePath)
          return false;

        IPDFPathResolver oResolver = PDFFactory.Worker.GetPDFPathResolver();
        filePath = oResolver.GetFullPathForEditRelative(m_oDoc, filePath, ref isUri, out bIsRelative);
        if (bIsRelative == pRelative)
          return false;

        if (m_bAdded == true)
          m_oDoc.Edit(m_oDict.PDFXRefPtr);

        if (pRelative)
          filePath = oResolver.GetRelativePathForAction(m_oDoc, filePath, ref isUri);

        oFileSpec.Edit(filePath);
        oFileSpec.SetUri(isUri);

        if (m_bAdded == false)
        {
          m_oDoc.Add(m_oDict);
          m_bAdded = true;
        }

        return true;
      }

      return false;
    }

    #endregion

    //------------------------------------------------------------------------
    #region Private Methods

    private void SetNewWindowFlag()
    {
      if (APreferences.Keg.ActionSetNewWindow)
        m_oDict[KEY_NEW_WINDOW] = new PDFBool(true);
      else
        m_oDict.Remove(KEY_NEW_WINDOW);
    }

    public bool NewWinodwFlag
    {
      get
      {
        return m_oDict.ContainsKey(KEY_NEW_WINDOW) && (m_oDict[KEY_NEW_WINDOW] as PDFBool).Value;
      }
    }

    private void UpdateFileSpec(Document pDocument, bool pRelative)
    {
      IPDFPathResolver oResolver = PDFFactory.Worker.GetPDFPathResolver();

      bool isUri = false;
      string filePath = oResolver.GetFullPathForUpdateFileSpec(pDocument, ref isUri);

      if (m_oDoc.DMSDocument != null)
        pRelative = pRelative && m_oDoc.DMSDocument.AllowRelativePath;

      if (pRelative == true)
      {
        // If after calculating it remains same, then we enable the flag
        string sFilePath = filePath;
        filePath = oResolver.GetRelativePathForAction(m_oDoc, filePath, ref isUri);
        if (sFilePath == filePath)
          m_oDict[KEY_TEMP_RELATIVE] = new PDFBool(true);
      }

      PDFDictionary oDict = m_oDict["F"] as PDFDictionary;
      if (oDict != null)
      {
        PDFFileSpec oFileSpec = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, oDict);
        oFileSpec.Edit(filePath);
        oFileSpec.SetUri(isUri);
        return;
      }

      PDFFileSpec oFileSpecNew = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, filePath, true, false);
      if (isUri == true)
        oFileSpecNew.SetUri(true);

      m_oDict["F"] = oFileSpecNew.PDFXrefPtr;
    }

    private void UpdateFileSpec(string pPath, bool pRelative)
    {
      string filePath = pPath;

      bool isUri = Uri.TryCreate(pPath.Replace('\\', '/'), UriKind.Absolute, out Uri checksheme) && checksheme.IsFile == false;

      if (m_oDoc.DMSDocument != null)
        pRelative = pRelative && m_oDoc.DMSDocument.AllowRelativePath;

      if (pRelative == true)
        filePath = PDFFactory.Worker.GetPDFPathResolver().GetRelativePathForAction(m_oDoc, filePath, ref isUri);

      PDFDictionary oDict = m_oDict["F"] as PDFDictionary;
      if (oDict != null)
      {
        PDFFileSpec oFileSpec = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, oDict);
        oFileSpec.Edit(filePath);
        oFileSpec.SetUri(isUri);
        return;
      }

      PDFFileSpec oFileSpecNew = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, filePath, true, false);
      if (isUri == true)
        oFileSpecNew.SetUri(true);

      m_oDict["F"] = oFileSpecNew.PDFXrefPtr;
    }

    private void UpdateFileSpecRaw(string pPath)
    {
      Uri.TryCreate(pPath.Replace('\\', '/'), UriKind.Absolute, out Uri checksheme);
      bool isUri = ((checksheme != null) && (!checksheme.IsFile));

      var oDict = m_oDict["F"] as PDFDictionary;
      if (oDict != null)
      {
        PDFFileSpec oFileSpec = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, oDict);
        oFileSpec.Edit(pPath);
        oFileSpec.SetUri(isUri);
        return;
      }

      PDFFileSpec oFileSpecNew = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, pPath, true, false);
      if (isUri)
        oFileSpecNew.SetUri(true);

      m_oDict["F"] = oFileSpecNew.PDFXrefPtr;
    }

    #endregion

    //------------------------------------------------------------------------
    #region Overridden Methods

    /// <summary>
    /// Activates the ActionGoToR action
    /// </summary>
    /// <param name="pEvent"></param>
    /// <param name="pIsOpenAction"></param>
    /// <returns>
    /// Always true.
    /// </returns>
    public override bool Execute(JavaScript.JavaScriptEvent pEvent, bool pIsOpenAction) { return true; }

    /// <summary>
    /// Determines whether the filespec is relative
    /// </summary>
    public bool IsRelative
    {
      get
      {
        PDFObject oFile = m_oDoc.GetXRefItem(m_oDict[KEY_F]);

        PDFFileSpec oFileSpec = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, oFile);
        if (oFileSpec != null)
        {
          if (m_oDoc.DMSDocument != null && !m_oDoc.DMSDocument.AllowRelativePath)
            return false;

          string sPath = oFileSpec.Value;
          return PDFFactory.Worker.GetPDFPathResolver().IsRelative(sPath);
        }

        return false;
      }
    }

    /// <summary>
    /// Determines whether the path can be relative without resorting to the parent folder.
    /// </summary>
    public bool CanBeRelative
    {
      get
      {
        PDFObject oFile = m_oDoc.GetXRefItem(m_oDict[KEY_F]);

        PDFFileSpec oFileSpec = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, oFile);
        if (oFileSpec != null)
        {
          if (m_oDoc.DMSDocument != null && !m_oDoc.DMSDocument.AllowRelativePath)
            return false;

          string sPath = oFileSpec.Value;
          var resolver = PDFFactory.Worker.GetPDFPathResolver();
          if (resolver.IsRelative(sPath))
            return true;

          bool isTrueDMS = false;
          string sRelPath = resolver.GetRelativePathForAction(m_oDoc, sPath, ref isTrueDMS);
          return !string.Equals(sPath, sRelPath, StringComparison.OrdinalIgnoreCase);
        }

        return false;
      }
    }

    /// <summary>
    /// Returns the fullpath of the remote file. This might return null if we are in cloud connect
    /// but file.Path is just a relative name, which is the case for cloud connect remote goto files.
    /// </summary>
    public string RemoteFullFileName(bool pCheckExists = true)
    {
      PDFObject oFile = m_oDoc.GetXRefItem(m_oDict[KEY_F]);
      var oFileSpec = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, oFile);
      var sourceFactory = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateFileSourceFactory();


      if (oFileSpec.Value != null)
      {
        var source = sourceFactory.Create(oFileSpec.Value, false);

        IPDFPathResolver resolver = PDFFactory.Worker.GetPDFPathResolver();

        if (m_oDoc.DMSDocument != null)
        {
          if (m_oDoc.DMSDocument.AllowRelativePath == true)
          {
            // Convert from DMS relative to OS absolute
            source = sourceFactory.Create(resolver.GetFullPathForGoToRFullFileName(m_oDoc, source.FilePath), false);
          }
        }
        else if (!oFileSpec.IsUri)
        {
          source = sourceFactory.Create(source.FilePath, false);

          if (!source.IsPathRooted())
          {
            if (!source.FileExists() || resolver.IsRelative(source.FilePath))
            {
              source = sourceFactory.Create(resolver.GetFullPath(m_oDoc.BaseFileSource.GetDirectoryName(), source.FilePath) ?? source.FilePath, false);
              if (pCheckExists && !source.FileExists())
                return null;
            }
          }
        }

        // Safeguard, return NULL if file is not PDF
        try
        {
          string extension = source.GetFileExtension();
          if (extension == null || extension.ToLower() != ".pdf")
            return null;
        }
        catch (ArgumentException)
        {
          return null;
        }


        return source.FilePath;
      }

      return null;
    }

    public string RemoteFileName
    {
      get
      {
        PDFObject oFile = m_oDoc.GetXRefItem(m_oDict[KEY_F]);

        PDFFileSpec oFileSpec = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, oFile);
        return oFileSpec.Value;
      }
    }

    /// <summary>
    /// Attempts to find the remote document among the open documents. It returns false if the remote path is not known.
    /// </summary>
    /// <param name="pClosedDoc"> If the document has been temporarily closed, this will allow return that doc to set the RemoteDocument </param>
    /// <param name="pDoc"> The document that is found. This may not exist </param>
    /// <returns> true if able to load the remote document </returns>
    public bool TryLoadRemoteDocument(out Document pDoc, Document pClosedDoc = null)
    {
      string sPath = RemoteFullFileName(false);
      if (sPath == null)
      {
        pDoc = null;
        return false;
      }

      pDoc = pClosedDoc ?? m_oDoc.Documents.GetActiveAndInactiveDocument(sPath);
      RemoteDocument = pDoc;
      return RemoteDocument != null;
    }

    public bool InitRemoteDocument(Documents pSecondaryDocuments = null)
    {
      Document cSearchDoc = null;

      string sPath = RemoteFullFileName(false);
      if (sPath == null)
        return false;

      cSearchDoc = m_oDoc.Documents.GetActiveAndInactiveDocument(sPath);

      // cloudconnect does not give each driver an internal document, but keeps it in a secondary document atray, so check that too
      if (cSearchDoc == null && pSecondaryDocuments != null && m_oDoc.Documents != pSecondaryDocuments)
        cSearchDoc = pSecondaryDocuments.GetActiveAndInactiveDocument(sPath);

      RemoteDocument = cSearchDoc;
      return RemoteDocument != null;
    }

    /// <summary>
    /// Sets the remote document to null.
    /// </summary>
    public void ResetRemoteDocument()
    {
      m_oGoToRDoc_Private = null;
    }

    /// <summary>
    /// Gets the remote document pointed to by the remote full file name property. Will be null
    /// if no such document has been opened or found in the open documents collection.
    /// </summary>
    public Document RemoteDocument
    {
      get
      {
        // Need to do a bit of checking to remove this.m_oGoToRDoc_Private if it goes stale
        if (m_oGoToRDoc_Private != null && m_oGoToRDoc_Private.IsClosed && !m_oGoToRDoc_Private.Unloaded)
          m_oGoToRDoc_Private = null;

        return m_oGoToRDoc_Private;
      }
      set
      {
        m_oGoToRDoc_Private = value;
      }
    }

    /// <summary>
    /// Gets the destination for this action. If the remote document, page, etc. is not
    /// known it will return null. Remote document can be set by knowing the remote doc
    /// before setting this destination (e.g. at the time it was Added to Actions collection),
    /// or using the TryLoadRemoteDocument() method.
    /// </summary>
    public Destination RemoteDestination
    {
      get
      {
        PDFObject oDest = m_oDoc.GetXRefItem(m_oDict[KEY_D]);
        if (oDest == null || RemoteDocument == null)
          return null;

        return Destination.FromPDFObject(RemoteDocument, oDest);
      }
    }

    /// <summary>
    /// Gets the destination for this action. Switched to not check whether the PDFObject
    /// will actually make a valid destination, and will create a null destination if needed.
    /// Remote document can be set by knowing the remote doc before setting this destination
    /// (e.g. at the time it was Added to Actions collection), or using the TryLoadRemoteDocument()
    /// method.
    /// </summary>
    public Destination RemoteDestinationUnsafe
    {
      get
      {
        PDFObject oDest = m_oDoc.GetXRefItem(m_oDict[KEY_D]);
        if (oDest == null)
          return null;

        return Destination.FromPDFObject(RemoteDocument, oDest);
      }
    }

    public override string TextDescription
    {
      get
      {
        var oDest = RemoteDestination;

        if (oDest == null)
        {
          Document oDoc;
          TryLoadRemoteDocument(out oDoc);
          if (oDoc != null)
            oDest = RemoteDestination;
        }

        if (oDest != null && oDest.Page == null)
          oDest = null;

        var oDestObj = m_oDoc.GetXRefItem(m_oDict[KEY_D]);
        return BuildTextStringForRemoteGoTo(oDest, oDestObj, RemoteFileName);
      }
    }

    /// <summary>
    /// This will return true if the Remote Document is known, but the target page/destination was not found.
    /// </summary>
    public override bool IsBroken
    {
      get
      {
        var oDest = RemoteDestination;
        return oDest != null && oDest.Page == null;
      }
    }

    protected override bool CanCopy
    {
      get { return true; }
    }

    internal override void GetData(System.Collections.Generic.Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFDictionary pDict)
    {
      base.GetData(pGlobalResIDTable, pResPrefix, pDict);
      GetGlobalDataItemRecursive(pGlobalResIDTable, pResPrefix, pDict, KEY_F);
      GetGlobalDataItemRecursive(pGlobalResIDTable, pResPrefix, pDict, KEY_D);
    }

    internal override bool SetData(System.Collections.Generic.Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFDictionary pDict)
    {
      SetGlobalDataItemRecursive(pGlobalResIDTable, pResPrefix, pDict, KEY_F);
      SetGlobalDataItemRecursive(pGlobalResIDTable, pResPrefix, pDict, KEY_D);
      return base.SetData(pGlobalResIDTable, pResPrefix, pDict);
    }

    public bool HasTempRelative()
    {
      PDFBool pBool = m_oDict[KEY_TEMP_RELATIVE] as PDFBool;
      return pBool != null && pBool.Value;
    }

    public override AAction Clone()
    {
      return new ActionGoToR(m_oDict, m_oDoc, null);
    }

    public override AAction Copy(Document pDoc)
    {
      ActionGoToR oCpy = new ActionGoToR(m_oDict, m_oDoc, pDoc); // Propagate both new and existing doc for destination remapping
      // Necessary to add the action to the cloned document
      pDoc.Add(oCpy.m_oDict);
      return oCpy;
    }
    #endregion
  }
}
