using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Annotations.Status;
using DradeZa.PDFTypes;
using DradeZa.Properties;
using DradeZa.Util;
using System.Threading;
using Mirilix.Core.Logger;

namespace DradeZa
{
    /// <summary>
    /// Primary controller class for all studio document handling.
    /// </summary>
    public static class StudioDocumentController
    {
        /// <summary>
        /// Remote Markup interface
        /// </summary>
        public interface IRemoteDocumentMarkup : IComparable<IRemoteDocumentMarkup>
        {
            string MarkupData { get; }
            AnnotationTypeEnu AnnotType { get; }

            bool HasPopup { get; }
            bool PopupOpen { get; }
            BBRectangleF PopupRectangle { get; }

            AnnotationMarkup Markup { get; set; }

            bool CreatedByMe { get; }

            void LoadResources(Document pDocument);
            bool IsCreatedBy(string pUserId);

            string NameID { get; }
            double SortKey { get; }
            string UserID { get; }

            bool Reassigned { get; }
            string NewOwnerName { get; }
        }

        /// <summary>
        /// Represents remote Document Markups
        /// </summary>
        public interface IRemoteDocumentMarkups
        {
            IEnumerable<int> Pages { get; }
            IEnumerable<IRemoteDocumentMarkup> GetMarkupsForPage(int index);
        }

        /// <summary>
        /// Represents remote document sequences
        /// </summary>
        public interface IRemoteDocumentSequence
        {
            int SequenceID { get; }
            bool CreatedByMe { get; }
            string SequenceData { get; set; }
        }

        /// <summary>
        /// Represents remote document view
        /// </summary>
        public interface IRemoteDocumentView
        {
            Task<byte[]> GetViewData();
            int? GetRemoteId();
            int AnnotationXRef { get; }
            int PageIndex { get; }
        }

        /// <summary>
        /// Gets a value indicating whether markups are commiting
        /// </summary>
        public static bool CommitingMarkups { get; private set; }

