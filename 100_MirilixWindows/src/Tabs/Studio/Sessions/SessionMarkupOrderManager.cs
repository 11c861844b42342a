using System;
using System.Collections.Generic;
using Mirilix.Framework;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Remote;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
    using Redline = Mirilix.Framework.Redline;
    using MarkupOrderUpdatedEventArgs = Mirilix.Studio.Client.MarkupOrderUpdatedEventArgs;

    /// <summary>
    /// Changes the stacking order of the selected markups of a session document through the server
    /// and tells the other attendees; applies the order updates they send. A document that is not
    /// one of the session's is only redrawn.
    /// </summary>
    public class SessionMarkupOrderManager : IStudioSessionMarkupOrderManager
    {
        private delegate Dictionary<int, double> OrderHandler(IStudioSessionDocument pSessionDocument, List<Annotation> pAnnotations, Page pPage, bool pCurrentOnly, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler);

        private readonly StudioSession _session;

        public SessionMarkupOrderManager(StudioSession pSession)
        {
            _session = pSession;
        }

        public void BringToFront()
        {
            ChangeOrder((doc, annotations, page, currentOnly, move) => doc.BringToFront(annotations, page, currentOnly, move));
        }

        public void BringForward()
        {
            ChangeOrder((doc, annotations, page, currentOnly, move) => doc.BringForward(annotations, page, currentOnly, move));
        }

        public void SendToBack()
        {
            ChangeOrder((doc, annotations, page, currentOnly, move) => doc.SendToBack(annotations, page, currentOnly, move));
        }

        public void SendBackward()
        {
            ChangeOrder((doc, annotations, page, currentOnly, move) => doc.SendBackward(annotations, page, currentOnly, move));
        }

        /// <summary>
        /// Stores the order another attendee gave a page; the markup list is rebuilt only when that
        /// document is the one on screen.
        /// </summary>
        public void StudioClient_MarkupOrderUpdatedEvent(object sender, MarkupOrderUpdatedEventArgs e)
        {
            IStudioSessionDocument sessionDocument = _session.SessionDocuments.FindSessionDocument(e.DocumentID);
            if (sessionDocument == null)
                return;

            sessionDocument.UpdateOrder(e.PageIndex, e.OrderCache);
            DocumentContext context = Redline.Core.ActiveDocumentContext;
            if (context != null && context.Document == sessionDocument.Document)
            {
                context.DocumentCanvas.RebuildMarkupList();
            }
            Redline.Core.DoViewRefresh();
        }

        /// <summary>
        /// Reorders the markups of the active page through the server first; the other attendees
        /// are notified only when the document is a session document.
        /// </summary>
        private void ChangeOrder(OrderHandler pHandler)
        {
            DocumentContext context = Redline.Core.ActiveDocumentContext;
            if (context == null)
                return;

            int documentID = -1;
            int pageIndex = -1;
            Dictionary<int, double> orderCache = null;
            Document doc = context.Document;
            if (doc.IsRemote && !doc.IsTemp)
            {
                IStudioSessionDocument sessionDocument = _session.SessionDocuments.FindSessionDocument(doc);
                if (sessionDocument != null)
                {
                    List<Annotation> annotations;
                    bool currentOnly = GetOrderAnnotations(context, out annotations);
                    documentID = sessionDocument.DocumentID;
                    Page page = context.ActivePage;
                    pageIndex = page.Index;
                    orderCache = new Dictionary<int, double>(pHandler(sessionDocument, annotations, page, currentOnly, MoveRemoteMarkup));
                }
            }

            context.DocumentCanvas.RebuildMarkupList();
            Redline.Core.DoViewRefresh();
            if (documentID >= 0 && pageIndex >= 0 && orderCache != null)
            {
                StudioManager.Client.NotifyMarkupOrderUpdate(documentID, pageIndex, orderCache);
            }
        }

        /// <summary>
        /// Shift without Ctrl reorders only the markup under input (none when there is none);
        /// otherwise every active markup. Returns whether only the current one is reordered.
        /// </summary>
        private static bool GetOrderAnnotations(DocumentContext pContext, out List<Annotation> pAnnotations)
        {
            pAnnotations = null;
            var inputManager = Redline.Core.InputManager;
            if (inputManager.SHIFTDown && !inputManager.CTRLDown)
            {
                Annotation current = inputManager.CurrentInputAnnotation;
                if (current != null)
                {
                    pAnnotations = new List<Annotation> { current };
                }
                return true;
            }
            pAnnotations = pContext.ActiveAnnotations;
            return false;
        }

        /// <summary>
        /// Returns the sort key the server gives the markup at its new place.
        /// </summary>
        private double MoveRemoteMarkup(int pDocumentID, int pMarkupID, int pTargetIndex)
        {
            return _session.StudioWebService.MoveMarkup(pMarkupID, pTargetIndex);
        }
    }
}
