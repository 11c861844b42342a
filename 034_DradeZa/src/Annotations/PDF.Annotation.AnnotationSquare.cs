/*
 * Represents a rectangular PDF annotation: it reads its dictionary, reshapes its rectangle from
 * control points or group moves, builds its appearance stream and /RD entry, builds hit testers,
 * and draws either a small preview icon or a direct rendering when no appearance stream is used.
 * Each geometry edit follows the same order: Edit, then a new m_rRectangle, then Rebuild.
 * RebuildData prepares the hatch pattern resource, packs the drawing properties into
 * RectBaseAppearanceOptions and hands them to InitializeMainForm, which writes the drawing
 * operators and bounding box into the group form object. It then writes the subtype, /RD and batch
 * query entries before calling the base rebuild. GetNoApStreamRenderer returns a renderer that
 * copies the drawing properties when it is created, so later edits to the annotation do not reach
 * it.
 */
using System;
using System.Collections.Generic;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using DradeZa.Util;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;


namespace DradeZa.Annotations
{
    /// <summary>
    /// Summary description for AnnotationSquare.
    /// </summary>
    public class AnnotationSquare : AnnotationRectBase
    {
        #region properties
        /// <summary>
        /// class name for create instance
        /// </summary>
        public new const string NAME = "DradeZa.Annotations.AnnotationSquare";

        /// <summary>
        /// <para>
        /// Type of a PDF plugin annotation. 
        /// </para>
        /// <para>
        /// Returns the type of annotation that this annotation object represents.
        /// </para>
        /// </summary>
        public override AnnotationTypeEnu TYPE
        {
            get
            {
                // Fixed for this class; it does not depend on anything in the dictionary.
                return AnnotationTypeEnu.Square;
            }
        }

        /// <summary>
        /// Batch Query (if any) that was originally used for creating this measurement.
        /// </summary>
        private const string KEY_BSIBATCHQUERY = "BSIBatchQuery";
        /// <summary>
        /// Filled by ParseData from the BSIBatchQuery dictionary entry and written back or removed
        /// by RebuildData, so a null value removes the entry on the next rebuild.
        /// </summary>
        public String BatchQuery
        {
            get;
            set;
        }
        #endregion

        #region constructor
        /// <summary>
        /// Constructor for creating this object from the document (reads the elements of the dictionary)
        /// </summary>
        /// <param name="pParent"></param>
        /// <param name="pDict"></param>
        internal AnnotationSquare(Page pParent, PDFDictionary pDict) : base(pParent, pDict)
        {

        }
        ///<summary>
        /// Constructor for creating object with the creation user interface
        ///</summary>
        ///<param name="pParent">Parent page</param>
        ///<returns></returns>
        internal AnnotationSquare(Page pParent) : base(pParent)
        {
            // Only annotations created through the user interface get this 1-point default; the
            // dictionary constructor keeps whatever the base class parsed.
            m_fBorderWidth = 1F;
        }


        #endregion

        #region methods

        /// <summary>
        /// Virtual so subclasses can turn the flag off; this class always reports true.
        /// </summary>
        public virtual bool SupportsMidPointControlPointMoveAnalyticsLogging
        {
            get { return true; }
        }

        /// <summary>
        /// Maps both rectangle corners from the group box into the scaled and offset box, keeping
        /// each corner's position relative to the group origin. For example, group X = 100,
        /// rectangle X = 120, scale 2 and offset 10 give (120 - 100) * 2 + 10 + 100 = 150.
        /// </summary>
        public override void MoveToBoundingBox(BBRectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX,
            float pScaleY, bool pScaleProperties = false)
        {
            // Edit is called before the rectangle changes, and Rebuild after it, so the appearance
            // stream is regenerated from the new geometry.
            this.Edit();
            BBPointF leftTop = new BBPointF((this.m_rRectangle.X - pGroupBox.X) * pScaleX + pOffsetX + pGroupBox.X,
                (this.m_rRectangle.Y - pGroupBox.Y) * pScaleY + pOffsetY + pGroupBox.Y);
            BBPointF rightBottom = new BBPointF(((this.m_rRectangle.X + this.m_rRectangle.Width) - pGroupBox.X) * pScaleX + pOffsetX + pGroupBox.X,
                ((this.m_rRectangle.Y + this.m_rRectangle.Height) - pGroupBox.Y) * pScaleY + pOffsetY + pGroupBox.Y);
            // Rebuilding from the two mapped corners keeps the rectangle valid even if a negative
            // scale swaps the corners, as long as GetRectangle orders them.
            this.m_rRectangle = PDFRectangle.GetRectangle(leftTop, rightBottom);
            // The smaller of the two scales is used for properties such as border width, so
            // non-uniform scaling never enlarges them more than the tighter axis.
            if (pScaleProperties)
            {
                ApplyScaleFactor(Math.Min(pScaleX, pScaleY));
            }
            this.Rebuild();
        }

