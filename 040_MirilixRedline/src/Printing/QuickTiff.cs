/*
 * Exports every page of a document into one multi-frame TIFF file, either as fully rendered pages
 * or as annotations only on a transparent background. ShowDialog asks for the target path and
 * deletes any existing file there. It then switches optional content to its print override and
 * shows a progress dialog whose process callback is ProgressProcess; afterwards it restores the
 * override and detaches the page progress handlers. ProgressProcess renders each page into a
 * bitmap at the configured DPI, saves the first as the file's first frame, appends the rest and
 * stores any failure message in msException for ShowDialog to report. ProgressCancel sets
 * mbAborted, which stops the page loop and makes ProgressProcess delete the partial file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using Mirilix.Redline.Dialogs;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Annotations.Markup.Line;
using DradeZa.Annotations.SplineAnnots;
using DradeZa.Annotations.TextMarkupAnnot;
using DradeZa.Licensing;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Shading;
using DradeZa.Security;
using Mirilix.Redline.Support;
using Mirilix.Redline.Processing;
using Mirilix.Redline.Scripting;
using DradeZa.Util;

namespace Mirilix.Redline.Printing
{
  public class QuickTiff
  {
    #region variables
    //==================================================================================================================
    private Redline mRedline;
    private DradeZa.Document mDoc;
    /// <summary>
    /// True draws whole pages at 24-bit colour depth; false draws only the annotations onto a
    /// cleared transparent bitmap saved at 32-bit depth.
    /// </summary>
    private bool mbRenderPages;
    /// <summary>
    /// Export folder, read from PreferenceKeg.TiffDir before the save dialog and written back only
    /// when ShowDialog runs to its end.
    /// </summary>
    private String msPath;
    private String msFile;
    /// <summary>
    /// Bitmap size is the page size in points divided by 72 and multiplied by this value, so a 720
    /// x 1440 point page at 120 DPI becomes 1200 x 2400 pixels.
    /// </summary>
    private int miDPI;
    /// <summary>
    /// Lets the error dialog be shown through mRedline.Invoke when the caller is not on the Redline
    /// window's thread.
    /// </summary>
    private delegate DialogResult ShowDialogHandler(IWin32Window pOwner);
    private DialogProgress moDialogProgress;
    /// <summary>
    /// Static tag passed to Page.Draw and DrawAnnotations; the progress handlers react only to
    /// events whose pg argument equals it, so progress from other drawing is ignored.
    /// </summary>
    private static readonly int id = DradeZa.UniqueID.Get();
    /// <summary>
    /// Null unless ProgressProcess caught an exception; ShowDialog reads it once the progress
    /// dialog has closed.
    /// </summary>
    private String msException;
    /// <summary>
    /// Share of the progress bar per page, 1 / page count; four pages give 0.25 each.
    /// </summary>
    private float mfProgInc;
    /// <summary>
    /// Zero-based index of the page being exported, serving both as the loop counter and as the
    /// base of every progress fraction.
    /// </summary>
    private int miPrevPage;
    /// <summary>
    /// Set by ProgressCancel and checked once a page has finished drawing, not during the draw.
    /// </summary>
    private bool mbAborted;
    //==================================================================================================================
    #endregion variables

    #region constructor
    /// -----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// 
    /// </summary>
    /// <param name="pRedline"></param>
    /// <param name="pDoc"></param>
    /// <param name="pRenderPages"></param>
    /// -----------------------------------------------------------------------------------------------------------------
    public QuickTiff(Redline pRedline, DradeZa.Document pDoc, bool pRenderPages)
    {
      this.mRedline = pRedline;
      this.mDoc = pDoc;
      this.mbRenderPages = pRenderPages;

      this.msPath = null;
      this.msFile = null;
      this.miDPI = 120;

      this.moDialogProgress = null;
      this.mfProgInc = 0;
      this.miPrevPage = 0;
      mbAborted = false;
    }
    #endregion constructor

    #region Export To Image for print
    /// -----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// ShowDialog
    /// </summary>
    /// <param name="owner"></param>
    /// -----------------------------------------------------------------------------------------------------------------
    public void ShowDialog(IWin32Window owner)
    {
      // Cleared so a cancel from an earlier run does not stop this export.
      mbAborted = false;

      //get save file path
      SaveFileDialog oDialog = new SaveFileDialog();
      oDialog.RestoreDirectory = true;
      oDialog.SupportMultiDottedExtensions = true;
      oDialog.Filter = "Tiff Files|*.tiff;*.tif|All Files|*.*";

      msPath = PreferenceKeg.TiffDir;

      if (msPath != null)
        oDialog.InitialDirectory = msPath;

      // Proposes the document's own file name with a .tif extension, for example plan.pdf becomes
      // plan.tif.
      oDialog.FileName = Path.GetFileName(Path.ChangeExtension(mDoc.FileName, ".tif"));

      if (oDialog.ShowDialog(owner) != DialogResult.OK)
        return;

      msFile = oDialog.FileName;

      // The first frame is later written with Bitmap.Save to this path, so an existing file is
      // removed first; a locked file shows up here as an IOException and stops the export before
      // any rendering.
      if (File.Exists(msFile))
      {
        try
        {
          File.Delete(msFile);
        }
        catch (IOException)
        {
          DialogMessage oDialogMessage = new DialogMessage(mRedline, DialogMessage.DialogMessageEnum.Err);
          oDialogMessage.Statement = String.Format(Properties.Resources.dlgMessageUnableToWriteToFile, Path.GetFileName(msFile));
          oDialogMessage.ShowDialog(mRedline);
          return;
        }
      }

      msPath = Path.GetDirectoryName(msFile);
      miDPI = PreferenceKeg.TiffDPI;

      moDialogProgress = new DialogProgress();
      moDialogProgress.Abortable = false;
      moDialogProgress.OnProgressProcess += new DialogProgress.ProgressProcess(ProgressProcess);
      moDialogProgress.OnProgressCancel += new DialogProgress.ProgressProcess(ProgressCancel);
      moDialogProgress.OnProgressClose += new DialogProgress.ProgressProcess(ProgressClosed);
      moDialogProgress.Text = Properties.Resources.DlgTitleExportingPages;
      // These document-wide progress events drive the bar while pages load and draw; they are
      // detached again once the progress dialog returns.
      mDoc.Documents.OnProgressDraw += new DradeZa.Documents.ProgressPageHandler(OnProgressDraw);
      mDoc.Documents.OnProgressLoad += new DradeZa.Documents.ProgressPageHandler(OnProgressLoad);

      DradeZa.OptionalContent.OCProperties ocpslast = null;
      DradeZa.OptionalContent.OCOverrideEnum ocsvlast = DradeZa.OptionalContent.OCOverrideEnum.UseDocument;

      try
      {
        // With optional content present, the override is forced to Print for rendering and the
        // saved value is put back in the finally block.
        ocpslast = mDoc.DocCatalog.OCProperties;
        if (ocpslast != null)
        {
          ocsvlast = ocpslast.Override;
          ocpslast.Override = DradeZa.OptionalContent.OCOverrideEnum.Print;
        }

        msException = null;

        // Blocks until the dialog closes; ProgressProcess closes it when it ends, and
        // ProgressCancel closes it on cancel.
        moDialogProgress.ShowDialog(owner);

        if (!String.IsNullOrEmpty(msException))
        {
          DialogMessage oDialogMessage = new DialogMessage(mRedline, DialogMessage.DialogMessageEnum.Err, 
            Properties.Resources.dlgMessageErroWhileExportingPagesTiff + "\r\n\r\n" + msException);
          if (mRedline.InvokeRequired)
            mRedline.Invoke(new ShowDialogHandler(oDialogMessage.ShowDialog), mRedline);
          else
            oDialogMessage.ShowDialog(mRedline);
        }
      }
      finally
      {
        if (ocpslast != null)
        {
          ocpslast.Override = ocsvlast;
        }
      }

      // Removing with a new delegate instance works because delegates with the same target and
      // method compare equal.
      mDoc.Documents.OnProgressLoad -= new DradeZa.Documents.ProgressPageHandler(OnProgressLoad);
      mDoc.Documents.OnProgressDraw -= new DradeZa.Documents.ProgressPageHandler(OnProgressDraw);
      PreferenceKeg.TiffDir = msPath;
    }
    #endregion Export To Image for print

    #region Progress Bar Functions
    //----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Progress Event 
    /// </summary>
    /// <param name="p"></param>
    /// <param name="pct"></param>
    /// <param name="pg"></param>
    /// -----------------------------------------------------------------------------------------------------------------
    private void OnProgressLoad(DradeZa.Page p, float pct, int pg)
    {
      // Loading is counted as the first 30% of a page's share (if pct runs from 0 to 1): with 4
      // pages, page index 1 at pct 0.5 gives (1 + 0.15) * 0.25 = 0.2875.
      if (pg == id && moDialogProgress != null && moDialogProgress.IsHandleCreated)
      {
        if (moDialogProgress.InvokeRequired)
          moDialogProgress.Invoke(new DradeZa.Documents.ProgressPageHandler(OnProgressLoad), new object[] { p, pct, pg });
        else
          moDialogProgress.Progress = (miPrevPage + pct * 0.3f) * mfProgInc;
      }
    }
    //----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// 
    /// </summary>
    /// <param name="p"></param>
    /// <param name="pct"></param>
    /// <param name="pg"></param>
    /// -----------------------------------------------------------------------------------------------------------------
    private void OnProgressDraw(DradeZa.Page p, float pct, int pg)
    {
      // Drawing fills the remaining 70% of the page's share: with 4 pages, page index 1 at pct 0.5
      // gives (1 + 0.3 + 0.35) * 0.25 = 0.4125.
      if (pg == id && moDialogProgress != null && moDialogProgress.IsHandleCreated)
      {
        if (moDialogProgress.InvokeRequired)
          moDialogProgress.Invoke(new DradeZa.Documents.ProgressPageHandler(OnProgressDraw), new object[] { p, pct, pg});
        else
          moDialogProgress.Progress = (miPrevPage + 0.3f + pct * 0.7f) * mfProgInc;
      }
    }
    #endregion Progress Bar Functions

    #region Worker Thread
    //================================================================================================================
    //
    //      Worker Thead
    //
    //================================================================================================================

    /// -----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// 
    /// </summary>
    /// -----------------------------------------------------------------------------------------------------------------
    private void ProgressProcess()
    {
      int pageCount = mDoc.DocCatalog.Pages.Count;

      // Float division does not throw, so an empty document gives infinity here and the page loop
      // never runs.
      mfProgInc = 1f / pageCount;
      moDialogProgress.Progress = 0;
      moDialogProgress.Message = Properties.Resources.dlgMessageInitializingExport;

      Bitmap global = null;

      try
      {
        // Every page is passed to PriorityLockEnter before rendering; the matching
        // PriorityLockExit(1) is in the finally block so the lock is released on errors too.
        List<Page> pLockList = new List<Page>();

        Pages oPageList = mDoc.DocCatalog.Pages;
        for (int i = 0; i < pageCount; i++)
        {
          pLockList.Add(oPageList[i]); 
        }
        mDoc.PriorityLockEnter(1, pLockList, true);

        ImageCodecInfo info = null;

        // Picks the TIFF encoder by MIME type; info stays null if none is installed.
        foreach (ImageCodecInfo p in ImageCodecInfo.GetImageEncoders())
        {
          if (p.MimeType == "image/tiff")
          {
            info = p;
            break;
          }
        }

        System.Drawing.Imaging.Encoder enc = System.Drawing.Imaging.Encoder.SaveFlag;

        // Slot 0 holds the colour depth and slot x holds the save flag, which goes from MultiFrame
        // for the first Save to FrameDimensionPage for each added frame and Flush to close the
        // file.
        EncoderParameters ep = null;
        int x = 1;
        if (mbRenderPages)
        {
          //full color page
          ep = new EncoderParameters(2);
          ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.ColorDepth, 24L);
          ep.Param[x] = new EncoderParameter(enc, (long)EncoderValue.MultiFrame);
        }
        else
        {
          //transparent
          ep = new EncoderParameters(2);
          ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.ColorDepth, 32L);
          ep.Param[x] = new EncoderParameter(enc, (long)EncoderValue.MultiFrame);
        }

        // Counts frames written; it advances together with miPrevPage, so it decides first frame
        // versus appended frame and detects the last page.
        int p2 = 0;

        miPrevPage = 0;
        while (miPrevPage < pageCount)
        {
          StringBuilder oLabelText = new StringBuilder();
          oLabelText.Append(Properties.Resources.dlgMessageGenericPgNumOf);
          oLabelText.Append(' ');
          oLabelText.Append(miPrevPage + 1);
          oLabelText.Append(' ');
          oLabelText.Append(Properties.Resources.WordOf);
          oLabelText.Append(' ');
          oLabelText.Append(pageCount);
          moDialogProgress.Message = oLabelText.ToString();

          //draw the page
          Page p = mDoc.DocCatalog.Pages[miPrevPage];

          try
          {
            Bitmap bmp = null;
            try
            {
              // The Bitmap constructor throws ArgumentException for sizes GDI+ cannot allocate; it
              // is turned into an exception carrying a user-readable message for the outer
              // handler.
              bmp = new Bitmap((int)(p.Width / 72 * miDPI), (int)(p.Height / 72 * miDPI), PixelFormat.Format32bppArgb);
            }
            catch (ArgumentException)
            {
              throw new Exception(Properties.Resources.dlgMessagePageTooLargeToExport);
            }

            bmp.SetResolution(miDPI, miDPI);

            APDFGraphics oGraphics = APDFGraphics.FromImage(bmp);

            // Scales drawing from points to pixels, for example 120 / 72 = about 1.67 pixels per
            // point.
            oGraphics.ScaleTransform(miDPI / 72.0f, miDPI / 72.0f);

            moDialogProgress.Progress = miPrevPage * mfProgInc;

            // Static flag raised only while this page is drawn and always lowered again in the
            // finally block.
            Annotation.FORCE_NODIMMING = true;

            if (mbRenderPages)
              p.Draw(oGraphics, id);
            else
            {
              // Clearing to transparent leaves only the annotation pixels opaque in the frame.
              oGraphics.Clear(Color.Transparent);
              p.DrawAnnotations(oGraphics, RectangleF.Empty, id);
            }

            // On abort only the first-frame bitmap is disposed before the loop ends; the file
            // itself is deleted after the loop.
            if (mbAborted)
            {
              if (global != null)
                global.Dispose();

              break;
            }

            oGraphics.Dispose();

            // The first page's bitmap becomes the multi-frame container and creates the file;
            // later pages are appended to it and disposed, so it must live until the Flush.
            if (p2 == 0)
            {
              global = bmp;
              global.Save(msFile, info, ep);
            }
            else
            {
              ep.Param[x] = new EncoderParameter(enc, (long)EncoderValue.FrameDimensionPage);
              global.SaveAdd(bmp, ep);
              bmp.Dispose();
            }

            moDialogProgress.Progress = (miPrevPage + 1) * mfProgInc;
          }
          finally
          {
            // Runs even when drawing fails, so the dimming flag never stays set and the page is
            // unloaded after each use.
            Annotation.FORCE_NODIMMING = false;
            p.UnloadPage();
          }

          // After the last page, the Flush call closes the multi-frame file and the container
          // bitmap is released.
          if (p2 == mDoc.DocCatalog.Pages.Count - 1)
          {
            ep.Param[x] = new EncoderParameter(enc, (long)EncoderValue.Flush);
            global.SaveAdd(ep);
            global.Dispose();
            global = null;
          }

          p2++;
          miPrevPage++;
        }

        moDialogProgress.Message = Properties.Resources.dlgMessageCompletingProcess;

        // A finished export is opened with the shell's default program for the file; an aborted
        // one is removed.
        if (File.Exists(msFile))
        {
          if (!mbAborted)
          {
            ProcessStartInfo p = new ProcessStartInfo(msFile);
            Process.Start(p);
          }
          else
          {
            File.Delete(msFile);
          }
        }
      }
      catch (Exception exp)
      {
        // The message is kept for ShowDialog; if a container bitmap is still open, the file was
        // created but never flushed, so it is closed and deletion is attempted, ignoring IO and
        // access errors.
        PDFUtil.Report.Err(exp);
        msException = exp.Message;
        // A multi-frame save that did not complete is closed and its partial file removed.
        if (global != null)
        {
          global.Dispose();
          try
          {
            File.Delete(msFile);
          }
          catch (IOException) { }
          catch (UnauthorizedAccessException) { }
        }
      }
      finally
      {
        mDoc.PriorityLockExit(1);
      }

      // Closing the progress dialog on its own thread lets moDialogProgress.ShowDialog in
      // ShowDialog return.
      if (moDialogProgress.InvokeRequired)
        moDialogProgress.Invoke(new MethodInvoker(moDialogProgress.Close));
      else
        moDialogProgress.Close();
    }
    //==================================================================================================================
    #endregion Worker Thread

    #region Abort and Cleanup
    //==================================================================================-==============================
    /// -----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// We exported, but then aborted
    /// so we have to remove the file
    /// and close the handle
    /// </summary>
    /// -----------------------------------------------------------------------------------------------------------------
    private void ProgressCancel()
    {
      // The flag makes the page loop stop after the current draw, and AbortDrawing(true) is called
      // on every page before the progress dialog is closed.
      mbAborted = true;

      Pages pages = mDoc.DocCatalog.Pages;

      foreach (Page p in pages)
      {
        p.AbortDrawing(true);
      }

      moDialogProgress.Close();
    }
    //--------------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// 
    /// </summary>
    /// -----------------------------------------------------------------------------------------------------------------
    private void ProgressClosed()
    {

    }
    //==================================================================================================================
    #endregion Abort and Cleanup   
  }
}
