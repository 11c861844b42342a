using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.JavaScript;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.SharedUtilities;

namespace DradeZa.Actions
{
    /// <summary>Defines an action that goes to a destination of another document</summary>
    public class ActionGoToE : AAction
    {
        // ---------------------------------------------------------------------
        // Members
        // ---------------------------------------------------------------------

        private const string KEY_F = "F";
        private const string KEY_D = "D";
        private const string KEY_NEW_WINDOW = "NewWindow";

        private const string KEY_T = "T";
        private const string KEY_TARGET_R = "R";
        private const string KEY_TARGET_N = "N";
        private const string KEY_TARGET_P = "P";
        private const string KEY_TARGET_A = "A";
        private const string KEY_TARGET_T = "T";

        // Stores the new target document
        private Document m_oTargetDoc;

        // ---------------------------------------------------------------------
        // Constructor
        // ---------------------------------------------------------------------

        /// <summary>Creates an action from an existing action dictionary</summary>
        internal ActionGoToE( Document pDoc, PDFDictionary pDict )
            : base( pDoc, pDict )
        {
            m_oTargetDoc = null;
        }

        /// <summary>Creates a blank action from scrach</summary>
        internal ActionGoToE( Document pDoc )
            : base( pDoc, "GoToE" )
        {
            m_oTargetDoc = null;
        }

        /// <summary>Creates a new action which is a copy of the the action dictionary</summary>
        internal ActionGoToE(PDFDictionary pDict, Document pSource, Document pDest = null)
            : base(pDict, pSource, pDest)
        {
        }

        // ---------------------------------------------------------------------
        // Private methods - helper functions
        // ---------------------------------------------------------------------

        /// <summary>The highest document up the package tree from this action's document.</summary>
        private Document TopPackageDocument()
        {
            Document cTop = m_oDoc;

            while (cTop.IsPackageAttachment)
                cTop = cTop.ParentPackageDocument.PackageDoc;

            return cTop;
        }

        private void UpdateFileSpec(string pPath, bool pRelative)
        {
            PDFDictionary oDict;
            string sRelative;

            if (pRelative)
            {
                // Relative paths are computed against the folder of the top-level package document
                // of this action; when it has no folder, for example an unsaved document, the process
                // working directory is used instead.
                sRelative = TopPackageDocument().FileSource.GetDirectoryName();

                if (String.IsNullOrEmpty(sRelative))
                    sRelative = System.IO.Directory.GetCurrentDirectory();

                // Ignore errors, it will just keep the absolute path
                try
                {
                    // A failed relative conversion is swallowed on purpose, so the file spec then
                    // stores the path exactly as it was passed in, which is absolute.
                    pPath = DradeZa.Dependencies.PDFFactory.Worker.GetPDFPathResolver().GetRelativePath(sRelative, pPath);
                }
                catch
                { }
            }

            // Modify the PDF file attachment item, or add one if needed
            if ((oDict = m_oDoc.GetXRefItem(m_oDict[KEY_F]) as PDFDictionary) != null)
            {
                PDFFileSpec cSpec = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, oDict);
                cSpec.Edit(pPath);
            }
            else
            {
                PDFFileSpec cSpec = new PDFFileSpec(new WinMIMETypeResolver(), m_oDoc, pPath, true, false);
                m_oDict[KEY_F] = cSpec.PDFXrefPtr;
            }
        }

