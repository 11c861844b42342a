/*
 * Models a PDF redaction annotation. ParseData reads the annotation dictionary into fields for
 * quadrilaterals, interior colour, overlay text, repeat, justification, overlay code and overlay
 * font, and RebuildData writes them back, dropping keys that hold defaults. RebuildData also
 * builds two appearances: an outline for the normal state, and a clipped, filled area with overlay
 * text under "R", which is reused for "D" and stored under RO. GetData and SetData exchange
 * selected keys, plus temporary font keys that ParseData reads when no DA string exists and that
 * RebuildData strips. With quad points the annotation is fixed text markup; without them it is a
 * movable, resizable rectangle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Mirilix.Core.Graphics;
using Mirilix.Fonts;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;

namespace DradeZa.Annotations
{
    /// <summary>
    /// This is the redact annotation. This annotation does not modify anything in the document.
    /// </summary>
    /// <since>11.1</since>
    public class AnnotationRedact : AnnotationMarkup
    {
        /// <summary>
        /// Name of our annotation
        /// </summary>
        public const string NAME = "DradeZa.Annotations.AnnotationRedact";

        #region Keys

        /// <summary>QuadPoints, stores our border points</summary>
        private const string KEY_QUADPOINTS = "QuadPoints";
        /// <summary>IC, stores our interior color for our rects</summary>
        private const string KEY_INTERIOR_COLOR = "IC";

        /// <summary>
        /// Private entry for storing the overlay appearance
        /// </summary>
        private const string KEY_OVERLAY_APPEARANCE = "RO";

        /// <summary>
        /// OverlayText, the string to draw for our overlay text
        /// </summary>
        private const string KEY_OVERLAY_TEXT = "OverlayText";

        /// <summary>
        /// Repeat, should the overlay text be drawn once or repeated
        /// </summary>
        private const string KEY_REPEAT = "Repeat";

        /// <summary>
        /// DA, default appearance for our text
        /// </summary>
        private const string KEY_DEFAULT_APPEARANCE = "DA";

        /// <summary>
        /// Q, justification of our text
        /// </summary>
        private const string KEY_JUSTIFICATION = "Q";

        /// <summary>
        /// Overlay code array
        /// </summary>
        private const string KEY_OVERLAY_CODE = "ADBE_OverlayCode";

        /// <summary>
        /// Temp font key
        /// </summary>
        private const string KEY_TMP_FONT = "TmpFont";

        /// <summary>
        /// Temp Font size
        /// </summary>
        private const string KEY_TMP_FONT_SIZE = "TmpFontSize";

        /// <summary>
        /// Temp font color
        /// </summary>
        private const string KEY_TMP_TEXT_COLOR = "TmpTextColor";

        /// <summary>
        /// Entry names inside the TmpFont dictionary. GetData fills them from the current font
        /// item, and ParseData reads them back to match a font from the font cache by PostScript
        /// name, average width and bounding box.
        /// </summary>
        private const string KEY_TMP_FONT_NAME = "TmpName";
        private const string KEY_TMP_FONT_AVERAGE_WIDTH = "TmpAverageWidth";
        private const string KEY_TMP_FONT_BBOXLOWERLEFTX = "TmpBBoxLowerLeftX";
        private const string KEY_TMP_FONT_BBOXLOWERLEFTY = "TmpBBoxLowerLeftY";
        private const string KEY_TMP_FONT_BBOXUPPERRIGHTX = "TmpBBoxUpperRightX";
        private const string KEY_TMP_FONT_BBOXUPPERRIGHTY = "TmpBBoxLowerRightY";

        #endregion

        #region Members        
        /// <summary>Member to store our border points</summary>
        private List<BBPointF[]> m_oQuadPoints;    // Can be null

        /// <summary>
        /// Overlay code, can be null
        /// </summary>
        private int[] m_oOverlayCode;
        
        /// <summary>
        /// Overlay appearnce stream, can be null
        /// </summary>
        private PDFXRefPtr m_oOverlayAppearance;

        /// <summary>
        /// Overlay text, or null when the OverlayText entry is absent. Null and empty both suppress
        /// text drawing in RebuildData and DrawProperties, but only null removes the entry from the
        /// dictionary.
        /// </summary>
        private string m_sOverlayText;

        /// <summary>
        /// Only matters when a nonzero font size is set: RebuildData then tiles the text across and
        /// down the box. The entry is written only when true, matching the false default in
        /// ParseData.
        /// </summary>
        private bool m_bRepeat;

        /// <summary>
        /// Default appearance, can be null
        /// </summary>
        private string m_sDefaultAppearance;

        /// <summary>
        /// Justification of the text
        /// </summary>
        private HorizontalAlignmentEnum m_eJustification = HorizontalAlignmentEnum.Left;

        /// <summary>
        /// Font item, can be null
        /// </summary>
        private AFontItem m_oFontItem;

        /// <summary>
        /// Font size, can be zero
        /// </summary>
        private float m_fFontSize;

        /// <summary>
        /// Text color of overlay text
        /// </summary>
        private BBColor m_oTextColor;

        /// <summary>
        /// Font resource name. Should only be used in parsing.
        /// </summary>
        private string m_sFontResource;

        /// <summary>
        /// Indices of the quad points in ordered quad order
        /// </summary>
        private const int ORDERED_QUAD_INDEX_0 = 3;
        private const int ORDERED_QUAD_INDEX_1 = 2;
        private const int ORDERED_QUAD_INDEX_2 = 0;
        private const int ORDERED_QUAD_INDEX_3 = 1;

        #endregion

        /// <summary>
        /// The object type
        /// </summary>
        public override AnnotationTypeEnu TYPE { get { return AnnotationTypeEnu.Redact; } }

        /// <summary>
        /// Create this annotation from PDF
        /// </summary>
        /// <param name="pParent">The parent page</param>
        /// <param name="pDict">And the dictionary</param>
        internal AnnotationRedact(Page pParent, PDFDictionary pDict) : base(pParent, pDict) { }

        /// <summary>
        /// Create this annotation from scratch
        /// </summary>
        /// <param name="pParent">The parent page</param>
        internal AnnotationRedact(Page pParent) : base(pParent)
        {
            // Only a redaction created from scratch asks the owning document for PDF version 1.7;
            // the constructor that loads from a dictionary does not.
            pParent.Document.SetVersion(1.7f);
        }

        #region Save/Load from disk   

        /// <summary>
        /// Set the data to our iDoc data
        /// </summary>
        /// <param name="pDict">document dictionary</param>
        /// <param name="pGetDataFlgs">Any special flags set for the data retrieval</param>
        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            // Quad points are copied only when the caller requests drawing data. The other
            // redaction keys are always copied.
            if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
            {
                GetDataItem(pDict, KEY_QUADPOINTS);
            }
            GetDataItem(pDict, KEY_INTERIOR_COLOR);
            GetDataItem(pDict, KEY_OVERLAY_TEXT);
            GetDataItem(pDict, KEY_REPEAT);
            GetDataItem(pDict, KEY_JUSTIFICATION);
            GetDataItem(pDict, KEY_OVERLAY_CODE);
            // The font is exported as a description rather than as a resource reference, so that
            // ParseData can later match an equivalent font from the cache by these metrics. When
            // there is no font item, no TmpFont entry is written.
            if (m_oFontItem != null)
            {
                PDFDictionary oDictFont = new PDFDictionary();
                oDictFont[KEY_TMP_FONT_NAME] = new PDFString(m_oFontItem.PostscriptName, PDFStringEncodeEnum.NONE);
                oDictFont[KEY_TMP_FONT_AVERAGE_WIDTH] = new PDFNumberFloat(m_oFontItem.AverageWidth);
                oDictFont[KEY_TMP_FONT_BBOXLOWERLEFTX] = new PDFNumberFloat(m_oFontItem.BBoxLowerLeftX);
                oDictFont[KEY_TMP_FONT_BBOXLOWERLEFTY] = new PDFNumberFloat(m_oFontItem.BBoxLowerLeftY);
                oDictFont[KEY_TMP_FONT_BBOXUPPERRIGHTX] = new PDFNumberFloat(m_oFontItem.BBoxUpperRightX);
                oDictFont[KEY_TMP_FONT_BBOXUPPERRIGHTY] = new PDFNumberFloat(m_oFontItem.BBoxUpperRightY);
                pDict[KEY_TMP_FONT] = oDictFont;
            }
            // Font size and text colour are written even without a font. The colour is packed into
            // one ARGB integer, which ParseData unpacks with FromArgb.
            pDict[KEY_TMP_FONT_SIZE] = new PDFNumberFloat(m_fFontSize);
            pDict[KEY_TMP_TEXT_COLOR] = new PDFNumberInt(m_oTextColor.ToArgb());
            return base.GetData(pDict, pGetDataFlgs);
        }

        /// <summary>
        /// Set the data to our iDoc data
        /// </summary>
        /// <param name="pDict">document dictionary</param>
        internal override void SetData(PDFDictionary pDict)
        {
            // Copies back the same keys GetData can write, including the temporary font, size and
            // colour entries, then defers to the base class. A later ParseData without a DA string
            // rebuilds the overlay font from those temporary entries.
            SetDataItem(pDict, KEY_QUADPOINTS);
            SetDataItem(pDict, KEY_INTERIOR_COLOR);
            SetDataItem(pDict, KEY_OVERLAY_TEXT);
            SetDataItem(pDict, KEY_REPEAT);
            SetDataItem(pDict, KEY_JUSTIFICATION);
            SetDataItem(pDict, KEY_OVERLAY_CODE);
            SetDataItem(pDict, KEY_TMP_FONT);
            SetDataItem(pDict, KEY_TMP_FONT_SIZE);
            SetDataItem(pDict, KEY_TMP_TEXT_COLOR);
            base.SetData(pDict);
        }
        #endregion
        #region Create/Destroy
        /// <summary>Border points (quadrilaterals for each rect)</summary>
        public List<BBPointF[]> QuadPoints { get { return m_oQuadPoints; } }
        /// <summary>
        /// Adds a quad point.
        /// This fuction will find the point above and below depending on ascent and descent
        /// </summary>
        /// <param name="pStartPoint">The starting point</param>
        /// <param name="pEndPoint">The end point</param>
        /// <param name="pAscent">amount above the baseline</param>
        /// <param name="pDescent">amount below the baseline</param>
        public void AddQuadPoint(BBPointF pStartPoint, BBPointF pEndPoint, float pAscent, float pDescent)
        {
            // The list is created on first use if it is still null, so quads can be added to a
            // redaction that has no quad list yet.
            if (m_oQuadPoints == null)
            {
                m_oQuadPoints = new List<BBPointF[]>();
            }
            // Each corner comes from GetNormalFromLine with the baseline endpoints and a signed
            // distance. The ascent gives corners 0 and 1, and the descent gives corners 2 and 3.
            // The index order is the stored order, which GetOrderedQuadPoint later turns into a
            // drawable loop.
            BBPointF[] oRect = new BBPointF[4];
            oRect[3] = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, -pDescent);
            oRect[2] = GraphicUtil.GetNormalFromLine(pEndPoint, pStartPoint, pDescent);
            oRect[0] = GraphicUtil.GetNormalFromLine(pEndPoint, pStartPoint, pAscent);
            oRect[1] = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, -pAscent);
            m_oQuadPoints.Add(oRect);
        }

        /// <summary>
        /// Takes a quad array from PDF and converts it into the correct order.
        /// </summary>
        /// <param name="pPoints">points</param>
        /// <returns>a transformed array points in quad order</returns>
        internal List<BBPointF> GetOrderedQuadPoint(BBPointF[] pPoints)
        {
            // Stored quad corners commonly follow a zigzag order, so walking them as stored would
            // draw crossing edges. Taking them as 3, 2, 0, 1 gives consecutive corners, which
            // RebuildData draws as a closed path. The input must hold at least four points.
            List<BBPointF> lReturns = new List<BBPointF>() { pPoints[3], pPoints[2], pPoints[0], pPoints[1] };
            return lReturns;
        }
        /// <summary>
        /// Appearance stream with our overlay
        /// </summary>
        internal PDFXRefPtr OverlayAppearance { get { return m_oOverlayAppearance; } set { m_oOverlayAppearance = value; } }

        /// <summary>
        /// String to draw over our rects
        /// </summary>
        public string OverlayText { get { return m_sOverlayText; } set { m_sOverlayText = value; } }

        /// <summary>
        /// Overlay text should be repeated
        /// </summary>
        public bool Repeat { get { return m_bRepeat; } set { m_bRepeat = value; } }

        /// <summary>
        /// Justification of our overlay text
        /// </summary>
        public HorizontalAlignmentEnum Justification { get { return m_eJustification; } set { m_eJustification = value; } }

        /// <summary>
        /// Rectangular point (with floats)
        /// </summary>
        [Api(Description = "Rectangle floats")]
        public BBRectangleF RectangleF
        {
            // Reads and writes m_rRectBox directly, with no Edit or Rebuild, so setting it does
            // not refresh the Rect entry or the appearance streams by itself.
            get { return m_rRectBox; }
            set { m_rRectBox = value; }
        }

        /// <summary>
        /// Overlay code, can be null
        /// </summary>
        public int[] OverlayCode { get { return m_oOverlayCode; } set { m_oOverlayCode = value; } }

        /// <summary>
        /// Font for the overlay
        /// </summary>
        public AFontItem FontItem { get { return m_oFontItem; } set { m_oFontItem = value; } }

        /// <summary>
        /// Font size for the overlay
        /// </summary>
        public float FontSize { get { return m_fFontSize; } set { m_fFontSize = value; } }

        /// <summary>
        /// The overlay text color
        /// </summary>
        public BBColor TextColor { get { return m_oTextColor; } set { m_oTextColor = value; } }
        #endregion
        #region General Functions
        /// <summary>
        /// Returns true if the annotation supports rotation
        /// </summary>
        protected override bool SupportRotation { get { return false; } }

        /// <summary>
        /// Any quad point makes the redaction text markup. This member, and the ones below that
        /// test Count, expect ParseData to have created the list first.
        /// </summary>
        public override bool IsTextMarkup { get { return m_oQuadPoints.Count > 0; } }

        /// <summary>The supported properties</summary>
        public override AnnotationPropertyEnu SupportedProperties
        {
            get
            {
                // Colour and fill colour can always be edited. Location and size are offered only
                // for rectangle redactions, because MoveTo ignores moves when quads exist.
                AnnotationPropertyEnu eReturns = AnnotationPropertyEnu.Color | AnnotationPropertyEnu.ColorFill;
                if (m_oQuadPoints.Count == 0)
                {
                    eReturns |= AnnotationPropertyEnu.LayoutLocation | AnnotationPropertyEnu.LayoutSize;
                }
                return eReturns;
            }
        }

		/// <summary>Draws the surface of the annotation for Properties and Ruler</summary>
		/// <param name="pPDFGraphics">Graphics object in which to draw</param>
		/// <param name="pRect">Surface to draw in</param>
		public override void DrawProperties(APDFGraphics pPDFGraphics, BBRectangle pRect)
		{
            // fSpace is the margin inside the preview rectangle. The text branch uses 2, and the
            // plain branch replaces it with 8.
            float fSpace = 2f;
            BBRectangleF rText = BBRectangleF.Empty;
            // A text sample needs both a font item and non-empty overlay text; otherwise only a
            // filled, outlined bar is drawn.
            if ((m_oFontItem != null) && (m_sOverlayText != null) && (m_sOverlayText.Length > 0))
            {
                AFont oFont = m_oFontItem.Font;
                float fWidth = 0;
                foreach (char cWin in m_sOverlayText)
                {
                    // The summed Windows-code widths act as the text width at font size 1, since
                    // the next step divides the available width by this sum to get a size.
                    fWidth += oFont.GetWidthFromWindows(cWin);
                }
                // Fit font to rect
                float fFontSize = (pRect.Width - fSpace * 4f) / fWidth;
                // Fits the text into the preview width minus four margins, with a floor of 4.
                // Example: a width of 100 and a summed width of 5 give (100 − 8) / 5 = 18.4. A
                // summed width of 40 would give 2.3, which is raised to 4 and may overflow the
                // band.
                if (fFontSize < 4f) { fFontSize = 4f; }
                // Adjust text width according to font size
                fWidth *= fFontSize;
                // Center text
                BBPointF pPointStart = new BBPointF(pRect.X + (pRect.Width - fWidth) / 2, pRect.Y + pRect.Height / 2);
                // The text start is centred horizontally on its scaled width. The filled band
                // spans the preview minus the side margins, is one font size tall and is centred
                // vertically on the preview's middle line.
                rText = new BBRectangleF(pRect.X + fSpace, pPointStart.Y - fFontSize / 2, pRect.Width - (fSpace * 2), fFontSize);
                // Draw interior color
                using (IPDFBrush oBrush = pPDFGraphics.CreateBrush(m_oInteriorColor))
                {
                    pPDFGraphics.FillRectangle(oBrush, rText);
                }
                // The border uses the annotation's stroke Color. The pen is released explicitly
                // after the rectangle is drawn.
                IPDFPen oPen = pPDFGraphics.CreatePen(Color);
                pPDFGraphics.DrawRectangle(oPen, rText);
                oPen.Dispose();

                // Moves the origin to the text start, offset by 0.3 × font size in Y (5.52 for
                // size 18.4), then scales by the font size so that glyph units of 1 become one
                // font size. ResetTransform afterwards undoes both steps before anything else is
                // drawn.
                pPDFGraphics.TranslateTransform(pPointStart.X, pPointStart.Y + (fFontSize * 0.6f) / 2);
                pPDFGraphics.ScaleTransform(fFontSize, fFontSize);
                pPDFGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
                using (IPDFBrush oBrush = pPDFGraphics.CreateBrush(m_oTextColor))
                {
                    // The renderer receives the font size truncated to an integer, for example 18
                    // for 18.4, while the scale transform uses the exact value.
                    FontRenderer.DrawString(pPDFGraphics, oFont, oBrush, m_sOverlayText, (int)fFontSize);
                }
                pPDFGraphics.ResetTransform();
            }
            else
            {
                // Without a sample text, a fixed 10-high bar with 8-unit side margins is centred
                // vertically, filled with the interior colour and outlined in Color.
                fSpace = 8f;
                float fHeight = 10f;
                rText = new BBRectangleF(pRect.X + fSpace, pRect.Y + pRect.Height / 2f - fHeight / 2, pRect.Width - (fSpace * 2), fHeight);
                // Draw interior color
                using (IPDFBrush oBrush = pPDFGraphics.CreateBrush(m_oInteriorColor))
                {
                    pPDFGraphics.FillRectangle(oBrush, rText);
                }
                // Draw border around all rects
                {
                    IPDFPen oPen = pPDFGraphics.CreatePen(Color);
                    pPDFGraphics.DrawRectangle(oPen, rText);
                    oPen.Dispose();
                }
            }
		}
		#endregion
        #region Position Functions

		/// <summary>Moves the annotation to the given position</summary>
		/// <param name="pPoint">Position of new center</param>
		public override void PositionNormalized(BBPointF pPoint, bool pMultiSelect)
		{
            // On pages rotated 90 or 270 degrees the box is first rotated into the rotated frame,
            // so MoveToAdjustRotation works there. After the move, width and height are swapped,
            // and the Rect entry is rewritten between Edit and Rebuild. At 0 or 180 degrees only
            // MoveToAdjustRotation runs.
            int iRotate = Page.Rotate;
            if (iRotate % 180 == 90)
            {
                m_rRectBox = DradeZa.PDFTypes.Extended.PDFRectangle.Rotate(m_rRectBox, iRotate, true);
            }
            MoveToAdjustRotation(pPoint);
            if (Page.Rotate % 180 == 90) // Switch width and height
            {
                float fTmp = m_rRectBox.Width;
                m_rRectBox.Width = m_rRectBox.Height;
                m_rRectBox.Height = fTmp;
                Edit();
                m_oDict[KEY_RECT] = DradeZa.PDFTypes.Extended.PDFRectangle.RectangleFToArray(m_rRectBox);
                 Rebuild();
            }
		}

        /// <summary>
        /// Ignore this call for text markup redactions, those cannot be moved.
        /// </summary>
        public override void MoveTo(BBPointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
        {
            if (m_oQuadPoints.Count > 0)
            {
                return;
            }
            base.MoveTo(pPoint, pMultiSelect, pMoveGroupCenter);
        }
        #endregion
        #region Transform Functions
        /// <summary>
		/// Defines the control points of the annotation and stores them in the ControlPoints structure. The control points are stored
		/// in the order clockwise starting from the north-west (upper left). The first 8 are for scaling, the last one is the regular vertex
		/// point.
		/// </summary>
		/// <param name="pCPD">Control point data</param>
		internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
		{
            // Only rectangle redactions enable the first two options of
            // DefineRectangularControlPoints; quad-based ones pass false for both. The third
            // option is always true.
            bool bIsRect = m_oQuadPoints.Count == 0;
            pCPD.DefineRectangularControlPoints(m_rRectBox, bIsRect, bIsRect, true);
            base.DefineControlPoints(pCPD, pResetAnchor);
        }

        /// <summary>
        /// Resize the rect based on the control point passed
        /// </summary>
        /// <param name="pControlPoint">the control point we are moving</param>
        /// <param name="pPoint">the new point position</param>
		public override void MoveControlPoint(ControlPoint pControlPoint, BBPointF pPoint)
		{
				// Edit comes before the change and Rebuild after it, so the rectangle from
				// CalculateNewRectangle reaches the dictionary and appearances. Quad points are
				// not touched, so for quad redactions only the box changes.
				Edit();
				m_rRectBox = CalculateNewRectangle(pControlPoint, pPoint);
				Rebuild();
		}
		#endregion

        #region Annotation Implementation
        public override void SetSubject()
        {
            // The subject comes from the localized resource text and is stored in the dictionary
            // as an encoded PDF text string.
            m_sSubject = Resources.MsgSubjectRedact;
            m_oDict[KEY_SUBJ] = new DradeZa.PDFTypes.Extended.PDFTextString(m_sSubject).Encode();
        }
        /// <summary>
        /// Fills the dictionary with the default values of a redact annotation.
        /// </summary>
        protected override void CreateDefault()
        {
            base.CreateDefault();
            // Redactions built from scratch default to a black interior, whereas ParseData treats
            // a missing IC entry as transparent.
            m_oDict[KEY_SUBTYPE] = new PDFName("Redact", false);
            m_oInteriorColor = BBColor.Black;
            m_oDict[KEY_INTERIOR_COLOR] = ColorToPDFArray(m_oInteriorColor);
        }

        /// <summary>
        /// Callback used for retrieving the tool tip text of this annotation on the page
        /// </summary>
        public override string ToolTipText
        {
            // Shows the overlay text, which is null when none is set.
            get { return m_sOverlayText; }
        }
        #endregion

        #region ParseData

        /// <summary>
        /// This function parses the data in the dictionary to internal members.
        /// </summary>
        /// If a facet of the parsing does not align with the ISO standards, it should be fixed here.
        /// <param name="pBuildStreams">
        /// Should the streams be built after parsing the base dict. For the above reasoning
        /// this should basically always be true, unless you really do not care about consistency
        /// (for example when handling a light update).
        /// </param>
        /// <param name="pApplyUserUnit">Apply user unit</param>
        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnit)
        {
            // The base parser runs first. The quad list is recreated on every call, so repeated
            // parsing never accumulates quads, and the list is never null afterwards.
            base.ParseData(pBuildStreams, pApplyUserUnit);
            m_oQuadPoints = new List<BBPointF[]>();
            // QuadPoints goes through GetXRefItem before the cast. Anything that is not an array
            // leaves the list empty, which makes this a rectangle redaction.
            PDFArray oQuadPoints = m_oDoc.GetXRefItem(m_oDict[KEY_QUADPOINTS]) as PDFArray;
            if (oQuadPoints != null)
            {
                int iLength = oQuadPoints.Length;
                for (int i = 0; i < iLength; i += 8)
                {
                    // Each quad takes 8 numbers. A trailing group of fewer than 8, or a quad with an
                    // entry that is not a number, is skipped. For example, 20 entries give two
                    // quads, and the last 4 are dropped.
                    if ((i + 7) < iLength && System.Linq.Enumerable.All(System.Linq.Enumerable.Range(i, 8), k => oQuadPoints[k] is PDFNumber))
                    {
                        // Numbers are taken in pairs as X, Y. The four points keep their stored
                        // order and are reordered only when drawn.
                        BBPointF[] oArr = new BBPointF[] { new BBPointF((oQuadPoints[i] as PDFNumber).ValueFloat, (oQuadPoints[i + 1] as PDFNumber).ValueFloat),
                                                           new BBPointF((oQuadPoints[i + 2] as PDFNumber).ValueFloat, (oQuadPoints[i + 3] as PDFNumber).ValueFloat),
                                                           new BBPointF((oQuadPoints[i + 4] as PDFNumber).ValueFloat, (oQuadPoints[i + 5] as PDFNumber).ValueFloat),
                                                           new BBPointF((oQuadPoints[i + 6] as PDFNumber).ValueFloat, (oQuadPoints[i + 7] as PDFNumber).ValueFloat) };
                        m_oQuadPoints.Add(oArr);
                    }
                }
            }
            // A missing or non-array IC yields Transparent. RebuildData treats Transparent as no
            // fill and removes IC.
            PDFArray oIC = m_oDoc.GetXRefItem(m_oDict[KEY_INTERIOR_COLOR]) as PDFArray;
            if (oIC != null)
            {
                m_oInteriorColor = PDFArrayToColor(oIC);
            }
            else
            { m_oInteriorColor = BBColor.Transparent; }
            // RO is kept only when it is an indirect reference; otherwise the field becomes null.
            m_oOverlayAppearance = m_oDict[KEY_OVERLAY_APPEARANCE] as PDFXRefPtr;
            PDFString oOverlay = m_oDict[KEY_OVERLAY_TEXT] as PDFString;
            if (oOverlay != null)
            {
                // The PDF string is decoded through PDFTextString, so text-string encodings are
                // turned into a .NET string.
                m_sOverlayText = new PDFTextString(oOverlay).Value;
            }
            else
            { m_sOverlayText = null; }
            PDFBool oPDFBool = m_oDict[KEY_REPEAT] as PDFBool;
            if (oPDFBool != null)
            {
                m_bRepeat = oPDFBool.Value;
            }
            else
            { m_bRepeat = false; }
            PDFString oDefaultAppearance = m_oDict[KEY_DEFAULT_APPEARANCE] as PDFString;
            if (oDefaultAppearance != null)
            {
                m_sDefaultAppearance = oDefaultAppearance.Value;
            }
            else
            { m_sDefaultAppearance = null; }
            // Q values 0, 1 and 2 map to left, centre and right. Any other value, a non-number or
            // a missing entry falls back to left. RebuildData writes the enum cast to int back
            // into Q.
            PDFNumber oPDFNum = m_oDict[KEY_JUSTIFICATION] as PDFNumber;
            if (oPDFNum != null)
            {
                switch (oPDFNum.ValueInt)
                {
                    case 0: m_eJustification = HorizontalAlignmentEnum.Left;
                        break;
                    case 1: m_eJustification = HorizontalAlignmentEnum.Center;
                        break;
                    case 2: m_eJustification = HorizontalAlignmentEnum.Right;
                        break;
                    default: m_eJustification = HorizontalAlignmentEnum.Left;
                        break;
                }
            }
            else
            { m_eJustification = HorizontalAlignmentEnum.Left; }
            // The array length fixes the length of m_oOverlayCode, and each element is read as a
            // PDFNumber integer. A missing or non-array entry gives null.
            PDFArray oPDFArray = m_oDict[KEY_OVERLAY_CODE] as PDFArray;
            if (oPDFArray != null)
            {
                int iLength = oPDFArray.Length;
                m_oOverlayCode = new int[iLength];
                for (int i = 0; i < iLength; i++)
                {
                    m_oOverlayCode[i] = (oPDFArray[i] as PDFNumber).ValueInt;
                }
            }
            else
            { m_oOverlayCode = null; }
            // With a DA string, the font size, font resource name and text colour come from
            // parsing DA as content. Otherwise they come from the temporary keys written by
            // GetData, or from defaults.
            if (m_sDefaultAppearance != null)
            {
                // The DA text is wrapped in a compressed stream and parsed as form content, so the
                // normal content parser yields its operators. The form's owner is the rollover
                // appearance's form object when one exists, otherwise this annotation.
                MemoryStream oMS = new MemoryStream(PDFUtil.StrToByte(m_sDefaultAppearance));
                PDFStream oStream = new PDFStream();
                oStream.Compress(m_oDoc, oMS);
                var oAppearanceStream = AppearanceStreamManager.Rollover;
                DocObject oDummyForm = oAppearanceStream != null ? (DocObject)oAppearanceStream.FormObject : this;
                var oCont = PDFContent.ParseForm(new FormObject(oDummyForm, oStream), default(System.Threading.CancellationToken), /*bAllowGroupType*/false);
                foreach (var oItem in oCont.CommandList)
                {
                    switch (oItem.CommandEnum)
                    {
                        // Tf gives the size in CommandData[0] and the resource name in
                        // CommandData[1]. If DA contains several Tf or colour commands, the last
                        // one wins.
                        case GCommandEnum.TextFontSize: // f.e. 5.632 Tf
                            m_fFontSize = ((float)oItem.CommandData[0]);
                            m_sFontResource = (string)oItem.CommandData[1];
                            break;
                        // The text colour is taken from the stroke colour command. RebuildData
                        // writes DA with RG, the stroking RGB operator, so the round trip uses the
                        // same command.
                        case GCommandEnum.StrokeColor:
                            m_oTextColor = (BBColor)oItem.CommandData[0];
                            break;
                    }
                }

                // The font item is looked up by resource name among the fonts that m_oFonts holds
                // for the rollover appearance. With no match it stays null, and RebuildData later
                // falls back to Helvetica.
                m_oFontItem = null;
                List<PDFFont> lFonts;
                if (m_oFonts.TryGetValue(oAppearanceStream, out lFonts))
                {
                    foreach (var oFont in lFonts)
                    {
                        if (oFont.ResourceName == m_sFontResource)
                        {
                            m_oFontItem = new PDFFontItem(oFont);
                            break;
                        }
                    }
                }

                // The parsed content is released once the size, font name and colour have been
                // read from it.
                oCont.Dispose();
            }
            else
            {               
                // The font is matched from the font cache by name, average width and bounding box.
                // A missing name becomes empty and missing numbers become 0; with no TmpFont
                // dictionary there is no font item.
                PDFDictionary oTmpFont = m_oDict[KEY_TMP_FONT] as PDFDictionary;
                if (oTmpFont != null)
                {
                    PDFString oFontFamily = oTmpFont[KEY_TMP_FONT_NAME] as PDFString;
                    String sFontFamily = oFontFamily != null ? oFontFamily.Value : "";
                    PDFNumber oStyleValue = oTmpFont[KEY_TMP_FONT_AVERAGE_WIDTH] as PDFNumber;
                    float fAverageWidth = oStyleValue != null ? oStyleValue.ValueFloat : 0;

                    oStyleValue = oTmpFont[KEY_TMP_FONT_BBOXLOWERLEFTX] as PDFNumber;
                    float fBBoxLowerLeftX = oStyleValue != null ? oStyleValue.ValueFloat : 0;

                    oStyleValue = oTmpFont[KEY_TMP_FONT_BBOXLOWERLEFTY] as PDFNumber;
                    float fBBoxLowerLeftY = oStyleValue != null ? oStyleValue.ValueFloat : 0;

                    oStyleValue = oTmpFont[KEY_TMP_FONT_BBOXUPPERRIGHTX] as PDFNumber;
                    float fBBoxUpperRightX = oStyleValue != null ? oStyleValue.ValueFloat : 0;

                    oStyleValue = oTmpFont[KEY_TMP_FONT_BBOXUPPERRIGHTY] as PDFNumber;
                    float fBBoxUpperRightY = oStyleValue != null ? oStyleValue.ValueFloat : 0;

                    m_oFontItem = DradeZa.Dependencies.PDFFactory.Worker.GetFontCache().MatchFont(sFontFamily, fAverageWidth, fBBoxLowerLeftX, fBBoxLowerLeftY, fBBoxUpperRightX, fBBoxUpperRightY);
                }
                else
                { m_oFontItem = null; }
                // On this path the resource name is cleared, the size defaults to 10 and the text
                // colour defaults to red when the temporary keys are absent.
                m_sFontResource = null;
                PDFNumber oFontSize = m_oDict[KEY_TMP_FONT_SIZE] as PDFNumber;
                m_fFontSize = oFontSize != null ? oFontSize.ValueFloat : 10;
                PDFNumber oTextColorValue = m_oDict[KEY_TMP_TEXT_COLOR] as PDFNumber;
                m_oTextColor = oTextColorValue != null ? BBColor.FromArgb(oTextColorValue.ValueInt) : BBColor.Red;
            }
        }
        #endregion

        #region RebuildData

        /// <summary>
        /// Rebuilds the documents dictionary using the internal member after parsing
        /// </summary>
        protected override void RebuildData()
        {
            // The temporary exchange keys are removed first so they never remain in the saved
            // dictionary. They live only in GetData and SetData exchanges.
            m_oDict[KEY_SUBTYPE] = new PDFName("Redact", false);
            m_oDict.Remove(KEY_TMP_FONT);
            m_oDict.Remove(KEY_TMP_FONT_SIZE);
            m_oDict.Remove(KEY_TMP_TEXT_COLOR);
            
            // Quads are flattened back to eight numbers each, in stored corner order, so ParseData
            // reads them unchanged. With no quads the entry is removed, and the annotation is
            // treated as a rectangle.
            if (m_oQuadPoints.Count > 0)
            {
                PDFArray oArr = new PDFArray();
                foreach (var pPoints in m_oQuadPoints)
                {
                    foreach (var oPoint in pPoints)
                    {
                        oArr.Add(new PDFNumberFloat(oPoint.X));
                        oArr.Add(new PDFNumberFloat(oPoint.Y));
                    }
                }
                m_oDict[KEY_QUADPOINTS] = oArr;
            }
            else
            {
                m_oDict.Remove(KEY_QUADPOINTS);
            }
            // A transparent interior is stored by omitting IC, which ParseData reads back as
            // Transparent.
            if (!Annotation.IsColorTransparent(m_oInteriorColor))
            {
                m_oDict[KEY_INTERIOR_COLOR] = ColorToPDFArray(m_oInteriorColor);
            }
            else
            {
                m_oDict.Remove(KEY_INTERIOR_COLOR);
            }
            // Only null removes the entry. Empty text is still written, though no overlay text is
            // drawn for it.
            if (m_sOverlayText == null)
            {
                m_oDict.Remove(KEY_OVERLAY_TEXT);
            }
            else
            {
                PDFTextString pStr = new PDFTextString(m_sOverlayText);
                m_oDict[KEY_OVERLAY_TEXT] = pStr.Encode();
            }
            // Like Q below, Repeat is written only when it differs from the default that ParseData
            // assumes on absence.
            if (m_bRepeat)
            {
                m_oDict[KEY_REPEAT] = new PDFBool(m_bRepeat);
            }
            else
            {
                m_oDict.Remove(KEY_REPEAT);
            }
            if (m_eJustification != HorizontalAlignmentEnum.Left)
            {
                m_oDict[KEY_JUSTIFICATION] = new PDFNumberInt((int)m_eJustification);
            }
            else
            {
                m_oDict.Remove(KEY_JUSTIFICATION);
            }
            if (m_oOverlayCode != null)
            {
                PDFArray oPA = new PDFArray();
                foreach (var iCode in m_oOverlayCode)
                {
                    oPA.Add(new PDFNumberInt(iCode));
                }
                m_oDict[KEY_OVERLAY_CODE] = oPA;
            }
            else
            {
                m_oDict.Remove(KEY_OVERLAY_CODE);
            }
            // The normal appearance is a 1.5-wide outline in Color. Inset by fSpace = 1.5, the
            // stroke lies fully inside the box. Example: box (100, 200, 50, 20) gives an outline
            // rectangle of (101.5, 201.5, 47, 17).
            float fSpace = 1.5f;
            PDFContentBuilder oBuilder = new PDFContentBuilder();
            oBuilder.SetLineWidth(1.5f);
            oBuilder.SetStrokeRGB(Color);
            if (m_oQuadPoints.Count > 0)
            {
                foreach (var pPoints in m_oQuadPoints)
                {
                    List<BBPointF> lPoints = GetOrderedQuadPoint(pPoints);
                    // The eight GetLineIndent calls move each corner along both adjacent edges by
                    // fSpace. The second four calls use corners already moved by the first four,
                    // so the quad is inset on all sides before it is stroked.
                    lPoints[0] = GraphicUtil.GetLineIndent(lPoints[0], lPoints[1], -fSpace);
                    lPoints[1] = GraphicUtil.GetLineIndent(lPoints[1], lPoints[0], -fSpace);
                    lPoints[2] = GraphicUtil.GetLineIndent(lPoints[2], lPoints[3], -fSpace);
                    lPoints[3] = GraphicUtil.GetLineIndent(lPoints[3], lPoints[2], -fSpace);
                    lPoints[0] = GraphicUtil.GetLineIndent(lPoints[0], lPoints[3], -fSpace);
                    lPoints[1] = GraphicUtil.GetLineIndent(lPoints[1], lPoints[2], -fSpace);
                    lPoints[2] = GraphicUtil.GetLineIndent(lPoints[2], lPoints[1], -fSpace);
                    lPoints[3] = GraphicUtil.GetLineIndent(lPoints[3], lPoints[0], -fSpace);
                    oBuilder.MoveTo(lPoints[0]);
                    oBuilder.LineTo(lPoints[1]);
                    oBuilder.LineTo(lPoints[2]);
                    oBuilder.LineTo(lPoints[3]);
                    oBuilder.ClosePath();
                    oBuilder.Stroke();
                    // Push and Pop keep the thinner interior-colour stroke from leaking into the
                    // next quad. The 1.5 width and Color are set only once, before the loop.
                    if (!Annotation.IsColorTransparent(m_oInteriorColor))
                    {
                        oBuilder.Push();
                        oBuilder.SetLineWidth(0.5f);
                        oBuilder.SetStrokeRGB(m_oInteriorColor);
                        oBuilder.MoveTo(lPoints[0]);
                        oBuilder.LineTo(lPoints[1]);
                        oBuilder.LineTo(lPoints[2]);
                        oBuilder.LineTo(lPoints[3]);
                        oBuilder.ClosePath();
                        oBuilder.Stroke();
                        oBuilder.Pop();
                    }
                }
            }
            else
            {
                // In the rectangle case nothing is stroked after the interior line, so its width
                // and colour are changed without saving state.
                oBuilder.Rectangle(m_rRectBox.X + fSpace, m_rRectBox.Y + fSpace, m_rRectBox.Width - (fSpace * 2f), m_rRectBox.Height - (fSpace * 2f));
                oBuilder.Stroke();
                if (!Annotation.IsColorTransparent(m_oInteriorColor))
                {
                    oBuilder.SetLineWidth(0.5f);
                    oBuilder.SetStrokeRGB(m_oInteriorColor);
                    oBuilder.Rectangle(m_rRectBox.X + fSpace, m_rRectBox.Y + fSpace, m_rRectBox.Width - (fSpace * 2f), m_rRectBox.Height - (fSpace * 2f));
                    oBuilder.Stroke();
                }
            }
            bool bChangeReference = false;
            // The outline content goes into the normal appearance form. The flag from
            // GetAppearanceStream tells RebuildFormObject whether the stream reference changed.
            FormObject oForm = GetAppearanceStream(out bChangeReference).FormObject;
            RebuildFormObject(oForm, bChangeReference, oBuilder, m_rRectBox);
            bChangeReference = false;
            // The flag is reset before requesting the "R" rollover appearance, which gets a fresh
            // builder for the filled area and text.
            oForm = GetAppearanceStream(out bChangeReference, "R").FormObject;
            oBuilder = new PDFContentBuilder();
            // Clip to rect
            fSpace = 0.5f;
            // The rollover content first clips to the box inset by 0.5, so fill and text beyond it
            // are cut off. Noop ends the clipping path, because a clip in PDF takes effect only
            // with a path-painting operator.
            oBuilder.Rectangle(m_rRectBox.X + fSpace, m_rRectBox.Y + fSpace, m_rRectBox.Width - (fSpace * 2f), m_rRectBox.Height - (fSpace * 2f));
            oBuilder.Clip();
            oBuilder.Noop();            
            // Draw interior color
            if (!Annotation.IsColorTransparent(m_oInteriorColor))
            {
                // The fill uses the same 0.5 inset as the clip, so quads and the rectangle are
                // filled right up to the clip edge.
                oBuilder.SetFillRGB(m_oInteriorColor);
                if (m_oQuadPoints.Count > 0)
                {
                    foreach (var pPoints in m_oQuadPoints)
                    {
                        // The same eight inset steps as the outline are applied, here with fSpace
                        // = 0.5.
                        List<BBPointF> lPoints = GetOrderedQuadPoint(pPoints);
                        lPoints[0] = GraphicUtil.GetLineIndent(lPoints[0], lPoints[1], -fSpace);
                        lPoints[1] = GraphicUtil.GetLineIndent(lPoints[1], lPoints[0], -fSpace);
                        lPoints[2] = GraphicUtil.GetLineIndent(lPoints[2], lPoints[3], -fSpace);
                        lPoints[3] = GraphicUtil.GetLineIndent(lPoints[3], lPoints[2], -fSpace);
                        lPoints[0] = GraphicUtil.GetLineIndent(lPoints[0], lPoints[3], -fSpace);
                        lPoints[1] = GraphicUtil.GetLineIndent(lPoints[1], lPoints[2], -fSpace);
                        lPoints[2] = GraphicUtil.GetLineIndent(lPoints[2], lPoints[1], -fSpace);
                        lPoints[3] = GraphicUtil.GetLineIndent(lPoints[3], lPoints[0], -fSpace);
                        oBuilder.MoveTo(lPoints[0]);
                        oBuilder.LineTo(lPoints[1]);
                        oBuilder.LineTo(lPoints[2]);
                        oBuilder.LineTo(lPoints[3]);
                        oBuilder.ClosePath();
                        oBuilder.Fill();
                    }
                }
                else
                {
                    oBuilder.Rectangle(m_rRectBox.X + fSpace, m_rRectBox.Y + fSpace, m_rRectBox.Width - (fSpace * 2f), m_rRectBox.Height - (fSpace * 2f));
                    oBuilder.Fill();
                }
            }
            {
                // Draw overlay text            
                if ((m_sOverlayText != null) && (m_sOverlayText.Length > 0))
                {
                    StringBuilder oStr = new StringBuilder();
                    if (m_oFontItem != null)
                    {
                        // A font item that is not yet a PDFFontItem is turned into a PDF font
                        // resource on the rollover form through the document font catalogue. With
                        // no font, standard Helvetica is created. m_oFontItem is replaced either
                        // way, so later rebuilds reuse the resource.
                        if (!(m_oFontItem is PDFFontItem))
                        {
                            PDFFont.FontEmbedStatusEnu eEmbedStatus;
                            m_oFontItem = new PDFFontItem(m_oDoc.FontCatalog.CreateFontFromItem(m_oDoc, oForm, m_oFontItem, null, out eEmbedStatus));
                        }
                    }
                    else
                    {
                        m_oFontItem = new PDFFontItem(PDFFont.CreateStandard14Font(m_oDoc, oForm, DradeZa.Fonts.Type1.Standard14.Standard14.Standard14Enu.Helvetica));
                    }
                    PDFFontItem oItem = m_oFontItem as PDFFontItem;
                    // rView is the box rotated by minus the page rotation, and all text layout
                    // below is measured in this rectangle.
                    BBRectangleF rView = DradeZa.PDFTypes.Extended.PDFRectangle.Rotate(m_rRectBox, -m_oPage.Rotate, true);
                    int iLoopTextCount = 1;
                    string sText = m_sOverlayText;
                    float fTextHeight = 0;
                    // fTextHeight holds the summed glyph widths of the text, which is its
                    // horizontal extent: at size 1 first, then multiplied by the font size when
                    // one is set.
                    foreach (var cChar in sText)
                    {
                        fTextHeight += m_oFontItem.Font.GetWidthFromWindows(cChar);
                    }
                    if (m_fFontSize != 0)
                    {
                        fTextHeight *= m_fFontSize; // implied size for each text
                    }
                    float fSize = m_fFontSize;
                    // Size 0 means auto-fit: the smaller of the size that fits the width and the
                    // height minus margins, with Repeat ignored. Example: view 200 × 30 and summed
                    // width 4 give (200 − 1) / 4 = 49.75 and 30 − 1 = 29, so the size is 29 and
                    // the extent is 116.
                    if (fSize == 0)
                    {
                        float fSize1 = (rView.Width - (2 * fSpace)) / fTextHeight;
                        float fSize2 = rView.Height - (2 * fSpace);
                        fSize = (float)Math.Min(fSize1, fSize2);
                        fTextHeight *= fSize;
                    }
                    else if (m_bRepeat)
                    {
                        // With Repeat, copies across = floor(view width / extent) when one copy
                        // fits, and lines = floor(view height / size) when one line fits. Example:
                        // width 200, extent 60, height 40 and size 12 give 3 copies per line and 3
                        // lines.
                        int iRepeatX = 1;
                        if (fTextHeight < (rView.Width - (fSpace * 2)))
                        {
                            iRepeatX = (int)Math.Floor(rView.Width / fTextHeight);
                        }
                        float fTextWidth = m_fFontSize;
                        if (fTextWidth < (rView.Height - (fSpace * 2)))
                        {
                            iLoopTextCount = (int)Math.Floor(rView.Height / fTextWidth);
                        }
                        oStr.Length = 0;
                        for (int i = 0; i < iRepeatX; i++)
                        {
                            oStr.Append(m_sOverlayText);
                        }
                        sText = oStr.ToString();
                        fTextHeight *= iRepeatX;
                    }
                    oStr.Length = 0;
                    foreach (var pChar in sText)
                    {
                        // Each character is replaced by its Windows code from CharCatalog, the
                        // same code space used for the width lookups above.
                        var iWinCode = CharCatalog.GetWinCode(pChar);
                        oStr.Append(((char)iWinCode));
                    }

                    sText = oStr.ToString();
                    PDFArray oTransformationMatrix = BuildAnnotationMatrix(BBRectangleF.Empty, 0);
                    oBuilder.TransformMatrix(oTransformationMatrix);
                    oBuilder.SetFillRGB(m_oTextColor);
                    oBuilder.BeginText();
                    oBuilder.SetTextFont(oItem.ResourceName, fSize);
                    float fWidthOffset = 0;
                    // Sets the line start for each alignment. Example: view X 100, width 200 and
                    // extent 116 give 100.5 for left, 142 for centre and 100 + (200 − 0.5 − 116) =
                    // 183.5 for right.
                    switch (m_eJustification)
                    {
                        case HorizontalAlignmentEnum.Left: fWidthOffset = rView.X + fSpace;
                            break;
                        case HorizontalAlignmentEnum.Center: fWidthOffset = rView.X + (rView.Width - fTextHeight) / 2;
                            break;
                        case HorizontalAlignmentEnum.Right: fWidthOffset = rView.X + (rView.Width - fSpace - fTextHeight);
                            break;
                    }
                    // The baseline sits one font size times ascent / (ascent − descent) below the
                    // top margin, with descent negative as usual. Example: ascent 718 and descent
                    // −207 give a ratio of about 0.776; at size 29 with a view height of 30, Y =
                    // view Y + 30 − 22.5 − 0.5 = view Y + 7.
                    float fAscent = oItem.PDFFont.Ascent;
                    float fDescent = oItem.PDFFont.Descent;
                    float fRatio = fAscent / (fAscent - fDescent);
                    oBuilder.TextStartLine(fWidthOffset, rView.Y + (rView.Height - (fSize * fRatio) - fSpace));
                    // The text is shown once per line, and each following line starts one font
                    // size lower. No move is emitted after the last line.
                    for (int i = 0; i < iLoopTextCount; i++)
                    {
                        oBuilder.TextShow(sText);
                        if (i < iLoopTextCount - 1)
                        {
                            oBuilder.TextStartLine(0f, -fSize);
                        }
                    }
                    oBuilder.EndText();
                    // DA is rebuilt as "r g b RG /Name size Tf" with channels scaled to 0–1, for
                    // example "1 0 0 RG /F1 12 Tf", so ParseData can recover the font, size and
                    // colour. It stores m_fFontSize, so an auto-fit size of 0 stays 0 and is
                    // recomputed on each rebuild.
                    oStr.Length = 0;
                    oStr.Append((m_oTextColor.R / 255f).ToString(PDFUtil.NFI));
                    oStr.Append(" ");
                    oStr.Append((m_oTextColor.G / 255f).ToString(PDFUtil.NFI));
                    oStr.Append(" ");
                    oStr.Append((m_oTextColor.B / 255f).ToString(PDFUtil.NFI));
                    oStr.Append(" RG");
                    oStr.Append(" /");
                    oStr.Append(oItem.ResourceName);
                    oStr.Append(" ");
                    oStr.Append(m_fFontSize.ToString(PDFUtil.NFI));
                    oStr.Append(" Tf");
                    m_sDefaultAppearance = oStr.ToString();
                    m_oDict[KEY_DEFAULT_APPEARANCE] = new PDFString(m_sDefaultAppearance, PDFStringEncodeEnum.NONE);
                }
                else
                {
                    // Without overlay text DA is removed. Since the temporary keys were also
                    // removed, the next ParseData falls back to no font, size 10 and red.
                    m_oDict.Remove(KEY_DEFAULT_APPEARANCE);
                }

                // Clean the rect
                RebuildFormObject(oForm, bChangeReference, oBuilder, m_rRectBox, "R");
                SetAPStreamNoEdit("D", oForm.PDFXRefPtr);
                m_oOverlayAppearance = oForm.PDFXRefPtr;
                if (m_oOverlayAppearance != null)
                {
                    m_oDict[KEY_OVERLAY_APPEARANCE] = m_oOverlayAppearance;
                }
                else
                {
                    m_oDict.Remove(KEY_OVERLAY_APPEARANCE);
                }
                // The base rebuild runs last, after every redaction key and both appearances have
                // been updated.
                base.RebuildData();
            }
        }

        #endregion
    }
}
