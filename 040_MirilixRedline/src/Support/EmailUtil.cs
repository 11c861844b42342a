/*
 * Mails a document, or chosen pages of it, as an attachment from the system's mail dialog. Each
 * method takes the given document or else the active one and writes a temp copy. For a page list
 * it extracts those pages, and otherwise it saves the whole document in publish form. It then
 * passes that file to EmailAttachment.Email with the window handle stored at construction.
 * Exceptions are reported, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DradeZa.Util;
using Mirilix.Utilities;

namespace Mirilix.Redline.Support
{
    using Redline = Mirilix.Framework.Redline;

    public class EmailUtil
    {
        Redline Redline;
        IntPtr hwnd;

        public EmailUtil()
            : this(Mirilix.Framework.Redline.Core)
        {
        }

        public EmailUtil(Redline pRedline)
        {
            Redline = pRedline;
            // The handle is read once here, so both mail calls use the parent window as it was
            // when this object was built.
            hwnd = Redline.ParentWindow.Handle;
        }

        public void LaunchDefault(DradeZa.Document pDocument, List<int> pSelectedPages)
        {
            try
            {
                DradeZa.Document document = (pDocument != null) ? pDocument : Redline.ActiveDocument;
                if (document != null)
                {
                    String filepath = document.FullFileName;

                    // We must send the temp file because Email doesn't understand PDAs.

                    String tempFile = Mirilix.Core.Utilities.IO.AFileSource.GetTempFile(filepath, Path.GetExtension(filepath));
                    // Any non-null page list, even an empty one, takes the extraction path; null
                    // means the whole document.
                    if (pSelectedPages != null)
                    {
                        List<String> tempFiles = new List<String>();
                        tempFiles.Add(tempFile);
                        // The temp path goes in as the only entry of the output list, and the mail
                        // opens only when ExtractPages returns true.
                        if (Redline.ExtractPages(document, pSelectedPages, null, tempFiles, false, -1, null, false, false, true))
                        {
                            // The mail is titled with the document's own file name while the temp
                            // copy is attached.
                            EmailAttachment.Email(hwnd, Path.GetFileName(filepath), "", tempFile);
                        }
                    }
                    else if (document.SaveAsTempFile(tempFile, DradeZa.Document.SaveTypeEnum.Publish))
                    {
                        EmailAttachment.Email(hwnd, Path.GetFileName(filepath), "", tempFile);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure at any step, including temp-file creation, ends up here and the method
                // returns with no mail.
                DradeZa.Util.PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// As LaunchDefault above, with the mail's recipients, subject and body filled in. A null
        /// document with no active document opens the mail with no attachment.
        /// </summary>
        public void LaunchDefault(DradeZa.Document pDocument, List<int> pSelectedPages, List<String> pTo, List<String> pCc,
            List<String> pBcc, String pSubject, String pBody)
        {
            try
            {
                DradeZa.Document document = (pDocument != null) ? pDocument : Redline.ActiveDocument;
                String tempFile = null;
                if (document != null)
                {
                    String filepath = document.FullFileName;
                    tempFile = Mirilix.Core.Utilities.IO.AFileSource.GetTempFile(filepath, Path.GetExtension(filepath));
                    bool saved;
                    if (pSelectedPages != null)
                    {
                        saved = Redline.ExtractPages(document, pSelectedPages, null, new List<String> { tempFile }, false, -1, null, false, false, true);
                    }
                    else
                    {
                        saved = document.SaveAsTempFile(tempFile, DradeZa.Document.SaveTypeEnum.Publish);
                    }
                    // A failed save or extraction sends no mail, whereas a missing document still
                    // opens the mail with a null attachment.
                    if (!saved)
                        return;
                }
                EmailAttachment.Email(hwnd, pTo, pCc, pBcc, pSubject, pBody, tempFile);
            }
            catch (Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Err(ex);
            }
        }
    }
}