        /// <summary>
        /// Commits markups based on given parameters
        /// </summary>
        /// <param name="pDocument">the document</param>
        /// <param name="pPhantomDocument">the phantom document</param>
        /// <param name="pPages">the pages</param>
        /// <param name="pUserIDs">user Ids</param>
        /// <param name="pAllUserIDs">all User IDs</param>
        /// <param name="allMarkups">all remote document markups</param>
        /// <param name="views">the document views</param>
        /// <param name="sequences">the document sequences</param>
        /// <returns>the task</returns>
        public static async Task CommitMarkups(
            Document pDocument, Document pPhantomDocument, List<int> pPages, ISet<string> pUserIDs,
            ISet<string> pAllUserIDs,
            IRemoteDocumentMarkups allMarkups,
            IEnumerable<IRemoteDocumentView> views,
            IEnumerable<IRemoteDocumentSequence> sequences)
        {
            // Lets other code tell that the annotation changes during the commit belong to a
            // commit. The finally block always clears it, even if a step throws.
            CommitingMarkups = true;
            try
            {
                // Views and sequences go into the same batch as the markups, so they are applied
                // together. DoBatchAnnotationEnd in the finally block always closes the batch.
                pDocument.Documents.DoBatchAnnotationBegin(pDocument, "Commit Markups", true);

                await ApplyViews(pDocument, views);
                CommitSequences(pDocument, sequences);

                var pageInvalid = false;
                var recoverSubject = false;
                var markupList = new List<AnnotationMarkup>();
                foreach (var pageNumber in allMarkups.Pages)
                {
                    // A null pPages means every page that has remote markups is committed.
                    // Otherwise only the listed pages are committed.
                    if (pPages != null && !pPages.Contains(pageNumber))
                        continue;

                    var markups = allMarkups.GetMarkupsForPage(pageNumber).ToList();
                    markups.Sort();

                    var pageIndex = pageNumber;

                    // When pPages is given, the target document is taken to hold only those pages,
                    // in list order. The page index is then the position in pPages, not the source
                    // page number. For example, pPages = {4, 9} puts page 9's markups on page
                    // index 1.
                    if (pPages != null)
                        pageIndex = pPages.IndexOf(pageNumber);

                    var page = pDocument.DocCatalog.Pages[pageIndex];
                    // Markups from a page that cannot be found go onto the first page, with their
                    // subjects tagged. The error is reported once, after all pages are done,
                    // rather than once per page.
                    if (page == null)
                    {
                        pageInvalid = true;
                        recoverSubject = true;
                        page = pDocument.DocCatalog.Pages[0];
                    }
                    else
                        recoverSubject = false;

                    page.Annotations.Load(false, true);
                    // Iterates over a snapshot, because Delete changes the page's annotation
                    // collection during the loop.
                    foreach (var annot in page.Annotations.ToArray())
                    {
                        // Only delete markups
                        if (!(annot is AnnotationMarkup annMarkup))
                            continue;

                        // Receivers only have remote markups so if this one has a
                        // markup dict, check if this is the one we want to delete.
                        var remoteMarkup = annMarkup.RemoteMarkup;
                        // A markup with no remote link, in a document that is not itself remote,
                        // is matched to the remote list by NameID. Without this match it would
                        // stay alongside its committed copy.
                        if (remoteMarkup == null && pDocument.RemoteDocument == null)
                            remoteMarkup = markups.FirstOrDefault(a => a.NameID == annMarkup.NameID);

                        // Own markups already on the page are removed, because LoadMarkup re-adds
                        // them from the remote data. Local markups keep their place but lose their
                        // remote reply children.
                        if (remoteMarkup != null && remoteMarkup.CreatedByMe)
                            page.Annotations.Delete(annMarkup, true);
                        else if (annMarkup.RemoteID == null)
                            annMarkup.DropRemoteChildren();
                    }

                    foreach (var remoteDocMarkup in markups)
                    {
                        // A null pUserIDs commits everyone's markups. Markups from users who are
                        // not in pAllUserIDs are always committed, whatever the selection. Note
                        // that pAllUserIDs must not be null when pUserIDs is given.
                        if (pUserIDs == null || pUserIDs.Contains(remoteDocMarkup.UserID) ||
                            !pAllUserIDs.Contains(remoteDocMarkup.UserID))
                        {
                            var markup = LoadMarkup(page, remoteDocMarkup, true);
                            if (recoverSubject && markup != null && markup.Subject != null)
                                markup.Subject += "_recovered";

                            if (markup != null)
                                markupList.Add(markup);
                        }
                    }
                }

                if (pageInvalid)
                {
                    pDocument.Documents.DoError(Resources.ErrStrInvalidPageCommitMarkups);
                }

                // Reply chains are rebuilt only after every page is loaded, because a reply and
                // its parent may be on different pages or load in either order.
                foreach (var markup in markupList)
                {
                    markup.BuildReplyStructure();
                    markup.Rebuild(false, true);
                }

                // Status colours and comments are applied only when the catalog defines status
                // properties.
                var bsiStatus = pDocument.DocCatalog.BSIStatus;
                if (bsiStatus != null && bsiStatus.HasProperties)
                {
                    HandleStatusProperties(markupList, pDocument);
                }
            }
            finally
            {
                pDocument.Documents.DoBatchAnnotationEnd(pDocument);
                CommitingMarkups = false;
            }

            // Runs after the batch has closed and the flag is cleared. It does not run if the
            // commit threw.
            pDocument.Documents.DoImportComments(pDocument);
        }

