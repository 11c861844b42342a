using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using Mirilix.Properties;
using DradeZa.PDFGraphics.Rendering;
using static DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using static Mirilix.Utilities.Redline;

namespace DradeZa.Annotations
{
	/// <summary>
	/// <see cref="AnnotationSquare"/> and <see cref="AnnotationCircle"/> 
	/// </summary>
	/// <seealso cref="DradeZa.Annotations.AnnotationRectBase" />
	public class AnnotationCircle : AnnotationRectBase
	{
		public static readonly string CIRCLE_SUBJECT = Resources.MsgSubjectCircle;

		public new const string NAME = "DradeZa.Annotations.AnnotationCircle";

		/// <summary>
		/// TYPE
		/// </summary>
		/// <value>
		/// <see cref="AnnotationTypeEnu"/>
		/// </value>
		public override AnnotationTypeEnu TYPE
		{
			get { return AnnotationTypeEnu.Circle; }
		}

		/// <summary>
		/// Used for clickable area (usefull for clicking on un-filled areas).<para/>
		/// Actually not a region but a border about the circle, also not really a selectable region, but rather something
		/// used when hit testing ink annotations.
		/// </summary>
		protected Region m_oSelectRegion;
		/// <summary>
		/// Cached scale used to call <see cref="CreateSelectableRegion"/>.
		/// </summary>
		protected float m_fCachedSelectRegionScale;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pDoc">
		/// <see cref="Document"/>
		/// </param>
		/// <param name="pParent">
		/// <see cref="Page"/>
		/// </param>
		/// <param name="pDict">
		/// <see cref="PDFDictionary"/>
		/// </param>
		internal AnnotationCircle(Document pDoc, Page pParent, PDFDictionary pDict)
			: base(pDoc, pParent, pDict)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pDoc">The document.</param>
		/// <param name="pParent">The page.</param>
		internal AnnotationCircle(Document pDoc, Page pParent) :
			base(pDoc, pParent)
		{
			// Only circles created from scratch start with a 1-unit border.
			m_fBorderWidth = 1f;
		}

		/// <summary>
		/// Get the diameter of this circle scaled. Will return 0 if the circle has not been scaled.
		/// </summary>
		/// <returns>
		/// The diameter of this circle scaled, otherwise 0 if <see cref="m_oMeasure"/> is null.
		/// </returns>
		public float GetDiameterScaled()
		{
			//check to see if the circle has been scaled
			if (m_oMeasure == null)
			{
				return 0.0f;
			}

			//Width is the distance between the midpoints of the line segments on the edges of the circle.
			PointF pointA = GraphicUtil.MidPoint(new PointF(m_rRectangle.Left, m_rRectangle.Top), new PointF(m_rRectangle.Left, m_rRectangle.Bottom));
			// The midpoints of the left and right edges are measured, so this is the rectangle
			// width. For an ellipse the height is ignored.
			PointF pointB = GraphicUtil.MidPoint(new PointF(m_rRectangle.Right, m_rRectangle.Top), new PointF(m_rRectangle.Right, m_rRectangle.Bottom));
			PointF[] points = new PointF[] {pointA, pointB};

			//Apply rotation
			Matrix matrix = new Matrix();
			PointF center = GraphicUtil.MidPoint(pointA, pointB);
			// Rotating about the centre keeps the distance equal to the width. Only the direction
			// of the segment changes before it is measured.
			matrix.RotateAt(this.Rotation, center);
			matrix.TransformPoints(points);

			//Find the scaled length between the two points. This is often / will often be the diameter.
			return GraphicUtil.LineLengthScaled(points[0], points[1], m_oMeasure);
		}

