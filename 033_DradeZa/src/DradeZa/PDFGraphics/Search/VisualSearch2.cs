using System;
using System.Linq;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using DradeZa.PDFGraphics.Search.Image;
using DradeZa.PDFGraphics.Rendering;


namespace DradeZa.PDFGraphics.Search
{
    /// <summary>
    /// Holds per-instance rendering state: the search rectangle, page and configuration set by the
    /// caller, and the limits measured by the last RenderTemplate call. Calls on one instance that
    /// render and then search share this state, so the order of calls matters.
    /// </summary>
    public class VisualSearch2 : VisualSearchBase
    {
        /// <summary>
        /// Smallest object size measured by the graphics object while RenderTemplate draws the
        /// template; this field is written only there.
        /// </summary>
        protected SizeF m_oMinSize;
        /// <summary>
        /// Largest object size measured while RenderTemplate draws the template, read from the
        /// graphics object after drawing.
        /// </summary>
        protected SizeF m_oMaxSize;
        /// <summary>
        /// Maximum object length measured during RenderTemplate, or float.MaxValue when
        /// large-object filtering is off; RenderPage2ImageGrey passes it on as the drawing limit
        /// for the page.
        /// </summary>
        protected float m_fMaxLength;
        /// <summary>
        /// Declared with the other measured values but not assigned in any of the methods here.
        /// </summary>
        protected float m_fScale;
        /// <summary>
        /// Whether the template drawing contained an image, as reported by the graphics object at
        /// the end of RenderTemplate.
        /// </summary>
        protected bool m_bHasImage;
        /// <summary>
        /// Colours measured in the template by RenderTemplate when colour filtering is on,
        /// otherwise null; it also stays null until RenderTemplate has run once.
        /// </summary>
        protected HashSet<Color> m_oMeasureColorSet = null;

        /// <summary>
        /// Cap for the right histogram bound in RenderPage, RenderPageArea and Search, so grey
        /// levels above it never fall inside the content window. It is public and static, so
        /// changing it affects every instance at once.
        /// </summary>
        public static int WHITE_MIN = 250;

        #region public accessors
        /// <summary>
        /// Search truncates its X, Y, width and height to integers to build the pre-registered
        /// search area, swapping width and height for pages rotated by 90 or 270.
        /// </summary>
        RectangleF m_SearchRectangle = new RectangleF();
        /// <summary>
        /// The Search Rectangle in PDF space, in which the search is performed.
        /// </summary>
        public RectangleF SearchRectangle
        {
            get { return m_SearchRectangle; }
            set { m_SearchRectangle = value; }
        }
        /// <summary>
        /// The constructor replaces this null with a fresh VisualSearchConfig; most methods read it
        /// without a null check, so it must stay set before rendering or searching.
        /// </summary>
        VisualSearchConfig m_Configuration = null;
        /// <summary>
        /// The configuration for visual search upon call
        /// </summary>
        public VisualSearchConfig Configuration
        {
            get { return m_Configuration; }
            set { m_Configuration = value; }
        }
        /// <summary>
        /// Search reads only its Rotate value, to decide whether the search rectangle's width and
        /// height are swapped; null means no swap.
        /// </summary>
        Page m_SearchPage;
        /// <summary>
        /// The page to search on (for example rotation)
        /// </summary>
        public Page SearchPage
        {
            get
            {
                return m_SearchPage;
            }
            set
            {
                m_SearchPage = value;
            }
        }
        /// <summary>
        /// Use the rotation setting from the search config, when rendering an external template
        /// </summary>
        bool m_UseSearchConfigWhenRenderingTemplate = false;
        /// <summary>
        /// Use the rotation setting from the search config, when rendering an external template
        /// </summary>
        public bool UseSearchConfigWhenRenderingTemplate
        {
            get
            {
                return m_UseSearchConfigWhenRenderingTemplate;
            }
            set
            {
                m_UseSearchConfigWhenRenderingTemplate = value;
            }
        }


        /// <summary>
        /// Contructor
        /// </summary>
        public VisualSearch2()
            : base()
        {
            // With this false, RenderTemplate takes its else branch and overwrites
            // Configuration.Scale with the template's render scale.
            UseSearchConfigWhenRenderingTemplate = false;
            Configuration = new VisualSearchConfig();
            SearchPage = null;
        }
        #endregion public accessors


        /// <summary>
        /// Render Page to Bitmap.
        /// This method is not used by VisualSearch object, only outside
        /// </summary>
        /// <param name="pDoc">PDF Document</param>
        /// <param name="pPageNum">Page Number</param>
        /// <param name="pDPI">DPI</param>
        public Bitmap RenderPage2Bitmap(Document pDoc, int pPageNum, int pDPI)
        {
            // PDF user space has 72 units per inch, so 144 DPI gives a scale of 2 and a 612 by 792
            // page becomes a 1224 by 1584 bitmap; the int casts cut off any fractional pixel.
            float scale = pDPI / 72.0f;

            Page page = pDoc.DocCatalog.Pages[pPageNum];
            int width = (int)(page.Width * scale);
            int height = (int)(page.Height * scale);

            Bitmap bmp = new Bitmap(width, height);
            // The plain FromImage graphics is used here, so no draw-limit mode is set up and every
            // object of the page is drawn.
            APDFGraphics oGDIGraphics = APDFGraphics.FromImage(bmp, APDFGraphicsType.Print);

            #region Set Bitmap Graphics Setting
            // A transparent clear leaves alpha 0 wherever the page draws nothing, unlike the white
            // background used for the grey renderings.
            oGDIGraphics.Clear(Color.Transparent);
            oGDIGraphics.SmoothingMode = SmoothingMode.HighQuality;
            oGDIGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            oGDIGraphics.PixelOffsetMode = PixelOffsetMode.None;
            #endregion

            // The graphics object is disposed right after drawing, while the bitmap is returned
            // and left for the caller to dispose.
            page.Draw(oGDIGraphics, RectangleF.Empty, -1, 0, scale, 1, true, false, false, false, true);
            oGDIGraphics.Dispose();

            return bmp;
        }

        /// <summary>
        /// Render Page to Image Grey
        /// </summary>
        /// <param name="pDoc">PDF Document</param>
        /// <param name="pPageNum">Page Number</param>
        /// <param name="pDPI">DPI</param>
        public ImageGrey RenderPage(Document pDoc, int pPageNum, int pDPI)
        {
            // Same conversion as the other renderers: pixels per PDF unit, 1 at 72 DPI.
            float scale = pDPI / 72.0f;

            Page page = pDoc.DocCatalog.Pages[pPageNum];
            int width = (int)(page.Width * scale);
            int height = (int)(page.Height * scale);


            Bitmap bmp = new Bitmap(width, height);
            // The explicit cast requires FromImageExtended to return a
            // PDFGraphicsGDIBufferedExtended, otherwise an InvalidCastException is thrown; only
            // that type offers InitializeDrawLimitMode and the measuring members.
            APDFGraphics oGDIGraphics = APDFGraphics.FromImageExtended(bmp, APDFGraphicsType.Print);
            PDFGraphicsGDIBufferedExtended oGraphics = (PDFGraphicsGDIBufferedExtended)oGDIGraphics as PDFGraphicsGDIBufferedExtended;

            // A white background keeps undrawn pixels at the light end of the grey range, outside
            // the content window chosen below.
            oGraphics.Clear(Color.White);
            #region Set Bitmap Graphics Setting
            // Configuration.MaxLength was measured at the template's scale, which RenderTemplate
            // stores in Configuration.Scale; the ratio converts it to this render. A template
            // rendered at 72 DPI (scale 1) and a page at 144 DPI (scale 2) double the limit.
            var configurationScale = scale / Configuration.Scale;
            oGraphics.InitializeDrawLimitMode(Configuration.MaxLength * configurationScale, Configuration.GetSelectedColors(), Configuration.HasImage);

            // No smoothing, nearest-neighbour interpolation and no pixel offset keep edges hard;
            // RenderTemplate uses the same settings, so page and template pixels are directly
            // comparable.
            oGDIGraphics.SmoothingMode = SmoothingMode.None;
            oGDIGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            oGDIGraphics.PixelOffsetMode = PixelOffsetMode.None;
            #endregion

            // Grey-level window handed to ImageGrey: the full range 0 to 254 when colours are not
            // filtered or are already restricted in vector space during drawing, otherwise the
            // configured histogram bounds.
            int l = 0;
            int r = 0;
            if (!Configuration.FilterColors || Configuration.UseVectorColors) //We draw their set of colors in vector space
            {
                l = 0;
                r = 254;
            }
            else
            {
                l = Configuration.HistogramLeft;
                r = Configuration.HistogramRight;
            }

            // For example a HistogramRight of 253 becomes 250, so the grey levels 251 to 253 fall
            // outside the window.
            if (r > WHITE_MIN)
            {
                r = WHITE_MIN;
            }

            // Configuration.SearchMarkups is passed through to Draw; the bitmap is not disposed
            // here but handed to the ImageGrey constructor.
            page.Draw(oGDIGraphics, RectangleF.Empty, -1, 0, scale, 1, Configuration.SearchMarkups, false, false, false, true);
            oGDIGraphics.Dispose();

            ImageGrey img = new ImageGrey(bmp, l, r);

            return img;
        }



        /// <summary>
        /// Get list of the page areas or cutting lines along the page (division line width next page area width).
        /// Used for area-to-area searching
        /// </summary>
        /// <param name="pDoc">PDF document object</param>
        /// <param name="pPageNum">Page Number</param>
        /// <param name="pDPI">DPI</param>
        /// <param name="cutNumber">On the page height/width count of rows and columns</param>
        /// <param name="templateWidth">Template Width for kernel overlapping</param>
        /// <param name="templateHeight">Template Height for kernel overlapping</param>
        public List<RectangleF> GetPageAreas(Document pDoc, int pPageNum, int pDPI, int cutNumber = 2, int templateWidth = 0, int templateHeight = 0)
        {
            // Only the page size is used here; nothing is rendered, the areas are computed in
            // pixels at pDPI.
            float scale = pDPI / 72.0f;
            Page page = pDoc.DocCatalog.Pages[pPageNum];

            //page dimension in pixels
            int width = (int)(page.Width * scale);
            int height = (int)(page.Height * scale);

            //page width and length of the cutted areas
            int areaWidth = width / cutNumber;
            // Integer division, so a width of 1001 cut in 2 gives areas 500 wide; the right edge
            // of the last column is areaWidth times cutNumber, so up to cutNumber minus 1
            // remainder pixels lie outside every area.
            int areaHeight = height / cutNumber;
            // ofsets
            int tWidth = (int) (templateWidth * scale);
            // Template size converted to pixels; each area is widened by this amount to the left
            // and top, so a template crossing an area border still fits wholly inside one area.
            int tHeight = (int) (templateHeight * scale);

            List<RectangleF> areas = new List<RectangleF>();

            // The outer loop steps through columns and the inner one through rows, so the list
            // holds cutNumber squared areas ordered column by column.
            for (int i = 0; i < cutNumber; i++)
            {
                for (int j = 0; j < cutNumber; j++)
                {
                    // Example: width 1000, cutNumber 2 and a 50 point template at scale 2 give
                    // tWidth 100, so the columns are x 0 (clamped from minus 100) and x 400, each
                    // 600 wide. Clamping moves only the origin; the width stays areaWidth plus
                    // tWidth.
                    RectangleF rect = new RectangleF(Math.Max(areaWidth * i - tWidth, 0), Math.Max(areaHeight * j - tHeight, 0), areaWidth + tWidth, areaHeight + tHeight);
                    areas.Add(rect);
                }
            }

            return areas;
        }



        /// <summary>
        /// Render Page Area to Image Grey
        /// </summary>
        /// <param name="pDoc">PDF Document</param>
        /// <param name="pPageNum">Page Number</param>
        /// <param name="pDPI">DPI</param>
        /// <param name="area">Area to render</param>
        public ImageGrey RenderPageArea(Document pDoc, int pPageNum, int pDPI, RectangleF area)
        {
            float scale = pDPI / 72.0f;

            Page page = pDoc.DocCatalog.Pages[pPageNum];

            // The bitmap has the area's size; the area is in pixels of the whole page rendered at
            // pDPI, as produced by GetPageAreas.
            Bitmap bmp = new Bitmap((int)area.Width, (int)area.Height);
            APDFGraphics oGDIGraphics = APDFGraphics.FromImageExtended(bmp, APDFGraphicsType.Print);
            PDFGraphicsGDIBufferedExtended oGraphics = (PDFGraphicsGDIBufferedExtended)oGDIGraphics as PDFGraphicsGDIBufferedExtended;

            oGraphics.Clear(Color.White);
            #region Set Bitmap Graphics Setting
            // Same MaxLength rescaling as RenderPage, so an area and a whole page render draw the
            // same objects.
            var configurationScale = scale / Configuration.Scale;
            oGraphics.InitializeDrawLimitMode(Configuration.MaxLength * configurationScale, Configuration.GetSelectedColors(), Configuration.HasImage);

            // Shifts drawing so the area's top-left pixel lands at the bitmap origin; an area at
            // (400, 0) shows page pixel column 400 in bitmap column 0.
            oGDIGraphics.TranslateTransform(-1 * area.X, -1 * area.Y);
            oGDIGraphics.SmoothingMode = SmoothingMode.None;
            oGDIGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            oGDIGraphics.PixelOffsetMode = PixelOffsetMode.None;
            #endregion

            int l = 0;
            int r = 0;
            // Same grey-level window as RenderPage, so area images and whole-page images are
            // converted alike.
            if (!Configuration.FilterColors || Configuration.UseVectorColors) //We draw their set of colors in vector space
            {
                l = 0;
                r = 254;
            }
            else
            {
                l = Configuration.HistogramLeft;
                r = Configuration.HistogramRight;
            }

            if (r > WHITE_MIN)
            {
                r = WHITE_MIN;
            }

            // The area is passed to Draw as its rectangle argument, unlike the whole-page
            // renderers, which pass RectangleF.Empty.
            page.Draw(oGDIGraphics, area, -1, 0, scale, 1, Configuration.SearchMarkups, false, false, false, true);
            oGDIGraphics.Dispose();

            ImageGrey img = new ImageGrey(bmp, l, r);

            return img;
        }


