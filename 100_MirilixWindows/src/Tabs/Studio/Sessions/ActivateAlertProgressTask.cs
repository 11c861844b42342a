/*
 * Brings a set of alerted markups into view as a progress task. It takes the document ID from the
 * first alert value and finds that session document, refreshing the session's document list once
 * if the document is missing. It then waits for the transfer, opens and activates the document,
 * waits until it reports open, and resolves the alerts' markup IDs to annotations that it selects.
 * Each stage reports a step count through Progress and a status text through BottomMessage. Its
 * waiting loops poll every 100 ms and return quietly on cancellation, while most failures show a
 * message dialog through the application invoker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Mirilix.Framework.Dialogs;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.StudioServiceReference;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
    using static Mirilix.Framework.Redline;
    using StudioManager = Mirilix.Studio.Client.StudioManager;
    internal class ActivateAlertProgressTask : AbstractSingleProgressTask
    {
        #region Fields

        /// <summary>
        /// Last step reported, 0 to 8, written only through the Progress setter.
        /// </summary>
        private int mProgress;
        /// <summary>
        /// Enumerated twice: First supplies the document ID, then Select supplies the markup IDs,
        /// so the markup IDs of every element are looked up in the first element's document.
        /// </summary>
        private IEnumerable<MarkupAlertValue> mAlertValues;

        #endregion

        #region Constructors

        public ActivateAlertProgressTask(IEnumerable<MarkupAlertValue> pAlertValues)
        {
            mAlertValues = pAlertValues;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Converts a step out of eight into the fraction passed on, e.g. step 6 reports 6 / 8f =
        /// 0.75 and step 8 reports 1.
        /// </summary>
        private int Progress
        {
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
            BottomMessage = Resources.StrFindingSessionDocumentDot3X;
            // Get the doc id and find the doc in the collection
            string docId = ((SessionAlertValue)mAlertValues.First()).DocumentID.ToString();
            Progress = 1;
            // The ID goes through ToString and then int.Parse, so a value that does not parse as
            // an int throws here.
            int docIdInt = int.Parse(docId);
            var sessionDoc = StudioManager.Client.ActiveSession.SessionDocuments.FindSessionDocument(docIdInt);
            // If no doc was found, refresh doc list just to be sure we have the latest doc list.
            if (sessionDoc == null)
            {
                Progress = 2;
                BottomMessage = Resources.StrRefreshingSessionDocumentsDot3X;
                // Blocks on the asynchronous refresh with GetAwaiter().GetResult() so that the
                // second lookup sees the refreshed list.
                StudioManager.Client.ActiveSession.SessionDocuments.RefreshSessionDocumentList(false).GetAwaiter().GetResult();
                sessionDoc = StudioManager.Client.ActiveSession.SessionDocuments.FindSessionDocument(docIdInt);
            }
            Progress = 3;
            // If still no doc is found, error and return
            if (sessionDoc == null)
            {
                // Shown through the application invoker, after which the task ends without
                // activating anything.
                Revu.Application.GetInvoker().Invoke(() =>
                    new DialogMessage(DialogMessage.DialogMessageEnum.Msg, Resources.ErrStrTheSessionNoLongerContainsTheDocument).ShowDialog(Core.ParentWindow));
                return;
            }
            BottomMessage = Resources.StrLoadingDocumentDot3X;
            Progress = 4;
            // If the doc is still loading, wait
            while(sessionDoc.TransferStatus != DradeZa.Remote.StudioRemoteDocument.TransferStatusEnum.Ready)
            {
                if (cancelToken.IsCancellationRequested)
                    return;
                BottomMessage = Resources.StrWaitingForDocumentDot3X;
                Thread.Sleep(100);
            }
            if (cancelToken.IsCancellationRequested)
                return;
            if (sessionDoc.TransferStatus == DradeZa.Remote.StudioRemoteDocument.TransferStatusEnum.Ready)
            {
                // Opens only a document that is not already open; Invoke runs DownloadAndOpen
                // through the invoker and blocks until it returns.
                if (sessionDoc.OpenStatus != DradeZa.Remote.StudioRemoteDocument.OpenStatusEnum.Open)
                {
                    Progress = 5;
                    BottomMessage = Resources.StrOpeningDocumentDot3X;
                    Revu.Application.GetInvoker().Invoke(() =>
                        sessionDoc.DownloadAndOpen(cancelToken, null));
                }
                BottomMessage = Resources.StrActivatingDocumentDot3X;
                Progress = 6;
                // A null Document after the open step is reported as a failed open, using the file
                // name.
                if (sessionDoc.Document != null)
                {
                    // Wait at most one second for the asynchronous call to return
                    Core.ParentControl.BeginInvoke(new Action(() => Core.ActivateDocument(sessionDoc.Document))).AsyncWaitHandle.WaitOne(1000);
                }
                else
                {
                    Revu.Application.GetInvoker().Invoke(() =>
                        new DialogMessage(DialogMessage.DialogMessageEnum.Msg,
                                          String.Format(Resources.StrErrOpeningFile, sessionDoc.FileName)).ShowDialog(Core.ParentWindow));
                    return;
                }
            }
            // otherwise show error
            else
            {
                Revu.Application.GetInvoker().Invoke(() =>
                    new DialogMessage(DialogMessage.DialogMessageEnum.Msg,
                                      String.Format(Resources.StrErrOpeningFile, sessionDoc.FileName)).ShowDialog(Core.ParentWindow));
                return;
            }
            // wait for doc to open
            while(sessionDoc.OpenStatus != DradeZa.Remote.StudioRemoteDocument.OpenStatusEnum.Open)
            {
                if (cancelToken.IsCancellationRequested)
                    return;
                BottomMessage = Resources.StrWaitingForDocumentToOpenDot3X;
                Thread.Sleep(100);
            }

            Progress = 7;
            BottomMessage = Resources.StrActivatingAlertDot3X;

            var markupIds = mAlertValues.Select(x => x.MarkupID);

            if (markupIds != null && sessionDoc != null)
            {
                BottomMessage = Resources.StrFindingAnnotationsDot3X;
                // get the actual document annotation
                var markups = GetSessionMarkups(sessionDoc, markupIds, cancelToken);

                Progress = 8;

                // Empty when no ID resolves to a session markup; the task then stops with an error
                // message.
                if (!markups.Any())
                {
                    Core.DoErrorMessage(Resources.StrTheDocumentNoLongerContainsTheMarkups);
                    return;
                }

                var annots = GetAnnotationsFromSessionMarkups(sessionDoc, markups);

                // The list stays empty while every found markup has a null RemoteMarkup.Markup, so
                // this retries every 100 ms until an annotation appears or the task is cancelled.
                while (!annots.Any())
                {
                    if (cancelToken.IsCancellationRequested)
                    {
                        return;
                    }

                    Thread.Sleep(100);
                    BottomMessage = Resources.StrWaitingForAnnotationsToLoadDot3X;
                    annots = GetAnnotationsFromSessionMarkups(sessionDoc, markups);
                }
                BottomMessage = Resources.StrActivatingAnnotationsDot3X;

                if (cancelToken.IsCancellationRequested)
                    return;

                if (annots.Any())
                {
                    // BeginInvoke queues the work without waiting, so Task can return before it
                    // runs; the first annotation is the jump and zoom target, while all of them
                    // are selected.
                    Revu.Application.GetInvoker().BeginInvoke(new Action(() =>
                    {
                        var ret = annots.First();
                        Core.ActiveDocumentCanvas.JumpToMarkup(ret);
                        Core.ActiveDocumentCanvas.ZoomFitMarkup(ret, false);
                        Core.ActiveDocumentContext.SelectAnnotations(annots);
                        Core.ActiveDocumentCanvas.Refresh();
                    }));
                }
            }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Maps each ID to its session markup and drops IDs that return null, e.g. IDs 5 and 9 with
        /// only 5 found yield one markup. The locals are captured by the lambda, and nothing runs
        /// until the result is enumerated.
        /// </summary>
        private static IEnumerable<IStudioSessionMarkup> GetSessionMarkups(IStudioSessionDocument document, IEnumerable<int> markupIds, CancellationToken cancellationToken)
        {
            IStudioSessionDocument sessionDoc = document;

            CancellationToken pCancellationToken = cancellationToken;

            return markupIds.Select((int markupId) =>
            {
                return sessionDoc.SessionMarkups.FindMarkupWaitCancelToken(markupId, pCancellationToken);
            }).Where(x => x != null);
        }

        /// <summary>
        /// Collects each non-null markup once, plus the InReplyToRoot of a text annotation that has
        /// a StateModel; list.Contains keeps repeats out, so two replies sharing one root add that
        /// root only once.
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
