#if !BBArmAR
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Framework.Support.Annotations;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Core.Utilities.Threading;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Studio.Client.SDK.Sessions;

namespace Mirilix.Core.Application.StudioRemote
{
    public class RevuSessionEventHandlers
    {
        private readonly Documents m_oDocuments;
        private readonly IBatchAnnotationManager m_oBatchAnnotationManager;
        private Document lastDocument;

        public StudioSession Session { get; set; }

        public RevuSessionEventHandlers(StudioSession pSession, Documents pDocuments, IBatchAnnotationManager pBatchAnnotationManager)
        {
            Session = pSession;

            m_oDocuments = pDocuments;
            m_oBatchAnnotationManager = pBatchAnnotationManager;

            RegisterEvents();
        }

        public void RegisterEvents()
        {
            m_oDocuments.OnAnnotationAdd += Documents_OnAnnotationAdd;
            m_oDocuments.OnAnnotationUpdate += Documents_OnAnnotationUpdate;
            m_oDocuments.OnAnnotationDelete += Documents_OnAnnotationDelete;
            m_oDocuments.OnAnnotationParentUpdate += Documents_OnAnnotationParentUpdate;
            m_oDocuments.OnSequencesUpdated += Documents_OnSequencesUpdated;
            m_oDocuments.OnRemoteDocumentAnnotationsRebuild += Documents_OnRemoteDocumentAnnotationsRebuild;
            EventsCore.Dispatcher.OnDocumentContextSettled += CoreOnOnDocumentContextSettled;
            m_oBatchAnnotationManager.OnEndBatch += BatchAnnotationManager_OnEndBatch;
        }

        public void UnregisterEvents()
        {
            m_oDocuments.OnAnnotationAdd -= Documents_OnAnnotationAdd;
            m_oDocuments.OnAnnotationUpdate -= Documents_OnAnnotationUpdate;
            m_oDocuments.OnAnnotationDelete -= Documents_OnAnnotationDelete;
            m_oDocuments.OnAnnotationParentUpdate -= Documents_OnAnnotationParentUpdate;
            m_oDocuments.OnSequencesUpdated -= Documents_OnSequencesUpdated;
            m_oDocuments.OnRemoteDocumentAnnotationsRebuild -= Documents_OnRemoteDocumentAnnotationsRebuild;
            EventsCore.Dispatcher.OnDocumentContextSettled -= CoreOnOnDocumentContextSettled;
            m_oBatchAnnotationManager.OnEndBatch -= BatchAnnotationManager_OnEndBatch;
        }

        private async void BatchAnnotationManager_OnEndBatch(List<AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading)
        {
            if (pCancelled || pRemoteLoading)
                return;

            var addedAnnotations = new HashSet<Annotation>(pAnnots.Where(add => add.ItemType == AnnEventEnum.Add).Select(add => add.Annotation));

            pAnnots.RemoveAll(update => update.ItemType == AnnEventEnum.Update && addedAnnotations.Contains(update.Annotation));

            var annsByDoc = pAnnots.GroupBy(item => item.Annotation.Document);
            foreach (var group in annsByDoc)
            {
                var doc = group.Key;
                var remoteDoc = doc.RemoteDocument as StudioRemoteDocument;
                if (remoteDoc == null)
                    continue;

                var addsAndDeletes = group
                    .Where(a => a.ItemType == AnnEventEnum.Add ||
                                a.ItemType == AnnEventEnum.Delete);
                var addsAndDeletesAnnotations = addsAndDeletes.Select(a => a.Annotation);
                foreach (var id in addsAndDeletesAnnotations)
                    remoteDoc.AddedOrDeletedNameIDs.Add(id.NameID);

                await remoteDoc.AnnotationBatchUpdate(group.Where(a => !(a.Annotation is AnnotationPopup)), false, pText);
                foreach (var popup in from a in @group where a.Annotation is AnnotationPopup select a)
                    HandlePopupUpdate(popup.Annotation as AnnotationPopup, pText);
            }
        }