        /// <summary>Builds the /T dictionary entry of the action.</summary>
        /// <param name="pSourceDoc">The document from which the action originated.</param>
        /// <param name="pTargetDoc">The target document for which to go to.</param>
        /// <param name="pRelative">Whether to use a relative path for the default file attachment.</param>
        private void BuildTarget(Document pSourceDoc, Document pTargetDoc, bool pRelative )
        {
            // Only documents that belong to a package get a /T chain; for any other target the
            // dictionary is left untouched, and any /F or /T entry already present stays as it
            // was.
            if (pTargetDoc.PackageDocument == null)
                return;

            // If the document is this, remove the target
            if (pTargetDoc == pSourceDoc)
            {
                m_oDict.Remove(KEY_F);
                m_oDict.Remove(KEY_T);
            }
            else
            {
                bool bSameHierarchy = false;
                List<Document> aSource = new List<Document>();
                List<Document> aDest = new List<Document>();
                List<Document> aTarget;
                Document oDoc;
                int iNdx;
                PDFDictionary oDict;

                // Build the parent (source) hierarchy
                oDoc = pSourceDoc;
                // aSource runs from the source up to the top-level package, for example [source,
                // parent, root].
                aSource.Add( oDoc );

                while( oDoc.IsPackageAttachment )
                {
                    oDoc = oDoc.ParentPackageDocument.PackageDoc;
                    aSource.Add( oDoc );
                }

                // Build the child (target) hierarchy (not including the common root)
                oDoc = pTargetDoc;

                // Walking up from the target stops at the first ancestor also found in aSource.
                // That ancestor is the common root, and aSource is cut just after it so it ends
                // there.
                while( oDoc.IsPackageAttachment )
                {
                    oDoc = oDoc.ParentPackageDocument.PackageDoc;
                    
                    if ( ( iNdx = aSource.IndexOf( oDoc ) ) !=  -1 )
                    {
                        bSameHierarchy = true;

                        // With aSource = [S, P, R] and common ancestor P at index 1, this removes
                        // 3 - 2 = 1 item and leaves [S, P].
                        aSource.RemoveRange( iNdx+1, aSource.Count-(iNdx+1) );

                        break;
                    }

                    aDest.Add( oDoc );
                }

                // Ancestors were gathered bottom-up, so reversing them gives the downward path
                // from just below the common root to the target's parent.
                aDest.Reverse();

                // A target that is not an attachment but already appears among the source's
                // ancestors is reached by going up only, so it is not added a second time.
                if( !pTargetDoc.IsPackageAttachment && aSource.IndexOf( pTargetDoc ) != -1 )
                    bSameHierarchy = true;
                else
                    aDest.Add( pTargetDoc );

                // Build the list of nodes in the tree from the source to the target
                aTarget = new List<Document>();

                // Within one hierarchy the path is source, up to the common root, then down to the
                // target, and no external file is needed. Otherwise the first document in aDest is
                // opened as an external file and the chain starts from it.
                if ( bSameHierarchy )
                {
                    aTarget.AddRange( aSource );
                    aTarget.AddRange( aDest );

                    m_oDict.Remove( KEY_F );
                }
                else
                {
                    // aDest is shared here rather than copied, which is fine because it is not
                    // used again afterward.
                    aTarget = aDest;

                    if( aTarget.Count > 0 )
                        UpdateFileSpec( aTarget[0].FileName, pRelative );
                }

                // Iterate from the end to the beginning and build the dictionaries
                oDict = m_oDict;

                // Each step between neighbouring documents becomes one nested /T dictionary. The
                // first document has none, because it is either the source or the file named by
                // /F.
                for( int i = 1; i < aTarget.Count; i++ )
                {
                    PDFDictionary oSubDict = new PDFDictionary();
                    Document oLast = aTarget[ i - 1 ];
                    Document oCur  = aTarget[ i ];

                    // Determine the target element type
                    if (oLast.ParentPackageDocument != null && oLast.ParentPackageDocument.PackageDoc == oCur)
                    {
                        oSubDict[KEY_TARGET_R] = new PDFName( KEY_TARGET_P );
                    }
                    else if (oCur.ParentPackageDocument != null && oCur.ParentPackageDocument.PackageDoc == oLast)
                    {
                        // R = C means "go to a child"; the child is then found by its
                        // embedded-file name /N, or else by page /P and annotation index /A.
                        oSubDict[KEY_TARGET_R] = new PDFName( "C" );

                       FileAttachment oAtt = oLast.PackageDocument.FindAttachment( oCur );

                       if( oAtt.IsDocFileAttachment )
                       {
                           oSubDict[KEY_TARGET_N] = new PDFTextString( oAtt.Name, true ).Encode(PDFStringEncodeEnum.NORMAL);
                       }
                       else
                       {
                          // An attachment that is not an embedded file is reached through its
                          // file-attachment annotation, so it is stored as a zero-based page index
                          // plus the annotation's position in that page's list.
                          Page oPage = oAtt.AnnotationFileAttactment.Page;

                          oSubDict[KEY_TARGET_P] = new PDFNumberInt( oPage.Index );
                          oSubDict[KEY_TARGET_A] = new PDFNumberInt( oPage.Annotations.IndexOf( oAtt.AnnotationFileAttactment ) );
                       }
                    }

                    // Add the new target to the parent's T entry
                    oDict[KEY_T] = oSubDict;
                    // Moving the cursor into the new sub-dictionary makes the next step nest
                    // inside it, so the chain follows path order.
                    oDict = oSubDict;
              }
           }
        }

