/*
 * Turns a set of image files into a new PDF document while a modal progress dialog is shown. The
 * static Convert builds an instance, whose constructor wires the dialog's process, cancel and
 * close events and the documents' progress event. The instance Convert shows the dialog; its
 * process handler runs the image-to-PDF utility, and progress events tagged with this class's
 * eventId move the dialog's bar. After the dialog closes, a watchdog waits briefly for the
 * completion flag, then the document is optionally renamed and activated. Cancel clears the result
 * and cancels the running utility.
 */
using System;
using System.Threading;
using Mirilix.Framework.Dialogs;
using I2PDFUtil = DradeZa.Util.ImageToPDF;
using DradeZa;

namespace Mirilix.Framework.Printing
{
    public class ImageToPDFProgress
    {
	    /// <summary>
	    /// Static, so every instance tags its conversion with the same id; DoOnProgressDoc uses it
	    /// to ignore progress raised for other document work.
	    /// </summary>
	    private static readonly int eventId = UniqueID.Get();
        #region Variables

        private DialogProgress mProgressDialog;
        private bool mUseDownSampling;
        private bool mUseTruecolorAsJPEG;
        /// <summary>
        /// Set by DoOnProgressProcess and polled by the watchdog loop in Convert.
        /// </summary>
        private bool mCompleted;
        private string[] mFileNames;
        private I2PDFUtil mImageToPDF;
        private DradeZa.Document mDocument;

        /// <summary>
        /// pImagePaths must hold at least one path, because the first path is read as the suggested
        /// file name.
        /// </summary>
        public static DradeZa.Document Convert(bool pAllowDownsampling, bool pTrueColorAsJpeg, bool pActiveDocument, bool pRenameFile, params string[] pImagePaths)
        {
            ImageToPDFProgress aImageToPDFProgress = new ImageToPDFProgress(pAllowDownsampling, pTrueColorAsJpeg, pImagePaths);
            return aImageToPDFProgress.Convert(pActiveDocument, pRenameFile, pImagePaths[0]);     
        }

        #endregion //Variables

        #region Constructors

        private ImageToPDFProgress(bool pAllowDownsampling, bool pTrueColorAsJpeg, params string[] pFileNames)
        {
            mUseDownSampling = pAllowDownsampling;
            mUseTruecolorAsJPEG = pTrueColorAsJpeg;
            mFileNames = pFileNames;
            mImageToPDF = null;
            mDocument = null;

            mProgressDialog = new DialogProgress();
            mProgressDialog.Message = Properties.Resources.StrConvertImageToPDF;
            // The dialog offers no abort of its own; stopping goes through the cancel event
            // handled below.
            mProgressDialog.Abortable = false;
            mProgressDialog.OnProgressClose += new DialogProgress.ProgressProcess(DoOnProgressClose);
            mProgressDialog.OnProgressCancel += new DialogProgress.ProgressProcess(DoOnProgressCancel);
            mProgressDialog.OnProgressProcess += new DialogProgress.ProgressProcess(DoOnProgressProcess);
            // Subscribes to an application-wide event; DoOnProgressClose removes this handler
            // again.
            Redline.Core.Documents.OnProgressDoc += new HandlerDocumentProgress(DoOnProgressDoc);
        }

        #endregion Constructors

        #region ConverterFunctions

        private DradeZa.Document Convert(bool pActiveDocument, bool pRenameFile, string pSuggestedName)
        {
            mCompleted = false;
            // Blocks until the dialog closes; the dialog is disposed right after and the field set
            // to null.
            mProgressDialog.ShowDialog(Redline.Core.ParentWindow);
            mProgressDialog.Dispose();
            mProgressDialog = null;
            // The condition aCount++ < 50 passes for counts 0 to 49, so the loop sleeps at most 50
            // times of 100 ms, about five seconds, before giving up on mCompleted.
            int aCount = 0;
            //Watchdog Process
            while (!mCompleted && aCount++ < 50)
            {
                Thread.Sleep(100);
            }

            // mDocument is null after a cancel or when the utility returned no document; then
            // nothing is renamed or activated and null is returned.
            if(mDocument != null)
            {
                if(pRenameFile)
                    mDocument.SetSuggestedFileName(pSuggestedName);

                if(pActiveDocument)
                    Redline.Core.Documents.ActivateNewDocument(mDocument);
            }
            
            return mDocument;
        }

        #endregion //ConverterFunctions

        #region Event Handeling

        //A function to handle cleanup of the Dialog progress bar when its finised
        private void DoOnProgressClose(DialogProgress pDialogProgress)
        {
            if (pDialogProgress != null)
            {
                // Removing with a new delegate works because delegates compare equal when they
                // share target and method.
                pDialogProgress.OnProgressProcess -= new DialogProgress.ProgressProcess(DoOnProgressProcess);
                pDialogProgress.OnProgressCancel -= new DialogProgress.ProgressProcess(DoOnProgressCancel);
                pDialogProgress.OnProgressClose -= new DialogProgress.ProgressProcess(DoOnProgressClose);

                Redline.Core.Documents.OnProgressDoc -= new HandlerDocumentProgress(DoOnProgressDoc);
                // Dropping the utility means a later cancel has nothing left to call Cancel on.
                mImageToPDF = null;
            }
        }

        //A function to handle the user Cancel clicking cancel button on progress bar
        private void DoOnProgressCancel(DialogProgress pDialogProgress)
        {
            // The result is cleared before cancelling, so Convert returns null even when a
            // document was already produced.
            mDocument = null;
            if(mImageToPDF != null)
                mImageToPDF.Cancel();
        }

        //A function to handle the actual creation of a new PDF document from the images
        private void DoOnProgressProcess(DialogProgress pDialogProgress)
        {
            mImageToPDF = new I2PDFUtil();
            // Passing eventId makes the progress events raised during conversion match the filter
            // in DoOnProgressDoc.
            mDocument = mImageToPDF.GetPDFDocument(Redline.Core.Documents, mUseDownSampling, mUseTruecolorAsJPEG, eventId, mFileNames);
            mCompleted = true;
        }

        //A function to handle the documents processing events to display the progression in the progress bar
        private void DoOnProgressDoc(DradeZa.Document pDocument, float pProgress, int pEventId)
        {
            //Make sure this is one of the events I care about
            if (pEventId == eventId)
            {
                mProgressDialog.Progress = pProgress;
            }
        }

        #endregion
    }
}