        private void Documents_OnRemoteDocumentAnnotationsRebuild(Document pDocument, bool isUndoRedo, string pText)
        {
            if (!(pDocument.RemoteDocument is StudioRemoteDocument remoteDoc))
                return;

            try
            {
                var annToDelete = new List<AnnEventItem>();

                // if this user cannot add/delete markups, assume we haven't been notified of these events so there could be
                // missing local markups that we need to request from the remote doc. Do not delete local markups not found in session!
                if (!remoteDoc.CanModifyMarkups)
                {
                    PDFUtil.Report.Debug("Ignoring a session document rebuild event due to lacking markup permissions.");
                    return;
                }

                foreach (var page in pDocument.DocCatalog.Pages)
                {
                    page.Annotations.Load(false, true);

                    var myRemoteMarkupsWithCachedValue = (remoteDoc.GetRemoteMarkupsThreadSafe(page.Index) ?? new StudioRemoteMarkup[0])
                                                         .Where(remoteMarkup => remoteMarkup.CreatedByMe)
                                                         .Where(remoteMarkup => remoteMarkup.CachedMarkupForUndo != null
                                                                                && (remoteMarkup.Markup == null || !page.Annotations.Contains(remoteMarkup.Markup)));

                    if (isUndoRedo)
                    {
                        // if we are undoing something and I am aware of an addition/deletion that the session is
                        // reporting we no longer have, that is scary so just reload the document. 
                        foreach (var remoteMarkup in myRemoteMarkupsWithCachedValue)
                        {
                            if (!remoteDoc.AddedOrDeletedNameIDs.Contains(remoteMarkup.CachedMarkupForUndo.NameID))
                            {
                                pDocument.Documents.DoDocError(pDocument, string.Format(CoreLoc.Translated.AProblemHasOccuredDoingXToPreventLossOfDataPleaseCloseAndReopenThisDocument, pText));
                                return;
                            }
                        }
                    }

                    annToDelete.AddRange(myRemoteMarkupsWithCachedValue.Select(missingStudioMarkup => new AnnEventItem((missingStudioMarkup.CachedMarkupForUndo ?? missingStudioMarkup.Markup), AnnEventEnum.Delete)));                

                    var bakedInMarkupIDs = page.Annotations.BakedInNameIDs;
                    foreach (var annotation in page.Annotations.Where(annotation => annotation is AnnotationMarkup).Where(annotation => !bakedInMarkupIDs.Contains(annotation.NameID)))
                        annToDelete.Add(new AnnEventItem(annotation, (annotation as AnnotationMarkup).RemoteMarkup != null ? AnnEventEnum.Update : AnnEventEnum.Add));
                }

                var delCount = annToDelete.Count(a => a.ItemType == AnnEventEnum.Delete);
                if (delCount > 0)
                {
                    PDFUtil.Report.Debug(Convert.ToString(delCount) + " markups deleted due to user " + pText);
                }

                remoteDoc.AnnotationBatchUpdate(annToDelete, isUndoRedo, pText).Ignore(
                    ex => Session?.Logger?.WarnException("Unexpected exception on Rebuilding Remote Document Annotations", ex));
            }
            catch (Exception ex)
            {
                Session?.Logger?.WarnException("Unexpected exception on Rebuilding Remote Document Annotations", ex);
                throw;
            }
        }

        private void Documents_OnAnnotationAdd(Annotation pAnnotation)
        {
            if (m_oBatchAnnotationManager.GetQueing(pAnnotation.Document) || pAnnotation.Document.IsTemp || pAnnotation.Page.Annotations.BakedInNameIDs.Contains(pAnnotation.NameID))
                return;

            var document = pAnnotation.Document;
            if (document is PhantomDocument || !(document.RemoteDocument is StudioRemoteDocument))
                return;

            var annotationMarkup = pAnnotation as AnnotationMarkup;
            if (annotationMarkup == null)
                return;
            if (annotationMarkup.RemoteMarkup != null) // this can happen with a cancelled command
            {
                Documents_OnAnnotationUpdate(pAnnotation);
                return;
            }

            var text = CoreLoc.Translated.StrAdded + " " + pAnnotation.DisplayText + (String.IsNullOrEmpty(pAnnotation.Contents) ? "" : " (" + pAnnotation.Contents + ")");
            (document.RemoteDocument as StudioRemoteDocument).AddedOrDeletedNameIDs.Add(annotationMarkup.NameID);
            (document.RemoteDocument as StudioRemoteDocument).AddRemoteMarkup(pAnnotation as AnnotationMarkup, text);
        }