        // ---------------------------------------------------------------------
        // Public methods
        // ---------------------------------------------------------------------

        #region Update dictionary methods

        /// <summary>Modifies the action dictionary to go to the specified Fit destination. This will add the references to the document into the xref table of the documents for the dictionary and all objects referred to by the dictionary.</summary>
        /// <param name="pSourceDoc">The document from which the action originated.</param>
        /// <param name="pTargetDoc">The target document for which to go to.</param>
        /// <param name="pPage">The page to go to.</param>
        /// <param name="pRelative">Whether to use a relative path for the default file attachment.</param>
        public void EditFit( Document pSourceDoc, Document pTargetDoc, Page pPage, bool pRelative )
        {
            // If this item is not in a PDF Edit session and we should be, then make one
            if( m_bAdded )
                m_oDoc.Edit( m_oDict.PDFXRefPtr );

            // The target must be built before /D is set, because BuildTarget may rewrite /F, and
            // SourceFileName reads /F to choose which document /D is resolved against.
            BuildTarget( pSourceDoc, pTargetDoc, pRelative );

            // The Edit call above and the Add below make sure that a first call registers the
            // dictionary and that later calls edit it in place; the same pattern is repeated in
            // every Edit method.
            m_oDict[KEY_D] = Destination.CreateFitDestination(m_oDoc, pPage);
            SetNewWindowFlag();

            // If we just created this xref, then add it to the document
            if( !m_bAdded )
            {
                m_oDoc.Add( m_oDict );
                m_bAdded = true;
            }
        }

        /// <summary>Modifies the action dictionary to go to the specified Fit destination. This will add the references to the document into the xref table of the documents for the dictionary and all objects referred to by the dictionary.</summary>
        /// <param name="pSourceDoc">The document from which the action originated.</param>
        /// <param name="pTargetDoc">The target document for which to go to.</param>
        /// <param name="pPageIndex">The page index to go to.</param>
        /// <param name="pRelative">Whether to use a relative path for the default file attachment.</param>
        public void EditFit( Document pSourceDoc, Document pTargetDoc, int pPageIndex, bool pRelative )
        {
            // If this item is not in a PDF Edit session and we should be, then make one
            if( m_bAdded )
                m_oDoc.Edit( m_oDict.PDFXRefPtr );

            BuildTarget( pSourceDoc, pTargetDoc, pRelative );
            m_oDict[KEY_D] = Destination.CreateFitDestination(m_oDoc, pPageIndex);
            SetNewWindowFlag();

            // If we just created this xref, then add it to the document
            if( !m_bAdded )
            {
                m_oDoc.Add( m_oDict );
                m_bAdded = true;
            }
        }

