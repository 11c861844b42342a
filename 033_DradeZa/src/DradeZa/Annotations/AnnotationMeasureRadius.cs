/*
 * Measures the radius of a circular arc and draws it as a pie wedge, optionally with measurement
 * captions. The shape is kept as three points in a fixed order: arc start, center, arc end.
 * ParseData reads the caption flags, default text style and caption rotation, then moves the
 * farther arm point so both arms have equal length. After that it collects the caption text and
 * builds the hit-test region. Edits move the points, call ReformatMeasure to write the scaled
 * radius into Contents, and then call Rebuild. RebuildData turns a hand-edited Contents back into
 * a new radius, writes the keys, draws wedge and captions, and shifts the points to match the new
 * appearance.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Fonts;
using DradeZa.Fonts;
using DradeZa.FDF;
using DradeZa.Fonts.RichText;
using DradeZa.Measurement;
using DradeZa.Measurement.Formats;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.Fonts.RichText.Renderers;
using Mirilix.Utilities.Redline;

namespace DradeZa.Annotations
{
	/// <summary>
	/// Most members index m_oPoints and the control points directly at 0, 1 and 2, so they assume
	/// exactly three points in start, center, end order.
	/// </summary>
	public class AnnotationMeasureRadius : AnnotationPolygon
	{
		public override AnnotationTypeEnu TYPE { get { return AnnotationTypeEnu.MeasureRadius; } }

		#region Constants

		public new const string NAME = "DradeZa.Annotations.AnnotationMeasureRadius";

		#endregion

		#region Constants

		/// <summary>
		/// The value is assigned to m_sIT for new annotations and written as the IT name on every
		/// rebuild.
		/// </summary>
		public const string KEY_POLYGONRADIUS = "PolygonRadius";

		#endregion

		#region Private Fields

		/// <summary>
		/// Comes from DS or a fixed fallback in ParseData. RebuildData replaces it with the rich
		/// text rendering style, and a null or empty value removes DS.
		/// </summary>
		private string m_sDefaultTextStyle;
		/// <summary>
		/// When set, the main caption is drawn and ParseData collects its text for hit testing.
		/// </summary>
		private bool m_bCaption;
		/// <summary>
		/// Only takes effect together with m_bCaption: it adds the angle and arc-length captions
		/// and changes how RebuildData reads an edited Contents.
		/// </summary>
		private bool m_bCaptionEx;
		/// <summary>
		/// Set only while the main caption is drawn, as the caption's transformed center;
		/// CaptionRotationPoint reads it.
		/// </summary>
		private PointF m_pCenterText = PointF.Empty;
		/// <summary>
		/// The bounding-box center from the last rebuild, or the circle center when Angle exceeds
		/// 180.
		/// </summary>
		private PointF m_pRotationPoint = PointF.Empty;
		/// <summary>
		/// Holds the text ReformatMeasure last produced. While it is empty, RebuildData skips the
		/// edited-contents check.
		/// </summary>
		private string m_sCachedContents = "";
		/// <summary>
		/// Only stored here; RebuildData reads it to choose between the full-circle box and the
		/// drawn-content box.
		/// </summary>
		private float m_fAngle;
		/// <summary>
		/// Text data collected from the appearance content; null unless Cap is set and an
		/// appearance exists.
		/// </summary>
		private PDFTextData m_pDetailsSkewsed;
		/// <summary>
		/// Disposed and recreated on each CreateSelectableRegion call that has caption text.
		/// </summary>
		private Region m_pDetailsRegion;

		#endregion

		/// <summary>
		/// Wraps an existing dictionary; the caption fields and style are filled in by ParseData.
		/// </summary>
		internal AnnotationMeasureRadius(Document pDoc, Page pParent, PDFDictionary pDict) :
			base(pDoc, pParent, pDict)
		{
		}

		/// <summary>
		/// New radius annotations start with no polygon type and the radius intent name.
		/// </summary>
		internal AnnotationMeasureRadius(Document pDoc, Page pParent)
			: base(pDoc, pParent, AnnotationPolygon.PolygonTypeEnum.None)
		{
			m_sIT = KEY_POLYGONRADIUS;
		}

		/// <summary>
		/// Adds the DS, Cap and CapEx entries before handing the rest to the base class; SetData
		/// mirrors these keys.
		/// </summary>
		internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
		{
			GetDataValue(pDict, "DS");
			GetDataValue(pDict, "Cap");
			GetDataValue(pDict, "CapEx");
			return (base.GetData(pDict, pGetDataFlgs));
		}

		internal override void SetData(PDFDictionary pDict)
		{
			SetDataValue(pDict, "DS");
			SetDataValue(pDict, "Cap");
			SetDataValue(pDict, "CapEx");
			base.SetData(pDict);
		}

		#region Properties

		/// <summary>
		/// Unlike CaptionEx, changing this does not reformat; it shows on the next rebuild.
		/// </summary>
		public bool Caption { get { return m_bCaption; } set { m_bCaption = value; } }
		/// <summary>
		/// Reformats immediately, so Contents and the cached copy are refreshed.
		/// </summary>
		public bool CaptionEx { get { return m_bCaptionEx; } set { m_bCaptionEx = value; ReformatMeasure(); } }
		public override bool FDFIncludeAPData { get { return true; } }
		public override bool IsMeasure { get { return true; } }

		/// <summary>
		/// Call when the scale for this measure or the unit conversions changes.
		/// </summary>
		public override void ReformatMeasure()
		{
			// Does nothing unless exactly three points exist. The start point, not the center, is
			// passed to UpdateViewportMeasure.
			if (m_oPoints.Count == 3)
			{
				UpdateViewportMeasure(m_oPoints[0].Point);
				if (m_oMeasure != null)
				{
					Contents = m_oMeasure.FormatDistanceScaled(RadiusScaled);
					// Keeping a copy lets RebuildData tell a user edit of Contents apart from text
					// it formatted itself.
					m_sCachedContents = Contents;
				}
			}
		}

		public override PointF RotationPoint { get { return m_pRotationPoint; } }

		#region Rotation Caption Properties

		public override bool SupportCaptionRotation { get { return true; } }

		/// <summary>
		/// Rotates the stored caption center by minus Rotation about RotationPoint. With Rotation 0
		/// it returns m_pCenterText unchanged.
		/// </summary>
		public override PointF CaptionRotationPoint
		{
			get
			{
				PointF pCaptionCenter = m_pCenterText;

				if (Rotation != 0.0f)
				{
					Matrix pMat = new Matrix();
					pMat.RotateAt(-Rotation, RotationPoint);
					PointF[] pPointFArray = new PointF[1] { pCaptionCenter };
					pMat.TransformPoints(pPointFArray);
					pCaptionCenter = pPointFArray[0];
				}

				return pCaptionCenter;
			}
		}

		#endregion

		public override AnnotationPropertyEnu SupportedProperties
		{
			get
			{
				return
					AnnotationPropertyEnu.Color | AnnotationPropertyEnu.ColorFill |
					AnnotationPropertyEnu.Opacity | AnnotationPropertyEnu.OpacityFill |
					AnnotationPropertyEnu.LineWidth | AnnotationPropertyEnu.LineStyle | AnnotationPropertyEnu.ShowCaption |
					AnnotationPropertyEnu.Font | AnnotationPropertyEnu.Rotation | AnnotationPropertyEnu.ColorFont | AnnotationPropertyEnu.LayoutLocation |
					AnnotationPropertyEnu.LayoutSize | AnnotationPropertyEnu.Mirror | AnnotationPropertyEnu.FontSize | AnnotationPropertyEnu.Label |
					AnnotationPropertyEnu.HatchPattern | AnnotationPropertyEnu.ShowAllMeasurements | AnnotationPropertyEnu.BlendMode;
			}
		}

		/// <summary>
		/// Determines if rich text formatting on this item is rendered inside
		/// an XX_Rich appearance stream.
		/// </summary>
		protected override bool RichTextEmbedFonts { get { return true; } }

		/// <summary>
		/// Determines if rich text formatting on this item will always get
		/// the parapgraph's just property set to the value "Center".
		/// </summary>
		public override bool RichTextForceCenterJustify
		{
			get { return true; }
		}

		/// <summary>
		/// Gets the default style to be used to render the RichText on this markup.
		/// Return null here to indicate markup has no default style set.
		/// </summary>
		protected override string RichTextDefaultStyle { get { return m_sDefaultTextStyle; } }

		#endregion

		#region Angle
		public float Angle
		{
			get
			{
				return m_fAngle;
			}
			set
			{
				m_fAngle = value;
			}
		}
		#endregion


		/// <summary>
		/// Takes the arc's start and end from ArcBuilder as points 0 and 2, with the center as
		/// point 1, replacing every existing point. When at least three control points exist, the
		/// center control point becomes the anchor.
		/// </summary>
		public void SetRadius(PointF pCenter, float pRadius, float pAngle1, float pAngle2)
		{
			ArcBuilder pBuilder = new ArcBuilder(pCenter, pRadius, pRadius, pAngle1, pAngle2);
			PointF pPoint1 = pBuilder.Start;
			PointF pPoint3 = pBuilder.End;

			m_oPoints.Clear();
			m_oPoints.Add(new Annotation.PolyPointItem(pPoint1));
			m_oPoints.Add(new Annotation.PolyPointItem(pCenter));
			m_oPoints.Add(new Annotation.PolyPointItem(pPoint3));

			ControlPointData pData = ControlPointData;
			if (pData.ControlPoints != null && pData.ControlPoints.Count > 2)
			{
				pData.AnchorPoint = pData.ControlPoints[1];
			}
		}

		/// <summary>
		/// Stores the given points without checking that both arms are equally long; only ParseData
		/// evens them out.
		/// </summary>
		public void SetRadius(PointF pCenter, PointF pPoint1, PointF pPoint2)
		{
			m_oPoints.Clear();
			m_oPoints.Add(new Annotation.PolyPointItem(pPoint1));
			m_oPoints.Add(new Annotation.PolyPointItem(pCenter));
			m_oPoints.Add(new Annotation.PolyPointItem(pPoint2));

			ControlPointData pData = ControlPointData;
			if (pData.ControlPoints != null && pData.ControlPoints.Count > 2)
			{
				pData.AnchorPoint = pData.ControlPoints[1];
			}
		}

		/// <summary>
		/// These index the control point list directly and throw if fewer than three control points
		/// exist.
		/// </summary>
		public ControlPoint ControlPointStart { get { return ControlPointData.ControlPoints[0]; } }
		public ControlPoint ControlPointCenter { get { return ControlPointData.ControlPoints[1]; } }
		public ControlPoint ControlPointEnd { get { return ControlPointData.ControlPoints[2]; } }

		/// <summary>
		/// Unscaled length of the start arm only; the end arm is assumed to match.
		/// </summary>
		public float Radius { get { return GraphicUtil.LineLength(m_oPoints[0].Point, m_oPoints[1].Point); } }
		/// <summary>
		/// Rotating both points about the center leaves the center fixed and keeps the plain
		/// distance. Any difference from Radius therefore comes from how LineLengthScaled applies
		/// Measure to the rotated direction.
		/// </summary>
		public float RadiusScaled
		{
			get
			{
				PointF pPoint1 = Point1;
				PointF pCenter = Center;
				// Take in (unscaled) rotation angle over the measurement:
				System.Drawing.Drawing2D.Matrix pMat = new Matrix();
				pMat.RotateAt(this.Rotation, pCenter);
				PointF[] pPts = new PointF[] { pPoint1, pCenter };
				pMat.TransformPoints(pPts);
				return GraphicUtil.LineLengthScaled(pPts[0], pPts[1], Measure);
			}
		}
		public PointF Point1 { get { return m_oPoints[0].Point; } }
		public PointF Center { get { return m_oPoints[1].Point; } }
		public PointF Point2 { get { return m_oPoints[2].Point; } }

		/// <summary>
		/// Both angles fall back to 0 when too few points exist, so they can be read while the
		/// shape is still being built.
		/// </summary>
		public float Angle1
		{
			get { return m_oPoints.Count > 1 ? AngleCircle(m_oPoints[0].Point) : 0.0f; }
		}

		public float Angle2
		{
			get { return m_oPoints.Count > 2 ? AngleCircle(m_oPoints[2].Point) : 0.0f; }
		}

		/// <summary>
		/// Builds a reference point one radius to the right of the center (point 1) and asks
		/// GraphicUtil.AngleCircle for the angle from it to p. The rest of the class treats the
		/// result as degrees in 0 to 360.
		/// </summary>
		private float AngleCircle(PointF p)
		{
			PointF pC = m_oPoints[2 - 1].Point;
			float fR = GraphicUtil.LineLength(p, pC);
			PointF pF = new PointF(pC.X + fR, pC.Y);
			return (GraphicUtil.AngleCircle(pF, pC, p));
		}

		protected override int PointLimit { get { return 3; } }

		/// <summary>
		/// Absent keys get defaults: a fixed centered style, Cap and CapEx false, and no caption
		/// rotation. The order matters because the base parse loads the points that the arm
		/// equalizing, text collection and region below all need.
		/// </summary>
		protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
		{
			PDFObject pTextObj = m_pDict["DS"];

			if (pTextObj != null)
			{
				PDFTextString pDefaultText = new PDFTextString(pTextObj as PDFString);
				m_sDefaultTextStyle = pDefaultText.Value;
			}
			else
			{
				// Fallback style used when DS is missing; RebuildData later replaces it with the
				// rich text style.
				m_sDefaultTextStyle = "font: Helvetica,sans-serif 12.0pt; text-align:center; color:#ff0000";
			}

			PDFBool pCaptionObj = m_oDoc.DecryptObject(m_pDict["Cap"]) as PDFBool;

			if (pCaptionObj != null)
			{
				m_bCaption = pCaptionObj.Value;
			}
			else
			{
				m_bCaption = false;
			}

			PDFBool pCaptionExBool = m_oDoc.DecryptObject(m_pDict["CapEx"]) as PDFBool;

			if (pCaptionExBool != null)
			{
				m_bCaptionEx = pCaptionExBool.Value;
			}
			else
			{
				m_bCaptionEx = false;
			}

			// Absent caption rotation is stored as CR_NOROTATION, which RebuildData uses to omit
			// the key and align the caption with its arm.
			PDFNumber pCRObj = m_oDoc.DecryptObject(m_pDict[KEY_CR]) as PDFNumber;

			if (pCRObj != null)
			{
				m_fCaptionRotation = pCRObj.ValueFloat;
			}
			else
			{
				m_fCaptionRotation = CR_NOROTATION;
			}

			// First call base implementation since we need the points to do
			// further analyzing below.
			base.ParseData(pBuildStreams, pApplyUserUnitScale);

			// Make sure points are aligned
			if (m_oPoints.Count == 3 && !m_oDoc.IsTemp)
			{
				// See if point 1 and point 3 are reversed
				PointF pCenter = Center;
				// Skipped for temporary documents. Arms equal within CompareFloat tolerance are
				// left alone; otherwise the farther point is pulled in to the shorter arm's
				// length.
				float fD1 = GraphicUtil.LineLength(pCenter, Point1);
				float fD2 = GraphicUtil.LineLength(pCenter, Point2);

				if (!PDFUtil.CompareFloat(fD1, fD2))
				{
					float fA, fD;

					// If the start arm is shorter, the end point moves along its own angle
					// (Angle2) to the start's distance, and the reverse otherwise.
					if (fD1 < fD2)
					{
						fA = Angle2;
						fD = fD1;
					}
					else
					{
						fA = Angle1;
						fD = fD2;
					}

					// Find the intersection of angle with point to make all distances equal
					double dT = fA * (Math.PI / 180.0);
					// For a positive fD, dividing both atan2 arguments by fD leaves the angle as
					// dT, so the new point lies fD from the center at angle fA. Example: center
					// (10,10), fD 5, fA 0 gives (15,10).
					double dTheta = Math.Atan2(Math.Sin(dT) / fD, Math.Cos(dT) / fD);
					float fX = (float)(fD * Math.Cos(dTheta));
					float fY = (float)(fD * Math.Sin(dTheta));
					PointF pNewP = new PointF(pCenter.X + fX, pCenter.Y + fY);

					if (fD1 < fD2)
					{
						m_oPoints[2].Point = pNewP;
						// The flattened appearance-space copy is updated with the point so both
						// lists stay in step.
						m_oPointsAAFlat[2] = ThroughTheAAMatrix(pNewP);
					}
					else
					{
						m_oPoints[0].Point = pNewP;
						m_oPointsAAFlat[0] = ThroughTheAAMatrix(pNewP);
					}
				}
			}

			// Initialize the text and selectable region
			PDFContent pContent = Appearance.Content;

			// Caption text is collected from the existing appearance only when captions are on; it
			// feeds the detail region in CreateSelectableRegion.
			if (m_bCaption && pContent != null)
			{
				m_pDetailsSkewsed = new PDFTextData(null, PDFTextData.TextDataModeEnum.Generic);
				pContent.Collect(m_pDetailsSkewsed);

				m_pDetailsSkewsed.Process();
			}
			else
			{
				m_pDetailsSkewsed = null;
			}

			// Create the selectable region
			CreateSelectableRegion(m_fCachedSelectRegionScale);
		}

		/// <summary>
		/// Stores the localized subject both in the field and, encoded, in the Subj entry.
		/// </summary>
		public override void SetSubject()
		{
			m_sSubject = Properties.Resources.MsgSubjectMeasureRadius;
			m_pDict["Subj"] = new PDFTextString(m_sSubject).Encode();
		}

		/// <summary>
		/// The offset is the distance from the box's top-left corner to the target, applied to
		/// every point. Example: box X 100 and target X 120 give fOffsetX −20, so each point moves
		/// +20.
		/// </summary>
		public override void MoveTo(PointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
		{
			Edit();
			float fOffsetX = m_rRectBox.X - pPoint.X;
			float fOffsetY = m_rRectBox.Y - pPoint.Y;

			if (pMoveGroupCenter & IsGroupedParent)
			{
				m_pGroupCenter = new PointF(m_pGroupCenter.X - fOffsetX, m_pGroupCenter.Y - fOffsetY);
			}

			foreach (PolyPointItem item in m_oPoints)
			{
				item.Offset(-fOffsetX, -fOffsetY);
			}

			ReformatMeasure(); // We may have rotated
			Rebuild();
		}

		/// <summary>
		/// Uses the smaller scale on both axes so the arc stays circular. Example: scales 2 and 0.5
		/// both become 0.5.
		/// </summary>
		public override void MoveToBoundingBox(RectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY)
		{
			Edit();
			float fScale = Math.Min(pScaleX, pScaleY);
			AnnotationPolyBase.MoveToBoundingBox(pGroupBox, pOffsetX, pOffsetY, fScale, fScale, m_oPoints);
			ReformatMeasure(); // We may have rotated
			Rebuild();
		}

		/// <summary>
		/// Group scale balls go to the base class. Other scale balls build a rectangle from the
		/// opposite ball to the pointer and route it through MoveToBoundingBox, which makes the
		/// scale uniform. A vertex ball moves only its own point, and the arms are not re-equalized
		/// here.
		/// </summary>
		public override void MoveControlPoint(ControlPoint pControlPoint, PointF pPoint)
		{
			// If the bounding box (multi) resizing control point moves everything proportionally
			if (pControlPoint.Group && pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
			{
				base.MoveControlPoint(pControlPoint, pPoint);
				return;
			}

			ControlPointData cd = ControlPointData;
			// The pointer is converted back into unrotated shape coordinates so it can be compared
			// with m_oPoints.
			PointF pThrough = BackThroughTheAAMatrix(pPoint);

			// Find the anchor points, backwards through the rotation matrix
			cd.AnchorPoint = pControlPoint;

			if (pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
			{
				// Scale each side of the shape based on its center
				ControlPoint pOppControlPoint = GetOppositeControlPoint(pControlPoint);
				PointF pAnchorPt = BackThroughTheAAMatrix(pOppControlPoint.PointF);
				RectangleF nRect = PDFRectangle.GetRectangle(pAnchorPt, pThrough);
				RectangleF oRect = BackThroughAAMatrixBox;
				float OffsetX = nRect.X - oRect.X;
				float OffsetY = nRect.Y - oRect.Y;
				float ScaleX = nRect.Width / oRect.Width;
				float ScaleY = nRect.Height / oRect.Height;
				MoveToBoundingBox(oRect, OffsetX, OffsetY, ScaleX, ScaleY);
				return;
			}

			if (pControlPoint.BallType == ControlPoint.TypeEnum.Vertex)
			{
				// Relies on the control points being in the same order as m_oPoints.
				int nIndex = cd.ControlPoints.IndexOf(pControlPoint);
				PolyPointItem pPrevPoint = m_oPoints[nIndex];
				float fOffsetX = pThrough.X - pPrevPoint.Point.X;
				float fOffsetY = pThrough.Y - pPrevPoint.Point.Y;

				Edit();
				pPrevPoint.Offset(fOffsetX, fOffsetY);
				ReformatMeasure(); // We may have rotated
				Rebuild();
			}
		}

		/// <summary>
		/// Starts from the base outline region and adds the arc, flattened into line pieces as
		/// thick as the border. When pScale is positive it also adds the caption text's region,
		/// transformed like the outline.
		/// </summary>
		protected override void CreateSelectableRegion(float pScale)
		{
			// Grab the outline and the dimension text
			base.CreateSelectableRegion(pScale);

			if (m_oSelectRegion != null)
			{
				// Add the overall circle to the selection area.
				PointF pLast = PointF.Empty;
				float fRadius = Radius;
				ArcBuilder pArc = new ArcBuilder(Center, fRadius, fRadius, Angle1, Angle2);
				// The first callback reports the arc start and each curve callback reports Bezier
				// controls. pLast carries the current point so each curve is flattened from where
				// the previous one ended.
				pArc.BuildPath(delegate(PointF p1) { pLast = p1; }, delegate(PointF p2, PointF p3, PointF p4)
				{
					var points = GraphicUtil.FlattenCurve(pLast, p2, p3, p4, GraphicUtil.CurveToleranceQualityEnu.Low, true);
					// Starts at 1 so each piece joins a flattened point to the one before it.
					for (int i = 1; i < points.Count; ++i)
					{
						m_oSelectRegion.Union(GraphicUtil.GetSelectableRegionFromLine(points[i - 1], points[i], m_fBorderWidth, pScale));
					}
					pLast = p4;
				});
			}

			if (pScale > 0f)
			{
				// Measurement details.
				if (m_pDetailsSkewsed != null)
				{
					// Create the detail text region.
					m_pDetailsRegion?.Dispose();
					m_pDetailsRegion = new Region();
					m_pDetailsRegion.MakeEmpty();

					// Every text command adds its own area to the detail region.
					for (APDFTextCommand pScan = m_pDetailsSkewsed.FirstCommand; pScan != null; pScan = pScan.Next)
					{
						pScan.Union(m_pDetailsRegion);
					}

					// Transform the detail region
					ThroughTheAAMatrix(m_pDetailsRegion);

					// Add the details to the overall selection area.
					if (m_oSelectRegion != null)
					{
						m_oSelectRegion.Union(m_pDetailsRegion);
					}
				}
			}
		}

		/// <summary>
		/// A grouped parent passes the size through unchanged. Otherwise one uniform factor is
		/// applied to both sides: the ratio of the changed side, or the smaller ratio if both
		/// changed.
		/// </summary>
		public override SizeF LayoutSize
		{
			get
			{ return base.LayoutSize; }
			set
			{
				if (IsGroupedParent)
				{
					base.LayoutSize = value; // Change the group, not the child
					return;
				}

				// Scaling is weird since X and Y values are not 1:1. Instead, we apply the values
				// to either the x or the y (depending on shape) and scale the other dimension proportionally.
				SizeF pCurrent = base.LayoutSize;
				// Stays 1 when the current side used for the ratio is zero. Example: 100×80 set to
				// 100×40 gives 0.5, so 50×40.
				float fOP = 1f;

				if (PDFNumber.CompareFloat(pCurrent.Width, value.Width) == 0)
				{
					// Width of acircle was not affected.
					if (pCurrent.Height != 0)
						fOP = value.Height / pCurrent.Height;
				}
				else if (PDFNumber.CompareFloat(pCurrent.Height, value.Height) == 0)
				{
					// Height of the circle was not affected.
					if (pCurrent.Width != 0)
						fOP = value.Width / pCurrent.Width;
				}
				else if (pCurrent.Width != 0 && pCurrent.Height != 0)
				{
					// Find the operatand to apply to the unaffected dimension
					fOP = Math.Min(value.Width / pCurrent.Width, value.Height / pCurrent.Height);
				}

				base.LayoutSize = new SizeF(pCurrent.Width * fOP, pCurrent.Height * fOP);
			}
		}

		/// <summary>
		/// Works in order: resize from edited contents, write the dictionary keys, set up graphics
		/// state and fill, draw the wedge and captions, then compute the box and apply the
		/// appearance. BaseRebuildData runs last.
		/// </summary>
		protected override void RebuildData()
		{
			{
				m_pDict["Subtype"] = new PDFName("Polygon", false); // Backwards compatibility
				// An edit is assumed when Contents differs from the last formatted text, which
				// must be non-empty, and a measure exists.
				if (m_sContents != null && m_sCachedContents != "" && m_sCachedContents != m_sContents && m_oMeasure != null) // Measure appearance stream doesnt change this
				{ // The length has changed so lets update it to that !
					string newContents;
					// With extended captions only the first line is read, taking the text after
					// its first '='. Example: "R = 12 mm\r…" gives "12 mm", and a line without '='
					// gives an empty string.
					if (CaptionEx)
					{
						try
						{
							string[] cont = m_sContents.Split('\r');
							cont = cont[0].Split('=');
							newContents = cont[1].Trim();
						}
						catch
						{
							newContents = "";
						}
					}
					else
					{
						newContents = m_sContents;
					}

					// A value is accepted only if it is non-zero and at most 14400 after dividing
					// by the first X format's conversion. It then becomes the new unscaled radius
					// with the same center and angles. Otherwise Contents goes back to the cached
					// text.
					float val = m_oMeasure.EvaluateNumericalExpressionWithBestScale(newContents);

					if (val != 0 && val / m_oMeasure.XFormat[0].Conversion <= 14400)
					{ // And the value is parsable
						val /= m_oMeasure.XFormat[0].Conversion;
						SetRadius(m_oPoints[1].Point, val, Angle1, Angle2);
						ReformatMeasure();
					}
					else
					{
						m_sContents = m_sCachedContents;
					}
				}

				// Handle Rich Text
				ValidateRichTextForRebuild();
				// Null when there is no rich text, which removes DS below.
				m_sDefaultTextStyle = m_oRichText?.GetRenderingStyle();

				if (m_sDefaultTextStyle != null && m_sDefaultTextStyle.Length > 0)
				{
					var pAnsi = new PDFTextString(m_sDefaultTextStyle);
					m_pDict["DS"] = pAnsi.Encode();
				}
				else
				{
					// Remove unneeded keys
					m_pDict.Remove("DS");
				}

				// Cap, CapEx and CR are written only when they differ from the defaults ParseData
				// assumes for missing keys, so removing them keeps the same meaning.
				if (m_bCaption)
				{
					m_pDict["Cap"] = new PDFBool(m_bCaption);
				}
				else
				{
					// Remove unneeded keys
					m_pDict.Remove("Cap");
				}


				if (m_bCaptionEx)
				{
					m_pDict["CapEx"] = new PDFBool(m_bCaptionEx);
				}
				else
				{
					// Remove unneeded keys
					m_pDict.Remove("CapEx");
				}

				if (m_fCaptionRotation != CR_NOROTATION)
				{
					PDFNumber pNumber = new PDFNumber(m_fCaptionRotation);
					m_pDict[KEY_CR] = pNumber;
				}
				else
				{
					// Remove unneeded keys
					m_pDict.Remove(KEY_CR);
				}

				m_pDict["IT"] = new PDFName(KEY_POLYGONRADIUS, false);

				// Blending is set up only for a non-default blend mode.
				bool bBlend = m_eBlendMode != default(BlendModeEnum);
				FormObject pForm, pGroupForm;
				bool bNewForm, bNewGroupForm;

				PrepareAppearanceV3(
					bBlend,
					out pForm, out pGroupForm,
					out bNewForm, out bNewGroupForm);

				var pcb = new PDFContentBuilder();

				// The BBGS state is written only when an opacity is below 1; otherwise a stale
				// BBGS entry is cleared from the form resources.
				if (m_fOpacity != 1.0f || m_fOpacityFill != 1.0f)
				{
					var pGS = BuildGSDictV3(pForm);
					pGS.AlphaFill = m_fOpacityFill;
					pGS.AlphaStroke = m_fOpacity;

					pcb.SetGraphicsState("BBGS");
				}
				else
				{
					var pDict = pForm.Get(RES_KEY_EXTGSTATE, "BBGS") as PDFDictionary;

					if (pDict != null)
						pForm.Set(RES_KEY_EXTGSTATE, "BBGS", null); // Remove
				}

				pcb.SetStrokeRGB(m_oColor);
				pcb.SetLineWidth(m_fBorderWidth);

				// The dash stays active for the wedge and inner arc and is reset to solid before
				// the main caption.
				if (m_eBorderStyle == Annotation.BorderStyleEnu.Dashed)
				{
					// No need to scale with pattern - UnscaledBorderPattern fxn does that
					pcb.SetDashPattern(m_fBorderPatternUnscaled, 0f);
				}

				// Stroke and Fill
				bool bFill = false;

				// A hatch pattern is rebuilt or reused, rotated by the annotation rotation plus
				// the page rotation, and always fills. Without a hatch, the pattern resource is
				// removed and a fill happens only for a non-transparent interior color.
				if (HasHatchPattern)
				{
					TilingCellBuilder pTileBuilder;

					if (RebuildHatch)
					{
						pTileBuilder = BuildCommonCustomHatchPatternV3(pForm, KEY_PATTERN_RESOURCE);
						m_pAppearance = pTileBuilder.GetXRef();
						m_oHatch.GenerateTileAppearanceV3(pTileBuilder, m_oHatchColor, m_oInteriorColor, m_fRotation + m_oPage.Rotate, m_fHatchScale);
					}
					else
					{
						BuildCommonNonCustomHatchPatternV3(pForm, m_pAppearance, KEY_PATTERN_RESOURCE, m_fRotation + m_oPage.Rotate, m_fHatchScale);
					}

					pcb.SetFillColorSpace(PDFContentBuilder.ColorSpaceEnu.Pattern);
					pcb.SetFillColor(KEY_PATTERN_RESOURCE);

					bFill = true;
				}
				else
				{
					RemovePatternV3(pForm, KEY_PATTERN_RESOURCE);

					if (!IsColorTransparent(m_oInteriorColor))
					{
						pcb.SetFillRGB(m_oInteriorColor);
						bFill = true;
					}
				}

				if (m_oPoints != null && m_oPoints.Count == 3)
				{
					float fAngle1 = Angle1;
					float fAngle2 = Angle2;
					PointF pCenter = Center;
					float fR = Radius;

					// Moves to the center and draws a line to the arc start, then curves along the
					// arc. Closing the path returns to the center, which gives a pie wedge.
					ArcBuilder pBuilder = new ArcBuilder(pCenter, fR, fR, fAngle1, fAngle2);
					pcb.MoveTo(pCenter);
					pBuilder.BuildPath(delegate(PointF p1) { pcb.LineTo(p1); }, delegate(PointF p2, PointF p3, PointF p4) { pcb.CurveTo(p2, p3, p4); });

					// With a zero border width, nothing is painted unless there is a fill.
					if (m_fBorderWidth == 0.0f)
					{
						if (bFill)
						{
							pcb.ClosePath();
							pcb.Fill();
						}
					}
					else
					{
						if (bFill)
							pcb.CloseFillStroke();
						else
							pcb.CloseStroke();
					}

					// Provide the ARTRenderer to the PCBRTRenderer
					PCBRTRenderer pDetailsARTRenderer = null;
					SizeF uDetailsSize = SizeF.Empty;
					// An unbounded layout rectangle so the preferred size reflects only the text
					// and its line breaks.
					RectangleF uRect = new RectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);

					// Both caption flags and a measure are required. The inner arc at a third of
					// the radius starts with its own MoveTo, so it is stroked apart from the
					// wedge.
					if (m_bCaption && m_bCaptionEx && m_oMeasure != null)
					{
						// Calculate radius for arc
						float radCaption = fR / 3;
						ArcBuilder pCaptionBuilder = new ArcBuilder(pCenter, radCaption, radCaption, fAngle1, fAngle2);
						pCaptionBuilder.BuildPath(delegate(PointF p1) { pcb.MoveTo(p1); },
							delegate(PointF p2, PointF p3, PointF p4) { pcb.CurveTo(p2, p3, p4); });
						pcb.Stroke();
						//We have 2 different captions
						//angle caption and the length caption

						//Angle Caption

						//Calculate ø
						float B = fAngle2;
						float A = fAngle1;
						// A start angle above the end is shifted down by 360 so the sweep B − A is
						// positive, and ø is the bisector. Example: A 300, B 30 gives A −60, sweep
						// 90, ø −15 then 345.
						if (A > B)
						{
							A -= 360;
						}
						float ø = (B - A) / 2 + A;
						if (ø < 0)
						{
							ø += 360;
						}

						PDFRichText newRichEngine = m_oRichText.Clone();
						// The angle caption shows the sweep in degrees, formatted by the measure's
						// angle format.
						newRichEngine.LoadFlatText(m_oMeasure.AngleFormat.Format(B - A));
						pDetailsARTRenderer = new PCBRTRenderer(newRichEngine, uRect, pcb,
							ARTRenderer.DisplayModeEnu.LeaderLine);
						uDetailsSize = pDetailsARTRenderer.GetPreferredSize(
							ARTRenderer.WordWrapModeEnu.LineReturnsOnly);

						//Find the best spot to place the caption text
						double radØ = ø * (Math.PI / 180.0);
						// The caption center sits on the bisector at the inner radius plus half
						// the text's projected width and height, plus 2, so the text clears the
						// inner arc. The atan2 step below gives back the bisector angle.
						float aXø = (float) Math.Abs((Math.Cos(radØ)) * (uDetailsSize.Width / 2));
						float aYø = (float) Math.Abs((Math.Sin(radØ)) * (uDetailsSize.Height / 2));

						float length = (float) (radCaption + aXø + aYø) + 2;
						//We need to find an X and a Y that is equal to radCaption + aXø +aYø
						//But also X^2 + Y^2 = lenght^2
						double fakeRo = Math.Atan2(Math.Sin(radØ) / length, Math.Cos(radØ) / length);
						double pointX = length * Math.Cos(fakeRo);
						double pointY = length * Math.Sin(fakeRo);
						PointF pPT = new PointF((float) (pCenter.X + pointX), (float) (pCenter.Y + pointY));

						RectangleF pDetailsAARect =
							new RectangleF(pPT.X - uDetailsSize.Width / 2, pPT.Y - uDetailsSize.Height / 2,
								uDetailsSize.Width, uDetailsSize.Height);

						pcb.Push();

						// With a rotated page, the angle text is rotated by the page rotation
						// about its own center.
						if (m_oPage.Rotate != 0)
						{
							Matrix pMat = new Matrix();
							pMat.RotateAt(m_oPage.Rotate, pPT);
							pcb.TransformMatrix(pMat);
							pMat.Dispose();
						}

						newRichEngine.BuildMarkup(pDetailsARTRenderer, pForm, pDetailsAARect);

						pcb.Pop();

						//Length Caption
						float fArcLength = (float) ((B - A) * (Math.PI / 180.0) * fR);
						newRichEngine = m_oRichText.Clone();
						newRichEngine.LoadFlatText(m_oMeasure.FormatDistance(fArcLength));
						pDetailsARTRenderer = new PCBRTRenderer(newRichEngine, uRect, pcb,
							ARTRenderer.DisplayModeEnu.LeaderLine);
						uDetailsSize = pDetailsARTRenderer.GetPreferredSize(
							ARTRenderer.WordWrapModeEnu.LineReturnsOnly);

						//Here will will also add an offset to store the added width of the measurement line

						float yoffset = fR + uDetailsSize.Height/2 + m_fBorderWidth/2 + 1;
						// Placed on the bisector just outside the main arc, by half the text
						// height plus half the border width plus 1.
						double fakeRo1 = Math.Atan2(Math.Sin(radØ)/yoffset, Math.Cos(radØ)/yoffset);
						pointX = yoffset*Math.Cos(fakeRo1);
						pointY = yoffset*Math.Sin(fakeRo1);
						pPT = new PointF((float) (pCenter.X + pointX), (float) (pCenter.Y + pointY));

						//Now calculate the position
						pDetailsAARect =
							new RectangleF(pPT.X - uDetailsSize.Width/2, pPT.Y - uDetailsSize.Height/2,
								uDetailsSize.Width, uDetailsSize.Height);

						pcb.Push();
						Matrix pMat1 = new Matrix();
						// Rotating by ø − 90 lays the text along the arc. The rotated corners
						// extend the box because the text is drawn under this transform.
						pMat1.RotateAt(ø - 90, pPT);
						var pAAPtsBox = GraphicUtil.RectangleFToPointFArray(pDetailsAARect);
						pMat1.TransformPoints(pAAPtsBox);
						foreach (var t in pAAPtsBox)
						{
							pcb.ExtendBoundingBox(t);
						}

						pcb.TransformMatrix(pMat1);
						pMat1.Dispose();

						newRichEngine.BuildMarkup(pDetailsARTRenderer, pForm, pDetailsAARect);
						pcb.Pop();

					}

					// The main caption needs rich text content and Cap; its size is measured with
					// the same unbounded rectangle.
					pDetailsARTRenderer = null;
					if (m_oRichText.Count > 0 && m_bCaption)
					{
						pDetailsARTRenderer = new PCBRTRenderer(m_oRichText, uRect, pcb,
							ARTRenderer.DisplayModeEnu.LeaderLine);
						uDetailsSize = pDetailsARTRenderer.GetPreferredSize(
							ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
					}

					if (m_eBorderStyle == Annotation.BorderStyleEnu.Dashed)
					{
						pcb.SetDashPattern(new float[0], 0f); // reset to solid
					}

					if (pDetailsARTRenderer != null)
					{
						// Draw the details
						PointF pCenter1 = Center;
						// Angles are made relative to the page rotation and wrapped into 0 to 360
						// before picking the arm that carries the caption.
						float fRotAngle1 = fAngle1 - m_oPage.Rotate;
						float fRotAngle2 = fAngle2 - m_oPage.Rotate;

						if (fRotAngle1 < 0.0f)
							fRotAngle1 += 360.0f;

						if (fRotAngle2 < 0.0f)
							fRotAngle2 += 360.0f;

						const double Deg2Rad = Math.PI / 180.0;
						// The arm with the smaller absolute sine, the more horizontal one, is
						// chosen. Example: angles 10 and 100 give sines 0.17 and 0.98, so the
						// start arm is used. bLR records whether that angle lies in the left half.
						double sin1 = Math.Abs(Math.Sin(fRotAngle1 * Deg2Rad));
						double sin2 = Math.Abs(Math.Sin(fRotAngle2 * Deg2Rad));
						bool bLR;
						PointF pEndPt;

						if (sin2 >= sin1)
						{
							pEndPt = Point1;

							if (fRotAngle1 > 90.0f && fRotAngle1 < 270f)
								bLR = false;
							else
								bLR = true;
						}
						else
						{
							pEndPt = Point2;

							if (fRotAngle2 > 90.0f && fRotAngle2 < 270f)
								bLR = true;
							else
								bLR = false;
						}

						bool bSwap = false;

						// Swaps the ends so the line runs left to right, or top to bottom, in page
						// orientation. Rotations other than 90, 180 and 270 are treated as 0.
						switch (m_oPage.Rotate)
						{
							case 0:
							default:
								bSwap = pCenter1.X > pEndPt.X;
								break;
							case 90:
								bSwap = pCenter1.Y > pEndPt.Y;
								break;
							case 180:
								bSwap = pCenter1.X < pEndPt.X;
								break;
							case 270:
								bSwap = pCenter1.Y < pEndPt.Y;
								break;
						}

						if (bSwap)
						{
							PointF pTemp = pCenter1;
							pCenter1 = pEndPt;
							pEndPt = pTemp;
						}

						float fAngleOfLine = GraphicUtil.CircleATan(pCenter1, pEndPt);
						// The caption rectangle is centered on the middle of the chosen arm.
						RectangleF pDetailsAARect =
							new RectangleF(((pCenter1.X + pEndPt.X) / 2) - (uDetailsSize.Width / 2),
								((pCenter1.Y + pEndPt.Y) / 2) - (uDetailsSize.Height / 2), uDetailsSize.Width, uDetailsSize.Height);

						pcb.Push();

						// Use a new graphics state since we are using a new opacity value
						string sGS_text = "BBGS_TEXT";

						// A separate text state gives the text the stroke opacity when the two
						// opacities differ; otherwise any old text state is removed.
						if (m_fOpacity != m_fOpacityFill)
						{
							var pGStext = BuildGSDictV3(pForm, sGS_text);
							pGStext.AlphaFill = m_fOpacity;
							pGStext.AlphaStroke = m_fOpacity;
							pcb.SetGraphicsState(sGS_text);
						}
						else
						{
							RemoveGSDictV3(pForm, sGS_text);
						}

						m_pCenterText = GraphicUtil.FindCenter(pDetailsAARect);


						Matrix pMat = new Matrix();

						// Without caption rotation, the text follows the arm angle, converting
						// radians to degrees with 57.295776. Otherwise it is rotated by Rotation
						// about its center and then by the negative caption rotation about the
						// offset point.
						if (m_fCaptionRotation == CR_NOROTATION)
						{
							//and rotate about the center of the measurement
							pMat.RotateAt(fAngleOfLine * 57.295776f, GraphicUtil.MidPoint(pCenter1, pEndPt));
						}
						else
						{
							pMat.RotateAt(Rotation, m_pCenterText);
						}
					
						// Translate up above the line ruler
						float YOffset = ((pDetailsAARect.Height / 2) + (m_fBorderWidth / 2)) + 1;

						if (m_fCaptionRotation != CR_NOROTATION)
						{
							PointF p = m_pCenterText;

							if (bLR)
							{
								p.Y -= YOffset;
							}
							else
							{
								p.Y += YOffset;
							}

							pMat.RotateAt(-m_fCaptionRotation, p);
						}

						// The text moves up or down by half its height plus half the border plus
						// 1, depending on bLR, so it clears the arm.
						if (bLR)
						{
							pMat.Translate(0, 0 - YOffset);
						}
						else
						{
							pMat.Translate(0, YOffset);
						}


						// The caption center is run through the same matrix so
						// CaptionRotationPoint matches where the text is drawn.
						PointF[] pPtsLast = new PointF[]{m_pCenterText};
						pMat.TransformPoints(pPtsLast);
						m_pCenterText = pPtsLast[0];

						PointF[] pPtsAARect = GraphicUtil.RectangleFToPointFArray(pDetailsAARect);

						// Transform these points to find the bounding box of the text
						// to be safe and not exclude areas on the potential line
						pMat.TransformPoints(pPtsAARect);
						foreach(PointF t in pPtsAARect)
						{
							pcb.ExtendBoundingBox(t);
						}

						pcb.TransformMatrix(pMat);

						m_oRichText.BuildMarkup(pDetailsARTRenderer, pForm, pDetailsAARect);
						pcb.Pop();


					}
				}

				// Calculate the bounding box the shape will occupy
				RectangleF pFullAABox;
			

				// Special consideration if angle > 180 then align with main circle
				if (Angle > 180)
				{
					
					// When Angle exceeds 180, the box is the full circle grown by 4.5 on each side
					// and the rotation point is the center. Otherwise both come from the drawn
					// content.
					pFullAABox = new RectangleF(Center.X - Radius, Center.Y - Radius, Radius * 2, Radius * 2);
					pFullAABox.Inflate(4.5f, 4.5f);
					m_pRotationPoint = Center;
				}
				else
				{
					pFullAABox = pcb.GetBoundingBox(m_fBorderWidth);

					// Find the center point of the bounding box

					m_pRotationPoint = GraphicUtil.FindCenter(pFullAABox);
				}
				
				

				

				// Apply returns how far the appearance was shifted, and every point is offset by
				// that amount so the geometry stays aligned with the drawing.
				PointF pMove = Apply(pForm, pGroupForm, bNewForm, bNewGroupForm, pcb, pFullAABox, "N", m_eBlendMode, 1f, 1f);

				// Now that the appearance content has been built we need to shift the control
				// points by the same amount pMove has been adjusted.
				foreach (PolyPointItem pItem in m_oPoints)
				{
					pItem.Offset(pMove.X, pMove.Y);
				}
			}

			// Runs after the appearance is built, outside the caption and point blocks.
			BaseRebuildData();
		}
	}
}
