using System;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Framework.DMS;
using Mirilix.Windows.DMS;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Core.Utilities;

namespace Mirilix.Windows.Tabs.FileManager
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// The hyperlink button of a file row: the user draws a rectangle on a page of the active
    /// document, and a link there opens the row's PDF (its first page, fitted). While the
    /// rectangle is drawn the row keeps its button shown and pressed.
    /// </summary>
    public static class HyperlinkItem
    {
        public static void ProcessAddHyperlink(IHyperlinkItem pItem, ItemButton pButton, object sender, MouseEventArgs e, int pScrollOffset, IShowMessage pMessageManager, IWinDMSManager pDMSManager)
        {
            if (pItem.GettingHyperlink)
                return;

            Control panel = sender as Control;
            pItem.GettingHyperlink = true;
            pButton.Checked = true;
            panel?.Invalidate();
            try
            {
                Page page;
                Mirilix.Core.Graphics.BBRectangleF rectangle;
                if (!Redline.Core.GetRectangle(false, out page, out rectangle))
                    return;

                Document document = page.Document;
                if (!document.DocSecurityFlags.CanComment)
                {
                    pMessageManager?.DoErrorMessage(CoreLoc.Translated.StrFileIsProtected);
                    return;
                }

                string file = pItem.FullPath;
                if (DMSManager.IsProjectWise(file))
                    file = WebUtil.BBUrlDecode(DMSManager.GetURI(file));

                Redline.Core.BatchAnnotationManager.Begin(document, string.Format(CoreLoc.Translated.StrAddHyperlinkTo, System.IO.Path.GetFileName(pItem.FullPath)), false);
                try
                {
                    AnnotationHyperlink link = page.Annotations.Add(AnnotationTypeEnu.Link) as AnnotationHyperlink;
                    link.RectangleF = rectangle;
                    ActionGoToR action = AAction.CreateAction(document, AAction.ActionTypeEnu.GotoR) as ActionGoToR;
                    action.EditRaw(0, file, false, Destination.DestinationTypeEnu.Fit, null);
                    link.ActionClick = action;
                    link.Rebuild();
                }
                finally
                {
                    Redline.Core.BatchAnnotationManager.End(document);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                pItem.GettingHyperlink = false;
                pButton.Checked = false;
                panel?.Invalidate();
                Redline.Core.DoViewRefresh();
            }
        }
    }
}