        /// <summary>Modifies the action dictionary to go to the specified XYZ destination. This will add the references to the document into the xref table of the documents for the dictionary and all objects referred to by the dictionary.</summary>
        /// <param name="pSourceDoc">The document from which the action originated.</param>
        /// <param name="pTargetDoc">The target document for which to go to.</param>
        /// <param name="pPage">The page that will be gone to</param>
        /// <param name="pPoint">The point of the page that will be centered at the middle of the page.</param>
        /// <param name="pZoom">The zoom level for the new view.</param>
        /// <param name="pRelative">Whether to use a relative path for the default file attachment.</param>
        public void EditXYZ( Document pSourceDoc, Document pTargetDoc, Page pPage, BBPointF pPoint, float pZoom, bool pRelative )
        {
            // If this item is not in a PDF Edit session and we should be, then make one
            if( m_bAdded )
                m_oDoc.Edit( m_oDict.PDFXRefPtr );

            BuildTarget( pSourceDoc, pTargetDoc, pRelative );
            m_oDict[KEY_D] = Destination.CreateXYZDestination(m_oDoc, pPage, pPoint.X, pPoint.Y, pZoom);
            SetNewWindowFlag();

            // If we just created this xref, then add it to the document
            if( !m_bAdded )
            {
                m_oDoc.Add( m_oDict );
                m_bAdded = true;
            }
        }
        /// <summary>Modifies the action dictionary to go to the specified FitH destination. This will add the references to the document into the xref table of the documents for the dictionary and all objects referred to by the dictionary.</summary>
        /// <param name="pSourceDoc">The document from which the action originated.</param>
        /// <param name="pTargetDoc">The target document for which to go to.</param>
        /// <param name="pPage">The page to go to.</param>
        /// <param name="pTop">The top of the page that the new view will be fit to.</param>
        /// <param name="pRelative">Whether to use a relative path for the default file attachment.</param>
        public void EditFitH( Document pSourceDoc, Document pTargetDoc, Page pPage, float pTop, bool pRelative )
        {
            // If this item is not in a PDF Edit session and we should be, then make one
            if( m_bAdded )
                m_oDoc.Edit( m_oDict.PDFXRefPtr );

            BuildTarget( pSourceDoc, pTargetDoc, pRelative );
            m_oDict[KEY_D] = Destination.CreateFitHDestination(m_oDoc, pPage, pTop);
            SetNewWindowFlag();

            // If we just created this xref, then add it to the document
            if( !m_bAdded )
            {
                m_oDoc.Add( m_oDict );
                m_bAdded = true;
            }
        }

        /// <summary>Modifies the action dictionary to go to the specified FitV destination. This will add the references to the document into the xref table of the documents for the dictionary and all objects referred to by the dictionary.</summary>
        /// <param name="pSourceDoc">The document from which the action originated.</param>
        /// <param name="pTargetDoc">The target document for which to go to.</param>
        /// <param name="pPage">The page to go to.</param>
        /// <param name="pLeft">The left of the page that the new view will be fit to.</param>
        /// <param name="pRelative">Whether to use a relative path for the default file attachment.</param>
        public void EditFitV( Document pSourceDoc, Document pTargetDoc, Page pPage, float pLeft, bool pRelative )
        {
            // If this item is not in a PDF Edit session and we should be, then make one
            if( m_bAdded )
                m_oDoc.Edit( m_oDict.PDFXRefPtr );

            BuildTarget( pSourceDoc, pTargetDoc, pRelative );
            m_oDict[KEY_D] = Destination.CreateFitVDestination(m_oDoc, pPage, pLeft);
            SetNewWindowFlag();

            // If we just created this xref, then add it to the document
            if( !m_bAdded )
            {
                m_oDoc.Add( m_oDict );
                m_bAdded = true;
            }
        }

        /// <summary>Modifies the action dictionary to go to the specified FitR destination. This will add the references to the document into the xref table of the documents for the dictionary and all objects referred to by the dictionary.</summary>
        /// <param name="pSourceDoc">The document from which the action originated.</param>
        /// <param name="pTargetDoc">The target document for which to go to.</param>
        /// <param name="pPage">The page to go to.</param>
        /// <param name="pRect">The rectangle of the page that the new view will be fit to.</param>
        /// <param name="pRelative">Whether to use a relative path for the default file attachment.</param>
        public void EditFitR( Document pSourceDoc, Document pTargetDoc, Page pPage, BBRectangleF pRect, bool pRelative )
        {
            // If this item is not in a PDF Edit session and we should be, then make one
            if( m_bAdded )
                m_oDoc.Edit( m_oDict.PDFXRefPtr );

            BuildTarget( pSourceDoc, pTargetDoc, pRelative );
            m_oDict[KEY_D] = Destination.CreateFitRDestination(m_oDoc, pPage, pRect);
            SetNewWindowFlag();

            // If we just created this xref, then add it to the document
            if( !m_bAdded )
            {
                m_oDoc.Add( m_oDict );
                m_bAdded = true;
            }
        }