        /// <summary>
        /// Group scale handles use the base behaviour; every other handle recomputes the rectangle
        /// directly from the dragged point.
        /// </summary>
        public override void MoveControlPoint(ControlPoint pControlPoint, BBPointF pPoint)
        {
            if (pControlPoint.Group && pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
            {
                base.MoveControlPoint(pControlPoint, pPoint);
            }
            else
            {
                this.Edit();
                this.m_rRectangle = this.CalculateNewRectangle(pControlPoint, pPoint);
                this.Rebuild();
            }
        }

        /// <summary>
        /// Gets the hit tester object for this annotation. Returned object is dependent on Type of the annotation, its property values etc.
        /// </summary>
        /// <param name="pDocRotation">Document Rotation using which the hit tester object has to be created.</param>
        /// <param name="pScale">Uniform Scale factor using which the hit tester object has to be created. View box has (x-s, y-s) (x+s, y-s) (x+s, y+s) (x-s, y+s) points as it's rectangle, where s is the value computed from uniform scale factor.</param>
        /// <param name="pBaseScale">Uniform base scale factor using which the hit tester object has to be created. View box has (x-s, y-s) (x+s, y-s) (x+s, y+s) (x-s, y+s) points as it's rectangle, where s is the value computed from uniform scale factor.</param>
        /// <returns>Returns with hit tester object.</returns>
        public override IHitTester GetHitTester(int pDocRotation, float pScale, float pBaseScale)
        {
            // The hit area starts as the four corners of the rectangle and is then moved through
            // the AA matrix so it matches where the annotation is drawn.
            var rectPoints = PDFRectangle.RectangleFToPointFArray(this.m_rRectangle);
                
            // Add AAmatrix to all points
            ThroughTheAAMatrix(rectPoints);

            IHitTester ht = null;

            // A hatch pattern counts as a fill even when the interior colour is transparent.
            bool fill = !IsColorTransparent(this.InteriorColor) || this.HasHatchPattern;
            // Border lines are hit-tested when the shape has no fill, or when a line style changes
            // the border's reach. A plain filled rectangle relies only on the polygon test.
            if (!fill || m_oLineStyleData != null)
            {
                // Offset line if LineStyle is being used
                float startInsetOffset = m_fBorderWidth / 2;
                float endInsetOffset = m_fBorderWidth / 2;
                if (m_oLineStyleData != null)
                {
                    // A line style replaces the default half-border-width insets with its own
                    // start and end offsets. For example, a border width of 4 gives default insets
                    // of 2 and 2.
                    m_oLineStyleData.GetBorderOffsets(false, m_fBorderWidth, out startInsetOffset, out endInsetOffset);
                }

                var pc = rectPoints.Length;
                // Wrapping the index with modulo pairs the last corner with the first, so the four
                // edges form a closed outline.
                for (int i = 0; i < rectPoints.Length; i++)
                {
                    var x = rectPoints[i % pc];
                    var y = rectPoints[(i + 1) % pc];

                    if (ht == null)
                    {
                        ht = WinHitTestFactory.CreateEmpty();
                    }
                    // Each edge is merged into the same tester with its insets and the view scale,
                    // so clicks near the drawn border count as hits.
                    ht.UnionLine(x, y, startInsetOffset, endInsetOffset, pScale);
                }
            }

            // A fill adds the whole polygon. It either starts the tester or is merged with the
            // edge lines already added.
            if (fill)
            {
                if (ht == null)
                {
                    ht = WinHitTestFactory.CreatePointsHitTester(rectPoints);
                }
                else
                {
                    ht.UnionPointArray(rectPoints);
                }
            }

            // Cloudy borders add ellipses along the outline, sized by the border effect intensity,
            // so hits on the cloud bumps outside the rectangle also count.
            if (this.IsCloudy && this.m_fBorderEffectIntensity > 0)
            {
                float pEllipseSize;
                BBPointF[] cloudyPoints = GetCloudyPoints(rectPoints, this.m_fBorderEffectIntensity, this.m_bBorderEffectInverted, out pEllipseSize, false);
                ht.UnionEllipses(cloudyPoints, pEllipseSize);
            }

            return ht;
        }

        /// <summary>
        /// <para>
        /// Set current RectAnnot subject
        /// </para>
        /// </summary>
        public override void SetSubject()
        {
            // The localized subject is kept in the field and also written, encoded as a PDF text
            // string, into the dictionary under the subject key.
            m_sSubject = Resources.MsgSubjectRectangle;
            m_oDict[KEY_SUBJ] = new PDFTextString(m_sSubject).Encode();
        }

        /// <summary>
        /// <para>
        /// Create new annotation object with the default properties set / NOT recommened to use when reading annotation from file
        /// </para>
        /// <para>
        /// (AA,DA,D,AS,OC / key are taken by IMA)
        /// </para>
        /// </summary>
        protected override void CreateDefault()
        {
            base.CreateDefault();
            // This runs after the base defaults, so the subtype entry set here is the one that
            // stays.
            m_oDict[KEY_SUBTYPE] = new PDFName(AnnotationSquare.LE_SQUARE, false);
        }

        /// <summary>
        /// <para>
        /// Drawing annotation property in the pRect rectangle area
        /// </para>
        /// </summary>
        /// <param name="pPDFGraphics">Rendering object form PDF library, getting from the drawing engine</param>
        /// <param name="pRect">Drawing rectangle in which should be created the annotation's icon</param>
        public override void DrawProperties(APDFGraphics pPDFGraphics, BBRectangle pRect)
        {
            // Draws a small sample of the current style, centred horizontally in pRect, for
            // property display rather than for the page.
            if (IsCloudy)
            {
                BBRectangle size;
                int size_cloudy;
                // An inverted cloud gets a square twice the row height, shifted up by 7. A normal
                // cloud gets two thirds of the height, shifted down by 2. For example, a height of
                // 30 gives 60 or 20.
                if (m_bBorderEffectInverted)
                {
                    size_cloudy = (int)(pRect.Height * 2f);
                    size = new BBRectangle(pRect.X + (pRect.Width - size_cloudy) / 2, pRect.Y - 7, size_cloudy, size_cloudy);
                }
                else
                {
                    size_cloudy = (int)(pRect.Height / 1.5f);
                    size = new BBRectangle(pRect.X + (pRect.Width - size_cloudy) / 2, pRect.Y + 2, size_cloudy, size_cloudy);
                }

                // Filling is requested only when the interior colour is not transparent; the hatch
                // pattern is not shown in this preview.
                Annotation.BuildCloud(pPDFGraphics, size, m_fBorderWidth, 2f, this.m_bBorderEffectInverted, this.Color, this.InteriorColor, false, !Annotation.IsColorTransparent(this.InteriorColor));
            }
            else
            {
                // The plain sample is a square with sides equal to the row height, centred
                // horizontally in pRect.
                BBRectangle size = new BBRectangle(pRect.X + (pRect.Width - pRect.Height) / 2, pRect.Y - 1, pRect.Height, pRect.Height);

                if (!IsColorTransparent(this.InteriorColor))
                {
                    using (IPDFBrush brush = pPDFGraphics.CreateBrush(this.InteriorColor))
                    {
                        pPDFGraphics.FillRectangle(brush, size);
                    }
                }

                // A zero border width skips the outline completely, so a transparent interior with
                // no border draws nothing.
                if (m_fBorderWidth != 0)
                {
                    IPDFPen pen = pPDFGraphics.CreatePen(this.Color, m_fBorderWidth);
                    if (m_eBorderStyle == BorderStyleEnu.Dashed)
                    {
                        // The dash pattern is applied only for the Dashed style; other styles are
                        // drawn solid.
                        pen.SetDashPattern(this.m_fBorderPattern, 0);
                    }
                    pPDFGraphics.DrawRectangle(pen, size);
                    pen.Dispose();
                }
            }
        }
        /// <summary>
        /// <para>
        /// Parse only that specific object
        /// </para>
        /// </summary>
        /// <param name="pBuildStreams">If true then the annotation will create a render stream</param>
        /// <param name="pApplyUserUnitScale">If true then the annotation will alter properties based on the page's user unit. (RectDif is divided by user unit.)</param>
        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            // Base parsing runs first so the document and dictionary are ready before the extra
            // entry is read.
            base.ParseData(pBuildStreams, pApplyUserUnitScale);

            // The entry is resolved through the cross-reference table. A missing entry, or one
            // that is not a string, leaves BatchQuery null.
            PDFString str = this.m_oDoc.GetXRefItem(m_oDict[KEY_BSIBATCHQUERY]) as PDFString;
            BatchQuery = (str != null) ? str.Value : null;
        }

