/*
 * Reports failed page deletions in two independent ways, and the two methods share no state. One
 * method writes the error, the file name and, when given, the page range to the log, and sends the
 * exception to analytics when one exists. The other shows a modal error box that lists the failed
 * page numbers, or a generic message when there are none.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    public static class PagesErrorHelpers
    {
        public static void LogDeletePagesError(List<int> pPagesWithError, Exception pException, string pFileName, string pPageRange)
        {
            // Page numbers are joined with spaces; for example, [2, 5] gives "Error deleting pages
            // 2 5".
            string errorMessage = "Error deleting pages " + string.Join(" ", pPagesWithError);
            if (pException != null)
            {
                PDFUtil.Report.Err(pException, errorMessage);
                UtilitiesFactory.Worker?.GetAnalytics()?.HandledException(pException, errorMessage);
            }
            else
            {
                PDFUtil.Report.Err(errorMessage);
            }

            PDFUtil.Report.Log("File name: " + pFileName);
            if (!string.IsNullOrEmpty(pPageRange))
            {
                PDFUtil.Report.Log("Page range: " + pPageRange);
            }
        }

        public static void ShowDeletePagesError(List<int> pPagesWithError)
        {
            string error;
            if (pPagesWithError.Count > 0)
            {
                // Joins the page numbers with the current culture's list separator plus a space;
                // for example, "2, 5" when the separator is a comma.
                string pageNumString = string.Join(CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ", pPagesWithError);
                error = string.Format(CoreLoc.Translated.StrErrDeletingKnownPages, pageNumString, CoreLoc.Regional.SupportEmail);
            }
            else
            {
                error = CoreLoc.Translated.StrErrDeletingPages;
            }

            var dlg = new MessageBoxViewModel(CoreLoc.Translated.strError, error, AlertButtons.Ok, AlertIcons.Error, false, null, Mirilix.Core.Utilities.GUI.BBDialogResult.OK);
            dlg.DialogService.ShowModal(dlg, null);
        }
    }
}
