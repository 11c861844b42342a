using Mirilix.Core.Analytics;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.Annotations.DrawInfo;
using DradeZa.Dependencies;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.Measurement;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using DradeZa.Util;
using DradeZa.Util.Clipping;
using Mirilix.Types.Core.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DradeZa.Annotations
{
	/// <summary>
	/// Stores state information about a measure area annotation
	/// </summary>
	public class AnnotationMeasureArea : AnnotationPolygon
	{
		/// <summary>
		/// The fully qualified name of this annotation class
		/// </summary>
		public const string NAME = "DradeZa.Annotations.AnnotationMeasureArea";

		/// <summary>
		/// The dictionary key for the font size
		/// </summary>
		public const string KEY_FONTSIZE = "FontSize";

		/// <summary>
		/// The dictionary key for measure intent (I)
		/// </summary>
		public const string KEY_MIT = "MIT";

		/// <summary>
		/// The dictionary key for measure intent for area
		/// </summary>
		public const string KEY_MEASUREAREA = "MeasureArea";

		/// <summary>
		/// The dictionary key for measure intent for area (area)
		/// </summary>
		public const string KEY_POLYGONDIMENSION = "PolygonDimension";

		/// <summary>
		/// The dictionary key for measure intent for volume (surface)
		/// </summary>
		public const string KEY_VOLUMEDIMENSION = "PolygonVolume";

		/// <summary>
		/// The dictionary key for measure intent for sketch to scale (polygon)
		/// </summary>
		public const string KEY_SKETCHTOSCALE_POLYGON = "PolygonSketchToScale";

		/// <summary>
		/// The dictionary key for measure intent for sketch to scale (rectangle)
		/// </summary>
		public const string KEY_SKETCHTOSCALE_RECTANGLE = "RectangleSketchToScale";

		/// <summary>
		/// The dictionary key for measure intent for temple to scale (ellipse)
		/// </summary>
		public const string KEY_SKETCHTOSCALE_ELLIPSE = "EllipseSketchToScale";

		/// <summary>
		/// Cut out copy paste one item name
		/// </summary>
		public const string CUTOUT_COPY_PASTE_ITEM_NAME = "Mirilix.Cutout";

		#region Keys

		/// <summary>
		/// Dictionary key for caption
		/// </summary>
		private const string KEY_CAP = "Cap";

		/// <summary>
		/// Dictionary key for caption extended
		/// </summary>
		private const string KEY_CAP_EX = "CapEx";

		/// <summary>
		/// Dictionary key for show centroid
		/// </summary>
		private const string KEY_SHOW_CENTROID = "Centroid";

		/// <summary>
		/// Dictionary key for Show Segment Values
		/// </summary>
		private const string KEY_SHOW_SEGMENT_VALUES = "Segments";

		/// <summary>
		/// Dictionary key for align on segment
		/// </summary>
		private const string KEY_ALIGN_ON_SEGMENT = "AlignOnSegment";

		/// <summary>
		/// Dictionary key for caption offset
		/// </summary>
		private const string KEY_CO = "CO";

		/// <summary>
		/// Dictionary key for segment offsets
		/// </summary>
		private const string KEY_SO = "SO";

		/// <summary>
		/// Dictionary key for Cutouts dictionary
		/// </summary>
		private const string KEY_CUTOUTS = "Cutouts";

		/// <summary>
		/// Dictionary key for holding cutout curves
		/// </summary>
		private const string KEY_CUTOUTS_CURVES = "CutoutsCurves";

		/// <summary>
		/// Dictionary key for default style string 
		/// </summary>
		private const string KEY_DS = "DS";

		private const string DEFAULT_STYLE = "font: Helvetica,sans-serif 12.0pt; text-align:center; color:#ff0000";

		#endregion

		#region Private Readonly

		private readonly Mirilix.Core.Utilities.Interfaces.IAnalytics _analytics = UtilitiesFactory.Worker.GetAnalytics();

		#endregion

		#region Private Data Members

		private string m_sDefaultStyle = null;

		private PolygonMeasureIntentEnum m_eMeasureIntent = PolygonMeasureIntentEnum.MeasureArea;

		private bool m_bCaption = false;

		private bool m_bCaptionEx = false;

		private BBPointF m_oCaptionOffset = BBPointF.Empty;

		private List<BBPointF> m_oSegmentTextOffsets = null;

		private bool m_bShowCentroid = false;

		private bool m_bShowSegmentValues = false;

		private bool m_bAlignOnSegment = false;

		private string m_sMouseText = string.Empty;

		private SlopeTypeEnum m_eSlopeType = SlopeTypeEnum.Degree;

		private float m_fSlope = 0.0f;

		private float m_fPitchRun = 0.0f;

		#endregion

		#region Private Data Members

		private PDFTextData m_oTextData = null;

		private IHitTester m_oTextRegion = null;

		private List<IHitTester> m_oCutoutRegions;

		/// <summary>
		/// The cutouts of this annotation
		/// </summary>
		private List<List<PolyPointItem>> m_oCutOuts;

		/// <summary>
		/// The flattened cutout points in AA space
		/// </summary>
		private List<List<BBPointF>> m_oCutoutPointsAAFlat;

		private const float LEADER_LENGTH_TEXT_GAPPER = 2.0f;

		#endregion

		#region Abstract Property Inheritance from Annotation

		/// <summary>
		/// The type of this annotation
		/// </summary>
		public override AnnotationTypeEnu TYPE
		{
			get
			{
				return AnnotationTypeEnu.MeasureArea;
			}
		}

		# endregion

		#region Constants and Members

		/// <summary>
		/// Centroid of polygon. May be null if caption is not available
		/// </summary>
		private BBPointF m_oCentroid;

		#endregion

		#region Constructors & Initializers

		/// <summary>
		/// The constructor for a measure area annotation
		/// </summary>
		/// <param name="pParent"></param>
		/// <param name="pDict"></param>
		internal AnnotationMeasureArea(Page pParent, PDFDictionary pDict) : base(pParent, pDict)
		{
			m_sMouseText = string.Empty;
			m_oCutoutRegions = new List<IHitTester>();
		}

		/// <summary>
		/// The constructor for a measure area annotation
		/// </summary>
		/// <param name="pParent"></param>
		public AnnotationMeasureArea(Page pParent) : base(pParent, PolygonTypeEnum.None)
		{
			m_sMouseText = string.Empty;
			m_oCutoutRegions = new List<IHitTester>();
		}

		/// <summary>
		/// Expose whether the measure intent is for area.
		/// </summary>
		public static bool IsAreaMeasureIntent(PolygonMeasureIntentEnum pIntent)
		{
			return pIntent == PolygonMeasureIntentEnum.MeasureArea
				|| IsSketchToScaleIntent(pIntent);
		}

		/// <summary>
		/// Return whether the measure intent is a sketch to scale feature.
		/// </summary>
		/// <param name="pIntent">The measure intent to test.</param>
		/// <returns> Sketch to scale</returns>
		public static bool IsSketchToScaleIntent(PolygonMeasureIntentEnum pIntent)
		{
			switch (pIntent)
			{
				case PolygonMeasureIntentEnum.SketchToScalePolygon:
				case PolygonMeasureIntentEnum.SketchToScaleEllipse:
				case PolygonMeasureIntentEnum.SketchToScaleRectangle:
					return true;
			}

			return false;
		}

		#endregion

		#region Data Methods Override

		/// <summary>
		/// Gets the state data into a string
		/// </summary>
		internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
		{
			GetDataItem(pDict, KEY_DS);
			GetDataItem(pDict, KEY_CAP);
			GetDataItem(pDict, KEY_CAP_EX);
			GetDataItem(pDict, KEY_SHOW_CENTROID);
			GetDataItem(pDict, KEY_SHOW_SEGMENT_VALUES);
			GetDataItem(pDict, KEY_ALIGN_ON_SEGMENT);
			GetDataItem(pDict, KEY_MEASUREMENT_TYPES);
			GetDataItem(pDict, KEY_SLOPE_TYPE);
			GetDataItem(pDict, KEY_SLOPE);
			GetDataItem(pDict, KEY_PITCH_RUN);

			if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
			{
				GetDataItem(pDict, KEY_CO);
				GetDataItem(pDict, KEY_SO);
			}

			GetDataItem(pDict, KEY_IT);
			GetDataItem(pDict, KEY_DEPTH);

			if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
			{
				GetDataItem(pDict, KEY_CUTOUTS);
				GetDataItem(pDict, KEY_CUTOUTS_CURVES);
				GetDataItem(pDict, KEY_CO);
			}

			return base.GetData(pDict, pGetDataFlgs);
		}

		/// <summary>
		/// Sets the state data from dictionary
		/// </summary>
		internal override void SetData(PDFDictionary pDict)
		{
			SetDataItem(pDict, KEY_DS);
			SetDataItem(pDict, KEY_CAP);
			SetDataItem(pDict, KEY_CAP_EX);
			SetDataItem(pDict, KEY_SHOW_CENTROID);
			SetDataItem(pDict, KEY_SHOW_SEGMENT_VALUES);
			SetDataItem(pDict, KEY_ALIGN_ON_SEGMENT);
			SetDataItem(pDict, KEY_MEASUREMENT_TYPES);
			SetDataItem(pDict, KEY_SLOPE_TYPE);
			SetDataItem(pDict, KEY_SLOPE);
			SetDataItem(pDict, KEY_PITCH_RUN);

			SetDataItem(pDict, KEY_CO);
			SetDataItem(pDict, KEY_SO);

			SetDataItem(pDict, KEY_IT);
			SetDataItem(pDict, KEY_DEPTH);

			SetDataItem(pDict, KEY_CUTOUTS);
			SetDataItem(pDict, KEY_CUTOUTS_CURVES);
			SetDataItem(pDict, KEY_CO);

			base.SetData(pDict);
		}

		/// <summary>
		/// Gets the measure unit to use when formatting measurements
		/// </summary>
		public override string MeasureUnit
		{
			get
			{
				string strMeasureUnit = null;
				if (Measure != null)
				{
					if (MeasureIntent == PolygonMeasureIntentEnum.MeasureVolume)
					{
						strMeasureUnit = Measure.VolumeMeasureUnit;
					}
					else
					{
						strMeasureUnit = Measure.AreaMeasureUnit;
					}
				}

				if (string.IsNullOrEmpty(strMeasureUnit))
				{
					strMeasureUnit = base.MeasureUnit;
				}

				return strMeasureUnit;
			}
		}

		#endregion

		#region Data Processing Methods Override

		/// <summary>
		/// Returns whether to write AP data to FDF when exporting.
		/// </summary>
		protected override bool ForceOpacityFill
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Whether or not to include AP data when exporting annotations to FDF
		/// </summary>
		public override bool FDFIncludeAPData
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// gets or sets if the caption is to be used or not
		/// </summary>
		public bool Caption
		{
			get
			{
				return m_bCaption;
			}

			set
			{
				m_bCaption = value;
			}
		}

		/// <summary>
		/// Gets or sets if the caption extended (multi-line) caption is to be used or not
		/// </summary>
		public bool CaptionEx
		{
			get
			{
				return m_bCaptionEx;
			}
			set
			{
				m_bCaptionEx = value;
				ReformatMeasure();
			}
		}

		/// <summary>
		/// Does this annotation support caption offsets?
		/// </summary>
		public override bool SupportCaptionOffset
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Caption offset from default position
		/// </summary>
		public override BBPointF CaptionOffset
		{
			get
			{
				return m_oCaptionOffset;
			}

			set
			{
				m_oCaptionOffset = value;
			}
		}

		/// <summary>
		/// A perimeter length line segment text offsets.
		/// </summary>
		public override List<BBPointF> SegmentTextOffsets
		{
			get { return m_oSegmentTextOffsets; }
			set { m_oSegmentTextOffsets = value; }
		}

		/// <summary>
		/// TextData
		/// </summary>
		public PDFTextData TextData
		{
			get
			{
				return m_oTextData;
			}
		}

		/// <summary>
		/// Whether to show the centroid point 
		/// </summary>
		public bool ShowCentroid
		{
			get { return m_bShowCentroid; }
			set { m_bShowCentroid = value; }
		}

		/// <summary>
		/// Whether to show the segment values
		/// </summary>
		public bool ShowSegmentValues
		{
			get { return m_bShowSegmentValues; }
			set { m_bShowSegmentValues = value; }
		}

		/// <summary>
		/// Whether to align the segment values on the segments
		/// </summary>
		public bool AlignOnSegment
		{
			get { return m_bAlignOnSegment; }
			set { m_bAlignOnSegment = value; }
		}

		/// <summary>
		/// This is the text region to allow the user to drag as part of the
		/// area measure annotation.
		/// </summary>
		public IHitTester TextRegion
		{
			get
			{
				return m_oTextRegion;
			}
		}

		/// <summary>
		/// Gets whether this annotation has CutoutRegions
		/// </summary>
		public override List<IHitTester> CutoutRegions
		{
			get
			{
				return m_oCutoutRegions;
			}
		}

		/// <summary>
		/// Gets whether this annotation has AlternatePaths
		/// </summary>
		public override List<List<PolyPointItem>> AlternatePaths
		{
			get
			{
				return m_oCutOuts;
			}
		}

		/// <summary>
		/// Gets the cut outs
		/// </summary>
		public List<List<PolyPointItem>> Cutouts
		{
			get
			{
				return this.m_oCutOuts;
			}
		}

		/// <summary>
		/// Creates the cutouts
		/// </summary>
		public void CreateCutouts()
		{
			if (m_oCutOuts == null)
			{
				m_oCutOuts = new List<List<PolyPointItem>>();
			}
		}

		/// <summary>
		/// Gets the default position of the caption
		/// </summary>
		public BBPointF CaptionPositionDefault
		{
			get
			{
				if (m_bShowCentroid)
				{
					var fontSize = m_oRichText.DefaultFontSize;
					var textOffset = fontSize;
					var numOfLines = ExpectedNumberOfContentsLines;
					numOfLines += string.IsNullOrEmpty(this.Label) ? 0 : 1;
					if (numOfLines > 1)
					{
						textOffset = (textOffset + ((numOfLines - 1) * fontSize * LEADING_RATIO));
					}

					// The caption is centred below the centroid marker: half of the text height
					// plus half a line. Example: 12pt with 3 lines at leading 1.2 gives (12 +
					// 2×12×1.2) / 2 + 6 = 26.4.
					textOffset /= 2.0f;
					textOffset += 0.5f * fontSize;
					switch (m_oPage.Rotate % 360)
					{
						case 0:
							return new BBPointF(m_oCentroid.X, m_oCentroid.Y - textOffset);
						case 90:
							return new BBPointF(m_oCentroid.X + textOffset, m_oCentroid.Y);
						case 180:
							return new BBPointF(m_oCentroid.X, m_oCentroid.Y + textOffset);
						case 270:
							return new BBPointF(m_oCentroid.X - textOffset, m_oCentroid.Y);
					}

					return new BBPointF(m_oCentroid.X, m_oCentroid.Y - textOffset);
				}

				return m_oCentroid;
			}
		}

		/// <summary>
		/// Gets the default position of the caption
		/// </summary>
		public BBPointF CaptionPosition
		{
			get
			{
				var position = CaptionPositionDefault;
				return new BBPointF(position.X + m_oCaptionOffset.X, position.Y + m_oCaptionOffset.Y);
			}
		}

		/// <summary>
		/// does this annotation support caption rotation?
		/// </summary>
		public override bool SupportCaptionRotation
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// gets the position of the rotation point
		/// </summary>
		public override BBPointF CaptionRotationPoint
		{
			get
			{
				BBPointF oRotPoint = CaptionPosition;

				if (Rotation != 0)
				{
					BBMatrix mtxRotation = BBMatrix.Identity;
					mtxRotation.RotateAt(-Rotation, DradeZa.Util.GraphicUtil.FindCenter(Rect));
					BBPointF[] points = { oRotPoint };
					mtxRotation.TransformPoints(points);
					oRotPoint = points[0];
				}

				return oRotPoint;
			}
		}

		/// <summary>
		/// Processes the annotation position to the 0-degree level before doing actual calculations
		/// </summary>
		/// <param name="pPageRotation">the found page rotation</param>
		protected override void ProcessPositionNormalized(int pPageRotation)
		{
			switch (pPageRotation)
			{
				case 90:
					// These rotations are the inverse of the ones in ProcessNormalize, so
					// normalizing and then restoring returns the same caption offset.
					this.m_oCaptionOffset = new BBPointF(-m_oCaptionOffset.Y, m_oCaptionOffset.X);
					break;
				case 180:
					this.m_oCaptionOffset = new BBPointF(-m_oCaptionOffset.X, -m_oCaptionOffset.Y);
					break;
				case 270:
					this.m_oCaptionOffset = new BBPointF(m_oCaptionOffset.Y, -m_oCaptionOffset.X);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Processes the annotation back to its original position before exiting the position and size function
		/// </summary>
		/// <param name="pOrginalRotation">the angle in degrees of the page rotation being normalized</param>
		protected override void ProcessNormalize(int pOrginalRotation)
		{
			switch (pOrginalRotation)
			{
				case 90:
					this.m_oCaptionOffset = new BBPointF(m_oCaptionOffset.Y, -m_oCaptionOffset.X);
					break;
				case 180:
					this.m_oCaptionOffset = new BBPointF(-m_oCaptionOffset.X, -m_oCaptionOffset.Y);
					break;
				case 270:
					this.m_oCaptionOffset = new BBPointF(-m_oCaptionOffset.Y, m_oCaptionOffset.X);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Creates the hit tester
		/// </summary>
		protected override void CreateHitTester(float pScale)
		{
			base.CreateHitTester(pScale);

			MeasurementHelpers.RemoveLineStyleTextHitTesters(m_oLineStyleData, m_oTextData);

			if (pScale > 0.0f)
			{
				BBMatrix mtxAA = AAMatrix;

				if (m_oTextData != null)
				{
					if (m_oTextRegion != null)
						m_oTextRegion.Dispose();
					m_oTextRegion = WinHitTestFactory.CreateEmpty();
					var cmd = m_oTextData.FirstCommand;
					while (cmd != null)
					{
						if (cmd.CanHitTest)
						{
							m_oTextRegion.UnionTextCommand(cmd);
						}

						cmd = cmd.Next;
					}

					if (mtxAA != null)
					{
						m_oTextRegion.Transform(mtxAA);
					}

					if (m_oHitTester != null)
					{
						m_oHitTester.Union(m_oTextRegion);
					}
				}

				UpdateCutoutRegions(mtxAA, pScale);
			}
		}

		private void UpdateCutoutRegions(BBMatrix pAaMatrix, float pScale)
		{
			ClearCutoutRegions();

			if (m_oCutOuts == null
			|| m_oCutOuts.Count == 0)
			{
				return;
			}

			List<BBPointF> listFlattenedAreaMeasureAnnotationCutouts = new List<BBPointF>();
			IHitTester pCutoutRegion = null;
			foreach (List<PolyPointItem> pPolyPointItem in m_oCutOuts)
			{
				var listContainsCurves = pPolyPointItem.FindAll(item => item.HasControlPoints);
				// A cutout with exactly four points, all curved, is taken to be an ellipse and is
				// hit-tested by its bounding box.
				if (listContainsCurves != null && listContainsCurves.Count == 4 && pPolyPointItem.Count == 4)
				{
					pCutoutRegion = WinHitTestFactory.CreateEllipseHitTester(DradeZa.Util.GraphicUtil.FindBoundingBoxPoints(pPolyPointItem), AAMatrix);
				}
				else
				{
					listFlattenedAreaMeasureAnnotationCutouts.Clear();
					foreach (PolyPointItem pItem in pPolyPointItem)
					{
						listFlattenedAreaMeasureAnnotationCutouts.Add(pItem.Point);
					}

					pCutoutRegion = WinHitTestFactory.CreatePointsHitTester(listFlattenedAreaMeasureAnnotationCutouts);

					for (int pointIndex = 0; pointIndex < listFlattenedAreaMeasureAnnotationCutouts.Count; ++pointIndex)
					{
						// The last point joins back to the first, so the cutout's hit region
						// follows a closed outline.
						if (pointIndex < listFlattenedAreaMeasureAnnotationCutouts.Count - 1)
						{
							pCutoutRegion.UnionLine(listFlattenedAreaMeasureAnnotationCutouts[pointIndex],
							listFlattenedAreaMeasureAnnotationCutouts[pointIndex + 1],
							m_fBorderWidth,
							pScale);
						}
						else
						{
							pCutoutRegion.UnionLine(listFlattenedAreaMeasureAnnotationCutouts[pointIndex],
							listFlattenedAreaMeasureAnnotationCutouts[0],
							m_fBorderWidth,
							pScale);
						}
					}

					if (pAaMatrix != null)
					{
						pCutoutRegion.Transform(pAaMatrix);
					}
				}

				m_oCutoutRegions.Add(pCutoutRegion);

				if (m_oHitTester != null)
				{
					m_oHitTester.Union(pCutoutRegion);
				}
			}
		}

		private void ClearCutoutRegions()
		{
			foreach (IHitTester cutoutRegion in m_oCutoutRegions)
			{
				if (cutoutRegion != null)
				{
					cutoutRegion.Dispose();
				}
			}

			m_oCutoutRegions.Clear();
		}

		/// <summary>
		/// Move control point handle bar.
		/// </summary>
		/// <param name="pHandleBar">The handle bar.</param>
		/// <param name="pPoint">The point.</param>
		/// <param name="pProcessSmooth">if set to <c>true</c> [p process smooth].</param>
		public override void MoveControlPointHandleBar(ControlPointHandleBar pHandleBar, BBPointF pPoint, bool pProcessSmooth)
		{
			ControlPointData oData = ControlPointData;
			BBPointF pBackThroughPoint = BackThroughTheAAMatrix(pPoint);

			int nAnchorIndex = oData.ControlPoints.IndexOf(pHandleBar.Reference);
			if (nAnchorIndex >= 0)
			{
				// Older markups without a measure get one migrated before editing, so the
				// reformatted values have a scale.
				if (m_oMeasure == null)
				{
					Edit();
					Measure = DradeZa.Measurement.Measure.MigrateMeasurement(this);
					Rebuild();
				}
				GetPath(nAnchorIndex, out List<PolyPointItem> oPath, out int nAnchorPoint);
				if (oPath == null || nAnchorPoint < 0)
				{
					return;
				}
				oData.AnchorPoint = pHandleBar.Reference;
				PolyPointItem oAnchorPoint = oPath[nAnchorPoint];

				// For a smooth point, moving one handle mirrors the other through the anchor while
				// keeping that handle's length.
				bool bIsSmooth = pProcessSmooth && oAnchorPoint.IsSmooth;

				Edit();

				switch (pHandleBar.Direction)
				{
					case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
						oAnchorPoint.ControlPointPrev = pBackThroughPoint;
						if (bIsSmooth)
						{
							oAnchorPoint.ControlPointNext = DradeZa.Util.GraphicUtil.GetLineIndent(
								oAnchorPoint.Point, pBackThroughPoint,
								DradeZa.Util.GraphicUtil.LineLength(oAnchorPoint.ControlPointNext, oAnchorPoint.Point));
						}
						break;
					case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
						oAnchorPoint.ControlPointNext = pBackThroughPoint;
						if (bIsSmooth)
						{
							oAnchorPoint.ControlPointPrev = DradeZa.Util.GraphicUtil.GetLineIndent(
								oAnchorPoint.Point, pBackThroughPoint,
								DradeZa.Util.GraphicUtil.LineLength(oAnchorPoint.ControlPointPrev, oAnchorPoint.Point));
						}
						break;
				}

				ReformatMeasure();
				Rebuild();
			}
		}

		/// <summary>
		/// Move control point.
		/// </summary>
		/// <param name="pControlPoint">The control point.</param>
		/// <param name="pPoint">The point.</param>
		public override void MoveControlPoint(ControlPoint pControlPoint, BBPointF pPoint)
		{
			if (pControlPoint.Group && pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
			{
				base.MoveControlPoint(pControlPoint, pPoint);
				return;
			}

			if (pControlPoint is ControlPointHandleBar)
			{
				MoveControlPointHandleBar(pControlPoint as ControlPointHandleBar, pPoint, true);
				return;
			}

			ControlPointData oData = ControlPointData;
			BBPointF pBackThroughPoint = BackThroughTheAAMatrix(pPoint);

			oData.AnchorPoint = pControlPoint;

			int nAnchorIndex = oData.ControlPoints.IndexOf(pControlPoint);
			if (nAnchorIndex >= 0)
			{
				if (m_oMeasure == null)
				{
					Edit();
					Measure = DradeZa.Measurement.Measure.MigrateMeasurement(this);
					Rebuild();
				}

				if (pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
				{
					ControlPoint pOpposite = GetOppositeControlPoint(pControlPoint);
					var newRect = DradeZa.PDFTypes.Extended.PDFRectangle.GetRectangle(this.BackThroughTheAAMatrix(pOpposite.PointF), pBackThroughPoint);
					var oldRect = BackThroughAAMatrixBox;

					float initX = newRect.X - oldRect.X;
					float initY = newRect.Y - oldRect.Y;
					// If the old box has zero width or height, the scale becomes infinite or NaN.
					float scaleX = newRect.Width / oldRect.Width;
					float scaleY = newRect.Height / oldRect.Height;

					MoveToBoundingBox(oldRect, initX, initY, scaleX, scaleY);
				}
				else if (pControlPoint.BallType == ControlPoint.TypeEnum.Vertex)
				{
					GetPath(nAnchorIndex, out List<PolyPointItem> oPath, out int nAnchorPoint);
					if (oPath != null && nAnchorPoint >= 0)
					{
						PolyPointItem oAnchorPoint = oPath[nAnchorPoint];

						float fDx = pBackThroughPoint.X - oAnchorPoint.Point.X;
						float fDy = pBackThroughPoint.Y - oAnchorPoint.Point.Y;

						Edit();
						oAnchorPoint.Offset(fDx, fDy);

						ReformatMeasure();
						Rebuild();
					}
				}
			}
		}

		/// <summary>
		/// Moves the area annotation to a specific coordinate in PDF space.
		/// The point is interpreted as the point where the 
		/// top left corner of the annotation's wrapping box will be located.
		/// </summary>
		public override void MoveTo(BBPointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
		{
			Edit();

			if (m_oMeasure == null)
			{
				Measure = DradeZa.Measurement.Measure.MigrateMeasurement(this);
			}

			var offsetX = m_rRectBox.X - pPoint.X;
			var offsetY = m_rRectBox.Y - pPoint.Y;

			if (pMoveGroupCenter & IsGroupedParent)
			{
				m_pGroupCenter = new BBPointF(m_pGroupCenter.X - offsetX, m_pGroupCenter.Y - offsetY);
			}

			foreach (PolyPointItem pPoly in m_oPoints)
			{
				pPoly.Offset(-offsetX, -offsetY);
			}

			if (m_oCutOuts != null)
			{
				foreach (List<PolyPointItem> cutout in m_oCutOuts)
				{
					foreach (PolyPointItem poly in cutout)
					{
						poly.Offset(-offsetX, -offsetY);
					}
				}
			}

			ReformatMeasure();
			Rebuild();
		}

		/// <summary>
		/// Moves the bounding box to within the given coordinates in PDF space.
		/// </summary>
		/// <param name="pGroupBox">The group's bounding box in PdfSpace.</param>
		/// <param name="pOffsetX">The intial offset, in the x-direction, this 
		/// annotation will be moved compared to the bounding box.</param>
		/// <param name="pOffsetY">The intial offset, in the y-direction, this 
		/// annotation will be moved compared to the bounding box.</param>
		/// <param name="pScaleX">The factor, in the x-direction, of how much
		/// this annotation will be scaled, in reference to the bounding box.</param>
		/// <param name="pScaleY">The factor, in the y-direction, of how much
		/// this annotation will be scaled, in reference to the bounding box.</param>
		/// <param name="pScaleProperties">If true, apply the 
		/// appropriate scale properties to the scaled annotation; default false.</param>
		public override void MoveToBoundingBox(BBRectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY, bool pScaleProperties = false)
		{
			Edit();

			if (m_oMeasure == null)
			{
				Measure = DradeZa.Measurement.Measure.MigrateMeasurement(this);
			}

			MoveToBoundingBox(pGroupBox, pOffsetX, pOffsetY, pScaleX, pScaleY, m_oPoints);

			if (m_oCutOuts != null)
			{
				foreach (List<PolyPointItem> cutout in m_oCutOuts)
				{
					MoveToBoundingBox(pGroupBox, pOffsetX, pOffsetY, pScaleX, pScaleY, cutout);
				}
			}

			if (pScaleProperties)
			{
				ApplyScaleFactor(Math.Min(pScaleX, pScaleY));
			}

			ReformatMeasure();
			Rebuild();
		}

		public override float GetWidthOrHeightScaled(bool pIsWidth)
		{
			BBRectangleF boxes = DradeZa.Util.GraphicUtil.GetBoundingBoxScaled(this.m_oPoints, this.Measure);
			var rotation = m_oPage.Rotate;
			float result;
			if (rotation == 90 || rotation == 270)
			{
				// Width and height are opposite when rotated 90 or 270 degrees
				if (!pIsWidth)
				{
					result = boxes.Width;
				}
				else
				{
					result = boxes.Height;
				}
			}
			else if (!pIsWidth)
			{
				result = boxes.Height;
			}
			else
			{
				result = boxes.Width;
			}
			return result;
		}

		/// <summary>
		/// Returns the area of this annotation in square units
		/// Factors in cut outs.
		/// </summary>
		public float GetArea()
		{
			return GetArea(out _);
		}

		/// <summary>
		/// Returns the area and centroid of this annotation in square units
		/// Factors in cut outs.
		/// </summary>
		/// <param name="pCentroid">the centroid of the annotation</param>
		public float GetArea(out BBPointF pCentroid)
		{
			// Area in PDF units without cut outs
			float fArea = DradeZa.Util.GraphicUtil.GetArea(m_oPoints, out pCentroid);

			// Adjust total area with cutouts
			if (m_oCutOuts != null)
			{
				// Cutouts are removed by a weighted centroid: total moment = outer area × outer
				// centroid, minus each cutout area × its centroid, then divided by the remaining
				// area. Example: outer area 100 at (5,5) with a cutout of area 20 at (2,2) gives X
				// = (500 − 40) / 80 = 5.75.
				double fRightSideX = fArea * pCentroid.X;
				double fRightSideY = fArea * pCentroid.Y;

				foreach (List<PolyPointItem> listCutout in m_oCutOuts)
				{
					BBPointF pCutoutCentroid;
					var fCutoutArea = DradeZa.Util.GraphicUtil.GetArea(listCutout, out pCutoutCentroid);
					fRightSideX -= (pCutoutCentroid.X * fCutoutArea);
					fRightSideY -= (pCutoutCentroid.Y * fCutoutArea);

					fArea -= fCutoutArea;
				}

				// The scales do not matter here because they are 
				// in area and are divided out later.
				pCentroid.X = (float)(fRightSideX / fArea);
				pCentroid.Y = (float)(fRightSideY / fArea);
			}

			return fArea;
		}

		public override float GetAreaScaled()
		{
			BBPointF center;
			return GetAreaScaled(out center);
		}
		/// <summary>
		/// Returns the area of this annotation in square units
		/// Factors in cut outs.
		/// </summary>
		/// <param name="pCentroid">the centroid of the annotation</param>
		public float GetAreaScaled(out BBPointF pCentroid)
		{
			// With no measure the centroid is left empty and the scaled area is 0, so callers
			// cannot tell "no scale" apart from a zero area.
			pCentroid = BBPointF.Empty;
			if (Measure == null)
			{
				return 0;
			}

			// The same origin is passed by ref to every GetAreaScaled call so the outer polygon
			// and each cutout are scaled around one shared reference point.
			BBPointF origin = BBPointF.Empty;
			var area = DradeZa.Util.GraphicUtil.GetAreaScaled(m_oPoints, Measure, this.Rotation, ref origin, out pCentroid);

			// Adjust total area with cutouts
			if (m_oCutOuts != null)
			{
				foreach (List<PolyPointItem> listCutout in m_oCutOuts)
				{
					BBPointF pCutoutCentroid;
					var fCutoutArea = DradeZa.Util.GraphicUtil.GetAreaScaled(listCutout, Measure, this.Rotation, ref origin, out pCutoutCentroid);

					area -= fCutoutArea;
				}
			}

			//Apply markup slope
			area = ApplySlope(area);

			return area;
		}

		/// <summary>
		/// Returns the web length of this annotation in units
		/// Factors in cut outs.
		/// </summary>
		public float GetPerimeter()
		{
			// Cutout edges are added to the outer edge length, because a hole contributes its own
			// boundary to the total perimeter.
			float perimeter = DradeZa.Util.GraphicUtil.GetLength(m_oPoints, true);

			// Adjust total web length with cutouts
			if (m_oCutOuts != null)
			{
				foreach (List<PolyPointItem> listCutout in m_oCutOuts)
				{
					perimeter += DradeZa.Util.GraphicUtil.GetLength(listCutout, true);
				}
			}

			return perimeter;
		}

		/// <summary>
		/// Returns the web length of this annotation in units
		/// Factors in cut outs.
		/// </summary>
		public override float GetPerimeterScaled()
		{
			if (Measure == null)
			{
				return 0;
			}

			var perimeter = DradeZa.Util.GraphicUtil.GetLengthScaled(m_oPoints, true, Measure);

			// Adjust total web length with cutouts
			if (m_oCutOuts != null)
			{
				foreach (List<PolyPointItem> listCutout in m_oCutOuts)
				{
					perimeter += DradeZa.Util.GraphicUtil.GetLengthScaled(listCutout, true, Measure);
				}
			}

			return perimeter;
		}

		private void UpdateCaptionOffset()
		{
			//Caption offset
			BBPointF oTextOffset;
			oTextOffset = new BBPointF();
			PDFArray oArrXY = m_oDoc.GetXRefItem(m_oDict[KEY_CO]) as PDFArray;

			if (oArrXY != null)
			{
				oTextOffset.X = (oArrXY[0] as PDFNumber).ValueFloat;
				oTextOffset.Y = (oArrXY[1] as PDFNumber).ValueFloat;
			}

			CaptionOffset = oTextOffset;
		}

		protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
		{
			// Depth
			PDFNumber depth = m_oDoc.GetXRefItem(m_oDict[KEY_DEPTH]) as PDFNumber;
			if (depth != null)
			{
				this.m_fDepth = depth.ValueFloat;
			}
			else
			{
				m_fDepth = 0;
			}

			// Depth Units
			PDFArray depthUnit = m_oDoc.GetXRefItem(m_oDict[KEY_DEPTHUNIT]) as PDFArray;
			if (depthUnit != null)
			{
				this.m_oDepthUnit = new NumberFormatChain(m_oDoc, depthUnit);
			}
			else
			{
				this.m_oDepthUnit = null;
			}

			// Rich Text
			PDFObject oDsObj = m_oDict[KEY_DS];
			if (oDsObj != null)
			{
				m_sDefaultStyle = new PDFTextString(oDsObj as PDFString).Value;
			}
			else
			{
				m_sDefaultStyle = DEFAULT_STYLE;
			}

			//Caption
			PDFBool oCapBool = m_oDoc.GetXRefItem(m_oDict[KEY_CAP]) as PDFBool;
			if (oCapBool != null)
			{
				m_bCaption = oCapBool.Value;
			}
			else
			{
				m_bCaption = false;
			}

			//Caption Extended
			PDFBool oCapExBool = m_oDoc.GetXRefItem(m_oDict[KEY_CAP_EX]) as PDFBool;
			if (oCapExBool != null)
			{
				m_bCaptionEx = oCapExBool.Value;
			}
			else
			{
				m_bCaptionEx = false;
			}

			//Caption offset
			UpdateCaptionOffset();

			//Segment text offsets
			MeasurementHelpers.UpdateSegmentTextOffsets(m_oDoc, m_oDict, KEY_SO, ref m_oSegmentTextOffsets);

			PDFNumber oCapRotNum = m_oDoc.GetXRefItem(m_oDict[KEY_CR]) as PDFNumber;
			if (oCapRotNum != null)
			{
				m_fCaptionRotation = oCapRotNum.ValueFloat;
			}
			else
			{
				m_fCaptionRotation = CR_NOROTATION;
			}

			// Show centroid
			PDFBool oShowCentroidBool = m_oDoc.GetXRefItem(m_oDict[KEY_SHOW_CENTROID]) as PDFBool;
			if (oShowCentroidBool != null)
			{
				m_bShowCentroid = oShowCentroidBool.Value;
			}
			else
			{
				m_bShowCentroid = false;
			}

			// Show segment values
			PDFBool oShowSegmentValues = m_oDoc.GetXRefItem(m_oDict[KEY_SHOW_SEGMENT_VALUES]) as PDFBool;
			if (oShowSegmentValues != null)
			{
				m_bShowSegmentValues = oShowSegmentValues.Value;
			}
			else
			{
				m_bShowSegmentValues = false;
			}

			// Align on segment
			PDFBool oAlignOnSegment = m_oDoc.GetXRefItem(m_oDict[KEY_ALIGN_ON_SEGMENT]) as PDFBool;
			if (oAlignOnSegment != null)
			{
				m_bAlignOnSegment = oAlignOnSegment.Value;
			}
			else
			{
				// Align on segment is the default
				m_bAlignOnSegment = true;
			}

			// Measurement types (area or volume)
			UpdateMeasurementTypes(CaptionEx);

			// Slope type
			PDFNumber oSlopeType = m_oDoc.GetXRefItem(m_oDict[KEY_SLOPE_TYPE]) as PDFNumber;
			// A missing slope type defaults to a degree slope, and a missing pitch run defaults to
			// 12.
			m_eSlopeType = (oSlopeType == null) ? SlopeTypeEnum.Degree : (SlopeTypeEnum)oSlopeType.ValueInt;

			// Slope
			PDFNumber oSlope = m_oDoc.GetXRefItem(m_oDict[KEY_SLOPE]) as PDFNumber;
			// This goes through the Slope setter, which also adjusts the measurement types, so the
			// measurement types must already be parsed by this point.
			Slope = (oSlope == null) ? 0 : oSlope.ValueFloat;

			// Pitch Run
			PDFNumber oPitchRun = m_oDoc.GetXRefItem(m_oDict[KEY_PITCH_RUN]) as PDFNumber;
			PitchRun = (oPitchRun == null) ? 12 : oPitchRun.ValueFloat;

			base.ParseData(pBuildStreams, pApplyUserUnitScale);

			// Cutouts are parsed after the base data, because the AA matrix from the base class is
			// needed to flatten them.
			UpdateCutoutPoints(m_oDict, false, BBPointF.Empty, BBPointF.Empty, BBPointF.Empty);

			//Measure Intent
			if (m_sIT != null)
			{
				switch (m_sIT)
				{
					case KEY_SKETCHTOSCALE_RECTANGLE:
						m_eMeasureIntent = PolygonMeasureIntentEnum.SketchToScaleRectangle;
						break;

					case KEY_SKETCHTOSCALE_ELLIPSE:
						m_eMeasureIntent = PolygonMeasureIntentEnum.SketchToScaleEllipse;
						break;

					case KEY_SKETCHTOSCALE_POLYGON:
						m_eMeasureIntent = PolygonMeasureIntentEnum.SketchToScalePolygon;
						break;

					case KEY_POLYGONDIMENSION:
						m_eMeasureIntent = PolygonMeasureIntentEnum.MeasureArea;
						break;

					case KEY_VOLUMEDIMENSION:
						m_eMeasureIntent = PolygonMeasureIntentEnum.MeasureVolume;
						break;
				}
			}
			else
			{
				// Markups without an intent are treated as area measurements, and the name is kept
				// so it is written back.
				m_sIT = KEY_POLYGONDIMENSION;
				m_eMeasureIntent = PolygonMeasureIntentEnum.MeasureArea;
			}

			if (m_oDict[KEY_MEASUREMENT_TYPES] == null)
			{
				// When no measurement types are stored, area or volume is chosen from the intent.
				SetAreaOrVolumeMeasurementType();
			}

			//Load AP
			var formObject = AppearanceStreamManager.Normal;
			if ((m_bCaption || m_bShowSegmentValues) && formObject != null)
			{
				this.m_oTextData = new PDFTextData(null, PDFTextData.TextDataModeEnum.Generic);
				this.m_oTextData.Parse(formObject.BaseStream);
				this.m_oTextData.Finish();
			}
			else
			{
				m_oTextData = null;
			}

			// Get Centroid
			GetArea(out m_oCentroid);

			// The hit tester is rebuilt last, because it needs the parsed text data and cutouts.
			CreateHitTester(m_fCachedHitTesterScale);
		}

		/// <summary>
		/// Gets this annotation's supported annotation properties
		/// </summary>
		public override AnnotationPropertyEnu SupportedProperties
		{
			get
			{
				return (AnnotationPropertyEnu.Color
					| AnnotationPropertyEnu.ColorFill
					| AnnotationPropertyEnu.Opacity
					| AnnotationPropertyEnu.OpacityFill
					| AnnotationPropertyEnu.LineWidth
					| AnnotationPropertyEnu.LineStyle
					| AnnotationPropertyEnu.ShowCaption
					| AnnotationPropertyEnu.Font
					| AnnotationPropertyEnu.Rotation
					| AnnotationPropertyEnu.ColorFont
					| AnnotationPropertyEnu.LayoutLocation
					| AnnotationPropertyEnu.LayoutSize
					| AnnotationPropertyEnu.Mirror
					| AnnotationPropertyEnu.FontSize
					| AnnotationPropertyEnu.Label
					| AnnotationPropertyEnu.HatchPattern
					| AnnotationPropertyEnu.ShowAllMeasurements
					| AnnotationPropertyEnu.BlendMode
					| AnnotationPropertyEnu.LineStyleCustom);
			}
		}

		/// <summary>
		/// Whether or not the font should be embedded in to the pdf
		/// </summary>
		protected override bool RichTextEmbedFonts
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets whether this should force justify center
		/// </summary>
		public override bool RichTextForceCenterJustify
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets the default style string
		/// </summary>
		protected override string RichTextDefaultStyle
		{
			get
			{
				return m_sDefaultStyle;
			}
		}
		/// <summary>
		/// Gets or sets the type of measurement
		/// </summary>
		public PolygonMeasureIntentEnum MeasureIntent
		{
			get
			{
				return m_eMeasureIntent;
			}
			set
			{
				m_eMeasureIntent = value;
				switch (m_eMeasureIntent)
				{
					case PolygonMeasureIntentEnum.MeasureArea:
						m_sIT = KEY_POLYGONDIMENSION;
						break;

					case PolygonMeasureIntentEnum.MeasureVolume:
						m_sIT = KEY_VOLUMEDIMENSION;
						break;

					case PolygonMeasureIntentEnum.SketchToScalePolygon:
						m_sIT = KEY_SKETCHTOSCALE_POLYGON;
						break;

					case PolygonMeasureIntentEnum.SketchToScaleRectangle:
						m_sIT = KEY_SKETCHTOSCALE_RECTANGLE;
						break;

					case PolygonMeasureIntentEnum.SketchToScaleEllipse:
						m_sIT = KEY_SKETCHTOSCALE_ELLIPSE;
						break;

					default:
						m_sIT = KEY_POLYGONDIMENSION;
						break;
				}
			}
		}

		/// <summary>
		/// Returns whether or not this annotation is a measurement
		/// </summary>
		public override bool IsMeasure
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Returns whether or not this annotation supports depth
		/// </summary>
		public override bool SupportsDepth
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Returns whether or not this annotation supports logging
		/// </summary>
		public override bool SupportsControlPointMoveAnalyticsLogging
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// How many lines should this annotation have
		/// </summary>
		protected override int ExpectedNumberOfContentsLines
		{
			get
			{
				PDFName oItPdfName;
				if (m_bCaptionEx)
				{
					oItPdfName = m_oDoc.GetXRefItem(m_oDict[KEY_IT]) as PDFName;
				
					if (oItPdfName != null)
					{
						switch (oItPdfName.Value)
						{
							case KEY_SKETCHTOSCALE_ELLIPSE:
							case KEY_SKETCHTOSCALE_RECTANGLE:
							case KEY_SKETCHTOSCALE_POLYGON:
							case KEY_POLYGONDIMENSION:
								// Area and perimeter
								if (m_fDepth > 0)
								{
									// With a depth, the area-type captions also show volume, depth
									// and wall area, so four lines in total.
									return 4;
								}
								return 2;

							case KEY_VOLUMEDIMENSION:
								// Area, perimeter, depth, and volume
								return 4;

							default:
								break;
						}
					}

					return 1;
				}

				int measurementLines = ExpectedNumberOfMeasurementContentsLines(m_bCaptionEx);

				if (measurementLines > 0)
				{
					return measurementLines;
				}

				return 1;
			}
		}

		/// <summary>
		/// Returns the embedded measure at the first point in the polygon
		/// </summary>
		/// <returns></returns>
		public override Measure GetAnnotationMeasure()
		{
			if (m_oPoints.Count > 0)
			{
				return m_oPage.FindEmbeddedMeasure(m_oPoints[0].Point);
			}

			return null;
		}

		/// <summary>
		/// Return a ViewPort at the first point in the polygon.
		/// </summary>
		/// <returns></returns>
		public override ViewPort GetAnnotationViewPort()
		{
			if (m_oPoints.Count > 0)
			{
				return this.Page.ViewPortAtPoint(m_oPoints[0].Point);
			}

			return null;
		}

		/// <summary>
		/// reformats the values of the measurement listed in the contents from updated values
		/// </summary>
		public override void ReformatMeasure(bool forceUpdate = false, bool forceGetViewportMeasureInReadOnlyDocument = false)
		{
			if (m_oPoints.Count == 0)
			{
				return;
			}

			if (this.Document.DocSecurityFlags.CanEdit || forceGetViewportMeasureInReadOnlyDocument)
			{
				UpdateViewportMeasure(m_oPoints[0].Point, forceUpdate);
			}

			// With no measure available, the contents are left as they were.
			if (m_oMeasure == null) return;
			var sb = new StringBuilder();

			AppendLabel(sb);
			FormatMeasurement(sb, MeasurementTypesEnu.Length, CoreLoc.Regional.StrPerimeterFirstLetter, () => m_oMeasure.FormatDistanceScaled(GetPerimeterScaled()));
			float fltArea = GetAreaScaled(out m_oCentroid);

			// Factor in the scaling of the depth unit
			var fltAdjustedDepth = m_oDepthUnit == null
				? m_fDepth
				: m_fDepth * (m_oMeasure.TargetUnitConversion / m_oDepthUnit[0].Conversion);

			switch (m_eMeasureIntent)
			{
				case PolygonMeasureIntentEnum.MeasureArea:
				case PolygonMeasureIntentEnum.SketchToScalePolygon:
				case PolygonMeasureIntentEnum.SketchToScaleRectangle:
				case PolygonMeasureIntentEnum.SketchToScaleEllipse:
					{
						// The first string should have a line break if shown
						FormatPrimaryMeasurement(sb, MeasurementTypesEnu.Area, CoreLoc.Regional.StrAreaFirstLetter, () => m_oMeasure.FormatAreaScaled(fltArea));

						if (!BBMath.IsZero(fltAdjustedDepth))
						{
							FormatMeasurement(sb, MeasurementTypesEnu.Volume, CoreLoc.Regional.StrVolumeFirstLetter, () => m_oMeasure.FormatVolumeScaled(fltArea, fltAdjustedDepth));
							FormatMeasurement(sb, MeasurementTypesEnu.Depth, CoreLoc.Regional.StrDepthFirstLetter, () => FormattedDepth);
							FormatMeasurement(sb, MeasurementTypesEnu.WallArea, CoreLoc.Regional.StrWallAreaFirstLetters, () => m_oMeasure.FormatAreaScaled(GetPerimeterScaled(), fltAdjustedDepth));
						}

						break;
					}
				case PolygonMeasureIntentEnum.MeasureVolume:
					{
						// The assumption is "Wall Length" (Perimeter) will never be shown in Volume intent
						FormatMeasurement(sb, MeasurementTypesEnu.Area, CoreLoc.Regional.StrAreaFirstLetter, () => m_oMeasure.FormatAreaScaled(fltArea));

						// The second string should have a line break because "Wall Length" is replaced in the display
						FormatPrimaryMeasurement(sb, MeasurementTypesEnu.Volume, CoreLoc.Regional.StrVolumeFirstLetter, () => m_oMeasure.FormatVolumeScaled(fltArea, fltAdjustedDepth));

						if (!BBMath.IsZero(fltAdjustedDepth))
						{
							FormatMeasurement(sb, MeasurementTypesEnu.Depth, CoreLoc.Regional.StrDepthFirstLetter, () => FormattedDepth);
						}

						// Wall Area (CP)
						FormatMeasurement(sb, MeasurementTypesEnu.WallArea, CoreLoc.Regional.StrWallAreaFirstLetters, () => m_oMeasure.FormatAreaScaled(GetPerimeterScaled(), fltAdjustedDepth));

						break;
					}
			}

			FormatWidthHeight(m_oPoints, m_bCaptionEx, sb);
			AppendSlope(sb);

			Contents = sb.ToString();
		}

		/// <summary>
		/// Formats a measure area markup measurement label
		/// </summary>
		/// <param name="pStringBuilder">the string builder where all measure area measurement labels are appended</param>
		/// <param name="pType">the measurement type</param>
		/// <param name="pFirstLetters">the firt letters of the measurement name</param>
		/// <param name="pGetFormat">a func that returns the formatted measurement value</param>
		private void FormatMeasurement(StringBuilder pStringBuilder, MeasurementTypesEnu pType, string pFirstLetters, Func<String> pGetFormat)
		{
			if (m_bCaptionEx || (MeasurementTypes & (uint)pType) != 0)
			{
				AppendMeasurement(pStringBuilder, pFirstLetters, pGetFormat());
			}
		}

		/// <summary>
		/// Formats a measure area/volume markup measurement label where the first label
		/// should have a return character appended to it; this is for the Area label
		/// </summary>
		/// <param name="pStringBuilder">the string builder where all measure area measurement labels are appended</param>
		/// <param name="pType">the measurement type</param>
		/// <param name="pFirstLetter">the firt letters of the measurement name</param>
		/// <param name="pGetFormat">a func that returns the formatted measurement value</param>
		private void FormatPrimaryMeasurement(StringBuilder pStringBuilder, MeasurementTypesEnu pType, string pFirstLetter, Func<String> pGetFormat)
		{
			if (ExpectedNumberOfContentsLines > 1)
			{
				if (m_bCaptionEx || (MeasurementTypes & (uint)pType) != 0)
				{
					// Some logic to avoid printing "A = " when the user only wants to see area
					if (MeasurementTypes != (uint)pType
					&& ((MeasurementTypes != ((uint)pType | (uint)MeasurementTypesEnu.Label)) || !string.IsNullOrEmpty(this.Label)))
					{
						if (pStringBuilder.Length > 0)
						{
							pStringBuilder.Append('\r');
						}

						pStringBuilder.Append(pFirstLetter + " = ");
					}
				}
			}

			if (MeasurementTypes != 0)
			{
				if (m_bCaptionEx || (MeasurementTypes & (uint)pType) != 0)
				{
					// A line break is added before the value unless the prefix for this value is
					// already in the text.
					if (pStringBuilder.Length > 0 && !pStringBuilder.ToString().Contains(pFirstLetter + " = "))
					{
						pStringBuilder.Append('\r');
					}

					pStringBuilder.Append(pGetFormat());
				}
			}
		}

		private void DoFillStroke(PDFContentBuilder pPcb, bool pIsClosedPoly)
		{
			if (pIsClosedPoly)
			{
				pPcb.CloseFillStroke();
			}
			else
			{
				pPcb.FillStroke();
			}
		}

		private void DoStroke(PDFContentBuilder pPcb, bool pIsClosedPoly)
		{
			if (pIsClosedPoly)
			{
				pPcb.CloseStroke();
			}
			else
			{
				pPcb.Stroke();
			}
		}

		private void DoFillOddEvenStroke(PDFContentBuilder pPcb, bool pIsClosedPoly)
		{
			if (pIsClosedPoly)
			{
				pPcb.CloseFillOddEvenStroke();
			}
			else
			{
				pPcb.FillOddEvenStroke();
			}
		}

		/// <summary>
		/// Locally provided physical methods of filling and stroking a polygon.
		/// </summary>
		/// <param name="pcb">the pcb that defines the polygon</param>
		/// <param name="hasFill">whether or not the polygon has fill</param>
		/// <param name="pHasCurvedCutouts">Whether or not this annotation has curved cutouts</param>
		private void TerminatePolygonOrPolyline(PDFContentBuilder pcb, bool hasFill, bool pHasCurvedCutouts)
		{
			if (BBMath.IsZero(m_fBorderWidth) || m_oLineStyleData != null)
			{
				if (hasFill)
				{
					pcb.ClosePath();
					if (m_oCutOuts != null && m_oCutOuts.Count > 0)
					{
						pcb.FillOddEven();
					}
					else
					{
						pcb.Fill();
					}
				}
			}
			else
			{
				// With segment values on and all edges straight, no stroke is drawn here, because
				// the edges are drawn per segment with their values.
				if (m_bShowSegmentValues && !pHasCurvedCutouts && m_oPoints.Find(item => item.HasControlPoints) == null)
				{
					if (hasFill)
					{
						if (m_oCutOuts != null)
						{
							pcb.FillOddEven();
						}
						else
						{
							pcb.Fill();
						}
					}
				}
				else if (hasFill)
				{
					if (m_oCutOuts != null)
					{
						DoFillOddEvenStroke(pcb, true);
					}
					else
					{
						DoFillStroke(pcb, true);
					}
				}
				else
				{
					DoStroke(pcb, true);
				}
			}
		}

		/// <summary>
		/// returns appearance streams for measurement caption
		/// </summary>
		protected override void RebuildData()
		{
			// Subtype
			m_oDict[KEY_SUBTYPE] = new PDFName("Polygon", false);

			// Remove the old keys
			m_oDict.Remove(AnnotationMeasureArea.KEY_MIT);

			//Measurement dimension
			if (m_sIT != null
				&& m_sIT.Length > 0)
			{
				m_oDict[KEY_IT] = new PDFName(m_sIT, false);
			}
			else
			{
				m_oDict.Remove(KEY_IT);
			}

			//Depth
			if (!BBMath.IsZero(m_fDepth, float.Epsilon))
			{
				m_oDict[KEY_DEPTH] = new PDFNumberFloat(m_fDepth);
			}
			else
			{
				m_oDict.Remove(KEY_DEPTH);
			}

			//Depth Unit
			if (m_oDepthUnit != null)
			{
				m_oDict[KEY_DEPTHUNIT] = m_oDepthUnit.Rebuild();
			}
			else
			{
				m_oDict.Remove(KEY_DEPTHUNIT);
			}

			//Caption
			if (m_bCaption)
			{
				m_oDict[KEY_CAP] = new PDFBool(m_bCaption);
			}
			else
			{
				m_oDict.Remove(KEY_CAP);
			}

			//Caption Extended
			if (m_bCaptionEx)
			{
				m_oDict[KEY_CAP_EX] = new PDFBool(m_bCaptionEx);
			}
			else
			{
				m_oDict.Remove(KEY_CAP_EX);
			}

			// Show centroid
			if (m_bShowCentroid)
			{
				m_oDict[KEY_SHOW_CENTROID] = new PDFBool(m_bShowCentroid);
			}
			else
			{
				m_oDict.Remove(KEY_SHOW_CENTROID);
			}

			// Show segment values
			if (m_bShowSegmentValues)
			{
				m_oDict[KEY_SHOW_SEGMENT_VALUES] = new PDFBool(m_bShowSegmentValues);
			}
			else
			{
				m_oDict.Remove(KEY_SHOW_SEGMENT_VALUES);
			}

			// Align on segment
			m_oDict[KEY_ALIGN_ON_SEGMENT] = new PDFBool(m_bAlignOnSegment);

			// Write Measurement Types
			m_oDict[KEY_MEASUREMENT_TYPES] = new PDFNumberInt((int)m_iMeasurementTypes);

			//Slope type
			m_oDict[KEY_SLOPE_TYPE] = new PDFNumberInt((int)m_eSlopeType);

			//Slope
			if (!BBMath.IsZero(Slope, float.Epsilon))
			{
				m_oDict[KEY_SLOPE] = new PDFNumberFloat(Slope);
			}
			else
			{
				m_oDict.Remove(KEY_SLOPE);
			}

			//Pitch Run
			if (!BBMath.IsZero(PitchRun, float.Epsilon))
			{
				m_oDict[KEY_PITCH_RUN] = new PDFNumberFloat(PitchRun);
			}
			else
			{
				m_oDict.Remove(KEY_PITCH_RUN);
			}

			// Caption offset
			MeasurementHelpers.RebuildCaptionOffset(m_oCaptionOffset, m_oDict, KEY_CO);

			// Segment text offsets
			MeasurementHelpers.RebuildDictionarySegmentTextOffsets(m_oSegmentTextOffsets, m_oDict, KEY_SO);

			//Rotation
			var oCapRot = m_fCaptionRotation != CR_NOROTATION;
			if (oCapRot)
			{
				PDFObject oCaptionRotation = new PDFNumberFloat(m_fCaptionRotation);
				m_oDict[KEY_CR] = oCaptionRotation;
			}
			else
			{
				m_oDict.Remove(KEY_CR);
			}

			ValidateRichTextForRebuild();

			//Rich text style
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
				PDFTextString oDs = new PDFTextString(m_sDefaultStyle);
				m_oDict[KEY_DS] = oDs.Encode();
			}
			else
			{
				m_oDict.Remove(KEY_DS);
			}

			bool bContainsExGState = (m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal);
			FormObject oForm;
			FormObject oNewForm;
			bool bAllowBBoxUpdate;
			bool bAllowReset;

			GetGroupFormObjects(bContainsExGState, out oForm, out oNewForm, out bAllowBBoxUpdate, out bAllowReset);

			BBRectangleF oNewBBox;
			PDFContentBuilder oPcb;

			oPcb = new PDFContentBuilder();

			//Add support for Extended Graphics State
			if (m_fOpacity != 1.0f || m_fOpacityFill != 1.0f)
			{
				var extGState = Annotation.GetExtendedGraphicsState(oForm);
				extGState.AlphaFill = m_fOpacityFill;
				extGState.AlphaStroke = m_fOpacity;
				oPcb.SetGraphicsState(AnnotationPolygon.EXTENDED_GRAPHICS_STATE_NAME);
			}
			else
			{
				//Delete graphics state from dictionary
				if (oForm.GetResource(AnnotationPolygon.RES_KEY_EXTGSTATE, AnnotationPolygon.EXTENDED_GRAPHICS_STATE_NAME) is PDFDictionary)
				{
					oForm.SetResourcePtr(AnnotationPolygon.RES_KEY_EXTGSTATE, AnnotationPolygon.EXTENDED_GRAPHICS_STATE_NAME, null);
				}
			}

			oPcb.SetStrokeRGB(Color);
			oPcb.SetLineWidth(m_fBorderWidth);
			if (m_eBorderStyle == BorderStyleEnu.Dashed)
			{
				oPcb.SetDashPattern(m_fBorderPattern, 0);
			}

			var hasFill = false;
			if (HasHatchPattern)
			{
				TilingCellBuilder oTilingCellBuilder;
				if (RebuildHatch)
				{
					// Create a new hatch pattern object
					oTilingCellBuilder = GetTilingPattern(oForm, KEY_PATTERN_RESOURCE);
					m_oHatchPtr = oTilingCellBuilder.PDFXRefPtr;
					m_oHatch.BuildPattern(oTilingCellBuilder, m_oHatchColor, InteriorColor, m_fRotation + m_oPage.Rotate, m_fHatchScale);
				}
				else
				{
					SetTilingPattern(oForm, m_oHatchPtr, KEY_PATTERN_RESOURCE, m_fRotation + m_oPage.Rotate, m_fHatchScale);
				}

				oPcb.SetFillColorSpace(PDFContentBuilder.ColorSpaceEnu.Pattern);
				oPcb.SetFillColor(KEY_PATTERN_RESOURCE);

				hasFill = true;
			}
			else
			{
				DeleteTilingPattern(oForm, KEY_PATTERN_RESOURCE);

				if (!IsColorTransparent(InteriorColor))
				{
					oPcb.SetFillRGB(InteriorColor);
					hasFill = true;
				}
			}

			if (IsCloudy)
			{
				var flattenCurve = DradeZa.Util.GraphicUtil.FlattenCurve(m_oPoints, CurveToleranceQuality.Medium);
				if (flattenCurve != null)
				{
					BuildCloud(oPcb, flattenCurve.ToArray(), m_fBorderWidth, m_fBorderEffectIntensity, m_bBorderEffectInverted, InteriorColor, false, hasFill);
				}

				foreach (PolyPointItem pPoly in m_oPoints)
				{
					if (pPoly.HasControlPointPrev)
					{
						oPcb.ExtendBoundingBox(pPoly.ControlPointPrev);
					}

					if (pPoly.HasControlPointNext)
					{
						oPcb.ExtendBoundingBox(pPoly.ControlPointNext);
					}
				}
			}
			else
			{
				// The outer path is written only when it will be filled, plainly stroked, or has
				// curves that a custom line style cannot follow.
				if (m_oPoints.Count > 1 && ((!m_bShowSegmentValues && m_oLineStyleData == null) || hasFill
							|| (m_oLineStyleData == null && m_oPoints.Find(item => item.HasControlPoints) != null)))
				{
					PolyPointItem pPolyOld = m_oPoints[0];

					oPcb.MoveTo(pPolyOld.Point);

					for (int index = 1; index < m_oPoints.Count; ++index)
					{
						PolyPointItem pPolyNew = m_oPoints[index];

						if (pPolyOld.HasControlPointNext && pPolyNew.HasControlPointPrev)
						{
							oPcb.CurveTo(pPolyOld.ControlPointNext, pPolyNew.ControlPointPrev, pPolyNew.Point);
						}
						else if (!pPolyOld.HasControlPointNext && pPolyNew.HasControlPointPrev)
						{
							oPcb.CurveTo(pPolyOld.Point, pPolyNew.ControlPointPrev, pPolyNew.Point);
						}
						else if (pPolyOld.HasControlPointNext && !pPolyNew.HasControlPointPrev)
						{
							oPcb.CurveTo(pPolyOld.ControlPointNext, pPolyNew.Point, pPolyNew.Point);
						}
						else
						{
							oPcb.LineTo(pPolyNew.Point);
						}

						pPolyOld = pPolyNew;
					}

					PolyPointItem pPolyStart = m_oPoints[0];
					if (pPolyStart.HasControlPointPrev)
					{
						if (pPolyOld.HasControlPointNext)
						{
							oPcb.CurveTo(pPolyOld.ControlPointNext, pPolyStart.ControlPointPrev, pPolyStart.Point);
						}
						else
						{
							oPcb.CurveTo(pPolyOld.Point, pPolyStart.ControlPointPrev, pPolyStart.Point);
						}
					}
					else
					{
						if (pPolyOld.HasControlPointNext)
						{
							oPcb.CurveTo(pPolyOld.ControlPointNext, pPolyStart.Point, pPolyStart.Point);
						}
					}
				}

				bool hasCurvedCutouts = false;
				if (m_oCutOuts != null)
				{
					foreach (var xCutOutPoints in m_oCutOuts)
					{
						if (xCutOutPoints.Count == 0)
							continue;
						//Start a new path
						oPcb.ClosePath();

						PolyPointItem pPolyOld = xCutOutPoints[0];

						oPcb.MoveTo(pPolyOld.Point);

						bool hasCurves = xCutOutPoints.Find(item => item.HasControlPoints) != null;
						if (hasCurves)
						{
							hasCurvedCutouts = true;
						}

						if ((!m_bShowSegmentValues && m_oLineStyleData == null) || hasFill
                            || (hasCurves && m_oLineStyleData == null))
						{
							for (int index = 1; index < xCutOutPoints.Count; ++index)
							{
								PolyPointItem pPolyNew = xCutOutPoints[index];

								if (pPolyOld.HasControlPointNext && pPolyNew.HasControlPointPrev)
								{
									oPcb.CurveTo(pPolyOld.ControlPointNext, pPolyNew.ControlPointPrev, pPolyNew.Point);
								}
								else if (!pPolyOld.HasControlPointNext && pPolyNew.HasControlPointPrev)
								{
									oPcb.CurveTo(pPolyOld.Point, pPolyNew.ControlPointPrev, pPolyNew.Point);
								}
								else if (pPolyOld.HasControlPointNext && !pPolyNew.HasControlPointPrev)
								{
									oPcb.CurveTo(pPolyOld.ControlPointNext, pPolyNew.Point, pPolyNew.Point);
								}
								else
								{
									oPcb.LineTo(pPolyNew.Point);
								}

								pPolyOld = pPolyNew;
							}

							PolyPointItem pPolyStart = xCutOutPoints[0];
							if (pPolyStart.HasControlPointPrev)
							{
								if (pPolyOld.HasControlPointNext)
								{
									oPcb.CurveTo(pPolyOld.ControlPointNext, pPolyStart.ControlPointPrev, pPolyStart.Point);
								}
								else
								{
									oPcb.CurveTo(pPolyOld.Point, pPolyStart.ControlPointPrev, pPolyStart.Point);
								}
							}
							else
							{
								if (pPolyOld.HasControlPointNext)
								{
									oPcb.CurveTo(pPolyOld.ControlPointNext, pPolyStart.Point, pPolyStart.Point);
								}
							}
						}
					}
				}

				TerminatePolygonOrPolyline(oPcb, hasFill, hasCurvedCutouts);

				RenderCustomLineStyles(oForm, oPcb);

				if (m_bShowCentroid)
				{
					AnnotationShapeBase.DrawCentroid(oPcb, m_oCentroid, m_fBorderWidth * 3);
				}
			}

			PCBRTRenderer pTextRenderer = null;

			// The shapes are drawn first and any captions are drawn on top
			var drawCaption = false;
			var textSize = BBSizeF.Empty;

			//Rich text caption object
			if (m_oRichText.Count > 0 && m_bCaption)
			{
				// The text renderer gets unbounded bounds so that measuring the preferred size is
				// never clipped.
				BBRectangleF rEmptyBounds = new BBRectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);

				pTextRenderer = new PCBRTRenderer(m_oRichText, rEmptyBounds, oPcb, ARTRenderer.DisplayModeEnu.LeaderLine);

				//Determine the size of the full text and store it for setting the text bounds
				textSize = pTextRenderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
			}

			// If we have caption to draw
			if (pTextRenderer != null)
			{
				// Calculate center of text
				BBPointF pPt = CaptionPosition;
				float fCenterX = pPt.X;
				float fCenterY = pPt.Y;

				//Draw the text object: we need to draw the text and set its final formatting
				//in the displayed annot area
				BBRectangleF oTextBounds = new BBRectangleF(fCenterX - (textSize.Width / 2),
									   fCenterY - (textSize.Height / 2),
									   textSize.Width,
									   textSize.Height);

				oPcb.Push();

				// Add support for Extended Graphics State
				if (m_fOpacity != 1.0f || m_fOpacityFill != 1.0f)
				{
                    const string EXTENDED_GRAPHICS_STATE_NAME_TEXT = "BBGS_TEXT";

                    PDFExtendedGraphicsState extGState = Annotation.GetExtendedGraphicsState(oForm, EXTENDED_GRAPHICS_STATE_NAME_TEXT);
                    extGState.AlphaFill = m_fOpacity;
                    extGState.AlphaStroke = m_fOpacity;
                    oPcb.SetGraphicsState(EXTENDED_GRAPHICS_STATE_NAME_TEXT);
                }

                BBMatrix mtxApplyRotation = BBMatrix.Identity;
                // The caption is turned by the page rotation around its own centre so it reads
                // upright on a rotated page.
                mtxApplyRotation.RotateAt(m_oPage.Rotate, new BBPointF(fCenterX, fCenterY));

                if (m_fCaptionRotation != CR_NOROTATION)
				{
					if (Rotation != 0)
					{
						mtxApplyRotation.RotateAt(Rotation, new BBPointF(fCenterX, fCenterY));
					}
					mtxApplyRotation.RotateAt(-m_fCaptionRotation, new BBPointF(fCenterX, fCenterY));
				}

				// Normalize the extended bounding box so that the caption is always select-able
				switch (m_oPage.Rotate % 360)
				{
					case 90:
					case 270:
						// On 90 and 270 degree pages the caption box is extended with width and
						// height swapped, so the selectable area matches the turned text.
						var swappedBounds = new BBRectangleF(fCenterX - (textSize.Height / 2),
							fCenterY - (textSize.Width / 2),
							textSize.Height,
							textSize.Width);
						oPcb.ExtendBoundingBox(swappedBounds);
						break;
					default:
						oPcb.ExtendBoundingBox(oTextBounds);
						break;
				}

				oPcb.TransformMatrix(mtxApplyRotation);

				m_oRichText.Render(pTextRenderer, oForm, oTextBounds, true);

				drawCaption = true;

				oPcb.Pop();
			}

			if (m_bShowSegmentValues)
			{
				if (pTextRenderer == null)
				{
					BBRectangleF rEmptyBounds = new BBRectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);

					pTextRenderer = new PCBRTRenderer(m_oRichText, rEmptyBounds, oPcb, ARTRenderer.DisplayModeEnu.LeaderLine);
				}

				var iterationStart = 0;

				var drawInfo = new CustomLineStyleDrawInfo
				{
					LineStyleData = m_oLineStyleData,
					FormObject = oForm,
					PageRotation = m_oPage.Rotate,
					IsClosed = this.IsClosed,
					Color = Color,
					LineWidth = m_fBorderWidth,
					Opacity = m_fOpacity,
					FillOpacity = m_fOpacityFill
				};

				if (m_oCutOuts != null)
				{
					foreach (var xCutOutPoints in m_oCutOuts)
					{
						MeasurementHelpers.AddSegments(xCutOutPoints, oPcb, oForm, iterationStart, this.Measure, m_oRichText, this.m_oSegmentTextOffsets, this, m_bAlignOnSegment, LEADER_LENGTH_TEXT_GAPPER, xCutOutPoints.Count, drawInfo, drawCaption);
						if (xCutOutPoints.Count > 1)
						{
							// The segment index continues across cutouts and then the outer
							// polygon, so each edge keeps a stable index into the segment text
							// offsets; cutouts with one point or none do not advance it.
							iterationStart += xCutOutPoints.Count;
						}
					}
				}

				MeasurementHelpers.AddSegments(m_oPoints, oPcb, oForm, iterationStart, this.Measure, m_oRichText, m_oSegmentTextOffsets, this, m_bAlignOnSegment, LEADER_LENGTH_TEXT_GAPPER, m_oPoints.Count, drawInfo, drawCaption);
			}

			if (m_eBorderStyle == BorderStyleEnu.Dashed)
			{
				oPcb.SetDashPattern(new float[0], 0);
			}

			BBRectangleF oBoundingBox = oPcb.GetBoundingBox(m_fBorderWidth);

			// Rebuilding the form may shift the origin. The same offset is applied to all points
			// and cutouts so they stay aligned with the new appearance box.
			BBPointF pAppliedOffset = RebuildFormObject(oForm, oNewForm, bAllowBBoxUpdate, bAllowReset, oPcb, oBoundingBox, "N", m_eBlendMode, 1f, 1f);

			foreach (PolyPointItem pPoly in m_oPoints)
			{
				pPoly.Offset(pAppliedOffset.X, pAppliedOffset.Y);
			}

			if (m_oCutOuts != null)
			{
				foreach (List<PolyPointItem> cutout in m_oCutOuts)
				{
					foreach (PolyPointItem poly in cutout)
					{
						poly.Offset(pAppliedOffset.X, pAppliedOffset.Y);
					}
				}
			}

			// Cutouts are written back only after the offset has been applied, so the stored
			// coordinates match the rebuilt appearance.
			this.UpdateDictionaryWithCutouts();
			BaseRebuildData();
		}

		/// <summary>
		/// Renders the custom line styles
		/// </summary>
		/// <param name="pFormObject">the ap being updated</param>
		/// <param name="pPDFContentBuilder">the content builder with the render commands</param>
		private void RenderCustomLineStyles(FormObject pFormObject, PDFContentBuilder pPDFContentBuilder)
		{
			if (m_oLineStyleData == null)
				return;

			if (!m_bShowSegmentValues
				|| m_eMeasureIntent == PolygonMeasureIntentEnum.SketchToScaleEllipse
				|| MeasurementHelpers.HasCurves(m_oPoints))
			{
				m_oLineStyleData.Render(m_oPage.Rotate, pFormObject, pPDFContentBuilder, m_oPoints, true, Color, m_fBorderWidth, m_fOpacity, m_fOpacityFill);
			}
			if (m_oCutOuts != null)
			{
				if (m_oCutOuts.Count > 0)
				{
					foreach (var xCutOutPoints in m_oCutOuts)
					{
						var hasCurves = xCutOutPoints.Find(item => item.HasControlPoints) != null;
						if (!m_bShowSegmentValues
                            || hasCurves)
						{
							m_oLineStyleData.Render(m_oPage.Rotate, pFormObject, pPDFContentBuilder, xCutOutPoints, true, Color, m_fBorderWidth, m_fOpacity, m_fOpacityFill);
						}
					}
				}
			}
		}

		/// <summary>
		/// Set subject.
		/// </summary>
		public override void SetSubject()
		{
			m_sSubject = Resources.MsgSubjectMeasureArea;
			m_oDict[KEY_SUBJ] = new PDFTextString(m_sSubject).Encode();
		}

		/// <summary>
		/// Gets the line style text.
		/// </summary>
		public List<string> LineStyleText { get { return m_oLineStyleData?.LineStyleText; } }

		/// <summary>
		/// Updates the mouse text.
		/// </summary>
		/// <param name="pPdfPoint">the point in page space</param>
		public override void UpdateMouseText(BBPointF pPdfPoint)
		{
			// Reset the mouse text
			m_sMouseText = string.Empty;

			APDFTextCommand pDragRichTextCommand = null;
			int mouseSegmentIndex = -1;
			MeasurementHelpers.UpdateDragCommand(pPdfPoint, m_oRichText, m_oTextData, this, LineStyleText, ref pDragRichTextCommand, ref mouseSegmentIndex);

			if (m_oDragRichText == null)
			{
				m_oDragRichText = m_oRichText.Clone();
			}

			MeasurementHelpers.UpdateMouseText(m_oTextData, pDragRichTextCommand, m_oRichText, ref m_oDragRichText, ref m_sMouseText);
		}

		/// <summary>
		/// Updates the text offset for an item in the annotation.
		/// </summary>
		/// <param name="pTextOffset">The offset, in page space, of how much we moved the caption text.</param>
		/// <param name="pIsDraggingSegmentText">Whether a segment length is being dragged</param>
		/// <param name="pMouseSegmentIndex">The index of the dragged segment</param>
		public void UpdateTextOffset(BBPointF pTextOffset, bool pIsDraggingSegmentText, int pMouseSegmentIndex)
		{
			MeasurementHelpers.UpdateTextOffset(pTextOffset, pIsDraggingSegmentText, pMouseSegmentIndex, ref m_oSegmentTextOffsets, ref m_oCaptionOffset);
		}

		/// <summary>
		/// Cancel the drag
		/// </summary>
		public void EndMove()
		{
			Moving = false;

			m_sMouseText = string.Empty;
		}

		/// <summary>
		/// Removes a segment's text offset from the collection.
		/// </summary>
		/// <param name="pIndex">The index to remove from the annotation.</param>
		/// <param name="pDelete">True if we delete the selected segment, false if we need to retain the 
		/// offset for a vertex still in the annotation.</param>
		public override void RemoveSegmentTextOffset(int pIndex, bool pDelete)
		{
			MeasurementHelpers.RemoveSegmentTextOffset(pIndex, pDelete, ref m_oSegmentTextOffsets);
		}

		/// <summary>
		/// Inserts an empty offset in our collection for a newly inserted segment text.
		/// </summary>
		/// <param name="pIndex">The index to where we store our empty offset.</param>
		public override void InsertEmptySegmentTextOffset(int pIndex)
		{
			MeasurementHelpers.InsertEmptySegmentTextOffset(pIndex, ref m_oSegmentTextOffsets);
		}

		/// <summary>
		/// Gets the tooltip to display for the annotation.
		/// </summary>
		public override string ToolTipText
		{
			get
			{
				if (!string.IsNullOrEmpty(m_sMouseText))
				{
					return m_sMouseText;
				}

				return base.ToolTipText;
			}
		}

		/// <summary>
		/// Set the title and subject for an area markup to something that consider it a polygon or volume
		/// </summary>
		public void SetAreaOrVolumeMeasurementType()
		{
			// Remove area and volume measurement types
			this.m_iMeasurementTypes &= ~(uint)MeasurementTypesEnu.Volume;
			this.m_iMeasurementTypes &= ~(uint)MeasurementTypesEnu.Area;

			if (this.m_eMeasureIntent == PolygonMeasureIntentEnum.MeasureVolume)
			{
				this.m_iMeasurementTypes |= (uint)MeasurementTypesEnu.Volume;
			}
			else
			{
				this.m_iMeasurementTypes |= (uint)MeasurementTypesEnu.Area;
			}
		}

		/// <summary>
		/// Gets or sets the type of the slope to calculate the area
		/// </summary>
		public override SlopeTypeEnum SlopeType
		{
			get { return m_eSlopeType; }
			set
			{
				m_eSlopeType = value;
			}
		}

		/// <summary>
		/// Gets or sets the slope to calculate the area.
		/// </summary>
		public override float Slope
		{
			get { return m_fSlope; }
			set
			{
				m_fSlope = value;
				if (value > 0)
				{
					// A slope only applies to area, so the other measurements and the depth are
					// cleared. Depth = 0 does not reset the slope again, because its setter acts
					// only on positive values.
					MeasurementTypes &= ~(uint)MeasurementTypesEnu.Depth;
					MeasurementTypes &= ~(uint)MeasurementTypesEnu.WallArea;
					MeasurementTypes &= ~(uint)MeasurementTypesEnu.Volume;
					MeasurementTypes &= ~(uint)MeasurementTypesEnu.Length;
					MeasurementTypes &= ~(uint)MeasurementTypesEnu.Width;
					MeasurementTypes &= ~(uint)MeasurementTypesEnu.Height;

					if ((MeasurementTypes & (uint)MeasurementTypesEnu.Area) != 0)
					{
						MeasurementTypes |= (uint)MeasurementTypesEnu.Slope;
					}

					Depth = 0;
					ShowSegmentValues = false;
				}
				else
				{
					MeasurementTypes &= ~(uint)MeasurementTypesEnu.Slope;
				}
			}
		}

		/// <summary>
		/// Returns whether or not this polygon has an area that can be affected by slope
		/// </summary>
		public override bool SupportsSlope
		{
			get
			{
				return m_eMeasureIntent == PolygonMeasureIntentEnum.MeasureArea;
			}
		}

		/// <summary>
		/// Gets or sets the pitch run to calculate the slope
		/// </summary>
		public override float PitchRun
		{
			get { return m_fPitchRun; }
			set
			{
				m_fPitchRun = value;
			}
		}

		/// <summary>
		/// Gets or sets the depth value - when set it resets slope calculation
		/// </summary>
		public override float Depth
		{
			get
			{
				return base.Depth;
			}

			set
			{
				// A positive depth turns slope off, because depth and slope are exclusive.
				if (value > 0)
				{
					Slope = 0;
					PitchRun = 0;
				}

				base.Depth = value;
			}
		}

		public bool UpdateCutoutPoints(BBPointF pStartPointPDFDragCutout, BBPointF pEndPointPDFDragCutout)
		{
			return UpdateCutoutPoints(m_oDict, false, BBPointF.Empty, pStartPointPDFDragCutout, pEndPointPDFDragCutout);
		}

		/// <summary>
		/// Updates the cutout points.
		/// </summary>
		/// <param name="pDict">the pdf dictionary</param>
		/// <param name="pIsAppendingPoints">whether or not we are pasting new annotations</param>
		/// <param name="pAddPoint">the point to copy the new annotations to</param>
		/// <param name="pStartPointPDFDragCutout">the begining of the pasted cutout</param>
		/// <param name="pEndPointPDFDragCutout">the end of the pasted cutout</param>
		/// <returns>True if the cut out points were updated, false otherwise</returns>
		public override bool UpdateCutoutPoints(
			PDFDictionary pDict,
			bool pIsAppendingPoints,
			BBPointF pAddPoint,
			BBPointF pStartPointPDFDragCutout,
			BBPointF pEndPointPDFDragCutout)
		{
			var result = true;
			var bIsUpdated = false;
			var oPDFDict = pDict ?? m_oDict;

			//Cut outs
			if (m_oDoc.GetXRefItem(oPDFDict[AnnotationMeasureArea.KEY_CUTOUTS]) is PDFArray oXCutOutArray)
			{
				var arrCutoutCurvesPtrs = m_oDoc.GetXRefItem(oPDFDict[AnnotationMeasureArea.KEY_CUTOUTS_CURVES]) as PDFArray;
				var oHasCurvesPointDictionary = arrCutoutCurvesPtrs != null;

				if (!pIsAppendingPoints || m_oCutOuts == null)
				{
					m_oCutoutPointsAAFlat = new List<List<BBPointF>>();
					m_oCutOuts = new List<List<PolyPointItem>>();
				}

				for (int outerArrayIndex = 0; outerArrayIndex < oXCutOutArray.Length; ++outerArrayIndex)
				{
					// Get the point array
					var oCutOutPointsPDF = m_oDoc.GetXRefItem(oXCutOutArray[outerArrayIndex]) as PDFArray;
					// The curve array is matched to the point array by position; when it is
					// shorter or missing, the cutout at that index is read as straight edges.
					var oCutOutCurvePointPDF = oHasCurvesPointDictionary && outerArrayIndex < arrCutoutCurvesPtrs.Length ? m_oDoc.GetXRefItem(arrCutoutCurvesPtrs[outerArrayIndex]) as PDFArray : null;

					var hasCurves = oCutOutCurvePointPDF != null && oCutOutCurvePointPDF.Length > 0;
					var oCutOutPoints = this.ToListPolyPointItem(oCutOutPointsPDF);
					List<BBPointF> flattenedCutoutPoints = null;

					if (!hasCurves)
					{
						flattenedCutoutPoints = this.ToListBBPointF(oCutOutPoints);
					}

					// Parse the curve with points
					if (hasCurves)
					{
						// Each curve record is five numbers: the point index, then the previous
						// control point (x, y), then the next control point (x, y). Example: [3,
						// 10, 20, 30, 40] gives point 3 the control points (10,20) and (30,40).
						const int paddingPointCount = 5;
						const int prevPX = 1;
						const int prevPY = 2;
						const int nextPX = 3;
						const int nextPY = 4;

						// Create all of the bezier corrdinates now
						for (int innerIndex = 0; innerIndex + paddingPointCount <= oCutOutCurvePointPDF.Length; innerIndex += paddingPointCount)
						{
							int pointIndex = (oCutOutCurvePointPDF[innerIndex] as PDFNumber).ValueInt;
							// Records that point past the cutout's point list are skipped rather
							// than throwing.
							if (pointIndex < 0 || pointIndex >= oCutOutPoints.Count)
							{
								continue;
							}

							float pX1 = (oCutOutCurvePointPDF[innerIndex + prevPX] as PDFNumber).ValueFloat;
							float pY1 = (oCutOutCurvePointPDF[innerIndex + prevPY] as PDFNumber).ValueFloat;
							float pX2 = (oCutOutCurvePointPDF[innerIndex + nextPX] as PDFNumber).ValueFloat;
							float pY2 = (oCutOutCurvePointPDF[innerIndex + nextPY] as PDFNumber).ValueFloat;

							// Set the points in the annotation
							oCutOutPoints[pointIndex].SetControlPoints(new BBPointF(pX1, pY1), new BBPointF(pX2, pY2));
						}

						flattenedCutoutPoints = DradeZa.Util.GraphicUtil.FlattenCurve(oCutOutPoints, CurveToleranceQuality.Medium, this.IsClosed);
					}

					// Account for annotation transformations and then mirrors and rotations
					ThroughTheAAMatrix(flattenedCutoutPoints);

					// When pasting, the offset is applied twice: once to the stored points and
					// once to the flattened AA copy, so the two lists stay aligned.
					if (pIsAppendingPoints)
					{
						// Apply offset position.  Priority is pAddPoint, when pasting an annotation
						// over an markup else if we drag a cutout outside of the markup, we drag all
						// cutout points to the new location by calculating the delta of
						// (pEndPointPDFDragCutout - pStartPointPDFDragCutout)
						this.ApplyOffsetToCutoutPoints(
							pAddPoint,
							pStartPointPDFDragCutout,
							pEndPointPDFDragCutout,
							oCutOutPoints);

						ApplyOffsetToCutoutPoints(pAddPoint,
							pStartPointPDFDragCutout,
							pEndPointPDFDragCutout,
							ref flattenedCutoutPoints);
					}

					// Union cutouts with existing cutouts and polygon.
					var isCutoutValid = this.UnionNewCutoutWithExistingPolygons(
						oCutOutPoints,
						flattenedCutoutPoints,
						out bool isPasteItemValid);

					// A cutout that merged into the outer polygon or into an existing cutout is
					// absorbed there and is not added as a new entry.
					bIsUpdated |= isCutoutValid;
					if (isPasteItemValid && !isCutoutValid)
					{
						// m_oCutOuts and m_oCutoutPointsAAFlat are always added to and removed
						// from together, so an index into one is valid for the other.
						m_oCutOuts.Add(oCutOutPoints);
						m_oCutoutPointsAAFlat.Add(flattenedCutoutPoints);

						bIsUpdated |= result;
					}
				}
			}
			else
			{
				//Cutouts don't exist for this polygon
				if (!pIsAppendingPoints)
				{
					// When pasting, a dictionary with no cutouts leaves the existing cutouts
					// untouched; only a full reload clears them.
					m_oCutOuts = null;
					m_oCutoutPointsAAFlat = null;
				}
			}

			return bIsUpdated;
		}

		public override bool IsValidCutout(bool pCutoutHasCurves, List<BBPointF> pCutout, out bool pIntersects)
		{
			pIntersects = false;
			// Locked, read-only, hidden or non-viewable markups take no cutouts. A filtered markup
			// takes them only while filtered markups are shown dimmed.
			if (this.Locked
			|| this.ReadOnly
			|| this.Hidden
			|| this.NoView
			|| (this.Filtered && APreferences.Keg.MarkupDimFraction <= 0)) // Filter Should Be Dimmed
			{
				return false;
			}

			var newCutout = ToListPolyPointItem(pCutout);
			var existingPolygon = ToListPolyPointItem(this.m_oPointsAAFlat);
			this.TestCutoutIntersectsPolygon(newCutout, existingPolygon, out pIntersects, out bool pContains, out bool pIsValid);
			// A cutout is rejected if it is invalid, if it lies fully outside, if it is curved
			// without being contained, or if it crosses an outer edge that has curves.
			if (!pIsValid
			|| (!pContains && (!pIntersects || pCutoutHasCurves))
			|| (!pContains && pIntersects && MeasurementHelpers.HasCurves(this.m_oPoints)))
			{
				return false;
			}

			if (pIntersects && !pContains)
			{
				// A cutout that crosses the outer edge is subtracted from the outer shape. If that
				// would split the shape into more than one piece, it is rejected.
				this.UnionCutoutWithExistingPolygon(newCutout, PolygonClipModeEnu.AMinusB, ref existingPolygon, out Polygon difference);
				if (difference.SubPolygonCount > 1)
				{
					return false;
				}
			}

			if (m_oCutoutPointsAAFlat == null)
			{
				return true;
			}

			bool isValid = true;
			bool existingCurves = false;
			for (int xCutoutPointIndex = 0; xCutoutPointIndex < m_oCutoutPointsAAFlat.Count; xCutoutPointIndex++)
			{
				var cutout = ToListPolyPointItem(m_oCutoutPointsAAFlat[xCutoutPointIndex]);
				this.TestCutoutIntersectsPolygon(newCutout, cutout, out pIntersects, out pContains, out pIsValid);

				// We don't support polygons intersecting that might intersect the boundaries
				// When we intersect a polygon, either adding or subtracting, we need to do so against the flattened
				// cutouts and polygon points, but we store the annotation with control points. To do this, we deep clone the
				// data and get the flattend points. However, this moves the points by some small margin.
				// When we then intersect it back with its base polygon, it moves back, but sometimes not all the way back
				// So we have cutouts that start to stretch beyond the bounds of their stored bounding box.
				// Since we can't do that, simply return false.
				if (pIntersects && !pContains)
				{
					// Rules say: If we intersect with a non-curve, we can fully intersect
					// Rules say: If we have curves, cannot intersect at all.
					if (pCutoutHasCurves)
					{
						isValid = false;
						break;
					}

					// Rules say: If the existing cutout has curves we cannot simply intersect - only slightly
					existingCurves = MeasurementHelpers.HasCurves(this.m_oCutOuts[xCutoutPointIndex]);
				}

				// Nesting inside another cutout, or crossing a curved cutout, makes the new cutout
				// invalid.
				if (pContains
				|| (pIntersects && existingCurves))
				{
					isValid = false;
					break;
				}
			}

			return isValid;
		}

		public bool IsValidCutoutPoint(BBPointF pPDFPoint)
		{
			if (this.Locked
			|| this.ReadOnly
			|| this.Hidden
			|| this.NoView
			|| (this.Filtered && APreferences.Keg.MarkupDimFraction <= 0)) // Filter Should Be Dimmed
			{
				return false;
			}

			if (m_oCutoutPointsAAFlat == null)
			{
				return true;
			}

			bool isValid = true;
			for (int xCutoutPointIndex = 0; xCutoutPointIndex < m_oCutoutPointsAAFlat.Count; xCutoutPointIndex++)
			{
				var cutout = ToListPolyPointItem(m_oCutoutPointsAAFlat[xCutoutPointIndex]);
				var contains = DradeZa.Util.GraphicUtil.Contains(cutout, pPDFPoint);

				// Only curved cutouts block a point, because straight cutouts can be merged by
				// clipping.
				if (contains && MeasurementHelpers.HasCurves(this.m_oCutOuts[xCutoutPointIndex]))
				{
					isValid = false;
					break;
				}
			}

			return isValid;
		}

		private bool UnionNewCutoutWithExistingPolygons(List<PolyPointItem> pNewCutout, List<BBPointF> pPointsAAFlat, out bool pIsValid)
		{
			var succeeded = false;
			this.TestCutoutIntersectsPolygon(pNewCutout, this.m_oPoints, out bool intersectsPolygon, out bool cutoutIsContainedInPolygon, out pIsValid);
			// With no cutout list yet, this returns false. The caller then adds the cutout as a
			// new entry when it is valid.
			if (!pIsValid || this.m_oCutOuts == null)
			{
				return false;
			}

			bool removedIntersection = false;
			// An overlap with the outer edge trims the outer polygon instead of adding a hole.
			if (intersectsPolygon && !cutoutIsContainedInPolygon)
			{
				succeeded = true;

				removedIntersection = true;

				var existingPolygon = this.m_oPoints.ToList();
				this.UnionCutoutWithExistingPolygon(pNewCutout, PolygonClipModeEnu.AMinusB, ref existingPolygon, out Polygon difference);
				if (difference.SubPolygonCount > 1)
				{
					pIsValid = false;
					return false;
				}

				this.m_oPoints = existingPolygon;
			}

			var removedCutouts = new List<int>();
			for (int xCutoutIndex = 0; xCutoutIndex < this.m_oCutOuts.Count; xCutoutIndex++)
			{
				var existingCutout = this.m_oCutOuts[xCutoutIndex];
				this.TestCutoutIntersectsPolygon(pNewCutout, existingCutout, out intersectsPolygon, out cutoutIsContainedInPolygon, out pIsValid);
				// A cutout that both intersects and contains an existing cutout is invalid.
				if (intersectsPolygon && cutoutIsContainedInPolygon)
				{
					pIsValid = false;
				}

				if (!pIsValid)
				{
					break;
				}

				if (intersectsPolygon && !cutoutIsContainedInPolygon)
				{
					succeeded = true;

					// After the outer edge has been trimmed, any existing cutout that overlaps the
					// new one is subtracted from the outer polygon as well, then dropped from the
					// cutout list.
					if (removedIntersection)
					{
						var pasteCutoutCopy = existingCutout.ToList();
						var polygonCopy = this.m_oPoints.ToList();

						this.UnionCutoutWithExistingPolygon(pasteCutoutCopy, PolygonClipModeEnu.AMinusB, ref polygonCopy, out Polygon difference);
						if (difference.SubPolygonCount > 1)
						{
							pIsValid = false;
							return false;
						}

						this.m_oPoints = polygonCopy;
						removedCutouts.Add(xCutoutIndex);
						continue;
					}

					// Union cutout with existing cutout
					var pasteItem = existingCutout.ToList();
					this.UnionCutoutWithExistingPolygon(pNewCutout, PolygonClipModeEnu.Union, ref pasteItem, out _);
					this.m_oCutOuts[xCutoutIndex] = pasteItem;

					var flattenedPasteItem = this.m_oCutoutPointsAAFlat[xCutoutIndex].ToList();
					this.UnionCutoutWithExistingPolygon(pPointsAAFlat, PolygonClipModeEnu.Union, ref flattenedPasteItem, out _);
					this.m_oCutoutPointsAAFlat[xCutoutIndex] = flattenedPasteItem;
				}
			}

			// Indices are removed from highest to lowest so that earlier removals do not shift the
			// later indices.
			foreach (var xIndexToRemove in removedCutouts.OrderByDescending(i => i))
			{
				this.m_oCutOuts.RemoveAt(xIndexToRemove);
				this.m_oCutoutPointsAAFlat.RemoveAt(xIndexToRemove);
			}

			return succeeded;
		}

		private List<BBPointF> ToListBBPointF(List<PolyPointItem> pListPolyPointItem)
		{
			List<BBPointF> listFlattenedAreaMeasureAnnotationCutouts = new List<BBPointF>();
			if (pListPolyPointItem != null)
			{
				foreach (PolyPointItem pItem in pListPolyPointItem)
				{
					listFlattenedAreaMeasureAnnotationCutouts.Add(pItem.Point);
				}
			}

			return listFlattenedAreaMeasureAnnotationCutouts;
		}

		private List<PolyPointItem> ToListPolyPointItem(List<BBPointF> pListBBPointF)
		{
			List<PolyPointItem> listFlattenedAreaMeasureAnnotationCutouts = new List<PolyPointItem>();
			if (pListBBPointF != null)
			{
				foreach (BBPointF pPoint in pListBBPointF)
				{
					listFlattenedAreaMeasureAnnotationCutouts.Add(new PolyPointItem(pPoint));
				}
			}

			return listFlattenedAreaMeasureAnnotationCutouts;
		}

		private List<PolyPointItem> ToListPolyPointItem(PDFArray pPDFArray)
		{
			List<PolyPointItem> listFlattenedAreaMeasureAnnotationCutouts = new List<PolyPointItem>();
			if (pPDFArray != null)
			{
				var padding = 2;
				// The array holds flat x,y pairs. With an odd length, the last single number is
				// ignored.
				for (int index = 0; index < pPDFArray.Length - 1; index += padding)
				{
					var pointX = (pPDFArray[index] as PDFNumber).ValueFloat;
					var pointY = (pPDFArray[index + 1] as PDFNumber).ValueFloat;
					var point = new BBPointF(pointX, pointY);

					listFlattenedAreaMeasureAnnotationCutouts.Add(new PolyPointItem(point));
				}
			}

			return listFlattenedAreaMeasureAnnotationCutouts;
		}

		private void TestCutoutIntersectsPolygon(List<PolyPointItem> pNewCutout, List<PolyPointItem> pExistingPolygon, out bool pIntersects, out bool pContains, out bool pIsValid)
		{
			pIsValid = true;
			if (pNewCutout == null
			|| pNewCutout.Count == 0
			|| pExistingPolygon == null
			|| pExistingPolygon.Count == 0)
			{
				pIntersects = false;
				pContains = false;
				return;
			}

			var listPaste = ToListBBPointF(pNewCutout);
			var listPolygon = ToListBBPointF(pExistingPolygon);
			Polygon pasteItemPolygon = new Polygon(listPaste);
			Polygon existingPolygon = new Polygon(listPolygon);

			pIntersects = existingPolygon.IntersectsWith(pasteItemPolygon);
			pContains = existingPolygon.Contains(pasteItemPolygon) || pasteItemPolygon.Contains(existingPolygon);

			// We've found a condition where it is impossible to satify logic for all permutations
			// of intersections with curved lines. E.g., if one is straight, we can move it, but if
			// one is curvded we have to move it. If both are curved, we cannot move it at all.
			// So, we can't intersect with only some lines to only certain degrees given a permutation
			// of slightly straight lines. If they intersect with curves, only allow movement if there
			// are no curves. However, if they are contained, we can still add them.
			// This also causes problems on resizing the exterior polygon in concert with the cutouts
			// So - handle this at a higher level now and just surround these function results with a check for curves in both
			// the polygon and existing cutout. 
			if (pIntersects && !pContains)
			{
				// A crossing counts as valid only when neither shape has curves, because clipping
				// works on flattened points.
				pIsValid = !MeasurementHelpers.HasCurves(pNewCutout) && !MeasurementHelpers.HasCurves(pExistingPolygon);
			}
		}

		/// <summary>
		/// The two returned clipped polygons are stored in pUnion, with
		/// pUnion.SubPolygons[0] being the clipped form of the baseemost polygon
		/// and pUnion.SubPolygons[1] being the clipped form of the topmost (overlay)
		/// polygon. Essentially, A is baseemost and B is on top.
		/// </summary>
		/// <param name="pNewCutout">polygon A</param>
		/// <param name="pExistingPolygon">polygon B</param>
		/// <param name="pPolygonClipModeEnu">whether we are unionizing A and B or subtracting them</param>
		/// <param name="pUnion">the clipped polygon structure</param>
		private void UnionCutoutWithExistingPolygon(List<PolyPointItem> pNewCutout, PolygonClipModeEnu pPolygonClipModeEnu, ref List<PolyPointItem> pExistingPolygon, out Polygon pUnion)
		{
			pUnion = null;
			if (pNewCutout == null
			|| pNewCutout.Count == 0
			|| pExistingPolygon == null
			|| pExistingPolygon.Count == 0)
			{
				return;
			}

			var listPaste = ToListBBPointF(pNewCutout);
			var listPolygon = ToListBBPointF(pExistingPolygon);
			this.UnionCutoutWithExistingPolygon(listPaste, pPolygonClipModeEnu, ref listPolygon, out pUnion);
			pExistingPolygon = ToListPolyPointItem(listPolygon);
		}

		/// <summary>
		/// The two returned clipped polygons are stored in pUnion, with
		/// pUnion.SubPolygons[0] being the clipped form of the baseemost polygon
		/// and pUnion.SubPolygons[1] being the clipped form of the topmost (overlay)
		/// polygon. Essentially, A is baseemost and B is on top.
		/// </summary>
		/// <param name="pNewCutout">polygon A</param>
		/// <param name="pExistingPolygon">polygon B</param>
		/// <param name="pPolygonClipModeEnu">whether we are unionizing A and B or subtracting them</param>
		/// <param name="pUnion">the clipped polygon structure</param>
		private void UnionCutoutWithExistingPolygon(List<BBPointF> pNewCutout, PolygonClipModeEnu pPolygonClipModeEnu, ref List<BBPointF> pExistingPolygon, out Polygon pUnion)
		{
			pUnion = null;
			if (pNewCutout == null
			|| pNewCutout.Count == 0
			|| pExistingPolygon == null
			|| pExistingPolygon.Count == 0)
			{
				return;
			}

			var existingPolygon = new Polygon(pExistingPolygon);
			var cutout = new Polygon(pNewCutout);

			// ClipX returns both clipped sub-polygons; ToPointFs flattens them back into a single
			// point list.
			pUnion = existingPolygon.ClipX(cutout, pPolygonClipModeEnu, true);
			pExistingPolygon = pUnion.ToPointFs();
		}

		/// <summary>
		/// Applies the offset to cutout points.
		/// </summary>
		/// <param name="pAddPoint">The add point.</param>
		/// <param name="pStartPointPDFDragCutout">The start point PDF drag cutout.</param>
		/// <param name="pEndPointPDFDragCutout">The end point PDF drag cutout.</param>
		/// <param name="pCutout">The cutout.</param>
		private void ApplyOffsetToCutoutPoints(BBPointF pAddPoint, BBPointF pStartPointPDFDragCutout, BBPointF pEndPointPDFDragCutout, ref List<BBPointF> pCutout)
		{
			if (pCutout == null
			|| pCutout.Count == 0)
			{
				return;
			}

			var listPaste = ToListPolyPointItem(pCutout);
			this.ApplyOffsetToCutoutPoints(pAddPoint, pStartPointPDFDragCutout, pEndPointPDFDragCutout, listPaste);
			pCutout = ToListBBPointF(listPaste);
		}

		/// <summary>
		/// Applies the offset to cutout points.
		/// </summary>
		/// <param name="pAddPoint">The add point.</param>
		/// <param name="pStartPointPDFDragCutout">The start point PDF drag cutout.</param>
		/// <param name="pEndPointPDFDragCutout">The end point PDF drag cutout.</param>
		/// <param name="pCutout">The cutout.</param>
		private void ApplyOffsetToCutoutPoints(BBPointF pAddPoint, BBPointF pStartPointPDFDragCutout, BBPointF pEndPointPDFDragCutout, List<PolyPointItem> pCutout)
		{
			var bounds = DradeZa.Util.GraphicUtil.FindBoundingBoxPoints(pCutout);

			//Calculate the pasted cut out location.
			var addPoint = new BBPointF(pAddPoint.X, pAddPoint.Y);
			addPoint = this.BackThroughTheAAMatrix(addPoint);

			// the delta of where the mouse settled
			// 1. no points copied and clicking in a polygon
			// 2. dragging a copy outside the polygon to hit the backtracking function
			var delta = BBPointF.Empty;
			if (!pStartPointPDFDragCutout.IsEmpty
			&& !pEndPointPDFDragCutout.IsEmpty)
			{
				// Only the end point is moved back through the AA matrix; the start point is used
				// as given.
				delta = this.BackThroughTheAAMatrix(pEndPointPDFDragCutout) - pStartPointPDFDragCutout;
			}

			// With no drag, the cutout's bounding-box corner is moved to the add point.
			var offsetX = delta.IsEmpty ? addPoint.X - bounds.X : delta.X;
			var offsetY = delta.IsEmpty ? addPoint.Y - bounds.Y : delta.Y;

			var rotation = this.m_oPage.Rotate % 360;
			if (delta.IsEmpty)
			{
				// On rotated pages, the width and/or height of the bounding box is subtracted so
				// that the visible corner, rather than the stored corner, lands on the add point.
				if (rotation == 90 || rotation == 180)
				{
					offsetX -= bounds.Width;
				}

				if (rotation == 270 || rotation == 180)
				{
					offsetY -= bounds.Height;
				}
			}

			foreach (PolyPointItem pCutoutPoint in pCutout)
			{
				pCutoutPoint.Offset(offsetX, offsetY);
			}
		}

		/// <summary>
		/// Determines whether [is point on active cutout] [the specified p point].
		/// </summary>
		/// <param name="pPoint">The p point.</param>
		/// <param name="pSelectedCutoutIndex">Index of the p selected cutout.</param>
		public override bool IsPointOnActiveCutout(BBPointF pPoint, int pSelectedCutoutIndex)
		{
			if (m_oCutoutPointsAAFlat == null)
			{
				return false;
			}

			// The index is bounds-checked here, but GetActiveCutoutPath does not check it.
			return 0 <= pSelectedCutoutIndex && pSelectedCutoutIndex < m_oCutoutPointsAAFlat.Count
			       && m_oCutoutPointsAAFlat[pSelectedCutoutIndex].Contains(pPoint);
		}

		/// <summary>
		/// Whether this annotation supports cutouts
		/// </summary>
		public override bool SupportsCutouts
		{
			get { return true; }
		}

		/// <summary>
		/// Gets the cutout point items to be 
		/// copied.
		/// </summary>
		public override string GetCutoutCopyItem(int pSelectedCutoutIndex)
		{
			if (pSelectedCutoutIndex < 0
			|| m_oCutOuts == null)
			{
				return null;
			}

			PDFDictionary oDict = new PDFDictionary();
			bool hasCurves = false;

			var cutoutArray = new PDFArray();
			var cutoutCurvesArray = new PDFArray();

			// The index must be within the cutout count, or this throws.
			var indexCutout = m_oCutOuts[pSelectedCutoutIndex];

			this.GetCutoutArrays(indexCutout, cutoutArray, cutoutCurvesArray, ref hasCurves);

			PDFArray oXCutOutArray = new PDFArray();
			oXCutOutArray.Add(cutoutArray);

			PDFArray cutoutCurvesArrOfArr = new PDFArray();
			cutoutCurvesArrOfArr.Add(cutoutCurvesArray);

			this.AddCutoutsToDictionary(oDict, oXCutOutArray, cutoutCurvesArrOfArr, hasCurves);

			return oDict.ToPDFString();
		}

		/// <summary>
		/// Updates the dictionary with cutouts.
		/// </summary>
		public void UpdateDictionaryWithCutouts()
		{
			if (m_oCutOuts != null)
			{
				PDFArray cutoutArrOfArr = new PDFArray();
				PDFArray cutoutCurvesArrOfArr = new PDFArray();

				bool hasCurves = false;

				foreach (var listCutout in this.m_oCutOuts)
				{
					var cutoutArray = new PDFArray();
					var cutoutCurvesArray = new PDFArray();
					this.GetCutoutArrays(listCutout, cutoutArray, cutoutCurvesArray, ref hasCurves);

					cutoutArrOfArr.Add(cutoutArray);
					cutoutCurvesArrOfArr.Add(cutoutCurvesArray);
				}

				this.AddCutoutsToDictionary(m_oDict, cutoutArrOfArr, cutoutCurvesArrOfArr, hasCurves);
			}
			else
			{
				this.m_oDict.Remove(KEY_CUTOUTS);
				this.m_oDict.Remove(KEY_CUTOUTS_CURVES);
			}
		}

		private void AddCutoutsToDictionary(PDFDictionary pPdfDictionary, PDFArray pCutoutsArr, PDFArray pCutoutsCurvesArr, bool pHasCurves)
		{
			pPdfDictionary[KEY_CUTOUTS] = pCutoutsArr;

			// The curves key is written only when at least one cutout has control points;
			// otherwise it is removed.
			if (pHasCurves)
			{
				pPdfDictionary[KEY_CUTOUTS_CURVES] = pCutoutsCurvesArr;
			}
			else
			{
				pPdfDictionary.Remove(KEY_CUTOUTS_CURVES);
			}
		}

		private void GetCutoutArrays(List<PolyPointItem> pCutout, PDFArray pCutoutArr, PDFArray pCutoutCurvesArr, ref bool pHasCurves)
		{
			for (int xPIndex = 0; xPIndex < pCutout.Count; xPIndex++)
			{
				var point = pCutout[xPIndex];
				pCutoutArr.Add(new PDFNumberFloat(point.Point.X));
				pCutoutArr.Add(new PDFNumberFloat(point.Point.Y));

				if (point.HasControlPointNext || point.HasControlPointPrev)
				{
					pHasCurves = true;

					// Each curve record is index, prev.x, prev.y, next.x, next.y — the same layout
					// that UpdateCutoutPoints reads.
					pCutoutCurvesArr.Add(xPIndex);
					pCutoutCurvesArr.Add(point.ControlPointPrev.X);
					pCutoutCurvesArr.Add(point.ControlPointPrev.Y);
					pCutoutCurvesArr.Add(point.ControlPointNext.X);
					pCutoutCurvesArr.Add(point.ControlPointNext.Y);
				}
			}
		}

		/// <summary>
		/// Paste item in annotation.
		/// </summary>
		/// <param name="pData">The pdf area markup cutouts string.</param>
		/// <param name="pAddPoint">The PDF point of the annotation cutout.</param>
		/// <param name="pStartPointPDFDragCutout">The PDF point to add cutout at.</param>
		/// <param name="pEndPointPDFDragCutout">The PDF end point for drag direction.</param>
		public override bool PasteCutout(string pData, BBPointF pAddPoint, BBPointF pStartPointPDFDragCutout, BBPointF pEndPointPDFDragCutout)
		{
			var pPdfDictionary = PDFObject.ParseData(pData) as PDFDictionary;
			if (this.UpdateCutoutPoints(pPdfDictionary,
				true,
				pAddPoint,
				pStartPointPDFDragCutout,
				pEndPointPDFDragCutout))
			{
				this._analytics.EventTrack(Mirilix.Core.Analytics.AnalyticsCategory.Markups, "Paste");
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns true if the given cutout intersects this annotation,
		/// false otherwise.
		/// </summary>
		/// <param name="pCopyPasteCutoutData">The data of this copied cutout.</param>
		/// <param name="pAddPoint">The PDF point of the annotation cutout.</param>
		/// <param name="pStartPointPDFDragCutout">The PDF point to add cutout at.</param>
		/// <param name="pEndPointPDFDragCutoutout">The PDF end point for drag direction.</param>
		/// <param name="pIsValid">Whether or not this result is valid (the caller should check this when/if there is an intersection)</param>
		public override bool IntersectsCopyPasteCutout(string pCopyPasteCutoutData, BBPointF pAddPoint,
			BBPointF pStartPointPDFDragCutout, BBPointF pEndPointPDFDragCutoutout, out bool pIsValid)
		{
			pIsValid = false;
			if (string.IsNullOrEmpty(pCopyPasteCutoutData))
			{
				return false;
			}

			var pPdfDictionary = PDFObject.ParseData(pCopyPasteCutoutData) as PDFDictionary;

			// Only the first cutout in the copied data is tested.
			var cutoutsArray = m_oDoc.GetXRefItem(pPdfDictionary[KEY_CUTOUTS]) as PDFArray;
			if (cutoutsArray == null || cutoutsArray.Length == 0)
			{
				return false;
			}

			var cutoutPointsArray = m_oDoc.GetXRefItem(cutoutsArray[0]) as PDFArray;
			if (cutoutPointsArray == null || cutoutPointsArray.Length == 0)
			{
				return false;
			}

			var cutout = this.ToListPolyPointItem(cutoutPointsArray);

			this.ApplyOffsetToCutoutPoints(pAddPoint, pStartPointPDFDragCutout, pEndPointPDFDragCutoutout, cutout);

			this.TestCutoutIntersectsPolygon(cutout, this.m_oPoints, out bool intersectsPolygon, out bool cutoutIsContainedInPolygon, out pIsValid);
			if (pIsValid && intersectsPolygon && !cutoutIsContainedInPolygon)
			{
				var pasteItemCopy = this.m_oPoints.ToList();
				this.UnionCutoutWithExistingPolygon(cutout, PolygonClipModeEnu.AMinusB, ref pasteItemCopy, out Polygon difference);
				if (difference.SubPolygonCount > 1)
				{
					pIsValid = false;
				}
			}

			return intersectsPolygon;
		}

		/// <summary>
		/// Returns a geometry object (array of points) of the contents of this annotation,
		/// in the given AA space.
		/// The cutout will match the cutoutIndex param.
		/// </summary>
		public override BBPointF[] GetActiveCutoutPath(int pSelectedCutoutIndex)
		{
			if (pSelectedCutoutIndex >= 0)
				return m_oCutoutPointsAAFlat[pSelectedCutoutIndex].ToArray();

			return null;
		}

		#endregion
	}
}
