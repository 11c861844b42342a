/*
 * Renders PDF pages and template regions to greyscale images and finds a template symbol on a page
 * by coarse-to-fine template matching. RenderTemplate draws the template area and records the
 * length limit, colour set and image flag measured while drawing, which RenderPage2ImageGrey
 * reuses. Unless told to use the search configuration, RenderTemplate also stores its zoom in
 * Configuration.Scale, which the page renderers use to rescale the length limit. Search prepares
 * the template and optional rotated variants, runs SearchWithGrid on each and merges hits through
 * RemoveDuplicates. SearchWithGrid matches at the coarsest pyramid level with FindMatch, then
 * refines each hit level by level, where lower match values are better.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Windows.PDF.PDFGraphicsWin;
using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;
using Image = Mirilix.Windows.PDF.Search.Image;

namespace Mirilix.Windows.PDF.Search
{
  public class VisualSearch2 : VisualSearchBase
  {
    /// <summary>
    /// Set from the graphics' MeasureMinSize and MeasureMaxSize at the end of RenderTemplate,
    /// together with the next fields.
    /// </summary>
    protected SizeF m_oMinSize;
    protected SizeF m_oMaxSize;
    /// <summary>
    /// Length limit recorded by RenderTemplate: the graphics' MaxLength when
    /// Configuration.FilterLargeObjects is set, otherwise Single.MaxValue. RenderPage2ImageGrey
    /// passes it to the draw-limit mode unscaled.
    /// </summary>
    protected float m_fMaxLength;
    protected float m_fScale;
    /// <summary>
    /// Whether the graphics reported an image while the template was drawn, as captured by
    /// RenderTemplate.
    /// </summary>
    protected bool m_bHasImage;
    /// <summary>
    /// Colours measured while drawing the template, or null when Configuration.FilterColors is off;
    /// RenderPage2ImageGrey hands this set, null included, to InitializeDrawLimitMode.
    /// </summary>
    protected HashSet<BBColor> m_oMeasureColorSet;

    /// <summary>
    /// Search builds an indicator item from this rectangle that can seed the result list; only X,
    /// Y, Width and Height are read, each truncated to an integer.
    /// </summary>
    public BBRectangleF SearchRectangle { get; set; }
    public VisualSearchConfig Configuration { get; set; }
    public Page SearchPage { get; set; }
    /// <summary>
    /// When true, RenderTemplate draws under the search configuration's selected colours and scaled
    /// length limit; when false it writes its own zoom into Configuration.Scale instead.
    /// </summary>
    public bool UseSearchConfigWhenRenderingTemplate { get; set; }
    

    public VisualSearch2()
    {
      UseSearchConfigWhenRenderingTemplate = false;
      Configuration = new VisualSearchConfig();
      SearchPage = null;
    }

    /// <summary>
    /// Renders a whole page at pDPI onto a transparent 32-bit premultiplied ARGB bitmap with
    /// antialiasing and returns the bitmap undisposed, so the caller owns it. PDF units are 1/72
    /// inch: at 150 DPI a 612 x 792 page gives zoom 2.0833 and a 1275 x 1650 bitmap, with fractions
    /// truncated.
    /// </summary>
    public IPDFBitmap RenderPage2Bitmap(Document pDoc, int pPageNum, int pDPI)
    {
      Single lZoomFactor = (float)pDPI/72.0f;
      Page lPage = pDoc.DocCatalog.Pages[pPageNum];
      int lWidth = (int)((float)lPage.Width * lZoomFactor);
      int lHeight = (int)((float)lPage.Height * lZoomFactor);

      var lBitmap = Factory.Worker.CreatePDFBitmap(lWidth, lHeight, PDFPixelFormat.PixelFormat32BitPARGB);
      APDFGraphics gr = APDFGraphics.FromImage(lBitmap, APDFGraphicsType.GDI);
      gr.Clear(BBColor.Transparent);
      gr.SmoothingMode = PDFSmoothingMode.AntiAlias;
      gr.InterpolationMode = PDFInterpolationMode.HighQualityBicubic;
      gr.PixelOffsetMode = PDFPixelOffsetMode.HighQuality;
      // The argument that RenderPage takes from Configuration.SearchMarkups is fixed to true here.
      lPage.Draw(gr, BBRectangleF.Empty, -1, 0, (float)lZoomFactor, 1, true, false, false, false, true);
      gr.Dispose();

      return lBitmap;
    }

    /// <summary>
    /// Renders a whole page on white and converts it to the greyscale search image. Drawing goes
    /// through the extended GDI graphics in draw-limit mode, so the configured maximum length,
    /// selected colours and image flag limit what is drawn; the bitmap is disposed once converted
    /// and only the ImageGrey is returned.
    /// </summary>
    public Image.ImageGrey RenderPage(Document pDoc, int pPageNum, int pDPI)
    {
      Single lZoomFactor = (float)pDPI/72.0f;
      Page lPage = pDoc.DocCatalog.Pages[pPageNum];
      int lWidth = (int)((float)lPage.Width * lZoomFactor);
      int lHeight = (int)((float)lPage.Height * lZoomFactor);

      var lBitmap = Factory.Worker.CreatePDFBitmap(lWidth, lHeight, PDFPixelFormat.PixelFormat32BitPARGB);
      APDFGraphics gr1 = APDFGraphics.FromImageExtended(lBitmap, APDFGraphicsType.GDI);
      var gr = (PDFGraphicsGDIBufferedExtended)gr1;
      gr.Clear(BBColor.White);

      // Configuration.MaxLength is treated as measured at the zoom stored in Configuration.Scale,
      // so it is rescaled to this page's zoom. Example: a template rendered at 300 DPI (scale
      // 4.1667) and a page at 150 DPI (zoom 2.0833) halve the allowed length.
      float lOffsetScale = (float)lZoomFactor/Configuration.Scale;

      gr.InitializeDrawLimitMode(Configuration.MaxLength * lOffsetScale, Configuration.GetSelectedColors(), Configuration.HasImage);

      gr1.SmoothingMode = PDFSmoothingMode.HighSpeed;
      gr1.InterpolationMode = PDFInterpolationMode.HighQualityBicubic;
      gr1.PixelOffsetMode = PDFPixelOffsetMode.HighQuality;
      lPage.Draw(gr1, BBRectangleF.Empty, -1, 0, (float)lZoomFactor, 1, Configuration.SearchMarkups, false, false, false, true);
      gr1.Dispose();

      int lHistLeft = 0;
      int lHistRight = 0;
      // With colour filtering off, or when filtering by vector colours, the grey range 0..254 is
      // kept; otherwise the configured histogram window is used. Either way the right bound is
      // then capped at WHITE_MIN, so a configured 30..255 becomes 30..250 and the default 0..254
      // becomes 0..250.
      if (!Configuration.FilterColors || Configuration.UseVectorColors)
      {
        lHistLeft = 0;
        lHistRight = 254;
      }
      else
      {
        lHistLeft = Configuration.HistogramLeft;
        lHistRight = Configuration.HistogramRight;
      }
      if (lHistRight > WHITE_MIN)
      {
        lHistRight = WHITE_MIN;
      }

      // The cast to PDFBitmapGDI reaches the underlying System.Drawing bitmap; if Factory.Worker
      // produced another bitmap type the cast throws InvalidCastException.
      var lImage = new Image.ImageGrey(((PDFBitmapGDI)lBitmap).Bitmap, lHistLeft, lHistRight);
      lBitmap.Dispose();
      return lImage;
    }

    /// <summary>
    /// Splits a page rendered at pDPI into cutNumber x cutNumber tiles in pixel coordinates, each
    /// grown by the template size (given in page units and zoomed) so a symbol straddling a tile
    /// edge still lies wholly inside some tile. Tiles are listed with the x index outer. Example:
    /// 1275 x 1650 page, cutNumber 2, template 50 x 30 at zoom 2.0833: tiles are 637 x 825,
    /// expansion 104 x 62, and tile (1,0) becomes x 533, y 0, size 741 x 887.
    /// </summary>
    public List<BBRectangleF> GetPageAreas(Document pDoc, int pPageNum, int pDPI, int cutNumber = 2, int templateWidth = 0, int templateHeight = 0)
    {
      Single lZoomFactor = (float)pDPI / 72.0f;
      Page lPage = pDoc.DocCatalog.Pages[pPageNum];
      int lWidth = (int)((float)lPage.Width * lZoomFactor);
      int lHeight = (int)((float)lPage.Height * lZoomFactor);

      int width = lWidth / cutNumber;
      int height = lHeight / cutNumber;

      int templateExpandWidth = (int)(templateWidth * lZoomFactor);
      int templateExpandHeight = (int)(templateHeight * lZoomFactor);

      List<BBRectangleF> areas = new List<BBRectangleF>();
      for (int i = 0; i < cutNumber; ++i)
      {
        for (int j = 0; j < cutNumber; ++j)
        {
          // Only the left and top edges move outward, clamped at 0, while the size grows by the
          // full expansion, so tiles on the right or bottom can extend past the page.
          BBRectangleF area = new BBRectangleF((float)Math.Max(width * i - templateExpandWidth, 0), (float)Math.Max(height * j - templateExpandHeight, 0), width + templateExpandWidth, height + templateExpandHeight);
          areas.Add(area);
        }
      }

      return areas;
    }

    /// <summary>
    /// Renders only the given area of a page into a bitmap of the area's size, with the area in
    /// rendered-pixel coordinates such as those from GetPageAreas. Filtering and greyscale
    /// conversion follow RenderPage, so tiles and whole pages are searched the same way.
    /// </summary>
    public Image.ImageGrey RenderPageArea(Document pDoc, int pPageNum, int pDPI, BBRectangleF area)
    {
      Single lZoomFactor = (float)pDPI / 72.0f;
      Page lPage = pDoc.DocCatalog.Pages[pPageNum];

      var lBitmap = Factory.Worker.CreatePDFBitmap((int)area.Width, (int)area.Height, PDFPixelFormat.PixelFormat32BitPARGB);
      APDFGraphics gr1 = APDFGraphics.FromImageExtended(lBitmap, APDFGraphicsType.GDI);
      var gr = (PDFGraphicsGDIBufferedExtended)gr1;
      gr.Clear(BBColor.White);

      float lOffsetScale = (float)lZoomFactor / Configuration.Scale;

      gr.InitializeDrawLimitMode(Configuration.MaxLength * lOffsetScale, Configuration.GetSelectedColors(), Configuration.HasImage);

      // Shifting by minus the area's origin maps its top-left pixel to the bitmap origin; it is
      // set before Draw so everything drawn is offset.
      gr1.TranslateTransform(-1 * area.X, -1 * area.Y);
      gr1.SmoothingMode = PDFSmoothingMode.HighSpeed;
      gr1.InterpolationMode = PDFInterpolationMode.HighQualityBicubic;
      gr1.PixelOffsetMode = PDFPixelOffsetMode.HighQuality;
      lPage.Draw(gr1, area, -1, 0, (float)lZoomFactor, 1, Configuration.SearchMarkups, false, false, false, true);
      gr1.Dispose();

      int lHistLeft = 0;
      int lHistRight = 0;
      if (!Configuration.FilterColors || Configuration.UseVectorColors)
      {
        lHistLeft = 0;
        lHistRight = 254;
      }
      else
      {
        lHistLeft = Configuration.HistogramLeft;
        lHistRight = Configuration.HistogramRight;
      }
      if (lHistRight > WHITE_MIN)
      {
        lHistRight = WHITE_MIN;
      }

      var lImage = new Image.ImageGrey(((PDFBitmapGDI)lBitmap).Bitmap, lHistLeft, lHistRight);
      lBitmap.Dispose();
      return lImage;
    }

    /// <summary>
    /// Renders a whole page with the draw limits recorded by the last RenderTemplate call, so it
    /// depends on RenderTemplate having run; before that the fields hold 0, null and false. No
    /// histogram window is applied when converting to grey.
    /// </summary>
    public Image.ImageGrey RenderPage2ImageGrey(Document pDoc, int pPageNum, int pDPI)
    {
      Single lZoomFactor = (float)pDPI/72.0f;
      Page lPage = pDoc.DocCatalog.Pages[pPageNum];
      int lWidth = (int)((float)lPage.Width * lZoomFactor);
      int lHeight = (int)((float)lPage.Height * lZoomFactor);

      // A page smaller than one pixel at this DPI would give a zero-sized bitmap, so each side is
      // raised to at least 1.
      lWidth = (lWidth == 0) ? 1 : lWidth;
      lHeight = (lHeight == 0) ? 1 : lHeight;

      IPDFBitmap lBitmap = Factory.Worker.CreatePDFBitmap(lWidth, lHeight, PDFPixelFormat.PixelFormat32BitPARGB);
      APDFGraphics gr1 = APDFGraphics.FromImageExtended(lBitmap, APDFGraphicsType.GDI);
      var gr = (PDFGraphicsGDIBufferedExtended)gr1;
      // The recorded length goes in without the zoom/Scale rescaling that RenderPage applies, and
      // draw-limit mode is set up before Clear here.
      gr.InitializeDrawLimitMode(m_fMaxLength, m_oMeasureColorSet, m_bHasImage);
      gr1.Clear(BBColor.Transparent);
      gr1.SmoothingMode = PDFSmoothingMode.HighSpeed;
      gr1.InterpolationMode = PDFInterpolationMode.HighQualityBicubic;
      gr1.PixelOffsetMode = PDFPixelOffsetMode.HighQuality;
      lPage.Draw(gr1, BBRectangleF.Empty, -1, 0, (float)lZoomFactor, 1, true, false, false, false, true);
      gr1.Dispose();

      Image.ImageGrey lImage = new Image.ImageGrey(((PDFBitmapGDI)lBitmap).Bitmap);
      lBitmap.Dispose();
      return lImage;
    }

    /// <summary>
    /// Renders the pRect area of a page at pDPI into a new bitmap, with sides swapped for 90 and
    /// 270 degree rotation, and returns its System.Drawing bitmap without disposing the wrapper.
    /// pRect is in PDF units with y measured upward. templateRectangle receives the area's pixel
    /// position in a full render. After drawing, the limits measured by the graphics are kept in
    /// the m_ fields for RenderPage2ImageGrey and the public getters.
    /// </summary>
    public override Bitmap RenderTemplate(Document pDoc, int pPageNum, BBRectangleF pRect, int pDPI, bool pOffsetX, bool pOffsetY, bool pNoClipping, ref BBRectangleF templateRectangle)
    {
      Single lZoomFactor = pDPI/72.0f;
      Single lScaleFactor = 72.0f / pDPI;
      Page lPage = pDoc.DocCatalog.Pages[pPageNum];

      int lWidth = (int)(pRect.Width * lZoomFactor);
      int lHeight = (int)(pRect.Height * lZoomFactor);
      Single lXOffset = pRect.X;
      Single lYOffset = pRect.Y;

      // The crop-box origin is subtracted so pRect's offsets are measured from the crop box rather
      // than from the page's coordinate origin.
      BBPointF lCropOffset = lPage.CropBox.Location;
      lXOffset -= lCropOffset.X;
      lYOffset -= lCropOffset.Y;

      int lBitmapWidth = lWidth;
      int lBitmapHeight = lHeight;
      // Rotate is reduced modulo 360; for quarter turns the bitmap's sides swap, so a 100 x 40
      // pixel area becomes a 40 x 100 bitmap on a page rotated 90 degrees.
      int lRotate = lPage.Rotate % 360;
      if (lRotate == 90 || lRotate == 270)
      {
        int tempWidth = lBitmapWidth;
        lBitmapWidth = lBitmapHeight;
        lBitmapHeight = tempWidth;
      }

      {
        // A pRect thinner than one pixel at this DPI would give a zero side, which is raised to 1.
        if(lBitmapWidth == 0)
        {
          lBitmapWidth = 1;
        }
        if(lBitmapHeight == 0)
        {
          lBitmapHeight = 1;
        }
      }

      var lBitmap = (PDFBitmapGDI)Factory.Worker.CreatePDFBitmap(lBitmapWidth, lBitmapHeight, PDFPixelFormat.PixelFormat32BitPARGB);
      var gr = (PDFGraphicsGDIBufferedExtended)APDFGraphics.FromImageExtended(lBitmap, APDFGraphicsType.GDI);

      // These flags are only ever cleared here, never set, so with the options on, the graphics'
      // own defaults stay in effect.
      if(Configuration != null)
      {
        if(!Configuration.FilterLargeObjects)
        {
          gr.CheckBound = false;
        }
        if(!Configuration.FilterColors)
        {
          gr.FilterColors = false;
        }
      }

      // Under the search configuration the template is drawn with the same limits as a search
      // render. Only vector colours whose Item2 flag is true are collected, lColors stays null
      // when the list itself is null, and the length is rescaled by zoom/Scale as in RenderPage.
      if(UseSearchConfigWhenRenderingTemplate == true && Configuration != null)
      {
        int count = 0;
        HashSet<BBColor> lColors = null;
        if(Configuration.SelectedColorsVectorSpace != null)
        {
          lColors = new HashSet<BBColor>();
          count = Configuration.SelectedColorsVectorSpace.Count;
        }
        for(int i = 0; i < count; ++i)
        {
          if(Configuration.SelectedColorsVectorSpace[i].Item2 == true)
          {
            lColors.Add(Configuration.SelectedColorsVectorSpace[i].Item1);
          }
        }

        float lLength = Configuration.MaxLength;
        // Single.MaxValue marks no length limit and is left unscaled, since multiplying it by a
        // factor above 1 would give infinity.
        if(lLength != Single.MaxValue)
        {
          float lOffsetScale = lZoomFactor / Configuration.Scale;
          lLength *= lOffsetScale;
        }
        gr.InitializeDrawLimitMode(lLength, lColors, Configuration.HasImage);
      }
      else
      {
        // Otherwise the template zoom is stored so RenderPage and RenderPageArea can later convert
        // the measured length to their own zoom through zoom/Scale.
        Configuration.Scale = lZoomFactor;
      }

      gr.Clear(BBColor.White);

      // Translation added to better position the markups onto the template.
      float sampleOffsetX = (pOffsetX) ? 0.5f : 0f;
      float sampleOffsetY = (pOffsetY) ? 0.5f : 0f;

      templateRectangle = new BBRectangleF();

      // Each case translates so the requested area lands at the bitmap origin. For rotation 0 at
      // zoom 1, with page height 792 and pRect y 100, height 50, the y shift is (100 - 792) + 50 =
      // -642. Page rows 642..691, which are PDF y 100..150 flipped downward, then fill the bitmap.
      switch(lPage.Rotate % 360)
      {
          case 0:
            gr.TranslateTransform(-lXOffset * lZoomFactor + sampleOffsetX, (lYOffset - lPage.Height) * lZoomFactor + lBitmapHeight + sampleOffsetY);
            templateRectangle = new BBRectangleF(pRect.X * lScaleFactor, lPage.Height - (pRect.Y + pRect.Height) * lScaleFactor, pRect.Width * lScaleFactor, pRect.Height * lScaleFactor);
            break;
          case 90:
            gr.TranslateTransform(-lYOffset * lZoomFactor + sampleOffsetX, -lXOffset * lZoomFactor + sampleOffsetY);
            templateRectangle = new BBRectangleF(pRect.Y * lZoomFactor, pRect.X * lZoomFactor, pRect.Height * lZoomFactor, pRect.Width * lZoomFactor);
            break;
          case 180:
            gr.TranslateTransform((lXOffset - lPage.Width) * lZoomFactor + lBitmapWidth + sampleOffsetX, -lYOffset * lZoomFactor + sampleOffsetY);
            templateRectangle = new BBRectangleF(lPage.Width - (pRect.X + pRect.Width) * lZoomFactor, pRect.Y * lZoomFactor, pRect.Width * lZoomFactor, pRect.Height * lZoomFactor);
            break;
          case 270:
            gr.TranslateTransform((lYOffset - lPage.Width) * lZoomFactor + lBitmapWidth + sampleOffsetX, (lXOffset - lPage.Height) * lZoomFactor + lBitmapHeight + sampleOffsetY);
            templateRectangle = new BBRectangleF(lPage.Height - (pRect.Y + pRect.Height) * lScaleFactor, lPage.Width - (pRect.X + pRect.Width) * lScaleFactor, pRect.Height * lScaleFactor, pRect.Width * lScaleFactor);
            break;
      }

      // The returned rectangle takes the translation offsets without their sign, which are the
      // area's pixel position in a full render, together with the zoomed pRect size; in the
      // rotation-0 example above its y is 642.
      templateRectangle = new BBRectangleF(Math.Abs(gr.Transform.OffsetX), Math.Abs(gr.Transform.OffsetY), pRect.Width * lZoomFactor, pRect.Height * lZoomFactor);
      
      gr.SmoothingMode = PDFSmoothingMode.HighSpeed;
      gr.InterpolationMode = PDFInterpolationMode.HighQualityBicubic;
      gr.PixelOffsetMode = PDFPixelOffsetMode.HighQuality;
      // pNoClipping goes to Draw's last argument, which the other renderers fix to true.
      lPage.Draw(gr, BBRectangleF.Empty, -1, 0, (float)lZoomFactor, 1, this.Configuration.SearchMarkups, false, false, false, pNoClipping);

      // The measurements are read before Dispose, while the graphics object that gathered them is
      // still alive.
      m_oMinSize = gr.MeasureMinSize;
      m_oMaxSize = gr.MeasureMaxSize;
      if (Configuration.FilterLargeObjects)
      {
        m_fMaxLength = gr.MaxLength;
      }
      else
      {
        m_fMaxLength = Single.MaxValue;
      }
      if (Configuration.FilterColors)
      {
        m_oMeasureColorSet = gr.MeasureColorSet;
      }
      else
      {
        m_oMeasureColorSet = null;
      }
      m_bHasImage = gr.HasImage;

      gr.Dispose();

      return lBitmap.Bitmap;
    }

    /// <summary>
    /// Colour set from the last RenderTemplate, or null if colour filtering was off or no template
    /// has been rendered yet.
    /// </summary>
    public HashSet<BBColor> GetColorSet
    {
      get
      {
        return m_oMeasureColorSet;
      }
    }

    /// <summary>
    /// Length limit from the last RenderTemplate: Single.MaxValue when FilterLargeObjects was off,
    /// and 0 before any template render.
    /// </summary>
    public float MaxLength
    {
      get
      {
        return m_fMaxLength;
      }
    }

    public bool HasImage
    {
      get
      {
        return m_bHasImage;
      }
    }

    public Image.HistogramGrey HistogramGrey { get; set; }

    /// <summary>
    /// Searches pImage for pTemplate, appends hits to results and returns the boxes of every item
    /// in results, earlier ones included. The template is converted with the page renderers'
    /// histogram window, and up to ten orientation candidates are searched one after another. Hit
    /// boxes are shifted by offseX and offsetY, then merged by RemoveDuplicates. Cancelling
    /// replaces results with an empty list and returns an empty box list.
    /// </summary>
    public List<BBRectangleF> Search(StringBuilder pReport, int pSensitivity, Image.ImageGrey pImage, Bitmap pTemplate, List<Bitmap> pAlternateTemplates, HandlerFloat pProgressHandler, HandlerRetBool pCancelChecker, ref List<MatchItem> results, bool searchPageUsedForTemplate = false, int offseX = 0, int offsetY = 0)
    {
      float progressBase = 0f;
      DateTime lStart = DateTime.Now;
      Stopwatch watchSearch = new Stopwatch();

      Image.ImageGrey lGridImage = pImage;
      Image.ImageGrey lOriginalImage = pImage;
      // The page image goes through Dilation just as the match template does below, while
      // lOriginalImage keeps the unprocessed page for the fine-tune crops in SearchWithGrid.
      lGridImage = lGridImage.Dilation();
      TimeSpan ts = DateTime.Now - lStart;
      pReport.AppendLine("ConvertImage: " + ts.TotalSeconds);

      // Generate filtered image
      int lHistLeft = 0;
      int lHistRight = 0;
      if (!Configuration.FilterColors || Configuration.UseVectorColors)
      {
        lHistLeft = 0;
        lHistRight = 254;
      }
      else
      {
        lHistLeft = Configuration.HistogramLeft;
        lHistRight = Configuration.HistogramRight;
      }
      if (lHistRight > WHITE_MIN)
      {
        lHistRight = WHITE_MIN;
      }

      // Two template versions are kept, both with RemoveWhiteArea applied: the grid version
      // without Dilation, which fine-tuning splits into features, and the match version with
      // Dilation, which is compared with the dilated page.
      var lDilateImage = new Image.ImageGrey(pTemplate, lHistLeft, lHistRight);
      var lGridDilateImage = lDilateImage;
      lGridDilateImage = lGridDilateImage.RemoveWhiteArea();
      lDilateImage = lDilateImage.Dilation();
      lDilateImage = lDilateImage.RemoveWhiteArea();
      // Template preparation counts for the first 20% of progress. A cancel at this point returns
      // before any matching and leaves results untouched.
      progressBase += 0.2f;
      pProgressHandler(progressBase);
      if (pCancelChecker())
      {
        return new List<BBRectangleF>();
      }

      //start processing alter image
      pAlternateTemplates = null;
      List<byte[,]> lAlternateGridDilate = new List<byte[,]>();
      if (pAlternateTemplates != null)
      {
        foreach (var image in pAlternateTemplates)
        {
          lAlternateGridDilate.Add(Dilation(Image2ByteArrayGrey(image, 0, 253)));
        }
      }

      //end processing alter image

      int lImageWidth = lDilateImage.Width;
      // Positions below are in the dilated page's pixels, and the search bounds use the match
      // template's size.
      int lImageHeight = lDilateImage.Height;
      int lWidth = lGridImage.Width;
      int lHeight = lGridImage.Height;

      List<Image.ImageGrey> lImageCandidates = new List<Image.ImageGrey>();
      lImageCandidates.Add(lDilateImage);
      List<Image.ImageGrey> lGridImageCandidate = new List<Image.ImageGrey>();
      lGridImageCandidate.Add(lGridDilateImage);
      
      if (Configuration.SearchRotatedSymbols)
      {
        // Rotations are made only when a side is larger than 5 pixels, and any failure while
        // building them is swallowed, so the candidate lists can hold fewer entries; both lists
        // still grow in step, since a pair left half-added is trimmed.
        if (lDilateImage.Width > 5 || lDilateImage.Height > 5)
        {
          try
          {
            lImageCandidates.Add(lDilateImage.Rotate180());
            lGridImageCandidate.Add(lGridDilateImage.Rotate180());
            lImageCandidates.Add(lDilateImage.Rotate90());
            lGridImageCandidate.Add(lGridDilateImage.Rotate90());
            lImageCandidates.Add(lDilateImage.Rotate270());
            lGridImageCandidate.Add(lGridDilateImage.Rotate270());
            lImageCandidates.Add(lDilateImage.Mirror());
            lGridImageCandidate.Add(lGridDilateImage.Mirror());
            lImageCandidates.Add(lDilateImage.Flip());
            lGridImageCandidate.Add(lGridDilateImage.Flip());

            // Each 45-degree-step rotation gets RemoveWhiteArea applied afterwards, the same step
            // the unrotated templates got, in both the match and grid lists.
            Image.ImageGrey lRotated = lDilateImage.Rotate(45, 1);
            lRotated = lRotated.RemoveWhiteArea();
            lImageCandidates.Add(lRotated);
            Image.ImageGrey lGridRotated = lGridDilateImage.Rotate(45, 1);
            lGridRotated = lGridRotated.RemoveWhiteArea();
            lGridImageCandidate.Add(lGridRotated);
            lRotated = lDilateImage.Rotate(135, 1);
            lRotated = lRotated.RemoveWhiteArea();
            lImageCandidates.Add(lRotated);
            lGridRotated = lGridDilateImage.Rotate(135, 1);
            lGridRotated = lGridRotated.RemoveWhiteArea();
            lGridImageCandidate.Add(lGridRotated);
            lRotated = lDilateImage.Rotate(225, 1);
            lRotated = lRotated.RemoveWhiteArea();
            lImageCandidates.Add(lRotated);
            lGridRotated = lGridDilateImage.Rotate(225, 1);
            lGridRotated = lGridRotated.RemoveWhiteArea();
            lGridImageCandidate.Add(lGridRotated);
            lRotated = lDilateImage.Rotate(315, 1);
            lRotated = lRotated.RemoveWhiteArea();
            lImageCandidates.Add(lRotated);
            lGridRotated = lGridDilateImage.Rotate(315, 1);
            lGridRotated = lGridRotated.RemoveWhiteArea();
            lGridImageCandidate.Add(lGridRotated);
          }
          catch (Exception)
          {
            int lPairCount = Math.Min(lImageCandidates.Count, lGridImageCandidate.Count);
            lImageCandidates.RemoveRange(lPairCount, lImageCandidates.Count - lPairCount);
            lGridImageCandidate.RemoveRange(lPairCount, lGridImageCandidate.Count - lPairCount);
          }
        }
      }

      // Top-left positions run from 0 to page size minus template size, so every window fits
      // inside the page. The same bounds serve rotated candidates of other sizes, because
      // FindMatch clips each scan to its own template's size.
      BBRectangle lSearchBounds = new BBRectangle(0, 0, lWidth-lImageWidth, lHeight-lImageHeight);

      if (results == null)
      {
        results = new List<MatchItem>();
      }

      // The indicator carries value 0, the lowest possible difference sum, so RemoveDuplicates
      // never replaces it with a later candidate. For a SearchPage rotated 90 or 270 degrees its
      // box takes SearchRectangle's width and height swapped.
      MatchItem searchRectIndicator = new MatchItem(new BBPoint((int)SearchRectangle.X, (int)SearchRectangle.Y), 0);
      if (SearchPage != null)
      {
        if (SearchPage.Rotate == 90 || SearchPage.Rotate == 270)
        {
          searchRectIndicator.BoundingBox = new BBRectangle((int)SearchRectangle.X, (int)SearchRectangle.Y, (int)SearchRectangle.Height, (int)SearchRectangle.Width);
        }
        else
        {
          searchRectIndicator.BoundingBox = new BBRectangle((int)SearchRectangle.X, (int)SearchRectangle.Y, (int)SearchRectangle.Width, (int)SearchRectangle.Height);
        }
      }
      else
      {
        searchRectIndicator.BoundingBox = new BBRectangle((int)SearchRectangle.X, (int)SearchRectangle.Y, (int)SearchRectangle.Width, (int)SearchRectangle.Height);
      }
      // The indicator is added only to an empty result list, so repeated calls that share results
      // seed it once.
      if (searchPageUsedForTemplate && results.Count == 0)
      {
        results.Add(searchRectIndicator);
      }
 
      // Each candidate gets an equal share of the remaining progress. Example: 10 candidates after
      // progressBase 0.2 give steps of 0.08, so the first candidate runs up to p = 1 - 0.08 x 9 =
      // 0.28 and the last up to 1.
      int fullRound = lImageCandidates.Count;
      float progressIncrease = (1.0f - progressBase) / fullRound;

      int tIndex = -1;
      foreach (Image.ImageGrey lTestImage in lImageCandidates)
      {
        tIndex++;
        // Templates reduced to at most one pixel in both directions are skipped without a search.
        if (lTestImage.Width <= 1 && lTestImage.Height <= 1)
        {
          continue;
        }
        List<MatchItem> lMatchResults = null;
        Stopwatch timeSearch = new Stopwatch();
        timeSearch.Start();

        float p = 1.0f - progressIncrease * (--fullRound);
        // Match and grid templates are paired by index, which is why the two candidate lists must
        // stay the same length; the alternate list passed here is always empty.
        lMatchResults = SearchWithGrid(pReport, lSearchBounds, pSensitivity, lGridImage, lOriginalImage, lTestImage, lGridImageCandidate[tIndex], new List<byte[,]>(), true, pProgressHandler, progressBase, pCancelChecker, p);
        progressBase = p;

        timeSearch.Stop();

        // Cancellation is checked after each candidate, and results is replaced rather than
        // cleared, so a list the caller still holds elsewhere keeps its earlier contents.
        if (pCancelChecker())
        {
          // if user cancell the search
          // clear results and break
          results = new List<MatchItem>();
          break;
        }

        if (lMatchResults != null && lMatchResults.Count > 0)
        {
          // The offsets are added to each box's X and Y before merging, so new hits are compared
          // with earlier ones in shifted coordinates.
          if (offseX != 0 || offsetY !=0)
          {
            var lResultCount = lMatchResults.Count;
            for (int i = 0; i < lResultCount; ++i)
            {
              lMatchResults[i].BoundingBox = new BBRectangle(lMatchResults[i].BoundingBox.X + offseX, lMatchResults[i].BoundingBox.Y + offsetY, lMatchResults[i].BoundingBox.Width, lMatchResults[i].BoundingBox.Height);
            }
          }
          // RemoveDuplicates may swap better candidates into results in place, and only the
          // remaining new hits are appended.
          lMatchResults = RemoveDuplicates(results, lMatchResults);
          results.AddRange(lMatchResults);
        }
      }

      List<BBRectangleF> lRects = new List<BBRectangleF>();
      foreach (MatchItem item in results)
      {
        lRects.Add(item.BoundingBox);
      }

      pProgressHandler(progressBase);

      return lRects;
    }

    /// <summary>
    /// Filters candidateList against inputList and returns the candidates to append. For each
    /// candidate the existing box with the largest overlap is found. With no overlap the candidate
    /// is kept. With overlap under a quarter of that box's area it is kept unless that box contains
    /// it. Otherwise it counts as the same hit and, if its Value is lower, replaces that item at
    /// the same index in inputList. Candidates are not compared with each other.
    /// </summary>
    protected List<MatchItem> RemoveDuplicates(List<MatchItem> inputList, List<MatchItem> candidateList)
    {
      List<MatchItem> lRst = new List<MatchItem>();
      int lInputCount = inputList.Count;
      int lCandidateCount = candidateList.Count;
      

      List<double> lInputArea = new List<double>();
      for (int i = 0; i < lInputCount; ++i)
      {
        lInputArea.Add(GetSize(inputList[i].BoundingBox));
      }

      List<double> lCandidateArea = new List<double>();

      for (int i = 0; i < lCandidateCount; ++i)
      {
        lCandidateArea.Add(GetSize(candidateList[i].BoundingBox));       
      }

      for (int i = 0; i < lCandidateCount; ++i)
      {
        double lMaxArea = 0;
        int lIntersectIndex = -1;
        BBRectangleF lIntersection = BBRectangleF.Empty;
        bool lContains = false;
        for (int j = 0; j < lInputCount; ++j)
        {
          lIntersection = BBRectangleF.Intersect(inputList[j].BoundingBox, candidateList[i].BoundingBox);
          if (!lIntersection.IsEmpty)
          {
            double iC = GetSize(lIntersection);
            if (iC > lMaxArea)
            {
              lMaxArea = iC;
              lIntersectIndex = j;
              lContains = inputList[j].BoundingBox.Contains(candidateList[i].BoundingBox);
            }
          }
        }

        if (lIntersectIndex == -1)
        {
          lRst.Add(candidateList[i]);
        }
        else
        {
          // Example: an existing 40 x 40 box (area 1600) and a 300-pixel intersection give 0.1875,
          // below 0.25, so a partly overlapping neighbour is kept; a 600-pixel intersection gives
          // 0.375 and counts as the same hit.
          double ratio = lMaxArea / lInputArea[lIntersectIndex];
          if (ratio < 1.0f / 4)
          {
            if (!lContains)
            {
              lRst.Add(candidateList[i]);
            }
          }
          else
          {
            // A lower Value means a smaller difference sum, so the better of the two items stays
            // in the list.
            if (candidateList[i].Value < inputList[lIntersectIndex].Value)
            {
              inputList.RemoveAt(lIntersectIndex);
              inputList.Insert(lIntersectIndex, candidateList[i]);
            }
          }
        }
      }

      return lRst;
    }

    private double GetSize(BBRectangleF pRect)
    {
      return pRect.Width * pRect.Height;
    }

    /// <summary>
    /// Coarse-to-fine search over byte arrays. It builds a template pyramid until a side would drop
    /// below 4, downsamples the image to the same depth, matches over region at the coarsest level
    /// and refines each hit at every finer level. When the main template finds nothing around a
    /// hit, that level's alternates are tried in turn. Hit points are at the finest level, and
    /// boxes take the full template size.
    /// </summary>
    private List<MatchItem> SearchWithGrid(StringBuilder pReport, BBRectangle region, int pSensitivity, byte[,] pImage, byte[,] pTemplate, List<byte[,]> pAlternateTemplates, bool pOutputStatus, HandlerFloat pProgressHandler, float progressBase, HandlerRetBool pCancelChecker)
    {
      int lImageWidth = pTemplate.GetUpperBound(0) + 1;
      int lImageHeight = pTemplate.GetUpperBound(1) + 1;

      List<byte[,]> lGridDownsampleList = new List<byte[,]>();
      lGridDownsampleList.Add(pTemplate);
      byte[,] lCurrentGridInput = pTemplate;

      // A level is refused, and the loop ends, as soon as either side would be under 4, so every
      // level kept after the first is at least 4 x 4.
      while (true)
      {
        Image.ImageGrey lGridInputImage = new Image.ImageGrey(lCurrentGridInput);
        byte[,] lDownsample = lGridInputImage.Downsample().Image2ByteArray();
        int lDownsampleWidth = lDownsample.GetUpperBound(0) + 1;
        int lDownsampleHeight = lDownsample.GetUpperBound(1) + 1;

        if (lDownsampleWidth < 4 || lDownsampleHeight < 4)
        {
          break;
        }
        lGridDownsampleList.Add(lDownsample);
        lCurrentGridInput = lDownsample;
      }

      int gridRound = lGridDownsampleList.Count;

      List<byte[,]> lSampleList = new List<byte[,]>();
      lSampleList.Add(pImage);
      List<List<byte[,]>> lAlternateDownsampleList = new List<List<byte[,]>>();
      lAlternateDownsampleList.Add(pAlternateTemplates);
      DebugImage(pTemplate, "T");
      foreach (byte[,] alternate in pAlternateTemplates)
      {
        DebugImage(alternate, "A");
      }
      DateTime lStart = DateTime.Now;

      // The image is downsampled once per extra template level so image and template share a scale
      // at each level; alternates are reduced with Dilation, which halves each side by 2 x 2
      // averaging.
      for (int i = 1; i < gridRound; i++)
      {
        Image.ImageGrey lSampleImage = new Image.ImageGrey(pImage);
        pImage = lSampleImage.Downsample().Image2ByteArray();
        lSampleList.Add(pImage);

        List<byte[,]> lAlternates = new List<byte[,]>();
        foreach (byte[,] alternate in pAlternateTemplates)
        {
          lAlternates.Add(Dilation(alternate));
        }
        lAlternateDownsampleList.Add(lAlternates);
        pAlternateTemplates = lAlternates;
      }

      TimeSpan ts;
      if (pOutputStatus)
      {
        progressBase += 0.2f;
        pProgressHandler(progressBase);

        ts = DateTime.Now - lStart;
        pReport.AppendLine("Downsampling: " + ts.TotalSeconds);
      }

      if (pCancelChecker())
      {
        return new List<MatchItem>();
      }

      int round = gridRound - 1;
      pTemplate = lGridDownsampleList[round];
      pImage = lSampleList[round];

      int lTemplateWidth = pTemplate.GetUpperBound(0) + 1;
      int lTemplateHeight = pTemplate.GetUpperBound(1) + 1;
      int lImageGridWidth = pImage.GetUpperBound(0) + 1;
      int lImageGridHeight = pImage.GetUpperBound(1) + 1;

      // Tolerance: the template's dark-pixel fraction (pixels under 254) is folded to at most 0.5
      // and floored at 0.08 + 0.01 x clamp(10 - sensitivity, 0, 10). Higher sensitivity shrinks
      // the adjusted part and with it the floor.
      float lImgNonWhitePixelRatio = (float)GetNonWhitePixelCount(lGridDownsampleList[0]) / (float)(lImageWidth * lImageHeight);
      float minThreshold = 10;
      float lImgNonWhitePixelAdjustedPart = minThreshold - pSensitivity;
      if (lImgNonWhitePixelAdjustedPart < 0)
      {
        lImgNonWhitePixelAdjustedPart = 0;
      }
      if (lImgNonWhitePixelAdjustedPart > minThreshold)
      {
        lImgNonWhitePixelAdjustedPart = minThreshold;
      }

      float lLowerBound = 0.08f + 0.01f * lImgNonWhitePixelAdjustedPart;
      if (lImgNonWhitePixelRatio > 0.5f)
      {
        lImgNonWhitePixelRatio = 1.0f - lImgNonWhitePixelRatio;
      }
      if (lImgNonWhitePixelRatio < lLowerBound)
      {
        lImgNonWhitePixelRatio = lLowerBound;
      }

      // The divisor grows with sensitivity: a base of 2, or 1.6 without status output, times 1 + 3
      // x (10 - adjusted) / 10. Example: sensitivity 5 gives adjusted 5 and divisor 2 x 2.5 = 5,
      // so a fraction of 0.3 gives a finest-level ratio of 0.06.
      float divisor = (pOutputStatus) ? 2 : 1.6f;
      divisor += divisor * ((minThreshold - lImgNonWhitePixelAdjustedPart) / minThreshold) * 3;
      float gridLimitRatio = lImgNonWhitePixelRatio / divisor;
      float progressIncrease = 0;

      float temRatio = gridLimitRatio;
      // With more than one level the ratio starts at the full fraction at the coarsest level and
      // falls linearly to gridLimitRatio at the finest: for 0.3, 0.06 and three levels the rounds
      // use 0.3, 0.18 and 0.06.
      if (round > 0)
      {
        temRatio = lImgNonWhitePixelRatio;
        progressIncrease = (temRatio - gridLimitRatio) / round;
      }

      // limit is the allowed sum of absolute differences: template area times ratio, rounded,
      // times 255. Example: a 10 x 6 coarse template at ratio 0.3 allows round(18) x 255 = 4590.
      int limit = (int)(System.Math.Round((double)(lTemplateWidth * lTemplateHeight * temRatio)) * 255);

      // the key is the position code (uint, BBPoint converted to code)
      // the value is MatchItem, which include position and value
      Dictionary<uint, MatchItem> matchedDictionary = new Dictionary<uint, MatchItem>();
      lStart = DateTime.Now;

      // The region is divided by 2 to the power of levels minus one, treating each level as half
      // the one before: with three levels exStep is 4, and a region at x 100 with width 500
      // becomes x 25, width 125.
      int exStep = (int)System.Math.Round(System.Math.Pow(2, gridRound - 1));
      BBRectangle exRegion = new BBRectangle(region.X / exStep, region.Y / exStep, region.Width / exStep, region.Height/ exStep);

      // Top-left positions are limited so that the template fits inside this level's image.
      BBRectangle lSearchBounds = new BBRectangle(0, 0, lImageGridWidth - lTemplateWidth, lImageGridHeight - lTemplateHeight);
      exRegion.Intersect(lSearchBounds);
      GridMatch foundList = FindMatch(pImage, pTemplate, limit, exRegion, pCancelChecker);
      StoreFoundMatch(matchedDictionary, foundList);

      if (round > 0)
      {
        BestMatchDictionary(matchedDictionary);
      }

      if (pOutputStatus)
      {
        pReport.AppendLine("Round: " + round + ", " + foundList.Count + " matches");
      }

      float lleftProgress = 1.0f - progressBase;
      if (round > 0)
      {
        lleftProgress /= round;
      }

      // Each pass moves one level finer; a cancel stops refinement and keeps the hits of the last
      // finished level.
      while (round > 0 && !pCancelChecker())
      {
        round--;
        temRatio -= progressIncrease;
        pTemplate = lGridDownsampleList[round];
        pImage = lSampleList[round];

        lTemplateWidth = pTemplate.GetUpperBound(0) + 1;
        lTemplateHeight = pTemplate.GetUpperBound(1) + 1;
        limit = (int)(System.Math.Round((double)(lTemplateWidth * lTemplateHeight * temRatio)) * 255);
        Dictionary<uint, MatchItem> lNextList = new Dictionary<uint, MatchItem>();
        int lMatchItemIndex = 0;
        foreach (uint key in matchedDictionary.Keys)
        {
          lMatchItemIndex++;
          var item = matchedDictionary[key];

          // The refinement window is at least 4 x 4 and grows to a sixteenth of the template size,
          // centred on the parent hit doubled into this level's coordinates. Example: parent (12,
          // 7) with a 40 x 24 template gives a 4 x 4 window starting at (22, 12).
          int w = (int)System.Math.Max(4, System.Math.Ceiling(lTemplateWidth / 16.0));
          int h = (int)System.Math.Max(4, System.Math.Ceiling(lTemplateHeight / 16.0));

          BBRectangle sRegion = new BBRectangle(item.Point.X * 2 - w / 2, item.Point.Y * 2 - h / 2, w, h);

          foundList = FindMatch(pImage, pTemplate, limit, sRegion, pCancelChecker);
          if (foundList.Count == 0)
          {
            var templates = lAlternateDownsampleList[round];
            foreach(var template in templates)
            {
              foundList = FindMatch(pImage, template, limit, sRegion, pCancelChecker);
              if(foundList.Count > 0)
              {
                break;
              }
            }
          }

          // Windows around neighbouring parents can yield the same position; StoreFoundMatch keeps
          // one entry per position.
          StoreFoundMatch(lNextList, foundList);
        }


        if (pOutputStatus)
        {
          progressBase += lleftProgress;
          pProgressHandler(progressBase);
          pReport.AppendLine("Round: " + round + ", " + lNextList.Count + " matches");
        }

        matchedDictionary = lNextList;

        if (round > 0)
        {
          BestMatchDictionary(matchedDictionary);
        }
      }

      

      if (pOutputStatus)
      {
        ts = DateTime.Now - lStart;
        pReport.AppendLine("Search Time: " + ts.TotalSeconds);
      }

      List<BBRectangleF> lBestRects = new List<BBRectangleF>();
      List<MatchItem> bestMatchItem = new List<MatchItem>();
      // Points are finest-level top-left corners, and boxes use the size of the template as passed
      // in, before downsampling.
      foreach (uint key in matchedDictionary.Keys)
      {
        MatchItem item = matchedDictionary[key];
        BBRectangle bounds = new BBRectangle(item.Point, new BBSize(lImageWidth, lImageHeight));
        item.BoundingBox = bounds;
        bestMatchItem.Add(item);
        lBestRects.Add(bounds);
      }


      // fine tune
      if (Configuration.FineTune && matchedDictionary.Count > 0 && !pCancelChecker())
      {
        List<FeatureItem> lTemplateFeatures = null;
        List<List<FeatureItem>> lAlternativeFeaturesList = null;
        if (pOutputStatus && lImgNonWhitePixelAdjustedPart < 8)
        {
          // SeperateIntoFeature whitens the array it scans, and here that array is the caller's
          // pTemplate.
          lTemplateFeatures = SeperateIntoFeature(lGridDownsampleList[0]);
          if (lTemplateFeatures.Count > 0)
          {
            lAlternativeFeaturesList = new List<List<FeatureItem>>();
            foreach (byte[,] alternate in lAlternateDownsampleList[0])
            {
              List<FeatureItem> lAlternateFeatureList = SeperateIntoFeature(alternate);
              lAlternativeFeaturesList.Add(lAlternateFeatureList);
            }
          }

          foreach (FeatureItem feature in lTemplateFeatures)
          {
            DebugImage(feature.Image, "FTR");
          }
        }

        foreach (uint key in matchedDictionary.Keys)
        {
          MatchItem item = matchedDictionary[key];
          BBRectangle bounds = new BBRectangle(item.Point, new BBSize(lImageWidth, lImageHeight));
          bool discard = false;

          if (lTemplateFeatures != null && lTemplateFeatures.Count > 0)
          {
            byte[,] lMatchedArea = GetMatchedImage(pImage, bounds);
            DebugImage(lMatchedArea, "M");
            int featureComparelevel;
            for (int i = 0; i < lTemplateFeatures.Count; i++)
            {
              // The tolerance is a quarter of the feature's larger side plus one: a 12 x 8 feature
              // may sit up to 4 pixels off its template position, and alternate features may
              // differ from it by up to 4 in position and size.
              featureComparelevel = System.Math.Max(lTemplateFeatures[i].Rect.Width, lTemplateFeatures[i].Rect.Height) / 4 + 1;
              byte[,] templateFeatureImage = lTemplateFeatures[i].Image;
              BBRectangle featureRect = lTemplateFeatures[i].Rect;

              List<byte[,]> lAlternateSet = new List<byte[,]>();
              foreach (List<FeatureItem> templateFeatures in lAlternativeFeaturesList)
              {
                if (i < templateFeatures.Count)
                {
                  var p = templateFeatures[i];
                  BBRectangle rect = p.Rect;
                  if (System.Math.Abs(featureRect.X - rect.X) <= featureComparelevel && System.Math.Abs(featureRect.Y - rect.Y) <= featureComparelevel &&
                      System.Math.Abs(featureRect.Width - rect.Width) <= featureComparelevel && System.Math.Abs(featureRect.Height - rect.Height) <= featureComparelevel)
                  {
                    lAlternateSet.Add(p.Image);
                  }
                }
              }

              // The sub-search window spans twice the tolerance from the feature's expected
              // top-left minus the tolerance, clipped to the matched area.
              BBRectangle searchArea = new BBRectangle(featureRect.X - featureComparelevel, featureRect.Y - featureComparelevel, featureComparelevel * 2, featureComparelevel * 2);
              BBRectangle bound2Check = new BBRectangle(0, 0, bounds.Width, bounds.Height);
              searchArea.Intersect(bound2Check);
              VisualSearch lSubSearch = new VisualSearch();
              List<BBRectangleF> lList = lSubSearch.Search(pReport, searchArea, pSensitivity, lMatchedArea, templateFeatureImage, lAlternateSet, false, pProgressHandler, progressBase, pCancelChecker);
              if (lList.Count == 0)
              {
                discard = true;
                break;
              }
            }
          }

          if (!discard)
          {
            lBestRects.Add(bounds);
          }
        }
      }
      return bestMatchItem;
    }

    /// <summary>
    /// Same coarse-to-fine scheme as the byte-array overload, on ImageGrey pyramids and without the
    /// alternate fallback. Progress stays within progressBase and pProgressMaxValue: 20% of that
    /// span after downsampling, then equal steps per refinement round. With Configuration.FineTune
    /// each hit is checked feature by feature against the undilated page, and only hits that pass
    /// are returned; without it every refined hit is returned.
    /// </summary>
    private List<MatchItem> SearchWithGrid(StringBuilder pReport, BBRectangle region, int pSensitivity, Image.ImageGrey pImage, Image.ImageGrey pOriginalImage, Image.ImageGrey pTemplate, Image.ImageGrey pGridImageTemplate, List<byte[,]> pAlternateTemplates, bool pOutputStatus, HandlerFloat pProgressHandler, float progressBase, HandlerRetBool pCancelChecker, float pProgressMaxValue = 1.0f)
    {
      int lImageWidth = pTemplate.Width;
      int lImageHeight = pTemplate.Height;

      List<Image.ImageGrey> lGridDownsampleList = new List<Image.ImageGrey>();
      lGridDownsampleList.Add(pTemplate);
      Image.ImageGrey lCurrentGridInput = pTemplate;

      while (true)
      {
        var lDownsample = lCurrentGridInput.Downsample();
        int lDownsampleWidth = lDownsample.Width;
        int lDownsampleHeight = lDownsample.Height;

        if (lDownsampleWidth < 4 || lDownsampleHeight < 4)
        {
          break;
        }
        lGridDownsampleList.Add(lDownsample);
        lCurrentGridInput = lDownsample;
      }

      int gridRound = lGridDownsampleList.Count;

      List<Image.ImageGrey> lSampleList = new List<Image.ImageGrey>();
      lSampleList.Add(pImage);
      List<List<byte[,]>> lAlternateDownsampleList = new List<List<byte[,]>>();
      lAlternateDownsampleList.Add(pAlternateTemplates);
      DateTime lStart = DateTime.Now;

      for (int i = 1; i < gridRound; i++)
      {
        pImage = pImage.Downsample();
        lSampleList.Add(pImage);
      }

      TimeSpan ts;
      if (pOutputStatus)
      {
        // Example: a progressBase of 0.2 with a maximum of 0.28 moves to 0.2 + 0.08 x 0.2 = 0.216.
        progressBase += (float)((pProgressMaxValue - progressBase) * 0.2);
        pProgressHandler(progressBase);

        ts = DateTime.Now - lStart;
        pReport.AppendLine("Downsampling: " + ts.TotalSeconds);
      }

      if (pCancelChecker())
      {
        return new List<MatchItem>();
      }

      int round = gridRound - 1;
      pTemplate = lGridDownsampleList[round];
      pImage = lSampleList[round];

      int lTemplateWidth = pTemplate.Width;
      int lTemplateHeight = pTemplate.Height;
      int lImageGridWidth = pImage.Width;
      int lImageGridHeight = pImage.Height;

      // The dark fraction comes from the full-size match template; the clamping, floor and divisor
      // then work as in the byte-array overload.
      float lImgNonWhitePixelRatio = (float)GetNonWhitePixelCount(lGridDownsampleList[0]) / (float)(lImageWidth * lImageHeight);
      float minThreshold = 10;
      float lImgNonWhitePixelAdjustedPart = minThreshold - pSensitivity;
      if (lImgNonWhitePixelAdjustedPart < 0)
      {
        lImgNonWhitePixelAdjustedPart = 0;
      }
      if (lImgNonWhitePixelAdjustedPart > minThreshold)
      {
        lImgNonWhitePixelAdjustedPart = minThreshold;
      }

      float lLowerBound = 0.08f + 0.01f * lImgNonWhitePixelAdjustedPart;
      if (lImgNonWhitePixelRatio > 0.5f)
      {
        lImgNonWhitePixelRatio = 1.0f - lImgNonWhitePixelRatio;
      }
      if (lImgNonWhitePixelRatio < lLowerBound)
      {
        lImgNonWhitePixelRatio = lLowerBound;
      }

      float divisor = (pOutputStatus) ? 2 : 1.6f;
      divisor += divisor * ((minThreshold - lImgNonWhitePixelAdjustedPart) / minThreshold) * 3;
      float gridLimitRatio = lImgNonWhitePixelRatio / divisor;
      float progressIncrease = 0;

      float temRatio = gridLimitRatio;
      if (round > 0)
      {
        temRatio = lImgNonWhitePixelRatio;
        progressIncrease = (temRatio - gridLimitRatio) / round;
      }

      int limit = (int)(System.Math.Round((double)(lTemplateWidth * lTemplateHeight * temRatio)) * 255);

      // the key is the position code (uint, BBPoint converted to code)
      // the value is MatchItem, which include position and value
      Dictionary<uint, MatchItem> matchedDictionary = new Dictionary<uint, MatchItem>();
      // Timing restarts here, so the reported search time excludes downsampling.
      lStart = DateTime.Now;

      int exStep = (int)System.Math.Round(System.Math.Pow(2, gridRound - 1));
      BBRectangle exRegion = new BBRectangle(region.X / exStep, region.Y / exStep, region.Width / exStep, region.Height/ exStep);

      BBRectangle lSearchBounds = new BBRectangle(0, 0, lImageGridWidth - lTemplateWidth, lImageGridHeight - lTemplateHeight);
      exRegion.Intersect(lSearchBounds);
      GridMatch foundList = FindMatch(pImage, pTemplate, limit, exRegion, pCancelChecker);
      StoreFoundMatch(matchedDictionary, foundList);

      if (round > 0)
      {
        BestMatchDictionary(matchedDictionary);
      }

      if (pOutputStatus)
      {
        pReport.AppendLine("Round: " + round + ", " + foundList.Count + " matches");
      }

      // The progress left up to pProgressMaxValue is split evenly over the refinement rounds.
      float lleftProgress = pProgressMaxValue - progressBase;
      if (round > 0)
      {
        lleftProgress /= round;
      }

      // No alternate-template fallback happens here: a window that yields nothing simply drops
      // that hit.
      while (round > 0 && !pCancelChecker())
      {
        round--;
        temRatio -= progressIncrease;
        pTemplate = lGridDownsampleList[round];
        pImage = lSampleList[round];

        lTemplateWidth = pTemplate.Width;
        lTemplateHeight = pTemplate.Height;
        limit = (int)(System.Math.Round((double)(lTemplateWidth * lTemplateHeight * temRatio)) * 255);
        Dictionary<uint, MatchItem> lNextList = new Dictionary<uint, MatchItem>();
        int lMatchItemIndex = 0;
        foreach (uint key in matchedDictionary.Keys)
        {
          lMatchItemIndex++;
          var item = matchedDictionary[key];

          int w = (int)System.Math.Max(4, System.Math.Ceiling(lTemplateWidth / 16.0));
          int h = (int)System.Math.Max(4, System.Math.Ceiling(lTemplateHeight / 16.0));

          // The parent point is doubled into this level's coordinates before the window is centred
          // on it.
          BBRectangle sRegion = new BBRectangle(item.Point.X * 2 - w / 2, item.Point.Y * 2 - h / 2, w, h);

          foundList = FindMatch(pImage, pTemplate, limit, sRegion, pCancelChecker);

          StoreFoundMatch(lNextList, foundList);
        }


        if (pOutputStatus)
        {
          progressBase += lleftProgress;
          pProgressHandler(progressBase);
          pReport.AppendLine("Round: " + round + ", " + lNextList.Count + " matches");
        }

        matchedDictionary = lNextList;

        if (round > 0)
        {
          BestMatchDictionary(matchedDictionary);
        }
      }

      

      if (pOutputStatus)
      {
        ts = DateTime.Now - lStart;
        pReport.AppendLine("Search Time: " + ts.TotalSeconds);
      }

      List<BBRectangleF> lBestRects = new List<BBRectangleF>();
      List<MatchItem> bestMatchItem = new List<MatchItem>();
      List<MatchItem> lFineTunedItems = null;
      foreach (uint key in matchedDictionary.Keys)
      {
        MatchItem item = matchedDictionary[key];
        // Boxes take the match template's full size at the finest level.
        BBRectangle bounds = new BBRectangle(item.Point, new BBSize(lImageWidth, lImageHeight));
        item.BoundingBox = bounds;
        bestMatchItem.Add(item);
        lBestRects.Add(bounds);
      }


      // fine tune
      if (Configuration.FineTune)
      {
        // Fine-tuning crops the page image passed as pOriginalImage, the one Search keeps without
        // Dilation.
        byte[,] lOriginalImage = pOriginalImage.Image2ByteArray();
        lFineTunedItems = new List<MatchItem>();
        // When cancelled or with no hits, lFineTunedItems stays empty and is returned as it is, so
        // fine-tuning then yields no matches rather than the unchecked ones.
        if (matchedDictionary.Count > 0 && !pCancelChecker())
        {
          List<FeatureItem> lTemplateFeatures = null;
          List<List<FeatureItem>> lAlternativeFeaturesList = null;
          float lAdjustedPart = lImgNonWhitePixelAdjustedPart;
          if (lAdjustedPart >= 8)
          {
            lAdjustedPart = 5;
          }
          if (pOutputStatus && lAdjustedPart < 8)
          {
            // Features come from the grid template, the version without Dilation, converted to a
            // byte array.
            byte[,] lGridTemplate = pGridImageTemplate.Image2ByteArray();
            lTemplateFeatures = SeperateIntoFeature(lGridTemplate);
            if (lTemplateFeatures.Count > 0)
            {
              lAlternativeFeaturesList = new List<List<FeatureItem>>();
              foreach (byte[,] alternate in lAlternateDownsampleList[0])
              {
                List<FeatureItem> lAlternateFeatureList = SeperateIntoFeature(alternate);
                lAlternativeFeaturesList.Add(lAlternateFeatureList);
              }
            }

            foreach (FeatureItem feature in lTemplateFeatures)
            {
              DebugImage(feature.Image, "FTR");
            }
          }

          foreach (uint key in matchedDictionary.Keys)
          {
            MatchItem item = matchedDictionary[key];
            BBRectangle bounds = new BBRectangle(item.Point, new BBSize(lImageWidth, lImageHeight));
            bool discard = false;

            // Without template features, either because none were found or because pOutputStatus
            // is false, every hit passes.
            if (lTemplateFeatures != null && lTemplateFeatures.Count > 0)
            {
              byte[,] lMatchedArea = GetMatchedImage(lOriginalImage, bounds);
              DebugImage(lMatchedArea, "M");
              int featureComparelevel;
              for (int i = 0; i < lTemplateFeatures.Count; i++)
              {
                featureComparelevel = System.Math.Max(lTemplateFeatures[i].Rect.Width, lTemplateFeatures[i].Rect.Height) / 4 + 1;
                byte[,] templateFeatureImage = lTemplateFeatures[i].Image;
                BBRectangle featureRect = lTemplateFeatures[i].Rect;

                List<byte[,]> lAlternateSet = new List<byte[,]>();
                // lAlternativeFeaturesList is null only when there are no template features, and
                // then this loop is never reached.
                foreach (List<FeatureItem> templateFeatures in lAlternativeFeaturesList)
                {
                  // Alternate features are paired with template features by index and used only
                  // when their rectangle is within the tolerance in position and size.
                  if (i < templateFeatures.Count)
                  {
                    var p = templateFeatures[i];
                    BBRectangle rect = p.Rect;
                    if (System.Math.Abs(featureRect.X - rect.X) <= featureComparelevel && System.Math.Abs(featureRect.Y - rect.Y) <= featureComparelevel &&
                        System.Math.Abs(featureRect.Width - rect.Width) <= featureComparelevel && System.Math.Abs(featureRect.Height - rect.Height) <= featureComparelevel)
                    {
                      lAlternateSet.Add(p.Image);
                    }
                  }
                }

                BBRectangle searchArea = new BBRectangle(featureRect.X - featureComparelevel, featureRect.Y - featureComparelevel, featureComparelevel * 2, featureComparelevel * 2);
                BBRectangle bound2Check = new BBRectangle(0, 0, bounds.Width, bounds.Height);
                searchArea.Intersect(bound2Check);
                // An exception from a sub-search is ignored, so that feature counts as found and
                // does not cause the hit to be discarded.
                try
                {
                  VisualSearch lSubSearch = new VisualSearch();
                  List<BBRectangleF> lList = lSubSearch.Search(pReport, searchArea, pSensitivity, lMatchedArea, templateFeatureImage, lAlternateSet, false, pProgressHandler, progressBase, pCancelChecker);
                  if (lList.Count == 0)
                  {
                    discard = true;
                    break;
                  }
                }
                catch (Exception)
                {
                }
              }
            }

            if (!discard)
            {
              lBestRects.Add(bounds);
              lFineTunedItems.Add(item);
            }
          }
        }
      }
      if (lFineTunedItems == null)
      {
        return bestMatchItem;
      }
      return lFineTunedItems;
    }

    /// <summary>
    /// Returns a left-right mirror: column i takes column width - 1 - i, so in a 5-wide image
    /// columns 0 and 4 swap and column 2 stays.
    /// </summary>
    private byte[,] MirrorImage(byte[,] pImage)
    {
      int lWidth = pImage.GetUpperBound(0) + 1;
      int lHeight = pImage.GetUpperBound(1) + 1;
      byte[,] lResult = new byte[lWidth, lHeight];
      for (int j = 0; j < lHeight; j++)
      {
        for (int i = 0; i < lWidth; i++)
        {
          lResult[i, j] = pImage[lWidth - 1 - i, j];
        }
      }
      return lResult;
    }

    /// <summary>
    /// Returns an upside-down copy: row j takes row height - 1 - j.
    /// </summary>
    private byte[,] FlipImage(byte[,] pImage)
    {
      int lWidth = pImage.GetUpperBound(0) + 1;
      int lHeight = pImage.GetUpperBound(1) + 1;
      byte[,] lResult = new byte[lWidth, lHeight];
      for (int i = 0; i < lWidth; i++)
      {
        for (int j = 0; j < lHeight; j++)
        {
          lResult[i, j] = pImage[i, lHeight - 1 - j];
        }
      }
      return lResult;
    }

    /// <summary>
    /// Returns a half-turn copy: pixel (x, y) goes to (width - 1 - x, height - 1 - y), same size as
    /// the input.
    /// </summary>
    private byte[,] RotateImage180(byte[,] pImage)
    {
      int lWidth = pImage.GetUpperBound(0) + 1;
      int lHeight = pImage.GetUpperBound(1) + 1;
      byte[,] lResult = new byte[lWidth, lHeight];
      for (int j = 0; j < lHeight; j++)
      {
        for (int i = 0; i < lWidth; i++)
        {
          lResult[lWidth - 1 - i, lHeight - 1 - j] = pImage[i, j];
        }
      }
      return lResult;
    }

    /// <summary>
    /// Rotates a quarter turn clockwise with y pointing down: pixel (x, y) goes to (height - 1 - y,
    /// x), and the result is height x width. In a 3 x 2 image, top-left (0, 0) becomes (1, 0), the
    /// top-right of the 2 x 3 result.
    /// </summary>
    private byte[,] RotateImage90(byte[,] pImage)
    {
      int lWidth = pImage.GetUpperBound(0) + 1;
      int lHeight = pImage.GetUpperBound(1) + 1;
      byte[,] lResult = new byte[lHeight, lWidth];
      for (int j = 0; j < lHeight; j++)
      {
        for (int i = 0; i < lWidth; i++)
        {
          lResult[lHeight - 1 - j, i] = pImage[i, j];
        }
      }
      return lResult;
    }

    /// <summary>
    /// Rotates a quarter turn counter-clockwise with y pointing down: pixel (x, y) goes to (y,
    /// width - 1 - x). In a 3 x 2 image, top-left (0, 0) becomes (0, 2), the bottom-left of the 2 x
    /// 3 result.
    /// </summary>
    private byte[,] RotateImage270(byte[,] pImage)
    {
      int lWidth = pImage.GetUpperBound(0) + 1;
      int lHeight = pImage.GetUpperBound(1) + 1;
      byte[,] lResult = new byte[lHeight, lWidth];
      for (int j = 0; j < lHeight; j++)
      {
        for (int i = 0; i < lWidth; i++)
        {
          lResult[j, lWidth - 1 - i] = pImage[i, j];
        }
      }
      return lResult;
    }

    /// <summary>
    /// Converts an image 0-255 byte representation to a row-major byte array.
    /// </summary>
    protected unsafe byte[] ImageToByte(byte[,] inputImage)
    {
      // Pixel (i, j) lands at index j x width + i, written in that order through a pinned pointer.
      int lWidth = inputImage.GetUpperBound(0) + 1;
      int lHeight = inputImage.GetUpperBound(1) + 1;
      byte[] lBytes = new byte[lWidth * lHeight];
      fixed (byte* ptr = lBytes)
      {
        byte* p = ptr;
        for (int j = 0; j < lHeight; j++)
        {
          for (int i = 0; i < lWidth; i++)
          {
            *(p++) = inputImage[i, j];
          }
        }
      }
      return lBytes;
    }

    /// <summary>
    /// Merges matches into storage keyed by PositionCode. For a position already present only the
    /// stored item's Value is lowered, so the stored object and its point stay the same.
    /// </summary>
    private void StoreFoundMatch(Dictionary<uint, MatchItem> storage, GridMatch foundList)
    {
      if (foundList.Count == 0)
      {
        return;
      }
      uint key;
      MatchItem exitingMatch;
      foreach (MatchItem item in foundList)
      {
        key = item.PositionCode;
        if (!storage.TryGetValue(key, out exitingMatch))
        {
          storage.Add(key, item);
        }
        // if there already is a value for this position
        // keep the match with higher scores
        else if (item.Value < exitingMatch.Value)
        {
          exitingMatch.Value = item.Value;
        }
      }
    }

    private void BestMatchDictionary(Dictionary<uint, MatchItem> serarchResults)
    {
      int maximumKeys = 100;
      int realSenstetivity = 255;
      if (serarchResults.Count > maximumKeys)
      {
        List<int> allValues = new List<int>();
        foreach(var r in serarchResults.Keys)
        {
          allValues.Add(serarchResults[r].Value);
        }
        allValues.Sort();
        int top = serarchResults.Count - 1;
        realSenstetivity = allValues[top];
        List<uint> removeKeys = new List<uint>(serarchResults.Keys);
        foreach(uint key in removeKeys)
        {
          if (serarchResults[key].Value > realSenstetivity)
          {
            serarchResults.Remove(key);
          }
        }
      }
    }

    private void DebugImage(byte[,] image, string tag)
    {

    }

    /// <summary>
    /// Copies the bounds area out of memImage into a new width x height array; bounds must lie
    /// inside memImage or the indexing throws IndexOutOfRangeException.
    /// </summary>
    private byte[,] GetMatchedImage(byte[,] memImage, BBRectangle bounds)
    {
      byte[,] lArray = new byte[bounds.Width, bounds.Height];
      for (int i = 0; i < bounds.Width; i++)
      {
        for (int j = 0; j < bounds.Height; j++)
        {
          lArray[i, j] = memImage[bounds.X + i, bounds.Y + j];
        }
      }
      return lArray;
    }

    /// <summary>
    /// Crops to dark pixels plus a one-pixel margin. When nothing is dark, the image is returned
    /// as it is.
    /// </summary>
    private byte[,] TrimImage(byte[,] pImage)
    {
      var lWidth = pImage.GetUpperBound(0) + 1;
      var lHeight = pImage.GetUpperBound(1) + 1;

      int lTrimTop = -1;
      for (int j = 0; j < lHeight && lTrimTop == -1; j++)
      {
        for (int i = 0; i < lWidth; i++)
        {
          if (pImage[i, j] < 254)
          {
            lTrimTop = j;
            break;
          }
        }
      }
      // Once a top row is found a dark pixel exists, so the bottom, left and right scans also find
      // a value.
      if (lTrimTop == -1)
      {
        return pImage;
      }

      int lTrimBottom = -1;
      for (int j = lHeight - 1; j >= 0 && lTrimBottom == -1; j--)
      {
        for (int i = 0; i < lWidth; i++)
        {
          if (pImage[i, j] < 254)
          {
            lTrimBottom = j;
            break;
          }
        }
      }

      int lTrimLeft = -1;
      for (int i = 0; i < lWidth && lTrimLeft == -1; i++)
      {
        for (int j = 0; j < lHeight; j++)
        {
          if (pImage[i, j] < 254)
          {
            lTrimLeft = i;
            break;
          }
        }
      }


      int lTrimRight = -1;
      for (int i = lWidth - 1; i >= 0 && lTrimRight == -1; i--)
      {
        for (int j = 0; j < lHeight; j++)
        {
          if (pImage[i, j] < 254)
          {
            lTrimRight = i;
            break;
          }
        }
      }

      // Example: dark pixels in columns 3..7 and rows 2..5 of a 10 x 10 image give a crop from (2,
      // 1) of size 7 x 6.
      lTrimLeft = Math.Max(0, lTrimLeft - 1);
      lTrimTop = Math.Max(0, lTrimTop - 1);
      lTrimRight = Math.Min(lWidth - 1, lTrimRight + 1);
      lTrimBottom = Math.Min(lHeight - 1, lTrimBottom + 1);

      BBRectangle lCrop = new BBRectangle(lTrimLeft, lTrimTop, lTrimRight - lTrimLeft + 1, lTrimBottom - lTrimTop + 1);
      byte[,] lTrimImage = GetMatchedImage(pImage, lCrop);

      return lTrimImage;
    }

    /// <summary>
    /// Thresholds to two levels: values inside [pBlackHold, pWhiteHold] become 0, others become
    /// 254. The weights put 0.30 on the byte at offset 2, which is red in Format32bppArgb.
    /// </summary>
    private byte[,] Image2ByteArrayGrey(Bitmap pBitmap, int pBlackHold = 0, int pWhiteHold = 253)
    {
      // Fast white and black with gray grading, and output black<->gray<->white gradiant
      int pLutLength = 256;
      byte[] lLookUpTable = new byte[pLutLength];
      // Example with the defaults 0 and 253: grey 200 becomes 0 and pure white 255 becomes 254,
      // the value GetNonWhitePixelCount and the trims treat as white.
      for (int i = 0; i < pLutLength; ++i)
      {
        if (i < pBlackHold || i > pWhiteHold)
        {
          lLookUpTable[i] = 254;
        }
        else
        {
          lLookUpTable[i] = 0;
        }
      }

      int L = pBitmap.Width;
      int T = pBitmap.Height;
      // Requesting Format32bppArgb makes every pixel 4 bytes whatever the source format; rows
      // start Stride bytes apart, and the bitmap is unlocked after reading.
      BitmapData bmd = pBitmap.LockBits(new Rectangle(0, 0, L, T), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
      byte[,] imageGrey = new byte[L, T];

      for (int i = 0; i < T; i++)
      {
        int j = 0;
        unsafe
        {
          byte* row = (byte*)bmd.Scan0 + (i * bmd.Stride);
          for (int k = 0; k < L; k++)
          {
            var val = (byte)(row[j + 2] * 0.30f + row[j + 1] * 0.59f + row[j] * 0.11f);
            imageGrey[k, i] = lLookUpTable[val];
            j += 4;
          }
        }
      }

      pBitmap.UnlockBits(bmd);

      return imageGrey;
    }

    /// <summary>
    /// The same luminance weighting as the overload above without thresholding; the weights sum to
    /// 1, so each value stays in 0..255, stored as [x, y].
    /// </summary>
    public unsafe byte[,] Image2ByteArrayGrey(System.Drawing.Bitmap pBitmap)
    {
      int L = pBitmap.Width;
      int T = pBitmap.Height;
      BitmapData bmd = pBitmap.LockBits(new Rectangle(0, 0, L, T), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
      byte[,] imageGrey = new byte[L, T];

      for (int i = 0; i < T; i++)
      {
        int j = 0;
        unsafe
        {
          byte* row = (byte*)bmd.Scan0 + (i * bmd.Stride);
          for (int k = 0; k < L; k++)
          {
            var val = (byte)(row[j + 2] * 0.30f + row[j + 1] * 0.59f + row[j] * 0.11f);
            imageGrey[k, i] = val;
            j += 4;
          }
        }
      }

      pBitmap.UnlockBits(bmd);

      return imageGrey;
    }

    /// <summary>
    /// Upper cap for the histogram window in RenderPage, RenderPageArea and Search; being a public
    /// mutable static, a change affects every instance.
    /// </summary>
    public static int WHITE_MIN = 250;

    /// <summary>
    /// Halves each side, rounding up, by averaging each 2 x 2 block, and at odd edges only
    /// in-bounds pixels count. Example: a 5 x 3 array gives 3 x 2, and output (2, 0) averages
    /// source (4, 0) and (4, 1) only.
    /// </summary>
    private byte[,] Dilation(byte[,] pImage)
    {
      int lWidth = pImage.GetUpperBound(0) + 1;
      int lHeight = pImage.GetUpperBound(1) + 1;
      int lXHalf = lWidth / 2 + (lWidth % 2 == 0 ? 0 : 1);
      int lYHalf = lHeight / 2 + (lHeight % 2 == 0 ? 0 : 1);

      byte[,] bbDilate = new byte[lXHalf, lYHalf];

      for (int i = 0; i < lXHalf; ++i)
      {
        for (int j = 0; j < lYHalf; ++j)
        {
          int lSum = 0;
          int lCount = 0;
          int imgX = i * 2;
          int imgY = j * 2;
          int imgX1 = imgX + 1;
          int imgY1 = imgY + 1;
          AddPixel(pImage, lWidth, lHeight, imgX, imgY, ref lSum, ref lCount);
          AddPixel(pImage, lWidth, lHeight, imgX1, imgY, ref lSum, ref lCount);
          AddPixel(pImage, lWidth, lHeight, imgX, imgY1, ref lSum, ref lCount);
          AddPixel(pImage, lWidth, lHeight, imgX1, imgY1, ref lSum, ref lCount);

          if (lCount > 0)
          {
            bbDilate[i, j] = (byte)(lSum / lCount);
          }
        }
      }

      return bbDilate;
    }

    /// <summary>
    /// Adds a pixel to the running sum and count only when (x, y) is inside the image, which lets
    /// the averaging handle odd-sized edges.
    /// </summary>
    private void AddPixel(byte[,] bytes, float lWidth, float lHeight, int x, int y, ref int sum, ref int count)
    {
      if (x >= 0 && x < lWidth && y >= 0 && y < lHeight)
      {
        sum += bytes[x, y];
        ++count;
      }
    }

    /// <summary>
    /// Slides sub over every top-left position in searchBounds, clipped to the image and to
    /// positions where sub fits, and scores each by the sum of absolute pixel differences.
    /// Positions scoring under limit are grouped so one lowest-score match is kept per
    /// neighbourhood of half the template size. Cancellation, checked every 8 columns, returns an
    /// empty GridMatch.
    /// </summary>
    private GridMatch FindMatch(byte[,] mem, byte[,] sub, int limit, BBRectangle searchBounds, HandlerRetBool pCancelChecker)
    {
      int Tx = mem.GetUpperBound(0) + 1;
      int Ty = mem.GetUpperBound(1) + 1;

      int bx = sub.GetUpperBound(0) + 1;
      int by = sub.GetUpperBound(1) + 1;

      int x1 = System.Math.Max(0, searchBounds.X);
      int y1 = System.Math.Max(0, searchBounds.Y);
      int x2 = System.Math.Min(searchBounds.Right, Tx - bx);
      int y2 = System.Math.Min(searchBounds.Bottom, Ty - by);

      int[,] results = new int[x2 - x1 + 1, y2 - y1 + 1];
      int maxSum = 254 * bx * by;
      int halfWidth = bx / 2;
      int halfHeight = by / 2;
      // Grid cells are four half-sizes wide, about twice the template, so a match range of one
      // half-size around a point reaches at most the adjacent cells.
      int threadSearchWidth = halfWidth * 4;
      int threadSearchHeight = halfHeight * 4;

      // Compute the sum of pixel intensities in the template image.
      double searchTotalSum = 0;
      for (int j = 0; j < bx; ++j)
      {
        for (int k = 0; k < by; ++k)
        {
          searchTotalSum += sub[j, k];
        }
      }



      // annulus[r] holds the sum of the bx pixels of row r starting at column scanX, and the
      // window sum rolls by adding the new bottom row and subtracting the previous top row.
      // Example with by = 3 and y1 = 0: rows 0 and 1 are summed first, scanY 0 adds row 2, and
      // scanY 1 adds row 3 and subtracts row 0.
      double[] annulus = new double[y2 + by + 1];

      for (int scanX = x1; scanX <= x2; ++scanX)
      {
        if (scanX % 8 == 0 && pCancelChecker())
        {
          return new GridMatch(searchBounds, threadSearchWidth, threadSearchHeight);
        }

        double sum = 0;
        for (int k = 0; k <= y2 + by; ++k)
        {
          annulus[k] = 0;
        }
        // Precalulate annulus for first point.
        for (int i = 0; i < by - 1; ++i)
        {
          for (int j = 0; j < bx; ++j)
          {
            annulus[y1 + i] += mem[scanX + j, y1 + i];
          }
          sum += annulus[y1 + i];
        }

        // Scan image looking for the template.
        double prevPixelSum = 0;
        for (int scanY = y1; scanY <= y2; ++scanY)
        {
          for (int j = 0; j < bx; ++j)
          {
            annulus[scanY + by - 1] += mem[scanX + j, scanY + by - 1];
          }
          sum -= prevPixelSum;
          sum += annulus[scanY + by - 1];

          prevPixelSum = annulus[scanY];


          // A window averaging 254 or more is taken as blank paper and scored int.MaxValue, which
          // never falls under limit, so empty areas never match.
          if (sum >= maxSum)
          {
            results[scanX - x1, scanY - y1] = int.MaxValue;
            continue;
          }

          // Compute sum of absolute differences
          int totalDiff = 0;
          int totalSum = 0;
          bool exceed = true;

          // Here x runs over template rows and y over columns. Once the running difference passes
          // limit both loops stop; the partial total is already above limit, so the position is
          // rejected below.
          for (int x = 0; exceed && x < by; ++x)
          {
            for (int y = 0; exceed && y < bx; ++y)
            {
              int memX = scanX + y;
              int memY = scanY + x;

              // Get pixel intensities. Black in memory is 0, white is 255
              var memPixel = mem[memX, memY];
              // Black in template is 0, white is 255
              var subPixel = sub[y, x];

              totalSum += memPixel;

              // Compute the difference between black in the template, and black in the full image.
              int diff = System.Math.Abs(memPixel - subPixel);
              totalDiff += diff;

              if (totalDiff > limit)
              {
                exceed = false;
              }
            }
          }

          if (totalSum >= maxSum)
          {
            results[scanX - x1, scanY - y1] = int.MaxValue;
            continue;
          }

          results[scanX - x1, scanY - y1] = totalDiff;
        }
      }
      GridMatch lGridWithMatched = new GridMatch(searchBounds, threadSearchWidth, threadSearchHeight);

      for (int scanX = x1; scanX <= x2; scanX++)
      {
        if (scanX % 8 == 0 && pCancelChecker())
        {
          return new GridMatch(searchBounds, threadSearchWidth, threadSearchHeight);
        }

        for (int scanY = y1; scanY <= y2; scanY++)
        {
          int diff = results[scanX - x1, scanY - y1];
          // Only positions under limit become matches. A position within half the template size of
          // an existing match replaces that match's point and value when it scores lower;
          // otherwise it starts a new match.
          if (diff < limit)
          {
            MatchItem exisitingMatchInRegion = lGridWithMatched.FindCurrentMatch(scanX, scanY, halfWidth, halfHeight);

            if (exisitingMatchInRegion != null)
            {
              if (diff < exisitingMatchInRegion.Value)
              {
                exisitingMatchInRegion.Point = new BBPoint(scanX, scanY);
                exisitingMatchInRegion.Value = diff;
              }
            }
            else
            {
              lGridWithMatched.AddMatchItem(new MatchItem(new BBPoint(scanX, scanY), diff));
            }
          }


        }
      }
      return lGridWithMatched;
    }


    /// <summary>
    /// Same scoring as the byte-array overload, reading pixels through pinned pointers into each
    /// image's Data, where row y starts at RowsIndexes[y] and pixels within a row are consecutive.
    /// </summary>
    private GridMatch FindMatch(Image.ImageGrey MT, Image.ImageGrey JT, int limit, BBRectangle searchBounds, HandlerRetBool pCancelChecker)
    {
      int Tx = MT.Width;
      int Ty = MT.Height;

      int bx = JT.Width;
      int by = JT.Height;

      int x1 = System.Math.Max(0, searchBounds.X);
      int y1 = System.Math.Max(0, searchBounds.Y);
      int x2 = System.Math.Min(searchBounds.Right, Tx - bx);
      int y2 = System.Math.Min(searchBounds.Bottom, Ty - by);

      int[,] results = new int[x2 - x1 + 1, y2 - y1 + 1];
      int maxSum = 254 * bx * by;
      int halfWidth = bx / 2;
      int halfHeight = by / 2;
      int threadSearchWidth = halfWidth * 4;
      int threadSearchHeight = halfHeight * 4;

      // Compute the sum of pixel intensities in the template image.
      double searchTotalSum = 0;
      unsafe
      {
        fixed (byte* ptrJT = JT.Data)
        {
          for (int j = 0; j < by; ++j)
          {
            byte* jtRow = ptrJT + JT.RowsIndexes[j];
            for (int k = 0; k < bx; ++k)
            {
              searchTotalSum += *(jtRow++);
            }
          }
        }
      }


      double[] annulus = new double[y2 + by + 1];
      unsafe
      {
        fixed (byte* ptr = MT.Data, jt = JT.Data)
        {
          for (int scanX = x1; scanX <= x2; ++scanX)
          {
            if (scanX % 8 == 0 && pCancelChecker())
            {
              return new GridMatch(searchBounds, threadSearchWidth, threadSearchHeight);
            }

            double sum = 0;
            for (int k = 0; k <= y2 + by; ++k)
            {
              annulus[k] = 0;
            }
            // Precalulate annulus for first point.
            for (int i = 0; i < by - 1; ++i)
            {
              byte* mtRow = ptr + MT.RowsIndexes[y1 + i] + scanX;
              for (int j = 0; j < bx; ++j)
              {
                annulus[y1 + i] += *(mtRow++);
              }
              sum += annulus[y1 + i];
            }

            // Scan image looking for the template.
            double prevPixelSum = 0;
            for (int scanY = y1; scanY <= y2; ++scanY)
            {
              {
                byte* mtRow = ptr + MT.RowsIndexes[scanY + by - 1] + scanX;
                for (int j = 0; j < bx; ++j)
                {
                  annulus[scanY + by - 1] += *(mtRow++);
                }
              }
              sum -= prevPixelSum;
              sum += annulus[scanY + by - 1];

              prevPixelSum = annulus[scanY];


              if (sum >= maxSum)
              {
                results[scanX - x1, scanY - y1] = int.MaxValue;
                continue;
              }

              // Compute sum of absolute differences
              int totalDiff = 0;
              int totalSum = 0;
              bool exceed = true;

              {
                for (int x = 0; exceed && x < by; ++x)
                {
                  byte* mtRow = ptr + MT.RowsIndexes[scanY + x] + scanX;
                  byte* jtRow = jt + JT.RowsIndexes[x];
                  for (int y = 0; exceed && y < bx; ++y)
                  {
                    // Get pixel intensities. Black in memory is 0, white is 255
                    byte memPixel = *(mtRow++);
                    // Black in template is 0, white is 255
                    byte subPixel = *(jtRow++);

                    totalSum += memPixel;

                    // Compute the difference between black in the template, and black in the full image.
                    int diff = System.Math.Abs(memPixel - subPixel);
                    totalDiff += diff;

                    if (totalDiff > limit)
                    {
                      exceed = false;
                    }
                  }
                }
              }

              if (totalSum >= maxSum)
              {
                results[scanX - x1, scanY - y1] = int.MaxValue;
                continue;
              }

              results[scanX - x1, scanY - y1] = totalDiff;
            }
          }
        }
      }

      GridMatch lGridWithMatched = new GridMatch(searchBounds, threadSearchWidth, threadSearchHeight);

      for (int scanX = x1; scanX <= x2; scanX++)
      {
        if (scanX % 8 == 0 && pCancelChecker())
        {
          return new GridMatch(searchBounds, threadSearchWidth, threadSearchHeight);
        }

        for (int scanY = y1; scanY <= y2; scanY++)
        {
          int diff = results[scanX - x1, scanY - y1];
          if (diff < limit)
          {
            MatchItem exisitingMatchInRegion = lGridWithMatched.FindCurrentMatch(scanX, scanY, halfWidth, halfHeight);

            if (exisitingMatchInRegion != null)
            {
              if (diff < exisitingMatchInRegion.Value)
              {
                exisitingMatchInRegion.Point = new BBPoint(scanX, scanY);
                exisitingMatchInRegion.Value = diff;
              }
            }
            else
            {
              lGridWithMatched.AddMatchItem(new MatchItem(new BBPoint(scanX, scanY), diff));
            }
          }


        }
      }
      return lGridWithMatched;
    }

    /// <summary>
    /// Bucket grid over a search region that stores matches in cells of searchWidth x searchHeight,
    /// so a nearby-match lookup scans only the point's cell and, near a cell edge, its neighbours.
    /// Cell sizes must be positive, which the callers meet for templates at least 2 x 2; a 1-pixel
    /// side would give a zero cell and a DivideByZeroException.
    /// </summary>
    private class GridMatch : IEnumerable<MatchItem>
    {
      BBRectangle searchRegion;
      List<MatchItem>[,] matchedList;
      int searchWidth;
      int searchHeight;
      int searchGridX;
      int searchGridY;
      public GridMatch(BBRectangle pRectangle, int pGridWidth, int pGridHeight)
      {
        searchRegion = pRectangle;
        searchWidth = pGridWidth;
        searchHeight = pGridHeight;

        // One extra cell per axis covers points on the far edge; a region width of 100 with cells
        // of 40 gives 3 columns.
        searchGridX = pRectangle.Width / searchWidth + 1;
        searchGridY = pRectangle.Height / searchHeight + 1;

        matchedList = new List<MatchItem>[searchGridX, searchGridY];
        for (int i = 0; i < searchGridX; i++)
        {
          for (int j = 0; j < searchGridY; j++)
          {
            matchedList[i, j] = new List<MatchItem>();
          }
        }
      }
      public int Count
      {
        get
        {
          int lCount = 0;
          for (int i = 0; i < searchGridX; i++)
          {
            for (int j = 0; j < searchGridY; j++)
            {
              lCount += matchedList[i, j].Count;
            }
          }
          return lCount;
        }
      }
      /// <summary>
      /// The point must lie within the region measured from its origin, or the computed cell index
      /// falls outside the array.
      /// </summary>
      public void AddMatchItem(MatchItem pMatchItem)
      {
        int offsetToSearchX = pMatchItem.Point.X - searchRegion.X;
        int offsetToSearchY = pMatchItem.Point.Y - searchRegion.Y;
        offsetToSearchX /= searchWidth;
        offsetToSearchY /= searchHeight;
        matchedList[offsetToSearchX, offsetToSearchY].Add(pMatchItem);
      }
      /// <summary>
      /// Returns the lowest-value stored match within range of (pX, pY), or null. A point further
      /// than the range from every edge of its cell needs only its own cell; otherwise the adjacent
      /// cells toward the near edges, diagonals included, are searched too.
      /// </summary>
      public MatchItem FindCurrentMatch(int pX, int pY, int pMatchRangeWidth, int pMatchRangeHeight)
      {
        int toRectX = pX - searchRegion.X;
        int toRectY = pY - searchRegion.Y;
        int exIndexX = toRectX / searchWidth;
        int exIndexY = toRectY / searchHeight;
        MatchItem lReturnValue = FindCurrentMatch(matchedList[exIndexX, exIndexY], pX, pY, pMatchRangeWidth, pMatchRangeHeight, null);

        int exOffsetX = toRectX % searchWidth;
        int exOffsetY = toRectY % searchHeight;

        if (exOffsetX > pMatchRangeWidth && exOffsetY > pMatchRangeHeight && searchWidth - exOffsetX > pMatchRangeWidth && searchHeight - exOffsetY > pMatchRangeHeight)
        {
          return lReturnValue;
        }

        if (exOffsetX <= pMatchRangeWidth)
        {
          if (exIndexX > 0)
          {
            lReturnValue = FindCurrentMatch(matchedList[exIndexX - 1, exIndexY], pX, pY, pMatchRangeWidth, pMatchRangeHeight, lReturnValue);
            if (exOffsetY <= pMatchRangeHeight)
            {
              if (exIndexY > 0)
              {
                lReturnValue = FindCurrentMatch(matchedList[exIndexX - 1, exIndexY - 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, lReturnValue);
              }
            }
            else if (searchHeight - exOffsetY <= pMatchRangeHeight)
            {
              if (exIndexY < searchGridY - 1)
              {
                lReturnValue = FindCurrentMatch(matchedList[exIndexX - 1, exIndexY + 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, lReturnValue);
              }
            }
          }
        }
        else if (searchWidth - exOffsetX <= pMatchRangeWidth)
        {
          if (exIndexX < searchGridX - 1)
          {
            lReturnValue = FindCurrentMatch(matchedList[exIndexX + 1, exIndexY], pX, pY, pMatchRangeWidth, pMatchRangeHeight, lReturnValue);
            if (exOffsetY < pMatchRangeHeight)
            {
              if (exIndexY > 0)
              {
                lReturnValue = FindCurrentMatch(matchedList[exIndexX + 1, exIndexY - 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, lReturnValue);
              }
            }
            else if (searchHeight - exOffsetY <= pMatchRangeHeight)
            {
              if (exIndexY < searchGridY - 1)
              {
                lReturnValue = FindCurrentMatch(matchedList[exIndexX + 1, exIndexY + 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, lReturnValue);
              }
            }
          }
        }

        if (exOffsetY <= pMatchRangeHeight)
        {
          if (exIndexY > 0)
          {
            lReturnValue = FindCurrentMatch(matchedList[exIndexX, exIndexY - 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, lReturnValue);
          }
        }
        else if (searchHeight - exOffsetY <= pMatchRangeHeight)
        {
          if (exIndexY < searchGridY - 1)
          {
            lReturnValue = FindCurrentMatch(matchedList[exIndexX, exIndexY + 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, lReturnValue);
          }
        }

        return lReturnValue;
      }
      /// <summary>
      /// Keeps pPrevMatchItem unless an item in the list lies within range on both axes with a
      /// lower value; when nothing was found yet, the first in-range item is taken.
      /// </summary>
      private MatchItem FindCurrentMatch(List<MatchItem> pMatchItems, int pX, int pY, int pMatchRangeWidth, int pMatchRangeHeight, MatchItem pPrevMatchItem)
      {
        foreach (var item in pMatchItems)
        {
          if (System.Math.Abs(pX - item.Point.X) <= pMatchRangeWidth && System.Math.Abs(pY - item.Point.Y) <= pMatchRangeHeight)
          {
            if (pPrevMatchItem == null)
            {
              pPrevMatchItem = item;
            }
            else if (item.Value < pPrevMatchItem.Value)
            {
              pPrevMatchItem = item;
            }
          }
        }
        return pPrevMatchItem;
      }
      /// <summary>
      /// Enumerates cell by cell with the x index outer, not in insertion order.
      /// </summary>
      public IEnumerator<MatchItem> GetEnumerator()
      {
        for (int i = 0; i < searchGridX; i++)
        {
          for (int j = 0; j < searchGridY; j++)
          {
            foreach (var item in matchedList[i, j])
            {
              yield return item;
            }
          }
        }
      }
      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
      {
        for (int i = 0; i < searchGridX; i++)
        {
          for (int j = 0; j < searchGridY; j++)
          {
            foreach (var item in matchedList[i, j])
            {
              yield return item;
            }
          }
        }
      }
    }

    /// <summary>
    /// A connected dark region cut from a template, with Rect giving its position and size within
    /// that template.
    /// </summary>
    private class FeatureItem
    {
      private byte[,] image;
      private BBRectangle rect;
      public FeatureItem(byte[,] pImage, BBRectangle pRect)
      {
        image = pImage;
        rect = pRect;
      }
      public byte[,] Image
      {
        get
        {
          return image;
        }
      }
      public BBRectangle Rect
      {
        get
        {
          return rect;
        }
      }
    }
    /// <summary>
    /// A match with its top-left Point and a Value that is a difference sum, so lower is better;
    /// BoundingBox stays empty until the search fills it in.
    /// </summary>
    public class MatchItem
    {
      private BBPoint point;
      private int value;
      private BBRectangle boundingBox;

      public MatchItem(BBPoint pPoint, int pValue)
      {
        Point = pPoint;
        Value = pValue;
        BoundingBox = BBRectangle.Empty;
      }

      public BBPoint Point
      {
        get
        {
          return point;
        }
        set
        {
          point = value;
        }
      }
      public int Value
      {
        get
        {
          return value;
        }
        set
        {
          this.value = value;
        }
      }

      public BBRectangle BoundingBox
      {
        get
        {
          return boundingBox;
        }
        set
        {
          boundingBox = value;
        }
      }

      /// <summary>
      /// Packs X into the upper 16 bits and adds Y, so (3, 5) gives 196613; codes are distinct only
      /// while both coordinates are in 0..65535.
      /// </summary>
      public uint PositionCode
      {
        get
        {
          return (uint)((Point.X << 16) + Point.Y);
        }
      }

      public override string ToString()
      {
        return "X:" + Point.X + "  Y:" + Point.Y + " Value:" + Value;
      }
    }



    /// <summary>
    /// Counts pixels below 254, the value treated as white throughout this class.
    /// </summary>
    private int GetNonWhitePixelCount(byte[,] pImage)
    {
      int lWidth = pImage.GetUpperBound(0) + 1;
      int lHeight = pImage.GetUpperBound(1) + 1;

      int lCount = 0;
      for (int i = 0; i < lWidth; ++i)
      {
        for (int j = 0; j < lHeight; ++j)
        {
          int lPixel = pImage[i, j];

          if (lPixel < 254)
          {
            lCount++;
          }
        }
      }

      return lCount;
    }



    /// <summary>
    /// Same count for an ImageGrey, walking each row from RowsIndexes through a pinned pointer.
    /// </summary>
    private unsafe int GetNonWhitePixelCount(Image.ImageGrey pImage)
    {
      int lWidth = pImage.Width;
      int lHeight = pImage.Height;
      byte[,] imageBits = pImage.Image2ByteArray();

      int lCount = 0;
      fixed (byte* ptr = pImage.Data)
      {
        for (int i = 0; i < lHeight; ++i)
        {
          byte* p = ptr + pImage.RowsIndexes[i];
          for (int j = 0; j < lWidth; ++j)
          {
            int lPixel = *(p++);

            if (lPixel < 254)
            {
              lCount++;
            }
          }
        }
      }

      return lCount;
    }




    /// <summary>
    /// Splits an image into connected dark regions and keeps those usable as features: a trimmed
    /// crop over 25 pixels, under a third of the image area, and no dark pixel on the crop's
    /// border. The passed array is consumed, because FindFeature sets each region's pixels to 255,
    /// while lCopy keeps the original for cropping.
    /// </summary>
    private List<FeatureItem> SeperateIntoFeature(byte[,] pImage)
    {
      int lWidth = pImage.GetUpperBound(0) + 1;
      int lHeight = pImage.GetUpperBound(1) + 1;

      byte[,] lCopy = new byte[lWidth, lHeight];
      for (int i = 0; i < lWidth; ++i)
      {
        for (int j = 0; j < lHeight; ++j)
        {
          lCopy[i, j] = pImage[i, j];
        }
      }


      int area = lWidth * lHeight;
      int subArea = 0;
      bool[,] visited = new bool[lWidth, lHeight];

      List<FeatureItem> results = new List<FeatureItem>();
      // Each pass whitens at least its starting dark pixel, so the loop ends once no pixel under
      // 254 is left.
      while (true)
      {
        byte[,] newImage = new byte[lWidth, lHeight];
        for (int i = 0; i < lWidth; ++i)
        {
          for (int j = 0; j < lHeight; ++j)
          {
            newImage[i, j] = 254;
            visited[i, j] = false;
          }
        }

        int x = -1;
        int y = -1;
        bool notFound = true;
        for (int i = 0; notFound && i < lWidth; ++i)
        {
          for (int j = 0; notFound && j < lHeight; ++j)
          {
            byte lPixel = pImage[i, j];

            if (lPixel < 254)
            {
              notFound = false;
              x = i;
              y = j;
            }
          }
        }

        if (x < 0 && y < 0)
        {
          break;
        }

        FindFeature(pImage, newImage, visited, x, y);

        BBRectangle rect;

        // The crop is cut from lCopy, not from the region image, so it shows everything in the
        // box. Its border is dark when the region reaches the image edge or another dark pixel
        // lies within one pixel of the box.
        newImage = TrimImage(newImage, lCopy, 1, out rect);
        int imageW = newImage.GetUpperBound(0) + 1;
        int imageH = newImage.GetUpperBound(1) + 1;

        bool outBoard = false;
        for (int i = 0; i < imageW; i++)
        {
          if (newImage[i, 0] < 254 || newImage[i, imageH - 1] < 254)
          {
            outBoard = true;
            break;
          }
        }
        if (!outBoard)
        {
          for (int j = 0; j < imageH; j++)
          {
            if (newImage[0, j] < 254 || newImage[imageW - 1, j] < 254)
            {
              outBoard = true;
              break;
            }
          }
        }
        int newImageArea = (imageW) * (imageH);

        // Example: a 60 x 40 template (area 2400) accepts crops from 26 to 799 pixels, so a 5 x 5
        // crop is rejected and a 6 x 5 one accepted.
        if (!outBoard)
        {
          if (newImageArea > 25)
          {
            if (newImageArea < area / 3)
            {

              subArea += newImageArea;
              results.Add(new FeatureItem(newImage, rect));
            }
          }
        }
      }
      return results;
    }

    /// <summary>
    /// Flood-fills the 4-connected region of pixels under 254 from (x, y) with an explicit stack,
    /// copying each into destImage and setting it to 255 in sourceImage. Pixels are marked visited
    /// when popped, so a pixel pushed twice is handled once.
    /// </summary>
    private void FindFeature(byte[,] sourceImage, byte[,] destImage, bool[,] visited, int x, int y)
    {
      Stack<Point> lStack = new Stack<Point>();
      int xLimit = sourceImage.GetUpperBound(0);
      int yLimit = sourceImage.GetUpperBound(1);
      lStack.Push(new Point(x, y));
      while (lStack.Count > 0)
      {
        Point lCurretPoint = lStack.Pop();
        int lCheckX = lCurretPoint.X;
        int lCheckY = lCurretPoint.Y;
        if (!visited[lCheckX, lCheckY])
        {
          visited[lCheckX, lCheckY] = true;
          byte lSource = sourceImage[lCheckX, lCheckY];
          if (lSource < 254)
          {
            destImage[lCheckX, lCheckY] = lSource;
            sourceImage[lCheckX, lCheckY] = 255;

            if (lCheckX > 0)
            {
              lStack.Push(new Point(lCheckX - 1, lCheckY));
            }
            if (lCheckY > 0)
            {
              lStack.Push(new Point(lCheckX, lCheckY - 1));
            }

            if (lCheckX < xLimit)
            {
              lStack.Push(new Point(lCheckX + 1, lCheckY));
            }

            if (lCheckY < yLimit)
            {
              lStack.Push(new Point(lCheckX, lCheckY + 1));
            }
          }
        }
      }
    }

    /// <summary>
    /// Finds the box of pixels under 254 in pImage, grows it by pExpand within the image, and
    /// returns that area cut from pSource with pRect set to it. If the box already fills pImage, or
    /// nothing is dark, pSource itself is returned with the full rectangle. pSource must be at
    /// least as large as pImage.
    /// </summary>
    private byte[,] TrimImage(byte[,] pImage, byte[,] pSource, int pExpand, out BBRectangle pRect)
    {
      int lWidth = pImage.GetUpperBound(0) + 1;
      int lHeight = pImage.GetUpperBound(1) + 1;

      int lTrimX = int.MaxValue;
      int lTrimY = int.MaxValue;
      int lTrimRight = int.MinValue;
      int lTrimBottom = int.MinValue;

      for (int x = 0; x < lWidth; x++)
      {
        for (int y = 0; y < lHeight; y++)
        {
          float pixel = pImage[x, y];
          if (pixel < 254f)
          {
            if (x < lTrimX)
            {
              lTrimX = x;
            }

            if (y < lTrimY)
            {
              lTrimY = y;
            }

            if (x > lTrimRight)
            {
              lTrimRight = x;
            }

            if (y > lTrimBottom)
            {
              lTrimBottom = y;
            }
          }
        }
      }

      if ((lTrimX == 0 && lTrimY == 0 && lTrimRight == lWidth - 1 && lTrimBottom == lHeight - 1)
         || (lTrimX == int.MaxValue && lTrimY == int.MaxValue && lTrimRight == int.MinValue && lTrimBottom == int.MinValue))
      {
        pRect = new BBRectangle(0, 0, lWidth, lHeight);
        return pSource;
      }

      lTrimX = Math.Max(0, lTrimX - pExpand);
      lTrimY = Math.Max(0, lTrimY - pExpand);
      lTrimRight = Math.Min(lWidth - 1, lTrimRight + pExpand);
      lTrimBottom = Math.Min(lHeight - 1, lTrimBottom + pExpand);
      int newWidth = lTrimRight - lTrimX + 1;
      int newHeight = lTrimBottom - lTrimY + 1;

      pRect = new BBRectangle(lTrimX, lTrimY, newWidth, newHeight);
      byte[,] lcropSource = new byte[newWidth, newHeight];

      for (int j = 0; j < newWidth; j++)
      {
        for (int k = 0; k < newHeight; k++)
        {
          lcropSource[j, k] = pSource[j + lTrimX, k + lTrimY];
        }
      }

      return lcropSource;
    }
  }
}