        /// <summary>Modifies the action dictionary to go to the specified named destination. This will add the references to the document into the xref table of the documents for the dictionary and all objects referred to by the dictionary.</summary>
        /// <param name="pSourceDoc">The document from which the action originated.</param>
        /// <param name="pTargetDoc">The target document for which to go to.</param>
        /// <param name="pDestination">The named destination to go to.</param>
        /// <param name="pRelative">Whether to use a relative path for the default file attachment.</param>
        public void EditString( Document pSourceDoc, Document pTargetDoc, string pDestination, bool pRelative )
        {
            // If this item is not in a PDF Edit session and we should be, then make one
            if( m_bAdded )
                m_oDoc.Edit( m_oDict.PDFXRefPtr );

            BuildTarget( pSourceDoc, pTargetDoc, pRelative );
            m_oDict[KEY_D] = new PDFTextString( pDestination ).Encode();
            SetNewWindowFlag();

            // If we just created this xref, then add it to the document
            if( !m_bAdded )
            {
                m_oDoc.Add( m_oDict );
                m_bAdded = true;
            }
        }
        void SetNewWindowFlag()
        {
            // The NewWindow entry follows the global preference every time a destination is set,
            // so a flag written earlier is removed when the preference is off.
            if (APreferences.Keg.ActionSetNewWindow)
                m_oDict[KEY_NEW_WINDOW] = new PDFBool(true);
            else
                m_oDict.Remove(KEY_NEW_WINDOW);
        }

        #endregion

        #region AAction Implementation

        /// <summary>Returns the text string of the action type.</summary>
        public override string TextType
        {
            get { return Properties.Resources.MsgPageInDoc; }
        }

        /// <summary>Returns the text string of the action description.</summary>
        public override string TextDescription
        {
            get
            {
                Destination pDest = TargetDestination;
                // The raw /D value is passed along so that a description can still be built when
                // the target document is not open and TargetDestination is null.
                PDFObject oObj = m_oDoc.GetXRefItem(m_oDict[KEY_D]);

                return BuildTextStringForRemoteGoTo(pDest, oObj, null);
            }
        }

        /// <summary>Determines if the action is broken</summary>
        public override bool IsBroken
        { get
            {
                Destination cDest = TargetDestination;

                // A destination that cannot be resolved, because no target has been opened yet,
                // does not count as broken.
                return cDest != null && cDest.IsBroken;
            }
        }

