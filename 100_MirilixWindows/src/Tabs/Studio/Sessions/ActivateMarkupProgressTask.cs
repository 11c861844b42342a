/*
 * Opens the document that holds the given markups and selects those markups, as a progress task.
 * It always refreshes the session's document list first, then finds the document by ID, makes sure
 * its session markups are downloaded and filters them by the requested IDs. It then waits for the
 * transfer, opens and activates the document, waits until it reports open, and selects the
 * matching annotations through the application invoker. Steps are reported through Progress,
 * mostly by incrementing it, and status text through BottomMessage. Every wait polls at 100 ms and
 * returns on cancellation, while lookup and open failures show a dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Mirilix.Framework.Dialogs;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Studio.Client;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
    using static Mirilix.Framework.Redline;
    using StudioManager = Mirilix.Studio.Client.StudioManager;
    internal class ActivateMarkupProgressTask : AbstractSingleProgressTask
    {
        #region Fields

        private int mProgress;

        /// <summary>
        /// Held as given and checked with Contains each time the filtered markup sequence is
        /// enumerated.
        /// </summary>
        private IEnumerable<int> mMarkupIDs;

        private int mDocID;

        #endregion

        #region Constructors

        public ActivateMarkupProgressTask(IEnumerable<Int32> pMarkupIDs, Int32 pDocID)
        {
            mMarkupIDs = pMarkupIDs;
            mDocID = pDocID;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The getter serves the Progress++ steps; each value is reported as value / 8f.
        /// </summary>
        private int Progress
        {
            get { return mProgress; }
            set
            {
                mProgress = value;
                RaiseBottomProgressUpdatedEvent(mProgress / 8f);
            }
        }

        private string BottomMessage
        {
            set { RaiseBottomMessageUpdatedEvent(value, new object[0]); }
        }

        public override string CancelTitle
        {
            get { return null; }
        }

        public override string CancelQuestion
        {
            get { return null; }
        }

        #endregion

        #region Functions

        protected override void Task(CancellationToken cancelToken)
        {
            Progress = 0;
            BottomMessage = Resources.StrRefreshingSessionDocumentsDot3X;
            //Refresh the session doc list
            StudioManager.Client.ActiveSession.SessionDocuments.RefreshSessionDocumentList(false).GetAwaiter().GetResult();

            Progress++;
            BottomMessage = Resources.StrFindingAnnotationsDot3X;
            // Starts empty, so the Union below yields just the filtered markups, with duplicates
            // removed.
            IEnumerable<IStudioSessionMarkup> markups = new List<IStudioSessionMarkup>();
            // Find the document and add markups to a new list
            var sessionDoc = StudioManager.Client.ActiveSession.SessionDocuments.FirstOrDefault(f => f.DocumentID == mDocID);
            if (sessionDoc == null)
            {
                Revu.Application.GetInvoker().Invoke(() =>
                    new DialogMessage(DialogMessage.DialogMessageEnum.ok, Resources.StrCannotFindTheDocument).ShowDialog(Core.ParentWindow));
                return;
            }

            // Be sure all the markups are downloaded
            if (!sessionDoc.SessionMarkups.Downloaded)
            {
                // A download is started only from the Initial state; in any other state the loop
                // below only waits.
                if (sessionDoc.SessionMarkups.DownloadProgress == SessionMarkupsDownloadProgress.Initial)
                    sessionDoc.SessionMarkups.DownloadMarkups(cancelToken, true);

                // Relies on the enum's declared order: polling continues while the progress is at
                // or before Downloading_Markup_Blobs.
                while (sessionDoc.SessionMarkups.DownloadProgress <= SessionMarkupsDownloadProgress.Downloading_Markup_Blobs)
                {
                    if (cancelToken.IsCancellationRequested)
                       return;

                    Thread.Sleep(100);
                }
            }

            // Union and Where are lazy, so Any, First and GetAnnotationsFromSessionMarkups each
            // re-run the ID filter over the session markups.
            markups = markups.Union(sessionDoc.SessionMarkups.Where(x => mMarkupIDs.Contains(x.MarkupID)));
            Progress++;
            if (!markups.Any())
            {
                Revu.Application.GetInvoker().Invoke(() =>
                    new DialogMessage(DialogMessage.DialogMessageEnum.ok, Resources.StrCannotFindTheMarkup).ShowDialog(Core.ParentWindow));
                return;
            }

            BottomMessage = Resources.StrLoadingDocumentDot3X;
            Progress++;
            // get the document
            var markup = markups.First();
            // The document to open is taken from the first matched markup rather than from
            // sessionDoc.
            var currDoc = markup.Document;
            // If the doc is still loading, wait
            while (currDoc.TransferStatus != DradeZa.Remote.StudioRemoteDocument.TransferStatusEnum.Ready)
            {
                if (cancelToken.IsCancellationRequested)
                    return;
                BottomMessage = Resources.StrWaitingForDocumentDot3X;
                Thread.Sleep(100);
            }
            Progress++;
            if (currDoc.TransferStatus == DradeZa.Remote.StudioRemoteDocument.TransferStatusEnum.Ready)
            {
                if (currDoc.OpenStatus != DradeZa.Remote.StudioRemoteDocument.OpenStatusEnum.Open)
                {
                    // Steps so far run from 0 to 4; this one reaches 5 only when the document must
                    // be opened, and step 6 is then set outright so both paths report 0.75.
                    Progress++;
                    BottomMessage = Resources.StrOpeningDocumentDot3X;
                    // Called directly from this task rather than through the invoker, and blocks
                    // until DownloadAndOpen returns.
                    currDoc.DownloadAndOpen(cancelToken, null);
                }
                BottomMessage = Resources.StrActivatingDocumentDot3X;
                Progress = 6;
                // A null Document is reported as a failed open, using the file name.
                if (currDoc != null && currDoc.Document != null)
                {
                    // Wait at most one second for the asynchronous call to return
                    Core.ParentControl.BeginInvoke(new Action(() => Core.ActivateDocument(currDoc.Document))).AsyncWaitHandle.WaitOne(1000);
                }
                else
                {
                    Revu.Application.GetInvoker().Invoke(() =>
                        new DialogMessage(DialogMessage.DialogMessageEnum.ok,
                                          String.Format(Resources.StrErrOpeningFile, currDoc.FileName)).ShowDialog(Core.ParentWindow));
                    return;
                }
            }
            else
            {
                Revu.Application.GetInvoker().Invoke(() =>
                    new DialogMessage(DialogMessage.DialogMessageEnum.ok,
                                      String.Format(Resources.StrErrOpeningFile, currDoc.FileName)).ShowDialog(Core.ParentWindow));
                return;
            }
            // wait for doc to open
            while (currDoc.OpenStatus != DradeZa.Remote.StudioRemoteDocument.OpenStatusEnum.Open)
            {
                BottomMessage = Resources.StrWaitingForDocumentToOpenDot3X;
                Thread.Sleep(100);
                if (cancelToken.IsCancellationRequested)
                   return;
            }

            Progress = 7;
            BottomMessage = Resources.StrFindingAnnotationsDot3X;
            if (currDoc != null)
            {
                // get the actual document annotation
                var annots = GetAnnotationsFromSessionMarkups(currDoc, markups);
                // Retries every 100 ms while every matched markup still has a null
                // RemoteMarkup.Markup, ending early only on cancellation.
                while (!annots.Any())
                {
                    if (cancelToken.IsCancellationRequested)
                        return;
                    Thread.Sleep(100);
                    BottomMessage = Resources.StrWaitingForAnnotationsToLoadDot3X;
                    annots = GetAnnotationsFromSessionMarkups(currDoc, markups);
                }
                BottomMessage = Resources.StrActivatingAnnotationsDot3X;
                if (annots.Any())
                {
                    // Queued without waiting; all annotations are selected first, then the view
                    // jumps to the first one, with no zoom.
                    Revu.Application.GetInvoker().BeginInvoke(new Action(() =>
                    {
                        Core.ActiveDocumentContext.SelectAnnotations(annots);
                        Core.ActiveDocumentCanvas.JumpToMarkup(annots.First());
                        Core.ActiveDocumentCanvas.Refresh();
                    }));
                }
            }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Maps IDs to session markups with FindMarkupWait, which takes no cancellation token, and
        /// drops IDs that return null; the lookups run only when the result is enumerated.
        /// </summary>
        private static IEnumerable<IStudioSessionMarkup> GetSessionMarkups(IStudioSessionDocument document, IEnumerable<int> markupIds)
        {
            IStudioSessionDocument sessionDoc = document;

            return markupIds.Select((int markupId) =>
            {
                return sessionDoc.SessionMarkups.FindMarkupWait(markupId);
            }).Where(x => x != null);
        }

        /// <summary>
        /// Collects each non-null markup once, plus the InReplyToRoot of a text annotation that has
        /// a StateModel, with list.Contains keeping any annotation from being added twice.
        /// </summary>
        private static List<Annotation> GetAnnotationsFromSessionMarkups(IStudioSessionDocument document, IEnumerable<IStudioSessionMarkup> sessionMarkups)
        {
            List<Annotation> list = new List<Annotation>();

            foreach (IStudioSessionMarkup studioSessionMarkup in sessionMarkups)
            {
                AnnotationMarkup markup = studioSessionMarkup.RemoteMarkup.Markup;
                if (markup != null && !list.Contains(markup))
                {
                    list.Add(markup);
                }
                AnnotationText annotationText = markup as AnnotationText;
                if (annotationText != null && annotationText.StateModel != null)
                {
                    AnnotationMarkup inReplyToRoot = annotationText.InReplyToRoot;
                    if (inReplyToRoot != null && !list.Contains(inReplyToRoot))
                    {
                        list.Add(inReplyToRoot);
                    }
                }
            }

            return list;
        }

        #endregion
    }
}
