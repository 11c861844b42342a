/*
 * Rewires hyperlinks on pages copied into a document so that they lead to the copies rather than
 * to source pages or files. UpdateHyperlinkPageMap records, for each source page, the pages it was
 * copied to, and enumerates them as flat source/copy pairs. InsertPages_RebuildHyperlinks walks
 * those pairs inside one transaction. It pairs each hyperlink on a copy with the annotation at the
 * same index on its source page. It replaces GoToR, Launch, URI and broken GoTo actions with a
 * GoTo to a copied page when their target matches a mapped source. SourcePathEquals and
 * GetRelatedHyperlinkPath decide when two paths name the same file, and
 * ResolveActionDestinationPath and CombinePaths build link paths across file system and DMS
 * locations.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DradeZa.Actions;
using DradeZa.Annotations;
using Mirilix.Utilities;
using Mirilix.Framework.DMS;
using DradeZa.Util;

namespace DradeZa
{
    /// <summary>
    /// Class that encapsulates a mapping from source page to a list of pages inserted to destination doc
    /// </summary>
    public class UpdateHyperlinkPageMap : System.Collections.Generic.IEnumerable<KeyValuePair<Page, Page>>
    {
        #region Methods

        /// <summary>
        /// Addsa map entry with single target page to the collection
        /// </summary>
        /// <param name="sourcePage"></param>
        /// <param name="newPage"></param>
        public void AddPageMapEntry(Page sourcePage, Page newPage)
        {
            if (sourcePage == null || newPage == null)
                throw new ArgumentNullException();


            // The list is created on the first entry for a source page; later calls append to it.
            if (!m_map.ContainsKey(sourcePage))
                m_map[sourcePage] = new List<Page>();
    
            // Duplicates are kept: adding the same pair twice lists the copy twice, and
            // enumeration then yields the pair twice.
            m_map[sourcePage].Add(newPage);
        }

        /// <summary>
        /// Adds a map entry with multiple source target pages to the collection
        /// </summary>
        /// <param name="sourcePage"></param>
        /// <param name="newPages"></param>
        public void AddPageMapEntry(Page sourcePage, IEnumerable<Page> newPages)
        {
            if (sourcePage == null || newPages == null)
                throw new ArgumentNullException();


            // With an empty newPages the key still gets an empty list, so the indexer then returns
            // an empty list rather than null.
            if (!m_map.ContainsKey(sourcePage))
                m_map[sourcePage] = new List<Page>();

            foreach (Page newPage in newPages)
                m_map[sourcePage].Add(newPage);
        }

        /// <summary>
        /// Adds ar range of entries from the map argument to the collection
        /// </summary>
        /// <param name="map"></param>
        public void AddPageMapEntryRange(UpdateHyperlinkPageMap map)
        {
            if(map==null)
                throw new ArgumentNullException();

            // Entries are appended to any existing lists, so a source page present in both maps
            // ends up with both sets of copies, this map's first.
            foreach (KeyValuePair<Page, List<Page>> kvp in map.m_map)
                AddPageMapEntry(kvp.Key, kvp.Value);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Indexer for the map
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public List<Page> this[Page index]
        {
            get
            {
                // Returns null, not an empty list, for a page with no entry; callers test for null
                // to ask whether a page was copied.
                if (m_map.ContainsKey(index))
                    return m_map[index];

                return null;
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// Keyed by source page. Each list keeps copies in the order they were added, and broken
        /// GoTo links are pointed at the first one.
        /// </summary>
        Dictionary<Page, List<Page>> m_map = new Dictionary<Page, List<Page>>();

        #endregion


        #region IEnumerable<KeyValuePair<Page,Page>> Members

        /// <summary>
        /// Flattens the map: a source S with copies X and Y yields (S, X) then (S, Y), and a key
        /// with an empty list yields nothing.
        /// </summary>
        public IEnumerator<KeyValuePair<Page, Page>> GetEnumerator()
        {
            foreach (KeyValuePair<Page, List<Page>> kvp in m_map)
            {
                foreach (Page p in kvp.Value)
                    yield return new KeyValuePair<Page, Page>(kvp.Key, p);
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }

    public class UpdateHyperlinks
    {		
        /// <summary>
        /// Update hyperlink destinations to reflect actual page objects and page indices in the new document in case pNewDoc is different from the source document
        /// </summary>
        /// <param name="pNewDoc"></param>
        /// <param name="pSourceToNewPageMap"></param>
		public static void InsertPages_RebuildHyperlinks(Document pNewDoc, UpdateHyperlinkPageMap pSourceToNewPageMap, Dictionary<Page, int> mapPreserveSourcePageIndex)
        {
            // A null document or map makes the call a no-op. A null mapPreserveSourcePageIndex is
            // allowed; each page's current Index is then used.
            if (pNewDoc == null || pSourceToNewPageMap == null)
                return;

            //Create a transaction for this operation on the destination document in case registered callbacks do something crazy. We don't want other
            //transactions nested in this one
            string transactionText = "*";

			// Any exception thrown inside this block stops the whole pass. It is reported below,
			// and the finally block then cancels the transaction if it is still open under this
			// text.
			try
			{
           		pNewDoc.TransactionStart(transactionText);

			    // Each source/copy pair is handled on its own, so a source page with two copies
			    // has the links on both copies rewritten.
			    foreach (KeyValuePair<Page, Page> kvp in pSourceToNewPageMap)
                {
                    Page sourcePage = kvp.Key;
                    Page newPage = kvp.Value;

                    //Load annotations for newPage in case it hasn't been loaded yet
                    newPage.LoadAnnotations(true);

                    //Load annotations for sourcepage in case it hasn't been loaded yet
                    sourcePage.LoadAnnotations(true);

                    // Annotations are matched by position: the one at annotIndex on the copy is
                    // taken to come from the one at the same index on the source page.
                    for (int annotIndex = 0; annotIndex < newPage.Annotations.Count; ++annotIndex)
                    {
                        Annotation curAnnot = newPage.Annotations[annotIndex];
                        if (curAnnot is AnnotationHyperlink)
                        {
                            AAction curAction = (curAnnot as AnnotationHyperlink).ActionClick;
                            if (curAction is ActionGoToR) //press r / relative link
                            {
                                // The source annotation's action is read, not the copy's. A type
                                // mismatch throws and aborts the pass through the catch below.
                                if (!(sourcePage.Annotations[annotIndex].ActionClick is ActionGoToR)) //press r / relative link
                                    throw new InvalidOperationException();

                                ActionGoToR curGoToRAction = sourcePage.Annotations[annotIndex].ActionClick as ActionGoToR;
                                Document dest;
                                // The remote document is loaded only if not loaded yet; the out
                                // value itself is not used afterwards.
                                if (curGoToRAction.RemoteDocument == null)
                                    curGoToRAction.TryLoadRemoteDocument(out dest);

                                Destination remoteDest = curGoToRAction.RemoteDestination;
                                // The full file name is used when present and the plain file name
                                // otherwise, matched against the source document's FullFileName or
                                // FileName accordingly.
                                string remoteFileName = curGoToRAction.RemoteFullFileName != null ? curGoToRAction.RemoteFullFileName : curGoToRAction.RemoteFileName;

                                // A GoToR without a remote destination is left unchanged.
                                if (remoteDest != null)
                                {
                                    foreach (KeyValuePair<Page, Page> sourceToDestPage in pSourceToNewPageMap)
                                    {
										// When the preserve map has an entry for this source page,
										// that index is used instead of the page's current Index.
										int pageIndex = mapPreserveSourcePageIndex != null && mapPreserveSourcePageIndex.ContainsKey(sourceToDestPage.Key) ? mapPreserveSourcePageIndex[sourceToDestPage.Key] : sourceToDestPage.Key.Index;

                                        // A match needs the same file and the same page index.
                                        // Example: a link to page index 3 of a.pdf matches the
                                        // pair whose source page is index 3 of a.pdf, and the
                                        // first such pair wins because of the break.
                                        if (SourcePathEquals(curGoToRAction.RemoteFullFileName != null ? sourceToDestPage.Key.Document.FullFileName : sourceToDestPage.Key.Document.FileName, remoteFileName) &&
										    (pageIndex == remoteDest.TargetPageIndex))
                                        {
                                            ActionGoTo newGoToGAction = AAction.CreateAction(pNewDoc, AAction.ActionTypeEnu.Goto) as ActionGoTo;


                                            // The new GoTo targets the copy but keeps the GoToR's
                                            // relative flag, destination type and parameters.
                                            newGoToGAction.EditRaw(sourceToDestPage.Value, curGoToRAction.IsRelative,remoteDest.DesintationType, remoteDest.Params);

                                            AnnotationHyperlink hyperLink = curAnnot as AnnotationHyperlink;
                                            // Every branch follows the same order: Edit the
                                            // hyperlink, assign the new action, then Rebuild it.
                                            hyperLink.Edit();

                                            hyperLink.ActionClick = newGoToGAction;
                                            hyperLink.Rebuild();
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (curAction is ActionLaunch)
                            {
                                ActionLaunch launchAction = curAction as ActionLaunch;
                                string launchpath = string.Empty;
                                string defaultDir = string.Empty;
                                launchAction.GetPath(out launchpath, out defaultDir);



                                string resolvedPath = launchpath;

                                // A relative launch path is resolved against the source document's
                                // folder through CombinePaths. An absolute path, or one that Uri
                                // cannot parse, is compared as given.
                                if (Uri.TryCreate(launchpath, UriKind.RelativeOrAbsolute, out Uri launchUri))
                                {
                                    if (!launchUri.IsAbsoluteUri)
                                    {
                                        resolvedPath = CombinePaths(sourcePage.Document.FullFileName, launchpath);
                                    }
                                }

                                // Launch and URI links name a whole document, so the link is
                                // retargeted to the copy in the first pair whose source document
                                // path matches. That copy is shown with a Fit view, and the
                                // relative flag is set.
                                foreach (KeyValuePair<Page, Page> sourceToDestPage in pSourceToNewPageMap)
                                {
                                    if (SourcePathEquals(resolvedPath, GetRelatedHyperlinkPath(sourceToDestPage.Key.Document)))
                                    {
                                        ActionGoTo newAction = (ActionGoTo)AAction.CreateAction(pNewDoc, AAction.ActionTypeEnu.Goto);
                                        newAction.EditRaw(sourceToDestPage.Value, true, Destination.DestinationTypeEnu.Fit, null);

                                        AnnotationHyperlink hyperLink = curAnnot as AnnotationHyperlink;
                                        hyperLink.Edit();
                                        hyperLink.ActionClick = newAction;

                                        hyperLink.Rebuild();

                                        break;
                                    }
                                }
                            }
                            else if (curAction is ActionURI)
                            {
                                ActionURI actionURI = curAction as ActionURI;
                                AAction actionClick = sourcePage.Annotations[annotIndex].ActionClick;
                                foreach (KeyValuePair<Page, Page> sourceToDestPage in pSourceToNewPageMap)
                                {
                                    // The URI text is compared against each mapped source
                                    // document's hyperlink path from GetRelatedHyperlinkPath.
                                    if (SourcePathEquals(actionURI.URI, GetRelatedHyperlinkPath(sourceToDestPage.Key.Document)))
                                    {
                                        ActionGoTo newAction = (ActionGoTo)AAction.CreateAction(pNewDoc, AAction.ActionTypeEnu.Goto);
                                        newAction.EditRaw(sourceToDestPage.Value, true, Destination.DestinationTypeEnu.Fit, null);

                                        AnnotationHyperlink hyperLink = curAnnot as AnnotationHyperlink;
                                        hyperLink.Edit();
                                        hyperLink.ActionClick = newAction;

                                        hyperLink.Rebuild();
                                        break;
                                    }
                                }
                            }
                            else if (curAction is ActionGoTo)
                            {
                                ActionGoTo actionGoTo = curAction as ActionGoTo;
                                // Only broken GoTo links are touched; a working GoTo on the copy
                                // already points somewhere valid and is left alone.
                                if (actionGoTo.IsBroken)
                                {
                                    // A broken GoTo is repaired only when the copy lives in
                                    // another document. The source link's destination page is then
                                    // mapped to its first copied page. A link whose destination
                                    // page was not copied is left as it is.
                                    if (sourcePage.Document != newPage.Document)
                                    {
                                        // Each of these checks confirms that the source page lines
                                        // up with the copy by index. If one fails, the throw
                                        // aborts the whole pass.
                                        if (sourcePage.Annotations.Count != newPage.Annotations.Count)
                                            throw new InvalidOperationException();

                                        Annotation sourceAnnot = sourcePage.Annotations[annotIndex];
                                        if (!(sourceAnnot is AnnotationHyperlink))
                                            throw new InvalidOperationException();

                                        AAction actionClick = (sourceAnnot as AnnotationHyperlink).ActionClick;
                                        if (!(actionClick is ActionGoTo))
                                            throw new InvalidOperationException();

                                        var sourceAction = actionClick as ActionGoTo;
                                        // The source link must be intact and its destination page
                                        // must have been copied. The first copy of that page is
                                        // then used as the new target.
                                        if (!sourceAction.IsBroken && pSourceToNewPageMap[sourceAction.Destination.Page] != null)
                                        {
                                            // The action is created in the document of the copy's
                                            // current action, not in pNewDoc.
                                            var newAction = AAction.CreateAction(curAction.Document, AAction.ActionTypeEnu.Goto) as ActionGoTo;
                                            newAction.EditRaw(pSourceToNewPageMap[sourceAction.Destination.Page][0], true, sourceAction.Destination.DesintationType, sourceAction.Destination.Params);

                                            AnnotationHyperlink hyperLink = curAnnot as AnnotationHyperlink;
                                            hyperLink.Edit();
                                            hyperLink.ActionClick = newAction;
                                            hyperLink.Rebuild();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //Done so end the transaction
                pNewDoc.TransactionEnd();
			}
			catch(Exception e)
			{
				// Errors are reported and not rethrown, so callers see no exception and cannot
				// tell a partial pass from a complete one.
				DradeZa.Util.PDFUtil.Report.Err(e.ToString());
			}
			finally
			{
            // if there was an error, we must cancel the transaction, otherwise cancel will eat a different transaction that's not safe to cancel
			if (pNewDoc.InTransaction && pNewDoc.TransactionText == transactionText)
                    pNewDoc.TransactionCancel(true);
			}
        }

        // creates an absolute path from the source path and a relative path
        public static string CombinePaths(string fullPath, string filePath)
        {
            // Computed first as the fallback result for the case where either path fails the Uri
            // parse below.
            string combinedPath = Path.Combine(Path.GetDirectoryName(fullPath), filePath);

            Uri fullUri;
            Uri fileUri;

            // filePath must parse as a relative Uri. An absolute filePath falls through to
            // Path.Combine, which then returns filePath itself.
            if (Uri.TryCreate(fullPath, UriKind.RelativeOrAbsolute, out fullUri) && Uri.TryCreate(filePath, UriKind.Relative, out fileUri))
            {
                // For the pw scheme the relative path is returned unchanged, without combining.
                if (string.Compare(fullUri.Scheme, "pw", true) == 0)
                {
                    return filePath;
                }
                else
                {
                    return Uri.UnescapeDataString((new Uri(fullUri, fileUri)).ToString());
                }
            }
            return combinedPath;
        }

        /// <summary>
        /// Chooses the path a new link from pSourcePage's document to pTargetFileName should carry,
        /// and reports through the out flags whether it is relative and whether GoToR can be used.
        /// There are three cases: both files in the same DMS with relative links enabled, neither
        /// file in a DMS, or any other mix, in which GoToR is reported unsupported.
        /// </summary>
        public static string ResolveActionDestinationPath(Page pSourcePage, string pSourceFileName, bool pRelativeRequested, string pTargetFileName, out bool pIsRelative, out bool pSupportsGoToR)
        {
            DMSManager dmsManager = DMSManager.Get();

            Document sourceDoc = pSourcePage.Document;

            ADMS sourceDms = null;

            // The source document's own DMS link takes precedence; only without one is
            // pSourceFileName matched against the configured sites.
            if (sourceDoc.DMSDocument != null)
            {
                sourceDms = sourceDoc.DMSDocument.DMS;
            }
            else if (dmsManager.IsADMS(pSourceFileName))
            {
                ADMSConfig sourceSite;
                bool sourceUpstream;
                if (dmsManager.GetSiteMatch(pSourceFileName, out sourceSite, out sourceUpstream, false, true))
                {
                    sourceDms = sourceSite.DMS;
                }
            }

            ADMS targetDms = null;

            if (dmsManager.IsADMS(pTargetFileName))
            {
                ADMSConfig targetSite;
                bool targetUpstream;
                if (dmsManager.GetSiteMatch(pTargetFileName, out targetSite, out targetUpstream, false, true))
                {
                    targetDms = targetSite.DMS;
                }
            }



            // Both sides must resolve to the same DMS, and its HyperlinkMode must include the
            // Relative flag.
            if (sourceDms != null && sourceDms == targetDms && sourceDms.HyperlinkMode.HasFlag(DMSHyperlinkMode.Relative))
            {
                //source and target are in the same DMS, which supports relative hyperlinks
                pSupportsGoToR = true;
                if (pRelativeRequested)
                {
                    Uri sourceUri = new Uri(dmsManager.GetURI(pSourceFileName));

                    Uri targetUri = new Uri(dmsManager.GetURI(pTargetFileName));

                    // MakeRelativeUri of two equal URIs gives an empty string, so the decoded file
                    // name of the target is returned instead.
                    if (sourceUri == targetUri)
                    {
                        pIsRelative = true; //the spec does not allow for an empty path so target filename must be used here
                        return System.IO.Path.GetFileName(WebUtil.BBUrlDecode(targetUri.ToString(), true));
                    }
                    else
                    {
                        Uri relativeUri = sourceUri.MakeRelativeUri(targetUri);
                        // MakeRelativeUri returns an absolute Uri when the two cannot be related,
                        // for example on different hosts, so pIsRelative reports what was actually
                        // produced.
                        pIsRelative = !relativeUri.IsAbsoluteUri;
                        return WebUtil.BBUrlDecode(relativeUri.ToString(), true);
                    }

                }
                else
                {
                    pIsRelative = false;
                    return dmsManager.GetURI(pTargetFileName);
                }
            }
            else if (sourceDms == null && targetDms == null)
            {
                //doing an OS level link to a file system file,
                //we can do a relative path, if asked, and we can use GoToR if the files are part of the same document
                pSupportsGoToR = true;

                if (pRelativeRequested)
                {
                    // Falls back to the current working directory when the source path has no
                    // folder part or GetDirectoryName throws.
                    String sourcePath = null;
                    try
                    {
                        sourcePath = Path.GetDirectoryName(pSourceFileName);

                        if (String.IsNullOrEmpty(sourcePath))
                        {
                            sourcePath = Directory.GetCurrentDirectory();
                        }
                    }
                    catch (Exception)
                    {
                        sourcePath = Directory.GetCurrentDirectory();
                    }

                    try
                    {
                        // If GetRelativePath throws, the error is swallowed and the code below
                        // returns the absolute target with pIsRelative false.
                        string relativePath = Mirilix.Utilities.Win32Util.GetRelativePath(sourcePath, pTargetFileName);
                        pIsRelative = true;
                        return relativePath;
                    }
                    catch
                    {

                    }
                }
                pIsRelative = false;
                return pTargetFileName;
            }
            else
            {
                //not supported cases
                pSupportsGoToR = false;
                pIsRelative = false;

                if (targetDms != null)
                {
                    //if the target is in a DMS, we need to return the properly encoded URI
                    return dmsManager.GetURI(pTargetFileName);
                }
                else
                {
                    //we are going OS level to a specific DMS, we can use local path
                    return pTargetFileName;
                }
            }
        }

        /// <summary>
        /// Returns the path a hyperlink to pDocument should be compared with. This is its
        /// FullFileName, except for a DMS document that has a DMSDocument and a pw or sp scheme. In
        /// that case the URI of its remote file path is returned.
        /// </summary>
        public static string GetRelatedHyperlinkPath(Document pDocument)
        {
            if( pDocument == null )
            {
                throw new System.ArgumentNullException();
            }

            DMSManager dms = DMSManager.Get();

            if (!dms.IsADMS(pDocument.FullFileName))
            {
                return pDocument.FullFileName;
            }

            if (pDocument.DMSDocument == null)
            {
                return pDocument.FullFileName;
            }

			// A FullFileName that parses with any other scheme falls through to the plain
			// FullFileName at the end.
			if (Uri.TryCreate(pDocument.FullFileName, UriKind.RelativeOrAbsolute, out Uri docUri))
			{
				if (string.Compare(docUri.Scheme, "pw", System.StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					return dms.GetURI(pDocument.DMSDocument.RemoteFilePath);
				}
				else if (string.Compare(docUri.Scheme, "sp", System.StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					return dms.GetURI(pDocument.DMSDocument.RemoteFilePath);
				}
			}
			else if (pDocument.FullFileName.StartsWith(@"pw:\\", System.StringComparison.InvariantCultureIgnoreCase) && Uri.TryCreate(pDocument.FullFileName.Replace(@"pw:\\", "pw:"), UriKind.RelativeOrAbsolute, out docUri))
			{
				return dms.GetURI(pDocument.DMSDocument.RemoteFilePath);
			}

            return pDocument.FullFileName;
        }

        static bool SourcePathEquals(string sourcePath1, string sourcePath2)
        {
			// The case-insensitive test comes first, and it also makes two nulls equal. After it,
			// a null or blank path never matches.
			if (string.Compare(sourcePath1, sourcePath2, System.StringComparison.InvariantCultureIgnoreCase) == 0)
				return true;

			if (String.IsNullOrWhiteSpace(sourcePath1) || String.IsNullOrWhiteSpace(sourcePath2))
				return false;

            // Compare the normalized paths of two source paths from pw:// or sp://.
            // The normalized path comes from Uri().LocalPath.
            // Don't allow comparing a non-pw address to a pw address. Ex. 'c:\test\file.pdf' != pw://Server/Hash.pdf.
            try
            {
				if (Uri.TryCreate(sourcePath1, UriKind.RelativeOrAbsolute, out var source1) && 
				    Uri.TryCreate(sourcePath2, UriKind.RelativeOrAbsolute, out var source2))
				{
					// Uri equality matches differently written forms of the same Uri.
					if (source1 == source2)
					{
						return true;
					}

					string scheme1 = source1.IsAbsoluteUri ? source1.Scheme : null;
					string scheme2 = source2.IsAbsoluteUri ? source2.Scheme : null;

					// An sp Uri also matches a path equal to its LocalPath, checked by recursing
					// once on the decoded form; either side may carry the sp scheme.
					if (scheme1 == "sp" && SourcePathEquals(source1.LocalPath, sourcePath2))
						return true;

					if (scheme2 == "sp" && SourcePathEquals(sourcePath1, source2.LocalPath))
						return true;

					if ((string.Compare(scheme1, "pw", true) == 0) || (string.Compare(scheme2, "pw", true) == 0))
						return false;
				}
            }
            catch (Exception)
            {
            }

            // Every pair not matched above is unequal, including the case where a Uri operation
            // throws.
            return false;
        }
    }
}
