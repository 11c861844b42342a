using Mirilix.Core.Utilities.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.FDF;
using DradeZa.Forms;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Properties;
using DradeZa.Sequences;
using DradeZa.Util;

namespace DradeZa
{
    /// <summary>
    /// The per document annotation class.  Provides collective access to all annotations in a document
    /// and methods to import/export xml data files.
    /// </summary>
    public class DocumentAnnotations : IReadOnlyList<Annotation>
    {
        /// <summary>
        /// Raised whenever this document has been rebuilt, regardless of the source.
        /// </summary>
        public event Action Rebuilt;

        /// <summary>
        /// Raised when markups of 3D annotations were moved onto the pages, so views refresh
        /// which markups are hidden.
        /// </summary>
        public event Action Migrated3DAnnot;

        /// <summary>
        /// Constructs the annotation collection for the given document
        /// </summary>
        /// <param name="pDocument">The parent document</param>
        public DocumentAnnotations(Document pDocument) { _document = pDocument; }

        #region Properties

        /// <summary>
        /// Access to a page annotation by index, spans the entire document.
        /// </summary>
        /// <param name="index">The annotation index</param>
        /// <returns>The annotation</returns>
        public Annotation this[int index]
        {
            // Walks the pages in order and keeps a running total, so each lookup costs time in
            // proportion to the page count. With pages holding 3, 0 and 2 annotations, index 4
            // passes page 0 (previous becomes 3) and page 1 (still 3), then returns the annotation
            // at 4 - 3 = 1 on page 2.
            get
            {
                // Negative indexes are rejected here. An index at or past the total runs out of
                // pages and throws after the loop.
                if (index < 0) throw new IndexOutOfRangeException();

                int current = 0;
                int previous = 0;

                foreach (Page page in _document.Pages)
                {
                    current = page.Annotations.Count;

                    // This is true when the index lands inside the current page's range [previous,
                    // previous + current). Empty pages never satisfy it and add nothing to the
                    // offset.
                    if (previous + current > index)
                        return page.Annotations[index - previous];

                    previous += current;
                }

                throw new IndexOutOfRangeException();
            }
        }

        /// <summary>The collective number of annotations in the document</summary>
        public int Count
        {
            // Returns 0 instead of throwing when the document is closed or has no page list. The
            // indexer and the enumerators have no such guard.
            get
            {
                int count = 0;
                // Sometimes the _document can be diposed off
                if (!_document.IsClosed && _document.Pages != null)
                    foreach (Page pPage in _document.Pages)
                        count += pPage.Annotations.Count;

                return count;
            }
        }

        #endregion

        #region General methods

        /// <summary>
        /// Enumerate the document annotations
        /// </summary>
        /// <returns>A document annotation</returns>
        public IEnumerator<Annotation> GetEnumerator()
        {
            // This is lazy and reads _document.Pages and each page's Annotations while it is being
            // iterated. A Rebuild during iteration replaces the annotations underneath it.
            foreach (Page pPage in _document.Pages)
                foreach (Annotation pAnnotation in pPage.Annotations)
                    yield return pAnnotation;
        }

        /// <summary>
        /// Enumerate the document annotations
        /// </summary>
        /// <returns>A document annotation</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            // Same order as the generic enumerator: page order, then each page's own annotation
            // order.
            foreach (Page pPage in _document.Pages)
                foreach (Annotation pAnnotation in pPage.Annotations)
                    yield return pAnnotation;
        }

