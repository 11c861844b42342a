using System;
using System.Collections.Generic;
using DradeZa;
using DradeZa.Util;
using Mirilix.Core.Application.Rendering.PDFPrinting;

namespace Mirilix.Windows
{
    /// <summary>
    /// What a launch does without a window: a command line with the print switch ("/p") prints its
    /// files on the default printer and quits, as the main window's command line would print them.
    /// </summary>
    public static class BackgroundActions
    {
        private const string PRINT_SWITCH = "/p";

        /// <summary>
        /// True when the command line asks to print its files.
        /// </summary>
        public static bool CheckArgumentsForPrintCommand(string[] pArgs)
        {
            if (pArgs == null)
            {
                return false;
            }
            foreach (string lArgument in pArgs)
            {
                if (string.Equals(lArgument, PRINT_SWITCH, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Opens each file of the command line in the engine, prints it on the default printer and
        /// closes it. Switches ("/p", "/s", "/name:value") are not files.
        /// </summary>
        public static void PerformBackgoundPrint(string[] pArgs)
        {
            List<string> lFiles = new List<string>();
            foreach (string lArgument in pArgs)
            {
                if (!lArgument.StartsWith("/"))
                {
                    lFiles.Add(lArgument);
                }
            }
            if (lFiles.Count == 0)
            {
                return;
            }

            Documents lDocuments = new Documents();
            foreach (string lFile in lFiles)
            {
                try
                {
                    Documents.DocumentOpenResultEnu lResult;
                    Document lDocument = lDocuments.Open(lFile, true, out lResult);
                    if (lResult != Documents.DocumentOpenResultEnu.Success || lDocument == null)
                    {
                        continue;
                    }
                    // With no invoker the job prints on the thread pool and returns when done.
                    PDFPrintJob.Print(null, lDocument, null, null);
                    lDocuments.Close(lDocument, true);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.ErrSilent(ex);
                }
            }
        }
    }
}
