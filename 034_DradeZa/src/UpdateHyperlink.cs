/*
 * Rewrites link actions on pages copied into a document so that they point at the copies rather
 * than at the source files or pages they came from. InsertPages_RebuildHyperlinks walks every
 * source/new page pair that UpdateHyperlinkPageMap yields and pairs each linked annotation on a
 * new page with its source annotation. Depending on the action kind, it replaces remote-file,
 * launch, URI or broken in-document jumps with a local go-to, which UpdateAction installs.
 * ArePathsTheSame and CombinePaths decide whether a link target names one of the source documents.
 * All edits run inside one document transaction, which is cancelled if it is still open at the
 * end.
 */
using System;
using Mirilix.Core.SharedUtilities;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Util;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace DradeZa
{
    /// <summary>
    /// This class contains helper functions to rebuild hyperlinks.
    /// </summary>
    public class UpdateHyperlinks
    {
        #region Public methods

        /// <summary>
        /// This is a method that helps refresh hyperlinks after page(s) are inserted.
        /// </summary>
        public static void InsertPages_RebuildHyperlinks(Document pNewDoc, Documents pTempDocuments,
                              UpdateHyperlinkPageMap pSourceToNewPageMap, 
                              Dictionary<Page, int> mapPreserveSourcePageIndex, 
                              Dictionary<string, string> pNewToSrcMarkupIDMap, bool pSkipRelativeHyperlinks = false)
        {
            // Nothing can be rebuilt without a target document or a page map, so the method
            // returns silently rather than throwing.
            if (pNewDoc == null || pSourceToNewPageMap == null)
            {
                return;
            }

            // Marks the transaction. The finally block compares it with the document's current
            // transaction text, so it only cancels a transaction opened here.
            const string TRANSACTION_TEXT = "*";

            try
            {
                pNewDoc.TransactionStart(TRANSACTION_TEXT);

                // The map yields one pair per new page, so a source page copied twice is visited
                // twice, once for each copy.
                foreach (KeyValuePair<Page, Page> kv in pSourceToNewPageMap)
                {
                    Page sourcePage = kv.Key;
                    Page newPage = kv.Value;

                    // Both collections are loaded before indexing because the positional fallback
                    // below reads them by index and count.
                    newPage.Annotations.Load(true, true);
                    sourcePage.Annotations.Load(true, true);

                    // Indexes the source annotations by NameID. When IDs are duplicated, the first
                    // annotation in collection order is kept and later ones are ignored.
                    Dictionary<string, Annotation> nameIDMap = new Dictionary<string, Annotation>();
                    foreach (Annotation srcAnnot in sourcePage.Annotations)
                    {
                        if (!nameIDMap.ContainsKey(srcAnnot.NameID))
                        {
                            nameIDMap.Add(srcAnnot.NameID, srcAnnot);
                        }
                    }

                    // Only annotations that carry an action are processed: hyperlinks by their
                    // click action and markup annotations by their attached action. All others are
                    // skipped.
                    for (int i = 0; i < newPage.Annotations.Count; i++)
                    {
                        Annotation newPageAnnot = newPage.Annotations[i];

                        AAction newPageAction;
                        if (newPageAnnot is AnnotationHyperlink)
                        {
                            newPageAction = (newPageAnnot as AnnotationHyperlink).ActionClick;
                        }
                        else if (AnnotHasMarkupAction(newPageAnnot))
                        {
                            newPageAction = (newPageAnnot as AnnotationMarkup).Action.AAction;
                        }
                        else
                        {
                            continue;
                        }

                        // we actually use the NameID of AnnotaionMarkup with link as PageID
                        string srcPageAnnotMarkupID;
                        // When no ID map is given, or it has no entry, the new annotation's own
                        // NameID is assumed to match its source.
                        if (pNewToSrcMarkupIDMap == null || !pNewToSrcMarkupIDMap.TryGetValue(newPageAnnot.NameID, out srcPageAnnotMarkupID))
                        {
                            srcPageAnnotMarkupID = newPageAnnot.NameID;
                        }

                        // The source annotation is looked up by ID first. If that fails and both
                        // pages hold the same number of annotations, the one at the same position
                        // i is taken. Otherwise it stays null and the new annotation is left
                        // unchanged.
                        Annotation srcPageAnnot;
                        // didn't use sourcePage.Annotations.CountOverall since it's not thread-safe 
                        if (!nameIDMap.TryGetValue(srcPageAnnotMarkupID, out srcPageAnnot) &&
                            newPage.Annotations.Count == sourcePage.Annotations.Count)
                        {
                            srcPageAnnot = sourcePage.Annotations[i];
                        }
                        
                        if (srcPageAnnot != null)
                        {
                            // Remote go-to: if the source action also points at a remote file that
                            // is one of the copied source documents, the link becomes a local
                            // go-to to the matching new page. Otherwise only its file path is made
                            // absolute.
                            if (newPageAction is ActionGoToR)
                            {
                                AAction srcPageAction;
                                if (srcPageAnnot is AnnotationHyperlink)
                                {
                                    srcPageAction = (srcPageAnnot as AnnotationHyperlink).ActionClick;
                                }
                                else if (AnnotHasMarkupAction(srcPageAnnot))
                                {
                                    srcPageAction = (srcPageAnnot as AnnotationMarkup).Action.AAction;
                                }
                                else
                                {
                                    // A source annotation paired with a remote go-to must carry an
                                    // action itself. If it does not, the outer handler reports the
                                    // exception and the whole transaction is cancelled.
                                    throw new InvalidOperationException();
                                }

                                if (srcPageAction is ActionGoToR)
                                {
                                    ActionGoToR newGoToR = newPageAction as ActionGoToR;
                                    ActionGoToR srcGoToR = srcPageAction as ActionGoToR;
                                    // Relative remote links are left untouched when
                                    // pSkipRelativeHyperlinks is set.
                                    if (!(srcGoToR.IsRelative && pSkipRelativeHyperlinks))
                                    {
                                        if (srcGoToR.RemoteDocument == null)
                                        {
                                            // The remote document is opened through pTempDocuments
                                            // only if it is not already present. The finally block
                                            // resets it after each link, including on the continue
                                            // path.
                                            srcGoToR.InitRemoteDocument(pTempDocuments);
                                        }
                                        try
                                        {
                                            Destination remoteDest = srcGoToR.RemoteDestinationUnsafe;
                                            string remoteFullPath = srcGoToR.RemoteFullFileName(true);
                                            // If a full path can be resolved, candidate documents
                                            // are compared by their full file names. Otherwise
                                            // only bare file names are compared, as the
                                            // ArePathsTheSame call below selects.
                                            string targetPath = remoteFullPath ?? srcGoToR.RemoteFileName;

                                            if (remoteDest == null)
                                            {
                                                // Without a remote destination there is no page to
                                                // match, so the link is kept as it is. The finally
                                                // block still resets the remote document.
                                                continue;
                                            }
                                            bool foundMatch = false;
                                            foreach (KeyValuePair<Page, Page> pair in pSourceToNewPageMap)
                                            {
                                                // The preserved index overrides the page's current
                                                // index, which insertion may have shifted. Example:
                                                // a source page now at index 5 with a preserved
                                                // index of 2 matches a remote destination whose
                                                // TargetPageIndex is 2.
                                                int sourcePageIndexMapped = mapPreserveSourcePageIndex != null && 
                                                        mapPreserveSourcePageIndex.ContainsKey(pair.Key) ?
                                                        mapPreserveSourcePageIndex[pair.Key] : pair.Key.Index;
                                                if (ArePathsTheSame(remoteFullPath != null ? pair.Key.Document.FullFileName : pair.Key.Document.FileName, targetPath) &&
                                                    sourcePageIndexMapped == remoteDest.TargetPageIndex)
                                                {
                                                    ActionGoTo tempAction = AAction.CreateAction(
                                                            pNewDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;

                                                    //The editRaw function on the destination object will automatically determine the page index from the target page belonging to the destination.
                                                    tempAction.EditRaw(pair.Value, srcGoToR.IsRelative, 
                                                        remoteDest.DesintationType, remoteDest.Params);
                                                    // Only the first matching pair is used.
                                                    UpdateAction(newPageAnnot, tempAction);
                                                    foundMatch = true;
                                                    break;
                                                }
                                            }
                                            // No copied page matches. A relative file name is
                                            // resolved against the source document's full file
                                            // name, so the link still points at the same file from
                                            // the new document.
                                            if (!foundMatch)
                                            {
                                                Uri uri;
                                                string fullPath = newGoToR.RemoteFileName;
                                                if (Uri.TryCreate(newGoToR.RemoteFileName, UriKind.RelativeOrAbsolute, out uri) &&
                                                    !uri.IsAbsoluteUri)
                                                {
                                                    fullPath = CombinePaths(sourcePage.Document.FullFileName, newGoToR.RemoteFileName);
                                                }

                                                // CombinePaths can return a file URI. A fixed-length
                                                // scheme prefix, shorter for UNC URIs, is stripped
                                                // to leave a plain path.
                                                if (fullPath.StartsWith(Uri.UriSchemeFile))
                                                {
                                                    fullPath = fullPath.Substring(new Uri(fullPath).IsUnc ? 5 : 8);
                                                }

                                                // The destination and the relative flag are kept;
                                                // only the file path changes.
                                                newGoToR.EditRaw(newGoToR.RemoteDestinationUnsafe, fullPath, newGoToR.IsRelative);
                                            }
                                        }
                                        finally
                                        {
                                            srcGoToR.ResetRemoteDocument();
                                        }
                                    }
                                }
                            }
                            else if (newPageAction is ActionLaunch)
                            {
                                // Launch: if the launched file is one of the copied source
                                // documents, the link becomes a local go-to to the new page of the
                                // first pair whose source document matches. Otherwise the path is
                                // made absolute.
                                ActionLaunch newLaunch = newPageAction as ActionLaunch;
                                string fileStr;
                                string parameters;
                                newLaunch.GetPath(out fileStr, out parameters);
                                
                                // Relative launch paths are skipped only when
                                // pSkipRelativeHyperlinks is set; absolute ones are always
                                // processed.
                                if (!pSkipRelativeHyperlinks || 
                                     !PDFFactory.Worker.GetPDFPathResolver().IsRelative(fileStr))
                                {
                                    Uri uri;
                                    string fullPath = fileStr;

                                    if (Uri.TryCreate(fileStr, UriKind.RelativeOrAbsolute, out uri) &&
                                        !uri.IsAbsoluteUri)
                                    {
                                        // Relative names are resolved against the source document,
                                        // in the same way as for remote go-to links.
                                        fullPath = CombinePaths(sourcePage.Document.FullFileName, fileStr);
                                    }

                                    bool isHandled = false;
                                    IPDFPathResolver pathResolver = PDFFactory.Worker.GetPDFPathResolver();
                                    foreach (KeyValuePair<Page, Page> pair in pSourceToNewPageMap)
                                    {
                                        // The resolver's hyperlink path for each source document
                                        // is compared with the resolved launch path. On
                                        // WinBasicPathResolver that path is the document's full
                                        // file name.
                                        if (ArePathsTheSame(fullPath, pathResolver.GetRelatedHyperlinkPath(pair.Key.Document)))
                                        {
                                            ActionGoTo tempGoTo = AAction.CreateAction(
                                                            pNewDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
                                            // The new go-to is marked relative, fits the whole
                                            // page and takes no extra parameters.
                                            tempGoTo.EditRaw(pair.Value, true, Destination.DestinationTypeEnu.Fit, null);
                                            UpdateAction(newPageAnnot, tempGoTo);
                                            isHandled = true;
                                            break;
                                        }
                                    }

                                    if (!isHandled)
                                    {
                                        if (fullPath.StartsWith(Uri.UriSchemeFile))
                                        {
                                            fullPath = fullPath.Substring(new Uri(fullPath).IsUnc ? 5 : 8);
                                        }
                                        // Relativity is judged on the original string, not on the
                                        // resolved path. A temporary relative marker on the action
                                        // also keeps the link relative.
                                        bool isRelative = PDFFactory.Worker.GetPDFPathResolver().IsRelative(fileStr);
                                        newLaunch.Edit(fullPath, isRelative || newLaunch.HasTempRelative());
                                    }
                                }
                            }
                            else if (newPageAction is ActionURI)
                            {
                                // URI: the action is replaced only when the URI names one of the
                                // source documents; otherwise it is left unchanged.
                                ActionURI newGoToURI = newPageAction as ActionURI;
                                foreach (KeyValuePair<Page, Page> pair in pSourceToNewPageMap)
                                {
                                    IPDFPathResolver pathResolver = PDFFactory.Worker.GetPDFPathResolver();
                                    if (ArePathsTheSame(newGoToURI.URI, pathResolver.GetRelatedHyperlinkPath(pair.Key.Document)))
                                    {
                                        ActionGoTo tempGoTo = AAction.CreateAction(
                                                pNewDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
                                        tempGoTo.EditRaw(pair.Value, true, Destination.DestinationTypeEnu.Fit, null);
                                        UpdateAction(newPageAnnot, tempGoTo);
                                        break;
                                    }
                                }
                            }
                            else if (newPageAction is ActionGoTo && (newPageAction as ActionGoTo).IsBroken &&
                                     sourcePage.Document != newPage.Document)
                            {
                                // This branch relies on positional pairing. Differing annotation
                                // counts therefore abort the whole rebuild through the outer
                                // handler.
                                if (sourcePage.Annotations.Count != newPage.Annotations.Count)
                                {
                                    throw new InvalidOperationException();
                                }

                                AAction srcPageAction;
                                if (srcPageAnnot is AnnotationHyperlink)
                                {
                                    srcPageAction = (srcPageAnnot as AnnotationHyperlink).ActionClick;
                                }
                                else if (AnnotHasMarkupAction(srcPageAnnot))
                                {
                                    srcPageAction = (srcPageAnnot as AnnotationMarkup).Action.AAction;
                                }
                                else
                                {
                                    throw new InvalidOperationException();
                                }

                                if (!(srcPageAction is ActionGoTo))
                                {
                                    throw new InvalidOperationException();
                                }
                                ActionGoTo srcPageGoTo = srcPageAction as ActionGoTo;
                                if (!srcPageGoTo.IsBroken)
                                {
                                    Page targetPage = srcPageGoTo.Destination.Page;
                                    // Targets outside the copied set keep their broken action.
                                    if (pSourceToNewPageMap.ContainsKey(targetPage))
                                    {
                                        ActionGoTo tempAction = AAction.CreateAction(
                                                newPageAction.Document, AAction.ActionTypeEnu.Goto) as ActionGoTo;
                                        // Index [0] picks the first new page added for the target.
                                        // The original destination type and parameters are reused.
                                        tempAction.EditRaw(pSourceToNewPageMap[targetPage][0], true,
                                                srcPageGoTo.Destination.DesintationType, srcPageGoTo.Destination.Params);
                                        UpdateAction(newPageAnnot, tempAction);
                                    }
                                }
                            }
                        }
                    }
                }

                // Commits all edits together.
                pNewDoc.TransactionEnd();
            }
            catch (Exception ex)
            {
                // Exceptions are reported and not rethrown, so the method returns normally either
                // way.
                PDFUtil.Report.Err(ex.ToString());
            }
            finally
            {
                // If this method's transaction is still open here, for example because an
                // exception skipped TransactionEnd, it is cancelled so that partial edits are
                // discarded.
                if (pNewDoc.InTransaction && pNewDoc.TransactionText == TRANSACTION_TEXT)
                {
                    pNewDoc.TransactionCancel(true);
                }
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// True for markup annotations whose Action is set. Callers check this before reading
        /// Action.AAction.
        /// </summary>
        public static bool AnnotHasMarkupAction(Annotation annot)
        {
            return annot is AnnotationMarkup && (annot as AnnotationMarkup).Action != null;
        }

        /// <summary>
        /// Replaces an annotation's action with the new go-to between Edit and Rebuild. Annotations
        /// that are neither hyperlinks nor markup with an action are left untouched.
        /// </summary>
        private static void UpdateAction(Annotation annot, ActionGoTo newAction)
        {
            if (annot is AnnotationHyperlink)
            {
                AnnotationHyperlink newAnnot = annot as AnnotationHyperlink;
                newAnnot.Edit();
                newAnnot.ActionClick = newAction;
                newAnnot.Rebuild();
            }
            else if (AnnotHasMarkupAction(annot))
            {
                AnnotationMarkup newAnnot = annot as AnnotationMarkup;
                newAnnot.Edit();
                newAnnot.Action.AAction = newAction;
                newAnnot.Rebuild();
            }
        }

        /// <summary>
        /// Resolves filePath against the folder of fullPath. When fullPath parses as an absolute
        /// URI and filePath as a relative one, the result is the unescaped combined URI, except
        /// that the pw scheme returns filePath unchanged. Otherwise the Path.Combine result is
        /// returned. Example: C:\docs\a.pdf with b.pdf parses as a file URI, so the result is a
        /// file URI for C:/docs/b.pdf.
        /// </summary>
        public static string CombinePaths(string fullPath, string filePath)
        {
            string newFullPath = Path.Combine(Path.GetDirectoryName(fullPath), filePath);

            Uri source;
            Uri relative;
            if (!Uri.TryCreate(fullPath, UriKind.Absolute, out source) || !Uri.TryCreate(filePath, UriKind.Relative, out relative))
            {
                return newFullPath;
            }

            return string.Compare(source.Scheme, "pw", StringComparison.OrdinalIgnoreCase) == 0 ?
                filePath : Uri.UnescapeDataString(new Uri(source, relative).ToString());
        }

        /// <summary>
        /// Check whether pPath1 and point to the same file.
        /// The two paths can be also be fully qualified or relative path.
        /// </summary>
        private static bool ArePathsTheSame(string pPath1, string pPath2)
        {
            // A case-insensitive exact match is tried first. Two null strings also count as equal
            // here.
            if (string.Compare(pPath1, pPath2, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }

            // Past the exact match, a null or blank side can never match.
            if (string.IsNullOrWhiteSpace(pPath1) ||
                string.IsNullOrWhiteSpace(pPath2))
            {
                return false;
            }

            try
            {
                // Note: depending on the platform (Windows or proxyserver), the paths are stored differently
                //       use first try to store them separately in a Uri, and than compare them
                //       the scheme can be added as a prefix to make the comparison more accurate (ie. sp:..., file:...)
                Uri uri1, uri2;
                if (Uri.TryCreate(pPath1, UriKind.RelativeOrAbsolute, out uri1) &&
                    Uri.TryCreate(pPath2, UriKind.RelativeOrAbsolute, out uri2))
                {
                    // Compares the parsed URIs rather than the raw strings.
                    if (uri1 == uri2)
                    {
                        return true;
                    }

                    string uri1Scheme = uri1.IsAbsoluteUri ? uri1.Scheme : null;
                    string uri2Scheme = uri2.IsAbsoluteUri ? uri2.Scheme : null;

                    // if scheme is sp, one of more paths might not be full path
                    // use basic local path comparison here
                    if (uri1Scheme == "sp" && ArePathsTheSame(uri1.LocalPath, pPath2))
                    {
                        return true;
                    }

                    if (uri2Scheme == "sp" && ArePathsTheSame(pPath1, uri2.LocalPath))
                    {
                        return true;
                    }

                    // cross computer (proxy server) comparison would default to false
                    if (string.Compare(uri1Scheme, "pw",
                                StringComparison.CurrentCultureIgnoreCase) == 0 ||
                        string.Compare(uri2Scheme, "pw",
                                StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                // comparing in URI scheme is an ongoing development and still not perfect for some corner cases
                // if anything is wrong with comparing in Uri, we still had string.Compare( , , OrdinalIgnoreCase)
            }

            // Every other case counts as different, including parse failures and exceptions
            // swallowed above.
            return false;
        }
        #endregion
    };

    /// <summary>
    /// This is a helper class used to rebuild hyperlinks after page(s) are inserted
    /// This class maintain a collection of source pages(key) and new pages (value)
    /// </summary>
    public class UpdateHyperlinkPageMap : IEnumerable<KeyValuePair<Page, Page>>
    {
        #region Private data fields
        
        /// <summary>
        /// Each source page maps to its new pages in insertion order. That order decides which copy
        /// is first when callers take [0].
        /// </summary>
        private Dictionary<Page, List<Page>> pageMap = new Dictionary<Page, List<Page>>();

        #endregion

        #region Public methods
        /// <summary>
        /// Add one pair of map entry.
        /// </summary>
        /// <param name="sourcePage">Original page - where the Goto Action come from</param>
        /// <param name="newPage">New page - where the goto actions should point to</param>
        public void AddPageMapEntry(Page sourcePage, Page newPage)
        {
            // Both pages are required; a null throws before anything is stored.
            if (sourcePage == null || newPage == null)
            {
                throw new ArgumentNullException();
            }

            if(!pageMap.ContainsKey(sourcePage))
            {
                pageMap[sourcePage] = new List<Page>();
            }

            // Duplicates are not filtered, so adding the same pair twice makes it appear twice in
            // enumeration.
            pageMap[sourcePage].Add(newPage);
        }

        /// <summary>
        /// Add one source page to a list of new pages
        /// </summary>
        /// <param name="sourcePage">Original page - where the Goto Action come from</param>
        /// <param name="newPages">A list of new pages - where the goto actions should point to</param>
        public void AddPageMapEntry(Page sourcePage, IEnumerable<Page> newPages)
        {
            if (sourcePage == null || newPages == null)
            {
                throw new ArgumentNullException();
            }

            // The list is created even when newPages is empty. ContainsKey then returns true
            // although the key yields no pairs.
            if (!pageMap.ContainsKey(sourcePage))
            {
                pageMap[sourcePage] = new List<Page>();
            }

            foreach (Page page in newPages)
            {
                pageMap[sourcePage].Add(page);
            }
        }


        /// <summary>
        /// Add a map to the current map
        /// </summary>
        /// <param name="map">New map to be added to current map</param>
        public void AddPageMapEntryRange(UpdateHyperlinkPageMap map)
        {
            if (map == null)
            {
                throw new ArgumentNullException();
            }

            // Merges by appending each of the other map's lists to this map's list for the same
            // source page.
            foreach (KeyValuePair<Page, List<Page>> kv in map.pageMap)
            {
                AddPageMapEntry(kv.Key, kv.Value);
            }
        }



        /// <summary>
        /// Gets a list of new pages using the key.
        /// </summary>
        /// <param name="index">Original page object</param>
        /// <returns>A list of pages corresponding to index. Null if key does not exist.</returns>
        public List<Page> this[Page index]
        {
            get
            {
                // Returns the stored list itself, so changes to it change the map. A missing key
                // gives null, not an exception.
                if (pageMap.ContainsKey(index))
                {
                    return pageMap[index];
                }
                return null;
            }
        }

        /// <summary>
        /// Check if the data structure contains the key.
        /// </summary>
        /// <param name="index">Original page object</param>
        /// <returns>True if key exists, false otherwise.</returns>
        public bool ContainsKey(Page index)
        {
            return pageMap.ContainsKey(index);
        }

        /// <summary>
        /// Required for implementing IEnumerable, do not use.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<KeyValuePair<Page, Page>> GetEnumerator()
        {
            // Flattens the map into one pair per source and new page, grouped by source page.
            foreach (var pair in pageMap)
            {
                foreach (var page in pair.Value)
                {
                    yield return new KeyValuePair<Page, Page>(pair.Key, page);
                }
            }
        }

        /// <summary>
        /// Required for implementing IEnumerable, do not use.
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