        /// <summary>
        /// Loads markups to given document for specified pages
        /// </summary>
        /// <param name="pDocument">the document containing the pages</param>
        /// <param name="pTempDocument">a document to load the Non-ME decorations into for safe merge</param>
        /// <param name="allMarkups">the layered markups</param>
        /// <param name="views">3D views to be restored</param>
        /// <param name="sequences">sequences to be restored</param>
        /// <param name="pProgressHandler">callback for displaying progress</param>
        /// <returns>the task</returns>
        public static async Task LoadMarkups(
            Document pDocument,
            Document pTempDocument,
            IRemoteDocumentMarkups allMarkups,
            IEnumerable<IRemoteDocumentView> views,
            IEnumerable<IRemoteDocumentSequence> sequences,
            CancellationToken cancellationToken,
            Action<float> pProgressHandler = null)
        {
            var hasHostSequence = false;
            try
            {
                pDocument.Documents.DoBatchAnnotationBegin(pDocument, "Load Markups", true);

                await ApplyViews(pDocument, views);
                // True when at least one sequence belongs to this user. It is used after the batch
                // ends to raise the sequence update.
                hasHostSequence = ApplySequences(pDocument, pTempDocument, sequences);

                var markupList = new List<AnnotationMarkup>();
                // Every remote markup counts as one step. The preload stage reports progress from
                // 0 to 0.5, and the rebuild stage fills the rest.
                int curStep = 0,
                    totalSteps = allMarkups.Pages.Any()
                    ? allMarkups.Pages.Sum(page => allMarkups.GetMarkupsForPage(page).Count())
                    : 0;

                foreach (var page in pDocument.DocCatalog.Pages)
                {
                    // A cancelled load returns early but still closes the batch in finally. The
                    // import and sequence notifications below are then skipped.
                    if (cancellationToken.IsCancellationRequested) return;

                    page.Annotations.Load(false, true);
                    // Runs before preloading, so that markups baked into the file are known by
                    // NameID before remote markups arrive.
                    page.Annotations.PopulateBakedInNameIDs();
                    page.PhantomPage.Annotations.Load(false, true);

                    // Continue if no remote annotations for this page for remote users
                    var remoteDocMarkups = allMarkups.GetMarkupsForPage(page.Index);
                    if (remoteDocMarkups == null)
                        continue;

                    var remoteMarkups = remoteDocMarkups.ToList();
                    // Markups are added in SortKey order, so within a page they keep the stacking
                    // order that the remote data recorded.
                    remoteMarkups.Sort((markupA, markupB) => markupA.SortKey.CompareTo(markupB.SortKey));
                    {
                        var createdByMe = new List<AnnotationMarkup>();
                        var notCreatedByMe = new List<AnnotationMarkup>();

                        // One bad markup is reported with its type and data and then skipped, so
                        // the rest of the page still loads.
                        foreach (var remoteMarkup in remoteMarkups)
                        {
                            try
                            {
                                var markup = PreloadMarkup(page, remoteMarkup);
                                if (markup != null)
                                {
                                    markupList.Add(markup);
                                    if (remoteMarkup.CreatedByMe)
                                        createdByMe.Add(markup);
                                    else
                                        notCreatedByMe.Add(markup);
                                }

                                // Example: with 40 markups, the 10th step reports 10 / 80 = 0.125.
                                pProgressHandler?.Invoke(++curStep / (2.0f * totalSteps));
                            }
                            catch (Exception ex)
                            {
                                var markupData = remoteMarkup.MarkupData;
                                PDFUtil.Report.Err(ex, string.Format("Failed to load {0} Markup and Blob {1} ", Enum.GetName(typeof(AnnotationTypeEnu), remoteMarkup.AnnotType), (markupData != null ? markupData : "Failed to load")));
                            }
                        }
                        // Markups are added in bulk per page. Own markups go on the real page.
                        // Everyone else's go on the matching page of the temp document, to be
                        // merged later.
                        if (createdByMe.Any())
                            page.Annotations.Add(createdByMe);
                        if (notCreatedByMe.Any())
                        {
                            var tempPage = page.Document.RemoteDocument.TempDocument.Pages[page.Index];
                            tempPage.Annotations.Add(notCreatedByMe);
                        }
                    }
                }

                // Runs after all pages are done, so replies whose parent is on a later page still
                // connect.
                foreach (var markup in markupList)
                {
                    markup.BuildReplyStructure();
                }

                if (cancellationToken.IsCancellationRequested) return;

                var bsiStatus = pDocument.DocCatalog.BSIStatus;
                if (bsiStatus != null && bsiStatus.HasProperties)
                {
                    HandleStatusProperties(markupList, pDocument);
                }

                // Markups the page has already fully added are skipped. Only the rest are rebuilt
                // or flagged, and that work goes inside a single transaction.
                var needsRebuild = markupList.Where(a => !a.AnnotationAdded).ToList();
                int curStep1 = 0,
                    totalSteps1 = needsRebuild.Count;

                // A transaction is opened only when there is work to do, and TransactionEnd below
                // is guarded by the same test. A cancellation inside the loop ends the transaction
                // before returning.
                if (needsRebuild.Any())
                    pDocument.TransactionStart("Load Markups", DocTransRebuildEnum.annot);

                foreach (var markup in needsRebuild)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        pDocument.TransactionEnd();
                        return;
                    }

                    // A markup is regenerated only when its stored appearance cannot be reused: it
                    // has no appearance streams, it is a measurement, or it has nested groups.
                    // Otherwise its stored appearance is kept and only its flags are set.
                    if (!markup.GetAPStreams().Any() || markup.IsMeasure || markup.HasGroupNesting)
                        markup.Rebuild(false, false);
                    else
                        markup.SetFlagsForExistingMarkup();

                    // The value is capped just below 1, so this stage never reports completion.
                    // Example: with 20 markups, the 10th step gives 0.5 + 10 / 40 = 0.75.
                    pProgressHandler?.Invoke(Math.Min(0.5f + (++curStep1 / (2.0f * totalSteps1)), 0.999f));
                }
                if (needsRebuild.Any())
                    pDocument.TransactionEnd();
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            finally
            {
                pDocument.Documents.DoBatchAnnotationEnd(pDocument);
            }

