/*
 * Draws static XFA content, arcs and images, onto a PDF page through the APDFGraphics abstraction.
 * The base class holds shared drawing state with defaults and a placement rectangle taken from XFA
 * layout coordinates, and its Rebuild and Draw do nothing. Each subclass constructor calls
 * Rebuild. Rebuild first computes the rectangle with GetDrawRectangle and then runs Parse to copy
 * style and content from the XFA object, so Draw only paints precomputed state. The image
 * primitive loads its bitmap from a named document stream, a local file or inline bytes. It insets
 * the rectangle by margins and draws through a temporary flip-and-rotate transform.
 */
using System;
using System.Linq;
using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Core.XFA;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa.Forms.XFA.Primitives
{
    /// <summary>
    /// Represents an XFA drawing primitive object.
    /// </summary>
    public class PDFXFAPrimitive : IPDFXFAPrimitive
    {
        /// <summary>
        /// rect holds page coordinates that each subclass's Rebuild refreshes.
        /// </summary>
        protected Document doc;
        protected Page page;
        protected BBRectangleF rect;

        /// <summary>
        /// Public style state read by Draw; defaults are black stroke, transparent fill, zero
        /// thickness, solid dash, visible and square cap, and Parse only overwrites what the XFA
        /// object provides.
        /// </summary>
        public BBColor stroke;
        public BBColor fill;
        public float thickness;
        public float[] linePattern;
        public PDFDashStyle strokeStyle;
        public Presence presence;
        public PDFLineCap cap;

        internal PDFXFAPrimitive(Document pDoc, Page pPage)
        {
            doc = pDoc;
            page = pPage;
            stroke = BBColor.Black;
            fill = BBColor.Transparent;
            thickness = 0;
            linePattern = null;
            strokeStyle = PDFDashStyle.Solid;
            presence = Presence.visible;
            cap = PDFLineCap.Square;
        }

        /// <summary>
        /// The base returns null; each subclass returns the XFA object it was built from.
        /// </summary>
        public virtual IXFAContent XFAContent => null;

        public virtual Page Page => page;

        public virtual void Rebuild()
        {
            return;
        }

        /// <summary>
        /// The base draws nothing and returns true; both subclasses end with base.Draw, so they
        /// return true whenever they finish.
        /// </summary>
        public virtual bool Draw(APDFGraphics g, BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pPaintActiveBorder, bool pDim)
        {
            return true;

        }

        /// <summary>
        /// Converts top-down layout coordinates into bottom-up page space by measuring from the
        /// page bottom to the element's lower edge; for MediaHeight 792, Y 100 and H 50, y is 642.
        /// Margins are not subtracted here.
        /// </summary>
        private void GetCoordinatesWithoutMargins(IXFAContent xfaField, Page page, ref float x, ref float y, ref float width, ref float height)
        {
            x = xfaField.X;
            y = page.MediaHeight - xfaField.Y - xfaField.H;
            width = xfaField.W;
            height = xfaField.H;
        }

        /// <summary>
        /// Returns false when there is no caption, or for these split and placement pairs:
        /// SPLIT_NONE with leftTop, SPLIT_BOTTOM with top, and SPLIT_MIDDLE with top or leftTop.
        /// Every other combination, including any other split type, returns true.
        /// </summary>
        private bool isBuildCaption(IXFAFieldDraw xfaField)
        {
            if (xfaField.Caption == null)
            {
                return false;

            }

            switch (xfaField.SplitType)
            {
                case LayoutContentSplitType.SPLIT_NONE:
                    if (xfaField.Caption != null && xfaField.Caption.Placement == Placement.leftTop)
                    {
                        return false;
                    }
                    break;
                case LayoutContentSplitType.SPLIT_BOTTOM:
                    if (xfaField.Caption != null && xfaField.Caption.Placement == Placement.top)
                    {
                        return false;
                    }
                    break;
                case LayoutContentSplitType.SPLIT_MIDDLE:
                    if (xfaField.Caption != null)
                    {
                        if (xfaField.Caption.Placement == Placement.top || xfaField.Caption.Placement == Placement.leftTop)
                        {
                            return false;

                        }
                    }
                    break;
                default:
                    break;


            }

            return true;
        }

        protected BBRectangleF GetDrawRectangle(IXFAFieldDraw xfaDraw, Page page)
        {
            float x = 0, y = 0, width = 0, height = 0;

            GetCoordinatesWithoutMargins(xfaDraw, page, ref x, ref y, ref width, ref height);

            return new BBRectangleF(x, y, width, height);

        }

    }

    public class PDFXFAPrimitiveArc : PDFXFAPrimitive
    {
        private Hand hand;
        private bool circular;
        private float startAngle, sweepAngle;
        private IXFAArc _xfaArcInfo;

        /// <summary>
        /// These defaults describe a full non-circular ellipse; Rebuild at the end overwrites them
        /// from the XFA arc.
        /// </summary>
        internal PDFXFAPrimitiveArc(Document pDoc, Page pPage, IXFAArc pXfaInfo) : base(pDoc, pPage)
        {
            circular = false;
            hand = Hand.even;
            startAngle = 0f;
            sweepAngle = 360f;
            _xfaArcInfo = pXfaInfo;
            Rebuild();
        }

        public override IXFAContent XFAContent => _xfaArcInfo;

        public override void Rebuild()
        {
            rect = GetDrawRectangle(_xfaArcInfo, page);
            Parse();
        }

        private void Parse()
        {
            circular = _xfaArcInfo.IsCircular;
            hand = _xfaArcInfo.Hand;
            startAngle = _xfaArcInfo.StartAngle;
            sweepAngle = _xfaArcInfo.SweepAngle;

            // Only an exact ±359 sweep is widened to a full 360; a sweep of -359 also becomes
            // +360, while 358.5 is left as is.
            if (Math.Abs(sweepAngle) == 359)
            {
                sweepAngle = 360;
            }

            // Build Fill
            if (_xfaArcInfo.Fill != null && _xfaArcInfo.Presence == Presence.visible)
            {
                // Fill is taken only for a visible arc with exactly three color components;
                // otherwise the previous fill, transparent on the first parse, stays.
                if (_xfaArcInfo.Fill.Count == 3)
                {
                    fill = BBColor.FromArgb(_xfaArcInfo.Fill[0], _xfaArcInfo.Fill[1], _xfaArcInfo.Fill[2]);
                }
            }

            // Build Stroke/Edge Outline
            if (_xfaArcInfo.Edge != null)
            {
                var edge = _xfaArcInfo.Edge;

                // Build Cap
                switch (edge.Cap)
                {
                    case Cap.square:
                        this.cap = PDFLineCap.Square;
                        break;
                    case Cap.butt:
                        this.cap = PDFLineCap.Butt;
                        break;
                    case Cap.round:
                        this.cap = PDFLineCap.Round;
                        break;

                }

                // Build presence
                presence = edge.Presence;


                // The lowered, raised, etched and embossed styles, and any unlisted stroke, are
                // drawn as plain solid lines.
                switch (edge.Stroke)
                {
                    case Stroke.solid:
                        this.strokeStyle = PDFDashStyle.Solid;
                        break;
                    case Stroke.dashDot:
                        this.strokeStyle = PDFDashStyle.GDI_DashDot;
                        break;
                    case Stroke.dashDotDot:
                        this.strokeStyle = PDFDashStyle.GDI_DashDotDot;
                        break;
                    case Stroke.dashed:
                        this.strokeStyle = PDFDashStyle.GDI_Dash;
                        break;
                    case Stroke.dotted:
                        this.strokeStyle = PDFDashStyle.GDI_Dot;
                        break;
                    case Stroke.lowered:  // "same appearance as soild"
                        this.strokeStyle = PDFDashStyle.Solid;
                        break;
                    case Stroke.raised: // "same appearance as soild"
                        this.strokeStyle = PDFDashStyle.Solid;
                        break;
                    case Stroke.etched: // "same appearance as soild"
                        this.strokeStyle = PDFDashStyle.Solid;
                        break;
                    case Stroke.embossed: // "same appearance as soild"
                        this.strokeStyle = PDFDashStyle.Solid;
                        break;
                    default:
                        this.strokeStyle = PDFDashStyle.Solid;
                        break;

                }

                thickness = edge.ThicknessPts;

                // Without exactly three color components the stroke resets to black; without an
                // Edge at all, stroke, thickness, dash and cap keep their earlier values.
                if (edge.Color != null && edge.Color.Count == 3)
                {
                    stroke = BBColor.FromArgb(edge.Color[0], edge.Color[1], edge.Color[2]);
                }
                else
                {
                    stroke = BBColor.Black;
                }

            }
        }

        public override bool Draw(APDFGraphics g, BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pPaintActiveBorder, bool pDim)
        {
            // Draw paints from rect and the parsed fields; pRectangle, pScale and the other
            // parameters only reach base.Draw.
            IPDFPen pen = g.CreatePen(this.stroke, this.thickness);

            pen.SetDashPattern(this.strokeStyle);
            IPDFBrush brush = g.CreateBrush(this.fill);

            BBRectangleF arcRect = this.rect;

            // A circular arc trims its longer side to match the shorter one and centers the
            // result; a 100x60 rect gives delta 40, width 60 and X shifted by 20.
            if (this.circular && rect.Height != rect.Width)
            {
                float delta;
                if (rect.Height > rect.Width)
                {
                    delta = rect.Height - rect.Width;
                    arcRect.Height -= delta;
                    arcRect.Y += delta / 2;
                }
                else
                {
                    delta = rect.Width - rect.Height;
                    arcRect.Width -= delta;
                    arcRect.X += delta / 2;
                }
            }


            // The arc is filled first and then outlined with the same bounds, so the stroke is
            // painted over the fill.
            var graphicsPath = g.CreateGraphicsPath();
            graphicsPath.AddArc(arcRect, startAngle, sweepAngle);
            g.FillPath(brush, graphicsPath);

            // draw the arc
            g.DrawArc(pen, arcRect, startAngle, sweepAngle); // draw

            return base.Draw(g, pRectangle, pRotation, pScale, pBaseScale, pPaintActiveBorder, pDim);
        }
    }

    public class PDFXFAPrimitiveImage : PDFXFAPrimitive
    {
        private IXFAImageEditDraw _xfaImageInfo;
        /// <summary>
        /// Null when nothing could be loaded; Draw then skips the image but still paints the
        /// border.
        /// </summary>
        internal PDFBitmap _pdfBitmap;
        /// <summary>
        /// Draw asks this cache for a renderable version of _pdfBitmap for the current graphics
        /// factory instead of converting it directly.
        /// </summary>
        private RenderableBitmapCache _renderableBitmapCache = new RenderableBitmapCache();

        private Aspect aspect;
        private string contentType;

        private PDFXFAPrimitiveRectangle _border;

        private float _topMargin;
        private float _bottomMargin;
        private float _rightMargin;
        private float _leftMargin;

        /// <summary>
        /// Only recomputed when a bitmap loads, so it is meaningful only while _pdfBitmap is
        /// non-null.
        /// </summary>
        private BBRectangleF imageRect;
        private int _rotation;

        internal PDFXFAPrimitiveImage(Document pDoc, Page pPage, IXFAImageEditDraw pXfaInfo) : base(pDoc, pPage)
        {
            _xfaImageInfo = pXfaInfo;
            contentType = null;
            _pdfBitmap = null;

            _topMargin = 0f;
            _bottomMargin = 0f;
            _rightMargin = 0f;
            _leftMargin = 0f;

            Rebuild();
        }

        public override IXFAContent XFAContent => _xfaImageInfo;

        public override void Rebuild()
        {
            rect = GetDrawRectangle(_xfaImageInfo, page);
            Parse();
        }

        private void Parse()
        {
            aspect = _xfaImageInfo.ImageAspect;

            if (_xfaImageInfo.ContentType != null)
            {
                contentType = _xfaImageInfo.ContentType;
            }

            this._rotation = _xfaImageInfo.Rotation;

            // _rotation is assigned before SetBorder because the border swaps its sides for 90 and
            // 270 degrees. The border uses the full rect without margins, and without a Border
            // element any earlier _border is kept.
            if (_xfaImageInfo.Border != null)
            {
                SetBorder();
            }

            _topMargin = _xfaImageInfo.MarginTopPts;
            _bottomMargin = _xfaImageInfo.MarginBottomPts;
            _rightMargin = _xfaImageInfo.MarginRightPts;
            _leftMargin = _xfaImageInfo.MarginLeftPts;

            // Source order: an HRef is looked up in the XFAImages name dictionary by its original
            // string and, if no stream is found, resolved as a file beside the document. Without
            // an HRef, non-empty inline ImageData is used; otherwise there is no bitmap.
            if (_xfaImageInfo.HRef != null)
            {
                var uri = _xfaImageInfo.HRef;

                var stream = doc.DocCatalog.NameDictionaryLookup("XFAImages", uri.OriginalString) as PDFStream;

                try
                {
                    if (stream != null)
                    {
                        // The decompressed bytes are decoded with System.Drawing.Bitmap and
                        // converted to a PDFBitmap while the GDI wrapper is still alive; the using
                        // blocks then dispose both.
                        using (var data = stream.DeCompress(doc))
                        {
                            if (data != null)
                            {
                                using (var bitmap = new PDFBitmapGDI(new System.Drawing.Bitmap(data)))
                                {
                                    _pdfBitmap = bitmap.GetPDFBitmap();
                                }
                            }
                            else
                            {
                                _pdfBitmap = null;
                            }
                        }
                    }
                    else
                    {
                        // A null result, from a non-file absolute URI or a path outside the
                        // document folder, logs the file as unopenable and leaves no bitmap.
                        string localFileName = ResolveImageFileName(System.IO.Path.GetDirectoryName(doc.FileName), uri);

                        if (localFileName == null)
                        {
                            _pdfBitmap = null;
                            PDFUtil.Report.Debug(Properties.Resources.ErrStrCouldNotOpenFile + " : " + uri.OriginalString);
                        }
                        else
                        {
                            using (var bleed = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateFileSourceFactory().Create(localFileName, false).OpenFile(Mirilix.Core.Utilities.IO.BBFileMode.Open))
                            {
                                if (bleed != null)
                                {
                                    using (var bitmap = new PDFBitmapGDI(new System.Drawing.Bitmap(bleed)))
                                    {
                                        _pdfBitmap = bitmap.GetPDFBitmap();
                                    }
                                }
                                else
                                {
                                    _pdfBitmap = null;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    PDFUtil.Report.Debug(Properties.Resources.ErrStrCouldNotOpenFile + " : " + uri.OriginalString);
                }
            }
            else if (_xfaImageInfo.ImageData != null && _xfaImageInfo.ImageData.Count() > 0)
            {
                var stream = new System.IO.MemoryStream(_xfaImageInfo.ImageData);

                try
                {
                    using (var bitmap = new PDFBitmapGDI(new System.Drawing.Bitmap(stream)))
                    {
                        _pdfBitmap = bitmap.GetPDFBitmap();
                    }
                }
                catch (Exception e)
                {
                    // Undecodable inline bytes are logged with the exception message and leave no
                    // bitmap.
                    PDFUtil.Report.Debug("PDFXFAPrimitiveImage: XFA image data is malformed or empty.", e.Message);
                    _pdfBitmap = null;
                }

            }
            else
            {
                _pdfBitmap = null;
            }


            // adjust image rect for margins

            if (_pdfBitmap != null)
            {
                // Get image starting point
                float x = rect.X + _leftMargin;
                float y = rect.Y + _topMargin;

                // Get image width and height
                float w = rect.Width - _leftMargin - _rightMargin;
                float d = rect.Height - _topMargin - _bottomMargin;

                // The image rectangle is rect inset by the four margins; rect (10, 20, 100, 50)
                // with left 5, right 5, top 2 and bottom 3 gives (15, 22, 90, 45).
                imageRect = new BBRectangleF(x, y, w, d);
            }
        }

        /// <summary>
        /// Returns null for absolute URIs that are not file URIs. Relative URIs are combined with
        /// the full base directory, or with the current directory when the base is empty. Absolute
        /// file URIs use their LocalPath. The normalized result is returned only if it lies under
        /// that root, so "../x.png" gives null. Path errors thrown here propagate to the caller's
        /// catch.
        /// </summary>
        private static string ResolveImageFileName(string baseDirectory, Uri uri)
        {
            if (uri.IsAbsoluteUri && !uri.IsFile)
            {
                return null;
            }

            string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
            string candidate = uri.IsAbsoluteUri ? uri.LocalPath : System.IO.Path.Combine(root, uri.OriginalString);
            string fullPath = System.IO.Path.GetFullPath(candidate);

            string separator = System.IO.Path.DirectorySeparatorChar.ToString();
            // Appending the separator keeps a root of C:\docs from matching C:\docs2\a.png; the
            // comparison ignores case.
            string prefix = root.EndsWith(separator) ? root : root + separator;

            return fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
        }

        /// <summary>
        /// For 90 and 270 degrees the border swaps width and height around the center; rect (0, 0,
        /// 100, 40) has center (50, 20) and yields (30, -30, 40, 100).
        /// </summary>
        private void SetBorder()
        {
            BBRectangleF r;

            if (_rotation == 90 || _rotation == 270)
            {
                var point = GraphicUtil.FindCenter(rect);

                r = new BBRectangleF(point.X - rect.Height / 2, point.Y - rect.Width / 2, rect.Height, rect.Width);
            }
            else
            {
                r = rect;
            }

            _border = new PDFXFAPrimitiveRectangle(doc, page, r, _xfaImageInfo.Border);
        }

        public override bool Draw(APDFGraphics g, BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pPaintActiveBorder, bool pDim)
        {
            // Draw the border if it is visible
            if (_border != null && _border.presence == Presence.visible)
            {
                // The border is painted first, so the image lands on top of it.
                _border.Draw(g, pRectangle, pRotation, pScale, pBaseScale, pPaintActiveBorder, pDim);
            }

            var pdfGraphicsBitmap = _renderableBitmapCache.GetRenderable(g.PDFGraphicsFactory, _pdfBitmap);

            if (pdfGraphicsBitmap != null)
            {
                // The caller's transform is saved here and restored right after the image is
                // drawn, so the flip and rotation affect only this image.
                var origTransform = g.Transform;

                var center = GraphicUtil.FindCenter(rect);

                var scale = BBMatrix.Identity;
                // Mirrors vertically about the rectangle's horizontal center line (y' = 2·center.Y
                // − y), leaving the center point fixed.
                var flip = new BBMatrix(1f, 0f, 0f, -1f, 0f, 2f * center.Y);
                // Page rotation and image rotation are added and wrapped into 0–359; page 270 plus
                // image 180 gives 450, which becomes 90.
                var rotate = (page.Rotate + _rotation + 360) % 360;

                // Rotation is about the rectangle's center, and the flip is prepended before the
                // combined matrix is multiplied into the graphics transform.
                scale.RotateAt(rotate, center);
                scale.MultiplyPrepend(flip);
                g.MultiplyTransform(scale);

                // Find the appropriate width and height to scale the image to 
                // based on the specified aspect type
                float scaledW = 0;
                float scaledD = 0;
                // dw and dd are the gaps between target and bitmap size, so 1 + dw / width equals
                // imageRect.Width / width; for a width of 200 and a target of 150 that is 0.75.
                float dw = imageRect.Width - pdfGraphicsBitmap.Width;
                float dd = imageRect.Height - pdfGraphicsBitmap.Height;
                float dScale = 1f;

                // Actual keeps the bitmap's own size, which may overflow or underfill imageRect.
                if (_xfaImageInfo.ImageAspect == Aspect.actual)
                {
                    // Just bring the image to its actual size
                    scaledW = pdfGraphicsBitmap.Width;
                    scaledD = pdfGraphicsBitmap.Height;

                }
                else if (_xfaImageInfo.ImageAspect == Aspect.fit)
                {
                    // Stretch/shrink the image to get one side to match the given dimension and the other to fit inside it
                    if (dd / pdfGraphicsBitmap.Height < dw / pdfGraphicsBitmap.Width)
                    {
                        // fit picks the side with the smaller scale factor and scales both
                        // sides by the same factor. For example, a 200x100 bitmap in a 150x90 rect
                        // gives dw=-50 and scale 0.75, so it draws at 150x75. Math.Abs below makes
                        // a negative factor draw at a positive size.
                        dScale = dScale + dd / pdfGraphicsBitmap.Height;
                    }
                    else
                    {
                        dScale = dScale + dw / pdfGraphicsBitmap.Width;
                    }

                    scaledW = pdfGraphicsBitmap.Width * Math.Abs(dScale);
                    scaledD = pdfGraphicsBitmap.Height * Math.Abs(dScale);
                }
                else if (_xfaImageInfo.ImageAspect == Aspect.width)
                {
                    // Width and height aspects scale both sides by the one ratio, so the other
                    // side may exceed imageRect.
                    dScale = dScale + dw / pdfGraphicsBitmap.Width;
                    scaledW = pdfGraphicsBitmap.Width * Math.Abs(dScale);
                    scaledD = pdfGraphicsBitmap.Height * Math.Abs(dScale);
                }
                else if (_xfaImageInfo.ImageAspect == Aspect.height)
                {
                    dScale = dScale + dd / pdfGraphicsBitmap.Height;
                    scaledW = pdfGraphicsBitmap.Width * Math.Abs(dScale);
                    scaledD = pdfGraphicsBitmap.Height * Math.Abs(dScale);
                }
                else
                {
                    // Any other aspect value stretches the image to fill imageRect exactly,
                    // ignoring its proportions.
                    scaledW = imageRect.Width;
                    scaledD = imageRect.Height;
                }

                // Every mode anchors the image at imageRect's X and Y corner and changes only its
                // size; the destination is pixel-snapped by rounding.
                g.DrawImage(pdfGraphicsBitmap, new BBRectangleF(imageRect.X, imageRect.Y, scaledW, scaledD), null, CancellationToken.None, PixelSnapMode.Round);
                g.Transform = origTransform;
            }

            return base.Draw(g, pRectangle, pRotation, pScale, pBaseScale, pPaintActiveBorder, pDim);
        }
    }




}
