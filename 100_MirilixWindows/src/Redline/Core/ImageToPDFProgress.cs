/*
 * Converts image files to a PDF document while showing a cancellable progress dialog. Convert
 * creates an instance, whose constructor subscribes to the dialog's process and cancel events and
 * to the Documents progress event, then calls GetPDFDocument. The process handler runs ImageToPDF
 * and sets a completion flag. Progress callbacks tagged with this type's ID are forwarded to the
 * dialog, and cancel discards the result. After the dialog task runs, the handlers are detached,
 * the code waits briefly for completion, and then it optionally renames and activates the new
 * document.
 */
using System;

using Mirilix.Core.Framework;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Util;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Threading;

using Redline.Core.ViewModels;

using Mirilix.Core.Utilities;

namespace Redline.Core
{
    public class ImageToPDFProgress
    {
        /// <summary>
        /// One ID is shared by all instances and passed to the converter, so progress events from
        /// other operations can be told apart and ignored.
        /// </summary>
        private static readonly int IMAGE_TO_PDF_ID = UniqueID.Get();
	    private Mirilix.Windows.Dialogs.DialogProgressViewModel m_oDialogProgress;

	    private bool	m_bAllowDownsampling;
        private bool    m_bTrueColorAsJpeg;
        private bool    m_bComplete;

	    private string[] m_sImagePaths;

        private DradeZa.Util.ImageToPDF m_oImageToPDF;
        private DradeZa.Document m_oDocument;

        public static DradeZa.Document Convert(bool pAllowDownsampling, bool pTrueColorAsJpeg, bool pActiveDocument, bool pRenameFile, params string[] pImagePaths)
        {
            ImageToPDFProgress m_oImageConversion = new ImageToPDFProgress(pAllowDownsampling, pTrueColorAsJpeg, pImagePaths);

            // The first path becomes the suggested file name, so at least one path is required; an
            // empty array throws here.
            return m_oImageConversion.GetPDFDocument(pActiveDocument, pRenameFile, pImagePaths[0]);
        }

        private ImageToPDFProgress(bool pAllowDownsampling, bool pTrueColorAsJpeg, params string[] pFileNames)
        {
            m_bAllowDownsampling = pAllowDownsampling;
            m_bTrueColorAsJpeg = pTrueColorAsJpeg;
            m_sImagePaths = pFileNames;

            m_oImageToPDF = null;
            m_oDocument = null;

            // The dialog range is 0 to 100, and incoming progress values are assigned to it
            // unchanged.
            m_oDialogProgress = new Mirilix.Windows.Dialogs.DialogProgressViewModel(CoreLoc.Translated.StrConvertImageToPDF, true, 0, 100);
            m_oDialogProgress.OnProgressCancel += m_oDialogProgress_OnProgressCancel;
            m_oDialogProgress.OnProgressProcess += m_oDialogProgress_OnProgressProcess;
            Documents.OnProgressDoc += ImageToPDfConvertProgress;
        }

        private DradeZa.Document GetPDFDocument(bool pActiveDocument, bool pRenameFile, string pNewFileName)
        {
            m_bComplete = false;
            m_oDialogProgress.RunProgressTask(false);
            // The dialog reference is cleared after detaching, so no further progress is forwarded
            // to it.
            CleanUpProgress(m_oDialogProgress);
            m_oDialogProgress = null;

            // Polls every 100 ms for at most 50 attempts, about five seconds. If the flag is still
            // unset after that, whatever m_oDocument currently holds is used.
            int iWait = 0;
            while (!m_bComplete && iWait++ < 50)
            {
                System.Threading.Thread.Sleep(100);
            }

            if (m_oDocument != null)
            {
                if (pRenameFile)
                {
                    m_oDocument.SetSuggestedFileName(pNewFileName);
                }

                if (pActiveDocument)
                {
                    Redline.Core.Documents.ActivateNewDocument(m_oDocument);
                }
            }

            return m_oDocument;

        }

        private void CleanUpProgress(DialogProgressViewModel pDialogProgress)
        {
            if (pDialogProgress != null)
            {
                pDialogProgress.OnProgressProcess -= m_oDialogProgress_OnProgressProcess;
                pDialogProgress.OnProgressCancel -= m_oDialogProgress_OnProgressCancel;
                Documents.OnProgressDoc -= ImageToPDfConvertProgress;
                m_oImageToPDF = null;
            }
        }

        private void m_oDialogProgress_OnProgressCancel(DialogProgressViewModel pDialogProgress)
        {
            // A null document makes GetPDFDocument skip renaming and activation. Cancel is
            // forwarded only once the process handler has created the converter.
            m_oDocument = null;

            if (m_oImageToPDF != null)
            {
                m_oImageToPDF.Cancel();
            }
        }

        private void m_oDialogProgress_OnProgressProcess(DialogProgressViewModel pDialogProgress)
        {
            m_oImageToPDF = new ImageToPDF();
            m_oDocument = m_oImageToPDF.GetPDFDocument(Documents, m_bAllowDownsampling, m_bTrueColorAsJpeg, IMAGE_TO_PDF_ID, m_sImagePaths);
            // Read by the polling loop in GetPDFDocument.
            m_bComplete = true;
        }

        private void ImageToPDfConvertProgress(Document pDoc, float pProgress, int pProgressID)
        {
            if (pProgressID == IMAGE_TO_PDF_ID)
            {
                m_oDialogProgress.Progress = pProgress;
            }
        }

    }
}
