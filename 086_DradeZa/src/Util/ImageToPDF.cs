/*
 * Builds a PDF document from a list of image files, with one image-style page for each image
 * frame. GetPDFDocument drives the work. For each file it opens the image into the shared bitmap
 * and stream fields through OpenImage, asks ImageFrameCount how many pages it holds, turns each
 * frame into a PDFBitmap through GetImage, inserts it as a page and then calls CloseImage.
 * GetImage reads the shared bitmap, so OpenImage must have succeeded first. Cancel sets a flag
 * that the loop checks after each progress report; when it is set, the document is closed and null
 * is returned.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

using Mirilix.Core.Utilities.Extensions;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.DrawImage;
using static DradeZa.PDFPages;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.Util
{
  public class ImageToPDF
  {
    /// <summary>
    /// The image that is open now. It is loaded from m_oBitmapStream and disposed by CloseImage
    /// before that stream is closed.
    /// </summary>
    private Bitmap m_oBitmap;
    /// <summary>
    /// Kept open while the bitmap is in use, because GDI+ requires the source stream of an image
    /// loaded with Image.FromStream to stay open for the lifetime of that image.
    /// </summary>
    private Stream m_oBitmapStream;
    /// <summary>
    /// A second format identifier. GetImage compares it with the raw format through Equals, so an
    /// image whose raw format carries this GUID is also typed as JPEG.
    /// </summary>
    private ImageFormat m_oOtherJPEG;
    /// <summary>
    /// Set by Cancel and read by GetPDFDocument after each progress report.
    /// </summary>
    private bool m_bCancel;

    public ImageToPDF()
    {
      m_oBitmap = null;
      m_oBitmapStream = null;
      m_bCancel = false;
      m_oOtherJPEG = new ImageFormat(new Guid("{B96B3CAE-0728-11D3-9D7B-0000F81EF32E}")); // This is the JPEG Image Format
    }

    public void Cancel()
    {
      m_bCancel = true;
    }

    #region Image To PDF
    /// <summary>
    /// Transforms the passed file names to a PDF Document.
    /// </summary>
    public Document GetPDFDocument(Documents pDocuments, bool pAllowDownsampling, bool pTrueColorAsJpeg, int pProgressID, params string[] pFileNames)
    {
      Document oDocument = null;
      try
      {
        // A null array returns before any document is created, so the caller has nothing to close.
        if (pFileNames == null) return null;

        // The share of total progress for one file; for example, 4 files give 0.25. An empty array
        // gives float infinity here without throwing, the loop never runs, and an empty document
        // is returned.
        float fOnePageInFiles = 1f / pFileNames.Length;

        float fHorzDPI;
        float fVertDPI;
        DradeZa.PDFTypes.ImageTypeEnum iImageType;
        
        oDocument = pDocuments.CreateNewDocument();

        #region Progress Bar

        float fProgress = 0;
        // 100/200 = 0.5. A single-frame file adds 0.5 twice, so fProgress counts finished files
        // and fProgress * fOnePageInFiles climbs from 0 toward 1. For example, with 4 files,
        // halfway through the first one it reports 0.5 * 0.25 = 0.125. Files that fail to open add
        // nothing.
        const float fOnePerc = 100.0f / 200f;

        #endregion

        if (oDocument != null)
        {
          int iPageNum = 0; // Which Page Number To Insert At

          pDocuments.DoProgressDoc(oDocument, 0, pProgressID); // 0% - Start
          if (m_bCancel)
          {
            pDocuments.Close(oDocument, false, false, false);
            return null;
          }

          // Every page insert happens inside this transaction. It is ended only on the success
          // path; cancel and error paths close the document without ending it.
          oDocument.TransactionStart("*");

          foreach (string sFileName in pFileNames)
          {
            // Files that are missing or fail to load are skipped, and the remaining files still
            // run.
            if (OpenImage(sFileName))
            {
              int iFrameCount = ImageFrameCount;

              if (iFrameCount == 1)
              {
                PDFBitmap oPDFBitmap;
                try
                {
                  oPDFBitmap = GetImage(0, pAllowDownsampling, pTrueColorAsJpeg, out iImageType, out fHorzDPI, out fVertDPI);
                }
                finally
                {
                  // Closed in finally so the file is released even if GetImage throws. This
                  // happens before the insert, so the page is built only from the returned
                  // PDFBitmap.
                  CloseImage();
                }

                #region Progress Bar

                fProgress += fOnePerc;
                pDocuments.DoProgressDoc(oDocument, (fProgress * fOnePageInFiles), pProgressID);

                #endregion

                if (m_bCancel)
                {
                  // The page was not inserted, so the frame bitmap is disposed here before
                  // leaving.
                  oPDFBitmap?.Dispose();
                  pDocuments.Close(oDocument, false, false, false);
                  return null;
                }

                if (oPDFBitmap != null)
                {
                  // Page size is pixels divided by DPI; for example, 2480 px at 300 DPI gives 8.27
                  // inches. When GetImage downsamples, it scales the DPI values by the same
                  // factor, so the page size does not change.
                  oDocument.DocCatalog.Pages.Insert(iPageNum++, oPDFBitmap.Width / fHorzDPI, oPDFBitmap.Height / fVertDPI, 1, Page.PageStyleEnum.Image, oPDFBitmap, iImageType);
                  oPDFBitmap.Dispose();
                }

                #region Progress Bar

                fProgress += fOnePerc;
                pDocuments.DoProgressDoc(oDocument, (fProgress * fOnePageInFiles), pProgressID);

                #endregion

                if (m_bCancel)
                {
                  pDocuments.Close(oDocument, false, false, false);
                  return null;
                }
              }
              else
              {
                try
                {
                  // Each frame reports two half steps. For example, 4 frames give 8 steps of 1/8,
                  // which add up to one whole file.
                  float fOnePerc2 = 1f / (2 * iFrameCount);

                  for (int i = 0; i < iFrameCount; i++)
                  {
                    // The using block disposes the frame bitmap after the insert, and also when
                    // the cancel check returns early.
                    using (PDFBitmap bmpPDF = GetImage(i, pAllowDownsampling, pTrueColorAsJpeg, out iImageType, out fHorzDPI, out fVertDPI))
                    {
                      #region Progress Bar

                      fProgress += fOnePerc2;
                      pDocuments.DoProgressDoc(oDocument, (fProgress * fOnePageInFiles), pProgressID);

                      #endregion

                      if (m_bCancel)
                      {
                        pDocuments.Close(oDocument, false, false, false);
                        return null;
                      }
                      if (bmpPDF != null)
                      {
                        oDocument.DocCatalog.Pages.Insert(iPageNum++, bmpPDF.Width / fHorzDPI, bmpPDF.Height / fVertDPI, 1, Page.PageStyleEnum.Image, bmpPDF, iImageType);
                      }
                    }

                    #region Progress Bar

                    fProgress += fOnePerc2;
                    pDocuments.DoProgressDoc(oDocument, (fProgress * fOnePageInFiles), pProgressID);

                    #endregion

                    if (m_bCancel)
                    {
                      pDocuments.Close(oDocument, false, false, false);
                      return null;
                    }
                  }
                }
                finally
                {
                  // All frames are read from the same open image, so it is closed only after the
                  // last frame or when an early return or exception leaves the loop.
                  CloseImage();
                }
              }
            }
          }

          oDocument.TransactionEnd();
          return oDocument;
        }
      }
      catch (Exception e)
      {
        // A document that was partly built is closed before the error is reported, and null is
        // returned.
        if (oDocument != null)
        {
          pDocuments.Close(oDocument, false, false, false);
        }
        PDFUtil.Report.Err(e);
      }

      return null;
    }
    #endregion

    #region Image Loader
    /// <summary>
    /// Returns false without reporting anything when the file does not exist. The image is read
    /// with embedded color management and image data validation both turned off.
    /// RotateBasedOnOrientation is applied before any frame is read. On success, the bitmap and
    /// stream stay in the fields until CloseImage.
    /// </summary>
    private bool OpenImage(string pFileName)
    {
      try
      {
        if (File.Exists(pFileName))
        {
          m_oBitmapStream = new FileStream(pFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
          m_oBitmap = System.Drawing.Image.FromStream(m_oBitmapStream, false, false) as Bitmap;
          m_oBitmap.RotateBasedOnOrientation();
          return true;
        }
      }
      catch (Exception e)
      {
        // Releases whatever part was opened before the failure, then reports the failure and
        // returns false.
        CloseImage();
        PDFUtil.Report.Err(e);
      }
      return false;
    }

    /// <summary>
    /// The number of frames along the page dimension, as in a multipage TIFF. Any exception from
    /// the query, as for a format that has no page dimension, counts as a single frame.
    /// </summary>
    private int ImageFrameCount
    {
      get
      {
        try
        {
          return m_oBitmap.GetFrameCount(FrameDimension.Page);
        }
        catch { };

        return 1;
      }
    }

    private void CloseImage()
    {
      if (m_oBitmap != null)
      {
        m_oBitmap.Dispose();
      }
      if (m_oBitmapStream != null)
      {
        m_oBitmapStream.Close();
      }
    }

    /// <summary>
    /// Selects the frame, sets pImageType from the raw format and the JPEG option, and returns the
    /// frame either unchanged or redrawn at a lower DPI and colour depth. The DPI values it returns
    /// always match the pixel size of the returned bitmap. It returns null only when redrawing
    /// fails and the unchanged fallback fails too.
    /// </summary>
    private PDFBitmap GetImage(int pFrameIndex, bool pAllowDownsampling, bool pTrueColorAsJpeg, out DradeZa.PDFTypes.ImageTypeEnum pImageType, out float pHorzDPI, out float pVertDPI)
    {
      pVertDPI = 0;
      pHorzDPI = 0;
      pImageType = DradeZa.PDFTypes.ImageTypeEnum.None;

      PDFBitmap bmpRet = null;

      m_oBitmap.SelectActiveFrame(FrameDimension.Page, pFrameIndex);
      ImageFormat imgfmt = m_oBitmap.RawFormat;

      if (imgfmt == ImageFormat.Jpeg || imgfmt.Equals(m_oOtherJPEG) )
      {
        pImageType = DradeZa.PDFTypes.ImageTypeEnum.JPEG;
      }
      else
      {
        pImageType = DradeZa.PDFTypes.ImageTypeEnum.Bitmap;
      }



      // this converts the image into jpeg internally
      if (pTrueColorAsJpeg)
      {
        // Only 32bpp ARGB and 24bpp RGB frames are retyped as JPEG; other formats keep the type
        // taken from the raw format.
        PixelFormat pixFmt = m_oBitmap.PixelFormat;
        if (pixFmt == PixelFormat.Format32bppArgb || pixFmt == PixelFormat.Format24bppRgb)
        {
          pImageType = DradeZa.PDFTypes.ImageTypeEnum.JPEG;
        }
      }

      pVertDPI = m_oBitmap.VerticalResolution;
      pHorzDPI = m_oBitmap.HorizontalResolution;

      // A preference of 0 or less means there is no fixed target DPI.
      var currentDPI = (float)APreferences.Keg.ImportImageDPI;
      var factory = PDFGraphicsFactoryGDI.Instance;

      // The original is kept when downsampling is off, or when the colourspace is automatic and
      // the image is already small enough. With no target, that means both DPIs are at most 300,
      // or the image is 1bpp. With a target, it means both DPIs are within it. For example, with
      // no target, a 600 DPI colour scan is redrawn, while a 600 DPI 1bpp scan is kept. A fixed
      // colourspace always forces the redraw path.
      if (!pAllowDownsampling || ((APreferences.Keg.ImportImageColorspace == APreferences.ImageColorspace.DetermineAutomatically) // Don't touch if allowed and ByOriginal
          && ((currentDPI <= 0 && ((pVertDPI <= 300 && pHorzDPI <= 300) || m_oBitmap.PixelFormat == PixelFormat.Format1bppIndexed)) ||
            (currentDPI > 0 && pHorzDPI <= currentDPI && pVertDPI <= currentDPI))))
      {
        bmpRet = m_oBitmap.ToPDFBitmap();
      }
      else
      {
        if (currentDPI <= 0)
        {
          // With no target set, images are redrawn at 300 DPI.
          currentDPI = 300;
        }

        var scale = 1f;

        int iWidth = m_oBitmap.Width;
        int iHeight = m_oBitmap.Height;

        // Scales only downward, by the larger axis DPI. For example, a 3000x2000 image at 600 DPI
        // with target 300 gives scale 0.5 and 1500x1000. If neither axis is above the target,
        // scale stays 1 and only the colourspace conversion applies.
        if (currentDPI < Math.Max(pHorzDPI, pVertDPI))
        {
          scale = currentDPI / Math.Max(pHorzDPI, pVertDPI);
        }
        iWidth = (int)Math.Round(iWidth * scale);
        iHeight = (int)Math.Round(iHeight * scale);

        // Scales the DPI values by the same factor: 1500/300 = 3000/600 = 5, so the page size is
        // unchanged.
        pHorzDPI *= scale;
        pVertDPI *= scale;

        PDFBitmap tempBitmap = null;
        try
        {
          // The frame is redrawn onto a white 32bpp ARGB canvas with nearest-neighbour sampling,
          // so transparent parts of the source come out over white.
          tempBitmap = new PDFBitmap(iWidth, iHeight, PDFPixelFormat.Format32bppArgb);
          tempBitmap.AsPDFGraphics(factory, pdfGraphics =>
          {
            pdfGraphics.Clear(Mirilix.Core.Graphics.BBColor.White);
            pdfGraphics.InterpolationMode = PDFInterpolationMode.NearestNeighbor;

            var oldImage = DrawImageTiny.FromBitmap(m_oBitmap, false);

            pdfGraphics.DrawImage(
              oldImage,
              new Mirilix.Core.Graphics.BBRectangleF(0,0,iWidth,iHeight),
              pSnapMode: PixelSnapMode.Grow);

            oldImage.Dispose();
          });

          // Any other colourspace value leaves the redrawn bitmap at 32bpp ARGB.
          switch (APreferences.Keg.ImportImageColorspace)
          {
            case APreferences.ImageColorspace.Color8bit:
              tempBitmap.ConvertTo8BitColor();
              break;
            case APreferences.ImageColorspace.Grayscale8bit:
              tempBitmap.ConvertToGrayscale();
              break;
            case APreferences.ImageColorspace.Monochrome:
              tempBitmap.ConvertToMonochrome();
              break;
          }

          bmpRet = tempBitmap;
        }
        catch (Exception e)
        {
          if (tempBitmap != null)
          {
            tempBitmap.Dispose();
          }
          // Restores the unscaled DPI values, because the fallback below returns the bitmap at its
          // original pixel size.
          pVertDPI = m_oBitmap.VerticalResolution;
          pHorzDPI = m_oBitmap.HorizontalResolution;
          // If the fallback also fails, its exception is swallowed and bmpRet stays null, so the
          // caller inserts no page. Only the first error is reported.
          try
          {
            bmpRet = m_oBitmap.ToPDFBitmap(); // Try this out first to see if it'll work now without downsampling.
          }
          catch { }
          PDFUtil.Report.Err(e);
        }
      }

      return bmpRet;
    }
    #endregion
  }
}
