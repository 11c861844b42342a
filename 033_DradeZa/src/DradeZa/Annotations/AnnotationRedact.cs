/*
 * Represents a redaction annotation: ParseData reads the annotation dictionary into fields,
 * properties and control-point handlers let the user edit them, and RebuildData writes the fields
 * back and builds two appearance streams. The normal appearance outlines each quad, or the
 * rectangle when there are no quads. The rollover "R" appearance fills the area and draws the
 * overlay text; it is also set as the "D" appearance and stored under "RO". GetData and SetData
 * carry the entries between annotations, adding temporary "Tmp" keys that describe the overlay
 * font; ParseData reads those keys only when there is no "DA", and RebuildData removes them. Most
 * members read m_lQuadPoints.Count, so they rely on ParseData or AddQuadPoint having created that
 * list.
 */
using System;
using System.Drawing;
using System.Text;
using System.IO;
using System.Collections.Generic;
using Mirilix.Fonts;
using Mirilix.Properties;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Document=DradeZa.Document;

namespace DradeZa.Annotations
{
	public class AnnotationRedact : AnnotationMarkup
	{
        public const String NAME = "DradeZa.Annotations.AnnotationRedact";
		#region TYPE
		public override AnnotationTypeEnu TYPE
		{
			get { return AnnotationTypeEnu.Redact;}
		}
		#endregion

        #region Construct
		#region AnnotationRedact
        internal AnnotationRedact (Document pDoc, Page pParent, PDFDictionary pDict) : base (pDoc,pParent,pDict)	{}
		/// <summary>
		/// New annotations call Require with 1.7 on the document; the constructor that wraps an
		/// existing dictionary skips this call.
		/// </summary>
		internal AnnotationRedact (Document pDoc, Page pParent) : base (pDoc,pParent)
		{
			pDoc.Require(1.7f);
		}
		#endregion
		#endregion

        #region Language
        /// <summary>
        /// Copies this annotation's entries into pDict before the base class adds its own.
        /// "QuadPoints" is copied only when the IncludeDrawingData flag is set; the other redaction
        /// entries are always copied.
        /// </summary>
        internal override String GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            if ((pGetDataFlgs & Annotation.GetDataFlgs.IncludeDrawingData) == Annotation.GetDataFlgs.IncludeDrawingData)
                GetDataValue(pDict, "QuadPoints");
            GetDataValue(pDict, "IC");
            GetDataValue(pDict, "OverlayText");
            GetDataValue(pDict, "Repeat");
            GetDataValue(pDict, "Q");
            GetDataValue(pDict, "ADBE_OverlayCode");

            // With no DA string to rely on, the overlay font is described by its PostScript name,
            // average width and bounding box, so that ParseData can later find a close match
            // through FontCache.MatchFont.
            if (m_oOverlayFont != null)
            {
                PDFDictionary oDict = new PDFDictionary();
                oDict["TmpName"] = new PDFString(m_oOverlayFont.PostscriptName, PDFStringEncodeEnum.Ascii);
                oDict["TmpAverageWidth"] = new PDFNumber(m_oOverlayFont.AverageWidth);
                oDict["TmpBBoxLowerLeftX"] = new PDFNumber(m_oOverlayFont.BBoxLowerLeftX);
                oDict["TmpBBoxLowerLeftY"] = new PDFNumber(m_oOverlayFont.BBoxLowerLeftY);
                oDict["TmpBBoxUpperRightX"] = new PDFNumber(m_oOverlayFont.BBoxUpperRightX);
                oDict["TmpBBoxLowerRightY"] = new PDFNumber(m_oOverlayFont.BBoxUpperRightY);
                pDict["TmpFont"] = oDict;
            }
            // Size and colour are written even when there is no font; the colour is packed as a
            // signed ARGB integer, e.g. opaque red gives -65536, and ParseData restores it with
            // Color.FromArgb.
            pDict["TmpFontSize"] = new PDFNumber(m_nOverlayFontSize);
            pDict["TmpTextColor"] = new PDFNumber(m_oTextColor.ToArgb());

            return base.GetData(pDict,pGetDataFlgs);
        }

        /// <summary>
        /// Reads back the same keys that GetData writes, including the temporary font keys, then
        /// lets the base class take its share.
        /// </summary>
        internal override void SetData(PDFDictionary pDict)
        {
            SetDataValue(pDict,"QuadPoints");
            SetDataValue(pDict,"IC");
            SetDataValue(pDict,"OverlayText");
            SetDataValue(pDict,"Repeat");
            SetDataValue(pDict,"Q");
            SetDataValue(pDict,"ADBE_OverlayCode");
            SetDataValue(pDict,"TmpFont");
            SetDataValue(pDict,"TmpFontSize");
            SetDataValue(pDict,"TmpTextColor");

            base.SetData(pDict);
        }
        #endregion