        /// <summary>
        /// Writes the operators for the main form's content and sets its bounding box. The whole
        /// result goes into gfo.MainPCB and gfo.BBox.
        /// </summary>
        internal static void InitializeMainForm(GroupFormObject gfo, RectBaseAppearanceOptions options)
        {
            FormObject mainform = gfo.Main;
            var pcb = new PDFContentBuilder();

            // Any opacity below 1 writes both alpha values into the extended graphics state and
            // selects it. When both are fully opaque, a leftover state entry is cleared instead.
            if (options.Opacity != 1f || options.OpacityFill != 1f)
            {
                var egs = GetExtendedGraphicsState(mainform);
                egs.AlphaFill = options.OpacityFill;
                egs.AlphaStroke = options.Opacity;
                pcb.SetGraphicsState(EXTENDED_GRAPHICS_STATE_NAME);
            }
            else if (mainform.GetResource(RES_KEY_EXTGSTATE, EXTENDED_GRAPHICS_STATE_NAME) is PDFDictionary)
            {
                // Clearing the resource pointer stops an older translucent state from still
                // applying after the opacity goes back to 1.
                mainform.SetResourcePtr(RES_KEY_EXTGSTATE, EXTENDED_GRAPHICS_STATE_NAME, null);
            }

            pcb.SetStrokeRGB(options.Color);
            pcb.SetLineWidth(options.BorderWidth);
            if (options.BorderStyle == BorderStyleEnu.Dashed)
            {
                pcb.SetDashPattern(options.BorderPattern, 0.0f);
            }

            bool hasFill = false;
            // A hatch pattern takes priority over the interior colour, because the fill uses the
            // pattern colour space with the pattern resource name as its colour.
            if (options.HatchPatternResourceKey != null)
            {
                pcb.SetFillColorSpace(PDFContentBuilder.ColorSpaceEnu.Pattern);
                pcb.SetFillColor(options.HatchPatternResourceKey);
                hasFill = true;
            }
            else if (!IsColorTransparent(options.InteriorColor))
            {
                pcb.SetFillRGB(options.InteriorColor);
                hasFill = true;
            }

            // Whether the border is cloudy depends on both the effect type and its intensity, so a
            // cloudy effect with no intensity is drawn as a plain rectangle.
            bool isCloudy = GetIsCloudy(options.BorderEffect, options.BorderEffectIntensity);
            BBRectangleF bbox = BBRectangleF.Empty;
            if (isCloudy)
            {
                // The cloud path is built directly into the content builder and handles its own
                // fill and stroke.
                BuildCloud(pcb, options.Rectangle, options.BorderWidth, options.BorderEffectIntensity, options.IsBorderEffectInverted, options.InteriorColor, false, hasFill);
            }
            else
            {
                BBRectangleF rectf = options.Rectangle;
                // Shrinking by half the border width keeps the centred stroke inside the
                // rectangle. For example, 0,0,100,50 with a border width of 4 becomes 2,2,96,46.
                rectf.Inflate(-options.BorderWidth / 2, -options.BorderWidth / 2);

                if (options.LineStyleData != null)
                {
                    // With a line style, the fill is painted first as its own rectangle, and the
                    // line style then renders the outline on top.
                    if (hasFill)
                    {
                        pcb.Rectangle(rectf);
                        pcb.Fill();
                    }

                    // The corners are listed in order around the rectangle so the line style can
                    // treat them as a closed polygon.
                    var ppitems = new List<PolyPointItem>()
                    {
                        new PolyPointItem(rectf.X, rectf.Y),
                        new PolyPointItem(rectf.X + rectf.Width, rectf.Y),
                        new PolyPointItem(rectf.X + rectf.Width, rectf.Y + rectf.Height),
                        new PolyPointItem(rectf.X, rectf.Y + rectf.Height),
                    };
                    // The line style renders into the same content builder and may add resources
                    // to the main form, so it gets the page rotation, colour, width and both
                    // opacities.
                    options.LineStyleData.Render(options.PageRotation, mainform, pcb, ppitems, true, options.Color,
                        options.BorderWidth, options.Opacity, options.OpacityFill);
                }
                else
                {
                    pcb.Rectangle(rectf);

                    // A zero border width only fills. A non-zero width strokes, together with the
                    // fill in one operator when there is one.
                    if (options.BorderWidth == 0)
                    {
                        if (hasFill)
                        {
                            pcb.Fill();
                        }
                    }
                    else
                    {
                        if (hasFill)
                        {
                            pcb.FillStroke();
                        }
                        else
                        {
                            pcb.Stroke();
                        }
                    }
                }
            }

            // Cloud and line style output can reach past the rectangle, so their bounding box is
            // measured from the operators written, allowing for the border width.
            if (isCloudy || options.LineStyleData != null)
            {
                bbox = pcb.GetBoundingBox(options.BorderWidth);
            }
            else
            {
                // The plain case grows the original rectangle by half the border width. For
                // example, 0,0,100,50 with a border width of 4 gives -2,-2,104,54.
                bbox = options.Rectangle;
                float borderExtra = (options.BorderWidth / 2);
                bbox.Inflate(borderExtra, borderExtra);
            }

            gfo.MainPCB = pcb;
            gfo.BBox = bbox;
        }

