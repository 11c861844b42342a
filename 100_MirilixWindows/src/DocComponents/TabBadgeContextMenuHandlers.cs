/*
 * Supplies EventHandler delegates for the tab badge's DMS, PDF/A and stamp menu entries. Each
 * factory method captures the document, and some also capture the document context and the tab
 * header. Nothing runs until the item is clicked. The DMS handlers read DMSDocument at click time
 * and do nothing unless it is an ADMSDocument. After acting they refresh the application's DMS
 * status where they do so and invalidate the header so the badge is redrawn. The PDF/A and stamp
 * handlers call straight into Redline.Core for the captured document.
 */
using System;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using DradeZa.Dependencies.DocComponents;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.PDF.Core;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Framework.DMS;
using Mirilix.Windows.DMS;
using Mirilix.Windows.DocComponents;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Tabs.Studio.ContextMenus;
using Mirilix.Windows.Tabs.Studio.Policies;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.User;
using Mirilix.Windows.View;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Windows.DocComponents
{
    using Redline = Mirilix.Framework.Redline;

    static class TabBadgeContextMenuHandlers
    {
        public static EventHandler DMSCheckIn(Document pDocument, DocumentContext pDocumentContext, UserControl pTabHeader)
        {
            // The document context and header are captured now, but DMSDocument and the canvas
            // progress id are read only when the item is clicked.
            return (sender, e) =>
            {
                // The `as` followed by the `is` pattern acts as a single type test: a null or
                // non-ADMS document makes the click do nothing.
                if ((pDocument.DMSDocument as ADMSDocument) is ADMSDocument dmsDoc)
                {
                    dmsDoc.CheckInCommentDlg(pDocumentContext.DocumentCanvas.ProgressID);
                    // The order is check-in dialog, DMS status refresh, notifying the owning
                    // document collection of the project state change, then repaint. The repaint
                    // therefore draws the badge from the refreshed state.
                    Revu.Application.RefreshDMSStatus(pDocument);

                    pDocument?.Documents?.UpdatedProjectDocumentState(pDocument);

                    pTabHeader.Invalidate();
                }
            };
        }

        public static EventHandler DMSUndoCheckout(Document pDocument, UserControl pTabHeader)
        {
            return (sender, e) =>
            {
                if ((pDocument.DMSDocument as ADMSDocument) is ADMSDocument dmsDoc)
                {
                    dmsDoc.UndoCheckOut();
                    Revu.Application.RefreshDMSStatus(pDocument);
                    pTabHeader.Invalidate();
                }
            };
        }

        public static EventHandler DMSUpdateServerCopy(Document pDocument, DocumentContext pDocumentContext, UserControl pTabHeader)
        {
            return (sender, e) =>
            {
                if ((pDocument.DMSDocument as ADMSDocument) is ADMSDocument docServer)
                {
                    // The canvas progress id lets the server-copy update report progress on this
                    // document's canvas, as check-in does.
                    docServer.UpdateCheckOut(pDocumentContext.DocumentCanvas.ProgressID);
                    Revu.Application.RefreshDMSStatus(pDocument);
                    pTabHeader.Invalidate();
                }
            };
        }

        public static EventHandler DMSCheckout(Document pDocument, UserControl pTabHeader)
        {
            return (sender, e) =>
            {
                if ((pDocument.DMSDocument as ADMSDocument) is ADMSDocument dmsDoc)
                {
                    dmsDoc.CheckOut();
                    Revu.Application.RefreshDMSStatus(pDocument);
                    pTabHeader.Invalidate();
                }
            };
        }

        public static EventHandler DMSShowVersionHistory(Document pDocument)
        {
            return (sender, e) =>
            {
                // The version-history switch is checked again at click time, so a disabled history
                // does nothing even if the item was shown.
                if ((pDocument.DMSDocument as ADMSDocument) is ADMSDocument dmsDoc && dmsDoc.EnableVersionHistory)
                {
                    dmsDoc.ShowVersionHistory();
                }
            };
        }

        public static EventHandler DMSProperties(Document pDocument, UserControl pTabHeader)
        {
            return (sender, e) =>
            {
                if ((pDocument.DMSDocument as ADMSDocument) is ADMSDocument dmsDoc)
                {
                    // Unlike the other DMS handlers, properties does not refresh the application's
                    // DMS status; it only repaints the header.
                    dmsDoc.ShowProperties();
                    pTabHeader.Invalidate();
                }
            };
        }

        public static EventHandler PDFAUnlock(Document pDocument)
        {
            return (sender, e) =>
            {
                Redline.Core.PDFAUnlock(pDocument, true);
                // The PDF/A refresh runs after the unlock, so it sees the document already
                // unlocked.
                Redline.Core.DoPDFARefresh(pDocument);
            };
        }

        public static EventHandler PDFAVerify(Document pDocument)
        {
            return (sender, e) =>
            {
                Redline.Core.DocumentPDFArchive(pDocument, null);
            };
        }

        public static EventHandler StampProperties(Document pDocument)
        {
            return (sender, e) =>
            {
                // A new stamp properties view model and service are made per click. The document
                // and tabs are refreshed only when the modal dialog returns OK.
                IStampPropertiesViewModel stampPropertiesViewModel = new StampPropertiesViewModel(new PDFStampServiceAPI(pDocument));
                var result = stampPropertiesViewModel.DialogService.ShowModal(stampPropertiesViewModel, null);

                if (result == BBDialogResult.OK)
                {
                    Redline.Core.RefreshDocumentAndTabs(pDocument);
                }
            };
        }
    }
}
