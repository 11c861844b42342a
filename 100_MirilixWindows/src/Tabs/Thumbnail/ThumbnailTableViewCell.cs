/*
 * Represents one page in a thumbnail table: it lays out a square page box with up to two text
 * label rows beneath it, renders the page into that box, and draws highlight, cursor, flag, border
 * and viewport overlays. SetPage (or SetBoxSize) computes all rectangles relative to the cell
 * origin, and the drawing and hit-test methods add the Location offset at use time. Draw paints
 * the page and PostDraw paints the labels afterwards. The static SetupLabel should run before
 * layout so the minimum label width is known. Page-model and active-scale-model change events
 * rebuild the scale label, redo the layout and raise LabelChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using DradeZa.Flags;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Measurements;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.Tabs.Thumbnail
{
    using Redline = Mirilix.Framework.Redline;

    [DebuggerDisplay("Class = {this.GetType().Name}; Label = {m_sPageLabel==null ? \"\" : m_sPageLabel}")]
    public class ThumbnailTableViewCell
    {
        /// <summary>
        /// Gap between the page box and the first label row, in unscaled units; SetBoxSize passes
        /// it through ScaleUIHiRes before adding it to the cell height.
        /// </summary>
        const int PAGE_NUMBER_SPACER = 6;
        /// <summary>
        /// Flag geometry in pixels measured from the page rectangle's right and top edges; unlike
        /// the spacer, these values are not passed through ScaleUIHiRes.
        /// </summary>
        const int FLAG_WIDTH = 18;
        const int FLAG_HALF_HEIGHT = 5;
        const int FLAG_OFFSET = 6; //Flag will start this many pixels from top thumbnail edge

        /// <summary>
        /// Fallback page dimensions, used by SetBoxSize only when the page reports a zero width or
        /// height, so the fit calculation never divides by zero.
        /// </summary>
        private const float DEFAULT_PAGE_WIDTH = 612;
        private const float DEFAULT_PAGE_HEIGHT = 792;

        /// <summary>
        /// Blend amounts passed to CalculateColorBlend between the UI background and focused-item
        /// colors; Draw picks one of these three by the selected and hovered state.
        /// </summary>
        private const double THUMBNAIL_HOVER_OPACITY = 0.5;
        private const double THUMBNAIL_SELECTED_OPACITY = 0.8;
        private const double THUMBNAIL_SELECTED_HOVER_OPACITY = 1.0;

        public event EventHandler LabelChanged;

        public enum ThumbnailLabel
        {
            PageLabel,
            Scale
        }

        /// <summary>
        /// Shared text flags for measuring and drawing labels; SetBoxSize measures with
        /// WordEllipsis toggled off so that it gets the full, untruncated text width.
        /// </summary>
        static readonly TextFormatFlags Format;
        /// <summary>
        /// Size of "8888" measured by SetupLabel; it is shared by every cell and acts as the
        /// minimum width of a visible label rectangle.
        /// </summary>
        static BBSize _labelSize;
        readonly System.Drawing.Font _font;

        /// <summary>
        /// Fixed stacking order of the label rows, with the page label above the scale label;
        /// layout, drawing and tooltip lookup all walk this list.
        /// </summary>
        List<ThumbnailLabel> _drawOrder;
        Dictionary<ThumbnailLabel, bool> _ellipsed;
        /// <summary>
        /// Label rectangles relative to the cell origin; GetLabelRect, PostDraw and Draw add
        /// _location to them before use.
        /// </summary>
        Dictionary<ThumbnailLabel, BBRectangle> _labelRects;
        Dictionary<ThumbnailLabel, string> _labelStrings;
        Dictionary<ThumbnailLabel, bool> _labelVisibility;
        IPageModel _pageModel;
        /// <summary>
        /// Set by the change handlers when the page uses a temporary scale; PostDraw then fills the
        /// scale label's background.
        /// </summary>
        bool _isTempScale;
        bool _isActive;
        /// <summary>
        /// Page-units-to-pixels factor from the last SetBoxSize, accounting for rotation;
        /// DrawDisplayRect uses it to map the viewer rectangle onto the thumbnail.
        /// </summary>
        float _scale;
        int _boxSize;
        int _rotation;
        BBPoint _location;
        /// <summary>
        /// Page drawing area relative to the cell origin, horizontally centered and bottom-aligned
        /// inside the square box.
        /// </summary>
        BBRectangle _pageRectangle;
        BBSize _size;

        public Page Page { get; private set; }

        /// <summary>
        /// BBox covers only the square page box, while BBoxWithLabel and ThumbnailBox include the
        /// spacer and label rows.
        /// </summary>
        public BBRectangle BBox => new BBRectangle(_location.X, _location.Y, _boxSize, _boxSize);
        public BBRectangle BBoxWithLabel => new BBRectangle(_location, _size);
        public int PageIndex => Page.Index;
        public int Width => _size.Width;
        public int Height => _size.Height;
        public BBPoint Location { set => _location = value; }
        public BBRectangle ThumbnailBox => new BBRectangle(_location, _size);

        /// <summary>
        /// Setting the active state also sets SelectedPage to the same value, so deactivating a
        /// page deselects it as well.
        /// </summary>
        public bool ActivatePage
        {
            get => _isActive;
            set
            {
                _isActive = value;
                SelectedPage = value;
            }
        }
        public bool SelectedPage { get; set; }
        public bool HoveredPage { get; set; }

        /// <summary>
        /// Fit factor of the unrotated page into the box, computed on the fly; it ignores rotation
        /// and the zero-size fallback, unlike the stored _scale.
        /// </summary>
        public float Scale
        {
            get
            {
                var xs = _boxSize / Page.Width;
                var ys = _boxSize / Page.Height;
                return xs > ys ? ys : xs;
            }
        }

        /// <summary>
        /// Page rectangle moved into table coordinates by adding the cell location.
        /// </summary>
        public BBRectangle PageRect
        {
            get
            {
                BBRectangle rect = _pageRectangle;
                rect.Location = new BBPoint(rect.Location.X + _location.X, rect.Location.Y + _location.Y);
                return rect;
            }
        }

        static ThumbnailTableViewCell()
        {
            Format = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.WordEllipsis;
        }

        /// <summary>
        /// Creates a cell that is a representation of a page
        /// </summary>
        /// <param name="pFont">Font to use for any text labels</param>
        public ThumbnailTableViewCell(Font pFont)
        {
            // Init must run first so the label dictionaries exist before anything reads them.
            Init();
            _font = pFont;
            // Page stays null until SetPage; Draw, SetBoxSize and PageIndex read Page, so SetPage
            // has to be called before them.
            Page = null;
            _pageRectangle = BBRectangle.Empty;
            _size = BBSize.Empty;
            _scale = 0.0F;
            _boxSize = 0;
            _isActive = false;
            _location = BBPoint.Empty;
            SelectedPage = false;
        }

        /// <summary>
        /// Copy constructor used by Clone; it replays SetPage, which rebuilds the labels and
        /// layout, and it hands the source's visibility dictionary to the copy, so both cells share
        /// that dictionary instance.
        /// </summary>
        ThumbnailTableViewCell(ThumbnailTableViewCell pCloneSource)
        {
            Init();
            _font = pCloneSource._font;
            SetPage(pCloneSource.Page, pCloneSource._boxSize, pCloneSource._labelVisibility, pCloneSource._rotation);
            _isActive = pCloneSource._isActive;
            _location = pCloneSource._location;
            SelectedPage = pCloneSource.SelectedPage;
            HoveredPage = pCloneSource.HoveredPage;
        }

        internal static void SetupLabel(Graphics pGraphics, Font pFont)
        {
            // The measured "8888" width becomes the minimum width for each visible label in
            // SetBoxSize.
            _labelSize = TextRenderer.MeasureText(pGraphics, "8888", pFont, Size.Empty, Format).ToBB();
        }

        void Init()
        {
            // Every dictionary is seeded with both enum keys so the indexer lookups elsewhere
            // never miss a key.
            _labelStrings = new Dictionary<ThumbnailLabel, string> { { ThumbnailLabel.PageLabel, null }, { ThumbnailLabel.Scale, null } };
            _labelRects = new Dictionary<ThumbnailLabel, BBRectangle> { { ThumbnailLabel.PageLabel, BBRectangle.Empty }, { ThumbnailLabel.Scale, BBRectangle.Empty } };
            _labelVisibility = new Dictionary<ThumbnailLabel, bool> { { ThumbnailLabel.PageLabel, false }, { ThumbnailLabel.Scale, false } };
            _ellipsed = new Dictionary<ThumbnailLabel, bool> { { ThumbnailLabel.PageLabel, false }, { ThumbnailLabel.Scale, false } };
            _drawOrder = new List<ThumbnailLabel> { ThumbnailLabel.PageLabel, ThumbnailLabel.Scale };
        }


        /// <summary>
        /// Sets the Page for this ThumbnailTableViewCell object
        /// </summary>
        /// <param name="pPage"></param>
        /// <param name="pBoxSize">the size of the thumbnail bounding box</param>
        public void SetPage(Page pPage, int pBoxSize, Dictionary<ThumbnailLabel, bool> labelVisibility, int pRotation)
        {

            // A null page is ignored, and the cell keeps its previous page and layout.
            if (pPage == null)
            {
                return;
            }
            Page = pPage;

            BuildThumbnailLabel(labelVisibility);

            // Looks up the page model in the active document by key; the result is null when there
            // is no active document context.
            IPageModel newPageModel = Redline.Core.RevuContextModel.ActiveDocumentContextModel?.DocumentModel.Pages.Find(Page.Key);
            // Handlers are moved only when the model instance changes, so repeated SetPage calls
            // for the same page do not stack handlers on it.
            if (newPageModel != _pageModel)
            {
                if (_pageModel is not null)
                    _pageModel.PropertyChanged -= OnPagePropertyChanged;

                _pageModel = newPageModel;

                if (_pageModel is not null)
                    _pageModel.PropertyChanged += OnPagePropertyChanged;
            }
            Redline.Core.RevuContextModel.ActiveScaleModel.PropertyChanged += OnActiveScaleModelPropertyChanged;

            // SetBoxSize rebuilds the label strings again and then computes every rectangle.
            SetBoxSize(pBoxSize, labelVisibility, pRotation);
        }

        /// <summary>
        /// Reacts to scale changes stored on the page itself, but only while the page has no
        /// temporary scale; the temporary case is left to OnActiveScaleModelPropertyChanged.
        /// </summary>
        void OnPagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var scaleModel = Redline.Core.RevuContextModel.ActiveScaleModel;

            if (e.PropertyName == nameof(scaleModel.XScale) || e.PropertyName == nameof(scaleModel.YScale))
            {
                if (!scaleModel.PageHasTempScale(_pageModel))
                {
                    _isTempScale = false;

                    UpdateScale();
                    // Re-set the box size to the same value because this class
                    // doesn't listen to UI view events to do this itself
                    SetBoxSize(_boxSize, _labelVisibility, _rotation);

                    LabelChanged?.Invoke(sender: this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Reacts to X scale, Y scale and precision changes on the active scale model, but only for
        /// a page with a temporary scale, and marks the scale label for the highlighted background.
        /// </summary>
        void OnActiveScaleModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var scaleModel = Redline.Core.RevuContextModel.ActiveScaleModel;

            if (e.PropertyName == nameof(scaleModel.XScale) ||
                e.PropertyName == nameof(scaleModel.YScale) ||
                e.PropertyName == nameof(scaleModel.Precision))
            {
                if (scaleModel.PageHasTempScale(_pageModel))
                {
                    _isTempScale = true;

                    UpdateScale();
                    SetBoxSize(_boxSize, _labelVisibility, _rotation);

                    LabelChanged?.Invoke(sender: this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Fetches this page's X and Y scales from the active scale model and passes their string
        /// forms, or null, to the string overload.
        /// </summary>
        void UpdateScale()
        {
            var scaleModel = Redline.Core.RevuContextModel.ActiveScaleModel;

            var xScale = scaleModel.GetPageXScale(_pageModel);
            var yScale = scaleModel.GetPageYScale(_pageModel);
            UpdateScale(xScale?.ToString(), yScale?.ToString());
        }

        /// <summary>
        /// Writes the scale text only while the scale label is visible. Both scales give the
        /// localized XY format, an X scale alone gives just X, and a missing X scale gives the
        /// localized "not set" text.
        /// </summary>
        void UpdateScale(string xScale, string yScale)
        {
            if (_labelVisibility[ThumbnailLabel.Scale])
            {
                if (xScale != null)
                {
                    if (yScale != null)
                        _labelStrings[ThumbnailLabel.Scale] = string.Format(CoreLoc.Translated.StrXYScale, xScale, yScale);
                    else
                        _labelStrings[ThumbnailLabel.Scale] = xScale;
                }
                else
                    _labelStrings[ThumbnailLabel.Scale] = CoreLoc.Translated.StrScaleNotSet;
            }
        }

        /// <summary>
        /// Resets both strings to null, then fills only the visible ones; the visibility dictionary
        /// must contain both keys. LabelChanged is raised on every call.
        /// </summary>
        void BuildThumbnailLabel(Dictionary<ThumbnailLabel, bool> labelVisibility)
        {
            _labelVisibility = labelVisibility;
            _labelStrings[ThumbnailLabel.PageLabel] = null;
            _labelStrings[ThumbnailLabel.Scale] = null;

            if (labelVisibility[ThumbnailLabel.PageLabel])
                _labelStrings[ThumbnailLabel.PageLabel] = Page.PageLabel(true);

            UpdateScale();

            LabelChanged?.Invoke(sender: this, new EventArgs());
        }

        /// <summary>
        /// Sets the thumbnail box size
        /// </summary>
        /// <param name="pBoxSize">desired thumbnail box size</param>
        public void SetBoxSize(int pBoxSize, Dictionary<ThumbnailLabel, bool> labelVisibility, int pRotation)
        {
            // The strings are rebuilt first so the measurements below use the current label text.
            BuildThumbnailLabel(labelVisibility);
            _rotation = pRotation;
            _labelVisibility = labelVisibility;
            int totalLabelHeight = 0;
            foreach (var group in _drawOrder)
            {
                var newLabelRect = _labelRects[group];

                if (labelVisibility[group])
                {
                    _ellipsed[group] = false;
                    BBSize stringSize;
                    // Empty text is measured as "8888" so a visible but empty label still gets a
                    // row height.
                    string textForMeasurement = string.IsNullOrEmpty(_labelStrings[group]) ? "8888" : _labelStrings[group];
                    // Because Format contains WordEllipsis, the XOR removes that flag, and the
                    // measurement reports the natural width, which may exceed the box.
                    stringSize = TextRenderer.MeasureText(textForMeasurement, _font, new Size(pBoxSize, int.MaxValue), Format ^ TextFormatFlags.WordEllipsis).ToBB();
                    // Three width cases: text wider than the box is marked ellipsed and clamped to
                    // the box width, text narrower than "8888" is widened to that width, and
                    // anything else keeps its measured width.
                    if (stringSize.Width > pBoxSize)
                    {
                        _ellipsed[group] = true;
                        newLabelRect.Width = pBoxSize;
                    }
                    else if (stringSize.Width < _labelSize.Width)
                    {
                        newLabelRect.Width = _labelSize.Width;
                    }
                    else
                    {
                        newLabelRect.Width = stringSize.Width;
                    }

                    newLabelRect.Height = stringSize.Height;
                }
                else
                {
                    // Hidden labels get zero size, so they add no height and are skipped by
                    // drawing and hit tests.
                    newLabelRect.Width = newLabelRect.Height = 0;
                }
                totalLabelHeight += newLabelRect.Height;
                _labelRects[group] = newLabelRect;
            }
            // Example: with box 100, two labels 15 high and a scaled spacer of 6, the cell is 100
            // by 136. Labels start at y 106, and pageBoxHeight ends at 100, the square box.
            int heightOfSpacer = FormsUtil.ScaleUIHiRes(PAGE_NUMBER_SPACER);
            _size = new BBSize(pBoxSize, pBoxSize + totalLabelHeight + heightOfSpacer);
            int pageBoxHeight = _size.Height - totalLabelHeight;
            int topBoundary = pageBoxHeight;
            pageBoxHeight -= heightOfSpacer;

            // Now adjust the individual rect locations
            foreach (var group in _drawOrder)
            {
                var newLabelRect = _labelRects[group];
                // Each label is centered horizontally; a hidden label still receives a location
                // but keeps zero height, so it does not advance the next row.
                newLabelRect.Location = new BBPoint((_size.Width - newLabelRect.Width) / 2, topBoundary);
                if (newLabelRect.Height > 0)
                {
                    topBoundary += newLabelRect.Height;
                }
                _labelRects[group] = newLabelRect;
            }


            float actualWidth = 0.0f, actualHeight = 0.0f;
            // Rotations of 0 or 180 keep the page's dimensions, and any other value swaps width
            // and height.
            if (_rotation % 180 == 0)
            {
                actualWidth = Page.Width;
                actualHeight = Page.Height;
            }
            else
            {
                actualWidth = Page.Height;
                actualHeight = Page.Width;
            }


            if (actualHeight == 0.0)
            {
                actualHeight = DEFAULT_PAGE_HEIGHT;
            }
            if (actualWidth == 0.0)
            {
                actualWidth = DEFAULT_PAGE_WIDTH;
            }
            // The smaller ratio fits the page inside the box. Example: box 100 with a 612 by 792
            // page gives ratios 0.163 and 0.126, so the scale is 0.126 and the page is about 77 by
            // 100, at x 11 and y 0.
            float width = _size.Width / actualWidth;
            float height = pageBoxHeight / actualHeight;
            _scale = width > height ? height : width;
            float pageWidth = actualWidth * _scale;
            float pageHeight = actualHeight * _scale;
            // Subtracting pageHeight from pageBoxHeight bottom-aligns the page, so wide pages sit
            // against the spacer with empty space above them.
            _pageRectangle = new BBRectangle((int)((_size.Width - pageWidth) / 2), (int)(pageBoxHeight - pageHeight), (int)pageWidth, (int)pageHeight);

            // The box size is stored last; the change handlers replay SetBoxSize with this stored
            // value.
            _boxSize = pBoxSize;
        }

        /// <summary>
        /// Returns a label rectangle in table coordinates by adding the cell location.
        /// </summary>
        internal BBRectangle GetLabelRect(ThumbnailLabel thumbnailLabel)
        {
            var labelRect = _labelRects[thumbnailLabel];
            labelRect.Location = new BBPoint(labelRect.Location.X + _location.X, labelRect.Location.Y + _location.Y);
            return labelRect;
        }

        public object Clone()
        {
            ThumbnailTableViewCell newCell = new ThumbnailTableViewCell(this);
            return newCell;
        }

        /// <summary>
        /// Draws the label text after Draw has painted the page, skipping zero-height labels.
        /// Drawing with Format keeps WordEllipsis on, so text that SetBoxSize marked as ellipsed is
        /// truncated here.
        /// </summary>
        public void PostDraw(Graphics pGraphics)
        {
            foreach (var group in _drawOrder)
            {
                Rectangle labelRect = _labelRects[group].ToGDI();
                labelRect.Location = new Point(labelRect.Location.X + _location.X, labelRect.Location.Y + _location.Y);

                if (labelRect.Height > 0)
                {
                    if (_isTempScale && group == ThumbnailLabel.Scale)
                        pGraphics.FillRectangle(new SolidBrush(BBTheme.Theme.LightBrownColor), new Rectangle(labelRect.Location, labelRect.Size));

                    TextRenderer.DrawText(pGraphics, _labelStrings[group], _font, labelRect, BBTheme.Theme.PrimaryTextColor, Format);
                }
            }
        }
        /// <summary>
        /// Draws the cell
        /// </summary>
        /// <param name="g"></param>
        /// <returns>True if succeeded</returns>
        public bool Draw(APDFGraphics g2, bool pDrawCursor, Core.Application.Rendering.RenderServices.Thumbnails.ThumbnailRenderService thumbnailService, IAnnotationDimInfo annotationDimInfo)
        {
            // Copies the stored rectangles and moves them by the cell location to get surface
            // coordinates.
            BBRectangle pageRect = _pageRectangle;
            BBRectangle pageLabelRect = _labelRects[ThumbnailLabel.PageLabel];
            pageRect.Location = new BBPoint(pageRect.Location.X + _location.X, pageRect.Location.Y + _location.Y);
            pageLabelRect.Location = new BBPoint(pageLabelRect.Location.X + _location.X, pageLabelRect.Location.Y + _location.Y);
            // The incoming smoothing mode is saved and restored after each anti-aliased step.
            PDFSmoothingMode prevMode = g2.SmoothingMode;

            // The highlight starts 5 scaled pixels up and left of the page and grows by 10, so it
            // forms an even 5-pixel margin on every side.
            int thumbnailBorderSeparation = FormsUtil.ScaleUIHiRes(5);
            int thumbnailBorderSize = FormsUtil.ScaleUIHiRes(10);

            // Hi-light the thumbnail
            double hiLightOpacity = -1;
            // Selected plus hovered gives the strongest blend; -1 marks that no highlight is
            // drawn.
            if (SelectedPage && HoveredPage)
            {
                hiLightOpacity = THUMBNAIL_SELECTED_HOVER_OPACITY;
            }
            else if (SelectedPage)
            {
                hiLightOpacity = THUMBNAIL_SELECTED_OPACITY;
            }
            else if (HoveredPage)
            {
                hiLightOpacity = THUMBNAIL_HOVER_OPACITY;
            }

            IPDFBrush blendBrush = null;
            if (hiLightOpacity != -1)
            {
                blendBrush = g2.CreateBrush(ExtendedGraphics.CalculateColorBlend(BBTheme.Theme.UIBackgroundColor, BBTheme.Theme.ItemFocusedColor, hiLightOpacity).ToBBColor());
            }
            if (blendBrush != null)
            {
                BBRectangle hiLightRect = new BBRectangle(pageRect.Left - thumbnailBorderSeparation, pageRect.Top - thumbnailBorderSeparation,
                                                          pageRect.Width + thumbnailBorderSize, pageRect.Height + thumbnailBorderSize);
                g2.SmoothingMode = PDFSmoothingMode.AntiAlias;
                g2.FillRectangle(blendBrush, hiLightRect);
                g2.SmoothingMode = prevMode;
            }

            if (pDrawCursor)
            {
                int penSize = FormsUtil.ScaleUIHiRes(1);
                IPDFPen selectionBox = g2.CreatePen(BBTheme.Theme.RecessedUIColor.ToBBColor(), penSize);
                selectionBox.SetDashPattern(new float[] { 1, 1 }, 0, 0);
                // The dashed cursor frame uses the same margin as the highlight, shifted inward by
                // the pen width.
                BBRectangle hiLightRect = new BBRectangle(pageRect.Left - thumbnailBorderSeparation + penSize, pageRect.Top - thumbnailBorderSeparation + penSize,
                                                          pageRect.Width + thumbnailBorderSize, pageRect.Height + thumbnailBorderSize);
                g2.SmoothingMode = PDFSmoothingMode.AntiAlias;
                g2.DrawRectangle(selectionBox, hiLightRect);
                g2.SmoothingMode = prevMode;
                selectionBox.Dispose();
            }

            // Saves the graphics state and clips to the page rectangle so the page render stays
            // inside it; PopGS restores the previous clip.
            g2.PushGS(GSCloneEnum.Full);
            g2.IntersectClip(pageRect);


            var thumbnailRenderRequest = new Core.Application.Rendering.RenderServices.Thumbnails.ThumbnailRenderRequest();
            thumbnailRenderRequest.Page = Page;
            thumbnailRenderRequest.Graphics = g2;
            thumbnailRenderRequest.BaseScale = Redline.BaseScaleX;
            thumbnailRenderRequest.PageBoundsInSurface = pageRect;
            thumbnailRenderRequest.AnnotationDimInfo = annotationDimInfo;
            Core.Application.Rendering.RenderServices.Thumbnails.ThumbnailRenderResult renderResult = thumbnailService.ProcessRenderRequest(thumbnailRenderRequest);
            g2.PopGS();



            // With no document catalog, the method returns true straight away and draws neither
            // flags nor the border.
            if (Page.Document.DocCatalog == null)
                return true;

            BSIFlags flags = Page.Document.DocCatalog.Flags;

            // Flags are drawn only over a successfully rendered page.
            if (flags != null && renderResult.Success)
            {
                //fill in some stuff with the flag colors for this page
                foreach (var flagItem in flags)
                {
                    // Only the first flag that targets this page is drawn, because of the break
                    // below.
                    if (flagItem.TargetPage == Page)
                    {
                        var pth = g2.CreateGraphicsPath();

                        // Outline: from the right edge, a band runs 18 px left at top plus 6, goes
                        // out to a point 5 px further left and 5 down, comes back, and returns to
                        // the right edge at top plus 16, giving a 10-pixel-tall pennant that
                        // points left.
                        pth.AddLine(pageRect.Right - 1, pageRect.Top + FLAG_OFFSET, pageRect.Right - FLAG_WIDTH, pageRect.Top + FLAG_OFFSET);
                        pth.AddLine(pageRect.Right - FLAG_WIDTH, pageRect.Top + FLAG_OFFSET, pageRect.Right - FLAG_WIDTH - FLAG_HALF_HEIGHT, pageRect.Top + FLAG_OFFSET + FLAG_HALF_HEIGHT);
                        pth.AddLine(pageRect.Right - FLAG_WIDTH - FLAG_HALF_HEIGHT, pageRect.Top + FLAG_OFFSET + FLAG_HALF_HEIGHT, pageRect.Right - FLAG_WIDTH, pageRect.Top + FLAG_OFFSET + FLAG_HALF_HEIGHT + FLAG_HALF_HEIGHT);
                        pth.AddLine(pageRect.Right - FLAG_WIDTH, pageRect.Top + FLAG_OFFSET + FLAG_HALF_HEIGHT + FLAG_HALF_HEIGHT, pageRect.Right - 1, pageRect.Top + FLAG_OFFSET + FLAG_HALF_HEIGHT + FLAG_HALF_HEIGHT);
                        pth.CloseFigure();

                        // The alpha works out to 128, so the flag color is drawn at half opacity.
                        IPDFBrush flagBrush = g2.CreateBrush(BBColor.FromArgb((int)(2 * 128 / 2), flagItem.Color));
                        g2.FillPath(flagBrush, pth);
                        flagBrush.Dispose();
                        pth.Dispose();
                        break;
                    }
                }
            }

            // Only pages that are neither active nor selected get the gray border, since selected
            // pages already show the highlight.
            if (!_isActive && !SelectedPage)
            {
                g2.SmoothingMode = PDFSmoothingMode.AntiAlias;
                DrawPerfectRectangle(g2, g2.CreatePen(PDFColors.DarkGray), pageRect);
                g2.SmoothingMode = prevMode;
            }

            return renderResult.Success;
        }

        private void DrawPerfectRectangle(APDFGraphics pGraphics, IPDFPen pPen, BBRectangle pRectangle)
        {
            /* 
             * DrawRectangle adds an extra pixel to the right and bottom side of rectangle when drawn.
             * FrameRectangle does not suffer from this problem on WinForms, but out DrawRectangle does.
             * This is a Rectangle-specific fix.
             */

            pRectangle.X++; pRectangle.Y++;
            // After the shift, the top edge starts one pixel further left so the top-left corner
            // is covered.
            pGraphics.DrawLine(pPen, pRectangle.Left - 1, pRectangle.Top,
              pRectangle.Right, pRectangle.Top);
            pGraphics.DrawLine(pPen, pRectangle.Right, pRectangle.Top,
              pRectangle.Right, pRectangle.Bottom);
            pGraphics.DrawLine(pPen, pRectangle.Right, pRectangle.Bottom,
              pRectangle.Left, pRectangle.Bottom);
            pGraphics.DrawLine(pPen, pRectangle.Left, pRectangle.Bottom,
              pRectangle.Left, pRectangle.Top);
        }

        /// <summary>
        /// Maps the viewer's visible page area, given in page units, onto the thumbnail using
        /// _scale and the page origin. Example: a scale of 0.126 and a view of 306 by 396 give a
        /// rectangle about 38 by 49 from the page corner. The overlay is drawn only when the view
        /// differs from the whole page by position, or by more than one pixel in size.
        /// </summary>
        internal BBRectangle DrawDisplayRect(APDFGraphics g2, BBRectangleF pPDFPageViewRect)
        {
            if (_isActive)
            {
                BBRectangle pageRect = _pageRectangle;
                pageRect.Location = new BBPoint(pageRect.Location.X + _location.X, pageRect.Location.Y + _location.Y);
                BBRectangle pdfViewSnapshot = (new BBRectangleF(pPDFPageViewRect.X * _scale + pageRect.X,
                                pPDFPageViewRect.Y * _scale + pageRect.Y,
                                pPDFPageViewRect.Width * _scale,
                                pPDFPageViewRect.Height * _scale)).Truncate();

                if (pdfViewSnapshot.Location != pageRect.Location ||
                    Math.Abs(pdfViewSnapshot.Width - pageRect.Width) > 1 ||
                    Math.Abs(pdfViewSnapshot.Height - pageRect.Height) > 1)
                {
                    PDFSmoothingMode prevMode = g2.SmoothingMode;
                    g2.SmoothingMode = PDFSmoothingMode.AntiAlias;
                    IPDFGraphicsPath highlightPath = g2.CreateGraphicsPath();
                    highlightPath.AddRectangle(pageRect);
                    highlightPath.AddRectangle(pdfViewSnapshot);

                    g2.FillPath(g2.CreateBrush(PDFColors.BB_SELECT_LIGHT), highlightPath);
                    DrawPerfectRectangle(g2, g2.CreatePen(PDFColors.BB_BLUE10), pdfViewSnapshot);
                    g2.SmoothingMode = prevMode;
                }
                // The mapped rectangle is returned even when no overlay was drawn; inactive cells
                // return an empty rectangle.
                return pdfViewSnapshot;
            }
            else
            {
                return BBRectangle.Empty;
            }
        }

        /// <summary>
        /// Only toggles selection when asked; a false argument leaves the state unchanged.
        /// </summary>
        internal void Click(bool pToggleSelect)
        {
            if (pToggleSelect)
            {
                SelectedPage = !SelectedPage;
            }
        }

        /// <summary>
        /// Compares the point against the label rectangles without adding the cell location, so the
        /// point must be relative to the cell origin. It returns the full text only for an ellipsed
        /// label, stops at the first label hit, and returns null otherwise.
        /// </summary>
        internal string GetToolTip(BBPoint pMousePointInPageCoordinates)
        {
            string tipString = null;
            for (int i = 0; i < 2; i++)
            {
                var group = _drawOrder[i];
                if (_labelRects[group].Contains(pMousePointInPageCoordinates))
                {

                    if (_ellipsed[group])
                    {
                        tipString = _labelStrings[group];
                    }
                    break;
                }
            }

            return tipString;
        }
    }
}
