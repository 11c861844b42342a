/*
 * Converts image files to a PDF document while a modal progress dialog is shown. Convert builds an
 * instance whose constructor hooks the dialog's process, cancel and close events and the shared
 * document progress event; GetPDFDocument then shows the dialog. The process event runs the
 * conversion and sets completed. Progress events carrying this class's ID move the bar, cancel
 * clears the result and stops the converter, and close unhooks every handler. After the dialog
 * returns, the result is optionally renamed after the first image and activated.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Util;
using DradeZa.Settings;
using Mirilix.Framework.Dialogs;
using Mirilix.Properties;

namespace Mirilix.Framework.Printing
{
    /// <summary>
    /// Wraps the ImageToPDF functionality within a progress dialog.
    /// </summary>
    public class ImageToPDFProgress
    {
        /// <summary>
        /// One ID taken once for the whole class, and shared by every instance. It is passed to the
        /// converter so OnProgressDoc can pick this class's events out of the shared document
        /// progress event.
        /// </summary>
        static readonly int imageToPDFProgressID = UniqueID.Get();

        DialogProgress dialogProgress = null;
        Boolean allowDownsampling = false;
        Boolean trueColorAsJpeg = false;
        /// <summary>
        /// Set by ProgressProcess once the conversion call returns; GetPDFDocument polls it after
        /// the dialog has closed.
        /// </summary>
        Boolean completed = false;
        String[] fileNames = null;
        ImageToPDF imageToPDF = null;
        Document document = null;

        /// <summary>
        /// pImagePaths must hold at least one path, because the first one becomes the suggested
        /// file name; an empty array throws IndexOutOfRangeException here.
        /// </summary>
        public static Document Convert(bool pAllowDownsampling, bool pTrueColorAsJpeg,
            bool pActiveDocument, bool pRenameFile, params String[] pImagePaths)
        {
            ImageToPDFProgress convertor = new ImageToPDFProgress(pAllowDownsampling,
                pTrueColorAsJpeg, pImagePaths);

            return convertor.GetPDFDocument(
                pActiveDocument, pRenameFile, pImagePaths[0]);
        }

        private ImageToPDFProgress(bool pAllowDownsampling, bool pTrueColorAsJpeg,
            params String[] pFileNames)
        {
            allowDownsampling = pAllowDownsampling;
            trueColorAsJpeg = pTrueColorAsJpeg;
            fileNames = pFileNames;

            imageToPDF = null;
            document = null;
            dialogProgress = new DialogProgress();
            dialogProgress.Message = Resources.StrConvertImageToPDF;
            dialogProgress.Abortable = false;
            dialogProgress.OnProgressClose +=
                new DialogProgress.ProgressProcess(ProgressAbort);
            dialogProgress.OnProgressCancel +=
                new DialogProgress.ProgressProcess(ProgressCancel);
            dialogProgress.OnProgressProcess +=
                new DialogProgress.ProgressProcess(ProgressProcess);

            // This handler is removed again only in ProgressAbort, which runs on the dialog's
            // close event.
            Redline.Core.Documents.OnProgressDoc +=
                new HandlerDocumentProgress(OnProgressDoc);
        }

		/// <summary>
		/// Returns a document from the passed parameters.
		/// </summary>
		/// <param name="activeDocument">If true, activate document in gui.</param>
		/// <param name="renameFile">If true, renames document with <paramref name="fileName"/>.</param>
		/// <param name="fileName">Used to rename document.</param>
		/// <returns></returns>
        private Document GetPDFDocument(bool activeDocument, bool renameFile,
            String fileName)
        {
            completed = false;

            dialogProgress.ShowDialog(Redline.Core.ParentControl);
            dialogProgress.Dispose();
            dialogProgress = null;

            // we hang out here until the document has processed
            int time = 0;
            // Waits at most 50 rounds of 100 ms, about 5 seconds, for completed. If it is still
            // false, the method goes on and returns whatever document holds, which may be null.
            while (!completed && time++ < 50)
            {
                Thread.Sleep(100);
            }

            // A null document, after a cancel or a conversion that returned none, skips renaming
            // and activation and is returned as null.
            if (document != null)
            {
                if (renameFile)
                {
                    document.SetSuggestedFileName(fileName);
                }

                if (activeDocument)
                {
                    Redline.Core.Documents.ActivateNewDocument(document);
                }
            }

            return this.document;
        }

        /// <summary>
        /// Unhooks all three dialog handlers and the document progress handler so this instance
        /// gets no further events, then drops the converter; a null sender leaves everything
        /// hooked.
        /// </summary>
        void ProgressAbort(DialogProgress sender)
        {
            if (sender != null)
            {
                sender.OnProgressProcess -= new DialogProgress.ProgressProcess(ProgressProcess);
                sender.OnProgressCancel -= new DialogProgress.ProgressProcess(ProgressCancel);
                sender.OnProgressClose -= new DialogProgress.ProgressProcess(ProgressAbort);

                Redline.Core.Documents.OnProgressDoc -= new HandlerDocumentProgress(OnProgressDoc);

                imageToPDF = null;
            }
        }

        /// <summary>
        /// Clears the result so a cancelled run yields null, then asks a running converter to stop;
        /// if none has been created yet, only the result is cleared.
        /// </summary>
        void ProgressCancel(DialogProgress sender)
        {
            document = null;

            if (imageToPDF != null)
            {
                imageToPDF.Cancel();
            }
        }

        /// <summary>
        /// A new converter is created for each run and stored in the field so ProgressCancel can
        /// reach it; the class ID lets its progress events be matched.
        /// </summary>
        void ProgressProcess(DialogProgress sender)
        {
            imageToPDF = new ImageToPDF();
            document = imageToPDF.GetPDFDocument(Redline.Core.Documents, allowDownsampling,
                trueColorAsJpeg, imageToPDFProgressID, fileNames);
            completed = true;
        }

        void OnProgressDoc(Document pDocument, float progress, int pPID)
        {
            // Events for other documents or jobs carry other IDs and are ignored.
            if (imageToPDFProgressID == pPID)
            {
                dialogProgress.Progress = progress;
            }
        }
    }
}
