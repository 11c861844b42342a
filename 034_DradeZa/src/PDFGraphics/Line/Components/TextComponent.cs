/*
 * Lays a text string along line segments when a custom line style is written into a PDF content
 * stream, and draws it in previews. A component is built from a font and text, from a PDF array,
 * from XML, or as a copy, and each path ends by caching the string width as the font measurement
 * times the font size. Init embeds the font for the current form object and clears the collected
 * positions. Each TryWrite call checks whether the segments can carry the text and, if so, records
 * a start and end pair. Flush then writes one rotated, centred text object per recorded pair using
 * the font item Init produced, so Init must run before Flush for each form object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using Mirilix.Core.Graphics;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Fonts.Cache.FontItem;

namespace DradeZa.PDFGraphics.Line.Components
{
   public class TextComponent : ALineComponent
    {
        internal const String KEY_TEXT = "Text";

        /// <summary>
        /// Font used to measure, draw and embed the text; the Text setter can swap it for another
        /// font cache item that handles a character better.
        /// </summary>
        private AFontItem m_oFontItem;
        private float m_fFontSize;
        /// <summary>
        /// Cached string width in the same units as the font size; every constructor, Parse and the
        /// Text, Font and Size setters recompute it, so it stays in step with text, font and size.
        /// </summary>
        private float m_fWidth;
        private String m_sText;
        private bool m_bUpright;
        /// <summary>
        /// Start and end pairs collected by TryWrite and consumed by Flush; Init replaces the list,
        /// so positions from one form object are not flushed into another.
        /// </summary>
        private List<TextComponent.TextPositionItem> m_oItems;
        /// <summary>
        /// Embedded font for the current form object; it stays null until Init runs, and Flush
        /// takes its resource name and string encoding from it.
        /// </summary>
        private DradeZa.Fonts.Cache.FontItem.PDFFontItem m_oActivePDFFontItem;

        internal TextComponent(AFontItem pFontItem, String pText)
        {
            m_oFontItem = pFontItem;
            m_fFontSize = 4;
            // The measurement receives the size truncated to an int but is multiplied by the exact
            // size, e.g. a size of 4.7 is measured at 4 and then scaled by 4.7.
            m_fWidth = FontRenderer.MeasureStringWidth(pFontItem.Font, pText, (int)m_fFontSize) * m_fFontSize; 
            m_sText = pText;
            m_bUpright = true;

            m_oItems = new List<TextComponent.TextPositionItem>();
            m_oActivePDFFontItem = null;
        }

        internal TextComponent(String pText)
        {
            // With no font given, the font cache's Helvetica item is used.
            m_oFontItem = PDFFactory.Worker.GetFontCache().Helvetica;
            m_fFontSize = 4;
            m_fWidth = FontRenderer.MeasureStringWidth(m_oFontItem.Font, pText, (int)m_fFontSize) * m_fFontSize; 
            m_sText = pText;
            m_bUpright = true;

            m_oItems = new List<TextComponent.TextPositionItem>();
            m_oActivePDFFontItem = null;
        }

        /// <summary>
        /// Copies the settings but not the collected positions or the embedded font item, so a copy
        /// needs its own Init before it can be flushed.
        /// </summary>
        internal TextComponent(TextComponent pCopyFrom)
        {
            m_oFontItem = pCopyFrom.m_oFontItem;
            m_fFontSize = pCopyFrom.m_fFontSize;
            m_fWidth = pCopyFrom.m_fWidth; 
            m_sText = pCopyFrom.m_sText;
            m_bUpright = pCopyFrom.m_bUpright;

            m_oItems = new List<TextComponent.TextPositionItem>();
            m_oActivePDFFontItem = null;
        }

        /// <summary>
        /// Font, size, upright flag and width all come from Parse.
        /// </summary>
        internal TextComponent(PDFArray pArray)
        {
            m_oItems = new List<TextComponent.TextPositionItem>();
            m_oActivePDFFontItem = null;

            Parse(pArray);
        }

        internal TextComponent(XElement pXel) 
        {
            m_oItems = new List<TextComponent.TextPositionItem>();
            m_oActivePDFFontItem = null;

            Parse(pXel);
        }

        //
        // Drawing values
        //
        public override String Text 
        { 
            get { return m_sText; }
            set
            {
                // Setting the same text returns early, which skips the font search and the
                // re-measure.
                if (m_sText == value)
                {
                    // Do nothing.
                    return;
                }

                m_sText = value;
                // Null is stored as an empty string so the character loop and the measurement
                // below always get a string.
                if (m_sText == null)
                {
                    m_sText = String.Empty;
                }

                // Need to check for all characters if there is a better font iteam that can
                // draw this character.
                var oTest = new HashSet<char>();
                // Each distinct character is tested once, against the font as already replaced by
                // earlier characters, so the final font may come from several successive swaps and
                // is never reset to the starting font.
                foreach (char chText in m_sText)
                {
                    if (oTest.Contains(chText))
                    {
                        continue;
                    }
                    oTest.Add(chText);

                    AFontItem oAltFontItem;
                    if (PDFFactory.Worker.GetFontCache().TryFindBetterFont(m_oFontItem, chText, out oAltFontItem))
                    {
                        // Better font!
                        m_oFontItem = oAltFontItem;
                    }
                }

                // Re-measures with whatever font the search ended on.
                m_fWidth = FontRenderer.MeasureStringWidth(m_oFontItem.Font, m_sText, (int)m_fFontSize) * m_fFontSize; 
            }
        }

      public AFontItem Font 
      {
         get
         {
            return m_oFontItem;
         }
         set
         {
            m_oFontItem = value;
            // Changing the font changes glyph widths, so the cached width is recomputed at once.
            m_fWidth = FontRenderer.MeasureStringWidth(m_oFontItem.Font, m_sText, (int)m_fFontSize) * m_fFontSize; 
         }
      }

        public float Size 
        {
            get { return m_fFontSize; }
            set 
            { 
                m_fFontSize = value;
                // The width scales with the size, so it is recomputed on every assignment.
                m_fWidth = FontRenderer.MeasureStringWidth(m_oFontItem.Font, m_sText, (int)m_fFontSize) * m_fFontSize; 
            }
        }

        public bool Upright 
        {
            get { return m_bUpright; }
            set { m_bUpright = value; }
        }

        internal override bool RequiresFillColor
        {
            get { return true; }
        }

        //
        // Static for all the Components
        //

        private void Parse(PDFArray pObject)
        {
            // Element 0, the text, is read in every case; it is the only element Encode writes
            // when there is no font item.
            m_sText = new PDFTextString(pObject[0] as PDFString).Value;
            // Only the six-element layout written by Encode carries font details; any other length
            // keeps the defaults and leaves the font to the Helvetica fallback below.
            if (pObject.Length == 6)
            {
                // Element 1 is where Encode writes the family name, and it is passed to MatchFont
                // as the family argument.
                String sFirstCharResource = new PDFTextString(pObject[1] as PDFString).Value;
                m_fFontSize = (pObject[2] as PDFNumber).ValueFloat;
                bool bBold = (pObject[3] as PDFBool).Value;
                bool bItalic = (pObject[4] as PDFBool).Value;
                m_bUpright = (pObject[5] as PDFBool).Value;

                // The bold and italic flags become the style and weight strings MatchFont expects.
                String sStyle = bItalic ? "italic" : "normal";
                String sWeight = bBold ? "bold" : "normal";

                bool bFixedPitch, bIsSerif, bIsSymbolic;
                m_oFontItem = PDFFactory.Worker.GetFontCache().MatchFont(null, sStyle, sWeight, sFirstCharResource, out bFixedPitch, out bIsSerif, out bIsSymbolic);
            }
            else
            {
                // Defaults!
                m_fFontSize = 4;
                m_bUpright = true;
            }

            // Assume the default if we did come up with a type
            if (m_oFontItem == null)
            {
                // Covers both a failed MatchFont and an array that had no font details.
                m_oFontItem = PDFFactory.Worker.GetFontCache().Helvetica;
            }

            m_fWidth = FontRenderer.MeasureStringWidth(m_oFontItem.Font, m_sText, (int)m_fFontSize) * m_fFontSize; 
        }

        private void Parse(XElement pXel) 
        {
            // The Text attribute must be present, since its Value is read without a check.
            m_sText = pXel.Attribute(KEY_TEXT).Value;
            
            // Bold and Italic are only read when a Font element exists; each defaults to false
            // when absent.
            XElement oPart = pXel.Element("Font");
            if (oPart != null)
            {
                var sFamilyName = oPart.Value;
                
                oPart = pXel.Element("Bold");
                bool bBold = oPart != null ? bool.Parse(oPart.Value) : false;
                oPart = pXel.Element("Italic");
                bool bItalic = oPart != null ? bool.Parse(oPart.Value) : false;
                
                String sStyle = bItalic ? "italic" : "normal";
                String sWeight = bBold ? "bold" : "normal";

                bool bFixedPitch, bIsSerif, bIsSymbolic;
                m_oFontItem = PDFFactory.Worker.GetFontCache().MatchFont(null, sStyle, sWeight, sFamilyName, out bFixedPitch, out bIsSerif, out bIsSymbolic);
            }

            oPart = pXel.Element("Size");
            // A missing Size falls back to 4, the same default the constructors use, and is parsed
            // with the number format Save writes it with.
            m_fFontSize = oPart != null ? float.Parse(oPart.Value, PDFUtil.NFI) : 4.0f;

            oPart = pXel.Element("Upright");
            // A missing Upright defaults to true.
            m_bUpright = oPart != null ? bool.Parse(oPart.Value) : true;

            // Assume the default if we did come up with a type
            if (m_oFontItem == null)
            {
                m_oFontItem = PDFFactory.Worker.GetFontCache().Helvetica;
            }

            m_fWidth = FontRenderer.MeasureStringWidth(m_oFontItem.Font, m_sText, (int)m_fFontSize) * m_fFontSize;
        }

        /// <summary>
        /// Must be called once per form object before TryWrite and Flush; it clears earlier
        /// positions and embeds the font with only the distinct characters of the text.
        /// </summary>
        public override void Init(FormObject pFormObject)
        {
            m_oItems = new List<TextPositionItem>();
            
            // Using a new form object? Create a new font item as well.
            HashSet<char> oChars = new HashSet<char>();
            foreach (char chText in m_sText)
            {
                if (oChars.Contains(chText))
                {
                    continue;
                }

                // The set holds each character of the text once and is handed to EmbedFont on the
                // next line.
                oChars.Add(chText);
            }

            // Now embed the font.
            m_oActivePDFFontItem = pFormObject.EmbedFont(m_oFontItem, oChars);
        }

        public override LineStyleCustomComponentEnu Type
        {
            get { return LineStyleCustomComponentEnu.Text; }
        }

        public override String Key
        {
            get { return KEY_TEXT; }
        }

        //
        // PDF processing.
        //

        internal override PDFObject Encode()
        {
            // Layout is [text, family, size, bold, italic, upright], the six elements
            // Parse(PDFArray) accepts; without a font item only the text is written.
            PDFArray oArray = new PDFArray();
            oArray.Add(new PDFTextString(m_sText).Encode());

            if (m_oFontItem != null)
            {
                oArray.Add(new PDFTextString(m_oFontItem.FamilyName).Encode());
                oArray.Add(new PDFNumberFloat(m_fFontSize));
                oArray.Add(new PDFBool(m_oFontItem.Bold));
                oArray.Add(new PDFBool(m_oFontItem.Italic));
                oArray.Add(new PDFBool(m_bUpright));
            }

            return oArray;
        }

        //
        // XML processing.
        //

        internal override void Save(XmlWriter pXmlTextWriter)
        {

            // Mirrors Parse(XElement); bold and italic are taken from the font item, since no
            // separate flags are stored.
            pXmlTextWriter.WriteAttributeString(KEY_TEXT, m_sText);

            if (m_oFontItem != null)
            {
                pXmlTextWriter.WriteElementString("Font", m_oFontItem.FamilyName);
                pXmlTextWriter.WriteElementString("Bold", m_oFontItem.Bold.ToString());
                pXmlTextWriter.WriteElementString("Italic", m_oFontItem.Italic.ToString());
            }

            // Written with the same number format that Parse uses to read it back.
            pXmlTextWriter.WriteElementString("Size", m_fFontSize.ToString(PDFUtil.NFI));

            pXmlTextWriter.WriteElementString("Upright", m_bUpright.ToString());
        }

        public override float Width { get { return m_fWidth; } }

        /// <summary>
        /// Descent is in thousandths of the font size, e.g. a descent of -200 at size 4 gives -0.8.
        /// </summary>
        public override float MinY { get { return m_oFontItem.Descent / 1000.0f * m_fFontSize; } }

        /// <summary>
        /// Ascent is in thousandths of the font size, e.g. an ascent of 750 at size 4 gives 3.
        /// </summary>
        public override float MaxY { get { return m_oFontItem.Ascent / 1000.0f * m_fFontSize; } }

        //
        // Draw control.
        //
        internal override void DrawPreview(APDFGraphics pGraphics, IPDFPen pPen, BBPointF pStartPoint, BBPointF pEndPoint, float pScale)
        {
            // Both font height and string length are converted to preview units by the scale
            // before being compared with the segment.
            float fPhysFontHeight = m_fFontSize * pScale ;
            float fSegLen = GraphicUtil.LineLength(pStartPoint, pEndPoint);
            float fPhysStringLen = m_fWidth * (float)pScale;

            // Too small?
            if ((fPhysStringLen - 0.003f) > fSegLen)
            {
                // Text longer than the segment, past a 0.003 tolerance, is not drawn; e.g. width
                // 10 at scale 2 gives 20, and 20 - 0.003 exceeds a 19.99 segment, so nothing is
                // drawn.
                return;
            }

            // Save the Graphics Transform and SmoothingMode
            BBMatrix oXfrmSave = pGraphics.Transform;
            // Transform and smoothing mode are saved here and restored at the end so later drawing
            // on the same graphics is unaffected.
            PDFSmoothingMode oSave = pGraphics.SmoothingMode;

            // AntiAliased Text, phys scale!
            pGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;

            // Calc middle point.
            BBPointF oMidpoint = GraphicUtil.MidPoint(pStartPoint, pEndPoint);

            // Center text vertically on baseline
            float fCapHeight = m_oFontItem.Ascent/1000.0f * fPhysFontHeight;
            // Starts the string half its scaled length before the midpoint so it is centred
            // horizontally.
            float fXpos = oMidpoint.X - fPhysStringLen / 2.0f;
            // Adds half the scaled ascent to Y to centre the glyphs vertically around the
            // segment's midpoint.
            float fYpos = oMidpoint.Y + fCapHeight/2.0f ;

            // Position text
            pGraphics.TranslateTransform(fXpos, fYpos);

            // Scale upright text to correct font size
            pGraphics.ScaleTransform(fPhysFontHeight, fPhysFontHeight);

            // The brush takes the pen's colour and is disposed as soon as the string is drawn.
            using (IPDFBrush oBrush = pGraphics.CreateBrush(pPen.Color))
            {
                // Draw the string.
                FontRenderer.DrawString(pGraphics, m_oFontItem.Font, oBrush, m_sText, (int)fPhysFontHeight);
            }

            // Restore things to they were before we got to this line end function.
            pGraphics.SmoothingMode = oSave;
            // Restores the transform changed by the translate and scale above.
            pGraphics.Transform = oXfrmSave;
        }

        //
        // Content stream processing
        //

        internal override bool TryWrite(PDFContentBuilder pPCB, BBPointF pStartPoint, List<LineRunLengthItem> pSegments, float pAngle, bool pIsFirst, bool pIsLast, bool pClosed, float pScale, out BBPointF pNewLastPoint)
        {
            // With no segments nothing is recorded and the start point is handed back as the new
            // last point.
            if (pSegments.Count > 0)
            {
                BBPointF[] oSegment1 = pSegments[pSegments.Count - 1].Points;
                // The text spans from the start point to the last point of the last segment.
                BBPointF oEndPoint = oSegment1[oSegment1.Length - 1];

                // Do we have enough room here for text?
                float fLength = pSegments[0].Length;
                // A single segment must be at least the scaled text width long; e.g. length 8 with
                // width 2.5 at scale 4 needs 10, so the text is refused.
                if (pSegments.Count == 1)
                {
                    // See if we need text on these single segment
                    if (fLength < m_fWidth * pScale)
                    {
                        pNewLastPoint = BBPointF.Empty;
                        return false;
                    }
                    
                }
                else
                {
                    // Loop.
                    for (var x = 1; x  < pSegments.Count; x++)
                    {
                        // Get prev, middle and next segments - got to be three points per.
                        BBPointF[] oSegmentP = pSegments[x -1].Points;
                        // With several segments no length is compared; instead every adjacent pair
                        // is checked for shape.
                        BBPointF[] oSegment = pSegments[x].Points;

                        // Each segment must hold exactly three points, since the checks below
                        // index points 0 to 2.
                        if (oSegmentP.Length != 3 || oSegment.Length != 3)
                        {
                            pNewLastPoint = BBPointF.Empty;
                            return false;
                        }

                        // all points must not be the same
                        if (GraphicUtil.ComparePoints(oSegmentP[1], oSegmentP[2]))
                        {
                            pNewLastPoint = BBPointF.Empty;
                            return false;
                        }

                        // A segment whose first and last points coincide is refused; the check
                        // above refuses a previous segment whose last two points coincide.
                        if (GraphicUtil.ComparePoints(oSegment[2], oSegment[0]))
                        {
                            pNewLastPoint = BBPointF.Empty;
                            return false;
                        }

                        // connecting the three points should be near colinear
                        if (! GraphicUtil.IsColiniear(new BBPointF[] { oSegmentP[1], oSegmentP[2], oSegment[0] }))
                        {
                            // Reached when the previous segment's last two points and the current
                            // segment's first point do not line up, so the text would have to
                            // bend.
                            pNewLastPoint = BBPointF.Empty;
                            return false;
                        }
                    }
                }

                // Only the overall start and end are kept; Flush draws the text straight between
                // them.
                m_oItems.Add(new TextPositionItem(pStartPoint, oEndPoint));

                // Returning the end point lets the caller continue the pattern from where the text
                // ends.
                pNewLastPoint = oEndPoint;
            }
            else
            {
                pNewLastPoint = pStartPoint;
            }

            return true;
        }

        public override void Flush(int pPageRotation, FormObject pFormObject, PDFContentBuilder pPCB, BBColor pColor, bool pClosed, float pScale)
        {
            // Nothing is written when TryWrite recorded no positions.
            if (m_oItems.Count > 0)
            {
                foreach (TextPositionItem oItem in m_oItems)
                {
                    BBPointF oStart = oItem.StartPoint;
                    BBPointF oEnd = oItem.EndPoint;
                        
                    float fAngle = GraphicUtil.CircleATan(oStart, oEnd);

                    // Adjust for the page rotation.
                    float fFinalAngle = fAngle;
                    // Page rotation only adjusts the angle used for the upright test; 90 subtracts
                    // a quarter turn, 180 adds a half turn, 270 adds a quarter turn, and any other
                    // value leaves it unchanged.
                    switch (pPageRotation)
                    {
                        case 90:
                            {
                                fFinalAngle = AddAngles(fFinalAngle, -(float)Math.PI / 2.0f);
                                break;
                            }
                        case 180:
                            {
                                fFinalAngle = AddAngles(fFinalAngle, (float)Math.PI);
                                break;
                            }
                        case 270:
                            {
                                fFinalAngle = AddAngles(fFinalAngle, (float)Math.PI / 2.0f);
                                break;
                            }
                    }

                    var HALF_UP = (float)Math.PI / 2.0f;
                    var HALF_DOWN = (float)Math.PI * 1.5f;

                    // Hackiness...
                    var bEqHU = BBMath.Equals(fFinalAngle, HALF_UP);
                    // Tolerant comparisons so angles that are nearly straight up or down are
                    // classified consistently.
                    var bEqHD = BBMath.Equals(fFinalAngle, HALF_DOWN);

                    // Angles strictly between a quarter and three quarters of a turn, except one
                    // equal to a quarter turn, plus one equal to three quarters, would show the
                    // text upside down; swapping the ends turns it by half a turn, e.g. an angle
                    // of pi becomes 0.
                    if (m_bUpright)
                    {
                        // segment has downward slope
                        if ((fFinalAngle > (Math.PI / 2.0) && fFinalAngle < (Math.PI * 1.5) && !bEqHU) || bEqHD)
                        {
                            // reverse start and end
                            var oT = oStart;
                            oStart = oEnd;
                            oEnd = oT;

                            fAngle = GraphicUtil.CircleATan(oStart, oEnd);
                        }
                    }

                    // Calc middle point.
                    BBPointF oMidpoint = GraphicUtil.MidPoint(oStart, oEnd);

                    // Rotation values.
                    var pSin = (float)Math.Cos(fAngle);
                    // As named, pSin holds the cosine and pPin the sine; together with pCin and
                    // pCos they form a rotation by fAngle.
                    var pPin = (float)Math.Sin(fAngle);
                    var pCin = (float)-Math.Sin(fAngle);
                    var pCos = (float)Math.Cos(fAngle);
                    var oRotateCenterMtx = new BBMatrix(pSin, pPin, pCin, pCos, 0, 0);

                    // Position adjust..
                    BBPointF[] oOldPos = { new BBPointF(oMidpoint.X, oMidpoint.Y)};
                    // The midpoint is rotated about the origin to find where the rotation alone
                    // would move it.
                    GraphicUtil.TransformPoints(oRotateCenterMtx, oOldPos);

                    // Need point to slide the center up so we do get a bigger arc drawing.
                    var fXOff = (oMidpoint.X - oOldPos[0].X);
                    // Using the difference as translation makes the rotation turn around the
                    // midpoint, which stays fixed; at angle 0 both offsets are 0.
                    var fYOff = (oMidpoint.Y - oOldPos[0].Y);

                    // Set angle, relative
                    pPCB.Push();
                    // Push and Pop keep this transform local to one text item.
                    pPCB.TransformMatrix(pSin, pPin, pCin, pCos, fXOff, fYOff);

                    // Font size and position below are in the rotated space set by the transform,
                    // so the text is laid out as if horizontal.
                    pPCB.BeginText();

                    // Set font and size
                    pPCB.SetTextFont(m_oActivePDFFontItem.ResourceName, m_fFontSize * pScale);

                    // Text positioning, center text vertically on center of start and end points
                    float fCapHeight = m_oFontItem.Ascent/1000.0f * m_fFontSize * pScale;
                    // Starts half the scaled width before the midpoint; e.g. width 10 at scale 1
                    // with midpoint X 50 gives 45.
                    float fXPos = oMidpoint.X - ((m_fWidth * pScale) / 2.0f);
                    // Lowers the baseline by half the scaled ascent; e.g. ascent 750, size 4,
                    // scale 1 gives 3, so midpoint Y 20 becomes 18.5.
                    float fYPos = oMidpoint.Y - fCapHeight / 2.0f;

                    // Start text here, but we will move the text away from edges with math above.
                    pPCB.TextStartLine(fXPos, fYPos);

                    // Write the text.
                    pPCB.TextShow(m_oActivePDFFontItem.EncodeStringForContentStream(m_sText));

                    // Done!
                    pPCB.EndText();

                    // Restores the graphics state from before this text item's transform.
                    pPCB.Pop();
                }
            }
        }

        /// <summary>
        /// Given an angle in radians, add pAngle2 and reset the range...
        /// </summary>
        /// <param name="pAngle1"></param>
        /// <param name="pAngle2"></param>
        /// <returns></returns>
        protected float AddAngles(float pAngle1, float pAngle2)
        {
            // Wraps the sum into the range 0 to 2 pi, with exactly 2 pi left as is; e.g. 3pi/2 +
            // pi = 5pi/2 becomes pi/2, and pi/4 - pi/2 = -pi/4 becomes 7pi/4.
            float fRes = pAngle1 + pAngle2;

            float fTwoPi = 2 * (float)Math.PI;
            if (fRes > fTwoPi)
            {
                while (fRes > fTwoPi)
                {
                    fRes -= fTwoPi;
                }

                return fRes;
            }

            if (fRes < 0.0f)
            {
                while (fRes < 0.0f)
                {
                    fRes += fTwoPi;
                }
            }

            return fRes;
        }

        // So we can use this component over and over, create 'clone' here 
        // which we actually use to build the final style.
        // So we can use the LineStyle1 over and over. 
        internal override ALineComponent Clone()
        {
            // Goes through the copy constructor, so the clone starts with no positions and no
            // embedded font item.
            return new TextComponent(this);
        }

        /// <summary>
        /// Encapsulates where a text item was in draw.
        /// </summary>
        private class TextPositionItem
        {
            /// <summary>
            /// Holds one start and end pair from TryWrite; both are set only here.
            /// </summary>
            public TextPositionItem(BBPointF pStartPoint, BBPointF pEndPoint)
            {
                this.StartPoint = pStartPoint;
                this.EndPoint = pEndPoint;
            }

            public BBPointF StartPoint { get; private set; }

            public BBPointF EndPoint { get; private set; }

        }
    }
}