        /// <summary>
        /// Returns the next annotation in the document that can be focused
        /// </summary>
        /// <param name="pCurrentPage">The annotations's page</param>
        /// <param name="pAnnotation">The focused annotation</param>
        /// <returns>The next focusable annotation</returns>
        public Annotation NextFocused(Page pCurrentPage, Annotation pAnnotation)
        {
            // Searches forward from the focused annotation and wraps from the last page to the
            // first. It returns the first annotation that can take focus and is not a widget of a
            // read-only form field. It returns null when the whole document has been checked
            // without a match. If pAnnotation is not on pCurrentPage, IndexOf gives -1 and the
            // search starts at index 0 of that page.
            Page currentPage = pCurrentPage;
            // Store the page we started from
            int startPage = currentPage.Index;
            // The annotations on the page that we're searching
            IReadOnlyList<Annotation> annotations = currentPage.Annotations;
            // Index of the focused annotation
            int index = currentPage.Annotations.IndexOf(pAnnotation);
            // The next annotation that can be focused
            Annotation nextAnnot = null;
            // Start looking for the next annotation
            int currentIndex = index + 1;
            // Flag that we've never changed to a new page
            bool firstPageCorrection = true;

            while (nextAnnot == null)
            {
                // If we didn't find the next focused annot, advance a page
                if (currentIndex >= annotations.Count)
                {
                    // We hit the end of the page
                    currentIndex = 0;

                    // Advance to next page
                    int pageNumber = currentPage.Index;
                    // Only reached when the current page's list is used up. The index has already
                    // been reset to 0 for whichever page comes next.
                    int nextPage = -1;
                    bool pageHasAnnots = false;

                    // Skips pages without annotations. It stops at the first page that has any,
                    // when it wraps back to the page it left, or when it reaches the start page
                    // again after the first page change.
                    do
                    {
                        nextPage = currentPage.Index + 1;

                        // Wraps past the last page to page 0, so the search is circular over the
                        // document.
                        if (nextPage >= _document.Pages.Count)
                            nextPage = 0;

                        currentPage = _document.Pages[nextPage];
                        annotations = currentPage.Annotations;
                        // A null or empty list counts as no annotations, so the do loop keeps
                        // going past it.
                        pageHasAnnots = annotations != null && annotations.Count > 0;
                        // Need to check if there are annotations on the page we are checking because
                        // we may have to delve deeper into the annotation's page structure before
                        // an annotation is found. (Need to ensure this occurs if we changed pages)
                    } while (pageNumber != nextPage && (firstPageCorrection || nextPage != startPage) && !pageHasAnnots);

                    // Only stop checking if we checked annots on a different page, or changed pages into that page,
                    // and that page had no annots.
                    if (!pageHasAnnots || (!firstPageCorrection && nextPage == startPage))
                        break;

                    // From now on, arriving back on the start page ends the search instead of
                    // searching it again. Its earlier annotations are covered on this second
                    // visit, before the check at the top of the loop can break.
                    firstPageCorrection = false;
                }

                // Check if the annotation can be focused
                Annotation pNextAnnotation = annotations[currentIndex];
                // Only widgets can be blocked by a read-only field. A widget with no form field
                // counts as not read-only.
                var isFFReadOnly = false;

                if (pNextAnnotation is AnnotationWidget)
                {
                    // Find if the field is/formfield is read only, this is used to determine what is "focusable"
                    AcroFormField field = (pNextAnnotation as AnnotationWidget).FormField;
                    isFFReadOnly = field != null ? field.ReadOnly : false;
                }

                // Both conditions must hold. An annotation with CanFocus set is still skipped when
                // its field is read-only.
                if (pNextAnnotation.CanFocus && !isFFReadOnly)
                {
                    nextAnnot = pNextAnnotation;
                }
                else
                {
                    // Moves on to the next annotation on this page. Running past the end sends
                    // control back into the page-advance branch above.
                    currentIndex++;
                }
            }
            // Null when the loop broke without finding a focusable annotation.
            return nextAnnot;
        }

        /// <summary>
        /// Returns the previous annotation in the document that can be focused.
        /// </summary>
        /// <param name="pCurrentPage">The focused annotaion's page</param>
        /// <param name="pAnnotation">The focused annotation</param>
        /// <returns>The previous focusable annotation</returns>
        public Annotation PrevFocused(Page pCurrentPage, Annotation pAnnotation)
        {
            // Mirror image of NextFocused. It steps backward and wraps from page 0 to the last
            // page, with the same focus and read-only rules. It returns null when nothing
            // qualifies.
            Page currentPage = pCurrentPage; // The page currently being searched
            int startPage = currentPage.Index; // Store the page we started from
            IReadOnlyList<Annotation> annotations = currentPage.Annotations; // The annotations on the page that we're searching
            int index = currentPage.Annotations.IndexOf(pAnnotation); // Index of the selected annotation
            Annotation prevAnnot = null; // The previous annotation that can be focused
            // When pAnnotation is the first annotation on the page, this is -1, and the first pass
            // goes straight to the previous page.
            int currentIndex = index - 1; // Start looking at the previous annotation
            bool firstPageCorrection = true; // Flag that we've never changed to a new page.

            while (prevAnnot == null)
            {
                // If we didn't find the previous focused annot, move back a page
                if (currentIndex < 0)
                {
                    // Move back a page
                    int pageNumber = currentPage.Index;
                    int prevPage = -1;
                    bool pageHasAnnots = false;

                    // Skips empty pages going backward, with the same stop conditions as the
                    // forward search.
                    do
                    {
                        prevPage = currentPage.Index - 1;
                        // Wraps below page 0 to the last page, so the backward search is circular
                        // too.
                        if (prevPage < 0)
                            prevPage = _document.Pages.Count - 1;

                        currentPage = _document.Pages[prevPage];
                        annotations = currentPage.Annotations;
                        pageHasAnnots = annotations != null && annotations.Count > 0;
                        // Need to check if there are annotations on the page we are checking because
                        // we may have to delve deeper into the annotation's page structure before
                        // an annotation is found. (Need to ensure this occurs if we changed pages)
                    } while (pageNumber != prevPage && (firstPageCorrection || prevPage != startPage) && !pageHasAnnots);

                    // An empty page here means the do loop stopped on an empty page, either its
                    // own or the start page. Either way every page has been looked at.
                    if (!pageHasAnnots) // Page had no annots, because of the while condition, we can say we checked all pages
                        break;

                    // Has to be set before the start-page check below, because annotations now
                    // refers to the page that was just entered.
                    currentIndex = annotations.Count - 1; // We are moving into a new page, so set the current index to the last annotation

                    // Only stop checking if we checked annots on a different page, or changed pages into that page,
                    // and that page had no annots.
                    if (!firstPageCorrection && prevPage == startPage)
                        break;

                    // After the first page change, reaching the start page again ends the search.
                    firstPageCorrection = false;
                }

                // Check if the annotation can be focused
                Annotation pAnnotationPrev = annotations[currentIndex];
                // Widgets whose form field is read-only count as unfocusable even when CanFocus is
                // true.
                var isFFReadOnly = false;

                if (pAnnotationPrev is AnnotationWidget)
                {
                    // Find if the field is/formfield is read only, this is used to determine what is "focusable"
                    AcroFormField field = (pAnnotationPrev as AnnotationWidget).FormField;
                    isFFReadOnly = field != null ? field.ReadOnly : false;
                }

                if (pAnnotationPrev.CanFocus && !isFFReadOnly)
                {
                    prevAnnot = pAnnotationPrev;
                }
                else
                {
                    // Going below 0 sends control back into the branch that moves to the previous
                    // page.
                    currentIndex--;
                }
            }
            // Null when every page was checked and no annotation qualified.
            return prevAnnot;
        }