        /// <summary>
        /// Follows one level of the /T chain from pSourceDoc, stores the document it reaches in
        /// m_oTargetDoc, and recurses into any nested /T. A null source stops the walk with
        /// m_oTargetDoc left unchanged.
        /// </summary>
        private void ProcessTarget( Document pSourceDoc, PDFDictionary pTargetDict )
        {
            if( pSourceDoc != null )
            {
                try
                {
                    PDFDictionary oDict = null;
                    // A missing or non-name /R raises a null reference here, which the catch below
                    // reports. Any value other than P or C leaves the target as it was.
                    string sVal = ((m_oDoc.GetXRefItem(pTargetDict[KEY_TARGET_R]) as PDFName).Value);

                    switch( sVal )
                    {
                        case KEY_TARGET_P:
                            m_oTargetDoc = pSourceDoc.ParentPackageDocument.PackageDoc;
                            oDict = m_oDoc.GetXRefItem( pTargetDict[KEY_T] ) as PDFDictionary;

                            if( oDict != null )
                                ProcessTarget( m_oTargetDoc, oDict );
                            break;

                        case "C":
                            {
                                m_oTargetDoc = null;
                                PDFString oEntry = m_oDoc.GetXRefItem(pTargetDict[KEY_TARGET_N]) as PDFString;

                                // The target is looked up by embedded-file name first; only when
                                // /N is absent are the page and annotation entries used.
                                if (oEntry != null)
                                {
                                    string sName = new PDFTextString(oEntry).Value;
                                    FileAttachment cTargetFile = null;

                                    foreach (FileAttachment cAttachment in pSourceDoc.DocCatalog.FileAttachments)
                                    {
                                        if (cAttachment.Name == sName)
                                        {
                                            cTargetFile = cAttachment;
                                            break;
                                        }
                                    }

                                    // The embedded file is extracted to a temporary file first,
                                    // and the opened document is then looked up by that temporary
                                    // path.
                                    if (cTargetFile != null && cTargetFile.OpenFile())
                                        m_oTargetDoc = pSourceDoc.Documents[cTargetFile.GetTempFileName()];
                                }
                                else
                                {
                                    Page cPage = null;
                                    AnnotationFileAttachment cAnnot = null;

                                    // Find the page
                                    PDFObject oEntryObj = m_oDoc.GetXRefItem(pTargetDict[KEY_TARGET_P]);

                                    // /P may be a page index or a named destination, and /A below
                                    // may be an annotation index or an annotation name.
                                    if (oEntryObj is PDFNumber)
                                        cPage = pSourceDoc.DocCatalog.Pages[((PDFNumber)oEntryObj).ValueInt];
                                    else if (oEntryObj is PDFString)
                                    {
                                        // Might be a destination (?)
                                        Destination cDest = Destination.FromPDFObject(pSourceDoc, oEntryObj);

                                        if (cDest.Page != null)
                                            cPage = cDest.Page;
                                    }

                                    // Find the annotation in the page
                                    if (cPage != null)
                                    {
                                        oEntryObj = m_oDoc.GetXRefItem(pTargetDict[KEY_TARGET_A]);

                                        if (oEntryObj is PDFNumber)
                                        {
                                            cAnnot = cPage.Annotations[((PDFNumber)oEntryObj).ValueInt] as AnnotationFileAttachment;
                                        }
                                        else if (oEntryObj is PDFString)
                                        {
                                            cAnnot = cPage.Annotations.Find(((PDFString)oEntryObj).Value) as AnnotationFileAttachment;
                                        }
                                    }

                                    if (cAnnot != null && cAnnot.FileAttachment != null && cAnnot.FileAttachment.OpenFile())
                                    {
                                        m_oTargetDoc = pSourceDoc.Documents[cAnnot.FileAttachment.GetTempFileName()];
                                    }
                                }

                                // When the child could not be opened, m_oTargetDoc stays null, and
                                // the nested level then does nothing.
                                oDict = m_oDoc.GetXRefItem(pTargetDict[KEY_T]) as PDFDictionary;

                                if (oDict != null)
                                    ProcessTarget(m_oTargetDoc, oDict);
                                break;
                            }
                    }
                }
                catch (Exception ex)
                {
                    DradeZa.Util.PDFUtil.Report.Err(ex);
                }
            }
        }

        /// <summary>The main method that executes the action</summary>
        public override bool Execute( JavaScriptEvent pEvent, bool pIsOpenAction )
        {
            // A null result means /F does not lead to an existing .pdf file, so the action does
            // nothing.
            string sFileName = SourceFileName;

            // If the file that the action parameters refers to has no pdf extension then do not go to the target
            if (null == sFileName)
                return false;

            // Get or create the source doc
            Document cSourceDoc = m_oDoc.Documents[ sFileName ];

            if( cSourceDoc == null )
            {
                try
                {
                    Documents.DocumentOpenResultEnu eResult;
                    // An open that fails with a format error is reported and leaves cSourceDoc
                    // null. ProcessTarget then does nothing, so Execute returns false unless a
                    // target from an earlier run is still stored.
                    cSourceDoc = m_oDoc.Documents.Open(sFileName, out eResult, default(System.Threading.CancellationToken));
                }
                catch( PDFFileFormateException ex )
                {
                    DradeZa.Util.PDFUtil.Report.Err( ex );
                    m_oDoc.Documents.DoDocError( m_oDoc, ex.Message );
                }
            }

            // Process the target document
            PDFDictionary oTargetDict = m_oDoc.GetXRefItem( m_oDict[KEY_T] ) as PDFDictionary;

            // Without a /T chain the target is the document named by /F itself.
            if( oTargetDict != null )
                ProcessTarget( cSourceDoc, oTargetDict );
            else
                m_oTargetDoc = cSourceDoc;

            return m_oTargetDoc != null;
        }

