/*
 * Exports a document's pages, or a chosen subset, as raster images: one multi-page TIFF, or one
 * BMP, PNG, GIF or JPEG file per page, at the DPI, colorspace and file naming read from
 * PreferenceKeg. Convert reads those settings, sets the optional content override to AllOff and
 * shows a progress dialog whose process callback, DoProcess, renders each page through GetImage
 * and writes it with a GDI+ encoder. Closing the dialog ends Convert, which then restores the
 * override and shows any stored error. Page load and draw events move the progress bar, but only
 * events tagged with this class's thread ID. DoCancel sets a flag that the loops check between
 * steps, and DoProcess then deletes the files it wrote.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security;
using System.Text;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using DradeZa.X509;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Properties;
using Encoder = System.Drawing.Imaging.Encoder;

namespace Mirilix.Redline.Printing
{
    public class QuickImage
    {
        /// <summary>
        /// ID passed to every Draw call made here; the progress handlers ignore events carrying any
        /// other ID, so other drawing in the program does not move this dialog's bar.
        /// </summary>
        private static readonly int SINGLE_THREAD = UniqueID.Get();

        private Redline       mRedline;
        private Document      mDoc;
        /// <summary>
        /// Zero-based indexes into the document's pages, in output order.
        /// </summary>
        private List<int>     mSelectedPages;
        /// <summary>
        /// True renders whole pages; false draws only the annotations on a cleared background.
        /// </summary>
        private bool          mRenderPages;
        private string        mDir;
        private string        mFullpath;
        private int           mResolution;
        private PreferenceKeg.ImageColorspace mColorspace;
        private string        mPageNumbering;

        private int           mMonochromeTiffCompression;
        private bool          mOpenInViewer;

        private DialogProgress mDlgProg;
        private string        mErrorMsg;
        /// <summary>
        /// Share of the progress bar per page, 1 divided by the number of selected pages.
        /// </summary>
        private float         mProgInc;
        /// <summary>
        /// Position within mSelectedPages of the page being worked on, not a page index; progress,
        /// messages and file names all read it.
        /// </summary>
        private int           mDocPageCounter;

        private int           mPageCount;
        /// <summary>
        /// Written by DoCancel and polled by the export loops, hence volatile.
        /// </summary>
        private volatile bool mCancel;

        public QuickImage(Redline pRedline, Document pDoc, List<int> pSelectedPages, bool pRenderPages)
        {
            mRedline       = pRedline;
            mDoc           = pDoc;
            mSelectedPages = pSelectedPages;
            mRenderPages   = pRenderPages;
            mDir           = null;
            mFullpath      = null;
            mResolution    = 120;
            mColorspace    = DradeZa.PreferenceKeg.ImageColorspace.NativeImages;

            mDlgProg                   = null; 
            mMonochromeTiffCompression = 0;
            mOpenInViewer              = false;
            mProgInc                   = 0;
            mDocPageCounter            = 0;
            mCancel                    = false;
            mPageNumbering             = "";

            // A null selection means every page, so the list is filled with 0 to count - 1.
            if (mSelectedPages == null)
            {
                mPageCount = mDoc.DocCatalog.Pages.Count;
                mSelectedPages = new List<int>(mPageCount);

                for (int i = 0; i < mPageCount; i++)
                    mSelectedPages.Add(i);
            }
        }

        public void Convert(string pFilename)
        {
            mCancel = false;
            mDir = DradeZa.PreferenceKeg.TiffDir;
            mFullpath = pFilename;
            // An existing file is deleted first; if that fails with an IOException the user is
            // told and nothing is exported.
            if (File.Exists(mFullpath))
            {
                try { File.Delete(mFullpath); }
                catch (IOException)
                {
                    DialogMessage dlg = new DialogMessage(mRedline, DialogMessage.DialogMessageEnum.Err);
                    dlg.Statement = string.Format(Resources.FailedToOverwriteFile, System.IO.Path.GetFileName(mFullpath));
                    dlg.ShowDialog(mRedline);
                    return;
                }
            }

            // The folder of the chosen file replaces the stored one and is written back to
            // PreferenceKeg.TiffDir at the end.
            mDir = Path.GetDirectoryName(mFullpath);
            mResolution = DradeZa.PreferenceKeg.ExportImageDPI;
            // A DPI of zero or less falls back to 120, the constructor's default.
            if (mResolution <= 0)
                mResolution = 120;

            mPageNumbering = DradeZa.PreferenceKeg.ExportImagePageNumbering;

            mColorspace        = DradeZa.PreferenceKeg.ExportImageColorspace;
            mMonochromeTiffCompression = DradeZa.PreferenceKeg.ExportImageMonochromeTiffCompression;
            mOpenInViewer              = DradeZa.PreferenceKeg.ExportImageOpenInViewer;

            mDlgProg = new DialogProgress();
            mDlgProg.Abortable = false;
            mDlgProg.OnProgressProcess += this.DoProcess;
            mDlgProg.OnProgressCancel += this.DoCancel;
            mDlgProg.OnProgressClose += this.DoClose;
            mDlgProg.Text = Resources.PDFtoImages;

            // Subscribed only for this export and removed after the dialog closes.
            mDoc.Documents.OnProgressDraw += this.DrawEventHandler;
            mDoc.Documents.OnProgressLoad += this.LoadEventHandler;

            OCProperties oc = null;
            OCOverrideEnum priorOverride = OCOverrideEnum.UseOCGState;
            try
            {
                oc = mDoc.DocCatalog.OCProperties;
                if (oc != null)
                {
                    priorOverride = oc.Override;
                    // The prior override is saved and restored in the finally block, even if the
                    // export throws.
                    oc.Override = OCOverrideEnum.AllOff;
                }

                mErrorMsg = null;
                // Blocks until DoProcess or DoCancel closes the dialog; DoProcess leaves any
                // failure text in mErrorMsg instead of throwing.
                this.mDlgProg.ShowDialog(mRedline);

                if (!string.IsNullOrEmpty(mErrorMsg))
                {
                    DialogMessage dlgMsg = new DialogMessage(mRedline, DialogMessage.DialogMessageEnum.Err, Resources.FailedToConvertToImages + "\r\n\r\n" + mErrorMsg);
                    // Shown through Invoke on mRedline when called from another thread.
                    if (mRedline.InvokeRequired) { mRedline.Invoke(new ShowDialogHandler(dlgMsg.ShowDialog), mRedline); }
                    else                   { dlgMsg.ShowDialog(mRedline); }
                }
            }
            finally
            {
                if (oc != null)
                    oc.Override = priorOverride;
            }

            mDoc.Documents.OnProgressLoad -= this.LoadEventHandler;
            mDoc.Documents.OnProgressDraw -= this.DrawEventHandler;

            DradeZa.PreferenceKeg.TiffDir = mDir;
        }

        private delegate DialogResult ShowDialogHandler(IWin32Window pOwner);

        /// <summary>
        /// Covers the first 30 percent of a page's slice while it loads: with four pages (mProgInc
        /// 0.25), the second page (counter 1) at pPercent 0.5 gives (1 + 0.15) × 0.25 = 0.2875.
        /// </summary>
        private void LoadEventHandler(Page pPage, float pPercent, int pThreadId)
        {
            if (SINGLE_THREAD == pThreadId && mDlgProg != null && mDlgProg.IsHandleCreated)
            {
                // A call from another thread is re-posted to the dialog's thread, where the same
                // handler runs again and sets the bar.
                if (mDlgProg.InvokeRequired)
                {
                    mDlgProg.Invoke(new DradeZa.Documents.ProgressPageHandler(this.LoadEventHandler), pPage, pPercent, pThreadId);
                    return;
                }

                mDlgProg.Progress = (mDocPageCounter + (pPercent * 0.3f)) * mProgInc;
            }
        }

        private void DrawEventHandler(Page pPage, float pPercent, int pThreadId)
        {
            if (SINGLE_THREAD == pThreadId && mDlgProg != null && mDlgProg.IsHandleCreated)
            {
                if (mDlgProg.InvokeRequired)
                {
                    mDlgProg.Invoke(new DradeZa.Documents.ProgressPageHandler(this.DrawEventHandler), pPage, pPercent, pThreadId);
                    return;
                }

                // Drawing fills the remaining 70 percent of the slice: the same page at pPercent
                // 0.5 gives (1 + 0.3 + 0.35) × 0.25 = 0.4125.
                mDlgProg.Progress = (mDocPageCounter + 0.3f + (pPercent * 0.7f)) * mProgInc;
            }
        }

        /// <summary>
        /// Picks the format from the file extension, finds the GDI+ encoder and decides the bit
        /// depth. It then writes the pages, opens or deletes the results and closes the dialog.
        /// Errors are logged and kept in mErrorMsg for Convert to show.
        /// </summary>
        private unsafe void DoProcess()
        {
            mPageCount = mSelectedPages.Count;
            if (mPageCount == 0)
                return;

            mProgInc = 1.0f / mPageCount;

            // Any extension not listed below, including none, is saved as TIFF; mimeType here is
            // only the name shown in the progress message.
            SaveAsType saveAsType = SaveAsType.TIFF;
            string mimeType = "Tiff";
            switch (Path.GetExtension(mFullpath).ToLower())
            {
                case ".bmp": saveAsType = SaveAsType.BMP;  mimeType = "Bitmap"; break;
                case ".png": saveAsType = SaveAsType.PNG;  mimeType = "PNG";    break;
                case ".gif": saveAsType = SaveAsType.GIF;  mimeType = "GIF";    break;
                case ".tif": saveAsType = SaveAsType.TIFF; mimeType = "Tiff";   break;
                case ".tiff": saveAsType = SaveAsType.TIFF; mimeType = "Tiff";  break;
                case ".jpg":
                case ".jpe":
                case ".jpeg":
                case ".jfif": saveAsType = SaveAsType.JPEG; mimeType = "JPEG";  break;
            }

            this.mDlgProg.Progress = 0;
            this.mDlgProg.Message = string.Format(Resources.SavingPagesAs, mimeType);

            try
            {
                // The document lock is held for the whole export and released in the finally
                // block.
                mDoc.PriorityLockEnter(1f, true);           // Document.PriorityLock

                ImageCodecInfo codecInfo = null;
                string mimetype;
                // depth is the format's default bit depth (24 for BMP, GIF and JPEG, 32 for PNG
                // and TIFF); chans is the depth used for Monochrome, 8 for JPEG and 1 for the
                // others.
                int depth = 32;
                int chans = 1;

                switch (saveAsType)
                {
                case SaveAsType.BMP:  mimetype = "image/bmp";  depth = 24;                break;
                case SaveAsType.GIF:  mimetype = "image/gif";  depth = 24;                break;
                case SaveAsType.JPEG: mimetype = "image/jpeg"; depth = 24; chans = 8;     break;
                case SaveAsType.PNG:  mimetype = "image/png";                             break;
                case SaveAsType.TIFF:
                default:              mimetype = "image/tiff";                            break;
                }

                // The encoder is matched by exact MIME type among those GDI+ provides.
                foreach (ImageCodecInfo info in ImageCodecInfo.GetImageEncoders())
                {
                    if (info.MimeType == mimetype)
                    {
                        codecInfo = info;
                        break;
                    }
                }

                Encoder myEncoder = Encoder.SaveFlag;
                {
                    int colorDepth = 24;
                    // Color and NativeImages keep the format's depth when only annotations are
                    // drawn but use 24 for rendered pages; Grayscale and Indexed256 give 8 and
                    // Monochrome gives chans. An annotations-only PNG with NativeImages thus stays
                    // at 32 bits and keeps its transparent background, while a rendered page
                    // becomes 24.
                    switch (mColorspace)
                    {
                    case DradeZa.PreferenceKeg.ImageColorspace.Color: colorDepth = mRenderPages ? 24 : depth; break;
                    case DradeZa.PreferenceKeg.ImageColorspace.Grayscale:
                    case DradeZa.PreferenceKeg.ImageColorspace.Indexed256: colorDepth = 8; break;
                    case DradeZa.PreferenceKeg.ImageColorspace.Monochrome: colorDepth = chans; break;
                    case DradeZa.PreferenceKeg.ImageColorspace.NativeImages:
                    default: colorDepth = mRenderPages ? 24 : depth;
                        // Switching to Color here makes GetImage convert its 32-bit image to
                        // 24-bit RGB, matching the depth passed to the encoder.
                        if (colorDepth == 24)
                            mColorspace = DradeZa.PreferenceKeg.ImageColorspace.Color;
                        break;
                    }

                    ADrawImage image = null;
                    Bitmap bmp = null;
                    List<string> tmpFilenames = new List<string>();

                    if (saveAsType == SaveAsType.TIFF)
                    {
                        // 1-bit TIFF output needs an extra slot for compression; the save flag
                        // always goes in the last slot, at encoderParamIndex.
                        int numParms = (colorDepth == 1) ? 3 : 2;
                        EncoderParameters myEncoderParameters = new EncoderParameters(numParms);

                        int encoderParamIndex = 0;
                        myEncoderParameters.Param[encoderParamIndex++] = new EncoderParameter(Encoder.ColorDepth, (long)colorDepth);
                        if (colorDepth == 1)
                        {
                            // Preference 1 selects CCITT4, 2 selects CCITT3, and 0 or any other
                            // value selects LZW.
                            switch (this.mMonochromeTiffCompression)
                            {
                            case 0:
                            default: myEncoderParameters.Param[encoderParamIndex++] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionLZW); break;
                            case 1: myEncoderParameters.Param[encoderParamIndex++] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionCCITT4); break;
                            case 2: myEncoderParameters.Param[encoderParamIndex++] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionCCITT3); break;
                            }
                        }
                        // The TIFF is built as a GDI+ multi-frame file: the first page is saved
                        // with MultiFrame, each further page is added with FrameDimensionPage, and
                        // the file is finished with Flush. bmp must stay alive until the Flush, so
                        // the first page stays pinned throughout.
                        myEncoderParameters.Param[encoderParamIndex] = new EncoderParameter(myEncoder, (long)EncoderValue.MultiFrame);

                        image = this.GetImage(mDoc.DocCatalog.Pages[mSelectedPages[0]], saveAsType);
                        // fixed pins the locked pixel buffer so the Bitmap built from its address
                        // stays valid while it is used.
                        fixed (byte* buf = image.LockBits())
                        {
                            bmp = image.GetBitmap(new IntPtr(buf));
                            // Sets the DPI written to the file.
                            bmp.SetResolution(mResolution, mResolution);

                            bmp.Save(mFullpath, codecInfo, myEncoderParameters);
                            mDocPageCounter = 1;
                            while (mDocPageCounter < mPageCount)
                            {
                                // Cancel is checked before and after rendering each page; a page
                                // rendered after a cancel is not appended.
                                if (mCancel)
                                    break;

                                ADrawImage image2 = this.GetImage(mDoc.DocCatalog.Pages[mSelectedPages[mDocPageCounter]], saveAsType);
                                fixed (byte* buf2 = image2.LockBits())
                                {
                                    Bitmap bmp2 = image2.GetBitmap(new IntPtr(buf2));
                                    bmp2.SetResolution(mResolution, mResolution);

                                    if (!mCancel)
                                    {
                                        myEncoderParameters.Param[encoderParamIndex] = new EncoderParameter(myEncoder, (long)EncoderValue.FrameDimensionPage);
                                        bmp.SaveAdd(bmp2, myEncoderParameters);
                                    }
                                    bmp2.Dispose();
                                }

                                image2.UnlockBits();
                                image2.Dispose();
                                image2 = null;
                                if (mCancel)
                                    break;
                                // The counter advances only after a page is handled, so progress
                                // and messages refer to the page in hand.
                                ++mDocPageCounter;
                            }

                            myEncoderParameters.Param[encoderParamIndex] = new EncoderParameter(myEncoder, (long)EncoderValue.Flush);
                            bmp.SaveAdd(myEncoderParameters);

                            bmp.Dispose();
                            // Recorded so the TIFF can be opened or, after a cancel, deleted
                            // below.
                            tmpFilenames.Add(mFullpath);
                        }

                        image.UnlockBits();
                        image.Dispose();
                    }
                    else
                    {
                        EncoderParameters myEncoderParameters = new EncoderParameters(1);
                        myEncoderParameters.Param[0] = new EncoderParameter(Encoder.ColorDepth, (long)colorDepth);

                        // Other formats write one file per page, each named by
                        // GetPageNumberingFilename from the current counter.
                        mDocPageCounter = 0;
                        while (mDocPageCounter < mPageCount)
                        {
                            image = this.GetImage(mDoc.DocCatalog.Pages[mSelectedPages[mDocPageCounter]], saveAsType);
                            fixed (byte* buf = image.LockBits())
                            {
                                // A cancel skips saving this page, and its bits are still
                                // unlocked below.
                                if (!mCancel)
                                {
                                    bmp = image.GetBitmap(new IntPtr(buf));
                                    bmp.SetResolution(mResolution, mResolution);

                                    string filename = GetPageNumberingFilename();
                                    bmp.Save(filename, codecInfo, myEncoderParameters);
                                    bmp.Dispose();
                                    tmpFilenames.Add(filename);
                                }
                            }

                            image.UnlockBits();
                            image.Dispose();

                            if (mCancel)
                                break;

                            ++mDocPageCounter;
                        }
                    }

                    mDlgProg.Message = Resources.Rendering;

                    bool doOpen = false;
                    // After a normal run, the first existing file is opened in the default shell
                    // viewer if the preference asks for it, and no other file is opened; after a
                    // cancel, every file written is deleted.
                    foreach (string filename in tmpFilenames)
                    {
                        if (File.Exists(filename))
                        {
                            if (!mCancel)
                            {
                                if (mOpenInViewer && !doOpen)
                                {
                                    doOpen = true;
                                    ProcessStartInfo startInfo = new ProcessStartInfo(filename);
                                    Process.Start(startInfo);
                                }
                            }
                            else
                            {
                                File.Delete(filename);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                mErrorMsg = ex.Message;
            }
            finally { mDoc.PriorityLockExit(1f); }

            // Closing the dialog ends ShowDialog in Convert; Invoke is used when this runs off the
            // dialog's thread.
            if (this.mDlgProg.InvokeRequired) { this.mDlgProg.Invoke(new MethodInvoker(this.mDlgProg.Close)); }
            else                              { this.mDlgProg.Close(); }
        }

        /// <summary>
        /// The flag is polled by DoProcess, AbortDrawing(true) is called on every page of the
        /// document, not just the selected ones, and the dialog is closed.
        /// </summary>
        private void DoCancel()
        {
            mCancel = true;
            Pages pgs = mDoc.DocCatalog.Pages;
            foreach (Page page in pgs)
                page.AbortDrawing(true);

            this.mDlgProg.Close();
        }

        private void DoClose()
        {
        }

        /// <summary>
        /// Return the appropriate filename, formatted by the PageNumbering
        /// </summary>
        private string GetPageNumberingFilename()
        {
            // A single-page export writes to the exact path chosen.
            if (mPageCount == 1)
                return mFullpath;

            StringBuilder stb = new StringBuilder();
            StringBuilder stb_params = new StringBuilder();
            string num = mPageNumbering;

            // The digits in the numbering pattern, taken together, are both the start number and a
            // zero-padded template; if there are none, or they do not parse as an int, the start
            // is 1.
            foreach (char c in num)
            {
                if (Char.IsDigit(c))
                    stb_params.Append(c);
            }

            string numStr = stb_params.ToString();
            int numParams;
            if (!Int32.TryParse(numStr, out numParams))
                numParams = 1;

            // The number written is the page index plus the start number.
            string reststr = (mSelectedPages[mDocPageCounter] + numParams).ToString();

            stb.Length = 0;
            stb = new StringBuilder();
            stb.Append(Path.Combine(Path.GetDirectoryName(mFullpath), Path.GetFileNameWithoutExtension(mFullpath)));

            // With no digits, the pattern is appended as text followed by the zero-based page
            // index with no offset: pattern -p and page index 3 give name-p3.
            if (numStr.Length == 0)
            {
                stb.Append(mPageNumbering);
                stb.Append(mSelectedPages[mDocPageCounter]);
            }
            else
            {
                // The number's digits replace the pattern's digits from the right, and unused
                // pattern digits stay as padding: pattern _001 and page index 4 give 5, written
                // _005. When the number is longer than the template, carryover puts its extra
                // leading digits before the first pattern digit: pattern _1 and page index 11 give
                // 12, written _12.
                int idx = numStr.Length - 1;
                bool carryover = idx < (reststr.Length - 1);
                foreach (char c in mPageNumbering)
                {
                    if (Char.IsDigit(c))
                    {
                        if (carryover)
                        {
                            carryover = false;
                            for (int j = reststr.Length - 1; j > idx; j--)
                                stb.Append(reststr[reststr.Length - 1 - j]);
                        }

                        if (idx >= reststr.Length)
                            stb.Append(c);
                        else
                            stb.Append(reststr[reststr.Length - 1 - idx]);

                        --idx;
                    }
                    else
                    {
                        stb.Append(c);
                    }
                }
            }

            // The extension of the chosen path is kept for every page file.
            stb.Append(Path.GetExtension(mFullpath));

            return stb.ToString();
        }
        /// <summary>
        /// Renders one page into a new 32-bit ARGB image sized from the page's size in points and
        /// the DPI, then converts it to the target colorspace. The caller owns the returned image
        /// and must unlock and dispose it; on failure it is released here and the error rethrown.
        /// </summary>
        private unsafe ADrawImage GetImage(Page pPage, SaveAsType pSaveType)
        {
            ADrawImage cImage = null;
            Bitmap bmp = null;
            APDFGraphics g = null;
            try
            {
                SetProgMsg();
                // Page sizes are in points, 72 per inch: a 612 by 792 page at 120 DPI gives 1020
                // by 1320 pixels.
                cImage = ADrawImage.CreateNew(null, (int)((pPage.Width / 72f) * mResolution), (int)(pPage.Height / 72f * mResolution), false, PixelFormat.Format32bppArgb, false);

                fixed (byte *buf = cImage.LockBits())
                {
                    bmp = cImage.GetBitmap(new IntPtr(buf));
                    bmp.SetResolution(mResolution, mResolution);

                    g = APDFGraphics.FromImage(bmp, APDFGraphicsType.Free);
                    // Scaling by DPI / 72 lets the page draw in points onto the pixel grid.
                    g.ScaleTransform(mResolution / 72.0f, mResolution / 72.0f);
                    mDlgProg.Progress = mDocPageCounter * mProgInc;

                    // The static no-dimming flag is set only while this page draws and is cleared
                    // in the finally block.
                    Annotation.FORCE_NODIMMING = true;
                    if (mRenderPages)
                        pPage.Draw(g, SINGLE_THREAD, 1.0f, 1.0f, true, false);
                    else
                    {
                        switch (pSaveType)
                        {
                        // PNG and TIFF start transparent, as those formats default to 32 bits
                        // here; the other formats start white.
                        case SaveAsType.PNG:
                        case SaveAsType.TIFF: g.Clear(Color.Transparent); break;
                        default: g.Clear(Color.White); break;
                        }

                        pPage.DrawAnnotations(g, RectangleF.Empty, SINGLE_THREAD, 0, 1.0f, 1.0f);
                    }

                    g.Dispose();
                    // Nulled after disposal so ReleaseImage in the catch blocks does not dispose
                    // them twice.
                    g = null;
                    bmp.Dispose();
                    bmp = null;
                }

                // Color becomes 24-bit RGB, Grayscale and Indexed256 both become grayscale,
                // Monochrome becomes monochrome, and NativeImages keeps the 32-bit image.
                switch (mColorspace)
                {
                case DradeZa.PreferenceKeg.ImageColorspace.Color:      cImage.ConvertPixelFormat(PixelFormat.Format24bppRgb); break;
                case DradeZa.PreferenceKeg.ImageColorspace.Indexed256: cImage.ConvertToGrayscale(); break;
                case DradeZa.PreferenceKeg.ImageColorspace.Grayscale:  cImage.ConvertToGrayscale(); break;
                case DradeZa.PreferenceKeg.ImageColorspace.Monochrome: cImage.ConvertToMonochrome(); break;
                }

                // The bar reaches the end of this page's slice once the page is rendered.
                mDlgProg.Progress = (mDocPageCounter + 1) * mProgInc;
            }
            catch (ArgumentException) { ReleaseImage(g, bmp, cImage); throw new Exception(Resources.FailedToCreateImg); }
            catch { ReleaseImage(g, bmp, cImage); throw; }
            finally
            {
                // Runs on success and failure alike, so the page is unloaded after each render.
                Annotation.FORCE_NODIMMING = false;
                pPage.UnloadPage();
            }

            return cImage;
        }

        /// <summary>
        /// Disposes whichever of the three objects were created; null ones are skipped.
        /// </summary>
        private static void ReleaseImage(APDFGraphics pG, Bitmap pBmp, ADrawImage pImage)
        {
            if (pG != null) pG.Dispose();
            if (pBmp != null) pBmp.Dispose();
            if (pImage != null) pImage.Dispose();
        }

        /// <summary>
        /// Builds the message from the one-based position in the selection and the number of
        /// selected pages: the third of ten pages shows 3 and 10 after the two resource texts.
        /// </summary>
        private void SetProgMsg()
        {
            StringBuilder stb = new StringBuilder();
            stb.Append(Resources.RenderingPage);
            stb.Append(' ');
            stb.Append(mDocPageCounter + 1);
            stb.Append(' ');
            stb.Append(Resources.TotalPages);
            stb.Append(' ');
            stb.Append(mPageCount);
            mDlgProg.Message = stb.ToString();
        }
    }
}
