/*
 * Models a line annotation in three forms: a plain line, a line with arrow ends, and a dimension
 * line with leader lines and a caption. ParseData reads the dictionary entries into fields, and
 * edit methods move the end points through SetLinePoints and then refresh the measured text with
 * ReformatMeasure. RebuildData writes the fields back to the dictionary and builds the appearance
 * stream; DrawNoApStream paints the same geometry straight onto a graphics surface. Both drawing
 * paths share the leader mid points that SetLinePoints derives, swap them out for a while when
 * arrows go outside, and restore them afterwards. LineAngle may swap the two ends as a side
 * effect, so drawing reads the points only after calling it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using DradeZa.Fonts.Cache;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Measurement;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.Line;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Spaces;
using DradeZa.Util;
using DradeZa.Util.Clipping;
using Mirilix.Properties;
using Mirilix.Utilities;
using Mirilix.Utilities.Redline;

namespace DradeZa.Annotations
{
    /// <summary>
    /// Holds both end points, the line-end shapes, the leader-line geometry and the caption state,
    /// and keeps them in step with the annotation dictionary (bmc).
    /// </summary>
    public class AnnotationLine : AnnotationMarkup
    {
        #region static settings

        public const string NAME = "DradeZa.Annotations.AnnotationLine";

        /// <summary>
        /// Fixed subject text that marks a legacy length measurement; it is compared literally with
        /// the stored Subj entry, while MEASURE_LENGTH comes from the localized resources.
        /// </summary>
        public const string MEASURE_LENGTH_MIGRATION = "Length Measurement";
        public static readonly string MEASURE_LENGTH = Resources.MsgSubjectLengthMeasurement;

        /// <summary>
        /// ParseData maps the IT name "LineDimension" or "LineArrow" to the matching member, and
        /// any other IT name to None.
        /// </summary>
        public enum LineTypeEnum
        {
            None,
            LineArrow,
            LineDimension
        }

        #endregion // static settings

        #region construction

        public override Annotation.AnnotationTypeEnu TYPE
        {
            get { return AnnotationTypeEnu.Line; }
        }

        /// <summary>
        /// Used for an annotation loaded from an existing dictionary; the leader type stays None
        /// until ParseData reads the IT entry.
        /// </summary>
        internal AnnotationLine(Document pDoc, Page pParent, PDFDictionary pDict)
            : base(pDoc, pParent, pDict)
        {
            m_bFlipText = false;
        }

        /// <summary>
        /// Used for a new annotation. A dimension line gets a leader length of 10, an extension of
        /// 2, closed arrows at both ends and a red fill. An arrow line gets a closed arrow at its
        /// end only. Both raise the document default line width to 1.6, and None sets no defaults.
        /// </summary>
        internal AnnotationLine(Document pDoc, Page pParent, LineTypeEnum pLeaderline)
            : base(pDoc, pParent)
        {
            m_bFlipText = false;

            m_eLeaderLineType = pLeaderline;

            if (m_eLeaderLineType == LineTypeEnum.LineDimension)
            {
                m_fLeaderLength = LEADER_LENGTH_DEFAULT;
                m_fLeaderExtension = LEADER_EXT_DEFAULT;
                m_sIT = "LineDimension";
                m_eStartLine = LineEndEnum.ClosedArrow;
                m_eEndLine = LineEndEnum.ClosedArrow;
                m_oInteriorColor = Color.Red;
                this.m_oDoc.SetDefaultLineWidth(1.6f);
            }
            else if (m_eLeaderLineType == LineTypeEnum.LineArrow)
            {
                m_sIT = "LineArrow";
                m_eEndLine = LineEndEnum.ClosedArrow;
                m_oInteriorColor = Color.Red;
                this.m_oDoc.SetDefaultLineWidth(1.6f);
            }
        }

        #endregion // construction

        #region get/set data

        /// <summary>
        /// Each line-specific key passes through AdjustUData before the base class handles the
        /// dictionary. On export, LL and LLE are multiplied by UserUnit; for example LL 10 with
        /// UserUnit 2 goes out as 20. The L and CO keys are adjusted only when drawing data is
        /// requested.
        /// </summary>
        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            AdjustUData(pDict, "LE");
            AdjustUData(pDict, "LES");
            AdjustUData(pDict, "IC");
            AdjustUData(pDict, "LL");
            AdjustUData(pDict, "LLE");
            AdjustUData(pDict, "Cap");
            AdjustUData(pDict, "IT");
            AdjustUData(pDict, "FlipText");

            // Export scales the leader values back to user units; ParseData divides them out again
            // when it is asked to apply the UserUnit scale.
            if (pGetDataFlgs.HasFlag(GetDataFlgs.ForExport))
            {
                PDFNumber l_oNumber = pDict["LL"] as PDFNumber;
                if (l_oNumber != null)
                    l_oNumber.ValueFloat *= UserUnit;

                l_oNumber = pDict["LLE"] as PDFNumber;
                if (l_oNumber != null)
                    l_oNumber.ValueFloat *= UserUnit;
            }

            if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
            {
                AdjustUData(pDict, "L");
                if (pGetDataFlgs.HasFlag(GetDataFlgs.ForExport))
                {
                    // The loop reads the first four entries as numbers (start x, start y, end x,
                    // end y), which is the layout CreateDefault and RebuildData write.
                    PDFArray l_oArray = pDict["L"] as PDFArray;
                    if (l_oArray != null)
                    {
                        for (int i = 0; i < 4; i++)
                            ((PDFNumber)l_oArray[i]).ValueFloat *= UserUnit;
                    }
                }
                AdjustUData(pDict, "CO");
            }

            AdjustUData(pDict, "DS");
            AdjustUData(pDict, KEY_BLENDMODE);
            AdjustUData(pDict, "LineStyle");
            AdjustUData(pDict, "LineStyleName");
            return base.GetData(pDict, pGetDataFlgs);
        }

        /// <summary>
        /// Mirrors GetData key for key, except that L and CO are un-adjusted every time here, while
        /// GetData adjusts them only when IncludeDrawingData is set.
        /// </summary>
        internal override void SetData(PDFDictionary pDict)
        {
            Unadjust(pDict, "LE");
            Unadjust(pDict, "LES");
            Unadjust(pDict, "IC");
            Unadjust(pDict, "LL");
            Unadjust(pDict, "LLE");
            Unadjust(pDict, "Cap");
            Unadjust(pDict, "IT");
            Unadjust(pDict, "L");
            Unadjust(pDict, "FlipText");
            Unadjust(pDict, "DS");
            Unadjust(pDict, KEY_BLENDMODE);
            Unadjust(pDict, "LineStyle");
            Unadjust(pDict, "LineStyleName");
            Unadjust(pDict, "CO");
            base.SetData(pDict);
        }

        #endregion // get/set data

        /// <summary>
        /// Plain lines report false, so only arrow and dimension lines carry appearance data into
        /// FDF.
        /// </summary>
        public override bool FDFIncludeAPData
        {
            get
            {
                return !(m_eLeaderLineType == LineTypeEnum.None);
            }
        }

        #region properties

        #region line points

        public PointF StartPoint
        {
            get
            {
                return m_fStartPoint;
            }
        }

        public PointF EndPoint
        {
            get
            {
                return m_fEndPoint;
            }
        }

        public Region TextRegion
        {
            get
            {
                return m_oTextRegion;
            }
        }

        #endregion // line points

        #region caption

        /// <summary>
        /// Returns the cached caption position, recomputed from the leader mid points when the
        /// cache is empty or the caption is off. The drawing code overwrites the cache with the
        /// position it lays the text at, so this getter matches the last render.
        /// </summary>
        public PointF CaptionDefaultPosition
        {
            get
            {
                if (m_fCaptionDefaultPosition.IsEmpty || !Caption)
                    m_fCaptionDefaultPosition = GetDefaultCaptionPosition();
                return m_fCaptionDefaultPosition;
            }
            set
            {
                m_fCaptionDefaultPosition = value;
            }
        }

        public override PointF CaptionOffset
        {
            get
            {
                return m_fCaptionOffset;
            }
            set
            {
                m_fCaptionOffset = value;
            }
        }

        /// <summary>
        /// The user offset is subtracted from the default position. For example, a default of
        /// (50,20) and an offset of (5,-3) give (45,23).
        /// </summary>
        public PointF CaptionPosition
        {
            get
            {
                PointF l_fCaptionDef = CaptionDefaultPosition;

                return new PointF(l_fCaptionDef.X - this.CaptionOffset.X,
                                  CaptionDefaultPosition.Y - this.CaptionOffset.Y);
            }
        }

        /// <summary>
        /// The line refuses generic rotation; the Rotation setter rotates the two end points
        /// instead.
        /// </summary>
        protected override bool SupportRotation
        {
            get { return false; }
        }

        /// <summary>
        /// Caption rotation needs the caption turned on and m_bEnableLeaderLine set, which
        /// RebuildData turns on only when it built a text renderer on its last run.
        /// </summary>
        public override bool SupportCaptionRotation
        {
            get { return m_bCaption && m_bEnableLeaderLine; }
        }

        public override PointF CaptionRotationPoint
        {
            get
            {
                return CaptionPosition;
            }
        }

        #endregion // caption

        #region set line points

        /// <summary>
        /// Stores both end points. For a dimension line it also derives the two leader mid points
        /// that the dimension line runs between. Other line types leave the mid points unchanged.
        /// Call it after changing the leader length or the line ends so that the mid points follow.
        /// </summary>
        public void SetLinePoints(PointF pStart, PointF pEnd, bool pOutsideEndPoints = false)
        {
            m_fStartPoint = pStart;
            m_fEndPoint = pEnd;

            if (m_eLeaderLineType == LineTypeEnum.LineDimension)
            {
                // calculate positions of dimension ref lines
                int l_nStartFactor, l_nEndFactor;
                // Arrow ends give a factor of -1, which shifts the mid point by one border width
                // along the line. Every other shape gives 0. Passing pOutsideEndPoints forces +1
                // for both ends; the drawing code uses this to place arrows outside the extension
                // lines.
                switch (m_eStartLine)
                {
                    case LineEndEnum.ClosedArrow:
                    case LineEndEnum.OpenArrow:
                        l_nStartFactor = -1;
                        break;
                    default:
                        l_nStartFactor = 0;
                        break;
                }
                switch (m_eEndLine)
                {
                    case LineEndEnum.ClosedArrow:
                    case LineEndEnum.OpenArrow:
                        l_nEndFactor = -1;
                        break;
                    default:
                        l_nEndFactor = 0;
                        break;
                }
                // The start side uses -m_fLeaderLength and the end side +m_fLeaderLength because
                // the end side measures from the opposite direction. Both mid points therefore
                // land on the same side of the line. With a border width of 2 and a closed arrow,
                // the along-line argument is -2, or +2 when outside.
                m_fStartMidPoint = GraphicUtil.GetNormalFromLine(m_fStartPoint, m_fEndPoint, m_fBorderWidth * (pOutsideEndPoints ? 1 : l_nStartFactor), -m_fLeaderLength);
                m_fEndMidPoint = GraphicUtil.GetNormalFromLine(m_fEndPoint, m_fStartPoint, m_fBorderWidth * (pOutsideEndPoints ? 1 : l_nEndFactor), m_fLeaderLength);
            }
        }


        #region debug

        /// <summary>
        /// Read-only views of the mid points computed in SetLinePoints.
        /// </summary>
        public PointF StartMidPoint
        {
            get { return m_fStartMidPoint; }
        }

        public PointF EndMidPoint
        {
            get { return m_fEndMidPoint; }
        }

        #endregion // debug

        #endregion // set line points

        #region line style

        public string LineStyleName
        {
            get { return m_sLineStyleName; }
        }

        /// <summary>
        /// A built-in style drops any custom style data and name, then defers to the base class.
        /// Any other style resets the border style, pattern and effect to plain values. It keeps
        /// the custom data and name only for LineStyleCustom, and it does not call the base method
        /// on this path.
        /// </summary>
        public override void SetLineStyle(ALineStyle pLineStyle)
        {
            LineStyleBuiltIn l_oLS = pLineStyle as LineStyleBuiltIn;
            if (l_oLS != null)
            {
                m_oLineStyleData = null;
                m_sLineStyleName = null;
                base.SetLineStyle(pLineStyle);
            }
            else
            {
                // Clear any options that the annotation may have set through labels or contextual menus.
                // Assume the line style comprehensively defines line appearance.
                BorderStyle = BorderStyleEnu.Solid;
                BorderPattern = null;
                BorderEffect = BorderEffectEnum.None;
                BorderEffectIntensity = 0;

                LineStyleCustom l_oCust = pLineStyle as LineStyleCustom;
                if (l_oCust != null)
                {
                    m_oLineStyleData = l_oCust.Data;
                    m_sLineStyleName = l_oCust.Name;
                }
                else
                {
                    m_oLineStyleData = null;
                    m_sLineStyleName = null;
                }
            }
        }

        #endregion // line style

        #region internal color

        public override Color InteriorColor
        {
            get
            {
                return m_oInteriorColor;
            }
            set
            {
                m_oInteriorColor = value;
            }
        }

        #endregion // internal color

        #region leader line

        /// <summary>
        /// The sign of the leader length picks the side of the line the dimension line sits on, and
        /// FlipDimensions negates it. The setter does not recompute the mid points; SetLinePoints,
        /// which RebuildData calls, does that.
        /// </summary>
        public float LeaderLength
        {
            get
            {
                return m_fLeaderLength;
            }
            set
            {
                m_fLeaderLength = value;
            }
        }

        /// <summary>
        /// How far the extension lines run past the dimension line when drawn. A Slash end replaces
        /// it with a fixed distance in both drawing paths.
        /// </summary>
        public float LeaderExtention
        {
            get
            {
                return m_fLeaderExtension;
            }
            set
            {
                m_fLeaderExtension = value;
            }
        }

        /// <summary>
        /// When false, no caption text is laid out or drawn. RebuildData writes Cap only when this
        /// is true.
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
        /// Defaults to true, both here and when CapLead is missing. RebuildData writes CapLead only
        /// when it is false.
        /// </summary>
        public bool ShowCaptionLeader
        {
            get
            {
                return m_bShowCaptionLeader;
            }
            set
            {
                m_bShowCaptionLeader = value;
            }
        }
        #endregion // leader line

        #region IsMouseDown

        /// <summary>
        /// Only the end point, mapped through ThroughTheAAMatrix, is tested, so a space that covers
        /// only the start point or the middle of the line does not count as a hit.
        /// </summary>
        protected override bool InSpace(Space pSpace)
        {
            // Hit testing here uses the live end point.
            return pSpace.Contains(ThroughTheAAMatrix(m_fEndPoint));
        }

        #endregion // IsMouseDown

        #region line ends

        public LineEndEnum StartLine
        {
            get
            {
                return m_eStartLine;
            }
            set
            {
                // Choosing a Slash end raises the document default line width to 1.6 before
                // storing the shape; EndLine does the same.
                if (value == Annotation.LineEndEnum.Slash)
                {
                    this.m_oDoc.SetDefaultLineWidth(1.6f);
                }
                m_eStartLine = value;
            }
        }

        public LineEndEnum EndLine
        {
            get
            {
                return m_eEndLine;
            }
            set
            {
                if (value == Annotation.LineEndEnum.Slash)
                {
                    this.m_oDoc.SetDefaultLineWidth(1.6f);
                }
                m_eEndLine = value;
            }
        }

        /// <summary>
        /// Zero means the end shape is sized from the border width instead. Ends are drawn at three
        /// times the chosen value, so scale 2 gives 6, and scale 0 with border 1.6 gives 4.8.
        /// </summary>
        public float StartLineScale
        {
            get
            {
                return m_fStartLineScale;
            }
            set
            {
                m_fStartLineScale = value;
            }
        }

        public float EndLineScale
        {
            get
            {
                return m_fEndLineScale;
            }
            set
            {
                m_fEndLineScale = value;
            }
        }

        /// <summary>
        /// Read-only; set by the constructor or from the IT entry in ParseData.
        /// </summary>
        public LineTypeEnum LineType
        {
            get
            {
                return m_eLeaderLineType;
            }
        }

        #endregion // line ends

        #region blend mode

        public BlendModeEnum BlendMode
        {
            get { return m_eBlendMode; }
            set { m_eBlendMode = value; }
        }

        #endregion // blend mode

        #endregion // properties

        #region methods

        /// <summary>
        /// The flag is toggled for every line type, but the geometry is flipped only for dimension
        /// lines, and the return value tells the caller whether that happened. LineAngle adds half
        /// a turn when the flag is set.
        /// </summary>
        public bool FlipText()
        {
            m_bFlipText = !m_bFlipText;
            return FlipDimensions();
        }

        /// <summary>
        /// Sets the leader length back to the positive default of 10, which also drops any sign
        /// FlipDimensions gave it, and recomputes the mid points from the current ends.
        /// </summary>
        public void ResetDimensionHeight()
        {
            m_fLeaderLength = LEADER_LENGTH_DEFAULT;
            SetLinePoints(m_fStartPoint, m_fEndPoint, false);
        }

        #region private methods

        /// <summary>
        /// Swaps the start and end points, the two mid points and the two end shapes, and negates
        /// the leader length. The leader stays on the same side: the new start mid point is
        /// computed from (old end, old start) with -(-L) = +L, which is exactly the call that
        /// produced the old end mid point. The control points are then moved to the swapped ends.
        /// </summary>
        private bool FlipDimensions()
        {
            if (m_eLeaderLineType != LineTypeEnum.LineDimension)
                return false; // not a leader line

            SwapPoints(ref m_fStartPoint, ref m_fEndPoint);
            SwapPoints(ref m_fStartMidPoint, ref m_fEndMidPoint);
            m_fLeaderLength = -m_fLeaderLength;

            LineEndEnum l_ePtmp = m_eStartLine;
            m_eStartLine = m_eEndLine;
            m_eEndLine = l_ePtmp;

            this.DefineControlPoints(this.ControlPointData, true);

            return true;
        }

        #endregion // private methods

        #endregion // methods

        #region measurement

        /// <summary>
        /// Scales the Euclidean length by the document UnitScale. For example, (0,0) to (3,4) gives
        /// 5 times UnitScale.
        /// </summary>
        public float GetLength()
        {
            return this.m_oDoc.UnitScale * GraphicUtil.LineLength(this.StartPoint, this.EndPoint);
        }

        /// <summary>
        /// Returns 0 when no Measure is attached; otherwise the measured length is computed in the
        /// Measure scale.
        /// </summary>
        public float GetLengthScaled()
        {
            if (Measure == null) return 0;

            return GraphicUtil.LineLengthScaled(this.StartPoint, this.EndPoint, this.Measure);
        }

        /// <summary>
        /// Picks the localized subject for the leader type and writes it to Subj. A dimension line
        /// whose stored Subj is the legacy text returns early, so its subject is not rewritten.
        /// </summary>
        public override void SetSubject()
        {
            switch (m_eLeaderLineType)
            {
                case LineTypeEnum.None:
                    m_sSubject = Resources.MsgSubjectLine;
                    break;
                case LineTypeEnum.LineArrow:
                    m_sSubject = Resources.MsgSubjectLineArror;
                    break;
                case LineTypeEnum.LineDimension:
                    // NOTE: special scenario!
                    // Leader lines indicating a legacy length measurement carry the "Length Measurement" subject.
                    // If this line is such a measurement, avoid converting its subject to "Dimension Measurement".
                    PDFString l_oString = bmc["Subj"] as PDFString;
                    if (l_oString != null && l_oString.Value == MEASURE_LENGTH_MIGRATION)
                    {
                        // This is a legacy measurement, so don't change the measurement subject.
                        return;
                    }
                    m_sSubject = Resources.MsgSubjectDimension;
                    break;
            }

            bmc["Subj"] = new PDFTextString(m_sSubject).Encode();
        }

        #endregion // measurement

        #region parsing

        /// <summary>
        /// Reads the dictionary in a fixed order. IT comes first because the leader type decides
        /// the DS style and the text data. LE, LL and LLE come before L, so SetLinePoints uses the
        /// parsed line ends and leader length. The selection path and the reformat snapshot come
        /// last because they depend on the final points.
        /// </summary>
        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            PDFName l_oNodeName = m_oDoc.ResolveObject(bmc["IT"]) as PDFName;
            if (l_oNodeName != null)
            {
                m_sIT = l_oNodeName.Value;
                switch (m_sIT)
                {
                    case "LineDimension":
                        m_eLeaderLineType = LineTypeEnum.LineDimension;
                        break;

                    case "LineArrow":
                        m_eLeaderLineType = LineTypeEnum.LineArrow;
                        break;

                    default:
                        m_eLeaderLineType = LineTypeEnum.None;
                        break;
                }
            }
            else
            {
                m_sIT = null;
            }

            // Only dimension lines keep a description style; a missing DS falls back to the
            // built-in style string.
            if (m_eLeaderLineType == LineTypeEnum.LineDimension)
            {
                PDFObject value = bmc["DS"];
                if (value != null)
                    m_sDiscriptionStyle = new PDFTextString(value as PDFString).Value;
                else
                    // CAUTION: params used for display font calculation fundamentally/critically assume "|Helvetica|". 
                    m_sDiscriptionStyle = "font: Helvetica,sans-serif 12.0pt; text-align:center; color:#ff0000";
            }
            else
                m_sDiscriptionStyle = null;

            base.ParseData(pBuildStreams, pApplyUserUnitScale);

            // With no Contents entry, the contents and label are cleared and the rich text is
            // loaded from InternalContents.
            if (bmc[KEY_CONTENTS] == null)
            {
                m_sContents = "";
                m_sLabel = "";

                m_oRichText.LoadFlatText(InternalContents);
            }

            // Text data is gathered only for dimension lines that have appearance content;
            // RefreshSelectionPath builds the hit region of the text from it.
            PDFContent l_oContent = GetAppearanceStream().GetContent();
            if (m_eLeaderLineType == LineTypeEnum.LineDimension && l_oContent != null)
            {
                m_upoTextData = new PDFTextData(null, PDFTextData.TextDataModeEnum.Generic);
                l_oContent.SetTextData(m_upoTextData);
                m_upoTextData.Flush();
            }
            else
                m_upoTextData = null;

            // A missing LE array gives no line-end shapes at either end.
            PDFArray l_oPDFArray = m_oDoc.ResolveObject(bmc["LE"]) as PDFArray;
            if (l_oPDFArray != null)
            {
                // A missing or non-name LE entry gives no line end.
                PDFName l_oStart = l_oPDFArray.Length > 0 ? m_oDoc.ResolveObject(l_oPDFArray[0]) as PDFName : null;
                PDFName l_oEnd = l_oPDFArray.Length > 1 ? m_oDoc.ResolveObject(l_oPDFArray[1]) as PDFName : null;
                m_eStartLine = l_oStart != null ? LineEndStrToEnum(l_oStart.Value) : LineEndEnum.None;
                m_eEndLine = l_oEnd != null ? LineEndStrToEnum(l_oEnd.Value) : LineEndEnum.None;
            }
            else
            {
                m_eStartLine = LineEndEnum.None;
                m_eEndLine = LineEndEnum.None;
            }

            // A missing entry becomes 0, which means the end is sized from the border width.
            l_oPDFArray = m_oDoc.ResolveObject(bmc["LES"]) as PDFArray;
            if (l_oPDFArray != null)
            {
                PDFNumber l_oStartScale = l_oPDFArray.Length > 0 ? m_oDoc.ResolveObject(l_oPDFArray[0]) as PDFNumber : null;
                PDFNumber l_oEndScale = l_oPDFArray.Length > 1 ? m_oDoc.ResolveObject(l_oPDFArray[1]) as PDFNumber : null;
                this.m_fStartLineScale = l_oStartScale != null ? l_oStartScale.ValueFloat : 0.0f;
                this.m_fEndLineScale = l_oEndScale != null ? l_oEndScale.ValueFloat : 0.0f;
            }
            else
            {
                this.m_fStartLineScale = 0.0f;
                this.m_fEndLineScale = 0.0f;
            }

            // Transparent is the "no interior colour" value: it skips filling and makes
            // RebuildData remove IC.
            l_oPDFArray = m_oDoc.ResolveObject(bmc["IC"]) as PDFArray;
            if (l_oPDFArray != null)
                m_oInteriorColor = GetColor(l_oPDFArray);
            else
                m_oInteriorColor = Color.Transparent;

            // LL is scaled by UserUnit on request, and RebuildData divides by it again. For
            // example, LL 5 with UserUnit 2 is held as 10 and written back as 5. A missing entry
            // gives 0.
            PDFNumber l_oLLValue = m_oDoc.ResolveObject(bmc["LL"]) as PDFNumber;
            if (l_oLLValue != null)
                m_fLeaderLength = l_oLLValue.ValueFloat * (pApplyUserUnitScale ? UserUnit : 1);
            else
                m_fLeaderLength = 0;

            PDFNumber l_oLEValue = m_oDoc.ResolveObject(bmc["LLE"]) as PDFNumber;
            if (l_oLEValue != null)
                m_fLeaderExtension = l_oLEValue.ValueFloat * (pApplyUserUnitScale ? UserUnit : 1);
            else
                m_fLeaderExtension = 0;

            PDFBool l_oCaption = m_oDoc.ResolveObject(bmc["Cap"]) as PDFBool;
            if (l_oCaption != null)
                m_bCaption = l_oCaption.Value;
            else
                m_bCaption = false;

            // The CO pair is stored as the caption offset that CaptionPosition subtracts from the
            // default position; a missing entry gives no offset.
            PDFArray l_oCaptionCenter = m_oDoc.ResolveObject(bmc["CO"]) as PDFArray;
            if (l_oCaptionCenter != null)
            {
                float l_fX = ((PDFNumber)l_oCaptionCenter[0]).ValueFloat;
                float l_fY = ((PDFNumber)l_oCaptionCenter[1]).ValueFloat;
                m_fCaptionOffset = new PointF(l_fX, l_fY);
            }
            else
                m_fCaptionOffset = PointF.Empty;

            // Missing CR means CR_NOROTATION, so the caption follows the line angle when drawn.
            PDFNumber l_oCaptionRotation = m_oDoc.ResolveObject(bmc[KEY_CR]) as PDFNumber;
            if (l_oCaptionRotation != null)
                m_fCaptionRotation = l_oCaptionRotation.ValueFloat;
            else
                m_fCaptionRotation = CR_NOROTATION;

            PDFBool l_oShowCaptionLeader = m_oDoc.ResolveObject(bmc["CapLead"]) as PDFBool;
            if (l_oShowCaptionLeader != null)
                m_bShowCaptionLeader = l_oShowCaptionLeader.Value;
            else
                m_bShowCaptionLeader = true;

            // Without an L array the end points keep their current values. The loop scales each of
            // the four coordinates inside its increment clause, then SetLinePoints derives the mid
            // points with inward factors.
            PDFArray l_oLine = m_oDoc.ResolveObject(bmc["L"]) as PDFArray;
            if (l_oLine != null)
            {
                float[] l_fLine = new float[4];
                for (int i = 0; i < 4; l_fLine[i] = ((PDFNumber)l_oLine[i++]).ValueFloat * (pApplyUserUnitScale ? UserUnit : 1)) ;
                SetLinePoints(new PointF(l_fLine[0], l_fLine[1]), new PointF(l_fLine[2], l_fLine[3]));
            }

            // FlipText is read directly from the dictionary, not through ResolveObject, and is
            // false when absent.
            PDFBool l_oFlipText = bmc["FlipText"] as PDFBool;
            if (l_oFlipText != null)
                m_bFlipText = l_oFlipText.Value;
            else
                m_bFlipText = false;

            // The selection path is rebuilt with the scale already stored; while that is 0 no
            // region is made, and GetSelectableRegion builds it once a real scale arrives.
            RefreshSelectionPath(m_fSelectionScale);
            // These snapshots let RebuildData tell a typed change of contents (points unchanged,
            // text changed) from a geometry change.
            m_fReformatStartPoint = m_fStartPoint;
            m_fReformatEndPoint = m_fEndPoint;
            m_sReformatContents = m_sContents;

            PDFName l_oBlendMode = bmc[KEY_BLENDMODE] as PDFName;
            // A BM name that matches no BlendModeEnum member falls back to Normal.
            BlendModeEnum l_eBlendMode;
            m_eBlendMode = l_oBlendMode != null && Enum.TryParse(l_oBlendMode.Value, out l_eBlendMode) ? l_eBlendMode : BlendModeEnum.Normal;

            // Custom line style data and its name are read from these keys; without LineStyle the
            // line is drawn plainly.
            PDFArray l_oLineStyle = m_oDoc.ResolveObject(bmc["LineStyle"]) as PDFArray;
            if (l_oLineStyle != null)
                m_oLineStyleData = new LineStyleData(m_oDoc, l_oLineStyle);
            else
                m_oLineStyleData = null;

            PDFString l_oLineStyleName = m_oDoc.ResolveObject(bmc["LineStyleName"]) as PDFString;
            m_sLineStyleName = l_oLineStyleName != null ? new PDFTextString(l_oLineStyleName).Value : null;
        }

        #endregion // parsing

        /// <summary>
        /// Plain and arrow lines offer custom line styles but no font settings. Dimension lines add
        /// caption and font settings instead of custom styles, and add Label only when the line is
        /// a measurement.
        /// </summary>
        public override AnnotationPropertyEnu SupportedProperties
        {
            get
            {
                switch (m_eLeaderLineType)
                {
                    case LineTypeEnum.None:
                    case LineTypeEnum.LineArrow:
                    default:
                        return AnnotationPropertyEnu.Color | AnnotationPropertyEnu.ColorFill |
                               AnnotationPropertyEnu.Opacity | AnnotationPropertyEnu.LineWidth |
                               AnnotationPropertyEnu.LineStyle | AnnotationPropertyEnu.LineStart | AnnotationPropertyEnu.LineEnd |
                               AnnotationPropertyEnu.BlendMode | AnnotationPropertyEnu.LineStyleCustom |
                               AnnotationPropertyEnu.LineStartScale | AnnotationPropertyEnu.LineEndScale;

                    case LineTypeEnum.LineDimension:
                        AnnotationPropertyEnu l_eProps = AnnotationPropertyEnu.Color | AnnotationPropertyEnu.ColorFill | AnnotationPropertyEnu.Opacity |
                               AnnotationPropertyEnu.LineWidth | AnnotationPropertyEnu.LineStyle | AnnotationPropertyEnu.LineStart | AnnotationPropertyEnu.LineEnd | AnnotationPropertyEnu.ShowCaption |
                               AnnotationPropertyEnu.Font | AnnotationPropertyEnu.ColorFont | AnnotationPropertyEnu.FontSize | AnnotationPropertyEnu.BlendMode |
                               AnnotationPropertyEnu.LineStartScale | AnnotationPropertyEnu.LineEndScale;
                        if (IsMeasure)
                            l_eProps |= AnnotationPropertyEnu.Label;
                        return l_eProps;
                }
            }
        }

        protected override bool RichTextEmbedFonts { get { return true; } }

        /// <summary>
        /// Dimension captions are always centre justified; other types leave justification alone.
        /// </summary>
        public override bool RichTextForceCenterJustify
        {
            get { return (m_eLeaderLineType == LineTypeEnum.LineDimension ? true : false); }
        }

        /// <summary>
        /// The dimension caption style comes from DS (or its default); other types have no default
        /// style.
        /// </summary>
        protected override string RichTextDefaultStyle
        {
            get
            {
                if (m_eLeaderLineType == LineTypeEnum.LineDimension)
                    return m_sDiscriptionStyle;
                else
                    return null;
            }
        }

        /// <summary>
        /// Seeds the rich text of a dimension line from its existing appearance. It scans the
        /// content commands for font-size settings, and the last one wins; without one it uses helv
        /// at 12. Font style bits come from the cached font item's bold and italic flags, and the
        /// colour from the annotation colour.
        /// </summary>
        protected override void MigrateToRichText(PDFRichText pRichText)
        {
            if (m_eLeaderLineType == LineTypeEnum.LineDimension)
            {
                // CAUTION: params used for display font calculation fundamentally/critically assume "|Helvetica|".
                string l_sFontName = "helv";
                float l_fFontSize = 12;

                PDFContent l_oContent = GetAppearanceStream().GetContent();
                if (l_oContent != null)
                {
                    foreach (GCommand command in l_oContent.CommandList)
                    {
                        switch (command.CommandEnum)
                        {
                            case GCommandEnum.TextFontSize:
                                // The command data holds the size first and the font name second;
                                // continue only moves on to the next command.
                                l_fFontSize = (float)command.CommandData[0];
                                l_sFontName = (string)command.CommandData[1];
                                continue;

                            default:
                                continue;
                        }
                    }
                }
                pRichText.Body.Color = m_oColor;
                FontItem.AFontItem l_oFontItem = m_oDoc.Documents.FontCache.GetFontItem(l_sFontName);
                {
                    Standard14.FontStyleEnu l_eFontStyle = Standard14.FontStyleEnu.None;
                    if (l_oFontItem.Bold)
                        l_eFontStyle |= Standard14.FontStyleEnu.Bold;
                    if (l_oFontItem.Italic)
                        l_eFontStyle |= Standard14.FontStyleEnu.Italic;
                    pRichText.Body.FontStyle = l_eFontStyle;
                    pRichText.Body.SetFontItem(l_oFontItem);
                    pRichText.Body.FontSize = l_fFontSize;

                    // Justification defaults to Left at creation, which means that if the user never edits the measurement text,
                    // all the text will be left justified, because per-range coloring won't involve a justification commmand.
                    pRichText.Body.Justification = JustificationEnu.Center;
                }
            }
        }

        /// <summary>
        /// Rebuilds the hit region for the given scale and disposes the old one first; a scale of
        /// zero or less leaves no region. For a dimension line it unites three segments (start to
        /// start mid, the dimension line, end mid to end) with the text region. Other lines use one
        /// segment.
        /// </summary>
        private void RefreshSelectionPath(float pScale)
        {
            m_fSelectionScale = pScale;
            if (m_oTextAndLineRegion != null)
            {
                m_oTextAndLineRegion.Dispose();
                m_oTextAndLineRegion = null;
            }

            if (pScale > 0)
            {
                if (m_eLeaderLineType == LineTypeEnum.LineDimension)
                {
                    m_oTextAndLineRegion = GraphicUtil.GetSelectableRegionFromLine(m_fStartPoint, m_fStartMidPoint, m_fBorderWidth, pScale);
                    using (Region l_oRegion = GraphicUtil.GetSelectableRegionFromLine(m_fStartMidPoint, m_fEndMidPoint, m_fBorderWidth, pScale))
                        m_oTextAndLineRegion.Union(l_oRegion);
                    using (Region l_oRegion = GraphicUtil.GetSelectableRegionFromLine(m_fEndMidPoint, m_fEndPoint, m_fBorderWidth, pScale))
                        m_oTextAndLineRegion.Union(l_oRegion);

                    if (m_upoTextData != null)
                    {
                        if (m_oTextRegion != null)
                            m_oTextRegion.Dispose();
                        // Starts from an empty region so that the union of the text commands adds
                        // up only their own areas, then maps the result through ThroughTheAAMatrix
                        // like the line parts.
                        m_oTextRegion = new Region();
                        m_oTextRegion.MakeEmpty();
                        for (DradeZa.Fonts.TextData.TextCommand.APDFTextCommand l_oCommand = m_upoTextData.FirstCommand; l_oCommand != null; l_oCommand = l_oCommand.Next)
                            l_oCommand.Union(m_oTextRegion);
                        ThroughTheAAMatrix(m_oTextRegion);

                        if (m_oTextAndLineRegion != null)
                            m_oTextAndLineRegion.Union(m_oTextRegion);
                    }
                }
                else
                {
                    // By default half the border width goes on each side, so border 2 gives 1 and
                    // 1; custom line style data may replace these widths.
                    float l_fLeftWidth = m_fBorderWidth / 2;
                    float l_fRightWidth = m_fBorderWidth / 2;
                    if (m_oLineStyleData != null)
                        m_oLineStyleData.GetLineWidths(true, m_fBorderWidth, out l_fLeftWidth, out l_fRightWidth);
                    m_oTextAndLineRegion = GraphicUtil.GetSelectableRegionFromLine(m_fStartPoint, m_fEndPoint, l_fLeftWidth, l_fRightWidth, pScale);
                }
            }
        }

        /// <summary>
        /// Rebuilds only when the scale differs by more than the float tolerance. The returned
        /// region stays owned by the annotation and is disposed on the next rebuild.
        /// </summary>
        public override System.Drawing.Region GetSelectableRegion(int pDocRotation, float pScale, float pBaseScale)
        {
            if (!PDFUtil.CompareFloat(m_fSelectionScale, pScale))
                RefreshSelectionPath(pScale);
            return m_oTextAndLineRegion;
        }

        internal override void DrawBorder(APDFGraphics g)
        {
            // Lines have no border stream.
        }


        #region dimension positioning

        /// <summary>
        /// The lower-left point always tracks the start point and the upper-right point tracks the
        /// end point, whatever their real positions. A dimension line adds one more control point,
        /// reused across calls, at the midpoint between the two leader mid points.
        /// </summary>
        internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
        {
            if (pCPD.ControlPoints == null)
                pCPD.ControlPoints = new List<ControlPoint>();

            if (pCPD.ControlPointLowerLeft == null)
            {
                pCPD.ControlPointLowerLeft = new ControlPoint(this, m_fStartPoint);
                pCPD.ControlPoints.Add(pCPD.ControlPointLowerLeft);
            }
            else
            {
                pCPD.ControlPointLowerLeft.PointF = m_fStartPoint;
            }

            if (pCPD.ControlPointUpperRight == null)
            {
                pCPD.ControlPointUpperRight = new ControlPoint(this, m_fEndPoint);
                pCPD.ControlPoints.Add(pCPD.ControlPointUpperRight);
            }
            else
            {
                pCPD.ControlPointUpperRight.PointF = m_fEndPoint;
            }

            if (m_eLeaderLineType == LineTypeEnum.LineDimension)
            {
                PointF l_fMidPoint = new PointF((m_fStartMidPoint.X + m_fEndMidPoint.X) / 2, (m_fStartMidPoint.Y + m_fEndMidPoint.Y) / 2);
                if (m_oLeaderHeightControlPoint == null)
                {
                    m_oLeaderHeightControlPoint = new ControlPoint(this, l_fMidPoint);
                    pCPD.ControlPoints.Add(m_oLeaderHeightControlPoint);
                }
                else
                {
                    m_oLeaderHeightControlPoint.PointF = l_fMidPoint;
                }

            }

            base.DefineControlPoints(pCPD, pResetAnchor);
        }

        /// <summary>
        /// On a rotated page, the end points are rotated about the box centre by the page rotation
        /// before moving. The half sizes are taken before a 90 or 270 swap of width and height. For
        /// example, a 100x40 box at 90 degrees builds Translate(20,50), Rotate(90),
        /// Translate(-50,-20).
        /// </summary>
        public override void PositionNormalized(PointF pPoint, bool pMultiSelect)
        {
            if (this.Page.Rotate != 0)
            {
                Matrix l_oMatrix = new Matrix();
                float l_fHalfWidth = m_rRectBox.Width / 2;
                float l_fHalfHeight = m_rRectBox.Height / 2;

                if (this.Page.Rotate % 180 == 90)
                {
                    float l_fTmp = m_rRectBox.Width;
                    m_rRectBox.Width = m_rRectBox.Height;
                    m_rRectBox.Height = l_fTmp;

                    l_oMatrix.Translate(l_fHalfHeight, l_fHalfWidth);
                }
                else
                    l_oMatrix.Translate(l_fHalfWidth, l_fHalfHeight);

                l_oMatrix.Rotate(this.Page.Rotate);
                l_oMatrix.Translate(-l_fHalfWidth, -l_fHalfHeight);

                PointF[] l_fPoints = new PointF[2] { m_fStartPoint, m_fEndPoint };
                GraphicUtil.TransformPoints(l_oMatrix, l_fPoints);

                m_fStartPoint = l_fPoints[0];
                m_fEndPoint = l_fPoints[1];
            }

            MoveToAdjustRotation(pPoint);
        }

        /// <summary>
        /// Moves the box to the origin, undoes the original rotation with the inverse angle about
        /// the box centre in the same way as PositionNormalized, and then moves to the origin again
        /// because the rotation shifts the points.
        /// </summary>
        public override void Normalize(int pOriginalRotation, bool pMultiSelect)
        {
            if (m_rRectBox.X != 0 || m_rRectBox.Y != 0)
                MoveTo(Point.Empty, false, true);

            if (pOriginalRotation != 0)
            {
                float l_fHalfWidth = m_rRectBox.Width / 2;
                float l_fHalfHeight = m_rRectBox.Height / 2;

                Matrix l_oMatrix = new Matrix();

                if (pOriginalRotation % 180 == 90)
                {
                    float l_fTmp = m_rRectBox.Width;
                    m_rRectBox.Width = m_rRectBox.Height;
                    m_rRectBox.Height = l_fTmp;

                    l_oMatrix.Translate(l_fHalfHeight, l_fHalfWidth);
                }
                else
                    l_oMatrix.Translate(l_fHalfWidth, l_fHalfHeight);

                l_oMatrix.Rotate(-pOriginalRotation);
                l_oMatrix.Translate(-l_fHalfWidth, -l_fHalfHeight);

                PointF[] l_fPoints = new PointF[2] { m_fStartPoint, m_fEndPoint };
                GraphicUtil.TransformPoints(l_oMatrix, l_fPoints);

                m_fStartPoint = l_fPoints[0];
                m_fEndPoint = l_fPoints[1];
            }

            MoveTo(Point.Empty, false, true);
        }

        /// <summary>
        /// An ungrouped line anchors on its start point's control point.
        /// </summary>
        public override ControlPoint ControlPointDefaultAnchor
        {
            get
            {
                if (this.IsGroupedParent)
                {
                    return base.ControlPointDefaultAnchor;
                }
                return this.ControlPointData.ControlPointLowerLeft;             
            }
        }

        /// <summary>
        /// Always reports 0 because the rotation is applied to the points. The setter rotates both
        /// end points about the box centre by the negated angle and does not rebuild.
        /// </summary>
        public override float Rotation
        {
            get
            {
                return 0f;
            }
            set
            {
                if (value != 0)
                {
                    PointF l_fCenter = GraphicUtil.FindCenter(this.m_rRectBox);
                    PointF[] l_fPoints = new PointF[2] { m_fStartPoint, m_fEndPoint };
                    Matrix l_oMatrix = new Matrix();
                    l_oMatrix.RotateAt(-value, l_fCenter);

                    GraphicUtil.TransformPoints(l_oMatrix, l_fPoints);

                    m_fStartPoint = l_fPoints[0];
                    m_fEndPoint = l_fPoints[1];
                }
            }
        }

        /// <summary>
        /// The start point in page layout coordinates: the page offset is removed, then the point
        /// is converted to the flipped axis. The setter does the reverse and acts only when the
        /// point moves by more than LAYOUT_EPSILON, then updates the measured text.
        /// </summary>
        public override PointF LayoutLocation
        {
            get
            {
                if (this.IsGroupedParent)
                {
                    return base.LayoutLocation;
                }
                
                PointF l_fPoint = m_oPage.RemovePageOffset(m_fStartPoint);
                return m_oPage.ConvertPointToFlippedAxis(l_fPoint, false);
            }
            set
            {
                if (this.IsGroupedParent)
                {
                    base.LayoutLocation = value;
                    return;
                }
                
                PointF l_fPoint = m_oPage.ConvertPointToFlippedAxis(value, true);

                //add offset back in 
                l_fPoint = m_oPage.AddPageOffset(l_fPoint);

                if(!GraphicUtil.ComparePoints(l_fPoint, this.LayoutLocation, LAYOUT_EPSILON))
                {
                    SetLinePoints(l_fPoint, m_fEndPoint);
                    ReformatMeasure();
                }
            }
        }

        /// <summary>
        /// Same conversion as LayoutLocation but for the end point, and without the grouped-parent
        /// handling.
        /// </summary>
        public PointF LayoutLocation2
        {
            get
            {
                PointF l_fPoint = m_oPage.RemovePageOffset(m_fEndPoint);
                return m_oPage.ConvertPointToFlippedAxis(l_fPoint, false);
            }
            set
            {
                PointF l_fPoint = m_oPage.ConvertPointToFlippedAxis(value, true);

                //add offset back in
                l_fPoint = m_oPage.AddPageOffset(l_fPoint);

                if (!GraphicUtil.ComparePoints(l_fPoint, this.LayoutLocation2, LAYOUT_EPSILON))
                {
                    SetLinePoints(m_fStartPoint, l_fPoint);
                    ReformatMeasure();
                }
            }
        }

        /// <summary>
        /// The distance between the two layout locations. The setter keeps the start and direction
        /// and moves the end point; in this class a negative distance passed to GetLineIndent
        /// measures toward the second point, so the end lands value units from the start.
        /// </summary>
        public float LayoutLength
        {
            get
            {
                PointF l_fPos1 = this.LayoutLocation;
                PointF l_fPos2 = this.LayoutLocation2;
                return GraphicUtil.LineLength(l_fPos1, l_fPos2);
            }
            set
            {
                PointF l_fPos1 = this.LayoutLocation;
                PointF l_fPos2 = this.LayoutLocation2;
                LayoutLocation2 = GraphicUtil.GetLineIndent(l_fPos1, l_fPos2, -value);
            }
        }

        /// <summary>
        /// An ungrouped line has no layout size, and setting one is ignored.
        /// </summary>
        public override SizeF LayoutSize
        {
            get
            {
                if (this.IsGroupedParent)
                {
                    return base.LayoutSize;
                }
                return SizeF.Empty;
            }
            set
            {
                if (this.IsGroupedParent)
                {
                    base.LayoutSize = value;
                }
            }
        }

        /// <summary>
        /// Shifts both end points by the distance from the box origin to the target. For example, a
        /// box at (10,20) moved to (0,0) gives a delta of (10,20), so a start of (30,40) becomes
        /// (20,20). Legacy measurements are migrated first, and the group centre moves only when
        /// both pMoveGroupCenter and IsGroupedParent are true.
        /// </summary>
        public override void MoveTo(PointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
        {
            Edit();

            if (this.Subject == MEASURE_LENGTH_MIGRATION && this.m_oMeasure == null)
            {
                this.Measure = DradeZa.Measurement.Measure.MigrateMeasureFromLegacy(this);
            }

            float l_fDeltaX = m_rRectBox.X - pPoint.X;
            float l_fDeltaY = m_rRectBox.Y - pPoint.Y;

            if (pMoveGroupCenter & this.IsGroupedParent)
                m_pGroupCenter = new PointF(this.m_pGroupCenter.X - l_fDeltaX, this.m_pGroupCenter.Y - l_fDeltaY);

            SetLinePoints(new PointF(m_fStartPoint.X - l_fDeltaX, m_fStartPoint.Y - l_fDeltaY),
                          new PointF(m_fEndPoint.X - l_fDeltaX, m_fEndPoint.Y - l_fDeltaY));
            
            ReformatMeasure();

            Rebuild();
        }

        /// <summary>
        /// Each end point is scaled about the group box origin and then offset. For example, a box
        /// at (0,0), scaleX 2 and offsetX 5 take x 10 to 25.
        /// </summary>
        public override void MoveToBoundingBox(RectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY)
        {
            Edit();

            if (this.Subject == MEASURE_LENGTH_MIGRATION && this.m_oMeasure == null)
            {
                this.Measure = DradeZa.Measurement.Measure.MigrateMeasureFromLegacy(this);
            }

            // Scale both end points relative to the group box.
            PointF l_fToP1 = new PointF((m_fStartPoint.X - pGroupBox.X) * pScaleX + pOffsetX + pGroupBox.X,
                                        (m_fStartPoint.Y - pGroupBox.Y) * pScaleY + pOffsetY + pGroupBox.Y);
            PointF l_fToP2 = new PointF((m_fEndPoint.X - pGroupBox.X) * pScaleX + pOffsetX + pGroupBox.X,
                                        (m_fEndPoint.Y - pGroupBox.Y) * pScaleY + pOffsetY + pGroupBox.Y);
            SetLinePoints(l_fToP1, l_fToP2);
            
            ReformatMeasure();
            Rebuild();
        }

        /// <summary>
        /// Group scale handles go to the base class. Otherwise only the two end control points move
        /// a point, and any other control point changes nothing here. The mid points are not
        /// recomputed until the next SetLinePoints call, such as the one in RebuildData.
        /// </summary>
        public override void MoveControlPoint(ControlPoint pControlPoint, PointF pPoint)
        {
            if (pControlPoint.Group && pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
            {
                base.MoveControlPoint(pControlPoint, pPoint);
                return;
            }

            if (Subject == MEASURE_LENGTH_MIGRATION && m_oMeasure == null)
            {
                this.Measure = DradeZa.Measurement.Measure.MigrateMeasureFromLegacy(this);
            }

            ControlPointData l_oData = this.ControlPointData;
            if (pControlPoint == l_oData.ControlPointLowerLeft)
            {
                m_fStartPoint = pPoint;
            }
            else if (pControlPoint == l_oData.ControlPointUpperRight)
            {
                m_fEndPoint = pPoint;
            }
            ReformatMeasure();
        }

        #endregion // dimension positioning

        #region create default

        /// <summary>
        /// A new annotation gets the Line subtype and a default line from (0,0) to (100,100).
        /// </summary>
        protected override void CreateDefault()
        {
            base.CreateDefault();
            bmc["Subtype"] = new PDFName("Line", false);
            PDFArray l_oLine = new PDFArray();
            l_oLine.Add(new PDFNumber(0)); // start x
            l_oLine.Add(new PDFNumber(0)); // start y
            l_oLine.Add(new PDFNumber(100)); // end x
            l_oLine.Add(new PDFNumber(100)); // end y
            bmc["L"] = l_oLine;
        }

        #endregion // create default

        #region internal properties

        /// <summary>
        /// Returns the angle of the line, but as a side effect it may swap the ends. The angle is
        /// turned by half a turn for flipped text and corrected for page rotation. If the result
        /// lies strictly between pi/2 and 3pi/2 (pi/2 excluded within tolerance) or equals 3pi/2,
        /// FlipDimensions swaps the ends so the text reads upright. For example, an angle of pi on
        /// an unrotated page flips, and the angle returned is that of the swapped line.
        /// </summary>
        public float LineAngle
        {
            get
            {
                float flAngle = GraphicUtil.CircleATan(m_fStartPoint, m_fEndPoint);

                float l_dAngle = (float)flAngle;

                if (m_bFlipText)
                    l_dAngle = AddAngles(l_dAngle, (float)Math.PI);

                switch (m_oPage.Rotate)
                {
                    case 90:
                        l_dAngle = AddAngles(l_dAngle, (float)(-Math.PI / 2));
                        break;

                    case 180:
                        l_dAngle = AddAngles(l_dAngle, (float)Math.PI);
                        break;

                    case 270:
                        l_dAngle = AddAngles(l_dAngle, (float)(Math.PI / 2));
                        break;
                }

                float l_dHalfPi = (float)(Math.PI / 2);
                float l_d3halfsPi = (float)(Math.PI + l_dHalfPi);

                // PDFNumber.Compare gives a tolerant equality, so angles a rounding step away from
                // pi/2 or 3pi/2 still count as equal.
                bool l_bEqualsPiOverTwo = PDFNumber.Compare(l_dAngle, l_dHalfPi) == 0 ? true : false;
                bool l_bEqualsThreePiOverTwo = PDFNumber.Compare(l_dAngle, l_d3halfsPi) == 0 ? true : false;

                if ((l_dAngle > Math.PI / 2 && l_dAngle < 3 * Math.PI / 2 && !l_bEqualsPiOverTwo) || l_bEqualsThreePiOverTwo)
                {
                    FlipDimensions();

                    flAngle = GraphicUtil.CircleATan(m_fStartPoint, m_fEndPoint);
                }

                return flAngle;
            }
        }

        #endregion // internal properties

        #region draw properties stamp

        /// <summary>
        /// Draws a preview in pRect. A horizontal line is inset 8 pixels from each side at mid
        /// height; for rect (0,0,100,40) that is (8,20) to (92,20). Dimension lines add ticks from
        /// y 10 to 40 and triple the end size. Nothing is drawn when the border width is zero.
        /// </summary>
        public override void DrawProperties(APDFGraphics pPDFGraphics, Rectangle pRect)
        {
            if (m_fBorderWidth != 0)
            {
                IPDFPen l_oPen = pPDFGraphics.CreatePen(m_oColor, m_fBorderWidth);

                if (m_eBorderStyle == BorderStyleEnu.Dashed)
                {
                    UpdateBorderPattern();
                    l_oPen.DashPattern = m_fBorderPatternScaled;
                }

                int l_nCenter = pRect.Y + pRect.Height / 2;

                Point l_oStartPoint = new Point(pRect.X + 8, l_nCenter);
                Point l_oEndPoint = new Point(pRect.X + pRect.Width - 8, l_nCenter);
                pPDFGraphics.DrawLine(l_oPen, l_oStartPoint, l_oEndPoint);

                float l_fLineWidth = m_fBorderWidth;
                if (m_eLeaderLineType == LineTypeEnum.LineDimension)
                {
                    int l_nTop = pRect.Y + pRect.Height / 4;
                    int l_nBottom = pRect.Y + pRect.Height;
                    pPDFGraphics.DrawLine(l_oPen, (float)l_oStartPoint.X, (float)l_nTop, (float)l_oStartPoint.X, (float)l_nBottom);
                    pPDFGraphics.DrawLine(l_oPen, (float)l_oEndPoint.X, (float)l_nTop, (float)l_oEndPoint.X, (float)l_nBottom);
                    l_fLineWidth *= 3.0F;
                }

                IPDFGraphicsPath l_oStartPath = pPDFGraphics.CreateGraphicsPathEndPoint(l_oStartPoint, l_oEndPoint, m_eStartLine, l_fLineWidth);
                IPDFGraphicsPath l_oEndPath = pPDFGraphics.CreateGraphicsPathEndPoint(l_oEndPoint, l_oStartPoint, m_eEndLine, l_fLineWidth);

                // End shapes are filled only with a visible interior colour, then outlined with
                // the line pen.
                if (!IsColorTransparent(m_oInteriorColor))
                {
                    IPDFBrush l_oInteriorBrush = pPDFGraphics.CreateBrush(m_oInteriorColor);
                    pPDFGraphics.FillPath(l_oInteriorBrush, l_oStartPath);
                    pPDFGraphics.FillPath(l_oInteriorBrush, l_oEndPath);
                    l_oInteriorBrush.Dispose();
                }
                pPDFGraphics.DrawPath(l_oPen, l_oStartPath);
                pPDFGraphics.DrawPath(l_oPen, l_oEndPath);
                l_oStartPath.Dispose();
                l_oEndPath.Dispose();
                l_oPen.Dispose();
            }
        }

        #endregion // draw properties stamp

        #region measurement methods

        /// <summary>
        /// True with an attached Measure, or for a legacy subject not yet migrated.
        /// </summary>
        public override bool IsMeasure
        {
            get { return m_oMeasure != null || m_sSubject == MEASURE_LENGTH_MIGRATION; }
        }

        /// <summary>
        /// Clearing the snapshot points stops the typed-contents branch of RebuildData from firing,
        /// because the geometry, not the text, changed. With a Measure, Contents is rewritten from
        /// the measured length.
        /// </summary>
        public override void ReformatMeasure()
        {
            // Force contents to update next time reformat contents is called.
            m_fReformatStartPoint = m_fReformatEndPoint = PointF.Empty;

            if (IsMeasure)
                UpdateViewportMeasure(StartPoint);

            if (m_oMeasure != null)
            {
                Contents = m_oMeasure.FormatDistanceScaled(GraphicUtil.LineLengthScaled(StartPoint, EndPoint, m_oMeasure));
            }
        }

        /// <summary>
        /// Applies any typed change of measured text to the geometry, writes every line key back to
        /// the dictionary, renders the line, caption and ends into a content builder, and wraps the
        /// result in the appearance form streams.
        /// </summary>
        protected override void RebuildData()
        {
            bmc["Subtype"] = new PDFName("Line", false); // subtype

            bool l_bArrowsOutside = false;

            // Points equal to the snapshot but different contents mean the user typed a new
            // length, so the line is resized to match instead of the text being recomputed.
            if (m_fReformatStartPoint == m_fStartPoint && m_fReformatEndPoint == m_fEndPoint && m_sReformatContents != m_sContents)
            {
                if (m_oMeasure == null && m_sSubject == MEASURE_LENGTH_MIGRATION)
                    Measure = DradeZa.Measurement.Measure.MigrateMeasureFromLegacy(this);
                if (m_oMeasure != null)
                {
                    float l_fDistance = DradeZa.Measurement.Measure.ParseDistance(m_oMeasure, m_sContents);
                    // A typed distance of zero, or one above 14400 after dividing by the X
                    // conversion, is rejected and the previous contents are restored. For example,
                    // start (0,0), end (30,40), both conversions 0.5, YXFactor 1 and a typed 50
                    // keep the direction and give a new end of (60,80).
                    if (l_fDistance != 0f && (l_fDistance / m_oMeasure.XFormat[0].Conversion) <= 14400f)
                    {
                        // Move the endpoint to match the new text and regenerate the 'true' text.

                        // Original width and height of bounding box, prior to reshaping.
                        float l_fDX = this.EndPoint.X - this.StartPoint.X;
                        float l_fDY = this.EndPoint.Y - this.StartPoint.Y;

                        // The direction is taken in measured units, so unequal X and Y scales
                        // still keep the visual direction of the line.
                        float l_fReformatDX = l_fDX * m_oMeasure.XFormat[0].Conversion;
                        float l_fReformatDY;

                        if (m_oMeasure.YFormat != null)
                            l_fReformatDY = l_fDY * m_oMeasure.YFormat[0].Conversion * m_oMeasure.YXFactor;
                        else
                            l_fReformatDY = l_fDY * m_oMeasure.XFormat[0].Conversion;

                        // Current angle relative to x axis.
                        double l_dAngle = Math.Atan2(l_fReformatDY, l_fReformatDX);

                        // Compute the x & y components.
                        float l_fdx = (float)(l_fDistance * Math.Cos(l_dAngle));
                        float l_fdy = (float)(l_fDistance * Math.Sin(l_dAngle) / m_oMeasure.YXFactor);

                        // scale dx, dy back to user units.
                        l_fdx /= m_oMeasure.XFormat[0].Conversion;

                        if (m_oMeasure.YFormat != null)
                            l_fdy /= m_oMeasure.YFormat[0].Conversion;
                        else
                            l_fdy /= m_oMeasure.XFormat[0].Conversion;

                        // Calculate the new end point & translate into LineAnnotation space.
                        m_fEndPoint.X = m_fStartPoint.X + l_fdx;
                        m_fEndPoint.Y = m_fStartPoint.Y + l_fdy;

                        // Adjust the contents, clipping off any extra, unreachable resolution on the distance calculation, so the user won't see 0.2130405 and type in 0.213, which will be perceived as being a change,
                        // resulting in an odd jump to .212997.
                        m_sContents = m_oMeasure.FormatDistanceScaled(l_fDistance);
                    }
                    else
                        m_sContents = m_sReformatContents;

                    m_oRichText.LoadFlatText(InternalContents);
                }
            }

            ValidateRichTextForRebuild();

            // For dimension lines the description style is taken back from the rich text so that
            // DS follows font edits.
            if (m_eLeaderLineType == LineTypeEnum.LineDimension && m_oRichText != null)
                m_sDiscriptionStyle = m_oRichText.GetDefaultStyle();
            else
                m_sDiscriptionStyle = null;

            PDFTextString l_oStyle;
            if (m_sDiscriptionStyle != null && m_sDiscriptionStyle.Length > 0)
            {
                l_oStyle = new PDFTextString(m_sDiscriptionStyle);
                bmc["DS"] = l_oStyle.Encode();
            }
            else
                bmc.Remove("DS");

            // Recomputes the mid points from the current ends and leader length before anything is
            // drawn.
            SetLinePoints(m_fStartPoint, m_fEndPoint);

            // Points are divided by UserUnit, undoing the scaling ParseData applied.
            PDFArray l_oLineArray = new PDFArray(); // point array
            l_oLineArray.Add(new PDFNumber(m_fStartPoint.X / UserUnit));
            l_oLineArray.Add(new PDFNumber(m_fStartPoint.Y / UserUnit));
            l_oLineArray.Add(new PDFNumber(m_fEndPoint.X / UserUnit));
            l_oLineArray.Add(new PDFNumber(m_fEndPoint.Y / UserUnit));
            bmc["L"] = l_oLineArray; // Line

            // When either end has a shape, both names are written; when both are None, LE is
            // removed, and that reads back as None.
            if (m_eEndLine != LineEndEnum.None || m_eStartLine != LineEndEnum.None)
            {
                PDFArray l_oArray = new PDFArray();
                l_oArray.Add(new PDFName(LineEndEnumToStr(m_eStartLine), false));
                l_oArray.Add(new PDFName(LineEndEnumToStr(m_eEndLine), false));
                bmc["LE"] = l_oArray; // Line End
            }
            else
                bmc.Remove("LE");

            // Scales are written only when either differs from zero, so the default of zero is
            // never stored.
            if (!PDFUtil.CompareFloat(m_fStartLineScale, 0) || !PDFUtil.CompareFloat(m_fEndLineScale, 0))
            {
                PDFArray l_oArray = new PDFArray();
                l_oArray.Add(m_fStartLineScale);
                l_oArray.Add(m_fEndLineScale);
                bmc["LES"] = l_oArray; // Line End Scales
            }
            else
                bmc.Remove("LES");

            if (!IsColorTransparent(m_oInteriorColor))
                bmc["IC"] = ColorToArray(m_oInteriorColor); // if IC array set, draw arrows with this color
            else
                bmc.Remove("IC");
            // A zero leader length removes LL, and ParseData reads a missing LL back as 0.
            if (m_fLeaderLength != 0.0f)
                bmc["LL"] = new PDFNumber(m_fLeaderLength / UserUnit);
            else
                bmc.Remove("LL"); // Leader Lines

            if (m_fLeaderExtension != 0.0f)
                bmc["LLE"] = new PDFNumber(m_fLeaderExtension / UserUnit);
            else
                bmc.Remove("LLE"); // Leader Lines Length Extensions

            if (m_bCaption)
                bmc["Cap"] = new PDFBool(m_bCaption);
            else
                bmc.Remove("Cap"); // Caption needed 

            // An empty offset removes CO, and ParseData reads a missing CO as PointF.Empty.
            if (!m_fCaptionOffset.IsEmpty)
            {
                PDFArray l_oCenter = new PDFArray();
                l_oCenter.Add(m_fCaptionOffset.X);
                l_oCenter.Add(m_fCaptionOffset.Y);
                bmc["CO"] = l_oCenter;
            }
            else
                bmc.Remove("CO");

            if (m_fCaptionRotation != CR_NOROTATION)
            {
                PDFNumber l_oPdfNum = new PDFNumber(m_fCaptionRotation);
                bmc[Annotation.KEY_CR] = l_oPdfNum;
            }
            else
            {
                bmc.Remove(Annotation.KEY_CR);
            }

            if (!m_bShowCaptionLeader)
                bmc["CapLead"] = new PDFBool(m_bShowCaptionLeader);
            else
                bmc.Remove("CapLead");

            if (m_sIT != null && m_sIT.Length > 0)
                bmc["IT"] = new PDFName(m_sIT, false);
            else
                bmc.Remove("IT");

            if (m_bFlipText)
                bmc["FlipText"] = new PDFBool(m_bFlipText);
            else
                bmc.Remove("FlipText");

            // The enum name is written as the BM name, which ParseData parses back with
            // Enum.TryParse.
            if (m_eBlendMode != BlendModeEnum.Normal)
                bmc[KEY_BLENDMODE] = new PDFName(Enum.GetName(typeof(BlendModeEnum), m_eBlendMode), false);
            else
                bmc.Remove(KEY_BLENDMODE);

            // The style name is written only together with style data, so the name alone never
            // survives a rebuild.
            if (m_oLineStyleData != null)
            {
                bmc["LineStyle"] = m_oLineStyleData.GetData();
                if (m_sLineStyleName != null)
                    bmc["LineStyleName"] = new PDFTextString(m_sLineStyleName).Encode();
                else
                    bmc.Remove("LineStyleName");
            }
            else
            {
                bmc.Remove("LineStyle");
                bmc.Remove("LineStyleName");
            }

            // Separate form streams are asked for only when a non-Normal blend mode is in use.
            bool l_bForms = m_eBlendMode == BlendModeEnum.Normal ? false : true;
            FormObject l_oNormalBoxAP;
            FormObject l_oMaskBoxAP;
            bool l_bCreatedNormalBox;
            bool l_bCreatedMaskBox;
            CreateFormStreams(l_bForms, out l_oNormalBoxAP, out l_oMaskBoxAP, out l_bCreatedNormalBox, out l_bCreatedMaskBox);

            PDFContentBuilder l_oMem = new PDFContentBuilder();

            PDFExtendedGraphicsState l_oExtGState;
            // Opacity goes through a BBGS graphics state; at full opacity any leftover BBGS
            // resource is cleared.
            if (m_fOpacity != 1f)
            {
                l_oExtGState = GetBBGraphicsState(l_oNormalBoxAP);
                l_oExtGState.AlphaFill = m_fOpacity;
                l_oExtGState.AlphaStroke = m_fOpacity;
                l_oMem.SetGraphicsState("BBGS");
            }
            else
            {
                PDFDictionary l_oDict = l_oNormalBoxAP.GetResource(RES_KEY_EXTGSTATE, "BBGS") as PDFDictionary;
                if (l_oDict != null)
                    l_oNormalBoxAP.SetResource(RES_KEY_EXTGSTATE, "BBGS", null);
            }

            l_oMem.SetStrokeRGB(m_oColor);
            if (!IsColorTransparent(m_oInteriorColor))
                l_oMem.SetFillRGB(m_oInteriorColor);
            l_oMem.SetLineWidth(m_fBorderWidth);
            if (m_eBorderStyle == BorderStyleEnu.Dashed)
            {
                l_oMem.SetDashPattern(m_fBorderPatternUnscaled, 0);
            }

            if (m_eLeaderLineType == LineTypeEnum.LineDimension)
            {
                // LineAngle is read before any geometry, because it may swap the ends and every
                // later use of the points must see the swapped values.
                float l_fAngle = LineAngle;
                PCBRTRenderer l_oRenderer = null;
                SizeF l_fOverlayArea = SizeF.Empty;
                // A renderer, and so a text size, exists only when there is text and the caption
                // is on. Layout bounds are unlimited, so the size reflects explicit line breaks
                // only.
                if (m_oRichText.Count > 0 && m_bCaption)
                {
                    // Available layout area is infinite, so word wrap doesn't matter and line layout will be self-contained in
                    // l_fOverlayArea.Width, l_fOverlayArea.Height.
                    RectangleF l_fBounds = new RectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);
                    l_oRenderer = new PCBRTRenderer(m_oRichText, l_fBounds, l_oMem, ARTRenderer.DisplayModeEnu.LeaderLine);
                    l_fOverlayArea = l_oRenderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
                }

                // A Slash end replaces the extension with 6 times 1.2, which is 7.2.
                float l_fStartLineDist = m_eStartLine == LineEndEnum.Slash ? 6f * 1.2f : m_fLeaderExtension;
                float l_fEndLineDist = m_eEndLine == LineEndEnum.Slash ? 6f * 1.2f : m_fLeaderExtension;

                PointF l_fStartMidPoint = GraphicUtil.GetNormalFromLine(m_fStartPoint, m_fEndPoint, -m_fLeaderLength - l_fStartLineDist);
                PointF l_fEndMidPoint = GraphicUtil.GetNormalFromLine(m_fEndPoint, m_fStartPoint, m_fLeaderLength + l_fEndLineDist);

                PointF l_fStartPoint;
                PointF l_fEndPoint;
                // For a negative leader the first formula falls short of the dimension line. For
                // example, LL -10 and extension 2 give 10-2 = 8, so the tips are recomputed as
                // 10+2 = 12 on that side to reach past the dimension line.
                if (m_fLeaderLength >= 0)
                {
                    l_fStartPoint = l_fStartMidPoint;
                    l_fEndPoint = l_fEndMidPoint;
                }
                else
                {
                    l_fStartPoint = GraphicUtil.GetNormalFromLine(m_fStartPoint, m_fEndPoint, -m_fLeaderLength + l_fStartLineDist);
                    l_fEndPoint = GraphicUtil.GetNormalFromLine(m_fEndPoint, m_fStartPoint, m_fLeaderLength - l_fEndLineDist);
                }

                // Length of the dimension line, used to tell whether the caption fits between the
                // ends.
                float l_fStartDistanceToEndPoint = GraphicUtil.LineLength(m_fStartMidPoint, m_fEndMidPoint);

                // Draw lines between end points and dimension ref lines
                l_oMem.MoveTo(m_fStartPoint);
                l_oMem.LineTo(l_fStartPoint);
                l_oMem.Stroke();
                l_oMem.MoveTo(m_fEndPoint);
                l_oMem.LineTo(l_fEndPoint);
                l_oMem.Stroke();

                PointF l_fIntersection = PointF.Empty;
                PointF[] l_fTextPoints = new PointF[4];
                RectangleF l_oEndRect = RectangleF.Empty;
                bool l_bDrawLeaderText = true;
                bool l_bLeaderTextHit = false;

                if (l_oRenderer != null)
                {
                    m_bEnableLeaderLine = true;

                    PointF l_fTmpMidPoint = PointF.Empty;
                    // Text wider than the dimension line is pushed off to one side by half the
                    // text height, plus the largest end size, plus the border width. For example,
                    // text height 12, closed arrows and border 1 with no scale give 6+4.5+1 =
                    // 11.5. A negative leader uses a quarter of the height on the other side.
                    if (l_fOverlayArea.Width > l_fStartDistanceToEndPoint)
                    {
                        float l_fStartTmp = GetKeyLengthV(m_eStartLine, m_fStartLineScale > 0 ? m_fStartLineScale : m_fBorderWidth);
                        float l_fEndTmp = GetKeyLengthV(m_eEndLine, m_fEndLineScale > 0 ? m_fEndLineScale : m_fBorderWidth);
                        float l_fLengthTmp = Math.Max(l_fStartTmp, l_fEndTmp);

                        if (m_fLeaderLength >= 0)
                        {
                            l_fTmpMidPoint = GraphicUtil.GetNormalFromLine(m_fStartMidPoint, m_fEndMidPoint, -(l_fOverlayArea.Height / 2) - l_fLengthTmp - m_fBorderWidth);
                            l_fIntersection = GraphicUtil.GetNormalFromLine(m_fEndMidPoint, m_fStartMidPoint, l_fOverlayArea.Height / 2 + l_fLengthTmp + m_fBorderWidth);

                        }
                        else
                        {
                            l_fTmpMidPoint = GraphicUtil.GetNormalFromLine(m_fStartMidPoint, m_fEndMidPoint, l_fOverlayArea.Height / 4 + l_fLengthTmp + m_fBorderWidth);
                            l_fIntersection = GraphicUtil.GetNormalFromLine(m_fEndMidPoint, m_fStartMidPoint, -(l_fOverlayArea.Height / 4) - l_fLengthTmp - m_fBorderWidth);
                        }
                    }
                    // The default caption sits midway between the two pushed points, or at the
                    // middle of the dimension line when the text fits.
                    if (!l_fTmpMidPoint.IsEmpty)
                        m_fCaptionDefaultPosition = new PointF((l_fTmpMidPoint.X + l_fIntersection.X) / 2, (l_fTmpMidPoint.Y + l_fIntersection.Y) / 2);
                    else
                        m_fCaptionDefaultPosition = GraphicUtil.MidPoint(m_fStartMidPoint, m_fEndMidPoint);

                    l_fIntersection = CaptionPosition;

                    l_oEndRect = new RectangleF(l_fIntersection.X - l_fOverlayArea.Width / 2, l_fIntersection.Y - l_fOverlayArea.Height / 2, l_fOverlayArea.Width, l_fOverlayArea.Height);
                    float l_fEndRotate = 0;

                    // The text is aligned with the line when its box crosses the dimension line.
                    // For pushed-aside text, it is aligned instead when the caption lies within
                    // one text height of the line's midpoint. Otherwise a caption leader is drawn
                    // later.
                    l_bDrawLeaderText = GraphicUtil.LineRectIntersect(l_oEndRect, m_fStartMidPoint, m_fEndMidPoint, false);

                    if (!l_fTmpMidPoint.IsEmpty)
                    {
                        if (GraphicUtil.LineLength(GraphicUtil.MidPoint(m_fStartMidPoint, m_fEndMidPoint), l_fIntersection) > l_fOverlayArea.Height)
                            l_bDrawLeaderText = false;
                        else
                            l_bDrawLeaderText = true;
                    }

                    // Without an explicit CR the text follows the line angle in degrees when
                    // aligned, and is horizontal otherwise; an explicit CR is applied negated.
                    if (m_fCaptionRotation == Annotation.CR_NOROTATION)
                    {
                        if (l_bDrawLeaderText)
                            l_fEndRotate = l_fAngle * (180.0f / (float)Math.PI);
                    }
                    else
                    {
                        l_fEndRotate = -m_fCaptionRotation;
                    }

                    Matrix l_oRotateMatrix = new Matrix();
                    l_oRotateMatrix.RotateAt(l_fEndRotate, l_fIntersection);
                    // The rotation is pushed and popped around the text so that it does not affect
                    // the lines drawn afterwards.
                    l_oMem.Push();
                    l_oMem.TransformMatrix(l_oRotateMatrix);

                    // Dashes are cleared so the caption text is drawn solid.
                    if (m_eBorderStyle == BorderStyleEnu.Dashed)
                    {
                        l_oMem.SetDashPattern(new float[0], 0);
                    }

                    m_oRichText.Render(l_oRenderer, l_oNormalBoxAP, l_oEndRect);

                    l_fTextPoints = new PointF[] {new PointF(l_oEndRect.Left, l_oEndRect.Top), new PointF(l_oEndRect.Right, l_oEndRect.Top),
                            new PointF(l_oEndRect.Right, l_oEndRect.Bottom), new PointF(l_oEndRect.Left, l_oEndRect.Bottom)};
                    // The rotated text corners serve the overlap tests and the caption leader
                    // clipping that follow.
                    l_oRotateMatrix.TransformPoints(l_fTextPoints);
                    l_oRotateMatrix.Dispose();

                    List<PointF> l_listArray = new List<PointF>();
                    l_listArray.Add(l_fTextPoints[0]);
                    l_listArray.Add(l_fTextPoints[1]);
                    l_listArray.Add(l_fTextPoints[2]);
                    l_listArray.Add(l_fTextPoints[3]);

                    Polygon l_oTextPoly = new Polygon(new List<PointF>() { l_fTextPoints[0], l_fTextPoints[1], l_fTextPoints[2], l_fTextPoints[3] });

                    Polygon l_oLine = new Polygon(new List<PointF>() { m_fStartMidPoint, m_fEndMidPoint });
                    GraphicsPath l_oLinePath = new GraphicsPath();
                    l_oLinePath.AddLine(m_fStartMidPoint, m_fEndMidPoint);

                    // Text that overlaps the dimension line causes the line to be split around the
                    // text below.
                    if (l_oTextPoly.Intersect(l_oLine))
                        l_bLeaderTextHit = true;

                    // The text box and its rotated corners are added to the bounding box so the
                    // appearance box covers the caption.
                    l_oMem.ExtendBoundingBox(l_oEndRect);
                    foreach (PointF p in l_fTextPoints)
                        l_oMem.ExtendBoundingBox(p);

                    l_oMem.Pop();
                }
                else
                {
                    m_bEnableLeaderLine = false;
                }

                // lines at end points
                float l_fStartOffSetV = GetKeyLengthH(m_eStartLine, m_fStartLineScale > 0 ? m_fStartLineScale : m_fBorderWidth);
                float l_fEndOffSetV = GetKeyLengthH(m_eEndLine, m_fEndLineScale > 0 ? m_fEndLineScale : m_fBorderWidth);

                // Arrows move outside only when both ends are plain arrows and the line length
                // minus the text width is below 1.5 times the sum of their sizes. For example,
                // border 1 gives 7.8 each, so the threshold is 23.4, and a 40-unit line with
                // 20-unit text (20 left) goes outside.
                if ((m_eStartLine == LineEndEnum.ClosedArrow || m_eStartLine == LineEndEnum.OpenArrow) &&
                    (m_eEndLine == LineEndEnum.ClosedArrow || m_eEndLine == LineEndEnum.OpenArrow))
                {
                    if (l_fStartDistanceToEndPoint - l_oEndRect.Width < l_fStartOffSetV * 1.5f + l_fEndOffSetV * 1.5f)
                    {
                        l_bArrowsOutside = true;
                    }
                }

                // The mid points are recomputed for the outside position, stubs twice each end
                // size long are drawn outward, and the inward mid points are restored for the code
                // that follows.
                if (l_bArrowsOutside)
                {
                    PointF l_fTmp = m_fStartMidPoint;
                    PointF l_fTmpMid = m_fEndMidPoint;
                    SetLinePoints(m_fStartPoint, m_fEndPoint, true);

                    PointF l_fOffSetTmpA = GraphicUtil.GetLineIndent(m_fStartMidPoint, m_fEndMidPoint, l_fStartOffSetV * 2);
                    PointF l_fOffSetTmpB = GraphicUtil.GetLineIndent(m_fEndMidPoint, m_fStartMidPoint, l_fEndOffSetV * 2);
                    l_oMem.MoveTo(m_fStartMidPoint);
                    l_oMem.LineTo(l_fOffSetTmpA);
                    l_oMem.Stroke();
                    l_oMem.MoveTo(m_fEndMidPoint);
                    l_oMem.LineTo(l_fOffSetTmpB);
                    l_oMem.Stroke();

                    m_fStartMidPoint = l_fTmp;
                    m_fEndMidPoint = l_fTmpMid;

                }
                else if (l_bLeaderTextHit)
                {
                    // Each side stops half the text width plus 2 short of the caption. For
                    // example, a caption 50 from the start with text 30 wide gives 50-15-2 = 33. A
                    // side goes to zero when the text reaches past the opposite end.
                    float l_fStartOffSetH = GraphicUtil.LineLength(m_fStartMidPoint, CaptionPosition) - (l_oEndRect.Width / 2) - 2.0f;
                    if (GraphicUtil.LineLength(CaptionPosition, m_fEndMidPoint) + (l_oEndRect.Width / 2) > GraphicUtil.LineLength(m_fStartMidPoint, m_fEndMidPoint))
                        l_fStartOffSetH = 0;
                    PointF l_fOffSetStart = GraphicUtil.GetLineIndent(m_fStartMidPoint, m_fEndMidPoint, -l_fStartOffSetH);
                    l_oMem.MoveTo(m_fStartMidPoint);
                    l_oMem.LineTo(l_fOffSetStart);
                    l_oMem.Stroke();

                    float l_fEndOffSetH = GraphicUtil.LineLength(m_fEndMidPoint, CaptionPosition) - (l_oEndRect.Width / 2) - 2.0f;
                    if (GraphicUtil.LineLength(CaptionPosition, m_fStartMidPoint) + (l_oEndRect.Width / 2) > GraphicUtil.LineLength(m_fStartMidPoint, m_fEndMidPoint))
                        l_fEndOffSetH = 0;
                    PointF l_fOffSetEnd = GraphicUtil.GetLineIndent(m_fEndMidPoint, m_fStartMidPoint, -l_fEndOffSetH);
                    l_oMem.MoveTo(m_fEndMidPoint);
                    l_oMem.LineTo(l_fOffSetEnd);
                    l_oMem.Stroke();
                }
                else
                {
                    l_oMem.MoveTo(m_fStartMidPoint);
                    l_oMem.LineTo(m_fEndMidPoint);
                    l_oMem.Stroke();
                }

                // Dashes are cleared so the end shapes are drawn solid.
                if (m_eBorderStyle == BorderStyleEnu.Dashed)
                {
                    l_oMem.SetDashPattern(new float[0], 0);
                }

                float l_fStartLength = m_fStartLineScale > 0 ? m_fStartLineScale * 3.0f : m_fBorderWidth * 3.0F;
                float l_fEndLength = m_fEndLineScale > 0 ? m_fEndLineScale * 3.0f : m_fBorderWidth * 3.0F;
                Polygon l_oStartPath = null;
                Polygon l_oEndPath = null;

                // arrows at end points
                if (l_bArrowsOutside)
                {
                    PointF l_fTmp = m_fStartMidPoint;
                    PointF l_fTmpMid = m_fEndMidPoint;
                    SetLinePoints(m_fStartPoint, m_fEndPoint, true);

                    PointF p1 = m_fStartMidPoint;
                    float xDist = m_fEndMidPoint.X - p1.X;
                    float yDist = m_fEndMidPoint.Y - p1.Y;
                    PointF p2 = p1;
                    p2.X -= xDist;
                    p2.Y -= yDist;
                    // start point
                    l_oStartPath = DrawLineEnd(l_oMem, p1, p2, m_eStartLine, l_fStartLength, m_oInteriorColor);

                    p1 = m_fEndMidPoint;
                    xDist = m_fStartMidPoint.X - p1.X;
                    yDist = m_fStartMidPoint.Y - p1.Y;
                    p2 = p1;
                    p2.X -= xDist;
                    p2.Y -= yDist;
                    // end point
                    l_oEndPath = DrawLineEnd(l_oMem, p1, p2, m_eEndLine, l_fEndLength, m_oInteriorColor);

                    m_fStartMidPoint = l_fTmp;
                    m_fEndMidPoint = l_fTmpMid;

                }
                else
                {
                    // start point
                    if (m_eStartLine == LineEndEnum.ROpenArrow || m_eStartLine == LineEndEnum.RClosedArrow)
                    {
                        PointF p1 = GraphicUtil.GetLineIndent(m_fStartMidPoint, m_fEndMidPoint, m_fBorderWidth);
                        PointF p2 = m_fEndMidPoint;
                        l_oStartPath = DrawLineEnd(l_oMem, p1, p2, m_eStartLine, l_fStartLength, m_oInteriorColor);
                    }
                    else
                    {
                        PointF p1 = m_fStartMidPoint;
                        PointF p2 = m_fEndMidPoint;
                        l_oStartPath = DrawLineEnd(l_oMem, p1, p2, m_eStartLine, l_fStartLength, m_oInteriorColor);
                    }

                    // end point
                    if (m_eEndLine == LineEndEnum.ROpenArrow || m_eEndLine == LineEndEnum.RClosedArrow)
                    {
                        PointF p1 = GraphicUtil.GetLineIndent(m_fEndMidPoint, m_fStartMidPoint, m_fBorderWidth);
                        PointF p2 = m_fStartMidPoint;
                        l_oEndPath = DrawLineEnd(l_oMem, p1, p2, m_eEndLine, l_fEndLength, m_oInteriorColor);
                    }
                    else
                    {
                        PointF p1 = m_fEndMidPoint;
                        PointF p2 = m_fStartMidPoint;
                        l_oEndPath = DrawLineEnd(l_oMem, p1, p2, m_eEndLine, l_fEndLength, m_oInteriorColor);
                    }
                }

                // When the text is not aligned with the line, the caption leader runs from the
                // middle of the dimension line, out by the caption's normal distance, to the
                // caption. If that leader would cross an extension line or an end shape, it starts
                // from that end instead.
                if (m_bShowCaptionLeader && !l_bDrawLeaderText)
                {
                    PointF l_fA = GraphicUtil.MidPoint(m_fStartMidPoint, m_fEndMidPoint);
                    float l_NormalDistance = GraphicUtil.DistanceToLine(m_fStartMidPoint, m_fEndMidPoint, CaptionPosition);
                    PointF l_fTextLineEndPoint = GraphicUtil.GetNormalFromLine(l_fA, m_fEndMidPoint, -l_NormalDistance);
                    PointF l_fTextLineStartpoint = CaptionPosition;

                    Polygon l_oTextLine = new Polygon(new List<PointF>() { l_fTextPoints[0], l_fTextPoints[1], l_fTextPoints[2], l_fTextPoints[3] });
                    Polygon l_oStartLine = new Polygon(new List<PointF>() { m_fStartPoint, l_fStartPoint });
                    Polygon l_oEndLine = new Polygon(new List<PointF>() { m_fEndPoint, l_fEndPoint });
                    Polygon l_oCaptionLeaderLine = new Polygon(new List<PointF>() { l_fTextLineEndPoint, l_fTextLineStartpoint });

                    if (l_oStartPath != null && (l_oCaptionLeaderLine.Intersect(l_oStartLine) || l_oCaptionLeaderLine.Intersect(l_oStartPath)))
                    {
                        l_fA = m_fStartMidPoint;
                        l_NormalDistance = GraphicUtil.DistanceToLine(m_fStartPoint, l_fStartPoint, CaptionPosition);
                        l_fTextLineEndPoint = GraphicUtil.GetLineIndent(m_fStartMidPoint, m_fEndMidPoint,
                                              (m_fLeaderLength >= 0) ? l_NormalDistance : -l_NormalDistance);

                    }
                    else if (l_oEndPath != null && (l_oCaptionLeaderLine.Intersect(l_oEndLine) || l_oCaptionLeaderLine.Intersect(l_oEndPath)))
                    {
                        l_fA = m_fEndMidPoint;
                        l_NormalDistance = GraphicUtil.DistanceToLine(m_fEndPoint, l_fEndPoint, CaptionPosition);
                        l_fTextLineEndPoint = GraphicUtil.GetLineIndent(m_fEndMidPoint, m_fStartMidPoint,
                                              (m_fLeaderLength >= 0) ? -l_NormalDistance : l_NormalDistance);
                    }

                    // Stops the leader at the text box edge: if the first leg already enters the
                    // box it ends there, else the second leg is clipped at the edge.
                    PointF l_fXN = GetIntersectionText(l_fA, l_fTextLineEndPoint, l_fTextPoints);
                    if (!l_fXN.IsEmpty)
                    {
                        l_fTextLineEndPoint = l_fTextLineStartpoint = l_fXN;
                    }
                    else
                    {
                        l_fXN = GetIntersectionText(l_fTextLineEndPoint, l_fTextLineStartpoint, l_fTextPoints);
                        if (!l_fXN.IsEmpty)
                        {
                            l_fTextLineStartpoint = l_fXN;
                        }
                    }

                    l_oMem.MoveTo(l_fA);
                    l_oMem.LineTo(l_fTextLineEndPoint);
                    if (l_fTextLineStartpoint != l_fTextLineEndPoint)
                    {
                        l_oMem.LineTo(l_fTextLineStartpoint);
                    }
                    l_oMem.Stroke();
                }
            }
            else
            {
                // Plain and arrow lines are drawn by the custom style renderer when style data
                // exists, or as one stroked segment otherwise, with each end shape facing away
                // from the other point.
                if (m_oLineStyleData != null)
                {
                    List<PolyPointItem> l_listTemp = new List<PolyPointItem>();
                    l_listTemp.Add(new PolyPointItem(m_fStartPoint));
                    l_listTemp.Add(new PolyPointItem(m_fEndPoint));
                    m_oLineStyleData.RenderDataOnLine(this.m_oPage, l_oNormalBoxAP, l_oMem, l_listTemp, false, m_oColor, m_fBorderWidth, m_fOpacity, m_fOpacity);
                }
                else
                {
                    l_oMem.MoveTo(m_fStartPoint);
                    l_oMem.LineTo(m_fEndPoint);
                    l_oMem.Stroke();
                }

                if (m_eBorderStyle == BorderStyleEnu.Dashed)
                {
                    l_oMem.SetDashPattern(new float[0], 0);
                }

                // Line End
                float l_fStartLength = m_fStartLineScale > 0 ? m_fStartLineScale * 3.0f : m_fBorderWidth * 3.0F;
                float l_fEndLength = m_fEndLineScale > 0 ? m_fEndLineScale * 3.0f : m_fBorderWidth * 3.0F;
                DrawLineEnd(l_oMem, m_fStartPoint, m_fEndPoint, m_eStartLine, l_fStartLength, m_oInteriorColor);
                DrawLineEnd(l_oMem, m_fEndPoint, m_fStartPoint, m_eEndLine, l_fEndLength, m_oInteriorColor);
            }

            // The appearance box is the drawn extent grown by the border width.
            m_rRectBox = l_oMem.GetBoundingBox(m_fBorderWidth);

            // The form matrix scales by 1/UserUnit and moves the box origin to zero. For example,
            // UserUnit 1 with a box at (10,20) gives [1 0 0 1 -10 -20].
            PDFArray l_oMatrixArray = new PDFArray();
            l_oMatrixArray.Add(new PDFNumber(1f / UserUnit));
            l_oMatrixArray.Add(new PDFNumber((int)0));
            l_oMatrixArray.Add(new PDFNumber((int)0));
            l_oMatrixArray.Add(new PDFNumber(1f / UserUnit));
            l_oMatrixArray.Add(new PDFNumber(-m_rRectBox.X));
            l_oMatrixArray.Add(new PDFNumber(-m_rRectBox.Y));

            CompleteFormStreams(l_oNormalBoxAP, l_oMaskBoxAP, l_oMem, m_eBlendMode, 1f, 1f, l_oMatrixArray, l_bCreatedNormalBox, l_bCreatedMaskBox, m_rRectBox, "N");


            base.RebuildData();
        }

        /// <summary>
        /// Tests the segment against the four box edges 0-1, 1-2, 2-3 and 3-0 and keeps the
        /// crossing nearest pStart; it returns PointF.Empty when no edge is crossed.
        /// </summary>
        private PointF GetIntersectionText(PointF pStart, PointF pEnd, PointF[] pRect)
        {
            PointF l_fIntersection = PointF.Empty;
            PointF l_fTmp;
            int[,] l_aPoints = new int[,] { { 0, 1 }, { 1, 2 }, { 2, 3 }, { 3, 0 } };
            for (int i = 0; i < 4; i++)
            {
                if (GraphicUtil.LinesCross(pStart, pEnd, pRect[l_aPoints[i, 0]], pRect[l_aPoints[i, 1]], out l_fTmp))
                {
                    if (l_fIntersection.IsEmpty)
                    {
                        l_fIntersection = l_fTmp;
                    }
                    else
                    {
                        if (GraphicUtil.LineLength(pStart, l_fTmp) < GraphicUtil.LineLength(pStart, l_fIntersection))
                            l_fIntersection = l_fTmp;
                    }
                }
            }
            return l_fIntersection;
        }

        /// <summary>
        /// Size of an end shape across the line, used to push the caption clear of the ends. For
        /// example, scale 2 gives 6 for Square, Circle and Diamond, 9 for arrows and 46.8 for
        /// Slash. Butt uses the border width instead of the scale, and None gives 0.
        /// </summary>
        public float GetKeyLengthV(LineEndEnum pLineEnd, float pScale)
        {
            switch (pLineEnd)
            {
                case LineEndEnum.Square:
                case LineEndEnum.Circle:
                    return pScale * 3.0f;
                case LineEndEnum.Diamond:
                    return pScale * 3.0f;
                case LineEndEnum.OpenArrow:
                case LineEndEnum.ClosedArrow:
                    return pScale * 3.0f * 1.5f;
                case LineEndEnum.None:
                    break;
                case LineEndEnum.Butt:
                    return m_fBorderWidth * 3.0f;
                case LineEndEnum.ROpenArrow:
                case LineEndEnum.RClosedArrow:
                    return pScale * 3.0f * 1.5f;
                case LineEndEnum.Slash:
                    return pScale * 3.0f * 7.8f;
            }
            return 0.0f;
        }

        /// <summary>
        /// Size of an end shape along the line, used for the arrows-outside test and stub length.
        /// Arrows give 7.8 times the scale; None, Butt and Slash give 0.
        /// </summary>
        public float GetKeyLengthH(LineEndEnum pLineEnd, float pScale)
        {
            switch (pLineEnd)
            {
                case LineEndEnum.Square:
                case LineEndEnum.Circle:
                    return pScale * 3.0f;
                case LineEndEnum.Diamond:
                    return pScale * 3.0f;
                case LineEndEnum.OpenArrow:
                case LineEndEnum.ClosedArrow:
                    return pScale * 3.0f * 2.6f;
                case LineEndEnum.None:
                case LineEndEnum.Butt:
                    return 0.0f;
                case LineEndEnum.ROpenArrow:
                case LineEndEnum.RClosedArrow:
                    return pScale * 3.0f * 2.6f;
                case LineEndEnum.Slash:
                    return 0.0f;
            }
            return 0.0f;
        }

        #endregion // measurement methods

        /// <summary>
        /// Paints the line without an appearance stream, following the geometry of RebuildData.
        /// Here a Slash uses 6 times 1.5 = 9, caption rotation ignores CR, opacity goes into the
        /// colour alpha, and a zero border is drawn 0.01 wide. Colours are first mapped through
        /// pDrawParams.
        /// </summary>
        internal override void DrawNoApStream(APDFGraphics g, RectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
        {
            Color l_oColor = pDrawParams.GetColor(m_oColor);
            Color l_oInteriorColor = pDrawParams.GetColor(m_oInteriorColor);

            bool l_bHaveInteriorColor = !IsColorTransparent(l_oInteriorColor);

            if (m_eLeaderLineType == LineTypeEnum.LineDimension)
            {
                bool l_bArrowsOutside = false;

                // Read first for the same reason as in RebuildData: it may swap the ends.
                float l_fAngle = LineAngle;

                // Draw "leader dimension line with text"
                DeviceRTRenderer l_oRenderer = null;
                SizeF l_fOverlayArea = SizeF.Empty;
                if (m_oRichText.Count > 0 && m_bCaption)
                {
                    RectangleF l_fBounds = new RectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);
                    DeviceRTRenderer l_oDeviceRenderer = new DeviceRTRenderer(m_oRichText, ARTRenderer.DisplayModeEnu.LeaderLine);
                    l_oDeviceRenderer.WordWrapMode = ARTRenderer.WordWrapModeEnu.LineReturnsOnly;
                    l_oDeviceRenderer.RectangleF = l_fBounds;
                    l_fOverlayArea = l_oDeviceRenderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
                    l_oDeviceRenderer.DrawParams = pDrawParams;

                    l_oRenderer = l_oDeviceRenderer;
                }

                float l_fStartLineDist = m_eStartLine == LineEndEnum.Slash ? 6f * 1.5f : m_fLeaderExtension;
                float l_fEndLineDist = m_eEndLine == LineEndEnum.Slash ? 6f * 1.5f : m_fLeaderExtension;
                PointF l_fStartMidPoint = GraphicUtil.GetNormalFromLine(m_fStartPoint, m_fEndPoint, -m_fLeaderLength - l_fStartLineDist);
                PointF l_fEndMidPoint = GraphicUtil.GetNormalFromLine(m_fEndPoint, m_fStartPoint, m_fLeaderLength + l_fEndLineDist);

                PointF l_fStartPoint;
                PointF l_fEndPoint;

                if (m_fLeaderLength >= 0)
                {
                    l_fStartPoint = l_fStartMidPoint;
                    l_fEndPoint = l_fEndMidPoint;
                }
                else
                {
                    l_fStartPoint = GraphicUtil.GetNormalFromLine(m_fStartPoint, m_fEndPoint, -m_fLeaderLength + l_fStartLineDist);
                    l_fEndPoint = GraphicUtil.GetNormalFromLine(m_fEndPoint, m_fStartPoint, m_fLeaderLength - l_fEndLineDist);
                }

                float l_fStartDistanceToEndPoint = GraphicUtil.LineLength(m_fStartMidPoint, m_fEndMidPoint);

                if (m_eBlendMode != BlendModeEnum.Normal)
                {
                    g.EnableBlendMode();
                    g.SetTransparencyState(m_eBlendMode, 0xFF, 0xFF);
                }

                IPDFBrush l_oInteriorBrush = null;
                if (l_bHaveInteriorColor)
                {
                    // Opacity becomes the alpha byte; for example, 0.5 times 255 gives 127 after
                    // the byte cast.
                    if (m_fOpacity < 1.0F)
                        l_oInteriorColor = Color.FromArgb((byte)(m_fOpacity * 0xFF), l_oInteriorColor);
                    l_oInteriorBrush = g.CreateBrush(l_oInteriorColor);
                }

                if (m_fOpacity < 1.0F)
                    l_oColor = Color.FromArgb((byte)(m_fOpacity * 0xFF), l_oColor);
                IPDFPen l_oPen = g.CreatePen(l_oColor, m_fBorderWidth == 0 ? 0.01f : m_fBorderWidth);
                if (m_eBorderStyle == BorderStyleEnu.Dashed)
                {
                    l_oPen.DashPattern = m_fBorderPatternUnscaled;
                }

                // Draw lines between end points and dimension ref lines
                g.DrawLine(l_oPen, m_fStartPoint, l_fStartPoint);
                g.DrawLine(l_oPen, m_fEndPoint, l_fEndPoint);

                // Draw lines taking measurement text into account.
                PointF l_fIntersection = PointF.Empty;
                PointF[] l_fTextPoints = new PointF[4];
                RectangleF l_fEndRect = RectangleF.Empty;
                // Like RebuildData, this starts true, so a line with no caption draws no
                // caption leader.
                bool l_bDrawLeaderText = true;
                bool l_bLeaderTextHit = false;
                if (l_oRenderer != null)
                {
                    PointF l_fTmpMidPoint = PointF.Empty;
                    if (l_fOverlayArea.Width > l_fStartDistanceToEndPoint)
                    {
                        float l_fStartTmp = GetKeyLengthV(m_eStartLine, m_fStartLineScale > 0 ? m_fStartLineScale : m_fBorderWidth);
                        float l_fEndTmp = GetKeyLengthV(m_eEndLine, m_fEndLineScale > 0 ? m_fEndLineScale : m_fBorderWidth);
                        float l_fLengthTmp = Math.Max(l_fStartTmp, l_fEndTmp);

                        if (m_fLeaderLength >= 0)
                        {
                            l_fTmpMidPoint = GraphicUtil.GetNormalFromLine(m_fStartMidPoint, m_fEndMidPoint, -(l_fOverlayArea.Height / 2) - l_fLengthTmp - m_fBorderWidth);
                            l_fIntersection = GraphicUtil.GetNormalFromLine(m_fEndMidPoint, m_fStartMidPoint, l_fOverlayArea.Height / 2 + l_fLengthTmp + m_fBorderWidth);
                        }
                        else
                        {
                            l_fTmpMidPoint = GraphicUtil.GetNormalFromLine(m_fStartMidPoint, m_fEndMidPoint, l_fOverlayArea.Height / 4 + l_fLengthTmp + m_fBorderWidth);
                            l_fIntersection = GraphicUtil.GetNormalFromLine(m_fEndMidPoint, m_fStartMidPoint, -(l_fOverlayArea.Height / 4) - l_fLengthTmp - m_fBorderWidth);
                        }
                    }
                    if (!l_fTmpMidPoint.IsEmpty)
                        m_fCaptionDefaultPosition = new PointF((l_fTmpMidPoint.X + l_fIntersection.X) / 2, (l_fTmpMidPoint.Y + l_fIntersection.Y) / 2);
                    else
                        m_fCaptionDefaultPosition = GraphicUtil.MidPoint(m_fStartMidPoint, m_fEndMidPoint);

                    l_fIntersection = CaptionPosition;

                    l_fEndRect = new RectangleF(l_fIntersection.X - (l_fOverlayArea.Width / 2), l_fIntersection.Y - (l_fOverlayArea.Height / 2), (l_fOverlayArea.Width), (l_fOverlayArea.Height));
                    float l_fEndRotate = 0;

                    l_bDrawLeaderText = GraphicUtil.LineRectIntersect(l_fEndRect, m_fStartMidPoint, m_fEndMidPoint, false);
                    if (!l_fTmpMidPoint.IsEmpty)
                    {
                        if (GraphicUtil.LineLength(GraphicUtil.MidPoint(m_fStartMidPoint, m_fEndMidPoint), l_fIntersection) > l_fOverlayArea.Height)
                            l_bDrawLeaderText = false;
                        else
                            l_bDrawLeaderText = true;
                    }

                    if (l_bDrawLeaderText)
                        l_fEndRotate = l_fAngle * (180.0f / (float)Math.PI);

                    Matrix l_oRotateMatrix = new Matrix();
                    l_oRotateMatrix.RotateAt(l_fEndRotate, l_fIntersection);

                    // The transform is saved here and restored after the text so that the rotation
                    // does not leak into the line drawing.
                    Matrix l_oOldMatrix = g.Transform;

                    g.MultiplyTransform(l_oRotateMatrix);

                    // Reflects across the horizontal line through the caption centre, y' = 2*cy -
                    // y, before the text renderer draws.
                    using (Matrix l_oLeaderLineReversal = new Matrix(1, 0, 0, -1, 0, 2 * l_fIntersection.Y))
                        g.MultiplyTransform(l_oLeaderLineReversal);

                    l_oRenderer.RectangleF = l_fEndRect;
                    l_oRenderer.Render(g, ARTRenderer.RenderModeEnu.Normal);

                    l_fTextPoints = new PointF[] {new PointF(l_fEndRect.Left, l_fEndRect.Top), new PointF(l_fEndRect.Right, l_fEndRect.Top),
                            new PointF(l_fEndRect.Right, l_fEndRect.Bottom), new PointF(l_fEndRect.Left, l_fEndRect.Bottom)};
                    // Only the rotation is applied to the corners, so the overlap tests work in
                    // the line's own coordinates.
                    l_oRotateMatrix.TransformPoints(l_fTextPoints);

                    g.Transform = l_oOldMatrix;

                    l_oRotateMatrix.Dispose();

                    List<PointF> l_listArray = new List<PointF>();
                    l_listArray.Add(l_fTextPoints[0]);
                    l_listArray.Add(l_fTextPoints[1]);
                    l_listArray.Add(l_fTextPoints[2]);
                    l_listArray.Add(l_fTextPoints[3]);

                    Polygon l_oTextPoly = new Polygon(new List<PointF>() { l_fTextPoints[0], l_fTextPoints[1], l_fTextPoints[2], l_fTextPoints[3] });

                    Polygon l_oLine = new Polygon(new List<PointF>() { m_fStartMidPoint, m_fEndMidPoint });
                    GraphicsPath l_oLinePath = new GraphicsPath();
                    l_oLinePath.AddLine(m_fStartMidPoint, m_fEndMidPoint);

                    if (l_oTextPoly.Intersect(l_oLine))
                        l_bLeaderTextHit = true;
                }

                {
                    float l_fStartOffSetV = GetKeyLengthH(m_eStartLine, m_fStartLineScale > 0 ? m_fStartLineScale : m_fBorderWidth);
                    float l_fEndOffSetV = GetKeyLengthH(m_eEndLine, m_fEndLineScale > 0 ? m_fEndLineScale : m_fBorderWidth);

                    // As in RebuildData, arrows go outside only when both ends are arrows and the
                    // space runs short.
                    if ((m_eStartLine == LineEndEnum.ClosedArrow || m_eStartLine == LineEndEnum.OpenArrow) &&
                        (m_eEndLine == LineEndEnum.ClosedArrow || m_eEndLine == LineEndEnum.OpenArrow) &&
                        l_fStartDistanceToEndPoint - l_fEndRect.Width < l_fStartOffSetV * 1.5f + (l_fEndOffSetV * 1.5f))
                    {
                        l_bArrowsOutside = true;
                    }

                    if (l_bArrowsOutside)
                    {
                        PointF l_fTmp = m_fStartMidPoint;
                        PointF l_fTmpMid = m_fEndMidPoint;
                        // The mid points are recomputed for the outside position, then restored
                        // after the stubs so that the later arrow and leader code sees the inward
                        // points.
                        SetLinePoints(m_fStartPoint, m_fEndPoint, true);

                        PointF l_fOffSetTmpA = GraphicUtil.GetLineIndent(m_fStartMidPoint, m_fEndMidPoint, l_fStartOffSetV * 2);
                        PointF l_fOffSetTmpB = GraphicUtil.GetLineIndent(m_fEndMidPoint, m_fStartMidPoint, l_fEndOffSetV * 2);

                        g.DrawLine(l_oPen, m_fStartMidPoint, l_fOffSetTmpA);
                        g.DrawLine(l_oPen, m_fEndMidPoint, l_fOffSetTmpB);

                        m_fStartMidPoint = l_fTmp;
                        m_fEndMidPoint = l_fTmpMid;
                    }
                    else if (l_bLeaderTextHit)
                    {
                        float l_fStartOffSetH = GraphicUtil.LineLength(m_fStartMidPoint, CaptionPosition) - (l_fEndRect.Width / 2) - 2.0f;
                        if (GraphicUtil.LineLength(CaptionPosition, m_fEndMidPoint) + (l_fEndRect.Width / 2) > GraphicUtil.LineLength(m_fStartMidPoint, m_fEndMidPoint))
                            l_fStartOffSetH = 0;
                        PointF l_fOffSetStart = GraphicUtil.GetLineIndent(m_fStartMidPoint, m_fEndMidPoint, -l_fStartOffSetH);

                        g.DrawLine(l_oPen, m_fStartMidPoint, l_fOffSetStart);

                        float l_fEndOffSetH = GraphicUtil.LineLength(m_fEndMidPoint, CaptionPosition) - (l_fEndRect.Width / 2) - 2.0f;
                        if (GraphicUtil.LineLength(CaptionPosition, m_fStartMidPoint) + (l_fEndRect.Width / 2) > GraphicUtil.LineLength(m_fStartMidPoint, m_fEndMidPoint))
                            l_fEndOffSetH = 0;
                        PointF l_fOffSetEnd = GraphicUtil.GetLineIndent(m_fEndMidPoint, m_fStartMidPoint, -l_fEndOffSetH);

                        g.DrawLine(l_oPen, m_fEndMidPoint, l_fOffSetEnd);
                    }
                    else
                    {
                        g.DrawLine(l_oPen, m_fStartMidPoint, m_fEndMidPoint);
                    }

                    float l_fStartLength = m_fStartLineScale > 0 ? m_fStartLineScale * 3.0f : m_fBorderWidth * 3.0F;
                    float l_fEndLength = m_fEndLineScale > 0 ? m_fEndLineScale * 3.0f : m_fBorderWidth * 3.0F;

                    // Line End
                    Polygon l_oStartPath = null;
                    Polygon l_oEndPath = null;
                    if (l_bArrowsOutside)
                    {
                        // The same mirror trick as RebuildData: each arrow aims away from the
                        // other mid point.
                        PointF l_fTmp = m_fStartMidPoint;
                        PointF l_fTmpMid = m_fEndMidPoint;
                        SetLinePoints(m_fStartPoint, m_fEndPoint, true);

                        PointF p1 = m_fStartMidPoint;
                        float xDist = m_fEndMidPoint.X - p1.X;
                        float yDist = m_fEndMidPoint.Y - p1.Y;
                        PointF p2 = p1;
                        p2.X -= xDist;
                        p2.Y -= yDist;
                        // start point
                        l_oStartPath = DrawLineEnd(g, p1, p2, m_eStartLine, l_fStartLength, l_oPen, l_oInteriorBrush);

                        // end point
                        p1 = m_fEndMidPoint;
                        xDist = m_fStartMidPoint.X - p1.X;
                        yDist = m_fStartMidPoint.Y - p1.Y;
                        p2 = p1;
                        p2.X -= xDist;
                        p2.Y -= yDist;
                        l_oEndPath = DrawLineEnd(g, p1, p2, m_eEndLine, l_fEndLength, l_oPen, l_oInteriorBrush);
                        m_fStartMidPoint = l_fTmp;
                        m_fEndMidPoint = l_fTmpMid;
                    }
                    else
                    {
                        // start point
                        l_oStartPath = DrawLineEnd(g, m_fStartMidPoint, m_fEndMidPoint, m_eStartLine, l_fStartLength, l_oPen, l_oInteriorBrush);

                        // end point
                        l_oEndPath = DrawLineEnd(g, m_fEndMidPoint, m_fStartMidPoint, m_eEndLine, l_fEndLength, l_oPen, l_oInteriorBrush);
                    }

                    // Caption leader drawn the same way as in RebuildData, with pen segments
                    // instead of content commands.
                    if (m_bShowCaptionLeader && !l_bDrawLeaderText)
                    {
                        PointF l_fA = GraphicUtil.MidPoint(m_fStartMidPoint, m_fEndMidPoint);
                        float l_NormalDistance = GraphicUtil.DistanceToLine(m_fStartMidPoint, m_fEndMidPoint, CaptionPosition);
                        PointF l_fTextLineEndPoint = GraphicUtil.GetNormalFromLine(l_fA, m_fEndMidPoint, -l_NormalDistance);
                        PointF l_fTextLineStartpoint = CaptionPosition;

                        Polygon l_oTextLine = new Polygon(new List<PointF>() { l_fTextPoints[0], l_fTextPoints[1], l_fTextPoints[2], l_fTextPoints[3] });
                        Polygon l_oStartLine = new Polygon(new List<PointF>() { m_fStartPoint, l_fStartPoint });
                        Polygon l_oEndLine = new Polygon(new List<PointF>() { m_fEndPoint, l_fEndPoint });
                        Polygon l_oCaptionLeaderLine = new Polygon(new List<PointF>() { l_fTextLineEndPoint, l_fTextLineStartpoint });

                        if ((l_oCaptionLeaderLine.Intersect(l_oStartLine) || l_oCaptionLeaderLine.Intersect(l_oStartPath)))
                        {
                            l_fA = m_fStartMidPoint;
                            l_NormalDistance = GraphicUtil.DistanceToLine(m_fStartPoint, l_fStartPoint, CaptionPosition);
                            l_fTextLineEndPoint = GraphicUtil.GetLineIndent(m_fStartMidPoint, m_fEndMidPoint,
                                                  (m_fLeaderLength >= 0) ? l_NormalDistance : -l_NormalDistance);

                        }
                        else if (l_oCaptionLeaderLine.Intersect(l_oEndLine) || l_oCaptionLeaderLine.Intersect(l_oEndPath))
                        {
                            l_fA = m_fEndMidPoint;
                            l_NormalDistance = GraphicUtil.DistanceToLine(m_fEndPoint, l_fEndPoint, CaptionPosition);
                            l_fTextLineEndPoint = GraphicUtil.GetLineIndent(m_fEndMidPoint, m_fStartMidPoint,
                                                  (m_fLeaderLength >= 0) ? -l_NormalDistance : l_NormalDistance);
                        }

                        PointF l_fXN = GetIntersectionText(l_fA, l_fTextLineEndPoint, l_fTextPoints);
                        if (!l_fXN.IsEmpty)
                        {
                            l_fTextLineEndPoint = l_fTextLineStartpoint = l_fXN;
                        }
                        else
                        {
                            l_fXN = GetIntersectionText(l_fTextLineEndPoint, l_fTextLineStartpoint, l_fTextPoints);
                            if (!l_fXN.IsEmpty)
                            {
                                l_fTextLineStartpoint = l_fXN;
                            }
                        }

                        g.DrawLine(l_oPen, l_fA, l_fTextLineEndPoint);
                        if (l_fTextLineStartpoint != l_fTextLineEndPoint)
                        {
                            g.DrawLine(l_oPen, l_fTextLineEndPoint, l_fTextLineStartpoint);
                        }
                    }

                    // The pen and brush are created here per call and released once drawing ends.
                    l_oPen.Dispose();
                    if (l_oInteriorBrush != null)
                        l_oInteriorBrush.Dispose();
                }
            }
            else
            {
                // Draw "Line" with "Arrow"
                if (m_eBlendMode != BlendModeEnum.Normal)
                {
                    g.EnableBlendMode();
                    g.SetTransparencyState(m_eBlendMode, 0xFF, 0xFF);
                }

                IPDFBrush l_oInteriorBrush = null;
                if (l_bHaveInteriorColor)
                {
                    if (m_fOpacity < 1.0F)
                        l_oInteriorColor = Color.FromArgb((byte)(m_fOpacity * 0xFF), l_oInteriorColor);
                    l_oInteriorBrush = g.CreateBrush(l_oInteriorColor);
                }

                if (m_fOpacity < 1.0F)
                    l_oColor = Color.FromArgb((byte)(m_fOpacity * 0xFF), l_oColor);
                IPDFPen l_oPen = g.CreatePen(l_oColor, m_fBorderWidth == 0 ? 0.01f : m_fBorderWidth);
                if (m_eBorderStyle == BorderStyleEnu.Dashed)
                {
                    l_oPen.DashPattern = m_fBorderPatternUnscaled;
                }

                g.DrawLine(l_oPen, m_fStartPoint, m_fEndPoint);

                // Line End
                float l_fStartLength = m_fStartLineScale > 0 ? m_fStartLineScale * 3.0f : m_fBorderWidth * 3.0F;
                float l_fEndLength = m_fEndLineScale > 0 ? m_fEndLineScale * 3.0f : m_fBorderWidth * 3.0F;
                // Each end shape is drawn at its own point, pointing away from the other point.
                DrawLineEnd(g, m_fStartPoint, m_fEndPoint, m_eStartLine, l_fStartLength, l_oPen, l_oInteriorBrush);
                DrawLineEnd(g, m_fEndPoint, m_fStartPoint, m_eEndLine, l_fEndLength, l_oPen, l_oInteriorBrush);

                l_oPen.Dispose();
                if (l_oInteriorBrush != null)
                    l_oInteriorBrush.Dispose();
            }
        }

        /// <summary>
        /// Middle of the dimension line, used when no render has set the caption position yet.
        /// </summary>
        private PointF GetDefaultCaptionPosition()
        {
            PointF l_fCaption = GraphicUtil.MidPoint(m_fStartMidPoint, m_fEndMidPoint);

            return l_fCaption;
        }

        #region member data

        #region constants

        protected const string KEY_BLENDMODE = "BM";

        /// <summary>
        /// Leader length and extension given to new dimension lines and used by
        /// ResetDimensionHeight.
        /// </summary>
        public const float LEADER_LENGTH_DEFAULT = 10.0F;
        public const float LEADER_EXT_DEFAULT = 2.0F;
        public const float LEADER_LENGTH_TEXT_GAPPER = 2.0F;

        #endregion // constants

        #region member data

        /// <summary>
        /// CSS-like caption style written to DS; null for non-dimension lines.
        /// </summary>
        string m_sDiscriptionStyle;
        LineTypeEnum m_eLeaderLineType;
        /// <summary>
        /// Set during RebuildData when a caption renderer was built; SupportCaptionRotation reads
        /// it.
        /// </summary>
        bool m_bEnableLeaderLine = true;
        PointF m_fStartPoint;
        PointF m_fEndPoint;
        Color m_oInteriorColor;
        float m_fLeaderLength;
        float m_fLeaderExtension;
        bool m_bCaption;
        bool m_bShowCaptionLeader = true;
        /// <summary>
        /// Derived by SetLinePoints, swapped by FlipDimensions, and replaced for a while during
        /// outside-arrow drawing.
        /// </summary>
        PointF m_fStartMidPoint;
        PointF m_fEndMidPoint;
        bool m_bFlipText;
        LineEndEnum m_eStartLine;
        LineEndEnum m_eEndLine;
        float m_fStartLineScale;
        float m_fEndLineScale;
        /// <summary>
        /// Owned hit region, disposed and rebuilt by RefreshSelectionPath whenever the scale
        /// changes.
        /// </summary>
        Region m_oTextAndLineRegion;
        /// <summary>
        /// Starts at 0, so no hit region exists until GetSelectableRegion passes a positive scale.
        /// </summary>
        float m_fSelectionScale;
        PointF m_fCaptionDefaultPosition = PointF.Empty;
        PointF m_fCaptionOffset = PointF.Empty;
        /// <summary>
        /// Text commands taken from the dimension appearance; their areas make up the text hit
        /// region.
        /// </summary>
        PDFTextData m_upoTextData;

        protected BlendModeEnum m_eBlendMode;

        /// <summary>
        /// Snapshot from parsing; ReformatMeasure clears the points so that only typed edits
        /// trigger a resize.
        /// </summary>
        private PointF m_fReformatStartPoint;
        private PointF m_fReformatEndPoint;
        private string m_sReformatContents;

        protected LineStyleData m_oLineStyleData;
        protected string m_sLineStyleName;

        private Region m_oTextRegion;

        /// <summary>
        /// Extra control point at the middle of the dimension line, created once and moved by
        /// DefineControlPoints.
        /// </summary>
        protected ControlPoint m_oLeaderHeightControlPoint;

        #endregion // member data

        #endregion // member data
    }
}
