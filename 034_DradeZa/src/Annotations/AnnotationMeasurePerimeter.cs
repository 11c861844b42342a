#region Using

using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using DradeZa.Annotations.DrawInfo;
using DradeZa.Dependencies;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.Measurement;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using System;
using System.Collections.Generic;
using System.Text;
using res = DradeZa.Properties.Resources;

#endregion

namespace DradeZa.Annotations
{
    /// <summary>
    /// Perimeter measurement annotation drawn as a polyline.
    /// </summary>
    public class AnnotationMeasurePerimeter : AnnotationPolyline
    {
        #region Fields

        /// <summary>
        /// Name of Annotation
        /// </summary>
        public new const string NAME = "DradeZa.Annotations.AnnotationMeasurePerimeter";

        /// <summary>
        /// Measure polyline - Perimeter measure subject string
        /// </summary>
        public static readonly string MEASUREMENT_PERIMETER_SUBJECT = res.MsgSubjectMeasurePerimeter;

        public const string KEY_POLYLINEDIMENSION = "PolyLineDimension";
        public const string KEY_POLYLINESKETCHTOSCALE = "PolyLineSketchToScale";

        private const string KEY_CAP = "Cap";
        private const string KEY_CAP_EX = "CapEx";
        private const string KEY_CO = "CO";
        protected const string KEY_SHOW_SEGMENT_VALUES = "Segments";
        private const string KEY_ALIGN_ON_SEGMENT = "AlignOnSegment";
        private const string KEY_SO = "SO";

        private const string KEY_DS = "DS";
        private const string DEFAULT_STYLE = @"font: Helvetica,sans-serif 12.0pt; text-align:center; color:#ff0000";

        private const float LEADER_LENGTH_TEXT_GAPPER = 2f;

        private string m_sDefaultStyle;

        private bool m_bCaption;
        private bool m_bCaptionEx;

        protected bool m_bShowSegmentValues;

        //only applies to distance, polyline, and perimeter measurements
        private bool m_bAlignOnSegment;

        // mouse drag text
        private string m_sMouseText;

        // The size of the caption after formatting
        private BBSizeF m_oTextSize;

        // For editing/deleting effects within the text
        private PDFTextData m_oTextData;

        // A hit tester for the text
        private IHitTester m_oTextRegion;

        private List<BBPointF> m_oSegmentTextOffsets;

        private PolylineMeasureIntentEnum m_eMeasureIntent;

        #endregion

        #region Addded Annotation Fields

        public override AnnotationTypeEnu TYPE
        {
            get
            {
                return AnnotationTypeEnu.MeasurePerimeter;
            }
        }

        private BBPointF m_oCaptionOffset = BBPointF.Empty;

        internal AnnotationMeasurePerimeter(Page pParent, PDFDictionary pDict)
        : base(pParent, pDict)
        {
            m_sMouseText = string.Empty;
        }

        internal AnnotationMeasurePerimeter(Page pParent,
            PolylineMeasureIntentEnum pIntent = PolylineMeasureIntentEnum.MeasurePerimeter)
        : base(pParent)
        {
            MeasureIntent = pIntent;

            m_sMouseText = string.Empty;
        }

        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            GetDataItem(pDict, KEY_DS);
            GetDataItem(pDict, KEY_CAP);
            GetDataItem(pDict, KEY_CAP_EX);
            GetDataItem(pDict, KEY_SHOW_SEGMENT_VALUES);
            GetDataItem(pDict, KEY_ALIGN_ON_SEGMENT);
            GetDataItem(pDict, KEY_MEASUREMENT_TYPES);
            GetDataItem(pDict, KEY_IT);
            GetDataItem(pDict, KEY_DEPTH);
            GetDataItem(pDict, KEY_CO);
            GetDataItem(pDict, KEY_SO);
            return base.GetData(pDict, pGetDataFlgs);
        }

        internal override void SetData(PDFDictionary pDict)
        {
            SetDataItem(pDict, KEY_DS);
            SetDataItem(pDict, KEY_CAP);
            SetDataItem(pDict, KEY_CAP_EX);
            SetDataItem(pDict, KEY_SHOW_SEGMENT_VALUES);
            SetDataItem(pDict, KEY_ALIGN_ON_SEGMENT);
            SetDataItem(pDict, KEY_MEASUREMENT_TYPES);
            SetDataItem(pDict, KEY_IT);
            SetDataItem(pDict, KEY_DEPTH);
            SetDataItem(pDict, KEY_CO);
            SetDataItem(pDict, KEY_SO);
            base.SetData(pDict);
        }

        #endregion

        #region Implemented Annotation Properties