        /// <summary>
        /// Render Page to Image Grey, ignoring Bit map creation.
        /// This method is not used by VisualSearch object, only outside
        /// </summary>
        /// <param name="pDoc">PDF Document</param>
        /// <param name="pPageNum">Page Number</param>
        /// <param name="pDPI">DPI</param>
        public ImageGrey RenderPage2ImageGrey(Document pDoc, int pPageNum, int pDPI)
        {
            // Same pixels-per-unit conversion as the other renderers.
            float scale = pDPI / 72.0f;

            Page page = pDoc.DocCatalog.Pages[pPageNum];
            int width = (int)(page.Width * scale);
            int height = (int)(page.Height * scale);
            // The Bitmap constructor throws ArgumentException for a zero width or height, so very
            // small pages are rendered at least 1 by 1 pixel.
            if (width == 0)
                width = 1;
            if (height == 0)
                height = 1;

            Bitmap bmp = new Bitmap(width, height);
            APDFGraphics oGDIGraphics = APDFGraphics.FromImageExtended(bmp, APDFGraphicsType.Print);
            PDFGraphicsGDIBufferedExtended oGraphics = (PDFGraphicsGDIBufferedExtended)oGDIGraphics as PDFGraphicsGDIBufferedExtended;
            // Uses the limits stored by the last RenderTemplate call, not Configuration; before
            // any RenderTemplate call the length limit is 0, the colour set null and the image
            // flag false.
            oGraphics.InitializeDrawLimitMode(m_fMaxLength, m_oMeasureColorSet, m_bHasImage);

            #region Set Bitmap Graphics Setting
            // Transparent clear, as in RenderPage2Bitmap, rather than the white used by
            // RenderPage.
            oGraphics.Clear(Color.Transparent);
            oGDIGraphics.SmoothingMode = SmoothingMode.None;
            oGDIGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            oGDIGraphics.PixelOffsetMode = PixelOffsetMode.None;
            #endregion

            page.Draw(oGDIGraphics, RectangleF.Empty, -1, 0, scale, 1, true, false, false, false, true);
            oGDIGraphics.Dispose();

            // The constructor without grey-level bounds is used; the bitmap is disposed as soon as
            // the grey image has been built from it.
            ImageGrey img = new ImageGrey(bmp);
            bmp.Dispose();
            return img;
        }


        /// <summary>
        /// Render Template to Bitmap
        /// </summary>
        /// <param name="pDoc">PDF Document</param>
        /// <param name="pPageNum">Page Number</param>
        /// <param name="pRect">Rectangle area to render</param>
        /// <param name="pDPI">DPI</param>
        /// <param name="pOffsetX">Render inside of the Template</param>
        /// <param name="pOffsetY">Render inside of the Template</param>
        /// <param name="pNoClipping">Draw without clipping</param>
        /// <param name="templateRectangle">Template Rectangle</param>
        public override Bitmap RenderTemplate(Document pDoc, int pPageNum, RectangleF pRect, int pDPI, bool pOffsetX, bool pOffsetY, bool pNoClipping, ref RectangleF templateRectangle)
        {
            // invScale is used only inside the rotation switch below.
            float scale = pDPI / 72.0f;
            float invScale = 72.0f / pDPI;
            Page dPage = pDoc.DocCatalog.Pages[pPageNum];
            //page dimension in pixels
            int width = (int)(pRect.Width * scale);
            int height = (int)(pRect.Height * scale);

            float x = pRect.X;
            float y = pRect.Y;

            //move x, y to pdf origin, cropbox location
            PointF cropboxLocation = dPage.CropBox.Location;
            x -= cropboxLocation.X;
            y -= cropboxLocation.Y;

            int bmp_width = width;
            int bmp_height = height;
            // For pages turned a quarter, the rendered region's sides are exchanged, so the
            // bitmap's width and height are swapped; 180 and 0 keep them.
            if (((dPage.Rotate % 360) == 90) || ((dPage.Rotate % 360) == 270))
            {
                int tmp_width = bmp_width;
                bmp_width = bmp_height;
                bmp_height = tmp_width;
            }

            // The Bitmap constructor rejects zero sizes, so degenerate rectangles produce a 1
            // pixel wide or high bitmap.
            if (bmp_width == 0)
                bmp_width = 1;

            if (bmp_height == 0)
                bmp_height = 1;

            Bitmap bmp = new Bitmap(bmp_width, bmp_height);
            PDFGraphicsGDIBufferedExtended g = (PDFGraphicsGDIBufferedExtended)APDFGraphics.FromImageExtended(bmp, APDFGraphicsType.Print);

            // When large objects are not filtered, the bound check is switched off; when colours
            // are not filtered, colour filtering is switched off; otherwise the graphics object's
            // own defaults stay.
            if (Configuration != null && !Configuration.FilterLargeObjects)
            {
                g.CheckBound = false;
            }

            if (Configuration != null && !Configuration.FilterColors)
            {
                g.FilterColors = false;
            }

            //use user / search settings when rendering symbols 
            if (UseSearchConfigWhenRenderingTemplate && Configuration != null)
            {
                #region set colorset
                // Collects the colours whose flag (Item2) is set; if the list is null, the set
                // stays null and the loop runs zero times.
                int length_color_space_v = 0;
                HashSet<Color> mColorSet = null;
                if (Configuration.SelectedColorsVectorSpace != null)
                {
                    mColorSet = new HashSet<Color>();
                    length_color_space_v = Configuration.SelectedColorsVectorSpace.Count;
                }

                for (int i = 0; i < length_color_space_v; i++)
                {
                    if (Configuration.SelectedColorsVectorSpace[i].Item2)
                    {
                        mColorSet.Add(Configuration.SelectedColorsVectorSpace[i].Item1);
                    }
                }
                #endregion

                #region set maxlength
                // float.MaxValue marks "no limit" and is left as is, because multiplying it by a
                // factor above 1 would overflow to infinity.
                float mMaxLength = Configuration.MaxLength;
                //convert it to this scale
                if (mMaxLength != float.MaxValue)
                {
                    var configurationScale = scale / Configuration.Scale;
                    mMaxLength *= configurationScale;
                }
                #endregion

                g.InitializeDrawLimitMode(mMaxLength, mColorSet, Configuration.HasImage);
            }
            else//use template settings when rendering templates
            {
                // Records this render's scale; RenderPage and RenderPageArea later divide their
                // own scale by it to convert MaxLength to their resolution.
                Configuration.Scale = scale;
            }

            // Cleared after the limit mode is set up and before the transform, so the white
            // background covers the whole bitmap.
            g.Clear(Color.White);

            // An optional half-pixel shift of the drawing on each axis, chosen by pOffsetX and
            // pOffsetY.
            float shiftX = pOffsetX ? 0.5f : 0.0f;
            float shiftY = pOffsetY ? 0.5f : 0.0f;

            templateRectangle = new RectangleF();

            // Each rotation case translates so that pRect's corner lands at the bitmap origin. For
            // rotation 0, scale 2, page height 792, x 50 and y 100 with a 50 high bitmap region
            // (height 100 pixels), the translation is (-100, (100 - 792) * 2 + 100) = (-100,
            // -1284).
            switch (dPage.Rotate % 360)
            {
                case 0:
                    g.TranslateTransform(-x * scale + shiftX, (y - dPage.Height) * scale + height + shiftY);
                    templateRectangle = new RectangleF(pRect.X * invScale, dPage.Height - (pRect.Y + pRect.Height) * invScale, pRect.Width * invScale, pRect.Height * invScale);
                    break;
                case 90:
                    g.TranslateTransform(-y * scale + shiftX, -x * scale + shiftY);
                    templateRectangle = new RectangleF(pRect.Y * scale, pRect.X * scale, pRect.Height * scale, pRect.Width * scale);
                    break;
                case 180:
                    g.TranslateTransform((x - dPage.Width) * scale + width + shiftX, -y * scale + shiftY);
                    templateRectangle = new RectangleF(dPage.Width - (pRect.X + pRect.Width) * scale, pRect.Y * scale, pRect.Width * scale, pRect.Height * scale);
                    break;
                case 270:
                    g.TranslateTransform((y - dPage.Width) * scale + width + shiftX, (x - dPage.Height) * scale + height + shiftY);
                    templateRectangle = new RectangleF(dPage.Height - (pRect.Y + pRect.Height) * invScale, dPage.Width - (pRect.X + pRect.Width) * invScale, pRect.Height * invScale, pRect.Width * invScale);
                    break;
            }

            // The rectangle handed back is built from the absolute translation offsets and pRect's
            // size in pixels, and replaces the value set in the switch; the rotation 0 example
            // above gives (100, 1284, width * 2, height * 2).
            templateRectangle = new RectangleF(Math.Abs(g.Transform.OffsetX), Math.Abs(g.Transform.OffsetY), pRect.Width *scale, pRect.Height *scale);

            g.SmoothingMode = SmoothingMode.None;
            g.InterpolationMode = InterpolationMode.NearestNeighbor;
            g.PixelOffsetMode = PixelOffsetMode.None;

            // pNoClipping is the last Draw argument; the other renderers pass true in that place.
            dPage.Draw(g,
                RectangleF.Empty,
                -1,
                0,
                scale,
                1,
                Configuration.SearchMarkups, false, false, false,
                pNoClipping
                );

            PDFGraphicsGDIBufferedExtended tg = g;
            // The measurements are read from the graphics object after Draw, because it collects
            // them while drawing; they feed RenderPage2ImageGrey and the public getters.
            m_oMinSize = tg.MeasureMinSize;
            m_oMaxSize = tg.MeasureMaxSize;

            // Without large-object filtering, the stored limit is float.MaxValue, so later page
            // renders draw objects of any length.
            if (Configuration.FilterLargeObjects)
            {
                m_fMaxLength = tg.MaxLength;
            }
            else
            {
                m_fMaxLength = float.MaxValue;
            }

            // Without colour filtering, the stored colour set is null.
            if (Configuration.FilterColors)
            {
                m_oMeasureColorSet = tg.MeasureColorSet;
            }
            else
            {
                m_oMeasureColorSet = null;
            }

            m_bHasImage = tg.HasImage;
            // Disposed only after every measurement has been copied, since they come from this
            // graphics object.
            g.Dispose();

            return bmp;
        }

        /// <summary>
        /// Colour set from the last RenderTemplate call; null before the first call or when colour
        /// filtering was off.
        /// </summary>
        public HashSet<Color> GetColorSet
        {
            get
            {
                return m_oMeasureColorSet;
            }
        }

        /// <summary>
        /// Length limit from the last RenderTemplate call: float.MaxValue when large-object
        /// filtering was off, 0 before any call.
        /// </summary>
        public float MaxLength
        {
            get { return m_fMaxLength; }
        }


        /// <summary>
        /// Image flag from the last RenderTemplate call, false before any call.
        /// </summary>
        public bool HasImage
        {
            get
            {
                return m_bHasImage;
            }
        }

        HistogramGrey m_oHistogramGrey = null;
        public HistogramGrey HistogramGrey
        {
            get { return m_oHistogramGrey; }
            set { m_oHistogramGrey = value; }
        }

