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
	/// Represents a PDF CircleArc annotation.
	/// </summary>
	/// <remarks>
	/// Inherits from the circle annotation but adds the types/IT entry and the
	/// angle manipulation.
	/// </remarks>
	public class AnnotationArc : AnnotationCircle
	{
		#region Types, Constants and Data
		/// <summary>
		/// The name of this class.  Used by <see cref="Annotation.GetTypeInternal"/>
		/// to create an instance of this class.
		/// </summary>
		public new const string NAME = "DradeZa.Annotations.AnnotationArc";

		/// <summary>
		/// The dictionary key for the IT value associated with circleArcs
		/// </summary>
		public const string KEY_CIRCLEARC = "CircleArc";

		/// <summary>
		/// The dictionary key for the angle 1 entry
		/// </summary>
		private const string KEY_ANGLE1 = "Angle1";

		/// <summary>
		/// The dictionary key for the angle 2 entry
		/// </summary>
		private const string KEY_ANGLE2 = "Angle2";

		/// <summary>
		/// The dictionary key for the center point
		/// </summary>
		private const string KEY_CENTER = "Center";

		/// <summary>
		/// bounding box angle 1 - relative to positive x-axis (e.g. from 3 o'clock to 1 o'clock)
		/// </summary>
		private float m_fAngle1 = 0;

		/// <summary>
		/// bounding box angle 2 - relative to positive x-axis (e.g. from 3 o'clock to 1 o'clock)
		/// </summary>
		private float m_fAngle2 = 0;

		/// <summary>
		/// control point for start of arc
		/// </summary>
		private ControlPoint m_oControlPointStart;

		/// <summary>
		/// control point for end of arc
		/// </summary>
		private ControlPoint m_oControlPointEnd;
		#endregion

		#region Construction/Destruction
		internal AnnotationArc(Page pParent, PDFDictionary pDict) : base(pParent, pDict) {}

		internal AnnotationArc(Page pParent) : base(pParent)
		{
			m_fBorderWidth = 1.0f;
			m_sIT          = KEY_CIRCLEARC;
		}
		#endregion

		#region GetData/SetData
		/// <summary>
		/// Collects Angle1, Angle2 and Center from this object's PDFdictionary
		/// </summary>
		/// <param name="pDict">This object's pdfdictionary</param>
		/// <param name="pGetDataFlgs">flags specific to loading in an annotation</param>
		/// <returns>An empty string.  GetData implementations should signal an issue
		/// via an exception.</returns>
		internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
		{
			GetDataItem(pDict, KEY_ANGLE1);
			GetDataItem(pDict, KEY_ANGLE2);
			GetDataItem(pDict, KEY_CENTER);

			return base.GetData(pDict, pGetDataFlgs);
		}

		/// <summary>
		/// Attaches all this object's properties to its PDF dictionary.
		/// </summary>
		/// <param name="pDict">This object's pdfdictionary</param>
		internal override void SetData(PDFDictionary pDict)
		{
			SetDataItem(pDict, KEY_ANGLE1);
			SetDataItem(pDict, KEY_ANGLE2);
			SetDataItem(pDict, KEY_CENTER);

			base.SetData(pDict);
		}
		#endregion

		#region Properties
		/// <summary>
		/// The annotation type.
		/// </summary>
		public override AnnotationTypeEnu TYPE
		{
			get { return AnnotationTypeEnu.Arc; }
		}

		/// <summary>
		/// Control capability for the this annotation.
		/// </summary>
		public override AnnotationPropertyEnu SupportedProperties
		{
			get
			{
				AnnotationPropertyEnu eProperties = base.SupportedProperties;
				// XOR toggles these two flags, so each is removed only if the base reports it and
				// would be added if the base lacks it; a plain mask would always clear them.
				eProperties ^= AnnotationPropertyEnu.LineEffect ^ AnnotationPropertyEnu.Mirror;
				return eProperties;
			}
		}

		/// <summary>
		/// bounding box angle 1 - relative to positive x-axis (e.g. from 3 o'clock to 1 o'clock)
		/// </summary>
		public float Angle1
		{
			get { return m_fAngle1; }
			set { m_fAngle1 = value; }
		}

		/// <summary>
		/// bounding box angle 2 - relative to positive x-axis (e.g. from 3 o'clock to 1 o'clock)
		/// </summary>
		public float Angle2
		{
			get { return m_fAngle2; }
			set { m_fAngle2 = value; }
		}

		/// <summary>
		/// control point near the start of the arc
		/// </summary>
		public ControlPoint ControlPointStart
		{
			get
			{
				return m_oControlPointStart;
			}
		}

		/// <summary>
		/// control point near the end of the arc
		/// </summary>
		public ControlPoint ControlPointEnd
		{
			get
			{
				return m_oControlPointEnd;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Sets the visible bounds of the arc (the allowable arc sweeps from 
		/// angle1 counterclockwise to angle2).
		/// </summary>
		/// <param name="pRect">visible bounds which the sweep is constrained</param>
		/// <param name="pAngle1">starting angle relative to the positive x-axis</param>
		/// <param name="pAngle2">ending angle relative to the positive x-axis</param>
		public void SetArc(BBRectangleF pRect, float pAngle1, float pAngle2)
		{
			m_rRectangle = pRect;
			m_fAngle1    = pAngle1;
			m_fAngle2    = pAngle2;
		}

		/// <summary>
		/// Sets the subject for this annotation to specific text.
		/// </summary>
		public override void SetSubject()
		{
			m_sSubject = Resources.MsgSubjectArc;
			m_oDict[KEY_SUBJ] = new PDFTextString(m_sSubject).Encode();
		}

		/// <summary>
		/// Takes care of common code to the NormalizeRectangle method.
		/// </summary>
		/// <param name="pOriginalRotation">
		/// The rotation this page has normally.  This value normally is either 0, 90, 180, or 270.  Default
		/// rotation is 0.
		/// </param>
		/// <param name="pMultiSelect"></param>
		public override void Normalize(int pOriginalRotation, bool pMultiSelect)
		{
			if (pOriginalRotation != 0)
			{
				// rotating pOriginalRotation, so rotate this angle as well
				m_fAngle1 -= pOriginalRotation;
				m_fAngle2 -= pOriginalRotation;
				// A single add of 360 keeps angles in 0..360 only if they started in 0..360 and
				// the rotation is at most 360; e.g. 30 - 90 = -60 becomes 300.
				if (m_fAngle1 < 0) m_fAngle1 += 360;
				if (m_fAngle2 < 0) m_fAngle2 += 360;
			}

			base.Normalize(pOriginalRotation, pMultiSelect);
		}

		/// <summary>
		/// Does the complement to NormalizeRectangle
		/// </summary>
		/// <param name="pPoint">
		/// The point the ctrl-pt was at when the user picked it up.  This point so far is in Page, not
		/// rotated coordinate space (no offsets have been applied to it).
		/// </param>
		/// <param name="pMultiSelect">
		/// True if this method is being called as a result of a multi-selection.
		/// </param>
		public override void PositionNormalized(BBPointF pPoint, bool pMultiSelect)
		{
			int fPageRotate = Page.Rotate;
			if (fPageRotate != 0)
			{
				// rotating pOriginalRotation, so rotate this angle as well
				m_fAngle1 += fPageRotate;
				m_fAngle2 += fPageRotate;

				// Mirrors Normalize: adding the page rotation undoes its subtraction, e.g. 300 +
				// 90 = 390 becomes 30. An exact 360 is kept as 360, not 0.
				if (m_fAngle1 > 360) m_fAngle1 -= 360;
				if (m_fAngle2 > 360) m_fAngle2 -= 360;
			}

			base.PositionNormalized(pPoint, pMultiSelect);
		}

		/// <summary>
		/// Creates the hit tester.
		/// </summary>
		/// <param name="pScale">Base scaling factor to use</param>
		public override void CreateHitTester(float pScale)
		{
			m_fCachedHitTesterScale = pScale;

			if (m_oHitTester != null)
			{
				m_oHitTester.Dispose();
				m_oHitTester = null;
			}

			if (pScale > 0)
			{
				// Capping the scale stops the selectable band from shrinking toward zero at high
				// zoom; at 20x the band still uses 10x.
				float fScale = Math.Min(pScale, 10F);	// cap at 10x max

				// Calculate the selectable region of the circle.
				// Adjust for the current scale so that the selectable area is constant on screen.
				// Make sure to take the linewidth into account as well
				//	for when the user picks the border.  Otherwise parts of 
				//	the border could not be selected.
				float fSelectableRegion = GraphicUtil.SELECTABLE_REGION_RADIUS * (1 / fScale);

				// Half the border width is added because the stroke is centred on the path, so
				// half of it lies on each side.
				float fOuterOffset = fSelectableRegion + (m_fBorderWidth / 2);
				float fInnerOffset = fSelectableRegion + (m_fBorderWidth / 2);

				if (m_oLineStyleData != null)
				{
					// Line styles can widen the stroke unevenly, so the offsets they report
					// replace the defaults before the pick margin is added back.
					m_oLineStyleData.GetBorderOffsets(false, m_fBorderWidth, out fOuterOffset, out fInnerOffset);

					fOuterOffset += fSelectableRegion;
					fInnerOffset += fSelectableRegion;
				}

				BBPointF oCenter = GraphicUtil.FindCenter(m_rRectangle);
				// Radii are measured to the stroke centreline, which sits half a border width
				// inside the rectangle; a 100-wide rectangle with a 4 border gives radius 48.
				float fRadiusX   = (m_rRectangle.Width  - m_fBorderWidth) / 2.0f;
				float fRadiusY   = (m_rRectangle.Height - m_fBorderWidth) / 2.0f;

				m_oHitTester = WinHitTestFactory.CreateArcHitTester(
					oCenter,	
					fRadiusX,	
					fRadiusY,	
					fOuterOffset,
					fInnerOffset,
					m_fAngle1,	
					m_fAngle2, 
					IsColorTransparent(m_oInteriorColor) && !HasHatchPattern,
					AAMatrix);
			}
		}

		internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
		{
			// shared with base
			pCPD.DefineRectangularControlPoints(m_rRectangle, true, false, true);

			BBPointF oCenter = GraphicUtil.FindCenter(m_rRectangle);
			var fRadiusX     = m_rRectangle.Width / 2.0f;
			var fRadiusY     = m_rRectangle.Height / 2.0f;

			ArcBuilder arc = new ArcBuilder(oCenter, fRadiusX, fRadiusY, m_fAngle1, m_fAngle2);

			// Arc ends are worked out in unrotated space and then passed through the annotation's
			// matrix, so the handles follow rotation.
			BBPointF bezStart = ThroughTheAAMatrix(arc.Start);
			BBPointF bezEnd = ThroughTheAAMatrix(arc.End);

			// Handles are created once and then only moved, so references held by ControlPointData
			// stay valid across redefinitions.
			if (m_oControlPointStart == null)
			{
				m_oControlPointStart = new ControlPoint(this, bezStart, ControlPoint.TypeEnum.Normal, ControlPoint.CursorTypeEnum.All, false);
				pCPD.ControlPoints.Add(m_oControlPointStart);
			}
			else
			{
				m_oControlPointStart.PointF = bezStart;
			}

			if (m_oControlPointEnd == null)
			{
				m_oControlPointEnd = new ControlPoint(this, bezEnd, ControlPoint.TypeEnum.Normal, ControlPoint.CursorTypeEnum.All, false);
				pCPD.ControlPoints.Add(m_oControlPointEnd);
			}
			else
			{
				m_oControlPointEnd.PointF = bezEnd;
			}

			BaseDefineControlPoints(pCPD, pResetAnchor);
		}

		protected override void ControlPointDataRelease()
		{
			base.ControlPointDataRelease();

			// m_oControlPointStart and m_oControlPointEnd are released as part of base control points so they should just be made null here
			m_oControlPointStart = null;
			m_oControlPointEnd = null;
		}

		/// <summary>
		/// Parses the dictionary and the properties of the current annotatiion object into class variables.
		/// This should be called after all subclasses are finished with the parsing process;
		/// </summary>
		protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
		{
			// Base parsing runs first so the rectangle and border width are loaded before the hit
			// tester is rebuilt below.
			BaseParseData(pBuildStreams, pApplyUserUnitScale);


			// Angle 1
			var oAngle1 = m_oDict[KEY_ANGLE1] as PDFNumber;
			// A missing or non-numeric angle reads as 0.
			m_fAngle1 = oAngle1 != null ? oAngle1.ValueFloat : 0;

			// Angle 2
			var oAngle2 = m_oDict[KEY_ANGLE2] as PDFNumber;
			m_fAngle2  = oAngle2 != null ? oAngle2.ValueFloat : 0;

			// Create the hit tester for the current annotation.
			CreateHitTester(m_fCachedHitTesterScale);
		}

		public override void Mirror(MirrorModeEnum pMode)
		{
			// Calculate center
			var oCenter = GraphicUtil.FindCenter(m_rRectangle);

			// First move start and end points so matrix transforms work properly independent of
			// radius bias for width and height slightly trimming the visible arc (since the 
			// bounding rectangle is never the visible arc).

			// Use this point to record the visible start of the arc
			var oStart = m_oControlPointStart.PointF;
			var oEnd = m_oControlPointEnd.PointF;

			// Account for this annotations rotation
			BBMatrix oRotOffsetMatrix = BBMatrix.Identity;
			oRotOffsetMatrix.RotateAt(Rotation, oCenter);
			oStart = oRotOffsetMatrix.TransformPoint(oStart);
			oEnd = oRotOffsetMatrix.TransformPoint(oEnd);
            
			// Perform mirroring operations
			var transform = BBMatrix.Identity;
			// Translate, scale, translate back: the mirror is about the rectangle center, not the
			// page origin.
			transform.Translate(oCenter.X, oCenter.Y);

			// For the appearance, the opportunity of having rotation%360 == (90 or 270) is unknown, since
			// the mirrorring will extend beyond its normal arbitrary scaling
			bool bRotated = m_oPage.Rotate == 90 || m_oPage.Rotate == 270;

			switch (pMode)
			{
				case MirrorModeEnum.Horizontal:
					if (bRotated)
						transform.Scale(1, -1);
					else
						transform.Scale(-1, 1);
					break;
				case MirrorModeEnum.Vertical:
					if (bRotated)
						transform.Scale(-1, 1);
					else
						transform.Scale(1, -1);
					break;
				default:
					break;
			}

			transform.Translate(-oCenter.X, -oCenter.Y);

			// mirror the start and end points about the center
			oStart = GraphicUtil.TransformPoint(transform, oStart);
			oEnd = GraphicUtil.TransformPoint(transform, oEnd);

			// Calculate new angles
			var newStart = oStart - oCenter;
			var newEnd = oEnd - oCenter;

			// Atan2 yields -180..180, so the stored angles can be negative after a mirror, unlike
			// the 0..360 range kept by Normalize.
			Angle2 = BBMath.RadiansToDegree((float)Math.Atan2(newStart.Y, newStart.X));
			// Start and end are swapped on purpose: mirroring reverses the sweep direction, so the
			// old start becomes the new end to keep the arc sweeping counterclockwise from Angle1
			// to Angle2.
			Angle1 = BBMath.RadiansToDegree((float)Math.Atan2(newEnd.Y, newEnd.X));
		}
		#endregion

		#region Data Methods
		/// <summary>
		/// Appearance options for building the arc's main form.
		/// </summary>
		internal class ArcAppearanceOptions : AnnotationRectBase.RectBaseAppearanceOptions
		{
			public float Angle1;
			public float Angle2;
		}

		internal static void InitializeMainForm(GroupFormObject gfo, ArcAppearanceOptions options)
		{
			var mf = gfo.Main;

			// The drawn ellipse is inset by half the border width so the stroke stays inside the
			// annotation rectangle.
			var bbox = new BBRectangleF(
				options.Rectangle.X + options.BorderWidth / 2,
				options.Rectangle.Y + options.BorderWidth / 2,
				options.Rectangle.Width - options.BorderWidth,
				options.Rectangle.Height - options.BorderWidth);

			var pcb = new PDFContentBuilder();

			// Any opacity below 1 needs an extended graphics state; otherwise an old one is
			// removed so a stale alpha is not applied.
			if (options.Opacity != 1.0f || options.OpacityFill != 1.0f)
			{
				// Parent will be set when matrix is attached
				var egs = GetExtendedGraphicsState(mf);
				egs.AlphaFill = options.OpacityFill;
				egs.AlphaStroke = options.Opacity;
				pcb.SetGraphicsState(EXTENDED_GRAPHICS_STATE_NAME);
			}
			else
			{
				if (mf.GetResource(RES_KEY_EXTGSTATE, EXTENDED_GRAPHICS_STATE_NAME) is PDFDictionary)
					mf.SetResourcePtr(RES_KEY_EXTGSTATE, EXTENDED_GRAPHICS_STATE_NAME, null);
			}

			pcb.SetStrokeRGB(options.Color);
			pcb.SetLineWidth(options.BorderWidth);
			if (options.BorderStyle == BorderStyleEnu.Dashed)
				pcb.SetDashPattern(options.BorderPattern, 0);

			bool bHasFillColor = false;
			if (options.HatchPatternResourceKey != null)
			{
				pcb.SetFillColorSpace(PDFContentBuilder.ColorSpaceEnu.Pattern);
				pcb.SetFillColor(options.HatchPatternResourceKey);
				bHasFillColor = true;
			}
			else if (!IsColorTransparent(options.InteriorColor))
			{
				pcb.SetFillRGB(options.InteriorColor);
				bHasFillColor = true;
			}

			BBPointF oCenter = GraphicUtil.FindCenter(bbox);
			var fRadiusX = bbox.Width / 2.0f;
			var fRadiusY = bbox.Height / 2.0f;

			var arc = new ArcBuilder(oCenter, fRadiusX, fRadiusY, options.Angle1, options.Angle2);

			if (options.LineStyleData != null)
			{
				if (bHasFillColor)
				{
					// With a line style the fill is drawn here as a pie wedge to the center, and
					// the line style only strokes the outline.
					arc.BuildPath(p1 => pcb.MoveTo(p1),
						(p2, p3, p4) => pcb.CurveTo(p2, p3, p4));
					pcb.LineTo(oCenter);
					pcb.Fill();
				}

				var points = new List<PolyPointItem>();
				// The move callback always comes before any curve callback, so lastPt is set
				// before the curve callback uses it.
				PolyPointItem lastPt = null; // using closures to keep code flowing logically together
				arc.BuildPath(
					p1 =>
					{
						lastPt = new PolyPointItem(p1);
						points.Add(lastPt);
					},
					(p2, p3, p4) =>
					{
						lastPt.ControlPointNext = p2;

						lastPt = new PolyPointItem(p4);
						lastPt.ControlPointPrev = p3;
						points.Add(lastPt);
					});

				// When filled, the outline point list also ends at the center, so the styled
				// border closes the wedge.
				if (bHasFillColor)
					points.Add(new PolyPointItem(oCenter));

				options.LineStyleData.Render(options.PageRotation, mf, pcb, points,
					bHasFillColor, options.Color, options.BorderWidth, options.Opacity, options.OpacityFill);
			}
			else
			{
				arc.BuildPath(p1 => pcb.MoveTo(p1),
					(p2, p3, p4) => pcb.CurveTo(p2, p3, p4));

				if (bHasFillColor)
				{
					pcb.LineTo(oCenter);

					// A zero border width must not stroke, because in PDF a zero line width still
					// draws the thinnest visible line.
					if (options.BorderWidth > 0.0f)
					{
						pcb.CloseFillStroke();
					}
					else
					{
						pcb.ClosePath();
						pcb.Fill();
					}
				}
				else if (options.BorderWidth > 0.0f)
				{
					pcb.Stroke();
				}
			}

			// calculate the rectangle bounds from the start point of the arc and the end point of the arc
			// as well as the minimum bounding rectangle thats contains the full circle from the angles
			BBRectangleF rect;

			// Line styles can draw beyond the rectangle, so their bounding box comes from the
			// content built; otherwise half the border width on each side is enough.
			if (options.LineStyleData != null)
			{
				rect = options.Rectangle;
				var offset = options.BorderWidth / 2.0f;
				rect.Inflate(offset, offset);
				pcb.ExtendBoundingBox(rect);
				rect = pcb.GetBoundingBox(options.BorderWidth);
			}
			else
			{
				rect = options.Rectangle;
				var offset = options.BorderWidth / 2.0f;
				rect.Inflate(offset, offset);
			}

			gfo.MainPCB = pcb;
			gfo.BBox = rect;
		}

		/// <summary>
		/// Rebuilds all the form objects and the appearance stream
		/// </summary>
		protected override void RebuildData()
		{
			var bBlend = (m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal);
			Annotation.GroupFormObject gfo = GetGroupFormObjects(bBlend);

			if (HasHatchPattern)
			{
				if (RebuildHatch)
				{
					// The tiling pattern is rebuilt only when the hatch changed; otherwise the
					// existing pattern is reattached with the current rotation and scale.
					TilingCellBuilder tilingBuilder = GetTilingPattern(gfo.Main, KEY_PATTERN_RESOURCE);
					m_oHatchPtr = tilingBuilder.PDFXRefPtr;
					// The hatch turns with both the annotation rotation and the page rotation so
					// it stays aligned on screen.
					m_oHatch.BuildPattern(tilingBuilder, m_oHatchColor, InteriorColor, m_fRotation + m_oPage.Rotate, m_fHatchScale);
				}
				else
				{
					SetTilingPattern(gfo.Main, m_oHatchPtr, KEY_PATTERN_RESOURCE, m_fRotation + m_oPage.Rotate, m_fHatchScale);
				}
			}
			else
			{
				DeleteTilingPattern(gfo.Main, KEY_PATTERN_RESOURCE);
			}

			// so that each style doesn't need seperate main and normal appearance streams
			var aao = new ArcAppearanceOptions()
				{
					PageRotation = m_oPage.Rotate,
					BlendMode = m_eBlendMode,
					BorderEffect = m_eBorderEffect,
					BorderEffectIntensity = m_fBorderEffectIntensity,
					IsBorderEffectInverted = m_bBorderEffectInverted,
					BorderStyle = m_eBorderStyle,
					BorderWidth = m_fBorderWidth,
					BorderPattern = m_fBorderPattern,
					Color = this.Color,
					HatchPatternResourceKey = HasHatchPattern ? KEY_PATTERN_RESOURCE : null,
					Opacity = m_fOpacity,
					OpacityFill = m_fOpacityFill,
					InteriorColor = this.InteriorColor,
					LineStyleData = m_oLineStyleData,
					Rectangle = m_rRectangle,
					Angle1 = m_fAngle1,
					Angle2 = m_fAngle2
				};

			InitializeMainForm(gfo, aao);

			BBPointF oNewRelOrigin = RebuildFormObject(gfo, "N", m_eBlendMode, 1, 1);

			// add annotation type
			m_oDict[KEY_SUBTYPE] = new PDFName(LE_CIRCLE, false);

			m_oDict[KEY_ANGLE1] = new PDFNumberFloat(m_fAngle1);
			m_oDict[KEY_ANGLE2] = new PDFNumberFloat(m_fAngle2);
			m_oDict[KEY_IT] = new PDFName(KEY_CIRCLEARC, false);

			// calculate a bounding rectangle relative to the form's appearance stream
			var arr = new PDFArray();
			var mf  = gfo.BBox;
			// The bounding box is moved into the form's coordinate space so the RD differences
			// below are taken against the same origin.
			mf.Offset(-oNewRelOrigin.X, -oNewRelOrigin.Y);
            
			// difference between the bouding box and rect (the arc bounding rectangle)
			if (m_oLineStyleData != null)
			{
				// RD holds the inset on each side between the appearance box and the rectangle:
				// left, bottom, right, top.
				var sc  = m_rRectangle.X - mf.X;
				var sy  = m_rRectangle.Y - mf.Y;
				var ec  = mf.Width - sc - m_rRectangle.Width;
				var ey  = mf.Height - sy - m_rRectangle.Height;

				// Set the RD values
				arr.Add(new PDFNumberFloat(sc));
				arr.Add(new PDFNumberFloat(sy));
				arr.Add(new PDFNumberFloat(ec));
				arr.Add(new PDFNumberFloat(ey));
			}
			else
			{
				var fOffset = m_fBorderWidth / 2.0f;
				arr.Add(new PDFNumberFloat(fOffset));
				arr.Add(new PDFNumberFloat(fOffset));
				arr.Add(new PDFNumberFloat(fOffset));
				arr.Add(new PDFNumberFloat(fOffset));
			}
			m_oDict[KEY_RD] = arr;

			BaseRebuildData();
		}
		#endregion

		protected override string GetTypeInternalFallback()
		{
			// Falling back to the circle type lets the annotation still load as a circle when the
			// arc type cannot be used.
			return AnnotationCircle.NAME;
		}

		#region No Appearance Stream
		public override INoApStreamRenderer GetNoApStreamRenderer(IPDFGraphicsFactory pFactory, IImageCache pImageCache, ILargeImageTracker pImageTracker)
		{
			return new NoApStreamRendererArc(this);
		}

		private class NoApStreamRendererArc : INoApStreamRenderer
		{
			// Annotation Clone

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
			private float m_fAngle1;
			private float m_fAngle2;
			private BorderStyleEnu m_eBorderStyle;
			private float[] m_fBorderPattern;

			/// <summary>
			/// Values are copied so drawing does not depend on the annotation staying unchanged;
			/// the dash array is cloned for the same reason.
			/// </summary>
			public NoApStreamRendererArc(AnnotationArc ann)
			{
				this.Color = ann.Color;
				this.InteriorColor = ann.InteriorColor;
				this.IsCloudy = ann.IsCloudy;
				this.m_rRectangle = ann.m_rRectangle;
				this.m_fBorderWidth = ann.m_fBorderWidth;
				this.m_fBorderEffectIntensity = ann.m_fBorderEffectIntensity;
				this.m_bBorderEffectInverted = ann.m_bBorderEffectInverted;
				this.m_eBlendMode = ann.m_eBlendMode;
				this.m_fOpacity = ann.m_fOpacity;
				this.m_fOpacityFill = ann.m_fOpacityFill;
				this.m_fAngle1 = ann.m_fAngle1;
				this.m_fAngle2 = ann.m_fAngle2;
				this.m_eBorderStyle = ann.m_eBorderStyle;
				this.m_fBorderPattern = (float[])ann.m_fBorderPattern?.Clone();
				Rect = ann.Rect;
			}

			// Interface

			public BBRectangleF Rect
			{
				get;
				private set;
			}

			public void DrawNoApStream(APDFGraphics g, BBRectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
			{
				var borderColor = pDrawParams.GetColor(this.Color);
				var interiorColor = pDrawParams.GetColor(this.InteriorColor);

				bool bHasInteriorColor = !IsColorTransparent(interiorColor);

				if (this.IsCloudy)
				{
					// We are not set up to preserve the effect source, and we are unlikely to need it -> (effect, sourceEval, ref string source)
					BuildCloud(g, this.m_rRectangle, this.m_fBorderWidth, this.m_fBorderEffectIntensity, this.m_bBorderEffectInverted,
						borderColor, interiorColor, false, bHasInteriorColor);
				}
				else
				{
					BBRectangleF oRect = this.m_rRectangle;
					oRect.Inflate(-this.m_fBorderWidth / 2, -this.m_fBorderWidth / 2);

					if (this.m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
					{
						g.EnableBlendMode();
						// Opacity 0..1 is scaled to a byte, e.g. 0.5 gives 127.
						g.SetTransparencyState(this.m_eBlendMode, (byte)(this.m_fOpacity * 0xFF), (byte)(this.m_fOpacityFill * 0xFF));
					}

					BBRectangleF rect = new BBRectangleF(
						m_rRectangle.X + m_fBorderWidth / 2,
						m_rRectangle.Y + m_fBorderWidth / 2,
						m_rRectangle.Width - m_fBorderWidth,
						m_rRectangle.Height - m_fBorderWidth);

					BBPointF oCenter = GraphicUtil.FindCenter(rect);
					float fRadiusX   = rect.Width / 2.0f;
					float fRadiusY   = rect.Height / 2.0f;

					ArcBuilder arc = new ArcBuilder(oCenter, fRadiusX, fRadiusY, m_fAngle1, m_fAngle2);

					IPDFGraphicsPath path = g.CreateGraphicsPath();
					BBPointF tmp = BBPointF.Empty;
					// The first callback only records the start point; each Bezier then starts
					// from the last end point.
					arc.BuildPath(p1 => tmp = p1,
						(p2, p3, p4) =>
						{
							path.AddBezier(tmp, p2, p3, p4);
							tmp = p4;
						});

					if (bHasInteriorColor)
					{
						// Filled arcs are closed to the center, giving a pie wedge; the border
						// then strokes that same closed path.
						path.AddLine(tmp, oCenter);
						path.CloseFigure();

						// Fill transparency
						if (m_fOpacityFill < 1.0f) 
						{
							interiorColor = BBColor.FromArgb((byte)(m_fOpacityFill * 0xFF), interiorColor);
						}

						var fillBrush = g.CreateBrush(interiorColor);
						g.FillPath(fillBrush, path);
						fillBrush.Dispose();
					}

					if (m_fBorderWidth > 0.0f)
					{
						if (m_fOpacity < 1.0f)
						{
							borderColor = BBColor.FromArgb((byte)(m_fOpacity * 0xFF), borderColor);
						}

						var pen = g.CreatePen(borderColor, m_fBorderWidth);
						if (this.m_eBorderStyle == BorderStyleEnu.Dashed)
							pen.SetDashPattern(this.m_fBorderPattern, 0.0f);
						g.DrawPath(pen, path);
						pen.Dispose();
					}
				}
			}
		}
		#endregion
	}
}