        /// <summary>
        /// Flattens all annotations in the document
        /// </summary>
        /// <param name="pFlattenMarkupOptions">Whether to flatten Session Link Comments or all markups.</param>
        /// <param name="pProgressID">The progress display ID.</param>
        /// <param name="pCreateLayer">Whether to create a layer of the flattened annotations.</param>
        /// <param name="pLayerName">The name of the layer to create</param>
        public void Flatten(FlattenMarkupOptions pFlattenMarkupOptions, int pProgressID, bool pCreateLayer, string pLayerName)
        {
            // Flattens one page at a time and forces a full collection after each page. This
            // limits how many finalizable objects build up across a large document.
            foreach (Page pPage in _document.Pages)
            {
                pPage.FlattenMarkups(pFlattenMarkupOptions, true, pProgressID, pCreateLayer, pLayerName);
                // Pending finalizers run first so that the following collection can reclaim what
                // they released.
                GC.WaitForPendingFinalizers(); // Avoids crash on some Serif / Arial documents
                GC.Collect();
            }
        }

        /// <summary>
        /// Unflattens all annotations in the document.
        /// </summary>
        /// <param name="pProgressID">The progress display ID</param>
        public void UnFlatten(int pProgressID)
        {
            // Every page is unflattened with a null final argument. No per-page options are passed
            // through.
            foreach (Page pPage in _document.Pages)
                pPage.UnFlattenMarkups(pProgressID, true, null);
        }

        /// <summary>
        /// Busts all annotations and widget fields out of cache and reloads them from the document.  Necessary
        /// after creating a new object on the document catalog, unlocking annotations, unlocking a
        /// form field update, sorting or adding a markup, or after undo/redo operations.  Also makes remote
        /// server re-retrieve all markups associated with this file.
        /// </summary>
        /// <param name="pIsUndoRedo">Is this a undo/redo operation</param>
        public void Rebuild(bool pIsUndoRedo, string pText)
        {
            // Without a catalog there are no annotations to reload. Rebuilt is not raised in this
            // case.
            if (_document.DocCatalog == null) return; // No use for annotations if there is no data catalog!

            // Captured before the reload, so the remote follow-up below depends on the state
            // before the rebuild.
            bool wasRemote = _document.IsRemote;
            // Remove implicit replies from the existing remote annotations
            if (_document.RemoteDocument != null && _document.RemoteDocument.SupportsImplicitMarkupColorByStatus)
            {
                // Remote reply links are removed while the old annotation objects still exist.
                // After UnloadAnnotations they can no longer be reached.
                foreach (Page page in _document.Pages)
                    foreach (Annotation ann in page.Annotations.AnnotationsWithRemote)
                        if (ann is AnnotationMarkup markup)
                            markup.RemoveInReplyTo();
            }

            // The order matters: unload the cached annotations, rebuild the AcroForm data against
            // the catalog, then reload. Reloading before the form is rebuilt would bind widgets to
            // stale fields.
            _document.Pages.UnloadAnnotations();
            _document.DocCatalog.RebuildCheckAcroForm(_document.Documents.IsPreviewDocs);
            _document.Pages.LoadAnnotations(true);

            // Raised after the local reload but before remote markups are re-fetched. Handlers
            // only see local annotations in their final state.
            Rebuilt?.Invoke();

            if (wasRemote)
            {
                // Re-fetches the remote markups first. The reply, 3D and group structures below
                // are then rebuilt over the annotations that came back.
                _document.Documents.DoRemoteDocumentAnnotationsRebuild(_document, pIsUndoRedo, pText);
                foreach (Page page in _document.Pages)
                    foreach (Annotation ann in page.Annotations.AnnotationsWithRemote)
                    {
                        if (ann is AnnotationMarkup markup)
                        {
                            // Reply structure, 3D binding and group checks are redone for each
                            // markup, including remote ones, because the reload created new
                            // objects.
                            markup.BuildReplyStructure();
                            // Refresh the 3D annotations so they display properly after ctrl-z.
                            markup.RebindAnnotation3D();
                            markup.VerifyGroupStructure();
                        }
                    }
            }
        }