        public PolylineMeasureIntentEnum MeasureIntent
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
                    case PolylineMeasureIntentEnum.PolylineSketchToScale:
                        {
                            m_sIT = KEY_POLYLINESKETCHTOSCALE;
                            break;
                        }
                    default:
                        {
                            m_sIT = KEY_POLYLINEDIMENSION;
                            break;
                        }
                }
            }
        }

        public override bool FDFIncludeAPData
        {
            get
            {
                return true;
            }
        }

        public bool Caption
        {
            get
            {
                return m_bCaption;
            }
            set
            {
                if (m_bCaption != value)
                {
                    ControlPointData pointData = this.ControlPointData;
                    // Changing caption visibility anchors control-point editing at the first
                    // vertex, when one exists.
                    if (pointData.ControlPoints.Count > 0)
                    {
                        this.ControlPointData.AnchorPoint = pointData.ControlPoints[0];
                    }
                    m_bCaption = value;
                }
            }
        }

        public bool CaptionEx
        {
            get
            {
                return m_bCaptionEx;
            }
            set
            {
                m_bCaptionEx = value;
                // Changing CaptionEx rebuilds Contents at once, because the line count and shown
                // values depend on it.
                this.ReformatMeasure();
            }
        }

        public bool ShowSegmentValues
        {
            get
            {
                return m_bShowSegmentValues;
            }
            set
            {
                m_bShowSegmentValues = value;
            }
        }

        public bool AlignOnSegment
        {
            get
            {
                return m_bAlignOnSegment;
            }
            set
            {
                m_bAlignOnSegment = value;
            }
        }

        /// <summary>
        /// Gets the default midpoint of the caption of the measure
        /// </summary>
        public BBPointF CaptionPositionDefault
        {
            get
            {
                float captionRotation;
                BBPointF lineMidpoint;
                // With no snapped midpoint, for example with too few points, the position is
                // empty.
                if (!TryGetSnappedCaptionData(null, null, out captionRotation, out lineMidpoint))
                {
                    return BBPointF.Empty;
                }

                BBSizeF textSize = BBSizeF.Empty;

                PDFContentBuilder pcb = new PDFContentBuilder();

                if (m_oRichText.Count > 0 && m_bCaption)
                {
                    textSize = this.GetPreferredSize(m_oRichText, pcb);
                }

                // Adding the text height so that the text doesn't overlap the line
                lineMidpoint.Y += textSize.Height / 2F;

                return lineMidpoint;
            }
        }

        /// <summary>
        /// Gets the midpoint of the caption of the measure
        /// </summary>
        public BBPointF CaptionPosition
        {
            get
            {
                BBPointF captionPositionDefault = this.CaptionPositionDefault;

                return new BBPointF(
                    captionPositionDefault.X + m_oCaptionOffset.X,
                    captionPositionDefault.Y + m_oCaptionOffset.Y);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance supports caption rotation.
        /// </summary>
        public override bool SupportCaptionRotation
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the caption rotation point.
        /// </summary>
        public override BBPointF CaptionRotationPoint
        {
            get
            {
                // Use the unrotated caption position to match the rotated annotation position.
                // The returned value will be used to set the caption rotation setter,
                // which calls SetRotation, which causes the annotation to rotate around this point.
                // Using the unrotated caption position accommodates the annotation rotation without flipping the rectangle.
                float captionRotation;
                BBPointF lineMidpoint;
                if (!TryGetSnappedCaptionData(null, null, out captionRotation, out lineMidpoint))
                {
                    return BBPointF.Empty;
                }

                BBMatrix matrix = BBMatrix.Identity;

                matrix.Translate(
                    m_oCaptionOffset.X,
                    m_oCaptionOffset.Y);

                // NaN means the snapped data has no usable line angle, so the annotation rotation
                // plus page rotation is used instead.
                if (this.CaptionRotationIsSnappedToLine &&
                    !float.IsNaN(captionRotation))
                {
                    matrix.RotateAt(captionRotation, lineMidpoint);
                }
                else
                {
                    matrix.RotateAt(Rotation + m_oPage.Rotate, lineMidpoint);
                }

                // Height is constant with rotation.
                if (m_oTextSize.IsEmpty)
                {
                    PDFContentBuilder pcb = new PDFContentBuilder();
                    if (m_oRichText.Count > 0 && m_bCaption)
                    {
                        m_oTextSize = this.GetPreferredSize(m_oRichText, pcb);
                    }
                }

                // The text is shifted half its height plus half the border width plus 1 unit off
                // the line, so the rotation point sits at the caption center rather than on the
                // stroke.
                matrix.Translate(0, m_oTextSize.Height / 2F + m_fBorderWidth / 2F + 1.0F);

                // An explicit caption rotation is undone first. Otherwise the snapped line angle
                // is undone, leaving the point in unrotated caption space.
                if (m_fCaptionRotation != CR_NOROTATION)
                {
                    matrix.RotateAt(-1F * m_fCaptionRotation, lineMidpoint);
                }
                else if (this.CaptionRotationIsSnappedToLine &&
                    !float.IsNaN(captionRotation))
                {
                    matrix.RotateAt(-1F * captionRotation, lineMidpoint);
                }

                // Draw bounding rectangle before annotation-level rotation is applied
                BBPointF[] location = new BBPointF[] { lineMidpoint };
                matrix.TransformPoints(location);
                lineMidpoint = location[0];

                // The annotation-level rotation about RotationPoint is counter-rotated so the
                // returned point is in unrotated annotation coordinates.
                if (this.Rotation != 0)
                {
                    // Counter rotate the annotation rotation
                    BBMatrix caMatrix = BBMatrix.Identity;

                    caMatrix.RotateAt(-1F * this.Rotation, this.RotationPoint);

                    BBPointF[] caLocation = new BBPointF[] { lineMidpoint };

                    caMatrix.TransformPoints(caLocation);

                    lineMidpoint = caLocation[0];
                }

                return lineMidpoint;
            }
        }

        public override bool TryGetSnappedCaptionRotation(
            out float snappedCaptionRotation)
        {
            snappedCaptionRotation = 0F;

            if (this.CaptionRotationIsSnappedToLine)
            {
                BBPointF lineMidpoint;
                if (!TryGetSnappedCaptionData(null, null, out snappedCaptionRotation, out lineMidpoint))
                {
                    return false;
                }

                // The sign is inverted relative to the angle used to draw the snapped caption.
                snappedCaptionRotation = -1F * snappedCaptionRotation;

                return true;
            }

            return false;

        }

        /// <summary>
        /// The caption follows the line angle only while it stays within 20 units of the default
        /// spot on both axes and has no explicit rotation.
        /// </summary>
        bool CaptionRotationIsSnappedToLine
        {
            get
            {
                return
                    Math.Abs(m_oCaptionOffset.X) < 20 &&
                    Math.Abs(m_oCaptionOffset.Y) < 20 &&
                    m_fCaptionRotation == CR_NOROTATION;
            }
        }

        public override bool IsMeasure
        {
            get
            {
                return true;
            }
        }

        public override bool SupportsDepth
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Indicates if the annotation supports control point MOVE logging
        /// </summary>
        public override bool SupportsControlPointMoveAnalyticsLogging
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the expected number of text lines based on measurement types
        /// </summary>
        /// <returns>Expected number of text lines</returns>
        protected override int ExpectedNumberOfContentsLines
        {
            get
            {
                // Exception to ExpectedNumberOfMeasurementContentsLines
                if (m_bCaptionEx)
                {
                    // When CaptionEx is on, the contents are one line, or two when there is a
                    // depth, regardless of the measurement-type flags.
                    return m_fDepth > 0F ? 2 : 1;
                }

                int lines = ExpectedNumberOfMeasurementContentsLines(m_bCaptionEx);
                // At least one line is always expected, even when no measurement type is set.
                return (lines > 0 ? lines : 1);
            }
        }

        /// <summary>
        /// This is a measure. So, yes, of course it support offsets.
        /// </summary>
        public override bool SupportCaptionOffset
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Offset of text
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
        /// Get or sets the text offsets corresponding to the start of each segment of the line.
        /// </summary>
        public override List<BBPointF> SegmentTextOffsets
        {
            get
            {
                return m_oSegmentTextOffsets;
            }
            set
            {
                m_oSegmentTextOffsets = value;
            }
        }

        public PDFTextData TextData
        {
            get
            {
                return m_oTextData;
            }
        }

        /// <summary>
        /// Returns an IHitTester for the text portion of the measurement.
        /// Currently used for drawing selection and controllers.
        /// </summary>
        public IHitTester TextRegion
        {
            get
            {
                return m_oTextRegion;
            }
        }

        #endregion

        #region Implemented Annotation Methods

        /// <summary>
        /// Gets or sets the rotation angle about the CaptionRotationPoint (in degrees).
        /// </summary>
        public override float CaptionRotation
        {
            get
            {
                return base.CaptionRotation;
            }
            set
            {
                // The snap state and rotation point are captured before the base setter changes
                // the rotation, because both depend on it.
                bool snapToLine =
                    this.CaptionRotationIsSnappedToLine;

                BBPointF oldCaptionRotationPoint =
                    this.CaptionRotationPoint;

                // Enable caption rotation independently from the caption
                base.CaptionRotation = value;

                BBPointF newCaptionRotationPoint =
                    this.CaptionRotationPoint;

                // Update the caption offset if the text was snapped to the caption line
                if (snapToLine)
                {
                    this.m_oCaptionOffset =
                        new BBPointF(
                            m_oCaptionOffset.X + oldCaptionRotationPoint.X - newCaptionRotationPoint.X,
                            m_oCaptionOffset.Y + oldCaptionRotationPoint.Y - newCaptionRotationPoint.Y);
                }
            }
        }

        public BBPointF GetCaptionMidPoint(out float pRotation)
        {
            BBPointF linePonit;
            if (!TryGetSnappedCaptionData(null, null, out pRotation, out linePonit))
            {
                return BBPointF.Empty;
            }

            linePonit.X += m_oCaptionOffset.X;
            linePonit.Y += m_oCaptionOffset.Y;

            BBPointF rotPt = GraphicUtil.FindCenter(this.Rect);
            BBMatrix matrix = BBMatrix.Identity;
            matrix.RotateAt(this.Rotation, rotPt);
            BBPointF[] location = new BBPointF[] { linePonit };
            matrix.TransformPoints(location);
            return location[0];
        }

        /// <summary>
        /// Returns the Measure object for this measure by calling the Page to find the correct measure or migrate to the current one.
        /// </summary>
        /// <returns></returns>
        public override Measure GetAnnotationMeasure()
        {
            if (m_oPoints.Count > 0)
            {
                return this.m_oPage.FindEmbeddedMeasure(this.m_oPoints[0].Point);
            }
            return null;
        }

        /// <summary>
        /// Returns the ViewPortMeasure object for this measure by calling the Page to find the correct viewport.
        /// </summary>
        /// <returns></returns>
        public override ViewPort GetAnnotationViewPort()
        {
            if (this.m_oPoints.Count > 0)
            {
                return this.Page.ViewPortAtPoint(this.m_oPoints[0].Point);
            }
            return null;
        }

        public override void ReformatMeasure(bool forceUpdate = false, bool forceGetViewportMeasureInReadOnlyDocument = false)
        {
            // With no points there is nothing to measure, and Contents is left unchanged.
            if (m_oPoints.Count > 0)
            {
                // Bitwise OR evaluates both operands, and the viewport measure is refreshed only
                // in an editable document unless the caller forces it.
                if (this.Document.DocSecurityFlags.CanEdit | forceGetViewportMeasureInReadOnlyDocument)
                {
                    UpdateViewportMeasure(m_oPoints[0].Point, forceUpdate);
                }

                // ReformatMeasure will be called when document properties are changed, such as changing scale while
                // the polyline is being drawn before any points are added, so to prevent NREs, we need to be sure
                // we have an m_oMeasure
                if (m_oMeasure != null)
                {
                    StringBuilder sb = new StringBuilder();
                    AppendLabel(sb);
                    FormatWidthHeight(m_oPoints, m_bCaptionEx, sb);
                    if (this.ExpectedNumberOfContentsLines > 1)
                    {
                        // The perimeter prefix is added only for multi-line captions where the
                        // perimeter is shown. It is skipped when the perimeter flag (2) is the
                        // only type, and for type 130 unless a label exists.
                        if ((m_bCaptionEx || (MeasurementTypes & 2u) > 0) && MeasurementTypes != 2u
                            && (MeasurementTypes != 130u || !string.IsNullOrEmpty(Label)))
                        {
                            if (sb.Length > 0)
                            {
                                sb.Append('\r');
                            }
                            sb.Append(CoreLoc.Regional.StrPerimeterFirstLetter + " = ");
                        }
                    }

                    if (MeasurementTypes != 0u)
                    {
                        if (m_bCaptionEx || (MeasurementTypes & 2u) > 0)
                        {
                            // Check whether the prefix line was already added above, so a prefix
                            // does not get a second line break before the value.
                            if (sb.Length > 0 && !sb.ToString().Contains(CoreLoc.Regional.StrPerimeterFirstLetter + " = "))
                            {
                                sb.Append('\r');
                            }
                            sb.Append(m_oMeasure.FormatDistanceScaled(GetPerimeterScaled()));
                        }
                    }

                    //convert the current drop text to actual length
                    float pDepthScaleFactor;
                    if (m_oDepthUnit != null)
                    {
                        // The depth is converted into the measure's target unit. For example,
                        // depth 2 in a unit with conversion 0.5 and a target conversion 1 gives 2
                        // × (1 / 0.5) = 4.
                        pDepthScaleFactor = m_fDepth * (m_oMeasure.TargetUnitConversion / m_oDepthUnit[0].Conversion);
                    }
                    else
                    {
                        pDepthScaleFactor = m_fDepth;
                    }

                    // Depth and wall area are shown only for a non-zero depth. Bit 8 selects depth
                    // and bit 16 selects wall area; CaptionEx forces both.
                    if (!BBMath.IsZero(pDepthScaleFactor))
                    {
                        if (m_bCaptionEx || (MeasurementTypes & 8u) > 0)
                        {
                            AppendMeasurement(sb, CoreLoc.Regional.StrDepthFirstLetter, FormattedDepth);
                        }
                        if (m_bCaptionEx || (MeasurementTypes & 16u) > 0)
                        {
                            // The wall area is the scaled perimeter times the converted depth.
                            AppendMeasurement(sb, CoreLoc.Regional.StrWallAreaFirstLetters, m_oMeasure.FormatAreaScaled(GetPerimeterScaled(), pDepthScaleFactor));
                        }
                    }

                    AppendRiseDrop(sb);

                    Contents = sb.ToString();
                }
            }
        }

        public override AnnotationPropertyEnu SupportedProperties
        {
            get
            {
                return (base.SupportedProperties | AnnotationPropertyEnu.ColorFont | AnnotationPropertyEnu.Font | AnnotationPropertyEnu.FontSize | AnnotationPropertyEnu.Mirror
                 | AnnotationPropertyEnu.Label | AnnotationPropertyEnu.ShowCaption | AnnotationPropertyEnu.ShowAllMeasurements | AnnotationPropertyEnu.LineStyleCustom);
            }
        }

        protected override bool RichTextEmbedFonts
        {
            get
            {
                return true;
            }
        }

        public override bool RichTextForceCenterJustify
        {
            get
            {
                return true;
            }
        }

        protected override string RichTextDefaultStyle
        {
            get
            {
                return m_sDefaultStyle;
            }
        }

        protected override void CreateHitTester(float pScale)
        {
            base.CreateHitTester(pScale);

            // Old line-style text hit testers are removed before the caption region is added back.
            MeasurementHelpers.RemoveLineStyleTextHitTesters(m_oLineStyleData, m_oTextData);

            if (pScale > 0F && m_oTextData != null)
            {
                m_oTextRegion = WinHitTestFactory.CreateEmpty();
                for (APDFTextCommand xCommand = m_oTextData.FirstCommand; xCommand != null; xCommand = xCommand.Next)
                {
                    if (xCommand.CanHitTest)
                    {
                        m_oTextRegion.UnionTextCommand(xCommand);
                    }
                }
                BBMatrix matrix = this.AAMatrix;
                if (matrix != null)
                {
                    m_oTextRegion.Transform(matrix);
                }

                // The text region is joined to the shape hit tester so clicks on the caption
                // select the annotation.
                if (m_oHitTester != null)
                {
                    m_oHitTester.Union(m_oTextRegion);
                }
            }
        }

        /// <summary>
        /// Decomposes PDF data and sets up the Polyline object (for measurement)
        /// </summary>
        /// <param name="pBuildStreams">Indicates if the streams should be built</param>
        /// <param name="pApplyUserUnitScale">Indicates if the user unit scale should be applied</param>
        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            PDFObject defaultStyle = m_oDict[KEY_DS];
            if (defaultStyle != null)
            {
                m_sDefaultStyle = (new PDFTextString(defaultStyle as PDFString)).Value;
            }
            else
            {
                m_sDefaultStyle = DEFAULT_STYLE;
            }

            // Depth
            PDFNumber depth = m_oDoc.GetXRefItem(m_oDict[KEY_DEPTH]) as PDFNumber;
            if (depth != null)
            {
                m_fDepth = depth.ValueFloat;
            }
            else
            {
                m_fDepth = 0;
            }

            // Depth Unit
            PDFArray depthUnit = m_oDoc.GetXRefItem(m_oDict[KEY_DEPTHUNIT]) as PDFArray;
            if (depthUnit != null)
            {
                m_oDepthUnit = new NumberFormatChain(m_oDoc, depthUnit);
            }
            else
            {
                m_oDepthUnit = null;
            }

            //Caption
            PDFBool caption = m_oDoc.GetXRefItem(m_oDict[KEY_CAP]) as PDFBool;
            if (caption != null)
            {
                m_bCaption = caption.Value;
            }
            else
            {
                m_bCaption = false;
            }

            PDFBool captionEx = m_oDoc.GetXRefItem(m_oDict[KEY_CAP_EX]) as PDFBool;
            if (captionEx != null)
            {
                m_bCaptionEx = captionEx.Value;
            }
            else
            {
                m_bCaptionEx = false;
            }

            PDFNumber capRot = m_oDoc.GetXRefItem(m_oDict[KEY_CR]) as PDFNumber;
            if (capRot != null)
            {
                m_fCaptionRotation = capRot.ValueFloat;
            }
            else
            {
                m_fCaptionRotation = CR_NOROTATION;
            }

            UpdateCaptionOffset();
            MeasurementHelpers.UpdateSegmentTextOffsets(m_oDoc, m_oDict, KEY_SO, ref m_oSegmentTextOffsets);

            ParseShowSegmentValues();

            // Align on Segment
            PDFBool alignOnSegment = m_oDoc.GetXRefItem(m_oDict[KEY_ALIGN_ON_SEGMENT]) as PDFBool;
            if (alignOnSegment != null)
            {
                m_bAlignOnSegment = alignOnSegment.Value;
            }
            else
            {
                // A missing AlignOnSegment key defaults to true, unlike the other flags, which
                // default to false.
                m_bAlignOnSegment = true;
            }

            // Measurement types must be resolved before base.ParseData runs, because it may
            // reformat the contents.
            UpdateMeasurementTypes(CaptionEx);

            base.ParseData(pBuildStreams, pApplyUserUnitScale);

            // Measure Subtype
            if (m_sIT != null)
            {
                switch (m_sIT)
                {
                    case KEY_POLYLINEDIMENSION:
                        {
                            m_eMeasureIntent = PolylineMeasureIntentEnum.MeasurePerimeter;
                            break;
                        }
                    case KEY_POLYLINESKETCHTOSCALE:
                        {
                            m_eMeasureIntent = PolylineMeasureIntentEnum.PolylineSketchToScale;
                            break;
                        }
                }
            }
            else
            {
                m_sIT = KEY_POLYLINEDIMENSION;
                m_eMeasureIntent = PolylineMeasureIntentEnum.MeasurePerimeter;
            }

            // Text Data
            AppearanceStream aStream = this.AppearanceStreamManager.Normal;
            // Text data is parsed from the normal appearance only when caption or segment text
            // could be in it, for hit testing and drag editing.
            if ((m_bCaption || m_bShowSegmentValues) && aStream != null)
            {
                m_oTextData = new PDFTextData(null, PDFTextData.TextDataModeEnum.Generic);
                m_oTextData.Parse(aStream.BaseStream);
                m_oTextData.Finish();
            }
            else
            {
                m_oTextData = null;
            }

            //reset the hit tester with the new text data
            CreateHitTester(m_fCachedHitTesterScale);
        }

        protected virtual void ParseShowSegmentValues()
        {
            // Show segment lengths along the distance
            PDFBool showSegmentValues = m_oDoc.GetXRefItem(m_oDict[KEY_SHOW_SEGMENT_VALUES]) as PDFBool;
            if (showSegmentValues != null)
            {
                m_bShowSegmentValues = showSegmentValues.Value;
            }
            else
            {
                m_bShowSegmentValues = false;
            }
        }

        public override void SetSubject()
        {
            m_sSubject = MEASUREMENT_PERIMETER_SUBJECT;

            m_oDict[KEY_SUBJ] = new PDFTextString(m_sSubject).Encode();
        }

        public override void MoveTo(BBPointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
        {

            this.Edit();

            // fix obsolete measurements
            if (m_oMeasure == null)
            {
                Measure = Measure.MigrateMeasurement(this);
            }

            // The offset is measured from the rectangle origin to the target point and applied to
            // every vertex, moving the line rigidly.
            float fOffsetX = this.m_rRectBox.X - pPoint.X;
            float fOffsetY = this.m_rRectBox.Y - pPoint.Y;

            if (pMoveGroupCenter & IsGroupedParent)
            {
                this.m_pGroupCenter = new BBPointF(this.m_pGroupCenter.X - fOffsetX, this.m_pGroupCenter.Y - fOffsetY);
            }

            foreach (PolyPointItem xPoint in m_oPoints)
            {
                xPoint.Offset(-fOffsetX, -fOffsetY);
            }
            ReformatMeasure(false,false);

            this.Rebuild();

        }

        public override void MoveToBoundingBox(BBRectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY, bool pScaleProperties = false)
        {
            this.Edit();

            MoveToBoundingBox(pGroupBox, pOffsetX, pOffsetY, pScaleX, pScaleY, this.m_oPoints);

            // fix obsolete measurements
            if (this.m_oMeasure == null)
            {
                this.Measure = Measure.MigrateMeasurement(this);
            }

            if (pScaleProperties)
            {
                this.ApplyScaleFactor(Math.Min(pScaleX, pScaleY));
            }

            ReformatMeasure(false,false);

            Rebuild();
        }

        #region Control Point Functions

        public override void MoveControlPointHandleBar(ControlPointHandleBar pHandleBar, BBPointF pPoint, bool pProcessSmooth)
        {
            ControlPointData pointData = this.ControlPointData;

            BBPointF backPoint = this.BackThroughTheAAMatrix(pPoint);

            int index = pointData.ControlPoints.IndexOf(pHandleBar.Reference);
            if (index >= 0)
            {
                if (m_oMeasure == null)
                {
                    this.Edit();

                    Measure = Measure.MigrateMeasurement(this);

                    this.Rebuild();
                }

                pointData.AnchorPoint = pHandleBar.Reference;
                PolyPointItem item = m_oPoints[index];

                // Smoothing happens only when both the caller and the vertex ask for it.
                bool fProcessSmooth = pProcessSmooth && item.IsSmooth;

                this.Edit();
                switch (pHandleBar.Direction)
                {
                    case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
                        {
                            item.ControlPointPrev = backPoint;
                            if (fProcessSmooth)
                            {
                                // Mirror the opposite handle through the vertex while keeping its
                                // own length, so the curve stays smooth.
                                item.ControlPointNext = GraphicUtil.GetLineIndent(item.Point, backPoint, GraphicUtil.LineLength(item.ControlPointNext, item.Point));
                            }
                            break;
                        }
                    case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
                        {
                            item.ControlPointNext = backPoint;
                            if (fProcessSmooth)
                            {
                                item.ControlPointPrev = GraphicUtil.GetLineIndent(item.Point, backPoint, GraphicUtil.LineLength(item.ControlPointPrev, item.Point));
                            }
                            break;
                        }
                }
                ReformatMeasure(false,false);

                this.Rebuild();
            }
        }

        public override void MoveControlPoint(ControlPoint pControlPoint, BBPointF pPoint)
        {
            if (pControlPoint.Group && pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
            {
                base.MoveControlPoint(pControlPoint, pPoint);
            }
            else if (pControlPoint is ControlPointHandleBar)
            {
                this.MoveControlPointHandleBar(pControlPoint as ControlPointHandleBar, pPoint, true);
            }
            else
            {
                ControlPointData pointData = this.ControlPointData;

                BBPointF backPoint = this.BackThroughTheAAMatrix(pPoint);

                // set as the anchor point
                pointData.AnchorPoint = pControlPoint;

                int index = pointData.ControlPoints.IndexOf(pControlPoint);
                if (index >= 0)
                {
                    if (m_oMeasure == null)
                    {
                        this.Edit();

                        Measure = Measure.MigrateMeasurement(this);

                        this.Rebuild();
                    }

                    if (pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
                    {
                        ControlPoint opposite = this.GetOppositeControlPoint(pControlPoint);

                        // A scale ball resizes to the box spanned by the opposite corner and the
                        // dragged point, both in unrotated coordinates.
                        BBRectangleF rect = PDFRectangle.GetRectangle(this.BackThroughTheAAMatrix(opposite.PointF), backPoint);

                        BBRectangleF groupBox = this.BackThroughAAMatrixBox;

                        float offsetX = rect.X - groupBox.X;
                        float offsetY = rect.Y - groupBox.Y;

                        float scaleX = 1;
                        // A zero-width or zero-height box keeps scale 1, so there is no division
                        // by zero.
                        if (!BBMath.IsZero(groupBox.Width))
                        {
                            scaleX = rect.Width / groupBox.Width;
                        }

                        float scaleY = 1;
                        if (!BBMath.IsZero(groupBox.Height))
                        {
                            scaleY = rect.Height / groupBox.Height;
                        }

                        this.MoveToBoundingBox(groupBox, offsetX, offsetY, scaleX, scaleY);
                    }
                    else if (pControlPoint.BallType == ControlPoint.TypeEnum.Normal)
                    {
                        PolyPointItem item = m_oPoints[index];

                        float offsetX = backPoint.X - item.Point.X;
                        float offsetY = backPoint.Y - item.Point.Y;

                        this.Edit();

                        item.Offset(offsetX, offsetY);

                        ReformatMeasure(false,false);

                        this.Rebuild();
                    }
                }
            }
        }

        #endregion Control Point Functions

        public float GetPerimeter()
        {
            return GraphicUtil.GetLength(m_oPoints, false);
        }

        public override float GetPerimeterScaled()
        {
            if (this.Measure == null)
            {
                return 0;
            }

            // {Code Analysis: Polygons can be calculted either using their flat or curve points.
            // We always use the flat points for calculations because different curve tolerance options parameters could
            // impact the result of the calculation, so best to be consistent.}
            List<BBPointF> points = GraphicUtil.FlattenCurve(m_oPoints, CurveToleranceQuality.Calculations, false);

            // A null flattening result measures as zero.
            if (points == null)
            {
                return 0;
            }

            BBPointF center = GraphicUtil.FindCenter(GraphicUtil.FindBoundingBoxPoints(points));
            BBPointF[] locations = points.ToArray();
            BBMatrix m = BBMatrix.Identity;
            m.RotateAt(Rotation, center);
            m.TransformPoints(locations);

            return GraphicUtil.GetLengthScaled(locations, false, this.Measure);
        }

        protected override void RebuildData()
        {
            m_oDict[KEY_SUBTYPE] = new PDFName("PolyLine", false);

            ValidateRichTextForRebuild();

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
                PDFTextString defaultStyle = new PDFTextString(m_sDefaultStyle);
                m_oDict[KEY_DS] = defaultStyle.Encode();
            }
            else
            {
                m_oDict.Remove(KEY_DS);
            }
            // Depth, caption and caption-extended keys are only written when set and are removed
            // otherwise; ParseData reads a missing key back as zero or false.
            if (!BBMath.IsZero(m_fDepth))
            {
                m_oDict[KEY_DEPTH] = new PDFNumberFloat(m_fDepth);
            }
            else
            {
                m_oDict.Remove(KEY_DEPTH);
            }

            if (m_oDepthUnit != null)
            {
                m_oDict[KEY_DEPTHUNIT] = m_oDepthUnit.Rebuild();
            }
            else
            {
                m_oDict.Remove(KEY_DEPTHUNIT);
            }

            if (m_bCaption)
            {
                m_oDict[KEY_CAP] = new PDFBool(m_bCaption);
            }
            else
            {
                m_oDict.Remove(KEY_CAP);
            }

            if (m_bCaptionEx)
            {
                m_oDict[KEY_CAP_EX] = new PDFBool(m_bCaptionEx);
            }
            else
            {
                m_oDict.Remove(KEY_CAP_EX);
            }

            RebuildShowSegmentValues();

            // AlignOnSegment is always written, because a missing key is read back as true in
            // ParseData and would not preserve false.
            m_oDict[KEY_ALIGN_ON_SEGMENT] = new PDFBool(m_bAlignOnSegment);
            m_oDict[KEY_MEASUREMENT_TYPES] = new PDFNumberInt((int)m_iMeasurementTypes);

            MeasurementHelpers.RebuildCaptionOffset(m_oCaptionOffset, m_oDict, KEY_CO);
            MeasurementHelpers.RebuildDictionarySegmentTextOffsets(m_oSegmentTextOffsets, m_oDict, KEY_SO);

            if (m_fCaptionRotation != CR_NOROTATION)
            {
                PDFNumber cr = new PDFNumberFloat(m_fCaptionRotation);
                m_oDict[KEY_CR] = cr;
            }
            else
            {
                m_oDict.Remove(KEY_CR);
            }

            // MeasurementTypes is written a second time, with the same value as the earlier write.
            m_oDict[KEY_MEASUREMENT_TYPES] = new PDFNumberInt((int)m_iMeasurementTypes);

            // Line end points
            if (m_eEndLine != LineEndEnum.None || m_eStartLine != LineEndEnum.None)
            {
                PDFArray lineEndings = new PDFArray();
                lineEndings.Add(new PDFName(LineEndEnumToStr(m_eStartLine), false));
                lineEndings.Add(new PDFName(LineEndEnumToStr(m_eEndLine), false));
                m_oDict[KEY_LINE_END] = lineEndings;
            }
            else
            {
                m_oDict.Remove(KEY_LINE_END);
            }

            // Line End Scaling factors
            if (!BBMath.IsZero(m_fStartLineScale) || !BBMath.IsZero(m_fEndLineScale))
            {
                PDFArray sizingFactors = new PDFArray();
                sizingFactors.Add(m_fStartLineScale);
                sizingFactors.Add(m_fEndLineScale);
                m_oDict[KEY_LINE_END_SCALE] = sizingFactors;
            }
            else
            {
                m_oDict.Remove(KEY_LINE_END_SCALE);
            }
            // Set Intent
            if (m_sIT != null)
            {
                m_oDict[KEY_IT] = new PDFName(m_sIT, false);
            }
            else
            {
                // A null intent string is saved as the dimension intent, so IT is always present
                // after a rebuild.
                m_oDict[KEY_IT] = new PDFName(KEY_POLYLINEDIMENSION, false);
            }

            // Any "MIT" entry is removed, so only the IT entry carries the intent in the saved
            // dictionary.
            m_oDict.Remove("MIT");


            // Set up transparency group
            bool fGroupAppearance = (this.m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal);
            FormObject xFormObject;
            FormObject xFormObjectEN;
            bool fCreateOpacityGroup;
            bool fCreateBlendModeGroup;
            this.GetGroupFormObjects(fGroupAppearance, out xFormObject, out xFormObjectEN, out fCreateOpacityGroup, out fCreateBlendModeGroup);

            PDFContentBuilder pcb = new PDFContentBuilder();

            // Opacity needs an extended graphics state with matching fill and stroke alpha,
            // referenced by name from the content stream.
            if (this.m_fOpacity != 1)
            {
                // We need to establish a new graphic state for our document with a grapics
                // state dictionary with a CA of our desired opacity.  Then set the
                // content stream graphics state to that value

                PDFExtendedGraphicsState xExtendedGraphicsState = Annotation.GetExtendedGraphicsState(xFormObject);
                xExtendedGraphicsState.AlphaFill = this.m_fOpacity;
                xExtendedGraphicsState.AlphaStroke = this.m_fOpacity;
                pcb.SetGraphicsState(EXTENDED_GRAPHICS_STATE_NAME);
            }

            pcb.SetStrokeRGB(this.Color);

            if (!IsColorTransparent(this.InteriorColor))
            {
                pcb.SetFillRGB(this.InteriorColor);
            }

            pcb.SetLineWidth(this.m_fBorderWidth);

            if (m_oPoints.Count > 1)
            {
                BBPointF startCP;
                if (m_oPoints[0].HasControlPointNext)
                {
                    startCP = m_oPoints[0].ControlPointNext;
                }
                else if (m_oPoints[1].HasControlPointPrev)
                {
                    startCP = m_oPoints[1].ControlPointPrev;
                }
                else
                {
                    startCP = m_oPoints[1].Point;
                }
                PolyPointItem polyStart = m_oPoints[0];
                PolyPointItem polyFirst = polyStart;
                BBPointF start = startCP;

                if (m_eBorderStyle == BorderStyleEnu.Dashed)
                {
                    pcb.SetDashPattern(m_fBorderPattern, 0);
                }

                // In the event of a custom line style with text and we don't want the segment alignment logic and previews in our first pass over the segment lines
                // pretend the controlpoints don't exist, meaning we will "stroke" the line in straight segments, not in beziers
                if (!ShowSegmentValues || m_oPoints.Find(item => item.HasControlPoints) != null)
                {
                    // Line Style handled in separate pass if custom otherwise we "stroke" the
                    // curves as we go along sections
                    if (m_oLineStyleData != null)
                    {
                        m_oLineStyleData.Render(this.m_oPage.Rotate, xFormObject, pcb,
                                             m_oPoints, false, this.Color,
                                             this.m_fBorderWidth, this.m_fOpacity, m_fOpacityFill);
                        // If we had custom line styles with text the line points have been processed and we no longer have an array of linepoints
                        // Assign 'last' to a placeholder point (to be used for other logic, we need a point)
                        if (m_oPoints.Count > 0)
                        {
                            // A custom line style consumes the points while rendering, so the last
                            // vertex stands in as the end point for the line-ending logic below.
                            polyStart = m_oPoints[m_oPoints.Count - 1];
                        }
                    }
                    else
                    {
                        pcb.MoveTo(polyStart.Point);

                        for (int i = 1; i < m_oPoints.Count; i++)
                        {
                            PolyPointItem polyCur = m_oPoints[i];

                            if (polyStart.HasControlPointNext && polyCur.HasControlPointPrev)
                            {
                                pcb.CurveTo(polyStart.ControlPointNext, polyCur.ControlPointPrev, polyCur.Point);
                            }
                            else if (!polyStart.HasControlPointNext && polyCur.HasControlPointPrev)
                            {
                                // With only one control point available, the missing control point
                                // is the segment's own end point, so the cubic still bends toward
                                // the control point that exists.
                                pcb.CurveTo(polyStart.Point, polyCur.ControlPointPrev, polyCur.Point);
                            }
                            else if (polyStart.HasControlPointNext && !polyCur.HasControlPointPrev)
                            {
                                pcb.CurveTo(polyStart.ControlPointNext, polyCur.Point, polyCur.Point);
                            }
                            else
                            {
                                pcb.LineTo(polyCur.Point);
                            }

                            polyStart = polyCur;
                        }
                    }
                }
                else if (m_oPoints.Count > 0)
                {
                    polyStart = m_oPoints[m_oPoints.Count - 1];
                }

                // Make the stroke operators to draw the lines
                pcb.Stroke();

                PCBRTRenderer captionRenderer = null;
                bool captionRenderedInRebuild = false;
                BBSizeF captionSize = BBSizeF.Empty;

                // Leader
                if (m_oRichText.Count > 0 && m_bCaption)
                {
                    // Use a big rect - we just want to know the size of the caption.
                    BBRectangleF bigRect = new BBRectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);
                    captionRenderer = new PCBRTRenderer(m_oRichText, bigRect, pcb, ARTRenderer.DisplayModeEnu.LeaderLine);
                    captionSize = captionRenderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
                }

                this.m_oTextSize = captionSize;

                // The caption is drawn only when the line has at least two points, because the
                // snapped midpoint needs a segment.
                if (captionRenderer != null && m_oPoints.Count >= 2)
                {
                    // UpdateTextPosition pushes the graphics state and applies the caption matrix,
                    // so the Pop after rendering must stay paired with it.
                    BBRectangleF textRect = this.UpdateTextPosition(captionSize, pcb);

                    this.m_oRichText.Render(captionRenderer, xFormObject, textRect, true);
                    captionRenderedInRebuild = true;
                    // This balances the Push inside UpdateTextPosition. Without it the caption
                    // transform would also apply to the segment text and line endings drawn
                    // afterwards.
                    pcb.Pop();
                }

                // After the stroke pass, polyStart is the last vertex. The end-arrow direction is
                // taken from its incoming control point, or else from the previous vertex (or that
                // vertex's outgoing control point). This path needs at least two points, which the
                // enclosing Count > 1 check guarantees.
                if (polyStart.HasControlPointPrev)
                {
                    startCP = polyStart.ControlPointPrev;
                }
                else
                {
                    PolyPointItem polyPrevItm = m_oPoints[m_oPoints.Count - 2];
                    if (polyPrevItm.HasControlPointNext)
                    {
                        startCP = polyPrevItm.ControlPointNext;
                    }
                    else
                    {
                        startCP = polyPrevItm.Point;
                    }
                }

                // The line-ending size is three times its scale factor, or three times the border
                // width when no scale is set. For example, a 1.5 pt border gives 4.5 pt endings.
                float startLineLength = m_fStartLineScale > 0 ? m_fStartLineScale * 3 : m_fBorderWidth * 3;
                float endLineLength = m_fEndLineScale > 0 ? m_fEndLineScale * 3 : m_fBorderWidth * 3;

                // Draw Custom Line Styles (if there were no ControlPoints)
                // We don't want to confuse the segment contents with control points,
                // except the segments need to be sufficiently separated to draw the segment length
                //
                if (m_bShowSegmentValues && this.Measure != null)
                {
                    CustomLineStyleDrawInfo cdi = new CustomLineStyleDrawInfo
                    {
                        LineStyleData = m_oLineStyleData,
                        FormObject = xFormObject,

                        PageRotation = this.m_oPage.Rotate,
                        IsClosed = m_oPoints.Count > 2 && m_oPoints[0].Point.Equals(m_oPoints[m_oPoints.Count - 1].Point),
                        Color = Color,
                        LineWidth = m_fBorderWidth,
                        Opacity = m_fOpacity,
                        FillOpacity = m_fOpacityFill
                    };

                    MeasurementHelpers.AddSegments(this.m_oPoints, pcb, xFormObject, 0, this.Measure, m_oRichText,
                                                   m_oSegmentTextOffsets, this, m_bAlignOnSegment,
                                                   LEADER_LENGTH_TEXT_GAPPER, m_oPoints.Count - 1, cdi, captionRenderedInRebuild);
                }

                if (this.m_eBorderStyle == BorderStyleEnu.Dashed)
                {
                    pcb.SetDashPattern(new float[] { }, 0);
                }

                // Draw the ending line endings
                Annotation.BuildEndPoint(pcb, polyFirst.Point, start, this.m_eStartLine, startLineLength, this.InteriorColor);
                Annotation.BuildEndPoint(pcb, polyStart.Point, startCP, this.m_eEndLine, endLineLength, this.InteriorColor);
            }

            BBRectangleF rect = pcb.GetBoundingBox(m_fBorderWidth);

            // The form matrix
            BBPointF pt = this.RebuildFormObject(xFormObject, xFormObjectEN, fCreateOpacityGroup, fCreateBlendModeGroup, pcb, rect, "N", this.m_eBlendMode, 1F, 1F);

            // Offset control points to match the form shape
            foreach (PolyPointItem item in m_oPoints)
            {
                item.Offset(pt.X, pt.Y);
            }

            // Base rebuild interior data and the appearance stream
            this.BaseRebuildData();
        }

        protected virtual void RebuildShowSegmentValues()
        {
            // Show individual segment lengths along a distance annotation
            if (m_bShowSegmentValues)
            {
                m_oDict[KEY_SHOW_SEGMENT_VALUES] = new PDFBool(m_bShowSegmentValues);
            }
            else
            {
                m_oDict.Remove(KEY_SHOW_SEGMENT_VALUES);
            }
        }
        #endregion

        #region IMeasurement Methods

        public override void UpdateMeasurementTypes(bool pCaptionEx)
        {
            // If measurement types are not defined
            if (this.m_oDict[KEY_MEASUREMENT_TYPES] == null)
            {
                this.m_iMeasurementTypes = 2u;
            }
            base.UpdateMeasurementTypes(pCaptionEx);
        }

        /// <summary>
        /// Initializes the placement x, y and the wrap rectangle.
        /// </summary>
        private BBRectangleF UpdateTextPosition(BBSizeF pTextSize, PDFContentBuilder pPcb)
        {
            float captionRotation;
            BBPointF lineMidpoint;
            if (!TryGetSnappedCaptionData(null, null, out captionRotation, out lineMidpoint))
            {
                return BBRectangleF.Empty;
            }

            float y = lineMidpoint.Y;

            // With segment values shown and no manual offset, the caption is moved half its height
            // off the line to clear the segment labels.
            if (m_bShowSegmentValues && m_oCaptionOffset == BBPoint.Empty)
            {
                y += pTextSize.Height / 2F; // Show segment label above line
            }

            BBRectangleF textBox = new BBRectangleF(lineMidpoint.X - pTextSize.Width / 2F, y, pTextSize.Width, pTextSize.Height);

            pPcb.Push();

            BBPointF center = GraphicUtil.FindCenter(textBox);

            BBMatrix matrix = BBMatrix.Identity;

            matrix.Translate(
                m_oCaptionOffset.X,
                m_oCaptionOffset.Y);

            if (this.CaptionRotationIsSnappedToLine &&
                !float.IsNaN(captionRotation))
            {
                matrix.RotateAt(captionRotation, lineMidpoint);
            }
            else
            {
                matrix.RotateAt(Rotation + m_oPage.Rotate, lineMidpoint);
            }

            // The adjustment keeps the text clear of the stroke width and any custom line style.
            BBPointF captionAdjustment = MeasurementHelpers.GetCaptionAdjustmentForLinewidth(m_oCaptionOffset, pTextSize, m_fBorderWidth, m_oLineStyleData);
            matrix.Translate(captionAdjustment.X, captionAdjustment.Y);

            if (m_fCaptionRotation != CR_NOROTATION)
            {
                matrix.RotateAt(-1 * m_fCaptionRotation, center);
            }

            BBPointF[] location = new BBPointF[] { center };
            matrix.TransformPoints(location);
            center = location[0];

            BBPointF[] locationPF = GraphicUtil.RectangleFToPointFArray(textBox);
            matrix.TransformPoints(locationPF);

            foreach (BBPointF extendBoxPoint in locationPF)
            {
                pPcb.ExtendBoundingBox(extendBoxPoint);
            }

            // The caller must Pop after rendering, because this matrix stays on the pushed state.
            pPcb.TransformMatrix(matrix);

            // The untransformed box is returned because the transform is already on the content
            // builder.
            return textBox;
        }

        private void UpdateCaptionOffset()
        {
            BBPointF captionOffset = new BBPointF();

            PDFArray capOffset = m_oDoc.GetXRefItem(m_oDict[KEY_CO]) as PDFArray;
            if (capOffset != null)
            {
                // A CO array is expected to hold two numbers, X then Y; a missing array gives a
                // zero offset.
                captionOffset.X = (capOffset[0] as PDFNumber).ValueFloat;
                captionOffset.Y = (capOffset[1] as PDFNumber).ValueFloat;
            }
            CaptionOffset = captionOffset;
        }

        #endregion

        #region Text Segment

        /// <summary>
        /// Removes an element from the SegmentTextOffsets array.
        /// </summary>
        /// <param name="pIndex">Index into the array to remove.</param>
        /// <param name="pDelete">Remove the item, otherwise set it to Empty.</param>
        public override void RemoveSegmentTextOffset(int pIndex, bool pDelete)
        {
            MeasurementHelpers.RemoveSegmentTextOffset(pIndex, pDelete, ref m_oSegmentTextOffsets);
        }

        /// <summary>
        /// Inserts a new, empty offset to SegmentTextOffsets at the specified segment index. This will push to the end any existing offsets at that index.
        /// </summary>
        /// <param name="pIndex">Index into the array to put the empty offset.</param>
        public override void InsertEmptySegmentTextOffset(int pIndex)
        {
            MeasurementHelpers.InsertEmptySegmentTextOffset(pIndex, ref m_oSegmentTextOffsets);
        }

        public override void UpdateMouseText(BBPointF pPdfPoint)
        {
            m_sMouseText = string.Empty;

            APDFTextCommand xCommand = null;
            int iCommandStart = -1;
            var lineStyleText = m_oLineStyleData == null ? null : m_oLineStyleData.LineStyleText;
            MeasurementHelpers.UpdateDragCommand(pPdfPoint, m_oRichText, m_oTextData, this, lineStyleText, ref xCommand, ref iCommandStart);

            // The drag copy is cloned once per drag and kept until the drag ends.
            if (m_oDragRichText == null)
            {
                m_oDragRichText = m_oRichText.Clone();
            }

            MeasurementHelpers.UpdateMouseText(m_oTextData, xCommand, m_oRichText, ref m_oDragRichText, ref m_sMouseText);
        }

        public void EndMove()
        {
            this.Moving = false;
            // Clearing the mouse text makes ToolTipText fall back to the base text.
            m_sMouseText = string.Empty;
        }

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

        public void UpdateTextOffset(BBPointF pTextOffset, bool pIsDraggingSegmentText, int pMouseSegmentIndex)
        {
            MeasurementHelpers.UpdateTextOffset(pTextOffset, pIsDraggingSegmentText, pMouseSegmentIndex,
                                                ref m_oSegmentTextOffsets, ref m_oCaptionOffset);
        }

        #endregion Text Segment

        protected virtual void AppendRiseDrop(StringBuilder pStringBuilder)
        {

        }

        #region Scribbling

        /// <summary>
        /// Gets the panel caption
        /// </summary>
        public override string PanelCaption
        {
            get
            {
                switch(MeasureIntent)
                {
                    case PolylineMeasureIntentEnum.MeasurePerimeter:
                        return Properties.Resources.StrPerimeterMeasurementProperties;
                    default:
                        return Properties.Resources.StrPolyLineSketchToScaleProperties;
                }
            }
        }

        /// <summary>
        /// Determines whether or not the annotation can split the polyline with the passed in anchor. 
        /// A polyline can  split when it has more than two points,
        /// control point being anchor is a vertex (not midpoint),
        /// if splitting the entire polyline the second point of the split must not split at the start or end point of the polyline)
        /// If not splitting the entire polyline the anchor must not be the start or end point. This could be simplified to just not being the
        /// first or second point. But then code would be hard to read later and maybe come up with a similar confusion.
        /// </summary>
        /// <param name="pControlPoint">anchor controlpoint</param>
        /// <param name="pSplitAll">whether to split the entire polyline not just a segment</param>
        /// <returns></returns>
        public override bool CanSplitPoly(ControlPoint pControlPoint, bool pSplitAll)
        {
            // Make sure only vertices can be used to start a split
            // If there is ever a use case where midpoints are allowed,
            // check the midpoint ball type instead.
            if (this.Points.Count < 3 || pControlPoint.BallType != ControlPoint.TypeEnum.Normal)
            {
                // Fails - Only > 2 pointed polylines can be splitted
                return false;
            }

            int index = this.ControlPointData.ControlPoints.IndexOf(pControlPoint);

            // In segment mode the next control point must not coincide with the first, which rules
            // out the closing segment. This reads index + 1 only when the anchor is not the last
            // control point.
            if (!pSplitAll && index < this.ControlPointData.ControlPoints.Count - 1 &&
                this.ControlPointData.ControlPoints[index + 1].PointF ==
                this.ControlPointData.ControlPoints[0].PointF)
            {
                // Fails: no such thing as splitting polyline clicking on the last segment of the polyline and splitting the entire polyline)
                return false;
            }

            if (!pSplitAll)
            {
                // Splitting a segment cannot start at either end vertex.
                if (index == 0 || index >= m_oPoints.Count - 1)
                {
                    // Fails: when not spitting the entire polyline the first point can't be the one the split starts at
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// determines whether or not the annotation can be resumed at this control point
        /// points does not form a closed poly
        /// control point is a vertex
        /// control point is the first index or the last index of points
        /// </summary>
        /// <param name="pControlPoint"></param>
        /// <returns></returns>
        public override bool CanResumePoly(ControlPoint pControlPoint)
        {
            // A closed line, with first and last vertex equal, cannot be resumed; only its end
            // vertices can extend an open line.
            if (pControlPoint.BallType != ControlPoint.TypeEnum.Normal || m_oPoints[0].Point == m_oPoints[m_oPoints.Count - 1].Point)
            {
                return false;
            }

            int index = this.ControlPointData.ControlPoints.IndexOf(pControlPoint);
            if (index == 0 || index == m_oPoints.Count - 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the index for the point 
        /// </summary>
        /// <param name="pPoint"></param>
        /// <returns>will return -1 if the point wasn't found</returns>
        public int PointIndex(BBPointF pPoint)
        {
            return m_oPointsAAFlat.IndexOf(pPoint);
        }
        #endregion
    }
}
