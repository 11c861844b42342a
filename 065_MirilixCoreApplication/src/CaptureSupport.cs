using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// Edits a markup's captures (its attached photos and videos): each edit is one undoable batch on the
    /// markup's document.
    /// </summary>
    public static class CaptureSupport
    {
        /// <summary>
        /// Image files that are scaled down to the capture resolution before they are attached.
        /// </summary>
        private static readonly List<string> RESIZABLE_EXTENSIONS = new List<string> { ".bmp", ".gif", ".png", ".tif", ".tiff", ".jpg", ".jpeg" };

        /// <summary>
        /// Removes the attachment at pIndex (an index into the markup's full attachment list).
        /// </summary>
        public static void DeleteCaptureFromMarkup(AnnotationMarkup pMarkup, int pIndex, IBatchAnnotationManager pBatchAnnotationManager)
        {
            if (pMarkup == null || pIndex < 0 || pIndex >= pMarkup.Attachments.Count)
            {
                return;
            }

            Document oDoc = pMarkup.Document;
            pBatchAnnotationManager.Begin(oDoc, CoreLocBind.Strings.StrDeletePhoto);
            try
            {
                pMarkup.Edit();
                pMarkup.DeleteAttachment(pIndex);
                pMarkup.Rebuild();
            }
            finally
            {
                pBatchAnnotationManager.End(oDoc);
            }
        }

        /// <summary>
        /// Gives the attachment at pIndex the name pNewName; the attachment keeps its extension. An empty
        /// name, a name with characters a file name cannot hold, or the name of another of the markup's
        /// attachments is refused: the message goes to pPresentErrorMessageAction and false is returned.
        /// </summary>
        public static bool RenameCaptureAttachment(AnnotationMarkup pMarkup, int pIndex, string pNewName, IBatchAnnotationManager pBatchAnnotationManager, Action<string> pPresentErrorMessageAction)
        {
            if (pMarkup == null || pIndex < 0 || pIndex >= pMarkup.Attachments.Count)
            {
                return false;
            }

            string sName = pNewName == null ? string.Empty : pNewName.Trim();
            if (sName.Length == 0)
            {
                pPresentErrorMessageAction?.Invoke(CoreLocBind.Strings.StrInvalidName);
                return false;
            }

            if (sName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                pPresentErrorMessageAction?.Invoke(CoreLocBind.Strings.StrFileNameCantContainInvalidChars);
                return false;
            }

            FileAttachment oAttachment = pMarkup.Attachments[pIndex];
            string sExtension = Path.GetExtension(oAttachment.FileName);
            string sFileName = sName.EndsWith(sExtension, StringComparison.OrdinalIgnoreCase) ? sName : sName + sExtension;

            if (sFileName == oAttachment.FileName)
            {
                return true;
            }

            for (int i = 0; i < pMarkup.Attachments.Count; i++)
            {
                if (i != pIndex && string.Equals(pMarkup.Attachments[i].FileName, sFileName, StringComparison.OrdinalIgnoreCase))
                {
                    pPresentErrorMessageAction?.Invoke(string.Format(CoreLocBind.Strings.StrAlreadyExists, sFileName));
                    return false;
                }
            }

            Document oDoc = pMarkup.Document;
            pBatchAnnotationManager.Begin(oDoc, CoreLocBind.Strings.StrRenamePhoto);
            try
            {
                pMarkup.Edit();
                oAttachment.FileName = sFileName;
                pMarkup.Rebuild();
            }
            finally
            {
                pBatchAnnotationManager.End(oDoc);
            }

            return true;
        }

        /// <summary>
        /// Attaches the files to the markup in one batch, in their order. Images wider than the capture
        /// resolution allows (Low 320, Medium 640, High 1280 pixels; Original keeps every size) are
        /// attached as scaled-down copies. pProgress receives the share done (0 to 1) after each file;
        /// a cancel stops before the next file, and pComplete runs at the end either way.
        /// </summary>
        public static async Task AttachMediaFromFilesToMarkup(AnnotationMarkup pMarkup, List<string> pFilePaths,
            APreferences.CameraToolResolutionEnu pResolution, IBatchAnnotationManager pBatchAnnotationManager,
            CancellationToken pCancellationToken, Action<float> pProgress, Action pComplete)
        {
            try
            {
                if (pMarkup == null || pFilePaths == null || pFilePaths.Count == 0)
                {
                    return;
                }

                Document oDoc = pMarkup.Document;
                pBatchAnnotationManager.Begin(oDoc, CoreLocBind.Strings.StrAddPhoto);
                try
                {
                    pMarkup.Edit();
                    for (int i = 0; i < pFilePaths.Count; i++)
                    {
                        if (pCancellationToken.IsCancellationRequested)
                        {
                            break;
                        }

                        string sFilePath = pFilePaths[i];
                        string sScaledPath = await Task.Run(() => ScaleImageForCapture(sFilePath, pResolution));
                        try
                        {
                            pMarkup.AddAttachment(sScaledPath ?? sFilePath);
                        }
                        finally
                        {
                            if (sScaledPath != null)
                            {
                                DeleteScaledCopy(sScaledPath);
                            }
                        }

                        pProgress?.Invoke((float)(i + 1) / pFilePaths.Count);
                    }
                    pMarkup.Rebuild();
                }
                finally
                {
                    pBatchAnnotationManager.End(oDoc);
                }
            }
            finally
            {
                pComplete?.Invoke();
            }
        }

        /// <summary>
        /// Extracts the captures of the markups (their photo and video attachments) into a folder the user
        /// picks; a name already taken there gets " 1", " 2", ... before its extension.
        /// </summary>
        public static void ExportAllCaptures(List<AnnotationMarkup> pMarkups, CaptureDelegates.PresentSaveFolderFunction pSaveFolderFunction)
        {
            Mirilix.Core.Utilities.SaveDialogResult oResult = pSaveFolderFunction(CoreLocBind.Strings.StrExportAll);
            if (!oResult.OK || string.IsNullOrEmpty(oResult.FileName))
            {
                return;
            }

            try
            {
                foreach (AnnotationMarkup oMarkup in pMarkups.Where(m => m != null))
                {
                    foreach (FileAttachment oAttachment in oMarkup.Attachments)
                    {
                        string sExtension = Path.GetExtension(oAttachment.FileName);
                        if (!CaptureViewerViewModel.SUPPORTED_EXTENSIONS.Contains(sExtension.ToLowerInvariant()))
                        {
                            continue;
                        }

                        string sBaseName = Path.GetFileNameWithoutExtension(oAttachment.FileNameValidated);
                        string sTarget = Path.Combine(oResult.FileName, sBaseName + sExtension);
                        int iAdjust = 1;
                        while (File.Exists(sTarget))
                        {
                            sTarget = Path.Combine(oResult.FileName, sBaseName + " " + (iAdjust++) + sExtension);
                        }

                        oAttachment.ExtractFileTo(sTarget);
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// A scaled-down copy of the image in the temp folder (same file name), or null when the file is
        /// kept as it is: no image, narrow enough, Original resolution, or a pixel format that scaling
        /// would change.
        /// </summary>
        private static string ScaleImageForCapture(string pFilePath, APreferences.CameraToolResolutionEnu pResolution)
        {
            if (pResolution == APreferences.CameraToolResolutionEnu.Original ||
                !RESIZABLE_EXTENSIONS.Contains(Path.GetExtension(pFilePath).ToLowerInvariant()))
            {
                return null;
            }

            int nMaxWidth = 320;
            switch (pResolution)
            {
                case APreferences.CameraToolResolutionEnu.Medium:
                    nMaxWidth = 640;
                    break;
                case APreferences.CameraToolResolutionEnu.High:
                    nMaxWidth = 1280;
                    break;
            }

            try
            {
                using (Image oImage = Image.FromFile(pFilePath))
                {
                    switch (oImage.PixelFormat)
                    {
                        case PixelFormat.Undefined:
                        case PixelFormat.Indexed:
                        case PixelFormat.Format1bppIndexed:
                        case PixelFormat.Format4bppIndexed:
                        case PixelFormat.Format8bppIndexed:
                        case PixelFormat.Format16bppArgb1555:
                        case PixelFormat.Format16bppGrayScale:
                            return null;
                    }

                    if (oImage.Width <= nMaxWidth)
                    {
                        return null;
                    }

                    int nHeight = (int)(oImage.Height * ((float)nMaxWidth / oImage.Width));
                    string sFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(sFolder);
                    string sScaledPath = Path.Combine(sFolder, Path.GetFileName(pFilePath));
                    using (Bitmap oScaled = new Bitmap(nMaxWidth, Math.Max(1, nHeight), oImage.PixelFormat))
                    {
                        using (System.Drawing.Graphics oGraphics = System.Drawing.Graphics.FromImage(oScaled))
                        {
                            oGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            oGraphics.DrawImage(oImage, 0, 0, nMaxWidth, Math.Max(1, nHeight));
                        }
                        oScaled.Save(sScaledPath, oImage.RawFormat);
                    }
                    return sScaledPath;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return null;
            }
        }

        private static void DeleteScaledCopy(string pScaledPath)
        {
            try
            {
                File.Delete(pScaledPath);
                Directory.Delete(Path.GetDirectoryName(pScaledPath));
            }
            catch (IOException)
            {
            }
        }
    }
}