        #endregion

        #region Import/Export comments

        /// <summary>Imports a series of comments from various file types.</summary>
        /// <param name="pFiles">A string array of comment files to import</param>
        /// <param name="pCreatePages">Should new pages be created if we're importing more comments than pages</param>
        /// <param name="pSilent">Is this operation silent (with no auto-notifications)?</param>
        /// <param name="pOnRequiresPassword">If the operation requires a password, which handler should be called to request it</param>
        /// <returns>True if the comments were successfully imported</returns>
        public bool ImportComments(string[] pFiles, bool pCreatePages, bool pSilent, HandlerDocumentPassword pOnRequiresPassword = null)
        {
            // Combined with &=, so one failed file makes the result false while the remaining
            // files are still imported.
            bool retVal = true;
            // All files share one batch. The finally block always closes it, even when an import
            // throws.
            try
            {
                _document.Documents.DoBatchAnnotationBegin(_document, Resources.ImportComments);
                foreach (string file in pFiles)
                    retVal &= ImportComments(file, pCreatePages, pSilent, pOnRequiresPassword);

                return retVal;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                // An exception ends the loop, so later files are not imported, and the method
                // returns false.
                return false;
            }
            finally
            {
                _document.Documents.DoBatchAnnotationEnd(_document);
            }
        }

        /// <summary>
        /// Imports a file, we determine what to direct the import of based on the 
        /// file extension.
        /// </summary>
        /// <param name="pFileName">The comment file to import</param>
        /// <param name="pCreatePages">Should new pages be created if we're importing more comments than pages</param>
        /// <param name="pSilent">Is this operation silent (with no auto-notifications)?</param>
        /// <param name="pOnRequiresPassword">If the operation requires a password, which handler should be called to request it</param>
        /// <returns>True if the comments were successfully imported</returns>
        public bool ImportComments(string pFileName, bool pCreatePages, bool pSilent, HandlerDocumentPassword pOnRequiresPassword = null)
        {
            try
            {
                // Dispatches on the lower-cased extension only, not on the file's content. An
                // unknown extension falls through and returns false.
                switch (Path.GetExtension(pFileName).ToLower())
                {
                    // A PDF source is first exported to a temporary XML comment file. That file is
                    // then imported through the same path as a .xml file.
                    case ".pdf":
                        {
                            // Get a Temp XML file
                            var fileSourceFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();
                            // The temp file's path with ".xml" appended. This is a separate name
                            // from the one the factory created.
                            IFileSource tempFile = fileSourceFactory.CreateTempFile();
                            IFileSource xmlFile = fileSourceFactory.Create(tempFile.FilePath + ".xml");

                            // import this pdf file's comments to our comment xml file
                            Documents documents = new Documents(null);
                            if (pOnRequiresPassword != null)
                                documents.OnPromptPassword += pOnRequiresPassword;

                            // A source that is already open in this collection is reused as it is.
                            // It is not reopened and not closed afterwards.
                            Document pTargetDoc = _document.Documents[pFileName];
                            Documents.DocumentOpenResultEnu pResult;
                            if (pTargetDoc == null)
                            {
                                pTargetDoc = documents.Open(pFileName, false, out pResult);

                                // Comments are only exported from a source that opened
                                // successfully and is either remote or allows copying. This is the
                                // same gate ExportComments applies.
                                if (pResult == Documents.DocumentOpenResultEnu.Success && (pTargetDoc.IsRemote || pTargetDoc.DocSecurityFlags.CanCopy))
                                {
                                    pTargetDoc?.Annotations.ExportComments(xmlFile.FilePath, true, false);

                                    // Only documents opened by this method are closed here.
                                    documents.Close(pTargetDoc, false);
                                }
                                else
                                {
                                    // Figure out why we failed.
                                    string sError = null;
                                    switch (pResult)
                                    {
                                        case Documents.DocumentOpenResultEnu.FileNotAccessible:
                                        case Documents.DocumentOpenResultEnu.FileLocked:
                                            sError = string.Format(Resources.ErrMsgDocImportCommentsFileLocked, pFileName);
                                            break;
                                        case Documents.DocumentOpenResultEnu.FileNotFound:
                                            sError = string.Format(Resources.ErrMsgDocImportCommentsNotFound, pFileName);
                                            break;
                                        case Documents.DocumentOpenResultEnu.PasswordFailure:
                                            sError = string.Format(Resources.ErrMsgDocImportCommentsPasswordProtected, pFileName);
                                            break;
                                    }
                                    // Falls back to the security message when the open result had
                                    // no specific message of its own.
                                    if (sError == null && !pTargetDoc.DocSecurityFlags.CanCopy)
                                        sError = string.Format(Resources.ErrMsgDocImportCommentsSecuritySettings, pFileName);

                                    // Silent mode only suppresses the user-facing error. The error
                                    // is still reported through PDFUtil.Report.
                                    if (!pSilent) _document.Documents.DoDocError(_document, sError);
                                    PDFUtil.Report.Err(sError);
                                    if (pResult == Documents.DocumentOpenResultEnu.Success)
                                        documents.Close(pTargetDoc, false);
                                    if (tempFile.FileExists()) tempFile.DeleteFile();
                                    return false;
                                }
                            }
                            else
                            {
                                // Exported with silent set and without filtering, so every markup
                                // of the open source is included.
                                pTargetDoc.Annotations.ExportComments(xmlFile.FilePath, true, false);
                            }

                            // Import our comment xml file
                            bool verify = ImportCommentsFile(xmlFile.FilePath, pCreatePages, pSilent);

                            // Clean up our temp file
                            if (xmlFile.FileExists()) xmlFile.DeleteFile();
                            if (tempFile.FileExists()) tempFile.DeleteFile();

                            return verify;
                        }
                    // FDF import ignores pCreatePages and pSilent.
                    case ".fdf":
                        {
                            FDFDocument pFDFDocument = new FDFDocument(_document, pFileName);
                            return pFDFDocument.Import();
                        }
                    // .bax files are parsed as the same XML comment format as .xml files.
                    case ".xml":
                    case ".bax":
                        return ImportCommentsFile(pFileName, pCreatePages, pSilent);
                    default:
                        break;
                }
            }
            catch (PDFFileFormateException pdfFFEx)
            {
                PDFUtil.Report.Err(pdfFFEx);
                _document.Documents.DoDocError(_document, pdfFFEx.Message);
            }
            catch (Exception pEx)
            {
                PDFUtil.Report.Err(pEx);
            }
            return false;
        }

