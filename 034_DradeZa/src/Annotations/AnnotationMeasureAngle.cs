/*
 * Implements an angle measurement markup stored as a three-point polyline whose middle point is
 * the vertex. ParseData reads the default text style, caption flag and caption rotation from the
 * dictionary. Editing methods change the points, then call ReformatMeasure and Rebuild in that
 * order, so Contents holds the new angle before the appearance is regenerated. RebuildData writes
 * this type's keys back, copies the annotation state into an options object, and passes it to the
 * static InitializeMainForm. That method draws the arms, the line ends, an arc at the vertex and
 * an optional rich-text caption on the bisector, and returns the caption's centre.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DradeZa;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using DradeZa.Measurement;

using DradeZa.PDFGraphics;

using Mirilix.Core.Graphics;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;


using Mirilix.Types.Core.Enums;

namespace DradeZa.Annotations
{

	/// <summary>
	///		Currently a wrapper to a poly line annotation
	/// </summary>
	public class AnnotationMeasureAngle : AnnotationPolyline
	{
		#region Constant Declarations

		/// <summary>
		/// The Fully Qualified Name of the Object
		/// </summary>
		public const string NAME = "DradeZa.Annotations.AnnotationMeasureAngle";

		/// <summary>
		/// Key representing Poly Line Angle in a dictionary
		/// </summary>
		public const string KEY_POLYLINEANGLE = "PolyLineAngle";
		/// <summary>
		/// Dictionary keys for the caption flag and the default rich-text style; ParseData reads
		/// them, RebuildData writes or removes them, and GetData/SetData copy them.
		/// </summary>
		private const string KEY_CAP = "Cap";
		private const string KEY_DS = "DS";

		/// <summary>
		/// Fallback style that ParseData uses when the dictionary has no DS entry.
		/// </summary>
		private const string DEFAULT_STYLE = "font: Helvetica,sans-serif 12.0pt; text-align:center; color:#ff0000";

		#endregion

		/// <summary>
		/// Holds the parsed DS value or DEFAULT_STYLE; RebuildData replaces it with the style built
		/// from the rich text, or null, and RichTextDefaultStyle returns it.
		/// </summary>
		private string m_sDefaultStyle;
		private bool m_bCaption;
		/// <summary>
		/// Caption centre from the last InitializeMainForm run; every RebuildData overwrites it,
		/// and CaptionRotationPoint reads it.
		/// </summary>
		private BBPointF m_oCaptionCenterPoint = BBPointF.Empty;

		/// <see cref="Annotation.Type" />
		/// <remarks>
		/// This value is constant for this annotation type
		/// </remarks>
		public override AnnotationTypeEnu TYPE
		{
			get
			{
				return AnnotationTypeEnu.MeasureAngle;
			}
		}

		/// <summary>
		/// Used when loading an existing dictionary, so the intent is left as read rather than set
		/// to KEY_POLYLINEANGLE.
		/// </summary>
		internal AnnotationMeasureAngle(Page pParent, PDFDictionary pDict)
			: base(pParent, pDict)
		{
		}

		/// <summary>
		/// For a newly created annotation the intent is set here; RebuildData later writes it to
		/// the IT key in any case.
		/// </summary>
		internal AnnotationMeasureAngle(Page pParent)
			: base(pParent)
		{
			m_sIT = KEY_POLYLINEANGLE;
		}

		/// <summary>
		/// Adds the keys this type stores beyond the polyline's own, then lets the base add its
		/// keys and produce the result.
		/// </summary>
		internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
		{
			GetDataItem(pDict, KEY_DS);
			GetDataItem(pDict, KEY_CAP);
			GetDataItem(pDict, KEY_MEASUREMENT_TYPES);
			GetDataItem(pDict, KEY_IT);
			return base.GetData(pDict, pGetDataFlgs);
		}

		/// <summary>
		/// Mirror of GetData: handles the same four keys before delegating to the base.
		/// </summary>
		internal override void SetData(PDFDictionary pDict)
		{
			SetDataItem(pDict, KEY_DS);
			SetDataItem(pDict, KEY_CAP);
			SetDataItem(pDict, KEY_MEASUREMENT_TYPES);
			SetDataItem(pDict, KEY_IT);
			base.SetData(pDict);
		}

		public override string MeasureUnit
		{
			// The unit string is the single degree character.
			get { return '°'.ToString(); }
		}

		public bool Caption
		{
			get { return m_bCaption; }
			set { m_bCaption = value; }
		}

		/// <inheritdoc />
		public override bool FDFIncludeAPData
		{
			get { return true; }
		}

		/// <inheritdoc />
		public override bool IsMeasure
		{
			get { return true; }
		}

		/// <inheritdoc />
		public override Measure GetAnnotationMeasure()
		{
			// The measure is looked up at the first point, so the calibration under that point
			// applies; returns null with no points.
			if (m_oPoints.Count > 0)
			{
				return m_oPage.FindEmbeddedMeasure(m_oPoints[0].Point);
			}

			return null;
		}

		/// <inheritdoc />
		public override ViewPort GetAnnotationViewPort()
		{
			// Like GetAnnotationMeasure, the viewport is chosen by the first point.
			if (m_oPoints.Count > 0)
			{
				return Page.ViewPortAtPoint(m_oPoints[0].Point);
			}

			return null;
		}


		/// <inheritdoc />
		public override void ReformatMeasure(bool forceUpdate = false, bool forceGetViewportMeasureInReadOnlyDocument = false)
		{
			// With fewer than three points the angle is undefined, and Contents is left unchanged.
			if (m_oPoints.Count == 3)
			{
                  // The viewport measure is refreshed only when the document is editable, unless
                  // the caller forces it.
                  if (Document.DocSecurityFlags.CanEdit || forceGetViewportMeasureInReadOnlyDocument)
                  {
                        UpdateViewportMeasure(m_oPoints[0].Point, forceUpdate);
                  }

				StringBuilder sbContents = new StringBuilder();

				AppendLabel(sbContents);
				// The label is always written; the angle is added only when a measure exists and
				// the Angle bit is set in MeasurementTypes.
				if (m_oMeasure != null && (this.MeasurementTypes & (uint)MeasurementTypesEnu.Angle) != 0)
				{
					float fAngleDegrees = GetAngleScaled();
					// A NaN angle leaves Contents with only the label.
					if (!float.IsNaN(fAngleDegrees))
					{
						AppendMeasurement(sbContents, string.Empty, m_oMeasure.FormatAngleScaled(fAngleDegrees));
					}
				}
				Contents = sbContents.ToString();
			}
		}

		/// <inheritdoc />
		public override bool SupportCaptionRotation
		{
			get
			{
				return true;
			}
		}

		/// <inheritdoc />
		public override BBPointF CaptionRotationPoint
		{
			get
			{
				// When no caption centre is known yet, this runs RebuildData in no-edit mode. That
				// pass computes the geometry without rendering text or rebuilding the appearance.
				// The finally block clears the flag even if the rebuild throws.
				if (m_oCaptionCenterPoint.IsEmpty && m_oRichText.Count > 0)
				{
					m_bRebuildWithoutEdit = true;
					try
					{
						RebuildData();
					}
					finally
					{
						m_bRebuildWithoutEdit = false;
					}
				}

				var p = m_oCaptionCenterPoint;

				// The stored centre is in unrotated layout coordinates. It is rotated by minus
				// Rotation about the centre of Rect; for example, with Rotation 90 the point is
				// turned by -90 degrees about that centre.
				if (Rotation != 0.0)
				{
					var m = BBMatrix.Identity;
					m.RotateAt(-Rotation, GraphicUtil.FindCenter(Rect));
					var ps = new[] { p };
					m.TransformPoints(ps);
					p = ps[0];
				}

				return p;
			}
		}


		/// <inheritdoc />
		public override AnnotationPropertyEnu SupportedProperties
		{
			get
			{
				// Adds the text and caption properties on top of the base set and removes custom
				// line style.
				var support = base.SupportedProperties;

				support |= AnnotationPropertyEnu.ColorFont;
				support |= AnnotationPropertyEnu.Font;
				support |= AnnotationPropertyEnu.FontSize;
				support |= AnnotationPropertyEnu.Mirror;
				support |= AnnotationPropertyEnu.Label;
				support |= AnnotationPropertyEnu.ShowCaption;

				// The XOR is guarded so it only clears the bit; an unconditional XOR would turn
				// LineStyleCustom on when the base did not have it.
				if ((support & AnnotationPropertyEnu.LineStyleCustom) == AnnotationPropertyEnu.LineStyleCustom)
				{
					support ^= AnnotationPropertyEnu.LineStyleCustom;
				}

				return support;
			}
		}

		/// <inheritdoc />
		protected override bool RichTextEmbedFonts
		{
			get { return true; }
		}

		/// <summary>
		/// When true, RebuildData only recomputes the caption geometry. RebuildData and
		/// CaptionRotationPoint both reset it to false.
		/// </summary>
		private bool m_bRebuildWithoutEdit;

		/// <inheritdoc />
        public override bool RichTextForceCenterJustify { get { return true; } }

		/// <inheritdoc />
		protected override string RichTextDefaultStyle
		{
			get
			{
				return m_sDefaultStyle;
			}
		}

		/// <inheritdoc />
		protected override int PointLimit
		{
			// Caps the polyline at three points: first arm end, vertex, second arm end.
			get { return 3; }
		}

		/// <inheritdoc />
		protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
		{
			// A missing DS falls back to DEFAULT_STYLE, so RichTextDefaultStyle is never null
			// straight after parsing.
			PDFObject defaultStyle = m_oDict[KEY_DS];
			if (defaultStyle != null)
			{
				m_sDefaultStyle = new PDFTextString(defaultStyle as PDFString).Value;
			}
			else
			{
				m_sDefaultStyle = DEFAULT_STYLE;
			}

			// GetXRefItem resolves the entry; a missing or non-boolean Cap means no caption.
			PDFBool caption = m_oDoc.GetXRefItem(m_oDict[KEY_CAP]) as PDFBool;
			if (caption != null)
			{
				m_bCaption = caption.Value;
			}
			else
			{
				m_bCaption = false;
			}

			// A missing or non-numeric CR resets the caption rotation to CR_NOROTATION.
			PDFNumber cr = m_oDoc.GetXRefItem(m_oDict[KEY_CR]) as PDFNumber;
			if (cr != null)
			{
				m_fCaptionRotation = cr.ValueFloat;
			}
			else
			{
				m_fCaptionRotation = CR_NOROTATION;
			}

			// Runs before base.ParseData so that a dictionary without measurement types gets the
			// Angle default from the override below.
			UpdateMeasurementTypes(false);
			base.ParseData(pBuildStreams, pApplyUserUnitScale);
		}

		/// <inheritdoc />
		public override void SetSubject()
		{
			// The subject comes from resources and is also encoded into the dictionary's Subj
			// entry.
			m_sSubject = Properties.Resources.MsgSubjectMeasureAngle;
			m_oDict[KEY_SUBJ] = new PDFTextString(m_sSubject).Encode();
		}

		/// <inheritdoc />
		public override void MoveTo(BBPointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
		{
			// Edit comes first, so every change below is made on an editable annotation.
			this.Edit();

			// A complete angle without a measure gets one migrated before the points move, so
			// ReformatMeasure can format the angle.
			if (m_oPoints.Count == 3 && m_oMeasure == null)
			{
				Measure = Measure.MigrateMeasurement(this);
			}

			// The offset runs from the target to the box origin, and the points are shifted by its
			// negation. Example: box X 100 and pPoint.X 150 give fOffsetX -50, so every point
			// moves +50.
			float fOffsetX = m_rRectBox.X - pPoint.X;
			float fOffsetY = m_rRectBox.Y - pPoint.Y;

			// A grouped parent moves its stored group centre by the same amount.
			if (pMoveGroupCenter && IsGroupedParent)
			{
				m_pGroupCenter = new BBPointF(m_pGroupCenter.X - fOffsetX, m_pGroupCenter.Y - fOffsetY);
			}

			foreach (PolyPointItem poPoint in m_oPoints)
			{
				poPoint.Offset(-fOffsetX, -fOffsetY);
			}

			// The contents are reformatted first so that Rebuild renders the updated caption text.
			ReformatMeasure();
			Rebuild();
		}

		/// <inheritdoc />
		public override void MoveToBoundingBox(BBRectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY, bool pScaleProperties = false)
		{
			this.Edit();

			// The shared poly helper maps the points in m_oPoints from the group box into the
			// offset and scaled box.
			AnnotationPolyBase.MoveToBoundingBox(pGroupBox, pOffsetX, pOffsetY, pScaleX, pScaleY, m_oPoints);

			if (m_oPoints.Count == 3 && m_oMeasure == null)
			{
				Measure = Measure.MigrateMeasurement(this);
			}

			// Properties scale by the smaller factor; for example, scales 2 and 0.5 apply 0.5.
			if (pScaleProperties)
			{
				this.ApplyScaleFactor(Math.Min(pScaleX, pScaleY));
			}

			ReformatMeasure();
			Rebuild();
		}

		/// <inheritdoc />
		public override void MoveControlPoint(ControlPoint pControlPoint, BBPointF pPoint)
		{
			// caption rotation
			if (pControlPoint.Group && pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
			{
				// Group scale handles go to the base handler and return early, skipping Edit,
				// reformatting and rebuilding here.
				base.MoveControlPoint(pControlPoint, pPoint);
				return;
			}

			this.Edit();

			if (m_oPoints.Count == 3 && m_oMeasure == null)
			{
				Measure = Measure.MigrateMeasurement(this);
			}

			// The dragged handle becomes the anchor of the control point data.
			ControlPointData oCPD = this.ControlPointData;
			oCPD.AnchorPoint = pControlPoint;
			// The same index i picks the polyline point for a Move handle, so Move handles must be
			// ordered like m_oPoints.
			int i = oCPD.ControlPoints.IndexOf(pControlPoint);
			if (i >= 0)
			{
				if (pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
				{
					// For a Scale handle the opposite handle stays fixed, and both points are
					// mapped back through the AA matrix. The new box compared with the old box
					// gives the offset and scale; for example, an old width of 100 and a new width
					// of 150 give fScaleX 1.5.
					ControlPoint oPoint2 = this.GetOppositeControlPoint(pControlPoint);
					BBPointF pt1 = this.BackThroughTheAAMatrix(oPoint2.PointF);
					BBPointF pt2 = this.BackThroughTheAAMatrix(pPoint);
					var rNewBox = PDFRectangle.GetRectangle(pt1, pt2);
					var rOldBox = this.BackThroughAAMatrixBox;
					var fOffsetX = rNewBox.X - rOldBox.X;
					var fOffsetY = rNewBox.Y - rOldBox.Y;
					var fScaleX = rNewBox.Width / rOldBox.Width;
					var fScaleY = rNewBox.Height / rOldBox.Height;
					this.MoveToBoundingBox(rOldBox, fOffsetX, fOffsetY, fScaleX, fScaleY, false);
				}
				else if (pControlPoint.BallType == ControlPoint.TypeEnum.Move)
				{
					// A Move handle repositions only its own point, in unrotated coordinates.
					m_oPoints[i].Point = BackThroughTheAAMatrix(pPoint);
				}
			}

			// Runs even when the handle is not found, so the contents and appearance are refreshed
			// either way.
			ReformatMeasure();
			Rebuild();


		}

		/// <summary>
		/// Get the angle
		/// </summary>
		/// <returns>The angle in Degrees</returns>
		public float GetAngle()
		{
			// Point 1 is passed as the middle argument, the vertex; any count other than three
			// throws.
			if (m_oPoints.Count == 3)
			{
				return (GraphicUtil.Angle(m_oPoints[0].Point, m_oPoints[1].Point, m_oPoints[2].Point));
			}
			else
			{
				throw new Exception("Cannot calculate angle");
			}
		}

		/// <summary>
		/// Gets angle in scaled measurement units
		/// </summary>
		/// <returns>Angle in scaled measurement units</returns>
		public float GetAngleScaled()
		{
			if (m_oPoints.Count == 3)
			{
				// Same geometry as GetAngle, but the current measure is passed in for scaling.
				return (GraphicUtil.AngleScaled(m_oPoints[0].Point, m_oPoints[1].Point, m_oPoints[2].Point, m_oMeasure));
			}

			throw new Exception("Cannot calculate angle");
		}


		#region Appearance Generation

        /// <summary>
        /// Snapshot of the annotation state, so the static InitializeMainForm can build the
        /// appearance without reading the instance.
        /// </summary>
        internal class MeasureAngleAppearanceOptions
        {
            public float Opacity;
            public BBColor Color;
            public BBColor InteriorColor;
            public float BorderWidth;
            public BorderStyleEnu BorderStyle;
            public float[] BorderPatternUnscaled;
            public int PageRotation;
            public bool Caption;
            public PDFRichText RichText;
            public float Rotation;
            public float CaptionRotation;
            public List<PolyPointItem> Points;
            public float StartLineScale;
            public LineEndEnum StartLine;
            public float EndLineScale;
            public LineEndEnum EndLine;
            public bool RebuildWithoutEdit;
        }

        /// <summary>
        /// Results of the drawing pass that the instance keeps; currently only the caption centre.
        /// </summary>
        internal class ComputedMeasureAngleValues
        {
            public BBPointF CaptionCenterPoint;
        }

		/// <summary>
		/// Fills a content builder with the drawing, stores it and its bounding box on gfo, and
		/// returns the computed caption centre.
		/// </summary>
		internal static ComputedMeasureAngleValues InitializeMainForm(GroupFormObject gfo, MeasureAngleAppearanceOptions options)
		{
			ComputedMeasureAngleValues cmriv = new ComputedMeasureAngleValues();
			FormObject oFOMain = gfo.Main;

			var pcb = new PDFContentBuilder();

			// The opacity graphics state is set up only in a full rebuild, not in the no-edit
			// pass.
			if (!options.RebuildWithoutEdit)
			{
				if (options.Opacity != 1.0f)
				{
					var eegs = GetExtendedGraphicsState(oFOMain);
					eegs.AlphaFill = options.Opacity;
					eegs.AlphaStroke = options.Opacity;

					pcb.SetGraphicsState(EXTENDED_GRAPHICS_STATE_NAME);
				}
			}

			pcb.SetStrokeRGB(options.Color);

			// A fill colour is set only for a non-transparent interior; BuildEndPoint also
			// receives the interior colour.
			if (!IsColorTransparent(options.InteriorColor))
			{
				pcb.SetFillRGB(options.InteriorColor);
			}

			pcb.SetLineWidth(options.BorderWidth);

			// With fewer than two points nothing is drawn, but gfo still receives the empty
			// builder and its bounding box.
			if (options.Points.Count > 1)
			{
				// start point
				BBPointF start = options.Points[0].Point;
				// next point
				BBPointF next = options.Points[1].Point;
				// last point
				BBPointF last = options.Points[options.Points.Count - 1].Point;

				// The line-end size is three times its scale, or three times the border width when
				// the scale is not positive. Example: border width 2 and scale 0 give 6.
				float fStartLength = options.StartLineScale > 0
					? options.StartLineScale * 3
					: options.BorderWidth * 3;

				// The start line end is drawn before the dash pattern is set, so it stays solid.
				BuildEndPoint(pcb, start, next, options.StartLine, fStartLength, options.InteriorColor);

                if (options.BorderStyle == BorderStyleEnu.Dashed)
                {
                    // Dash patterns
                    pcb.SetDashPattern(options.BorderPatternUnscaled, 0.0f);
                }

				pcb.MoveTo(start);

				// get all points from the list and draw a line
				for (int i = 1; i < options.Points.Count - 1; i++)
				{
					// Only interior points are visited here; the last point is added after the
					// loop.
					next = options.Points[i].Point;
					pcb.LineTo(next);
				}

				// Adding last separately also covers the two-point case, where the loop body never
				// runs.
				pcb.LineTo(last);

				pcb.Stroke();

				// draw the angle arc
				if (options.Points.Count == 3)
				{
					// calculate a third of the shorter arm length
					float fShorterLength;
					// The arc radius is a third of the shorter arm. Example: arms of 90 and 60
					// give 20.
					float ab = GraphicUtil.LineLength(options.Points[1].Point, options.Points[0].Point);
					float bc = GraphicUtil.LineLength(options.Points[1].Point, options.Points[2].Point);
					if (ab < bc)
					{
						fShorterLength = (float)(ab / 3);
					}
					else
					{
						fShorterLength = (float)(bc / 3);
					}

					// make a triangle
					BBPointF abLine = new BBPointF(options.Points[0].Point.X -
						options.Points[1].Point.X,
						options.Points[0].Point.Y -
						options.Points[1].Point.Y);
					// abLine and bcLine are the arm vectors from the vertex.
					BBPointF bcLine = new BBPointF(options.Points[2].Point.X -
						options.Points[1].Point.X,
						options.Points[2].Point.Y -
						options.Points[1].Point.Y);

					// draw the arc
					BBPointF a = new BBPointF(options.Points[1].Point.X + (abLine.X * fShorterLength / (float)ab),
						options.Points[1].Point.Y + (abLine.Y * fShorterLength / (float)ab));
					// a and b lie on the arms at fShorterLength from the vertex, because each arm
					// vector is scaled by the radius over the arm length.
					BBPointF b = new BBPointF(options.Points[1].Point.X + (bcLine.X * fShorterLength / (float)bc),
						options.Points[1].Point.Y + (bcLine.Y * fShorterLength / (float)bc));
					// Arcs are built in both directions and the array with fewer points is kept as
					// the smaller sweep. Each group of four entries is a start point, two control
					// points and an end point.
					BBPointF[] abBCurves = GraphicUtil.Arc(
						options.Points[1].Point, a, b, 0f);
					BBPointF[] baBCurves = GraphicUtil.Arc(
						options.Points[1].Point, b, a, 0f);
					// use the shortest arc
					BBPointF[] abBCurvesSmallest;
					if (abBCurves.Length < baBCurves.Length)
					{
						abBCurvesSmallest = abBCurves;
					}
					else
					{
						abBCurvesSmallest = baBCurves;
					}
					for (int i = 0; i < abBCurvesSmallest.Length; i = i + 4)
					{
						pcb.MoveTo(abBCurvesSmallest[i + 0]);
						pcb.CurveTo(abBCurvesSmallest[i + 1],
							abBCurvesSmallest[i + 2],
							abBCurvesSmallest[i + 3]);
					}

					pcb.Stroke();

					// The caption exists only when the Cap flag is set and there is at least one
					// rich-text run.
					if (options.Caption)
					{
						// Build caption
						PCBRTRenderer render = null;
						BBSizeF szRichText = BBSizeF.Empty;
						if (options.RichText.Count > 0)
						{
							// An unbounded box lets the preferred size reflect only explicit line
							// breaks.
							BBRectangleF rTextBox = new BBRectangleF(float.MinValue,
								float.MinValue,
								float.MaxValue,
								float.MaxValue);

							render = new PCBRTRenderer(options.RichText, rTextBox, pcb, ARTRenderer.DisplayModeEnu.LeaderLine);
							szRichText = render.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);

						}


                        // The dash pattern is cleared after the dashed arc is stroked and before
                        // the caption is drawn.
                        if (options.BorderStyle == BorderStyleEnu.Dashed)
                        {
                            // Dash patterns
                            pcb.SetDashPattern(new float[0], 0f);
                        }

                        if (render != null)
						{

							// Build caption line
							BBPointF bcMidPoint = new BBPointF((a.X + b.X) / 2, (a.Y + b.Y) / 2);
							float bcMidLength =
								GraphicUtil.LineLength(options.Points[1].Point, bcMidPoint);
							// The caption anchor sits 8/7 of the arc radius from the vertex; for
							// example, a radius of 21 gives 24.
							float lenOffsetRadius = fShorterLength * 8 / 7;
							BBPointF lenOffsetPoint = BBPointF.Empty;
							// The midpoint coincides with the vertex when a and b lie on opposite
							// sides of it, as in a 180 degree angle, so there is no bisector
							// direction to follow.
							if (Mirilix.Core.Graphics.BBMath.IsZero(bcMidLength))
							{
								var lineATol =
									GraphicUtil.LineLength(a, options.Points[1].Point);

								// With no bisector, the anchor is placed perpendicular to the arms
								// at the same 8/7 distance. It moves along Y on unrotated pages
								// and along X on pages rotated 90 or 270. The side chosen depends
								// on where point 0 lies relative to the vertex.
								int iAngle = options.PageRotation%360;
								if (iAngle != 90 && iAngle != 270)
								{
									if (options.Points[0].Point.X > options.Points[1].Point.X)
									{
										lineATol *= -1;
									}

									lenOffsetPoint = new BBPointF(
										options.Points[1].Point.X,
										options.Points[1].Point.Y - (lineATol * 1.1428571428571428571428571428571f));
								}
								else
								{
									if (options.Points[0].Point.Y < options.Points[1].Point.Y)
									{
										lineATol *= -1;
									}

									lenOffsetPoint = new BBPointF(
										options.Points[1].Point.X - (lineATol * 1.1428571428571428571428571428571f),
										options.Points[1].Point.Y);
								}
							}
							else
							{
								// bisector
								float fCapLen = lenOffsetRadius / bcMidLength;

								// The vertex-to-midpoint vector is stretched to lenOffsetRadius.
								// Example: a midpoint 10 away and a radius of 24 give a factor of
								// 2.4.
								lenOffsetPoint = new BBPointF(
									((bcMidPoint.X - options.Points[1].Point.X) * fCapLen) + options.Points[1].Point.X,
									((bcMidPoint.Y - options.Points[1].Point.Y) * fCapLen) + options.Points[1].Point.Y);
							}

							int iRotateAngle = options.PageRotation%360;
							// The direction from vertex to anchor, taken modulo 2π, selects one of
							// four 90 degree sectors centred on 0, π/2, π and 3π/2. Each sector
							// aligns the text box to a different side of the anchor.
							float captionAngle = (float)(GraphicUtil.CircleATan(options.Points[1].Point, lenOffsetPoint) % (Math.PI * 2));
							float fLenOffsetX = lenOffsetPoint.X;
							float fLenOffsetY = lenOffsetPoint.Y;

							// rCaption stays Empty when the page rotation is not 0, 90, 180 or
							// 270.
							BBRectangleF rCaption = BBRectangleF.Empty;
							if (captionAngle < Math.PI / 4 ||
								captionAngle >= Math.PI * 7 / 4)
							{
								iRotateAngle = options.PageRotation % 360;

								// Vertical Bottom
								switch (iRotateAngle)
								{
									case 0:
										// In the sector around 0 the box starts at the anchor and
										// is centred vertically on it.
										rCaption = new BBRectangleF(fLenOffsetX, fLenOffsetY - (szRichText.Height / 2), szRichText.Width, szRichText.Height);
										break;
									case 90:
										rCaption = new BBRectangleF(fLenOffsetX - (szRichText.Width / 2) + (szRichText.Height / 2), fLenOffsetY - (szRichText.Height / 2), szRichText.Width, szRichText.Height);
										break;
									case 180:
										rCaption = new BBRectangleF(fLenOffsetX, fLenOffsetY - (szRichText.Height / 2), szRichText.Width, szRichText.Height);
										break;
									case 270:
										rCaption = new BBRectangleF(fLenOffsetX - (szRichText.Width / 2) + (szRichText.Height / 2), fLenOffsetY - (szRichText.Height / 2), szRichText.Width, szRichText.Height);
										break;
								}
							}
							else if (captionAngle >= Math.PI / 4 &&
								captionAngle < Math.PI * 3 / 4)
							{
								// Horizontal Left
								iRotateAngle = options.PageRotation % 360;
								switch (iRotateAngle)
								{
									case 0:
										rCaption = new BBRectangleF(fLenOffsetX - (szRichText.Width / 2), fLenOffsetY, szRichText.Width, szRichText.Height);
										break;
									case 90:
										rCaption = new BBRectangleF(fLenOffsetX - (szRichText.Width / 2), fLenOffsetY - (szRichText.Height / 2) + (szRichText.Width / 2), szRichText.Width, szRichText.Height);
										break;
									case 180:
										rCaption = new BBRectangleF(fLenOffsetX - (szRichText.Width / 2), fLenOffsetY, szRichText.Width, szRichText.Height);
										break;
									case 270:
										rCaption = new BBRectangleF(fLenOffsetX - (szRichText.Width / 2), fLenOffsetY - (szRichText.Height / 2) + (szRichText.Width / 2), szRichText.Width, szRichText.Height);
										break;
								}
							}
							else if (captionAngle >= Math.PI * 3 / 4 &&
								captionAngle < Math.PI * 5 / 4)
							{
								// Vertical Top
								iRotateAngle = options.PageRotation % 360;
								switch (iRotateAngle)
								{
									case 0:
										rCaption = new BBRectangleF(fLenOffsetX - szRichText.Width, fLenOffsetY - (szRichText.Height / 2), szRichText.Width, szRichText.Height);
										break;
									case 90:
										rCaption = new BBRectangleF(fLenOffsetX - (szRichText.Width / 2) - (szRichText.Height / 2), fLenOffsetY - (szRichText.Height / 2), szRichText.Width, szRichText.Height);
										break;
									case 180:
										rCaption = new BBRectangleF(fLenOffsetX - szRichText.Width, fLenOffsetY - (szRichText.Height / 2), szRichText.Width, szRichText.Height);
										break;
									case 270:
										rCaption = new BBRectangleF(fLenOffsetX - (szRichText.Width / 2) - (szRichText.Height / 2), fLenOffsetY - (szRichText.Height / 2), szRichText.Width, szRichText.Height);
										break;
								}
							}
							else if (captionAngle >= Math.PI * 5 / 4 &&
								captionAngle < Math.PI * 7 / 4)
							{
								// Horizontal Right
								iRotateAngle = options.PageRotation % 360;
								switch (iRotateAngle)
								{
									case 0:
										rCaption = new BBRectangleF(fLenOffsetX - (szRichText.Width / 2), fLenOffsetY - szRichText.Height, szRichText.Width, szRichText.Height);
										break;
									case 90:
										rCaption = new BBRectangleF(fLenOffsetX - (szRichText.Width / 2), fLenOffsetY - (szRichText.Height / 2) - (szRichText.Width / 2), szRichText.Width, szRichText.Height);
										break;
									case 180:
										rCaption = new BBRectangleF(fLenOffsetX - (szRichText.Width / 2), fLenOffsetY - szRichText.Height, szRichText.Width, szRichText.Height);
										break;
									case 270:
										rCaption = new BBRectangleF(fLenOffsetX - (szRichText.Width / 2), fLenOffsetY - (szRichText.Height / 2) - (szRichText.Width / 2), szRichText.Width, szRichText.Height);
										break;
								}
							}


							// Push and Pop keep the caption transform from affecting the line end
							// drawn later.
							pcb.Push();

							// The centre of the unrotated caption box is returned to the instance,
							// which uses it as the rotation pivot.
							BBPointF ptRotationCenter = GraphicUtil.FindCenter(rCaption);
							cmriv.CaptionCenterPoint = ptRotationCenter;
							BBMatrix bbMatrix = BBMatrix.Identity;
							// The caption turns with the page. When a caption rotation is set, it
							// also applies the annotation rotation and then minus the caption
							// rotation, all about the same centre.
							bbMatrix.RotateAt(options.PageRotation, ptRotationCenter);
							if (options.CaptionRotation != CR_NOROTATION)
							{
								if (options.Rotation != 0.0)
								{
									bbMatrix.RotateAt(options.Rotation, ptRotationCenter);
								}

								bbMatrix.RotateAt(-options.CaptionRotation, ptRotationCenter);
							}

							iRotateAngle = options.PageRotation%360;
							// On pages rotated 90 or 270 the bounding box swaps width and height
							// about the centre, to match the text after rotation.
							if (iRotateAngle != 90 && iRotateAngle != 270)
							{
								pcb.ExtendBoundingBox(rCaption);
							}
							else
							{
								BBRectangleF rBoundingBox = new BBRectangleF(
									ptRotationCenter.X - (szRichText.Height / 2),
									ptRotationCenter.Y - (szRichText.Width / 2),
									szRichText.Height,
									szRichText.Width);
								pcb.ExtendBoundingBox(rBoundingBox);
							}

							// The matrix is applied after the bounding box is extended, so the box
							// is given in page coordinates.
							pcb.TransformMatrix(bbMatrix);

							// The text itself is rendered only in a full rebuild.
							if (!options.RebuildWithoutEdit)
							{
								options.RichText.Render(render, oFOMain, rCaption, true);
							}

							pcb.Pop();

						}
					}
				}

                // The dash pattern is cleared so the end line end is drawn solid.
                if (options.BorderStyle == BorderStyleEnu.Dashed)
                {
                    // Dash patterns
                    pcb.SetDashPattern(new float[0], 0.0f);
                }

                // Same sizing rule as the start line end, using the end scale.
                float fEndLength = options.EndLineScale > 0
                    ? options.EndLineScale * 3
                    : options.BorderWidth * 3;

				// The point before the last one is used, so the end arrowhead aims along the final
				// segment.
				BuildEndPoint(pcb, last, options.Points[options.Points.Count - 2].Point, options.EndLine, fEndLength, options.InteriorColor);
			}

			// The bounding box is computed with the border width passed in, which accounts for
			// stroke thickness.
			gfo.BBox = pcb.GetBoundingBox(options.BorderWidth);
			gfo.MainPCB = pcb;

			return cmriv;
		}

		/// <inheritdoc />
		protected override void RebuildData()
		{
			// The dictionary is written as a PolyLine subtype; the IT entry set below marks it as
			// an angle.
			m_oDict[KEY_SUBTYPE] = new PDFName("PolyLine", false);

			ValidateRichTextForRebuild();

			// The default style is rebuilt from the current rich text. Without rich text it
			// becomes null, and DS is then removed.
			if (m_oRichText != null)
			{
				m_sDefaultStyle = m_oRichText.BuildDefaultStyle();
			}
			else
			{
				m_sDefaultStyle = null;
			}

			if (m_sDefaultStyle != null && m_sDefaultStyle.Length > 0)
			{
				var ds = new PDFTextString(m_sDefaultStyle);
				m_oDict[KEY_DS] = ds.Encode();
			}
			else
			{
				m_oDict.Remove(KEY_DS);
			}

			// Cap is written only when true; false is expressed by leaving the key out.
			if (m_bCaption)
			{
				m_oDict[KEY_CAP] = new PDFBool(m_bCaption);
			}
			else
			{
				m_oDict.Remove(KEY_CAP);
			}

			// CR is kept only when a caption rotation other than CR_NOROTATION is set.
			if (m_fCaptionRotation != CR_NOROTATION)
			{
				PDFNumber cr = new PDFNumberFloat(m_fCaptionRotation);
				m_oDict[KEY_CR] = cr;
			}
			else
			{
				m_oDict.Remove(KEY_CR);
			}

			// When either end is styled, both names are written, in start-then-end order.
			if (m_eEndLine != LineEndEnum.None || m_eStartLine != LineEndEnum.None)
			{
				PDFArray lineEnd = new PDFArray();
				lineEnd.Add(new PDFName(LineEndEnumToStr(m_eStartLine), false));
				lineEnd.Add(new PDFName(LineEndEnumToStr(m_eEndLine), false));
				m_oDict[KEY_LINE_END] = lineEnd;
			}
			else
			{
				m_oDict.Remove(KEY_LINE_END);
			}

			// The scale pair is stored only when at least one scale is non-zero.
			if (!Mirilix.Core.Graphics.BBMath.IsZero(m_fStartLineScale) || !Mirilix.Core.Graphics.BBMath.IsZero(m_fEndLineScale))
			{
				PDFArray lineEndScale = new PDFArray();
				lineEndScale.Add(m_fStartLineScale);
				lineEndScale.Add(m_fEndLineScale);
				m_oDict[KEY_LINE_END_SCALE] = lineEndScale;
			}
			else
			{
				m_oDict.Remove(KEY_LINE_END_SCALE);
			}

			// The measurement types and the angle intent are always written, and the MIT key is
			// removed.
			m_oDict[KEY_MEASUREMENT_TYPES] = new PDFNumberInt((int)m_iMeasurementTypes);
			m_oDict[KEY_IT] = new PDFName(KEY_POLYLINEANGLE, false);
			m_oDict.Remove("MIT");

			// A separate form XObject is requested only for a non-normal blend mode.
			bool useFormXObject = m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;

			GroupFormObject gfo = GetGroupFormObjects(useFormXObject);

            MeasureAngleAppearanceOptions options = new MeasureAngleAppearanceOptions
            {
                BorderWidth = m_fBorderWidth,
                BorderStyle = m_eBorderStyle,
                BorderPatternUnscaled = m_fBorderPattern,
                Color = m_oColor,
                InteriorColor = m_oInteriorColor,
                Opacity = m_fOpacity,
                PageRotation = m_oPage.Rotate,
                Caption = m_bCaption,
                RichText = m_oRichText,
                Rotation = m_fRotation,
                CaptionRotation = m_fCaptionRotation,
                Points = m_oPoints,
                StartLineScale = m_fStartLineScale,
                StartLine = m_eStartLine,
                EndLineScale = m_fEndLineScale,
                EndLine = m_eEndLine,
                RebuildWithoutEdit = m_bRebuildWithoutEdit
            };

            ComputedMeasureAngleValues cmav = InitializeMainForm(gfo, options);

			// Stored even in the no-edit pass, which is how CaptionRotationPoint obtains it.
			m_oCaptionCenterPoint = cmav.CaptionCenterPoint;

			// A full rebuild writes the N appearance. The points are shifted by the offset
			// RebuildFormObject returns, so they stay aligned with the new form, and then the base
			// data is rebuilt.
			if (!m_bRebuildWithoutEdit)
			{
				BBPointF offset = RebuildFormObject(gfo, "N", m_eBlendMode, 1.0f, 1.0f);

				foreach (var pt in m_oPoints)
				{
					pt.Offset(offset.X, offset.Y);
				}

				BaseRebuildData();
			}

			// Clears the no-edit flag so the next rebuild is a full one.
			m_bRebuildWithoutEdit = false;
		}
		#endregion


		/// <inheritdoc />
		/// <remarks>
		/// This property is constant for this annotation type
		/// </remarks>
		public override string PanelCaption
		{
			get { return Properties.Resources.StrAngleMeasurementProperties; }
		}

		///<see cref="AnnotationPolyline.UpdateMeasurementTypes"/>
		/// <exception cref="PDFNotEditableException">
		/// </exception>
		public override void UpdateMeasurementTypes(bool pCaptionEx)
		{
			// When the dictionary has no measurement types, Angle is set before the base processes
			// the value.
			if (m_oDict[KEY_MEASUREMENT_TYPES] == null)
			{
				m_iMeasurementTypes = ((uint)MeasurementTypesEnu.Angle);
			}

			base.UpdateMeasurementTypes(pCaptionEx);
		}
	}
}
