using System;
using System.Collections.Generic;
using System.IO;
using DradeZa.Util;
using Mirilix.Utilities;
using Mirilix.Utilities.UI;

namespace Mirilix.Redline.Support
{
    /// <summary>
    /// Sends a document, or only some of its pages, as a mail attachment by way of a temporary
    /// copy.
    /// </summary>
    class EmailUtil
    {
        Redline Redline;
        IntPtr hwnd;

        public EmailUtil(Redline pRedline)
        {
            Redline = pRedline;
            hwnd = Redline.Handle;
        }

        /// <summary>
        /// A null document means the one open in the editor; null pages means the whole document is
        /// saved. Any exception is reported rather than thrown.
        /// </summary>
        public void LaunchDefault(DradeZa.Document pDocument, List<int> pSelectedPages)
        {
            try
            {
                DradeZa.Document document = (pDocument != null) ? pDocument : Redline.ActiveDocument;
                if (document != null)
                {
                    String filepath = document.FullFileName;

                    // We must send the temp file because Email doesn't understand PDAs.

                    String tempFile = PDFUtil.GetTempFile(filepath);
                    if (pSelectedPages != null)
                    {
                        List<String> tempFiles = new List<String>();
                        tempFiles.Add(tempFile);
                        // Extraction writes the chosen pages into the temp file listed here; mail
                        // opens only if it succeeds.
                        if (Mirilix.Redline.Dialogs.PagesManagement.DialogExtractPages.ApplyExtractPages(Redline, document, pSelectedPages, tempFiles, false, -1))
                        {
                            // The attachment is named after the original file, not the temp file.
                            EmailAttachment.Email(Redline.Handle, Path.GetFileName(filepath), "", tempFile);
                        }
                    }
                    else if (document.SaveAsTempFile(tempFile, DradeZa.Document.SaveTypeEnum.SaveRegular))
                    {
                        EmailAttachment.Email(Redline.Handle, Path.GetFileName(filepath), "", tempFile);
                    }
                }
            }
            catch (Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Err(ex);
            }
        }
    }
}