		/// <summary>
		/// Moves to bounding box.
		/// </summary>
		/// <param name="pGroupBox">The group box.</param>
		/// <param name="pOffsetX">The offset x.</param>
		/// <param name="pOffsetY">The offset y.</param>
		/// <param name="pScaleX">The scale x.</param>
		/// <param name="pScaleY">The scale y.</param>
		public override void MoveToBoundingBox(RectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY)
		{
			// Edit comes before the rectangle changes and Rebuild after it, the same order used in
			// MoveControlPoint.
			Edit();
			// Each corner is scaled about the group origin and then offset. With group X 100, rect
			// X 150, scale 2 and offset 10, the result is (50*2)+10+100 = 210.
			PointF pointTopLeft = new PointF((((m_rRectangle.X - pGroupBox.X) * pScaleX) + pOffsetX) + pGroupBox.X, (((m_rRectangle.Y - pGroupBox.Y) * pScaleY) + pOffsetY) + pGroupBox.Y);
			PointF pointBottomRight = new PointF((((m_rRectangle.X + m_rRectangle.Width - pGroupBox.X) * pScaleX) + pOffsetX) + pGroupBox.X, (((m_rRectangle.Y + m_rRectangle.Height - pGroupBox.Y) * pScaleY) + pOffsetY) + pGroupBox.Y);
			m_rRectangle = PDFRectangle.GetRectangle(pointTopLeft, pointBottomRight);
			Rebuild();
		}

		/// <summary>
		/// Moves to control point.
		/// </summary>
		/// <param name="pControlPoint">The control point.</param>
		/// <param name="pPoint">The point.</param>
		public override void MoveControlPoint(ControlPoint pControlPoint, PointF pPoint)
		{
			// Group scale handles go to the base class. Every other handle resizes only this
			// rectangle.
			if ((pControlPoint.Group) && (pControlPoint.BallType == ControlPoint.TypeEnum.Scale))
			{
				base.MoveControlPoint(pControlPoint, pPoint);
			}
			else
			{
				Edit();
				m_rRectangle = CalculateNewRectangle(pControlPoint, pPoint);
				Rebuild();
			}
		}

		/// <summary>
		/// Gets the selectable region.
		/// </summary>
		/// <param name="pDocRotation">The document rotation.</param>
		/// <param name="pScale">The scale.</param>
		/// <param name="pBaseScale">The base scale.</param>
		/// <returns></returns>
		public override Region GetSelectableRegion(int pDocRotation, float pScale, float pBaseScale)
		{
			// The region is rebuilt only when the zoom scale changes; otherwise the instance built
			// for that scale is returned again.
			if (!PDFUtil.CompareFloat(m_fCachedSelectRegionScale, pScale))
			{
				CreateSelectableRegion(pScale);
			}
			Debug.Assert(m_oSelectRegion != null);

			return m_oSelectRegion;
		}

