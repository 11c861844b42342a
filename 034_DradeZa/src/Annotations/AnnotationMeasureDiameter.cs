/*
 * Implements a diameter measurement annotation: a circle or ellipse with a diameter line, an
 * optional center mark and an optional caption that holds the measured values. ParseData reads the
 * diameter keys from the PDF dictionary into fields, and RebuildData writes them back before
 * drawing the normal appearance through the static InitializeMainForm. ReformatMeasure builds the
 * caption Contents from the scaled diameter, perimeter, area, volume, depth, wall area, width and
 * height, and records the result in m_sLastContents. When Contents later differs from that record,
 * RebuildData reads the typed length and resizes the rectangle to match. Move and control-point
 * edits each call Edit, migrate a missing measure, call ReformatMeasure and then Rebuild, in that
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.RichText;
using Mirilix.Core.Localization;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Measurement;
using DradeZa.Dependencies;

namespace DradeZa.Annotations
{
    /// <summary>
    /// Adds caption, extended caption, center point and default-style state on top of the circle
    /// base; m_rRectangle holds the ellipse bounds from which every measurement and the drawing are
    /// derived.
    /// </summary>
    public class AnnotationMeasureDiameter : AnnotationCircle
    {
        /// <summary>
        /// Name of the .NET class associated with this annotation.
        /// Used when writing scripts.
        /// </summary>
        public new const string NAME = "DradeZa.Annotations.AnnotationMeasureDiameter";

        /// <summary>
        /// Localized subject that SetSubject writes; MEASUREMENT_DIAMETER_MIGRATION is the fixed
        /// subject that makes the move methods and RebuildData call MigrateMeasurement when no
        /// measure is attached.
        /// </summary>
        public static readonly string MEASUREMENT_DIAMETER = Properties.Resources.MsgSubjectDiameterMeasurement;


        public const string MEASUREMENT_DIAMETER_MIGRATION = "Diameter Measurement";
        /// <summary>
        /// Used both as the intent assigned by the new-annotation constructor and as the name
        /// RebuildData writes under KEY_IT.
        /// </summary>
        public const string KEY_CIRCLEDIMENSION = "CircleDimension";
        /// <summary>
        /// Each of these keys is read in ParseData and is written or removed again in RebuildData.
        /// </summary>
        private const string KEY_SHOW_CENTERPOINT = "CenterPoint";
        private const string KEY_CAP = "Cap";
        private const string KEY_CAP_EX = "CapEx";
        private const string KEY_DS = "DS";

        /// <summary>
        /// Style used when the dictionary has no DS entry; RebuildData replaces it with a style
        /// built from the rich text.
        /// </summary>
        private const string DEFAULT_STYLE = "font: Helvetica,sans-serif 12.0pt; text-align:center; color:#ff0000";
        private string m_sDefaultStyle;
        /// <summary>
        /// When set, the caption is drawn, the diameter line joins the hit tester and ParseData
        /// parses the appearance text for hit testing.
        /// </summary>
        private bool m_bCaption;
        /// <summary>
        /// When set, every measurement line is added to Contents and ExpectedNumberOfContentsLines
        /// reports 3.
        /// </summary>
        private bool m_bCaptionEx;
        private bool m_bShowCenterPoint;
        /// <summary>
        /// Text commands parsed from the normal appearance stream, only when Caption is on;
        /// CreateHitTester turns them into m_oTextRegion.
        /// </summary>
        private PDFTextData m_oTextData;
        /// <summary>
        /// Disposed and recreated on each CreateHitTester call that has text data.
        /// </summary>
        private IHitTester m_oTextRegion;

        public override AnnotationTypeEnu TYPE => AnnotationTypeEnu.MeasureDiameter;

        #region Constructors
        /// <summary>
        /// Loads from an existing dictionary; the fields stay unset until ParseData runs.
        /// </summary>
        internal AnnotationMeasureDiameter(Page pParent, PDFDictionary pDict) :
            base(pParent, pDict) { }

        /// <summary>
        /// A new annotation starts with a border width of 1 and the circle-dimension intent.
        /// </summary>
        internal AnnotationMeasureDiameter(Page pParent) :
            base(pParent)
        {
            m_fBorderWidth = 1.0f;
            m_sIT = KEY_CIRCLEDIMENSION;
        }
        #endregion Constructors

        #region GetData
        /// <summary>
        /// Handles the diameter-specific keys before handing the dictionary to the base
        /// implementation.
        /// </summary>
        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            GetDataItem(pDict, KEY_DS);
            GetDataItem(pDict, KEY_CAP);
            GetDataItem(pDict, KEY_CAP_EX);
            GetDataItem(pDict, KEY_SHOW_CENTERPOINT);
            GetDataItem(pDict, KEY_MEASUREMENT_TYPES);
            GetDataItem(pDict, KEY_IT);
            GetDataItem(pDict, KEY_DEPTH);

            return base.GetData(pDict, pGetDataFlgs);
        }

        /// <summary>
        /// After the base applies the data, m_sLastContents is matched to Contents, so RebuildData
        /// does not treat the applied text as a user edit and remeasure it.
        /// </summary>
        internal override void SetData(PDFDictionary pDict)
        {
            SetDataItem(pDict, KEY_DS);
            SetDataItem(pDict, KEY_CAP);
            SetDataItem(pDict, KEY_CAP_EX);
            SetDataItem(pDict, KEY_SHOW_CENTERPOINT);
            SetDataItem(pDict, KEY_MEASUREMENT_TYPES);
            SetDataItem(pDict, KEY_IT);
            SetDataItem(pDict, KEY_DEPTH);
            base.SetData(pDict);
            m_sLastContents = Contents;
        }
        #endregion GetData

        public override bool FDFIncludeAPData
        {
            //Diameter annotations need their APs stored or they will be invalid.
            get { return true; }
        }

        public bool Caption
        {
            get { return m_bCaption; }
            set
            {
                m_bCaption = value;
            }
        }

        /// <summary>
        /// Unlike Caption and ShowCenterPoint, this setter regenerates Contents immediately,
        /// because the line count and the included measurements depend on it.
        /// </summary>
        public bool CaptionEx
        {
            get { return m_bCaptionEx; }
            set
            {
                m_bCaptionEx = value;
                ReformatMeasure();
            }
        }

        public bool ShowCenterPoint
        {
            get { return m_bShowCenterPoint; }
            set
            {
                m_bShowCenterPoint = value;
            }
        }
        
        /// <summary>
        /// Contents as last generated or loaded; RebuildData compares it with m_sContents to detect
        /// text typed by the user.
        /// </summary>
        private string m_sLastContents = "";

        public override bool SupportCaptionRotation
        {
            get { return true; }
        }

        public override bool SupportsDepth
        {
            get { return true; }
        }



        /// <summary>
        /// Caption center in unrotated coordinates, copied from InitializeMainForm by RebuildData;
        /// Empty until the first rebuild or the first lazy calculation below.
        /// </summary>
        private BBPointF m_oCaptionCenterPoint = BBPointF.Empty;
        public override BBPointF CaptionRotationPoint
        {
            get
            {
                // Without a cached value, the caption size is measured with a renderer over an
                // effectively unbounded rectangle, so only explicit line returns break lines. The
                // caption is centered horizontally with its Y at the shape center, e.g. center
                // (100,50) and size 40x12 give the rectangle (80,50,40,12) and the point (100,56).
                if (m_oCaptionCenterPoint.IsEmpty && m_oRichText.Count > 0)
                {
                    PDFContentBuilder pTempContentBuilder = new PDFContentBuilder();
                    BBRectangleF rectFake = new BBRectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);
                    PCBRTRenderer tempRenderer = new PCBRTRenderer(m_oRichText, rectFake, pTempContentBuilder, ARTRenderer.DisplayModeEnu.LeaderLine);
                    BBSizeF captionSize = tempRenderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
                    BBPointF center = GraphicUtil.FindCenter(m_rRectangle);
                    BBRectangleF captionRect = new BBRectangleF(
                        center.X - captionSize.Width / 2,
                        center.Y,
                        captionSize.Width,
                        captionSize.Height
                    );
                    m_oCaptionCenterPoint = GraphicUtil.FindCenter(captionRect);
                }
                var retVal = m_oCaptionCenterPoint;

                // For a rotated annotation, the point is turned by -Rotation about the center of
                // Rect so that it follows the rotated shape; the cached value itself stays
                // unrotated.
                if (Rotation != 0.0f)
                {
                    var transform = BBMatrix.Identity;
                    transform.RotateAt(-Rotation, GraphicUtil.FindCenter(Rect));
                    BBPointF[] pts = { retVal };
                    transform.TransformPoints(pts);
                    retVal = pts[0];
                }
                return retVal;
            }
        }

        public override void MoveTo(BBPointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
        {
            Edit();

            if (m_sSubject == MEASUREMENT_DIAMETER_MIGRATION && m_oMeasure == null)
            {
                Measure = DradeZa.Measurement.Measure.MigrateMeasurement(this);
            }

            // The offset is taken from the origin of m_rRectBox, not of m_rRectangle, e.g. box
            // origin (10,20) and target (15,30) give a delta of (-5,-10), and the rectangle moves
            // by +5,+10.
            float deltaX = m_rRectBox.X - pPoint.X;
            float deltaY = m_rRectBox.Y - pPoint.Y;

            // The group center moves by the same offset only for a grouped parent when the caller
            // asks for it.
            if (pMoveGroupCenter & IsGroupedParent)
            {
                m_pGroupCenter = new BBPointF(m_pGroupCenter.X - deltaX, m_pGroupCenter.Y - deltaY);
            }

            m_rRectangle = new BBRectangleF(m_rRectangle.X - deltaX, m_rRectangle.Y - deltaY,
                                            m_rRectangle.Width, m_rRectangle.Height);

            // The measure must exist before this call, because ReformatMeasure only rebuilds
            // Contents when m_oMeasure is set.
            ReformatMeasure();
            Rebuild();
        }

        public override void MoveToBoundingBox(BBRectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY, bool pScaleProperties = false)
        {
            Edit();

            // Each corner is mapped relative to the group box origin, scaled and then offset, e.g.
            // group X 0, rectangle X 10, width 20, scale 2 and offset 5 give left 25 and right 65.
            BBPointF pBottomLeftPt = new BBPointF(
                    (m_rRectangle.X - pGroupBox.X) * pScaleX + pOffsetX + pGroupBox.X,
                    (m_rRectangle.Y - pGroupBox.Y) * pScaleY + pOffsetY + pGroupBox.Y);

            BBPointF pTopRightPt = new BBPointF(
                    (m_rRectangle.X + m_rRectangle.Width - pGroupBox.X) * pScaleX + pOffsetX + pGroupBox.X,
                    (m_rRectangle.Y + m_rRectangle.Height - pGroupBox.Y) * pScaleY + pOffsetY + pGroupBox.Y);

            m_rRectangle = PDFRectangle.GetRectangle(pBottomLeftPt, pTopRightPt);

            if (m_sSubject == MEASUREMENT_DIAMETER_MIGRATION && m_oMeasure == null)
            {
                Measure = DradeZa.Measurement.Measure.MigrateMeasurement(this);
            }

            // Properties such as the border width are scaled by the smaller of the two factors, so
            // a non-uniform scale does not inflate them.
            if (pScaleProperties)
            {
                ApplyScaleFactor(Math.Min(pScaleX, pScaleY));
            }

            ReformatMeasure();
            Rebuild();
        }

        public override void MoveControlPoint(ControlPoint pControlPoint, BBPointF pPoint)
        {
            // Group scale handles go entirely to the base, with no migration or reformatting here.
            if (pControlPoint.Group && pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
            {
                base.MoveControlPoint(pControlPoint, pPoint);
                return;
            }

            Edit();

            m_rRectangle = CalculateNewRectangle(pControlPoint, pPoint);

            if (m_sSubject == MEASUREMENT_DIAMETER_MIGRATION && m_oMeasure == null)
            {
                Measure = DradeZa.Measurement.Measure.MigrateMeasurement(this);
            }

            ReformatMeasure();
            Rebuild();
        }


        public override void CreateHitTester(float pScale)
        {
            base.CreateHitTester(pScale);

            // A zero or negative scale keeps only the base hit area.
            if (pScale > 0.0f)
            {
                if (m_bCaption && m_fBorderWidth > 0.0f)
                {
                    BBPointF ptStart, ptEnd;
                    // The hit line matches the drawn diameter line: horizontal through the
                    // vertical middle by default, vertical through the horizontal middle for
                    // rotations of 90 and 270. Both ends pass through the appearance matrix.
                    switch (m_oPage.Rotate % 360)
                    {
                        default:
                            ptStart = ThroughTheAAMatrix(new BBPointF(m_rRectangle.X, m_rRectangle.Y + m_rRectangle.Height / 2));
                            ptEnd = ThroughTheAAMatrix(new BBPointF(m_rRectangle.X + m_rRectangle.Width, m_rRectangle.Y + m_rRectangle.Height / 2));
                            break;
                        case 90:
                        case 270:
                            ptStart = ThroughTheAAMatrix(new BBPointF(m_rRectangle.X + m_rRectangle.Width / 2, m_rRectangle.Y));
                            ptEnd = ThroughTheAAMatrix(new BBPointF(m_rRectangle.X + m_rRectangle.Width / 2, m_rRectangle.Y + m_rRectangle.Height));
                            break;
                    }
                    m_oHitTester.UnionLine(ptStart, ptEnd, m_fBorderWidth, pScale);
                }
                // The text region is the union of every parsed text command, moved into page space
                // by AAMatrix when one exists, then added to the shape's hit area.
                if (m_oTextData != null)
                {
                    m_oTextRegion?.Dispose();
                    m_oTextRegion = WinHitTestFactory.CreateEmpty();
                    for (DradeZa.Fonts.TextData.TextCommand.APDFTextCommand pTextCommand = m_oTextData.FirstCommand; pTextCommand != null; pTextCommand = pTextCommand.Next)
                    {
                        m_oTextRegion.UnionTextCommand(pTextCommand);
                    }

                    BBMatrix matrix = AAMatrix;
                    if (matrix != null)
                    {
                        m_oTextRegion.Transform(matrix);
                    }
                    if (m_oHitTester != null)
                    {
                        m_oHitTester.Union(m_oTextRegion);
                    }
                }
            }
        }



        public override void SetSubject()
        {
            // Updates both the field and the encoded Subj entry, so the dictionary matches at once
            // without a rebuild.
            m_sSubject = MEASUREMENT_DIAMETER;
            m_oDict[KEY_SUBJ] = (new PDFTextString(m_sSubject)).Encode();
        }

        public override bool IsMeasure
        {
            get { return true; }
        }


        /// <summary>
        /// Gets the area of this ellipse in scaled units.
        /// </summary>
        public override float GetAreaScaled()
        {
            return MeasurementHelpers.GetEllipseAreaScaled(m_rRectangle, Rotation, Measure);
        }

        /// <summary>
        /// Gets the perimeter (circumference) of this ellipse in scaled units.
        /// </summary>
        public override float GetPerimeterScaled()
        {
            // Without a measure there is no scale to apply, so the result is 0.
            if (m_oMeasure == null)
            {
                return 0;
            }

            var centerLeft = DradeZa.Util.GraphicUtil.MidPoint(new BBPointF(m_rRectangle.Left, m_rRectangle.Top), new BBPointF(m_rRectangle.Left, m_rRectangle.Bottom));
            var centerRight = DradeZa.Util.GraphicUtil.MidPoint(new BBPointF(m_rRectangle.Right, m_rRectangle.Top), new BBPointF(m_rRectangle.Right, m_rRectangle.Bottom));
            var center = DradeZa.Util.GraphicUtil.MidPoint(centerLeft, centerRight);
            var centerTop = DradeZa.Util.GraphicUtil.MidPoint(new BBPointF(m_rRectangle.Left, m_rRectangle.Top), new BBPointF(m_rRectangle.Right, m_rRectangle.Top));
            var centerBottom = DradeZa.Util.GraphicUtil.MidPoint(new BBPointF(m_rRectangle.Right, m_rRectangle.Top), new BBPointF(m_rRectangle.Right, m_rRectangle.Bottom));
            var outliners = new[] { centerTop, centerBottom };
            var transform = BBMatrix.Identity;
            transform.RotateAt(this.Rotation, center);
            transform.TransformPoints(outliners);
            // The radii are measured to the rotated edge midpoints; the perimeter uses the
            // root-mean-square of the two radii, e.g. radii 3 and 4 give 2π·√12.5 ≈ 22.2.
            var r1 = DradeZa.Util.GraphicUtil.LineLengthScaled(center, outliners[0], m_oMeasure);
            var r2 = DradeZa.Util.GraphicUtil.LineLengthScaled(center, outliners[1], m_oMeasure);
            return (float)(2 * Math.PI * Math.Sqrt((r1 * r1 + r2 * r2) / 2));
        }

        public float GetArea()
        {
            
                // Unscaled ellipse area π·w·h/4, e.g. a 10 by 20 rectangle gives about 157.08.
                return (float)(Math.PI * ((m_rRectangle.Width * m_rRectangle.Height) / 4));
     
        }

        public float GetPerimeter()
        {
            // Unscaled counterpart of the RMS-radius formula used by GetPerimeterScaled, e.g. a 10
            // by 10 square gives radii 5 and about 31.42.
            float circlerWidth = m_rRectangle.Width / 2;
            float circleHeight = m_rRectangle.Height / 2;
            return (float)(2 * Math.PI * Math.Sqrt((circlerWidth * circlerWidth + circleHeight * circleHeight) / 2));

        }


        /// <summary>
        /// Normally Label, Markup, Questions or Shortcut formats use 1 line, but depending on the MeasurementTypes it can be up to three.
        /// </summary>
        protected override int ExpectedNumberOfContentsLines
        {
            get
            {
                // Extended captions use three lines whatever the measurement types; otherwise the
                // count from the base helper is used, with 1 as the floor when it returns 0 or
                // less.
                if (m_bCaptionEx)
                {
                    return 3;
                }

                int expectedLines = ExpectedNumberOfMeasurementContentsLines(m_bCaptionEx);
                if (expectedLines > 0)
                {
                    return expectedLines;
                }
                return 1;
            }
        }

        /// <summary>
        /// Will return the embedded measure in this annotation
        /// </summary>
        public override DradeZa.Measurement.Measure GetAnnotationMeasure()
        {
            // The lookup point is the rectangle's location corner, not its center.
            return m_oPage.FindEmbeddedMeasure(m_rRectangle.Location);
        }

        /// <summary>
        /// Will return the view port at this annotation
        /// </summary>
        public override DradeZa.Measurement.ViewPort GetAnnotationViewPort()
        {
            return Page.ViewPortAtPoint(m_rRectangle.Location);
        }

        public override void ReformatMeasure(bool forceUpdate = false, bool forceGetViewportMeasureInReadOnlyDocument = false)
        {
            // The viewport measure is refreshed only in editable documents, unless the caller
            // forces it for a read-only one.
            if (Document.DocSecurityFlags.CanEdit || forceGetViewportMeasureInReadOnlyDocument)
            {
                UpdateViewportMeasure(m_rRectangle.Location, forceUpdate);
            }

            // Nothing changes without a measure or with an empty rectangle, so Contents and
            // m_sLastContents keep their old values.
            if (m_oMeasure != null && !m_rRectangle.IsEmpty)
            {
                float convertedDepth;
                // Depth is converted into the measure's target unit when a depth unit chain
                // exists, e.g. depth 2 with target conversion 12 and depth-unit conversion 1 gives
                // 24.
                if (m_oDepthUnit != null)
                {
                    convertedDepth = m_fDepth * (m_oMeasure.TargetUnitConversion / m_oDepthUnit[0].Conversion);
                }
                else
                {
                    convertedDepth = m_fDepth;
                }

                var contents = new StringBuilder();

                AppendLabel(contents);

                // The diameter prefix is added only for a multi-line caption that includes the
                // diameter. It is skipped when the types are exactly Diameter, and when they are
                // Diameter plus Label with an empty label, where the bare value is shown.
                if (ExpectedNumberOfContentsLines > 1)
                {
                    if (m_bCaptionEx || (MeasurementTypes & (uint)MeasurementTypeEnu.Diameter) != 0)
                    {
                        if (MeasurementTypes != (uint)MeasurementTypeEnu.Diameter)
                        {
                            if (MeasurementTypes != (uint)(MeasurementTypeEnu.Diameter | MeasurementTypeEnu.Label) || !string.IsNullOrEmpty(Label))
                            {
                                if (contents.Length != 0)
                                {
                                    contents.Append('\r');
                                }
                                contents.Append(CoreLoc.Regional.StrDiameterFirstLetter + " = ");
                            }
                        }
                    }
                }

                if (MeasurementTypes != 0)
                {
                    if (m_bCaptionEx || (MeasurementTypes & (uint)MeasurementTypeEnu.Diameter) != 0)
                    {
                        // A line break is inserted only when the prefix was not already written,
                        // so the value stays on the same line as its prefix.
                        if (contents.Length != 0 && !contents.ToString().Contains(CoreLoc.Regional.StrDiameterFirstLetter + " = "))
                        {
                            contents.Append('\r');
                        }
                        contents.Append(m_oMeasure.FormatDistanceScaled(GetDiameterScaled()));
                    }
                }

                // The perimeter and area are kept, so the volume and wall-area lines reuse them; a
                // zero value counts as not yet computed and is recomputed.
                float fPerimeter = 0.0f;
                if (m_bCaptionEx || (MeasurementTypes & (uint)MeasurementTypeEnu.Perimeter) != 0)
                {
                    fPerimeter = GetPerimeterScaled();
                    AppendMeasurement(contents, CoreLoc.Regional.StrCircumferenceFirstLetter, m_oMeasure.FormatDistanceScaled(fPerimeter));
                }

                float fArea = 0.0f;
                if (m_bCaptionEx || (MeasurementTypes & (uint)MeasurementTypeEnu.Area) != 0)
                {
                    fArea = GetAreaScaled();
                    AppendMeasurement(contents, CoreLoc.Regional.StrAreaFirstLetter, m_oMeasure.FormatAreaScaled(fArea));
                }

                if (m_bCaptionEx || (MeasurementTypes & (uint)MeasurementTypeEnu.Volume) != 0)
                {
                    if(fArea == 0.0f)
                    {
                        fArea = GetAreaScaled();
                    }

                    AppendMeasurement(contents, CoreLoc.Regional.StrVolumeFirstLetter, m_oMeasure.FormatVolumeScaled(fArea, convertedDepth));
                }
                // Depth and wall area appear only for a non-zero converted depth; wall area is the
                // perimeter times the depth.
                if (!BBMath.IsZero(convertedDepth))
                {
                    if (m_bCaptionEx || (MeasurementTypes & (uint)MeasurementTypeEnu.Length) != 0)
                    {
                        AppendMeasurement(contents, CoreLoc.Regional.StrDepthFirstLetter, FormattedDepth);
                    }
                }
                if (!BBMath.IsZero(convertedDepth))
                {
                    if (m_bCaptionEx || (MeasurementTypes & (uint)MeasurementTypeEnu.Wall_Area) != 0)
                    {
                        if (fPerimeter == 0.0f)
                        {
                            fPerimeter = GetPerimeterScaled();
                        }

                        AppendMeasurement(contents, CoreLoc.Regional.StrWallAreaFirstLetters, m_oMeasure.FormatAreaScaled(fPerimeter, convertedDepth));

                    }
                }
                // Width and height lines also need a positive dimension, and their values come
                // from GetWidthOrHeightScaled.
                if(m_rRectangle.Width>0.0f)
                {
                    if (m_bCaptionEx || (MeasurementTypes & (uint)MeasurementTypeEnu.Width) != 0)
                    {
                        AppendMeasurement(contents, CoreLoc.Regional.StrWidthFirstLetter, m_oMeasure.FormatDistanceScaled(GetWidthOrHeightScaled(true)));
                    }
                }
                if (m_rRectangle.Height > 0.0f)
                {
                    if (m_bCaptionEx || (MeasurementTypes & (uint)MeasurementTypeEnu.Height) != 0)
                    {
                        AppendMeasurement(contents, CoreLoc.Regional.StrWidthFirstLetter, m_oMeasure.FormatDistanceScaled(GetWidthOrHeightScaled(false)));
                    }
                }


                Contents = contents.ToString();
                // Keeping the record in step means the next RebuildData sees no user edit.
                m_sLastContents = Contents;
            }
        }

        public override AnnotationPropertyEnu SupportedProperties
        {
            get
            {
                // Adds the caption and font properties. LineStyleCustom is removed with XOR only
                // after checking that it is set, so the XOR clears the flag and never adds it.
                AnnotationPropertyEnu enuRetVal = base.SupportedProperties;
                enuRetVal |= AnnotationPropertyEnu.ColorFont;
                enuRetVal |= AnnotationPropertyEnu.Font;
                enuRetVal |= AnnotationPropertyEnu.FontSize;
                enuRetVal |= AnnotationPropertyEnu.Label;
                enuRetVal |= AnnotationPropertyEnu.ShowCaption;
                enuRetVal |= AnnotationPropertyEnu.ShowAllMeasurements;
                if ((enuRetVal & AnnotationPropertyEnu.LineStyleCustom) == AnnotationPropertyEnu.LineStyleCustom)
                {
                    enuRetVal ^= AnnotationPropertyEnu.LineStyleCustom;
                }

                return enuRetVal;
            }
        }
        public override bool CanEditContents
        {
            get
            {
                return true;
            }
        }



        /// <summary>
        /// Caption rich text embeds its fonts, is always center-justified and takes its default
        /// style from m_sDefaultStyle.
        /// </summary>
        protected override bool RichTextEmbedFonts => true;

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

        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            // Each entry is read through GetXRefItem and cast. A missing entry or one of the wrong
            // type falls back to a default: 0 depth, no depth unit, false flags, CR_NOROTATION.
            PDFNumber pNumDepth = m_oDoc.GetXRefItem(m_oDict[KEY_DEPTH]) as PDFNumber;
            if (pNumDepth != null)
            {
                m_fDepth = pNumDepth.ValueFloat;
            }
            else
            {
                m_fDepth = 0.0f;
            }

            PDFArray pDepthUnitArray = m_oDoc.GetXRefItem(m_oDict[KEY_DEPTHUNIT]) as PDFArray;
            if (pDepthUnitArray != null)
            {
                m_oDepthUnit = new NumberFormatChain(m_oDoc, pDepthUnitArray);
            }
            else
            {
                m_oDepthUnit = null;
            }

            // DS is read directly from the dictionary, not through GetXRefItem, and DEFAULT_STYLE
            // is used when it is absent.
            PDFObject pDsObj = m_oDict[KEY_DS];
            if (pDsObj != null)
            {
                m_sDefaultStyle = (new PDFTextString(pDsObj as PDFString)).Value;
            }
            else
            {
                m_sDefaultStyle = DEFAULT_STYLE;
            }

            PDFBool pBool = (m_oDoc.GetXRefItem(m_oDict[KEY_CAP])) as PDFBool;
            if (pBool != null)
            {
                m_bCaption = pBool.Value;
            }
            else
            {
                m_bCaption = false;
            }

            PDFBool pBool2 = (m_oDoc.GetXRefItem(m_oDict[KEY_CAP_EX])) as PDFBool;
            if (pBool2 != null)
            {
                m_bCaptionEx = pBool2.Value;
            }
            else
            {
                m_bCaptionEx = false;
            }

            PDFNumber captionRotation = (m_oDoc.GetXRefItem(m_oDict[KEY_CR])) as PDFNumber;
            if (captionRotation != null)
            {
                m_fCaptionRotation = captionRotation.ValueFloat;
            }
            else
            {
                m_fCaptionRotation = CR_NOROTATION;
            }

            PDFBool pCenterPointBool = (m_oDoc.GetXRefItem(m_oDict[KEY_SHOW_CENTERPOINT])) as PDFBool;
            if (pCenterPointBool != null)
            {
                m_bShowCenterPoint = pCenterPointBool.Value;
            }
            else
            {
                m_bShowCenterPoint = false;
            }

            // Measurement types are settled before the base parse, and m_sLastContents is matched
            // to the parsed Contents after it, so loading never triggers a remeasure.
            UpdateMeasurementTypes(CaptionEx);
            base.BaseParseData(pBuildStreams, pApplyUserUnitScale);

            m_sLastContents = Contents;

            // Text data comes from the normal appearance only when Caption is on; otherwise it is
            // cleared, so CreateHitTester adds no text region.
            AppearanceStream pApShape = AppearanceStreamManager.Normal;
            if (m_bCaption && pApShape != null)
            {
                m_oTextData = new PDFTextData((Page)null, PDFTextData.TextDataModeEnum.Generic);
                m_oTextData.Parse(pApShape.BaseStream);
                m_oTextData.Finish();
            }
            else
            {
                m_oTextData = null;
            }
            // Rebuilt last because it depends on m_oTextData and m_bCaption set above.
            CreateHitTester(m_fCachedHitTesterScale);
        }

        #region Rebuild

        /// <summary>
        /// Builds the main form's content stream from the options alone, sets the form's bounding
        /// box and content builder, and returns the caption center.
        /// </summary>
        internal static ComputedMeasureDiameterValues InitializeMainForm(GroupFormObject gfo, MeasureDiameterAppearanceOptions options)
        {
            ComputedMeasureDiameterValues values = new ComputedMeasureDiameterValues();
            FormObject form = gfo.Main;
            PDFContentBuilder cb = new PDFContentBuilder();

            // Partial opacity needs an extended graphics state; at full opacity any leftover state
            // resource is removed from the form.
            if (options.Opacity != 1.0f || options.OpacityFill != 1.0f)
            {
                PDFExtendedGraphicsState gs = GetExtendedGraphicsState(form);
                gs.AlphaFill = options.OpacityFill;
                gs.AlphaStroke = options.Opacity;
                cb.SetGraphicsState(EXTENDED_GRAPHICS_STATE_NAME);
            }
            else if (form.GetResource(RES_KEY_EXTGSTATE, EXTENDED_GRAPHICS_STATE_NAME) is PDFDictionary)
            {
                form.SetResourcePtr(RES_KEY_EXTGSTATE, EXTENDED_GRAPHICS_STATE_NAME, null);
            }

            cb.SetStrokeRGB(options.Color);
            cb.SetLineWidth(options.BorderWidth);
            if (options.BorderStyle == BorderStyleEnu.Dashed)
            {
                cb.SetDashPattern(options.BorderPatternUnscaled, 0.0f);
            }

            // A hatch pattern takes precedence over the interior color, and a transparent interior
            // color means no fill.
            bool hasInteriorColor = false;
            if (options.HasHatchPattern)
            {
                cb.SetFillColorSpace(PDFContentBuilder.ColorSpaceEnu.Pattern);
                cb.SetFillColor(options.HatchPatternResourceKey);
                hasInteriorColor = true;
            }
            else if (!IsColorTransparent(options.InteriorColor))
            {
                cb.SetFillRGB(options.InteriorColor);
                hasInteriorColor = true;
            }

            // Only the exact values 0, 90, 180 and 270 add the diameter line; any other value,
            // such as 360, adds none.
            if (options.PageRotation == 0 || options.PageRotation == 180)
            {
                cb.MoveTo(options.Rectangle.X, options.Rectangle.Y + (options.Rectangle.Height / 2));
                cb.LineTo(options.Rectangle.X + options.Rectangle.Width, options.Rectangle.Y + (options.Rectangle.Height / 2));
            }
            else if (options.PageRotation == 90 || options.PageRotation == 270)
            {
                cb.MoveTo(options.Rectangle.X + (options.Rectangle.Width / 2), options.Rectangle.Y);
                cb.LineTo(options.Rectangle.X + (options.Rectangle.Width / 2), options.Rectangle.Y + options.Rectangle.Height);
            }

            if (options.IsCloudy)
            {
                BuildCloud(cb, options.Rectangle, options.BorderWidth, options.BorderEffectIntensity,
                           options.BorderEffectInverted, options.InteriorColor, true, hasInteriorColor);
            }
            else
            {
                // The ellipse is inset by half the border width so the stroke stays inside the
                // rectangle, e.g. (0,0,100,100) with border 2 becomes (1,1,98,98).
                BBRectangleF rcRectBorder = new BBRectangleF(
                   options.Rectangle.X + (options.BorderWidth / 2),
                   options.Rectangle.Y + (options.BorderWidth / 2),
                   options.Rectangle.Width - options.BorderWidth,
                   options.Rectangle.Height - options.BorderWidth
                );
                cb.Ellipse(rcRectBorder);

                if (options.ShowCenterPoint)
                {
                    BBPointF pt = MeasurementHelpers.CenterPoint(options.Rectangle);
                    // The center mark is sized at three times the border width.
                    AnnotationShapeBase.DrawCentroid(cb, pt, options.BorderWidth * 3.0f);
                }

                // With no border, only a filled shape is painted; with a border, the path holding
                // the diameter line and the ellipse is stroked, and also filled when there is an
                // interior.
                if (options.BorderWidth == 0.0f)
                {
                    if (hasInteriorColor)
                    {
                        cb.Fill();
                    }
                }
                else
                {
                    if (hasInteriorColor)
                    {
                        cb.CloseFillStroke();
                    }
                    else
                    {
                        cb.CloseStroke();
                    }
                }
            }

            if (options.Caption)
            {
                PCBRTRenderer tempRenderer = null;
                var captionSize = BBSizeF.Empty;
                // The caption is measured only when there is rich text; otherwise no renderer
                // exists and nothing is drawn below.
                if (options.RichText.Count > 0)
                {
                    BBRectangleF rectFake = new BBRectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);
                    tempRenderer = new PCBRTRenderer(options.RichText, rectFake, cb, ARTRenderer.DisplayModeEnu.LeaderLine);
                    captionSize = tempRenderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
                }

                // A dashed border would otherwise dash the caption drawing, so the dash is reset
                // to solid.
                if (options.BorderStyle == BorderStyleEnu.Dashed)
                {
                    cb.SetDashPattern(new float[0], 0.0f);
                }

                if (tempRenderer != null)
                {
                    var center = GraphicUtil.FindCenter(options.Rectangle);
                    var captionRect = new BBRectangleF(
                        center.X - captionSize.Width / 2,
                        center.Y,
                        captionSize.Width,
                        captionSize.Height
                    );
                    if (options.ShowCenterPoint)
                    {
                        // With a center mark, the caption moves by its own height plus half the
                        // default font size, e.g. height 12 and font size 10 lower Y by 17.
                        captionRect.Y -= captionRect.Height + options.RichText.DefaultFontSize / 2;
                    }

                    // Push and Pop confine the caption's transform and graphics state to the text.
                    cb.Push();
                    string KEY_TEXT_OPACITY_GS_NAME = "BBGS_TEXT";
                    // When stroke and fill opacities differ, the text gets its own state that uses
                    // the stroke opacity for both; otherwise that state is deleted.
                    if (options.Opacity != options.OpacityFill)
                    {
                        PDFExtendedGraphicsState nGS = GetExtendedGraphicsState(form, KEY_TEXT_OPACITY_GS_NAME);
                        nGS.AlphaFill = options.Opacity;
                        nGS.AlphaStroke = options.Opacity;
                        cb.SetGraphicsState(KEY_TEXT_OPACITY_GS_NAME);
                    }
                    else
                    {
                        DeleteExtendedGraphicsState(form, KEY_TEXT_OPACITY_GS_NAME);
                    }

                    var captionPoint = GraphicUtil.FindCenter(captionRect);
                    // Recorded before any rotation; CaptionRotationPoint rotates it later.
                    values.CaptionCenterPoint = captionPoint;
                    // The text is turned by the page rotation about the shape center. When a
                    // caption rotation is set, it is also turned by the annotation rotation and
                    // then by minus the caption rotation, both about the caption center.
                    var transform = BBMatrix.Identity;
                    transform.RotateAt(options.PageRotation, center);
                    if (options.CaptionRotation != CR_NOROTATION)
                    {
                        if (options.Rotation != 0.0f)
                        {
                            transform.RotateAt(options.Rotation, captionPoint);
                        }
                        transform.RotateAt(-options.CaptionRotation, captionPoint);
                    }

                    // The bounding box grows by the caption rectangle as placed after page
                    // rotation; for 90 and 270 the width and height are swapped.
                    switch (options.PageRotation % 360)
                    {
                        case 0:
                        default:
                            cb.ExtendBoundingBox(captionRect);
                            break;
                        case 180:
                            {
                                var invertedRect = new BBRectangleF(
                                    captionRect.X,
                                    center.Y - captionSize.Height,
                                    captionSize.Width,
                                    captionSize.Height
                                );
                                cb.ExtendBoundingBox(invertedRect);

                            }
                            break;
                        case 90:
                            {
                                var rotatedRect = new BBRectangleF(
                                    center.X - captionSize.Height,
                                    center.Y - captionSize.Width / 2,
                                    captionSize.Height,
                                    captionSize.Width
                                );
                                cb.ExtendBoundingBox(rotatedRect);

                            }
                            break;
                        case 270:
                            {
                                var invertedRotatedRect = new BBRectangleF(
                                    center.X,
                                    center.Y - captionSize.Width / 2,
                                    captionSize.Height,
                                    captionSize.Width
                                );
                                cb.ExtendBoundingBox(invertedRotatedRect);

                            }
                            break;

                    }
                    // Moves the text clear of the stroke, e.g. border 2 gives an offset of 2.
                    transform.Translate(0, options.BorderWidth / 2 + 1);
                    cb.TransformMatrix(transform);
                    options.RichText.Render(tempRenderer, form, captionRect, true);
                    cb.Pop();
                }
            }

            // The bounding box is padded by half the border width, so the stroke is not clipped.
            gfo.BBox = cb.GetBoundingBox(options.BorderWidth / 2);
            gfo.MainPCB = cb;
            return values;
        }
        protected override void RebuildData()
        {
            // The dictionary subtype is written as a circle.
            m_oDict[KEY_SUBTYPE] = new PDFName(LE_CIRCLE, false);

            // Different contents mean the user typed a length, which is read back and used to
            // resize the circle.
            if (m_sContents != null && m_sLastContents != m_sContents)  //if I have cached contents use them to remeasure the entire thing.
            {
                if (m_oMeasure == null && m_sSubject == MEASUREMENT_DIAMETER_MIGRATION)
                {
                    Measure = DradeZa.Measurement.Measure.MigrateMeasurement(this);   //Ensure measure is there
                }

                if (m_oMeasure != null)
                {
                    String tempStr;

                    // An extended caption holds several lines, so only the text after '=' on the
                    // first line is used, e.g. "D = 12 in\r..." gives "12 in". Any exception gives
                    // an empty string.
                    if (m_bCaptionEx)
                    {
                        //diameter measure caption is displayed as three labels.  We just need the first one to set the value.
                        try
                        {
                            tempStr = m_sContents.Split('\r')[0].Split('=')[1].Trim(); // format should be "D = sometypeofnumber"
                        }
                        catch
                        {
                            tempStr = "";
                        }
                    }
                    else
                    {
                        tempStr = m_sContents;
                    }

                    float temp = DradeZa.Measurement.Measure.RemeasureLengthMeasurement(m_oMeasure, tempStr);

                    // A length is accepted only when it is non-zero and its value divided by the X
                    // conversion is at most 14400; otherwise the typed text is dropped below.
                    if (temp != 0.0f && temp / m_oMeasure.XFormat[0].Conversion <= 14400.0f)
                    {
                        // The rotated horizontal diameter endpoints are found, and their offset is
                        // converted into measurement units, using YFormat and YXFactor for Y when
                        // a Y format exists.
                        var unrotatedCenterLeft = GraphicUtil.MidPoint(new BBPointF(m_rRectangle.Left, m_rRectangle.Top), new BBPointF(m_rRectangle.Left, m_rRectangle.Bottom));
                        var unrotatedCenterRight = GraphicUtil.MidPoint(new BBPointF(m_rRectangle.Right, m_rRectangle.Top), new BBPointF(m_rRectangle.Right, m_rRectangle.Bottom));
                        var pts = new[] { unrotatedCenterLeft, unrotatedCenterRight };
                        var transform = BBMatrix.Identity;
                        var center = GraphicUtil.MidPoint(unrotatedCenterLeft, unrotatedCenterRight);
                        transform.RotateAt(Rotation, center);
                        transform.TransformPoints(pts);

                        var deltaX = (pts[1].X - pts[0].X);
                        var deltaY = (pts[1].Y - pts[0].Y);

                        var ptX = deltaX * m_oMeasure.XFormat[0].Conversion;
                        float ptY;

                        if (m_oMeasure.YFormat != null)
                        {
                            ptY = deltaY * m_oMeasure.YFormat[0].Conversion * m_oMeasure.YXFactor;
                        }
                        else
                        {
                            ptY = deltaY * m_oMeasure.XFormat[0].Conversion;
                        }

                        // The new length is laid along the same direction, converted back to page
                        // units, and the far endpoint is moved to match.
                        var angle = Math.Atan2(ptY, ptX);

                        var measPtX = (float)(temp * Math.Cos(angle));
                        var measPtY = (float)(temp * Math.Sin(angle) / m_oMeasure.YXFactor);

                        measPtX /= m_oMeasure.XFormat[0].Conversion;

                        if (m_oMeasure.YFormat != null)
                        {
                            measPtY /= m_oMeasure.YFormat[0].Conversion;
                        }
                        else
                        {
                            measPtY /= m_oMeasure.XFormat[0].Conversion;
                        }


                        // The endpoints are unrotated about their new midpoint. The rectangle
                        // becomes a square with side equal to their X span, centered on the first
                        // point's Y. E.g. no rotation, unit conversions, rectangle (0,0,10,10) and
                        // a length of 20 give (0,-5,20,20).
                        pts[1].X = pts[0].X + measPtX;
                        pts[1].Y = pts[0].Y + measPtY;
                        center = GraphicUtil.MidPoint(pts[0], pts[1]);
                        var undoTransform = BBMatrix.Identity;
                        undoTransform.RotateAt(-Rotation, center);
                        undoTransform.TransformPoints(pts);

                        var pt2dX = pts[1].X - pts[0].X;
                        m_rRectangle.X = pts[0].X;
                        m_rRectangle.Y = pts[0].Y - pt2dX / 2.0f;
                        m_rRectangle.Width = pt2dX;
                        m_rRectangle.Height = pt2dX;

                        // Regenerates Contents from the new size and updates m_sLastContents.
                        ReformatMeasure();

                    }
                    else
                    {
                        //lengths out of range, cancel edit
                        m_sContents = m_sLastContents;
                    }

                }
            }

            // The default style is rebuilt from the validated rich text and stored as DS, or
            // removed when empty or absent.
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
                PDFTextString pDS = new PDFTextString(m_sDefaultStyle);
                m_oDict[KEY_DS] = pDS.Encode();
            }
            else
            {
                m_oDict.Remove(KEY_DS);
            }

            // Flags are written only when true and removed otherwise; ParseData reads a missing
            // flag as false, so saving and reloading keeps the value.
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

            if (m_fCaptionRotation != CR_NOROTATION)
            {
                PDFNumber captionRotation = new PDFNumberFloat(m_fCaptionRotation);
                m_oDict[KEY_CR] = captionRotation;
            }
            else
            {
                m_oDict.Remove(KEY_CR);
            }

            if (m_bShowCenterPoint)
            {
                m_oDict[KEY_SHOW_CENTERPOINT] = new PDFBool(m_bShowCenterPoint);
            }
            else
            {
                m_oDict.Remove(KEY_SHOW_CENTERPOINT);
            }

            // Measurement types are stored as a number, and the intent is written on every
            // rebuild.
            m_oDict[KEY_MEASUREMENT_TYPES] = new PDFNumberFloat((float)(int)(m_iMeasurementTypes));
            m_oDict[KEY_IT] = new PDFName(KEY_CIRCLEDIMENSION, false);

            // A depth within float.Epsilon of zero is removed, and ParseData then reads 0.
            if (!BBMath.IsZero(m_fDepth, float.Epsilon))
            {
                m_oDict[KEY_DEPTH] = new PDFNumberFloat(m_fDepth);
            }
            else
            {
                m_oDict.Remove(KEY_DEPTH);
            }

            if (m_oDepthUnit != null)
            {
                m_oDict[KEY_DEPTHUNIT] = (m_oDepthUnit.Rebuild());
            }
            else
            {
                m_oDict.Remove(KEY_DEPTHUNIT);
            }

            var hasBlendMode = m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;
            GroupFormObject gfo = GetGroupFormObjects(hasBlendMode);

            // With a hatch, the tiling cell is rebuilt when requested, or else the stored pattern
            // pointer is reused; its rotation includes the page rotation. Without a hatch, the
            // pattern resource is deleted.
            if (HasHatchPattern)
            {
                if (RebuildHatch)
                {
                    TilingCellBuilder tcb = GetTilingPattern(gfo.Main, KEY_PATTERN_RESOURCE);
                    m_oHatchPtr = tcb.PDFXRefPtr;
                    m_oHatch.BuildPattern(tcb, m_oHatchColor, InteriorColor, m_fRotation + m_oPage.Rotate, m_fHatchScale);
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

            // The options copy the current state, so InitializeMainForm needs no instance; the
            // hatch key is set only with a hatch, which drives HasHatchPattern.
            MeasureDiameterAppearanceOptions options = new MeasureDiameterAppearanceOptions()
            {
                Opacity = m_fOpacity,
                OpacityFill = m_fOpacityFill,
                Color = Color,
                InteriorColor = m_oInteriorColor,
                BorderWidth = m_fBorderWidth,
                BorderStyle = m_eBorderStyle,
                BorderEffect = m_eBorderEffect,
                BorderEffectIntensity = m_fBorderEffectIntensity,
                BorderEffectInverted = m_bBorderEffectInverted,
                BorderPatternUnscaled = m_fBorderPattern,
                PageRotation = m_oPage.Rotate,
                Rectangle = m_rRectangle,
                Caption = m_bCaption,
                CaptionRotation = CaptionRotation,
                Rotation = Rotation,
                RichText = m_oRichText,
                ShowCenterPoint = m_bShowCenterPoint,
            };

            if (HasHatchPattern)
            {
                options.HatchPatternResourceKey = KEY_PATTERN_RESOURCE;
            }
            ComputedMeasureDiameterValues values = InitializeMainForm(gfo, options);

            // Cached for CaptionRotationPoint.
            m_oCaptionCenterPoint = values.CaptionCenterPoint;
            // RD holds the gap between the drawn bounding box and the rectangle on each side, e.g.
            // rectangle (10,10,100,100) and box (5,5,120,110) give 5, 5, 15, 5.
            PDFArray rd = new PDFArray();
            BBRectangleF rectBBox = gfo.BBox;
            float left = m_rRectangle.X - rectBBox.X;
            float top = m_rRectangle.Y - rectBBox.Y;
            float right = rectBBox.Width - left - m_rRectangle.Width;
            float bottom = rectBBox.Height - top - m_rRectangle.Height;
            rd.Add(new PDFNumberFloat(left));
            rd.Add(new PDFNumberFloat(top));
            rd.Add(new PDFNumberFloat(right));
            rd.Add(new PDFNumberFloat(bottom));
            m_oDict[KEY_RD] = rd;

            // The group form is written as the normal appearance before the base finishes the
            // dictionary.
            RebuildFormObject(gfo, "N", m_eBlendMode, 1.0f, 1.0f);
            base.BaseRebuildData();
        }
        #endregion Rebuild

        public override void UpdateMeasurementTypes(bool pCaptionEx)
        {
            // Annotations without a stored type default to Diameter before the base applies the
            // extended-caption rule.
            if (m_oDict[KEY_MEASUREMENT_TYPES] == null)
            {
                m_iMeasurementTypes = (uint)(MeasurementTypeEnu.Diameter);
            }


            base.UpdateMeasurementTypes(pCaptionEx);
        }

        public override float GetWidthOrHeightScaled(bool pIsWidth)
        {
            // The unrotated width and height are converted as one vector, so the annotation
            // rotation is not taken into account.
            BBPointF offset = new BBPointF(m_rRectangle.Width, m_rRectangle.Height);
            offset = Measure.ConvertPointToScale(offset);

            if (pIsWidth)
            {
                return offset.X;
            }
            return offset.Y;
        }

        /// <summary>
        /// Plain data carrier that holds everything InitializeMainForm reads to draw the
        /// appearance.
        /// </summary>
        internal class MeasureDiameterAppearanceOptions
        {
            public float Opacity;
            public float OpacityFill;
            public BBColor Color;
            public BBColor InteriorColor;
            public string HatchPatternResourceKey;
            public float BorderWidth;
            public BorderStyleEnu BorderStyle;
            public BorderEffectEnum BorderEffect;
            public float BorderEffectIntensity;
            public bool BorderEffectInverted;
            public float[] BorderPatternUnscaled;
            public int PageRotation;
            public BBRectangleF Rectangle;
            public bool Caption;
            public bool ShowCenterPoint;
            public float CaptionRotation;
            public float Rotation;
            public PDFRichText RichText;

            public bool HasHatchPattern => HatchPatternResourceKey != null;

            /// <summary>
            /// Cloudiness comes from the border effect together with its intensity.
            /// </summary>
            public bool IsCloudy => GetIsCloudy(BorderEffect, BorderEffectIntensity);
        }

        /// <summary>
        /// Result of InitializeMainForm; the caption center is unrotated and stays at its default
        /// when no caption is drawn.
        /// </summary>
        internal class ComputedMeasureDiameterValues
        {
            public BBPointF CaptionCenterPoint;
        }
    }
}
