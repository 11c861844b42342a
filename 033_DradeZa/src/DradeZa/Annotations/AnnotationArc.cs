/*
 * Models an elliptical arc, or pie slice, as a circle annotation that also holds a start and end
 * angle. ParseData reads the angles from the PDF dictionary and RebuildData writes them back. The
 * inherited rectangle and the two angles are handed to ArcBuilder, which yields a start point and
 * Bezier segments; the same callbacks feed the hit-test region, the control points, the appearance
 * stream and direct drawing. Normalize subtracts the page rotation from the angles and
 * PositionNormalized adds it back, so the two are meant to be called as a pair.
 */
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Utilities.Redline;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DradeZa.Annotations
{
	public class AnnotationArc : AnnotationCircle
	{
		public const string NAME = "DradeZa.Annotations.AnnotationArc";

		/// <summary>
		/// Same text that the constructor and RebuildData write literally as the IT intent.
		/// </summary>
		public const string KEY_CIRCLEARC = "CircleArc";

		/// <summary>
		/// Angles in degrees, wrapped by 360 in Normalize and PositionNormalized; ParseData sets
		/// each to 0 when its dictionary entry is missing or not a number.
		/// </summary>
		private float _angle1;
		private float _angle2;
		/// <summary>
		/// Created lazily by DefineControlPoints and dropped by ControlPointDataRelease.
		/// </summary>
		private ControlPoint _cpArcStart;
		private ControlPoint _cpArcEnd;

		public override AnnotationTypeEnu TYPE
		{
			get
			{
				return AnnotationTypeEnu.Arc;
			}
		}

		internal AnnotationArc(Document pDoc, Page pParent, PDFDictionary pDict) : base(pDoc, pParent, pDict)
		{
		}

		/// <summary>
		/// A newly created arc starts with a border width of 1 and the CircleArc intent.
		/// </summary>
		internal AnnotationArc(Document pDoc, Page pParent) : base(pDoc, pParent)
		{
			this.m_fBorderWidth = 1f;
			this.m_sIT = "CircleArc";
		}

		internal override string GetData(PDFDictionary pDict, DocObject.GetDataFlgs pGetDataFlgs)
		{
			// The arc's own keys are handled before the circle base processes the rest of the
			// dictionary.
			base.ReadNumber(pDict, "Angle1");
			base.ReadNumber(pDict, "Angle2");
			base.ReadNumber(pDict, "Center");
			return base.GetData(pDict, pGetDataFlgs);
		}

		internal override void SetData(PDFDictionary pDict)
		{
			base.WriteNumber(pDict, "Angle1");
			base.WriteNumber(pDict, "Angle2");
			base.WriteNumber(pDict, "Center");
			base.SetData(pDict);
		}

		public override AnnotationPropertyEnu SupportedProperties
		{
			get
			{
				AnnotationPropertyEnu annotationPropertyEnu = base.SupportedProperties;
				// XOR flips the flag, so LineEffect is removed when the base reports it but would
				// be added if the base did not.
				annotationPropertyEnu ^= AnnotationPropertyEnu.LineEffect;
				return annotationPropertyEnu;
			}
		}

		public float Angle1
		{
			get
			{
				return this._angle1;
			}
			set
			{
				this._angle1 = value;
			}
		}

		public float Angle2
		{
			get
			{
				return this._angle2;
			}
			set
			{
				this._angle2 = value;
			}
		}

		public ControlPoint ControlPointStart
		{
			get
			{
				return this._cpArcStart;
			}
		}

		public ControlPoint ControlPointEnd
		{
			get
			{
				return this._cpArcEnd;
			}
		}

		/// <summary>
		/// Only stores the values; neither the selectable region nor the appearance stream is
		/// refreshed here.
		/// </summary>
		public void SetArc(RectangleF pRect, float pAngle1, float pAngle2)
		{
			this.m_rRectangle = pRect;
			this._angle1 = pAngle1;
			this._angle2 = pAngle2;
		}

		public override void SetSubject()
		{
			this.m_sSubject = Resources.MsgSubjectArc;
			this.m_oPDFDict["Subj"] = new PDFTextString(this.m_sSubject).Encode();
		}

		public override void Normalize(int pOriginalRotation, bool pMultiSelect)
		{
			// Wraps at most once, which assumes angles in [0, 360) and a rotation of 360 or less;
			// e.g. angle 30 with rotation 90 gives -60, stored as 300.
			if (pOriginalRotation != 0)
			{
				this._angle1 = this._angle1 - (float)pOriginalRotation;
				this._angle2 = this._angle2 - (float)pOriginalRotation;
				if (this._angle1 < 0f)
				{
					this._angle1 = this._angle1 + 360f;
				}
				if (this._angle2 < 0f)
				{
					this._angle2 = this._angle2 + 360f;
				}
			}
			base.Normalize(pOriginalRotation, pMultiSelect);
		}

		public override void PositionNormalized(PointF pPoint, bool pMultiSelect)
		{
			int rotate = this.Page.Rotate;
			// Reverses Normalize: 300 plus rotation 90 gives 390, stored as 30; an exact 360 is
			// left as 360 because the test is strictly greater.
			if (rotate != 0)
			{
				this._angle1 = this._angle1 + (float)rotate;
				this._angle2 = this._angle2 + (float)rotate;
				if (this._angle1 > 360f)
				{
					this._angle1 = this._angle1 - 360f;
				}
				if (this._angle2 > 360f)
				{
					this._angle2 = this._angle2 - 360f;
				}
			}
			base.PositionNormalized(pPoint, pMultiSelect);
		}

		public override void CreateSelectableRegion(float pScale)
		{
			// The scale is cached before the early return so ParseData can rebuild the region
			// later with the same value.
			this.m_fCachedSelectRegionScale = pScale;
			if (this.m_oSelectRegion != null)
			{
				this.m_oSelectRegion.Dispose();
				this.m_oSelectRegion = null;
			}
			// A scale of zero or less leaves the annotation with no selectable region.
			if (pScale <= 0f)
			{
				return;
			}
			// Clamping to 10 keeps the tolerance from shrinking below a tenth of
			// SELECTABLE_REGION_RADIUS; at scale 2 it is half the radius in page units.
			float single = Math.Min(pScale, 10f);
			float single1 = GraphicUtil.SELECTABLE_REGION_RADIUS * (1f / single);
			float mBorderWidth = single1 + this.m_fBorderWidth / 2f;
			float single2 = single1 + this.m_fBorderWidth / 2f;
			// Line style data replaces the outer and inner margins through its out parameters, and
			// the zoom tolerance is then added to each.
			if (this.m_oLineStyleData != null)
			{
				this.m_oLineStyleData.BuildSelectRegion(false, this.m_fBorderWidth, out mBorderWidth, out single2);
				mBorderWidth = mBorderWidth + single1;
				single2 = single2 + single1;
			}
			PointF pointF = GraphicUtil.FindCenter(this.m_rRectangle);
			// Radii run to the middle of the stroke: a 100 by 50 rectangle with border 2 gives 49
			// and 24, before the outer margin is added.
			float width = (this.m_rRectangle.Width - this.m_fBorderWidth) / 2f;
			float height = (this.m_rRectangle.Height - this.m_fBorderWidth) / 2f;
			GraphicsPath graphicsPath = new GraphicsPath();
			ArcBuilder arcBuilder = new ArcBuilder(pointF, width + mBorderWidth, height + mBorderWidth, this._angle1, this._angle2);
			PointF empty = PointF.Empty;
			// The first callback records the transformed start point; each curve callback appends
			// a Bezier from the last end point and advances it, so the segments join into one
			// figure.
			arcBuilder.BuildPath((PointF p1) => empty = this.ThroughTheAAMatrix(p1), (PointF p2, PointF p3, PointF p4) => {
				PointF pointF0 = this.ThroughTheAAMatrix(p2);
				PointF pointF1 = this.ThroughTheAAMatrix(p3);
				PointF pointF2 = this.ThroughTheAAMatrix(p4);
				graphicsPath.AddBezier(empty, pointF0, pointF1, pointF2);
				empty = pointF2;
			});
			// Closing through the centre turns the arc into a pie slice that can be hit-tested as
			// an area.
			graphicsPath.AddLine(empty, this.ThroughTheAAMatrix(pointF));
			graphicsPath.CloseFigure();
			this.m_oSelectRegion = new Region(graphicsPath);
			graphicsPath.Dispose();
			// With no visible fill, a smaller pie is XORed away so only the band near the outline
			// stays selectable.
			if (Annotation.IsColorTransparent(this.m_oInteriorColor) && !this.HasHatchPattern)
			{
				GraphicsPath graphicsPath1 = new GraphicsPath();
				ArcBuilder arcBuilder1 = new ArcBuilder(pointF, width - single2, height - single2, this._angle1, this._angle2);
				empty = PointF.Empty;
				arcBuilder1.BuildPath((PointF p1) => empty = this.ThroughTheAAMatrix(p1), (PointF p2, PointF p3, PointF p4) => {
					PointF pointF0 = this.ThroughTheAAMatrix(p2);
					PointF pointF1 = this.ThroughTheAAMatrix(p3);
					PointF pointF2 = this.ThroughTheAAMatrix(p4);
					graphicsPath1.AddBezier(empty, pointF0, pointF1, pointF2);
					empty = pointF2;
				});
				graphicsPath1.AddLine(empty, this.ThroughTheAAMatrix(pointF));
				graphicsPath1.CloseFigure();
				this.m_oSelectRegion.Xor(graphicsPath1);
				graphicsPath1.Dispose();
			}
		}

		internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
		{
			// Unlike the drawing code, the arc end handles use the full rectangle half-size, with
			// no inset for the border.
			pCPD.SetSketchCPData(this.m_rRectangle, true, false);
			PointF center = GraphicUtil.FindCenter(this.m_rRectangle);
			float width = this.m_rRectangle.Width / 2f;
			float height = this.m_rRectangle.Height / 2f;
			ArcBuilder arcBuilder = new ArcBuilder(center, width, height, this._angle1, this._angle2);
			PointF pointF = this.ThroughTheAAMatrix(arcBuilder.Start);
			PointF pointF1 = this.ThroughTheAAMatrix(arcBuilder.End);
			// Existing handles are moved rather than added again, so repeated calls do not
			// duplicate them in pCPD.ControlPoints.
			if (this._cpArcStart != null)
			{
				this._cpArcStart.PointF = pointF;
			}
			else
			{
				this._cpArcStart = new ControlPoint(this, pointF);
				pCPD.ControlPoints.Add(this._cpArcStart);
			}
			if (this._cpArcEnd != null)
			{
				this._cpArcEnd.PointF = pointF1;
			}
			else
			{
				this._cpArcEnd = new ControlPoint(this, pointF1);
				pCPD.ControlPoints.Add(this._cpArcEnd);
			}
			this.BaseDefineControlPoints(pCPD, pResetAnchor);
		}

		protected override void ControlPointDataRelease()
		{
			base.ControlPointDataRelease();
			// Clearing the references makes the next DefineControlPoints create and register fresh
			// handles.
			this._cpArcStart = null;
			this._cpArcEnd = null;
		}

		protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
		{
			this.BaseParseData(pBuildStreams, pApplyUserUnitScale);
			this._angle1 = (this.m_oPDFDict["Angle1"] as PDFNumber) != null ? ((PDFNumber)this.m_oPDFDict["Angle1"]).ValueFloat : 0f;
			this._angle2 = (this.m_oPDFDict["Angle2"] as PDFNumber) != null ? ((PDFNumber)this.m_oPDFDict["Angle2"]).ValueFloat : 0f;
			// Rebuilds the hit region with the cached scale; if that scale is zero or less, no
			// region is created.
			this.CreateSelectableRegion(this.m_fCachedSelectRegionScale);
		}

		protected override void RebuildData()
		{
			// Subtype is written as the circle type, and the IT entry is what marks the annotation
			// as an arc.
			this.m_oPDFDict["Subtype"] = new PDFName(LE_CIRCLE, false);
			this.m_oPDFDict["Angle1"] = new PDFNumber(this._angle1);
			this.m_oPDFDict["Angle2"] = new PDFNumber(this._angle2);
			this.m_oPDFDict["IT"] = new PDFName("CircleArc", false);
			// Insetting by half the border keeps the stroke inside m_rRectangle: rectangle
			// 0,0,100,50 with border 2 becomes 1,1,98,48.
			RectangleF rectangleF = new RectangleF(this.m_rRectangle.X + this.m_fBorderWidth / 2f, this.m_rRectangle.Y + this.m_fBorderWidth / 2f, this.m_rRectangle.Width - this.m_fBorderWidth, this.m_rRectangle.Height - this.m_fBorderWidth);
			bool flag = this.m_eBlendMode != BlendModeEnum.Normal;
			FormObject formObject;
			FormObject formObject1;
			PDFContentBuilder pDFContentBuilder = new PDFContentBuilder();
			bool flag1 = false;
			bool flag3 = false;
			this.PrepareForRebuild(flag, out formObject, out formObject1, out flag1, out flag3);
			// Any opacity below 1 goes through the BBGS graphics state; at full opacity a leftover
			// BBGS resource is removed instead.
			if (this.m_fOpacity != 1f || this.m_fOpacityFill != 1f)
			{
				PDFExtendedGraphicsState pDFExtendedGraphicsState = this.AddExtendedGraphicsState(formObject);
				pDFExtendedGraphicsState.AlphaFill = this.m_fOpacityFill;
				pDFExtendedGraphicsState.AlphaStroke = this.m_fOpacity;
				pDFContentBuilder.SetGraphicsState("BBGS");
			}
			else if (formObject.GetResourceDirect(RES_KEY_EXTGSTATE, "BBGS") as PDFDictionary != null)
			{
				formObject.SetResourceDirect(RES_KEY_EXTGSTATE, "BBGS", null);
			}
			pDFContentBuilder.SetStrokeRGB(this.m_oColor);
			pDFContentBuilder.SetLineWidth(this.m_fBorderWidth);
			if (this.m_eBorderStyle == Annotation.BorderStyleEnu.Dashed)
			{
				pDFContentBuilder.SetDashPattern(this.m_fBorderPatternUnscaled, 0f);
			}
			// flag2 records whether the shape will be filled, by a hatch pattern or by an opaque
			// interior color.
			bool flag2 = false;
			if (this.HasHatchPattern)
			{
				if (base.RebuildHatch)
				{
					TilingCellBuilder tilingCellBuilder = this.InitializeHatchPattern(formObject, KEY_PATTERN_RESOURCE);
					base.AP_N = tilingCellBuilder.AsPDFDictionary();
					this.m_oHatch.SetHatchFromTilingCellBuilder(tilingCellBuilder, this.m_oHatchColor, this.m_oInteriorColor, (float)(this.m_fRotation + this.m_oPage.Rotate), this.m_fHatchScale);
				}
				else
				{
					this.CreateHatchPattern(formObject, base.AP_N, KEY_PATTERN_RESOURCE, (float)(this.m_fRotation + this.m_oPage.Rotate), this.m_fHatchScale);
				}
				pDFContentBuilder.SetFillColorSpace(PDFContentBuilder.ColorSpaceEnu.Pattern);
				pDFContentBuilder.SetFillColor(KEY_PATTERN_RESOURCE);
				flag2 = true;
			}
			else
			{
				this.RemovePatternResource(formObject, KEY_PATTERN_RESOURCE);
				if (!Annotation.IsColorTransparent(this.m_oInteriorColor))
				{
					pDFContentBuilder.SetFillRGB(this.m_oInteriorColor);
					flag2 = true;
				}
			}
			PointF tmp = GraphicUtil.FindCenter(rectangleF);
			float single = rectangleF.Width / 2f;
			float height = rectangleF.Height / 2f;
			ArcBuilder arcBuilder = new ArcBuilder(tmp, single, height, this._angle1, this._angle2);
			if (this.m_oLineStyleData != null)
			{
				// With line style data the fill is painted first as a closed pie, and the stroke
				// is then produced by the line style from the point list built below.
				if (flag2)
				{
					arcBuilder.BuildPath((PointF p1) => pDFContentBuilder.MoveTo(p1), (PointF p2, PointF p3, PointF p4) => pDFContentBuilder.CurveTo(p2, p3, p4));
					pDFContentBuilder.LineTo(tmp);
					pDFContentBuilder.Fill();
				}
				List<PolyPointItem> polyPointItems = new List<PolyPointItem>();
				PolyPointItem polyPointItem = null;
				// Each curve sets its first control point on the previous item and its second on a
				// new item at the curve's end point, giving a chain of Bezier-linked points.
				arcBuilder.BuildPath((PointF p1) => {
					polyPointItem = new PolyPointItem(p1);
					polyPointItems.Add(polyPointItem);
				}, (PointF p2, PointF p3, PointF p4) => {
					polyPointItem.ControlPointNext = p2;
					polyPointItem = new PolyPointItem(p4);
					polyPointItem.ControlPointPrev = p3;
					polyPointItems.Add(polyPointItem);
				});
				// Adding the centre makes a filled arc's outline include the radius back to the
				// centre.
				if (flag2)
				{
					polyPointItems.Add(new PolyPointItem(tmp));
				}
				this.m_oLineStyleData.BuildRebuildStream(this.m_oPage, formObject, pDFContentBuilder, polyPointItems, flag2, this.m_oColor, this.m_fBorderWidth, this.m_fOpacity, this.m_fOpacityFill);
			}
			else
			{
				arcBuilder.BuildPath((PointF p1) => pDFContentBuilder.MoveTo(p1), (PointF p2, PointF p3, PointF p4) => pDFContentBuilder.CurveTo(p2, p3, p4));
				// A zero or negative border fills the closed pie without stroking; otherwise it is
				// closed, filled and stroked in one operator.
				if (flag2)
				{
					pDFContentBuilder.LineTo(tmp);
					if (this.m_fBorderWidth <= 0f)
					{
						pDFContentBuilder.ClosePath();
						pDFContentBuilder.Fill();
					}
					else
					{
						pDFContentBuilder.CloseFillStroke();
					}
				}
				else if (this.m_fBorderWidth > 0f)
				{
					pDFContentBuilder.Stroke();
				}
			}
			PDFArray pDFArray = new PDFArray();
			RectangleF boundingBox;
			// RD holds the gap between m_rRectangle and the appearance bounds on the near X and Y
			// sides and the far sides, since line styles can reach past the rectangle.
			if (this.m_oLineStyleData != null)
			{
				boundingBox = this.m_rRectangle;
				float single1 = this.m_fBorderWidth / 2f;
				boundingBox.Inflate(single1, single1);
				pDFContentBuilder.ExtendBoundingBox(boundingBox);
				boundingBox = pDFContentBuilder.GetBoundingBox(this.m_fBorderWidth);
				float single2 = this.m_rRectangle.X - boundingBox.X;
				float single3 = this.m_rRectangle.Y - boundingBox.Y;
				float width = boundingBox.Width - single2 - this.m_rRectangle.Width;
				float height1 = boundingBox.Height - single3 - this.m_rRectangle.Height;
				pDFArray.Add(new PDFNumber(single2));
				pDFArray.Add(new PDFNumber(single3));
				pDFArray.Add(new PDFNumber(width));
				pDFArray.Add(new PDFNumber(height1));
			}
			else
			{
				// Without line styles every side differs by half the border, so border 2 gives an
				// RD of 1, 1, 1, 1.
				boundingBox = this.m_rRectangle;
				float single4 = this.m_fBorderWidth / 2f;
				boundingBox.Inflate(single4, single4);
				pDFArray.Add(new PDFNumber(single4));
				pDFArray.Add(new PDFNumber(single4));
				pDFArray.Add(new PDFNumber(single4));
				pDFArray.Add(new PDFNumber(single4));
			}
			this.m_oPDFDict["RD"] = pDFArray;
			// The content is written as the normal appearance, with both opacity arguments at 1.
			this.FinalizeRebuild(formObject, formObject1, flag1, flag3, pDFContentBuilder, boundingBox, "N", this.m_eBlendMode, 1f, 1f);
			this.BaseRebuildData();
		}

		protected override string GetTypeInternalFallback()
		{
			return AnnotationCircle.NAME;
		}

		internal override void DrawNoApStream(APDFGraphics g, RectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
		{
			Color color = pDrawParams.ResolveColor(this.m_oColor);
			Color color1 = pDrawParams.ResolveColor(this.m_oInteriorColor);
			bool inColorNotTransparent = !Annotation.IsColorTransparent(color1);
			// Cloudy borders are drawn entirely by DrawCloudyBorder, and the arc path is skipped.
			if (base.IsCloudy)
			{
				this.DrawCloudyBorder(g, this.m_rRectangle, this.m_fBorderEffectIntensity, this.m_bBorderEffectInverted, color, color1, false, inColorNotTransparent);
				return;
			}
			RectangleF rectangleF = this.m_rRectangle;
			rectangleF.Inflate(-this.m_fBorderWidth / 2f, -this.m_fBorderWidth / 2f);
			if (this.m_eBlendMode != BlendModeEnum.Normal)
			{
				g.EnableBlendMode();
				g.SetTransparencyState(this.m_eBlendMode, (byte)(this.m_fOpacity * 255f), (byte)(this.m_fOpacityFill * 255f));
			}
			// Same half-border inset as RebuildData, so the drawn arc matches the appearance
			// stream.
			RectangleF rectangleF1 = new RectangleF(this.m_rRectangle.X + this.m_fBorderWidth / 2f, this.m_rRectangle.Y + this.m_fBorderWidth / 2f, this.m_rRectangle.Width - this.m_fBorderWidth, this.m_rRectangle.Height - this.m_fBorderWidth);
			PointF center = GraphicUtil.FindCenter(rectangleF1);
			float width = rectangleF1.Width / 2f;
			float height = rectangleF1.Height / 2f;
			ArcBuilder arcBuilder = new ArcBuilder(center, width, height, this._angle1, this._angle2);
			IPDFGraphicsPath pDFGraphicsPath = g.CreateGraphicsPath();
			PointF empty = PointF.Empty;
			arcBuilder.BuildPath((PointF p1) => empty = p1, (PointF p2, PointF p3, PointF p4) => {
				pDFGraphicsPath.AddBezier(empty, p2, p3, p4);
				empty = p4;
			});
			// The path is closed through the centre only when there is a visible fill, so the
			// stroke below draws a pie outline when filled and an open arc when not.
			if (inColorNotTransparent)
			{
				pDFGraphicsPath.AddLine(empty, center);
				pDFGraphicsPath.CloseFigure();
				if (this.m_fOpacityFill < 1f)
				{
					// Opacity becomes an alpha byte by truncation: 0.5 times 255 gives 127.
					color1 = Color.FromArgb((byte)(this.m_fOpacityFill * 255f), color1);
				}
				IPDFBrush pDFBrush = g.CreateBrush(color1);
				g.FillPath(pDFBrush, pDFGraphicsPath);
				pDFBrush.Dispose();
			}
			// A border width of zero or less skips the stroke entirely.
			if (this.m_fBorderWidth > 0f)
			{
				if (this.m_fOpacity < 1f)
				{
					color = Color.FromArgb((byte)(this.m_fOpacity * 255f), color);
				}
				IPDFPen pDFPen = g.CreatePen(color, this.m_fBorderWidth);
				if (this.m_eBorderStyle == Annotation.BorderStyleEnu.Dashed)
				{
					pDFPen.DashPattern = this.m_fBorderPatternUnscaled;
				}
				g.DrawPath(pDFPen, pDFGraphicsPath);
				pDFPen.Dispose();
			}
		}
	}
}