		/// <summary>
		/// Create a selectable region.
		/// </summary>
		/// <param name="pScale"></param>
		/// <remarks>
		/// What we're creating is not really a selectable area, but rather an area that will be used when hit testing
		/// ink annotations.
		/// </remarks>
		public virtual void CreateSelectableRegion(float pScale)
		{
			// The scale is stored before the early return. A later call with the same non-positive
			// scale therefore does not retry, and the region stays null.
			m_fCachedSelectRegionScale = pScale;

			if (m_oSelectRegion != null)
			{
				m_oSelectRegion.Dispose();
				m_oSelectRegion = null;
			}

			if (pScale <= 0.0f)
			{
				Debug.Assert(pScale > 0.0f);
				return;
			}

			const float MAX_ZOOM_USED = 10;
			float cleanScale = Math.Min(pScale, MAX_ZOOM_USED);
			// The hit band is a fixed screen distance turned into page units, capped at 10x zoom.
			// At scale 2 the band is half of SELECTABLE_REGION_RADIUS. At scale 25 it is one
			// tenth, the same as at 10.
			float selectableDist = GraphicUtil.SELECTABLE_REGION_RADIUS * (1 / cleanScale);
			float outerOffsetExtra = selectableDist + (m_fBorderWidth / 2.0f);
			float partialInnerOffset = selectableDist + (m_fBorderWidth / 2.0f);
			if (m_oLineStyleData != null)
			{
				Debug.Assert(Common.CanHaveLineEndings(this));
				// These out parameters replace the half-border padding computed above, so the band
				// distance has to be added back afterwards.
				m_oLineStyleData.GetResizePaddingOverride(false, m_fBorderWidth, out outerOffsetExtra, out partialInnerOffset);
				outerOffsetExtra += selectableDist;
				partialInnerOffset += selectableDist;
			}

			/////////////////////////
			/// establish the outer bounds of the area that can be selected

			Debug.Assert(outerOffsetExtra >= 0.0f);
			GraphicsPath outerPath = new GraphicsPath();
			RectangleF outerRect = m_rRectangle;
			outerRect.Inflate(outerOffsetExtra, outerOffsetExtra);
			outerPath.AddEllipse(outerRect);
			// The path goes through the same matrix as the appearance, so the region lines up with
			// the drawn shape.
			this.ThroughTheAAMatrix(outerPath);

			m_oSelectRegion = new Region(outerPath);
			outerPath.Dispose();

			/////////////////////////
			/// but if the fill is transparent, then we don't want the area that can be selected to be the whole region
			/// bounded by the outside edge, we just want to keep the region around the edge of the circle

			if (IsColorTransparent(m_oInteriorColor) && !HasHatchPattern)
			{
				GraphicsPath innerPath = new GraphicsPath();
				RectangleF innerRect = m_rRectangle;
				//I'm not sure about either of these values
				innerRect.Inflate(-partialInnerOffset, -partialInnerOffset);
				innerPath.AddEllipse(innerRect);
				this.ThroughTheAAMatrix(innerPath);
				// The inner ellipse lies inside the outer one, so Xor removes it and leaves the
				// ring.
				m_oSelectRegion.Xor(innerPath);
				innerPath.Dispose();
			}

			/////////////////////////
			/// if the border is cloudy, we need to treat specially

			if (IsCloudy)
			{
				float cloudRadius;
				PointF[] clouds = GetCloudPointsWCenter(m_rRectangle, m_fBorderEffectIntensity, m_bBorderEffectInverted, out cloudRadius, true);
				// Cloud centres use the same matrix as the outline. Unioning the cloud circles
				// keeps the bumps that stick out past the ellipse clickable.
				this.ThroughTheAAMatrix(clouds);
				GraphicsPath cloudPath = new GraphicsPath();

				foreach (PointF cloud in clouds)
				{
					cloudPath.AddEllipse(cloud.X - cloudRadius, cloud.Y - cloudRadius, cloudRadius * 2, cloudRadius * 2);
				}

				m_oSelectRegion.Union(cloudPath);
				cloudPath.Dispose();
			}
		}

		/// <summary>
		/// Sets the subject.
		/// </summary>
		public override void SetSubject()
		{
			// Conforms with Acrobat
			m_sSubject = CIRCLE_SUBJECT;
			DecOut[KEY_SUBJ] = new PDFTextString(m_sSubject).Encode();
		}

		/// <summary>
		/// Creates a default <see cref="AnnotationCircle"/>.
		/// </summary>
		protected override void CreateDefault()
		{
			base.CreateDefault();

			// Set circular specific properties
			DecOut[KEY_SUBTYPE] = new PDFName(LE_CIRCLE, false);
		}

