/*
 * Models a rectangle annotation whose geometry is held in m_rRectangle. Geometry edits call Edit,
 * change the rectangle and then Rebuild. GetSelectableRegion builds a hit-test region from padded
 * border strips, the filled interior and any cloud circles. RebuildData writes the appearance
 * content (opacity state, stroke and fill, hatch, then a cloudy, line-styled or inset rectangle)
 * and the RD padding, and passes the BatchQuery value through before calling the base rebuild.
 * ParseData reads BatchQuery back. DrawProperties and DrawNoApStream paint straight onto an
 * APDFGraphics instead of through a content stream.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradeZa.Enumerations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using Mirilix.Properties;
using DradeZa.Util;
using Mirilix.Utilities.Redline;

namespace DradeZa.Annotations
{
    public class AnnotationSquare : AnnotationRectBase
    {
        public override AnnotationTypeEnu TYPE => AnnotationTypeEnu.Square;

        public const string NAME = "DradeZa.Annotations.AnnotationSquare";
        #region Properties
        private string m_sBatchQuery;

        /// <summary>
        /// Persisted under the "BSIBatchQuery" key: ParseData sets it to null when that entry is
        /// missing or is not a PDFString, and RebuildData removes the entry when this is null.
        /// </summary>
        public string BatchQuery
        {
            get
            {
                return m_sBatchQuery;
            }
            set
            {
                m_sBatchQuery = value;
            }
        }
        #endregion

        #region Ctors
        internal AnnotationSquare(Document pDoc, Page pParent, PDFDictionary pDict)
          : base(pDoc, pParent, pDict)
        {
        }

        /// <summary>
        /// A newly created square starts with a border width of 1. The parsing constructor above
        /// leaves every value to the base class.
        /// </summary>
        internal AnnotationSquare(Document pDoc, Page pParent)
          : base(pDoc, pParent)
        {
            m_fBorderWidth = 1.0f;
        }
        #endregion

        /// <summary>
        /// Each corner is mapped relative to the group box origin, scaled, then offset. With X=10,
        /// width 20, group X=0, scale 2 and offset 5, the left edge becomes (10-0)*2+5=25 and the
        /// right edge (30-0)*2+5=65, so the width doubles to 40.
        /// </summary>
        public override void MoveToBoundingBox(RectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY)
        {
            Edit();
            // move/scale the rectangle
            PointF upperLeft = new PointF((m_rRectangle.X - pGroupBox.X) * pScaleX + pOffsetX + pGroupBox.X, (m_rRectangle.Y - pGroupBox.Y) * pScaleY + pOffsetY + pGroupBox.Y);
            PointF lowerRight = new PointF((m_rRectangle.X + m_rRectangle.Width - pGroupBox.X) * pScaleX + pOffsetX + pGroupBox.X, (m_rRectangle.Y + m_rRectangle.Height - pGroupBox.Y) * pScaleY + pOffsetY + pGroupBox.Y);

            m_rRectangle = PDFRectangle.GetRectangle(upperLeft, lowerRight);
            // Rebuild runs after the rectangle is replaced so the appearance matches the new
            // geometry.
            Rebuild();
        }

        public override void MoveControlPoint(ControlPoint pControlPoint, PointF pPoint)
        {
            // Scale handles of a group selection are handled by the base class. All other handles
            // reshape this rectangle through CalculateNewRectangle.
            if (pControlPoint.Group && pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
            {
                base.MoveControlPoint(pControlPoint, pPoint);
                return;
            }

            Edit();
            m_rRectangle = CalculateNewRectangle(pControlPoint, pPoint);
            Rebuild();
        }
        #region HitTest & SelectableRegion
        public override Region GetSelectableRegion(int pDocRotation, float pScale, float pBaseScale)
        {
            PointF[] vertices = PDFRectangle.RectangleFToPointFArray(m_rRectangle);
            // The corners are passed through ThroughTheAAMatrix, so every part of the region below
            // is built from the transformed points.
            ThroughTheAAMatrix(vertices);

            Region retRegion = null;

            // A hatch pattern counts as an interior fill even when the interior colour is
            // transparent.
            bool hasInteriorColor = !Annotation.IsColorTransparent(m_oInteriorColor) || HasHatchPattern;

            //if it has just a border value, shift it into the rectangle to make it easier to hit
            if (!hasInteriorColor || m_oLineStyleData != null)
            {
                // By default each side of a border strip is padded by half the border width. A
                // line style replaces both pads through the out parameters.
                float pad = m_fBorderWidth / 2;
                float pad2 = m_fBorderWidth / 2;
                if (m_oLineStyleData != null)
                {
                    //it has line style - adjust the values to reflect banner or ledger line endings
                    m_oLineStyleData.ᐁ(false, m_fBorderWidth, out pad, out pad2);
                }

                // The modulo wraps the last index back to 0, so with n vertices the final segment
                // joins vertex n-1 to vertex 0 and closes the outline.
                int vertexCount = vertices.Length; // so we can wrap the last point without an array copy
                for (int ii = 0; ii < vertices.Length; ii++)
                {
                    PointF v0 = vertices[ii % vertexCount];
                    PointF v1 = vertices[(ii + 1) % vertexCount];

                    Region seg = GraphicUtil.GetSelectableRegionFromLine(v0, v1, pad, pad2, pScale); // could optimize and use the previous line's endpoint as the next lines start

                    // The first segment is copied from its region data because seg is disposed
                    // right after the union.
                    if (retRegion == null)
                        retRegion = new Region(seg.GetRegionData());
                    else
                        retRegion.Union(seg);
                    seg.Dispose();
                }
            }

            if (hasInteriorColor)
            {
                GraphicsPath path = new GraphicsPath();
                // Consecutive vertices are joined here, and CloseFigure below adds the edge from
                // the last vertex back to the first.
                for (int ii = 0; ii < vertices.Length - 1; ii++) // skip last, to add a line from v-2 to v-1
                {
                    PointF v0 = vertices[ii];
                    PointF v1 = vertices[ii + 1];

                    path.AddLine(v0, v1);
                }
                path.CloseFigure();

                if (retRegion == null)
                    retRegion = new Region(path);
                else
                    retRegion.Union(path);
                path.Dispose();
            }


            // For cloudy borders, a circle of the returned radius is placed on each returned point
            // and joined into the region, so clicks on the scallops also hit.
            if (IsCloudy && m_fBorderEffectIntensity > 0)
            {
                float radius;
                PointF[] points = this.ᐁ(vertices, m_fBorderEffectIntensity, m_bBorderEffectInverted, out radius, false);

                GraphicsPath circles = new GraphicsPath();
                foreach (PointF p in points)
                    circles.AddEllipse(p.X - radius, p.Y - radius, radius * 2, radius * 2);

                retRegion.Union(circles);
                circles.Dispose();
            }

            return retRegion;
        }
        #endregion

        #region Rendering
        /// <summary>
        /// Stores the localized subject text and writes its encoded form to the "Subj" entry.
        /// </summary>
        public override void SetSubject()
        {
            m_sSubject = Resources.MsgSubjectRectangle;
            bmc["Subj"] = new PDFTextString(m_sSubject).Encode();
        }

        protected override void CreateDefault()
        {
            base.CreateDefault();

            // Subtype is set to LE_SQUARE, and RebuildData sets it again on every rebuild.
            bmc["Subtype"] = new PDFName(LE_SQUARE, false);
        }

        /// <summary>
        /// Paints a small preview inside pRect. Cloudy previews use a circle sized from the height:
        /// with height 12, inverted gives 24 and normal gives 8, centred horizontally by (Width -
        /// diameter) / 2. Otherwise a square with side equal to the height is centred and moved up
        /// by 1.
        /// </summary>
        public override void DrawProperties(APDFGraphics pPDFGraphics, Rectangle pRect)
        {
            if (IsCloudy)
            {
                int diameter;

                Rectangle circle;

                if (m_bBorderEffectInverted)
                {
                    diameter = (int)(pRect.Height * 2f);

                    circle = new Rectangle(pRect.X + (pRect.Width - diameter) / 2, pRect.Y - 7, diameter, diameter);
                }
                else
                {
                    diameter = (int)((float)(pRect.Height) / 1.5f);

                    circle = new Rectangle(pRect.X + (pRect.Width - diameter) / 2, pRect.Y + 2, diameter, diameter);
                }

                this.ᐁ(pPDFGraphics, circle, 2, m_bBorderEffectInverted, m_oColor, m_oInteriorColor, false, !Annotation.IsColorTransparent(m_oInteriorColor));

            }
            else
            {
                Rectangle r = new Rectangle(pRect.X + (pRect.Width - pRect.Height) / 2, pRect.Y - 1, pRect.Height, pRect.Height);

                if (!Annotation.IsColorTransparent(m_oInteriorColor))
                {
                    using (IPDFBrush brush = pPDFGraphics.CreateBrush(m_oInteriorColor))
                        pPDFGraphics.FillRectangle(brush, r);
                }
                // This preview uses the scaled dash pattern after UpdateBorderPattern, while the
                // content stream and DrawNoApStream use the unscaled one.
                if (m_fBorderWidth != 0)
                {
                    IPDFPen pen = pPDFGraphics.CreatePen(m_oColor, m_fBorderWidth);
                    if (m_eBorderStyle == BorderStyleEnu.Dashed)
                    {
                        this.UpdateBorderPattern();
                        pen.DashPattern = m_fBorderPatternScaled;
                    }
                    pPDFGraphics.DrawRectangle(pen, r);
                    pen.Dispose();
                }
            }
        }

        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            base.ParseData(pBuildStreams, pApplyUserUnitScale);

            var ref1 = m_oDoc.ovo(bmc["BSIBatchQuery"]) as PDFString;
            if (ref1 != null)
                BatchQuery = ref1.Value;
            else
                BatchQuery = null;
        }

        protected override void RebuildData()
        {
            bmc["Subtype"] = new PDFName(LE_SQUARE, false);

            // Any blend mode other than Normal is treated as a transparent state when the
            // appearance objects are obtained.
            bool hasTransparentState = m_eBlendMode != BlendModeEnum.Normal;

            FormObject apObj;
            FormObject downApObj;
            bool isApsSame;
            bool needsDownAp;
            this.ᐁ(hasTransparentState, out apObj, out downApObj, out isApsSame, out needsDownAp);

            PDFContentBuilder cb = new PDFContentBuilder();

            // opacity settings
            if (m_fOpacity != 1.0f || m_fOpacityFill != 1.0f)
            {
                // When either opacity differs from 1, fill and stroke alpha go into a graphics
                // state named "BBGS" that the content selects. Otherwise any BBGS entry left from
                // an earlier rebuild is removed, so old transparency does not carry over.
                var extGs = this.ᐁ(apObj);
                extGs.AlphaFill = m_fOpacityFill;
                extGs.AlphaStroke = m_fOpacity;

                cb.SetGraphicsState("BBGS");
            }
            else
            {
                var existingExtGs = apObj.ᐁ(RES_KEY_EXTGSTATE, "BBGS") as PDFDictionary;
                if (existingExtGs != null)
                {
                    apObj.ᐁ(RES_KEY_EXTGSTATE, "BBGS", null);
                }
            }

            cb.SetStrokeRGB(m_oColor);
            cb.SetLineWidth(m_fBorderWidth);

            if (m_eBorderStyle == BorderStyleEnu.Dashed)
            {
                cb.SetDashPattern(m_fBorderPatternUnscaled, 0);
            }

            // Records whether a fill (hatch or solid) has to be painted with the shape.
            bool paintAtTheEnd = false;

            if (HasHatchPattern)
            {
                // When RebuildHatch is set, a fresh tiling cell is built and stored. Otherwise the
                // stored one is reused. Both paths rotate the pattern by the annotation rotation
                // plus the page rotation.
                if (RebuildHatch)
                {
                    DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch.TilingCellBuilder tcb = okt(apObj, KEY_PATTERN_RESOURCE);
                    base.ᐁ = tcb.ᐁ();

                    m_oHatch.ᐁ(tcb, m_oHatchColor, m_oInteriorColor, (float)(m_fRotation + m_oPage.Rotate), m_fHatchScale);
                }
                else
                {
                    this.ᐁ(apObj, base.ᐁ, KEY_PATTERN_RESOURCE, (float)(m_fRotation + m_oPage.Rotate), m_fHatchScale);
                }

                // set fill pattern
                cb.SetFillColorSpace(PDFContentBuilder.ColorSpaceEnu.Pattern);
                // The fill colour names the pattern resource instead of an RGB value.
                cb.SetFillColor(KEY_PATTERN_RESOURCE);

                paintAtTheEnd = true;
            }
            else
            {
                ᐂ(apObj, KEY_PATTERN_RESOURCE);

                if (!Annotation.IsColorTransparent(m_oInteriorColor))
                {
                    cb.SetFillRGB(m_oInteriorColor);
                    paintAtTheEnd = true;
                }
            }

            if (IsCloudy)
            {
                this.ᐁ(cb, m_rRectangle, m_fBorderEffectIntensity, m_bBorderEffectInverted, m_oInteriorColor, false, paintAtTheEnd);
            }
            else
            {
                // The rectangle is inset by half the border so a centred stroke stays inside
                // m_rRectangle. With width 100 and border 4, the path is 96 wide starting 2 in,
                // and the stroke reaches back out to the original edges.
                RectangleF insetRect = m_rRectangle;

                insetRect.Inflate(-(m_fBorderWidth / 2), -(m_fBorderWidth / 2));

                if (m_oLineStyleData != null)
                {
                    // With a line style, the fill is painted on its own first, and the line style
                    // then draws the border over the four inset corners, with true passed to close
                    // the shape.
                    if (paintAtTheEnd)
                    {
                        cb.Rectangle(insetRect);
                        cb.Fill();
                    }

                    List<PolyPointItem> points = new List<PolyPointItem>()
          {
            new PolyPointItem(insetRect.X, insetRect.Y),                         // x, y
            new PolyPointItem(insetRect.X + insetRect.Width, insetRect.Y),       // x + width, y
            new PolyPointItem(insetRect.X + insetRect.Width, insetRect.Y + insetRect.Height), // x + width, y + height
            new PolyPointItem(insetRect.X, insetRect.Y + insetRect.Height) // x, y + height
          };

                    m_oLineStyleData.ᐁ(m_oPage, apObj, cb, points, true, m_oColor, m_fBorderWidth, m_fOpacity, m_fOpacityFill);
                }
                else
                {
                    cb.Rectangle(insetRect);

                    // A zero-width border only fills, or paints nothing when there is no fill.
                    // Otherwise the path is filled and stroked, or only stroked.
                    if (m_fBorderWidth == 0)
                    {
                        if (paintAtTheEnd)
                            cb.Fill();
                    }
                    else if (paintAtTheEnd)
                        cb.FillStroke();
                    else
                        cb.Stroke();
                }
            }

            #region rD
            PDFArray rd = new PDFArray();
            RectangleF bound;

            // Cloudy and line-styled shapes can reach past the rectangle, so RD is measured from
            // the content bounding box. With X=10, width 50, bound X=6 and bound width 60, left is
            // 4 and right is 60-4-50=6.
            if (IsCloudy || m_oLineStyleData != null)
            {
                bound = cb.GetBoundingBox(m_fBorderWidth);
                float left = m_rRectangle.X - bound.X;
                float top = m_rRectangle.Y - bound.Y;
                float right = bound.Width - left - m_rRectangle.Width;
                float bottom = bound.Height - top - m_rRectangle.Height;

                rd.Add(new PDFNumber(left));
                rd.Add(new PDFNumber(top));
                rd.Add(new PDFNumber(right));
                rd.Add(new PDFNumber(bottom));
            }
            else
            {
                // A plain border reaches exactly half its width beyond the rectangle, so all four
                // RD values and the bound inflation use that amount.
                float halfBorder = m_fBorderWidth / 2f;

                bound = m_rRectangle;
                bound.Inflate(halfBorder, halfBorder);

                rd.Add(new PDFNumber(halfBorder));
                rd.Add(new PDFNumber(halfBorder));
                rd.Add(new PDFNumber(halfBorder));
                rd.Add(new PDFNumber(halfBorder));
            }


            bmc[KEY_RD] = rd;
            #endregion

            this.ᐁ(apObj, downApObj, isApsSame, needsDownAp, cb, bound, "N", m_eBlendMode, 1, 1);

            // Written with PDFDocEncoding when set. A null value removes the entry.
            if (BatchQuery != null)
                bmc["BSIBatchQuery"] = new PDFString(BatchQuery, PDFStringEncodeEnum.PDFDocEncoding);
            else
                bmc.Remove("BSIBatchQuery");

            // The base rebuild runs last, after every entry of this type has been set.
            base.RebuildData();
        }

        /// <summary>
        /// Lets callers run the base RebuildData without the square-specific appearance work above.
        /// </summary>
        protected void BaseRebuild()
        {
            base.RebuildData();
        }

        internal override void DrawNoApStream(APDFGraphics g, RectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
        {
            // Both colours are passed through the draw parameters before use. A transparent fill
            // skips the brush entirely.
            Color outlineColor = pDrawParams.ᐁ(m_oColor);
            Color fillColor = pDrawParams.ᐁ(m_oInteriorColor);

            bool isColorTransparent = Annotation.IsColorTransparent(fillColor);

            if (IsCloudy)
            {
                this.ᐁ(g, m_rRectangle, m_fBorderEffectIntensity, m_bBorderEffectInverted, outlineColor, fillColor, false, !isColorTransparent);
            }
            else
            {
                RectangleF insetRect = m_rRectangle;
                insetRect.Inflate(-(m_fBorderWidth / 2), -(m_fBorderWidth / 2));

                if (m_eBlendMode != BlendModeEnum.Normal)
                {
                    g.EnableBlendMode();
                    // Opacities become bytes by truncation, so 0.5 gives 127.
                    g.SetTransparencyState(m_eBlendMode, (byte)(m_fOpacity * 255), (byte)(m_fOpacityFill * 255));
                }

                if (!isColorTransparent)
                {
                    if (m_fOpacityFill < 1)
                    {
                        // Fill opacity below 1 is folded into the brush colour's alpha channel.
                        fillColor = Color.FromArgb((byte)(m_fOpacityFill * 255), fillColor);
                    }

                    IPDFBrush brush = g.CreateBrush(fillColor);
                    g.FillRectangle(brush, insetRect);
                    brush.Dispose();
                }

                // Unlike the content stream, no outline is drawn here when the border width is 0
                // or negative.
                if (m_fBorderWidth > 0)
                {
                    if (m_fOpacity < 1)
                    {
                        outlineColor = Color.FromArgb((byte)(m_fOpacity * 255), outlineColor);
                    }

                    IPDFPen pen = g.CreatePen(outlineColor, m_fBorderWidth);
                    if (m_eBorderStyle == BorderStyleEnu.Dashed)
                        pen.DashPattern = m_fBorderPatternUnscaled;

                    g.DrawRectangle(pen, insetRect);
                    pen.Dispose();
                }
            }
        }
        #endregion

    }
}
