/*
 * Finds where a template region of a rendered PDF page appears on another rendered page, using
 * coarse-to-fine grey-level template matching. RenderTemplate renders the chosen rectangle and
 * stores the size filter's measurements (max length, colours, image flag) in fields, which
 * RenderPage2ImageGrey reads back. RenderPage and RenderPageArea render the search page, or a tile
 * from GetPageAreas, into an ImageGrey using the configuration's limits. Search dilates page and
 * template, builds rotated and mirrored variants, and runs Search2 on each; Search2 matches on
 * downsampled pyramids and refines candidates level by level, optionally rejecting matches that
 * lack the template's connected features. GridMatch buckets nearby hits so each cluster keeps only
 * its lowest score.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Application.Rendering.VisualSearch.Image;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Core.Application.Rendering.VisualSearch
{
    public partial class VisualSearch2 : VisualSearchBase
    {
        /// <summary>
        /// Upper cap on the grey range passed to ImageGrey by RenderPage, RenderPageArea and
        /// Search. Any larger right bound, WHITE included, is lowered to it. It is a mutable
        /// static, so a change affects every instance and every later call.
        /// </summary>
        public static int WHITE_MIN = 250;

        /// <summary>
        /// Right grey bound used when colour filtering is off or vector colours are in use. It is
        /// above WHITE_MIN, so while that stays at 250 the bound is always lowered to 250.
        /// </summary>
        private const byte WHITE = 254;

        /// <summary>
        /// Smallest and largest object sizes measured by the template render's GraphicsSizeFilter,
        /// converted to GDI sizes at the end of RenderTemplate.
        /// </summary>
        protected SizeF m_oMinSize;
        protected SizeF m_oMaxSize;
        /// <summary>
        /// Length limit for RenderPage2ImageGrey. RenderTemplate sets it to the filter's MaxLength,
        /// or to float.MaxValue when large objects are not filtered.
        /// </summary>
        protected float m_fMaxLength;
        protected float m_fScale;
        /// <summary>
        /// Whether the filter reported an image in the last template render. It is passed back into
        /// the filter by RenderPage2ImageGrey.
        /// </summary>
        protected bool m_bHasImage;
        /// <summary>
        /// Colours measured in the last template render, or null when colour filtering is off. Fed
        /// back into the filter by RenderPage2ImageGrey and exposed by GetColorSet.
        /// </summary>
        protected HashSet<BBColor> m_oMeasureColorSet;
        public BBRectangleF SearchRectangle { get; set; }

        public VisualSearchConfig Configuration { get; set; }
        public Page SearchPage { get; set; }
        /// <summary>
        /// When true, RenderTemplate limits the template render by the configured colours and max
        /// length. When false, it records the template's render scale in Configuration.Scale, which
        /// later page renders divide by.
        /// </summary>
        public bool UseSearchConfigWhenRenderingTemplate { get; set; }

        /// <summary>
        /// Starts with a fresh VisualSearchConfig and no search page. Template renders start in the
        /// mode that records their scale instead of applying search limits.
        /// </summary>
        public VisualSearch2()
        {
            this.UseSearchConfigWhenRenderingTemplate = false;
            this.Configuration = new VisualSearchConfig();
            this.SearchPage = null;
        }

        #region Render Helpers

        /// <summary>
        /// Renders a page straight into the caller's bitmap, with no size or colour filter set up.
        /// The bitmap is locked as 32bpp ARGB and its memory is wrapped as a render surface. The
        /// page is drawn at the given scale on a transparent background with anti-aliasing, then
        /// the bitmap is unlocked. The bitmap's dimensions are used as they are, so the caller must
        /// size it to match the scale.
        /// </summary>
        public void RenderPage2Bitmap(Bitmap bmp, Page page, float scale, IAnnotationDimInfo pAnnotationDimInfo)
        {
            IPDFGraphicsFactory factory = PDFFactory.Worker.GetActiveGraphicsFactory();
            // The WriteOnly lock in Format32bppArgb gives the renderer a buffer in its own layout.
            // Width, height, Stride and Scan0 are handed to the surface directly, so the drawing
            // lands in the bitmap without a copy.
            BitmapData bitmapData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

            using (IRenderSurface sRenderSurface = factory.CreateRenderSurface(bitmapData.Width, bitmapData.Height, bitmapData.Stride, bitmapData.Scan0))
            using (APDFGraphics sGraphics = APDFGraphics.FromImage(sRenderSurface, APDFGraphicsType.Normal, 1.0f))
            {
                // A transparent clear leaves undrawn pixels with zero alpha rather than white,
                // unlike the grey-image renderers below.
                sGraphics.Clear(BBColor.Transparent);
                sGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
                sGraphics.InterpolationMode = PDFInterpolationMode.NearestNeighbor;
                sGraphics.PixelOffsetMode = PDFPixelOffsetMode.Half;
                DrawParams drawParams = new DrawParams()
                {
                    NoSmoothing = true,
                    AnnotationDimInfo = pAnnotationDimInfo
                };
                {
                    // An empty ClipRect with BaseScale 1 renders the whole page at the requested
                    // scale.
                    var req = new RenderServices.RenderServiceRequest(page) {
                        Graphics = sGraphics,
                        ClipRect = BBRectangleF.Empty,
                        DrawParams = drawParams,
                        Scale = scale,
                        BaseScale = 1f
                    };
                    RenderService.ProcessRenderRequest(req);
                }
            }
            
            // Unlocking comes only after both using blocks have ended, so the surface and graphics
            // are disposed before the buffer they point into is released.
            bmp.UnlockBits(bitmapData);
        }

        /// <summary>
        /// Renders a whole page at pDPI into an ImageGrey, with the configuration's filter limits.
        /// Pixel size is page size times DPI/72: a 612 by 792 page at 144 DPI gives scale 2 and a
        /// 1224 by 1584 bitmap. Annotations are drawn only when SearchMarkups is set. The grey
        /// range is chosen by the same rule Search uses for the template, so page and template are
        /// thresholded alike.
        /// </summary>
        public ImageGrey RenderPage(Document pDoc, int pPageNum, int pDPI, IAnnotationDimInfo pAnnotationDimInfo)
        {
            float scale = (float) pDPI / 72f;
            Page sPage = pDoc.DocCatalog.Pages[pPageNum];
            // Sizes are truncated to whole pixels. Unlike RenderPage2ImageGrey, a result of zero
            // is not raised to 1.
            int sWidth = (int) ((float) sPage.Width * scale);
            int sHeight = (int) ((float) sPage.Height * scale);
            PDFBitmap sBitmap;
            sBitmap = new PDFBitmap(sWidth, sHeight, PDFPixelFormat.Format32bppArgb);
            sBitmap.AsRenderSurface(PDFFactory.Worker.GetActiveGraphicsFactory(), delegate (IRenderSurface surface)
            {
                APDFGraphics sGraphics;
                GraphicsSizeFilter sFilter;

                sGraphics = surface.PDFGraphicsFactory.CreatePDFGraphicsExtended(surface,
                                                                                 APDFGraphicsType.Normal,
                                                                                 out sFilter);
                // White background, so areas with nothing drawn take the light end of the grey
                // range.
                sGraphics.Clear(BBColor.White);
                // After RenderTemplate has run without search limits, Configuration.Scale is the
                // template's render scale. The max length is therefore rescaled to this render: a
                // template at scale 1 and a page at scale 2 doubles the allowed length.
                float scaleAdjustment = scale / Configuration.Scale;
                // The filter is initialised before the render request, so its length, colour and
                // image settings apply to everything drawn on this surface.
                sFilter.InitializeDrawLimitMode(
                                                Configuration.MaxLength * scaleAdjustment,
                                                Configuration.GetSelectedColors(),
                                                Configuration.HasImage);
                sGraphics.SmoothingMode = PDFSmoothingMode.None;
                sGraphics.InterpolationMode = PDFInterpolationMode.NearestNeighbor;
                sGraphics.PixelOffsetMode = PDFPixelOffsetMode.Half;
                DrawParams drawParams = new DrawParams()
                {
                    DrawAnnotations = Configuration.SearchMarkups,
                    NoSmoothing = true,
                    AnnotationDimInfo = pAnnotationDimInfo,
                };

                {
                    var req = new RenderServices.RenderServiceRequest(sPage) {
                        Graphics = sGraphics,
                        ClipRect = BBRectangleF.Empty,
                        DrawParams = drawParams,
                        Scale = scale,
                        BaseScale = 1f,
                    };
                    RenderService.ProcessRenderRequest(req);
                }
                // The graphics is disposed inside the delegate, before the bitmap is converted to
                // grey.
                sGraphics.Dispose();
            });
            var minGrey = 0;
            var maxGrey = 0;
            // Without colour filtering, or with vector colours, the range is 0 to WHITE; otherwise
            // it is the configured histogram bounds. Either way the right bound is capped at
            // WHITE_MIN, so histogram bounds 30 and 252 become 30 and 250.
            if (!(Configuration.FilterColors) || Configuration.UseVectorColors)
            {
                minGrey = 0;
                maxGrey = WHITE;
            }
            else
            {
                minGrey = Configuration.HistogramLeft;
                maxGrey = Configuration.HistogramRight;
            }

            if (maxGrey > WHITE_MIN)
                maxGrey = WHITE_MIN;

            var sImage = new ImageGrey(sBitmap, minGrey, maxGrey);
            // The bitmap is disposed once it has been converted; only the ImageGrey leaves the
            // method.
            sBitmap.Dispose();
            return sImage;
        }
        
        /// <summary>
        /// Splits the page's pixel area at pDPI into a cutNumber by cutNumber grid of tiles. Each
        /// tile is widened and heightened by the template size and pulled back by the same amount,
        /// so a symbol straddling a tile border still fits wholly inside one tile. Template width
        /// and height are in page units and are scaled like the page. cutNumber must be positive,
        /// because zero divides by zero.
        /// </summary>
        public List<BBRectangleF> GetPageAreas(Document pDoc, int pPageNum, int pDPI, int cutNumber = 2, int templateWidth = 0, int templateHeight = 0)
        {
            float scale = pDPI / 72f;
            Page sPage = pDoc.DocCatalog.Pages[pPageNum];

            var sWidth = (int)(sPage.Width * scale);
            var sHeight = (int)(sPage.Height * scale);

            // Integer division drops the remainder, so with odd sizes the tiles can stop a few
            // pixels short of the page's right or bottom edge.
            int partWidth = sWidth / cutNumber;
            int partHeight = sHeight / cutNumber;
            var templateWidth_p = (int)(templateWidth * scale);
            var templateHeight_p = (int)(templateHeight * scale);

            var partRects = new List<BBRectangleF>();

            // The outer loop runs over columns, so the tiles are listed column by column: (0,0),
            // (0,1), (1,0), (1,1) for cutNumber 2.
            for (var i = 0; i < cutNumber; i++)
                for (var j = 0; j < cutNumber; j++)
                {
                    // Starts are clamped at 0, but the size is always part plus template. Example:
                    // a 612 by 792 page at 72 DPI with cutNumber 2 and a 50 by 40 template gives
                    // parts of 306 by 396. Tile (1, 0) is then X 256, Y 0, width 356, height 436.
                    var partRect = new BBRectangleF(Math.Max(partWidth * i - templateWidth_p, 0), Math.Max(partHeight * j - templateHeight_p, 0), (float)partWidth + templateWidth_p, (float)partHeight + templateHeight_p);
                    partRects.Add(partRect);
                }

            return partRects;
        }


        /// <summary>
        /// Renders only a pixel rectangle of the page, such as a tile from GetPageAreas, into a
        /// bitmap the size of that rectangle. area is in pixels at pDPI, not in page units: its
        /// width and height size the bitmap directly. It is also the ClipRect, so only that part of
        /// the page is requested.
        /// </summary>
        public ImageGrey RenderPageArea(Document pDoc, int pPageNum, int pDPI, BBRectangleF area, IAnnotationDimInfo pAnnotationDimInfo)
        {
            float scale = pDPI / 72f;
            Page sPage = pDoc.DocCatalog.Pages[pPageNum];
            // The area's width and height are truncated to whole pixels. A tile from GetPageAreas
            // already holds whole numbers.
            var sBitmap = new PDFBitmap((int)area.Width, (int)area.Height, PDFPixelFormat.Format32bppArgb);

            sBitmap.AsRenderSurface(PDFFactory.Worker.GetActiveGraphicsFactory(), delegate (IRenderSurface surface)
            {
                APDFGraphics sGraphics;
                GraphicsSizeFilter sFilter;

                sGraphics = surface.PDFGraphicsFactory.CreatePDFGraphicsExtended(surface, APDFGraphicsType.Normal,
                                                                                 out sFilter);
                sGraphics.Clear(BBColor.White);
                float scaleAdjustment = scale / Configuration.Scale;
                sFilter.InitializeDrawLimitMode(
                    Configuration.MaxLength * scaleAdjustment,
                    Configuration.GetSelectedColors(),
                    Configuration.HasImage);

                // Translating by the negated area origin moves the area's corner to the bitmap
                // origin. For a tile at X 256, page pixel column 256 is drawn into bitmap column
                // 0. The translation is set before the render request so every drawing call uses
                // it.
                sGraphics.TranslateTransform(-1 * area.X, -1 * area.Y);
                sGraphics.SmoothingMode = PDFSmoothingMode.None;
                sGraphics.InterpolationMode = PDFInterpolationMode.NearestNeighbor;
                sGraphics.PixelOffsetMode = PDFPixelOffsetMode.Half;
                DrawParams drawParams = new DrawParams()
                {
                    DrawAnnotations = Configuration.SearchMarkups,
                    NoSmoothing = true,
                    AnnotationDimInfo = pAnnotationDimInfo
                };

                {
                    var req = new RenderServices.RenderServiceRequest(sPage) {
                        Graphics = sGraphics,
                        ClipRect = area,
                        DrawParams = drawParams,
                        Scale = scale,
                        BaseScale = 1f,
                    };
                    RenderService.ProcessRenderRequest(req);
                }
                sGraphics.Dispose();
            });

            // Same grey-range rule and WHITE_MIN cap as RenderPage, so tiles and whole-page
            // renders are thresholded identically.
            int minGrey = 0;
            int maxGrey = 0;
            if (!(Configuration.FilterColors) || Configuration.UseVectorColors)
            {
                minGrey = 0;
                maxGrey = WHITE;
            }
            else
            {
                minGrey = Configuration.HistogramLeft;
                maxGrey = Configuration.HistogramRight;
            }

            if (maxGrey > WHITE_MIN)
                maxGrey = WHITE_MIN;

            var sImage = new ImageGrey(sBitmap, minGrey, maxGrey);
            sBitmap.Dispose();
            return sImage;
        }

        /// <summary>
        /// Renders a whole page using the limits the last RenderTemplate stored (m_fMaxLength,
        /// m_oMeasureColorSet, m_bHasImage) rather than the configuration. RenderTemplate must
        /// therefore run first; until then these fields are 0, null and false. The background is
        /// transparent, annotations keep the DrawParams default, and ImageGrey gets no grey range.
        /// </summary>
        public ImageGrey RenderPage2ImageGrey(Document pDoc, int pPageNum, int pDPI, IAnnotationDimInfo pAnnotationDimInfo)
        {
            float scale = (float)pDPI / 72f;
            Page sPage = pDoc.DocCatalog.Pages[pPageNum];
            int sWidth = (int)((float)sPage.Width * scale);
            int sHeight = (int)((float)sPage.Height * scale);
            // A page smaller than one pixel at this DPI still gets a 1 by 1 bitmap, so the bitmap
            // can be created.
            if (sWidth == 0)
                sWidth = 1;
            if (sHeight == 0)
                sHeight = 1;
            PDFBitmap sBitmap;
            sBitmap = new PDFBitmap(sWidth, sHeight, PDFPixelFormat.Format32bppArgb);
            sBitmap.AsRenderSurface(PDFFactory.Worker.GetActiveGraphicsFactory(), delegate (IRenderSurface surface)
            {
                APDFGraphics sGraphics;
                GraphicsSizeFilter sFilter;

                sGraphics = surface.PDFGraphicsFactory.CreatePDFGraphicsExtended(surface,
                                                                                 APDFGraphicsType.Normal,
                                                                                 out sFilter);
                // These values come from the template render rather than from Configuration, so
                // the page is drawn with the limits the template itself showed.
                sFilter.InitializeDrawLimitMode(
                    m_fMaxLength,
                    m_oMeasureColorSet,
                    m_bHasImage);

                sGraphics.Clear(BBColor.Transparent);
                sGraphics.SmoothingMode = PDFSmoothingMode.None;
                sGraphics.InterpolationMode = PDFInterpolationMode.NearestNeighbor;
                sGraphics.PixelOffsetMode = PDFPixelOffsetMode.Half;

                DrawParams drawParams = new DrawParams()
                {
                    NoSmoothing = true,
                    AnnotationDimInfo = pAnnotationDimInfo
                };

                {
                    var req = new RenderServices.RenderServiceRequest(sPage) {
                        Graphics = sGraphics,
                        ClipRect = BBRectangleF.Empty,
                        DrawParams = drawParams,
                        Scale = scale,
                        BaseScale = 1f,
                    };
                    RenderService.ProcessRenderRequest(req);
                }
                sGraphics.Dispose();
            });

            // This ImageGrey constructor takes no grey bounds, unlike RenderPage and
            // RenderPageArea.
            var sImage = new ImageGrey(sBitmap);
            sBitmap.Dispose();


            return sImage;
        }

        #endregion

        /// <summary>
        /// Renders the rectangle pRect of a page, in page units measured from the crop box, into a
        /// bitmap of pRect's size at pDPI. It also records what the size filter measured while
        /// drawing. Width and height swap for pages rotated 90 or 270 degrees, and a translation
        /// chosen per rotation brings the rectangle to the bitmap origin. templateRectangle returns
        /// the rectangle's pixel position on the rendered page. The returned bitmap is not disposed
        /// here; the caller owns it.
        /// </summary>
        public override PDFBitmap RenderTemplate(Document pDoc, int pPageNum, BBRectangleF pRect, int pDPI, bool pOffsetX, bool pOffsetY, bool pNoClipping, IAnnotationDimInfo pAnnotationDimInfo, ref BBRectangleF templateRectangle)
        {
            float scale = pDPI / 72f;
            float reverseScale = 72f / pDPI;
            Page sPage = pDoc.DocCatalog.Pages[pPageNum];
            int sWidth = (int)(pRect.Width * scale);
            int sHeight = (int)(pRect.Height * scale);
            float sourceX = pRect.X;
            float sourceY = pRect.Y;
            BBPointF cropBoxLocation = sPage.CropBox.Location;
            // Coordinates are made relative to the crop box origin: a crop box at (36, 36) and a
            // rectangle at (136, 236) give a source of (100, 200).
            sourceX -= cropBoxLocation.X;
            sourceY -= cropBoxLocation.Y;

            int imWidth = sWidth;
            int imHeight = sHeight;

            // Rotate is reduced modulo 360, so 450 behaves like 90. For quarter turns the bitmap
            // takes the rectangle's height as its width.
            int rotate = sPage.Rotate % 360;
            if (rotate == 90 || rotate == 270)
            {
                // Swap width and height
                int temp = imWidth;
                imWidth = imHeight;
                imHeight = temp;
            }

            // A template under one pixel at this DPI still gets a 1 by 1 bitmap.
            if (imWidth == 0)
                imWidth = 1;
            if (imHeight == 0)
                imHeight = 1;

            // C# does not allow a ref parameter inside an anonymous delegate. A local therefore
            // carries the rectangle out of the delegate and is copied back after AsRenderSurface
            // returns.
            BBRectangleF templateRectangleLocal = templateRectangle;
            PDFBitmap sBitmap;
            sBitmap = new PDFBitmap(imWidth, imHeight, PDFPixelFormat.Format32bppArgb);
            var factory = PDFFactory.Worker.GetActiveGraphicsFactory();
            sBitmap.AsRenderSurface(factory, delegate (IRenderSurface surface)
            {
                APDFGraphics sGraphics;
                GraphicsSizeFilter sFilter;
                sGraphics = factory.CreatePDFGraphicsExtended(surface,
                                                              APDFGraphicsType.Normal, out sFilter);

                // With large-object or colour filtering turned off in the configuration, the
                // matching filter check is disabled, so the template render is not restricted on
                // that axis.
                if (this.Configuration != null && !this.Configuration.FilterLargeObjects)
                {
                    sFilter.CheckBound = false;
                }

                if (this.Configuration != null && !this.Configuration.FilterColors)
                {
                    sFilter.FilterColors = false;
                }

                if (this.UseSearchConfigWhenRenderingTemplate && this.Configuration != null)
                {
                    int selectedColorsCount = 0;
                    HashSet<BBColor> selectedColors = null;
                    
                    // Only entries of SelectedColorsVectorSpace whose Item2 flag is true go into
                    // the colour set. With no vector space, the set stays null and the loop runs
                    // zero times.
                    if (Configuration.SelectedColorsVectorSpace != null)
                    {
                        selectedColors = new HashSet<BBColor>();
                        selectedColorsCount = Configuration.SelectedColorsVectorSpace.Count;
                    }

                    for (int i = 0; i < selectedColorsCount; i++)
                    {
                        if (Configuration.SelectedColorsVectorSpace[i].Item2)
                        {
                            selectedColors.Add(Configuration.SelectedColorsVectorSpace[i].Item1);
                        }
                    }
                    
                    var maxLength = Configuration.MaxLength;
                    // float.MaxValue means no length limit and is left unscaled, because
                    // multiplying it by a scale above 1 would overflow to infinity. Any other
                    // limit is rescaled by template scale over configured scale.
                    if (maxLength != float.MaxValue)
                    {
                        float scaleAdjustment = scale / Configuration.Scale;
                        maxLength = maxLength * scaleAdjustment;
                    }

                    sFilter.InitializeDrawLimitMode(
                        maxLength,
                       selectedColors,
                       Configuration.HasImage);
                }
                else
                {
                    //This means our Max Length and Selected colors are based on the search page, not the template
                    //So we adjust our Max Length and SelectedColors (via vector space) by the difference between the scales
                    //of the page forming our template, vs the page we are searching
                    //The concern here is false positives due to smaller areas adjacent to our template, but not really
                    //part of our template, this should help weed those out
                    Configuration.Scale = scale;
                }

                sGraphics.Clear(BBColor.White);
                // pOffsetX and pOffsetY each add half a pixel to the translation on their axis.
                var offsetOne = pOffsetX ? 0.5f : 0f;
                var offsetTwo = pOffsetY ? 0.5f : 0f;
                templateRectangleLocal = new BBRectangleF();
                switch (sPage.Rotate % 360)
                {
                    case 0:
                        // Unrotated page: take a page of height 792, a rectangle at Y 100 with
                        // height 50, and scale 2. Then imHeight is 100 and the vertical shift is
                        // (100 - 792) * 2 + 100 = -1284, so pixel row 1284 lands on bitmap row 0.
                        // The horizontal shift is -sourceX * scale.
                        sGraphics.TranslateTransform((((-sourceX) * scale) + offsetOne), ((sourceY - sPage.Height) * scale + imHeight + offsetTwo));
                        templateRectangleLocal = new BBRectangleF(pRect.X * reverseScale, sPage.Height - (pRect.Y + pRect.Height) * reverseScale, pRect.Width * reverseScale, pRect.Height * reverseScale);
                        break;

                    case 90:
                        // For 90 degrees the axes swap: the source Y drives the horizontal shift
                        // and the source X the vertical one, both without an edge term.
                        sGraphics.TranslateTransform(((-sourceY) * scale + offsetOne), ((-sourceX) * scale + offsetTwo));
                        templateRectangleLocal = new BBRectangleF(pRect.Y * scale, pRect.X * scale, pRect.Height * scale, pRect.Width * scale);
                        break;

                    case 180:
                        // For 180 degrees the horizontal shift counts back from the page width and
                        // adds imWidth, the same pattern case 0 uses vertically.
                        sGraphics.TranslateTransform((sourceX - sPage.Width) * scale + imWidth + offsetOne, ((-sourceY * scale) + offsetTwo));
                        templateRectangleLocal = new BBRectangleF(sPage.Width - (pRect.X + pRect.Width) * scale, pRect.Y * scale, pRect.Width * scale, pRect.Height * scale);
                        break;

                    case 270:
                        // For 270 degrees both shifts count back from a page edge and add the
                        // bitmap size: Width and imWidth horizontally, Height and imHeight
                        // vertically.
                        sGraphics.TranslateTransform((sourceY - sPage.Width) * scale + imWidth + offsetOne, (sourceX - sPage.Height) * scale + imHeight + offsetTwo);
                        templateRectangleLocal = new BBRectangleF(sPage.Height - (pRect.Y + pRect.Height) * reverseScale, sPage.Width - (pRect.X + pRect.Width) * reverseScale, pRect.Height * reverseScale, pRect.Width * reverseScale);
                        break;
                }

                // The rectangle finally reported is the absolute translation offset paired with
                // the template's scaled size. With the case 0 example and no half-pixel offsets,
                // it is (|shiftX|, 1284, width * 2, 100).
                templateRectangleLocal = new BBRectangleF(Math.Abs(sGraphics.Transform.OffsetX), Math.Abs(sGraphics.Transform.OffsetY), pRect.Width * scale, pRect.Height * scale);

                sGraphics.SmoothingMode = PDFSmoothingMode.None;
                sGraphics.InterpolationMode = PDFInterpolationMode.NearestNeighbor;
                sGraphics.PixelOffsetMode = PDFPixelOffsetMode.Half;
                // NoSmoothing takes pNoClipping here, while the page renderers fix it to true.
                DrawParams drawParams = new DrawParams()
                {
                    DrawAnnotations = Configuration.SearchMarkups,
                    NoSmoothing = pNoClipping,
                    AnnotationDimInfo = pAnnotationDimInfo
                };
                {
                    var req = new RenderServices.RenderServiceRequest(sPage)
                    {
                        Graphics = sGraphics,
                        ClipRect = BBRectangleF.Empty,
                        DrawParams = drawParams,
                        Scale = scale,
                        BaseScale = 1f,
                    };
                    RenderService.ProcessRenderRequest(req);
                }
                // These reads come after ProcessRenderRequest, once the template has been drawn
                // through the filter. They overwrite whatever an earlier RenderTemplate call
                // stored.
                m_oMinSize = sFilter.MeasureMinSize.ToGDI();
                m_oMaxSize = sFilter.MeasureMaxSize.ToGDI();
                // With large-object filtering off, the stored length is float.MaxValue. With
                // colour filtering off, the stored colour set is null. These are the values
                // RenderPage2ImageGrey passes back into the filter.
                if (Configuration.FilterLargeObjects)
                {
                    m_fMaxLength = sFilter.MaxLength;
                }
                else
                {
                    m_fMaxLength = float.MaxValue;
                }
                if (Configuration.FilterColors)
                {
                    m_oMeasureColorSet = sFilter.MeasureColorSet;
                }
                else
                {
                    m_oMeasureColorSet = null;
                }
                m_bHasImage = sFilter.HasImage;
                sGraphics.Dispose();
            });
            // Copied back after the delegate has run; if the page's rotation matches no case, the
            // rectangle comes from the final assignment alone.
            templateRectangle = templateRectangleLocal;

            return sBitmap;
        }

        #region Match Helpers
        /// <summary>
        /// Colour set measured by the last RenderTemplate, or null when colour filtering was off or
        /// no template has been rendered.
        /// </summary>
        public HashSet<BBColor> GetColorSet
        {
            get
            {
                return m_oMeasureColorSet;
            }
        }

        /// <summary>
        /// Length limit from the last RenderTemplate. It is float.MaxValue when large objects are
        /// not filtered, and 0 before any template render.
        /// </summary>
        public float MaxLength
        {
            get
            {
                return m_fMaxLength;
            }
        }

        /// <summary>
        /// Whether the filter saw an image in the last template render; false before any template
        /// render.
        /// </summary>
        public bool HasImage
        {
            get
            {
                return m_bHasImage;
            }
        }

        #endregion

        public HistogramGrey HistogramGrey { get; set; } //colors from HGrey in search type

        #region Search - Can call from thread
        /// <summary>
        /// Finds the matches of a rendered template in an already rendered page image and returns
        /// their bounding boxes, also appending new MatchItems to results. Both images are dilated.
        /// The template is thresholded with RenderPage's grey range and cropped of white margins.
        /// Each template variant runs through Search2, with progress split evenly among them. A
        /// candidate is dropped when its box centre lies inside a match already in results,
        /// including matches the caller passed in. offseX and offsetY shift boxes, for example by a
        /// tile origin when pImage came from RenderPageArea.
        /// </summary>
        public List<BBRectangleF> Search(StringBuilder pReport, int pSensitivity, ImageGrey pImage, PDFBitmap pTemplate, List<System.Drawing.Bitmap> pAlternateTemplates, HandlerFloat pProgressHandler, HandlerRetBool pCancelChecker, ref List<MatchItem> results, bool searchPageUsedForTemplate = false, int offseX = 0, int offsetY = 0)
        {
            List<BBRectangleF> sMatches = new List<BBRectangleF>();

            // A null list is replaced so calls can chain one list across tiles or pages. Existing
            // entries stay and take part in duplicate removal.
            if (results == null)
            {
                results = new List<MatchItem>();
            }
            float progress = 0;

            DateTime sStart = DateTime.Now;
            Stopwatch sStopwatch = new Stopwatch();

            // sSearchNoDilation keeps the undilated page for Search2's fine-tune step, while
            // sSearch is replaced by the result of Dilation.
            ImageGrey sSearch = pImage;
            ImageGrey sSearchNoDilation = pImage;
            sSearch = sSearch.Dilation();
            TimeSpan sTime = DateTime.Now - sStart;
            
            // The report line labelled ConvertImage holds the time spent dilating the page.
            pReport.AppendLine("ConvertImage: " + sTime.TotalSeconds.ToString());

            int minGrey = 0;
            int maxGrey = 0;
            // The template is thresholded with exactly the range RenderPage and RenderPageArea
            // use, so a page and a template rendered with the same configuration are compared on
            // equal terms.
            if (!(Configuration.FilterColors) || Configuration.UseVectorColors)
            {
                minGrey = 0;
                maxGrey = WHITE;
            }
            else
            {
                minGrey = Configuration.HistogramLeft;
                maxGrey = Configuration.HistogramRight;
            }

            if (maxGrey > WHITE_MIN)
                maxGrey = WHITE_MIN;

            var sTemplateTrimmed = new ImageGrey(pTemplate, minGrey, maxGrey);
            // The undilated copy is cropped before any dilation. The dilated copy is cropped only
            // after dilating, so the margin grown by dilation is kept in it.
            var sTemplateNoDilation = sTemplateTrimmed;
            sTemplateNoDilation = sTemplateNoDilation.RemoveWhiteArea();

            sTemplateTrimmed = sTemplateTrimmed.Dilation();

            sTemplateTrimmed = sTemplateTrimmed.RemoveWhiteArea();


            // Preparation counts as the first 20% of progress. A cancel at this point returns an
            // empty list and leaves results as it was.
            progress += 0.2f;
            pProgressHandler.Invoke(progress);

            if (pCancelChecker.Invoke() == true)
            {
                return new List<BBRectangleF>();
            }

            pAlternateTemplates = null;
            var alternateTemplates = new List<byte[,]>();
            if (pAlternateTemplates != null)
            {
                foreach (System.Drawing.Bitmap altTemplate in pAlternateTemplates)
                {
                    alternateTemplates.Add(Dilation(ConvertImage(altTemplate, 0, 253)));
                }
            }

            var templateWidth = sTemplateTrimmed.Width;
            var templateHeight = sTemplateTrimmed.Height;

            var searchWidth = sSearch.Width;
            var searchHeight = sSearch.Height;

            var templates = new List<ImageGrey>();
            templates.Add(sTemplateTrimmed);
            var templatesNoDilation = new List<ImageGrey>();
            templatesNoDilation.Add(sTemplateNoDilation);

            // Rotated and mirrored variants are added only for templates wider or taller than 5
            // pixels. Dilated and undilated versions go into two lists at the same index, because
            // Search2 receives templates[k] together with templatesNoDilation[k].
            if (Configuration.SearchRotatedSymbols)
            {
                if (sTemplateTrimmed.Width > 5 || sTemplateTrimmed.Height > 5)
                {
                    try
                    {
                        #region Additional search templates rotated

                        // Rotate180
                        templates.Add(sTemplateTrimmed.Rotate180());
                        templatesNoDilation.Add(sTemplateNoDilation.Rotate180());

                        // Rotate90
                        templates.Add(sTemplateTrimmed.Rotate90());
                        templatesNoDilation.Add(sTemplateNoDilation.Rotate90());

                        // Rotate270
                        templates.Add(sTemplateTrimmed.Rotate270());
                        templatesNoDilation.Add(sTemplateNoDilation.Rotate270());

                        // Mirror
                        templates.Add(sTemplateTrimmed.Mirror());
                        templatesNoDilation.Add(sTemplateNoDilation.Mirror());

                        // Flip
                        templates.Add(sTemplateTrimmed.Flip());
                        templatesNoDilation.Add(sTemplateNoDilation.Flip());

                        // Rotate45
                        var template = sTemplateTrimmed.Rotate(45, 1);
                        // Each diagonal rotation is cropped of white margins again after rotating,
                        // in both the dilated and the undilated list.
                        template = template.RemoveWhiteArea();
                        templates.Add(template);
                        var oldTemplate = sTemplateNoDilation.Rotate(45, 1);
                        oldTemplate = oldTemplate.RemoveWhiteArea();
                        templatesNoDilation.Add(oldTemplate);

                        // Rotate135
                        template = sTemplateTrimmed.Rotate(135, 1);
                        template = template.RemoveWhiteArea();
                        templates.Add(template);
                        oldTemplate = sTemplateNoDilation.Rotate(135, 1);
                        oldTemplate = oldTemplate.RemoveWhiteArea();
                        templatesNoDilation.Add(oldTemplate);

                        // Rotate225
                        template = sTemplateTrimmed.Rotate(225, 1);
                        template = template.RemoveWhiteArea();
                        templates.Add(template);
                        oldTemplate = sTemplateNoDilation.Rotate(225, 1);
                        oldTemplate = oldTemplate.RemoveWhiteArea();
                        templatesNoDilation.Add(oldTemplate);

                        // Rotate315
                        template = sTemplateTrimmed.Rotate(315, 1);
                        template = template.RemoveWhiteArea();
                        templates.Add(template);
                        oldTemplate = sTemplateNoDilation.Rotate(315, 1);
                        oldTemplate = oldTemplate.RemoveWhiteArea();
                        templatesNoDilation.Add(oldTemplate);
                        #endregion
                    }
                    catch (Exception)
                    {
                        // If building a variant throws, both lists are cut back to their common
                        // length, so indices still pair up. For example, 4 dilated and 3 undilated
                        // entries become 3 and 3; variants added before the failure are kept.
                        int sCommonCount = Math.Min(templates.Count, templatesNoDilation.Count);
                        templates.RemoveRange(sCommonCount, templates.Count - sCommonCount);
                        templatesNoDilation.RemoveRange(sCommonCount, templatesNoDilation.Count - sCommonCount);
                    }
                }
            }

            // Top-left positions run from 0 to page size minus the base template size. Search2 and
            // the grid search clip this range again for each variant's own size.
            BBRectangle sLinearSearch = new BBRectangle(0, 0, searchWidth - templateWidth, searchHeight - templateHeight);

            int totalCount = templates.Count;
            // Remaining progress is split evenly. With 10 templates and 0.2 used for preparation,
            // each gets 0.08, so the first Search2 may advance progress to 1 - 0.08 * 9 = 0.28.
            float oneEachProgress = (1.0f - progress) / totalCount;
            int sCounter = -1;

            foreach (var sTestImage in templates)
            {

                sCounter++;
                // A single-pixel template is not searched.
                if ((sTestImage.Width > 1) || (sTestImage.Height) >1)
                {
                    List<MatchItem> sFirstPassMatches = null;
                    int bestSensitivity = pSensitivity;
                    Stopwatch sTimer = new Stopwatch();
                    sTimer.Start();
                    totalCount--;
                    float maxProg = 1.0f - oneEachProgress * totalCount;
                    // sCounter pairs this variant with its undilated partner, which Search2 uses
                    // for fine-tuning. The search covers sLinearSearch on the dilated page.
                    sFirstPassMatches = Search2(pReport, sLinearSearch, bestSensitivity, sSearch, sSearchNoDilation, sTestImage, templatesNoDilation[sCounter], alternateTemplates, true, pProgressHandler, progress, pCancelChecker, maxProg);
                    progress = maxProg;
                    sTimer.Stop();
                    var timeOne = sTimer.ElapsedMilliseconds;
                    // A cancel after any variant empties both results and the returned list,
                    // discarding matches the caller passed in too.
                    if (pCancelChecker.Invoke() == true)
                    {
                        results = new List<MatchItem>();
                        sMatches.Clear();
                        break;
                    }

                    if (sFirstPassMatches != null)
                    {
                        if (sFirstPassMatches.Count > 0)
                        {
                            #region foundMatch
                            // Offsets are added to every box of this variant before the duplicate
                            // check, so comparisons with results use the shifted coordinates.
                            if (offseX != 0 || offsetY != 0)
                            {
                                var matchCount = sFirstPassMatches.Count;
                                for (var i = 0; i < matchCount; i++)
                                {
                                    sFirstPassMatches[i].BoundingBox = new BBRectangle(
                                        sFirstPassMatches[i].BoundingBox.X + offseX,
                                        sFirstPassMatches[i].BoundingBox.Y + offsetY,
                                        sFirstPassMatches[i].BoundingBox.Width,
                                        sFirstPassMatches[i].BoundingBox.Height
                                        );
                                }
                            }

                            foreach (MatchItem candidateMatch in sFirstPassMatches)
                            {
                                // Check if candidate match already exists in the list of all found matches
                                // This detects duplicates and prevents them from getting into the results list
                                var existingResult = results.FirstOrDefault(match =>
                                        match.BoundingBox.Contains(candidateMatch.BoundingBox.CenterPoint)
                                    );

                                // If there are no existing matches which contain our candidate match as part of their bounding box, proceed
                                if (existingResult == null)
                                {
                                    // An accepted match goes into both results and the returned
                                    // list; a suppressed duplicate goes into neither.
                                    results.Add(candidateMatch);
                                    sMatches.Add(candidateMatch.BoundingBox);
                                }
                            }
                            #endregion

                        }
                    }
                }
            }

            pProgressHandler.Invoke(progress);
            return sMatches;
        }
        #endregion

        private double GetArea(BBRectangleF rectangle)
        {
            return rectangle.Width * rectangle.Height;
        }

        
        #region in work of Search
        /// <summary>
        /// Coarse-to-fine matching on byte arrays indexed [x, y]. The template is downsampled until
        /// a side would drop under 4 pixels, and the page is downsampled as many times. Matching
        /// starts at the coarsest level over pRect scaled down, and each surviving position is
        /// searched again in a small window at every finer level. The tolerance starts from the
        /// template's share of dark pixels and shrinks toward the finest level. With FineTune,
        /// matches missing one of the template's connected features are dropped.
        /// </summary>
        private List<MatchItem> Search(StringBuilder pReport, BBRectangle pRect, int pSensitivity, byte[,] pSearch, byte[,] pTemplate, List<byte[,]> pAlternateTemplates, bool pFirstPass, HandlerFloat pProgressHandler, float pProgress, HandlerRetBool pCancelChecker)
        {
            int sTempWidth = pTemplate.GetUpperBound(0) + 1;
            int sTempHeight = pTemplate.GetUpperBound(1) + 1;

            List<byte[,]> sTemplates = new List<byte[,]>();
            sTemplates.Add(pTemplate);
            byte[,] sTemplate;
            sTemplate = pTemplate;
            while (true)
            {
                var sImage = new ImageGrey(sTemplate);
                var sNew = sImage.Downsample();
                var newArray = sNew.Image2ByteArray();
                int sWidth = newArray.GetUpperBound(0) + 1;
                int sHeight = newArray.GetUpperBound(1) + 1;
                if ((sWidth < 4) || (sHeight < 4))
                {
                    break;
                }
                sTemplates.Add(newArray);
                sTemplate = newArray;
            }

            int sScales = sTemplates.Count;
            List<byte[,]> sSearches = new List<byte[,]>();
            sSearches.Add(pSearch);

            List<List<byte[,]>> sAlternates = new List<List<byte[,]>>();
            sAlternates.Add(pAlternateTemplates);
            DumpImage(pTemplate, "T");
            foreach (byte[,] sAlternateTemplate in pAlternateTemplates)
            {
                DumpImage(sAlternateTemplate, "A");
            }
            DateTime sTime = DateTime.Now;
            // The page is downsampled once per extra level, so sSearches[k] and sTemplates[k]
            // share a scale. Alternates are downsampled in step with the byte-array Downsample,
            // and their per-level lists are kept in sAlternates.
            for (int i = 1; i < sScales; i++)
            {
                var sImage = new ImageGrey(pSearch);
                var sNew = sImage.Downsample();
                var newArray = sNew.Image2ByteArray();
                pSearch = newArray;
                sSearches.Add(pSearch);
                List<byte[,]> sDownAlt = new List<byte[,]>();
                foreach (byte[,] sAlt in pAlternateTemplates)
                {
                    sDownAlt.Add(Downsample(sAlt));
                }
                sAlternates.Add(sDownAlt);
                pAlternateTemplates = sDownAlt;
            }


            if (pFirstPass)
            {
                pProgress += 0.2f;
                pProgressHandler.Invoke(pProgress);
                TimeSpan sTime2 = DateTime.Now - sTime;
                pReport.AppendLine("Downsampling: " + sTime2.TotalSeconds);
            }

            if (pCancelChecker.Invoke() == true)
            {
                return new List<MatchItem>();
            }

            // Matching begins at the coarsest level, the last entry of both lists.
            int sCurScale = sScales - 1;
            sTemplate = sTemplates[sCurScale];
            pSearch = sSearches[sCurScale];

            int sTemplateWidth = sTemplate.GetUpperBound(0) + 1;
            int sTemplateHeight = sTemplate.GetUpperBound(1) + 1;
            int sSearchWidth = pSearch.GetUpperBound(0) + 1;
            int sSearchHeight = pSearch.GetUpperBound(1) + 1;

            // sDetail is the fraction of pixels darker than 254 in the full-size template. Values
            // above 0.5 are folded to 1 - d, then floored at sSensitivityMin, so a template that
            // is 70% dark counts as 0.3.
            float sDetail = (float)DetailCount(sTemplates[0]) / (float)(sTempWidth * sTempHeight);
            const float sSensitivityRange = 10;
            // Sensitivity is inverted and clamped to 0..10: pSensitivity 7 gives 3, 12 gives 0,
            // and -1 gives 10. sSensitivityMin therefore ranges from 0.08 to 0.18.
            float sSensitivity = sSensitivityRange - pSensitivity;
            if (sSensitivity < 0)
            {
                sSensitivity = 0;
            }
            if (sSensitivity > sSensitivityRange)
            {
                sSensitivity = sSensitivityRange;
            }
            float sSensitivityMin = 0.08f + 0.01f * sSensitivity;
            if (sDetail > 0.5f)
            {
                sDetail = 1 - sDetail;
            }
            // Slightly tweak sensitivity for first pass, make more accurate
            if (sDetail < sSensitivityMin)
            {
                sDetail = sSensitivityMin;
            }

            // Aggressiveness
            var aggressiveness = pFirstPass ? 2f : 1.6f;
            // Aggressiveness grows with pSensitivity. On the first pass, sSensitivity 3 gives 2 +
            // 2 * 0.7 * 3 = 6.2, so the finest level uses the fraction sDetail / 6.2.
            aggressiveness = aggressiveness + aggressiveness * ((sSensitivityRange - sSensitivity) / sSensitivityRange) * 3;
            float sNewDetail = sDetail / aggressiveness;

            // With more than one level, the coarsest uses the full sDetail and each finer level
            // subtracts an equal step until the finest reaches sNewDetail. For example, 0.2 and
            // 0.05 over two steps give 0.2, 0.125, 0.05. With only one level, sNewDetail is used
            // at once.
            float sDetailStart = sNewDetail;
            float sDetailAdjust = 0;
            if (sCurScale > 0)
            {
                sDetailStart = sDetail;
                sDetailAdjust = (sDetailStart - sNewDetail) / sCurScale;
            }

            // The tolerance is the allowed sum of absolute grey differences: pixel count times
            // fraction, rounded, times 255. An 8 by 8 level at 0.2 gives round(12.8) = 13 and 13 *
            // 255 = 3315, roughly 13 fully mismatched pixels.
            int sTolerance = (int)(Math.Round((double)sTemplateWidth * sTemplateHeight * sDetailStart) * 0xff);
            Dictionary<uint, MatchItem> sPotentialMatches = new Dictionary<uint, MatchItem>();
            sTime = DateTime.Now;
            // sExp is 2 raised to the number of extra levels, so with three levels pRect is
            // divided by 4. It is then clipped to the positions where the coarse template fits.
            int sExp = (int)Math.Round(Math.Pow(2, sScales - 1));
            BBRectangle newRect = new BBRectangle(pRect.X / sExp, pRect.Y / sExp, pRect.Width / sExp, pRect.Height / sExp);
            BBRectangle newSRect = new BBRectangle(0, 0, sSearchWidth - sTemplateWidth,
                                                             sSearchHeight - sTemplateHeight);
            newRect.Intersect(newSRect);
            GridMatch sMatches = Search(pSearch, sTemplate, sTolerance, newRect, pCancelChecker);

            // Hits are keyed by position, so a point reported twice keeps one entry with the lower
            // score. Pruning runs only while finer levels remain.
            RemoveDuplicates(sPotentialMatches, sMatches);
            if (sCurScale > 0)
            {
                ReduceMatchSet(sPotentialMatches);
            }
            if (pFirstPass)
            {
                pReport.AppendLine("Round: " + sCurScale + ", " + sMatches.Count + " matches");
            }

            // The progress still to be reported is divided equally among the refinement levels.
            float sProgressStart = 1 - pProgress;
            if (sCurScale > 0)
            {
                sProgressStart = sProgressStart / sCurScale;
            }
            // The loop checks for cancellation before each finer level.
            while (sCurScale > 0 && pCancelChecker.Invoke() == false)
            {
                sCurScale--;
                sDetailStart -= sDetailAdjust;

                sTemplate = sTemplates[sCurScale];
                pSearch = sSearches[sCurScale];
                sTemplateWidth = sTemplate.GetUpperBound(0) + 1;
                sTemplateHeight = sTemplate.GetUpperBound(1) + 1;
                // The tolerance is recomputed from each level's template size and its stepped-down
                // fraction.
                sTolerance = (int)(Math.Round((double)sTemplateWidth * sTemplateHeight * sDetailStart) * 0xff);
                Dictionary<uint, MatchItem> sSubPoints = new Dictionary<uint, MatchItem>();

                int count = 0;
                foreach (uint sKey in sPotentialMatches.Keys)
                {
                    count++;
                    MatchItem sPoint = sPotentialMatches[sKey];

                    // Each candidate's point is doubled for the finer level and searched in a
                    // window of at least 4 pixels, or a sixteenth of the template if larger. A
                    // template 96 wide gives a margin of 6, so a point at X 50 gets a window from
                    // X 97 with width 6.
                    int xMargin = (int)Math.Max(4, Math.Ceiling((double)sTemplateWidth / 16));
                    int yMargin = (int)Math.Max(4, Math.Ceiling((double)sTemplateHeight / 16));
                    BBRectangle rect = new BBRectangle((sPoint.Point.X * 2) - xMargin / 2,
                                                                    (sPoint.Point.Y * 2) - yMargin / 2, xMargin, yMargin);
                    sMatches = Search(pSearch, sTemplate, sTolerance, rect, pCancelChecker);
                    // When the main template finds nothing in the window, each alternate at this
                    // level is tried in turn, and the first one with a hit supplies the matches.
                    if (sMatches.Count == 0)
                    {
                        foreach (byte[,] sAlt in sAlternates[sCurScale])
                        {
                            sMatches = Search(pSearch, sAlt, sTolerance, rect, pCancelChecker);
                            if (sMatches.Count > 0)
                            {
                                break;
                            }
                        }
                    }

                    // Hits from all windows merge into one dictionary for this level, so
                    // overlapping windows cannot add the same position twice.
                    RemoveDuplicates(sSubPoints, sMatches);
                }

                if (pFirstPass)
                {
                    pProgress += sProgressStart;
                    pProgressHandler.Invoke(pProgress);
                    pReport.AppendLine("Round: " + sCurScale + ", " + sSubPoints.Count + " matches");
                }

                sPotentialMatches = sSubPoints;

                if (sCurScale > 0)
                {
                    ReduceMatchSet(sPotentialMatches);
                }
            }

            if (pFirstPass)
            {
                TimeSpan sTime2 = DateTime.Now - sTime;
                pReport.AppendLine("Search Time: " + sTime2.TotalSeconds);
            }

            List<BBRectangleF> sPoints = new List<BBRectangleF>();
            List<MatchItem> sMatches2 = new List<MatchItem>();
            foreach (uint sKey in sPotentialMatches.Keys)
            {
                var match = sPotentialMatches[sKey];
                // Bounding boxes use the full-size template dimensions at each candidate's point.
                BBRectangle rect = new BBRectangle(match.Point, new BBSize(sTempWidth, sTempHeight));
                match.BoundingBox = rect;
                sMatches2.Add(match);
                sPoints.Add(rect);
            }

            List<MatchItem> sFilteredMatches = null;
            #region Verify if characteristic features are missing
            // Fine-tuning needs FineTune, at least one candidate and no cancel. Features are
            // extracted only on the first pass and only when sSensitivity is below 8, that is
            // pSensitivity above 2; otherwise sFeatures stays null and every candidate is kept.
            if (Configuration.FineTune && (sPotentialMatches.Count > 0) && (pCancelChecker.Invoke() == false))
            {
                sFilteredMatches = new List<MatchItem>();
                List<FeatureItem> sFeatures = null;
                List<List<FeatureItem>> sAltFeatures = null;
                if (pFirstPass && (sSensitivity < sSensitivityRange - 2))
                {
                    // ExtractFeatures whites out the dark pixels of the array it is given. Here
                    // that array is sTemplates[0], which is the caller's pTemplate.
                    sFeatures = ExtractFeatures(sTemplates[0]);
                    if (sFeatures.Count > 0)
                    {
                        sAltFeatures = new List<List<FeatureItem>>();
                        foreach (byte[,] sAlternateTemplate in sAlternates[0])
                        {
                            var sAltSet = ExtractFeatures(sAlternateTemplate);
                            sAltFeatures.Add(sAltSet);
                        }
                    }

                    foreach (FeatureItem sItem in sFeatures)
                    {
                        DumpImage(sItem.Image, "FTR");
                    }
                }
                foreach (uint sKey in sPotentialMatches.Keys)
                {
                    MatchItem sPoint = sPotentialMatches[sKey];
                    BBRectangle sChecker = new BBRectangle(sPoint.Point, new BBSize(sTempWidth, sTempHeight));
                    bool sFound = false;
                    if (sFeatures != null)
                    {
                        if (sFeatures.Count > 0)
                        {
                            // The candidate's template-sized region is cut from the finest-level
                            // page, so the candidate must lie wholly inside the page.
                            byte[,] sMatch = SubImage(pSearch, sChecker);
                            DumpImage(sMatch, "M");
                            for (int i = 0; i < sFeatures.Count; i++)
                            {
                                // sDelta is a quarter of the feature's longer side plus one, so a
                                // 12 by 8 feature gives 4. An alternate feature at the same index
                                // joins the set when its position and size each differ by at most
                                // sDelta.
                                int sDelta = Math.Max(sFeatures[i].Rect.Width, sFeatures[i].Rect.Height) / 4 + 1;
                                byte[,] sFeature = sFeatures[i].Image;
                                BBRectangle sPos = sFeatures[i].Rect;
                                List<byte[,]> sFeatureSet = new List<byte[,]>();
                                foreach (List<FeatureItem> sAltMatch in sAltFeatures)
                                {
                                    if (i < sAltMatch.Count)
                                    {
                                        FeatureItem item = sAltMatch[i];
                                        BBRectangle rec = item.Rect;
                                        if (Math.Abs(sPos.X - rec.X) <= sDelta &&
                                            Math.Abs(sPos.Y - rec.Y) <= sDelta &&
                                            Math.Abs(sPos.Width - rec.Width) <= sDelta &&
                                            Math.Abs(sPos.Height - rec.Height) <= sDelta)
                                        {
                                            sFeatureSet.Add(item.Image);
                                        }
                                    }
                                }
                                // The feature is sought in a square of side 2 * sDelta, starting
                                // sDelta above and to the left of its place in the template,
                                // clipped to the candidate region.
                                BBRectangle sRect = new BBRectangle(sPos.X - sDelta, sPos.Y - sDelta, sDelta *2, sDelta *2);
                                BBRectangle sRect2 = new BBRectangle(0,0, sChecker.Width, sChecker.Height);
                                sRect.Intersect(sRect2);
                                VisualSearch sSearchFine = new VisualSearch();
                                // A nested search for the feature inside the candidate. No hit
                                // means a characteristic part is missing: sFound marks that case,
                                // the candidate is rejected, and its remaining features are
                                // skipped.
                                List<BBRectangleF> sSearchResult = sSearchFine.Search(pReport, sRect, pSensitivity, sMatch, sFeature, sFeatureSet, false, pProgressHandler, pProgress, pCancelChecker);
                                if (sSearchResult.Count == 0)
                                {
                                    sFound = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (sFound == false)
                    {
                        sPoints.Add(sChecker);
                        sFilteredMatches.Add(sPoint);
                    }
                }
            }
            #endregion

            // Without fine-tuning, the unfiltered list with bounding boxes is returned.
            return sFilteredMatches == null ? sMatches2 : sFilteredMatches;
        }

        // Second Pass
        private List<MatchItem> Search2(StringBuilder pReport, BBRectangle pRect, 
            int pSensitivity, ImageGrey pSearch, ImageGrey pSearchNoDilation, ImageGrey pTemplate, ImageGrey pTemplateNoDilation,
            List<byte[,]> pAlternateTemplates, bool pFirstPass, HandlerFloat pProgressHandler, float pProgress, HandlerRetBool pCancelChecker,
            float maxProgress = 1.0f)
        {
            // Same coarse-to-fine scheme as the byte-array Search, but on ImageGrey. Progress
            // advances from pProgress toward maxProgress rather than toward 1. Refinement tries no
            // alternates. Fine-tuning cuts candidates from the undilated page and extracts
            // features from the undilated template, which must pair with pTemplate.
            int sTempWidth = pTemplate.Width;
            int sTempHeight = pTemplate.Height;

            List<ImageGrey> sTemplates = new List<ImageGrey>();
            sTemplates.Add(pTemplate);
            ImageGrey sTemplateImage;
            sTemplateImage = pTemplate;
            while (true)
            {
                var sNew = sTemplateImage.Downsample();
                var sWidth = sNew.Width;
                var sHeight = sNew.Height;
                if ((sWidth < 4) || (sHeight < 4))
                {
                    break;
                }
                sTemplates.Add(sNew);
                sTemplateImage = sNew;
            }

            int sScales = sTemplates.Count;
            var pSearches = new List<ImageGrey>();
            pSearches.Add(pSearch);

            List<List<byte[,]>> sAlternates = new List<List<byte[,]>>();
            sAlternates.Add(pAlternateTemplates);
            DateTime sTime = DateTime.Now;
            for (int i = 1; i < sScales; i++)
            {
                ImageGrey sImage;
                // The page is downsampled once per extra template level, so pSearches[k] matches
                // sTemplates[k] in scale.
                sImage = pSearch.Downsample();

                pSearch = sImage;
                pSearches.Add(pSearch);
            }


            if (pFirstPass)
            {
                // Downsampling takes 20% of this template's progress share: from 0.2 with
                // maxProgress 0.28, progress moves to 0.216.
                pProgress += (maxProgress-pProgress) * 0.2f;
                pProgressHandler.Invoke(pProgress);
                TimeSpan sTime2 = DateTime.Now - sTime;
                pReport.AppendLine("Downsampling: " + sTime2.TotalSeconds);
            }

            if (pCancelChecker.Invoke() == true)
            {
                return new List<MatchItem>();
            }

            int sCurScale = sScales - 1;
            ImageGrey sTemplate = sTemplates[sCurScale];
            pSearch = pSearches[sCurScale];

            int sTemplateWidth = sTemplate.Width;
            int sTemplateHeight = sTemplate.Height;
            int sSearchWidth = pSearch.Width;
            int sSearchHeight = pSearch.Height;

            // The dark-pixel fraction comes from the dilated full-size template, counted through
            // its rows by DetailCount2.
            var detailCount = (float)DetailCount2(sTemplates[0]);
            var totalSpots = (float)(sTempWidth * sTempHeight);
            float sDetail = detailCount / totalSpots;

            const float sSensitivityRange = 10;
            // The sensitivity clamp, the floor, the aggressiveness factor and the stepped
            // tolerance follow the same numbers as the byte-array Search.
            float sSensitivity = sSensitivityRange - pSensitivity;
            if (sSensitivity < 0)
            {
                sSensitivity = 0;
            }
            if (sSensitivity > sSensitivityRange)
            {
                sSensitivity = sSensitivityRange;
            }
            float sSensitivityMin = 0.08f + 0.01f * sSensitivity;
            if (sDetail > 0.5f)
            {
                sDetail = 1 - sDetail;
            }
            // Slightly tweak sensitivity for first pass, make more accurate
            if (sDetail < sSensitivityMin)
            {
                sDetail = sSensitivityMin;
            }

            // Aggressiveness
            var aggressiveness = pFirstPass ? 2f : 1.6f;
            aggressiveness = aggressiveness + aggressiveness * ((sSensitivityRange - sSensitivity) / sSensitivityRange) * 3;
            float sNewDetail = sDetail / aggressiveness;

            float sDetailStart = sNewDetail;
            float sDetailAdjust = 0;
            if (sCurScale > 0)
            {
                sDetailStart = sDetail;
                sDetailAdjust = (sDetailStart - sNewDetail) / sCurScale;
            }

            int sTolerance = (int)(Math.Round((double)sTemplateWidth * sTemplateHeight * sDetailStart) * 0xff);
            Dictionary<uint, MatchItem> sPotentialMatches = new Dictionary<uint, MatchItem>();
            sTime = DateTime.Now;
            // The search rectangle shrinks by 2 to the power of the extra levels and is clipped to
            // where the coarsest template fits.
            int sExp = (int)Math.Round(Math.Pow(2, sScales - 1));
            BBRectangle newRect = new BBRectangle(pRect.X / sExp, pRect.Y / sExp, pRect.Width / sExp, pRect.Height / sExp);
            BBRectangle newSRect = new BBRectangle(0, 0, sSearchWidth - sTemplateWidth,
                                                             sSearchHeight - sTemplateHeight);
            newRect.Intersect(newSRect);
            GridMatch sMatches = Search2(pSearch, sTemplate, sTolerance, newRect, pCancelChecker);

            RemoveDuplicates(sPotentialMatches, sMatches);
            if (sCurScale > 0)
            {
                ReduceMatchSet(sPotentialMatches);
            }
            if (pFirstPass)
            {
                pReport.AppendLine("Round: " + sCurScale + ", " + sMatches.Count + " matches");
            }

            // The progress left up to maxProgress is split over the refinement levels: 0.064 left
            // over two levels gives 0.032 per level.
            float sProgressStart = maxProgress - pProgress;
            if (sCurScale > 0)
            {
                sProgressStart = sProgressStart / sCurScale;
            }

            while (sCurScale > 0 && pCancelChecker.Invoke() == false)
            {

                sCurScale--;
                sDetailStart -= sDetailAdjust;

                sTemplate = sTemplates[sCurScale];
                pSearch = pSearches[sCurScale];
                sTemplateWidth = sTemplate.Width;
                sTemplateHeight = sTemplate.Height;
                sTolerance = (int)(Math.Round((double)sTemplateWidth * sTemplateHeight * sDetailStart) * 0xff);
                Dictionary<uint, MatchItem> sSubPoints = new Dictionary<uint, MatchItem>();

                int count = 0;
                foreach (uint sKey in sPotentialMatches.Keys)
                {
                    count++;
                    MatchItem sPoint = sPotentialMatches[sKey];

                    int xMargin = (int)Math.Max(4, Math.Ceiling((double)sTemplateWidth / 16));
                    int yMargin = (int)Math.Max(4, Math.Ceiling((double)sTemplateHeight / 16));
                    // Same refinement window as the byte-array Search. With no alternates tried
                    // here, a candidate whose window finds nothing simply drops out.
                    BBRectangle rect = new BBRectangle((sPoint.Point.X * 2) - xMargin / 2,
                                                                    (sPoint.Point.Y * 2) - yMargin / 2, xMargin, yMargin);
                    sMatches = Search2(pSearch, sTemplate, sTolerance, rect, pCancelChecker);

                    RemoveDuplicates(sSubPoints, sMatches);
                }

                if (pFirstPass)
                {
                    pProgress += sProgressStart;
                    pProgressHandler.Invoke(pProgress);
                    pReport.AppendLine("Round: " + sCurScale + ", " + sSubPoints.Count + " matches");
                }

                sPotentialMatches = sSubPoints;

                if (sCurScale > 0)
                {
                    ReduceMatchSet(sPotentialMatches);
                }

            }

            if (pFirstPass)
            {
                TimeSpan sTime2 = DateTime.Now - sTime;
                pReport.AppendLine("Search Time: " + sTime2.TotalSeconds);
            }

            List<BBRectangleF> sPoints = new List<BBRectangleF>();
            List<MatchItem> sMatches2 = new List<MatchItem>();
            foreach (uint sKey in sPotentialMatches.Keys)
            {
                var match = sPotentialMatches[sKey];
                BBRectangle rect = new BBRectangle(match.Point, new BBSize(sTempWidth, sTempHeight));
                match.BoundingBox = rect;
                sMatches2.Add(match);
                sPoints.Add(rect);
            }

            List<MatchItem> filteredMachtes = null;
            #region Verify if characteristic features are missing
            // With FineTune on, filteredMachtes is always created. A cancel or an empty candidate
            // set therefore returns an empty list rather than sMatches2.
            if (Configuration.FineTune)
            {
                // Feature checks cut candidates from the undilated page, matching the undilated
                // template the features come from.
                var searchArray = pSearchNoDilation.Image2ByteArray();
                filteredMachtes = new List<MatchItem>();
                if (sPotentialMatches.Count > 0 && (pCancelChecker.Invoke() == false))
                {
                    List<FeatureItem> sFeatures = null;
                    List<List<FeatureItem>> sAltFeatures = null;
                    var fineTuneSensitivity = sSensitivity;
                    // A sensitivity of 8 or more is lowered to 5, so the test below holds on every
                    // first pass and features are always extracted then. Later passes never
                    // extract them.
                    if (fineTuneSensitivity >= sSensitivityRange - 2)
                    {
                        fineTuneSensitivity = sSensitivityRange - 5;
                    }

                    if (pFirstPass && (fineTuneSensitivity < sSensitivityRange - 2))
                    {
                        // ExtractFeatures whites out the dark pixels of this converted array.
                        var templateArray = pTemplateNoDilation.Image2ByteArray();
                        sFeatures = ExtractFeatures(templateArray);
                        if (sFeatures.Count > 0)
                        {
                            sAltFeatures = new List<List<FeatureItem>>();
                            foreach (byte[,] sAlternateTemplate in sAlternates[0])
                            {
                                var sAltSet = ExtractFeatures(sAlternateTemplate);
                                sAltFeatures.Add(sAltSet);
                            }
                        }

                        foreach (FeatureItem sItem in sFeatures)
                        {
                            DumpImage(sItem.Image, "FTR");
                        }
                    }

                    foreach (uint sKey in sPotentialMatches.Keys)
                    {
                        var itemX = sPotentialMatches[sKey];

                        MatchItem sPoint = itemX;
                        BBRectangle sChecker = new BBRectangle(sPoint.Point, new BBSize(sTempWidth, sTempHeight));
                        bool sFound = false;
                        if (sFeatures != null)
                        {
                            if (sFeatures.Count > 0)
                            {
                                // The candidate region is cut from the undilated page at the level
                                // 0 point and template size, so it must lie inside the page.
                                byte[,] sMatch = SubImage(searchArray, sChecker);
                                DumpImage(sMatch, "M");
                                for (int i = 0; i < sFeatures.Count; i++)
                                {
                                    int sDelta = Math.Max(sFeatures[i].Rect.Width, sFeatures[i].Rect.Height) / 4 + 1;
                                    byte[,] sFeature = sFeatures[i].Image;
                                    BBRectangle sPos = sFeatures[i].Rect;
                                    List<byte[,]> sFeatureSet = new List<byte[,]>();
                                    foreach (List<FeatureItem> sAltMatch in sAltFeatures)
                                    {
                                        if (i < sAltMatch.Count)
                                        {
                                            FeatureItem item = sAltMatch[i];
                                            BBRectangle rec = item.Rect;
                                            if (Math.Abs(sPos.X - rec.X) <= sDelta &&
                                                Math.Abs(sPos.Y - rec.Y) <= sDelta &&
                                                Math.Abs(sPos.Width - rec.Width) <= sDelta &&
                                                Math.Abs(sPos.Height - rec.Height) <= sDelta)
                                            {
                                                sFeatureSet.Add(item.Image);
                                            }
                                        }
                                    }

                                    BBRectangle sRect = new BBRectangle(sPos.X - sDelta, sPos.Y - sDelta, sDelta * 2, sDelta * 2);
                                    BBRectangle sRect2 = new BBRectangle(0, 0, sChecker.Width, sChecker.Height);
                                    sRect.Intersect(sRect2);
                                    VisualSearch sSearchFine;

                                    // The nested search shares this instance's RenderService. Any
                                    // exception it throws is swallowed and leaves sFound false, so
                                    // that feature does not reject the candidate.
                                    try
                                    {
                                        sSearchFine = new VisualSearch();
                                        sSearchFine.RenderService = this.RenderService;
                                        sFound = sSearchFine.Search(pReport, sRect, pSensitivity, sMatch, sFeature, sFeatureSet, false, pProgressHandler, pProgress, pCancelChecker).Count == 0;
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    if (sFound)
                                    {
                                        break;
                                    }
                                }
                            }
                        }

                        // A candidate survives when no feature was found missing; surviving
                        // candidates keep the bounding box set earlier.
                        if (!sFound)
                        {
                            sPoints.Add(sChecker);
                            filteredMachtes.Add(itemX);

                        }
                    }
                }
            }
            #endregion

            return filteredMachtes == null ? sMatches2 : filteredMachtes;
        }
        #endregion

        #region Library
        /// <summary>
        /// Reverses each row left to right, so pixel (x, y) moves to (width - 1 - x, y).
        /// </summary>
        private byte[,] Mirror(byte[,] inputImage)
        {
            int sWidth = inputImage.GetUpperBound(0) + 1;
            int sHeight = inputImage.GetUpperBound(1) + 1;
            byte[,] outputImage = new byte[sWidth, sHeight];
            for (int j = 0; j < sHeight; j++)
            {
                int i = sWidth - 1;
                int k = 0;
                while (i >= 0)
                {
                    outputImage[k, j] = inputImage[i, j];
                    i--;
                    k++;
                }
            }

            return outputImage;
        }

        /// <summary>
        /// Reverses each column top to bottom, so pixel (x, y) moves to (x, height - 1 - y).
        /// </summary>
        private byte[,] Flip(byte[,] inputImage)
        {
            int sWidth = inputImage.GetUpperBound(0) + 1;
            int sHeight = inputImage.GetUpperBound(1) + 1;
            byte[,] outputImage = new byte[sWidth, sHeight];
            for (int i = 0; i < sWidth; i++)
            {
                int j = sHeight - 1;
                int k = 0;
                while (j >= 0)
                {
                    outputImage[i, k] = inputImage[i, j];
                    j--;
                    k++;
                }
            }

            return outputImage;
        }

        /// <summary>
        /// Turns the image half round, so (x, y) moves to (width - 1 - x, height - 1 - y). In a 3
        /// by 2 image, (0, 0) goes to (2, 1).
        /// </summary>
        private byte[,] Rotate180(byte[,] inputImage)
        {
            int sWidth = inputImage.GetUpperBound(0) + 1;
            int sHeight = inputImage.GetUpperBound(1) + 1;
            byte[,] outputImage = new byte[sWidth, sHeight];
            int i = 0;
            int k = sHeight - 1;
            while (i < sHeight)
            {
                int j = 0;
                int l = sWidth - 1;
                while (j < sWidth)
                {
                    outputImage[l, k] = inputImage[j, i];
                    j++;
                    l--;
                }
                i++;
                k--;
            }

            return outputImage;
        }

        /// <summary>
        /// Swaps the dimensions to [height, width] and sends (x, y) to (height - 1 - y, x), a
        /// clockwise quarter turn in top-down coordinates. In a 3 by 2 image, (0, 0) goes to (1, 0)
        /// and (2, 1) goes to (0, 2).
        /// </summary>
        private byte[,] Rotate90(byte[,] inputImage)
        {
            int sWidth = inputImage.GetUpperBound(0) + 1;
            int sHeight = inputImage.GetUpperBound(1) + 1;
            byte[,] outputImage = new byte[sHeight, sWidth];
            int i = 0;
            int k = sHeight - 1;
            while (i < sHeight)
            {
                int j = 0;
                int l = 0;
                while (j < sWidth)
                {
                    outputImage[k, l] = inputImage[j, i];
                    j++;
                    l++;
                }
                i++;
                k--;
            }

            return outputImage;
        }

        /// <summary>
        /// Swaps the dimensions and sends (x, y) to (y, width - 1 - x), the opposite quarter turn
        /// to Rotate90. In a 3 by 2 image, (0, 0) goes to (0, 2).
        /// </summary>
        private byte[,] Rotate270(byte[,] inputImage)
        {
            int sWidth = inputImage.GetUpperBound(0) + 1;
            int sHeight = inputImage.GetUpperBound(1) + 1;
            byte[,] outputImage = new byte[sHeight, sWidth];
            int i = 0;
            int k = 0;
            while (i < sHeight)
            {
                int j = 0;
                int l = sWidth - 1;
                while (j < sWidth)
                {
                    outputImage[k, l] = inputImage[j, i];
                    j++;
                    l--;
                }
                i++;
                k++;
            }

            return outputImage;
        }

        /// <summary>
        /// Flattens the [x, y] array row by row, so pixel (x, y) ends up at index y * width + x.
        /// The fixed pointer writes the output sequentially.
        /// </summary>
        unsafe protected byte[] ImageToByte(byte[,] inputImage)
        {
            int sWidth = inputImage.GetUpperBound(0) + 1;
            int sHeight = inputImage.GetUpperBound(1) + 1;
            byte[] sImage = new byte[sWidth * sHeight];
            fixed (byte* pImage = sImage)
            {
                byte* pScan = pImage;
                for (int y = 0; y < sHeight; y++)
                {
                    for (int x = 0; x < sWidth; x++)
                    {
                        *pScan++ = (inputImage[x, y]);
                    }
                }
            }

            return sImage;
        }

        /// <summary>
        /// Merges grid hits into the candidate dictionary, keyed by PositionCode. A position
        /// already present keeps its MatchItem and takes the lower of the two scores. An empty grid
        /// returns at once.
        /// </summary>
        private void RemoveDuplicates(Dictionary<uint, MatchItem> pMatches, GridMatch pNewMatches)
        {
            if (pNewMatches.Count == 0)
            {
                return;
            }

            foreach (MatchItem item in pNewMatches)
            {
                uint sKey = item.PositionCode; 
                MatchItem sPreviousItem;
                if (pMatches.TryGetValue(sKey, out sPreviousItem) == false)
                {
                    pMatches.Add(sKey, item);
                }
                else
                {
                    if (item.Value < sPreviousItem.Value)
                    {
                        sPreviousItem.Value = item.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Runs only above 100 candidates. It gathers the scores, sorts them ascending, takes the
        /// score at index Count - 1 as the threshold, and removes entries scoring above it. The
        /// keys are copied to a list first, because removing from a dictionary while enumerating it
        /// throws.
        /// </summary>
        private void ReduceMatchSet(Dictionary<uint, MatchItem> pMatches)
        {
            if (pMatches.Count > 100)
            {
                List<int> sValues = new List<int>();
                foreach (uint sPoint in pMatches.Keys)
                {
                    sValues.Add(pMatches[sPoint].Value);
                }
                sValues.Sort();
                int middle = pMatches.Count - 1;
                int minimumValue = sValues[middle];
                List<uint> sRemove = new List<uint>(pMatches.Keys);
                foreach (uint sPoint in sRemove)
                {
                    if (pMatches[sPoint].Value > minimumValue)
                    {
                        pMatches.Remove(sPoint);
                    }
                }
            }
        }

        private void DumpImage(byte[,] pImage, string pKey)
        {
        }

        /// <summary>
        /// Copies a rectangle out of an [x, y] array into a new array of its size. The rectangle
        /// must lie inside the source, or indexing throws.
        /// </summary>
        private byte[,] SubImage(byte[,] pImage, BBRectangle pRect)
        {
            byte[,] sChecker = new byte[pRect.Width, pRect.Height];
            for (int i = 0; i < pRect.Width; i++)
            {
                for (int j = 0; j < pRect.Height; j++)
                {
                    sChecker[i, j] = (pImage[pRect.X + i, pRect.Y + j]);
                }
            }

            return sChecker;
        }

        /// <summary>
        /// Crops to the bounding box of pixels darker than 254, keeping a one-pixel margin where
        /// the image allows. A 10 by 10 image with dark pixels in columns 2 to 4 and rows 3 to 5
        /// becomes the 5 by 5 region starting at (1, 2). An all-white image comes back as the same
        /// array, not a copy.
        /// </summary>
        private byte[,] RemoveWhiteArea(byte[,] inputImage)
        {
            int sWidth = inputImage.GetUpperBound(0) + 1;
            int sHeight = inputImage.GetUpperBound(1) + 1;
            int sMinY = -1;
            int sMaxY, sMinX, sMaxX;

            for (int j = 0; (j < sHeight) && (sMinY == -1); j++)
            {
                for (int i = 0; i < sWidth; i++)
                {
                    if (inputImage[i, j] < 254f)
                    {
                        sMinY = j;
                        break;
                    }
                }
            }

            if (sMinY == -1)
            {
                return inputImage;
            }           
            
            // Once sMinY is found the image has at least one dark pixel, so each of the remaining
            // three scans finds its bound and none stays at -1.
            sMaxY = -1;
            for (int j = sHeight - 1; (j >= 0) && (sMaxY == -1); j--)
            {
                for (int i = 0; i < sWidth; i++)
                {
                    if (inputImage[i, j] < 254f)
                    {
                        sMaxY = j;
                        break;
                    }
                }
            }

            sMinX = -1;
            for (int i = 0; (i < sWidth) && (sMinX == -1); i++)
            {
                for (int j = 0; j < sHeight; j++)
                {
                    if (inputImage[i, j] < 254f)
                    {
                        sMinX = i;
                        break;
                    }
                }
            }
            
            sMaxX = -1;
            for (int i = sWidth - 1; (i >= 0) && (sMaxX == -1); i--)
            {
                for (int j = 0; j < sHeight; j++)
                {
                    if (inputImage[i, j] < 254f)
                    {
                        sMaxX = i;
                        break;
                    }
                }
            }

            sMinX = Math.Max(0, sMinX - 1);
            sMinY = Math.Max(0, sMinY - 1);
            sMaxX = Math.Min(sWidth - 1, sMaxX + 1);
            sMaxY = Math.Min(sHeight - 1, sMaxY + 1);
            return SubImage(inputImage, new BBRectangle(sMinX, sMinY, sMaxX - sMinX + 1, sMaxY - sMinY + 1));
        }

        #endregion

        #region Library - Convert stuff to byte arrays
        /// <summary>
        /// Converts a 32bpp bitmap to a two-level [x, y] array. Each pixel's grey value, 0.3 R +
        /// 0.59 G + 0.11 B, is looked up in a 256-entry table. The table maps grey values from
        /// leftIndex to rightIndex to 0 and everything else to 254, so with the defaults a mid grey
        /// of 128 becomes 0. Alpha is ignored.
        /// </summary>
        unsafe private byte[,] ConvertImage(Bitmap pBitmap, int leftIndex = 0, int rightIndex = 253)
        {
            const int sArraySize = 256;
            byte[] sArray = new byte[sArraySize];

            // Create lookup table - does data nead to be that precise?
            for (int i = 0; i < sArraySize; i++)
            {
                if (i < leftIndex || i > rightIndex)
                {
                    sArray[i] = 254;
                }
                else
                {
                    sArray[i] = 0;
                }
            }

            int bitmapWidth = pBitmap.Width;
            int bitmapHeight = pBitmap.Height;
            // The bitmap is locked read-only in Format32bppArgb, so every pixel takes 4 bytes
            // whatever the bitmap's own format is.
            BitmapData sData = pBitmap.LockBits(new Rectangle(0, 0, bitmapWidth, bitmapHeight), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[,] sImage = new byte[bitmapWidth, bitmapHeight];
            for (int y = 0; y < bitmapHeight; y++)
            {
                int x = 0;
                byte* ptr = (byte*)sData.Scan0 + y * sData.Stride;
                for (int i = 0; i < bitmapWidth; i++)
                {
                    // There are complaints about loss in precision, unsure what would actually change in results
                    byte sGray = (byte) (ptr[x + 2] * 0.3f + ptr[x + 1] * 0.59f + ptr[x] * 0.11f);
                    sImage[i, y] = sArray[sGray];
                    x += 4;
                }
            }
            pBitmap.UnlockBits(sData);

            return sImage;
        }

        /// <summary>
        /// Uses the same grey formula and pixel layout as ConvertImage, but keeps the grey value
        /// itself instead of thresholding it.
        /// </summary>
        unsafe public byte[,] Image2ByteArrayGrey(Bitmap pBitmap)
        {
            int width = pBitmap.Width;
            int height = pBitmap.Height;
            BitmapData sData = pBitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[,] sImage = new byte[width, height];
            for (int y = 0; y < height; y++)
            {
                int x = 0;
                byte* ptr = (byte*)sData.Scan0 + y * sData.Stride;
                for (int i = 0; i < width; i++)
                {
                    // There are complaints about loss in precision, unsure what would actually change in results
                    byte sGray = (byte) (ptr[x + 2] * 0.3f + ptr[x + 1] * 0.59f + ptr[x] * 0.11f);
                    sImage[i, y] = sGray;
                    x += 4;
                }
            }
            pBitmap.UnlockBits(sData);

            return sImage;
        }


        /// <summary>
        /// Spreads the dark pixels of an [x, y] grey array by one pixel up, down, left and right,
        /// as ImageGrey.Dilation does for the page and the template.
        /// </summary>
        private byte[,] Dilation(byte[,] pImage)
        {
            return new ImageGrey(pImage).Dilation().Image2ByteArray();
        }

        /// <summary>
        /// Halves each side, rounding up, by averaging each 2 by 2 block; at an odd edge only
        /// pixels inside the image count. A 5 by 3 image gives 3 by 2, and cell (2, 1) is just
        /// source pixel (4, 2). Integer division truncates, so 254 and 255 average to 254.
        /// </summary>
        private byte[,] Downsample(byte[,] pImage)
        {
            int sWidth = pImage.GetUpperBound(0) + 1;
            int sHeight = pImage.GetUpperBound(1) + 1;
            int sNewWidth = (sWidth / 2) + ((sWidth % 2 == 0) ? 0 : 1);
            int sNewHeight = (sHeight / 2) + ((sHeight % 2 == 0) ? 0 : 1);
            byte[,] sImage = new byte[sNewWidth, sNewHeight];
            for (int x = 0; x < sNewWidth; x++)
            {
                for (int y = 0; y < sNewHeight; y++)
                {
                    int sTotal = 0;
                    int sDenom = 0;
                    int xp = x * 2;
                    int yp = y * 2;
                    int xph = xp + 1;
                    int yph = yp + 1;
                    ProcessDownsamplePixel(pImage, sWidth, sHeight, xp, yp, ref sTotal, ref sDenom);
                    ProcessDownsamplePixel(pImage, sWidth, sHeight, xph, yp, ref sTotal, ref sDenom);
                    ProcessDownsamplePixel(pImage, sWidth, sHeight, xp, yph, ref sTotal, ref sDenom);
                    ProcessDownsamplePixel(pImage, sWidth, sHeight, xph, yph, ref sTotal, ref sDenom);

                    if (sDenom > 0)
                    {
                        sImage[x, y] = (byte)(sTotal / sDenom);
                    }
                }
            }

            return sImage;
        }

        /// <summary>
        /// Adds one source pixel to the running sum and count only when it lies inside the image,
        /// which is what lets odd edges average fewer pixels.
        /// </summary>
        private void ProcessDownsamplePixel(byte[,] pImage, float pWidth, float pHeight, int pX, int pY, ref int pSum, ref int pDenom)
        {
            if (pX >= 0 && pX < pWidth && pY >= 0 && pY < pHeight)
            {
                pSum = pSum + pImage[pX, pY];
                pDenom = pDenom + 1;
            }
        }
        #endregion

        #region Search Helpers
        /// <summary>
        /// Scores each top-left position in pRectangle, clipped to where the template fits, by the
        /// sum of absolute grey differences. It then gathers positions under pTolerance into a
        /// GridMatch, so hits within half a template of each other collapse into the lowest-scoring
        /// one. Cancellation is checked every eighth column and returns an empty grid.
        /// </summary>
        private GridMatch Search(byte[,] pSearch, byte[,] pTemplate, int pTolerance, BBRectangle pRectangle, HandlerRetBool pCancelChecker)
        {
            int sSearchWidth = pSearch.GetUpperBound(0) + 1;
            int sSearchHeight = pSearch.GetUpperBound(1) + 1;
            int sTempWidth = pTemplate.GetUpperBound(0) + 1;
            int sTempHeight = pTemplate.GetUpperBound(1) + 1;
            int sStartX = Math.Max(0, pRectangle.X);
            int sStartY = Math.Max(0, pRectangle.Y);
            // sEndX and sEndY are inclusive bounds: a page 100 wide and a template 20 wide allow X
            // up to 80.
            int sEndX = Math.Min(pRectangle.Right, sSearchWidth - sTempWidth);
            int sEndY = Math.Min(pRectangle.Bottom, sSearchHeight - sTempHeight);

            int[,] sResults = new int[sEndX - sStartX + 1, sEndY - sStartY + 1];
            // A window whose grey total reaches 254 times its pixel count averages at least 254,
            // so it is near white. It is scored int.MaxValue and never becomes a candidate.
            int sMax = 254 * sTempWidth * sTempHeight;
            int sMatchWidth = sTempWidth / 2;
            int sMatchHeight = sTempHeight / 2;

            // Grid cells are four half-templates wide and four times the larger half high. A 10 by
            // 6 template has halves of 5 and 3, so the cells are 20 by 20.
            int sGridWidth = sMatchWidth * 4;
            int sGridHeight = Math.Max(sMatchWidth, sMatchHeight) * 4;

            double sColorCount = 0;
            for (int i = 0; i < sTempWidth; i++)
            {
                for (int j = 0; j < sTempHeight; j++)
                {
                    sColorCount += pTemplate[i, j];
                }
            }

            // sSum1[k] holds the sum of row k across the template's columns at the current X.
            // Before the Y loop, the first height - 1 rows are summed into sAreaSum.
            double[] sSum1 = new double[sEndY + sTempHeight + 1];
            for (int i = sStartX; i <= sEndX; i++)
            {
                if ((i % 8 == 0) && (pCancelChecker.Invoke() == true))
                {
                    return new GridMatch(pRectangle, sGridWidth, sGridHeight);
                }

                double sAreaSum = 0;
                for (int k = 0; k <= sEndY + sTempHeight; k++)
                {
                    sSum1[k] = 0;
                }

                for (int jj = 0; jj < sTempHeight - 1; jj++)
                {
                    for (int ii = 0; ii < sTempWidth; ii++)
                    {
                        sSum1[sStartY + jj] += pSearch[i + ii, sStartY + jj];
                    }
                    sAreaSum += sSum1[sStartY + jj];
                }

                double sOldSum = 0;
                for (int j = sStartY; j <= sEndY; j++)
                {
                    for (int ii = 0; ii < sTempWidth; ii++)
                    {
                        // Each Y step adds the window's new bottom row and subtracts the previous
                        // step's top row, held in sOldSum. This keeps sAreaSum equal to the sum
                        // over the window without summing it again. For height 3 at Y 5, the
                        // window covers rows 5 to 7.
                        sSum1[j + sTempHeight - 1] += pSearch[i + ii, j + sTempHeight - 1];
                    }
                    sAreaSum -= sOldSum;
                    sAreaSum += sSum1[j + sTempHeight - 1];
                    sOldSum = sSum1[j];
                    if (sAreaSum >= sMax)
                    {
                        sResults[i - sStartX, j - sStartY] = int.MaxValue;
                        continue;
                    }

                    int sChange = 0;
                    int sTestSum = 0;
                    bool sContinue = true;
                    // The comparison stops as soon as the running difference exceeds pTolerance.
                    // In that case sTestSum covers only the pixels compared so far.
                    for (int i2 = 0; (sContinue == true) && (i2 < sTempHeight); i2++)
                    {
                        for (int i1 = 0; (sContinue == true) && (i1 < sTempWidth); i1++)
                        {
                            int sSearchX = i + i1;
                            int sSearchY = j + i2;

                            byte sSearchValue = pSearch[sSearchX, sSearchY];
                            byte sTempValue = pTemplate[i1, i2];
                            sTestSum += sSearchValue; 
                            int sDiff = Math.Abs(sSearchValue - sTempValue);
                            sChange += sDiff;
                            if (sChange > pTolerance)
                            {
                                sContinue = false;
                                break;
                            }
                        }
                    }

                    if (sTestSum >= sMax)
                    {
                        sResults[i - sStartX, j - sStartY] = int.MaxValue;
                        continue;
                    }
                    sResults[i - sStartX, j - sStartY] = sChange;
                }
            }

            GridMatch sMatches = new GridMatch(pRectangle, sGridWidth, sGridHeight);
            for (int i = sStartX; i <= sEndX; i++)
            {
                if ((i % 8 == 0) && (pCancelChecker.Invoke() == true))
                {
                    return new GridMatch(pRectangle, sGridWidth, sGridHeight);
                }
                for (int j = sStartY; j <= sEndY; j++)
                {
                    int sChange = sResults[i - sStartX, j - sStartY];
                    // Only scores strictly below tolerance become candidates. If a hit falls
                    // within half the template size of an existing candidate, it replaces that
                    // candidate's point and score when its score is lower, and is otherwise
                    // ignored. Only hits with no nearby candidate are added.
                    if (sChange < pTolerance)
                    {
                        // See if we are already in a large search window (match)
                        MatchItem sCurrentMatch = sMatches.FindCurrentMatch(i, j, sMatchWidth, sMatchHeight);
                        if (sCurrentMatch != null)
                        {
                            if (sChange < sCurrentMatch.Value)
                            {
                                sCurrentMatch.Point = new BBPoint(i, j);
                                sCurrentMatch.Value = sChange;
                            }
                            continue;
                        }
                        sMatches.AddMatchItem(new MatchItem(new BBPoint(i, j), sChange));
                    }
                }
            }

            return sMatches;
        }
        /// <summary>
        /// Same scoring and grouping as the byte-array grid search, but reading ImageGrey through
        /// its Data buffer: row r starts at RowsIndexes[r], so pixel (x, r) is Data[RowsIndexes[r]
        /// + x].
        /// </summary>
        private unsafe GridMatch Search2(ImageGrey pSearch, ImageGrey pTemplate, 
            int pTolerance, BBRectangle pRectangle, HandlerRetBool pCancelChecker)
        {
            int sSearchWidth = pSearch.Width;
            int sSearchHeight = pSearch.Height;
            int sTempWidth = pTemplate.Width;
            int sTempHeight = pTemplate.Height;
            int sStartX = Math.Max(0, pRectangle.X);
            int sStartY = Math.Max(0, pRectangle.Y);
            int sEndX = Math.Min(pRectangle.Right, sSearchWidth - sTempWidth);
            int sEndY = Math.Min(pRectangle.Bottom, sSearchHeight - sTempHeight);

            int[,] sResults = new int[sEndX - sStartX + 1, sEndY - sStartY + 1];
            int sMax = 254 * sTempWidth * sTempHeight;

            int sMatchWidth = sTempWidth / 2;
            int sMatchHeight = sTempHeight / 2;

            int sGridWidth = sMatchWidth * 4;
            int sGridHeight = Math.Max(sMatchWidth, sMatchHeight) * 4;

            double sColorCount = 0;
            fixed (byte* pTemplateData = pTemplate.Data)
            {
                for (int i = 0; i < sTempHeight; i++)
                {
                    byte* ptr = pTemplateData + pTemplate.RowsIndexes[i];

                    for (int j = 0; j < sTempWidth; j++)
                    {
                        sColorCount += *(ptr++);
                    }
                }
            }

            double[] sSum1 = new double[sEndY + sTempHeight + 1];
            for (int i = sStartX; i <= sEndX; i++)
            {
                if ((i % 8 == 0) && (pCancelChecker.Invoke() == true))
                {
                    return new GridMatch(pRectangle, sGridWidth, sGridHeight);
                }

                double sAreaSum = 0;
                for (int k = 0; k <= sEndY + sTempHeight; k++)
                {
                    sSum1[k] = 0;
                }


                fixed (byte* pSearchData = pSearch.Data)
                {
                    for (int jj = 0; jj < sTempHeight - 1; jj++)
                    {
                        byte* ptr = pSearchData + pSearch.RowsIndexes[sStartY + jj] + i;
                        for (int ii = 0; ii < sTempWidth; ii++)
                        {
                            sSum1[sStartY + jj] += *(ptr++); 
                        }
                        sAreaSum += sSum1[sStartY + jj];
                    }
                }

                double sOldSum = 0;
                for (int j = sStartY; j <= sEndY; j++)
                {
                    fixed (byte* pSearchData = pSearch.Data)
                    {
                        // Each Y step pins the buffer again and reads the new bottom row of the
                        // window, starting at column i.
                        byte *ptr = pSearchData + pSearch.RowsIndexes[j + sTempHeight - 1] + i;
                        for (int ii = 0; ii < sTempWidth; ii++)
                        {
                            sSum1[j + sTempHeight - 1] += *(ptr++);
                        }
                    }
                    
                    sAreaSum -= sOldSum;
                    sAreaSum += sSum1[j + sTempHeight - 1];
                    
                    sOldSum = sSum1[j];
                    if (sAreaSum >= sMax)
                    {
                        sResults[i - sStartX, j - sStartY] = int.MaxValue;
                        continue;
                    }

                    int sChange = 0;
                    int sTestSum = 0;
                    bool sContinue = true;
                    fixed (byte* pSearchData = pSearch.Data, pTemplateData = pTemplate.Data)
                    {
                        for (int i2 = 0; (sContinue == true) && (i2 < sTempHeight); i2++)
                        {
                            // Search and template rows are walked in step by pointer, with the
                            // search row offset by the window's column i.
                            byte* ptrSearch = pSearchData + pSearch.RowsIndexes[j + i2] + i;

                            byte* ptrTemplate = pTemplateData + pTemplate.RowsIndexes[i2];

                            for (int i1 = 0; (sContinue == true) && (i1 < sTempWidth); i1++)
                            {
                                byte sSearchValue = *(ptrSearch++);
                                byte sTempValue = *(ptrTemplate++);
                                sTestSum += sSearchValue;
                                int sDiff = Math.Abs(sSearchValue - sTempValue);
                                sChange += sDiff;
                                if (sChange > pTolerance)
                                {
                                    sContinue = false;
                                    break;
                                }
                            }
                        }
                    }

                    if (sTestSum >= sMax)
                    {
                        sResults[i - sStartX, j - sStartY] = int.MaxValue;
                        continue;
                    }
                    sResults[i - sStartX, j - sStartY] = sChange;
                }
            }

            GridMatch sMatches = new GridMatch(pRectangle, sGridWidth, sGridHeight);
            for (int i = sStartX; i <= sEndX; i++)
            {
                if ((i % 8 == 0) && (pCancelChecker.Invoke() == true))
                {
                    return new GridMatch(pRectangle, sGridWidth, sGridHeight);
                }
                for (int j = sStartY; j <= sEndY; j++)
                {
                    int sChange = sResults[i - sStartX, j - sStartY];
                    if (sChange < pTolerance)
                    {
                        // See if we are already in a large search window (match)
                        MatchItem sCurrentMatch = sMatches.FindCurrentMatch(i, j, sMatchWidth, sMatchHeight);
                        if (sCurrentMatch != null)
                        {
                            if (sChange < sCurrentMatch.Value)
                            {
                                sCurrentMatch.Point = new BBPoint(i, j);
                                sCurrentMatch.Value = sChange;
                            }
                            continue;
                        }
                        sMatches.AddMatchItem(new MatchItem(new BBPoint(i, j), sChange));
                    }
                }
            }

            return sMatches;
        }

        /// <summary>
        /// Counts pixels darker than 254, the same white threshold RemoveWhiteArea and the feature
        /// extraction use.
        /// </summary>
        private int DetailCount(byte[,] pImage)
        {
            int sWidth = pImage.GetUpperBound(0) + 1;
            int sHeight = pImage.GetUpperBound(1) + 1;
            int sCount = 0;
            for (int i = 0; i < sWidth; i++)
            {
                for (int j = 0; j < sHeight; j++)
                {
                    if (pImage[i, j] < 254)
                    {
                        sCount++;
                    }
                   
                }
            }

            return sCount;
        }
        /// <summary>
        /// ImageGrey version of DetailCount, walking each row from its RowsIndexes offset in Data.
        /// </summary>
        private unsafe int DetailCount2(ImageGrey pImage)
        {
            int sWidth = pImage.Width;
            int sHeight = pImage.Height;
            
            var data = pImage.Image2ByteArray();

            int sCount = 0;
            fixed (byte* ptrImage = pImage.Data)
            {
                for (int j = 0; j < sHeight; j++)
                {
                    byte* ptr = ptrImage + pImage.RowsIndexes[j];
                    for (int i = 0; i < sWidth; i++)
                    {
                        if (*(ptr++) < 254)
                        {
                            sCount++;
                        }
                    }
                }
            }

            return sCount;
        }
        /// <summary>
        /// Splits the template into its 4-connected dark components. A component is kept as the
        /// copy of its padded bounding box when that box covers more than 25 pixels, less than a
        /// third of the image, and does not touch the cropped border. Each round flood-fills from
        /// the first dark pixel found scanning column by column, and the fill sets those pixels to
        /// 255 in pImage. The loop ends when no dark pixel remains, leaving the caller's array
        /// without pixels under 254.
        /// </summary>
        private List<FeatureItem> ExtractFeatures(byte[,] pImage)
        {
            int sWidth = pImage.GetUpperBound(0) + 1;
            int sHeight = pImage.GetUpperBound(1) + 1;
            // An untouched copy is kept because the flood fill overwrites pImage, while Trim needs
            // the original pixels.
            byte[,] sCopyImage = new byte[sWidth, sHeight];
            for (int i = 0; i < sWidth; i++)
            {
                for (int j = 0; j < sHeight; j++)
                {
                    sCopyImage[i, j] = pImage[i, j];
                }
            }
            int sCheckImageSize = sWidth * sHeight;
            int sIncludedPixels = 0;

            bool[,] sTraversed = new bool[sWidth, sHeight];
            List<FeatureItem> sResults = new List<FeatureItem>();
            while (true)
            {
                // Find new start point
                byte[,] sTemplateImage = new byte[sWidth, sHeight];
                // A fresh all-white canvas and a cleared traversal map are made for each
                // component, so earlier components do not leak into this one.
                int sX0 = -1, sY0 = -1;
                for (int i = 0; i < sWidth; i++)
                {
                    for (int j = 0; j < sHeight; j++)
                    {
                        sTemplateImage[i, j] = 254;
                        sTraversed[i, j] = false;
                    }
                }

                bool sContinue = true;
                for (int i = 0; (sContinue == true) && (i < sWidth); i++)
                {
                    for (int j = 0; (sContinue == true) && (j < sHeight); j++)
                    {
                        if (pImage[i, j] < 254)
                        {
                            sContinue = false;
                            sX0 = i; sY0 = j;
                        }
                    }
                }

                // The base case, seems very odd to see it here
                if ((sX0 < 0) && (sY0 < 0))
                {
                    break;
                }
                
                ProcessTraverse(pImage, sTemplateImage, sTraversed, sX0, sY0);
                BBRectangle sRectangle;
                // Trim pads the component's box by one pixel but copies from the untouched copy,
                // so neighbouring strokes inside that box also appear in the feature image.
                sTemplateImage = Trim(sTemplateImage, sCopyImage, 1, out sRectangle);
                int sSW = sTemplateImage.GetUpperBound(0) + 1;
                int sSH = sTemplateImage.GetUpperBound(1) + 1;

                // A dark pixel on any edge of the trimmed image rejects the feature. Because the
                // box is padded by one, this happens when the component reaches the template edge
                // or another dark pixel sits in the padding ring.
                bool sHits = false;
                for (int i = 0; i < sSW; i++)
                {
                    if ((sTemplateImage[i, 0] < 254) ||
                        (sTemplateImage[i, sSH - 1] < 254))
                    {
                        sHits = true;
                        break;
                    }
                }
                if (sHits == false)
                {
                    for (int i = 0; i < sSH; i++)
                    {
                        if ((sTemplateImage[0, i] < 254) ||
                            (sTemplateImage[sSW - 1, i] < 254))
                        {
                            sHits = true;
                            break;
                        }
                    }
                }

                // For a 60 by 60 template the upper limit is 3600 / 3 = 1200. A 6 by 5 box (30
                // pixels) qualifies, while a 5 by 5 box (25) does not.
                int sCount = sSW * sSH;
                if ((sHits == false) &&
                    (sCount > 25) &&
                    (sCount < sCheckImageSize / 3))
                {
                    sIncludedPixels += sCount;
                    sResults.Add(new FeatureItem(sTemplateImage, sRectangle));
                }
            }

            return sResults;
        }

        /// <summary>
        /// Iterative flood fill from (pX, pY) over 4-connected pixels darker than 254, using an
        /// explicit stack instead of recursion. Each visited dark pixel is copied to pDest and set
        /// to 255 in pSource. sWidth and sHeight here are the last valid indices, which is why a
        /// neighbour is pushed while sX &lt; sWidth.
        /// </summary>
        private void ProcessTraverse(byte[,] pSource, byte[,] pDest, bool[,] pTraversed, int pX, int pY)
        {
            Stack<Point> sStack = new Stack<Point>();
            int sWidth = pSource.GetUpperBound(0);
            int sHeight = pSource.GetUpperBound(1);
            sStack.Push(new Point(pX, pY));
            while (sStack.Count > 0)
            {
                Point sPoint = sStack.Pop();
                int sX = sPoint.X;
                int sY = sPoint.Y;

                if (pTraversed[sX, sY] == true)
                {
                    continue;
                }
                pTraversed[sX, sY] = true;

                byte sColor = pSource[sX, sY];
                if (sColor >= 254)
                {
                    continue;
                }

                pDest[sX, sY] = sColor;
                pSource[sX, sY] = 0xff;

                if (sX > 0)
                {
                    sStack.Push(new Point(sX - 1, sY));
                }
                if (sY > 0)
                {
                    sStack.Push(new Point(sX, sY - 1));
                }
                if (sX < sWidth)
                {
                    sStack.Push(new Point(sX + 1, sY));
                }
                if (sY < sHeight)
                {
                    sStack.Push(new Point(sX, sY + 1));
                }
            }
        }

        /// <summary>
        /// Crops pImage to the bounding box of its pixels under 254, grown by pBuffer and clamped,
        /// but copies the pixels from pCopyFrom; pRect reports the box. If the box already spans
        /// the whole image or nothing is dark, pCopyFrom itself is returned uncopied with a
        /// full-size rect. Box columns 3 to 7 with buffer 1 in a 20-wide image give X 2 and width
        /// 7.
        /// </summary>
        private byte[,] Trim(byte[,] pImage, byte[,] pCopyFrom, int pBuffer, out BBRectangle pRect)
        {
            int sWidth = pImage.GetUpperBound(0) + 1;
            int sHeight = pImage.GetUpperBound(1) + 1;
            int sMinX = Int32.MaxValue;
            int sMinY = Int32.MaxValue;
            int sMaxX = Int32.MinValue;
            int sMaxY = Int32.MinValue;
            for (int i = 0; i < sWidth; i++)
            {
                for (int j = 0; j < sHeight; j++)
                {
                    if (pImage[i, j] < 254)
                    {
                        if (i < sMinX)
                        {
                            sMinX = i;
                        }
                        if (j < sMinY)
                        {
                            sMinY = j;
                        }
                        if (i > sMaxX)
                        {
                            sMaxX = i;
                        }
                        if (j > sMaxY)
                        {
                            sMaxY = j;
                        }
                    }
                }
            }

            if (((sMinX == 0) && (sMinY == 0) && (sMaxX == sWidth - 1) && (sMaxY == sHeight - 1)) ||
                ((sMinX == Int32.MaxValue) && (sMinY == Int32.MaxValue) && (sMaxX == Int32.MinValue) && (sMaxY == Int32.MinValue)))
            {
                pRect = new BBRectangle(0, 0, sWidth, sHeight);
                return pCopyFrom;
            }
            sMinX = Math.Max(0, sMinX - pBuffer);
            sMinY = Math.Max(0, sMinY - pBuffer);
            sMaxX = Math.Min(sWidth - 1, sMaxX + pBuffer);
            sMaxY = Math.Min(sHeight - 1, sMaxY + pBuffer);
            int sNewWidth = sMaxX - sMinX + 1;
            int sNewHeight = sMaxY - sMinY + 1;
            pRect = new BBRectangle(sMinX, sMinY, sNewWidth, sNewHeight);
            byte[,] sResults = new byte[sNewWidth, sNewHeight];
            for (int i = 0; i < sNewWidth; i++)
            {
                for (int j = 0; j < sNewHeight; j++)
                {
                    sResults[i, j] = pCopyFrom[i + sMinX, j + sMinY];
                }
            }

            return sResults;
        }
        #endregion

        #region Match Classes
        /// <summary>
        /// Bucket store for match candidates over a source rectangle. Points go into cells of
        /// m_iGridWidth by m_iGridHeight measured from the rectangle's corner, so a proximity query
        /// looks only at its own cell and the neighbours it is close to.
        /// </summary>
        private class GridMatch : IEnumerable<MatchItem>
        {
            private BBRectangle m_rSourceRectangle;
            private List<MatchItem>[,] m_oGridArray;
            private int m_iGridWidth;
            private int m_iGridHeight;
            private int m_iWidth;
            private int m_iHeight;

            public GridMatch(BBRectangle pRectangle, int pGridWidth, int pGridHeight)
            {
                m_rSourceRectangle = pRectangle;
                m_iGridWidth = pGridWidth;
                m_iGridHeight = pGridHeight;
                // One extra cell per axis covers the remainder, so a point on the right or bottom
                // edge still has a cell: a width of 45 with 20-pixel cells gives 3 columns.
                m_iWidth = (pRectangle.Width / m_iGridWidth) + 1;
                m_iHeight = (pRectangle.Height / m_iGridHeight) + 1;
                m_oGridArray =
                    new List<MatchItem>[m_iWidth, m_iHeight];
                for (int i = 0; i < m_iWidth; i++)
                {
                    for (int j = 0; j < m_iHeight; j++)
                    {
                        m_oGridArray[i, j] = new List<MatchItem>();
                    }
                }
            }

            /// <summary>
            /// Sums the list sizes over all cells on every call.
            /// </summary>
            public int Count
            {
                get
                {
                    int sCount = 0;
                    for (int i = 0; i < m_iWidth; i++)
                    {
                        for (int j = 0; j < m_iHeight; j++)
                        {
                            sCount += m_oGridArray[i, j].Count;
                        }
                    }
                    return sCount;
                }
            }
            /// <summary>
            /// The cell index is the point's offset from the rectangle's corner divided by the cell
            /// size. Items within a cell keep their insertion order.
            /// </summary>
            public void AddMatchItem(MatchItem pMatchItem)
            {
                // This just takes 2 integer divisions, the statements could be reduced to 2, but probably compiled out anyway
                int sIndexX = pMatchItem.Point.X - m_rSourceRectangle.X;
                int sIndexY = pMatchItem.Point.Y - m_rSourceRectangle.Y;
                sIndexX /= m_iGridWidth;
                sIndexY /= m_iGridHeight;
                m_oGridArray[sIndexX, sIndexY].Add(pMatchItem);
            }

            /// <summary>
            /// Returns the lowest-scoring stored item within pMatchRangeWidth and pMatchRangeHeight
            /// of (pX, pY), or null if none is. It searches the point's own cell, then only the
            /// side and corner neighbours the point is within range of, which suffices while the
            /// ranges are smaller than the cells.
            /// </summary>
            public MatchItem FindCurrentMatch(int pX, int pY, 
                int pMatchRangeWidth, int pMatchRangeHeight)
            {
                int sResX = pX - m_rSourceRectangle.X;
                int sResY = pY - m_rSourceRectangle.Y;
                int sMatchX = sResX / m_iGridWidth;
                int sMatchY = sResY / m_iGridHeight;

                MatchItem sCurrentMatch = FindCurrentMatch(m_oGridArray[sMatchX, sMatchY], 
                    pX, pY, 
                    pMatchRangeWidth, pMatchRangeHeight, null);

                int sRemainderX = sResX % m_iGridWidth;
                int sRemainderY = sResY % m_iGridHeight;

                // A point farther than the ranges from every edge of its cell can only match items
                // in that cell. With 20-pixel cells and a range of 5, a remainder of 8 on both
                // axes returns here; a remainder of 3 does not.
                if ((sRemainderX > pMatchRangeWidth) &&
                    (sRemainderY > pMatchRangeHeight) &&
                    (m_iGridWidth - sRemainderX > pMatchRangeWidth) && 
                    (m_iGridHeight - sRemainderY > pMatchRangeHeight))
                {
                    return sCurrentMatch;
                }

                if (sRemainderX <= pMatchRangeWidth)
                {
                    if (sMatchX > 0)
                    {
                        sCurrentMatch =
                            FindCurrentMatch(m_oGridArray[sMatchX - 1, sMatchY],
                                             pX, pY,
                                             pMatchRangeWidth, pMatchRangeHeight,
                                             sCurrentMatch);

                        if (sRemainderY <= pMatchRangeHeight)
                        {
                            if (sMatchY > 0)
                            {
                                sCurrentMatch =
                                    FindCurrentMatch(m_oGridArray[sMatchX - 1, sMatchY - 1],
                                                     pX, pY,
                                                     pMatchRangeWidth, pMatchRangeHeight,
                                                     sCurrentMatch);
                            }
                        }
                        else if ((m_iGridHeight - sRemainderY <= pMatchRangeHeight) &&
                                 (sMatchY < m_iHeight - 1))
                        {
                            sCurrentMatch =
                                FindCurrentMatch(m_oGridArray[sMatchX - 1, sMatchY + 1],
                                                 pX, pY,
                                                 pMatchRangeWidth, pMatchRangeHeight,
                                                 sCurrentMatch);
                        }
                    }
                }
                else if (m_iGridWidth - sRemainderX <= pMatchRangeWidth)
                {
                    if (sMatchX < m_iWidth - 1)
                    {
                        sCurrentMatch =
                            FindCurrentMatch(m_oGridArray[sMatchX + 1, sMatchY],
                                             pX, pY,
                                             pMatchRangeWidth, pMatchRangeHeight,
                                             sCurrentMatch);

                        if (sRemainderY < pMatchRangeHeight)
                        {
                            if (sMatchY > 0)
                            {
                                sCurrentMatch =
                                    FindCurrentMatch(m_oGridArray[sMatchX + 1, sMatchY - 1],
                                                     pX, pY,
                                                     pMatchRangeWidth, pMatchRangeHeight,
                                                     sCurrentMatch);
                            }
                        }
                        else if ((m_iGridHeight - sRemainderY <= pMatchRangeHeight) &&
                            (sMatchY < m_iHeight - 1))
                        {
                            sCurrentMatch =
                                FindCurrentMatch(m_oGridArray[sMatchX + 1, sMatchY + 1],
                                                 pX, pY,
                                                 pMatchRangeWidth, pMatchRangeHeight,
                                                 sCurrentMatch);
                        }
                    }
                }

                if (sRemainderY <= pMatchRangeHeight)
                {
                    if (sMatchY > 0)
                    {
                        sCurrentMatch =
                            FindCurrentMatch(m_oGridArray[sMatchX, sMatchY - 1],
                                             pX, pY,
                                             pMatchRangeWidth, pMatchRangeHeight,
                                             sCurrentMatch);
                        
                    }
                }
                else if ((m_iGridHeight - sRemainderY <= pMatchRangeHeight) && (sMatchY < m_iHeight - 1))
                {
                    sCurrentMatch =
                        FindCurrentMatch(m_oGridArray[sMatchX, sMatchY + 1],
                                            pX, pY,
                                            pMatchRangeWidth, pMatchRangeHeight,
                                            sCurrentMatch);
                }

                return sCurrentMatch;
            }

            /// <summary>
            /// Scans one cell for items within range on both axes and keeps the lowest Value. It
            /// starts from pCurrentMatch, so the result chains across cells; on a tie the earlier
            /// item is kept.
            /// </summary>
            private MatchItem FindCurrentMatch(List<MatchItem> pMatchList, int pX, int pY, 
                int pMatchRangeWidth, int pMatchRangeHeight, MatchItem pCurrentMatch)
            {
                foreach (MatchItem sItem in pMatchList)
                {
                    if ((Math.Abs(pX - sItem.Point.X) <= pMatchRangeWidth) && 
                        (Math.Abs(pY - sItem.Point.Y) <= pMatchRangeHeight))
                    {
                        if (pCurrentMatch == null)
                        {
                            pCurrentMatch = sItem;
                            continue;
                        }
                        if (sItem.Value < pCurrentMatch.Value)
                        {
                            pCurrentMatch = sItem;
                        }
                    }
                }
                return pCurrentMatch;
            }

            /// <summary>
            /// Yields every item cell by cell, column by column, and in insertion order within each
            /// cell.
            /// </summary>
            public IEnumerator<MatchItem> GetEnumerator()
            {
                for (int i = 0; i < m_iWidth; i++)
                {
                    for (int j = 0; j < m_iHeight; j++)
                    {
                        List<MatchItem> sList = m_oGridArray[i, j];
                        foreach (MatchItem sItem in sList)
                        {
                            yield return sItem;
                        }
                    }
                }
            }

            /// <summary>
            /// The non-generic enumerator repeats the same walk.
            /// </summary>
            IEnumerator IEnumerable.GetEnumerator()
            {
                for (int i = 0; i < m_iWidth; i++)
                {
                    for (int j = 0; j < m_iHeight; j++)
                    {
                        List<MatchItem> sList = m_oGridArray[i, j];
                        foreach (MatchItem sItem in sList)
                        {
                            yield return sItem;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A feature image together with its rectangle inside the template, as produced by
        /// ExtractFeatures and matched back into candidates.
        /// </summary>
        private class FeatureItem
        {
            private byte[,] m_oImage;
            private BBRectangle m_rRect;
            public FeatureItem(byte[,] pImage, BBRectangle pRect)
            {
                this.Image = pImage;
                this.Rect = pRect;
            }

            public byte[,] Image
            {
                get
                {
                    return m_oImage;
                }
                protected set
                {
                    m_oImage = value;
                }
            }

            public BBRectangle Rect
            {
                get
                {
                    return m_rRect;
                }
                protected set
                {
                    m_rRect = value;
                }
            }
        }

        /// <summary>
        /// A candidate position with its difference score, where a lower Value is a closer match.
        /// BoundingBox stays empty until a search sets it to the template-sized box at Point.
        /// </summary>
        public class MatchItem
        {
            public MatchItem(BBPoint pPoint, int pValue)
            {
                this.Point = pPoint;
                this.Value = pValue;
                this.BoundingBox = BBRectangle.Empty;
            }

            public BBPoint Point { get; set; } 
            public int Value { get; set; }
            public BBRectangle BoundingBox { get; set; }
            
            /// <summary>
            /// Packs X into the high 16 bits and Y into the low 16: (3, 5) gives 196613. Keys stay
            /// distinct only while both coordinates are within 0 to 65535.
            /// </summary>
            public uint PositionCode
            {
                get { return (uint)(Point.X << 16) + (uint)(Point.Y); }
            }

            public override string ToString()
            {
                return "X:" + this.Point.X + "  Y:" + this.Point.Y + " Value:" + this.Value;
            }
        }
        #endregion
    }
}
