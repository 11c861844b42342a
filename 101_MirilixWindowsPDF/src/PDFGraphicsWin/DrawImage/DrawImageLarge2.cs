/*
 * Renders one large raster image as horizontal stripes, each held by its own item that can be
 * saved to a temporary file and loaded back only while it is being drawn. The static constructor
 * picks a per-run file prefix and removes leftover stripe files from earlier runs. The constructor
 * splits the image height into stripes that share one unit-square coordinate space. Writers then
 * take stripes in order through BuildNextStripeLockBits and UnlockBitsByteArr. Drawing loads each
 * stripe, culls it against the target clip, draws it and releases it, while checking the attached
 * content for cancel and reporting progress after each stripe.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Util;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Windows.PDF.PDFGraphicsWin.Fonts;

using SharpDX.Direct2D1;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
  /// <summary>
  /// Most bitmap operations are forwarded to every stripe in turn, but a few (bitmap export,
  /// rectangle copy, checksum, masks) use only stripe 0 or need exactly one stripe.
  /// </summary>
  public class DrawImageLarge2 : ADrawImage
  {
    /// <summary>
    /// Common start of every stripe file path, set once by the static constructor: the temp folder
    /// plus a timestamp, to the second, of when the type was first used.
    /// </summary>
    static private string s_sTempFilePrefix = null;
    /// <summary>
    /// Counts constructed instances so that stripe files of different instances in the same run get
    /// distinct names.
    /// </summary>
    static private Int32 s_iInstanceCount = 0;

    /// <summary>
    /// One item per horizontal band; index 0 is the top band in the unit square, which also takes
    /// any leftover rows.
    /// </summary>
    private DrawImageLargeItem2[] m_aStripes;

    /// <summary>
    /// Index of the stripe currently being written through the lock/unlock calls; -1 until the
    /// first BuildNextStripeLockBits call.
    /// </summary>
    private Int32 m_iCurrentStripe;
    /// <summary>
    /// Optional drawing context used for cancel checks, progress updates and DrawLid; while it is
    /// null those steps are skipped.
    /// </summary>
    private PDFContent m_oPDFContent;

    /// <summary>
    /// Image transform built up by the TransformPoints overloads and combined with the target
    /// transform in every Draw and DrawTo path.
    /// </summary>
    private BBMatrix m_oTransform;

    // ------------------------------------------------------------------------
    static DrawImageLarge2()
    {
      // Stripe files live in a fixed subfolder of the user's temp path, so all processes share one
      // folder.
      String lTempPath = Path.Combine(Path.GetTempPath(), "Mirilix Software\\Revu");

      // Errors are swallowed: if the folder cannot be made, later file use fails in the stripe
      // items, not here.
      try
      {
        Directory.CreateDirectory(lTempPath);
      }
      catch { }

      // Everything created in this process run starts with this prefix, which lets the cleanup
      // below tell current files from old ones.
      s_sTempFilePrefix = Path.Combine(lTempPath, DateTime.Now.ToString("yyMMddHHmmss"));

      try
      {
        // Because the pattern's extension has three characters, Windows .NET also matches the
        // .tdl2 palette files here.
        String[] lFiles = Directory.GetFiles(lTempPath, "*.tdl");
        Int32 lI = 0;
        foreach (String lF in lFiles)
        {
          lI++;
          // Files from this run, or from another process that is still running, are kept,
          // because that run's stripes may already be using them.
          if (!lF.StartsWith(s_sTempFilePrefix) && !IsOwnedByRunningProcess(lF))
          {
            File.Delete(lF);
          }

          // The counter goes up before the check, so at most 101 files are examined, whether or
          // not they were deleted.
          if (lI > 100) // We don't want to cleanup too much as old instances
          {             // still may use the files.
            break;
          }
        }
      }
      catch { }
    }

    // ------------------------------------------------------------------------
    private static Boolean IsOwnedByRunningProcess(String pFile)
    {
      // Stripe file names look like prefix plus instance count, then "-pid-stripe" plus extension,
      // so the second dash-separated part is the process id; for example "<stamp>7-4512-2.tdl"
      // gives 4512.
      String[] lParts = Path.GetFileName(pFile).Split('-');
      Int32 lPid;
      // A name with fewer than three parts, a non-numeric id, or id 0 (written when the process id
      // could not be read) is treated as not owned, so such a file may be deleted.
      if (lParts.Length < 3 || !Int32.TryParse(lParts[1], out lPid) || lPid == 0) return false;
      try
      {
        // GetProcessById throws ArgumentException when no process with that id is running; the
        // returned handle is disposed at once because only its existence matters.
        System.Diagnostics.Process.GetProcessById(lPid).Dispose();
        return true;
      }
      catch (ArgumentException)
      {
        return false;
      }
    }

    // ------------------------------------------------------------------------
    public DrawImageLarge2(Page     pPage,
                           Int32    pWidth,
                           Int32    pHeight,
                           PDFPixelFormat pPDFPixelFormat,
                           Int32    pStripeCount,
                           Boolean  pIsMasked) : base(pWidth, pHeight, pPDFPixelFormat)
    {
      // I might increment s_iInstanceCount across all DrawImageLarge instances see above
      s_iInstanceCount++;
      // No content is attached yet; SetPDFContent must be called before drawing can cancel, report
      // progress or draw lids.
      m_oPDFContent = null;
      m_oTransform = BBMatrix.Identity;
      // -1 marks that no stripe is being written; the first BuildNextStripeLockBits moves to
      // stripe 0.
      m_iCurrentStripe = -1;

      // Must run after the counter is incremented, because the new count goes into every stripe
      // file name.
      InitializeStripes(pPage, pStripeCount, pPDFPixelFormat, pIsMasked);
    }

    // ------------------------------------------------------------------------
    private DrawImageLarge2(DrawImageLarge2 pCopy, Boolean pFullClone) : base(pCopy.Width, pCopy.Height, pCopy.PDFPixelFormat)
    {
      // Only a full clone keeps the drawing context; a shallow clone has none, so it never checks
      // cancel, reports progress or draws lids.
      m_oPDFContent = pFullClone ? pCopy.m_oPDFContent : null;
      // The accumulated transform is not carried over: the clone starts with identity whatever
      // transforms the source had.
      m_oTransform = BBMatrix.Identity;
      // The write position is copied, so a clone continues from the same stripe index as its
      // source.
      m_iCurrentStripe = pCopy.m_iCurrentStripe;

      if (pFullClone)
      {
        Int32 k = 0;

        m_aStripes = new DrawImageLargeItem2[pCopy.m_aStripes.Length];
        m_aStripes = (DrawImageLargeItem2[])pCopy.m_aStripes.Clone();
        // Each slot ends up holding a deep clone of the matching source stripe, so the clone owns
        // separate stripe data.
        foreach (DrawImageLargeItem2 di in pCopy.m_aStripes)
        {
          m_aStripes[k++] = di.Clone(true);
        }
      }
      else
      {
        // A shallow clone shares the same stripe objects as the source and adds a reference to
        // each one for the new owner.
        m_aStripes = (DrawImageLargeItem2[])pCopy.m_aStripes.Clone();
        foreach (DrawImageLargeItem2 di in m_aStripes)
        {
          di.AddReference();
        }
      }
    }

    // ------------------------------------------------------------------------
    public override IPDFBitmap Clone()
    {
      // The parameterless clone is shallow: stripes are shared, not copied.
      return new DrawImageLarge2(this, false);
    }

    // ------------------------------------------------------------------------
    public override IPDFBitmap Clone(Boolean pFullClone)
    {
      return new DrawImageLarge2(this, pFullClone);
    }

    // ------------------------------------------------------------------------
    public override Boolean EqualsData(ADrawImage pDrawImage)    { return false; }
    protected override void CopyData(ADrawImage pSourceDrawImage,
                                     ADrawImage.MaskType pMaskType,
                                     Boolean pFullCopy,
                                     Boolean pDisposeSource) {}

    // ------------------------------------------------------------------------
    private void InitializeStripes(Page pPage, Int32 pStripeCount, PDFPixelFormat pPDFPixelFormat, Boolean pIsMasked)
    {
      // pStripeCount must be at least 1, because it is used as a divisor below.
      m_aStripes = new DrawImageLargeItem2[pStripeCount];

      StringBuilder lTempFilePath = new StringBuilder();

      // Every stripe gets the integer share of the height; the remainder goes to stripe 0 below.
      Int32 lStripeHeight  = m_iHeight / pStripeCount;
      Int32 lH             = 0;

      // Read once per call so each stripe name carries the same process id, which the static
      // cleanup uses to spare files of running processes.
      Int32 lProcessId     = GetCurrentProcessId();

      for (Int32 k = 0; k < pStripeCount; k++)
      {
        // Path is prefix + instance count + "-" + process id + "-" + stripe index + extension, the
        // layout IsOwnedByRunningProcess parses.
        lTempFilePath.Append(s_sTempFilePrefix);
        lTempFilePath.Append(s_iInstanceCount);
        lTempFilePath.Append('-');
        lTempFilePath.Append(lProcessId);
        lTempFilePath.Append('-');
        lTempFilePath.Append(k);

        // Palette-based formats get their own extension, so their files are kept apart from the
        // other formats.
        switch (pPDFPixelFormat)
        {
          case PDFPixelFormat.Format2bppIndexed:
          case PDFPixelFormat.Format8bppPalette:
            lTempFilePath.Append(".tdl2");
            break;
          default:
            lTempFilePath.Append(".tdl");
            break;
        }

        Int32 lMyStripeHeight = lStripeHeight;

        // Example: height 1000 with 3 stripes gives 333 each plus remainder 1, so the heights are
        // 334, 333, 333.
        if (k == 0) lMyStripeHeight += (m_iHeight % pStripeCount);

        // Works in a unit square with y going up, where lH rows are already used from the top; for
        // the example, stripe 0 gets bottom 0.666 and top 1.0, stripe 1 gets 0.333 to 0.666, and
        // stripe 2 gets 0 to 0.333.
        Single lBottom = 1.0F - (Single)lH / (Single)m_iHeight - (Single)lMyStripeHeight / (Single)m_iHeight;

        // Three corners of the stripe in the unit square (lower-left, lower-right, upper-left),
        // later mapped through the image and target transforms to find the stripe's device bounds.
        BBPointF[] lDrawPoints = {  new BBPointF(0, lBottom),
                                    new BBPointF(1, lBottom),
                                    new BBPointF(0, lBottom + (Single)lMyStripeHeight / (Single)m_iHeight) };

        lH += lMyStripeHeight;

        m_aStripes[k] = new DrawImageLargeItem2(pPage, k,
                                                lTempFilePath.ToString(),
                                                m_iWidth, lMyStripeHeight,
                                                pPDFPixelFormat, lDrawPoints,
                                                pIsMasked);

        // Clears the builder so the next stripe's path starts fresh.
        lTempFilePath.Length = 0;
      }
    }

    // ------------------------------------------------------------------------
    private Int32 GetCurrentProcessId()
    {
      try
      {
        System.Diagnostics.Process lCurrentProcess = System.Diagnostics.Process.GetCurrentProcess();
        return lCurrentProcess.Id;
      }
      catch (System.Exception)
      {
        // 0 is written into the file names when the id cannot be read; IsOwnedByRunningProcess
        // treats 0 as no owner.
        return 0;
      }
    }

    // ------------------------------------------------------------------------
    ~DrawImageLarge2()
    {
      // The finalizer uses the same path as Dispose, which is why Dispose checks for an already
      // released array.
      Dispose();
    }

    // ------------------------------------------------------------------------
    public override void Dispose()
    {
      if (m_aStripes != null)
      {
        // Stripes are disposed from last to first; setting the array to null afterwards makes a
        // second call do nothing.
        for (Int32 i = m_aStripes.Length - 1; i >= 0; i--)
        {
          m_aStripes[i].Dispose();
        }

        m_aStripes = null;
      }
    }

    // ------------------------------------------------------------------------
    internal void SetPDFContent(PDFContent pPDFContent)
    {
      // Attaches the context that drawing paths consult for cancel, progress and lids; a null
      // argument turns those steps off again.
      m_oPDFContent = pPDFContent;
    }

    // ------------------------------------------------------------------------
    public override String ComputeChecksum()
    {
      // Only stripe 0's checksum is returned, so images that differ only in other stripes give the
      // same result; with no stripes the result is null.
      if (m_aStripes != null && m_aStripes.Length > 0)
      {
        return m_aStripes[0].ComputeChecksum();
      }

      return null;
    }

    // ------------------------------------------------------------------------
    /// <summary>
    /// Transforms all of its points using the transform
    /// </summary>
    public override void TransformPoints(BBMatrix pTransform)
    {
      base.TransformPoints(pTransform);

      // Also folds the transform into m_oTransform, which the Draw and DrawTo paths combine with
      // the target transform.
      m_oTransform.MultiplyPrepend(pTransform);
    }

    // ------------------------------------------------------------------------
    public override void TransformPoints(Single[] pElements)
    {
      base.TransformPoints(pElements);

      // The six elements are turned into a matrix and folded into the stored transform in the same
      // way as the matrix overload.
      BBMatrix lTransform = new BBMatrix(pElements);
      m_oTransform.MultiplyPrepend(lTransform);
    }

    // ------------------------------------------------------------------------
    internal override void ResetAliasPalette()
    {
      for (Int32 i = 0; i < m_aStripes.Length; i++)
      {
        m_aStripes[i].ResetAliasPalette(); 
      }
    }

    // ------------------------------------------------------------------------
    public override void InitalizeImageMask(Boolean pFirstObjDrawn)
    {
      // Marks the whole image as color-masked before each stripe prepares its own mask.
      m_eTransparencyFlags = MaskType.ColorMask;

      for (Int32 i = 0; i < m_aStripes.Length; i++)
      {
        m_aStripes[i].InitializeImageMask(pFirstObjDrawn);
      }
    }

    // ------------------------------------------------------------------------
    public override void SetImageMaskColor(BBColor pFillColor, Boolean pPrinting)
    {
      for (Int32 i = 0; i < m_aStripes.Length; i++)
      {
        m_aStripes[i].SetImageMaskColor(pFillColor, pPrinting);
      }
    }

    // ------------------------------------------------------------------------
    public override void SetLayerMaskColor()
    {
      for (Int32 i = 0; i < m_aStripes.Length; i++)
      {
        m_aStripes[i].SetLayerMaskColor(); 
      }
    }

    // ------------------------------------------------------------------------
    public override void ApplyMaskColors(HashSet<Int32> pTransparentColors)
    {
      for (Int32 i = 0; i < m_aStripes.Length; i++)
      {
        m_aStripes[i].ApplyMaskColors(pTransparentColors); 
      }
    }

    // ------------------------------------------------------------------------
    public override void ApplyImageMask(IPDFBitmap maskPDFBitmap, BBColor pColor)
    {
      // Masking by another bitmap is only supported when the image is a single stripe; with more
      // stripes this throws.
      if (m_aStripes.Length != 1) throw new Exception("The method ApplyImageMask is not implemented for multiple bands.");

      m_aStripes[0].ApplyImageMask(maskPDFBitmap, pColor);
    }

    // ------------------------------------------------------------------------
    public override IPDFBitmap ApplySMask(Page pPage, IPDFBitmap sMaskImage)
    {
      // Same single-stripe rule as ApplyImageMask, checked before the base class does the work.
      if (m_aStripes.Length != 1) throw new Exception("The method ApplyImageMask is not implemented for multiple bands.");

      return base.ApplySMask(pPage, sMaskImage);
    }

    // ------------------------------------------------------------------------
    public override Int32 StripeCount
    {
      get { return m_aStripes.Length; }
    }

    // ------------------------------------------------------------------------
    public override Int32[] PaletteEntriesReset()
    {
      // The size depends only on stripe 0's format: 2 entries for the 2bpp indexed format, 256 for
      // the 8bpp palette format, and null for any other format.
      switch (m_aStripes[0].PDFPixelFormat)
      {
        case PDFPixelFormat.Format2bppIndexed: return new Int32[2];
        case PDFPixelFormat.Format8bppPalette: return new Int32[256];
        default:                               return null;
      }
    }
    
    // ------------------------------------------------------------------------
    public override Int32[] PaletteEntries
    {
      get
      {
        // Reads from the current write stripe, so it is only valid after BuildNextStripeLockBits;
        // with m_iCurrentStripe still -1 the index fails.
        switch (m_aStripes[m_iCurrentStripe].PDFPixelFormat)
        {
          case PDFPixelFormat.Format2bppIndexed: 
          case PDFPixelFormat.Format8bppPalette: 
            return m_aStripes[m_iCurrentStripe].Palette;
          default:                               
            return null;
        }
      }

      set
      {
        // A null palette is ignored, leaving the current stripe's palette unchanged.
        if (value != null)
        {
          m_aStripes[m_iCurrentStripe].Palette = value;
        }
      }
    }

    // ------------------------------------------------------------------------
    public override Int32[] PaletteEntriesTryBuild()
    {                      
      // No palette is built here; it returns the current stripe's palette, the same as the getter.
      return PaletteEntries;
    }

    // ------------------------------------------------------------------------
    public override IPDFBitmap GetPDFBitmap()
    {
      // With one stripe this is the whole image; otherwise only stripe 0 is returned and a message
      // is reported.
      if (m_aStripes.Length == 1)
      {
        return m_aStripes[0].GetPDFBitmap();
      }

      PDFUtil.Report.Msg("Only using part of image!"); 
      return m_aStripes[0].GetPDFBitmap();
    }

    // ------------------------------------------------------------------------
    public override IPDFBitmap GetPDFBitmap(IntPtr pFixedDataPtr)
    {
      // Same stripe-0 rule as the parameterless overload, handing the fixed data pointer to the
      // stripe.
      if (m_aStripes.Length == 1)
      {
        return m_aStripes[0].GetBitmap(pFixedDataPtr);
      }

      PDFUtil.Report.Msg("Only using part of image!"); 
      return m_aStripes[0].GetBitmap(pFixedDataPtr);
    }

    // ------------------------------------------------------------------------
    public override Byte[] BuildNextStripeLockBits(out Int32 pHeight)
    {
      Int32 lStripeCount = m_aStripes.Length;

      // With 3 stripes the calls return stripes 0, 1 and 2; a fourth call throws
      // IndexOutOfRangeException.
      if (m_iCurrentStripe < lStripeCount - 1)
      {
        m_iCurrentStripe++;
        return m_aStripes[m_iCurrentStripe].LockStripeBits(out pHeight);
      }

      throw new IndexOutOfRangeException();
    }

    // ------------------------------------------------------------------------
    public override Byte[] LockBitsByteArr()
    {
      return LockBitsByteArr(m_ePDFPixelFormat);
    }

    // ------------------------------------------------------------------------
    public override Byte[] LockBitsByteArr(PDFPixelFormat pPDFPixelFormat)
    {
      // Locks the current write stripe only, so this needs a prior BuildNextStripeLockBits.
      return m_aStripes[m_iCurrentStripe].LockBitsByteArr(pPDFPixelFormat);
    }

    // ------------------------------------------------------------------------
    public override IntPtr LockBits()
    {
      throw new NotImplementedException();
    }

    // ------------------------------------------------------------------------
    public override void UnlockBitsByteArr()
    {
      // Nothing happens before the first stripe has been taken.
      if (m_iCurrentStripe > -1)
      {
        m_aStripes[m_iCurrentStripe].UnlockBitsByteArr();

        // The lid is drawn only for stripes that are not blank, after unlocking and before the
        // stripe is saved to its file.
        if (m_oPDFContent != null && !m_aStripes[m_iCurrentStripe].IsBlank())
        {
          m_oPDFContent.DrawLid(this, m_iCurrentStripe);
        }

        // Stripe data is written to its temp file once writing is done, so drawing can load it
        // again later.
        m_aStripes[m_iCurrentStripe].SaveToFile(true);
      }
    }

    // ------------------------------------------------------------------------
    public override void UnlockBits()
    {
      throw new NotImplementedException();
    }

    // ------------------------------------------------------------------------
    public override Byte[] ConvertPixelFormatRow(Byte[] pRowData, PDFPixelFormat pPDFPixelFormat, Int32 pRowIndex)
    {
      // Rows go to the current write stripe; before any stripe is taken the result is null.
      if (m_iCurrentStripe > -1)
      {
        return m_aStripes[m_iCurrentStripe].ConvertPixelFormatRow(pRowData, pPDFPixelFormat, pRowIndex);
      }

      return null;
    }

    // ------------------------------------------------------------------------
    public override void FillRectangle(BBColor pColor, BBRectangle pRectangle)
    {
      // The same rectangle is given to every stripe; each stripe item decides which part of it
      // falls inside its band.
      for (Int32 i = 0; i < m_aStripes.Length; i++)
      { 
        m_aStripes[i].FillRectangle(pColor, pRectangle);
      }
    }

    // ------------------------------------------------------------------------
    /// <summary>
    /// As of 10/17/2017, this method only returns base zero band of copied rect
    /// </summary>
    public override IPDFBitmap CopyRectangle(BBRectangle pRectangle)
    {
      // Only stripe 0's part of the rectangle is copied; with no stripes the result is null.
      if (m_aStripes.Length > 0)
      {
        return m_aStripes[0].CopyRectangle(pRectangle);
      }

      return null;
    }

    // ------------------------------------------------------------------------
    public override void DrawUnscaled(APDFGraphics pGraphics, BBPoint pPoint)
    {
      // NearestNeighbor necessary to get exact pixel values

      pGraphics.InterpolationMode = PDFInterpolationMode.NearestNeighbor;

      // Accumulated height of the stripes already drawn, used as the downward offset for the next
      // one.
      Int32 lD = 0;

      // Drawn from the last stripe up, each stacked below the previous one; with heights 334, 333,
      // 333, stripe 2 goes at Y, stripe 1 at Y+333 and stripe 0 at Y+666.
      for (Int32 i = m_aStripes.Length - 1; i >= 0; i--)
      {
        DrawImageLargeItem2 lDI = m_aStripes[i];
        try
        {
          lDI.LoadFromFile();
          Int32 lH = lDI.Height;

          // The cancel check comes after loading, and the finally block still releases the loaded
          // data when the loop breaks.
          if (m_oPDFContent != null && m_oPDFContent.CancelDraw) break;

          lDI.DrawUnscaled(pGraphics, new BBPoint(pPoint.X, pPoint.Y + lD));

          lD += lH;
        }
        finally
        {
          lDI.ReleaseData(true);
        }
      }

    }

    // ------------------------------------------------------------------------
    public override void DrawUnscaledMaskedColorDebugOnly(APDFGraphics pGraphics, BBColor c)
    {
      // NearestNeighbor necessary to get exact pixel values

      pGraphics.InterpolationMode = PDFInterpolationMode.NearestNeighbor;

      // Same stacking as DrawUnscaled, but offsets start from the graphics origin rather than from
      // a given point.
      Int32 lD = 0;

      for (Int32 i = m_aStripes.Length - 1; i >= 0; i--)
      {
        DrawImageLargeItem2 lDI = m_aStripes[i];
        try
        {
          lDI.LoadFromFile();
          Int32 lH = lDI.Height;

          if (m_oPDFContent != null && m_oPDFContent.CancelDraw) break;

          lDI.DrawUnscaledMaskedColor(pGraphics, new BBPoint(0, lD), c);

          lD += lH;
        }
        finally
        {
          lDI.ReleaseData(true);
        }
      }

    }

    // ------------------------------------------------------------------------
    public override void Draw(System.Drawing.Graphics pGraphics,
                              BBRectangle pBitmapRect)
    {
      Draw(pGraphics, pBitmapRect, null);
    }

    // ------------------------------------------------------------------------
    public override void Draw(System.Drawing.Graphics pGraphics,
                              BBRectangle pBitmapRect,
                              System.Drawing.Imaging.ImageAttributes ia)
    {
      // The caller's transform is saved and restored in the finally block, so the image transform
      // does not stay on the graphics.
      System.Drawing.Drawing2D.Matrix lOldTransform = pGraphics.Transform;

      try
      {
        // Adds the stored image transform to the graphics, so every stripe is drawn through both.
        using (System.Drawing.Drawing2D.Matrix lImageTransform = m_oTransform.ToGDI()) pGraphics.MultiplyTransform(lImageTransform);

        BBMatrix lT;
        // A copy of the combined transform, used only to map stripe corners into device space for
        // culling.
        using (System.Drawing.Drawing2D.Matrix lCurrent = pGraphics.Transform) lT = new BBMatrix(lCurrent.Elements);

        for (Int32 i = 0; i < m_aStripes.Length; i++)
        {
          DrawImageLargeItem2 lDI = m_aStripes[i];
          try
          {
            lDI.LoadFromFile();

            if (m_oPDFContent != null && m_oPDFContent.CancelDraw) break;

            // An empty bitmap rectangle turns off culling and draws every stripe.
            if (!pBitmapRect.IsEmpty)
            {
              BBPointF[] lPoints = lDI.DrawPoints;

              // Maps the stripe's unit-square corners to device space; its bounding box is tested
              // against the rectangle so off-screen stripes are skipped.
              lT.TransformPoints(lPoints);

              BBRectangleF lRect = PDFRectangle.GetBoundingRectNoneOrthogonal(lPoints);

              if (lRect.IntersectsWith(pBitmapRect))
              {
                lDI.Draw(pGraphics, ia);
              }
            }
            else
            {
              lDI.Draw(pGraphics, ia);
            }
          }
          finally
          {
            // Each stripe's data is released right after use, so at most one stripe is loaded at a
            // time.
            lDI.ReleaseData(true);
          }

          // Progress is reported after each stripe, drawn or skipped, and cancel is checked again
          // before moving on.
          if (m_oPDFContent != null)
          {
            if (m_oPDFContent.CancelDraw) break;
            m_oPDFContent.ProgressUpdateDraw(m_oPDFContent.DrawProgress, true);
          }
        }
      }
      finally
      {
        pGraphics.Transform = lOldTransform;
        // The matrix read from the Transform property is a separate GDI+ object and must be
        // disposed after it is put back.
        lOldTransform.Dispose();
      }
    }

    // ------------------------------------------------------------------------
    public override void Draw(DeviceContext pGraphics,
                              BBRectangle pBitmapRect)
    {
      SharpDX.Matrix3x2 lOldTransform = pGraphics.Transform;

      try
      {
        // In Direct2D's row-vector order the image transform goes on the left, so it is applied
        // before the current transform.
        pGraphics.Transform = new SharpDX.Matrix3x2(m_oTransform.Elements) * pGraphics.Transform;

        // The combined transform as a flat array, used below to map stripe corners for culling.
        float[] lT = pGraphics.Transform.ToArray();

        for (Int32 i = 0; i < m_aStripes.Length; i++)
        {
          DrawImageLargeItem2 lDI = m_aStripes[i];
          try
          {
            lDI.LoadFromFile();

            if (m_oPDFContent != null && m_oPDFContent.CancelDraw) break;

            if (!pBitmapRect.IsEmpty)
            {
              BBPointF[] lPoints = lDI.DrawPoints;

              GraphicUtil.TransformPoints(lT, lPoints);

              BBRectangleF lRect = PDFRectangle.GetBoundingRectNoneOrthogonal(lPoints);

              if (lRect.IntersectsWith(pBitmapRect))
              {
                lDI.Draw(pGraphics, null);
              }
            }
            else
            {
              lDI.Draw(pGraphics, null);
            }
          }
          finally
          {
            lDI.ReleaseData(true);
          }

          if (m_oPDFContent != null)
          {
            if (m_oPDFContent.CancelDraw) break;
            m_oPDFContent.ProgressUpdateDraw(m_oPDFContent.DrawProgress, true);
          }
        }
      }
      finally
      {
        // Restores the device context's transform even when drawing throws or is canceled.
        pGraphics.Transform = lOldTransform;
      }
    }

    // ------------------------------------------------------------------------
    public override void Draw(DeviceContext pGraphics,
                              BBRectangle pBitmapRect,
                              System.Drawing.Imaging.ImageAttributes ia)
    {
    }

    // ------------------------------------------------------------------------
    /// <summary>
    /// 
    /// Note that there are 3 nested matrix multiplies in this method
    /// 
    ///   DRAWING MATRIX       DI MATRIX      IMAGE MATRIX
    /// 
    ///     a, b, c
    /// [   d, e, f  ]   *   [   h  ]      *  [ 1, 0, 0 ]
    ///     g, h, i
    ///                      [   i  ]         [ 0, 1, 0 ]
    ///     1, 0, 0                           [ 0, 0, 1 ]
    /// </summary>
    public override void DrawTo(APDFGraphics pPDFGraphics, Single[] pElements, Int32 pDimValue, Boolean pWidenRect = true)
    {
      // Combines the caller's matrix with the stored image transform once; the result is used both
      // for culling and drawing.
      Single[] lMatrix = GraphicUtil.MatrixMultiply(pElements, m_oTransform.Elements);

      for (Int32 i = 0; i < m_aStripes.Length; i++)
      {
        DrawImageLargeItem2 di = m_aStripes[i];
        Boolean lInClip = true;

        // The graphics must be the GDI implementation here, because ClipScan is read from that
        // type.
        BBRectangle[] lClipScan = (pPDFGraphics as PDFGraphicsGDI).ClipScan;

        // Culling only happens when the clip is a single rectangle; with other clip shapes every
        // stripe is drawn.
        if (lClipScan.Length == 1)
        {
          BBPointF[] lSourcePnts = di.DrawPoints;
          GraphicUtil.TransformPoints(lMatrix, lSourcePnts);

          // Device bounds of the stripe, rounded up to whole pixels before the overlap test.
          BBRectangle lBounds       = BBRectangle.Ceiling(PDFRectangle.GetBoundingRectNoneOrthogonal(lSourcePnts));
          BBRectangle lClipScanRect = lClipScan[0];

          if (!lClipScanRect.IntersectsWith(lBounds)) lInClip = false;
        }

        if (lInClip)
        {
          try
          {
            di.LoadFromFile();
            // A cancel returns from the whole method, not just the loop; the finally block still
            // releases the stripe.
            if (m_oPDFContent != null && m_oPDFContent.CancelDraw) return;
            di.DrawTo(pPDFGraphics, lMatrix, pDimValue);
          }
          finally
          {
            di.ReleaseData(true);
          }
        }

        // Progress is reported for every stripe, including ones skipped by the clip test.
        if (m_oPDFContent != null)
        {
          if (m_oPDFContent.CancelDraw) return;
          m_oPDFContent.ProgressUpdateDraw(m_oPDFContent.DrawProgress, true);
        }
      }
    }

    // ------------------------------------------------------------------------
    /// <summary>
    /// DrawToOne draws only a single band of data to pPDFGraphics. This method
    /// is use to show a matte color with alpha when diplaying an image to the
    /// screen. For example all black pixels in a CCITT image must be replaced;
    /// DrawToOne in conjuntion with ImageMask will accomplish this.
    /// 
    /// Note that there are 3 nested matrix multiplies in this method...
    /// 
    ///       DRAWING MATRIX              DI MATRIX         IMAGE MATRIX
    /// 
    /// [  zoom * zoom, 0, 0 ] [   x   ]  [   h      ]  *  [ 1, 0, 0 ]
    /// [  0, zoom * zoom, 0 ] [   y   ]  [        i ]     [ 0, 1, 0 ] 
    /// [  0, 0,           1 ] [       ]  [          ]     [ 0, 0, 1 ]
    /// 
    /// </summary>
    public void DrawToOne(APDFGraphics pPDFGraphics,
                          BBRectangleF pDrawToRect,
                          Int32 pDimValue,
                          Int32 pIndex)
    {
      /*
 [IMAGE TO DRAW USING DRAW TO RECT]  Such that the image will be
 [ w, 0, 0 ]  drawn just the way we want it
 [ 0,-h, 0 ]                           
 [ x, y, 1 ] 
       */

      Single[] lNewElements = { pDrawToRect.Width, 0f,
                                0f, -pDrawToRect.Height,
                                pDrawToRect.X, pDrawToRect.Y + pDrawToRect.Height };
      // The unit-square mapping elements (w, 0, 0, -h, x, y+h) send (0,0) to (x, y+h) and (1,1) to
      // (x+w, y); for x=10, y=20, w=100, h=50 that is (10,70) and (110,20); these are then
      // combined with the current graphics transform.
      Single[] lNestedElements = GraphicUtil.MatrixMultiply(pPDFGraphics.TransformElements, lNewElements);

      DrawToOne(pPDFGraphics, lNestedElements, pDimValue, pIndex);
    }

    // ------------------------------------------------------------------------
    public void DrawToOne(APDFGraphics pPDFGraphics,
                          Single[] pElements,
                          Int32 pDimValue,
                          Int32 pIndex)
    {
      // The index is clamped into range; with 3 stripes, 5 becomes 2 and -1 becomes 0.
      if (pIndex < 0)                       pIndex = 0;
      else if (pIndex >= m_aStripes.Length) pIndex = m_aStripes.Length - 1;

      Single[] lMatrix = GraphicUtil.MatrixMultiply(pElements, m_oTransform.Elements);

      // This only fails when there are no stripes, where the clamp gives -1 and nothing is drawn.
      if (pIndex >= 0 && pIndex < m_aStripes.Length)
      { 
        DrawImageLargeItem2 di = m_aStripes[pIndex];
        Boolean lInClip = true;

        BBRectangle[] lClipScan = (pPDFGraphics as PDFGraphicsGDI).ClipScan;

        if (lClipScan.Length == 1) 
        {
          BBPointF[] lSourcePnts = di.DrawPoints;
          GraphicUtil.TransformPoints(lMatrix, lSourcePnts);

          BBRectangle lBounds       = BBRectangle.Ceiling(PDFRectangle.GetBoundingRectNoneOrthogonal(lSourcePnts));
          BBRectangle lClipScanRect = lClipScan[0];

          if (!lClipScanRect.IntersectsWith(lBounds)) lInClip = false;
        }
        
        if (lInClip)
        {
          try
          {
            di.LoadFromFile();
            if (m_oPDFContent != null && m_oPDFContent.CancelDraw) return;
            di.DrawTo(pPDFGraphics, lMatrix, pDimValue);
          }
          finally
          {
            // Unlike the other draw paths, this releases the stripe with false.
            di.ReleaseData(false);
          }
        }

        if (m_oPDFContent != null)
        {
          if (m_oPDFContent.CancelDraw) return;
          m_oPDFContent.ProgressUpdateDraw(m_oPDFContent.DrawProgress, true);
        }
      }
    }

    // ------------------------------------------------------------------------
    public override void DrawMask(APDFGraphics pPDFGraphics, Single[] pElements)
    {
      // Same flow as DrawTo: combine transforms, cull against a single clip rectangle, then load,
      // draw the mask and release each stripe.
      Single[] lMatrix = GraphicUtil.MatrixMultiply(pElements, m_oTransform.Elements);

      for (Int32 i = 0; i < m_aStripes.Length; i++)
      {
        DrawImageLargeItem2 di = m_aStripes[i];

        Boolean lInClip = true;

        BBRectangle[] lClipScan = (pPDFGraphics as PDFGraphicsGDI).ClipScan;

        if (lClipScan.Length == 1)
        {
          BBPointF[] lSourcePnts = di.DrawPoints;
          GraphicUtil.TransformPoints(lMatrix, lSourcePnts);

          BBRectangle lBounds       = BBRectangle.Ceiling(PDFRectangle.GetBoundingRectNoneOrthogonal(lSourcePnts));
          BBRectangle lClipScanRect = lClipScan[0];

          if (!lClipScanRect.IntersectsWith(lBounds)) lInClip = false;
        }

        if (lInClip)
        {
          try
          {
            di.LoadFromFile();
            // A cancel ends the whole mask pass; the finally block still releases the loaded
            // stripe.
            if (m_oPDFContent != null && m_oPDFContent.CancelDraw) return;
            di.DrawMask(pPDFGraphics, lMatrix);
          }
          finally
          {
            di.ReleaseData(true);
          }
        }

        if (m_oPDFContent != null)
        {
          if (m_oPDFContent.CancelDraw) return;
          m_oPDFContent.ProgressUpdateDraw(m_oPDFContent.DrawProgress, true);
        }
      }
    }

    // ------------------------------------------------------------------------
    public override void ProcessPixels(APDFBitmap.ProcessPixel pProcessor)
    {
      for (Int32 i = 0; i < m_aStripes.Length; i++)
      {
        m_aStripes[i].ProcessPixels(pProcessor);
      }
    }

    // ------------------------------------------------------------------------
    public override Boolean IsSolidColor(out BBColor pColor)
    {
      // Always reports not solid with white, so callers never take a solid-color path for a
      // striped image.
      pColor = BBColor.White;
      return false;
    }

    // ------------------------------------------------------------------------
    public override Boolean IsSolidColor(out BBColor pColor, Int32 pColorPlay, Boolean pSizeLimit)
    {
      // Same fixed answer as the simpler overload; the color-play and size-limit arguments are
      // ignored.
      pColor = BBColor.White;
      return false;
    }

    // ------------------------------------------------------------------------
    public override Boolean ConvertToMonochrome()
    {
      Boolean lSuccess = true;

      for (Int32 i = 0; i < m_aStripes.Length; i++)
      {
        // With &= every stripe is still converted after one fails, and a single failure makes the
        // whole result false.
        lSuccess &= m_aStripes[i].ConvertToMonochrome();
      }

      return lSuccess;
    }

    // ------------------------------------------------------------------------
    public override Boolean ConvertToGrayscale()
    {
      Boolean lSuccess = true;

      for (Int32 i = 0; i < m_aStripes.Length; i++)
      {
        // Each stripe is converted even after a failure; the result is true only if all of them
        // succeed.
        lSuccess &= m_aStripes[i].ConvertToGrayscale();
      }

      return lSuccess;
    }

    // ------------------------------------------------------------------------
    public override Boolean ConvertToColorScale(DradeZa.PDFGraphics.ColorSpace.ColorInterpolation pColorInterpolation)
    {
      Boolean lSuccess = true;

      for (Int32 i = 0; i < m_aStripes.Length; i++)
      {
        // Same all-stripes rule as the other conversions: every stripe is processed, and any
        // failure makes the result false.
        lSuccess &= m_aStripes[i].ConvertToColorScale(pColorInterpolation);
      }

      return lSuccess;
    }

    // ------------------------------------------------------------------------
    public override Boolean AdjustHueLuminositySaturation(Single pHue, Single pLuminosity, Single pSaturation)
    {
      Boolean lSuccess = true;

      for (Int32 i = 0; i < m_aStripes.Length; i++)
      {
        // Every stripe gets the same adjustment, so bands stay consistent; the result is true only
        // if each stripe succeeds.
        lSuccess &= m_aStripes[i].AdjustHueLuminositySaturation(pHue, pLuminosity, pSaturation);
      }

      return lSuccess;
    }

    // ------------------------------------------------------------------------
    public override void BuildGreyScalePalette()
    {
      for (Int32 i = 0; i < m_aStripes.Length; i++)
      {
        m_aStripes[i].BuildGreyScalePalette();
      }
    }

    // ------------------------------------------------------------------------
    public override void Build1BitScalePalette(DradeZa.PDFGraphics.ColorSpace.ColorInterpolation pColorInterpolation)
    {
      for (Int32 i = 0; i < m_aStripes.Length; i++)
      {
        m_aStripes[i].Build1BitScalePalette(pColorInterpolation);
      }
    }

    // ------------------------------------------------------------------------
    public override void Build8BitScalePalette()
    {
      for (Int32 i = 0; i < m_aStripes.Length; i++)
      {
        m_aStripes[i].Build8BitScalePalette();
      }
    }

    // ------------------------------------------------------------------------
    public override void Build8BitScalePalette(DradeZa.PDFGraphics.ColorSpace.ColorInterpolation pColorInterpolation)
    {
      for (Int32 i = 0; i < m_aStripes.Length; i++)
      {
        m_aStripes[i].Build8BitScalePalette(pColorInterpolation);
      }
    }

    // ------------------------------------------------------------------------
    public override void Save(Stream pStream, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat pImageFormat)
    {
      // Goes through GetPDFBitmap, so with several stripes only stripe 0 is saved; the temporary
      // bitmap is disposed after writing.
      using (IPDFBitmap lPDFBitmap = GetPDFBitmap())
      {
        lPDFBitmap.Save(pStream, pImageFormat);
      }
    }

    // ------------------------------------------------------------------------
    public override void Clear(BBColor pColor)
    {
      // Fills every stripe with the color, so the whole image is cleared.
      foreach (DrawImageLargeItem2 lDIS in m_aStripes) lDIS.Clear(pColor);
    }
  }
}