		/// <summary>
		/// Draw the <see cref="AnnotationCircle"/>'s properties to the 
		/// <see cref="IPDFGraphics"/> object.
		/// </summary>
		/// <param name="pPDFGraphics">
		/// <see cref="IPDFGraphics"/> object to draw with
		/// </param>
		/// <param name="pRect">
		/// <see cref="Rectangle"/> to draw to
		/// </param>
		public override void DrawProperties(APDFGraphics pPDFGraphics, Rectangle pRect)
		{
			if (IsCloudy)
			{ // when drawing a ring, we want it to be very obvious what it is
				int size;
				Rectangle adjustedRect;
				if (m_bBorderEffectInverted)
				{
					// Inverted clouds are previewed at twice the row height and raised 7 px.
					// Normal clouds use height/1.5 and are lowered 2 px. A 24 px row gives 48 or
					// 16, centred horizontally.
					int normalSize = (int)(pRect.Height * 2.0f);
					size = normalSize;
					adjustedRect = new Rectangle(pRect.X + (pRect.Width - size) / 2, pRect.Y - 7, size, size);
				}
				else
				{
					int normalSize = (int)(pRect.Height / 1.5f);
					size = normalSize;
					adjustedRect = new Rectangle(pRect.X + (pRect.Width - size) / 2, pRect.Y + 2, size, size);
				}
				DrawCloudRect(pPDFGraphics, adjustedRect, 2.0f, m_bBorderEffectInverted, m_oColor, m_oInteriorColor, true, !IsColorTransparent(m_oInteriorColor));
				return;
			}

			// A square as tall as the row is centred horizontally, so the preview is a true
			// circle. For 100x20 the offset is 40.
			Rectangle drawRect = new Rectangle(pRect.X + ((pRect.Width - pRect.Height) / 2), 
				pRect.Y - 1, pRect.Height, pRect.Height);

			// Fill in circle with interior color
			if (!IsColorTransparent(m_oInteriorColor))
			{
				using (IPDFBrush brush = pPDFGraphics.CreateBrush(m_oInteriorColor))
				{
					pPDFGraphics.FillEllipse(brush, drawRect);
				}
			}

			// Outline circle with border color if width not zero
			if (m_fBorderWidth != 0.0f)
			{
				IPDFPen pen = pPDFGraphics.CreatePen(m_oColor, m_fBorderWidth);

				// Dash pattern
				if (m_eBorderStyle == Annotation.BorderStyleEnu.Dashed)
				{
					// The scaled pattern has to be refreshed before it is read.
					UpdateBorderPattern();
					pen.DashPattern = m_fBorderPatternScaled;
				}
				pPDFGraphics.DrawEllipse(pen, drawRect);
				pen.Dispose();
			}
		}

		#region Data Methods

		/// <summary>
		/// Lets subclasses reach the base RebuildData while skipping this class's override.
		/// </summary>
		protected void BaseRebuildData()
		{
			base.RebuildData();
		}