        private void Documents_OnAnnotationUpdate(Annotation pAnnotation)
        {
            if (m_oBatchAnnotationManager.GetQueing(pAnnotation.Document) || pAnnotation.Document.IsTemp || pAnnotation.Page.Annotations.BakedInNameIDs.Contains(pAnnotation.NameID))
                return;

            var document = pAnnotation.Document;
            if (document is PhantomDocument || !(document.RemoteDocument is StudioRemoteDocument))
                return;

            string editedText = String.Format(CoreLoc.Translated.StrEditedMarkup, pAnnotation.DisplayText + (String.IsNullOrEmpty(pAnnotation.Contents) ? "" : " (" + pAnnotation.Contents + ")"));

            if (pAnnotation is AnnotationPopup)
            {
                HandlePopupUpdate(pAnnotation as AnnotationPopup, editedText);
                return;
            }

            if ((pAnnotation as AnnotationMarkup)?.RemoteMarkup is StudioRemoteMarkup)
            {
                (document.RemoteDocument as StudioRemoteDocument).UpdateRemoteMarkup(pAnnotation as AnnotationMarkup, editedText);
            }
            else if (document.Annotations.Contains(pAnnotation))
            {
                Documents_OnAnnotationAdd(pAnnotation);
            }
        }

        private void HandlePopupUpdate(AnnotationPopup pPopup, string pText)
        {
            var parent = pPopup.PopupParent;
            if (!(parent.Document.RemoteDocument is StudioRemoteDocument))
                return;

            (parent.Document.RemoteDocument as StudioRemoteDocument).PopupUpdatedOnDocument(parent, pPopup, pText);
        }

        private async void Documents_OnAnnotationDelete(Annotation pAnnotation)
        {
            var document = pAnnotation.Document;
            if (document is PhantomDocument || !(document.RemoteDocument is StudioRemoteDocument) || m_oBatchAnnotationManager.GetQueing(document))
                return;

            var remoteDoc = document.RemoteDocument as StudioRemoteDocument;
            var annotationMarkup = pAnnotation as AnnotationMarkup;
            if (annotationMarkup == null)
                return;

            remoteDoc.AddedOrDeletedNameIDs.Add(annotationMarkup.NameID);
            var text = string.Format(CoreLoc.Translated.StrDeletedMarkup, pAnnotation.DisplayText + (String.IsNullOrEmpty(pAnnotation.Contents) ? "" : " (" + pAnnotation.Contents + ")"));
            
            await remoteDoc.DeleteMyMarkup(pAnnotation, text);
        }

        private void Documents_OnAnnotationParentUpdate(Annotation pAnnotation)
        {
            // In Studio Remote, there isn't any meaningful parent for markups across files, so we can ignore these events. 
        }

        private void Documents_OnSequencesUpdated(Document pDocument, bool pStudioLoading)
        {
            if (!(pDocument.RemoteDocument is StudioRemoteDocument) || pDocument is PhantomDocument)
                return;

            (pDocument.RemoteDocument as StudioRemoteDocument).UpdateSequences();
        }

        private void CoreOnOnDocumentContextSettled(IDocumentContextCore pDocumentContext)
        {
            var session = Session;
            var document = pDocumentContext.Document;
            if (session is null)
            {
                return;
            }

            var logger = session.Logger;
            if (ReferenceEquals(document, lastDocument) || logger is null)
            {
                return;
            }

            lastDocument = document;

            if (document is null)
            {
                logger.Info("Switched to no file");
            }
            else if (document.RemoteDocument is StudioRemoteDocument)
            {
                logger.Info("Switched to session document '" + document.FullFileName + "'");
            }
            else
            {
                logger.Info("Switched to file '" + document.FullFileName + "'");
            }
        }
    }
}
#endif
