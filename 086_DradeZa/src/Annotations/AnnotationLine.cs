namespace DradeZa.Annotations
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text;
    using System.Threading;
    using Mirilix.Core.Graphics;
    using DradeZa.Fonts.RichText;
    using DradeZa.PDFTypes.Extended;
    using DradeZa.Util;
    using Mirilix.Types.Core.Enums;
    using Mirilix.Types.Core.Interfaces;
    using DradeZa.Fonts;
    using DradeZa.PDFTypes;
    using System.Runtime.Versioning;
    using DradeZa.Annotations.DrawInfo;
    using DradeZa.PDFGraphics;
    using Mirilix.Core.Utilities;
    using Mirilix.Core.Localization;
    using DradeZa.PDFGraphics.Line;
    using DradeZa.Util.Clipping;
    using DradeZa.Fonts.RichText.Renderers;
    using DradeZa.Fonts.Type1.Standard14;
    using DradeZa.Fonts.TextData;
    using DradeZa.Measurement;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
    using DradeZa.Dependencies;
    using DradeZa.Dependencies.HitTesters;
    using IHitTester = DradeZa.Dependencies.IHitTester;
    using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
    using DradeZa.Fonts.Cache.FontItem;
    using DradeZa.Spaces;
    using BlendModeEnum = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum;
    using Polygon = DradeZa.Util.Clipping.Polygon;
    using AnnotationPDF = DradeZa.Annotations.AnnotationMarkup;
    using WinHitTestFactory = DradeZa.Dependencies.WinHitTestFactory;

    /// <summary>
    /// ANNOT_LINE (no drop down menu access in Revu)
    /// </summary>
    public class AnnotationLine : AnnotationMarkup
    {
        /// <summary>
        /// The name used to identify dependencies for <see cref="AnnotationLine"/>
        /// </summary>
        public const string NAME = "DradeZa.Annotations.AnnotationLine";

        /// <summary>
        /// Prefix falling in a contents string that can help us migrate from pre Revu 11
        /// </summary>
        public const string MEASURE_LENGTH_MIGRATION = "Length Measurement";

        #region KEYS

        internal const string KEY_LINE = "L";
        private const string KEY_LINE_END = "LE";
        private const string KEY_LINE_END_SCALE = "LES";
        private const string KEY_INTERIOR_COLOR = "IC";
        private const string KEY_LEADER_LENGTH = "LL";
        private const string KEY_LEADER_LENGTH_EXT = "LLE";
        private const string KEY_LINE_CAP = "Cap";
        private const string KEY_LINE_CAP_SHOWLEAD = "CapLead";
        /// <summary>
        /// DIC supported data
        /// </summary>
        private const string KEY_INTERIOR_TEXT = "IT";
        private const string KEY_FLIP_TEXT = "FlipText";
        private const string KEY_CO = "CO";
        private const string KEY_CP = "CaptionPosition"; // Old CP location
        protected const string KEY_BLENDMODE = "BM";
        private const string KEY_DS = "DS";

        #endregion KEYS

        private const string DEFAULT_STYLE = @"font: Helvetica,sans-serif 12.0pt; text-align:center; color:#ff0000";

        private const string LINE_TYPE_ARROW = "LineArrow";
        private const string LINE_TYPE_DIMENSION = "LineDimension";

        public const float LEADER_LENGTH_DEFAULT = 10f; //points
        public const float LEADER_EXT_DEFAULT = 2f;
        public const float LEADER_LENGTH_TEXT_GAPPER = 2f;
        private const float ANNOTATION_ARROW_SIZE_MULTIPLIER = 3.0f; // 033 sized line ends as scale * 3
        private const uint MEASUREMENT_PERIMETER = 2u, MEASUREMENT_DEPTH = 8u, MEASUREMENT_AREA = 16u; // length, depth and wall-area bits
        /// <summary>
        /// it's not used in settings at the moment, but maybe later will be.
        /// </summary>
        private string m_sDefaultStyle;
        private SlopeTypeEnum m_eSlopeType;
        private float m_fSlope;
        private float m_fPitchRun;
        private LinePoints m_oLinePoints;
        private float m_fLeaderLength;
        private float m_fLeaderExtention;
        private bool m_bCaption;
        private bool m_bShowCaptionLeader = true;
        private LineTypeEnum m_eLineType;
        private bool m_bFlippered;

        private LineEndEnum m_eStartLine;
        private LineEndEnum m_eEndLine;
        private float m_fStartLineScale;
        private float m_fEndLineScale;

        private IHitTester m_oHitTester;
        private float m_fCachedHitTesterScale;
        private BBPointF m_oLastStartPoint;
        private BBPointF m_oLastEndPoint;
        private string m_sLastContents;

        //caption positioning
        private BBPointF m_oCaptionDefaultPosition = BBPointF.Empty;
        private BBPointF m_oCaptionOffset = BBPointF.Empty;

        // DIC Supported Data
        /// <summary>
        /// important that this control point be a reference in ControlPointData 
        /// if this point changes index order then the direct reference must be updated
        /// </summary>
        protected ControlPoint m_oLeaderHeightControlPoint;

        //bool to indicate if line has caption text
        private bool m_bHasCaption = true;

        //textdata to determine the hit testers for the drawn dimension text
        private PDFTextData m_oTextData;

        /// <summary>
        /// The blend mode applied to this line.
        /// </summary>
        protected BlendModeEnum m_eBlendMode;

        /// <summary>
        /// Representation of LineStyle from PDF
        /// </summary>
        protected LineStyleData m_oLineStyleData;

        /// <summary>
        /// Revu specific name set when user applies a pre-defined Line Style.
        /// </summary>
        protected string m_sLineStyleName;

        /// <summary>
        /// Rough outline of region to hit test the text of the line measurement
        /// </summary>
        private IHitTester m_oTextRegion;

        public override AnnotationTypeEnu TYPE => AnnotationTypeEnu.Line;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pParent"></param>
        /// <param name="pDict"></param>
        internal AnnotationLine(Page pParent, PDFDictionary pDict) : base(pParent, pDict)
        {
            m_bFlippered = false;
        }

        internal AnnotationLine(Page pParent, LineTypeEnum pLeaderline) : base(pParent)
        {
            m_bFlippered = false;
            m_eLineType = pLeaderline;

            if (m_eLineType == LineTypeEnum.LineDimension)
            {
                //these values are only settable upon creation
                m_fLeaderLength = LEADER_LENGTH_DEFAULT;
                m_fLeaderExtention = LEADER_EXT_DEFAULT;
                m_sIT = LINE_TYPE_DIMENSION;
                m_eStartLine = LineEndEnum.OpenArrow;
                m_eEndLine = LineEndEnum.OpenArrow;

                //default colors
                m_oInteriorColor = BBColor.Red;

                // Dimension and arrow lines raise the document version to 1.6.
                m_oDoc.SetVersion(1.6f);
            }
            else if (m_eLineType == LineTypeEnum.LineArrow)
            {
                m_sIT = LINE_TYPE_ARROW;
                m_eEndLine = LineEndEnum.OpenArrow;

                //default colors
                m_oInteriorColor = BBColor.Red;

                m_oDoc.SetVersion(1.6f);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pDict"></param>
        /// <returns></returns>
        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            GetDataItem(pDict, KEY_LINE_END);
            GetDataItem(pDict, KEY_LINE_END_SCALE);
            GetDataItem(pDict, KEY_INTERIOR_COLOR);
            GetDataItem(pDict, KEY_LEADER_LENGTH);
            GetDataItem(pDict, KEY_LEADER_LENGTH_EXT);
            GetDataItem(pDict, KEY_LINE_CAP);
            GetDataItem(pDict, AnnotationPDF.KEY_MEASUREMENT_TYPES);
            GetDataItem(pDict, AnnotationPDF.KEY_SLOPE_TYPE);
            GetDataItem(pDict, AnnotationPDF.KEY_SLOPE);
            GetDataItem(pDict, AnnotationPDF.KEY_PITCH_RUN);

            //Be sure to move around annotations DIC data as well
            GetDataItem(pDict, KEY_INTERIOR_TEXT);
            GetDataItem(pDict, AnnotationPDF.KEY_DEPTH);
            GetDataItem(pDict, KEY_FLIP_TEXT);

            //this is more or less what InFlate does in regards to Extra Matrix, just do it for this annotation as well.
            if (pGetDataFlgs.HasFlag(GetDataFlgs.ForExport) && this.UserUnit != 1f)
            {
                PDFNumber oNum;
                oNum = pDict[KEY_LEADER_LENGTH] as PDFNumber;
                if (oNum != null)
                {
                    pDict[KEY_LEADER_LENGTH] = new PDFNumberFloat(oNum.ValueFloat * this.UserUnit);
                }
                oNum = pDict[KEY_LEADER_LENGTH_EXT] as PDFNumber;
                if (oNum != null)
                {
                    pDict[KEY_LEADER_LENGTH_EXT] = new PDFNumberFloat(oNum.ValueFloat * this.UserUnit);
                }
            }

            if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
            {
                GetDataItem(pDict, KEY_LINE);

                //this is more or less what InFlate does in regards to Extra Matrix, just do it for this annotation as well.
                if (pGetDataFlgs.HasFlag(GetDataFlgs.ForExport) && this.UserUnit != 1f)
                {
                    var pdfLine = pDict[KEY_LINE] as PDFArray;
                    if (pdfLine != null)
                    {
                        // The array is cloned before scaling so that the annotation's own stored
                        // line is not changed.
                        pdfLine = pdfLine.CloneFull() as PDFArray;
                        // The line holds exactly four numbers: start X, start Y, end X and end Y.
                        for (int iIndex = 0; iIndex < 4; iIndex++)
                        {
                            pdfLine[iIndex] = new PDFNumberFloat(((PDFNumber)pdfLine[iIndex]).ValueFloat * this.UserUnit);
                        }
                        pDict[KEY_LINE] = pdfLine;
                    }
                }

                GetDataItem(pDict, KEY_CO);
            }
            /////////////////////////////////////////////////////////
            //Data from annotations best practices guide
            GetDataItem(pDict, KEY_DS);
            GetDataItem(pDict, KEY_BLENDMODE);
            GetDataItem(pDict, "LineStyle");
            GetDataItem(pDict, "LineStyleName");
            /////////////////////////////////////////////////////////

            return base.GetData(pDict, pGetDataFlgs);
        }

        /// <summary>
        /// This is called on export and save
        /// </summary>
        /// <param name="pDict"></param>
        internal override void SetData(PDFDictionary pDict)
        {
            SetDataItem(pDict, KEY_LINE_END);
            SetDataItem(pDict, KEY_LINE_END_SCALE);
            SetDataItem(pDict, KEY_INTERIOR_COLOR);
            SetDataItem(pDict, KEY_LEADER_LENGTH);
            SetDataItem(pDict, KEY_LEADER_LENGTH_EXT);
            SetDataItem(pDict, KEY_LINE_CAP);
            SetDataItem(pDict, AnnotationPDF.KEY_MEASUREMENT_TYPES);
            SetDataItem(pDict, AnnotationPDF.KEY_SLOPE_TYPE);
            SetDataItem(pDict, AnnotationPDF.KEY_SLOPE);
            SetDataItem(pDict, AnnotationPDF.KEY_PITCH_RUN);

            //Be sure to move around annotations DIC data as well
            SetDataItem(pDict, KEY_INTERIOR_TEXT);
            SetDataItem(pDict, AnnotationPDF.KEY_DEPTH);
            SetDataItem(pDict, KEY_LINE);
            SetDataItem(pDict, KEY_FLIP_TEXT);
            /////////////////////////////////////////////////////////

            SetDataItem(pDict, KEY_DS);

            SetDataItem(pDict, KEY_BLENDMODE);
            SetDataItem(pDict, "LineStyle");
            SetDataItem(pDict, "LineStyleName");
            SetDataItem(pDict, KEY_CO);
            base.SetData(pDict);
        }

        public override bool FDFIncludeAPData
        {
            get
            {
                return m_eLineType != LineTypeEnum.None;
            }
        }

        public BBPointF StartPoint => m_oLinePoints.StartPoint;

        public BBPointF EndPoint => m_oLinePoints.EndPoint;

        public IHitTester TextRegion => m_oTextRegion;

        public BBPointF CaptionDefaultPosition
        {
            get
            {
                // The dimension caption will get recalculated during rebuild.
                // Therefore, the measurement data for this annotation must be up to date in order for Caption locations
                // to get appropriately caclulated. This is performed when someone inquiry for the Measurement of
                // an annotation. This becomes an issue when user invokes the caption dialog before measurement
                // is inquired.
                if (m_oCaptionDefaultPosition.IsEmpty || !Caption)
                {
                    m_oCaptionDefaultPosition = CalculateDefaultCaptionPosition();
                }
                return m_oCaptionDefaultPosition;
            }
            set
            {
                m_oCaptionDefaultPosition = value;
            }
        }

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

        public BBPointF CaptionPosition
        {
            get
            {
                // The offset is subtracted, so a positive offset moves the caption down and to the
                // left of its default.
                return new BBPointF(CaptionDefaultPosition.X - CaptionOffset.X, CaptionDefaultPosition.Y - CaptionOffset.Y);
            }
        }

        protected override bool SupportRotation => false;

        public override bool SupportCaptionRotation => true;

        public override bool SupportsDepth => m_oMeasure != null || m_oDict[KEY_MEASURE] != null;

        /// <summary>
        /// Indicates if this annotation contains caption text
        /// </summary>
        public bool HasCaption
        {
            get => m_bHasCaption;
            set => m_bHasCaption = value;
        }

        public override BBPointF CaptionRotationPoint => CaptionPosition;

        private LinePoints GetLinePoints(BBPointF pStart, BBPointF pEnd, bool pOutsideEndPoints = false)
        {
            return new LinePoints(pStart, pEnd, m_eLineType, m_eStartLine, m_eEndLine, m_fBorderWidth, m_fLeaderLength, pOutsideEndPoints);
        }

        public void SetLinePoints(BBPointF pStart, BBPointF pEnd, bool pOutsideEndPoints = false)
        {
            m_oLinePoints = GetLinePoints(pStart, pEnd, pOutsideEndPoints);
            // Every change to the points passes through here, so the automatic text flip is
            // checked again each time the line moves.
            CheckFlipText();
        }

        public BBPointF StartMidPoint => m_oLinePoints.StartMid;

        public BBPointF EndMidPoint => m_oLinePoints.EndMid;

        /// <summary>
        /// The Line Style Name(Revu Specific)
        /// </summary>
        public string LineStyleName => m_sLineStyleName;

        public override void SetLineStyle(ILineStyle pLineStyle)
        {
            if (pLineStyle is LineStyleBuiltIn)
            {
                m_oLineStyleData = null;
                m_sLineStyleName = null;
                base.SetLineStyle(pLineStyle);
                return;
            }

            if (SupportedProperties.HasFlag(AnnotationPropertyEnu.LineStyleCustom))
            {
                this.BorderStyle = AnnotationSquare.BorderStyleEnu.Solid;
                this.BorderPattern = null;
                this.BorderEffect = BorderEffectEnum.None;
                this.BorderEffectIntensity = 0;
                LineStyleCustom oDescriptor = pLineStyle as LineStyleCustom;
                if (oDescriptor != null)
                {
                    m_oLineStyleData = oDescriptor.Data;
                    m_sLineStyleName = oDescriptor.Name;
                }
                else
                {
                    m_oLineStyleData = null;
                    m_sLineStyleName = null;
                }
            }
        }

        public float LeaderLength
        {
            get => m_fLeaderLength;
            set => m_fLeaderLength = value;
        }

        public float LeaderExtention
        {
            get => m_fLeaderExtention;
            set => m_fLeaderExtention = value;
        }

        public bool Caption
        {
            get => m_bCaption;
            set => m_bCaption = value;
        }

        public bool ShowCaptionLeader
        {
            get => m_bShowCaptionLeader;
            set => m_bShowCaptionLeader = value;
        }

        protected override bool InSpace(Space pSpace)
        {
            return pSpace.Contains(ThroughTheAAMatrix(EndPoint));
        }

        public LineEndEnum StartLine
        {
            get => m_eStartLine;
            set
            {
                //Requires 1.6 support
                if (value == LineEndEnum.Diamond)
                {
                    m_oDoc.SetVersion(1.6f);
                }
                m_eStartLine = value;
            }
        }

        public LineEndEnum EndLine
        {
            get => m_eEndLine;
            set
            {
                if (value == LineEndEnum.Diamond)
                {
                    m_oDoc.SetVersion(1.6f);
                }
                m_eEndLine = value;
            }
        }

        public float StartLineScale
        {
            get => m_fStartLineScale;
            set => m_fStartLineScale = value;
        }

        public float EndLineScale
        {
            get => m_fEndLineScale;
            set => m_fEndLineScale = value;
        }

        public LineTypeEnum LineType => m_eLineType;

        /// <summary>
        /// Blend mode applied to annotation
        /// </summary>
        public BlendModeEnum BlendMode
        {
            get => m_eBlendMode;
            set => m_eBlendMode = value;
        }

        public bool FlipText()
        {
            m_bFlippered = !m_bFlippered;
            return FlipTextPrivate();
        }

        public void ResetDimensionHeight()
        {
            m_fLeaderLength = LEADER_LENGTH_DEFAULT;
            SetLinePoints(StartPoint, EndPoint);
        }

        /// <summary>
        /// The differences between this function and FlipText() is the bool flag that is set.  If flipped programmatically
        /// don't set the m_bFlippered as these are two different readings of how text is set.
        /// </summary>
        private bool FlipTextPrivate()
        {
            // Flipping a dimension line reverses its direction, its leader sign, its line ends and
            // their scales all at once. The drawing therefore stays in the same place while the
            // caption reads the other way.
            if (m_eLineType == LineTypeEnum.LineDimension)
            {
                m_oLinePoints.SwapPoints();

                // Negating the leader length keeps the leaders on the same physical side after the
                // points have been swapped. Both sides are measured from the direction of travel.
                m_fLeaderLength = -m_fLeaderLength;

                LineEndEnum eStartLine = m_eStartLine;
                m_eStartLine = m_eEndLine;
                m_eEndLine = eStartLine;
                float fStartScale = m_fStartLineScale;
                m_fStartLineScale = m_fEndLineScale;
                m_fEndLineScale = fStartScale;

                //ControlPoints
                this.DefineControlPoints(this.ControlPointData, true);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public float GetLength()
        {
            return m_oDoc.UnitScale * GraphicUtil.LineLength(StartPoint, EndPoint);
        }

        public float GetLengthScaled()
        {
            if (this.Measure == null)
            {
                return 0;
            }

            float length = GraphicUtil.LineLengthScaled(StartPoint, EndPoint, this.Measure);

            return ApplySlope(length);
        }

        /// <summary>
        /// 
        /// </summary>
        public override void SetSubject()
        {
            switch (m_eLineType)
            {
                case LineTypeEnum.None:
                    m_sSubject = Properties.Resources.MsgSubjectLine;
                    break;

                case LineTypeEnum.LineArrow:
                    m_sSubject = Properties.Resources.MsgSubjectLineArror;
                    break;

                case LineTypeEnum.LineDimension:
                    PDFString pdfString = m_oDict[KEY_SUBJ] as PDFString;

                    // Don't reset the subject if this is a length measurement
                    if (pdfString != null && pdfString.Value == MEASURE_LENGTH_MIGRATION)
                    {
                        return;
                    }

                    m_sSubject = Properties.Resources.MsgSubjectDimension;
                    break;
            }

            m_oDict[KEY_SUBJ] = new PDFTextString(m_sSubject).Encode();
        }

        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            // Depth and the interior text are read first, because the interior text sets the line
            // type that the default-style step below depends on.
            var oDepth = m_oDoc.GetXRefItem(m_oDict[KEY_DEPTH]) as PDFNumber;
            if (oDepth != null)
            {
                m_fDepth = oDepth.ValueFloat;
            }
            else
            {
                m_fDepth = 0;
            }

            PDFArray oDepthUnit = m_oDoc.GetXRefItem(m_oDict[KEY_DEPTHUNIT]) as PDFArray;
            if (oDepthUnit != null)
            {
                m_oDepthUnit = new DradeZa.Measurement.NumberFormatChain(m_oDoc, oDepthUnit);
            }
            else
            {
                m_oDepthUnit = null;
            }

            var oIT = m_oDoc.GetXRefItem(m_oDict[KEY_INTERIOR_TEXT]) as PDFName;
            if (oIT != null)
            {
                m_sIT = oIT.Value;
                switch (m_sIT)
                {
                    case LINE_TYPE_DIMENSION:
                        m_eLineType = LineTypeEnum.LineDimension;
                        break;

                    case LINE_TYPE_ARROW:
                        m_eLineType = LineTypeEnum.LineArrow;
                        break;

                    default:
                        m_eLineType = LineTypeEnum.None;
                        break;
                }
            }
            else
            {
                m_sIT = null;
            }

            //deal with default style. This must be called prior to base AnnotationMarkup.ParseData since it does not
            //call MigrateToRichText
            if (m_eLineType == LineTypeEnum.LineDimension)
            {
                PDFObject pds = m_oDict[KEY_DS];
                if (pds != null)
                {
                    m_sDefaultStyle = new PDFTextString(pds as PDFString).Value;
                }
                else
                {
                    m_sDefaultStyle = DEFAULT_STYLE;
                }
            }
            else
            {
                m_sDefaultStyle = null;
            }

            var slopeType = m_oDoc.GetXRefItem(m_oDict[KEY_SLOPE_TYPE]) as PDFNumber;
            this.m_eSlopeType = (SlopeTypeEnum)(slopeType != null ? slopeType.ValueInt : 0);
            var slope = m_oDoc.GetXRefItem(m_oDict[KEY_SLOPE]) as PDFNumber;
            this.Slope = slope != null ? slope.ValueFloat : 0;
            var pitchRun = m_oDoc.GetXRefItem(m_oDict[KEY_PITCH_RUN]) as PDFNumber;
            // A missing pitch run defaults to 12.
            this.PitchRun = pitchRun != null ? pitchRun.ValueFloat : 12;

            base.ParseData(pBuildStreams, pApplyUserUnitScale);

            // With no contents key, the caption counts as present only when the rich text has
            // content and the caption flag is set. The caption flag is parsed further down, so
            // here it still holds its earlier value.
            if (m_oDict[KEY_CONTENTS] == null)
            {
                m_sContents = "";
                m_oRichText.LoadFlatText(InternalContents);

                if (m_oRichText.Count > 0 && m_bCaption)
                {
                    m_bHasCaption = true;
                }
                else
                {
                    m_bHasCaption = false;
                }
            }

            //only Dimension lines need this.
            AppearanceStream oFO = this.AppearanceStreamManager.Normal;
            // Only dimension lines parse their appearance for text positions, which later become
            // the caption hit region.
            if (m_eLineType == LineTypeEnum.LineDimension && oFO != null)
            {
                //so we can try to be smart about marginals text
                m_oTextData = new PDFTextData(null, PDFTextData.TextDataModeEnum.Generic);
                m_oTextData.Parse(oFO.BaseStream);
                m_oTextData.Finish();
            }
            else
            {
                m_oTextData = null;
            }

            var oArr = m_oDoc.GetXRefItem(m_oDict[KEY_LINE_END]) as PDFArray;
            if (oArr != null)
            {
                // The line-end array is taken as two names, start then end. A missing or
                // non-name entry gives no line end.
                PDFName leStart = oArr.Length > 0 ? m_oDoc.GetXRefItem(oArr[0]) as PDFName : null;
                PDFName leEnd = oArr.Length > 1 ? m_oDoc.GetXRefItem(oArr[1]) as PDFName : null;
                m_eStartLine = leStart != null ? LineEndStrToEnum(leStart.Value) : LineEndEnum.None;
                m_eEndLine = leEnd != null ? LineEndStrToEnum(leEnd.Value) : LineEndEnum.None;
            }
            else
            {
                m_eStartLine = LineEndEnum.None;
                m_eEndLine = LineEndEnum.None;
            }

            oArr = m_oDoc.GetXRefItem(m_oDict[KEY_LINE_END_SCALE]) as PDFArray;
            if (oArr != null)
            {
                PDFNumber lesStart = oArr.Length > 0 ? m_oDoc.GetXRefItem(oArr[0]) as PDFNumber : null;
                PDFNumber lesEnd = oArr.Length > 1 ? m_oDoc.GetXRefItem(oArr[1]) as PDFNumber : null;
                m_fStartLineScale = lesStart != null ? lesStart.ValueFloat : 0;
                m_fEndLineScale = lesEnd != null ? lesEnd.ValueFloat : 0;
            }
            else
            {
                m_fStartLineScale = 0;
                m_fEndLineScale = 0;
            }

            oArr = m_oDoc.GetXRefItem(m_oDict[KEY_INTERIOR_COLOR]) as PDFArray;
            if (oArr != null)
            {
                m_oInteriorColor = PDFArrayToColor(oArr);
            }
            else
            {
                m_oInteriorColor = BBColor.Transparent;
            }

            var oLeaderLine = m_oDoc.GetXRefItem(m_oDict[KEY_LEADER_LENGTH]) as PDFNumber;
            if (oLeaderLine != null)
            {
                // Keep internal values scalled to the user space so they can be compared to convert from new scale to old
                // scale during ReadBBOXData() above
                m_fLeaderLength = oLeaderLine.ValueFloat * (pApplyUserUnitScale ? this.UserUnit : 1f);
            }
            else
            {
                m_fLeaderLength = 0;
            }

            var oLLE = m_oDoc.GetXRefItem(m_oDict[KEY_LEADER_LENGTH_EXT]) as PDFNumber;
            if (oLLE != null)
            {
                // Keep internal values scalled to the user space so they can be compared to convert from new scale to old
                // scale during ReadBBOXData() above
                m_fLeaderExtention = oLLE.ValueFloat * (pApplyUserUnitScale ? this.UserUnit : 1f);
            }
            else
            {
                m_fLeaderExtention = 0;
            }

            var oCap = m_oDoc.GetXRefItem(m_oDict[KEY_LINE_CAP]) as PDFBool;
            if (oCap != null)
            {
                m_bCaption = oCap.Value;
            }
            else
            {
                m_bCaption = false;
            }

            //CO - Caption Offset
            var oArrCO = m_oDoc.GetXRefItem(m_oDict[KEY_CO]) as PDFArray;
            if (oArrCO != null)
            {
                float fCOX = ((PDFNumber)oArrCO[0]).ValueFloat;
                float fCOY = ((PDFNumber)oArrCO[1]).ValueFloat;

                m_oCaptionOffset = new BBPointF(fCOX, fCOY);
            }
            else
            {
                m_oCaptionOffset = BBPointF.Empty;
            }

            var oCR = m_oDoc.GetXRefItem(m_oDict[KEY_CR]) as PDFNumber;
            if (oCR != null)
            {
                m_fCaptionRotation = oCR.ValueFloat;
            }
            else
            {
                m_fCaptionRotation = CR_NOROTATION;
            }

            UpdateMeasurementTypes(false);

            var oLineCaption = m_oDoc.GetXRefItem(m_oDict[KEY_LINE_CAP_SHOWLEAD]) as PDFBool;
            if (oLineCaption != null)
            {
                this.ShowCaptionLeader = oLineCaption.Value;
            }
            else
            {
                this.ShowCaptionLeader = true;
            }

            //KEY_LINE
            var oArrLine = m_oDoc.GetXRefItem(m_oDict[KEY_LINE]) as PDFArray;
            if (oArrLine != null)
            {
                float[] fLine = new float[4];
                for (int iIndex = 0; iIndex < 4; iIndex++)
                {
                    // We want this to be internally (memory) consistent in it's units regardless of MediaBox (User Space) units.
                    // Converts to an internal scale (mirilix points)
                    fLine[iIndex] = ((PDFNumber)oArrLine[iIndex]).ValueFloat * (pApplyUserUnitScale ? this.UserUnit : 1f);
                }

                SetLinePoints(new BBPointF(fLine[0], fLine[1]), new BBPointF(fLine[2], fLine[3]));
            }
            else
            {
                SetLinePoints(BBPointF.Empty, BBPointF.Empty);
            }

            var oFlipText = m_oDict[KEY_FLIP_TEXT] as PDFBool;
            m_bFlippered = oFlipText == null ? false : oFlipText.Value;

            // The hit tester is rebuilt at the last cached scale. At a scale of zero nothing is
            // built until GetHitTester asks with a real scale.
            CreateHitTester(m_fCachedHitTesterScale);
            // The remembered points and contents are the baseline used by RebuildData to detect a
            // contents-only edit.
            m_oLastStartPoint = m_oLinePoints.StartPoint;
            m_oLastEndPoint = m_oLinePoints.EndPoint;
            m_sLastContents = m_sContents;

            var oBM = m_oDict[KEY_BLENDMODE] as PDFName;
            // A blend mode name that does not match the enum falls back to Normal.
            m_eBlendMode = oBM != null && Enum.TryParse(oBM.Value, out BlendModeEnum eBlendMode) ? eBlendMode : BlendModeEnum.Normal;

            var oLineStyle = m_oDoc.GetXRefItem(m_oDict["LineStyle"]) as PDFArray;
            if (oLineStyle != null)
            {
                m_oLineStyleData = new LineStyleData(m_oDoc, oLineStyle);
            }
            else
            {
                m_oLineStyleData = null;
            }

            var oLineStyleName = m_oDoc.GetXRefItem(m_oDict["LineStyleName"]) as PDFString;
            m_sLineStyleName = oLineStyleName != null ? new PDFTextString(oLineStyleName).Value : null;
        }

        /// <summary>
        /// 
        /// </summary>
        public override AnnotationPropertyEnu SupportedProperties
        {
            get
            {
                switch (m_eLineType)
                {
                    default:
                        // Should not fallthrough to others.
                        return AnnotationPropertyEnu.Color |
                            AnnotationPropertyEnu.ColorFill |
                            AnnotationPropertyEnu.Opacity |
                            AnnotationPropertyEnu.LineWidth |
                            AnnotationPropertyEnu.LineStyle |
                            AnnotationPropertyEnu.LineStart |
                            AnnotationPropertyEnu.LineEnd |
                            AnnotationPropertyEnu.BlendMode |
                            AnnotationPropertyEnu.LineStyleCustom |
                            AnnotationPropertyEnu.LineStartScale |
                            AnnotationPropertyEnu.LineEndScale;

                    case LineTypeEnum.LineDimension:
                        AnnotationPropertyEnu Props = AnnotationPropertyEnu.Color |
                            AnnotationPropertyEnu.ColorFill |
                            AnnotationPropertyEnu.Opacity |
                            AnnotationPropertyEnu.LineWidth |
                            AnnotationPropertyEnu.LineStyle |
                            AnnotationPropertyEnu.LineStart |
                            AnnotationPropertyEnu.LineEnd |
                            AnnotationPropertyEnu.ShowCaption |
                            AnnotationPropertyEnu.Font |
                            AnnotationPropertyEnu.ColorFont |
                            AnnotationPropertyEnu.FontSize |
                            AnnotationPropertyEnu.BlendMode |
                            AnnotationPropertyEnu.LineStartScale |
                            AnnotationPropertyEnu.LineEndScale;

                        if (this.IsMeasure)
                        {
                            Props |= AnnotationPropertyEnu.Label |
                                    AnnotationPropertyEnu.ShowAllMeasurements;
                        }

                        if (this.LineType == LineTypeEnum.LineDimension)
                        {
                            Props |= AnnotationPropertyEnu.LineStyleCustom |
                                AnnotationPropertyEnu.ShowLeaderCaptionLine;
                        }

                        return Props;
                }
            }
        }

        public override bool CanEditContents
        {
            get
            {
                return true;
            }
        }

        protected override bool RichTextEmbedFonts
        {
            get { return true; }
        }

        public override bool RichTextForceCenterJustify
        {
            get
            {
                if (m_eLineType == LineTypeEnum.LineDimension)
                {
                    return true;
                }

                return false;
            }
        }

        protected override string RichTextDefaultStyle
        {
            get
            {
                if (m_eLineType == LineTypeEnum.LineDimension)
                {
                    return m_sDefaultStyle;
                }

                return null;
            }
        }

        protected override void MigrateToRichText(PDFRichText pRichText)
        {
            if (m_eLineType == LineTypeEnum.LineDimension)
            {
                // The font defaults to "helv" at 12 points, and the last font-size command in the
                // old appearance overrides both.
                string sFontName = "helv";
                float fSize = 12;
                var oFormObject = this.AppearanceStreamManager.Normal;

                //parse doc for the font we want
                if (oFormObject != null)
                {
                    using (PDFContent oPC = PDFContent.ParseAnnotation(this, oFormObject.FormObject, CancellationToken.None))
                    {
                        foreach (GCommand command in oPC.CommandList)
                        {
                            if (command.CommandEnum == GCommandEnum.TextFontSize)
                            {
                                fSize = (float)command.CommandData[0];
                                sFontName = (string)command.CommandData[1];
                            }
                        }
                    }
                }

                pRichText.Body.Color = this.Color;

                var font = PDFFactory.Worker.GetFontCache().GetStandard14FromDeprecatedResourceName(sFontName);

                Standard14.FontStyleEnu iStyle = Standard14.FontStyleEnu.None;
                if (font.Bold == true)
                {
                    iStyle |= Standard14.FontStyleEnu.Bold;
                }

                if (font.Italic == true)
                {
                    iStyle |= Standard14.FontStyleEnu.Italic;
                }

                pRichText.Body.FontStyle = iStyle;
                pRichText.Body.SetFontItem(font);
                pRichText.Body.FontSize = fSize;
                pRichText.Body.Justification = HorizontalAlignmentEnum.Center;
            }
        }

        //cheated, I don't want to have to notify this annotation everytime its matrix, border width, or 
        //point pair (the three things that should be considerd when transforming the hit tester) changes
        private void CreateHitTester(float pScale)
        {
            m_fCachedHitTesterScale = pScale;

            // Remove Text HitTestors before Disposal
            if (IsMeasure || this.LineType == LineTypeEnum.LineDimension)
            {
                MeasurementHelpers.RemoveLineStyleTextHitTesters(m_oLineStyleData, m_oTextData);
            }

            if (m_oHitTester != null)
            {
                m_oHitTester.Dispose();
                m_oHitTester = null;
            }

            // A scale of zero or less leaves the tester null.
            if (pScale > 0)
            {
                if (m_eLineType == LineTypeEnum.LineDimension)
                {
                    // A dimension line is hit on its two leaders and on the dimension line itself,
                    // not on the straight line between the measured points.
                    m_oHitTester = WinHitTestFactory.CreateEmpty();
                    m_oHitTester.UnionLine(StartPoint, StartMidPoint, m_fBorderWidth, pScale);
                    m_oHitTester.UnionLine(StartMidPoint, EndMidPoint, m_fBorderWidth, pScale);
                    m_oHitTester.UnionLine(EndMidPoint, EndPoint, m_fBorderWidth, pScale);

                    // Now we create the m_oTextRegion for hit testing the text itself.
                    if (m_oTextData != null)
                    {
                        //loop all commands	
                        m_oTextRegion = WinHitTestFactory.CreateEmpty();
                        DradeZa.Fonts.TextData.TextCommand.APDFTextCommand oCmd = m_oTextData.FirstCommand;

                        while (oCmd != null)
                        {
                            if (oCmd.CanHitTest)
                            {
                                m_oTextRegion.UnionTextCommand(oCmd);
                            }

                            oCmd = oCmd.Next;
                        }

                        //Transform to view space
                        BBMatrix oAA = this.AAMatrix;
                        // The text region is moved by the annotation matrix so that it lines up
                        // with the line geometry in view space.
                        if (oAA != null)
                        {
                            m_oTextRegion.Transform(oAA);
                        }

                        if (m_oHitTester != null)
                        {
                            m_oHitTester.Union(m_oTextRegion);
                        }
                    }
                }
                else
                {
                    // A plain line sticks out half a border width beyond each end, unless a line
                    // style supplies its own offsets.
                    float fStartLineProtrusion = m_fBorderWidth / 2;
                    float fEndLineProtrusion = m_fBorderWidth / 2;

                    if (m_oLineStyleData != null)
                    {
                        m_oLineStyleData.GetBorderOffsets(true, m_fBorderWidth, out fStartLineProtrusion, out fEndLineProtrusion);
                    }

                    m_oHitTester = WinHitTestFactory.CreateEmpty();
                    m_oHitTester.UnionLine(StartPoint, EndPoint, fStartLineProtrusion, fEndLineProtrusion, pScale);
                }
            }
        }

        //this is called as a request to define the control point data
        internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
        {
            //control points located in each object
            //  upper-left
            //  upper-right
            //  lower-left
            //  lower-right
            //
            if (pCPD.ControlPointLowerLeft == null)
            {
                pCPD.ControlPointLowerLeft = new ControlPoint(this, StartPoint, ControlPoint.TypeEnum.Normal, ControlPoint.CursorTypeEnum.All);
                pCPD.ControlPoints.Add(pCPD.ControlPointLowerLeft);
            }
            else
            {
                pCPD.ControlPointLowerLeft.PointF = StartPoint;
            }

            if (pCPD.ControlPointUpperRight == null)
            {
                pCPD.ControlPointUpperRight = new ControlPoint(this, EndPoint, ControlPoint.TypeEnum.Normal, ControlPoint.CursorTypeEnum.All);
                pCPD.ControlPoints.Add(pCPD.ControlPointUpperRight);
            }
            else
            {
                pCPD.ControlPointUpperRight.PointF = EndPoint;
            }

            if (m_eLineType == LineTypeEnum.LineDimension)
            {
                // The leader handle sits at the middle of the dimension line, halfway between the
                // two mid points.
                BBPointF leaderHeightPoint = new BBPointF((StartMidPoint.X + EndMidPoint.X) / 2.0f, (StartMidPoint.Y + EndMidPoint.Y) / 2.0f);

                if (m_oLeaderHeightControlPoint == null)
                {
                    m_oLeaderHeightControlPoint = new ControlPoint(this, leaderHeightPoint, ControlPoint.TypeEnum.Normal, ControlPoint.CursorTypeEnum.All);
                    pCPD.ControlPoints.Add(m_oLeaderHeightControlPoint);
                }
                else
                {
                    m_oLeaderHeightControlPoint.PointF = leaderHeightPoint;
                }
            }

            base.DefineControlPoints(pCPD, pResetAnchor);
        }

        protected override void ControlPointDataRelease()
        {
            base.ControlPointDataRelease();

            m_oLeaderHeightControlPoint = null;
        }

        /// <summary>
        /// Ensures this annotation has the hit tester ready to go for point pScale.  This
        /// will be a polygon around the annotation's defining points as described from
        /// <see cref="GetBBoxOutline"/>
        /// </summary>
        /// <param name="pScale">the scale for testing against, and later scaling the <see cref="IHitTester"/></param>
        /// <returns>the <see cref="IHitTester"/> for determining if a point is on the bounding line or in the bbox
        /// of this Annotation</returns>
        public override IHitTester GetHitTester(int pDocRotation, float pScale, float pBaseScale)
        {
            // The tester is rebuilt only when the scale changes. A change in points or border
            // width alone does not rebuild it.
            if (!BBMath.Equals(m_fCachedHitTesterScale, pScale))
            {
                CreateHitTester(pScale);
            }

            return m_oHitTester;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pPoint"></param>
        public override void PositionNormalized(BBPointF pPoint, bool pMultiSelect)
        {
            if (this.Page.Rotate != 0)
            {
                BBMatrix oMatrix = BBMatrix.Identity;
                float fQuadHalfWidth = m_rRectBox.Width / 2;
                float fQuadHalfHeight = m_rRectBox.Height / 2;

                // At 90 or 270 degrees the box width and height are swapped before the centre is
                // translated.
                if (this.Page.Rotate % 180 == 90)
                {
                    float quadWidth = m_rRectBox.Width;
                    m_rRectBox.Width = m_rRectBox.Height;
                    m_rRectBox.Height = quadWidth;

                    oMatrix.Translate((float)fQuadHalfHeight,
                        (float)fQuadHalfWidth);
                }
                else
                {
                    oMatrix.Translate((float)fQuadHalfWidth,
                        (float)fQuadHalfHeight);
                }

                oMatrix.Rotate((float)this.Page.Rotate);
                oMatrix.Translate((float)-fQuadHalfWidth, (float)-fQuadHalfHeight);

                var newPts = new BBPointF[] { StartPoint, EndPoint };
                GraphicUtil.TransformPoints(oMatrix, newPts);

                SetLinePoints(newPts[0], newPts[1]);

                Rebuild();
            }

            // Above applies the rotation, this adjusts back to where the cursor is
            MoveToAdjustRotation(pPoint);
        }

        public override void Normalize(int pOriginalRotation, bool pMultiSelect)
        {
            // The line is first moved so its box sits at the origin, which puts the rotation
            // centre at half the box size.
            if (m_rRectBox.X != 0 || m_rRectBox.Y != 0)
            {
                MoveTo(BBPoint.Empty, false, true);
            }

            if (pOriginalRotation != 0)
            {
                float fQuadHalfWidth = m_rRectBox.Width / 2;
                float fQuadHalfHeight = m_rRectBox.Height / 2;

                BBMatrix oMatrix = BBMatrix.Identity;
                if (pOriginalRotation % 180 == 90)
                {
                    float fWidth = m_rRectBox.Width;
                    m_rRectBox.Width = m_rRectBox.Height;
                    m_rRectBox.Height = fWidth;
                    oMatrix.Translate((float)fQuadHalfHeight, (float)fQuadHalfWidth);
                }
                else
                {
                    oMatrix.Translate((float)fQuadHalfWidth, (float)fQuadHalfHeight);
                }

                oMatrix.Rotate(-(float)pOriginalRotation);
                oMatrix.Translate((float)-fQuadHalfWidth, (float)-fQuadHalfHeight);

                var newPts = new BBPointF[] { StartPoint, EndPoint };
                GraphicUtil.TransformPoints(oMatrix, newPts);

                SetLinePoints(newPts[0], newPts[1]);
            }

            // A second move brings the rotated result back to the origin.
            MoveTo(BBPoint.Empty, false, true);
        }

        public override ControlPoint ControlPointDefaultAnchor
        {
            get
            {
                if (IsGroupedParent)
                {
                    //in a group use the entire group boudning box, no point or child will be in their normal position
                    return base.ControlPointDefaultAnchor;
                }

                return ControlPointData.ControlPointLowerLeft;
            }
        }

        public override float Rotation
        {
            get
            {
                return 0;
            }
            set
            {
                if (value != 0)
                {
                    BBPointF oCenter = GraphicUtil.FindCenter(m_rRectBox);
                    var newPts = new BBPointF[] { StartPoint, EndPoint };

                    BBMatrix oMatrix = BBMatrix.Identity;
                    // Rotation is applied straight to the points about the box centre. The getter
                    // then reports 0, so no rotation angle is stored.
                    oMatrix.RotateAt(-value, oCenter);
                    GraphicUtil.TransformPoints(oMatrix, newPts);

                    SetLinePoints(newPts[0], newPts[1]);
                }
            }
        }

        public override BBPointF LayoutLocation
        {
            get
            {
                if (IsGroupedParent)
                {
                    return base.LayoutLocation;
                }

                var oPointNF = m_oPage.RemovePageOffset(StartPoint);
                return m_oPage.ConvertPointToFlippedAxis(oPointNF, false);
            }
            set
            {
                if (IsGroupedParent)
                {
                    base.LayoutLocation = value;
                    return;
                }

                var oPointNF = m_oPage.ConvertPointToFlippedAxis(value, true);
                oPointNF = m_oPage.AddPageOffset(oPointNF);

                if (!GraphicUtil.ComparePoints(oPointNF, LayoutLocation, LAYOUT_EPSILON))
                {
                    SetLinePoints(oPointNF, EndPoint);
                    ReformatMeasure();
                }
            }
        }

        /// <summary>
        /// Gets or sets the second layout location.
        /// </summary>
        /// <value>The second layout location.</value>
        public BBPointF LayoutLocation2
        {
            get
            {
                var oPointNF = m_oPage.RemovePageOffset(EndPoint);
                return m_oPage.ConvertPointToFlippedAxis(oPointNF, false);
            }
            set
            {
                var oPointNF = m_oPage.ConvertPointToFlippedAxis(value, true);
                oPointNF = m_oPage.AddPageOffset(oPointNF);

                if (!GraphicUtil.ComparePoints(oPointNF, LayoutLocation2, LAYOUT_EPSILON))
                {
                    SetLinePoints(StartPoint, oPointNF);
                    ReformatMeasure();
                }
            }
        }

        public float LayoutLength
        {
            get
            {
                BBPointF p1 = LayoutLocation;
                BBPointF p2 = LayoutLocation2;

                return GraphicUtil.LineLength(p1, p2);
            }

            set
            {
                BBPointF p1 = LayoutLocation;
                BBPointF p2 = LayoutLocation2;

                // A negative indent extends from p1 through p2, so the new second point ends up at
                // the given distance from the first.
                LayoutLocation2 = GraphicUtil.GetLineIndent(p1, p2, -value);
            }
        }

        public override BBSizeF LayoutSize
        {
            get
            {
                if (IsGroupedParent)
                {
                    return base.LayoutSize;
                }

                return BBSizeF.Empty;
            }

            set
            {
                if (IsGroupedParent)
                {
                    base.LayoutSize = value;
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pPoint"></param>
        public override void MoveTo(BBPointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
        {
            Edit();

            // A line left over from the old length-measurement format gets a real measure before
            // it is moved, so ReformatMeasure below has scale data to work with.
            if (Subject == MEASURE_LENGTH_MIGRATION && this.m_oMeasure == null)
            {
                this.Measure = Measure.MigrateMeasurement(this);
            }

            // The offset is taken from the bounding box origin, not from the start point. This
            // moves the box corner to pPoint, and the line points move with it.
            float fOffsetX = m_rRectBox.X - pPoint.X;
            float fOffsetY = m_rRectBox.Y - pPoint.Y;

            // A single '&' is used on two bools, so both sides are evaluated. The result is the
            // same as '&&'.
            if (pMoveGroupCenter & IsGroupedParent)
            {
                m_pGroupCenter = new BBPointF(m_pGroupCenter.X - fOffsetX, m_pGroupCenter.Y - fOffsetY);
            }

            SetLinePoints(new BBPointF(StartPoint.X - fOffsetX, StartPoint.Y - fOffsetY), new BBPointF(EndPoint.X - fOffsetX, EndPoint.Y - fOffsetY));

            this.ReformatMeasure();

            Rebuild();
        }

        public override void MoveToBoundingBox(BBRectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY, bool pScaleProperties = false)
        {
            Edit();

            if (Subject == MEASURE_LENGTH_MIGRATION && this.m_oMeasure == null)
            {
                this.Measure = Measure.MigrateMeasurement(this);
            }

            // Each point is scaled about the group box origin and then shifted. For a box at (10,
            // 10) with scale 2 and no offset, a point at (15, 12) goes to (20, 14).
            BBPointF ptStart = new BBPointF(((StartPoint.X - pGroupBox.X) * pScaleX) + pOffsetX + pGroupBox.X, ((StartPoint.Y - pGroupBox.Y) * pScaleY) + pOffsetY + pGroupBox.Y);
            BBPointF ptEnd = new BBPointF(((EndPoint.X - pGroupBox.X) * pScaleX) + pOffsetX + pGroupBox.X, ((EndPoint.Y - pGroupBox.Y) * pScaleY) + pOffsetY + pGroupBox.Y);
            SetLinePoints(ptStart, ptEnd);

            this.ReformatMeasure();

            if (pScaleProperties)
            {
                // Line-width-type properties use the smaller of the two scales, so a non-uniform
                // stretch never makes them thicker than the narrower axis allows.
                this.ApplyScaleFactor(Math.Min(pScaleX, pScaleY));
            }

            Rebuild();
        }

        public override void ApplyScaleFactor(float pScaleFactor)
        {
            base.ApplyScaleFactor(pScaleFactor);

            // The leader length and extension are scaled together with the border, which keeps the
            // dimension leaders in proportion to the resized line.
            m_fLeaderLength *= pScaleFactor;
            m_fLeaderExtention *= pScaleFactor;
            // Only free-text dimension captions scale their font. A measurement caption is rebuilt
            // from numbers and keeps its own style.
            if (this.LineType == LineTypeEnum.LineDimension && !this.IsMeasure && m_oRichText != null)
            {
                m_oRichText.Body.ApplyScaleFactor(pScaleFactor);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pControlPoint"></param>
        /// <param name="pPoint"></param>
        public override void MoveControlPoint(ControlPoint pControlPoint, BBPointF pPoint)
        {
            // A group scale handle is handed to the base class, which moves the whole selection.
            // The start and end handles below move single points only.
            if (pControlPoint.Group && pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
            {
                base.MoveControlPoint(pControlPoint, pPoint);

                return;
            }

            if (Subject == MEASURE_LENGTH_MIGRATION && this.m_oMeasure == null)
            {
                this.Measure = Measure.MigrateMeasurement(this);
            }

            ControlPointData CPD = ControlPointData;

            if (pControlPoint == CPD.ControlPointLowerLeft)
            {
                SetLinePoints(pPoint, EndPoint);
            }
            else if (pControlPoint == CPD.ControlPointUpperRight)
            {
                SetLinePoints(StartPoint, pPoint);
            }

            // Reformat runs for every other handle as well, including the leader height handle,
            // which changes neither point here.
            this.ReformatMeasure();
        }

        /// <summary>
        /// 
        /// </summary>
        protected override void CreateDefault()
        {
            base.CreateDefault();

            m_oDict[KEY_SUBTYPE] = new PDFName(ANNOT_LINE);
            // The default line runs from (0, 0) to (100, 100).
            m_oDict[KEY_LINE] = new PDFArray(new PDFObject[] { new PDFNumberInt(0), new PDFNumberInt(0), new PDFNumberInt(100), new PDFNumberInt(100) });
        }

        //Note that this angle is ccw but the LineAngle Property is backwards from this
        // due to the dimension angle needing to be the same.
        public float LineAngle
        {
            get
            {
                return GraphicUtil.CircleATan(StartPoint, EndPoint) * 180.0f / (float)Math.PI;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private void CheckFlipText()
        {
            // The text orientation takes account of any user flip and the page rotation. When the
            // resulting angle points into the left half-plane, the line is flipped so that its
            // caption never reads upside down.
            float fOrientation = GraphicUtil.CircleATan(StartPoint, EndPoint);

            if (m_bFlippered)
            {
                fOrientation = AddAngles(fOrientation, (float)Math.PI);
            }

            switch (m_oPage.Rotate)
            {
                case 90:
                    fOrientation = AddAngles(fOrientation, -(float)Math.PI / 2);
                    break;

                case 180:
                    fOrientation = AddAngles(fOrientation, (float)Math.PI);
                    break;

                case 270:
                    fOrientation = AddAngles(fOrientation, (float)Math.PI / 2);
                    break;
            }

            float rAngle = (float)Math.PI / 2;
            float rAngle3 = 3 * ((float)Math.PI / 2);

            // CompareLargeEpsilon is used at the vertical angles so that near-vertical lines do
            // not flip back and forth. Exactly 90° never flips, while exactly 270° always does.
            var atRight = BBMath.CompareLargeEpsilon(fOrientation, rAngle) == 0;
            var atLeft = BBMath.CompareLargeEpsilon(fOrientation, rAngle3) == 0;

            // The check covers angles strictly between 90° and 270°, excluding values near 90° and
            // including values near 270°. An angle of 180°, pointing left, flips.
            if ((fOrientation > (Math.PI / 2) && fOrientation < 3 * (Math.PI / 2) && !atRight) || atLeft)
            {
                FlipTextPrivate();
            }
        }

        /// <summary>
        /// Gets the un-rotated caption bounds, or BBRectangleF.Empty if the caption is empty or does not exist
        /// </summary>
        /// <returns>The bounds of the current caption</returns>
        public BBRectangleF GetUnrotatedCaptionBounds()
        {
            if (m_oRichText == null || m_oRichText.Count == 0 || !m_bCaption)
            {
                return BBRectangleF.Empty;
            }

            BBPointF oCaptionLocation = this.CaptionPosition;
            BBSizeF oSize = BBSizeF.Empty;
            var oRect = new BBRectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue); //huge rect for preferred size calculations
            var oRVR = new PCBRTRenderer(m_oRichText, oRect, null, ARTRenderer.DisplayModeEnu.LeaderLine);

            // Turns out that our GDI based rendering attempts wordwrapping even for "empty" rects. Thus we have
            // to tell it to not wordwrap, or else if the caption is too wide, we will wind up with an extra line of text
            oSize = oRVR.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);

            return new BBRectangleF(oCaptionLocation.X - oSize.Width / 2.0f,
                                    oCaptionLocation.Y - oSize.Height / 2.0f,
                                    oSize.Width, oSize.Height);
        }

        /// <param name="unrotatedCaptionBounds">The dimension caption bounding rectangle.</param>
        /// <returns>True if this line is blocked in some manner by the caption</returns>
        public bool CaptionIsIntersectingLine(BBRectangleF unrotatedCaptionBounds)
        {
            return CaptionIsIntersectingLine(unrotatedCaptionBounds, m_oLinePoints);
        }

        internal static bool CaptionIsIntersectingLine(BBRectangleF unrotatedCaptionBounds, LinePoints linePoints)
        {
            if (unrotatedCaptionBounds.IsEmpty)
            {
                return false;
            }

            BBPointF oCenterCaptionPt = unrotatedCaptionBounds.CenterPoint;
            //check to see if caption falls outside line (when short line or steep line, etc)
            if (GraphicUtil.LineLength(linePoints.StartMid, linePoints.EndMid) < unrotatedCaptionBounds.Width)
            {
                if (GraphicUtil.LineLength(GraphicUtil.MidPoint(linePoints.StartMid, linePoints.EndMid), oCenterCaptionPt) > unrotatedCaptionBounds.Height)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return GraphicUtil.LineRectIntersect(unrotatedCaptionBounds, linePoints.StartMid, linePoints.EndMid, false);
            }
        }

        public override bool TryGetSnappedCaptionRotation(out float snappedCaptionRotation)
        {
            snappedCaptionRotation = this.CaptionRotation;
            if (this.CaptionIsIntersectingLine(this.GetUnrotatedCaptionBounds()))
            {
                // A blocking caption snaps to the line angle, with the sign reversed to match the
                // caption rotation sense.
                snappedCaptionRotation = -this.LineAngle;
                return true;
            }

            return false;
        }

        public override void DrawProperties(APDFGraphics pPDFGraphics, BBRectangle pRect)
        {
            if (m_fBorderWidth != 0)
            {
                IPDFPen pPen = pPDFGraphics.CreatePen(Color, m_fBorderWidth);
                if (m_eBorderStyle == BorderStyleEnu.Dashed)
                {
                    pPen.SetDashPattern(m_fBorderPattern, 0);
                }

                int iMiddle = (pRect.Y + (pRect.Height / 2));
                BBPoint oStart = new BBPoint(pRect.X + 8, iMiddle);
                BBPoint oEnd = new BBPoint(pRect.X + pRect.Width - 8, iMiddle);

                pPDFGraphics.DrawLine(pPen, oStart, oEnd);

                float fEndArrowAdjust = m_fBorderWidth;
                if (m_eLineType == LineTypeEnum.LineDimension)
                {
                    int iHalfHeight = pRect.Y + (pRect.Height / 4);
                    int iHalfHeight2 = pRect.Y + (pRect.Height);
                    pPDFGraphics.DrawLine(pPen, oStart.X, iHalfHeight, oStart.X, iHalfHeight2);
                    pPDFGraphics.DrawLine(pPen, oEnd.X, iHalfHeight, oEnd.X, iHalfHeight2);
                    // The dimension preview draws ticks and moves its arrows in by three border
                    // widths, where the plain preview uses one.
                    fEndArrowAdjust *= 3;
                }

                //start arrow
                IPDFGraphicsPath oPathS = pPDFGraphics.CreateGraphicsPathEndPoint(oStart, oEnd, this.StartLine, fEndArrowAdjust);
                //end arrow
                IPDFGraphicsPath oPathE = pPDFGraphics.CreateGraphicsPathEndPoint(oEnd, oStart, this.EndLine, fEndArrowAdjust);

                if (!AnnotationCircle.IsColorTransparent(m_oInteriorColor))
                {
                    IPDFBrush pBrush = pPDFGraphics.CreateBrush(m_oInteriorColor);
                    pPDFGraphics.FillPath(pBrush, oPathS);
                    pPDFGraphics.FillPath(pBrush, oPathE);
                    pBrush.Dispose();
                }

                pPDFGraphics.DrawPath(pPen, oPathS);
                pPDFGraphics.DrawPath(pPen, oPathE);
                oPathS.Dispose();
                oPathE.Dispose();
                pPen.Dispose();
            }
        }

        /// <summary>
        /// A line also counts as a measure when its subject still carries the old
        /// length-measurement text, even though no measure object is attached yet. The move and
        /// control-point paths migrate such a line on its first edit.
        /// </summary>
        public override bool IsMeasure => m_oMeasure != null || m_sSubject == MEASURE_LENGTH_MIGRATION;

        /// <summary>
        /// Used in situations where we need to pull the length measurement from the contents, Area Measurements.
        /// This is a choppy situation and where I would have liked to have only dealt with the values of the actual
        /// measurements, but in this case I can't be sure that the values refered to in the contents are the exact
        /// same values as the object, there is no guarantee.  We have to assume that the contents are correct.
        /// 
        /// This function is very tightly coupled to UpdateAreaMeasurement_V2
        /// </summary>
        /// <returns>String representation of the length</returns>
        private string PullLengthFromContent()
        {
            // The contents are split on carriage returns. The line that follows the label line is
            // taken as the length, and any text up to and including the first '=' is removed. For
            // "Wall\rL = 12 ft" with label "Wall", the result is "12 ft". If the label is not
            // found, IndexOf gives -1 and the first line is used. If nothing follows the label,
            // the result is an empty string.
            var sLength = new List<string>(m_sContents.Split('\r'));
            int length = (sLength.IndexOf(m_sLabel) + 1);
            string s = length < sLength.Count ? sLength[length] : "";
            if (s.Contains("="))
            {
                s = s.Substring(s.IndexOf("=") + 1).Trim();
            }

            return s;
        }

        public override ViewPort GetAnnotationViewPort()
        {
            return Page.ViewPortAtPoint(this.StartPoint);
        }

        public override DradeZa.Measurement.Measure GetAnnotationMeasure()
        {
            return m_oPage.FindEmbeddedMeasure(StartPoint);
        }

        /// <summary>
        /// Takes the measurement from the line's context, the measure of the viewport at its start
        /// point (also in a document that cannot be edited), and reformats its measurement text from it.
        /// </summary>
        public void OverrideMeasurementFromContext()
        {
            ReformatMeasure(true, true);
        }

        /// <summary>
        ///
        /// </summary>
        public override void ReformatMeasure(bool forceUpdate = false, bool forceGetViewportMeasureInReadOnlyDocument = false)
        {
            // Clearing the remembered points makes the next RebuildData skip the contents-driven
            // remeasure. Contents written by this method must not be read back as a user edit.
            m_oLastStartPoint = m_oLastEndPoint = BBPointF.Empty;

            // The '|' binds tighter than '&&' here, so the viewport measure is refreshed when this
            // is a measure and either the document can be edited or the caller forces it for a
            // read-only document.
            if (this.IsMeasure && this.Document.DocSecurityFlags.CanEdit | forceGetViewportMeasureInReadOnlyDocument)
            {
                UpdateViewportMeasure(this.StartPoint, forceUpdate);
            }

            if (m_oMeasure == null)
            {
                return;
            }

            float fDepth;
            if (m_oDepthUnit != null)
            {
                var sc = m_oDepthUnit[0];

                // The depth is stored in its own unit and converted into the measure's target unit
                // before use. With a target conversion of 12 and a depth-unit conversion of 1, a
                // stored depth of 2 becomes 24.
                fDepth = m_fDepth * (m_oMeasure.TargetUnitConversion / sc.Conversion);
            }
            else
            {
                fDepth = m_fDepth;
            }

            var sb = new StringBuilder();
            this.AppendLabel(sb);

            //a perimiter can be confussed with a length measurement, check to make sure we are not printing twice
            string sKey = string.Empty;
            // The perimeter prefix is added only when the contents hold more than one line,
            // perimeter is one of several enabled types, and the case of the value 130 with an
            // empty label does not apply. In that case the length alone is printed without a
            // prefix.
            if (this.ExpectedNumberOfContentsLines > 1 && (this.MeasurementTypes & MEASUREMENT_PERIMETER) != 0 && this.MeasurementTypes != MEASUREMENT_PERIMETER)
            {
                //check the case where we have a length set, and the label is the only contents, the length is the only thing that matters
                if (this.MeasurementTypes != 130u || !string.IsNullOrEmpty(this.Label))
                {
                    //otherwise this is the standard case label/length/perimeter/depth/area
                    sKey = CoreLoc.Regional.StrPerimeterFirstLetter;
                }
            }

            float fPerimiter = 0.0f;
            if ((MeasurementTypes & MEASUREMENT_PERIMETER) != 0)
            {
                //length is the only thing printing
                fPerimiter = GetLengthScaled();
                AppendMeasurement(sb, sKey, m_oMeasure.FormatDistanceScaled(fPerimiter));
            }
            if (!BBMath.IsZero(fDepth) && (MeasurementTypes & MEASUREMENT_DEPTH) != 0)
            {
                AppendMeasurement(sb, CoreLoc.Regional.StrDepthFirstLetter, this.FormattedDepth);
            }
            // Wall area is the scaled length times depth, so it is written only when the depth is
            // non-zero.
            if (!BBMath.IsZero(fDepth) && (MeasurementTypes & MEASUREMENT_AREA) != 0)
            {
                //length is the only thing other than depth printing
                if (fPerimiter == 0.0f)
                {
                    fPerimiter = GetLengthScaled();
                }
                AppendMeasurement(sb, CoreLoc.Regional.StrWallAreaFirstLetters, m_oMeasure.FormatAreaScaled(fPerimiter, fDepth));
            }

            AppendSlope(sb);

            // update the annotation contents with the new measurement information
            // note that for optimization the contents were never parsed.
            this.Contents = sb.ToString();
        }

        internal static ComputedLinePositions InitializeMainForm(GroupFormObject gfo, LineAppearanceOptions options)
        {
            ComputedLinePositions results = new ComputedLinePositions();
            FormObject mainForm = gfo.Main;

            PDFContentBuilder pb = new PDFContentBuilder();

            //If opacity is default then be sure to remove extended graphics state dictionary       
            if (options.Opacity != 1f)
            {
                var egs = GetExtendedGraphicsState(mainForm);
                egs.AlphaFill = options.Opacity;
                egs.AlphaStroke = options.Opacity;
                pb.SetGraphicsState(EXTENDED_GRAPHICS_STATE_NAME);
            }
            else if (mainForm.GetResource(RES_KEY_EXTGSTATE, EXTENDED_GRAPHICS_STATE_NAME) is PDFDictionary)
            {
                mainForm.SetResourcePtr(RES_KEY_EXTGSTATE, EXTENDED_GRAPHICS_STATE_NAME, null);
            }

            pb.SetStrokeRGB(options.Color);
            if (!AnnotationCircle.IsColorTransparent(options.InteriorColor))
            {
                pb.SetFillRGB(options.InteriorColor);
            }
            pb.SetLineWidth(options.BorderWidth);

            if (options.BorderStyle == BorderStyleEnu.Dashed)
            {
                pb.SetDashPattern(options.BorderPatternUnscaled, 0);
            }

            if (options.LineType == LineTypeEnum.LineDimension)
            {
                //first calculate the angle of the line, defines all else
                float angle = options.LineAngle;

                //compute the heights first by making sure the rich text isn't going to shrink it below the minimum
                PCBRTRenderer pcb = null;
                BBSizeF minSize = BBSizeF.Empty;
                if (options.RichText != null && options.RichText.Count > 0 && options.Caption)
                {
                    var textBox = new BBRectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue); //huge rect for preferred size calculations
                    pcb = new PCBRTRenderer(options.RichText, textBox, pb, ARTRenderer.DisplayModeEnu.LeaderLine);

                    // Turns out that our GDI based rendering attempts wordwrapping even for "empty" rects. Thus we have
                    // to tell it to not wordwrap, or else if the caption is too wide, we will wind up with an extra line of text
                    minSize = pcb.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);//'min size' for this box at 12pt

                    // We used to drop the font size to 10pt here if our minSize.Width was greater than its width... 
                    // but this is PCB, and there's no real logical way to fix this because we don't know what the font size is
                    // supposed to be, *or* how wide the box is (we don't know the LineLength yet.).
                    // Ultimately not that big a deal though cause we should already know it's too big to fit and hence the outside 
                    // tick mark stuff is already happening which no one should notice anyway because they are measuring something
                    // really small along the lines of this situation to begin with.
                }

                // A diamond end uses a fixed extension beyond the dimension line in place of the
                // leader extension, so the leader reaches past the larger shape.
                float startArrowDim = options.StartLine == LineEndEnum.Diamond ? 7.2000003f : options.LeaderExtention;
                float endArrowDim = options.EndLine == LineEndEnum.Diamond ? 7.2000003f : options.LeaderExtention;

                var start2 = GraphicUtil.GetNormalFromLine(options.StartPoint, options.EndPoint, -options.LeaderLength - startArrowDim);
                var end2 = GraphicUtil.GetNormalFromLine(options.EndPoint, options.StartPoint, options.LeaderLength + endArrowDim);
                var start3 = start2;
                var end3 = end2;

                // With a negative leader length the leaders grow on the other side, so the
                // extension sign is reversed to keep the overshoot beyond the dimension line.
                if (options.LeaderLength < 0)
                {
                    start3 = GraphicUtil.GetNormalFromLine(options.StartPoint, options.EndPoint, -options.LeaderLength + startArrowDim);
                    end3 = GraphicUtil.GetNormalFromLine(options.EndPoint, options.StartPoint, options.LeaderLength - endArrowDim);
                }

                float fLength = GraphicUtil.LineLength(options.StartMid, options.EndMid);

                pb.MoveTo(options.StartPoint);
                pb.LineTo(start3);
                pb.Stroke();

                pb.MoveTo(options.EndPoint);
                pb.LineTo(end3);
                pb.Stroke();

                BBPointF captionCenter = BBPointF.Empty;
                BBPointF[] mCorners = new BBPointF[] { BBPointF.Empty, BBPointF.Empty, BBPointF.Empty, BBPointF.Empty };

                BBRectangleF tb = BBRectangleF.Empty;

                bool doesntInterset = true;
                bool outsideEndpoints = false;

                if (pcb != null)
                {
                    BBPointF firstCaptionPos = BBPointF.Empty;
                    BBPointF lastCaptionPos = BBPointF.Empty;

                    // Make sure we can fit the text between the endpoints of the (possibly) not rendered (due to interference with the maybe not rendered text if ShowCaptionLeader() false) leaders
                    // Note that the Dimension Line Caption does not appear to take the LeaderExtention at all into consideration in it's calculations. If you change this, other fixups will be required.                    
                    if (minSize.Width > fLength)
                    {
                        float startLineScale = GetKeyLengthV(options.StartLine, options.BorderWidth, options.StartLineScale > 0 ? options.StartLineScale : options.BorderWidth);
                        float endLineScale = GetKeyLengthV(options.EndLine, options.BorderWidth, options.EndLineScale > 0 ? options.EndLineScale : options.BorderWidth);
                        float maxHeight = Math.Max(startLineScale, endLineScale);

                        if (options.LeaderLength >= 0)
                        {
                            firstCaptionPos = GraphicUtil.GetNormalFromLine(options.StartMid, options.EndMid, -(minSize.Height / 2) - maxHeight - options.BorderWidth);
                            lastCaptionPos = GraphicUtil.GetNormalFromLine(options.EndMid, options.StartMid, minSize.Height / 2 + maxHeight + options.BorderWidth);
                        }
                        else
                        {
                            // On the negative-leader side only a quarter of the caption height is
                            // used, so the caption sits closer to the line there than on the
                            // positive side.
                            firstCaptionPos = GraphicUtil.GetNormalFromLine(options.StartMid, options.EndMid, minSize.Height / 4 + maxHeight + options.BorderWidth);
                            lastCaptionPos = GraphicUtil.GetNormalFromLine(options.EndMid, options.StartMid, -(minSize.Height / 4) - maxHeight - options.BorderWidth);
                        }
                    }

                    //If the line is blocking the box in some manner then don't rotate the caption box, and don't leader the box
                    if (!firstCaptionPos.IsEmpty)
                    {
                        captionCenter = new BBPointF((firstCaptionPos.X + lastCaptionPos.X) / 2, (firstCaptionPos.Y + lastCaptionPos.Y) / 2);
                    }
                    else
                    {
                        captionCenter = GraphicUtil.MidPoint(options.StartMid, options.EndMid);
                    }

                    // Assign the calculated default caption position
                    results.DefaultCaptionPosition = captionCenter;

                    // Adjust the upper left corner of the caption by CO
                    captionCenter = new BBPointF(captionCenter.X - options.CaptionOffset.X, captionCenter.Y - options.CaptionOffset.Y);

                    tb = new BBRectangleF(captionCenter.X - minSize.Width / 2, captionCenter.Y - minSize.Height / 2, minSize.Width, minSize.Height);
                    // The result is true when the caption box meets the dimension line. With no
                    // manual rotation, only such a caption is turned to the line angle. A caption
                    // that does not meet the line stays level and gets a leader below.
                    doesntInterset = AnnotationLine.CaptionIsIntersectingLine(tb, options.LinePoints);

                    float captionAngle = 0;
                    if (options.CaptionRotation == CR_NOROTATION)
                    {
                        if (doesntInterset)
                        {
                            captionAngle = angle;
                        }
                    }
                    else
                    {
                        // A manual caption rotation replaces the automatic choice. It is negated
                        // because the stored rotation runs in the opposite sense to the matrix
                        // rotation.
                        captionAngle = -options.CaptionRotation;
                    }

                    BBMatrix captionMatrix = BBMatrix.Identity;
                    captionMatrix.RotateAt(captionAngle, captionCenter);
                    pb.Push();
                    pb.TransformMatrix(captionMatrix);

                    if (options.BorderStyle == BorderStyleEnu.Dashed)
                    {
                        // Dashes are cleared so the caption text is not drawn dashed. The dash
                        // pattern is set again before each leader is stroked.
                        pb.SetDashPattern(new float[] { }, 0);
                    }
                    options.RichText.Render(pcb, mainForm, tb, true);

                    mCorners = new BBPointF[] { new BBPointF(tb.Left, tb.Top), new BBPointF(tb.Right, tb.Top), new BBPointF(tb.Right, tb.Bottom), new BBPointF(tb.Left, tb.Bottom) };

                    // Transform the corners so they hit test in the new space
                    captionMatrix.TransformPoints(mCorners);

                    Polygon annBBox = new Polygon(new List<BBPointF>() { mCorners[0], mCorners[1], mCorners[2], mCorners[3] });
                    Polygon startTick = new Polygon(new List<BBPointF>() { options.StartMid, options.EndMid });

                    // Check to see if the Caption Box is "weird" such that it crosses the start or end ticks to check in marginals start/end need to be outside the caption.
                    if (annBBox.FindAllIntersections(startTick))
                    {
                        outsideEndpoints = true;
                    }

                    // The bounding box is extended by both the unrotated box and the rotated
                    // corners, so the appearance box holds the caption at any angle.
                    pb.ExtendBoundingBox(tb);
                    foreach (BBPointF point in mCorners)
                    {
                        pb.ExtendBoundingBox(point);
                    }

                    pb.Pop();
                }

                float startKeyLength = AnnotationLine.GetKeyLengthH(options.StartLine, options.StartLineScale > 0 ? options.StartLineScale : options.BorderWidth);
                float endKeyLength = AnnotationLine.GetKeyLengthH(options.EndLine, options.EndLineScale > 0 ? options.EndLineScale : options.BorderWidth);

                bool tooShort = false;

                // When line is too short to show ticks and text box, just show the start/end mids with the caption.
                if (options.StartLine == LineEndEnum.LineDimension || options.StartLine == LineEndEnum.OpenArrow)
                {
                    if (options.EndLine == LineEndEnum.LineDimension || options.EndLine == LineEndEnum.OpenArrow)
                    {
                        // The line counts as too short when the space left after the caption is
                        // less than one and a half times both end lengths. With a 40-point line, a
                        // 20-point caption and ends of 6 each, 20 < 18 is false, so the line is
                        // not too short.
                        if ((fLength - tb.Width) < startKeyLength * 1.5f + endKeyLength * 1.5f)
                        {
                            tooShort = true;
                        }
                    }
                }

                Polygon startEndCapPoly = null;
                Polygon endEndCapPoly = null;
                if (options.LineStyleData != null)
                {
                    // A custom line style needs the end-cap polygons before the body is drawn, so
                    // that the body can stop at the caps. Without a line style the ends are drawn
                    // later, on top.
                    DrawLineEnds(pb, options, tooShort, out startEndCapPoly, out endEndCapPoly);
                }

                if (tooShort)
                {
                    var lp = new AnnotationLine.LinePoints(options.StartPoint, options.EndPoint, options.LineType, options.StartLine, options.EndLine, options.BorderWidth, options.LeaderLength, true);
                    // In the short layout the ends point outward, and each tick runs from the mid
                    // point out to twice the end length. The region between the mid points is left
                    // for the caption.
                    BBPointF tick1 = GraphicUtil.GetLineIndent(lp.StartMid, lp.EndMid, startKeyLength * 2.0f);
                    BBPointF tick2 = GraphicUtil.GetLineIndent(lp.EndMid, lp.StartMid, endKeyLength * 2.0f);

                    pb.MoveTo(lp.StartMid);
                    pb.LineTo(tick1);
                    pb.Stroke();

                    pb.MoveTo(lp.EndMid);
                    pb.LineTo(tick2);
                    pb.Stroke();
                }
                else if (outsideEndpoints)
                {
                    // Each half of the split line stops LEADER_LENGTH_TEXT_GAPPER points before
                    // the caption edge. A 100-point distance to a caption 40 points wide gives 100
                    // - 20 - 2 = 78.
                    float lines_finalLength = GraphicUtil.LineLength(options.StartMid, tb.CenterPoint) - (tb.Width / 2) - LEADER_LENGTH_TEXT_GAPPER;
                    float startLpEndDistance = 0;
                    if (options.LineStyleData != null)
                    {
                        startLpEndDistance = MeasurementHelpers.GetLineStyleMaxLength(options.LineStyleData);
                        lines_finalLength = lines_finalLength - (startLpEndDistance / 2);
                    }

                    // if the added length of first line + the text rect would go beyond the distance between tics, its
                    // displaying weird, just default to the tics zero length in this case
                    if (GraphicUtil.LineLength(tb.CenterPoint, options.EndMid) + (tb.Width / 2) > GraphicUtil.LineLength(options.StartMid, options.EndMid))
                    {
                        lines_finalLength = 0;
                    }

                    BBPointF inside = GraphicUtil.GetLineIndent(options.StartMid, options.EndMid, -lines_finalLength);
                    if (options.LineStyleData == null)
                    {
                        pb.MoveTo(options.StartMid);
                        pb.LineTo(inside);
                        pb.Stroke();
                    }
                    else
                    {
                        // A styled line starts behind its end-cap polygon, by half of the longest
                        // pattern element, so the pattern does not overlap the cap.
                        var from = options.StartMid + MeasurementHelpers.GetPolygonOffsetAlongLine(options.StartMid, options.EndMid, startEndCapPoly, startLpEndDistance / 2);
                        var points = new List<PolyPointItem>();
                        points.Add(new PolyPointItem(from));
                        points.Add(new PolyPointItem(inside));
                        options.LineStyleData.Render(options.PageRotation, gfo.Main, pb, points, false, options.Color, options.BorderWidth, options.Opacity, options.Opacity);
                    }

                    lines_finalLength = GraphicUtil.LineLength(options.EndMid, tb.CenterPoint) - (tb.Width / 2) - LEADER_LENGTH_TEXT_GAPPER;

                    if (options.LineStyleData != null)
                    {
                        lines_finalLength = lines_finalLength - (startLpEndDistance / 2);
                    }

                    // if the added length of first line + the text rect would go beyond the distance between tics, its
                    // displaying weird, just default to the tics zero length in this case
                    if (GraphicUtil.LineLength(tb.CenterPoint, options.StartMid) + (tb.Width / 2) > GraphicUtil.LineLength(options.StartMid, options.EndMid))
                    {
                        lines_finalLength = 0;
                    }

                    inside = GraphicUtil.GetLineIndent(options.EndMid, options.StartMid, -lines_finalLength);
                    if (options.LineStyleData == null)
                    {
                        pb.MoveTo(options.EndMid);
                        pb.LineTo(inside);
                        pb.Stroke();
                    }
                    else
                    {
                        var from = options.EndMid - MeasurementHelpers.GetPolygonOffsetAlongLine(options.StartMid, options.EndMid, endEndCapPoly, startLpEndDistance / 2);
                        var points = new List<PolyPointItem>();
                        points.Add(new PolyPointItem(inside));
                        points.Add(new PolyPointItem(from));
                        options.LineStyleData.Render(options.PageRotation, gfo.Main, pb, points, false, options.Color, options.BorderWidth, options.Opacity, options.Opacity);
                    }
                }
                else
                {
                    if (options.LineStyleData == null)
                    {
                        pb.MoveTo(options.StartMid);
                        pb.LineTo(options.EndMid);
                        pb.Stroke();
                    }
                    else
                    {
                        float startLpEndDistance = MeasurementHelpers.GetLineStyleMaxLength(options.LineStyleData);
                        var from = options.StartMid + MeasurementHelpers.GetPolygonOffsetAlongLine(options.StartMid, options.EndMid, startEndCapPoly, startLpEndDistance / 2);
                        var to = options.EndMid - MeasurementHelpers.GetPolygonOffsetAlongLine(options.StartMid, options.EndMid, endEndCapPoly, startLpEndDistance / 2);

                        var points = new List<PolyPointItem>();
                        points.Add(new PolyPointItem(from));
                        points.Add(new PolyPointItem(to));
                        options.LineStyleData.Render(options.PageRotation, gfo.Main, pb, points, false, options.Color, options.BorderWidth, options.Opacity, options.Opacity);
                    }
                }

                if (options.BorderStyle == BorderStyleEnu.Dashed)
                {
                    pb.SetDashPattern(new float[] { }, 0);
                }

                if (options.LineStyleData == null)
                {
                    Polygon junk1, junk2;
                    DrawLineEnds(pb, options, tooShort, out junk1, out junk2);
                }

                //Draw leader line
                if (options.ShowCaptionLeader)
                {
                    if (!doesntInterset)
                    {
                        // Handle LineTypeDimension where caption matrix is rotated by either
                        // a manual user rotation or has been detected to be rectangle intersecting.
                        BBPointF textLineStart = GraphicUtil.MidPoint(options.StartMid, options.EndMid);
                        float distanceToTextLine = GraphicUtil.DistanceToLine(options.StartMid, options.EndMid, captionCenter);
                        BBPointF textLineEnd = GraphicUtil.GetNormalFromLine(textLineStart, options.EndMid, -distanceToTextLine);
                        BBPointF textLineOppositeEnd = captionCenter;

                        Polygon startLine = new Polygon(new List<BBPointF>() { options.StartPoint, start3 });
                        Polygon endLine = new Polygon(new List<BBPointF>() { options.EndPoint, end3 });
                        Polygon textLine = new Polygon(new List<BBPointF>() { textLineEnd, textLineOppositeEnd });

                        // Check line intersection from annotation considering line ends since
                        // out of the picture ends do not compose the annotation. We do not consider
                        // the normal lines extending from the measurement ticks since those
                        // are the indicators to be checking against.
                        if (startEndCapPoly != null && (textLine.FindAllIntersections(startLine) || textLine.FindAllIntersections(startEndCapPoly)))
                        {
                            textLineStart = options.StartMid;
                            distanceToTextLine = GraphicUtil.DistanceToLine(options.StartPoint, start3, captionCenter);
                            textLineEnd = GraphicUtil.GetLineIndent(options.StartMid, options.EndMid, options.LeaderLength >= 0 ? distanceToTextLine : -distanceToTextLine);
                        }
                        else if (endEndCapPoly != null && (textLine.FindAllIntersections(endLine) || textLine.FindAllIntersections(endEndCapPoly)))
                        {
                            textLineStart = options.EndMid;
                            distanceToTextLine = GraphicUtil.DistanceToLine(options.EndPoint, end3, captionCenter);
                            textLineEnd = GraphicUtil.GetLineIndent(options.EndMid, options.StartMid, options.LeaderLength >= 0 ? -distanceToTextLine : distanceToTextLine);
                        }

                        // If we have a rotation, and the caption line is intersecting
                        // the caption rectangle itself, then place caption line back to
                        // the text location without the caption rect offset.
                        BBPointF newMatrixLineEnd = FindTextLineIntersection(textLineStart, textLineEnd, mCorners);
                        if (!newMatrixLineEnd.IsEmpty)
                        {
                            textLineEnd = textLineOppositeEnd = newMatrixLineEnd;
                        }
                        else
                        {
                            newMatrixLineEnd = FindTextLineIntersection(textLineEnd, textLineOppositeEnd, mCorners);
                            if (!newMatrixLineEnd.IsEmpty)
                            {
                                textLineOppositeEnd = newMatrixLineEnd;
                            }
                        }

                        if (options.BorderStyle == BorderStyleEnu.Dashed)
                        {
                            pb.SetDashPattern(options.BorderPatternUnscaled, 0);
                        }

                        // rotate the leader line to caption line.
                        pb.MoveTo(textLineStart);
                        pb.LineTo(textLineEnd);
                        if (textLineOppositeEnd != textLineEnd)
                        {
                            pb.LineTo(textLineOppositeEnd);
                        }
                        pb.Stroke();

                        if (options.BorderStyle == BorderStyleEnu.Dashed)
                        {
                            pb.SetDashPattern(new float[] { }, 0);
                        }
                    }
                }
            }
            else
            {
                if (options.LineStyleData != null)
                {
                    var points = new List<PolyPointItem>();
                    points.Add(new PolyPointItem(options.StartPoint));
                    points.Add(new PolyPointItem(options.EndPoint));
                    options.LineStyleData.Render(options.PageRotation, gfo.Main, pb, points, false, options.Color, options.BorderWidth, options.Opacity, options.Opacity);
                }
                else
                {
                    pb.MoveTo(options.StartPoint);
                    pb.LineTo(options.EndPoint);
                    pb.Stroke();
                }

                if (options.BorderStyle == BorderStyleEnu.Dashed)
                {
                    pb.SetDashPattern(new float[] { }, 0);
                }

                // Plain and arrow lines size each end from its own scale when that is positive,
                // and otherwise from the border width, in both cases times the shared arrow
                // multiplier.
                float startArrowKey = options.StartLineScale > 0 ? options.StartLineScale * ANNOTATION_ARROW_SIZE_MULTIPLIER : options.BorderWidth * ANNOTATION_ARROW_SIZE_MULTIPLIER;
                float endArrowKey = options.EndLineScale > 0 ? options.EndLineScale * ANNOTATION_ARROW_SIZE_MULTIPLIER : options.BorderWidth * ANNOTATION_ARROW_SIZE_MULTIPLIER;
                Annotation.BuildEndPoint(pb, options.StartPoint, options.EndPoint, options.StartLine, startArrowKey, options.InteriorColor);
                Annotation.BuildEndPoint(pb, options.EndPoint, options.StartPoint, options.EndLine, endArrowKey, options.InteriorColor);
            }

            gfo.MainPCB = pb;

            // The bounding box includes the border width, so strokes on the edge are not clipped.
            gfo.BBox = gfo.MainPCB.GetBoundingBox(options.BorderWidth);

            return results;
        }

        private static void DrawLineEnds(PDFContentBuilder pcb, LineAppearanceOptions options, bool outsideLineCaps, out Polygon startCapPoly, out Polygon endCapPoly)
        {
            float cstart = options.StartLineScale > 0 ? options.StartLineScale * ANNOTATION_ARROW_SIZE_MULTIPLIER : options.BorderWidth * ANNOTATION_ARROW_SIZE_MULTIPLIER;
            float cend = options.EndLineScale > 0 ? options.EndLineScale * ANNOTATION_ARROW_SIZE_MULTIPLIER : options.BorderWidth * ANNOTATION_ARROW_SIZE_MULTIPLIER;

            // Adjusted outside for long linestyles
            if (outsideLineCaps)
            {
                var lp = new LinePoints(options.StartPoint, options.EndPoint, options.LineType, options.StartLine, options.EndLine, options.BorderWidth, options.LeaderLength, true);
                BBPointF mid = lp.StartMid;
                float distX = lp.EndMid.X - mid.X;
                float distY = lp.EndMid.Y - mid.Y;

                // The outside end is aimed at a point mirrored through the mid point, which turns
                // the end shape away from the line.
                BBPointF doOutside = new BBPointF(mid.X - distX, mid.Y - distY);
                startCapPoly = Annotation.BuildEndPoint(pcb, mid, doOutside, options.StartLine, cstart, options.InteriorColor);

                doOutside = lp.EndMid;
                distX = lp.StartMid.X - doOutside.X;
                distY = lp.StartMid.Y - doOutside.Y;

                mid = new BBPointF(doOutside.X - distX, doOutside.Y - distY);
                endCapPoly = Annotation.BuildEndPoint(pcb, doOutside, mid, options.EndLine, cend, options.InteriorColor);
            }
            else
            {
                // Offset backwards to overlap out the mids for hollow ends
                if (options.StartLine == LineEndEnum.Square || options.StartLine == LineEndEnum.Diamond2)
                {
                    BBPointF overlap_midForDiamond = GraphicUtil.GetLineIndent(options.StartMid, options.EndMid, options.BorderWidth);
                    startCapPoly = Annotation.BuildEndPoint(pcb, overlap_midForDiamond, options.EndMid, options.StartLine, cstart, options.InteriorColor);
                }
                else
                {
                    startCapPoly = Annotation.BuildEndPoint(pcb, options.StartMid, options.EndMid, options.StartLine, cstart, options.InteriorColor);
                }

                if (options.EndLine == LineEndEnum.Square || options.EndLine == LineEndEnum.Diamond2)
                {
                    BBPointF overlap_midForDiamond = GraphicUtil.GetLineIndent(options.EndMid, options.StartMid, options.BorderWidth);
                    endCapPoly = Annotation.BuildEndPoint(pcb, overlap_midForDiamond, options.StartMid, options.EndLine, cend, options.InteriorColor);
                }
                else
                {
                    endCapPoly = Annotation.BuildEndPoint(pcb, options.EndMid, options.StartMid, options.EndLine, cend, options.InteriorColor);
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        protected override void RebuildData()
        {
            // This is not the intended purpose of m_oLastStartPoint and m_oLastEndPoint, but this reduces
            // the risk of low impact fixups for 11.5.1.
            if (m_oLastStartPoint == this.StartPoint &&
                m_oLastEndPoint == this.EndPoint &&
                m_sLastContents != this.m_sContents)
            {
                if (m_oMeasure == null && m_sSubject == AnnotationLine.MEASURE_LENGTH_MIGRATION)
                {
                    Measure = DradeZa.Measurement.Measure.MigrateMeasurement(this);
                }

                if (m_oMeasure != null)
                {
                    float fNewLength = DradeZa.Measurement.Measure.RemeasureLengthMeasurement(m_oMeasure, PullLengthFromContent());

                    // The remeasure runs only when the parsed length is non-zero, is at most 14400
                    // once divided by the first X conversion factor, and no slope is set. For
                    // example, with a conversion of 0.1, a parsed length of 1000 gives 10000,
                    // which passes, while 2000 gives 20000, which fails. When the check fails, the
                    // edited contents are discarded and the previous contents are restored.
                    if (fNewLength != 0 && (fNewLength / m_oMeasure.XFormat[0].Conversion) <= 14400f && BBMath.IsZero(m_fSlope))
                    {
                        float dX = this.EndPoint.X - this.StartPoint.X;
                        float dY = this.EndPoint.Y - this.StartPoint.Y;

                        // Both deltas are carried into measured units here, so the angle computed
                        // below is the angle as seen on the measured scale rather than on the
                        // page. With an X conversion of 2, a Y conversion of 1 and a YX factor of
                        // 1, a page delta of (3, 4) becomes (6, 4).
                        float rise = dX * m_oMeasure.XFormat[0].Conversion;
                        float slope;

                        if (m_oMeasure.YFormat != null)
                        {
                            slope = dY * m_oMeasure.YFormat[0].Conversion * m_oMeasure.YXFactor;
                        }
                        else
                        {
                            slope = dY * m_oMeasure.XFormat[0].Conversion;
                        }

                        // Atan2 keeps the quadrant of the original direction, so the new end point
                        // stays on the same side of the start point and only the length changes.
                        double angle = Math.Atan2(slope, rise); //returns -pi to pi
                        float deltaX = (float)(fNewLength * Math.Cos(angle));
                        // The sine term is divided by the YX factor because that factor was
                        // multiplied in when the Y component was formed above. Undoing it here
                        // returns the component to the Y axis's own units before the per-axis
                        // conversion below is removed.
                        float deltaY = (float)((fNewLength * Math.Sin(angle)) / m_oMeasure.YXFactor);

                        // Dividing by the conversions returns the deltas to page units. Without
                        // this step, the new length would be applied in measured units and the
                        // line would be scaled by the conversion factor.
                        deltaX /= m_oMeasure.XFormat[0].Conversion;
                        if (m_oMeasure.YFormat != null)
                        {
                            deltaY /= m_oMeasure.YFormat[0].Conversion;
                        }
                        else
                        {
                            deltaY /= m_oMeasure.XFormat[0].Conversion;
                        }

                        // Only the end point moves. The start point stays as the anchor, so a
                        // typed length always extends or shortens the line from its start.
                        SetLinePoints(this.StartPoint, new BBPointF(this.StartPoint.X + deltaX, this.StartPoint.Y + deltaY));

                        ReformatMeasure();
                    }
                    else
                    {
                        // The parsed length was rejected, so the contents fall back to the last
                        // accepted text, and the rich text is reloaded from that text just below.
                        m_sContents = m_sLastContents;
                    }
                    // Reload RichText for new Contents.                    
                    m_oRichText.LoadFlatText(InternalContents);
                }
            }

            ValidateRichTextForRebuild();

            m_oDict[KEY_SUBTYPE] = new PDFName(AnnotationPDF.ANNOT_LINE);

            if (this.LineType == LineTypeEnum.LineDimension && m_oRichText != null)
            {
                m_sDefaultStyle = m_oRichText.BuildDefaultStyle();
            }
            else
            {
                m_sDefaultStyle = null;
            }

            if (!string.IsNullOrEmpty(m_sDefaultStyle))
            {
                PDFTextString pTfield = new PDFTextString(m_sDefaultStyle);
                this.m_oDict[KEY_DS] = pTfield.Encode();
            }
            else
            {
                m_oDict.Remove(KEY_DS);
            }

            // The points are set again so that the mid points follow the current leader length and
            // line ends before the appearance is drawn.
            SetLinePoints(this.StartPoint, this.EndPoint);
            var oArr = new PDFArray();
            // Points are stored divided by UserUnit because they are kept internally in units
            // scaled by UserUnit when ParseData applies the scale. With a UserUnit of 2, an
            // internal 100 is written as 50.
            oArr.Add(new PDFNumberFloat(this.StartPoint.X / this.UserUnit));
            oArr.Add(new PDFNumberFloat(this.StartPoint.Y / this.UserUnit));
            oArr.Add(new PDFNumberFloat(this.EndPoint.X / this.UserUnit));
            oArr.Add(new PDFNumberFloat(this.EndPoint.Y / this.UserUnit));
            m_oDict[KEY_LINE] = oArr;

            if (m_eEndLine != LineEndEnum.None || m_eStartLine != LineEndEnum.None)
            {
                PDFArray oLE = new PDFArray();
                oLE.Add(new PDFName(LineEndEnumToStr(m_eStartLine)));
                oLE.Add(new PDFName(LineEndEnumToStr(m_eEndLine)));
                m_oDict[KEY_LINE_END] = oLE;
            }
            else
            {
                m_oDict.Remove(KEY_LINE_END);
            }

            if (!BBMath.IsZero(m_fStartLineScale) || !BBMath.IsZero(m_fEndLineScale))
            {
                PDFArray Scale = new PDFArray();
                Scale.Add(m_fStartLineScale);
                Scale.Add(m_fEndLineScale);
                m_oDict[KEY_LINE_END_SCALE] = Scale;
            }
            else
            {
                m_oDict.Remove(KEY_LINE_END_SCALE);
            }

            if (!AnnotationCircle.IsColorTransparent(m_oInteriorColor))
            {
                m_oDict[KEY_INTERIOR_COLOR] = ColorToPDFArray(m_oInteriorColor);
            }
            else
            {
                m_oDict.Remove(KEY_INTERIOR_COLOR);
            }

            // A zero leader length is removed from the dictionary rather than written. When read
            // back, a missing key gives zero, so both cases round-trip the same way.
            if (m_fLeaderLength != 0)
            {
                // Keep internal values scalled to the user space so they can be compared to convert from new scale to old
                // scale during ReadBBOXData() above
                m_oDict[KEY_LEADER_LENGTH] = new PDFNumberFloat(m_fLeaderLength / this.UserUnit);
            }
            else
            {
                m_oDict.Remove(KEY_LEADER_LENGTH);
            }

            if (m_fLeaderExtention != 0)
            {
                // Keep internal values scalled to the user space so they can be compared to convert from new scale to old
                // scale during ReadBBOXData() above
                m_oDict[KEY_LEADER_LENGTH_EXT] = new PDFNumberFloat(m_fLeaderExtention / this.UserUnit);
            }
            else
            {
                m_oDict.Remove(KEY_LEADER_LENGTH_EXT);
            }

            if (m_bCaption)
            {
                m_oDict[KEY_LINE_CAP] = new PDFBool(m_bCaption);
            }
            else
            {
                m_oDict.Remove(KEY_LINE_CAP);
            }

            if (!m_oCaptionOffset.IsEmpty)
            {
                PDFArray oCO = new PDFArray();
                oCO.Add(m_oCaptionOffset.X);
                oCO.Add(m_oCaptionOffset.Y);

                m_oDict[KEY_CO] = oCO;
            }
            else
            {
                m_oDict.Remove(KEY_CO);
            }

            if (m_fCaptionRotation != CR_NOROTATION)
            {
                PDFNumber oCR = new PDFNumberFloat(m_fCaptionRotation);
                m_oDict[KEY_CR] = oCR;
            }
            else
            {
                m_oDict.Remove(KEY_CR);
            }

            //set the flag if we are showing measurements or not
            if (this.IsMeasure)
            {
                m_oDict[KEY_MEASUREMENT_TYPES] = new PDFNumberInt((int)m_iMeasurementTypes);
            }
            else
            {
                m_oDict.Remove(KEY_MEASUREMENT_TYPES);
            }

            m_oDict[KEY_SLOPE_TYPE] = new PDFNumberInt((int)m_eSlopeType);
            if (!BBMath.IsZero(this.Slope, float.Epsilon))
            {
                m_oDict[KEY_SLOPE] = new PDFNumberFloat(this.Slope);
            }
            else
            {
                m_oDict.Remove(KEY_SLOPE);
            }

            if (!BBMath.IsZero(this.PitchRun, float.Epsilon))
            {
                m_oDict[KEY_PITCH_RUN] = new PDFNumberFloat(this.PitchRun);
            }
            else
            {
                m_oDict.Remove(KEY_PITCH_RUN);
            }

            //Only digest if it is not set. By default it is set. If set it will still not show caption leaderline
            if (!this.ShowCaptionLeader)
            {
                m_oDict[KEY_LINE_CAP_SHOWLEAD] = new PDFBool(this.ShowCaptionLeader);
            }
            else
            {
                m_oDict.Remove(KEY_LINE_CAP_SHOWLEAD);
            }

            //this must be called after the annotation matrix is set to the newly transformed aa rectangle
            if (m_sIT != null && m_sIT.Length > 0)
            {
                m_oDict[KEY_INTERIOR_TEXT] = new PDFName(m_sIT);
            }
            else
            {
                m_oDict.Remove(KEY_INTERIOR_TEXT);
            }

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
                m_oDict[KEY_DEPTHUNIT] = m_oDepthUnit.Rebuild();
            }
            else
            {
                m_oDict.Remove(KEY_DEPTHUNIT);
            }

            //When set then set KEY_FLIP_TEXT
            if (m_bFlippered)
            {
                m_oDict[KEY_FLIP_TEXT] = new PDFBool(m_bFlippered);
            }
            else
            {
                m_oDict.Remove(KEY_FLIP_TEXT);
            }

            if (m_eBlendMode != BlendModeEnum.Normal)
            {
                m_oDict[KEY_BLENDMODE] = new PDFName(Enum.GetName(typeof(BlendModeEnum), m_eBlendMode));
            }
            else
            {
                m_oDict.Remove(KEY_BLENDMODE);
            }

            if (m_oLineStyleData != null)
            {
                m_oDict["LineStyle"] = m_oLineStyleData.Encode();
                if (m_sLineStyleName != null)
                {
                    m_oDict["LineStyleName"] = new PDFTextString(m_sLineStyleName).Encode();
                }
                else
                {
                    m_oDict.Remove("LineStyleName");
                }
            }
            else
            {
                m_oDict.Remove("LineStyle");
                m_oDict.Remove("LineStyleName");
            }

            //deal with has caption bool
            if (m_eLineType == LineTypeEnum.LineDimension)
            {
                //we are brute forcing in settings now we need to set the flag
                if (m_oRichText.Count > 0 && m_bCaption)
                {
                    m_bHasCaption = true;
                }
                else
                {
                    m_bHasCaption = false;
                }
            }

            // A group form object for transparency is requested only when the blend mode is not
            // Normal.
            bool usesBlendModesOrCompositing = (m_eBlendMode != BlendModeEnum.Normal);
            var gfo = this.GetGroupFormObjects(usesBlendModesOrCompositing);
            // Create the main appearance stream
            LineAppearanceOptions options = new LineAppearanceOptions
            {
                LineType = m_eLineType,
                LinePoints = m_oLinePoints,
                LineAngle = LineAngle,
                Opacity = Opacity,
                Color = Color,
                InteriorColor = InteriorColor,
                BorderWidth = BorderWidth,
                BorderEffect = m_eBorderEffect,
                BorderEffectIntensity = BorderEffectIntensity,
                BorderStyle = BorderStyle,
                BorderPatternUnscaled = m_fBorderPattern,
                BlendMode = m_eBlendMode,
                StartLine = m_eStartLine,
                EndLine = m_eEndLine,
                StartLineScale = StartLineScale,
                EndLineScale = EndLineScale,
                LineStyleData = m_oLineStyleData,
                LeaderLength = m_fLeaderLength,
                LeaderExtention = m_fLeaderExtention,
                Caption = Caption,
                HasCaption = m_bHasCaption,
                ShowCaptionLeader = this.ShowCaptionLeader,
                CaptionRotation = CaptionRotation,
                CaptionOffset = m_oCaptionOffset,
                RichText = RichText,
                PageRotation = m_oPage.Rotate,
            };

            // Draw the main appearance strean and get resulting positions for caption movement
            var results = InitializeMainForm(gfo, options);

            // Update fresh default caption position depending on user input from this build process
            this.CaptionDefaultPosition = results.DefaultCaptionPosition;

            // Assign to be used for the AP stream matrix below
            m_rRectBox = gfo.BBox;

            var oMatrixArray = new PDFArray();

            // The matrix scales back by 1/UserUnit and moves the bounding box origin to zero,
            // mapping the internal coordinates of the appearance into the form space.
            oMatrixArray.Add(1f / this.UserUnit);
            oMatrixArray.Add(0f);
            oMatrixArray.Add(0f);
            oMatrixArray.Add(1f / this.UserUnit);
            oMatrixArray.Add(-m_rRectBox.X);
            oMatrixArray.Add(-m_rRectBox.Y);

            gfo.Matrix = oMatrixArray;

            GroupFormObjectApperanceOptions fgfo = new GroupFormObjectApperanceOptions()
            {
                BlendMode = m_eBlendMode,
                AlphaFill = 1,
                AlphaStroke = 1
            };
            SetGroupFormObjects(gfo, fgfo, "N");
            // base must be called intentionally after ParentBBox has been set because it sets border width
            // in the parent
            base.RebuildData();
        }

        #region Line calculation utility functions

        /// <summary>
        /// Finds closes intersection of a line segment with a polygon.
        /// </summary>
        /// <param name="pLineStart">The line segment start.</param>
        /// <param name="pLineEnd">The line segmnet end.</param>
        /// <param name="pTextBoxCorners">The polygon in the form of an array of points.</param>
        /// <returns></returns>
        private static BBPointF FindTextLineIntersection(BBPointF pLineStart, BBPointF pLineEnd, BBPointF[] pTextBoxCorners)
        {
            BBPointF oNewPoint = BBPointF.Empty;
            BBPointF oNewPointLine;
            int[,] oRectLines = new int[,] { { 0, 1 }, { 1, 2 }, { 2, 3 }, { 3, 0 } };

            for (int i = 0; i < 4; i++)
            {
                if (GraphicUtil.LinesCross(pLineStart, pLineEnd,
                    pTextBoxCorners[oRectLines[i, 0]],
                    pTextBoxCorners[oRectLines[i, 1]], out oNewPointLine))
                {
                    // The first crossing is accepted as found. Later crossings replace it only
                    // when they lie closer to the line start, so the result is the nearest edge
                    // hit, or Empty when there is none.
                    if (oNewPoint.IsEmpty)
                    {
                        oNewPoint = oNewPointLine;
                    }
                    else
                    {
                        // Only choose the closest if we have more than one intersection
                        // meaning we are crossing out two corners.
                        if (GraphicUtil.LineLength(pLineStart, oNewPointLine) < GraphicUtil.LineLength(pLineStart, oNewPoint))
                        {
                            oNewPoint = oNewPointLine;
                        }
                    }
                }
            }

            return oNewPoint;
        }

        #endregion Line calculation utility functions

        #region public accessors for variable stuff

        public static float GetKeyLengthV(LineEndEnum pLineEnd, float pBorderWidth, float pScale)
        {
            switch (pLineEnd)
            {
                case LineEndEnum.Slash:
                case LineEndEnum.Butt:
                    return pScale * ANNOTATION_ARROW_SIZE_MULTIPLIER;

                case LineEndEnum.ArcArrow:
                    return pScale * ANNOTATION_ARROW_SIZE_MULTIPLIER;

                case LineEndEnum.LineDimension:
                case LineEndEnum.OpenArrow:
                    // Open arrows and dimension ends stand 1.5 times the arrow multiplier off the
                    // line, and diamonds 7.8 times. A circle uses the border width, not the end
                    // scale.
                    return pScale * ANNOTATION_ARROW_SIZE_MULTIPLIER * 1.5f;

                case LineEndEnum.Circle:
                    return pBorderWidth * ANNOTATION_ARROW_SIZE_MULTIPLIER;

                case LineEndEnum.Square:
                case LineEndEnum.Diamond2:
                    return pScale * ANNOTATION_ARROW_SIZE_MULTIPLIER * 1.5f;

                case LineEndEnum.Diamond:
                    return pScale * ANNOTATION_ARROW_SIZE_MULTIPLIER * 7.8f;
            }

            return 0;
        }

        public static float GetKeyLengthH(LineEndEnum pLineEnd, float pScale)
        {
            switch (pLineEnd)
            {
                case LineEndEnum.Slash:
                case LineEndEnum.Butt:
                    return pScale * ANNOTATION_ARROW_SIZE_MULTIPLIER;

                case LineEndEnum.ArcArrow:
                    return pScale * ANNOTATION_ARROW_SIZE_MULTIPLIER;

                case LineEndEnum.LineDimension:
                case LineEndEnum.OpenArrow:
                    return pScale * ANNOTATION_ARROW_SIZE_MULTIPLIER * 2.6f;

                // Circle and diamond ends return zero, so the short-line test and the outside
                // ticks ignore their size.
                case LineEndEnum.Circle:
                    return 0; // legacy revu behavior bug keep the marginals tics from overlapping the circle end.

                case LineEndEnum.Square:
                case LineEndEnum.Diamond2:
                    return pScale * ANNOTATION_ARROW_SIZE_MULTIPLIER * 2.6f;

                case LineEndEnum.Diamond:
                    return 0; // legacy revu behavior bug keep the marginals tics from overlapping the circle end.
            }

            return 0;
        }

        #endregion public accessors for variable stuff

        /// <summary>
        /// Creates the renderer used to draw this line without an appearance stream.
        /// </summary>
        /// <returns></returns>
        public override INoApStreamRenderer GetNoApStreamRenderer(IPDFGraphicsFactory pFactory, IImageCache pImageCache, DradeZa.ILargeImageTracker pImageTracker)
        {
            if (m_eLineType == LineTypeEnum.LineDimension)
            {
                return new LineDimensionNoApStreamRenderer(this);
            }
            else
            {
                return new LineNoApStreamRenderer(this);
            }
        }

        private BBPointF CalculateDefaultCaptionPosition()
        {
            return GraphicUtil.MidPoint(StartMidPoint, EndMidPoint);
        }

        protected override int ExpectedNumberOfContentsLines
        {
            get
            {
                if (m_oMeasure == null)
                {
                    return 0;
                }

                int iLines = ExpectedNumberOfMeasurementContentsLines(false);
                if (iLines > 0)
                {
                    return iLines;
                }

                return 1;
            }
        }

        public override void UpdateMeasurementTypes(bool pCaptionEx)
        {
            if (!IsMeasure)
            {
                m_iMeasurementTypes = 0;
                return;
            }

            if (m_oDict[KEY_MEASUREMENT_TYPES] == null)
            {
                // A measure read without a stored types entry gets the length flag (2) by default,
                // so an older length measurement still shows its length.
                m_iMeasurementTypes |= 2u;
            }

            base.UpdateMeasurementTypes(pCaptionEx);
        }

        public override SlopeTypeEnum SlopeType
        {
            get => m_eSlopeType;
            set => m_eSlopeType = value;
        }

        public override float Slope
        {
            get
            {
                return m_fSlope;
            }
            set
            {
                m_fSlope = value;
                // A positive slope turns off depth (8) and wall area (16) and forces the depth to
                // zero, because slope and depth cannot be used together. If length (2) is enabled,
                // the slope line (2048) is turned on as well.
                if (value > 0)
                {
                    // slope excludes depth and wall area
                    MeasurementTypes &= ~8u;
                    MeasurementTypes &= ~16u;
                    if ((MeasurementTypes & 2u) != 0)
                    {
                        MeasurementTypes |= 2048u;
                    }
                    Depth = 0;
                    return;
                }

                // A zero or negative slope only removes the slope display flag. Depth and wall
                // area stay off until they are set again.
                MeasurementTypes &= ~2048u;
            }
        }

        public override bool SupportsSlope => Measure != null;

        public override float PitchRun
        {
            get => m_fPitchRun;
            set => m_fPitchRun = value;
        }

        public override float GetPerimeterScaled()
        {
            if (m_oMeasure == null)
            {
                return 0;
            }

            return GetLengthScaled();
        }

        public override float Depth
        {
            get
            {
                return base.Depth;
            }
            set
            {
                // The rule runs in the other direction here: a positive depth clears the slope and
                // the pitch run. Setting Slope to zero goes through the setter above, which also
                // clears flag 2048.
                if (value > 0)
                {
                    Slope = 0;
                    PitchRun = 0;
                }
                base.Depth = value;
            }
        }

        public override AnnotationDrawInfo GetAnnotationDrawInfo(PageDrawInfo pageInfo, IPDFGraphicsFactory pGraphicsFactory, IAnnotationRenderer pRenderer)
        {
            return new AnnotationDrawInfo(this, pageInfo, pRenderer);
        }

        public static readonly string MEASURE_LENGTH = Properties.Resources.MsgSubjectLengthMeasurement;

        /// <summary>
        /// This members of this classes are only valid state because the container annotation
        /// is a modal dialog. This could blow up for later version of Revu with a modeless dialog.
        /// </summary>
        internal class LinePoints
        {
            #region Internals

            private BBPointF _startPoint;
            private BBPointF _endPoint;
            private BBPointF _startMid;
            private BBPointF _endMid;

            /// <summary>
            /// 
            /// </summary>
            public BBPointF StartPoint { get { return _startPoint; } }

            /// <summary>
            /// 
            /// </summary>
            public BBPointF EndPoint { get { return _endPoint; } }

            /// <summary>
            /// 
            /// </summary>
            public BBPointF StartMid { get { return _startMid; } }

            /// <summary>
            /// 
            /// </summary>
            public BBPointF EndMid { get { return _endMid; } }

            #endregion Internals

            #region CTORs

            private LinePoints(BBPointF startPoint, BBPointF endPoint, BBPointF startMid, BBPointF endMid)
            {
                _startPoint = startPoint;
                _endPoint = endPoint;
                _startMid = startMid;
                _endMid = endMid;
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="pStart"></param>
            /// <param name="pEnd"></param>
            public LinePoints(BBPointF pStart, BBPointF pEnd, LineTypeEnum pLineType, LineEndEnum pStartLine, LineEndEnum pEndLine, float pBorderWidth,
                float pLeaderLength, bool pOutsideEndPoints = false)
            {
                _startPoint = pStart;
                _endPoint = pEnd;

                if (pLineType == LineTypeEnum.LineDimension)
                {
                    // Open arrows and dimension ends pull the mid points back by one border width
                    // (the -1 factor), so the arrow tip meets the leader. Other ends use 0, and
                    // the outside layout always uses +1.
                    int iStart = pStartLine == LineEndEnum.LineDimension || pStartLine == LineEndEnum.OpenArrow ? -1 : 0;
                    int iEnd = pEndLine == LineEndEnum.LineDimension || pEndLine == LineEndEnum.OpenArrow ? -1 : 0;

                    // The mid points are the ends of the dimension line, offset from the measured
                    // points along the normal by the leader length. Start and end use opposite
                    // signs because their reference directions are reversed. For line types other
                    // than dimension, the mid points are left at their default value.
                    _startMid = GraphicUtil.GetNormalFromLine(
                        this.StartPoint, this.EndPoint, (float)(pBorderWidth * (pOutsideEndPoints ? 1 : iStart)), -pLeaderLength);
                    _endMid = GraphicUtil.GetNormalFromLine(
                        this.EndPoint, this.StartPoint, (float)(pBorderWidth * (pOutsideEndPoints ? 1 : iEnd)), pLeaderLength);
                }
            }

            #endregion CTORs

            #region Util

            /// <summary>
            /// Swaps all properties as though user input is different.
            /// </summary>
            public void SwapPoints()
            {
                SwapPoints(ref _startPoint, ref _endPoint);
                SwapPoints(ref _startMid, ref _endMid);
            }

            private void SwapPoints(ref BBPointF p1, ref BBPointF p2)
            {
                var oTemp = p1;
                p1 = p2;
                p2 = oTemp;
            }

            public LinePoints Clone()
            {
                // The clone copies the four points, so the renderer keeps a snapshot that later
                // edits do not change.
                return new LinePoints(this._startPoint, this._endPoint, this._startMid, this._endMid);
            }
            #endregion Util
        }

        // Parameters for Build()
        internal class LineAppearanceOptions
        {
            public LineTypeEnum LineType;
            public LinePoints LinePoints;
            public float LineAngle;
            public BBColor Color;
            public float Opacity;
            public BBColor InteriorColor;
            public float BorderWidth;
            public BorderEffectEnum BorderEffect;
            public float BorderEffectIntensity;
            public BorderStyleEnu BorderStyle;
            public float[] BorderPatternUnscaled;
            public BlendModeEnum BlendMode;
            public LineEndEnum StartLine;
            public LineEndEnum EndLine;
            public float StartLineScale;
            public float EndLineScale;
            public LineStyleData LineStyleData;
            public float LeaderLength;
            public float LeaderExtention;
            public bool Caption;
            public bool HasCaption;
            public bool ShowCaptionLeader;
            public float CaptionRotation;
            public BBPointF CaptionOffset;
            public PDFRichText RichText;
            public int PageRotation;

            public BBPointF StartPoint => LinePoints.StartPoint;

            public BBPointF EndPoint => LinePoints.EndPoint;

            public BBPointF StartMid => LinePoints.StartMid;

            public BBPointF EndMid => LinePoints.EndMid;
        }

        // Return values from Build()
        internal class ComputedLinePositions
        {
            /// <summary>
            /// 
            /// </summary>
            public BBPointF DefaultCaptionPosition;
        }

        /// <summary>
        /// 
        /// </summary>
        internal class LineNoApStreamRenderer : Annotation.INoApStreamRenderer
        {
            #region State

            private BBColor Color;
            private BBColor InteriorColor;
            private BlendModeEnum m_eBlendMode;
            private float m_fOpacity;
            private float m_fBorderWidth;
            private BorderStyleEnu m_eBorderStyle;
            private float[] m_fBorderPattern;
            private BBPointF StartPoint;
            private BBPointF EndPoint;
            private float m_fStartLineScale;
            private float m_fEndLineScale;
            private LineEndEnum m_eStartLine;
            private LineEndEnum m_eEndLine;

            /// <summary>
            /// The rectangle of this annotation
            /// </summary>
            public BBRectangleF Rect { get; private set; }

            #endregion

            /// <summary>
            /// Constructs the line annotation stream renderer with necessary state.
            /// </summary>
            /// <param name="ann">the annotation to read data from</param>
            public LineNoApStreamRenderer(AnnotationLine ann)
            {
                this.Color = ann.Color;
                this.InteriorColor = ann.InteriorColor;
                this.m_eBlendMode = ann.m_eBlendMode;
                this.m_fOpacity = ann.m_fOpacity;
                this.m_fBorderWidth = ann.m_fBorderWidth;
                this.m_eBorderStyle = ann.m_eBorderStyle;
                this.m_fBorderPattern = (float[])ann.m_fBorderPattern?.Clone();
                this.StartPoint = ann.StartPoint;
                this.EndPoint = ann.EndPoint;
                this.m_fStartLineScale = ann.m_fStartLineScale;
                this.m_fEndLineScale = ann.m_fEndLineScale;
                this.m_eStartLine = ann.m_eStartLine;
                this.m_eEndLine = ann.m_eEndLine;
                this.Rect = ann.Rect;
            }

            /// <summary>
            /// Draws the annotation without its <see cref="FormObject"/> appearance
            /// stream.  You may implement this functionality however you see fit, and
            /// rely on the readonly properties of the <see cref="Annotation"/> object
            /// you passed in to the constructor.
            /// </summary>
            /// <param name="g">the graphics object to draw into</param>
            /// <param name="pRectangleF">
            /// The rectangle to draw into, you should carefully take into
            /// account the line width of this annotation when rendering
            /// </param>
            /// <param name="pProgressID">
            /// The handle to the <see cref="ProgressInfo"/> that your drawing should
            /// process to allow for incremental drawing.  You should call ProgressInfo
            /// update functions on the provided ID to advance your drawing forwards.
            /// If ProgressInfo.Break is called, you may return immediately.
            /// </param>
            /// <param name="pDrawParams"> parameters for the current draw.</param>
            /// <remarks>All of the explicit definitions are needed to offset the error between
            /// drawing the annotation directly and creating a corresponding form object for it</remarks>
            public void DrawNoApStream(APDFGraphics g, BBRectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
            {
                var fillColor = pDrawParams.GetColor(this.Color);
                BBColor interiorColor = pDrawParams.GetColor(this.InteriorColor);
                bool HasInteriorColor = !AnnotationCircle.IsColorTransparent(interiorColor);

                bool usesBlendModesOrCompositing = (m_eBlendMode != BlendModeEnum.Normal);
                if (usesBlendModesOrCompositing)
                {
                    g.EnableBlendMode();
                    // Opacity is applied through the colour alpha below.
                    g.SetTransparencyState(m_eBlendMode, 255, 255);
                }

                IPDFBrush pInteriorBrush = null;
                if (HasInteriorColor)
                {
                    // InteriorColor has its own Alpha

                    if (m_fOpacity < 1f)
                    {
                        interiorColor = BBColor.FromArgb((byte)(m_fOpacity * 255f), interiorColor);
                    }

                    pInteriorBrush = g.CreateBrush(interiorColor);
                }

                // fillColor has its own Alpha
                if (m_fOpacity < 1f)
                {
                    fillColor = BBColor.FromArgb((byte)(m_fOpacity * 255f), fillColor);
                }


                // A zero-width border is drawn at 0.01 so that the line stays visible.
                IPDFPen pPen = g.CreatePen(fillColor, m_fBorderWidth == 0 ? 0.01f : m_fBorderWidth);
                if (m_eBorderStyle == BorderStyleEnu.Dashed)
                {
                    pPen.SetDashPattern(m_fBorderPattern, 0);
                }

                g.DrawLine(pPen, StartPoint, EndPoint);

                float startDim = m_fStartLineScale > 0 ? m_fStartLineScale * ANNOTATION_ARROW_SIZE_MULTIPLIER : m_fBorderWidth * ANNOTATION_ARROW_SIZE_MULTIPLIER;
                float endDim = m_fEndLineScale > 0 ? m_fEndLineScale * ANNOTATION_ARROW_SIZE_MULTIPLIER : m_fBorderWidth * ANNOTATION_ARROW_SIZE_MULTIPLIER;

                BuildEndPoint(g, StartPoint, EndPoint, m_eStartLine, startDim, pPen, pInteriorBrush);
                BuildEndPoint(g, EndPoint, StartPoint, m_eEndLine, endDim, pPen, pInteriorBrush);

                pPen.Dispose();

                if (pInteriorBrush != null)
                {
                    pInteriorBrush.Dispose();
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        internal class LineDimensionNoApStreamRenderer : Annotation.INoApStreamRenderer
        {
            #region State

            private BBColor Color;
            private BBColor InteriorColor;
            private BlendModeEnum m_eBlendMode;
            private LineTypeEnum m_eLineType;
            private float LineAngle;
            private PDFRichText m_oRichText;
            private bool m_bCaption;
            private LineEndEnum m_eStartLine;
            private float m_fLeaderExtention;
            private LineEndEnum m_eEndLine;
            private float m_fLeaderLength;
            private float m_fOpacity;
            private float m_fBorderWidth;
            private float[] m_fBorderPattern;
            private BorderStyleEnu m_eBorderStyle;
            private float m_fStartLineScale;
            private float m_fEndLineScale;
            private bool ShowCaptionLeader;
            private BBPointF CaptionOffset;
            private BBPointF CaptionDefaultPosition;
            private LinePoints LinePoints;

            /// <summary>
            /// The rectangle of this annotation
            /// </summary>
            public BBRectangleF Rect { get; private set; }

            private BBPointF StartPoint { get { return this.LinePoints.StartPoint; } }
            private BBPointF EndPoint { get { return this.LinePoints.EndPoint; } }
            private BBPointF StartMidPoint { get { return this.LinePoints.StartMid; } }
            private BBPointF EndMidPoint { get { return this.LinePoints.EndMid; } }

            private BBPointF CaptionPosition => new BBPointF(CaptionDefaultPosition.X - CaptionOffset.X, CaptionDefaultPosition.Y - CaptionOffset.Y);

            #endregion

            /// <summary>
            /// Constructs the line annotation stream renderer with necessary state.
            /// </summary>
            /// <param name="ann">the annotation to read data from</param>
            public LineDimensionNoApStreamRenderer(AnnotationLine ann)
            {
                this.Color = ann.Color;
                this.InteriorColor = ann.InteriorColor;
                this.m_eBlendMode = ann.m_eBlendMode;
                this.m_fOpacity = ann.m_fOpacity;
                this.m_eBorderStyle = ann.m_eBorderStyle;
                this.m_fBorderWidth = ann.m_fBorderWidth;
                this.m_fBorderPattern = (float[])ann.m_fBorderPattern?.Clone();
                this.Rect = ann.Rect;
                this.m_eLineType = ann.m_eLineType;
                // The renderer copies the points and rich text so that drawing uses the state at
                // creation time.
                this.LinePoints = ann.m_oLinePoints.Clone();
                this.LineAngle = ann.LineAngle;
                this.m_oRichText = ann.m_oRichText.Clone();
                this.m_bCaption = ann.m_bCaption;
                this.m_eStartLine = ann.m_eStartLine;
                this.m_eEndLine = ann.m_eEndLine;
                this.m_fLeaderExtention = ann.m_fLeaderExtention;
                this.m_eEndLine = ann.m_eEndLine;
                this.m_fLeaderLength = ann.m_fLeaderLength;
                this.m_fStartLineScale = ann.m_fStartLineScale;
                this.m_fEndLineScale = ann.m_fEndLineScale;
                this.ShowCaptionLeader = ann.ShowCaptionLeader;
                this.CaptionOffset = ann.CaptionOffset;
                this.CaptionDefaultPosition = ann.CaptionDefaultPosition;
            }

            /// <summary>
            /// Draws the annotation without its <see cref="FormObject"/> appearance
            /// stream.  You may implement this functionality however you see fit, and
            /// rely on the readonly properties of the <see cref="Annotation"/> object
            /// you passed in to the constructor.
            /// </summary>
            /// <param name="g">the graphics object to draw into</param>
            /// <param name="pRectangleF">
            /// The rectangle to draw into, you should carefully take into
            /// account the line width of this annotation when rendering
            /// </param>
            /// <param name="pProgressID">
            /// The handle to the <see cref="ProgressInfo"/> that your drawing should
            /// process to allow for incremental drawing.  You should call ProgressInfo
            /// update functions on the provided ID to advance your drawing forwards.
            /// If ProgressInfo.Break is called, you may return immediately.
            /// </param>
            /// <param name="pDrawParams"> parameters for the current draw.</param>
            /// <remarks>All of the explicit definitions are needed to offset the error between
            /// drawing the annotation directly and creating a corresponding form object for it</remarks>
            public void DrawNoApStream(APDFGraphics g, BBRectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
            {
                var fillColor = pDrawParams.GetColor(this.Color);
                BBColor interiorColor = pDrawParams.GetColor(this.InteriorColor);
                bool HasInteriorColor = !AnnotationCircle.IsColorTransparent(interiorColor);

                bool usesBlendModesOrCompositing = (m_eBlendMode != BlendModeEnum.Normal);

                float fAngle = this.LineAngle;

                //deal with the caption
                DeviceRTRenderer pcb = null;
                BBSizeF minSize = BBSizeF.Empty;
                if (m_oRichText.Count > 0 && m_bCaption)
                {
                    var textBox = new BBRectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue); //huge rect for preferred size calculations
                    pcb = new DeviceRTRenderer(m_oRichText, ARTRenderer.DisplayModeEnu.LeaderLine);
                    pcb.WordWrapMode = ARTRenderer.WordWrapModeEnu.LineReturnsOnly;
                    pcb.RectangleF = textBox;
                    minSize = pcb.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);//'min size' for this box at 12pt
                    pcb.DrawParams = pDrawParams;
                }

                // The device renderer uses a fixed diamond extension of 9.
                float fStartDim = m_eStartLine == LineEndEnum.Diamond ? 9f : m_fLeaderExtention;
                float fEndDim = m_eEndLine == LineEndEnum.Diamond ? 9f : m_fLeaderExtention;
                BBPointF oStart2 = GraphicUtil.GetNormalFromLine(this.StartPoint, this.EndPoint, -m_fLeaderLength - fStartDim);
                BBPointF oEnd2 = GraphicUtil.GetNormalFromLine(this.EndPoint, this.StartPoint, m_fLeaderLength + fEndDim);
                BBPointF oStart3 = oStart2;
                BBPointF oEnd3 = oEnd2;

                if (m_fLeaderLength < 0)
                {
                    oStart3 = GraphicUtil.GetNormalFromLine(this.StartPoint, this.EndPoint, -m_fLeaderLength + fStartDim);
                    oEnd3 = GraphicUtil.GetNormalFromLine(this.EndPoint, this.StartPoint, m_fLeaderLength - fEndDim);
                }
                float fLength = GraphicUtil.LineLength(this.StartMidPoint, this.EndMidPoint);

                if (usesBlendModesOrCompositing)
                {
                    g.EnableBlendMode();
                    g.SetTransparencyState(m_eBlendMode, 255, 255);
                }

                IPDFBrush pInteriorBrush = null;
                if (HasInteriorColor)
                {
                    // InteriorColor has its own Alpha

                    if (m_fOpacity < 1f)
                    {
                        interiorColor = BBColor.FromArgb((byte)(m_fOpacity * 255f), interiorColor);
                    }

                    pInteriorBrush = g.CreateBrush(interiorColor);
                }

                // fillColor has its own Alpha
                if (m_fOpacity < 1f)
                {
                    fillColor = BBColor.FromArgb((byte)(m_fOpacity * 255f), fillColor);
                }

                IPDFPen pPen = g.CreatePen(fillColor, m_fBorderWidth == 0 ? 0.01f : m_fBorderWidth);
                if (m_eBorderStyle == BorderStyleEnu.Dashed)
                {
                    pPen.SetDashPattern(m_fBorderPattern, 0);
                }

                g.DrawLine(pPen, new BBPointF(StartPoint.X, StartPoint.Y), oStart3);
                g.DrawLine(pPen, new BBPointF(EndPoint.X, EndPoint.Y), oEnd3);

                BBPointF captionCenter = BBPointF.Empty;
                BBPointF[] mCorners = new BBPointF[] { BBPointF.Empty, BBPointF.Empty, BBPointF.Empty, BBPointF.Empty };

                BBRectangleF tb = BBRectangleF.Empty;

                bool doesntInterset = true;

                bool outsideEndpoints = false;

                if (pcb != null)
                {
                    BBPointF vP1 = BBPointF.Empty;
                    BBPointF vP2 = BBPointF.Empty;

                    if (minSize.Width > fLength)
                    {
                        float fStartLineScale = AnnotationLine.GetKeyLengthV(m_eStartLine, m_fBorderWidth, m_fStartLineScale > 0 ? m_fStartLineScale : m_fBorderWidth);
                        float fEndLineScale = AnnotationLine.GetKeyLengthV(m_eEndLine, m_fBorderWidth, m_fEndLineScale > 0 ? m_fEndLineScale : m_fBorderWidth);
                        float fMax = Math.Max(fStartLineScale, fEndLineScale);
                        if (m_fLeaderLength >= 0)
                        {
                            vP1 = GraphicUtil.GetNormalFromLine(this.StartMidPoint, this.EndMidPoint, -(minSize.Height / 2) - fMax - m_fBorderWidth);
                            vP2 = GraphicUtil.GetNormalFromLine(this.EndMidPoint, this.StartMidPoint, minSize.Height / 2 + fMax + m_fBorderWidth);
                        }
                        else
                        {
                            vP1 = GraphicUtil.GetNormalFromLine(this.StartMidPoint,
                                this.EndMidPoint, minSize.Height / 4 + fMax + m_fBorderWidth);
                            vP2 = GraphicUtil.GetNormalFromLine(this.EndMidPoint,
                                this.StartMidPoint, -(minSize.Height / 4) - fMax - m_fBorderWidth);
                        }
                    }

                    //If the line is blocking the box in some manner then don't rotate the
                    //caption box, and don't leader the box
                    if (!vP1.IsEmpty)
                    {
                        captionCenter = new BBPointF((vP1.X + vP2.X) / 2, (vP1.Y + vP2.Y) / 2);
                    }
                    else
                    {
                        captionCenter = GraphicUtil.MidPoint(this.StartMidPoint, this.EndMidPoint);
                    }

                    // Set the default caption position; CaptionPosition applies the offset.
                    CaptionDefaultPosition = captionCenter;

                    captionCenter = CaptionPosition;

                    tb = new BBRectangleF(captionCenter.X - minSize.Width / 2, captionCenter.Y - minSize.Height / 2, minSize.Width, minSize.Height);
                    doesntInterset = AnnotationLine.CaptionIsIntersectingLine(tb, this.LinePoints);

                    float fCaptionAngle = 0;
                    if (doesntInterset)
                    {
                        fCaptionAngle = fAngle;
                    }

                    BBMatrix matrix = BBMatrix.Identity;
                    matrix.RotateAt(fCaptionAngle, captionCenter);

                    var savedTransform = g.Transform;
                    g.MultiplyTransform(matrix);

                    // flip vertically (as revu/pdf does, around center y).
                    // ideally, we want to flip around our center for text, but
                    // we're inflating everything else around the bottom left of the annotation,
                    // and its easier to do this than flip everything.
                    var flip = new BBMatrix(1, 0, 0, -1, 0, 2 * captionCenter.Y);
                    g.MultiplyTransform(flip);

                    pcb.RectangleF = tb;
                    pcb.Render(g, ARTRenderer.RenderModeEnu.Normal);

                    mCorners = new BBPointF[] { new BBPointF(tb.Left, tb.Top), new BBPointF(tb.Right, tb.Top), new BBPointF(tb.Right, tb.Bottom), new BBPointF(tb.Left, tb.Bottom) };

                    // Transform the corners so they hit test in the new space
                    matrix.TransformPoints(mCorners);

                    // The saved transform is restored before the line parts are drawn, so only the
                    // caption is rotated.
                    g.Transform = savedTransform;

                    // Check to see if the Caption Box is "weird" such that it crosses the start or end ticks to check in marginals start/end need to be outside the caption.
                    Polygon caption = new Polygon(new List<BBPointF>() { mCorners[0], mCorners[1], mCorners[2], mCorners[3] });
                    Polygon startTick = new Polygon(new List<BBPointF>() { StartMidPoint, EndMidPoint });

                    if (caption.FindAllIntersections(startTick))
                    {
                        outsideEndpoints = true;
                    }
                }

                float startPointKeyScaleH = AnnotationLine.GetKeyLengthH(m_eStartLine, m_fStartLineScale > 0 ? m_fStartLineScale : m_fBorderWidth);
                float endPointKeyScaleH = AnnotationLine.GetKeyLengthH(m_eEndLine, m_fEndLineScale > 0 ? m_fEndLineScale : m_fBorderWidth);
                bool tooShort = false;
                // As in the appearance path, this test applies only when both ends are dimension or
                // open-arrow ends.
                if ((m_eStartLine == LineEndEnum.LineDimension || m_eStartLine == LineEndEnum.OpenArrow) &&
                    (m_eEndLine == LineEndEnum.LineDimension || m_eEndLine == LineEndEnum.OpenArrow) &&
                    (fLength - tb.Width) < startPointKeyScaleH * 1.5f + endPointKeyScaleH * 1.5f)
                {
                    tooShort = true;
                }

                Polygon startLpEndsPoly = null;
                Polygon endLpEndsPoly = null;
                if (tooShort)
                {
                    var lp = new LinePoints(StartPoint, EndPoint, this.m_eLineType, this.m_eStartLine, this.m_eEndLine, this.m_fBorderWidth, this.m_fLeaderLength, true);
                    var tick1 = GraphicUtil.GetLineIndent(lp.StartMid, lp.EndMid, startPointKeyScaleH * 2.0f);
                    var tick2 = GraphicUtil.GetLineIndent(lp.EndMid, lp.StartMid, endPointKeyScaleH * 2.0f);

                    g.DrawLine(pPen, new BBPointF(lp.StartMid.X, lp.StartMid.Y), tick1);
                    g.DrawLine(pPen, new BBPointF(lp.EndMid.X, lp.EndMid.Y), tick2);
                }
                else if (outsideEndpoints)
                {
                    float lines_finalLength = GraphicUtil.LineLength(this.StartMidPoint, CaptionPosition) - (tb.Width / 2) - LEADER_LENGTH_TEXT_GAPPER;

                    // if the added length of first line + the text rect would go beyond the distance between tics, its
                    // displaying weird, just default to the tics zero length in this case
                    if (GraphicUtil.LineLength(CaptionPosition, this.EndMidPoint) + (tb.Width / 2) > GraphicUtil.LineLength(this.StartMidPoint, this.EndMidPoint))
                    {
                        lines_finalLength = 0;
                    }

                    var firstInside = GraphicUtil.GetLineIndent(this.StartMidPoint, this.EndMidPoint, -lines_finalLength);
                    g.DrawLine(pPen, new BBPointF(this.StartMidPoint.X, this.StartMidPoint.Y), firstInside);

                    lines_finalLength = GraphicUtil.LineLength(this.EndMidPoint, CaptionPosition) - (tb.Width / 2) - LEADER_LENGTH_TEXT_GAPPER;
                    // if the added length of first line + the text rect would go beyond the distance between tics, its
                    // displaying weird, just default to the tics zero length in this case
                    if (GraphicUtil.LineLength(CaptionPosition, this.StartMidPoint) + (tb.Width / 2) > GraphicUtil.LineLength(this.StartMidPoint, this.EndMidPoint))
                    {
                        lines_finalLength = 0;
                    }

                    var secondInside = GraphicUtil.GetLineIndent(this.EndMidPoint, this.StartMidPoint, -lines_finalLength);
                    g.DrawLine(pPen, new BBPointF(this.EndMidPoint.X, this.EndMidPoint.Y), secondInside);
                }
                else
                {
                    g.DrawLine(pPen, new BBPointF(this.StartMidPoint.X, this.StartMidPoint.Y), new BBPointF(this.EndMidPoint.X, this.EndMidPoint.Y));
                }

                float startArrow = m_fStartLineScale > 0 ? m_fStartLineScale * ANNOTATION_ARROW_SIZE_MULTIPLIER : m_fBorderWidth * ANNOTATION_ARROW_SIZE_MULTIPLIER;
                float endArrow = m_fEndLineScale > 0 ? m_fEndLineScale * ANNOTATION_ARROW_SIZE_MULTIPLIER : m_fBorderWidth * ANNOTATION_ARROW_SIZE_MULTIPLIER;

                if (tooShort)
                {
                    // line ends are drawn outside the ticks
                    var lpEnds = new LinePoints(StartPoint, EndPoint, this.m_eLineType, this.m_eStartLine, this.m_eEndLine, this.m_fBorderWidth, this.m_fLeaderLength, true);
                    BBPointF mid = lpEnds.StartMid;
                    float distX = lpEnds.EndMid.X - mid.X;
                    float distY = lpEnds.EndMid.Y - mid.Y;

                    BBPointF doOutside = new BBPointF(mid.X - distX, mid.Y - distY);
                    startLpEndsPoly = BuildEndPoint(g, mid, doOutside, m_eStartLine, startArrow, pPen, pInteriorBrush);

                    doOutside = lpEnds.EndMid;
                    distX = lpEnds.StartMid.X - doOutside.X;
                    distY = lpEnds.StartMid.Y - doOutside.Y;

                    mid = new BBPointF(doOutside.X - distX, doOutside.Y - distY);
                    endLpEndsPoly = BuildEndPoint(g, doOutside, mid, m_eEndLine, endArrow, pPen, pInteriorBrush);
                }
                else
                {
                    startLpEndsPoly = BuildEndPoint(g, this.StartMidPoint, this.EndMidPoint, m_eStartLine, startArrow, pPen, pInteriorBrush);
                    endLpEndsPoly = BuildEndPoint(g, this.EndMidPoint, this.StartMidPoint, m_eEndLine, endArrow, pPen, pInteriorBrush);
                }

                //Draw leader line
                if (this.ShowCaptionLeader)
                {
                    if (!doesntInterset)
                    {
                        // Handle LineTypeDimension where caption matrix is rotated by either
                        // a manual user rotation or has been detected to be rectangle intersecting.
                        BBPointF textLineStart = GraphicUtil.MidPoint(this.StartMidPoint, this.EndMidPoint);
                        float distanceToTextLine = GraphicUtil.DistanceToLine(this.StartMidPoint, this.EndMidPoint, CaptionPosition);
                        BBPointF textLineEnd = GraphicUtil.GetNormalFromLine(textLineStart, this.EndMidPoint, -distanceToTextLine);
                        BBPointF textLineOppositeEnd = CaptionPosition;

                        Polygon startLine = new Polygon(new List<BBPointF>() { StartPoint, oStart3 });
                        Polygon endLine = new Polygon(new List<BBPointF>() { EndPoint, oEnd3 });
                        Polygon textLine = new Polygon(new List<BBPointF>() { textLineEnd, textLineOppositeEnd });

                        // Check line intersection from annotation considering line ends since
                        // out of the picture ends do not compose the annotation. We do not consider
                        // the normal lines extending from the measurement ticks since those
                        // are the indicators to be checking against.
                        if (textLine.FindAllIntersections(startLine) || textLine.FindAllIntersections(startLpEndsPoly))
                        {
                            textLineStart = this.StartMidPoint;
                            distanceToTextLine = GraphicUtil.DistanceToLine(this.StartPoint, oStart3, CaptionPosition);
                            textLineEnd = GraphicUtil.GetLineIndent(this.StartMidPoint, this.EndMidPoint, m_fLeaderLength >= 0 ? distanceToTextLine : -distanceToTextLine);
                        }
                        else if (textLine.FindAllIntersections(endLine) || textLine.FindAllIntersections(endLpEndsPoly))
                        {
                            textLineStart = this.EndMidPoint;
                            distanceToTextLine = GraphicUtil.DistanceToLine(this.EndPoint, oEnd3, CaptionPosition);
                            textLineEnd = GraphicUtil.GetLineIndent(this.EndMidPoint, this.StartMidPoint, m_fLeaderLength >= 0 ? -distanceToTextLine : distanceToTextLine);
                        }

                        // If we have a rotation, and the caption line is intersecting
                        // the caption rectangle itself, then place caption line back to
                        // the text location without the caption rect offset.
                        BBPointF newMatrixLineEnd = FindTextLineIntersection(textLineStart, textLineEnd, mCorners);
                        if (!newMatrixLineEnd.IsEmpty)
                        {
                            textLineEnd = textLineOppositeEnd = newMatrixLineEnd;
                        }
                        else
                        {
                            newMatrixLineEnd = FindTextLineIntersection(textLineEnd, textLineOppositeEnd, mCorners);
                            if (!newMatrixLineEnd.IsEmpty)
                            {
                                textLineOppositeEnd = newMatrixLineEnd;
                            }
                        }

                        // rotate the leader line to caption line.
                        g.DrawLine(pPen, textLineStart, textLineEnd);

                        if (textLineOppositeEnd != textLineEnd)
                        {
                            g.DrawLine(pPen, textLineEnd, textLineOppositeEnd);
                        }
                    }
                }

                pPen.Dispose();

                if (pInteriorBrush != null)
                {
                    pInteriorBrush.Dispose();
                }
            }
        }

        /// <summary>
		/// 
		/// </summary>
        public enum LineTypeEnum
        {
            None,
            LineArrow,
            LineDimension,
            LeaderLine,
        }
    }
}