		protected override void RebuildData()
		{
			// Make sure the subtype of LE exists
			DecOut[KEY_SUBTYPE] = new PDFName(LE_CIRCLE, false);

			// Use the border color to determine what the user intended for the shape; if there
			// is no border, or the border is too small to see then we only draw a fill.
			RectangleF borderRect = new RectangleF(m_rRectangle.X + m_fBorderWidth / 2.0f, m_rRectangle.Y + m_fBorderWidth / 2.0f,
													m_rRectangle.Width - m_fBorderWidth, m_rRectangle.Height - m_fBorderWidth);

			//build the form objects
			bool blended = m_eBlendMode != BlendModeEnum.Normal;
			FormObject ContentForm, ResourcesForm;
			bool hidden, noview;
			BuildFormObjects(blended, out ContentForm, out ResourcesForm, out hidden, out noview);
			PDFContentBuilder cb = new PDFContentBuilder();
			// The BBGS state is only written when either opacity is below 1. Otherwise a BBGS left
			// from an earlier rebuild is removed so an old opacity does not carry over.
			if (m_fOpacity != 1f || m_fOpacityFill != 1f)
			{
				PDFExtendedGraphicsState gs = AddGraphicsState(ContentForm);
				gs.AlphaFill = (double)m_fOpacityFill;
				gs.AlphaStroke = (double)m_fOpacity;
				cb.SetGraphicsState("BBGS");
			}
			else
			{
				PDFDictionary state = ContentForm.GetResource(RES_KEY_EXTGSTATE, "BBGS") as PDFDictionary;
				if (state != null) // manually clear the resource so it doesn't exist in the dictionary even when empty
				{
					ContentForm.SetResource(RES_KEY_EXTGSTATE, "BBGS", null);
				}
			}

			cb.SetStrokeRGB(m_oColor);
			cb.SetLineWidth(m_fBorderWidth);
			if (m_eBorderStyle == BorderStyleEnu.Dashed)
			{
				cb.SetDashPattern(m_fBorderPatternUnscaled, 0);
			}

			// Fill Circle
			bool fillDesired = false;
			if (HasHatchPattern)
			{ //set up any hatch drawing if needed
				// The hatch is either rebuilt or re-registered from the cached hatchBytes. In both
				// cases the pattern rotation adds the page rotation to the annotation rotation.
				if (RebuildHatch)
				{
					TilingCellBuilder hatchBuilder = CreateHatchPatternTilingCellBuilder(ContentForm, KEY_PATTERN_RESOURCE);
					hatchBytes = hatchBuilder.Build();
					m_oHatch.SetTilingCellBuilder(hatchBuilder, m_oHatchColor, m_oInteriorColor, m_fRotation + m_oPage.Rotate, m_fHatchScale);
				}
				else
				{
					SetPatternResource(ContentForm, hatchBytes, KEY_PATTERN_RESOURCE, m_fRotation + m_oPage.Rotate, m_fHatchScale);
				}

				cb.SetFillColorSpace(PDFContentBuilder.ColorSpaceEnu.Pattern);
				cb.SetFillColor(KEY_PATTERN_RESOURCE);
				fillDesired = true;
			}
			else
			{ //even if there is no hatch we still need to make sure we don't have leftover stuff
				// Removes a pattern resource left behind after the hatch was turned off.
				DeleteHatchPatternResource(ContentForm, KEY_PATTERN_RESOURCE);

				if (!IsColorTransparent(m_oInteriorColor))
				{
					cb.SetFillRGB(m_oInteriorColor);
					fillDesired = true;
				}
			}

			///////////////////
			/// actually draw the circle

			// If the border is cloudy, we ignore the line style
			if (IsCloudy)
			{
				// Clouds are built from the full rectangle, not the inset border rectangle.
				this.DrawCloudRectAP(cb, m_rRectangle, m_fBorderEffectIntensity, m_bBorderEffectInverted, m_oInteriorColor, true, fillDesired);
			}
			else if (m_oLineStyleData != null)
			{ // otherwise we need to get specific if there is a line ending
				// With a line style, the fill is painted first on its own. The outline is drawn
				// afterwards by the line style, on top of the fill.
				if (fillDesired)
				{
					cb.Ellipse(borderRect);
					cb.Fill();
				}
				List<PolyPointItem> polyPointItems = GraphicUtil.ConvertEllipseToBezierPolyPoints(borderRect);
				m_oLineStyleData.DrawStreamOverride(m_oPage, ContentForm, cb, polyPointItems, true, m_oColor, m_fBorderWidth, m_fOpacity, m_fOpacityFill);
			}
			else
			{
				cb.Ellipse(borderRect);

				// Determine if we should fill, stroke, or fill and stroke
				if (m_fBorderWidth == 0.0f)
				{
					if (fillDesired)
					{
						cb.Fill();
					}
				}
				else if (fillDesired)
				{
					cb.FillStroke();
				}
				else
				{
					cb.Stroke();
				}
			}

			// Set bounding box for drawing operator and set RD key
			PDFArray rd = new PDFArray();
			RectangleF boundingBox;
			if (IsCloudy || m_oLineStyleData != null)
			{
				// Clouds and line styles can reach past the rectangle, so RD is measured from the
				// built content. If rect X is 10, box X is 4, box width is 120 and rect width is
				// 100, then left is 6 and right is 120-6-100 = 14.
				boundingBox = cb.GetBoundingBox(m_fBorderWidth);

				//build the real data array from the bounding boxes
				float left = m_rRectangle.X - boundingBox.X;
				float top = m_rRectangle.Y - boundingBox.Y;
				float right = boundingBox.Width - left - m_rRectangle.Width;
				float bottom = boundingBox.Height - top - m_rRectangle.Height;

				rd.Add(new PDFNumber(left));
				rd.Add(new PDFNumber(top));
				rd.Add(new PDFNumber(right));
				rd.Add(new PDFNumber(bottom));
			}
			else
			{
				boundingBox = m_rRectangle;
				// A plain ellipse only grows by half the stroke. A border of 2 gives RD [1 1 1 1].
				float rd_offset = m_fBorderWidth / 2.0f;
				boundingBox.Inflate(rd_offset, rd_offset);
				rd.Add(new PDFNumber(rd_offset)); rd.Add(new PDFNumber(rd_offset));
				rd.Add(new PDFNumber(rd_offset)); rd.Add(new PDFNumber(rd_offset));
			}

			DecOut[KEY_RD] = rd;

			//finish off the building of things
			PostRebuildData(ContentForm, ResourcesForm, hidden, noview, cb, boundingBox, "N", m_eBlendMode, 1f, 1f);

			// Call base
			base.RebuildData();
		}