        protected override void RebuildData()
        {
            // A blend mode other than Normal is passed on when the group form objects are fetched,
            // requesting the extra form used for blending.
            bool needsNApStream = this.m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;
            var gffobjs = this.GetGroupFormObjects(needsNApStream);
            // The hatch resource must exist on the main form before InitializeMainForm, because
            // the fill colour refers to it by the same resource key.
            if (this.HasHatchPattern)
            {
                // A full rebuild creates a new tiling pattern cell and stores its pointer for
                // reuse. Otherwise the stored pattern is only reattached with the current rotation
                // and scale.
                if (this.RebuildHatch)
                {
                    var cellCB = this.GetTilingPattern(gffobjs.Main, AnnotationRectBase.KEY_PATTERN_RESOURCE);
                    this.m_oHatchPtr = cellCB.PDFXRefPtr;
                    this.m_oHatch.BuildPattern(cellCB, this.m_oHatchColor, this.InteriorColor, this.m_fRotation + this.m_oPage.Rotate, this.m_fHatchScale);
                }
                else
                {
                    // The pattern rotation is the annotation rotation plus the page rotation, so
                    // the hatch stays aligned with the page as displayed.
                    this.SetTilingPattern(gffobjs.Main, this.m_oHatchPtr, AnnotationRectBase.KEY_PATTERN_RESOURCE, this.m_fRotation + this.m_oPage.Rotate, this.m_fHatchScale);
                }
            }
            else
            {
                // Without a hatch, the pattern resource is removed so an earlier pattern cannot
                // stay attached to the main form.
                this.DeleteTilingPattern(gffobjs.Main, AnnotationRectBase.KEY_PATTERN_RESOURCE);
            }

            // The options gather every property InitializeMainForm reads. The hatch key is set
            // only when a hatch exists, which decides whether the pattern fill branch runs.
            var opts = new RectBaseAppearanceOptions() {
                PageRotation = m_oPage.Rotate,
                BlendMode = this.m_eBlendMode,
                BorderEffect = this.m_eBorderEffect,
                BorderEffectIntensity = this.m_fBorderEffectIntensity,
                IsBorderEffectInverted = this.m_bBorderEffectInverted,
                BorderStyle = this.m_eBorderStyle,
                BorderWidth = this.m_fBorderWidth,
                BorderPattern = this.m_fBorderPattern,
                Color = this.Color,
                HatchPatternResourceKey = this.HasHatchPattern ? AnnotationRectBase.KEY_PATTERN_RESOURCE : null,
                Opacity = this.m_fOpacity,
                OpacityFill = this.m_fOpacityFill,
                InteriorColor = this.InteriorColor,
                LineStyleData = this.m_oLineStyleData,
                Rectangle = this.m_rRectangle
            };

            // This has to run before RebuildFormObject, which uses the content and bounding box
            // stored on gffobjs.
            InitializeMainForm(gffobjs, opts);

            // Builds the normal appearance with this blend mode and returns the rectangle that the
            // cloudy and line style /RD values below are measured against.
            var newRect = RebuildFormObject(gffobjs, "N", m_eBlendMode, 1f, 1f);

            //completely required dictionary entries
            m_oDict[KEY_SUBTYPE] = new PDFName(AnnotationSquare.LE_SQUARE, false);
            PDFArray rd = new PDFArray();

            // Cloud and line style drawings use the measured bounding box, moved to the new
            // rectangle's origin, so each side of /RD can be different.
            if (IsCloudy || m_oLineStyleData != null)
            {
                BBRectangleF bbox = gffobjs.BBox;

                bbox.Offset(-newRect.X, -newRect.Y);

                // Left and top are the gaps between the annotation rectangle and the box. Right
                // and bottom are what is left of the box's size after that gap and the rectangle.
                // For example, a box width of 110, left 5 and rectangle width 100 give right = 5.
                float left = m_rRectangle.X - bbox.X;
                float top = m_rRectangle.Y - bbox.Y;
                float right = bbox.Width - left - m_rRectangle.Width;
                float bottom = bbox.Height - top - m_rRectangle.Height;

                rd.Add(new PDFNumberFloat(left));
                rd.Add(new PDFNumberFloat(top));
                rd.Add(new PDFNumberFloat(right));
                rd.Add(new PDFNumberFloat(bottom));
            }
            else
            {
                // A plain border reaches half its width past the path, so all four /RD sides are
                // the same. For example, a width of 4 gives 2 on each side.
                float diff = (m_fBorderWidth / 2);
                rd.Add(new PDFNumberFloat(diff));
                rd.Add(new PDFNumberFloat(diff));
                rd.Add(new PDFNumberFloat(diff));
                rd.Add(new PDFNumberFloat(diff));
            }
            m_oDict[KEY_RD] = rd;

            // The batch query is written as an unencoded PDF string whenever it is set, so it
            // survives saving. Otherwise any old entry is removed.
            if (BatchQuery != null)
            {
                m_oDict[KEY_BSIBATCHQUERY] = new PDFString(BatchQuery, PDFStringEncodeEnum.NONE);
            }
            else
            {
                m_oDict.Remove(KEY_BSIBATCHQUERY);
            }

            // Base rebuilding runs last, after the subtype, /RD and batch query entries this class
            // owns are in the dictionary.
            base.RebuildData();
        }