        /// <summary>
        /// For importing annotation with a remote id.
        /// </summary>
        /// <param name="pStream">The stream of imported annotation data.</param>
        /// <param name="pRemoteID">The remote id for remote annotations.</param>
        /// <param name="pCreatePages">Should we create pages if the import has more comments than the target doc.</param>
        /// <param name="pSkipTransaction">Flag to skip beginning the transaction listener callback</param>
        /// <param name="pSilent">Is this operation silent (no auto-notifications)?</param>
        /// <param name="pIDs">The name ids (NM) of the imported annotations</param>
        /// <returns>True, if succeeded.</returns>
        internal bool ImportRemoteComments(Stream pStream, string pRemoteID, bool pCreatePages, bool pSkipTransaction, bool pSilent, out List<string> pIDs)
        {
            // Null unless the inner import runs. If loading the XML throws, callers get null, not
            // an empty list.
            pIDs = null;
            try
            {
                XDocument pXDocument = XDocument.Load(pStream);
                return ImportComments(pXDocument, pRemoteID, pCreatePages, pSkipTransaction, pSilent, out pIDs);
            }
            catch (Exception pEx)
            {
                PDFUtil.Report.Err(pEx);
                return false;
            }
        }

        /// <summary>
        /// Sequentially imports markups into the document instance.
        /// </summary>
        /// <param name="pXmlFileName">The source XML file</param>
        /// <param name="pCreatePages">Should new pages be created if we're importing more comments than pages</param>
        /// <param name="pSilent">Is this operation silent (with no auto-notifications)?</param>
        /// <returns>True if markups were imported</returns>
        private bool ImportCommentsFile(string pXmlFileName, bool pCreatePages, bool pSilent)
        {
            try
            {
                // A document that does not allow comments returns false without opening the file.
                if (_document.DocSecurityFlags.CanComment == false) return false;
                // Load source XML document
                using (Stream pSourceFile = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pXmlFileName).OpenFile(BBFileMode.Open))
                {
                    XDocument pXDocument = XDocument.Load(pSourceFile);
                    // Runs with no remote ID and its own batch transaction. The imported IDs are
                    // discarded.
                    return ImportComments(pXDocument, null, pCreatePages, false, pSilent, out _);
                }
            }
            catch (Exception pEx)
            {
                PDFUtil.Report.Err(pEx);
                return false;
            }
        }

        /// <summary>
        /// Expects a Document root with a Version attribute. A missing root or attribute throws,
        /// and the catch returns false with pIDs set to null.
        /// </summary>
        private bool ImportComments(XDocument pXDocument, string pRemoteID, bool pCreatePages, bool pSkipTransaction, bool pSilent, out List<string> pIDs)
        {
            pIDs = new List<string>();
            try
            {
                // Remote imports can pass pSkipTransaction when they already hold a batch. The
                // finally block mirrors this check, so begin and end always pair up.
                if (!pSkipTransaction)
                    _document.Documents.DoBatchAnnotationBegin(_document, Resources.ImportComments);
                XElement rootDoc = pXDocument.Element("Document");
                float version = float.Parse(rootDoc.Attribute("Version").Value, PDFUtil.NFI);

                //Import operation globals
                XElement xmlResources = rootDoc.Element("GlobalResources");
                if (xmlResources != null)
                {
                    // IDs and raw data are stored as zipped hex strings, the reverse of what
                    // ExportComments writes.
                    var importedResources = xmlResources.Elements().Select(item => new
                    {
                        ID = PDFUtil.ZippedHexStringToString(item.Element("ID").Value),
                        Raw = PDFUtil.ZippedHexStringToString(item.Element("Raw").Value)
                    });

                    // Global resources are written into the shared collection before any page is
                    // imported, so annotations that refer to them can resolve.
                    foreach (var res in importedResources)
                        _document.Documents.GlobalPDFRes.Set(res.ID, res.Raw);
                }
                // allInstances collects the sequence instances that imported markups joined. The
                // other two sets name sequences that must not be renumbered.
                HashSet<string> allInstances = new HashSet<string>();
                HashSet<string> nonMarkupSeries = new HashSet<string>();
                HashSet<string> emptySeries = new HashSet<string>();

                XElement catalogImport = rootDoc.Element("Catalog");
                if (catalogImport != null)
                {
                    XElement seqImport = catalogImport.Element("Sequences");
                    if (seqImport != null)
                    {
                        // The sequence catalog is created if it does not exist. LoadFromXML
                        // reports which series are not markup-backed and which came in empty.
                        _document.DocCatalog.CreateBSISequences().LoadFromXML(seqImport, out nonMarkupSeries, out HashSet<string> importEmptySeries);
                        foreach (string instId in importEmptySeries)
                        {
                            var sequenceItem = _document.DocCatalog.BSISequences.FindInstance(instId);
                            // A series counts as empty only when the instance exists in the
                            // document and still has no markups after loading.
                            if (sequenceItem != null && sequenceItem.GetSequenceMarkups().Count == 0)
                                emptySeries.Add(instId);
                        }
                    }
                    XElement actionsImport = catalogImport.Element("Actions");
                    if (actionsImport != null)
                        _document.DocCatalog.CreateBSIActions().LoadFromXML(actionsImport);
                }

                // Import Annotations
                IEnumerable<XElement> xmlPages = rootDoc.Elements("Page");
                bool missedImport = false;
                foreach (XElement xmlPage in xmlPages)
                {
                    // Page indexes are zero-based and parsed with the current culture's integer
                    // rules.
                    int pageIndex = int.Parse(xmlPage.Attribute("Index").Value);
                    // Compared against the catalog's page count. The same index is then used on
                    // _document.Pages.
                    if (pageIndex < _document.DocCatalog.Pages.Count)
                    {
                        _document.Pages[pageIndex].Annotations.ImportComments(xmlPage, allInstances, pRemoteID, pIDs);
                    }
                    else if (pCreatePages)
                    {
                        XElement pageWidth = xmlPage.Element("Width");
                        // Missing sizes default to 612 x 792 points. After dividing by 72 that is
                        // 8.5 x 11 inches, the unit Insert receives here.
                        float fWidth = pageWidth == null ? 612f : float.Parse(pageWidth.Value, PDFUtil.NFI);
                        XElement pageHeight = xmlPage.Element("Height");
                        float fHeight = pageHeight == null ? 792f : float.Parse(pageHeight.Value, PDFUtil.NFI);

                        // Inserted at the XML page's own index. If that index is past the end,
                        // this relies on how Insert handles it.
                        _document.Pages.Insert(pageIndex, fWidth / 72f, fHeight / 72f, 1, Page.PageStyleEnum.Blank, null, ImageTypeEnum.None);
                        _document.Pages[pageIndex].Annotations.ImportComments(xmlPage, allInstances, pRemoteID, pIDs);
                    }
                    else
                    {
                        // Pages out of range are skipped when pCreatePages is false. The rest of
                        // the import continues.
                        missedImport = true;
                    }
                }

                // For any comments with a sequence, we need to renumber the data catalog sequence item we added them to.
                if (allInstances.Count > 0)
                {
                    BSISequences sequences = _document.DocCatalog.BSISequences;
                    if (sequences != null)
                    {
                        foreach (string sequence in allInstances)
                        {
                            // Sequences that are not markup-backed, or still empty, are left as
                            // loaded. Only markup series get renumbered.
                            if (!nonMarkupSeries.Contains(sequence) && !emptySeries.Contains(sequence))
                            {
                                BSISequenceItem item2Fix = sequences.FindInstance(sequence);
                                if (item2Fix != null)
                                    item2Fix.RenumberMarkups();
                            }
                        }
                    }
                }

                if (missedImport && !pSilent)
                    _document.Documents.DoDocWarning(_document, Resources.ErrMsgSomeAnnotDidNotGetImported);

                // Raised on every successful import, even when no page matched.
                _document.Documents.DoImportComments(_document);

                // Listeners hear about sequences whenever markups joined one or non-markup
                // sequences were loaded.
                if (allInstances.Count > 0 || nonMarkupSeries.Count > 0)
                    _document.Documents.DoSequencesUpdated(_document);

                return true;
            }
            catch (Exception pEx)
            {
                // On failure pIDs becomes null, so callers cannot use a partial ID list.
                pIDs = null;
                PDFUtil.Report.Err(pEx);
                return false;
            }
            finally
            {
                if (!pSkipTransaction)
                    _document.Documents.DoBatchAnnotationEnd(_document);
            }
        }

        /// <summary>
        /// Dumps comments to an external comment file
        /// </summary>
        /// <param name="pXmlFileName">The export file</param>
        /// <param name="pSilent">If set, will not auto-notify about warnings</param>
        /// <param name="pExcludeFiltered">If set, filtered markups will not be included in the XML export</param>
        public bool ExportComments(string pXmlFileName, bool pSilent, bool pExcludeFiltered)
        {
            // A null user name exports markups from every author.
            return ExportComments(pXmlFileName, null, pSilent, pExcludeFiltered);
        }

        /// <summary>
        /// Dumps comments to an external comment file by user name.
        /// </summary>
        /// <param name="pXmlFileName">The export file</param>
        /// <param name="pByUserName">Only export annotations made by this user name.</param>
        /// <param name="pSilent">If set, will not auto-notify about warnings</param>
        /// <param name="pExcludeFiltered">If set, filtered markups will not be included in the XML export</param>
        public bool ExportComments(string pXmlFileName, string pByUserName, bool pSilent, bool pExcludeFiltered)
        {
            try
            {
                // Remote documents may export even when the copy permission is not granted.
                if (!_document.IsRemote && !_document.DocSecurityFlags.CanCopy) return false;

                // Chosen by extension. The FDF path ignores the user filter, pExcludeFiltered and
                // pSilent.
                if (Path.GetExtension(pXmlFileName).ToLower() == ".fdf")
                {
                    FDFDocument pFDFDocument = new FDFDocument(_document);
                    return pFDFDocument.Export(pXmlFileName, false, true);
                }
                // The file is created or overwritten before writing. Note that this overload
                // passes pExcludeFiltered before pSilent.
                using (Stream stream = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pXmlFileName).OpenFile(BBFileMode.Create, BBFileAccess.Write))
                    return ExportComments(stream, pByUserName, pExcludeFiltered, pSilent);
            }
            catch (Exception pEx)
            {
                PDFUtil.Report.Err(pEx);
                return false;
            }
        }

        /// <summary>
        /// Dumps comments to an external comment file by user name.
        /// </summary>
        /// <param name="pStream">The comment stream to export annotations to.</param>
        /// <param name="pByUserName">Only export annotations made by this user name.</param>
        /// <param name="pSilent">If set, will not auto-notify about warnings</param>
        /// <param name="pExcludeFiltered">If set, filtered markups will not be included in the XML export</param>
        public bool ExportComments(Stream pStream, string pByUserName, bool pExcludeFiltered, bool pSilent)
        {
            try
            {
                // The same permission gate as the file overload, for callers that pass a stream
                // directly.
                if (!_document.IsRemote && !_document.DocSecurityFlags.CanCopy) return false;

                XmlWriterSettings opts = new XmlWriterSettings();
                opts.Encoding = System.Text.Encoding.UTF8;
                opts.Indent = true;
                // The writer leaves the stream open, so the caller owns and disposes it.
                opts.CloseOutput = false;
                using (var exFile = XmlWriter.Create(pStream, opts))
                {
                    exFile.WriteStartDocument();
                    exFile.WriteStartElement("Document");
                    // Written with the invariant-style number format so that import's float.Parse
                    // with PDFUtil.NFI reads it back.
                    exFile.WriteAttributeString("Version", Convert.ToString(1.0f, PDFUtil.NFI));

                    //Export operation globals
                    List<string> usedGlobalResources = new List<string>();

                    BSISequences sequences = _document.DocCatalog.BSISequences;
                    BSIActions actions = _document.DocCatalog.BSIActions;

                    if (sequences != null || actions != null)
                    {
                        exFile.WriteStartElement("Catalog");

                        if (sequences != null)
                        {
                            exFile.WriteStartElement("Sequences");
                            sequences.SaveToXml(exFile);
                            exFile.WriteEndElement();
                        }

                        if (actions != null)
                        {
                            exFile.WriteStartElement("Actions");
                            actions.SaveToXml(exFile, usedGlobalResources);
                            exFile.WriteEndElement();
                        }

                        exFile.WriteEndElement();
                    }

                    // Export Annotations
                    HashSet<string> nonMarkupSequences = new HashSet<string>();
                    if (sequences != null)
                    {
                        // When filtering, only sequences used by unfiltered markups are kept, so
                        // that empty series are not exported.
                        if (pExcludeFiltered)
                        {
                            // Exporting sequences 'with asscoiated markups', so if a single LineDimensionSequenceItem was never populated,
                            // since none of its series have any markups, don't export them.
                            // If we don't do this, when we import them we can have empty sequences with the correct number of series.
                            // This is problemmatic because if you then import a pdf that actually has associated markups, the series (sequences) are already filled
                            // and those markups get no sequence values associated with them, as the import tries to import into the
                            // empty sequence that already exists from the import.  We want to avoid this.
                            foreach (Page pPage in _document.DocCatalog.Pages)
                            {
                                // Annotations are loaded before inspection because pages may not
                                // have them cached yet.
                                pPage.Annotations.Load(false, true);
                                foreach (Annotation pAnnotation in pPage.Annotations)
                                {
                                    if (pAnnotation is AnnotationMarkup pMarkup 
                                        && !pMarkup.Filtered 
                                        && pMarkup.Sequence != null)
                                    {
                                        string instanceId = pMarkup.Sequence.InstanceID;
                                        if (!nonMarkupSequences.Contains(instanceId))
                                            nonMarkupSequences.Add(instanceId);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without filtering, every sequence instance is passed on to the page
                            // exports.
                            nonMarkupSequences = sequences.GetAllInstanceIDs();
                        }
                    }

                    // Tracks whether any page wrote a markup. It only drives the warning below.
                    bool dumpedMarkups = false;
                    foreach (Page pPage in _document.DocCatalog.Pages)
                    {
                        // Each page is loaded before export so that pages that were never
                        // displayed still contribute their markups.
                        pPage.Annotations.Load(false, true);
                        if (pPage.Annotations.ExportComments(exFile, usedGlobalResources, pByUserName, pExcludeFiltered, nonMarkupSequences))
                            dumpedMarkups = true;
                    }

                    // Written after the pages because the page exports add to usedGlobalResources.
                    // Import looks this element up by name, so its position does not matter.
                    if (usedGlobalResources.Count > 0)
                    {
                        exFile.WriteStartElement("GlobalResources");
                        foreach (string sGlobalRes in usedGlobalResources)
                        {
                            exFile.WriteStartElement("Resource");
                            exFile.WriteElementString("ID", PDFUtil.StringToZippedHexString(sGlobalRes));

                            // The raw data is looked up in the shared collection for each ID that
                            // was used.
                            _document.Documents.GlobalPDFRes.Get(sGlobalRes, out string raw);
                            exFile.WriteElementString("Raw", PDFUtil.StringToZippedHexString(raw));

                            exFile.WriteEndElement();
                        }
                        exFile.WriteEndElement();
                    }

                    //End Document
                    exFile.WriteEndElement();
                    exFile.WriteEndDocument();
                    // Flushes explicitly, because disposing the writer does not close the caller's
                    // stream.
                    exFile.Flush();

                    // Warns only for local documents when nothing was written. The XML is still
                    // produced and the method returns true.
                    if (!_document.IsRemote && !dumpedMarkups && !pSilent)
                        _document.Documents.DoWarning(Resources.WarnStrNoMarkupsToExport);

                    return true;
                }
            }
            catch (Exception pEx)
            {
                PDFUtil.Report.Err(pEx);
                return false;
            }
        }
        #endregion

        #region Privates

        /// <summary>
        /// Matches the Version value written by ExportComments.
        /// </summary>
        private const float COMMENT_XML_VERSION = 1.0F;

        #endregion

        #region Fields

        #region Locked

        private Document _document;

        #endregion

        #endregion
        /// <summary>
        /// Gets annotations that have attachments.
        /// </summary>
        /// <returns>Enumerable of annotations containing attachments.</returns>
        public IEnumerable<AnnotationMarkup> GetMarkupsWithCapture()
        {
            // This is a lazy iterator. Pages are loaded as enumeration reaches them, and the
            // warning is only raised if the caller enumerates to the end.
            bool foundAnnotations = false;
            foreach (Page page in _document.Pages)
            {
                page.Annotations.Load(false, true);
                // Includes remote annotations. Only markups with at least one attachment are
                // returned.
                foreach (Annotation ann in page.Annotations.AnnotationsWithRemote.Where(ann => ann is AnnotationMarkup && (ann as AnnotationMarkup).Attachments.Any()))
                {
                    foundAnnotations = true;
                    yield return (AnnotationMarkup)ann;
                }
            }

            // Local documents with no matches raise the same warning used by export.
            if (!_document.IsRemote && !foundAnnotations)
                _document.Documents.DoWarning(Resources.WarnStrNoMarkupsToExport);
        }
    }
}