		/// <summary>
		/// Parse data from PDFDictionary.
		/// </summary>
		/// <param name="pBuildStreams">
		/// Build the appearance streams false/true.
		/// </param>
		/// <param name="pApplyUserUnitScale">
		/// Apply UserUnit scale.
		/// </param>
		protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
		{
			base.ParseData(pBuildStreams, pApplyUserUnitScale);

			//build the per zoom cachables
			CreateSelectableRegion(m_fCachedSelectRegionScale);
		}

		/// <summary>
		/// Lets subclasses reach the base ParseData without rebuilding the selectable region.
		/// </summary>
		protected void BaseParseData(bool pBuildStreams, bool pApplyUserUnitScale)
		{
			base.ParseData(pBuildStreams, pApplyUserUnitScale);
		}

		#endregion Data Methods

		#region Draw methods

		internal override void DrawNoApStream(APDFGraphics g, RectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
	{
			Debug.Assert(g != null && pRectangleF != null);

		var borderColor = pDrawParams.CorrectColor(m_oColor);
		var interiorColor = pDrawParams.CorrectColor(m_oInteriorColor);
		var drawInteriorColor = !IsColorTransparent(interiorColor);

		// We ignore the line style when we have a cloudy border
		if (IsCloudy)
		{
				this.DrawCloudRect(g, m_rRectangle, m_fBorderEffectIntensity, m_bBorderEffectInverted, borderColor, interiorColor, true, drawInteriorColor);
			return;
		}

		// Draw the Circle
		RectangleF rect = m_rRectangle;
		// Same half-width inset as the saved appearance, so both drawings match.
		rect.Inflate(-m_fBorderWidth / 2.0f, -m_fBorderWidth / 2.0f);

		if (m_eBlendMode != BlendModeEnum.Normal)
		{
				g.EnableBlendMode();
				// The byte cast truncates: opacity 0.5 gives 127.
				g.SetTransparencyState(m_eBlendMode, (byte)(m_fOpacity * 255.0f), (byte)(m_fOpacityFill * 255.0f));
		}

		// Draw - Outline/fill
		if (drawInteriorColor)
		{
				if (m_fOpacityFill < 1f)
					interiorColor = Color.FromArgb((byte)(m_fOpacityFill * 255.0f), interiorColor);
				var brush = g.CreateBrush(interiorColor);
				g.FillEllipse(brush, rect);
				brush.Dispose();
			}

			if (m_fBorderWidth > 0.0f)
			{
				if (m_fOpacity < 1f)
				borderColor = Color.FromArgb((byte)(m_fOpacity * 255.0f), borderColor);
				IPDFPen pen = g.CreatePen(borderColor, m_fBorderWidth);
				if (m_eBorderStyle == BorderStyleEnu.Dashed)
				{
					// This uses the unscaled pattern, while DrawProperties uses the scaled one.
					pen.DashPattern = m_fBorderPatternUnscaled;
				}
				g.DrawEllipse(pen, rect);

				pen.Dispose();
			}
		}
		#endregion Draw methods
	}
}