        #region QuadPoints
        /// <summary>
        /// Each entry holds four corners of one quadrilateral, in the same order as the eight
        /// numbers per quad in the "QuadPoints" array. An empty list means the redaction is a plain
        /// box given by m_rRectBox.
        /// </summary>
        List<PointF[]> m_lQuadPoints;
        public List<PointF[]> QuadPoints
        {
            get { return m_lQuadPoints; }
        }
        /// <summary>
        /// Builds one quad around the baseline from pStartPoint to pEndPoint. Indices 0 and 1 are
        /// offset by the ascent, and 2 and 3 by the descent. The end-to-start calls use the
        /// opposite sign from the start-to-end calls. The list is created on first use.
        /// </summary>
        public void AddQuadPoint(PointF pStartPoint, PointF pEndPoint, float pAscent, float pDescent)
        {
            if (m_lQuadPoints == null)
                m_lQuadPoints = new List<PointF[]>();

            PointF[] lPoints = new PointF[4];
            lPoints[3] = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, -pDescent);
            lPoints[2] = GraphicUtil.GetNormalFromLine(pEndPoint, pStartPoint,pDescent);
            lPoints[0] = GraphicUtil.GetNormalFromLine(pEndPoint, pStartPoint, pAscent);
            lPoints[1] = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint,-pAscent);

            m_lQuadPoints.Add(lPoints);
        }
        /// <summary>
        /// Returns the corners in the order 3, 2, 0, 1 so that RebuildData can trace them with
        /// MoveTo and LineTo. pQuadPoint needs at least four entries.
        /// </summary>
        internal List<PointF> GetQuadPointRect(PointF[] pQuadPoint)
        {
            return new List<PointF>(new PointF[] { pQuadPoint[3], pQuadPoint[2], pQuadPoint[0], pQuadPoint[1] });
        }
        #endregion
        #region FillColor
        /// <summary>
        /// Color.Transparent stands for no interior colour: RebuildData then drops "IC" and draws
        /// no fill.
        /// </summary>
        Color m_oFillColor;
        public override Color InteriorColor
        {
            get { return m_oFillColor; }
            set { m_oFillColor = value; }
        }
        #endregion
        #region LinkCode
        /// <summary>
        /// Indirect reference to the rollover form, read from "RO" and replaced by RebuildData each
        /// time it runs.
        /// </summary>
        PDFXRefPtr m_oLinkCode;
        internal PDFXRefPtr LinkCode
        {
            get { return m_oLinkCode; }
            set { m_oLinkCode = value; }
        }
        #endregion
        #region OverlayText
        /// <summary>
        /// Null removes "OverlayText" on rebuild. An empty string is still written, but no text is
        /// drawn and "DA" is removed.
        /// </summary>
        String m_sOverlayText;
        public string OverlayText
        {
            get { return m_sOverlayText; }
            set { m_sOverlayText = value; }
        }
        #endregion
        #region Repeat
        /// <summary>
        /// When true and a font size is set, RebuildData tiles the text across and down the area;
        /// it is written as "Repeat" only when true.
        /// </summary>
        bool m_bRepeat;
        public bool Repeat
        {
            get { return m_bRepeat; }
            set { m_bRepeat = value; }
        }
        #endregion
        #region DefaultAppearance
        /// <summary>
        /// The "DA" string: parsed in ParseData for font size, font resource name and text colour,
        /// and regenerated in RebuildData whenever there is overlay text.
        /// </summary>
        string m_sDefaultAppearance;
        /// <summary>
        /// Font resource name taken from the Tf operand of "DA"; it is used to find the matching
        /// PDFFont among the page fonts.
        /// </summary>
        string m_sOverlayResourceName;
        #endregion
        #region Justification
        /// <summary>
        /// Stored as "Q": 0 is left, 1 is centre, 2 is right. Left is the default and is written by
        /// removing the key.
        /// </summary>
        JustificationEnu m_eJustification;
        public JustificationEnu Justification
        {
            get { return m_eJustification; }
            set { m_eJustification = value; }
        }
        #endregion
        #region RectangleF
        /// <summary>
        /// Gives direct access to the annotation rectangle; unlike MoveControlPoint, setting it
        /// does not call Edit or Rebuild.
        /// </summary>
        public RectangleF RectangleF
        {
            get { return m_rRectBox; }
            set { m_rRectBox = value; }
        }
        #endregion
        #region OverlayCode
        /// <summary>
        /// Integers from the "ADBE_OverlayCode" array. Null removes the entry on rebuild.
        /// </summary>
        int[] m_nOverlayCode;
        public int[] OverlayCode
        {
            get { return m_nOverlayCode; }
            set { m_nOverlayCode = value; }
        }
        #endregion
        #region OverlayFont
        /// <summary>
        /// May start as any AFontItem; RebuildData replaces it with a PDFFontItem, either imported
        /// into the document or standard Helvetica, before it writes text.
        /// </summary>
        AFontItem m_oOverlayFont;
        public AFontItem FontItem
        {
            get { return m_oOverlayFont; }
            set { m_oOverlayFont = value; }
        }
        #endregion
        #region FontSize
        /// <summary>
        /// Zero makes RebuildData fit the text to the area. When there is neither a DA nor a
        /// TmpFontSize, ParseData uses 10.
        /// </summary>
        float m_nOverlayFontSize;
        public float FontSize
        {
            get { return m_nOverlayFontSize; }
            set { m_nOverlayFontSize = value; }
        }
        #endregion
        #region TextColor
        /// <summary>
        /// Written into DA as an RG stroke-colour operator and read back from the StrokeColor
        /// command. The default is red when no value is stored.
        /// </summary>
        Color m_oTextColor;
        public Color TextColor
        {
            get { return m_oTextColor; }
            set { m_oTextColor = value; }
        }
        #endregion

        /// <summary>
        /// Rotation is not offered for redactions; PositionNormalized handles page rotation
        /// instead.
        /// </summary>
        protected override bool SupportRotation
        {
            get { return false; }
        }

        /// <summary>
        /// A redaction counts as text markup exactly when it has at least one quad.
        /// </summary>
        public override bool IsTextMarkup
        {
            get { return m_lQuadPoints.Count > 0; }
        }

        #region SupportedProperties
        /// <summary>
        /// Gets the set of properties that are supported by this annotation.
        /// </summary>
		public override AnnotationPropertyEnu SupportedProperties
		{
			get
			{
                // Colour and fill are always editable; location and size are offered only for box
                // redactions, because quads follow text and are not moved or resized here.
                AnnotationPropertyEnu properties = AnnotationPropertyEnu.Color | AnnotationPropertyEnu.ColorFill;
				if (m_lQuadPoints.Count == 0)
                    properties |= AnnotationPropertyEnu.LayoutLocation | AnnotationPropertyEnu.LayoutSize;

				return properties;
			}
		}
		#endregion

        #region DrawProperties
        /// <summary>
        /// Draws a preview inside pRect: a band filled with the interior colour and outlined with
        /// the annotation colour, plus the overlay text when both a font and text exist.
        /// </summary>
        public override void DrawProperties(APDFGraphics pPDFGraphics, Rectangle pRect)
        {
            float offset = 2;
            RectangleF oRect = RectangleF.Empty;
			// Summed glyph widths are scaled so that the text fills the preview width minus 8. For
			// example, a width of 100 and a summed width of 5 give a size of 92/5 = 18.4. The size
			// is never below 4.
			if (m_oOverlayFont != null && !String.IsNullOrEmpty(m_sOverlayText))
			{
				AFont font = m_oOverlayFont.Font;
				float width = 0;
				foreach (var c in m_sOverlayText)
					width += font.GetWidthFromWindows(c);

				float size = (pRect.Width - offset * 4) / width;
				if (size < 4)
					size = 4;

				width *= size;
				// Centres the scaled text horizontally. With the numbers above, the text is 92
				// wide and starts at X + 4; the point sits at the vertical middle of pRect.
				var oPoint = new PointF(pRect.X + (pRect.Width - width) / 2, pRect.Y + pRect.Height / 2);
				// The band is as tall as the font size, centred on the middle line, and inset by 2
				// on the left and right.
				oRect = new RectangleF(pRect.X + offset, oPoint.Y - size / 2, pRect.Width - offset * 2, size);
				using (var oBrush = pPDFGraphics.CreateBrush(m_oFillColor))
					pPDFGraphics.FillRectangle(oBrush, oRect);

				var oPen = pPDFGraphics.CreatePen(m_oColor);
				pPDFGraphics.DrawRectangle(oPen, oRect);
				oPen.Dispose();

				// Moves the origin to the text start, lowered by 0.3 times the size to put the
				// baseline near the band's centre. It then scales by the size so the font is drawn
				// in unit glyph space. ResetTransform afterwards stops this transform from leaking
				// into later drawing.
				pPDFGraphics.TranslateTransform(oPoint.X, oPoint.Y + size * 0.6F / 2);
				pPDFGraphics.ScaleTransform(size, size);
				pPDFGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
				using (var oBrush = pPDFGraphics.CreateBrush(m_oTextColor))
					DradeZa.PDFGraphics.Rendering.FontRenderer.DrawString(pPDFGraphics, font,
						oBrush, m_sOverlayText, (int)size);

				pPDFGraphics.ResetTransform();
			}
			else
			{
				// Without text, the preview is a fixed band 10 high, inset by 8 on each side.
				offset = 8;
				float height = 10;
				oRect = new RectangleF(pRect.X + offset, pRect.Y + pRect.Height / 2 - height / 2, pRect.Width - offset * 2, height);
				using (var oBrush = pPDFGraphics.CreateBrush(m_oFillColor))
					pPDFGraphics.FillRectangle(oBrush, oRect);

				var oPen = pPDFGraphics.CreatePen(m_oColor);
				pPDFGraphics.DrawRectangle(oPen, oRect);
				oPen.Dispose();
			}
        }
        #endregion

        #region Position
        /// <summary>
        /// On pages rotated by 90 or 270, the rectangle is first rotated into page orientation so
        /// that MoveToAdjustRotation moves it correctly. Afterwards width and height are swapped
        /// back and "Rect" is rewritten between Edit and Rebuild. A rotation of 0 or 180 leaves the
        /// move entirely to MoveToAdjustRotation.
        /// </summary>
        public override void PositionNormalized(PointF pPoint, bool pMultiSelect)
        {
            int nRots=Page.Rotate;
            if (nRots % 180 == 90)
                m_rRectBox = DradeZa.PDFTypes.Extended.PDFRectangle.Rotate(m_rRectBox, nRots,true);

            MoveToAdjustRotation(pPoint);

            if (Page.Rotate % 180 == 90)
            {
                float nTmp = m_rRectBox.Width;
                m_rRectBox.Width = m_rRectBox.Height;
                m_rRectBox.Height = nTmp;
                Edit();
                m_oAnnotDict["Rect"] = PDFRectangle.RectangleFToArray(m_rRectBox);
                Rebuild();
            }
        }
        #endregion
        #region MoveTo
        /// <summary>
        /// Quad-based redactions stay fixed to their text; only box redactions are moved by the
        /// base class.
        /// </summary>
        public override void MoveTo(PointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
        {
            if (m_lQuadPoints.Count > 0)
                return;
            base.MoveTo(pPoint, pMultiSelect, pMoveGroupCenter);
        }
        #endregion
        #region DefineControlPoints
        /// <summary>
        /// Both flags passed to AddRectangle are true only for box redactions; the same rectangle
        /// is added either way.
        /// </summary>
        internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
        {
            bool bNoText = (m_lQuadPoints.Count == 0);

            pCPD.AddRectangle(m_rRectBox, bNoText, bNoText);

            base.DefineControlPoints(pCPD, pResetAnchor);
        }
        #endregion
        #region MoveControlPoint
        /// <summary>
        /// Edit must come before the rectangle changes, and Rebuild after it, so the dictionary and
        /// appearance streams are regenerated from the new box.
        /// </summary>
        public override void MoveControlPoint(ControlPoint pControlPoint, PointF pPoint)
        {
            Edit();
            m_rRectBox = CalculateNewRectangle(pControlPoint, pPoint);
            Rebuild();
        }
        #endregion
        #region SetSubject
        /// <summary>
        /// The subject comes from the localised resources and is stored as an encoded text string.
        /// </summary>
        public override void SetSubject()
        {
            m_sSubject = Resources.MsgSubjectRedact;
            m_oAnnotDict["Subj"] = new PDFTextString(m_sSubject).Encode();
        }
        #endregion

        #region CreateDefault
        /// <summary>
        /// A new redaction gets the "Redact" subtype and a black interior colour written straight
        /// into "IC".
        /// </summary>
        protected override void CreateDefault()
        {
            base.CreateDefault();
            m_oAnnotDict["Subtype"] = new PDFName("Redact",false);
            m_oFillColor = Color.Black;
            m_oAnnotDict["IC"] = GetColorArray(m_oFillColor);
        }
        #endregion

        #region ToolTipText
        /// <summary>
        /// Shows the overlay text; this is null when the annotation has none.
        /// </summary>
        public override string ToolTipText
        {
            get { return m_sOverlayText; }
        }
        #endregion

        #region ParseData
        /// <summary>
        /// The base class must parse first, because everything below reads m_oAnnotDict and m_oDoc.
        /// The quad list is always recreated here, so the members that read its Count work after
        /// parsing.
        /// </summary>
        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnit)
        {
            base.ParseData(pBuildStreams, pApplyUserUnit);

            m_lQuadPoints = new List<PointF[]>();
            PDFArray oValue = m_oDoc.Dereference(m_oAnnotDict["QuadPoints"]) as PDFArray;
            if (oValue != null)
            {
                int nLength = oValue.Length;
                // Numbers are taken in groups of eight, and an incomplete tail is ignored. For
                // example, 20 numbers give quads at 0 and 8; at 16 the check 23 < 20 fails and the
                // last four are dropped.
                for (int i = 0; i < nLength; i += 8)
                    if (i + 7 < nLength)
                    {
                        PointF[] lPoints = new PointF[4];
                        lPoints[0] = new PointF((oValue[i] as PDFNumber).ValueFloat, (oValue[i + 1] as PDFNumber).ValueFloat);
                        lPoints[1] = new PointF((oValue[i + 2] as PDFNumber).ValueFloat, (oValue[i + 3] as PDFNumber).ValueFloat);
                        lPoints[2] = new PointF((oValue[i + 4] as PDFNumber).ValueFloat, (oValue[i + 5] as PDFNumber).ValueFloat);
                        lPoints[3] = new PointF((oValue[i + 6] as PDFNumber).ValueFloat, (oValue[i + 7] as PDFNumber).ValueFloat);
                        m_lQuadPoints.Add(lPoints);
                    }
            }

            // Only "QuadPoints" and "IC" go through Dereference; the other entries are read as
            // direct values. An entry of the wrong type counts as absent.
            PDFArray oObject = m_oDoc.Dereference(m_oAnnotDict["IC"]) as PDFArray;
            if (oObject != null)
                m_oFillColor = GetColorValue(oObject);
            else
                m_oFillColor = Color.Transparent;

            m_oLinkCode = m_oAnnotDict["RO"] as PDFXRefPtr;

            PDFString oString = m_oAnnotDict["OverlayText"] as PDFString;
            if (oString != null)
                m_sOverlayText = new PDFTextString(oString).Value;
            else
                m_sOverlayText = null;

            PDFBool oBool = m_oAnnotDict["Repeat"] as PDFBool;
            if (oBool != null)
                m_bRepeat = oBool.Value;
            else
                m_bRepeat = false;

            oString = m_oAnnotDict["DA"] as PDFString;
            if (oString != null)
                m_sDefaultAppearance = oString.Value;
            else
                m_sDefaultAppearance = null;

            // Any "Q" value other than 1 or 2, or no "Q" at all, gives left justification.
            PDFNumber oNumber = m_oAnnotDict["Q"] as PDFNumber;
            if (oNumber != null)
                switch (oNumber.ValueInt)
                {
                    case 0:
                        m_eJustification = Annotation.JustificationEnu.Left; 
                        break;
                    case 1:
                        m_eJustification = Annotation.JustificationEnu.Center; 
                        break;
                    case 2:
                        m_eJustification = Annotation.JustificationEnu.Right; 
                        break;
                    default:
                        m_eJustification = Annotation.JustificationEnu.Left; 
                        break;
                }
            else
                m_eJustification = Annotation.JustificationEnu.Left;

            PDFArray oOverlayCode = m_oAnnotDict["ADBE_OverlayCode"] as PDFArray;
            if (oOverlayCode != null)
            {
                int nLength = oOverlayCode.Length;
                m_nOverlayCode = new int[nLength];
                for (int i = 0; i < nLength; i++)
                    m_nOverlayCode[i] = ((oOverlayCode[i] as PDFNumber)).ValueInt;
            }
            else
                m_nOverlayCode = null;
        
            // When a DA string exists, it is wrapped in a compressed stream and parsed as a
            // content stream of a temporary form. The form's resources come from the page
            // content's object, or from this annotation when there is no page content. Only the
            // TextFontSize and StrokeColor commands are used.
            if (m_sDefaultAppearance != null)
            {
                byte[] bytes = PDFUtil.StrToByte(m_sDefaultAppearance);
                MemoryStream oStream = new MemoryStream(bytes);
                PDFStream oStreamObject = new PDFStream();
                oStreamObject.Compress(m_oDoc,oStream);
                List<PDFFont> oFonts;
                PDFContent oPageContent = m_oAnnotCtrl.GetPDFContent();
                DocObject oRefDoc = oPageContent != null ? oPageContent.DocObject : this;
                FormObject oFormObject = new FormObject(m_oDoc, oRefDoc, oStreamObject);
                PDFContent oContent = new PDFContent(m_oDoc, oFormObject, oFormObject.GetResources(), RectangleF.Empty,false,true,false);
                oContent.ParseContentDictionaryFont(oFormObject);
                foreach (GCommand oCommand in oContent.CommandList)
                    switch (oCommand.CommandEnum)
                    {
                        case GCommandEnum.TextFontSize:
                            m_nOverlayFontSize = (float)oCommand.CommandData[0];
                            m_sOverlayResourceName = (string)oCommand.CommandData[1];
                            break;
                        case GCommandEnum.StrokeColor:
                            m_oTextColor = (Color)oCommand.CommandData[0];
                            break;
                    }

                // The font is found by resource name among the fonts recorded for this page
                // content. When no name matches, it stays null and RebuildData later falls back to
                // Helvetica.
                m_oOverlayFont = null;
                if (m_oPagePDFFonts.TryGetValue(oPageContent, out oFonts))
                    foreach (PDFFont font in oFonts)
                        if (font.ResourceName == m_sOverlayResourceName)
                        {
                            m_oOverlayFont = new PDFFontItem(font);
                            break;
                        }
                oContent.Dispose();
                // Returning here means the temporary Tmp font keys are ignored whenever "DA" is
                // present.
                return;
            }
            // Without "DA", the font is matched from the cache using the Tmp values; each missing
            // value becomes 0, and a missing name becomes an empty string.
            PDFDictionary oDictionary = m_oAnnotDict["TmpFont"] as PDFDictionary;
            if (oDictionary != null)
            {
                PDFString oResourceName = oDictionary["TmpName"] as PDFString;
                string sResourceName = oResourceName != null ? oResourceName.Value : "";
                PDFNumber oTmpWidth = oDictionary["TmpAverageWidth"] as PDFNumber;
                float nTmpWidth = oTmpWidth != null ? oTmpWidth.ValueFloat : 0;
                oTmpWidth = oDictionary["TmpBBoxLowerLeftX"] as PDFNumber;
                float nTmpBorder = oTmpWidth != null ? oTmpWidth.ValueFloat : 0;
                oTmpWidth = oDictionary["TmpBBoxLowerLeftY"] as PDFNumber;
                float nTmpBorder1 = oTmpWidth != null ? oTmpWidth.ValueFloat : 0;
                oTmpWidth = oDictionary["TmpBBoxUpperRightX"] as PDFNumber;
                float nTmpBorder2 = oTmpWidth != null ? oTmpWidth.ValueFloat : 0;
                oTmpWidth = oDictionary["TmpBBoxLowerRightY"] as PDFNumber;
                float nTmpBorder3 = oTmpWidth != null ? oTmpWidth.ValueFloat : 0;
                m_oOverlayFont = m_oDoc.Documents.FontCache.MatchFont(sResourceName, nTmpWidth, nTmpBorder, nTmpBorder1, nTmpBorder2, nTmpBorder3);
            }
            else
                m_oOverlayFont = null;
            // No resource name applies on this path; the matched font gets its resource when
            // RebuildData imports it.
            m_sOverlayResourceName = null;
            PDFNumber oOverlayFontSize = m_oAnnotDict["TmpFontSize"] as PDFNumber;
            m_nOverlayFontSize = oOverlayFontSize != null ? oOverlayFontSize.ValueFloat : 10;
            PDFNumber oTextColor = m_oAnnotDict["TmpTextColor"] as PDFNumber;
            m_oTextColor = oTextColor != null ? Color.FromArgb(oTextColor.ValueInt) : Color.Red;   
        }
        #endregion
        #region RebuildData
        /// <summary>
        /// Writes every field back into the dictionary. It then builds the normal appearance (an
        /// outline) and the rollover appearance (fill and text), and finishes with the base class.
        /// </summary>
        protected override void RebuildData()
        {
            m_oAnnotDict["Subtype"] = new PDFName("Redact",false);
            // The Tmp keys exist only for the transfer done by GetData and SetData, and never stay
            // in the rebuilt dictionary.
            m_oAnnotDict.Remove("TmpFont");
            m_oAnnotDict.Remove("TmpFontSize");
            m_oAnnotDict.Remove("TmpTextColor");
            // Each quad becomes eight numbers in its stored order, which is the order ParseData
            // reads back.
            if (m_lQuadPoints.Count > 0)
            {
                PDFArray oArray = new PDFArray();
                foreach (PointF[] pPoints in m_lQuadPoints)
                    foreach (PointF oPoint in pPoints)
                    {
                        oArray.Add(new PDFNumber(oPoint.X));
                        oArray.Add(new PDFNumber(oPoint.Y));
                    }
                m_oAnnotDict["QuadPoints"]= oArray;
            }
            else
                m_oAnnotDict.Remove("QuadPoints");

            if (!IsColorTransparent(m_oFillColor))
                m_oAnnotDict["IC"] = GetColorArray(m_oFillColor);
            else
                m_oAnnotDict.Remove("IC");

            if (m_sOverlayText == null)
                m_oAnnotDict.Remove("OverlayText");
            else
            {
                PDFTextString oString = new PDFTextString(m_sOverlayText);
                m_oAnnotDict["OverlayText"] = oString.Encode();
            }

            // "Repeat" and "Q" are written only when they differ from their defaults (false and
            // left); otherwise the keys are removed.
            if (m_bRepeat)
                m_oAnnotDict["Repeat"] = new PDFBool(m_bRepeat);
            else
                m_oAnnotDict.Remove("Repeat");

            if (m_eJustification != Annotation.JustificationEnu.Left)
                m_oAnnotDict["Q"]= new PDFNumber((byte)m_eJustification);
            else
                m_oAnnotDict.Remove("Q");

            if (m_nOverlayCode != null)
            {
                PDFArray oOverlayCode = new PDFArray();
                foreach (int nValue in m_nOverlayCode)
                    oOverlayCode.Add(new PDFNumber(nValue));
                m_oAnnotDict["ADBE_OverlayCode"] = oOverlayCode;
            }
            else
                m_oAnnotDict.Remove("ADBE_OverlayCode");
            // Normal appearance: a 1.5-wide outline in the annotation colour, plus a 0.5-wide
            // stroke in the interior colour over the same path.
            float nBorderWidth = 1.5f;
            PDFContentBuilder oContentBuilder = new PDFContentBuilder();
            oContentBuilder.SetLineWidth(nBorderWidth);
            oContentBuilder.SetStrokeRGB(m_oColor);

            if (m_lQuadPoints.Count > 0)
                foreach (PointF[] pPoints in m_lQuadPoints)
                {
                    List<PointF> pRect = GetQuadPointRect(pPoints);
                    // Each corner is shifted by the border width along the edge to its neighbour,
                    // then along the edge across to the opposite corner. The amount passed is
                    // negative for both shifts.
                    pRect[0] = GraphicUtil.GetLineIndent(pRect[0], pRect[1], -nBorderWidth);
                    pRect[1] = GraphicUtil.GetLineIndent(pRect[1], pRect[0], -nBorderWidth);
                    pRect[2] = GraphicUtil.GetLineIndent(pRect[2], pRect[3], -nBorderWidth);
                    pRect[3] = GraphicUtil.GetLineIndent(pRect[3], pRect[2], -nBorderWidth);
                    pRect[0] = GraphicUtil.GetLineIndent(pRect[0], pRect[3], -nBorderWidth);
                    pRect[1] = GraphicUtil.GetLineIndent(pRect[1], pRect[2], -nBorderWidth);
                    pRect[2] = GraphicUtil.GetLineIndent(pRect[2], pRect[1], -nBorderWidth);
                    pRect[3] = GraphicUtil.GetLineIndent(pRect[3], pRect[0], -nBorderWidth);
                    oContentBuilder.MoveTo(pRect[0]);
                    oContentBuilder.LineTo(pRect[1]);
                    oContentBuilder.LineTo(pRect[2]);
                    oContentBuilder.LineTo(pRect[3]);
                    oContentBuilder.ClosePath();
                    oContentBuilder.Stroke();
                    // Push and Pop keep the 0.5 width and fill-colour stroke local, so the next
                    // quad's outline is again drawn 1.5 wide in the annotation colour.
                    if (!IsColorTransparent(m_oFillColor))
                    {
                        oContentBuilder.Push();
                        oContentBuilder.SetLineWidth(0.5f);
                        oContentBuilder.SetStrokeRGB(m_oFillColor);
                        oContentBuilder.MoveTo(pRect[0]);
                        oContentBuilder.LineTo(pRect[1]);
                        oContentBuilder.LineTo(pRect[2]);
                        oContentBuilder.LineTo(pRect[3]);
                        oContentBuilder.ClosePath();
                        oContentBuilder.Stroke();
                        oContentBuilder.Pop();
                    }
                }
            else
            {
                // The box is inset by the border width on every side. For example, (10, 20, 100,
                // 40) becomes (11.5, 21.5, 97, 37).
                oContentBuilder.Rectangle(m_rRectBox.X + nBorderWidth, m_rRectBox.Y + nBorderWidth, m_rRectBox.Width - nBorderWidth * 2, m_rRectBox.Height - nBorderWidth * 2);
                oContentBuilder.Stroke();
                if (!IsColorTransparent(m_oFillColor))
                {
                    oContentBuilder.SetLineWidth(0.5f);
                    oContentBuilder.SetStrokeRGB(m_oFillColor);
                    oContentBuilder.Rectangle(m_rRectBox.X + nBorderWidth, m_rRectBox.Y + nBorderWidth, m_rRectBox.Width - nBorderWidth * 2, m_rRectBox.Height - nBorderWidth * 2);
                    oContentBuilder.Stroke();
                }
            }
            bool bNew = false;
            FormObject oAPNForm = GetAPNForm(out bNew);
            SetAnnotAppearance(oAPNForm, bNew, oContentBuilder, m_rRectBox);
            bNew = false;
            // The rollover form is built next and becomes the "R" and "D" appearance and the "RO"
            // target.
            FormObject oRolloverFormObject = GetAPNForm(out bNew, "R");
            oContentBuilder = new PDFContentBuilder();
            nBorderWidth = 0.5f;
            // Clipping to the inset rectangle keeps the fill and the text inside the annotation.
            // Noop ends the clip path without painting it, as PDF requires.
            oContentBuilder.Rectangle(m_rRectBox.X + nBorderWidth, m_rRectBox.Y + nBorderWidth, m_rRectBox.Width - nBorderWidth * 2, m_rRectBox.Height - nBorderWidth * 2);
            oContentBuilder.Clip();
            oContentBuilder.Noop();
            // The fill uses the same corner shifts as the outline, here with a 0.5 border width.
            if (!IsColorTransparent(m_oFillColor))
            {
                oContentBuilder.SetFillRGB(m_oFillColor);
                if (m_lQuadPoints.Count > 0)
                    foreach (PointF[] pPoints in m_lQuadPoints)
                    {
                        List<PointF> pRect = GetQuadPointRect(pPoints);
                        pRect[0] = GraphicUtil.GetLineIndent(pRect[0], pRect[1], -nBorderWidth);
                        pRect[1] = GraphicUtil.GetLineIndent(pRect[1], pRect[0], -nBorderWidth);
                        pRect[2] = GraphicUtil.GetLineIndent(pRect[2], pRect[3], -nBorderWidth);
                        pRect[3] = GraphicUtil.GetLineIndent(pRect[3], pRect[2], -nBorderWidth);
                        pRect[0] = GraphicUtil.GetLineIndent(pRect[0], pRect[3], -nBorderWidth);
                        pRect[1] = GraphicUtil.GetLineIndent(pRect[1], pRect[2], -nBorderWidth);
                        pRect[2] = GraphicUtil.GetLineIndent(pRect[2], pRect[1], -nBorderWidth);
                        pRect[3] = GraphicUtil.GetLineIndent(pRect[3], pRect[0], -nBorderWidth);
                        oContentBuilder.MoveTo(pRect[0]);
                        oContentBuilder.LineTo(pRect[1]);
                        oContentBuilder.LineTo(pRect[2]);
                        oContentBuilder.LineTo(pRect[3]);
                        oContentBuilder.ClosePath();
                        oContentBuilder.Fill();
                    }
                else
                {
                    oContentBuilder.Rectangle(m_rRectBox.X + nBorderWidth, m_rRectBox.Y + nBorderWidth, m_rRectBox.Width - nBorderWidth * 2, m_rRectBox.Height - nBorderWidth * 2);
                    oContentBuilder.Fill();
                }
            }
            // Text is drawn only when it is non-empty; otherwise "DA" is removed and the rollover
            // shows just the fill.
            if (m_sOverlayText != null && m_sOverlayText.Length > 0)
            {
                StringBuilder oBuilder = new StringBuilder();
                PDFFont.FontEmbedStatusEnu oEmbedStatus;
                // A font that is not yet a PDFFontItem is imported into the document's font
                // catalog for the rollover form. With no font at all, standard Helvetica is
                // created.
                if (m_oOverlayFont != null)
                {
                    if (!(m_oOverlayFont is PDFFontItem))
                        m_oOverlayFont = new PDFFontItem(m_oDoc.FontCatalog.ImportFont(m_oDoc, oRolloverFormObject, m_oOverlayFont, (HashSet<char>)null, out oEmbedStatus));
                }
                else
                    m_oOverlayFont = new PDFFontItem(PDFFont.CreateStandard14Font(m_oDoc, oRolloverFormObject, Standard14.Standard14Enu.Helvetica));
                PDFFontItem oPDFFont = m_oOverlayFont as PDFFontItem;
                // Uses the rectangle rotated back by the page rotation, so that the layout runs in
                // the unrotated text direction.
                RectangleF oRect = PDFRectangle.Rotate(m_rRectBox, -m_oPage.Rotate,true);
                int nLineCount = 1;
                string sText = m_sOverlayText;
                float nWidth = 0;
                // The summed glyph widths are per unit of font size and are multiplied by the size
                // only when one is set.
                foreach (char c in sText)
                    nWidth += m_oOverlayFont.Font.GetWidthFromWindows(c);
                if (m_nOverlayFontSize != 0)
                    nWidth *= m_nOverlayFontSize;

                // A size of zero fits the text to the box: the smaller of (width - 1) / summed
                // width and height - 1. For example, in a 200x30 box with a summed width of 4,
                // this gives min(49.75, 29) = 29, and the text is 116 wide. Repeat is not applied
                // in this case.
                float nFontSize = m_nOverlayFontSize;
                if (nFontSize == 0)
                {
                    float nFontSize1 = (oRect.Width - 2 * nBorderWidth) / nWidth;
                    float nFontSize2 = oRect.Height - 2 * nBorderWidth;
                    nFontSize = Math.Min(nFontSize1, nFontSize2);
                    nWidth *= nFontSize;
                }
                else
                    if (m_bRepeat)
                    {
                        // For repeat, the text is copied k times to fill one line, and nLineCount
                        // lines fill the height. For example, at size 10, a summed width of 4 in a
                        // 200x30 box gives a width of 40, k = 5 and 3 lines.
                        int k = 1;

                        if (nWidth < oRect.Width - nBorderWidth * 2)
                            k = (int)Math.Floor(oRect.Width / nWidth);

                        float nLineHeight = m_nOverlayFontSize;
                        if (nLineHeight < oRect.Height - nBorderWidth * 2)
                            nLineCount = (int)Math.Floor(oRect.Height / nLineHeight);

                        oBuilder.Length = 0;
                        for (int i = 0; i < k; i++)
                            oBuilder.Append(m_sOverlayText);
                        sText = oBuilder.ToString();
                        nWidth *= k;
                    }
                // Each character is replaced by its Windows code, so the string passed to TextShow
                // holds single-byte code values.
                oBuilder.Length = 0;
                foreach (char c in sText)
                {
                    int nWindowsCode = CharCatalog.GetWinCode(c);
                    oBuilder.Append((char)nWindowsCode);
                }
                sText = oBuilder.ToString();
                PDFArray rMatrix = GetMatrix(RectangleF.Empty, 0);
                oContentBuilder.ConcatMatrix(rMatrix);
                oContentBuilder.SetFillRGB(m_oTextColor);
                oContentBuilder.BeginText();
                oContentBuilder.SetTextFont(oPDFFont.ResourceName, nFontSize);
                float nX = 0;
                // The x position follows the justification. For example, centring 116 units of
                // text in a box at x 0 and 200 wide gives nX = 42; right justification also leaves
                // the border width free.
                switch (m_eJustification)
                {
                    case Annotation.JustificationEnu.Left:
                        nX = oRect.X + nBorderWidth;
                        break;
                    case Annotation.JustificationEnu.Center:
                        nX = oRect.X + (oRect.Width - nWidth) / 2;
                        break;
                    case Annotation.JustificationEnu.Right:
                        nX = oRect.X + (oRect.Width - nBorderWidth - nWidth);
                        break;
                }
                // The first baseline sits one font size times the ascent fraction below the top,
                // minus the border. For example, ascent 700 and descent -200 give 0.778, and at
                // size 29 in a box 30 high the baseline is at about 6.9.
                float nAscent = oPDFFont.PDFFontDescriptor.Ascent;
                float nDescent = oPDFFont.PDFFontDescriptor.Descent;
                float nOffset = nAscent / (nAscent - nDescent);
                oContentBuilder.TextStartLine(nX, oRect.Y + (oRect.Height - nFontSize * nOffset - nBorderWidth));
                // Later lines move down by one font size from the previous baseline.
                for (int i = 0; i < nLineCount; i++)
                {
                    oContentBuilder.TextShow(sText);
                    if (i < nLineCount - 1)
                        oContentBuilder.TextStartLine(0, -nFontSize);
                }
                oContentBuilder.EndText();

                // Rebuilds DA as "r g b RG /name size Tf", with each component divided by 255. For
                // example, red with F1 at 12 gives "1 0 0 RG /F1 12 Tf". The stored size is
                // written, so an auto-fitted annotation keeps 0 and is fitted again on the next
                // rebuild.
                oBuilder.Length = 0;
                oBuilder.Append(((float)m_oTextColor.R / 255f).ToString(PDFUtil.NFI));
                oBuilder.Append(" ");
                oBuilder.Append(((float)m_oTextColor.G / 255f).ToString(PDFUtil.NFI));
                oBuilder.Append(" ");
                oBuilder.Append(((float)m_oTextColor.B / 255f).ToString(PDFUtil.NFI));
                oBuilder.Append(" RG");
                oBuilder.Append(" /");
                oBuilder.Append(oPDFFont.ResourceName);
                oBuilder.Append(" ");
                oBuilder.Append(m_nOverlayFontSize.ToString(PDFUtil.NFI));
                oBuilder.Append(" Tf");
                m_sDefaultAppearance = oBuilder.ToString();
                m_oAnnotDict["DA"] = new PDFString(m_sDefaultAppearance, PDFStringEncodeEnum.Ascii);
            }
            else
                m_oAnnotDict.Remove("DA");
            // The same rollover form serves as both the "R" and "D" appearances. Its reference is
            // kept in m_oLinkCode and written as "RO".
            SetAnnotAppearance(oRolloverFormObject, bNew, oContentBuilder, m_rRectBox, "R");
            SetAppearanceEntry("D", oRolloverFormObject.ToXRefPtr());
            m_oLinkCode = oRolloverFormObject.ToXRefPtr();
            if (m_oLinkCode != null)
                m_oAnnotDict["RO"] = m_oLinkCode;
            else
                m_oAnnotDict.Remove("RO");
        base.RebuildData();
        }
        #endregion
	}
}