        /// <summary>
        /// <para>
        /// Builds the properties for the non-existant appearance stream (if need be)
        /// </para>
        /// </summary>
        protected void BaseRebuild()
        {
            // Runs the base rebuild on its own, skipping this class's appearance stream, /RD and
            // batch query work.
            base.RebuildData();
        }

        /// <summary>
        /// <para>
        /// Gets the appropriate renderer for this annotation. 
        /// </para>
        /// </summary>
        /// <param name="pFactory">The PDF graphics factory for the current environment.</param>
        /// <param name="pImageCache">The image cache from the drawing engine.</param>
        /// <param name="pImageTracker">The large image tracker for the current drawing engine instance.</param>
        /// <returns>The renderer for this annotation.</returns>
        public override INoApStreamRenderer GetNoApStreamRenderer(IPDFGraphicsFactory pFactory, IImageCache pImageCache, ILargeImageTracker pImageTracker)
        {
            // A new renderer is made on each call, holding a copy of the current properties; the
            // factory and cache arguments are not used.
            return new NoApStreamRendererSquare(this);
        }

        /// <summary>
        /// Draws the annotation straight to a graphics target without an appearance stream, using
        /// only the values copied in the constructor.
        /// </summary>
        private class NoApStreamRendererSquare : INoApStreamRenderer
        {
            private BBColor Color;
            private BBColor InteriorColor;
            private bool IsCloudy;
            private BBRectangleF m_rRectangle;
            private float m_fBorderWidth;
            private float m_fBorderEffectIntensity;
            private bool m_bBorderEffectInverted;
            private Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum m_eBlendMode;
            private float m_fOpacity;
            private float m_fOpacityFill;
            private Annotation.BorderStyleEnu m_eBorderStyle;
            private float[] m_fBorderPattern;
            public BBRectangleF Rect { get; private set; }
            public NoApStreamRendererSquare(AnnotationSquare ann)
            {
                Color = ann.Color;
                InteriorColor = ann.InteriorColor;
                IsCloudy = ann.IsCloudy;
                m_rRectangle = ann.m_rRectangle;
                m_fBorderWidth = ann.m_fBorderWidth;
                m_fBorderEffectIntensity = ann.m_fBorderEffectIntensity;
                m_bBorderEffectInverted = ann.m_bBorderEffectInverted;
                m_eBlendMode = ann.m_eBlendMode;
                m_fOpacity = ann.m_fOpacity;
                m_fOpacityFill = ann.m_fOpacityFill;
                m_eBorderStyle = ann.m_eBorderStyle;
                // The border pattern array is cloned, so later changes to the annotation's pattern
                // do not change this renderer; a null pattern stays null.
                m_fBorderPattern = (float[])ann.m_fBorderPattern?.Clone();
                Rect = ann.Rect;
            }
            /// <summary>
            /// Cloudy shapes are drawn whole by BuildCloud and return early. Other shapes use the
            /// inset rectangle with the optional blend state, then the fill, then the stroke.
            /// </summary>
            public void DrawNoApStream(APDFGraphics g, BBRectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
            {
                // Colours go through the draw parameters first, which may map them for the current
                // display. The fill decision is made on the mapped interior colour.
                BBColor c = pDrawParams.GetColor(Color);
                BBColor ic = pDrawParams.GetColor(InteriorColor);
                bool filled = !IsColorTransparent(ic);

                // The cloudy path ignores the blend mode and opacity that the plain path applies
                // below.
                if (this.IsCloudy)
                {
                    BuildCloud(g, m_rRectangle, m_fBorderWidth, m_fBorderEffectIntensity, m_bBorderEffectInverted, c, ic, false, filled);
                    return;
                }
                var rf = m_rRectangle;
                // The same half-border inset as the appearance stream, so direct drawing lines up
                // with the generated stream.
                rf.Inflate(-m_fBorderWidth / 2, -m_fBorderWidth / 2);
                if (m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
                {
                    g.EnableBlendMode();
                    // Opacities become bytes by multiplying by 255 and truncating. For example,
                    // 0.5 gives 127.
                    g.SetTransparencyState(this.m_eBlendMode, (byte)(this.m_fOpacity * 255f), (byte)(this.m_fOpacityFill * 255f));
                }
                if (filled)
                {
                    // When no blend mode is active, the fill opacity is carried in the brush
                    // colour's alpha. A fully opaque fill keeps the mapped colour as it is.
                    if (m_fOpacityFill < 1)
                        ic = BBColor.FromArgb((byte)(m_fOpacityFill * 255f), ic);
                    IPDFBrush brush = g.CreateBrush(ic);
                    g.FillRectangle(brush, rf);
                    brush.Dispose();
                }
                // Only a positive border width is stroked, with the stroke opacity put into the
                // pen colour's alpha in the same way as the fill.
                if (m_fBorderWidth > 0f)
                {
                    if (m_fOpacity < 1)
                        c = BBColor.FromArgb((byte)(m_fOpacity * 255f), c);
                    IPDFPen pen = g.CreatePen(c, m_fBorderWidth);
                    if (this.m_eBorderStyle == BorderStyleEnu.Dashed)
                    {
                        pen.SetDashPattern(this.m_fBorderPattern, 0f);
                    }
                    g.DrawRectangle(pen, rf);
                    pen.Dispose();
                }
            }
        }
        #endregion
    }
}