        /// <summary>
        /// Gets the source file name of the destination. 
        /// </summary>
        /// <remarks>Will return null if the file name has no pdf extension</remarks>
        public string SourceFileName
        {
            get
            {
                PDFObject oObj = m_oDoc.GetXRefItem(m_oDict[KEY_F]);

                if ( null != oObj )
                {
                    PDFFileSpec oFile = new PDFFileSpec((new WinMIMETypeResolver()), m_oDoc, oObj);
                    string sFile = oFile.Value;

                    // Try to open the file
                    Mirilix.Core.Utilities.IO.IFileSource cFile = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateFileSourceFactory().Create(sFile, false /*pForceShadowCopy*/);

                    // When the stored path does not exist as given, it is taken as relative to the
                    // folder of the top-level package document, which is the base that BuildTarget
                    // also uses for embedded documents.
                    if (!cFile.FileExists())
                    {
                        // Could be a relative path, so make it relative to this package parent
                        DradeZa.Dependencies.IPDFPathResolver resolver = DradeZa.Dependencies.PDFFactory.Worker.GetPDFPathResolver();
                        sFile = resolver.GetFullPath(TopPackageDocument().FileSource.GetDirectoryName(), sFile);
                        cFile = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateFileSourceFactory().Create(sFile, false /*pForceShadowCopy*/);
                    }

                   // Only an existing file with a .pdf extension, compared case-insensitively, is
                   // accepted.
                   if (!cFile.FileExists() || cFile.GetFileExtension().ToLower() != ".pdf")
                       return null;
                    
                    // The path returned is the one whose existence was checked, resolved against
                    // the package folder when the stored path was not found as given.
                    return sFile;
                }
                else
                {
                    // Without /F the action points into the document that holds it.
                    return m_oDoc.FullFileName;
                }
            }
        }

        /// <summary>
        /// Gets the target document
        /// </summary>
        public Document TargetDocument
        {
            get { return m_oTargetDoc; }
        }

        /// <summary>
        /// Gets the destination of the target document
        /// </summary>
        public Destination TargetDestination
        {
            get
            {
                PDFObject oObj = m_oDoc.GetXRefItem( m_oDict[KEY_D] );

                // The destination can only be resolved after Execute has located the target
                // document.
                if( oObj == null || m_oTargetDoc == null )
                    return null;
                else
                    return Destination.FromPDFObject( m_oTargetDoc, oObj );
            }
        }

        /// <summary>
        /// Clears stored state specific to this action.
        /// </summary>
        public void Clear()
        {
            m_oTargetDoc = null;
        }

        /// <summary>
        /// Creates a copy of this action
        /// </summary>
        public override AAction Clone()
        {
            // Clone uses a null destination document, so the copy is tied to the same document as
            // this one; m_oTargetDoc is not carried over.
            return new ActionGoToE( m_oDict, m_oDoc, null );
        }

        /// <summary>
        /// Creates a copy of this action with a PDFXref of a specific document.
        /// </summary>
        /// <remarks>This will add the newly created Xref to the document as well</remarks>
        public override AAction Copy(Document pDoc)
        {
            ActionGoToE oNewAct = new ActionGoToE(m_oDict, m_oDoc, pDoc);
            // The new dictionary is added to pDoc immediately so it has an xref entry there.
            pDoc.Add(oNewAct.m_oDict);
            return oNewAct;
        }

        #endregion
    }
}