            if (hasHostSequence) pDocument.Documents.DoSequencesUpdated(pDocument, true);

            pDocument.Documents.DoImportComments(pDocument);
        }

        /// <summary>
        /// Adds dissconected reply to dictionary for replies
        /// </summary>
        /// <param name="pIRTKey">the irt key</param>
        /// <param name="pMarkup">the dissconnected markup</param>
        /// <param name="DisconnectedReplies">the dictionary</param>
        private static void AddDisconnectedReply(string pIRTKey, AnnotationMarkup pMarkup, Dictionary<string, List<AnnotationMarkup>> DisconnectedReplies)
        {
            // If the markup is a disconnected reply, store as such and connect after all markups are loaded
            List<AnnotationMarkup> disconnectedReplies;
            // A list is created on the first reply to an IRT key. Later replies to the same key
            // are appended to that list.
            if (!DisconnectedReplies.TryGetValue(pIRTKey, out disconnectedReplies))
            {
                disconnectedReplies = new List<AnnotationMarkup>();
            }
            disconnectedReplies.Add(pMarkup);

            DisconnectedReplies[pIRTKey] = disconnectedReplies;
        }

        /// <summary>
        /// Tries to drop a disconnected reply
        /// </summary>
        /// <param name="pAnnMarkup">the annotation markup</param>
        /// <param name="DisconnectedReplies">the disconnected replies</param>
        /// <returns>True if the replies were dropped</returns>
        public static bool TryDropDisconnectedReply(
            AnnotationMarkup pAnnMarkup,
            Dictionary<string, List<AnnotationMarkup>> DisconnectedReplies)
        {
            // Only a markup that has an IRT entry can be in the dictionary. Its IRT string is the
            // key.
            if (pAnnMarkup.Dict["IRT"] != null)
            {
                var irt = pAnnMarkup.Dict["IRT"].ToPDFString();

                List<AnnotationMarkup> disconnected;
                if (DisconnectedReplies.TryGetValue(irt, out disconnected) &&
                    disconnected.Remove(pAnnMarkup))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Loads the markup
        /// </summary>
        /// <param name="pPage">the page</param>
        /// <param name="pRemoteMarkup">remote markup</param>
        /// <param name="pCommitMarkups">committing markups</param>
        /// <param name="DisconnectedReplies">disconnected replies</param>
        /// <param name="OnAnnotationAttached">on annotation attached action</param>
        /// <returns>The annotation markup loaded</returns>
        public static AnnotationMarkup LoadMarkup(Page pPage,
                                                  IRemoteDocumentMarkup pRemoteMarkup,
                                                  bool pCommitMarkups,
                                                  Dictionary<string, List<AnnotationMarkup>> DisconnectedReplies,
                                                  Action<AnnotationMarkup> OnAnnotationAttached)
        {
            // Loads and attaches the markup first. The rest of this method wires up reply links in
            // both directions.
            var annMarkup = LoadMarkup(pPage, pRemoteMarkup, pCommitMarkups);
            if (annMarkup == null)
            {
                return null;
            }

            // The parent is not loaded yet, so this reply is parked under its IRT string until the
            // parent arrives.
            if (annMarkup.Dict.GetKeys().Contains("IRT") &&
                annMarkup.InReplyTo == null)
            {
                AddDisconnectedReply(annMarkup.Dict["IRT"].ToPDFString(), annMarkup, DisconnectedReplies);
            }
            // Any replies parked earlier under this markup's name are now attached and rebuilt.
            // The entry is then removed so they are not attached twice.
            var keyName = new PDFName(annMarkup.NameID, false).ToPDFString();
            if (DisconnectedReplies.ContainsKey(keyName))
            {
                foreach (var markup in DisconnectedReplies[keyName].Where(markup => markup != null && markup.InReplyTo == null))
                {
                    OnAnnotationAttached?.Invoke(markup);

                    markup.SetReplyTo(annMarkup);
                    markup.Rebuild();
                }
                DisconnectedReplies.Remove(keyName);
            }

            annMarkup.BuildReplyStructure();

            // Handle related Status properties if any
            if (annMarkup is AnnotationText &&
                pPage.Document.DocCatalog.BSIStatus != null &&
                pPage.Document.DocCatalog.BSIStatus.HasProperties)
            {
                var txt = annMarkup as AnnotationText;
                if (txt.StateModel != null && annMarkup.InReplyToRoot != null)
                    annMarkup.InReplyToRoot.ProcessStatusPropertiesUpdate(txt.StateModel, txt.State, false);
            }

            annMarkup.Rebuild(false, true);

            // A group's appearance depends on its children, so the parent is rebuilt again after
            // each child is loaded.
            if (annMarkup.IsGroupedChild && annMarkup.GroupParent != null)
            {
                // groups rely on children to be loaded to build their appearance so rebuild groups once everthing is done 
                annMarkup.GroupParent.Rebuild(false, true);
            }

            return annMarkup;
        }

        /// <summary>
        /// Loads the markup for a page
        /// </summary>
        /// <param name="pPage">the page</param>
        /// <param name="pRemoteMarkup">the remote markup to load</param>
        /// <param name="pCommitMarkups">committing markups</param>
        /// <returns>the annotation markup loaded</returns>
        public static AnnotationMarkup LoadMarkup(Page pPage, IRemoteDocumentMarkup pRemoteMarkup, bool pCommitMarkups)
        {
            // Read data for the remote markup
            var arStrMarkup = pRemoteMarkup.MarkupData;
            // A null or empty payload gives null and adds nothing.
            if (string.IsNullOrEmpty(arStrMarkup))
                return null;

            // Local markups are loaded into the main page
            Document doc;
            Page page;
            // When committing, every markup goes onto the real page, whoever made it.
            if (pRemoteMarkup.CreatedByMe || pCommitMarkups)
            {
                doc = pPage.Document;
                page = pPage;
            }
            // Remote markups are loaded into a temp page and must be SAFELY MERGED later
            else
            {
                doc = pPage.Document.RemoteDocument.TempDocument;
                // This assumes the temp document has a page at the same index as the real page.
                page = doc.DocCatalog.Pages[pPage.Index];
            }

            pRemoteMarkup.LoadResources(doc);

            var type = pRemoteMarkup.AnnotType;

            // check for old format perimeter measurement with rise/drop dict, if found convert to polyline length type
            if (type == AnnotationTypeEnu.MeasurePerimeter)
            {
                // The perimeter payload is parsed just to look for RiseDrop. It is then read again
                // by CreateAnnotation.
                var pdict = PDFObject.ParseData(arStrMarkup) as PDFDictionary;
                if (pdict.ContainsKey("RiseDrop"))
                    type = AnnotationTypeEnu.MeasurePolylength;
            }
            // Recreate the markup from data
            AnnotationMarkup annMarkup = Annotation.CreateAnnotation(doc, page, type, arStrMarkup, false) as AnnotationMarkup;
            if (annMarkup == null)
                return null;

            // Raised before the markup is added to the page, so listeners see the page as it was
            // before the change.
            doc.Documents.DoAnnotationBeforeAdd(page);

            // If committing markups, disassociate the annotation from the remote markup created by this user
            if (pCommitMarkups)
                annMarkup.Dict.Remove("RemoteUserID");

            // Add the markup to the page
            annMarkup.SortKey = pRemoteMarkup.SortKey;
            page.Annotations.Add(annMarkup);

            // Handle a popup if there is one
            if (pRemoteMarkup.HasPopup)
            {
                // The popup is linked both ways and given the remote open state and rectangle
                // before it is rebuilt.
                var popup = page.Annotations.Add(AnnotationTypeEnu.Popup) as AnnotationPopup;
                popup.PopupParent = annMarkup;
                popup.Open = pRemoteMarkup.PopupOpen;
                popup.Rectangle = pRemoteMarkup.PopupRectangle;
                annMarkup.Popup = popup;

                popup.Rebuild();
            }

            // If not commiting, set this markup as the markup pointed to by the remote pointer
            if (!pCommitMarkups)
            {
                // During a commit the remote record is not pointed at the new markup, because the
                // markup now belongs to the file.
                pRemoteMarkup.Markup = annMarkup;
            }

            return annMarkup;
        }

        /// <summary>
        /// Preloads the given markup
        /// </summary>
        /// <param name="pPage">the page</param>
        /// <param name="pRemoteMarkup">the remote document markup</param>
        /// <param name="pCommitMarkups">committing markups</param>
        /// <returns>the annotation markup preloaded</returns>
        public static AnnotationMarkup PreloadMarkup(Page pPage, IRemoteDocumentMarkup pRemoteMarkup, bool pCommitMarkups = false)
        {
            // Read data for the remote markup
            var arStrMarkup = pRemoteMarkup.MarkupData;
            // Same target choice as LoadMarkup. The difference is that the markup is only built
            // here, not added. The caller adds it to a page in bulk.
            if (string.IsNullOrEmpty(arStrMarkup))
                return null;

            // Local markups are loaded into the main page
            Document doc;
            Page page;
            if (pRemoteMarkup.CreatedByMe || pCommitMarkups)
            {
                doc = pPage.Document;
                page = pPage;
            }
            // Remote markups are loaded into a temp page and must be SAFELY MERGED later
            else
            {
                doc = pPage.Document.RemoteDocument.TempDocument;
                page = doc.DocCatalog.Pages[pPage.Index];
            }

            pRemoteMarkup.LoadResources(doc);

            var type = pRemoteMarkup.AnnotType;

            // check for old format perimeter measurement with rise/drop dict, if found convert to polyline length type
            if (type == AnnotationTypeEnu.MeasurePerimeter)
            {
                var pdict = PDFObject.ParseData(arStrMarkup) as PDFDictionary;
                if (pdict.ContainsKey("RiseDrop"))
                    type = AnnotationTypeEnu.MeasurePolylength;
            }
            // Recreate the markup from data
            AnnotationMarkup annMarkup = Annotation.CreateAnnotation(doc, page, type, arStrMarkup, false) as AnnotationMarkup;
            if (annMarkup == null)
                return null;

            // If committing markups, disassociate the annotation from the remote markup created by this user
            if (pCommitMarkups)
                annMarkup.Dict.Remove("RemoteUserID");

            // preload sets sort keys before markup is added to document to do this it needs to do a string parse through the  remote markup sort key dictionary
            //    for some documents this can end up being close to a 500 ms operation and since this is a preload and the markup is not added yet we do not need to do a dictionary search
            //    markup must be still added before handling LoadComplete because some logic in preload may expect a document reference (for example in the case of signatures)
            annMarkup.SetSortKey(pRemoteMarkup.SortKey);

            // If not commiting, set this markup as the markup pointed to by the remote pointer
            if (!pCommitMarkups)
            {
                pRemoteMarkup.Markup = annMarkup;
            }

            return annMarkup;
        }

        /// <summary>
        /// Applys the given views
        /// </summary>
        /// <param name="doc">the document</param>
        /// <param name="views">views to apply</param>
        /// <returns>True if the views were applied successfully</returns>
        public static async Task<bool> ApplyViews(Document doc, IEnumerable<IRemoteDocumentView> views)
        {
            try
            {
                bool success = true;
                // Every view is tried even after one fails. The result is true only if all of them
                // succeeded. An exception stops the loop and returns false.
                foreach (var view in views)
                {
                    bool prev = success;
                    bool res = await ApplyView(view, doc);
                    success = prev && res;
                }

                return success;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Applys the view
        /// </summary>
        /// <param name="remoteView">the view to apply</param>
        /// <param name="pDocument">the document to apply to</param>
        /// <returns>True if the view is applied successfully</returns>
        public static async Task<bool> ApplyView(IRemoteDocumentView remoteView, Document pDocument)
        {
            try
            {
                // Find the page of the view
                var page = pDocument.DocCatalog.Pages[remoteView.PageIndex];
                if (page != null)
                {
                    page.Annotations.Load(false, true);

                    var annotation3Ds = page.Annotations.OfType<Annotation3D>().ToList();
                    // The view's 3D annotation is found by object id. If there is no match, the
                    // view is skipped and the result is false.
                    var annotation3D = annotation3Ds.Find(p => p.ID == remoteView.AnnotationXRef);
                    if (annotation3D == null)
                        return false;

                    var strView = PDFUtil.ZippedByteArrayToString(await remoteView.GetViewData());
                    var newView = new DradeZa.PDFGraphics3D.View3D(annotation3D, remoteView.GetRemoteId(), strView);
                    // A view whose names already exist on the annotation is not added again, so
                    // reapplying views does not duplicate them. This still counts as success.
                    if (annotation3D.FindViewByName(newView.InternalName, newView.ExternalName) == null)
                    {
                        // Add the view to the 3D annotation
                        annotation3D.AddExistingView3D(newView, false);
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Commits the sequences
        /// </summary>
        /// <param name="pDocument">the document</param>
        /// <param name="pSequences">the sequences</param>
        public static void CommitSequences(Document pDocument, IEnumerable<IRemoteDocumentSequence> pSequences)
        {
            try
            {
                // Only other users' sequences are committed. A failure stops the rest and is
                // reported, not thrown.
                foreach (var record in pSequences)
                    if (!record.CreatedByMe)
                        ApplySequence(pDocument, record.SequenceData);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Applys the sequences
        /// </summary>
        /// <param name="pDocument">the document</param>
        /// <param name="pTempDocument">the temp document</param>
        /// <param name="pSequences">the sequences</param>
        /// <returns>True if any of the sequences was created by this user</returns>
        public static bool ApplySequences(Document pDocument, Document pTempDocument, IEnumerable<IRemoteDocumentSequence> pSequences)
        {
            try
            {
                var hasHostSequences = false;
                foreach (var record in pSequences)
                {
                    // Own sequences go into the real document. Other users' sequences go into the
                    // temp document.
                    ApplySequence(record.CreatedByMe ? pDocument : pTempDocument, record.SequenceData);
                    hasHostSequences = hasHostSequences || record.CreatedByMe;
                }

                return hasHostSequences;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }

            // Returned when any sequence fails. Callers then skip the host sequence update.
            return false;
        }

        /// <summary>
        /// Applys the given sequence
        /// </summary>
        /// <param name="pDocument">the document</param>
        /// <param name="SequenceData">the sequence data to apply</param>
        public static void ApplySequence(Document pDocument, string SequenceData)
        {
            // Parsing happens outside the transaction, so malformed XML throws before any
            // transaction is opened.
            var sequences = XDocument.Parse(SequenceData).Element("Sequences");

            try
            {
                // A remote document rebuilds only sequence data. A local document rebuilds
                // annotations.
                pDocument.TransactionStart(Resources.StrUpdateSequences,
                                           pDocument.IsRemote
                                               ? DocTransRebuildEnum.bsiseq
                                               : DocTransRebuildEnum.annot);
                pDocument.DocCatalog.CreateBSISequences().LoadFromXML(sequences, out HashSet<string> _, out HashSet<string> _);
            }
            finally
            {
                // The transaction is always ended, even if loading the XML throws.
                pDocument.TransactionEnd();
            }
        }

        /// <summary>
        /// Handles the Status properties for given markups
        /// </summary>
        /// <param name="markups">the markups</param>
        /// <param name="pDocument">the document</param>
        public static void HandleStatusProperties(List<AnnotationMarkup> markups, Document pDocument)
        {
            // Get a list of all of the root annotations we need to proces properties for
            var roots = new HashSet<AnnotationMarkup>();
            // Status is worked out once per reply thread root, even when many markups share that
            // root.
            foreach (var markup in markups)
            {
                var root = markup.InReplyToRoot;
                if (root != null)
                {
                    roots.Add(root);
                }
            }

            BSIStatus bsiStatus = null;
            foreach (var root in roots)
            {
                if (root.StateHistory != null)
                {
                    if (bsiStatus == null)
                    {
                        bsiStatus = root.Document.DocCatalog.BSIStatus;
                        // The status set is fetched once, from the first root that has history. If
                        // it is missing, all processing stops.
                        if (bsiStatus == null)
                            return;
                    }

                    // Find the last annotations with color/comment properties
                    var hasColorProperty = false;
                    var hasCommentProperty = false;
                    var stack = new Stack<AnnotationText>();

                    // Keep track of annotations we've already processed to avoid processing
                    // the same state multiple times if its not the last annotation on the replies
                    var processedAnnotations = new HashSet<Tuple<string, string>>();
                    // The history is walked newest first. The newest state with a colour and the
                    // newest state with a comment are picked, and a single state may supply both.
                    // Repeated model/state pairs are skipped.
                    foreach (var markup in System.Linq.Enumerable.Reverse(root.StateHistory))
                    {
                        var key = new Tuple<string, string>(markup.StateModel, markup.State);
                        if (processedAnnotations.Contains(key))
                            continue;

                        processedAnnotations.Add(key);

                        var properties = bsiStatus.GetProperties(markup.StateModel, markup.State);
                        if (properties != null)
                        {
                            var hasColor = properties.Color != null;
                            var hasComment = properties.Comment != null;
                            if (!hasColorProperty && hasColor)
                            {
                                hasColorProperty = true;
                                stack.Push(markup);
                                if (hasComment)
                                {
                                    hasCommentProperty = true;
                                }
                            }
                            else if (!hasCommentProperty && hasComment)
                            {
                                stack.Push(markup);
                                hasCommentProperty = true;
                            }
                        }
                    }

                    // Process the annotations with color/comment properties
                    pDocument.TransactionStart("Load Markups", DocTransRebuildEnum.annot);
                    // A stack gives back the older pick first, so the newest state is applied last
                    // and wins. Example: if the newest is a comment state and an older one is a
                    // colour state, the colour is applied and then the comment.
                    foreach (var markup in stack)
                    {
                        if (markup != null)
                        {
                            try
                            {
                                // This suppresses toolchest additions while status is replayed,
                                // and it is reset even if processing throws.
                                root.SuppressAddingToToolchest = true;
                                root.ProcessStatusPropertiesUpdate(markup.StateModel, markup.State, false);
                            }
                            finally
                            {
                                root.SuppressAddingToToolchest = false;
                            }
                        }
                    }
                    pDocument.TransactionEnd();
                }
            }
        }

        /// <summary>
        /// Boolean check for disconnected reply
        /// </summary>
        /// <param name="markup">the markup reply</param>
        /// <returns>True if it is a disconnected reply</returns>
        public static bool IsDisconnectedReply(AnnotationMarkup markup)
        {
            // A disconnected reply has an IRT entry but no resolved parent.
            return markup.Dict.GetKeys().Contains("IRT") && markup.InReplyTo == null;
        }

        /// <summary>
        /// Gets the in-reply-to name of the markup
        /// </summary>
        /// <param name="markup">the markup</param>
        /// <returns>the in-reply-to name of the markup</returns>
        public static string GetIRTName(AnnotationMarkup markup)
        {
            // Throws or fails if the markup has no IRT entry. Check with IsDisconnectedReply
            // first.
            return markup.Dict["IRT"].ToPDFString();
        }

        /// <summary>
        /// Gets the name for the markup
        /// </summary>
        /// <param name="markup">the markup</param>
        /// <returns>the name the markup</returns>
        public static string GetName(AnnotationMarkup markup)
        {
            // Produces the same string form that replies store as their IRT key, so it can be used
            // to look up parked replies.
            return new PDFName(markup.NameID, false).ToPDFString();
        }

        /// <summary>
        /// Clears the group of the markup
        /// </summary>
        /// <param name="markup">the markup to clear the group of</param>
        public static void ClearGroupTo(IRemoteDocumentMarkup markup)
        {
            if (markup.Markup != null && markup.Markup.GroupParent != null)
            {
                markup.Markup.ClearGroupTo();
            }
        }

        /// <summary>
        /// Reloads the document for iPad
        /// </summary>
        /// <param name="pDocument">the document</param>
        /// <param name="pFilename">the file name</param>
        public static void ReloadDocumentIPad(Document pDocument, string pFilename)
        {
            pDocument.Open(pFilename);
            pDocument.Initialize();
        }

    }
}