        /// <summary>
        /// Search for "visually" match of Template in the Image
        /// </summary>
        /// <param name="pReport">Report</param>
        /// <param name="pSensitivity">Threshold for similar area - fuzzy difference between grids in the template and in page areas</param>
        /// <param name="pImage">Image to search on</param>
        /// <param name="pTemplate">Template Image</param>
        /// <param name="pAlternateTemplates">Template alternate images</param>
        /// <param name="pProgressHandler">ProgressBar to refresh</param>
        /// <param name="pCancelChecker">Cancel checker</param>
        /// <param name="results">Results, if exist</param>
        /// <param name="searchPageUsedForTemplate">User or not search page to search symbols</param>
        /// <param name="offseX">Page area X offset related to the search page</param>
        /// <param name="offsetY">Page area Y offset related to the search page</param>
        /// <returns>List of Found Regions, RectangleF</returns>
        public List<RectangleF> Search(StringBuilder pReport, int pSensitivity, ImageGrey pImage, Bitmap pTemplate, List<Bitmap> pAlternateTemplates, 
            HandlerFloat pProgressHandler, HandlerRetBool pCancelChecker, ref List<MatchItem> results, bool searchPageUsedForTemplate = false, int offseX = 0, int offsetY = 0)
        {
            float progress = 0.0f;

            // Start time for the "ConvertImage" line written to the report.
            DateTime time = DateTime.Now;

            // bigWhiteImage keeps the page image without dilation and reaches the fine-tune step
            // of DoSearch, while bigImage becomes the dilated image used for the pyramid matching.
            ImageGrey bigImage = pImage;
            ImageGrey bigWhiteImage = pImage;

            bigImage = bigImage.Dilation();
            var searchTimeSpan = DateTime.Now - time;
            pReport.AppendLine("ConvertImage: " + searchTimeSpan.TotalSeconds);

            //second image - small)            
            int left = 0;
            int right = 0;
            // Same grey-level window as RenderPage, so the template is converted exactly like the
            // rendered page it will be compared with.
            if (!Configuration.FilterColors || Configuration.UseVectorColors) //We draw their set of colors in vector space
            {
                left = 0;
                right = 254;
            }
            else
            {
                left = Configuration.HistogramLeft;
                right = Configuration.HistogramRight;
            }

            if (right > WHITE_MIN)
            {
                right = WHITE_MIN;
            }
            // The template bitmap, usually from RenderTemplate, is converted with the window
            // computed above.
            ImageGrey smallImage = new ImageGrey(pTemplate, left, right);

            // The undilated copy is only cropped, for the fine-tune step; the matching template is
            // dilated first and cropped afterwards, in that order.
            ImageGrey smallWhiteImage = smallImage;

            smallWhiteImage = smallWhiteImage.RemoveWhiteArea();
            smallImage = smallImage.Dilation();
            smallImage = smallImage.RemoveWhiteArea();

            // The first 20 percent of the progress range covers image preparation; the rest is
            // split among the template variants.
            progress += 0.2f;
            pProgressHandler(progress);

            // On cancellation, an empty list is returned and results is left untouched.
            if (pCancelChecker())
                return new List<RectangleF>();

            #region Rotate templates
            // templates and whiteTemplates are parallel lists: entry i of each holds the same
            // orientation, and DoSearch receives them as a pair.
            List<ImageGrey> templates = new List<ImageGrey>();
            templates.Add(smallImage);
            List<ImageGrey> whiteTemplates = new List<ImageGrey>();
            whiteTemplates.Add(smallWhiteImage);

            // Variants are made only when the template is more than 5 pixels in width or height;
            // with every step succeeding there are 11 templates: original, 180, 90, 270, mirror,
            // flip and the four diagonal rotations.
            if (Configuration.SearchRotatedSymbols) //Make Rotation of Template
            {
                if (smallImage.Width > 5 || smallImage.Height > 5)
                {
                    // Any exception while building variants stops adding further ones, and the
                    // search goes on with the variants already added.
                    try
                    {
                        templates.Add(smallImage.Rotate180());
                        whiteTemplates.Add(smallWhiteImage.Rotate180());
                        templates.Add(smallImage.Rotate90());
                        whiteTemplates.Add(smallWhiteImage.Rotate90());
                        templates.Add(smallImage.Rotate270());
                        whiteTemplates.Add(smallWhiteImage.Rotate270());
                        templates.Add(smallImage.Mirror());
                        whiteTemplates.Add(smallWhiteImage.Mirror());
                        templates.Add(smallImage.Flip());
                        whiteTemplates.Add(smallWhiteImage.Flip());

                        // Diagonal rotations enlarge the image to hold the turned content, so each
                        // result is cropped to its non-white area again.
                        foreach (double angle in new double[] { 45, 135, 225, 315 })
                        {
                            ImageGrey rotated = smallImage.Rotate(angle, 1);
                            rotated = rotated.RemoveWhiteArea();
                            templates.Add(rotated);

                            ImageGrey rotatedWhite = smallWhiteImage.Rotate(angle, 1);
                            rotatedWhite = rotatedWhite.RemoveWhiteArea();
                            whiteTemplates.Add(rotatedWhite);
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }

            #endregion

            // Covers every top-left position of the unrotated dilated template within the page; a
            // 1000 by 800 page and a 40 by 30 template give 960 by 770. Variants of other sizes
            // are bounded again inside FindMatchesInPage.
            Rectangle searchRect = new Rectangle(0, 0, bigImage.Width - smallImage.Width, bigImage.Height - smallImage.Height);

            // results is passed by reference and may hold matches from earlier calls, such as
            // other page areas, so new hits are deduplicated against them too.
            if (results == null)
            {
                results = new List<MatchItem>();
            }

            // Value 0 is the best possible match cost, since costs are sums of absolute
            // differences.
            MatchItem searchArea = new MatchItem(new Point((int)SearchRectangle.X, (int)SearchRectangle.Y), 0);
            if (SearchPage != null && (SearchPage.Rotate == 90 || SearchPage.Rotate == 270))
            {
                searchArea.BoundingBox = new Rectangle((int)SearchRectangle.X, (int)SearchRectangle.Y, (int)SearchRectangle.Height, (int)SearchRectangle.Width);
            }
            else
            {
                searchArea.BoundingBox = new Rectangle((int)SearchRectangle.X, (int)SearchRectangle.Y, (int)SearchRectangle.Width, (int)SearchRectangle.Height);
            }

            // The template's own area is pre-registered only on the first call (results empty).
            // Because no candidate can have a value below 0, it is never replaced, and any hit
            // covering a quarter or more of it is dropped as a duplicate.
            if (searchPageUsedForTemplate && results.Count == 0)
            {
                results.Add(searchArea);
            }

            // Example: 11 templates after preparation at 0.2 give a step of 0.8 / 11, about 0.073,
            // so the first variant's share ends at 1 - 0.073 * 10, about 0.273, and the last ends
            // at 1.
            int remaining = templates.Count;
            float step = (1.0f - progress) / remaining;
            int index = -1;
            foreach (ImageGrey template in templates)
            {
                index++;
                // Templates reduced to a single pixel are skipped.
                if (template.Width > 1 || template.Height > 1)
                {
                    float progressEnd = 1.0f - step * (--remaining);
                    List<MatchItem> found = DoSearch(pReport, searchRect, pSensitivity, bigImage, bigWhiteImage, template, whiteTemplates[index],
                        new List<byte[,]>(), true, pProgressHandler, progress, pCancelChecker, progressEnd);
                    progress = progressEnd;

                    // On cancellation, results is replaced by a new empty list, so the caller's
                    // list reference changes and no regions are returned.
                    if (pCancelChecker())
                    {
                        results = new List<MatchItem>();
                        break;
                    }

                    if (found != null && found.Count > 0)
                    {
                        // Offsets move hits from page-area pixels, as rendered by RenderPageArea,
                        // into whole-page pixels before they are compared with earlier results.
                        if (offseX != 0 || offsetY != 0)
                        {
                            for (int i = 0; i < found.Count; i++)
                            {
                                Rectangle box = found[i].BoundingBox;
                                found[i].BoundingBox = new Rectangle(box.X + offseX, box.Y + offsetY, box.Width, box.Height);
                            }
                        }

                        // Deduplication may also replace entries already in results with
                        // better-scoring hits, in place.
                        found = RemoveDuplicates(results, found);
                        results.AddRange(found);
                    }
                }
            }

            // The regions come from all of results, including entries from earlier calls and the
            // pre-registered search area.
            List<RectangleF> regions = new List<RectangleF>();
            foreach (var mtchItm in results)
            {
                regions.Add((RectangleF)mtchItm.BoundingBox);
            }

            pProgressHandler(progress);
            return regions;
        }

        /// <summary>
        /// Filters candidateList against inputList and returns the candidates to add. For each
        /// candidate, it finds the existing box with the largest intersection area; a candidate
        /// overlapping nothing, or overlapping less than a quarter of that box without lying inside
        /// it, is kept. A larger overlap makes it a duplicate, which can replace the existing entry
        /// when its cost is lower.
        /// </summary>
        protected List<MatchItem> RemoveDuplicates(
            List<MatchItem> inputList,
            List<MatchItem> candidateList)
        {
            var result = new List<MatchItem>();

            int inputListLength = inputList.Count;
            int candidateListLength = candidateList.Count;
            // Box areas are computed once up front, so the overlap fraction can be formed without
            // recomputing them for every pair.
            List<double> inputListSquares = new List<double>();
            for (int i = 0; i < inputListLength; i++)
            {
                inputListSquares.Add(Square(inputList[i].BoundingBox));
            }

            List<double> candidateListSquares = new List<double>();
            for (int i = 0; i < candidateListLength; i++)
            {
                candidateListSquares.Add(Square(candidateList[i].BoundingBox));
            }

            for (int i = 0; i < candidateListLength; i++)
            {
                double maxIntersectionSquare = 0.0;
                int index = -1;
                RectangleF intersectionRect = RectangleF.Empty;
                bool inputContainsCandidate = false;
                // Only the existing box with the largest overlap matters; ties keep the first one
                // found.
                for (int j = 0; j < inputListLength; j++)
                {
                    intersectionRect = RectangleF.Intersect(inputList[j].BoundingBox, candidateList[i].BoundingBox);
                    if (intersectionRect.IsEmpty == false)
                    {
                        double intersectionSquare = Square(intersectionRect);

                        if (intersectionSquare > maxIntersectionSquare)
                        {
                            maxIntersectionSquare = intersectionSquare;
                            index = j;
                            // Containment is recorded only for the box that currently has the
                            // largest overlap.
                            inputContainsCandidate = inputList[j].BoundingBox.Contains(candidateList[i].BoundingBox);
                        }
                    }
                }

                // An index of -1 means no existing box intersects the candidate, so it is new.
                if (index == -1)
                {
                    result.Add(candidateList[i]);
                    continue;
                }

                // Fraction of the existing box that the candidate covers: a 100 by 100 box
                // overlapped by a 40 by 100 strip gives 4000 / 10000 = 0.4.
                double maxIntersectionPart = maxIntersectionSquare / inputListSquares[index];
                // Below a quarter the two are treated as different objects, unless the candidate
                // lies wholly inside the existing box.
                if (maxIntersectionPart < 0.25)
                {
                    if (inputContainsCandidate == false)
                        result.Add(candidateList[i]);
                }
                else
                {
                    // From a quarter up, the candidate is a duplicate and never returned; a lower
                    // cost replaces the existing entry at the same index, which changes the
                    // caller's list.
                    if (candidateList[i].Value < inputList[index].Value)
                    {
                        inputList.RemoveAt(index);
                        inputList.Insert(index, candidateList[i]);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Area of a rectangle as width times height, used for box areas and for intersection
        /// areas.
        /// </summary>
        private double Square(RectangleF pRect)
        {
            return pRect.Width * pRect.Height;
        }

        /// <summary>
        /// Search for "visually" match of Template in the Image, both given as byte arrays
        /// </summary>
        private List<MatchItem> DoSearch(
            StringBuilder pReport,
            Rectangle pSearchRect,
            int pSensitivity,
            byte[,] pImage,
            byte[,] pTemplate,
            List<byte[,]> pExtraFeatures,
            bool pShowProgress,
            HandlerFloat pProgressHandler,
            float pProgressValue,
            HandlerRetBool pCancelChecker)
        {
            // Full-resolution template size, kept for the bounding boxes of the final matches.
            int templateWidth = pTemplate.GetUpperBound(0) + 1;
            int templateHeight = pTemplate.GetUpperBound(1) + 1;

            #region Downsampling (Downscale images to speed up)
            // Builds the template pyramid: level 0 is the template, and each further level is half
            // its predecessor.
            List<byte[,]> templateList = new List<byte[,]>();
            templateList.Add(pTemplate);

            byte[,] currentTemplate = pTemplate;
            while (true)
            {
                ImageGrey tmpImage = new ImageGrey(currentTemplate);
                byte[,] smallerTemplate = tmpImage.Downsample().Image2ByteArray();

                int tmpWidth = smallerTemplate.GetUpperBound(0) + 1;
                int tmpHeight = smallerTemplate.GetUpperBound(1) + 1;

                // Stops before a level narrower or lower than 4 pixels: a 40 by 24 template gives
                // 40 by 24, 20 by 12 and 10 by 6, since the next level, 5 by 3, is too low.
                if (tmpWidth < 4 || tmpHeight < 4)
                {
                    break;
                }

                templateList.Add(smallerTemplate);
                currentTemplate = smallerTemplate;
            }

            // Number of pyramid levels; the page is halved once fewer than this.
            int maxHeigthIndex = templateList.Count;

            List<byte[,]> imageList = new List<byte[,]>();
            imageList.Add(pImage);

            List<List<byte[,]>> extraFeaturesList = new List<List<byte[,]>>();
            extraFeaturesList.Add(pExtraFeatures);

            Verify(pTemplate, "T");
            foreach (var extra in pExtraFeatures)
            {
                Verify(extra, "A");
            }

            DateTime time = DateTime.Now;
            // The page and each extra feature are halved as often as the template, so level k of
            // every list has the same resolution; the extras use the private 2 by 2 averaging
            // Downsample.
            for (int currentHeigth = 1; currentHeigth < maxHeigthIndex; currentHeigth++)
            {
                ImageGrey tmpImage = new ImageGrey(pImage);
                pImage = tmpImage.Downsample().Image2ByteArray();
                imageList.Add(pImage);

                List<byte[,]> extraFeatures = new List<byte[,]>();
                foreach (var extra in pExtraFeatures)
                {
                    extraFeatures.Add(Downsample(extra));
                }
                extraFeaturesList.Add(extraFeatures);
                pExtraFeatures = extraFeatures;
            }
            #endregion

            // A fixed 0.2 is added to the progress value after downsampling.
            if (pShowProgress)
            {
                pProgressValue += 0.2f;
                pProgressHandler(pProgressValue);

                var searhTimeSpan = DateTime.Now - time;
                pReport.AppendLine("Downsampling: " + searhTimeSpan.TotalSeconds);
            }

            if (pCancelChecker())
                return new List<MatchItem>();

            // Matching starts at the coarsest level, where the full search is cheapest.
            int len = maxHeigthIndex - 1;
            pTemplate = templateList[len];
            pImage = imageList[len];

            int templateCutWidth = pTemplate.GetUpperBound(0) + 1;
            int templateCutHeight = pTemplate.GetUpperBound(1) + 1;
            int imageCutWidth = pImage.GetUpperBound(0) + 1;
            int imageCutHeight = pImage.GetUpperBound(1) + 1;

            // Fraction of template pixels below 254, counted as content, at full resolution.
            var contentA = ImageContentCount(templateList[0]) / (float)(templateWidth * templateHeight);

            const float ADDED_CONTENT_PERCENT = 10;
            // Sensitivity maps to an added percentage clamped to 0 to 10: sensitivity 5 gives 5,
            // sensitivity 0 or less gives 10, sensitivity 10 or more gives 0.
            float addedContentPercent = ADDED_CONTENT_PERCENT - pSensitivity;
            if (addedContentPercent < 0)
                addedContentPercent = 0;
            if (addedContentPercent > ADDED_CONTENT_PERCENT)
                addedContentPercent = ADDED_CONTENT_PERCENT;

            // The floor for the content fraction rises from 0.08 to 0.18 as sensitivity falls.
            var minContentThreshold = 0.08f + addedContentPercent * 0.01f;

            // Above one half, the background fraction is used instead, so mostly dark templates
            // get a tolerance based on their light part.
            if (contentA > 0.50f)
                contentA = 1 - contentA;
            if (contentA < minContentThreshold)
                contentA = minContentThreshold;

            // Divisor for the finest-level tolerance: 2.0 with progress shown or 1.6 without,
            // raised by up to three times its own value as sensitivity grows; sensitivity 5 with
            // progress gives 2 * (1 + 1.5) = 5.
            float part = pShowProgress ? 2.0f : 1.6f;
            part = part + part * (((ADDED_CONTENT_PERCENT - addedContentPercent) / ADDED_CONTENT_PERCENT) * 3);
            var contentOfWhiteStart = contentA / part;
            var contentOfWhiteCurr = contentOfWhiteStart;
            var contentOfWhiteDelt = 0.0f;
            // With more than one level, the tolerance starts at the full content fraction at the
            // coarsest level and falls linearly to contentA / part at the finest.
            if (len > 0)
            {
                contentOfWhiteCurr = contentA;
                contentOfWhiteDelt = (contentOfWhiteCurr - contentOfWhiteStart) / len;
            }

            // Budget of summed absolute differences, in units of fully changed pixels (255 each):
            // a 10 by 6 level at fraction 0.2 allows round(12) * 255 = 3060.
            int contentOfWhite = (int)(Math.Round(templateCutWidth * templateCutHeight * contentOfWhiteCurr) * 255);
            Dictionary<uint, MatchItem> dictParticularArea = new Dictionary<uint, MatchItem>();

            time = DateTime.Now;

            // Factor between full resolution and the coarsest level: 2 to the power of the number
            // of halvings, 4 for three levels.
            int squareRowNumber = (int)Math.Round(Math.Pow(2, maxHeigthIndex - 1));

            #region search on the whole page fitting into Search Rectangle
            // The search rectangle is scaled down to the coarsest level and clipped to the
            // positions where the template fits inside the page image.
            Rectangle sr = new Rectangle(pSearchRect.X / squareRowNumber,
                pSearchRect.Y / squareRowNumber,
                pSearchRect.Width / squareRowNumber,
                pSearchRect.Height / squareRowNumber);
            Rectangle ir = new Rectangle(0, 0, imageCutWidth - templateCutWidth, imageCutHeight - templateCutHeight);
            sr.Intersect(ir);

            // The full scan at the coarsest level yields well-separated candidates with their
            // costs.
            GridMatch currentResult = FindMatchesInPage(pImage, pTemplate, contentOfWhite, sr, pCancelChecker);

            // Results are keyed by position code, so equal positions merge and keep the lower
            // cost.
            AddToDictionary(dictParticularArea, currentResult);
            if (len > 0)
            {
                RemoveDuplicates(dictParticularArea);
            }
            #endregion

            if (pShowProgress)
            {
                pReport.AppendLine("Round: " + len + ", " + currentResult.Count + " matches");
            }
            // The remaining progress range is split evenly over the refinement levels.
            float addition = 1 - pProgressValue;
            if (len > 0)
            {
                addition /= len;
            }

            // Each pass moves one level finer, tightening the tolerance by one step and
            // re-checking every candidate near its doubled position.
            while (len > 0 && !pCancelChecker())
            {
                len--;
                contentOfWhiteCurr -= contentOfWhiteDelt;
                pTemplate = templateList[len];
                pImage = imageList[len];

                templateCutWidth = pTemplate.GetUpperBound(0) + 1;
                templateCutHeight = pTemplate.GetUpperBound(1) + 1;
                contentOfWhite = (int)(Math.Round(templateCutWidth * templateCutHeight * contentOfWhiteCurr) * 255);

                Dictionary<uint, MatchItem> nextArea = new Dictionary<uint, MatchItem>();

                foreach (var key in dictParticularArea.Keys)
                {
                    var val = dictParticularArea[key];

                    // Refinement window of at least 4 pixels, or one sixteenth of the template
                    // side if larger; a 20 wide template gives ceil(1.25) = 2, so 4.
                    int squareWidth = (int)Math.Max(4, Math.Ceiling(templateCutWidth / 16d));
                    int squareHeight = (int)Math.Max(4, Math.Ceiling(templateCutHeight / 16d));
                    // For a coarse point X, the window starts at 2X - 2 with width 4;
                    // FindMatchesInPage treats the right and bottom edges as inclusive, so
                    // positions 2X - 2 to 2X + 2 are tried.
                    var area = new Rectangle(val.Point.X * 2 - squareWidth / 2, val.Point.Y * 2 - squareHeight / 2,
                                        squareWidth, squareHeight);

                    GridMatch result = FindMatchesInPage(pImage, pTemplate, contentOfWhite, area, pCancelChecker);
                    // When the template itself fails in the window, each extra feature of this
                    // level is tried as a template in turn, and the first one with any match is
                    // used.
                    if (result.Count == 0)
                    {
                        List<byte[,]> extraFeatures = extraFeaturesList[len];
                        foreach (var extra in extraFeatures)
                        {
                            result = FindMatchesInPage(pImage, extra, contentOfWhite, area, pCancelChecker);
                            if (result.Count > 0)
                            {
                                break;
                            }
                        }
                    }

                    AddToDictionary(nextArea, result);
                }

                if (pShowProgress)
                {
                    pProgressValue += addition;
                    pProgressHandler(pProgressValue);
                    pReport.AppendLine("Round: " + len + ", " + nextArea.Count + " matches");
                }
                // Only candidates confirmed at this level are carried on; those that found no
                // match in their window are dropped.
                dictParticularArea = nextArea;
                if (len > 0)
                {
                    RemoveDuplicates(dictParticularArea);
                }
            }

            if (pShowProgress)
            {
                var searhTimeSpan = DateTime.Now - time;
                pReport.AppendLine("Search Time: " + searhTimeSpan.TotalSeconds);
            }

            // reg collects rectangles for the matches; matchList, which is returned, gets the same
            // items with their bounding boxes set.
            List<RectangleF> reg = new List<RectangleF>();
            List<MatchItem> matchList = new List<MatchItem>();

            foreach (var key in dictParticularArea.Keys)
            {
                var val = dictParticularArea[key];
                // The bounding box uses the finest-level position and the full-resolution template
                // size.
                Rectangle rect = new Rectangle(val.Point, new Size(templateWidth, templateHeight));
                val.BoundingBox = rect;
                matchList.Add(val);
                reg.Add(rect);
            }

            // The feature check runs only when FineTune is on, there are candidates and the search
            // has not been cancelled.
            if (Configuration.FineTune && dictParticularArea.Count > 0 && !pCancelChecker())
            {
                #region filter 2 - feature based
                List<FeatureItem> templateFeatures = null;
                List<List<FeatureItem>> contentFeatures = null;
                // Template features are extracted only when progress is shown and the added
                // percentage is below 8, that is for a sensitivity above 2.
                if (pShowProgress && addedContentPercent < 8)
                {
                    // Features come from the full-resolution template; contentFeatures are the
                    // same kind of features taken from each extra image.
                    templateFeatures = GetTemplateFeatures(templateList[0]);
                    if (templateFeatures.Count > 0)
                    {
                        contentFeatures = new List<List<FeatureItem>>();
                        foreach (var extra in extraFeaturesList[0])
                        {
                            var features = GetTemplateFeatures(extra);
                            contentFeatures.Add(features);
                        }
                    }

                    foreach (var t in templateFeatures)
                        Verify(t.Image, "FTR");
                }

                // Each candidate's full-size window is checked against every template feature.
                foreach (var key in dictParticularArea.Keys)
                {
                    var val = dictParticularArea[key];
                    Rectangle rect = new Rectangle(val.Point, new Size(templateWidth, templateHeight));

                    bool good = false;
                    if (templateFeatures != null && templateFeatures.Count > 0)
                    {
                        // After the refinement loop, pImage is the full-resolution page, so the
                        // crop matches the template's size.
                        var slot = CropArea(pImage, rect);
                        Verify(slot, "M");

                        for (int i = 0; i < templateFeatures.Count; ++i)
                        {
                            #region choose fitting template
                            // Position and size tolerance of a quarter of the feature's larger
                            // side plus 1; a 12 by 8 feature gives 4.
                            int tol = Math.Max(templateFeatures[i].Rect.Width, templateFeatures[i].Rect.Height) / 4 + 1;
                            var template = templateFeatures[i].Image;
                            var templateRect = templateFeatures[i].Rect;
                            List<byte[,]> contexts = new List<byte[,]>();
                            // An extra image's feature with the same index is used as context only
                            // if its rectangle lies within the tolerance of the template feature's
                            // rectangle.
                            foreach (var contentFeature in contentFeatures)
                            {
                                if (i < contentFeature.Count)
                                {
                                    var context = contentFeature[i];
                                    var rectContext = context.Rect;
                                    //Check where to rect is similar
                                    if (Math.Abs(templateRect.X - rectContext.X) <= tol &&
                                        Math.Abs(templateRect.Y - rectContext.Y) <= tol &&
                                        Math.Abs(templateRect.Width - rectContext.Width) <= tol &&
                                        Math.Abs(templateRect.Height - rectContext.Height) <= tol)
                                    {
                                        contexts.Add(context.Image);
                                    }
                                }
                            }
                            #endregion

                            // Window of 2 * tol around the feature's top-left corner, clipped to
                            // the candidate's crop; with tol 4 and a feature at (10, 6), it spans
                            // (6, 2) with size 8 by 8.
                            Rectangle roi = new Rectangle(templateRect.X - tol, templateRect.Y - tol, tol * 2, tol * 2);
                            Rectangle sarea = new Rectangle(0, 0, rect.Width, rect.Height);
                            roi.Intersect(sarea);

                            // If this search returns no region for any one feature, the candidate
                            // is flagged and its rectangle is not added to reg again.
                            VisualSearch vs = new VisualSearch();
                            List<RectangleF> r = vs.Search(pReport, roi, pSensitivity, slot, template, contexts, false, pProgressHandler, pProgressValue, pCancelChecker);
                            if (r.Count == 0)
                            {
                                good = true;
                                break;
                            }
                        }
                    }

                    if (good == false)
                    {
                        reg.Add(rect);
                    }
                }
                #endregion
            }

            // The returned list is matchList, built before the feature check.
            return matchList;
        }

        /// <summary>
        /// Search for "visually" match of Template in the Image, coarse to fine over downsampled images
        /// </summary>
        private List<MatchItem> DoSearch(
            StringBuilder pReport,
            Rectangle pSearchRect,
            int pSensitivity,
            ImageGrey pBigImage,
            ImageGrey pBigWhiteImage,
            ImageGrey pSmallImage,
            ImageGrey pSmallWhiteImage,
            List<byte[,]> pExtraFeatures,
            bool pShowProgress,
            HandlerFloat pProgressHandler,
            float pProgressValue,
            HandlerRetBool pCancelChecker,
            float pProgressEnd = 1.0f)
        {
            // Full-resolution template size, captured before pSmallImage is reassigned to coarser
            // levels; the final bounding boxes use it.
            int smallWidth = pSmallImage.Width;
            int smallHeigth = pSmallImage.Height;

            #region Downsampling (Downscale image to speed up)

            List<ImageGrey> smallImageList = new List<ImageGrey>();
            smallImageList.Add(pSmallImage);

            ImageGrey current = pSmallImage;

            // Template pyramid built with ImageGrey.Downsample, stopping before any level under 4
            // pixels wide or high, as in the byte-array overload.
            while(true)
            {
                ImageGrey smallerTemp = current.Downsample();

                int tmpWidth = smallerTemp.Width;
                int tmpHeight = smallerTemp.Height;

                if (tmpWidth < 4 || tmpHeight < 4)
                {
                    break;
                }

                smallImageList.Add(smallerTemp);
                current = smallerTemp;
            }

            int maxHeigthIndex = smallImageList.Count;

            List<ImageGrey> bigImageList = new List<ImageGrey>();
            bigImageList.Add(pBigImage);

            // Only level 0 of the extra features is stored here; the refinement below does not try
            // extra features.
            List<List<byte[,]>> extraFeaturesList = new List<List<byte[,]>>();
            extraFeaturesList.Add(pExtraFeatures);

            DateTime time = DateTime.Now;
            // The dilated page is halved as often as the template, so both lists align level by
            // level.
            for (int currentHeigth = 1; currentHeigth < maxHeigthIndex; currentHeigth++)
            {
                pBigImage = pBigImage.Downsample();
                bigImageList.Add(pBigImage);
            }

            #endregion

            if (pShowProgress)
            {
                // 20 percent of this template's progress slice, from pProgressValue to
                // pProgressEnd, covers downsampling.
                pProgressValue += (float)((pProgressEnd - pProgressValue) * 0.2);
                pProgressHandler(pProgressValue);

                var searhTimeSpan = DateTime.Now - time;
                pReport.AppendLine("Downsampling: " + searhTimeSpan.TotalSeconds);
            }

            if (pCancelChecker())
                return new List<MatchItem>();

            // Coarsest level; for a 40 by 24 template, len is 2 and the template level used is 10
            // by 6.
            int len = maxHeigthIndex - 1;
            pSmallImage = smallImageList[len];
            pBigImage = bigImageList[len];

            int smallCutWidth = pSmallImage.Width;
            int smallCutHeight = pSmallImage.Height;
            int bigCutWidth = pBigImage.Width;
            int bigCutHeight = pBigImage.Height;

            // Content fraction of the full-resolution dilated template; pixels below 254 count as
            // content.
            var contentA = ImageContentCount(smallImageList[0]) / (float)(smallWidth * smallHeigth);

            const float ADDED_CONTENT_PERCENT = 10;
            // Sensitivity 5 gives 5, values at or below 0 give 10 and values at or above 10 give
            // 0, as in the other overload.
            float addedContentPercent = ADDED_CONTENT_PERCENT - pSensitivity;
            if (addedContentPercent < 0)
                addedContentPercent = 0;
            if (addedContentPercent > ADDED_CONTENT_PERCENT)
                addedContentPercent = ADDED_CONTENT_PERCENT;

            var minContentThreshold = 0.08f + addedContentPercent * 0.01f;

            // Templates with more content than background use their background fraction, and the
            // result is never below 0.08 plus one hundredth per added percent.
            if (contentA > 0.50f)
                contentA = 1 - contentA;
            if (contentA < minContentThreshold)
                contentA = minContentThreshold;

            // Search passes pShowProgress true, so the base divisor is 2.0; sensitivity 10 gives 2
            // * (1 + 3) = 8 and sensitivity 0 gives 2.
            float part = pShowProgress ? 2.0f : 1.6f;
            part = part + part * (((ADDED_CONTENT_PERCENT - addedContentPercent) / ADDED_CONTENT_PERCENT) * 3);
            var contentOfWhiteStart = contentA / part;
            var contentOfWhiteCurr = contentOfWhiteStart;
            var contentOfWhiteDelt = 0.0f;
            // Example: contentA 0.2 and part 5 give a finest fraction of 0.04; with len 2, the
            // coarsest level uses 0.2 and each finer level subtracts 0.08, so 0.12 and then 0.04.
            if (len > 0)
            {
                contentOfWhiteCurr = contentA;
                contentOfWhiteDelt = (contentOfWhiteCurr - contentOfWhiteStart) / len;
            } 

            // At the coarsest level, 10 by 6 with 0.2 gives round(12) * 255 = 3060; later, 20 by
            // 12 with 0.12 gives round(28.8) = 29, so 7395, and 40 by 24 with 0.04 gives
            // round(38.4) = 38, so 9690.
            int contentOfWhite = (int)(Math.Round(smallCutWidth * smallCutHeight * contentOfWhiteCurr) * 255);
            Dictionary<uint, MatchItem> dictParticularArea = new Dictionary<uint, MatchItem>();

            time = DateTime.Now;
            // Scale between full resolution and the coarsest level; three levels give 4, so a
            // search rectangle 960 wide becomes 240.
            int squareRowNumber = (int)Math.Round(Math.Pow(2, maxHeigthIndex - 1));

            #region search on the whole page fitting into Search Rectangle
            // Integer division rounds the scaled rectangle down, and the intersection keeps only
            // origins where the coarse template fits inside the coarse page.
            Rectangle sr = new Rectangle(pSearchRect.X / squareRowNumber,
                pSearchRect.Y / squareRowNumber,
                pSearchRect.Width / squareRowNumber,
                pSearchRect.Height / squareRowNumber);
            Rectangle ir = new Rectangle(0, 0, bigCutWidth - smallCutWidth, bigCutHeight - smallCutHeight);
            sr.Intersect(ir);

            GridMatch currentResult = FindMatchesInPage(pBigImage, pSmallImage, contentOfWhite, sr, pCancelChecker);
            // The dictionary keeps one item per position, with the lowest cost seen there.
            AddToDictionary(dictParticularArea, currentResult);
            if (len > 0)
            {
                RemoveDuplicates(dictParticularArea);
            }
            #endregion

            if (pShowProgress)
            {
                pReport.AppendLine("Round: " + len + ", " + currentResult.Count + " matches");
            }
            // Progress left after downsampling within this template's slice, split over the
            // refinement levels.
            float addition = pProgressEnd - pProgressValue;
            if (len > 0)
            {
                addition /= len;
            }

            // Refinement: at each finer level, every candidate is searched again in a small window
            // around its doubled position, and only candidates found again survive.
            while (len > 0 && !pCancelChecker())
            {
                len--;
                contentOfWhiteCurr -= contentOfWhiteDelt;
                pSmallImage = smallImageList[len];
                pBigImage = bigImageList[len];

                smallCutWidth = pSmallImage.Width;
                smallCutHeight = pSmallImage.Height;
                contentOfWhite = (int)(Math.Round(smallCutWidth * smallCutHeight * contentOfWhiteCurr) * 255);

                Dictionary<uint, MatchItem> nextArea = new Dictionary<uint, MatchItem>();

                foreach (var key in dictParticularArea.Keys)
                {
                    var val = dictParticularArea[key];

                    // Window size is at least 4 pixels, growing with one sixteenth of the template
                    // side.
                    int squareWidth = (int)Math.Max(4, Math.Ceiling(smallCutWidth / 16d));
                    int squareHeight = (int)Math.Max(4, Math.Ceiling(smallCutHeight / 16d));
                    var area = new Rectangle(val.Point.X * 2 - squareWidth / 2, val.Point.Y * 2 - squareHeight / 2,
                                        squareWidth, squareHeight);

                    GridMatch result = FindMatchesInPage(pBigImage, pSmallImage, contentOfWhite, area, pCancelChecker);
                    // Hits from several windows landing on the same position are merged by
                    // position code with the lower cost kept.
                    AddToDictionary(nextArea, result);
                }

                if (pShowProgress)
                {
                    pProgressValue += addition;
                    pProgressHandler(pProgressValue);
                    pReport.AppendLine("Round: " + len + ", " + nextArea.Count + " matches");
                }
                dictParticularArea = nextArea;
                if (len > 0)
                {
                    RemoveDuplicates(dictParticularArea); 
                }
            }

            if (pShowProgress)
            {
                var searhTimeSpan2 = DateTime.Now - time;
                pReport.AppendLine("Search Time: " + searhTimeSpan2.TotalSeconds);
            }

            List<RectangleF> reg = new List<RectangleF>();
            List<MatchItem> matchList = new List<MatchItem>();
            // Stays null when FineTune is off, in which case matchList is returned.
            List<MatchItem> fineMatchList = null;

            foreach (var key in dictParticularArea.Keys)
            {
                var val = dictParticularArea[key];
                Rectangle rect = new Rectangle(val.Point, new Size(smallWidth, smallHeigth));
                val.BoundingBox = rect;
                matchList.Add(val);
                reg.Add(rect);
            }

            // With FineTune on, fineMatchList is returned even when empty, which happens when
            // nothing survived refinement or the search was cancelled.
            if (Configuration.FineTune)
            {
                // Byte array of the undilated page, so features are compared without the dilation
                // used for matching.
                byte[,] bigWhiteData = pBigWhiteImage.Image2ByteArray();
                fineMatchList = new List<MatchItem>();

                if (dictParticularArea.Count > 0 && !pCancelChecker())
                {
                    #region filter 2 - feature based
                    List<FeatureItem> templateFeatures = null;
                    List<List<FeatureItem>> contentFeatures = null;
                    // Values of 8 or more are replaced by 5, so the check below depends only on
                    // pShowProgress.
                    float fineSensitivity = addedContentPercent;
                    if (fineSensitivity >= 8)
                    {
                        fineSensitivity = 5;
                    }

                    if (pShowProgress && fineSensitivity < 8)
                    {
                        // Features come from the undilated cropped template that Search pairs with
                        // this orientation.
                        byte[,] smallWhiteData = pSmallWhiteImage.Image2ByteArray();
                        templateFeatures = GetTemplateFeatures(smallWhiteData);
                        if (templateFeatures.Count > 0)
                        {
                            contentFeatures = new List<List<FeatureItem>>();
                            // Search passes an empty extra list, so in that path contentFeatures
                            // is empty and no contexts are collected.
                            foreach (var extra in extraFeaturesList[0])
                            {
                                var features = GetTemplateFeatures(extra);
                                contentFeatures.Add(features);
                            }
                        }

                        foreach (var t in templateFeatures)
                            Verify(t.Image, "FTR");
                    }

                    // Each surviving candidate is cut out of the undilated page at full template
                    // size and checked feature by feature.
                    foreach (var key in dictParticularArea.Keys)
                    {
                        var val = dictParticularArea[key];
                        Rectangle rect = new Rectangle(val.Point, new Size(smallWidth, smallHeigth));

                        bool good = false;
                        if (templateFeatures != null && templateFeatures.Count > 0)
                        {
                            // CropArea does no clipping, so the candidate's rectangle has to lie
                            // inside the page array; refined positions stay within the page's
                            // valid origin range.
                            var slot = CropArea(bigWhiteData, rect);
                            Verify(slot, "M");

                            for (int i = 0; i < templateFeatures.Count; ++i)
                            {
                                #region choose fitting template
                                // Tolerance of a quarter of the feature's larger side plus 1, both
                                // for matching context rectangles and for the size of the search
                                // window.
                                int tol = Math.Max(templateFeatures[i].Rect.Width, templateFeatures[i].Rect.Height) / 4 + 1;
                                var template = templateFeatures[i].Image;
                                var templateRect = templateFeatures[i].Rect;
                                List<byte[,]> contexts = new List<byte[,]>();
                                foreach (var contentFeature in contentFeatures)
                                {
                                    if (i < contentFeature.Count)
                                    {
                                        var context = contentFeature[i];
                                        var rectContext = context.Rect;
                                        //Check where to rect is similar
                                        if (Math.Abs(templateRect.X - rectContext.X) <= tol &&
                                            Math.Abs(templateRect.Y - rectContext.Y) <= tol &&
                                            Math.Abs(templateRect.Width - rectContext.Width) <= tol &&
                                            Math.Abs(templateRect.Height - rectContext.Height) <= tol)
                                        {
                                            contexts.Add(context.Image);
                                        }
                                    }
                                }
                                #endregion

                                // Search window of 2 * tol pixels starting tol above and to the
                                // left of the feature's corner, clipped to the candidate's crop.
                                Rectangle roi = new Rectangle(templateRect.X - tol, templateRect.Y - tol, tol * 2, tol * 2);
                                Rectangle sarea = new Rectangle(0, 0, rect.Width, rect.Height);
                                roi.Intersect(sarea);
                                // An exception from the feature search is ignored and counts as
                                // the feature not flagging the candidate.
                                try
                                {
                                    VisualSearch vs = new VisualSearch();
                                    List<RectangleF> r = vs.Search(pReport, roi, pSensitivity, slot, template, contexts, false, pProgressHandler, pProgressValue, pCancelChecker);
                                    if (r.Count == 0)
                                    {
                                        good = true;
                                        break;
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }

                        // A candidate is kept only when no feature search returned zero regions;
                        // with no features at all, every candidate is kept.
                        if (good == false)
                        {
                            reg.Add(rect);
                            fineMatchList.Add(val);
                        }
                    }
                    #endregion
                }
            }

            if (fineMatchList == null)
            {
                return matchList;
            }
            return fineMatchList;
        }

        /// <summary>
        /// Mirror image horizontally
        /// </summary>
        /// <param name="pImage">Image to mirror</param>
        private byte[,] RotateImageClock(byte[,] pImage)
        {

            // Reverses x within each row, so the result is the horizontal mirror of the input with
            // the same size: a row a, b, c becomes c, b, a.
            int lenX = pImage.GetUpperBound(0) + 1; //widht
            int lenY = pImage.GetUpperBound(1) + 1; //height

            byte[,] resultImage = new byte[lenX, lenY];

            for (int y = 0; y < lenY; y++)
            {
                int i = lenX - 1;
                int k = 0;
                while (i >= 0)
                {
                    resultImage[k, y] = pImage[i, y];
                    i--;
                    k++;
                }
            }

            return resultImage;
        }

        /// <summary>
        /// Mirror image vertically
        /// </summary>
        /// <param name="pImage">Image to mirror</param>
        private byte[,] MirrorImage(byte[,] pImage)
        {
            // Reverses y within each column, so the result is the vertical mirror of the input
            // with the same size.
            int lenX = pImage.GetUpperBound(0) + 1; //widht
            int lenY = pImage.GetUpperBound(1) + 1; //height

            byte[,] resultImage = new byte[lenX, lenY];

            for (int x = 0; x < lenX; x++)
            {
                int i = lenY - 1;
                int k = 0;
                while (i >= 0)
                {
                    resultImage[x, k] = pImage[x, i];
                    i--;
                    k++;
                }
            }

            return resultImage;
        }

        /// <summary>
        /// Rotate image by 180
        /// </summary>
        /// <param name="pImage">Image to rotate</param>
        private byte[,] RotateMirrorImage(byte[,] pImage)
        {
            // Writes pImage[i, x] to resultImage[lenX - 1 - i, lenY - 1 - x], a point reflection
            // through the centre, that is a 180 degree turn; in a 3 by 2 image, pixel (0, 0) goes
            // to (2, 1).
            int lenX = pImage.GetUpperBound(0) + 1; //widht
            int lenY = pImage.GetUpperBound(1) + 1; //height

            byte[,] resultImage = new byte[lenX, lenY];

            int x = 0;
            int y = lenY - 1;

            while (x < lenY)
            {
                int i = 0;
                int k = lenX - 1;
                while (i < lenX)
                {
                    resultImage[k, y] = pImage[i, x];
                    i++;
                    k--;
                }
                x++;
                y--;
            }

            return resultImage;
        }


        /// <summary>
        /// Transpose Image - mirror reverce diagonal line form left bottom corner to right top one
        /// </summary>
        /// <param name="pImage">Image to Transpose</param>
        private byte[,] MirrorReverceDiagonalImage(byte[,] pImage)
        {
            // The result has width and height swapped and receives pImage[i, x] at [lenY - 1 - x,
            // i]; in a 3 wide, 2 high image, pixel (2, 0) goes to (1, 2).
            int lenX = pImage.GetUpperBound(0) + 1; //widht
            int lenY = pImage.GetUpperBound(1) + 1; //height

            byte[,] resultImage = new byte[lenY, lenX];

            int x = 0;
            int y = lenY - 1;

            while (x < lenY)
            {
                int i = 0;
                int k = 0;
                while (i < lenX)
                {
                    resultImage[y, k] = pImage[i, x];
                    i++;
                    k++;
                }
                x++;
                y--;
            }

            return resultImage;
        }


        /// <summary>
        /// Rotate Counter Clock wise
        /// </summary>
        /// <param name="pImage">Image to rotate</param>
        private byte[,] RotateImageCounterClock(byte[,] pImage)
        {
            // The result has width and height swapped and receives pImage[k, x] at [x, lenX - 1 -
            // k]; in a 3 wide image, pixel (0, 0) goes to (0, 2) and pixel (2, 0) to (0, 0).
            int lenX = pImage.GetUpperBound(0) + 1; //widht
            int lenY = pImage.GetUpperBound(1) + 1; //height

            byte[,] resultImage = new byte[lenY, lenX];

            int x = 0;            
            int y = 0;

            while (x < lenY)
            {
                int i = lenX - 1;
                int k = 0;
                while (k < lenX)
                {
                    resultImage[y, i] = pImage[k, x];
                    i--;
                    k++;
                }
                x++;
                y++;
            }

            return resultImage;
        }

        /// <summary>
        /// Serialize Image into byte Array
        /// </summary>
        /// <param name="inputImage">Image to Serialize</param>
        protected unsafe byte[] ImageToByte(byte[,] inputImage)
        {
            // Flattens row by row with x varying fastest, so pixel (x, y) ends at index y * width
            // + x; a 3 by 2 image gives (0,0), (1,0), (2,0), (0,1), (1,1), (2,1).
            int lenX = inputImage.GetUpperBound(0) + 1; //widht
            int lenY = inputImage.GetUpperBound(1) + 1; //height

            byte[] resultImage = new byte[lenX * lenY];

            // fixed pins the output array so the pointer stays valid while the loop writes through
            // it.
            fixed (byte* imagePointer = resultImage)
            {
                byte* imagePointer1 = imagePointer;

                for (int y = 0; y < lenY; y++) //y axis
                {
                    for (int x = 0; x < lenX; x++) //x axis
                    {
                        *imagePointer1 = inputImage[x, y];
                        imagePointer1++;
                    }
                }
            }

            return resultImage;
        }



        /// <summary>
        /// Merges grid matches into a dictionary keyed by position code; an existing entry keeps
        /// its object and only takes the lower cost, and the new item is then discarded.
        /// </summary>
        private void AddToDictionary(
            Dictionary<uint, MatchItem> dict,
            GridMatch matches)
        {
            if (matches.Count == 0)
                return;
            foreach (MatchItem item in matches)
            {
                uint position = item.PositionCode;
                MatchItem current;
                if (!dict.TryGetValue(position, out current))
                {
                    dict.Add(position, item);
                }
                else
                {
                    if (item.Value < current.Value)
                        current.Value = item.Value;
                }
            }
        }

        /// <summary>
        /// Prunes only dictionaries with more than 100 entries: the values are sorted ascending,
        /// the value at index Count - 1 becomes the limit, and any entry above that limit is
        /// removed.
        /// </summary>
        private void RemoveDuplicates(
            Dictionary<uint, MatchItem> dict)
        {
            if (dict.Count > 100)
            {
                List<int> valueList = new List<int>();
                foreach (var unit in dict.Keys)
                {
                    valueList.Add(dict[unit].Value);
                }
                valueList.Sort();
                int average1 = dict.Count - 1;
                int targetLimit = valueList[average1];
                // The keys are copied first, because removing entries while enumerating the
                // dictionary itself throws InvalidOperationException.
                var keys = new List<uint>(dict.Keys);
                foreach (uint unit in keys)
                {
                    if (dict[unit].Value > targetLimit)
                    {
                        dict.Remove(unit);
                    }
                }
            }
        }

        /// <summary>
        /// Used only for debugging.
        /// </summary>
        private void Verify(byte[,] area, string pMsg)
        {
        }

        /// <summary>
        /// Copies the rectangle's pixels without clipping, so the rectangle must lie inside the
        /// image or an IndexOutOfRangeException is thrown.
        /// </summary>
        private byte[,] CropArea(byte[,] pImage, Rectangle pRectangle)
        {
            byte[,] result = new byte[pRectangle.Width, pRectangle.Height];
            for (int x = 0; x < pRectangle.Width; ++x)
            {
                for (int y = 0; y < pRectangle.Height; ++y)
                {
                    result[x, y] = pImage[pRectangle.X + x, pRectangle.Y + y];
                }
            }
            return result;
        }

        /// <summary>
        /// Trimm large spaces (white area with some markups on the corner) to get precise template
        /// </summary>
        /// <param name="pImage">Image of template</param>
        private byte[,] RemoveWhiteArea(byte[,] pImage)
        {
            // Finds the tight bounding box of pixels below 254 by scanning from each side; an
            // all-background image is returned unchanged as the same array.
            int lenX = pImage.GetUpperBound(0) + 1;
            int lenY = pImage.GetUpperBound(1) + 1;

            int top = -1;

            //In cycle we trim areas covered by white
            for (int y = 0; y < lenY && top == -1; y++) //y axis
            {
                for (int x = 0; x < lenX; x++) //x axis
                {
                    if (pImage[x, y] < 254)
                    {
                        top = y;
                        break;
                    }
                }
            }

            if (top == -1)
                return pImage;

            int bottom1 = -1;
            for (int y = lenY - 1; y >= 0 && bottom1 == -1; y--) //y axis
            {
                for (int x = 0; x < lenX; x++) //x axis
                {
                    if (pImage[x, y] < 254)
                    {
                        bottom1 = y;
                        break;
                    }
                }
            }
            int left1 = -1;
            for (int x = 0; x < lenX && left1 == -1; x++)
            {
                for (int y = 0; y < lenY; y++)
                {
                    if (pImage[x, y] < 254)
                    {
                        left1 = x;
                        break;
                    }
                }
            }
            int right1 = -1;
            for (int x = lenX - 1; x >= 0 && right1 == -1; x--)
            {
                for (int y = 0; y < lenY; y++)
                {
                    if (pImage[x, y] < 254)
                    {
                        right1 = x;
                        break;
                    }
                }
            }

            // The box is widened by one pixel on each side and clamped to the image, so content
            // touching the crop edge keeps one background pixel around it where possible.
            left1 = Math.Max(0, left1 - 1);
            top = Math.Max(0, top - 1);
            right1 = Math.Min(lenX - 1, right1 + 1);
            bottom1 = Math.Min(lenY - 1, bottom1 + 1);

            Rectangle area = new Rectangle(left1, top, right1 - left1 + 1, bottom1 - top + 1);

            byte[,] res = CropArea(pImage, area);

            return res;
        }


        /// <summary>
        /// Serialize image into byte array
        /// </summary>
        /// <param name="pBitmap">Image in bitmap format to convert in byte[,] array</param>
        /// <param name="pLeft">Lowest grey value drawn as content</param>
        /// <param name="pRight">Highest grey value drawn as content</param>
        private unsafe byte[,] Image2ByteArrayGrey(Bitmap pBitmap, int pLeft = 0, int pRight = 253)
        {
            // Lookup table for binarising grey levels: inside [pLeft, pRight] a level becomes 0
            // (content), outside it becomes 254 (background); with the defaults 0 to 253, only
            // white 254 and 255 are background.
            int SizeArray = 256;
            byte[] palette = new byte[SizeArray];

            for (int i = 0; i < SizeArray; i++)
            {
                if (i < pLeft || i > pRight)
                {
                    palette[i] = 254;
                }
                else
                {
                    palette[i] = 0;
                }
            }
             
            //Image Structure
            int width = pBitmap.Width;
            int height = pBitmap.Height;
            // LockBits with Format32bppArgb delivers 4 bytes per pixel in blue, green, red, alpha
            // order, converting the bitmap if it is stored differently.
            BitmapData bmData = pBitmap.LockBits(new Rectangle(0, 0, width, height),
                ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            byte[,] data = new byte[width, height];

            int padding;
            int scanLine;
            for (int j = 0; j < height; ++j)
            {
                padding = 0;
                // Rows are addressed by Stride, because a row can be longer in memory than width
                // times 4 bytes.
                scanLine = j * bmData.Stride;
                byte* bitmapData = (byte*)bmData.Scan0 + scanLine;
                for (int i = 0; i < width; i++)
                {
                    // Luminance weights 0.3 red, 0.59 green and 0.11 blue; alpha is ignored, so a
                    // transparent black pixel counts as black. The sum of the weights is 1, so the
                    // result fits in a byte.
                    byte num2 = (byte)((bitmapData[padding + 2] * 0.3f) + (bitmapData[padding + 1] * 0.59f) + (bitmapData[padding + 0] * 0.11f));
                    data[i, j] = palette[num2];

                    padding += 4;
                }
            }

            pBitmap.UnlockBits(bmData);

            return data;
        }

        /// <summary>
        /// Same luminance conversion as the private overload but without the palette, so the full 0
        /// to 255 grey levels are kept.
        /// </summary>
        public unsafe byte[,] Image2ByteArrayGrey(Bitmap pBitmap)
        {
            //Image Structure
            int width = pBitmap.Width;
            int height = pBitmap.Height;
            BitmapData bmData = pBitmap.LockBits(new Rectangle(0, 0, width, height),
                ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            byte[,] data = new byte[width, height];

            int padding;
            int scanLine;
            for (int j = 0; j < height; ++j)
            {
                padding = 0;
                scanLine = j * bmData.Stride;
                byte* bitmapData = (byte*)bmData.Scan0 + scanLine;
                for (int i = 0; i < width; i++)
                {
                    byte num2 = (byte)((bitmapData[padding + 2] * 0.3f) + (bitmapData[padding + 1] * 0.59f) + (bitmapData[padding + 0] * 0.11f));
                    data[i, j] = num2;

                    padding += 4;
                }
            }

            pBitmap.UnlockBits(bmData);

            return data;
        }

        /// <summary>
        /// Halves an image by averaging each 2 by 2 block, rounding odd sizes up: a 5 by 3 image
        /// becomes 3 by 2, and the last column takes only the pixels that exist.
        /// </summary>
        private byte[,] Downsample(byte[,] inputImage)
        {
            int width = inputImage.GetUpperBound(0) + 1;
            int height = inputImage.GetUpperBound(1) + 1;

            int newWidth = width / 2 + (width % 2 == 0 ? 0 : 1);
            int newHeight = height / 2 + (height % 2 == 0 ? 0 : 1);

            byte[,] data = new byte[newWidth, newHeight];

            for (int k = 0; k < newWidth; k++)
            {
                for (int l = 0; l < newHeight; l++)
                {
                    int value = 0;
                    int validValue = 0;
                    int i = k * 2;
                    int j = l * 2;
                    int dX = i + 1;
                    int dY = j + 1;
                    AddPixel(inputImage, width, height, i, j, ref value, ref validValue);
                    AddPixel(inputImage, width, height, dX, j, ref value, ref validValue);
                    AddPixel(inputImage, width, height, i, dY, ref value, ref validValue);
                    AddPixel(inputImage, width, height, dX, dY, ref value, ref validValue);

                    // Integer division truncates the average: the values 10, 20 and 31 give 61 / 3
                    // = 20.
                    if (validValue > 0)
                        data[k, l] = (byte)(value / validValue);
                }
            }

            return data;
        }

        /// <summary>
        /// Adds a pixel to the running sum and count only when it lies inside the image, which
        /// covers the missing blocks at odd edges.
        /// </summary>
        private void AddPixel(byte[,] inputImage, float width, float height, int x, int y, ref int value, ref int validValue)
        {
            if (x >= 0 && x < width && y >= 0 && y < height)
            {
                value += inputImage[x, y];
                ++validValue;
            }
        }

        /// <summary>
        /// Byte-array version of the template scan: for every top-left origin in the search
        /// rectangle, it sums absolute pixel differences with the template, then keeps the best
        /// origin in each neighbourhood of half a template. Origins whose window is almost all
        /// background, or whose cost reaches the threshold, are not reported.
        /// </summary>
        private GridMatch FindMatchesInPage(byte[,] original, byte[,] template, int threshold, Rectangle searchRect, HandlerRetBool pCancelChecker)
        {
            int templateWidth = template.GetUpperBound(0) + 1;
            int templateHeight = template.GetUpperBound(1) + 1;

            int x1 = Math.Max(0, searchRect.X);
            int y1 = Math.Max(0, searchRect.Y);
            // The right and bottom edges are clamped to the last origin where the template still
            // fits; both are inclusive in the loops below.
            int x2 = Math.Min(searchRect.Right, original.GetUpperBound(0) + 1 - templateWidth);
            int y2 = Math.Min(searchRect.Bottom, original.GetUpperBound(1) + 1 - templateHeight);
            // Cost per origin, indexed relative to (x1, y1); int.MaxValue marks a rejected origin.
            int[,] Integer = new int[x2 - x1 + 1, y2 - y1 + 1];

            // A window whose pixel sum reaches 254 per pixel contains only background (254 or 255)
            // and is skipped; a 10 by 6 template gives 15240.
            int maxNumber = 254 * templateWidth * templateHeight;

            #region Template diff with original info list - small image pixels

            int halfW = templateWidth / 2;
            int halfH = templateHeight / 2;

            //Add border to match sure
            int borderW = halfW * 4;
            // Grid cells are four half-templates wide, and as high as four times the larger
            // half-side; a 10 by 6 template gives cells of 20 by 20.
            int borderH = Math.Max(halfW, halfH) * 4;

            #endregion

            //template info
            double average2 = 0;
            for (int n = 0; n < templateWidth; n++)
            {
                for (int m = 0; m < templateHeight; m++)
                {
                    average2 += template[n, m];// considering 255 as white; differences
                }
            }

            // Holds one row sum per image row, for a running vertical window over the column at i.
            double[] valueHelperArray = new double[y2 + templateHeight + 1];

            for (int i = x1; i <= x2; i++)
            {
                if (i % 8 == 0 && pCancelChecker())
                {
                    return new GridMatch(searchRect, borderW, borderH);
                }
                double valueSUM = 0;
                for (int x = 0; x <= y2 + templateHeight; x++)
                {
                    valueHelperArray[x] = 0;
                }

                // Pre-fills the first template height minus 1 row sums, so each step of the loop
                // below only has to add one new row.
                for (int m = 0; m < templateHeight - 1; ++m)
                {
                    for (int n = 0; n < templateWidth; ++n)
                    {
                        valueHelperArray[y1 + m] += original[i + n, y1 + m];
                    }

                    valueSUM += valueHelperArray[y1 + m];
                }

                double beforevalueHelperArray = 0;
                // Sliding window: each step adds row j + height - 1 and subtracts row j - 1, kept
                // from the previous step, so valueSUM always covers rows j to j + height - 1.
                for (int j = y1; j <= y2; j++)
                {
                    for (int n = 0; n < templateWidth; ++n)
                    {
                        valueHelperArray[j + templateHeight - 1] += original[i + n, j + templateHeight - 1];
                    }

                    // to create slidig visited-area 
                    valueSUM -= beforevalueHelperArray;
                    valueSUM += valueHelperArray[j + templateHeight - 1];

                    beforevalueHelperArray = valueHelperArray[j];

                    // An all-background window is rejected before the costly pixel comparison.
                    if (valueSUM >= maxNumber)
                    {
                        Integer[i - x1, j - y1] = int.MaxValue;
                        continue;
                    }

                    int diff = 0;
                    int totalHelper = 0;
                    bool good = true;

                    // The comparison stops as soon as the running difference exceeds the
                    // threshold, so the stored partial cost is above the threshold and is rejected
                    // in the second pass.
                    for (int n = 0; good && n < templateHeight; ++n)
                    {
                        for (int m = 0; good && m < templateWidth; ++m)
                        {
                            int gridX = i + m;
                            int gridY = j + n;

                            int originalValue = original[gridX, gridY];
                            int contextValue = template[m, n];

                            totalHelper += originalValue;

                            int currentDiff = Math.Abs(originalValue - contextValue);
                            diff += currentDiff;

                            if (diff > threshold)
                            {
                                good = false;
                            }
                        }
                    }

                    // A second background check on the pixels actually compared; after an early
                    // stop, only the compared part is summed.
                    if (totalHelper >= maxNumber)
                    {
                        Integer[i - x1, j - y1] = int.MaxValue;
                        continue;
                    }

                    Integer[i - x1, j - y1] = diff;
                }
            }

            // Second pass: non-maximum suppression over the grid of candidates.
            GridMatch result = new GridMatch(searchRect, borderW, borderH);
            for (int x = x1; x <= x2; x++)
            {
                if (x % 8 == 0 && pCancelChecker())
                {
                    return new GridMatch(searchRect, borderW, borderH);
                }

                for (int y = y1; y <= y2; y++)
                {
                    int diff = Integer[x - x1, y - y1];
                    if (diff < threshold)
                    {
                        // A candidate within half a template width and height of an existing one
                        // either moves that one to itself, if its cost is lower, or is dropped;
                        // otherwise it becomes a new match.
                        MatchItem current = result.FindCurrentMatch(x, y, halfW, halfH);
                        if (current != null)
                        {
                            if (diff < current.Value)
                            {
                                current.Point = new Point(x, y);
                                current.Value = diff;
                            }
                        }
                        else
                        {
                            result.AddMatchItem(new MatchItem(new Point(x, y), diff));
                        }
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Pointer-based version of the same template scan for ImageGrey images; pixels are read
        /// from Data, with RowsIndexes giving the start offset of each row.
        /// </summary>
        private unsafe GridMatch FindMatchesInPage(ImageGrey original, ImageGrey template, int threshold,
            Rectangle searchRect, HandlerRetBool pCancelChecker)
        {
            int b_width = original.Width;
            int b_height = original.Height;

            int t_width = template.Width;
            int t_height = template.Height;

            int x1 = Math.Max(0, searchRect.X);
            int y1 = Math.Max(0, searchRect.Y);
            // Inclusive last origins where the template still fits inside the page; a 100 wide
            // page and a 10 wide template give at most 90.
            int x2 = Math.Min(searchRect.Right, b_width - t_width);
            int y2 = Math.Min(searchRect.Bottom, b_height - t_height);
            int[,] Integer = new int[x2 - x1 + 1, y2 - y1 + 1];

            // Background limit of 254 per pixel; windows reaching it contain only background and
            // are skipped.
            int maxNumber = 254 * t_width * t_height;

            #region Template diff with original info list - small image pixels

            int halfW = t_width / 2;
            int halfH = t_height / 2;

            //Add border to match sure
            int borderW = halfW * 4;
            // Cells of four half-templates, so a point's suppression neighbours lie in its own
            // cell or in an adjacent one.
            int borderH = Math.Max(halfW, halfH) * 4;

            #endregion

            //template info
            double average2 = 0;

            // Sums every template pixel by walking each row from its RowsIndexes offset.
            fixed (byte* tPointer = template.Data)
            {
                for (int tHeightIndex = 0; tHeightIndex < t_height; tHeightIndex++)
                {
                    byte* tHeightPointer = tPointer + template.RowsIndexes[tHeightIndex];
                    for (int tWidthIndex = 0; tWidthIndex < t_width; tWidthIndex++)
                    {
                        average2 += *tHeightPointer;

                        tHeightPointer++;
                    }
                }
            }

            // One row sum per image row for the running vertical window; the largest index used is
            // y2 + t_height - 1.
            double[] valueHelperArray = new double[y2 + t_height + 1];

            // Both buffers are pinned once for the whole scan, so the pointers stay valid while
            // the loops run.
            fixed (byte* bPointer1 = original.Data, tPointer1 = template.Data)
            {
                #region Big Image, Template Check, slide bi - t area through of entire big image

                //Every check (A) of big image is checking on all template (B) places - slidding
                for (int i = x1; i <= x2; i++) // (A) x axis
                {
                    // Cancellation is polled every 8 columns, and an empty grid is returned when
                    // it is set.
                    if (i % 8 == 0 && pCancelChecker())
                    {
                        return new GridMatch(searchRect, borderW, borderH);
                    }

                    double valueSUM = 0;
                    for (int x = 0; x <= y2 + t_height; x++)
                    {
                        valueHelperArray[x] = 0;
                    }

                    //template not moving vertical on first step
                    for (int m = 0; m < t_height - 1; ++m) //(B) height loop
                    {
                        // Row sums over the template width for the first t_height - 1 rows of this
                        // column, starting at row y1.
                        byte* bPointer2 = bPointer1 + original.RowsIndexes[y1 + m] + i;
                        for (int n = 0; n < t_width; ++n) //width  
                        {
                            valueHelperArray[y1 + m] += *bPointer2;
                            bPointer2++;
                        }

                        valueSUM += valueHelperArray[y1 + m];
                    }

                    //template moving vertical to find result
                    double beforevalueHelperArray = 0;
                    for (int j = y1; j <= y2; j++) //(B) height loop
                    {
                        // Adds the row that enters the window at the bottom; the row leaving at
                        // the top was saved in beforevalueHelperArray on the previous step.
                        byte* bPointer2 = bPointer1 + original.RowsIndexes[j + t_height - 1] + i;

                        for (int n = 0; n < t_width; ++n) //width  
                        {
                            valueHelperArray[j + t_height - 1] += *bPointer2;
                            bPointer2++;
                        }

                        valueSUM -= beforevalueHelperArray; //counting value from before
                        valueSUM = valueSUM + valueHelperArray[j + t_height - 1];

                        beforevalueHelperArray = valueHelperArray[j];

                        //early break of sum
                        if (valueSUM >= maxNumber)
                        {
                            // int.MaxValue marks an origin whose window is all background, so it
                            // can never pass the threshold test.
                            Integer[i - x1, j - y1] = int.MaxValue;
                            continue;
                        }

                        // Cost is the sum of absolute differences between page and template
                        // pixels; with binarised images, each differing pixel costs 254 or 255.
                        int diff = 0;
                        int totalHelper = 0;
                        bool good = true;

                        byte* tPointer2;
                        byte* bPointer3;
                        for (int n = 0; good && n < t_height; ++n) //(B) height loop
                        {
                            tPointer2 = tPointer1 + template.RowsIndexes[n];
                            bPointer3 = bPointer1 + original.RowsIndexes[j + n] + i;

                            for (int m = 0; good && m < t_width; ++m)
                            {
                                int originalValue = *bPointer3;
                                int contextValue = *tPointer2;
                                bPointer3++;
                                tPointer2++;

                                totalHelper += originalValue;

                                int currentDiff = Math.Abs(originalValue - contextValue);

                                diff += currentDiff;

                                // The comparison stops once the cost exceeds the threshold; the
                                // partial cost stored then is already too high to pass the strict
                                // test below.
                                if (diff > threshold)
                                {
                                    good = false;
                                }
                            }
                        }

                        // Skips windows whose compared pixels are all background, so blank page
                        // areas never count as matches.
                        if (totalHelper >= maxNumber) //we not need empty areas of page
                        {
                            Integer[i - x1, j - y1] = int.MaxValue;
                            continue;
                        }

                        Integer[i - x1, j - y1] = diff;
                    }
                }

                #endregion
            }

            #region Save All good Small markups positions - MatchItems

            // The grid covers the search rectangle, and each accepted origin is filed into the
            // cell its position falls in.
            GridMatch result = new GridMatch(searchRect, borderW, borderH);
            for (int x = x1; x <= x2; x++)
            {
                if (x % 8 == 0 && pCancelChecker())
                {
                    return new GridMatch(searchRect, borderW, borderH);
                }

                for (int y = y1; y <= y2; y++)
                {
                    int diff = Integer[x - x1, y - y1];
                    if (diff < threshold)
                    {
                        // Looks for an existing match within halfW horizontally and halfH
                        // vertically; in a 10 by 6 template, that is 5 and 3 pixels.
                        MatchItem current = result.FindCurrentMatch(x, y, halfW, halfH);
                        if (current != null)
                        {
                            if (diff < current.Value)
                            {
                                current.Point = new Point(x, y);
                                current.Value = diff;
                            }
                        }
                        else //If all is Null or filter condition is not met - current will be null
                        {
                            result.AddMatchItem(new MatchItem(new Point(x, y), diff));
                        }
                    }
                }
            }

            #endregion

            return result;
        }
        /// <summary>
        /// Counts pixels below 254, that is the content pixels of a binarised image.
        /// </summary>
        private int ImageContentCount(byte[,] pImage)
        {
            int width = pImage.GetUpperBound(0) + 1;
            int height = pImage.GetUpperBound(1) + 1;
            int result = 0;
            for (int i = 0; i < width; ++i)
            {
                for (int j = 0; j < height; ++j)
                {
                    int val = pImage[i, j];
                    if (val < 254)
                        ++result;
                }
            }
            return result;
        }


        /// <summary>
        /// Same count over an ImageGrey, walking each row from its RowsIndexes offset in Data.
        /// </summary>
        private unsafe int ImageContentCount(ImageGrey pImage)
        {
            int width = pImage.Width;
            int height = pImage.Height;

            pImage.Image2ByteArray();

            int result = 0;

            fixed (byte* dataP = pImage.Data)
            {
                byte* dataP2 = dataP;

                for (int j = 0; j < height; ++j)
                {
                    byte* i2 = dataP2 + pImage.RowsIndexes[j];

                    for (int i = 0; i < width; ++i)
                    {
                        byte val = *i2;
                        i2++;
                        if (val < 254)
                            ++result;
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Splits an image into its connected content shapes and returns those that fit the feature
        /// rules, each cropped from an unaltered copy with a one-pixel margin. FillSubImage
        /// overwrites the shapes in pImage with 255, so the array passed in is emptied of content
        /// by the end.
        /// </summary>
        private List<FeatureItem> GetTemplateFeatures(byte[,] pImage)
        {
            int width = pImage.GetUpperBound(0) + 1;
            int height = pImage.GetUpperBound(1) + 1;
            // An unchanged copy, used for cropping after pImage has been cleared shape by shape.
            byte[,] image = new byte[width, height];
            for (int i = 0; i < width; ++i)
            {
                for (int j = 0; j < height; ++j)
                {
                    image[i, j] = pImage[i, j];
                }
            }

            int totalPointCount = width * height;
            int totalFindCount = 0;
            bool[,] checkedPoints = new bool[width, height];
            List<FeatureItem> features = new List<FeatureItem>();

            // Each pass removes at least one content pixel from pImage, so the loop ends once no
            // pixel below 254 is left.
            while (true)
            {
                byte[,] subImage = new byte[width, height];
                for (int i = 0; i < width; ++i)
                {
                    for (int j = 0; j < height; ++j)
                    {
                        // The shape buffer starts all background, and the visited marks are reset
                        // for each new shape.
                        subImage[i, j] = 254;
                        checkedPoints[i, j] = false;
                    }
                }

                int findX = -1;
                int findY = -1;
                bool found = true;
                // Column-by-column scan for the first remaining content pixel, the seed of the
                // next shape.
                for (int i = 0; found && i < width; ++i)
                {
                    for (int j = 0; found && j < height; ++j)
                    {
                        byte val = pImage[i, j];
                        if (val < 254)
                        {
                            found = false;
                            findX = i;
                            findY = j;
                        }
                    }
                }

                if (findX < 0 && findY < 0)
                    break;

                // Copies the 4-connected shape around the seed into subImage and clears it in
                // pImage.
                FillSubImage(pImage, subImage, checkedPoints, findX, findY);

                Rectangle subRect;
                // Crops the copy, not the shape buffer, to the shape's box, so pixels of other
                // shapes inside that box are kept as well.
                subImage = TrimAreaRect(subImage, image, 1, out subRect);

                int subWidth = subImage.GetUpperBound(0) + 1;
                int subHeight = subImage.GetUpperBound(1) + 1;

                //Skip features touching the border of their area
                bool bCheckArea = false;
                // Content on the cropped border means the margin could not be added or another
                // shape reaches into the margin; such features are skipped.
                for (int i = 0; i < subWidth; i++)
                {
                    if (subImage[i, 0] < 254 || subImage[i, subHeight - 1] < 254)
                    {
                        bCheckArea = true;
                        break;
                    }
                }

                if (!bCheckArea)
                {
                    for (int j = 0; j < subHeight; j++)
                    {
                        if (subImage[0, j] < 254 || subImage[subWidth - 1, j] < 254)
                        {
                            bCheckArea = true;
                            break;
                        }
                    }
                }

                int subTotal = subWidth * subHeight;
                // Keeps features larger than 25 pixels and smaller than a third of the image; in a
                // 20 by 20 template (400 pixels, limit 133), 6 by 6 = 36 is kept and 12 by 12 =
                // 144 is skipped.
                if (!bCheckArea && subTotal > 25 && subTotal < totalPointCount / 3)
                {
                    totalFindCount += subTotal;
                    features.Add(new FeatureItem(subImage, subRect));
                }
            }

            return features;
        }

        #region Functions for analysis on physical shapes

        /// <summary>
        /// Flood-fills the connected non-white area starting at (x, y) into subImage
        /// and clears it in the original image.
        /// </summary>
        private void FillSubImage(byte[,] original, byte[,] subImage, bool[,] checkedPoints, int x, int y)
        {
            // An explicit stack instead of recursion, so large shapes cannot overflow the call
            // stack.
            Stack<Point> unprocessedStack = new Stack<Point>();

            // These are the highest valid indexes, not counts, which is why the bounds checks
            // below use less-than.
            int width = original.GetUpperBound(0);
            int height = original.GetUpperBound(1);

            unprocessedStack.Push(new Point(x, y));

            while (unprocessedStack.Count > 0)
            {
                Point point = unprocessedStack.Pop();

                int thisx = point.X;
                int thisy = point.Y;

                // A pixel can be pushed several times by different neighbours; the visited mark
                // makes later pops do nothing.
                if (checkedPoints[thisx, thisy])
                {
                    continue;
                }
                checkedPoints[thisx, thisy] = true;

                byte val = original[thisx, thisy];
                if (val < 254)
                {
                    subImage[thisx, thisy] = val;
                    // Setting 255 removes the pixel from the content scan in GetTemplateFeatures,
                    // so the shape is not found again.
                    original[thisx, thisy] = 0xff;

                    // Spreads to the four edge neighbours only; diagonal neighbours belong to the
                    // shape only through a shared edge neighbour.
                    if (thisx > 0)
                    {
                        unprocessedStack.Push(new Point(thisx - 1, thisy));
                    }

                    if (thisy > 0)
                    {
                        unprocessedStack.Push(new Point(thisx, thisy - 1));
                    }

                    if (thisx < width)
                    {
                        unprocessedStack.Push(new Point(thisx + 1, thisy));
                    }

                    if (thisy < height)
                    {
                        unprocessedStack.Push(new Point(thisx, thisy + 1));
                    }
                }
            }
        }

        /// <summary>
        /// Crops pOriginalImage to the bounding box of the non-white pixels of pImage, enlarged by pSpaceWidth.
        /// </summary>
        /// <param name="pImage">Image whose content defines the area</param>
        /// <param name="pOriginalImage">Image to crop</param>
        /// <param name="pSpaceWidth">Margin around the content</param>
        /// <param name="outRect">Cropped area</param>
        private byte[,] TrimAreaRect(byte[,] pImage, byte[,] pOriginalImage, int pSpaceWidth, out Rectangle outRect)
        {
            // Bounding box of pixels below 254 in pImage, applied to pOriginalImage, which must be
            // at least as large.
            int width = pImage.GetUpperBound(0) + 1;
            int height = pImage.GetUpperBound(1) + 1;
            int left = Int32.MaxValue;
            int top = Int32.MaxValue;
            int right = Int32.MinValue;
            int bottom = Int32.MinValue;
            for (int i = 0; i < width; ++i)
            {
                for (int j = 0; j < height; ++j)
                {
                    float val = pImage[i, j];
                    if (val < 254)
                    {
                        if (i < left)
                            left = i;
                        if (j < top)
                            top = j;
                        if (i > right)
                            right = i;
                        if (j > bottom)
                            bottom = j;
                    }
                }
            }

            // When the content already fills the image or there is no content, the original array
            // itself is returned with a full-size rectangle, not a copy.
            if ((left == 0 && top == 0 && right == width - 1 && bottom == height - 1) || (left == Int32.MaxValue && top == Int32.MaxValue && right == Int32.MinValue && bottom == Int32.MinValue))
            {
                outRect = new Rectangle(0, 0, width, height);
                return pOriginalImage;
            }

            // The margin is clamped to the image, so content at an edge gets no margin on that
            // side.
            left = Math.Max(0, left - pSpaceWidth);
            top = Math.Max(0, top - pSpaceWidth);
            right = Math.Min(width - 1, right + pSpaceWidth);
            bottom = Math.Min(height - 1, bottom + pSpaceWidth);

            int newWidth = right - left + 1;
            int newHeight = bottom - top + 1;
            outRect = new Rectangle(left, top, newWidth, newHeight);

            byte[,] newBitmap = new byte[newWidth, newHeight];
            for (int i = 0; i < newWidth; ++i)
            {
                for (int j = 0; j < newHeight; ++j)
                {
                    newBitmap[i, j] = pOriginalImage[i + left, j + top];
                }
            }
            return newBitmap;
        }

        #endregion

        /// <summary>
        /// Spatial index of matches over a search rectangle: matches are filed into cells of a
        /// fixed size, so finding a nearby match only needs the point's cell and its neighbours.
        /// </summary>
        private class GridMatch : IEnumerable<MatchItem>
        {
            private Rectangle m_Rectangle;
            private List<MatchItem>[,] m_Grid;
            private int m_GridWidth;
            private int m_GridHeight;
            private int m_ColumnCount;
            private int m_RowCount;

            /// <summary>
            /// The cell count rounds up by one, so a point on the far edge still has a cell: a
            /// rectangle 100 wide with 20 wide cells gives 6 columns.
            /// </summary>
            public GridMatch(Rectangle pRectangle, int pGridWidth, int pGridHeight)
            {
                m_Rectangle = pRectangle;
                m_GridWidth = pGridWidth;
                m_GridHeight = pGridHeight;
                m_ColumnCount = pRectangle.Width / m_GridWidth + 1;
                m_RowCount = pRectangle.Height / m_GridHeight + 1;
                m_Grid = new List<MatchItem>[m_ColumnCount, m_RowCount];
                for (int i = 0; i < m_ColumnCount; i++)
                {
                    for (int j = 0; j < m_RowCount; j++)
                    {
                        m_Grid[i, j] = new List<MatchItem>();
                    }
                }
            }

            /// <summary>
            /// Total number of matches, counted cell by cell on every call.
            /// </summary>
            public int Count
            {
                get
                {
                    int count = 0;
                    for (int i = 0; i < m_ColumnCount; i++)
                    {
                        for (int j = 0; j < m_RowCount; j++)
                        {
                            count += m_Grid[i, j].Count;
                        }
                    }
                    return count;
                }
            }

            /// <summary>
            /// The point must lie inside the rectangle, otherwise the cell index falls outside the
            /// grid array.
            /// </summary>
            public void AddMatchItem(MatchItem pMatchItem)
            {
                int column = (pMatchItem.Point.X - m_Rectangle.X) / m_GridWidth;
                int row = (pMatchItem.Point.Y - m_Rectangle.Y) / m_GridHeight;
                m_Grid[column, row].Add(pMatchItem);
            }

            /// <summary>
            /// Finds the lowest-cost match within the given horizontal and vertical range of the
            /// point. Its own cell is always searched, and neighbouring cells are searched only
            /// when the point lies within the range of the shared edge.
            /// </summary>
            public MatchItem FindCurrentMatch(int pX, int pY, int pMatchRangeWidth, int pMatchRangeHeight)
            {
                int dx = pX - m_Rectangle.X;
                int dy = pY - m_Rectangle.Y;
                int column = dx / m_GridWidth;
                int row = dy / m_GridHeight;

                MatchItem result = FindBestMatch(m_Grid[column, row], pX, pY, pMatchRangeWidth, pMatchRangeHeight, null);

                int offsetX = dx % m_GridWidth;
                int offsetY = dy % m_GridHeight;
                // Far enough from every cell edge, so no match in another cell can be within
                // range: with 20 pixel cells and range 5, an offset of 8 on both axes stops here.
                if (offsetX > pMatchRangeWidth && offsetY > pMatchRangeHeight &&
                    m_GridWidth - offsetX > pMatchRangeWidth && m_GridHeight - offsetY > pMatchRangeHeight)
                {
                    return result;
                }

                // Near the left edge, the cell to the left is searched, plus the diagonal cell
                // above or below it when the point is also near the top or bottom edge.
                if (offsetX <= pMatchRangeWidth)
                {
                    if (column > 0)
                    {
                        result = FindBestMatch(m_Grid[column - 1, row], pX, pY, pMatchRangeWidth, pMatchRangeHeight, result);
                        if (offsetY <= pMatchRangeHeight)
                        {
                            if (row > 0)
                            {
                                result = FindBestMatch(m_Grid[column - 1, row - 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, result);
                            }
                        }
                        else if (m_GridHeight - offsetY <= pMatchRangeHeight && row < m_RowCount - 1)
                        {
                            result = FindBestMatch(m_Grid[column - 1, row + 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, result);
                        }
                    }
                }
                else if (m_GridWidth - offsetX <= pMatchRangeWidth)
                {
                    if (column < m_ColumnCount - 1)
                    {
                        result = FindBestMatch(m_Grid[column + 1, row], pX, pY, pMatchRangeWidth, pMatchRangeHeight, result);
                        if (offsetY < pMatchRangeHeight)
                        {
                            if (row > 0)
                            {
                                result = FindBestMatch(m_Grid[column + 1, row - 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, result);
                            }
                        }
                        else if (m_GridHeight - offsetY <= pMatchRangeHeight && row < m_RowCount - 1)
                        {
                            result = FindBestMatch(m_Grid[column + 1, row + 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, result);
                        }
                    }
                }

                // Near the top or bottom edge, the cell directly above or below is searched.
                if (offsetY <= pMatchRangeHeight)
                {
                    if (row > 0)
                    {
                        result = FindBestMatch(m_Grid[column, row - 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, result);
                    }
                }
                else if (m_GridHeight - offsetY <= pMatchRangeHeight && row < m_RowCount - 1)
                {
                    result = FindBestMatch(m_Grid[column, row + 1], pX, pY, pMatchRangeWidth, pMatchRangeHeight, result);
                }

                return result;
            }

            /// <summary>
            /// Returns the match with the lowest cost whose point lies within range on both axes,
            /// starting from pBest; it returns pBest unchanged when none is better.
            /// </summary>
            private MatchItem FindBestMatch(List<MatchItem> pItems, int pX, int pY, int pMatchRangeWidth, int pMatchRangeHeight, MatchItem pBest)
            {
                foreach (MatchItem item in pItems)
                {
                    if (Math.Abs(pX - item.Point.X) <= pMatchRangeWidth &&
                        Math.Abs(pY - item.Point.Y) <= pMatchRangeHeight)
                    {
                        if (pBest == null || item.Value < pBest.Value)
                        {
                            pBest = item;
                        }
                    }
                }
                return pBest;
            }

            /// <summary>
            /// Yields the matches column by column and, within a cell, in insertion order.
            /// </summary>
            public IEnumerator<MatchItem> GetEnumerator()
            {
                for (int i = 0; i < m_ColumnCount; i++)
                {
                    for (int j = 0; j < m_RowCount; j++)
                    {
                        foreach (MatchItem item in m_Grid[i, j])
                        {
                            yield return item;
                        }
                    }
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        /// <summary>
        /// One connected template shape: its pixels, cropped from the template, and its rectangle
        /// in template coordinates.
        /// </summary>
        private class FeatureItem
        {
            private byte[,] m_Image;
            private Rectangle m_Rect;

            public FeatureItem(byte[,] pImage, Rectangle pRect)
            {
                m_Image = pImage;
                m_Rect = pRect;
            }

            public byte[,] Image
            {
                get { return m_Image; }
            }

            public Rectangle Rect
            {
                get { return m_Rect; }
            }
        }

        /// <summary>
        /// One match: the template's top-left position at the level where it was found, its cost,
        /// and a bounding box that DoSearch sets at full resolution.
        /// </summary>
        public class MatchItem
        {
            private Point m_Point;
            private int m_Value;
            private Rectangle m_BoundingBox;

            public MatchItem(Point pPoint, int pValue)
            {
                Point = pPoint;
                Value = pValue;
                BoundingBox = Rectangle.Empty;
            }

            public Point Point
            {
                get { return m_Point; }
                set { m_Point = value; }
            }

            /// <summary>
            /// Sum of absolute pixel differences, where lower means a closer match; 0 is only used
            /// for the pre-registered search area.
            /// </summary>
            public int Value
            {
                get { return m_Value; }
                set { m_Value = value; }
            }

            /// <summary>
            /// Rectangle.Empty until DoSearch sets it from the final position and the full template
            /// size; Search may later shift it by the page-area offset.
            /// </summary>
            public Rectangle BoundingBox
            {
                get { return m_BoundingBox; }
                set { m_BoundingBox = value; }
            }

            /// <summary>
            /// Packs X into the upper 16 bits and Y into the lower ones: (3, 5) gives 3 * 65536 + 5
            /// = 196613. Codes are distinct while both coordinates stay between 0 and 65535.
            /// </summary>
            public uint PositionCode
            {
                get { return (uint)((Point.X << 16) + Point.Y); }
            }

            public override string ToString()
            {
                return "X:" + Point.X + "  Y:" + Point.Y + " Value:" + Value;
            }
        }
    }
}
